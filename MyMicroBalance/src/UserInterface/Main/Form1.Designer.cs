using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using SOLVARA.Languages;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.UserInterface.AIAssistant;
using MyMicroBalance.UserInterface.Forms;
using MyMicroBalance.UserInterface.Statistics;
using MyMicroBalance.UserInterface.UltraDiagram;

namespace MyMicroBalance.UserInterface.Main
{
	/// <summary>
	/// The controls of the main window: the left menu, the toolbar with the month, the tabs (balance, diagram,
	/// chart, statistics, search, top ten, AI assistant), the ad box and the progress bar at the bottom.
	/// </summary>
	public partial class Form1
	{
		private System.ComponentModel.IContainer components;
		private Button button1, button2, button3, button4, button5, button6, button7, button8, button9, button10, button11, button12, button13, button16, button19, button20, button21;
		private Button buttonCategoryStatsPrint, buttonCategoryStatsPrintPrev, buttonTopTenPrint, buttonTopTenPrintPrev, btnSearchPrint, btnSearchPrintPreview, btnSearchCsvExport;
		private Label label1, label5, label11, label13, label15, label20, label22, label30, label31;
		private Label toolbarDivider, toolbarDivider2, toolbarDivider3, toolbarDivider4, toolbarDivider5, toolbarDivider6;
		private GroupBox groupBox4, groupBox5, groupBox6, groupBox7, groupBox10;
		private UltraGroupBox groupBox13, groupBox14, groupBox19, groupBox20, groupBox23, groupBox27, groupBox28, grpBxSelectDiagramType, grpBxDiagramOptions;
		private UltraGroupBox groupBoxCategoryStatistics, groupBoxTopTenExpenses, groupBoxTopTenReceipts;
		private UltraExpandableGroupBox ultraExpandableMenuGroupBox;
		public PictureBox pictureBox1;
		private DateTimePicker dateTimePicker3;
		private SingletonProgressBar singletonProgressBar;
		private ToolTip toolTip1;
		private TabPage tabPageSearch, tabPageTopTen, tabPageAIAssistant;
		public WELTATROListView listView3;
		private StatisticsListView topTenExpensesListView, topTenReceiptsListView, categoryStatsListView;
		private AiAssistantTabContentControl aiAssistantTabContentControl;
		private FlowLayoutPanel toolbarPanel;
		private DateTimePicker searchFromDatePicker, searchToDatePicker;
		private TextBox searchNameTextBox, searchAmountFromTextBox, searchAmountToTextBox;
		private ComboBox searchKindComboBox;
		private CheckBox searchExactCheckBox;
		private CategoryTreeView searchCategoryTreeView;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.SuspendLayout();
			this.toolTip1 = new ToolTip(this.components);
			this.ultraTouchProvider = new Infragistics.Win.Touch.UltraTouchProvider(this.components);

			// header: menu background, logo, second header label, ad box
			this.label30 = newLabel("", 0, 0, 182, 700);
			this.label30.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom;
			this.label11 = newLabel("MyMicroBalance", 184, 0, 300, 40);
			this.label11.ImageAlign = ContentAlignment.MiddleLeft;
			this.label11.TextAlign = ContentAlignment.MiddleRight;
			this.label31 = newLabel("", 484, 0, 300, 40);
			this.pictureBox1 = new PictureBox();
			this.pictureBox1.Bounds = new Rectangle(850, 0, 344, 80);
			this.pictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
			this.pictureBox1.Cursor = Cursors.Hand;
			this.pictureBox1.Click += new EventHandler(this.pictureBox1_Click);

