/*
 * The constructor builds the layout: a read-only chat box and, below it, a message box with a send
 * button. The field chatDialog holds the conversation. btnSend_Click builds a copy with the new
 * user message, lets the preview confirm it, and then makes that copy the current dialog. It also
 * disables the button and calls the service on a thread-pool thread. The result comes back through
 * BeginInvoke to showAnswer, which enables the button again and either removes the user message or
 * adds the answer. Every change ends in showChat, which redraws the whole conversation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using MyMicroBalance.Function.AiAgent;
using MyMicroBalance.Function.Crypto;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.Synchronize;
using MyMicroBalance.MmbmSyncService;
using MyMicroBalance.UserInterface.Main;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.AIAssistant
{
    /// <summary>
    /// Content of the AI assistant tab: the user types a message and sends it, and the answer is
    /// added below the conversation. Each send passes the whole dialog so far to the AI service
    /// (SyncWebserviceWrapper.callAiAssistant), after the preview and consent dialog AiPreview
    /// unless the user chose not to see it again.
    /// </summary>
    public class AiAssistantTabContentControl : UserControl
    {
        /// <summary>
        /// Supplies the style colours, the stored parameters and the owner that AiPreview and
        /// SyncWebserviceWrapper get.
        /// </summary>
        private readonly Form1 mainForm;
        private readonly ExceptionHandler exceptionHandler;
        private readonly UiDesigner uiDesigner = new UiDesigner();
        /// <summary>
        /// Replaced by a copy in btnSend_Click rather than changed in place, so a cancelled preview
        /// leaves the shown conversation untouched; it is only read and changed on the UI thread.
        /// </summary>
        private AiAgentChatDialog chatDialog = new AiAgentChatDialog();
        private readonly TextBox txtbxChat;
        private readonly TextBox txtbxMessage;
        private readonly Button btnSend;

        public AiAssistantTabContentControl(Form1 mainForm)
        {
            this.mainForm = mainForm;
            exceptionHandler = ExceptionHandler.getInstance();
            txtbxChat = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, BackColor = SystemColors.Window };
            txtbxMessage = new TextBox { Multiline = true, Dock = DockStyle.Fill };
            btnSend = new Button { Dock = DockStyle.Right, Width = 140 };
            btnSend.Click += btnSend_Click;
            Panel inputPanel = new Panel { Dock = DockStyle.Bottom, Height = 60 };
            // The fill control is added before the docked one because WinForms docks from the
            // last-added control backward: btnSend takes its right strip first and the message box
            // fills the rest. The chat box and the input panel below follow the same rule.
            inputPanel.Controls.Add(txtbxMessage);
            inputPanel.Controls.Add(btnSend);
            Controls.Add(txtbxChat);
            Controls.Add(inputPanel);
            Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Applies the current language and colour theme.
        /// </summary>
        public void updateUi()
        {
            try
            {
                // Any failure here, such as in the dictionary or the colour arrays, is logged and
                // leaves the control as it was.
                btnSend.Text = Dictionary.getWord("ai_send");
                uiDesigner.flatOpacityButton(btnSend, true, mainForm.styleColors.btnColor1[mainForm.styleNumber], mainForm.styleColors.btnForeColor[mainForm.styleNumber]);
                showChat();
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured in updateUi(): " + e.ToString());
            }
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            try
            {
                // Trimmed so that a message of only blanks or line breaks sends nothing.
                string text = txtbxMessage.Text.Trim();
                if (text.Length == 0)
                {
                    return;
                }

                // The new list copies the conversation, so adding the user message does not touch
                // chatDialog until the user has agreed.
                AiAgentChatDialog dialogToSend = new AiAgentChatDialog { Messages = new List<AiAgentChatMessage>(chatDialog.Messages) };
                dialogToSend.Messages.Add(new AiAgentChatMessage { Role = AiAgentRole.USER, Content = text });

                if (!mainForm.objParameter.AiAssistantDontShowGdprDialog)
                {
                    using (AiPreview aiPreview = new AiPreview(mainForm, dialogToSend))
                    {
                        // Any result other than OK, including closing the dialog, cancels the
                        // send, and the typed text stays in the box.
                        if (aiPreview.ShowDialog(this) != DialogResult.OK)
                        {
                            return;
                        }
                    }
                }

                // The copy becomes the conversation before the call so that the user's message
                // appears at once.
                chatDialog = dialogToSend;
                txtbxMessage.Clear();
                // Stays disabled until showAnswer runs, so only one request is pending; this keeps
                // the user's message last in chatDialog for the rollback in showAnswer.
                btnSend.Enabled = false;
                showChat();

                // These values are read here, on the UI thread, and the worker lambda captures
                // them, so the worker reads no controls or dictionary.
                string dialogJson = dialogToSend.ToJson();
                string licenseKey = mainForm.objParameter.getLicenseKey();
                string userLanguage = Dictionary.getLoadedLanguage().getLanguageId();
                string consentVersion = mainForm.objParameter.AiAssistantGdprConsentVersion;
                DateTime consentTime = mainForm.objParameter.AiAssistantGdprConsentDateTime;

                // The service call runs off the UI thread; the answer is shown back on it.
                ThreadPool.QueueUserWorkItem(state =>
                {
                    try
                    {
                        // Each call gets a token built from a new Guid.
                        string securityToken = new SecurityToken(Guid.NewGuid().ToString(), 1).generateSecurityToken();
                        Result result = new SyncWebserviceWrapper(null, mainForm).callAiAssistant(securityToken, licenseKey, userLanguage, dialogJson, AiAgentType.ExpenseTrackerExpert, consentVersion, consentTime);
                        // BeginInvoke hands the result back to the UI thread, because showAnswer
                        // changes controls and chatDialog.
                        BeginInvoke(new Action(() => showAnswer(result, text)));
                    }
                    catch (Exception exc)
                    {
                        // The window may have been closed meanwhile.
                        exceptionHandler.logException("An error occured when calling the AI assistant: " + exc.ToString());
                    }
                });
            }
            catch (Exception exc)
            {
                // The button is enabled again if something fails before the worker is queued,
                // because no showAnswer will follow.
                btnSend.Enabled = true;
                exceptionHandler.logException("An error occured in btnSend_Click(): " + exc.ToString());
            }
        }

        /// <summary>
        /// The answer is the assistant's text, or the whole dialog as JSON with the answer added.
        /// A failed call takes the user's message back into the input box.
        /// </summary>
        private void showAnswer(Result result, string sentText)
        {
            btnSend.Enabled = true;
            // A null result also counts as a failure.
            if (result == null || !result.success)
            {
                // Removes the user message added in btnSend_Click. A dialog of 3 messages grows to
                // 4 with the send, and this drops it back to 3 and returns the text to the input
                // box.
                chatDialog.Messages.RemoveAt(chatDialog.Messages.Count - 1);
                txtbxMessage.Text = sentText;
                showChat();
                // A null result shows an empty message text.
                MessageBox.Show(result == null ? "" : result.msg, Dictionary.getWord("ai_windowtitle"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The answer text comes from resultobject when that is a string, otherwise from msg,
            // and is "" when both are null.
            string answer = result.resultobject as string ?? result.msg ?? "";
            AiAgentChatDialog answeredDialog = null;
            // Only text that starts with "{" after leading blanks is tried as a dialog, and a
            // parse error falls back to plain text.
            if (answer.TrimStart().StartsWith("{"))
            {
                try
                {
                    answeredDialog = AiAgentChatDialog.FromJson(answer);
                }
                catch (Exception)
                {
                    answeredDialog = null;
                }
            }

            // The returned dialog is used only if it is longer than the local one. For example,
            // with 4 local messages a returned dialog of 5 replaces it, while one of 4 or fewer
            // leaves the raw text to be added as an assistant message.
            if (answeredDialog != null && answeredDialog.Messages != null && answeredDialog.Messages.Count > chatDialog.Messages.Count)
            {
                chatDialog = answeredDialog;
            }
            else
            {
                chatDialog.Messages.Add(new AiAgentChatMessage { Role = AiAgentRole.ASSISTANT, Content = answer });
            }
            showChat();
        }

        private void showChat()
        {
            StringBuilder chatText = new StringBuilder();
            foreach (AiAgentChatMessage message in chatDialog.Messages)
            {
                // Roles other than user and assistant are shown by their raw role text.
                string role = message.Role == AiAgentRole.USER ? Dictionary.getWord("ai_role_user") : message.Role == AiAgentRole.ASSISTANT ? Dictionary.getWord("ai_role_assistant") : message.Role;
                chatText.AppendLine(role + ":");
                chatText.AppendLine(message.Content);
                chatText.AppendLine();
            }
            txtbxChat.Text = chatText.ToString();
            // Moves the caret to the end and scrolls, so the newest message stays in view after
            // every redraw.
            txtbxChat.SelectionStart = txtbxChat.TextLength;
            txtbxChat.ScrollToCaret();
        }
    }
}
