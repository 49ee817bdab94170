/*
 * Checks for a newer version and, if one exists, copies its files into the program's folder, then
 * shows the result in a small window. The update information file is resolved against the program
 * folder. The update files are resolved against the folder that holds that information file. The
 * new version number is written to the configuration only after every file has been copied. Any
 * exception along the way is caught, written to the error output through ExceptionHandler and
 * reported as a failed update.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.XPath;

namespace SOLVARA.Update{

	/// <summary>
	/// Start of the updater: copies the files of a newer version from the update path into the program's folder.
	/// The installed version and the address of the update information are settings in SOLVARA.Update.exe.config.
	/// With the argument "invisible" (the automatic check) no window is shown.
	/// </summary>
	public class Program{

		[STAThread]
		public static void Main(String[] args){
			String programFolder = AppDomain.CurrentDomain.BaseDirectory;
			Boolean german = new ConfigReader().readLanuageId().Equals("de");
			String message;
			try{
				Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
				String infoPath = Path.Combine(programFolder, config.AppSettings.Settings["updateInfoPath"].Value);
				// The installedVersion setting must hold a whole number; any other text makes
				// Convert throw, and the update is reported as failed.
				UpdateFileReader updateFileReader = new UpdateFileReader(infoPath, Convert.ToInt32(config.AppSettings.Settings["installedVersion"].Value));
				if (updateFileReader.checkNewVersion()){
					ArrayList folderList = new ArrayList();
					ArrayList fileList = new ArrayList();
					// Both lists are filled in step, so entry i of folderList is the subfolder of
					// file i. The copy loop counts by fileList alone.
					updateFileReader.createUpdateList(folderList, fileList);
					String updatePath = Path.Combine(Path.GetDirectoryName(infoPath), updateFileReader.getUpdateFilePath());
					for (int i = 0; i < fileList.Count; i++){
						String target = Path.Combine(Path.Combine(programFolder, (String)folderList[i]), (String)fileList[i]);
						Directory.CreateDirectory(Path.GetDirectoryName(target));
						// The last argument overwrites an existing file. Folders created
						// beforehand let files go into subfolders that a new version adds.
						File.Copy(Path.Combine(Path.Combine(updatePath, (String)folderList[i]), (String)fileList[i]), target, true);
					}
					// This runs only after all copies succeed. A copy that fails partway leaves
					// the old version recorded, so the next run tries the whole update again.
					config.AppSettings.Settings["installedVersion"].Value = new XPathDocument(infoPath).CreateNavigator().SelectSingleNode("/UpdateInfo/application/version").Value;
					config.Save();
					message = german ? "Die neue Version wurde installiert." : "The new version has been installed.";
				}else{
					message = german ? "Sie haben bereits die neueste Version." : "You already have the latest version.";
				}
			}catch(Exception ex){
				ExceptionHandler.getInstance().logException("The update failed: " + ex.ToString());
				message = german ? "Das Update ist fehlgeschlagen." : "The update failed.";
			}
			// Only an exact, case-sensitive "invisible" as the first argument suppresses the
			// window.
			if (args.Length == 0 || !args[0].Equals("invisible")){
				MyMicroBalanceForm form = new MyMicroBalanceForm();
				form.Text = "SOLVARA Update";
				form.Controls.Add(new Label(){ Text = message, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
				Application.Run(form);
			}
		}
	}
}
