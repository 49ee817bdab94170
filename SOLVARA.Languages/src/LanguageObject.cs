/*
 * Pairs a key with an array of strings. containsWord compares only against the key, and
 * returnWordArray returns the stored array itself rather than a copy.
 */
namespace SOLVARA.Languages
{
	public class LanguageObject
	{
		private string[] words;
		private string key = "";

		public LanguageObject(string key, string[] words)
		{
			this.key = key;
			this.words = words;
		}

		public string[] returnWordArray()
		{
			return words;
		}

		public string returnKey()
		{
			return key;
		}

		public bool containsWord(string key)
		{
			if (this.key == key)
			{
				return true;
			}
			else
			{
				return false;
			}
		}	
	}
}