			// left menu: every button calls one of Form1's own jobs
			this.ultraExpandableMenuGroupBox = new UltraExpandableGroupBox();
			this.ultraExpandableMenuGroupBox.Text = "Menu";
			this.ultraExpandableMenuGroupBox.Bounds = new Rectangle(0, 0, 180, 700);
			this.ultraExpandableMenuGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom;
			this.button10 = newMenuButton("newfile", (s, e) => createNewFile());
			this.button11 = newMenuButton("openfile", (s, e) => openFile());
			newMenuButton("openbackup", (s, e) => openBackup());
			this.button20 = newMenuButton("save", (s, e) => saveBalance());
			newMenuButton("exportto", (s, e) => exportFile());
			newMenuButton("print", (s, e) => MBVB_print(objParameter.ShowAmountForwarding));
			newMenuButton("printpreview", (s, e) => MBVB_printPrev(objParameter.ShowAmountForwarding));
			newMenuButton("page", (s, e) => openSetupPrintPage());
			newMenuButton("changepassword", (s, e) => openChangePasswordForm());
			newMenuButton("currency", (s, e) => openCurrencyForm());
			newMenuButton("account", (s, e) => openAccountManagementForm());
			newMenuButton("categories", (s, e) => showGroupManagementForm());
			newMenuButton("columns", (s, e) => openColumnPropertyManagementForm());
			newMenuButton("settings", (s, e) => openSpecialSettingsForm());
			newMenuButton("dosync", (s, e) => openSyncForm());
			newMenuButton("licensekey", (s, e) => openLicenseInputForm());
			newMenuButton("updatecheck", (s, e) => MMBUTB_updateCheck());
			newMenuButton("website", (s, e) => MMBUTB_openWebsite());
			newMenuButton("shop", (s, e) => MMBUTB_openShop());
			newMenuButton("fontsizeplus", (s, e) => MMBUTB_increaseFontSize(1f));
			newMenuButton("fontsizeminus", (s, e) => MMBUTB_decreaseFontSize(1f));
			newMenuButton("touchmode", (s, e) => toggleTouchmode());
			this.button21 = newMenuButton("close", (s, e) => closeProgramm());

			// tabs
			this.tabControl1 = new TabControl();
			this.tabControl1.Bounds = new Rectangle(184, 80, 1016, 690);
			this.tabControl1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
			this.tabPageBalance = newTabPage("balance");
			this.tabPageDefaultDiagram = newTabPage("diagram");
			this.tabPageUltraDiagram = newTabPage("chart");
			this.tabPageStatistics = newTabPage("statistics");
			this.tabPageSearch = newTabPage("search");
			this.tabPageTopTen = newTabPage("topten");
			this.tabPageAIAssistant = newTabPage("ai_header");
			this.tabControl1.SelectedIndexChanged += new EventHandler(this.tabControl1_SelectedIndexChanged);

			// balance tab: toolbar (add, reduce, edit, delete, calculator, save, exit; month; date), grids, lists
			this.toolbarPanel = new FlowLayoutPanel();
			this.toolbarPanel.Dock = DockStyle.Top;
			this.toolbarPanel.Height = 46;
			this.button1 = newToolbarButton((s, e) => NewGridRowToClipboard(GridType.Income));
			this.toolbarDivider = newDivider();
			this.button2 = newToolbarButton((s, e) => NewGridRowToClipboard(GridType.Expenditure));
			this.toolbarDivider2 = newDivider();
			this.button7 = newToolbarButton((s, e) => editActiveGridEntry());
			this.toolbarDivider3 = newDivider();
			this.button5 = newToolbarButton((s, e) => deleteActiveGridEntry());
			this.toolbarDivider4 = newDivider();
			this.button4 = newToolbarButton(null);
			this.toolbarDivider5 = newDivider();
			this.button6 = newToolbarButton((s, e) => saveBalance());
			this.toolbarDivider6 = newDivider();
			this.button3 = newToolbarButton((s, e) => closeProgramm());
			this.comboBox1 = new ComboBox();
			this.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBox1.Width = 130;
			this.comboBox1.Margin = new Padding(12, 12, 3, 3);
			this.comboBox1.SelectedIndexChanged += new EventHandler(this.comboBox1_SelectedIndexChanged);
			this.dateTimePicker3 = new DateTimePicker();
			this.dateTimePicker3.Format = DateTimePickerFormat.Short;
			this.dateTimePicker3.Width = 110;
			this.dateTimePicker3.Margin = new Padding(3, 12, 3, 3);
			this.dateTimePicker3.ValueChanged += new EventHandler(this.dateTimePicker3_ValueChanged);
			this.toolbarPanel.Controls.AddRange(new Control[] { button1, toolbarDivider, button2, toolbarDivider2, button7, toolbarDivider3, button5,
				toolbarDivider4, button4, toolbarDivider5, button6, toolbarDivider6, button3, comboBox1, dateTimePicker3 });
			this.mainBalanceViewBase = new MainBalanceViewBase(this, this.datamodel);
			this.mainBalanceViewBase.Dock = DockStyle.Fill;
			foreach (Label label in this.mainBalanceViewBase.AmountLabels)
			{
				label.MouseMove += new MouseEventHandler(this.label_MouseMove);
				// left and entered again, the label's tool tip is made anew from the amount it shows then
				label.MouseLeave += (s, e) => this._lastCurrencyLbl = null;
			}
			this.listView1 = newListView();
			this.listView2 = newListView();
			TableLayoutPanel listPanel = new TableLayoutPanel();
			listPanel.Dock = DockStyle.Bottom;
			listPanel.Height = 170;
			listPanel.ColumnCount = 2;
			listPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
			listPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
			listPanel.Controls.Add(this.listView1, 0, 0);
			listPanel.Controls.Add(this.listView2, 1, 0);
			this.tabPageBalance.Controls.Add(this.mainBalanceViewBase);
			this.tabPageBalance.Controls.Add(listPanel);
			this.tabPageBalance.Controls.Add(this.toolbarPanel);

