/*
 * Moves an amount column's settings between Datamodel.AmountProperty and the sync service. The
 * constructor copies them on top of the common Property fields, and
 * generateDatamodelAmountProperty builds a new model property from the same fields.
 */
using System;
using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    [DataContract]
    public class AmountProperty : Property
    {
        [DataMember] public double DefaultValue;
        [DataMember] public Datamodel.AmountPropertyKind AmountPropertyKind;
        [DataMember] public double MinValue;
        [DataMember] public double MaxValue;
        [DataMember] public string ReferencingAmountColumn;
        [DataMember] public double CurrencyExchangeValue;
        [DataMember] public string CurrencySign;

        public AmountProperty()
        {
        }

        public AmountProperty(Datamodel.AmountProperty property) : base(property)
        {
            DefaultValue = Convert.ToDouble(property.DefaultValue);
            AmountPropertyKind = property.AmountPropertyKind;
            MinValue = property.MinValue;
            MaxValue = property.MaxValue;
            ReferencingAmountColumn = property.ReferencingAmountColumn;
            CurrencyExchangeValue = property.CurrencyExchangeValue;
            CurrencySign = property.CurrencySign;
        }

        public Datamodel.Property generateDatamodelAmountProperty(Datamodel.Datamodel datamodel)
        {
            // Kind is cast back to the model enum by its number, so both PropertyKind enums must
            // keep matching values; the transferred Fingerprint is not passed on.
            return new Datamodel.AmountProperty(Name, DefaultValue, (Datamodel.PropertyKind)Kind, Order, Id, Updated, Print, Visible, AmountPropertyKind, MinValue, MaxValue, ReferencingAmountColumn, CurrencyExchangeValue, CurrencySign, datamodel);
        }
    }
}
