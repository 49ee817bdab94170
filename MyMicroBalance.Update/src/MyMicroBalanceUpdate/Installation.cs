using System;
using System.IO;
using System.Reflection;

namespace MyMicroBalanceUpdate
{
    /// <summary>
    /// handles the installation steps
    /// </summary>
    public class Installation
    {

		/// <summary>
		/// Checks whether the givne file path exist or not and, if it does not exist,
		/// tries to transform it into a valid path to the file.
		/// </summary>
		/// <param name="fileName">orginal fileName</param>
		/// <returns>ValidFileName</returns>
		public static String checkFilePath(String fileName)
		{
			String validFileName = "";
			try
			{
				if (!File.Exists(fileName))
				{
					String uri = Assembly.GetExecutingAssembly().CodeBase.Remove(0, 8);
					FileInfo info = new FileInfo(uri);
					// A missing file is resolved next to the executing assembly; the result is not
					// checked again.
					validFileName = info.DirectoryName + "\\" + fileName;
				}
				else 
				{
					validFileName = fileName;
				}
			}
			catch(Exception exce)
			{
				throw new Exception("An error occured when checking the application code base: "+exce.ToString());
			}
			return validFileName;
		}


    }
}
