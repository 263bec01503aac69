// Stand-in for the DevExpress WinForms suite (XtraEditors.Repository, Registrator, ViewInfo, Drawing, Mask: editor settings shared by stand-alone and in-grid editors), written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Registrator;

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, DateTime, DateTimeAdvancingCaret, Numeric, RegEx, Regular, Simple, Custom, TimeSpan }

    /// <summary>Input mask of a text editor. Numeric/DateTime masks also give the display format.</summary>
    public class MaskProperties
    {
        public event EventHandler Changed;
        MaskType maskType; string editMask = "";
        public MaskType MaskType { get { return maskType; } set { maskType = value; OnChanged(); } }
        public string EditMask { get { return editMask; } set { editMask = value ?? ""; OnChanged(); } }
        public bool UseMaskAsDisplayFormat { get; set; }
        internal bool IgnoreMaskBlank { get; set; } = true;
        internal bool SaveLiteral { get; set; } = true;
        internal bool ShowPlaceHolders { get; set; } = true;
        public bool AutoComplete { get; set; }
        public CultureInfo Culture { get; set; }
        /// <summary>Sets a mask setting by name ("mask": the edit mask).</summary>
        public void Set(string property, object value)
        {
            if (string.Equals(property, "mask", StringComparison.OrdinalIgnoreCase)) { if (maskType == MaskType.None) maskType = MaskType.Numeric; EditMask = Convert.ToString(value); }
        }
        void OnChanged() { if (Changed != null) Changed(this, EventArgs.Empty); }
        public void Assign(MaskProperties source)
        {
            if (source == null) return;
            maskType = source.maskType; editMask = source.editMask; UseMaskAsDisplayFormat = source.UseMaskAsDisplayFormat;
            IgnoreMaskBlank = source.IgnoreMaskBlank; SaveLiteral = source.SaveLiteral; ShowPlaceHolders = source.ShowPlaceHolders; Culture = source.Culture;
            OnChanged();
        }
        /// <summary>Formats a value by the mask where the mask is a .NET format (numeric, date).</summary>
        internal string Format(object value)
        {
            if (value == null || value is DBNull) return "";
            var f = value as IFormattable;
            if (f != null && !string.IsNullOrEmpty(editMask) && (maskType == MaskType.Numeric || maskType == MaskType.DateTime || maskType == MaskType.DateTimeAdvancingCaret))
            {
                try { return f.ToString(editMask, Culture ?? CultureInfo.CurrentCulture); } catch (FormatException) { }
            }
            return Convert.ToString(value, Culture ?? CultureInfo.CurrentCulture);
        }
    }
}

namespace DevExpress.XtraEditors.Registrator
{
    [AttributeUsage(AttributeTargets.Class)]
    public class UserRepositoryItemAttribute : Attribute
    {
        public UserRepositoryItemAttribute(string registerMethodName) { RegisterMethodName = registerMethodName; }
        internal string RegisterMethodName { get; private set; }
    }

    /// <summary>Binds an editor name to the editor class and its repository-item class.</summary>
    public class EditorClassInfo
    {
        public EditorClassInfo(string name, Type editorType, Type propertiesType, Type viewInfoType, DevExpress.XtraEditors.Drawing.BaseEditPainter painter, bool designTimeVisible, Image image)
        {
            Name = name; EditorType = editorType; PropertiesType = propertiesType; ViewInfoType = viewInfoType; Painter = painter; DesignTimeVisible = designTimeVisible; Image = image;
        }
        public EditorClassInfo(string name, Type editorType, Type propertiesType, Type viewInfoType, DevExpress.XtraEditors.Drawing.BaseEditPainter painter, bool designTimeVisible)
            : this(name, editorType, propertiesType, viewInfoType, painter, designTimeVisible, null) { }
        public string Name { get; private set; }
        internal Type EditorType { get; private set; }
        internal Type PropertiesType { get; private set; }
        internal Type ViewInfoType { get; private set; }
        public DevExpress.XtraEditors.Drawing.BaseEditPainter Painter { get; private set; }
        internal bool DesignTimeVisible { get; private set; }
        public Image Image { get; private set; }
        internal DevExpress.XtraEditors.Repository.RepositoryItem CreateRepositoryItem() { return (DevExpress.XtraEditors.Repository.RepositoryItem)Activator.CreateInstance(PropertiesType); }
        internal BaseEdit CreateEditor() { return (BaseEdit)Activator.CreateInstance(EditorType); }
    }

