// Stand-in for the DevExpress WinForms suite (XtraGrid: grid control, grid/banded/layout views, columns, hit info, event args), written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid
{
    public enum FormatConditionEnum { None, Equal, NotEqual, Between, NotBetween, Less, Greater, GreaterOrEqual, LessOrEqual, Expression }
    public enum ColumnSortMode { Default, Value, DisplayText, Custom }

    /// <summary>Row appearance applied when a column's value meets a condition.</summary>
    public class StyleFormatCondition
    {
        public StyleFormatCondition() { }
        public StyleFormatCondition(FormatConditionEnum condition, GridColumn column, object tag, object value1) { Condition = condition; Column = column; Tag = tag; Value1 = value1; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public GridColumn Column { get; set; }
        public FormatConditionEnum Condition { get; set; }
        public object Value1 { get; set; }
        public object Value2 { get; set; }
        public bool ApplyToRow { get; set; }
        public bool Enabled { get; set; } = true;
        public object Tag { get; set; }
        internal bool Check(object value)
        {
            switch (Condition)
            {
                case FormatConditionEnum.Equal: return ListAccessor.ValuesEqual(value, Value1);
                case FormatConditionEnum.NotEqual: return !ListAccessor.ValuesEqual(value, Value1);
                case FormatConditionEnum.Less: return ListAccessor.Compare(value, Value1) < 0;
                case FormatConditionEnum.Greater: return ListAccessor.Compare(value, Value1) > 0;
                case FormatConditionEnum.LessOrEqual: return ListAccessor.Compare(value, Value1) <= 0;
                case FormatConditionEnum.GreaterOrEqual: return ListAccessor.Compare(value, Value1) >= 0;
                case FormatConditionEnum.Between: return ListAccessor.Compare(value, Value1) >= 0 && ListAccessor.Compare(value, Value2) <= 0;
                case FormatConditionEnum.NotBetween: return ListAccessor.Compare(value, Value1) < 0 || ListAccessor.Compare(value, Value2) > 0;
                default: return false;
            }
        }
    }

    public class StyleFormatConditionCollection : CollectionBase
    {
        public StyleFormatCondition this[int index] { get { return (StyleFormatCondition)List[index]; } }
        public int Add(StyleFormatCondition condition) { return List.Add(condition); }
        public void AddRange(StyleFormatCondition[] conditions) { foreach (var c in conditions) Add(c); }
    }

    public class GridSummaryItem
    {
        public GridSummaryItem() { }
        public GridSummaryItem(SummaryItemType summaryType, string fieldName, string displayFormat) { SummaryType = summaryType; FieldName = fieldName; DisplayFormat = displayFormat; }
        internal SummaryItemType SummaryType { get; set; }
        public string FieldName { get; set; }
        public string DisplayFormat { get; set; }
        public object Tag { get; set; }
    }

    public class GridGroupSummaryItem : GridSummaryItem
    {
        public GridGroupSummaryItem() { }
        public GridGroupSummaryItem(SummaryItemType summaryType, string fieldName, GridColumn showInGroupColumnFooter, string displayFormat) : base(summaryType, fieldName, displayFormat) { ShowInGroupColumnFooter = showInGroupColumnFooter; }
        internal GridColumn ShowInGroupColumnFooter { get; set; }
    }

    public class GridSummaryItemCollection : CollectionBase
    {
        public GridSummaryItem this[int index] { get { return (GridSummaryItem)List[index]; } }
        public int Add(GridSummaryItem item) { return List.Add(item); }
        public void AddRange(GridSummaryItem[] items) { foreach (var i in items) Add(i); }
    }

    /// <summary>Detail-level node of a grid (master-detail relations are kept, not shown).</summary>
    public class GridLevelNode
    {
        public string RelationName { get; set; } = "";
        public GridLevelNodeCollection Nodes { get { return nodes ?? (nodes = new GridLevelNodeCollection()); } }
        GridLevelNodeCollection nodes;
    }

    public class GridLevelNodeCollection : CollectionBase
    {
        public GridLevelNode this[int index] { get { return (GridLevelNode)List[index]; } }
        public int Add(GridLevelNode node) { return List.Add(node); }
        public void AddRange(GridLevelNode[] nodes) { foreach (var n in nodes) Add(n); }
    }

    /// <summary>Record navigator of a grid (not shown).</summary>
    [ToolboxItem(false)]
    public class ControlNavigator : Control
    {
        public ControlNavigator() { Visible = false; }
        public string TextStringFormat { get; set; } = "Record {0} of {1}";
    }

    public class ViewRepositoryCollection : CollectionBase
    {
        readonly GridControl owner;
        internal ViewRepositoryCollection(GridControl owner) { this.owner = owner; }
        public BaseView this[int index] { get { return (BaseView)List[index]; } }
        public int Add(BaseView view) { if (List.Contains(view)) return List.IndexOf(view); view.SetGridControl(owner); return List.Add(view); }
        public void AddRange(BaseView[] views) { foreach (var v in views) Add(v); }
        public bool Contains(BaseView view) { return List.Contains(view); }
    }

    /// <summary>Shows its main view's rows in a Windows Forms DataGridView (virtual mode): cell values, appearances,
    /// custom drawing and clicks go through the view.</summary>
    public class GridControl : DevExpress.XtraEditors.Container.EditorContainer, ISupportInitialize
    {
        internal readonly DataGridView Grid;
        readonly ViewRepositoryCollection views;
        readonly TextBox findBox = new TextBox { Dock = DockStyle.Top, Visible = false };
        object dataSource;
        BaseView mainView;
        int updateCount;
        bool initializing, syncing;
        readonly Dictionary<GridColumn, ButtonEdit> buttonEditors = new Dictionary<GridColumn, ButtonEdit>();

        internal const int InvalidRowHandle = int.MinValue;

        public GridControl()
        {
            views = new ViewRepositoryCollection(this);
            Grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                VirtualMode = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = false,
                RowHeadersWidth = 20,
                BackgroundColor = SystemColors.Window,
                AutoGenerateColumns = false,
                EditMode = DataGridViewEditMode.EditOnEnter,
            };
            Controls.Add(Grid);
            Controls.Add(findBox);
            findBox.TextChanged += (s, e) => { var v = mainView as ColumnView; if (v != null) v.FindFilterText = findBox.Text; };
            Grid.CellValueNeeded += Grid_CellValueNeeded;
            Grid.CellValuePushed += Grid_CellValuePushed;
            Grid.CellFormatting += Grid_CellFormatting;
            Grid.CellPainting += Grid_CellPainting;
            Grid.CurrentCellChanged += (s, e) => { if (!syncing && View != null && Grid.CurrentCell != null) View.SetFocus(Grid.CurrentCell.RowIndex, ColumnAt(Grid.CurrentCell.ColumnIndex), true); };
            Grid.SelectionChanged += (s, e) => { if (!syncing && View != null) View.SyncSelectionFromDisplay(SelectedDisplayRows()); };
            Grid.CellBeginEdit += Grid_CellBeginEdit;
            Grid.EditingControlShowing += (s, e) => { if (View != null) View.RaiseShownEditor(); };
            Grid.CurrentCellDirtyStateChanged += (s, e) => { if (Grid.IsCurrentCellDirty && Grid.CurrentCell is DataGridViewCheckBoxCell) Grid.CommitEdit(DataGridViewDataErrorContexts.Commit); };
            Grid.CellContentClick += Grid_CellContentClick;
            Grid.MouseDown += (s, e) => { var a = Translate(e); OnMouseDown(a); if (View != null) View.RaiseMouse(0, a); };
            Grid.MouseUp += (s, e) => { var a = Translate(e); OnMouseUp(a); if (View != null) View.RaiseMouse(1, a); };
            Grid.MouseMove += (s, e) => OnMouseMove(Translate(e));
            Grid.MouseClick += (s, e) => { var a = Translate(e); OnClick(a); if (View != null) { View.RaiseMouse(2, a); View.RaiseRowClick(a); } };
            Grid.MouseDoubleClick += (s, e) => { var a = Translate(e); OnDoubleClick(a); if (View != null) View.RaiseMouse(3, a); };
            Grid.KeyDown += (s, e) => { OnKeyDown(e); if (View != null) View.RaiseKeyDown(e); };
            Grid.KeyUp += (s, e) => OnKeyUp(e);
            Grid.KeyPress += (s, e) => OnKeyPress(e);
            Grid.Scroll += (s, e) => { if (e.ScrollOrientation == ScrollOrientation.VerticalScroll && View != null) View.RaiseTopRowChanged(); };
            Grid.DataError += (s, e) => { e.ThrowException = false; };
            Size = new Size(400, 200);
        }

        DXMouseEventArgs Translate(MouseEventArgs e) { return new DXMouseEventArgs(e.Button, e.Clicks, e.X + Grid.Left, e.Y + Grid.Top, e.Delta); }

        public object DataSource
        {
            get { return dataSource; }
            set
            {
                if (dataSource == value) { RefreshDataSource(); return; }
                dataSource = value;
                foreach (BaseView v in views) v.OnDataSourceChanged();
                if (mainView != null && !views.Contains(mainView)) mainView.OnDataSourceChanged();
                UpdateDisplay();
            }
        }
        internal string DataMember { get; set; } = "";
        public BaseView MainView
        {
            get { return mainView; }
            set
            {
                mainView = value;
                if (value != null) { value.SetGridControl(this); value.OnDataSourceChanged(); }
                UpdateDisplay();
            }
        }
        public ViewRepositoryCollection ViewCollection { get { return views; } }
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public GridLevelNode LevelTree { get; } = new GridLevelNode();
        public ControlNavigator EmbeddedNavigator { get; } = new ControlNavigator();
        public bool ShowOnlyPredefinedDetails { get; set; }

        public void BeginInit() { initializing = true; }
        public void EndInit() { initializing = false; UpdateDisplay(); }
        public void BeginUpdate() { updateCount++; }
        public void EndUpdate() { if (--updateCount <= 0) { updateCount = 0; UpdateDisplay(); } }
        /// <summary>Reloads the rows from the data source.</summary>
        public void RefreshDataSource()
        {
            var v = View;
            if (v != null) v.OnDataSourceChanged();
            UpdateDisplay();
        }

        internal ColumnView View { get { return mainView as ColumnView; } }
        internal bool IsLocked { get { return initializing || updateCount > 0; } }

        internal List<GridColumn> DisplayColumns = new List<GridColumn>();
        internal GridColumn ColumnAt(int index) { return index >= 0 && index < DisplayColumns.Count ? DisplayColumns[index] : null; }

        /// <summary>Rebuilds the display columns and row count from the main view.</summary>
        internal void UpdateDisplay()
        {
            if (IsLocked) return;
            var v = View;
            syncing = true;
            try
            {
                if (Grid.IsCurrentCellInEditMode) Grid.CancelEdit();
                var cols = v == null ? new List<GridColumn>() : v.OrderedVisibleColumns();
                // A column whose editor the code sets after the grid showed it (a check editor) is made again.
                if (!cols.SequenceEqual(DisplayColumns) || Grid.Columns.Count != cols.Count || cols.Any(c => c.DisplayedEdit != c.ColumnEdit))
                {
                    Grid.RowCount = 0;
                    Grid.Columns.Clear();
                    DisplayColumns = cols;
                    foreach (var c in cols) Grid.Columns.Add(CreateDisplayColumn(c));
                }
                else
                {
                    for (int i = 0; i < cols.Count; i++) ConfigureDisplayColumn(Grid.Columns[i], cols[i]);
                }
                if (v == null) { Grid.RowCount = 0; return; }
                var gv = v as GridView;
                Grid.ColumnHeadersVisible = gv == null || gv.OptionsView.ShowColumnHeaders;
                Grid.RowHeadersVisible = gv == null || gv.OptionsView.ShowIndicator;
                if (gv != null && gv.IndicatorWidth > 0) Grid.RowHeadersWidth = Math.Max(4, gv.IndicatorWidth);
                Grid.MultiSelect = gv != null && gv.OptionsSelection.MultiSelect;
                Grid.SelectionMode = gv != null && gv.OptionsSelection.MultiSelectMode == GridMultiSelectMode.CellSelect ? DataGridViewSelectionMode.CellSelect : DataGridViewSelectionMode.FullRowSelect;
                Grid.AutoSizeColumnsMode = gv == null || gv.OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
                Grid.ReadOnly = !v.OptionsBehavior.Editable || v.OptionsBehavior.ReadOnly;
                Grid.AllowUserToResizeColumns = gv == null || gv.OptionsCustomization.AllowColumnResizing;
                Grid.ScrollBars = gv == null ? ScrollBars.Both : (gv.HorzScrollVisibility == ScrollVisibility.Never ? (gv.VertScrollVisibility == ScrollVisibility.Never ? ScrollBars.None : ScrollBars.Vertical) : (gv.VertScrollVisibility == ScrollVisibility.Never ? ScrollBars.Horizontal : ScrollBars.Both));
                // Columns that fill the width scroll only vertically (as ColumnAutoWidth does); a horizontal
                // bar coming and going with the vertical one would lay the grid out again without end.
                if (Grid.AutoSizeColumnsMode == DataGridViewAutoSizeColumnsMode.Fill) Grid.ScrollBars &= ~ScrollBars.Horizontal;
                var rowApp = v.AppearanceFor("Row");
                if (rowApp.Options.UseFont && rowApp.IsFontSet) Grid.DefaultCellStyle.Font = rowApp.Font;
                var headApp = v.AppearanceFor("HeaderPanel");
                if (headApp.Options.UseFont && headApp.IsFontSet) Grid.ColumnHeadersDefaultCellStyle.Font = headApp.Font;
                if (headApp.Options.UseForeColor) Grid.ColumnHeadersDefaultCellStyle.ForeColor = headApp.ForeColor;
                var gridLine = v.AppearanceFor("HorzLine");
                if (gridLine.Options.UseBackColor) Grid.GridColor = gridLine.BackColor;
                if (gv != null && gv.RowHeight > 0) Grid.RowTemplate.Height = gv.RowHeight;
                if (gv != null && gv.ColumnPanelRowHeight > 0) { Grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing; Grid.ColumnHeadersHeight = gv.ColumnPanelRowHeight; }
                int count = v.RowCount;
                if (Grid.RowCount != count) { Grid.RowCount = 0; Grid.RowCount = count; }
                if (gv != null) gv.ApplyRowHeights();
                SyncFocusToDisplay();
                Grid.Invalidate();
            }
            finally { syncing = false; }
        }

        DataGridViewColumn CreateDisplayColumn(GridColumn c)
        {
            DataGridViewColumn dc;
            var edit = c.DisplayedEdit = c.ColumnEdit;
            var btn = edit as RepositoryItemButtonEdit;
            if (edit is BaseRepositoryItemCheckEdit || edit == null && c.ColumnType == typeof(bool)) dc = new DataGridViewCheckBoxColumn { ThreeState = false };
            else if (edit is RepositoryItemPictureEdit || edit is RepositoryItemImageEdit || edit == null && typeof(Image).IsAssignableFrom(c.ColumnType ?? typeof(object))) dc = new DataGridViewImageColumn { ImageLayout = DataGridViewImageCellLayout.Zoom };
            else if (btn != null && !(btn is RepositoryItemPopupBase) && btn.TextEditStyle == TextEditStyles.HideTextEditor) dc = new DataGridViewButtonColumn();
            else dc = new DataGridViewTextBoxColumn();
            ConfigureDisplayColumn(dc, c);
            return dc;
        }
        void ConfigureDisplayColumn(DataGridViewColumn dc, GridColumn c)
        {
            dc.HeaderText = c.OptionsColumn.ShowCaption ? c.GetCaption() : "";
            dc.Name = c.Name;
            if (c.MinWidth > 2) dc.MinimumWidth = c.MinWidth;
            else if (c.Width > 0 && c.Width < dc.MinimumWidth) dc.MinimumWidth = Math.Max(2, c.Width);
            if (c.Width > 0) dc.Width = Math.Max(c.Width, dc.MinimumWidth);
            dc.FillWeight = Math.Max(1, c.Width);
            dc.Resizable = c.OptionsColumn.FixedWidth || !c.OptionsColumn.AllowSize ? DataGridViewTriState.False : DataGridViewTriState.True;
            dc.SortMode = DataGridViewColumnSortMode.NotSortable;
            dc.ReadOnly = !c.OptionsColumn.AllowEdit || c.OptionsColumn.ReadOnly || (c.ColumnEdit != null && c.ColumnEdit.ReadOnly);
            var img = c.ImageOptions.Image ?? (View != null ? ImageCollection.GetImageListImage(View.ImagesInternal, c.ImageIndex) : null);
            dc.Tag = c;
            if (c.AppearanceHeader.Options.UseFont && c.AppearanceHeader.IsFontSet) dc.HeaderCell.Style.Font = c.AppearanceHeader.Font;
        }

        internal void SyncFocusToDisplay()
        {
            var v = View;
            if (v == null || Grid.RowCount == 0 || Grid.ColumnCount == 0) return;
            bool old = syncing;
            syncing = true;
            try
            {
                int row = v.FocusedRowHandle;
                if (row >= 0 && row < Grid.RowCount)
                {
                    int col = v.FocusedColumn != null ? DisplayColumns.IndexOf(v.FocusedColumn) : -1;
                    if (col < 0) col = Grid.CurrentCell != null ? Grid.CurrentCell.ColumnIndex : 0;
                    if (col < 0 || col >= Grid.ColumnCount) col = 0;
                    if (Grid.Columns[col].Visible) Grid.CurrentCell = Grid[col, row];
                }
                var selected = new HashSet<int>(v.GetSelectedRows());
                for (int i = 0; i < Grid.RowCount; i++)
                {
                    bool s = selected.Contains(i);
                    if (Grid.Rows[i].Selected != s) Grid.Rows[i].Selected = s;
                }
            }
            catch (InvalidOperationException) { }
            finally { syncing = old; }
        }

        List<int> SelectedDisplayRows()
        {
            var l = new List<int>();
            if (Grid.SelectionMode == DataGridViewSelectionMode.FullRowSelect) foreach (DataGridViewRow r in Grid.SelectedRows) l.Add(r.Index);
            else foreach (DataGridViewCell c in Grid.SelectedCells) if (!l.Contains(c.RowIndex)) l.Add(c.RowIndex);
            l.Sort();
            return l;
        }

        void Grid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            var v = View; var c = ColumnAt(e.ColumnIndex);
            if (v == null || c == null || e.RowIndex >= v.RowCount) return;
            object value = v.GetRowCellValue(e.RowIndex, c);
            var dc = Grid.Columns[e.ColumnIndex];
            if (dc is DataGridViewCheckBoxColumn)
            {
                var ce = c.ColumnEdit as BaseRepositoryItemCheckEdit;
                e.Value = ce != null ? ce.GetCheckState(value) == CheckState.Checked : (value is bool && (bool)value);
            }
            else if (dc is DataGridViewImageColumn)
            {
                var img = value as Image;
                var bytes = value as byte[];
                if (img == null && bytes != null && bytes.Length > 0) { try { img = Image.FromStream(new MemoryStream(bytes)); } catch (ArgumentException) { } }
                e.Value = img;
            }
            else e.Value = v.GetRowCellDisplayText(e.RowIndex, c);
        }

        void Grid_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            var v = View; var c = ColumnAt(e.ColumnIndex);
            if (v == null || c == null) return;
            object value = e.Value;
            var ce = c.ColumnEdit as BaseRepositoryItemCheckEdit;
            if (ce != null && value is bool) value = ce.GetValueByCheckState((bool)value ? CheckState.Checked : CheckState.Unchecked);
            v.SetRowCellValueByUser(e.RowIndex, c, value);
        }

        void Grid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            var v = View;
            if (v == null) return;
            // A cell made current by the grid itself (rows loaded, focus set from code) opens no editor.
            if (syncing) { e.Cancel = true; return; }
            var c = ColumnAt(e.ColumnIndex);
            if (c != null && v.FocusedColumn != c) v.SetFocus(e.RowIndex, c, true);
            e.Cancel = !v.RaiseShowingEditor();
        }

        void Grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            var c = ColumnAt(e.ColumnIndex);
            if (c == null || e.RowIndex < 0 || !(Grid.Columns[e.ColumnIndex] is DataGridViewButtonColumn)) return;
            var btn = c.ColumnEdit as RepositoryItemButtonEdit;
            if (btn == null) return;
            View.SetFocus(e.RowIndex, c, true);
            ButtonEdit editor;
            if (!buttonEditors.TryGetValue(c, out editor))
            {
                editor = (btn.CreateEditor() as ButtonEdit) ?? new ButtonEdit();
                editor.Properties.Assign(btn);
                buttonEditors[c] = editor;
            }
            editor.EditValue = View.GetRowCellValue(e.RowIndex, c);
            var button = btn.Buttons.Count > 0 ? btn.Buttons[0] : new EditorButton();
            editor.PerformClick(button);
        }

        void Grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            var v = View; var c = ColumnAt(e.ColumnIndex);
            if (v == null || c == null || e.RowIndex < 0 || e.RowIndex >= v.RowCount) return;
            var app = v.GetCellAppearance(e.RowIndex, c, Grid.Rows[e.RowIndex].Selected || Grid.CurrentCell != null && Grid.CurrentCell.RowIndex == e.RowIndex, Grid.CurrentCell != null && Grid.CurrentCell.RowIndex == e.RowIndex && Grid.CurrentCell.ColumnIndex == e.ColumnIndex);
            ApplyStyle(e.CellStyle, app);
        }

        internal static void ApplyStyle(DataGridViewCellStyle style, AppearanceObject app)
        {
            if (app.Options.UseBackColor && !app.BackColor.IsEmpty) { style.BackColor = app.BackColor; style.SelectionBackColor = app.BackColor; }
            if (app.Options.UseForeColor && !app.ForeColor.IsEmpty) { style.ForeColor = app.ForeColor; style.SelectionForeColor = app.ForeColor; }
            if (app.Options.UseFont && app.IsFontSet) style.Font = app.Font;
            if (app.Options.UseTextOptions)
            {
                style.Alignment = (DataGridViewContentAlignment)(int)app.TextOptions.ToContentAlignment();
                style.WrapMode = app.TextOptions.WordWrap == WordWrap.Wrap ? DataGridViewTriState.True : DataGridViewTriState.False;
            }
        }

        void Grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            var v = View;
            if (v == null || e.ColumnIndex < 0) return;
            var c = ColumnAt(e.ColumnIndex);
            if (c == null) return;
            var cache = new GraphicsCache(e.Graphics);
            if (e.RowIndex == -1)
            {
                var gv = v as GridView;
                if (gv == null) return;
                var info = new DevExpress.XtraGrid.Drawing.GridColumnInfoArgs(cache, e.CellBounds, c, e.Value as string ?? c.GetCaption(), v.AppearanceFor("HeaderPanel"));
                var ce = new ColumnHeaderCustomDrawEventArgs(cache, c, e.CellBounds, info, new DevExpress.XtraGrid.Drawing.HeaderObjectPainter());
                gv.RaiseCustomDrawColumnHeader(ce);
                e.Handled = ce.Handled;
                return;
            }
            if (e.RowIndex >= v.RowCount) return;
            var app = (AppearanceObject)v.GetCellAppearance(e.RowIndex, c, (e.State & DataGridViewElementStates.Selected) != 0, false).Clone();
            var args = new RowCellCustomDrawEventArgs(cache, e.RowIndex, c, e.CellBounds, app, v.GetRowCellValue(e.RowIndex, c), Convert.ToString(e.FormattedValue));
            v.RaiseCustomDrawCell(args);
            if (args.Handled) { e.Handled = true; return; }
            ApplyStyle(e.CellStyle, args.Appearance);
            // Mono's text cell draws no line that its content (the row less its border, padding and 3 px) cannot
            // hold whole: rows the code makes lower (20 px at 10 pt) showed no text. DevExpress draws the text at
            // the row's height, clipped to the cell.
            var text = Convert.ToString(e.FormattedValue);
            if (!(Grid.Columns[e.ColumnIndex] is DataGridViewTextBoxColumn) || text == "" || (e.PaintParts & DataGridViewPaintParts.ContentForeground) == 0
                || Grid.IsCurrentCellInEditMode && Grid.CurrentCell.RowIndex == e.RowIndex && Grid.CurrentCell.ColumnIndex == e.ColumnIndex
                || e.Graphics.MeasureString(text, e.CellStyle.Font).Height <= e.CellBounds.Height - 4 - e.CellStyle.Padding.Vertical) return;
            e.Paint(e.ClipBounds, e.PaintParts & ~DataGridViewPaintParts.ContentForeground);
            int a = (int)e.CellStyle.Alignment;
            var r = new Rectangle(e.CellBounds.X + 1 + e.CellStyle.Padding.Left, e.CellBounds.Y + e.CellStyle.Padding.Top, e.CellBounds.Width - 3 - e.CellStyle.Padding.Horizontal, e.CellBounds.Height - 1 - e.CellStyle.Padding.Vertical);
            using (var b = new SolidBrush((e.State & DataGridViewElementStates.Selected) != 0 ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor))
            using (var sf = new StringFormat { Trimming = StringTrimming.EllipsisCharacter })
            {
                sf.Alignment = (a & 0x444) != 0 ? StringAlignment.Far : (a & 0x222) != 0 ? StringAlignment.Center : StringAlignment.Near;
                sf.LineAlignment = (a & 0x700) != 0 ? StringAlignment.Far : (a & 0x7) != 0 ? StringAlignment.Near : StringAlignment.Center;
                e.Graphics.DrawString(text, e.CellStyle.Font, b, r, sf);
            }
            e.Handled = true;
        }

        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Grid.Focus(); }

        internal void ShowFindBox(bool visible) { findBox.Visible = visible; if (!visible) findBox.Text = ""; }
        internal bool FindBoxVisible { get { return findBox.Visible; } }
    }

}

