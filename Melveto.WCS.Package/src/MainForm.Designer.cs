using BIG.Database.Classes;
namespace Melveto.WCS.Package
{
    using System;
    using System.Data;
    using Melveto.WCS.Package;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Grid;
    using DevExpress.XtraGrid.Views.Grid.ViewInfo;
    using DevExpress.XtraGrid.Views.Layout;
    using DevExpress.XtraNavBar;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using WCSStyle = global::WCS.Globals.WCSStyle;

    public partial class MainForm
    {
        // get Not Active Alarm messages
        private void LoadSettingsgrdNotActiveAlarmMessageList()
        {
            try
            {
                GridColumn clmIdImageOn = new GridColumn();
                GridColumn clmTimestamp = new GridColumn();
                GridColumn clmLocation = new GridColumn();
                GridColumn clmEvento = new GridColumn();
                GridColumn clmPriority = new GridColumn();
                GridColumn clmTimestampSolution = new GridColumn();
                GridColumn clmUserName = new GridColumn();
                GridColumn clmPcName = new GridColumn();
                GridColumn clmDelete = new GridColumn();

                // Style for the grid view
                this.grdNotActiveAlarmMessageGridView.RowHeight = 30;
                this.grdNotActiveAlarmMessageGridView.Appearance.VertLine.BackColor = System.Drawing.Color.Black;
                this.grdNotActiveAlarmMessageGridView.Appearance.HorzLine.BackColor = System.Drawing.Color.Black;
                this.grdNotActiveAlarmMessageGridView.Appearance.FocusedRow.BackColor = Color.FromArgb(181, 195, 225);
                this.grdNotActiveAlarmMessageGridView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(181, 195, 225);
                // Visibilty Options menu and choosing columns
                this.grdNotActiveAlarmMessageGridView.OptionsMenu.EnableColumnMenu = false;
                this.grdNotActiveAlarmMessageGridView.OptionsMenu.EnableFooterMenu = false;
                this.grdNotActiveAlarmMessageGridView.OptionsMenu.EnableGroupPanelMenu = false;
                this.grdNotActiveAlarmMessageGridView.OptionsCustomization.AllowColumnMoving = false;
                this.grdNotActiveAlarmMessageGridView.OptionsCustomization.AllowFilter = false;
                this.grdNotActiveAlarmMessageGridView.OptionsCustomization.AllowGroup = false;
                this.grdNotActiveAlarmMessageGridView.OptionsCustomization.AllowQuickHideColumns = false;

                this.grdNotActiveAlarmMessageGridView.ClearSorting();
                this.grdGeneralGridControl.EmbeddedNavigator.Name = string.Empty;
                this.grdGeneralGridControl.MainView = this.grdNotActiveAlarmMessageGridView;

                // Distruggo le colonne delle gridview 'customers'
                this.grdCustomerActiveGridView.Columns.Clear();
                this.grdCustomerNotActiveGridView.Columns.Clear();
                this.grdCustomerCheckInGridView.Columns.Clear();
                this.grdStaffNotActiveGridView.Columns.Clear();
                this.grdStaffActiveGridView.Columns.Clear();
                this.grdStaffWorkGridView.Columns.Clear();
                this.grdEventsListOpenDoorGridView.Columns.Clear();

                // Distruggo le colonne delle gridview 'security'
                this.grdActiveAlarmMessageGridView.Columns.Clear();
                this.grdNotActiveAlarmMessageGridView.Columns.Clear();
                this.grdEventsListCommandsGridView.Columns.Clear();
                this.grdEventsListLoginGridView.Columns.Clear();

                this.grdNotActiveAlarmMessageGridView.OptionsView.ShowIndicator = false;
                this.grdNotActiveAlarmMessageGridView.OptionsView.ShowGroupPanel = false;
                this.grdNotActiveAlarmMessageGridView.OptionsSelection.EnableAppearanceHideSelection = false;
                this.grdNotActiveAlarmMessageGridView.OptionsBehavior.KeepFocusedRowOnUpdate = false;

                this.grdGeneralGridControl.ViewCollection.AddRange(new BaseView[] { this.grdNotActiveAlarmMessageGridView });
                this.grdNotActiveAlarmMessageGridView.GridControl = this.grdGeneralGridControl;
                this.grdNotActiveAlarmMessageGridView.GroupSummary.AddRange(new GridSummaryItem[] {new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "")});
                this.grdNotActiveAlarmMessageGridView.Name = "grdNotActiveAlarmMessageListView";

                //Guid
                this.grdNotActiveAlarmMessageList_Col_Guid.FieldName = "Guid";
                this.grdNotActiveAlarmMessageList_Col_Guid.Name = "grdNotActiveAlarmMessageListView_Col_Guid";
                this.grdNotActiveAlarmMessageList_Col_Guid.Visible = false;
                this.grdNotActiveAlarmMessageList_Col_Guid.VisibleIndex = 0;
                this.grdNotActiveAlarmMessageList_Col_Guid.Width = 20;
                this.grdNotActiveAlarmMessageList_Col_Guid.OptionsColumn.AllowEdit = false;
                this.grdNotActiveAlarmMessageList_Col_Guid.OptionsFilter.AllowFilter = false;

                // Icon
                clmIdImageOn.Caption = " ";
                clmIdImageOn.FieldName = "Icon";
                clmIdImageOn.Name = "grdNotActiveAlarmMesseageList_Col_Icon";
                clmIdImageOn.Visible = true;
                clmIdImageOn.VisibleIndex = 1;
                clmIdImageOn.Width = 20;                
                clmIdImageOn.OptionsColumn.AllowEdit = false;
                clmIdImageOn.OptionsFilter.AllowFilter = false;
                clmIdImageOn.OptionsColumn.AllowFocus = false;

                //Orario che l'allarme è occorso - Timestamp
                clmTimestamp.Caption = MultiLang.ml.ml_string(1484, "Data e Ora Allarme");
                clmTimestamp.FieldName = "Timestamp";
                clmTimestamp.Name = "grdNotActiveAlarmMesseageList_Col_Timestamp";
                clmTimestamp.Visible = true;
                clmTimestamp.VisibleIndex = 2;
                clmTimestamp.Width = 50;
                clmTimestamp.OptionsColumn.AllowEdit = false;
                clmTimestamp.OptionsFilter.AllowFilter = false;
                clmTimestamp.OptionsColumn.AllowFocus = false;
                // Abilito l'ordinamento per questa colonna in modo personalizzato
                clmTimestamp.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;

                //Ambiente - Location
                clmLocation.Caption = MultiLang.ml.ml_string(874, "Ambiente");
                clmLocation.FieldName = "Location";
                clmLocation.Name = "grdNotActiveAlarmMesseageList_Col_Location";
                clmLocation.Visible = true;
                clmLocation.VisibleIndex = 3;
                clmLocation.Width = 30;
                clmLocation.OptionsColumn.AllowEdit = false;
                clmLocation.OptionsFilter.AllowFilter = false;
                clmLocation.OptionsColumn.AllowFocus = false;

                //Eventi - Eventi
                clmEvento.Caption = MultiLang.ml.ml_string(722, "Allarme");
                clmEvento.FieldName = "Event";
                clmEvento.Name = "grdNotActiveAlarmMesseageList_Col_Event";
                clmEvento.Visible = true;
                clmEvento.VisibleIndex = 4;
                clmEvento.Width = 100;
                clmEvento.OptionsColumn.AllowEdit = false;
                clmEvento.OptionsFilter.AllowFilter = false;
                clmEvento.OptionsColumn.AllowFocus = false;

                //Priority
                clmPriority.Caption = MultiLang.ml.ml_string(1485, "Priorità");
                clmPriority.FieldName = "Priority";
                clmPriority.Name = "grdNotActiveAlarmMessageList_Col_Priority";
                clmPriority.Visible = true;
                clmPriority.VisibleIndex = 5;
                clmPriority.Width = 20;
                clmPriority.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                clmPriority.OptionsColumn.AllowEdit = false;
                clmPriority.OptionsFilter.AllowFilter = false;
                clmPriority.OptionsColumn.AllowFocus = false;

                //Soluzione - Timestamp Soluzione dell'allarme
                clmTimestampSolution.Caption = MultiLang.ml.ml_string(579, "Data e Ora Soluzione");
                clmTimestampSolution.FieldName = "TimestampSolution";
                clmTimestampSolution.Name = "grdNotActiveAlarmMesseageList_Col_TimestampSolution";
                clmTimestampSolution.Visible = true;
                clmTimestampSolution.VisibleIndex = 6;
                clmTimestampSolution.Width = 50;
                clmTimestampSolution.OptionsColumn.AllowEdit = false;
                clmTimestampSolution.OptionsFilter.AllowFilter = false;
                clmTimestampSolution.OptionsColumn.AllowFocus = false;
                // Abilito l'ordinamento per questa colonna in modo personalizzato
                clmTimestampSolution.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;

                //Responsabile - Username
                clmUserName.Caption = MultiLang.ml.ml_string(580, "Responsabile");
                clmUserName.FieldName = "Username";
                clmUserName.Name = "grdNotActiveAlarmMesseageList_Col_Username";
                clmUserName.Visible = true;
                clmUserName.VisibleIndex = 7;
                clmUserName.Width = 50;
                clmUserName.OptionsColumn.AllowEdit = false;
                clmUserName.OptionsFilter.AllowFilter = false;
                clmUserName.OptionsColumn.AllowFocus = false;

                // Nome PC - Pcname
                clmPcName.Caption = MultiLang.ml.ml_string(878, "Nome PC");
                clmPcName.FieldName = "Pcname";
                clmPcName.Name = "grdNotActiveAlarmMesseageList_Col_Pcname";
                clmPcName.Visible = true;
                clmPcName.VisibleIndex = 8;
                clmPcName.Width = 50;
                clmPcName.OptionsColumn.AllowEdit = false;
                clmPcName.OptionsFilter.AllowFilter = false;
                clmPcName.OptionsColumn.AllowFocus = false;

                // Delete
                clmDelete.Caption = MultiLang.ml.ml_string(1308, "Rimuovi");
                clmDelete.FieldName = "ToDelete";
                clmDelete.Name = "grdNotActiveAlarmMesseageList_Col_Delete";
                clmDelete.Visible = true;
                clmDelete.VisibleIndex = 9;
                clmDelete.Width = 120;
                clmDelete.UnboundType = DevExpress.Data.UnboundColumnType.Boolean;
                clmDelete.OptionsColumn.AllowEdit = true;
                clmDelete.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
                clmDelete.OptionsColumn.FixedWidth = true;
                DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit ckDeleteNotActiveAlarm = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
                ckDeleteNotActiveAlarm.AutoHeight = false;
                ckDeleteNotActiveAlarm.Name = "ckDeleteNotActiveAlarm";
                ckDeleteNotActiveAlarm.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.UserDefined2;
                ckDeleteNotActiveAlarm.ReadOnly = false;
                ckDeleteNotActiveAlarm.ValueChecked = true;
                ckDeleteNotActiveAlarm.ValueUnchecked = false;               
                ckDeleteNotActiveAlarm.NullStyle = DevExpress.XtraEditors.Controls.StyleIndeterminate.Unchecked;
                ckDeleteNotActiveAlarm.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.ckDeleteNotActiveAlarm_EditValueChanging);
                clmDelete.ColumnEdit = ckDeleteNotActiveAlarm;               

