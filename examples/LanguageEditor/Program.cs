using System;
using System.Windows.Forms;
using SOLVARA.Languages;

namespace LanguageEditorExample
{
	/// <summary>
	/// Example: opens the LanguageEditor on the LanguageFile.xml beside the program (or the file
	/// named as first argument).
	/// </summary>
	public static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			Application.Run(new LanguageEditor(args.Length > 0 ? args[0] : "LanguageFile.xml"));
		}
	}
}
