/*
 * Holds one translation and its key for a single language. containsWord compares the given value
 * with the key, not with the translated text.
 */
namespace SOLVARA.Languages
{
	public class Word
	{
		private string word = "";
		private string key = "";

		public Word(string word, string key)
		{
			this.word = word;
			this.key = key;
		}

		public string returnWord()
		{
			return word;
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
