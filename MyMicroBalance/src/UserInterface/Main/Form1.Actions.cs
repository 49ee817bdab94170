using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using SOLVARA.Languages;
using MyMicroBalance.Datamodel.Function;
using MyMicroBalance.Function.Advertise;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.IO.Datasource;
using MyMicroBalance.Function.MainForm;
using MyMicroBalance.Function.MainGrid;
using MyMicroBalance.Function.Print;
using MyMicroBalance.Function.SearchEngine;
using MyMicroBalance.Function.Statistics;
using MyMicroBalance.Function.Synchronize;
using MyMicroBalance.UserInterface.Forms;
using MyMicroBalance.UserInterface.Statistics;
using MyMicroBalance.UserInterface.StartUp;

namespace MyMicroBalance.UserInterface.Main
{
	/// <summary>
	/// The part of the main window that the other two files call: its start, the shown year and month,
	/// the entry actions of the lists and grids, the statistics, search and diagram tabs, and the sync callbacks.
	/// </summary>
	public partial class Form1
	{
		public delegate void setAdvertisingDelegate(Image img, String link);

		private UiDesigner uiDesigner;
		private FormMonitor formMonitor;
		private Thread advertisingThread;
		private string advertiseLink;
		public MmbmSynchronizer mmbmSynchronizer;
		private Color listViewColor;
		private ListViewItem _lastItem;
		private ListView _lastListView;
		private Label _lastCurrencyLbl;
		private ListView[] listViewList;
		private Form c, changePass, accountManagementForm, licenseInputForm, testLicenseForm, columnPropertyManagementForm, exportForm, paramForm, categoryForm;
		/// <summary>
		/// True when the stored licence key is valid (checked at the start by LicenseKeyValidator).
		/// </summary>
		public bool validKey = false;
		private WELTATRODocumentCreator objDocCreator;
		private WELTATROUltraGrid activeGrid;
		private Datamodel.Entry clipBoardEntry;
		private bool clipBoardCut;
		private StopWorkingProgressBarForm stopWorkingProgressBarForm;
		private Synchronize.MmbmSyncForm syncForm;
		private bool updatingMonth;
		private string shownAccountName = "";

		public bool ValidKey { get { return this.validKey; } }

		/// <summary>
		/// The inner size of the window that the layout code works with.
		/// </summary>
		public Size FormularSize { get { return this.ClientSize; } }

		/// <summary>
		/// The entry cut or copied from a grid, null when none.
		/// </summary>
		public Datamodel.Entry ClipBoardEntry { get { return this.clipBoardEntry; } }

		/// <summary>
		/// Id of the entry selected in the active grid of the balance view, null when none.
		/// </summary>
		public string MBVB_SelectedEntryId
		{
			get
			{
				WELTATROUltraGrid grid = GetActiveGrid();
				return grid == null ? null : grid.SelectedRowId;
			}
		}

