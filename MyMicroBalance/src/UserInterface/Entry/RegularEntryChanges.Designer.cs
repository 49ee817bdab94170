namespace MyMicroBalance.UserInterface.Entry {
    partial class RegularEntryChanges {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegularEntryChanges));
            this.lblTextMsg = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnUntilToday = new System.Windows.Forms.Button();
            this.btnToday = new System.Windows.Forms.Button();
            this.btnFromToday = new System.Windows.Forms.Button();
            this.btnFullChanges = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblTextMsg
            // 
            this.lblTextMsg.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTextMsg.BackColor = System.Drawing.Color.White;
            this.lblTextMsg.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTextMsg.Location = new System.Drawing.Point(60, -1);
            this.lblTextMsg.Name = "lblTextMsg";
            this.lblTextMsg.Size = new System.Drawing.Size(405, 64);
            this.lblTextMsg.TabIndex = 0;
            this.lblTextMsg.Text = "Sie möchten eine Änderung an einem wiederkehrenden Eintrag vornehmen. Für welchen Zeitraum sollen diese Änderungen übernommen werden?";
            this.lblTextMsg.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Location = new System.Drawing.Point(-11, 63);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(480, 2);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            // 
            // btnUntilToday
            // 
            this.btnUntilToday.Image = ((System.Drawing.Image)(resources.GetObject("btnUntilToday.Image")));
            this.btnUntilToday.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnUntilToday.Location = new System.Drawing.Point(5, 120);
            this.btnUntilToday.Name = "btnUntilToday";
            this.btnUntilToday.Size = new System.Drawing.Size(156, 47);
            this.btnUntilToday.TabIndex = 2;
            this.btnUntilToday.Text = "...Vergangenheit bis Heute";
            this.btnUntilToday.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnUntilToday.UseVisualStyleBackColor = true;
            this.btnUntilToday.Click += new System.EventHandler(this.anyButton_Click);
            // 
            // btnToday
            // 
            this.btnToday.Image = ((System.Drawing.Image)(resources.GetObject("btnToday.Image")));
            this.btnToday.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnToday.Location = new System.Drawing.Point(167, 120);
            this.btnToday.Name = "btnToday";
            this.btnToday.Size = new System.Drawing.Size(128, 47);
            this.btnToday.TabIndex = 4;
            this.btnToday.Text = "...nur Heute";
            this.btnToday.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnToday.UseVisualStyleBackColor = true;
            this.btnToday.Click += new System.EventHandler(this.anyButton_Click);
            // 
            // btnFromToday
            // 
            this.btnFromToday.Image = ((System.Drawing.Image)(resources.GetObject("btnFromToday.Image")));
            this.btnFromToday.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnFromToday.Location = new System.Drawing.Point(301, 120);
            this.btnFromToday.Name = "btnFromToday";
            this.btnFromToday.Size = new System.Drawing.Size(156, 47);
            this.btnFromToday.TabIndex = 5;
            this.btnFromToday.Text = "...ab Heute für die Zukunft";
            this.btnFromToday.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnFromToday.UseVisualStyleBackColor = true;
            this.btnFromToday.Click += new System.EventHandler(this.anyButton_Click);
            // 
            // btnFullChanges
            // 
            this.btnFullChanges.Image = ((System.Drawing.Image)(resources.GetObject("btnFullChanges.Image")));
            this.btnFullChanges.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnFullChanges.Location = new System.Drawing.Point(5, 71);
            this.btnFullChanges.Name = "btnFullChanges";
            this.btnFullChanges.Size = new System.Drawing.Size(451, 43);
            this.btnFullChanges.TabIndex = 6;
            this.btnFullChanges.Text = "...für den gesamten Zeitraum dieses Eintrags";
            this.btnFullChanges.UseVisualStyleBackColor = true;
            this.btnFullChanges.Click += new System.EventHandler(this.anyButton_Click);
            // 
            // groupBox4
            // 
            this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox4.Location = new System.Drawing.Point(-10, 173);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(480, 2);
            this.groupBox4.TabIndex = 2;
            this.groupBox4.TabStop = false;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Image = ((System.Drawing.Image)(resources.GetObject("btnCancel.Image")));
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnCancel.Location = new System.Drawing.Point(301, 180);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(156, 26);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "Abbrechen";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.anyButton_Click);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.BackColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(-4, 175);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(474, 38);
            this.label1.TabIndex = 11;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.White;
            this.label2.Image = ((System.Drawing.Image)(resources.GetObject("label2.Image")));
            this.label2.Location = new System.Drawing.Point(-4, -1);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(66, 64);
            this.label2.TabIndex = 12;
            // 
            // RegularEntryChanges
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(464, 211);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.btnFullChanges);
            this.Controls.Add(this.btnFromToday);
            this.Controls.Add(this.btnToday);
            this.Controls.Add(this.btnUntilToday);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.lblTextMsg);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "RegularEntryChanges";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Zeitraum wählen";
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lblTextMsg;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnUntilToday;
        private System.Windows.Forms.Button btnToday;
        private System.Windows.Forms.Button btnFromToday;
        private System.Windows.Forms.Button btnFullChanges;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
    }
}
