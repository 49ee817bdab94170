/*
 * Writes accounts, categories, entries and per-month balance totals into the XML document held by
 * XmlFilesource, and can remove an account's stored month totals. Every element name, attribute
 * name and stored value goes through cryptor.encryptText, and the XPath lookups are built from
 * those same encrypted names and values. Each public method takes _threadLock, resets the shared
 * currentWELTATRONavigator with moveNavigatorToRoot and walks down from the first element.
 * insertAccount builds the CategoryList and Entries/SingleEntries/RegularEntries skeleton that
 * insertCategory and insertEntry later select. insertEntry calls checkDateLine to create Year and
 * Month nodes before placing a single entry, and can then call
 * precalculateMonthlyBalanceByDateRange. Failures are logged through exceptionHandler and the
 * public methods return false rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Xml;  
using System.Xml.XPath;
using System.Drawing;


using MyMicroBalance.Function.Localisation;
using MyMicroBalance.Datamodel;
using System.Linq;

namespace MyMicroBalance.Function.IO.Datasource
{
    public partial class XmlFilesource : CommonDatasource
    {
        #region method insert

        /// <summary>
        /// Adds a new Account element with its attributes and an empty child skeleton, then stamps
        /// the main update time. Returns true only when every step ran without an exception. No
        /// check is made for an existing account with the same id, so calling it twice writes two
        /// Account elements.
        /// </summary>
        public override bool insertAccount(Account account, Datamodel.Datamodel datamodel)
        {
            bool result = false;
            try
            {
                // Every method here moves the one shared currentWELTATRONavigator, so the whole
                // walk from root to the new node has to run under the lock, or another thread
                // could move the navigator between steps.
                lock (_threadLock)
                {
                    // Resets the navigator and steps into the first element child; the AccountList
                    // lookup below starts from that element.
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
                    // If no AccountList child exists, MoveToChild returns false and the navigator
                    // stays put, so the following Prepend lands on the wrong element; the method
                    // does not check this return value.
                    currentWELTATRONavigator.MoveToChild(cryptor.encryptText("AccountList"), string.Empty);
                    // PrependChildElement leaves the navigator on the parent, and because the new
                    // element is prepended it becomes the first child, so MoveToFirstChild below
                    // lands on exactly this new Account.
                    currentWELTATRONavigator.PrependChildElement(string.Empty, cryptor.encryptText("Account"), string.Empty, string.Empty);
                    currentWELTATRONavigator.MoveToFirstChild();

                    // Attribute names and values are both encrypted. Later XPath filters compare
                    // against encryptText(account.Id.ToString()), so a lookup only matches if
                    // encryptText gives the same output for the same input.
                    currentWELTATRONavigator.CreateAttribute(string.Empty, cryptor.encryptText("id"), string.Empty, cryptor.encryptText(account.Id.ToString()));
                    currentWELTATRONavigator.CreateAttribute(string.Empty, cryptor.encryptText("name"), string.Empty, cryptor.encryptText(account.Name));
                    // Dates are written with the base date format and the datamodel culture rather
                    // than the current UI culture, so the stored text does not change with the
                    // user's locale.
                    currentWELTATRONavigator.CreateAttribute(string.Empty, cryptor.encryptText("updated"), string.Empty, cryptor.encryptText(account.Updated.ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo())));
                    currentWELTATRONavigator.CreateAttribute(string.Empty, cryptor.encryptText("fingerprint"), string.Empty, cryptor.encryptText(account.Fingerprint));
                    currentWELTATRONavigator.CreateAttribute(string.Empty, cryptor.encryptText("userIsAccountMaster"), string.Empty, cryptor.encryptText(account.UserIsAccountMaster.ToString()));
                    currentWELTATRONavigator.CreateAttribute(string.Empty, cryptor.encryptText("showBalance"), string.Empty, cryptor.encryptText(account.ShowBalance.ToString()));

                    // AppendChildElement also leaves the navigator on the Account, so both
                    // CategoryList and Entries become children of the Account, with Entries after
                    // CategoryList.
                    currentWELTATRONavigator.AppendChildElement(string.Empty, cryptor.encryptText("CategoryList"), string.Empty, string.Empty);

                    currentWELTATRONavigator.AppendChildElement(string.Empty, cryptor.encryptText("Entries"), string.Empty, string.Empty);
                    // Steps into Entries so that SingleEntries and RegularEntries are created
                    // under it. insertEntry selects exactly the paths
                    // Account/Entries/SingleEntries and Account/Entries/RegularEntries.
                    currentWELTATRONavigator.MoveToChild(cryptor.encryptText("Entries"), string.Empty);
                    currentWELTATRONavigator.AppendChildElement(string.Empty, cryptor.encryptText("SingleEntries"), string.Empty, string.Empty);
                    currentWELTATRONavigator.AppendChildElement(string.Empty, cryptor.encryptText("RegularEntries"), string.Empty, string.Empty);

                    // Runs only after the whole skeleton is in place; if an exception occurs
                    // earlier, the main update time is left unchanged.
                    setMainUpdateDatetime();
                    result = true;
                }

            }
            catch (System.Exception exp)
            {
                // The exception is only logged. result is still false, and any elements already
                // added before the failure stay in the document.
                exceptionHandler.logException("An error occured when inserting an account: " + exp.ToString());

            }

            return result;
        }

        /// <summary>
        /// Adds a Category element as the first child of the matching account's CategoryList. If no
        /// account with that id exists, or it has no CategoryList, nothing is written and false is
        /// returned.
        /// </summary>
        public override bool insertCategory(Category category, Account account, string parentCategoryId, Datamodel.Datamodel datamodel)
        {
            bool result = false;
            try
            {
                lock (_threadLock)
                {
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);

                    XPathNodeIterator nodeIterator = null;

                    // The id filter puts the encrypted id between single quotes in the XPath text.
                    // Only the first match is used, so if two accounts share an id the category
                    // goes to the first one in document order.
                    nodeIterator = currentWELTATRONavigator.Select(cryptor.encryptText("AccountList") +
                                                                "/" + cryptor.encryptText("Account") +
                                                                "[" + "@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(account.Id.ToString()) + "']" +
                                                                "/" + cryptor.encryptText("CategoryList")
                                                                );


                    if (nodeIterator.MoveNext())
                    {
                        XPathNavigator catListNav = nodeIterator.Current;
                        // After the prepend, catListNav is still on the CategoryList, and its
                        // first child is the new Category, which MoveToFirstChild then selects.
                        catListNav.PrependChildElement(string.Empty, cryptor.encryptText("Category"), string.Empty, string.Empty);
                        catListNav.MoveToFirstChild();
                        catListNav.CreateAttribute(string.Empty, cryptor.encryptText("id"), string.Empty, cryptor.encryptText(category.Id));
                        catListNav.CreateAttribute(string.Empty, cryptor.encryptText("name"), string.Empty, cryptor.encryptText(category.Name));
                        catListNav.CreateAttribute(string.Empty, cryptor.encryptText("description"), string.Empty, cryptor.encryptText(category.Description));
                        // The parent link is taken from category.ParentCategoryId on the object
                        // itself.
                        catListNav.CreateAttribute(string.Empty, cryptor.encryptText("parentId"), string.Empty, cryptor.encryptText(category.ParentCategoryId));
                        // ColorTranslator.ToHtml gives a known colour's name (Color.Red gives
                        // "Red") and a hex code for any other colour (ARGB 255,255,0,128 gives
                        // "#FF0080"), and that text is what gets encrypted.
                        catListNav.CreateAttribute(string.Empty, cryptor.encryptText("colorCode"), string.Empty, cryptor.encryptText(ColorTranslator.ToHtml(category.Color)));
                        catListNav.CreateAttribute(string.Empty, cryptor.encryptText("updated"), string.Empty, cryptor.encryptText(category.Updated.ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo())));
                        catListNav.CreateAttribute(string.Empty, cryptor.encryptText("fingerprint"), string.Empty, cryptor.encryptText(category.Fingerprint));

                        // Marks the owning account as changed. This only happens once the category
                        // has been fully written.
                        setAccountUpdateDateTime(account);
                        result = true;
                    }
                }
            }
            catch (System.Exception exp)
            {
                exceptionHandler.logException("An error occured when inersting a category: " + exp.ToString());
            }
            return result;
        }

        /// <summary>
        /// Stores a single entry under SingleEntries/Year/Month, or a regular entry under
        /// RegularEntries, of the account with accountId. Returns true only when the element was
        /// actually prepended. Entries of any other type add nothing, but the account update time
        /// is still set.
        /// </summary>
        public override bool insertEntry(Entry entry, string accountId, Datamodel.Datamodel datamodel, bool precalculateMonthlyBalances)
        {
            bool result = false;
            try
            {
                lock (_threadLock)
                {
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
                    XPathNodeIterator nodeIterator = null;

                    // A single entry is filed by its date: an entry dated 2021-03-15 goes under
                    // Year number "2021" and Month number "3". The numbers come from int.ToString,
                    // so months have no leading zero.
                    if (entry is SingleEntry)
                    {
                        //insert into SingleEntry section
                        String singleEntriesPath = cryptor.encryptText("AccountList") + "/" + cryptor.encryptText("Account") + "[" + "@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(accountId.ToString()) + "']/" +
                                                            cryptor.encryptText("Entries") + "/" + cryptor.encryptText("SingleEntries");
                        // Only used to find the SingleEntries node that checkDateLine extends. If
                        // the account is missing, no date line is created and the month lookup
                        // below also finds nothing.
                        nodeIterator = currentWELTATRONavigator.Select(singleEntriesPath);

                        SingleEntry sEntry = (SingleEntry)entry;
                        if (nodeIterator.MoveNext())
                        {
                            // A separate navigator is passed because checkDateLine moves it into
                            // the nodes it creates, and the iterator's own position should not
                            // shift.
                            checkDateLine(nodeIterator.Current.CreateNavigator(), sEntry);
                        }

                        // Selected after checkDateLine, so the Month node for the entry's date
                        // exists whenever the SingleEntries node exists.
                        nodeIterator = currentWELTATRONavigator.Select(cryptor.encryptText("AccountList") + "/" + cryptor.encryptText("Account") + "[" + "@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(accountId.ToString()) + "']/" +
                                                            cryptor.encryptText("Entries") + "/" + cryptor.encryptText("SingleEntries") +
                                                            "/" + cryptor.encryptText("Year") + "[" + "@" + cryptor.encryptText("number") + "='" + cryptor.encryptText(sEntry.Date.Year.ToString()) + "']" +
                                                                "/" + cryptor.encryptText("Month") + "[" + "@" + cryptor.encryptText("number") + "='" + cryptor.encryptText(sEntry.Date.Month.ToString()) + "']");

                        if (nodeIterator.MoveNext())
                        {
                            XPathNavigator singleEntryNav = nodeIterator.Current;
                            // The new element is created in currentWELTATRODocument and prepended,
                            // so the entry inserted most recently becomes the first child of its
                            // Month.
                            singleEntryNav.PrependChild(createSingleEntryElement(sEntry).CreateNavigator());
                            result = true;
                        }

                        // Updates only the entry's own month, since start and end are the same
                        // date. This runs even when the entry was not written, in which case it
                        // just rewrites or removes that month's total from the stored entries.
                        if (precalculateMonthlyBalances)
                        {
                            // This call takes _threadLock again on the same thread. C# lock is
                            // reentrant, so it does not block here.
                            precalculateMonthlyBalanceByDateRange(sEntry.Date, sEntry.Date, accountId, datamodel);
                        }
                        // Called with the entry's year and month whether or not the insert
                        // succeeded.
                        setYearAndMonthSingleEntryTags(sEntry.Date.Year, sEntry.Date.Month, accountId);
                    }
                    else if (entry is RegularEntry)
                    {
                        //insert into RegularEntry section
                        nodeIterator = currentWELTATRONavigator.Select(cryptor.encryptText("AccountList") + "/" + cryptor.encryptText("Account") + "[" + "@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(accountId.ToString()) + "']/" +
                                                            cryptor.encryptText("Entries") + "/" + cryptor.encryptText("RegularEntries"));

                        // Regular entries are not split by date and go straight into
                        // RegularEntries, so no date line and no month totals are touched for
                        // them.
                        RegularEntry rEntry = (RegularEntry)entry;
                        if (nodeIterator.MoveNext())
                        {
                            XPathNavigator singleEntryNav = nodeIterator.Current;
                            // Prepended as well, so the newest regular entry comes first.
                            // createRegularEntryElement writes its DateRange child too.
                            singleEntryNav.PrependChild(createRegularEntryElement(rEntry).CreateNavigator());
                            result = true;
                        }
                    }

                    // Runs for every entry type and even when result is false, as long as no
                    // exception was thrown first.
                    setAccountUpdateDateTime(accountId, datamodel);
                }
            }
            catch (System.Exception exp)
            {
                exceptionHandler.logException("An error occured when inserting an entry: " + exp.ToString());
            }

            return result;
        }

        /// <summary>
        /// Removes the account's whole MonthSingleEntryTotalBalances element, with all its Year and
        /// Month totals. Returns true when the account or the element is missing too; false only
        /// comes from an exception.
        /// </summary>
        public override bool deletePrecalculatedMonthlyBalancesByAccount(string accountId)
        {
            bool result = false;
            try
            {
                lock (_threadLock)
                {
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);

                    String balancesPath = cryptor.encryptText("AccountList") + "/" + cryptor.encryptText("Account") + "[" + "@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(accountId.ToString()) + "']/" +
                                                        cryptor.encryptText("MonthSingleEntryTotalBalances");
                    XPathNodeIterator nodeIterator = currentWELTATRONavigator.Select(balancesPath);

                    // Only the first match is deleted, so a second MonthSingleEntryTotalBalances
                    // element under the same account would survive.
                    if (nodeIterator.MoveNext())
                    {
                        if (nodeIterator.Current.Name.Equals(cryptor.encryptText("MonthSingleEntryTotalBalances")))
                        {
                            // The delete goes through a fresh navigator, so the iterator's own
                            // Current is not the one being removed.
                            XPathNavigator selMonthTotalBalanceNav = nodeIterator.Current.CreateNavigator();
                            selMonthTotalBalanceNav.DeleteSelf();
                        }
                    }
                    result = true;
                }
            }
            catch (System.Exception exp)
            {
                result = false;
                exceptionHandler.logException("An error occured when deletePrecalculatedMonthlyBalancesByAccount(): " + exp.ToString());
            }
            return result;
        }

        /// <summary>
        /// Recomputes the stored balance of every calendar month touched by the range, one month
        /// per pass. The loop steps by whole months from the start date, so only the year and month
        /// of each bound matter. Example: start 2021-01-31, end 2021-03-01 gives January, February
        /// and March, because the loop steps through 1 January, 1 February and 1 March, none of
        /// which is after 1 March. If the start is later than the end, nothing is written and false is returned.
        /// </summary>
        public override bool precalculateMonthlyBalanceByDateRange(DateTime startTimeRange, DateTime endTimeRange, string accountId, Datamodel.Datamodel datamodel)
        {
            // Stays false when the range is empty and the loop body never runs.
            bool result = false;
            try
            {
                lock (_threadLock)
                {
                    // The loop starts on the first day of the start month, so the end month is
                    // always reached. The month being worked on always comes from the
                    // year and month alone.
                    if (startTimeRange <= endTimeRange) startTimeRange = new DateTime(startTimeRange.Year, startTimeRange.Month, 1);
                    // Each pass works on one month and ends by adding one month to startTimeRange.
                    // Because startTimeRange was set to day 1, adding a month never shifts the
                    // day, so no month is skipped.
                    while (startTimeRange <= endTimeRange)
                    {
                        DateTime monthStartTime = new DateTime(startTimeRange.Year, startTimeRange.Month, 1);
                        // The month's last day comes from DaysInMonth: for February 2024 this is
                        // 29, so the range is 2024-02-01 to 2024-02-29.
                        DateTime monthEndTime = new DateTime(monthStartTime.Year, monthStartTime.Month, DateTime.DaysInMonth(monthStartTime.Year, monthStartTime.Month));

                        List<SingleEntry> sEntryList = new List<SingleEntry>();
                        // Both income and expenditure entries in the month are gathered, since the
                        // total is income minus expenditure.
                        sEntryList.AddRange(loadSingleEntryList(accountId, EntryKind.Income, monthStartTime, monthEndTime));
                        sEntryList.AddRange(loadSingleEntryList(accountId, EntryKind.Expenditure, monthStartTime, monthEndTime));
                        // The amount property is loaded on first use; when amountProperty is still
                        // null, getDefaultPropertyList(datamodel) is called before the field is
                        // read for the sum.
                        if (this.amountProperty == null)
                        {
                            getDefaultPropertyList(datamodel);
                        }
                        // Example: one income of 100 and one expenditure of 30 in the month give a
                        // totalBalance of 70.
                        double totalBalance = this.createTotalBalance(sEntryList, amountProperty);

                        // loadSingleEntryList may have moved the shared navigator, so it is reset
                        // before the balance paths below are evaluated.
                        moveNavigatorToRoot();
                        currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);

                        int year = monthStartTime.Year;
                        int month = monthStartTime.Month;

                        String balancesPath = cryptor.encryptText("AccountList") + "/" + cryptor.encryptText("Account") + "[" + "@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(accountId.ToString()) + "']/" +
                                                            cryptor.encryptText("MonthSingleEntryTotalBalances");
                        String yearPath = cryptor.encryptText("AccountList") + "/" + cryptor.encryptText("Account") + "[" + "@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(accountId.ToString()) + "']/" +
                                                            cryptor.encryptText("MonthSingleEntryTotalBalances") +
                                                            "/" + cryptor.encryptText("Year") + "[" + "@" + cryptor.encryptText("number") + "='" + cryptor.encryptText(year.ToString()) + "']";
                        String monthPath = cryptor.encryptText("AccountList") + "/" + cryptor.encryptText("Account") + "[" + "@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(accountId.ToString()) + "']/" +
                                                            cryptor.encryptText("MonthSingleEntryTotalBalances") +
                                                            "/" + cryptor.encryptText("Year") + "[" + "@" + cryptor.encryptText("number") + "='" + cryptor.encryptText(year.ToString()) + "']" +
                                                            "/" + cryptor.encryptText("Month") + "[" + "@" + cryptor.encryptText("number") + "='" + cryptor.encryptText(month.ToString()) + "']";

                        // All three iterators are selected before anything is written in this
                        // pass. The checks below test them in order container, Year, Month, and
                        // create only the missing levels.
                        XPathNodeIterator balancesIt = currentWELTATRONavigator.Select(balancesPath);
                        XPathNodeIterator yearIt = currentWELTATRONavigator.Select(yearPath);
                        XPathNodeIterator monthIt = currentWELTATRONavigator.Select(monthPath);

                        // A month that has any entry gets a stored total, even when that total is
                        // 0.
                        if (sEntryList.Count > 0)//wenn es in dem monat saldo gibt
                        {
                            // No container yet: the container, Year and Month are created in one
                            // chain under the Account, each prepended and then entered with
                            // MoveToFirstChild.
                            if (!balancesIt.MoveNext())
                            {
                                XPathNodeIterator accountIt = currentWELTATRONavigator.Select(cryptor.encryptText("AccountList") + "/" + cryptor.encryptText("Account") + "[" + "@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(accountId.ToString()) + "']");
                                if (accountIt.MoveNext())
                                {
                                    // These moves shift accountIt.Current itself; the iterator is
                                    // not used again afterwards, so that is harmless.
                                    accountIt.Current.PrependChildElement(string.Empty, cryptor.encryptText("MonthSingleEntryTotalBalances"), string.Empty, string.Empty);
                                    accountIt.Current.MoveToFirstChild();
                                    accountIt.Current.PrependChildElement(string.Empty, cryptor.encryptText("Year"), string.Empty, string.Empty);
                                    accountIt.Current.MoveToFirstChild();
                                    accountIt.Current.CreateAttribute(string.Empty, cryptor.encryptText("number"), string.Empty, cryptor.encryptText(year.ToString()));
                                    accountIt.Current.PrependChildElement(string.Empty, cryptor.encryptText("Month"), string.Empty, string.Empty);
                                    accountIt.Current.MoveToFirstChild();
                                    accountIt.Current.CreateAttribute(string.Empty, cryptor.encryptText("number"), string.Empty, cryptor.encryptText(month.ToString()));

                                    // SetValue replaces the text of the new Month element with the
                                    // encrypted total formatted by
                                    // convertDoubleToWELTATROStandard.
                                    accountIt.Current.SetValue(cryptor.encryptText(AmountLocalisation.convertDoubleToWELTATROStandard(totalBalance)));
                                }
                            }
                            else if (!yearIt.MoveNext())
                            {
                                // The container exists but the year does not: a new Year goes
                                // first in the container, with the Month inside it.
                                balancesIt.Current.PrependChildElement(string.Empty, cryptor.encryptText("Year"), string.Empty, string.Empty);
                                balancesIt.Current.MoveToFirstChild();
                                balancesIt.Current.CreateAttribute(string.Empty, cryptor.encryptText("number"), string.Empty, cryptor.encryptText(year.ToString()));
                                balancesIt.Current.PrependChildElement(string.Empty, cryptor.encryptText("Month"), string.Empty, string.Empty);
                                balancesIt.Current.MoveToFirstChild();
                                balancesIt.Current.CreateAttribute(string.Empty, cryptor.encryptText("number"), string.Empty, cryptor.encryptText(month.ToString()));

                                balancesIt.Current.SetValue(cryptor.encryptText(AmountLocalisation.convertDoubleToWELTATROStandard(totalBalance)));
                            }
                            else if (!monthIt.MoveNext())
                            {
                                // The year exists but the month does not: the new Month becomes
                                // the first child of that Year.
                                yearIt.Current.PrependChildElement(string.Empty, cryptor.encryptText("Month"), string.Empty, string.Empty);
                                yearIt.Current.MoveToFirstChild();
                                yearIt.Current.CreateAttribute(string.Empty, cryptor.encryptText("number"), string.Empty, cryptor.encryptText(month.ToString()));

                                yearIt.Current.SetValue(cryptor.encryptText(AmountLocalisation.convertDoubleToWELTATROStandard(totalBalance)));
                            }
                            else
                            {
                                // All levels exist, so the stored total is overwritten in place.
                                monthIt.Current.SetValue(cryptor.encryptText(AmountLocalisation.convertDoubleToWELTATROStandard(totalBalance)));
                            }
                        }
                        else if (sEntryList.Count == 0)//wenn es in dem monat keinen saldo gibt, dann löschen
                        {
                            // A month with no entries has its Month node removed. The Year and the
                            // container stay, even if they end up empty.
                            if (monthIt.MoveNext())
                            {
                                if (monthIt.Current.Name.Equals(cryptor.encryptText("Month")))
                                {
                                    XPathNavigator selMonthTotalBalanceNav = monthIt.Current.CreateNavigator();
                                    selMonthTotalBalanceNav.DeleteSelf();
                                }
                            }
                        }

                        result = true;
                        // The balance for the month is written before moving on, so if a later
                        // month throws, the months already done stay updated.
                        startTimeRange = startTimeRange.AddMonths(1);
                    }
                }

            }
            catch (System.Exception exp)
            {
                // A failure in any month makes the whole call return false, although months
                // processed before it keep their new totals.
                result = false;
                exceptionHandler.logException("An error occured when inserting a month total balance: " + exp.ToString());
            }

            return result;
        }

        /// <summary>
        /// Calculates from a list of <see cref="SingleEntry"/> objects the balance.
        /// The balance is the sum of all entries in the list of <see cref="SingleEntry"/> objects.
        /// The amount which is added is corresponding to an <see cref="EntryKind"/>.
        /// </summary>
        private double createTotalBalance(List<SingleEntry> entryList, Property amountProperty)
        {
            // Starts at 0, so an empty or null list gives a balance of 0.
            double balance = 0;
            try
            {
                if (entryList != null)
                {
                    Value amountValue;
                    foreach (SingleEntry sEntry in entryList)
                    {
                        amountValue = sEntry.getValueByPropertyId(amountProperty.Id);
                        // An entry without an amount value counts as 0 instead of failing the sum.
                        if (amountValue == null)
                        {
                            amountValue = new Value(0, null);
                        }
                        // Entries whose kind is neither Income nor Expenditure are left out of the
                        // sum.
                        if (sEntry.Kind.Equals(EntryKind.Income))
                        {
                            balance = balance + Convert.ToDouble(amountValue.ValueObject);
                        }
                        else if (sEntry.Kind.Equals(EntryKind.Expenditure))
                        {
                            balance = balance - Convert.ToDouble(amountValue.ValueObject);
                        }
                    }
                }
            }
            catch (System.Exception exp)
            {
                // On an exception the sum built so far is returned, not 0; the caller cannot tell
                // that the result is partial.
                exceptionHandler.logException("An error occured when summing up a list of SinglEntry objects: " + exp.ToString());
            }
            return balance;
        }

        /// <summary>
        /// Builds a SingleEntry element in currentWELTATRODocument that is not yet attached
        /// anywhere; insertEntry places it. On an exception the element built so far is returned,
        /// or null if creating it failed first.
        /// </summary>
        private XmlElement createSingleEntryElement(SingleEntry sEntry)
        {
            XmlElement singleEntry = null;
            try
            {
                singleEntry = currentWELTATRODocument.CreateElement(cryptor.encryptText("SingleEntry"));
                XmlAttribute attributeId = currentWELTATRODocument.CreateAttribute(cryptor.encryptText("id"));
                attributeId.Value = cryptor.encryptText(sEntry.Id.ToString());
                singleEntry.Attributes.Append(attributeId);

                XmlAttribute attributeKind = currentWELTATRODocument.CreateAttribute(cryptor.encryptText("kind"));
                attributeKind.Value = cryptor.encryptText(sEntry.Kind.ToString());
                singleEntry.Attributes.Append(attributeKind);

                XmlAttribute attributeDate = currentWELTATRODocument.CreateAttribute(cryptor.encryptText("date"));
                attributeDate.Value = cryptor.encryptText(sEntry.Date.ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo()));
                singleEntry.Attributes.Append(attributeDate);

                XmlAttribute attributeCreationDate = currentWELTATRODocument.CreateAttribute(cryptor.encryptText("creationDate"));
                attributeCreationDate.Value = cryptor.encryptText(sEntry.CreationDate.ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo()));
                singleEntry.Attributes.Append(attributeCreationDate);

                XmlAttribute attributeUpdateDate = currentWELTATRODocument.CreateAttribute(cryptor.encryptText("updated"));
                attributeUpdateDate.Value = cryptor.encryptText(sEntry.Updated.ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo()));
                singleEntry.Attributes.Append(attributeUpdateDate);

                // Transfer links are written only when both ids differ from the string form of
                // Guid.Empty; if either one is empty, neither attribute is written.
                if (!sEntry.TransferAccountId.Equals(Guid.Empty.ToString()) && !sEntry.TransferEntryId.Equals(Guid.Empty.ToString()))
                {
                    XmlAttribute transferAccountId = currentWELTATRODocument.CreateAttribute(cryptor.encryptText("transferAccountId"));
                    transferAccountId.Value = cryptor.encryptText(sEntry.TransferAccountId.ToString());
                    singleEntry.Attributes.Append(transferAccountId);

                    XmlAttribute transferEntryId = currentWELTATRODocument.CreateAttribute(cryptor.encryptText("transferEntryId"));
                    transferEntryId.Value = cryptor.encryptText(sEntry.TransferEntryId.ToString());
                    singleEntry.Attributes.Append(transferEntryId);
                }

                // Coordinates are written only as a pair; an empty latitude or longitude leaves
                // out both attributes.
                if (!sEntry.Latitude.Equals(string.Empty) && !sEntry.Longitude.Equals(string.Empty))
                {
                    XmlAttribute attributeLatitude = currentWELTATRODocument.CreateAttribute(cryptor.encryptText("latitude"));
                    attributeLatitude.Value = cryptor.encryptText(sEntry.Latitude.ToString());
                    singleEntry.Attributes.Append(attributeLatitude);

                    XmlAttribute attributeLongitude = currentWELTATRODocument.CreateAttribute(cryptor.encryptText("longitude"));
                    attributeLongitude.Value = cryptor.encryptText(sEntry.Longitude.ToString());
                    singleEntry.Attributes.Append(attributeLongitude);
                }

                XmlAttribute attributeFingerprint = currentWELTATRODocument.CreateAttribute(cryptor.encryptText("fingerprint"));
                attributeFingerprint.Value = cryptor.encryptText(sEntry.Fingerprint);
                singleEntry.Attributes.Append(attributeFingerprint);

                // The ValueList is the only child element of a single entry; the entry's date is
                // kept in its own attribute.
                singleEntry.AppendChild(createValueListElement(sEntry));
            }
            catch (System.Exception exp)
            {
                exceptionHandler.logException("An error occuren when creating a single entry element: " + exp.ToString());
            }

            return singleEntry;
        }

        /// <summary>
        /// Builds a RegularEntry element like a single entry but without a date attribute; its
        /// timing is described by a DateRange child instead.
        /// </summary>
        private XmlElement createRegularEntryElement(RegularEntry rEntry)
        {
            XmlElement regularEntry = null;
            try
            {
                regularEntry = currentWELTATRODocument.CreateElement(cryptor.encryptText("RegularEntry"));
                XmlAttribute attributeId = currentWELTATRODocument.CreateAttribute(cryptor.encryptText("id"));
                attributeId.Value = cryptor.encryptText(rEntry.Id.ToString());
                regularEntry.Attributes.Append(attributeId);

                XmlAttribute attributeKind = currentWELTATRODocument.CreateAttribute(cryptor.encryptText("kind"));
                attributeKind.Value = cryptor.encryptText(rEntry.Kind.ToString());
                regularEntry.Attributes.Append(attributeKind);

                XmlAttribute attributeCreationDate = currentWELTATRODocument.CreateAttribute(cryptor.encryptText("creationDate"));
                attributeCreationDate.Value = cryptor.encryptText(rEntry.CreationDate.ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo()));
                regularEntry.Attributes.Append(attributeCreationDate);

                XmlAttribute attributeUpdateDate = currentWELTATRODocument.CreateAttribute(cryptor.encryptText("updated"));
                attributeUpdateDate.Value = cryptor.encryptText(rEntry.Updated.ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo()));
                regularEntry.Attributes.Append(attributeUpdateDate);

                if (!rEntry.TransferAccountId.Equals(Guid.Empty.ToString()) && !rEntry.TransferEntryId.Equals(Guid.Empty.ToString()))
                {
                    XmlAttribute transferAccountId = currentWELTATRODocument.CreateAttribute(cryptor.encryptText("transferAccountId"));
                    transferAccountId.Value = cryptor.encryptText(rEntry.TransferAccountId.ToString());
                    regularEntry.Attributes.Append(transferAccountId);

                    XmlAttribute transferEntryId = currentWELTATRODocument.CreateAttribute(cryptor.encryptText("transferEntryId"));
                    transferEntryId.Value = cryptor.encryptText(rEntry.TransferEntryId.ToString());
                    regularEntry.Attributes.Append(transferEntryId);
                }

                if (!rEntry.Latitude.Equals(string.Empty) && !rEntry.Longitude.Equals(string.Empty))
                {
                    XmlAttribute attributeLatitude = currentWELTATRODocument.CreateAttribute(cryptor.encryptText("latitude"));
                    attributeLatitude.Value = cryptor.encryptText(rEntry.Latitude.ToString());
                    regularEntry.Attributes.Append(attributeLatitude);

                    XmlAttribute attributeLongitude = currentWELTATRODocument.CreateAttribute(cryptor.encryptText("longitude"));
                    attributeLongitude.Value = cryptor.encryptText(rEntry.Longitude.ToString());
                    regularEntry.Attributes.Append(attributeLongitude);
                }

                XmlAttribute attributeFingerprint = currentWELTATRODocument.CreateAttribute(cryptor.encryptText("fingerprint"));
                attributeFingerprint.Value = cryptor.encryptText(rEntry.Fingerprint);
                regularEntry.Attributes.Append(attributeFingerprint);

                regularEntry.AppendChild(createValueListElement(rEntry));
                // Appended after the ValueList, so a regular entry's children are always ValueList
                // first and DateRange second.
                regularEntry.AppendChild(createDateRangeElement(rEntry));
            }
            catch (System.Exception exp)
            {
                exceptionHandler.logException("An error occuren when creating a single entry element: " + exp.ToString());
            }

            return regularEntry;
        }

        /// <summary>
        /// Writes the date range's start, end, interval and kind as attributes, and each date in
        /// its DateList as a DateUnit child.
        /// </summary>
        private XmlElement createDateRangeElement(RegularEntry rEntry)
        {
            XmlElement dateRange = null;
            try
            {
                dateRange = currentWELTATRODocument.CreateElement(cryptor.encryptText("DateRange"));
                XmlAttribute startDate = currentWELTATRODocument.CreateAttribute(cryptor.encryptText("startDate"));
                startDate.Value = cryptor.encryptText(rEntry.DateRange.StartDate.ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo()));
                dateRange.Attributes.Append(startDate);

                XmlAttribute endDate = currentWELTATRODocument.CreateAttribute(cryptor.encryptText("endDate"));
                endDate.Value = cryptor.encryptText(rEntry.DateRange.EndDate.ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo()));
                dateRange.Attributes.Append(endDate);

                XmlAttribute interval = currentWELTATRODocument.CreateAttribute(cryptor.encryptText("interval"));
                interval.Value = cryptor.encryptText(rEntry.DateRange.Interval.ToString());
                dateRange.Attributes.Append(interval);

                XmlAttribute kind = currentWELTATRODocument.CreateAttribute(cryptor.encryptText("kind"));
                kind.Value = cryptor.encryptText(rEntry.DateRange.Kind.ToString());
                dateRange.Attributes.Append(kind);

                XmlElement dateList = currentWELTATRODocument.CreateElement(cryptor.encryptText("DateList"));
                // Each DateUnit is prepended, so the stored order is reversed: a list d1, d2, d3
                // is written as d3, d2, d1.
                foreach (DateTime dateUnit in rEntry.DateRange.DateList)
                {
                    XmlElement dateListElement = currentWELTATRODocument.CreateElement(cryptor.encryptText("DateUnit"));
                    XmlAttribute date = currentWELTATRODocument.CreateAttribute(cryptor.encryptText("date"));
                    date.Value = cryptor.encryptText(dateUnit.ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo()));
                    dateListElement.Attributes.Append(date);
                    dateList.PrependChild(dateListElement);
                }
                dateRange.AppendChild(dateList);
            }
            catch (System.Exception exp)
            {
                exceptionHandler.logException("An error occuren when creating a value ist element: " + exp.ToString());
            }

            return dateRange;
        }

        /// <summary>
        /// Amounts are written in the WELTATRO number standard and date values in the WELTATRO date standard.
        /// Everything else is written with ToString. The list is prepended, so values end up in
        /// reverse order.
        /// </summary>
        private XmlElement createValueListElement(Entry entry)
        {
            XmlElement valueList = null;
            string propertyIdTemp = null;
            try
            {
                valueList = currentWELTATRODocument.CreateElement(cryptor.encryptText("ValueList"));
                Object valueObject = null;
                foreach (Value value in entry.ValueList)
                {
                    propertyIdTemp = value.PropertyId;
                    // The list a property id is found in decides how its value is turned into
                    // text; doubleCheckPropertyIdList is checked first, so an id in both lists is
                    // treated as an amount.
                    if (doubleCheckPropertyIdList.Contains(propertyIdTemp))
                    {
                        valueObject = AmountLocalisation.convertDoubleToWELTATROStandard(Convert.ToDouble(value.ValueObject));
                    }
                    else if (dateTimeCheckPropertyIdList.Contains(propertyIdTemp))
                    {
                        // The fast path assumes the value is already a DateTime; a string or any
                        // other type makes the cast throw and falls through to parsing.
                        try
                        {
                            valueObject = DateTimeLocalisation.getWELTATROStandardStringFromDateTime((DateTime)value.ValueObject);
                        }
                        catch (System.Exception)
                        {
                            DateTime resultDateTime = DateTime.Now;
                            try
                            {
                                // The value's text is parsed with the user-format parser and then
                                // written back in the standard format.
                                resultDateTime = DateTimeLocalisation.getDateTimeFromUserString(value.ValueObject.ToString());
                                valueObject = DateTimeLocalisation.getWELTATROStandardStringFromDateTime(resultDateTime);
                            }
                            catch (System.Exception exp)
                            {
                                exceptionHandler.logException("An error occuren when creating a datetime value ist element: " + exp.ToString());
                                // If parsing fails too, the current time is stored instead, and it
                                // is written with plain ToString, not the standard format the
                                // other branches use.
                                valueObject = DateTime.Now;
                            }
                        }
                    }
                    else
                    {
                        // Any other property keeps its object as it is, and ToString gives its
                        // stored text.
                        valueObject = value.ValueObject;
                    }


                    XmlElement valueElement = currentWELTATRODocument.CreateElement(cryptor.encryptText("value"));
                    XmlAttribute propertyId = currentWELTATRODocument.CreateAttribute(cryptor.encryptText("propertyId"));
                    propertyId.Value = cryptor.encryptText(value.PropertyId.ToString());
                    valueElement.Attributes.Append(propertyId);

                    XmlAttribute valueObj = currentWELTATRODocument.CreateAttribute(cryptor.encryptText("valueObject"));
                    // A null ValueObject in this branch makes ToString throw; the catch below then
                    // ends the loop and returns the list with the values added so far.
                    valueObj.Value = cryptor.encryptText(valueObject.ToString());
                    valueElement.Attributes.Append(valueObj);

                    valueList.PrependChild(valueElement);
                }
            }
            catch (System.Exception exp)
            {
                exceptionHandler.logException("An error occuren when creating a value ist element: " + exp.ToString());
            }

            return valueList;
        }

        /// <summary>
        /// Makes sure the Year and Month nodes for sEntry's date exist under the SingleEntries node
        /// that singleEntryNav points at, creating only the missing ones. Existing nodes are not
        /// changed.
        /// </summary>
        private void checkDateLine(XPathNavigator singleEntryNav, SingleEntry sEntry)
        {
            try
            {
                int year = sEntry.Date.Year;
                int month = sEntry.Date.Month;
                string yearString = cryptor.encryptText("Year") + "[" + "@" + cryptor.encryptText("number") + "='" + cryptor.encryptText(year.ToString()) + "']";
                string monthString = cryptor.encryptText("Year") + "[" + "@" + cryptor.encryptText("number") + "='" + cryptor.encryptText(year.ToString()) + "']" +
                                    "/" + cryptor.encryptText("Month") + "[" + "@" + cryptor.encryptText("number") + "='" + cryptor.encryptText(month.ToString()) + "']";
                // Both queries are relative to the SingleEntries node and are run before any
                // change. The month result is only used once the year is known to exist.
                XPathNodeIterator yearIterator = singleEntryNav.Select(yearString);
                XPathNodeIterator monthIterator = singleEntryNav.Select(monthString);

                // No Year yet: a new Year is prepended, and the Month is created inside it at
                // once, so the month test is not needed.
                if (!yearIterator.MoveNext())
                {
                    singleEntryNav.PrependChildElement(string.Empty, cryptor.encryptText("Year"), string.Empty, string.Empty);
                    singleEntryNav.MoveToFirstChild();
                    singleEntryNav.CreateAttribute(string.Empty, cryptor.encryptText("number"), string.Empty, cryptor.encryptText(year.ToString()));
                    singleEntryNav.PrependChildElement(string.Empty, cryptor.encryptText("Month"), string.Empty, string.Empty);
                    singleEntryNav.MoveToFirstChild();
                    singleEntryNav.CreateAttribute(string.Empty, cryptor.encryptText("number"), string.Empty, cryptor.encryptText(month.ToString()));
                }
                else if (!monthIterator.MoveNext())
                {
                    // The year already exists, so the Month is created inside the found Year
                    // through its own navigator rather than under SingleEntries.
                    singleEntryNav = yearIterator.Current.CreateNavigator();
                    singleEntryNav.PrependChildElement(string.Empty, cryptor.encryptText("Month"), string.Empty, string.Empty);
                    singleEntryNav.MoveToFirstChild();
                    singleEntryNav.CreateAttribute(string.Empty, cryptor.encryptText("number"), string.Empty, cryptor.encryptText(month.ToString()));
                }
            }
            catch (System.Exception exp)
            {
                exceptionHandler.logException("An error occuren when inserting a date line: " + exp.ToString());
            }
        }

        #endregion method insert
    }
}