		public Form1()
		{
			exceptionHandler = ExceptionHandler.getInstance();
			objParameter = Parameter.getInstance();
			styleColors = new StyleColors(this);
			styleNumber = objParameter.getStyleNumber();
			uiDesigner = new UiDesigner();
			formMonitor = FormMonitor.getInstance();
			formMonitor.setMainForm(this);
			datamodel = new Datamodel.Datamodel();
			jahreszahl = "----";

			InitializeComponent();

			listViewList = new ListView[] { listView1, listView2, listView3 };
			listViewSorterList = new ListViewColumnSorter[3];
			listViewsFunctions = new ListViews(objParameter, datamodel);
			listViewsFunctions.initiateListViewSorter(listViewList, listViewSorterList, objParameter.getListViewColumnToSortList(), objParameter.getListViewSortOrderList());
			gridFunctions = new MainGridProcessing(objParameter, datamodel);
			ultraDiagramBase1.setLanguageToControls();

			comboBox1.Items.AddRange(MonthOperations.createLocalizedMonthStringArray());
			updatingMonth = true;
			comboBox1.SelectedIndex = DateTime.Now.Month - 1;
			updatingMonth = false;
			searchKindComboBox.Items.AddRange(new object[] { Dictionary.getWord("earnings"), Dictionary.getWord("expenditures") });
			foreach (WELTATROUltraGrid grid in new WELTATROUltraGrid[] { mainBalanceViewBase.UltraGrid_Income, mainBalanceViewBase.UltraGrid_Expenditures })
			{
				grid.ContextMenuStrip = new GridContextMenuStrip(this, true);
				grid.Enter += (s, e) => activeGrid = (WELTATROUltraGrid)s;
			}

			advertisingControler = new AdvertisingControler(this, pictureBox1, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(),
				getParameterText(ParameterNames.languageID), label11, label31);
			validKey = advertisingControler.validatedLicenseKey(objParameter.getLicenseKey());
			if (validKey)
			{
				activateLicenseKeyFunctions();
			}
			else
			{
				deActivateLicenseKeyFunctions();
			}
			mmbmSynchronizer = new MmbmSynchronizer(datamodel, objParameter, this);
			setTouchmode(getParameterText(ParameterNames.isTouchmode).Equals("true", StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Lays the window out, starts the ads for unlicensed users, then opens the last file (when the user
		/// chose so) or shows the start window, and starts the updater.
		/// </summary>
		private void Form1_Load(object sender, EventArgs e)
		{
			try
			{
				setMainFormSize();
				setControlsSizeAndPositions();
				if (!validKey)
				{
					advertisingControler.startAdvertising();
				}
				paintAllForms();
				defaultSearch();

				string lastFileName = getParameterText(ParameterNames.lastFileName);
				bool opened = false;
				if (getParameterText(ParameterNames.autoOpenFile).Equals("true", StringComparison.OrdinalIgnoreCase) && File.Exists(lastFileName))
				{
					opened = openFile(lastFileName, getParameterText(ParameterNames.autoOpenPassword), null);
				}
				if (!opened)
				{
					objBeginForm = new BeginForm(this);
					objBeginForm.Show(this);
				}
				startMyMicroBalanceUpdate(true, getParameterText(ParameterNames.autoUpdate).Equals("true", StringComparison.OrdinalIgnoreCase));
			}
			catch (Exception ex)
			{
				exceptionHandler.logException("An error occured when loading the main form: " + ex.ToString());
			}
		}

		private string getParameterText(string name)
		{
			return objParameter.getParameterSettingByName(name).Value;
		}

		public override void activateLicenseKeyFunctions()
		{
			pictureBox1.Visible = false;
			ultraDiagramBase1.ActivateLicenseKeyFunctions();
		}

		public override void deActivateLicenseKeyFunctions()
		{
			pictureBox1.Visible = true;
			ultraDiagramBase1.DeactivateLicenseKeyFunctions();
		}

		#region year and month
		/// <summary>
		/// The shown year, 0 while no file is shown.
		/// </summary>
		public int getJahr()
		{
			int year;
			return int.TryParse(jahreszahl, out year) ? year : 0;
		}

		public void setJahr(string year)
		{
			if (!year.Equals(jahreszahl))
			{
				jahreszahl = year;
				// A date picked in dateTimePicker3 sets the year first: its month is taken over before the
				// picker is moved to the end of the shown month.
				if (dateTimePicker3.Value.Year == getJahr())
				{
					updatingMonth = true;
					comboBox1.SelectedIndex = dateTimePicker3.Value.Month - 1;
					updatingMonth = false;
				}
				showMonth();
			}
		}

		/// <summary>
		/// The shown month, 1 to 12.
		/// </summary>
		public int getSelectedMonth()
		{
			return comboBox1.SelectedIndex >= 0 ? comboBox1.SelectedIndex + 1 : DateTime.Now.Month;
		}

		public void setSelectedMonth(int month)
		{
			if (month >= 1 && month <= 12 && comboBox1.SelectedIndex != month - 1)
			{
				comboBox1.SelectedIndex = month - 1;
			}
		}

		private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			showMonth();
		}

		/// <summary>
		/// Shows the selected month of the shown year: the dates, the grids, the lists and the open tab.
		/// </summary>
		private void showMonth()
		{
			if (updatingMonth || !fileLoaded || getJahr() <= 0 || datamodel.CurrentAccount == null)
			{
				return;
			}
			try
			{
				updatingMonth = true;
				objParameter.setParameter(ParameterNames.lastViewnYear, getJahr().ToString(), DateTime.UtcNow);
				objParameter.setParameter(ParameterNames.lastViewnMonth, getSelectedMonth().ToString(), DateTime.UtcNow);
				setDateTimePickerSaldo(getSelectedMonth());
				updatingMonth = false;
				refreshEntryViews();
			}
			catch (Exception ex)
			{
				exceptionHandler.logException("An error occured when showing the selected month: " + ex.ToString());
			}
			finally
			{
				updatingMonth = false;
			}
		}

		/// <summary>
		/// Refills the grids and lists of the shown month and the open tab after entries changed.
		/// </summary>
		private void refreshEntryViews()
		{
			if (!fileLoaded || datamodel.CurrentAccount == null)
			{
				return;
			}
			MBVB_updateWELTATROUltraGrids(mainBalanceViewBase.DTP_ShowUntil.Value);
			updateIncomeOutcomeListViews(false);
			tabControl1_SelectedIndexChanged(this, EventArgs.Empty);
		}
		#endregion

		#region file
		/// <summary>
		/// Shows the loaded file: the year and month to show, categories, currency and all views.
		/// </summary>
		public void oneFile()
		{
			try
			{
				if (datamodel.CurrentAccount == null && datamodel.AccountList.Count > 0)
				{
					datamodel.loadAccount(datamodel.AccountList[0].Id);
				}
				if (datamodel.CurrentAccount == null)
				{
					return;
				}
				resetWeltatroProductName(datamodel.CurrentAccount.Name);
				updatingMonth = true;
				if (getJahr() <= 0)
				{
					jahreszahl = DateTime.Now.Year.ToString();
				}
				int month = DateTime.Now.Month;
				int lastViewnMonth;
				if (!objParameter.ShowAlwaysActualMonth && int.TryParse(getParameterText(ParameterNames.lastViewnMonth), out lastViewnMonth) && lastViewnMonth >= 1 && lastViewnMonth <= 12)
				{
					month = lastViewnMonth;
				}
				comboBox1.SelectedIndex = month - 1;
				updatingMonth = false;
				fileLoaded = true;
				refreshAllCategories();
				setNewCurrency();
				paintAllForms();
				showMonth();
			}
			catch (Exception ex)
			{
				exceptionHandler.logException("An error occured when showing the loaded file: " + ex.ToString());
			}
			finally
			{
				updatingMonth = false;
			}
		}

		/// <summary>
		/// Empties the window before another file is opened or created.
		/// </summary>
		public void clearForNewFile()
		{
			try
			{
				fileLoaded = false;
				jahreszahl = "----";
				clipBoardEntry = null;
				_lastInsertedEntry = null;
				formMonitor.closesAllChildForms();
				foreach (ListView listView in new ListView[] { listView1, listView2, listView3, categoryStatsListView, topTenReceiptsListView, topTenExpensesListView })
				{
					listView.Items.Clear();
					listView.Columns.Clear();
				}
				// only the rows go: a grid scrolled to the right cannot be drawn without its columns
				((UltraDataSource)mainBalanceViewBase.UltraGrid_Income.DataSource).Rows.Clear();
				((UltraDataSource)mainBalanceViewBase.UltraGrid_Expenditures.DataSource).Rows.Clear();
				mainBalanceViewBase.UpdateBalances();
				treeViewDiagramByCategory.Nodes.Clear();
				searchCategoryTreeView.Nodes.Clear();
				panel1.BackgroundImage = null;
				shownAccountName = "";
				this.Text = ConstantSettings.ProductName;
			}
			catch (Exception ex)
			{
				exceptionHandler.logException("An error occured when clearing the main form for a new file: " + ex.ToString());
			}
		}

		/// <summary>
		/// Saves the file and the settings and ends the program; when saving fails the user decides.
		/// </summary>
		public void closeProgramm()
		{
			try
			{
				if (checkSyncAndDontAbortDialog())
				{
					return;
				}
				if (fileLoaded && !saveBalance()
					&& MessageBox.Show(this, Dictionary.getWord("close") + "?", ConstantSettings.ProductName, MessageBoxButtons.YesNo) != DialogResult.Yes)
				{
					return;
				}
				setStatisticsListViewWidthToParameter();
				objParameter.saveParameters();
				if (advertisingThread != null && advertisingThread.IsAlive)
				{
					advertisingThread.Abort();
				}
				if (mmbmSynchronizer != null)
				{
					mmbmSynchronizer.abortSync();
				}
				dontExit = false;
				Close();
			}
			catch (Exception ex)
			{
				exceptionHandler.logException("An error occured when closing the program: " + ex.ToString());
			}
		}

		/// <summary>
		/// Remembers the loaded file as the last one and shows it in the title.
		/// </summary>
		public void updateActiveFileName()
		{
			XmlFilesource source = datamodel.CommonDatasource as XmlFilesource;
			if (source != null)
			{
				objParameter.setParameter(ParameterNames.lastFileName, source.FileName, DateTime.UtcNow);
			}
			updateTitle();
		}

		public void resetWeltatroProductName(string accountName)
		{
			shownAccountName = accountName ?? "";
			updateTitle();
		}

		private void updateTitle()
		{
			XmlFilesource source = datamodel.CommonDatasource as XmlFilesource;
			string title = ConstantSettings.ProductName;
			if (shownAccountName.Length > 0)
			{
				title += " - " + shownAccountName;
			}
			if (source != null)
			{
				title += " (" + Path.GetFileName(source.FileName) + ")";
			}
			this.Text = title;
		}

		/// <summary>
		/// True when a synchronisation runs and the user wants it to go on: the caller then does nothing.
		/// </summary>
		public bool checkSyncAndDontAbortDialog()
		{
			if (mmbmSynchronizer == null || !mmbmSynchronizer.isSyncRunning())
			{
				return false;
			}
			if (MessageBox.Show(this, Dictionary.getWord("abortsync"), ConstantSettings.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				mmbmSynchronizer.abortSync();
				return false;
			}
			return true;
		}

		/// <summary>
		/// The start-up balance of a new file: an income entry on the first day of the shown month, remembered
		/// as startUpValueId.
		/// </summary>
		public void openStartUpBalanceForm()
		{
			if (datamodel.CurrentAccount == null && datamodel.AccountList.Count > 0)
			{
				datamodel.loadAccount(datamodel.AccountList[0].Id);
			}
			_lastInsertedEntry = null;
			DateTime start = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
			if (openEntryForm(Datamodel.EntryKind.Income, null, start, true) && _lastInsertedEntry != null)
			{
				objParameter.setParameter(ParameterNames.startUpValueId, _lastInsertedEntry, DateTime.UtcNow);
			}
		}

		/// <summary>
		/// Starts the updater visibly (the update check's button).
		/// </summary>
		public void startUpdater()
		{
			startMyMicroBalanceUpdate(false, false);
		}

		public void setOrUpdateFormParameter()
		{
			styleNumber = objParameter.getStyleNumber();
			setNewCurrency();
			paintAllForms();
		}

		private void toggleTouchmode()
		{
			bool touchmode = !ultraTouchProvider.Enabled;
			setTouchmode(touchmode);
			objParameter.setParameter(ParameterNames.isTouchmode, touchmode.ToString().ToLower(), DateTime.UtcNow);
		}
		#endregion

		#region lists
		/// <summary>
		/// Refills the income and expenditure lists of the shown month; true also refreshes the grids
		/// (entries were changed underneath, e.g. by the sync).
		/// </summary>
		public void updateIncomeOutcomeListViews(bool reload)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<bool>(updateIncomeOutcomeListViews), reload);
				return;
			}
			try
			{
				if (!fileLoaded || getJahr() <= 0 || datamodel.CurrentAccount == null)
				{
					return;
				}
				if (reload)
				{
					MBVB_updateWELTATROUltraGrids(mainBalanceViewBase.DTP_ShowUntil.Value);
				}
				DateTime startDate = new DateTime(getJahr(), getSelectedMonth(), 1);
				DateTime endDate = startDate.AddMonths(1).AddDays(-1);
				listViewsFunctions.updateIncomeOutcomeListViews(listView1, listView2, startDate, endDate, _lastInsertedEntry, datamodel.CurrentAccount.ShowBalance);
				colorizeIncomeOutcomeListViews();
			}
			catch (Exception ex)
			{
				exceptionHandler.logException("An error occured when updating the income and outcome lists: " + ex.ToString());
			}
		}

		private void colorizeIncomeOutcomeListViews()
		{
			listView1.colorizeListViewItems("TempDateProperty", listViewColor, 1, false, objParameter.ColorizeCategories);
			listView2.colorizeListViewItems("TempDateProperty", listViewColor, 1, false, objParameter.ColorizeCategories);
		}

		private void colorizeSearchListView()
		{
			listView3.colorizeListViewItems("TempDateProperty", listViewColor, 1, false, objParameter.ColorizeCategories);
		}

		public void refreshAllCategories()
		{
			if (InvokeRequired)
			{
				Invoke(new Action(refreshAllCategories));
				return;
			}
			refreshDiagramCategories();
			if (datamodel.CurrentAccount != null)
			{
				searchCategoryTreeView.fillCategories(datamodel.CurrentAccount.CategoryList);
			}
			if (fileLoaded)
			{
				ultraDiagramBase1.setToDefault(styleColors, styleNumber);
				refreshEntryViews();
			}
		}

		public void setLastInsertedEntryID(string id)
		{
			_lastInsertedEntry = id;
		}

		private ListView getActiveListView()
		{
			foreach (ListView listView in listViewList)
			{
				if (listView.Focused)
				{
					return listView;
				}
			}
			return listViewList.FirstOrDefault(l => l.SelectedItems.Count > 0);
		}

		/// <summary>
		/// The entry of a list row and the date the row stands for (a recurring entry has one row per date).
		/// </summary>
		private Datamodel.Entry getEntryOfItem(ListViewItem item, out DateTime date)
		{
			date = new DateTime(getJahr(), getSelectedMonth(), 1);
			foreach (ListViewItem.ListViewSubItem subItem in item.SubItems)
			{
				if (subItem.Tag is DateTime)
				{
					date = (DateTime)subItem.Tag;
				}
			}
			Datamodel.Entry entry = item.Tag as Datamodel.Entry;
			return entry == null || datamodel.CurrentAccount.getEntry(entry.Id) == null ? null : entry;
		}

		public void addNewReceipt()
		{
			openEntryForm(Datamodel.EntryKind.Income, null, defaultEntryDate());
		}

		public void addNewExpenditure()
		{
			openEntryForm(Datamodel.EntryKind.Expenditure, null, defaultEntryDate());
		}

		public void editSelectedListViewEntry()
		{
			ListView listView = getActiveListView();
			if (listView != null && listView.SelectedItems.Count > 0)
			{
				DateTime date;
				Datamodel.Entry entry = getEntryOfItem(listView.SelectedItems[0], out date);
				if (entry != null)
				{
					openEntryForm(entry.Kind, entry, date);
				}
			}
		}

		public void deleteSelectedListViewEntry()
		{
			ListView listView = getActiveListView();
			if (listView == null)
			{
				return;
			}
			foreach (ListViewItem item in listView.SelectedItems.Cast<ListViewItem>().ToList())
			{
				DateTime date;
				Datamodel.Entry entry = getEntryOfItem(item, out date);
				if (entry != null)
				{
					deleteEntry(entry, date);
				}
			}
			refreshEntryViews();
		}

		/// <summary>
		/// Puts the row's text on the clipboard, led by the entry id so that pasting can copy the entry.
		/// </summary>
		public void copySelectedListViewItemToClipboard(ListViewItem item)
		{
			DateTime date;
			Datamodel.Entry entry = getEntryOfItem(item, out date);
			if (entry != null)
			{
				Clipboard.SetText(clipboardPrefix + entry.Id + "\t" + string.Join("\t", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text)));
			}
		}

