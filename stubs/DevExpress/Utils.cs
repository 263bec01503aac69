// Stand-in for the DevExpress WinForms suite (DevExpress.Utils: appearances, formats, image collections, mouse args, drawing helpers, behaviors), written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
    public enum HorzAlignment { Default, Near, Center, Far }
    public enum VertAlignment { Default, Top, Center, Bottom }
    public enum WordWrap { Default, Wrap, NoWrap }
    public enum Trimming { Default, None, Character, Word, EllipsisCharacter, EllipsisWord, EllipsisPath }
    public enum HKeyPrefix { Default, None, Show, Hide }
    public enum FormatType { None, Numeric, DateTime, Custom }
    public enum EditorShowMode { Default, MouseDown, MouseUp, Click, MouseDownFocused }
    public enum GroupElementLocation { Default, BeforeText, AfterText }

    /// <summary>How a text is laid out inside its bounds; turned into a StringFormat when drawn.</summary>
    public class TextOptions
    {
        public static readonly TextOptions DefaultOptionsCenteredWithEllipsis = new TextOptions { HAlignment = HorzAlignment.Center, VAlignment = VertAlignment.Center, Trimming = Trimming.EllipsisCharacter };
        public event EventHandler Changed;
        HorzAlignment hAlignment; VertAlignment vAlignment; WordWrap wordWrap; Trimming trimming; HKeyPrefix hotkeyPrefix;
        public HorzAlignment HAlignment { get { return hAlignment; } set { hAlignment = value; OnChanged(); } }
        public VertAlignment VAlignment { get { return vAlignment; } set { vAlignment = value; OnChanged(); } }
        public WordWrap WordWrap { get { return wordWrap; } set { wordWrap = value; OnChanged(); } }
        internal Trimming Trimming { get { return trimming; } set { trimming = value; OnChanged(); } }
        public HKeyPrefix HotkeyPrefix { get { return hotkeyPrefix; } set { hotkeyPrefix = value; OnChanged(); } }
        void OnChanged() { if (Changed != null) Changed(this, EventArgs.Empty); }
        public void Assign(TextOptions source)
        {
            if (source == null) return;
            hAlignment = source.hAlignment; vAlignment = source.vAlignment; wordWrap = source.wordWrap; trimming = source.trimming; hotkeyPrefix = source.hotkeyPrefix;
            OnChanged();
        }
        /// <summary>String format from these options; Default settings are taken from the given options.</summary>
        public StringFormat GetStringFormat(TextOptions defaultOptions)
        {
            var o = new TextOptions();
            o.Assign(this);
            if (defaultOptions != null)
            {
                if (o.hAlignment == HorzAlignment.Default) o.hAlignment = defaultOptions.hAlignment;
                if (o.vAlignment == VertAlignment.Default) o.vAlignment = defaultOptions.vAlignment;
                if (o.wordWrap == WordWrap.Default) o.wordWrap = defaultOptions.wordWrap;
                if (o.trimming == Trimming.Default) o.trimming = defaultOptions.trimming;
            }
            return o.GetStringFormat();
        }
        public StringFormat GetStringFormat()
        {
            var sf = new StringFormat();
            sf.Alignment = hAlignment == HorzAlignment.Center ? StringAlignment.Center : hAlignment == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
            sf.LineAlignment = vAlignment == VertAlignment.Top ? StringAlignment.Near : vAlignment == VertAlignment.Bottom ? StringAlignment.Far : StringAlignment.Center;
            if (wordWrap != WordWrap.Wrap) sf.FormatFlags |= StringFormatFlags.NoWrap;
            sf.Trimming = trimming == Trimming.None ? StringTrimming.None : trimming == Trimming.Word ? StringTrimming.Word : trimming == Trimming.EllipsisWord ? StringTrimming.EllipsisWord : StringTrimming.EllipsisCharacter;
            return sf;
        }
        internal ContentAlignment ToContentAlignment()
        {
            int row = vAlignment == VertAlignment.Top ? 0 : vAlignment == VertAlignment.Bottom ? 2 : 1;
            int col = hAlignment == HorzAlignment.Center ? 1 : hAlignment == HorzAlignment.Far ? 2 : 0;
            return (ContentAlignment)(1 << (row * 4 + col));
        }
    }

    /// <summary>Which settings of an AppearanceObject are in force.</summary>
    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseBackColor { get; set; }
        public bool UseBorderColor { get; set; }
        public bool UseTextOptions { get; set; }
        internal bool UseImage { get; set; }
        public void Assign(AppearanceOptions source)
        {
            if (source == null) return;
            UseFont = source.UseFont; UseForeColor = source.UseForeColor; UseBackColor = source.UseBackColor;
            UseBorderColor = source.UseBorderColor; UseTextOptions = source.UseTextOptions; UseImage = source.UseImage;
        }
    }

    /// <summary>Colors, font and text layout of one visual element. Changed is raised on every change,
    /// so the owning control can apply it.</summary>
    public class AppearanceObject : ICloneable
    {
        static Font defaultFont;
        internal static Font DefaultFont { get { return defaultFont ?? (defaultFont = Control.DefaultFont); } set { defaultFont = value; } }

        Color backColor = Color.Empty, backColor2 = Color.Empty, foreColor = Color.Empty, borderColor = Color.Empty;
        Font font; Image image; LinearGradientMode gradientMode;
        readonly TextOptions textOptions = new TextOptions();
        readonly AppearanceOptions options = new AppearanceOptions();
        public event EventHandler Changed;

        public AppearanceObject() { textOptions.Changed += (s, e) => { options.UseTextOptions = true; OnChanged(); }; }
        public AppearanceObject(AppearanceObject parent) : this() { Assign(parent); }

        public string Name { get; set; }
        public AppearanceOptions Options { get { return options; } }
        public TextOptions TextOptions { get { return textOptions; } }
        public Color BackColor { get { return backColor; } set { backColor = value; options.UseBackColor = !value.IsEmpty; OnChanged(); } }
        public Color ForeColor { get { return foreColor; } set { foreColor = value; options.UseForeColor = !value.IsEmpty; OnChanged(); } }
        public Color BorderColor { get { return borderColor; } set { borderColor = value; options.UseBorderColor = !value.IsEmpty; OnChanged(); } }
        public Font Font { get { return font ?? DefaultFont; } set { font = value; options.UseFont = value != null; OnChanged(); } }
        public Image Image { get { return image; } set { image = value; options.UseImage = value != null; OnChanged(); } }
        public FontStyle FontStyleDelta { get; set; }

        internal bool IsFontSet { get { return font != null; } }

        protected virtual void OnChanged() { if (Changed != null) Changed(this, EventArgs.Empty); }

        public virtual void Assign(AppearanceObject source)
        {
            if (source == null) return;
            backColor = source.backColor; backColor2 = source.backColor2; foreColor = source.foreColor; borderColor = source.borderColor;
            font = source.font; image = source.image; gradientMode = source.gradientMode;
            options.Assign(source.options);
            textOptions.Assign(source.textOptions);
            OnChanged();
        }
        public void Reset()
        {
            backColor = backColor2 = foreColor = borderColor = Color.Empty; font = null; image = null;
            options.Assign(new AppearanceOptions());
            OnChanged();
        }
        public object Clone() { return new AppearanceObject(this); }
        internal Color GetForeColor() { return foreColor.IsEmpty ? SystemColors.ControlText : foreColor; }
        public StringFormat GetStringFormat() { return textOptions.GetStringFormat(); }
        internal Brush GetBackBrush(object cache, Rectangle bounds)
        {
            if (!backColor2.IsEmpty && bounds.Width > 0 && bounds.Height > 0) return new LinearGradientBrush(bounds, backColor, backColor2, gradientMode);
            return new SolidBrush(backColor.IsEmpty ? SystemColors.Window : backColor);
        }

        /// <summary>Copies the settings that are in force onto a Windows Forms control.</summary>
        internal void ApplyTo(Control control)
        {
            if (control == null) return;
            if (options.UseFont && font != null) control.Font = font;
            if (options.UseForeColor && !foreColor.IsEmpty) control.ForeColor = foreColor;
            if (options.UseBackColor && !backColor.IsEmpty)
            {
                try { control.BackColor = backColor; } catch (ArgumentException) { }
            }
        }

        public void FillRectangle(Drawing.GraphicsCache cache, Rectangle bounds)
        {
            using (var b = GetBackBrush(cache, bounds)) cache.Graphics.FillRectangle(b, bounds);
        }
        public void DrawString(Drawing.GraphicsCache cache, string text, Rectangle bounds)
        {
            using (var b = new SolidBrush(GetForeColor())) using (var sf = GetStringFormat()) cache.Graphics.DrawString(text ?? "", Font, b, bounds, sf);
        }
        public void DrawString(Drawing.GraphicsCache cache, string text, Rectangle bounds, Brush brush)
        {
            using (var sf = GetStringFormat()) cache.Graphics.DrawString(text ?? "", Font, brush, bounds, sf);
        }
        internal SizeF CalcTextSize(Graphics g, string text, int width)
        {
            return g.MeasureString(text ?? "", Font, width <= 0 ? int.MaxValue : width);
        }
    }


    /// <summary>A set of named appearances (grid rows, headers …); any name asked for is created on use.</summary>
    public class BaseAppearanceCollection
    {
        readonly Dictionary<string, AppearanceObject> items = new Dictionary<string, AppearanceObject>();
        public event EventHandler Changed;
        protected AppearanceObject Get(string name)
        {
            AppearanceObject a;
            if (!items.TryGetValue(name, out a))
            {
                a = new AppearanceObject { Name = name };
                a.Changed += (s, e) => { if (Changed != null) Changed(this, EventArgs.Empty); };
                items[name] = a;
            }
            return a;
        }
        public virtual void Assign(BaseAppearanceCollection source)
        {
            if (source == null) return;
            foreach (var kv in source.items) Get(kv.Key).Assign(kv.Value);
        }
        public void Reset() { foreach (var a in items.Values) a.Reset(); }
    }

    /// <summary>Display/edit format of a value: a .NET format string applied with the current culture.</summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        internal string FormatString { get; set; } = "";
        public IFormatProvider Format { get; set; }
        public string GetDisplayText(object value)
        {
            if (value == null || value is DBNull) return "";
            if (FormatType != FormatType.None && !string.IsNullOrEmpty(FormatString))
            {
                try
                {
                    if (FormatString.Contains("{")) return string.Format(Format, FormatString, value);
                    var f = value as IFormattable;
                    if (f != null) return f.ToString(FormatString, Format);
                }
                catch (FormatException) { }
            }
            return Convert.ToString(value);
        }
        public void Assign(FormatInfo source) { if (source == null) return; FormatType = source.FormatType; FormatString = source.FormatString; Format = source.Format; }
    }

    /// <summary>A list of images that controls pick by index or key.</summary>
    [ToolboxItem(false)]
    public class ImageCollection : Component, ISupportInitialize
    {
        public class ImageList : CollectionBase
        {
            readonly List<string> keys = new List<string>();
            public Image this[int index] { get { return (Image)List[index]; } set { List[index] = value; } }
            public Image this[string key] { get { int i = keys.IndexOf(key); return i < 0 ? null : this[i]; } }
            public int Add(Image image) { return List.Add(image); }
            public void Add(Image image, string key) { int i = List.Add(image); SetKeyName(i, key); }
            public void AddRange(Image[] images) { foreach (var i in images) Add(i); }
            public void SetKeyName(int index, string name) { while (keys.Count <= index) keys.Add(null); keys[index] = name; }
            public int IndexOf(Image image) { return List.IndexOf(image); }
            public string[] Keys { get { return keys.ToArray(); } }
            protected override void OnClear() { keys.Clear(); }
        }
        readonly ImageList images = new ImageList();
        public ImageCollection() { }
        public ImageCollection(IContainer container) { if (container != null) container.Add(this); }
        public ImageList Images { get { return images; } }
        internal Size ImageSize { get; set; } = new Size(16, 16);
        public object ImageStream
        {
            get { return null; }
            set
            {
                var s = value as ImageCollectionStreamer;
                if (s != null) foreach (var img in s.Images) images.Add(img);
            }
        }
        public void BeginInit() { }
        public void EndInit() { }
        internal static Image GetImageListImage(object images, int index)
        {
            var ic = images as ImageCollection;
            if (ic != null) return index >= 0 && index < ic.Images.Count ? ic.Images[index] : null;
            var il = images as System.Windows.Forms.ImageList;
            if (il != null) return index >= 0 && index < il.Images.Count ? il.Images[index] : null;
            return null;
        }
    }

    /// <summary>Serialized contents of an ImageCollection (designer resources). Given as a resource text
    /// (a number), it holds that many blank images.</summary>
    [Serializable]
    [TypeConverter(typeof(ImageCollectionStreamerConverter))]
    public class ImageCollectionStreamer
    {
        public List<Image> Images { get; } = new List<Image>();
    }

    /// <summary>Reads an ImageCollectionStreamer from a resource text: the number of its (blank) images.</summary>
    public class ImageCollectionStreamerConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);
            var streamer = new ImageCollectionStreamer();
            for (int i = text.Trim().Length == 0 ? 0 : int.Parse(text, System.Globalization.CultureInfo.InvariantCulture); i > 0; i--)
                streamer.Images.Add(new Bitmap(16, 16));
            return streamer;
        }
    }

    /// <summary>Object whose change notifications can be held back between BeginUpdate and EndUpdate.</summary>
    public interface IBatchUpdateable
    {
        void BeginUpdate();
        void EndUpdate();
        void CancelUpdate();
        bool IsUpdateLocked { get; }
    }

    /// <summary>Image settings of an element.</summary>
    public class ImageOptions
    {
        public Image Image { get; set; }
    }



    public class DXMouseEventArgs : MouseEventArgs
    {
        public DXMouseEventArgs(MouseButtons buttons, int clicks, int x, int y, int delta) : base(buttons, clicks, x, y, delta) { }
        public DXMouseEventArgs(MouseButtons buttons, int clicks, int x, int y, int delta, bool handled) : base(buttons, clicks, x, y, delta) { Handled = handled; }
        public bool Handled { get; set; }
        public static DXMouseEventArgs GetMouseArgs(EventArgs e)
        {
            var dx = e as DXMouseEventArgs;
            if (dx != null) return dx;
            var m = e as MouseEventArgs;
            if (m != null) return new DXMouseEventArgs(m.Button, m.Clicks, m.X, m.Y, m.Delta);
            var p = Control.MousePosition;
            return new DXMouseEventArgs(Control.MouseButtons, 1, p.X, p.Y, 0);
        }
        public static DXMouseEventArgs GetMouseArgs(Control control, EventArgs e)
        {
            var dx = e as DXMouseEventArgs;
            if (dx != null) return dx;
            var m = e as MouseEventArgs;
            if (m != null) return new DXMouseEventArgs(m.Button, m.Clicks, m.X, m.Y, m.Delta);
            var p = control != null ? control.PointToClient(Control.MousePosition) : Control.MousePosition;
            return new DXMouseEventArgs(Control.MouseButtons, 1, p.X, p.Y, 0);
        }
    }

}