    public class EditorClassInfoCollection : CollectionBase
    {
        public EditorClassInfo this[int index] { get { return (EditorClassInfo)List[index]; } }
        public EditorClassInfo this[string name]
        {
            get { foreach (EditorClassInfo i in List) if (i.Name == name) return i; return null; }
        }
        /// <summary>A later registration under the same name replaces the earlier one.</summary>
        public int Add(EditorClassInfo info)
        {
            for (int i = 0; i < List.Count; i++) if (((EditorClassInfo)List[i]).Name == info.Name) { List[i] = info; return i; }
            return List.Add(info);
        }
        public bool Contains(string name) { return this[name] != null; }
    }

    public class EditorRegistrationInfo
    {
        static readonly EditorRegistrationInfo defaultInfo = new EditorRegistrationInfo();
        public static EditorRegistrationInfo Default { get { return defaultInfo; } }
        readonly EditorClassInfoCollection editors = new EditorClassInfoCollection();
        public EditorClassInfoCollection Editors { get { return editors; } }
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    public class BaseEditViewInfo
    {
        public BaseEditViewInfo(DevExpress.XtraEditors.Repository.RepositoryItem item) { Item = item; }
        public DevExpress.XtraEditors.Repository.RepositoryItem Item { get; private set; }
    }
    public class LookUpEditViewInfo : BaseEditViewInfo { public LookUpEditViewInfo(DevExpress.XtraEditors.Repository.RepositoryItem item) : base(item) { } }
}

namespace DevExpress.XtraEditors.Drawing
{
    public class BaseEditPainter { }
    public class LookUpEditPainter : BaseEditPainter { }
}

namespace DevExpress.XtraEditors.Repository
{
    public enum PlatformIndependentImageFormat { Default, Bmp, Gif, Jpeg, Png, Tiff }

    /// <summary>Settings of an editor. A stand-alone editor owns one; a grid column or tree list column shares one
    /// between its cells. Editor events are kept here and raised with the editor as sender.</summary>
    [ToolboxItem(false)]
    public class RepositoryItem : Component, ISupportInitialize
    {
        int updateCount;
        readonly AppearanceObject appearance = new AppearanceObject(), appearanceReadOnly = new AppearanceObject(), appearanceFocused = new AppearanceObject(), appearanceDisabled = new AppearanceObject();
        bool readOnly; BorderStyles borderStyle;

        public RepositoryItem()
        {
            appearance.Changed += (s, e) => OnPropertiesChanged();
        }

        public virtual string EditorTypeName { get { return ""; } }
        public string Name { get; set; } = "";
        public object Tag { get; set; }
        public AppearanceObject Appearance { get { return appearance; } }
        public AppearanceObject AppearanceReadOnly { get { return appearanceReadOnly; } }
        public AppearanceObject AppearanceFocused { get { return appearanceFocused; } }
        public AppearanceObject AppearanceDisabled { get { return appearanceDisabled; } }
        public bool AutoHeight { get; set; } = true;
        internal bool AllowFocused { get; set; } = true;
        public bool ReadOnly { get { return readOnly; } set { readOnly = value; OnPropertiesChanged(); } }
        public BorderStyles BorderStyle { get { return borderStyle; } set { borderStyle = value; OnPropertiesChanged(); } }
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        internal FormatInfo EditFormat { get; } = new FormatInfo();
        public int EditValueChangedDelay { get; set; }
        internal BaseEdit OwnerEdit { get; set; }
        internal bool IsLockUpdate { get { return updateCount > 0; } }

        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;
        public event EventHandler Leave;
        internal event EventHandler Enter;
        public event EventHandler Click;
        internal event CustomDisplayTextEventHandler CustomDisplayText;
        internal event EventHandler PropertiesChanged;

        internal void RaiseEditValueChanged(object sender) { if (EditValueChanged != null) EditValueChanged(sender, EventArgs.Empty); }
        internal void RaiseEditValueChanging(object sender, ChangingEventArgs e) { if (EditValueChanging != null) EditValueChanging(sender, e); }
        internal void RaiseLeave(object sender, EventArgs e) { if (Leave != null) Leave(sender, e); }
        internal void RaiseEnter(object sender, EventArgs e) { if (Enter != null) Enter(sender, e); }
        internal void RaiseClick(object sender, EventArgs e) { if (Click != null) Click(sender, e); }

        protected internal void OnPropertiesChanged() { if (updateCount == 0 && PropertiesChanged != null) PropertiesChanged(this, EventArgs.Empty); }
        public virtual void BeginUpdate() { updateCount++; }
        public virtual void EndUpdate() { if (--updateCount <= 0) { updateCount = 0; OnPropertiesChanged(); } }
        public virtual void BeginInit() { BeginUpdate(); }
        public virtual void EndInit() { EndUpdate(); }

