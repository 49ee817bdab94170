using MyMicroBalance.Function.Localisation;
using System;
using System.Linq;
using System.Windows.Forms;

namespace MyMicroBalance.UserInterface.Forms{
    /// <summary>
    /// this class extends the data grid view for several methods 
    /// </summary>
    class WELTATROImportDataGridView : WELTATROSelfExtensibleDataGridView{

        /// <summary>
        /// Returns the index of the first column whose header equals the text exactly, case
        /// included, or -1 if none matches. The -1 matches the "no allocation" value that
        /// allocateKindOfEntry accepts. A null header text throws, and the error is rethrown
        /// wrapped.
        /// </summary>
        public int getColumnNumber(string columnHeaderText){
            int columnNumber = -1;
            try{
                for (int i = 0; i < Columns.Count; i++){
                    if (columnHeaderText.Equals(Columns[i].HeaderText.ToString())){
                        columnNumber = i;
                        break;
                    }
                }
            } catch (Exception ex){                
                throw new Exception("An error occured when trying to get a column number by column header text: " + ex.ToString());
            }
            return columnNumber;
        }//method

        /// <summary>
        /// this method checks all boxes
        /// </summary>
        /// <param name="columnNumber">the column to which the checkBoxes are in</param>
        public void checkAllCheckBoxes(int columnNumber) {
            try {
                // Cells of other types in the column are skipped without error. An out-of-range
                // columnNumber throws, and the error is rethrown wrapped.
                for (int i =0; i< Rows.Count; i++) {
                    DataGridViewRow row = Rows[i];                    
                    DataGridViewCell cell = row.Cells[columnNumber];
                    if(cell is DataGridViewCheckBoxCell) {
                        DataGridViewCheckBoxCell checkBoxCell = (DataGridViewCheckBoxCell) cell;
                        checkBoxCell.Value = true;
                    }
                }

            } catch (Exception ex) {
                throw new Exception("An error occured when checking all check boxes: " + ex.ToString());
            }
        }//method

        /// <summary>
        /// this method unchecks all boxes
        /// </summary>
        /// <param name="columnNumber">the column to which the checkBoxes are in</param>
        public void uncheckAllCheckBoxes(int columnNumber){
            try{
                for (int i = 0; i < Rows.Count; i++){
                    DataGridViewRow row = Rows[i];
                    DataGridViewCell cell = row.Cells[columnNumber];
                    if (cell is DataGridViewCheckBoxCell){
                        DataGridViewCheckBoxCell checkBoxCell = (DataGridViewCheckBoxCell)cell;
                        checkBoxCell.Value = false;
                    }
                }

            } catch (Exception ex){
                throw new Exception("An error occured when unchecking all check boxes: " + ex.ToString());
            }
        }//method

        /// <summary>
        /// this method can set all selectable combo boxes to wished values
        /// if the wished value not exists in combo box, value from first field will be used
        /// </summary>
        /// <param name="columnNumber">the column which needs the new value</param>
        /// <param name="value">the string to set as new selected value</param>
        public void setValueToComboBoxColumn(int columnNumber, string value){
            try{
                for (int i = 0; i < Rows.Count; i++){
                    DataGridViewRow row = Rows[i];
                    DataGridViewCell cell = row.Cells[columnNumber];
                    if (cell is DataGridViewComboBoxCell){
                        DataGridViewComboBoxCell cmbxCell = (DataGridViewComboBoxCell)cell;
                        // Contains compares against the column's item objects, so value must match
                        // an item exactly.
                        if (cmbxCell.Items.Contains(value)){
                            cmbxCell.Value = value;
                        } else{
                            // If the combo box has no items, Items[0] throws. The loop then stops,
                            // and rows before it keep their new values.
                            cmbxCell.Value = cmbxCell.Items[0];
                        }
                    }
                }

            } catch (Exception ex){
                throw new Exception("An error occured when setting a default value to combo boxes: " + ex.ToString());
            }
        }//method

        /// <summary>
        /// this method allocates kind of entries by amount if set. 
        /// if amount column is not set no allocation happens.
        /// rows whose amount can not be read get unchecked
        /// </summary>
        /// <param name="kindOfEntries">the array of kind of entries</param>
        /// <param name="kindOfEntryColumnNumber">in which column are the kind of entries</param>
        /// <param name="amountColumnNumber">on which base will the allocation happen (-1=no allocation will happen)</param>
        public void allocateKindOfEntry(string[] kindOfEntries, int kindOfEntryColumnNumber, int amountColumnNumber){
            try{
                for (int i = 0; i < Rows.Count; i++){
                    DataGridViewRow row = Rows[i];
                    DataGridViewCell cell = row.Cells[kindOfEntryColumnNumber];
                    // For -1 the loop still visits every row but changes nothing.
                    if (amountColumnNumber != -1){
                        try{
                            // A null amount cell throws here too, so it is handled like an
                            // unparsable amount.
                            double amount = AmountLocalisation.convertLocalisedStringToDouble(row.Cells[amountColumnNumber].Value.ToString().Trim());
                            // Zero counts as the first kind. For example, -12.5 selects
                            // kindOfEntries[1], while 0 and 3 select kindOfEntries[0]. An array
                            // shorter than two throws inside this try, so that row is treated like
                            // one with an unreadable amount.
                            if (amount >= 0 && cell is DataGridViewComboBoxCell){
                                cell.Value = kindOfEntries[0];
                            } else if (amount < 0 && cell is DataGridViewComboBoxCell){
                                cell.Value = kindOfEntries[1];
                            }
                        } catch{
                            try{
                                // Column 0 is taken as the tick column. The empty catch keeps one
                                // failing row from stopping the loop over the rest.
                                if (row.Cells[0] is DataGridViewCheckBoxCell){
                                    DataGridViewCheckBoxCell cmbxAmt = (DataGridViewCheckBoxCell)row.Cells[0];																 
                                    cmbxAmt.Value = false;
                                }
                            } catch{ }
                        }
                    }
                }

            } catch (Exception ex){
                throw new Exception("An error occured when auto allocating kinds of entries: " + ex.ToString());
            }
        }//method
    }//class
}//namespace
