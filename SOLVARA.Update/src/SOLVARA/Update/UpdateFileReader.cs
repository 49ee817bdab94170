using System;
using System.Xml.XPath;
using System.Collections;

namespace SOLVARA.Update{

	/// <summary>
	/// Summary description for UpdateFileReader.
	/// </summary>
	public class UpdateFileReader{
		XPathDocument xmlDoc;
		XPathNavigator nav;
		String xmlConfigPath;
		int currentVersion;

		/// <summary>
		/// Constructor for class UpdateFileReader
		/// </summary>
		public UpdateFileReader(String xmlPath, int version){
			this.xmlConfigPath = xmlPath;
			this.currentVersion = version;
			// A load failure is swallowed and leaves nav null.
			try{
				xmlDoc = new XPathDocument(this.xmlConfigPath);
				nav = xmlDoc.CreateNavigator();
			}catch(Exception){
			}
		}

		/// <summary>
		/// Read the value of xml configuration file node (specified in the node param)
		/// </summary>
		private String readNodeValue(String node){
			String retVal = String.Empty;
			try{
				XPathNodeIterator iterator = nav.Select(node);
				iterator.MoveNext();
				retVal = iterator.Current.Value;
			}catch(Exception){
			}
			return retVal;
		}

		/// <summary>
		/// Create the list with new or changed files
		/// </summary>
		public void createUpdateList(ArrayList folderList, ArrayList fileList){
			// Matches every update block whose since attribute is at least the installed version.
			XPathNodeIterator filesDir = nav.Select("//update[@since>=" + this.currentVersion + "]/file/folder");
			XPathNodeIterator filesName = nav.Select("//update[@since>=" + this.currentVersion + "]/file/name");

			// Folders and names are paired by position, so each file entry needs exactly one of
			// each. The loop stops at the shorter list, and pairs already in the lists are
			// skipped.
			while(filesDir.MoveNext() && filesName.MoveNext()){
				if (!checkIfFileInLists(filesDir.Current.Value, filesName.Current.Value, folderList, fileList)){
					folderList.Add(filesDir.Current.Value);
					fileList.Add(filesName.Current.Value);
				}
			}
		}

		/// <summary>
		/// Check in the XML if there is a higher version then the installed one
		/// </summary>
		public Boolean checkNewVersion(){
			Boolean retVal = false;
			// A missing version node reads as empty, which Convert.ToInt64 rejects with a
			// FormatException.
			if (Convert.ToInt64(readNodeValue("/UpdateInfo/application/version")) > this.currentVersion){
				retVal = true;
			}
			return retVal;
		}

		/// <summary>
		/// Get path to the update files out of the XML file
		/// </summary>
		public String getUpdateFilePath(){
			return readNodeValue("/UpdateInfo/application/updatepath");
		}

		/// <summary>
		/// The lists are parallel, so index i in folderList and fileList is one entry. The
		/// comparison is case-sensitive and scans the whole list on each call.
		/// </summary>
		private Boolean checkIfFileInLists(String fileFolder, String fileName, ArrayList folderList, ArrayList fileList){
			Boolean retVal = false;
			for (int i = 0; i < fileList.Count; i++){
				if (fileFolder.Equals(folderList[i].ToString()) &&
					fileName.Equals(fileList[i].ToString())){
					retVal = true;
					break;
				}
			}
			return retVal;
		}
	}
}