                // Colonne nella gridview
                this.grdNotActiveAlarmMessageGridView.Columns.Add(grdNotActiveAlarmMessageList_Col_Guid);                
                this.grdNotActiveAlarmMessageGridView.Columns.Add(clmIdImageOn);
                this.grdNotActiveAlarmMessageGridView.Columns.Add(clmTimestamp);
                this.grdNotActiveAlarmMessageGridView.Columns.Add(clmLocation);
                this.grdNotActiveAlarmMessageGridView.Columns.Add(clmEvento);
                this.grdNotActiveAlarmMessageGridView.Columns.Add(clmPriority);
                this.grdNotActiveAlarmMessageGridView.Columns.Add(clmTimestampSolution);
                this.grdNotActiveAlarmMessageGridView.Columns.Add(clmUserName);
                this.grdNotActiveAlarmMessageGridView.Columns.Add(clmPcName);
                this.grdNotActiveAlarmMessageGridView.Columns.Add(clmDelete);

                this.grdNotActiveAlarmMessageGridView.Columns[0].Visible = false;

                // _chkSelectAllNotActiveAlarms
                this._chkSelectAllNotActiveAlarms.ValueChecked = true;
                this._chkSelectAllNotActiveAlarms.ValueUnchecked = false;
                this._chkSelectAllNotActiveAlarms.ReadOnly = false;               
                this._chkSelectAllNotActiveAlarms.NullStyle = DevExpress.XtraEditors.Controls.StyleIndeterminate.Unchecked;
                _selectedAllNotActiveAlarms = false;
                this.grdCustomerNotActiveGridView.GridControl.RepositoryItems.Add(_chkSelectAllNotActiveAlarms);

