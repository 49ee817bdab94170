/*
 * Shows a live preview of a CSV file and lets the user pick a primary delimiter, an optional
 * secondary delimiter applied to chosen columns, and header and quote options. Control events go
 * through RequestPreview, which either runs TriggerPreview at once or defers it through a 300 ms
 * timer. TriggerPreview reuses the cached snapshot when file, settings and code page are
 * unchanged; otherwise it rebuilds the column menu if needed, saves the settings to Parameter,
 * imports the file with CSVImport and binds the first table to the grid. The updateDepth,
 * isUpdatingColumns and isLoadingPreview flags stop handlers from re-entering while the code
 * itself changes controls. No preview runs during construction; SetFilePath starts the first one,
 * and TryGetSnapshot hands the result to callers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic.FileIO;
using SOLVARA.Languages;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.IO.File;

namespace MyMicroBalance.UserInterface.Csv
{
    public partial class ucStep2_Preview : UserControl, ILocalizableStep
    {
        private CsvImportForm parent;
        private string filePath;
        private Parameter parameter;
        private ExceptionHandler exceptionHandler;
        private bool isUpdatingColumns; // Guard for Dropdown recursion
        private int updateDepth;      // Guard for delimiter/option recursion
        /// <summary>
        /// True only while TriggerPreview runs, so events raised by binding the grid or rebuilding
        /// the column menu cannot start a second preview.
        /// </summary>
        private bool isLoadingPreview;
        /// <summary>
        /// Set when new data is bound and cleared only once columns are actually auto-sized,
        /// because sizing needs a visible, parented control with a handle; later calls retry it.
        /// </summary>
        private bool previewNeedsResize;
        /// <summary>
        /// Debounce timer; each new request stops and restarts it, so at most one tick is pending.
        /// </summary>
        private readonly Timer previewTimer;
        /// <summary>
        /// Last successful preview result; null means the grid holds no valid preview.
        /// TriggerPreview reuses it and TryGetSnapshot returns it.
        /// </summary>
        private CsvPreviewSnapshot snapshot;
        /// <summary>
        /// Starts true so the first preview builds the column menu from the file.
        /// </summary>
        private bool columnsNeedRefresh = true;
        /// <summary>
        /// Persisted secondary-delimiter column indices, consumed once by UpdateColumnDropdown and
        /// then set to null; -1 stands for all columns.
        /// </summary>
        private List<int> initialLoadedIndices;

        public ucStep2_Preview(CsvImportForm parent, Parameter parameter)
        {
            exceptionHandler = ExceptionHandler.getInstance();
            InitializeComponent();
            this.parent = parent;
            this.parameter = parameter;
            // Owned by the components container, so it is disposed together with the control.
            previewTimer = new Timer(this.components) { Interval = 300 };
            previewTimer.Tick += (s, e) => TriggerPreview();
            // Retries column sizing after each binding, since sizing at bind time fails while the
            // control is hidden.
            dgvPreview.DataBindingComplete += (s, e) => ResizePreviewColumns();

            // The combo items must exist before LoadLastSettings selects indices in them.
            SetupDelimiters();
            SetupSecondaryDelimiters();

            // Event Handlers
            try
            {
                cbxDelimiter.SelectedIndexChanged += (s, e) => HandleDelimiterChange();
                cbxHeader.CheckedChanged += (s, e) => RequestPreview(true);
                cbxQuotes.CheckedChanged += (s, e) => RequestPreview(true);
                // Typing a custom delimiter is debounced so the file is not parsed after every
                // keystroke; columns are refreshed because the primary delimiter decides the
                // column count.
                txtCustomDelimiter.TextChanged += (s, e) => RequestPreview(true, true);

                cbxSecDelimiter.SelectedIndexChanged += (s, e) => HandleSecDelimiterChange();
                // The column menu is built from the primary split only, so a secondary change
                // never needs a column refresh.
                txtCustomSecDelimiter.TextChanged += (s, e) => RequestPreview(false, true);
                // Opens the column menu directly below the button.
                btnSecColumn.Click += (s, e) => ctxSecColumns.Show(btnSecColumn, new Point(0, btnSecColumn.Height));
                
                ctxSecColumns.Closing += (s, e) => 
                { 
                    if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked) 
                    { 
                        // Keeps the menu open after an item click so several columns can be
                        // toggled in one go; the preview runs only when it closes for another
                        // reason.
                        e.Cancel = true;
                        return; 
                    }
                    UpdateButtonText();
                    // Trigger preview after user finishes with dropdown
                    if (!isUpdatingColumns) RequestPreview(false);
                };
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when ucStep2_Preview: " + ex.ToString());
            }

            // Runs with updateDepth raised, so none of the handlers wired above trigger a preview
            // here.
            LoadLastSettings();
        }

        /// <summary>
        /// Item order must match the index mapping in GetSelectedDelimiter (0 semicolon, 1 tab, 2
        /// comma, 3 space, 4 custom), and custom must stay last because other methods test
        /// Items.Count - 1. Clearing drops the selection, so callers restore the index.
        /// </summary>
        private void SetupDelimiters()
        {
            try
            {
                cbxDelimiter.Items.Clear();
                cbxDelimiter.Items.Add(Dictionary.getWord("delimitersemi") ?? ";");
                cbxDelimiter.Items.Add(Dictionary.getWord("delimitertab") ?? "\\t");
                cbxDelimiter.Items.Add(Dictionary.getWord("delimitercomma") ?? ",");
                cbxDelimiter.Items.Add(Dictionary.getWord("delimiterspace") ?? "Leerzeichen");
                cbxDelimiter.Items.Add(Dictionary.getWord("costumizedsign") ?? "Benutzerdefiniert");
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when SetupDelimiters: " + ex.ToString());
            }
        }

        /// <summary>
        /// Index 0 is "none", which shifts every delimiter one index higher than in the primary
        /// list; the custom entry is again last.
        /// </summary>
        private void SetupSecondaryDelimiters()
        {
            try
            {
                cbxSecDelimiter.Items.Clear();
                cbxSecDelimiter.Items.Add(Dictionary.getWord("no-second-delimiter") ?? "Keiner");
                cbxSecDelimiter.Items.Add(Dictionary.getWord("delimitersemi") ?? ";");
                cbxSecDelimiter.Items.Add(Dictionary.getWord("delimitertab") ?? "\\t");
                cbxSecDelimiter.Items.Add(Dictionary.getWord("delimitercomma") ?? ",");
                cbxSecDelimiter.Items.Add(Dictionary.getWord("delimiterspace") ?? "Leerzeichen");
                cbxSecDelimiter.Items.Add(Dictionary.getWord("costumizedsign") ?? "Benutzerdefiniert");
                cbxSecDelimiter.SelectedIndex = 0; // None by default
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("Error in SetupSecondaryDelimiters: " + ex.ToString());
            }
        }

        /// <summary>
        /// Clearing the custom text while updateDepth is raised keeps its TextChanged handler from
        /// queuing a preview; the single preview is requested after the guard is released.
        /// </summary>
        private void HandleSecDelimiterChange()
        {
            if (updateDepth > 0) return;
            updateDepth++;
            try
            {
                bool isCustom = (cbxSecDelimiter.SelectedIndex == cbxSecDelimiter.Items.Count - 1);
                txtCustomSecDelimiter.Enabled = isCustom;
                if (isCustom) txtCustomSecDelimiter.Focus();
                else txtCustomSecDelimiter.Text = "";
                
                // The column button is only useful when some secondary delimiter (index above 0)
                // is selected.
                bool isActive = (cbxSecDelimiter.SelectedIndex > 0);
                btnSecColumn.Enabled = isActive;
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("Error in HandleSecDelimiterChange: " + ex.ToString());
            }
            finally { updateDepth--; }

            RequestPreview(false);
        }

        /// <summary>
        /// Returns null for "none" or an unknown index; for the custom entry (index 5) it returns
        /// the box text as is, which may be empty.
        /// </summary>
        public string GetSelectedSecondaryDelimiter()
        {
            if (cbxSecDelimiter.SelectedIndex == 0) return null;
            if (cbxSecDelimiter.SelectedIndex == 1) return ";";
            if (cbxSecDelimiter.SelectedIndex == 2) return "\t";
            if (cbxSecDelimiter.SelectedIndex == 3) return ",";
            if (cbxSecDelimiter.SelectedIndex == 4) return " ";
            if (cbxSecDelimiter.SelectedIndex == cbxSecDelimiter.Items.Count - 1) return txtCustomSecDelimiter.Text;
            return null;
        }

        /// <summary>
        /// Restores persisted choices with updateDepth raised, so setting indices and text does not
        /// run the change handlers or a preview. An index equal to the last item restores the
        /// custom text; a larger one falls back to the first item.
        /// </summary>
        private void LoadLastSettings()
        {
            updateDepth++;
            try
            {
                int lastPrim = parameter.getCbxCsvImportDelimiter();
                if (lastPrim == cbxDelimiter.Items.Count - 1)
                {
                    // The custom text is set before the index so the selection sees the restored
                    // delimiter.
                    txtCustomDelimiter.Text = parameter.getIndividualCsvImportDelimiter();
                    txtCustomDelimiter.Enabled = true;
                    cbxDelimiter.SelectedIndex = lastPrim;
                }
                else if (lastPrim < cbxDelimiter.Items.Count)
                {
                    cbxDelimiter.SelectedIndex = lastPrim;
                    txtCustomDelimiter.Enabled = false;
                }
                else
                {
                    cbxDelimiter.SelectedIndex = 0;
                    txtCustomDelimiter.Enabled = false;
                }

                int lastSec = parameter.getCbxCsvImportSecondDelimiter();
                if (lastSec == cbxSecDelimiter.Items.Count - 1)
                {
                    txtCustomSecDelimiter.Text = parameter.getIndividualCsvImportSecondDelimiter();
                    txtCustomSecDelimiter.Enabled = true;
                    cbxSecDelimiter.SelectedIndex = lastSec;
                }
                else if (lastSec < cbxSecDelimiter.Items.Count)
                {
                    cbxSecDelimiter.SelectedIndex = lastSec;
                    txtCustomSecDelimiter.Enabled = false;
                }
                else
                {
                    cbxSecDelimiter.SelectedIndex = 0;
                    txtCustomSecDelimiter.Enabled = false;
                }

                // Store initial indices to restore after UpdateColumnDropdown
                var secCols = parameter.getCsvImportSecondDelimiterColumns();
                initialLoadedIndices = new List<int>();
                if (secCols != null && secCols.Count > 0)
                {
                    // Stored values are boxed objects, hence the conversion; for example a stored
                    // list of 0 and 2 later checks menu items 1 and 3.
                    foreach (var col in secCols) initialLoadedIndices.Add(Convert.ToInt32(col));
                }
                else
                {
                    initialLoadedIndices.Add(-1); // -1 is "All"
                }

                cbxHeader.Checked = parameter.FileContainsColumnHeaders;
                cbxQuotes.Checked = parameter.FieldEnclosedInQuotes;
                
                // Needed here because HandleSecDelimiterChange was suppressed while the selection
                // was restored.
                btnSecColumn.Enabled = (cbxSecDelimiter.SelectedIndex > 0);
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when LoadLastSettings: " + ex.ToString());
            }
            finally { updateDepth--; }
        }

        /// <summary>
        /// Mirrors HandleSecDelimiterChange, but requests a column refresh since the primary
        /// delimiter decides which columns exist.
        /// </summary>
        private void HandleDelimiterChange()
        {
            if (updateDepth > 0) return;
            updateDepth++;
            try {
                bool isCosumized = (cbxDelimiter.SelectedIndex == cbxDelimiter.Items.Count - 1);
                txtCustomDelimiter.Enabled = isCosumized;
                if (isCosumized) txtCustomDelimiter.Focus();
                else txtCustomDelimiter.Text = "";
            }
            catch (Exception ex) { exceptionHandler.logException("An error occured when HandleDelimiterChange: " + ex.ToString()); }
            finally { updateDepth--; }
            
            RequestPreview(true);
        }

        /// <summary>
        /// Paths differing only in letter case count as the same file and keep the current column
        /// menu; the preview runs immediately either way.
        /// </summary>
        public void SetFilePath(string path)
        {
            if (!string.Equals(filePath, path, StringComparison.OrdinalIgnoreCase))
            {
                columnsNeedRefresh = true;
            }
            filePath = path;
            TriggerPreview();
        }

        private void RequestPreview(bool refreshColumns, bool debounce = false)
        {
            if (updateDepth > 0 || isUpdatingColumns || isLoadingPreview) return;
            // OR-ing keeps a refresh requested by an earlier debounced call from being lost when a
            // later call passes false.
            columnsNeedRefresh |= refreshColumns;

            previewTimer.Stop();
            if (debounce)
            {
                previewTimer.Start();
            }
            else
            {
                TriggerPreview();
            }
        }

        internal void CancelPendingPreview()
        {
            previewTimer.Stop();
        }

        /// <summary>
        /// Skips saving when no file is set or the custom delimiter is empty, since
        /// GetSelectedDelimiter then yields no usable delimiter.
        /// </summary>
        internal void SaveCurrentSettings()
        {
            if (string.IsNullOrEmpty(filePath) || string.IsNullOrEmpty(GetSelectedDelimiter()))
            {
                return;
            }

            var settings = GetCsvSettings();
            saveCsvSettings(settings.applyToColIndices);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            // A debounced preview must not fire while the control is hidden; becoming visible is
            // when a pending resize can finally succeed.
            if (!Visible && previewTimer != null)
            {
                CancelPendingPreview();
            }
            base.OnVisibleChanged(e);
            ResizePreviewColumns();
        }

        internal void ResizePreviewColumns()
        {
            // Sizing by displayed cells requires a visible, parented grid with a handle and
            // columns; otherwise the flag stays set for a later attempt.
            if (previewNeedsResize && Visible && Parent != null && dgvPreview.IsHandleCreated && dgvPreview.Columns.Count > 0)
            {
                dgvPreview.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
                previewNeedsResize = false;
            }
        }

        /// <summary>
        /// Cancels any debounced preview and runs one synchronously so the snapshot reflects the
        /// current controls; a cache hit also returns true, with the reused snapshot.
        /// </summary>
        internal bool TryGetSnapshot(out CsvPreviewSnapshot result)
        {
            result = null;
            CancelPendingPreview();
            if (string.IsNullOrEmpty(GetSelectedDelimiter()))
            {
                MessageBox.Show(Dictionary.getWord("csvloadingerror"),
                    Dictionary.getWord("attention"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (!TriggerPreview())
            {
                return false;
            }

            result = snapshot;
            return result != null;
        }

        /// <summary>
        /// Rebuilds the column menu: item 0 is the "all" entry and item i stands for zero-based
        /// column i - 1, named from the first line of the file. For example, with headers checked a
        /// first line "a;;c" yields "a", the column word plus 2, and "c".
        /// </summary>
        private void UpdateColumnDropdown()
        {
            if (string.IsNullOrEmpty(filePath)) return;
            try {
                // Suppresses the CheckedChanged and menu-closing handlers while items are replaced
                // and checked.
                isUpdatingColumns = true; // LOCK

                // Checked items are remembered by text so the selection survives a rebuild where
                // the names stay the same.
                var oldChecked = new List<string>();
                foreach (ToolStripMenuItem item in ctxSecColumns.Items)
                {
                    if (item.Checked) oldChecked.Add(item.Text);
                }

                var newItems = new List<ToolStripItem>();

                var allItem = new ToolStripMenuItem(Dictionary.getWord("all-columns") ?? "Alle Spalten");
                allItem.CheckOnClick = true;
                newItems.Add(allItem);

                string currentP = GetSelectedDelimiter();
                if (!string.IsNullOrEmpty(currentP))
                {
                    // Same encoding rule as TriggerPreview (code page 1252 for the language id
                    // "de", else Encoding.Default), so menu and preview read the file alike.
                    Encoding enc = Encoding.Default;
                    if (Dictionary.getLoadedLanguage()?.getLanguageId()?.ToLower() == "de")
                        enc = Encoding.GetEncoding(1252);

                    using (var parser = new TextFieldParser(filePath, enc))
                    {
                        parser.SetDelimiters(currentP);
                        parser.HasFieldsEnclosedInQuotes = cbxQuotes.Checked;
                        if (!parser.EndOfData)
                        {
                            string[] h = parser.ReadFields();
                            if (h != null)
                            {
                                for (int i = 0; i < h.Length; i++)
                                {
                                    string name = cbxHeader.Checked && !string.IsNullOrEmpty(h[i]) ? h[i] : (Dictionary.getWord("column") ?? "Spalte") + " " + (i+1);
                                    var mi = new ToolStripMenuItem(name);
                                    mi.CheckOnClick = true;
                                    newItems.Add(mi);
                                }
                            }
                        }
                    }
                }

                // Old items are copied out before clearing and disposed only after the new ones
                // are in place.
                var oldItems = ctxSecColumns.Items.Cast<ToolStripItem>().ToArray();
                ctxSecColumns.Items.Clear();
                ctxSecColumns.Items.AddRange(newItems.ToArray());
                foreach (var old in oldItems) old.Dispose();

                // The first rebuild after LoadLastSettings applies the persisted indices; later
                // rebuilds match by item text instead.
                if (initialLoadedIndices != null)
                {
                    if (initialLoadedIndices.Contains(-1))
                    {
                        if (ctxSecColumns.Items.Count > 0) ((ToolStripMenuItem)ctxSecColumns.Items[0]).Checked = true;
                    }
                    else
                    {
                        if (ctxSecColumns.Items.Count > 0) ((ToolStripMenuItem)ctxSecColumns.Items[0]).Checked = false;
                        for (int i = 1; i < ctxSecColumns.Items.Count; i++)
                        {
                            ((ToolStripMenuItem)ctxSecColumns.Items[i]).Checked = initialLoadedIndices.Contains(i - 1);
                        }
                    }
                    initialLoadedIndices = null;
                }
                else
                {
                    bool anyChecked = false;
                    foreach (ToolStripMenuItem item in ctxSecColumns.Items)
                    {
                        if (oldChecked.Contains(item.Text))
                        {
                            item.Checked = true;
                            anyChecked = true;
                        }
                    }
                    // If no remembered name exists any more, the selection falls back to all
                    // columns.
                    if (!anyChecked && ctxSecColumns.Items.Count > 0) ((ToolStripMenuItem)ctxSecColumns.Items[0]).Checked = true;
                }

                foreach (ToolStripMenuItem item in ctxSecColumns.Items)
                {
                    // Handlers are attached after the initial checks so those settings raise
                    // nothing. They keep "all" exclusive: checking it unchecks every column,
                    // checking a column unchecks "all", and leaving nothing checked rechecks
                    // "all".
                    item.CheckedChanged += (sender, e) =>
                    {
                        if (isUpdatingColumns) return;
                        // The handler changes other items' Checked state, which would re-enter
                        // this handler without the lock.
                        isUpdatingColumns = true;
                        var clicked = (ToolStripMenuItem)sender;
                        
                        if (clicked == ctxSecColumns.Items[0])
                        {
                            if (clicked.Checked)
                                for (int i = 1; i < ctxSecColumns.Items.Count; i++) ((ToolStripMenuItem)ctxSecColumns.Items[i]).Checked = false;
                        }
                        else
                        {
                            if (clicked.Checked) ((ToolStripMenuItem)ctxSecColumns.Items[0]).Checked = false;
                        }

                        bool hasAny = false;
                        foreach (ToolStripMenuItem i in ctxSecColumns.Items) if (i.Checked) hasAny = true;
                        if (!hasAny) ((ToolStripMenuItem)ctxSecColumns.Items[0]).Checked = true;
                        
                        isUpdatingColumns = false;
                    };
                }

                UpdateButtonText();
            }
            catch (Exception ex) {
                exceptionHandler.logException("Error in UpdateColumnDropdown: " + ex.ToString());
                // Rethrown so TriggerPreview's catch shows the error to the user; the finally
                // still releases the lock.
                throw;
            } 
            finally { isUpdatingColumns = false; }
        }

        /// <summary>
        /// Shows "all", the single checked column name, or a count. Names longer than 12 characters
        /// are cut to 10 plus "...", so a 17-character name shows its first 10 characters followed
        /// by "...".
        /// </summary>
        private void UpdateButtonText()
        {
            if (ctxSecColumns.Items.Count == 0) return;
            if (((ToolStripMenuItem)ctxSecColumns.Items[0]).Checked)
            {
                btnSecColumn.Text = Dictionary.getWord("all-columns") ?? "Alle Spalten";
                return;
            }

            int count = 0;
            for (int i = 1; i < ctxSecColumns.Items.Count; i++) if (((ToolStripMenuItem)ctxSecColumns.Items[i]).Checked) count++;

            if (count == 1)
            {
                string name = "";
                for (int i = 1; i < ctxSecColumns.Items.Count; i++)
                {
                    if (((ToolStripMenuItem)ctxSecColumns.Items[i]).Checked) { name = ctxSecColumns.Items[i].Text; break; }
                }
                if (name.Length > 12) name = name.Substring(0, 10) + "...";
                btnSecColumn.Text = name;
            }
            else
            {
                btnSecColumn.Text = count + " " + (Dictionary.getWord("columns") ?? "Spalten");
            }
        }

        /// <summary>
        /// Returns true only when a valid snapshot exists afterwards. Settings are saved before the
        /// import, so they persist even when the import fails.
        /// </summary>
        private bool TriggerPreview()
        {
            previewTimer.Stop();
            if (updateDepth > 0 || isUpdatingColumns || isLoadingPreview) return false;
            isLoadingPreview = true;

            try {
                Encoding enc = Encoding.Default;
                if (Dictionary.getLoadedLanguage()?.getLanguageId()?.ToLower() == "de")
                    enc = Encoding.GetEncoding(1252);

                var settings = GetCsvSettings();
                // A cache hit skips re-reading the file but still saves the settings and clears a
                // pending column refresh.
                if (snapshot != null && snapshot.Matches(filePath, settings, enc.CodePage))
                {
                    columnsNeedRefresh = false;
                    saveCsvSettings(settings.applyToColIndices);
                    return true;
                }
                snapshot = null;

                // Returns false here; the finally block then clears the grid because snapshot is
                // null.
                if (string.IsNullOrEmpty(filePath) || string.IsNullOrEmpty(settings.prim)) return false;

                if (columnsNeedRefresh)
                {
                    UpdateColumnDropdown();
                    columnsNeedRefresh = false;
                    // Settings are read again because the rebuilt menu can change which columns
                    // are checked.
                    settings = GetCsvSettings();
                }

                saveCsvSettings(settings.applyToColIndices);
                var importer = new CSVImport();
                DataSet result = importer.importFile(filePath, settings.prim, settings.sec, settings.applyToColIndices, 
                                                    settings.hasHeader, settings.textQuot, enc);

                if (result != null && result.Tables.Count > 0)
                {
                    var newSnapshot = new CsvPreviewSnapshot(filePath, settings, enc.CodePage, result.Tables[0]);
                    // Unbinding and clearing first removes columns generated for the previous
                    // table before the new one is bound.
                    dgvPreview.DataSource = null;
                    dgvPreview.Columns.Clear();
                    dgvPreview.AutoGenerateColumns = true;
                    previewNeedsResize = true;
                    dgvPreview.DataSource = result.Tables[0];
                    ResizePreviewColumns();
                    // Assigned last, so a failure while binding leaves snapshot null and the grid
                    // cleared.
                    snapshot = newSnapshot;
                    return true;
                }
                else
                {
                    // A null result or one without tables counts as an empty file and leaves the
                    // method returning false.
                    MessageBox.Show(Dictionary.getWord("error-file-read-empty"), Dictionary.getWord("error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (IOException ioEx)
            {
                exceptionHandler.logException("File access error in TriggerPreview: " + ioEx.ToString());
                MessageBox.Show(Dictionary.getWord("error-file-in-use") + "\n\n" + ioEx.Message, 
                               Dictionary.getWord("error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when TriggerPreview: " + ex.ToString());
                MessageBox.Show(Dictionary.getWord("error-preview-unexpected") + "\n\n" + ex.Message, 
                               Dictionary.getWord("error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally 
            { 
                // Any path that ends without a snapshot leaves an empty grid instead of stale
                // data.
                if (snapshot == null)
                {
                    previewNeedsResize = false;
                    dgvPreview.DataSource = null;
                    dgvPreview.Columns.Clear();
                }
                isLoadingPreview = false; 
            }
            return false;
        }

        /// <summary>
        /// Falls back to semicolon when nothing is selected; the custom entry may yield an empty
        /// string, which callers treat as no delimiter.
        /// </summary>
        public string GetSelectedDelimiter()
        {
            if (cbxDelimiter.SelectedIndex == 0) return ";";
            if (cbxDelimiter.SelectedIndex == 1) return "\t";
            if (cbxDelimiter.SelectedIndex == 2) return ",";
            if (cbxDelimiter.SelectedIndex == 3) return " ";
            if (cbxDelimiter.SelectedIndex == 4) return txtCustomDelimiter.Text;
            return ";";
        }

        /// <summary>
        /// applyToColIndices holds zero-based column numbers, for example item 2 checked alone
        /// gives a list with 1; the list holding only -1 means all columns, which covers "all"
        /// checked, an empty menu, or nothing checked.
        /// </summary>
        public (string prim, string sec, List<int> applyToColIndices, bool hasHeader, bool textQuot) GetCsvSettings()
        {
            var applyCols = new List<int>();
            if (ctxSecColumns.Items.Count > 0 && !((ToolStripMenuItem)ctxSecColumns.Items[0]).Checked)
            {
                for (int i = 1; i < ctxSecColumns.Items.Count; i++)
                {
                    if (((ToolStripMenuItem)ctxSecColumns.Items[i]).Checked) applyCols.Add(i - 1);
                }
            }
            if (applyCols.Count == 0) applyCols.Add(-1);

            return (GetSelectedDelimiter(), GetSelectedSecondaryDelimiter(), applyCols, cbxHeader.Checked, cbxQuotes.Checked);
        }

        /// <summary>
        /// Stores raw combo indices and custom texts in the form LoadLastSettings reads them back;
        /// the indices are copied into a new ArrayList.
        /// </summary>
        public void saveCsvSettings(List<int> applyToColIndices)
        {
            try {
                parameter.setCbxCsvImportDelimiter(cbxDelimiter.SelectedIndex);
                parameter.setIndividualCsvImportDelimiter(txtCustomDelimiter.Text);
                parameter.setCbxCsvImportSecondDelimiter(cbxSecDelimiter.SelectedIndex);
                parameter.setIndividualCsvImportSecondDelimiter(txtCustomSecDelimiter.Text);
                parameter.setCsvImportSecondDelimiterColumns(new ArrayList(applyToColIndices));
                parameter.FileContainsColumnHeaders = cbxHeader.Checked;
                parameter.FieldEnclosedInQuotes = cbxQuotes.Checked;
            }
            catch (Exception ex) { exceptionHandler.logException("An error occured when SaveCsvSettings: " + ex.ToString()); }
        }

        /// <summary>
        /// Raises updateDepth because refilling the combos clears and restores their selection,
        /// which must not trigger previews.
        /// </summary>
        public void UpdateLocalization()
        {
            updateDepth++;
            try {
                lblHeaderTitle.Text = Dictionary.getWord("import-step2-title");
                lblStep2Info.Text = Dictionary.getWord("import-step2-info");
                lblDelimiter.Text = Dictionary.getWord("selectdelimiterDP");
                cbxHeader.Text = Dictionary.getWord("ownheadernames");
                cbxQuotes.Text = Dictionary.getWord("fieldsenclosedinquotes");
                lblSecDelimiter.Text = Dictionary.getWord("import-sec-delimiter");
                lblSecColumn.Text = Dictionary.getWord("apply-to");
                
                UpdateButtonText();

                int oldPrim = cbxDelimiter.SelectedIndex;
                SetupDelimiters();
                if (oldPrim >= 0 && oldPrim < cbxDelimiter.Items.Count)
                    cbxDelimiter.SelectedIndex = oldPrim;

                int oldSec = cbxSecDelimiter.SelectedIndex;
                SetupSecondaryDelimiters();
                if (oldSec >= 0 && oldSec < cbxSecDelimiter.Items.Count)
                    cbxSecDelimiter.SelectedIndex = oldSec;

                if (ctxSecColumns.Items.Count > 0) ctxSecColumns.Items[0].Text = Dictionary.getWord("all-columns");
                
                // Header names come from the file and stay as they are; generic names are rebuilt
                // with the 1-based number i, since item i stands for column i - 1.
                if (!cbxHeader.Checked)
                {
                    for (int i = 1; i < ctxSecColumns.Items.Count; i++)
                        ctxSecColumns.Items[i].Text = Dictionary.getWord("column") + " " + i;
                }
                // Called again because the menu texts were just renamed and the button may show
                // one of them.
                UpdateButtonText();
            }
            catch (Exception ex) { exceptionHandler.logException("An error occured when UpdateLocalization: " + ex.ToString()); }
            finally { updateDepth--; }
        }
    }
}