		private const string clipboardPrefix = "MyMicroBalanceEntry:";

		/// <summary>
		/// Pastes an entry copied from a list into the list's side (income or expenditure) of the shown month.
		/// </summary>
		public void insertStringFromClipboardIntoListView(ListView listView, string text)
		{
			if (text == null || !text.StartsWith(clipboardPrefix) || datamodel.CurrentAccount == null)
			{
				return;
			}
			string id = text.Substring(clipboardPrefix.Length).Split('\t')[0];
			Datamodel.Entry entry = datamodel.CurrentAccount.getEntry(id);
			if (entry != null)
			{
				Datamodel.EntryKind kind = listView == listView2 ? Datamodel.EntryKind.Expenditure : Datamodel.EntryKind.Income;
				storeCopy(entry, kind, defaultEntryDate());
				refreshEntryViews();
			}
		}
		#endregion

		#region entries
		/// <summary>
		/// Today in the shown month, else the first day of the shown month.
		/// </summary>
		private DateTime defaultEntryDate()
		{
			if (getJahr() <= 0 || (getJahr() == DateTime.Now.Year && getSelectedMonth() == DateTime.Now.Month))
			{
				return DateTime.Today;
			}
			return new DateTime(getJahr(), getSelectedMonth(), 1);
		}

		/// <summary>
		/// Opens the entry window for a new entry (entry null) or to edit one; true when it was saved. Only for the
		/// file shown, or for the start-up balance of a new file, which is shown after it.
		/// </summary>
		private bool openEntryForm(Datamodel.EntryKind kind, Datamodel.Entry entry, DateTime date, bool newFile = false)
		{
			bool saved = false;
			try
			{
				if (datamodel.CurrentAccount == null || !fileLoaded && !newFile)
				{
					return false;
				}
				using (Entry.EntryForm entryForm = new Entry.EntryForm(this, datamodel, kind, entry, date))
				{
					saved = entryForm.ShowDialog(this) == DialogResult.OK;
				}
				if (saved)
				{
					refreshEntryViews();
				}
			}
			catch (Exception ex)
			{
				exceptionHandler.logException("An error occured when opening the entry window: " + ex.ToString());
			}
			return saved;
		}

