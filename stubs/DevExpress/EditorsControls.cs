// Stand-in for the DevExpress WinForms suite (XtraEditors.Controls: editor items, buttons, event args), written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraEditors;

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }
    public enum ButtonPredefines { Glyph, Close, Right, Left, Up, Down, Ellipsis, Undo, Redo, Delete, Plus, Minus, Search, Clear, OK, Combo, SpinUp, SpinDown, SpinLeft, SpinRight, DropDown }
    public enum CheckStyles { Default, Standard, Radio, Style1, Style2, Style3, Style4, Style5, Style6, Style7, Style8, Style9, Style10, Style11, Style12, Style13, Style14, Style15, Style16, UserDefined, UserDefined2 }
    public enum PictureSizeMode { Clip, Stretch, Zoom, StretchHorizontal, StretchVertical, Squeeze }
    public enum ShowDropDown { Never, SingleClick, DoubleClick }
    public enum StyleIndeterminate { Grayed, Inactive, InactiveChecked, Unchecked }
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    public class ChangingEventArgs : CancelEventArgs
    {
        public ChangingEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
        public ChangingEventArgs(object oldValue, object newValue, bool cancel) : base(cancel) { OldValue = oldValue; NewValue = newValue; }
        public object OldValue { get; private set; }
        public object NewValue { get; set; }
    }
    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

    public class EditorButton
    {
        public EditorButton() { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        public ButtonPredefines Kind { get; set; }
        public string Caption { get; set; } = "";
        public Image Image { get; set; }
        public ImageLocation ImageLocation { get; set; }
        public int Width { get; set; } = -1;
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        internal bool IsLeft { get; set; }
        public string ToolTip { get; set; } = "";
        public object Tag { get; set; }
        public int Index { get { return Collection != null ? Collection.IndexOf(this) : -1; } }
        internal EditorButtonCollection Collection;
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class EditorButtonCollection : CollectionBase
    {
        internal event EventHandler CollectionChanged;
        /// <summary>The item's default buttons: they stay implicit (the editor draws them) until code reaches for one by index, as Buttons[0] of a fresh item is its default button.</summary>
        internal Func<EditorButton[]> Defaults;
        public EditorButton this[int index] { get { if (List.Count == 0 && Defaults != null) AddRange(Defaults()); return (EditorButton)List[index]; } }
        public int Add(EditorButton button) { button.Collection = this; return List.Add(button); }
        public void AddRange(EditorButton[] buttons) { foreach (var b in buttons) Add(b); }
        public int IndexOf(EditorButton button) { return List.IndexOf(button); }
        public void Remove(EditorButton button) { List.Remove(button); }
        protected override void OnClearComplete() { Changed(); }
        protected override void OnInsertComplete(int index, object value) { Changed(); }
        protected override void OnRemoveComplete(int index, object value) { Changed(); }
        void Changed() { if (CollectionChanged != null) CollectionChanged(this, EventArgs.Empty); }
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; private set; }
    }
    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class ComboBoxItem
    {
        public ComboBoxItem(object value) { Value = value; }
        public object Value { get; set; }
        public override string ToString() { return Value == null ? "" : Value.ToString(); }
    }

    /// <summary>Items of a combo box; every change is reported so the owning editor can refresh.</summary>
    public class ComboBoxItemCollection : CollectionBase
    {
        int updateCount;
        internal event CollectionChangeEventHandler CollectionChanged;
        public ComboBoxItemCollection() { }
        public object this[int index] { get { return List[index]; } set { List[index] = value; } }
        public virtual int Add(object item) { return List.Add(item); }
        public virtual void AddRange(object[] items) { BeginUpdate(); try { foreach (var i in items) Add(i); } finally { EndUpdate(); } }
        public void AddRange(ICollection items) { BeginUpdate(); try { foreach (var i in items) Add(i); } finally { EndUpdate(); } }
        public void Insert(int index, object item) { List.Insert(index, item); }
        public void Remove(object item) { List.Remove(item); }
        public bool Contains(object item) { return IndexOf(item) >= 0; }
        public int IndexOf(object item)
        {
            for (int i = 0; i < List.Count; i++)
            {
                var v = List[i];
                if (Equals(v, item)) return i;
                var ci = v as ComboBoxItem;
                if (ci != null && Equals(ci.Value, item)) return i;
            }
            return -1;
        }
        public void BeginUpdate() { updateCount++; }
        public void EndUpdate() { if (--updateCount <= 0) { updateCount = 0; Changed(); } }
        protected override void OnClearComplete() { Changed(); }
        protected override void OnInsertComplete(int index, object value) { Changed(); }
        protected override void OnRemoveComplete(int index, object value) { Changed(); }
        protected override void OnSetComplete(int index, object oldValue, object newValue) { Changed(); }
        void Changed() { if (updateCount == 0 && CollectionChanged != null) CollectionChanged(this, new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null)); }
    }

    public class ImageComboBoxItem : ComboBoxItem
    {
        public ImageComboBoxItem() : base(null) { }
        public ImageComboBoxItem(object value) : base(value) { Description = Convert.ToString(value); }
        public ImageComboBoxItem(string description, object value) : base(value) { Description = description; }
        public ImageComboBoxItem(string description, object value, int imageIndex) : base(value) { Description = description; ImageIndex = imageIndex; }
        public ImageComboBoxItem(string description, int imageIndex) : base(null) { Description = description; ImageIndex = imageIndex; }
        public string Description { get; set; } = "";
        public int ImageIndex { get; set; } = -1;
        public override string ToString() { return Description; }
    }

    public class ImageComboBoxItemCollection : ComboBoxItemCollection
    {
        public new ImageComboBoxItem this[int index] { get { return (ImageComboBoxItem)List[index]; } set { List[index] = value; } }
        public void AddRange(ImageComboBoxItem[] items) { base.AddRange(items); }
        internal ImageComboBoxItem GetItem(object value)
        {
            foreach (ImageComboBoxItem i in List) if (DevExpress.Data.ListAccessor.ValuesEqual(i.Value, value)) return i;
            return null;
        }
    }

    public class CheckedListBoxItem
    {
        public CheckedListBoxItem() { }
        public CheckedListBoxItem(object value) { Value = value; }
        public CheckedListBoxItem(object value, bool isChecked) { Value = value; CheckState = isChecked ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked; }
        public CheckedListBoxItem(object value, string description) { Value = value; Description = description; }
        public CheckedListBoxItem(object value, string description, System.Windows.Forms.CheckState state) { Value = value; Description = description; CheckState = state; }
        public object Value { get; set; }
        public string Description { get; set; }
        public System.Windows.Forms.CheckState CheckState { get; set; }
        public bool Enabled { get; set; } = true;
        public override string ToString() { return Description ?? Convert.ToString(Value); }
    }

    public class CheckedListBoxItemCollection : CollectionBase
    {
        internal event EventHandler ItemsChanged;
        public CheckedListBoxItem this[int index] { get { return (CheckedListBoxItem)List[index]; } }
        public int Add(CheckedListBoxItem item) { return List.Add(item); }
        public int Add(object value) { return List.Add(value as CheckedListBoxItem ?? new CheckedListBoxItem(value)); }
        public int Add(object value, bool isChecked) { return List.Add(new CheckedListBoxItem(value, isChecked)); }
        public int Add(object value, string description) { return List.Add(new CheckedListBoxItem(value, description)); }
        public void AddRange(CheckedListBoxItem[] items) { foreach (var i in items) Add(i); }
        /// <summary>Values of the checked items.</summary>
        public List<object> GetCheckedValues()
        {
            var r = new List<object>();
            foreach (CheckedListBoxItem i in List) if (i.CheckState == System.Windows.Forms.CheckState.Checked) r.Add(i.Value);
            return r;
        }
        public CheckedListBoxItem this[object value]
        {
            get { foreach (CheckedListBoxItem i in List) if (DevExpress.Data.ListAccessor.ValuesEqual(i.Value, value)) return i; return null; }
        }
        protected override void OnClearComplete() { Changed(); }
        protected override void OnInsertComplete(int index, object value) { Changed(); }
        protected override void OnRemoveComplete(int index, object value) { Changed(); }
        void Changed() { if (ItemsChanged != null) ItemsChanged(this, EventArgs.Empty); }
    }

    public class LookUpColumnInfo
    {
        public LookUpColumnInfo() { }
        public LookUpColumnInfo(string fieldName) { FieldName = fieldName; Caption = fieldName; }
        public LookUpColumnInfo(string fieldName, string caption) { FieldName = fieldName; Caption = caption; }
        public LookUpColumnInfo(string fieldName, int width) { FieldName = fieldName; Caption = fieldName; Width = width; }
        public LookUpColumnInfo(string fieldName, string caption, int width) { FieldName = fieldName; Caption = caption; Width = width; }
        public LookUpColumnInfo(string fieldName, string caption, int width, FormatType formatType, string formatString, bool visible, HorzAlignment alignment)
        {
            FieldName = fieldName; Caption = caption; Width = width; FormatType = formatType; FormatString = formatString; Visible = visible; Alignment = alignment;
        }
        public LookUpColumnInfo(string fieldName, string caption, int width, FormatType formatType, string formatString, bool visible, HorzAlignment alignment, DevExpress.Data.ColumnSortOrder sortOrder)
            : this(fieldName, caption, width, formatType, formatString, visible, alignment) { SortOrder = sortOrder; }
        public LookUpColumnInfo(string fieldName, string caption, int width, FormatType formatType, string formatString, bool visible, HorzAlignment alignment, DevExpress.Data.ColumnSortOrder sortOrder, DefaultBoolean allowSort)
            : this(fieldName, caption, width, formatType, formatString, visible, alignment) { SortOrder = sortOrder; }
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public int Width { get; set; } = 20;
        public bool Visible { get; set; } = true;
        public FormatType FormatType { get; set; }
        internal string FormatString { get; set; }
        public HorzAlignment Alignment { get; set; }
        public DevExpress.Data.ColumnSortOrder SortOrder { get; set; }
    }

    public class LookUpColumnInfoCollection : CollectionBase
    {
        public LookUpColumnInfo this[int index] { get { return (LookUpColumnInfo)List[index]; } }
        public LookUpColumnInfo this[string fieldName] { get { foreach (LookUpColumnInfo c in List) if (c.FieldName == fieldName) return c; return null; } }
        public int Add(LookUpColumnInfo column) { return List.Add(column); }
        public void AddRange(LookUpColumnInfo[] columns) { foreach (var c in columns) Add(c); }
    }

    public class ProcessNewValueEventArgs : EventArgs
    {
        public ProcessNewValueEventArgs(object displayValue) { DisplayValue = displayValue; }
        public object DisplayValue { get; set; }
        public bool Handled { get; set; }
    }
    public delegate void ProcessNewValueEventHandler(object sender, ProcessNewValueEventArgs e);

    public class RadioGroupItem
    {
        public RadioGroupItem() { }
        public RadioGroupItem(object value, string description) { Value = value; Description = description; }
        public RadioGroupItem(object value, string description, bool enabled) { Value = value; Description = description; Enabled = enabled; }
        public RadioGroupItem(object value, string description, bool enabled, object tag) { Value = value; Description = description; Enabled = enabled; Tag = tag; }
        public object Value { get; set; }
        public string Description { get; set; } = "";
        public bool Enabled { get; set; } = true;
        public object Tag { get; set; }
    }

    public class RadioGroupItemCollection : CollectionBase
    {
        internal event EventHandler CollectionChanged;
        public RadioGroupItem this[int index] { get { return (RadioGroupItem)List[index]; } }
        public int Add(RadioGroupItem item) { return List.Add(item); }
        public void AddRange(RadioGroupItem[] items) { foreach (var i in items) Add(i); }
        internal int GetItemIndexByValue(object value)
        {
            for (int i = 0; i < List.Count; i++) if (DevExpress.Data.ListAccessor.ValuesEqual(this[i].Value, value)) return i;
            return -1;
        }
        protected override void OnClearComplete() { Changed(); }
        protected override void OnInsertComplete(int index, object value) { Changed(); }
        protected override void OnRemoveComplete(int index, object value) { Changed(); }
        void Changed() { if (CollectionChanged != null) CollectionChanged(this, EventArgs.Empty); }
    }

    public class BeforeShowMenuEventArgs : EventArgs
    {
        public BeforeShowMenuEventArgs(DevExpress.Utils.Menu.DXPopupMenu menu, System.Drawing.Point location) { Menu = menu; Location = location; }
        public DevExpress.Utils.Menu.DXPopupMenu Menu { get; private set; }
        public System.Drawing.Point Location { get; private set; }
    }
    public delegate void BeforeShowMenuEventHandler(object sender, BeforeShowMenuEventArgs e);


    public class CustomDisplayTextEventArgs : EventArgs
    {
        public CustomDisplayTextEventArgs(object value, string displayText) { Value = value; DisplayText = displayText; }
        public object Value { get; private set; }
        public string DisplayText { get; set; }
    }
    public delegate void CustomDisplayTextEventHandler(object sender, CustomDisplayTextEventArgs e);

    public class CloseUpEventArgs : EventArgs
    {
        public CloseUpEventArgs(object value, bool acceptValue, PopupCloseMode closeMode) { Value = value; AcceptValue = acceptValue; CloseMode = closeMode; }
        public object Value { get; set; }
        internal bool AcceptValue { get; set; }
        internal PopupCloseMode CloseMode { get; private set; }
    }
    public delegate void CloseUpEventHandler(object sender, CloseUpEventArgs e);

    public class ClosedEventArgs : EventArgs
    {
        public ClosedEventArgs(PopupCloseMode closeMode) { CloseMode = closeMode; }
        internal PopupCloseMode CloseMode { get; private set; }
    }
    public delegate void ClosedEventHandler(object sender, ClosedEventArgs e);
}
