using MyMicroBalance.Function.Error;
using Newtonsoft.Json;
using System;
using System.Text;

namespace MyMicroBalance.Function.Crypto
{
    /// <summary>
    /// A simple security token with an id and a validity time
    /// </summary>
    public class SecurityToken
    {
        /// <summary>
        /// The id of the security token
        /// </summary>
        public String TokenId { get; set; }
        /// <summary>
        /// The time the security token is valid for
        /// </summary>
        public DateTime ValidUntil { get; set; }


        /// <summary>
        /// The default constructor of the security token
        /// </summary>
        public SecurityToken() { 
            
        }


        /// <summary>
        /// The default constructor to directly set the id of the token and its validity
        /// </summary>
        /// <param name="tokenId">the id value of the security token</param>
        /// <param name="daysValid">the time the token is valid for.</param>
        public SecurityToken(String tokenId, int daysValid)
        {
            TokenId = tokenId;
            // Expiry is stored in UTC. A negative daysValid gives a time already in the past.
            ValidUntil = DateTime.UtcNow.AddDays(daysValid);
        }

        /// <summary>
        /// method to directly decrypt the security token
        /// </summary>
        /// <param name="encryptedToken"></param>
        /// <returns></returns>
        public static SecurityToken DecryptSecurityToken(String encryptedToken) { 
            // Has to derive the key through GetKey exactly as generateSecurityToken does, or the
            // JSON cannot be read back.
            Crypto crypto = new Crypto();
            crypto.CreateKey(GetKey());
            String token = crypto.decryptText(encryptedToken);
            return JsonConvert.DeserializeObject<SecurityToken>(token);
        }


        /// <summary>
        /// The method to encrypt the security token
        /// </summary>
        /// <returns></returns>
        public String generateSecurityToken()
        {

            ExceptionHandler ex = ExceptionHandler.getInstance();
            String crypted = "";

            try
            {
                // Nulls are left out, so a token with no TokenId serializes as just ValidUntil.
                JsonSerializerSettings jsonSettings = new JsonSerializerSettings()
                {
                    NullValueHandling = NullValueHandling.Ignore,
                };
                String json = JsonConvert.SerializeObject(this, Formatting.None, jsonSettings);
                Crypto c = new Crypto();
                c.CreateKey(GetKey());
                crypted = c.encryptText(json);

            }
            catch (Exception e)
            {
                // On any failure the error is logged and an empty string is returned instead of
                // throwing.
                ex.logException($"Error in generateSecurityToken(): {e}");
            }
            return crypted;
        }

        private static String GetKey()
        {
            // The literal is reversed, Base64-decoded and read as UTF-8. Changing it makes every
            // token issued earlier unreadable.
            char[] charsReversed = "00YEKREDLOHECALP".ToCharArray();
            Array.Reverse(charsReversed);
            String reversedBase64 = new string(charsReversed);
            return Encoding.UTF8.GetString(Convert.FromBase64String(reversedBase64));
        }
    }
}
