using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MyMicroBalance.Function.Error;

namespace MyMicroBalance.UserInterface.Forms
{
    /// <summary>
    /// this class extends the standard data grid view by adding cmbxl and chbx columns
    /// </summary>
    class WELTATROSelfExtensibleDataGridView : DataGridView
    {
        /// <summary>
        /// this method can insert checkbox columns to data grid view
        /// because it does not exist in standard data grid view
        /// </summary>
        /// <param name="columnIndex">where to add the new column</param>
        /// <param name="headerName">string for the column description</param>
        /// <param name="columnName">column name</param>
        public void addNewCheckBoxColumn(int columnIndex, string headerName, string columnName){
            // The new column goes at columnIndex, which must lie between 0 and Columns.Count.
            // Existing columns at or after that index move one to the right.
            try{
                DataGridViewCheckBoxColumn checkBoxColumn = new DataGridViewCheckBoxColumn();
                checkBoxColumn.HeaderText = headerName;
                checkBoxColumn.Name = columnName;
                checkBoxColumn.FlatStyle = FlatStyle.Standard;
                // With ThreeState off, cell values are plain true or false, matching what
                // checkAllCheckBoxes and uncheckAllCheckBoxes write.
                checkBoxColumn.ThreeState = false;
                Columns.Insert(columnIndex, checkBoxColumn);
            } catch (Exception ex) {
                    throw new Exception("An error occured when creating a new CheckBoxColumn for DataGridView: " + ex.ToString());
            }
        }//method

        /// <summary>
        /// this method can insert combo box columns to data grid view
        /// because it does not exist in standard data grid view
        /// </summary>
        /// <param name="columnIndex">where to add the new column</param>
        /// <param name="headerName">string for the column description</param>
        /// <param name="columnName">column name</param>
        /// <param name="cmbxInput">all visible entries in the dropdown menu</param>
        /// <param name="index">the selected index of cmbx Input</param>
        public void addNewComboBoxColumn(int columnIndex, string headerName, string columnName, 
            string[] cmbxInput, int index){
            DataGridViewComboBoxColumn comboBoxColumn = null;
            try{
                comboBoxColumn = new DataGridViewComboBoxColumn();
                comboBoxColumn.HeaderText = headerName;
                comboBoxColumn.Name = columnName;
                comboBoxColumn.FlatStyle = FlatStyle.Standard;
                // A null cmbxInput makes AddRange throw, and the error is rethrown wrapped. An
                // empty array gives a column whose cells have no first item for
                // setValueToComboBoxColumn to fall back on.
                comboBoxColumn.Items.AddRange(cmbxInput);
                Columns.Insert(columnIndex, comboBoxColumn);
            } catch (Exception ex) {
                throw new Exception("An error occured when creating a new ComboBoxColumn for DataGridView: " + ex.ToString());
            }
        }//method
    }//class
}//namespace
