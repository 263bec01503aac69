/*
 * Builds the main form's two card-access grids, one for rooms and one for common accesses, and
 * picks the editor shown in each grid's button column. Each LoadSettings method removes and
 * recreates its DataTable in the shared _mDataSet, re-adds the grid columns in a fixed order and
 * binds the table as the data source, so calling it again resets the grid. The fifth column added
 * gets column handle 4, which is the handle the matching CustomRowCellEdit handler tests for. That
 * handler looks up the card environment and then the environment using the numeric value in the
 * hidden Guid column, and shows either a timer button or an empty, disabled editor. The repository
 * items and the timer icon are created on first use and kept in fields, so later cells reuse them.
 */
using BIG.Database.Classes;
using BIG.Static.Enum;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WCSStyle = WCS.Globals.WCSStyle;

namespace Melveto.WCS.Package
{
    public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        #region ROOMS
        #region Pagina rooms
        /// <summary>
        /// Sets up the room grid's look, its five columns, its two row-colour rules and its editor
        /// hook, then binds it to a newly created table named
        /// Globals.NameDataSetRoomAccessesCardList. Rows are added to that table elsewhere; here it
        /// starts empty.
        /// </summary>
        private void LoadSettingsgrdRoomCard()
        {
            // Visible index of the button column. Its column handle is also 4, because it is the
            // fifth column added below, and GrdRoomCardView_CustomRowCellEdit compares against
            // that same 4.
            int n_index = 4;
            try
            {
                // On a repeat call, the old table is removed before a new one is added under the
                // same name; DataTableCollection.Add throws DuplicateNameException if the name
                // already exists. The columns are cleared because the same column fields are added
                // again further down.
                if (_mDataSet.Tables.Contains(Globals.NameDataSetRoomAccessesCardList) == true)
                {
                    _mDataSet.Tables.Remove(_mDataSet.Tables[Globals.NameDataSetRoomAccessesCardList]);
                    grdRoomCardView.Columns.Clear();
                }

                // Both format conditions are new objects on every call and are filled in after the
                // columns exist, since each one points at the Active column.
                var fcActive = new StyleFormatCondition();
                var fcInactive = new StyleFormatCondition();



                // Auto row height is turned off, so every row is a fixed 30 pixels tall, which
                // leaves room for the button editor.
                grdRoomCardView.OptionsView.RowAutoHeight = false;
                grdRoomCardView.Appearance.HorzLine.BackColor = Color.LightGray;
                grdRoomCardView.RowHeight = 30;

                grdRoomCardControl.ShowOnlyPredefinedDetails = true;
                grdRoomCardControl.EmbeddedNavigator.Name = string.Empty;
                grdRoomCardControl.MainView = grdRoomCardView;
                grdRoomCardView.OptionsView.ShowIndicator = false;
                grdRoomCardView.OptionsView.ShowGroupPanel = false;
                grdRoomCardView.OptionsSelection.EnableAppearanceHideSelection = false;
                // The focused row uses the same green as the Active equals "1" rule below.
                grdRoomCardView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(111, 223, 114);
                grdRoomCardView.Appearance.FocusedRow.Options.UseBackColor = true;


                grdRoomCardView.Appearance.FocusedCell.ForeColor = WCSStyle.GeneralForeColor;
                grdRoomCardView.Appearance.FocusedCell.Font = WCSStyle.GeneralFont;

                grdRoomCardView.Appearance.FocusedRow.ForeColor = WCSStyle.GeneralForeColor;
                grdRoomCardView.Appearance.FocusedRow.Font = WCSStyle.GeneralFont;

                grdRoomCardView.Appearance.Row.ForeColor = WCSStyle.GeneralForeColor;
                grdRoomCardView.Appearance.Row.Font = WCSStyle.GeneralFont;

                grdRoomCardView.Appearance.HeaderPanel.ForeColor = WCSStyle.GeneralForeColor;
                grdRoomCardView.Appearance.HeaderPanel.Font = WCSStyle.GeneralFont;

                grdRoomCardView.Appearance.ViewCaption.ForeColor = WCSStyle.GeneralForeColor;
                grdRoomCardView.Appearance.ViewCaption.Font = WCSStyle.GeneralFont;

                // Column, footer and group menus and all user customisation are turned off, so the
                // column set and order stay as built here.
                grdRoomCardView.OptionsMenu.EnableColumnMenu = false;
                grdRoomCardView.OptionsMenu.EnableFooterMenu = false;
                grdRoomCardView.OptionsMenu.EnableGroupPanelMenu = false;
                grdRoomCardView.OptionsCustomization.AllowColumnMoving = false;
                grdRoomCardView.OptionsCustomization.AllowFilter = false;
                grdRoomCardView.OptionsCustomization.AllowGroup = false;
                grdRoomCardView.OptionsCustomization.AllowQuickHideColumns = false;
                grdRoomCardView.ClearSorting();
                grdRoomCardView.OptionsBehavior.KeepFocusedRowOnUpdate = false;
                // Headers are hidden, so the grid shows only the room code, the description and
                // the button.
                grdRoomCardView.OptionsView.ShowColumnHeaders = false;


                grdRoomCardControl.ViewCollection.AddRange(new BaseView[] { grdRoomCardView });
                // The handler is removed before it is added, so calling this method again still
                // leaves exactly one MouseDown subscription.
                grdRoomCardView.MouseDown -= new MouseEventHandler(Room_Click);
                grdRoomCardView.MouseDown += new MouseEventHandler(Room_Click);
                grdRoomCardView.GridControl = grdRoomCardControl;

                grdRoomCardView.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
                 new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "")});


                #region Colonna Guid
                // Hidden column whose text is converted to an int and used as the card-environment
                // ID in the CustomRowCellEdit handler.
                this.grdRoomCard_Col_Guid.FieldName = "Guid";
                this.grdRoomCard_Col_Guid.Name = "grdRoomCard_Col_Guid";
                this.grdRoomCard_Col_Guid.Visible = false;
                this.grdRoomCard_Col_Guid.VisibleIndex = 0;
                this.grdRoomCard_Col_Guid.OptionsColumn.AllowEdit = false;
                grdRoomCardView.Columns.Add(grdRoomCard_Col_Guid);
                #endregion
                #region Colonna Active
                // Hidden column whose text decides the row background through fcActive and
                // fcInactive.
                this.grdRoomCard_Col_Active.FieldName = "Active";
                this.grdRoomCard_Col_Active.Name = "grdRoomCard_Col_Active";
                this.grdRoomCard_Col_Active.Visible = false;
                this.grdRoomCard_Col_Active.VisibleIndex = 1;
                this.grdRoomCard_Col_Active.OptionsColumn.AllowEdit = false;
                grdRoomCardView.Columns.Add(grdRoomCard_Col_Active);
                #endregion
                #region Colonna CodeRoom
                // Room code column, read-only and not focusable, 50 pixels wide and centred.
                this.grdRoomCard_Col_Room.FieldName = "Room";
                this.grdRoomCard_Col_Room.Name = "grdRoomCard_Col_Room";

                this.grdRoomCard_Col_Room.Visible = true;
                this.grdRoomCard_Col_Room.VisibleIndex = 2;
                this.grdRoomCard_Col_Room.OptionsColumn.AllowEdit = false;
                this.grdRoomCard_Col_Room.OptionsColumn.AllowFocus = false;
                this.grdRoomCard_Col_Room.OptionsColumn.FixedWidth = true;
                this.grdRoomCard_Col_Room.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
                this.grdRoomCard_Col_Room.AppearanceCell.Options.UseTextOptions = true;
                this.grdRoomCard_Col_Room.Width = 50;


                grdRoomCardView.Columns.Add(grdRoomCard_Col_Room);
                #endregion
                #region Colonna Description
                // Description column, read-only and not focusable like the room column.
                this.grdRoomCard_Col_Description.FieldName = "Description";
                this.grdRoomCard_Col_Description.Name = "grdRoomCard_Col_Description";

                this.grdRoomCard_Col_Description.Visible = true;
                this.grdRoomCard_Col_Description.VisibleIndex = 3;
                this.grdRoomCard_Col_Description.OptionsColumn.AllowEdit = false;
                this.grdRoomCard_Col_Description.OptionsColumn.AllowFocus = false;


                grdRoomCardView.Columns.Add(grdRoomCard_Col_Description);
                #endregion
                #region Colonna grdRoomCard_Col_btnDayStrip
                // Button column bound to "btnTimeSlot", the name of the fifth table column added
                // below. It allows edit and focus so the button editor assigned per cell can be
                // clicked.
                this.grdRoomCard_Col_btnDayStrip.FieldName = "btnTimeSlot";
                this.grdRoomCard_Col_btnDayStrip.Name = "grdRoomCard_Col_btnDayStrip";
                this.grdRoomCard_Col_btnDayStrip.Visible = true;
                this.grdRoomCard_Col_btnDayStrip.VisibleIndex = n_index;
                this.grdRoomCard_Col_btnDayStrip.OptionsColumn.AllowEdit = true;
                this.grdRoomCard_Col_btnDayStrip.OptionsColumn.AllowFocus = true;
                this.grdRoomCard_Col_btnDayStrip.OptionsColumn.FixedWidth = true;
                this.grdRoomCard_Col_btnDayStrip.Width = 35;
                grdRoomCardView.Columns.Add(grdRoomCard_Col_btnDayStrip);
                #endregion
                // Hides the first two columns by position (Guid and Active) on top of their
                // Visible settings above.
                grdRoomCardView.Columns[0].Visible = false;
                grdRoomCardView.Columns[1].Visible = false;

                //Condition for attch guid-status
                fcActive.Appearance.BackColor = System.Drawing.Color.FromArgb(111, 223, 114);
                // Every row whose Active text equals "1" gets a green background. The table
                // columns are strings, so the match is on text.
                fcActive.Appearance.Options.UseBackColor = true;
                fcActive.Column = grdRoomCard_Col_Active;
                fcActive.Condition = FormatConditionEnum.Equal;
                fcActive.Value1 = "1";
                fcActive.ApplyToRow = true;
                grdRoomCardView.FormatConditions.AddRange(new StyleFormatCondition[] { fcActive });




                // Rows whose Active text equals "2" turn red. Any other value, empty included,
                // keeps the default row colour.
                fcInactive.Appearance.BackColor = System.Drawing.Color.FromArgb(255, 0, 0);
                fcInactive.Appearance.Options.UseBackColor = true;
                fcInactive.Column = grdRoomCard_Col_Active;
                fcInactive.Condition = FormatConditionEnum.Equal;
                fcInactive.Value1 = "2";
                fcInactive.ApplyToRow = true;

                grdRoomCardView.FormatConditions.AddRange(new StyleFormatCondition[] { fcInactive });


                // Detach and then attach, as for MouseDown, so that reloading does not make the
                // editor handler run twice per cell.
                grdRoomCardView.CustomRowCellEdit -= new CustomRowCellEditEventHandler(GrdRoomCardView_CustomRowCellEdit);
                grdRoomCardView.CustomRowCellEdit += new CustomRowCellEditEventHandler(GrdRoomCardView_CustomRowCellEdit);


                // Columns.Add with only a name makes string columns. Their names must equal the
                // grid columns' FieldName values, or those grid columns stay empty.
                _mDataSet.Tables.Add(Globals.NameDataSetRoomAccessesCardList);
                _mDataSet.Tables[Globals.NameDataSetRoomAccessesCardList].Columns.Add("Guid");
                _mDataSet.Tables[Globals.NameDataSetRoomAccessesCardList].Columns.Add("Active");
                _mDataSet.Tables[Globals.NameDataSetRoomAccessesCardList].Columns.Add("Room");
                _mDataSet.Tables[Globals.NameDataSetRoomAccessesCardList].Columns.Add("Description");
                _mDataSet.Tables[Globals.NameDataSetRoomAccessesCardList].Columns.Add("btnTimeSlot");

                // Binding is done last, once the view, the columns and the table schema are all in
                // place.
                grdRoomCardControl.DataSource = _mDataSet.Tables[Globals.NameDataSetRoomAccessesCardList];
            }
            catch (Exception ex)
            {
                // Any failure above leaves the grid partly configured. The exception is logged
                // only when Globals.BigLogger is set; otherwise it is dropped without a trace.
                Globals.BigLogger?.LogException(ex);
            }
        }
        #endregion
        #endregion

        #region COMMONACCESSES
        #region Pagina Commonaccesses
        /// <summary>
        /// Same setup as the room grid, for the common-accesses table. Differences: the focused row
        /// is white, column auto-width is on, and the button column is a new local GridColumn bound
        /// to "btnDayStrip".
        /// </summary>
        private void LoadSettingsgrdCommonAccesses()
        {
            try
            {
                if (_mDataSet.Tables.Contains(Globals.NameDataSetCommonAccessesCardList))
                {
                    _mDataSet.Tables.Remove(_mDataSet.Tables[Globals.NameDataSetCommonAccessesCardList]);
                    grdCommonAccessesView.Columns.Clear();
                }

                // Unlike the other columns, this one is not a form field, so each call adds a
                // fresh GridColumn object.
                GridColumn fcGrdRoomCard_Col_btnDayStrip = new GridColumn();

                var fcActive = new StyleFormatCondition();
                var fcInactive = new StyleFormatCondition();

                // Fixed 30-pixel rows, as in the room grid.
                grdCommonAccessesView.OptionsView.RowAutoHeight = false;
                grdCommonAccessesView.RowHeight = 30;
                grdCommonAccessesView.Appearance.HorzLine.BackColor = Color.LightGray;
                grdCommonAccessesControl.ShowOnlyPredefinedDetails = true;
                grdCommonAccessesControl.EmbeddedNavigator.Name = string.Empty;


                grdCommonAccessesView.Appearance.FocusedCell.ForeColor = WCSStyle.GeneralForeColor;
                grdCommonAccessesView.Appearance.FocusedCell.Font = WCSStyle.GeneralFont;

                grdCommonAccessesView.Appearance.FocusedRow.ForeColor = WCSStyle.GeneralForeColor;
                grdCommonAccessesView.Appearance.FocusedRow.Font = WCSStyle.GeneralFont;

                grdCommonAccessesView.Appearance.Row.ForeColor = WCSStyle.GeneralForeColor;
                grdCommonAccessesView.Appearance.Row.Font = WCSStyle.GeneralFont;

                grdCommonAccessesView.Appearance.HeaderPanel.ForeColor = WCSStyle.GeneralForeColor;
                grdCommonAccessesView.Appearance.HeaderPanel.Font = WCSStyle.GeneralFont;

                grdCommonAccessesView.Appearance.ViewCaption.ForeColor = WCSStyle.GeneralForeColor;
                grdCommonAccessesView.Appearance.ViewCaption.Font = WCSStyle.GeneralFont;

                grdCommonAccessesView.OptionsMenu.EnableColumnMenu = false;
                grdCommonAccessesView.OptionsMenu.EnableFooterMenu = false;
                grdCommonAccessesView.OptionsMenu.EnableGroupPanelMenu = false;
                grdCommonAccessesView.OptionsCustomization.AllowColumnMoving = false;
                grdCommonAccessesView.OptionsCustomization.AllowFilter = false;
                grdCommonAccessesView.OptionsCustomization.AllowGroup = false;
                grdCommonAccessesView.OptionsCustomization.AllowQuickHideColumns = false;
                // Sets this view as the grid's main view before the columns are added.
                grdCommonAccessesControl.MainView = grdCommonAccessesView;
                grdCommonAccessesView.OptionsView.ShowIndicator = false;
                grdCommonAccessesView.OptionsView.ShowGroupPanel = false;
                // With auto-width on, the columns with FixedWidth false share whatever width the
                // fixed Room and button columns leave free.
                grdCommonAccessesView.OptionsView.ColumnAutoWidth = true;

                grdCommonAccessesView.OptionsView.ShowColumnHeaders = false;
                grdCommonAccessesControl.ViewCollection.AddRange(new BaseView[] { grdCommonAccessesView });
                grdCommonAccessesView.GridControl = grdCommonAccessesControl;

                grdCommonAccessesView.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
                 new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "")});
                // Focused-row styling stays visible even when the grid loses focus.
                grdCommonAccessesView.OptionsSelection.EnableAppearanceHideSelection = false;
                // A white focused row, unlike the room grid's green, so focus does not look like
                // an active row.
                grdCommonAccessesView.Appearance.FocusedRow.BackColor = Color.White;
                grdCommonAccessesView.Appearance.FocusedRow.Options.UseBackColor = true;
                grdCommonAccessesView.Appearance.FocusedRow.Options.UseForeColor = true;
                // Detach, then attach, so that repeated calls keep a single CommonAccess_Click
                // subscription.
                grdCommonAccessesView.MouseDown -= new MouseEventHandler(CommonAccess_Click);
                grdCommonAccessesView.MouseDown += new MouseEventHandler(CommonAccess_Click);

                #region Colonna Guid
                // Hidden ID column that the CustomRowCellEdit handler converts to an int for the
                // card-environment lookup.
                this.grdCommonAccesses_Col_Guid.FieldName = "Guid";
                this.grdCommonAccesses_Col_Guid.Name = "grdCommonAccesses_Col_Guid";
                this.grdCommonAccesses_Col_Guid.Visible = false;
                this.grdCommonAccesses_Col_Guid.VisibleIndex = 0;
                this.grdCommonAccesses_Col_Guid.OptionsColumn.AllowEdit = false;
                grdCommonAccessesView.Columns.Add(grdCommonAccesses_Col_Guid);
                #endregion
                #region Colonna Active
                // Hidden Active column that drives the green and red row rules.
                this.grdCommonAccesses_Col_Active.FieldName = "Active";
                this.grdCommonAccesses_Col_Active.Name = "grdCommonAccesses_Col_Active";
                this.grdCommonAccesses_Col_Active.Visible = false;
                this.grdCommonAccesses_Col_Active.VisibleIndex = 1;
                this.grdCommonAccesses_Col_Active.OptionsColumn.AllowEdit = false;
                grdCommonAccessesView.Columns.Add(grdCommonAccesses_Col_Active);
                #endregion
                #region Colonna Room
                // Room column: read-only, not focusable, centred and fixed at 50 pixels.
                this.grdCommonAccesses_Col_Room.FieldName = "Room";
                this.grdCommonAccesses_Col_Room.Name = "grdCommonAccesses_Col_Room";

                this.grdCommonAccesses_Col_Room.Visible = true;
                this.grdCommonAccesses_Col_Room.VisibleIndex = 2;
                this.grdCommonAccesses_Col_Room.OptionsColumn.AllowEdit = false;
                this.grdCommonAccesses_Col_Room.OptionsColumn.AllowFocus = false;
                this.grdCommonAccesses_Col_Room.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
                this.grdCommonAccesses_Col_Room.AppearanceCell.Options.UseTextOptions = true;
                this.grdCommonAccesses_Col_Room.OptionsColumn.FixedWidth = true;
                this.grdCommonAccesses_Col_Room.Width = 50;
                grdCommonAccessesView.Columns.Add(grdCommonAccesses_Col_Room);
                #endregion
                #region Colonna Description
                // FixedWidth false lets Description stretch to fill the rest of the row.
                this.grdCommonAccesses_Col_Description.FieldName = "Description";
                this.grdCommonAccesses_Col_Description.Name = "grdCommonAccesses_Col_Description";

                this.grdCommonAccesses_Col_Description.Visible = true;
                this.grdCommonAccesses_Col_Description.VisibleIndex = 3;
                this.grdCommonAccesses_Col_Description.OptionsColumn.AllowEdit = false;
                this.grdCommonAccesses_Col_Description.OptionsColumn.AllowFocus = false;
                this.grdCommonAccesses_Col_Description.OptionsColumn.FixedWidth = false;


                grdCommonAccessesView.Columns.Add(grdCommonAccesses_Col_Description);
                #endregion
                #region Colonna grdCommonAccesses_Col_btnDayStrip
                // Bound to "btnDayStrip", which matches the fifth table column added below.
                fcGrdRoomCard_Col_btnDayStrip.FieldName = "btnDayStrip";
                fcGrdRoomCard_Col_btnDayStrip.Name = "grdCommonAccesses_Col_btnDayStrip";
                fcGrdRoomCard_Col_btnDayStrip.Visible = true;
                // This is the fifth column added, so its handle is 4, the value
                // GrdCommonAccessesView_CustomRowCellEdit checks.
                fcGrdRoomCard_Col_btnDayStrip.VisibleIndex = 4;
                fcGrdRoomCard_Col_btnDayStrip.OptionsColumn.AllowEdit = true;
                fcGrdRoomCard_Col_btnDayStrip.OptionsColumn.AllowFocus = true;
                fcGrdRoomCard_Col_btnDayStrip.OptionsColumn.FixedWidth = true;
                fcGrdRoomCard_Col_btnDayStrip.Width = 35;

                grdCommonAccessesView.Columns.Add(fcGrdRoomCard_Col_btnDayStrip);
                #endregion
                // Hides Guid and Active by position, as in the room grid.
                grdCommonAccessesView.Columns[0].Visible = false;
                grdCommonAccessesView.Columns[1].Visible = false;

                // Rows whose Active text is "1" turn green; the whole row is coloured.
                fcActive.Appearance.BackColor = System.Drawing.Color.FromArgb(111, 223, 114);
                fcActive.Appearance.Options.UseBackColor = true;
                fcActive.Column = grdCommonAccesses_Col_Active;
                fcActive.Condition = FormatConditionEnum.Equal;
                fcActive.Value1 = "1";
                fcActive.ApplyToRow = true;

                grdCommonAccessesView.FormatConditions.AddRange(new StyleFormatCondition[] { fcActive });

                // Rows whose Active text is "2" turn red. Other values keep the default colour.
                fcInactive.Appearance.BackColor = System.Drawing.Color.FromArgb(255, 0, 0);
                fcInactive.Appearance.Options.UseBackColor = true;
                fcInactive.Column = grdCommonAccesses_Col_Active;
                fcInactive.Condition = FormatConditionEnum.Equal;
                fcInactive.Value1 = "2";
                fcInactive.ApplyToRow = true;

                grdCommonAccessesView.FormatConditions.AddRange(new StyleFormatCondition[] { fcInactive });


                // Detach, then attach, so that only one editor handler runs per cell.
                grdCommonAccessesView.CustomRowCellEdit -= new CustomRowCellEditEventHandler(GrdCommonAccessesView_CustomRowCellEdit);
                grdCommonAccessesView.CustomRowCellEdit += new CustomRowCellEditEventHandler(GrdCommonAccessesView_CustomRowCellEdit);

                // Recreates the table with string columns whose names match the grid columns'
                // FieldName values.
                _mDataSet.Tables.Add(Globals.NameDataSetCommonAccessesCardList);
                _mDataSet.Tables[Globals.NameDataSetCommonAccessesCardList].Columns.Add("Guid");
                _mDataSet.Tables[Globals.NameDataSetCommonAccessesCardList].Columns.Add("Active");
                _mDataSet.Tables[Globals.NameDataSetCommonAccessesCardList].Columns.Add("Room");
                _mDataSet.Tables[Globals.NameDataSetCommonAccessesCardList].Columns.Add("Description");
                _mDataSet.Tables[Globals.NameDataSetCommonAccessesCardList].Columns.Add("btnDayStrip");

                // Binds last, once the columns and the schema exist.
                grdCommonAccessesControl.DataSource = _mDataSet.Tables[Globals.NameDataSetCommonAccessesCardList];
            }
            catch (Exception ex)
            {
                // The exception is logged if a logger is set; the grid may be left partly built.
                Globals.BigLogger?.LogException(ex);
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Chooses the editor for each cell of the room grid's button column. Two lookups run
        /// through Globals.BigQuery, card environment by ID and then environment by its
        /// IDEnvironment. If either returns false, e.RepositoryItem is not set and the cell keeps
        /// the column's default editor.
        /// </summary>
        private void GrdRoomCardView_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
        {
            try
            {
                // Must equal the column handle of the button column, which comes from the order of
                // Columns.Add in LoadSettingsgrdRoomCard.
                int n_indexButtonMenu = 4;

                // Only the button column is handled; all other columns keep their default editors.
                if (e.Column.ColumnHandle == n_indexButtonMenu)
                {
                    // Convert.ToInt32 parses the Guid cell's text. Empty or non-numeric text
                    // throws, the catch logs it, and the cell keeps its default editor.
                    if (Globals.BigQuery.GetCardEnvironmentByID(Convert.ToInt32(grdRoomCardView.GetRowCellValue(e.RowHandle, grdRoomCard_Col_Guid)), out BIGCardEnvironmentDB cardEnv) == true)
                    {
                        if (Globals.BigQuery.GetEnvironmentByID(cardEnv.IDEnvironment, out BIGEnvironmentDB environment) == true)
                        {
                            // Any environment type other than TimeRelationFunctionsAndDiagnostics
                            // gets the clickable timer button.
                            if (environment.TypeEnvironment != EnvironmentType.TimeRelationFunctionsAndDiagnostics)
                            {
                                // The grid raises this event for each cell it draws or edits, so
                                // the repository item, its icon and its ButtonClick subscription
                                // are made once and reused. Keep any extra work here light.
                                e.RepositoryItem = _roomCardTimerButton ?? (_roomCardTimerButton = CreateTimerButton(grdRoomCard_ButtonObject_ButtonClick));
                            }
                            else
                            {
                                // Environments of type TimeRelationFunctionsAndDiagnostics get the
                                // shared item with a hidden button, so there is nothing to click.
                                // The common-accesses grid uses this same object.
                                e.RepositoryItem = _noTimerButton ?? (_noTimerButton = CreateNoTimerButton());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged per cell, so one bad row does not stop the rest of the grid
                // from drawing.
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Timer image loaded once and shared by both timer buttons.
        /// </summary>
        private Image _timerButtonIcon;
        /// <summary>
        /// Timer button for the room grid. It is kept apart from the common-accesses one because
        /// each is wired to a different ButtonClick handler.
        /// </summary>
        private RepositoryItemButtonEdit _roomCardTimerButton;
        /// <summary>
        /// Timer button for the common-accesses grid, wired to
        /// grdCommonAccesses_ButtonObject_ButtonClick.
        /// </summary>
        private RepositoryItemButtonEdit _commonAccessesTimerButton;
        /// <summary>
        /// Button editor with a hidden button, shared by both grids; it has no click handler.
        /// </summary>
        private RepositoryItemButtonEdit _noTimerButton;

        /// <summary>
        /// Builds a borderless button editor that shows only the timer image and raises the given
        /// click handler. Callers cache the result, so each handler is subscribed once per item.
        /// </summary>
        private RepositoryItemButtonEdit CreateTimerButton(DevExpress.XtraEditors.Controls.ButtonPressedEventHandler click)
        {
            // The icon is read from disk relative to the executable, once. If the file is missing,
            // FromFile throws and the caller's catch logs it, so the timer button does not appear.
            if (_timerButtonIcon == null)
                _timerButtonIcon = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\LE_Timer2.png"));
            var buttonObject = new RepositoryItemButtonEdit();
            // The Glyph kind draws the assigned image instead of a standard button symbol.
            buttonObject.Buttons[0].Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph;
            buttonObject.Buttons[0].Image = _timerButtonIcon;
            buttonObject.Buttons[0].Tag = 0;
            buttonObject.Tag = 0;
            buttonObject.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            // HideTextEditor removes the text box, so the cell shows only the button.
            buttonObject.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            buttonObject.ButtonClick += click;
            return buttonObject;
        }

        /// <summary>
        /// Builds a borderless editor with its only button hidden and its text box disabled, so the
        /// cell can be neither clicked through nor edited.
        /// </summary>
        private RepositoryItemButtonEdit CreateNoTimerButton()
        {
            var buttonObject = new RepositoryItemButtonEdit();
            buttonObject.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            buttonObject.Buttons[0].Visible = false;
            // DisableTextEditor shows the value but blocks typing into it.
            buttonObject.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            return buttonObject;
        }

        /// <summary>
        /// Chooses the editor for the common-accesses grid's button column, with the same two
        /// lookups as the room-grid handler. It uses its own cached timer button and a different
        /// environment type to decide.
        /// </summary>
        private void GrdCommonAccessesView_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
        {
            try
            {
                // Must equal the handle of the fifth column added in
                // LoadSettingsgrdCommonAccesses.
                int n_indexButtonMenu = 4;

                if (e.Column.ColumnHandle == n_indexButtonMenu)
                {
                    // Empty or non-numeric Guid text throws here; the error is logged and the
                    // default editor stays in place.
                    if (Globals.BigQuery.GetCardEnvironmentByID(Convert.ToInt32(grdCommonAccessesView.GetRowCellValue(e.RowHandle, grdCommonAccesses_Col_Guid)), out BIGCardEnvironmentDB cardEnv) == true)
                    {
                        if (Globals.BigQuery.GetEnvironmentByID(cardEnv.IDEnvironment, out BIGEnvironmentDB environment) == true)
                        {

                            // Every environment type except GeneralAccesses gets the timer button.
                            if (environment.TypeEnvironment != EnvironmentType.GeneralAccesses)
                            {
                                // Created on the first qualifying cell, then reused for every
                                // later one.
                                e.RepositoryItem = _commonAccessesTimerButton ?? (_commonAccessesTimerButton = CreateTimerButton(grdCommonAccesses_ButtonObject_ButtonClick));
                            }
                            else
                            {
                                // GeneralAccesses environments get the shared editor with the
                                // hidden button.
                                e.RepositoryItem = _noTimerButton ?? (_noTimerButton = CreateNoTimerButton());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged per cell; the cell keeps its default editor.
                Globals.BigLogger?.LogException(ex);
            }
        }
    }
}
