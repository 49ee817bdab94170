using System.Runtime.Serialization;

namespace MyMicroBalance.Datamodel
{
    /// <summary>
    /// One value of an entry: the object stored for the property with the given id.
    /// </summary>
    [DataContract]
    public class Value
    {
        private object valueObject;
        private string propertyId;

        public Value(object valueObject, string propertyId)
        {
            this.valueObject = valueObject;
            this.propertyId = propertyId;
        }

        [DataMember]
        public string PropertyId
        {
            get { return propertyId; }
            set { propertyId = value; }
        }

        [DataMember]
        public object ValueObject
        {
            get { return valueObject; }
            set { valueObject = value; }
        }
    }
}
