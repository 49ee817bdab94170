/*
 * Connects the main form's start, stop and license actions to the tip rotation. It keeps the
 * controls, version and language needed to build an Advertise worker, and registers each started
 * thread with Form1 through setAdvertisingThread. On stop it interrupts the thread, hides the
 * picture box and widens the header. License checks are delegated to LicenseKeyValidator, and any
 * exception there is reported as an invalid key.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using MyMicroBalance.UserInterface.Main;
using MyMicroBalance.Function.Error;

namespace MyMicroBalance.Function.Advertise
{
    /// <summary>
    /// Owns one background thread that runs Advertise.startAdvertising and shows or hides the
    /// picture box; a new thread is created only when none exists or the previous one has finished.
    /// </summary>
    public class AdvertisingControler
    {
        private ExceptionHandler exceptionHandler = null;

        // Instanzvariablen
        private Advertise advertiser = null;
        private Form1 main = null;
        private System.Windows.Forms.PictureBox mainFormPictureBox = null;
        /// <summary>
        /// Version and language are only read when the first worker is built; later restarts reuse
        /// that worker.
        /// </summary>
        private string currentVersionNumber = null;
        private string currentLanguageId = null;
        private Label firstPartHeaderLabel = null;
        private Label secondPartHeaderLabel = null;
        /// <summary>
        /// The latest worker thread, which is null until the first start.
        /// </summary>
        private Thread advertisingThread = null;

        public AdvertisingControler(Form1 main, PictureBox mainFormPictureBox, 
                             string currentVersionNumber, string currentLanguageId,
                             Label firstPartHeaderLabel, Label secondPartHeaderLabel)
        {
            exceptionHandler = ExceptionHandler.getInstance();
            
            this.main = main;
            this.mainFormPictureBox = mainFormPictureBox;
            this.currentVersionNumber = currentVersionNumber;
            this.currentLanguageId = currentLanguageId;
            this.firstPartHeaderLabel = firstPartHeaderLabel;
            this.secondPartHeaderLabel = secondPartHeaderLabel;
        }

        public void startAdvertising()
        {
            try
            {
                // The box is made visible on every call, even when a thread is already running.
                mainFormPictureBox.Visible = true;

                // Only the first call builds the Advertise worker and hands the thread to the main
                // form; later calls start a new Thread on the same worker once the previous one has finished.
                if (advertisingThread == null)
                {
                    advertiser = new Advertise(main, mainFormPictureBox,
                                           currentVersionNumber, currentLanguageId);
                    advertisingThread = new Thread(advertiser.startAdvertising);

                    advertisingThread.Start();

                    main.setAdvertisingThread(advertisingThread);
                }
                else if (!advertisingThread.IsAlive)
                {
                    // A finished Thread cannot be started again, so a new one is created on the
                    // existing worker.
                    advertisingThread = new Thread(advertiser.startAdvertising);

                    advertisingThread.Start();

                    main.setAdvertisingThread(advertisingThread);
                }

                mainFormPictureBox.Refresh();
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when stoping the advertising: " + e.ToString());
            }
        }

        public void stopAdvertising()
        {
            try
            {
                // Does nothing when no thread was started or the thread has already ended; the
                // picture box then keeps its current visibility.
                if (advertisingThread != null && advertisingThread.IsAlive)
                {
                    // Interrupt only takes effect while the thread is waiting or sleeping, such as
                    // during the pauses between pictures.
                    advertisingThread.Interrupt();

                    mainFormPictureBox.Visible = false;
                    // Widens the second header label into the space of the hidden box: a form
                    // width of 800 and a first label of 300 give 500.
                    secondPartHeaderLabel.Width = main.Width - firstPartHeaderLabel.Width;
                    main.paintAllForms();
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when stoping the advertising: " + e.ToString());
            }
        }

        public bool validatedLicenseKey(string licenseKey)
        {
            // Any exception from the validator is logged and reported as an invalid key.
            bool validLicenseKey = false;

            try
            {
                LicenseKeyValidator licenseKeyValidator = new LicenseKeyValidator();

                if (licenseKeyValidator.isValidKey(licenseKey))
                {
                    validLicenseKey = true;
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when validating the license key: " + 
                                e.ToString());
            }

            return validLicenseKey;
        }
    }
}
