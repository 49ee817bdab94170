/*
 * Right-click menu for the main form's list views. The constructor builds the items, and the
 * Opening handler enables or disables them each time the menu appears, based on which list view it
 * was opened on, the focused and selected items, and whether the clipboard holds text. Click
 * handlers find that list view through the clicked item's owner and its SourceControl, then pass
 * the work to Form1 methods. Paste, copy, new and two separators are created hidden, and nothing
 * in this class makes them visible again. changeLanguage reloads the item texts from the
 * dictionary.
 */
using MyMicroBalance.Function.Application;
using MyMicroBalance.Function.Error;
using MyMicroBalance.UserInterface.Main;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Forms
{
    /// <summary>
    /// One instance can serve several list views, so the handlers work out the target list view
    /// from the event sender each time instead of storing it.
    /// </summary>
    public class ListViewContextMenu : System.Windows.Forms.ContextMenuStrip
    {
        // the context menu shows the delete, insert and copy options
        private ToolStripMenuItem insertMenuItem;
        private ToolStripMenuItem copyMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem deleteMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem editMenuItem;
        private ToolStripMenuItem newMenuItem;
        private ToolStripSeparator toolStripSeparator3;

        /// <summary>
        /// Every action is delegated to this form; the Opening and new handlers also compare the
        /// source control against its listView1, listView2 and listView3 fields.
        /// </summary>
        private Form1 mainForm;

        private ExceptionHandler exceptionHandler;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="mainForm"></param>
        public ListViewContextMenu(Form1 mainForm, System.ComponentModel.IContainer components)
            : base(components)
        {
            // The handler must be fetched before initContextMenuComponents runs, because the catch
            // block in that method logs through it and would otherwise hit a null reference.
            exceptionHandler = ExceptionHandler.getInstance();
            this.mainForm = mainForm;
            initContextMenuComponents();
        }//method

        /// <summary>
        /// this method initialized the context menu strip
        /// </summary>
        private void initContextMenuComponents()
        {
            try
            {
                this.insertMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.copyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
                this.deleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
                this.editMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
                this.newMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                // Items go into the collection before they are configured, and this array sets
                // their display order. If an icon fails to load, the later items stay in the menu
                // with no text or click handler, because the catch below skips the rest of the
                // setup.
                this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			        this.insertMenuItem,
			        this.copyMenuItem,
			        this.toolStripSeparator1,
			        this.deleteMenuItem,
			        this.toolStripSeparator2,
			        this.editMenuItem,
                    this.toolStripSeparator3,
                    this.newMenuItem});
                this.Name = "contextMenuStrip1";
                this.Size = new System.Drawing.Size(127, 132);
                // Enabled states are recomputed on every opening, because SourceControl, the
                // focused item and the clipboard can differ between openings.
                this.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuListView_Opening);

                //
                // insertMenuItem
                //
                this.insertMenuItem.Image = new System.Drawing.Icon(Installation.checkFilePath(@"icons/paste.ico")).ToBitmap();
                this.insertMenuItem.Name = "insertMenuItem";
                this.insertMenuItem.Size = new System.Drawing.Size(126, 22);
                this.insertMenuItem.Text = Dictionary.getWord("paste");
                this.insertMenuItem.Click += new System.EventHandler(this.insertMenuItem_Click);
                // Hidden items still get their Enabled state set in the Opening handler, but the
                // user does not see them while Visible stays false.
                this.insertMenuItem.Visible = false;
                //
                // copyMenuItem
                //
                this.copyMenuItem.Image = new System.Drawing.Icon(Installation.checkFilePath(@"icons/copy.ico")).ToBitmap();                
                this.copyMenuItem.Name = "copyMenuItem";
                this.copyMenuItem.Size = new System.Drawing.Size(126, 22);
                this.copyMenuItem.Text = Dictionary.getWord("copy");
                this.copyMenuItem.Click += new System.EventHandler(this.copyMenuItem_Click);
                this.copyMenuItem.Visible = false;
                //
                // toolStripSeparator1
                //
                this.toolStripSeparator1.Name = "toolStripSeparator1";
                this.toolStripSeparator1.Size = new System.Drawing.Size(123, 6);
                this.toolStripSeparator1.Visible = false;
                //
                // deleteMenuItem
                //
                this.deleteMenuItem.Image = new System.Drawing.Icon(Installation.checkFilePath(@"icons/delete.ico")).ToBitmap();                
                this.deleteMenuItem.Name = "deleteMenuItem";
                this.deleteMenuItem.Size = new System.Drawing.Size(126, 22);
                this.deleteMenuItem.Text = Dictionary.getWord("delete");
                this.deleteMenuItem.Click += new System.EventHandler(this.deleteMenuItem_Click);
                //
                // toolStripSeparator2
                //
                this.toolStripSeparator2.Name = "toolStripSeparator2";
                this.toolStripSeparator2.Size = new System.Drawing.Size(123, 6);
                //
                // editMenuItem
                //
                this.editMenuItem.Image = new System.Drawing.Icon(Installation.checkFilePath(@"icons/edit2.ico")).ToBitmap();                
                this.editMenuItem.Name = "editMenuItem";
                this.editMenuItem.Size = new System.Drawing.Size(126, 22);
                this.editMenuItem.Text = Dictionary.getWord("edit");
                this.editMenuItem.Click += new System.EventHandler(this.editMenuItem_Click);
                //
                // toolStripSeparator3
                //
                this.toolStripSeparator3.Name = "toolStripSeparator3";
                this.toolStripSeparator3.Size = new System.Drawing.Size(123, 6);
                this.toolStripSeparator3.Visible = false;
                //
                // newMenuItem
                //
                this.newMenuItem.Image = new System.Drawing.Icon(Installation.checkFilePath(@"icons/add.ico")).ToBitmap();
                this.newMenuItem.Name = "newMenuItem";
                this.newMenuItem.Size = new System.Drawing.Size(126, 22);
                this.newMenuItem.Text = Dictionary.getWord("new");
                this.newMenuItem.Click += new System.EventHandler(this.newMenuItem_Click);
                this.newMenuItem.Visible = false;
            }
            catch (Exception ex)
            {
                // The error is shown to the user and then logged. The constructor still finishes,
                // so the menu can exist in a partly built state.
                System.Windows.Forms.MessageBox.Show(ex.ToString());
                exceptionHandler.logException(ex.ToString());
            }
        }//method

        /// <summary>
        /// this method inserts the clipboard to the ListView
        /// </summary>
        /// <param name="sender">who wants this action to do</param>
        /// <param name="e">eventArguments</param>
        private void insertMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // If the lookup fails, this is null and is passed on unchanged; the paste call
                // happens only when the clipboard holds text.
                ListView clickedListView = getClickedListViewFromToolStripItem(sender);
                if (Clipboard.ContainsText())
                {
                    mainForm.insertStringFromClipboardIntoListView(clickedListView, Clipboard.GetText());
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when context menu item copy was raised: " + ex.ToString());
            }
        }

        /// <summary>
        /// this method is for copying an item in listview to the clipboard 
        /// </summary>
        /// <param name="sender">who wants this action to do (from this type only copyMenuItem</param>
        /// <param name="e">eventArguments</param>
        private void copyMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ListView clickedListView = getClickedListViewFromToolStripItem(sender);
                // The focused item is used, not the selection. A null list view throws here, and
                // the catch below logs it.
                if (clickedListView.FocusedItem != null)
                {
                    mainForm.copySelectedListViewItemToClipboard(clickedListView.FocusedItem);
                }
                // The refresh runs even when nothing was copied, always with the argument false.
                mainForm.updateIncomeOutcomeListViews(false);

            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when context menu item copy was raised: " + ex.ToString());
            }
        }

        /// <summary>
        /// this method is for deleting an item listbox 
        /// </summary>
        /// <param name="sender">who wants this action to do (from this type only deleteMenuItem</param>
        /// <param name="e">eventArguments</param>
        private void deleteMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The sender is not used here, so which entry gets deleted depends only on Form1's
                // own idea of the selected list view entry.
                mainForm.deleteSelectedListViewEntry();

            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when context menu item delete was raised: " + ex.ToString());
            }
        }

        /// <summary>
        /// this method is for editing the selected ListView entry
        /// </summary>
        /// <param name="sender">who wants this action to do (from this type only editMenuItem</param>
        /// <param name="e">eventArguments</param>
        private void editMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ListView clickedListView = getClickedListViewFromToolStripItem(sender);
                ListViewItem item = clickedListView.GetItemAt(Cursor.Position.X, Cursor.Position.Y);
                // Like delete, editing relies on Form1's own selection rather than on the list
                // view this menu was opened on.
                mainForm.editSelectedListViewEntry();

            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when context menu item edit was raised: " + ex.ToString());
            }
        }

        /// <summary>
        /// this method is for adding an new ListView Entry 
        /// </summary>
        /// <param name="sender">who wants this action to do (from this type only newMenuItem</param>
        /// <param name="e">eventArguments</param>
        private void newMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // listView1 leads to a new receipt and listView2 to a new expenditure; any other
                // source, such as listView3, does nothing. The lookup runs once per comparison. If
                // it returns null, Equals throws and the exception is logged.
                if (getClickedListViewFromToolStripItem(sender).Equals(mainForm.listView1))
                {
                    mainForm.addNewReceipt();
                }
                else if (getClickedListViewFromToolStripItem(sender).Equals(mainForm.listView2))
                {
                    mainForm.addNewExpenditure();
                }

            }
            catch (Exception ex)
            {                
                exceptionHandler.logException("An error occured when context menu item new was raised: " + ex.ToString());
            }
        }

        /// <summary>
        /// this method gets the ListView on which the listViewContextMenu was opened
        /// </summary>
        /// <param name="sender">the clicked menu item</param>
        /// <returns>the corresponding ListView object</returns>
        private ListView getClickedListViewFromToolStripItem(object sender)
        {
            // Callers get null when the lookup fails, and most of them do not check for it.
            ListView listView = null;
            try
            {
                // Each cast throws InvalidCastException on an unexpected type: a sender that is
                // not a ToolStripItem, an owner that is not a ContextMenuStrip, or a source
                // control that is not a ListView. The exception is logged and null is returned. A
                // null SourceControl passes through the cast and also yields null, but without any
                // log entry.
                ToolStripItem menu = (ToolStripItem)sender;
                ContextMenuStrip owner = (ContextMenuStrip)menu.Owner;
                listView = (ListView)owner.SourceControl;
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when trying to get a ListView out of an ToolStripItem: " + ex.ToString());
            }
            return listView;
        }

        /// <summary>
        /// this method is called as the context menu opens on right-clicking an item and deactivates functions 
        /// in dependence of the selected item
        /// </summary>
        /// <param name="sender">who wants this action to do</param>
        /// <param name="e">eventArguments</param>
        private void contextMenuListView_Opening(object sender, CancelEventArgs e)
        {
            try
            {
                // e.Cancel is never set, so the menu always opens. If SourceControl is null,
                // Equals below throws, the exception is logged, and the items keep whatever states
                // they had from the previous opening.
                ContextMenuStrip contextMenuStrip = (ContextMenuStrip) sender;                
                // For listView3, new and paste are always disabled, whatever the clipboard holds.
                if(contextMenuStrip.SourceControl.Equals(mainForm.listView3)){
                    newMenuItem.Enabled = false;
                    insertMenuItem.Enabled = false;                    
                }else{
                    newMenuItem.Enabled = true;
                    // Only text content counts here, which matches what insertMenuItem_Click
                    // pastes.
                    if (Clipboard.ContainsText()){
                        insertMenuItem.Enabled = true;
                    }else{
                        insertMenuItem.Enabled = false;
                    }
                }
                // Copy, edit and delete are updated only for ListView sources; for any other
                // control they keep their previous states.
                if (contextMenuStrip.SourceControl is ListView){
                    ListView listView = (ListView) contextMenuStrip.SourceControl;
                    if (listView.FocusedItem != null){
                        // Copy and edit act on a single item, so they are disabled when more than
                        // one row is selected, while delete stays enabled. Example: three rows
                        // selected with a focused item gives copy off, edit off, delete on. With
                        // no focused item, all three are off even if SelectedItems is not empty.
                        if (listView.SelectedItems.Count > 1){
                            copyMenuItem.Enabled = false;
                            editMenuItem.Enabled = false;
                            deleteMenuItem.Enabled = true;
                        }else{
                            copyMenuItem.Enabled = true;
                            editMenuItem.Enabled = true;
                            deleteMenuItem.Enabled = true;
                        }
                    }else{
                        copyMenuItem.Enabled = false;
                        editMenuItem.Enabled = false;
                        deleteMenuItem.Enabled = false;
                    }                
                }
            }
            catch (Exception ex)
            {
                 exceptionHandler.logException("An error occured when context menu opening: " + ex.ToString());
            }
        }

        /// <summary>
        /// this method is for changing the language of the context menu strip
        /// </summary>
        public void changeLanguage()
        {
            try
            {
            // Only the five menu item texts are updated, so this must be called after the
            // dictionary language changes; separators and images stay as they are.
            insertMenuItem.Text = Dictionary.getWord("paste");
            copyMenuItem.Text = Dictionary.getWord("copy");
            deleteMenuItem.Text = Dictionary.getWord("delete");
            editMenuItem.Text = Dictionary.getWord("edit");
            newMenuItem.Text = Dictionary.getWord("new");
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when changing the ListView ContextMenus language: " + ex.ToString());
            }
        }//method
    }//class
}//namespace
