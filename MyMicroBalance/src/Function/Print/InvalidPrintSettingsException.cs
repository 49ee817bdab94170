/*
 * Declares an exception type that only passes an optional message on to System.Exception.
 */
using System;

namespace MyMicroBalance.Function.Print
{
  class InvalidPrintSettingsException :System.Exception
  {
    public InvalidPrintSettingsException ()
	    : base()
    {
    }

    public InvalidPrintSettingsException (string exception)
	    : base(exception)
    {
    }
  }
}
