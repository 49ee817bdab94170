/*
 * Parses an XML language file into SupportedLanguage and Word objects. Each time a read method
 * runs, the file is located through checkFilePath and loaded into a fresh XPathDocument; nothing
 * is cached between calls. Element names in the XPath queries pass through XmlCoder.encodeText,
 * the same call LanguageFileWriter uses when writing them, and values pass through decodeText.
 * Both read methods turn any failure into a LanguageException, and readWordsByLanguage also shows
 * the error in a message box first.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.XPath;

/* ---------------------------------------------------------------
 * This class is able to read inside language files to handle
 * multi language support.
 * 
 * --------------------------------------------------------------*/
namespace SOLVARA.Languages
{
	public class LanguageFileReader
	{
		#region private variables
		private XmlCoder xmlCoder;
		/// <summary>
		/// This relative default is used unchanged if it exists from the working directory;
		/// otherwise checkFilePath looks in the assembly's folder.
		/// </summary>
		private string fileName = "LanguageFile.xml";
		#endregion

		#region class logic
		public LanguageFileReader()
		{
			xmlCoder = new XmlCoder();
			// The result is discarded. The call makes a missing or unreadable file fail while the
			// reader is being constructed.
			readSupportedLanguages();
		}

		public LanguageFileReader(string fileName)
		{
			xmlCoder = new XmlCoder();
			this.fileName = fileName;
			readSupportedLanguages();
		}
		#endregion

		#region public Methods
		/*------------------------------------------------------------
		 * Method "readSupportedLanguages"
		 * 
		 * Returns all supported languages by the language file.
		 *
		 * ----------------------------------------------------------*/
		public SupportedLanguage[] readSupportedLanguages()
		{
			SupportedLanguage[] supportedLanguages = null;
			int langArrayCounter = 0;
			string langId = "";
			string langName = "";
			string langCulture = "";
			string langIcon = "";
			XPathDocument xPathDocument = null;
			XPathNavigator xPathNavigator = null;
			
			try
			{
				using (StreamReader reader = new StreamReader(checkFilePath(fileName), Encoding.UTF8))
				{
					xPathDocument = new XPathDocument(XmlReader.Create(reader, createReaderSettings()));
				}
				xPathNavigator = xPathDocument.CreateNavigator();

				// Expects LanguageFile/languages with one child per language, and sizes the array
				// from the count of those children.
				XPathNodeIterator languagesIterator = xPathNavigator.Select(String.Concat(xmlCoder.encodeText("LanguageFile"), "/", xmlCoder.encodeText("languages"), "/node()"));
				// anzahl der sprachen auslesen
				supportedLanguages = new SupportedLanguage[languagesIterator.Count];

				while (languagesIterator.MoveNext())
				{
					// A clone is used so that moving to the attribute does not disturb the
					// iterator's position. The first attribute is taken as the ID, whatever its
					// name.
					XPathNavigator id = languagesIterator.Current.Clone();
					id.MoveToFirstAttribute();

					langId = xmlCoder.decodeText(id.Value);

					// Children are read by position, not by name: name, then icon, then culture,
					// which is the order LanguageFileWriter writes them. Reordering them in the
					// file would put values into the wrong fields.
					languagesIterator.Current.MoveToFirstChild();	// langName

					langName = xmlCoder.decodeText(languagesIterator.Current.Value);
					languagesIterator.Current.MoveToNext();			//  icon

					langIcon = xmlCoder.decodeText(languagesIterator.Current.Value);
					languagesIterator.Current.MoveToNext();			// culture

					langCulture = xmlCoder.decodeText(languagesIterator.Current.Value);

					supportedLanguages[langArrayCounter] = new SupportedLanguage(langId, langName, langIcon, langCulture);
					langArrayCounter++;
				}
			}
			catch (FileNotFoundException fnfe)
			{
				throw new LanguageException(String.Concat("The language file ", this.fileName, "could not be found. ", fnfe.ToString()));
			}
			catch (Exception e)
			{
				throw new LanguageException(String.Concat("An exception occured while reading in the different languages. ", e.ToString()));
			}
			finally
			{
				xPathNavigator = null;
				xPathDocument = null;
			}
			return supportedLanguages;
		}

