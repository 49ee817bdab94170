using System;
using System.IO;
using System.Windows.Forms;
using SOLVARA.Languages;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.UserInterface.Main;

namespace MyMicroBalance
{
	/// <summary>
	/// Start of MyMicroBalance: error handling, settings and language come first, because every window asks the
	/// dictionary for its words; then the main window runs.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static void Main()
		{
			ExceptionHandler exceptionHandler = ExceptionHandler.getInstance();
			System.Windows.Forms.Application.EnableVisualStyles();
			System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
			Parameter parameter = Parameter.getInstance();

			string languageFile = Path.Combine(Environment.CurrentDirectory, "LanguageFile.xml");
			if (!File.Exists(languageFile))
			{
				languageFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LanguageFile.xml");
			}
			Dictionary.loadFile(languageFile);
			string languageId = parameter.getParameterSettingByName(ParameterNames.languageID).Value;
			if (string.IsNullOrEmpty(languageId) || !Dictionary.loadLanguage(languageId))
			{
				Dictionary.loadLanguage("de");
				// the updater and the ads read the language from the settings
				parameter.setParameter(ParameterNames.languageID, "de", DateTime.UtcNow);
				parameter.saveParameters();
			}

			System.Windows.Forms.Application.Run(new Form1());
		}
	}
}