		private bool storeEntry(Datamodel.Entry entry)
		{
			string id = datamodel.CurrentAccount.addOrUpdateEntry(entry, true, false, entry.TransferAccountId, entry.TransferEntryId, objParameter.getEntryTransferType());
			if (id != null)
			{
				_lastInsertedEntry = id;
			}
			return id != null;
		}

		private bool removeEntry(Datamodel.Entry entry)
		{
			bool deleted = datamodel.CommonDatasource.deleteEntry(datamodel.CurrentAccount.Id, entry, datamodel, false, true);
			if (deleted && entry is Datamodel.RegularEntry)
			{
				datamodel.CurrentAccount.loadRegularEntries();
			}
			return deleted;
		}

		/// <summary>
		/// Deletes a single entry; a recurring one as far as the user chooses: all of it, up to the date,
		/// from the date on, or only the date.
		/// </summary>
		private void deleteEntry(Datamodel.Entry entry, DateTime date)
		{
			Datamodel.RegularEntry regularEntry = entry as Datamodel.RegularEntry;
			if (regularEntry == null)
			{
				removeEntry(entry);
				return;
			}
			Datamodel.ChangeRegEntryResult result;
			using (Entry.RegularEntryChanges dialog = new Entry.RegularEntryChanges(this, date, Entry.RegularEntryChangeKind.Delete))
			{
				dialog.ShowDialog(this);
				result = dialog.Result;
			}
			switch (result)
			{
				case Datamodel.ChangeRegEntryResult.ChangeFullTime:
					removeEntry(regularEntry);
					break;
				case Datamodel.ChangeRegEntryResult.ChangeFromToday:
					endBefore(regularEntry, date);
					break;
				case Datamodel.ChangeRegEntryResult.ChangeUntilToday:
					startAfter(regularEntry, date, true);
					break;
				case Datamodel.ChangeRegEntryResult.ChangeOnlyToday:
					Datamodel.RegularEntry rest = (Datamodel.RegularEntry)regularEntry.deepCopy(true);
					endBefore(regularEntry, date);
					startAfter(rest, date, false);
					break;
			}
		}

