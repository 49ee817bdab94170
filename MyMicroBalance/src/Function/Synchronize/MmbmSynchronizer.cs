/*
 * Starts and stops synchronization of the local data with a server account on a background thread.
 * syncNow and alwaysSync both check the shared SyncStatusManager.SyncInProgress flag and set it.
 * They then trim and pre-check the username, password and license key, store the credentials in
 * Parameter, and run a new SyncController's startSync on a new thread. The thread and controller
 * sit in static fields, which abortSync and isSyncRunning read. When credentials are rejected or
 * an exception is caught, the flag is cleared and the main form's always-sync setting is reset.
 */
namespace MyMicroBalance.Function.Synchronize
{
    using System;
    using System.Threading;
    using System.Windows.Forms;
    using MyMicroBalance.Datamodel;
    using MyMicroBalance.Function.Error;
    using MyMicroBalance.Function.IO.Config;
    using MyMicroBalance.Function.IO.Cryptic;
    using MyMicroBalance.Function.Utility;
    using MyMicroBalance.UserInterface.Forms;
    using MyMicroBalance.UserInterface.Main;
    using SOLVARA.Languages;

    /// <summary>
    /// This Class synchronizes a local MMBM File with a existing MMBM-Accound on the MMBM-Server
    /// </summary>
    public class MmbmSynchronizer
    {
        private ExceptionHandler exceptionHandler;
        private Datamodel datamodel;
        private Parameter parameter;
        private Form1 mainForm;
        /// <summary>
        /// Singleton progress bar handed to every SyncController this class creates.
        /// </summary>
        private SingletonProgressBar sinletonProgressBar;
        /// <summary>
        /// Static, so all instances share one handle; each started sync overwrites it, and
        /// abortSync and isSyncRunning only see the most recent thread.
        /// </summary>
        private static Thread _syncThread;
        /// <summary>
        /// Static like the thread; the thread delegates read this field when they run instead of
        /// capturing a local copy.
        /// </summary>
        private static SyncController syncController;
        /// <summary>
        /// Singleton whose SyncInProgress flag blocks a second start while one is pending.
        /// </summary>
        private SyncStatusManager syncStatusManager;

        public MmbmSynchronizer(Datamodel datamodel, Parameter parameter, Form1 mainForm)
        {
            exceptionHandler = ExceptionHandler.getInstance();
            this.datamodel = datamodel;
            this.parameter = parameter;
            this.mainForm = mainForm;
            this.sinletonProgressBar = SingletonProgressBar.getInstance();
            this.syncStatusManager = SyncStatusManager.getInstance();
        }

