/*
 * Keeps one user's column definitions in memory: five fixed default properties (name, amount,
 * category, interval, reference) in one list and user-added properties in another, and writes each
 * addition or change through the common datasource. A new configuration is built either from
 * scratch, creating and storing the defaults and a comment property, or from lists already loaded,
 * which are then checked, completed where possible and relabelled. Lookups run over
 * AllPropertiesList, a sorted copy of both lists, so every search sees display order. After each
 * add or update, the Order values of all properties are renumbered from 1 with no gaps.
 */
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Datasource;
using System;
using System.Collections.Generic;
using SOLVARA.Languages;

namespace MyMicroBalance.Datamodel
{
    /// <summary>
    /// Errors are mostly logged through the exception handler and turned into null, false or empty
    /// results. The one exception that reaches callers comes from checkDefaultProperties, through
    /// the constructor that takes loaded lists.
    /// </summary>
    public class PropertyConfiguration
    {
        /// <summary>
        /// Shared logging instance, fetched from its singleton accessor in both constructors.
        /// </summary>
        private ExceptionHandler exceptionHandler;
        /// <summary>
        /// Target of every insert, update and id replacement. addProperty and updateProperty change
        /// memory first and persist afterwards.
        /// </summary>
        private CommonDatasource commonDatasource;
        /// <summary>
        /// Supplies the user's language, whether a user is loaded, the datamanager kind (Xml or
        /// SqlDatabase) and the user id used in error text.
        /// </summary>
        private Datamodel datamodel;

        /// <summary>
        /// Must equal the number of default properties created in initDefaultProperties.
        /// checkDefaultProperties compares the loaded default list against it.
        /// </summary>
        private const int numberOfDefaultProperties = 5;
        /// <summary>
        /// Used only on the build-from-scratch path: defaults take orders 1 to 5, the comment
        /// property takes 6.
        /// </summary>
        private int propertyOrderCounter = 1; //order for property display

        //default properties, access only via getter by using getDefaultProperty()
        private Property defaultNameProperty; //<--
        /// <summary>
        /// These cached references make getDefaultProperty quick. They are filled directly by
        /// initDefaultProperties, or lazily by getDefaultProperty's list scan when the loaded-list
        /// constructor was used.
        /// </summary>
        private Property defaultAmountProperty; //<-- # keep order!
        private Property defaultIntervalProperty; //<--
        private Property defaultCategoryProperty; //<--
        private Property defaultReferenceProperty; //<--
        /// <summary>
        /// Holds only properties whose Kind is DefaultProperty; addProperty and updateProperty
        /// route by Kind.
        /// </summary>
        private List<Property> defaultPropertyList; //list of fixed default property objects

        /// <summary>
        /// Holds only properties whose Kind is IndividualProperty.
        /// </summary>
        private List<Property> individualPropertyList; //list of any further property objects

        /// <summary>
        /// Used when nothing is loaded. Defaults are created before the comment property, so the
        /// counter gives the defaults orders 1 to 5 and the comment 6. Each property is also
        /// inserted into the datasource through addProperty.
        /// </summary>
        public PropertyConfiguration(CommonDatasource commonDatasource, Datamodel datamodel)
        {
            exceptionHandler = ExceptionHandler.getInstance();

            this.commonDatasource = commonDatasource;
            this.datamodel = datamodel;
            this.initDefaultProperties();
            this.initIndividualProperties();
            // After the init calls the orders are already 1 to 6. Renumbering still runs so any
            // gap or tie is closed.
            this.reorderPorpertyList();
        }

        /// <summary>
        /// Used for lists read from storage. The cached default fields stay null here, so the first
        /// getDefaultProperty call scans the list.
        /// </summary>
        public PropertyConfiguration(List<Property> defaultPropertyList, List<Property> individualPropertyList, CommonDatasource commonDatasource, Datamodel datamodel)
        {
            exceptionHandler = ExceptionHandler.getInstance();

            this.commonDatasource = commonDatasource;
            this.datamodel = datamodel;
            this.defaultPropertyList = defaultPropertyList;
            this.individualPropertyList = individualPropertyList;
            // Missing defaults are created before captions are refreshed, so new ones also get the
            // current language. If the SQL branch still cannot reach five defaults, this call
            // throws and the constructor fails.
            this.checkDefaultProperties();
            this.changeDefaultPropertyLanguage();
            this.reorderPorpertyList();
        }

        /// <summary>
        /// Returns the list of default properties
        /// </summary>
        public List<Property> DefaultPropertyList
        {
            // Returns the live list, not a copy, so changes made through it skip persistence and
            // renumbering.
            get { return defaultPropertyList; }
        }