                // Stile della gridview
                this.grdNotActiveAlarmMessageGridView.Appearance.FocusedCell.ForeColor = WCSStyle.GeneralForeColor;
                this.grdNotActiveAlarmMessageGridView.Appearance.FocusedCell.Font = WCSStyle.GeneralFont;
                this.grdNotActiveAlarmMessageGridView.Appearance.FocusedRow.ForeColor = WCSStyle.GeneralForeColor;
                this.grdNotActiveAlarmMessageGridView.Appearance.FocusedRow.Font = WCSStyle.GeneralFont;
                this.grdNotActiveAlarmMessageGridView.Appearance.Row.ForeColor = WCSStyle.GeneralForeColor;
                this.grdNotActiveAlarmMessageGridView.Appearance.Row.Font = WCSStyle.GeneralFont;
                this.grdNotActiveAlarmMessageGridView.Appearance.HeaderPanel.ForeColor = WCSStyle.GeneralForeColor;
                this.grdNotActiveAlarmMessageGridView.Appearance.HeaderPanel.Font = WCSStyle.GeneralFont;
                this.grdNotActiveAlarmMessageGridView.Appearance.ViewCaption.ForeColor = WCSStyle.GeneralForeColor;
                this.grdNotActiveAlarmMessageGridView.Appearance.ViewCaption.Font = WCSStyle.GeneralFont;

