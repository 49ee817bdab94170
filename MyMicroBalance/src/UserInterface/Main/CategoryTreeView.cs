using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MyMicroBalance.Datamodel;

namespace MyMicroBalance.UserInterface.Main
{
    /// <summary>
    /// Tree of the account's categories with check boxes, each with its colour; a "select all"
    /// node comes first, and checking a category checks its subcategories.
    /// </summary>
    public class CategoryTreeView : TreeView
    {
        /// <summary>
        /// Set while this code changes check states itself, so AfterCheck ignores those changes and
        /// a cascade does not set off further cascades.
        /// </summary>
        private bool updating;
        /// <summary>
        /// This view owns these bitmaps. Refilling disposes the old ones, and so does Dispose.
        /// </summary>
        private List<Bitmap> colorImages = new List<Bitmap>();

        public CategoryTreeView()
        {
            CheckBoxes = true;
            HideSelection = false;
            AfterCheck += checkedChanged;
        }

        /// <summary>
        /// Each node is yielded before its children, so the "select all" node at index 0 always
        /// comes first.
        /// </summary>
        private IEnumerable<TreeNode> allNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (TreeNode child in allNodes(node.Nodes))
                {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// Fills the tree with the categories and, below each, its subcategories. Categories shown
        /// before keep their check state, new ones are checked.
        /// </summary>
        public void fillCategories(List<Category> categories)
        {
            // Check states are remembered by node Name, which is the category Id, compared
            // ordinally. If two nodes share an Id, ToDictionary throws.
            Dictionary<string, bool> oldSelection = allNodes(Nodes).Where(node => node.Tag is Category)
                .ToDictionary(node => node.Name, node => node.Checked, StringComparer.Ordinal);
            // The old images are disposed only in finally, after the new list is attached, so the
            // tree never draws with disposed images.
            ImageList oldImages = ImageList;
            List<Bitmap> oldBitmaps = colorImages;
            colorImages = new List<Bitmap>();
            ImageList images = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };
            // Setting Checked on the new nodes must not trigger the cascade in checkedChanged.
            updating = true;
            BeginUpdate();
            try
            {
                Nodes.Clear();
                ImageList = images;
                // A null Tag marks this node as "select all" for checkedChanged and
                // CheckedCategories. Its Name "all" is never looked up, since oldSelection holds
                // only category nodes.
                TreeNode allNode = new TreeNode(SOLVARA.Languages.Dictionary.getWord("selectall")) { Name = "all", ImageIndex = -1, SelectedImageIndex = -1 };
                Nodes.Add(allNode);
                List<TreeNode> categoryNodes = new List<TreeNode>();
                addNodes(Nodes, categories, images, oldSelection, categoryNodes);
                // With no categories, All would give true, so the Count test keeps "select all"
                // unchecked on an empty tree.
                allNode.Checked = categoryNodes.Count > 0 && categoryNodes.All(node => node.Checked);
                ExpandAll();
            }
            finally
            {
                EndUpdate();
                updating = false;
                if (oldImages != null)
                {
                    oldImages.Dispose();
                }
                foreach (Bitmap bitmap in oldBitmaps)
                {
                    bitmap.Dispose();
                }
            }
        }

        private void addNodes(TreeNodeCollection nodes, List<Category> categories, ImageList images, Dictionary<string, bool> oldSelection, List<TreeNode> categoryNodes)
        {
            foreach (Category category in categories)
            {
                // Each category gets its own 16x16 bitmap in its colour. The node's index is Count
                // - 1, which points at the image just added.
                Bitmap image = new Bitmap(16, 16);
                using (Graphics g = Graphics.FromImage(image))
                {
                    g.Clear(category.Color);
                }
                colorImages.Add(image);
                images.Images.Add(image);
                bool state;
                // A category missing from oldSelection (new or first fill) is checked; a known one
                // keeps its old state.
                TreeNode node = new TreeNode(category.Name)
                {
                    Tag = category,
                    Name = category.Id,
                    Checked = !oldSelection.TryGetValue(category.Id, out state) || state,
                    ImageIndex = images.Images.Count - 1,
                    SelectedImageIndex = images.Images.Count - 1
                };
                nodes.Add(node);
                categoryNodes.Add(node);
                // categoryNodes collects every level, so "select all" takes subcategories into
                // account too.
                addNodes(node.Nodes, category.SubCategoryList, images, oldSelection, categoryNodes);
            }
        }

        /// <summary>
        /// The checked categories.
        /// </summary>
        public List<Category> CheckedCategories
        {
            // Every level is included in tree order, so a checked parent and its checked children
            // each appear.
            get { return allNodes(Nodes).Where(node => node.Checked && node.Tag is Category).Select(node => (Category)node.Tag).ToList(); }
        }

        private void checkedChanged(object sender, TreeViewEventArgs e)
        {
            if (updating)
            {
                return;
            }
            updating = true;
            try
            {
                // A node without a Tag is "select all" and passes its state to every node. Any
                // other node passes it only to its descendants. A parent keeps its own state when
                // a child changes.
                IEnumerable<TreeNode> children = e.Node.Tag == null ? allNodes(Nodes) : allNodes(e.Node.Nodes);
                foreach (TreeNode node in children)
                {
                    if (node != e.Node)
                    {
                        node.Checked = e.Node.Checked;
                    }
                }
                if (Nodes.Count > 0)
                {
                    // Only "select all" is recomputed after a change. With no category nodes, All
                    // is true, so it ends up checked here.
                    Nodes[0].Checked = allNodes(Nodes).Where(node => node.Tag is Category).All(node => node.Checked);
                }
            }
            finally
            {
                updating = false;
            }
        }

        /// <summary>
        /// Takes over the checked state of another category tree view.
        /// </summary>
        public void syncronizeCategoryTreeViewState(CategoryTreeView source)
        {
            // Matching by Id lets the source tree hold other Category instances than this one.
            HashSet<string> checkedIds = new HashSet<string>(source.CheckedCategories.Select(category => category.Id), StringComparer.Ordinal);
            updating = true;
            try
            {
                foreach (TreeNode node in allNodes(Nodes))
                {
                    // The "select all" node has no Category Tag, so it is cleared here and then
                    // takes the source's state below.
                    node.Checked = node.Tag is Category && checkedIds.Contains(node.Name);
                }
                if (Nodes.Count > 0)
                {
                    Nodes[0].Checked = source.Nodes.Count > 0 && source.Nodes[0].Checked;
                }
            }
            finally
            {
                updating = false;
            }
        }

        /// <summary>
        /// The ImageList is taken off the view before it is disposed. The bitmaps it was built from
        /// are disposed after the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && ImageList != null)
            {
                ImageList images = ImageList;
                ImageList = null;
                images.Dispose();
            }
            base.Dispose(disposing);
            if (disposing)
            {
                foreach (Bitmap bitmap in colorImages)
                {
                    bitmap.Dispose();
                }
                colorImages.Clear();
            }
        }
    }
}
