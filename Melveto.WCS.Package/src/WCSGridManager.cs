/*
 * Static helpers that give DevExpress grid views, columns, bands and in-cell editors one shared
 * look from WCSStyle, and that drive row selection and cell editing through grid events. The Load*
 * methods are called once per view, column or repository item during setup. The handlers work as a
 * chain: MouseDownHandler records the selection into the caller's SelectedRows array and opens the
 * editor, ShowingEditorHandler can cancel it through the caller's disabled-cell delegate, and
 * ShownEditorHandler restores the recorded rows. Most methods log exceptions to Globals.BigLogger,
 * when it is set, instead of throwing, so a failure leaves the object partly configured.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraNavBar;
using Greatis.FormDesigner;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WCS;
using WCS.Globals;

namespace Melveto.WCS.Package
{
    public static class WCSGridManager
    {

        /// <summary>
        /// Locks the view down by turning off column and footer menus, column moving, filtering,
        /// grouping, the find panel and master-detail, while allowing multi-row selection. It then
        /// applies the shared fonts and colours and fixed sizes. An exception stops the remaining
        /// steps and is only logged.
        /// </summary>
        public static void LoadBaseGridViewSettings(GridView CurrentView)
        {
            try
            {
                 // Opzioni personalizzazione
                CurrentView.OptionsMenu.EnableColumnMenu = false;
                CurrentView.OptionsMenu.EnableFooterMenu = false;
                CurrentView.OptionsCustomization.AllowColumnMoving = false;
                CurrentView.OptionsCustomization.AllowFilter = false;
                CurrentView.OptionsCustomization.AllowGroup = false;
                CurrentView.OptionsCustomization.AllowQuickHideColumns = false;
                CurrentView.OptionsView.ShowGroupPanel = false;
                CurrentView.OptionsView.ColumnHeaderAutoHeight = DevExpress.Utils.DefaultBoolean.True;
                CurrentView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
                CurrentView.OptionsSelection.MultiSelect = true;
                // Keeps selected rows painted as selected when the grid loses focus.
                CurrentView.OptionsSelection.EnableAppearanceHideSelection = false;
                CurrentView.OptionsBehavior.KeepFocusedRowOnUpdate = false;
                CurrentView.OptionsFind.AllowFindPanel = false;
                CurrentView.OptionsFind.ShowClearButton = false;
                CurrentView.OptionsFind.ShowCloseButton = false;
                CurrentView.OptionsFind.ShowFindButton = false;
                CurrentView.OptionsDetail.EnableMasterViewMode = false;

                // Exceptions thrown while applying the appearance are logged inside that method,
                // so the row and header heights below are still applied.
                LoadBaseGridViewAppearence(CurrentView);

                // Altezza Default Righe
                CurrentView.RowHeight = 30;
                CurrentView.IndicatorWidth = 30;
                // Altezza Default Colonne
                CurrentView.ColumnPanelRowHeight = 40;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Applies GeneralFont and GeneralForeColor to headers, rows, the focused row and cell, and
        /// the caption. The focused row and the focused cell share the BG_Focused background, so
        /// the focused cell is not drawn differently from the rest of its row.
        /// </summary>
        private static void LoadBaseGridViewAppearence (GridView CurrentView)
        {
            try
            {
                // Colonne
                CurrentView.Appearance.HeaderPanel.Font = WCSStyle.GeneralFont;
                CurrentView.Appearance.HeaderPanel.ForeColor = WCSStyle.GeneralForeColor;
                
                // Righe
                CurrentView.Appearance.Row.Font = WCSStyle.GeneralFont;
                CurrentView.Appearance.Row.ForeColor = WCSStyle.GeneralForeColor;

                // Riga Selezionata
                CurrentView.Appearance.FocusedRow.BackColor = WCSStyle.Grid.Cell.BG_Focused;
                CurrentView.Appearance.FocusedRow.Font = WCSStyle.GeneralFont;
                CurrentView.Appearance.FocusedRow.ForeColor = WCSStyle.GeneralForeColor;

                // Cella Selezionata
                CurrentView.Appearance.FocusedCell.BackColor = WCSStyle.Grid.Cell.BG_Focused;
                CurrentView.Appearance.FocusedCell.Font = WCSStyle.GeneralFont;
                CurrentView.Appearance.FocusedCell.ForeColor = WCSStyle.GeneralForeColor;

                // Finestra Griglia
                CurrentView.Appearance.ViewCaption.Font = WCSStyle.GeneralFont;
                CurrentView.Appearance.ViewCaption.ForeColor = WCSStyle.GeneralForeColor;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Binds a column to a field and places it. Width defaults to 0, and Visible is set to true
        /// here only when Width is positive, so a zero width leaves visibility to whatever the
        /// VisibleIndex assignment produced. Editing is off unless Editable is passed. For example,
        /// (col, "Qty", "Qty", 2) gives a read-only column with width 0.
        /// </summary>
        public static void LoadBaseColumnSettings(GridColumn Col, string Caption, string FieldName, int VisibleIndex, int Width = 0, bool Editable = false)
        {
            try
            {
                Col.Caption = Caption;
                Col.FieldName = FieldName;
                Col.VisibleIndex = VisibleIndex;
                Col.Width = Width;
                if (Width > 0)
                { Col.Visible = true; }
                Col.OptionsColumn.AllowEdit = Editable;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// A BandedGridView is also a GridView, so LoadBaseGridViewSettings can be applied to it as
        /// well. This method adds only band-header settings, and its 40-pixel band row matches the
        /// column header height set there.
        /// </summary>
        public static void LoadBaseBandsSettings(BandedGridView CurrentView)
        {
            try
            {
                LoadBaseBandsAppearence(CurrentView);

                // Altezza Default Colonne
                CurrentView.BandPanelRowHeight = 40;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        private static void LoadBaseBandsAppearence(BandedGridView CurrentView)
        {
            try
            {
                // Colonne
                CurrentView.Appearance.BandPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                CurrentView.Appearance.BandPanel.Font = WCSStyle.GeneralFont;
                CurrentView.Appearance.BandPanel.ForeColor = WCSStyle.GeneralForeColor;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Only properties of the passed item are changed, so the caller's reference stays the
        /// same. A null value is drawn as a grayed indeterminate box.
        /// </summary>
        public static void LoadBaseCheckBoxSettings(ref RepositoryItemCheckEdit Chk)
        {
            try
            {
                Chk.AutoHeight = false;
                Chk.NullStyle = StyleIndeterminate.Grayed;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// The caller supplies the names of the data-source fields used for values and display
        /// text. The select-all item, editor buttons and popup close button are hidden, and the
        /// popup cannot be resized.
        /// </summary>
        public static void LoadBaseCheckedComboBoxSettings(ref RepositoryItemCheckedComboBoxEdit ChkCbo, string ValueMember, string DisplayMemeber)
        {
            try
            {
                ChkCbo.ValueMember = ValueMember;
                ChkCbo.DisplayMember = DisplayMemeber;
                ChkCbo.Appearance.Font = WCSStyle.GeneralFont;
                ChkCbo.Appearance.ForeColor = WCSStyle.GeneralForeColor;
                ChkCbo.AppearanceDropDown.Font = WCSStyle.GeneralFont;
                ChkCbo.AppearanceDropDown.ForeColor = WCSStyle.GeneralForeColor;
                ChkCbo.AppearanceFocused.Font = WCSStyle.GeneralFont;
                ChkCbo.AppearanceFocused.ForeColor = WCSStyle.GeneralForeColor;
                ChkCbo.SelectAllItemVisible = false;
                ChkCbo.PopupSizeable = false;
                ChkCbo.ShowButtons = false;
                ChkCbo.ShowPopupCloseButton = false;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// DisableTextEditor means a value can only be picked from the drop-down list, not typed.
        /// The list is shown without its header and footer.
        /// </summary>
        public static void LoadBaseLookUpSettings(ref RepositoryItemLookUpEdit Lue, string ValueMember, string DisplayMember)
        {
            try
            {
                Lue.ValueMember = ValueMember;
                Lue.DisplayMember = DisplayMember;
                Lue.TextEditStyle = TextEditStyles.DisableTextEditor;
                Lue.Appearance.Font = WCSStyle.GeneralFont;
                Lue.Appearance.ForeColor = WCSStyle.GeneralForeColor;
                Lue.AppearanceDropDown.Font = WCSStyle.GeneralFont;
                Lue.AppearanceDropDown.ForeColor = WCSStyle.GeneralForeColor;
                Lue.AppearanceFocused.Font = WCSStyle.GeneralFont;
                Lue.AppearanceFocused.ForeColor = WCSStyle.GeneralForeColor;
                Lue.ShowFooter = false;
                Lue.ShowHeader = false;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// With IsFloatValue false the spin editor accepts whole numbers only.
        /// </summary>
        public static void LoadBaseSpinEditSettings(ref RepositoryItemSpinEdit Spn)
        {
            try
            {
                Spn.Appearance.Font = WCSStyle.GeneralFont;
                Spn.Appearance.ForeColor = WCSStyle.GeneralForeColor;
                // Spinning and typed input are limited to integers.
                Spn.IsFloatValue = false;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Replaces any existing items with Items, in array order. An empty array leaves the list
        /// empty. A null array throws inside the loop after the appearance has been set and the
        /// list cleared, and that exception is only logged.
        /// </summary>
        public static void LoadBaseComboBoxSettings(ref RepositoryItemComboBox Cmb , string[] Items)
        {
            try
            {
                Cmb.Appearance.Font = WCSStyle.GeneralFont;
                Cmb.Appearance.ForeColor = WCSStyle.GeneralForeColor;
                Cmb.AppearanceDropDown.Font = WCSStyle.GeneralFont;
                Cmb.AppearanceDropDown.ForeColor = WCSStyle.GeneralForeColor;
                Cmb.AppearanceFocused.Font = WCSStyle.GeneralFont;
                Cmb.AppearanceFocused.ForeColor = WCSStyle.GeneralForeColor;
                Cmb.TextEditStyle = TextEditStyles.DisableTextEditor;
                Cmb.Items.Clear();
                foreach (string item in Items)
                {
                    Cmb.Items.Add(new ComboBoxItem(item));
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        public static void LoadBaseColumnSettings (ref GridColumn Col)
        {

        }

        /// <summary>
        /// Handles a click on a data cell so that a single click edits it. SelectedRows is reset
        /// first, so a click outside row cells, or an exception, leaves the caller with an empty
        /// array. Clicking a row that is already selected keeps a multi-row selection intact.
        /// Clicking any other row replaces the selection with that row alone.
        /// </summary>
        public static void MouseDownHandler(GridView CurrentView, ref MouseEventArgs MouseEvent, ref int[] SelectedRows)
        {
            SelectedRows = new int[0];
            try
            {    
                GridHitInfo hitInfo = CurrentView.CalcHitInfo(MouseEvent.Location);
                if (hitInfo.InRowCell)
                {
                    if (!CurrentView.IsRowSelected(hitInfo.RowHandle))
                    {
                        SelectedRows = CurrentView.GetSelectedRows();
                        // GetUpperBound(0) is Length - 1. The loop walks a copy of the selection,
                        // so unselecting rows does not disturb it. Example: with {2,5} selected,
                        // clicking row 7 unselects 2 and 5 and then selects 7, giving {7}.
                        for (int i = 0; i <= SelectedRows.GetUpperBound(0); i++)
                        {
                            CurrentView.UnselectRow(SelectedRows[i]);
                        }
                        
                        CurrentView.SelectRow(hitInfo.RowHandle);
                    }
                    // Read again after any change. Clicking row 5 while {2,5} is selected leaves
                    // SelectedRows as {2,5}.
                    SelectedRows = CurrentView.GetSelectedRows();
                    CurrentView.FocusedColumn = hitInfo.Column;
                    CurrentView.FocusedRowHandle = hitInfo.RowHandle;
                    // ShowEditor raises ShowingEditor, where ShowingEditorHandler may cancel.
                    // ActiveEditor is then null, and the null-conditional calls below do nothing.
                    CurrentView.ShowEditor();
                    // Check boxes toggle and popup editors open on this same click, so no second
                    // click is needed.
                    if (hitInfo.Column.RealColumnEdit is RepositoryItemCheckEdit || hitInfo.Column.RealColumnEdit is RepositoryItemPopupBase)
                    {
                        if (hitInfo.Column.RealColumnEdit is RepositoryItemCheckEdit) 
                        {
                            (CurrentView.ActiveEditor as CheckEdit)?.Toggle();
                        } else if (hitInfo.Column.RealColumnEdit is RepositoryItemPopupBase)
                        {
                            (CurrentView.ActiveEditor as PopupBaseEdit)?.ShowPopup();
                        }
                    }
                    // Marks the click as handled so the grid does not apply its own
                    // click-selection on top of the selection set above.
                    DevExpress.Utils.DXMouseEventArgs.GetMouseArgs(MouseEvent).Handled = true;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Cancels opening the editor when IsDisabled reports the focused cell as disabled. The
        /// cell is given as a row handle and the column's AbsoluteIndex. With no focused column the
        /// property access throws, and the exception is only logged, so the editor is not
        /// cancelled.
        /// </summary>
        public static void ShowingEditorHandler(GridView CurrentView, ref CancelEventArgs CancelEvent, ref int[] SelectedRows, DisabledCellDelegate IsDisabled)
        {
            try
            {
                if (IsDisabled(CurrentView,CurrentView.FocusedRowHandle,CurrentView.FocusedColumn.AbsoluteIndex))
                {
                    CancelEvent.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Re-applies the rows recorded by MouseDownHandler once an editor is open, so the grid
        /// shows that selection regardless of what opening the editor did to it.
        /// </summary>
        public static void ShownEditorHandler(GridView CurrentView, ref int[] SelectedRows)
        {
            try
            {
                SelectRows(CurrentView, SelectedRows);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Colours a cell from two delegate checks, choosing among three palettes: the focused row
        /// within the selection, other selected rows, and unselected rows. Disabled takes priority
        /// over empty. When neither applies, the appearance is left unchanged and the grid's
        /// defaults are used. A focused row that is not selected uses the unselected palette. There
        /// is no try block, so delegate exceptions reach the caller.
        /// </summary>
        public static void SetCellStyle(ref RowCellStyleEventArgs CellStyleEvent, GridView CurrentView, DisabledCellDelegate IsDisabled, EmptyCellDelegate IsEmpty)
        {
            int y = CellStyleEvent.RowHandle;
            int x = CellStyleEvent.Column.AbsoluteIndex;
            // Negative row handles, such as group rows, are not coloured.
            if (y >= 0 && x >= 0)
            {
                // The same (row handle, AbsoluteIndex) coordinates are used by
                // ShowingEditorHandler, so a cell painted as disabled is also the one whose editor
                // is cancelled.
                bool IsCellDisabled = IsDisabled(CurrentView, y, x);
                bool IsCellEmpty = IsEmpty(CurrentView, y, x);

                if (CurrentView.IsRowSelected(y))
                {
                    if (CurrentView.FocusedRowHandle == y)
                    {
                        if (IsCellDisabled) { CellStyleEvent.Appearance.BackColor = WCSStyle.Grid.Cell.BG_FocusedDisabled; return; }
                        if (IsCellEmpty) { CellStyleEvent.Appearance.BackColor = WCSStyle.Grid.Cell.BG_FocusedEmpty; return; }
                    }
                    else
                    {
                        if (IsCellDisabled) { CellStyleEvent.Appearance.BackColor = WCSStyle.Grid.Cell.BG_SelectedDisabled; return; }
                        if (IsCellEmpty) { CellStyleEvent.Appearance.BackColor = WCSStyle.Grid.Cell.BG_SelectedEmpty; return; }
                    }
                }
                else
                {
                    if (IsCellDisabled) { CellStyleEvent.Appearance.BackColor = WCSStyle.Grid.Cell.BG_Disabled; return; }
                    if (IsCellEmpty) { CellStyleEvent.Appearance.BackColor = WCSStyle.Grid.Cell.BG_Empty; return; }
                }
            }
        }

        /// <summary>
        /// Clears the selection and then selects each handle in order. A null array only clears it.
        /// </summary>
        public static void SelectRows(GridView CurrentView, int[] SelectedRows)
        {
            try
            {
                CurrentView.ClearSelection();
                if (SelectedRows != null)
                {
                    foreach (int i in SelectedRows)
                        CurrentView.SelectRow(i);
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Falls back to the focused row when nothing is selected, so callers get at least one
        /// handle. Example: with no selection and row 4 focused, the result is {4}. If
        /// GetSelectedRows throws, null is returned.
        /// </summary>
        public static int[] GetSelectedRows(GridView CurrentView)
        {
            int[] SelectedRows = null;
            try
            {
                SelectedRows = CurrentView.GetSelectedRows();
                if (SelectedRows.Length == 0)
                {
                    SelectedRows = new int[1] { CurrentView.FocusedRowHandle };
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
            return SelectedRows;
        }
    }
}
