/*
 * Draws a colored, optionally rounded panel holding a caption, a previous-year button, the current
 * year and a next-year button. Each button moves CurrentYear by one within the DateTime year range
 * and then raises OnYearChangeEvent, so listeners read the new value from CurrentYear. Setting
 * LabelText lays the children out again from left to right through DoLayout. colorizeControl picks
 * the panel color from a style table and repaints. OnPaint fills the whole client area itself,
 * using corner arcs from GetRoundedPath when the control is rounded.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using SOLVARA.Diagrams;
using SOLVARA.Languages;

using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;

namespace MyMicroBalance.UserInterface.Forms {
    public class YearNavigation : UserControl {
        private ExceptionHandler exceptionHandler;

        // Events
        public event YearChangeEventHandler OnYearChangeEvent;
        /// <summary>
        /// Handlers receive no arguments; they read CurrentYear, PreviousYear or NextYear from this
        /// control.
        /// </summary>
        public delegate void YearChangeEventHandler();

        #region Components
        private System.ComponentModel.IContainer components = null;

        private Label lblCurrentYear;
        private Button btnLastYear;
        private Button btnNextYear;
        private Label lblDescription;
        #endregion

        /// <summary>
        /// The parameterless constructor chooses the rounded shape.
        /// </summary>
        public YearNavigation() : this(true) { }

        /// <summary>
        /// Stays 2008 until a caller sets CurrentYear; the year label keeps its designer text until
        /// then, since only the CurrentYear setter writes to it.
        /// </summary>
        private Int32 currentYear = 2008;
        private Boolean isRounded = true;

        // Style colors
        private Color pillBackgroundColor = Color.Teal;

        public YearNavigation(Boolean rounded) {
            isRounded = rounded;

            this.exceptionHandler = ExceptionHandler.getInstance();

            // Initialize the components that are automatically generated.
            this.InitializeComponent();

            // These flags make OnPaint the only painting path and buffer it, so the background
            // panel is drawn without flicker and redrawn on every resize.
            this.SetStyle(
                ControlStyles.UserPaint |
                ControlStyles.ResizeRedraw |
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.DoubleBuffer,
                true);
        }

        public String LabelText {
            get { return lblDescription.Text; }
            set {
                lblDescription.Text = value;
                DoLayout();
            }
        }

        /// <summary>
        /// Only the LabelText setter calls this, so the designer positions hold until that property
        /// is set. With the designer sizes and a height of 36, the caption lands at (15, 10), the
        /// previous button at x = 15 + 75 + 5 = 95, y = 3, the year label at x = 130, y = (36 - 28)
        /// / 2 + 1 = 5, and the next button at x = 190. The caption auto-sizes, so longer text
        /// pushes the other three to the right.
        /// </summary>
        private void DoLayout() {
            // Keep the label on the very left edge
            Int32 descX = 15;
            Int32 descY = (this.Height - this.lblDescription.Height) / 2;
            lblDescription.Location = new Point(descX, descY);

            Int32 spacing = 5;
            Int32 buttonY = (this.Height - this.btnLastYear.Height) / 2;

            btnLastYear.Location = new Point(lblDescription.Right + spacing, buttonY);
            lblCurrentYear.Location = new Point(btnLastYear.Right, (this.Height - lblCurrentYear.Height) / 2 + 1);
            btnNextYear.Location = new Point(lblCurrentYear.Right, buttonY);
        }

        protected override void OnPaint(PaintEventArgs e) {
            // Clearing to BackColor first keeps old pixels out of the corners that lie outside the
            // rounded path.
            e.Graphics.Clear(this.BackColor);
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            Rectangle rect = new Rectangle(0, 0, this.Width - 1, this.Height - 1);

            using (SolidBrush backgroundBrush = new SolidBrush(pillBackgroundColor))
            using (Pen borderPen = new Pen(ControlPaint.Light(pillBackgroundColor, 0.2f), 1)) {
                if (isRounded) {
                    // Rounded corners for pill-style
                    Int32 radius = 5;
                    using (System.Drawing.Drawing2D.GraphicsPath path = GetRoundedPath(rect, radius)) {
                        e.Graphics.FillPath(backgroundBrush, path);
                        e.Graphics.DrawPath(borderPen, path);
                    }
                } else {
                    // Standard rectangle
                    e.Graphics.FillRectangle(backgroundBrush, rect);
                    e.Graphics.DrawRectangle(borderPen, rect);
                }
            }
        }

        private System.Drawing.Drawing2D.GraphicsPath GetRoundedPath(Rectangle rect, Int32 radius) {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            // diameter holds the radius, and size is the real arc diameter: 10 for the radius of 5
            // used in OnPaint. The four arcs run clockwise from the top-left, each turning 90
            // degrees, and CloseFigure joins the last arc back to the first.
            Single diameter = radius;
            Single size = diameter * 2;

            path.AddArc(rect.X, rect.Y, size, size, 180, 90);
            path.AddArc(rect.Right - size, rect.Y, size, size, 270, 90);
            path.AddArc(rect.Right - size, rect.Bottom - size, size, size, 0, 90);
            path.AddArc(rect.X, rect.Bottom - size, size, size, 90, 90);
            path.CloseFigure();
            return path;
        }

        public void colorizeControl(StyleColors styleColors, Parameter parameter) {
            try {
                Int32 currentStyleNumber = parameter.getStyleNumber();

                // The style number indexes styleColors.btnColor1. An index outside that table
                // throws before any color is changed, and the error is logged.
                Color primaryColor = styleColors.btnColor1[currentStyleNumber];
                pillBackgroundColor = primaryColor;

                // Contrast text
                Color textColor = Color.White;
                lblDescription.ForeColor = textColor;
                lblCurrentYear.ForeColor = textColor;
                btnLastYear.ForeColor = textColor;
                btnNextYear.ForeColor = textColor;

                // Style buttons internally so they don't look like separate boxes
                btnLastYear.BackColor = Color.Transparent;
                btnNextYear.BackColor = Color.Transparent;

                // The new pillBackgroundColor only takes effect in OnPaint, so the control must be
                // invalidated to repaint.
                this.Invalidate();
            } catch (Exception ex) {
                this.exceptionHandler.logException("An error occured when colorizing control: " + ex.ToString());
            }
        }

        #region Methods
        /// <summary>
        /// Gets or sets the currently selected year.
        /// </summary>
        public Int32 CurrentYear {
            get { return currentYear; }
            set {
                this.currentYear = value;
                this.lblCurrentYear.Text = currentYear.ToString();
                // Refresh repaints the label at once instead of waiting for the message loop.
                this.lblCurrentYear.Refresh();
            }
        }

        /// <summary>
        /// Gets the previously selectable year.
        /// </summary>
        public Int32 PreviousYear { get { return currentYear - 1; } }

        /// <summary>
        /// Gets the next selectable year.
        /// </summary>
        public Int32 NextYear { get { return currentYear + 1; } }
        #endregion

        private void btnLastYear_Click(Object sender, EventArgs e) {
            try {
                // The year stops at DateTime.MinValue.Year (1), but the event below is raised even
                // when the year did not change.
                if (this.currentYear > DateTime.MinValue.Year)
                    this.CurrentYear = this.currentYear - 1;

                if (this.OnYearChangeEvent != null)
                    this.OnYearChangeEvent();
            } catch (Exception ex) {
                this.exceptionHandler.logException("An error occured when clicking on prev year: " + ex.ToString());
            }
        }

        private void btnNextYear_Click(Object sender, EventArgs e) {
            try {
                // The year stops at DateTime.MaxValue.Year (9999); the event is again raised
                // either way.
                if (this.currentYear < DateTime.MaxValue.Year)
                    this.CurrentYear = this.currentYear + 1;

                if (this.OnYearChangeEvent != null)
                    this.OnYearChangeEvent();
            } catch (Exception ex) {
                this.exceptionHandler.logException("An error occured when clicking on prev year: " + ex.ToString());
            }
        }

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(Boolean disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.lblCurrentYear = new System.Windows.Forms.Label();
            this.btnLastYear = new System.Windows.Forms.Button();
            this.btnNextYear = new System.Windows.Forms.Button();
            this.lblDescription = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.BackColor = System.Drawing.Color.Transparent;
            this.lblDescription.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.lblDescription.ForeColor = System.Drawing.Color.White;
            this.lblDescription.Location = new System.Drawing.Point(10, 10);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(75, 15);
            this.lblDescription.TabIndex = 3;
            this.lblDescription.Text = "Select year:";
            this.lblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCurrentYear
            // 
            this.lblCurrentYear.BackColor = System.Drawing.Color.Transparent;
            this.lblCurrentYear.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.lblCurrentYear.ForeColor = System.Drawing.Color.White;
            this.lblCurrentYear.Location = new System.Drawing.Point(135, 4);
            this.lblCurrentYear.Name = "lblCurrentYear";
            this.lblCurrentYear.Size = new System.Drawing.Size(60, 28);
            this.lblCurrentYear.TabIndex = 0;
            this.lblCurrentYear.Text = "2025";
            this.lblCurrentYear.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnLastYear
            // 
            this.btnLastYear.BackColor = System.Drawing.Color.Transparent;
            this.btnLastYear.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnLastYear.FlatAppearance.BorderSize = 0;
            this.btnLastYear.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((Int32)(((Byte)(50)))), ((Int32)(((Byte)(255)))), ((Int32)(((Byte)(255)))), ((Int32)(((Byte)(255)))));
            this.btnLastYear.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((Int32)(((Byte)(20)))), ((Int32)(((Byte)(255)))), ((Int32)(((Byte)(255)))), ((Int32)(((Byte)(255)))));
            this.btnLastYear.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLastYear.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            this.btnLastYear.ForeColor = System.Drawing.Color.White;
            this.btnLastYear.Location = new System.Drawing.Point(95, 2);
            this.btnLastYear.Name = "btnLastYear";
            this.btnLastYear.Size = new System.Drawing.Size(35, 30);
            this.btnLastYear.TabIndex = 1;
            this.btnLastYear.Text = "<";
            this.btnLastYear.UseVisualStyleBackColor = false;
            this.btnLastYear.Click += new System.EventHandler(this.btnLastYear_Click);
            // 
            // btnNextYear
            // 
            this.btnNextYear.BackColor = System.Drawing.Color.Transparent;
            this.btnNextYear.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnNextYear.FlatAppearance.BorderSize = 0;
            this.btnNextYear.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((Int32)(((Byte)(50)))), ((Int32)(((Byte)(255)))), ((Int32)(((Byte)(255)))), ((Int32)(((Byte)(255)))));
            this.btnNextYear.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((Int32)(((Byte)(20)))), ((Int32)(((Byte)(255)))), ((Int32)(((Byte)(255)))), ((Int32)(((Byte)(255)))));
            this.btnNextYear.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNextYear.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            this.btnNextYear.ForeColor = System.Drawing.Color.White;
            this.btnNextYear.Location = new System.Drawing.Point(200, 2);
            this.btnNextYear.Name = "btnNextYear";
            this.btnNextYear.Size = new System.Drawing.Size(35, 30);
            this.btnNextYear.TabIndex = 2;
            this.btnNextYear.Text = ">";
            this.btnNextYear.UseVisualStyleBackColor = false;
            this.btnNextYear.Click += new System.EventHandler(this.btnNextYear_Click);
            // 
            // YearNavigation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.btnNextYear);
            this.Controls.Add(this.btnLastYear);
            this.Controls.Add(this.lblCurrentYear);
            this.Name = "YearNavigation";
            this.Size = new System.Drawing.Size(300, 36);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
