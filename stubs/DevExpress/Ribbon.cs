// Stand-in for the DevExpress WinForms suite (XtraBars.Ribbon: ribbon form, ribbon control, status bar, application menu), written from this project's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;

namespace DevExpress.XtraBars.Ribbon
{
    public enum RibbonControlStyle { Default, Office2007, Office2010, Office2013, Office2019, OfficeUniversal, TabletOffice, MacOffice }
    public enum RibbonQuickAccessToolbarLocation { Default, Above, Below, Hidden }
    public enum RibbonVisibility { Auto, Visible, Hidden }
    public enum ShowPageHeadersMode { Default, Show, Hide, ShowOnMultiplePages }
    [Flags] public enum RibbonItemStyles { Default = 0, Large = 1, SmallWithText = 2, SmallWithoutText = 4, All = 7 }

    public class RibbonImageOptions
    {
        public Image Image { get; set; }
        public Padding ImagePadding { get; set; }
    }

    public class RibbonQuickAccessToolbar
    {
        public bool ShowCustomizeItem { get; set; } = true;
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
    }

    public class RibbonPageCategoriesOptions
    {
        public bool ShowCaptions { get; set; } = true;
    }

    /// <summary>Ribbon band at the top of a form. Shows the application button (which opens its drop-down menu) and the
    /// links of its quick-access toolbar; raises ItemClick for any of its items.</summary>
    public class RibbonControl : Control, ISupportInitialize, DevExpress.Utils.Menu.IDXMenuManager
    {
        readonly BarItems items = new BarItems();
        readonly ToolStrip strip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.Fill, RenderMode = ToolStripRenderMode.System };
        readonly BarButtonItem expandCollapseItem = new BarButtonItem { Name = "ExpandCollapseItem", Visibility = BarItemVisibility.Never };
        readonly BarButtonItem searchEditItem = new BarButtonItem { Name = "SearchEditItem", Visibility = BarItemVisibility.Never };
        readonly RibbonQuickAccessToolbar toolbar = new RibbonQuickAccessToolbar();
        bool initializing;
        public RibbonControl()
        {
            Dock = DockStyle.Top;
            Height = 28;
            Controls.Add(strip);
            items.CollectionChanged += (s, e) => { foreach (BarItem i in items) i.Ribbon = this; };
            toolbar.ItemLinks.CollectionChanged += (s, e) => Rebuild();
        }
        public event ItemClickEventHandler ItemClick;
        internal event ItemClickEventHandler ItemPress;
        public BarItems Items { get { return items; } }
        public BarButtonItem ExpandCollapseItem { get { return expandCollapseItem; } }
        public BarButtonItem SearchEditItem { get { return searchEditItem; } }
        public RibbonImageOptions ApplicationButtonImageOptions { get; } = new RibbonImageOptions();
        public RibbonImageOptions EmptyAreaImageOptions { get; } = new RibbonImageOptions();
        public RibbonPageCategoriesOptions OptionsPageCategories { get; } = new RibbonPageCategoriesOptions();
        public RibbonQuickAccessToolbar Toolbar { get { return toolbar; } }
        public int MaxItemId { get; set; }
        public int OptionsMenuMinWidth { get; set; }
        public RibbonControlStyle RibbonStyle { get; set; }
        public RibbonStatusBar StatusBar { get; set; }
        public RibbonQuickAccessToolbarLocation ToolbarLocation { get; set; }
        public bool ShowToolbarCustomizeItem { get; set; } = true;
        public ShowPageHeadersMode ShowPageHeadersMode { get; set; }
        public bool ShowCategoryInCaption { get; set; } = true;
        public DefaultBoolean ShowExpandCollapseButton { get; set; }
        public DefaultBoolean ShowApplicationButton { get; set; }
        public object Images { get; set; }
        public string ApplicationButtonKeyTip { get; set; } = "";
        public Image ApplicationIcon { get; set; }
        public BarItemLinkCollection QuickToolbarItemLinks { get { return toolbar.ItemLinks; } }
        public DevExpress.XtraEditors.Repository.RepositoryItemCollection RepositoryItems { get; } = new DevExpress.XtraEditors.Repository.RepositoryItemCollection();
        public event RibbonCustomizationMenuEventHandler ShowCustomizationMenu;
        object appMenu;
        public object ApplicationButtonDropDownControl { get { return appMenu; } set { appMenu = value; Rebuild(); } }

