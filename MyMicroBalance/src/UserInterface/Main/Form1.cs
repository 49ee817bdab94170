/*
 * Runs the main window. Diagrams are built from the current combo-box and check-box choices into
 * Diagram objects, which draw on panel1. Creating, opening and restoring files go through
 * DatasourceDialog and the datamodel, and the balance on show is saved first. After a load, a year
 * and an account are chosen and the screen is rebuilt. Month grids are filled and print documents
 * built for the selected year and month. The methods share datamodel, objParameter, jahreszahl,
 * fileLoaded and thisOne, and the time-range properties feed both diagrams and statistics.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;


using Newtonsoft.Json.Linq;

using Microsoft.VisualBasic;
using SOLVARA.Languages;

using MyMicroBalance.Function.Advertise;
using MyMicroBalance.Function.Application;
using MyMicroBalance.Function.Diagram;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.IO.Datasource;
using MyMicroBalance.Function.MainForm;
using MyMicroBalance.Function.MainGrid;
using MyMicroBalance.Function.Print;
using MyMicroBalance.Function.Statistics;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Datamodel.Function;

using MyMicroBalance.UserInterface.StartUp;
using MyMicroBalance.UserInterface.Update;

using MyMicroBalance.UserInterface.UltraDiagram;

using IOPath = System.IO.Path;
using DrawingPath = System.Drawing.Drawing2D.GraphicsPath;

namespace MyMicroBalance.UserInterface.Main
{
	public partial class Form1 : MyMicroBalanceForm
	{
		#region Field

		/// <summary>
		/// Holds the accounts and the loaded data source; diagram, grid and file-opening code all
		/// read it, and CurrentAccount is checked for null before account data is used.
		/// </summary>
		private MyMicroBalance.Datamodel.Datamodel datamodel = null;

		/// <summary>
		/// Editing the combo box with the months
		/// </summary>
		public ComboBox comboBox1;
		private TabControl tabControl1;
		private TabPage tabPageBalance;
		private TabPage tabPageDefaultDiagram;
		internal Panel panel1;
		private ComboBox comboBox8;
		private CheckBox chkBxNegativeValues;
		private System.Windows.Forms.ComboBox comboBox9;
		public WELTATROListView listView1;
		public WELTATROListView listView2;
		private System.Windows.Forms.CheckBox chkBxShowGrid;
		private ExceptionHandler exceptionHandler;

		/// <summary>
		/// Contains year that is visible
		/// </summary>
		public string jahreszahl;
		private Drucker objDrucker;
		private BeginForm objBeginForm;
		public Parameter objParameter;
		private LinearGradientBrush buttonBrush;

		/// <summary>
		/// Index into the arrays of styleColors, such as listViewBack[...]; it is reloaded from
		/// objParameter.getStyleNumber() after a file is created or opened.
		/// </summary>
		public int styleNumber = 0;

		/// <summary>
		/// Object that contains all colours of the application
		/// </summary>
		public StyleColors styleColors;

		/// <summary>
		///  Contains ID from just added entry, needed for displaying new entry even with checkbox 'only this month displayed' activated
		/// </summary>
		private static string _lastInsertedEntry = null;
		/// <summary>
		/// Two sorters, index 0 and 1, whose column and order are set from the stored parameter
		/// lists before the print list views are sorted.
		/// </summary>
		private ListViewColumnSorter[] listViewSorterList = null;
		private ListViews listViewsFunctions;
		private MainGridProcessing gridFunctions;
		/// <summary>
		/// paintDiagram draws nothing while this is false, so diagram events fired before data
		/// exists do no work.
		/// </summary>
		private bool fileLoaded = false;
		private TabPage tabPageStatistics;
		private System.Windows.Forms.TabControl tabControlMonthDiagram;
		private System.Windows.Forms.TabPage tabPageDiagByEAMonth;
		private System.Windows.Forms.TabPage tabPageDiagByCategory;
		private CategoryTreeView treeViewDiagramByCategory;
		private System.Windows.Forms.ComboBox cmBxSelectCategoryDiagSide;
		private System.Windows.Forms.ComboBox cmBxSelectCategoryDiagType;
		private System.Windows.Forms.CheckBox chckBxCalcInPercent;
		private System.Windows.Forms.CheckBox chkBxShowGrid2;
        private AdvertisingControler advertisingControler;
        private TabPage tabPageUltraDiagram;
        private UltraDiagramBase ultraDiagramBase1;
		private MainBalanceViewBase mainBalanceViewBase;
        private Infragistics.Win.Touch.UltraTouchProvider ultraTouchProvider;
		/// <summary>
		/// While true, closing the window is cancelled and closeProgramm runs instead; the window
		/// closes only once this has become false.
		/// </summary>
		private bool dontExit = true;
		/// <summary>
		/// Password of the last data source that loaded successfully; openFile reuses it when the
		/// caller passes a null or empty password.
		/// </summary>
		private string thisOne;
		#endregion Field

        /// <summary>
        /// Starts on the first day of the selected month and year; when year calculation is
        /// enabled, the configured starting date replaces it.
        /// </summary>
        public DateTime CurrentTimeRangeStartTime
        {
            get
            {
                DateTime ret = new DateTime(getJahr(), getSelectedMonth(), 1);
				if (objParameter.StatisticsYearCalculationEnabled)
				{
					ret = objParameter.StatisticsYearCalculationStarting;
				}
                return ret;
            }
        }

        /// <summary>
        /// Defaults to the last day of the selected month. With year calculation it is one day
        /// before the start plus one year (start April 1 gives March 31 of the next year), unless
        /// only the selected month is wanted, which restores the month end.
        /// </summary>
        public DateTime CurrentTimeRangeEndTime
        {
            get
            {
                DateTime ret = new DateTime(getJahr(), getSelectedMonth(), DateTime.DaysInMonth(getJahr(), getSelectedMonth()));
				if (objParameter.StatisticsYearCalculationEnabled)
				{
					ret = objParameter.StatisticsYearCalculationStarting.AddYears(1).AddDays(-1);
					if (objParameter.StatisticsCalculationOnlySelectedMonth)
						ret = new DateTime(getJahr(), getSelectedMonth(), DateTime.DaysInMonth(getJahr(), getSelectedMonth()));
				}
				return ret;
            }
        }

		/// <summary>
		/// True only when the config value equals "true" exactly (case matters); any exception
		/// while reading or comparing the value yields false.
		/// </summary>
		public bool DerivativeProduct
		{
			get
			{
				bool ret = false;
				try
				{
					ret = AppConfigHelper.getValue("isWeltatroDerivative").Equals("true");
				}
				catch (System.Exception)
				{
					ret = false;
				}

				return ret;
			}
		}

		#region Methods

		/// <summary>
		/// Maps the selected tab and combo boxes to a value side, a chart type and a Diagram
		/// subclass, then draws it for the current time range into panel1.
		/// </summary>
		private void paintDiagram()
		{
			//that is needed to avoid paintDiagram before data was loaded!
			if (fileLoaded)
			{
				// All option boxes are shown again on each call because branches below hide some
				// for certain diagram types; without this, a box hidden once would stay hidden
				// after switching.
				chkBxNegativeValues.Visible = true;
				chkBxShowGrid.Visible = true;
				chkBxShowGrid2.Visible = true;
				chckBxCalcInPercent.Visible = true;

				//determine diagram type variables
				string valueSidePicked = string.Empty;
				DiagramValueSource valueSideToDisplay = DiagramValueSource.Income;
				string timeRangeToDisplay = string.Empty;
				bool showGrid = chkBxShowGrid.Checked;
				bool switchMask = chkBxNegativeValues.Checked;
				bool calculateInPercent = chckBxCalcInPercent.Checked;
				bool isBalanceDiagram = false;

				// Both ends are read once here so every diagram built below uses the same range.
				DateTime diagramTimeRangeStartTime = this.CurrentTimeRangeStartTime;
				DateTime diagramTimeRangeEndTime = this.CurrentTimeRangeEndTime;

				// The value side comes from comboBox8 on the month tab and from the category side
				// combo on the category tab; with nothing selected it stays empty, matches no word
				// below and Income is used.
				if (tabControlMonthDiagram.SelectedTab.Equals(tabPageDiagByEAMonth))
				{
					valueSidePicked = this.comboBox8.SelectedItem.ToString();
				}
				else if (tabControlMonthDiagram.SelectedTab.Equals(tabPageDiagByCategory))
				{
					if (this.cmBxSelectCategoryDiagSide.SelectedItem != null)
					{
						valueSidePicked = this.cmBxSelectCategoryDiagSide.SelectedItem.ToString();
					}
				}


				// Compares against translated display text, so the combo items must come from the
				// same Dictionary keys that setLanguageInDiagramSideCmBxs adds.
				if (valueSidePicked.Equals(Dictionary.getWord("earnings")))
				{
					valueSideToDisplay = DiagramValueSource.Income;
				}
				else if (valueSidePicked.Equals(Dictionary.getWord("expenditures")))
				{
					valueSideToDisplay = DiagramValueSource.Expenditures;
				}
				else if (valueSidePicked.Equals(Dictionary.getWord("earningsandexpenditures")))
				{
					valueSideToDisplay = DiagramValueSource.IncomeNExpenditures;
				}
				else if (valueSidePicked.Equals(Dictionary.getWord("earningsandexpendituresbalance")))
				{
					valueSideToDisplay = DiagramValueSource.IncomeNExpenditures;
					switchMask = true;
					chkBxNegativeValues.Visible = false;
					isBalanceDiagram = true;
				}

				Diagram diag = null;

				if (tabControlMonthDiagram.SelectedTab.Equals(tabPageDiagByEAMonth))
				{
					DiagramType diagType = DiagramType.BarChart;
					// Bar chart stays the default when the selection matches neither word.
					if (this.comboBox9.SelectedItem.ToString().Equals(Dictionary.getWord("linechart")))
					{
						diagType = DiagramType.LineChart;
					}
					else if (this.comboBox9.SelectedItem.ToString().Equals(Dictionary.getWord("barchart")))
					{
						diagType = DiagramType.BarChart;
					}

					diag = new MonthlyIncomeExpendituresDiagram(
							this.styleColors,
							this.panel1,
							this.objParameter,
							diagType,
							valueSideToDisplay,
							diagramTimeRangeStartTime,
							diagramTimeRangeEndTime,
							switchMask,
							showGrid,
							isBalanceDiagram,
							this.datamodel);
				}
				else if (tabControlMonthDiagram.SelectedTab.Equals(tabPageDiagByCategory))
				{
					// Only categories checked in the tree view are drawn.
					List<Category> selectedCategories = this.treeViewDiagramByCategory.CheckedCategories;

					// The by-day diagram takes no percent flag, so its percent box is hidden.
					if ((this.cmBxSelectCategoryDiagType.SelectedItem != null)
						&& (this.cmBxSelectCategoryDiagType.SelectedItem.ToString().Equals(Dictionary.getWord("diagcategoriesbyday"))))
					{
						//timerange with day points -> categories by day
						diag = new CategoriesByDayDiagram(
							this.styleColors,
							this.panel1,
							this.objParameter,
							valueSideToDisplay,
							diagramTimeRangeStartTime,
							diagramTimeRangeEndTime,
							selectedCategories,
							true,
							switchMask,
							showGrid,
							this.datamodel);

						this.chckBxCalcInPercent.Visible = false;
					}
					else if ((this.cmBxSelectCategoryDiagType.SelectedItem != null)
						&& (this.cmBxSelectCategoryDiagType.SelectedItem.ToString().Equals(Dictionary.getWord("diagcategorybycategorybar"))))
					{
						//timerange with just one point -> bar; pie
						diag = new CategoriesByCategoryDiagram(
							this.styleColors,
							this.panel1,
							this.objParameter,
							DiagramType.BarChart,
							valueSideToDisplay,
							diagramTimeRangeStartTime,
							diagramTimeRangeEndTime,
							selectedCategories,
							true,
							true,
							showGrid,
							calculateInPercent,
							this.datamodel);

						this.chckBxCalcInPercent.Visible = false;
					}
					else if ((this.cmBxSelectCategoryDiagType.SelectedItem != null)
						&& (this.cmBxSelectCategoryDiagType.SelectedItem.ToString().Equals(Dictionary.getWord("diagcategorybycategorypie"))))
					{
						//timerange with just one point -> bar; pie
						diag = new CategoriesByCategoryDiagram(
							this.styleColors,
							this.panel1,
							this.objParameter,
							DiagramType.PieChart,
							valueSideToDisplay,
							diagramTimeRangeStartTime,
							diagramTimeRangeEndTime,
							selectedCategories,
							true,
							false,
							showGrid,
							calculateInPercent,
							this.datamodel);

						this.chkBxShowGrid.Visible = false;
						this.chkBxShowGrid2.Visible = false;
					}
				}

				// diag stays null when the category tab has no type selected, so nothing is drawn.
				if (diag != null)
				{
					diag.drawDiagram();
				}
			}
		}

		/// <summary>
		/// Order matters: the combos are refilled first, which resets their selections to defaults,
		/// because paintDiagram calls ToString on their SelectedItem. Errors are logged, not
		/// rethrown.
		/// </summary>
		private void graphDefault()
		{
			try
			{
				setLanguageInDiagramSideCmBxs();
				setLanguageInSelectDiagramTypeCmBxs();

				this.panel1.BackColor = System.Drawing.Color.White;

				this.refreshDiagramCategories();
				this.paintDiagram();

				this.ultraDiagramBase1.setToDefault(styleColors, styleNumber);
			}
			catch (Exception e1)
			{
				exceptionHandler.logException("An error occured while painting the graphical diagram default: " + e1.ToString());
			}
		}

		/// <summary>
		/// Refills the category tree from the current account; without an account the tree is left
		/// as is.
		/// </summary>
		private void refreshDiagramCategories()
		{
			try
			{
				if (this.datamodel.CurrentAccount != null)
				{
					this.treeViewDiagramByCategory.fillCategories(this.datamodel.CurrentAccount.CategoryList);
				}
			}
			catch (Exception e1)
			{
				exceptionHandler.logException("An error occured while painting the graphical diagram default: " + e1.ToString());
			}
		}

		/// <summary>
		/// Both side combos get the same four translated entries in a fixed order, so index 0
		/// (earnings) is the default for each.
		/// </summary>
		private void setLanguageInDiagramSideCmBxs()
		{
			try
			{
				String[] valsToAdd = {"earnings", "expenditures",
									"earningsandexpenditures", "earningsandexpendituresbalance"};

				this.comboBox8.Items.Clear();
				this.cmBxSelectCategoryDiagSide.Items.Clear();

				for (int i = 0; i < valsToAdd.Length; i++)
				{
					this.comboBox8.Items.Add(Dictionary.getWord(valsToAdd[i]));
					this.cmBxSelectCategoryDiagSide.Items.Add(Dictionary.getWord(valsToAdd[i]));
				}

				if (this.comboBox8 != null)
				{
					this.comboBox8.SelectedIndex = 0;
				}

				if (this.cmBxSelectCategoryDiagSide != null)
				{
					this.cmBxSelectCategoryDiagSide.SelectedIndex = 0;
				}
			}
			catch (Exception e)
			{
				exceptionHandler.logException("An error occured when setting language to DiagramSideCmBxs: " + e.ToString());
			}
		}

		/// <summary>
		/// comboBox9 starts at index 1, bar chart; the category type combo starts at index 0,
		/// categories by day.
		/// </summary>
		private void setLanguageInSelectDiagramTypeCmBxs()
		{
			try
			{
				this.comboBox9.Items.Clear();
				this.cmBxSelectCategoryDiagType.Items.Clear();

				String[] valsToAddForCmBx9 = { "linechart", "barchart" };
				for (int i = 0; i < valsToAddForCmBx9.Length; i++)
				{
					this.comboBox9.Items.Add(Dictionary.getWord(valsToAddForCmBx9[i]));
				}
				if (this.comboBox9 != null)
				{
					this.comboBox9.SelectedIndex = 1;
				}

				String[] valsToAddForTyOfDiagType = { "diagcategoriesbyday", "diagcategorybycategorybar", "diagcategorybycategorypie" };
				for (int i = 0; i < valsToAddForTyOfDiagType.Length; i++)
				{
					this.cmBxSelectCategoryDiagType.Items.Add(Dictionary.getWord(valsToAddForTyOfDiagType[i]));
				}
				if (this.cmBxSelectCategoryDiagType != null)
				{
					this.cmBxSelectCategoryDiagType.SelectedIndex = 0;
				}
			}
			catch (Exception e)
			{
				exceptionHandler.logException("An error occured when setting language in select diagram type cmbxs: " + e.ToString());
			}
		}

		/// <summary>
		/// Order: sync check, close the start form, save and clear the shown balance, bring the
		/// window forward, then create the source. A failed save throws, which is logged, and no
		/// new file is made.
		/// </summary>
		public void createNewFile()
		{
			try
			{
				if (!this.checkSyncAndDontAbortDialog())
				{

					DatasourceDialog objDatasourceDlg = new DatasourceDialog(this, objParameter, this.datamodel);

					if (objBeginForm != null)
					{
						objBeginForm.Close();
					}

					// "----" marks that no balance year is on show, so there is nothing to save.
					if (!jahreszahl.Equals("----"))
					{
						if (saveBalance())
						{
							clearForNewFile();
						}
						else
						{
							throw new System.Exception("Saving file was not possible!");
						}
					}
					this.BringToFront();
					// Setting TopMost true and back to false raises the window above others
					// without leaving it pinned on top.
					this.TopMost = true;
					this.Focus();
					this.TopMost = false;


					if (objDatasourceDlg.createNewDatasource())
					{
						// After a new source is made, the style is reloaded and the group and
						// start-balance forms are shown. The currency sign is then updated and
						// oneFile runs.
						styleNumber = objParameter.getStyleNumber();

						showGroupManagementForm();

						openStartUpBalanceForm();

						if ((this.datamodel != null) && (this.datamodel.PropertyConfiguration != null))
						{
							this.datamodel.PropertyConfiguration.updateMainCurrencySign(objParameter.getFirstSymbol());
						}

						oneFile();
					}
				}
			}
			catch (Exception e)
			{
				exceptionHandler.logException("An error occured when creating a new file: " + e.ToString());
			}
		}

		/// <summary>
		/// Same prelude as createNewFile, then the dialog opens an existing data source (false, not
		/// a backup), followed by the license start count.
		/// </summary>
		public void openFile()
		{
			try
			{
				if (!this.checkSyncAndDontAbortDialog())
				{
					DatasourceDialog objDatasourceDlg = new DatasourceDialog(this, objParameter, this.datamodel);

					if (objBeginForm != null)
					{
						objBeginForm.Close();
					}

					if (!jahreszahl.Equals("----"))
					{
						if (saveBalance())
						{
							clearForNewFile();
						}
						else
						{
							throw new System.Exception("Saving file was not possible!");
						}
					}
					objDatasourceDlg.openExistingDatasource(false);

					// For a non-derivative build without a valid key, each open adds one to the
					// start count until it reaches 3. Starting from 0, opens one to three raise it
					// to 1, 2 and 3, and the fourth open sees 3, shows the message form and resets
					// it to 0.
					if (!this.DerivativeProduct)
					{
						string licenseKey = objParameter.getLicenseKey();
						bool advLicenseKey = advertisingControler.validatedLicenseKey(licenseKey);
						if ((advLicenseKey == false) && (objParameter.getNumberOfStarts() >= 3))
						{
							//start adwindow
							TestLicenseMessageForm advWindow = new TestLicenseMessageForm(datamodel, this);
							advWindow.ShowDialog();
							objParameter.setNumberOfStarts(0);
						}
						else
						{
							if (advLicenseKey == false)
							{
								int numberOfStarts = objParameter.getNumberOfStarts();
								numberOfStarts++;
								objParameter.setNumberOfStarts(numberOfStarts);
							}
						}
					}

					//dont add any code here!
					this.BringToFront();
					this.TopMost = true;
					this.Focus();
					this.TopMost = false;
					//dont add any code here!
				}
			}
			catch (Exception e)
			{
				exceptionHandler.logException("An error occured when opening a file: " + e.ToString());
			}
		}

		/// <summary>
		/// Convenience overload without a load context; its result is dropped and errors are
		/// logged.
		/// </summary>
		public void openFile(string fileName, string pwd)
		{
			try
			{
				openFile(fileName, pwd, null);
			}
			catch (Exception e)
			{
				exceptionHandler.logException("An error occured when opening a file: " + e.ToString());
			}
		}

		/// <summary>
		/// Returns true only when the sync check passes and loadDatasource succeeds. An empty
		/// password falls back to the one kept from the last load, and on success the password is
		/// stored, the file name updated and opening finished.
		/// </summary>
		public bool openFile(string fileName, string pwd, XmlFileLoadContext context)
		{
			bool ret = false;
			try
			{
				if (!this.checkSyncAndDontAbortDialog())
				{
					bool success = false;

					if(string.IsNullOrEmpty(pwd))
					{
						pwd = this.thisOne;
					}
					
					success = this.datamodel.loadDatasource(fileName, pwd, this, context);
					if (success)
					{
						setThisOne(pwd);
						this.updateActiveFileName();
						finishFileOpening();
						ret = true;
					}
				}
			}
			catch (Exception e)
			{
				exceptionHandler.logException("An error occured when opening a file: " + e.ToString());
			}

			return ret;
		}

		/// <summary>
		/// Does nothing unless the loaded source has at least one account.
		/// </summary>
		private void finishFileOpening()
		{
			try
			{
				if (this.datamodel.AccountList.Count > 0)
				{
					this.styleNumber = objParameter.getStyleNumber();

					// The current year is used when the actual month should always show, otherwise
					// the last viewed year; a value of zero or less falls back to the current
					// year.
					int yearToShow = System.DateTime.Now.Year;
					if (!objParameter.ShowAlwaysActualMonth)
					{
						yearToShow = objParameter.getLastViewnYear();
					}
					if (yearToShow <= 0)
					{
						yearToShow = System.DateTime.Now.Year;
					}

					setJahr(yearToShow.ToString());

					string accountGuid = objParameter.getLoadedAccount();
					if (accountGuid == null)
					{
						accountGuid = this.datamodel.AccountList[0].Id;
					}

					// Loads the account remembered in the parameters; if that leaves no current
					// account, the first account is loaded instead. The product name is then reset
					// to the account's name.
					this.datamodel.loadAccount(objParameter.getLoadedAccount());

					if ((this.datamodel.CurrentAccount == null) && (this.datamodel.AccountList.Count > 0))
					{
						if (this.datamodel.loadAccount(this.datamodel.AccountList[0].Id))
						{
							resetWeltatroProductName(this.datamodel.CurrentAccount.Name);
						}
					}
					else
					{
						resetWeltatroProductName(this.datamodel.CurrentAccount.Name);
					}

					this.oneFile();
				}
			}
			catch (Exception e)
			{
				exceptionHandler.logException("An error occured when finishing file opening: " + e.ToString());
			}
		}

		/// <summary>
		/// Same prelude as openFile, but the dialog opens a backup (true).
		/// </summary>
		public void openBackup()
		{
			try
			{
				if (!this.checkSyncAndDontAbortDialog())
				{
					DatasourceDialog objDatasourceDlg = new DatasourceDialog(this, objParameter, this.datamodel);

					if (objBeginForm != null)
					{
						objBeginForm.Close();
					}

					if (!jahreszahl.Equals("----"))
					{
						if (saveBalance())
						{
							clearForNewFile();
						}
						else
						{
							throw new System.Exception("Saving file was not possible!");
						}
					}
					objDatasourceDlg.openExistingDatasource(true);
				}
			}
			catch (Exception e)
			{
				exceptionHandler.logException("An error occured when openBackup(): " + e.ToString());
			}
		}

    
		/// <summary>
		/// Starts the updater with the "invisible" argument when both flags are true and without
		/// arguments when both are false; when exactly one is true nothing is started. A failure to
		/// start is logged.
		/// </summary>
		private void startMyMicroBalanceUpdate(bool startHidden, bool autoUpdate)
		{
			try
			{
				if (startHidden & autoUpdate)
				{
					System.Diagnostics.Process.Start(Installation.checkFilePath("SOLVARA.Update.exe"), "invisible");

				}
				else if ((startHidden == false) && (autoUpdate == false))
				{
					System.Diagnostics.Process.Start(Installation.checkFilePath("SOLVARA.Update.exe"));
				}
			}
			catch (Exception e)
			{
				exceptionHandler.logException("Update could not be startet: " + e.ToString());
			}
		}

		private void tabPage3_Click(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Catch different events in different tabPages, eg. refresh graph by selecting new one
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">Parameters for this event</param>
		private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.tabControl1.SelectedTab.Equals(this.tabPageDefaultDiagram))
			{
				paintDiagram();
			}
			else if (this.tabControl1.SelectedTab.Equals(this.tabPageUltraDiagram))
			{
				RefreshDiagram();
			}
			else if (this.tabControl1.SelectedTab.Equals(this.tabPageBalance))
			{
			}
			else if (this.tabControl1.SelectedTab.Equals(this.tabPageStatistics) || this.tabControl1.SelectedTab.Equals(this.tabPageTopTen))
			{
				updateStatisticControls();
			}
		}

		private void checkBox4_CheckedChanged(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Shows page setup only when a printer object is available.
		/// </summary>
		public void openSetupPrintPage()
		{
			Drucker objDrucker = this.getDruckerObject();
			if (objDrucker != null)
			{
				objDrucker.setupPrintPage();
			}
		}

        /// <summary>
        /// Fills the expenditure and income grids for the whole selected month. The account's
        /// ShowBalance overrides the parameter's carry-forward setting when an account is loaded.
        /// The last inserted entry id is passed so it stays visible under a month filter, and
        /// balances are recalculated after both grids.
        /// </summary>
        public void MBVB_updateWELTATROUltraGrids(DateTime filterDate)
		{
            DateTime startDate = new DateTime(getJahr(), getSelectedMonth(), 1);
            DateTime endDate = new DateTime(getJahr(), getSelectedMonth(), DateTime.DaysInMonth(getJahr(), getSelectedMonth()));
			bool showCarriedAmount = objParameter.ShowAmountForwarding;
			if ((this.datamodel != null) && (this.datamodel.CurrentAccount != null))
			{
				showCarriedAmount = this.datamodel.CurrentAccount.ShowBalance;
			}
			this.gridFunctions.updateWeltatroUltraGrid(this.mainBalanceViewBase.UltraGrid_Expenditures, GridType.Expenditure, startDate, endDate, filterDate,
					 _lastInsertedEntry, showCarriedAmount);

			this.gridFunctions.updateWeltatroUltraGrid(this.mainBalanceViewBase.UltraGrid_Income, GridType.Income, startDate, endDate, filterDate,
					 _lastInsertedEntry, showCarriedAmount);

			this.mainBalanceViewBase.UpdateBalances();
		}

		/// <summary>
		/// Refills both list views for the selected month, then colours them with the current
		/// style. Stored sort settings are applied and both views re-sorted. A document is built
		/// from them, with the month name and year, and handed to the printer.
		/// </summary>
		private void MBVB_preparePrint(bool showCarriedAmount)
		{
			WELTATROListView incomeListView = listView1; // WELTATRO List = weltatro Datagrid
			WELTATROListView liste = listView2;

            DateTime startDate = new DateTime(getJahr(), getSelectedMonth(), 1);
            DateTime endDate = new DateTime(getJahr(), getSelectedMonth(), DateTime.DaysInMonth(getJahr(), getSelectedMonth()));
			listViewsFunctions.updateIncomeOutcomeListViews(incomeListView, liste, startDate, endDate, null, showCarriedAmount);

			incomeListView.colorizeListViewItems("TempDateProperty", this.styleColors.listViewBack[objParameter.getStyleNumber()], 1, false, objParameter.ColorizeCategories);
			liste.colorizeListViewItems("TempDateProperty", this.styleColors.listViewBack[objParameter.getStyleNumber()], 1, false, objParameter.ColorizeCategories);

			this.listViewSorterList[0].SortColumn = (int)objParameter.getListViewColumnToSortList()[0];
			this.listViewSorterList[0].Order = (SortOrder)objParameter.getListViewSortOrderList()[0];
			this.listViewSorterList[1].SortColumn = (int)objParameter.getListViewColumnToSortList()[1];
			this.listViewSorterList[1].Order = (SortOrder)objParameter.getListViewSortOrderList()[1];

			// Sorting comes after the sorters are configured and the views refilled, otherwise the
			// printout would follow the previous order.
			incomeListView.Sort();
			liste.Sort();


			Drucker objDrucker = this.getDruckerObject();
			if (objDrucker != null)
			{
				WELTATRODocumentCreator objDocCreator = this.getWELTATRODocumentCreatorObject();
				WELTATRODocument doc = objDocCreator.createCurrentMonthDocument(incomeListView, liste, MonthOperations.getMonthString(comboBox1.SelectedIndex), StringAlignment.Near, this.styleColors, getJahr());
				this.objDrucker.setDocumentToPrint(doc);
			}
		}

		/// <summary>
		/// Prepares the document first, then opens the preview.
		/// </summary>
		public void MBVB_printPrev(bool showCarriedAmount)
		{
			Drucker objDrucker = this.getDruckerObject();
			if (objDrucker != null)
			{
				MBVB_preparePrint(showCarriedAmount);
				objDrucker.printingPreview();
			}

		}

		/// <summary>
		/// Prepares the document first, then opens the print dialog.
		/// </summary>
		public void MBVB_print(bool showCarriedAmount)
		{
			Drucker objDrucker = this.getDruckerObject();
			if (objDrucker != null)
			{
				MBVB_preparePrint(showCarriedAmount);
				objDrucker.newPrintDialog();
			}
		}

		/// <summary>
		/// The year is set before the month so the month applies to the new year.
		/// </summary>
		public void MBVB_setSelectedDate(DateTime date)
		{
			setJahr(date.Year.ToString());
			setSelectedMonth(date.Month);
		}

		/// <summary>
		/// Switches the touch provider and the balance view together so both use the same mode.
		/// </summary>
		public void setTouchmode(bool touchmode)
		{
			this.ultraTouchProvider.Enabled = touchmode;
			this.mainBalanceViewBase.Touchmode = touchmode;
		}

		/// <summary>
		/// Any failure to open the browser is silently ignored, as in the two methods below.
		/// </summary>
		public void MMBUTB_openWebsite()
		{
			try
			{
				System.Diagnostics.Process.Start("http://www.vendor.example/");
			}
			catch (Exception e)
			{
			}
		}

		public void MMBUTB_openShop()
		{
			try
			{
				System.Diagnostics.Process.Start("http://www.vendor.example/de/shop");
			}
			catch (Exception e)
			{
			}
		}

		public void MMBUTB_openAppWebsite()
		{
			try
			{
				System.Diagnostics.Process.Start("http://www.vendor.example/");
			}
			catch (Exception e)
			{
			}
		}

		/// <summary>
		/// Shown modeless, so the main window stays usable.
		/// </summary>
		public void MMBUTB_updateCheck()
		{
			UpdateInfoForm updateInfoForm = new UpdateInfoForm(this);
			updateInfoForm.Show();
		}

		/// <summary>
		/// Grows the form font by 1f and the balance view scale by one step.
		/// </summary>
		public void MMBUTB_increaseFontSize(float increment)
        {
			this.IncreaseFontSize(1f);
			this.mainBalanceViewBase.IncreaseScaleFactor(1);
		}

		/// <summary>
		/// Shrinks the form font by 1f and the balance view scale by one step.
		/// </summary>
		public void MMBUTB_decreaseFontSize(float increment)
		{
			this.DecreaseFontSize(1f);
			this.mainBalanceViewBase.DecreaseScaleFactor(1);
		}

		private void tabPage1_Click(object sender, EventArgs e)
		{

		}
		/// <summary>
		/// Returning with Cancel set keeps the window open while closeProgramm handles the exit.
		/// </summary>
		private void Form1_Closing(object sender, CancelEventArgs e)
		{
			e.Cancel = this.dontExit;
			if (this.dontExit)
			{
				closeProgramm();
			}

		}

		#endregion Methods
		#region Inherited Methods




		/// <summary>
		/// Draws a gradient from WhiteSmoke to the form's back colour into a bitmap of the button's
		/// size, vertical or forward-diagonal, and sets it as the background image; buttonBrush is
		/// replaced on each call.
		/// </summary>
		public void paintOnButton(Button btn, bool vertical)
		{
			Rectangle rect = new Rectangle(0, 0, btn.Width, btn.Height);
			Bitmap bmp = new Bitmap(btn.Width, btn.Height);
			Graphics graph = Graphics.FromImage(bmp);

			LinearGradientMode mode;
			if (vertical)
			{
				mode = LinearGradientMode.Vertical;
			}
			else
			{
				mode = LinearGradientMode.ForwardDiagonal;
			}

			this.buttonBrush = new LinearGradientBrush(rect, System.Drawing.Color.WhiteSmoke, this.BackColor, mode);
			graph.FillRectangle(this.buttonBrush, rect);
			btn.BackgroundImage = bmp;
		}

		/// <summary>
		/// Like paintOnButton but with the colours reversed and a horizontal gradient when not
		/// vertical.
		/// </summary>
		public void paintOnLabel(Label btn, bool vertical)
		{
			Rectangle rect = new Rectangle(0, 0, btn.Width, btn.Height);
			Bitmap bmp = new Bitmap(btn.Width, btn.Height);
			Graphics graph = Graphics.FromImage(bmp);
			LinearGradientMode mode;
			if (vertical)
			{
				mode = LinearGradientMode.Vertical;
			}
			else
			{
				mode = LinearGradientMode.Horizontal;
			}

			this.buttonBrush = new LinearGradientBrush(rect, this.BackColor, System.Drawing.Color.WhiteSmoke, mode);

			graph.FillRectangle(this.buttonBrush, rect);

			btn.BackgroundImage = bmp;
		}

		/// <summary>
		/// Same gradient as paintOnLabel, for any control.
		/// </summary>
		public void paintOnControl(Control cntrl, bool vertical)
		{
			Rectangle rect = new Rectangle(0, 0, cntrl.Width, cntrl.Height);
			Bitmap bmp = new Bitmap(cntrl.Width, cntrl.Height);
			Graphics graph = Graphics.FromImage(bmp);
			LinearGradientMode mode;
			if (vertical)
			{
				mode = LinearGradientMode.Vertical;
			}
			else
			{
				mode = LinearGradientMode.Horizontal;
			}

			this.buttonBrush = new LinearGradientBrush(rect, this.BackColor, System.Drawing.Color.WhiteSmoke, mode);

			graph.FillRectangle(this.buttonBrush, rect);

			cntrl.BackgroundImage = bmp;
		}
		#endregion Inherited Methods
	}
}