			// diagram tab: kind of diagram, options, print/save buttons at the left, the painted diagram in panel1
			this.panel1 = new Panel();
			this.panel1.Dock = DockStyle.Fill;
			this.panel1.BackgroundImageLayout = ImageLayout.None;
			Panel diagramSide = new Panel();
			diagramSide.Dock = DockStyle.Left;
			diagramSide.Width = 270;
			this.grpBxSelectDiagramType = newUltraGroupBox("representation", DockStyle.Top, 330);
			this.tabControlMonthDiagram = new TabControl();
			this.tabControlMonthDiagram.Dock = DockStyle.Fill;
			this.tabPageDiagByEAMonth = new TabPage(Dictionary.getWord("month"));
			this.tabPageDiagByCategory = new TabPage(Dictionary.getWord("categories"));
			this.tabControlMonthDiagram.TabPages.AddRange(new TabPage[] { tabPageDiagByEAMonth, tabPageDiagByCategory });
			this.tabControlMonthDiagram.SelectedIndexChanged += new EventHandler(this.diagramSetting_Changed);
			this.comboBox8 = newDiagramComboBox(this.tabPageDiagByEAMonth, 10);
			this.comboBox9 = newDiagramComboBox(this.tabPageDiagByEAMonth, 40);
			this.cmBxSelectCategoryDiagSide = newDiagramComboBox(this.tabPageDiagByCategory, 10);
			this.cmBxSelectCategoryDiagType = newDiagramComboBox(this.tabPageDiagByCategory, 40);
			this.groupBox28 = newUltraGroupBox("categories", DockStyle.None, 0);
			this.groupBox28.Bounds = new Rectangle(4, 70, 245, 190);
			this.groupBox28.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
			this.treeViewDiagramByCategory = new CategoryTreeView();
			this.treeViewDiagramByCategory.Dock = DockStyle.Fill;
			this.treeViewDiagramByCategory.AfterCheck += new TreeViewEventHandler(this.diagramSetting_Changed);
			this.groupBox28.Controls.Add(this.treeViewDiagramByCategory);
			this.tabPageDiagByCategory.Controls.Add(this.groupBox28);
			this.grpBxSelectDiagramType.Controls.Add(this.tabControlMonthDiagram);
			this.grpBxDiagramOptions = newUltraGroupBox("settings", DockStyle.Top, 130);
			this.chkBxNegativeValues = newDiagramCheckBox("negativevalues", 20);
			this.chkBxShowGrid = newDiagramCheckBox("showgrid", 45);
			this.chkBxShowGrid2 = newDiagramCheckBox("showgrid", 70);
			this.chkBxShowGrid2.Visible = false;
			this.chckBxCalcInPercent = newDiagramCheckBox("valuesinpercent", 95);
			this.grpBxDiagramOptions.Controls.AddRange(new Control[] { chkBxNegativeValues, chkBxShowGrid, chkBxShowGrid2, chckBxCalcInPercent });
			this.groupBox23 = newUltraGroupBox("diagram", DockStyle.Top, 110);
			this.button12 = newButton("print", 8, 20, (s, e) => printDiagram(false));
			this.button13 = newButton("printpreview", 130, 20, (s, e) => printDiagram(true));
			this.button16 = newButton("saveas", 8, 55, new EventHandler(this.button16_Click));
			this.button19 = newButton("refresh", 130, 55, (s, e) => paintDiagram());
			this.groupBox23.Controls.AddRange(new Control[] { button12, button13, button16, button19 });
			diagramSide.Controls.AddRange(new Control[] { groupBox23, grpBxDiagramOptions, grpBxSelectDiagramType });
			this.tabPageDefaultDiagram.Controls.Add(this.panel1);
			this.tabPageDefaultDiagram.Controls.Add(diagramSide);