        internal void RaiseItemClick(ItemClickEventArgs e)
        {
            if (ItemPress != null) ItemPress(this, e);
            if (ItemClick != null) ItemClick(this, e);
        }
        public void BeginInit() { initializing = true; }
        public void EndInit() { initializing = false; Rebuild(); }

        void Rebuild()
        {
            if (initializing) return;
            strip.Items.Clear();
            if (ShowApplicationButton != DefaultBoolean.False && appMenu != null)
            {
                var img = ApplicationButtonImageOptions.Image;
                var app = new ToolStripButton(img == null ? "\u2630" : "", img) { ImageScaling = ToolStripItemImageScaling.None };
                app.Click += (s, e) =>
                {
                    var menu = appMenu as PopupMenu;
                    if (menu != null) menu.ShowPopup(PointToScreen(new Point(0, Height)));
                };
                strip.Items.Add(app);
            }
            if (toolbar.ItemLinks.Count > 0 && ToolbarLocation != RibbonQuickAccessToolbarLocation.Hidden)
                foreach (BarItemLink link in toolbar.ItemLinks)
                {
                    if (!link.Visible || !link.Item.IsVisible) continue;
                    var l = link;
                    var b = new ToolStripButton(link.Item.Caption, link.Item.SmallImage(Images)) { Enabled = link.Item.Enabled };
                    b.Click += (s, e) => l.PerformClick();
                    strip.Items.Add(b);
                }
        }
    }

    /// <summary>Status bar of a ribbon form: shows its item links; clicking one clicks its item.</summary>
    public class RibbonStatusBar : StatusStrip
    {
        readonly BarItemLinkCollection itemLinks = new BarItemLinkCollection();
        public RibbonStatusBar()
        {
            Dock = DockStyle.Bottom;
            // a status bar keeps its height with no items (an empty StatusStrip is 0 high under Mono)
            AutoSize = false;
            Height = 22;
            itemLinks.CollectionChanged += (s, e) => Rebuild();
        }
        public RibbonControl Ribbon { get; set; }
        public BarItemLinkCollection ItemLinks { get { return itemLinks; } }
        void Rebuild()
        {
            Items.Clear();
            foreach (BarItemLink link in itemLinks)
            {
                if (!link.Visible || !link.Item.IsVisible) continue;
                if (link.BeginGroup && Items.Count > 0) Items.Add(new ToolStripSeparator());
                var item = link.Item;
                var images = Ribbon != null ? Ribbon.Images : null;
                if (item is BarStaticItem)
                {
                    var st = (BarStaticItem)item;
                    Items.Add(new ToolStripStatusLabel(item.Caption, item.SmallImage(images)) { Spring = st.AutoSize == BarStaticItemSize.Spring });
                }
                else
                {
                    var l = link;
                    var b = new ToolStripButton(item.Caption, item.SmallImage(images)) { Enabled = item.Enabled };
                    b.Click += (s, e) => l.PerformClick();
                    Items.Add(b);
                }
            }
        }
    }

    /// <summary>Drop-down menu of the ribbon's application button.</summary>
    public class ApplicationMenu : PopupMenu
    {
        public ApplicationMenu() { }
        public ApplicationMenu(IContainer container) : base(container) { }
    }

    /// <summary>Form hosting a ribbon and its status bar.</summary>
    public class RibbonForm : XtraForm
    {
        RibbonControl ribbon;
        RibbonVisibility ribbonVisibility;
        public RibbonForm() { }
        public RibbonControl Ribbon { get { return ribbon; } set { ribbon = value; ApplyVisibility(); } }
        public RibbonStatusBar StatusBar { get; set; }
        public RibbonVisibility RibbonVisibility { get { return ribbonVisibility; } set { ribbonVisibility = value; ApplyVisibility(); } }
        public DefaultBoolean AllowFormGlass { get; set; }
        void ApplyVisibility() { if (ribbon != null) ribbon.Visible = ribbonVisibility != RibbonVisibility.Hidden; }
    }

    public class RibbonCustomizationMenuEventArgs : EventArgs
    {
        public RibbonCustomizationMenuEventArgs(PopupMenu menu) { CustomizationMenu = menu; }
        public PopupMenu CustomizationMenu { get; private set; }
        public bool ShowCustomizationMenu { get; set; } = true;
    }
    public delegate void RibbonCustomizationMenuEventHandler(object sender, RibbonCustomizationMenuEventArgs e);
}

