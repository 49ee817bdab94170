/*
 * Shows a status caption, a status text and a progress bar in one strip, shared as a single
 * instance. getInstance creates it lazily under a lock, but the constructor also stores itself in
 * _instance, so the most recently constructed instance is the one returned afterwards.
 * setState(text, progress) and reset marshal onto the UI thread with Invoke when needed; the other
 * update methods write to the controls directly and expect to run on the UI thread. Most update
 * methods catch errors and pass them to the shared ExceptionHandler instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

using MyMicroBalance.Function.Error;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Forms {
    public class SingletonProgressBar : UserControl {
        private static readonly object _syncRoot = new Object();
        /// <summary>
        /// volatile makes the reference written under the lock visible to threads that read it in
        /// getInstance without taking the lock.
        /// </summary>
        private static volatile SingletonProgressBar _instance;

        private ExceptionHandler exceptionHandler;
        private UiDesigner uiDesigner;

        #region Components
        private System.ComponentModel.IContainer components = null;
        private ProgressBar progressBar;
        private Label lblStatusText;
        private Label lblStatusName;
        private GroupBox groupBox1;
        #endregion

        public SingletonProgressBar() {
            // Initialize the components that are automatically generated.
            this.InitializeComponent();

            this.exceptionHandler = ExceptionHandler.getInstance();
            this.uiDesigner = new UiDesigner();

            styleUi();

            // Because of this assignment, an instance created with new, for example by a form's
            // designer code, also becomes the one getInstance returns.
            _instance = this;
        }

        #region Methods
        public static SingletonProgressBar getInstance() {
            if (_instance == null) {
                lock (_syncRoot) {
                    // The second check inside the lock keeps two threads that both saw null from
                    // each constructing an instance.
                    if (_instance == null)
                        _instance = new SingletonProgressBar();
                }
            }
            return _instance;
        }

        public delegate void setStateDelegate(String text, Int32 progress);

        public void setState(String text, Int32 progress) {
            try {
                if (this.InvokeRequired) {
                    Object[] o = { text, progress };
                    // Off the UI thread, the same method is re-run through the delegate on the
                    // control's thread with text and progress packed into the argument array;
                    // Invoke blocks until it finishes.
                    this.Invoke(new setStateDelegate(this.setState), o);
                } else {
                    // A value outside 0..100 leaves the bar unchanged, but the text is still
                    // replaced, so a progress of -1 changes only the label.
                    if (progress <= 100 && progress >= 0) {
                        this.progressBar.Value = progress;
                        // Update forces an immediate repaint, so the change shows even while the
                        // UI thread is busy with the work being reported.
                        this.progressBar.Update();
                    }

                    this.lblStatusText.Text = text;
                    this.lblStatusText.Update();
                }
            } catch (Exception e) {
                exceptionHandler.logException("An error occured when setting state: " + e.ToString());
            }
        }

        public void setState(Int32 progress) {
            try {
                if (progress <= 100 && progress >= 0) {
                    this.progressBar.Value = progress;
                    this.progressBar.Update();
                }
            } catch (Exception e) {
                exceptionHandler.logException("An error occured when setting state: " + e.ToString());
            }
        }

        /// <summary>
        /// Blocks the calling thread: the bar steps through 0, 3, ..., 99 (34 steps, 1 ms sleep
        /// each), holds for 500 ms, then shows "OK" and drops back to 0. It never reaches 100
        /// because the loop ends when i becomes 102.
        /// </summary>
        public void animateProgressBar(String text) {
            try {
                this.progressBar.Value = 0;
                this.lblStatusText.Text = text;
                this.lblStatusText.Update();

                for (int i = 0; i < 100; i += 3) {
                    this.progressBar.Value = i;
                    this.progressBar.Update();
                    Thread.Sleep(1);
                }

                Thread.Sleep(500);

                this.lblStatusText.Text = "OK";
                this.lblStatusText.Update();
                this.progressBar.Value = 0;

            } catch (Exception e) {
                exceptionHandler.logException("An error occured when animating the progress bar: " + e.ToString());
            }
        }

        public void setText(String text) {
            this.lblStatusText.Text = text;
            this.lblStatusText.Update();
        }

        public delegate void resetDelegate();

        public void reset() {
            if (this.InvokeRequired) {
                // The argument array is empty because resetDelegate takes no parameters.
                Object[] o = { };
                this.Invoke(new SingletonProgressBar.resetDelegate(this.reset), o);
            } else {
                this.lblStatusText.Text = "OK";
                this.progressBar.Value = 0;
            }
        }

        public void setLanguageToControls() {
            try {
                // The caption is looked up from the language dictionary under the key stateDP,
                // replacing the designer text "Status:".
                this.lblStatusName.Text = Dictionary.getWord("stateDP");
                this.lblStatusText.Text = "OK";
            } catch (Exception e) {
                exceptionHandler.logException("An error occured when setting language to controls: " + e.ToString());
            }
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent() {
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.lblStatusText = new System.Windows.Forms.Label();
            this.lblStatusName = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(284, 0);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(200, 25);
            this.progressBar.TabIndex = 0;
            this.progressBar.UseWaitCursor = true;
            // 
            // lblStatusText
            // 
            this.lblStatusText.BackColor = System.Drawing.Color.Transparent;
            this.lblStatusText.Location = new System.Drawing.Point(66, 9);
            this.lblStatusText.Name = "lblStatusText";
            this.lblStatusText.Size = new System.Drawing.Size(212, 19);
            this.lblStatusText.TabIndex = 1;
            this.lblStatusText.Text = "OK";
            this.lblStatusText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblStatusName
            // 
            this.lblStatusName.BackColor = System.Drawing.Color.Transparent;
            this.lblStatusName.Location = new System.Drawing.Point(6, 9);
            this.lblStatusName.Name = "lblStatusName";
            this.lblStatusName.Size = new System.Drawing.Size(61, 19);
            this.lblStatusName.TabIndex = 0;
            this.lblStatusName.Text = "Status:";
            this.lblStatusName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.lblStatusName);
            this.groupBox1.Controls.Add(this.lblStatusText);
            this.groupBox1.Location = new System.Drawing.Point(3, -5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(278, 31);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            // 
            // SingletonProgressBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.progressBar);
            this.Name = "SingletonProgressBar";
            this.Size = new System.Drawing.Size(484, 26);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Called from the constructor after InitializeComponent, which must run first so that
        /// groupBox1 exists.
        /// </summary>
        private void styleUi() {
            this.uiDesigner.flatOpacityGroupBox(this.groupBox1, Color.WhiteSmoke, Color.Black);
        }
    }
}
