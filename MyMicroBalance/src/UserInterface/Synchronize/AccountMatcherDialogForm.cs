/*
 * Builds one row per still-unmatched local account, pairing a label with a drop-down of the
 * still-unmatched online account names after a blank first entry. The rows list keeps each local
 * entity with its drop-down. Drop-down index i above 0 stands for the online account at i-1 in the
 * list as it was when the dialog was built. On OK, ok_Click moves the chosen pairs out of the
 * matcher's unchecked lists. Cancel leaves the matcher's lists unchanged and MustMatchEntities
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MyMicroBalance.Function.Synchronize;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Synchronize
{
    /// <summary>
    /// Asks which local account is the same as which online account when both sides still hold
    /// accounts that matched neither by id nor by content. An online account of the same name is
    /// proposed. OK moves the chosen pairs from the matcher's unchecked lists to MustMatchEntities;
    /// accounts left unpaired are synchronised as new accounts.
    /// </summary>
    public class AccountMatcherDialogForm : MyMicroBalanceForm
    {
        private readonly AccountEntityMatcher matcher;
        /// <summary>
        /// One entry per row, in the order of UncheckedLocaleEntities.
        /// </summary>
        private readonly List<KeyValuePair<SyncEntity, ComboBox>> rows = new List<KeyValuePair<SyncEntity, ComboBox>>();

        public AccountMatcherDialogForm(AccountEntityMatcher matcher)
        {
            this.matcher = matcher;
            // Reset first, so a cancelled dialog leaves an empty list rather than earlier pairs.
            matcher.MustMatchEntities = new List<KeyValuePair<SyncEntity, SyncEntity>>();

            // Two columns: account names on the left, drop-downs on the right.
            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(12), AutoSize = true };
            Label info = new Label { AutoSize = true, MaximumSize = new System.Drawing.Size(480, 0), Text = Dictionary.getWord("matchaccountsinfo") };
            table.Controls.Add(info, 0, 0);
            // The explanation spans both columns in the first row.
            table.SetColumnSpan(info, 2);
            foreach (SyncEntity local in matcher.UncheckedLocaleEntities)
            {
                ComboBox remotes = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 240 };
                // The blank entry at index 0 means "no pairing".
                remotes.Items.Add("");
                remotes.Items.AddRange(matcher.UncheckedRemoteEntities.Select(r => (object)r.Name).ToArray());
                // Names are compared trimmed, with null read as "" and ignoring case in the
                // current culture, so " Cash" matches "cash". The first such online account is
                // taken.
                SyncEntity sameName = matcher.UncheckedRemoteEntities.FirstOrDefault(r => string.Equals((r.Name ?? "").Trim(), (local.Name ?? "").Trim(), StringComparison.CurrentCultureIgnoreCase));
                // The +1 skips the blank entry: an online account at position 2 is shown at index
                // 3.
                remotes.SelectedIndex = sameName == null ? 0 : matcher.UncheckedRemoteEntities.IndexOf(sameName) + 1;
                table.Controls.Add(new Label { AutoSize = true, Text = local.Name, Anchor = AnchorStyles.Left });
                // Added without a cell, the label and the drop-down fill the next free cells, one
                // row per account.
                table.Controls.Add(remotes);
                rows.Add(new KeyValuePair<SyncEntity, ComboBox>(local, remotes));
            }
            // Its DialogResult closes the form with OK after ok_Click has run.
            Button ok = new Button { AutoSize = true, Text = Dictionary.getWord("ok"), DialogResult = DialogResult.OK };
            Button cancel = new Button { AutoSize = true, Text = Dictionary.getWord("cancel"), DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            table.Controls.Add(buttons);
            table.SetColumnSpan(buttons, 2);
            Controls.Add(table);

            Text = Dictionary.getWord("syncaccounts");
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = ok;
            CancelButton = cancel;
            ok.Click += ok_Click;
        }

        /// <summary>
        /// An online account chosen for two local accounts is paired with the first of them only.
        /// </summary>
        private void ok_Click(object sender, EventArgs e)
        {
            // The copy keeps the original order because Remove below shifts the live list. For
            // example, with online accounts [A, B], a first row choosing B and a second choosing A
            // still get A from the copy at index 0.
            List<SyncEntity> remoteEntities = new List<SyncEntity>(matcher.UncheckedRemoteEntities);
            foreach (KeyValuePair<SyncEntity, ComboBox> row in rows)
            {
                // Index 0 (blank) or -1 (nothing selected) leaves the local account unpaired.
                if (row.Value.SelectedIndex <= 0)
                {
                    continue;
                }
                SyncEntity remote = remoteEntities[row.Value.SelectedIndex - 1];
                // Remove returns false when an earlier row already took this online account; the
                // local account then stays in the unchecked list.
                if (matcher.UncheckedRemoteEntities.Remove(remote))
                {
                    matcher.UncheckedLocaleEntities.Remove(row.Key);
                    matcher.MustMatchEntities.Add(new KeyValuePair<SyncEntity, SyncEntity>(row.Key, remote));
                }
            }
        }
    }
}
