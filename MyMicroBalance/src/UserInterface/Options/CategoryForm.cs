/*
 * Shows the current account's categories as a tree built recursively from CategoryList and
 * SubCategoryList, with each node's Tag holding its Category so a selection maps back to the
 * object. The text box holds the name for adding and renaming, and the check box mirrors the
 * addCategoryToAllAccounts parameter, writing it on every change. Each change goes through the
 * account, rebuilds the tree with the changed category selected and asks the main window to
 * refresh its categories or its income and outcome lists. On activation the tree is rebuilt when
 * its node count no longer matches the account's category count, which picks up changes made in
 * other windows. Failures in add, rename and colour are logged by the ExceptionHandler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.UserInterface.Main;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.Options
{
    /// <summary>
    /// The category tree of the current account: add categories and sub-categories, rename them and give
    /// them a colour. A new category can go into every account (setting addCategoryToAllAccounts).
    /// </summary>
    public class CategoryForm : MyMicroBalanceForm
    {
        private ExceptionHandler exceptionHandler;
        private Form1 main;
        private Datamodel.Datamodel datamodel;
        private Parameter objParameter;

        private TreeView treeCategories = new TreeView();
        private TextBox txtName = new TextBox();
        private Button btnAdd = new Button();
        private Button btnAddSub = new Button();
        private Button btnRename = new Button();
        private Button btnColor = new Button();
        private CheckBox chkAllAccounts = new CheckBox();
        private Button btnClose = new Button();

        /// <summary>
        /// The tree is filled with no selection; the form shows itself at the end of the
        /// constructor.
        /// </summary>
        public CategoryForm(Form1 main, Datamodel.Datamodel dm, Parameter param)
            : base(main.styleColors.backgroundColor[main.styleNumber])
        {
            exceptionHandler = ExceptionHandler.getInstance();
            this.main = main;
            this.datamodel = dm;
            this.objParameter = param;
            initializeComponent();
            setLanguageToControls();
            fillTree(null);
            Show();
        }

        private void initializeComponent()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(420, 330);
            treeCategories.SetBounds(12, 12, 250, 270);
            // Keeps the chosen parent highlighted while the user types a name and clicks a button,
            // which is the normal path for adding a sub-category.
            treeCategories.HideSelection = false;
            txtName.SetBounds(12, 292, 250, 21);
            btnAdd.SetBounds(272, 12, 136, 26);
            btnAddSub.SetBounds(272, 44, 136, 26);
            btnRename.SetBounds(272, 76, 136, 26);
            btnColor.SetBounds(272, 108, 136, 26);
            chkAllAccounts.SetBounds(272, 140, 136, 40);
            btnClose.SetBounds(272, 290, 136, 26);
            Controls.AddRange(new Control[] { treeCategories, txtName, btnAdd, btnAddSub, btnRename, btnColor, chkAllAccounts, btnClose });
            CancelButton = btnClose;
            // Checked is set before the handler is attached in the next line, so loading the
            // setting does not write it back.
            chkAllAccounts.Checked = objParameter.getParameterSettingByName(ParameterNames.addCategoryToAllAccounts).Value.Equals("true", StringComparison.OrdinalIgnoreCase);
            chkAllAccounts.CheckedChanged += (s, e) => objParameter.setParameter(ParameterNames.addCategoryToAllAccounts, chkAllAccounts.Checked ? "true" : "false", DateTime.UtcNow);
            btnClose.Click += (s, e) => Close();
            btnAdd.Click += (s, e) => addCategory(false);
            btnAddSub.Click += (s, e) => addCategory(true);
            btnRename.Click += btnRename_Click;
            btnColor.Click += btnColor_Click;
            Activated += (s, e) =>
            {
                // GetNodeCount(true) counts nodes on every level; only a count change triggers a
                // rebuild, so a rename made elsewhere, e.g. 6 nodes and 6 categories, leaves the
                // tree as it is.
                if (datamodel.CurrentAccount != null && treeCategories.GetNodeCount(true) != datamodel.CurrentAccount.getAllCategories().Count)
                {
                    fillTree(selectedCategory());
                }
            };
            // The name box is emptied when the selected node carries no Category.
            treeCategories.AfterSelect += (s, e) => txtName.Text = selectedCategory() == null ? "" : selectedCategory().Name;
        }

        private Category selectedCategory()
        {
            return treeCategories.SelectedNode == null ? null : treeCategories.SelectedNode.Tag as Category;
        }

        private void fillTree(Category select)
        {
            // Clearing drops the selection; addNodes restores it by matching Id, so a fresh
            // Category object for the same category still gets selected.
            treeCategories.Nodes.Clear();
            if (datamodel.CurrentAccount != null)
            {
                addNodes(treeCategories.Nodes, datamodel.CurrentAccount.CategoryList, select);
            }
            treeCategories.ExpandAll();
        }

        private void addNodes(TreeNodeCollection nodes, List<Category> categories, Category select)
        {
            foreach (Category category in categories)
            {
                TreeNode node = nodes.Add(category.Name);
                node.Tag = category;
                // A colour with alpha 0 is treated like no colour and keeps the tree's default
                // text colour.
                if (!category.Color.IsEmpty && category.Color.A > 0)
                {
                    node.ForeColor = category.Color;
                }
                if (select != null && category.Id == select.Id)
                {
                    treeCategories.SelectedNode = node;
                }
                // Recursion follows the sub-category nesting, so the tree has as many levels as
                // the categories do.
                addNodes(node.Nodes, category.SubCategoryList, select);
            }
        }

        /// <summary>
        /// Adds the typed name as a top category or below the selected one (in every account when chosen).
        /// </summary>
        private void addCategory(bool asSubCategory)
        {
            try
            {
                // The trimmed path divider is removed from the typed text, so a name cannot add
                // extra levels to the category path.
                string name = txtName.Text.Trim().Replace(Category.PathDivider.Trim(), "");
                Category parent = asSubCategory ? selectedCategory() : null;
                // A sub-category with no selected parent gets the same empty-text message as an
                // empty name.
                if (name.Length == 0 || datamodel.CurrentAccount == null || (asSubCategory && parent == null))
                {
                    MessageBoxes.emptyTextBox();
                    return;
                }
                // A sub-category's full name is the parent's ToString, the divider, then the new
                // name; duplicates are looked up only in the current account.
                string fullName = parent == null ? name : parent.ToString() + Category.PathDivider + name;
                if (datamodel.CurrentAccount.getCategoryByFullName(fullName) != null)
                {
                    MessageBoxes.importantImforation(Dictionary.getWord("categoryexists"));
                    return;
                }
                foreach (Account account in datamodel.AccountList)
                {
                    // The current account always gets the category, and the other accounts only
                    // while the check box is checked.
                    if (account == datamodel.CurrentAccount || chkAllAccounts.Checked)
                    {
                        account.addCategory(fullName, "");
                    }
                }
                // The new category is looked up again by full name so the rebuilt tree selects it.
                fillTree(datamodel.CurrentAccount.getCategoryByFullName(fullName));
                main.refreshAllCategories();
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when adding a category: " + ex.ToString());
            }
        }

        private void btnRename_Click(object sender, EventArgs e)
        {
            try
            {
                Category category = selectedCategory();
                string name = txtName.Text.Trim().Replace(Category.PathDivider.Trim(), "");
                // An unchanged name, compared with case, returns without saving.
                if (category == null || name.Length == 0 || name.Equals(category.Name))
                {
                    return;
                }
                category.Name = name;
                category.RenewFullName = true;
                // Only the current account's category is renamed; the same category in other
                // accounts keeps its old name.
                datamodel.CurrentAccount.addOrUpdateCategory(category, true);
                fillTree(category);
                main.refreshAllCategories();
                // The income and outcome lists show category names, so they are refreshed after a
                // rename.
                main.updateIncomeOutcomeListViews(true);
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when renaming a category: " + ex.ToString());
            }
        }

        private void btnColor_Click(object sender, EventArgs e)
        {
            try
            {
                Category category = selectedCategory();
                if (category == null)
                {
                    return;
                }
                using (ColorDialog dialog = new ColorDialog())
                {
                    // The dialog opens on the current colour; Cancel leaves the category
                    // unchanged, and the dialog is disposed either way.
                    dialog.Color = category.Color;
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        category.Color = dialog.Color;
                        datamodel.CurrentAccount.addOrUpdateCategory(category, true);
                        fillTree(category);
                        // A colour change refreshes the lists but not the main window's category
                        // list.
                        main.updateIncomeOutcomeListViews(true);
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionHandler.logException("An error occured when colouring a category: " + ex.ToString());
            }
        }

        public override void setLanguageToControls()
        {
            Text = Dictionary.getWord("categories");
            btnAdd.Text = Dictionary.getWord("new");
            btnAddSub.Text = Dictionary.getWord("newsubcategory");
            btnRename.Text = Dictionary.getWord("rename");
            btnColor.Text = Dictionary.getWord("color");
            chkAllAccounts.Text = Dictionary.getWord("addtoallaccounts");
            btnClose.Text = Dictionary.getWord("close");
        }
    }
}