        public virtual void Assign(RepositoryItem item)
        {
            if (item == null) return;
            BeginUpdate();
            try
            {
                appearance.Assign(item.appearance); appearanceReadOnly.Assign(item.appearanceReadOnly);
                appearanceFocused.Assign(item.appearanceFocused); appearanceDisabled.Assign(item.appearanceDisabled);
                AutoHeight = item.AutoHeight; AllowFocused = item.AllowFocused; readOnly = item.readOnly; borderStyle = item.borderStyle;
                DisplayFormat.Assign(item.DisplayFormat); EditFormat.Assign(item.EditFormat); EditValueChangedDelay = item.EditValueChangedDelay; Tag = item.Tag;
                EditValueChanged = item.EditValueChanged; EditValueChanging = item.EditValueChanging; Leave = item.Leave; Enter = item.Enter; Click = item.Click;
                CustomDisplayText = item.CustomDisplayText;
            }
            finally { EndUpdate(); }
        }

        /// <summary>Text shown for a value: the DisplayFormat, then the CustomDisplayText handlers.</summary>
        public virtual string GetDisplayText(object editValue) { return GetDisplayText(DisplayFormat, editValue); }
        public virtual string GetDisplayText(FormatInfo format, object editValue)
        {
            string text = FormatValue(format, editValue);
            if (CustomDisplayText != null)
            {
                var e = new CustomDisplayTextEventArgs(editValue, text);
                CustomDisplayText(OwnerEdit ?? (object)this, e);
                text = e.DisplayText;
            }
            return text;
        }
        protected virtual string FormatValue(FormatInfo format, object editValue)
        {
            return format != null ? format.GetDisplayText(editValue) : Convert.ToString(editValue);
        }

