/*
 * Shows every thermostat device in one banded DevExpress grid and lets the user edit, row by row
 * or across a multi-row selection, how each device is driven by master functions and which state
 * its On and Off commands send. Each edit is written straight to the database through the Globals
 * query object and the device, master-object or statebox records it returns. The value is then
 * copied into the other grid rows of the same device. On load the columns are built, then their
 * editors are attached, then the thermostat rows and the master list are read, and finally the
 * default-master lookup is filled. CellIsDisabled and CellIsEmpty are handed to WCSGridManager so
 * that locked cells cannot open an editor and are styled differently. Two flags stop the edit
 * handlers from running again while one of them is still applying a change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraGrid.Columns;
using MLRuntime;
using BIG;
using BIG.Static.Enum;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Database.WCS.DBClasses;
using BIG.Database.WCS;
using BIG.Database.WCS.GridElements;
using DevExpress.XtraGrid.Views.Grid;
using System.ServiceProcess;

namespace Melveto.WCS.Package
{
    /// <summary>
    /// A ribbon dialog that saves each change as it is made and has no Save or Cancel step. The
    /// caller can only learn that data changed through SomethingIsChanged.
    /// </summary>
    public class ConfigurationGenericThermostat : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        #region PROPERTIES

        /// <summary>
        /// Every edit handler sets this to true before it saves anything. The form itself never
        /// reads it or clears it, so it stays true for the life of the instance once any edit has
        /// started.
        /// </summary>
        public bool SomethingIsChanged { get; set; }

        #region GridTermostatiCol
        /// <summary>
        /// These columns are created here but not in the designer.
        /// LoadSettings_grdThermostatsColumns gives each one its field binding and caption and
        /// places it in a band during Load. The edit handlers and CellIsDisabled then compare
        /// against these exact instances.
        /// </summary>
        DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn grdThermostats_Col_IDDevice = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
        DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn grdThermostats_Col_IDEnvironment= new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
        DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn grdThermostats_Col_IDStatebox = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
        DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn grdThermostats_Col_DeviceDescription= new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
        DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn grdThermostats_Col_EnvironmentNRoom= new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
        DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn grdThermostats_Col_MasterManaged = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
        DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn grdThermostats_Col_AssociatedMasters = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
        DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn grdThermostats_Col_DefaultMaster = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
        DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn grdThermostats_Col_MasterRestoreSetpointCheckout = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
        DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn grdThermostats_Col_MasterRestoreModeCheckout = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
        DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn grdThermostats_Col_OnCommand = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
        DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn grdThermostats_Col_OffCommand = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
        /// <summary>
        /// Holds the row's ThermostatAB side. One device can appear in more than one row, and this
        /// column decides which of those rows an associated-masters change applies to.
        /// </summary>
        DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn grdThermostats_Col_AB = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
        #endregion GridTermostatiCol

        #endregion PROPERTIES

        #region CONTROLS
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraEditors.PanelControl clientPanel;
        private DevExpress.XtraEditors.PanelControl bottomPanel;
        private DevExpress.XtraEditors.SimpleButton btnEsc;
        private DevExpress.Utils.ImageCollection ImgGrid;
        private DevExpress.XtraEditors.PanelControl topPanel;
        private DevExpress.XtraGrid.GridControl grdThermostatsControl;
        private DevExpress.XtraEditors.CheckButton btnSearch;
        private DevExpress.XtraEditors.PanelControl centerPanel;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridView grdThermostatsView;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand grdBandThermostats;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand grdBandMaster;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand grdBandOnOff;
        #endregion CONTROLS

        #region VARIABLES
        /// <summary>
        /// Shared by the associated-masters, default-master, On and Off handlers. While any one of
        /// them is applying a change, the others return without doing anything.
        /// </summary>
        bool _updatingCombo;
        /// <summary>
        /// Shared by the three check-box handlers for MasterManaged and the two checkout-restore
        /// flags.
        /// </summary>
        bool _updatingCheckBox;

        /// <summary>
        /// The grid's data source. LoadListThermostats replaces this reference through the query's
        /// out parameter and then rebinds the grid to the new list.
        /// </summary>
        private List<WCSThermostatGridElement> _listThermostats = new List<WCSThermostatGridElement>();
        /// <summary>
        /// The master functions read for the thermostat device type. It feeds the
        /// associated-masters checked combo, and it is the full list that the default-master lookup
        /// is filtered from.
        /// </summary>
        private List<BIGMasterFunctionDB> _listThermostatsMasters = new List<BIGMasterFunctionDB>();

        DataSet _mDataSetThermostats = new DataSet();

        /// <summary>
        /// Row handles passed by ref between the WCSGridManager mouse-down, showing-editor and
        /// shown-editor helpers. ShownEditor reselects these rows after a click focuses a single
        /// cell.
        /// </summary>
        int[] _selectedRowsThermostatsGrid;
        #endregion VARIABLES

        #region mx_PRJCtt-88-CST-thermal-control-ui-change
        /// <summary>
        /// Builds the form at a size 20 pixels smaller in each direction than the main form. For
        /// example, a 1280x800 main form gives a 1260x780 dialog. The grid view must exist before
        /// its base settings are applied, so InitializeComponent runs first.
        /// </summary>
        public ConfigurationGenericThermostat(Size SizeOfMainForm)
        {
            InitializeComponent();
            WCSGridManager.LoadBaseGridViewSettings(grdThermostatsView);
            WCSGridManager.LoadBaseBandsSettings(grdThermostatsView);
            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);
            this.Size = new Size(SizeOfMainForm.Width - 20, SizeOfMainForm.Height - 20);
            // Language
            MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
            this.Disposed += new System.EventHandler(Configuration_Disposed);
        }
        #endregion

        #region mx_PRJCtt-88-CST-thermal-control-ui-change
        /// <summary>
        /// Releases the designer container. base.Dispose raises Disposed, which runs
        /// Configuration_Disposed and unsubscribes the language handler.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region mx_PRJCtt-88-CST-thermal-control-ui-change
        /// <summary>
        /// Loading follows a fixed order. The columns must exist before editors are attached to
        /// them. LoadListThermostatMasters casts the AssociatedMasters column editor, so it must
        /// come after the editors are attached. The default-master lookup is built from the master
        /// list, so it comes last.
        /// </summary>
        private void ConfigurationGenericThermostat_Load(object sender, EventArgs e)
        {
            try
            {
                // The form stays disabled while the waiting form is shown, so no grid edit can
                // start on half-loaded data.
                this.Enabled = false;
                Globals.frmMessageWaiting.DisplayFormShow(MultiLang.ml.ml_string(557, "Caricamento"), ConstantsTranslatable.MessagePleaseWait);
                // Pumps pending messages so the waiting form can paint before the database calls
                // that follow block the UI thread.
                System.Windows.Forms.Application.DoEvents();
                LoadSettings_grdThermostatsColumns();
                LoadSettings_grdThermostatsColumnEdits();
                LoadListThermostats();
                LoadListThermostatMasters();
                // Passing -1 loads the unfiltered master list, so every row's DefaultMaster cell
                // can show its name.
                LoadThermostatLueDefaultMaster(-1);

                MainForm.WCSMainForm.CloseFormWaiting();
                this.Enabled = true;
            }
            catch(Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        #endregion

        #region mx_PRJCtt-88-CST-thermal-control-ui-change
        /// <summary>
        /// Binds each column and adds it to one of the three bands: device identity,
        /// master-function management, and the On/Off states. Any exception is logged, and the
        /// columns set before the failing call are kept.
        /// </summary>
        private void LoadSettings_grdThermostatsColumns()
        {
            try
            {
                // The ID, environment, statebox and AB columns are only for lookups. They still
                // belong to a band, so the handlers can read them with GetRowCellValue even though
                // they are hidden below.
                WCSGridManager.LoadBaseColumnSettings(grdThermostats_Col_IDDevice, "IdDevice", "Id", 0, 0);
                WCSGridManager.LoadBaseColumnSettings(grdThermostats_Col_IDEnvironment, "IdEnvironment", "IdEnvironment", 1, 0);
                WCSGridManager.LoadBaseColumnSettings(grdThermostats_Col_IDStatebox, "IdStatebox", "IdStatebox", 2, 0);
                WCSGridManager.LoadBaseColumnSettings(grdThermostats_Col_AB, "AB", "AB", 3, 20);
                WCSGridManager.LoadBaseColumnSettings(grdThermostats_Col_DeviceDescription, MultiLang.ml.ml_string(559, "Descrizione"), "DeviceDescription", 4, 20);
                WCSGridManager.LoadBaseColumnSettings(grdThermostats_Col_EnvironmentNRoom, MultiLang.ml.ml_string(874, "Ambiente"), "Nroom", 5, 20);
                WCSGridManager.LoadBaseColumnSettings(grdThermostats_Col_MasterManaged, MultiLang.ml.ml_string(462, "Abilita gestione termostato tramite master associati"), "MasterManaged", 6, 20, true);
                grdThermostats_Col_MasterManaged.UnboundType = DevExpress.Data.UnboundColumnType.Boolean;
                WCSGridManager.LoadBaseColumnSettings(grdThermostats_Col_AssociatedMasters, MultiLang.ml.ml_string(10562, "Master Associati"), "AssociatedMasters", 7, 20, true);
                WCSGridManager.LoadBaseColumnSettings(grdThermostats_Col_DefaultMaster, MultiLang.ml.ml_string(671, "Master di Funzioni di Default"), "DefaultMaster", 8, 20, true);
                WCSGridManager.LoadBaseColumnSettings(grdThermostats_Col_MasterRestoreSetpointCheckout, MultiLang.ml.ml_string(463, "Ripristino impostazioni setpoint di default al checkout"), "MasterRestoreSepointCheckout", 9, 20, true);
                grdThermostats_Col_MasterRestoreSetpointCheckout.UnboundType = DevExpress.Data.UnboundColumnType.Boolean;
                WCSGridManager.LoadBaseColumnSettings(grdThermostats_Col_MasterRestoreModeCheckout, MultiLang.ml.ml_string(1320, "Ripristino modalità termostato da master associato al checkout"), "MasterRestoreModeCheckout", 10, 20, true);
                grdThermostats_Col_MasterRestoreModeCheckout.UnboundType = DevExpress.Data.UnboundColumnType.Boolean;
                WCSGridManager.LoadBaseColumnSettings(grdThermostats_Col_OnCommand, "On", "CommandOn", 11, 20, true);
                WCSGridManager.LoadBaseColumnSettings(grdThermostats_Col_OffCommand, "Off", "CommandOff", 12, 20, true);

                // Bands are filled in display order. Adding a column to a band's Columns
                // collection is what places it under that caption.
                grdBandThermostats.Caption = MultiLang.ml.ml_string(215, "Termostati");
                grdBandThermostats.Columns.Add(grdThermostats_Col_IDDevice);
                grdBandThermostats.Columns.Add(grdThermostats_Col_IDEnvironment);
                grdBandThermostats.Columns.Add(grdThermostats_Col_IDStatebox);
                grdBandThermostats.Columns.Add(grdThermostats_Col_AB);
                grdBandThermostats.Columns.Add(grdThermostats_Col_DeviceDescription);
                grdBandThermostats.Columns.Add(grdThermostats_Col_EnvironmentNRoom);
                // Hidden columns keep their values. Only their display is removed.
                grdThermostats_Col_IDDevice.Visible = false;
                grdThermostats_Col_IDEnvironment.Visible = false;
                grdThermostats_Col_IDStatebox.Visible = false;
                grdThermostats_Col_AB.Visible = false;
                grdBandMaster.Caption = MultiLang.ml.ml_string(10545, "Gestione termostati tramite Master di Funzioni");
                grdBandMaster.Columns.Add(grdThermostats_Col_MasterManaged);
                grdBandMaster.Columns.Add(grdThermostats_Col_AssociatedMasters);
                grdBandMaster.Columns.Add(grdThermostats_Col_DefaultMaster);
                grdBandMaster.Columns.Add(grdThermostats_Col_MasterRestoreSetpointCheckout);
                grdBandMaster.Columns.Add(grdThermostats_Col_MasterRestoreModeCheckout);
                grdBandOnOff.Caption = MultiLang.ml.ml_string(10563, "Impostazione stati On/Off per pulsante Widget semplificato");
                grdBandOnOff.Columns.Add(grdThermostats_Col_OnCommand);
                grdBandOnOff.Columns.Add(grdThermostats_Col_OffCommand);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        #endregion

        #region mx_PRJCtt-88-CST-thermal-control-ui-change
        /// <summary>
        /// Gives each editable column its own repository editor and hooks that editor's change
        /// event. The check boxes and lookups use EditValueChanging and read e.NewValue before the
        /// cell commits. The two combo boxes use EditValueChanged and read SelectedIndex from the
        /// sender.
        /// </summary>
        private void LoadSettings_grdThermostatsColumnEdits()
        {
            try
            {
                DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit chkMasterManaged = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
                WCSGridManager.LoadBaseCheckBoxSettings(ref chkMasterManaged);
                chkMasterManaged.EditValueChanging += ChkMasterManaged_EditValueChanging;
                grdThermostats_Col_MasterManaged.ColumnEdit = chkMasterManaged;
                DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit chkCboMasters = new DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit();
                // The checked combo stores master IDs and shows master names. Its edit value
                // arrives in ChkCboAssociatedMasters_EditValueChanging as one string of IDs, which
                // that handler splits on commas and spaces.
                WCSGridManager.LoadBaseCheckedComboBoxSettings(ref chkCboMasters, "ID", "Name");
                chkCboMasters.EditValueChanging += ChkCboAssociatedMasters_EditValueChanging; ;
                grdThermostats_Col_AssociatedMasters.ColumnEdit = chkCboMasters;
                DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit lueMasters = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
                WCSGridManager.LoadBaseLookUpSettings(ref lueMasters, "ID", "Name");
                // Only the Name column is shown in the dropdown. The ID stays the stored value.
                lueMasters.Columns.Add(new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Name"));
                lueMasters.EditValueChanging += LueDefaultMaster_EditValueChanging;
                // This one repository item serves every row. ShowingEditor narrows its list to the
                // focused row's masters, so Closed restores the full list and the names in the
                // other rows still resolve.
                lueMasters.Closed += LueDefaultMaster_Closed;
                grdThermostats_Col_DefaultMaster.ColumnEdit = lueMasters;
                DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit chkMasterRestoreSetpoint = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
                WCSGridManager.LoadBaseCheckBoxSettings(ref chkMasterRestoreSetpoint);
                chkMasterRestoreSetpoint.EditValueChanging += ChkMasterRestoreSetpoint_EditValueChanging;
                grdThermostats_Col_MasterRestoreSetpointCheckout.ColumnEdit = chkMasterRestoreSetpoint;
                DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit chkMasterRestoreMode = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
                WCSGridManager.LoadBaseCheckBoxSettings(ref chkMasterRestoreMode);
                chkMasterRestoreMode.EditValueChanging += ChkMasterRestoreMode_EditValueChanging;
                grdThermostats_Col_MasterRestoreModeCheckout.ColumnEdit = chkMasterRestoreMode;
                DevExpress.XtraEditors.Repository.RepositoryItemComboBox cmbOnCommand = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
                // The item order sets the stored value. CmbOnCommand_EditValueChanged adds 1 to
                // the index, so Comfort gives 1, Standby gives 2 and Economy gives 3.
                WCSGridManager.LoadBaseComboBoxSettings(ref cmbOnCommand, new string[]
                {
                    "Comfort",
                    "Standby",
                    "Economy",
                });
                cmbOnCommand.EditValueChanged += CmbOnCommand_EditValueChanged;
                grdThermostats_Col_OnCommand.ColumnEdit = cmbOnCommand;
                DevExpress.XtraEditors.Repository.RepositoryItemComboBox cmbOffCommand = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
                // CmbOffCommand_EditValueChanged adds 2 to the index, so Standby gives 2, Economy
                // gives 3 and Off/Protection gives 4.
                WCSGridManager.LoadBaseComboBoxSettings(ref cmbOffCommand, new string[]
                {
                    "Standby",
                    "Economy",
                    "Off/Protection"
                });
                cmbOffCommand.EditValueChanged += CmbOffCommand_EditValueChanged;
                grdThermostats_Col_OffCommand.ColumnEdit = cmbOffCommand;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.LogException(ex);
            }
        }
        #endregion

        #region mx_PRJCtt-88-CST-thermal-control-ui-change
        /// <summary>
        /// Reads every device of the Thermostat family as grid elements and binds them to the grid.
        /// The query hands back its own list through the out argument, so the list that was cleared
        /// is replaced, not refilled.
        /// </summary>
        private void LoadListThermostats()
        {
            try
            {
                _listThermostats.Clear();
                Globals.BigQuery.WCSGetThermostatGridElements(out _listThermostats, DeviceFamily.Thermostat);
                grdThermostatsControl.DataSource = _listThermostats;
            }
            catch(Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        #endregion

        #region mx_PRJCtt-88-CST-thermal-control-ui-change
        /// <summary>
        /// Reads the master functions whose device type equals the global thermostat device ID and
        /// binds them to the associated-masters checked combo. The where clause is built from that
        /// integer with string.Format.
        /// </summary>
        private void LoadListThermostatMasters()
        {
            try
            {
                _listThermostatsMasters.Clear();
                // The cast requires LoadSettings_grdThermostatsColumnEdits to have run already. If
                // it has not, the cast fails and the exception is logged.
                DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit chkCboMaster = (DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit)grdThermostats_Col_AssociatedMasters.ColumnEdit;
                Globals.BigQuery.GetMasterFunctionsByWhereClause(string.Format("MASTER_FUNCTIONS.IDVIMARDEVICE = {0}", Globals.IDMelvetoThermostatDevice), out _listThermostatsMasters);
                chkCboMaster.DataSource = _listThermostatsMasters;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        #endregion

        #region mx_PRJCtt-88-CST-thermal-control-ui-change
        /// <summary>
        /// Fills the default-master lookup. With -1 it offers every thermostat master. With a row
        /// handle it offers only the masters linked to that row's device. A blank entry with ID -1
        /// always comes first so the default can be cleared. For example, with masters 5, 7 and 9
        /// and a device linked only to 7, the lookup holds the blank entry and 7.
        /// </summary>
        private void LoadThermostatLueDefaultMaster(int RowHandle = -1)
        {
            try
            {
                DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit lueDefaultMaster = (DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit)grdThermostats_Col_DefaultMaster.ColumnEdit;
                List<int> associatedMasterIDs = null;
                List<BIGMasterFunctionDB> listMasters = null;
                // A row handle is given only from ShowingEditor for the DefaultMaster column.
                if (RowHandle != -1)
                {
                    int IDDevice = Convert.ToInt32(grdThermostatsView.GetRowCellValue(RowHandle, grdThermostats_Col_IDDevice));
                    List<BIGMasterFunctionObjectDB> listMasterObjects = null;
                    if (Globals.BigQuery.GetMasterFunctionObjectsByIDDevice(IDDevice, out listMasterObjects))
                    {
                        associatedMasterIDs = listMasterObjects.Select(master => master.IDMasterFunction).ToList();
                    }
                }
                // If the master-object query fails, the ID list stays null and the full list is
                // used instead of an empty one.
                if (associatedMasterIDs == null)
                {
                    listMasters = new List<BIGMasterFunctionDB>(_listThermostatsMasters);
                }
                else
                {
                    // An ID linked to the device but missing from _listThermostatsMasters is
                    // dropped, because only known masters can be offered.
                    listMasters = new List<BIGMasterFunctionDB>(_listThermostatsMasters.Where(tm => 
                        associatedMasterIDs.Any(si => si == tm.ID)
                    ));
                }
                if (listMasters != null)
                {
                    // The blank entry uses ID -1. LueDefaultMaster_EditValueChanging accepts any
                    // value of 0 or less as clearing the default.
                    BIGMasterFunctionDB newMaster = new BIGMasterFunctionDB();
                    newMaster.ID = -1;
                    newMaster.Name = "";
                    listMasters.Insert(0, newMaster);
                    lueDefaultMaster.DataSource = listMasters;
                }
                // After the full list is restored, the grid is refreshed so DefaultMaster cells
                // that were drawn against a filtered list show their names again.
                if (RowHandle == -1)
                {
                    grdThermostatsView.RefreshData();
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        #endregion

        #region mx_PRJCtt-88-CST-thermal-control-ui-change
        /// <summary>
        /// Records the current multi-row selection before the click changes focus. Later editor
        /// events use it.
        /// </summary>
        private void grdThermostatsView_MouseDown(object sender, MouseEventArgs e)
		{
            WCSGridManager.MouseDownHandler(sender as DevExpress.XtraGrid.Views.Grid.GridView, ref e, ref _selectedRowsThermostatsGrid);
		}
        #endregion

        #region mx_PRJCtt-88-CST-thermal-control-ui-change
        /// <summary>
        /// WCSGridManager may cancel the editor when CellIsDisabled locks the cell. Only when the
        /// editor will really open for DefaultMaster is the lookup narrowed to this row's
        /// associated masters.
        /// </summary>
        private void grdThermostatsView_ShowingEditor(object sender, CancelEventArgs e)
        {
            WCSGridManager.ShowingEditorHandler(sender as DevExpress.XtraGrid.Views.Grid.GridView, ref e, ref _selectedRowsThermostatsGrid, CellIsDisabled);
            try
            {
                if (!e.Cancel && grdThermostatsView.FocusedColumn == grdThermostats_Col_DefaultMaster)
                {
                    LoadThermostatLueDefaultMaster(grdThermostatsView.FocusedRowHandle);
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        #endregion

        #region mx_PRJCtt-88-CST-thermal-control-ui-change
        /// <summary>
        /// Restores the saved selection, so one edit can apply to every selected row. For popup
        /// editors it opens the dropdown at once, so a single click is enough.
        /// </summary>
        private void grdThermostatsView_ShownEditor(object sender, EventArgs e)
        {
            DevExpress.XtraGrid.Views.Grid.GridView currentView = sender as DevExpress.XtraGrid.Views.Grid.GridView;
            WCSGridManager.SelectRows(currentView, _selectedRowsThermostatsGrid);
            // IsSubclassOf is false for the exact base type itself. It matches the lookup, checked
            // combo and combo box items, but not the check boxes.
            if (currentView.ActiveEditor != null && currentView.FocusedColumn.RealColumnEdit.GetType().IsSubclassOf(typeof(DevExpress.XtraEditors.Repository.RepositoryItemPopupBase)))
            {
                currentView.ShowEditor();

                DevExpress.XtraGrid.Views.Grid.GridView cView = sender as DevExpress.XtraGrid.Views.Grid.GridView;

                // Deferred through BeginInvoke so the popup opens after the editor has finished
                // being shown. Opening it inside this event would happen before the editor is
                // fully active.
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    DevExpress.XtraEditors.PopupBaseEdit pEdit = (DevExpress.XtraEditors.PopupBaseEdit)(cView.ActiveEditor);
                    pEdit.ShowPopup();
                }));
            }
            WCSGridManager.ShownEditorHandler(sender as DevExpress.XtraGrid.Views.Grid.GridView, ref _selectedRowsThermostatsGrid);
        }
        #endregion

        #region mx_PRJCtt-88-CST-thermal-control-ui-change
        /// <summary>
        /// Cell appearance uses the same locking rule as editing, so a cell that is drawn as
        /// disabled is also one whose editor is cancelled.
        /// </summary>
        private void grdThermostatsView_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            WCSGridManager.SetCellStyle(ref e, (DevExpress.XtraGrid.Views.Grid.GridView)sender, CellIsDisabled, CellIsEmpty);
        }
        #endregion

        #region mx_PRJCtt-88-CST-thermal-control-ui-change
        /// <summary>
        /// Decides which master cells are read-only, checking from the widest rule to the
        /// narrowest. For a device whose IDMelvetoDevice is the ByMe thermostat, all five master
        /// columns are locked. Otherwise, when MasterManaged is false, the four columns after it
        /// are locked. When no masters are associated, DefaultMaster and both restore flags are
        /// locked. When DefaultMaster is &lt;= 0 (0 or the blank -1), only the two restore flags
        /// are locked. If the device lookup fails, or an exception is logged, the cell stays
        /// editable because result is still false.
        /// </summary>
        bool CellIsDisabled(DevExpress.XtraGrid.Views.Grid.GridView CurrentView, int RowHandle, int ColIndex)
        {
            bool result = false;
            try
            {
                // Calls for any other view leave every cell editable.
                if (CurrentView == grdThermostatsView)
                {
                    if (ColIndex == grdThermostats_Col_MasterManaged.AbsoluteIndex ||
                        ColIndex == grdThermostats_Col_AssociatedMasters.AbsoluteIndex ||
                        ColIndex == grdThermostats_Col_DefaultMaster.AbsoluteIndex ||
                        ColIndex == grdThermostats_Col_MasterRestoreSetpointCheckout.AbsoluteIndex ||
                        ColIndex == grdThermostats_Col_MasterRestoreModeCheckout.AbsoluteIndex
                    )
                    {
                        // A direct unboxing cast, so the IdDevice cell must hold an int. A null or
                        // other type throws, is logged, and leaves the cell editable.
                        int IDDevice = (int)grdThermostatsView.GetRowCellValue(RowHandle, grdThermostats_Col_IDDevice);
                        BIGDeviceDB objectDevice = null;
                        if (Globals.BigQuery.GetDeviceByID(IDDevice, out objectDevice))
                        {
                            if (objectDevice.IDMelvetoDevice == Globals.IDMelvetoByMeThermostat)
                            {
                                result = true;
                            }
                            else if (
                                ColIndex == grdThermostats_Col_AssociatedMasters.AbsoluteIndex ||
                                ColIndex == grdThermostats_Col_DefaultMaster.AbsoluteIndex ||
                                ColIndex == grdThermostats_Col_MasterRestoreSetpointCheckout.AbsoluteIndex ||
                                ColIndex == grdThermostats_Col_MasterRestoreModeCheckout.AbsoluteIndex
                            )
                            {
                                // MasterManaged must hold a bool here. This check comes before the
                                // AssociatedMasters check because turning management off locks the
                                // whole group below it.
                                if (!(bool)grdThermostatsView.GetRowCellValue(RowHandle, grdThermostats_Col_MasterManaged))
                                {
                                    result = true;
                                }
                                else if (
                                    ColIndex == grdThermostats_Col_DefaultMaster.AbsoluteIndex ||
                                    ColIndex == grdThermostats_Col_MasterRestoreSetpointCheckout.AbsoluteIndex ||
                                    ColIndex == grdThermostats_Col_MasterRestoreModeCheckout.AbsoluteIndex
                                )
                                {
                                    string associatedMasters = (string)grdThermostatsView.GetRowCellValue(RowHandle, grdThermostats_Col_AssociatedMasters);
                                    if (associatedMasters == null || associatedMasters == "")
                                    {
                                        result = true;
                                    }
                                    else if (ColIndex == grdThermostats_Col_MasterRestoreSetpointCheckout.AbsoluteIndex ||
                                      ColIndex == grdThermostats_Col_MasterRestoreModeCheckout.AbsoluteIndex)
                                    {
                                       // The blank lookup entry stores -1 and a cleared default is
                                       // saved as 0. The check uses "<= 0" so that both count as
                                       // having no default.
                                       if ((int)grdThermostatsView.GetRowCellValue(RowHandle, grdThermostats_Col_DefaultMaster) <= 0)
                                        {
                                            result = true;
                                         }
                                      }
                                    }
                                }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
            return result;
        }
        #endregion

        #region mx_PRJCtt-88-CST-thermal-control-ui-change
        /// <summary>
        /// Returns true only for views other than this grid, so no cell of this grid is ever styled
        /// as empty.
        /// </summary>
        bool CellIsEmpty(DevExpress.XtraGrid.Views.Grid.GridView CurrentView, int RowHandle, int ColIndex)
        {
            bool result = false;
            try
            {
                if (CurrentView != grdThermostatsView)
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
            return result;
        }
        #endregion


        #region mx_PRJCtt-88-CST-thermal-control-ui-change
        /// <summary>
        /// Applies the new check value to every selected row. For each row it saves MasterManaged
        /// on the device record, stamped with the logged-in user, and then copies the value into
        /// every row of that device.
        /// </summary>
        void ChkMasterManaged_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            try
            {
                // Copying the value into sibling rows calls SetRowCellValue. While the flag is
                // set, any change event that reaches this handler does nothing.
                if (!_updatingCheckBox)
                {
                    SomethingIsChanged = true;
                    _updatingCheckBox = true;
                    foreach (int RowHandle in WCSGridManager.GetSelectedRows(grdThermostatsView))
                    {
                        int IDDevice = (int)grdThermostatsView.GetRowCellValue(RowHandle, grdThermostats_Col_IDDevice);
                        BIGDeviceDB objectDevice = null;
                        if (Globals.BigQuery.GetDeviceByID(IDDevice, out objectDevice))
                        {
                            // e.NewValue is the value about to be committed, so it must be read
                            // here rather than from the cell.
                            objectDevice.MasterManaged = (bool)e.NewValue;
                            objectDevice.SaveChanges(Globals.CurrentUserLogged.Username);
                            // Passing no AB side means every row with this device ID is updated,
                            // whichever thermostat side the row shows.
                            SetAllRowCellValueByIdDevice(IDDevice, grdThermostats_Col_MasterManaged, (bool)e.NewValue);
                        }
                    }
                    _updatingCheckBox = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                // The flag is cleared on failure too. Otherwise every later check-box edit would
                // be ignored until the form closed.
                _updatingCheckBox = false;
            }
        }
        #endregion

        #region mx_PRJCtt-88-CST-thermal-control-ui-change
        /// <summary>
        /// Turns the checked-combo selection into master-object links for the edited row's side (A
        /// or B). Links it no longer covers are narrowed to the other side or deleted, links for
        /// newly ticked masters are created, and the device default is cleared if its master is no
        /// longer linked.
        /// </summary>
        void ChkCboAssociatedMasters_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            try
            {
                if (!_updatingCombo)
                {
                    SomethingIsChanged = true;
                    _updatingCombo = true;
                    foreach (int RowHandle in WCSGridManager.GetSelectedRows(grdThermostatsView))
                    {
                        int IDDevice = Convert.ToInt32(grdThermostatsView.GetRowCellValue(RowHandle, grdThermostats_Col_IDDevice));
                        BIGDeviceDB objectDevice = null;
                        if (Globals.BigQuery.GetDeviceByID(IDDevice, out objectDevice))
                        {
                            int defaultMasterID = Convert.ToInt32(grdThermostatsView.GetRowCellValue(RowHandle, grdThermostats_Col_DefaultMaster));
                            // The row's side controls every link decision below. An edit on side A
                            // must not remove links that serve only side B.
                            ThermostatAB ab = (ThermostatAB)grdThermostatsView.GetRowCellValue(RowHandle, grdThermostats_Col_AB);
                            string newAssociatedMastersString = (string)e.NewValue;
                            bool associatedMastersHasDefaultMaster = false;
                            // Splitting on both commas and spaces with RemoveEmptyEntries turns
                            // "3, 7" into [3, 7]. An empty selection gives an empty list, so every
                            // link that serves this row's side is narrowed or removed. A
                            // non-numeric token or a null value throws, and the exception is
                            // logged.
                            List<int> newAssociatedMastersIDs = newAssociatedMastersString.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(el => int.Parse(el)).ToList();
                            List<BIGMasterFunctionObjectDB> listObjetMasters = null;
                            if (Globals.BigQuery.GetMasterFunctionObjectsByIDDevice(IDDevice, out listObjetMasters))
                            {
                                foreach (BIGMasterFunctionObjectDB masterObject in listObjetMasters)
                                {
                                    // Example for a side-A row with existing links M3 on A, M5 on
                                    // AB and M9 on B, and new selection "3, 7". M3 is kept as it
                                    // is. M5 becomes B. M9 is left alone. M7 is created on A by
                                    // the loop further down.
                                    if (newAssociatedMastersIDs.Contains(masterObject.IDMasterFunction))
                                    {
                                        // A master that is still selected but currently linked
                                        // only to the other side now serves both sides.
                                        if (masterObject.DoubleThermostat != (int)ThermostatAB.AB && masterObject.DoubleThermostat != (int)ab)
                                        {
                                            masterObject.DoubleThermostat = (int)ThermostatAB.AB;
                                            masterObject.SaveChanges(Globals.CurrentUserLogged.Username);
                                        }
                                        if (masterObject.IDMasterFunction == defaultMasterID)
                                        {
                                            associatedMastersHasDefaultMaster = true;
                                        }
                                        // Removing the ID leaves only masters with no existing
                                        // link in the list, which are the ones the creation loop
                                        // adds.
                                        newAssociatedMastersIDs.Remove(masterObject.IDMasterFunction);
                                    }
                                    else if (masterObject.DoubleThermostat == (int)ThermostatAB.AB)
                                    {
                                        // The master was unticked on this side but also served the
                                        // other one, so it keeps only the opposite side.
                                        masterObject.DoubleThermostat = ab == ThermostatAB.A ? (int)ThermostatAB.B : (int)ThermostatAB.A;
                                        masterObject.SaveChanges(Globals.CurrentUserLogged.Username);
                                        if (masterObject.IDMasterFunction == defaultMasterID)
                                        {
                                            associatedMastersHasDefaultMaster = true;
                                        }
                                    }
                                    else if (masterObject.DoubleThermostat == (int)ab)
                                    {
                                        // Linked only to this side and no longer ticked, so the
                                        // link is removed.
                                        masterObject.Delete(Globals.CurrentUserLogged.Username);
                                    }
                                    else if (masterObject.IDMasterFunction == defaultMasterID)
                                    {
                                        associatedMastersHasDefaultMaster = true;
                                    }
                                }
                            }
                            // Only IDs that exist in the loaded thermostat master list can become
                            // links. Unknown IDs left in the list are ignored.
                            foreach (BIGMasterFunctionDB newMaster in new List<BIGMasterFunctionDB>(_listThermostatsMasters.Where(tm => newAssociatedMastersIDs.Any(amID => amID == tm.ID))))
                            {
                                // A new link is created only when
                                // Globals.EnableCopyObjectToMasterFunction allows this device on
                                // that master, with -1 passed as its last argument. A refused
                                // master is left out, and if it was the default, the default is
                                // cleared below.
                                if (Globals.EnableCopyObjectToMasterFunction(newMaster, objectDevice, -1))
                                {
                                    new BIGMasterFunctionObjectDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive)
                                    {
                                        IDMasterFunction = newMaster.ID,
                                        IDDevice = IDDevice,
                                        DoubleThermostat = (int)ab,
                                    }.SaveChanges(Globals.CurrentUserLogged.Username);
                                    if (newMaster.ID == defaultMasterID)
                                    {
                                        associatedMastersHasDefaultMaster = true;
                                    }
                                }
                            }
                            // Only rows of this device that show the same side get the new string.
                            // The other side's row keeps its own selection text.
                            SetAllRowCellValueByIdDevice(IDDevice, grdThermostats_Col_AssociatedMasters, e.NewValue, ab);
                            // When no remaining link covers the current default master, the
                            // default is reset to 0 and every row of the device is updated.
                            if (!associatedMastersHasDefaultMaster)
                            {
                                objectDevice.IDMasterFunctionDefault = 0;
                                objectDevice.SaveChanges(Globals.CurrentUserLogged.Username);
                                SetAllRowCellValueByIdDevice(IDDevice, grdThermostats_Col_DefaultMaster, objectDevice.IDMasterFunctionDefault);
                            }
                        }
                    }
                    _updatingCombo = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                _updatingCombo = false;
            }
            // Runs even when the flag made the handler skip its work, so the checked combo never
            // stays open on a value it did not apply.
            grdThermostatsView.CloseEditor();
        }
        #endregion

        #region mx_PRJCtt-88-CST-thermal-control-ui-change
        /// <summary>
        /// Sets the device's default master for every selected row. A value is saved only when it
        /// is 0 or less, which clears the default, or when it names a master already linked to that
        /// device. Any other value is ignored without saving anything.
        /// </summary>
        void LueDefaultMaster_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            try
            {
                if (!_updatingCombo)
                {
                    SomethingIsChanged = true;
                    _updatingCombo = true;
                    foreach (int RowHandle in WCSGridManager.GetSelectedRows(grdThermostatsView))
                    {
                        int IDDevice = (int)grdThermostatsView.GetRowCellValue(RowHandle, grdThermostats_Col_IDDevice);
                        BIGDeviceDB objectDevice = null;
                        if (Globals.BigQuery.GetDeviceByID(IDDevice, out objectDevice))
                        {
                            // If the master-object query fails, this stays empty, so only a
                            // clearing value can be accepted.
                            List<int> associatedMasterIDs = new List<int>();
                            // A direct unboxing cast. The lookup's value member is the integer ID,
                            // including -1 for the blank entry.
                            int valueDefaultMasterID = (int)e.NewValue;
                            List<BIGMasterFunctionObjectDB> listObjetMasters = null;
                            if (Globals.BigQuery.GetMasterFunctionObjectsByIDDevice(IDDevice, out listObjetMasters))
                            {
                                associatedMasterIDs = listObjetMasters.Select(master => master.IDMasterFunction).ToList();
                            }
                            if (valueDefaultMasterID <= 0 || associatedMasterIDs.Contains(valueDefaultMasterID))
                            {
                                // The raw value is stored, so choosing the blank entry saves -1
                                // rather than 0. CellIsDisabled treats both values as having no
                                // default.
                                objectDevice.IDMasterFunctionDefault = (int)e.NewValue;
                                objectDevice.SaveChanges(Globals.CurrentUserLogged.Username);
                                SetAllRowCellValueByIdDevice(IDDevice, grdThermostats_Col_DefaultMaster, e.NewValue);
                            }
                        }
                    }
                    _updatingCombo = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                _updatingCombo = false;
            }
        }
        #endregion

        #region mx_PRJCtt-88-CST-thermal-control-ui-change
        /// <summary>
        /// Saves the "restore setpoint at checkout" flag for each selected row's device and copies
        /// it to every row of that device. It follows the same flag and error rules as
        /// ChkMasterManaged_EditValueChanging.
        /// </summary>
        void ChkMasterRestoreSetpoint_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            try
            {
                if (!_updatingCheckBox)
                {
                    SomethingIsChanged = true;
                    _updatingCheckBox = true;
                    foreach (int RowHandle in WCSGridManager.GetSelectedRows(grdThermostatsView))
                    {
                        int IDDevice = (int)grdThermostatsView.GetRowCellValue(RowHandle, grdThermostats_Col_IDDevice);
                        BIGDeviceDB objectDevice = null;
                        if (Globals.BigQuery.GetDeviceByID(IDDevice, out objectDevice))
                        {
                            objectDevice.CheckoutRestoreMasterSetpoint = (bool)e.NewValue;
                            objectDevice.SaveChanges(Globals.CurrentUserLogged.Username);
                            SetAllRowCellValueByIdDevice(IDDevice, grdThermostats_Col_MasterRestoreSetpointCheckout, (bool)e.NewValue);
                        }
                    }
                    _updatingCheckBox = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                _updatingCheckBox = false;
            }
        }
        #endregion

        #region mx_PRJCtt-88-CST-thermal-control-ui-change
        /// <summary>
        /// Saves the "restore thermostat mode at checkout" flag for each selected row's device and
        /// copies it to every row of that device. It follows the same pattern as the other
        /// check-box handlers.
        /// </summary>
        void ChkMasterRestoreMode_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            try
            {
                if (!_updatingCheckBox)
                {
                    SomethingIsChanged = true;
                    _updatingCheckBox = true;
                    foreach (int RowHandle in WCSGridManager.GetSelectedRows(grdThermostatsView))
                    {
                        int IDDevice = (int)grdThermostatsView.GetRowCellValue(RowHandle, grdThermostats_Col_IDDevice);
                        BIGDeviceDB objectDevice = null;
                        if (Globals.BigQuery.GetDeviceByID(IDDevice, out objectDevice))
                        {
                            objectDevice.CheckoutRestoreMasterMode = (bool)e.NewValue;
                            objectDevice.SaveChanges(Globals.CurrentUserLogged.Username);
                            SetAllRowCellValueByIdDevice(IDDevice, grdThermostats_Col_MasterRestoreModeCheckout, (bool)e.NewValue);
                        }
                    }
                    _updatingCheckBox = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                _updatingCheckBox = false;
            }
        }
        #endregion

        #region mx_PRJCtt-88-CST-thermal-control-ui-change
        /// <summary>
        /// Saves the chosen On state twice: as text in the device record's Command1 and as an
        /// integer in the thermostat statebox's OnCommand. Each save depends only on its own
        /// lookup, so a missing statebox does not stop the device save. Only the selected rows are
        /// updated in the grid, not the other rows of the same device.
        /// </summary>
        void CmbOnCommand_EditValueChanged(object sender, EventArgs e)
        {
            int[] RowHands;
            int selectedIndex, IDDevice, IDStatebox;
            BIGDeviceDB objectDevice = null;
            global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox objectStatebox = null;
            try
            {
                if (!_updatingCombo)
                {
                    SomethingIsChanged = true;
                    _updatingCombo = true;
                    RowHands = WCSGridManager.GetSelectedRows(grdThermostatsView);
                    // For example, choosing Economy gives index 2, so 3 is saved to both records
                    // and written back into the cell.
                    selectedIndex = ((DevExpress.XtraEditors.ComboBoxEdit)sender).SelectedIndex + 1;//Selected index da 0 a 2 => valori people centric da 1 a 3.
                    foreach (int rowhandle in RowHands)
                    {
                        IDDevice = (int)grdThermostatsView.GetRowCellValue(rowhandle, grdThermostats_Col_IDDevice);
                        IDStatebox = (int)grdThermostatsView.GetRowCellValue(rowhandle, grdThermostats_Col_IDStatebox);
                        if (Globals.BigQuery.GetDeviceByID(IDDevice, out objectDevice))
                        {
                            objectDevice.Command1 = selectedIndex.ToString();
                            objectDevice.SaveChanges(Globals.CurrentUserLogged.Username);
                        }
                        if (Globals.BigQuery.WCSGetThermostatStateBoxByID(IDStatebox, out objectStatebox))
                        {
                            objectStatebox.OnCommand = selectedIndex;
                            objectStatebox.SaveChanges(Globals.CurrentUserLogged.Username);
                        }
                        // The cell receives the integer value rather than the item text. Any
                        // mapping back to the label is left to the column editor.
                        grdThermostatsView.SetRowCellValue(rowhandle, grdThermostats_Col_OnCommand, selectedIndex);
                    }
                    _updatingCombo = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                _updatingCombo = false;
            }
            grdThermostatsView.CloseEditor();
        }
        #endregion

        #region mx_PRJCtt-88-CST-thermal-control-ui-change
        /// <summary>
        /// Saves the chosen Off state as text in Command2 and as an integer in the statebox's
        /// OffCommand, using the same row and save rules as the On handler.
        /// </summary>
        void CmbOffCommand_EditValueChanged(object sender, EventArgs e)
        {
            int[] RowHands;
            int selectedIndex, IDDevice, IDStatebox;
            BIGDeviceDB objectDevice = null;
            global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox objectStatebox = null;
            try
            {
                if (!_updatingCombo)
                {
                    SomethingIsChanged = true;
                    _updatingCombo = true;
                    RowHands = WCSGridManager.GetSelectedRows(grdThermostatsView);
                    // For example, choosing Off/Protection gives index 2, so 4 is saved.
                    selectedIndex = ((DevExpress.XtraEditors.ComboBoxEdit)sender).SelectedIndex + 2;//Selected index da 0 a 2 => valori people centric da 2 a 4.
                    foreach (int rowhandle in RowHands)
                    {
                        IDDevice = (int)grdThermostatsView.GetRowCellValue(rowhandle, grdThermostats_Col_IDDevice);
                        IDStatebox = (int)grdThermostatsView.GetRowCellValue(rowhandle, grdThermostats_Col_IDStatebox);
                        if (Globals.BigQuery.GetDeviceByID(IDDevice, out objectDevice))
                        {
                            objectDevice.Command2 = selectedIndex.ToString();
                            objectDevice.SaveChanges(Globals.CurrentUserLogged.Username);
                        }
                        if (Globals.BigQuery.WCSGetThermostatStateBoxByID(IDStatebox, out objectStatebox))
                        {
                            objectStatebox.OffCommand = selectedIndex;
                            objectStatebox.SaveChanges(Globals.CurrentUserLogged.Username);
                        }
                        grdThermostatsView.SetRowCellValue(rowhandle, grdThermostats_Col_OffCommand, selectedIndex);
                    }
                    _updatingCombo = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                _updatingCombo = false;
            }
            grdThermostatsView.CloseEditor();
        }
        #endregion

        #region mx_PRJCtt-88-CST-thermal-control-ui-change
        /// <summary>
        /// Puts the full master list back into the shared lookup after the row-filtered dropdown
        /// closes, whether or not a value was chosen.
        /// </summary>
        private void LueDefaultMaster_Closed(object sender, EventArgs e)
        {
            try
            {
                LoadThermostatLueDefaultMaster(-1);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                // Clears the combo flag in case the failure left a combo edit half applied.
                _updatingCombo = false;
            }
        }
        #endregion

        #region mx_PRJCtt-88-CST-thermal-control-ui-change
        /// <summary>
        /// Writes one value into every grid row whose IdDevice matches. If an A or B side is given,
        /// only rows whose AB cell shows that side are written. The default AB side writes every
        /// match.
        /// </summary>
        private void SetAllRowCellValueByIdDevice(int IDDevice, BandedGridColumn Column, object NewValue, ThermostatAB AB = ThermostatAB.AB)
        {
            try
            {
                int cursor = -1;
                // LocateByValue returns int.MinValue when no row at or after the start handle
                // matches, and that ends the scan. Starting from cursor + 1 stops the same row
                // from being found again. For example, device 12 in rows 0 (A) and 4 (B) called
                // with A: it finds 0 and writes it, then finds 4 and skips it, then gets
                // int.MinValue and stops.
                while (cursor != int.MinValue)
                {
                    cursor = grdThermostatsView.LocateByValue(cursor + 1, grdThermostats_Col_IDDevice, IDDevice);
                    if (cursor != int.MinValue)
                    {
                        bool enableEdit = false;
                        if (AB == ThermostatAB.AB)
                        {
                            enableEdit = true;
                        }
                        else if ((ThermostatAB)grdThermostatsView.GetRowCellValue(cursor, grdThermostats_Col_AB) == AB)
                        {
                            enableEdit = true;
                        }
                        if (enableEdit)
                        {
                            grdThermostatsView.SetRowCellValue(cursor, Column, NewValue);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        #endregion

        #region mx_PRJCtt-88-CST-thermal-control-ui-change
        /// <summary>
        /// Toggles the grid's built-in find panel. The grid view's own state decides which way it
        /// toggles, not the check button's state.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            if (grdThermostatsView.IsFindPanelVisible)
            {
                grdThermostatsView.HideFindPanel();
            }
            else
            {
                grdThermostatsView.ShowFindPanel();
            }
        }
        #endregion

        #region mx_PRJCtt-88-CST-thermal-control-ui-change
        /// <summary>
        /// This button is also the form's CancelButton, so the Escape key reaches this click
        /// handler as well.
        /// </summary>
        private void btnEsc_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        #endregion


        #region LANGUAGE
        /// <summary>
        /// Removing a newly created delegate works because delegates that point to the same target
        /// and method are equal, so the handler added in the constructor is the one removed.
        /// </summary>
        public void Configuration_Disposed(object sender, EventArgs e)
        {
            MLRuntime.MLRuntime.LanguageChanged -= new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
        }
        #endregion

        #region mx_PRJCtt-88-CST-thermal-control-ui-change
        /// <summary>
        /// Reapplies the translated texts when the language changes. The window title is a fixed
        /// string that is not looked up. The navigator and group-format strings are taken from the
        /// translation table with English defaults.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
            this.Text = "Configurazione termostati";
            btnEsc.Text = MultiLang.ml.ml_string(37, "Esci");
            grdThermostatsControl.EmbeddedNavigator.TextStringFormat = MultiLang.ml.ml_string(10161, "Record {0} of {1}");
            grdThermostatsView.GroupFormat = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
            grdThermostatsControl.EmbeddedNavigator.TextStringFormat = MultiLang.ml.ml_string(10161, "Record {0} of {1}");
            grdThermostatsView.GroupFormat = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
        }
        #endregion

        #region DESIGNER
        /// <summary>
        /// Creates the controls and loads their layout from the form's resources. It also wires the
        /// grid-view events, both button clicks and Load, which the handlers in this class rely on.
        /// Columns are not created here; they are added in LoadSettings_grdThermostatsColumns.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigurationGenericThermostat));
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.centerPanel = new DevExpress.XtraEditors.PanelControl();
            this.grdThermostatsControl = new DevExpress.XtraGrid.GridControl();
            this.grdThermostatsView = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridView();
            this.grdBandThermostats = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.grdBandMaster = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.grdBandOnOff = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.bottomPanel = new DevExpress.XtraEditors.PanelControl();
            this.btnEsc = new DevExpress.XtraEditors.SimpleButton();
            this.topPanel = new DevExpress.XtraEditors.PanelControl();
            this.btnSearch = new DevExpress.XtraEditors.CheckButton();
            this.ImgGrid = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.centerPanel)).BeginInit();
            this.centerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdThermostatsControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdThermostatsView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bottomPanel)).BeginInit();
            this.bottomPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.topPanel)).BeginInit();
            this.topPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ImgGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // ribbon
            // 
            this.ribbon.ApplicationButtonImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("ribbon.ApplicationButtonImageOptions.Image")));
            resources.ApplyResources(this.ribbon, "ribbon");
            this.ribbon.EmptyAreaImageOptions.ImagePadding = new System.Windows.Forms.Padding(20, 21, 20, 21);
            this.ribbon.ExpandCollapseItem.Id = 0;
            this.ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbon.ExpandCollapseItem,
            this.ribbon.SearchEditItem});
            this.ribbon.MaxItemId = 1;
            this.ribbon.Name = "ribbon";
            this.ribbon.OptionsMenuMinWidth = 220;
            this.ribbon.OptionsPageCategories.ShowCaptions = false;
            this.ribbon.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2007;
            this.ribbon.ShowExpandCollapseButton = DevExpress.Utils.DefaultBoolean.False;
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
            this.clientPanel.Controls.Add(this.centerPanel);
            this.clientPanel.Controls.Add(this.topPanel);
            resources.ApplyResources(this.clientPanel, "clientPanel");
            this.clientPanel.Name = "clientPanel";
            // 
            // centerPanel
            // 
            this.centerPanel.Controls.Add(this.grdThermostatsControl);
            this.centerPanel.Controls.Add(this.bottomPanel);
            resources.ApplyResources(this.centerPanel, "centerPanel");
            this.centerPanel.Name = "centerPanel";
            // 
            // grdThermostatsControl
            // 
            this.grdThermostatsControl.AllowDrop = true;
            resources.ApplyResources(this.grdThermostatsControl, "grdThermostatsControl");
            this.grdThermostatsControl.MainView = this.grdThermostatsView;
            this.grdThermostatsControl.MenuManager = this.ribbon;
            this.grdThermostatsControl.Name = "grdThermostatsControl";
            this.grdThermostatsControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdThermostatsView});
            // 
            // grdThermostatsView
            // 
            this.grdThermostatsView.Bands.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.GridBand[] {
            this.grdBandThermostats,
            this.grdBandMaster,
            this.grdBandOnOff});
            this.grdThermostatsView.GridControl = this.grdThermostatsControl;
            this.grdThermostatsView.Name = "grdThermostatsView";
            this.grdThermostatsView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.grdThermostatsView_RowCellStyle);
            this.grdThermostatsView.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.grdThermostatsView_ShowingEditor);
            this.grdThermostatsView.ShownEditor += new System.EventHandler(this.grdThermostatsView_ShownEditor);
            this.grdThermostatsView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.grdThermostatsView_MouseDown);
            // 
            // grdBandThermostats
            // 
            resources.ApplyResources(this.grdBandThermostats, "grdBandThermostats");
            this.grdBandThermostats.VisibleIndex = 0;
            // 
            // grdBandMaster
            // 
            resources.ApplyResources(this.grdBandMaster, "grdBandMaster");
            this.grdBandMaster.VisibleIndex = 1;
            // 
            // grdBandOnOff
            // 
            resources.ApplyResources(this.grdBandOnOff, "grdBandOnOff");
            this.grdBandOnOff.VisibleIndex = 2;
            // 
            // bottomPanel
            // 
            this.bottomPanel.Controls.Add(this.btnEsc);
            resources.ApplyResources(this.bottomPanel, "bottomPanel");
            this.bottomPanel.Name = "bottomPanel";
            // 
            // btnEsc
            // 
            this.btnEsc.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnEsc.Appearance.Font")));
            this.btnEsc.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.btnEsc.Appearance.Options.UseFont = true;
            this.btnEsc.Appearance.Options.UseForeColor = true;
            this.btnEsc.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnEsc, "btnEsc");
            this.btnEsc.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnEsc.ImageOptions.Image")));
            this.btnEsc.Name = "btnEsc";
            this.btnEsc.Click += new System.EventHandler(this.btnEsc_Click);
            // 
            // topPanel
            // 
            this.topPanel.Controls.Add(this.btnSearch);
            resources.ApplyResources(this.topPanel, "topPanel");
            this.topPanel.Name = "topPanel";
            // 
            // btnSearch
            // 
            this.btnSearch.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnSearch.Appearance.Font")));
            this.btnSearch.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.btnSearch.Appearance.Options.UseFont = true;
            this.btnSearch.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnSearch, "btnSearch");
            this.btnSearch.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnSearch.ImageOptions.Image")));
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // ImgGrid
            // 
            resources.ApplyResources(this.ImgGrid, "ImgGrid");
            this.ImgGrid.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("ImgGrid.ImageStream")));
            this.ImgGrid.Images.SetKeyName(0, "RM_Sendto_Objectaddress.png");
            this.ImgGrid.Images.SetKeyName(1, "RM_Readfrom_Objectaddress.png");
            // 
            // ConfigurationGenericThermostat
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
            this.Name = "ConfigurationGenericThermostat";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.Load += new System.EventHandler(this.ConfigurationGenericThermostat_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.centerPanel)).EndInit();
            this.centerPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdThermostatsControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdThermostatsView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bottomPanel)).EndInit();
            this.bottomPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.topPanel)).EndInit();
            this.topPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ImgGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion DESIGNER
    }
}
