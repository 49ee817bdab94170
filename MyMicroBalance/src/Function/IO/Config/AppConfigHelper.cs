using System.Configuration;

namespace MyMicroBalance.Function.IO.Config
{
    /// <summary>
    /// Reads the appSettings of the program's .exe.config file.
    /// </summary>
    public static class AppConfigHelper
    {
        /// <summary>
        /// Returns the value of the appSettings key, or "" when the key is not set.
        /// </summary>
        public static string getValue(string key)
        {
            return ConfigurationManager.AppSettings[key] ?? string.Empty;
        }
    }
}
