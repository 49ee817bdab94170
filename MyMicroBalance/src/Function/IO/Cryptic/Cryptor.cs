using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using MyMicroBalance.Function.Error;

namespace MyMicroBalance.Function.IO.Cryptic
{
	/// <summary>
	/// Handles cryptography in the MyMicroBalance Application.
	/// Allows to encrypte and decrypte text using Rijndael with a generated symmetric key.
	/// </summary>
	public class Cryptor
    {
        #region Members
        private ICryptoTransform encryptor;
        private ICryptoTransform decryptor;
		public bool encryption = true;
        private RijndaelManaged rijndaelAes;
		private byte[] key;
		private byte[] IV;
		private ExceptionHandler exceptionHandler;
        #endregion

        #region Constructor
        /// <summary>
		/// Cryptor Constructor
		/// </summary>
		/// <param name="keysource">A string used to create the hash code which will be the encryption key.</param>
		public Cryptor(string keysource)
		{
			this.exceptionHandler = ExceptionHandler.getInstance();
			createCryptoComponent(keysource);
		}
        #endregion

        #region Methods
        /// <summary>
        /// Passes a new keySource to the symmetric key generator in order to obtain a new symmetric key.
        /// </summary>
        /// <param name="key">String used to create the key.</param>
        public void changeKey(String key)
        {
            this.createCryptoComponent(key);
        }

        /// <summary>
        /// Creates the crypto component (De/Encryptor), using a symmetric key generator
        /// </summary>
		/// <param name="keySource">String used by the key generator</param>
        private void createCryptoComponent(String keySource) 
        {
            try
            {
                //Define the encryptor with which the encryption is performed.
                this.rijndaelAes = new RijndaelManaged();
                this.rijndaelAes.Padding = PaddingMode.PKCS7;

                //instantiate the key generator
                SymmetricKeyGenerator keyGeneratorManager = new SymmetricKeyGenerator(SymmentricKeyStrength.crypt256bit, keySource);

                //Generate a 256 bit key and an initialization vector
                this.key = keyGeneratorManager.generateKey();
                this.IV = keyGeneratorManager.generateIv();

                //Create the encryptors
                this.encryptor = this.rijndaelAes.CreateEncryptor(this.key, this.IV);
                this.decryptor = this.rijndaelAes.CreateDecryptor(this.key, this.IV);
            }
            catch (Exception excep)
            {
                exceptionHandler.logException("An error occured when creating the crypto component: " + excep.ToString());
            }

        }

        /// <summary>
        /// Encrypts a given plain text
        /// </summary>
        /// <param name="plainText">Text to be encrypted</param>
        /// <returns>The encrypted text</returns>
        public string encryptText(string plainText)
        {
            MemoryStream memoryStream = null;
            CryptoStream cryptoStream = null;
			string cipherText = String.Empty;
			if (this.encryption)
			{
				try
				{
					//Convert the plain text string to an array of unicode encoded bytes
					byte[] inputArrayBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
					//Create a memory stream in which to encrypt to
					memoryStream = new MemoryStream();
					//Wrap memory stream with crypto stream using the given encryptor.
					cryptoStream = new CryptoStream(memoryStream, this.encryptor, CryptoStreamMode.Write);
					//Write input to the crypto stream (and via that, to the memory stream).
					cryptoStream.Write(inputArrayBytes, 0, inputArrayBytes.Length);
					//Since we used two layers of streams, we need only to flush the final one.
					cryptoStream.FlushFinalBlock();
					//Convert the memory stream to an array of bytes.
					byte[] outputArrayBytes = memoryStream.ToArray();
					//convert the bytes array to base 64 string
					cipherText = Convert.ToBase64String(outputArrayBytes);
					//escape special characters to make it case insensitive;
					cipherText = System.Xml.XmlConvert.EncodeLocalName(cipherText);
				}
				catch (Exception) 
				{}
				finally
				{
					//Terminate the stream
					if (memoryStream != null)
						memoryStream.Close();
					if (cryptoStream != null)
						cryptoStream.Close();
				}
			}
			else 
			{
				cipherText = plainText;
			}

            return cipherText;
        }

        /// <summary>
        /// Decrypts a given cipher text
        /// </summary>
        /// <param name="cipherText">Encrypted text</param>
        /// <returns>The decrypted text</returns>
        public string decryptText(string cipherText)
        {
            MemoryStream memoryStream = null;
            CryptoStream cryptoStream = null;
			string decryptedText = string.Empty;
			if (this.encryption)
			{
				try
				{
					//unescape the text
					cipherText = System.Xml.XmlConvert.DecodeName(cipherText);
					//Convert the base64 string to a byte array
					byte[] inputArrayBytes = System.Convert.FromBase64String(cipherText);
					//Create a memory stream to the passed data bytes
					memoryStream = new MemoryStream(inputArrayBytes);
					//Create a CryptoStream using the memory stream and it the given decrypter
					cryptoStream = new CryptoStream(memoryStream, this.rijndaelAes.CreateDecryptor(this.key, this.IV), CryptoStreamMode.Read);
					//Allocate new space for the decrypted data
					inputArrayBytes = new byte[inputArrayBytes.Length];
					//Read the cryptoStream
					int infoSize = cryptoStream.Read(inputArrayBytes, 0, inputArrayBytes.Length);
					//Convert the bytes to string
					decryptedText = System.Text.Encoding.UTF8.GetString(inputArrayBytes, 0, infoSize);
				}
				catch (Exception)
				{	}
				finally
				{
					//Terminate the stream
					if (memoryStream != null)
						memoryStream.Close();
					if (cryptoStream != null)
						try { cryptoStream.Close(); } catch (CryptographicException) { }
				}
			}
			else 
			{
				decryptedText = cipherText;
			}

            return decryptedText;
        }
        #endregion
	}

}