		/// <summary>
		/// Ends a recurring entry the day before the date; removes it when no date is left before.
		/// </summary>
		private void endBefore(Datamodel.RegularEntry entry, DateTime date)
		{
			if (entry.calculateCurrentDateInDateTimeRange(new DateTime(1900, 1, 1), date.AddDays(-1)).Count == 0)
			{
				removeEntry(entry);
				return;
			}
			entry.cutAllDateTimesToEndAt(date.AddDays(-1));
			storeEntry(entry);
		}

		/// <summary>
		/// Starts a recurring entry on its first date after the given one (so that its day stays); a stored entry
		/// without such a date is removed.
		/// </summary>
		private void startAfter(Datamodel.RegularEntry entry, DateTime date, bool stored)
		{
			List<DateTime> next = entry.calculateCurrentDateInDateTimeRange(date.AddDays(1), date.AddYears(1).AddDays(1));
			if (next.Count > 0)
			{
				entry.cutAllDateTimesToStartAt(next[0]);
				storeEntry(entry);
			}
			else if (stored)
			{
				removeEntry(entry);
			}
		}

		/// <summary>
		/// Stores a copy of an entry as the given kind; a single entry gets the given date.
		/// </summary>
		private void storeCopy(Datamodel.Entry entry, Datamodel.EntryKind kind, DateTime date)
		{
			Datamodel.Entry copy = entry.deepCopy(true);
			copy.Kind = kind;
			if (copy is Datamodel.SingleEntry)
			{
				((Datamodel.SingleEntry)copy).Date = date;
			}
			storeEntry(copy);
		}

		public WELTATROUltraGrid GetActiveGrid()
		{
			return activeGrid ?? mainBalanceViewBase.UltraGrid_Income;
		}

