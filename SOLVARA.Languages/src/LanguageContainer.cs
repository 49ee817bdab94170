/*
 * Holds one process-wide dictionary of translated words, built from a language file through
 * LanguageFileReader. Creating the container parses the language list once. readInLanguage then
 * reads the words for one language ID and turns them into a key-to-text map that getWordByKey
 * serves. Both getInstance overloads share one lazily created instance, so whichever is called
 * first fixes the file for the life of the process.
 */
using System;
using System.Collections.Generic;
using SOLVARA.Languages;

/* ----------------------------------------------------------------
 * This class handles a multi language support, using
 * dictionaries at runtime.
 * 
 * ----------------------------------------------------------------*/
namespace SOLVARA.Languages
{
	public class LanguageContainer
	{
		private static readonly object _syncRootO = new object();
		/// <summary>
		/// Marked volatile so a thread reading this field outside the lock sees a fully constructed
		/// instance once another thread has assigned it.
		/// </summary>
		private static volatile LanguageContainer _instanceParam;
		private SupportedLanguage[] supportedLanguages;
		private Word[] words;
		private Dictionary<string, string> wordList;
		private LanguageFileReader fileReader;
		private string loadedLanguage = "";

		public LanguageContainer()
		{
			fileReader = new LanguageFileReader();
			supportedLanguages = fileReader.readSupportedLanguages();
		}

		public LanguageContainer(string fileName)
		{
			fileReader = new LanguageFileReader(fileName);
			supportedLanguages = fileReader.readSupportedLanguages();
		}

		/* ------------------------------------------------------------
		 * Method "getInstance"
		 * 
		 * singleton pattern
		 *
		 * ----------------------------------------------------------*/
		public static LanguageContainer getInstance()
		{
			// Double-checked locking: the outer test skips the lock once the instance exists, and
			// the inner test stops two threads that both passed the outer test from each creating
			// an instance.
			if (_instanceParam == null)
			{
				lock (_syncRootO)
				{
					if (_instanceParam == null)
					{
						_instanceParam = new LanguageContainer();
					}
				}
			}
			return _instanceParam;
		}

		/* ------------------------------------------------------------
		 * Method "getInstance"
		 * 
		 * singleton pattern, returns instance with a specified
		 * filename.
		 *
		 * ----------------------------------------------------------*/
		public static LanguageContainer getInstance(string fileName)
		{
			// If an instance already exists, fileName is not used and the existing container is
			// returned.
			if (_instanceParam == null)
			{
				lock (_syncRootO)
				{
					if (_instanceParam == null)
					{
						_instanceParam = new LanguageContainer(fileName);
					}
				}
			}
			return _instanceParam;
		}

		/* ------------------------------------------------------------
		 * Method "readInLanguage"
		 * 
		 * Reads in the dictionary of a requested language ID.
		 *
		 * ----------------------------------------------------------*/
		public bool readInLanguage(string lang)
		{
			// The map is rebuilt on every call, even when the language is not supported.
			wordList = new Dictionary<string, string>();
			bool readed = false;
			
			if (isLanguageSupported(lang))
			{
				words = fileReader.readWordsByLanguage(lang);
				loadedLanguage = lang;
				readed = true;
			}

			// When lang is unsupported, words still holds the previous language's entries, so the
			// map is rebuilt from them and loadedLanguage keeps its old value. Before any
			// successful load, words is null and the map stays empty.
			if (words != null)
			foreach (Word word in words)
			{
				try
				{
					// Add throws on a duplicate key and the catch skips it, so the first entry in
					// file order wins: for keys a, b, a, the map keeps the text of the first a.
					wordList.Add(word.returnKey(), word.returnWord());
				}
				catch (Exception)
				{
				}
			}

			return readed;
		}

		/* ----------------------------------------------------------------
		 * Method "isLanguageSupported"
		 * 
		 * checks if the language is an supported language. Should be an
		 * implemented language.
		 *
		 * ----------------------------------------------------------------*/
		public bool isLanguageSupported(string lang)
		{
			bool isSupported = false;

			foreach (SupportedLanguage language in supportedLanguages)
			{
				if (language.getLanguageId().Equals(lang))
				{
					isSupported = true;
				}
			}
			
			return isSupported;
		}

		/* ----------------------------------------------------------------
		 * Method "getWordByKey"
		 * 
		 * Key specific access to the dictionary.
		 *
		 * ----------------------------------------------------------------*/
		public string getWordByKey(string key)
		{
			string word;

			if (wordList != null)
			{
				try
				{
					// A missing key yields a fixed placeholder text rather than an exception; only
					// a null map, with no language read in yet, throws.
					word = wordList[key];
				}
				catch (KeyNotFoundException)
				{
					word = "LANG ERROR: Word not found!";
				}
			}
			else
			{
				throw new LanguageException("No language loaded!");
			}

			return word;
		}

		public SupportedLanguage[] getSupportedLanguages()
		{
			return supportedLanguages;
		}

		public SupportedLanguage getLoadedLanguage()
		{
			SupportedLanguage language = null;
			
			// There is no break, so with duplicate IDs the last match is returned; the result is
			// null when no entry matches the loaded ID.
			foreach(SupportedLanguage lang in supportedLanguages)
			{
				if (lang.getLanguageId().Equals(loadedLanguage))
				{
					language = lang;
				}
			}

			return language;
		}	
	}
}
