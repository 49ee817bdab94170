using System;
using System.Security.Cryptography;
using System.Text;

namespace MyMicroBalance.Function.IO.Cryptic
{
    /// <summary>
    /// Derives a symmetric key and an initialization vector from a key text.
    /// The same text always gives the same key and IV, so texts encrypted with it compare equal.
    /// </summary>
    public class SymmetricKeyGenerator
    {
        private readonly SymmentricKeyStrength strength;
        private readonly byte[] source;

        public SymmetricKeyGenerator(SymmentricKeyStrength strength, string keySource)
        {
            this.strength = strength;
            this.source = Encoding.UTF8.GetBytes(keySource ?? string.Empty);
        }

        /// <summary>
        /// The key: the SHA-256 hash of the key text, cut to the key strength.
        /// </summary>
        public byte[] generateKey()
        {
            int length = strength == SymmentricKeyStrength.crypt64bit ? 8 : strength == SymmentricKeyStrength.crypt128bit ? 16 : 32;
            byte[] key = new byte[length];
            using (SHA256 sha = SHA256.Create())
            {
                Array.Copy(sha.ComputeHash(source), key, length);
            }
            return key;
        }

        /// <summary>
        /// The 128 bit initialization vector: the MD5 hash of the key text.
        /// </summary>
        public byte[] generateIv()
        {
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                return md5.ComputeHash(source);
            }
        }
    }
}