		private static Datamodel.EntryKind kindOf(GridType gridType)
		{
			return gridType == GridType.Expenditure ? Datamodel.EntryKind.Expenditure : Datamodel.EntryKind.Income;
		}

		public void NewGridRowToClipboard(GridType gridType)
		{
			openEntryForm(kindOf(gridType), null, defaultEntryDate());
		}

		public void EditGridRowToClipBoard(string entryId, GridType gridType)
		{
			Datamodel.Entry entry = datamodel.CurrentAccount == null ? null : datamodel.CurrentAccount.getEntry(entryId);
			if (entry != null)
			{
				WELTATROUltraGrid grid = GetActiveGrid();
				openEntryForm(entry.Kind, entry, grid.SelectedRowId == entryId ? grid.SelectedDate : defaultEntryDate());
			}
		}

		/// <summary>
		/// Stores a value edited in a grid cell.
		/// </summary>
		public void SaveEditedItem(string entryId, object newValue, string propertyId)
		{
			Datamodel.Entry entry = datamodel.CurrentAccount == null ? null : datamodel.CurrentAccount.getEntry(entryId);
			if (entry != null && entry.updateValueByPopertyId(propertyId, newValue) && storeEntry(entry))
			{
				refreshEntryViews();
			}
		}

		public void CutGridRowToClipBoard(UltraGridRow row, string entryId)
		{
			CopyGridRowToClipBoard(row, entryId);
			clipBoardCut = clipBoardEntry != null;
		}

		public void CopyGridRowToClipBoard(UltraGridRow row, string entryId)
		{
			clipBoardEntry = datamodel.CurrentAccount == null ? null : datamodel.CurrentAccount.getEntry(entryId);
			clipBoardCut = false;
		}

		/// <summary>
		/// Pastes the cut or copied entry into the grid's side of the shown month; a cut entry is moved.
		/// </summary>
		public void PasteGridRowToClipBoard(GridType gridType)
		{
			if (clipBoardEntry == null || datamodel.CurrentAccount == null)
			{
				return;
			}
			storeCopy(clipBoardEntry, kindOf(gridType), defaultEntryDate());
			if (clipBoardCut)
			{
				removeEntry(clipBoardEntry);
				clipBoardEntry = null;
				clipBoardCut = false;
			}
			refreshEntryViews();
		}

		public void DeleteGridRowToClipBoard(string entryId, DateTime date)
		{
			Datamodel.Entry entry = datamodel.CurrentAccount == null ? null : datamodel.CurrentAccount.getEntry(entryId);
			if (entry != null)
			{
				deleteEntry(entry, date);
				refreshEntryViews();
			}
		}

		private void editActiveGridEntry()
		{
			WELTATROUltraGrid grid = GetActiveGrid();
			if (grid != null && grid.SelectedRowId != null)
			{
				EditGridRowToClipBoard(grid.SelectedRowId, grid.GridType);
			}
		}

		private void deleteActiveGridEntry()
		{
			WELTATROUltraGrid grid = GetActiveGrid();
			if (grid != null && grid.SelectedRowId != null)
			{
				DeleteGridRowToClipBoard(grid.SelectedRowId, grid.SelectedDate);
			}
		}
		#endregion

		#region print
		public Drucker getDruckerObject()
		{
			if (objDrucker == null)
			{
				objDrucker = new Drucker(objParameter);
			}
			return objDrucker;
		}

		public WELTATRODocumentCreator getWELTATRODocumentCreatorObject()
		{
			if (objDocCreator == null)
			{
				objDocCreator = new WELTATRODocumentCreator(objParameter, datamodel);
			}
			return objDocCreator;
		}

		private void print(System.Drawing.Printing.PrintDocument document, bool preview)
		{
			Drucker drucker = getDruckerObject();
			drucker.setDocumentToPrint(document);
			if (preview)
			{
				drucker.printingPreview();
			}
			else
			{
				drucker.newPrintDialog();
			}
		}

		private string shownMonthText()
		{
			return MonthOperations.getLocalizedMonthString(getSelectedMonth() - 1) + " " + getJahr();
		}

		private void printDiagram(bool preview)
		{
			if (fileLoaded && panel1.BackgroundImage != null)
			{
				print(getWELTATRODocumentCreatorObject().createDiagramDocument(styleColors, getJahr(), panel1.BackgroundImage, true), preview);
			}
		}

		private void printCategoryStatistics(bool preview)
		{
			if (fileLoaded)
			{
				print(getWELTATRODocumentCreatorObject().createCategoryStatisticsDocument(categoryStatsListView, shownMonthText(), styleColors, getJahr(), StringAlignment.Near), preview);
			}
		}

		private void printTopTen(bool preview)
		{
			if (fileLoaded)
			{
				print(getWELTATRODocumentCreatorObject().createTopTenStatisticsDocument(topTenReceiptsListView, topTenExpensesListView, shownMonthText(), styleColors, getJahr(), StringAlignment.Near), preview);
			}
		}

		private void printSearch(bool preview)
		{
			if (fileLoaded)
			{
				print(getWELTATRODocumentCreatorObject().createSearchDocument(listView3, styleColors, getJahr(), StringAlignment.Near), preview);
			}
		}
		#endregion

