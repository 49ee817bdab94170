using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Xml;
using MyMicroBalance.Function.IO.Cryptic;

namespace SOLVARA.Update{

	/// <summary>
	/// Summary description for Cryptor.
	/// </summary>
	public class Cryptor{
		ICryptoTransform encryptor;
		ICryptoTransform decryptor;
		RijndaelManaged rijndaelAes;
		byte[] key;
		byte[] IV;
		ExceptionHandler exceptionHandler;
		public Boolean encryption = true;

		/// <summary>
		/// Constructor for the class Cryptor
		/// </summary>
		public Cryptor(String keysource){
			exceptionHandler = ExceptionHandler.getInstance();
			createCryptoComponent(keysource);
		}

		/// <summary>
		/// Change the current key
		/// </summary>
		public void changeKey(String key){
			createCryptoComponent(key);
		}

		/// <summary>
		/// Create a CryptoObject, so that it is possible to encrypt/decrypt a string
		/// </summary>
		private void createCryptoComponent(String keySource){
			try{
				rijndaelAes = new RijndaelManaged();
				rijndaelAes.Padding = PaddingMode.PKCS7;
				SymmetricKeyGenerator symmentricKeyGenerator = new SymmetricKeyGenerator(SymmentricKeyStrength.crypt256bit,keySource);
				key = symmentricKeyGenerator.generateKey();
				IV = symmentricKeyGenerator.generateIv();
				encryptor = rijndaelAes.CreateEncryptor(key,IV);
				decryptor = rijndaelAes.CreateDecryptor(key,IV);
			}catch(Exception ex){
				exceptionHandler.logException("An error occured when creating the crypto component: "+ex.ToString());
			}
		}

		/// <summary>
		/// Encryption of a string
		/// </summary>
		/// <param name="plainText">Unencrypted text which should be encrypted</param>
		/// <returns>Returns the encrypted text</returns>
		public String encryptText(String plainText){
			MemoryStream ms = null;
			CryptoStream cs = null;
			String strReturn = String.Empty;
			if (this.encryption){
				try{
					byte[] toEncrypt = UTF8Encoding.UTF8.GetBytes(plainText);
					ms = new MemoryStream();
					cs = new CryptoStream(ms, this.encryptor, CryptoStreamMode.Write);
					cs.Write(toEncrypt, 0, toEncrypt.Length);
					cs.FlushFinalBlock();
					byte[] encBytes = ms.ToArray();
					strReturn = Convert.ToBase64String(encBytes);
					strReturn = XmlConvert.EncodeLocalName(strReturn);
				}catch(Exception ){
				}finally{
					if (ms != null) ms.Close();
					if (cs != null) cs.Close();
				}
			}else{
				strReturn = plainText;
			}
			return strReturn;
						
		}

		/// <summary>
		/// Decryption of a text
		/// </summary>
		/// <param name="cipherText">Encrypted text which should be decrypted</param>
		/// <returns>Returns the decrypted text</returns>
		public String decryptText(String cipherText){
			MemoryStream ms = null;
			CryptoStream cs = null;
			String strReturn = String.Empty;
			if (this.encryption){
				try{
					cipherText = XmlConvert.DecodeName(cipherText);
					byte[] toDecrypt = Convert.FromBase64String(cipherText);
					ms = new MemoryStream(toDecrypt);
					cs = new CryptoStream(ms, this.decryptor, CryptoStreamMode.Read);
					toDecrypt = new byte[toDecrypt.Length];
					int bytesRead = cs.Read(toDecrypt, 0, toDecrypt.Length);
					strReturn = System.Text.Encoding.UTF8.GetString(toDecrypt, 0, bytesRead);
				}catch(Exception ){
				}finally{
					if (ms != null) ms.Close();
					if (cs != null) cs.Close();
				}
			}else{
				strReturn = cipherText;
			}
			return strReturn;
		}
	}
}
