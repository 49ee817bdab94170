/*
 * Builds a window that charts twelve months for one account and, with a VIP license, lets the user
 * pick further accounts in a checked list beside the chart. The constructor applies a selection
 * saved in Parameter as a JSON string array, builds the banner, picker and chart, and attaches
 * event handlers only after the first fill. Picker and select-all changes go through
 * applyAccounts, which hands the ids to the YearDiagramDataProviderV2, saves the provider's
 * resulting id list back to Parameter and calls refreshDiagram. Year changes call refreshDiagram
 * directly. Without VIP both selection controls are disabled and carry a license hint.
 */
using Infragistics.Win.UltraWinChart;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Diagram.UltraDiagramV2;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.Statistics;
using MyMicroBalance.UserInterface.Forms;
using MyMicroBalance.UserInterface.Main;
using MyMicroBalance.UserInterface.Options;
using MyMicroBalance.UserInterface.UltraDiagramV2;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Options
{
    /// <summary>
    /// 12-month V2 diagram with an optional account subset.
    /// The VIP license allows choosing further accounts.
    /// </summary>
    public sealed class UltraYearDiagramV2 : MyMicroBalanceForm
    {
        private readonly Parameter parameter;
        private readonly YearDiagramDataProviderV2 dataProvider;
        private readonly UltraDiagramBase diagram;
        private readonly CheckedListBox accountPicker;
        private readonly CheckBox selectAll;
        private readonly Label accountLabel;
        private readonly Label title;
        private readonly Label status;
        private readonly YearNavigation yearNavigation;
        private readonly ToolTip toolTip;

        /// <summary>True only when a valid Vip license is available.</summary>
        private readonly bool hasVip;
        /// <summary>
        /// Application-wide message filter for the license hint; it is replaced on each language
        /// change and unregistered in Dispose.
        /// </summary>
        private LicenseToolTipFilter licenseToolTip;

        /// <summary>Suppresses reload feedback while several rows are updated.</summary>
        private bool updatingAccounts;

        /// <summary>Initialises the window and immediately shows the diagram.</summary>
        public UltraYearDiagramV2(
            Datamodel.Datamodel datamodel,
            Parameter parameter,
            string accountId,
            int year,
            StyleColors colors = null,
            bool hasVip = false,
            Form1 main = null)
        {
            this.parameter = parameter;
            this.hasVip = hasVip;
            // The provider must exist before the saved selection can be applied to it below.
            dataProvider = new YearDiagramDataProviderV2(datamodel, accountId, hasVip, year);

            // Read now but applied only after the chart exists, through RestoreTab.
            string restoredTab = parameter.YearDiagramV2LastTab;
            // The saved selection is used only with VIP; otherwise the provider keeps the set it
            // was built with.
            if (hasVip && !string.IsNullOrWhiteSpace(parameter.YearDiagramV2SelectedAccountIds))
            {
                try
                {
                    string[] savedIds = JsonConvert.DeserializeObject<string[]>(
                        parameter.YearDiagramV2SelectedAccountIds);
                    // A stored JSON null deserializes to null and falls back to the window's own
                    // account, while a stored "[]" passes through as an empty selection.
                    dataProvider.SelectAccounts(savedIds == null ? new[] { accountId } :
                        savedIds);
                }
                catch (JsonException)
                {
                    // Defective UI settings must not block the account year.
                }
            }

            // With scaling off, the pixel sizes below are used as given.
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            Font = new Font("Segoe UI", 10f);
            ClientSize = new Size(1420, 800);
            MinimumSize = new Size(1050, 650);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            Icon = (Icon)new ComponentResourceManager(typeof(UltraYearDiagramV2))
                .GetObject("$this.Icon");

            // Without a main window, style index 0 is used to pick entries from the color arrays.
            colors = colors ?? new StyleColors(this);
            int style = main == null ? 0 : main.styleNumber;

            toolTip = new ToolTip();
            TableLayoutPanel root = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 1,
                RowCount = 2,
                Margin = Padding.Empty
            };
            root.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            // The banner row is fixed at 60 pixels and the split area takes the remaining height.
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 60f));
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));

            TableLayoutPanel banner = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 2,
                RowCount = 1,
                Margin = Padding.Empty,
                BackColor = colors.grpxHeaderBgColor[style]
            };
            banner.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            // The year navigation gets a fixed 335-pixel column and the title takes the rest.
            banner.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 335f));

            title = new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                Padding = new Padding(16, 0, 0, 0),
                Font = new Font("Segoe UI", 13f, FontStyle.Bold),
                ForeColor = colors.lblForeColorHighContrast[style]
            };
            yearNavigation = new YearNavigation
            {
                Dock = DockStyle.Fill,
                CurrentYear = year,
                BackColor = banner.BackColor
            };
            yearNavigation.colorizeControl(colors, parameter);
            banner.Controls.Add(title, 0, 0);
            banner.Controls.Add(yearNavigation, 1, 0);
            root.Controls.Add(banner, 0, 0);

            // Size precedes SplitterDistance and the minimum sizes in this initializer, so that
            // 195 and the 700-pixel right panel fit the width when they are set.
            SplitContainer split = new SplitContainer
            {
                Dock = DockStyle.Fill,
                Size = new Size(1400, 700),
                FixedPanel = FixedPanel.Panel1,
                SplitterDistance = 195,
                Panel1MinSize = 140,
                Panel2MinSize = 700
            };

            accountLabel = new Label
            {
                Dock = DockStyle.Top,
                Height = 34,
                TextAlign = ContentAlignment.MiddleLeft,
                Font = new Font(Font, FontStyle.Bold)
            };
            // With AutoCheck off a click does not change the box; its three states are set only by
            // refreshDiagram from the active account count.
            selectAll = new CheckBox
            {
                Dock = DockStyle.Top,
                Height = 30,
                ThreeState = true,
                AutoCheck = false,
                Enabled = hasVip
            };
            accountPicker = new CheckedListBox
            {
                Dock = DockStyle.Fill,
                CheckOnClick = true,
                IntegralHeight = false,
                HorizontalScrollbar = true,
                DisplayMember = "Name",
                BorderStyle = BorderStyle.None,
                Enabled = hasVip,
                BackColor = hasVip ? SystemColors.Control : SystemColors.ControlLight
            };
            // Items are checked from the provider's active ids; no ItemCheck handler is attached
            // yet, so this raises no reload.
            foreach (Account account in datamodel.AccountList)
            {
                accountPicker.Items.Add(new YearStatisticsAccount(account.Id, account.Name),
                    dataProvider.AccountIds.Contains(account.Id));
            }
            // Docked controls are laid out from the last added one, so the label sits at the very
            // top, select-all below it, and the picker fills the rest.
            split.Panel1.Padding = new Padding(8, 0, 0, 0);
            split.Panel1.BackColor = SystemColors.Control;
            split.Panel1.Controls.Add(accountPicker);
            split.Panel1.Controls.Add(selectAll);
            split.Panel1.Controls.Add(accountLabel);

            diagram = new UltraDiagramBase(true, parameter, datamodel, main, dataProvider)
            {
                Dock = DockStyle.Fill
            };
            split.Panel2.Controls.Add(diagram);
            status = new Label
            {
                Dock = DockStyle.Top,
                Height = 34,
                Visible = false,
                TextAlign = ContentAlignment.MiddleLeft,
                Padding = new Padding(12, 0, 0, 0)
            };
            // Added after the chart, so this top-docked status line sits above it.
            split.Panel2.Controls.Add(status);

            root.Controls.Add(split, 0, 1);
            Controls.Add(root);

            diagram.setToDefault(colors, style);
            diagram.paintAllForms(style, colors);
            diagram.InitializeModernAppearance();
            // Without VIP the chart's license-bound functions are switched off.
            if (!hasVip)
            {
                diagram.DeactivateLicenseKeyFunctions();
            }
            // Restores the tab remembered in Parameter before the first load.
            diagram.RestoreTab(restoredTab);
            setLanguageToControls();
            refreshDiagram();

            // Attached only now so the initial checks and loads cannot run applyAccounts and
            // overwrite the saved selection.
            accountPicker.ItemCheck += accountChanged;
            selectAll.Click += selectAllClicked;
            yearNavigation.OnYearChangeEvent += refreshDiagram;
        }

        /// <summary>Converts a picker change into an active account set.</summary>
        private void accountChanged(object sender, ItemCheckEventArgs e)
        {
            // Ignores changes made by selectAllClicked and any change without VIP.
            if (updatingAccounts || !hasVip) return;
            List<string> ids = new List<string>();
            for (int i = 0; i < accountPicker.Items.Count; i++)
            {
                // ItemCheck fires before the item changes, so the changed row is read from
                // e.NewValue and every other row from its current state. Example: A checked, B and
                // C not, user checks C: row 0 gives A, row 2 gives C, result [A, C].
                bool checked_ = (i == e.Index)
                    ? e.NewValue == CheckState.Checked
                    : accountPicker.GetItemChecked(i);
                if (checked_)
                {
                    ids.Add(((YearStatisticsAccount)accountPicker.Items[i]).Id);
                }
            }
            applyAccounts(ids);
        }

        /// <summary>Checks or unchecks all accounts and applies the result.</summary>
        private void selectAllClicked(object sender, EventArgs e)
        {
            if (!hasVip) return;
            // Only a fully checked box leads to unchecking all; Unchecked or Indeterminate, such
            // as 2 of 5 active, checks all.
            bool check = selectAll.CheckState != CheckState.Checked;
            // Suppresses accountChanged for every row so the provider and chart are updated once;
            // finally clears the flag even if setting a row fails.
            updatingAccounts = true;
            try
            {
                for (int i = 0; i < accountPicker.Items.Count; i++)
                {
                    accountPicker.SetItemChecked(i, check);
                }
            }
            finally
            {
                updatingAccounts = false;
            }
            applyAccounts(check
                ? accountPicker.Items.Cast<YearStatisticsAccount>().Select(account => account.Id)
                : Enumerable.Empty<string>());
        }

        /// <summary>Persists a selection and refreshes the chart.</summary>
        private void applyAccounts(IEnumerable<string> ids)
        {
            // The provider's AccountIds, not the passed ids, are saved, so the stored JSON holds
            // exactly the set the provider keeps, which the constructor reads back on the next
            // open.
            dataProvider.SelectAccounts(ids);
            parameter.YearDiagramV2SelectedAccountIds = JsonConvert.SerializeObject(
                dataProvider.AccountIds);
            refreshDiagram();
        }

        /// <summary>Reloads axis and result, then summarises the active selection.</summary>
        private void refreshDiagram()
        {
            try
            {
                // Reset in finally, so the cursor returns even when the reload fails.
                UseWaitCursor = true;
                int year = yearNavigation.CurrentYear;
                title.Text = Dictionary.getWord("yearoverview") + " " + year + " - " +
                    Dictionary.getWord("diagram");
                // The year comes from the navigation, so this serves both year and account
                // changes.
                diagram.ReloadSelection(year);
                int active = dataProvider.AccountIds.Count;
                accountLabel.Text = String.Format(Dictionary.getWord("stats_v2_accounts_summary"),
                    active, accountPicker.Items.Count);
                // Derived from counts only: 0 active gives Unchecked, as many as the list holds
                // gives Checked, anything else such as 3 of 7 gives Indeterminate.
                selectAll.CheckState = active == 0 ? CheckState.Unchecked :
                    active == accountPicker.Items.Count ? CheckState.Checked : CheckState.Indeterminate;
                status.Text = active == 0 ? Dictionary.getWord("stats_v2_no_accounts") :
                    String.Empty;
                // The status line is shown only when no account is selected.
                status.Visible = active == 0;
            }
            catch (Exception e)
            {
                // Any failure clears the chart, shows the error text and is logged; it is not
                // rethrown, so event handlers and the constructor continue.
                diagram.ClearDiagram();
                status.Text = Dictionary.getWord("diagram_v2_error");
                status.Visible = true;
                ExceptionHandler.getInstance().logException(
                    "Annual chart V2 could not be refreshed: " + e);
            }
            finally
            {
                UseWaitCursor = false;
            }
        }

        /// <inheritdoc />
        public override void setLanguageToControls()
        {
            // Skipped until the constructor has created the chart, since every control used below
            // is created there.
            if (diagram == null) return;
            Text = Dictionary.getWord("diagram_v2_title");
            selectAll.Text = Dictionary.getWord("selectall");
            yearNavigation.LabelText = Dictionary.getWord("selectyear");
            diagram.RefreshModernLanguage();
            // The previous filter is removed first so repeated language changes never leave more
            // than one registered.
            if (licenseToolTip != null) Application.RemoveMessageFilter(licenseToolTip);
            // hasVip is fixed for the window's lifetime, so only non-VIP windows ever get the hint
            // and filter.
            if (!hasVip)
            {
                string hint = Dictionary.getWord("stats_v2_vip_accounts");
                Control[] targets = { accountPicker, selectAll };
                foreach (Control target in targets)
                {
                    toolTip.SetToolTip(target, hint);
                    target.AccessibleDescription = hint;
                }
                // A new filter is built with the hint in the current language and the two disabled
                // targets.
                licenseToolTip = new LicenseToolTipFilter(toolTip, targets, hint, true);
                Application.AddMessageFilter(licenseToolTip);
            }
            // Reloads so the title, account summary and status reappear in the new language.
            refreshDiagram();
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The filter is unregistered so the application no longer holds it after the
                // window is gone; the tooltip created in the constructor is disposed here.
                if (licenseToolTip != null) Application.RemoveMessageFilter(licenseToolTip);
                toolTip?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