namespace DevExpress.Utils.Behaviors
{
    /// <summary>Holds behaviors attached to controls (none are attached by this project).</summary>
    public class BehaviorManager : Component, ISupportInitialize
    {
        public BehaviorManager() { }
        public BehaviorManager(IContainer container) { if (container != null) container.Add(this); }
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.Utils.Win
{
    /// <summary>An editor with a drop-down window.</summary>
    public interface IPopupControl
    {
        Control PopupWindow { get; }
    }
}

namespace DevExpress.Utils.Drawing
{
    /// <summary>Wraps the Graphics of one paint pass.</summary>
    public class GraphicsCache : IDisposable
    {
        public GraphicsCache(Graphics g) { Graphics = g; }
        public GraphicsCache(PaintEventArgs e) { Graphics = e.Graphics; }
        public Graphics Graphics { get; private set; }
        public void FillRectangle(Brush brush, Rectangle r) { Graphics.FillRectangle(brush, r); }
        public void FillRectangle(Color color, Rectangle r) { using (var b = new SolidBrush(color)) Graphics.FillRectangle(b, r); }
        public void DrawImage(Image image, Rectangle r) { if (image != null) Graphics.DrawImage(image, r); }
        public void DrawImage(Image image, int x, int y) { if (image != null) Graphics.DrawImage(image, x, y); }
        public void DrawString(string text, Font font, Brush brush, Rectangle r, StringFormat sf) { Graphics.DrawString(text ?? "", font, brush, r, sf); }
        public void DrawString(string text, Font font, Brush brush, RectangleF r, StringFormat sf) { Graphics.DrawString(text ?? "", font, brush, r, sf); }
        public void DrawString(string text, Font font, Brush brush, Rectangle r) { Graphics.DrawString(text ?? "", font, brush, r); }
        public void Dispose() { }
    }

    public enum ObjectState { Normal = 0, Hot = 1, Pressed = 2, Disabled = 4, Selected = 8 }

    public class ObjectInfoArgs
    {
        public Rectangle Bounds { get; set; }
        public ObjectState State { get; set; }
        public GraphicsCache Cache { get; set; }
        public Graphics Graphics { get { return Cache != null ? Cache.Graphics : null; } }
    }
}
