/* ------------------------------------------------------------------
 * This file contains global functions for language handling.
 * 
 * -----------------------------------------------------------------*/

using System;

namespace SOLVARA.Languages
{
	/// <summary>
	/// Static facade over the shared LanguageContainer. Each method fetches the singleton,
	/// delegates to it and wraps any failure in a LanguageException whose text is a prefix plus the
	/// inner exception's ToString. Because LanguageException.ToString returns only its message,
	/// nested messages read as one chained string.
	/// </summary>
	public class Dictionary
	{
		public Dictionary()
		{
		}

		/* -----------------------------------------------------------
		 * Method "function loadFile"
		 * 
		 * Loads another language file into a new LanguageContainer 
		 * instance.
		 *
		 * ----------------------------------------------------------*/
		public static void loadFile(string fileName)
		{
			// This has an effect only when called before any other method here. Once the shared
			// container exists, getInstance ignores the file name and the existing instance keeps
			// its file.
			try
			{
				LanguageContainer lang = LanguageContainer.getInstance(fileName);
			}
			catch (Exception e)
			{
				throw new LanguageException(String.Concat("Loading language file to new instance not possible: ", e.ToString()));
			}
		}

		public static string getWord(string key, string language)
		{
			try
			{
				LanguageContainer lang = LanguageContainer.getInstance();

				// Reloads the dictionary on every call and changes the language for all later
				// getWord(key) calls. For an unsupported ID, readInLanguage returns false and the
				// lookup runs against the previously loaded words.
				lang.readInLanguage(language);
				
				return lang.getWordByKey(key);
			}
			catch (Exception e)
			{
				throw new LanguageException(String.Concat("Loading word by language not possible: ", e.ToString()));
			}
		}

		/* -----------------------------------------------------------
		 * Method "getWord"
		 * 
		 * Gets an word of the dictionary specified by an key.
		 *
		 * ----------------------------------------------------------*/
		public static string getWord(string key)
		{
			try
			{
				LanguageContainer lang = LanguageContainer.getInstance();
				// If no language has been loaded yet, the container throws "No language loaded!",
				// which arrives here wrapped. A key missing from a loaded language returns the
				// container's placeholder text instead of throwing.
				return lang.getWordByKey(key);
			}
			catch (Exception e)
			{
				throw new LanguageException(String.Concat("Loading word not possible: ", e.ToString()));
			}
		}

		/* -----------------------------------------------------------
		 * Method "loadLanguage"
		 * 
		 * Loads an dictionary specified by an language ID.
		 *
		 * ----------------------------------------------------------*/
		public static bool loadLanguage(string language)
		{
			try
			{
				LanguageContainer lang = LanguageContainer.getInstance();
				// Returns false without throwing for an ID that the file does not list.
				return lang.readInLanguage(language);
			}
			catch (Exception e)
			{
				throw new LanguageException(String.Concat("Loading language not possible: ", e.ToString()));
			}
		}

		/* -----------------------------------------------------------
		 * Method "getSupportedLanguages"
		 * 
		 * gets all supported languages of the language file.
		 *
		 * ----------------------------------------------------------*/
		public static SupportedLanguage[] getSupportedLanguages()
		{
			try
			{
				LanguageContainer lang = LanguageContainer.getInstance();
				return lang.getSupportedLanguages();
			}
			catch (Exception e)
			{
				throw new LanguageException(String.Concat("Retrieving supported languages not possible: ", e.ToString()));
			}
		}
	
		/* -----------------------------------------------------------
		 * Method "getLoadedLanguage"
		 * 
		 * gets the currently loaded language of the language file.
		 *
		 * ----------------------------------------------------------*/
		public static SupportedLanguage getLoadedLanguage()
		{
			try
			{
				LanguageContainer lang = LanguageContainer.getInstance();
				return lang.getLoadedLanguage();
			}
			catch (Exception e)
			{
				throw new LanguageException(String.Concat("Retrieving loaded language not possible: ", e.ToString()));
			}
		}

		public static bool existsLanguage(string key)
		{
			bool result = false;

			try
			{
				LanguageContainer lang = LanguageContainer.getInstance();

				SupportedLanguage[] supportedLanguages = lang.getSupportedLanguages();

				foreach (SupportedLanguage supportedLang in supportedLanguages)
				{
					// The comparison is exact and case-sensitive, so "DE" does not match "de".
					if (supportedLang.getLanguageId().Equals(key))
					{
						result = true;
						break;
					}
				}
			}
			catch (Exception e)
			{
				throw new LanguageException(String.Concat("Retrieving supported languages not possible: ", e.ToString()));
			}

			// False when the file lists no languages.
			return result;
		}
	}
}
