/*
 * Builds the property editing form for either a localized type label or the runtime type of an
 * existing property. Both methods make the same three-way choice and pass on the main window and
 * datamodel. They return null when nothing matches or construction throws.
 */
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.UserInterface.Main;
using System;
using System.Collections.Generic;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Options.ColumnPropertyManagement
{
  public class PropertyFormCreator
  {
    public static PropertyForm createPropertyForm(String type, Form1 main, Datamodel.Datamodel datamodel)
    {
      PropertyForm result = null;
      try
      {
        // The type is matched against words from the dictionary, so it must come from the same
        // lookup. A null type throws here and is caught, giving null.
        if (type.Equals(Dictionary.getWord("SimpleProperty")))
        {
          result = new SimplePropertyForm(main, datamodel);
        }
        else if (type.Equals(Dictionary.getWord("MathProperty")))
        {
          result = new MathPropertyForm(main, datamodel);
        }
        else if (type.Equals(Dictionary.getWord("AmountProperty")))
        {
          result = new AmountPropertyForm(main, datamodel);
        }
      }
      catch (Exception e)
      {
        // The exception is only logged, not rethrown, so callers must check for a null form.
        ExceptionHandler.getInstance().logException("An error occured when creating a PropertyForm: " + e);
      }

      return result;
    }

    public static PropertyForm createPropertyForm(Property property, Form1 main, Datamodel.Datamodel datamodel)
    {
      PropertyForm result = null;
      try
      {
        // A null property fails every is check, so null is returned without logging.
        if(property is SimpleProperty)
        {
          result = new SimplePropertyForm(main, datamodel);
        }
        else if(property is MathProperty)
        {
          result = new MathPropertyForm(main, datamodel);
        }
        else if (property is AmountProperty)
        {
          result = new AmountPropertyForm(main, datamodel);
        }
      }
      catch (Exception e)
      {
        ExceptionHandler.getInstance().logException("An error occured when creating a PropertyForm: " + e);
      }

      return result;
    }
  }
}
