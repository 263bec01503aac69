/*
 * Shows a dialog grid where the user sets, for each non-variable address of the current gateway
 * instance, whether it is read at service start and whether and how often it is read periodically.
 * On load, LoadSettinggrdAddressesObjects builds the columns, the editors and the backing
 * DataTable, and only then does LoadAddressObjects fill that table from Globals.BigQuery with one
 * row per distinct address. Each row gets a fresh GUID that keys the Hashtable
 * ObjectgrdAddressesObjects to its BIGAddressDB record. Every edit handler resolves the focused
 * row through that GUID, changes the record and saves it at once under the logged user's name.
 * Closing the form calls WriteSetupGateway_AddressesReadLogRefresh once for the current instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using BIG.Static.Gateways;
using BIG.Database.Classes;
using DevExpress.XtraBars;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars.Ribbon;
using MultiLang;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors.Mask;

namespace Melveto.WCS.Package
{
    /// <summary>
    /// Edits are not buffered: there is no save button, each change goes through SaveChanges as
    /// soon as it is made, and btnEsc only closes the form.
    /// </summary>
    public class AddressesObjectsConfiguration : RibbonForm
    {
        #region "Property/Field"

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Holds the single table named Globals.NameDataSetAddressesObjects that the grid binds to.
        /// The table is created in LoadSettinggrdAddressesObjects, so the set is empty until the
        /// form loads.
        /// </summary>
        private DataSet mDataSet = new DataSet();

        DevExpress.XtraBars.Ribbon.RibbonControl ribbon;

        DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;

        DevExpress.XtraEditors.PanelControl clientPanel;

        DevExpress.XtraEditors.PanelControl panelControl1;

        DevExpress.XtraGrid.GridControl grdAddressesObjectsControl;

        DevExpress.XtraGrid.Views.Grid.GridView grdAddressesObjectsView;

        DevExpress.XtraGrid.Columns.GridColumn grdAddressesObjects_Col_Guid = new GridColumn();
        /// <summary>
        /// These index constants follow the order in which the columns are added below.
        /// </summary>
        public const int grdAddressesObjects_Col_Guid_Index = 0;

        DevExpress.XtraGrid.Columns.GridColumn grdAddressesObjects_Col_Address = new GridColumn();
        public const int grdAddressesObjects_Col_Address_Index = 1;

        DevExpress.XtraGrid.Columns.GridColumn grdAddressesObjects_Col_ServiceRead = new GridColumn();
        public const int grdAddressesObjects_Col_ServiceRead_Index = 2;

        DevExpress.XtraGrid.Columns.GridColumn grdAddressesObjects_Col_ReadInterval = new GridColumn();
        public const int grdAddressesObjects_Col_ReadInterval_Index = 3;

        DevExpress.XtraGrid.Columns.GridColumn grdAddressesObjects_Col_ReadIntervalValue = new GridColumn();
        public const int grdAddressesObjects_Col_ReadIntervalValue_Index = 4;

        /// <summary>
        /// Maps each row's GUID string to the BIGAddressDB it was built from. Handlers read the
        /// focused row's hidden GUID cell and look it up here, so the link does not depend on the
        /// row's position after sorting.
        /// </summary>
        Hashtable ObjectgrdAddressesObjects = new Hashtable();

        DevExpress.XtraEditors.SimpleButton btnEsc;

        #endregion "Property/Field"

        #region "<< Open / Close >>"

        public AddressesObjectsConfiguration()
        {
            // Runs first because it creates the controls that every other member of the form uses.
            InitializeComponent();
            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);
            // Removed again in AddressesObjectsConfiguration_Disposed, so this subscription lasts
            // only as long as the form.
            MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
            this.Disposed += new System.EventHandler(this.AddressesObjectsConfiguration_Disposed);
        }

        #endregion "<< Open / Close >>"

        #region "<< Caricamento maschera e opzioni >>"

        private void AddressesObjectsConfiguration_Load(object sender, EventArgs e)
        {
            try
            {
                // Order matters: this call creates the DataTable, and LoadAddressObjects then
                // looks the table up by name. Run the other way round, the lookup returns no
                // table, the fill fails into its catch, and the grid stays empty.
                LoadSettinggrdAddressesObjects();
                LoadAddressObjects();

                grdAddressesObjectsView.MoveFirst();//posiziona il focus di riga sulla prima riga
            }
            catch (Exception exc)
            {
                // Errors are logged and shown in a message box only when Globals.DEBUG is set, and
                // the form stays open either way; every handler below follows this pattern.
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "AddressesObjectsConfiguration_Load", exc.Message);
                if (Globals.DEBUG) MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Adds one row per distinct address and records each row's source object in
        /// ObjectgrdAddressesObjects. On an error it logs, and the rows already added stay in the
        /// grid.
        /// </summary>
        private void LoadAddressObjects()
        {
            System.Collections.Generic.List<BIGAddressDB> objAddress = null;
            DataRow dr = null;

            try
            {
                // Concatenating with an empty string turns a null instance GUID into an empty
                // string, and doubling single quotes keeps a quote inside the value from ending
                // the SQL literal.
                string instanceGuid = ("" + Globals.CurrentFalconGatewayInstanceGuid).Replace("'", "''");
                // Fetches only the addresses of the current gateway instance whose IsVariable is
                // 0.
                Globals.BigQuery.GetAddressesByWhereClause("ADDRESSES.INSTANCEGUID='" + instanceGuid + "' AND ADDRESSES.IsVariable=0", out objAddress);

                List<string> AddressAdded = new List<string>();

                for (int i = 0; i < objAddress.Count; i++)
                {
                    //evita valori ripetuti
                    if (!(AddressAdded.Contains(objAddress[i].Address)))
                    {
                        AddressAdded.Add(objAddress[i].Address);
                        dr = mDataSet.Tables[Globals.NameDataSetAddressesObjects].NewRow();
                        // Address and Name are joined with one space. For example, address 1/2/3
                        // with name Light gives the cell 1/2/3 Light, and the custom sort splits
                        // it back to 1/2/3.
                        dr["ADDRESS"] = objAddress[i].Address + " " + objAddress[i].Name;
                        dr["SERVICEREAD"] = objAddress[i].ServiceRead;

                        // The periodic checkbox is derived from the interval. ReadInterval 30
                        // gives true with 30 in the value column, while 0 or a negative value
                        // gives false with that value shown unchanged.
                        if (objAddress[i].ReadInterval > 0)
                        {
                            //checkbox di spunta periodico
                            dr["READINTERVAL"] = true;
                        }
                        else
                        {
                            //lasciare tutto deselezionato
                            dr["READINTERVAL"] = false;
                        }

                        dr["READINTERVALVALUE"] = objAddress[i].ReadInterval;
                        // A new GUID per row, formatted with hyphens, is the only link between the
                        // grid row and its record. It is regenerated on every load and is not
                        // written to the record.
                        dr["GUID"] = Guid.NewGuid().ToString("D");
                        // Hashtable.Add throws on a duplicate key, which the freshly generated
                        // GUID rules out.
                        ObjectgrdAddressesObjects.Add(dr["GUID"], objAddress[i]);
                        mDataSet.Tables[Globals.NameDataSetAddressesObjects].Rows.Add(dr);
                    }
                }
                AddressAdded.Clear();
                AddressAdded = null;
            }
            catch (Exception exc)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "LoadAddressObjects", exc.Message);
                if (Globals.DEBUG) MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Sets up the view's look, columns and editors, wires the edit handlers, and creates the
        /// bound DataTable sorted by address ascending. It must run once and before
        /// LoadAddressObjects, since adding the same table name to the DataSet twice throws.
        /// </summary>
        private void LoadSettinggrdAddressesObjects()
        {
            try
            {
                grdAddressesObjectsControl.EmbeddedNavigator.Name = string.Empty;
                grdAddressesObjectsControl.MainView = grdAddressesObjectsView;

                //OPZIONI VISUALIZZAZIONE GRIGLIA
                grdAddressesObjectsView.OptionsView.ShowIndicator = false;
                // Together with the menu and customization switches below, this hides grid
                // features so that the column layout set up here stays fixed.
                grdAddressesObjectsView.OptionsView.ShowGroupPanel = false;

                //Disabilito funzionalità se non usate.
                grdAddressesObjectsView.OptionsMenu.EnableColumnMenu = false;
                grdAddressesObjectsView.OptionsMenu.EnableFooterMenu = false;
                grdAddressesObjectsView.OptionsMenu.EnableGroupPanelMenu = false;
                grdAddressesObjectsView.OptionsCustomization.AllowColumnMoving = false;
                grdAddressesObjectsView.OptionsCustomization.AllowFilter = false;
                grdAddressesObjectsView.OptionsCustomization.AllowGroup = false;
                grdAddressesObjectsView.OptionsCustomization.AllowQuickHideColumns = false;

                //colori font
                grdAddressesObjectsView.Appearance.FocusedCell.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdAddressesObjectsView.Appearance.FocusedCell.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdAddressesObjectsView.Appearance.FocusedRow.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdAddressesObjectsView.Appearance.FocusedRow.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdAddressesObjectsView.Appearance.Row.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdAddressesObjectsView.Appearance.Row.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdAddressesObjectsView.Appearance.HeaderPanel.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdAddressesObjectsView.Appearance.HeaderPanel.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdAddressesObjectsView.Appearance.ViewCaption.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdAddressesObjectsView.Appearance.ViewCaption.Font = global::WCS.Globals.WCSStyle.GeneralFont;

                // Matches the 25 that grdAddressesObjectsView_CalcRowHeight assigns to every
                // non-group row.
                grdAddressesObjectsView.RowHeight = 25;

                grdAddressesObjectsView.Appearance.VertLine.BackColor = Color.Black;
                grdAddressesObjectsView.Appearance.HorzLine.BackColor = Color.Black;
                grdAddressesObjectsView.OptionsSelection.MultiSelectMode = GridMultiSelectMode.RowSelect;

                grdAddressesObjectsControl.ViewCollection.AddRange(new BaseView[] {
                        this.grdAddressesObjectsView});
                grdAddressesObjectsView.GridControl = this.grdAddressesObjectsControl;

                grdAddressesObjectsView.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
                    new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "")});

                grdAddressesObjectsView.Name = "grdAddressesObjects";

                //GUID
                grdAddressesObjects_Col_Guid.FieldName = "GUID";
                grdAddressesObjects_Col_Guid.Name = "grdAddressesObjects_Col_Guid";
                grdAddressesObjects_Col_Guid.Visible = false;
                // Hidden but still bound, because every edit handler reads this cell from the
                // focused row to find the record.
                grdAddressesObjects_Col_Guid.VisibleIndex = 0;
                grdAddressesObjects_Col_Guid.Width = 20;

                //GROUPADDRESS
                grdAddressesObjects_Col_Address.Caption = MultiLang.ml.ml_string(512, "Indirizzo/Oggetto");
                grdAddressesObjects_Col_Address.FieldName = "ADDRESS";
                grdAddressesObjects_Col_Address.Name = "grdAddressesObjects_Col_Address";
                grdAddressesObjects_Col_Address.Visible = true;
                grdAddressesObjects_Col_Address.OptionsColumn.AllowEdit = false;
                grdAddressesObjects_Col_Address.VisibleIndex = 1;
                grdAddressesObjects_Col_Address.Width = 200;
                // Custom sort mode makes the grid call grdAddressesObjectsView_CustomColumnSort,
                // which orders rows with KNX.GroupAddressCompare on the address part instead of by
                // plain text comparison.
                grdAddressesObjects_Col_Address.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;

                //LETTURA AVVIO SERVIZIO
                grdAddressesObjects_Col_ServiceRead.Caption = MultiLang.ml.ml_string(566, "Lettura Avvio Servizio");
                grdAddressesObjects_Col_ServiceRead.FieldName = "SERVICEREAD";
                grdAddressesObjects_Col_ServiceRead.Name = "grdAddressesObjects_Col_ServiceRead";
                grdAddressesObjects_Col_ServiceRead.Visible = true;
                grdAddressesObjects_Col_ServiceRead.OptionsColumn.AllowEdit = true;
                grdAddressesObjects_Col_ServiceRead.VisibleIndex = 2;
                grdAddressesObjects_Col_ServiceRead.Width = 80;

                //READINTERVAL CHECKBOX SPUNTA PER ATTIVARE LA LETTURA
                grdAddressesObjects_Col_ReadInterval.Caption = MultiLang.ml.ml_string(569, "Lettura Periodica");
                grdAddressesObjects_Col_ReadInterval.FieldName = "READINTERVAL";
                grdAddressesObjects_Col_ReadInterval.Name = "grdAddressesObjects_Col_ReadInterval";
                grdAddressesObjects_Col_ReadInterval.Visible = true;
                grdAddressesObjects_Col_ReadInterval.OptionsColumn.AllowEdit = true;
                grdAddressesObjects_Col_ReadInterval.VisibleIndex = 3;
                grdAddressesObjects_Col_ReadInterval.Width = 60;

                //SECONDI PERIODICITA'
                grdAddressesObjects_Col_ReadIntervalValue.Caption = MultiLang.ml.ml_string(570, "Intervallo di Lettura [s]");
                grdAddressesObjects_Col_ReadIntervalValue.FieldName = "READINTERVALVALUE";
                grdAddressesObjects_Col_ReadIntervalValue.Name = "grdAddressesObjects_Col_ReadIntervalValue";
                grdAddressesObjects_Col_ReadIntervalValue.Visible = true;
                grdAddressesObjects_Col_ReadIntervalValue.OptionsColumn.AllowEdit = true;
                grdAddressesObjects_Col_ReadIntervalValue.VisibleIndex = 4;
                grdAddressesObjects_Col_ReadIntervalValue.Width = 80;

                /*aggiunta al grid */
                grdAddressesObjectsView.Columns.Add(grdAddressesObjects_Col_Guid);
                grdAddressesObjectsView.Columns.Add(grdAddressesObjects_Col_Address);
                grdAddressesObjectsView.Columns.Add(grdAddressesObjects_Col_ServiceRead);
                grdAddressesObjectsView.Columns.Add(grdAddressesObjects_Col_ReadInterval);
                grdAddressesObjectsView.Columns.Add(grdAddressesObjects_Col_ReadIntervalValue);

                // The index constants match only because of the Add order above; reordering those
                // Adds would attach the editors below to the wrong columns.
                this.grdAddressesObjectsView.Columns[grdAddressesObjects_Col_Guid_Index].Visible = false;
                RepositoryItemCheckEdit CKDisplayed = new RepositoryItemCheckEdit();
                CKDisplayed.AutoHeight = false;
                CKDisplayed.Name = "ckDisplayed";
                CKDisplayed.EditValueChanging += new ChangingEventHandler(ckServiceRead_EditValueChanging);
                // The SERVICEREAD checkbox saves on every toggle through ckServiceRead_EditValueChanging.
                this.grdAddressesObjectsView.Columns[grdAddressesObjects_Col_ServiceRead_Index].ColumnEdit = CKDisplayed;

                RepositoryItemCheckEdit CKDisplayedRead = new RepositoryItemCheckEdit();
                CKDisplayedRead.AutoHeight = false;
                CKDisplayedRead.Name = "ckReadInterval";
                // Toggling this checkbox also rewrites the interval value cell and saves, through
                // ckReadInterval_EditValueChanging.
                CKDisplayedRead.EditValueChanging += new ChangingEventHandler(ckReadInterval_EditValueChanging);
                this.grdAddressesObjectsView.Columns[grdAddressesObjects_Col_ReadInterval_Index].ColumnEdit = CKDisplayedRead;

                RepositoryItemSpinEdit riSpinEdit = new RepositoryItemSpinEdit();
                riSpinEdit.Mask.MaskType = MaskType.Numeric;
                riSpinEdit.EditMask = "n0";
                // Accepts whole seconds from 1 to 24 * 3600 = 86400, one day; n0 shows no
                // decimals.
                riSpinEdit.MinValue = 1;
                riSpinEdit.MaxValue = 24 * 3600;
                riSpinEdit.TextEditStyle = TextEditStyles.Standard;
                this.grdAddressesObjectsView.Columns[grdAddressesObjects_Col_ReadIntervalValue_Index].ColumnEdit = riSpinEdit;

                // ShowingEditor blocks the interval editor while periodic reading is off,
                // CellValueChanged saves a typed interval, and CustomColumnSort orders the address
                // column.
                this.grdAddressesObjectsView.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.grdAddressesObjectsView_ShowingEditor);
                this.grdAddressesObjectsView.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.grdAddressesObjectsView_CellValueChanged);
                this.grdAddressesObjectsView.CustomColumnSort += new DevExpress.XtraGrid.Views.Base.CustomColumnSortEventHandler(this.grdAddressesObjectsView_CustomColumnSort);

                //Carico colonne e dati nel DataSet.
                mDataSet.Tables.Add(Globals.NameDataSetAddressesObjects);
                mDataSet.Tables[Globals.NameDataSetAddressesObjects].Columns.Add("GUID");
                mDataSet.Tables[Globals.NameDataSetAddressesObjects].Columns.Add("ADDRESS");
                // GUID and ADDRESS are untyped, so they hold strings. The three editable columns
                // are typed to match their bool and int editors and the values LoadAddressObjects
                // writes.
                mDataSet.Tables[Globals.NameDataSetAddressesObjects].Columns.Add("SERVICEREAD", typeof(bool));
                mDataSet.Tables[Globals.NameDataSetAddressesObjects].Columns.Add("READINTERVAL", typeof(bool));
                mDataSet.Tables[Globals.NameDataSetAddressesObjects].Columns.Add("READINTERVALVALUE", typeof(int));

                // Binding happens after the columns exist, so each grid column finds its FieldName
                // in the table.
                grdAddressesObjectsControl.DataSource = mDataSet.Tables[Globals.NameDataSetAddressesObjects];
                // BeginSort and EndSort batch the sort change; the finally block makes EndSort run
                // even if looking up the ADDRESS column throws.
                grdAddressesObjectsView.BeginSort();
                try
                {
                    grdAddressesObjectsView.ClearSorting();
                    grdAddressesObjectsView.Columns["ADDRESS"].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                }
                finally
                {
                    grdAddressesObjectsView.EndSort();
                }
            }
            catch (Exception exc)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "LoadSettinggrdAddressesObjects", exc.Message);
                if (Globals.DEBUG) MessageBox.Show(exc.Message);
            }
        }

        private void grdAddressesObjectsView_CustomColumnSort(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnSortEventArgs e)
        {
            try
            {
                // Only the text before the first space is compared, which drops the name that
                // LoadAddressObjects appended. e.Handled must be true for the grid to use e.Result
                // instead of its own comparison.
                string DataStorageFormatted1 = e.Value1.ToString().Split(' ')[0];
                string DataStorageFormatted2 = e.Value2.ToString().Split(' ')[0];
                e.Handled = true;
                e.Result = KNX.GroupAddressCompare(DataStorageFormatted1, DataStorageFormatted2);
            }
            catch (Exception exc)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "grdAddressesObjectsView_CustomColumnSort", exc.Message);
                if (Globals.DEBUG) MessageBox.Show(exc.Message);
            }
        }

        #endregion "<< Caricamento maschera e opzioni >>"

        #region "<< Funzioni Griglia Indirizzi >>"



        public void grdAddressesObjectsView_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            try
            {
                if (e.Column == grdAddressesObjects_Col_ReadIntervalValue)
                {
                    // Only the interval column is handled here. The value is converted to int and
                    // saved at once to the record found through the focused row's GUID.
                    BIGAddressDB focusedAddress = (BIGAddressDB)ObjectgrdAddressesObjects[grdAddressesObjectsView.GetFocusedRowCellValue(grdAddressesObjects_Col_Guid)];
                    focusedAddress.ReadInterval = Convert.ToInt32(e.Value);
                    focusedAddress.Updated = true;
                    focusedAddress.SaveChanges(Globals.CurrentUserLogged.Username, false);
                }
            }
            catch (Exception exc)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "grdAddressesObjectsView_CellValueChanged", exc.Message);
                if (Globals.DEBUG) MessageBox.Show(exc.Message);
            }
        }

        public void grdAddressesObjectsView_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Cancels the editor for the interval cell while READINTERVAL is false, so an
                // interval can be typed only on rows with periodic reading on; other columns are
                // not blocked here.
                if (grdAddressesObjectsView.FocusedColumn == grdAddressesObjects_Col_ReadIntervalValue)
                {
                    if (!(bool)grdAddressesObjectsView.GetFocusedRowCellValue(grdAddressesObjects_Col_ReadInterval))
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception exc)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "grdAddressesObjectsView_ShowingEditor", exc.Message);
                if (Globals.DEBUG) MessageBox.Show(exc.Message);
            }
        }

        public void ckReadInterval_EditValueChanging(object sender, ChangingEventArgs e)
        {
            try
            {
                // Uses e.NewValue, since the checkbox has not committed yet. Unchecking stores 0
                // as the interval and checking stores a default of 10 seconds, which lies inside
                // the spin editor's 1 to 86400 range. In both branches the same number goes into
                // the value cell and the record before saving, so grid and record agree.
                if ((bool)e.NewValue == false)
                {
                    BIGAddressDB focusedAddress = (BIGAddressDB)ObjectgrdAddressesObjects[grdAddressesObjectsView.GetFocusedRowCellValue(grdAddressesObjects_Col_Guid)];
                    focusedAddress.ReadInterval = 0;
                    focusedAddress.Updated = true;
                    grdAddressesObjectsView.SetFocusedRowCellValue(grdAddressesObjects_Col_ReadIntervalValue, 0);
                    focusedAddress.SaveChanges(Globals.CurrentUserLogged.Username, false);
                }
                else
                {
                    BIGAddressDB focusedAddress = (BIGAddressDB)ObjectgrdAddressesObjects[grdAddressesObjectsView.GetFocusedRowCellValue(grdAddressesObjects_Col_Guid)];
                    focusedAddress.ReadInterval = 10;
                    focusedAddress.Updated = true;
                    grdAddressesObjectsView.SetFocusedRowCellValue(grdAddressesObjects_Col_ReadIntervalValue, 10);
                    focusedAddress.SaveChanges(Globals.CurrentUserLogged.Username, false);
                }
            }
            catch (Exception exc)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "ckReadInterval_EditValueChanging", exc.Message);
                if (Globals.DEBUG) MessageBox.Show(exc.Message);
            }
        }

        public void ckServiceRead_EditValueChanging(object sender, ChangingEventArgs e)
        {
            try
            {
                // Copies the new checkbox state straight to the record and saves on each toggle;
                // the editor commits the cell value after this handler returns.
                BIGAddressDB focusedAddress = (BIGAddressDB)ObjectgrdAddressesObjects[grdAddressesObjectsView.GetFocusedRowCellValue(grdAddressesObjects_Col_Guid)];
                focusedAddress.ServiceRead = (bool)e.NewValue;
                focusedAddress.Updated = true;
                focusedAddress.SaveChanges(Globals.CurrentUserLogged.Username, false);
            }
            catch (Exception exc)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "ckServiceRead_EditValueChanging", exc.Message);
                if (Globals.DEBUG) MessageBox.Show(exc.Message);
            }
        }

        #endregion "<< Funzioni Griglia Indirizzi >>"

        #region "<< Base Events >>"

        private void AddressesObjectsConfiguration_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                long returnvalue = 0;

                // Runs once when the form closes, after all the per-edit saves; returnvalue is not
                // examined.
                Globals.BIGSrv3.WriteSetupGateway_AddressesReadLogRefresh(Globals.CurrentFalconGatewayInstanceGuid, out returnvalue);
                // Processes pending window messages before focus moves to btnEsc.
                Application.DoEvents();
                btnEsc.Focus();
            }
            catch (Exception exc)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "AddressesObjectsConfiguration_FormClosing", exc.Message);
                if (Globals.DEBUG) MessageBox.Show(exc.Message);
            }
        }

        private void btnEsc_Click(object sender, EventArgs e)
        {
            // btnEsc is also the form's CancelButton, so pressing Esc reaches this same Close and
            // then the FormClosing handler.
            Close();
        }

        #endregion "<< Base Events >>"

        #region "Changing Language"

        protected virtual void ml_UpdateControls()
        {
        }

        public void AddressesObjectsConfiguration_Disposed(object sender, EventArgs e)
        {
            // Removing with a new delegate instance works because delegates compare equal by
            // target and method. Without this, the language event would keep a reference to the
            // disposed form.
            MLRuntime.MLRuntime.LanguageChanged -= new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
        }

        #endregion "Changing Language"

        private void grdAddressesObjectsView_CalcRowHeight(object sender, RowHeightEventArgs e)
        {
            // Group rows keep the grid's own height, and every other row is fixed at 25.
            if (!(sender as DevExpress.XtraGrid.Views.Grid.GridView).IsGroupRow(e.RowHandle))
            {
                e.RowHeight = 25;
            }
        }

        #region "InizializeComponent"

        /// <summary>
        /// Disposes the container created in InitializeComponent before the base form disposes
        /// itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the ribbon, status bar, panels, grid and close button, taking layout and images
        /// from the form's resources. Grid columns, editors and data are set up at load by
        /// LoadSettinggrdAddressesObjects, not here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddressesObjectsConfiguration));
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.grdAddressesObjectsControl = new DevExpress.XtraGrid.GridControl();
            this.grdAddressesObjectsView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.btnEsc = new DevExpress.XtraEditors.SimpleButton();

            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdAddressesObjectsControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdAddressesObjectsView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();

            this.SuspendLayout();
            resources.ApplyResources(this.ribbon, "ribbon");
            this.ribbon.ExpandCollapseItem.Id = 0;
            this.ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] { this.ribbon.ExpandCollapseItem });
            this.ribbon.MaxItemId = 1;
            this.ribbon.Name = "ribbon";
            this.ribbon.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2007;
            this.ribbon.ShowCategoryInCaption = false;
            this.ribbon.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Show;
            this.ribbon.ShowToolbarCustomizeItem = false;
            this.ribbon.StatusBar = this.ribbonStatusBar;
            this.ribbon.Toolbar.ShowCustomizeItem = false;
            this.ribbon.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;
            // 
            // ribbonStatusBar
            // 
            resources.ApplyResources(this.ribbonStatusBar, "ribbonStatusBar");
            this.ribbonStatusBar.Name = "ribbonStatusBar";
            this.ribbonStatusBar.Ribbon = this.ribbon;
            // 
            // clientPanel
            // 
            this.clientPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.clientPanel.Controls.Add(this.grdAddressesObjectsControl);
            this.clientPanel.Controls.Add(this.panelControl1);
            resources.ApplyResources(this.clientPanel, "clientPanel");
            this.clientPanel.Name = "clientPanel";
            // 
            // grdAddressesObjectsControl
            // 
            resources.ApplyResources(this.grdAddressesObjectsControl, "grdAddressesObjectsControl");
            this.grdAddressesObjectsControl.EmbeddedNavigator.Margin = ((System.Windows.Forms.Padding)(resources.GetObject("grdAddressesObjectsControl.EmbeddedNavigator.Margin")));
            this.grdAddressesObjectsControl.MainView = this.grdAddressesObjectsView;
            this.grdAddressesObjectsControl.MenuManager = this.ribbon;
            this.grdAddressesObjectsControl.Name = "grdAddressesObjectsControl";
            this.grdAddressesObjectsControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdAddressesObjectsView});
            // 
            // grdAddressesObjectsView
            // 
            this.grdAddressesObjectsView.GridControl = this.grdAddressesObjectsControl;
            this.grdAddressesObjectsView.Name = "grdAddressesObjectsView";
            this.grdAddressesObjectsView.CalcRowHeight += new DevExpress.XtraGrid.Views.Grid.RowHeightEventHandler(this.grdAddressesObjectsView_CalcRowHeight);
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.btnEsc);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // btnEsc
            // 
            this.btnEsc.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnEsc.Appearance.Font")));
            this.btnEsc.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnEsc.Appearance.ForeColor")));
            this.btnEsc.Appearance.Options.UseFont = true;
            this.btnEsc.Appearance.Options.UseForeColor = true;
            this.btnEsc.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnEsc, "btnEsc");
            this.btnEsc.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnEsc.ImageOptions.Image")));
            this.btnEsc.Name = "btnEsc";
            this.btnEsc.Click += new System.EventHandler(this.btnEsc_Click);

            // AddressesObjectsConfiguration
            // 
            this.AllowFormGlass = DevExpress.Utils.DefaultBoolean.False;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnEsc;
            this.ControlBox = false;
            this.Controls.Add(this.clientPanel);
            this.Controls.Add(this.ribbonStatusBar);
            this.Controls.Add(this.ribbon);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddressesObjectsConfiguration";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AddressesObjectsConfiguration_FormClosing);
            this.Load += new System.EventHandler(this.AddressesObjectsConfiguration_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdAddressesObjectsControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdAddressesObjectsView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion "InizializeComponent"
    }
}
