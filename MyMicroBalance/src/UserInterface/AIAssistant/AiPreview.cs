/*
 * Shows the user what will be sent to the AI and makes them accept a privacy notice first. The
 * constructor builds the controls, applies colours and translated texts, then fills a read-only
 * preview from the chat dialog's JSON. It then loads a rich-text privacy notice from the
 * application folder. Sending is allowed only when the notice loaded and the consent box is
 * ticked; the form then closes with DialogResult.OK for the caller to act on. The consent and
 * "don't show again" checkboxes write their state straight into the main form's parameter object.
 */
using Infragistics.Win.Misc;
using MyMicroBalance.Function.AiAgent;
using MyMicroBalance.Function.Error;
using MyMicroBalance.UserInterface.Main;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using SOLVARA.Languages;



namespace MyMicroBalance.UserInterface.AIAssistant
{
  /// <summary>
  /// This class shows a preview of the data sent to the AI and the privacy notice that has to be accepted before sending.
  /// </summary>
  public class AiPreview : MyMicroBalanceForm
  {
    /// <summary>
    /// Source of the style colours and of objParameter, where consent settings are stored.
    /// </summary>
    private Main.Form1 mainForm;
    private ExceptionHandler exceptionHandler;
    private UiDesigner uiDesigner;
    /// <summary>
    /// Set only when the privacy file loaded; the send click and consent click both check it.
    /// </summary>
    private bool privacyDocumentLoaded;

    private System.ComponentModel.IContainer components;

    
    #region Constructor


    /// <summary>
    /// Constructor
    /// </summary>
    public AiPreview(Main.Form1 mainForm, AiAgentChatDialog aiAgentChatDialog)
    {
      exceptionHandler = ExceptionHandler.getInstance();

      this.mainForm = mainForm;
      this.uiDesigner = new UiDesigner();
      // The controls are created here, so this must run before any step below that touches them.
      InitializeComponent();
      updateUi();
      setLanguageToControls();
      // Keeps any selection visible when focus leaves, and keeps the read-only preview out of the
      // tab order.
      this.txtbxAiDataPreview.HideSelection = false;
      this.txtbxAiDataPreview.TabStop = false;
      this.cbxAcceptGdpr.CheckedChanged += CbxAcceptGdpr_CheckedChanged;
      this.btnSendMessage.Click += BtnSendMessage_Click;

      // The preview is built before the privacy text. Both run after the handlers are attached, so
      // resetting the consent box raises CheckedChanged and keeps the send button in step.
      showAiAgentChatDialog(aiAgentChatDialog);
      setPrivacyText();
    }


    #endregion


    #region Private methods


    /// <summary>
    /// Updates UI.
    /// </summary>
    private void updateUi()
    {
      // Both colour arrays are indexed by the main form's current style number.
      Color btnColor = mainForm.styleColors.btnColor1[mainForm.styleNumber];
      Color btnColorFont = mainForm.styleColors.btnForeColor[mainForm.styleNumber];

      uiDesigner.flatOpacityButton(btnSendMessage, true, btnColor, btnColorFont);
      uiDesigner.flatOpacityButton(btnCancle, true, btnColor, btnColorFont);
    }


    /// <summary>
    /// Sets the language for controls (words in the current language).
    /// </summary>
    public override void setLanguageToControls()
    {
      try
      {
        this.Text = Dictionary.getWord("ai_windowtitle");
        this.lblHeader.Text = Dictionary.getWord("ai_header");
        this.lblSubheader1.Text = Dictionary.getWord("ai_subheader1");
        this.lblSubheader2.Text = Dictionary.getWord("ai_subheader2");
        this.btnSendMessage.Text = Dictionary.getWord("ai_send");
        this.btnCancle.Text = Dictionary.getWord("ai_cancel");
        this.cbxDontShowDialog.Text = Dictionary.getWord("ai_dontshow");
        this.cbxAcceptGdpr.Text = Dictionary.getWord("ai_acceptgdpr");
      }
      catch (Exception exc)
      {
        // The null-conditional avoids a second failure if no handler exists. Labels keep their
        // designer texts when translation fails.
        exceptionHandler?.logException("An error occured in setLanguageToControls(): " + exc.ToString());
      }
    }


