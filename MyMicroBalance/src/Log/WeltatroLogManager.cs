/*
 * Writes log messages through NLog from one lazily created shared instance, but only while a
 * configuration flag is on. getInstance builds that instance with double-checked locking. log
 * prefixes the message with the configured application value, gets an NLog logger named after the
 * given class, and maps the level enum onto NLog's levels. Exceptions raised while logging go to
 * an ExceptionHandler instead of reaching the caller.
 */
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using NLog;
using System;

namespace MyMicroBalance.Log
{
    public class WeltatroLogManager
    {
        /// <summary>
        /// Volatile so that a thread reading the field outside the lock sees either null or a fully
        /// constructed instance.
        /// </summary>
        private static volatile WeltatroLogManager _instance;
        private static readonly object _syncRoot = new object();
        private ExceptionHandler exceptionHandler;

        /// <summary>
        /// Static and reassigned on every log call, so it holds the logger for the most recent
        /// className.
        /// </summary>
        private static Logger logger;

        /// <summary>
        /// Default Konstruktor
        /// Erstellt Objekt-Instanzen
        /// </summary>
        public WeltatroLogManager()
        {
            exceptionHandler = new ExceptionHandler();
        }


        /// <summary>
        /// Liefert die Singleton Instanz des WeltatroLogManager-Objektes zurück.
        /// </summary>
        public static WeltatroLogManager getInstance()
        {
            // This first check skips the lock once the instance exists.
            if (_instance == null) //2) Abfrage 
            {
                lock (_syncRoot)
                {
                    // Two threads can both pass the first check, so only the first one to enter
                    // the lock creates the instance.
                    if (_instance == null)
                    {
                        _instance = new WeltatroLogManager(); //3) Instanziierung
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// Log
        /// Schreibt die Log-Nachricht mit dem übergebenen Log-Level über den Logger der Klasse.
        /// </summary>
        /// <param name="weltatroLogLevel">Log-Level</param>
        /// <param name="className">Klassenname</param>
        /// <param name="logMessage">Log-Nachricht</param>
        public void log(WeltatroLogLevels weltatroLogLevel, string className, string logMessage)
        {
            try
            {
                // When the flag is false, nothing is written and no logger is fetched.
                if (ConstantSettings.logging)  // log-Einstellung prüfen
                {
                    // For example, if the setting prints as "X" and the message is "started", the
                    // text written is "X started".
                    logMessage = ConstantSettings.loggingApplication.ToString() + " " + logMessage;
                    logger = LogManager.GetLogger(className);
                    switch (weltatroLogLevel)
                    {
                        case WeltatroLogLevels.Trace:
                            logger.Log(LogLevel.Trace, logMessage);
                            break;
                        case WeltatroLogLevels.Debug:
                            logger.Log(LogLevel.Debug, logMessage);
                            break;
                        case WeltatroLogLevels.Info:
                            logger.Log(LogLevel.Info, logMessage);
                            break;
                        case WeltatroLogLevels.Warn:
                            logger.Log(LogLevel.Warn, logMessage);
                            break;
                        case WeltatroLogLevels.Error:
                            logger.Log(LogLevel.Error, logMessage);
                            break;
                        case WeltatroLogLevels.Fatal:
                            logger.Log(LogLevel.Fatal, logMessage);
                            break;
                        // Any level without its own case, including ones added to WeltatroLogLevels
                        // later, is written as Info.
                        default:
                            logger.Log(LogLevel.Info, logMessage);
                            break;
                    }
                }
            }

            catch (Exception exceptionError)
            {
                // The exception is handled here and not rethrown, so a logging failure never stops
                // the calling code.
                exceptionHandler.logException("An error occured when log(): " + exceptionError.ToString());
            }
        }

    }
}
