using System;
using System.Windows.Forms;
using System.Text;

namespace SOLVARA.Languages
{
	/* ----------------------------------------------------------------
	 * This class is able to manage encoding issues. Because source
	 * code is in windows-default and xml-files including in UTF-8 this
	 * calss is always needed.
	 * 
	 * --------------------------------------------------------------*/
	public class XmlCoder
	{
		public XmlCoder()
		{
		}
		
		/* -------------------------------------------------------------
		 * Method "encodeText"
		 * 
		 * Encodes a text into UTF-8 Code, to write a correct xml-file.
		 *
		 * -----------------------------------------------------------*/
		public string encodeText(string text)
		{
			// ASCII text comes back unchanged, so element and attribute names passed through here
			// stay as written.
			return Encoding.Default.GetString(Encoding.Convert(Encoding.Default, Encoding.UTF8, Encoding.Default.GetBytes(text)));
		}

		/* -------------------------------------------------------------
		 * Method "decodeText"
		 * 
		 * Decodes a text into the windows-default encoding.
		 *
		 * -----------------------------------------------------------*/
		public string decodeText(string text)
		{
			// ASCII text comes back unchanged; other text is reversed only when its
			// Default-encoded bytes form valid UTF-8.
			return Encoding.Default.GetString(Encoding.Convert(Encoding.UTF8, Encoding.Default, Encoding.Default.GetBytes(text)));
		}

	}
}