			// chart tab
			this.ultraDiagramBase1 = new UltraDiagramBase(false, this.objParameter, this.datamodel, this);
			this.ultraDiagramBase1.Dock = DockStyle.Fill;
			this.tabPageUltraDiagram.Controls.Add(this.ultraDiagramBase1);

			// statistics tab: category statistics of the shown month
			this.groupBoxCategoryStatistics = newUltraGroupBox("categoryoverview", DockStyle.Fill, 0);
			this.categoryStatsListView = new StatisticsListView(this.groupBoxCategoryStatistics, this.objParameter, this.datamodel);
			this.buttonCategoryStatsPrint = newButton("print", 0, 0, (s, e) => printCategoryStatistics(false));
			this.buttonCategoryStatsPrintPrev = newButton("printpreview", 0, 0, (s, e) => printCategoryStatistics(true));
			this.tabPageStatistics.Controls.Add(this.groupBoxCategoryStatistics);
			this.tabPageStatistics.Controls.Add(newButtonBar(buttonCategoryStatsPrint, buttonCategoryStatsPrintPrev));

			// top ten tab: the ten largest receipts and expenses of the shown month
			this.groupBoxTopTenReceipts = newUltraGroupBox("earnings", DockStyle.None, 0);
			this.groupBoxTopTenExpenses = newUltraGroupBox("expenditures", DockStyle.None, 0);
			this.groupBoxTopTenReceipts.Bounds = new Rectangle(3, 3, 490, 560);
			this.groupBoxTopTenExpenses.Bounds = new Rectangle(500, 3, 490, 560);
			this.topTenReceiptsListView = new StatisticsListView(this.groupBoxTopTenReceipts, this.objParameter, this.datamodel);
			this.topTenExpensesListView = new StatisticsListView(this.groupBoxTopTenExpenses, this.objParameter, this.datamodel);
			this.buttonTopTenPrint = newButton("print", 0, 0, (s, e) => printTopTen(false));
			this.buttonTopTenPrintPrev = newButton("printpreview", 0, 0, (s, e) => printTopTen(true));
			this.tabPageTopTen.Controls.Add(this.groupBoxTopTenReceipts);
			this.tabPageTopTen.Controls.Add(this.groupBoxTopTenExpenses);
			this.tabPageTopTen.Controls.Add(newButtonBar(buttonTopTenPrint, buttonTopTenPrintPrev));

