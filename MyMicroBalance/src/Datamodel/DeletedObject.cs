using System;
using System.Runtime.Serialization;

namespace MyMicroBalance.Datamodel
{
    /// <summary>
    /// DataContract for a deleted object
    /// </summary>
    [DataContract]
    public class DeletedObject
    {
        /// <summary>
        /// DataContractSerializer runs no constructor, so a deserialized instance gets its values
        /// only from these members; a member missing from the data stays null or default.
        /// </summary>
        [DataMember]
        public String Id { get; set; }
        [DataMember]
        public String InAccountId { get; set; }
        [DataMember]
        public DateTime DeletedAt { get; set; }
        [DataMember]
        public DatamodelObjectType DatamodelObjectType { get; set; }


        /// <summary>
        /// sets the parameters for the deleted object
        /// </summary>
        /// <param name="id">Id of the deleted object</param>
        /// <param name="inAccountId">the id of the account the object belonged to.</param>
        /// <param name="deletedAt">the time the object was deleted.</param>
        /// <param name="datamodelObjectType">The type of the object.</param>
        public DeletedObject(String id, String inAccountId, DateTime deletedAt, DatamodelObjectType datamodelObjectType)
        {
            Id = id;
            InAccountId = inAccountId;
            DeletedAt = deletedAt;
            DatamodelObjectType = datamodelObjectType;
        }
    }
}
