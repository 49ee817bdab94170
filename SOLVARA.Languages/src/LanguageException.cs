/* ---------------------------------------------------------------------------
 * The class LanguageException is supposed to handle special language
 * exceptions.
 * 
 * ---------------------------------------------------------------------------
*/

using System;
 
namespace SOLVARA.Languages
{
	public class LanguageException : Exception
	{
		private string message = "";

		public LanguageException(string message)
		{
			// The base Exception gets no message, so Message keeps the default text; this text is
			// returned only by ToString.
			this.message = message;
		}

		public override string ToString()
		{
			return message;
		}
	}
}
