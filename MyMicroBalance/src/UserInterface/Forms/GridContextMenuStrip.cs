using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.Application;
using MyMicroBalance.UserInterface.Main;
using MyMicroBalance.Function.IO.Config;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Forms{
    /// <summary>
    /// This class represents the ContextMenu who is shown on right mouseclick on grid rows
    /// </summary>
    public class GridContextMenuStrip : System.Windows.Forms.ContextMenuStrip{

        //attributes
        private System.Windows.Forms.ToolStripMenuItem editMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem cutMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem deleteMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem newMenuItem;

        private ExceptionHandler exceptionHandler;
            
        private Form1 mainForm;
        /// <summary>
        /// enables shortcuts like ctrl-C, ctrl-X etc.
        /// </summary>
        private bool enableShortCuts;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="mainForm">the MainForm object</param>
        /// <param name="enableShortCuts">enables or disables ShortCuts for usage</param>
        public GridContextMenuStrip(Form1 mainForm, bool enableShortCuts){
            // The exception handler is fetched before InitializeComponent runs because that
            // method's catch block logs through it. Swapping the order would leave the field null
            // when an icon or word lookup fails there.
            exceptionHandler = ExceptionHandler.getInstance();
            this.mainForm = mainForm;
            // This must be set before InitializeComponent, which reads it to decide whether each
            // item gets ShortcutKeys. Changing the field afterwards does not affect items that are
            // already built.
            this.enableShortCuts = enableShortCuts;
            InitializeComponent();
        }//method

        /// <summary>
        /// this method initializes all components and the layout of GridContextMenu
        /// it sets all button images and text languages. it adds for every button a shortcut depending whether
        /// the shortcuts are anabled or not.
        /// </summary>
        private void InitializeComponent(){
            try{
                this.editMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
                this.cutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.copyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.pasteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
                this.deleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
                this.newMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.SuspendLayout();
                // 
                // editMenuItem
                // 
                this.editMenuItem.Image = new Icon(Installation.checkFilePath(@"icons/edit2.ico")).ToBitmap();
                this.editMenuItem.Name = "editMenuItem";
                if (enableShortCuts){
                    this.editMenuItem.ShortcutKeys = Keys.T | Keys.Control;
                }
                this.editMenuItem.Font = new Font("Tahoma", 8.25f, FontStyle.Bold);
                this.editMenuItem.Size = new System.Drawing.Size(112, 22);
                this.editMenuItem.Text = Dictionary.getWord("edit");

                this.editMenuItem.Click += new System.EventHandler(editMenuItem_Click);
                // 
                // toolStripSeparator1
                // 
                this.toolStripSeparator1.Name = "toolStripSeparator1";
                this.toolStripSeparator1.Size = new System.Drawing.Size(109, 6);
                // 
                // cutMenuItem
                // 
                this.cutMenuItem.Image = new Icon(Installation.checkFilePath(@"icons/cut.ico")).ToBitmap();
                this.cutMenuItem.Name = "cutMenuItem";
                if (enableShortCuts){
                    this.cutMenuItem.ShortcutKeys = Keys.X | Keys.Control;
                }
                this.cutMenuItem.Size = new System.Drawing.Size(112, 22);
                this.cutMenuItem.Text = Dictionary.getWord("cut");

                this.cutMenuItem.Click += new System.EventHandler(cutMenuItem_Click);
                // 
                // copyMenuItem
                // 
                this.copyMenuItem.Image = new Icon(Installation.checkFilePath(@"icons/copy.ico")).ToBitmap();
                this.copyMenuItem.Name = "copyMenuItem";
                if (enableShortCuts){
                    this.copyMenuItem.ShortcutKeys = Keys.C | Keys.Control;    
                }
                this.copyMenuItem.Size = new System.Drawing.Size(112, 22);
                this.copyMenuItem.Text = Dictionary.getWord("copy");
                
                this.copyMenuItem.Click += new System.EventHandler(copyMenuItem_Click);
                // 
                // pasteMenuItem
                // 
                this.pasteMenuItem.Image = new Icon(Installation.checkFilePath(@"icons/edit2.ico")).ToBitmap();
                this.pasteMenuItem.Name = "pasteMenuItem";
                if (enableShortCuts){
                    this.pasteMenuItem.ShortcutKeys = Keys.V | Keys.Control;
                }
                this.pasteMenuItem.Size = new System.Drawing.Size(112, 22);
                this.pasteMenuItem.Text = Dictionary.getWord("paste");
                
                this.pasteMenuItem.Click += new System.EventHandler(pasteMenuItem_Click);
                // 
                // toolStripSeparator2
                // 
                this.toolStripSeparator2.Name = "toolStripSeparator2";
                this.toolStripSeparator2.Size = new System.Drawing.Size(109, 6);
                // 
                // deleteMenuItem
                // 
                this.deleteMenuItem.Image = new Icon(Installation.checkFilePath(@"icons/exitSmall2.ico")).ToBitmap();
                this.deleteMenuItem.Name = "deleteMenuItem";
                if (enableShortCuts){
                    this.deleteMenuItem.ShortcutKeys = Keys.Delete;
                }
                this.deleteMenuItem.Size = new System.Drawing.Size(112, 22);
                this.deleteMenuItem.Text = Dictionary.getWord("delete");
                
                this.deleteMenuItem.Click += new System.EventHandler(deleteMenuItem_Click);
                // 
                // toolStripSeparator3
                // 
                this.toolStripSeparator3.Name = "toolStripSeparator3";
                this.toolStripSeparator3.Size = new System.Drawing.Size(109, 6);
                // 
                // newMenuItem
                // 
                this.newMenuItem.Image = new Icon(Installation.checkFilePath(@"icons/add.ico")).ToBitmap();
                this.newMenuItem.Name = "newMenuItem";
                if (enableShortCuts){
                    this.newMenuItem.ShortcutKeys = Keys.N | Keys.Control;
                }
                this.newMenuItem.Size = new System.Drawing.Size(112, 22);
                this.newMenuItem.Text = Dictionary.getWord("new");
                
                this.newMenuItem.Click += new System.EventHandler(newMenuItem_Click);

                this.Opening += new CancelEventHandler(GridContextMenu_OnOpening);
                this.Items.AddRange(new ToolStripItem[]{
                    this.editMenuItem,
                    this.toolStripSeparator1,
                    this.cutMenuItem,
                    this.copyMenuItem,
                    this.pasteMenuItem,
                    this.toolStripSeparator2,
                    this.deleteMenuItem,
                    this.toolStripSeparator3,
                    this.newMenuItem});

                this.Size = new System.Drawing.Size(113, 148);
                this.ResumeLayout(false);
            } catch (Exception ex){
                exceptionHandler.logException("An error occured while initializing gridContextMenu: " + ex.ToString());
            }        
        }//method

        /// <summary>
        /// this method gets called when the context menu is open
        /// it disables some buttons, if the selected item is null or if no entry is coped into clipboard  
        /// </summary>
        /// <param name="sender">who has sended this event (typelies a context menu)</param>
        /// <param name="e">event arguments</param>
        private void GridContextMenu_OnOpening(object sender, EventArgs e){
            // Opening runs every time the menu is shown, so the enabled states follow the main
            // form's clipboard entry and selection at that moment. Paste depends only on a
            // clipboard entry, not on a selected row.
            if (mainForm.ClipBoardEntry != null){
                pasteMenuItem.Enabled = true;
            } else{
                pasteMenuItem.Enabled = false;
            }
            // Edit, cut, copy and delete need the main form's selected entry id. Their handlers
            // check the grid's own SelectedRowId again, so they do not rely on this enabled state
            // alone.
            if (mainForm.MBVB_SelectedEntryId != null){
                editMenuItem.Enabled = true;
                cutMenuItem.Enabled = true;
                copyMenuItem.Enabled = true;
                deleteMenuItem.Enabled = true;
            } else{
                editMenuItem.Enabled = false;
                cutMenuItem.Enabled = false;
                copyMenuItem.Enabled = false;
                deleteMenuItem.Enabled = false;
            }
        }//method

        /// <summary>
        /// this method starts editing the selected grid entry
        /// </summary>
        /// <param name="entryId">id of the selected entry</param>
        /// <param name="gridType">type of the selected entryId (VB,MBVB,GB) </param>
        public void EditItem(string entryId, GridType gridType){
            // A null id is ignored and no edit is started.
            if (entryId != null){
                mainForm.EditGridRowToClipBoard(entryId,gridType);
            }            
        }//method

        /// <summary>
        /// this method saves the changes causes on editing an entry in the grids
        /// </summary>
        /// <param name="entryId">the selected entry id</param>
        /// <param name="newValue">the new value</param>
        /// <param name="propertyId">the id of the edited property</param>
        public void FinishItemEdit(string entryId, object newValue, string propertyId){
            // With a null id nothing is saved and newValue is dropped.
            if (entryId != null){
                mainForm.SaveEditedItem(entryId, newValue, propertyId);
            }
        }//method

        /// <summary>
        /// this method is for editing the selected grid row 
        /// </summary>
        /// <param name="sender">who wants this action to do (from this type only editMenu_Item</param>
        /// <param name="e">eventArguments</param>
        public void editMenuItem_Click(object sender, EventArgs e){
            try{
                // This is the grid the menu was opened on, or else the active grid. It is null
                // only when neither can be found.
                WELTATROUltraGrid weltatroUltraGrid = getClickedGridFromToolStripItem(sender);
                if (weltatroUltraGrid != null){
                    // SelectedRowId may be null here; EditItem then does nothing.
                    EditItem(weltatroUltraGrid.SelectedRowId,weltatroUltraGrid.GridType);
                }
            } catch (Exception ex){
                exceptionHandler.logException("An error occured when context menu item edit was raised: " + ex.ToString());
            }
        }//method

        /// <summary>
        /// this method is for cutting an item out of the grid and write it to the ClipBoard
        /// </summary>
        /// <param name="sender">who wants this action to do (from this type only cutMenuItem</param>
        /// <param name="e">eventArguments</param>
        public void cutMenuItem_Click(object sender, EventArgs e){
            try{
                WELTATROUltraGrid weltatroUltraGrid = getClickedGridFromToolStripItem(sender);
                // Cut needs a selected row. The active row is passed along with its id.
                if(weltatroUltraGrid != null && weltatroUltraGrid.SelectedRowId != null){
                    mainForm.CutGridRowToClipBoard(weltatroUltraGrid.ActiveRow,weltatroUltraGrid.SelectedRowId);
                }                
            } catch (Exception ex){
                exceptionHandler.logException("An error occured when context menu item cut was raised: " + ex.ToString());
            }
        }//method
        
        /// <summary>
        /// this method is for copying an item in grid to the clipboard 
        /// </summary>
        /// <param name="sender">who wants this action to do (from this type only copyMenuItem</param>
        /// <param name="e">eventArguments</param>
        public void copyMenuItem_Click(object sender, EventArgs e){
            try{
                WELTATROUltraGrid weltatroUltraGrid = getClickedGridFromToolStripItem(sender);
                if (weltatroUltraGrid != null && weltatroUltraGrid.SelectedRowId !=null){
                    mainForm.CopyGridRowToClipBoard(weltatroUltraGrid.ActiveRow, weltatroUltraGrid.SelectedRowId);
                }
            } catch (Exception ex){
                exceptionHandler.logException("An error occured when context menu item copy was raised: " + ex.ToString());
            }            
        }//method

        /// <summary>
        /// this method is for pasting an item out of the ClipBoard into the grid 
        /// </summary>
        /// <param name="sender">who wants this action to do (from this type only pasteMenuItem</param>
        /// <param name="e">eventArguments</param>
        public void pasteMenuItem_Click(object sender, EventArgs e){
            try{                
                WELTATROUltraGrid weltatroUltraGrid = getClickedGridFromToolStripItem(sender);
                if (weltatroUltraGrid != null){
                    // Paste needs only the target grid type, because the clipboard entry is held
                    // by the main form.
                    mainForm.PasteGridRowToClipBoard(weltatroUltraGrid.GridType);
                }
            } catch (Exception ex){
                exceptionHandler.logException("An error occured when context menu item paste was raised: " + ex.ToString());
            }            
        }//method

        /// <summary>
        /// this method is for deleting an item out of the grid 
        /// </summary>
        /// <param name="sender">who wants this action to do (from this type only deleteMenuItem</param>
        /// <param name="e">eventArguments</param>
        public void deleteMenuItem_Click(object sender, EventArgs e){
            try{
                WELTATROUltraGrid weltatroUltraGrid = getClickedGridFromToolStripItem(sender);
                if (weltatroUltraGrid != null && weltatroUltraGrid.SelectedRowId !=null){
                    // Delete passes the grid's selected date together with the row id.
                    mainForm.DeleteGridRowToClipBoard(weltatroUltraGrid.SelectedRowId, weltatroUltraGrid.SelectedDate);                    
                }
            } catch (Exception ex){
                exceptionHandler.logException("An error occured when context menu item delete was raised: " + ex.ToString());
            }            
        }//method

        /// <summary>
        /// this method is for adding a new grid entry 
        /// </summary>
        /// <param name="sender">who wants this action to do (from this type only newMenuItem</param>
        /// <param name="e">eventArguments</param>
        private void newMenuItem_Click(object sender, EventArgs e){
            try{
                WELTATROUltraGrid weltatroUltraGrid = getClickedGridFromToolStripItem(sender);
                if(weltatroUltraGrid != null){
                    // New needs only the grid type, so it works with no row selected.
                    mainForm.NewGridRowToClipboard(weltatroUltraGrid.GridType);                    
                }
            } catch (Exception ex){
                exceptionHandler.logException("An error occured when context menu item new was raised: " + ex.ToString());
            }            
        }//method  
      
        /// <summary>
        /// this method gets the grid on which the gridContextMenu was opened, otherwise the active grid
        /// </summary>
        /// <param name="sender">the clicked menu item</param>
        /// <returns>the corresponding grid object</returns>
        private WELTATROUltraGrid getClickedGridFromToolStripItem(object sender){
            // Callers must check for null. If SourceControl is not an WELTATROUltraGrid, the cast
            // throws and is logged. In that case null is returned and the active-grid fallback is
            // not tried.
            WELTATROUltraGrid weltatroUltraGrid = null;
            try{
                ToolStripItem toolStripItem = null;
                if (sender is ToolStripItem){
                    toolStripItem = (ToolStripItem) sender;
                }
                // The `is` check also rejects a null Owner, so no cast is attempted on it.
                if (toolStripItem != null && toolStripItem.Owner is ContextMenuStrip){
                    ContextMenuStrip contextMenuStrip = (ContextMenuStrip)toolStripItem.Owner;
                    if (contextMenuStrip != null){
                        weltatroUltraGrid = (WELTATROUltraGrid)contextMenuStrip.SourceControl;        
                    }                    
                }
                // SourceControl is null when the menu was not opened over a control. The main
                // form's active grid is then used instead.
                if (weltatroUltraGrid == null){
                    weltatroUltraGrid = mainForm.GetActiveGrid();                    
                }
            } catch (Exception ex){
               exceptionHandler.logException("An error occured when trying to get a Grid out of an ToolStripItem: " + ex.ToString());
            }
            return weltatroUltraGrid;
        }//method
    }//class
}//namespace
