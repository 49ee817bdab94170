/*
 * Shows yearly income and expense statistics for one or more accounts as a Windows Forms dialog
 * with tabs for key indicators, months, categories, category history and top-ten entries. The
 * constructor builds a first layout, rebuilds it into a header and a split workspace, restores
 * saved view choices, and only then lets change handlers write settings back. Each refresh flows
 * from the account list and year into YearStatisticsDataReader, then through
 * YearStatisticsCalculatorV2 into the field result, which all the binders and footers read.
 * License state limits account choice, search and column toggling, and the print buttons turn the
 * current tab into a print document.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Datamodel.Function;
using MyMicroBalance.Function;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.Print;
using MyMicroBalance.Function.Statistics;
using MyMicroBalance.UserInterface.Forms;
using MyMicroBalance.UserInterface.Statistics;
using Newtonsoft.Json;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Options
{
	/// <summary>
	/// Dialog whose state lives in fields shared by every handler: result is the current
	/// calculation, restoringSettings blocks saving while the constructor runs, and the two
	/// dictionaries tie each detail grid to its totals footer and each tab page to its command row.
	/// </summary>
	public class YearOverviewStatisticsV2Form : MyMicroBalanceForm
	{
		/// <summary>
		/// The init calls must run in this order. initDetailViews moves the tab control out of the
		/// layout that InitializeComponent built. initOutputViews adds the KPI tab. initAppearance
		/// needs every tab page to create the command rows that initFilters fills.
		/// initLicenseFeatures reads the column buttons and search host that initFilters creates.
		/// The year is set before ValueChanged is hooked, so no refresh runs early.
		/// restoringSettings stays true until the first refresh and the column restore have
		/// finished.
		/// </summary>
		public YearOverviewStatisticsV2Form(Datamodel.Datamodel datamodel, Parameter parameter, string accountId, int year, StyleColors styleColors = null, bool hasValidLicense = false)
		{
			try
			{
				this.datamodel = datamodel;
				settingsParameter = parameter;
				this.hasValidLicense = hasValidLicense;
				initialAccountId = accountId;
				dataReader = new YearStatisticsDataReader(datamodel);
				InitializeComponent();
				gridBinder = new YearStatisticsGridBinder(monthGrid, parameter, false);
				initDetailViews(parameter, accountId);
				initOutputViews(parameter);
				initAppearance(parameter, styleColors ?? new StyleColors(this));
				initLicenseFeatures();
				yearSelector.Value = year;
				yearSelector.ValueChanged += refreshStatistics_Click;
				setLanguageToControls();
				restoreViewSettings();
				updateYearStatistics();
				restoreGridSettings();
				restoringSettings = false;
			}
			catch (Exception exception)
			{
				// A half-built form is disposed so message filters, binders and fonts created so
				// far are released before the wrapped exception leaves the constructor.
				Dispose();
				throw new InvalidOperationException("An error occured when initializing the V2 statistics form.", exception);
			}
		}

		#region Components
		/// <summary>
		/// Owns the tooltip and every column context menu, so disposing it releases them together.
		/// </summary>
		IContainer components = null;
		Label titleLabel, accountLabel, yearLabel;
		NumericUpDown yearSelector;
		TabPage monthTab;
		DataGridView monthGrid;
		ToolTip toolTip;

		/// <summary>
		/// Builds the first, plain layout: a title row with a year selector, an account row, and a
		/// tab control holding only the month grid. initDetailViews and initAppearance later take
		/// the controls out of this layout and dispose what remains.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			toolTip = new ToolTip(components);
			titleLabel = new Label();
			accountLabel = new Label();
			yearLabel = new Label();
			yearSelector = new NumericUpDown();
			monthTab = new TabPage();
			monthGrid = new YearStatisticsGrid();
			TableLayoutPanel mainLayout = new TableLayoutPanel();
			FlowLayoutPanel yearPanel = new FlowLayoutPanel();
			TabControl viewTabs = new YearStatisticsTabControl();
			SuspendLayout();
			((ISupportInitialize)yearSelector).BeginInit();
			((ISupportInitialize)monthGrid).BeginInit();
			mainLayout.Dock = DockStyle.Fill;
			mainLayout.Padding = new Padding(12);
			mainLayout.ColumnCount = 2;
			mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			mainLayout.RowCount = 3;
			mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 44F));
			mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
			mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			titleLabel.Dock = DockStyle.Fill;
			titleLabel.TextAlign = ContentAlignment.MiddleLeft;
			titleLabel.AutoEllipsis = true;
			titleLabel.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
			accountLabel.Dock = DockStyle.Fill;
			accountLabel.AutoEllipsis = true;
			accountLabel.TextAlign = ContentAlignment.MiddleLeft;
			yearPanel.AutoSize = true;
			yearPanel.WrapContents = false;
			yearPanel.Dock = DockStyle.Fill;
			yearLabel.AutoSize = true;
			yearLabel.Margin = new Padding(3, 10, 6, 3);
			yearSelector.Minimum = 1;
			yearSelector.Maximum = 9998;
			yearSelector.Size = new Size(82, 26);
			yearSelector.Margin = new Padding(3, 7, 9, 3);
			yearPanel.Controls.Add(yearLabel);
			yearPanel.Controls.Add(yearSelector);
			viewTabs.Dock = DockStyle.Fill;
			viewTabs.TabPages.Add(monthTab);
			monthTab.Padding = new Padding(0);
			monthTab.Controls.Add(monthGrid);
			monthGrid.Name = "monthGrid";
			monthGrid.Dock = DockStyle.Fill;
			monthGrid.ReadOnly = true;
			monthGrid.AllowUserToAddRows = false;
			monthGrid.AllowUserToDeleteRows = false;
			monthGrid.AllowUserToResizeRows = false;
			monthGrid.RowHeadersVisible = false;
			monthGrid.MultiSelect = false;
			monthGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			monthGrid.BackgroundColor = Color.White;
			monthGrid.BorderStyle = BorderStyle.None;
			monthGrid.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
			monthGrid.GridColor = Color.Gainsboro;
			monthGrid.AlternatingRowsDefaultCellStyle.BackColor = Color.WhiteSmoke;
			monthGrid.RowTemplate.Height = 28;
			monthGrid.ColumnHeadersHeight = 52;
			monthGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			mainLayout.Controls.Add(titleLabel, 0, 0);
			mainLayout.Controls.Add(yearPanel, 1, 0);
			mainLayout.Controls.Add(accountLabel, 0, 1);
			mainLayout.SetColumnSpan(accountLabel, 2);
			mainLayout.Controls.Add(viewTabs, 0, 2);
			mainLayout.SetColumnSpan(viewTabs, 2);
			Controls.Add(mainLayout);
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Font = new Font("Microsoft Sans Serif", 8.25F);
			ClientSize = new Size(1160, 600);
			MinimumSize = new Size(900, 420);
			StartPosition = FormStartPosition.CenterParent;
			Name = "YearOverviewStatisticsV2Form";
			ComponentResourceManager resources = new ComponentResourceManager(typeof(YearOverviewStatisticsV2Form));
			Icon = (Icon)resources.GetObject("$this.Icon");
			((ISupportInitialize)yearSelector).EndInit();
			((ISupportInitialize)monthGrid).EndInit();
			ResumeLayout(false);
		}

		/// <summary>
		/// Message filters come off first because Application keeps them registered beyond the
		/// form's lifetime. The binders and the shared KPI value font are disposed here because
		/// they are not in the components container. base.Dispose runs in finally so it still runs
		/// if one of these calls throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing)
				{
					removeLicenseToolTips();
					if (gridBinder != null)
					{
						gridBinder.Dispose();
						gridBinder = null;
					}
					if (components != null)
					{
						components.Dispose();
					}
					if (categoryBinder != null)
					{
						categoryBinder.Dispose();
					}
					if (historyBinder != null)
					{
						historyBinder.Dispose();
					}
					if (incomeTopBinder != null)
					{
						incomeTopBinder.Dispose();
					}
					if (expenseTopBinder != null)
					{
						expenseTopBinder.Dispose();
					}
					if (kpiBinder != null)
					{
						kpiBinder.Dispose();
					}
					if (kpiValueFont != null)
					{
						kpiValueFont.Dispose();
					}
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
		#endregion
		#region Events
		/// <summary>
		/// Reads the checked ids before the list is rebuilt from the data model, then reads them
		/// again afterwards. Ids of accounts that no longer exist are dropped that way before the
		/// selection reaches the data reader. Errors are logged and the form stays open.
		/// </summary>
		public void updateYearStatistics()
		{
			try
			{
				List<string> selectedIds = getSelectedAccountIds();
				populateAccounts(selectedIds);
				// Reads the checked ids again rather than reusing selectedIds, so only accounts
				// that survived the rebuild are used.
				updateSelection(new YearStatisticsSelection((int)yearSelector.Value, getSelectedAccountIds()));
			}
			catch (Exception errorEx)
			{
				exceptionHandler.logException("An error occured when refreshing V2 account choices: " + errorEx.ToString());
			}
		}

		/// <summary>
		/// Updates the form with new annual data.
		/// </summary>
		private void updateSelection(YearStatisticsSelection selection)
		{
			// Every view is first cleared and bound to a null result. If the reader returns no
			// snapshot, or a later step throws, the form shows empty views and not figures from
			// the previous selection.
			try
			{
				UseWaitCursor = true;
				updateYearCaption(selection.Year);
				result = null;
				gridBinder.bind(null);
				bindDetails();
				updateViewStatus();
				bindOutput();
				YearStatisticsSnapshot snapshot = dataReader.readYear(selection);
				if (snapshot == null)
				{
					return;
				}

				// Only after a snapshot exists is the result calculated and pushed to the month
				// grid, month filter, detail views and KPI view, in that order.
				result = calculator.calculate(snapshot);
				gridBinder.bind(result);
				applyMonthFilter();
				bindDetails();
				bindOutput();
			}
			catch (Exception errorEx)
			{
				exceptionHandler.logException("An error occured when updating the V2 statistics form: " + errorEx.ToString());
			}
			finally
			{
				// Reset in finally so the wait cursor never stays on after an error.
				UseWaitCursor = false;
			}
		}
		//Language of the form
		public override void setLanguageToControls()
		{
			// setDetailLanguage runs before setAppearanceLanguage, so the shorter checkbox
			// captions set by setFilterLanguage replace the ones set by setDetailLanguage.
			try
			{
				Text = Dictionary.getWord("yearoverview") + " - " + Dictionary.getWord("statistics");
				titleLabel.Text = Text;
				yearLabel.Text = Dictionary.getWord("selectyear");
				monthTab.Text = Dictionary.getWord("earnings") + "/" + Dictionary.getWord("expenditures");
				setDetailLanguage();
				setOutputLanguage();
				setAppearanceLanguage();
				// Binds the current result again so grid content is rebuilt in the new language.
				// The month filter is then applied again because rebinding rows clears their
				// visibility and the total row caption.
				if (gridBinder != null)
				{
					gridBinder.bind(result);
				}
				bindDetails();
				applyMonthFilter();
			}
			catch (Exception errorEx)
			{
				exceptionHandler.logException("An error occured when translating the V2 statistics form: " + errorEx.ToString());
			}
		}
		void refreshStatistics_Click(object sender, EventArgs e)
		{
			try
			{
				updateYearStatistics();
			}
			catch (Exception errorEx)
			{
				exceptionHandler.logException("An error occured when refreshing V2 statistics: " + errorEx.ToString());
			}
		}

		#endregion

#pragma warning disable IDE1006
		/// <summary>
		/// These arrays are parallel: kpiCaptions and kpiValues each have six entries indexed like
		/// kpiKeys. specialMonths matches specialKeys and specialShortKeys, in the order best,
		/// worst, most expensive, which bindOutput also uses.
		/// </summary>
		private readonly Label[] kpiCaptions = new Label[6];
		private readonly Label[] kpiValues = new Label[6];
		private readonly Label[] specialMonths = new Label[3];
		private readonly string[] kpiKeys =
		{
			"totalearnings",
			"totalexpenditures",
			"balancecalc",
			"savingsrateyear",
			"avgmonthexp",
			"avgdayexp"
		};
		private readonly string[] specialKeys =
		{
			"bestmonthprefix",
			"worstmonthprefix",
			"mostexpensivemonthprefix"
		};
		private readonly string[] specialShortKeys =
		{
			"stats_v2_best_month",
			"stats_v2_worst_month",
			"stats_v2_most_expensive_month"
		};
		/// <summary>
		/// settingsParameter receives every persisted view choice. outputParameter supplies the
		/// currency symbol and printing options. Both are set from the same constructor argument.
		/// </summary>
		Parameter settingsParameter, outputParameter;
		/// <summary>
		/// Starts true and is cleared only at the end of the constructor. Until then the change
		/// handlers return early, so restoring a value never writes it back or triggers extra
		/// refreshes.
		/// </summary>
		bool restoringSettings = true;
		private readonly List<Button> columnButtons = new List<Button>();
		/// <summary>
		/// Maps the category and history grids to the bold totals grid docked below each one. Only
		/// grids that are keys here get footer syncing and fitting.
		/// </summary>
		private readonly Dictionary<DataGridView, DataGridView> groupFooters = new Dictionary<DataGridView, DataGridView>();
		/// <summary>
		/// Maps each tab page to the command row docked at its top. initAppearance fills it, and
		/// positionViewCommands moves the shared print buttons between its rows.
		/// </summary>
		private readonly Dictionary<TabPage, TableLayoutPanel> viewCommands = new Dictionary<TabPage, TableLayoutPanel>();
		private readonly List<LicenseToolTipFilter> licenseToolTipFilters = new List<LicenseToolTipFilter>();
		private readonly ExceptionHandler exceptionHandler = ExceptionHandler.getInstance();
		private readonly YearStatisticsCalculatorV2 calculator = new YearStatisticsCalculatorV2();
		private StyleColors outputStyleColors;
		TabPage kpiTab;
		DataGridView kpiGrid;
		YearStatisticsGridBinder kpiBinder;
		Button printButton, previewButton;
		Font kpiValueFont;
		/// <summary>
		/// Runs while restoringSettings is true, so setting these controls does not save them again
		/// or refresh. The refresh that follows in the constructor applies them all. validChoice
		/// keeps stale indices in range: monthFilter has three items and groupDepth two. The
		/// top-ten mode 1 means lowest and any other value means highest.
		/// </summary>
		private void restoreViewSettings()
		{
			monthFilter.SelectedIndex = validChoice(settingsParameter.YearStatisticsV2MonthFilter, 3);
			groupDepth.SelectedIndex = validChoice(settingsParameter.YearStatisticsV2GroupDepth, 2);
			lowest.Checked = settingsParameter.YearStatisticsV2TopTenMode == 1;
			highest.Checked = !lowest.Checked;
			// Saved account ids are used only with a license. Invalid JSON is ignored, which keeps
			// the list as populated from the initial account.
			if (hasValidLicense && !string.IsNullOrEmpty(settingsParameter.YearStatisticsV2SelectedAccountIds))
			{
				try
				{
					List<string> ids = JsonConvert.DeserializeObject<List<string>>(settingsParameter.YearStatisticsV2SelectedAccountIds);
					if (ids != null)
					{
						populateAccounts(ids.Where(id => !string.IsNullOrEmpty(id)));
					}
				}
				catch (JsonException)
				{
				}
			}
			// Keys match those written by saveLastTab. "kpi" and any unknown value fall to the
			// default and open the KPI tab.
			switch (settingsParameter.YearStatisticsV2LastTab)
			{
				case "months":
					tabs.SelectedTab = monthTab;
					break;
				case "categories":
					tabs.SelectedTab = categoryTab;
					break;
				case "history":
					tabs.SelectedTab = historyTab;
					break;
				case "topTen":
					tabs.SelectedTab = topTenTab;
					break;
				default:
					tabs.SelectedTab = kpiTab;
					break;
			}
		}

		/// <summary>
		/// Returns value when 0 &lt;= value &lt; count, otherwise 0. For example, a stored 5 with
		/// count 3 gives 0, and 2 gives 2.
		/// </summary>
		static int validChoice(int value, int count)
		{
			return value >= 0 && value < count ? value : 0;
		}

		/// <summary>
		/// Saved column visibility is applied only with a license. Footers are bound in both cases
		/// so their columns exist and match the grids.
		/// </summary>
		private void restoreGridSettings()
		{
			if (hasValidLicense)
			{
				restoreColumns(monthGrid, settingsParameter.YearStatisticsV2MonthVisibleColumns);
				restoreColumns(kpiGrid, settingsParameter.YearStatisticsV2KpiVisibleColumns);
				restoreColumns(findStatisticsGrid(categoryTab), settingsParameter.YearStatisticsV2CategoryVisibleColumns);
				restoreColumns(findStatisticsGrid(historyTab), settingsParameter.YearStatisticsV2HistoryVisibleColumns);
				// Both top-ten grids share one saved column list.
				foreach (Control topGroup in new Control[] { incomeTopBox, expenseTopBox })
				{
					restoreColumns(findStatisticsGrid(topGroup), settingsParameter.YearStatisticsV2TopTenVisibleColumns);
				}
			}
			bindGroupFooters();
		}

		/// <summary>
		/// Starts at index 1, so the first column is never hidden by a saved value. Entries other
		/// than the integers 0 and 1 are skipped, and a list shorter than the column count leaves
		/// the rest unchanged. For example, [1, 0, 7] on a four-column grid hides column 1 and
		/// leaves columns 2 and 3 alone.
		/// </summary>
		private static void restoreColumns(DataGridView grid, ArrayList values)
		{
			// Clears the current cell so the grid has no current cell to move when the column
			// under it is hidden.
			grid.CurrentCell = null;
			for (int index = 1; index < Math.Min(grid.Columns.Count, values.Count); index++)
			{
				if (Equals(values[index], 0) || Equals(values[index], 1))
				{
					grid.Columns[index].Visible = Equals(values[index], 1);
				}
			}
			YearStatisticsGridLayout.fitValues(grid);
		}

		/// <summary>
		/// Stores one 1 or 0 per column in column-index order, which is the format restoreColumns
		/// reads. The grid's Name chooses the setting, so a grid with another name is not saved.
		/// Nothing is saved during the restore or without a license.
		/// </summary>
		private void saveColumnVisibility(DataGridView grid)
		{
			if (restoringSettings || !hasValidLicense)
			{
				return;
			}
			ArrayList values = new ArrayList(grid.Columns.Cast<DataGridViewColumn>().Select(column => column.Visible ? 1 : 0).ToArray());
			switch (grid.Name)
			{
				case "monthGrid":
					settingsParameter.YearStatisticsV2MonthVisibleColumns = values;
					break;
				case "kpiGrid":
					settingsParameter.YearStatisticsV2KpiVisibleColumns = values;
					break;
				case "categoryGrid":
					settingsParameter.YearStatisticsV2CategoryVisibleColumns = values;
					break;
				case "historyGrid":
					settingsParameter.YearStatisticsV2HistoryVisibleColumns = values;
					break;
				case "incomeTopGrid":
				case "expenseTopGrid":
					settingsParameter.YearStatisticsV2TopTenVisibleColumns = values;
					break;
			}
		}

		/// <summary>
		/// Stored as a JSON string array, which restoreViewSettings reads back and ignores if empty
		/// strings appear in it.
		/// </summary>
		private void saveAccountSelection(IEnumerable<string> ids)
		{
			if (!restoringSettings && hasValidLicense)
			{
				settingsParameter.YearStatisticsV2SelectedAccountIds = JsonConvert.SerializeObject(ids.ToArray());
			}
		}

		/// <summary>
		/// Writes the key that restoreViewSettings maps back to a tab. The KPI tab is stored as
		/// "kpi" and restored by the default branch.
		/// </summary>
		private void saveLastTab()
		{
			if (restoringSettings || tabs.SelectedTab == null)
			{
				return;
			}
			settingsParameter.YearStatisticsV2LastTab = tabs.SelectedTab == monthTab ? "months"
				: tabs.SelectedTab == categoryTab ? "categories"
				: tabs.SelectedTab == historyTab ? "history"
				: tabs.SelectedTab == topTenTab ? "topTen"
				: "kpi";
		}

		/// <summary>
		/// translatingFilters is checked because setFilterLanguage replaces the item texts of this
		/// ComboBox, which can raise SelectedIndexChanged with no choice by the user.
		/// </summary>
		void monthFilter_Changed(object sender, EventArgs e)
		{
			if (translatingFilters || restoringSettings)
			{
				return;
			}
			settingsParameter.YearStatisticsV2MonthFilter = monthFilter.SelectedIndex;
			applyMonthFilter();
		}
		/// <summary>
		/// Builds the KPI tab inside an auto-scroll panel with three rows: six indicator cards in a
		/// 3-by-2 grid, the per-month KPI grid, and a 48 px strip of best, worst and most expensive
		/// months. The print and preview buttons are only created here; initAppearance places and
		/// styles them. Failures are wrapped and sent on to the constructor.
		/// </summary>
		void initOutputViews(Parameter parameter)
		{
			try
			{
				outputParameter = parameter;
				// One bold font shared by all six value labels. Dispose releases it, so it must
				// not be disposed per label.
				kpiValueFont = new Font("Segoe UI", 15F, FontStyle.Bold);
				kpiTab = new TabPage();
				Panel viewport = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
				TableLayoutPanel container = new TableLayoutPanel
				{
					Dock = DockStyle.Top,
					ColumnCount = 1,
					RowCount = 3,
					MinimumSize = new Size(0, 430),
					Height = 430
				};
				container.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
				container.RowStyles.Add(new RowStyle(SizeType.AutoSize));
				container.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
				container.RowStyles.Add(new RowStyle(SizeType.Absolute, 48F));
				TableLayoutPanel summary = new TableLayoutPanel
				{
					Dock = DockStyle.Fill,
					AutoSize = true,
					ColumnCount = 3,
					RowCount = 2,
					Padding = new Padding(6)
				};
				for (int column = 0; column < 3; column++)
				{
					summary.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.333332F));
				}
				for (int row = 0; row < 2; row++)
				{
					summary.RowStyles.Add(new RowStyle(SizeType.AutoSize));
				}
				for (int index = 0; index < kpiValues.Length; index++)
				{
					TableLayoutPanel card = new TableLayoutPanel
					{
						Dock = DockStyle.Fill,
						AutoSize = true,
						ColumnCount = 1,
						RowCount = 2,
						Margin = new Padding(3, 3, 12, 6)
					};
					card.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
					card.RowStyles.Add(new RowStyle(SizeType.AutoSize));
					card.RowStyles.Add(new RowStyle(SizeType.AutoSize));
					kpiCaptions[index] = new Label { Dock = DockStyle.Fill, AutoSize = true };
					kpiValues[index] = new Label { Dock = DockStyle.Fill, AutoSize = true, Font = kpiValueFont };
					card.Controls.Add(kpiCaptions[index], 0, 0);
					card.Controls.Add(kpiValues[index], 0, 1);
					// Places cards row by row: index 4 lands in column 4 % 3 = 1, row 4 / 3 = 1.
					summary.Controls.Add(card, index % 3, index / 3);
				}
				FlowLayoutPanel months = new FlowLayoutPanel
				{
					Dock = DockStyle.Fill,
					AutoScroll = true,
					WrapContents = false,
					FlowDirection = FlowDirection.LeftToRight
				};
				months.FontChanged += specialMonths_FontChanged;
				for (int index = 0; index < specialMonths.Length; index++)
				{
					specialMonths[index] = new Label
					{
						AutoSize = true,
						Margin = new Padding(0, 0, index == 2 ? 0 : 24, 0)
					};
					months.Controls.Add(specialMonths[index]);
				}
				// The name "kpiGrid" is the key saveColumnVisibility uses to store this grid's
				// columns.
				kpiGrid = createDetailGrid("kpiGrid");
				kpiBinder = new YearStatisticsGridBinder(kpiGrid, parameter, true);
				container.Controls.Add(summary, 0, 0);
				container.Controls.Add(kpiGrid, 0, 1);
				container.Controls.Add(months, 0, 2);
				viewport.Controls.Add(container);
				viewport.SizeChanged += kpiViewport_SizeChanged;
				kpiTab.Controls.Add(viewport);
				tabs.TabPages.Add(kpiTab);
				previewButton = new Button();
				printButton = new Button();
				previewButton.Click += previewButton_Click;
				printButton.Click += printButton_Click;
			}
			catch (Exception exception)
			{
				throw new InvalidOperationException("An error occured when initializing V2 key indicators and print controls.", exception);
			}
		}

		/// <summary>
		/// Formats with the first currency symbol of the output parameter. Used for the KPI labels,
		/// special months and footer cells.
		/// </summary>
		private string formatMoney(double value)
		{
			return new CurrencyClass(value, outputParameter.getFirstSymbol()).ToString();
		}

		/// <summary>
		/// Stretches the content to the viewport height but never below its MinimumSize, so a short
		/// viewport scrolls instead of squeezing. With a 470 px minimum, a 300 px viewport keeps
		/// 470 and scrolls, while a 600 px viewport makes the content 600.
		/// </summary>
		private void kpiViewport_SizeChanged(object sender, EventArgs e)
		{
			try
			{
				Panel viewport = (Panel)sender;
				Control content = viewport.Controls[0];
				content.Height = Math.Max(content.MinimumSize.Height, viewport.ClientSize.Height);
			}
			catch (Exception exception)
			{
				exceptionHandler.logException("An error occured when resizing V2 key indicators: " + exception.ToString());
			}
		}

		/// <summary>
		/// Returns until initOutputViews has created the binder. Printing is enabled only when a
		/// result covers at least one account. The captions are set on every call, so translation
		/// runs through this method too.
		/// </summary>
		void bindOutput()
		{
			try
			{
				if (kpiBinder == null)
				{
					return;
				}
				kpiBinder.bind(result);
				printButton.Enabled = previewButton.Enabled = result != null && result.Snapshot.Accounts.Count > 0;
				for (int index = 0; index < kpiCaptions.Length; index++)
				{
					kpiCaptions[index].Text = Dictionary.getWord(kpiKeys[index]);
				}
				// With no result, every value and special month shows "-".
				if (result == null)
				{
					foreach (Label value in kpiValues)
					{
						value.Text = "-";
					}
					for (int index = 0; index < specialMonths.Length; index++)
					{
						setSpecialMonth(index, null);
					}
					return;
				}

				YearStatisticsKpis kpis = result.Kpis;
				// Entries follow kpiKeys order. The savings rate sits at index 3 as a fraction,
				// with 0 when it is missing.
				double[] moneyValues = { result.Total.Income, result.Total.Expenses, result.Total.Balance, kpis.SavingsRate ?? 0, kpis.AverageMonthlyExpenses, kpis.AverageDailyExpenses };
				for (int index = 0; index < moneyValues.Length; index++)
				{
					// Index 3 is shown as a percentage with one decimal: 0.125 becomes "12.5 %",
					// and a missing rate shows "-". Every other index is formatted as money.
					kpiValues[index].Text = index == 3
						? kpis.SavingsRate.HasValue ? (kpis.SavingsRate.Value * 100).ToString("F1") + " %" : "-"
						: formatMoney(moneyValues[index]);
					// The first four values are coloured by sign: red below zero, green above, and
					// the form's ForeColor at exactly zero. The two averages are always black.
					kpiValues[index].ForeColor = index >= 4 ? Color.Black
						: moneyValues[index] < 0 ? Color.Red : moneyValues[index] > 0 ? Color.Green : ForeColor;
				}
				YearStatisticsMonthResult[] months = { kpis.BestMonth, kpis.WorstMonth, kpis.MostExpensiveMonth };
				for (int index = 0; index < months.Length; index++)
				{
					setSpecialMonth(index, months[index]);
				}
			}
			catch (Exception exception)
			{
				exceptionHandler.logException("An error occured when displaying V2 key indicators: " + exception.ToString());
			}
		}
		/// <summary>
		/// The month number is 1-based, so January (1) reads index 0 of the localized name array.
		/// Slot 2 (most expensive) shows the month's expenses and the other slots show its balance.
		/// The short text goes on the label. The longer description feeds the accessible
		/// description, the tooltip and the printed KPI rows.
		/// </summary>
		private void setSpecialMonth(int index, YearStatisticsMonthResult month)
		{
			string displayText = "-";
			string description = "-";
			if (month != null)
			{
				string monthName = MonthOperations.createLocalizedMonthStringArray()[month.Month - 1];
				string amount = formatMoney(index == 2 ? month.Expenses : month.Balance);
				displayText = monthName + " (" + amount + ")";
				description = monthName + " (" + Dictionary.getWord(index == 2 ? "expenditures" : "balance") + ": " + amount + ")";
			}
			Label label = specialMonths[index];
			label.Text = Dictionary.getWord(specialShortKeys[index]) + " " + displayText;
			label.AccessibleDescription = Dictionary.getWord(specialKeys[index]) + " " + description;
			toolTip.SetToolTip(label, label.AccessibleDescription);
		}

		/// <summary>
		/// Returns early until initOutputViews has built the tab. Failures are wrapped and sent on,
		/// unlike the refresh handlers, which only log them.
		/// </summary>
		void setOutputLanguage()
		{
			try
			{
				if (kpiTab == null)
				{
					return;
				}
				kpiTab.Text = Dictionary.getWord("topkpi");
				toolTip.SetToolTip(printButton, Dictionary.getWord("print"));
				toolTip.SetToolTip(previewButton, Dictionary.getWord("printpreview"));
				printButton.AccessibleName = Dictionary.getWord("print");
				previewButton.AccessibleName = Dictionary.getWord("printpreview");
				bindOutput();
			}
			catch (Exception exception)
			{
				throw new InvalidOperationException("An error occured when translating V2 output views.", exception);
			}
		}

		/// <summary>
		/// Returns null when there is no result, and the click handlers then stop. The title is the
		/// selected tab's text. The subtitle starts with the account name and the current status
		/// line from updateViewStatus, and category views add the active options, the hide-zero
		/// setting and any search text.
		/// </summary>
		YearStatisticsPrintDocument preparePrintDocument()
		{
			try
			{
				if (result == null)
				{
					return null;
				}
				List<YearStatisticsPrintTable> tables = new List<YearStatisticsPrintTable>();
				TabPage page = tabs.SelectedTab;
				string title = page.Text;
				string subtitle = result.Snapshot.AccountName + " | " + viewSummary;
				if (page == monthTab)
				{
					tables.Add(YearStatisticsPrintBuilder.capture(title, monthGrid, null));
				}
				else if (page == categoryTab || page == historyTab)
				{
					DataGridView grid = findStatisticsGrid(page);
					// Category and history grids print together with their footer so the totals
					// row appears in print. groupFooters has an entry for both grids.
					tables.Add(YearStatisticsPrintBuilder.capture(title, grid, groupFooters[grid]));
					List<string> options = new List<string>();
					foreach (CheckBox option in new[] { showIncome, showExpenses, showBalance })
					{
						if (option.Checked)
						{
							options.Add(option.Text);
						}
					}
					subtitle += " | " + string.Join(", ", options);
					if (hideZeros.Checked)
					{
						subtitle += " | " + hideZeros.Text;
					}
					if (!string.IsNullOrWhiteSpace(groupSearch.Text))
					{
						subtitle += " | " + groupSearch.AccessibleName + ": " + groupSearch.Text;
					}
					// Column 5 of the category grid holds percentage shares. When it is visible, a
					// note about the share's scope is added to the subtitle.
					if (page == categoryTab && grid.Columns[5].Visible)
					{
						subtitle += " | " + Dictionary.getWord("stats_v2_print_share_scope");
					}
				}
				else if (page == topTenTab)
				{
					// The top-ten tab prints two tables, one per group box. Each title names the
					// box and the highest or lowest mode.
					string mode = highest.Checked ? highest.Text : lowest.Text;
					tables.Add(YearStatisticsPrintBuilder.capture(title + " - " + incomeTopBox.Text + " - " + mode, (DataGridView)incomeTopBox.Controls[0], null));
					tables.Add(YearStatisticsPrintBuilder.capture(title + " - " + expenseTopBox.Text + " - " + mode, (DataGridView)expenseTopBox.Controls[0], null));
				}
				else if (page == kpiTab)
				{
					// The KPI tab prints a two-column table built from the labels: six caption and
					// value rows that keep the value's on-screen colour, then the three
					// special-month descriptions. The per-month KPI grid follows as a second
					// table.
					List<YearStatisticsPrintRow> rows = new List<YearStatisticsPrintRow>();
					for (int index = 0; index < kpiValues.Length; index++)
					{
						rows.Add(new YearStatisticsPrintRow(new[] { kpiCaptions[index].Text, kpiValues[index].Text }, false, new[] { Color.Black, kpiValues[index].ForeColor }, null));
					}
					foreach (Label month in specialMonths)
					{
						rows.Add(new YearStatisticsPrintRow(new[] { month.AccessibleDescription, string.Empty }, false, null, null));
					}
					tables.Add(new YearStatisticsPrintTable(title, new[] { title, result.Snapshot.Selection.Year.ToString() }, new[] { 400F, 180F }, new[] { false, true }, rows));
					tables.Add(YearStatisticsPrintBuilder.capture(Dictionary.getWord("kpipermonth"), kpiGrid, null));
				}
				WELTATRODocumentCreator documentCreator = new WELTATRODocumentCreator(outputParameter, datamodel);
				return documentCreator.createYearStatisticsV2Document(
					Dictionary.getWord("yearoverview") + " " + result.Snapshot.Selection.Year.ToString() + " - " + title,
					subtitle,
					result.Snapshot.AccountName,
					result.Snapshot.Selection.Year,
					tables,
					outputStyleColors);
			}
			catch (Exception exception)
			{
				throw new InvalidOperationException("An error occured when preparing the V2 statistics document.", exception);
			}
		}

		/// <summary>
		/// The using block disposes the document after the preview closes. A null document from
		/// preparePrintDocument means there is no result, and nothing is shown.
		/// </summary>
		void previewButton_Click(object sender, EventArgs e)
		{
			try
			{
				using (YearStatisticsPrintDocument documentToPrint = preparePrintDocument())
				{
					if (documentToPrint == null)
					{
						return;
					}
					Drucker printer = getOutputPrinter();
					if (printer != null)
					{
						printer.printingPreview(documentToPrint, this);
					}
				}
			}
			catch (Exception exception)
			{
				exceptionHandler.logException("An error occured when previewing V2 statistics: " + exception.ToString());
			}
		}

		/// <summary>
		/// Same flow as previewButton_Click but opens the print dialog. Any failure, including a
		/// missing owner window, is logged and not shown.
		/// </summary>
		void printButton_Click(object sender, EventArgs e)
		{
			try
			{
				using (YearStatisticsPrintDocument documentToPrint = preparePrintDocument())
				{
					if (documentToPrint == null)
					{
						return;
					}
					Drucker printer = getOutputPrinter();
					if (printer != null)
					{
						printer.newPrintDialog(documentToPrint, this);
					}
				}
			}
			catch (Exception exception)
			{
				exceptionHandler.logException("An error occured when printing V2 statistics: " + exception.ToString());
			}
		}

		/// <summary>
		/// Printing goes through the owning main window's printer object. A form opened without
		/// that owner throws here, and the click handlers log it.
		/// </summary>
		Drucker getOutputPrinter()
		{
			Main.Form1 main = Owner as Main.Form1;
			if (main == null)
			{
				throw new InvalidOperationException("V2 printing requires the owning MyMicroBalance main window.");
			}
			return main.getDruckerObject();
		}

		private TextBox groupSearch;
		private Panel groupSearchHost;
		private ComboBox groupDepth, monthFilter;
		private Label groupViewLabel;
		/// <summary>
		/// True while setFilterLanguage swaps item texts, so the filter handlers ignore the change
		/// events this raises.
		/// </summary>
		bool translatingFilters;
		Datamodel.Datamodel datamodel;
		Function.Statistics.YearStatisticsDataReader dataReader;
		string initialAccountId;
		YearStatisticsGridBinder gridBinder;
		YearStatisticsResult result;
		YearNavigation yearNavigation;
		FlowLayoutPanel printCommands;
		string viewSummary;
		/// <summary>
		/// Rebuilds categoryOptions into two rows: the search box with its icon, group-depth list
		/// and income, expense and balance boxes, then hide-zeros and a column button. It also adds
		/// the month filter, a column button on the KPI and top-ten rows, and totals footers for
		/// the category and history grids. The combo boxes get empty placeholder items here;
		/// setFilterLanguage replaces the texts. It needs viewCommands to hold the category, month
		/// and KPI pages already.
		/// </summary>
		private void initFilters(DataGridView categories, DataGridView history)
		{
			categoryOptions.Controls.Clear();
			categoryOptions.Dock = DockStyle.Fill;
			categoryOptions.FlowDirection = FlowDirection.TopDown;
			categoryOptions.WrapContents = false;
			categoryOptions.Margin = Padding.Empty;
			FlowLayoutPanel categoryCommands = new FlowLayoutPanel { AutoSize = true, WrapContents = true, Margin = Padding.Empty };
			FlowLayoutPanel categoryFieldCommands = new FlowLayoutPanel { AutoSize = true, WrapContents = true, Margin = new Padding(0, 3, 0, 0) };
			Panel searchBorder = new Panel { Size = new Size(245, 32), BorderStyle = BorderStyle.FixedSingle, Margin = new Padding(0, 1, 9, 3) };
			groupSearchHost = searchBorder;
			Image searchIcon = YearStatisticsText.icon("search");
			PictureBox searchIconBox = new PictureBox { Image = searchIcon, SizeMode = PictureBoxSizeMode.CenterImage, Dock = DockStyle.Left, Width = 28 };
			// The icon image is disposed together with its PictureBox.
			searchIconBox.Disposed += delegate { searchIcon.Dispose(); };
			groupSearch = new YearStatisticsSearchBox { BorderStyle = BorderStyle.None, Dock = DockStyle.Fill, Margin = Padding.Empty };
			Panel searchInput = new Panel { Dock = DockStyle.Fill, Padding = new Padding(1, 4, 3, 1) };
			searchInput.Controls.Add(groupSearch);
			searchBorder.Controls.Add(searchInput);
			searchBorder.Controls.Add(searchIconBox);
			groupViewLabel = new Label { AutoSize = true, Margin = new Padding(0, 6, 5, 0) };
			groupDepth = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 170, Margin = new Padding(0, 1, 9, 3) };
			// Two entries: index 0 shows main categories only, and index 1 includes subcategories,
			// as bindDetails and updateViewStatus read them.
			groupDepth.Items.AddRange(new object[] { string.Empty, string.Empty });
			groupDepth.SelectedIndex = 0;
			categoryCommands.Controls.AddRange(new Control[] { searchBorder, groupViewLabel, groupDepth, showIncome, showExpenses, showBalance });
			foreach (CheckBox option in new[] { showIncome, showExpenses, showBalance, hideZeros })
			{
				option.Margin = new Padding(0, 5, 12, 5);
			}
			categoryFieldCommands.Controls.Add(hideZeros);
			categoryFieldCommands.Controls.Add(createColumnButton());
			categoryOptions.Controls.AddRange(new Control[] { categoryCommands, categoryFieldCommands });
			viewCommands[categoryTab].Controls.Add(categoryOptions, 0, 0);
			groupSearch.TextChanged += filter_Changed;
			groupDepth.SelectedIndexChanged += filter_Changed;
			monthFilter = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 230, Margin = new Padding(0, 2, 10, 0) };
			// Three entries, read by applyMonthFilter: 0 shows all months, 1 months with entries,
			// 2 months with a negative balance.
			monthFilter.Items.AddRange(new object[] { string.Empty, string.Empty, string.Empty });
			monthFilter.SelectedIndex = 0;
			FlowLayoutPanel monthCommands = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill };
			monthCommands.Controls.Add(monthFilter);
			monthCommands.Controls.Add(createColumnButton());
			viewCommands[monthTab].Controls.Add(monthCommands, 0, 0);
			monthFilter.SelectedIndexChanged += monthFilter_Changed;
			viewCommands[kpiTab].Controls.Add(createColumnButton(), 0, 0);
			((FlowLayoutPanel)highest.Parent).Controls.Add(createColumnButton());
			addGroupFooter(categories);
			addGroupFooter(history);

		}

		/// <summary>
		/// Every column button is kept in columnButtons so translation, license enabling and
		/// license tooltips can reach it.
		/// </summary>
		private Button createColumnButton()
		{
			Button button = new Button { AutoSize = true, Height = 29, MinimumSize = new Size(85, 29), UseVisualStyleBackColor = true, Margin = new Padding(0, 0, 6, 0) };
			button.Click += columns_Click;
			columnButtons.Add(button);
			return button;
		}

		/// <summary>
		/// Builds a checkable menu of the selected tab's grid columns in display order. Index 0 is
		/// disabled, so the first column can't be hidden, which matches restoreColumns. On the
		/// top-ten tab the menu is built from the first grid found on the page, and each toggle
		/// goes to both top-ten grids. They are saved under one setting and any footers are synced.
		/// </summary>
		private void columns_Click(object sender, EventArgs e)
		{
			if (!hasValidLicense)
			{
				return;
			}
			DataGridView grid = findStatisticsGrid(tabs.SelectedTab);
			ContextMenuStrip menu = new ContextMenuStrip(components);
			IEnumerable<DataGridView> grids = tabs.SelectedTab == topTenTab
				? new[] { findStatisticsGrid(incomeTopBox), findStatisticsGrid(expenseTopBox) }
				: new[] { grid };
			foreach (DataGridViewColumn column in grid.Columns.Cast<DataGridViewColumn>().OrderBy(item => item.DisplayIndex))
			{
				int index = column.Index;
				ToolStripMenuItem item = new ToolStripMenuItem(column.HeaderText)
				{
					Checked = column.Visible,
					CheckOnClick = true,
					Enabled = index != 0
				};
				item.CheckedChanged += delegate
				{
					foreach (DataGridView currentGrid in grids)
					{
						currentGrid.Columns[index].Visible = item.Checked;
					}
					saveColumnVisibility(grid);
					foreach (DataGridView currentGrid in grids)
					{
						if (groupFooters.ContainsKey(currentGrid))
						{
							syncFooterColumns(currentGrid);
						}
					}
				};
				menu.Items.Add(item);
			}
			// Disposal is posted with BeginInvoke so the menu is released after its Closed event
			// has finished, not from inside it.
			menu.Closed += delegate { BeginInvoke((Action)menu.Dispose); };
			menu.Show((Control)sender, new Point(0, ((Control)sender).Height));
		}

		/// <summary>
		/// Creates a header-less, bold totals grid docked at the bottom of the grid's parent.
		/// BringToFront on the grid makes its fill docking use the space left above the footer.
		/// Width, column order and scrolling of the grid are copied to the footer whenever they
		/// change.
		/// </summary>
		void addGroupFooter(DataGridView grid)
		{
			DataGridView footer = createDetailGrid(grid.Name + "Total");
			styleGrid(footer);
			footer.ColumnHeadersVisible = false;
			footer.TabStop = false;
			footer.ScrollBars = ScrollBars.None;
			footer.Dock = DockStyle.Bottom;
			footer.Height = 32;
			footer.DefaultCellStyle.Font = new Font(Font, FontStyle.Bold);
			Font totalFont = footer.DefaultCellStyle.Font;
			// The bold font is created here and disposed when the footer is disposed.
			footer.Disposed += delegate { totalFont.Dispose(); };
			grid.Parent.Controls.Add(footer);
			grid.BringToFront();
			groupFooters.Add(grid, footer);
			grid.ColumnWidthChanged += delegate { syncFooterColumns(grid); };
			grid.ColumnDisplayIndexChanged += delegate { syncFooterColumns(grid); };
			grid.Scroll += delegate { syncFooterColumns(grid); };
			footer.CellFormatting += delegate(object sender, DataGridViewCellFormattingEventArgs e)
			{
				if (e.Value is double)
				{
					double value = (double)e.Value;
					// Doubles are formatted as money, except column 5 of the category grid. That
					// column is already a percentage and shows one decimal, so 12.34 becomes "12.3
					// %".
					e.Value = grid.Name == "categoryGrid" && e.ColumnIndex == 5 ? value.ToString("F1") + " %" : formatMoney(value);
					e.FormattingApplied = true;
					// In the category grid, columns 3 and beyond stay black. Other values are red
					// below zero, green above and black at zero.
					e.CellStyle.ForeColor = grid.Name == "categoryGrid" && e.ColumnIndex >= 3 ? Color.Black
						: value < 0 ? Color.Red : value > 0 ? Color.Green : Color.Black;
				}
				if (e.ColumnIndex > 0)
				{
					e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
				}
			};
		}

		/// <summary>
		/// Does nothing until bindGroupFooters has cloned the columns, so the column counts must
		/// match. Display indices are assigned in ascending order of the grid's order, so each
		/// assignment puts one column in place without pushing an earlier one out of position.
		/// </summary>
		void syncFooterColumns(DataGridView grid)
		{
			DataGridView footer;
			if (!groupFooters.TryGetValue(grid, out footer) || footer.Columns.Count != grid.Columns.Count)
			{
				return;
			}
			foreach (DataGridViewColumn column in grid.Columns)
			{
				DataGridViewColumn footerColumn = footer.Columns[column.Index];
				footerColumn.Width = column.Width;
				footerColumn.Visible = column.Visible;
			}
			foreach (DataGridViewColumn column in grid.Columns.Cast<DataGridViewColumn>().OrderBy(item => item.DisplayIndex))
			{
				footer.Columns[column.Index].DisplayIndex = column.DisplayIndex;
			}
			footer.HorizontalScrollingOffset = grid.HorizontalScrollingOffset;
		}

		/// <summary>
		/// Columns are cloned once from the detail grid with auto-size and sorting off, so column
		/// indices match one to one. Totals rows come from the category binder for the category
		/// grid and from the history binder for any other grid. A footer with no totals rows is
		/// hidden.
		/// </summary>
		void bindGroupFooters()
		{
			foreach (KeyValuePair<DataGridView, DataGridView> item in groupFooters)
			{
				DataGridView grid = item.Key;
				DataGridView footer = item.Value;
				footer.Rows.Clear();
				if (footer.Columns.Count == 0)
				{
					foreach (DataGridViewColumn column in grid.Columns)
					{
						DataGridViewColumn footerColumn = (DataGridViewColumn)column.Clone();
						footerColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
						footerColumn.MinimumWidth = 2;
						footerColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
						footer.Columns.Add(footerColumn);
					}
				}
				YearStatisticsDetailGridBinder binder = grid.Name == "categoryGrid" ? categoryBinder : historyBinder;
				foreach (object[] total in binder.Totals)
				{
					footer.Rows.Add(total);
				}
				// Each row gets at least 30 px, or the font height plus 12: a 17 px font gives 30
				// and a 23 px font gives 35. Two extra pixels leave room for the border.
				footer.Height = Math.Max(1, footer.Rows.Count) * Math.Max(30, Font.Height + 12) + 2;
				foreach (DataGridViewRow row in footer.Rows)
				{
					row.Height = Math.Max(30, Font.Height + 12);
					row.DefaultCellStyle.BackColor = Color.FromArgb(241, 243, 245);
				}
				footer.Visible = footer.Rows.Count > 0;
				footer.ClearSelection();
				fitFooter(grid);
				syncFooterColumns(grid);
			}
			updateViewStatus();
		}

		/// <summary>
		/// First sizes each footer column to its grid column's content width and lets fitValues
		/// widen it for the totals. The grid column is then widened to at least that width so the
		/// totals fit, and the sync copies the final widths back. The first column is skipped.
		/// </summary>
		void fitFooter(DataGridView grid)
		{
			DataGridView footer = groupFooters[grid];
			YearStatisticsGrid statisticsGrid = (YearStatisticsGrid)grid;
			foreach (DataGridViewColumn column in footer.Columns)
			{
				column.Width = statisticsGrid.contentWidth(grid.Columns[column.Index]);
			}
			YearStatisticsGridLayout.fitValues(footer);
			footer.Height = Math.Max(1, footer.Rows.Count) * footer.RowTemplate.Height + 2;
			foreach (DataGridViewColumn column in footer.Columns)
			{
				if (column.Index > 0 && column.Visible)
				{
					statisticsGrid.fitColumn(grid.Columns[column.Index], Math.Max(statisticsGrid.contentWidth(grid.Columns[column.Index]), column.Width));
				}
			}
			syncFooterColumns(grid);
		}

		/// <summary>
		/// Only the group depth is saved. The search text is used for the current bind and is not
		/// kept.
		/// </summary>
		void filter_Changed(object sender, EventArgs e)
		{
			if (translatingFilters || restoringSettings)
			{
				return;
			}
			if (sender == groupDepth)
			{
				settingsParameter.YearStatisticsV2GroupDepth = groupDepth.SelectedIndex;
			}
			bindDetails();
		}

		/// <summary>
		/// Rows tagged with Month 0 are the year total and always stay visible. They only switch
		/// caption when a filter is active, because hiding rows does not change the total's values.
		/// Rows with no month tag are left as they are. Filter 1 keeps months with at least one
		/// income or expense entry, and filter 2 keeps months with a balance below zero.
		/// </summary>
		private void applyMonthFilter()
		{
			if (monthFilter == null)
			{
				return;
			}
			monthGrid.CurrentCell = null;
			foreach (DataGridViewRow row in monthGrid.Rows)
			{
				YearStatisticsMonthResult month = row.Tag as YearStatisticsMonthResult;
				if (month != null)
				{
					row.Visible = month.Month == 0 || monthFilter.SelectedIndex == 0
						|| (monthFilter.SelectedIndex == 1 ? month.IncomeCount + month.ExpenseCount > 0 : month.Balance < 0);
					if (month.Month == 0)
					{
						row.Cells[0].Value = monthFilter.SelectedIndex == 0 ? Dictionary.getWord("total2") : Dictionary.getWord("stats_v2_full_year");
					}
				}
			}
			updateViewStatus();
		}

		/// <summary>
		/// Returns early until the label exists. The account line shows accounts in the result
		/// against accounts in the list. viewSummary is also the print subtitle, so it is built for
		/// every tab: a no-accounts text, category counts, visible months (the total row is
		/// excluded) or the year's occurrence count.
		/// </summary>
		private void updateViewStatus()
		{
			if (accountLabel == null)
			{
				return;
			}
			accountLabel.Text = string.Format(Dictionary.getWord("stats_v2_accounts_summary"), result == null ? 0 : result.Snapshot.Accounts.Count, accountPicker.Items.Count);
			bool categoryView = tabs.SelectedTab == categoryTab || tabs.SelectedTab == historyTab;
			YearStatisticsDetailGridBinder detailBinder = tabs.SelectedTab == historyTab ? historyBinder : categoryBinder;
			viewSummary = result == null || result.Snapshot.Accounts.Count == 0 ? Dictionary.getWord("stats_v2_no_accounts")
				: categoryView ? string.Format(Dictionary.getWord(groupDepth.SelectedIndex == 0 ? "stats_v2_status_main_categories" : "stats_v2_status_categories"), detailBinder.VisibleCategoryCount, detailBinder.VisibleEntryCount)
				: tabs.SelectedTab == monthTab ? string.Format(Dictionary.getWord("stats_v2_status_months"), monthGrid.Rows.Cast<DataGridViewRow>().Count(row => row.Visible && ((YearStatisticsMonthResult)row.Tag).Month != 0))
				: string.Format(Dictionary.getWord("stats_v2_status_year"), result.Snapshot.Occurrences.Count, result.Snapshot.Selection.Year);
		}

		/// <summary>
		/// Returns early until initFilters has created the controls. translatingFilters stays set
		/// in the finally block so item-text swaps never fire a filter change. License tooltips are
		/// rebuilt last so they get the new words.
		/// </summary>
		private void setFilterLanguage()
		{
			if (groupDepth == null)
			{
				return;
			}
			translatingFilters = true;
			try
			{
				groupViewLabel.Text = Dictionary.getWord("stats_v2_view");
				groupDepth.Items[0] = Dictionary.getWord("stats_v2_main_categories");
				groupDepth.Items[1] = Dictionary.getWord("stats_v2_include_subcategories");
				monthFilter.Items[0] = Dictionary.getWord("stats_v2_all_months");
				monthFilter.Items[1] = Dictionary.getWord("stats_v2_months_with_entries");
				monthFilter.Items[2] = Dictionary.getWord("stats_v2_months_negative");
				groupSearch.AccessibleName = Dictionary.getWord("stats_v2_search_categories");
				((YearStatisticsSearchBox)groupSearch).Prompt = groupSearch.AccessibleName;
				toolTip.SetToolTip(groupSearch, groupSearch.AccessibleName);
				groupDepth.AccessibleName = groupViewLabel.Text;
				monthFilter.AccessibleName = Dictionary.getWord("stats_v2_month_filter");
				showIncome.Text = Dictionary.getWord("earnings");
				showExpenses.Text = Dictionary.getWord("expenditures");
				showBalance.Text = Dictionary.getWord("balance");
				hideZeros.Text = Dictionary.getWord("stats_v2_hide_zero_values");
				foreach (Button button in columnButtons)
				{
					button.Text = Dictionary.getWord("columns") + " ▾";
				}
				updateLicenseToolTips();
			}
			finally
			{
				translatingFilters = false;
			}
		}

		/// <summary>
		/// Rebuilds the whole window: a coloured header with title and year navigation, and a split
		/// workspace with the account list on the left and tabs on the right. The hidden
		/// yearSelector moves into the header and still holds the year value. Tabs are reordered,
		/// and each page gets a command row. The top-ten tab is rebuilt side by side, and every
		/// grid is styled. The layout panel built by InitializeComponent is captured first and
		/// disposed once its controls have been moved, and the leftovers of initDetailViews go with
		/// it.
		/// </summary>
		void initAppearance(Parameter parameter, StyleColors colors)
		{
			outputStyleColors = colors;
			SuspendLayout();
			try
			{
				// detailOptions_Changed was hooked to tab changes in initDetailViews. It is
				// removed here, and view_Changed takes over tab switches.
				tabs.SelectedIndexChanged -= detailOptions_Changed;
				Control generatedControl = Controls[0];
				DataGridView categories = findStatisticsGrid(categoryTab);
				DataGridView history = findStatisticsGrid(historyTab);
				DataGridView incomes = findStatisticsGrid(incomeTopBox);
				DataGridView expenses = findStatisticsGrid(expenseTopBox);
				Control resultOptions = highest.Parent;
				Font = new Font("Segoe UI", 10F);
				AutoScaleDimensions = new SizeF(7F, 17F);
				ClientSize = new Size(1240, 710);
				MinimumSize = new Size(916, 539);
				ShowInTaskbar = false;
				MinimizeBox = false;
				BackColor = SystemColors.Control;
				Panel header = new Panel { Dock = DockStyle.Top, Height = 60, BackColor = colors.grpxHeaderBgColor[parameter.getStyleNumber()] };
				titleLabel.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
				titleLabel.Padding = new Padding(15, 0, 0, 0);
				titleLabel.BackColor = header.BackColor;
				titleLabel.ForeColor = colors.lblForeColorHighContrast[parameter.getStyleNumber()];
				titleLabel.Dock = DockStyle.Fill;
				yearNavigation = new YearNavigation { Dock = DockStyle.Fill, Margin = Padding.Empty, BackColor = header.BackColor };
				yearNavigation.colorizeControl(colors, parameter);
				foreach (Control control in yearNavigation.Controls)
				{
					if (control is Label)
					{
						control.Font = new Font("Segoe UI", control.Name == "lblCurrentYear" ? 13F : 10F, FontStyle.Bold);
					}
				}
				yearNavigation.OnYearChangeEvent += navigation_YearChanged;
				Panel rightBorder = new Panel { Dock = DockStyle.Right, Width = 330, Padding = new Padding(10, 8, 10, 8) };
				rightBorder.Controls.Add(yearNavigation);
				header.Controls.Add(titleLabel);
				header.Controls.Add(rightBorder);
				yearSelector.Visible = yearLabel.Visible = false;
				header.Controls.Add(yearSelector);
				header.Controls.Add(yearLabel);
				SplitContainer workspace = new SplitContainer
				{
					Dock = DockStyle.Fill,
					FixedPanel = FixedPanel.Panel1,
					Size = new Size(1240, 600),
					SplitterDistance = 210,
					SplitterWidth = 4,
					Panel1MinSize = 160,
					Panel2MinSize = 500
				};
				workspace.Panel1.Padding = new Padding(12, 12, 10, 6);
				accountLabel.Height = 30;
				accountLabel.Font = new Font(Font, FontStyle.Bold);
				accountLabel.Dock = DockStyle.Top;
				selectAllAccounts.Padding = new Padding(0, 3, 0, 8);
				accountPicker.Font = Font;
				accountPicker.BorderStyle = BorderStyle.None;
				accountPicker.BackColor = SystemColors.Control;
				accountPicker.Dock = DockStyle.Fill;
				workspace.Panel1.Controls.Add(accountPicker);
				workspace.Panel1.Controls.Add(selectAllAccounts);
				workspace.Panel1.Controls.Add(accountLabel);
				workspace.Panel2.Padding = new Padding(0, 8, 10, 0);
				workspace.Panel2.Controls.Add(tabs);
				tabs.Font = Font;
				tabs.Padding = new Point(10, 10);
				tabs.ItemSize = new Size(0, 38);
				tabs.TabPages.Clear();
				// Fixed tab order: key indicators, months, categories, history, top ten.
				tabs.TabPages.AddRange(new[] { kpiTab, monthTab, categoryTab, historyTab, topTenTab });
				foreach (TabPage page in tabs.TabPages)
				{
					page.BackColor = Color.White;
					page.Padding = new Padding(8, 0, 8, 8);
					TableLayoutPanel commands = new TableLayoutPanel
					{
						Dock = DockStyle.Top,
						AutoSize = true,
						MinimumSize = new Size(0, 50),
						Padding = new Padding(0, 6, 0, 6),
						ColumnCount = 2,
						RowCount = 1
					};
					commands.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
					commands.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
					commands.RowStyles.Add(new RowStyle(SizeType.AutoSize));
					// Each page's command row is docked at the top. The grids brought to front
					// below then fill the space under it.
					viewCommands.Add(page, commands);
					commands.SizeChanged += viewCommands_SizeChanged;
					page.Controls.Add(commands);
				}
				printCommands = new FlowLayoutPanel
				{
					AutoSize = true,
					WrapContents = false,
					Anchor = AnchorStyles.Top | AnchorStyles.Right,
					Margin = Padding.Empty
				};
				prepareIconButton(printButton, "printer");
				prepareIconButton(previewButton, "file-search-corner");
				printCommands.Controls.Add(printButton);
				printCommands.Controls.Add(previewButton);
				resultOptions.Dock = DockStyle.Fill;
				viewCommands[topTenTab].Controls.Add(resultOptions, 0, 0);
				initFilters(categories, history);
				monthGrid.BringToFront();
				categories.BringToFront();
				history.BringToFront();
				// Still the layout from initDetailViews, because the command row was appended
				// after it. It is replaced with new side-by-side group boxes, and disposing it
				// also disposes the old group boxes.
				Control oldTopLayout = topTenTab.Controls[0];
				TableLayoutPanel topLayout = new TableLayoutPanel
				{
					Dock = DockStyle.Fill,
					ColumnCount = 2,
					RowCount = 1,
					Margin = Padding.Empty
				};
				topLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
				topLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
				topLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
				incomeTopBox = new GroupBox { Dock = DockStyle.Fill, Margin = new Padding(0, 0, 5, 0) };
				expenseTopBox = new GroupBox { Dock = DockStyle.Fill, Margin = Padding.Empty };
				incomeTopBox.Controls.Add(incomes);
				expenseTopBox.Controls.Add(expenses);
				topLayout.Controls.Add(incomeTopBox, 0, 0);
				topLayout.Controls.Add(expenseTopBox, 1, 0);
				oldTopLayout.Dispose();
				topTenTab.Controls.Add(topLayout);
				topLayout.BringToFront();
				styleKpiLayout();
				foreach (DataGridView grid in new[] { monthGrid, categories, history, incomes, expenses, kpiGrid })
				{
					styleGrid(grid);
				}
				Controls.Add(workspace);
				Controls.Add(header);
				workspace.BringToFront();
				// The KPI tab is selected before view_Changed is hooked. The Shown event later
				// runs the first fitting pass.
				tabs.SelectedTab = kpiTab;
				positionViewCommands();
				generatedControl.Dispose();
				tabs.SelectedIndexChanged += view_Changed;
				Shown += view_Changed;
				FontChanged += statisticsFont_Changed;
			}
			finally
			{
				ResumeLayout(true);
			}
		}

		/// <summary>
		/// Escape closes the dialog with a Cancel result from any focused control.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData == Keys.Escape)
			{
				DialogResult = DialogResult.Cancel;
				Close();
				return true;
			}
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Icon-only flat button. The image is disposed with the button.
		/// </summary>
		void prepareIconButton(Button button, string name)
		{
			Image icon = YearStatisticsText.icon(name);
			button.Image = icon;
			button.Disposed += delegate { icon.Dispose(); };
			button.Text = string.Empty;
			button.Size = new Size(40, 38);
			button.Margin = new Padding(2, 0, 0, 0);
			button.FlatStyle = FlatStyle.Flat;
			button.FlatAppearance.BorderSize = 1;
			button.FlatAppearance.BorderColor = Color.FromArgb(178, 188, 198);
			button.FlatAppearance.MouseOverBackColor = Color.FromArgb(227, 244, 249);
			button.BackColor = Color.White;
		}

		void styleGrid(DataGridView grid)
		{
			grid.Font = Font;
			grid.EnableHeadersVisualStyles = false;
			grid.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(247, 248, 250);
			grid.ColumnHeadersDefaultCellStyle.ForeColor = Color.Black;
			grid.ColumnHeadersDefaultCellStyle.SelectionBackColor = grid.ColumnHeadersDefaultCellStyle.BackColor;
			grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			grid.ColumnHeadersHeight = 32;
			grid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
			grid.CellBorderStyle = DataGridViewCellBorderStyle.Single;
			grid.GridColor = Color.FromArgb(227, 230, 234);
			grid.RowsDefaultCellStyle.BackColor = Color.White;
			grid.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(250, 251, 252);
			grid.DefaultCellStyle.SelectionBackColor = Color.FromArgb(204, 230, 240);
			grid.DefaultCellStyle.SelectionForeColor = Color.Black;
			YearStatisticsGridLayout.fitValues(grid);
		}

		/// <summary>
		/// Turns the auto-sized KPI summary into two equal rows. kpiSummary_SizeChanged sets their
		/// height from the card content, and the container minimum grows to 470 px. The
		/// special-month strip gets padding, its scroll-width handler and its row height computed
		/// once right away.
		/// </summary>
		void styleKpiLayout()
		{
			Panel viewport = (Panel)kpiTab.Controls[0];
			TableLayoutPanel container = (TableLayoutPanel)viewport.Controls[0];
			container.MinimumSize = new Size(0, 470);
			viewport.VisibleChanged += kpiViewport_SizeChanged;
			TableLayoutPanel summary = (TableLayoutPanel)container.GetControlFromPosition(0, 0);
			summary.Padding = Padding.Empty;
			summary.MinimumSize = new Size(0, 170);
			summary.AutoSize = false;
			summary.Height = 170;
			summary.RowStyles.Clear();
			summary.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
			summary.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
			summary.SizeChanged += kpiSummary_SizeChanged;
			foreach (Control card in summary.Controls)
			{
				card.Padding = new Padding(10);
				card.Margin = new Padding(3);
			}
			foreach (Label caption in kpiCaptions)
			{
				caption.ForeColor = Color.DimGray;
				caption.Margin = new Padding(0, 0, 0, 6);
			}
			foreach (Label value in kpiValues)
			{
				value.Margin = Padding.Empty;
			}
			FlowLayoutPanel months = (FlowLayoutPanel)container.GetControlFromPosition(0, 2);
			months.Padding = new Padding(10, 4, 10, 4);
			months.Layout += specialMonths_Layout;
			months.Margin = new Padding(3, 6, 3, 0);
			specialMonths_FontChanged(months, EventArgs.Empty);
			foreach (Label month in specialMonths)
			{
				month.ForeColor = Color.DimGray;
			}
			viewport.BringToFront();
		}

		/// <summary>
		/// Makes the strip's row tall enough for one line of text plus padding, margin and a
		/// horizontal scrollbar. For example, a 17 px font, 8 px padding, 6 px margin and a 17 px
		/// scrollbar give 48 px. Until the strip sits in a TableLayoutPanel there is no row to set.
		/// </summary>
		private void specialMonths_FontChanged(object sender, EventArgs e)
		{
			Control panel = (Control)sender;
			TableLayoutPanel parent = panel.Parent as TableLayoutPanel;
			if (parent == null)
			{
				return;
			}
			parent.RowStyles[2].Height = panel.Font.Height + panel.Padding.Vertical + panel.Margin.Vertical + SystemInformation.HorizontalScrollBarHeight;
		}

		/// <summary>
		/// The strip does not wrap, so its scroll width is the sum of the labels' preferred widths
		/// and margins plus the padding. It is assigned only when it changes, so an unchanged value
		/// does not start another layout.
		/// </summary>
		private void specialMonths_Layout(object sender, LayoutEventArgs e)
		{
			FlowLayoutPanel panel = (FlowLayoutPanel)sender;
			int width = panel.Padding.Horizontal;
			foreach (Control month in panel.Controls)
			{
				width += month.GetPreferredSize(Size.Empty).Width + month.Margin.Horizontal;
			}
			if (panel.AutoScrollMinSize.Width != width)
			{
				panel.AutoScrollMinSize = new Size(width, 0);
			}
		}

		/// <summary>
		/// Widths under 3 px occur during early layout and are skipped. Each card is measured at a
		/// third of the width minus its margins, and the tallest card, at least 85 px, sets both
		/// rows. For example, if every card needs 76 px, both rows use 85 and the summary is 170 px
		/// high.
		/// </summary>
		private void kpiSummary_SizeChanged(object sender, EventArgs e)
		{
			TableLayoutPanel summary = (TableLayoutPanel)sender;
			if (summary.ClientSize.Width < 3)
			{
				return;
			}
			int cardHeight = 85;
			foreach (Control card in summary.Controls)
			{
				cardHeight = Math.Max(cardHeight, card.GetPreferredSize(new Size(Math.Max(1, summary.ClientSize.Width / 3 - card.Margin.Horizontal), 0)).Height + card.Margin.Vertical);
			}
			int height = cardHeight * 2;
			if (summary.MinimumSize.Height != height)
			{
				summary.MinimumSize = new Size(0, height);
			}
			if (summary.Height != height)
			{
				summary.Height = height;
			}
		}

		/// <summary>
		/// Depth-first search that returns the first grid in Controls order, or null. On a page
		/// with two grids, only the first is found, so callers reach the expense top-ten grid
		/// through its own box.
		/// </summary>
		private DataGridView findStatisticsGrid(Control parent)
		{
			if (parent is DataGridView)
			{
				return (DataGridView)parent;
			}
			foreach (Control child in parent.Controls)
			{
				DataGridView grid = findStatisticsGrid(child);
				if (grid != null)
				{
					return grid;
				}
			}
			return null;
		}

		/// <summary>
		/// Moves the one shared print panel into the selected tab's command row. The category
		/// options go to the category or history row, because the two tabs share one options panel.
		/// </summary>
		private void positionViewCommands()
		{
			if (printCommands == null || tabs.SelectedTab == null)
			{
				return;
			}
			TableLayoutPanel commands = viewCommands[tabs.SelectedTab];
			if (printCommands.Parent != commands)
			{
				commands.Controls.Add(printCommands, 1, 0);
			}
			bool categoryView = tabs.SelectedTab == categoryTab || tabs.SelectedTab == historyTab;
			if (categoryView && categoryOptions.Parent != commands)
			{
				commands.Controls.Add(categoryOptions, 0, 0);
			}
			categoryOptions.Visible = categoryView;
			viewCommands_SizeChanged(commands, EventArgs.Empty);
			updateViewStatus();
		}

		/// <summary>
		/// Limits the category options to the row width minus 96 px, with at least 200 px, leaving
		/// room for the print panel. A 700 px row gives 604 px. Each child is limited to that width
		/// less its own margins, so they wrap instead of overlapping.
		/// </summary>
		private void viewCommands_SizeChanged(object sender, EventArgs e)
		{
			TableLayoutPanel commands = (TableLayoutPanel)sender;
			if (categoryOptions.Parent != commands)
			{
				return;
			}
			int width = Math.Max(200, commands.ClientSize.Width - 96);
			categoryOptions.MaximumSize = new Size(width, 0);
			foreach (Control option in categoryOptions.Controls)
			{
				option.MaximumSize = new Size(width - option.Margin.Horizontal, 0);
			}
		}

		/// <summary>
		/// Runs on tab change and on Shown. A grid laid out while hidden is fitted again when its
		/// tab is shown, together with its footer, and the expense top-ten grid is fitted on its
		/// own.
		/// </summary>
		private void view_Changed(object sender, EventArgs e)
		{
			saveLastTab();
			positionViewCommands();
			if (tabs.SelectedTab == null)
			{
				return;
			}
			DataGridView grid = findStatisticsGrid(tabs.SelectedTab);
			if (grid != null)
			{
				YearStatisticsGridLayout.fitValues(grid);
				if (groupFooters.ContainsKey(grid))
				{
					fitFooter(grid);
				}
			}
			if (tabs.SelectedTab == topTenTab)
			{
				YearStatisticsGridLayout.fitValues(findStatisticsGrid(expenseTopBox));
			}
		}

		/// <summary>
		/// Returns early until initAppearance has built yearNavigation.
		/// </summary>
		private void setAppearanceLanguage()
		{
			if (yearNavigation == null)
			{
				return;
			}
			yearNavigation.LabelText = Dictionary.getWord("selectyear");
			setFilterLanguage();
			positionViewCommands();
			updateYearCaption((int)yearSelector.Value);
		}

		private void updateYearCaption(int year)
		{
			titleLabel.Text = Dictionary.getWord("yearoverview") + " " + year.ToString() + " - " + Dictionary.getWord("statistics");
			if (yearNavigation != null)
			{
				yearNavigation.CurrentYear = year;
			}
		}

		/// <summary>
		/// Writes the navigation's year into the hidden selector, whose ValueChanged runs the
		/// refresh. A year outside 1 to 9998 is rejected by putting the navigation back to the
		/// selector's year.
		/// </summary>
		void navigation_YearChanged()
		{
			try
			{
				int year = yearNavigation.CurrentYear;
				if (year < yearSelector.Minimum || year > yearSelector.Maximum)
				{
					yearNavigation.CurrentYear = (int)yearSelector.Value;
				}
				else
				{
					yearSelector.Value = year;
				}
			}
			catch (Exception ex)
			{
				exceptionHandler.logException("An error occured when navigating V2 years: " + ex);
			}
		}

		/// <summary>
		/// Passes a new form font to the tabs, the account list, every grid and the footers, then
		/// fits the footers again. The expense top-ten grid is set separately because the page
		/// search finds only the first grid.
		/// </summary>
		private void statisticsFont_Changed(object sender, EventArgs e)
		{
			tabs.Font = accountPicker.Font = Font;
			foreach (TabPage page in tabs.TabPages)
			{
				DataGridView grid = findStatisticsGrid(page);
				if (grid != null)
				{
					grid.Font = Font;
				}
			}
			findStatisticsGrid(expenseTopBox).Font = Font;
			foreach (KeyValuePair<DataGridView, DataGridView> footer in groupFooters)
			{
				footer.Value.Font = Font;
				fitFooter(footer.Key);
			}
		}

		/// <summary>
		/// Without a license, account choice, search and column buttons are disabled. Their
		/// backgrounds are greyed to show it.
		/// </summary>
		private void initLicenseFeatures()
		{
			accountPicker.Enabled = selectAllAccounts.Enabled = hasValidLicense;
			accountPicker.BackColor = hasValidLicense ? SystemColors.Control : SystemColors.ControlLight;
			groupSearchHost.Enabled = hasValidLicense;
			groupSearch.BackColor = hasValidLicense ? SystemColors.Window : SystemColors.Control;
			foreach (Button button in columnButtons)
			{
				button.Enabled = hasValidLicense;
			}
		}

		/// <summary>
		/// Runs after each bind without a license, so no grid keeps hidden columns from earlier
		/// saved settings.
		/// </summary>
		private void showAllColumnsWithoutLicense()
		{
			if (hasValidLicense)
			{
				return;
			}
			foreach (DataGridView grid in new[] { monthGrid, kpiGrid, findStatisticsGrid(categoryTab), findStatisticsGrid(historyTab),
				findStatisticsGrid(incomeTopBox), findStatisticsGrid(expenseTopBox) })
			{
				foreach (DataGridViewColumn column in grid.Columns)
				{
					column.Visible = true;
				}
			}
		}

		/// <summary>
		/// Old filters are removed first, so translating again does not leave extra filters
		/// registered. With a license there are no license tooltips at all.
		/// </summary>
		private void updateLicenseToolTips()
		{
			removeLicenseToolTips();
			if (hasValidLicense)
			{
				return;
			}
			addLicenseToolTip(new Control[] { accountPicker, selectAllAccounts }, Dictionary.getWord("stats_v2_vip_accounts"));
			addLicenseToolTip(new Control[] { groupSearch, groupSearchHost }, Dictionary.getWord("stats_v2_vip_search"));
			addLicenseToolTip(columnButtons.Cast<Control>().ToArray(), Dictionary.getWord("stats_v2_vip_columns"));
		}

		/// <summary>
		/// Sets a tooltip and an accessible description on each control, then registers a
		/// LicenseToolTipFilter with Application. The filter is tracked so removeLicenseToolTips
		/// and Dispose can unregister it.
		/// </summary>
		private void addLicenseToolTip(Control[] controls, string text)
		{
			foreach (Control control in controls)
			{
				toolTip.SetToolTip(control, text);
				control.AccessibleDescription = text;
			}
			LicenseToolTipFilter filter = new LicenseToolTipFilter(toolTip, controls, text, true);
			licenseToolTipFilters.Add(filter);
			Application.AddMessageFilter(filter);
		}

		private void removeLicenseToolTips()
		{
			foreach (LicenseToolTipFilter filter in licenseToolTipFilters)
			{
				Application.RemoveMessageFilter(filter);
			}
			licenseToolTipFilters.Clear();
		}
		CheckedListBox accountPicker;
		CheckBox selectAllAccounts;
		bool hasValidLicense, populatingAccounts;
		TabControl tabs;
		TabPage categoryTab, historyTab, topTenTab;
		FlowLayoutPanel categoryOptions;
		CheckBox showIncome, showExpenses, showBalance, hideZeros;
		RadioButton highest, lowest;
		Control incomeTopBox, expenseTopBox;
		YearStatisticsDetailGridBinder categoryBinder, historyBinder, incomeTopBinder, expenseTopBinder;
		/// <summary>
		/// Takes the tab control out of the first layout and places it beside a new account list
		/// with a three-state select-all box. Category, history and top-ten tabs are added, each
		/// with its own detail binder, and the option checkboxes start from the parameter. The list
		/// is filled with the initial account before the ItemCheck handler is hooked, so that first
		/// fill fires no handler.
		/// </summary>
		void initDetailViews(Parameter parameter, string initialAccountId)
		{
			try
			{
				tabs = (TabControl)monthTab.Parent;
				TableLayoutPanel layout = (TableLayoutPanel)tabs.Parent;
				layout.Controls.Remove(tabs);
				SplitContainer lists = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1, Size = new Size(1100, 450), SplitterDistance = 195, Panel1MinSize = 140, Panel2MinSize = 400 };
				// AutoCheck is off so clicks never toggle the box. Its state is always set by
				// updateSelectAllState.
				selectAllAccounts = new CheckBox { Dock = DockStyle.Top, AutoSize = true, ThreeState = true, AutoCheck = false, Padding = new Padding(3, 4, 0, 7) };
				accountPicker = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false,
					HorizontalScrollbar = true, BorderStyle = BorderStyle.FixedSingle, DisplayMember = "Name" };
				lists.Panel1.Controls.Add(accountPicker);
				lists.Panel1.Controls.Add(selectAllAccounts);
				categoryOptions = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill, WrapContents = true };
				showIncome = new CheckBox { AutoSize = true, Checked = parameter.ShowCategoryIncome };
				showExpenses = new CheckBox { AutoSize = true, Checked = parameter.ShowCategoryExpenses };
				showBalance = new CheckBox { AutoSize = true, Checked = parameter.ShowCategoryBalances };
				hideZeros = new CheckBox { AutoSize = true, Checked = parameter.ShowCategoryZeroValues };
				categoryOptions.Controls.AddRange(new Control[] { showIncome, showExpenses, showBalance, hideZeros });
				TableLayoutPanel rightPanel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 2 };
				rightPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
				rightPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
				rightPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
				rightPanel.Controls.Add(categoryOptions, 0, 0);
				rightPanel.Controls.Add(tabs, 0, 1);
				lists.Panel2.Controls.Add(rightPanel);
				layout.Controls.Add(lists, 0, 2);
				layout.SetColumnSpan(lists, 2);
				categoryTab = new TabPage();
				historyTab = new TabPage();
				topTenTab = new TabPage();
				DataGridView categories = createDetailGrid("categoryGrid");
				DataGridView history = createDetailGrid("historyGrid");
				DataGridView incomes = createDetailGrid("incomeTopGrid");
				DataGridView expenses = createDetailGrid("expenseTopGrid");
				categoryTab.Controls.Add(categories);
				historyTab.Controls.Add(history);
				categoryBinder = new YearStatisticsDetailGridBinder(categories, parameter);
				historyBinder = new YearStatisticsDetailGridBinder(history, parameter);
				incomeTopBinder = new YearStatisticsDetailGridBinder(incomes, parameter);
				expenseTopBinder = new YearStatisticsDetailGridBinder(expenses, parameter);
				highest = new RadioButton { AutoSize = true, Checked = true };
				lowest = new RadioButton { AutoSize = true };
				FlowLayoutPanel resultOptions = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill };
				resultOptions.Controls.AddRange(new Control[] { highest, lowest });
				incomeTopBox = new GroupBox { Dock = DockStyle.Fill };
				expenseTopBox = new GroupBox { Dock = DockStyle.Fill };
				incomeTopBox.Controls.Add(incomes);
				expenseTopBox.Controls.Add(expenses);
				TableLayoutPanel topLayout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 3 };
				topLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
				topLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
				topLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
				topLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
				topLayout.Controls.Add(resultOptions, 0, 0);
				topLayout.Controls.Add(incomeTopBox, 0, 1);
				topLayout.Controls.Add(expenseTopBox, 0, 2);
				topTenTab.Controls.Add(topLayout);
				tabs.TabPages.AddRange(new[] { categoryTab, historyTab, topTenTab });
				populateAccounts(new string[] { initialAccountId });
				accountPicker.ItemCheck += accountPicker_ItemCheck;
				selectAllAccounts.Click += selectAllAccounts_Click;
				foreach (CheckBox optionCheckBox in new[] { showIncome, showExpenses, showBalance, hideZeros })
				{
					optionCheckBox.CheckedChanged += detailOptions_Changed;
				}
				highest.CheckedChanged += detailOptions_Changed;
				tabs.SelectedIndexChanged += detailOptions_Changed;

			}
			catch (Exception exception)
			{
				throw new InvalidOperationException("An error occured when initializing V2 detail views.", exception);
			}
		}

		/// <summary>
		/// Detail grids share the month grid's look. The name given here is what
		/// saveColumnVisibility, the footers and the category formatting use to tell grids apart.
		/// </summary>
		private DataGridView createDetailGrid(string name)
		{
			try
			{
				DataGridView grid = new YearStatisticsGrid
				{
					Name = name,
					Dock = DockStyle.Fill,
					ReadOnly = true,
					AllowUserToAddRows = false,
					AllowUserToDeleteRows = false,
					AllowUserToResizeRows = false,
					RowHeadersVisible = false,
					MultiSelect = false,
					SelectionMode = DataGridViewSelectionMode.FullRowSelect,
					BackgroundColor = Color.White,
					BorderStyle = BorderStyle.None,
					GridColor = Color.Gainsboro,
					CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal,
					ColumnHeadersHeight = 52,
					ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing
				};
				grid.RowTemplate.Height = 28;
				grid.AlternatingRowsDefaultCellStyle.BackColor = Color.WhiteSmoke;
				return grid;
			}
			catch (Exception exception)
			{
				throw new InvalidOperationException("An error occured when creating a V2 detail table.", exception);
			}
		}

		/// <summary>
		/// During ItemCheck the list has not yet applied the change, so pendingIndex and
		/// pendingState stand in for that item. For example, unchecking item 2 while items 0 and 2
		/// are checked returns only item 0's id. Without a license the result holds only the
		/// initial account, or is empty if that account is not in the list.
		/// </summary>
		private List<string> getSelectedAccountIds(int pendingIndex = -1, CheckState pendingState = CheckState.Unchecked)
		{
			try
			{
				if (!hasValidLicense)
				{
					return accountPicker.Items.Cast<YearStatisticsAccount>().Where(account => account.Id == initialAccountId)
						.Select(account => account.Id).ToList();
				}
				List<string> ids = new List<string>();
				for (int index = 0; index < accountPicker.Items.Count; index++)
				{
					if (index == pendingIndex ? pendingState == CheckState.Checked : accountPicker.GetItemChecked(index))
					{
						ids.Add(((YearStatisticsAccount)accountPicker.Items[index]).Id);
					}
				}
				return ids;
			}
			catch (Exception exception)
			{
				throw new InvalidOperationException("An error occured when reading V2 account choices.", exception);
			}
		}

		/// <summary>
		/// Rebuilds the list from the data model's accounts, with populatingAccounts set so
		/// ItemCheck is ignored. Ids are matched by ordinal comparison, duplicates collapse, and
		/// unknown ids are skipped. Without a license the given ids are ignored and only the
		/// initial account is checked.
		/// </summary>
		private void populateAccounts(IEnumerable<string> selectedIds)
		{
			try
			{
				populatingAccounts = true;
				HashSet<string> selected = new HashSet<string>(hasValidLicense ? selectedIds : new[] { initialAccountId }, StringComparer.Ordinal);
				accountPicker.Items.Clear();
				foreach (Account account in datamodel.AccountList)
				{
					accountPicker.Items.Add(new YearStatisticsAccount(account.Id, account.Name), selected.Contains(account.Id));
				}
				updateSelectAllState(accountPicker.CheckedItems.Count);
			}
			catch (Exception exception)
			{
				throw new InvalidOperationException("An error occured when listing V2 accounts.", exception);
			}
			finally
			{
				populatingAccounts = false;
			}
		}

		/// <summary>
		/// None checked gives Unchecked, all gives Checked, and anything between gives
		/// Indeterminate. An empty list counts as none.
		/// </summary>
		private void updateSelectAllState(int count)
		{
			selectAllAccounts.CheckState = count == 0 ? CheckState.Unchecked
				: count == accountPicker.Items.Count ? CheckState.Checked : CheckState.Indeterminate;
		}

		/// <summary>
		/// Ignored while the list is being filled or settings are restored. Without a license the
		/// new state is forced so only the initial account can stay checked. Otherwise the
		/// selection including the pending change is saved and the views are refreshed at once.
		/// </summary>
		private void accountPicker_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			try
			{
				if (populatingAccounts || restoringSettings)
				{
					return;
				}
				if (!hasValidLicense)
				{
					e.NewValue = ((YearStatisticsAccount)accountPicker.Items[e.Index]).Id == initialAccountId ? CheckState.Checked
						: CheckState.Unchecked;
					return;
				}
				List<string> ids = getSelectedAccountIds(e.Index, e.NewValue);
				saveAccountSelection(ids);
				updateSelectAllState(ids.Count);
				updateSelection(new YearStatisticsSelection((int)yearSelector.Value, ids));
			}
			catch (Exception exception)
			{
				exceptionHandler.logException("An error occured when changing V2 account selection: " + exception.ToString());
			}
		}

		/// <summary>
		/// Checks every account unless all are already checked, in which case it unchecks them all:
		/// 2 of 5 checked gives 5, and 5 of 5 gives 0. populatingAccounts silences the per-item
		/// ItemCheck events, so there is only one save and one refresh.
		/// </summary>
		private void selectAllAccounts_Click(object sender, EventArgs e)
		{
			try
			{
				if (!hasValidLicense)
				{
					return;
				}
				populatingAccounts = true;
				bool check = accountPicker.CheckedItems.Count != accountPicker.Items.Count;
				for (int index = 0; index < accountPicker.Items.Count; index++)
				{
					accountPicker.SetItemChecked(index, check);
				}
				updateSelectAllState(accountPicker.CheckedItems.Count);
				saveAccountSelection(getSelectedAccountIds());
				updateSelection(new YearStatisticsSelection((int)yearSelector.Value, getSelectedAccountIds()));
			}
			catch (Exception exception)
			{
				exceptionHandler.logException("An error occured when selecting all V2 accounts: " + exception.ToString());
			}
			finally
			{
				populatingAccounts = false;
			}
		}

		/// <summary>
		/// Returns until the binders exist. Both category binders get the same options; the history
		/// binder is told to build its history view. The search text counts only with a license,
		/// and group-depth index 0 asks for main categories only. Top-ten grids get the highest or
		/// lowest lists, or null to clear them. Footers are rebound last so they reflect the new
		/// rows.
		/// </summary>
		private void bindDetails()
		{
			try
			{
				if (categoryBinder == null)
				{
					return;
				}
				categoryOptions.Visible = tabs.SelectedTab == categoryTab || tabs.SelectedTab == historyTab;
				positionViewCommands();
				categoryBinder.bindCategories(result, false,
					showIncome.Checked, showExpenses.Checked, showBalance.Checked, hideZeros.Checked,
					!hasValidLicense || groupSearch == null ? string.Empty : groupSearch.Text, groupDepth != null && groupDepth.SelectedIndex == 0);
				historyBinder.bindCategories(result, true,
					showIncome.Checked, showExpenses.Checked, showBalance.Checked, hideZeros.Checked,
					!hasValidLicense || groupSearch == null ? string.Empty : groupSearch.Text, groupDepth != null && groupDepth.SelectedIndex == 0);
				incomeTopBinder.bindTopTen(result == null ? null : highest.Checked ? result.HighestIncome : result.LowestIncome);
				expenseTopBinder.bindTopTen(result == null ? null : highest.Checked ? result.HighestExpenses : result.LowestExpenses);
				showAllColumnsWithoutLicense();
				bindGroupFooters();
			}
			catch (Exception exception)
			{
				exceptionHandler.logException("An error occured when refreshing V2 detail views: " + exception.ToString());
			}
		}

		/// <summary>
		/// Saves the option that raised the event and rebinds. Only highest is hooked because a
		/// radio pair changes both buttons. Mode 0 is stored for highest and 1 for lowest, which
		/// restoreViewSettings reads back.
		/// </summary>
		private void detailOptions_Changed(object sender, EventArgs e)
		{
			try
			{
				if (restoringSettings)
				{
					return;
				}
				if (sender == showIncome)
				{
					settingsParameter.ShowCategoryIncome = showIncome.Checked;
				}
				if (sender == showExpenses)
				{
					settingsParameter.ShowCategoryExpenses = showExpenses.Checked;
				}
				if (sender == showBalance)
				{
					settingsParameter.ShowCategoryBalances = showBalance.Checked;
				}
				if (sender == hideZeros)
				{
					settingsParameter.ShowCategoryZeroValues = hideZeros.Checked;
				}
				if (sender == highest)
				{
					settingsParameter.YearStatisticsV2TopTenMode = highest.Checked ? 0 : 1;
				}
				bindDetails();
			}
			catch (Exception exception)
			{
				exceptionHandler.logException("An error occured when changing V2 detail options: " + exception.ToString());
			}
		}

		/// <summary>
		/// Returns until initDetailViews has run. The checkbox captions set here are replaced by
		/// shorter ones in setFilterLanguage, which runs later during translation.
		/// </summary>
		private void setDetailLanguage()
		{
			try
			{
				if (categoryTab == null)
				{
					return;
				}
				selectAllAccounts.Text = Dictionary.getWord("selectall");
				categoryTab.Text = Dictionary.getWord("categoryoverview");
				historyTab.Text = Dictionary.getWord("cathistory");
				topTenTab.Text = Dictionary.getWord("topten");
				incomeTopBox.Text = Dictionary.getWord("earnings");
				expenseTopBox.Text = Dictionary.getWord("expenditures");
				highest.Text = Dictionary.getWord("toptencmbx1");
				lowest.Text = Dictionary.getWord("toptencmbx2");
				showIncome.Text = Dictionary.getWord("show-category-income");
				showExpenses.Text = Dictionary.getWord("show-category-expenses");
				showBalance.Text = Dictionary.getWord("showcategorybalances");
				hideZeros.Text = Dictionary.getWord("dontshowcatswithoutentries");
			}
			catch (Exception exception)
			{
				throw new InvalidOperationException("An error occured when translating V2 detail views.", exception);
			}
		}
	}

}