		/*------------------------------------------------------------
		 * Method "readWordsByLanguage"
		 * 
		 * Returns all words of an specified language, containing
		 * empty spaces if not translated into the language.
		 *
		 * ----------------------------------------------------------*/
		public Word[] readWordsByLanguage(string language)
		{
			Word[] words = null;
			int langArrayCounter = 0;
			string word = "";
			string key = "";
			XPathDocument xPathDocument = null;
			XPathNavigator xPathNavigator = null;
			
			try
			{
				// Unlike readSupportedLanguages, this opens the path directly, so the encoding
				// comes from the file's own declaration or byte order mark rather than a forced
				// UTF-8 reader.
				using (XmlReader xmlReader = XmlReader.Create(checkFilePath(this.fileName), createReaderSettings()))
				{
					xPathDocument = new XPathDocument(xmlReader);
				}
				xPathNavigator = xPathDocument.CreateNavigator();

				XPathNodeIterator languagesIterator = xPathNavigator.Select(String.Concat(xmlCoder.encodeText("LanguageFile"), "/", xmlCoder.encodeText("words"), "/node()"));
				
				words = new Word[languagesIterator.Count];
				
				while (languagesIterator.MoveNext())
				{
					// Reset for each entry so that a word with no text in the requested language
					// does not keep the previous entry's text.
					word = "";

					XPathNavigator xPathNavigator2 = languagesIterator.Current.Clone();
					// The value of the key attribute becomes the Word key.
					xPathNavigator2.MoveToAttribute(xmlCoder.decodeText("key"), "");
					key = xmlCoder.decodeText(xPathNavigator2.Value);

					// The translation is the child element named after the language ID; the writer
					// names these children after the word list's column headers. For <word
					// key="save"><de>Speichern</de></word>, asking for "de" gives
					// Word("Speichern", "save"), and asking for "en" gives Word("", "save").
					XPathNodeIterator wordIterator = languagesIterator.Current.SelectChildren(xmlCoder.encodeText(language), "");

					if (wordIterator.MoveNext())
					{
						word = xmlCoder.decodeText(wordIterator.Current.Value);
					}

					words[langArrayCounter] = new Word(word, key);
					langArrayCounter++;
				}
			}
			catch (FileNotFoundException fnfe)
			{
				System.Windows.Forms.MessageBox.Show(fnfe.ToString());
				throw new LanguageException(String.Concat("The language file ", this.fileName, "could not be found. ", fnfe.ToString()));
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show(e.ToString());
				throw new LanguageException(String.Concat("An exception occured while reading in the language file. ", e.ToString()));
			}	
			finally
			{
				xPathNavigator = null;
				xPathDocument = null;
			}
			return words;
		}
		#endregion


		#region private methods
		/*------------------------------------------------------------
		 * Method "checkFilePath"
		 * 
		 * Checks if the language file is inside the applications
		 * codebase. Should be used when using absolute paths of 
		 * the language files.
		 *
		 * ----------------------------------------------------------*/
		private string checkFilePath(string fileName)
		{
			string fileNameSpecial = "";
			try
			{
				// A path that exists as given, whether absolute or relative to the working
				// directory, is used unchanged.
				if(!File.Exists(fileName))
				{
					string codeBase = Assembly.GetExecutingAssembly().CodeBase.Remove(0, 8);
					FileInfo fi = new FileInfo(codeBase);

					fileNameSpecial = String.Concat(fi.DirectoryName, "\\", fileName);
				}
				else
				{
					fileNameSpecial = fileName;
				}
			}
			catch (Exception e)
			{
				throw new LanguageException(String.Concat("An error occured when checking the application code base: ", e.ToString()));
			}
			return fileNameSpecial;
		}

		/*------------------------------------------------------------
		 * Method "createReaderSettings"
		 * 
		 * Reader settings that do not resolve external entities.
		 *
		 * ----------------------------------------------------------*/
		private XmlReaderSettings createReaderSettings()
		{
			XmlReaderSettings settings = new XmlReaderSettings();
			// DTDs are parsed, but with no resolver set, external entities and DTDs referenced by
			// the file are not fetched.
			settings.DtdProcessing = DtdProcessing.Parse;
			settings.XmlResolver = null;
			return settings;
		}
		#endregion
	}
}
