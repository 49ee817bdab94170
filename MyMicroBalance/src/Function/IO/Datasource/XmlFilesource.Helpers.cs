/*
 * Reads and edits the loaded data file's XML document through one shared XPath navigator. Each
 * lookup takes _threadLock, puts a fresh navigator on the root element and builds its path from
 * encrypted names and encrypted values, relying on the cryptor turning the same text into the same
 * string. loadAccountList builds accounts with their categories. deleteEntry removes an entry
 * node, records the deletion, recomputes the month balance when asked and stamps the account.
 * readEntryDates collects id and date pairs that getLastEntryId and the first and last single
 * entry lookups sort.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.XPath;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Localisation;

namespace MyMicroBalance.Function.IO.Datasource
{
    /// <summary>
    /// The members the other pieces call and none of them holds: navigation helpers, the reading
    /// of accounts and categories, and the deletion of entries.
    /// </summary>
    public partial class XmlFilesource : CommonDatasource
    {
        /// <summary>
        /// A fresh navigator on the document root: the old one may sit on a node that a rename
        /// (changeCryptionKey) took out of the document.
        /// </summary>
        private void moveNavigatorToRoot()
        {
            currentWELTATRONavigator = currentWELTATRODocument.CreateNavigator();
        }

        /// <summary>
        /// The "updated" attribute of the iterator's current node; the non-sync time if it has none.
        /// </summary>
        private DateTime getUpdateDateTimeAttribute(XPathNodeIterator iterator)
        {
            return readDateTimeAttribute(iterator, "updated");
        }

        /// <summary>
        /// Same rule as the update time: without a lastSync value the result is
        /// nonSyncStandardDateTime.
        /// </summary>
        private DateTime getSyncDateTimeAttribute(XPathNodeIterator iterator)
        {
            return readDateTimeAttribute(iterator, "lastSync");
        }

        private DateTime readDateTimeAttribute(XPathNodeIterator iterator, string attributeName)
        {
            string value = decryptAttributeValue(attributeName, iterator);
            // An empty decrypted value, as for a missing attribute, maps to
            // nonSyncStandardDateTime; any other text has to be in the data model's date format.
            return value.Equals(string.Empty) ? nonSyncStandardDateTime : DateTimeLocalisation.getDateTimeFromDatamodelString(value);
        }

        private string accountPath(string accountId)
        {
            // Example: for account id a1 this selects the Account child of AccountList whose
            // encrypted id equals a1 encrypted; the path is relative, so the navigator has to
            // stand on the root element.
            return cryptor.encryptText("AccountList") + "/" + cryptor.encryptText("Account") + "[@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(accountId) + "']";
        }

        public override List<Account> loadAccountList(Datamodel.Datamodel datamodel)
        {
            List<Account> accounts = new List<Account>();
            try
            {
                // The navigator field is shared between the methods, so moving and selecting
                // happen under the lock.
                lock (_threadLock)
                {
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
                    XPathNodeIterator accountIt = currentWELTATRONavigator.Select(cryptor.encryptText("AccountList") + "/" + cryptor.encryptText("Account"));
                    while (accountIt.MoveNext())
                    {
                        // userIsAccountMaster and showBalance are false only for the exact text of
                        // bool.FalseString; any other value, empty included, reads as true.
                        Account account = new Account(decryptAttributeValue("id", accountIt), decryptAttributeValue("name", accountIt), getUpdateDateTimeAttribute(accountIt),
                            !decryptAttributeValue("userIsAccountMaster", accountIt).Equals(bool.FalseString), !decryptAttributeValue("showBalance", accountIt).Equals(bool.FalseString), datamodel);
                        List<Category> categories = new List<Category>();
                        XPathNodeIterator categoryIt = accountIt.Current.Select(cryptor.encryptText("CategoryList") + "/" + cryptor.encryptText("Category"));
                        while (categoryIt.MoveNext())
                        {
                            // ColorTranslator.FromHtml maps an empty colorCode to Color.Empty;
                            // text it cannot read as a colour throws and ends the load in the
                            // catch.
                            categories.Add(new Category(decryptAttributeValue("id", categoryIt), decryptAttributeValue("name", categoryIt), decryptAttributeValue("description", categoryIt),
                                decryptAttributeValue("parentId", categoryIt), account.Id, ColorTranslator.FromHtml(decryptAttributeValue("colorCode", categoryIt)),
                                getUpdateDateTimeAttribute(categoryIt), datamodel));
                        }
                        // The file lists the newest category first.
                        categories.Reverse();
                        account.setCategories(categories);
                        accounts.Add(account);
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when loading the account list: " + ex.ToString());
            }
            // Runs after the catch too, so a failed load returns the accounts read so far; for
            // example, file order A3, A2, A1 comes back as A1, A2, A3.
            accounts.Reverse();
            return accounts;
        }

        public override bool deleteEntry(string accountId, Entry entry, Datamodel.Datamodel datamodel, bool isUpdate, bool precalculateMonthlyBalances)
        {
            bool result = false;
            try
            {
                lock (_threadLock)
                {
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
                    // Only SingleEntry is tested; any other Entry type is looked up as a
                    // RegularEntry element.
                    string entryName = entry is SingleEntry ? "SingleEntry" : "RegularEntry";
                    // The // step finds the entry at any depth below the account's Entries
                    // element.
                    XPathNodeIterator it = currentWELTATRONavigator.Select(accountPath(accountId) + "/" + cryptor.encryptText("Entries") + "//" + cryptor.encryptText(entryName)
                        + "[@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(entry.Id) + "']");
                    if (it.MoveNext())
                    {
                        // The date is read before the node goes, and DeleteSelf runs on a clone so
                        // the iterator's own position is left alone.
                        XPathNavigator node = it.Current.Clone();
                        string date = decryptAttributeValue("date", it);
                        node.DeleteSelf();
                        // An update in the same account keeps the entry; anything else removes its id here.
                        if (!isUpdate || accountId != entry.AccountId)
                        {
                            // Example: if accountId is a1 and entry.AccountId already names a2, a
                            // delete with isUpdate true is still recorded for a1, stamped with the
                            // current UTC time.
                            addDeletedObject(entry.Id, accountId, DateTime.UtcNow, entry is SingleEntry ? DatamodelObjectType.SingleEntry : DatamodelObjectType.RegularEntry);
                        }
                        if (precalculateMonthlyBalances && entry is SingleEntry)
                        {
                            // The removed node's stored date is used, not the incoming entry
                            // object's, so the balance where the entry used to count is
                            // recomputed.
                            DateTime oldDate = DateTimeLocalisation.getDateTimeFromDatamodelString(date);
                            precalculateMonthlyBalanceByDateRange(oldDate, oldDate, accountId, datamodel);
                        }
                        setAccountUpdateDateTime(accountId, datamodel);
                        // Reached only when the entry was found; an unknown id gives false without
                        // a log line.
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when deleting an entry: " + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Id and chosen attribute of every single or regular entry of the account.
        /// </summary>
        private List<KeyValuePair<string, DateTime>> readEntryDates(string accountId, string entryName, string attributeName)
        {
            List<KeyValuePair<string, DateTime>> dates = new List<KeyValuePair<string, DateTime>>();
            // No catch here: an attribute that does not parse as a date throws out of
            // getLastEntryId and the first and last single entry lookups, none of which catch.
            lock (_threadLock)
            {
                moveNavigatorToRoot();
                currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
                XPathNodeIterator it = currentWELTATRONavigator.Select(accountPath(accountId) + "/" + cryptor.encryptText("Entries") + "//" + cryptor.encryptText(entryName));
                while (it.MoveNext())
                {
                    dates.Add(new KeyValuePair<string, DateTime>(decryptAttributeValue("id", it), DateTimeLocalisation.getDateTimeFromDatamodelString(decryptAttributeValue(attributeName, it))));
                }
            }
            return dates;
        }

        public override string getLastEntryId(string accountId)
        {
            List<KeyValuePair<string, DateTime>> created = readEntryDates(accountId, "SingleEntry", "creationDate");
            created.AddRange(readEntryDates(accountId, "RegularEntry", "creationDate"));
            // Example: single entries created at t1 and t3 and a regular one at t2 sort to t1, t2,
            // t3, and the id of the t3 entry is returned; List.Sort is not stable, so for equal
            // times either entry may win.
            created.Sort((a, b) => a.Value.CompareTo(b.Value));
            return created.Count == 0 ? null : created[created.Count - 1].Key;
        }

        public override SingleEntry getFirstExistingSingleEntry(string accountId)
        {
            List<KeyValuePair<string, DateTime>> dates = readEntryDates(accountId, "SingleEntry", "date");
            dates.Sort((a, b) => a.Value.CompareTo(b.Value));
            // Only the id comes from the sorted list; the entry itself is loaded again by id.
            return dates.Count == 0 ? null : loadSingleEntryById(accountId, dates[0].Key);
        }

        public override SingleEntry getLastExistingSingleEntry(string accountId)
        {
            List<KeyValuePair<string, DateTime>> dates = readEntryDates(accountId, "SingleEntry", "date");
            dates.Sort((a, b) => a.Value.CompareTo(b.Value));
            return dates.Count == 0 ? null : loadSingleEntryById(accountId, dates[dates.Count - 1].Key);
        }

        public override bool resetDeletedObjectsList()
        {
            bool result = false;
            try
            {
                lock (_threadLock)
                {
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
                    XPathNodeIterator it = currentWELTATRONavigator.Select(cryptor.encryptText("DeletedObjectList"));
                    if (it.MoveNext())
                    {
                        // Deletes the whole DeletedObjectList element, not just its children, and
                        // bumps the main update time only when the element was there; result is
                        // true either way.
                        it.Current.Clone().DeleteSelf();
                        setMainUpdateDatetime();
                    }
                    result = true;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when resetting the deleted object list: " + ex.ToString());
            }
            return result;
        }
    }
}
