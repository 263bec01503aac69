// Stand-in for the DevExpress WinForms suite (XtraNavBar: navigation bar and groups; XtraTab: tab control and pages), written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraNavBar
{
    public class NavBarHitInfo
    {
        internal Point HitPoint { get; set; }
        public NavBarGroup Group { get; internal set; }
        public bool InGroupCaption { get; internal set; }
        internal bool InGroupClient { get; set; }
    }

    public enum NavBarDragDrop { None = 0, AllowDrag = 1, AllowDrop = 2, AllowOuterDrop = 4, Default = 8 }
    public enum NavBarGroupStyle { Default, LargeIconsText, SmallIconsText, LargeIconsList, SmallIconsList, ControlContainer }
    public enum NavBarImage { Default, Large, Small }
    public enum NavBarViewKind { Default, ExplorerBar, SideBar, NavigationPane }
    public enum NavBarScrollMode { Default, ScrollAlways, Smooth }
    public enum SkinExplorerBarViewScrollStyle { Default, ScrollBar, ScrollButtons }

    public class NavBarGroupEventArgs : EventArgs
    {
        public NavBarGroupEventArgs(NavBarGroup group) { Group = group; }
        public NavBarGroup Group { get; private set; }
    }
    public delegate void NavBarGroupEventHandler(object sender, NavBarGroupEventArgs e);

    public class NavBarAppearances : BaseAppearanceCollection
    {
        public AppearanceObject Background { get { return Get("Background"); } }
        public AppearanceObject Button { get { return Get("Button"); } }
        public AppearanceObject ButtonPressed { get { return Get("ButtonPressed"); } }
        public AppearanceObject GroupHeader { get { return Get("GroupHeader"); } }
        public AppearanceObject GroupHeaderActive { get { return Get("GroupHeaderActive"); } }
        public AppearanceObject GroupHeaderPressed { get { return Get("GroupHeaderPressed"); } }
        public AppearanceObject Item { get { return Get("Item"); } }
        public AppearanceObject ItemActive { get { return Get("ItemActive"); } }
        public AppearanceObject ItemDisabled { get { return Get("ItemDisabled"); } }
        public AppearanceObject ItemHotTracked { get { return Get("ItemHotTracked"); } }
        public AppearanceObject ItemPressed { get { return Get("ItemPressed"); } }
        public AppearanceObject NavigationPaneHeader { get { return Get("NavigationPaneHeader"); } }
        public AppearanceObject NavPaneContentButton { get { return Get("NavPaneContentButton"); } }
        public AppearanceObject NavPaneContentButtonHotTracked { get { return Get("NavPaneContentButtonHotTracked"); } }
        public AppearanceObject NavPaneContentButtonPressed { get { return Get("NavPaneContentButtonPressed"); } }
        public AppearanceObject NavPaneContentButtonReleased { get { return Get("NavPaneContentButtonReleased"); } }
    }

    public class NavPaneOptions
    {
        public int ExpandedWidth { get; set; }
        public bool ShowExpandButton { get; set; } = true;
        public bool ShowOverflowPanel { get; set; } = true;
        public bool ShowSplitter { get; set; } = true;
    }

    /// <summary>Holds the controls shown in a group.</summary>
    public class NavBarGroupControlContainer : Panel
    {
        public NavBarGroupControlContainer() { }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    /// <summary>Named component kept in a collection.</summary>
    public class ComponentCollectionItem : System.ComponentModel.Component
    {
        public string Name { get; set; } = "";
    }

    /// <summary>Common part of groups and items: caption, visibility, appearance.</summary>
    public class NavElement : ComponentCollectionItem
    {
        string caption = ""; bool visible = true;
        public string Caption { get { return caption; } set { caption = value ?? ""; OnChanged(); } }
        public bool Visible { get { return visible; } set { visible = value; OnChanged(); } }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public object Tag { get; set; }
        protected virtual void OnChanged() { }
    }

    public class NavBarItem : NavElement
    {
        public NavBarItem() { }
        public NavBarItem(string caption) { Caption = caption; }
    }

    public class NavBarItemCollection : CollectionBase
    {
        public NavBarItem this[int index] { get { return (NavBarItem)List[index]; } }
        public int Add(NavBarItem item) { return List.Add(item); }
        public void AddRange(NavBarItem[] items) { foreach (var i in items) Add(i); }
    }

    /// <summary>A group: a caption header and (control-container style) the controls of its container.</summary>
    public class NavBarGroup : NavElement
    {
        bool expanded; int clientHeight = 100;
        NavBarGroupControlContainer container;
        public NavBarGroup() { }
        public NavBarGroup(string caption) { Caption = caption; }
        public event EventHandler ItemChanged;
        internal NavBarControl NavBar { get; set; }
        public bool Expanded
        {
            get { return expanded; }
            set
            {
                if (expanded == value) return;
                expanded = value;
                Changed();
                if (NavBar != null) NavBar.RaiseExpanded(this);
            }
        }
        public int GroupClientHeight { get { return clientHeight; } set { clientHeight = value; Changed(); } }
        public NavBarGroupStyle GroupStyle { get; set; }
        public NavBarImage GroupCaptionUseImage { get; set; }
        public Image LargeImage { get; set; }
        internal Image SmallImage { get; set; }
        public AppearanceObject AppearanceBackground { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHotTracked { get; } = new AppearanceObject();
        public AppearanceObject AppearancePressed { get; } = new AppearanceObject();
        public NavBarGroupControlContainer ControlContainer
        {
            get { return container; }
            set
            {
                container = value;
                if (container != null && NavBar != null && !NavBar.Controls.Contains(container)) NavBar.Controls.Add(container);
                Changed();
            }
        }
        protected override void OnChanged() { Changed(); }
        void Changed()
        {
            if (ItemChanged != null) ItemChanged(this, EventArgs.Empty);
            if (NavBar != null) NavBar.LayoutGroups();
        }
    }

    public class NavBarGroupCollection : CollectionBase
    {
        readonly NavBarControl owner;
        internal NavBarGroupCollection(NavBarControl owner) { this.owner = owner; }
        public NavBarGroup this[int index] { get { return (NavBarGroup)List[index]; } }
        public NavBarGroup this[string name] { get { foreach (NavBarGroup g in List) if (g.Name == name) return g; return null; } }
        public NavBarGroup Add() { var g = new NavBarGroup(); Add(g); return g; }
        public int Add(NavBarGroup group) { return List.Contains(group) ? List.IndexOf(group) : List.Add(group); }
        public void AddRange(NavBarGroup[] groups) { foreach (var g in groups) Add(g); }
        public void Remove(NavBarGroup group) { List.Remove(group); }
        public int IndexOf(NavBarGroup group) { return List.IndexOf(group); }
        protected override void OnInsertComplete(int index, object value)
        {
            var g = (NavBarGroup)value;
            g.NavBar = owner;
            if (g.ControlContainer != null && !owner.Controls.Contains(g.ControlContainer)) owner.Controls.Add(g.ControlContainer);
            owner.LayoutGroups();
        }
        protected override void OnRemoveComplete(int index, object value)
        {
            var g = (NavBarGroup)value;
            if (g.ControlContainer != null) owner.Controls.Remove(g.ControlContainer);
            g.NavBar = null;
            owner.LayoutGroups();
        }
        protected override void OnClear() { foreach (NavBarGroup g in List) { if (g.ControlContainer != null) owner.Controls.Remove(g.ControlContainer); g.NavBar = null; } }
        protected override void OnClearComplete() { owner.LayoutGroups(); }
    }

    /// <summary>Stack of group headers. In NavigationPane style one group is active and its container fills the body;
    /// otherwise each group's container shows below its header while the group is expanded.</summary>
    public class NavBarControl : Control, ISupportInitialize
    {
        readonly NavBarGroupCollection groups;
        readonly Dictionary<NavBarGroup, Button> headers = new Dictionary<NavBarGroup, Button>();
        NavBarGroup activeGroup;
        int updateCount;
        const int HeaderHeight = 28;
        public NavBarControl()
        {
            groups = new NavBarGroupCollection(this);
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw, true);
        }
        public event NavBarGroupEventHandler ActiveGroupChanged;
        public event NavBarGroupEventHandler GroupExpanded;
        public event NavBarGroupEventHandler GroupCollapsed;
        public NavBarGroupCollection Groups { get { return groups; } }
        public NavBarItemCollection Items { get; } = new NavBarItemCollection();
        public NavBarAppearances Appearance { get; } = new NavBarAppearances();
        public NavPaneOptions OptionsNavPane { get; } = new NavPaneOptions();
        public NavBarViewKind PaintStyleKind { get; set; }
        public NavBarDragDrop DragDropFlags { get; set; }
        public BorderStyles BorderStyle { get; set; }
        public NavBarScrollMode ScrollMode { get; set; }
        public SkinExplorerBarViewScrollStyle SkinExplorerBarViewScrollStyle { get; set; }
        public int NavigationPaneMaxVisibleGroups { get; set; } = -1;
        public bool NavigationPaneOverflowPanelUseSmallImages { get; set; } = true;
        public bool ShowGroupHint { get; set; } = true;
        public bool ShowLinkHint { get; set; } = true;
        public string ContentButtonHint { get; set; }
        public NavBarGroup ActiveGroup
        {
            get { return activeGroup; }
            set
            {
                if (activeGroup == value) return;
                activeGroup = value;
                LayoutGroups();
                if (ActiveGroupChanged != null) ActiveGroupChanged(this, new NavBarGroupEventArgs(value));
            }
        }
        public void BeginInit() { updateCount++; }
        public void EndInit() { if (--updateCount <= 0) { updateCount = 0; LayoutGroups(); } }
        public void BeginUpdate() { updateCount++; }
        public void EndUpdate() { if (--updateCount <= 0) { updateCount = 0; LayoutGroups(); } }
        internal void RaiseExpanded(NavBarGroup g)
        {
            var h = g.Expanded ? GroupExpanded : GroupCollapsed;
            if (h != null) h(this, new NavBarGroupEventArgs(g));
        }

        public NavBarHitInfo CalcHitInfo(Point pt)
        {
            var info = new NavBarHitInfo { HitPoint = pt };
            foreach (var kv in headers)
                if (kv.Value.Visible && kv.Value.Bounds.Contains(pt)) { info.Group = kv.Key; info.InGroupCaption = true; return info; }
            foreach (NavBarGroup g in groups)
                if (g.ControlContainer != null && g.ControlContainer.Visible && g.ControlContainer.Bounds.Contains(pt)) { info.Group = g; info.InGroupClient = true; }
            return info;
        }

        protected override void OnResize(EventArgs e) { base.OnResize(e); LayoutGroups(); }

        /// <summary>Places headers and containers from the groups' state.</summary>
        internal void LayoutGroups()
        {
            if (updateCount > 0) return;
            foreach (var g in new List<NavBarGroup>(headers.Keys))
                if (groups.IndexOf(g) < 0) { Controls.Remove(headers[g]); headers[g].Dispose(); headers.Remove(g); }
            var visible = new List<NavBarGroup>();
            foreach (NavBarGroup g in groups) if (g.Visible) visible.Add(g);
            foreach (NavBarGroup g in groups)
            {
                Button h;
                if (!headers.TryGetValue(g, out h))
                {
                    h = new Button { FlatStyle = FlatStyle.Flat, TextAlign = ContentAlignment.MiddleLeft, TabStop = false };
                    var grp = g;
                    h.Click += (s, e) => HeaderClicked(grp);
                    h.MouseClick += (s, e) => OnMouseClick(new MouseEventArgs(e.Button, e.Clicks, e.X + h.Left, e.Y + h.Top, e.Delta));
                    headers[g] = h;
                    Controls.Add(h);
                }
                h.Text = g.Caption;
                h.Image = g.GroupCaptionUseImage == NavBarImage.Large ? g.LargeImage : g.SmallImage;
                h.ImageAlign = ContentAlignment.MiddleLeft; h.TextImageRelation = TextImageRelation.ImageBeforeText;
                h.Visible = g.Visible;
                var app = g == activeGroup && PaintStyleKind == NavBarViewKind.NavigationPane ? Appearance.GroupHeaderActive : Appearance.GroupHeader;
                if (g.Appearance.Options.UseFont && g.Appearance.IsFontSet) h.Font = g.Appearance.Font; else if (app.Options.UseFont && app.IsFontSet) h.Font = app.Font;
                if (g.Appearance.Options.UseForeColor) h.ForeColor = g.Appearance.ForeColor; else if (app.Options.UseForeColor) h.ForeColor = app.ForeColor;
                if (g.ControlContainer != null) g.ControlContainer.Visible = false;
            }
            if (PaintStyleKind == NavBarViewKind.NavigationPane)
            {
                if (activeGroup == null && visible.Count > 0) activeGroup = visible[0];
                int y = 0;
                if (activeGroup != null && headers.ContainsKey(activeGroup))
                {
                    headers[activeGroup].Bounds = new Rectangle(0, 0, Width, HeaderHeight);
                    y = HeaderHeight;
                }
                int bottom = Height;
                for (int i = visible.Count - 1; i >= 0; i--)
                {
                    if (visible[i] == activeGroup) continue;
                    bottom -= HeaderHeight;
                    headers[visible[i]].Bounds = new Rectangle(0, bottom, Width, HeaderHeight);
                }
                if (activeGroup != null && activeGroup.ControlContainer != null)
                {
                    activeGroup.ControlContainer.Bounds = new Rectangle(0, y, Width, Math.Max(0, bottom - y));
                    activeGroup.ControlContainer.Visible = true;
                }
            }
            else
            {
                AutoScrollLikeLayout(visible);
            }
        }
        void AutoScrollLikeLayout(List<NavBarGroup> visible)
        {
            int y = 0;
            foreach (var g in visible)
            {
                headers[g].Bounds = new Rectangle(0, y, Width, HeaderHeight);
                y += HeaderHeight;
                if (g.Expanded && g.ControlContainer != null)
                {
                    g.ControlContainer.Bounds = new Rectangle(0, y, Width, g.GroupClientHeight);
                    g.ControlContainer.Visible = true;
                    y += g.GroupClientHeight;
                }
            }
        }
        void HeaderClicked(NavBarGroup g)
        {
            if (PaintStyleKind == NavBarViewKind.NavigationPane) ActiveGroup = g;
            else g.Expanded = !g.Expanded;
        }
    }
}

namespace DevExpress.XtraTab
{
    public class TabPageChangedEventArgs : EventArgs
    {
        public TabPageChangedEventArgs(XtraTabPage prevPage, XtraTabPage page) { PrevPage = prevPage; Page = page; }
        public XtraTabPage PrevPage { get; private set; }
        public XtraTabPage Page { get; private set; }
    }
    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

    public class PageAppearance : BaseAppearanceCollection
    {
        public AppearanceObject Header { get { return Get("Header"); } }
        public AppearanceObject HeaderActive { get { return Get("HeaderActive"); } }
        public AppearanceObject HeaderDisabled { get { return Get("HeaderDisabled"); } }
        public AppearanceObject HeaderHotTracked { get { return Get("HeaderHotTracked"); } }
    }

    /// <summary>A tab page that can be hidden (PageVisible) or disabled (PageEnabled) while keeping its place.</summary>
    public class XtraTabPage : TabPage
    {
        bool pageVisible = true, pageEnabled = true;
        public XtraTabPage() { }
        public XtraTabPage(string text) : base(text) { }
        internal XtraTabControl Owner;
        public PageAppearance Appearance { get; } = new PageAppearance();
        public bool PageVisible { get { return pageVisible; } set { pageVisible = value; if (Owner != null) Owner.SyncPages(); } }
        public bool PageEnabled { get { return pageEnabled; } set { pageEnabled = value; Enabled = value; } }
    }

    public class XtraTabPageCollection : IEnumerable<XtraTabPage>
    {
        readonly XtraTabControl owner;
        readonly List<XtraTabPage> pages = new List<XtraTabPage>();
        internal XtraTabPageCollection(XtraTabControl owner) { this.owner = owner; }
        public int Count { get { return pages.Count; } }
        public XtraTabPage this[int index] { get { return pages[index]; } }
        public XtraTabPage Add(string text) { var p = new XtraTabPage(text); Add(p); return p; }
        public void Add(XtraTabPage page) { if (pages.Contains(page)) return; page.Owner = owner; pages.Add(page); owner.SyncPages(); }
        public void AddRange(XtraTabPage[] pages) { foreach (var p in pages) Add(p); }
        public void Insert(int index, XtraTabPage page) { page.Owner = owner; pages.Insert(index, page); owner.SyncPages(); }
        public void Remove(XtraTabPage page) { if (pages.Remove(page)) { page.Owner = null; owner.SyncPages(); } }
        public void Clear() { foreach (var p in pages) p.Owner = null; pages.Clear(); owner.SyncPages(); }
        public int IndexOf(XtraTabPage page) { return pages.IndexOf(page); }
        public bool Contains(XtraTabPage page) { return pages.Contains(page); }
        public IEnumerator<XtraTabPage> GetEnumerator() { return pages.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return pages.GetEnumerator(); }
    }

    /// <summary>Windows Forms tab control over a page list in which hidden pages keep their index; SelectedPageChanged
    /// reports the previous and the new page; disabled pages cannot be selected.</summary>
    public class XtraTabControl : TabControl, ISupportInitialize
    {
        readonly XtraTabPageCollection pages;
        XtraTabPage lastPage;
        bool syncing;
        readonly AppearanceObject appearance = new AppearanceObject();
        public XtraTabControl() { pages = new XtraTabPageCollection(this); appearance.Changed += (s, e) => appearance.ApplyTo(this); }
        public event TabPageChangedEventHandler SelectedPageChanged;
        /// <summary>Font and colors of the control and its pages (hides the Windows Forms tab style of the same name).</summary>
        public new AppearanceObject Appearance { get { return appearance; } }
        public new XtraTabPageCollection TabPages { get { return pages; } }
        public PageAppearance AppearancePage { get; } = new PageAppearance();
        public XtraTabPage SelectedTabPage
        {
            get { return SelectedTab as XtraTabPage; }
            set { if (value != null && value.PageVisible && base.TabPages.Contains(value)) SelectedTab = value; }
        }
        public void BeginInit() { }
        public void EndInit() { SyncPages(); }
        /// <summary>Shows the visible pages in their order.</summary>
        internal void SyncPages()
        {
            syncing = true;
            try
            {
                var sel = SelectedTab;
                var want = new List<TabPage>();
                foreach (var p in pages) if (p.PageVisible) want.Add(p);
                bool same = want.Count == base.TabPages.Count;
                for (int i = 0; same && i < want.Count; i++) same = base.TabPages[i] == want[i];
                if (!same)
                {
                    base.TabPages.Clear();
                    base.TabPages.AddRange(want.ToArray());
                    if (sel != null && want.Contains(sel)) SelectedTab = sel;
                }
            }
            finally { syncing = false; }
            RaiseIfChanged();
        }
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            var p = e.Control as XtraTabPage;
            if (!syncing && p != null && !pages.Contains(p)) { p.Owner = this; pages.Add(p); }
        }
        protected override void OnSelecting(TabControlCancelEventArgs e)
        {
            var p = e.TabPage as XtraTabPage;
            if (p != null && !p.PageEnabled && !syncing) { e.Cancel = true; return; }
            base.OnSelecting(e);
        }
        protected override void OnSelectedIndexChanged(EventArgs e) { base.OnSelectedIndexChanged(e); if (!syncing) RaiseIfChanged(); }
        void RaiseIfChanged()
        {
            var cur = SelectedTabPage;
            if (cur == lastPage) return;
            var prev = lastPage;
            lastPage = cur;
            if (SelectedPageChanged != null) SelectedPageChanged(this, new TabPageChangedEventArgs(prev, cur));
        }
    }
}
