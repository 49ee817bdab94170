/*
 * Holds a license's encrypted key text, licensee name and expiry date. It also exposes the fixed
 * key names "name" and "validUntil", which are readable but not settable.
 */
using MyMicroBalance.Function.Error;
using System;

namespace MyMicroBalance.Function.IO.Config
{
    public class LicenseKey
    {
        ExceptionHandler exceptionHandler;
        /// <summary>
        /// These two key names have no setters and are only returned by NameKeyName and
        /// NameKeyValidUntil.
        /// </summary>
        string nameName = "name";
        string validUntiName = "validUntil";
        private string key = String.Empty;
        private string name = String.Empty;
        /// <summary>
        /// With the default of DateTime.MaxValue, a license whose expiry is never set does not run
        /// out.
        /// </summary>
        System.DateTime validUntilDateTime = DateTime.MaxValue;

        public LicenseKey()
        {
            exceptionHandler = ExceptionHandler.getInstance();
        }

        /// <summary>
        /// The string is stored and returned as given; no encryption or decryption happens here.
        /// </summary>
        public string CryptedLicenseKey
        {
            get
            {
                return this.key;
            }
            set
            {
                this.key = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public string NameKeyName
        {
            get
            {
                return this.nameName;
            }
        }

        public System.DateTime ValidUntil
        {
            get
            {
                return this.validUntilDateTime;
            }
            set
            {
                this.validUntilDateTime = value;
            }
        }

        public string NameKeyValidUntil
        {
            get
            {
                return this.validUntiName;
            }
        }

    }
}
