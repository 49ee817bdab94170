using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.Error;
using System;
using System.Runtime.Serialization;

namespace MyMicroBalance.Datamodel
{
    /// <summary>
    /// Serializable base for the configurable fields of an entry. The KnownType list names the
    /// concrete subclasses the DataContract serializer can restore, so a new subclass must be added
    /// there.
    /// </summary>
    [DataContract]
    [KnownType(typeof(SimpleProperty))]
    [KnownType(typeof(ReferencingProperty))]
    [KnownType(typeof(AmountProperty))]
    [KnownType(typeof(MathProperty))]
    public abstract class Property
    {
        protected string name = "";
        protected object defaultValue;
        protected string id = Guid.NewGuid().ToString();
        /// <summary>
        /// Updated starts at ConstantSettings.NonSyncStandardDateTime until it is set or refreshed.
        /// </summary>
        private DateTime updated = ConstantSettings.NonSyncStandardDateTime;
        protected bool visible = true;
        protected bool print = true;
        /// <summary>
        /// The exception handler and the datamodel are not data members. After deserialization both
        /// are null until the Datamodel setter runs, and that setter restores the handler.
        /// </summary>
        protected ExceptionHandler exceptionHandler;
        private PropertyKind kind;
        protected Datamodel datamodel;
        private int order;

        /// <summary>
        /// Needed properties and the parser of each property!
        /// </summary>
        /// <param name="name"></param>
        /// <param name="defaultValue"></param>
        public Property(string name, object defaultValue, PropertyKind kind, string id, DateTime updated, bool print, bool visible, int order, Datamodel datamodel)
        {
            this.datamodel = datamodel;
            this.exceptionHandler = MyMicroBalance.Function.Error.ExceptionHandler.getInstance();
            this.name = name;
            this.defaultValue = defaultValue;
            this.kind = kind;
            this.id = id;
            this.updated = updated;
            this.print = print;
            this.visible = visible;
            this.order = order;
        }

        /// <summary>
        /// This constructor keeps the field initialisers, so each such property gets a fresh Guid
        /// id, starts visible and printable, and has the standard Updated value.
        /// </summary>
        public Property(string name, object defaultValue, PropertyKind kind, int order, Datamodel datamodel)
        {
            this.datamodel = datamodel;
            this.exceptionHandler = MyMicroBalance.Function.Error.ExceptionHandler.getInstance();
            this.name = name;
            this.defaultValue = defaultValue;
            this.kind = kind;
            this.order = order;
        }

        /// <summary>
        /// Parses the given value stringbased to the internal property format
        /// </summary>
        /// <param name="valueString">The value to transform</param>
        /// <returns>The transformed value</returns>
        public abstract object parseValue(Value valueObject);

        /// <summary>
        /// Parses the value of the entry based on the providing property of the value
        /// </summary>
        /// <param name="entryObject">The entry of the value</param>
        /// <returns>The transformed value</returns>
        public abstract object parseValue(Entry entryObject);

        /// <summary>
        /// Validates the given string value
        /// </summary>
        /// <param name="valueString">The value to validate</param>
        /// <returns>Returns true if valid or false if not</returns>
        public abstract bool isValid(Value valueObject);

        [DataMember]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [DataMember]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        [DataMember]
        public DateTime Updated
        {
            get { return updated; }
            set { updated = value; }
        }

        [DataMember]
        public object DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        [DataMember]
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        [DataMember]
        public bool Print
        {
            get { return print; }
            set { print = value; }
        }

        public Datamodel Datamodel
        {
            get { return datamodel; }
            set
            {
                if (exceptionHandler == null)
                {
                    exceptionHandler = exceptionHandler = MyMicroBalance.Function.Error.ExceptionHandler.getInstance();
                }
                datamodel = value;
            }
        }

        public void RefreshUpdateDateTime()
        {
            // Stored as UTC.
            updated = DateTime.UtcNow;
        }

        public abstract Type getValueType();

        [DataMember]
        public PropertyKind Kind
        {
            get { return kind; }
            set { kind = value; }
        }

        /// <summary>
        /// Checks if the value of the properties, (which is internal stored stringbased), contains double
        /// </summary>
        /// <returns></returns>
        public bool containsDoubleValue()
        {
            bool returnValue = false;
            try
            {
                // Besides amount and math properties, only simple properties of the Integer kind
                // count as holding numbers. Such values are then handled as doubles.
                if (this is AmountProperty || this is MathProperty || (this is SimpleProperty && ((SimpleProperty)this).SimplePropertyKind.Equals(SimplePropertyKind.Integer)))
                {
                    returnValue = true;
                }
            }
            catch (Exception exc)
            {
                exceptionHandler.logException("An error occured when containsDoubleValue(): " + exc.ToString());
            }
            return returnValue;
        }

        /// <summary>
        /// Generates a fingerprint for a value of a property that can be compared with if(value1.Equals(value2))
        /// </summary>
        /// <returns>The fingerprint</returns>
        protected abstract String generateFingerprint();

        [DataMember]
        public int Order
        {
            get { return order; }
            set { order = value; }
        }

        public override string ToString()
        {
            return this.name;
        }

        /// <summary>
        /// Computed on every read by the subclass, never cached.
        /// </summary>
        public string Fingerprint
        {
            get { return this.generateFingerprint(); }
        }

        /// <summary>
        /// Compares the fingerprint with the current fingerprint.
        /// </summary>
        /// <param name="fingerprint"></param>
        /// <returns></returns>
        public bool compareFingerprint(string fingerprint)
        {
            bool returnValue = false;
            try
            {
                // Ordinal string comparison; a null argument never matches a non-null fingerprint.
                if (this.Fingerprint == fingerprint)
                {
                    returnValue = true;
                }
            }
            catch (Exception exc)
            {
                exceptionHandler.logException("An error occured when compareFingerprint(): " + exc.ToString());
            }
            return returnValue;
        }
    }
}
