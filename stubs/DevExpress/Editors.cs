// Stand-in for the DevExpress WinForms suite (XtraEditors: editors, labels, buttons, panels, forms), written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public enum PopupCloseMode { Normal, Cancel, Immediate, ButtonClick, CloseUpKey }
    public enum ImageLocation { Default, TopCenter, TopLeft, TopRight, MiddleCenter, MiddleLeft, MiddleRight, BottomCenter, BottomLeft, BottomRight }
    public enum PopupWidthMode { Default, ContentWidth, UseEditorWidth }
    public enum FormBorderEffect { Default, None, Shadow, Glow }
    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }
    public enum BaseButtonStyle { Default, Simple }

    /// <summary>Base of the suite's controls: a Windows Forms control with a look-and-feel object.</summary>
    public class BaseControl : Control
    {
        public BaseControl()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }
        public string ToolTip { get; set; } = "";
        public bool ShowToolTips { get; set; } = true;
    }

    /// <summary>A control painted from its Appearance; appearance settings are copied onto the control's own font and colors.</summary>
    public class BaseStyleControl : BaseControl
    {
        readonly AppearanceObject appearance = new AppearanceObject();
        BorderStyles borderStyle;
        public BaseStyleControl() { appearance.Changed += (s, e) => { appearance.ApplyTo(this); OnAppearanceChanged(); Invalidate(); }; }
        public AppearanceObject Appearance { get { return appearance; } }
        public BorderStyles BorderStyle { get { return borderStyle; } set { borderStyle = value; Invalidate(); } }
        protected virtual void OnAppearanceChanged() { }
        protected void DrawBorder(Graphics g)
        {
            if (borderStyle == BorderStyles.NoBorder || borderStyle == BorderStyles.Default) return;
            using (var p = new Pen(appearance.BorderColor.IsEmpty ? SystemColors.ControlDark : appearance.BorderColor)) g.DrawRectangle(p, 0, 0, Width - 1, Height - 1);
        }
    }

    /// <summary>Text label painted with its appearance's alignment and wrapping; sizes itself to its text unless AutoSizeMode says otherwise.</summary>
    public class LabelControl : BaseStyleControl
    {
        LabelAutoSizeMode autoSizeMode;
        public LabelControl()
        {
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
            BackColor = Color.Transparent;
        }
        internal bool LineVisible { get; set; }
        public LabelAutoSizeMode AutoSizeMode { get { return autoSizeMode; } set { autoSizeMode = value; DoAutoSize(); } }
        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); DoAutoSize(); Invalidate(); }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); DoAutoSize(); }
        protected override void OnAppearanceChanged() { DoAutoSize(); }
        void DoAutoSize()
        {
            if (autoSizeMode == LabelAutoSizeMode.None || autoSizeMode == LabelAutoSizeMode.Vertical && Width <= 0) return;
            Size sz;
            if (autoSizeMode == LabelAutoSizeMode.Vertical)
                sz = TextRenderer.MeasureText(Text ?? "", Font, new Size(Width, int.MaxValue), TextFormatFlags.WordBreak);
            else
                sz = TextRenderer.MeasureText(Text ?? "", Font);
            if (Appearance.Image != null) sz.Width += Appearance.Image.Width + 2;
            if (autoSizeMode == LabelAutoSizeMode.Vertical) Height = sz.Height + Padding.Vertical;
            else Size = new Size(sz.Width + Padding.Horizontal, Math.Max(sz.Height, Appearance.Image != null ? Appearance.Image.Height : 0) + Padding.Vertical);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var r = new Rectangle(Padding.Left, Padding.Top, Width - Padding.Horizontal, Height - Padding.Vertical);
            if (Appearance.Image != null)
            {
                e.Graphics.DrawImage(Appearance.Image, r.X, r.Y + (r.Height - Appearance.Image.Height) / 2, Appearance.Image.Width, Appearance.Image.Height);
                r.X += Appearance.Image.Width + 2; r.Width -= Appearance.Image.Width + 2;
            }
            using (var sf = Appearance.TextOptions.GetStringFormat())
            using (var b = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText))
            {
                if (autoSizeMode == LabelAutoSizeMode.Vertical) sf.FormatFlags &= ~StringFormatFlags.NoWrap;
                if (Appearance.TextOptions.VAlignment == VertAlignment.Default) sf.LineAlignment = StringAlignment.Near;
                e.Graphics.DrawString(Text ?? "", Font, b, r, sf);
            }
            if (LineVisible)
                using (var p = new Pen(SystemColors.ControlDark)) e.Graphics.DrawLine(p, r.Left, Height / 2, Width, Height / 2);
            DrawBorder(e.Graphics);
        }
    }

    public class SimpleButtonImageOptions : ImageOptions
    {
        public ImageLocation Location { get; set; }
        internal object ImageList { get; set; }
        public int ImageIndex { get; set; } = -1;
    }

    /// <summary>Push button painted by hand: hot and pressed states, image beside the text, Click on release inside.</summary>
    public class BaseButton : BaseStyleControl, IButtonControl
    {
        bool hot, pressed, isDefault;
        public BaseButton() { SetStyle(ControlStyles.Selectable | ControlStyles.StandardClick, true); }
        public DialogResult DialogResult { get; set; }
        public BaseButtonStyle ButtonStyle { get; set; }
        public bool AllowFocus { get { return GetStyle(ControlStyles.Selectable); } set { SetStyle(ControlStyles.Selectable, value); } }
        public void NotifyDefault(bool value) { isDefault = value; Invalidate(); }
        public void PerformClick() { if (CanSelect || Enabled) OnClick(EventArgs.Empty); }
        protected virtual bool IsDown { get { return pressed; } }
        protected override void OnClick(EventArgs e)
        {
            var form = FindForm();
            if (form != null && DialogResult != DialogResult.None) form.DialogResult = DialogResult;
            base.OnClick(e);
        }
        protected override void OnMouseEnter(EventArgs e) { hot = true; Invalidate(); base.OnMouseEnter(e); }
        protected override void OnMouseLeave(EventArgs e) { hot = false; Invalidate(); base.OnMouseLeave(e); }
        protected override void OnMouseDown(MouseEventArgs e) { if (e.Button == MouseButtons.Left) { pressed = true; if (AllowFocus) Focus(); Invalidate(); } base.OnMouseDown(e); }
        protected override void OnMouseUp(MouseEventArgs e) { pressed = false; Invalidate(); base.OnMouseUp(e); }
        protected override void OnKeyUp(KeyEventArgs e) { if (e.KeyCode == Keys.Space) PerformClick(); base.OnKeyUp(e); }
        protected override void OnEnabledChanged(EventArgs e) { Invalidate(); base.OnEnabledChanged(e); }
        protected override void OnTextChanged(EventArgs e) { Invalidate(); base.OnTextChanged(e); }
        protected virtual Image GetImage() { return null; }
        protected virtual ImageLocation GetImageLocation() { return ImageLocation.Default; }
        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            var r = new Rectangle(0, 0, Width - 1, Height - 1);
            Color back = Appearance.Options.UseBackColor && !Appearance.BackColor.IsEmpty ? Appearance.BackColor : SystemColors.Control;
            if (IsDown) back = ControlPaint.Dark(back, 0.1f); else if (hot && Enabled) back = ControlPaint.Light(back, 0.3f);
            using (var b = new SolidBrush(back)) g.FillRectangle(b, r);
            using (var p = new Pen(Appearance.Options.UseBorderColor && !Appearance.BorderColor.IsEmpty ? Appearance.BorderColor : (isDefault || Focused ? SystemColors.Highlight : SystemColors.ControlDark))) g.DrawRectangle(p, r);
            var content = Rectangle.Inflate(r, -3, -3);
            var image = GetImage();
            string text = Text ?? "";
            if (image != null)
            {
                var loc = GetImageLocation();
                Rectangle ir;
                if (text.Length == 0 || loc == ImageLocation.MiddleCenter)
                    ir = new Rectangle(content.X + (content.Width - image.Width) / 2, content.Y + (content.Height - image.Height) / 2, image.Width, image.Height);
                else if (loc == ImageLocation.TopCenter)
                {
                    ir = new Rectangle(content.X + (content.Width - image.Width) / 2, content.Y, image.Width, image.Height);
                    content = new Rectangle(content.X, ir.Bottom + 2, content.Width, Math.Max(0, content.Bottom - ir.Bottom - 2));
                }
                else if (loc == ImageLocation.MiddleRight)
                {
                    ir = new Rectangle(content.Right - image.Width, content.Y + (content.Height - image.Height) / 2, image.Width, image.Height);
                    content.Width -= image.Width + 2;
                }
                else
                {
                    ir = new Rectangle(content.X, content.Y + (content.Height - image.Height) / 2, image.Width, image.Height);
                    content = new Rectangle(ir.Right + 2, content.Y, Math.Max(0, content.Right - ir.Right - 2), content.Height);
                }
                if (Enabled) g.DrawImage(image, ir); else ControlPaint.DrawImageDisabled(g, image, ir.X, ir.Y, back);
                if (text.Length == 0 || loc == ImageLocation.MiddleCenter) { DrawBorder(g); return; }
            }
            var opts = Appearance.TextOptions;
            using (var sf = opts.GetStringFormat())
            using (var tb = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText))
            {
                if (opts.HAlignment == HorzAlignment.Default) sf.Alignment = StringAlignment.Center;
                g.DrawString(text, Font, tb, content, sf);
            }
        }
        protected override bool ProcessMnemonic(char charCode)
        {
            if (Enabled && Visible && IsMnemonic(charCode, Text)) { PerformClick(); return true; }
            return base.ProcessMnemonic(charCode);
        }
    }

    public class SimpleButton : BaseButton
    {
        readonly SimpleButtonImageOptions imageOptions = new SimpleButtonImageOptions();
        public SimpleButton() { Size = new Size(75, 23); }
        public SimpleButtonImageOptions ImageOptions { get { return imageOptions; } }
        public Image Image { get { return imageOptions.Image; } set { imageOptions.Image = value; Invalidate(); } }
        public ImageLocation ImageLocation { get { return imageOptions.Location; } set { imageOptions.Location = value; Invalidate(); } }
        public int ImageIndex { get { return imageOptions.ImageIndex; } set { imageOptions.ImageIndex = value; Invalidate(); } }
        protected override Image GetImage() { return imageOptions.Image ?? ImageCollection.GetImageListImage(imageOptions.ImageList, imageOptions.ImageIndex); }
        protected override ImageLocation GetImageLocation() { return imageOptions.Location; }
    }

    /// <summary>Button that stays down when clicked; buttons with the same GroupIndex on one parent release each other.</summary>
    public class CheckButton : SimpleButton
    {
        bool isChecked;
        public CheckButton() { }
        public CheckButton(bool check) { isChecked = check; }
        public event EventHandler CheckedChanged;
        public int GroupIndex { get; set; } = -1;
        internal bool AllowAllUp { get; set; }
        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                if (value && GroupIndex >= 0 && Parent != null)
                    foreach (Control c in Parent.Controls)
                    {
                        var cb = c as CheckButton;
                        if (cb != null && cb != this && cb.GroupIndex == GroupIndex) cb.Checked = false;
                    }
                Invalidate();
                OnCheckedChanged(EventArgs.Empty);
            }
        }
        protected virtual void OnCheckedChanged(EventArgs e) { if (CheckedChanged != null) CheckedChanged(this, e); }
        protected override bool IsDown { get { return isChecked || base.IsDown; } }
        protected override void OnClick(EventArgs e)
        {
            if (!isChecked || GroupIndex < 0 || AllowAllUp) Checked = !isChecked;
            base.OnClick(e);
        }
    }

    /// <summary>Button whose arrow part opens its DropDownControl (a popup menu).</summary>
    public class DropDownButton : SimpleButton
    {
        internal event EventHandler ArrowButtonClick;
        public object DropDownControl { get; set; }
        internal bool ActAsDropDown { get; set; }
        internal bool ShowArrowButton { get; set; } = true;
        public DevExpress.Utils.Menu.IDXMenuManager MenuManager { get; set; }
        const int ArrowWidth = 16;
        public void ShowDropDown()
        {
            var menu = DropDownControl as DevExpress.XtraBars.PopupMenu;
            if (menu != null) menu.ShowPopup(PointToScreen(new Point(0, Height)));
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
        }
        protected override void OnClick(EventArgs e)
        {
            var p = PointToClient(Cursor.Position);
            if (ActAsDropDown || (ShowArrowButton && DropDownControl != null && p.X >= Width - ArrowWidth))
            {
                if (ArrowButtonClick != null) ArrowButtonClick(this, e);
                ShowDropDown();
                return;
            }
            base.OnClick(e);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!ShowArrowButton) return;
            int x = Width - ArrowWidth / 2 - 2, y = Height / 2;
            e.Graphics.FillPolygon(SystemBrushes.ControlText, new[] { new Point(x - 4, y - 2), new Point(x + 4, y - 2), new Point(x, y + 2) });
        }
    }

    /// <summary>Base of all editors. Holds the edit value; setting it raises EditValueChanging (which may cancel or change it)
    /// and EditValueChanged, then refreshes what the editor shows.</summary>
    public class BaseEdit : BaseControl
    {
        RepositoryItem properties;
        object editValue, oldEditValue;
        bool updatingDisplay;
        public BaseEdit()
        {
            SetStyle(ControlStyles.Selectable, true);
            Size = new Size(100, 20);
        }

        public virtual string EditorTypeName { get { return "BaseEdit"; } }

        protected virtual RepositoryItem CreateRepositoryItem()
        {
            var info = DevExpress.XtraEditors.Registrator.EditorRegistrationInfo.Default.Editors[EditorTypeName];
            if (info == null) { RuntimeHelpersTouch(); info = DevExpress.XtraEditors.Registrator.EditorRegistrationInfo.Default.Editors[EditorTypeName]; }
            return info != null ? info.CreateRepositoryItem() : new RepositoryItem();
        }
        static void RuntimeHelpersTouch() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(RepositoryItem).TypeHandle); }

        public RepositoryItem Properties
        {
            get
            {
                if (properties == null)
                {
                    properties = CreateRepositoryItem();
                    properties.OwnerEdit = this;
                    properties.PropertiesChanged += (s, e) => OnPropertiesChanged();
                    properties.Appearance.Changed += (s, e) => OnPropertiesChanged();
                    OnPropertiesCreated();
                }
                return properties;
            }
        }
        protected virtual void OnPropertiesCreated() { }
        protected virtual void OnPropertiesChanged() { if (!Properties.IsLockUpdate) { ApplyAppearance(); UpdateDisplay(); } }
        protected virtual void ApplyAppearance() { Properties.Appearance.ApplyTo(this); }

        public event EventHandler EditValueChanged { add { Properties.EditValueChanged += value; } remove { Properties.EditValueChanged -= value; } }
        public event ChangingEventHandler EditValueChanging { add { Properties.EditValueChanging += value; } remove { Properties.EditValueChanging -= value; } }
        internal event EventHandler Modified;

        [Bindable(true)]
        public virtual object EditValue { get { return editValue; } set { SetEditValue(value); } }
        public bool IsModified { get; set; }
        public DevExpress.Utils.Menu.IDXMenuManager MenuManager { get; set; }
        public bool ReadOnly { get { return Properties.ReadOnly; } set { Properties.ReadOnly = value; } }

        /// <summary>Returns false when a EditValueChanging handler cancelled the change.</summary>
        protected bool SetEditValue(object value)
        {
            value = NormalizeValue(value);
            if (DevExpress.Data.ListAccessor.ValuesEqual(editValue, value) && (editValue == null) == (value == null) && (editValue?.GetType() == value?.GetType())) { UpdateDisplay(); return true; }
            var e = new ChangingEventArgs(editValue, value);
            Properties.RaiseEditValueChanging(this, e);
            if (e.Cancel) { UpdateDisplay(); return false; }
            oldEditValue = editValue;
            editValue = e.NewValue;
            IsModified = true;
            OnEditValueChanged();
            return true;
        }
        protected virtual object NormalizeValue(object value) { return value; }
        protected virtual void OnEditValueChanged()
        {
            UpdateDisplay();
            Properties.RaiseEditValueChanged(this);
            if (Modified != null) Modified(this, EventArgs.Empty);
        }

        public override string Text
        {
            get { return Properties.GetDisplayText(editValue) ?? ""; }
            set { EditValue = value; }
        }

        /// <summary>Refreshes the shown text/state from the edit value.</summary>
        protected void UpdateDisplay()
        {
            if (updatingDisplay) return;
            updatingDisplay = true;
            try { DoUpdateDisplay(); } finally { updatingDisplay = false; }
            Invalidate();
        }
        protected bool IsUpdatingDisplay { get { return updatingDisplay; } }
        protected virtual void DoUpdateDisplay() { }

        public virtual void Reset() { EditValue = null; }
        public virtual bool DoValidate() { return true; }

        protected override void OnEnter(EventArgs e) { base.OnEnter(e); Properties.RaiseEnter(this, e); }
        protected override void OnLeave(EventArgs e) { base.OnLeave(e); Properties.RaiseLeave(this, e); }
        protected override void OnClick(EventArgs e) { base.OnClick(e); Properties.RaiseClick(this, e); }

        /// <summary>Makes events of an inner Windows Forms control appear as this editor's own.</summary>
        protected void Forward(Control inner)
        {
            inner.KeyDown += (s, e) => OnKeyDown(e);
            inner.KeyUp += (s, e) => OnKeyUp(e);
            inner.KeyPress += (s, e) => OnKeyPress(e);
            inner.MouseDown += (s, e) => OnMouseDown(Translate(inner, e));
            inner.MouseUp += (s, e) => OnMouseUp(Translate(inner, e));
            inner.MouseMove += (s, e) => OnMouseMove(Translate(inner, e));
            inner.MouseWheel += (s, e) => OnMouseWheel(Translate(inner, e));
            inner.MouseEnter += (s, e) => OnMouseEnter(e);
            inner.MouseLeave += (s, e) => OnMouseLeave(e);
            inner.Click += (s, e) => OnClick(e);
            inner.DoubleClick += (s, e) => OnDoubleClick(e);
            inner.GotFocus += (s, e) => OnGotFocus(e);
            inner.LostFocus += (s, e) => OnLostFocus(e);
        }
        MouseEventArgs Translate(Control inner, MouseEventArgs e)
        {
            return new MouseEventArgs(e.Button, e.Clicks, e.X + inner.Left, e.Y + inner.Top, e.Delta);
        }
        protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); UpdateDisplay(); }
    }

    /// <summary>Box that shows a text edit's text.</summary>
    [ToolboxItem(false)]
    public class TextBoxMaskBox : TextBox
    {
        internal TextBoxMaskBox() { BorderStyle = System.Windows.Forms.BorderStyle.None; }
        protected override bool IsInputKey(Keys keyData)
        {
            var k = keyData & Keys.KeyCode;
            if ((k == Keys.Up || k == Keys.Down) && Parent is BaseSpinEdit) return true;
            return base.IsInputKey(keyData);
        }
    }

    /// <summary>Single-line text editor: the edit value follows what the user types.</summary>
    public class TextEdit : BaseEdit
    {
        readonly TextBoxMaskBox maskBox = new TextBoxMaskBox();
        public TextEdit()
        {
            SetStyle(ControlStyles.UserPaint, true);
            maskBox.Dock = DockStyle.Fill;
            maskBox.TextChanged += MaskBox_TextChanged;
            maskBox.Leave += (s, e) => CommitText();
            maskBox.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) CommitText(); };
            Forward(maskBox);
            Controls.Add(maskBox);
            Padding = new Padding(2);
            BackColor = SystemColors.Window;
        }
        public override string EditorTypeName { get { return "TextEdit"; } }
        public new RepositoryItemTextEdit Properties { get { return base.Properties as RepositoryItemTextEdit; } }
        public TextBoxMaskBox MaskBox { get { return maskBox; } }
        public string SelectedText { get { return maskBox.SelectedText; } set { maskBox.SelectedText = value; } }
        public void Select(int start, int length) { maskBox.Select(start, length); }
        public void Copy() { maskBox.Copy(); }

        /// <summary>Whether each keystroke updates the edit value (plain text) or only leaving/Enter does (dates).</summary>
        protected virtual bool LiveUpdate { get { return true; } }
        /// <summary>Turns typed text into an edit value; false when the text is not a valid value yet.</summary>
        protected virtual bool TryParseText(string text, out object value) { value = text; return true; }
        protected virtual string GetEditText() { return Properties.GetDisplayText(EditValue); }

        void MaskBox_TextChanged(object sender, EventArgs e)
        {
            if (IsUpdatingDisplay) return;
            if (LiveUpdate) CommitText(false);
            OnTextChanged(EventArgs.Empty);
        }
        void CommitText() { CommitText(true); }
        void CommitText(bool refresh)
        {
            if (IsUpdatingDisplay) return;
            object v;
            string text = maskBox.Text;
            if (text.Length == 0 && !(this is MemoEdit) && GetType() != typeof(TextEdit) && !(this is ButtonEdit && GetType() == typeof(ButtonEdit))) v = null;
            else if (!TryParseText(text, out v)) { if (refresh) UpdateDisplay(); return; }
            if (!SetEditValue(v) || refresh && !ContainsFocus) UpdateDisplay();
        }
        protected override void DoUpdateDisplay()
        {
            var p = Properties;
            string text = GetEditText() ?? "";
            if (maskBox.Text != text)
            {
                int sel = maskBox.SelectionStart;
                maskBox.Text = text;
                if (maskBox.Focused) maskBox.SelectionStart = Math.Min(sel, text.Length);
            }
            maskBox.ReadOnly = p.ReadOnly || IsTextReadOnly();
            maskBox.MaxLength = p.MaxLength > 0 ? p.MaxLength : 32767;
            maskBox.PasswordChar = p.PasswordChar;
            maskBox.UseSystemPasswordChar = p.UseSystemPasswordChar;
            maskBox.Visible = !(p is RepositoryItemButtonEdit) || ((RepositoryItemButtonEdit)p).TextEditStyle != TextEditStyles.HideTextEditor;
        }
        protected virtual bool IsTextReadOnly() { return false; }
        protected override void ApplyAppearance()
        {
            base.ApplyAppearance();
            Properties.Appearance.ApplyTo(maskBox);
            var h = Properties.Appearance.TextOptions.HAlignment;
            maskBox.TextAlign = h == HorzAlignment.Center ? HorizontalAlignment.Center : h == HorzAlignment.Far ? HorizontalAlignment.Right : HorizontalAlignment.Left;
        }
        public override string Text
        {
            get { return maskBox.Text; }
            set { maskBox.Text = value ?? ""; CommitText(); }
        }
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); if (!maskBox.Focused && maskBox.Visible) maskBox.Focus(); }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Properties.BorderStyle != BorderStyles.NoBorder)
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Properties.Appearance.Options.UseBorderColor ? Properties.Appearance.BorderColor : SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
    }

    public class MemoEdit : TextEdit
    {
        public MemoEdit()
        {
            MaskBox.Multiline = true;
            MaskBox.ScrollBars = ScrollBars.Vertical;
            MaskBox.WordWrap = true;
            MaskBox.AcceptsReturn = true;
            Size = new Size(100, 96);
        }
        public override string EditorTypeName { get { return "MemoEdit"; } }
        public new RepositoryItemMemoEdit Properties { get { return base.Properties as RepositoryItemMemoEdit; } }
        protected override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();
            MaskBox.ScrollBars = Properties.ScrollBars;
            MaskBox.WordWrap = Properties.WordWrap;
        }
    }

    /// <summary>Text editor with buttons at its side; a click raises ButtonClick/ButtonPressed with the EditorButton.</summary>
    public class ButtonEdit : TextEdit
    {
        readonly List<Button> buttonControls = new List<Button>();
        public ButtonEdit() { }
        public override string EditorTypeName { get { return "ButtonEdit"; } }
        public new RepositoryItemButtonEdit Properties { get { return base.Properties as RepositoryItemButtonEdit; } }
        public event ButtonPressedEventHandler ButtonClick { add { Properties.ButtonClick += value; } remove { Properties.ButtonClick -= value; } }
        public event ButtonPressedEventHandler ButtonPressed { add { Properties.ButtonPressed += value; } remove { Properties.ButtonPressed -= value; } }
        protected override bool IsTextReadOnly() { return Properties.TextEditStyle != TextEditStyles.Standard; }
        /// <summary>Buttons shown when the properties define none (popup editors show a drop-down arrow).</summary>
        protected virtual IEnumerable<EditorButton> DefaultButtons() { yield break; }
        protected override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();
            RebuildButtons();
        }
        protected override void OnPropertiesCreated() { base.OnPropertiesCreated(); RebuildButtons(); }
        void RebuildButtons()
        {
            foreach (var b in buttonControls) { Controls.Remove(b); b.Dispose(); }
            buttonControls.Clear();
            IEnumerable<EditorButton> list = Properties.Buttons.Count > 0 ? (IEnumerable<EditorButton>)ToList(Properties.Buttons) : DefaultButtons();
            foreach (var eb in list)
            {
                if (!eb.Visible) continue;
                var b = new Button { Width = eb.Width > 0 ? eb.Width : 18, Dock = eb.IsLeft ? DockStyle.Left : DockStyle.Right, Enabled = eb.Enabled, Tag = eb, FlatStyle = FlatStyle.Flat, TabStop = false, Image = eb.Image };
                b.FlatAppearance.BorderSize = 0;
                b.Text = eb.Image != null ? "" : ButtonGlyph(eb);
                b.MouseDown += (s, e) => { if (e.Button == MouseButtons.Left) OnButtonPressed((EditorButton)((Button)s).Tag); };
                b.Click += (s, e) => OnButtonClick((EditorButton)((Button)s).Tag);
                buttonControls.Add(b);
                Controls.Add(b);
                b.BringToFront();
            }
            MaskBox.BringToFront();
        }
        static List<EditorButton> ToList(EditorButtonCollection c) { var l = new List<EditorButton>(); foreach (EditorButton b in c) l.Add(b); return l; }
        static string ButtonGlyph(EditorButton b)
        {
            switch (b.Kind)
            {
                case ButtonPredefines.Glyph: return b.Caption;
                case ButtonPredefines.Combo: case ButtonPredefines.Down: case ButtonPredefines.DropDown: return "\u25BE";
                case ButtonPredefines.Up: case ButtonPredefines.SpinUp: return "\u25B4";
                case ButtonPredefines.SpinDown: return "\u25BE";
                case ButtonPredefines.Left: case ButtonPredefines.SpinLeft: return "<";
                case ButtonPredefines.Right: case ButtonPredefines.SpinRight: return ">";
                case ButtonPredefines.Close: case ButtonPredefines.Delete: case ButtonPredefines.Clear: return "x";
                case ButtonPredefines.Plus: return "+";
                case ButtonPredefines.Minus: return "-";
                case ButtonPredefines.OK: return "OK";
                default: return "...";
            }
        }
        /// <summary>Raises ButtonPressed then ButtonClick for the button; what a user's click on it does.</summary>
        public void PerformClick(EditorButton button) { OnButtonPressed(button); OnButtonClick(button); }
        protected virtual void OnButtonPressed(EditorButton button) { Properties.RaiseButtonPressed(this, new ButtonPressedEventArgs(button)); }
        protected virtual void OnButtonClick(EditorButton button) { Properties.RaiseButtonClick(this, new ButtonPressedEventArgs(button)); }
    }

    /// <summary>Editor with a drop-down window. ShowPopup opens the window from CreatePopupForm; ClosePopup closes it
    /// and, for a normal close, takes the value chosen in it.</summary>
    public class PopupBaseEdit : ButtonEdit, DevExpress.Utils.Win.IPopupControl
    {
        Control DevExpress.Utils.Win.IPopupControl.PopupWindow { get { return popupForm; } }
        PopupBaseForm popupForm;
        bool popupOpen;
        public PopupBaseEdit() { MaskBox.MouseDown += (s, e) => { if (IsTextReadOnly() && Properties.ShowDropDown != ShowDropDown.Never && e.Button == MouseButtons.Left) { if (IsPopupOpen) ClosePopup(); else ShowPopup(); } }; }
        public new RepositoryItemPopupBase Properties { get { return base.Properties as RepositoryItemPopupBase; } }
        public event EventHandler Popup { add { Properties.Popup += value; } remove { Properties.Popup -= value; } }
        public event CloseUpEventHandler CloseUp { add { Properties.CloseUp += value; } remove { Properties.CloseUp -= value; } }
        public event ClosedEventHandler Closed { add { Properties.Closed += value; } remove { Properties.Closed -= value; } }
        public bool IsPopupOpen { get { return popupOpen; } }
        internal PopupBaseForm PopupForm { get { return popupForm; } }
        protected override IEnumerable<EditorButton> DefaultButtons() { yield return new EditorButton(ButtonPredefines.Combo); }
        protected virtual PopupBaseForm CreatePopupForm() { return null; }
        protected override void OnButtonPressed(EditorButton button)
        {
            base.OnButtonPressed(button);
            if (button.Kind == ButtonPredefines.Combo || button.Kind == ButtonPredefines.DropDown || button.Kind == ButtonPredefines.Down)
            {
                if (IsPopupOpen) ClosePopup(); else ShowPopup();
            }
        }
        public virtual void ShowPopup()
        {
            if (popupOpen || Properties.ReadOnly) return;
            var e = new CancelEventArgs();
            Properties.RaiseQueryPopUp(this, e);
            if (e.Cancel) return;
            if (popupForm == null || popupForm.IsDisposed) popupForm = CreatePopupForm();
            if (popupForm == null) return;
            popupForm.OwnerEdit = this;
            popupForm.FillFromOwner();
            popupOpen = true;
            if (IsHandleCreated)
            {
                var p = PointToScreen(new Point(0, Height));
                popupForm.Location = p;
                if (popupForm.Width < Width) popupForm.Width = Width;
                popupForm.Show(FindForm());
            }
            Properties.RaisePopup(this);
        }
        public void ClosePopup() { ClosePopup(PopupCloseMode.Normal); }
        internal void CancelPopup() { ClosePopup(PopupCloseMode.Cancel); }
        public void ClosePopup(PopupCloseMode closeMode) { if (popupOpen) DoClosePopup(closeMode); }
        /// <summary>Closes the window; a Normal or ButtonClick close takes the popup's value as the new edit value.</summary>
        protected virtual void DoClosePopup(PopupCloseMode closeMode)
        {
            if (!popupOpen) return;
            popupOpen = false;
            bool accept = closeMode == PopupCloseMode.Normal || closeMode == PopupCloseMode.ButtonClick || closeMode == PopupCloseMode.CloseUpKey;
            object value = popupForm != null && popupForm.HasResult ? popupForm.ResultValue : EditValue;
            if (popupForm != null && popupForm.Visible) popupForm.Hide();
            var ce = new CloseUpEventArgs(value, accept && popupForm != null && popupForm.HasResult, closeMode);
            Properties.RaiseCloseUp(this, ce);
            if (ce.AcceptValue) AcceptPopupValue(ce.Value);
            Properties.RaiseClosed(this, new ClosedEventArgs(closeMode));
        }
        protected virtual void AcceptPopupValue(object value) { EditValue = value; }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled) return;
            if (e.KeyCode == Keys.F4 || e.Alt && e.KeyCode == Keys.Down) { if (IsPopupOpen) ClosePopup(); else ShowPopup(); e.Handled = true; }
            else if (e.KeyCode == Keys.Escape && IsPopupOpen) { CancelPopup(); e.Handled = true; }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && popupForm != null) { popupForm.Dispose(); popupForm = null; }
            base.Dispose(disposing);
        }
    }

    /// <summary>Editor whose value is picked from Properties.Items (or typed, unless the text editor is disabled).</summary>
    public class ComboBoxEdit : PopupBaseEdit
    {
        int lastIndex = -1;
        public ComboBoxEdit() { }
        public override string EditorTypeName { get { return "ComboBoxEdit"; } }
        public new RepositoryItemComboBox Properties { get { return base.Properties as RepositoryItemComboBox; } }
        public event EventHandler SelectedIndexChanged { add { Properties.SelectedIndexChanged += value; } remove { Properties.SelectedIndexChanged -= value; } }
        public int SelectedIndex
        {
            get { return Properties.Items.IndexOf(EditValue); }
            set { EditValue = value >= 0 && value < Properties.Items.Count ? Properties.Items[value] : null; }
        }
        public object SelectedItem
        {
            get { int i = SelectedIndex; return i >= 0 ? Properties.Items[i] : null; }
            set { EditValue = value; }
        }
        protected override PopupBaseForm CreatePopupForm() { return new PopupListBoxForm(this); }
        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            int i = SelectedIndex;
            if (i != lastIndex) { lastIndex = i; Properties.RaiseSelectedIndexChanged(this); }
            Properties.RaiseSelectedValueChanged(this);
        }
        /// <summary>Typed text selects the item with that text, if there is one.</summary>
        protected override bool TryParseText(string text, out object value)
        {
            foreach (var item in Properties.Items) if (Convert.ToString(item) == text) { value = item; return true; }
            value = text;
            return true;
        }
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (Properties.ReadOnly || !Focused && !MaskBox.Focused || Properties.Items.Count == 0) return;
            int i = SelectedIndex + (e.Delta < 0 ? 1 : -1);
            if (i >= 0 && i < Properties.Items.Count) SelectedIndex = i;
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled || IsPopupOpen || e.Alt || Properties.Items.Count == 0) return;
            if (e.KeyCode == Keys.Down && SelectedIndex < Properties.Items.Count - 1) { SelectedIndex++; e.Handled = true; }
            else if (e.KeyCode == Keys.Up && SelectedIndex > 0) { SelectedIndex--; e.Handled = true; }
        }
    }

    public class ImageComboBoxEdit : ComboBoxEdit
    {
        public override string EditorTypeName { get { return "ImageComboBoxEdit"; } }
        public new RepositoryItemImageComboBox Properties { get { return base.Properties as RepositoryItemImageComboBox; } }
        public new int SelectedIndex
        {
            get { var it = Properties.Items.GetItem(EditValue); return it == null ? -1 : Properties.Items.IndexOf(it); }
            set { EditValue = value >= 0 && value < Properties.Items.Count ? Properties.Items[value].Value : null; }
        }
        protected override void AcceptPopupValue(object value) { var it = value as ImageComboBoxItem; EditValue = it != null ? it.Value : value; }
    }

    /// <summary>Editor whose value is the checked items' values joined by the separator.</summary>
    public class CheckedComboBoxEdit : PopupBaseEdit
    {
        public override string EditorTypeName { get { return "CheckedComboBoxEdit"; } }
        public new RepositoryItemCheckedComboBoxEdit Properties { get { return base.Properties as RepositoryItemCheckedComboBoxEdit; } }
        protected override bool IsTextReadOnly() { return true; }
        protected override PopupBaseForm CreatePopupForm() { return new PopupCheckedListForm(this); }
        /// <summary>Rebuilds the edit value from the items' check states.</summary>
        internal void RefreshEditValue()
        {
            var vals = new List<string>();
            foreach (var v in Properties.Items.GetCheckedValues()) vals.Add(Convert.ToString(v));
            EditValue = string.Join(Properties.SeparatorChar.ToString(), vals);
        }
        protected override void OnEditValueChanged()
        {
            var set = new HashSet<string>();
            foreach (var p in Convert.ToString(EditValue).Split(Properties.SeparatorChar)) if (p.Trim().Length > 0) set.Add(p.Trim());
            foreach (CheckedListBoxItem i in Properties.Items) i.CheckState = set.Contains(Convert.ToString(i.Value)) ? CheckState.Checked : CheckState.Unchecked;
            base.OnEditValueChanged();
        }
    }

    /// <summary>Base of look-up editors.</summary>
    public class LookUpEditBase : PopupBaseEdit
    {
        public new RepositoryItemLookUpEditBase Properties { get { return base.Properties as RepositoryItemLookUpEditBase; } }
        protected override bool IsTextReadOnly() { return true; }
    }

    /// <summary>Editor that shows one field (DisplayMember) of the data-source row whose ValueMember equals the edit value.</summary>
    public class LookUpEdit : LookUpEditBase
    {
        string autoSearchText = "";
        public LookUpEdit()
        {
            MaskBox.KeyPress += (s, e) => { if (!char.IsControl(e.KeyChar)) { autoSearchText += e.KeyChar; ProcessPopupAutoSearchValue(!IsPopupOpen); e.Handled = true; } };
            MaskBox.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter && !IsPopupOpen) ProcessNewValueText(); };
            MaskBox.Leave += (s, e) => ProcessNewValueText();
        }
        public override string EditorTypeName { get { return "LookUpEdit"; } }
        /// <summary>Raised when the text typed into a Standard-style editor matches no row, on Enter or on leaving the editor;
        /// DisplayValue is the typed text. The handler may add the row and select it.</summary>
        public event ProcessNewValueEventHandler ProcessNewValue
        {
            add { ((RepositoryItemLookUpEditBase)base.Properties).ProcessNewValue += value; }
            remove { ((RepositoryItemLookUpEditBase)base.Properties).ProcessNewValue -= value; }
        }
        /// <summary>Whether typed text may be a new value (Standard text style): it is then kept as it grows, for ProcessNewValue.</summary>
        bool TakesNewValues { get { return ((RepositoryItemLookUpEditBase)base.Properties).TextEditStyle == TextEditStyles.Standard; } }
        /// <summary>Hands typed text that starts no row's display text to ProcessNewValue, once, then forgets it.</summary>
        void ProcessNewValueText()
        {
            string text = autoSearchText;
            autoSearchText = "";
            if (text.Length == 0 || !TakesNewValues || FindRow(text) >= 0) return;
            ((RepositoryItemLookUpEditBase)base.Properties).RaiseProcessNewValue(this, new ProcessNewValueEventArgs(text));
        }
        /// <summary>Index of the first row whose display text starts with the text, or -1.</summary>
        int FindRow(string text)
        {
            var p = (RepositoryItemLookUpEditBase)base.Properties;
            var a = p.Accessor;
            for (int i = 0; i < a.Count; i++)
                if (p.GetRowDisplayText(a, i).StartsWith(text, StringComparison.CurrentCultureIgnoreCase)) return i;
            return -1;
        }
        public new RepositoryItemLookUpEdit Properties { get { return base.Properties as RepositoryItemLookUpEdit; } }
        /// <summary>Index in the data source of the selected row; setting it selects that row.</summary>
        public int ItemIndex
        {
            get { return ((RepositoryItemLookUpEditBase)base.Properties).GetIndexByKeyValue(EditValue); }
            set { EditValue = ((RepositoryItemLookUpEditBase)base.Properties).GetKeyValue(value); }
        }
        protected override PopupBaseForm CreatePopupForm() { return new PopupLookUpEditForm(this); }
        /// <summary>Applies the typed search text: finds the first row whose display text starts with it. With acceptValue the row
        /// becomes the edit value; otherwise only the open popup's selection moves to it. The search text is then cleared when accepted,
        /// unless the editor takes new values (then Enter or leaving the editor ends it).</summary>
        public void ProcessPopupAutoSearchValue(bool acceptValue)
        {
            if (autoSearchText.Length == 0) return;
            var p = (RepositoryItemLookUpEditBase)base.Properties;
            int found = FindRow(autoSearchText);
            if (found < 0) { if (!acceptValue || !TakesNewValues) autoSearchText = ""; return; }
            var form = PopupForm as PopupLookUpEditForm;
            if (form != null && IsPopupOpen) form.SelectedIndex = found;
            if (acceptValue) { EditValue = p.GetKeyValue(found); if (!TakesNewValues) autoSearchText = ""; }
        }
        protected override void DoClosePopup(PopupCloseMode closeMode) { base.DoClosePopup(closeMode); autoSearchText = ""; }
    }

    /// <summary>Date editor; the popup is a month calendar.</summary>
    public class DateEdit : PopupBaseEdit
    {
        public DateEdit() { }
        public override string EditorTypeName { get { return "DateEdit"; } }
        public new RepositoryItemDateEdit Properties { get { return base.Properties as RepositoryItemDateEdit; } }
        public DateTime DateTime
        {
            get { return EditValue is DateTime ? (DateTime)EditValue : DateTime.MinValue; }
            set { EditValue = value; }
        }
        protected override bool LiveUpdate { get { return false; } }
        protected override string GetEditText()
        {
            if (!(EditValue is DateTime)) return Properties.NullText;
            var f = !string.IsNullOrEmpty(Properties.Mask.EditMask) && Properties.Mask.MaskType != Mask.MaskType.None ? Properties.Mask.EditMask : null;
            return f != null ? ((DateTime)EditValue).ToString(f) : Properties.GetDisplayText(EditValue);
        }
        protected override bool TryParseText(string text, out object value)
        {
            DateTime d;
            var mask = Properties.Mask.EditMask;
            if (!string.IsNullOrEmpty(mask) && DateTime.TryParseExact(text, mask, CultureInfo.CurrentCulture, DateTimeStyles.None, out d)) { value = d; return true; }
            if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out d)) { value = d; return true; }
            value = null;
            return false;
        }
        protected override object NormalizeValue(object value)
        {
            if (value is string) { object v; return TryParseText((string)value, out v) ? v : null; }
            if (value is DateTime)
            {
                var d = (DateTime)value;
                if (Properties.MinValue != DateTime.MinValue && d < Properties.MinValue) d = Properties.MinValue;
                if (Properties.MaxValue != DateTime.MinValue && d > Properties.MaxValue) d = Properties.MaxValue;
                return d;
            }
            return value;
        }
        protected override PopupBaseForm CreatePopupForm() { return new PopupDateEditForm(this); }
    }

    /// <summary>Numeric editor with up/down buttons; the value stays within MinValue..MaxValue when a range is set.</summary>
    public class BaseSpinEdit : ButtonEdit
    {
        internal event SpinEventHandler Spin;
        protected override IEnumerable<EditorButton> DefaultButtons()
        {
            yield return new EditorButton(ButtonPredefines.SpinDown);
            yield return new EditorButton(ButtonPredefines.SpinUp);
        }
        protected override void OnButtonClick(EditorButton button)
        {
            base.OnButtonClick(button);
            if (button.Kind == ButtonPredefines.SpinUp || button.Kind == ButtonPredefines.Up || button.Kind == ButtonPredefines.Plus) DoSpin(true);
            else if (button.Kind == ButtonPredefines.SpinDown || button.Kind == ButtonPredefines.Down || button.Kind == ButtonPredefines.Minus) DoSpin(false);
        }
        protected void DoSpin(bool up)
        {
            if (Properties.ReadOnly) return;
            var e = new SpinEventArgs(up);
            if (Spin != null) Spin(this, e);
            if (!e.Handled) OnSpin(up);
        }
        protected virtual void OnSpin(bool up) { }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled) return;
            if (e.KeyCode == Keys.Up) { DoSpin(true); e.Handled = true; }
            else if (e.KeyCode == Keys.Down) { DoSpin(false); e.Handled = true; }
        }
        protected override void OnMouseWheel(MouseEventArgs e) { base.OnMouseWheel(e); if (ContainsFocus && e.Delta != 0) DoSpin(e.Delta > 0); }
    }

    public class SpinEventArgs : EventArgs
    {
        public SpinEventArgs(bool isSpinUp) { IsSpinUp = isSpinUp; }
        internal bool IsSpinUp { get; private set; }
        public bool Handled { get; set; }
    }
    public delegate void SpinEventHandler(object sender, SpinEventArgs e);

    public class SpinEdit : BaseSpinEdit
    {
        public SpinEdit() { }
        public override string EditorTypeName { get { return "SpinEdit"; } }
        public new RepositoryItemSpinEdit Properties { get { return base.Properties as RepositoryItemSpinEdit; } }
        public decimal Value
        {
            get { try { return EditValue == null || EditValue is DBNull ? 0m : Convert.ToDecimal(EditValue); } catch (FormatException) { return 0m; } }
            set { EditValue = value; }
        }
        public event EventHandler ValueChanged { add { EditValueChanged += value; } remove { EditValueChanged -= value; } }
        protected override object NormalizeValue(object value)
        {
            if (value == null || value is DBNull) return value;
            decimal d;
            if (value is string)
            {
                if (!decimal.TryParse((string)value, NumberStyles.Any, CultureInfo.CurrentCulture, out d)) return null;
            }
            else
            {
                try { d = Convert.ToDecimal(value); } catch (Exception) { return value; }
            }
            if (!Properties.IsFloatValue) d = Math.Round(d);
            return Properties.Clamp(d);
        }
        protected override bool TryParseText(string text, out object value)
        {
            decimal d;
            if (decimal.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out d)) { value = d; return true; }
            value = null;
            return text.Length == 0;
        }
        protected override string GetEditText()
        {
            if (EditValue == null || EditValue is DBNull) return Properties.NullText;
            var mask = Properties.Mask;
            if (!string.IsNullOrEmpty(mask.EditMask) && mask.MaskType == Mask.MaskType.Numeric)
                try { return Value.ToString(mask.EditMask, CultureInfo.CurrentCulture); } catch (FormatException) { }
            return Properties.GetDisplayText(EditValue);
        }
        protected override void OnSpin(bool up) { Value = Properties.Clamp(Value + (up ? Properties.Increment : -Properties.Increment)); }
    }

    /// <summary>Time-of-day editor; up/down changes the minutes.</summary>
    public class TimeEdit : BaseSpinEdit
    {
        public TimeEdit() { }
        public override string EditorTypeName { get { return "TimeEdit"; } }
        public new RepositoryItemTimeEdit Properties { get { return base.Properties as RepositoryItemTimeEdit; } }
        public DateTime Time
        {
            get { return EditValue is DateTime ? (DateTime)EditValue : (EditValue is TimeSpan ? DateTime.MinValue.Add((TimeSpan)EditValue) : DateTime.MinValue); }
            set { EditValue = value; }
        }
        protected override bool LiveUpdate { get { return false; } }
        protected override bool TryParseText(string text, out object value)
        {
            DateTime d;
            var mask = Properties.Mask.EditMask;
            if (!string.IsNullOrEmpty(mask) && DateTime.TryParseExact(text, mask, CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault, out d)) { value = d; return true; }
            if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault, out d)) { value = d; return true; }
            value = null;
            return false;
        }
        protected override string GetEditText()
        {
            if (!(EditValue is DateTime)) return Properties.NullText;
            var mask = Properties.Mask.EditMask;
            return !string.IsNullOrEmpty(mask) ? ((DateTime)EditValue).ToString(mask) : ((DateTime)EditValue).ToString("T");
        }
        protected override void OnSpin(bool up) { Time = Time.AddMinutes(up ? 1 : -1); }
    }

    /// <summary>Color editor; the popup offers the color dialog.</summary>
    public class ColorEdit : PopupBaseEdit
    {
        public override string EditorTypeName { get { return "ColorEdit"; } }
        public new RepositoryItemColorEdit Properties { get { return base.Properties as RepositoryItemColorEdit; } }
        public Color Color { get { return EditValue is Color ? (Color)EditValue : Color.Empty; } set { EditValue = value; } }
        protected override bool IsTextReadOnly() { return true; }
        public override void ShowPopup()
        {
            using (var d = new ColorDialog { Color = Color })
                if (d.ShowDialog(FindForm()) == DialogResult.OK) Color = d.Color;
        }
    }

    /// <summary>Check box editor; the edit value is ValueChecked/ValueUnchecked/ValueGrayed of its properties.</summary>
    public class BaseCheckEdit : BaseEdit
    {
        readonly CheckBox box = new CheckBox();
        bool syncing;
        public BaseCheckEdit()
        {
            box.Dock = DockStyle.Fill;
            box.BackColor = Color.Transparent;
            box.AutoCheck = false;
            box.Click += (s, e) => { if (!Properties.ReadOnly) Toggle(); };
            Forward(box);
            Controls.Add(box);
            BackColor = Color.Transparent;
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }
        public new BaseRepositoryItemCheckEdit Properties { get { return base.Properties as BaseRepositoryItemCheckEdit; } }
        public bool AutoSizeInLayoutControl { get; set; }
        public event EventHandler CheckedChanged { add { Properties.CheckedChanged += value; } remove { Properties.CheckedChanged -= value; } }
        public event EventHandler CheckStateChanged { add { Properties.CheckStateChanged += value; } remove { Properties.CheckStateChanged -= value; } }
        public bool Checked { get { return CheckState == CheckState.Checked; } set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; } }
        public CheckState CheckState
        {
            get { return Properties.GetCheckState(EditValue); }
            set { EditValue = Properties.GetValueByCheckState(value); }
        }
        public override string Text { get { return Properties.Caption; } set { Properties.Caption = value; } }
        /// <summary>What a user's click does: next check state (grayed included when allowed).</summary>
        public void Toggle()
        {
            var s = CheckState;
            CheckState = s == CheckState.Unchecked ? CheckState.Checked : (s == CheckState.Checked && Properties.AllowGrayed ? CheckState.Indeterminate : CheckState.Unchecked);
        }
        protected override void OnEditValueChanged()
        {
            bool wasChecked = box.CheckState == CheckState.Checked;
            var oldState = box.CheckState;
            base.OnEditValueChanged();
            if (box.CheckState != oldState) Properties.RaiseCheckStateChanged(this);
            if ((box.CheckState == CheckState.Checked) != wasChecked) Properties.RaiseCheckedChanged(this);
        }
        protected override void DoUpdateDisplay()
        {
            if (syncing) return;
            syncing = true;
            try
            {
                box.CheckState = Properties.GetCheckState(EditValue);
                box.Text = Properties.Caption;
                box.Enabled = Enabled;
                var h = Properties.GlyphAlignment;
                box.CheckAlign = h == HorzAlignment.Far ? ContentAlignment.MiddleRight : h == HorzAlignment.Center ? ContentAlignment.MiddleCenter : ContentAlignment.MiddleLeft;
            }
            finally { syncing = false; }
        }
        protected override void ApplyAppearance() { base.ApplyAppearance(); Properties.Appearance.ApplyTo(box); }
        protected override void OnPropertiesCreated() { base.OnPropertiesCreated(); base.EditValue = false; }
    }

    public class CheckEdit : BaseCheckEdit
    {
        public CheckEdit() { Size = new Size(75, 19); }
        public override string EditorTypeName { get { return "CheckEdit"; } }
        public new RepositoryItemCheckEdit Properties { get { return base.Properties as RepositoryItemCheckEdit; } }
    }

    /// <summary>Shows an image; the edit value is the Image or its bytes.</summary>
    public class PictureEdit : BaseEdit
    {
        readonly PictureBox box = new PictureBox();
        Image image;
        public PictureEdit()
        {
            box.Dock = DockStyle.Fill;
            box.BackColor = Color.Transparent;
            Forward(box);
            Controls.Add(box);
            Size = new Size(100, 96);
        }
        public override string EditorTypeName { get { return "PictureEdit"; } }
        public new RepositoryItemPictureEdit Properties { get { return base.Properties as RepositoryItemPictureEdit; } }
        public Image Image { get { return image; } set { EditValue = value; } }
        public event EventHandler ImageChanged;
        protected override void OnEditValueChanged() { base.OnEditValueChanged(); if (ImageChanged != null) ImageChanged(this, EventArgs.Empty); }
        protected override void DoUpdateDisplay()
        {
            var v = EditValue;
            image = v as Image;
            var bytes = v as byte[];
            if (image == null && bytes != null && bytes.Length > 0)
            {
                try { image = Image.FromStream(new MemoryStream(bytes)); } catch (ArgumentException) { image = null; }
            }
            box.Image = image;
            switch (Properties.SizeMode)
            {
                case PictureSizeMode.Stretch: case PictureSizeMode.StretchHorizontal: case PictureSizeMode.StretchVertical: box.SizeMode = PictureBoxSizeMode.StretchImage; break;
                case PictureSizeMode.Zoom: case PictureSizeMode.Squeeze: box.SizeMode = PictureBoxSizeMode.Zoom; break;
                default: box.SizeMode = PictureBoxSizeMode.CenterImage; break;
            }
        }
        protected override void ApplyAppearance() { base.ApplyAppearance(); if (Properties.Appearance.Options.UseBackColor) box.BackColor = Properties.Appearance.BackColor; }
    }

    /// <summary>Group of radio buttons built from Properties.Items; the edit value is the checked item's Value.</summary>
    public class RadioGroup : BaseEdit
    {
        readonly List<RadioButton> buttons = new List<RadioButton>();
        int lastIndex = -1;
        bool building;
        public RadioGroup() { Size = new Size(100, 96); }
        public override string EditorTypeName { get { return "RadioGroup"; } }
        public new RepositoryItemRadioGroup Properties { get { return base.Properties as RepositoryItemRadioGroup; } }
        public event EventHandler SelectedIndexChanged { add { Properties.SelectedIndexChanged += value; } remove { Properties.SelectedIndexChanged -= value; } }
        public int SelectedIndex
        {
            get { return Properties.Items.GetItemIndexByValue(EditValue); }
            set { EditValue = value >= 0 && value < Properties.Items.Count ? Properties.Items[value].Value : null; }
        }
        protected override void OnPropertiesChanged() { Rebuild(); base.OnPropertiesChanged(); }
        protected override void OnPropertiesCreated() { base.OnPropertiesCreated(); Rebuild(); }
        protected override void OnResize(EventArgs e) { base.OnResize(e); Layout2(); }
        void Rebuild()
        {
            if (building) return;
            building = true;
            try
            {
                if (buttons.Count == Properties.Items.Count)
                {
                    for (int i = 0; i < buttons.Count; i++) { buttons[i].Text = Properties.Items[i].Description; buttons[i].Enabled = Properties.Items[i].Enabled; }
                }
                else
                {
                    foreach (var b in buttons) { Controls.Remove(b); b.Dispose(); }
                    buttons.Clear();
                    for (int i = 0; i < Properties.Items.Count; i++)
                    {
                        var item = Properties.Items[i];
                        var rb = new RadioButton { Text = item.Description, Enabled = item.Enabled, AutoCheck = false, Tag = i, BackColor = Color.Transparent };
                        rb.Click += (s, e) => { if (!Properties.ReadOnly) SelectedIndex = (int)((RadioButton)s).Tag; };
                        Forward(rb);
                        buttons.Add(rb);
                        Controls.Add(rb);
                    }
                }
                Properties.Appearance.ApplyTo(this);
                Layout2();
            }
            finally { building = false; }
        }
        void Layout2()
        {
            if (buttons.Count == 0) return;
            int cols = Properties.Columns > 0 ? Properties.Columns : buttons.Count;
            int rows = (buttons.Count + cols - 1) / cols;
            int w = Math.Max(1, (Width - 4) / cols), h = Math.Max(1, (Height - 4) / rows);
            for (int i = 0; i < buttons.Count; i++)
                buttons[i].Bounds = new Rectangle(2 + (i % cols) * w, 2 + (i / cols) * h, w, h);
        }
        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            int i = SelectedIndex;
            if (i != lastIndex) { lastIndex = i; Properties.RaiseSelectedIndexChanged(this); }
        }
        protected override void DoUpdateDisplay()
        {
            int sel = SelectedIndex;
            for (int i = 0; i < buttons.Count; i++) buttons[i].Checked = i == sel;
        }
    }

    public class ToolTipControllerShowEventArgs : EventArgs
    {
        public string ToolTip { get; set; } = "";
        public string Title { get; set; } = "";
        internal Control SelectedControl { get; set; }
    }

    public class TrackBarValueToolTipEventArgs : EventArgs
    {
        public TrackBarValueToolTipEventArgs(ToolTipControllerShowEventArgs showArgs) { ShowArgs = showArgs; }
        public ToolTipControllerShowEventArgs ShowArgs { get; private set; }
    }
    public delegate void TrackBarValueToolTipEventHandler(object sender, TrackBarValueToolTipEventArgs e);

    /// <summary>Slider drawn by hand: a track and a thumb for Value between Properties.Minimum and Maximum; dragging,
    /// the wheel and the Move* methods change the value.</summary>
    public class TrackBarControl : BaseEdit, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
        readonly ToolTip valueTip = new ToolTip();
        bool dragging;
        public TrackBarControl()
        {
            SetStyle(ControlStyles.Selectable, true);
            Size = new Size(104, 45);
        }
        public override string EditorTypeName { get { return "TrackBarControl"; } }
        public new RepositoryItemTrackBar Properties { get { return base.Properties as RepositoryItemTrackBar; } }
        public event TrackBarValueToolTipEventHandler BeforeShowValueToolTip;
        public event EventHandler ValueChanged { add { EditValueChanged += value; } remove { EditValueChanged -= value; } }
        internal event EventHandler Scroll;
        public int Value
        {
            get { return EditValue == null || EditValue is DBNull ? Properties.Minimum : Convert.ToInt32(EditValue); }
            set { EditValue = value; }
        }
        protected override void OnPropertiesCreated() { base.OnPropertiesCreated(); base.EditValue = 0; }
        protected override object NormalizeValue(object value)
        {
            if (value == null || value is DBNull) return Properties.Minimum;
            try { return Properties.Clamp(Convert.ToInt32(value)); } catch (Exception) { return Properties.Minimum; }
        }
        protected override void OnPropertiesChanged() { if (EditValue != null && Properties.Clamp(Value) != Value) Value = Properties.Clamp(Value); base.OnPropertiesChanged(); }
        public void MoveRight() { Value = Value + Properties.SmallChange; }
        public void MoveLeft() { Value = Value - Properties.SmallChange; }
        public void MoveLargeRight() { Value = Value + Properties.LargeChange; }
        public void MoveLargeLeft() { Value = Value - Properties.LargeChange; }
        public void MoveEnd() { Value = Properties.Maximum; }
        bool Vertical { get { return Properties.Orientation == Orientation.Vertical; } }
        Rectangle TrackRect { get { return Vertical ? new Rectangle(Width / 2 - 2, 8, 4, Math.Max(1, Height - 16)) : new Rectangle(8, Height / 2 - 2, Math.Max(1, Width - 16), 4); } }
        int ValueToPos(int v)
        {
            var r = TrackRect; int range = Math.Max(1, Properties.Maximum - Properties.Minimum);
            return Vertical ? r.Bottom - (int)((long)(v - Properties.Minimum) * r.Height / range) : r.Left + (int)((long)(v - Properties.Minimum) * r.Width / range);
        }
        int PosToValue(Point p)
        {
            var r = TrackRect; int range = Properties.Maximum - Properties.Minimum;
            double f = Vertical ? (double)(r.Bottom - p.Y) / r.Height : (double)(p.X - r.Left) / r.Width;
            return Properties.Clamp(Properties.Minimum + (int)Math.Round(f * range));
        }
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode) { case Keys.Left: case Keys.Right: case Keys.Up: case Keys.Down: case Keys.PageUp: case Keys.PageDown: return true; }
            return base.IsInputKey(keyData);
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && !Properties.ReadOnly) { Focus(); dragging = true; Value = PosToValue(e.Location); ShowValueTip(); OnScroll(); }
            base.OnMouseDown(e);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (dragging) { Value = PosToValue(e.Location); ShowValueTip(); OnScroll(); }
            base.OnMouseMove(e);
        }
        protected override void OnMouseUp(MouseEventArgs e) { dragging = false; valueTip.Hide(this); base.OnMouseUp(e); }
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (!Properties.ReadOnly && e.Delta != 0) { Value = Value + (e.Delta > 0 ? Properties.SmallChange : -Properties.SmallChange); OnScroll(); }
            base.OnMouseWheel(e);
        }
        void OnScroll() { if (Scroll != null) Scroll(this, EventArgs.Empty); }
        void ShowValueTip()
        {
            if (!Properties.ShowValueToolTip || !IsHandleCreated) return;
            var args = new ToolTipControllerShowEventArgs { ToolTip = Value.ToString(), SelectedControl = this };
            if (BeforeShowValueToolTip != null) BeforeShowValueToolTip(this, new TrackBarValueToolTipEventArgs(args));
            int pos = ValueToPos(Value);
            valueTip.Show(args.ToolTip, this, Vertical ? Width : pos, Vertical ? pos : 0, 1500);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            var r = TrackRect;
            g.FillRectangle(SystemBrushes.ControlDark, r);
            int pos = ValueToPos(Value);
            var thumb = Vertical ? new Rectangle(r.Left - 6, pos - 4, 16, 8) : new Rectangle(pos - 4, r.Top - 6, 8, 16);
            using (var b = new SolidBrush(Enabled ? (ForeColor.IsEmpty ? SystemColors.Highlight : ForeColor) : SystemColors.GrayText)) g.FillRectangle(b, thumb);
            if (Focused) ControlPaint.DrawFocusRectangle(g, ClientRectangle);
        }
        protected override void Dispose(bool disposing) { if (disposing) valueTip.Dispose(); base.Dispose(disposing); }
    }

    public class ListBoxControl : BaseStyleControl, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
        readonly ListBox box = new ListBox();
        public ListBoxControl() { box.Dock = DockStyle.Fill; box.IntegralHeight = false; Controls.Add(box); box.SelectedIndexChanged += (s, e) => OnSelectedIndexChanged(e); box.DoubleClick += (s, e) => OnDoubleClick(e); box.Click += (s, e) => OnClick(e); }
        public ListBox.ObjectCollection Items { get { return box.Items; } }
        public int SelectedIndex { get { return box.SelectedIndex; } set { box.SelectedIndex = value; } }
        public object SelectedItem { get { return box.SelectedItem; } set { box.SelectedItem = value; } }
        public object SelectedValue { get { return box.SelectedValue; } set { box.SelectedValue = value; } }
        public object DataSource { get { return box.DataSource; } set { box.DataSource = value; } }
        public string DisplayMember { get { return box.DisplayMember; } set { box.DisplayMember = value; } }
        public string ValueMember { get { return box.ValueMember; } set { box.ValueMember = value; } }
        public event EventHandler SelectedIndexChanged;
        protected virtual void OnSelectedIndexChanged(EventArgs e) { if (SelectedIndexChanged != null) SelectedIndexChanged(this, e); }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); box.Font = Font; }
    }

    public class VScrollBar : System.Windows.Forms.VScrollBar { }

    /// <summary>Panel with the suite's border styles and appearance.</summary>
    public class PanelControl : Panel, ISupportInitialize
    {
        readonly AppearanceObject appearance = new AppearanceObject();
        BorderStyles borderStyle;
        public PanelControl()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            appearance.Changed += (s, e) => { appearance.ApplyTo(this); Invalidate(); };
        }
        public AppearanceObject Appearance { get { return appearance; } }
        public new BorderStyles BorderStyle { get { return borderStyle; } set { borderStyle = value; Invalidate(); } }
        internal Image ContentImage { get; set; }
        public void BeginInit() { SuspendLayout(); }
        public void EndInit() { ResumeLayout(); }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (ContentImage != null) e.Graphics.DrawImage(ContentImage, 0, 0, Width, Height);
            if (borderStyle != BorderStyles.NoBorder)
                using (var p = new Pen(appearance.Options.UseBorderColor ? appearance.BorderColor : SystemColors.ControlDark)) e.Graphics.DrawRectangle(p, 0, 0, Width - 1, Height - 1);
        }
    }

    public class GroupCaptionImageOptions
    {
        public Image Image { get; set; }
        public GroupElementLocation Location { get; set; }
        public Padding Padding { get; set; }
    }

    /// <summary>Panel with a caption bar at its top.</summary>
    public class GroupControl : PanelControl
    {
        readonly AppearanceObject appearanceCaption = new AppearanceObject();
        bool showCaption = true;
        public GroupControl() { appearanceCaption.Changed += (s, e) => { PerformLayout(); Invalidate(); }; }
        public AppearanceObject AppearanceCaption { get { return appearanceCaption; } }
        public bool ShowCaption { get { return showCaption; } set { showCaption = value; PerformLayout(); Invalidate(); } }
        public GroupCaptionImageOptions CaptionImageOptions { get; } = new GroupCaptionImageOptions();
        public Image CaptionImage { get { return CaptionImageOptions.Image; } set { CaptionImageOptions.Image = value; Invalidate(); } }
        int CaptionHeight { get { return showCaption ? (appearanceCaption.IsFontSet ? appearanceCaption.Font : Font).Height + 6 : 0; } }
        public override Rectangle DisplayRectangle
        {
            get { var r = base.DisplayRectangle; int h = CaptionHeight; return new Rectangle(r.X + 2, r.Y + h, Math.Max(0, r.Width - 4), Math.Max(0, r.Height - h - 2)); }
        }
        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Invalidate(); }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!showCaption) return;
            var r = new Rectangle(0, 0, Width, CaptionHeight);
            using (var b = new SolidBrush(appearanceCaption.Options.UseBackColor ? appearanceCaption.BackColor : SystemColors.ControlLight)) e.Graphics.FillRectangle(b, r);
            var ci = CaptionImageOptions.Image;
            if (ci != null)
            {
                int h = Math.Min(ci.Height, r.Height - 2), w = ci.Height > 0 ? ci.Width * h / ci.Height : 0;
                int x = CaptionImageOptions.Location == GroupElementLocation.AfterText ? r.Right - w - 4 : r.Left + 4;
                e.Graphics.DrawImage(ci, x, r.Top + (r.Height - h) / 2, w, h);
                if (CaptionImageOptions.Location != GroupElementLocation.AfterText) r = new Rectangle(r.Left + w + 4, r.Top, r.Width - w - 4, r.Height);
            }
            using (var b = new SolidBrush(appearanceCaption.Options.UseForeColor && !appearanceCaption.ForeColor.IsEmpty ? appearanceCaption.ForeColor : ForeColor))
            using (var sf = appearanceCaption.TextOptions.GetStringFormat())
            {
                if (appearanceCaption.TextOptions.HAlignment == HorzAlignment.Default) sf.Alignment = StringAlignment.Near;
                e.Graphics.DrawString(Text ?? "", appearanceCaption.IsFontSet ? appearanceCaption.Font : Font, b, Rectangle.Inflate(r, -4, 0), sf);
            }
        }
    }

    public class XtraScrollableControl : ScrollableControl
    {
        readonly AppearanceObject appearance = new AppearanceObject();
        public XtraScrollableControl()
        {
            AutoScroll = true;
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
            appearance.Changed += (s, e) => appearance.ApplyTo(this);
        }
        public AppearanceObject Appearance { get { return appearance; } }
        public bool FireScrollEventOnMouseWheel { get; set; }
        public bool AlwaysScrollActiveControlIntoView { get; set; } = true;
        protected override void OnMouseWheel(MouseEventArgs e) { base.OnMouseWheel(e); if (FireScrollEventOnMouseWheel) OnScroll(new ScrollEventArgs(ScrollEventType.ThumbPosition, -AutoScrollPosition.Y)); }
    }

    /// <summary>Form with the suite's look and feel.</summary>
    public class XtraForm : Form
    {
        public XtraForm() { IconOptions = new FormIconOptions(this); }
        public FormBorderEffect FormBorderEffect { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public FormIconOptions IconOptions { get; private set; }
    }

    /// <summary>The form's icon and whether the caption shows it; both go straight to the form.</summary>
    public class FormIconOptions
    {
        readonly Form form;
        internal FormIconOptions(Form form) { this.form = form; }
        public Icon Icon { get { return form.Icon; } set { form.Icon = value; } }
        public bool ShowIcon { get { return form.ShowIcon; } set { form.ShowIcon = value; } }
    }



    public class SplitGroupPanel : GroupControl
    {
        public SplitGroupPanel() { ShowCaption = false; BorderStyle = BorderStyles.NoBorder; }
        int minSize = 25;
        /// <summary>Smallest size of the panel along the split.</summary>
        public int MinSize
        {
            get { return minSize; }
            set
            {
                minSize = value;
                var sc = Parent != null ? Parent.Parent as SplitContainer : null;
                if (sc == null) return;
                try { if (sc.Panel1 == Parent) sc.Panel1MinSize = value; else sc.Panel2MinSize = value; } catch (ArgumentException) { } catch (InvalidOperationException) { }
            }
        }
    }

    /// <summary>Two panels with a movable splitter, laid out by a Windows Forms SplitContainer.</summary>
    public class SplitContainerControl : BaseStyleControl, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
        readonly SplitContainer split = new SplitContainer();
        readonly SplitGroupPanel panel1 = new SplitGroupPanel(), panel2 = new SplitGroupPanel();
        public SplitContainerControl()
        {
            split.Dock = DockStyle.Fill;
            // the first panel keeps its size when the control is resized; the second one takes the rest
            split.FixedPanel = FixedPanel.Panel1;
            panel1.Dock = DockStyle.Fill; panel2.Dock = DockStyle.Fill;
            split.Panel1.Controls.Add(panel1); split.Panel2.Controls.Add(panel2);
            Controls.Add(split);
            split.SplitterMoved += (s, e) => { if (SplitterPositionChanged != null) SplitterPositionChanged(this, EventArgs.Empty); if (SplitterMoved != null) SplitterMoved(this, EventArgs.Empty); };
            Size = new Size(400, 200);
        }
        internal event EventHandler SplitterPositionChanged;
        public event EventHandler SplitterMoved;
        public SplitGroupPanel Panel1 { get { return panel1; } }
        public SplitGroupPanel Panel2 { get { return panel2; } }
        public bool Horizontal { get { return split.Orientation == Orientation.Vertical; } set { split.Orientation = value ? Orientation.Vertical : Orientation.Horizontal; } }
        public int SplitterPosition { get { return split.SplitterDistance; } set { try { split.SplitterDistance = value; } catch (InvalidOperationException) { } } }
    }

}