		#region tabs
		private void diagramSetting_Changed(object sender, EventArgs e)
		{
			try
			{
				if (fileLoaded && comboBox8.SelectedItem != null && comboBox9.SelectedItem != null)
				{
					paintDiagram();
				}
			}
			catch (Exception ex)
			{
				exceptionHandler.logException("An error occured when painting the diagram: " + ex.ToString());
			}
		}

		public void RefreshDiagram()
		{
			if (fileLoaded)
			{
				ultraDiagramBase1.updateControl(CurrentTimeRangeStartTime, CurrentTimeRangeEndTime);
			}
		}

		private void recalculateGroupBoxesWidth(Infragistics.Win.Misc.UltraGroupBox groupBoxA, Infragistics.Win.Misc.UltraGroupBox groupBoxB, TabPage tabPage)
		{
			GroupBoxCalculator.calculateGroupBoxPositions(groupBoxA, groupBoxB, tabPage, groupBoxA.Top, 36, GridDisplayStyle.Vertical);
		}

		/// <summary>
		/// Fills the statistics of the shown month: the categories with their sums and the ten largest
		/// receipts and expenses.
		/// </summary>
		public void updateStatisticControls()
		{
			try
			{
				if (!fileLoaded || datamodel.CurrentAccount == null)
				{
					return;
				}
				int year = getJahr(), month = getSelectedMonth();
				string[] categoryColumns = { Dictionary.getWord("Category"), Dictionary.getWord("amount"), Dictionary.getWord("numberofentries"), Dictionary.getWord("averageperentry") };
				fillStatisticsList(categoryStatsListView, categoryColumns, new CategoryStatistics(datamodel).getCurrentMonthStatistics(year, month, false)
					.Select(s => new string[] { s.getName(), formatAmount(s.getSum()), s.getNumberOfEntries().ToString(), formatAmount(s.getAverageAmountByEntries()) }));
				TopTenStatistics topTen = new TopTenStatistics(datamodel);
				string[] topTenColumns = { Dictionary.getWord("rank"), Dictionary.getWord("date"), Dictionary.getWord("name"), Dictionary.getWord("amount") };
				fillStatisticsList(topTenReceiptsListView, topTenColumns, topTenRows(topTen.getTopTenReceiptsOfMonth(year, month, SortOrder.Descending)));
				fillStatisticsList(topTenExpensesListView, topTenColumns, topTenRows(topTen.getTopTenExpensesOfMonth(year, month, SortOrder.Descending)));
				recalculateGroupBoxesWidth(groupBoxTopTenReceipts, groupBoxTopTenExpenses, tabPageTopTen);
			}
			catch (Exception ex)
			{
				exceptionHandler.logException("An error occured when updating the statistics: " + ex.ToString());
			}
		}

		private IEnumerable<string[]> topTenRows(SortedEntry[] entries)
		{
			int rank = 1;
			foreach (SortedEntry sortedEntry in entries)
			{
				if (sortedEntry.entry != null)
				{
					object amount = datamodel.PropertyConfiguration.getDefaultProperty(Datamodel.DefaultPropertyKind.Amount).parseValue(sortedEntry.entry);
					yield return new string[] { (rank++).ToString(), sortedEntry.dateTime.ToShortDateString(), sortedEntry.entry.getName(), amount.ToString() };
				}
			}
		}

		private string formatAmount(double amount)
		{
			return amount.ToString("N2") + " " + objParameter.getFirstSymbol();
		}

		private void fillStatisticsList(StatisticsListView listView, string[] columns, IEnumerable<string[]> rows)
		{
			listView.BeginUpdate();
			listView.Items.Clear();
			listView.Columns.Clear();
			foreach (string column in columns)
			{
				listView.Columns.Add(column);
			}
			foreach (string[] row in rows)
			{
				listView.Items.Add(new ListViewItem(row));
			}
			listView.autoResizeColumnsToBestWidth(300);
			listView.setAlternatingItemBackground(listViewColor);
			listView.colorizeListViewItems(objParameter.ColorizeCategories);
			listView.EndUpdate();
		}

		/// <summary>
		/// Puts the search criteria back to the whole shown year, all categories, both text fields empty.
		/// </summary>
		public void defaultSearch()
		{
			int year = getJahr() > 0 ? getJahr() : DateTime.Now.Year;
			searchFromDatePicker.Value = new DateTime(year, 1, 1);
			searchToDatePicker.Value = new DateTime(year, 12, 31);
			searchNameTextBox.Text = "";
			searchAmountFromTextBox.Text = "";
			searchAmountToTextBox.Text = "";
			searchExactCheckBox.Checked = false;
			if (searchKindComboBox.Items.Count > 0)
			{
				searchKindComboBox.SelectedIndex = 1;
			}
			if (datamodel.CurrentAccount != null)
			{
				searchCategoryTreeView.fillCategories(datamodel.CurrentAccount.CategoryList);
			}
			listView3.Items.Clear();
		}

		private static double parseAmount(string text)
		{
			double amount;
			return double.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out amount) ? amount : 0;
		}

