// Stand-in for the Infragistics Windows Forms controls: appearances, value lists and shared enums.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Infragistics.Shared { internal static class StandInShared { } }
namespace Infragistics.Win.UltraWinToolbars { internal static class StandInUltraWinToolbars { } }

namespace Infragistics.Win
{
    public enum DefaultableBoolean { Default, True, False }
    public enum Alpha { Default, UseAlphaLevel }
    public enum UIElementBorderStyle { Default, None, Raised, Solid }
    public enum UIElementButtonStyle { Default, Borderless }
    public enum ValueListSortStyle { None, AscendingByValue }

    public class FontData
    {
        private DefaultableBoolean bold;
        internal Action Changed;
        public DefaultableBoolean Bold { get { return bold; } set { bold = value; Changed?.Invoke(); } }
    }

    /// <summary>Colours and image of a control part; a control that owns it is told of each change.</summary>
    public class Appearance
    {
        private Color backColor, backColor2, foreColor, borderColor;
        private object image;
        internal event Action Changed;

        public Appearance() { FontData = new FontData { Changed = Notify }; }

        private void Notify() { Changed?.Invoke(); }
        public Color BackColor { get { return backColor; } set { backColor = value; Notify(); } }
        public Color BackColor2 { get { return backColor2; } set { backColor2 = value; Notify(); } }
        public Color ForeColor { get { return foreColor; } set { foreColor = value; Notify(); } }
        public Color BorderColor { get { return borderColor; } set { borderColor = value; Notify(); } }
        public object Image { get { return image; } set { image = value; Notify(); } }
        public Alpha ThemedElementAlpha { get; set; }
        public FontData FontData { get; private set; }

        internal Font ApplyFont(Font font)
        {
            return FontData.Bold == DefaultableBoolean.True && !font.Bold ? new Font(font, FontStyle.Bold) : font;
        }
    }

    /// <summary>One entry of a value list: the value and the text shown for it.</summary>
    public class ValueListItem
    {
        public ValueListItem(object dataValue) : this(dataValue, null) { }
        public ValueListItem(object dataValue, string displayText) { DataValue = dataValue; DisplayText = displayText; }

        public object DataValue { get; set; }
        public string DisplayText { get; set; }
        public override string ToString() { return DisplayText ?? (DataValue == null ? "" : DataValue.ToString()); }
    }

    public class ValueListItemsCollection : IEnumerable<ValueListItem>
    {
        internal readonly List<ValueListItem> items = new List<ValueListItem>();

        public ValueListItem Add(object dataValue) { return Add(dataValue, null); }
        public ValueListItem Add(object dataValue, string displayText)
        {
            ValueListItem item = new ValueListItem(dataValue, displayText);
            items.Add(item);
            return item;
        }
        public int Count { get { return items.Count; } }
        public ValueListItem this[int index] { get { return items[index]; } }
        public IEnumerator<ValueListItem> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>A list of values to choose from; with AscendingByValue the items are kept sorted by their text.</summary>
    public class ValueList
    {
        private ValueListSortStyle sortStyle;

        public ValueList() { ValueListItems = new ValueListItemsCollection(); }

        public ValueListItemsCollection ValueListItems { get; private set; }
        public ValueListSortStyle SortStyle
        {
            get { return sortStyle; }
            set
            {
                sortStyle = value;
                if (value == ValueListSortStyle.AscendingByValue)
                    ValueListItems.items.Sort((a, b) => string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture));
            }
        }
    }
}

namespace Infragistics.Win.UltraWinTabs
{
    public enum TabLayoutStyle { SingleRowAutoSize, SingleRowCompressed, SingleRowFixed }
    public enum TabOrientation { TopLeft, BottomLeft }
}

namespace Infragistics.Win.Touch
{
    /// <summary>Touch support switch; on this stand-in it changes nothing in the controls.</summary>
    public class UltraTouchProvider : System.ComponentModel.Component
    {
        public UltraTouchProvider() { }
        public UltraTouchProvider(System.ComponentModel.IContainer container) { container.Add(this); }
        public bool Enabled { get; set; }
    }
}
