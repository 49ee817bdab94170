/*
 * Runs the final step of a CSV import. A one-row mapping grid sits above a data grid, and the user
 * ties each file column to one of the data model's properties, reviews and edits the rows, and
 * imports the checked rows as entries. PrepareData builds both grids from a CsvPreviewSnapshot:
 * four fixed columns come first (take-over checkbox, entry kind, interval, category), then one
 * column per file column. The mapping grid mirrors the data grid column for column, so an index
 * names the same column in both. Horizontal scrolling and column widths are kept in step through
 * the shared isSyncing and isInitializing flags, and widths are saved to and restored from the
 * Parameter object. The two auto buttons set entry kinds from amount signs and categories from
 * name text, and PerformImport turns each checked row into an entry through CreateEntry, adds the
 * entries to the current account and recalculates balances.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.Localisation;
using MyMicroBalance.Function.MainForm;
using MyMicroBalance.UserInterface.Forms;
using MyMicroBalance.UserInterface.Main;
using SOLVARA.Languages;
namespace MyMicroBalance.UserInterface.Csv
{
    using Entry = MyMicroBalance.Datamodel.Entry;
    /// <summary>
    /// Implements ILocalizableStep through UpdateLocalization. Most methods catch exceptions and
    /// log them through ExceptionHandler instead of passing them on.
    /// </summary>
    public class ucStep3_Final : UserControl, ILocalizableStep
    {
        private ExceptionHandler exceptionHandler;
        private Color headerColor = Color.White;
        /// <summary>
        /// Kept so PrepareData can reapply the alternating row color after rebinding the data grid.
        /// SetColors sets it, and it is white until then.
        /// </summary>
        private Color alternatingBackgroundColor = Color.White;
        private CsvImportForm parent;
        private Datamodel.Datamodel datamodel;
        private Form1 mainForm;
        private Parameter parameter;
        /// <summary>
        /// Words looked up once in InitStrings. Several act as markers compared by exact text
        /// elsewhere: pleaseChoose marks an unmapped mapping cell, and intervalUnique marks a
        /// one-time entry.
        /// </summary>
        private string takingOverEntry;
        private string kindOfEntry;
        private string pleaseChoose;
        private string intervalUnique;
        private string categoryMiscellaneous;
        private string interval;
        private string category;
        private UiDesigner uiDesigner;
        /// <summary>
        /// Holds the word looked up for "date". A property whose Name equals it is treated as the
        /// entry date, both in MainColumnsMatched and in CreateEntry.
        /// </summary>
        private string currentTempDateTimeColumName;
        private ListViewsHelperClass listViewHelper;
        /// <summary>
        /// Ordered headers from ListViewsHelperClass. Each ColumnHeader's Name is the text offered
        /// in the mapping combo boxes, and its Tag, when it is a Property, is the property that
        /// text imports into.
        /// </summary>
        private SortedDictionary<int, ColumnHeader> sortedColumnHeaders = new SortedDictionary<int, ColumnHeader>();
        /// <summary>
        /// Built on first use by AutoAllocateCategories and reused afterwards without being
        /// rebuilt.
        /// </summary>
        private Dictionary<string, string> categoryDic;
        /// <summary>
        /// Set while a width or scroll change is being copied from one grid to the other, so the
        /// handlers do not mirror the copy back again.
        /// </summary>
        private bool isSyncing = false;
        /// <summary>
        /// True only inside PrepareData. It suppresses the select and deselect radio handlers, the
        /// mapping duplicate check and width saving while the grids are rebuilt.
        /// </summary>
        private bool isInitializing = false;
        /// <summary>
        /// The snapshot the grids currently show. PrepareData skips rebuilding for the same
        /// instance, and PerformImport does nothing while it is null.
        /// </summary>
        private CsvPreviewSnapshot preparedSnapshot;
        private IContainer components;
        private Label lblStep2Header;
        private DataGridView dgvMapping;
        private Label lblStep3Header;
        private RadioButton rbSelectAll;
        private RadioButton rbDeselectAll;
        private RoundedButton btnAutoType;
        private RoundedButton btnAutoCategory;
        private WELTATROImportDataGridView dgvData;
        private Label lblEditInfo;
        public ucStep3_Final(CsvImportForm parent, Datamodel.Datamodel datamodel, Form1 mainForm)
        {
            exceptionHandler = ExceptionHandler.getInstance();
            uiDesigner = new UiDesigner();
            InitializeComponent();
            this.parent = parent;
            this.datamodel = datamodel;
            this.mainForm = mainForm;
            this.parameter = mainForm.objParameter;
            listViewHelper = new ListViewsHelperClass(datamodel);
            // Must run before the header list is built below, because that call receives
            // currentTempDateTimeColumName.
            InitStrings();
            try
            {
                sortedColumnHeaders = listViewHelper.generateSortedColumnHeaders(datamodel.PropertyConfiguration.AllPropertiesList, "-99999", currentTempDateTimeColumName);
                // Each handler acts only when its button becomes checked, and not during
                // PrepareData, which sets rbSelectAll itself.
                rbSelectAll.CheckedChanged += (s, e) => { if (!isInitializing && rbSelectAll.Checked) SetAllEntriesChecked(true); };
                rbDeselectAll.CheckedChanged += (s, e) => { if (!isInitializing && rbDeselectAll.Checked) SetAllEntriesChecked(false); };
                btnAutoType.Click += btnAutoType_Click;
                btnAutoCategory.Click += btnAutoCategory_Click;
                dgvMapping.Scroll += dgv_Scroll;
                dgvData.Scroll += dgv_Scroll;
                dgvMapping.ColumnWidthChanged += dgv_ColumnWidthChanged;
                dgvData.ColumnWidthChanged += dgv_ColumnWidthChanged;
                // Commits each combo selection as soon as the cell becomes dirty, so
                // CellValueChanged and the duplicate check fire at once instead of when the user
                // leaves the cell.
                dgvMapping.CurrentCellDirtyStateChanged += (s, e) => { dgvMapping.CommitEdit(DataGridViewDataErrorContexts.Commit); };
                dgvMapping.CellValueChanged += DgvMapping_CellValueChanged;
                dgvMapping.DataError += dgv_DataError;
                dgvData.DataError += dgv_DataError;
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when ucStep3_Final: " + ex.ToString());
            }
        }
        /// <summary>
        /// Warns about a value the grid could not accept. The finally block then always marks the
        /// error as handled and cancels the change, even when showing the message fails, so the
        /// grid keeps its previous value and raises no exception.
        /// </summary>
        private void dgv_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            try
            {
                MessageBox.Show(Dictionary.getWord("uifdatachangeerror") + sender.ToString(), Dictionary.getWord("attention"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when dgv_DataError: " + ex.ToString());
            }
            finally
            {
                e.ThrowException = false;
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Button colors come from the main form's style arrays, indexed by its current
        /// styleNumber. The alternating color is also stored for PrepareData.
        /// </summary>
        public void SetColors(Color alternating, Color header)
        {
            try
            {
                Color btnColor = mainForm.styleColors.btnColor1[mainForm.styleNumber];
                Color btnForeColor = mainForm.styleColors.btnForeColor[mainForm.styleNumber];
                Color mainColor = mainForm.styleColors.grpxHeaderBgColor[mainForm.styleNumber];
                Color fontColor = mainForm.styleColors.lblForeColorHighContrast[mainForm.styleNumber];
                uiDesigner.flatOpacityButton(btnAutoType, true, btnColor, btnForeColor);
                uiDesigner.flatOpacityButton(btnAutoCategory, true, btnColor, btnForeColor);
                alternatingBackgroundColor = alternating;
                dgvData.AlternatingRowsDefaultCellStyle.BackColor = alternating;
                dgvData.ColumnHeadersDefaultCellStyle.BackColor = header;
                dgvMapping.ColumnHeadersDefaultCellStyle.BackColor = header;
                dgvMapping.BackgroundColor = SystemColors.Control;
                uiDesigner.flatOpacityLabel(lblStep2Header);
                uiDesigner.flatOpacityLabel(lblStep3Header);
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when SetColors: " + ex.ToString());
            }
        }
        /// <summary>
        /// Other methods compare cell text with these same lookups. For example, the entry kind
        /// cell is compared with the earnings word, so the words must not change between building
        /// the lists and importing.
        /// </summary>
        private void InitStrings()
        {
            this.takingOverEntry = Dictionary.getWord("acceptentry");
            this.kindOfEntry = Dictionary.getWord("typeofentry");
            this.pleaseChoose = Dictionary.getWord("pleaseselectDD");
            this.intervalUnique = Dictionary.getWord("einmalig");
            this.interval = Dictionary.getWord("interval");
            this.category = Dictionary.getWord("group");
            this.currentTempDateTimeColumName = Dictionary.getWord("date");
            this.categoryMiscellaneous = Dictionary.getWord("Sonstiges");
        }
        /// <summary>
        /// Rebuilds both grids for a snapshot and returns whether that worked. Null gives false,
        /// and the snapshot already shown gives true without any work. Steps run in a fixed order:
        /// fixed columns, file columns, default-valued table columns, binding, mapping grid, auto
        /// matching, widths, coloring. Any exception clears both grids, shows a message and returns
        /// false.
        /// </summary>
        internal bool PrepareData(CsvPreviewSnapshot snapshot)
        {
            if (snapshot == null) return false;
            if (ReferenceEquals(preparedSnapshot, snapshot))
                return true;
            isInitializing = true;
            // Cleared first so that a failed rebuild never counts as prepared, and a later call
            // rebuilds again.
            preparedSnapshot = null;
            try
            {
                dgvData.SuspendLayout();
                dgvMapping.SuspendLayout();
                // Makes sure a handle and a BindingContext exist before binding, so the data grid
                // can build its rows even while the control is not yet shown.
                if (!IsHandleCreated) CreateHandle();
                if (BindingContext == null) BindingContext = new System.Windows.Forms.BindingContext();
                dgvData.BindingContext = BindingContext;
                DataTable workingData = snapshot.CreateWorkingTable();
                // Counted before SetMainDataGridViewDefaultSettings appends four more columns to
                // the table, so the loop below adds grid columns only for the file's own columns.
                int originalColumnCount = workingData.Columns.Count;
                dgvData.DataSource = null;
                dgvData.DataMember = null;
                dgvData.AutoGenerateColumns = false;
                dgvData.Columns.Clear();
                dgvMapping.Rows.Clear();
                dgvMapping.Columns.Clear();
                // Inserts the four fixed columns at positions 0 to 3 and picks their
                // DataPropertyNames. The file columns are appended after them.
                AddSpecialColumnsToDataGrid(workingData);
                for (int i = 0; i < originalColumnCount; i++)
                {
                    DataColumn column = workingData.Columns[i];
                    // AutoGenerateColumns is off, so each file column gets an explicit text column
                    // bound by its column name. Sorting stays disabled, which keeps rows in file
                    // order.
                    dgvData.Columns.Add(new DataGridViewTextBoxColumn
                    {
                        Name = "csvColumn" + i,
                        HeaderText = column.ColumnName,
                        DataPropertyName = column.ColumnName,
                        ValueType = column.DataType,
                        SortMode = DataGridViewColumnSortMode.NotSortable
                    });
                }
                // Set while isInitializing is true, so the radio handler does not run. Rows start
                // checked through the table default instead.
                rbSelectAll.Checked = true;
                // Creates the table columns behind the four fixed grid columns. This has to happen
                // before binding, so that columns 0 to 3 have data to bind to.
                SetMainDataGridViewDefaultSettings(workingData);
                dgvData.DataSource = workingData;
                // The mapping grid copies the data grid's columns and widths, so it is built only
                // after all data grid columns exist. Auto matching then needs its combo cells.
                InitializeMappingGrid();
                PerformAutoColumnMatching();
                dgvData.AlternatingRowsDefaultCellStyle.BackColor = alternatingBackgroundColor;
                // Saved widths go to the data grid first and are then copied to the mapping grid,
                // so both grids end up equal even where no width was saved.
                RestoreColumnWidths();
                SyncColumnWidths(dgvData, dgvMapping);
                // Colors the mapping cells for the matches just made, because the CellValueChanged
                // handler ignored them during initialization.
                CheckColumnChooseCellValues();
                preparedSnapshot = snapshot;
                return true;
            }
            catch (Exception ex)
            {
                // Clears both grids so no half-built columns or binding remain after the failure.
                exceptionHandler.logException("An error occured when PrepareData: " + ex.ToString());
                dgvData.DataSource = null;
                dgvData.Columns.Clear();
                dgvMapping.Rows.Clear();
                dgvMapping.Columns.Clear();
                MessageBox.Show(Dictionary.getWord("csvloadingerror"), Dictionary.getWord("attention"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
                dgvData.ResumeLayout();
                dgvMapping.ResumeLayout();
                isInitializing = false;
            }
        }
        /// <summary>
        /// Applies saved widths by position to both grids. The loop stops when the saved list runs
        /// out, and values of zero or less leave a column unchanged. For example, saved widths 30,
        /// 120, 0 on a six-column grid set columns 0 and 1, keep column 2 and leave columns 3 to 5
        /// as they are.
        /// </summary>
        private void RestoreColumnWidths()
        {
            try
            {
                System.Collections.ArrayList widths = parameter.getCsvImportColumnWith();
                if (widths != null && widths.Count > 0)
                {
                    // Detached so that restoring does not save the widths again or mirror them
                    // column by column through the handler.
                    dgvData.ColumnWidthChanged -= dgv_ColumnWidthChanged;
                    dgvMapping.ColumnWidthChanged -= dgv_ColumnWidthChanged;
                    for (int i = 0; i < dgvData.Columns.Count; i++)
                    {
                        if (widths.Count <= i) break;
                        int w = Convert.ToInt32(widths[i]);
                        if (w > 0)
                        {
                            dgvData.Columns[i].Width = w;
                            if (i < dgvMapping.Columns.Count)
                                dgvMapping.Columns[i].Width = w;
                        }
                    }
                    dgvData.ColumnWidthChanged += dgv_ColumnWidthChanged;
                    dgvMapping.ColumnWidthChanged += dgv_ColumnWidthChanged;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when RestoreColumnWidths: " + ex.ToString());
            }
        }
        /// <summary>
        /// Lists the widths in column collection order. This is the format stored with
        /// setCsvImportColumnWith and read back by RestoreColumnWidths.
        /// </summary>
        private System.Collections.ArrayList GetColumnHeadersIndividualSize(DataGridView dgw)
        {
            System.Collections.ArrayList ret = new System.Collections.ArrayList();
            try
            {
                foreach (DataGridViewColumn col in dgw.Columns)
                {
                    ret.Add(col.Width);
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when GetColumnHeadersIndividualSize: " + ex.ToString());
            }
            return ret;
        }
        private void InitializeMappingGrid()
        {
            PrepareChooseColumnGridView(dgvData, dgvMapping);
        }
        /// <summary>
        /// Builds the mapping grid: one combo column per data grid column, in the same order and
        /// width, each offering the list from CreateMappingFieldList. The header of each mapping
        /// column is the text that PerformAutoColumnMatching compares with field names. The first
        /// two columns sit over the checkbox and the entry kind; they get gray read-only text cells
        /// and are never mapped. Every other cell starts at pleaseChoose.
        /// </summary>
        private void PrepareChooseColumnGridView(DataGridView mainDataGridView, DataGridView secDataGridView)
        {
            try
            {
                secDataGridView.Rows.Clear();
                secDataGridView.Columns.Clear();
                string[] comboBoxItemList = CreateMappingFieldList();
                HashSet<string> usedColumnNames = new HashSet<string>();
                int unnamedColCounter = 1;
                foreach (DataGridViewColumn column in mainDataGridView.Columns)
                {
                    string colName = column.HeaderText;
                    // A repeated header text is renamed to the "column" word plus a running
                    // number. For example, a second "Amount" becomes that word followed by 1 and
                    // the next repeat that word followed by 2, so only the first such column can
                    // be auto-matched by its name.
                    if (usedColumnNames.Contains(colName))
                    {
                        colName = Dictionary.getWord("column") + unnamedColCounter;
                        unnamedColCounter++;
                    }
                    usedColumnNames.Add(colName);
                    DataGridViewComboBoxColumn cbc = new DataGridViewComboBoxColumn();
                    cbc.HeaderText = colName;
                    cbc.Width = column.Width;
                    cbc.Items.AddRange(comboBoxItemList);
                    cbc.FlatStyle = FlatStyle.Flat;
                    secDataGridView.Columns.Add(cbc);
                }
                // The grid holds exactly one row, the mapping row, since users cannot add rows.
                secDataGridView.Rows.Add();
                for (int i = 0; i < secDataGridView.Columns.Count; i++)
                {
                    DataGridViewColumn column = secDataGridView.Columns[i];
                    if (i < 2)
                    {
                        column.ReadOnly = true;
                        column.DefaultCellStyle.BackColor = Color.Gray;
                        column.DefaultCellStyle.ForeColor = Color.DarkGray;
                        column.DefaultCellStyle.SelectionBackColor = Color.Gray;
                        column.DefaultCellStyle.SelectionForeColor = Color.DarkGray;
                        // A text cell replaces the combo cell here, so its empty value does not
                        // have to be one of the combo items.
                        secDataGridView.Rows[0].Cells[i] = new DataGridViewTextBoxCell();
                        secDataGridView.Rows[0].Cells[i].Value = "";
                    }
                    else
                    {
                        secDataGridView.Rows[0].Cells[i].Value = this.pleaseChoose;
                    }
                }
                foreach (DataGridViewColumn column in secDataGridView.Columns)
                {
                    column.SortMode = DataGridViewColumnSortMode.NotSortable;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when PrepareChooseColumnGridView: " + ex.ToString());
            }
        }
        /// <summary>
        /// Inserts the fixed columns: 0 is the take-over checkbox, 1 the entry kind headed
        /// kindOfEntry, 2 the interval and 3 the category, headed with the names of the default
        /// Interval and Category properties. Other methods address them by these positions;
        /// PerformImport, for example, reads columns 0 and 1. Exceptions are rethrown so that
        /// PrepareData can clear the grids.
        /// </summary>
        private void AddSpecialColumnsToDataGrid(DataTable workingData)
        {
            try
            {
                WELTATROImportDataGridView dataGridView = dgvData;
                if (dataGridView == null) return;
                string intervalKey = datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Interval).Name;
                string categoryKey = datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Category).Name;
                dataGridView.addNewCheckBoxColumn(0, takingOverEntry, "checkBoxColumn");
                dataGridView.addNewComboBoxColumn(1, kindOfEntry, "cmbxColumnEntry", CreateKindOfEntryList(), 1);
                dataGridView.addNewComboBoxColumn(2, intervalKey, "columnInterval", CreateIntervalList(), 1);
                dataGridView.addNewComboBoxColumn(3, categoryKey, "columnCategory", CreateCategoryList(), 1);
                // Compared ignoring case because a DataTable rejects a new column whose name
                // differs from an existing one only by case.
                HashSet<string> usedNames = new HashSet<string>(
                    workingData.Columns.Cast<DataColumn>().Select(c => c.ColumnName),
                    StringComparer.OrdinalIgnoreCase
                );
                for (int i = 0; i < 4; i++)
                {
                    string dataPropertyName = "__weltatro_" + dataGridView.Columns[i].Name;
                    // Appends "_" until the name is free. For example, a file column named
                    // "__weltatro_checkBoxColumn" pushes ours to "__weltatro_checkBoxColumn_".
                    while (!usedNames.Add(dataPropertyName))
                        dataPropertyName += "_";
                    dataGridView.Columns[i].DataPropertyName = dataPropertyName;
                    // Typed so that the table columns created from these settings hold a bool for
                    // the checkbox and strings for the three combo columns.
                    dataGridView.Columns[i].ValueType = i == 0 ? typeof(bool) : typeof(string);
                }
                foreach (DataGridViewColumn column in dataGridView.Columns)
                {
                    column.SortMode = DataGridViewColumnSortMode.NotSortable;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when AddSpecialColumnsToDataGrid: " + ex.ToString());
                throw;
            }
        }
        /// <summary>
        /// Adds one table column per fixed grid column, named and typed after it, with a default of
        /// checked, expenditure, the one-time interval and the miscellaneous category. Rows already
        /// in the table receive a new column's DefaultValue, so every file row starts with these
        /// four values. Exceptions are rethrown after logging.
        /// </summary>
        private void SetMainDataGridViewDefaultSettings(DataTable workingData)
        {
            try
            {
                WELTATROImportDataGridView dataGridView = dgvData;
                if (dataGridView == null) return;
                object[] defaultValues = new object[] {
            true,
            Dictionary.getWord("expenditures"),
            intervalUnique,
            categoryMiscellaneous
        };
                for (int i = 0; i < defaultValues.Length; i++)
                {
                    // When a combo does not offer the default, its first item is used instead, or
                    // DBNull when it has no items. For example, without a miscellaneous category,
                    // rows start with the first name in the sorted category list.
                    if (dataGridView.Columns[i] is DataGridViewComboBoxColumn cbc &&
                        !cbc.Items.Contains(defaultValues[i]))
                    {
                        defaultValues[i] = cbc.Items.Count > 0 ? cbc.Items[0] : DBNull.Value;
                    }

                    DataColumn column = new DataColumn(
                        dataGridView.Columns[i].DataPropertyName,
                        dataGridView.Columns[i].ValueType)
                    {
                        DefaultValue = defaultValues[i]
                    };

                    workingData.Columns.Add(column);
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when SetMainDataGridViewDefaultSettings: " + ex.ToString());
                throw;
            }
        }
        /// <summary>
        /// Mirrors horizontal scrolling from one grid to the other. Vertical scrolling is ignored
        /// because the mapping grid has a single row. isSyncing stops the scroll raised on the
        /// target from being mirrored back, and a failure to set the target's offset is ignored.
        /// </summary>
        private void dgv_Scroll(object sender, ScrollEventArgs e)
        {
            try
            {
                if (isSyncing || e.ScrollOrientation != ScrollOrientation.HorizontalScroll)
                    return;
                isSyncing = true;
                DataGridView target = sender == dgvMapping ? dgvData : dgvMapping;
                try
                {
                    target.HorizontalScrollingOffset = e.NewValue;
                }
                catch { }
                isSyncing = false;
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when dgv_Scroll: " + ex.ToString());
            }
        }
        /// <summary>
        /// On a resize, saves all widths of the resized grid and copies the changed width to the
        /// same column of the other grid, but only while both grids have the same column count. It
        /// does nothing during PrepareData or while a sync is running, which also stops the copy
        /// from triggering this handler again on the target.
        /// </summary>
        private void dgv_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            try
            {
                if (isSyncing || isInitializing) return;
                isSyncing = true;
                DataGridView source = (DataGridView)sender;
                DataGridView target = source == dgvMapping ? dgvData : dgvMapping;
                parameter.setCsvImportColumnWith(GetColumnHeadersIndividualSize(source));
                if (target.Columns.Count == source.Columns.Count && e.Column.Index < target.Columns.Count)
                {
                    target.Columns[e.Column.Index].Width = e.Column.Width;
                }
                isSyncing = false;
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when dgv_ColumnWidthChanged: " + ex.ToString());
            }
        }
        /// <summary>
        /// Copies every width by position when the column counts match, and otherwise does nothing.
        /// isSyncing keeps the width handler from saving or mirroring each of these changes.
        /// </summary>
        private void SyncColumnWidths(DataGridView source, DataGridView target)
        {
            try
            {
                if (source.Columns.Count != target.Columns.Count) return;
                isSyncing = true;
                for (int i = 0; i < source.Columns.Count; i++)
                {
                    target.Columns[i].Width = source.Columns[i].Width;
                }
                isSyncing = false;
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when SyncColumnWidths: " + ex.ToString());
            }
        }
        /// <summary>
        /// Builds the combo items. pleaseChoose comes first as the neutral choice, followed by the
        /// names of headers whose Tag is a Property other than a MathProperty, in
        /// sortedColumnHeaders order. Headers without a Property tag are not offered.
        /// </summary>
        private string[] CreateMappingFieldList()
        {
            List<string> temp = new List<string>
            {
                pleaseChoose
            };
            try
            {
                foreach (var item in sortedColumnHeaders)
                {
                    if (item.Value.Tag is Property p && !(p is MathProperty))
                    {
                        temp.Add(item.Value.Name);
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when CreateMappingFieldList: " + ex.ToString());
            }
            return temp.ToArray();
        }
        /// <summary>
        /// Keeps each field on at most one column. When the new choice already sits in another cell
        /// of the row, the new cell is set back to pleaseChoose and a message names both columns.
        /// Setting it back raises this event again with pleaseChoose, which passes the check and
        /// recolors the row before the message shows. Any other change just refreshes the colors.
        /// </summary>
        private void DgvMapping_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.RowIndex < 0 || e.ColumnIndex < 0 || isInitializing) return;
                string selectedValue = dgvMapping.Rows[e.RowIndex].Cells[e.ColumnIndex].Value?.ToString();
                if (!String.IsNullOrEmpty(selectedValue) && selectedValue != pleaseChoose)
                {
                    for (int i = 0; i < dgvMapping.Columns.Count; i++)
                    {
                        if (i != e.ColumnIndex)
                        {
                            string compareValue = dgvMapping.Rows[e.RowIndex].Cells[i].Value?.ToString();
                            if (compareValue == selectedValue)
                            {
                                dgvMapping.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = pleaseChoose;
                                MessageBox.Show(Dictionary.getWord("uifdoublematchingcolumnmsg1") + selectedValue + Dictionary.getWord("uifdoublematchingcolumnmsg2") + dgvMapping.Columns[e.ColumnIndex].HeaderText + Dictionary.getWord("uifdoublematchingcolumnmsg3") + dgvMapping.Columns[i].HeaderText + Dictionary.getWord("uifdoublematchingcolumnmsg4") + this.pleaseChoose + Dictionary.getWord("uifdoublematchingcolumnmsg5"), Dictionary.getWord("attention"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                        }
                    }
                }
                CheckColumnChooseCellValues();
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when DgvMapping_CellValueChanged: " + ex.ToString());
            }
        }
        /// <summary>
        /// Colors the editable mapping cells. A chosen field turns light green. An unchosen cell
        /// turns yellow while some required field is still unmapped and white once all are mapped.
        /// For example, with name and amount mapped but no date, every cell still at pleaseChoose
        /// is yellow.
        /// </summary>
        private void CheckColumnChooseCellValues()
        {
            try
            {
                bool hasMatched = MainColumnsMatched();

                // The scan starts at the first editable column so the gray read-only cells keep
                // their style. With no editable column it starts at 0.
                int firstNotReadonlyIndex = 0;
                foreach (DataGridViewColumn col in dgvMapping.Columns)
                {
                    if (!col.ReadOnly)
                    {
                        firstNotReadonlyIndex = col.Index;
                        break;
                    }
                }

                foreach (DataGridViewRow row in dgvMapping.Rows)
                {
                    for (int i = firstNotReadonlyIndex; i < dgvMapping.Columns.Count; i++)
                    {
                        object value = row.Cells[i].Value;
                        if (value == null || value.Equals(pleaseChoose))
                        {
                            if (hasMatched)
                            {
                                row.Cells[i].Style.BackColor = Color.White;
                            }
                            else
                            {
                                row.Cells[i].Style.BackColor = System.Drawing.Color.Yellow;
                            }
                        }
                        else
                        {
                            row.Cells[i].Style.BackColor = Color.LightGreen;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when CheckColumnChooseCellValues: " + ex.ToString());
            }
        }
        /// <summary>
        /// Returns true when every required field is chosen somewhere in the mapping row. Required
        /// are the fields whose property equals the default Name, Amount, Category or Interval
        /// property, plus the field named like the date word. If an exception occurs, it is logged
        /// and the method returns true.
        /// </summary>
        private bool MainColumnsMatched()
        {
            try
            {
                List<string> mandatoryProperties = new List<string>();
                foreach (var item in sortedColumnHeaders)
                {
                    if (item.Value.Tag is Property p)
                    {
                        if (p.Equals(datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Name)) ||
                            p.Equals(datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount)) ||
                            p.Equals(datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Category)) ||
                            p.Equals(datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Interval)) ||
                            p.Name.Equals(currentTempDateTimeColumName))
                        {
                            mandatoryProperties.Add(p.Name);
                        }
                    }
                }
                List<string> selectedMandatoryPropertyList = new List<string>();
                foreach (DataGridViewRow row in dgvMapping.Rows)
                {
                    for (int i = 0; i < dgvMapping.Columns.Count; i++)
                    {
                        // Every cell not at pleaseChoose is collected, including the read-only
                        // cells with empty text.
                        if (row.Cells[i].Value != null && !row.Cells[i].Value.Equals(this.pleaseChoose))
                        {
                            selectedMandatoryPropertyList.Add(row.Cells[i].Value.ToString());
                        }
                    }
                }
                for (int i = 0; i < mandatoryProperties.Count; i++)
                {
                    if (!selectedMandatoryPropertyList.Contains(mandatoryProperties[i]))
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when MainColumnsMatched: " + ex.ToString());
            }
            return true;
        }
        /// <summary>
        /// Preselects, for each editable mapping column, the field whose name equals the column's
        /// header exactly, if that field is offered and no earlier column got it. It runs inside
        /// PrepareData, so these selections skip the duplicate check and the coloring, which
        /// CheckColumnChooseCellValues applies afterwards.
        /// </summary>
        private void PerformAutoColumnMatching()
        {
            try
            {
                Dictionary<string, bool> selectedColumnsToMapping = new Dictionary<string, bool>();
                foreach (var item in sortedColumnHeaders)
                {
                    selectedColumnsToMapping.Add(item.Value.Name, false);
                }
                int startIndex = 0;
                foreach (DataGridViewColumn col in dgvMapping.Columns)
                {
                    if (!col.ReadOnly)
                    {
                        startIndex = col.Index;
                        break;
                    }
                }
                for (int rowIndex = 0; rowIndex < dgvMapping.Rows.Count; rowIndex++)
                {
                    for (int chooseColumnColIndex = startIndex; chooseColumnColIndex < dgvMapping.Columns.Count; chooseColumnColIndex++)
                    {
                        string dataColumnName = dgvMapping.Columns[chooseColumnColIndex].HeaderText;
                        // The cast relies on every editable mapping cell being a combo cell; only
                        // the first two cells were replaced by text cells, and they are read-only.
                        DataGridViewComboBoxCell currentCell = (DataGridViewComboBoxCell)dgvMapping.Rows[rowIndex].Cells[chooseColumnColIndex];
                        if (selectedColumnsToMapping.ContainsKey(dataColumnName))
                        {
                            bool isValueDefined = selectedColumnsToMapping[dataColumnName];
                            if (!isValueDefined)
                            {
                                // The name must also be a combo item. Names left out by
                                // CreateMappingFieldList, such as MathProperty fields, are in the
                                // map but are never selected.
                                var items = currentCell.Items;
                                foreach (string item in items)
                                {
                                    if (item.Equals(dataColumnName))
                                    {
                                        currentCell.Value = dataColumnName;
                                        selectedColumnsToMapping[dataColumnName] = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when PerformAutoColumnMatching: " + ex.ToString());
            }
        }
        /// <summary>
        /// Sets a cell and reports whether it did. A null cell or an empty value gives false. A
        /// non-combo cell takes any value. A combo cell takes the value only if some item has the
        /// same ToString text, so a caller can try another value when this returns false.
        /// </summary>
        private bool SetComboCellValueSafe(DataGridViewCell cell, string value)
        {
            try
            {
                if (cell == null)
                    return false;
                if (string.IsNullOrEmpty(value))
                    return false;
                DataGridViewComboBoxCell comboCell = cell as DataGridViewComboBoxCell;
                if (comboCell == null)
                {
                    cell.Value = value;
                    return true;
                }
                foreach (object item in comboCell.Items)
                {
                    if (item != null && item.ToString() == value)
                    {
                        comboCell.Value = value;
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when SetComboCellValueSafe: " + ex.ToString());
            }
            return false;
        }
        /// <summary>
        /// Returns the index of the first column whose header text equals the given text exactly.
        /// It returns -1 for a null grid, an empty text, no match or an exception.
        /// </summary>
        private int FindColumnIndexByHeader(DataGridView grid, string headerText)
        {
            try
            {
                if (grid == null || string.IsNullOrEmpty(headerText))
                    return -1;
                for (int i = 0; i < grid.Columns.Count; i++)
                {
                    if (grid.Columns[i].HeaderText == headerText)
                        return i;
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when FindColumnIndexByHeader: " + ex.ToString());
            }
            return -1;
        }
        /// <summary>
        /// Sets the checkbox in column 0 of every data row. Pending edits are committed first so
        /// the rows hold committed values before being overwritten. If committing fails, nothing is
        /// changed.
        /// </summary>
        private void SetAllEntriesChecked(bool isChecked)
        {
            if (!CommitPendingEdits())
                return;
            dgvData.SuspendLayout();
            try
            {
                foreach (DataGridViewRow row in dgvData.Rows)
                {
                    row.Cells[0].Value = isChecked;
                }
            }
            finally
            {
                dgvData.ResumeLayout();
            }
        }
        /// <summary>
        /// Earnings comes first. PerformImport treats only the earnings text as income and every
        /// other value as expenditure.
        /// </summary>
        private string[] CreateKindOfEntryList()
        {
            return new string[] { Dictionary.getWord("earnings"), Dictionary.getWord("expenditures") };
        }
        /// <summary>
        /// The one-time word comes first and is how CreateEntry recognizes a single entry. The rest
        /// are UiInterval texts, which CreateEntry maps back through
        /// GetSelectedIntervalEnumeration. After an exception, the items gathered so far are
        /// returned.
        /// </summary>
        private string[] CreateIntervalList()
        {
            List<string> intervals = new List<string>();
            try
            {
                List<UiInterval> uiIntervalList = datamodel.createUiIntervalCollection();
                intervals.Add(intervalUnique);
                for (int i = 0; i < uiIntervalList.Count; i++)
                {
                    intervals.Add(uiIntervalList[i].ToString());
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when CreateIntervalList: " + ex.ToString());
            }
            return intervals.ToArray();
        }
        /// <summary>
        /// Flattens the current account's category tree depth first as ToString texts, setting
        /// RenewFullName before each text is read, and then sorts them. CreateEntry later resolves
        /// the chosen text with getCategoryByFullName.
        /// </summary>
        private string[] CreateCategoryList()
        {
            List<string> temp = new List<string>();
            try
            {
                List<Category> categoryList = datamodel.CurrentAccount.CategoryList;
                foreach (Category c in categoryList)
                {
                    if (!c.RenewFullName) c.RenewFullName = true;
                    temp.Add(c.ToString());
                    RekAddCategories(temp, c.SubCategoryList);
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when CreateCategoryList: " + ex.ToString());
            }
            return temp.OrderBy(categoryName => categoryName).ToArray();
        }
        /// <summary>
        /// Recursive step of CreateCategoryList. Each category is followed by all its descendants
        /// before its next sibling, until the final sort reorders the list.
        /// </summary>
        private void RekAddCategories(List<string> flatCatList, List<Category> categoryList)
        {
            try
            {
                foreach (Category c in categoryList)
                {
                    if (!c.RenewFullName) c.RenewFullName = true;
                    flatCatList.Add(c.ToString());
                    RekAddCategories(flatCatList, c.SubCategoryList);
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when RekAddCategories: " + ex.ToString());
            }
        }
        /// <summary>
        /// Sets the entry kind of every row from the sign of its amount: below zero gives
        /// expenditure, zero or more gives earnings. The amount is read from the column mapped to
        /// the default Amount property; the mapping column index is used directly on the data grid
        /// because both grids share their columns. Without an amount or kind column, a message is
        /// shown instead. A row whose amount fails to convert is unchecked, which leaves it out of
        /// the import.
        /// </summary>
        private void btnAutoType_Click(object sender, EventArgs e)
        {
            if (!CommitPendingEdits())
                return;

            try
            {
                int colNoAmount = GetMatchingChooseColumnColumnNumber(datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount).Name);
                int colEntryType = dgvData.getColumnNumber(kindOfEntry);
                int checkBoxColumnIndex = 0;

                if (colNoAmount >= 0 && colEntryType >= 0)
                {
                    string earnings = Dictionary.getWord("earnings");
                    string expenses = Dictionary.getWord("expenditures");
                    dgvData.SuspendLayout();
                    for (int i = 0; i < dgvData.Rows.Count; i++)
                    {
                        DataGridViewRow row = dgvData.Rows[i];
                        try
                        {
                            // With '.' as group and ',' as decimal separator, "-1.250,00 x" is cut
                            // to "-1.250,00" before conversion, and a negative result marks the
                            // row as expenditure.
                            string rawVal = row.Cells[colNoAmount].Value?.ToString().Trim() ?? string.Empty;
                            string normalized = PreProcessAmountString(rawVal);
                            double value = AmountLocalisation.convertLocalisedStringToDouble(normalized);
                            DataGridViewCell targetCell = row.Cells[colEntryType];
                            if (targetCell is DataGridViewComboBoxCell || targetCell is DataGridViewTextBoxCell)
                            {
                                targetCell.Value = (value < 0) ? expenses : earnings;
                            }
                        }
                        catch
                        {
                            try
                            {
                                if (row.Cells[checkBoxColumnIndex] is DataGridViewCheckBoxCell chk)
                                {
                                    chk.Value = false;
                                }
                            }
                            catch { }
                        }
                    }
                    dgvData.ResumeLayout();
                }
                else
                {
                    MessageBox.Show(Dictionary.getWord("uifentrytypecolumnnotselectedmsg"), Dictionary.getWord("attention"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when btnAutoType_Click: " + ex.ToString());
            }
        }
        private void btnAutoCategory_Click(object sender, EventArgs e)
        {
            AutoAllocateCategories();
        }
        /// <summary>
        /// Fills the category column from each row's name text. The source is the column mapped to
        /// the default Name property, and the target is the column mapped to the field named like
        /// the "group" word. With fewer than ten lookup keys a notice is shown, but allocation
        /// still runs.
        /// </summary>
        private void AutoAllocateCategories()
        {
            if (!CommitPendingEdits())
                return;
            try
            {
                int colNoName = GetMatchingChooseColumnColumnNumber(datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Name).Name);
                int colNoCategory = GetMatchingChooseColumnColumnNumber(this.category);
                if (colNoName != -1)
                {
                    if (categoryDic == null)
                    {
                        categoryDic = CreateCategoryDictionary();
                    }
                    if (categoryDic == null || categoryDic.Count < 10)
                    {
                        MessageBox.Show(Dictionary.getWord("notenoughtentries"), Dictionary.getWord("attention"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    AllocateValues(dgvData, colNoName, colNoCategory, categoryDic);
                }
                else
                {
                    MessageBox.Show(Dictionary.getWord("uifcategorycolumnnotselectedmsg"), Dictionary.getWord("attention"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when AutoAllocateCategories: " + ex.ToString());
            }
        }
        /// <summary>
        /// For each row with a non-empty base value, looks up the whole text in lower case first,
        /// then each space-separated word in order, and sets the first category the target combo
        /// accepts. For example, "Coffee Shop Downtown" misses as a whole, then "coffee" and "shop"
        /// are tried in turn, and the first accepted hit wins. Rows without a hit keep their
        /// category. If there is no target column, a message is shown and nothing changes.
        /// </summary>
        private void AllocateValues(DataGridView dataGrid, int baseColumn, int allocateColumn, Dictionary<string, string> dictionary)
        {
            try
            {
                char[] delimiterChars = { ' ' };
                if (allocateColumn < 0)
                {
                    MessageBox.Show(Dictionary.getWord("uifcategorycolumnnotselectedmsg"), Dictionary.getWord("attention"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                for (int i = 0; i < dataGrid.Rows.Count; i++)
                {
                    DataGridViewRow row = dataGrid.Rows[i];
                    if (!row.IsNewRow)
                    {
                        string cellValue = (row.Cells[baseColumn].Value != null) ? row.Cells[baseColumn].Value.ToString().Trim() : string.Empty;
                        if (!string.IsNullOrEmpty(cellValue))
                        {
                            string quellString = string.Empty;
                            bool valueSet = false;
                            if (dictionary.TryGetValue(cellValue.ToLower(), out quellString))
                            {
                                valueSet = SetComboCellValueSafe(row.Cells[allocateColumn], quellString);
                            }
                            if (!valueSet)
                            {
                                string[] words = cellValue.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                                foreach (var w in words)
                                {
                                    if (dictionary.TryGetValue(w.ToLower(), out quellString) && SetComboCellValueSafe(row.Cells[allocateColumn], quellString))
                                    {
                                        valueSet = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when AllocateValues: " + ex.ToString());
            }
        }
        /// <summary>
        /// Builds a lower-case lookup from text to category name, taken from
        /// createAutoCompareCategorySource for the main form's current time range. Each trimmed key
        /// maps to its category. For categories other than the default one, each word of the key
        /// longer than three characters is added too; for example, "weekly farm market" adds
        /// "weekly", "farm" and "market", while a three-letter word would be skipped. The first
        /// mapping for a key wins.
        /// </summary>
        private Dictionary<string, string> CreateCategoryDictionary()
        {
            Dictionary<string, string> ret = new Dictionary<string, string>();
            try
            {
                DateTime dtStart = mainForm.CurrentTimeRangeStartTime;
                DateTime dtEnd = mainForm.CurrentTimeRangeEndTime;
                Dictionary<string, Category> dictNameToCategory = datamodel.CurrentAccount.createAutoCompareCategorySource(dtStart, dtEnd);
                char[] delimiterChars = { ' ' };
                string defaultCategoryId = datamodel.CurrentAccount.getDefaultCategory().Id;
                foreach (KeyValuePair<string, Category> keyValuePair in dictNameToCategory)
                {
                    Category currentCategory = keyValuePair.Value;
                    if (currentCategory != null)
                    {
                        if (!currentCategory.RenewFullName) currentCategory.RenewFullName = true;
                        string categoryName = currentCategory.ToString();
                        string keyString = keyValuePair.Key.ToString().Trim().ToLower();
                        if (!string.IsNullOrEmpty(keyString) && !ret.ContainsKey(keyString))
                        {
                            ret.Add(keyString, categoryName);
                        }
                        if (currentCategory.Id != defaultCategoryId)
                        {
                            string[] splitStr = keyString.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                            foreach (var s in splitStr)
                            {
                                if (s.Length > 3 && !ret.ContainsKey(s))
                                {
                                    ret.Add(s, categoryName);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when CreateCategoryDictionary: " + ex.ToString());
            }
            return ret;
        }
        /// <summary>
        /// Returns the index of the mapping column whose cell holds the given field name, or -1
        /// when there is none. The break leaves only the row loop, so with several matches the
        /// highest column index is returned; the duplicate check normally leaves one.
        /// </summary>
        private int GetMatchingChooseColumnColumnNumber(string s)
        {
            int ret = -1;
            try
            {
                for (int i = 0; i < dgvMapping.Columns.Count; i++)
                {
                    foreach (DataGridViewRow row in dgvMapping.Rows)
                    {
                        object value = row.Cells[i].Value;
                        if (value != null && value.Equals(s))
                        {
                            ret = i;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when GetMatchingChooseColumnColumnNumber: " + ex.ToString());
            }
            return ret;
        }
        /// <summary>
        /// Ends any open edit of the mapping grid and then of the data grid, and for a bound grid
        /// also ends the current edit of its CurrencyManager. Returns false as soon as a grid
        /// refuses or an exception occurs, and every caller then stops without acting.
        /// </summary>
        internal bool CommitPendingEdits()
        {
            try
            {
                DataGridView[] grids = new[] { dgvMapping, dgvData };
                foreach (DataGridView grid in grids)
                {
                    if (grid.IsCurrentCellDirty)
                    {
                        if (!grid.CommitEdit(DataGridViewDataErrorContexts.Commit))
                            return false;
                    }
                    if (!grid.EndEdit())
                        return false;
                    // EndCurrentEdit finishes the pending edit of the bound row, so the reads that
                    // follow see committed values.
                    if (grid.DataSource != null)
                    {
                        if (grid.BindingContext[grid.DataSource, grid.DataMember] is CurrencyManager cm)
                            cm.EndCurrentEdit();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when CommitPendingEdits: " + ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// Imports the checked rows. It needs a prepared snapshot, committed edits and all required
        /// fields mapped. Each editable mapped column is tied to its property and rows are turned
        /// into entries, and a warning is offered when date or category is the same in every entry.
        /// Only when every checked row converts is anything saved: entries go to the current
        /// account, balances are recalculated over the affected range, widths are saved, the main
        /// form is refreshed and the import form is closed.
        /// </summary>
        public void PerformImport()
        {
            if (preparedSnapshot == null || !CommitPendingEdits())
                return;
            try
            {
                const int checkBoxColumnIndex = 0;
                const int entryTypeColumnIndex = 1;
                if (!MainColumnsMatched())
                {
                    MessageBox.Show(Dictionary.getWord("uifnotallcolumnsselected"), Dictionary.getWord("attention"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                List<Entry> listOfEntries = new List<Entry>();
                bool allEntriesAreValid = true;
                var columnToPropertyDictionary = new Dictionary<int, Property>();
                var propertyLookup = new Dictionary<string, Property>();
                // Maps each offered field name back to its Property. These are the same names the
                // combo cells hold.
                foreach (var item in sortedColumnHeaders)
                {
                    if (item.Value.Tag is Property p)
                        propertyLookup.Add(item.Value.Name, p);
                }
                // Read-only columns are skipped, so the checkbox and entry kind columns never
                // become properties. Cells still at pleaseChoose are not in the lookup and add
                // nothing.
                for (int i = 0; i < dgvMapping.Columns.Count; i++)
                {
                    if (!dgvMapping.Columns[i].ReadOnly)
                    {
                        foreach (DataGridViewRow row in dgvMapping.Rows)
                        {
                            var cellVal = row.Cells[i].Value?.ToString();
                            if (cellVal != null && propertyLookup.TryGetValue(cellVal, out var foundProp))
                                columnToPropertyDictionary.Add(i, foundProp);
                        }
                    }
                }
                int intDateColumnIndex = -1;
                int intCategoryColumnIndex = -1;
                var propertyDate = datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Category);

                // Finds the data columns that feed the date property and the default Category
                // property. They are used only for the sameness warning below.
                foreach (var kvp in columnToPropertyDictionary)
                {
                    if (kvp.Value.Name.Equals(currentTempDateTimeColumName))
                        intDateColumnIndex = kvp.Key;
                    else if (kvp.Value.Equals(propertyDate))
                        intCategoryColumnIndex = kvp.Key;
                }

                // Distinct values over the checked rows that converted; a missing value counts as
                // empty text.
                HashSet<string> selectedDates = new HashSet<string>();
                HashSet<string> selectedCategories = new HashSet<string>();

                for (int i = 0; i < dgvData.Rows.Count; i++)
                {
                    DataGridViewRow row = dgvData.Rows[i];
                    bool selected;
                    object checkBoxValue = row.Cells[checkBoxColumnIndex].Value;

                    // A DBNull or any non-bool value counts as not selected.
                    if (checkBoxValue is bool boolValue)
                    {
                        selected = boolValue;
                    }
                    else
                    {
                        selected = false;
                    }
                    if (selected)
                    {
                        EntryKind entryKind = EntryKind.Expenditure;
                        // Compared as text with the earnings word. Any other value, including an
                        // empty cell, imports as expenditure.
                        if (row.Cells[entryTypeColumnIndex].Value?.ToString() == Dictionary.getWord("earnings"))
                        {
                            entryKind = EntryKind.Income;
                        }
                        // Failing rows still go through CreateEntry so each one gets its problem
                        // cell marked yellow.
                        Entry entry = CreateEntry(row, columnToPropertyDictionary, entryKind);
                        if (entry != null)
                        {
                            listOfEntries.Add(entry);

                            // Count distinct values in Date and Group columns for warning.
                            if (intDateColumnIndex != -1)
                                selectedDates.Add(row.Cells[intDateColumnIndex].Value?.ToString() ?? "");
                            if (intCategoryColumnIndex != -1)
                                selectedCategories.Add(row.Cells[intCategoryColumnIndex].Value?.ToString() ?? "");
                        }
                        else
                        {
                            allEntriesAreValid = false;
                        }
                    }
                }
                // One entry naturally has a single date and category, so the check needs at least
                // two.
                bool hasDifferentEntryAmounts = (listOfEntries.Count) > 1;
                if (hasDifferentEntryAmounts)
                {
                    // Prevent wrong selection of columns: Date and Group must not be constant over all entries.
                    bool dateConstant = intDateColumnIndex != -1 && selectedDates.Count == 1;
                    bool groupConstant = intCategoryColumnIndex != -1 && selectedCategories.Count == 1;
                    if (dateConstant || groupConstant)
                    {
                        string warningMessage = "";
                        if (dateConstant && groupConstant)
                            warningMessage = Dictionary.getWord("import-warn-same-date-group");
                        else if (dateConstant)
                            warningMessage = Dictionary.getWord("import-warn-same-date");
                        else
                            warningMessage = Dictionary.getWord("import-warn-same-group");
                        warningMessage += Dictionary.getWord("import-warn-wrong-column");

                        // Cancel returns without saving anything; OK continues with the import.
                        DialogResult warnResult = MessageBox.Show(warningMessage, Dictionary.getWord("attention"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                        if (warnResult == DialogResult.Cancel)
                            return;
                    }
                }

                // One failed row blocks the whole import until the user fixes it or unchecks it.
                if (allEntriesAreValid && listOfEntries.Count > 0)
                {
                    Account account = datamodel.CurrentAccount;
                    // The range starts from the account's first and last existing entries and
                    // widens to cover each new entry. For a regular entry it uses
                    // getFirstExistingDateTime and getLastExistingDateTime.
                    DateTime firstAffectedDate = account.getDateTimeOfFirstExistingEntry();
                    DateTime lastAffectedDate = account.getDateTimeOfLastExistingEntry();
                    foreach (var entry in listOfEntries)
                    {
                        SingleEntry singleEntry = entry as SingleEntry;
                        RegularEntry regEntry = entry as RegularEntry;
                        DateTime entryStart = singleEntry != null ? singleEntry.Date : regEntry.getFirstExistingDateTime();
                        DateTime entryEnd = singleEntry != null ? singleEntry.Date : regEntry.getLastExistingDateTime();
                        if (entryStart < firstAffectedDate)
                            firstAffectedDate = entryStart;
                        if (entryEnd > lastAffectedDate)
                            lastAffectedDate = entryEnd;
                    }
                    // The start moves back to 1 January of its year; for example, a first date in
                    // mid-March starts the recalculation at the beginning of that January.
                    firstAffectedDate = new DateTime(firstAffectedDate.Year, 1, 1);
                    // A failure while adding is reported, but the recalculation below still runs
                    // over the same range.
                    try
                    {
                        foreach (var entry in listOfEntries)
                        {
                            account.addOrUpdateEntry(entry, true, false, entry.TransferAccountId,
                                                     entry.TransferEntryId, mainForm.objParameter.getEntryTransferType());
                        }
                    }
                    catch (Exception ex)
                    {
                        exceptionHandler.logException("Error during batch import: " + ex.Message);
                        MessageBox.Show(Dictionary.getWord("import-error-saving"),
                            Dictionary.getWord("attention"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    // If recalculation fails, the method returns after the message, so the form
                    // stays open and widths are not saved.
                    bool successfullyRecalculated = datamodel.recalculateBalancesInAccountByDateRange(firstAffectedDate,
                        lastAffectedDate, account.Id);

                    if (!successfullyRecalculated)
                    {
                        exceptionHandler.logException("Error recalculating account balances after CSV import.");
                        MessageBox.Show(Dictionary.getWord("import-error-saving"),
                            Dictionary.getWord("attention"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // Widths are saved from the data grid, the grid that RestoreColumnWidths
                    // applies them to first.
                    parameter.setCsvImportColumnWith(GetColumnHeadersIndividualSize(dgvData));
                    mainForm.updateIncomeOutcomeListViews(false);
                    MessageBox.Show(Dictionary.getWord("importsuccessful"), Dictionary.getWord("successfull"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    mainForm.updateAllControlsAfterSync();
                    this.parent.Close();
                }
                else
                {
                    // No checked row gives the no-data message. Otherwise some row failed, and the
                    // invalid-data message is shown.
                    string msg = listOfEntries.Count == 0 ? Dictionary.getWord("import-error-nodata") : Dictionary.getWord("uifinvaliddatamsg");
                    MessageBox.Show(msg, Dictionary.getWord("attention"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when PerformImport: " + ex.ToString());
            }
        }
        /// <summary>
        /// Builds one entry from a data row, or returns null after coloring the failing cell. Each
        /// mapped column is handled by its property: amounts become positive numbers, the date sets
        /// the entry date, the interval chooses between a SingleEntry and a RegularEntry, the
        /// category becomes a category id, and other fields take the raw cell value. Without a date
        /// column the date is now; without an interval column the entry is single.
        /// </summary>
        private Entry CreateEntry(DataGridViewRow row, Dictionary<int, Property> columnToPropertyDictionary, EntryKind entryKind)
        {
            Entry entry = null;
            List<Value> valueList = new List<Value>();
            DateTime date = DateTime.Now;
            Interval interval = Interval.everyMonth;
            bool exceptionOccured = false;
            bool isSingleEntry = true;
            Color wrongFormatBackColor = Color.Yellow;
            int problemCol = -1;

            try
            {
                foreach (var pair in columnToPropertyDictionary)
                {
                    // Remembered for each column so the catch knows which cell to color yellow.
                    problemCol = pair.Key;
                    string cellValueStr = row.Cells[pair.Key].Value?.ToString() ?? string.Empty;
                    if (pair.Value.Equals(datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Amount)))
                    {
                        string normalizedAmount = PreProcessAmountString(cellValueStr);
                        double parsedAmount = AmountLocalisation.convertLocalisedStringToDouble(normalizedAmount);
                        // The sign is dropped because the entry kind carries earnings or
                        // expenditure; for example, -45.9 is stored as 45.9.
                        if (parsedAmount < 0)
                        {
                            parsedAmount *= -1;
                        }
                        valueList.Add(new Value(parsedAmount, pair.Value.Id));
                    }
                    else if (pair.Value.Name.Equals(currentTempDateTimeColumName))
                    {
                        if (string.IsNullOrWhiteSpace(cellValueStr))
                        {
                            throw new FormatException("Date string empty");
                        }
                        // Convert.ToDateTime parses with the current culture. Text it cannot read
                        // throws and marks this cell.
                        date = Convert.ToDateTime(cellValueStr);
                    }
                    else if (pair.Value.Equals(datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Interval)))
                    {
                        // Exact text match with the one-time word. Any other text, an empty cell
                        // included, gives a regular entry with the interval found by name, or
                        // monthly when no interval word matches.
                        if (cellValueStr == intervalUnique)
                        {
                            isSingleEntry = true;
                        }
                        else
                        {
                            isSingleEntry = false;
                            interval = GetSelectedIntervalEnumeration(cellValueStr);
                        }
                    }
                    else if (pair.Value.Equals(datamodel.PropertyConfiguration.getDefaultProperty(DefaultPropertyKind.Category)))
                    {
                        string categoryId = null;
                        // An unknown non-empty name is added here as a new category of the current
                        // account, and its new id is used. If adding fails, the method throws and
                        // the cell is marked. An empty cell uses the account's default category.
                        if (!cellValueStr.Equals(string.Empty) && datamodel.CurrentAccount.getCategoryByFullName(cellValueStr) == null)
                        {
                            if (datamodel.CurrentAccount.addCategory(cellValueStr, string.Empty))
                            {
                                Category newCategory = datamodel.CurrentAccount.getCategoryByFullName(cellValueStr);
                                categoryId = newCategory.Id;
                            }
                            else
                            {
                                throw new Exception("Not possible to create the new category: " + cellValueStr);
                            }
                        }
                        else if (cellValueStr.Equals(string.Empty))
                        {
                            categoryId = datamodel.CurrentAccount.getDefaultCategory().Id;
                        }
                        else
                        {
                            Category category = datamodel.CurrentAccount.getCategoryByFullName(cellValueStr);
                            categoryId = category.Id;
                        }
                        valueList.Add(new Value(categoryId, pair.Value.Id));
                    }
                    else if (pair.Value is AmountProperty)
                    {
                        string normalizedAmount = PreProcessAmountString(cellValueStr);
                        double parsedAmount = AmountLocalisation.convertLocalisedStringToDouble(normalizedAmount);
                        if (parsedAmount < 0)
                        {
                            parsedAmount *= -1;
                        }
                        valueList.Add(new Value(parsedAmount, pair.Value.Id));
                    }
                    else
                    {
                        // Other fields take the cell object unchanged, not its text.
                        valueList.Add(new Value(row.Cells[pair.Key].Value, pair.Value.Id));
                    }
                }
                if (isSingleEntry)
                {
                    // Only year, month and day are kept, so the time of day is dropped.
                    entry = new SingleEntry(valueList, entryKind, datamodel);
                    (entry as SingleEntry).Date = new DateTime(date.Year, date.Month, date.Day);
                }
                else
                {
                    DateRange dateRange = new DateRange(new DateTime(date.Year, date.Month, date.Day), interval);
                    entry = new RegularEntry(valueList, entryKind, dateRange, datamodel);
                }
            }
            catch (Exception)
            {
                exceptionOccured = true;
                if (problemCol >= 0 && problemCol < row.Cells.Count)
                {
                    row.Cells[problemCol].Style.BackColor = wrongFormatBackColor;
                }
            }
            if (exceptionOccured)
            {
                return null;
            }
            // Sets the row's default back color to the grid's normal color for even rows and to
            // the alternating color for odd rows.
            row.DefaultCellStyle.BackColor = (row.Index % 2 == 1) ? dgvData.AlternatingRowsDefaultCellStyle.BackColor : dgvData.DefaultCellStyle.BackColor;
            return entry;
        }
        /// <summary>
        /// Removes everything except digits, the user culture's group and decimal separators, its
        /// negative sign and "+", so currency text and spaces disappear. With '.' as group and ','
        /// as decimal separator, " 1.234,56 EUR" becomes "1.234,56". Each character is compared on
        /// its own, so a separator longer than one character never matches. Blank input is returned
        /// as it is.
        /// </summary>
        private string PreProcessAmountString(string rawValue)
        {
            if (string.IsNullOrWhiteSpace(rawValue))
                return rawValue;
            string val = rawValue.Trim();
            var normalized = new System.Text.StringBuilder();
            try
            {
                CultureInfo culture = MyMicroBalanceBaseCultur.getUserLocalisationCultureInfo();
                string groupSep = culture.NumberFormat.NumberGroupSeparator;
                string decimalSep = culture.NumberFormat.NumberDecimalSeparator;
                string negativeSign = culture.NumberFormat.NegativeSign;

                foreach (char c in val)
                {
                    string charStr = c.ToString();
                    if (Char.IsDigit(c) || charStr == groupSep || charStr == decimalSep || charStr == negativeSign || charStr == "+")
                    {
                        normalized.Append(c);
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when PreProcessAmountString: " + ex.ToString());
            }
            return normalized.ToString();
        }

        /// <summary>
        /// Maps an interval text back to its Interval value by comparing it with the word looked up
        /// for each enum name, in declaration order. Text that matches none yields everyMonth.
        /// </summary>
        private Interval GetSelectedIntervalEnumeration(string intervalName)
        {
            foreach (Interval intervalEnum in Enum.GetValues(typeof(Interval)))
            {
                if (Dictionary.getWord(intervalEnum.ToString()).Equals(intervalName))
                {
                    return intervalEnum;
                }
            }
            return Interval.everyMonth;
        }
        /// <summary>
        /// Replaces the designer texts with looked-up words. Only the two header labels are checked
        /// for null.
        /// </summary>
        public void UpdateLocalization()
        {
            if (lblStep2Header != null) lblStep2Header.Text = Dictionary.getWord("uifstep2");
            if (lblStep3Header != null) lblStep3Header.Text = Dictionary.getWord("uifstep3");
            rbSelectAll.Text = Dictionary.getWord("selectallentries");
            rbDeselectAll.Text = Dictionary.getWord("deselectallentries");
            btnAutoCategory.Text = Dictionary.getWord("allocatecategory");
            btnAutoType.Text = Dictionary.getWord("allocatekindofentry");
            lblEditInfo.Text = Dictionary.getWord("import-edit-tip");
        }
        /// <summary>
        /// Disposes the component container when disposing. The base class disposes the child
        /// controls, the grids included.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Creates and places the controls. The texts set here are replaced once UpdateLocalization
        /// runs. BeginInit and EndInit bracket the grids' setup so their properties are applied
        /// together.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblStep2Header = new Label();
            this.dgvMapping = new DataGridView();
            this.lblStep3Header = new Label();
            this.rbSelectAll = new RadioButton();
            this.rbDeselectAll = new RadioButton();
            this.btnAutoType = new RoundedButton();
            this.btnAutoCategory = new RoundedButton();
            this.dgvData = new WELTATROImportDataGridView();
            this.lblEditInfo = new Label();
            ((ISupportInitialize)this.dgvMapping).BeginInit();
            ((ISupportInitialize)this.dgvData).BeginInit();
            this.SuspendLayout();
            // 
            // lblStep2Header
            // 
            this.lblStep2Header.BackColor = Color.FromArgb(0, 122, 170);
            this.lblStep2Header.Dock = DockStyle.Top;
            this.lblStep2Header.ForeColor = Color.White;
            this.lblStep2Header.Location = new Point(0, 0);
            this.lblStep2Header.Name = "lblStep2Header";
            this.lblStep2Header.Size = new Size(800, 25);
            this.lblStep2Header.TabIndex = 13;
            this.lblStep2Header.Text = "Schritt 2: Spalten zuordnen";
            this.lblStep2Header.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // dgvMapping
            // 
            this.dgvMapping.AllowUserToAddRows = false;
            this.dgvMapping.AllowUserToResizeRows = false;
            this.dgvMapping.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.dgvMapping.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvMapping.Location = new Point(3, 30);
            this.dgvMapping.Name = "dgvMapping";
            this.dgvMapping.RowHeadersVisible = false;
            this.dgvMapping.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.dgvMapping.Size = new Size(794, 75);
            this.dgvMapping.TabIndex = 1;
            // 
            // lblStep3Header
            // 
            this.lblStep3Header.BackColor = Color.FromArgb(0, 122, 170);
            this.lblStep3Header.ForeColor = Color.White;
            this.lblStep3Header.Location = new Point(0, 115);
            this.lblStep3Header.Name = "lblStep3Header";
            this.lblStep3Header.Size = new Size(800, 25);
            this.lblStep3Header.TabIndex = 12;
            this.lblStep3Header.Text = "Schritt 3: Daten prüfen";
            this.lblStep3Header.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // rbSelectAll
            // 
            this.rbSelectAll.Checked = true;
            this.rbSelectAll.Location = new Point(10, 145);
            this.rbSelectAll.Name = "rbSelectAll";
            this.rbSelectAll.Size = new Size(160, 24);
            this.rbSelectAll.TabIndex = 11;
            this.rbSelectAll.TabStop = true;
            this.rbSelectAll.Text = "Alle auswählen";
            // 
            // rbDeselectAll
            // 
            this.rbDeselectAll.Location = new Point(175, 145);
            this.rbDeselectAll.Name = "rbDeselectAll";
            this.rbDeselectAll.Size = new Size(160, 24);
            this.rbDeselectAll.TabIndex = 10;
            this.rbDeselectAll.Text = "Alle abwählen";
            // 
            // btnAutoType
            // 
            this.btnAutoType.BackColor = Color.Transparent;
            this.btnAutoType.BorderRadius = 5;
            this.btnAutoType.ButtonColor = Color.DarkGray;
            this.btnAutoType.ButtonHoverColor = Color.FromArgb(56, 159, 97);
            this.btnAutoType.FlatStyle = FlatStyle.Flat;
            this.btnAutoType.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnAutoType.ForeColor = Color.White;
            this.btnAutoType.Location = new Point(350, 143);
            this.btnAutoType.Name = "btnAutoType";
            this.btnAutoType.OriginalBackColor = Color.DarkGray;
            this.btnAutoType.Rounding = RoundingType.All;
            this.btnAutoType.Size = new Size(220, 30);
            this.btnAutoType.TabIndex = 9;
            this.btnAutoType.Text = "E/A autom. zuordnen";
            this.btnAutoType.UseVisualStyleBackColor = false;
            // 
            // btnAutoCategory
            // 
            this.btnAutoCategory.BackColor = Color.Transparent;
            this.btnAutoCategory.BorderRadius = 5;
            this.btnAutoCategory.ButtonColor = Color.DarkGray;
            this.btnAutoCategory.ButtonHoverColor = Color.FromArgb(56, 159, 97);
            this.btnAutoCategory.FlatStyle = FlatStyle.Flat;
            this.btnAutoCategory.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnAutoCategory.ForeColor = Color.White;
            this.btnAutoCategory.Location = new Point(575, 143);
            this.btnAutoCategory.Name = "btnAutoCategory";
            this.btnAutoCategory.OriginalBackColor = Color.DarkGray;
            this.btnAutoCategory.Rounding = RoundingType.All;
            this.btnAutoCategory.Size = new Size(220, 30);
            this.btnAutoCategory.TabIndex = 8;
            this.btnAutoCategory.Text = "Gruppen autom. zuordnen";
            this.btnAutoCategory.UseVisualStyleBackColor = false;
            // 
            // dgvData
            // 
            this.dgvData.AllowUserToAddRows = false;
            this.dgvData.AllowUserToResizeRows = false;
            this.dgvData.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dgvData.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvData.Location = new Point(3, 221);
            this.dgvData.Name = "dgvData";
            this.dgvData.RowHeadersVisible = false;
            this.dgvData.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.dgvData.Size = new Size(794, 236);
            this.dgvData.TabIndex = 7;
            // 
            // lblEditInfo
            // 
            this.lblEditInfo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblEditInfo.Location = new Point(7, 190);
            this.lblEditInfo.Name = "lblEditInfo";
            this.lblEditInfo.Size = new Size(785, 28);
            this.lblEditInfo.TabIndex = 15;
            this.lblEditInfo.Text = "Tipp: Mit einem Doppelklick in die jeweilige Zelle in der nachfolgenden Tabelle können Sie die einzelnen Werte vor dem Import bearbeiten. ";
            // 
            // ucStep3_Final
            // 
            this.Controls.Add(this.lblEditInfo);
            this.Controls.Add(this.dgvData);
            this.Controls.Add(this.btnAutoCategory);
            this.Controls.Add(this.btnAutoType);
            this.Controls.Add(this.rbDeselectAll);
            this.Controls.Add(this.rbSelectAll);
            this.Controls.Add(this.lblStep3Header);
            this.Controls.Add(this.dgvMapping);
            this.Controls.Add(this.lblStep2Header);
            this.Name = "ucStep3_Final";
            this.Size = new Size(800, 460);
            ((ISupportInitialize)this.dgvMapping).EndInit();
            ((ISupportInitialize)this.dgvData).EndInit();
            this.ResumeLayout(false);
        }
    }
}