        /// <summary>Creates a stand-alone editor of this kind carrying these settings.</summary>
        public virtual BaseEdit CreateEditor()
        {
            var info = EditorRegistrationInfo.Default.Editors[EditorTypeName];
            BaseEdit edit = info != null ? info.CreateEditor() : null;
            if (edit != null) edit.Properties.Assign(this);
            return edit;
        }
        internal static void RegisterBuiltIn(string name, Type editor, Type item)
        {
            if (!EditorRegistrationInfo.Default.Editors.Contains(name))
                EditorRegistrationInfo.Default.Editors.Add(new EditorClassInfo(name, editor, item, typeof(DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo), null, true, null));
        }
        static RepositoryItem()
        {
            RegisterBuiltIn("TextEdit", typeof(TextEdit), typeof(RepositoryItemTextEdit));
            RegisterBuiltIn("MemoEdit", typeof(MemoEdit), typeof(RepositoryItemMemoEdit));
            RegisterBuiltIn("ButtonEdit", typeof(ButtonEdit), typeof(RepositoryItemButtonEdit));
            RegisterBuiltIn("ComboBoxEdit", typeof(ComboBoxEdit), typeof(RepositoryItemComboBox));
            RegisterBuiltIn("ImageComboBoxEdit", typeof(ImageComboBoxEdit), typeof(RepositoryItemImageComboBox));
            RegisterBuiltIn("CheckedComboBoxEdit", typeof(CheckedComboBoxEdit), typeof(RepositoryItemCheckedComboBoxEdit));
            RegisterBuiltIn("LookUpEdit", typeof(LookUpEdit), typeof(RepositoryItemLookUpEdit));
            RegisterBuiltIn("DateEdit", typeof(DateEdit), typeof(RepositoryItemDateEdit));
            RegisterBuiltIn("TimeEdit", typeof(TimeEdit), typeof(RepositoryItemTimeEdit));
            RegisterBuiltIn("SpinEdit", typeof(SpinEdit), typeof(RepositoryItemSpinEdit));
            RegisterBuiltIn("CheckEdit", typeof(CheckEdit), typeof(RepositoryItemCheckEdit));
            RegisterBuiltIn("PictureEdit", typeof(PictureEdit), typeof(RepositoryItemPictureEdit));
            RegisterBuiltIn("ImageEdit", typeof(PictureEdit), typeof(RepositoryItemImageEdit));
            RegisterBuiltIn("RadioGroup", typeof(RadioGroup), typeof(RepositoryItemRadioGroup));
            RegisterBuiltIn("TrackBarControl", typeof(TrackBarControl), typeof(RepositoryItemTrackBar));
            RegisterBuiltIn("ColorEdit", typeof(ColorEdit), typeof(RepositoryItemColorEdit));
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        readonly MaskProperties mask = new MaskProperties();
        string nullText = ""; int maxLength; char passwordChar;
        public RepositoryItemTextEdit() { mask.Changed += (s, e) => OnPropertiesChanged(); }
        public override string EditorTypeName { get { return "TextEdit"; } }
        public MaskProperties Mask { get { return mask; } }
        public MaskProperties MaskSettings { get { return mask; } }
        public string NullText { get { return nullText; } set { nullText = value ?? ""; OnPropertiesChanged(); } }
        public int MaxLength { get { return maxLength; } set { maxLength = value; OnPropertiesChanged(); } }
        public char PasswordChar { get { return passwordChar; } set { passwordChar = value; OnPropertiesChanged(); } }
        internal bool UseSystemPasswordChar { get; set; }
        public DefaultBoolean AllowNullInput { get; set; }
        public bool UseReadOnlyAppearance { get; set; } = true;
        public event BeforeShowMenuEventHandler BeforeShowMenu;
        public override void Assign(RepositoryItem item)
        {
            BeginUpdate();
            try
            {
                base.Assign(item);
                var t = item as RepositoryItemTextEdit;
                if (t == null) return;
                mask.Assign(t.mask); nullText = t.nullText; maxLength = t.maxLength; passwordChar = t.passwordChar; AllowNullInput = t.AllowNullInput;
            }
            finally { EndUpdate(); }
        }
        protected override string FormatValue(FormatInfo format, object editValue)
        {
            if (editValue == null || editValue is DBNull) return nullText;
            if (mask.UseMaskAsDisplayFormat || (format != null && format.FormatType == FormatType.None)) { var s = mask.Format(editValue); if (s != null) return s; }
            return base.FormatValue(format, editValue);
        }
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        public override string EditorTypeName { get { return "MemoEdit"; } }
        internal ScrollBars ScrollBars { get; set; } = ScrollBars.Vertical;
        public bool WordWrap { get; set; } = true;
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        readonly EditorButtonCollection buttons = new EditorButtonCollection();
        TextEditStyles textEditStyle;
        public RepositoryItemButtonEdit() { buttons.CollectionChanged += (s, e) => OnPropertiesChanged(); buttons.Defaults = DefaultButtons; }
        internal virtual EditorButton[] DefaultButtons() { return new[] { new EditorButton(ButtonPredefines.Ellipsis) }; }
        public override string EditorTypeName { get { return "ButtonEdit"; } }
        public EditorButtonCollection Buttons { get { return buttons; } }
        public TextEditStyles TextEditStyle { get { return textEditStyle; } set { textEditStyle = value; OnPropertiesChanged(); } }
        public event ButtonPressedEventHandler ButtonClick;
        public event ButtonPressedEventHandler ButtonPressed;
        internal void RaiseButtonClick(object sender, ButtonPressedEventArgs e) { if (ButtonClick != null) ButtonClick(sender, e); }
        internal void RaiseButtonPressed(object sender, ButtonPressedEventArgs e) { if (ButtonPressed != null) ButtonPressed(sender, e); }
        public override void Assign(RepositoryItem item)
        {
            BeginUpdate();
            try
            {
                base.Assign(item);
                var b = item as RepositoryItemButtonEdit;
                if (b == null) return;
                buttons.Clear();
                foreach (EditorButton eb in b.buttons) buttons.Add(new EditorButton(eb.Kind) { Caption = eb.Caption, Image = eb.Image, Visible = eb.Visible, Enabled = eb.Enabled, IsLeft = eb.IsLeft, Tag = eb.Tag, Width = eb.Width, ToolTip = eb.ToolTip });
                textEditStyle = b.textEditStyle; ButtonClick = b.ButtonClick; ButtonPressed = b.ButtonPressed;
            }
            finally { EndUpdate(); }
        }
    }

    public class RepositoryItemPopupBase : RepositoryItemButtonEdit
    {
        internal override EditorButton[] DefaultButtons() { return new[] { new EditorButton(ButtonPredefines.Combo) }; }
        public ShowDropDown ShowDropDown { get; set; } = ShowDropDown.SingleClick;
        public bool ShowPopupShadow { get; set; } = true;
        public PopupWidthMode PopupWidthMode { get; set; }
        internal bool CloseOnOuterMouseClick { get; set; } = true;
        public AppearanceObject AppearanceDropDown { get; } = new AppearanceObject();
        internal event CancelEventHandler QueryPopUp;
        public event EventHandler Popup;
        public event CloseUpEventHandler CloseUp;
        public event ClosedEventHandler Closed;
        internal void RaiseQueryPopUp(object sender, CancelEventArgs e) { if (QueryPopUp != null) QueryPopUp(sender, e); }
        internal void RaisePopup(object sender) { if (Popup != null) Popup(sender, EventArgs.Empty); }
        internal void RaiseCloseUp(object sender, CloseUpEventArgs e) { if (CloseUp != null) CloseUp(sender, e); }
        internal void RaiseClosed(object sender, ClosedEventArgs e) { if (Closed != null) Closed(sender, e); }
        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            var p = item as RepositoryItemPopupBase;
            if (p == null) return;
            ShowDropDown = p.ShowDropDown; AppearanceDropDown.Assign(p.AppearanceDropDown); QueryPopUp = p.QueryPopUp; Popup = p.Popup; CloseUp = p.CloseUp; Closed = p.Closed;
        }
    }