			// search tab: criteria (time range, name, amount, kind, categories), results, print and export
			this.label1 = newLabel("", 0, 0, 0, 24);
			this.label1.Dock = DockStyle.Top;
			this.groupBox13 = newUltraGroupBox("search", DockStyle.Top, 200);
			this.groupBox4 = newGroupBox("selecttimerange", 5, 18, 230, 80);
			this.searchFromDatePicker = new DateTimePicker();
			this.searchFromDatePicker.Bounds = new Rectangle(8, 20, 210, 20);
			this.searchToDatePicker = new DateTimePicker();
			this.searchToDatePicker.Bounds = new Rectangle(8, 48, 210, 20);
			this.groupBox4.Controls.AddRange(new Control[] { searchFromDatePicker, searchToDatePicker });
			this.groupBox5 = newGroupBox("name", 5, 100, 230, 55);
			this.searchNameTextBox = new TextBox();
			this.searchNameTextBox.Bounds = new Rectangle(8, 22, 210, 20);
			this.groupBox5.Controls.Add(this.searchNameTextBox);
			this.groupBox6 = newGroupBox("amount", 240, 18, 200, 80);
			this.searchAmountFromTextBox = new TextBox();
			this.searchAmountFromTextBox.Bounds = new Rectangle(8, 20, 150, 20);
			this.searchAmountToTextBox = new TextBox();
			this.searchAmountToTextBox.Bounds = new Rectangle(8, 48, 150, 20);
			this.label13 = newLabel("", 162, 22, 30, 18);
			this.label15 = newLabel("", 162, 50, 30, 18);
			this.groupBox6.Controls.AddRange(new Control[] { searchAmountFromTextBox, searchAmountToTextBox, label13, label15 });
			this.groupBox7 = newGroupBox("allocatekindofentry", 240, 100, 200, 80);
			this.searchKindComboBox = new ComboBox();
			this.searchKindComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.searchKindComboBox.Bounds = new Rectangle(8, 20, 180, 20);
			this.searchExactCheckBox = new CheckBox();
			this.searchExactCheckBox.Bounds = new Rectangle(8, 50, 180, 20);
			this.searchExactCheckBox.Text = Dictionary.getWord("exactsearch");
			this.groupBox7.Controls.AddRange(new Control[] { searchKindComboBox, searchExactCheckBox });
			this.groupBox10 = newGroupBox("categories", 445, 18, 250, 175);
			this.searchCategoryTreeView = new CategoryTreeView();
			this.searchCategoryTreeView.Dock = DockStyle.Fill;
			this.groupBox10.Controls.Add(this.searchCategoryTreeView);
			this.groupBox27 = newUltraGroupBox("", DockStyle.None, 0);
			this.groupBox27.Bounds = new Rectangle(700, 18, 140, 175);
			this.button8 = newButton("search", 10, 20, new EventHandler(this.button8_Click));
			this.button9 = newButton("reset", 10, 55, (s, e) => defaultSearch());
			this.label20 = newLabel("", 10, 95, 30, 18);
			this.label22 = newLabel("", 50, 95, 30, 18);
			this.groupBox27.Controls.AddRange(new Control[] { button8, button9, label20, label22 });
			this.groupBox13.Controls.AddRange(new Control[] { groupBox4, groupBox5, groupBox6, groupBox7, groupBox10, groupBox27 });
			this.groupBox14 = newUltraGroupBox("searchresults", DockStyle.Fill, 0);
			this.listView3 = newListView();
			this.listView3.Dock = DockStyle.Fill;
			this.groupBox14.Controls.Add(this.listView3);
			this.groupBox19 = newUltraGroupBox("print", DockStyle.Left, 260);
			this.btnSearchPrint = newButton("print", 8, 10, (s, e) => printSearch(false));
			this.btnSearchPrintPreview = newButton("printpreview", 130, 10, (s, e) => printSearch(true));
			this.groupBox19.Controls.AddRange(new Control[] { btnSearchPrint, btnSearchPrintPreview });
			this.groupBox20 = newUltraGroupBox("exportto", DockStyle.Left, 140);
			this.btnSearchCsvExport = newButton("CSV", 8, 10, (s, e) => exportSearchToCsv());
			this.groupBox20.Controls.Add(this.btnSearchCsvExport);
			Panel searchButtons = new Panel();
			searchButtons.Dock = DockStyle.Bottom;
			searchButtons.Height = 60;
			searchButtons.Controls.AddRange(new Control[] { groupBox20, groupBox19 });
			this.tabPageSearch.Controls.AddRange(new Control[] { groupBox14, searchButtons, groupBox13, label1 });

			// AI assistant tab
			this.aiAssistantTabContentControl = new AiAssistantTabContentControl(this);
			this.aiAssistantTabContentControl.Dock = DockStyle.Fill;
			this.tabPageAIAssistant.Controls.Add(this.aiAssistantTabContentControl);

			// bottom: progress bar and status label
			this.singletonProgressBar = new SingletonProgressBar();
			this.singletonProgressBar.Bounds = new Rectangle(0, 773, 1090, 24);
			this.singletonProgressBar.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
			this.label5 = newLabel("", 1096, 773, 100, 24);
			this.label5.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;