    /// <summary>
    /// Loads the AI privacy notice into the read-only RichTextBox.
    /// </summary>
    private void setPrivacyText()
    {
      // Starts locked: no consent and no sending until the file has actually loaded.
      privacyDocumentLoaded = false;
      cbxAcceptGdpr.Checked = false;
      cbxAcceptGdpr.Enabled = false;
      btnSendMessage.Enabled = false;
      bool isGerman = Dictionary.getLoadedLanguage().isLanguage("de");
      // A German UI gets the German file, and every other language gets the English one.
      string resourceName = isGerman ? "BraviBexAiPrivacyDE.rtf" : "BraviBexAiPrivacyEN.rtf";

      try
      {
        // The file is read from the application's base directory, not from embedded resources.
        string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, resourceName);
        richTextBoxPrivacy.LoadFile(path, RichTextBoxStreamType.RichText);
        // Puts the caret at the start so the notice is shown from its top.
        richTextBoxPrivacy.Select(0, 0);
        privacyDocumentLoaded = true;
        // Reached only after a successful load. On failure the checkbox stays disabled, so consent
        // and sending stay blocked.
        cbxAcceptGdpr.Enabled = true;
      }
      catch (Exception exc)
      {
        richTextBoxPrivacy.Clear();
        // The fallback text names the missing file so the user can report it.
        richTextBoxPrivacy.Text = (isGerman 
          ? "Die KI-Datenschutzhinweise konnten nicht geladen werden.\r\n\r\nBitte installieren Sie BraviBex erneut oder wenden Sie sich an info@support.example.\r\n\r\nDatei: " 
          : "The AI privacy notice could not be loaded.\r\n\r\nPlease reinstall BraviBex or contact info@support.example.\r\n\r\nFile: ") + resourceName;
        exceptionHandler.logException("Error in setPrivacyText(): " + exc);
      }
    }


