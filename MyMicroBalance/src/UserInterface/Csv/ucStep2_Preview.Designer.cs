using System.Drawing;
using System.Windows.Forms;

namespace MyMicroBalance.UserInterface.Csv
{
    partial class ucStep2_Preview
    {
        private System.ComponentModel.IContainer components = null;
        private Label lblHeaderTitle;
        private Label lblDelimiter;
        private ComboBox cbxDelimiter;
        private TextBox txtCustomDelimiter;
        private CheckBox cbxHeader;
        private CheckBox cbxQuotes;
        private DataGridView dgvPreview;
        private Label lblStep2Info;
        private TextBox txtCustomSecDelimiter;
        private ComboBox cbxSecDelimiter;
        private Label lblSecDelimiter;
        private Label lblSecColumn;
        private Button btnSecColumn;
        private ContextMenuStrip ctxSecColumns;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucStep2_Preview));
            this.lblHeaderTitle = new Label();
            this.lblDelimiter = new Label();
            this.cbxDelimiter = new ComboBox();
            this.txtCustomDelimiter = new TextBox();
            this.cbxHeader = new CheckBox();
            this.cbxQuotes = new CheckBox();
            this.dgvPreview = new DataGridView();
            this.lblStep2Info = new Label();
            this.txtCustomSecDelimiter = new TextBox();
            this.cbxSecDelimiter = new ComboBox();
            this.lblSecDelimiter = new Label();
            this.lblSecColumn = new Label();
            this.btnSecColumn = new Button();
            this.ctxSecColumns = new ContextMenuStrip(this.components);

            ((System.ComponentModel.ISupportInitialize)(this.dgvPreview)).BeginInit();
            this.SuspendLayout();

            // lblHeaderTitle
            this.lblHeaderTitle.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
            this.lblHeaderTitle.Location = new Point(3, 0);
            this.lblHeaderTitle.Name = "lblHeaderTitle";
            this.lblHeaderTitle.Size = new Size(400, 30);
            this.lblHeaderTitle.TabIndex = 0;
            this.lblHeaderTitle.Text = "Schritt 2";

            // lblDelimiter
            this.lblDelimiter.Location = new Point(4, 106);
            this.lblDelimiter.Name = "lblDelimiter";
            this.lblDelimiter.Size = new Size(138, 20);
            this.lblDelimiter.TabIndex = 1;
            this.lblDelimiter.Text = "Trennzeichen:";
            this.lblDelimiter.TextAlign = ContentAlignment.MiddleLeft;

            // cbxDelimiter
            this.cbxDelimiter.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxDelimiter.Location = new Point(148, 106);
            this.cbxDelimiter.Name = "cbxDelimiter";
            this.cbxDelimiter.Size = new Size(165, 21);
            this.cbxDelimiter.TabIndex = 2;

            // txtCustomDelimiter
            this.txtCustomDelimiter.Enabled = false;
            this.txtCustomDelimiter.Location = new Point(319, 106);
            this.txtCustomDelimiter.Name = "txtCustomDelimiter";
            this.txtCustomDelimiter.Size = new Size(40, 20);
            this.txtCustomDelimiter.TabIndex = 3;

            // cbxHeader
            this.cbxHeader.Location = new Point(3, 169);
            this.cbxHeader.Name = "cbxHeader";
            this.cbxHeader.Size = new Size(250, 24);
            this.cbxHeader.TabIndex = 4;
            this.cbxHeader.Text = "Spaltenköpfe vorhanden";

            // cbxQuotes
            this.cbxQuotes.Location = new Point(259, 169);
            this.cbxQuotes.Name = "cbxQuotes";
            this.cbxQuotes.Size = new Size(250, 24);
            this.cbxQuotes.TabIndex = 5;
            this.cbxQuotes.Text = "In Anführungszeichen";

            // dgvPreview
            this.dgvPreview.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) 
                        | AnchorStyles.Left) 
                        | AnchorStyles.Right));
            this.dgvPreview.Location = new Point(3, 199);
            this.dgvPreview.Name = "dgvPreview";
            this.dgvPreview.ReadOnly = true;
            this.dgvPreview.Size = new Size(594, 198);
            this.dgvPreview.TabIndex = 6;

            // lblStep2Info
            this.lblStep2Info.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.lblStep2Info.Location = new Point(4, 50);
            this.lblStep2Info.Name = "lblStep2Info";
            this.lblStep2Info.Size = new Size(587, 53);
            this.lblStep2Info.TabIndex = 7;
            this.lblStep2Info.Text = resources.GetString("lblStep2Info.Text");

            // txtCustomSecDelimiter
            this.txtCustomSecDelimiter.Enabled = false;
            this.txtCustomSecDelimiter.Location = new Point(319, 136);
            this.txtCustomSecDelimiter.Name = "txtCustomSecDelimiter";
            this.txtCustomSecDelimiter.Size = new Size(40, 20);
            this.txtCustomSecDelimiter.TabIndex = 10;

            // cbxSecDelimiter
            this.cbxSecDelimiter.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxSecDelimiter.Location = new Point(148, 136);
            this.cbxSecDelimiter.Name = "cbxSecDelimiter";
            this.cbxSecDelimiter.Size = new Size(165, 21);
            this.cbxSecDelimiter.TabIndex = 9;

            // lblSecDelimiter
            this.lblSecDelimiter.Location = new Point(4, 136);
            this.lblSecDelimiter.Name = "lblSecDelimiter";
            this.lblSecDelimiter.Size = new Size(138, 20);
            this.lblSecDelimiter.TabIndex = 8;
            this.lblSecDelimiter.Text = "2. Trennzeichen (optional):";
            this.lblSecDelimiter.TextAlign = ContentAlignment.MiddleLeft;

            // lblSecColumn
            this.lblSecColumn.Location = new Point(370, 136);
            this.lblSecColumn.Name = "lblSecColumn";
            this.lblSecColumn.Size = new Size(90, 20);
            this.lblSecColumn.TabIndex = 11;
            this.lblSecColumn.Text = "Anwenden auf:";
            this.lblSecColumn.TextAlign = ContentAlignment.MiddleLeft;

            // btnSecColumn
            this.btnSecColumn.Location = new Point(465, 135);
            this.btnSecColumn.Name = "btnSecColumn";
            this.btnSecColumn.Size = new Size(120, 23);
            this.btnSecColumn.TabIndex = 12;
            this.btnSecColumn.Enabled = false;
            this.btnSecColumn.UseVisualStyleBackColor = true;
            this.btnSecColumn.Text = "Alle Spalten";

            // ctxSecColumns
            this.ctxSecColumns.Name = "ctxSecColumns";
            this.ctxSecColumns.Size = new Size(61, 4);

            // ucStep2_Preview
            this.Controls.Add(this.btnSecColumn);
            this.Controls.Add(this.lblSecColumn);
            this.Controls.Add(this.txtCustomSecDelimiter);
            this.Controls.Add(this.cbxSecDelimiter);
            this.Controls.Add(this.lblSecDelimiter);
            this.Controls.Add(this.lblStep2Info);
            this.Controls.Add(this.dgvPreview);
            this.Controls.Add(this.cbxQuotes);
            this.Controls.Add(this.cbxHeader);
            this.Controls.Add(this.txtCustomDelimiter);
            this.Controls.Add(this.cbxDelimiter);
            this.Controls.Add(this.lblDelimiter);
            this.Controls.Add(this.lblHeaderTitle);
            this.Name = "ucStep2_Preview";
            this.Size = new Size(600, 400);

            ((System.ComponentModel.ISupportInitialize)(this.dgvPreview)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
