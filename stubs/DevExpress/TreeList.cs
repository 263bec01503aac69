// Stand-in for the DevExpress WinForms suite (XtraTreeList: tree list, nodes, columns, operations, hit info, event args), written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using FormatConditionEnum = DevExpress.XtraGrid.FormatConditionEnum;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraTreeList.StyleFormatConditions;

namespace DevExpress.XtraTreeList
{
    public enum HitInfoType { None, Empty, Cell, Row, RowIndicator, StateImage, SelectImage, Button, Column, CheckBox }
    public enum DragNodesMode { None, Single, Multiple, Standard }

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(TreeListNode node) { Node = node; }
        public TreeListNode Node { get; private set; }
    }
    public delegate void NodeEventHandler(object sender, NodeEventArgs e);

    public class FocusedNodeChangedEventArgs : NodeEventArgs
    {
        public FocusedNodeChangedEventArgs(TreeListNode oldNode, TreeListNode node) : base(node) { OldNode = oldNode; }
        internal TreeListNode OldNode { get; private set; }
    }
    public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

    public class BeforeExpandEventArgs : NodeEventArgs
    {
        public BeforeExpandEventArgs(TreeListNode node) : base(node) { }
        internal bool CanExpand { get; set; } = true;
    }
    public delegate void BeforeExpandEventHandler(object sender, BeforeExpandEventArgs e);

    public class CheckNodeEventArgs : NodeEventArgs
    {
        public CheckNodeEventArgs(TreeListNode node, CheckState prevState, CheckState state) : base(node) { PrevState = prevState; State = state; }
        internal CheckState PrevState { get; private set; }
        public CheckState State { get; set; }
        internal bool CanCheck { get; set; } = true;
    }
    public delegate void CheckNodeEventHandler(object sender, CheckNodeEventArgs e);

    public class BeforeDragNodeEventArgs : NodeEventArgs
    {
        public BeforeDragNodeEventArgs(TreeListNode node) : base(node) { }
        public bool CanDrag { get; set; } = true;
    }
    public delegate void BeforeDragNodeEventHandler(object sender, BeforeDragNodeEventArgs e);

    public class AfterDragNodeEventArgs : NodeEventArgs
    {
        public AfterDragNodeEventArgs(TreeListNode node, TreeListNode oldParent, int oldIndex) : base(node) { OldParent = oldParent; OldIndex = oldIndex; }
        internal TreeListNode OldParent { get; private set; }
        internal int OldIndex { get; private set; }
    }
    public delegate void AfterDragNodeEventHandler(object sender, AfterDragNodeEventArgs e);

    public class DragObjectStartEventArgs : EventArgs
    {
        public DragObjectStartEventArgs(object dragObject) { DragObject = dragObject; }
        internal object DragObject { get; private set; }
        public bool Allow { get; set; } = true;
    }
    public delegate void DragObjectStartEventHandler(object sender, DragObjectStartEventArgs e);

    public class CustomDrawNodeCellEventArgs : EventArgs
    {
        public CustomDrawNodeCellEventArgs(GraphicsCache cache, Rectangle bounds, TreeListNode node, TreeListColumn column, AppearanceObject appearance, string text)
        {
            Cache = cache; Bounds = bounds; Node = node; Column = column; Appearance = appearance; CellText = text;
        }
        public GraphicsCache Cache { get; private set; }
        public Graphics Graphics { get { return Cache.Graphics; } }
        public Rectangle Bounds { get; private set; }
        public TreeListNode Node { get; private set; }
        public TreeListColumn Column { get; private set; }
        public AppearanceObject Appearance { get; private set; }
        internal string CellText { get; set; }
        public bool Handled { get; set; }
    }
    public delegate void CustomDrawNodeCellEventHandler(object sender, CustomDrawNodeCellEventArgs e);

    public class TreeListHitInfo
    {
        public TreeListNode Node { get; internal set; }
        public TreeListColumn Column { get; internal set; }
        public HitInfoType HitInfoType { get; internal set; }
        internal Point MousePoint { get; set; }
    }

    public class TreeListMultiSelection : IEnumerable<TreeListNode>
    {
        readonly TreeList owner;
        readonly List<TreeListNode> nodes = new List<TreeListNode>();
        internal TreeListMultiSelection(TreeList owner) { this.owner = owner; }
        public int Count { get { return nodes.Count; } }
        public TreeListNode this[int index] { get { return nodes[index]; } }
        public void Add(TreeListNode node)
        {
            if (node == null || nodes.Contains(node)) return;
            if (!owner.OptionsSelection.MultiSelect) nodes.Clear();
            nodes.Add(node);
            owner.OnSelectionChanged();
        }
        public void Remove(TreeListNode node) { if (nodes.Remove(node)) owner.OnSelectionChanged(); }
        public void Clear() { if (nodes.Count == 0) return; nodes.Clear(); owner.OnSelectionChanged(); }
        public bool Contains(TreeListNode node) { return nodes.Contains(node); }
        internal void SetOnly(TreeListNode node) { nodes.Clear(); if (node != null) nodes.Add(node); owner.OnSelectionChanged(); }
        public IEnumerator<TreeListNode> GetEnumerator() { return nodes.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return nodes.GetEnumerator(); }
    }

    public class TreeListNodesIterator
    {
        readonly TreeList owner;
        internal TreeListNodesIterator(TreeList owner) { this.owner = owner; }
        /// <summary>Visits every node depth-first, children after their parent when the operation wants them.</summary>
        public void DoOperation(TreeListOperation operation) { Visit(owner.Nodes, operation); }
        static bool Visit(TreeListNodes nodes, TreeListOperation op)
        {
            foreach (var n in nodes.ToArray())
            {
                if (!op.CanContinueIteration(n)) return false;
                op.Execute(n);
                if (op.NeedsVisitChildren(n) && !Visit(n.Nodes, op)) return false;
            }
            return true;
        }
    }

    public class TreeListAppearanceCollection : BaseAppearanceCollection
    {
        public AppearanceObject Row { get { return Get("Row"); } }
        public AppearanceObject FocusedRow { get { return Get("FocusedRow"); } }
        public AppearanceObject FocusedCell { get { return Get("FocusedCell"); } }
        public AppearanceObject HeaderPanel { get { return Get("HeaderPanel"); } }
        public AppearanceObject SelectedRow { get { return Get("SelectedRow"); } }
        public AppearanceObject Empty { get { return Get("Empty"); } }
    }

    public class TreeListOptionsView
    {
        public bool ShowIndicator { get; set; } = true;
        public bool ShowColumns { get; set; } = true;
        public bool ShowCheckBoxes { get; set; }
        internal bool ShowRoot { get; set; } = true;
        public bool ShowButtons { get; set; } = true;
        public bool AutoWidth { get; set; } = true;
    }
    public class TreeListOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool EnableFiltering { get; set; }
        public bool ReadOnly { get; set; }
    }
    public class TreeListOptionsSelection
    {
        public bool MultiSelect { get; set; }
    }
    public class TreeListOptionsCustomization
    {
        public bool AllowColumnMoving { get; set; } = true;
        public bool AllowColumnResizing { get; set; } = true;
        public bool AllowSort { get; set; } = true;
    }
    public class TreeListOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
        public bool ShowExpandCollapseItems { get; set; } = true;
    }
    public class TreeListOptionsDragAndDrop
    {
        public DragNodesMode DragNodesMode { get; set; }
    }

    /// <summary>Tree of nodes holding one value per column, shown by a Windows Forms TreeView (the text of the first visible
    /// column); focus, checks, expansion, drag of nodes and custom cell drawing are reported through the suite's events.</summary>
    public class TreeList : Control, ISupportInitialize
    {
        internal readonly TreeView View = new TreeView { Dock = DockStyle.Fill, HideSelection = false, FullRowSelect = true };
        readonly TreeListNodes nodes;
        readonly TreeListColumnCollection columns;
        readonly TreeListMultiSelection selection;
        TreeListNode focusedNode;
        int nextId;
        bool syncing, initializing;
        object stateImageList;

        public TreeList()
        {
            nodes = new TreeListNodes(this, null);
            columns = new TreeListColumnCollection(this);
            selection = new TreeListMultiSelection(this);
            NodesIterator = new TreeListNodesIterator(this);
            Controls.Add(View);
            View.AfterSelect += (s, e) => { if (!syncing) SetFocusedNode(TreeListNode.From(e.Node)); };
            View.BeforeExpand += (s, e) =>
            {
                var n = TreeListNode.From(e.Node);
                if (n == null || syncing) return;
                var a = new BeforeExpandEventArgs(n);
                if (BeforeExpand != null) BeforeExpand(this, a);
                e.Cancel = !a.CanExpand;
            };
            View.AfterExpand += (s, e) => { var n = TreeListNode.From(e.Node); if (n != null) n.expanded = true; };
            View.AfterCollapse += (s, e) => { var n = TreeListNode.From(e.Node); if (n != null) n.expanded = false; };
            View.BeforeCheck += (s, e) =>
            {
                var n = TreeListNode.From(e.Node);
                if (n == null || syncing) return;
                var prev = n.CheckState;
                var a = new CheckNodeEventArgs(n, prev, prev == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked);
                if (BeforeCheckNode != null) BeforeCheckNode(this, a);
                e.Cancel = !a.CanCheck;
            };
            View.AfterCheck += (s, e) =>
            {
                var n = TreeListNode.From(e.Node);
                if (n == null || syncing) return;
                var prev = n.checkState;
                n.checkState = e.Node.Checked ? CheckState.Checked : CheckState.Unchecked;
                if (AfterCheckNode != null) AfterCheckNode(this, new CheckNodeEventArgs(n, prev, n.checkState));
            };
            View.ItemDrag += View_ItemDrag;
            View.DragEnter += (s, e) => { OnDragEnter(e); if (e.Effect == DragDropEffects.None && e.Data.GetDataPresent(typeof(TreeListNode))) e.Effect = DragDropEffects.Move; };
            View.DragOver += (s, e) => { OnDragOver(e); if (e.Effect == DragDropEffects.None && e.Data.GetDataPresent(typeof(TreeListNode))) e.Effect = DragDropEffects.Move; };
            View.DragLeave += (s, e) => OnDragLeave(e);
            View.DragDrop += View_DragDrop;
            View.MouseDown += (s, e) => OnMouseDown(e);
            View.MouseUp += (s, e) => OnMouseUp(e);
            View.MouseMove += (s, e) => OnMouseMove(e);
            View.MouseClick += (s, e) => OnClick(e);
            View.MouseDoubleClick += (s, e) => OnDoubleClick(e);
            View.KeyDown += (s, e) => OnKeyDown(e);
            View.KeyUp += (s, e) => OnKeyUp(e);
            View.KeyPress += (s, e) => OnKeyPress(e);
            View.DrawNode += View_DrawNode;
            Size = new Size(200, 200);
        }

        public event FocusedNodeChangedEventHandler FocusedNodeChanged;
        public event BeforeExpandEventHandler BeforeExpand;
        public event CheckNodeEventHandler BeforeCheckNode;
        public event NodeEventHandler AfterCheckNode;
        public event BeforeDragNodeEventHandler BeforeDragNode;
        public event AfterDragNodeEventHandler AfterDragNode;
        public event DragObjectStartEventHandler DragObjectStart;
        public event EventHandler SelectionChanged;
        CustomDrawNodeCellEventHandler customDrawNodeCell;
        public event CustomDrawNodeCellEventHandler CustomDrawNodeCell
        {
            add { customDrawNodeCell += value; View.DrawMode = TreeViewDrawMode.OwnerDrawText; }
            remove { customDrawNodeCell -= value; if (customDrawNodeCell == null) View.DrawMode = TreeViewDrawMode.Normal; }
        }

        public TreeListNodes Nodes { get { return nodes; } }
        public TreeListColumnCollection Columns { get { return columns; } }
        public TreeListMultiSelection Selection { get { return selection; } }
        public TreeListNodesIterator NodesIterator { get; private set; }
        public TreeListAppearanceCollection Appearance { get; } = new TreeListAppearanceCollection();
        public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
        public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();
        public TreeListOptionsCustomization OptionsCustomization { get; } = new TreeListOptionsCustomization();
        public TreeListOptionsMenu OptionsMenu { get; } = new TreeListOptionsMenu();
        public TreeListOptionsDragAndDrop OptionsDragAndDrop { get; } = new TreeListOptionsDragAndDrop();
        public StyleFormatConditionCollection FormatConditions { get; } = new StyleFormatConditionCollection();
        public int RowHeight { get { return View.ItemHeight; } set { if (value > 0) View.ItemHeight = value; } }
        public int TreeLevelWidth { get { return View.Indent; } set { if (value > 0) View.Indent = value; } }
        public int FixedLineWidth { get; set; }
        public int HorzScrollStep { get; set; }
        public int MinWidth { get; set; }
        public object StateImageList
        {
            get { return stateImageList; }
            set
            {
                stateImageList = value;
                var il = value as ImageList;
                var ic = value as ImageCollection;
                if (ic != null) { il = new ImageList { ImageSize = ic.ImageSize, ColorDepth = ColorDepth.Depth32Bit }; foreach (Image img in ic.Images) il.Images.Add(img); }
                View.ImageList = il;
                RefreshAll();
            }
        }
        public override bool AllowDrop { get { return View.AllowDrop; } set { View.AllowDrop = value; base.AllowDrop = value; } }

        public void BeginInit() { initializing = true; }
        public void EndInit() { initializing = false; ApplyOptions(); RefreshAll(); }
        public void BeginUpdate() { View.BeginUpdate(); }
        public void EndUpdate() { View.EndUpdate(); }
        void ApplyOptions() { View.CheckBoxes = OptionsView.ShowCheckBoxes; View.ShowRootLines = OptionsView.ShowRoot; View.ShowPlusMinus = OptionsView.ShowButtons; if (OptionsDragAndDrop.DragNodesMode != DragNodesMode.None) View.AllowDrop = true; }

        internal int NextId() { return nextId++; }

        /// <summary>Adds a node under the parent (null or id -1: at the root). nodeData may be an array of column values.</summary>
        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode) { return AppendNode(nodeData, parentNode, null); }
        public TreeListNode AppendNode(object nodeData, int parentNodeId) { return AppendNode(nodeData, parentNodeId < 0 ? null : FindNodeByID(parentNodeId), null); }
        public TreeListNode AppendNode(object nodeData, int parentNodeId, object tag) { return AppendNode(nodeData, parentNodeId < 0 ? null : FindNodeByID(parentNodeId), tag); }
        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode, object tag)
        {
            ApplyOptions();
            var node = new TreeListNode(this, NextId()) { Tag = tag };
            var values = nodeData as object[];
            if (values != null) for (int i = 0; i < values.Length && i < columns.Count; i++) node.SetValueSilently(columns[i], values[i]);
            var drv = nodeData as System.Data.DataRow;
            if (drv != null) foreach (TreeListColumn c in columns) if (drv.Table.Columns.Contains(c.FieldName)) node.SetValueSilently(c, drv[c.FieldName]);
            (parentNode != null ? parentNode.Nodes : nodes).AddNode(node);
            return node;
        }
        public void DeleteNode(TreeListNode node)
        {
            if (node == null || node.owner == null) return;
            bool wasFocused = focusedNode != null && (focusedNode == node || focusedNode.IsDescendantOf(node));
            node.owner.RemoveNode(node);
            if (selection.Contains(node)) selection.Remove(node);
            if (wasFocused) SetFocusedNode(TreeListNode.From(View.SelectedNode));
        }
        public void ClearNodes()
        {
            nodes.ClearNodes();
            selection.Clear();
            if (focusedNode != null) SetFocusedNode(null);
        }
        /// <summary>Moves the node (with its children) under another parent (null: root).</summary>
        public bool MoveNode(TreeListNode sourceNode, TreeListNode destinationNode)
        {
            if (sourceNode == null || sourceNode == destinationNode || destinationNode != null && destinationNode.IsDescendantOf(sourceNode)) return false;
            sourceNode.owner.RemoveNode(sourceNode);
            (destinationNode != null ? destinationNode.Nodes : nodes).AddNode(sourceNode);
            return true;
        }
        public void SetNodeIndex(TreeListNode node, int index)
        {
            if (node == null || node.owner == null) return;
            var owner = node.owner;
            owner.RemoveNode(node);
            owner.InsertNode(Math.Max(0, Math.Min(index, owner.Count)), node);
        }
        internal int GetNodeIndex(TreeListNode node) { return node == null || node.owner == null ? -1 : node.owner.IndexOf(node); }
        internal TreeListNode FindNodeByID(int id) { return FindNode(n => n.Id == id); }
        public TreeListNode FindNode(Predicate<TreeListNode> match)
        {
            foreach (var n in AllNodes()) if (match(n)) return n;
            return null;
        }
        public TreeListNode[] FindNodes(Predicate<TreeListNode> match) { return AllNodes().Where(n => match(n)).ToArray(); }
        internal IEnumerable<TreeListNode> AllNodes() { return Walk(nodes); }
        static IEnumerable<TreeListNode> Walk(TreeListNodes list)
        {
            foreach (var n in list.ToArray()) { yield return n; foreach (var c in Walk(n.Nodes)) yield return c; }
        }
        public void ExpandAll() { View.ExpandAll(); }

        public TreeListNode FocusedNode { get { return focusedNode; } set { SetFocusedNode(value); } }
        void SetFocusedNode(TreeListNode node)
        {
            if (focusedNode == node) return;
            var old = focusedNode;
            focusedNode = node;
            syncing = true;
            try { View.SelectedNode = node != null ? node.View : null; } finally { syncing = false; }
            if (!OptionsSelection.MultiSelect || (Control.ModifierKeys & Keys.Control) == 0) selection.SetOnly(node);
            else if (node != null) selection.Add(node);
            if (FocusedNodeChanged != null) FocusedNodeChanged(this, new FocusedNodeChangedEventArgs(old, node));
        }
        internal void OnSelectionChanged()
        {
            foreach (var n in AllNodes()) n.RefreshView();
            if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
        }

        public TreeListHitInfo CalcHitInfo(Point pt)
        {
            var info = new TreeListHitInfo { MousePoint = pt, HitInfoType = HitInfoType.Empty };
            var h = View.HitTest(pt.X - View.Left, pt.Y - View.Top);
            info.Node = TreeListNode.From(h.Node);
            if (info.Node == null) return info;
            info.Column = columns.Count > 0 ? columns.FirstVisible() : null;
            switch (h.Location)
            {
                case TreeViewHitTestLocations.Label: info.HitInfoType = HitInfoType.Cell; break;
                case TreeViewHitTestLocations.Image: info.HitInfoType = HitInfoType.SelectImage; break;
                case TreeViewHitTestLocations.StateImage: info.HitInfoType = View.CheckBoxes ? HitInfoType.CheckBox : HitInfoType.StateImage; break;
                case TreeViewHitTestLocations.PlusMinus: info.HitInfoType = HitInfoType.Button; break;
                case TreeViewHitTestLocations.Indent: info.HitInfoType = HitInfoType.RowIndicator; break;
                default: info.HitInfoType = HitInfoType.Row; break;
            }
            return info;
        }

        /// <summary>Text of a node in the tree view: the first visible column's display text.</summary>
        internal string NodeText(TreeListNode n)
        {
            var c = columns.FirstVisible();
            return c != null ? n.GetDisplayText(c) : "";
        }
        internal void RefreshAll() { if (initializing) return; foreach (var n in AllNodes()) n.RefreshView(); }
        internal AppearanceObject NodeAppearance(TreeListNode n)
        {
            var app = new AppearanceObject();
            app.Assign(Appearance.Row);
            foreach (StyleFormatCondition fc in FormatConditions)
            {
                if (!fc.Enabled || fc.Column == null) continue;
                if (fc.Check(n.GetValue(fc.Column)))
                {
                    if (fc.Appearance.Options.UseBackColor) app.BackColor = fc.Appearance.BackColor;
                    if (fc.Appearance.Options.UseForeColor) app.ForeColor = fc.Appearance.ForeColor;
                    if (fc.Appearance.Options.UseFont && fc.Appearance.IsFontSet) app.Font = fc.Appearance.Font;
                }
            }
            if (selection.Contains(n) && OptionsSelection.MultiSelect && selection.Count > 1)
            {
                var sel = Appearance.SelectedRow;
                app.BackColor = sel.Options.UseBackColor ? sel.BackColor : SystemColors.Highlight;
                app.ForeColor = sel.Options.UseForeColor ? sel.ForeColor : SystemColors.HighlightText;
            }
            return app;
        }

        void View_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            var n = TreeListNode.From(e.Node);
            if (n == null || e.Bounds.IsEmpty) { e.DrawDefault = true; return; }
            var app = NodeAppearance(n);
            bool selected = (e.State & TreeNodeStates.Selected) != 0;
            if (selected)
            {
                var f = Appearance.FocusedRow;
                if (f.Options.UseBackColor) app.BackColor = f.BackColor; else if (!app.Options.UseBackColor) app.BackColor = SystemColors.Highlight;
                if (f.Options.UseForeColor) app.ForeColor = f.ForeColor; else if (!app.Options.UseForeColor) app.ForeColor = SystemColors.HighlightText;
            }
            var cache = new GraphicsCache(e.Graphics);
            var args = new CustomDrawNodeCellEventArgs(cache, e.Bounds, n, columns.FirstVisible(), app, e.Node.Text);
            if (customDrawNodeCell != null) customDrawNodeCell(this, args);
            if (args.Handled) return;
            var r = e.Bounds;
            if (!app.BackColor.IsEmpty) using (var b = new SolidBrush(app.BackColor)) e.Graphics.FillRectangle(b, r);
            TextRenderer.DrawText(e.Graphics, args.CellText, app.IsFontSet ? app.Font : (e.Node.NodeFont ?? View.Font), r, app.ForeColor.IsEmpty ? View.ForeColor : app.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }

        void View_ItemDrag(object sender, ItemDragEventArgs e)
        {
            var n = TreeListNode.From(e.Item as TreeNode);
            if (n == null) return;
            var so = new DragObjectStartEventArgs(n);
            if (DragObjectStart != null) DragObjectStart(this, so);
            if (!so.Allow) return;
            var be = new BeforeDragNodeEventArgs(n);
            if (BeforeDragNode != null) BeforeDragNode(this, be);
            if (!be.CanDrag) return;
            if (OptionsDragAndDrop.DragNodesMode == DragNodesMode.None && !AllowDrop) return;
            DoDragDrop(n, DragDropEffects.Move | DragDropEffects.Copy);
        }

        void View_DragDrop(object sender, DragEventArgs e)
        {
            OnDragDrop(e);
            var n = e.Data.GetData(typeof(TreeListNode)) as TreeListNode;
            if (n == null || n.TreeList != this || OptionsDragAndDrop.DragNodesMode == DragNodesMode.None) return;
            var target = CalcHitInfo(PointToClient(new Point(e.X, e.Y))).Node;
            var oldParent = n.ParentNode;
            int oldIndex = GetNodeIndex(n);
            if (target == n || target != null && target.IsDescendantOf(n)) return;
            if (MoveNode(n, target) && AfterDragNode != null) AfterDragNode(this, new AfterDragNodeEventArgs(n, oldParent, oldIndex));
        }

        internal bool IsSyncing { get { return syncing; } set { syncing = value; } }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    /// <summary>A node: one value per column, children, check state, tag.</summary>
    public class TreeListNode
    {
        internal readonly TreeNode View = new TreeNode();
        readonly Dictionary<TreeListColumn, object> values = new Dictionary<TreeListColumn, object>();
        readonly TreeListNodes nodes;
        internal TreeListNodes owner;
        internal CheckState checkState;
        internal bool expanded;
        int stateImageIndex = -1, imageIndex = -1;

        internal TreeListNode(TreeList tree, int id)
        {
            TreeList = tree; Id = id;
            nodes = new TreeListNodes(tree, this);
            View.Tag = this;
        }
        internal static TreeListNode From(TreeNode n) { return n != null ? n.Tag as TreeListNode : null; }

        public TreeList TreeList { get; private set; }
        public int Id { get; private set; }
        public object Tag { get; set; }
        public TreeListNodes Nodes { get { return nodes; } }
        public TreeListNode ParentNode { get { return owner != null ? owner.ParentNode : null; } }
        public int Level { get { int l = 0; for (var p = ParentNode; p != null; p = p.ParentNode) l++; return l; } }
        bool hasChildren;
        /// <summary>True also shows the expand button before any child is added (children loaded on BeforeExpand).</summary>
        public bool HasChildren
        {
            get { return hasChildren || nodes.Count > 0; }
            set { hasChildren = value; UpdatePlaceholder(); }
        }
        internal void UpdatePlaceholder()
        {
            bool want = hasChildren && nodes.Count == 0;
            TreeNode ph = null;
            foreach (TreeNode t in View.Nodes) if (t.Tag == null) ph = t;
            if (want && ph == null) View.Nodes.Add(new TreeNode());
            else if (!want && ph != null) ph.Remove();
        }
        public TreeListNode FirstNode { get { return nodes.FirstNode; } }
        public TreeListNode LastNode { get { return nodes.LastNode; } }
        public int Index { get { return owner != null ? owner.IndexOf(this) : -1; } }
        public bool Expanded { get { return expanded; } set { expanded = value; TreeList.IsSyncing = true; try { if (value) View.Expand(); else View.Collapse(); } finally { TreeList.IsSyncing = false; } } }
        public bool Selected { get { return TreeList.Selection.Contains(this); } set { if (value) TreeList.Selection.Add(this); else TreeList.Selection.Remove(this); } }
        public bool Visible { get; set; } = true;
        public CheckState CheckState
        {
            get { return checkState; }
            set { checkState = value; TreeList.IsSyncing = true; try { View.Checked = value == CheckState.Checked; } finally { TreeList.IsSyncing = false; } }
        }
        public bool Checked { get { return checkState == CheckState.Checked; } set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; } }
        public int StateImageIndex { get { return stateImageIndex; } set { stateImageIndex = value; RefreshView(); } }
        public int ImageIndex { get { return imageIndex; } set { imageIndex = value; RefreshView(); } }

        /// <summary>Value of a column given as TreeListColumn, column index, or field name/caption/name.</summary>
        public object GetValue(object columnId)
        {
            var c = TreeList.Columns.Resolve(columnId);
            object v;
            return c != null && values.TryGetValue(c, out v) ? v : null;
        }
        public void SetValue(object columnId, object value)
        {
            var c = TreeList.Columns.Resolve(columnId);
            if (c == null) return;
            values[c] = value;
            RefreshView();
        }
        internal void SetValueSilently(TreeListColumn c, object value) { values[c] = value; }
        public string GetDisplayText(object columnId)
        {
            var c = TreeList.Columns.Resolve(columnId);
            if (c == null) return "";
            var v = GetValue(c);
            if (c.ColumnEdit != null && !(c.ColumnEdit is BaseRepositoryItemCheckEdit)) return c.ColumnEdit.GetDisplayText(v);
            return c.Format.GetDisplayText(v);
        }
        public void Expand() { Expanded = true; }
        public void ExpandAll() { TreeList.IsSyncing = true; try { View.ExpandAll(); } finally { TreeList.IsSyncing = false; } foreach (var n in TreeList.FindNodes(x => x == this || x.IsDescendantOf(this))) n.expanded = true; }
        internal bool IsDescendantOf(TreeListNode node) { for (var p = ParentNode; p != null; p = p.ParentNode) if (p == node) return true; return false; }
        public bool HasAsParent(TreeListNode node) { return IsDescendantOf(node); }

        internal void RefreshView()
        {
            var text = TreeList.NodeText(this);
            if (View.Text != text) View.Text = text;
            int img = stateImageIndex >= 0 ? stateImageIndex : imageIndex;
            if (View.ImageIndex != img) { View.ImageIndex = img; View.SelectedImageIndex = img; }
            var app = TreeList.NodeAppearance(this);
            var back = app.Options.UseBackColor ? app.BackColor : Color.Empty;
            var fore = app.Options.UseForeColor ? app.ForeColor : Color.Empty;
            if (View.BackColor != back) View.BackColor = back;
            if (View.ForeColor != fore) View.ForeColor = fore;
        }
        public override string ToString() { return TreeList.NodeText(this); }
    }

    public class TreeListNodes : IEnumerable<TreeListNode>
    {
        readonly List<TreeListNode> list = new List<TreeListNode>();
        readonly TreeList tree;
        internal TreeListNodes(TreeList tree, TreeListNode parent) { this.tree = tree; ParentNode = parent; }
        public TreeListNode ParentNode { get; private set; }
        public TreeList TreeList { get { return tree; } }
        public int Count { get { return list.Count; } }
        public TreeListNode this[int index] { get { return list[index]; } }
        public TreeListNode FirstNode { get { return list.Count > 0 ? list[0] : null; } }
        public TreeListNode LastNode { get { return list.Count > 0 ? list[list.Count - 1] : null; } }
        public int IndexOf(TreeListNode node) { return list.IndexOf(node); }
        public TreeListNode[] ToArray() { return list.ToArray(); }
        TreeNodeCollection ViewNodes { get { return ParentNode != null ? ParentNode.View.Nodes : tree.View.Nodes; } }
        internal void AddNode(TreeListNode node) { InsertNode(list.Count, node); }
        internal void InsertNode(int index, TreeListNode node)
        {
            node.owner = this;
            list.Insert(index, node);
            if (ParentNode != null) ParentNode.UpdatePlaceholder();
            ViewNodes.Insert(Math.Min(index, ViewNodes.Count), node.View);
            node.RefreshView();
        }
        internal void RemoveNode(TreeListNode node)
        {
            if (!list.Remove(node)) return;
            node.View.Remove();
            node.owner = null;
        }
        internal void ClearNodes()
        {
            foreach (var n in list) n.owner = null;
            list.Clear();
            ViewNodes.Clear();
        }
        public void Remove(TreeListNode node) { tree.DeleteNode(node); }
        public void Clear() { if (ParentNode == null) tree.ClearNodes(); else foreach (var n in list.ToArray()) tree.DeleteNode(n); }
        public IEnumerator<TreeListNode> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }
}