    public class RepositoryItemComboBox : RepositoryItemPopupBase
    {
        readonly ComboBoxItemCollection items;
        public RepositoryItemComboBox() { items = CreateItemCollection(); items.CollectionChanged += (s, e) => OnPropertiesChanged(); }
        protected virtual ComboBoxItemCollection CreateItemCollection() { return new ComboBoxItemCollection(); }
        public override string EditorTypeName { get { return "ComboBoxEdit"; } }
        public ComboBoxItemCollection Items { get { return items; } }
        public int DropDownRows { get; set; } = 7;
        public bool AutoComplete { get; set; } = true;
        public bool Sorted { get; set; }
        public event EventHandler SelectedIndexChanged;
        internal event EventHandler SelectedValueChanged;
        public event ProcessNewValueEventHandler ProcessNewValue;
        internal void RaiseSelectedIndexChanged(object sender) { if (SelectedIndexChanged != null) SelectedIndexChanged(sender, EventArgs.Empty); }
        internal void RaiseSelectedValueChanged(object sender) { if (SelectedValueChanged != null) SelectedValueChanged(sender, EventArgs.Empty); }
        internal bool RaiseProcessNewValue(object sender, ProcessNewValueEventArgs e) { if (ProcessNewValue != null) ProcessNewValue(sender, e); return e.Handled; }
        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            var c = item as RepositoryItemComboBox;
            if (c == null) return;
            items.BeginUpdate(); items.Clear(); foreach (var i in c.items) items.Add(i); items.EndUpdate();
            DropDownRows = c.DropDownRows; SelectedIndexChanged = c.SelectedIndexChanged; SelectedValueChanged = c.SelectedValueChanged; ProcessNewValue = c.ProcessNewValue;
        }
    }

    public class RepositoryItemImageComboBox : RepositoryItemComboBox
    {
        protected override ComboBoxItemCollection CreateItemCollection() { return new ImageComboBoxItemCollection(); }
        public override string EditorTypeName { get { return "ImageComboBoxEdit"; } }
        public new ImageComboBoxItemCollection Items { get { return (ImageComboBoxItemCollection)base.Items; } }
        public object SmallImages { get; set; }
        public HorzAlignment GlyphAlignment { get; set; }
        public int DropDownItemHeight { get; set; }
        protected override string FormatValue(FormatInfo format, object editValue)
        {
            var item = Items.GetItem(editValue);
            return item != null ? item.Description : base.FormatValue(format, editValue);
        }
    }

    public class RepositoryItemCheckedComboBoxEdit : RepositoryItemPopupBase
    {
        readonly CheckedListBoxItemCollection items = new CheckedListBoxItemCollection();
        public override string EditorTypeName { get { return "CheckedComboBoxEdit"; } }
        public CheckedListBoxItemCollection Items { get { return items; } }
        public char SeparatorChar { get; set; } = ',';
        public object DataSource { get; set; }
        public string DisplayMember { get; set; } = "";
        public string ValueMember { get; set; } = "";
        public bool SelectAllItemVisible { get; set; } = true;
        public bool PopupSizeable { get; set; } = true;
        public bool ShowButtons { get; set; } = true;
        public bool ShowPopupCloseButton { get; set; } = true;
        /// <summary>Edit value is the checked values joined by the separator.</summary>
        protected override string FormatValue(FormatInfo format, object editValue)
        {
            var s = Convert.ToString(editValue);
            if (string.IsNullOrEmpty(s)) return NullText;
            var parts = s.Split(SeparatorChar);
            var texts = new List<string>();
            foreach (var p in parts)
            {
                var it = items[p.Trim()];
                texts.Add(it != null ? it.ToString() : p.Trim());
            }
            return string.Join(SeparatorChar + " ", texts);
        }
    }

