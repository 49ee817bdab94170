using System;
using System.Reflection;
using System.Windows.Forms;
using System.IO;

namespace MyMicroBalanceUpdate{

	public class Installation{
		/// <summary>
		/// Return the full path where the fileName file is located or the entered path if exists
		/// </summary>
		public static String checkFilePath(String fileName){
			String xmlPath = "";
			try {
				if (!File.Exists(fileName)){
					String arrayConfigFile = Assembly.GetExecutingAssembly().CodeBase;
					arrayConfigFile = arrayConfigFile.Remove(0,8);
					System.IO.FileInfo myInfo = new FileInfo(arrayConfigFile);
					xmlPath = myInfo.DirectoryName + "\\"+fileName;
				}else{
					xmlPath = fileName;
				}
			} catch (Exception xc) {
				throw new Exception("An error occured when checking the application code base: "+xc.ToString());
			}
			return xmlPath;
		}
	}
}
