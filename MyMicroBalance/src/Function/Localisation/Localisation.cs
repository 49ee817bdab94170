/*
 * Converts amounts and dates between text and values in three cultures: the user's, the invariant
 * one, and a data-model culture built on de-AT whose currency separators are forced to "." and
 * ",". AmountLocalisation and DateTimeLocalisation are static helpers that fetch every culture and
 * date pattern from MyMicroBalanceBaseCultur, whose static fields are shared by the whole process.
 * Amounts are always written with "N2". The data-model and invariant-date readers log parse
 * failures through ExceptionHandler and return a fallback value. The user-culture and invariant
 * amount readers let exceptions reach the caller.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using MyMicroBalance.Function.Error;

namespace MyMicroBalance.Function.Localisation
{
	public class AmountLocalisation
	{
		public AmountLocalisation ()
		{
		}

		/// <summary>
		/// Double.Parse with a provider accepts group separators, so text written by
		/// convertDoubleToUserLocalisation reads back: in a culture like the invariant one,
		/// "1,234.50" gives 1234.5.
		/// </summary>
		public static double convertLocalisedStringToDouble(string s)
		{
			s = s.Trim();
			CultureInfo myCulture = MyMicroBalanceBaseCultur.getUserLocalisationCultureInfo();

			return Double.Parse(s, myCulture);		
		}

		public static double convertInvariantCultureStringToDouble(string s)
		{			
			s = s.Trim();
			CultureInfo myCulture = MyMicroBalanceBaseCultur.getInvariantCultureInfo();

			return Double.Parse(s, myCulture);
			
		}

		/// <summary>
		/// If the first parse throws, dots and all whitespace are stripped and the text is parsed
		/// again as a single-precision value, e.g. "1.234,50" becomes "1234,50" before that second
		/// try; when both fail, the stripped text is logged and 0 is returned.
		/// </summary>
		public static double convertWELTATROStandardStringToDouble(string s)
		{
			s = s.Trim();
			CultureInfo myCulture = MyMicroBalanceBaseCultur.getDatamodelCultureInfo();            
			try
			{
				return Convert.ToDouble(s, myCulture.NumberFormat);
			}
			catch (Exception)
			{
				ExceptionHandler ex = ExceptionHandler.getInstance();
				try//remove all pointsign >parse< because the old numberformat was wrong
				{
					s = s.Replace(".", String.Empty);
					s = s.Replace(" ", String.Empty);
					s = Regex.Replace(s, @"\s+", String.Empty);//Remove trim not croped whitespaces
					return Convert.ToSingle(s, myCulture.NumberFormat);
				}
				catch(Exception)
				{
					ex.logException("Trimming decimalpoint not successful! '"+s+"'");
				}                
			}
			return 0;
		}

		public static string convertDoubleToUserLocalisation(double d)
		{

			CultureInfo myCulture = MyMicroBalanceBaseCultur.getUserLocalisationCultureInfo();
			// "N2" rounds to two decimals with group separators: 1234.5 becomes "1,234.50" in a
			// culture like the invariant one.
			return d.ToString("N2", myCulture);
		}

		public static string convertDoubleToInvariantAmount(double d)
		{

			CultureInfo myCulture = MyMicroBalanceBaseCultur.getInvariantCultureInfo();
			return d.ToString("N2", myCulture);
		}	

		public static string convertDoubleToSpecificAmount(double d, System.Globalization.CultureInfo specificCulturInfo)
		{
			return d.ToString("N2", specificCulturInfo);
		}

		public static string convertDoubleToWELTATROStandard(double d)
		{

			CultureInfo myCulture = MyMicroBalanceBaseCultur.getDatamodelCultureInfo();
			return d.ToString("N2", myCulture);
		}

		public CultureInfo getUserCultureInfo()
		{
			return MyMicroBalanceBaseCultur.getUserLocalisationCultureInfo();
		}
	}

					
	public class DateTimeLocalisation
	{
		/// <summary>
		/// Captured once, from the current culture of the thread that first touches this class, and
		/// separate from the field of the same name in MyMicroBalanceBaseCultur.
		/// </summary>
		static CultureInfo userLocalisationInfo = CultureInfo.CurrentCulture;

		public static DateTime getDateTimeFromUserString(string s)
		{
			return DateTime.ParseExact(s, userLocalisationInfo.DateTimeFormat.ShortDatePattern, MyMicroBalanceBaseCultur.getUserLocalisationCultureInfo());
		}

		/// <summary>
		/// Each reading runs only if the one before threw: the full "dd.MM.yyyy HH:mm:ss" pattern
		/// in the data-model culture, the same pattern with the current culture, then only the text
		/// before the first space as "dd.MM.yyyy". A value lacking its seconds, for example, fails
		/// the first two and keeps just its date. If all fail, the error is logged and DateTime.Now
		/// is returned.
		/// </summary>
		public static DateTime getDateTimeFromDatamodelString(string s)
		{
			ExceptionHandler ex = ExceptionHandler.getInstance();
			DateTime outpuDate = DateTime.Now;
			try
			{
				try
				{
					outpuDate = DateTime.ParseExact(s, MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo());
				}
				catch (Exception)
				{
					try                
					{
						outpuDate = DateTime.ParseExact(s, MyMicroBalanceBaseCultur.getBaseDateFormat(), null);
					}
					catch (Exception)
					{
						try
						{
                            string[] separator = new string[]{" "};
                            System.Collections.Generic.List<string> splitList = new System.Collections.Generic.List<string>();
                            // With a limit of 2 the split yields the date part first and
                            // everything after the first space second; a non-null string always
                            // yields at least one element.
                            splitList.AddRange(s.Split(separator,2,System.StringSplitOptions.None));
                            if (splitList.Count > 0)
                            {
                                outpuDate = DateTime.ParseExact(splitList[0].ToString(), MyMicroBalanceBaseCultur.getShortBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo());
                            }
						}
						catch(Exception exx)
						{
                            ex.logException("An error occured when parsing datamodel string to DateTime: " + exx.ToString() + " String:" + s.ToString());
						}
					}
				}
			}
			catch (Exception exx)
			{
                ex.logException("An error occured when parsing datamodel string to DateTime: " + exx.ToString());
			}
			return outpuDate;
		}
		
		public static string getWELTATROStandardStringFromDateTime(DateTime dt)
		{
			return dt.ToString(MyMicroBalanceBaseCultur.getShortBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo());
		}

		public static string getInvarianteDateTimeFromDateTime(DateTime dt)
		{
			string s = MyMicroBalanceBaseCultur.getInvariantCultureInfo().DateTimeFormat.ShortDatePattern;
			// The invariant "g" pattern is MM/dd/yyyy HH:mm, so seconds are lost;
			// getDateTimeFromInvariantString reads this pattern back and, after logging, returns
			// DateTime.Now when the text does not match.
			s = dt.ToString("g", MyMicroBalanceBaseCultur.getInvariantCultureInfo());
			return s;
		}

		public static DateTime getDateTimeFromInvariantString(string s)
		{
			ExceptionHandler ex = ExceptionHandler.getInstance();
			DateTime outpuDate = DateTime.Now;
			try
			{
				outpuDate = DateTime.ParseExact(s, "g", MyMicroBalanceBaseCultur.getInvariantCultureInfo());
			}
			catch (Exception exx)
			{
				ex.logException("An error occured when getDateTimeFromInvariantString(): "+ exx.ToString());
			}
			return outpuDate;
		}
	}

    class MyMicroBalanceBaseCultur
    {
        /// <summary>
        /// A single shared instance: getDatamodelCultureInfo sets its separators in place and
        /// returns this same object to every caller.
        /// </summary>
        static System.Globalization.CultureInfo datamodelCultureInfo = new System.Globalization.CultureInfo("de-AT");
        static string CurrencyGroupSeparator = ".";
        static string CurrencyDecimalSeparator = ",";
		static System.Globalization.CultureInfo userLocalisationInfo = System.Globalization.CultureInfo.CurrentCulture;
		static System.Globalization.CultureInfo invariantCultureInfo = System.Globalization.CultureInfo.InvariantCulture;
        static string dateTimeFormat = "dd.MM.yyyy HH:mm:ss";
        static string shortDateTimeFormat = "dd.MM.yyyy";

		public static System.Globalization.CultureInfo getDatamodelCultureInfo()
		{
			try
			{
				// Writes a separator only when it differs from the required one; an exception
				// while setting them is logged and the instance is returned anyway.
				if (datamodelCultureInfo.NumberFormat.CurrencyGroupSeparator != CurrencyGroupSeparator)
				{
					datamodelCultureInfo.NumberFormat.CurrencyGroupSeparator = CurrencyGroupSeparator;
				}

				if (datamodelCultureInfo.NumberFormat.CurrencyDecimalSeparator != CurrencyDecimalSeparator)
				{
					datamodelCultureInfo.NumberFormat.CurrencyDecimalSeparator = CurrencyDecimalSeparator;
				}
			}
			catch (Exception ex)
			{
                ExceptionHandler.getInstance().logException("An error occured when´getDatamodelCultureInfo: "+ex.ToString());
			}
			return datamodelCultureInfo;
		}

		public static System.Globalization.CultureInfo getUserLocalisationCultureInfo()
		{
			return userLocalisationInfo;
		}

		public static System.Globalization.CultureInfo getInvariantCultureInfo()
		{
			return invariantCultureInfo;
		}


		public static string getBaseDateFormat()
		{
			return dateTimeFormat;
		}

		public static string getShortBaseDateFormat()
		{
			return shortDateTimeFormat;
		}

    }

	class StringLocalisation
	{
		public static void getInternationalizedInterval(string localizedInterval)
		{
		}
	}

}