namespace DevExpress.XtraTreeList.Nodes.Operations
{
    /// <summary>Action run on each node by TreeList.NodesIterator.</summary>
    public abstract class TreeListOperation
    {
        public abstract void Execute(TreeListNode node);
        public virtual bool NeedsVisitChildren(TreeListNode node) { return true; }
        public virtual bool CanContinueIteration(TreeListNode node) { return true; }
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListOptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool AllowFocus { get; set; } = true;
        public bool AllowMove { get; set; } = true;
        public bool AllowMoveToCustomizationForm { get; set; } = true;
        public bool AllowSize { get; set; } = true;
        public bool AllowSort { get; set; } = true;
        public bool FixedWidth { get; set; }
        public bool ShowCaption { get; set; } = true;
        public bool ReadOnly { get; set; }
    }

    public class TreeListColumn : Component
    {
        string caption = "", fieldName = ""; bool visible; int visibleIndex = -1;
        public TreeList TreeList { get; internal set; }
        public string Name { get; set; } = "";
        public string Caption { get { return caption; } set { caption = value ?? ""; Changed(); } }
        public string FieldName { get { return fieldName; } set { fieldName = value ?? ""; Changed(); } }
        public bool Visible { get { return visible; } set { visible = value; if (value && visibleIndex < 0) visibleIndex = 0; if (!value) visibleIndex = -1; Changed(); } }
        public int VisibleIndex { get { return visibleIndex; } set { visibleIndex = value; visible = value >= 0; Changed(); } }
        public int Width { get; set; } = 50;
        public int MinWidth { get; set; } = 20;
        public int AbsoluteIndex { get { return TreeList != null ? TreeList.Columns.IndexOf(this) : -1; } }
        public RepositoryItem ColumnEdit { get; set; }
        public FormatInfo Format { get; } = new FormatInfo();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();
        public UnboundColumnType UnboundType { get; set; }
        void Changed() { if (TreeList != null) TreeList.RefreshAll(); }
    }

