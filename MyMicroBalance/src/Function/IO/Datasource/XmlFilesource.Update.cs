/*
 * Reads and rewrites records in an XML data file whose element names, attribute names and values
 * are all stored encrypted, so each XPath query is built from cryptor.encryptText pieces and
 * matches only because equal plain text encrypts to equal stored text. Each method first resets
 * the shared currentWELTATRONavigator to the top element and then selects nodes by account,
 * category, entry or property id. The public methods hold _threadLock while they do this. Changes
 * go through updateAttribute, through xmlFileIdManipulator for id rewrites, or, for entries,
 * through a delete followed by an insert. Readers rebuild entry objects from decrypted attributes,
 * and failures are logged and returned as false or null.
 */
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.IO.Datasource;
using System;
using System.Linq;
using System.Xml.XPath;
using MyMicroBalance.Function.Localisation;
using System.Drawing;
using NLog;
using Microsoft.VisualBasic;

namespace MyMicroBalance.Function.IO.Datasource {
    public partial class XmlFilesource : CommonDatasource {

        #region local methods
        /// <summary>
        /// Method to sett the singleEntryTags
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="accountId"></param>
        private bool setYearAndMonthSingleEntryTags(int year, int month, string accountId) {
            // Stamps the current UTC time into the "updated" attribute of the Year node, and of
            // the Month node below it, inside the account's SingleEntries. hasMonthUpdatedEntries
            // later compares that stamp with a sync time. Returns false when the account's
            // SingleEntries node is missing, neither node is found, or an exception occurs.
            bool result = false;
            try {
                // Resetting to the root and stepping into the first element makes the relative
                // path below start at the top element, whatever node an earlier call left the
                // shared navigator on.
                moveNavigatorToRoot();
                currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);

                // Every step name, attribute name and compared value is encrypted separately,
                // because that is how the file stores them. For account "A1" the path is
                // AccountList/Account[@id='A1']/Entries/SingleEntries, with each of those parts
                // replaced by its encrypted text.
                string xpSingleEntriesSelectString = cryptor.encryptText("AccountList")
                                + "/" + cryptor.encryptText("Account") + "[@" + cryptor.encryptText("id") + "='"
                                + cryptor.encryptText(accountId.ToString()) + "']/" + cryptor.encryptText("Entries") + "/"
                                + cryptor.encryptText("SingleEntries");
                // A missing account yields an empty iterator, so the MoveNext test below is false
                // and the method returns false without an exception.
                XPathNodeIterator singleEntries = currentWELTATRONavigator.Select(xpSingleEntriesSelectString);

                //if entries are available then select the singleEntries
                if (singleEntries.MoveNext()) {
                    //set year
                    string yearExpression = cryptor.encryptText("Year") + "[@" + cryptor.encryptText("number") + "='" + cryptor.encryptText(year.ToString()) + "']";
                    //set month
                    string monthExpression = yearExpression + "/" + cryptor.encryptText("Month") + "[@" + cryptor.encryptText("number") + "='" + cryptor.encryptText(month.ToString()) + "']";

                    // Both iterators start from the same SingleEntries node. The month expression
                    // extends the year expression, so a month is found only below the matching
                    // year. month.ToString() gives "4", not "04", so the stored number must be
                    // written the same way for the lookup to match.
                    XPathNodeIterator yearNode = singleEntries.Current.Select(yearExpression);
                    XPathNodeIterator monthNode = singleEntries.Current.Select(monthExpression);

                    // The name check confirms the iterator stands on an encrypted Year element
                    // before the attribute is written. updateAttribute creates "updated" if the
                    // node lacks it.
                    if (yearNode.MoveNext() && yearNode.Current.Name.Equals(cryptor.encryptText("Year"))) {
                        //update the year
                        result = updateAttribute(yearNode, "updated", System.DateTime.UtcNow.ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo()));
                    }

                    // The month gets the same stamp. The base date format and datamodel culture
                    // keep the text the same on machines with different regional settings, so it
                    // can be read back.
                    if (monthNode.MoveNext() && monthNode.Current.Name.Equals(cryptor.encryptText("Month"))) {
                        //update the month
                        result = updateAttribute(monthNode, "updated", System.DateTime.UtcNow.ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo()));
                    }
                }
            } catch(Exception ex) {
                // Any exception, for instance from the cryptor or the navigator, is logged and
                // reported as false instead of reaching the caller.
                result = false;
                exceptionHandler.logException("An error occuren when updateYearAndMonthTags(): " + ex.ToString());
            }
            // The value reflects the stamps written above; callers get no exception from this
            // method.
            return result;
        }

        /// <summary>
        /// checks if a month has any updated entries
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="accountId"></param>
        /// <returns></returns>
        private bool hasMonthUpdatedEntries(int year, int month, string accountId, DateTime lastSync) {
            // Decides whether the given month of the account's single entries was stamped later
            // than lastSync. It reads the "updated" value that setYearAndMonthSingleEntryTags
            // writes. A missing account, year or month, an empty stamp, or an exception all yield
            // false.
            bool result = false;
            try {
                moveNavigatorToRoot();
                currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);

                // This path is the same as in setYearAndMonthSingleEntryTags, so both methods
                // address the same SingleEntries node.
                string xpSingleEntriesSelectString = cryptor.encryptText("AccountList")
                                + "/" + cryptor.encryptText("Account") + "[@" + cryptor.encryptText("id") + "='"
                                + cryptor.encryptText(accountId.ToString()) + "']/" + cryptor.encryptText("Entries") + "/"
                                + cryptor.encryptText("SingleEntries");
                XPathNodeIterator singleEntries = currentWELTATRONavigator.Select(xpSingleEntriesSelectString);

                //if entries are available then select the singleEntries
                if (singleEntries.MoveNext()) {
                    //set year
                    string yearExpression = cryptor.encryptText("Year") + "[@" + cryptor.encryptText("number") + "='" + cryptor.encryptText(year.ToString()) + "']";
                    //set month
                    string monthExpression = yearExpression + "/" + cryptor.encryptText("Month") + "[@" + cryptor.encryptText("number") + "='" + cryptor.encryptText(month.ToString()) + "']";

                    // Only the month path is selected here. Because it passes through the Year
                    // step, the year must exist too.
                    XPathNodeIterator monthNode = singleEntries.Current.Select(monthExpression);

                    if (monthNode.MoveNext() && monthNode.Current.Name.Equals(cryptor.encryptText("Month"))) {
                        // An empty decrypted value means the month carries no stamp, and the date
                        // is then not parsed at all.
                        string updatedValue = decryptAttributeValue("updated", monthNode);
                        if(!updatedValue.Equals(string.Empty)) {
                            // The stamp is parsed from the same month node through
                            // getUpdateDateTimeAttribute rather than from the string just read.
                            DateTime updatedDateTime = getUpdateDateTimeAttribute(monthNode);
                            // Only a strictly later stamp counts. A stamp at 10:00 with lastSync
                            // at 09:00 gives true, while a stamp equal to lastSync gives false.
                            if(updatedDateTime > lastSync) {
                                result = true;
                            }
                        }
                    }
                }
            } catch (Exception ex) {
                // A parse or navigation failure is treated as "no updates" and logged.
                result = false;
                exceptionHandler.logException("An error occuren when hasMonthUpdatedEntries(): " + ex.ToString());
            }
            return result;
        }

        #endregion

        #region Datasource interface implementation    
        /// <summary>
        /// method to insert a new overall-property
        /// </summary>
        /// <param name="property">The overall property</param>
        /// <returns>true if everthing went fine, otherwise it returns false</returns>
        public override bool insertProperty(Property property, Datamodel.Datamodel datamodel) {
            // Adds a property element as the first child of the default or individual property
            // list and writes every field as an encrypted attribute. It then rebuilds the helper
            // lists from the datamodel and moves the main update time forward. The whole write
            // happens under _threadLock.
            bool result = false;
            try {
                //serialize the access to the datasource file
                lock (_threadLock) {
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
                    //select the proper list where we want to add the item; either default or individual
                    XPathNodeIterator propertyListIterator = null;
                    // The list is picked by Kind. Any other kind leaves the iterator null, the
                    // MoveNext call below then throws, and the catch turns that into false.
                    if(property.Kind.Equals(PropertyKind.DefaultProperty)) {
                        propertyListIterator = currentWELTATRONavigator.Select(cryptor.encryptText("PropertyConfiguration")
                                                            + "/" + cryptor.encryptText("DefaultPropertyList"));
                    } else if(property.Kind.Equals(PropertyKind.IndividualProperty)) {
                        propertyListIterator = currentWELTATRONavigator.Select(cryptor.encryptText("PropertyConfiguration")
                                                            + "/" + cryptor.encryptText("IndividualPropertyList"));
                    }

                    //move to the selected list
                    if(propertyListIterator.MoveNext()) {
                        // propertyListNavigator starts on the list element. Each branch below adds
                        // a child and then moves this navigator onto it, so the attributes land on
                        // the new property rather than on the list.
                        XPathNavigator propertyListNavigator = propertyListIterator.Current;

                        //->distinguish if its a simple molar or a amountProperty
                        if(property is SimpleProperty)  {
                            // The type tests run in this order, and only the first matching branch
                            // writes. PrependChildElement places the new element before existing
                            // ones, so the MoveToFirstChild that follows lands on it. With an
                            // append, that move would land on the oldest property instead.
                            SimpleProperty simpleProperty = (SimpleProperty)property;
                            //************serialize to XML file**********
                            //1. create root element for the simple molar
                            propertyListNavigator.PrependChildElement(string.Empty, cryptor.encryptText("SimpleProperty"), string.Empty, string.Empty);
                            //2. move navigation to the first child of the selected list
                            propertyListNavigator.MoveToFirstChild();
                            //3. create all attributes
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("id"), string.Empty, cryptor.encryptText(property.Id.ToString()));
                            // The name is stored as given, only encrypted.
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("name"), string.Empty, cryptor.encryptText(property.Name));
                            //checks if it is a datetime. if yes than format it to ISO8601
                            if(property.DefaultValue is DateTime) {
                                // A DateTime default is written as the WELTATRO standard string
                                // instead of through ToString, so it does not depend on the
                                // current culture.
                                propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("defaultValue"), string.Empty, cryptor.encryptText(DateTimeLocalisation.getWELTATROStandardStringFromDateTime((DateTime)property.DefaultValue)));
                            } else {
                                // Any other default value is written through its own ToString.
                                propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("defaultValue"), string.Empty, cryptor.encryptText(property.DefaultValue.ToString()));
                            }
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("print"), string.Empty, cryptor.encryptText(property.Print.ToString()));
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("visible"), string.Empty, cryptor.encryptText(property.Visible.ToString()));
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("order"), string.Empty, cryptor.encryptText(property.Order.ToString()));
                            // Enum-typed fields such as the simple property kind are stored by
                            // their name text.
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("simplePropertyKind"), string.Empty, cryptor.encryptText(simpleProperty.SimplePropertyKind.ToString()));
                            // The updated stamp uses the base date format with the datamodel
                            // culture, the same pair this file uses wherever it writes "updated",
                            // so all stamps share one text form.
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("updated"), string.Empty, cryptor.encryptText(property.Updated.ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo())));
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("fingerprint"), string.Empty, cryptor.encryptText(property.Fingerprint));
                        } else if(property is MathProperty) {
                            MathProperty mathProperty = (MathProperty)property;
                            //************serialize to XML file**********
                            //1. create root element for the math property
                            propertyListNavigator.PrependChildElement(string.Empty, cryptor.encryptText("MathProperty"), string.Empty, string.Empty);
                            //2. move navigation to the first child of the selected list
                            propertyListNavigator.MoveToFirstChild();
                            //3. create all attributes
                            //property
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("id"), string.Empty, cryptor.encryptText(property.Id.ToString()));
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("name"), string.Empty, cryptor.encryptText(property.Name));
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("defaultValue"), string.Empty, cryptor.encryptText(AmountLocalisation.convertDoubleToWELTATROStandard(System.Convert.ToDouble(property.DefaultValue))));
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("print"), string.Empty, cryptor.encryptText(property.Print.ToString()));
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("visible"), string.Empty, cryptor.encryptText(property.Visible.ToString()));
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("order"), string.Empty, cryptor.encryptText(property.Order.ToString()));
                            //math property
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("mathPropertyKind"), string.Empty, cryptor.encryptText(mathProperty.MathPropertyKind.ToString()));
                            // The math sign and the conjunction property id are stored through
                            // ToString like the other plain fields.
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("mathSign"), string.Empty, cryptor.encryptText(mathProperty.MathSign.ToString()));
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("conjunctionPropertyId"), string.Empty, cryptor.encryptText(mathProperty.ConjunctionPropertyId.ToString()));
                            // A null second property id is stored as the Guid.Empty text instead
                            // of being left out, so a math property always carries this attribute.
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("secondPropertyId"), string.Empty, cryptor.encryptText(mathProperty.SecondPropertyId == null ? Guid.Empty.ToString() : mathProperty.SecondPropertyId));
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("updated"), string.Empty, cryptor.encryptText(property.Updated.ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo())));
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("fingerprint"), string.Empty, cryptor.encryptText(property.Fingerprint));
                        } else if(property is AmountProperty) {
                            // Amount properties carry the shared attributes plus their own kind,
                            // range, currency and referencing column fields.
                            AmountProperty amountProperty = (AmountProperty)property;
                            //************serialize to XML file**********
                            //1. create root element for the amount property
                            propertyListNavigator.PrependChildElement(string.Empty, cryptor.encryptText("AmountProperty"), string.Empty, string.Empty);
                            //2. move navigation to the first child of the selected list
                            propertyListNavigator.MoveToFirstChild();
                            //3. create all attributes
                            //property
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("id"), string.Empty, cryptor.encryptText(property.Id));
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("name"), string.Empty, cryptor.encryptText(property.Name));
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("defaultValue"), string.Empty, cryptor.encryptText(AmountLocalisation.convertDoubleToWELTATROStandard(System.Convert.ToDouble(property.DefaultValue))));
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("print"), string.Empty, cryptor.encryptText(property.Print.ToString()));
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("visible"), string.Empty, cryptor.encryptText(property.Visible.ToString()));
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("order"), string.Empty, cryptor.encryptText(property.Order.ToString()));
                            //amount property
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("amountPropertyKind"), string.Empty, cryptor.encryptText(amountProperty.AmountPropertyKind.ToString()));
                            // Min and max are written through plain ToString, unlike the exchange
                            // value below.
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("minValue"), string.Empty, cryptor.encryptText(amountProperty.MinValue.ToString()));
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("maxValue"), string.Empty, cryptor.encryptText(amountProperty.MaxValue.ToString()));
                            // The exchange value uses the standard number form, the same form as
                            // the default value.
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("currencyExchangeValue"), string.Empty, cryptor.encryptText(AmountLocalisation.convertDoubleToWELTATROStandard(amountProperty.CurrencyExchangeValue)));
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("currencySign"), string.Empty, cryptor.encryptText(amountProperty.CurrencySign.ToString()));
                            // As with the second property id, a null referencing column is stored
                            // as the Guid.Empty text.
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("referencingAmountColumn"), string.Empty, cryptor.encryptText(amountProperty.ReferencingAmountColumn == null ? Guid.Empty.ToString() : amountProperty.ReferencingAmountColumn));
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("updated"), string.Empty, cryptor.encryptText(property.Updated.ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo())));
                            propertyListNavigator.CreateAttribute(string.Empty, cryptor.encryptText("fingerprint"), string.Empty, cryptor.encryptText(property.Fingerprint));
                        }
                    }

                    // These calls run after the element has been written, so the helper lists are
                    // rebuilt with the new property already in the file.
                    generatPropertyIdHelperLists(datamodel);
                    setMainUpdateDatetime();
                    // Reaching this line means no exception occurred while writing.
                    result = true;
                }
            } catch(Exception ex) {
                // Any exception inside the lock, including the null iterator case, ends here, and
                // the caller sees false.
                result = false;
                exceptionHandler.logException("An error occured when inserting a property: " + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// replaces the old id with the new id in the given property
        /// </summary>
        /// <param name="p">the Property</param>
        /// <param name="newId">the new new Property id</param>
        /// <returns>true if succeed, otherwise it returns false</returns>
        public override bool replacePropertyId(Datamodel.Property p, string newId) {
            // Finds the node under PropertyConfiguration that carries p's current id and lets
            // xmlFileIdManipulator rewrite it according to the property's type. It then assigns
            // newId to p and saves p again through updateProperty. Returns false when no node has
            // the old id, and otherwise returns whatever updateProperty returns.
            bool result = false;
            try {
                //serialize the access to the datasource file
                lock (_threadLock) {
                    // The search starts from the top element so that the relative
                    // PropertyConfiguration step resolves.
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
                    //first find the element with the given id
                    //search wether some property has the given id
                    string xpSelectString = cryptor.encryptText("PropertyConfiguration")
                                + "//node()";
                    // "//node()" returns every descendant, text nodes included. Text nodes have no
                    // attributes, so GetAttribute returns an empty string for them.
                    XPathNodeIterator propertieNodeIterator = currentWELTATRONavigator.Select(xpSelectString);
                    // The iterator keeps its own position apart from the shared navigator, so the
                    // navigator can be reset here and handed to the manipulator in a known place.
                    moveNavigatorToRoot();

                    while(propertieNodeIterator.MoveNext()) {
                        // Both sides of the comparison are encrypted text, so the old id is
                        // matched in its stored form. The loop stops at the first match.
                        if(propertieNodeIterator.Current.GetAttribute(cryptor.encryptText("id"), string.Empty) == cryptor.encryptText(p.Id.ToString())) {
                            //set the new id on node: polymorphism
                            if(p is SimpleProperty) {
                                // Each property type has its own replacement routine, and each
                                // routine receives the matched node and the shared navigator.
                                xmlFileIdManipulator.replaceSimplePropertyId(propertieNodeIterator.Current, currentWELTATRONavigator, newId);
                            } else if (p is AmountProperty) {
                                xmlFileIdManipulator.replaceAmountPropertyId(propertieNodeIterator.Current, currentWELTATRONavigator, newId);
                            } else if(p is MathProperty) {
                                xmlFileIdManipulator.replaceMathPropertyId(propertieNodeIterator.Current, currentWELTATRONavigator, newId);
                            }                        
                            result = true;
                            break;
                        }
                    }
                                        
                    //replace the property id
                    if(result) {
                        // The in-memory id changes only after the file node was found.
                        p.Id = newId;
                        // updateProperty runs while _threadLock is still held. C# lock is
                        // reentrant, so if updateProperty takes the same lock, the thread does not
                        // block on itself.
                        result = this.updateProperty(p,datamodel);
                    }
                }
            } catch(Exception ex) {
                result = false;
                exceptionHandler.logException("An error occured when replacePropertyId(): " + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// replaces the old id with the new id in the given account
        /// </summary>
        /// <param name="a">the account</param>
        /// <param name="newId">the new account id</param>
        /// <returns>true if succeed, otherwise it returns false$</returns>
        public override bool replaceAccountId(Account a, string newId) {
            // Renames an account in three passes: the Account node under AccountList, the
            // "loadedAccount" parameter, and every entry reference to the old id. The result
            // reports only whether the Account node was found. The two reference passes run in
            // both cases.
            bool result = false;
            try {
                //serialize the access to the datasource file
                lock (_threadLock) {
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
                    //first find the element with the given id
                    string xpSelectString = cryptor.encryptText("AccountList")
                                + "/node()";
                    // "/node()" lists the direct children of AccountList, and the encrypted id
                    // comparison below picks the account among them.
                    XPathNodeIterator actionNodeIterator = currentWELTATRONavigator.Select(xpSelectString);
                    // Resetting the shared navigator here does not disturb the iterator, which
                    // walks its own result set.
                    moveNavigatorToRoot();
                    while(actionNodeIterator.MoveNext()) {
                        if(actionNodeIterator.Current.GetAttribute(cryptor.encryptText("id"), string.Empty) == cryptor.encryptText(a.Id.ToString())) {
                            //set the new id on node
                            xmlFileIdManipulator.replaceIdOnNode(actionNodeIterator.Current, newId);
                            // Only the first account with the old id is renamed.
                            result = true;
                            break;
                        }
                    }
                    //replace all references where the account id has been used as a parameter
                    moveNavigatorToRoot();
                    // Each pass starts again from the top element because the previous manipulator
                    // call may have moved the shared navigator.
                    currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
                    //loaded account
                    xmlFileIdManipulator.replaceIdInParameter(currentWELTATRONavigator, "loadedAccount", a.Id, newId);

                    //replace the account id in all references in the entries
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
                    // a.Id still holds the old id here. This method rewrites only file nodes, so
                    // the Account object keeps its old id.
                    xmlFileIdManipulator.replaceAccountIdInEntryReferences(currentWELTATRONavigator, a.Id, newId);
                }
            } catch(Exception ex){
                result = false;
                exceptionHandler.logException("An error occured when replaceAccountId(): " + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// replaces the old id with the new id in the given category
        /// </summary>
        /// <param name="cat">the category</param>
        /// <param name="newId">the new new Category id</param>
        /// <returns>true if succeed, otherwise it returns false</returns>
        public override bool replaceCategoryId(Category cat, string newId) {
            // Renames a category of account cat.AccountId by passing the iterator, the shared
            // navigator, the old and new ids and the account id to
            // xmlFileIdManipulator.replaceCategoryId. Returns false if that account has no such
            // category.
            bool result = false;
            try {
                //serialize the access to the datasource file
                lock (_threadLock) {
                    moveNavigatorToRoot();
                    // The path starts below the top element, so the navigator is moved there
                    // first.
                    currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
                    //first find the element with the given id
                    string xpSelectString = cryptor.encryptText("AccountList")
                                + "/" + cryptor.encryptText("Account") + "[@" + cryptor.encryptText("id") + "='"
                                + cryptor.encryptText(cat.AccountId.ToString()) + "']/"+ cryptor.encryptText("CategoryList") + "/" 
                                + cryptor.encryptText("Category") + "[@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(cat.Id.ToString()) + "']";
                    // The XPath already filters by account and category id, so the id check in the
                    // loop tests the same condition again. The first match is handled and then the
                    // loop ends.
                    XPathNodeIterator categoryNodeIterator = currentWELTATRONavigator.Select(xpSelectString);
                    while(categoryNodeIterator.MoveNext()) {
                        //match the right account node
                        if(categoryNodeIterator.Current.GetAttribute(cryptor.encryptText("id"), string.Empty) == cryptor.encryptText(cat.Id.ToString())) {
                            // The iterator itself is passed, not only its current node, together
                            // with the account id as text.
                            xmlFileIdManipulator.replaceCategoryId(categoryNodeIterator, currentWELTATRONavigator, cat.Id, newId, cat.AccountId.ToString());
                            result = true;
                            break;
                        }
                    }
                }
            } catch(Exception ex) {
                result = false;
                exceptionHandler.logException("An error occured when replaceCategoryId(): " + ex.ToString());
            }
            return result;
        }


        /// <summary>
        /// replaces the old id with the new id in the given entry
        /// </summary>
        /// <param name="entry">the entry</param>
        /// <param name="newId">the new new Entry id</param>
        /// <returns>true if succeed, otherwise it returns false</returns>
        public override bool replaceEntryId(Entry entry, string newId) {
            // Renames a single or regular entry node, then rewrites the "startUpValueId" parameter
            // that holds the old id. The result reports whether an entry node was found. The
            // parameter pass runs in either case.
            bool result = false;
            try {
                //serialize the access to the datasource file
                lock (_threadLock) {
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
                    //first find the element with the given id
                    string xpSelectString = "";
                    // Any entry that is not a SingleEntry is searched for as a RegularEntry.
                    if(entry is SingleEntry) {
                        // A leading "//" makes the path absolute, so the search covers the whole
                        // document from its root, across all accounts, rather than only below the
                        // current element.
                        xpSelectString = "//" + cryptor.encryptText("SingleEntry") + "[@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(entry.Id.ToString()) + "']";
                    } else {
                        xpSelectString = "//" + cryptor.encryptText("RegularEntry") + "[@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(entry.Id.ToString()) + "']";
                    }
                    XPathNodeIterator entryNodeIterator = currentWELTATRONavigator.Select(xpSelectString);
                    // Only the first node with the old id is renamed, even if several accounts
                    // hold one.
                    while(entryNodeIterator.MoveNext()) {
                        if(entryNodeIterator.Current.GetAttribute(cryptor.encryptText("id"), string.Empty) == cryptor.encryptText(entry.Id.ToString())) {
                            //set the new id on node
                            xmlFileIdManipulator.replaceIdOnNode(entryNodeIterator.Current, newId);
                            result = true;
                            break;
                        }
                    }
                    //replace all references where the entry id has been used as a parameter
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
                    // The parameter is rewritten from the top element, after the node rename.
                    xmlFileIdManipulator.replaceIdInParameter(currentWELTATRONavigator, "startUpValueId", entry.Id, newId);
                }
            } catch(Exception ex) {
                result = false;
                exceptionHandler.logException("An error occured when replaceEntryId(): " + ex.ToString());
            }
            return result;
        }


        /// <summary>
        /// Updates an account in the xml file
        /// </summary>
        /// <param name="account">the account</param>
        public override bool updateAccount(Account account) {
            // Rewrites the name, updated, fingerprint, userIsAccountMaster and showBalance
            // attributes of the account node with the same id. updateAttribute creates any
            // attribute the node lacks. Returns false when the account is not found.
            bool result = false;
            try {
                //serialize the access to the datasource file
                lock (_threadLock) {
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
                    // The account is matched by its encrypted id among the direct Account children
                    // of AccountList.
                    string xpSelectString = cryptor.encryptText("AccountList")
                                            + "/" + cryptor.encryptText("Account") + "[@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(account.Id.ToString()) + "']";
                    XPathNodeIterator accountSelectedIterator = currentWELTATRONavigator.Select(xpSelectString);

                    //update the account
                    if(accountSelectedIterator.MoveNext()) {
                        // Each call starts from the account element because updateAttribute moves
                        // the iterator's navigator back to the element after it writes.
                        result = updateAttribute(accountSelectedIterator, "name", account.Name);
                        result = updateAttribute(accountSelectedIterator, "updated", account.Updated.ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo()));
                        result = updateAttribute(accountSelectedIterator, "fingerprint", account.Fingerprint);
                        result = updateAttribute(accountSelectedIterator, "userIsAccountMaster", account.UserIsAccountMaster.ToString());
                        result = updateAttribute(accountSelectedIterator, "showBalance", account.ShowBalance.ToString());
                    }
                    // The main update time moves forward whether or not the account node was
                    // found.
                    setMainUpdateDatetime();
                }
            } catch(Exception ex) {
                exceptionHandler.logException("An error occured when updating an account: " + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Updates an attribute
        /// </summary>
        /// <param name="updateNode">the node to update</param>
        /// <param name="attributeName">the attribute name</param>
        /// <param name="updateValue">the attribute value</param>
        /// <returns></returns>
        private bool updateAttribute(XPathNodeIterator updateNode, string attributeName, string updateValue) {
            // Writes one encrypted attribute on the node the iterator currently points to. An
            // existing attribute gets its value replaced, and a missing one is created. Callers
            // pass plain names and values, and all encryption happens here.
            bool result = false;
            try {
                // MoveToAttribute moves the iterator's Current navigator onto the attribute only
                // when the attribute exists. Otherwise the navigator stays on the element, which
                // is where CreateAttribute needs it.
                if(updateNode.Current.MoveToAttribute(cryptor.encryptText(attributeName), string.Empty)) {
                    // SetValue replaces the whole attribute value with the newly encrypted text.
                    updateNode.Current.SetValue(cryptor.encryptText(updateValue));
                    // Moving back to the parent returns the navigator to the element. Without this
                    // step, a later call on the same iterator would start from the attribute node.
                    updateNode.Current.MoveToParent();
                    result = true;
                } else {
                    // CreateAttribute adds the attribute to the element, and the navigator stays
                    // on that element.
                    updateNode.Current.CreateAttribute(String.Empty, cryptor.encryptText(attributeName), string.Empty, cryptor.encryptText(updateValue));
                }
            } catch(Exception ex) {
                result = false;
                exceptionHandler.logException("An error occured when updating an attribute: " + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Updates an account Category in the xml file
        /// </summary>
        /// <param name="category"></param>
        /// <param name="account"></param>
        public override bool updateCategory(Category category, Account account, Datamodel.Datamodel datamodel) {
            // Rewrites name, description, parentId, colorCode, updated and fingerprint on the
            // category node within its account, then stamps the owning account's update time.
            // Returns true once the node is found and written, and false if the node is missing or
            // an exception occurs.
            bool result = false;
            try {
                //serialize the access to the datasource file
                lock (_threadLock) {
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
                    // The category is addressed through its own AccountId, not through the account
                    // parameter. That parameter is used only for the update stamp below.
                    string xpSelectString = cryptor.encryptText("AccountList")
                                            + "/" + cryptor.encryptText("Account") + "[@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(category.AccountId.ToString())
                                            + "']/" + cryptor.encryptText("CategoryList") + "/" + cryptor.encryptText("Category")
                                            + "[@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(category.Id.ToString()) + "']";
                    XPathNodeIterator accountCategorieSelectedIterator = currentWELTATRONavigator.Select(xpSelectString);

                    //update the Category
                    if (accountCategorieSelectedIterator.MoveNext()) {
                        //A)update properties
                        result = updateAttribute(accountCategorieSelectedIterator, "name", category.Name);
                        // The description is stored encrypted like every other value.
                        result = updateAttribute(accountCategorieSelectedIterator, "description", category.Description);
                        // The parent category id is stored through its ToString text.
                        result = updateAttribute(accountCategorieSelectedIterator, "parentId", category.ParentCategoryId.ToString());
                        // ColorTranslator.ToHtml stores known colors by name and others as
                        // "#RRGGBB" text. For example, red 255, green 128, blue 0 gives "#FF8000".
                        // The alpha channel is not kept.
                        result = updateAttribute(accountCategorieSelectedIterator, "colorCode", ColorTranslator.ToHtml(category.Color));
                        // The stamp uses the same base format and culture as every other "updated"
                        // value.
                        result = updateAttribute(accountCategorieSelectedIterator, "updated", category.Updated.ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo()));
                        result = updateAttribute(accountCategorieSelectedIterator, "fingerprint", category.Fingerprint);
                        //B) update account->last updated
                        setAccountUpdateDateTime(account);
                        // The outcome of the individual attribute writes is not used here, so a
                        // found node always gives true.
                        result = true;
                    }
                }
            } catch(Exception ex) {
                result = false;
                exceptionHandler.logException("An error occured when updating an account: " + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Checks wether an account Category exists in the xml file
        /// </summary>
        /// <param name="categoryId">The category id</param>
        /// <param name="accountId">The account id</param>
        public override bool existsCategory(string categoryId, string accountId, Datamodel.Datamodel datamodel) {
            // Checks whether a category with categoryId exists inside account accountId. The lock
            // is held even though nothing is written, because the shared navigator is moved.
            // Returns false when the category is missing or an exception occurs.
            bool result = false;
            try {
                //serialize the access to the datasource file
                lock (_threadLock) {
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
                    string xpSelectString = cryptor.encryptText("AccountList")
                                            + "/" + cryptor.encryptText("Account") + "[@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(accountId.ToString())
                                            + "']/" + cryptor.encryptText("CategoryList") + "/" + cryptor.encryptText("Category")
                                            + "[@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(categoryId.ToString()) + "']";
                    // An absent account or category yields an empty iterator.
                    XPathNodeIterator accountCategorieSelectedIterator = currentWELTATRONavigator.Select(xpSelectString);

                    //check the Category
                    if (accountCategorieSelectedIterator.MoveNext() && decryptAttributeValue("id", accountCategorieSelectedIterator).ToString().Equals(categoryId)) {
                        // True only when the node is found and its decrypted id equals categoryId
                        // under a case-sensitive ordinal string comparison.
                        result = true;
                    }
                }
            } catch (Exception ex) {
                exceptionHandler.logException("An error occured when updating an account: " + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Updates an entry
        /// </summary>
        /// <param name="entry"></param>
        /// <param name="oldAccountId"></param>
        /// <param name="datamodel"></param>
        /// <param name="precalculateMonthlyBalances"></param>
        /// <returns></returns>
        public override bool updateEntry(Entry entry, string oldAccountId, Datamodel.Datamodel datamodel, bool precalculateMonthlyBalances) {
            // Replaces an entry by deleting it from oldAccountId, inserting it into
            // entry.AccountId, and stamping that account's update time. If the delete fails,
            // nothing is inserted and false is returned. Otherwise the result is that of
            // insertEntry. Both nested calls run under the reentrant _threadLock.
            bool result = false;
            try {
                //serialize the access to the datasource file
                lock (_threadLock) {
                    //delete the entry
                    if(deleteEntry(oldAccountId, entry, datamodel, true,precalculateMonthlyBalances)) {
                        //create new id when account changes
                        if (oldAccountId != entry.AccountId) {
                            // An entry moved to another account gets a fresh Guid id before
                            // insertion, while an edit within the same account keeps its id. The
                            // new id is also visible on the caller's entry object.
                            entry.Id = Guid.NewGuid().ToString();
                        }
                        //insert it again
                        result = insertEntry(entry, entry.AccountId, datamodel, precalculateMonthlyBalances);
                        //update the account: date, fingerprint
                        setAccountUpdateDateTime(entry.AccountId, datamodel);
                    }
                }
            } catch(Exception ex) {
                // An exception is only logged, so the caller sees false unless insertEntry already
                // returned true.
                exceptionHandler.logException("An error occured when updating an entry: " + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Does the work for the getSingleEntry method
        /// </summary>
        /// <param name="id"></param>
        /// <param name="accountId"></param>
        /// <returns></returns>
        public override SingleEntry getSingleEntry(string id, string accountId) {
            // Builds a SingleEntry from the node with the given id under the account's
            // SingleEntries. Returns null when the node is absent or anything fails while it is
            // read.
            SingleEntry singleEntry = null;
            try {
                //serialize the access to the datasource file
                lock (_threadLock) {
                    // Reading also moves the shared navigator, which is why the lock is taken here
                    // as well.
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
                    //create select string
                    string xpSelectString = "";
                    // The "//" before SingleEntry searches at any depth below SingleEntries, so
                    // entries nested inside grouping elements are found too.
                    xpSelectString = cryptor.encryptText("AccountList")
                                    + "/" + cryptor.encryptText("Account") + "[@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(accountId.ToString())
                                    + "']/" + cryptor.encryptText("Entries") + "/" + cryptor.encryptText("SingleEntries")
                                    + "//" + cryptor.encryptText("SingleEntry") + "[@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(id.ToString())
                                    + "']";
                    // Only the first matching node is used.
                    XPathNodeIterator singleEntryNodeIterator = currentWELTATRONavigator.Select(xpSelectString);
                    //read Single Entry
                    if(singleEntryNodeIterator.MoveNext()) {
                        // The update time is read first through getUpdateDateTimeAttribute, and
                        // the other attributes are decrypted one by one as constructor arguments.
                        // Enum.Parse with ignoreCase true accepts the stored kind in any letter
                        // case. An unknown name throws, and the method then returns null.
                        DateTime updated = getUpdateDateTimeAttribute(singleEntryNodeIterator);
                        //fill the singleEntry object
                        singleEntry = new SingleEntry(accountId,
                               createValueList(singleEntryNodeIterator),
                               (EntryKind)Enum.Parse(typeof(EntryKind), decryptAttributeValue("kind", singleEntryNodeIterator).ToString(), true),
                               decryptAttributeValue("id", singleEntryNodeIterator).ToString(),
                               DateTimeLocalisation.getDateTimeFromDatamodelString(decryptAttributeValue("creationDate", singleEntryNodeIterator).ToString()),
                               updated,
                               DateTimeLocalisation.getDateTimeFromDatamodelString(decryptAttributeValue("date", singleEntryNodeIterator).ToString()),
                               decryptAttributeValue("transferAccountId", singleEntryNodeIterator).ToString(),
                               decryptAttributeValue("transferEntryId", singleEntryNodeIterator).ToString(),
                               decryptAttributeValue("longitude", singleEntryNodeIterator).ToString(),
                               decryptAttributeValue("latitude", singleEntryNodeIterator).ToString(),
                               datamodel);
                    }
                }
            } catch(Exception ex) {
                // Any failure while the entry is built is logged, and singleEntry stays null.
                exceptionHandler.logException("An error occured when trying to get an Entry object:" + ex.ToString());
            }
            // Null tells the caller that no entry was built.
            return singleEntry;
        }

        /// <summary>
        /// Does the work for the getRegularEntry method
        /// </summary>
        /// <param name="id"></param>
        /// <param name="accountId"></param>
        /// <returns></returns>
        public override RegularEntry getRegularEntry(string id, string accountId) {
            // Follows the same steps as getSingleEntry, but for the RegularEntries list. In place
            // of a single date it passes the date range that createDateRange builds from the same
            // node.
            RegularEntry regularEntry = null;
            try {
                //serialize the access to the datasource file
                lock (_threadLock) {
                    moveNavigatorToRoot();
                    currentWELTATRONavigator.MoveToChild(XPathNodeType.Element);
                    //create select string
                    string xpSelectString = "";
                    // As for single entries, "//" finds the regular entry at any depth below
                    // RegularEntries.
                    xpSelectString = cryptor.encryptText("AccountList")
                                    + "/" + cryptor.encryptText("Account") + "[@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(accountId.ToString())
                                    + "']/" + cryptor.encryptText("Entries") + "/" + cryptor.encryptText("RegularEntries")
                                    + "//" + cryptor.encryptText("RegularEntry") + "[@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(id.ToString())
                                    + "']";
                    // Only the first node with the id is used.
                    XPathNodeIterator regularEntryNodeIterator = currentWELTATRONavigator.Select(xpSelectString);
                    //read Regular Entry
                    if(regularEntryNodeIterator.MoveNext()) {
                        // The update time is read first, and the kind is parsed case-insensitively
                        // exactly as for single entries.
                        DateTime updated = getUpdateDateTimeAttribute(regularEntryNodeIterator);
                        //fill the regular Entry object
                        regularEntry = new RegularEntry(accountId,
                               createValueList(regularEntryNodeIterator),
                               (EntryKind)Enum.Parse(typeof(EntryKind), decryptAttributeValue("kind", regularEntryNodeIterator).ToString(), true),
                               decryptAttributeValue("id", regularEntryNodeIterator).ToString(),
                               DateTimeLocalisation.getDateTimeFromDatamodelString(decryptAttributeValue("creationDate", regularEntryNodeIterator).ToString()),
                               updated,
                               createDateRange(regularEntryNodeIterator),
                               decryptAttributeValue("transferAccountId", regularEntryNodeIterator).ToString(),
                               decryptAttributeValue("transferEntryId", regularEntryNodeIterator).ToString(),
                               decryptAttributeValue("longitude", regularEntryNodeIterator).ToString(),
                               decryptAttributeValue("latitude", regularEntryNodeIterator).ToString(),
                               datamodel);
                    }
                }
            } catch(Exception ex) {
                // Any failure while the entry is built is logged, and regularEntry stays null.
                exceptionHandler.logException("An error occured when trying to get an Entry object:" + ex.ToString());
            }
            // Null when the entry is missing or reading failed, for example when the stored kind
            // is not a known EntryKind name.
            return regularEntry;
        }
        #endregion

    }
}
