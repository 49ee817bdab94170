/*
 * Defines an abstract property whose value refers to other properties, with two jobs: finding
 * every property id reachable from it and reading a property's value as a double. usesProperty
 * starts a depth-first walk in rekUsesProperty, which follows operand ids of MathProperty and the
 * referenced column of AmountProperty through datamodel.PropertyConfiguration, collecting ids into
 * one shared list. rekursivGetDoubleValue resolves a single operand to a number, reading stored
 * entry values or delegating to the operand's own parseValue. Both methods catch every exception,
 * log it and return what they have so far.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using SOLVARA.Languages;

namespace MyMicroBalance.Datamodel
{
    /// <summary>
    /// Lets the DataContract serializer accept a MathProperty instance where a ReferencingProperty
    /// is declared.
    /// </summary>
    [KnownType(typeof(MathProperty))]
    [DataContract]
    public abstract class ReferencingProperty : Property
    {
        public ReferencingProperty(String name, Object defaultValue, PropertyKind kind, int order, Datamodel datamodel) :
            base(name, defaultValue, kind, order, datamodel)
        {

        }
        public ReferencingProperty(String name, Object defaultValue, PropertyKind kind, String id, DateTime updated, Boolean print, Boolean visible, int order, Datamodel datamodel) :
            base(name, defaultValue, kind, id, updated, print, visible, order, datamodel)
        {

        }

        /// <summary>
        /// Berechnet, ob diese(ReferencingProperty) eigenschaft von einer Eingeschaft mit der gegebenen id einbezogen wird.
        /// </summary>
        /// <param name="id">Die Einschaft, deren einbezug man prüfen will.</param>
        public Boolean usesProperty(String id)
        {
            // Stays false if the walk throws, so a failure reads as "not used".
            Boolean result = false;
            try
            {
                List<String> usedProperties = new List<String>();
                // The walk fills this list in place; the starting property's own id is not added
                // unless one of its references is missing.
                rekUsesProperty(usedProperties, this);

                // The list can hold the same id more than once, which does not matter because only
                // membership is tested.
                if (usedProperties.Contains(id))
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when trying to check the used properties: " + ex.ToString());
            }
            return result;
        }

        //rekursive prüfung, ob eine property verwendet wird.
        private List<String> rekUsesProperty(List<String> usedProperties, ReferencingProperty currentProperty)
        {
            try
            {
                // Example: M has operands A and B, A is an AmountProperty pointing at C, and C
                // points at nothing. The list becomes A, B, then C from A, then C again from C's
                // own fallback id, and the walk stops there.
                if (currentProperty is MathProperty)
                {
                    MathProperty mathProperty = (MathProperty)currentProperty;

                    String conjId = null;
                    String idSecond = null;

                    // A missing operand id is replaced by this property's own id, so the id gets
                    // recorded and the self comparison below stops the walk there.
                    if (mathProperty.ConjunctionPropertyId != null)
                    {
                        conjId = mathProperty.ConjunctionPropertyId;
                    }
                    else
                    {
                        conjId = currentProperty.id;
                    }

                    if (mathProperty.SecondPropertyId != null)
                    {
                        idSecond = mathProperty.SecondPropertyId;
                    }
                    else
                    {
                        idSecond = currentProperty.id;
                    }


                    // Both seen flags are taken before either id is added. When both operands are
                    // the same id, that id is still walked once, through the first operand.
                    Boolean conjSeen = usedProperties.Contains(conjId);
                    Boolean secondSeen = usedProperties.Contains(idSecond);
                    usedProperties.Add(conjId);
                    usedProperties.Add(idSecond);

                    //zweitproperty holen
                    Property conjProp = datamodel.PropertyConfiguration.getPropertyById(conjId);
                    // An id that is not found gives a property that is neither AmountProperty nor
                    // MathProperty, so the type tests below skip it.
                    Property secondProp = datamodel.PropertyConfiguration.getPropertyById(idSecond);

                    // Both operand chains are followed, the first operand before the second; an
                    // id already in the list is not walked again.
                    if (!conjSeen && conjProp != currentProperty && (conjProp is AmountProperty || conjProp is MathProperty))
                    {
                        usedProperties = rekUsesProperty(usedProperties, (ReferencingProperty)conjProp);
                    }
                    if (!secondSeen && secondProp != currentProperty && (secondProp is AmountProperty || secondProp is MathProperty))
                    {
                        usedProperties = rekUsesProperty(usedProperties, (ReferencingProperty)secondProp);
                    }


                }
                else if (currentProperty is AmountProperty)
                {
                    // An AmountProperty has only one outgoing reference, so this branch adds at
                    // most one id per step.
                    AmountProperty nextAmountProperty = (AmountProperty)currentProperty;

                    String nextId = null;
                    if (nextAmountProperty.ReferencingAmountColumn != null)
                    {
                        nextId = nextAmountProperty.ReferencingAmountColumn;
                    }
                    else
                    {
                        // With no referenced column the property's own id is recorded, which makes
                        // the next property the current one and ends this branch of the walk.
                        nextId = currentProperty.id;
                    }
                    Boolean nextSeen = usedProperties.Contains(nextId);
                    usedProperties.Add(nextId);

                    //naechste property holen
                    Property nextProp = datamodel.PropertyConfiguration.getPropertyById(nextId);
                    // The comparison with currentProperty stops a property that points at
                    // itself; a longer cycle such as A to B to A is stopped by not walking an
                    // id that is already in the list.
                    if (!nextSeen && (nextProp != currentProperty && nextProp is AmountProperty || nextProp != currentProperty && nextProp is MathProperty))
                    {
                        usedProperties = rekUsesProperty(usedProperties, (ReferencingProperty)nextProp);
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when trying to check the used properties: " + ex.ToString());
            }

            // After an exception the list holds whatever was collected before the failure.
            return usedProperties;
        }


        /// <summary>
        /// Berechnet einen Double-Wert einer Property rekursiv. Ist der Wert in P1Column nicht vorhanden, wird der default genommen.
        /// </summary>
        /// <param name="entry">Der Datensatz</param>
        /// <param name="propertyObj">Die zu betrachtende Eigenschaft (zu Beginn P1Column oder P2Column)</param>
        protected double rekursivGetDoubleValue(Entry entry, Property propertyObj)
        {
            // Zero is returned whenever any step below throws.
            double result = 0;
            try
            {
                //property? nimm valueObject 
                if (propertyObj.Id == id)
                {
                    // The operand is this property itself, so the entry's stored value is read
                    // directly instead of being computed, which prevents endless recursion.
                    Value val = entry.getValueByPropertyId(id);
                    if (val != null)
                    {
                        result = Convert.ToDouble(val.ValueObject);
                    }
                    else
                    {
                        // With no stored value the default is converted through its string form,
                        // so it must be text that parses as a number.
                        result = Convert.ToDouble(defaultValue.ToString());
                    }
                }
                //mathproperty? rekursiv neu aufrufen
                else if (propertyObj is MathProperty)
                {
                    MathProperty mathProp = (MathProperty)propertyObj;
                    // The MathProperty computes its own result for the entry, which may recurse
                    // back into this method for its operands. The result must be a CurrencyClass.
                    result = ((CurrencyClass)mathProp.parseValue(entry)).Value;
                }
                // amountProperty? rekursiv neu aufrufen
                else if (propertyObj is AmountProperty)
                {
                    AmountProperty amountProp = (AmountProperty)propertyObj;
                    // An AmountProperty is resolved the same way, through its own parseValue.
                    result = ((CurrencyClass)amountProp.parseValue(entry)).Value;
                }
                // anderer SimpleProp von integer/int64 typ sein?nimm valueObject
                else if (propertyObj is SimpleProperty && ((SimpleProperty)propertyObj).SimplePropertyKind.Equals(SimplePropertyKind.Integer))
                {
                    Value val = entry.getValueByPropertyId(propertyObj.Id);
                    if (val != null)
                    {
                        // An integer SimpleProperty is parsed through its own parseValue before
                        // conversion.
                        result = Convert.ToDouble(propertyObj.parseValue(val));
                    }
                    else
                    {
                        result = Convert.ToDouble(propertyObj.DefaultValue.ToString());
                    }
                }
                //alles andere wirft eine exception
                else
                {
                    // This throw is caught just below, so an unsupported operand yields zero and a
                    // log entry rather than reaching the caller.
                    throw new Exception("Bad property to parse!");
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when trying to get double value by rekursion: " + ex.ToString());
            }
            return result;
        }
    }
}
