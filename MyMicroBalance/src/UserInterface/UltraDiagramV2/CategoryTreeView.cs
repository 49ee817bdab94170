using MyMicroBalance.Function.Statistics;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SOLVARA.Languages;

namespace MyMicroBalance.UserInterface.UltraDiagramV2 {

	public sealed class CategoryTreeView : TreeView {

		private bool updating;
		private List<Bitmap> colorImages = new List<Bitmap>();
		/// <summary>
		/// Fires when the category selection changed.
		/// </summary>
		public event EventHandler SelectionChanged;

		#region Constructors

		public CategoryTreeView() {

			//initialize tree view
			CheckBoxes			= true;
			HideSelection		= false;

			//register event handler
			AfterCheck			+= checkedChanged;
		}

		#endregion

		#region Private functions

		/// <summary>
		/// Gets all nodes from a node collection recursively.
		/// </summary>
		private IEnumerable<TreeNode> allNodes(TreeNodeCollection nodes) {
			foreach(TreeNode node in nodes) {
				yield return node;
				foreach(TreeNode c in allNodes(node.Nodes)) yield return c; 
			}
		}

		#endregion

		#region Public functions

		/// <summary>
		/// Fills the category tree view with data.
		/// </summary>
		/// <param name="categories">Categories to fill with.</param>
		public void fillCategories(IEnumerable<YearStatisticsCategory> categories) {

			//get old states
			Dictionary<string, bool> oldSelection = allNodes(Nodes).Where(node => node.Tag is YearStatisticsCategory).ToDictionary(node => ((YearStatisticsCategory)node.Tag).Key, node => node.Checked, StringComparer.Ordinal);

			//keep old images to dispose them after the update
			var oldImages = ImageList;
			// The old list and image list stay alive until the new ones are assigned, because the
			// tree still draws from them; they are disposed only in the finally block.
			var oldBitmaps = colorImages;
			colorImages = new List<Bitmap>();
			var ii = new ImageList {
				ColorDepth = ColorDepth.Depth32Bit,
				ImageSize = new Size(16, 16)
			};

			// The flag keeps checkedChanged from cascading or raising SelectionChanged while nodes
			// are created with preset check states.
			updating = true; BeginUpdate();
			try {
				//clear old nodes
				Nodes.Clear();
				ImageList = ii;

				//global all node
				TreeNode allNode = new TreeNode(SOLVARA.Languages.Dictionary.getWord("selectall")) {
					Name			= "all",
					ImageIndex		= -1,
					SelectedImageIndex = -1,
				};
				Nodes.Add(allNode);

				//sort categories by depth and name
				Dictionary<string, TreeNode> all = new Dictionary<string, TreeNode>(StringComparer.Ordinal);
				// Ordering by ancestor count adds parents before children, so the parent lookup
				// below finds an existing node; a category whose parent is absent is placed at the
				// root.
				foreach (YearStatisticsCategory category in categories.OrderBy(category => category.AncestorKeys.Count).ThenBy(value => value.Name, StringComparer.CurrentCulture)) {

					//create color
					Bitmap img = new Bitmap(16, 16);
					colorImages.Add(img);
					using(Graphics g = Graphics.FromImage(img)) {
						g.Clear(category.Color);						
						// Each category gets its own image, so the node's index is the last image
						// added.
						ii.Images.Add(img);
					}

					//get parent
					string parentKey = category.AncestorKeys.Count > 1 ? category.AncestorKeys[category.AncestorKeys.Count - 2] : null;
					TreeNode parent;
					bool hasParent = parentKey != null && all.TryGetValue(parentKey, out parent);

					//build name
					string name = category.Name;
					// Children carry the parent's full name plus a four-character separator as
					// prefix; this strips it, e.g. parent "Food" (4 chars) and child "Food ->
					// Fruit" becomes "Fruit" by cutting 8 characters.
					if(hasParent) { name = name.Substring(((YearStatisticsCategory)all[parentKey].Tag).Name.Length + 4); } //get the prefix and remove

					//create new node
					TreeNode cn = new TreeNode(name) {
						Tag			= category,
						Name		= category.Key,
						Checked		= !oldSelection.TryGetValue(category.Key, out bool b) ? true : b, //use old state if available
						ImageIndex	= ii.Images.Count - 1,
						SelectedImageIndex = ii.Images.Count - 1,
					};

					//register node
					if(hasParent) { all[parentKey].Nodes.Add(cn); } else { Nodes.Add(cn); }
					all.Add(category.Key, cn);
				}

				//sync the "all node", if there are no nodes, its not checked, else it is checked when all categories are checked
				allNode.Checked = all.Count > 0 && all.Values.All(node => node.Checked);

				//expand all nodes
				ExpandAll();
			}
			finally { EndUpdate(); updating = false;
				//dispose old images
				if(oldImages != null) { oldImages.Dispose(); }
				foreach(Bitmap b in oldBitmaps) { b.Dispose(); }
			}
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets the checked categories.
		/// </summary>
		public List<YearStatisticsCategory> CheckedCategories { get { return allNodes(Nodes).Where(node => node.Checked && node.Tag is YearStatisticsCategory).Select(node => (YearStatisticsCategory)node.Tag).ToList(); } }

		#endregion

		#region Events

		private void checkedChanged(object sender, TreeViewEventArgs e) {
			// Setting Checked inside this handler raises AfterCheck again; the flag stops that
			// recursion.
			if(updating) { return; }
			updating = true;
			try {
				//apply to childs always
				IEnumerable<TreeNode> childs = e.Node.Tag == null ? allNodes(Nodes) : allNodes(e.Node.Nodes);
				foreach(TreeNode n in childs) {
					if(n != e.Node) { n.Checked = e.Node.Checked; }
				}

				//overall "all selected" state from nested categories
				if(Nodes.Count > 0) { Nodes[0].Checked = allNodes(Nodes).Where(node => node.Tag is YearStatisticsCategory).All(node => node.Checked); }
			} finally { updating = false; }

			//trigger event
			SelectionChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Takes over the checked state of another category tree view.
		/// </summary>
		public void syncronizeCategoryTreeViewState(CategoryTreeView source) {
			// Keys are read before the flag is set, and no SelectionChanged is raised for this
			// takeover.
			HashSet<string> sourceCheckedCategories = new HashSet<string>(source.CheckedCategories.Select(category => category.Key), StringComparer.Ordinal);
			updating = true;
			try {
				foreach(TreeNode node in allNodes(Nodes)) {
					// The "select all" node has no category Tag and is set first to false, then
					// corrected below from the source.
					node.Checked = node.Tag is YearStatisticsCategory && sourceCheckedCategories.Contains(((YearStatisticsCategory)node.Tag).Key);
				}

				if(Nodes.Count > 0) { Nodes[0].Checked = source.Nodes.Count > 0 && source.Nodes[0].Checked; }
			} finally { updating = false; }
		}

		#endregion

		protected override void Dispose(bool disposing) {
			// The image list is detached before disposal so the tree no longer references it while
			// the base control is torn down.
			if(disposing && ImageList != null) { ImageList il = ImageList; ImageList = null; il.Dispose(); }
			base.Dispose(disposing);
			if(disposing) {
				foreach(Bitmap b in colorImages) { b.Dispose(); } //free ressources
				colorImages.Clear();
			}
		}
	}

}
