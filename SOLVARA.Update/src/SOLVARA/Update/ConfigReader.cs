using System;
using System.Windows.Forms;
using System.Xml.XPath;
using MyMicroBalanceUpdate;

namespace SOLVARA.Update{

	/// <summary>
	/// Summary description for ConfigReader.
	/// </summary>
	public class ConfigReader{

		Cryptor cryptor;
		String fileName = "Config.ini";

		/// <summary>
		/// Constructor for the class ConfigReader
		/// </summary>
		public ConfigReader(){
			this.cryptor = new Cryptor(createKey());
		}

		private String createKey(){
			String key = "";
			key = "4$%6";
			key += Convert.ToString(738);
			key += "G1§H6U";

			return key;
		}

		/// <summary>
		/// Read the languageID out of the config file
		/// </summary>
		/// <returns> The id of the language</returns>
		public String readLanuageId(){
			XPathDocument xmlDoc = null;
			XPathNavigator nav = null;
			String languageId = "";
			// Any load or read failure gives an empty language id instead of an exception.
			try{
				xmlDoc = new XPathDocument(Installation.checkFilePath(fileName));
				nav = xmlDoc.CreateNavigator();
				languageId = readNodeValue(nav, "languageID");
			}catch(Exception){
			}
			return languageId;			
		}

		private String readNodeValue(XPathNavigator nav, String node){
			String retText = String.Empty;
			try{
				// Element names in the config file are stored encrypted, so both path steps are
				// encrypted before the query and only the first match's text is decrypted.
				XPathNodeIterator iterator = nav.Select(cryptor.encryptText("MyMicroBalanceConfigFile")+"/"+cryptor.encryptText(node));
				if (iterator.MoveNext())
				{
					retText = cryptor.decryptText(iterator.Current.Value);
				}
			}catch(Exception){
			}
			return retText;
		}
	}
}