    public class TreeListColumnCollection : CollectionBase
    {
        readonly TreeList tree;
        internal TreeListColumnCollection(TreeList tree) { this.tree = tree; }
        public TreeListColumn this[int index] { get { return (TreeListColumn)List[index]; } }
        public TreeListColumn this[string fieldName] { get { return ColumnByFieldName(fieldName); } }
        public TreeListColumn Add() { var c = new TreeListColumn(); Add(c); return c; }
        public void Add(TreeListColumn column) { if (!List.Contains(column)) List.Add(column); }
        public void AddRange(TreeListColumn[] columns) { foreach (var c in columns) Add(c); }
        internal TreeListColumn AddField(string fieldName) { var c = Add(); c.FieldName = fieldName; return c; }
        public int IndexOf(TreeListColumn column) { return List.IndexOf(column); }
        internal TreeListColumn ColumnByFieldName(string fieldName)
        {
            foreach (TreeListColumn c in List) if (c.FieldName == fieldName) return c;
            return null;
        }
        /// <summary>Column from a TreeListColumn, an index, or a field name (then caption, then name).</summary>
        internal TreeListColumn Resolve(object id)
        {
            var c = id as TreeListColumn;
            if (c != null) return c;
            if (id is int) { int i = (int)id; return i >= 0 && i < Count ? this[i] : null; }
            var s = id as string;
            if (s == null) return null;
            foreach (TreeListColumn x in List) if (x.FieldName == s) return x;
            foreach (TreeListColumn x in List) if (x.Caption == s) return x;
            foreach (TreeListColumn x in List) if (x.Name == s) return x;
            return null;
        }
        internal TreeListColumn FirstVisible()
        {
            TreeListColumn best = null;
            foreach (TreeListColumn c in List) if (c.Visible && (best == null || c.VisibleIndex < best.VisibleIndex)) best = c;
            return best ?? (Count > 0 ? this[0] : null);
        }
        protected override void OnInsertComplete(int index, object value) { ((TreeListColumn)value).TreeList = tree; tree.RefreshAll(); }
        protected override void OnRemoveComplete(int index, object value) { ((TreeListColumn)value).TreeList = null; tree.RefreshAll(); }
    }
}

namespace DevExpress.XtraTreeList.StyleFormatConditions
{
    /// <summary>Node appearance applied when a column's value meets a condition.</summary>
    public class StyleFormatCondition
    {
        public StyleFormatCondition() { }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public TreeListColumn Column { get; set; }
        public FormatConditionEnum Condition { get; set; }
        public object Value1 { get; set; }
        public object Value2 { get; set; }
        public bool ApplyToRow { get; set; }
        public bool Enabled { get; set; } = true;
        internal bool Check(object value)
        {
            var g = new DevExpress.XtraGrid.StyleFormatCondition { Condition = Condition, Value1 = Value1, Value2 = Value2 };
            return g.Check(value);
        }
    }

    public class StyleFormatConditionCollection : CollectionBase
    {
        public StyleFormatCondition this[int index] { get { return (StyleFormatCondition)List[index]; } }
        public int Add(StyleFormatCondition condition) { return List.Add(condition); }
        public void AddRange(StyleFormatCondition[] conditions) { foreach (var c in conditions) Add(c); }
    }
}