			// Form1
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(1200, 800);
			this.MinimumSize = new Size(800, 600);
			this.Name = "Form1";
			this.Text = "MyMicroBalance";
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			this.Icon = (Icon)resources.GetObject("$this.Icon");
			this.Controls.AddRange(new Control[] { tabControl1, pictureBox1, label31, label11, ultraExpandableMenuGroupBox, label30, singletonProgressBar, label5 });
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
			this.Load += new EventHandler(this.Form1_Load);
			this.ResumeLayout(false);
		}

		private Label newLabel(string text, int x, int y, int width, int height)
		{
			Label label = new Label();
			label.Text = text;
			label.Bounds = new Rectangle(x, y, width, height);
			label.TextAlign = ContentAlignment.MiddleLeft;
			return label;
		}

		private Button newButton(string key, int x, int y, EventHandler click)
		{
			Button button = new Button();
			button.Text = key.Equals("CSV") ? key : Dictionary.getWord(key);
			button.Bounds = new Rectangle(x, y, 115, 28);
			if (click != null)
			{
				button.Click += click;
			}
			return button;
		}

		private Button newMenuButton(string key, EventHandler click)
		{
			Button button = newButton(key, 0, 0, click);
			button.Dock = DockStyle.Top;
			button.TextAlign = ContentAlignment.MiddleLeft;
			this.ultraExpandableMenuGroupBox.Controls.Add(button);
			button.BringToFront();
			return button;
		}

		private Button newToolbarButton(EventHandler click)
		{
			Button button = newButton("CSV", 0, 0, click);
			button.Text = "";
			button.Size = new Size(40, 40);
			return button;
		}

		private Label newDivider()
		{
			Label divider = newLabel("", 0, 0, 2, 36);
			divider.Margin = new Padding(4, 4, 4, 4);
			return divider;
		}

		private TabPage newTabPage(string key)
		{
			TabPage page = new TabPage(Dictionary.getWord(key));
			this.tabControl1.TabPages.Add(page);
			return page;
		}

		private WELTATROListView newListView()
		{
			WELTATROListView listView = new WELTATROListView(this.datamodel);
			listView.Dock = DockStyle.Fill;
			listView.View = View.Details;
			listView.FullRowSelect = true;
			listView.ContextMenuStrip = new ListViewContextMenu(this, this.components);
			listView.ColumnClick += new ColumnClickEventHandler(this.columnHeader_Click);
			listView.MouseMove += new MouseEventHandler(this.listView_MouseMove);
			listView.ShowItemToolTips = true;
			listView.DoubleClick += (s, e) => editSelectedListViewEntry();
			return listView;
		}

		private GroupBox newGroupBox(string key, int x, int y, int width, int height)
		{
			GroupBox groupBox = new GroupBox();
			groupBox.Text = Dictionary.getWord(key);
			groupBox.Bounds = new Rectangle(x, y, width, height);
			return groupBox;
		}

		private UltraGroupBox newUltraGroupBox(string key, DockStyle dock, int size)
		{
			UltraGroupBox groupBox = new UltraGroupBox();
			groupBox.Text = key.Length == 0 ? "" : Dictionary.getWord(key);
			groupBox.Dock = dock;
			if (dock == DockStyle.Top) groupBox.Height = size;
			if (dock == DockStyle.Left) groupBox.Width = size;
			return groupBox;
		}

		private ComboBox newDiagramComboBox(Control parent, int y)
		{
			ComboBox comboBox = new ComboBox();
			comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBox.Bounds = new Rectangle(6, y, 240, 21);
			comboBox.SelectedIndexChanged += new EventHandler(this.diagramSetting_Changed);
			parent.Controls.Add(comboBox);
			return comboBox;
		}

		private CheckBox newDiagramCheckBox(string key, int y)
		{
			CheckBox checkBox = new CheckBox();
			checkBox.Text = Dictionary.getWord(key);
			checkBox.Bounds = new Rectangle(10, y, 240, 22);
			checkBox.CheckedChanged += new EventHandler(this.diagramSetting_Changed);
			return checkBox;
		}

		private FlowLayoutPanel newButtonBar(params Button[] buttons)
		{
			FlowLayoutPanel bar = new FlowLayoutPanel();
			bar.Dock = DockStyle.Bottom;
			bar.Height = 36;
			bar.Controls.AddRange(buttons);
			return bar;
		}
	}
}