namespace DevExpress.XtraBars.Alerter
{

    public class AlertInfo
    {
        public AlertInfo(string caption, string text) { Caption = caption; Text = text; }
        public AlertInfo(string caption, string text, Image image) : this(caption, text) { Image = image; }
        public AlertInfo(string caption, string text, string hotTrackedText, Image image, object tag) : this(caption, text, image) { HotTrackedText = hotTrackedText; Tag = tag; }
        public string Caption { get; set; }
        public string Text { get; set; }
        internal string HotTrackedText { get; set; }
        public Image Image { get; set; }
        public object Tag { get; set; }
    }

    public class AlertButton
    {
        public AlertButton() { }
        public AlertButton(Image image) { Image = image; }
        public string Name { get; set; } = "";
        internal string Hint { get; set; } = "";
        public Image Image { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
    }

    public class AlertButtonCollection : System.Collections.CollectionBase
    {
        public AlertButton this[int index] { get { return (AlertButton)List[index]; } }
        public int Add(AlertButton button) { return List.Add(button); }
    }

    /// <summary>Small window near the screen corner with a caption, text, optional image and the control's buttons;
    /// it closes by itself after AutoFormDelay.</summary>
    public class AlertForm : Form
    {
        readonly Timer timer = new Timer();
        internal AlertForm(AlertControl owner, AlertInfo info)
        {
            Owner2 = owner; Info = info;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false; TopMost = true; StartPosition = FormStartPosition.Manual;
            Size = new Size(250, 90);
            Text = info.Caption ?? "";
            var body = new Label { Dock = DockStyle.Fill, Text = info.Text ?? "", Font = owner.AppearanceText.Font, Cursor = Cursors.Hand, Padding = new Padding(4) };
            if (owner.AppearanceText.Options.UseForeColor) body.ForeColor = owner.AppearanceText.ForeColor;
            if (info.Image != null) Controls.Add(new PictureBox { Image = info.Image, Dock = DockStyle.Left, Width = info.Image.Width + 8, SizeMode = PictureBoxSizeMode.CenterImage });
            body.Click += (s, e) => owner.RaiseAlertClick(this);
            Controls.Add(body);
            body.BringToFront();
            var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 26, FlowDirection = FlowDirection.RightToLeft };
            foreach (AlertButton ab in owner.Buttons)
            {
                if (!ab.Visible) continue;
                var b = new Button { Text = ab.Image == null ? (ab.Hint.Length > 0 ? ab.Hint : "...") : "", Image = ab.Image, Enabled = ab.Enabled, AutoSize = true, Tag = ab };
                b.Click += (s, e) => owner.RaiseButtonClick(this, (AlertButton)((Button)s).Tag);
                bar.Controls.Add(b);
            }
            if (bar.Controls.Count > 0) Controls.Add(bar);
            timer.Interval = Math.Max(1, owner.AutoFormDelay);
            timer.Tick += (s, e) => { timer.Stop(); Close(); };
        }
        internal AlertControl Owner2 { get; private set; }
        public AlertInfo Info { get; private set; }
        protected override void OnShown(EventArgs e) { base.OnShown(e); timer.Start(); }
        protected override void OnFormClosed(FormClosedEventArgs e) { timer.Stop(); base.OnFormClosed(e); Owner2.Forms.Remove(this); }
        protected override void Dispose(bool disposing) { if (disposing) timer.Dispose(); base.Dispose(disposing); }
    }