        /// <summary>
        /// Syncronizes manually
        /// </summary>
        /// <param name="username">username of the MmbmAccound </param>
        /// <param name="password">password of the MmbmAccound </param>
        public void syncNow(string username, string password, string licensekey, int currentWeltatroVersion)
        {
            try
            {
                // When a sync is already in progress the call returns without a message.
                if(!syncStatusManager.SyncInProgress)
                {
                    // Set before validation, so every failure path below must clear it again.
                    syncStatusManager.SyncInProgress = true;
                    username = username.Trim();
                    password = password.Trim();
                    licensekey = licensekey.Trim();

                    DateTime lastSync = datamodel.getLastUpdateDateTime();

                    // The && chain stops at the first failing check; the license key is only
                    // tested once username and password pass.
                    if (preCheckCredential(username, MmbmCredentialType.Username) &&
                        preCheckCredential(password, MmbmCredentialType.Password) &&
                        preCheckCredential(licensekey, MmbmCredentialType.Licensekey))
                    {
                        // A new controller per run, given this synchronizer as a back-reference.
                        syncController = new SyncController(datamodel, mainForm, sinletonProgressBar, this);

                        parameter.MmbmUsername = username.Trim();
                        parameter.MmbmPassword = password.Trim();

                        // The delegate captures the trimmed locals and reads the static
                        // syncController when the thread executes.
                        ThreadStart tsSynchronize = delegate
                        {
                            // False is passed for the always-sync argument, unlike alwaysSync,
                            // which passes its flag.
                            syncController.startSync(username, password, licensekey, false, currentWeltatroVersion);
                        };

                        _syncThread = new Thread(tsSynchronize);
                        // Start returns at once, so syncNow returns while the sync runs and
                        // SyncInProgress is left true.
                        _syncThread.Start();
                    }
                    else
                    {
                        // An empty username or password gets the empty-credentials message; an
                        // empty license key or a malformed mail address or key gets the
                        // invalid-credentials message.
                        if (username.Equals(string.Empty) || password.Equals(string.Empty))
                        {
                            MessageBox.Show(Dictionary.getWord("emtpymmbmcredentials"), Dictionary.getWord("attention"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else
                        {
                            MessageBox.Show(Dictionary.getWord("invalidmmbmcredentials"), Dictionary.getWord("attention"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }

                        // Clears the always-sync setting on the main form, since no sync was
                        // started.
                        mainForm.resetAlwaysSync();
                        this.syncStatusManager.SyncInProgress = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Cleared first so a later call can start again after an exception.
                syncStatusManager.SyncInProgress = false;

                // If a thread from an earlier run is still alive in always-sync mode, its
                // controller's AlwaysSync is switched off; the thread is not aborted.
                if (_syncThread != null && _syncThread.IsAlive == true)
                {
                    if (syncController != null && syncController.AlwaysSync == true)
                    {
                        syncController.AlwaysSync = false;
                    }
                }

                mainForm.resetAlwaysSync();
                this.exceptionHandler.logException("An error occured when syncNow(): " + ex.ToString());
            }
        }

        /// <summary>
        /// Aborts the sync, even if the thread is sleeping
        /// </summary>
        /// <returns>true if a thread was aborted</returns>
        public bool abortSync()
        {
            // Stays false when there is no thread or it has already finished.
            bool wasAborted = false;

            try
            {
                if (_syncThread != null)
                {
                    if (_syncThread.IsAlive == true)
                    {
                        try
                        {
                            // Thread.Abort raises ThreadAbortException in the sync thread. This
                            // method does not clear SyncInProgress.
                            _syncThread.Abort();
                        }
                        catch (ThreadAbortException)
                        {
                        }

                        wasAborted = true;
                    }
                }
            }
            catch (Exception exp)
            {
                exceptionHandler.logException("An error occured when abortSync(): " + exp.ToString());
            }

            return wasAborted;
        }

        public bool isSyncRunning()
        {
            // True only when the latest thread is alive and its controller reports SyncRunning; a
            // live thread whose controller reports false gives false.
            bool val = false;

            try
            {
                if (_syncThread != null)
                {
                    if (_syncThread.IsAlive == true)
                    {
                        if (syncController != null)
                        {
                            if (syncController.SyncRunning == true)
                            {
                                val = true;
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                exceptionHandler.logException("An error occured when isSyncRunning(): " + exp.ToString());
            }

            return val;
        }

        /// <summary>
        /// Syncronizes until "alwaysSync" is set to false
        /// </summary>
        /// <param name="username">username of the MmbmAccound </param>
        /// <param name="password">password of the MmbmAccound </param>
        /// <param name="alwaysSync">true if this should be always syncronised</param>
        public void alwaysSync(string username, string password, string licensekey, bool alwaysSync, int currentWeltatroVersion)
        {
            try
            {
                // As in syncNow, a call made while a sync is in progress is dropped. Turning
                // always-sync off still clears the setting that the running loop re-reads.
                if (!alwaysSync) parameter.mmbmAlwaysSync = false;
                if(!syncStatusManager.SyncInProgress)
                {
                    syncStatusManager.SyncInProgress = true;
                    username = username.Trim();
                    password = password.Trim();
                    licensekey = licensekey.Trim();

                    // Turning always-sync on validates the credentials and starts a looping run;
                    // turning it off only signals a running loop.
                    if (alwaysSync == true)
                    {
                        if (preCheckCredential(username, MmbmCredentialType.Username) &&
                        preCheckCredential(password, MmbmCredentialType.Password) &&
                        preCheckCredential(licensekey, MmbmCredentialType.Licensekey))
                        {
                            parameter.MmbmUsername = username;
                            parameter.MmbmPassword = password;
                            // The always-sync setting is persisted only after all three
                            // credentials pass.
                            parameter.mmbmAlwaysSync = alwaysSync;

                            syncController = new SyncController(datamodel, mainForm, sinletonProgressBar, this);

                            ThreadStart tscontinuousSync = delegate
                            {
                                // Here alwaysSync is always true, so the controller is started in
                                // continuous mode.
                                syncController.startSync(username, password, licensekey, alwaysSync, currentWeltatroVersion);
                            };

                            _syncThread = new Thread(tscontinuousSync);
                            _syncThread.Start();
                        }
                        else
                        {
                            // Unlike syncNow, an empty credential gets the same
                            // invalid-credentials message as a malformed one.
                            MessageBox.Show(Dictionary.getWord("invalidmmbmcredentials"), Dictionary.getWord("attention"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            mainForm.resetAlwaysSync();
                            this.syncStatusManager.SyncInProgress = false;
                        }
                    }
                    else
                    {
                        // Switches off a live controller's AlwaysSync instead of aborting its
                        // thread.
                        if (_syncThread != null && _syncThread.IsAlive == true)
                        {
                            if (syncController != null && syncController.AlwaysSync == true)
                            {
                                syncController.AlwaysSync = false;
                            }
                        }

                        // No loop runs on this path, so nothing else clears SyncInProgress.
                        mainForm.resetAlwaysSync();
                        this.syncStatusManager.SyncInProgress = false;
                    }
                }

            }
            catch (Exception ex)
            {
                // Same recovery as in syncNow: clear the flag and switch off any live always-sync
                // loop.
                syncStatusManager.SyncInProgress = false;

                if (_syncThread != null && _syncThread.IsAlive == true)
                {
                    if (syncController != null && syncController.AlwaysSync == true)
                    {
                        syncController.AlwaysSync = false;
                    }
                }

                mainForm.resetAlwaysSync();
                this.exceptionHandler.logException("An error occured when alwaysSync(): " + ex.ToString());
            }
        }

        /// <summary>
        /// Returns true only for a non-empty value that also passes its type's check. A username
        /// must parse as a mail address; a password needs only to be non-empty; a license key must
        /// pass LicenseKeyValidator. A null credential throws on Equals, which the outer catch
        /// logs, so it returns false.
        /// </summary>
        private bool preCheckCredential(string credential, MmbmCredentialType credentialType)
        {
            bool isValide = false;

            try
            {
                // empty?
                if (!credential.Equals(string.Empty))
                {
                    isValide = true;
                }
                else
                {
                    isValide = false;
                }

                if (isValide && credentialType == MmbmCredentialType.Username)
                {
                    // valid mail?
                    System.Net.Mail.MailAddress addr = null;

                    try
                    {
                        addr = new System.Net.Mail.MailAddress(credential);
                        isValide = true;
                    }
                    catch (Exception)
                    {
                        isValide = false;
                    }
                }

                if (isValide && credentialType == MmbmCredentialType.Licensekey)
                {
                    LicenseKeyValidator licenseKeyValidator = new LicenseKeyValidator();
                    // Trim again here so the key is checked without surrounding whitespace even
                    // when the caller did not trim.
                    if (licenseKeyValidator.isValidKey(credential.Trim()))
                    {
                        isValide = true;
                    }
                    else
                    {
                        isValide = false;
                    }
                }


            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when checkCredentials(): " + ex.ToString());
            }

            return isValide;
        }


    }

}
