/*
 * Fills and sorts the WinForms list views that show the current account's entries.
 * updateIncomeOutcomeListViews and updateSearchListView build one ordered set of column headers
 * from the datamodel's property configuration and gather the entries to show. They then hand both
 * to updateSingleListView, which rebuilds the view's columns and items, and afterwards reapply the
 * column widths stored in the Parameter object. For sorting, initiateListViewSorter gives each
 * view a ListViewColumnSorter; columnHeader_Click changes that sorter's column or order, re-sorts,
 * and writes the new settings back into the Parameter lists. Exceptions are logged through the
 * shared ExceptionHandler rather than passed to the caller.
 */
using Infragistics.Win.UltraWinDataSource;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.UserInterface.Main;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MyMicroBalance.Function.MainForm
{
    public class ListViews
    {
        private ExceptionHandler exceptionHandler;
        private Function.IO.Config.Parameter objParameter;
        private Datamodel.Datamodel datamodel;
        private ListViewsHelperClass listViewHelper;
        /// <summary>
        /// The same value is passed to generateSortedColumnHeaders, createSingleListViewItem and
        /// addAmountForwardingItemTo, so all three calls work with one shared marker.
        /// </summary>
        private String dateTimeColumnId = "-99999"; //Used for sorting purposes
        private String temporaryDatePropertyName = "TempDateProperty"; //For converting back to DateTime after sorting

        #region Constructor
        /// <summary>
        /// ListViews Konstruktor.
        /// </summary>
        public ListViews(Function.IO.Config.Parameter parameter, Datamodel.Datamodel datamodel)
        {
            // One shared handler instance, used by every catch block in this class.
            this.exceptionHandler = ExceptionHandler.getInstance();
            objParameter = parameter;
            this.datamodel = datamodel;
            // The helper works on the same datamodel instance as this class.
            this.listViewHelper = new ListViewsHelperClass(datamodel);
        }
        #endregion

        #region methods
        /// <summary>
        /// Initiates objects of ListViewColumnSorter.
        /// </summary>
        /// <param name="lvwList">Set of ListViews controlled by this instance.</param>
        /// <param name="lvwColumnSorterList">Set of ListViewColumnSorters corresponding to Listview set.</param>
        /// <param name="columnToSortList">List containing the ColumnHeader index the respective ListViews is sorted by.</param>
        /// <param name="orderToSortList">List containing the sort order to sort ListViews by.</param>
        public void initiateListViewSorter(ListView[] lvwList, ListViewColumnSorter[] lvwColumnSorterList, ArrayList columnToSortList, ArrayList orderToSortList)
        {
            // Index i means the same view in all four arguments, and the loop runs to
            // lvwList.Length, so the other arrays and lists need at least that many elements. Each
            // orderToSortList element must unbox to SortOrder. Any exception is swallowed, so
            // views after the failing index keep their earlier sorter.
            try
            {
                for (int i = 0; i < lvwList.Length; i++)
                {
                    lvwColumnSorterList[i] = new ListViewColumnSorter(Convert.ToInt32(columnToSortList[i]), (SortOrder)orderToSortList[i], this.datamodel);
                    // From here on, the ListView uses this comparer when it sorts.
                    lvwList[i].ListViewItemSorter = lvwColumnSorterList[i];
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Prepares given ListView for printing.
        /// </summary>
        /// <param name="entryIds">Id of entries to add.</param>
        public void prepareListViewForPrint(WELTATROListView lv, String[] entryIds, Boolean showCarriedAmount, ListViewType listViewType, DateTime startDateTime, DateTime endDateTime)
        {
            try
            {
                SortedDictionary<int, ColumnHeader> colHeaderSortedDict = new SortedDictionary<int, ColumnHeader>();
                // Headers are built the same way as in the update methods, from all configured
                // properties.
                colHeaderSortedDict = this.listViewHelper.generateSortedColumnHeaders(this.datamodel.PropertyConfiguration.AllPropertiesList, this.dateTimeColumnId, this.temporaryDatePropertyName);

                List<Entry> entryList = new List<Entry>();
                this.datamodel.CurrentAccount.getEntries(entryIds);
            }
            catch (Exception exc)
            {
                this.exceptionHandler.logException("An error occured while preparing ListView for print: " + exc.ToString());
            }
        }

        /// <summary>
        /// Fills the income and the expenditures ListViews with the entries of the current account within the given time range.
        /// </summary>
        public void updateIncomeOutcomeListViews(WELTATROListView lvwIncome, WELTATROListView lvwOutcome, DateTime startDateTime, DateTime endDateTime, String lastInsertedEntryID, Boolean showCarriedAmount)
        {
            try
            {
                // When no datasource is loaded or no account is selected, nothing is done and both
                // views keep their current content.
                if (this.datamodel.datasourceLoaded() && this.datamodel.CurrentAccount != null)
                {
                    ListViewType listViewType = ListViewType.Income;
                    // Position 0 is income and position 1 is outcome; the index also picks the
                    // single-entry list below and the target of the carried amount.
                    WELTATROListView[] listViews = new WELTATROListView[2];
                    listViews[0] = lvwIncome;
                    listViews[1] = lvwOutcome;

                    SortedDictionary<int, ColumnHeader> colHeaderSortedDict = new SortedDictionary<int, ColumnHeader>();
                    // Headers are generated once and reused for both views and for the forwarding
                    // item.
                    colHeaderSortedDict = this.listViewHelper.generateSortedColumnHeaders(this.datamodel.PropertyConfiguration.AllPropertiesList, this.dateTimeColumnId, this.temporaryDatePropertyName);

                    // This must run before SingleIncomeList and SingleExpendituresList are read,
                    // because those lists are filled here for the given range.
                    this.datamodel.CurrentAccount.loadSingleEntries(startDateTime, endDateTime);

                    List<Entry> entryList = new List<Entry>();
                    for (int i = 0; i < listViews.Length; i++)
                    {
                        // If the same view is passed for both parameters, the first branch matches
                        // both times and it is treated as Income twice.
                        if (listViews[i].Equals(lvwIncome))
                        {
                            listViewType = ListViewType.Income;
                        }
                        else if (listViews[i].Equals(lvwOutcome))
                        {
                            listViewType = ListViewType.Expenditures;
                        }

                        entryList = new List<Entry>();
                        // Regular entries go to both views and are filtered by kind in
                        // updateSingleListView. Single entries are already split into income and
                        // expenditure lists, so they are not filtered again.
                        entryList.AddRange(this.datamodel.CurrentAccount.RegularEntryList.ToArray());
                        if (i == 0)
                        {
                            entryList.AddRange(this.datamodel.CurrentAccount.SingleIncomeList.ToArray());
                        }
                        else if (i == 1)
                        {
                            entryList.AddRange(this.datamodel.CurrentAccount.SingleExpendituresList.ToArray());
                        }

                        listViews[i] = this.updateSingleListView(listViews[i], colHeaderSortedDict, entryList, listViewType, startDateTime, endDateTime, lastInsertedEntryID);
                    }

                    if (showCarriedAmount)
                    {
                        int listViewIndex = 0;
                        // The carried amount is the balance up to the start date. A negative
                        // balance is shown in the outcome view, and zero or more in the income
                        // view; for example, -150 goes to index 1.
                        double carriedAmount = this.datamodel.CurrentAccount.getTotalBalanceUntil(startDateTime);
                        if (carriedAmount < 0d)
                        {
                            listViewIndex = 1;
                        }
                        this.listViewHelper.addAmountForwardingItemTo(listViews[listViewIndex], carriedAmount, startDateTime, colHeaderSortedDict, this.dateTimeColumnId, this.datamodel.CurrentAccount.Id);
                    }

                    // The columns were recreated during the rebuild, so the widths stored in the
                    // Parameter object are applied again.
                    lvwIncome.updateColumnHeadersWidth(objParameter.getIncomeColumnsWidth(), ListViewType.Income, objParameter);
                    lvwOutcome.updateColumnHeadersWidth(objParameter.getOutcomeColumnsWidth(), ListViewType.Expenditures, objParameter);
                }
            }
            catch (Exception exc)
            {
                this.exceptionHandler.logException("An exception occured while updating income and outcome ListViews: " + exc.ToString());
            }
        }

        /// <summary>
        /// Fills the search ListView with the given entries.
        /// </summary>
        public void updateSearchListView(WELTATROListView lvw, List<Entry> entryList, DateTime startDateTime, DateTime endDateTime, String lastInsertedEntryID)
        {
            try
            {
                SortedDictionary<int, ColumnHeader> colHeaderSortedDict = new SortedDictionary<int, ColumnHeader>();
                colHeaderSortedDict = this.listViewHelper.generateSortedColumnHeaders(this.datamodel.PropertyConfiguration.AllPropertiesList, this.dateTimeColumnId, this.temporaryDatePropertyName);
                // The Search type makes updateSingleListView show regular entries of every kind.
                // The entries come from the caller, with no reload from the account.
                lvw = this.updateSingleListView(lvw, colHeaderSortedDict, entryList, ListViewType.Search, startDateTime, endDateTime, lastInsertedEntryID);
                // Search columns get their own stored widths, separate from the income and outcome
                // widths.
                lvw.updateColumnHeadersWidth(objParameter.getSearchColumnsWidth(), ListViewType.Search, objParameter);
            }
            catch (Exception exc)
            {
                this.exceptionHandler.logException("An exception occured while updating income and outcome ListViews: " + exc.ToString());
            }
        }

        /// <summary>
        /// Rebuilds columns and items of a single ListView.
        /// </summary>
        private WELTATROListView updateSingleListView(WELTATROListView lvw, SortedDictionary<int, ColumnHeader> sortedColumnHeaders, List<Entry> entryList, ListViewType listViewType, DateTime startDateTime, DateTime endDateTime, String lastInsertedEntryID)
        {
            try
            {
                Boolean hasTransferEntry = false;
                // An entry counts as a transfer when its TransferAccountId differs from the string
                // form of Guid.Empty.
                String emptyTransferAccountId = Guid.Empty.ToString();
                // -1 means no reference column was found, and the removal at the end is skipped.
                int referenceColumnIndex = -1;
                ListViewItem item = null;
                int columnIndex = 0;

                // Redrawing is suspended until EndUpdate, after all items have been added.
                lvw.BeginUpdate();
                // Automatic width saving is off while the columns are cleared and added again, and
                // is switched back on before any items are added.
                lvw.deactivateAutoColumnHeaderWidthSaving();
                lvw.Clear();
                lvw.Columns.Clear();

                foreach (KeyValuePair<int, ColumnHeader> columnHeaderPair in sortedColumnHeaders)
                {
                    // The dictionary's headers are shared by every view, so each view gets its own
                    // copy. Tag is set from the original header.
                    ColumnHeader columnHeader = (ColumnHeader)columnHeaderPair.Value.Clone();
                    columnHeader.Tag = columnHeaderPair.Value.Tag;
                    lvw.Columns.Add(columnHeader);
                    // The reference column is found by comparing header text with the default
                    // reference property's name. columnIndex follows the dictionary's ascending
                    // key order, and if several headers match, the last one wins.
                    if (columnHeader.Text.Equals(this.datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Reference).Name))
                    {
                        referenceColumnIndex = columnIndex;
                    }
                    columnIndex++;
                }
                lvw.activateAutoColumnHeaderWidthSaving();
                lvw.ForeColor = SystemColors.WindowText;

                foreach (Entry entry in entryList)
                {
                    // A single entry gives exactly one item at its own Date, whatever the view
                    // type.
                    if (entry is SingleEntry)
                    {
                        SingleEntry singleEntry = (SingleEntry)entry;
                        item = new ListViewItem();
                        item.Tag = singleEntry;
                        item = this.listViewHelper.createSingleListViewItem(sortedColumnHeaders, listViewType, item, singleEntry, singleEntry.Date, this.dateTimeColumnId);
                        if (singleEntry.Id == lastInsertedEntryID)
                        {
                            item.Font = new Font(item.Font, FontStyle.Bold);
                        }
                        lvw.Items.Add(item);
                    }
                    else if (entry is RegularEntry)
                    {
                        RegularEntry regularEntry = (RegularEntry)entry;
                        // A regular entry gives one item per occurrence date in the range; an
                        // empty list gives no items. A monthly entry over a three-month range
                        // gives three items, all tagged with the same entry.
                        List<DateTime> dates = regularEntry.calculateCurrentDateInDateTimeRange(startDateTime, endDateTime);
                        foreach (DateTime date in dates)
                        {
                            item = new ListViewItem();
                            item.Tag = regularEntry;
                            if (regularEntry.Id == lastInsertedEntryID)
                            {
                                item.Font = new Font(item.Font, FontStyle.Bold);
                            }

                            // Income views keep income entries and expenditure views keep
                            // expenditure entries; Search keeps every kind.
                            Boolean showInListView = (regularEntry.Kind.Equals(EntryKind.Income) && listViewType.Equals(ListViewType.Income))
                                || (regularEntry.Kind.Equals(EntryKind.Expenditure) && listViewType.Equals(ListViewType.Expenditures))
                                || listViewType.Equals(ListViewType.Search);
                            if (!showInListView)
                            {
                                // The test does not depend on the date, so a rejected entry is
                                // skipped for all of its dates.
                                continue;
                            }

                            item = this.listViewHelper.createSingleListViewItem(sortedColumnHeaders, listViewType, item, regularEntry, date, this.dateTimeColumnId);
                            lvw.Items.Add(item);
                        }
                    }

                    // This check runs for every entry in the list, including entries filtered out
                    // of this view and regular entries with no dates in range.
                    if (!entry.TransferAccountId.Equals(emptyTransferAccountId))
                    {
                        hasTransferEntry = true;
                    }
                }
                lvw.EndUpdate();

                // The reference column is removed only when the option is on, the column exists
                // and no entry is a transfer. Removing the same index from each item's SubItems
                // relies on sub-items following column order: reference at index 3 removes column
                // 3 and SubItems[3] of each item.
                if (objParameter.ShowReferenceColumnDynamically && !hasTransferEntry && referenceColumnIndex >= 0)
                {
                    lvw.Columns.RemoveAt(referenceColumnIndex);
                    foreach (ListViewItem listViewItem in lvw.Items)
                    {
                        listViewItem.SubItems.RemoveAt(referenceColumnIndex);
                    }
                }
            }
            catch (Exception exc)
            {
                this.exceptionHandler.logException("An error occured when updating a ListView object: " + exc.ToString());
            }
            // The same instance that was passed in is returned, even after an exception has been
            // logged.
            return lvw;
        }

        /// <summary>
        /// Sorts the clicked ListView by the clicked column and stores the sort settings.
        /// </summary>
        public void columnHeader_Click(ListView[] lvwList, ListViewColumnSorter[] lvwSortOrderList, object sender, ColumnClickEventArgs e)
        {
            try
            {
                // The sender is matched by position against the first three views. If none
                // matches, index 0 is used. An array shorter than the position reached throws, and
                // the exception is logged.
                int listViewIndex = 0;
                if (((ListView)sender).Equals(lvwList[0]))
                {
                    listViewIndex = 0;
                }
                else if (((ListView)sender).Equals(lvwList[1]))
                {
                    listViewIndex = 1;
                }
                else if (((ListView)sender).Equals(lvwList[2]))
                {
                    listViewIndex = 2;
                }

                // Clicking the current sort column flips the order; clicking another column sorts
                // by it ascending. For example, if column 2 is ascending, a click on 2 makes it
                // descending, and a click on 4 sorts column 4 ascending.
                if (e.Column == lvwSortOrderList[listViewIndex].SortColumn)
                {
                    if (lvwSortOrderList[listViewIndex].Order == SortOrder.Ascending)
                    {
                        lvwSortOrderList[listViewIndex].Order = SortOrder.Descending;
                    }
                    else
                    {
                        lvwSortOrderList[listViewIndex].Order = SortOrder.Ascending;
                    }
                }
                else
                {
                    lvwSortOrderList[listViewIndex].SortColumn = e.Column;
                    lvwSortOrderList[listViewIndex].Order = SortOrder.Ascending;
                }

                // Sort uses the sorter as just changed.
                lvwList[listViewIndex].Sort();
                // Column and order are written into the Parameter's lists at the same view index,
                // so the setting is kept there.
                objParameter.getListViewColumnToSortList()[listViewIndex] = lvwSortOrderList[listViewIndex].SortColumn;
                objParameter.getListViewSortOrderList()[listViewIndex] = lvwSortOrderList[listViewIndex].Order;
            }
            catch (Exception exc)
            {
                this.exceptionHandler.logException("An error occured while clicking on a ColumnHeader in ListViews: " + exc.ToString());
            }
        }
        #endregion
    }
}