    public class AlertFormEventArgs : EventArgs
    {
        public AlertFormEventArgs(AlertForm form) { AlertForm = form; }
        public AlertForm AlertForm { get; private set; }
        public Point Location { get { return AlertForm.Location; } set { AlertForm.Location = value; } }
    }
    public delegate void AlertFormEventHandler(object sender, AlertFormEventArgs e);

    public class AlertClickEventArgs : EventArgs
    {
        public AlertClickEventArgs(AlertInfo info, AlertForm form) { Info = info; AlertForm = form; }
        public AlertInfo Info { get; private set; }
        public AlertForm AlertForm { get; private set; }
    }
    public delegate void AlertClickEventHandler(object sender, AlertClickEventArgs e);

    public class AlertButtonClickEventArgs : EventArgs
    {
        public AlertButtonClickEventArgs(AlertButton button, AlertInfo info, AlertForm form) { Button = button; Info = info; AlertForm = form; }
        public AlertButton Button { get; private set; }
        public AlertInfo Info { get; private set; }
        public AlertForm AlertForm { get; private set; }
    }
    public delegate void AlertButtonClickEventHandler(object sender, AlertButtonClickEventArgs e);

    /// <summary>Shows alert windows; raises BeforeFormShow before each, AlertClick/ButtonClick on the user's clicks.</summary>
    public class AlertControl : Component
    {
        internal readonly List<AlertForm> Forms = new List<AlertForm>();
        public AlertControl() { }
        public AlertControl(IContainer container) { if (container != null) container.Add(this); }
        public event AlertFormEventHandler BeforeFormShow;
        public event AlertClickEventHandler AlertClick;
        public event AlertButtonClickEventHandler ButtonClick;
        public AppearanceObject AppearanceCaption { get; } = new AppearanceObject();
        public AppearanceObject AppearanceText { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHotTrackedText { get; } = new AppearanceObject();
        public AlertButtonCollection Buttons { get; } = new AlertButtonCollection();
        public bool ShowCloseButton { get; set; } = true;
        public bool ShowPinButton { get; set; } = true;
        public bool ShowToolTips { get; set; } = true;
        internal int AutoFormDelay { get; set; } = 7000;

        public void Show(Form owner, string caption, string text) { Show(owner, new AlertInfo(caption, text)); }
        public void Show(Form owner, string caption, string text, Image image) { Show(owner, new AlertInfo(caption, text, image)); }
        public void Show(Form owner, string caption, string text, string hotTrackedText, Image image, object tag) { Show(owner, new AlertInfo(caption, text, hotTrackedText, image, tag)); }
        public void Show(Form owner, AlertInfo info)
        {
            var form = new AlertForm(this, info);
            var area = Screen.PrimaryScreen.WorkingArea;
            int offset = 0;
            foreach (var f in Forms) offset += f.Height + 4;
            if (BeforeFormShow != null) BeforeFormShow(this, new AlertFormEventArgs(form));
            form.Location = new Point(area.Right - form.Width - 4, area.Bottom - form.Height - 4 - offset);
            Forms.Add(form);
            form.Show(owner);
        }
        internal void RaiseAlertClick(AlertForm form) { if (AlertClick != null) AlertClick(this, new AlertClickEventArgs(form.Info, form)); }
        internal void RaiseButtonClick(AlertForm form, AlertButton button) { if (ButtonClick != null) ButtonClick(this, new AlertButtonClickEventArgs(button, form.Info, form)); }
    }
}