        /// <summary>
        /// Returns the list of individual properties
        /// </summary>
        public List<Property> IndividualPropertyList
        {
            get { return individualPropertyList; }
            // Replaces the list reference as given. Orders are not renumbered and nothing is
            // written to the datasource.
            set { this.individualPropertyList = value; }
        }

        /// <summary>
        /// Initiating the default properties
        /// </summary>
        public void initDefaultProperties()
        {
            try
            {
                // Creates a fresh list, so calling this again discards earlier defaults in memory.
                // addProperty still inserts each new default into the datasource.
                this.defaultPropertyList = new List<Property>();
                //DEFAULT PROPERTIES
                 //init default property "name"
                //==================================================================================================================
                Property defaultProNam = createDefaultProperty(DefaultPropertyKind.Name, this.propertyOrderCounter);
                // addProperty also renumbers all orders and persists the property. Its boolean
                // result is not checked here.
                addProperty(defaultProNam);
                this.defaultNameProperty = defaultProNam;
                // After the five blocks the counter is 6, which initIndividualProperties then uses
                // for the comment property.
                this.propertyOrderCounter++;

                //init default property "amount"
                //==================================================================================================================
                Property defaultProAmo = createDefaultProperty(DefaultPropertyKind.Amount, this.propertyOrderCounter);
                addProperty(defaultProAmo);
                this.defaultAmountProperty = defaultProAmo;
                this.propertyOrderCounter++;

                //init default property "category"
                //==================================================================================================================
                Property defaultProCat = createDefaultProperty(DefaultPropertyKind.Category, this.propertyOrderCounter);
                addProperty(defaultProCat);
                this.defaultCategoryProperty = defaultProCat;
                this.propertyOrderCounter++;

                //init default property "interval"
                //==================================================================================================================
                Property defaultProInt = createDefaultProperty(DefaultPropertyKind.Interval, this.propertyOrderCounter);
                addProperty(defaultProInt);
                this.defaultIntervalProperty = defaultProInt;
                this.propertyOrderCounter++;

                //init default property "reference"
                //==================================================================================================================
                Property defaultProRef = createDefaultProperty(DefaultPropertyKind.Reference, this.propertyOrderCounter);
                addProperty(defaultProRef);
                this.defaultReferenceProperty = defaultProRef;
                this.propertyOrderCounter++;
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when initiating the default property list: " + e.ToString());
            }
        }

        /// <summary>
        /// Creates a default property
        /// </summary>
        /// <param name="defaultPropertyKind"></param>
        /// <param name="propertyOrder"></param>
        private Property createDefaultProperty(DefaultPropertyKind defaultPropertyKind, int propertyOrder)
        {
            // Stays null if the kind matches no case or a lookup throws. Callers then pass null to
            // addProperty, whose exception is caught and logged.
            Property defaultProperty = null;
            try
            {
                //get language specific property captions
                string nameString = String.Empty;
                // All five captions are looked up on every call, whatever kind is requested.
                string amountString = String.Empty;
                string categoryString = String.Empty;
                string intervalString = String.Empty;
                string referenceString = String.Empty;

                //if user is already loaded
                if (datamodel.userLoaded())
                {
                    // A loaded user's language wins. Otherwise the one-argument lookup is used,
                    // which by the comment below gives the system language.
                    string language = this.datamodel.getUserLanguage();
                    nameString = Dictionary.getWord("name", language);
                    amountString = Dictionary.getWord("amount", language);
                    // The category caption is read under the key "group", not "category".
                    categoryString = Dictionary.getWord("group", language);
                    intervalString = Dictionary.getWord("interval", language);
                    referenceString = Dictionary.getWord("reference", language);
                }
                //if not, load system language properties
                else
                {
                    nameString = Dictionary.getWord("name");
                    amountString = Dictionary.getWord("amount");
                    categoryString = Dictionary.getWord("group");
                    intervalString = Dictionary.getWord("interval");
                    referenceString = Dictionary.getWord("reference");
                }

                //choose corresponding property kind
                switch (defaultPropertyKind)
                {
                    //init default property "category"
                    case DefaultPropertyKind.Category:
                        // The category property starts with the value -1, passed as given.
                        defaultProperty = new SimpleProperty(categoryString, -1, PropertyKind.DefaultProperty, propertyOrder, SimplePropertyKind.Category, datamodel);
                        break;

                    //init default property "interval"
                    case DefaultPropertyKind.Interval:
                        defaultProperty = new SimpleProperty(intervalString, Interval.none, PropertyKind.DefaultProperty, propertyOrder, SimplePropertyKind.Interval, datamodel);
                        break;

                    //init default property "name"
                    case DefaultPropertyKind.Name:
                        // The name default is the only default SimpleProperty with kind String.
                        // getDefaultProperty relies on this when it scans for the name property.
                        defaultProperty = new SimpleProperty(nameString, "", PropertyKind.DefaultProperty, propertyOrder, SimplePropertyKind.String, datamodel);
                        break;

                    //init default property "amount"
                    case DefaultPropertyKind.Amount:
                        // The numbers 0, 0 and 10000000 are passed to the AmountProperty
                        // constructor unchanged.
                        defaultProperty = new AmountProperty(amountString, 0, PropertyKind.DefaultProperty, propertyOrder, AmountPropertyKind.Amount, 0, 10000000, datamodel);
                        break;

                    //init default property "reference"
                    case DefaultPropertyKind.Reference:
                        // The reference default starts with the all-zero GUID in string form.
                        defaultProperty = new SimpleProperty(referenceString, Guid.Empty.ToString(), PropertyKind.DefaultProperty, propertyOrder, SimplePropertyKind.Reference, datamodel);
                        break;
                }
            }
            catch(Exception e)
            {
                exceptionHandler.logException("An error occured when createDefaultProperty(): " + e.ToString());
            }

            return defaultProperty;
        }

