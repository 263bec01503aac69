/*
 * Shows and edits environment records of one type, zones or categories, in a dialog whose grid
 * lists the records and whose detail group edits the focused one. On load the common-access combo
 * is filled from plain environments, then the grid columns are built, then the records are bound.
 * A focus change copies the focused record into the editors, and the AnotherFunctionIsRun flag
 * keeps that copy from being written back. Each editor handler finds the backing record through
 * the hidden ID column and saves it at once, while the buttons add a saved record or delete one
 * after confirmation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Melveto.WCS.Package
{
    public partial class CISAZoneCategoryConfigurationfrm : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// Column positions follow the order in which LoadSettingsgrdZoneCategory adds the columns:
        /// the ID column first, then the name.
        /// </summary>
        public const int grdZoneCategory_Col_Guid_Index = 0;
        public const int grdZoneCategory_Col_Name_Index = 1;

        /// <summary>
        /// The constructor's Type only sets captions and combo visibility; the query filter and the
        /// type given to new records come from this field, which starts as Zone_WeekProgram.
        /// </summary>
        public BIG.Static.Enum.EnvironmentType ZoneCategory = BIG.Static.Enum.EnvironmentType.Zone_WeekProgram;

        /// <summary>
        /// Both columns are created here but get their field names, captions and options only in
        /// LoadSettingsgrdZoneCategory.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn grdZoneCategory_Col_Name = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdZoneCategory_Col_Guid = new DevExpress.XtraGrid.Columns.GridColumn();

        /// <summary>
        /// allZoneCategory is the grid's data source and the list every handler searches by ID;
        /// envs holds the plain environments offered as common access.
        /// </summary>
        List<BIG.Database.Classes.BIGEnvironmentDB> allZoneCategory = new List<BIG.Database.Classes.BIGEnvironmentDB>();
        List<BIG.Database.Classes.BIGEnvironmentDB> envs = new List<BIG.Database.Classes.BIGEnvironmentDB>();
        /// <summary>
        /// While true, the name and notes handlers skip saving, so text placed by
        /// GrdZoneCategoryView_FocusedRowChanged is not saved back.
        /// </summary>
        bool AnotherFunctionIsRun = false;
        public CISAZoneCategoryConfigurationfrm(BIG.Static.Enum.EnvironmentType Type)
        {
            InitializeComponent();
            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);
            // The handler added to this static event is removed in
            // CISAZoneCategoryConfiguration_Disposed.
            MLRuntime.MLRuntime.LanguageChanged += ml_UpdateControls;
            Disposed += CISAZoneCategoryConfiguration_Disposed;

            // Any other Type keeps the designer captions and the combo visibility set in the
            // resources.
            switch (Type)
            {
                case BIG.Static.Enum.EnvironmentType.Zone_WeekProgram:
                    grpZoneCaegoryDetail.Text = MultiLang.ml.ml_string(10318, "Dettaglio zona");
                    Text = MultiLang.ml.ml_string(10295, "Configurazione zone");
                    lblCommonAccess.Hide();
                    cboListCommonAccess.Hide();
                    break;
                case BIG.Static.Enum.EnvironmentType.Environment_WeekProgram:
                    grpZoneCaegoryDetail.Text = MultiLang.ml.ml_string(10316, "Dettaglio categoria");
                    Text = MultiLang.ml.ml_string(10319, "Configurazione categorie");
                    lblCommonAccess.Show();
                    cboListCommonAccess.Show();
                    break;
            }
        }

        #region Events
        private void CISAZoneCategoryConfiguration_Load(object sender, EventArgs e)
        {
            try
            {
                // Order matters: envs must be filled before a focus change resolves the related
                // environment, and the ID column must exist before binding, because the focus
                // handler reads it.
                LoadcboCommonAccess();
                LoadSettingsgrdZoneCategory();
                LoadgrdZoneCategory();
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "CISAZoneCategoryConfiguration_Load", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        private void LoadgrdZoneCategory()
        {
            try
            {
                allZoneCategory.Clear();
                // The where clause is built from the enum's integer value, for example
                // TYPE_ENVIRONMENT = 3 if ZoneCategory converts to 3, and the out list replaces
                // the one bound before.
                Globals.BigQuery.GetEnvironmentsByWhereClause("TYPE_ENVIRONMENT = " + (int)ZoneCategory, out allZoneCategory);
                grdZoneCategoryControl.DataSource = allZoneCategory;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "LoadgrdZoneCategory", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        private void LoadcboCommonAccess()
        {
            try
            {
                cboListCommonAccess.Properties.Items.Clear();
                // The "-" item stands for no related environment, stored as IDRelatedEnvironment
                // -1; if the query returns false it is the only item.
                cboListCommonAccess.Properties.Items.Add("-");
                if (Globals.BigQuery.GetEnvironmentsByWhereClause("TYPE_ENVIRONMENT = " + (int)BIG.Static.Enum.EnvironmentType.Environment, out envs))
                {
                    for (int i = 0; i < envs.Count; i++)
                    {
                        // Items are CustomDescription strings, and
                        // cboListCommonAccess_SelectedIndexChanged maps the text back to a record
                        // with envs.Find, so two environments with the same description both
                        // resolve to the first.
                        cboListCommonAccess.Properties.Items.Add(envs[i].CustomDescription);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "LoadcboCommonAccess", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        private void LoadSettingsgrdZoneCategory()
        {
            try
            {
                DevExpress.XtraGrid.Views.Grid.GridView GridView = grdZoneCategoryView;
                // grdZoneCategoryView_CalcRowHeight also returns 30 for data rows.
                GridView.RowHeight = 30;
                GridView.Appearance.VertLine.BackColor = Color.Black;
                GridView.Appearance.HorzLine.BackColor = Color.Black;
                GridView.OptionsMenu.EnableColumnMenu = false;
                GridView.OptionsMenu.EnableFooterMenu = false;
                GridView.OptionsMenu.EnableGroupPanelMenu = false;
                GridView.OptionsCustomization.AllowColumnMoving = false;
                GridView.OptionsCustomization.AllowFilter = false;
                GridView.OptionsCustomization.AllowGroup = false;
                GridView.OptionsCustomization.AllowQuickHideColumns = false;

                grdZoneCategoryControl.EmbeddedNavigator.Name = string.Empty;
                grdZoneCategoryControl.MainView = grdZoneCategoryView;
                GridView.OptionsView.ShowIndicator = false;
                GridView.OptionsView.ShowGroupPanel = false;
                GridView.OptionsSelection.EnableAppearanceHideSelection = false;
                GridView.OptionsBehavior.KeepFocusedRowOnUpdate = false;
                grdZoneCategoryControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { grdZoneCategoryView });
                GridView.GridControl = grdZoneCategoryControl;
                GridView.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] { new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "") });
                GridView.Name = "grdZoneCategoryView";

                // The ID column stays hidden but is the key that every handler reads with
                // GetFocusedRowCellValue to find the backing record.
                grdZoneCategory_Col_Guid.FieldName = "ID";
                grdZoneCategory_Col_Guid.Name = "grdZoneCategory_Col_Guid";
                grdZoneCategory_Col_Guid.Visible = false;
                grdZoneCategory_Col_Guid.VisibleIndex = 0;
                grdZoneCategory_Col_Guid.Width = 10;
                grdZoneCategory_Col_Guid.OptionsColumn.AllowEdit = false;
                grdZoneCategory_Col_Guid.OptionsFilter.AllowFilter = false;

                grdZoneCategory_Col_Name.Caption = MultiLang.ml.ml_string(56, "Nome");
                // The grid shows EnvironmentDescription, which is why txtName_EditValueChanged
                // also pushes the new name into this column.
                grdZoneCategory_Col_Name.FieldName = "EnvironmentDescription";
                grdZoneCategory_Col_Name.Name = "grdZoneCategory_Col_Name";
                grdZoneCategory_Col_Name.Visible = true;
                grdZoneCategory_Col_Name.VisibleIndex = 1;
                grdZoneCategory_Col_Name.Width = 90;
                grdZoneCategory_Col_Name.OptionsColumn.AllowEdit = false;
                grdZoneCategory_Col_Name.OptionsFilter.AllowFilter = false;
                grdZoneCategory_Col_Name.OptionsColumn.AllowFocus = false;

                GridView.Columns.Add(grdZoneCategory_Col_Guid);
                GridView.Columns.Add(grdZoneCategory_Col_Name);

                // Index 0 is the ID column, because it was added first.
                GridView.Columns[0].Visible = false;
                GridView.Appearance.FocusedCell.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                GridView.Appearance.FocusedCell.Font = new Font("Calibri", 10);
                GridView.Appearance.FocusedRow.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                GridView.Appearance.FocusedRow.Font = new Font("Calibri", 10);
                GridView.Appearance.Row.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                GridView.Appearance.Row.Font = new Font("Calibri", 10);
                GridView.Appearance.HeaderPanel.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                GridView.Appearance.HeaderPanel.Font = new Font("Calibri", 10);
                GridView.Appearance.ViewCaption.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                GridView.Appearance.ViewCaption.Font = new Font("Calibri", 10);
                GridView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(182, 196, 226);
                GridView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(182, 196, 226);

                // Removing before adding keeps a single subscription if this method runs more than
                // once.
                GridView.FocusedRowChanged -= GrdZoneCategoryView_FocusedRowChanged;
                GridView.FocusedRowChanged += GrdZoneCategoryView_FocusedRowChanged;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "LoadSettingsgrdZoneCategory", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        private void GrdZoneCategoryView_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            try
            {
                // A negative handle means no data row is focused, for example on an empty grid,
                // and the editors are then left as they are.
                if (grdZoneCategoryView.FocusedRowHandle > -1)
                {
                    // The record is matched by the value of the hidden ID column, and FindIndex
                    // yields -1 when no record has that ID.
                    int index = allZoneCategory.FindIndex(type => type.ID == Convert.ToInt32(grdZoneCategoryView.GetFocusedRowCellValue(grdZoneCategory_Col_Guid)));
                    if (index > -1)
                    {
                        AnotherFunctionIsRun = true;
                        grpZoneCaegoryDetail.Enabled = true;
                        txtName.Text = allZoneCategory[index].EnvironmentDescription;
                        txtNotes.Text = allZoneCategory[index].Tenant;
                        // -1 means no related environment; an ID that envs does not contain also
                        // falls back to "-".
                        if (allZoneCategory[index].IDRelatedEnvironment == -1)
                        {
                            cboListCommonAccess.SelectedItem = "-";
                        }
                        else
                        {
                            // The combo holds description strings, so the related ID is turned
                            // into its CustomDescription before it is selected.
                            BIG.Database.Classes.BIGEnvironmentDB env = envs.Find(en => en.ID == allZoneCategory[index].IDRelatedEnvironment);
                            if (env != null)
                            {
                                cboListCommonAccess.SelectedItem = env.CustomDescription;
                            }
                            else
                            {
                                cboListCommonAccess.SelectedItem = "-";
                            }
                        }
                        AnotherFunctionIsRun = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GrdZoneCategoryView_FocusedRowChanged", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        private void btnNewZoneCategory_Click(object sender, EventArgs e)
        {
            try
            {
                BIG.Database.Classes.BIGEnvironmentDB tmpZoneCategory = new BIG.Database.Classes.BIGEnvironmentDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                // The default name adds the current row count, so with three rows the new record
                // is named Nuovo 3 in the default language.
                tmpZoneCategory.EnvironmentDescription = MultiLang.ml.ml_string(586, "Nuovo ") + grdZoneCategoryView.RowCount;
                tmpZoneCategory.TypeEnvironment = ZoneCategory;
                tmpZoneCategory.NRoom = "";
                tmpZoneCategory.EnvironmentDescription = tmpZoneCategory.EnvironmentDescription;
                tmpZoneCategory.CustomDescription = tmpZoneCategory.EnvironmentDescription;
                // Fields are set before SaveChanges so the new row is stored fully, and the object
                // is added to the bound list only afterwards.
                tmpZoneCategory.IDTimeSlotDefault = 1;
                tmpZoneCategory.SaveChanges(Globals.CurrentUserLogged.Username);
                allZoneCategory.Add(tmpZoneCategory);
                // RefreshData makes the grid show the item added to the bound list.
                grdZoneCategoryView.RefreshData();
                // Focusing the last row, where the appended record appears in list order, fires
                // GrdZoneCategoryView_FocusedRowChanged, which fills the detail editors with it.
                grdZoneCategoryView.FocusedRowHandle = grdZoneCategoryView.RowCount - 1;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "btnNewZoneCategory_Click", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        private void btnDeleteZoneCategory_Click(object sender, EventArgs e)
        {
            try
            {
                // With no rows there is no focused ID to look up, so nothing happens.
                if (grdZoneCategoryView.RowCount > 0)
                {
                    int index = allZoneCategory.FindIndex(env => env.ID == Convert.ToInt32(grdZoneCategoryView.GetFocusedRowCellValue(grdZoneCategory_Col_Guid)));
                    if (index > -1)
                    {
                        // The record is deleted only when the CheckInOut dialog reports
                        // confirmation; otherwise the grid and the database stay as they are.
                        CheckInOut frmSwitch = new CheckInOut(CheckInOutDefaultFormType.RequestDeleteElement, "");
                        frmSwitch.ShowDialog();
                        if (frmSwitch.ConfirmationResult)
                        {
                            // The database delete runs before the grid row is removed, so an
                            // exception from Delete leaves the row visible.
                            allZoneCategory[index].Delete(Globals.CurrentUserLogged.Username);
                            grdZoneCategoryView.DeleteRow(grdZoneCategoryView.FocusedRowHandle);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "btnDeleteZoneCategory_Click", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        private void simpleButton1_Click(object sender, EventArgs e)
        {
            // The same button is the form's CancelButton and has DialogResult Cancel, so Escape
            // closes the form too.
            Close();
        }
        #endregion

        #region Virtual Methods
        /// <summary>
        /// Virtual method to let the inherited form to override it.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
        }

        /// <summary>
        /// Disposed event of this Window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void CISAZoneCategoryConfiguration_Disposed(object sender, EventArgs e)
        {
            // The static event holds a reference to this form, so unsubscribing lets the disposed
            // form be collected and stops language changes from calling it.
            MLRuntime.MLRuntime.LanguageChanged -= ml_UpdateControls;
        }
        #endregion

        #region Graphics

        private void grdZoneCategoryView_CalcRowHeight(object sender, DevExpress.XtraGrid.Views.Grid.RowHeightEventArgs e)
        {
            // Group rows keep their default height; every data row gets 30 pixels, matching the
            // RowHeight set at load.
            if (!(sender as DevExpress.XtraGrid.Views.Grid.GridView).IsGroupRow(e.RowHandle))
                e.RowHeight = 30;
        }
        private void txtName_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                // The flag is true only while a focus change fills the editors, so only edits made
                // by the user are saved.
                if (!AnotherFunctionIsRun)
                {
                    int index = allZoneCategory.FindIndex(type => type.ID == Convert.ToInt32(grdZoneCategoryView.GetFocusedRowCellValue(grdZoneCategory_Col_Guid)));
                    if (index > -1)
                    {
                        // Both descriptions are updated because the grid shows
                        // EnvironmentDescription while the common-access combo uses
                        // CustomDescription.
                        allZoneCategory[index].EnvironmentDescription = txtName.Text;
                        allZoneCategory[index].CustomDescription = txtName.Text;
                        allZoneCategory[index].NRoom = "";
                        // SaveChanges runs on every change of the edit value, so typing a name
                        // writes the record once per change.
                        allZoneCategory[index].SaveChanges(Globals.CurrentUserLogged.Username);
                        // Updating the focused cell keeps the grid in step with the text box
                        // without rebinding the list.
                        grdZoneCategoryView.SetFocusedRowCellValue(grdZoneCategory_Col_Name, txtName.Text);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "txtName_EditValueChanged", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        private void txtNotes_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    int index = allZoneCategory.FindIndex(type => type.ID == Convert.ToInt32(grdZoneCategoryView.GetFocusedRowCellValue(grdZoneCategory_Col_Guid)));
                    if (index > -1)
                    {
                        // The notes text is stored in the record's Tenant field and saved on every
                        // change of the edit value.
                        allZoneCategory[index].Tenant = txtNotes.Text;
                        allZoneCategory[index].SaveChanges(Globals.CurrentUserLogged.Username);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "txtNotes_EditValueChanged", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        private void cboListCommonAccess_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Without rows there is no focused record to bind the selection to, so the change
                // is ignored.
                if (grdZoneCategoryView.RowCount > 0)
                {
                    int index = allZoneCategory.FindIndex(env => env.ID == Convert.ToInt32(grdZoneCategoryView.GetFocusedRowCellValue(grdZoneCategory_Col_Guid)));
                    if (index > -1)
                    {
                        // "-" clears the link by storing -1, the same value
                        // GrdZoneCategoryView_FocusedRowChanged reads as no related environment.
                        if ((string)cboListCommonAccess.SelectedItem == "-")
                        {
                            allZoneCategory[index].IDRelatedEnvironment = -1;
                            allZoneCategory[index].SaveChanges(Globals.CurrentUserLogged.Username);
                        }
                        else
                        {
                            // The selected description is matched back to an environment by
                            // CustomDescription; if none matches, the record is left unchanged and
                            // not saved.
                            BIG.Database.Classes.BIGEnvironmentDB env = envs.Find(en => en.CustomDescription == (string)cboListCommonAccess.SelectedItem);
                            if (env != null)
                            {
                                allZoneCategory[index].IDRelatedEnvironment = env.ID;
                                allZoneCategory[index].SaveChanges(Globals.CurrentUserLogged.Username);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "cboListCommonAccess_SelectedIndexChanged", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        #endregion
    }
}
