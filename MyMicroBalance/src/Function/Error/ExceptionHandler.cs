using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Log;
using System;
using System.Windows.Forms;

namespace MyMicroBalance.Function.Error
{
    /// <summary>
    /// Logs exceptions through the WeltatroLogManager and shows error messages to the user
    /// (as a message box, on the console or not at all, as Output says).
    /// </summary>
    public class ExceptionHandler
    {
        private static volatile ExceptionHandler _instance;
        private static readonly object _syncRoot = new object();

        /// <summary>
        /// Set while a message is being logged, so a failing log call cannot log itself again.
        /// </summary>
        [ThreadStatic]
        private static bool logging;

        /// <summary>
        /// Where messages for the user are shown.
        /// </summary>
        public ExceptionOutput Output = ExceptionOutput.WinForm;

        /// <summary>
        /// Liefert die Singleton Instanz des ExceptionHandler-Objektes zurück.
        /// </summary>
        public static ExceptionHandler getInstance()
        {
            if (_instance == null)
            {
                lock (_syncRoot)
                {
                    if (_instance == null)
                    {
                        _instance = new ExceptionHandler();
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// Writes the message to the log with level Error.
        /// </summary>
        public void logException(string message)
        {
            if (logging)
            {
                return;
            }
            try
            {
                logging = true;
                WeltatroLogManager.getInstance().log(WeltatroLogLevels.Error, "ExceptionHandler", message);
            }
            catch (Exception)
            {
            }
            finally
            {
                logging = false;
            }
        }

        /// <summary>
        /// Logs the message and shows it to the user.
        /// </summary>
        public void showIndividualException(string message)
        {
            logException(message);
            show(message, MessageBoxButtons.OK);
        }

        /// <summary>
        /// Logs a reading error and asks the user whether to go on.
        /// </summary>
        /// <param name="message">Text shown to the user.</param>
        /// <param name="details">Technical details, only logged.</param>
        /// <returns>True when the user chose to go on (OK).</returns>
        public bool showIOReadingError(string message, string details)
        {
            logException(message + " " + details);
            return show(message, MessageBoxButtons.OKCancel) == DialogResult.OK;
        }

        private DialogResult show(string message, MessageBoxButtons buttons)
        {
            switch (Output)
            {
                case ExceptionOutput.WinForm:
                    return MessageBox.Show(message, ConstantSettings.ProductName, buttons, MessageBoxIcon.Error);
                case ExceptionOutput.Console:
                    Console.Error.WriteLine(message);
                    break;
            }
            return DialogResult.OK;
        }
    }
}
