/*
 * Turns data-model properties and entries into WinForms ListView columns and rows.
 * generateSortedColumnHeaders builds a SortedDictionary keyed by property Order, plus a synthetic
 * date column under key -99999, which sorts ahead of any larger Order, and stores each column's
 * Property in the header's Tag. createSingleListViewItem and addAmountForwardingItemTo then walk
 * that dictionary in key order with a running counter as subitem index, after initListViewSubItems
 * has padded the item to one subitem per column, so cell positions match header positions. A
 * static array of empty strings is cached across all instances for that padding. Each method
 * catches its own exceptions, logs them and returns whatever it built so far.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MyMicroBalance.Function.Error;
using MyMicroBalance.UserInterface.Main;

namespace MyMicroBalance.Function.MainForm
{
    public class ListViewsHelperClass
    {
        ExceptionHandler exceptionHandler;
        MyMicroBalance.Datamodel.Datamodel datamodel;
        /// <summary>
        /// Shared by all instances and reused while the column count stays the same; only empty
        /// strings are ever stored, so reusing it gives the same result as rebuilding it.
        /// </summary>
        private static string[] _listViewSubItemInitiator;

        #region Constructor
        /// <summary>
        /// <para>Class constructor to init the reference to the datamodel</para>
        /// </summary>
        /// <param name="datamodel"></param>
        public ListViewsHelperClass(MyMicroBalance.Datamodel.Datamodel datamodel)        
        {
            exceptionHandler = ExceptionHandler.getInstance();
            this.datamodel = datamodel;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Creates the ColumnHeader for the special date column
        /// </summary>
        /// <param name="name"></param>
        /// <param name="orderId"></param>
        /// <param name="temporaryDatePropertyName"></param>
        /// <returns></returns>
        public ColumnHeader createSpecialDateColumnHeader(string name, string orderId, string temporaryDatePropertyName)
        {
            ColumnHeader newColumnHeader = null;
            try
            {
                newColumnHeader = new System.Windows.Forms.ColumnHeader();
                newColumnHeader.Name = temporaryDatePropertyName;
                newColumnHeader.Text = name;
                // The Tag is a new SimpleProperty of DateTime kind, so the row builders can read
                // it like any other column's property; they find this column by comparing property
                // Ids with the dateTimeColId that generateSortedColumnHeaders passes in here as
                // orderId.
                newColumnHeader.Tag = new MyMicroBalance.Datamodel.SimpleProperty(
                    temporaryDatePropertyName, DateTime.Now, MyMicroBalance.Datamodel.PropertyKind.IndividualProperty,
                    -99999, orderId, DateTime.Now, true, true,
                    MyMicroBalance.Datamodel.SimplePropertyKind.DateTime, datamodel);
            }
            catch (System.Exception ex)
            {
                exceptionHandler.logException("An error occured when creating the special date column: "+ ex.ToString());
            }
            // Null when construction threw; the caller adds it to the dictionary regardless.
            return newColumnHeader;
        }

        /// <summary>
        /// creates a Dictionary of ColumnHeaders
        /// </summary>
        /// <param Name="propertyList">List of Properties for the Dictionaries return value</param>
        /// <returns>returns a SortedDictionary for the use by the listview</returns>
        public SortedDictionary<int, ColumnHeader> generateSortedColumnHeaders(List<MyMicroBalance.Datamodel.Property> propertyList, string dateTimeColId, string temporaryDatePropertyName)
        {
            SortedDictionary<int, ColumnHeader> sortedColumnHeaders = new SortedDictionary<int, ColumnHeader>();
            try
            {
                ColumnHeader columnHeader;
                // Header text for the date column comes from the language dictionary's "date"
                // entry.
                string dateString = SOLVARA.Languages.Dictionary.getWord("date");
                // Key -99999 is reserved for the date column; a visible property whose Order is
                // also -99999, or two visible properties sharing an Order, make Add throw, and the
                // catch then returns the dictionary with the remaining properties left out.
                sortedColumnHeaders.Add(
                    -99999,
                    createSpecialDateColumnHeader(dateString, dateTimeColId, temporaryDatePropertyName));

                for (int i = 0; i < propertyList.Count; i++)
                {
                    columnHeader = new ColumnHeader();
                    MyMicroBalance.Datamodel.Property property = propertyList[i];

                    // Invisible properties get no column at all, so the column count and the
                    // subitem count built later depend only on visible ones.
                    if (property.Visible)
                    {
                        columnHeader.Name = property.Name;
                        columnHeader.Text = property.Name;
                        // Numeric columns (math, amount and integer simple properties) are
                        // right-aligned; everything else keeps the default alignment.
                        if ((propertyList[i] is MyMicroBalance.Datamodel.MathProperty)
                            || (propertyList[i] is MyMicroBalance.Datamodel.AmountProperty)
                            || ((propertyList[i] is MyMicroBalance.Datamodel.SimpleProperty) && ((MyMicroBalance.Datamodel.SimpleProperty)propertyList[i]).SimplePropertyKind.Equals(MyMicroBalance.Datamodel.SimplePropertyKind.Integer)))
                        {
                            columnHeader.TextAlign = HorizontalAlignment.Right;
                        }
                        columnHeader.Tag = propertyList[i];//its save because of reference copy
                        sortedColumnHeaders.Add(property.Order, columnHeader);
                    }
                }
            }
            catch (System.Exception ex)
            {
                exceptionHandler.logException("An error occured when generating a sorted column header dictionary: "+ ex.ToString());
            }
            return sortedColumnHeaders;
        }

        /// <summary>
        /// creates an amount forward ListViewItem.
        /// This method adds the ListViewItem after it is created
        /// </summary>
        /// <param name="currentListView">the actual ListView</param>
        /// <param name="forwardingAmount">the forwarding amount</param>
        /// <param name="startDateTime">Dropout date for the actual ListView</param>
        /// <param name="sortedColumnHeaders">dictionary of the values of the actual ListView</param>
        public void addAmountForwardingItemTo(WELTATROListView currentListView, double forwardingAmount,
            DateTime startDateTime, SortedDictionary<int, ColumnHeader> sortedColumnHeaders, 
            string dateTimeColId, string accountId)
        {
            try
            {
                List<MyMicroBalance.Datamodel.Value> valueList = new List<MyMicroBalance.Datamodel.Value>();
                ListViewItem forwardingItem = new ListViewItem();

                // The sign of the forwarded amount picks the entry kind and the stored amount is
                // its absolute value: -150 becomes an Expenditure of 150, while 0 or more stays
                // Income.
                MyMicroBalance.Datamodel.EntryKind kind = MyMicroBalance.Datamodel.EntryKind.Income;
                if (forwardingAmount < 0)
                {
                    forwardingAmount = forwardingAmount * -1;
                    kind = MyMicroBalance.Datamodel.EntryKind.Expenditure;
                }
                                                                                   
                // Pads the new item so every column index used below exists; columns not matched
                // by a branch keep an empty string.
                initListViewSubItems(forwardingItem, sortedColumnHeaders);

                int columnCounter = 0;
                foreach (KeyValuePair<int, ColumnHeader> kvPair in sortedColumnHeaders)
                {
                    MyMicroBalance.Datamodel.Property property = (MyMicroBalance.Datamodel.Property)kvPair.Value.Tag;

      
                    if (property.Id == dateTimeColId)
                    {
                        // The forwarding row is dated on day 1 of the start month, whatever the
                        // start day, and its text uses the current culture's short date form.
                        DateTime dt = new DateTime(startDateTime.Year, startDateTime.Month, 1);
                        forwardingItem.SubItems[columnCounter].Text = dt.ToShortDateString();
                        forwardingItem.Tag = dt;
                    }
                    else if (property != null && property is MyMicroBalance.Datamodel.AmountProperty && property.Equals(datamodel.PropertyConfiguration.getDefaultProperty(MyMicroBalance.Datamodel.DefaultPropertyKind.Amount)))
                    {
                        forwardingItem.SubItems[columnCounter].Text = Function.Localisation.AmountLocalisation.convertDoubleToUserLocalisation(Convert.ToDouble(property.parseValue(new MyMicroBalance.Datamodel.Value(forwardingAmount, property.Id)))) + " " +((MyMicroBalance.Datamodel.AmountProperty)property).CurrencySign;
                        forwardingItem.Tag = property;
                        valueList.Add(new MyMicroBalance.Datamodel.Value(Function.Localisation.AmountLocalisation.convertDoubleToUserLocalisation(forwardingAmount), property.Id));                        
                    }
                    else if (property != null && property.Equals(datamodel.PropertyConfiguration.getDefaultProperty(MyMicroBalance.Datamodel.DefaultPropertyKind.Name)))
                    {
                        // The default Name column gets the dictionary's "carryprevmonth" text, and
                        // the same text becomes the entry's name value.
                        forwardingItem.SubItems[columnCounter].Text = SOLVARA.Languages.Dictionary.getWord("carryprevmonth");
                        forwardingItem.Tag = property;
                        valueList.Add(new MyMicroBalance.Datamodel.Value(forwardingItem.SubItems[columnCounter].Text, property.Id));
                    }                    
                    columnCounter++;
                }
                
                // The row's Tag ends as the new SingleEntry, replacing the values set in the loop;
                // ToolTipCreator.createCurrencyToolTip needs an Entry in Tag to show its main
                // amount line.
                MyMicroBalance.Datamodel.SingleEntry newEntry = new MyMicroBalance.Datamodel.SingleEntry(valueList, kind, datamodel);
                newEntry.AccountId = accountId;
                forwardingItem.Tag = newEntry;
                // BeginUpdate and EndUpdate bracket the add and Sort so the control repaints once,
                // and Sort places the forwarding row by the list view's own ordering.
                currentListView.BeginUpdate();
                currentListView.Items.Add(forwardingItem);
                currentListView.Sort();
                currentListView.EndUpdate();
            }
            catch (System.Exception ex)
            {
                exceptionHandler.logException("An error occured when creating an amount forwarding ListViewIten: "+ ex.ToString());
            }
        }

        /// <summary>
        /// A new ListViewItem already owns one subitem, its own text, so Count - 1 empty strings
        /// are appended: with five headers, four are added and indexes 0 to 4 exist. The cached
        /// array is rebuilt only when its length no longer matches. An empty dictionary makes the
        /// array size -1, which throws; the item then comes back unpadded after logging.
        /// </summary>
        public ListViewItem initListViewSubItems(ListViewItem itemToInit, SortedDictionary<int, ColumnHeader> sortedColumnHeaders)
        {
            try
            {
                if (_listViewSubItemInitiator != null && _listViewSubItemInitiator.Length == sortedColumnHeaders.Count - 1)
                {
                    itemToInit.SubItems.AddRange(_listViewSubItemInitiator);
                }
                else
                {
                    _listViewSubItemInitiator = new string[sortedColumnHeaders.Count - 1];
                    for (int i = 0; i < sortedColumnHeaders.Count - 1; i++)
                    {
                        _listViewSubItemInitiator[i] = string.Empty;
                    }
                    itemToInit.SubItems.AddRange(_listViewSubItemInitiator);
                }
            }
            catch (System.Exception ex)
            {
                exceptionHandler.logException("An error occured when initiating a ListViewItem object: "+ ex.ToString());
            }
                return itemToInit;
        }
        #endregion

        #region ListViewItemCreator
        /// <summary>
        /// Fills one row for an entry: each column's Property, read from its header Tag, chooses
        /// the builder, and the first matching branch wins, testing the date column id before the
        /// math, amount and plain cases. Every builder catches its own errors, so one failing cell
        /// stays empty while the rest of the row is still filled.
        /// </summary>
        public ListViewItem createSingleListViewItem(SortedDictionary<int, ColumnHeader> sortedColumnHeaders,
            ListViewType listViewType, ListViewItem myItem, MyMicroBalance.Datamodel.Entry entry, DateTime currentDateTime, string dateTimeColumnId)
        {
            try
            {
                string outputString = String.Empty;
                MyMicroBalance.Datamodel.Property currentProperty = null;
                myItem = initListViewSubItems(myItem, sortedColumnHeaders);

                int columnCounter = 0;
                foreach (KeyValuePair<int, ColumnHeader> columnHeader in sortedColumnHeaders)
                {
                    currentProperty = (MyMicroBalance.Datamodel.Property)columnHeader.Value.Tag;
                    outputString = "";

                    if (currentProperty.Id == dateTimeColumnId)
                    {
                        myItem = createMainDateTimeItem(myItem, currentProperty, currentDateTime, columnCounter);
                    }
                    else if (currentProperty is MyMicroBalance.Datamodel.MathProperty)
                    {
                        myItem = createMathPropertyItem(myItem, entry, (MyMicroBalance.Datamodel.MathProperty)currentProperty, columnCounter, listViewType);
                    }
                    else if (currentProperty is MyMicroBalance.Datamodel.AmountProperty)
                    {
                        myItem = createAmountPropertyItem(myItem, entry, (MyMicroBalance.Datamodel.AmountProperty)currentProperty, columnCounter, listViewType);
                    }
                    else
                    {
                        myItem = createStandardPropertyItem(myItem, entry, currentProperty, columnCounter);
                    }

                    columnCounter++;
                }
            }
            catch (System.Exception ex)
            {
                exceptionHandler.logException("An error occured when creating a single ListViewItem: " + ex.ToString());
            }
            return myItem;
        }       

        #region ListViewItemCreatorInterneMethoden

        /// <summary>
        /// Text is the property's parseValue of the current date, while the subitem Tag keeps the
        /// raw DateTime.
        /// </summary>
        private ListViewItem createMainDateTimeItem(ListViewItem currentItem, MyMicroBalance.Datamodel.Property currentProperty, DateTime currentDateTime, int columnCounter)
        {
            try
            {
                string outputString = "";
                outputString = currentProperty.parseValue(new MyMicroBalance.Datamodel.Value(currentDateTime, currentProperty.Id)).ToString();
                currentItem.SubItems[columnCounter].Text = outputString;
                currentItem.SubItems[columnCounter].Tag = currentDateTime;
            }
            catch (System.Exception ex)
            {
                exceptionHandler.logException("An error occured when creating the main DateTime item: " + ex.ToString());
            }
            return currentItem;
        }

        private ListViewItem createMainIntervalItem(ListViewItem currentItem, MyMicroBalance.Datamodel.Entry currentEntry, MyMicroBalance.Datamodel.Property currentProperty, int columnCounter)
        {
            try
            {
                MyMicroBalance.Datamodel.Value outputValue = null;
                string outputString = "";
                if (currentEntry is MyMicroBalance.Datamodel.RegularEntry)
                {
                    MyMicroBalance.Datamodel.RegularEntry regEntry = (MyMicroBalance.Datamodel.RegularEntry)currentEntry;
                    MyMicroBalance.Datamodel.Value interval = new MyMicroBalance.Datamodel.Value(regEntry.DateRange.Interval.ToString(), null);
                    outputString = currentProperty.parseValue(interval).ToString();
                }
                else if (currentEntry is MyMicroBalance.Datamodel.SingleEntry)
                {
                    outputString = currentProperty.parseValue(outputValue).ToString();
                }
                currentItem.SubItems[columnCounter].Text = outputString;
                currentItem.SubItems[columnCounter].Tag = currentProperty;
            }
            catch (System.Exception ex)
            {
                exceptionHandler.logException("An error occured when creating the main interval item: " + ex.ToString());
            }
            return currentItem;
        }

        /// <summary>
        /// When the math property's underlying properties carry a currency sign, the result is read
        /// as a CurrencyClass, negated for expenditures only in Search views, and formatted with
        /// two decimals plus that sign; e.g. an expenditure of 12.5 shows as "-12.50" and the sign
        /// in a culture like the invariant one. Without a sign, the cell shows parseValue(entry) as
        /// plain text.
        /// </summary>
        private ListViewItem createMathPropertyItem(ListViewItem currentItem, MyMicroBalance.Datamodel.Entry currentEntry, MyMicroBalance.Datamodel.MathProperty currentProperty, int columnCounter, ListViewType listViewType)
        {
            try
            {
                string outputString = currentProperty.DefaultValue.ToString();                
                string currencySign = currentProperty.checkUnderlyingPropertiesForCurrencySigns();
                double currencyValue = 0;

                if (!currencySign.Equals(string.Empty))
                {
                    currencyValue = ((MyMicroBalance.Datamodel.CurrencyClass)currentProperty.parseValue(currentEntry)).Value;
                    if (listViewType.Equals(ListViewType.Search))
                    {
                        if (currentEntry.Kind.Equals(MyMicroBalance.Datamodel.EntryKind.Expenditure))
                        {
                            currencyValue = currencyValue * (-1);
                        }
                    }
                    outputString = Function.Localisation.AmountLocalisation.convertDoubleToUserLocalisation(currencyValue) + " " + currencySign;
                }
                else
                {
                    outputString = currentProperty.parseValue(currentEntry).ToString();
                }

                currentItem.SubItems[columnCounter].Text = outputString;
                currentItem.SubItems[columnCounter].Tag = currentProperty;
            }
            catch (System.Exception ex)
            {
                exceptionHandler.logException("An error occred when creating an item from MathProperty object: " + ex.ToString());
            }
            return currentItem;
        }

        /// <summary>
        /// Same sign rule as createMathPropertyItem, but the sign always comes from the amount
        /// property itself; outside Search views the value is shown exactly as parseValue returns
        /// it.
        /// </summary>
        private ListViewItem createAmountPropertyItem(ListViewItem currentItem, MyMicroBalance.Datamodel.Entry currentEntry, MyMicroBalance.Datamodel.AmountProperty currentProperty, int columnCounter, ListViewType listViewType)
        {
            try
            {
                double currencyValue = 0;
                string currencySign = currentProperty.CurrencySign;
               
                // The entry's amount as the grid shows it, computed for a column that converts another one.
                currencyValue = ((MyMicroBalance.Datamodel.CurrencyClass)currentProperty.parseValue(currentEntry)).Value;
                if (listViewType.Equals(ListViewType.Search))
                {
                    if (currentEntry.Kind.Equals(MyMicroBalance.Datamodel.EntryKind.Expenditure))
                    {
                        currencyValue = currencyValue * (-1);
                    }
                }
                currentItem.SubItems[columnCounter].Text = Function.Localisation.AmountLocalisation.convertDoubleToUserLocalisation(currencyValue) + " " + currencySign;
                currentItem.SubItems[columnCounter].Tag = currentProperty;
            }
            catch (System.Exception ex)
            {
                exceptionHandler.logException("An error occred when creating an item from MathProperty object: " + ex.ToString());
            }
            return currentItem;
        }

        /// <summary>
        /// Every property reaching here is cast to SimpleProperty; a property of another type makes
        /// the cast throw, and the catch logs it and leaves the cell empty. Reference-kind columns
        /// show the name of the entry's transfer account instead of any stored value. Otherwise a
        /// stored value goes through parseValue, and a missing one falls back to the default, which
        /// for Interval-kind columns is a dictionary key translated by getWord.
        /// </summary>
        private ListViewItem createStandardPropertyItem(ListViewItem currentItem, MyMicroBalance.Datamodel.Entry currentEntry, MyMicroBalance.Datamodel.Property currentProperty, int columnCounter)
        {
            try
            {
                MyMicroBalance.Datamodel.Value outputValue;
                string outputString = "";

                outputValue = currentEntry.getValueByPropertyId(currentProperty.Id);
                MyMicroBalance.Datamodel.SimpleProperty simpleProperty = (MyMicroBalance.Datamodel.SimpleProperty)currentProperty;
                if (simpleProperty != null && simpleProperty.SimplePropertyKind.Equals(MyMicroBalance.Datamodel.SimplePropertyKind.Reference))
                {
                    outputString = currentEntry.Datamodel.getAccountNameById(currentEntry.TransferAccountId);
                }
                else if (outputValue != null)
                {
                    outputString = currentProperty.parseValue(outputValue).ToString();
                }
                else
                {
                    if (currentProperty is MyMicroBalance.Datamodel.SimpleProperty)
                    {
                        if (simpleProperty.SimplePropertyKind.Equals(MyMicroBalance.Datamodel.SimplePropertyKind.Interval))
                        {
                            outputString = SOLVARA.Languages.Dictionary.getWord(currentProperty.DefaultValue.ToString());
                        }
                        else
                        {
                            outputString = currentProperty.DefaultValue.ToString();
                        }
                    }
                    else
                    {
                        outputString = currentProperty.DefaultValue.ToString();
                    }
                }

                currentItem.SubItems[columnCounter].Text = outputString;
                currentItem.SubItems[columnCounter].Tag = currentProperty;
            }
            catch (System.Exception ex)
            {
                exceptionHandler.logException("An error occured when creating an item from an standard Property object: " + ex.ToString());
            }
            return currentItem;
        }
        #endregion ListViewItemCreatorInterneMethoden
        #endregion
    }
}
