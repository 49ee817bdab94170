/*
 * Reads and writes an account file held as an XML document in which element names, attribute names
 * and values are stored encrypted by the cryptor. XPath queries are therefore assembled from
 * encrypted name pieces, and values read are decrypted before parsing. Load methods move the
 * shared navigator to the document element, select nodes, and turn them into entries, balance
 * totals, parameters, properties and deleted-object records. Saving serializes the in-memory
 * document through a temp file. A key change rewrites the tree under the new key before the
 * cryptor switches. The public methods that touch the shared navigator or document take
 * _threadLock first.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;

using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.IO.File;
using MyMicroBalance.Function.IO.Cryptic;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.Localisation;

namespace MyMicroBalance.Function.IO.Datasource {

    public partial class XmlFilesource : CommonDatasource {

        //------------------------------------ load functions ------------------------------------------

        private List<SingleEntry> loadSingleEntryListUpdatedSince(string accountId, EntryKind kind, DateTime updateSince) {
            // Collects entries of one kind for an account whose update stamp is later than
            // updateSince, scanning month by month from the month of the account's first existing
            // entry to the month of its last. When either boundary entry is missing, nothing is
            // scanned and the list comes back empty. On any failure the catch logs and the entries
            // collected so far are returned.
            List<SingleEntry> toGiveBack = new List<SingleEntry>();

            try {
                // The lock covers the whole scan so the shared navigator is not repositioned by
                // another caller between moving it and selecting from it.
                lock (_threadLock) {
                    List<SingleEntry> notReallyToGiveBack = new List<SingleEntry>();

                    SingleEntry firstExistingSingleEntry = getFirstExistingSingleEntry(accountId);
                    SingleEntry lastExistingSingleEntry = getLastExistingSingleEntry(accountId);

                    if (firstExistingSingleEntry != null && lastExistingSingleEntry != null) {
                        int fromYear = firstExistingSingleEntry.Date.Year;
                        int fromMonth = firstExistingSingleEntry.Date.Month;
                        int useFromMonth = 0;

                        int toYear = lastExistingSingleEntry.Date.Year;
                        int toMonth = lastExistingSingleEntry.Date.Month;
                        int useToMonth = 0;

                        for (int year = fromYear; year <= toYear; year++) {

                            // Last month to scan in this year: the formula adds 12 for each
                            // remaining year and is then capped at 12, so only the last year stops
                            // at toMonth. Example: entries from March 2020 to May 2022 give
                            // 5+24=29, capped to 12, for 2020; 12 for 2021; and 5 for 2022.
                            useToMonth = toMonth + (toYear - year) * 12;
                            if (useToMonth > 12) { useToMonth = 12; }

                            // Only the first year starts at fromMonth; later years start in
                            // January. Continuing the example: 2020 scans 3..12, 2021 scans 1..12,
                            // 2022 scans 1..5. When both entries fall in the same year the range
                            // is simply fromMonth..toMonth.
                            useFromMonth = fromMonth;
                            if (fromYear < toYear) {
                                if (year > fromYear) { useFromMonth = 1; }
                            }

                            for (int month = useFromMonth; month <= useToMonth; month++) {

                                // only look after single entries since the last update
                                if (hasMonthUpdatedEntries(year, month, accountId, updateSince)) {
                                    // Each month's query starts again from the document element
                                    // because the navigator is shared with the other methods,
                                    // which move it.
                                    moveNavigatorToRoot();
                                    currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);

                                    // This path matches only if encryptText returns the exact text
                                    // stored in the file for each name and for the account id,
                                    // year, month and kind values. The double slash before
                                    // SingleEntry accepts entries nested at any depth below the
                                    // month element.
                                    string xPathString = cryptor.encryptText("AccountList") + "/" + cryptor.encryptText("Account") + "[@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(accountId.ToString()) + "']/"
                                                       + cryptor.encryptText("Entries") + "/" + cryptor.encryptText("SingleEntries") + "/" + cryptor.encryptText("Year") + "[@"
                                                       + cryptor.encryptText("number") + "='" + cryptor.encryptText(year.ToString()) + "']/" + cryptor.encryptText("Month") + "[@" + cryptor.encryptText("number")
                                                       + "='" + cryptor.encryptText(month.ToString()) + "']//" + cryptor.encryptText("SingleEntry") + "[@" + cryptor.encryptText("kind") + "='" + cryptor.encryptText(kind.ToString()) + "']";

                                    XPathNodeIterator singleEntryIt = currentWELTATRONavigator.Select(xPathString);

                                    while (singleEntryIt.MoveNext()) {
                                        string creationDateString = decryptAttributeValue("creationDate", singleEntryIt).ToString();
                                        DateTime useCreationDate = DateTimeLocalisation.getDateTimeFromDatamodelString(creationDateString);
                                        string dateString = decryptAttributeValue("date", singleEntryIt).ToString();

                                        DateTime useDate = DateTimeLocalisation.getDateTimeFromDatamodelString(dateString);

                                        // The filter is strict: an entry stamped exactly at
                                        // updateSince is not returned, whereas
                                        // getDeletedObjectsList includes records equal to its
                                        // bound.
                                        DateTime tempUpdateDateTime = getUpdateDateTimeAttribute(singleEntryIt);

                                        if (tempUpdateDateTime > updateSince) {
                                            // The kind is read back from the element's own
                                            // attribute and parsed ignoring case. An unknown name
                                            // throws, which ends the whole scan through the catch.
                                            toGiveBack.Add(new SingleEntry(accountId, createValueList(singleEntryIt), (EntryKind)Enum.Parse(typeof(EntryKind), decryptAttributeValue("kind", singleEntryIt).ToString(), true), decryptAttributeValue("id", singleEntryIt).ToString(), useCreationDate, tempUpdateDateTime, useDate, decryptAttributeValue("transferAccountId", singleEntryIt).ToString(), decryptAttributeValue("transferEntryId", singleEntryIt).ToString(), decryptAttributeValue("longitude", singleEntryIt).ToString(), decryptAttributeValue("latitude", singleEntryIt).ToString(), datamodel));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            } catch (Exception ex) {
                exceptionHandler.logException("An error occured when loadSingleEntryListUpdatedSince(): " + ex.ToString());
            }

            return toGiveBack;
        }

        /// <summary>
        /// Builds an XPath expression that joins characters 7-10, 4-5 and 1-2 of a date string, in
        /// that order and separated by dashes, so the result sorts as text in year-month-day order.
        /// XPath substring counts from 1, so "25.12.2023" becomes "2023-12-25".
        /// </summary>
        private string createXPathDateStringConcatination(string datamodelDateString, bool xPathEmbedded) {
            string xpathString = "";

            try {
                // With xPathEmbedded the argument is an attribute name read from the context node
                // via @. Otherwise it is a literal date quoted into the expression, so it must not
                // contain an apostrophe.
                if (xPathEmbedded) {
                    xpathString = "concat(substring(@" + datamodelDateString + ", 7,4), '-', substring(@" + datamodelDateString + ", 4,2), '-', substring(@" + datamodelDateString + ", 1,2))";
                } else {
                    xpathString = "concat(substring('" + datamodelDateString + "', 7,4), '-', substring('" + datamodelDateString + "', 4,2), '-', substring('" + datamodelDateString + "', 1,2))";
                }
            } catch (Exception ex) {
                exceptionHandler.logException("An error occured when createXPathDateStringConcatination(): " + ex.ToString());
            }

            return xpathString;
        }

        /// <summary>
        /// Sums the stored monthly totals of an account for every month strictly before the month
        /// of dateTime; the day and time of day are ignored. Example: for 15 March 2024, all months
        /// of 2023 and earlier count, plus January and February 2024, but not March.
        /// </summary>
        public override double getTotalBalanceSince(DateTime dateTime, string accountId) {
            double toGiveBack = 0.0D;

            try {
                lock (_threadLock) {
                    int year = dateTime.Year;
                    int month = dateTime.Month;

                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);

                    string xPathString = cryptor.encryptText("AccountList") + "/" + cryptor.encryptText("Account") + "[@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(accountId.ToString()) + "']/"
                                       + cryptor.encryptText("MonthSingleEntryTotalBalances") + "//" + cryptor.encryptText("Year");
                    int tempYear;

                    // select all year elments
                    XPathNodeIterator balanceIt = currentWELTATRONavigator.Select(xPathString);

                    while (balanceIt.MoveNext()) {
                        // The year number is decrypted text. A missing attribute yields an empty
                        // string, which Convert.ToInt32 rejects, ending the sum through the catch
                        // and returning the partial total.
                        tempYear = Convert.ToInt32(decryptAttributeValue("number", balanceIt));

                        if (tempYear <= year) {
                            xPathString = cryptor.encryptText("Month");
                            // This selection is relative to the current Year element, so only that
                            // year's direct Month children are visited.
                            XPathNodeIterator monthIt = balanceIt.Current.CreateNavigator().Select(xPathString);

                            while (monthIt.MoveNext()) {
                                // Months of earlier years always count; in the target year only
                                // months with a smaller number count.
                                if ((tempYear == year && Convert.ToInt32(decryptAttributeValue("number", monthIt)) < month) || tempYear < year) {
                                    // A month's total is the decrypted text of its element, parsed
                                    // with the application's standard amount format.
                                    toGiveBack += AmountLocalisation.convertWELTATROStandardStringToDouble(cryptor.decryptText(monthIt.Current.Value));
                                }
                            }
                        }
                    }
                }
            } catch (Exception ex) {
                exceptionHandler.logException("An error occured when calculating total balance since DateTime: " + ex.ToString());
            }

            return toGiveBack;
        }

        public override List<MonthlyBalance> getMonthlyBalanceList(string accountId, int fromMonth, int fromYear, int toMonth, int toYear) {
            throw new NotImplementedException("Not implemented function.");
        }

        /// <summary>
        /// Reads every child of the IndividualParameter element and passes each one to param with
        /// its decrypted name, its value and its update stamp. The element's own name is encrypted,
        /// so it is decrypted to obtain the parameter name.
        /// </summary>
        public override void loadIndividualParameter() {

            try {
                lock (_threadLock) {
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);

                    // node() matches every child node kind, not only elements.
                    string xPathString = cryptor.encryptText("IndividualParameter") + "/" + "node()";
                    XPathNodeIterator individParamIt = currentWELTATRONavigator.Select(xPathString);

                    while (individParamIt.MoveNext()) {

                        bool success = false;
                        string paramName = cryptor.decryptText(individParamIt.Current.LocalName);
                        // For list parameters this text joins all the entry texts and is not used;
                        // their entries are read separately by deSerializeArrayList.
                        string paramValue = cryptor.decryptText(individParamIt.Current.Value);
                        DateTime decryptLastUpdated = getUpdateDateTimeAttribute(individParamIt);

                        // param decides which names hold lists: those get an ArrayList built from
                        // the element's children, while all others get the decrypted text.
                        if (param.structuredAsArrayList(paramName)) {
                            success = param.setParameter(paramName, deSerializeArrayList(individParamIt, paramName), decryptLastUpdated);

                        } else {
                            success = param.setParameter(paramName, paramValue, decryptLastUpdated);
                        }

                        // A rejected parameter is turned into an exception that the catch logs. It
                        // also stops the loop, so parameters already set keep their new values and
                        // the later ones are not read.
                        if (!success) {
                            throw new Exception("An error occured while reading parameter.");
                        }
                    }
                }
            } catch (Exception ex) {
                exceptionHandler.logException("An error occured when loading the individual parameter: " + ex.ToString());
            }
        }

        /// <summary>
        /// Turns the element children of a list parameter into an ArrayList. For the sort-order
        /// list, the decrypted text "Ascending" maps to SortOrder.Ascending and any other text maps
        /// to Descending. A failing int conversion ends the loop through the catch, and the partial
        /// list is returned.
        /// </summary>
        private ArrayList deSerializeArrayList(XPathNodeIterator individParamIt, string paramName) {
            ArrayList list = new ArrayList();

            try {
                // get all XmlNodes that represents entries of the current param list
                XPathNodeIterator entryIt = individParamIt.Current.SelectChildren(XPathNodeType.Element);

                // if the param list contains SortOrder as ArrayList entries, then do:
                if (paramName.Equals("listViewSortOrderList")) {
                    while (entryIt.MoveNext()) {
                        if (cryptor.decryptText(entryIt.Current.Value).Equals("Ascending")) {
                            list.Add(SortOrder.Ascending);
                        } else {
                            list.Add(SortOrder.Descending);
                        }
                    }
                }
                // else parse the XmlNode value to an int, since every other ArrayList contains int values
                else {
                    while (entryIt.MoveNext()) {
                        list.Add(Convert.ToInt32(cryptor.decryptText(entryIt.Current.Value)));
                    }
                }
            } catch (Exception ex) {
                exceptionHandler.logException("An error occured when deSerializeArrayList(): " + ex.ToString());
            }

            return list;
        }

        //------------------------- save functions --------------------------------

        public override bool unloadDatasource() {
            // Only drops the references, under the lock. Until a document is loaded again, save
            // returns false and the query methods have no document to work on.
            bool success = false;

            try {
                lock (_threadLock) {
                    currentWELTATRONavigator = null;
                    currentWELTATRODocument = null;
                    success = true;
                }
            } catch (Exception ex) {
                exceptionHandler.logException("An error occured when unloading this datasource: " + ex.ToString());
            }

            return success;
        }

        /// <summary>
        /// Writes the in-memory document to disk. It returns false without logging when no document
        /// is loaded or the target is read-only, and returns true only after the new file is in
        /// place. The return statements inside the lock release it as they leave the block.
        /// </summary>
        public override bool save() {
            bool success = false;

            try {
                lock (_threadLock) {
                    if (currentWELTATRODocument == null) {
                        return false;
                    }

                    // The file name is forced to end in .weltatro before the temp, backup and final
                    // paths are derived from it.
                    connectionString = checkFileEnd(connectionString);

                    // normalize path components
                    string finalPath = connectionString;
                    // The temp and backup names are derived from the target, so "book.weltatro"
                    // gives "book.weltatro.tmp" and "book.weltatro.bak" in the same folder.
                    string tempPath = finalPath + ".tmp";
                    string bakPath = finalPath + ".bak";

                    // ensure directory exists
                    var directory = Path.GetDirectoryName(finalPath);
                    // A bare file name has an empty directory part and is written relative to the
                    // working directory, so no folder is created for it.
                    if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory)) {
                        Directory.CreateDirectory(directory);
                    }

                    // check if file is read-only
                    if (System.IO.File.Exists(finalPath) &&
                        (System.IO.File.GetAttributes(finalPath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
                        return false;
                    }

                    // Runs before serialization, so whatever it changes in the document is part of
                    // the written file.
                    updateIndividualParameter();

                    // write new file to temp
                    using (var writer = new XmlTextWriter(tempPath, Encoding.UTF8)) {
                        // The using block disposes the writer before the replace step, so the temp
                        // file is closed when it is renamed.
                        writer.Formatting = Formatting.Indented;
                        currentWELTATRODocument.Save(writer);
                    }

                    // atomically replace original file with temp
                    if (System.IO.File.Exists(finalPath)) {
                        // File.Replace puts the temp file's content at finalPath, removes the temp
                        // file and keeps the previous content as bakPath; true ignores metadata
                        // merge errors. The backup is deleted right afterwards, so only the new
                        // file remains.
                        System.IO.File.Replace(tempPath, finalPath, bakPath, true);

                        // delete backup alias if it was created
                        if (System.IO.File.Exists(bakPath)) {
                            System.IO.File.Delete(bakPath);
                        }
                    } else {
                        // On the first save to a path there is no file to replace, so the temp
                        // file is just renamed.
                        System.IO.File.Move(tempPath, finalPath);
                    }

                    success = true;
                }
            } catch (Exception ex) {
                exceptionHandler.logException("An error occurred when saving this datasource: " + ex.ToString());

                // cleanup temp file
                try {
                    // Rebuilt from connectionString, which may already carry the .weltatro ending from
                    // the step above.
                    string tempFile = connectionString + ".tmp";
                    if (System.IO.File.Exists(tempFile)) {
                        System.IO.File.Delete(tempFile);
                    }
                } catch {
                    // best-effort cleanup
                }
            }

            return success;
        }

        /// <summary>
        /// Appends ".weltatro" unless the path already ends with it, so "book" becomes
        /// "book.weltatro" and "book.weltatro" is kept. The test is case-sensitive, so
        /// "book.WELTATRO" becomes "book.WELTATRO.weltatro".
        /// </summary>
        private string checkFileEnd(string filePath) {
            try {
                if (!filePath.EndsWith(".weltatro")) {
                    filePath = filePath + ".weltatro";
                }
            } catch (Exception ex) {
                exceptionHandler.logException("An error occured when checking file end: " + ex.ToString());
            }

            return filePath;
        }

        /// <summary>
        /// Points the datasource at a new path and saves there. The assignment happens before save
        /// runs and is not undone on failure, so later saves target the new path as well.
        /// </summary>
        public override bool saveAs(string connectionString) {
            bool success = false;

            try {
                this.connectionString = connectionString;
                success = save();

            } catch (Exception ex) {
                exceptionHandler.logException("An error occrued when saving file as: " + ex.ToString());
            }

            return success;
        }

        // Tools

        private string decryptAttributeValue(string attributeName, XPathNodeIterator searchNode) {
            // Looks up an attribute by its encrypted name and decrypts its value. A missing or
            // empty attribute yields string.Empty without calling decryptText, and a decryption
            // error is logged and also yields string.Empty. Several callers pass the result
            // straight to Convert or Enum.Parse, which throw on an empty string.
            string value = string.Empty;

            try {
                if (!searchNode.Current.GetAttribute(cryptor.encryptText(attributeName), string.Empty).Equals(string.Empty)) {
                    value = cryptor.decryptText(searchNode.Current.GetAttribute(cryptor.encryptText(attributeName), string.Empty));
                }
            } catch (Exception ex) {
                exceptionHandler.logException("An error occured when decrypting an attribute: " + ex.ToString());
            }

            return value;
        }

        /// <summary>
        /// Returns the decrypted text of the first child named node under a
        /// MyMicroBalanceConfigFile element, looked up relative to nav, or string.Empty when there
        /// is none. Both names are encrypted before the path is built.
        /// </summary>
        private string readSingeNodeValue(XPathNavigator nav, string node) {
            string value = string.Empty;

            try {
                XPathNodeIterator it = nav.Select(cryptor.encryptText("MyMicroBalanceConfigFile") + "/" + cryptor.encryptText(node));
                if (it.MoveNext()) {
                    value = cryptor.decryptText(it.Current.Value);
                }

            } catch (Exception ex) {
                exceptionHandler.logException("An exception occured while selecting an XPath node: " + ex.ToString());
            }

            return value;
        }

        /* for more general use */

        public override List<Property> getIndividualPropertyList(Datamodel.Datamodel datamodel) {
            // Builds the individual properties from the children of
            // PropertyConfiguration/IndividualPropertyList. Children with an unknown element name,
            // or with attributes that fail to convert, come back null from createSpecificProperty
            // and are left out.
            List<Property> toGiveBack = new List<Property>();

            try {
                lock (_threadLock) {
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);

                    string xPathString = cryptor.encryptText("PropertyConfiguration") + "/" + cryptor.encryptText("IndividualPropertyList") + "/node()";
                    XPathNodeIterator searchNode = currentWELTATRONavigator.Select(xPathString);

                    while (searchNode.MoveNext()) {
                        Property singleProperty = createSpecificProperty(searchNode, PropertyKind.IndividualProperty, datamodel);

                        if (singleProperty != null) {
                            toGiveBack.Add(singleProperty);
                        }
                    }
                }
            } catch (Exception ex) {
                exceptionHandler.logException("An exception occured creating a property list from xml file: " + ex.ToString());
            }

            return toGiveBack;
        }

        /// <summary>
        /// userId is not used; the result equals getIndividualPropertyList(datamodel).
        /// </summary>
        public override List<Property> getIndividualPropertyListByUserId(string userId, Datamodel.Datamodel datamodel) {
            return getIndividualPropertyList(datamodel);
        }

        /// <summary>
        /// Builds the default properties like the individual list, but also removes repeated ids.
        /// The first property with a given id is kept, and each later node with the same id is
        /// deleted from the document itself, so it is also missing from the next saved file. The
        /// amountProperty field ends up holding the last AmountProperty added.
        /// </summary>
        public override List<Property> getDefaultPropertyList(Datamodel.Datamodel datamodel) {
            List<Property> toGiveBack = new List<Property>();

            try {
                lock (_threadLock) {
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);

                    string xPathString = cryptor.encryptText("PropertyConfiguration") + "/" + cryptor.encryptText("DefaultPropertyList") + "/node()";
                    XPathNodeIterator searchNode = currentWELTATRONavigator.Select(xPathString);

                    while (searchNode.MoveNext()) {
                        Property singleProperty = createSpecificProperty(searchNode, PropertyKind.DefaultProperty, datamodel);

                        // check if the defaultProperty Id already exists, then delete entire node from datasource and go to the next one
                        foreach (Property existingProperty in toGiveBack) {
                            // The duplicate test is a linear search over the properties kept so
                            // far, so the pass grows quadratically with the list length.
                            if (singleProperty != null && singleProperty.Id.Equals(existingProperty.Id)) {

                                searchNode.Current.DeleteSelf();
                                singleProperty = null;
                                break;
                            }
                        }

                        if (singleProperty != null) {
                            toGiveBack.Add(singleProperty);

                            if (singleProperty is AmountProperty) {
                                amountProperty = singleProperty;
                            }
                        }
                    }
                }
            } catch (Exception ex) {
                exceptionHandler.logException("An exception occured creating a property list from xml file: " + ex.ToString());
            }

            return toGiveBack;
        }

        /// <summary>
        /// userId is not used; the result equals getDefaultPropertyList(datamodel).
        /// </summary>
        public override List<Property> getDefaultPropertyListByUserId(string userId, Datamodel.Datamodel datamodel) {
            return getDefaultPropertyList(datamodel);
        }

        /// <summary>
        /// Picks the property class from the decrypted element name and fills it from decrypted
        /// attributes. Names other than SimpleProperty, MathProperty and AmountProperty return
        /// null. A failed conversion of order, print, visible, a kind enum or an amount value is
        /// caught and also returns null, so the caller skips that node.
        /// </summary>
        private Property createSpecificProperty(XPathNodeIterator searchNode, PropertyKind propertyKind, Datamodel.Datamodel datamodel) {
            Property createdProperty = null;

            try {
                DateTime updateDateTime = getUpdateDateTimeAttribute(searchNode);

                switch (cryptor.decryptText(searchNode.Current.Name)) {
                    case "SimpleProperty":
                        createdProperty = new SimpleProperty(decryptAttributeValue("name", searchNode).ToString(), decryptAttributeValue("defaultValue", searchNode), propertyKind, Convert.ToInt32(decryptAttributeValue("order", searchNode)), decryptAttributeValue("id", searchNode), updateDateTime, Convert.ToBoolean(decryptAttributeValue("print", searchNode)), Convert.ToBoolean(decryptAttributeValue("visible", searchNode)), (SimplePropertyKind)Enum.Parse(typeof(SimplePropertyKind), decryptAttributeValue("simplePropertyKind", searchNode).ToString(), true), datamodel);
                        break;
                    case "MathProperty":
                        string conjunctionPropertyId = decryptAttributeValue("conjunctionPropertyId", searchNode);
                        string mathSign = decryptAttributeValue("mathSign", searchNode).ToString();

                        // these existence checks are needed because when using select on a col type that makes reference to a col that does not exist (e.g. after import), an exception is thrown
                        string secondPropertyId = null;
                        // The Guid.Empty string stands for no second property here and becomes
                        // null. A missing attribute decrypts to "" rather than the Guid.Empty
                        // text, so it is passed on as an empty id.
                        if (!decryptAttributeValue("secondPropertyId", searchNode).Equals(Guid.Empty.ToString())) {
                            secondPropertyId = decryptAttributeValue("secondPropertyId", searchNode);
                        }
                        // Unlike SimpleProperty, whose defaultValue stays text, the math property
                        // parses its defaultValue as an amount.
                        createdProperty = new MathProperty(decryptAttributeValue("name", searchNode).ToString(), AmountLocalisation.convertWELTATROStandardStringToDouble(decryptAttributeValue("defaultValue", searchNode)), propertyKind, Convert.ToInt32(decryptAttributeValue("order", searchNode)), decryptAttributeValue("id", searchNode), updateDateTime, Convert.ToBoolean(decryptAttributeValue("print", searchNode)), Convert.ToBoolean(decryptAttributeValue("visible", searchNode)), conjunctionPropertyId, mathSign, secondPropertyId, (MathPropertyKind)Enum.Parse(typeof(MathPropertyKind), decryptAttributeValue("mathPropertyKind", searchNode).ToString(), true), datamodel);
                        break;
                    case "AmountProperty":
                        // these existence checks are needed because when using select on a col type that makes reference to a col that does not exist (e.g. after import), an exception is thrown
                        string referencingAmountColumn = null;
                        // The same convention applies to referencingAmountColumn: the Guid.Empty
                        // string becomes null.
                        if (!decryptAttributeValue("referencingAmountColumn", searchNode).Equals(Guid.Empty.ToString())) {
                            referencingAmountColumn = decryptAttributeValue("referencingAmountColumn", searchNode);
                        }

                        createdProperty = new AmountProperty(decryptAttributeValue("name", searchNode).ToString(), AmountLocalisation.convertWELTATROStandardStringToDouble(decryptAttributeValue("defaultValue", searchNode)), propertyKind, Convert.ToInt32(decryptAttributeValue("order", searchNode)), decryptAttributeValue("id", searchNode), updateDateTime, Convert.ToBoolean(decryptAttributeValue("print", searchNode)), Convert.ToBoolean(decryptAttributeValue("visible", searchNode)), (AmountPropertyKind)Enum.Parse(typeof(AmountPropertyKind), decryptAttributeValue("amountPropertyKind", searchNode).ToString(), true), AmountLocalisation.convertWELTATROStandardStringToDouble(decryptAttributeValue("minValue", searchNode)), AmountLocalisation.convertWELTATROStandardStringToDouble(decryptAttributeValue("maxValue", searchNode)), referencingAmountColumn, AmountLocalisation.convertWELTATROStandardStringToDouble(decryptAttributeValue("currencyExchangeValue", searchNode)), decryptAttributeValue("currencySign", searchNode).ToString(), datamodel);
                        break;
                }
            } catch (Exception ex) {
                exceptionHandler.logException("An exception occured creating a specific property list from xml file: " + ex.ToString());
            }

            return createdProperty;
        }

        /// <summary>
        /// Re-encrypts the whole document under newKey, and the order of steps matters. While the
        /// tree is rewritten, the current cryptor still holds the old key and decrypts each name
        /// and value. Only after the full rewrite is the cryptor switched, so later reads use the
        /// new key. With no document loaded, ChildNodes throws and the call returns false.
        /// </summary>
        public override bool changeCryptionKey(string newKey) {
            bool success = true;

            try {
                lock (_threadLock) {
                    Cryptor newCryptor = new Cryptor(newKey);
                    rekChangeEncryption(newCryptor, currentWELTATRODocument.ChildNodes);

                    // Errors inside the recursion are logged and rethrown, so this is skipped
                    // and success becomes false.
                    cryptor.changeKey(newKey);
                }
            } catch (Exception ex) {
                success = false;
                exceptionHandler.logException("An error occured when changing the datasource encryption: " + ex.ToString());
            }

            return success;
        }

        /// <summary>
        /// Walks the live child list by index. Replacing an element puts the replacement at the
        /// same position, so index i still points at the right node and the count does not change
        /// while the loop runs.
        /// </summary>
        private void rekChangeEncryption(Cryptor newCryptor, XmlNodeList xmlNodeList) {

            try {
                for (int i = 0; i < xmlNodeList.Count; i++) {
                    XmlNode childNode = xmlNodeList[i];

                    if (childNode.NodeType == XmlNodeType.Element) {
                        // renameNode rebuilds the element under the new key with its attributes
                        // and children, and the new element's children are then processed. A null
                        // return makes the next line throw, which is logged and rethrown.
                        XmlElement modifiedElement = (XmlElement)renameNode(newCryptor, childNode, childNode.LocalName, string.Empty);

                        if (modifiedElement.HasChildNodes) {
                            rekChangeEncryption(newCryptor, modifiedElement.ChildNodes);
                        }

                    } else if (childNode.NodeType == XmlNodeType.Text) {
                        // Text nodes are re-encrypted in place; comments, CDATA, whitespace and
                        // other node kinds are left unchanged.
                        childNode.Value = newCryptor.encryptText(cryptor.decryptText(childNode.Value));
                    }
                }
            } catch (Exception ex) {
                exceptionHandler.logException("An error occured when changing the datasource encryption by rekursion: " + ex.ToString());
                // The rethrow makes changeCryptionKey skip switching the cryptor and return false.
                throw;
            }
        }

        /// <summary>
        /// Creates a copy of an element or attribute whose name, and for an attribute also its
        /// value, is decrypted with the current cryptor and encrypted with newCryptor. An element's
        /// attributes and children move to the copy, which then replaces the original in its
        /// parent. An attribute copy is returned unattached for the caller to add. Other node types
        /// and failures return null. C# locks are re-entrant, so taking the lock again here does
        /// not block calls from changeCryptionKey.
        /// </summary>
        public System.Xml.XmlNode renameNode(Cryptor newCryptor, System.Xml.XmlNode node, string qualifiedName, string namespaceURI) {

            try {
                lock (_threadLock) {
                    // If this is an element or attribute and we can modify the name
                    if (node.NodeType == XmlNodeType.Element) {
                        // Create a new node
                        XmlElement newNode = node.OwnerDocument.CreateElement(newCryptor.encryptText(cryptor.decryptText(qualifiedName)), namespaceURI);

                        // The loop always reads Attributes[0] and removes it after copying, so it
                        // drains the collection in document order until none remain.
                        while (((XmlElement)node).HasAttributes) {
                            newNode.SetAttributeNode((XmlAttribute)renameNode(newCryptor, ((XmlElement)node).Attributes[0], ((XmlElement)node).Attributes[0].LocalName, string.Empty));
                            ((XmlElement)node).RemoveAttributeNode(((XmlElement)node).Attributes[0]);
                        }

                        // find children and move them to new node
                        while (node.HasChildNodes) {
                            // AppendChild detaches a node from its current parent, so FirstChild
                            // changes on every pass and the loop ends when the old element is
                            // empty.
                            newNode.AppendChild(node.FirstChild);
                        }

                        // Replace the old node in its parent node
                        if (node.ParentNode != null) {
                            // A detached element without a parent is only returned; the document
                            // itself does not change.
                            node.ParentNode.ReplaceChild(newNode, node);
                        }

                        return newNode;
                    } else if (node.NodeType == XmlNodeType.Attribute) {
                        XmlAttribute attribute = (XmlAttribute)node;
                        XmlAttribute newAttribute = node.OwnerDocument.CreateAttribute(newCryptor.encryptText(cryptor.decryptText(qualifiedName)));
                        // The value goes through the same decrypt-with-old, encrypt-with-new step
                        // as the name.
                        newAttribute.Value = newCryptor.encryptText(cryptor.decryptText(attribute.Value));

                        // return new attribute:
                        return newAttribute;
                    } else {
                        // This node cannot be renamed
                        return null;
                    }
                }
            } catch (Exception ex) {
                exceptionHandler.logException("An error occured when renaming an XmlNode object: " + ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// When AutoBackup is on, asks Backup to copy fileName using the last backup number and the
        /// optional individual backup folder, then stores the number it returns as the new last
        /// number. Failures are logged and do not reach the caller.
        /// </summary>
        private void createBackupFile(string fileName) {

            try {
                if (param.AutoBackup) {
                    Backup backup = new Backup();
                    param.setLastBackupNumber(backup.createBackup(fileName, param.getLastBackupNumber(), param.UseIndividualBackupPath, param.IndividualBackupPath));
                }
            } catch (Exception ex) {
                exceptionHandler.logException("An error occured while trying to backup file before saving: " + ex.ToString());
            }
        }

        public void runUpgradeScript() {
        }

        /// <summary>
        /// Writes the current UTC time, formatted with the base date format and the datamodel
        /// culture, to the updated attribute of the MyMicroBalance2 element below the root's first
        /// child.
        /// </summary>
        private void setMainUpdateDatetime() {
            try {
                moveNavigatorToRoot();
                currentWELTATRONavigator.MoveToFirstChild();
                updateAttribute(currentWELTATRONavigator.Select(cryptor.encryptText("MyMicroBalance2")), "updated", DateTime.UtcNow.ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo()));
            } catch (Exception ex) {
                exceptionHandler.logException("An error occured when setMainUpdateDatetime: " + ex.ToString());
            }
        }

        /// <summary>
        /// Stamps the current UTC time into the updated attribute of every IndividualParameter
        /// element, at any depth. The value is encrypted here; an existing attribute is overwritten
        /// and a missing one is created.
        /// </summary>
        private void setIndividualParameterUpdateDatetime() {
            try {
                moveNavigatorToRoot();
                currentWELTATRONavigator.MoveToFirstChild();

                XPathNodeIterator it = currentWELTATRONavigator.Select("//" + cryptor.encryptText("IndividualParameter"));
                while (it.MoveNext()) {
                    // MoveToAttribute moves the iterator's current navigator onto the attribute,
                    // so SetValue writes the attribute's value. When it returns false the
                    // navigator stays on the element, where CreateAttribute adds the attribute.
                    if (it.Current.MoveToAttribute(cryptor.encryptText("updated"), string.Empty)) {
                        it.Current.SetValue(cryptor.encryptText(DateTime.UtcNow.ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo())));
                    } else {
                        it.Current.CreateAttribute(string.Empty, cryptor.encryptText("updated"), string.Empty, cryptor.encryptText(DateTime.UtcNow.ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo())));
                    }
                }
            } catch (Exception ex) {
                exceptionHandler.logException("An error occured when setIndividualParameterUpdateDatetime: " + ex.ToString());
            }
        }

        /// <summary>
        /// Stores lastSyncDateTime as both the lastSync and the updated attribute of
        /// MyMicroBalance2, so the file's modified stamp equals the sync time. The returned flag
        /// comes from the second update only.
        /// </summary>
        public override bool setLastSyncDateTime(DateTime lastSyncDateTime) {
            bool success = false;
            try {
                lock (_threadLock) {
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToFirstChild();

                    success = updateAttribute(currentWELTATRONavigator.Select(cryptor.encryptText("MyMicroBalance2")), "lastSync", lastSyncDateTime.ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo()));

                    // update main/root modified attribute also!!!
                    success = updateAttribute(currentWELTATRONavigator.Select(cryptor.encryptText("MyMicroBalance2")), "updated", lastSyncDateTime.ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo()));
                }
            } catch (Exception ex) {
                success = false;
                exceptionHandler.logException("An error occured when setLastSyncDatetime: " + ex.ToString());
            }

            return success;
        }

        /// <summary>
        ///  refreshing the updated attribute
        /// </summary>
        /// <param name="account"></param>
        private bool setAccountUpdateDateTime(Account account) {
            // Refreshes the account's own stamp first, then writes the account back into the
            // document, then stamps the document-wide updated attribute.
            bool success = false;

            try {
                account.RefreshUpdateDateTime();
                updateAccount(account);
                setMainUpdateDatetime();

            } catch (Exception ex) {
                exceptionHandler.logException("An error occured when setAccountUpdateDateTime: " + ex.ToString());
            }

            return success;
        }

        /// <summary>
        /// setting the updated attribute to mark an account as updated with every change ;-)
        /// </summary>
        /// <param name="accountId"></param>
        /// <param name="datamodel"></param>
        private bool setAccountUpdateDateTime(string accountId, Datamodel.Datamodel datamodel) {
            // Looks the account up in the datamodel; an unknown id changes nothing.
            bool success = false;

            try {
                Account account = datamodel.getAccountFromAccountList(accountId);
                if (account != null) {
                    setAccountUpdateDateTime(account);
                }

            } catch (Exception ex) {
                exceptionHandler.logException("An error occured when setAccountUpdateDateTime: " + ex.ToString());
            }

            return success;
        }

        /// <summary>
        /// Records a deletion in DeletedObjectList under the document element, creating that list
        /// when it is absent. When the list is missing, MoveToChild fails and leaves the navigator
        /// on the document element, so the name check below tells the two cases apart.
        /// </summary>
        private bool addDeletedObject(string id, string inAccountId, DateTime deletedAt, DatamodelObjectType datamodelObjectType) {
            bool success = false;

            try {

                moveNavigatorToRoot();
                currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
                currentWELTATRONavigator.MoveToChild(cryptor.encryptText("DeletedObjectList"), string.Empty);

                if (!currentWELTATRONavigator.Name.Equals(cryptor.encryptText("DeletedObjectList"))) {
                    currentWELTATRONavigator.AppendChildElement(string.Empty, cryptor.encryptText("DeletedObjectList"), string.Empty, string.Empty);
                    currentWELTATRONavigator.MoveToChild(cryptor.encryptText("DeletedObjectList"), string.Empty);
                }

                // The new record is prepended, so the most recently added record comes first and
                // MoveToFirstChild lands on it before its attributes are written. All four
                // attribute names and values are encrypted, and deletedAt uses the base date
                // format.
                currentWELTATRONavigator.PrependChildElement(string.Empty, cryptor.encryptText("DeletedObject"), string.Empty, string.Empty);
                currentWELTATRONavigator.MoveToFirstChild();

                currentWELTATRONavigator.CreateAttribute(string.Empty, cryptor.encryptText("id"), string.Empty, cryptor.encryptText(id.ToString()));
                currentWELTATRONavigator.CreateAttribute(string.Empty, cryptor.encryptText("inAccountId"), string.Empty, cryptor.encryptText(inAccountId.ToString()));
                currentWELTATRONavigator.CreateAttribute(string.Empty, cryptor.encryptText("deletedAt"), string.Empty, cryptor.encryptText(deletedAt.ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo())));
                currentWELTATRONavigator.CreateAttribute(string.Empty, cryptor.encryptText("objectType"), string.Empty, cryptor.encryptText(datamodelObjectType.ToString()));
            } catch (Exception ex) {
                exceptionHandler.logException("An error occured when addDeletedObject: " + ex.ToString());
            }

            return success;
        }

        /// <summary>
        /// Returns deletions recorded at or after sinceUTCTime, so the bound is inclusive. Example:
        /// a record at 10:00 is returned for sinceUTCTime 10:00 but not for 10:01.
        /// </summary>
        public override List<DeletedObject> getDeletedObjectsList(DateTime sinceUTCTime) {
            List<DeletedObject> toGiveBack = new List<DeletedObject>();

            try {
                lock (_threadLock) {
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
                    // //node() yields every descendant, text nodes included, so the loop keeps
                    // only elements whose name equals the encrypted DeletedObject.
                    string xPathString = cryptor.encryptText("DeletedObjectList") + "//" + "node()";

                    XPathNodeIterator searchNode = currentWELTATRONavigator.Select(xPathString);

                    while (searchNode.MoveNext()) {
                        if (searchNode.Current.Name.Equals(cryptor.encryptText("DeletedObject"))) {
                            string deletedAtString = decryptAttributeValue("deletedAt", searchNode).ToString();
                            DateTime deletedAtDateTime = DateTimeLocalisation.getDateTimeFromDatamodelString(deletedAtString);

                            if (deletedAtDateTime >= sinceUTCTime) {
                                // objectType is parsed ignoring case. An unknown value throws,
                                // which ends the scan with the records found so far.
                                DeletedObject deletedObject = new DeletedObject(decryptAttributeValue("id", searchNode).ToString(), decryptAttributeValue("inAccountId", searchNode).ToString(), deletedAtDateTime, (DatamodelObjectType)Enum.Parse(typeof(DatamodelObjectType), decryptAttributeValue("objectType", searchNode).ToString(), true));

                                toGiveBack.Add(deletedObject);
                            }
                        }
                    }
                }
            } catch (Exception ex) {
                exceptionHandler.logException("An error occured when getDeletedObjectsList: " + ex.ToString());
            }

            return toGiveBack;
        }
    }
}
