/* --------------------------------------------------------------------------------
 * This simple class holds the data of a supported language.
 * --------------------------------------------------------------------------------*/
namespace SOLVARA.Languages
{
	/// <summary>
	/// Holds one lang entry from the language file: its ID, display name, icon path and culture
	/// name. The values are set only in the constructor and exposed through getters.
	/// </summary>
	public class SupportedLanguage
	{
		#region private variables
		private string langId = "";
		private string langName = "";
		private string iconPath = "";
		private string cultureInfo = "";
		#endregion

		#region class logic
		public SupportedLanguage(string langId, string langName, string iconPath, string cultureInfo)
		{
			this.langId = langId;
			this.langName = langName;
			this.iconPath = iconPath;
			this.cultureInfo = cultureInfo;
		}
		#endregion

		#region public Methods
		public string getLanguageName()
		{
			return langName;
		}

		public string getLanguageId()
		{
			return langId;
		}

		public string getCultureInfo()
		{
			return cultureInfo;
		}

		public string getIconPath()
		{
			return iconPath;
		}

		/// <summary>
		/// String == compares by value and is case-sensitive, so "de" and "DE" are different IDs.
		/// </summary>
		public bool isLanguage(string langId)
		{
			if (this.langId == langId)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		#endregion
	}
}
