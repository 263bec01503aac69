/*
 * Provides the dialog form that edits three families of By-me devices: thermostats, dimmers and
 * blind/shutter actuators, each in its own tab and grid. On load it builds every grid's columns
 * and editors, then binds each grid to a device list read from the database. Clicks on room or
 * address cells open picker dialogs instead of in-place editors, and the choice is written to
 * every selected row and its device record. In-place edits to descriptions, checkboxes and combos
 * are also saved at once for each selected device. NeedToReloadAddresses defers an address reload
 * to the next duplicate or to closing, and SomethingIsChanged records that any edit happened.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars.Ribbon;
using BIG.Database.WCS.DBClasses;
using BIG.Static.Enum;
using BIG.Static;
using DevExpress.XtraGrid.Columns;
using BIG.Database.Classes;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;
using BIG.Static.Gateways;
using DevExpress.XtraGrid.Views.Base;

namespace Melveto.WCS.Package
{
    public partial class ConfigurationByMe : RibbonForm
    {
        /// <summary>
        /// Set after a room or address assignment and after a duplicate. btnDuplicate_Click reads
        /// it before querying devices, and ConfigurationByMe_FormClosing reads it when the form
        /// closes; both then call ReloadAddresses. Nothing in this class clears it, so once it is
        /// set, every later duplicate and the final close reload the addresses again.
        /// </summary>
        private bool NeedToReloadAddresses;
        /// <summary>
        /// Public change marker. It is raised by new, duplicate and delete, by description,
        /// checkbox and combo edits, and by room and address assignment. This class never resets
        /// it, so a caller can read it after the dialog closes to decide whether its own data must
        /// be refreshed.
        /// </summary>
        public bool SomethingIsChanged;
        /// <summary>
        /// Row-selection buffers, one per grid. They are passed by ref to the WCSGridManager
        /// mouse-down, showing-editor and shown-editor helpers. A separate array per grid keeps the
        /// selection saved for one tab from being applied to another tab's view.
        /// </summary>
        private int[] _selectedRowsThermostatsGrid;
        private int[] _selectedRowsDimmerGrid;
        private int[] _selectedRowsBlindShutterActuatorGrid;
        /// <summary>
        /// Re-entrancy guards. Each guarded handler sets its flag before it writes to the selected
        /// rows and clears it both at the end and in its catch, so a nested run of the same handler
        /// during that loop does nothing. _updatingCombo is shared by the fan coil lookup and both
        /// command combos. _updatingCheckBox is shared by the neutral-zone and use-slat checkboxes.
        /// </summary>
        private bool _updatingDescription;
        private bool _updatingCombo;
        private bool _updatingCheckBox;

        /// <summary>
        /// The main form's size is passed in only to size this dialog relative to it. No device
        /// data is read here; the grids are filled in ConfigurationByMe_Load, after the form has
        /// been created.
        /// </summary>
        public ConfigurationByMe(Size SizeOfMainForm)
        {
            // Must run first, because the grid views, tab pages and buttons used by every later
            // line and handler are created here.
            InitializeComponent();

            // Load Grids Settings
            WCSGridManager.LoadBaseGridViewSettings(this.grdByMeThermostatView);
            // The dimmer and blind/shutter views receive the same base settings as the thermostat
            // view. The columns themselves are added later by the LoadSettings methods during
            // Load, not here.
            WCSGridManager.LoadBaseGridViewSettings(this.grdByMeDimmersView);
            WCSGridManager.LoadBaseGridViewSettings(this.grdByMeBlindShutterActuatorsView);

            #region Inizializzazioni Form
            // Icona finestra
            ConfigurationUtilities.LoadWindowIcons(this, null,
                Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);
            // Dimensioni ridotte di 20px
            this.Size = new Size(SizeOfMainForm.Width - 20, SizeOfMainForm.Height - 20);
            #endregion

            // LanguageChanged is a static event, so this subscription would keep the form
            // reachable after it closes. The Disposed handler hooked on the next line removes it
            // again. ml_UpdateControls then re-reads every caption whenever the language changes.
            MLRuntime.MLRuntime.LanguageChanged += ml_UpdateControls;
            // ConfigurationByMe_Disposed pairs with the subscription above. If it is removed, the
            // static event would keep calling into a disposed form.
            this.Disposed += new System.EventHandler(this.ConfigurationByMe_Disposed);

        }

        /// <summary>
        /// Each LoadSettings call runs before its matching Load call. That way the view already
        /// holds the columns, whose FieldName properties bind to the device objects, by the time
        /// the device list is assigned as the data source.
        /// </summary>
        private void ConfigurationByMe_Load(object sender, EventArgs e)
        {
            try
            {
                // Disabling the form while the six loaders run keeps the user from clicking grids
                // or buttons and triggering the edit handlers against half-built views. The form
                // is enabled again only after all six calls and the wait-form close have returned.
                this.Enabled = false;
                // Shows the shared wait message. It is closed through
                // MainForm.WCSMainForm.CloseFormWaiting further down; btnDelete_Click uses the
                // same show/close pair.
                Globals.frmMessageWaiting.DisplayFormShow(MultiLang.ml.ml_string(557, "Caricamento"), ConstantsTranslatable.MessagePleaseWait);
                // DoEvents processes pending window messages so the wait message actually paints
                // before the synchronous database queries block the UI thread.
                Application.DoEvents();
                // Thermostats, then dimmers, then blind/shutter actuators. Each settings/load pair
                // touches only its own view, list and DataSet, so the three pairs do not depend on
                // one another.
                LoadSettingsgrdByMeThermostats();
                LoadgrdByMeThermostats();
                LoadSettingsgrdByMeDimmers();
                LoadgrdByMeDimmers();
                LoadSettingsgrdByMeBlindShutterActuators();
                LoadgrdByMeBlindShutterActuators();
                MainForm.WCSMainForm.CloseFormWaiting();
                this.Enabled = true;
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed; the null-conditional call skips logging when
                // no logger has been assigned.
                Globals.BigLogger?.LogException(ex, "");
            }
        }

        #region TERMOSTATI
        /// <summary>
        /// Caricamento griglia globale termostati
        /// </summary>
        private void LoadgrdByMeThermostats(string searchDescription = "")
        {
            try
            {
                // Clear empties the list the grid is bound to at this moment. The query then hands
                // back a new list through its out parameter, and that list replaces the field.
                this._byMeThermostats.Clear();
                // Null or empty search text loads every thermostat of this device type. Any other
                // text filters on the device description with a LIKE pattern that wraps the text
                // in % on both sides, so it matches anywhere in the description. Single quotes are
                // doubled so the text stays inside the quoted literal: a'b becomes '%a''b%'.
                if (searchDescription == "" || searchDescription == null)
                    Globals.BigQuery.GetDevicesByMeInfo(Globals.IDMelvetoByMeThermostat, out this._byMeThermostats, DeviceFamily.Thermostat);
                else
                    Globals.BigQuery.GetDevicesByMeInfoByWhereClause(Globals.IDMelvetoByMeThermostat, "d.DESCRIPTION LIKE '%" + searchDescription.Replace("'", "''") + "%'", out this._byMeThermostats, DeviceFamily.Thermostat);
                // Sort uses the element type's own ordering. Assigning the sorted list as
                // DataSource replaces both the placeholder DataSet table bound by
                // LoadSettingsgrdByMeThermostats and any list from an earlier load.
                this._byMeThermostats.Sort();
                grdByMeThermostatsControl.DataSource = this._byMeThermostats;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
            }
        }
        /// <summary>
        /// Defines the thermostat view: two hidden key columns, editable description and room
        /// columns, thirteen address columns, the fan coil lookup, the neutral-zone checkbox and
        /// the two command combos. It then binds a placeholder DataSet table, which
        /// LoadgrdByMeThermostats replaces with the real device list.
        /// </summary>
        private void LoadSettingsgrdByMeThermostats()
        {
            try
            {
                // 
                // grdByMeThermostats_Col_IDDevice
                // 
                this.grdByMeThermostats_Col_IDDevice.Caption = "ID";
                // FieldName Id binds the device key. The column is hidden and zero-width, but
                // every handler reads device ids from it with GetRowCellValue and casts the value
                // to int, so it must stay in the view and hold an int.
                this.grdByMeThermostats_Col_IDDevice.FieldName = "Id";
                this.grdByMeThermostats_Col_IDDevice.Name = "grdByMeThermostats_Col_IDDevice";
                this.grdByMeThermostats_Col_IDDevice.Visible = false;
                this.grdByMeThermostats_Col_IDDevice.Width = 0;
                this.grdByMeThermostats_Col_IDDevice.VisibleIndex = 0;
                // 
                // grdByMeThermostats_Col_IDEnvironment
                // 
                this.grdByMeThermostats_Col_IDEnvironment.Caption = "IDEnvironment";
                // The environment id is read by AssignDeviceToEnvironment to drop the device's old
                // room link, and by both command handlers to find the simplified-widget boxes of
                // the row's environment.
                this.grdByMeThermostats_Col_IDEnvironment.FieldName = "IdEnvironment";
                this.grdByMeThermostats_Col_IDEnvironment.Name = "grdByMeThermostats_Col_IDEnvironment";
                this.grdByMeThermostats_Col_IDEnvironment.Visible = false;
                this.grdByMeThermostats_Col_IDEnvironment.Width = 0;
                this.grdByMeThermostats_Col_IDEnvironment.VisibleIndex = 1;

                // 
                // grdByMeThermostats_Col_DeviceDescription
                // 
                this.grdByMeThermostats_Col_DeviceDescription.Caption = MultiLang.ml.ml_string(559, "Descrizione");
                // Edited in place. The new text reaches grdByMeThermostatsView_CellValueChanged,
                // which copies it to every selected row and saves each device.
                this.grdByMeThermostats_Col_DeviceDescription.FieldName = "DeviceDescription";
                this.grdByMeThermostats_Col_DeviceDescription.Name = "grdByMeThermostats_Col_DeviceDescription";
                this.grdByMeThermostats_Col_DeviceDescription.Visible = true;
                this.grdByMeThermostats_Col_DeviceDescription.VisibleIndex = 2;
                this.grdByMeThermostats_Col_DeviceDescription.Width = 20;
                this.grdByMeThermostats_Col_DeviceDescription.OptionsColumn.AllowEdit = true;
                // 
                // grdByMeThermostats_Col_RoomNumber
                // 
                this.grdByMeThermostats_Col_RoomNumber.Caption = MultiLang.ml.ml_string(10433, "Numero Ambiente");
                // AllowEdit is true, but grdByMeView_ShowingEditor cancels the in-place editor on
                // this column and opens the environment picker instead. The cell is then filled
                // from the picked environment's room number.
                this.grdByMeThermostats_Col_RoomNumber.FieldName = "NRoom";
                this.grdByMeThermostats_Col_RoomNumber.Name = "grdByMeThermostats_Col_RoomNumber";
                this.grdByMeThermostats_Col_RoomNumber.Visible = true;
                this.grdByMeThermostats_Col_RoomNumber.VisibleIndex = 3;
                this.grdByMeThermostats_Col_RoomNumber.Width = 20;
                this.grdByMeThermostats_Col_RoomNumber.OptionsColumn.AllowEdit = true;
                // 
                // grdByMeThermostats_Col_ActualTemperature
                // 
                this.grdByMeThermostats_Col_ActualTemperature.Caption = MultiLang.ml.ml_string(10414, "Temperatura Attuale");
                // Address column. ShowingEditor opens the address picker instead of an editor, and
                // GetThermostatPropertyByColumn maps this column to property id 1.
                this.grdByMeThermostats_Col_ActualTemperature.FieldName = "ActualTemperature";
                this.grdByMeThermostats_Col_ActualTemperature.Name = "grdByMeThermostats_Col_ActualTemperature";
                this.grdByMeThermostats_Col_ActualTemperature.Visible = true;
                this.grdByMeThermostats_Col_ActualTemperature.VisibleIndex = 4;
                this.grdByMeThermostats_Col_ActualTemperature.Width = 20;
                this.grdByMeThermostats_Col_ActualTemperature.OptionsColumn.AllowEdit = true;
                // Custom sort mode routes sorting through grdByMeDevicesView_CustomColumnSort. For
                // columns that handler leaves unhandled, e.Handled stays false and the grid falls
                // back to its own comparison.
                this.grdByMeThermostats_Col_ActualTemperature.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // grdByMeThermostats_Col_ActualSetpoint
                // 
                this.grdByMeThermostats_Col_ActualSetpoint.Caption = MultiLang.ml.ml_string(10426, "Setpoint Attuale");
                // Address column mapped to property id 2. Property ids for the thermostat address
                // columns are this method's VisibleIndex minus 3, so index 5 gives 2 and
                // MidSeasonState at index 16 gives 13.
                this.grdByMeThermostats_Col_ActualSetpoint.FieldName = "ActualSetpoint";
                this.grdByMeThermostats_Col_ActualSetpoint.Name = "grdByMeThermostats_Col_ActualSetpoint";
                this.grdByMeThermostats_Col_ActualSetpoint.Visible = true;
                this.grdByMeThermostats_Col_ActualSetpoint.VisibleIndex = 5;
                this.grdByMeThermostats_Col_ActualSetpoint.Width = 20;
                this.grdByMeThermostats_Col_ActualSetpoint.OptionsColumn.AllowEdit = true;
                this.grdByMeThermostats_Col_ActualSetpoint.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // grdByMeThermostats_Col_ActualSetpointState
                // 
                this.grdByMeThermostats_Col_ActualSetpointState.Caption = MultiLang.ml.ml_string(10415, "Info Setpoint Attuale");
                // Address column mapped to property id 3; like the other state columns, it
                // receives an address through the picker rather than typed text.
                this.grdByMeThermostats_Col_ActualSetpointState.FieldName = "ActualSetpointState";
                this.grdByMeThermostats_Col_ActualSetpointState.Name = "grdByMeThermostats_Col_ActualSetpointState";
                this.grdByMeThermostats_Col_ActualSetpointState.Visible = true;
                this.grdByMeThermostats_Col_ActualSetpointState.VisibleIndex = 6;
                this.grdByMeThermostats_Col_ActualSetpointState.Width = 20;
                this.grdByMeThermostats_Col_ActualSetpointState.OptionsColumn.AllowEdit = true;
                this.grdByMeThermostats_Col_ActualSetpointState.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // grdByMeThermostats_Col_Mode
                // 
                this.grdByMeThermostats_Col_Mode.Caption = MultiLang.ml.ml_string(1330, "Modalità");
                // Address column mapped to property id 4 (VisibleIndex 7 minus 3).
                this.grdByMeThermostats_Col_Mode.FieldName = "Mode";
                this.grdByMeThermostats_Col_Mode.Name = "grdByMeThermostats_Col_Mode";
                this.grdByMeThermostats_Col_Mode.Visible = true;
                this.grdByMeThermostats_Col_Mode.VisibleIndex = 7;
                this.grdByMeThermostats_Col_Mode.Width = 20;
                this.grdByMeThermostats_Col_Mode.OptionsColumn.AllowEdit = true;
                this.grdByMeThermostats_Col_Mode.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // grdByMeThermostats_Col_ModeState
                // 
                this.grdByMeThermostats_Col_ModeState.Caption = MultiLang.ml.ml_string(10416, "Info Modalità");
                // Address column mapped to property id 5.
                this.grdByMeThermostats_Col_ModeState.FieldName = "ModeState";
                this.grdByMeThermostats_Col_ModeState.Name = "grdByMeThermostats_Col_ModeState";
                this.grdByMeThermostats_Col_ModeState.Visible = true;
                this.grdByMeThermostats_Col_ModeState.VisibleIndex = 8;
                this.grdByMeThermostats_Col_ModeState.Width = 20;
                this.grdByMeThermostats_Col_ModeState.OptionsColumn.AllowEdit = true;
                this.grdByMeThermostats_Col_ModeState.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // grdByMeThermostats_Col_FanAutoManual
                // 
                this.grdByMeThermostats_Col_FanAutoManual.Caption = MultiLang.ml.ml_string(10417, "Fan Manual Enable");
                // Bound to FanManualAuto and mapped to property id 6.
                this.grdByMeThermostats_Col_FanAutoManual.FieldName = "FanManualAuto";
                this.grdByMeThermostats_Col_FanAutoManual.Name = "grdByMeThermostats_Col_FanAutoManual";
                this.grdByMeThermostats_Col_FanAutoManual.Visible = true;
                this.grdByMeThermostats_Col_FanAutoManual.VisibleIndex = 9;
                this.grdByMeThermostats_Col_FanAutoManual.Width = 20;
                this.grdByMeThermostats_Col_FanAutoManual.OptionsColumn.AllowEdit = true;
                this.grdByMeThermostats_Col_FanAutoManual.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // grdByMeThermostats_Col_FanAutoManualState
                // 
                this.grdByMeThermostats_Col_FanAutoManualState.Caption = MultiLang.ml.ml_string(10418, "Info Fan Manual Enable");
                // Bound to FanManualAutoState and mapped to property id 7.
                this.grdByMeThermostats_Col_FanAutoManualState.FieldName = "FanManualAutoState";
                this.grdByMeThermostats_Col_FanAutoManualState.Name = "grdByMeThermostats_Col_FanAutoManualState";
                this.grdByMeThermostats_Col_FanAutoManualState.Visible = true;
                this.grdByMeThermostats_Col_FanAutoManualState.VisibleIndex = 10;
                this.grdByMeThermostats_Col_FanAutoManualState.Width = 20;
                this.grdByMeThermostats_Col_FanAutoManualState.OptionsColumn.AllowEdit = true;
                this.grdByMeThermostats_Col_FanAutoManualState.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // grdByMeThermostats_Col_FanSpeed
                // 
                this.grdByMeThermostats_Col_FanSpeed.Caption = MultiLang.ml.ml_string(10419, "Fan Speed");
                // Mapped to property id 8. CellIsDisabled also reads this column's text: a blank
                // value here disables the fan coil cell of the same row.
                this.grdByMeThermostats_Col_FanSpeed.FieldName = "FanSpeed";
                this.grdByMeThermostats_Col_FanSpeed.Name = "grdByMeThermostats_Col_FanSpeed";
                this.grdByMeThermostats_Col_FanSpeed.Visible = true;
                this.grdByMeThermostats_Col_FanSpeed.VisibleIndex = 11;
                this.grdByMeThermostats_Col_FanSpeed.Width = 20;
                this.grdByMeThermostats_Col_FanSpeed.OptionsColumn.AllowEdit = true;
                this.grdByMeThermostats_Col_FanSpeed.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // grdByMeThermostats_Col_FanSpeedState
                // 
                this.grdByMeThermostats_Col_FanSpeedState.Caption = MultiLang.ml.ml_string(10420, "Info Fan Speed");
                // Mapped to property id 9. Together with FanSpeed, a blank value here disables the
                // fan coil cell in CellIsDisabled.
                this.grdByMeThermostats_Col_FanSpeedState.FieldName = "FanSpeedState";
                this.grdByMeThermostats_Col_FanSpeedState.Name = "grdByMeThermostats_Col_FanSpeedState";
                this.grdByMeThermostats_Col_FanSpeedState.Visible = true;
                this.grdByMeThermostats_Col_FanSpeedState.VisibleIndex = 12;
                this.grdByMeThermostats_Col_FanSpeedState.Width = 20;
                this.grdByMeThermostats_Col_FanSpeedState.OptionsColumn.AllowEdit = true;
                this.grdByMeThermostats_Col_FanSpeedState.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // grdByMeThermostats_Col_Season
                // 
                this.grdByMeThermostats_Col_Season.Caption = MultiLang.ml.ml_string(10377, "Modalità Stagionale");
                // Bound to SeasonMode and mapped to property id 10.
                this.grdByMeThermostats_Col_Season.FieldName = "SeasonMode";
                this.grdByMeThermostats_Col_Season.Name = "grdByMeThermostats_Col_Season";
                this.grdByMeThermostats_Col_Season.Visible = true;
                this.grdByMeThermostats_Col_Season.VisibleIndex = 13;
                this.grdByMeThermostats_Col_Season.Width = 20;
                this.grdByMeThermostats_Col_Season.OptionsColumn.AllowEdit = true;
                this.grdByMeThermostats_Col_Season.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // grdByMeThermostats_Col_SeasonState
                // 
                this.grdByMeThermostats_Col_SeasonState.Caption = MultiLang.ml.ml_string(10421, "Info Modalità Stagionale");
                // Bound to SeasonModeState and mapped to property id 11.
                this.grdByMeThermostats_Col_SeasonState.FieldName = "SeasonModeState";
                this.grdByMeThermostats_Col_SeasonState.Name = "grdByMeThermostats_Col_SeasonState";
                this.grdByMeThermostats_Col_SeasonState.Visible = true;
                this.grdByMeThermostats_Col_SeasonState.VisibleIndex = 14;
                this.grdByMeThermostats_Col_SeasonState.Width = 20;
                this.grdByMeThermostats_Col_SeasonState.OptionsColumn.AllowEdit = true;
                this.grdByMeThermostats_Col_SeasonState.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // grdByMeThermostats_Col_MidSeason
                // 
                this.grdByMeThermostats_Col_MidSeason.Caption = MultiLang.ml.ml_string(10422, "Mezza Stagione");
                // Mapped to property id 12.
                this.grdByMeThermostats_Col_MidSeason.FieldName = "MidSeason";
                this.grdByMeThermostats_Col_MidSeason.Name = "grdByMeThermostats_Col_MidSeason";
                this.grdByMeThermostats_Col_MidSeason.Visible = true;
                this.grdByMeThermostats_Col_MidSeason.VisibleIndex = 15;
                this.grdByMeThermostats_Col_MidSeason.Width = 20;
                this.grdByMeThermostats_Col_MidSeason.OptionsColumn.AllowEdit = true;
                this.grdByMeThermostats_Col_MidSeason.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // grdByMeThermostats_Col_MidSeasonState
                // 
                this.grdByMeThermostats_Col_MidSeasonState.Caption = MultiLang.ml.ml_string(10423, "Info Mezza Stagione");
                // Mapped to property id 13, the last thermostat address column.
                this.grdByMeThermostats_Col_MidSeasonState.FieldName = "MidSeasonState";
                this.grdByMeThermostats_Col_MidSeasonState.Name = "grdByMeThermostats_Col_MidSeasonState";
                this.grdByMeThermostats_Col_MidSeasonState.Visible = true;
                this.grdByMeThermostats_Col_MidSeasonState.VisibleIndex = 16;
                this.grdByMeThermostats_Col_MidSeasonState.Width = 20;
                this.grdByMeThermostats_Col_MidSeasonState.OptionsColumn.AllowEdit = true;
                this.grdByMeThermostats_Col_MidSeasonState.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // grdByMeThermostats_Col_FancoilHandling
                // 
                this.grdByMeThermostats_Col_FancoilHandling.Caption = MultiLang.ml.ml_string(10499, "Gestione Fan coil");
                // Bound to Proportional3Speed and edited with the fan coil lookup. It is one of
                // the three columns ShowingEditor lets edit in place, and it is read-only in
                // effect whenever CellIsDisabled reports a blank fan speed address.
                this.grdByMeThermostats_Col_FancoilHandling.FieldName = "Proportional3Speed";
                this.grdByMeThermostats_Col_FancoilHandling.Name = "grdByMeThermostats_Col_FancoilHandling";
                this.grdByMeThermostats_Col_FancoilHandling.Visible = true;
                this.grdByMeThermostats_Col_FancoilHandling.VisibleIndex = 17;
                this.grdByMeThermostats_Col_FancoilHandling.Width = 20;
                this.grdByMeThermostats_Col_FancoilHandling.OptionsColumn.AllowEdit = true;
                this.grdByMeThermostats_Col_FancoilHandling.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // grdByMeThermostats_Col_NeutralZone
                // 
                this.grdByMeThermostats_Col_NeutralZone.Caption = MultiLang.ml.ml_string(1501, "Zona neutra");
                this.grdByMeThermostats_Col_NeutralZone.FieldName = "NeutralZone";
                this.grdByMeThermostats_Col_NeutralZone.Name = "grdByMeThermostats_Col_NeutralZone";
                this.grdByMeThermostats_Col_NeutralZone.Visible = true;
                this.grdByMeThermostats_Col_NeutralZone.VisibleIndex = 18;
                this.grdByMeThermostats_Col_NeutralZone.Width = 20;
                // Declares the column's data as Boolean, matching the check editor below, whose
                // checked and unchecked values are true and false.
                this.grdByMeThermostats_Col_NeutralZone.UnboundType = DevExpress.Data.UnboundColumnType.Boolean;
                this.grdByMeThermostats_Col_NeutralZone.OptionsColumn.AllowEdit = true;
                // 
                // grdByMeThermostats_Col_CommandOn
                // 
                this.grdByMeThermostats_Col_CommandOn.Caption = MultiLang.ml.ml_string(10531, "Associazione comando ON su widget semplificato");
                // Edited with the on-command combo. The combo's selected index, not its text,
                // decides the code stored on the device.
                this.grdByMeThermostats_Col_CommandOn.FieldName = "CommandOn";
                this.grdByMeThermostats_Col_CommandOn.Name = "grdByMeThermostats_Col_CommandOn";
                this.grdByMeThermostats_Col_CommandOn.Visible = true;
                this.grdByMeThermostats_Col_CommandOn.VisibleIndex = 19;
                this.grdByMeThermostats_Col_CommandOn.Width = 20;
                this.grdByMeThermostats_Col_CommandOn.OptionsColumn.AllowEdit = true;
                this.grdByMeThermostats_Col_CommandOn.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // grdByMeThermostats_cmbOnCommand
                // 
                this.grdByMeThermostats_cmbOnCommand.Items.Clear();
                // Item order is meaningful. grdByMeThermostats_cmbOnCommand_EditValueChanged
                // stores index plus 1, so Comfort saves 1, Standby 2 and Economy 3.
                this.grdByMeThermostats_cmbOnCommand.Items.Add(new DevExpress.XtraEditors.Controls.ComboBoxItem("Comfort"));
                this.grdByMeThermostats_cmbOnCommand.Items.Add(new DevExpress.XtraEditors.Controls.ComboBoxItem("Standby"));
                this.grdByMeThermostats_cmbOnCommand.Items.Add(new DevExpress.XtraEditors.Controls.ComboBoxItem("Economy"));

                // 
                // grdByMeThermostats_Col_CommandOff
                // 
                this.grdByMeThermostats_Col_CommandOff.Caption = MultiLang.ml.ml_string(10532, "Associazione comando OFF su widget semplificato");
                // Edited with the off-command combo, which ShowingEditor leaves open just as it
                // does for CommandOn.
                this.grdByMeThermostats_Col_CommandOff.FieldName = "CommandOff";
                this.grdByMeThermostats_Col_CommandOff.Name = "grdByMeThermostats_Col_CommandOff";
                this.grdByMeThermostats_Col_CommandOff.Visible = true;
                this.grdByMeThermostats_Col_CommandOff.VisibleIndex = 20;
                this.grdByMeThermostats_Col_CommandOff.Width = 20;
                this.grdByMeThermostats_Col_CommandOff.OptionsColumn.AllowEdit = true;
                this.grdByMeThermostats_Col_CommandOff.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // grdByMeThermostats_cmbOffCommand
                // 
                this.grdByMeThermostats_cmbOffCommand.Items.Clear();
                // The off list is offset by one more step: its handler stores index plus 2, so
                // Standby saves 2, Economy 3 and Off/Protection 4. Reordering or inserting items
                // here changes the stored codes.
                this.grdByMeThermostats_cmbOffCommand.Items.Add(new DevExpress.XtraEditors.Controls.ComboBoxItem("Standby"));
                this.grdByMeThermostats_cmbOffCommand.Items.Add(new DevExpress.XtraEditors.Controls.ComboBoxItem("Economy"));
                this.grdByMeThermostats_cmbOffCommand.Items.Add(new DevExpress.XtraEditors.Controls.ComboBoxItem("Off/Protection"));

                // 
                // grdByMeThermostatsView - Add columns
                // 
                this.grdByMeThermostatView.Columns.Add(this.grdByMeThermostats_Col_IDDevice);
                // Each GridColumn is a field created with the form. Adding it to the view attaches
                // it, so FieldName binding works and the handlers' reference comparisons against
                // these fields match.
                this.grdByMeThermostatView.Columns.Add(this.grdByMeThermostats_Col_IDEnvironment);
                this.grdByMeThermostatView.Columns.Add(this.grdByMeThermostats_Col_DeviceDescription);
                this.grdByMeThermostatView.Columns.Add(this.grdByMeThermostats_Col_RoomNumber);
                this.grdByMeThermostatView.Columns.Add(this.grdByMeThermostats_Col_ActualTemperature);
                this.grdByMeThermostatView.Columns.Add(this.grdByMeThermostats_Col_ActualSetpoint);
                this.grdByMeThermostatView.Columns.Add(this.grdByMeThermostats_Col_ActualSetpointState);
                this.grdByMeThermostatView.Columns.Add(this.grdByMeThermostats_Col_Mode);
                this.grdByMeThermostatView.Columns.Add(this.grdByMeThermostats_Col_ModeState);
                this.grdByMeThermostatView.Columns.Add(this.grdByMeThermostats_Col_FanAutoManual);
                this.grdByMeThermostatView.Columns.Add(this.grdByMeThermostats_Col_FanAutoManualState);
                this.grdByMeThermostatView.Columns.Add(this.grdByMeThermostats_Col_FanSpeed);
                this.grdByMeThermostatView.Columns.Add(this.grdByMeThermostats_Col_FanSpeedState);
                this.grdByMeThermostatView.Columns.Add(this.grdByMeThermostats_Col_Season);
                this.grdByMeThermostatView.Columns.Add(this.grdByMeThermostats_Col_SeasonState);
                this.grdByMeThermostatView.Columns.Add(this.grdByMeThermostats_Col_MidSeason);
                this.grdByMeThermostatView.Columns.Add(this.grdByMeThermostats_Col_MidSeasonState);
                this.grdByMeThermostatView.Columns.Add(this.grdByMeThermostats_Col_NeutralZone);
                this.grdByMeThermostatView.Columns.Add(this.grdByMeThermostats_Col_FancoilHandling);
                this.grdByMeThermostatView.Columns.Add(this.grdByMeThermostats_Col_CommandOn);
                this.grdByMeThermostatView.Columns.Add(this.grdByMeThermostats_Col_CommandOff);

                // 
                // Repository Items UseCheckBox
                // 
                DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit chkNeutralZone;

                // Created as a local, so the column's ColumnEdit is its only reference.
                // ValueChecked and ValueUnchecked make the cell hold a plain bool, which the
                // changing handler casts directly.
                chkNeutralZone = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
                chkNeutralZone.AutoHeight = false;
                chkNeutralZone.Name = "chkNeutralZone";
                chkNeutralZone.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Default;
                chkNeutralZone.ReadOnly = false;
                chkNeutralZone.ValueChecked = true;
                chkNeutralZone.ValueUnchecked = false;
                // A null cell is drawn unchecked instead of in the indeterminate state.
                chkNeutralZone.NullStyle = DevExpress.XtraEditors.Controls.StyleIndeterminate.Unchecked;
                // EditValueChanging fires before the cell commits, so e.NewValue is the state the
                // user just clicked and is the value saved to every selected device.
                chkNeutralZone.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.GrdByMeThermostats_chkNeutralZone_EditValueChanging);
                this.grdByMeThermostats_Col_NeutralZone.ColumnEdit = chkNeutralZone;


                // Hide the key columns
                this.grdByMeThermostats_Col_IDDevice.Visible = false;
                // The key columns are hidden a second time here. They stay in the view because
                // handlers read ids from them.
                this.grdByMeThermostats_Col_IDEnvironment.Visible = false;

                // 
                // Repository Item Combo Command on
                // 
                this.grdByMeThermostats_cmbOnCommand.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
                // Saves the on-command code for every selected row and updates the matching
                // simplified-widget boxes.
                this.grdByMeThermostats_cmbOnCommand.EditValueChanged += new System.EventHandler(this.grdByMeThermostats_cmbOnCommand_EditValueChanged);
                this.grdByMeThermostats_Col_CommandOn.ColumnEdit = this.grdByMeThermostats_cmbOnCommand;
                this.grdByMeThermostats_cmbOnCommand.Appearance.Font = new System.Drawing.Font("Calibri", 10F);
                this.grdByMeThermostats_cmbOnCommand.Appearance.ForeColor = Color.FromArgb(0, 18, 96);
                this.grdByMeThermostats_cmbOnCommand.AppearanceDropDown.Font = new System.Drawing.Font("Calibri", 10F);
                this.grdByMeThermostats_cmbOnCommand.AppearanceDropDown.ForeColor = Color.FromArgb(0, 18, 96);
                this.grdByMeThermostats_cmbOnCommand.AppearanceFocused.Font = new System.Drawing.Font("Calibri", 10F);
                this.grdByMeThermostats_cmbOnCommand.AppearanceFocused.ForeColor = Color.FromArgb(0, 18, 96);
                // 
                // RepositoryItem Combo Command off
                // 
                this.grdByMeThermostats_cmbOffCommand.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
                // Same setup for the off combo; its handler uses the plus-2 offset.
                this.grdByMeThermostats_cmbOffCommand.EditValueChanged += new System.EventHandler(this.grdByMeThermostats_cmbOffCommand_EditValueChanged);
                this.grdByMeThermostats_Col_CommandOff.ColumnEdit = this.grdByMeThermostats_cmbOffCommand;
                this.grdByMeThermostats_cmbOffCommand.Appearance.Font = new System.Drawing.Font("Calibri", 10F);
                this.grdByMeThermostats_cmbOffCommand.Appearance.ForeColor = Color.FromArgb(0, 18, 96);
                this.grdByMeThermostats_cmbOffCommand.AppearanceDropDown.Font = new System.Drawing.Font("Calibri", 10F);
                this.grdByMeThermostats_cmbOffCommand.AppearanceDropDown.ForeColor = Color.FromArgb(0, 18, 96);
                this.grdByMeThermostats_cmbOffCommand.AppearanceFocused.Font = new System.Drawing.Font("Calibri", 10F);
                this.grdByMeThermostats_cmbOffCommand.AppearanceFocused.ForeColor = Color.FromArgb(0, 18, 96);

                // 
                // RepositoryItem Droplist speed handling for the sesason channel
                // 
                List<WCSComboItem<int>> lst = new List<WCSComboItem<int>>();
                // The numeric values 0 and 1 are what
                // GrdByMeThermostats_cmbFancoilHandling_EditValueChanged casts to
                // ThermostatProportional3Speed; the descriptions are display text only.
                lst.Add(new WCSComboItem<int>(0, MultiLang.ml.ml_string(10470, "3 velocità")));
                lst.Add(new WCSComboItem<int>(1, MultiLang.ml.ml_string(10500, "Proporzionale")));

                this.grdByMeThermostats_cmbFancoilHandling.ShowFooter = false;
                this.grdByMeThermostats_cmbFancoilHandling.ShowHeader = false;
                // DisplayMember and ValueMember name WCSComboItem properties. The single
                // LookUpColumnInfo makes the popup show only the description.
                this.grdByMeThermostats_cmbFancoilHandling.DataSource = lst;
                this.grdByMeThermostats_cmbFancoilHandling.DisplayMember = "Description";
                this.grdByMeThermostats_cmbFancoilHandling.ValueMember = "Value";
                // ContentWidth is the starting width; GrdByMeThermostats_cmbFancoilHandling_Popup
                // then overwrites the popup size each time it opens.
                this.grdByMeThermostats_cmbFancoilHandling.PopupWidthMode = DevExpress.XtraEditors.PopupWidthMode.ContentWidth;
                this.grdByMeThermostats_cmbFancoilHandling.Columns.Add(new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Description"));
                this.grdByMeThermostats_cmbFancoilHandling.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
                // Writes the chosen mode to every selected row and closes the editor.
                this.grdByMeThermostats_cmbFancoilHandling.EditValueChanged += new System.EventHandler(this.GrdByMeThermostats_cmbFancoilHandling_EditValueChanged);
                this.grdByMeThermostats_cmbFancoilHandling.Popup += new EventHandler(this.GrdByMeThermostats_cmbFancoilHandling_Popup);
                this.grdByMeThermostats_Col_FancoilHandling.ColumnEdit = this.grdByMeThermostats_cmbFancoilHandling;
                this.grdByMeThermostats_cmbFancoilHandling.Appearance.Font = new System.Drawing.Font("Calibri", 10F);
                this.grdByMeThermostats_cmbFancoilHandling.Appearance.ForeColor = Color.FromArgb(0, 18, 96);
                this.grdByMeThermostats_cmbFancoilHandling.AppearanceDropDown.Font = new System.Drawing.Font("Calibri", 10F);
                this.grdByMeThermostats_cmbFancoilHandling.AppearanceDropDown.ForeColor = Color.FromArgb(0, 18, 96);
                this.grdByMeThermostats_cmbFancoilHandling.AppearanceFocused.Font = new System.Drawing.Font("Calibri", 10F);
                this.grdByMeThermostats_cmbFancoilHandling.AppearanceFocused.ForeColor = Color.FromArgb(0, 18, 96);

                // Handle sorted data by Room Number
                this.grdByMeThermostatView.CustomColumnSort += new DevExpress.XtraGrid.Views.Base.CustomColumnSortEventHandler(this.grdByMeDevicesView_CustomColumnSort);

                // 
                // dtsThermostats - Add tables and columns
                // 
                if (!this.mDataSetThermostats.Tables.Contains(Globals.NameDataSetByMeThermostat))
                {
                    // The table is created only when missing, so a second call leaves one table
                    // with one set of columns. Its columns are plain untyped strings.
                    this.mDataSetThermostats.Tables.Add(Globals.NameDataSetByMeThermostat);

                    // The placeholder table has no Id or IdEnvironment column. It is only the
                    // initial binding and is replaced by the device list in
                    // LoadgrdByMeThermostats.
                    this.mDataSetThermostats.Tables[Globals.NameDataSetByMeThermostat].Columns.Add("DeviceDescription");
                    this.mDataSetThermostats.Tables[Globals.NameDataSetByMeThermostat].Columns.Add("NRoom");
                    this.mDataSetThermostats.Tables[Globals.NameDataSetByMeThermostat].Columns.Add("ActualTemperature");
                    this.mDataSetThermostats.Tables[Globals.NameDataSetByMeThermostat].Columns.Add("ActualSetpoint");
                    this.mDataSetThermostats.Tables[Globals.NameDataSetByMeThermostat].Columns.Add("ActualSetpointState");
                    this.mDataSetThermostats.Tables[Globals.NameDataSetByMeThermostat].Columns.Add("Mode");
                    this.mDataSetThermostats.Tables[Globals.NameDataSetByMeThermostat].Columns.Add("ModeState");
                    this.mDataSetThermostats.Tables[Globals.NameDataSetByMeThermostat].Columns.Add("FanManualAuto");
                    this.mDataSetThermostats.Tables[Globals.NameDataSetByMeThermostat].Columns.Add("FanManualAutoState");
                    this.mDataSetThermostats.Tables[Globals.NameDataSetByMeThermostat].Columns.Add("FanSpeed");
                    this.mDataSetThermostats.Tables[Globals.NameDataSetByMeThermostat].Columns.Add("FanSpeedState");
                    this.mDataSetThermostats.Tables[Globals.NameDataSetByMeThermostat].Columns.Add("SeasonMode");
                    this.mDataSetThermostats.Tables[Globals.NameDataSetByMeThermostat].Columns.Add("SeasonModeState");
                    this.mDataSetThermostats.Tables[Globals.NameDataSetByMeThermostat].Columns.Add("MidSeason");
                    this.mDataSetThermostats.Tables[Globals.NameDataSetByMeThermostat].Columns.Add("MidSeasonState");
                    this.mDataSetThermostats.Tables[Globals.NameDataSetByMeThermostat].Columns.Add("CommandOn");
                    this.mDataSetThermostats.Tables[Globals.NameDataSetByMeThermostat].Columns.Add("CommandOff");
                }
                // Associazione proprietà con il DataSet
                this.grdByMeThermostatsControl.DataSource = mDataSetThermostats.Tables[Globals.NameDataSetByMeThermostat];
            }
            catch (Exception ex)
            {
                // Logged only; a failure part-way leaves the columns added up to that point in the
                // view.
                Globals.BigLogger?.LogException(ex, "");
            }

        }
        /// <summary>
        /// Gestisce il cambio edit value per il checkbox ZoneNeutra
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GrdByMeThermostats_chkNeutralZone_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            try
            {
                // When _updatingCheckBox is already set, the click is ignored entirely and no
                // device is written.
                if (_updatingCheckBox == false)
                {
                    _updatingCheckBox = true;

                    // The new state is applied to every selected row, not only the clicked one, so
                    // one click sets neutral zone on a whole multi-row selection.
                    foreach (int rowHandle in WCSGridManager.GetSelectedRows(this.grdByMeThermostatView))
                    {
                        // The hidden Id cell is cast straight to int. A null there throws, which
                        // is logged, and the catch clears the guard flag.
                        int idDevice = (int)grdByMeThermostatView.GetRowCellValue(rowHandle, this.grdByMeThermostats_Col_IDDevice);
                        BIGDeviceDB byMeDevice = null;
                        // Devices the query cannot find are skipped without marking a change.
                        if (Globals.BigQuery.GetDeviceByID(idDevice, out byMeDevice))
                        {
                            SomethingIsChanged = true;
                            byMeDevice.ThermostatA_NeutralZone = (bool)e.NewValue;
                            // Each device is saved immediately under the logged-in user's name.
                            // There is no pending batch and no undo.
                            byMeDevice.SaveChanges(Globals.CurrentUserLogged.Username);
                            // The focused row is skipped because the active check editor commits
                            // its own cell. Writing it here as well would fight the editor.
                            if (rowHandle != this.grdByMeThermostatView.FocusedRowHandle)
                                this.grdByMeThermostatView.SetRowCellValue(rowHandle, this.grdByMeThermostats_Col_NeutralZone, (bool)e.NewValue);
                        }
                    }
                    // The flag is cleared both here and in the catch, so a failed save does not
                    // leave the checkbox handlers disabled.
                    _updatingCheckBox = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
                _updatingCheckBox = false;
            }

        }

        /// <summary>
        /// Reaches the popup window through IPopupControl. If the sender is not a LookUpEdit, or
        /// its popup is not a PopupLookUpEditForm, nothing is resized.
        /// </summary>
        private void GrdByMeThermostats_cmbFancoilHandling_Popup(object sender, EventArgs e)
        {
            DevExpress.XtraEditors.LookUpEdit lookUpEdit = sender as DevExpress.XtraEditors.LookUpEdit;
            if (lookUpEdit != null)
            {
                DevExpress.XtraEditors.Popup.PopupLookUpEditForm popupLookUpEditForm = ((DevExpress.Utils.Win.IPopupControl)lookUpEdit).PopupWindow as DevExpress.XtraEditors.Popup.PopupLookUpEditForm;
                if (popupLookUpEditForm != null)
                {
                    // The popup's width becomes five times the column width: a 20-pixel column
                    // gives a 100-pixel popup. Its height is fixed at 40.
                    int wNewWidth = this.grdByMeThermostats_Col_FancoilHandling.Width;

                    // Logs the popup's width before resizing together with the column width used
                    // for the new size.
                    Globals.BigLogger?.LogInfo(string.Format("OldWidth:{0} NewWidth={1}", popupLookUpEditForm.Width, wNewWidth),
                        this.GetType().Name, "GrdByMeThermostats_cmbFancoilHandling_Popup");
                    popupLookUpEditForm.Width = wNewWidth * 5;
                    popupLookUpEditForm.Height = 40;

                }
            }
        }

        /// <summary>
        /// Gestisce il cambio edit value per il combo gestione fan coil
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GrdByMeThermostats_cmbFancoilHandling_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (_updatingCombo == false)
                {
                    _updatingCombo = true;
                    // The selection is read once, before the loop, so writing values into the rows
                    // cannot change which rows are processed.
                    int[] selectedRows = WCSGridManager.GetSelectedRows(this.grdByMeThermostatView);
                    // EditValue is the lookup's ValueMember, 0 or 1, converted to int. It is then
                    // cast to ThermostatProportional3Speed for both the device and the grid cell.
                    int selectedValue = Convert.ToInt32(((DevExpress.XtraEditors.LookUpEdit)sender).EditValue);
                    foreach (int rowHandle in selectedRows)
                    {
                        int idDevice = (int)grdByMeThermostatView.GetRowCellValue(rowHandle, this.grdByMeThermostats_Col_IDDevice);
                        BIGDeviceDB byMeDevice = null;
                        if (Globals.BigQuery.GetDeviceByID(idDevice, out byMeDevice))
                        {
                            SomethingIsChanged = true;
                            // Only devices found by id are changed and saved; rows whose device
                            // lookup fails keep their old cell value.
                            byMeDevice.Proportional3Speed = (ThermostatProportional3Speed)selectedValue;
                            byMeDevice.SaveChanges(Globals.CurrentUserLogged.Username);
                            // Unlike the checkbox handlers, this writes the focused row too,
                            // because CloseEditor below discards the editor instead of relying on
                            // it to commit.
                            this.grdByMeThermostatView.SetRowCellValue(rowHandle, this.grdByMeThermostats_Col_FancoilHandling,
                                (ThermostatProportional3Speed)selectedValue);
                        }
                    }
                    _updatingCombo = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
                _updatingCombo = false;
            }
            // Runs after the guard and after the catch, so the lookup editor is closed even when
            // the guard skipped the body or a save threw.
            this.grdByMeThermostatView.CloseEditor();
        }

        /// <summary>
        /// Gestisce il cambio edit value per il combo comando on
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdByMeThermostats_cmbOnCommand_EditValueChanged(object sender, EventArgs e)
        {
            // Declared outside the loop, but each iteration reassigns it from its own row before
            // use.
            int idDevice;
            try
            {
                if (_updatingCombo == false)
                {
                    _updatingCombo = true;
                    int[] selectedRows = WCSGridManager.GetSelectedRows(this.grdByMeThermostatView);
                    // The index of the picked item, 0 to 2, determines the stored code; the item
                    // text is only copied into the grid cell.
                    int selectedValue = ((ComboBoxEdit)sender).SelectedIndex;
                    // Loop for index on all selected rows
                    foreach (int rowHandle in selectedRows)
                    {
                        // Set once per selected row. With an empty selection nothing is marked
                        // changed.
                        SomethingIsChanged = true;
                        idDevice = (int)grdByMeThermostatView.GetRowCellValue(rowHandle, this.grdByMeThermostats_Col_IDDevice);
                        // Update the command one
                        BIGDeviceDB byMeDevice = null;
                        if (Globals.BigQuery.GetDeviceByID(idDevice, out byMeDevice))
                        {
                            // Stored as text, one above the index: picking Standby at index 1
                            // saves "2".
                            byMeDevice.Command1 = Convert.ToString(selectedValue + 1);
                            byMeDevice.SaveChanges(Globals.CurrentUserLogged.Username);
                            // The grid shows the combo's text, while the device holds the numeric
                            // code, so the cell and the stored value differ in form.
                            this.grdByMeThermostatView.SetRowCellValue(rowHandle, this.grdByMeThermostats_Col_CommandOn, ((ComboBoxEdit)sender).EditValue);
                        }
                        // Update the simplified widget associated thermostats
                        List<global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox> lstThStatBox = null;
                        // Loads the simplified-widget state boxes of the row's environment and
                        // updates only those whose IDDevice is this device, keeping their
                        // OnCommand in step with Command1. This part runs even if the device
                        // lookup above failed.
                        if (Globals.BigQuery.WCSGetThermostatStateBoxesByIDEnvironment((int)this.grdByMeThermostatView.GetRowCellValue(rowHandle, this.grdByMeThermostats_Col_IDEnvironment), false, out lstThStatBox))
                        {
                            foreach (global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox tsb in lstThStatBox)
                            {
                                if (tsb.IDDevice == idDevice)
                                {
                                    // Stored as an int with the same plus-1 code as Command1, for
                                    // example 3 for Economy.
                                    tsb.OnCommand = selectedValue + 1;
                                    tsb.SaveChanges(Globals.CurrentUserLogged.Username);
                                }
                            }
                        }
                    }
                    // Cleared here and in the catch so a failure does not block the other combos
                    // sharing _updatingCombo.
                    _updatingCombo = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
                _updatingCombo = false;
            }
            // The editor is closed after every change, so each pick is committed and the next
            // click starts a fresh ShowingEditor cycle.
            this.grdByMeThermostatView.CloseEditor();
        }

        /// <summary>
        /// Gestisce il cambio edit value per il combo comando off
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdByMeThermostats_cmbOffCommand_EditValueChanged(object sender, EventArgs e)
        {
            int idDevice;
            try
            {
                if (_updatingCombo == false)
                {
                    // Set before the loop, so this marks a change even when no rows are selected.
                    SomethingIsChanged = true;
                    _updatingCombo = true;
                    int[] selectedRows = WCSGridManager.GetSelectedRows(this.grdByMeThermostatView);
                    // Index 0 to 2 of Standby, Economy and Off/Protection.
                    int selectedValue = ((ComboBoxEdit)sender).SelectedIndex;
                    // Loop for index on all selected rows
                    foreach (int rowHandle in selectedRows)
                    {
                        idDevice = (int)grdByMeThermostatView.GetRowCellValue(rowHandle, this.grdByMeThermostats_Col_IDDevice);
                        // Update the command two
                        BIGDeviceDB byMeDevice = null;
                        if (Globals.BigQuery.GetDeviceByID(idDevice, out byMeDevice))
                        {
                            // Index plus 2, stored as text: Off/Protection at index 2 saves "4",
                            // Standby at index 0 saves "2".
                            byMeDevice.Command2 = Convert.ToString(selectedValue + 2);
                            byMeDevice.SaveChanges(Globals.CurrentUserLogged.Username);
                            this.grdByMeThermostatView.SetRowCellValue(rowHandle, this.grdByMeThermostats_Col_CommandOff, ((ComboBoxEdit)sender).EditValue);
                        }
                        // Update the simplified widget associated thermostats
                        List<global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox> lstThStatBox = null;
                        // Same environment lookup as the on handler. Matching boxes get the plus-2
                        // code in OffCommand.
                        if (Globals.BigQuery.WCSGetThermostatStateBoxesByIDEnvironment((int)this.grdByMeThermostatView.GetRowCellValue(rowHandle, this.grdByMeThermostats_Col_IDEnvironment), false, out lstThStatBox))
                        {
                            foreach (global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox tsb in lstThStatBox)
                            {
                                if (tsb.IDDevice == idDevice)
                                {
                                    // Stored as an int with the same code written to Command2.
                                    tsb.OffCommand = selectedValue + 2;
                                    tsb.SaveChanges(Globals.CurrentUserLogged.Username);
                                }
                            }
                        }
                    }
                    _updatingCombo = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
                _updatingCombo = false;
            }
            // Closes the combo editor even after a logged failure.
            this.grdByMeThermostatView.CloseEditor();
        }

        /// <summary>
        /// Gestisce l'evento cambio valori per le descrizioni termostati
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdByMeThermostatsView_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            try
            {
                if (_updatingDescription == false)
                {
                    // Set before the column test, so any cell change in this view marks a change,
                    // not only description edits.
                    SomethingIsChanged = true;
                    _updatingDescription = true;
                    // Only description edits are propagated. Changes in other columns arrive
                    // through their own editors' handlers or pickers.
                    if (this.grdByMeThermostatView.FocusedColumn == this.grdByMeThermostats_Col_DeviceDescription)
                    {
                        foreach (int rowHandle in WCSGridManager.GetSelectedRows(this.grdByMeThermostatView))
                        {
                            int idDevice = (int)grdByMeThermostatView.GetRowCellValue(rowHandle, this.grdByMeThermostats_Col_IDDevice);
                            BIGDeviceDB byMeDevice = null;
                            if (Globals.BigQuery.GetDeviceByID(idDevice, out byMeDevice))
                            {
                                // e.Value.ToString() throws on a null value, which lands in the
                                // catch and is logged. EditByMeDeviceDescription receives the
                                // device record and the typed text.
                                WCSDeviceManager.EditByMeDeviceDescription(byMeDevice, e.Value.ToString());
                                // Other selected rows get byMeDevice.Description as it stands
                                // after the edit call. The focused row keeps the text its editor
                                // commits.
                                if (rowHandle != this.grdByMeThermostatView.FocusedRowHandle)
                                    this.grdByMeThermostatView.SetRowCellValue(rowHandle, this.grdByMeThermostats_Col_DeviceDescription, byMeDevice.Description);
                                SomethingIsChanged = true;
                            }
                        }
                    }
                    // Released here and in the catch so one failed row does not lock description
                    // editing.
                    _updatingDescription = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
                _updatingDescription = false;
            }
        }
        #endregion

        #region DIMMER
        /// <summary>
        /// Caricamento griglia globale dimmer
        /// </summary>
        private void LoadgrdByMeDimmers(string searchDescription = "")
        {
            try
            {
                this._byMeDimmer.Clear();
                // Same rule as for thermostats: empty or null text loads all dimmers, otherwise a
                // %text% LIKE filter on the description with single quotes doubled.
                if (searchDescription == "" || searchDescription == null)
                    Globals.BigQuery.GetDevicesByMeInfo(Globals.IDMelvetoByMeDimmer, out this._byMeDimmer, DeviceFamily.Dimmer);
                else
                    Globals.BigQuery.GetDevicesByMeInfoByWhereClause(Globals.IDMelvetoByMeDimmer, "d.DESCRIPTION LIKE '%" + searchDescription.Replace("'", "''") + "%'", out this._byMeDimmer, DeviceFamily.Dimmer);
                // Sorted by the element type's own ordering before binding; the new list replaces
                // the placeholder table bound by LoadSettingsgrdByMeDimmers.
                this._byMeDimmer.Sort();
                grdByMeDimmersControl.DataSource = this._byMeDimmer;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
            }
        }
        /// <summary>
        /// Builds the dimmer view in the same pattern as the thermostats: hidden Id and
        /// IdEnvironment, editable description and room, then four address columns whose property
        /// ids follow their order.
        /// </summary>
        private void LoadSettingsgrdByMeDimmers()
        {
            try
            {
                // columns
                this.grdByMeDimmers_Col_IDDevice.Caption = "ID";
                // Hidden key column; device ids for description edits, room moves, address
                // assignment and deletion are read from it.
                this.grdByMeDimmers_Col_IDDevice.FieldName = "Id";
                this.grdByMeDimmers_Col_IDDevice.Name = "grdByMeDimmers_Col_IDDevice";
                this.grdByMeDimmers_Col_IDDevice.Visible = false;
                this.grdByMeDimmers_Col_IDDevice.Width = 0;
                this.grdByMeDimmers_Col_IDDevice.VisibleIndex = 0;
                // 
                // grdByMeDimmers_Col_IDEnvironment
                // 
                this.grdByMeDimmers_Col_IDEnvironment.Caption = "IDEnvironment";
                this.grdByMeDimmers_Col_IDEnvironment.FieldName = "IdEnvironment";
                this.grdByMeDimmers_Col_IDEnvironment.Name = "grdByMeDimmers_Col_IDEnvironment";
                this.grdByMeDimmers_Col_IDEnvironment.Visible = false;
                this.grdByMeDimmers_Col_IDEnvironment.Width = 0;
                this.grdByMeDimmers_Col_IDEnvironment.VisibleIndex = 1;
                // 
                // grdByMeDimmers_Col_DeviceDescription
                // 
                this.grdByMeDimmers_Col_DeviceDescription.Caption = MultiLang.ml.ml_string(559, "Descrizione");
                this.grdByMeDimmers_Col_DeviceDescription.FieldName = "DeviceDescription";
                this.grdByMeDimmers_Col_DeviceDescription.Name = "grdByMeDimmers_Col_DeviceDescription";
                this.grdByMeDimmers_Col_DeviceDescription.Visible = true;
                this.grdByMeDimmers_Col_DeviceDescription.VisibleIndex = 2;
                this.grdByMeDimmers_Col_DeviceDescription.Width = 20;
                this.grdByMeDimmers_Col_DeviceDescription.OptionsColumn.AllowEdit = true;
                // 
                // grdByMeDimmers_Col_RoomNumber
                // 
                this.grdByMeDimmers_Col_RoomNumber.Caption = MultiLang.ml.ml_string(10433, "Numero Ambiente");
                this.grdByMeDimmers_Col_RoomNumber.FieldName = "NRoom";
                this.grdByMeDimmers_Col_RoomNumber.Name = "grdByMeDimmers_Col_RoomNumber";
                this.grdByMeDimmers_Col_RoomNumber.Visible = true;
                this.grdByMeDimmers_Col_RoomNumber.VisibleIndex = 3;
                this.grdByMeDimmers_Col_RoomNumber.Width = 20;
                this.grdByMeDimmers_Col_RoomNumber.OptionsColumn.AllowEdit = true;
                // 
                // grdByMeDimmers_Col_OnOff
                // 
                this.grdByMeDimmers_Col_OnOff.Caption = MultiLang.ml.ml_string(10427, "Comando On/Off");
                // Bound to OnOffSwitch. It is an address column, so ShowingEditor opens the
                // address picker, and GetDimmerPropertyByColumn maps it to property id 1. Dimmer
                // ids are VisibleIndex minus 3, so ValueState at index 7 is 4.
                this.grdByMeDimmers_Col_OnOff.FieldName = "OnOffSwitch";
                this.grdByMeDimmers_Col_OnOff.Name = "grdByMeDimmers_Col_OnOff";
                this.grdByMeDimmers_Col_OnOff.Visible = true;
                this.grdByMeDimmers_Col_OnOff.VisibleIndex = 4;
                this.grdByMeDimmers_Col_OnOff.Width = 20;
                this.grdByMeDimmers_Col_OnOff.OptionsColumn.AllowEdit = true;
                this.grdByMeDimmers_Col_OnOff.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // grdByMeDimmers_Col_OnOffState
                // 
                this.grdByMeDimmers_Col_OnOffState.Caption = MultiLang.ml.ml_string(10428, "Info On/Off");
                this.grdByMeDimmers_Col_OnOffState.FieldName = "OnOffState";
                this.grdByMeDimmers_Col_OnOffState.Name = "grdByMeDimmers_Col_OnOffState";
                this.grdByMeDimmers_Col_OnOffState.Visible = true;
                this.grdByMeDimmers_Col_OnOffState.VisibleIndex = 5;
                this.grdByMeDimmers_Col_OnOffState.Width = 20;
                this.grdByMeDimmers_Col_OnOffState.OptionsColumn.AllowEdit = true;
                this.grdByMeDimmers_Col_OnOffState.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // grdByMeDimmers_Col_Value
                // 
                this.grdByMeDimmers_Col_Value.Caption = MultiLang.ml.ml_string(10430, "Imposta Valore Percentuale");
                this.grdByMeDimmers_Col_Value.FieldName = "AbsoluteValue";
                this.grdByMeDimmers_Col_Value.Name = "grdByMeDimmers_Col_Value";
                this.grdByMeDimmers_Col_Value.Visible = true;
                this.grdByMeDimmers_Col_Value.VisibleIndex = 6;
                this.grdByMeDimmers_Col_Value.Width = 20;
                this.grdByMeDimmers_Col_Value.OptionsColumn.AllowEdit = true;
                this.grdByMeDimmers_Col_Value.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // grdByMeDimmers_Col_ValueState
                // 
                this.grdByMeDimmers_Col_ValueState.Caption = MultiLang.ml.ml_string(10429, "Info Valore Percentuale");
                this.grdByMeDimmers_Col_ValueState.FieldName = "AbsoluteValueState";
                this.grdByMeDimmers_Col_ValueState.Name = "grdByMeDimmers_Col_ValueState";
                this.grdByMeDimmers_Col_ValueState.Visible = true;
                this.grdByMeDimmers_Col_ValueState.VisibleIndex = 7;
                this.grdByMeDimmers_Col_ValueState.Width = 20;
                this.grdByMeDimmers_Col_ValueState.OptionsColumn.AllowEdit = true;
                this.grdByMeDimmers_Col_ValueState.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // grdByMeDimmersView - Add columns
                // 
                this.grdByMeDimmersView.Columns.Add(this.grdByMeDimmers_Col_IDDevice);
                this.grdByMeDimmersView.Columns.Add(this.grdByMeDimmers_Col_IDEnvironment);
                this.grdByMeDimmersView.Columns.Add(this.grdByMeDimmers_Col_DeviceDescription);
                this.grdByMeDimmersView.Columns.Add(this.grdByMeDimmers_Col_RoomNumber);
                this.grdByMeDimmersView.Columns.Add(this.grdByMeDimmers_Col_OnOff);
                this.grdByMeDimmersView.Columns.Add(this.grdByMeDimmers_Col_OnOffState);
                this.grdByMeDimmersView.Columns.Add(this.grdByMeDimmers_Col_Value);
                this.grdByMeDimmersView.Columns.Add(this.grdByMeDimmers_Col_ValueState);

                // Hide the key columns
                this.grdByMeDimmers_Col_IDDevice.Visible = false;
                this.grdByMeDimmers_Col_IDEnvironment.Visible = false;

                // Handle sorted data by Room Number
                this.grdByMeDimmersView.CustomColumnSort += new DevExpress.XtraGrid.Views.Base.CustomColumnSortEventHandler(this.grdByMeDevicesView_CustomColumnSort);

                // 
                // dtsDimmers - Add tables and columns
                // 
                if (!this.mDataSetDimmers.Tables.Contains(Globals.NameDataSetByMeDimmer))
                {
                    // Created only when missing. Its string columns form a placeholder binding
                    // until LoadgrdByMeDimmers assigns the device list.
                    this.mDataSetDimmers.Tables.Add(Globals.NameDataSetByMeDimmer);

                    this.mDataSetDimmers.Tables[Globals.NameDataSetByMeDimmer].Columns.Add("DeviceDescription");
                    this.mDataSetDimmers.Tables[Globals.NameDataSetByMeDimmer].Columns.Add("NRoom");
                    this.mDataSetDimmers.Tables[Globals.NameDataSetByMeDimmer].Columns.Add("OnOff");
                    this.mDataSetDimmers.Tables[Globals.NameDataSetByMeDimmer].Columns.Add("OnOffState");
                    this.mDataSetDimmers.Tables[Globals.NameDataSetByMeDimmer].Columns.Add("Value");
                    this.mDataSetDimmers.Tables[Globals.NameDataSetByMeDimmer].Columns.Add("ValueState");
                }
                // Associazione proprietà con il DataSet
                this.grdByMeDimmersControl.DataSource = this.mDataSetDimmers.Tables[Globals.NameDataSetByMeDimmer];
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
            }
        }
        /// <summary>
        /// Gestisce l'evento cambio valori per le descrizioni dimmer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdByMeDimmersView_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            try
            {
                // Set before the guard and the column test, so every cell change in the dimmer
                // view counts as a change.
                SomethingIsChanged = true;
                if (_updatingDescription == false)
                {
                    _updatingDescription = true;
                    // Only description edits are copied to the other selected rows and saved.
                    if (this.grdByMeDimmersView.FocusedColumn == this.grdByMeDimmers_Col_DeviceDescription)
                    {
                        foreach (int rowHandle in WCSGridManager.GetSelectedRows(this.grdByMeDimmersView))
                        {
                            int idDevice = (int)grdByMeDimmersView.GetRowCellValue(rowHandle, this.grdByMeDimmers_Col_IDDevice);
                            BIGDeviceDB byMeDevice = null;
                            if (Globals.BigQuery.GetDeviceByID(idDevice, out byMeDevice))
                            {
                                // Saves the new description for each selected dimmer. A null
                                // e.Value throws here and is logged.
                                WCSDeviceManager.EditByMeDeviceDescription(byMeDevice, e.Value.ToString());
                                // Other selected rows take the saved description; the focused row
                                // is left to its editor.
                                if (rowHandle != this.grdByMeDimmersView.FocusedRowHandle)
                                    this.grdByMeDimmersView.SetRowCellValue(rowHandle, this.grdByMeDimmers_Col_DeviceDescription, byMeDevice.Description);
                            }
                        }
                    }
                    _updatingDescription = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
                _updatingDescription = false;
            }
        }
        #endregion

        #region TAPPARELLE
        /// <summary>
        /// Caricamento griglia globale attuatori persiana
        /// </summary>
        private void LoadgrdByMeBlindShutterActuators(string searchDescription = "")
        {
            try
            {
                this._byMeBlindShutterActuator.Clear();
                // Same filter rule as the other two loaders; the LIKE pattern is applied to the
                // description.
                if (searchDescription == "" || searchDescription == null)
                    Globals.BigQuery.GetDevicesByMeInfo(Globals.IDMelvetoByMeBlindShutterActuator, out this._byMeBlindShutterActuator, DeviceFamily.BlindShutterActuator);
                else
                    Globals.BigQuery.GetDevicesByMeInfoByWhereClause(Globals.IDMelvetoByMeBlindShutterActuator, "d.DESCRIPTION LIKE '%" + searchDescription.Replace("'", "''") + "%'", out this._byMeBlindShutterActuator, DeviceFamily.BlindShutterActuator);
                // Sorted before binding; the list replaces the placeholder table bound in
                // LoadSettingsgrdByMeBlindShutterActuators.
                this._byMeBlindShutterActuator.Sort();
                grdByMeBlindShutterActuatorsControl.DataSource = this._byMeBlindShutterActuator;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
            }
        }
        /// <summary>
        /// Builds the blind/shutter view: hidden keys, description and room, six address columns
        /// with property ids 1 to 6 in visible order, and an in-place use-slat checkbox.
        /// </summary>
        private void LoadSettingsgrdByMeBlindShutterActuators()
        {
            try
            {
                // columns
                this.grdByMeBlindShutterActuators_Col_IDDevice.Caption = "ID";
                this.grdByMeBlindShutterActuators_Col_IDDevice.FieldName = "Id";
                this.grdByMeBlindShutterActuators_Col_IDDevice.Name = "grdByMeBlindShutterActuators_Col_IDDevice";
                this.grdByMeBlindShutterActuators_Col_IDDevice.Visible = false;
                this.grdByMeBlindShutterActuators_Col_IDDevice.Width = 0;
                this.grdByMeBlindShutterActuators_Col_IDDevice.VisibleIndex = 0;
                // 
                // grdByMeBlindShutterActuators_Col_IDEnvironment
                // 
                this.grdByMeBlindShutterActuators_Col_IDEnvironment.Caption = "IDEnvironment";
                this.grdByMeBlindShutterActuators_Col_IDEnvironment.FieldName = "IdEnvironment";
                this.grdByMeBlindShutterActuators_Col_IDEnvironment.Name = "grdByMeBlindShutterActuators_Col_IDEnvironment";
                this.grdByMeBlindShutterActuators_Col_IDEnvironment.Visible = false;
                this.grdByMeBlindShutterActuators_Col_IDEnvironment.Width = 0;
                this.grdByMeBlindShutterActuators_Col_IDEnvironment.VisibleIndex = 1;
                // 
                // grdByMeBlindShutterActuators_Col_DeviceDescription
                // 
                this.grdByMeBlindShutterActuators_Col_DeviceDescription.Caption = MultiLang.ml.ml_string(559, "Descrizione");
                this.grdByMeBlindShutterActuators_Col_DeviceDescription.FieldName = "DeviceDescription";
                this.grdByMeBlindShutterActuators_Col_DeviceDescription.Name = "grdByMeBlindShutterActuators_Col_DeviceDescription";
                this.grdByMeBlindShutterActuators_Col_DeviceDescription.Visible = true;
                this.grdByMeBlindShutterActuators_Col_DeviceDescription.VisibleIndex = 2;
                this.grdByMeBlindShutterActuators_Col_DeviceDescription.Width = 20;
                this.grdByMeBlindShutterActuators_Col_DeviceDescription.OptionsColumn.AllowEdit = true;
                // 
                // grdByMeBlindShutterActuators_Col_RoomNumber
                // 
                this.grdByMeBlindShutterActuators_Col_RoomNumber.Caption = MultiLang.ml.ml_string(10433, "Numero Ambiente");
                this.grdByMeBlindShutterActuators_Col_RoomNumber.FieldName = "NRoom";
                this.grdByMeBlindShutterActuators_Col_RoomNumber.Name = "grdByMeBlindShutterActuators_Col_RoomNumber";
                this.grdByMeBlindShutterActuators_Col_RoomNumber.Visible = true;
                this.grdByMeBlindShutterActuators_Col_RoomNumber.VisibleIndex = 3;
                this.grdByMeBlindShutterActuators_Col_RoomNumber.Width = 20;
                this.grdByMeBlindShutterActuators_Col_RoomNumber.OptionsColumn.AllowEdit = true;
                // 
                // grdByMeBlindShutterActuators_Col_StopStepUpDown
                // 
                this.grdByMeBlindShutterActuators_Col_StopStepUpDown.Caption = MultiLang.ml.ml_string(10431, "Comando Stop");
                // Bound to SlatAdjustStop and mapped to property id 1. Like the other address
                // columns here, property id equals VisibleIndex minus 3.
                this.grdByMeBlindShutterActuators_Col_StopStepUpDown.FieldName = "SlatAdjustStop";
                this.grdByMeBlindShutterActuators_Col_StopStepUpDown.Name = "grdByMeBlindShutterActuators_Col_StopStepUpDown";
                this.grdByMeBlindShutterActuators_Col_StopStepUpDown.Visible = true;
                this.grdByMeBlindShutterActuators_Col_StopStepUpDown.VisibleIndex = 4;
                this.grdByMeBlindShutterActuators_Col_StopStepUpDown.Width = 20;
                this.grdByMeBlindShutterActuators_Col_StopStepUpDown.OptionsColumn.AllowEdit = true;
                this.grdByMeBlindShutterActuators_Col_StopStepUpDown.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // grdByMeBlindShutterActuators_Col_MoveUpDown
                // 
                this.grdByMeBlindShutterActuators_Col_MoveUpDown.Caption = MultiLang.ml.ml_string(10434, "Comando Su/Giù");
                this.grdByMeBlindShutterActuators_Col_MoveUpDown.FieldName = "MoveUpDown";
                this.grdByMeBlindShutterActuators_Col_MoveUpDown.Name = "grdByMeBlindShutterActuators_Col_MoveUpDown";
                this.grdByMeBlindShutterActuators_Col_MoveUpDown.Visible = true;
                this.grdByMeBlindShutterActuators_Col_MoveUpDown.VisibleIndex = 5;
                this.grdByMeBlindShutterActuators_Col_MoveUpDown.Width = 20;
                this.grdByMeBlindShutterActuators_Col_MoveUpDown.OptionsColumn.AllowEdit = true;
                this.grdByMeBlindShutterActuators_Col_MoveUpDown.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // grdByMeBlindShutterActuators_Col_AbsPosBlindsPercentage
                // 
                this.grdByMeBlindShutterActuators_Col_AbsPosBlindsPercentage.Caption = MultiLang.ml.ml_string(10435, "Imposta Posizione Percentuale");
                // Bound to MoveToPositionHeight and mapped to property id 3.
                this.grdByMeBlindShutterActuators_Col_AbsPosBlindsPercentage.FieldName = "MoveToPositionHeight";
                this.grdByMeBlindShutterActuators_Col_AbsPosBlindsPercentage.Name = "grdByMeBlindShutterActuators_Col_AbsPosBlindsPercentage";
                this.grdByMeBlindShutterActuators_Col_AbsPosBlindsPercentage.Visible = true;
                this.grdByMeBlindShutterActuators_Col_AbsPosBlindsPercentage.VisibleIndex = 6;
                this.grdByMeBlindShutterActuators_Col_AbsPosBlindsPercentage.Width = 20;
                this.grdByMeBlindShutterActuators_Col_AbsPosBlindsPercentage.OptionsColumn.AllowEdit = true;
                this.grdByMeBlindShutterActuators_Col_AbsPosBlindsPercentage.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // grdByMeBlindShutterActuators_Col_AbsPosBlindsPercentageState
                // 
                this.grdByMeBlindShutterActuators_Col_AbsPosBlindsPercentageState.Caption = MultiLang.ml.ml_string(10436, "Info Posizione Percentuale");
                this.grdByMeBlindShutterActuators_Col_AbsPosBlindsPercentageState.FieldName = "StatusHeight";
                this.grdByMeBlindShutterActuators_Col_AbsPosBlindsPercentageState.Name = "grdByMeBlindShutterActuators_Col_AbsPosBlindsPercentageState";
                this.grdByMeBlindShutterActuators_Col_AbsPosBlindsPercentageState.Visible = true;
                this.grdByMeBlindShutterActuators_Col_AbsPosBlindsPercentageState.VisibleIndex = 7;
                this.grdByMeBlindShutterActuators_Col_AbsPosBlindsPercentageState.Width = 20;
                this.grdByMeBlindShutterActuators_Col_AbsPosBlindsPercentageState.OptionsColumn.AllowEdit = true;
                this.grdByMeBlindShutterActuators_Col_AbsPosBlindsPercentageState.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // grdByMeBlindShutterActuators_Col_AbsPosSlatPercentage
                // 
                this.grdByMeBlindShutterActuators_Col_AbsPosSlatPercentage.Caption = MultiLang.ml.ml_string(10437, "Imposta Lamelle Percentuale");
                this.grdByMeBlindShutterActuators_Col_AbsPosSlatPercentage.FieldName = "MoveSlats";
                this.grdByMeBlindShutterActuators_Col_AbsPosSlatPercentage.Name = "grdByMeBlindShutterActuators_Col_AbsPosSlatPercentage";
                this.grdByMeBlindShutterActuators_Col_AbsPosSlatPercentage.Visible = true;
                this.grdByMeBlindShutterActuators_Col_AbsPosSlatPercentage.VisibleIndex = 8;
                this.grdByMeBlindShutterActuators_Col_AbsPosSlatPercentage.Width = 20;
                this.grdByMeBlindShutterActuators_Col_AbsPosSlatPercentage.OptionsColumn.AllowEdit = true;
                this.grdByMeBlindShutterActuators_Col_AbsPosSlatPercentage.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // grdByMeBlindShutterActuators_Col_AbsPosSlatPercentageState
                // 
                this.grdByMeBlindShutterActuators_Col_AbsPosSlatPercentageState.Caption = MultiLang.ml.ml_string(10438, "Info Lamelle Percentuale");
                this.grdByMeBlindShutterActuators_Col_AbsPosSlatPercentageState.FieldName = "StatusSlat";
                this.grdByMeBlindShutterActuators_Col_AbsPosSlatPercentageState.Name = "grdByMeBlindShutterActuators_Col_AbsPosSlatPercentageState";
                this.grdByMeBlindShutterActuators_Col_AbsPosSlatPercentageState.Visible = true;
                this.grdByMeBlindShutterActuators_Col_AbsPosSlatPercentageState.VisibleIndex = 9;
                this.grdByMeBlindShutterActuators_Col_AbsPosSlatPercentageState.Width = 20;
                this.grdByMeBlindShutterActuators_Col_AbsPosSlatPercentageState.OptionsColumn.AllowEdit = true;
                this.grdByMeBlindShutterActuators_Col_AbsPosSlatPercentageState.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // grdByMeBlindShutterActuators_Col_UseSlats
                // 
                this.grdByMeBlindShutterActuators_Col_UseSlats.Caption = MultiLang.ml.ml_string(10448, "Abilita regolaz. lamelle");
                // Bound to UseSlat. It is the only column besides the description that
                // ShowingEditor leaves editable in this view.
                this.grdByMeBlindShutterActuators_Col_UseSlats.FieldName = "UseSlat";
                this.grdByMeBlindShutterActuators_Col_UseSlats.Name = "grdByMeBlindShutterActuators_Col_UseSlats";
                this.grdByMeBlindShutterActuators_Col_UseSlats.Visible = true;
                this.grdByMeBlindShutterActuators_Col_UseSlats.VisibleIndex = 10;
                this.grdByMeBlindShutterActuators_Col_UseSlats.Width = 20;
                this.grdByMeBlindShutterActuators_Col_UseSlats.OptionsColumn.AllowEdit = true;

                // 
                // grdByMeBlindShutterActuatorsView - Add columns
                // 
                this.grdByMeBlindShutterActuatorsView.Columns.Add(this.grdByMeBlindShutterActuators_Col_IDDevice);
                this.grdByMeBlindShutterActuatorsView.Columns.Add(this.grdByMeBlindShutterActuators_Col_IDEnvironment);
                this.grdByMeBlindShutterActuatorsView.Columns.Add(this.grdByMeBlindShutterActuators_Col_DeviceDescription);
                this.grdByMeBlindShutterActuatorsView.Columns.Add(this.grdByMeBlindShutterActuators_Col_RoomNumber);
                this.grdByMeBlindShutterActuatorsView.Columns.Add(this.grdByMeBlindShutterActuators_Col_StopStepUpDown);
                this.grdByMeBlindShutterActuatorsView.Columns.Add(this.grdByMeBlindShutterActuators_Col_MoveUpDown);
                this.grdByMeBlindShutterActuatorsView.Columns.Add(this.grdByMeBlindShutterActuators_Col_AbsPosBlindsPercentage);
                this.grdByMeBlindShutterActuatorsView.Columns.Add(this.grdByMeBlindShutterActuators_Col_AbsPosBlindsPercentageState);
                this.grdByMeBlindShutterActuatorsView.Columns.Add(this.grdByMeBlindShutterActuators_Col_AbsPosSlatPercentage);
                this.grdByMeBlindShutterActuatorsView.Columns.Add(this.grdByMeBlindShutterActuators_Col_AbsPosSlatPercentageState);
                this.grdByMeBlindShutterActuatorsView.Columns.Add(this.grdByMeBlindShutterActuators_Col_UseSlats);

                // Hide the key columns
                this.grdByMeBlindShutterActuators_Col_IDDevice.Visible = false;
                this.grdByMeBlindShutterActuators_Col_IDEnvironment.Visible = false;

                // Handle sorted data by Room Number
                this.grdByMeBlindShutterActuatorsView.CustomColumnSort += new DevExpress.XtraGrid.Views.Base.CustomColumnSortEventHandler(this.grdByMeDevicesView_CustomColumnSort);

                // 
                // dtsBlindShutterActuators - Add tables and columns
                // 
                if (!this.mDataSetBlindShutterActuators.Tables.Contains(Globals.NameDataSetByMeBlindShutterActuator))
                {
                    // Created once; the string columns only serve as the initial binding.
                    this.mDataSetBlindShutterActuators.Tables.Add(Globals.NameDataSetByMeBlindShutterActuator);
                    this.mDataSetBlindShutterActuators.Tables[Globals.NameDataSetByMeBlindShutterActuator].Columns.Add("DeviceDescription");
                    this.mDataSetBlindShutterActuators.Tables[Globals.NameDataSetByMeBlindShutterActuator].Columns.Add("NRoom");
                    this.mDataSetBlindShutterActuators.Tables[Globals.NameDataSetByMeBlindShutterActuator].Columns.Add("StopStepUpDown");
                    this.mDataSetBlindShutterActuators.Tables[Globals.NameDataSetByMeBlindShutterActuator].Columns.Add("MoveUpDown");
                    this.mDataSetBlindShutterActuators.Tables[Globals.NameDataSetByMeBlindShutterActuator].Columns.Add("AbsPosBlindsPercentage");
                    this.mDataSetBlindShutterActuators.Tables[Globals.NameDataSetByMeBlindShutterActuator].Columns.Add("AbsPosBlindsPercentageState");
                    this.mDataSetBlindShutterActuators.Tables[Globals.NameDataSetByMeBlindShutterActuator].Columns.Add("AbsPosSlatPercentage");
                    this.mDataSetBlindShutterActuators.Tables[Globals.NameDataSetByMeBlindShutterActuator].Columns.Add("AbsPosSlatPercentageState");
                    this.mDataSetBlindShutterActuators.Tables[Globals.NameDataSetByMeBlindShutterActuator].Columns.Add("UseSlat");
                }
                // 
                // Repository Items UseSlat
                // 
                this.ckUseSlat.AutoHeight = false;
                this.ckUseSlat.Name = "ckUseSlat";
                // Fires before the cell commits, so e.NewValue is the new checked state.
                this.ckUseSlat.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.grdByMeBlindShutterActuatorsView_CkUseSlat_EditValueChanging);
                this.grdByMeBlindShutterActuators_Col_UseSlats.ColumnEdit = this.ckUseSlat;

                // Associazione proprietà con il DataSet
                grdByMeBlindShutterActuatorsControl.DataSource = this.mDataSetBlindShutterActuators.Tables[Globals.NameDataSetByMeBlindShutterActuator];
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
            }

        }
        /// <summary>
        /// Gestisce il cambio edit value per il checkbox UseSlats
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdByMeBlindShutterActuatorsView_CkUseSlat_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            try
            {
                // Set before the guard, so even a click ignored by the guard marks a change.
                SomethingIsChanged = true;
                if (_updatingCheckBox == false)
                {
                    _updatingCheckBox = true;
                    // The changing event is acted on only while the use-slat column is focused.
                    if (this.grdByMeBlindShutterActuatorsView.FocusedColumn == this.grdByMeBlindShutterActuators_Col_UseSlats)
                    {
                        foreach (int rowHandle in WCSGridManager.GetSelectedRows(this.grdByMeBlindShutterActuatorsView))
                        {
                            int idDevice = (int)grdByMeBlindShutterActuatorsView.GetRowCellValue(rowHandle, this.grdByMeBlindShutterActuators_Col_IDDevice);
                            BIGDeviceDB byMeDevice = null;
                            if (Globals.BigQuery.GetDeviceByID(idDevice, out byMeDevice))
                            {
                                // Convert.ToBoolean turns the editor value into a bool; a null
                                // converts to false.
                                byMeDevice.UseSlat = Convert.ToBoolean(e.NewValue);
                                byMeDevice.SaveChanges(Globals.CurrentUserLogged.Username);
                                // The focused row is left to the editor; other selected rows
                                // receive the device's saved UseSlat value.
                                if (rowHandle != this.grdByMeBlindShutterActuatorsView.FocusedRowHandle)
                                    this.grdByMeBlindShutterActuatorsView.SetRowCellValue(rowHandle, this.grdByMeBlindShutterActuators_Col_UseSlats, byMeDevice.UseSlat);
                            }
                        }
                    }
                    _updatingCheckBox = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
                _updatingCheckBox = false;
            }
        }
        /// <summary>
        /// Gestisce l'evento cambio valori per le descrizioni tapparelle
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdByMeBlindShutterActuatorsView_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            try
            {
                // Set before the guard, matching the dimmer handler.
                SomethingIsChanged = true;
                if (_updatingDescription == false)
                {
                    _updatingDescription = true;
                    // Only description changes are propagated across the selection.
                    if (this.grdByMeBlindShutterActuatorsView.FocusedColumn == this.grdByMeBlindShutterActuators_Col_DeviceDescription)
                    {
                        foreach (int rowHandle in WCSGridManager.GetSelectedRows(this.grdByMeBlindShutterActuatorsView))
                        {
                            int idDevice = (int)grdByMeBlindShutterActuatorsView.GetRowCellValue(rowHandle, this.grdByMeBlindShutterActuators_Col_IDDevice);
                            BIGDeviceDB byMeDevice = null;
                            if (Globals.BigQuery.GetDeviceByID(idDevice, out byMeDevice))
                            {
                                // Saves the same text to each selected actuator, then mirrors the
                                // stored description into the non-focused rows.
                                WCSDeviceManager.EditByMeDeviceDescription(byMeDevice, e.Value.ToString());
                                if (rowHandle != this.grdByMeBlindShutterActuatorsView.FocusedRowHandle)
                                    this.grdByMeBlindShutterActuatorsView.SetRowCellValue(rowHandle, this.grdByMeBlindShutterActuators_Col_DeviceDescription, byMeDevice.Description);
                            }
                        }
                    }
                    _updatingDescription = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
                _updatingDescription = false;
            }
        }
        #endregion

        #region GESTIONE GRIGLIE
        /// <summary>
        /// All three views share this handler, which dispatches on the sender. Any other sender, or
        /// one that is not a GridView, matches no branch and is ignored.
        /// </summary>
        private void grdByMeView_MouseDown(object sender, MouseEventArgs e)
        {
            // The as-cast yields null for non-GridView senders, which then matches none of the
            // branches.
            GridView CurrentView = sender as GridView;
            try
            {
                if (CurrentView == this.grdByMeThermostatView)
                    WCSGridManager.MouseDownHandler(CurrentView, ref e, ref this._selectedRowsThermostatsGrid);
                else if (CurrentView == this.grdByMeDimmersView)
                    WCSGridManager.MouseDownHandler(CurrentView, ref e, ref this._selectedRowsDimmerGrid);
                else if (CurrentView == this.grdByMeBlindShutterActuatorsView)
                    WCSGridManager.MouseDownHandler(CurrentView, ref e, ref this._selectedRowsBlindShutterActuatorGrid);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
            }
        }
        /// <summary>
        /// Decides per column whether the in-place editor opens. Picker columns run their dialog
        /// and then cancel the editor, so their cells change only through SetRowCellValue. Example:
        /// clicking a Mode cell with three rows selected opens the address picker once and assigns
        /// addresses to all three.
        /// </summary>
        private void grdByMeView_ShowingEditor(object sender, CancelEventArgs e)
        {
            GridView CurrentView = sender as GridView;
            try
            {
                if (CurrentView == this.grdByMeThermostatView)
                {
                    // The shared helper runs first with this grid's selection buffer and
                    // CellIsDisabled as its callback. The column routing below runs regardless of
                    // what the helper set on e.Cancel.
                    WCSGridManager.ShowingEditorHandler(CurrentView, ref e,
                        ref this._selectedRowsThermostatsGrid,
                        new DisabledCellDelegate(this.CellIsDisabled));
                    // Description, neutral zone and fan coil open their own editors; every other
                    // thermostat column goes to a picker or a combo.
                    if (this.grdByMeThermostatView.FocusedColumn != this.grdByMeThermostats_Col_DeviceDescription
                        && this.grdByMeThermostatView.FocusedColumn != this.grdByMeThermostats_Col_NeutralZone
                         && this.grdByMeThermostatView.FocusedColumn != this.grdByMeThermostats_Col_FancoilHandling)
                    {
                        // The room column opens the environment picker, and the in-place editor is
                        // cancelled.
                        if (this.grdByMeThermostatView.FocusedColumn == this.grdByMeThermostats_Col_RoomNumber)
                        {
                            AssignDeviceToEnvironment(this.grdByMeThermostatView,
                                                    this.grdByMeThermostats_Col_RoomNumber,
                                                    this.grdByMeThermostats_Col_IDEnvironment,
                                                    this.grdByMeThermostats_Col_IDDevice);
                            e.Cancel = true;
                        }
                        else
                        {
                            // The on and off command combos open normally. All remaining columns
                            // are the thirteen address columns mapped in
                            // GetThermostatPropertyByColumn.
                            if (this.grdByMeThermostatView.FocusedColumn != this.grdByMeThermostats_Col_CommandOn && this.grdByMeThermostatView.FocusedColumn != this.grdByMeThermostats_Col_CommandOff)
                            {
                                AssignAddressToDevice(this.grdByMeThermostatView,
                                        this.grdByMeThermostats_Col_IDEnvironment,
                                        this.grdByMeThermostats_Col_IDDevice);
                                e.Cancel = true;
                            }
                        }
                    }
                }
                else if (CurrentView == this.grdByMeDimmersView)
                {
                    // For dimmers only the description edits in place; the room opens the
                    // environment picker and every other column opens the address picker.
                    WCSGridManager.ShowingEditorHandler(CurrentView, ref e,
                        ref this._selectedRowsDimmerGrid,
                        new DisabledCellDelegate(this.CellIsDisabled));
                    if (this.grdByMeDimmersView.FocusedColumn != this.grdByMeDimmers_Col_DeviceDescription)
                    {
                        if (this.grdByMeDimmersView.FocusedColumn == this.grdByMeDimmers_Col_RoomNumber)
                        {
                            AssignDeviceToEnvironment(this.grdByMeDimmersView,
                                                      this.grdByMeDimmers_Col_RoomNumber,
                                                      this.grdByMeDimmers_Col_IDEnvironment,
                                                      this.grdByMeDimmers_Col_IDDevice);
                            e.Cancel = true;
                        }
                        else
                        {
                            AssignAddressToDevice(this.grdByMeDimmersView, this.grdByMeDimmers_Col_IDEnvironment, this.grdByMeDimmers_Col_IDDevice);
                            e.Cancel = true;
                        }
                    }
                }
                else if (CurrentView == this.grdByMeBlindShutterActuatorsView)
                {
                    // For blind/shutter actuators, the description and the use-slat checkbox edit
                    // in place; room and address columns open their pickers.
                    WCSGridManager.ShowingEditorHandler(CurrentView, ref e,
                        ref this._selectedRowsBlindShutterActuatorGrid,
                        new DisabledCellDelegate(this.CellIsDisabled));
                    if (this.grdByMeBlindShutterActuatorsView.FocusedColumn != this.grdByMeBlindShutterActuators_Col_DeviceDescription
                        && this.grdByMeBlindShutterActuatorsView.FocusedColumn != this.grdByMeBlindShutterActuators_Col_UseSlats)
                    {
                        if (this.grdByMeBlindShutterActuatorsView.FocusedColumn == this.grdByMeBlindShutterActuators_Col_RoomNumber)
                        {
                            AssignDeviceToEnvironment(this.grdByMeBlindShutterActuatorsView,
                                                      this.grdByMeBlindShutterActuators_Col_RoomNumber,
                                                      this.grdByMeBlindShutterActuators_Col_IDEnvironment,
                                                      this.grdByMeBlindShutterActuators_Col_IDDevice);
                            e.Cancel = true;
                        }
                        else
                        {
                            AssignAddressToDevice(this.grdByMeBlindShutterActuatorsView, this.grdByMeBlindShutterActuators_Col_IDEnvironment, this.grdByMeBlindShutterActuators_Col_IDDevice);
                            e.Cancel = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
            }
        }

        /// <summary>
        /// Lets the shared helper act on the selection buffer of the grid whose editor just opened.
        /// Other senders are ignored.
        /// </summary>
        private void grdByMeView_ShownEditor(object sender, EventArgs e)
        {
            GridView CurrentView = sender as GridView;
            if (CurrentView == this.grdByMeThermostatView)
                WCSGridManager.ShownEditorHandler(CurrentView, ref this._selectedRowsThermostatsGrid);
            else if (CurrentView == this.grdByMeDimmersView)
                WCSGridManager.ShownEditorHandler(CurrentView, ref this._selectedRowsDimmerGrid);
            else if (CurrentView == this.grdByMeBlindShutterActuatorsView)
                WCSGridManager.ShownEditorHandler(CurrentView, ref this._selectedRowsBlindShutterActuatorGrid);
        }

        /// <summary>
        /// Styling is delegated to WCSGridManager.SetCellStyle, which receives CellIsDisabled and
        /// CellIsEmpty as callbacks for judging each cell.
        /// </summary>
        private void grdByMeDevicesView_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            GridView CurrentView = (GridView)sender;
            WCSGridManager.SetCellStyle(ref e, CurrentView, new DisabledCellDelegate(this.CellIsDisabled), new EmptyCellDelegate(this.CellIsEmpty));
        }
        /// <summary>
        /// Determina se una cella è abilitabile all'editing
        /// </summary>
        /// <param name="CurrentView"></param>
        /// <param name="RowHandle"></param>
        /// <param name="ColIndex"></param>
        /// <returns></returns>
        private bool CellIsDisabled(GridView CurrentView, int RowHandle, int ColIndex)
        {
            // Only the thermostat fan coil cell can be reported disabled; every other cell returns
            // false. Example: a blank FanSpeed (or FanSpeedState of only spaces, which trims to
            // empty) disables the fan coil cell of that row. A null or non-string value throws, is
            // logged, and the cell counts as enabled.
            bool Result = false;
            try
            {
                // Thermostats
                if (CurrentView == this.grdByMeThermostatView && ColIndex == this.grdByMeThermostats_Col_FancoilHandling.AbsoluteIndex)
                {
                    string FanSpeed = (string)grdByMeThermostatView.GetRowCellValue(RowHandle, this.grdByMeThermostats_Col_FanSpeed);
                    string FanSpeedState = (string)grdByMeThermostatView.GetRowCellValue(RowHandle, this.grdByMeThermostats_Col_FanSpeedState);
                    Result = (FanSpeed.Trim() == "" || FanSpeedState.Trim() == "");
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
            }
            return Result;
        }

        /// <summary>
        /// Determina se una cella contiene valori trascurabili
        /// </summary>
        /// <param name="CurrentView"></param>
        /// <param name="RowHandle"></param>
        /// <param name="ColIndex"></param>
        /// <returns></returns>
        private bool CellIsEmpty(GridView CurrentView, int RowHandle, int ColIndex)
        {
            // True when the cell value is null or converts to an empty string. Whitespace is not
            // trimmed, so " " counts as not empty. ColIndex indexes the view's Columns collection.
            bool Result = false;
            try
            {
                if (String.IsNullOrEmpty(CurrentView.GetRowCellValue(RowHandle, CurrentView.Columns[ColIndex])?.ToString()))
                {
                    Result = true;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
            }
            return Result;
        }

        /// <summary>
        /// Handles sorting only for the room-number columns tested in the condition. Other
        /// custom-sort columns keep e.Handled false and use the grid's default comparison.
        /// </summary>
        private void grdByMeDevicesView_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            try
            {
                GridView CurrentView = sender as GridView;
                if ((CurrentView == this.grdByMeThermostatView && e.Column == this.grdByMeThermostats_Col_RoomNumber) ||
                   (CurrentView == this.grdByMeDimmersView && e.Column == this.grdByMeThermostats_Col_RoomNumber) ||
                   (CurrentView == this.grdByMeBlindShutterActuatorsView && e.Column == this.grdByMeBlindShutterActuators_Col_RoomNumber))
                {
                    // ToString on a null value throws before e.Handled is set, so the exception is
                    // logged and the grid's default comparison applies to that pair.
                    string value1 = e.Value1.ToString();
                    string value2 = e.Value2.ToString();

                    // Handle the event 
                    e.Handled = true;
                    // The order comes from KNX.GroupAddressCompare on the two string forms rather
                    // than from a plain text comparison.
                    e.Result = KNX.GroupAddressCompare(value1, value2);
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
            }
        }
        #endregion

        /// <summary>
        /// A single search button serves all three tabs: it toggles the find panel of the view on
        /// the selected tab. tabControlDevices_SelectedPageChanged keeps the button's checked state
        /// in step with that view.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            // Each inner if/else pairs with the nearest if, so only the selected tab's view has
            // its find panel shown or hidden.
            if (this.tabControlDevices.SelectedTabPage == this.tabThermostats)
                if (this.grdByMeThermostatView.IsFindPanelVisible)
                    this.grdByMeThermostatView.HideFindPanel();
                else
                    this.grdByMeThermostatView.ShowFindPanel();
            else if (this.tabControlDevices.SelectedTabPage == this.tabDimmer)
                if (this.grdByMeDimmersView.IsFindPanelVisible)
                    this.grdByMeDimmersView.HideFindPanel();
                else
                    this.grdByMeDimmersView.ShowFindPanel();
            else if (this.tabControlDevices.SelectedTabPage == this.tabBlindShutterActuator)
                if (this.grdByMeBlindShutterActuatorsView.IsFindPanelVisible)
                    this.grdByMeBlindShutterActuatorsView.HideFindPanel();
                else
                    this.grdByMeBlindShutterActuatorsView.ShowFindPanel();
        }

        /// <summary>
        /// Gestisce il pulsante nuovo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNew_Click(object sender, EventArgs e)
        {
            try
            {
                SomethingIsChanged = true;
                // Builds a new device record with the shared logger and connection string. It is
                // saved below before any grid knows about it.
                BIGDeviceDB byMeDevice = new BIGDeviceDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, true);
                byMeDevice.InstanceGUID = Globals.CurrentFalconGatewayInstanceGuid;
                // Every new device starts with the fixed description "Nuovo", which the user then
                // edits in the description column.
                byMeDevice.Description = "Nuovo";
                if (this.tabControlDevices.SelectedTabPage == this.tabThermostats)
                {
                    byMeDevice.IDMelvetoDevice = Globals.IDMelvetoByMeThermostat;
                    // New thermostats take their command codes from the SETTINGS entries
                    // WidgetSemplifiedOnCommand and WidgetSemplifiedOffCommand. The literals "1"
                    // and "4" passed alongside lie inside the ranges the on and off combos write,
                    // 1 to 3 and 2 to 4.
                    byMeDevice.Command1 = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "WidgetSemplifiedOnCommand", "VALUE", "1", true);
                    byMeDevice.Command2 = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "WidgetSemplifiedOffCommand", "VALUE", "4", true);
                }
                else if (this.tabControlDevices.SelectedTabPage == this.tabDimmer)
                    byMeDevice.IDMelvetoDevice = Globals.IDMelvetoByMeDimmer;
                else if (this.tabControlDevices.SelectedTabPage == this.tabBlindShutterActuator)
                    byMeDevice.IDMelvetoDevice = Globals.IDMelvetoByMeBlindShutterActuator;
                // Saved before the reload, so the requery in the grid loader returns the new
                // record.
                byMeDevice.SaveChanges(Globals.CurrentUserLogged.Username);
                // Addresses are reloaded at once here, whereas duplicate and assignment only set
                // NeedToReloadAddresses.
                ReloadAddresses();
                // Only the selected tab's grid is reloaded, and without search text, so a
                // description filter entered through the loaders is dropped.
                if (this.tabControlDevices.SelectedTabPage == this.tabThermostats)
                    LoadgrdByMeThermostats();
                else if (this.tabControlDevices.SelectedTabPage == this.tabDimmer)
                    LoadgrdByMeDimmers();
                else if (this.tabControlDevices.SelectedTabPage == this.tabBlindShutterActuator)
                    LoadgrdByMeBlindShutterActuators();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
            }
        }

        /// <summary>
        /// Gestisce il pulsante duplica
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDuplicate_Click(object sender, EventArgs e)
        {
            try
            {
                SomethingIsChanged = true;
                // -1 and the Thermostat family are placeholders; the tab branches below overwrite
                // both.
                int idDevice = -1;
                DeviceFamily selectedDeviceFamily = DeviceFamily.Thermostat;
                BIGByMeDevice selectedByMeDevice = null;
                DuplicateObject duplicateByMeDevice = new DuplicateObject();

                // Applies an address reload still pending from earlier edits before the duplicate
                // dialog uses the device data.
                if (NeedToReloadAddresses)
                    ReloadAddresses();

                if (this.tabControlDevices.SelectedTabPage == this.tabThermostats)
                {
                    // Int32.MinValue is the grid's invalid row handle, meaning no focused row, so
                    // the method leaves before opening the dialog.
                    if (this.grdByMeThermostatView.FocusedRowHandle == Int32.MinValue)
                        return;
                    idDevice = (int)this.grdByMeThermostatView.GetFocusedRowCellValue(this.grdByMeThermostats_Col_IDDevice);
                    // Requeries the full thermostat list, not the filtered one, so Find can locate
                    // the focused device. Find returns null when no device has that id.
                    Globals.BigQuery.GetDevicesByMeInfo(Globals.IDMelvetoByMeThermostat, out this._byMeThermostats, DeviceFamily.Thermostat);
                    selectedDeviceFamily = DeviceFamily.Thermostat;
                    selectedByMeDevice = this._byMeThermostats.Find(d => d.Id == idDevice);
                }
                else if (this.tabControlDevices.SelectedTabPage == this.tabDimmer)
                {
                    if (this.grdByMeDimmersView.FocusedRowHandle == Int32.MinValue)
                        return;
                    idDevice = (int)this.grdByMeDimmersView.GetFocusedRowCellValue(this.grdByMeDimmers_Col_IDDevice);
                    // Same lookup for dimmers; the requeried list replaces the _byMeDimmer field.
                    Globals.BigQuery.GetDevicesByMeInfo(Globals.IDMelvetoByMeDimmer, out this._byMeDimmer, DeviceFamily.Dimmer);
                    selectedDeviceFamily = DeviceFamily.Dimmer;
                    selectedByMeDevice = this._byMeDimmer.Find(d => d.Id == idDevice);
                }
                else if (this.tabControlDevices.SelectedTabPage == this.tabBlindShutterActuator)
                {
                    if (this.grdByMeBlindShutterActuatorsView.FocusedRowHandle == Int32.MinValue)
                        return;
                    idDevice = (int)this.grdByMeBlindShutterActuatorsView.GetFocusedRowCellValue(this.grdByMeBlindShutterActuators_Col_IDDevice);
                    // Same lookup for blind/shutter actuators.
                    Globals.BigQuery.GetDevicesByMeInfo(Globals.IDMelvetoByMeBlindShutterActuator, out this._byMeBlindShutterActuator, DeviceFamily.BlindShutterActuator);
                    selectedDeviceFamily = DeviceFamily.BlindShutterActuator;
                    selectedByMeDevice = this._byMeBlindShutterActuator.Find(d => d.Id == idDevice);
                }
                duplicateByMeDevice.DeviceFamily = selectedDeviceFamily;
                duplicateByMeDevice.ByMeDevice = selectedByMeDevice;
                // The dialog is modal and its result is not checked; the grid reload below runs
                // either way.
                duplicateByMeDevice.ShowDialog();
                duplicateByMeDevice.Close();
                duplicateByMeDevice.Dispose();
                duplicateByMeDevice = null;
                // Set whatever the dialog did, so the next duplicate or the form's close reloads
                // addresses.
                NeedToReloadAddresses = true;
                if (this.tabControlDevices.SelectedTabPage == this.tabThermostats)
                    LoadgrdByMeThermostats();
                else if (this.tabControlDevices.SelectedTabPage == this.tabDimmer)
                    LoadgrdByMeDimmers();
                else if (this.tabControlDevices.SelectedTabPage == this.tabBlindShutterActuator)
                    LoadgrdByMeBlindShutterActuators();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
            }
        }

        /// <summary>
        /// Gestisce il pulsante cancella
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                // Set before anything is deleted, even when nothing is selected.
                SomethingIsChanged = true;
                // Shows the wait message during the per-device deletes; it is closed after
                // DeleteSelectedByMeDevices returns.
                Globals.frmMessageWaiting.DisplayFormShow(MultiLang.ml.ml_string(557, "Caricamento"), ConstantsTranslatable.MessagePleaseWait);
                Application.DoEvents();
                GridView currentView = null;
                GridColumn colIDDevice = null;
                if (this.tabControlDevices.SelectedTabPage == this.tabThermostats)
                {
                    currentView = this.grdByMeThermostatView;
                    colIDDevice = this.grdByMeThermostats_Col_IDDevice;
                }
                else if (this.tabControlDevices.SelectedTabPage == this.tabDimmer)
                {
                    currentView = this.grdByMeDimmersView;
                    colIDDevice = this.grdByMeDimmers_Col_IDDevice;
                }
                else if (this.tabControlDevices.SelectedTabPage == this.tabBlindShutterActuator)
                {
                    currentView = this.grdByMeBlindShutterActuatorsView;
                    colIDDevice = this.grdByMeBlindShutterActuators_Col_IDDevice;
                }
                // With no matching tab both arguments stay null and DeleteSelectedByMeDevices does
                // nothing.
                DeleteSelectedByMeDevices(currentView, colIDDevice);
                MainForm.WCSMainForm.CloseFormWaiting();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
            }
        }
        /// <summary>
        /// Gestisce il pulsante esci
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEsc_Click(object sender, EventArgs e)
        {
            // btnEsc is also the form's CancelButton, so the Esc key lands here too. Close raises
            // FormClosing, where any pending address reload runs.
            this.Close();
        }

        #region GESTIONE FUNZIONI CALLBACK
        /// <summary>
        /// Re-reads the title, button texts, grid navigator and group formats, and tab captions
        /// through MultiLang, each with its default text. Runs on every LanguageChanged
        /// notification.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
            this.Text = MultiLang.ml.ml_string(10390, "Definizione dispositivi By-me");

            this.btnDelete.Text = MultiLang.ml.ml_string(57, "Elimina");
            this.btnDuplicate.Text = MultiLang.ml.ml_string(10391, "Duplica");
            this.btnEsc.Text = MultiLang.ml.ml_string(37, "Esci");
            this.btnNew.Text = MultiLang.ml.ml_string(58, "Nuovo");
            this.btnSearch.Text = MultiLang.ml.ml_string(10449, "Cerca");

            // The {0} and {1} placeholders are left for the grid's embedded navigator to fill with
            // the current record and the total count.
            this.grdByMeBlindShutterActuatorsControl.EmbeddedNavigator.TextStringFormat = MultiLang.ml.ml_string(10161, "Record {0} of {1}");
            this.grdByMeBlindShutterActuatorsView.GroupFormat = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
            this.grdByMeDimmersControl.EmbeddedNavigator.TextStringFormat = MultiLang.ml.ml_string(10161, "Record {0} of {1}");
            this.grdByMeDimmersView.GroupFormat = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
            this.grdByMeThermostatsControl.EmbeddedNavigator.TextStringFormat = MultiLang.ml.ml_string(10161, "Record {0} of {1}");
            this.grdByMeThermostatView.GroupFormat = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");

            this.tabBlindShutterActuator.Text = MultiLang.ml.ml_string(10573, "Attuatori tapparelle");
            this.tabDimmer.Text = MultiLang.ml.ml_string(1394, "Dimmer");
            this.tabThermostats.Text = MultiLang.ml.ml_string(215, "Termostati");
        }

        public void ConfigurationByMe_Disposed(object sender, System.EventArgs e)
        {
            // Must remove exactly the handler added in the constructor. Otherwise the static event
            // would call ml_UpdateControls on a disposed form.
            MLRuntime.MLRuntime.LanguageChanged -= this.ml_UpdateControls;
        }
        #endregion

        private void ConfigurationByMe_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Performs an address reload deferred by duplicate or by room/address assignment
                // before the dialog goes away.
                if (NeedToReloadAddresses)
                {
                    ReloadAddresses();
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
            }
        }

        /// <summary>
        /// Delete all selected devices in the master dataset and also in the BigData
        /// </summary>
        /// <param name="CurrentView"></param>
        /// <param name="Col_IDDevice"></param>
        private void DeleteSelectedByMeDevices(GridView CurrentView, GridColumn Col_IDDevice)
        {
            // Both the view and the key column must be supplied; btnDelete_Click passes nulls when
            // no tab matches, and then nothing happens.
            if (CurrentView != null && Col_IDDevice != null)
            {
                // The selection is captured before any deletion so the row handles still refer to
                // the rows the user selected.
                int[] selectedRows = WCSGridManager.GetSelectedRows(CurrentView);
                for (int i = 0; i < selectedRows.Length; i++)
                {
                    // Each device is deleted in the database first, by the id in its hidden key
                    // column.
                    WCSDeviceManager.DeleteDevice((int)CurrentView.GetRowCellValue(selectedRows[i], Col_IDDevice));
                }
                // The grid rows are removed only after all database deletes have been issued.
                CurrentView.DeleteSelectedRows();
            }
        }
        /// <summary>
        /// Assegna un env al o ai device selezionati, se i device erano già assegnati in altri env, vengono assegnati 
        /// al nuovo env abbandonando il precedente.
        /// </summary>
        /// <param name="CurrentView"></param>
        /// <param name="Col_NRoom"></param>
        /// <param name="Col_EnvironmentID"></param>
        /// <param name="Col_DeviceID"></param>
        private void AssignDeviceToEnvironment(GridView CurrentView, GridColumn Col_NRoom, GridColumn Col_EnvironmentID, GridColumn Col_DeviceID)
        {
            try
            {
                if (CurrentView != null && Col_NRoom != null && Col_EnvironmentID != null && Col_DeviceID != null)
                {
                    // The environment picker is shown once, however many rows are selected, and
                    // its choice is applied to all of them.
                    EnvironmentSelection environmentSelection = new EnvironmentSelection();
                    // Cancel or close leaves every row and link untouched; the dialog is still
                    // closed and disposed below.
                    if (environmentSelection.ShowDialog() == DialogResult.OK)
                    {
                        foreach (int rowHandle in WCSGridManager.GetSelectedRows(CurrentView))
                        {
                            // Convert.ToInt32 turns a null cell into 0, and the test below treats
                            // 0 as "no current environment".
                            int idDevice = Convert.ToInt32(CurrentView.GetRowCellValue(rowHandle, Col_DeviceID));
                            int idEnvironment = Convert.ToInt32(CurrentView.GetRowCellValue(rowHandle, Col_EnvironmentID));
                            // A device already in an environment first loses that link. Example: a
                            // device in environment 7 moved to 9 has its (7, device) link deleted,
                            // then is assigned to 9.
                            if (idEnvironment > 0)
                            {
                                BIGEnvironmentDeviceDB ByMeDeviceEnvLink = null;
                                Globals.BigQuery.GetEnvironmentDeviceByEnvironmentIDAndDeviceID(
                                    idEnvironment, idDevice, out ByMeDeviceEnvLink);
                                if (ByMeDeviceEnvLink != null)
                                    ByMeDeviceEnvLink.Delete(Globals.CurrentUserLogged.Username);
                            }
                            // The NRoom and IdEnvironment cells change only when
                            // EditDeviceEnvironment reports success; otherwise the row keeps
                            // showing the old room.
                            if (WCSDeviceManager.EditDeviceEnvironment(idDevice, environmentSelection.IDSelectedEnvironment))
                            {
                                CurrentView.SetRowCellValue(rowHandle, Col_NRoom, environmentSelection.NRoomSelectedEnvironment);
                                CurrentView.SetRowCellValue(rowHandle, Col_EnvironmentID, environmentSelection.IDSelectedEnvironment);
                            }
                            // Both flags are raised for every processed row, whether or not the
                            // assignment succeeded.
                            NeedToReloadAddresses = true;
                            SomethingIsChanged = true;
                        }
                    }

                    environmentSelection.Close();
                    environmentSelection.Dispose();
                    environmentSelection = null;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
            }
        }

        /// <summary>
        /// Assegna l'indirizzo di comando al dispositivo selezionato
        /// </summary>
        /// <param name="CurrentView"></param>
        /// <param name="Col_EnvironmentID"></param>
        /// <param name="Col_DeviceID"></param>
        private void AssignAddressToDevice(GridView CurrentView, GridColumn Col_EnvironmentID, GridColumn Col_DeviceID)
        {
            try
            {
                // The picker is modal. Its result is read from Confirmation and from
                // Globals.SelectedAddress rather than from DialogResult.
                AddressSelection addressSelection = new AddressSelection();
                addressSelection.ShowDialog();
                if (addressSelection.Confirmation)
                {
                    int[] selectedRows = WCSGridManager.GetSelectedRows(CurrentView);
                    int idDevice = 0;
                    int idProperty = 0;
                    // The first selected row receives this address. Later rows get addresses
                    // derived from it step by step.
                    BIGAddressDB selectedAddress = Globals.SelectedAddress;
                    string selectedAddresss = selectedAddress.Address;
                    DuplicateObject dupObj = new DuplicateObject();
                    // With more than one row, a second dialog asks how to derive each next
                    // address. Cancelling it returns at once, before any row is written.
                    if (selectedRows.Length > 1)
                    {
                        dupObj.ShowOnlyAddressInfo = true;
                        if (dupObj.ShowDialog() != DialogResult.OK)
                            return;
                    }
                    // Marks the first row, which uses the picked address unchanged.
                    bool isFirstRow = true;
                    foreach (int rowHandle in selectedRows)
                    {
                        // Devo calcolare il i nuovi indirizzi se sono multipli elementi in selezione
                        if (!isFirstRow)
                        {
                            string tmpAdr = null;
                            // Each next address is computed from the previous computed string, not
                            // from a database record, so one missing address does not break the
                            // chain for later rows.
                            selectedAddresss = BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(selectedAddresss, dupObj.DictChangeMethodResult, out tmpAdr);
                            BIGAddressDB tmpSelectedAddress = null;
                            // The computed address is looked up under the originally picked
                            // address's instance GUID. If there is no such record, selectedAddress
                            // becomes null and that row is skipped.
                            if (Globals.BigQuery.GetAddressByInstanceGUIDAndAddress(selectedAddresss, Globals.SelectedAddress.InstanceGUID, out tmpSelectedAddress))
                                selectedAddress = tmpSelectedAddress;
                            else
                                selectedAddress = null;
                        }
                        isFirstRow = false;
                        int idEnvironment = (int)CurrentView.GetRowCellValue(rowHandle, Col_EnvironmentID);
                        idDevice = (int)CurrentView.GetRowCellValue(rowHandle, Col_DeviceID);

                        // The property id comes from the focused column, which is the same for
                        // every row in the loop. A column with no mapping leaves idProperty at 0.
                        if (CurrentView == this.grdByMeThermostatView)
                            GetThermostatPropertyByColumn(CurrentView.FocusedColumn, ref idProperty);
                        else if (CurrentView == this.grdByMeDimmersView)
                            GetDimmerPropertyByColumn(CurrentView.FocusedColumn, ref idProperty);
                        else if (CurrentView == this.grdByMeBlindShutterActuatorsView)
                            GetBlindShutterActuatorPropertyByColumn(CurrentView.FocusedColumn, ref idProperty);

                        // Rows without a resolved address record are left unchanged and do not
                        // raise the flags.
                        if (selectedAddress != null)
                        {
                            // Links the device's property to the address record by id, then shows
                            // the address and name joined by a hyphen, so an address A named N
                            // appears as "A-N".
                            WCSDeviceManager.EditDevicePropertyAddress(idDevice, idProperty, selectedAddress.ID);
                            NeedToReloadAddresses = true;
                            SomethingIsChanged = true;
                            CurrentView.SetRowCellValue(rowHandle, CurrentView.FocusedColumn, selectedAddress.Address + "-" + selectedAddress.Name);
                        }
                    }
                }

                // Reached only when the method did not return early from the multi-row dialog.
                addressSelection.Close();
                addressSelection.Dispose();
                addressSelection = null;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
            }
        }

        /// <summary>
        /// Determina l'id property dei termostati dal nome colonna attivo
        /// </summary>
        /// <param name="Column"></param>
        /// <param name="PropertyID"></param>
        private void GetThermostatPropertyByColumn(GridColumn Column, ref int PropertyID)
        {
            // Maps the thirteen thermostat address columns to property ids 1 to 13 in their
            // visible order. Any other column leaves PropertyID unchanged.
            try
            {
                if (Column == this.grdByMeThermostats_Col_ActualTemperature)
                    PropertyID = 1;
                else if (Column == this.grdByMeThermostats_Col_ActualSetpoint)
                    PropertyID = 2;
                else if (Column == this.grdByMeThermostats_Col_ActualSetpointState)
                    PropertyID = 3;
                else if (Column == this.grdByMeThermostats_Col_Mode)
                    PropertyID = 4;
                else if (Column == this.grdByMeThermostats_Col_ModeState)
                    PropertyID = 5;
                else if (Column == this.grdByMeThermostats_Col_FanAutoManual)
                    PropertyID = 6;
                else if (Column == this.grdByMeThermostats_Col_FanAutoManualState)
                    PropertyID = 7;
                else if (Column == this.grdByMeThermostats_Col_FanSpeed)
                    PropertyID = 8;
                else if (Column == this.grdByMeThermostats_Col_FanSpeedState)
                    PropertyID = 9;
                else if (Column == this.grdByMeThermostats_Col_Season)
                    PropertyID = 10;
                else if (Column == this.grdByMeThermostats_Col_SeasonState)
                    PropertyID = 11;
                else if (Column == this.grdByMeThermostats_Col_MidSeason)
                    PropertyID = 12;
                else if (Column == this.grdByMeThermostats_Col_MidSeasonState)
                    PropertyID = 13;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
            }
        }

        /// <summary>
        /// Determina l'id property dei dimmer dal nome colonna attivo
        /// </summary>
        /// <param name="Column"></param>
        /// <param name="PropertyID"></param>
        private void GetDimmerPropertyByColumn(GridColumn Column, ref int PropertyID)
        {
            try
            {
                // Maps the four dimmer address columns to property ids 1 to 4. Other columns leave
                // PropertyID as it was.
                if (Column == this.grdByMeDimmers_Col_OnOff)
                    PropertyID = 1;
                else if (Column == this.grdByMeDimmers_Col_OnOffState)
                    PropertyID = 2;
                else if (Column == this.grdByMeDimmers_Col_Value)
                    PropertyID = 3;
                else if (Column == this.grdByMeDimmers_Col_ValueState)
                    PropertyID = 4;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
            }
        }

        /// <summary>
        /// Determina l'id property delle tapparelle dal nome colonna attivo
        /// </summary>
        /// <param name="Column"></param>
        /// <param name="PropertyID"></param>
        private void GetBlindShutterActuatorPropertyByColumn(GridColumn Column, ref int PropertyID)
        {
            try
            {
                // Maps the six blind/shutter address columns to property ids 1 to 6. The room,
                // description and use-slat columns have no id.
                if (Column == this.grdByMeBlindShutterActuators_Col_StopStepUpDown)
                    PropertyID = 1;
                else if (Column == this.grdByMeBlindShutterActuators_Col_MoveUpDown)
                    PropertyID = 2;
                else if (Column == this.grdByMeBlindShutterActuators_Col_AbsPosBlindsPercentage)
                    PropertyID = 3;
                else if (Column == this.grdByMeBlindShutterActuators_Col_AbsPosBlindsPercentageState)
                    PropertyID = 4;
                else if (Column == this.grdByMeBlindShutterActuators_Col_AbsPosSlatPercentage)
                    PropertyID = 5;
                else if (Column == this.grdByMeBlindShutterActuators_Col_AbsPosSlatPercentageState)
                    PropertyID = 6;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
            }
        }

        /// <summary>
        /// Ricarica gli indirizzi
        /// </summary>
        private void ReloadAddresses()
        {
            try
            {
                // Rebuilds the WCS addresses from the environment/address properties, using the
                // logged-in user's default language. Called by new at once, and by duplicate and
                // closing when the flag is set.
                Globals.BigQuery.AddWCSAddressesByEnvironmentAddressesProperty(Globals.CurrentUserLogged.DefaultLanguage);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
            }
        }

        private void tabControlDevices_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {
            try
            {
                // The shared search button's checked state is set from the find panel of the newly
                // shown view, so the button reflects the tab now on screen.
                if (this.tabControlDevices.SelectedTabPage == this.tabThermostats)
                    this.btnSearch.Checked = this.grdByMeThermostatView.IsFindPanelVisible;
                else if (this.tabControlDevices.SelectedTabPage == this.tabDimmer)
                    this.btnSearch.Checked = this.grdByMeDimmersView.IsFindPanelVisible;
                else if (this.tabControlDevices.SelectedTabPage == this.tabBlindShutterActuator)
                    this.btnSearch.Checked = this.grdByMeBlindShutterActuatorsView.IsFindPanelVisible;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, "");
            }
        }
    }

}
