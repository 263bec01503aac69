// Stand-in for the DevExpress WinForms suite (XtraBars: bar items, bar manager, popup menus), written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }
    public enum BarButtonStyle { Default, Check, DropDown, CheckDropDown }
    public enum BarCanDockStyle { None = 0, Left = 1, Top = 2, Right = 4, Bottom = 8, Floating = 16, Standalone = 32, All = 63 }
    public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }
    public enum BarItemLinkAlignment { Default, Left, Right }
    public enum BarItemPaintStyle { Standard, Caption, CaptionInMenu, CaptionGlyph }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
        public BarItem Item { get; private set; }
        public BarItemLink Link { get; private set; }
    }
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class BarItemImageOptions
    {
        public event EventHandler Changed;
        Image image, largeImage; int imageIndex = -1, largeImageIndex = -1;
        public Image Image { get { return image; } set { image = value; OnChanged(); } }
        public Image LargeImage { get { return largeImage; } set { largeImage = value; OnChanged(); } }
        public int ImageIndex { get { return imageIndex; } set { imageIndex = value; OnChanged(); } }
        internal int LargeImageIndex { get { return largeImageIndex; } set { largeImageIndex = value; OnChanged(); } }
        public Padding ImagePadding { get; set; }
        void OnChanged() { if (Changed != null) Changed(this, EventArgs.Empty); }
    }

    /// <summary>A command. Links to it stand in ribbon groups, menus and bars; clicking any of them raises ItemClick
    /// on the item and then on its manager/ribbon.</summary>
    public class BarItem : Component
    {
        string caption = ""; bool enabled = true; BarItemVisibility visibility;
        readonly BarItemImageOptions imageOptions = new BarItemImageOptions();
        public BarItem() { imageOptions.Changed += (s, e) => OnChanged(); }
        public event ItemClickEventHandler ItemClick;
        internal event ItemClickEventHandler ItemPress;
        internal event EventHandler Changed;
        public string Caption { get { return caption; } set { caption = value ?? ""; OnChanged(); } }
        public string Name { get; set; } = "";
        public int Id { get; set; } = -1;
        public object Tag { get; set; }
        internal string Hint { get; set; } = "";
        public string Description { get; set; } = "";
        public bool Enabled { get { return enabled; } set { enabled = value; OnChanged(); } }
        public BarItemVisibility Visibility { get { return visibility; } set { visibility = value; OnChanged(); } }
        public BarItemImageOptions ImageOptions { get { return imageOptions; } }
        public Image Glyph { get { return imageOptions.Image; } set { imageOptions.Image = value; } }
        public int ImageIndex { get { return imageOptions.ImageIndex; } set { imageOptions.ImageIndex = value; } }
        public BarManager Manager { get; set; }
        public DevExpress.XtraBars.Ribbon.RibbonItemStyles RibbonStyle { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public BarItemAppearances ItemAppearance { get; } = new BarItemAppearances();
        public BarItemLinkAlignment Alignment { get; set; }
        public bool AllowRightClickInMenu { get; set; } = true;
        public bool CloseSubMenuOnClick { get; set; } = true;
        public BarItemPaintStyle PaintStyle { get; set; }
        internal DevExpress.XtraBars.Ribbon.RibbonControl Ribbon;
        internal bool IsVisible { get { return visibility == BarItemVisibility.Always || visibility == BarItemVisibility.OnlyInRuntime; } }
        protected void OnChanged() { if (Changed != null) Changed(this, EventArgs.Empty); }

        /// <summary>Does what a click on a link of the item does.</summary>
        public void PerformClick() { PerformClick(null); }
        public virtual void PerformClick(BarItemLink link)
        {
            if (!enabled) return;
            var e = new ItemClickEventArgs(this, link);
            if (ItemPress != null) ItemPress(this, e);
            OnClick(e);
            if (ItemClick != null) ItemClick(this, e);
            if (Manager != null) Manager.RaiseItemClick(e);
            if (Ribbon != null) Ribbon.RaiseItemClick(e);
        }
        protected virtual void OnClick(ItemClickEventArgs e) { }
        internal Image SmallImage(object images) { return imageOptions.Image ?? ImageCollection.GetImageListImage(images, imageOptions.ImageIndex); }
        internal Image BigImage(object images) { return imageOptions.LargeImage ?? ImageCollection.GetImageListImage(images, imageOptions.LargeImageIndex) ?? SmallImage(images); }
    }

    public class BarItemAppearances : BaseAppearanceCollection
    {
        public AppearanceObject Normal { get { return Get("Normal"); } }
        public AppearanceObject Disabled { get { return Get("Disabled"); } }
    }

    public class BarButtonItem : BarItem
    {
        bool down;
        public BarButtonItem() { }
        public BarButtonItem(BarManager manager, string caption) { Manager = manager; Caption = caption; if (manager != null) manager.Items.Add(this); }
        public BarButtonItem(BarManager manager, string caption, int imageIndex) : this(manager, caption) { ImageIndex = imageIndex; }
        internal event ItemClickEventHandler DownChanged;
        public BarButtonStyle ButtonStyle { get; set; }
        public int GroupIndex { get; set; }
        internal bool AllowAllUp { get; set; }
        internal bool ActAsDropDown { get; set; }
        public object DropDownControl { get; set; }
        public bool Down
        {
            get { return down; }
            set
            {
                if (down == value) return;
                down = value;
                OnChanged();
                if (DownChanged != null) DownChanged(this, new ItemClickEventArgs(this, null));
            }
        }
        protected override void OnClick(ItemClickEventArgs e)
        {
            if (ButtonStyle == BarButtonStyle.Check || ButtonStyle == BarButtonStyle.CheckDropDown)
                if (!down || AllowAllUp || GroupIndex == 0) Down = !down;
            var menu = DropDownControl as PopupMenu;
            if (menu != null && (ActAsDropDown || ButtonStyle == BarButtonStyle.DropDown)) menu.ShowPopup(Cursor.Position);
        }
    }

    public class BarCheckItem : BarItem
    {
        bool isChecked;
        public BarCheckItem() { }
        public BarCheckItem(BarManager manager, bool check) { Manager = manager; isChecked = check; if (manager != null) manager.Items.Add(this); }
        public event ItemClickEventHandler CheckedChanged;
        public bool Checked
        {
            get { return isChecked; }
            set { if (isChecked == value) return; isChecked = value; OnChanged(); if (CheckedChanged != null) CheckedChanged(this, new ItemClickEventArgs(this, null)); }
        }
        public int GroupIndex { get; set; }
        protected override void OnClick(ItemClickEventArgs e) { Checked = !isChecked; }
    }

    public class BarStaticItem : BarItem
    {
        public BarStaticItemSize AutoSize { get; set; }
        public int Width { get; set; }
    }
    public enum BarStaticItemSize { None, Content, Spring }

    /// <summary>Item whose links open a sub menu.</summary>
    public class BarSubItem : BarItem
    {
        readonly BarItemLinkCollection links = new BarItemLinkCollection();
        public BarSubItem() { }
        public BarSubItem(BarManager manager, string caption) { Manager = manager; Caption = caption; if (manager != null) manager.Items.Add(this); }
        public event EventHandler Popup;
        public BarItemLinkCollection ItemLinks { get { return links; } }
        public LinksInfo LinksPersistInfo { get { return links.PersistInfo; } }
        public BarItemLink AddItem(BarItem item) { return links.Add(item); }
        public MenuAppearance MenuAppearance { get; } = new MenuAppearance();
        internal void RaisePopup() { if (Popup != null) Popup(this, EventArgs.Empty); }
        protected override void OnClick(ItemClickEventArgs e) { RaisePopup(); }
    }

    public class BarToolbarsListItem : BarItem
    {
    }

    /// <summary>One appearance of an item inside a link collection.</summary>
    public class BarItemLink
    {
        internal BarItemLink(BarItem item) { Item = item; }
        public BarItem Item { get; private set; }
        internal bool BeginGroup { get; set; }
        public bool Visible { get; set; } = true;
        public string Caption { get { return Item.Caption; } set { Item.Caption = value; } }
        public object Data { get; set; }
        public bool Enabled { get { return Item.Enabled; } }
        public void Focus() { }
        public void PerformClick() { Item.PerformClick(this); }
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) { Item = item; }
        public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
        public BarItem Item { get; private set; }
        internal bool BeginGroup { get; set; }
    }

    /// <summary>Serialized link list: adding infos adds links to the owning collection.</summary>
    public class LinksInfo : CollectionBase
    {
        readonly BarItemLinkCollection owner;
        internal LinksInfo(BarItemLinkCollection owner) { this.owner = owner; }
        public LinkPersistInfo this[int index] { get { return (LinkPersistInfo)List[index]; } }
        public int Add(LinkPersistInfo info) { owner.Add(info.Item, info.BeginGroup); return List.Add(info); }
        public void AddRange(LinkPersistInfo[] infos) { foreach (var i in infos) Add(i); }
    }

    public class BarItemLinkCollection : CollectionBase
    {
        internal event EventHandler CollectionChanged;
        LinksInfo persistInfo;
        internal LinksInfo PersistInfo { get { return persistInfo ?? (persistInfo = new LinksInfo(this)); } }
        public BarItemLink this[int index] { get { return (BarItemLink)List[index]; } }
        public BarItemLink Add(BarItem item) { return Add(item, false); }
        public BarItemLink Add(BarItem item, bool beginGroup)
        {
            var link = new BarItemLink(item) { BeginGroup = beginGroup };
            List.Add(link);
            item.Changed -= ItemChanged; item.Changed += ItemChanged;
            return link;
        }
        public BarItemLink Add(BarItem item, bool beginGroup, string keyTip, string dropDownKeyTip, bool userDefine) { return Add(item, beginGroup); }
        public BarItemLink Add(BarItem item, string keyTip) { return Add(item, false); }
        public void AddRange(BarItem[] items) { foreach (var i in items) Add(i); }
        public void Remove(BarItem item) { for (int i = List.Count - 1; i >= 0; i--) if (this[i].Item == item) List.RemoveAt(i); }
        public void Remove(BarItemLink link) { List.Remove(link); }
        public bool Contains(BarItem item) { foreach (BarItemLink l in List) if (l.Item == item) return true; return false; }
        void ItemChanged(object sender, EventArgs e) { Changed(); }
        protected override void OnClearComplete() { Changed(); }
        protected override void OnInsertComplete(int index, object value) { Changed(); }
        protected override void OnRemoveComplete(int index, object value) { Changed(); }
        void Changed() { if (CollectionChanged != null) CollectionChanged(this, EventArgs.Empty); }
    }

    public class BarItems : CollectionBase
    {
        internal event EventHandler CollectionChanged;
        public BarItem this[int index] { get { return (BarItem)List[index]; } }
        public BarItem this[string name] { get { foreach (BarItem i in List) if (i.Name == name) return i; return null; } }
        public int Add(BarItem item) { if (List.Contains(item)) return List.IndexOf(item); return List.Add(item); }
        public void AddRange(BarItem[] items) { foreach (var i in items) if (i != null) Add(i); }
        public void Remove(BarItem item) { List.Remove(item); }
        public bool Contains(BarItem item) { return List.Contains(item); }
        protected override void OnInsertComplete(int index, object value) { if (CollectionChanged != null) CollectionChanged(this, EventArgs.Empty); }
    }

    public class BarOptions
    {
        public bool AllowQuickCustomization { get; set; } = true;
        public bool DrawDragBorder { get; set; } = true;
        public bool UseWholeRow { get; set; }
    }

    /// <summary>A tool bar; shown by its manager as a ToolStrip docked on the form.</summary>
    public class Bar
    {
        readonly BarItemLinkCollection links = new BarItemLinkCollection();
        public Bar() { }
        public Bar(BarManager manager) { Manager = manager; if (manager != null) manager.Bars.Add(this); }
        public Bar(BarManager manager, string name) : this(manager) { BarName = name; Text = name; }
        public BarManager Manager { get; internal set; }
        public string BarName { get; set; } = "";
        public string Text { get; set; } = "";
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public BarDockStyle DockStyle { get; set; } = BarDockStyle.Top;
        public BarCanDockStyle CanDockStyle { get; set; } = BarCanDockStyle.All;
        public bool Visible { get; set; } = true;
        public BarOptions OptionsBar { get; } = new BarOptions();
        public BarItemLinkCollection ItemLinks { get { return links; } }
        public LinksInfo LinksPersistInfo { get { return links.PersistInfo; } }
        public BarItemLink AddItem(BarItem item) { return links.Add(item); }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class Bars : CollectionBase
    {
        public Bar this[int index] { get { return (Bar)List[index]; } }
        public Bar this[string name] { get { foreach (Bar b in List) if (b.BarName == name) return b; return null; } }
        public int Add(Bar bar) { return List.Contains(bar) ? List.IndexOf(bar) : List.Add(bar); }
        public void AddRange(Bar[] bars) { foreach (var b in bars) Add(b); }
    }

    /// <summary>The area of a form where bars dock; it shows the bars docked on its side.</summary>
    [ToolboxItem(false)]
    public class BarDockControl : Control
    {
        readonly ToolStripPanel strips = new ToolStripPanel();
        public BarDockControl() { CausesValidation = false; strips.Dock = DockStyle.Fill; Controls.Add(strips); }
        public BarManager Manager { get; set; }
        internal void ShowBars(IEnumerable<Bar> bars, object images)
        {
            strips.Controls.Clear();
            int h = 0;
            foreach (var bar in bars)
            {
                if (!bar.Visible) continue;
                var ts = new ToolStrip { Text = bar.Text, GripStyle = ToolStripGripStyle.Hidden };
                PopupMenu.FillItems(ts.Items, bar.ItemLinks, images);
                strips.Join(ts);
                h += ts.Height;
            }
            if (Dock == DockStyle.Top || Dock == DockStyle.Bottom) Height = h;
        }
    }

    public class BarDockControls : CollectionBase
    {
        public BarDockControl this[int index] { get { return (BarDockControl)List[index]; } }
        public int Add(BarDockControl control) { return List.Add(control); }
    }

    /// <summary>Owns items, bars and the dock controls of one form; raises ItemClick for any of its items.</summary>
    public class BarManager : Component, ISupportInitialize, DevExpress.Utils.Menu.IDXMenuManager
    {
        readonly BarItems items = new BarItems();
        readonly Bars bars = new Bars();
        readonly BarDockControls dockControls = new BarDockControls();
        Control form;
        public BarManager() { }
        public BarManager(IContainer container) { if (container != null) container.Add(this); }
        public event ItemClickEventHandler ItemClick;
        internal event ItemClickEventHandler ItemPress;
        public BarItems Items { get { return items; } }
        public Bars Bars { get { return bars; } }
        public BarDockControls DockControls { get { return dockControls; } }
        public Control Form { get { return form; } set { form = value; } }
        public int MaxItemId { get; set; }
        public bool AllowCustomization { get; set; } = true;
        public bool AllowQuickCustomization { get; set; } = true;
        public bool AllowShowToolbarsPopup { get; set; } = true;
        public bool AllowMoveBarOnToolbar { get; set; } = true;
        public bool ShowFullMenusAfterDelay { get; set; } = true;
        public bool AllowItemAnimatedHighlighting { get; set; } = true;
        public bool AutoSaveInRegistry { get; set; }
        public bool CloseButtonAffectAllTabs { get; set; } = true;
        public bool DockingEnabled { get; set; } = true;
        public bool ShowScreenTipsInToolbars { get; set; } = true;
        public bool ShowShortcutInScreenTips { get; set; } = true;
        public bool UseAltKeyForMenu { get; set; } = true;
        public bool UseF10KeyForMenu { get; set; } = true;
        public object Images { get; set; }
        public Bar StatusBar { get; set; }
        internal void RaiseItemClick(ItemClickEventArgs e)
        {
            if (ItemPress != null) ItemPress(this, e);
            if (ItemClick != null) ItemClick(this, e);
        }
        public void BeginInit() { }
        /// <summary>Shows the bars in the dock controls of their side.</summary>
        public void EndInit()
        {
            foreach (BarItem i in items) i.Manager = this;
            foreach (BarDockControl dc in dockControls)
            {
                var side = dc.Dock == DockStyle.Top ? BarDockStyle.Top : dc.Dock == DockStyle.Bottom ? BarDockStyle.Bottom : dc.Dock == DockStyle.Left ? BarDockStyle.Left : dc.Dock == DockStyle.Right ? BarDockStyle.Right : BarDockStyle.None;
                var list = new List<Bar>();
                foreach (Bar b in bars) if (b.DockStyle == side) list.Add(b);
                dc.ShowBars(list, Images);
            }
        }
        public void BeginUpdate() { }
        public void EndUpdate() { }
    }

    public class BarAppearanceMenu : BaseAppearanceCollection
    {
        public AppearanceObject Normal { get { return Get("Normal"); } }
        public AppearanceObject Disabled { get { return Get("Disabled"); } }
    }

    public class MenuAppearance
    {
        public BarAppearanceMenu AppearanceMenu { get; } = new BarAppearanceMenu();
        public AppearanceObject MenuCaption { get; } = new AppearanceObject();
        public AppearanceObject SideStrip { get; } = new AppearanceObject();
        public AppearanceObject SideStripNonRecent { get; } = new AppearanceObject();
        public AppearanceObject MenuBar { get; } = new AppearanceObject();
    }

    /// <summary>Context menu built from item links when shown; choosing an entry clicks its item.</summary>
    public class PopupMenu : Component, ISupportInitialize
    {
        readonly BarItemLinkCollection links = new BarItemLinkCollection();
        ContextMenuStrip strip;
        public PopupMenu() { }
        public PopupMenu(IContainer container) { if (container != null) container.Add(this); }
        public PopupMenu(BarManager manager) { Manager = manager; }
        internal event CancelEventHandler BeforePopup;
        public event EventHandler Popup;
        public event EventHandler CloseUp;
        public string Name { get; set; } = "";
        public BarManager Manager { get; set; }
        public DevExpress.XtraBars.Ribbon.RibbonControl Ribbon { get; set; }
        public BarItemLinkCollection ItemLinks { get { return links; } }
        public LinksInfo LinksPersistInfo { get { return links.PersistInfo; } }
        public MenuAppearance MenuAppearance { get; } = new MenuAppearance();
        public bool AllowRibbonQATMenu { get; set; } = true;
        public string MenuCaption { get; set; } = "";
        public bool ShowCaption { get; set; }
        public bool Visible { get { return strip != null && strip.Visible; } }
        public BarItemLink AddItem(BarItem item) { return links.Add(item); }
        public void BeginInit() { }
        public void EndInit() { }
        public void ShowPopup(Point screenPoint) { ShowPopup(Manager, screenPoint); }
        public void ShowPopup(BarManager manager, Point screenPoint)
        {
            var e = new CancelEventArgs();
            if (BeforePopup != null) BeforePopup(this, e);
            if (e.Cancel) return;
            if (strip != null) strip.Dispose();
            strip = new ContextMenuStrip();
            strip.Closed += (s, a) => { if (CloseUp != null) CloseUp(this, EventArgs.Empty); };
            if (ShowCaption && MenuCaption.Length > 0) { strip.Items.Add(new ToolStripLabel(MenuCaption) { Font = MenuAppearance.MenuCaption.Font }); strip.Items.Add(new ToolStripSeparator()); }
            FillItems(strip.Items, links, manager != null ? manager.Images : null);
            var normal = MenuAppearance.AppearanceMenu.Normal;
            if (normal.Options.UseFont && normal.IsFontSet) strip.Font = normal.Font;
            if (Popup != null) Popup(this, EventArgs.Empty);
            strip.Show(screenPoint);
        }

        internal static void FillItems(ToolStripItemCollection target, BarItemLinkCollection links, object images)
        {
            foreach (BarItemLink link in links)
            {
                var item = link.Item;
                if (!link.Visible || !item.IsVisible) continue;
                if (link.BeginGroup && target.Count > 0) target.Add(new ToolStripSeparator());
                var sub = item as BarSubItem;
                if (sub != null)
                {
                    var dd = new ToolStripMenuItem(item.Caption, item.SmallImage(images)) { Enabled = item.Enabled };
                    dd.DropDownOpening += (s, e) => sub.RaisePopup();
                    FillItems(dd.DropDownItems, sub.ItemLinks, images);
                    target.Add(dd);
                    continue;
                }
                if (item is BarStaticItem) { target.Add(new ToolStripLabel(item.Caption, item.SmallImage(images))); continue; }
                var mi = new ToolStripMenuItem(item.Caption, item.SmallImage(images)) { Enabled = item.Enabled, ToolTipText = item.Hint };
                var check = item as BarCheckItem;
                if (check != null) mi.Checked = check.Checked;
                var button = item as BarButtonItem;
                if (button != null && button.ButtonStyle == BarButtonStyle.Check) mi.Checked = button.Down;
                var l = link;
                mi.Click += (s, e) => l.PerformClick();
                target.Add(mi);
            }
        }
        protected override void Dispose(bool disposing) { if (disposing && strip != null) strip.Dispose(); base.Dispose(disposing); }
    }
}
