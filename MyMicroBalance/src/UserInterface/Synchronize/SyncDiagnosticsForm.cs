/*
 * Shows a sync diagnostic report in a dialog. When the form is first shown, it runs the supplied
 * report function on a worker task, and progress names appear in the status line. setReport then
 * fills the view, and selection cascades from the account picker to the month grid (showMonths),
 * then the entry grid (showEntries), then the guidance text. The updating flag is raised around
 * each programmatic refill so event handlers do not re-enter, and each refill calls the next step
 * itself. A finished report can be copied, saved, or used to return a month through
 * NavigationTarget with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MyMicroBalance.UserInterface.Synchronize
{
    public sealed class SyncDiagnosticsForm : MyMicroBalanceForm
    {
        /// <summary>
        /// Produces the report on a worker thread; it receives the form's cancellation token and a
        /// callback that forwards a progress name to the status label.
        /// </summary>
        readonly Func<CancellationToken, Action<string>, MyMicroBalance.Function.Synchronize.SyncDiagnosticReport> run;
        readonly CancellationTokenSource cancellation=new CancellationTokenSource();
        readonly Icon fallbackIcon;
        readonly Font bodyFont=new Font("Segoe UI", 10);
        readonly Font headingFont=new Font("Segoe UI", 13, FontStyle.Bold);
        readonly Font boldFont=new Font("Segoe UI", 10, FontStyle.Bold);
        readonly Label status=new Label { Dock=DockStyle.Fill, AutoEllipsis=true, TextAlign=ContentAlignment.MiddleLeft };
        readonly DataGridView months=createGrid();
        readonly DataGridView entries=createGrid();
        /// <summary>
        /// Optional test of an account Id; when null, the open button stays disabled.
        /// </summary>
        readonly Func<string, bool> canOpenAccount;
        readonly ComboBox accounts=new ComboBox { Dock=DockStyle.Fill, DropDownStyle=ComboBoxStyle.DropDownList, DisplayMember="Name" };
        readonly Label accountName=new Label { Dock=DockStyle.Fill, AutoEllipsis=true, TextAlign=ContentAlignment.MiddleLeft };
        readonly CheckBox showCarriedMonths=new CheckBox { AutoSize=true, Margin=new Padding(8, 3, 8, 5) };
        readonly Label emptyEntries=new Label { Dock=DockStyle.Fill, TextAlign=ContentAlignment.MiddleLeft, Padding=new Padding(10), BackColor=SystemColors.Window };
        readonly TableLayoutPanel layout=new TableLayoutPanel { Dock=DockStyle.Fill, ColumnCount=1, RowCount=8 };
        readonly Button closeButton=new Button { AutoSize=true, MinimumSize=new Size(110, 30) };
        readonly Button openButton=new Button { AutoSize=true, MinimumSize=new Size(110, 32), Enabled=false };
        readonly Button copyButton=new Button { AutoSize=true, MinimumSize=new Size(110, 32), Enabled=false };
        readonly Button saveButton=new Button { AutoSize=true, MinimumSize=new Size(110, 32), Enabled=false };
        readonly RichTextBox guidance=new RichTextBox { Dock=DockStyle.Fill, ReadOnly=true, BorderStyle=BorderStyle.None, BackColor=SystemColors.Window, ScrollBars=RichTextBoxScrollBars.Vertical, DetectUrls=false };
        readonly Label explanation=new Label { Dock=DockStyle.Fill, AutoSize=true, Padding=new Padding(8) };
        /// <summary>
        /// started keeps OnShown from running the report twice; running turns close requests into
        /// cancellation; updating suppresses selection handlers while code repopulates controls.
        /// </summary>
        bool running, started, updating;
        MyMicroBalance.Function.Synchronize.SyncDiagnosticReport report;
        public MyMicroBalance.Function.Synchronize.SyncDiagnosticReport Report => report;
        /// <summary>
        /// Account Id and month chosen by openSelectedMonth; it stays null unless the dialog closed
        /// through the open button.
        /// </summary>
        public Tuple<string, DateTime> NavigationTarget { get; private set; }

        public SyncDiagnosticsForm(Func<CancellationToken, Action<string>, MyMicroBalance.Function.Synchronize.SyncDiagnosticReport> run, StyleColors colors, int styleNumber, Icon icon, Func<string, bool> canOpenAccount=null)
        {
            // Only an icon extracted here is stored in fallbackIcon, so Dispose releases it and
            // never a caller's icon.
            this.run=run; this.canOpenAccount=canOpenAccount; if (icon==null) fallbackIcon=Icon.ExtractAssociatedIcon(typeof(SyncDiagnosticsForm).Assembly.Location); Icon=icon ?? fallbackIcon;
            Font=bodyFont; Text=word("title"); AutoScaleMode=AutoScaleMode.Font; AutoScaleDimensions=new SizeF(7F, 17F); StartPosition=FormStartPosition.CenterParent; ClientSize=new Size(1060, 700); MinimumSize=new Size(780, 660); BackColor=SystemColors.Control; 
            if (colors==null) colors=new StyleColors(this);
            Label heading=new Label { Dock=DockStyle.Fill, Text=Text, Font=headingFont, TextAlign=ContentAlignment.MiddleLeft, Padding=new Padding(12), BackColor=colors.grpxHeaderBgColor[styleNumber], ForeColor=colors.lblForeColorHighContrast[styleNumber] };
            // Rows are heading, explanation, months section, entries caption, entries frame,
            // guidance, status, and actions; showEntries resizes row 4 by index, so inserting a
            // row here shifts that.
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F)); layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 50F)); layout.RowStyles.Add(new RowStyle(SizeType.AutoSize)); layout.RowStyles.Add(new RowStyle(SizeType.Percent, 36F)); layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F)); layout.RowStyles.Add(new RowStyle(SizeType.Percent, 22F)); layout.RowStyles.Add(new RowStyle(SizeType.Percent, 42F)); layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F)); layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.Controls.Add(heading,0,0); layout.Controls.Add(explanation,0,1);
            TableLayoutPanel monthsSection=new TableLayoutPanel { Dock=DockStyle.Fill, ColumnCount=1, RowCount=3, Margin=Padding.Empty }; monthsSection.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F)); monthsSection.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F)); monthsSection.RowStyles.Add(new RowStyle(SizeType.Percent, 100F)); monthsSection.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            // accountName and accounts share one header; setReport shows the combo box only for
            // more than one account and the bold label otherwise.
            Panel accountHeader=new Panel { Dock=DockStyle.Fill, Margin=new Padding(8, 2, 8, 3) }; accountName.Font=boldFont; accountHeader.Controls.Add(accountName); accountHeader.Controls.Add(accounts); monthsSection.Controls.Add(accountHeader, 0, 0); monthsSection.Controls.Add(months, 0, 1); monthsSection.Controls.Add(showCarriedMonths, 0, 2); accounts.Visible=showCarriedMonths.Visible=false; layout.Controls.Add(monthsSection,0,2);
            layout.Controls.Add(new Label { Text=word("entries"), Dock=DockStyle.Fill, Padding=new Padding(8,5,0,0) },0,3);
            // The entries grid and the emptyEntries label fill the same frame, and showEntries
            // shows exactly one of them.
            Panel entriesFrame=new Panel { Dock=DockStyle.Fill, Margin=new Padding(8,0,8,5) }; entries.Margin=Padding.Empty; entriesFrame.Controls.Add(entries); entriesFrame.Controls.Add(emptyEntries); layout.Controls.Add(entriesFrame,0,4);
            TableLayoutPanel guideSection=new TableLayoutPanel { Dock=DockStyle.Fill, ColumnCount=1, RowCount=2, Margin=new Padding(8,4,8,0) }; guideSection.ColumnStyles.Add(new ColumnStyle(SizeType.Percent,100F)); guideSection.RowStyles.Add(new RowStyle(SizeType.AutoSize)); guideSection.RowStyles.Add(new RowStyle(SizeType.Percent,100F));
            guideSection.Controls.Add(new Label { Text=word("guideTitle"), Dock=DockStyle.Fill, AutoSize=true, Margin=new Padding(0,0,0,4) },0,0);
            Panel guideFrame=new Panel { Dock=DockStyle.Fill, Padding=new Padding(10), Margin=Padding.Empty, BackColor=SystemColors.Window }; 
            guideFrame.Controls.Add(guidance);
            guideSection.Controls.Add(guideFrame,0,1); layout.Controls.Add(guideSection,0,5);
            status.Margin=new Padding(12,0,8,0); layout.Controls.Add(status,0,6); FlowLayoutPanel actions=new FlowLayoutPanel { Dock=DockStyle.Fill, AutoSize=true, Padding=new Padding(8,0,8,5) }; 
            actions.Controls.AddRange(new Control[] { openButton,copyButton,saveButton,closeButton }); layout.Controls.Add(actions,0,7); Controls.Add(layout);
            UiDesigner designer=new UiDesigner(); foreach (Button action in actions.Controls) designer.flatOpacityButton(action,true,colors.btnColor1[styleNumber],colors.btnForeColor[styleNumber]); openButton.Text=word("openMonth"); copyButton.Text=word("copyReport"); saveButton.Text=word("saveReport");
            // While the report runs, the close button cancels instead of closing.
            openButton.Click += delegate { openSelectedMonth(); }; copyButton.Click += delegate { copyReport(); }; saveButton.Click += delegate { saveReport(); }; closeButton.Click += delegate { if (running) cancel(); else Close(); };
            // Choosing another account resets the carried-months check box before rebuilding, so
            // hidden months are collapsed again for the new account.
            accounts.SelectedIndexChanged+=delegate { if (!updating) { showCarriedMonths.Checked=false; showMonths(); } }; showCarriedMonths.CheckedChanged+=delegate { if (!updating) showMonths(); }; months.CurrentCellChanged+=delegate { if (!updating) showEntries(); }; months.SizeChanged+=delegate { keepSelectedMonthVisible(); }; entries.CurrentCellChanged+=delegate { if (!updating) showSelectedEntryGuidance(); };
            // Guidance is primed with no account, month or entry before any report exists; the
            // close button reads "cancel" until the run ends.
            addColumn(months,"month",150);addColumn(months,"findings",480);addColumn(months,"status",270);addColumn(entries,"date",110);addColumn(entries,"name",230);addColumn(entries,"pc",165);addColumn(entries,"server",165);addColumn(entries,"note",260); entries.Columns["date"].MinimumWidth=100; explanation.Text=word("intro"); status.Text=word("loading"); closeButton.Text=word("cancel"); emptyEntries.Text=word("loading"); showGuidance(null,null,null);
            // Closing by any means during the run is refused and converted into a cancellation
            // request.
            FormClosing += delegate(object sender,FormClosingEventArgs e){ if (running){ e.Cancel=true; cancel(); } };
        }

        protected override async void OnShown(EventArgs e)
        {
            // With no run function, nothing starts and running stays false, so the form acts as a
            // plain viewer for setReport.
            base.OnShown(e); if (started || run==null) return; started=true; running=true;
            // Progress is created on the UI thread, so Report calls from the worker are posted
            // back there before touching the label.
            IProgress<string> progress=new Progress<string>(name=>{ if (!IsDisposed) status.Text=word("loading")+" "+name; });
            // A failure shows the partial-result guide and logs only the exception type name.
            try { var result=await System.Threading.Tasks.Task.Run(()=>run(cancellation.Token,name=>progress.Report(name))); setReport(result); }
            catch (Exception ex) { status.Text=word("ReadFailed"); guidance.Clear(); appendGuide(word("guidePartial"),false); MyMicroBalance.Function.Error.ExceptionHandler.getInstance().logException("SyncDiagnosticsForm: "+ex.GetType().FullName); }
            finally { running=false; closeButton.Enabled=true;closeButton.Text=SOLVARA.Languages.Dictionary.getWord("close"); updateActions(); }
        }
        /// <summary>
        /// Disabling the close button blocks repeated requests until OnShown's finally block
        /// re-enables it.
        /// </summary>
        void cancel() { cancellation.Cancel(); closeButton.Enabled=false; status.Text=word("cancelling"); }
        /// <summary>
        /// Replaces the displayed report; may be called directly or from OnShown after the run
        /// finishes.
        /// </summary>
        public void setReport(MyMicroBalance.Function.Synchronize.SyncDiagnosticReport value)
        {
            report=value;
            updating=true;
            try
            {
                accounts.Items.Clear();
                foreach (var account in value.Accounts) accounts.Items.Add(account);
                accounts.Visible=value.Accounts.Count>1; accountName.Visible=value.Accounts.Count<=1;
                // Prefers the first account with any month that has entries, else the first
                // account, else nothing when the list is empty.
                accounts.SelectedItem=value.Accounts.FirstOrDefault(a=>a.Months.Any(m=>m.Entries.Count>0)) ?? value.Accounts.FirstOrDefault();
                showCarriedMonths.Checked=false;
            }
            finally { updating=false; }
            // showMonths runs once here, after updating is cleared, instead of once per combo box
            // change above.
            explanation.Text=word("intro"); status.Text=SyncDiagnosticText.status(value); closeButton.Text=SOLVARA.Languages.Dictionary.getWord("close"); showMonths(); updateActions();
        }
        /// <summary>
        /// A carried month has both sides present, complete entries, no entries, no error code, and
        /// the CarryOnly mark; such months add nothing to inspect and may be hidden.
        /// </summary>
        static bool isCarriedMonth(MyMicroBalance.Function.Synchronize.SyncDiagnosticMonth month) { return month.CarryOnly && month.Local!=null && month.Remote!=null && month.EntriesComplete && month.Entries.Count==0 && month.ErrorCode==null; }
        void showMonths()
        {
            // The previously selected account and month are remembered so the same row can be
            // reselected after the grid is rebuilt.
            var previous=months.CurrentRow==null?null:months.CurrentRow.Tag as Tuple<MyMicroBalance.Function.Synchronize.SyncDiagnosticAccount,MyMicroBalance.Function.Synchronize.SyncDiagnosticMonth>;
            var account=accounts.SelectedItem as MyMicroBalance.Function.Synchronize.SyncDiagnosticAccount;
            updating=true; try { months.Rows.Clear(); accountName.Text=account==null?"":account.Name; showCarriedMonths.Visible=false;
            if (account!=null) {
                var source=account.Months.OrderBy(m=>m.Month).ToList();
                // The earliest non-carried month is always shown; if every month is carried, the
                // earliest one is shown instead. For example, with carried January and February
                // and a March with entries, March is kept and 2 months are hidden.
                var meaningful=source.FirstOrDefault(m=>!isCarriedMonth(m)) ?? source.FirstOrDefault();
                // The count covers every hidden-eligible month regardless of the check box, so the
                // box stays visible while checked.
                int hiddenCarried=source.Count(m=>isCarriedMonth(m) && m!=meaningful); showCarriedMonths.Visible=hiddenCarried>0; showCarriedMonths.Text=String.Format(word("showCarriedMonths"),hiddenCarried);
                foreach (var month in source) {
                    if (!showCarriedMonths.Checked && isCarriedMonth(month) && month!=meaningful) continue;
                    // A month with incomplete entries or an error reads as partial; otherwise the
                    // entry count, using the singular text for 1; otherwise carried or
                    // balances-only text.
                    string state=(!month.EntriesComplete || month.ErrorCode!=null) ? word("partial") : month.Entries.Count>0 ? String.Format(word(month.Entries.Count==1?"oneEntry":"entryCount"),month.Entries.Count) : (month.CarryOnly ? word("carriedStatus") : word("balancesStatus"));
                    addMonth(account,month,SyncDiagnosticText.monthSummary(month),state);
                }
                // A status row with a null month reports account errors, or no difference when the
                // account has no months.
                if (source.Count==0 || account.Errors.Count>0) addMonth(account,null,!account.Complete ? word("partial")+" "+String.Join("; ",account.Errors.Select(error)) : word("nodifference"),"");
                var rows=months.Rows.Cast<DataGridViewRow>().ToList();
                // Selection order: the same month of the same account objects as before, else the
                // first row with entries, else the first row. A status row has a null month, so ?.
                // yields null and the comparison is false.
                var row=rows.FirstOrDefault(r=>previous!=null && ReferenceEquals(previous.Item1,account) && ReferenceEquals(((Tuple<MyMicroBalance.Function.Synchronize.SyncDiagnosticAccount,MyMicroBalance.Function.Synchronize.SyncDiagnosticMonth>)r.Tag).Item2,previous.Item2)) ?? rows.FirstOrDefault(r=>((Tuple<MyMicroBalance.Function.Synchronize.SyncDiagnosticAccount,MyMicroBalance.Function.Synchronize.SyncDiagnosticMonth>)r.Tag).Item2?.Entries.Count>0) ?? rows.FirstOrDefault();
                // Setting CurrentCell fires CurrentCellChanged, which updating suppresses;
                // showEntries is called below instead.
                if (row!=null) months.CurrentCell=row.Cells[0];
            }
            } finally { updating=false; }
            // keepSelectedMonthVisible does nothing while updating, so it must run after the
            // finally block.
            showEntries(); keepSelectedMonthVisible();
        }

        /// <summary>
        /// Scrolls only when the current row lies outside the displayed window; for example,
        /// first=5 with 10 visible rows and current=17 puts row 17 at the top.
        /// </summary>
        void keepSelectedMonthVisible()
        {
            // FirstDisplayedScrollingRowIndex is negative when no row is displayed, and assigning
            // it then would be invalid.
            if (updating || months.CurrentRow==null || months.FirstDisplayedScrollingRowIndex<0) return;
            int first=months.FirstDisplayedScrollingRowIndex, current=months.CurrentRow.Index, visible=months.DisplayedRowCount(false);
            if (current<first || current>=first+visible) months.FirstDisplayedScrollingRowIndex=current;
        }
        /// <summary>
        /// Each row's Tag holds the (account, month) pair that showEntries, updateActions, and
        /// openSelectedMonth read back; a null month marks the status row.
        /// </summary>
        void addMonth(MyMicroBalance.Function.Synchronize.SyncDiagnosticAccount account,MyMicroBalance.Function.Synchronize.SyncDiagnosticMonth month,string summary,string state)
        { int row=months.Rows.Add(month==null?word("status"):month.Month.ToString("Y"),summary,state); months.Rows[row].Tag=Tuple.Create(account,month); }
        void showEntries()
        {
            var selected=months.CurrentRow==null?null:months.CurrentRow.Tag as Tuple<MyMicroBalance.Function.Synchronize.SyncDiagnosticAccount,MyMicroBalance.Function.Synchronize.SyncDiagnosticMonth>;
            var account=selected==null?null:selected.Item1; var month=selected==null?null:selected.Item2;
            updating=true; try { entries.Rows.Clear();
            // Dates are compared ordinally as strings; with the yyyy-MM-dd form parsed below, this
            // gives chronological order. Local data is preferred, falling back to remote.
            if (month!=null) foreach (var item in month.Entries.OrderBy(e=>(e.Local ?? e.Remote).OccurrenceDate,StringComparer.Ordinal)) {
                var data=item.Local ?? item.Remote;
                // None is excluded because HasFlag with a zero value is always true; every other
                // set flag is translated and joined with commas.
                var flags=String.Join(", ",Enum.GetValues(typeof(MyMicroBalance.Function.Synchronize.SyncDiagnosticDifference)).Cast<MyMicroBalance.Function.Synchronize.SyncDiagnosticDifference>().Where(flag=>flag!=MyMicroBalance.Function.Synchronize.SyncDiagnosticDifference.None && item.Difference.HasFlag(flag)).Select(flag=>word(flag.ToString())));
                int row=entries.Rows.Add(DateTime.ParseExact(data.OccurrenceDate,"yyyy-MM-dd",CultureInfo.InvariantCulture).ToShortDateString(),data.Name,entryValue(item.Local,account,item,false),entryValue(item.Remote,account,item,true),flags);
                // When the month has no entries, the entries row switches from 22 percent to a
                // fixed 64 pixels and the label explains why, as no selection, incomplete,
                // carried, or matching. Month guidance is shown first, then replaced by entry
                // guidance if an entry row is current.
                entries.Rows[row].Tag=Tuple.Create(account,item);} } finally { updating=false; } bool hasEntries=entries.Rows.Count>0; entries.Visible=hasEntries; emptyEntries.Visible=!hasEntries; emptyEntries.Text=word(month==null?"noEntrySelection":!month.EntriesComplete || month.ErrorCode!=null?"entriesIncomplete":month.CarryOnly?"entriesCarry":"entriesMatch"); layout.RowStyles[4].SizeType=hasEntries?SizeType.Percent:SizeType.Absolute; layout.RowStyles[4].Height=hasEntries?22F:64F; showGuidance(account,month,null); updateActions(); showSelectedEntryGuidance(); }
        /// <summary>
        /// A side missing its entry gets explanatory text; otherwise it shows the side label and
        /// the amount with two decimals in the current culture.
        /// </summary>
        static string entryValue(MyMicroBalance.MmbmSyncService.SyncEntryData item,MyMicroBalance.Function.Synchronize.SyncDiagnosticAccount account,MyMicroBalance.Function.Synchronize.SyncDiagnosticEntryDifference difference,bool online)
        { return item==null ? SyncDiagnosticText.missingOccurrence(account,difference,online) : side(item)+": "+item.Amount.ToString("N2"); }
        /// <summary>
        /// With no current entry row, the month guidance already shown is left unchanged.
        /// </summary>
        void showSelectedEntryGuidance()
        { var selected=entries.CurrentRow==null?null:entries.CurrentRow.Tag as Tuple<MyMicroBalance.Function.Synchronize.SyncDiagnosticAccount,MyMicroBalance.Function.Synchronize.SyncDiagnosticEntryDifference>; if (selected==null) return; var selectedMonth=months.CurrentRow==null?null:(months.CurrentRow.Tag as Tuple<MyMicroBalance.Function.Synchronize.SyncDiagnosticAccount,MyMicroBalance.Function.Synchronize.SyncDiagnosticMonth>)?.Item2; showGuidance(selected.Item1,selectedMonth,selected.Item2); }
        /// <summary>
        /// The numbered compact steps appear only for a selected entry in a complete account and
        /// month of a report that was neither cancelled nor limited. Because entry is checked
        /// first, the constructor's call with no report never reads report.Cancelled. The caret is
        /// then reset to scroll back to the top.
        /// </summary>
        void showGuidance(MyMicroBalance.Function.Synchronize.SyncDiagnosticAccount account,MyMicroBalance.Function.Synchronize.SyncDiagnosticMonth month,MyMicroBalance.Function.Synchronize.SyncDiagnosticEntryDifference entry)
        { guidance.Clear(); appendGuide(SyncDiagnosticText.hint(report,account,month,entry)+Environment.NewLine+Environment.NewLine,false); if (entry!=null && account.Complete && month!=null && month.EntriesComplete && !report.Cancelled && !report.LimitReached) for(int i=1;i<=3;i++) appendGuide(i+". "+word("compactStep"+i)+Environment.NewLine,false); guidance.Select(0,0); guidance.ScrollToCaret(); }
        /// <summary>
        /// Moving the selection to the end first makes SelectionFont apply to the text appended
        /// after it.
        /// </summary>
        void appendGuide(string text,bool bold) { guidance.SelectionStart=guidance.TextLength; guidance.SelectionFont=bold?boldFont:bodyFont; guidance.AppendText(text); }
        /// <summary>
        /// Actions need a finished report; open also needs a month row rather than the status row,
        /// plus the caller's approval of the account. The close button is visible only while these
        /// actions are unavailable.
        /// </summary>
        void updateActions() { bool enabled=report!=null && !running; var current=months.CurrentRow==null?null:months.CurrentRow.Tag as Tuple<MyMicroBalance.Function.Synchronize.SyncDiagnosticAccount,MyMicroBalance.Function.Synchronize.SyncDiagnosticMonth>; openButton.Enabled=enabled && current!=null && current.Item2!=null && canOpenAccount!=null && canOpenAccount(current.Item1.Id); copyButton.Enabled=saveButton.Enabled=enabled; closeButton.Visible = !enabled; }
        /// <summary>
        /// Enabled state is recomputed first, so a stale button cannot act on a status row or a
        /// disallowed account; the caller reads NavigationTarget after the OK result.
        /// </summary>
        void openSelectedMonth()
        { updateActions(); if (!openButton.Enabled) return; var selected=(Tuple<MyMicroBalance.Function.Synchronize.SyncDiagnosticAccount,MyMicroBalance.Function.Synchronize.SyncDiagnosticMonth>)months.CurrentRow.Tag; NavigationTarget=Tuple.Create(selected.Item1.Id,selected.Item2.Month); DialogResult=DialogResult.OK; Close(); }
        /// <summary>
        /// Clipboard failures are logged and shown as a warning rather than propagated.
        /// </summary>
        void copyReport()
        { if (report==null || running) return; try { Clipboard.SetText(SyncDiagnosticText.report(report)); status.Text=word("copied"); } catch (Exception ex) { reportActionFailed("copyReport","copyFailed",ex); } }
        void saveReport()
        {
            if (report==null || running) return;
            try
            {
                // The default file name uses local time to the second; overwriting an existing
                // file requires confirmation.
                using (SaveFileDialog dialog=new SaveFileDialog { Title=word("saveReport"), Filter=word("textFilter"), DefaultExt="txt", AddExtension=true, OverwritePrompt=true, RestoreDirectory=true, FileName="MyMicroBalance-Sync-"+DateTime.Now.ToString("yyyyMMdd-HHmmss")+".txt" })
                    if (dialog.ShowDialog(this)==DialogResult.OK) writeReport(dialog.FileName);
            }
            catch (Exception ex) { reportActionFailed("saveReport","saveFailed",ex); }
        }
        /// <summary>
        /// Writes UTF-8 with a byte order mark; errors propagate to saveReport's handler.
        /// </summary>
        void writeReport(string path) { File.WriteAllText(path,SyncDiagnosticText.report(report),new UTF8Encoding(true)); status.Text=word("saved"); }
        /// <summary>
        /// Logs only the action name and exception type, then shows the translated message as a
        /// warning owned by this form.
        /// </summary>
        void reportActionFailed(string action,string message,Exception ex)
        {
            MyMicroBalance.Function.Error.ExceptionHandler.getInstance().logException("SyncDiagnosticsForm."+action+": "+ex.GetType().FullName);
            MessageBox.Show(this,word(message),word("title"),MessageBoxButtons.OK,MessageBoxIcon.Warning);
        }
        static string side(MyMicroBalance.MmbmSyncService.SyncEntryData item) { return SyncDiagnosticText.side(item); }
        static string word(string key) { return SyncDiagnosticText.word(key); }
        static string error(string code) { return SyncDiagnosticText.error(code); }
        /// <summary>
        /// Grids are read-only, single full-row selection without an empty new row, so CurrentRow
        /// always maps to a tagged row.
        /// </summary>
        static DataGridView createGrid() { return new DataGridView { Dock=DockStyle.Fill, ReadOnly=true, AllowUserToAddRows=false, AllowUserToDeleteRows=false, RowHeadersVisible=false, MultiSelect=false, SelectionMode=DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode=DataGridViewAutoSizeColumnsMode.Fill, AutoSizeRowsMode=DataGridViewAutoSizeRowsMode.AllCells, ColumnHeadersHeightSizeMode=DataGridViewColumnHeadersHeightSizeMode.AutoSize, BackgroundColor=SystemColors.Window, BorderStyle=BorderStyle.FixedSingle, Margin=new Padding(8,0,8,5) }; }
        /// <summary>
        /// The width acts as a fill weight relative to the other columns, with a 70-pixel floor;
        /// sorting is disabled so row order stays as built.
        /// </summary>
        static void addColumn(DataGridView grid,string key,int width) { grid.Columns.Add(new DataGridViewTextBoxColumn { Name=key, HeaderText=word(key), FillWeight=width, MinimumWidth=70, SortMode=DataGridViewColumnSortMode.NotSortable, DefaultCellStyle=new DataGridViewCellStyle { WrapMode=DataGridViewTriState.True } }); }
        /// <summary>
        /// The form owns the token source and the three fonts, and the icon only when it was
        /// extracted here.
        /// </summary>
        protected override void Dispose(bool disposing) { base.Dispose(disposing); if (disposing){ cancellation.Dispose();bodyFont.Dispose();headingFont.Dispose();boldFont.Dispose();if(fallbackIcon!=null)fallbackIcon.Dispose(); } }
    }
}