    public class RepositoryItemLookUpEditBase : RepositoryItemPopupBase
    {
        object dataSource; string displayMember = "", valueMember = "";
        public object DataSource { get { return dataSource; } set { dataSource = value; OnPropertiesChanged(); } }
        public string DisplayMember { get { return displayMember; } set { displayMember = value ?? ""; OnPropertiesChanged(); } }
        public string ValueMember { get { return valueMember; } set { valueMember = value ?? ""; OnPropertiesChanged(); } }
        public event ProcessNewValueEventHandler ProcessNewValue;
        internal bool RaiseProcessNewValue(object sender, ProcessNewValueEventArgs e) { if (ProcessNewValue != null) ProcessNewValue(sender, e); return e.Handled; }
        internal DevExpress.Data.ListAccessor Accessor { get { return DevExpress.Data.ListAccessor.Create(dataSource, null); } }

        /// <summary>Index in the data source of the row whose ValueMember equals the value; with no ValueMember the row itself is the value.</summary>
        internal int GetIndexByKeyValue(object keyValue)
        {
            var a = Accessor;
            if (string.IsNullOrEmpty(valueMember))
            {
                for (int i = 0; i < a.Count; i++) if (Equals(a.List[i], keyValue)) return i;
                return -1;
            }
            return a.IndexOf(valueMember, keyValue);
        }
        internal object GetKeyValue(int index)
        {
            var a = Accessor;
            if (index < 0 || index >= a.Count) return null;
            return string.IsNullOrEmpty(valueMember) ? a.List[index] : a.GetValue(index, valueMember);
        }
        internal object GetDataSourceRowByKeyValue(object keyValue)
        {
            int i = GetIndexByKeyValue(keyValue);
            return i < 0 ? null : Accessor.List[i];
        }
        internal object GetDataSourceValue(object keyValue, string fieldName)
        {
            int i = GetIndexByKeyValue(keyValue);
            return i < 0 ? null : Accessor.GetValue(i, fieldName);
        }
        internal string GetRowDisplayText(DevExpress.Data.ListAccessor a, int index)
        {
            if (index < 0 || index >= a.Count) return "";
            object v = string.IsNullOrEmpty(displayMember) ? a.List[index] : a.GetValue(index, displayMember);
            return v == null || v is DBNull ? "" : Convert.ToString(v);
        }
        protected override string FormatValue(FormatInfo format, object editValue)
        {
            if (editValue == null || editValue is DBNull) return NullText;
            var a = Accessor;
            int i = GetIndexByKeyValue(editValue);
            if (i < 0) return NullText;
            return GetRowDisplayText(a, i);
        }
        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            var l = item as RepositoryItemLookUpEditBase;
            if (l == null) return;
            dataSource = l.dataSource; displayMember = l.displayMember; valueMember = l.valueMember; ProcessNewValue = l.ProcessNewValue;
        }
    }


    public class RepositoryItemLookUpEdit : RepositoryItemLookUpEditBase
    {
        readonly LookUpColumnInfoCollection columns = new LookUpColumnInfoCollection();
        public override string EditorTypeName { get { return "LookUpEdit"; } }
        public LookUpColumnInfoCollection Columns { get { return columns; } }
        public bool ShowHeader { get; set; } = true;
        public bool ShowFooter { get; set; } = true;
        public int DropDownRows { get; set; } = 7;
        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            var l = item as RepositoryItemLookUpEdit;
            if (l == null) return;
            columns.Clear();
            foreach (LookUpColumnInfo c in l.columns) columns.Add(c);
            ShowHeader = l.ShowHeader; ShowFooter = l.ShowFooter; DropDownRows = l.DropDownRows;
        }
    }

    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        internal override EditorButton[] DefaultButtons() { return new[] { new EditorButton(ButtonPredefines.SpinDown), new EditorButton(ButtonPredefines.SpinUp) }; }
        decimal minValue, maxValue;
        public override string EditorTypeName { get { return "SpinEdit"; } }
        public decimal MinValue { get { return minValue; } set { minValue = value; OnPropertiesChanged(); } }
        public decimal MaxValue { get { return maxValue; } set { maxValue = value; OnPropertiesChanged(); } }
        public decimal Increment { get; set; } = 1m;
        public string EditMask { get { return Mask.EditMask; } set { Mask.EditMask = value; } }
        public bool IsFloatValue { get; set; } = true;
        /// <summary>Keeps a value inside MinValue..MaxValue; both 0 means no limit.</summary>
        internal decimal Clamp(decimal v)
        {
            if (minValue == 0 && maxValue == 0) return v;
            if (v < minValue) v = minValue;
            if (v > maxValue && maxValue >= minValue) v = maxValue;
            return v;
        }
        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            var s = item as RepositoryItemSpinEdit;
            if (s == null) return;
            minValue = s.minValue; maxValue = s.maxValue; Increment = s.Increment; IsFloatValue = s.IsFloatValue;
        }
    }

    public class RepositoryItemTimeEdit : RepositoryItemButtonEdit
    {
        public RepositoryItemTimeEdit() { DisplayFormat.FormatType = FormatType.DateTime; DisplayFormat.FormatString = "T"; }
        public override string EditorTypeName { get { return "TimeEdit"; } }
        protected override string FormatValue(FormatInfo format, object editValue)
        {
            if (editValue is DateTime && !string.IsNullOrEmpty(Mask.EditMask)) return ((DateTime)editValue).ToString(Mask.EditMask);
            return base.FormatValue(format, editValue);
        }
    }

    public class CalendarAppearance : BaseAppearanceCollection
    {
        public AppearanceObject Header { get { return Get("Header"); } }
        public AppearanceObject WeekNumber { get { return Get("WeekNumber"); } }
        public AppearanceObject DayCell { get { return Get("DayCell"); } }
    }

    public class RepositoryItemDateEdit : RepositoryItemPopupBase
    {
        public RepositoryItemDateEdit() { DisplayFormat.FormatType = FormatType.DateTime; DisplayFormat.FormatString = "d"; EditFormat.FormatType = FormatType.DateTime; EditFormat.FormatString = "d"; }
        public override string EditorTypeName { get { return "DateEdit"; } }
        public DateTime MinValue { get; set; } = DateTime.MinValue;
        public DateTime MaxValue { get; set; } = DateTime.MinValue;
        public bool ShowToday { get; set; } = true;
        public RepositoryItemTimeEdit CalendarTimeProperties { get; } = new RepositoryItemTimeEdit();
        public CalendarAppearance AppearanceCalendar { get; } = new CalendarAppearance();
        protected override string FormatValue(FormatInfo format, object editValue)
        {
            if (editValue is DateTime && Mask.UseMaskAsDisplayFormat && !string.IsNullOrEmpty(Mask.EditMask)) return ((DateTime)editValue).ToString(Mask.EditMask);
            if (editValue == null || editValue is DBNull) return NullText;
            return format.GetDisplayText(editValue);
        }
        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            var d = item as RepositoryItemDateEdit;
            if (d == null) return;
            MinValue = d.MinValue; MaxValue = d.MaxValue;
        }
    }

    public class RepositoryItemColorEdit : RepositoryItemPopupBase
    {
        public override string EditorTypeName { get { return "ColorEdit"; } }
        public bool ShowWebColors { get; set; } = true;
        public bool ShowSystemColors { get; set; } = true;
        public bool ShowCustomColors { get; set; } = true;
        public bool ShowColorDialog { get; set; } = true;
        protected override string FormatValue(FormatInfo format, object editValue)
        {
            if (editValue is Color) { var c = (Color)editValue; return c.IsNamedColor ? c.Name : string.Format("{0}, {1}, {2}", c.R, c.G, c.B); }
            return base.FormatValue(format, editValue);
        }
    }

    public class BaseRepositoryItemCheckEdit : RepositoryItem
    {
        string caption = "";
        public string Caption { get { return caption; } set { caption = value ?? ""; OnPropertiesChanged(); } }
        public object ValueChecked { get; set; } = true;
        public object ValueUnchecked { get; set; } = false;
        internal object ValueGrayed { get; set; }
        public bool AllowGrayed { get; set; }
        public CheckStyles CheckStyle { get; set; }
        public StyleIndeterminate NullStyle { get; set; }
        public HorzAlignment GlyphAlignment { get; set; }
        public bool AutoWidth { get; set; }
        public event EventHandler CheckedChanged;
        public event EventHandler CheckStateChanged;
        internal void RaiseCheckedChanged(object sender) { if (CheckedChanged != null) CheckedChanged(sender, EventArgs.Empty); }
        internal void RaiseCheckStateChanged(object sender) { if (CheckStateChanged != null) CheckStateChanged(sender, EventArgs.Empty); }

        /// <summary>Check state that an edit value stands for.</summary>
        internal CheckState GetCheckState(object value)
        {
            if (ValuesEqual(value, ValueChecked)) return CheckState.Checked;
            if (ValuesEqual(value, ValueUnchecked)) return CheckState.Unchecked;
            if (value is bool) return (bool)value ? CheckState.Checked : CheckState.Unchecked;
            return AllowGrayed ? CheckState.Indeterminate : CheckState.Unchecked;
        }
        internal object GetValueByCheckState(CheckState state)
        {
            return state == CheckState.Checked ? ValueChecked : state == CheckState.Unchecked ? ValueUnchecked : ValueGrayed;
        }
        static bool ValuesEqual(object a, object b) { return DevExpress.Data.ListAccessor.ValuesEqual(a, b); }
        protected override string FormatValue(FormatInfo format, object editValue) { return GetCheckState(editValue) == CheckState.Checked ? "Checked" : "Unchecked"; }
        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            var c = item as BaseRepositoryItemCheckEdit;
            if (c == null) return;
            caption = c.caption; ValueChecked = c.ValueChecked; ValueUnchecked = c.ValueUnchecked; ValueGrayed = c.ValueGrayed; AllowGrayed = c.AllowGrayed; CheckStyle = c.CheckStyle;
            CheckedChanged = c.CheckedChanged; CheckStateChanged = c.CheckStateChanged;
        }
    }

    public class RepositoryItemCheckEdit : BaseRepositoryItemCheckEdit
    {
        public override string EditorTypeName { get { return "CheckEdit"; } }
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        public override string EditorTypeName { get { return "PictureEdit"; } }
        PictureSizeMode sizeMode;
        public PictureSizeMode SizeMode { get { return sizeMode; } set { sizeMode = value; OnPropertiesChanged(); } }
        public bool ShowMenu { get; set; } = true;
        public double ZoomAccelerationFactor { get; set; } = 1;
        public string NullText { get; set; } = "";
        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            var p = item as RepositoryItemPictureEdit;
            if (p != null) { sizeMode = p.sizeMode; ShowMenu = p.ShowMenu; }
        }
        protected override string FormatValue(FormatInfo format, object editValue) { return ""; }
    }

    public class RepositoryItemImageEdit : RepositoryItemPopupBase
    {
        public override string EditorTypeName { get { return "ImageEdit"; } }
        public PictureSizeMode SizeMode { get; set; }
        protected override string FormatValue(FormatInfo format, object editValue) { return ""; }
    }

    public class RepositoryItemRadioGroup : RepositoryItem
    {
        readonly RadioGroupItemCollection items = new RadioGroupItemCollection();
        public RepositoryItemRadioGroup() { items.CollectionChanged += (s, e) => OnPropertiesChanged(); }
        public override string EditorTypeName { get { return "RadioGroup"; } }
        public RadioGroupItemCollection Items { get { return items; } }
        public int Columns { get; set; }
        public event EventHandler SelectedIndexChanged;
        internal void RaiseSelectedIndexChanged(object sender) { if (SelectedIndexChanged != null) SelectedIndexChanged(sender, EventArgs.Empty); }
        protected override string FormatValue(FormatInfo format, object editValue)
        {
            int i = items.GetItemIndexByValue(editValue);
            return i < 0 ? "" : items[i].Description;
        }
        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            var r = item as RepositoryItemRadioGroup;
            if (r == null) return;
            items.Clear(); foreach (RadioGroupItem i in r.items) items.Add(i); Columns = r.Columns; SelectedIndexChanged = r.SelectedIndexChanged;
        }
    }

    public class RepositoryItemTrackBar : RepositoryItem
    {
        int minimum, maximum = 10;
        public override string EditorTypeName { get { return "TrackBarControl"; } }
        public int Minimum { get { return minimum; } set { minimum = value; OnPropertiesChanged(); } }
        public int Maximum { get { return maximum; } set { maximum = value; OnPropertiesChanged(); } }
        public int SmallChange { get; set; } = 1;
        public int LargeChange { get; set; } = 5;
        public TickStyle TickStyle { get; set; } = TickStyle.BottomRight;
        public Orientation Orientation { get; set; }
        public bool ShowValueToolTip { get; set; }
        public bool InvertLayout { get; set; }
        internal int Clamp(int v) { return Math.Max(minimum, Math.Min(maximum, v)); }
        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            var t = item as RepositoryItemTrackBar;
            if (t == null) return;
            minimum = t.minimum; maximum = t.maximum; SmallChange = t.SmallChange; LargeChange = t.LargeChange; TickStyle = t.TickStyle; Orientation = t.Orientation; ShowValueToolTip = t.ShowValueToolTip;
        }
    }

    /// <summary>Repository items held by a grid/tree control for its columns.</summary>
    public class RepositoryItemCollection : CollectionBase
    {
        public RepositoryItem this[int index] { get { return (RepositoryItem)List[index]; } }
        public RepositoryItem this[string name] { get { foreach (RepositoryItem r in List) if (r.Name == name) return r; return null; } }
        public int Add(RepositoryItem item) { return List.Contains(item) ? List.IndexOf(item) : List.Add(item); }
        public void AddRange(RepositoryItem[] items) { foreach (var i in items) Add(i); }
        public void Remove(RepositoryItem item) { List.Remove(item); }
        public bool Contains(RepositoryItem item) { return List.Contains(item); }
    }

}
