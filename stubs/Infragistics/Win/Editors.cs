// Stand-in for the Infragistics Windows Forms controls: check box, combo box and track bar editors.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    /// <summary>A CheckBox that also raises CheckedValueChanged whenever Checked changes.</summary>
    public class UltraCheckEditor : CheckBox, ISupportInitialize
    {
        public event EventHandler CheckedValueChanged;

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            CheckedValueChanged?.Invoke(this, e);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>
    /// A ComboBox whose SelectedItem is a ValueListItem: reading it wraps the selected entry,
    /// setting it selects the first entry whose value equals the item's DataValue (none if no entry does).
    /// ValueChanged follows every change of the selection.
    /// </summary>
    public class UltraComboEditor : ComboBox, ISupportInitialize
    {
        public event EventHandler ValueChanged;

        public new ValueListItem SelectedItem
        {
            get
            {
                object item = base.SelectedItem;
                return item == null ? null : item as ValueListItem ?? new ValueListItem(item);
            }
            set
            {
                int found = -1;
                for (int i = 0; value != null && i < Items.Count && found < 0; i++)
                {
                    object item = Items[i] is ValueListItem v ? v.DataValue : Items[i];
                    if (Equals(item, value.DataValue)) found = i;
                }
                SelectedIndex = found;
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            ValueChanged?.Invoke(this, e);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A TrackBar whose upper end is MaxValue.</summary>
    public class UltraTrackBar : TrackBar
    {
        public int MaxValue { get { return Maximum; } set { Maximum = value; } }
    }
}
