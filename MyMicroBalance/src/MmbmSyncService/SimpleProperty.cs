/*
 * Moves a simple column between Datamodel.SimpleProperty and the sync service. Its default value
 * is turned into culture-independent text on the way out and handed back as that text.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    /// <summary>
    /// The default value travels as text, as the data file stores it.
    /// </summary>
    [DataContract]
    public class SimpleProperty : Property
    {
        [DataMember] public string DefaultValue;
        [DataMember] public SimplePropertyKind SimplePropertyKind;

        public SimpleProperty()
        {
        }

        public SimpleProperty(Datamodel.SimpleProperty property) : base(property)
        {
            // InvariantCulture fixes the number format: a default of 1.5 becomes "1.5" even under
            // a culture that writes "1,5".
            DefaultValue = Convert.ToString(property.DefaultValue, CultureInfo.InvariantCulture);
            SimplePropertyKind = (SimplePropertyKind)property.SimplePropertyKind;
        }

        public Datamodel.Property generateDatamodelSimpleProperty(Datamodel.Datamodel datamodel)
        {
            // The text default is passed to the model constructor unchanged, and the kind is cast
            // back by number.
            return new Datamodel.SimpleProperty(Name, DefaultValue, (Datamodel.PropertyKind)Kind, Order, Id, Updated, Print, Visible, (Datamodel.SimplePropertyKind)SimplePropertyKind, datamodel);
        }
    }
}