    /// <summary>
    /// Shows the AI agent chat dialog to be sent. It is the AI data preview.
    /// </summary>
    private void showAiAgentChatDialog(AiAgentChatDialog aiAgentChatDialog)
    {
      try
      {
        // The dialog is turned into JSON and reparsed so the preview shows exactly what the JSON
        // form holds.
        string json = aiAgentChatDialog.ToJson();
        Newtonsoft.Json.Linq.JObject dialog = Newtonsoft.Json.Linq.JObject.Parse(json);

        // If "Messages" is missing or is not an array, the raw JSON is shown instead.
        Newtonsoft.Json.Linq.JArray messages = dialog["Messages"] as Newtonsoft.Json.Linq.JArray;
        System.Text.StringBuilder previewBuilder = new System.Text.StringBuilder();
		  		string previewText;

        if (messages != null)
        {
          foreach (Newtonsoft.Json.Linq.JToken message in messages)
          {
            string role = message["Role"]?.ToString();
            string content = message["Content"]?.ToString();

            if (!string.IsNullOrEmpty(role))
            {
              string roleText;
              // Known roles get translated labels; any other role is shown as written.
              if (role == "user") roleText = Dictionary.getWord("ai_role_user");
              else if (role == "assistant") roleText = Dictionary.getWord("ai_role_assistant");
              else roleText = role;
              previewBuilder.AppendLine(roleText + ":");
              previewBuilder.AppendLine();
            }

            if (!string.IsNullOrEmpty(content))
            {
              // Blank lines are dropped and each line is trimmed. For example, "Hi\r\n\r\n  there"
              // gives "Hi" and "there". A line of only spaces survives the split and is appended
              // as an empty line.
              string[] lines = content.Split(new char[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
              foreach (string line in lines)
              {
                previewBuilder.AppendLine(line.Trim());
              }
              // Each message with content ends with a separator rule and a blank line.
              previewBuilder.AppendLine("__________________________________________________________________");
              previewBuilder.AppendLine();
            }
          }
        }
        else
        {
          previewBuilder.AppendLine(json);
        }

        // TrimEnd removes the blank line left after the last separator.
        previewText = previewBuilder.ToString().TrimEnd();
        this.txtbxAiDataPreview.Text = previewText;
        this.txtbxAiDataPreview.SelectionStart = 0;
        this.txtbxAiDataPreview.SelectionLength = 0;
      }
      catch(Exception exc)
      {
        exceptionHandler.logException("Error in showAiAgentChatDialog(): " + exc);

        // ToJson is called again here, so if it was the call that failed, this catch throws as
        // well.
        this.txtbxAiDataPreview.Text = aiAgentChatDialog.ToJson();
        this.txtbxAiDataPreview.SelectionStart = 0;
        this.txtbxAiDataPreview.SelectionLength = 0;
      }
    }


    /// <summary>
    /// Handles the click interaction for sending chat messages to the AI API while validating user consent and logging any errors that occur during processing.
    /// </summary>
    /// <param name="sender">The object that triggered the event, typically the button control that was clicked.</param>
    /// <param name="e">An object containing information about the event that occurred.</param>
    private void BtnSendMessage_Click(object sender, EventArgs e)
    {
      try
      {
        // The button is disabled in this state anyway. The guards also cover a click reaching the
        // handler by other means, such as the form's AcceptButton.
        if (!privacyDocumentLoaded)
        {
          return;
        }

        if (!cbxAcceptGdpr.Checked)
        {
          MessageBox.Show(Dictionary.getWord("ai_gdpr_warning_text"), Dictionary.getWord("ai_gdpr_warning_title"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          return;
        }

        // The form only closes here; sending the message is left to whoever opened the dialog.
        this.DialogResult = DialogResult.OK;
        this.Close();
      }
      catch (Exception exc)
      {
        exceptionHandler.logException("Error in BtnSendMessage_Click(): " + exc);
      }
    }


    /// <summary>
    /// Enables or disables the send button based on the current state of the privacy document and GDPR consent checkbox.
    /// </summary>
    /// <param name="sender">The object that triggered the event.</param>
    /// <param name="e">Event data associated with the GDPR consent checkbox state change.</param>
    private void CbxAcceptGdpr_CheckedChanged(object sender, EventArgs e)
    {
      // Runs on every change to the checkbox, including the reset in setPrivacyText, so the button
      // state always matches.
      btnSendMessage.Enabled = privacyDocumentLoaded && cbxAcceptGdpr.Checked;
    }


    #endregion


    #region Events


    /// <summary>
    /// Records consent when the box is ticked. Unticking clears only the version string and leaves
    /// the earlier timestamp in place.
    /// </summary>
    private void cbxAcceptGdpr_Click(object sender, EventArgs e)
    {
      if (!privacyDocumentLoaded)
      {
        return;
      }

      if (cbxAcceptGdpr.Checked)
      {
        // The timestamp is stored in UTC.
        mainForm.objParameter.AiAssistantGdprConsentDateTime = DateTime.UtcNow;
        mainForm.objParameter.AiAssistantGdprConsentVersion = "October 2026";
      }
      else
      {
        mainForm.objParameter.AiAssistantGdprConsentVersion = "";
      }
    }


    /// <summary>
    /// Handles the click event of the 'cbxDontShowDialog' checkbox.
    /// </summary>
    private void cbxDontShowDialog_Click(object sender, EventArgs e)
    {
      // Mirrors the checkbox state into the main form's parameters, with no link to the consent
      // box.
      if (cbxDontShowDialog.Checked)
      {
        mainForm.objParameter.AiAssistantDontShowGdprDialog = true;
      }
      else
      {
        mainForm.objParameter.AiAssistantDontShowGdprDialog = false;
      }
    }


    #endregion


    #region Windows Form Designer generated code


    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // components is only disposed when disposal comes from Dispose() and the container exists.
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }


    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AiPreview));
      this.lblHeader = new System.Windows.Forms.Label();
      this.lblSubheader1 = new System.Windows.Forms.Label();
      this.txtbxAiDataPreview = new System.Windows.Forms.TextBox();
      this.lblSubheader2 = new System.Windows.Forms.Label();
      this.btnSendMessage = new System.Windows.Forms.Button();
      this.btnCancle = new System.Windows.Forms.Button();
      this.cbxDontShowDialog = new System.Windows.Forms.CheckBox();
      this.cbxAcceptGdpr = new System.Windows.Forms.CheckBox();
      this.richTextBoxPrivacy = new System.Windows.Forms.RichTextBox();
      this.SuspendLayout();
      // 
      // lblHeader
      // 
      this.lblHeader.AutoSize = true;
      this.lblHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblHeader.Location = new System.Drawing.Point(13, 13);
      this.lblHeader.Name = "lblHeader";
      this.lblHeader.Size = new System.Drawing.Size(242, 13);
      this.lblHeader.TabIndex = 0;
      this.lblHeader.Text = "Datenvorschau und Datenschutzhinweise";
      // 
      // lblSubheader1
      // 
      this.lblSubheader1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
      this.lblSubheader1.Location = new System.Drawing.Point(12, 36);
      this.lblSubheader1.Name = "lblSubheader1";
      this.lblSubheader1.Size = new System.Drawing.Size(776, 44);
      this.lblSubheader1.TabIndex = 1;
      this.lblSubheader1.Text = resources.GetString("lblSubheader1.Text");
      // 
      // txtbxAiDataPreview
      // 
      this.txtbxAiDataPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtbxAiDataPreview.BackColor = System.Drawing.SystemColors.Window;
      this.txtbxAiDataPreview.Location = new System.Drawing.Point(12, 83);
      this.txtbxAiDataPreview.Multiline = true;
      this.txtbxAiDataPreview.Name = "txtbxAiDataPreview";
      this.txtbxAiDataPreview.ReadOnly = true;
      this.txtbxAiDataPreview.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
      this.txtbxAiDataPreview.Size = new System.Drawing.Size(776, 123);
      this.txtbxAiDataPreview.TabIndex = 2;
      // 
      // lblSubheader2
      // 
      this.lblSubheader2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lblSubheader2.Location = new System.Drawing.Point(12, 231);
      this.lblSubheader2.Name = "lblSubheader2";
      this.lblSubheader2.Size = new System.Drawing.Size(775, 42);
      this.lblSubheader2.TabIndex = 3;
      this.lblSubheader2.Text = resources.GetString("lblSubheader2.Text");
      // 
      // btnSendMessage
      // 
      this.btnSendMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.btnSendMessage.Image = ((System.Drawing.Image)(resources.GetObject("btnSendMessage.Image")));
      this.btnSendMessage.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.btnSendMessage.Location = new System.Drawing.Point(12, 439);
      this.btnSendMessage.Name = "btnSendMessage";
      this.btnSendMessage.Size = new System.Drawing.Size(450, 44);
      this.btnSendMessage.TabIndex = 5;
      this.btnSendMessage.Text = "Nachricht absenden";
      this.btnSendMessage.UseVisualStyleBackColor = true;
      // 
      // btnCancle
      // 
      this.btnCancle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCancle.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancle.Image = ((System.Drawing.Image)(resources.GetObject("btnCancle.Image")));
      this.btnCancle.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.btnCancle.Location = new System.Drawing.Point(468, 439);
      this.btnCancle.Name = "btnCancle";
      this.btnCancle.Size = new System.Drawing.Size(320, 44);
      this.btnCancle.TabIndex = 6;
      this.btnCancle.Text = "Abbrechen";
      this.btnCancle.UseVisualStyleBackColor = true;
      // 
      // cbxDontShowDialog
      // 
      this.cbxDontShowDialog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.cbxDontShowDialog.AutoSize = true;
      this.cbxDontShowDialog.Location = new System.Drawing.Point(348, 416);
      this.cbxDontShowDialog.Name = "cbxDontShowDialog";
      this.cbxDontShowDialog.Size = new System.Drawing.Size(440, 17);
      this.cbxDontShowDialog.TabIndex = 7;
      this.cbxDontShowDialog.Text = "Dieses Fenster zukünftig nicht mehr anzeigen und Nachrichten direkt an die KI sen" +
    "den. ";
      this.cbxDontShowDialog.UseVisualStyleBackColor = true;
      this.cbxDontShowDialog.Click += new System.EventHandler(this.cbxDontShowDialog_Click);
      //
      // cbxAcceptGdpr
      //
      this.cbxAcceptGdpr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.cbxAcceptGdpr.AutoSize = true;
      this.cbxAcceptGdpr.Location = new System.Drawing.Point(12, 416);
      this.cbxAcceptGdpr.Name = "cbxAcceptGdpr";
      this.cbxAcceptGdpr.Size = new System.Drawing.Size(248, 17);
      this.cbxAcceptGdpr.TabIndex = 8;
      this.cbxAcceptGdpr.Text = "Ich stimme den Datenschutzbestimmungen zu. ";
      this.cbxAcceptGdpr.UseVisualStyleBackColor = true;
      this.cbxAcceptGdpr.Click += new System.EventHandler(this.cbxAcceptGdpr_Click);
      //
      // richTextBoxPrivacy
      //
      this.richTextBoxPrivacy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.richTextBoxPrivacy.Location = new System.Drawing.Point(12, 272);
      this.richTextBoxPrivacy.Name = "richTextBoxPrivacy";
      this.richTextBoxPrivacy.ReadOnly = true;
      this.richTextBoxPrivacy.BackColor = System.Drawing.Color.White;
      this.richTextBoxPrivacy.ForeColor = System.Drawing.Color.Black;
      this.richTextBoxPrivacy.WordWrap = true;
      this.richTextBoxPrivacy.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
      this.richTextBoxPrivacy.Size = new System.Drawing.Size(776, 138);
      this.richTextBoxPrivacy.TabIndex = 9;
      this.richTextBoxPrivacy.Text = "";
      // 
      // AiPreview
      // 
      this.AcceptButton = this.btnSendMessage;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancle;
      this.ClientSize = new System.Drawing.Size(800, 495);
      this.Controls.Add(this.richTextBoxPrivacy);
      this.Controls.Add(this.cbxAcceptGdpr);
      this.Controls.Add(this.cbxDontShowDialog);
      this.Controls.Add(this.btnCancle);
      this.Controls.Add(this.btnSendMessage);
      this.Controls.Add(this.lblSubheader2);
      this.Controls.Add(this.txtbxAiDataPreview);
      this.Controls.Add(this.lblSubheader1);
      this.Controls.Add(this.lblHeader);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "AiPreview";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Datenvorschau und Datenschutzhinweise";
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    /// <summary>
    /// Designer-created controls; all are assigned in InitializeComponent before the constructor
    /// uses them.
    /// </summary>
    private Label lblHeader;
    private Label lblSubheader1;
    private TextBox txtbxAiDataPreview;
    private Label lblSubheader2;
    private Button btnSendMessage;
    private Button btnCancle;
    private CheckBox cbxDontShowDialog;
    private CheckBox cbxAcceptGdpr;
    private RichTextBox richTextBoxPrivacy;


    #endregion
  }
}
