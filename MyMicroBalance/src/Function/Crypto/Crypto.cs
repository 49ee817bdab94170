using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Xml;

namespace MyMicroBalance.Function.Crypto
{
    public class Crypto
    {
        /// <summary>
        /// CreateKey must run before encryptText or decryptText. Both sides need the same key
        /// string to get the same key and vector.
        /// </summary>
        public byte[] symmetricKey = new byte[16];
        public byte[] initVector = new byte[16];

        public Crypto()
        {

        }



        /// <summary>
        /// Text von string in bytes umwandeln.
        /// </summary>
        /// <param name="aText">String, der umgewandelt werden soll.</param>
        /// <returns>Bytes des strings</returns>
        public byte[] TextToByteArray(String aText)
        {
            // Encoding.Default depends on the platform, so text encrypted on one machine only
            // decrypts correctly where the default encoding is the same.
            return Encoding.Default.GetBytes(aText);
        }

        /// <summary>
        /// ByteArray in String umwandeln.
        /// </summary>
        /// <param name="theBytes">Bytearray, das umgewandelt werden soll.</param>
        /// <returns>Der daraus umgewandelte string.</returns>
        public String ByteArrayToTextDecrypt(byte[] theBytes)
        {
            String aText = Encoding.Default.GetString(theBytes);
            char[] chars = aText.ToCharArray();
            int anzahlNullen = 0;
            aText = String.Empty;
            foreach (Char c in chars)
            {
                // A char hashes to 0 only when it is '\0', so the loop stops at the first null
                // character. anzahlNullen ends up as the number of characters before it.
                if (c.GetHashCode().Equals(0))
                {
                    break;
                }
                else
                {
                    anzahlNullen++;
                }
            }
            // Drops the trailing zero bytes left in the decrypt buffer. Example: 20 plaintext
            // bytes encrypt to 32, the buffer holds 32, and the last 12 are zero.
            for (int i = 0; i < anzahlNullen; i++)
            {
                aText += chars[i];
            }
            return aText;
        }

        /// <summary>
        /// ByteArray in String umwandeln.
        /// </summary>
        /// <param name="theBytes">Bytearray, das umgewandelt werden soll.</param>
        /// <returns>Der daraus umgewandelte string.</returns>
        public String ByteArrayToTextEncrypt(byte[] theBytes)
        {
            return Encoding.Default.GetString(theBytes);
        }

        /// <summary>
        /// SHA1-Hashwert erstellen. - Symmetrischen Schlüssel erstellen
        /// </summary>
        /// <param name="s">String, aus dem der symmetrische Schlüssel erzeugt wird.</param>
        public void CreateKey(String s)
        {
            //Byte-Array initialisierung und 1. codieren von 
            byte[] b = new byte[100];
            // The array just allocated is replaced by this result, so the input may be any length.
            b = Encoding.Default.GetBytes(s);

            //2. Hash-Wert erstellen.
            SHA1CryptoServiceProvider sHA1 = new SHA1CryptoServiceProvider();
            sHA1.ComputeHash(b);

            //3. Vereinfachung. Store both symmetric key and initialization vector.
            for (int i = 0; i < 8; i++)
            {
                symmetricKey[i] = sHA1.Hash[i];
                initVector[i] = sHA1.Hash[i + 8];
            }
        }

        /// <summary>
        /// Verschlüsselt string.
        /// </summary>
        /// <param name="text">Zu verschlüsselnder string.</param>
        /// <returns>Verschlüsselter string.</returns>
        public String encryptText(String text)
        {

            byte[] bArray = TextToByteArray(text);

            RijndaelManaged RM = new RijndaelManaged();
            MemoryStream MS = new MemoryStream();
            ICryptoTransform ct = RM.CreateEncryptor(symmetricKey, initVector);
            CryptoStream CS = new CryptoStream(MS, ct, CryptoStreamMode.Write);
            byte[] toEncryptArray = bArray;

            try
            {
                CS.Write(toEncryptArray, 0, toEncryptArray.Length);
                // Writes the padding of the last block. With default PKCS7 padding the output is
                // always a multiple of 16 bytes, e.g. 5 bytes become 16 and 16 become 32.
                CS.FlushFinalBlock();
                bArray = MS.ToArray();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            finally
            {
                MS.Close();
                CS.Close();
            }
            // EncodeLocalName escapes characters that are not valid in an XML name as _xHHHH_.
            // decryptText undoes this with DecodeName.
            return XmlConvert.EncodeLocalName(ByteArrayToTextEncrypt(bArray));
        }

        /// <summary>
        /// Entschlüsselt den ausgewählten string.
        /// </summary>
        /// <param name="text">String, der entschlüsselt werden soll.</param>
        /// <returns>Entschlüsselter und sauber zurückgegebener string.</returns>
        public String decryptText(String text)
        {
            byte[] aByteArray = TextToByteArray(XmlConvert.DecodeName(text));

            RijndaelManaged RM = new RijndaelManaged();
            MemoryStream MS = new MemoryStream(aByteArray);
            ICryptoTransform ct = RM.CreateDecryptor(symmetricKey, initVector);
            CryptoStream CS = new CryptoStream(MS, ct, CryptoStreamMode.Read);
            // The buffer is the size of the ciphertext, which is at least as long as the
            // plaintext, so it leaves zero bytes at the end.
            byte[] byteArray = new byte[MS.Length];

            try
            {
                CS.Read(byteArray, 0, byteArray.Length);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            finally
            {
                MS.Close();
                CS.Close();
            }
            // The trailing zero bytes are cut at the first '\0', so a plaintext that itself
            // contains '\0' comes back shortened.
            return ByteArrayToTextDecrypt(byteArray);
        }
    }
}
