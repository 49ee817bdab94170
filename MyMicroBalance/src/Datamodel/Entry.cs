/*
 * Base for account entries whose data is a list of Values keyed by property id, together with the
 * owning account id, UTC creation and update times, optional transfer links to another account's
 * entry, and coordinate strings. Subclasses supply ids, deep copies, transfer copies and
 * fingerprints, and can use the copy and kind helpers defined here. Reading a default property
 * through getValueByPropertyId can fill in a missing or blank category from the account's default
 * and save the entry straight away. getRelatedCategory also calls validateValueList to add missing
 * amount, category and name values. Both constructors read datamodel.CommonDatasource, so a
 * datamodel must be passed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Datasource;
namespace MyMicroBalance.Datamodel
{
    [System.Runtime.Serialization.DataContractAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RegularEntry))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SingleEntry))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Value))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DateRange))]


    public abstract class Entry
    {
        /// <summary>
        /// commonDatasource is taken from the datamodel in the constructors and is used to save the
        /// entry when getValueByPropertyId repairs a category value.
        /// </summary>
        protected ExceptionHandler exceptionHandler;
        protected CommonDatasource commonDatasource;
        protected Datamodel datamodel;

        /// <summary>
        /// The first constructor sets it to a new GUID string, and the restoring constructor sets
        /// it to a stored id.
        /// </summary>
        string id;
		/// <summary>
		/// The coordinate setters turn null into an empty string, so these fields never hold null.
		/// </summary>
		string latitude = "";
        string longitude = "";

        /// <summary>
        /// Constructors and the ValueList property pass this list by reference, so values added by
        /// validateValueList or getValueByPropertyId are visible to whoever holds the list.
        /// </summary>
        protected List<Value> valueList;

        EntryKind kind;
        DateTime creationDate;
        DateTime updated = DateTime.UtcNow;

        string accountId;

		/// <summary>
		/// The Guid.Empty string marks no transfer. The setters map null or empty input to it, and
		/// hasReferenceToAccountByName tests against it.
		/// </summary>
		string transferAccountId = Guid.Empty.ToString();
		string transferEntryId = Guid.Empty.ToString();

        protected abstract String getLastId();
        public abstract Entry deepCopy(bool generateNewId);
        public abstract Entry deepCopyEntryTransfer(String targetAccountId, String transferAccountId, String transferEntryId, EntryTransferType entryTransferType, PropertyConfiguration targetPropertyConfiguration);
        public abstract Entry deepCopyEntryTransfer(String targetEntryId, String targetAccountId, String transferAccountId, String transferEntryId, EntryTransferType entryTransferType, PropertyConfiguration targetPropertyConfiguration);

        /// <summary>
        /// Creates a new entry with a fresh GUID id and the current UTC time as creation and update
        /// time. The account id stays null until AccountId is set.
        /// </summary>
        public Entry(List<Value> valueList, EntryKind kind, Datamodel datamodel)
        {
            exceptionHandler = ExceptionHandler.getInstance();
            this.commonDatasource = datamodel.CommonDatasource;
            this.datamodel = datamodel;

            this.valueList = valueList;
            this.kind = kind;
            this.id = getNewId();
            creationDate = DateTime.UtcNow;
        }

        /// <summary>
        /// Both constructors set exceptionHandler, so a null here means no constructor ran, and the
        /// handler is fetched before the datamodel is attached. This setter leaves commonDatasource
        /// unchanged.
        /// </summary>
        public Datamodel Datamodel 
        { 
            get => datamodel; 
            set 
            {
                if (exceptionHandler == null)
                {
                    exceptionHandler = ExceptionHandler.getInstance();
                }
                datamodel = value; 
            }
        }

        /// <summary>
        /// Restores an entry from stored fields. Transfer ids and coordinates go through their
        /// setters, so null or empty transfer ids become the Guid.Empty string and null coordinates
        /// become empty strings.
        /// </summary>
        public Entry(string accountId, List<Value> valueList, EntryKind kind, string id, DateTime creationDate, DateTime updated, string transferAccountId, string transferEntryId, string longitude, string latitude, Datamodel datamodel)
        {
            exceptionHandler = ExceptionHandler.getInstance();
            this.commonDatasource = datamodel.CommonDatasource;
            this.datamodel = datamodel;

            this.accountId = accountId;
            this.valueList = valueList;
            this.kind = kind;
            this.creationDate = creationDate;
            this.updated = updated;
            this.id = id;
            TransferAccountId = transferAccountId;
            TransferEntryId = transferEntryId;
            Longitude = longitude;
            Latitude = latitude;
        }

        /// <summary>
        /// Adds any missing amount, category or name value with a default: "0.0", the id of the
        /// account's default category, or an empty string. If anything was added, it saves the
        /// entry through its account and logs the resulting list. An exception is logged, and any
        /// values added before it stay in the list.
        /// </summary>
        private void validateValueList()
        {
            try
            {
                bool changed = false;

                bool amountExists = false;
                bool categoryExists = false;
                bool nameExists = false;


                Account currentAccount = datamodel.getAccountFromAccountList(accountId);


                Property propAmount = datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount);
                Property propCategory = datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Category);
                // propDate holds the Name default property, and nameExists tracks it.
                Property propDate = datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Name);

                // The else-if chain lets each value set at most one flag, so repeated values for
                // one property change nothing.
                foreach (Value v in valueList)
                {
                    if (v.PropertyId.Equals(propAmount.Id))
                    {
                        amountExists = true;
                    }
                    else if (v.PropertyId.Equals(propCategory.Id))
                    {
                        categoryExists = true;
                    }
                    else if (v.PropertyId.Equals(propDate.Id))
                    {
                        nameExists = true;
                    }
                }

                if (!amountExists)
                {
                    valueList.Add(new Value("0.0", propAmount.Id));
                    changed = true;
                }
                if (!categoryExists)
                {
                    Category cat = currentAccount.getDefaultCategory();
                    valueList.Add(new Value(cat.Id, propCategory.Id));
                    changed = true;
                }

                if (!nameExists)
                {
                    valueList.Add(new Value("", propDate.Id));
                    changed = true;
                }

                if (changed)
                {
                    // Reached only when a value was added. It passes the entry's own transfer ids
                    // and the datamodel's current transfer type.
                    currentAccount.addOrUpdateEntry(this, true, false, transferAccountId, transferEntryId, datamodel.Parameter.getEntryTransferType());

                    String valueListAsText = "";
                    foreach (Value v in valueList)
                    {
                        valueListAsText = valueListAsText + "Prop ID : " + v.PropertyId.ToString() + " Value: " + v.ValueObject.ToString() + "; ";
                    }

                    exceptionHandler.logException("Related Category not found and replaced by default category. Entry ID: " + id + " Account ID: " + currentAccount.Id + " Value List: " + valueListAsText);
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when validateValueList(): " + ex.ToString());
            }
        }

        /// <summary>
        /// Get and set the id of an entry
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Id
        {
            get
            { return id; }
            set
            { id = value; }
        }


		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Latitude
		{
			get { return latitude; }
			set {

                if (value == null)
                {
                    latitude = "";
                }
                else
                {
                    latitude = value;
                }
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Longitude
		{
			get { return longitude; }
			set {
                if (value == null)
                {
                    longitude = "";
                }
                else
                {
                    longitude = value;
                }
			}
		}

        /// <summary>
        /// Get and set the value list of an entry
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public List<Value> ValueList
        {
            get
            { return valueList; }
            set
            { valueList = value; }
        }


        /// <summary>
        /// Returns null only if GUID creation throws, after logging the failure.
        /// </summary>
        protected string getNewId()
        {
            String id = null;
            try
            {
                id = Guid.NewGuid().ToString();
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when getNewId(): " + ex.ToString());
            }
            return id;
        }

        /// <summary>
        /// Get and set the kind of the entry
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public EntryKind Kind
        {
            get
            { return kind; }
            set
            { kind = value; }
        }

        /// <summary>
        /// Get the name of an entry
        /// </summary>
        public String getName()
        {
            String name = "";

            try
            {
                // Without a datamodel or property configuration the name stays empty. Otherwise
                // the Name default property is looked up by id and its parseValue reads the value
                // from this entry, and any failure also leaves an empty string.
                if (this.datamodel != null && this.datamodel.PropertyConfiguration != null)
                {
                    Property p_Name = this.datamodel.PropertyConfiguration.getPropertyById(this.datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Name).Id);
                    name = p_Name.parseValue(this).ToString();
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when getName:" + ex.ToString());
            }
            return name;
        }

        /// <summary>
        /// Get the category object (which is related to an entry)
        /// </summary>
        public Category getRelatedCategory()
        {
            Category returnValue = null;
            try
            {
                if (datamodel != null && datamodel.PropertyConfiguration != null)
                {
                    Account a = datamodel.getAccountFromAccountList(accountId);
                    Property propCat = datamodel.PropertyConfiguration.getPropertyById(datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Category).Id);
                    // getValueByPropertyId can add or repair the category value and save the entry
                    // by itself. The else branch runs only when no value came back at all.
                    Value v = getValueByPropertyId(propCat.Id);
                    if (v != null)
                    {
                        String catName = v.ValueObject.ToString();
                        returnValue = a.getCategory(catName);
                    }
                    else
                    {
                        // When there is no category value, the list is filled in first and the
                        // lookup runs again only if a value was added here.
                        validateValueList();
                        if (getValueByPropertyId(propCat.Id) != null)
                        {
                            // The recursive call now finds a value and takes the first branch, so
                            // recursion goes only one level deep.
                            returnValue = getRelatedCategory();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when getRelatedCategory():" + ex.ToString());
            }
            return returnValue;
        }

        /// <summary>
        /// Get information whether there is a reference to another account object by a text expression
        /// </summary>
        /// <param name="referenceAccountName">Name of the remote account</param>
        /// <returns>Result for the check: true = reference exists, false otherwise</returns>
        public bool hasReferenceToAccountByName(String referenceAccountName)
        {
            bool result = false;

            try
            {
                String noTransfer;
                noTransfer = Guid.Empty.ToString();
                // With no datamodel, or a transfer id equal to the Guid.Empty string, the result
                // stays false. Otherwise the account name found for the id must equal the argument
                // exactly, using ordinal, case-sensitive comparison.
                if (datamodel != null && !transferAccountId.Equals(noTransfer))
                {
                    String transferAccountName = datamodel.getAccountNameById(TransferAccountId);
                    if (transferAccountName.Equals(referenceAccountName))
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, for example from calling Equals on a null name, gives false.
                result = false;
                exceptionHandler.logException("An error occured when hasReferenceToAccountByName():" + ex.ToString());
            }
            return result;
        }
        /// <summary>
        /// Get and set the creationDate for an entry
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DateTime CreationDate
        {
            get
            { return creationDate; }
            set
            { creationDate = value; }
        }

        /// <summary>
        /// Get and set the updated timestamp for an entry
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DateTime Updated
        {
            get
            { return updated; }
            set
            { updated = value; }
        }

        /// <summary>
        /// Setters do not touch the timestamp, so this must be called to set it to the current UTC
        /// time.
        /// </summary>
        public void RefreshUpdateDateTime()
        {
            updated = DateTime.UtcNow;
        }

        /// <summary>
        /// Get and set the accountId for an entry
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AccountId
        {
            get
            { return accountId; }
            set
            { accountId = value; }
        }

        /// <summary>
        /// Get and set the id of another account (for transfer entries)
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TransferAccountId
        {
            get
            { return transferAccountId; }
            set
            {
                // Null or empty becomes the Guid.Empty string, so no transfer has a single form.
                // Whitespace-only strings are kept as given.
                if( value == null || value.Equals(string.Empty) )
                {
                    transferAccountId = Guid.Empty.ToString();
                }
                else
                {
                    transferAccountId = value;
                }
            }
        }

        /// <summary>
        /// Get and set the id of the counterpart entry (for transfer entries)
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TransferEntryId
        {
            get
            { return transferEntryId; }
            set
            {
                if (value == null || value.Equals(string.Empty))
                {
                    transferEntryId = Guid.Empty.ToString();
                }
                else
                {
                    transferEntryId = value;
                }
            }
        }

        /// <summary>
        /// Changes only the first value with an exactly matching property id and returns false when
        /// none matches. It does not add a value, save the entry or refresh Updated.
        /// </summary>
        public virtual bool updateValueByPopertyId(string propertyId, Object updatedValue)
        {
            bool result = false;
            try
            {
                foreach (Value v in valueList)
                {
                    if (v.PropertyId == propertyId)
                    {
                        v.ValueObject = updatedValue;
                        result = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when updateValueByPopertyId(): " + ex.ToString());
            }
            return result;
        }

        public virtual Value getValueByPropertyId(string propertyId)
        {
            Value returnObj = null;
            try
            {
                // The property is looked up before the search. If this gives null, the Kind check
                // below throws after the loop, the error is logged, and any value already found is
                // still returned.
                Property p = this.datamodel.PropertyConfiguration.getPropertyById(propertyId);
                foreach (Value v in valueList)
                {
                    if (v.PropertyId == propertyId)
                    {
                        returnObj = v;
                        break;
                    }
                }

                // Only default properties are repaired. A category value that is missing or blank
                // is set to the entry's own account's default category, and the entry is saved right
                // away, so a plain read can write to the data source.
                if (p.Kind.Equals(PropertyKind.DefaultProperty))
                {
                    if (returnObj == null || returnObj.ValueObject.ToString().Trim().Equals(string.Empty))
                    {
                        if (returnObj == null)
                        {
                            if (p is SimpleProperty)
                            {
                                if (((SimpleProperty)p).SimplePropertyKind.Equals(SimplePropertyKind.Category))
                                {
                                    // The default comes from the account this entry belongs to.
                                    returnObj = new Value(this.datamodel.getAccountFromAccountList(accountId).getDefaultCategory().Id.ToString(), propertyId);
                                    this.ValueList.Add(returnObj);
                                    // The value is added and saved inside what callers use as a
                                    // read, passing this entry's own account id.
                                    this.commonDatasource.updateEntry(this, accountId, this.datamodel, true);
                                }
                            }
                        }
                        else if (returnObj.ValueObject.ToString().Trim().Equals(string.Empty))
                        {
                            if (p is SimpleProperty)
                            {
                                if (((SimpleProperty)p).SimplePropertyKind.Equals(SimplePropertyKind.Category))
                                {
                                    returnObj.ValueObject = this.datamodel.getAccountFromAccountList(accountId).getDefaultCategory().Id.ToString();
                                    this.commonDatasource.updateEntry(this, accountId, this.datamodel, true);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when getValueByPropertyId(): " + ex.ToString());
            }
            return returnObj;
        }

        /// <summary>
        /// Builds new Value objects from each value's ValueObject and PropertyId, reading from an
        /// array snapshot. On an exception, the values copied so far are returned.
        /// </summary>
        protected List<Value> copyValueList()
        {
            List<Value> toCopy = new List<Value>();

            try
            {
                Value[] oldArray = new Value[ValueList.Count];
                ValueList.CopyTo(oldArray);
                foreach (Value v in oldArray)
                {
                    toCopy.Add(new Value(v.ValueObject, v.PropertyId));
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when copying the value list: " + ex.ToString());
            }
            return toCopy;
        }

        /// <summary>
        /// Maps each value to the target configuration by property name: a value whose property is
        /// named N gets the id of the target's property named N. Values with no same-named target
        /// property are dropped, and an exception from either lookup ends the copy early with the
        /// values mapped so far.
        /// </summary>
        protected List<Value> copyValueList(PropertyConfiguration targetPropertyConfiguration)
        {
            List<Value> toCopy = new List<Value>();

            try
            {
                Value[] oldArray = new Value[ValueList.Count];
                ValueList.CopyTo(oldArray);
                foreach (Value v in oldArray)
                {
                    Property prop = this.Datamodel.PropertyConfiguration.getPropertyById(v.PropertyId);
                    Property targetProperty = targetPropertyConfiguration.getPropertyByName(prop.Name);

                    if (targetProperty != null)
                    {
                        toCopy.Add(new Value(v.ValueObject, targetProperty.Id));
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when copying the value list: " + ex.ToString());
            }
            return toCopy;
        }

        protected EntryKind copyEntryKind()
        {
            return (EntryKind)(Enum.Parse(typeof(EntryKind), this.kind.ToString()));
        }

        /// <summary>
        /// Income gives Expenditure, and any other kind gives Income.
        /// </summary>
        protected EntryKind getOppositeEntryKind()
        {
            EntryKind isEntryKind = (EntryKind)(Enum.Parse(typeof(EntryKind), this.kind.ToString()));
            if (isEntryKind.Equals(EntryKind.Income))
            {
                return EntryKind.Expenditure;
            }
            else
            {
                return EntryKind.Income;
            }
        }

        /// <summary>
        /// Fingerprint calls this on every read, and nothing is cached.
        /// </summary>
        protected abstract string generateFingerprint();

        public String getValueListAsString()
        {
            String valueListAsString = "";

            try
            {
                // A null ValueObject makes ToString throw; the error is logged and the text built
                // so far is returned.
                foreach (Value v in valueList)
                {
                    valueListAsString = valueListAsString + " PropertyId: " + v.PropertyId + " Object Value: " + v.ValueObject.ToString();
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when getValueListAsString(): " + ex.ToString());
            }
            return valueListAsString;
        }

        public String Fingerprint
        {
            get { return this.generateFingerprint(); }
        }

        public bool compareFingerprint(string fingerprint)
        {
            bool result = false;
            try
            {
                // Exact, case-sensitive comparison against a freshly generated fingerprint.
                if (this.Fingerprint == fingerprint)
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when CompareFingerprint(): " + ex.ToString());
            }
            return result;
        }
    }
}
