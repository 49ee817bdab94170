using System;
using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    /// <summary>
    /// Transfer form of a column property. Updated and Fingerprint are sent along so that the
    /// server can list the property without knowing how its fingerprint is computed.
    /// </summary>
    [DataContract]
    [KnownType(typeof(SimpleProperty))]
    [KnownType(typeof(MathProperty))]
    [KnownType(typeof(AmountProperty))]
    public abstract class Property
    {
        [DataMember] public string Id;
        [DataMember] public string Name;
        [DataMember] public DateTime Updated;
        [DataMember] public string Fingerprint;
        [DataMember] public PropertyKind Kind;
        [DataMember] public int Order;
        [DataMember] public bool Print;
        [DataMember] public bool Visible;

        protected Property()
        {
        }

        protected Property(Datamodel.Property property)
        {
            Id = property.Id;
            Name = property.Name;
            Updated = property.Updated;
            Fingerprint = property.Fingerprint;
            Kind = (PropertyKind)property.Kind;
            Order = property.Order;
            Print = property.Print;
            Visible = property.Visible;
        }
    }
}