namespace DevExpress.XtraEditors.Container
{
    /// <summary>Control that hosts in-place editors (grid).</summary>
    public class EditorContainer : Control
    {
        public DevExpress.Utils.Menu.IDXMenuManager MenuManager { get; set; }
    }
}

namespace DevExpress.XtraEditors.Popup
{
    /// <summary>Drop-down window of a popup editor. The chosen value is handed back through ResultValue.</summary>
    public class PopupBaseForm : Form
    {
        public PopupBaseForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            KeyPreview = true;
            Size = new Size(200, 150);
        }
        internal PopupBaseEdit OwnerEdit { get; set; }
        internal bool HasResult;
        internal object ResultValue;
        /// <summary>Loads the owner's items/rows and current value into the window.</summary>
        internal virtual void FillFromOwner() { HasResult = false; ResultValue = null; }
        internal void Accept(object value) { HasResult = true; ResultValue = value; if (OwnerEdit != null) OwnerEdit.ClosePopup(PopupCloseMode.Normal); }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Escape && OwnerEdit != null) { OwnerEdit.CancelPopup(); e.Handled = true; }
        }
        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            if (OwnerEdit != null && OwnerEdit.IsPopupOpen && OwnerEdit.Properties.CloseOnOuterMouseClick) OwnerEdit.ClosePopup(PopupCloseMode.Cancel);
        }
    }

    internal class PopupListBoxForm : PopupBaseForm
    {
        readonly ListBox list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        readonly ComboBoxEdit owner;
        public PopupListBoxForm(ComboBoxEdit owner)
        {
            this.owner = owner;
            Controls.Add(list);
            list.Click += (s, e) => { if (list.SelectedIndex >= 0) Accept(owner.Properties.Items[list.SelectedIndex]); };
            list.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter && list.SelectedIndex >= 0) Accept(owner.Properties.Items[list.SelectedIndex]); };
        }
        internal override void FillFromOwner()
        {
            base.FillFromOwner();
            list.Items.Clear();
            foreach (var i in owner.Properties.Items) list.Items.Add(i);
            list.SelectedIndex = owner.SelectedIndex;
            Height = Math.Max(1, Math.Min(owner.Properties.DropDownRows, Math.Max(1, list.Items.Count))) * list.ItemHeight + 4;
            owner.Properties.AppearanceDropDown.ApplyTo(list);
        }
    }

    internal class PopupCheckedListForm : PopupBaseForm
    {
        readonly CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, IntegralHeight = false, CheckOnClick = true };
        readonly CheckedComboBoxEdit owner;
        readonly Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
        public PopupCheckedListForm(CheckedComboBoxEdit owner)
        {
            this.owner = owner;
            Controls.Add(list); Controls.Add(ok);
            ok.Click += (s, e) =>
            {
                for (int i = 0; i < list.Items.Count; i++) owner.Properties.Items[i].CheckState = list.GetItemCheckState(i);
                var vals = new List<string>();
                foreach (var v in owner.Properties.Items.GetCheckedValues()) vals.Add(Convert.ToString(v));
                Accept(string.Join(owner.Properties.SeparatorChar.ToString(), vals));
            };
        }
        internal override void FillFromOwner()
        {
            base.FillFromOwner();
            list.Items.Clear();
            foreach (CheckedListBoxItem i in owner.Properties.Items) list.Items.Add(i, i.CheckState);
        }
    }

    /// <summary>Drop-down of a look-up editor: the data-source rows in the editor's columns (or its display field).</summary>
    public class PopupLookUpEditForm : PopupBaseForm
    {
        readonly ListView view = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };
        readonly LookUpEdit owner;
        public PopupLookUpEditForm(LookUpEdit ownerEdit)
        {
            owner = ownerEdit;
            Controls.Add(view);
            view.ItemActivate += (s, e) => AcceptSelected();
            view.MouseClick += (s, e) => AcceptSelected();
            view.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) AcceptSelected(); };
        }
        void AcceptSelected()
        {
            if (view.SelectedIndices.Count == 0) return;
            var p = (RepositoryItemLookUpEditBase)((PopupBaseEdit)owner).Properties;
            Accept(p.GetKeyValue((int)view.SelectedItems[0].Tag));
        }
        internal int SelectedIndex
        {
            get { return view.SelectedItems.Count > 0 ? (int)view.SelectedItems[0].Tag : -1; }
            set
            {
                foreach (ListViewItem it in view.Items) it.Selected = (int)it.Tag == value;
                if (value >= 0 && value < view.Items.Count) view.EnsureVisible(value);
            }
        }
        internal override void FillFromOwner()
        {
            base.FillFromOwner();
            var p = owner.Properties;
            var a = p.Accessor;
            view.BeginUpdate();
            try
            {
                view.Columns.Clear(); view.Items.Clear();
                var cols = new List<LookUpColumnInfo>();
                foreach (LookUpColumnInfo c in p.Columns) if (c.Visible) cols.Add(c);
                if (cols.Count == 0) cols.Add(new LookUpColumnInfo(p.DisplayMember, p.DisplayMember));
                foreach (var c in cols) view.Columns.Add(c.Caption ?? c.FieldName, c.Width > 20 ? c.Width : Math.Max(60, Width / cols.Count - 4));
                view.HeaderStyle = p.ShowHeader ? ColumnHeaderStyle.Nonclickable : ColumnHeaderStyle.None;
                for (int i = 0; i < a.Count; i++)
                {
                    var cells = new string[cols.Count];
                    for (int c = 0; c < cols.Count; c++)
                    {
                        object v = string.IsNullOrEmpty(cols[c].FieldName) ? a.List[i] : a.GetValue(i, cols[c].FieldName);
                        var fi = new FormatInfo { FormatType = cols[c].FormatType, FormatString = cols[c].FormatString };
                        cells[c] = fi.GetDisplayText(v);
                    }
                    view.Items.Add(new ListViewItem(cells) { Tag = i });
                }
            }
            finally { view.EndUpdate(); }
            SelectedIndex = owner.ItemIndex;
            Height = Math.Min(p.DropDownRows, Math.Max(1, a.Count)) * (Font.Height + 6) + (p.ShowHeader ? Font.Height + 10 : 4);
            p.AppearanceDropDown.ApplyTo(view);
        }
    }

    internal class PopupDateEditForm : PopupBaseForm
    {
        readonly MonthCalendar calendar = new MonthCalendar { MaxSelectionCount = 1 };
        readonly DateEdit owner;
        public PopupDateEditForm(DateEdit owner)
        {
            this.owner = owner;
            Controls.Add(calendar);
            calendar.DateSelected += (s, e) =>
            {
                var old = owner.DateTime;
                Accept(e.Start.Date + (old == DateTime.MinValue ? TimeSpan.Zero : old.TimeOfDay));
            };
        }
        internal override void FillFromOwner()
        {
            base.FillFromOwner();
            var d = owner.DateTime == DateTime.MinValue ? DateTime.Today : owner.DateTime;
            calendar.SetDate(d);
            calendar.ShowToday = owner.Properties.ShowToday;
            ClientSize = calendar.Size;
        }
    }
}