        /// <summary>
        /// Checks default properties and creates any missing
        /// </summary>
        private void checkDefaultProperties()
        {
            try
            {
                // The two storage kinds are handled differently. Xml data may get any missing
                // default recreated, while SQL data may only get a missing reference default
                // before the count must reach five.
                if (this.datamodel.DatamanagerKind == MyMicroBalance.Function.IO.Datasource.DatamanagerKind.Xml)
                {
                    // An empty Xml default list is left empty. Only a partly filled list is
                    // completed. Example: with four defaults loaded, each of the five kinds is
                    // looked up and only the absent one is created.
                    if (this.DefaultPropertyList.Count > 0 && this.DefaultPropertyList.Count != numberOfDefaultProperties)
                    {
                        foreach (DefaultPropertyKind dpk in Enum.GetValues(typeof(DefaultPropertyKind)))
                        {
                            if (this.getDefaultProperty(dpk) == null)
                            {
                                // The order given is the current total count. reorderPorpertyList,
                                // called inside addProperty, then renumbers everything, with ties
                                // broken by the Updated time.
                                Property property = this.createDefaultProperty(dpk, this.AllPropertiesList.Count);
                                this.addProperty(property);
                            }
                        }
                    }
                }
                else if (this.datamodel.DatamanagerKind == MyMicroBalance.Function.IO.Datasource.DatamanagerKind.SqlDatabase)
                {
                    // Any count other than five enters this branch, including a count above five
                    // or zero.
                    if (this.DefaultPropertyList.Count != numberOfDefaultProperties)
                    {
                        if (this.getDefaultProperty(DefaultPropertyKind.Reference) == null)
                        {
                            Property property = this.createDefaultProperty(DefaultPropertyKind.Reference, this.AllPropertiesList.Count);
                            this.addProperty(property);
                        }
                        // The count is checked again after the possible reference insert. Example:
                        // four loaded defaults with only the reference missing become five and
                        // pass, while three loaded defaults still fail.
                        if (this.DefaultPropertyList.Count != numberOfDefaultProperties)
                        {
                            throw new Exception("Unsuficient number of default properties loaded! Expected: " + numberOfDefaultProperties.ToString() + " properties. Loaded: " + this.DefaultPropertyList.Count.ToString() + " properties. UserId: " + datamodel.User.Id);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when checkDefaultProperties(): " + e.ToString());
                // The exception is logged and then rethrown as a new Exception carrying the
                // original text, so the loaded-list constructor fails.
                throw new Exception(e.ToString());
            }
        }

        /// <summary>
        /// Initiating the individual properties
        /// </summary>
        public void initIndividualProperties()
        {
            try
            {
                // Replaces any earlier individual list. Its only entry is the comment property,
                // which is also inserted into the datasource through addProperty.
                this.individualPropertyList = new List<Property>();
                //INDIVIDUAL USER PROPERTIES
                 //init individual property "comment"
                //==================================================================================================================
                string commentString = String.Empty;
                if (datamodel.userLoaded())
                {
                    string language = this.datamodel.getUserLanguage();
                    commentString = Dictionary.getWord("comment", language);
                }
                else
                {
                    commentString = Dictionary.getWord("comment");
                }
                // The caption is stored in the language active now. getCommentProperty therefore
                // later matches the name against every supported language.
                Property individualProComment = new SimpleProperty(commentString, "", PropertyKind.IndividualProperty, this.propertyOrderCounter, SimplePropertyKind.String, datamodel);
                individualProComment.Visible = true;
                individualProComment.Print = true;
                addProperty(individualProComment);
                // This step keeps propertyOrderCounter past the comment's order. No later code in
                // this class reads it.
                this.propertyOrderCounter++;
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when initiating the individual property list: " + e.ToString());
            }
        }

        /// <summary>
        /// Returns all properties in a new list
        /// </summary>
        public List<Property> AllPropertiesList
        {
            get
            {
                // A new list on each call. Adding or removing entries here leaves the stored lists
                // unchanged, but changes to the Property objects are shared.
                List<Property> allPropertiesList = new List<Property>();
                if (this.defaultPropertyList != null)
                {
                    // Either list may be null, for example when the loaded-list constructor got
                    // null. The missing list is then skipped instead of throwing.
                    allPropertiesList.AddRange(this.defaultPropertyList.ToArray());
                }
                if (this.individualPropertyList != null)
                {
                    allPropertiesList.AddRange(this.individualPropertyList.ToArray());
                }

                // Sorts by Order and then by Updated time; see PropertyOrderComparer.
                allPropertiesList.Sort(new PropertyOrderComparer());

                return allPropertiesList;
            }
        }

        /// <summary>
        /// Reorders the lists with regard to their order number
        /// </summary>
        private void reorderPorpertyList()
        {
            // Writes Order values 1 to n following the sorted snapshot. This closes gaps and
            // resolves ties. Example: orders 1, 4, 4, with the second property updated earlier
            // than the third, become 1, 2, 3.
            try
            {
                //reorder AllPropertiesList
                int order = 1;
                // The snapshot list is new, but its elements are the stored objects, so setting
                // Order here changes the real properties.
                foreach (Property p in this.AllPropertiesList)
                {
                    p.Order = order;
                    order++;
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when reorderPorpertyList(): " + e.ToString());
            }
        }

        /// <summary>
        /// Returns the property dictionary
        /// </summary>
        /// <returns>Dictionary</returns>
        public Dictionary<string, Property> getPropertyDictionary()
        {
            // Keys are the property ids as strings.
            Dictionary<string, Property> propertyDictionary = new Dictionary<string, Property>();
            try
            {
                foreach (Property p in this.AllPropertiesList)
                {
                    // A repeated id makes Add throw. The exception is logged and the dictionary
                    // holds only entries added before the repeat.
                    propertyDictionary.Add(p.Id.ToString(), p);
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when getPropertyDictionary(): " + e.ToString());
            }

            return propertyDictionary;
        }

        /// <summary>
        /// Returns a property id depending on the locally generated name property
        /// </summary>
        /// <param name="name">Name string</param>
        /// <returns>Property Id</returns>
        public string getPropertyId(string name)
        {
            string id = null;
            try
            {
                foreach (Property p in this.AllPropertiesList)
                {
                    // Names are compared case-sensitively with string.Equals. The first match in
                    // display order wins; if nothing matches, null is returned.
                    if (p.Name.Equals(name))
                    {
                        id = p.Id;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when trying to get a property id: " + e.ToString());
            }

            return id;
        }

        /// <summary>
        /// Checks if a specfic property name already exists
        /// </summary>
        /// <param name="name">Name sring</param>
        /// <returns>Bool</returns>
        public bool existsPropertyName(string name)
        {
            bool exists = false;
            try
            {
                foreach (Property p in this.AllPropertiesList)
                {
                    // addProperty uses this check to keep names unique across both lists, so it is
                    // case-sensitive as well.
                    if (p.Name.Equals(name))
                    {
                        exists = true;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when trying to get a property id: " + e.ToString());
            }

            return exists;
        }

        /// <summary>
        /// Returns specific datamodel property depending on locally generated property name
        /// </summary>
        /// <param name="name">Name string</param>
        /// <returns>Property</returns>
        public Property getPropertyByName(string name)
        {
            Property returnProperty = null;
            try
            {
                foreach (Property p in this.AllPropertiesList)
                {
                    if (p.Name.Equals(name))
                    {
                        returnProperty = p;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when trying to get a property by name: " + e.ToString());
            }

            return returnProperty;
        }

        /// <summary>
        /// Gets the individual comment property
        /// </summary>
        /// <returns></returns>
        public Property getCommentProperty()
        {
            Property returnProperty = null;
            try
            {
                foreach (Property p in this.AllPropertiesList)
                {
                    // The comment caption is matched against the translation of "comment" in each
                    // supported language, since it was saved in whichever language was active when
                    // it was created.
                    SupportedLanguage[] languages = Dictionary.getSupportedLanguages();
                    for (int i = 0; i < languages.Length; i++)
                    {
                        if (p.Name.Equals(Dictionary.getWord("comment", languages[i].getLanguageId())))
                        {
                            returnProperty = p;
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when getCommentProperty(): " + e.ToString());
            }

            return returnProperty;
        }

        /// <summary>
        /// Returns specific datamodel property depending on locally generated property id
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns>Property</returns>
        public Property getPropertyById(string id)
        {
            Property returnProperty = null;
            try
            {
                foreach (Property p in this.AllPropertiesList)
                {
                    // Ids are compared as strings with Equals, so a null id argument never matches
                    // and the result is null.
                    if (p.Id.Equals(id))
                    {
                        returnProperty = p;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when trying to get a property by id: " + e.ToString());
            }

            return returnProperty;
        }

        /// <summary>
        /// Checks if a property already exists in the datamodle
        /// </summary>
        /// <param name="p">Property</param>
        /// <returns>Bool</returns>
        public bool existsProperty(Property p)
        {
            bool exists = false;
            try
            {
                foreach (Property prop in this.AllPropertiesList)
                {
                    // Existence is decided by Id alone. addOrUpdateProperty uses this to choose
                    // between updating and adding.
                    if (prop.Id.Equals(p.Id))
                    {
                        exists = true;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when trying to get a property by id: " + e.ToString());
            }

            return exists;
        }

        /// <summary>
        /// Adds a new property to the list
        /// </summary>
        /// <param name="property">Property</param>
        /// <returns>Added property</returns>
        private bool addProperty(Property property)
        {
            bool returnBool = false;
            try
            {
                // The checks run in order: a duplicate name is rejected before the id is checked.
                // Either failure is caught below and returns false without adding anything.
                if (this.existsPropertyName(property.Name))
                {
                    throw new Exception("Property name already exists");
                }

                if (property.Id == null || property.Id.Equals(String.Empty))
                {
                    throw new Exception("No property ID set");
                }

                // A Kind that is neither default nor individual is added to neither list, but the
                // property is still renumbered and passed to insertProperty.
                if (property.Kind.Equals(PropertyKind.DefaultProperty))
                {
                    this.defaultPropertyList.Add(property);
                }
                else if (property.Kind.Equals(PropertyKind.IndividualProperty))
                {
                    this.individualPropertyList.Add(property);
                }
                // Memory is changed and renumbered before the datasource insert. If insertProperty
                // returns false, the property stays in the list anyway.
                reorderPorpertyList();

                returnBool = commonDatasource.insertProperty(property, this.datamodel);
            }
            catch (Exception e)
            {
                returnBool = false;
                exceptionHandler.logException("An error occured when trying to add a property: " + e.ToString());
            }

            return returnBool;
        }

        /// <summary>
        /// Updates a dqatamodle property depending on its Id
        /// </summary>
        /// <param name="property"></param>
        /// <param name="refreshUpdateDateTime"></param>
        /// <returns></returns>
        private bool updateProperty(Property property, bool refreshUpdateDateTime)
        {
            bool returnBool = false;
            try
            {
                // The lookup uses the sorted snapshot, but the replacement targets the stored list
                // chosen by the incoming property's Kind.
                List<Property> allPropertiesList = this.AllPropertiesList;

                if (refreshUpdateDateTime)
                {
                    property.Updated = DateTime.UtcNow;
                }

                foreach (Property prop in allPropertiesList)
                {
                    if (property.Id.Equals(prop.Id))
                    {
                        if (property.Kind.Equals(PropertyKind.DefaultProperty))
                        {
                            // IndexOf finds the old object in the stored list. If the incoming
                            // Kind differs from the list the old object is in, IndexOf returns -1,
                            // the indexer throws, and the call returns false.
                            this.DefaultPropertyList[this.DefaultPropertyList.IndexOf(prop)] = property;
                        }
                        else if (property.Kind.Equals(PropertyKind.IndividualProperty))
                        {
                            this.IndividualPropertyList[this.IndividualPropertyList.IndexOf(prop)] = property;
                        }
                        else
                        {
                            break;
                        }
                        break;
                    }
                }
                // Renumbering runs whether or not a match was replaced, and the datasource update
                // is attempted in both cases.
                reorderPorpertyList();

                returnBool = commonDatasource.updateProperty(property, this.datamodel);
            }
            catch (Exception e)
            {
                returnBool = false;
                exceptionHandler.logException("An error occured when updating a property: " + e.ToString());
            }

            return returnBool;
        }

        /// <summary>
        /// Adds or updates a new property
        /// </summary>
        /// <param name="property">Property</param>
        /// <param name="refreshUpdateDateTime">Boolean</param>
        /// <returns>Bool</returns>
        public bool addOrUpdateProperty(Property p, bool refreshUpdateDateTime)
        {
            bool returnBool = false;
            try
            {
                // A null argument does nothing and returns false.
                if (p != null)
                {
                    if (refreshUpdateDateTime)
                    {
                        p.Updated = DateTime.UtcNow;
                    }
                    // Attaches this configuration's datamodel to a property built without one,
                    // before it is stored.
                    if (p.Datamodel == null)
                    {
                        p.Datamodel = this.datamodel;
                    }

                    // Matching is by Id only. A property with a known id but a new name is
                    // updated; one with a new id goes through addProperty's name and id checks.
                    if (this.existsProperty(p))
                    {
                        returnBool = this.updateProperty(p, refreshUpdateDateTime);
                    }
                    else
                    {
                        returnBool = this.addProperty(p);
                    }
                }
            }
            catch (Exception e)
            {
                returnBool = false;
                exceptionHandler.logException("An error occured when addOrUpdateProperty(): " + e.ToString());
            }

            return returnBool;
        }

        /// <summary>
        /// Returns a specific default property of the list
        /// </summary>
        /// <param name="defaultPropertyKind">DefaultPropertyKind</param>
        /// <returns>Property</returns>
        public Property getDefaultProperty(DefaultPropertyKind defaultPropertyKind)
        {
            Property returnProperty = null;
            try
            {
                // The cached fields are used only when all five are set. Otherwise the requested
                // kind is looked up in DefaultPropertyList and the cache is filled from the first
                // match.
                if (this.defaultAmountProperty != null && this.defaultCategoryProperty != null && this.defaultNameProperty != null && this.defaultIntervalProperty != null && this.defaultReferenceProperty != null)
                {
                    switch (defaultPropertyKind)
                    {
                        case DefaultPropertyKind.Category:
                            returnProperty = this.defaultCategoryProperty;
                            break;
                        case DefaultPropertyKind.Interval:
                            returnProperty = this.defaultIntervalProperty;
                            break;
                        // The name default is recognised as the first default SimpleProperty whose
                        // kind is String. Other String-kind properties in the default list would
                        // compete for this match.
                        case DefaultPropertyKind.Name:
                            returnProperty = this.defaultNameProperty;
                            break;
                        case DefaultPropertyKind.Amount:
                            returnProperty = this.defaultAmountProperty;
                            break;
                        case DefaultPropertyKind.Reference:
                            returnProperty = this.defaultReferenceProperty;
                            break;
                    }
                }
                else
                {
                    switch (defaultPropertyKind)
                    {
                        case DefaultPropertyKind.Category:
                            foreach (Property p in this.DefaultPropertyList)
                            {
                                // Each case filters by runtime type before the kind check. A
                                // property of another subclass is skipped instead of failing the
                                // cast.
                                if (p is SimpleProperty)
                                {
                                    SimpleProperty sP = (SimpleProperty)p;
                                    if (sP.SimplePropertyKind.Equals(SimplePropertyKind.Category))
                                    {
                                        returnProperty = sP;
                                        this.defaultCategoryProperty = sP;
                                        break;
                                    }
                                }
                            }
                            break;
                        case DefaultPropertyKind.Interval:
                            foreach (Property p in this.DefaultPropertyList)
                            {
                                if (p is SimpleProperty)
                                {
                                    SimpleProperty sP = (SimpleProperty)p;
                                    if (sP.SimplePropertyKind.Equals(SimplePropertyKind.Interval))
                                    {
                                        returnProperty = sP;
                                        this.defaultIntervalProperty = sP;
                                        break;
                                    }
                                }
                            }
                            break;
                        case DefaultPropertyKind.Name:
                            foreach (Property p in this.DefaultPropertyList)
                            {
                                if (p is SimpleProperty)
                                {
                                    SimpleProperty sP = (SimpleProperty)p;
                                    if (sP.SimplePropertyKind.Equals(SimplePropertyKind.String))
                                    {
                                        returnProperty = sP;
                                        this.defaultNameProperty = sP;
                                        break;
                                    }
                                }
                            }
                            break;
                        case DefaultPropertyKind.Amount:
                            foreach (Property p in this.DefaultPropertyList)
                            {
                                if (p is AmountProperty)
                                {
                                    AmountProperty aP = (AmountProperty)p;
                                    if (aP.AmountPropertyKind.Equals(AmountPropertyKind.Amount))
                                    {
                                        returnProperty = aP;
                                        this.defaultAmountProperty = aP;
                                        break;
                                    }
                                }
                            }
                            break;
                        case DefaultPropertyKind.Reference:
                            foreach (Property p in this.DefaultPropertyList)
                            {
                                if (p is SimpleProperty)
                                {
                                    SimpleProperty sP = (SimpleProperty)p;
                                    if (sP.SimplePropertyKind.Equals(SimplePropertyKind.Reference))
                                    {
                                        returnProperty = sP;
                                        this.defaultNameProperty = sP;
                                        break;
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when return a specified default property: " + e.ToString());
            }

            return returnProperty;
        }

        /// <summary>
        /// Returns a list of propertie objects referencing a specified property id
        /// </summary>
        /// <param name="p">Property</param>
        /// <returns></returns>
        public List<Property> checkPropertyReferences(Property p)
        {
            // A MathProperty whose conjunction id and second id both point at p appears twice in
            // the result.
            List<Property> returnProperties = new List<Property>();
            try
            {
                foreach (Property property in this.AllPropertiesList)
                {
                    if (property is MathProperty)
                    {
                        MathProperty mP = (MathProperty)property;
                        // Both MathProperty reference fields are checked separately, and null
                        // fields are skipped.
                        if (mP.ConjunctionPropertyId != null && mP.ConjunctionPropertyId.Equals(p.Id))
                        {
                            returnProperties.Add(property);
                        }
                        if (mP.SecondPropertyId != null && mP.SecondPropertyId.Equals(p.Id))
                        {
                            returnProperties.Add(property);
                        }
                    }
                    else if (property is AmountProperty)
                    {
                        AmountProperty aP = (AmountProperty)property;
                        if (aP.ReferencingAmountColumn != null && aP.ReferencingAmountColumn.Equals(p.Id))
                        {
                            returnProperties.Add(property);
                        }
                    }
                }
            }
            catch(Exception e)
            {
                exceptionHandler.logException("An error occured when checking property references: " + e.ToString());
            }

            return returnProperties;
        }

        /// <summary>
        /// Replaces a specified property id with an existing one
        /// </summary>
        /// <param name="existingId"></param>
        /// <param name="newId"></param>
        /// <returns>Bool</returns>
        public bool replacePropertyId(string existingId, string newId)
        {
            bool success = true;
            try
            {
                Property p = getPropertyById(existingId);
                if (p != null)
                {
                    // Dependent properties are rewritten and persisted first. The datasource id
                    // replacement and the in-memory id change follow only if success is still
                    // true. An unknown existingId does nothing and returns true.
                    List<Property> propertyList = this.checkPropertyReferences(p);
                    foreach (Property property in propertyList)
                    {
                        if(property is MathProperty)
                        {
                            MathProperty mP = (MathProperty)property;
                            if(mP.ConjunctionPropertyId != null && mP.ConjunctionPropertyId.Equals(p.Id))
                            {
                                mP.ConjunctionPropertyId = newId;
                            }
                            if (mP.SecondPropertyId != null && mP.SecondPropertyId.Equals(p.Id))
                            {
                                mP.SecondPropertyId = newId;
                            }
                        }
                        else if(property is AmountProperty)
                        {
                            AmountProperty aP = (AmountProperty)property;
                            if (aP.ReferencingAmountColumn != null && aP.ReferencingAmountColumn.Equals(p.Id))
                            {
                                aP.ReferencingAmountColumn = newId;
                            }
                        }
                        // Each dependent property gets a new Updated time and is written to the
                        // datasource as soon as its references are rewritten.
                        property.Updated = DateTime.UtcNow;
                        success = this.commonDatasource.updateProperty(property, this.datamodel);
                    }

                    if(success)
                    {
                        success = this.commonDatasource.replacePropertyId(p, newId);
                    }
                    if (success)
                    {
                        // The in-memory id changes last, so a failed datasource replacement leaves
                        // p with its old id while dependents already point to newId.
                        p.Id = newId;
                    }
                }
            }
            catch (Exception e)
            {
                success = false;
                exceptionHandler.logException("An error occured when replacePropertyId(): " + e.ToString());
            }

            return success;
        }

        /// <summary>
        /// Updates the main currency sign for properties using the amount kind
        /// </summary>
        /// <param name="newCurrency"></param>
        public void updateMainCurrencySign(string newCurrency)
        {
            try
            {
                // A null argument makes Trim throw, which is caught and logged. A blank or
                // whitespace-only argument trims to empty and changes nothing.
                newCurrency = newCurrency.Trim();
                // The cast assumes the amount default is an AmountProperty, which
                // getDefaultProperty's Amount scan guarantees whenever it returns a value.
                AmountProperty amountProperty = (AmountProperty)this.getDefaultProperty(DefaultPropertyKind.Amount);
                if (!newCurrency.Equals(String.Empty))
                {
                    amountProperty.CurrencySign = newCurrency;
                    amountProperty.Updated = DateTime.UtcNow;
                    commonDatasource.updateProperty(amountProperty, this.datamodel);

                    // Only individual amount properties of kind Amount also take the new sign.
                    // Each one is written to the datasource separately.
                    foreach (Property p in this.IndividualPropertyList)
                    {
                        if (p is AmountProperty)
                        {
                            if (((AmountProperty)p).AmountPropertyKind.Equals(AmountPropertyKind.Amount))
                            {
                                ((AmountProperty)p).CurrencySign = newCurrency;
                                p.Updated = DateTime.UtcNow;
                                commonDatasource.updateProperty(p, this.datamodel);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when updating amount property currency sign: " + e.ToString());
            }
        }

        /// <summary>
        /// Gets the main currency sign
        /// </summary>
        /// <returns>String</returns>
        public string getMainCurrencySign()
        {
            string currency = String.Empty;
            try
            {
                // If no amount default is found, the null result makes the property access throw;
                // the exception is caught and the empty string is returned.
                AmountProperty amountProperty = (AmountProperty)this.getDefaultProperty(DefaultPropertyKind.Amount);
                currency = amountProperty.CurrencySign;
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when trying to get amount property currency sign: " + e.ToString());
            }

            return currency;
        }

        /// <summary>
        /// Refreshes default property captions depending on user language
        /// </summary>
        public void changeDefaultPropertyLanguage()
        {
            try
            {
                //get language specific property captions
                string nameString = String.Empty;
                string amountString = String.Empty;
                string categoryString = String.Empty;
                string intervalString = String.Empty;
                string referenceString = String.Empty;

                //if user is already loaded
                if (datamodel.userLoaded())
                {
                    // This is the same caption lookup as in createDefaultProperty, so default
                    // names here match those of newly created defaults.
                    string language = this.datamodel.getUserLanguage();
                    nameString = Dictionary.getWord("name", language);
                    amountString = Dictionary.getWord("amount", language);
                    categoryString = Dictionary.getWord("group", language);
                    intervalString = Dictionary.getWord("interval", language);
                    referenceString = Dictionary.getWord("reference", language);
                }
                //if not, load system language properties
                else
                {
                    nameString = Dictionary.getWord("name");
                    amountString = Dictionary.getWord("amount");
                    categoryString = Dictionary.getWord("group");
                    intervalString = Dictionary.getWord("interval");
                    referenceString = Dictionary.getWord("reference");
                }

                //for each default property
                foreach (Property p in this.defaultPropertyList)
                {
                    //amount property
                    if (p.Equals(this.getDefaultProperty(DefaultPropertyKind.Amount)))
                    {
                        p.Name = amountString;
                    }

                    //category property
                    else if (p.Equals(this.getDefaultProperty(DefaultPropertyKind.Category)))
                    {
                        p.Name = categoryString;
                    }

                    //interval property
                    else if (p.Equals(this.getDefaultProperty(DefaultPropertyKind.Interval)))
                    {
                        p.Name = intervalString;
                    }

                    //name property
                    else if (p.Equals(this.getDefaultProperty(DefaultPropertyKind.Name)))
                    {
                        p.Name = nameString;
                    }

                    //reference property
                    else if (p.Equals(this.getDefaultProperty(DefaultPropertyKind.Reference)))
                    {
                        p.Name = referenceString;
                    }
                }
            }
            catch(Exception e)
            {
                exceptionHandler.logException("An error occured when changing the default properties language: " + e.ToString());
            }
        }
    }

    /// <summary>
    /// Orders properties by Order, using Updated as the tie-breaker. AllPropertiesList sorts with
    /// this comparer, and reorderPorpertyList turns that sorted order into the numbers 1 to n.
    /// </summary>
    internal class PropertyOrderComparer : IComparer<Property>
    {
        /// <summary>
        /// Standard constructor
        /// </summary>
        public PropertyOrderComparer()
        {
        }
        #region ----- IComparer Implementation  ------

        /// <summary>
        /// Compares the specified values.
        /// </summary>
        /// <param name="x">The firts object.</param>
        /// <param name="y">The second object.</param>
        /// <returns>Integer</returns>
        public int Compare(Property x, Property y)
        {
            // Equal orders fall back to the Updated time, so the property updated earlier comes
            // first. Example: two properties with order 3, updated at 10:00 and 11:00, are sorted
            // with the 10:00 one first. Null arguments throw.
            if(x.Order.Equals(y.Order))
            {
                return x.Updated.CompareTo(y.Updated);
            }
            else
            {
                return x.Order.CompareTo(y.Order);
            }
        }

        #endregion // ===== IComparer Implementation =====
    }
}
