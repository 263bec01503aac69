/*
 * Builds and fills the active alarm list on the form's shared grid control.
 * LoadSettingsgrdActiveAlarmMessageList makes grdActiveAlarmMessageGridView the main view, clears
 * the columns of the other views on the same control, adds seven columns and binds the view to the
 * active alarm table in _mDataSet. LoadActiveAlarmMessageList then refills that table from the
 * alarm log and rebuilds the icon editor and per-type row colours. It expects the settings method
 * to have run first, because it sets the editor on column index 1 and colours rows by the hidden
 * type column. Double-clicking a row opens AlarmDetail for that log entry and reloads the list
 * when the alarm is reset or its macro succeeds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Greatis.FormDesigner;
using DevExpress.XtraBars;
using DevExpress.XtraNavBar;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraBars.Ribbon;
using DevExpress.Data;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using BIG.Database.Classes;
using WCS.Globals;
using BIG.Static;
using DevExpress.XtraScheduler;

namespace Melveto.WCS.Package
{
    public partial class MainForm : RibbonForm
    {
        #region VARIABLE
        #endregion

        #region DevExpress
        #endregion

        #region METHODS
        #region GridControl
        /// <summary>
        /// Sets up grdGeneralGridControl to show active alarms. Any exception is logged and
        /// swallowed, so a failure partway through can leave the control with some views cleared
        /// and no alarm columns.
        /// </summary>
        private void LoadSettingsgrdActiveAlarmMessageList()
        {
            try
            {
                GridColumn grdActiveAlarmMessageList_Col_Icon = new GridColumn();
                GridColumn grdActiveAlarmMessageList_Col_Timestamp = new GridColumn();
                GridColumn grdActiveAlarmMessageList_Col_Location = new GridColumn();
                GridColumn grdActiveAlarmMessageList_Col_Event = new GridColumn();
                GridColumn grdActiveAlarmMessageList_Col_Priority = new GridColumn();

                // Row height, black grid lines, a light blue focus colour and the shared WCSStyle
                // font and colour are applied before the columns are built.
                grdActiveAlarmMessageGridView.RowHeight = 30;

                grdActiveAlarmMessageGridView.Appearance.VertLine.BackColor = Color.Black;
                grdActiveAlarmMessageGridView.Appearance.HorzLine.BackColor = Color.Black;

                grdActiveAlarmMessageGridView.Appearance.FocusedRow.BackColor = Color.FromArgb(181, 195, 225);
                grdActiveAlarmMessageGridView.Appearance.FocusedCell.BackColor = Color.FromArgb(181, 195, 225);

                grdActiveAlarmMessageGridView.Appearance.FocusedCell.ForeColor = WCSStyle.GeneralForeColor;
                grdActiveAlarmMessageGridView.Appearance.FocusedCell.Font = WCSStyle.GeneralFont;

                grdActiveAlarmMessageGridView.Appearance.FocusedRow.ForeColor = WCSStyle.GeneralForeColor;
                grdActiveAlarmMessageGridView.Appearance.FocusedRow.Font = WCSStyle.GeneralFont;

                grdActiveAlarmMessageGridView.Appearance.Row.ForeColor = WCSStyle.GeneralForeColor;
                grdActiveAlarmMessageGridView.Appearance.Row.Font = WCSStyle.GeneralFont;

                grdActiveAlarmMessageGridView.Appearance.HeaderPanel.ForeColor = WCSStyle.GeneralForeColor;
                grdActiveAlarmMessageGridView.Appearance.HeaderPanel.Font = WCSStyle.GeneralFont;

                grdActiveAlarmMessageGridView.Appearance.ViewCaption.ForeColor = WCSStyle.GeneralForeColor;
                grdActiveAlarmMessageGridView.Appearance.ViewCaption.Font = WCSStyle.GeneralFont;

                // Column, footer and group-panel menus are switched off, and so are column moving,
                // filtering, grouping and quick hiding, so users cannot change the layout set up
                // below.
                grdActiveAlarmMessageGridView.OptionsMenu.EnableColumnMenu = false;
                grdActiveAlarmMessageGridView.OptionsMenu.EnableFooterMenu = false;
                grdActiveAlarmMessageGridView.OptionsMenu.EnableGroupPanelMenu = false;
                grdActiveAlarmMessageGridView.OptionsCustomization.AllowColumnMoving = false;
                grdActiveAlarmMessageGridView.OptionsCustomization.AllowFilter = false;
                grdActiveAlarmMessageGridView.OptionsCustomization.AllowGroup = false;
                grdActiveAlarmMessageGridView.OptionsCustomization.AllowQuickHideColumns = false;

                grdActiveAlarmMessageGridView.ClearSorting();

                // The same grid control is reused by the customer, staff, event and alarm views,
                // so it is switched to this view before the columns are rebuilt.
                grdGeneralGridControl.EmbeddedNavigator.Name = string.Empty;

                grdGeneralGridControl.MainView = grdActiveAlarmMessageGridView;

                #region SVUOTO COLLEZIONE COLONNE
                // Every view that shares the control loses its columns, including this one.
                // Without this step, calling this method again would add the alarm columns a
                // second time.
                grdCustomerActiveGridView.Columns.Clear();
                grdCustomerNotActiveGridView.Columns.Clear();
                grdCustomerCheckInGridView.Columns.Clear();

                grdStaffNotActiveGridView.Columns.Clear();
                grdStaffActiveGridView.Columns.Clear();
                grdStaffWorkGridView.Columns.Clear();

                grdEventsListOpenDoorGridView.Columns.Clear();
                grdActiveAlarmMessageGridView.Columns.Clear();
                grdNotActiveAlarmMessageGridView.Columns.Clear();
                grdEventsListCommandsGridView.Columns.Clear();
                grdEventsListLoginGridView.Columns.Clear();
                #endregion

                #region IMPOSTO LE CLASSI SUL GRIGLIATO
                grdActiveAlarmMessageGridView.OptionsView.ShowIndicator = false;
                grdActiveAlarmMessageGridView.OptionsView.ShowGroupPanel = false;
                grdActiveAlarmMessageGridView.OptionsSelection.EnableAppearanceHideSelection = false;
                grdActiveAlarmMessageGridView.OptionsBehavior.KeepFocusedRowOnUpdate = false;

                // Registers the view with the control and gives it a group count summary; grouping
                // is turned off above, so this summary is not shown in normal use.
                grdGeneralGridControl.ViewCollection.AddRange(new BaseView[] { grdActiveAlarmMessageGridView });

                grdActiveAlarmMessageGridView.GridControl = grdGeneralGridControl;
                grdActiveAlarmMessageGridView.GroupSummary.AddRange(new GridSummaryItem[] { new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "") });
                grdActiveAlarmMessageGridView.Name = "grdActiveAlarmMessageList";

                // The Guid column carries the alarm log ID. It stays hidden but is read by the
                // double-click handler to find the log entry.
                grdActiveAlarmMessageList_Col_Guid.FieldName = "Guid";
                grdActiveAlarmMessageList_Col_Guid.Name = "grdActiveAlarmMesseageList_Col_Guid";
                grdActiveAlarmMessageList_Col_Guid.Visible = false;
                grdActiveAlarmMessageList_Col_Guid.VisibleIndex = 0;
                grdActiveAlarmMessageList_Col_Guid.Width = 20;
                grdActiveAlarmMessageList_Col_Guid.OptionsColumn.AllowEdit = false;
                grdActiveAlarmMessageList_Col_Guid.OptionsFilter.AllowFilter = false;

                // The Icon cell holds the alarm type ID. LoadActiveAlarmMessageList attaches an
                // image combo editor that shows that type's image instead of the number.
                grdActiveAlarmMessageList_Col_Icon.Caption = " ";
                grdActiveAlarmMessageList_Col_Icon.FieldName = "Icon";
                grdActiveAlarmMessageList_Col_Icon.Name = "grdActiveAlarmMesseageList_Col_Icon";
                grdActiveAlarmMessageList_Col_Icon.Visible = true;
                grdActiveAlarmMessageList_Col_Icon.VisibleIndex = 1;
                grdActiveAlarmMessageList_Col_Icon.Width = 20;
                grdActiveAlarmMessageList_Col_Icon.OptionsColumn.AllowEdit = false;
                grdActiveAlarmMessageList_Col_Icon.OptionsFilter.AllowFilter = false;
                grdActiveAlarmMessageList_Col_Icon.OptionsColumn.AllowFocus = false;

                // Custom sort mode makes the grid raise CustomColumnSort whenever it sorts by the
                // timestamp, and that event is handled by
                // grdActiveAlarmMessageGridView_CustomColumnSort.
                grdActiveAlarmMessageList_Col_Timestamp.Caption = MultiLang.ml.ml_string(1484, "Data e Ora Allarme");
                grdActiveAlarmMessageList_Col_Timestamp.FieldName = "Timestamp";
                grdActiveAlarmMessageList_Col_Timestamp.Name = "grdActiveAlarmMesseageList_Col_Timestamp";
                grdActiveAlarmMessageList_Col_Timestamp.Visible = true;
                grdActiveAlarmMessageList_Col_Timestamp.VisibleIndex = 2;
                grdActiveAlarmMessageList_Col_Timestamp.Width = 50;
                grdActiveAlarmMessageList_Col_Timestamp.OptionsColumn.AllowEdit = false;
                grdActiveAlarmMessageList_Col_Timestamp.OptionsFilter.AllowFilter = false;
                grdActiveAlarmMessageList_Col_Timestamp.OptionsColumn.AllowFocus = false;
                grdActiveAlarmMessageList_Col_Timestamp.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;

                grdActiveAlarmMessageList_Col_Location.Caption = MultiLang.ml.ml_string(874, "Ambiente");
                grdActiveAlarmMessageList_Col_Location.FieldName = "Location";
                grdActiveAlarmMessageList_Col_Location.Name = "grdActiveAlarmMesseageList_Col_Location";
                grdActiveAlarmMessageList_Col_Location.Visible = true;
                grdActiveAlarmMessageList_Col_Location.VisibleIndex = 3;
                grdActiveAlarmMessageList_Col_Location.Width = 30;
                grdActiveAlarmMessageList_Col_Location.OptionsColumn.AllowEdit = false;
                grdActiveAlarmMessageList_Col_Location.OptionsFilter.AllowFilter = false;
                grdActiveAlarmMessageList_Col_Location.OptionsColumn.AllowFocus = false;

                grdActiveAlarmMessageList_Col_Event.Caption = MultiLang.ml.ml_string(722, "Allarme");
                grdActiveAlarmMessageList_Col_Event.FieldName = "Event";
                grdActiveAlarmMessageList_Col_Event.Name = "grdActiveAlarmMesseageList_Col_Event";
                grdActiveAlarmMessageList_Col_Event.Visible = true;
                grdActiveAlarmMessageList_Col_Event.VisibleIndex = 4;
                grdActiveAlarmMessageList_Col_Event.Width = 200;
                grdActiveAlarmMessageList_Col_Event.OptionsColumn.AllowEdit = false;
                grdActiveAlarmMessageList_Col_Event.OptionsFilter.AllowFilter = false;
                grdActiveAlarmMessageList_Col_Event.OptionsColumn.AllowFocus = false;

                // The hidden type column holds the same alarm type ID as Icon. The row-colour
                // format conditions built in LoadActiveAlarmMessageList compare against this
                // column.
                grdActiveAlarmMessageList_Col_TypeAlarm.Caption = " ";
                grdActiveAlarmMessageList_Col_TypeAlarm.FieldName = "BIGTypeAlarmDB";
                grdActiveAlarmMessageList_Col_TypeAlarm.Name = "grdActiveAlarmMesseageList_Col_TypeAlarm";
                grdActiveAlarmMessageList_Col_TypeAlarm.Visible = false;
                grdActiveAlarmMessageList_Col_TypeAlarm.VisibleIndex = 5;
                grdActiveAlarmMessageList_Col_TypeAlarm.Width = 20;
                grdActiveAlarmMessageList_Col_TypeAlarm.OptionsColumn.AllowEdit = false;
                grdActiveAlarmMessageList_Col_TypeAlarm.OptionsFilter.AllowFilter = false;
                grdActiveAlarmMessageList_Col_TypeAlarm.OptionsColumn.AllowFocus = false;

                grdActiveAlarmMessageList_Col_Priority.Caption = MultiLang.ml.ml_string(1485, "Priorità");
                grdActiveAlarmMessageList_Col_Priority.FieldName = "Priority";
                grdActiveAlarmMessageList_Col_Priority.Name = "grdActiveAlarmMesseageList_Col_Priority";
                grdActiveAlarmMessageList_Col_Priority.Visible = true;
                grdActiveAlarmMessageList_Col_Priority.VisibleIndex = 6;
                grdActiveAlarmMessageList_Col_Priority.Width = 20;
                grdActiveAlarmMessageList_Col_Priority.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                grdActiveAlarmMessageList_Col_Priority.OptionsColumn.AllowEdit = false;
                grdActiveAlarmMessageList_Col_Priority.OptionsFilter.AllowFilter = false;
                grdActiveAlarmMessageList_Col_Priority.OptionsColumn.AllowFocus = false;

                // The order of these adds sets the column indexes used elsewhere: 0 Guid, 1 Icon,
                // 2 Timestamp, 3 Location, 4 Event, 5 TypeAlarm, 6 Priority.
                // LoadActiveAlarmMessageList depends on index 1 being Icon.
                grdActiveAlarmMessageGridView.Columns.Add(grdActiveAlarmMessageList_Col_Guid);
                grdActiveAlarmMessageGridView.Columns.Add(grdActiveAlarmMessageList_Col_Icon);
                grdActiveAlarmMessageGridView.Columns.Add(grdActiveAlarmMessageList_Col_Timestamp);
                grdActiveAlarmMessageGridView.Columns.Add(grdActiveAlarmMessageList_Col_Location);
                grdActiveAlarmMessageGridView.Columns.Add(grdActiveAlarmMessageList_Col_Event);
                grdActiveAlarmMessageGridView.Columns.Add(grdActiveAlarmMessageList_Col_TypeAlarm);
                grdActiveAlarmMessageGridView.Columns.Add(grdActiveAlarmMessageList_Col_Priority);
                // Index 5 is the type column and index 0 is the Guid column. Both are hidden again
                // by position after being added.
                grdActiveAlarmMessageGridView.Columns[5].Visible = false;
                grdActiveAlarmMessageGridView.Columns[0].Visible = false;

                // Each handler is removed before it is added, so repeated calls to this method
                // leave only one subscription and a double-click opens only one dialog.
                grdActiveAlarmMessageGridView.DoubleClick -= grdActiveAlarmMessageGridView_DoubleClick;
                grdActiveAlarmMessageGridView.DoubleClick += grdActiveAlarmMessageGridView_DoubleClick;
                grdActiveAlarmMessageGridView.CustomColumnSort -= grdActiveAlarmMessageGridView_CustomColumnSort;
                grdActiveAlarmMessageGridView.CustomColumnSort += grdActiveAlarmMessageGridView_CustomColumnSort;

                // Clearing the data source before assigning the alarm table makes the grid rebind
                // to the new column set even when the table object is unchanged.
                grdGeneralGridControl.DataSource = null;
                grdGeneralGridControl.DataSource = _mDataSet.Tables[Globals.NameDataSetActiveAlarmMessageList];
                #endregion
            }
            catch (Exception Ex)
            {
                Globals.BigLogger?.LogException(Ex, null);
            }
        }

        /// <summary>
        /// Sends every custom sort request for the view, which comes from the custom-sorted
        /// timestamp column, to SordDatetime. The event args are passed by reference, and any
        /// exception is logged rather than thrown back into the grid.
        /// </summary>
        private void grdActiveAlarmMessageGridView_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            try
            {
                SordDatetime(ref e);
            }
            catch (Exception Ex)
            {
                Globals.BigLogger?.LogException(Ex, null);
            }
        }

        /// <summary>
        /// Opens the detail dialog for the double-clicked alarm row. After a reset or a successful
        /// macro it reloads the list.
        /// </summary>
        private void grdActiveAlarmMessageGridView_DoubleClick(object sender, EventArgs e)
        {
            GridHitInfo Hit;
            BIGLogicLogDB _BIGLogicLogDB = null;

            try
            {
                // The cursor position on the screen is converted to the grid control's client
                // coordinates, because CalcHitInfo works in those coordinates.
                Hit = grdActiveAlarmMessageGridView.CalcHitInfo(grdGeneralGridControl.PointToClient(Cursor.Position));

                // A handle of zero or more is a data row. Clicks on the header, on empty space or
                // on group rows give a negative handle and are ignored.
                if (Hit.RowHandle >= 0)
                {
                    // The hidden Guid cell holds the log ID, so it is converted to an int and the
                    // full log record is loaded. If the lookup fails, no dialog is shown.
                    if (Globals.BigQuery.GetBIGLogicLogByID(Convert.ToInt32(grdActiveAlarmMessageGridView.GetRowCellValue(Hit.RowHandle, grdActiveAlarmMessageList_Col_Guid)), out _BIGLogicLogDB))
                    {
                        AlarmDetail _AlarmDetail = new AlarmDetail(_BIGLogicLogDB);
                        _AlarmDetail.ShowDialog();

                        // Reloading happens only for the Reset and MacroOK outcomes; any other way
                        // of closing leaves the list as it was. After a reload, the button's
                        // visibility follows whether any alarm rows remain.
                        if (_AlarmDetail.ActionClosing == (int)Enumeration.AlarmDetailAction.Reset || _AlarmDetail.ActionClosing == (int)Enumeration.AlarmDetailAction.MacroOK)
                        {
                            //SE RESETTATO L'ALLARME O SE ESEGUITCA MACRO OK DEVO RICARICARE GLI ALLARMI
                            LoadActiveAlarmMessageList();
                            btnNewCustomerWriteCard.Visible = _mDataSet.Tables[Globals.NameDataSetActiveAlarmMessageList].Rows.Count > 0;
                        }

                        // The modal dialog has already returned by this point, so it is closed and
                        // disposed here to release its window resources.
                        _AlarmDetail.Close();
                        _AlarmDetail.Dispose();
                        _AlarmDetail = null;
                    }
                }
            }
            catch (Exception Ex)
            {
                Globals.BigLogger?.LogException(Ex, null);
            }
        }
        #endregion

        #region PROCEDURE
        /// <summary>
        /// Rebuilds the active alarm table and the icon and colour settings that depend on it. When
        /// called from another thread, it runs itself again on the UI thread through a synchronous
        /// Invoke, because it changes grid controls and a table bound to the grid.
        /// </summary>
        private void LoadActiveAlarmMessageList()
        {
            LoadActiveAlarmMessageListDelegate d;
            List<BIGTypeAlarmDB> _List_TypeAlarm;
            BIGImageDB _BIGImageDB = null;
            RepositoryItemImageComboBox riccb;
            DevExpress.XtraGrid.StyleFormatCondition _StyleFormatCondition;
            DataRow _DataRow;
            List<BIGLogicLogDB> _List_BIGLogicLogDB;
            string str_SQL;
            BIGEnvironmentDB _BIGEnvironmentDB = null;

            try
            {
                if (InvokeRequired)
                {
                    d = new LoadActiveAlarmMessageListDelegate(LoadActiveAlarmMessageList);
                    Invoke(d, new object[] { });
                }
                else
                {                    
                    // Locking the table object keeps other code that locks the same table from
                    // touching it while it is cleared and refilled.
                    lock (_mDataSet.Tables[Globals.NameDataSetActiveAlarmMessageList])
                    {
                        _mDataSet.Tables[Globals.NameDataSetActiveAlarmMessageList].Rows.Clear();

                        _List_TypeAlarm = new List<BIGTypeAlarmDB>();
                        // Alarm types are fetched each time, so edits to type images or colours
                        // show up on the next reload.
                        Globals.BigQuery.GetTypeAlarmsByWhereClause("",out _List_TypeAlarm);

                        // BeginUpdate stops the view from redrawing while the editor and format
                        // conditions are replaced. EndUpdate below lets it draw again.
                        grdActiveAlarmMessageGridView.BeginUpdate();

                        // The image combo is set to be read-only, never drop down and hide its
                        // button, so the cell shows only a picture.
                        riccb = new RepositoryItemImageComboBox();
                        riccb.SmallImages = grdActiveNotActiveIconImageCollection;
                        riccb.ShowDropDown = ShowDropDown.Never;
                        riccb.ReadOnly = true;
                        riccb.Buttons[0].Visible = false;

                        // Clearing the images restarts image indexes at 0 on each reload, matching
                        // the Count - 1 indexes given to the new combo items. Clearing the
                        // conditions stops colour rules from earlier reloads from piling up.
                        grdActiveNotActiveIconImageCollection.Images.Clear();
                        grdActiveAlarmMessageGridView.FormatConditions.Clear();

                        // Each alarm type adds a combo item whose value is the type ID, the same
                        // value written to the Icon column, so the cell shows that item's image.
                        // The item's third argument is the position of the image just added to
                        // the collection, which is used as the image index.
                        for (int i = 0; i < _List_TypeAlarm.Count; i++)
                        {
                            // If types A, B and C are loaded and only B has no image, A gets image
                            // index 0 and C gets index 1, and B gets no combo item. All three
                            // still get a row-colour condition.
                            Globals.BigQuery.GetImageByID(_List_TypeAlarm[i].IDImageOn, out _BIGImageDB);

                            if (_BIGImageDB != null)
                            {
                                if (_BIGImageDB.Image != null)
                                {
                                    grdActiveNotActiveIconImageCollection.Images.Add(_BIGImageDB.Image);
                                    riccb.Items.Add(new ImageComboBoxItem(_List_TypeAlarm[i].Description, _List_TypeAlarm[i].ID, grdActiveNotActiveIconImageCollection.Images.Count - 1));
                                }
                            }

                            // Each rule colours the whole row with the type's background colour
                            // when the hidden type column equals that type's ID. Rows with no type
                            // ID match none of these rules.
                            _StyleFormatCondition = new DevExpress.XtraGrid.StyleFormatCondition();
                            _StyleFormatCondition.Appearance.BackColor = Conversion.RGBStringToColor(_List_TypeAlarm[i].BackColor);
                            _StyleFormatCondition.Appearance.Options.UseBackColor = true;
                            _StyleFormatCondition.Column = grdActiveAlarmMessageList_Col_TypeAlarm;
                            _StyleFormatCondition.Condition = DevExpress.XtraGrid.FormatConditionEnum.Equal;
                            _StyleFormatCondition.Value1 = _List_TypeAlarm[i].ID;
                            _StyleFormatCondition.ApplyToRow = true;

                            grdActiveAlarmMessageGridView.FormatConditions.AddRange(new DevExpress.XtraGrid.StyleFormatCondition[] { _StyleFormatCondition });
                        }

                        riccb.GlyphAlignment = DevExpress.Utils.HorzAlignment.Center;
                        // Column index 1 is Icon, as set by the add order in
                        // LoadSettingsgrdActiveAlarmMessageList.
                        grdActiveAlarmMessageGridView.Columns[1].ColumnEdit = riccb;
                        grdActiveAlarmMessageGridView.EndUpdate();
                        grdGeneralGridControl.Refresh();

                        _List_BIGLogicLogDB = new List<BIGLogicLogDB>();

                        // Selects alarm log rows together with the level of their alarm type. It
                        // filters on state and kind, and leaves out entries whose description ends
                        // in "(RESET)".
                        str_SQL = " SELECT BIGLOGICS_LOG.*,TYPE_ALARM.LEVEL FROM BIGLOGICS_LOG " +
                            " LEFT OUTER JOIN TYPE_ALARM ON TYPE_ALARM.ID = BIGLOGICS_LOG.ID_TYPEALARM " +
                            " LEFT OUTER JOIN BIGLOGICS ON  BIGLOGICS_LOG.ID_BIGLOGIC=BIGLOGICS.ID " +
                            " WHERE STATE<2 AND BIGLOGICS_LOG.Description NOT LIKE '%(RESET)' AND BIGLOGICS_LOG.KIND=" + 2.ToString() + " ";

                        // Globals.InvisibleIdEnvs is pasted in as written. For example, "3,7"
                        // gives "NOT IN (3,7)", which hides alarms from those environments. When
                        // it is empty, no environment filter is added.
                        if (Globals.InvisibleIdEnvs .Length > 0)
                        {
                            str_SQL += " AND BIGLOGICS.ID_ENVIRONMENT NOT IN "+ "(" + Globals.InvisibleIdEnvs + ") ";
                        }
                        // Newest alarms come first in the list the query returns, and rows are
                        // added to the table in that order.
                        str_SQL += " ORDER BY BIGLOGICS_LOG.TIMESTAMP DESC";

                        Globals.BigQuery.GetBIGLogicLogByQuery(str_SQL, out _List_BIGLogicLogDB);

                        for (int i = 0; i < _List_BIGLogicLogDB.Count; i++)
                        {
                            // A new row is built for each log entry, and its values are filled
                            // before it is added to the table.
                            _DataRow = _mDataSet.Tables[Globals.NameDataSetActiveAlarmMessageList].NewRow();

                            // Icon and type are set only for a positive type ID. Otherwise both
                            // stay at the column default, so the row gets no icon and no type
                            // colour.
                            if (_List_BIGLogicLogDB[i].IDTypeAlarm > 0)
                            {
                                _DataRow["Icon"] = _List_BIGLogicLogDB[i].IDTypeAlarm;
                                _DataRow["BIGTypeAlarmDB"] = _List_BIGLogicLogDB[i].IDTypeAlarm;
                            }

                            _DataRow["Timestamp"] = _List_BIGLogicLogDB[i].TimeStamp;

                            // The location text is looked up one row at a time, by that row's
                            // environment ID. It is set only when the ID is positive.
                            if (_List_BIGLogicLogDB[i].IDEnvironment > 0)
                            {
                                Globals.BigQuery.GetEnvironmentByID(_List_BIGLogicLogDB[i].IDEnvironment, out _BIGEnvironmentDB);
                                _DataRow["Location"] = _BIGEnvironmentDB.EnvironmentDescription;
                            }

                            _DataRow["Event"] = _List_BIGLogicLogDB[i].Description;
                            // The Guid field stores the numeric log ID, which the double-click
                            // handler reads back with Convert.ToInt32.
                            _DataRow["Guid"] = _List_BIGLogicLogDB[i].ID;
                            _DataRow["Priority"] = _List_BIGLogicLogDB[i].Priority;

                            _mDataSet.Tables[Globals.NameDataSetActiveAlarmMessageList].Rows.Add(_DataRow);
                        }

                        // The button is only disabled when the query returns no rows. This method
                        // never enables it again.
                        if (_List_BIGLogicLogDB.Count == 0)
                        {
                            btnBacktoStaffDetail.Enabled = false;
                        }

                        // Running BeginSort and then EndSort makes the view re-apply its current
                        // sort to the refilled rows. Sorting by the timestamp column again goes
                        // through the custom sort handler.
                        grdActiveAlarmMessageGridView.BeginSort();
                        grdActiveAlarmMessageGridView.EndSort();
                    }
                }
            }
            catch (Exception Ex)
            {
                Globals.BigLogger?.LogException(Ex, null);
            }
        }
        #endregion
        #endregion
    }
}
