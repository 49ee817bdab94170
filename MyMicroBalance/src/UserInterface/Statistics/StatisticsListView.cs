using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.UserInterface.Main;

namespace MyMicroBalance.UserInterface.Statistics
{
    /// <summary>
    /// Base of the statistics lists: a details list view placed into its parent control, with
    /// sorting by column, alternating row backgrounds, category colours and column widths that
    /// the subclasses save to the parameters.
    /// </summary>
    public class StatisticsListView : ListView
    {
        protected ExceptionHandler gi;
        protected Datamodel.Datamodel gj;
        protected Parameter paramObject;
        protected StatisticListViewInitiator listViewBehavior = StatisticListViewInitiator.Month;
        protected ColorizeCategories colorizeCategory = ColorizeCategories.ColorizeNone;
        protected bool listViewColumnWidthSet = false;
        protected int year;
        private Color alternatingItemBackground = Color.Empty;

        public StatisticsListView(Control control, Parameter parameter, Datamodel.Datamodel datamodel)
        {
            gi = ExceptionHandler.getInstance();
            gj = datamodel;
            paramObject = parameter;
            View = View.Details;
            FullRowSelect = true;
            Dock = DockStyle.Fill;
            if (control != null)
            {
                control.Controls.Add(this);
            }
        }

        public void setAlternatingItemBackground(Color color)
        {
            alternatingItemBackground = color;
        }

        /// <summary>
        /// Sizes each column to the wider of its header and its cells, at most maxWidth pixels.
        /// </summary>
        public void autoResizeColumnsToBestWidth(int maxWidth)
        {
            for (int i = 0; i < Columns.Count; i++)
            {
                Columns[i].Width = Math.Min(WELTATROListView.fittingWidth(this, i), maxWidth);
            }
        }

        public void Sort(int sortColumnIndex, SortOrder sortOrder)
        {
            ListViewItemSorter = new ListViewColumnSorter(sortColumnIndex, sortOrder, gj);
            Sort();
        }

        /// <summary>
        /// Every second row gets the alternating background (when the parameters ask for it);
        /// with ColorizeBackground the first cell takes the category colour parked in its Tag.
        /// </summary>
        public void colorizeListViewItems(ColorizeCategories colorizeCategories)
        {
            try
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    ListViewItem item = Items[i];
                    item.UseItemStyleForSubItems = false;
                    Color back = i % 2 == 1 && paramObject.ColorizeEverySecondLine && !alternatingItemBackground.IsEmpty
                        ? alternatingItemBackground : BackColor;
                    foreach (ListViewItem.ListViewSubItem subItem in item.SubItems)
                    {
                        subItem.BackColor = back;
                    }
                    item.BackColor = back;
                    if (colorizeCategories.Equals(ColorizeCategories.ColorizeBackground) && item.SubItems[0].Tag is Color)
                    {
                        item.SubItems[0].BackColor = (Color)item.SubItems[0].Tag;
                    }
                }
            }
            catch (Exception ex)
            {
                gi.logException("An error occured when colorizing a statistics list: " + ex.ToString());
            }
        }

        public ArrayList getColumnHeaderIndividualSize()
        {
            ArrayList widths = new ArrayList();
            foreach (ColumnHeader column in Columns)
            {
                widths.Add(column.Width);
            }
            return widths;
        }

        public void setColumnHeaderIndividualSize(IList widths)
        {
            for (int i = 0; i < Columns.Count && i < widths.Count; i++)
            {
                Columns[i].Width = Convert.ToInt32(widths[i]);
            }
        }

        public virtual void refreshLanguage()
        {
        }

        public virtual void safeColumnsWidthToParameters()
        {
        }
    }
}