namespace DevExpress.XtraGrid.Drawing
{

    /// <summary>What a column header paint draws: background, and the caption unless the inner elements were cleared.</summary>
    public class GridColumnInfoArgs : ObjectInfoArgs
    {
        internal GridColumnInfoArgs(GraphicsCache cache, Rectangle bounds, GridColumn column, string caption, AppearanceObject appearance)
        {
            Cache = cache; Bounds = bounds; Column = column; Caption = caption; Appearance = appearance;
            InnerElements.List2.Add(caption);
        }
        public GridColumn Column { get; private set; }
        public string Caption { get; set; }
        public AppearanceObject Appearance { get; private set; }
        public InnerElements InnerElements { get; } = new InnerElements();
    }
    public class InnerElements
    {
        internal readonly ArrayList List2 = new ArrayList();
        public void Clear() { List2.Clear(); }
        public int Count { get { return List2.Count; } }
    }

    public class HeaderObjectPainter
    {
        public void DrawObject(ObjectInfoArgs e)
        {
            var g = e.Graphics;
            if (g == null) return;
            var r = e.Bounds;
            g.FillRectangle(SystemBrushes.Control, r);
            ControlPaint.DrawBorder(g, r, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            var ci = e as GridColumnInfoArgs;
            if (ci != null && ci.InnerElements.Count > 0)
                using (var b = new SolidBrush(ci.Appearance.GetForeColor())) using (var sf = ci.Appearance.GetStringFormat())
                    g.DrawString(ci.Caption ?? "", ci.Appearance.Font, b, Rectangle.Inflate(r, -2, 0), sf);
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool AllowFocus { get; set; } = true;
        public bool AllowMove { get; set; } = true;
        public bool AllowMoveToCustomizationForm { get; set; } = true;
        public bool AllowSize { get; set; } = true;
        public DefaultBoolean AllowSort { get; set; }
        public bool FixedWidth { get; set; }
        public bool ShowCaption { get; set; } = true;
    }

    public class OptionsColumnFilter
    {
        public bool AllowFilter { get; set; } = true;
    }

    public class GridColumnImageOptions
    {
        public Image Image { get; set; }
        public int ImageIndex { get; set; } = -1;
        public StringAlignment ImageAlignment { get; set; }
    }

    /// <summary>A column of a view: a data field (FieldName) or unbound values, shown with its ColumnEdit's display text.</summary>
    public class GridColumn : Component
    {
        string fieldName = "", caption = ""; bool visible; int visibleIndex = -1, width = 75;
        ColumnSortOrder sortOrder; int groupIndex = -1;
        internal readonly Dictionary<int, object> UnboundValues = new Dictionary<int, object>();
        public GridColumn() { }
        public ColumnView View { get; internal set; }
        public string Name { get; set; } = "";
        public string FieldName { get { return fieldName; } set { fieldName = value ?? ""; Changed(); } }
        public string Caption { get { return caption; } set { caption = value ?? ""; Changed(); } }
        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible == value) return;
                visible = value;
                if (value && visibleIndex < 0) visibleIndex = View != null ? View.VisibleColumnCount() : 0;
                if (!value) visibleIndex = -1;
                Changed();
            }
        }
        public int VisibleIndex
        {
            get { return visibleIndex; }
            set { visibleIndex = value; visible = value >= 0; Changed(); }
        }
        public int Width { get { return width; } set { width = value; Changed(); } }
        public int MinWidth { get; set; } = 20;
        public int MaxWidth { get; set; }
        public int AbsoluteIndex { get { return View != null ? View.Columns.IndexOf(this) : -1; } }
        public ColumnSortOrder SortOrder
        {
            get { return sortOrder; }
            set { sortOrder = value; if (View != null) View.OnSortChanged(this); }
        }
        internal int SortIndex { get; set; } = -1;
        public ColumnSortMode SortMode { get; set; }
        public int GroupIndex { get { return groupIndex; } set { groupIndex = value; if (View != null) View.OnSortChanged(this); } }
        public RepositoryItem ColumnEdit { get { return columnEdit; } set { columnEdit = value; Changed(); } }
        RepositoryItem columnEdit;
        /// <summary>The editor the grid's display column was made for.</summary>
        internal RepositoryItem DisplayedEdit;
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        internal AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public OptionsColumnFilter OptionsFilter { get; } = new OptionsColumnFilter();
        public UnboundColumnType UnboundType { get; set; }
        public GridColumnImageOptions ImageOptions { get; } = new GridColumnImageOptions();
        public int ImageIndex { get { return ImageOptions.ImageIndex; } set { ImageOptions.ImageIndex = value; } }
        public StringAlignment ImageAlignment { get { return ImageOptions.ImageAlignment; } set { ImageOptions.ImageAlignment = value; } }
        public int ColumnHandle { get { return AbsoluteIndex; } }
        /// <summary>The editor shown in the column's cells: ColumnEdit, or a text editor.</summary>
        public RepositoryItem RealColumnEdit { get { return ColumnEdit ?? (realDefault ?? (realDefault = new RepositoryItemTextEdit())); } }
        RepositoryItem realDefault;
        public string ToolTip { get; set; } = "";
        public object Tag { get; set; }
        internal bool IsUnbound { get { return UnboundType != UnboundColumnType.Bound; } }
        internal Type ColumnType
        {
            get
            {
                switch (UnboundType)
                {
                    case UnboundColumnType.Boolean: return typeof(bool);
                    case UnboundColumnType.Integer: return typeof(int);
                    case UnboundColumnType.Decimal: return typeof(decimal);
                    case UnboundColumnType.DateTime: return typeof(DateTime);
                    case UnboundColumnType.String: return typeof(string);
                    case UnboundColumnType.Object: return typeof(object);
                }
                return View != null ? View.FieldType(fieldName) : null;
            }
        }
        internal string GetCaption() { return caption.Length > 0 ? caption : fieldName; }
        void Changed() { if (View != null) View.OnColumnsChanged(); }
        public override string ToString() { return GetCaption(); }
    }

    public class GridColumnCollection : CollectionBase, IEnumerable<GridColumn>
    {
        readonly ColumnView view;
        public GridColumnCollection(ColumnView view) { this.view = view; }
        public GridColumn this[int index] { get { return (GridColumn)List[index]; } }
        public GridColumn this[string fieldName] { get { return ColumnByFieldName(fieldName) ?? ColumnByName(fieldName); } }
        public GridColumn Add() { var c = view.CreateColumn(); Add(c); return c; }
        public void Add(GridColumn column) { if (!List.Contains(column)) List.Add(column); }
        public void AddRange(GridColumn[] columns) { foreach (var c in columns) Add(c); }
        internal GridColumn AddField(string fieldName) { var c = view.CreateColumn(); c.FieldName = fieldName; Add(c); return c; }
        internal GridColumn AddVisible(string fieldName) { var c = AddField(fieldName); c.Visible = true; return c; }
        public void Remove(GridColumn column) { List.Remove(column); }
        public int IndexOf(GridColumn column) { return List.IndexOf(column); }
        public bool Contains(GridColumn column) { return List.Contains(column); }
        internal GridColumn ColumnByFieldName(string fieldName) { foreach (GridColumn c in List) if (string.Equals(c.FieldName, fieldName, StringComparison.OrdinalIgnoreCase)) return c; return null; }
        internal GridColumn ColumnByName(string name) { foreach (GridColumn c in List) if (c.Name == name) return c; return null; }
        protected override void OnInsertComplete(int index, object value) { ((GridColumn)value).View = view; view.OnColumnsChanged(); }
        protected override void OnRemoveComplete(int index, object value) { ((GridColumn)value).View = null; view.OnColumnsChanged(); }
        protected override void OnClear() { foreach (GridColumn c in List) c.View = null; }
        protected override void OnClearComplete() { view.OnColumnsChanged(); }
        IEnumerator<GridColumn> IEnumerable<GridColumn>.GetEnumerator() { foreach (GridColumn c in List) yield return c; }
    }

    public class GridColumnReadOnlyCollection : ReadOnlyCollectionBase, IEnumerable<GridColumn>
    {
        internal GridColumnReadOnlyCollection(IEnumerable<GridColumn> columns) { foreach (var c in columns) InnerList.Add(c); }
        public GridColumn this[int index] { get { return (GridColumn)InnerList[index]; } }
        IEnumerator<GridColumn> IEnumerable<GridColumn>.GetEnumerator() { foreach (GridColumn c in InnerList) yield return c; }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ScrollVisibility { Auto, Always, Never }
    public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedRow, ShowForFocusedCell, ShowOnlyInEditor }
    public enum ShowFilterPanelMode { Default, ShowAlways, Never }

    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value) { RowHandle = rowHandle; Column = column; Value = value; }
        public int RowHandle { get; private set; }
        public GridColumn Column { get; private set; }
        public object Value { get; private set; }
    }
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle) { PrevFocusedRowHandle = prevFocusedRowHandle; FocusedRowHandle = focusedRowHandle; }
        internal int PrevFocusedRowHandle { get; private set; }
        public int FocusedRowHandle { get; private set; }
    }
    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    public class CustomColumnSortEventArgs : EventArgs
    {
        public CustomColumnSortEventArgs(GridColumn column, object value1, object value2, int listSourceRowIndex1, int listSourceRowIndex2, ColumnSortOrder sortOrder)
        {
            Column = column; Value1 = value1; Value2 = value2; ListSourceRowIndex1 = listSourceRowIndex1; ListSourceRowIndex2 = listSourceRowIndex2; SortOrder = sortOrder;
        }
        public GridColumn Column { get; private set; }
        public object Value1 { get; private set; }
        public object Value2 { get; private set; }
        internal int ListSourceRowIndex1 { get; private set; }
        internal int ListSourceRowIndex2 { get; private set; }
        public ColumnSortOrder SortOrder { get; private set; }
        public int Result { get; set; }
        public bool Handled { get; set; }
    }
    public delegate void CustomColumnSortEventHandler(object sender, CustomColumnSortEventArgs e);

    public class CustomColumnDataEventArgs : EventArgs
    {
        public CustomColumnDataEventArgs(GridColumn column, int listSourceRowIndex, object row, object value, bool isGet)
        {
            Column = column; ListSourceRowIndex = listSourceRowIndex; Row = row; Value = value; IsGetData = isGet;
        }
        public GridColumn Column { get; private set; }
        internal int ListSourceRowIndex { get; private set; }
        public object Row { get; private set; }
        public object Value { get; set; }
        internal bool IsGetData { get; private set; }
    }
    public delegate void CustomColumnDataEventHandler(object sender, CustomColumnDataEventArgs e);

    /// <summary>Raised when a cell is painted; set Handled after drawing it yourself, or change Appearance for the default drawing.</summary>
    public class RowCellCustomDrawEventArgs : EventArgs
    {
        public RowCellCustomDrawEventArgs(GraphicsCache cache, int rowHandle, GridColumn column, Rectangle bounds, AppearanceObject appearance, object cellValue, string displayText)
        {
            Cache = cache; RowHandle = rowHandle; Column = column; Bounds = bounds; Appearance = appearance; CellValue = cellValue; DisplayText = displayText;
        }
        public GraphicsCache Cache { get; private set; }
        public Graphics Graphics { get { return Cache.Graphics; } }
        public int RowHandle { get; private set; }
        public GridColumn Column { get; private set; }
        public Rectangle Bounds { get; private set; }
        public AppearanceObject Appearance { get; private set; }
        public object CellValue { get; private set; }
        public string DisplayText { get; set; }
        public bool Handled { get; set; }
    }
    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);

    public class ColumnViewOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool KeepFocusedRowOnUpdate { get; set; } = true;
        public EditorShowMode EditorShowMode { get; set; }
        internal bool AutoPopulateColumns { get; set; } = true;
    }

    public class ColumnViewOptionsFind
    {
        public bool AllowFindPanel { get; set; } = true;
        public bool ShowClearButton { get; set; } = true;
        public bool ShowCloseButton { get; set; } = true;
        public bool ShowFindButton { get; set; } = true;
    }

    /// <summary>Base of a grid's views.</summary>
    public class BaseView : Component, ISupportInitialize
    {
        GridControl gridControl;
        readonly Dictionary<string, AppearanceObject> appearances = new Dictionary<string, AppearanceObject>();
        public BaseView() { }
        public GridControl GridControl { get { return gridControl; } set { SetGridControl(value); } }
        internal virtual void SetGridControl(GridControl control) { gridControl = control; }
        public string Name { get; set; } = "";
        public string ViewCaption { get; set; } = "";
        public object Tag { get; set; }
        public object DataSource { get { return gridControl != null ? gridControl.DataSource : null; } }
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;
        public event EventHandler Click;
        public event EventHandler DoubleClick;
        public event KeyEventHandler KeyDown;
        internal void RaiseMouse(int kind, MouseEventArgs e)
        {
            switch (kind)
            {
                case 0: if (MouseDown != null) MouseDown(this, e); break;
                case 1: if (MouseUp != null) MouseUp(this, e); break;
                case 2: if (Click != null) Click(this, e); break;
                case 3: if (DoubleClick != null) DoubleClick(this, e); break;
            }
        }
        internal void RaiseKeyDown(KeyEventArgs e) { if (KeyDown != null) KeyDown(this, e); }
        internal AppearanceObject AppearanceFor(string name)
        {
            AppearanceObject a;
            if (!appearances.TryGetValue(name, out a))
            {
                a = new AppearanceObject { Name = name };
                a.Changed += (s, e) => { if (gridControl != null) gridControl.Invalidate(true); };
                appearances[name] = a;
            }
            return a;
        }
        internal virtual void OnDataSourceChanged() { }
        public virtual void BeginInit() { }
        public virtual void EndInit() { if (gridControl != null) gridControl.UpdateDisplay(); }
        int updateCount;
        public virtual void BeginUpdate() { updateCount++; if (gridControl != null) gridControl.BeginUpdate(); }
        public virtual void EndUpdate() { if (updateCount > 0) { updateCount--; if (gridControl != null) gridControl.EndUpdate(); } }
        public void Invalidate() { if (gridControl != null) gridControl.Grid.Invalidate(); }
        public virtual void LayoutChanged() { if (gridControl != null) gridControl.UpdateDisplay(); }
    }

    /// <summary>A view of rows and columns over the grid's data source. Row handles are positions among the rows that pass the
    /// filter, in sort order; GetDataSourceRowIndex maps them back to the list.</summary>
    public class ColumnView : BaseView
    {
        readonly GridColumnCollection columns;
        ListAccessor accessor;
        IBindingList boundList;
        List<int> rows;
        int focusedRowHandle = GridControl.InvalidRowHandle;
        GridColumn focusedColumn;
        readonly HashSet<int> selection = new HashSet<int>();
        string activeFilterString = "";
        Predicate<Func<string, object>> filter;
        int sortLock;
        string findFilterText = "";

        public ColumnView() { columns = new GridColumnCollection(this); }
        public GridColumnCollection Columns { get { return columns; } }
        public ColumnViewOptionsBehavior OptionsBehavior { get; } = new ColumnViewOptionsBehavior();
        public ColumnViewOptionsFind OptionsFind { get; } = new ColumnViewOptionsFind();
        public object Images { get; set; }
        internal object ImagesInternal { get { return Images; } }

        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event CellValueChangedEventHandler CellValueChanged;
        public event CellValueChangedEventHandler CellValueChanging;
        public event CustomColumnSortEventHandler CustomColumnSort;
        internal event CustomColumnDataEventHandler CustomUnboundColumnData;
        public event CancelEventHandler ShowingEditor;
        public event EventHandler ShownEditor;
        public event SelectionChangedEventHandler SelectionChanged;
        public event EventHandler EndSorting;
        public event EventHandler TopRowChanged;
        public event RowCellCustomDrawEventHandler CustomDrawCell;

        internal virtual GridColumn CreateColumn() { return new GridColumn(); }
        internal int VisibleColumnCount() { return columns.Cast<GridColumn>().Count(c => c.Visible); }
        internal List<GridColumn> OrderedVisibleColumns() { return columns.Cast<GridColumn>().Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList(); }
        public GridColumnReadOnlyCollection VisibleColumns { get { return new GridColumnReadOnlyCollection(OrderedVisibleColumns()); } }
        internal void OnColumnsChanged() { if (GridControl != null) GridControl.UpdateDisplay(); }

        internal override void SetGridControl(GridControl control)
        {
            base.SetGridControl(control);
        }

        // ---- data
        internal override void OnDataSourceChanged()
        {
            if (boundList != null) boundList.ListChanged -= BoundList_ListChanged;
            accessor = ListAccessor.Create(GridControl != null ? GridControl.DataSource : null, GridControl != null ? GridControl.DataMember : null);
            boundList = accessor.List as IBindingList;
            if (boundList != null) boundList.ListChanged += BoundList_ListChanged;
            if (columns.Count == 0 && OptionsBehavior.AutoPopulateColumns && GridControl != null && GridControl.DataSource != null) PopulateColumns();
            foreach (GridColumn c in columns) c.UnboundValues.Clear();
            selection.Clear();
            rows = null;
            int old = focusedRowHandle;
            focusedRowHandle = RowCount > 0 ? 0 : GridControl.InvalidRowHandle;
            if (focusedRowHandle >= 0) selection.Add(GetDataSourceRowIndex(0));
            if (old != focusedRowHandle) RaiseFocusedRowChanged(old);
        }
        void BoundList_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.PropertyDescriptorAdded || e.ListChangedType == ListChangedType.PropertyDescriptorDeleted || e.ListChangedType == ListChangedType.PropertyDescriptorChanged)
                accessor = ListAccessor.Create(GridControl.DataSource, GridControl.DataMember);
            if (GridControl != null && GridControl.InvokeRequired) { GridControl.BeginInvoke((Action)RefreshData); return; }
            RefreshData();
        }
        internal ListAccessor Accessor { get { return accessor ?? (accessor = ListAccessor.Create(GridControl != null ? GridControl.DataSource : null, null)); } }
        internal Type FieldType(string field) { var pd = Accessor.Find(field); return pd != null ? (Nullable.GetUnderlyingType(pd.PropertyType) ?? pd.PropertyType) : null; }

        public virtual void PopulateColumns()
        {
            columns.Clear();
            int i = 0;
            foreach (PropertyDescriptor pd in Accessor.Properties)
            {
                if (typeof(IList).IsAssignableFrom(pd.PropertyType) && pd.PropertyType != typeof(byte[])) continue;
                var c = CreateColumn();
                c.FieldName = pd.Name; c.Caption = pd.DisplayName; c.Name = "col" + pd.Name;
                c.VisibleIndex = i++;
                columns.Add(c);
            }
        }

        /// <summary>Rows that pass the filter, in sort order, as data-source indices.</summary>
        List<int> Rows
        {
            get
            {
                if (rows != null) return rows;
                var a = Accessor;
                var list = new List<int>(a.Count);
                for (int i = 0; i < a.Count; i++) if (PassesFilter(i)) list.Add(i);
                var sortCols = columns.Cast<GridColumn>().Where(c => c.GroupIndex >= 0).OrderBy(c => c.GroupIndex)
                    .Concat(columns.Cast<GridColumn>().Where(c => c.GroupIndex < 0 && c.SortOrder != ColumnSortOrder.None).OrderBy(c => c.SortIndex < 0 ? int.MaxValue : c.SortIndex)).ToList();
                if (sortCols.Count > 0)
                {
                    var keyed = list.Select((r, pos) => new { r, pos }).ToList();
                    keyed.Sort((x, y) =>
                    {
                        foreach (var c in sortCols)
                        {
                            var order = c.SortOrder == ColumnSortOrder.None ? ColumnSortOrder.Ascending : c.SortOrder;
                            int res = CompareRows(c, x.r, y.r, order);
                            if (res != 0) return order == ColumnSortOrder.Descending ? -res : res;
                        }
                        return x.pos.CompareTo(y.pos);
                    });
                    list = keyed.Select(k => k.r).ToList();
                }
                rows = list;
                return rows;
            }
        }
        int CompareRows(GridColumn c, int r1, int r2, ColumnSortOrder order)
        {
            object v1 = GetListSourceValue(r1, c), v2 = GetListSourceValue(r2, c);
            if (c.SortMode == ColumnSortMode.Custom && CustomColumnSort != null)
            {
                var e = new CustomColumnSortEventArgs(c, v1, v2, r1, r2, order);
                CustomColumnSort(this, e);
                if (e.Handled) return e.Result;
            }
            if (c.SortMode == ColumnSortMode.DisplayText) return string.Compare(FormatValue(c, v1), FormatValue(c, v2), StringComparison.CurrentCulture);
            return ListAccessor.Compare(v1, v2);
        }
        bool PassesFilter(int listIndex)
        {
            if (filter != null && !filter(f => { var c = columns.ColumnByFieldName(f); return c != null ? GetListSourceValue(listIndex, c) : Accessor.GetValue(listIndex, f); })) return false;
            if (findFilterText.Length > 0)
            {
                foreach (var c in OrderedVisibleColumns())
                    if (FormatValue(c, GetListSourceValue(listIndex, c)).IndexOf(findFilterText, StringComparison.CurrentCultureIgnoreCase) >= 0) return true;
                return false;
            }
            return true;
        }

        internal object GetListSourceValue(int listIndex, GridColumn column)
        {
            if (column == null) return null;
            // A column whose field the data source holds reads that field, whatever its UnboundType.
            if (column.IsUnbound && Accessor.Find(column.FieldName) == null)
            {
                object v;
                column.UnboundValues.TryGetValue(listIndex, out v);
                if (CustomUnboundColumnData != null)
                {
                    var e = new CustomColumnDataEventArgs(column, listIndex, listIndex < Accessor.Count ? Accessor.List[listIndex] : null, v, true);
                    CustomUnboundColumnData(this, e);
                    v = e.Value;
                }
                return v;
            }
            return Accessor.GetValue(listIndex, column.FieldName);
        }

        internal string FormatValue(GridColumn c, object value)
        {
            if (c.ColumnEdit != null && !(c.ColumnEdit is BaseRepositoryItemCheckEdit)) return c.ColumnEdit.GetDisplayText(c.DisplayFormat.FormatType != FormatType.None ? c.DisplayFormat : c.ColumnEdit.DisplayFormat, value);
            return c.DisplayFormat.GetDisplayText(value);
        }

        // ---- rows
        public int RowCount { get { return Rows.Count; } }
        internal bool IsValidRowHandle(int rowHandle) { return rowHandle >= 0 && rowHandle < RowCount; }
        internal int GetDataSourceRowIndex(int rowHandle) { return IsValidRowHandle(rowHandle) ? Rows[rowHandle] : -1; }
        internal int GetRowHandle(int dataSourceIndex) { int i = Rows.IndexOf(dataSourceIndex); return i < 0 ? GridControl.InvalidRowHandle : i; }
        internal object GetRow(int rowHandle) { int i = GetDataSourceRowIndex(rowHandle); return i < 0 ? null : Accessor.List[i]; }
        internal DataRow GetDataRow(int rowHandle) { var r = GetRow(rowHandle) as DataRowView; return r != null ? r.Row : null; }
        public object GetRowCellValue(int rowHandle, GridColumn column) { int i = GetDataSourceRowIndex(rowHandle); return i < 0 ? null : GetListSourceValue(i, column); }
        public object GetRowCellValue(int rowHandle, string fieldName)
        {
            int i = GetDataSourceRowIndex(rowHandle);
            if (i < 0) return null;
            var c = columns.ColumnByFieldName(fieldName);
            return c != null ? GetListSourceValue(i, c) : Accessor.GetValue(i, fieldName);
        }
        internal string GetRowCellDisplayText(int rowHandle, GridColumn column) { return FormatValue(column, GetRowCellValue(rowHandle, column)); }
        public object GetFocusedRow() { return GetRow(focusedRowHandle); }
        public object GetFocusedRowCellValue(GridColumn column) { return GetRowCellValue(focusedRowHandle, column); }
        public object GetFocusedRowCellValue(string fieldName) { return GetRowCellValue(focusedRowHandle, fieldName); }

        /// <summary>Writes a cell (to the data source, or the unbound store) and raises CellValueChanged.</summary>
        public void SetRowCellValue(int rowHandle, GridColumn column, object value) { SetCell(rowHandle, column, value, false); }
        public void SetRowCellValue(int rowHandle, string fieldName, object value)
        {
            var c = columns.ColumnByFieldName(fieldName);
            if (c != null) { SetCell(rowHandle, c, value, false); return; }
            int i = GetDataSourceRowIndex(rowHandle);
            if (i >= 0 && Accessor.SetValue(i, fieldName, value)) RefreshRow(rowHandle);
        }
        public void SetFocusedRowCellValue(GridColumn column, object value) { SetRowCellValue(focusedRowHandle, column, value); }
        public void SetFocusedRowCellValue(string fieldName, object value) { SetRowCellValue(focusedRowHandle, fieldName, value); }
        internal void SetRowCellValueByUser(int rowHandle, GridColumn column, object value) { SetCell(rowHandle, column, value, true); }
        void SetCell(int rowHandle, GridColumn column, object value, bool byUser)
        {
            int i = GetDataSourceRowIndex(rowHandle);
            if (i < 0 || column == null) return;
            if (byUser && CellValueChanging != null) CellValueChanging(this, new CellValueChangedEventArgs(rowHandle, column, value));
            if (column.IsUnbound && Accessor.Find(column.FieldName) == null)
            {
                column.UnboundValues[i] = value;
                if (CustomUnboundColumnData != null) CustomUnboundColumnData(this, new CustomColumnDataEventArgs(column, i, Accessor.List[i], value, false));
            }
            else if (!Accessor.SetValue(i, column.FieldName, value)) return;
            if (CellValueChanged != null) CellValueChanged(this, new CellValueChangedEventArgs(rowHandle, column, value));
            RefreshRow(rowHandle);
        }

        public int LocateByValue(string fieldName, object value)
        {
            for (int r = 0; r < RowCount; r++) if (ListAccessor.ValuesEqual(GetRowCellValue(r, fieldName), value)) return r;
            return GridControl.InvalidRowHandle;
        }
        public int LocateByValue(int startRowHandle, GridColumn column, object value)
        {
            for (int r = Math.Max(0, startRowHandle); r < RowCount; r++) if (ListAccessor.ValuesEqual(GetRowCellValue(r, column), value)) return r;
            return GridControl.InvalidRowHandle;
        }

        /// <summary>Adds a row to the data source and focuses it.</summary>
        public void AddNewRow()
        {
            var a = Accessor;
            object added = null;
            var bl = a.List as IBindingList;
            if (bl != null && bl.AllowNew) { added = bl.AddNew(); var edit = added as IEditableObject; if (edit != null) edit.EndEdit(); }
            else if (!a.List.IsFixedSize && !a.List.IsReadOnly)
            {
                var t = a.List.GetType();
                var itemType = t.IsGenericType ? t.GetGenericArguments()[0] : null;
                if (itemType != null && itemType.GetConstructor(Type.EmptyTypes) != null) { added = Activator.CreateInstance(itemType); a.List.Add(added); }
            }
            if (added == null) return;
            RefreshData();
            int idx = a.List.IndexOf(added);
            if (idx >= 0) FocusedRowHandle = GetRowHandle(idx);
        }
        /// <summary>Removes the row from the data source.</summary>
        public void DeleteRow(int rowHandle)
        {
            int i = GetDataSourceRowIndex(rowHandle);
            if (i < 0) return;
            var drv = Accessor.List[i] as DataRowView;
            if (drv != null) drv.Delete();
            else if (!Accessor.List.IsFixedSize && !Accessor.List.IsReadOnly) Accessor.List.RemoveAt(i);
            else return;
            selection.Clear();
            RefreshData();
        }
        public void DeleteSelectedRows()
        {
            var items = GetSelectedRows().Select(h => GetRow(h)).Where(o => o != null).ToList();
            foreach (var o in items)
            {
                var drv = o as DataRowView;
                if (drv != null) drv.Delete();
                else if (!Accessor.List.IsFixedSize && !Accessor.List.IsReadOnly) Accessor.List.Remove(o);
            }
            selection.Clear();
            RefreshData();
        }

        /// <summary>Re-reads the data source and reapplies filter and sorting; the focused data row keeps the focus.</summary>
        public void RefreshData()
        {
            if (sortLock > 0) return;
            int oldFocusedData = GetDataSourceRowIndex(focusedRowHandle);
            var selectedObjects = new HashSet<int>(selection);
            rows = null;
            int count = RowCount;
            selection.Clear();
            foreach (var s in selectedObjects) if (s < Accessor.Count && Rows.Contains(s)) selection.Add(s);
            int old = focusedRowHandle;
            int newHandle;
            if (OptionsBehavior.KeepFocusedRowOnUpdate && oldFocusedData >= 0 && Rows.Contains(oldFocusedData)) newHandle = Rows.IndexOf(oldFocusedData);
            else newHandle = count == 0 ? GridControl.InvalidRowHandle : Math.Max(0, Math.Min(old < 0 ? 0 : old, count - 1));
            focusedRowHandle = newHandle;
            if (GridControl != null) GridControl.UpdateDisplay();
            if (old != newHandle || oldFocusedData != GetDataSourceRowIndex(newHandle)) RaiseFocusedRowChanged(old);
        }
        public void RefreshRow(int rowHandle) { if (GridControl != null && rowHandle >= 0 && rowHandle < GridControl.Grid.RowCount) GridControl.Grid.InvalidateRow(rowHandle); }

        // ---- focus / selection
        public int FocusedRowHandle
        {
            get { return focusedRowHandle; }
            set
            {
                if (value != GridControl.InvalidRowHandle && !IsValidRowHandle(value)) value = RowCount == 0 ? GridControl.InvalidRowHandle : Math.Max(0, Math.Min(value, RowCount - 1));
                SetFocus(value, focusedColumn, false);
            }
        }
        public GridColumn FocusedColumn
        {
            get { return focusedColumn; }
            set { if (focusedColumn == value) return; focusedColumn = value; if (GridControl != null) GridControl.SyncFocusToDisplay(); }
        }
        internal void SetFocus(int rowHandle, GridColumn column, bool fromDisplay)
        {
            int old = focusedRowHandle;
            focusedRowHandle = rowHandle;
            if (column != null) focusedColumn = column;
            if (!MultiSelectEnabled || !fromDisplay)
            {
                bool changed = selection.Count != (rowHandle >= 0 ? 1 : 0) || rowHandle >= 0 && !selection.Contains(GetDataSourceRowIndex(rowHandle));
                selection.Clear();
                if (rowHandle >= 0) selection.Add(GetDataSourceRowIndex(rowHandle));
                if (changed) RaiseSelectionChanged();
            }
            if (!fromDisplay && GridControl != null) GridControl.SyncFocusToDisplay();
            if (old != rowHandle) RaiseFocusedRowChanged(old);
        }
        void RaiseFocusedRowChanged(int old) { if (FocusedRowChanged != null) FocusedRowChanged(this, new FocusedRowChangedEventArgs(old, focusedRowHandle)); }
        void RaiseSelectionChanged() { if (SelectionChanged != null) SelectionChanged(this, new SelectionChangedEventArgs()); }
        internal virtual bool MultiSelectEnabled { get { return false; } }
        internal void SyncSelectionFromDisplay(List<int> handles)
        {
            if (!MultiSelectEnabled) return;
            var n = new HashSet<int>(handles.Select(GetDataSourceRowIndex).Where(i => i >= 0));
            if (n.SetEquals(selection)) return;
            selection.Clear();
            foreach (var i in n) selection.Add(i);
            RaiseSelectionChanged();
        }
        public int[] GetSelectedRows() { return selection.Select(i => Rows.IndexOf(i)).Where(h => h >= 0).OrderBy(h => h).ToArray(); }
        public int SelectedRowsCount { get { return GetSelectedRows().Length; } }
        public bool IsRowSelected(int rowHandle) { int i = GetDataSourceRowIndex(rowHandle); return i >= 0 && selection.Contains(i); }
        public void SelectRow(int rowHandle)
        {
            int i = GetDataSourceRowIndex(rowHandle);
            if (i < 0) return;
            if (!MultiSelectEnabled) selection.Clear();
            if (selection.Add(i)) { if (GridControl != null) GridControl.SyncFocusToDisplay(); RaiseSelectionChanged(); }
        }
        public void UnselectRow(int rowHandle)
        {
            int i = GetDataSourceRowIndex(rowHandle);
            if (selection.Remove(i)) { if (GridControl != null) GridControl.SyncFocusToDisplay(); RaiseSelectionChanged(); }
        }
        public void ClearSelection()
        {
            if (selection.Count == 0) return;
            selection.Clear();
            if (GridControl != null) GridControl.SyncFocusToDisplay();
            RaiseSelectionChanged();
        }
        public void MoveFirst() { FocusedRowHandle = RowCount > 0 ? 0 : GridControl.InvalidRowHandle; }
        public void MoveNext() { if (focusedRowHandle + 1 < RowCount) FocusedRowHandle = focusedRowHandle + 1; }
        public int TopRowIndex
        {
            get { return GridControl != null && GridControl.Grid.RowCount > 0 ? Math.Max(0, GridControl.Grid.FirstDisplayedScrollingRowIndex) : 0; }
            set { if (GridControl != null && value >= 0 && value < GridControl.Grid.RowCount) try { GridControl.Grid.FirstDisplayedScrollingRowIndex = value; RaiseTopRowChanged(); } catch (InvalidOperationException) { } }
        }
        internal void RaiseTopRowChanged() { if (TopRowChanged != null) TopRowChanged(this, EventArgs.Empty); }

        // ---- filter / sort
        /// <summary>Filter in criteria syntax: comparisons of [Field] with constants joined by And/Or/Not, brackets, Like, In, Is Null.</summary>
        public string ActiveFilterString
        {
            get { return activeFilterString; }
            set
            {
                activeFilterString = value ?? "";
                filter = activeFilterString.Trim().Length == 0 ? null : DevExpress.Data.CriteriaParser.Parse(activeFilterString);
                ActiveFilterEnabled = true;
                RefreshData();
            }
        }
        internal bool ActiveFilterEnabled { get; set; } = true;
        internal string FindFilterText { get { return findFilterText; } set { findFilterText = value ?? ""; RefreshData(); } }
        public void ClearSorting() { sortLock++; try { foreach (GridColumn c in columns) { c.SortOrder = ColumnSortOrder.None; c.SortIndex = -1; } } finally { sortLock--; } RefreshData(); }
        internal void OnSortChanged(GridColumn c)
        {
            if (c.SortOrder != ColumnSortOrder.None && c.SortIndex < 0) c.SortIndex = columns.Cast<GridColumn>().Where(x => x != c && x.SortOrder != ColumnSortOrder.None).Count();
            if (c.SortOrder == ColumnSortOrder.None) c.SortIndex = -1;
            RefreshData();
        }
        public void BeginSort() { sortLock++; }
        public void EndSort() { if (sortLock > 0 && --sortLock == 0) { RefreshData(); if (EndSorting != null) EndSorting(this, EventArgs.Empty); } }

        // ---- editing
        public BaseEdit ActiveEditor { get { return null; } }
        public void ShowEditor() { if (GridControl != null && GridControl.Grid.CurrentCell != null) GridControl.Grid.BeginEdit(true); }
        public void CloseEditor() { if (GridControl != null && GridControl.Grid.IsCurrentCellInEditMode) GridControl.Grid.EndEdit(); }
        internal bool RaiseShowingEditor()
        {
            var e = new CancelEventArgs();
            if (ShowingEditor != null) ShowingEditor(this, e);
            return !e.Cancel;
        }
        internal void RaiseShownEditor() { if (ShownEditor != null) ShownEditor(this, EventArgs.Empty); }

        // ---- appearance
        internal virtual AppearanceObject GetCellAppearance(int rowHandle, GridColumn column, bool selected, bool focusedCell)
        {
            var app = new AppearanceObject();
            app.Assign(AppearanceFor("Row"));
            MergeInto(app, column.AppearanceCell);
            if (selected) MergeInto(app, AppearanceFor(focusedCell ? "FocusedCell" : "FocusedRow"));
            return app;
        }
        internal static void MergeInto(AppearanceObject target, AppearanceObject source)
        {
            if (source.Options.UseBackColor) target.BackColor = source.BackColor;
            if (source.Options.UseForeColor) target.ForeColor = source.ForeColor;
            if (source.Options.UseFont && source.IsFontSet) target.Font = source.Font;
            if (source.Options.UseTextOptions) target.TextOptions.Assign(source.TextOptions);
        }
        internal void RaiseCustomDrawCell(RowCellCustomDrawEventArgs e) { if (CustomDrawCell != null) CustomDrawCell(this, e); }
        internal virtual void RaiseRowClick(MouseEventArgs e) { }

        public void ExportToXls(string filePath) { WriteTable(filePath); }
        /// <summary>Writes the visible rows and columns as an HTML table, which spreadsheet programs open.</summary>
        void WriteTable(string filePath)
        {
            var cols = OrderedVisibleColumns();
            var sb = new StringBuilder();
            sb.Append("<html><head><meta charset=\"utf-8\"></head><body><table border=\"1\"><tr>");
            foreach (var c in cols) sb.Append("<th>").Append(WebUtility.HtmlEncode(c.GetCaption())).Append("</th>");
            sb.Append("</tr>");
            for (int r = 0; r < RowCount; r++)
            {
                sb.Append("<tr>");
                foreach (var c in cols) sb.Append("<td>").Append(WebUtility.HtmlEncode(GetRowCellDisplayText(r, c))).Append("</td>");
                sb.Append("</tr>");
            }
            sb.Append("</table></body></html>");
            File.WriteAllText(filePath, sb.ToString(), Encoding.UTF8);
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum GridMultiSelectMode { RowSelect, CellSelect, CheckBoxRowSelect }
    [Flags] public enum ScrollStyleFlags { None = 0, LiveVertScroll = 1, LiveHorzScroll = 2 }

    public class RowCellStyleEventArgs : EventArgs
    {
        public RowCellStyleEventArgs(int rowHandle, GridColumn column, AppearanceObject appearance, object cellValue) { RowHandle = rowHandle; Column = column; Appearance = appearance; CellValue = cellValue; }
        public int RowHandle { get; private set; }
        public GridColumn Column { get; private set; }
        public AppearanceObject Appearance { get; private set; }
        public object CellValue { get; private set; }
    }
    public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);

    public class RowHeightEventArgs : EventArgs
    {
        public RowHeightEventArgs(int rowHandle, int rowHeight) { RowHandle = rowHandle; RowHeight = rowHeight; }
        public int RowHandle { get; private set; }
        public int RowHeight { get; set; }
    }
    public delegate void RowHeightEventHandler(object sender, RowHeightEventArgs e);

    public class ColumnHeaderCustomDrawEventArgs : EventArgs
    {
        public ColumnHeaderCustomDrawEventArgs(GraphicsCache cache, GridColumn column, Rectangle bounds, DevExpress.XtraGrid.Drawing.GridColumnInfoArgs info, DevExpress.XtraGrid.Drawing.HeaderObjectPainter painter)
        {
            Cache = cache; Column = column; Bounds = bounds; Info = info; Painter = painter;
        }
        public GraphicsCache Cache { get; private set; }
        public Graphics Graphics { get { return Cache.Graphics; } }
        public GridColumn Column { get; private set; }
        public Rectangle Bounds { get; private set; }
        public DevExpress.XtraGrid.Drawing.GridColumnInfoArgs Info { get; private set; }
        public DevExpress.XtraGrid.Drawing.HeaderObjectPainter Painter { get; private set; }
        public bool Handled { get; set; }
    }
    public delegate void ColumnHeaderCustomDrawEventHandler(object sender, ColumnHeaderCustomDrawEventArgs e);

    public class CustomRowCellEditEventArgs : EventArgs
    {
        public CustomRowCellEditEventArgs(int rowHandle, GridColumn column, RepositoryItem item) { RowHandle = rowHandle; Column = column; RepositoryItem = item; }
        public int RowHandle { get; private set; }
        public GridColumn Column { get; private set; }
        public RepositoryItem RepositoryItem { get; set; }
    }
    public delegate void CustomRowCellEditEventHandler(object sender, CustomRowCellEditEventArgs e);

    public class RowClickEventArgs : DXMouseEventArgs
    {
        public RowClickEventArgs(MouseEventArgs e, int rowHandle) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta) { RowHandle = rowHandle; }
        public int RowHandle { get; private set; }
    }
    public delegate void RowClickEventHandler(object sender, RowClickEventArgs e);

    public class GridViewAppearances : BaseAppearanceCollection
    {
        readonly BaseView view;
        internal GridViewAppearances(BaseView view) { this.view = view; }
        new AppearanceObject Get(string name) { return view.AppearanceFor(name); }
        public AppearanceObject Row { get { return Get("Row"); } }
        public AppearanceObject FocusedRow { get { return Get("FocusedRow"); } }
        public AppearanceObject FocusedCell { get { return Get("FocusedCell"); } }
        public AppearanceObject SelectedRow { get { return Get("SelectedRow"); } }
        public AppearanceObject HeaderPanel { get { return Get("HeaderPanel"); } }
        public AppearanceObject ViewCaption { get { return Get("ViewCaption"); } }
        public AppearanceObject HorzLine { get { return Get("HorzLine"); } }
        public AppearanceObject VertLine { get { return Get("VertLine"); } }
        public AppearanceObject RowSeparator { get { return Get("RowSeparator"); } }
        public AppearanceObject Empty { get { return Get("Empty"); } }
        public AppearanceObject BandPanel { get { return Get("BandPanel"); } }
    }

    public class GridOptionsView
    {
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
        public bool ShowColumnHeaders { get; set; } = true;
        public bool ColumnAutoWidth { get; set; } = true;
        public DefaultBoolean ColumnHeaderAutoHeight { get; set; }
        public bool RowAutoHeight { get; set; }
        public ShowButtonModeEnum ShowButtonMode { get; set; }
        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
        public bool ShowFooter { get; set; }
    }
    public class GridOptionsSelection
    {
        public bool MultiSelect { get; set; }
        public GridMultiSelectMode MultiSelectMode { get; set; }
        public bool EnableAppearanceHideSelection { get; set; } = true;
        internal bool EnableAppearanceFocusedCell { get; set; } = true;
        internal bool EnableAppearanceFocusedRow { get; set; } = true;
    }
    public class GridOptionsCustomization
    {
        public bool AllowColumnMoving { get; set; } = true;
        public bool AllowColumnResizing { get; set; } = true;
        public bool AllowFilter { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public bool AllowQuickHideColumns { get; set; } = true;
        public bool AllowSort { get; set; } = true;
    }
    public class GridOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
        public bool EnableGroupPanelMenu { get; set; } = true;
        public bool ShowExpandCollapseItems { get; set; } = true;
    }
    public class GridOptionsDetail
    {
        public bool EnableMasterViewMode { get; set; } = true;
    }
    /// <summary>Table view of a grid: rows with appearances from RowCellStyle and format conditions, row heights from CalcRowHeight,
    /// hit testing, find panel.</summary>
    public class GridView : ColumnView
    {
        readonly GridViewAppearances appearance;
        public GridView() { appearance = new GridViewAppearances(this); }
        public GridView(GridControl grid) : this() { SetGridControl(grid); }
        public GridViewAppearances Appearance { get { return appearance; } }
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
        public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();
        public StyleFormatConditionCollection FormatConditions { get; } = new StyleFormatConditionCollection();
        public GridSummaryItemCollection GroupSummary { get; } = new GridSummaryItemCollection();
        public int RowHeight { get; set; } = -1;
        public int ColumnPanelRowHeight { get; set; } = -1;
        public int RowSeparatorHeight { get; set; }
        public int IndicatorWidth { get; set; } = -1;
        public int DetailHeight { get; set; } = 350;
        public int HorzScrollStep { get; set; }
        public string GroupFormat { get; set; } = "";
        public ScrollVisibility HorzScrollVisibility { get; set; }
        public ScrollVisibility VertScrollVisibility { get; set; }
        public ScrollStyleFlags ScrollStyle { get; set; }

        public event RowCellStyleEventHandler RowCellStyle;
        public event RowHeightEventHandler CalcRowHeight;
        public event ColumnHeaderCustomDrawEventHandler CustomDrawColumnHeader;
        public event CustomRowCellEditEventHandler CustomRowCellEdit;
        internal event RowClickEventHandler RowClick;

        internal override bool MultiSelectEnabled { get { return OptionsSelection.MultiSelect; } }

        public bool IsGroupRow(int rowHandle) { return false; }
        public GridHitInfo CalcHitInfo(Point pt)
        {
            var info = new GridHitInfo { HitPoint = pt };
            if (GridControl == null) return info;
            var g = GridControl.Grid;
            var h = g.HitTest(pt.X - g.Left, pt.Y - g.Top);
            switch (h.Type)
            {
                case DataGridViewHitTestType.Cell:
                    info.RowHandle = h.RowIndex; info.Column = GridControl.ColumnAt(h.ColumnIndex); info.HitTest = GridHitTest.RowCell; break;
                case DataGridViewHitTestType.ColumnHeader:
                    info.Column = GridControl.ColumnAt(h.ColumnIndex); info.HitTest = GridHitTest.Column; break;
                case DataGridViewHitTestType.RowHeader:
                    info.RowHandle = h.RowIndex; info.HitTest = GridHitTest.RowIndicator; break;
                case DataGridViewHitTestType.TopLeftHeader:
                    info.HitTest = GridHitTest.ColumnButton; break;
                default:
                    info.HitTest = GridHitTest.EmptyRow; break;
            }
            return info;
        }
        public GridHitInfo CalcHitInfo(int x, int y) { return CalcHitInfo(new Point(x, y)); }

        public void ShowFindPanel() { if (GridControl != null && OptionsFind.AllowFindPanel) GridControl.ShowFindBox(true); }
        public void HideFindPanel() { if (GridControl != null) GridControl.ShowFindBox(false); }
        public bool IsFindPanelVisible { get { return GridControl != null && GridControl.FindBoxVisible; } }
        public void InvalidateColumnHeader(GridColumn column) { if (GridControl != null) GridControl.Grid.Invalidate(); }

        /// <summary>Cell appearance: row, column and selection appearances, then format conditions, then RowCellStyle.</summary>
        internal override AppearanceObject GetCellAppearance(int rowHandle, GridColumn column, bool selected, bool focusedCell)
        {
            var app = base.GetCellAppearance(rowHandle, column, selected && (OptionsSelection.EnableAppearanceFocusedRow || focusedCell), focusedCell && OptionsSelection.EnableAppearanceFocusedCell);
            foreach (StyleFormatCondition fc in FormatConditions)
            {
                if (!fc.Enabled || fc.Column == null) continue;
                if (!fc.ApplyToRow && fc.Column != column) continue;
                if (fc.Check(GetRowCellValue(rowHandle, fc.Column))) MergeInto(app, fc.Appearance);
            }
            if (RowCellStyle != null) RowCellStyle(this, new RowCellStyleEventArgs(rowHandle, column, app, GetRowCellValue(rowHandle, column)));
            return app;
        }
        /// <summary>Row item used to show a cell; CustomRowCellEdit may swap it.</summary>
        internal RepositoryItem GetRowCellRepositoryItem(int rowHandle, GridColumn column)
        {
            var item = column.ColumnEdit;
            if (CustomRowCellEdit != null) { var e = new CustomRowCellEditEventArgs(rowHandle, column, item); CustomRowCellEdit(this, e); item = e.RepositoryItem; }
            return item;
        }
        internal void ApplyRowHeights()
        {
            if (CalcRowHeight == null || GridControl == null) return;
            var g = GridControl.Grid;
            int def = RowHeight > 0 ? RowHeight : g.RowTemplate.Height;
            for (int i = 0; i < g.RowCount; i++)
            {
                var e = new RowHeightEventArgs(i, def);
                CalcRowHeight(this, e);
                if (e.RowHeight > 0 && g.Rows[i].Height != e.RowHeight) g.Rows[i].Height = e.RowHeight;
            }
        }
        internal void RaiseCustomDrawColumnHeader(ColumnHeaderCustomDrawEventArgs e) { if (CustomDrawColumnHeader != null) CustomDrawColumnHeader(this, e); }
        internal override void RaiseRowClick(MouseEventArgs e)
        {
            var hi = CalcHitInfo(e.Location);
            if (RowClick != null && hi.InRow) RowClick(this, new RowClickEventArgs(e, hi.RowHandle));
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public enum GridHitTest { None, EmptyRow, Row, RowCell, RowIndicator, Column, ColumnButton, ColumnPanel, GroupPanel, Footer, FilterPanel }

    public class GridHitInfo
    {
        public GridHitInfo() { RowHandle = GridControl.InvalidRowHandle; }
        internal Point HitPoint { get; set; }
        public int RowHandle { get; internal set; }
        public GridColumn Column { get; internal set; }
        public GridHitTest HitTest { get; internal set; }
        internal bool InRow { get { return HitTest == GridHitTest.Row || HitTest == GridHitTest.RowCell || HitTest == GridHitTest.RowIndicator; } }
        public bool InRowCell { get { return HitTest == GridHitTest.RowCell; } }
        public bool InColumn { get { return HitTest == GridHitTest.Column; } }
        public bool IsValid { get { return HitTest != GridHitTest.None; } }
    }
}

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    public class BandedGridColumn : GridColumn
    {
        public int RowIndex { get; set; }
    }

    public class BandedGridColumnCollection : CollectionBase
    {
        public BandedGridColumn this[int index] { get { return (BandedGridColumn)List[index]; } }
        public int Add(BandedGridColumn column) { return List.Add(column); }
        public void AddRange(BandedGridColumn[] columns) { foreach (var c in columns) Add(c); }
    }

    /// <summary>A caption over a group of columns.</summary>
    public class GridBand : Component
    {
        public string Caption { get; set; } = "";
        public string Name { get; set; } = "";
        public int VisibleIndex { get; set; }
        public int Width { get; set; }
        public bool Visible { get; set; } = true;
        public BandedGridColumnCollection Columns { get; } = new BandedGridColumnCollection();
    }

    public class GridBandCollection : CollectionBase
    {
        public GridBand this[int index] { get { return (GridBand)List[index]; } }
        public int Add(GridBand band) { return List.Add(band); }
        public void AddRange(GridBand[] bands) { foreach (var b in bands) Add(b); }
    }

    public class BandedGridView : GridView
    {
        public GridBandCollection Bands { get; } = new GridBandCollection();
        public int BandPanelRowHeight { get; set; }
        internal override GridColumn CreateColumn() { return new BandedGridColumn(); }
    }
}

namespace DevExpress.XtraGrid.Views.Layout
{
    /// <summary>Card-style view; shown as a table here.</summary>
    public class LayoutView : ColumnView { }
}

namespace DevExpress.XtraGrid.Views.Card
{
    public class CardView : ColumnView { }
}