		/// <summary>
		/// Runs the search with the criteria of the search tab and shows the entries found.
		/// </summary>
		private void button8_Click(object sender, EventArgs e)
		{
			try
			{
				if (!fileLoaded || datamodel.CurrentAccount == null)
				{
					return;
				}
				DateTime from = searchFromDatePicker.Value.Date;
				DateTime to = searchToDatePicker.Value.Date;
				Datamodel.EntryKind kind = searchKindComboBox.SelectedIndex == 0 ? Datamodel.EntryKind.Income : Datamodel.EntryKind.Expenditure;
				List<Datamodel.Entry> found = new Search(datamodel).newSearch(from, to, searchCategoryTreeView.CheckedCategories, searchNameTextBox.Text.Trim(),
					parseAmount(searchAmountFromTextBox.Text), parseAmount(searchAmountToTextBox.Text), kind, searchExactCheckBox.Checked);
				listViewsFunctions.updateSearchListView(listView3, found, from, to, _lastInsertedEntry);
				colorizeSearchListView();
			}
			catch (Exception ex)
			{
				exceptionHandler.logException("An error occured when searching: " + ex.ToString());
			}
		}

		/// <summary>
		/// Writes the search result as a CSV file (semicolon separated, one line a row, the headers first).
		/// </summary>
		private void exportSearchToCsv()
		{
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.Filter = "CSV (*.csv)|*.csv";
				if (dialog.ShowDialog(this) != DialogResult.OK)
				{
					return;
				}
				StringBuilder csv = new StringBuilder();
				csv.AppendLine(string.Join(";", listView3.Columns.Cast<ColumnHeader>().Select(column => csvField(column.Text))));
				foreach (ListViewItem item in listView3.Items)
				{
					csv.AppendLine(string.Join(";", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(subItem => csvField(subItem.Text))));
				}
				File.WriteAllText(dialog.FileName, csv.ToString(), Encoding.UTF8);
			}
		}

		private static string csvField(string text)
		{
			return "\"" + (text ?? "").Replace("\"", "\"\"") + "\"";
		}
		#endregion

		#region sync
		public void openSyncForm()
		{
			using (syncForm = new Synchronize.MmbmSyncForm(this))
			{
				syncForm.ShowDialog(this);
			}
		}

		public void resetAlwaysSync()
		{
			objParameter.mmbmAlwaysSync = false;
			if (syncForm != null && !syncForm.IsDisposed)
			{
				syncForm.uncheckAlwaysSync();
			}
		}

		public void updateAllControlsAfterSync()
		{
			if (InvokeRequired)
			{
				Invoke(new Action(updateAllControlsAfterSync));
				return;
			}
			updateAccountControlsAfterSync();
			setNewCurrency();
			refreshAllCategories();
		}

		public void updateAccountControlsAfterSync()
		{
			if (InvokeRequired)
			{
				Invoke(new Action(updateAccountControlsAfterSync));
				return;
			}
			if (datamodel.CurrentAccount == null && datamodel.AccountList.Count > 0)
			{
				datamodel.loadAccount(datamodel.AccountList[0].Id);
			}
			if (datamodel.CurrentAccount != null)
			{
				resetWeltatroProductName(datamodel.CurrentAccount.Name);
			}
			refreshEntryViews();
		}

		public void updatePropertyControlsAfterSync()
		{
			if (InvokeRequired)
			{
				Invoke(new Action(updatePropertyControlsAfterSync));
				return;
			}
			refreshEntryViews();
		}

		public StopWorkingProgressBarForm showStopWorkingProgressBarForm(StopWorkingProgressBarType type)
		{
			if (InvokeRequired)
			{
				return (StopWorkingProgressBarForm)Invoke(new Func<StopWorkingProgressBarForm>(() => showStopWorkingProgressBarForm(type)));
			}
			closeStopWorkingProgressBarForm();
			stopWorkingProgressBarForm = new StopWorkingProgressBarForm(type);
			stopWorkingProgressBarForm.Show(this);
			return stopWorkingProgressBarForm;
		}

		public void closeStopWorkingProgressBarForm()
		{
			if (InvokeRequired)
			{
				Invoke(new Action(closeStopWorkingProgressBarForm));
				return;
			}
			if (stopWorkingProgressBarForm != null)
			{
				stopWorkingProgressBarForm.Close();
				stopWorkingProgressBarForm.Dispose();
				stopWorkingProgressBarForm = null;
			}
		}

		public Datamodel.ResultObject showAccountMatcherDialogForm(AccountEntityMatcher matcher)
		{
			if (InvokeRequired)
			{
				return (Datamodel.ResultObject)Invoke(new Func<Datamodel.ResultObject>(() => showAccountMatcherDialogForm(matcher)));
			}
			using (Synchronize.AccountMatcherDialogForm dialog = new Synchronize.AccountMatcherDialogForm(matcher))
			{
				return new Datamodel.ResultObject { Success = dialog.ShowDialog(this) == DialogResult.OK };
			}
		}

		/// <summary>
		/// Shows the given month of the given account (chosen in the sync diagnostics).
		/// </summary>
		public void openSyncDiagnosticMonth(string accountId, DateTime month)
		{
			if (datamodel.CurrentAccount == null || datamodel.CurrentAccount.Id != accountId)
			{
				if (!datamodel.loadAccount(accountId))
				{
					return;
				}
				resetWeltatroProductName(datamodel.CurrentAccount.Name);
			}
			tabControl1.SelectedTab = tabPageBalance;
			updatingMonth = true;
			jahreszahl = month.Year.ToString();
			comboBox1.SelectedIndex = month.Month - 1;
			updatingMonth = false;
			refreshAllCategories();
		}
		#endregion
	}
}
