/*
 * Moves a math column between Datamodel.MathProperty and the sync service. It copies the default
 * value, the two referenced property ids, the sign and the kind on top of the common Property
 * fields, and builds a new model property from them.
 */
using System;
using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    [DataContract]
    public class MathProperty : Property
    {
        [DataMember] public double DefaultValue;
        [DataMember] public string ConjunctionPropertyId;
        [DataMember] public string MathSign;
        [DataMember] public string SecondPropertyId;
        [DataMember] public MathPropertyKind MathPropertyKind;

        public MathProperty()
        {
        }

        public MathProperty(Datamodel.MathProperty property) : base(property)
        {
            DefaultValue = Convert.ToDouble(property.DefaultValue);
            ConjunctionPropertyId = property.ConjunctionPropertyId;
            MathSign = property.MathSign;
            SecondPropertyId = property.SecondPropertyId;
            // The kind is cast between the two MathPropertyKind enums by number, here and back in
            // generateDatamodelMathProperty, so their values must stay aligned.
            MathPropertyKind = (MathPropertyKind)property.MathPropertyKind;
        }

        public Datamodel.Property generateDatamodelMathProperty(Datamodel.Datamodel datamodel)
        {
            return new Datamodel.MathProperty(Name, DefaultValue, (Datamodel.PropertyKind)Kind, Order, Id, Updated, Print, Visible, ConjunctionPropertyId, MathSign, SecondPropertyId, (Datamodel.MathPropertyKind)MathPropertyKind, datamodel);
        }
    }
}
