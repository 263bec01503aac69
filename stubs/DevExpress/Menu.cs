// Stand-in for the DevExpress WinForms suite (Utils.Menu: menu manager interface, popup menus), written from this project's callers.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils.Menu
{
    /// <summary>Marks what can show the suite's context menus for an editor (ribbon, bar manager).</summary>
    public interface IDXMenuManager { }

    public class DXMenuItem
    {
        public DXMenuItem() { }
        public DXMenuItem(string caption) { Caption = caption; }
        public DXMenuItem(string caption, EventHandler click) { Caption = caption; if (click != null) Click += click; }
        public DXMenuItem(string caption, EventHandler click, Image image) : this(caption, click) { Image = image; }
        public string Caption { get; set; } = "";
        public Image Image { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        internal bool BeginGroup { get; set; }
        public object Tag { get; set; }
        public event EventHandler Click;
        internal void GenerateClickEvent() { if (Enabled && Click != null) Click(this, EventArgs.Empty); }
        internal virtual ToolStripItem ToToolStrip()
        {
            var mi = new ToolStripMenuItem(Caption, Image) { Enabled = Enabled };
            mi.Click += (s, e) => GenerateClickEvent();
            return mi;
        }
    }

    public class DXSubMenuItem : DXMenuItem
    {
        public DXSubMenuItem() { }
        public DXSubMenuItem(string caption) : base(caption) { }
        public DXMenuItemCollection Items { get; } = new DXMenuItemCollection();
        internal override ToolStripItem ToToolStrip()
        {
            var mi = new ToolStripMenuItem(Caption, Image) { Enabled = Enabled };
            Items.Fill(mi.DropDownItems);
            return mi;
        }
    }

    public class DXPopupMenu : DXSubMenuItem
    {
        public void Show(Control control, Point location)
        {
            var strip = new ContextMenuStrip();
            Items.Fill(strip.Items);
            strip.Show(control, location);
        }
    }

    public class DXMenuItemCollection : CollectionBase
    {
        public DXMenuItem this[int index] { get { return (DXMenuItem)List[index]; } }
        public int Add(DXMenuItem item) { return List.Add(item); }
        public void Insert(int index, DXMenuItem item) { List.Insert(index, item); }
        public void Remove(DXMenuItem item) { List.Remove(item); }
        internal void Fill(ToolStripItemCollection target)
        {
            foreach (DXMenuItem i in List)
            {
                if (!i.Visible) continue;
                if (i.BeginGroup && target.Count > 0) target.Add(new ToolStripSeparator());
                target.Add(i.ToToolStrip());
            }
        }
    }
}