                this.grdNotActiveAlarmMessageGridView.MouseDown -= grdNotActiveAlarmMessageGridView_MouseDown;
                this.grdNotActiveAlarmMessageGridView.MouseDown += grdNotActiveAlarmMessageGridView_MouseDown;
                this.grdNotActiveAlarmMessageGridView.DoubleClick -= grdNotActiveAlarmMessageGridView_DoubleClick;
                this.grdNotActiveAlarmMessageGridView.DoubleClick += grdNotActiveAlarmMessageGridView_DoubleClick;
                this.grdNotActiveAlarmMessageGridView.CustomDrawColumnHeader -= grdNotActiveAlarmMessageGridView_CustomDrawColumnHeader;
                this.grdNotActiveAlarmMessageGridView.CustomDrawColumnHeader += grdNotActiveAlarmMessageGridView_CustomDrawColumnHeader;
                this.grdNotActiveAlarmMessageGridView.CustomColumnSort -= grdNotActiveAlarmMessageGridView_CustomColumnSort;
                this.grdNotActiveAlarmMessageGridView.CustomColumnSort += grdNotActiveAlarmMessageGridView_CustomColumnSort;

                this.grdGeneralGridControl.DataSource = null;
                // Settaggio sorgenti dati
                this.grdGeneralGridControl.DataSource = this._mDataSet.Tables[Globals.NameDataSetNotActiveAlarmMessageList];
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc);
            }
        }

        private void grdNotActiveAlarmMessageGridView_MouseDown(object sender, MouseEventArgs e)
        {
            // Seleziono l'intera riga cliccando sulla checkbox in header
            if (e.Clicks == 1 && e.Button == MouseButtons.Left)
            {
                try
                {
                    if (grpGrid.Visible)
                    {
                        // Coordinates specified by a MouseDown event.
                        GridHitInfo hi = grdNotActiveAlarmMessageGridView.CalcHitInfo(new Point(e.X, e.Y));
                        if (hi.InColumn && hi.Column.Name == "grdNotActiveAlarmMesseageList_Col_Delete")
                        {
                            _selectedAllNotActiveAlarms = !_selectedAllNotActiveAlarms;
                            grdNotActiveAlarmMessageGridView.InvalidateColumnHeader(grdNotActiveAlarmMessageGridView.Columns["grdNotActiveAlarmMesseageList_Col_Delete"]);

                            grdNotActiveAlarmMessageGridView.BeginUpdate();
                            foreach (DataRow dr in _mDataSet.Tables[Globals.NameDataSetNotActiveAlarmMessageList].Rows)
                            {
                                dr[GeneralMessageListCols.ToDelete.ToString()] = _selectedAllNotActiveAlarms;
                            }
                            grdNotActiveAlarmMessageGridView.EndUpdate();
                            grdNotActiveAlarmMessageGridView.RefreshData();
                            // Visualizzo tasto di conferma
                            this.btnDeleteSelectedArchivedRows.Enabled = _selectedAllNotActiveAlarms;
                        }
                    }
                }
                catch (Exception exc)
                {
                    Globals.BigLogger?.LogException(exc);
                }
            }
        }

        private void grdNotActiveAlarmMessageGridView_CustomDrawColumnHeader(object sender, ColumnHeaderCustomDrawEventArgs e)
        {
            // Per settare il ckeckbox in header quando sovrascrivo il giusto evento di disegnaggio
            if (e.Column != null && e.Column.Name == "grdNotActiveAlarmMesseageList_Col_Delete")
            {
                e.Info.InnerElements.Clear();
                e.Painter.DrawObject(e.Info);
                DrawCheckBox(_chkSelectAllNotActiveAlarms, e.Graphics, e.Bounds, _selectedAllNotActiveAlarms);
                e.Handled = true;
            }
        }

        // Funzione che cambia il valore nelle colonna ToDelete al cambiamento del valore della checkbox
        private void ckDeleteNotActiveAlarm_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            try
            {
                String strSelectExp = "Guid = " + Convert.ToInt32(grdNotActiveAlarmMessageGridView.GetFocusedRowCellValue(this.grdNotActiveAlarmMessageList_Col_Guid)).ToString();
                DataRow[] foundRows = _mDataSet.Tables[Globals.NameDataSetNotActiveAlarmMessageList].Select(strSelectExp);
                foreach (DataRow dr in foundRows)
                {
                    dr[GeneralMessageListCols.ToDelete.ToString()] = e.NewValue;
                }

                bool value = Convert.ToBoolean(_mDataSet.Tables[Globals.NameDataSetNotActiveAlarmMessageList].Rows[0][GeneralMessageListCols.ToDelete.ToString()]);
                bool checkAll = true;
                if (_mDataSet.Tables[Globals.NameDataSetNotActiveAlarmMessageList].Rows.Count > 1)
                {
                    foreach (DataRow dr in _mDataSet.Tables[Globals.NameDataSetNotActiveAlarmMessageList].Rows)
                    {
                        if (Convert.ToBoolean(dr[GeneralMessageListCols.ToDelete.ToString()]) != value)
                        {
                            checkAll = false;
                            break;
                        }
                    }
                }
                if (checkAll)
                {
                    _selectedAllNotActiveAlarms = value;
                    // Visualizzo tasto di conferma
                    if (!value)
                        this.btnDeleteSelectedArchivedRows.Enabled = false;
                    else
                        this.btnDeleteSelectedArchivedRows.Enabled = true;
                }
                else
                {
                    _selectedAllNotActiveAlarms = false;
                    // Visualizzo tasto di conferma
                    this.btnDeleteSelectedArchivedRows.Enabled = true;
                }
                grdNotActiveAlarmMessageGridView.InvalidateColumnHeader(grdNotActiveAlarmMessageGridView.Columns["grdNotActiveAlarmMesseageList_Col_Delete"]);
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc);
            }
        }       

        // Per la soluzione riscontrata a questo problema - https://www.devexpress.com/Support/Center/Question/Details/A3553
        private void grdNotActiveAlarmMessageGridView_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            try
            {
                SordDatetime(ref e);
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc);
            }
        }

        //Al doppio clic della gridview viene aperto il dettaglio dell'allarme selezionato
        private void grdNotActiveAlarmMessageGridView_DoubleClick(object sender, EventArgs e)
        {
            GridHitInfo info;
            try
            {
                info = this.grdNotActiveAlarmMessageGridView.CalcHitInfo(this.grdGeneralGridControl.PointToClient(Cursor.Position));
                if (info.RowHandle >= 0)
                {
                    BIGLogicLogDB mBIGLOGICS_LOGDB = default;
                    if (Globals.BigQuery.GetBIGLogicLogByID(Convert.ToInt32(grdNotActiveAlarmMessageGridView.GetRowCellValue(info.RowHandle, this.grdNotActiveAlarmMessageList_Col_Guid)),
                        out mBIGLOGICS_LOGDB))
                    {
                        using (AlarmDetail frmAlarmDetail = new AlarmDetail(mBIGLOGICS_LOGDB, mBIGLOGICS_LOGDB.Notes))
                        {
                            frmAlarmDetail.ShowDialog();
                            frmAlarmDetail.Close();
                        }                       
                    }
                }
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc);
            }
        }

        //Caricamento lista allarmi non attivi (ID_ENVIRONMENT), state 2, kind 2, desciption NOT LIKE '%(RESET)'
        private void LoadNotActiveAlarmMessageList()
        {
            try
            {
                // Azzero i contenuti
                this._mDataSet.Tables[Globals.NameDataSetNotActiveAlarmMessageList].Rows.Clear();

                // Tutti i tipi di allarme
                List<BIGTypeAlarmDB> rowsTypeAlarm = new List<BIGTypeAlarmDB>();

                // Carico gli stati dell' allarme attivo nella gridview
                DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repoSelectArmed = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
                repoSelectArmed.SmallImages = this.grdActiveNotActiveIconImageCollection;
                repoSelectArmed.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.Never;
                repoSelectArmed.ReadOnly = true;
                repoSelectArmed.Buttons[0].Visible = false;
                grdActiveNotActiveIconImageCollection.Images.Clear();
                this.grdNotActiveAlarmMessageGridView.FormatConditions.Clear();
                int i = 0;
                if (Globals.BigQuery.GetTypeAlarmsByWhereClause("", out rowsTypeAlarm))
                {
                    for (i = 0; i < rowsTypeAlarm.Count; i++)
                    {
                        BIGImageDB imgDB = default;
                        if (Globals.BigQuery.GetImageByID(rowsTypeAlarm[i].IDImageOn, out imgDB))
                        {
                            if (imgDB.Image != null)
                            {
                                grdActiveNotActiveIconImageCollection.Images.Add(imgDB.Image);
                                repoSelectArmed.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(rowsTypeAlarm[i].Description, rowsTypeAlarm[i].ID, grdActiveNotActiveIconImageCollection.Images.Count - 1));
                            }
                        }
                    }
                }
                // Visione dell'immagine ON/OFF nel combobox
                repoSelectArmed.GlyphAlignment = DevExpress.Utils.HorzAlignment.Center;
                this.grdNotActiveAlarmMessageGridView.Columns[1].ColumnEdit = repoSelectArmed;

                // Carico lista degli allarmi dal DB
                List<BIGLogicLogDB> rowsAlarmLogByLocation = new List<BIGLogicLogDB>();
                string condition = " SELECT BIGLOGICS_LOG.*,TYPE_ALARM.LEVEL FROM BIGLOGICS_LOG "
                    + " LEFT OUTER JOIN TYPE_ALARM ON TYPE_ALARM.ID = BIGLOGICS_LOG.ID_TYPEALARM "
                    + " LEFT OUTER JOIN BIGLOGICS ON "
                    + " BIGLOGICS_LOG.ID_BIGLOGIC=BIGLOGICS.ID "
                    + " WHERE STATE=2 "
                    + " AND BIGLOGICS_LOG.Description NOT LIKE '%(RESET)' "
                    + " AND BIGLOGICS_LOG.KIND=" + (int)global::BIG.Static.Enum.BIGLogsType.Alarm + " ";

                if (Globals.InvisibleIdEnvs.Length > 0)
                {
                    condition += " AND BIGLOGICS.ID_ENVIRONMENT NOT IN (" + Globals.InvisibleIdEnvs + ") ";
                }

                condition += " ORDER BY BIGLOGICS_LOG.TIMESTAMP DESC";

                if (Globals.BigQuery.GetBIGLogicLogByQuery(condition, out rowsAlarmLogByLocation))
                {
                    for (i = 0; i < rowsAlarmLogByLocation.Count; i++)
                    {
                        DataRow row = _mDataSet.Tables[Globals.NameDataSetNotActiveAlarmMessageList].NewRow();
                        if (rowsAlarmLogByLocation[i].IDTypeAlarm > 0)
                        {
                            row[GeneralMessageListCols.Icon.ToString()] = rowsAlarmLogByLocation[i].IDTypeAlarm;
                        }
                        row[GeneralMessageListCols.Timestamp.ToString()] = rowsAlarmLogByLocation[i].TimeStamp;
                        // Carico il campo della posizione
                        BIGEnvironmentDB rowEnvironment = default;
                        if (rowsAlarmLogByLocation[i].IDEnvironment > 0 && Globals.BigQuery.GetEnvironmentByID(rowsAlarmLogByLocation[i].IDEnvironment, out rowEnvironment))
                        {
                            row[GeneralMessageListCols.Location.ToString()] = rowEnvironment.EnvironmentDescription;
                        }
                        row[GeneralMessageListCols.Event.ToString()] = rowsAlarmLogByLocation[i].Description;
                        row[GeneralMessageListCols.Username.ToString()] = rowsAlarmLogByLocation[i].UserNameEdit;
                        row[GeneralMessageListCols.TimestampSolution.ToString()] = rowsAlarmLogByLocation[i].TimestampSolution;
                        row[GeneralMessageListCols.Pcname.ToString()] = rowsAlarmLogByLocation[i].Pcname;
                        row[GeneralMessageListCols.Priority.ToString()] = rowsAlarmLogByLocation[i].Priority;
                        row[GeneralMessageListCols.Guid.ToString()] = rowsAlarmLogByLocation[i].ID;
                        row[GeneralMessageListCols.ToDelete.ToString()] = false;
                        _mDataSet.Tables[Globals.NameDataSetNotActiveAlarmMessageList].Rows.Add(row);
                    }
                }
                else
                {
                    this.btnBacktoStaffDetail.Enabled = false;
                }
                this.grdNotActiveAlarmMessageGridView.BeginSort();
                this.grdNotActiveAlarmMessageGridView.EndSort();
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc);
            }
        }
    }
}
