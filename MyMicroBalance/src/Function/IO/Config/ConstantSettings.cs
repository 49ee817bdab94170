using MyMicroBalance.Log;
using System;

namespace MyMicroBalance.Function.IO.Config
{
    /// <summary>
    /// Fixed settings of the program, the same for every user.
    /// </summary>
    public static class ConstantSettings
    {
        /// <summary>
        /// Switches the WeltatroLogManager on.
        /// </summary>
        public static bool logging = true;

        /// <summary>
        /// Tag written before every log message.
        /// </summary>
        public static WeltatroLogApplications loggingApplication = WeltatroLogApplications.DEKSTOP;

        public const string ProductName = "MyMicroBalance";

        /// <summary>
        /// Update and sync time of objects that were never synchronised.
        /// </summary>
        public static readonly DateTime NonSyncStandardDateTime = new DateTime(1900, 1, 1);
    }
}
