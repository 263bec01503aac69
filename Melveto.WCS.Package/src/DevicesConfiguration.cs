/*
 * Lists the user-defined known devices in a read-only grid and edits the focused one in a detail
 * panel, saving each field to the database when that field loses focus. Load looks up three
 * DEVICE_KINDS IDs, configures the grid columns and handlers, then binds the list from
 * Globals.BigQuery.GetKnownDeviceUserDefined(). Focus changes copy the device into the detail
 * editors, and the handlers find the device by reading the hidden ID column of the focused row.
 * The AnotherFunctionIsRun flag is shared by every Leave handler and has to be raised whenever
 * code writes the detail fields, so programmatic fills are not saved as user edits. New creates a
 * thermostat plus three communication-object mappings in MELVETO_DEVICE_DEVICE_KIND, and the
 * thermostat Leave handlers rewrite those mappings together with the matching ADDRESSES_DEVICES
 * rows. A static language-change subscription made in the constructor is dropped when the form is
 * disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors;
using Greatis.FormDesigner;
using DevExpress.XtraEditors.Repository;
using MultiLang;
using DevExpress.XtraGrid;
using BIG.Database.Classes;
using BIG.Static.Enum;
using BIG.Static;
using MLRuntime;
using EnumsAll = BIG.Static.Enum;
using WCSStyle = global::WCS.Globals.WCSStyle;

namespace Melveto.WCS.Package
{
    /// <summary>
    /// Form di configurazione dei dispositivi definiti dall'utente.
    /// </summary>
    public class DevicesConfiguration : DevExpress.XtraBars.Ribbon.RibbonForm
    {

        /// <summary>
        /// Positions in grdDeviceGridView.Columns. They follow the order in which
        /// LoadSettingsKnownDeviceGrid adds the columns. Only the Guid and Icon indices are used to
        /// reach columns by position, so reordering the Add calls changes what they point at.
        /// </summary>
        public const int grdDevice_Col_Guid_Index = 0;
        /// <summary>
        /// LoadSettingsKnownDeviceGrid uses this position to attach the read-only image combo that
        /// turns the family number into an icon.
        /// </summary>
        public const int grdDevice_Col_Icon_Index = 1;
        public const int grdDevice_Col_Manufacturer_Index = 2;
        public const int grdDevice_Col_DeviceType_Index = 3;
        public const int grdDevice_Col_ProgramVersion_Index = 3;

        /// <summary>
        /// While true, the Leave handlers of the detail fields skip validation and saving. It is
        /// raised while code fills or clears those fields.
        /// </summary>
        private bool AnotherFunctionIsRun;

        /// <summary>
        /// Culture passed to the hexadecimal parses of device type and program version.
        /// </summary>
        private System.Globalization.CultureInfo cultureInfo;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region "Controls"

        /// <summary>
        /// Controlli del form
        /// </summary>
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraEditors.PanelControl clientPanel;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        /// <summary>
        /// Bound in Load, and bound again in btnNew_Click after a device is created, each time to
        /// the list returned by GetKnownDeviceUserDefined.
        /// </summary>
        private DevExpress.XtraGrid.GridControl grdDeviceGridControl;
        /// <summary>
        /// Its FocusedRowChanged and EndSorting events drive the detail panel. CalcRowHeight is
        /// wired in InitializeComponent, the other two in LoadSettingsKnownDeviceGrid.
        /// </summary>
        private DevExpress.XtraGrid.Views.Grid.GridView grdDeviceGridView;
        private DevExpress.XtraEditors.PanelControl panelControl3;
        private DevExpress.XtraEditors.SimpleButton btnDelete;
        private DevExpress.XtraEditors.SimpleButton btnNew;
        /// <summary>
        /// The five column objects are created at field initialisation, before InitializeComponent
        /// runs. They get their settings and join the view only in LoadSettingsKnownDeviceGrid.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn grdDevice_Col_Icon = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdDevice_Col_Manufacturer = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdDevice_Col_DeviceType = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdDevice_Col_ProgramVersion = new DevExpress.XtraGrid.Columns.GridColumn();
        /// <summary>
        /// Bound to ID. Its focused-row value is the key used to find the selected device in the
        /// list and in the database statements.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn grdDevice_Col_Guid = new DevExpress.XtraGrid.Columns.GridColumn();
        /// <summary>
        /// Created with the components container, so Dispose releases it. Image 0 is the single
        /// image set up in InitializeComponent and is the one the Icon column shows.
        /// </summary>
        private DevExpress.Utils.ImageCollection imgCollectionDeviceFamily;
        /// <summary>
        /// Holds every detail editor. While it is disabled no input reaches them, so no Leave
        /// handler can save while no device is loaded.
        /// </summary>
        private DevExpress.XtraEditors.GroupControl grpSelectedDeviceDetails;
        private DevExpress.XtraEditors.PanelControl pnWorkArea;
        private DevExpress.XtraEditors.PanelControl pnButtons;
        private DevExpress.XtraEditors.SimpleButton btnEsc;
        /// <summary>
        /// Hex text of at most 4 characters (MaxLength in InitializeComponent). txtDeviceType_Leave
        /// parses it and stores it as an int.
        /// </summary>
        private TextEdit txtDeviceType;
        private LabelControl lblDeviceKind;
        /// <summary>
        /// Load fills it with one translated entry. Its text editor is hidden, so it only shows the
        /// selected item.
        /// </summary>
        private ComboBoxEdit cboKind;
        private LabelControl lblKind;
        private TextEdit txtManufacturer;
        private LabelControl lblManufacturer;
        /// <summary>
        /// Plain WinForms panel holding the three index editors. Load moves it below txtVersion1,
        /// and it is visible only while a thermostat is focused.
        /// </summary>
        private System.Windows.Forms.Panel panelThermostat;
        private LabelControl lblThermostatPID_ActualTemperature;
        /// <summary>
        /// Each of the three index boxes keeps its last loaded or saved index in Tag, as a string.
        /// Its Leave handler uses that old value to pick the ADDRESSES_DEVICES rows to move.
        /// </summary>
        private TextEdit txtThermostatPID_ActualTemperature;
        private TextEdit txtThermostatPID_ActualSetpoint;
        private LabelControl lblThermostatPID_ActualSetpoint;
        private TextEdit txtThermostatPID_ThermostatModeState;
        private LabelControl lblThermostatPID_ThermostatModeState;
        /// <summary>
        /// First hex digit of the program version, with txtVersion2 holding the second. Both have
        /// MaxLength 1 and share txtVersion_Leave.
        /// </summary>
        private TextEdit txtVersion1;
        private LabelControl lblVersion;
        private TextEdit txtVersion2;
        private LabelControl labelControl2;
        private LabelControl labelControl1;
        private LabelControl labelControl5;
        private LabelControl labelControl4;
        private LabelControl labelControl3;

        #endregion

        /// <summary>
        /// IDs of DEVICE_KINDS rows, written as ID_DEVICE_KIND when a new thermostat gets its three
        /// default mappings. The 1 holds only until Load. A lookup that returns nothing or
        /// non-numeric text makes int.TryParse set the field to 0.
        /// </summary>
        private int deviceKind_9001_Temperature = 1;
        /// <summary>
        /// Written as ID_DEVICE_KIND of the 'ThermostatPID_ActualSetpoint' default row.
        /// </summary>
        private int deviceKind_9001_Setpoint = 1;
        /// <summary>
        /// Written as ID_DEVICE_KIND of the 'ThermostatPID_ThermostatModeState' default row.
        /// </summary>
        private int deviceKind_20102 = 1;

        /// <summary>
        /// Costruttore del form
        /// </summary>
        public DevicesConfiguration()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Fetched once per form. Only the two hexadecimal TryParse calls, for device type and
            // program version, use it. The decimal index parses use the thread's current culture.
            cultureInfo = BIG.Static.BIG.BIGCultureInfo();

            // Runs after InitializeComponent, so the form and its controls exist when the icons
            // are applied. The licence and client values come from Globals.
            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);

            // LanguageChanged is static, so it keeps a reference to this form until
            // LogicsConfiguration_Disposed removes the handler.
            MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
            // Subscribing to this form's own Disposed event ties the language unsubscribe to
            // disposal, whether the form is closed or disposed directly.
            this.Disposed += LogicsConfiguration_Disposed;
        }

        /// <summary>
        /// Load del form
        /// </summary>
        private void DevicesConfiguration_Load(object sender, System.EventArgs e)
        {
            // Any failure during loading is only logged. The form stays open, possibly with an
            // empty grid.
            try
            {
                // Disabilito il pannello che contiene i campi relativi ai devices!
                grpSelectedDeviceDetails.Enabled = false;
                // Disabilita tutte le feature (termostato)
                panelThermostat.Visible = false;
                // Per adesso mettiamo solo il thermosato a tendina
                cboKind.Properties.Items.Add(MultiLang.ml.ml_string(468, "Termostato")); // Termostato

                // Carico gli indici per successivi update 29/05/2023                     
                int.TryParse(Globals.BigQuery.GetScalarRequestValue("SELECT [ID] FROM [DEVICE_KINDS] WHERE [NAME]='Temperatura' AND GATEWAYDATAFORMAT='9.* 2-byte float value';"), out deviceKind_9001_Temperature);
                // Same lookup as for the temperature kind above. Name and data format must both
                // match exactly, otherwise the field becomes 0.
                int.TryParse(Globals.BigQuery.GetScalarRequestValue("SELECT [ID] FROM [DEVICE_KINDS] WHERE [NAME]='SetPoint' AND GATEWAYDATAFORMAT='9.* 2-byte float value';"), out deviceKind_9001_Setpoint);
                // The NAME here contains an accented letter, so it has to match the stored text
                // exactly, accent included, as well as the data format string.
                int.TryParse(Globals.BigQuery.GetScalarRequestValue("SELECT [ID] FROM [DEVICE_KINDS] WHERE [NAME]='Modalità Termoregolazione HVAC' AND GATEWAYDATAFORMAT='20.102 8-bit unsigned value HVACMode';"), out deviceKind_20102);

                // The columns and the FocusedRowChanged handler are set up before the data source
                // is bound, so a focus change raised by binding already reaches the handler.
                LoadSettingsKnownDeviceGrid();
                // When the list has rows, the grid focuses one and FocusedRowChanged fills and
                // enables the details. With no rows the panel stays disabled, as set at the top of
                // Load.
                grdDeviceGridControl.DataSource = Globals.BigQuery.GetKnownDeviceUserDefined();

                // Sistema le coordinate del pannello termostato
                panelThermostat.Top = txtVersion1.Top + txtVersion1.Height + 10;
            }
            catch (Exception ex)
            {
                // Non Abort the program!!
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "DevicesConfiguration_Load", ex.Message);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        private void LoadSettingsKnownDeviceGrid()
        {
            // A failure part way through leaves the grid with whatever settings and columns were
            // applied before it. The error is only logged, and Load goes on to bind the data.
            try
            {
                #region "Settings"

                // Matches the height forced in grdDeviceGridView_CalcRowHeight.
                grdDeviceGridView.RowHeight = 30;
                // Black cell lines together with the fixed 30-pixel rows give the list a uniform
                // ruled look.
                grdDeviceGridView.Appearance.VertLine.BackColor = System.Drawing.Color.Black;
                grdDeviceGridView.Appearance.HorzLine.BackColor = System.Drawing.Color.Black;
                // Menus, column moving, filtering and grouping are off. The grid is only a pick
                // list; editing happens in the detail panel.
                grdDeviceGridView.OptionsMenu.EnableColumnMenu = false;
                grdDeviceGridView.OptionsMenu.EnableFooterMenu = false;
                grdDeviceGridView.OptionsMenu.EnableGroupPanelMenu = false;
                // With column moving off, the visual order stays the one set through VisibleIndex
                // below.
                grdDeviceGridView.OptionsCustomization.AllowColumnMoving = false;
                grdDeviceGridView.OptionsCustomization.AllowFilter = false;
                grdDeviceGridView.OptionsCustomization.AllowGroup = false;
                grdDeviceGridView.OptionsCustomization.AllowQuickHideColumns = false;
                grdDeviceGridControl.EmbeddedNavigator.Name = string.Empty;
                grdDeviceGridControl.MainView = grdDeviceGridView;
                // No row indicator, so the icon column is the first visible column on the left.
                grdDeviceGridView.OptionsView.ShowIndicator = false;
                grdDeviceGridView.OptionsView.ShowGroupPanel = false;
                grdDeviceGridView.OptionsSelection.EnableAppearanceHideSelection = false;
                // With false, after a data update the view keeps focus at the same row position
                // instead of following the record that was focused.
                grdDeviceGridView.OptionsBehavior.KeepFocusedRowOnUpdate = false;
                grdDeviceGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { grdDeviceGridView });
                grdDeviceGridView.GridControl = this.grdDeviceGridControl;
                grdDeviceGridView.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
				new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "")});
                grdDeviceGridView.Name = "grdDevice";

                // COLONNE

                grdDevice_Col_Guid.FieldName = "ID";
                grdDevice_Col_Guid.Name = "grdDevice_Col_Guid";
                grdDevice_Col_Guid.Visible = false;
                grdDevice_Col_Guid.VisibleIndex = 0;
                grdDevice_Col_Guid.Width = 5;
                grdDevice_Col_Guid.OptionsColumn.AllowEdit = false;
                grdDevice_Col_Guid.OptionsFilter.AllowFilter = false;

                // Icona
                grdDevice_Col_Icon.Caption = " ";
                // The icon column binds an integer because the image combo items are keyed by
                // integer values, and the matching item decides which image is drawn.
                grdDevice_Col_Icon.FieldName = "DeviceFamilyAsInt";
                grdDevice_Col_Icon.Name = "grdDevice_Col_Icon";
                grdDevice_Col_Icon.Visible = true;
                grdDevice_Col_Icon.VisibleIndex = 1;
                grdDevice_Col_Icon.Width = 2;
                grdDevice_Col_Icon.OptionsColumn.AllowEdit = false;
                grdDevice_Col_Icon.OptionsFilter.AllowFilter = false;
                // With AllowFocus off on the icon and text columns, the user moves by row and
                // never enters a cell. The focused-row colour marks the selection.
                grdDevice_Col_Icon.OptionsColumn.AllowFocus = false;

                // Header captions are set here, once. ml_UpdateControls relabels buttons and
                // labels only, not these columns.
                grdDevice_Col_Manufacturer.Caption = MultiLang.ml.ml_string(1513, "Produttore");
                grdDevice_Col_Manufacturer.FieldName = "Manufacturer";
                grdDevice_Col_Manufacturer.Name = "grdDevice_Col_Manufacturer";
                grdDevice_Col_Manufacturer.Visible = true;
                grdDevice_Col_Manufacturer.VisibleIndex = 2;
                grdDevice_Col_Manufacturer.Width = 70;
                grdDevice_Col_Manufacturer.OptionsColumn.AllowEdit = false;
                grdDevice_Col_Manufacturer.OptionsFilter.AllowFilter = false;
                grdDevice_Col_Manufacturer.OptionsColumn.AllowFocus = false;

                grdDevice_Col_DeviceType.Caption = MultiLang.ml.ml_string(1512, "Tipo dispositivo");
                // Bound to the hex text of the device type, the same property that
                // FocusedRowChanged copies into txtDeviceType.
                grdDevice_Col_DeviceType.FieldName = "DeviceTypeHex";
                grdDevice_Col_DeviceType.Name = "grdDevice_Col_DeviceType";
                grdDevice_Col_DeviceType.Visible = true;
                grdDevice_Col_DeviceType.OptionsColumn.AllowEdit = false;
                grdDevice_Col_DeviceType.OptionsFilter.AllowFilter = false;
                grdDevice_Col_DeviceType.OptionsColumn.AllowFocus = false;
                grdDevice_Col_DeviceType.VisibleIndex = 3;
                grdDevice_Col_DeviceType.Width = 28;

                grdDevice_Col_ProgramVersion.Caption = MultiLang.ml.ml_string(1527, "Versione programma");
                // Bound to the hex version text. After an edit, txtVersion_Leave writes the dotted
                // form of the two boxes into this cell.
                grdDevice_Col_ProgramVersion.FieldName = "ProgramVersionHex";
                grdDevice_Col_ProgramVersion.Name = "grdDevice_Col_ProgramVersion";
                grdDevice_Col_ProgramVersion.Visible = true;
                grdDevice_Col_ProgramVersion.OptionsColumn.AllowEdit = false;
                grdDevice_Col_ProgramVersion.OptionsFilter.AllowFilter = false;
                grdDevice_Col_ProgramVersion.OptionsColumn.AllowFocus = false;
                grdDevice_Col_ProgramVersion.VisibleIndex = 3;
                grdDevice_Col_ProgramVersion.Width = 28;


                // END COLONNE

                grdDeviceGridView.Columns.Add(grdDevice_Col_Guid);
                grdDeviceGridView.Columns.Add(grdDevice_Col_Icon);
                grdDeviceGridView.Columns.Add(grdDevice_Col_Manufacturer);
                grdDeviceGridView.Columns.Add(grdDevice_Col_DeviceType);
                grdDeviceGridView.Columns.Add(grdDevice_Col_ProgramVersion);

                // The ID column stays in the view but hidden, because every handler reads the
                // selected device's ID through GetFocusedRowCellValue(grdDevice_Col_Guid).
                grdDeviceGridView.Columns[grdDevice_Col_Guid_Index].Visible = false;

                // Carica la combo dele famiglie
                RepositoryItemImageComboBox imgCbo = new RepositoryItemImageComboBox();
                // The image collection comes from the designer and is owned by components. The
                // combo only points at it and does not copy the images.
                imgCbo.SmallImages = imgCollectionDeviceFamily;
                // Read-only, with no drop-down and no button, so the cell only shows the icon.
                imgCbo.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.Never;
                imgCbo.ReadOnly = true;
                // A new image combo repository item comes with one default drop-down button, and
                // hiding Buttons[0] removes it from every icon cell.
                imgCbo.Buttons[0].Visible = false;
                // A DeviceFamilyAsInt value of 5 is drawn with image 0 of
                // imgCollectionDeviceFamily. Any other value has no matching item here.
                imgCbo.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Thermostat", 5, 0));
                imgCbo.GlyphAlignment = DevExpress.Utils.HorzAlignment.Center;
                grdDeviceGridView.Columns[grdDevice_Col_Icon_Index].ColumnEdit = imgCbo;

                #endregion // "Settings"

                #region "Appearance"

                // Only ForeColor and Font come from WCSStyle. Back colours are left to the skin,
                // except the focused row and cell set below.
                grdDeviceGridView.Appearance.FocusedCell.ForeColor = WCSStyle.GeneralForeColor;
                grdDeviceGridView.Appearance.FocusedCell.Font = WCSStyle.GeneralFont;
                grdDeviceGridView.Appearance.FocusedRow.ForeColor = WCSStyle.GeneralForeColor;
                grdDeviceGridView.Appearance.FocusedRow.Font = WCSStyle.GeneralFont;
                grdDeviceGridView.Appearance.Row.ForeColor = WCSStyle.GeneralForeColor;
                grdDeviceGridView.Appearance.Row.Font = WCSStyle.GeneralFont;
                grdDeviceGridView.Appearance.HeaderPanel.ForeColor = WCSStyle.GeneralForeColor;
                grdDeviceGridView.Appearance.HeaderPanel.Font = WCSStyle.GeneralFont;
                grdDeviceGridView.Appearance.ViewCaption.ForeColor = WCSStyle.GeneralForeColor;
                grdDeviceGridView.Appearance.ViewCaption.Font = WCSStyle.GeneralFont;

                // Focused row and cell share one light blue fill. Because
                // EnableAppearanceHideSelection is false, the fill stays while the grid has no
                // focus, so the chosen device stays marked while the user types in the detail
                // panel.
                grdDeviceGridView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(182, 196, 226);
                grdDeviceGridView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(182, 196, 226);

                #endregion // "Appearance"

                #region "Eventi"

                // Evento Focused Row Changed
                grdDeviceGridView.FocusedRowChanged -= new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(grdDeviceGridView_FocusedRowChanged);
                // Removing the handler before adding it keeps a single subscription if this method
                // runs more than once.
                grdDeviceGridView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(grdDeviceGridView_FocusedRowChanged);

                // Ascolta anche l'evento di Sorting colonne
                grdDeviceGridView.EndSorting -= new EventHandler(grdDeviceGridView_EndSorting);
                grdDeviceGridView.EndSorting += new EventHandler(grdDeviceGridView_EndSorting);

                #endregion // Eventi

            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not the stack trace, and the caller is not
                // told that setup failed.
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "LoadSettingsKnownDeviceGrid", ex.Message);
            }
        }

        /// <summary>
        /// Evento generato quando viene cambiata l'impostazione di ordinamento delle colonne!
        /// </summary>
        private void grdDeviceGridView_EndSorting(object sender, System.EventArgs e)
        {
            // After sorting, the focused row handle may belong to a different device, so the
            // details are reloaded. The handler reads everything from the view, so null arguments
            // are enough.
            grdDeviceGridView_FocusedRowChanged(null, null);
        }

        /// <summary>
        /// Only one kind-specific panel exists, the thermostat one, so hiding it is all this does.
        /// Another device kind with its own panel would need to be hidden here as well.
        /// </summary>
        private void HideAllSpecificKindPanel()
        {
            panelThermostat.Visible = false;
        }

        /// <summary>
        /// Evento generato quando viene selezionata una riga all'interno della griglia risultato
        /// </summary>
        private void grdDeviceGridView_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            // The whole refresh is wrapped, so a failed list lookup or mapping query is logged and
            // does not escape from a grid event.
            try
            {
                // The thermostat panel is hidden first and shown again only for a thermostat, so
                // the previous device's panel never lingers.
                HideAllSpecificKindPanel();
                // A negative handle means no data row is focused, for example in an empty grid.
                // The details are then disabled.
                if (grdDeviceGridView.FocusedRowHandle > -1)
                {
                    // Cerco il device
                    int index = Globals.BigQuery.GetKnownDeviceUserDefined().FindIndex(kd => kd.ID == Convert.ToInt32(grdDeviceGridView.GetFocusedRowCellValue(grdDevice_Col_Guid)));
                    if (index > -1)
                    {
                        // Raised while the fields are filled, so their Leave handlers save
                        // nothing.
                        AnotherFunctionIsRun = true;

                        // The entry is read again through a new GetKnownDeviceUserDefined call.
                        // For the index to point at the same device, that call has to return the
                        // same list that FindIndex searched.
                        BIGKnownDeviceDB kd = Globals.BigQuery.GetKnownDeviceUserDefined()[index];
                        // Carichiamo i dettagli del produttore, tipo e versione!
                        txtManufacturer.Text = kd.Manufacturer;
                        // These are the hex text forms. txtDeviceType_Leave and txtVersion_Leave
                        // parse them back as hexadecimal before comparing and saving.
                        txtDeviceType.Text = kd.DeviceTypeHex;
                        txtVersion1.Text = kd.ProgramVersionHex1;
                        txtVersion2.Text = kd.ProgramVersionHex2;

                        // Se è il Termostato abilita il pannello dei termostati
                        if (kd.DeviceFamily == EnumsAll.DeviceFamily.Thermostat)
                        {
                            // The combo holds only the thermostat entry, so both branches select
                            // item 0.
                            cboKind.SelectedIndex = 0;
                            panelThermostat.Visible = true;
                            // Carica le definizioni termostato!

                            txtThermostatPID_ActualSetpoint.Text = Globals.BigQuery.GetScalarRequestValue("SELECT [PROPERTY_IDENTIFICATION] FROM [MELVETO_DEVICE_DEVICE_KIND] " +
                                                                                                 "WHERE [ID_MELVETO_DEVICE]=" + kd.ID.ToString() + 
                                                                                                 " AND MELVETO_DEVICE_DEVICE_KIND.FROMDATABANK=1 AND [DESCRIPTION]='ThermostatPID_ActualSetpoint'");
                            // When there is no matching mapping row the result is empty, and it is
                            // shown as index 0.
                            if (txtThermostatPID_ActualSetpoint.Text == "") { txtThermostatPID_ActualSetpoint.Text = "0"; }
                            // Tag keeps the index as loaded. The Leave handler uses it to find the
                            // ADDRESSES_DEVICES rows that still carry the old index.
                            txtThermostatPID_ActualSetpoint.Tag = txtThermostatPID_ActualSetpoint.Text;

                            txtThermostatPID_ActualTemperature.Text = Globals.BigQuery.GetScalarRequestValue("SELECT [PROPERTY_IDENTIFICATION] FROM [MELVETO_DEVICE_DEVICE_KIND] " +
                                                                                                 "WHERE [ID_MELVETO_DEVICE]=" + kd.ID.ToString() +
                                                                                                 " AND MELVETO_DEVICE_DEVICE_KIND.FROMDATABANK=1 AND [DESCRIPTION]='ThermostatPID_ActualTemperature'");
                            if (txtThermostatPID_ActualTemperature.Text == "") { txtThermostatPID_ActualTemperature.Text = "0"; }
                            txtThermostatPID_ActualTemperature.Tag = txtThermostatPID_ActualTemperature.Text;

                            txtThermostatPID_ThermostatModeState.Text = Globals.BigQuery.GetScalarRequestValue("SELECT [PROPERTY_IDENTIFICATION] FROM [MELVETO_DEVICE_DEVICE_KIND] " +
                                                                                                  "WHERE [ID_MELVETO_DEVICE]=" + kd.ID.ToString() +
                                                                                                  " AND MELVETO_DEVICE_DEVICE_KIND.FROMDATABANK=1 AND [DESCRIPTION]='ThermostatPID_ThermostatModeState'");
                            if (txtThermostatPID_ThermostatModeState.Text == "") { txtThermostatPID_ThermostatModeState.Text = "0"; }
                            txtThermostatPID_ThermostatModeState.Tag = txtThermostatPID_ThermostatModeState.Text;
                        }
                        else{
                            cboKind.SelectedIndex = 0;
                        }

                        // Lowered before the panel is enabled. From here on, leaving any detail
                        // field runs its validation and save.
                        AnotherFunctionIsRun = false;
                        // The panel becomes editable only after a device has been found and
                        // loaded.
                        grpSelectedDeviceDetails.Enabled = true;
                    }
                }
                else
                {
                    // No data row is focused, so the whole panel is disabled. The thermostat part
                    // is already hidden.
                    grpSelectedDeviceDetails.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "grdDeviceGridView_FocusedRowChanged", ex.Message);
                // When Globals.DEBUG is set, the exception text is also shown to the user.
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

#region "ESCI DAL FORM CORRENTE"

        /// <summary>
        /// Esci dal form!
        /// </summary>
        private void btnEsc_Click(object sender, System.EventArgs e)
        {
            // btnEsc is also the form's CancelButton, so pressing Esc ends up here too.
            this.Close();
        }

#endregion

#region "MLRuntime"

        /// <summary>
        /// Update delle label!
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
            // Aggiorna i bottoni

            btnDelete.Text = MultiLang.ml.ml_string(57, "Elimina");
            btnEsc.Text = MultiLang.ml.ml_string(37, "Esci");
            btnNew.Text = MultiLang.ml.ml_string(58, "Nuovo");
            // The form caption is translated here as well. The constructor only subscribes to
            // LanguageChanged and does not call this method itself.
            this.Text = MultiLang.ml.ml_string(1511, "Definizione dispositivi");
            grpSelectedDeviceDetails.Text = MultiLang.ml.ml_string(123, "Dettaglio Dispositivo Selezionato");
            // This label and the device-type column header share text 1512. The manufacturer label
            // shares 1513 with its column.
            lblDeviceKind.Text = MultiLang.ml.ml_string(1512, "Tipo dispositivo");
            lblKind.Text = MultiLang.ml.ml_string(875, "Dispositivo");
            lblManufacturer.Text = MultiLang.ml.ml_string(1513, "Produttore");
            // The three thermostat index labels use texts 1515, 1516 and 1514, for setpoint,
            // measured temperature and mode.
            lblThermostatPID_ActualSetpoint.Text = MultiLang.ml.ml_string(1515, "Indice oggetto di comunicazione 'Setpoint corrente'");
            lblThermostatPID_ActualTemperature.Text = MultiLang.ml.ml_string(1516, "Indice oggetto di comunicazione 'Temperatura misurata'");
            lblThermostatPID_ThermostatModeState.Text = MultiLang.ml.ml_string(1514, "Indice oggetto di comunicazione 'Modalità di funzionamento'");
        }

        /// <summary>
        /// Generato quando il form viene distrutto (elimina riferimento all'MLRuntime)
        /// </summary>
        public void LogicsConfiguration_Disposed(object sender, EventArgs e)
        {
            // This must remove the same method the constructor added, otherwise the static event
            // keeps calling into a disposed form.
            MLRuntime.MLRuntime.LanguageChanged -= new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
        }

#endregion

#region "DEVICE BUTTONS EVENTS"

        /// <summary>
        /// Raddoppia gli apici per l'uso in un letterale SQL
        /// </summary>
        private static string SqlText(string value)
        {
            // Example: "l'utente" becomes "l''utente". Null stays null, and string concatenation
            // then puts nothing between the quotes.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Aggiunge un nuovo Device e quindi un nuovo record sulla tabella KNOW_DEVICES
        /// </summary>
        private void btnNew_Click(object sender, System.EventArgs e)
        {
            // Any failure is logged. Steps already done stay done: if the INSERT batch throws, the
            // saved device stays without its three mapping rows and the grid is not re-bound.
            try
            {
                // Creo un nuovo device
                BIG.Database.Classes.BIGKnownDeviceDB kd = new BIG.Database.Classes.BIGKnownDeviceDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                // The new entry starts with placeholder values that the user overwrites in the
                // detail panel.
                kd.DeviceDescription = "Thermostat";
                // The default manufacturer is not empty, so it passes the empty check in
                // txtManufacturer_Leave even if the user leaves the field untouched.
                kd.Manufacturer = "Manufacturer";
                kd.DeviceType = 0;
                // 16 is hex 10, which the version boxes show as "1" and "0".
                kd.ProgramVersion = 16;
                // Family Thermostat makes FocusedRowChanged show the thermostat panel and load the
                // three indices for the new device.
                kd.DeviceFamily = EnumsAll.DeviceFamily.Thermostat;
                kd.UserDefined = true;
                // Saved before the mapping rows are built, since those rows use kd.ID.
                kd.SaveChanges(Globals.CurrentUserLogged.Username);
                // The new entry reaches the grid only when the data source is bound again below.
                // Until then the grid still shows the old rows.
                Globals.BigQuery.AddKnownDevice(kd);

                // Aggiunta di default termostato
                List<string> sql = new List<string>();
                // Three mapping rows, all with index 0 and FROMDATABANK=1. The detail view only
                // reads rows with FROMDATABANK=1 and these DESCRIPTION values, so the two places
                // must stay in step. If a kind lookup failed at load, the row is written with
                // ID_DEVICE_KIND 0.
                sql.Add("INSERT INTO [MELVETO_DEVICE_DEVICE_KIND] ([ID_DEVICE_KIND],[ID_MELVETO_DEVICE],[PROPERTY_IDENTIFICATION],[DESCRIPTION],[USERNAME],[TIMESTAMP],[FROMDATABANK]) VALUES (" +
                    deviceKind_9001_Temperature.ToString() + "," + kd.ID.ToString() + ",0,'ThermostatPID_ActualTemperature','" + SqlText(Globals.CurrentUserLogged.Username) + 
                    "',GETDATE(),1);");
                sql.Add("INSERT INTO [MELVETO_DEVICE_DEVICE_KIND] ([ID_DEVICE_KIND],[ID_MELVETO_DEVICE],[PROPERTY_IDENTIFICATION],[DESCRIPTION],[USERNAME],[TIMESTAMP],[FROMDATABANK]) VALUES (" +
                    deviceKind_9001_Setpoint.ToString() + "," + kd.ID.ToString() + ",0,'ThermostatPID_ActualSetpoint','" + SqlText(Globals.CurrentUserLogged.Username) + 
                    "',GETDATE(),1);");
                sql.Add("INSERT INTO [MELVETO_DEVICE_DEVICE_KIND] ([ID_DEVICE_KIND],[ID_MELVETO_DEVICE],[PROPERTY_IDENTIFICATION],[DESCRIPTION],[USERNAME],[TIMESTAMP],[FROMDATABANK]) VALUES (" +
                    deviceKind_20102.ToString() + "," + kd.ID.ToString() + ",0,'ThermostatPID_ThermostatModeState','" + SqlText(Globals.CurrentUserLogged.Username) + 
                    "',GETDATE(),1);");
                // The three INSERTs are sent in one call. SaveChanges has already written the
                // device row, so that row exists whatever this call does.
                Globals.BigQuery.ExecuteNonQueryRequest(sql, 30);
                sql.Clear(); sql = null;

                // Refresh della datagrid e setta il focus sull'ultimo elemento
                grdDeviceGridControl.DataSource = Globals.BigQuery.GetKnownDeviceUserDefined();
                // Reassigning DataSource and then calling RefreshDataSource makes the view read
                // the list again, new entry included, before the last row is focused.
                grdDeviceGridControl.RefreshDataSource();
                // The new device is expected at the end of the list, so focusing the last row
                // selects it and loads its details.
                grdDeviceGridView.FocusedRowHandle = grdDeviceGridView.RowCount - 1;
            }
            catch (Exception ex)
            {
                // Non Abort the program!!
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "btnNew_Click", ex.Message);
            }
        }

        /// <summary>
        /// Cancella il device selezionato
        /// </summary>
        private void btnDelete_Click(object sender, System.EventArgs e)
        {
            // Errors are logged only. If the database delete throws, the fields are not cleared
            // and the grid row stays.
            try
            {
                // Nothing happens on an empty grid.
                if (grdDeviceGridView.RowCount > 0)
                {
                    // Cercalo nella lista e cancellalo
                    int index = Globals.BigQuery.GetKnownDeviceUserDefined().FindIndex(kd => kd.ID == Convert.ToInt32(grdDeviceGridView.GetFocusedRowCellValue(grdDevice_Col_Guid)));
                    // When the focused ID matches no entry, nothing is deleted from the database,
                    // but the fields below are still cleared and the grid row is still removed.
                    if (index > -1)
                    {
                        // The database row is deleted first, then the entry is dropped from the
                        // in-memory list. The ID is read from the grid again, which still holds
                        // the row at this point.
                        Globals.BigQuery.GetKnownDeviceUserDefined()[index].Delete(Globals.CurrentUserLogged.Username);
                        // RemoveKnownDevice takes the device ID, not the list index. Until
                        // DeleteRow below, the grid row is still focused, so the same ID is read.
                        Globals.BigQuery.RemoveKnownDevice(Convert.ToInt32(grdDeviceGridView.GetFocusedRowCellValue(grdDevice_Col_Guid)));
                    }

                    // The fields are cleared under the guard, so no Leave handler tries to save
                    // them.
                    AnotherFunctionIsRun = true;

                    // Resetta i campi
                    txtDeviceType.Text = string.Empty;
                    txtManufacturer.Text = string.Empty;
                    txtDeviceType.Text = string.Empty;
                    cboKind.EditValue = -1;

                    AnotherFunctionIsRun = false;

                    // Cancella il dispositivo dalla lista
                    grdDeviceGridView.DeleteRow(grdDeviceGridView.FocusedRowHandle);
                    // Re-runs the focus logic for whichever row is focused now, or disables the
                    // panel when no row is left.
                    grdDeviceGridView_FocusedRowChanged(sender, null);
                }
            }
            catch (Exception ex)
            {
                // Non Abort the program!!
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "btnDelete_Click", ex.Message);
            }
        }

        /// <summary>
        /// Aggiorna il Manufacturer del dispsositivo corrente (1513)
        /// </summary>
        private void txtManufacturer_Leave(object sender, System.EventArgs e)
        {
            try
            {
                // When the guard is up, neither the empty check nor the save runs, so clearing the
                // box in code shows no message.
                if (!AnotherFunctionIsRun)
                {
                    // An empty manufacturer is refused and the field gets focus back. The stored
                    // value stays unchanged.
                    if (txtManufacturer.Text == "")
                    {
                        // Inserisci il valore corretto!
                        System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(1519, "E' necessario definire il produttore del dispositivo!"));
                        // Calling Focus() inside Leave sends the caret back, so the user has to
                        // type a manufacturer before moving on. Nothing is saved on this pass.
                        txtManufacturer.Focus();
                    }
                    else
                    {
                        // Cerca il device
                        int index = Globals.BigQuery.GetKnownDeviceUserDefined().FindIndex(kd => kd.ID == Convert.ToInt32(grdDeviceGridView.GetFocusedRowCellValue(grdDevice_Col_Guid)));
                        // If no entry matches the focused ID, the new text stays in the box but is
                        // neither stored nor shown in the grid.
                        if (index > -1)
                        {
                            // The list entry, the grid cell and the database are updated in that
                            // order. The grid cell is set directly because the data source is not
                            // re-bound.
                            Globals.BigQuery.GetKnownDeviceUserDefined()[index].Manufacturer = txtManufacturer.Text;
                            grdDeviceGridView.SetFocusedRowCellValue(grdDevice_Col_Manufacturer, txtManufacturer.Text);
                            Globals.BigQuery.GetKnownDeviceUserDefined()[index].SaveChanges(Globals.CurrentUserLogged.Username);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Non Abort the program!!
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "txtManufacturer_Leave", ex.Message);
            }
        }
        
        /// <summary>
        /// Aggiorna il tipo del dispsositivo corrente (1512)
        /// </summary>
        private void txtDeviceType_Leave(object sender, System.EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {                    
                    // An empty type is refused the same way as an empty manufacturer: a message,
                    // focus back in the box, and nothing saved.
                    if (txtDeviceType.Text == "")
                    {
                        // Inserisci il valore corretto!
                        System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(1520, "E' necessario definire il tipo del dispositivo!"));
                        txtDeviceType.Focus();
                    }
                    else
                    {
                        int result;
                        // The text is read as hexadecimal: "1A2F" gives 6703. With MaxLength 4 the
                        // largest value is "FFFF" = 65535.
                        if (int.TryParse(txtDeviceType.EditValue.ToString(), System.Globalization.NumberStyles.HexNumber, cultureInfo, out result))
                        {
                            // Cerca il device
                            int index = Globals.BigQuery.GetKnownDeviceUserDefined().FindIndex(kd => kd.ID == Convert.ToInt32(grdDeviceGridView.GetFocusedRowCellValue(grdDevice_Col_Guid)));
                            if (index > -1)
                            {
                                // Saves only when the number actually changed.
                                if (Globals.BigQuery.GetKnownDeviceUserDefined()[index].DeviceType != result)
                                {
                                    Globals.BigQuery.GetKnownDeviceUserDefined()[index].DeviceType = result;
                                    grdDeviceGridView.SetFocusedRowCellValue(grdDevice_Col_DeviceType, result);
                                    Globals.BigQuery.GetKnownDeviceUserDefined()[index].SaveChanges(Globals.CurrentUserLogged.Username);
                                }
                            }
                        }
                        else if(txtDeviceType.Text != "")
                        {
                            // Inserisci il valore corretto!
                            System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(977, "Valore inserito non corretto!!!"));
                            // Invalid text is cleared and nothing is saved, so the stored type is
                            // kept.
                            txtDeviceType.Text = string.Empty;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Non Abort the program!!
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "txtDeviceType_Leave", ex.Message);
            }
        }

        /// <summary>
        /// Stores the communication-object index for the measured temperature. The setpoint and
        /// mode-state handlers below follow the same pattern.
        /// </summary>
        private void txtThermostatPID_ActualTemperature_Leave(object sender, System.EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    // An empty box means no index at all, so a 0 has to be typed explicitly.
                    // FocusedRowChanged shows 0 when no mapping row exists.
                    if (txtThermostatPID_ActualTemperature.Text == "")
                    {
                        // Inserisci il valore corretto!
                        System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(1521, "E' necessario definire l'oggetto di comunicazione 'Temperatura Misurata'!"));
                        txtThermostatPID_ActualTemperature.Focus();
                    }
                    else
                    {
                        int result;
                        // Decimal parse, unlike the device type. MaxLength 3 caps the input at
                        // 999.
                        if (int.TryParse(txtThermostatPID_ActualTemperature.EditValue.ToString(), out result))
                        {
                            // The device ID comes straight from the grid. Unlike the other Leave
                            // handlers, these three do not search the device list before writing.
                            int deviceId = Convert.ToInt32(grdDeviceGridView.GetFocusedRowCellValue(grdDevice_Col_Guid));
                            // Aggiorna tabella definizioni tipologici
                            List<string> sql = new List<string>();
                            // The ADDRESSES_DEVICES match below uses only the device ID and the
                            // old index. When two mappings share an index, as all three do right
                            // after btnNew_Click (all 0), address rows bound to either of them
                            // move to the new value.
                            sql.Add("UPDATE [MELVETO_DEVICE_DEVICE_KIND] SET [PROPERTY_IDENTIFICATION]=" + result.ToString() + ",[USERNAME]='" + SqlText(Globals.CurrentUserLogged.Username) + "',[TIMESTAMP]=GETDATE() WHERE [ID_MELVETO_DEVICE]=" + deviceId.ToString() + " AND [DESCRIPTION]='ThermostatPID_ActualTemperature';");
                            // Address rows are matched by the old index kept in Tag, which moves
                            // the addresses bound to it onto the new index. Example: Tag "3" and
                            // entry "7" set the mapping to 7, and this device's address rows with
                            // index 3 become 7.
                            sql.Add("UPDATE ADDRESSES_DEVICES SET [PROPERTY_IDENTIFICATION]=" + result.ToString() + ",[USERNAME]='" + SqlText(Globals.CurrentUserLogged.Username) + "',[TIMESTAMP]=GETDATE() WHERE ID_DEVICE=" + deviceId.ToString() + " AND [PROPERTY_IDENTIFICATION]=" + txtThermostatPID_ActualTemperature.Tag.ToString() + "");
                            // Both statements go in one call. They run even when the value is
                            // unchanged.
                            Globals.BigQuery.ExecuteNonQueryRequest(sql, 30);
                            sql.Clear(); sql = null;

                            // Tag advances only after the queries have run. If they throw, Tag
                            // keeps the old index, so the next attempt still finds the old rows.
                            txtThermostatPID_ActualTemperature.Tag = txtThermostatPID_ActualTemperature.Text;
                        }
                        else if (txtThermostatPID_ActualTemperature.Text != "")
                        {
                            // Inserisci il valore corretto!
                            System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(977, "Valore inserito non corretto!!!"));
                            // The invalid text is cleared, but Tag keeps the last saved index, so
                            // a later valid entry still moves the right address rows.
                            txtThermostatPID_ActualTemperature.Text = string.Empty;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Non Abort the program!!
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "txtDeviceType_Leave", ex.Message);
            }
        }
        /// <summary>
        /// Same as the temperature handler, for the 'ThermostatPID_ActualSetpoint' mapping.
        /// </summary>
        private void txtThermostatPID_ActualSetpoint_Leave(object sender, System.EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    if (txtThermostatPID_ActualSetpoint.Text == "")
                    {
                        // Inserisci il valore corretto!
                        System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(1522, "E' necessario definire l'oggetto di comunicazione 'Setpoint Corrente'!"));
                        txtThermostatPID_ActualSetpoint.Focus();
                    }
                    else
                    {
                        int result;
                        if (int.TryParse(txtThermostatPID_ActualSetpoint.EditValue.ToString(), out result))
                        {
                            int deviceId = Convert.ToInt32(grdDeviceGridView.GetFocusedRowCellValue(grdDevice_Col_Guid));
                            // Aggiorna tabella definizioni tipologici
                            List<string> sql = new List<string>();
                            // Only the DESCRIPTION value differs from the temperature statement.
                            // The device ID and the new index are put into the text the same way.
                            sql.Add("UPDATE [MELVETO_DEVICE_DEVICE_KIND] SET [PROPERTY_IDENTIFICATION]=" + result.ToString() + ",[USERNAME]='" + SqlText(Globals.CurrentUserLogged.Username) + "',[TIMESTAMP]=GETDATE() WHERE [ID_MELVETO_DEVICE]=" + deviceId.ToString() + " AND [DESCRIPTION]='ThermostatPID_ActualSetpoint';");
                            // The old index comes from Tag, as in the temperature handler.
                            sql.Add("UPDATE ADDRESSES_DEVICES SET [PROPERTY_IDENTIFICATION]=" + result.ToString() + ",[USERNAME]='" + SqlText(Globals.CurrentUserLogged.Username) + "',[TIMESTAMP]=GETDATE() WHERE ID_DEVICE=" + deviceId.ToString() + " AND [PROPERTY_IDENTIFICATION]=" + txtThermostatPID_ActualSetpoint.Tag.ToString() + "");
                            Globals.BigQuery.ExecuteNonQueryRequest(sql, 30);
                            sql.Clear(); sql = null;

                            txtThermostatPID_ActualSetpoint.Tag = txtThermostatPID_ActualSetpoint.Text;
                        }
                        else if (txtThermostatPID_ActualSetpoint.Text != "")
                        {
                            // Inserisci il valore corretto!
                            System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(977, "Valore inserito non corretto!!!"));
                            // Tag still holds the last saved setpoint index after the box is
                            // cleared.
                            txtThermostatPID_ActualSetpoint.Text = string.Empty;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Non Abort the program!!
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "txtDeviceType_Leave", ex.Message);
            }
        }
        /// <summary>
        /// Same as the temperature handler, for the 'ThermostatPID_ThermostatModeState' mapping.
        /// </summary>
        private void txtThermostatPID_ThermostatModeState_Leave(object sender, System.EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    if (txtThermostatPID_ThermostatModeState.Text == "")
                    {
                        // Inserisci il valore corretto!
                        System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(1523, "E' necessario definire l'oggetto di comunicazione 'Modalità di Funzionamento'!"));
                        txtThermostatPID_ThermostatModeState.Focus();
                    }
                    else
                    {
                        int result;
                        if (int.TryParse(txtThermostatPID_ThermostatModeState.EditValue.ToString(), out result))
                        {
                            int deviceId = Convert.ToInt32(grdDeviceGridView.GetFocusedRowCellValue(grdDevice_Col_Guid));
                            // Aggiorna tabella definizioni tipologici
                            List<string> sql = new List<string>();
                            // Targets the 'ThermostatPID_ThermostatModeState' mapping, the row
                            // btnNew_Click created using deviceKind_20102.
                            sql.Add("UPDATE [MELVETO_DEVICE_DEVICE_KIND] SET [PROPERTY_IDENTIFICATION]=" + result.ToString() + ",[USERNAME]='" + SqlText(Globals.CurrentUserLogged.Username) + "',[TIMESTAMP]=GETDATE() WHERE [ID_MELVETO_DEVICE]=" + deviceId.ToString() + " AND [DESCRIPTION]='ThermostatPID_ThermostatModeState';");
                            // The old index comes from Tag, as in the temperature handler.
                            sql.Add("UPDATE ADDRESSES_DEVICES SET [PROPERTY_IDENTIFICATION]=" + result.ToString() + ",[USERNAME]='" + SqlText(Globals.CurrentUserLogged.Username) + "',[TIMESTAMP]=GETDATE() WHERE ID_DEVICE=" + deviceId.ToString() + " AND [PROPERTY_IDENTIFICATION]=" + txtThermostatPID_ThermostatModeState.Tag.ToString() + "");
                            Globals.BigQuery.ExecuteNonQueryRequest(sql, 30);
                            sql.Clear(); sql = null;

                            txtThermostatPID_ThermostatModeState.Tag = txtThermostatPID_ThermostatModeState.Text;
                        }
                        else if (txtThermostatPID_ThermostatModeState.Text != "")
                        {
                            // Inserisci il valore corretto!
                            System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(977, "Valore inserito non corretto!!!"));
                            // Tag still holds the last saved mode-state index after the box is
                            // cleared.
                            txtThermostatPID_ThermostatModeState.Text = string.Empty;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Non Abort the program!!
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "txtDeviceType_Leave", ex.Message);
            }
        }

        /// <summary>
        /// Aggiorna la versione del dispsositivo corrente
        /// </summary>
        private void txtVersion_Leave(object sender, System.EventArgs e)
        {
            // The program version comes from two one-character boxes, read together as a single
            // hex number.
            try
            {
                // The guard also covers the defaulting below, so a programmatic fill never writes
                // "0" into an empty version box.
                if (!AnotherFunctionIsRun)
                {
                    // Empty boxes become "0" and are written back, so the display matches what
                    // gets stored.
                    if (txtVersion1.Text == "") { txtVersion1.Text = "0"; }
                    if (txtVersion2.Text == "") { txtVersion2.Text = "0"; }

                    int result;
                    // Example: "1" and "0" give "10" = 16, and "F" and "F" give 255. Two empty
                    // boxes give 0.
                    if (int.TryParse(txtVersion1.EditValue.ToString() + txtVersion2.EditValue.ToString(), System.Globalization.NumberStyles.HexNumber, cultureInfo, out result))
                    {
                        // Cerca il device
                        int index = Globals.BigQuery.GetKnownDeviceUserDefined().FindIndex(kd => kd.ID == Convert.ToInt32(grdDeviceGridView.GetFocusedRowCellValue(grdDevice_Col_Guid)));
                        if (index > -1)
                        {
                            // The save is skipped when the combined value is unchanged, for
                            // example when "1" and "0" are retyped for a stored 16.
                            if (Globals.BigQuery.GetKnownDeviceUserDefined()[index].ProgramVersion != result)
                            {
                                Globals.BigQuery.GetKnownDeviceUserDefined()[index].ProgramVersion = result;
                                // The grid shows the dotted form, e.g. "1.0", while the entry
                                // stores the integer.
                                grdDeviceGridView.SetFocusedRowCellValue(grdDevice_Col_ProgramVersion, txtVersion1.Text + "." + txtVersion2.Text);
                                Globals.BigQuery.GetKnownDeviceUserDefined()[index].SaveChanges(Globals.CurrentUserLogged.Username);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Non Abort the program!!
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "txtDeviceType_Leave", ex.Message);
            }
        }
        /// <summary>
        /// Limita l'altezza delle row a 30 pixels
        /// </summary>
        private void grdDeviceGridView_CalcRowHeight(object sender, DevExpress.XtraGrid.Views.Grid.RowHeightEventArgs e)
        {
            // Group rows keep their computed height; only data rows are forced to 30.
            if (!(sender as DevExpress.XtraGrid.Views.Grid.GridView).IsGroupRow(e.RowHandle))
            {
                e.RowHeight = 30;
            }
        }

#endregion

#region "Clean Up"

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components holds only designer-created components such as imgCollectionDeviceFamily.
            // The language handler is released through the Disposed event instead.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // base.Dispose raises the Disposed event, which runs LogicsConfiguration_Disposed and
            // removes the static language subscription.
            base.Dispose(disposing);
        }

#endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DevicesConfiguration));
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.pnWorkArea = new DevExpress.XtraEditors.PanelControl();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.grpSelectedDeviceDetails = new DevExpress.XtraEditors.GroupControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.txtVersion2 = new DevExpress.XtraEditors.TextEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.txtVersion1 = new DevExpress.XtraEditors.TextEdit();
            this.lblVersion = new DevExpress.XtraEditors.LabelControl();
            this.panelThermostat = new System.Windows.Forms.Panel();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.txtThermostatPID_ThermostatModeState = new DevExpress.XtraEditors.TextEdit();
            this.lblThermostatPID_ThermostatModeState = new DevExpress.XtraEditors.LabelControl();
            this.txtThermostatPID_ActualSetpoint = new DevExpress.XtraEditors.TextEdit();
            this.lblThermostatPID_ActualSetpoint = new DevExpress.XtraEditors.LabelControl();
            this.txtThermostatPID_ActualTemperature = new DevExpress.XtraEditors.TextEdit();
            this.lblThermostatPID_ActualTemperature = new DevExpress.XtraEditors.LabelControl();
            this.txtDeviceType = new DevExpress.XtraEditors.TextEdit();
            this.lblDeviceKind = new DevExpress.XtraEditors.LabelControl();
            this.cboKind = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblKind = new DevExpress.XtraEditors.LabelControl();
            this.txtManufacturer = new DevExpress.XtraEditors.TextEdit();
            this.lblManufacturer = new DevExpress.XtraEditors.LabelControl();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.grdDeviceGridControl = new DevExpress.XtraGrid.GridControl();
            this.grdDeviceGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.panelControl3 = new DevExpress.XtraEditors.PanelControl();
            this.btnDelete = new DevExpress.XtraEditors.SimpleButton();
            this.btnNew = new DevExpress.XtraEditors.SimpleButton();
            this.pnButtons = new DevExpress.XtraEditors.PanelControl();
            this.btnEsc = new DevExpress.XtraEditors.SimpleButton();
            this.imgCollectionDeviceFamily = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnWorkArea)).BeginInit();
            this.pnWorkArea.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grpSelectedDeviceDetails)).BeginInit();
            this.grpSelectedDeviceDetails.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtVersion2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtVersion1.Properties)).BeginInit();
            this.panelThermostat.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtThermostatPID_ThermostatModeState.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtThermostatPID_ActualSetpoint.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtThermostatPID_ActualTemperature.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboKind.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtManufacturer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdDeviceGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdDeviceGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).BeginInit();
            this.panelControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnButtons)).BeginInit();
            this.pnButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgCollectionDeviceFamily)).BeginInit();
            this.SuspendLayout();
            // 
            // ribbon
            // 
            resources.ApplyResources(this.ribbon, "ribbon");
            this.ribbon.ExpandCollapseItem.Id = 0;
            this.ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbon.ExpandCollapseItem});
            this.ribbon.MaxItemId = 1;
            this.ribbon.Name = "ribbon";
            this.ribbon.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2007;
            this.ribbon.ShowCategoryInCaption = false;
            this.ribbon.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Hide;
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
            this.clientPanel.Controls.Add(this.pnWorkArea);
            this.clientPanel.Controls.Add(this.pnButtons);
            resources.ApplyResources(this.clientPanel, "clientPanel");
            this.clientPanel.Name = "clientPanel";
            // 
            // pnWorkArea
            // 
            this.pnWorkArea.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnWorkArea.Controls.Add(this.panelControl2);
            this.pnWorkArea.Controls.Add(this.panelControl1);
            resources.ApplyResources(this.pnWorkArea, "pnWorkArea");
            this.pnWorkArea.Name = "pnWorkArea";
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.grpSelectedDeviceDetails);
            resources.ApplyResources(this.panelControl2, "panelControl2");
            this.panelControl2.Name = "panelControl2";
            // 
            // grpSelectedDeviceDetails
            // 
            this.grpSelectedDeviceDetails.AppearanceCaption.Font = ((System.Drawing.Font)(resources.GetObject("grpSelectedDeviceDetails.AppearanceCaption.Font")));
            this.grpSelectedDeviceDetails.AppearanceCaption.ForeColor = ((System.Drawing.Color)(resources.GetObject("grpSelectedDeviceDetails.AppearanceCaption.ForeColor")));
            this.grpSelectedDeviceDetails.AppearanceCaption.Options.UseFont = true;
            this.grpSelectedDeviceDetails.AppearanceCaption.Options.UseForeColor = true;
            this.grpSelectedDeviceDetails.Controls.Add(this.labelControl2);
            this.grpSelectedDeviceDetails.Controls.Add(this.txtVersion2);
            this.grpSelectedDeviceDetails.Controls.Add(this.labelControl1);
            this.grpSelectedDeviceDetails.Controls.Add(this.txtVersion1);
            this.grpSelectedDeviceDetails.Controls.Add(this.lblVersion);
            this.grpSelectedDeviceDetails.Controls.Add(this.panelThermostat);
            this.grpSelectedDeviceDetails.Controls.Add(this.txtDeviceType);
            this.grpSelectedDeviceDetails.Controls.Add(this.lblDeviceKind);
            this.grpSelectedDeviceDetails.Controls.Add(this.cboKind);
            this.grpSelectedDeviceDetails.Controls.Add(this.lblKind);
            this.grpSelectedDeviceDetails.Controls.Add(this.txtManufacturer);
            this.grpSelectedDeviceDetails.Controls.Add(this.lblManufacturer);
            resources.ApplyResources(this.grpSelectedDeviceDetails, "grpSelectedDeviceDetails");
            this.grpSelectedDeviceDetails.Name = "grpSelectedDeviceDetails";
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl2.Appearance.Font")));
            this.labelControl2.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelControl2.Appearance.ForeColor")));
            this.labelControl2.Appearance.Options.UseFont = true;
            this.labelControl2.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.Name = "labelControl2";
            // 
            // txtVersion2
            // 
            resources.ApplyResources(this.txtVersion2, "txtVersion2");
            this.txtVersion2.MenuManager = this.ribbon;
            this.txtVersion2.Name = "txtVersion2";
            this.txtVersion2.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtVersion2.Properties.Appearance.Font")));
            this.txtVersion2.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("txtVersion2.Properties.Appearance.ForeColor")));
            this.txtVersion2.Properties.Appearance.Options.UseFont = true;
            this.txtVersion2.Properties.Appearance.Options.UseForeColor = true;
            this.txtVersion2.Properties.Mask.EditMask = resources.GetString("txtVersion2.Properties.Mask.EditMask");
            this.txtVersion2.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("txtVersion2.Properties.Mask.MaskType")));
            this.txtVersion2.Properties.MaxLength = 1;
            this.txtVersion2.Leave += new System.EventHandler(this.txtVersion_Leave);
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl1.Appearance.Font")));
            this.labelControl1.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelControl1.Appearance.ForeColor")));
            this.labelControl1.Appearance.Options.UseFont = true;
            this.labelControl1.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // 
            // txtVersion1
            // 
            resources.ApplyResources(this.txtVersion1, "txtVersion1");
            this.txtVersion1.MenuManager = this.ribbon;
            this.txtVersion1.Name = "txtVersion1";
            this.txtVersion1.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtVersion1.Properties.Appearance.Font")));
            this.txtVersion1.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("txtVersion1.Properties.Appearance.ForeColor")));
            this.txtVersion1.Properties.Appearance.Options.UseFont = true;
            this.txtVersion1.Properties.Appearance.Options.UseForeColor = true;
            this.txtVersion1.Properties.Mask.EditMask = resources.GetString("txtVersion1.Properties.Mask.EditMask");
            this.txtVersion1.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("txtVersion1.Properties.Mask.MaskType")));
            this.txtVersion1.Properties.MaxLength = 1;
            this.txtVersion1.Leave += new System.EventHandler(this.txtVersion_Leave);
            // 
            // lblVersion
            // 
            this.lblVersion.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblVersion.Appearance.Font")));
            this.lblVersion.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblVersion.Appearance.ForeColor")));
            this.lblVersion.Appearance.Options.UseFont = true;
            this.lblVersion.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblVersion, "lblVersion");
            this.lblVersion.Name = "lblVersion";
            // 
            // panelThermostat
            // 
            this.panelThermostat.Controls.Add(this.labelControl5);
            this.panelThermostat.Controls.Add(this.labelControl4);
            this.panelThermostat.Controls.Add(this.labelControl3);
            this.panelThermostat.Controls.Add(this.txtThermostatPID_ThermostatModeState);
            this.panelThermostat.Controls.Add(this.lblThermostatPID_ThermostatModeState);
            this.panelThermostat.Controls.Add(this.txtThermostatPID_ActualSetpoint);
            this.panelThermostat.Controls.Add(this.lblThermostatPID_ActualSetpoint);
            this.panelThermostat.Controls.Add(this.txtThermostatPID_ActualTemperature);
            this.panelThermostat.Controls.Add(this.lblThermostatPID_ActualTemperature);
            resources.ApplyResources(this.panelThermostat, "panelThermostat");
            this.panelThermostat.Name = "panelThermostat";
            // 
            // labelControl5
            // 
            this.labelControl5.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl5.Appearance.Font")));
            this.labelControl5.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelControl5.Appearance.ForeColor")));
            this.labelControl5.Appearance.Options.UseFont = true;
            this.labelControl5.Appearance.Options.UseForeColor = true;
            this.labelControl5.Appearance.Options.UseTextOptions = true;
            this.labelControl5.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            resources.ApplyResources(this.labelControl5, "labelControl5");
            this.labelControl5.Name = "labelControl5";
            // 
            // labelControl4
            // 
            this.labelControl4.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl4.Appearance.Font")));
            this.labelControl4.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelControl4.Appearance.ForeColor")));
            this.labelControl4.Appearance.Options.UseFont = true;
            this.labelControl4.Appearance.Options.UseForeColor = true;
            this.labelControl4.Appearance.Options.UseTextOptions = true;
            this.labelControl4.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            resources.ApplyResources(this.labelControl4, "labelControl4");
            this.labelControl4.Name = "labelControl4";
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl3.Appearance.Font")));
            this.labelControl3.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelControl3.Appearance.ForeColor")));
            this.labelControl3.Appearance.Options.UseFont = true;
            this.labelControl3.Appearance.Options.UseForeColor = true;
            this.labelControl3.Appearance.Options.UseTextOptions = true;
            this.labelControl3.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            resources.ApplyResources(this.labelControl3, "labelControl3");
            this.labelControl3.Name = "labelControl3";
            // 
            // txtThermostatPID_ThermostatModeState
            // 
            resources.ApplyResources(this.txtThermostatPID_ThermostatModeState, "txtThermostatPID_ThermostatModeState");
            this.txtThermostatPID_ThermostatModeState.MenuManager = this.ribbon;
            this.txtThermostatPID_ThermostatModeState.Name = "txtThermostatPID_ThermostatModeState";
            this.txtThermostatPID_ThermostatModeState.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtThermostatPID_ThermostatModeState.Properties.Appearance.Font")));
            this.txtThermostatPID_ThermostatModeState.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("txtThermostatPID_ThermostatModeState.Properties.Appearance.ForeColor")));
            this.txtThermostatPID_ThermostatModeState.Properties.Appearance.Options.UseFont = true;
            this.txtThermostatPID_ThermostatModeState.Properties.Appearance.Options.UseForeColor = true;
            this.txtThermostatPID_ThermostatModeState.Properties.Appearance.Options.UseTextOptions = true;
            this.txtThermostatPID_ThermostatModeState.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.txtThermostatPID_ThermostatModeState.Properties.Mask.EditMask = resources.GetString("txtThermostatPID_ThermostatModeState.Properties.Mask.EditMask");
            this.txtThermostatPID_ThermostatModeState.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("txtThermostatPID_ThermostatModeState.Properties.Mask.MaskType")));
            this.txtThermostatPID_ThermostatModeState.Properties.MaxLength = 3;
            this.txtThermostatPID_ThermostatModeState.Leave += new System.EventHandler(this.txtThermostatPID_ThermostatModeState_Leave);
            // 
            // lblThermostatPID_ThermostatModeState
            // 
            this.lblThermostatPID_ThermostatModeState.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblThermostatPID_ThermostatModeState.Appearance.Font")));
            this.lblThermostatPID_ThermostatModeState.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblThermostatPID_ThermostatModeState.Appearance.ForeColor")));
            this.lblThermostatPID_ThermostatModeState.Appearance.Options.UseFont = true;
            this.lblThermostatPID_ThermostatModeState.Appearance.Options.UseForeColor = true;
            this.lblThermostatPID_ThermostatModeState.Appearance.Options.UseTextOptions = true;
            this.lblThermostatPID_ThermostatModeState.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            resources.ApplyResources(this.lblThermostatPID_ThermostatModeState, "lblThermostatPID_ThermostatModeState");
            this.lblThermostatPID_ThermostatModeState.Name = "lblThermostatPID_ThermostatModeState";
            // 
            // txtThermostatPID_ActualSetpoint
            // 
            resources.ApplyResources(this.txtThermostatPID_ActualSetpoint, "txtThermostatPID_ActualSetpoint");
            this.txtThermostatPID_ActualSetpoint.MenuManager = this.ribbon;
            this.txtThermostatPID_ActualSetpoint.Name = "txtThermostatPID_ActualSetpoint";
            this.txtThermostatPID_ActualSetpoint.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtThermostatPID_ActualSetpoint.Properties.Appearance.Font")));
            this.txtThermostatPID_ActualSetpoint.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("txtThermostatPID_ActualSetpoint.Properties.Appearance.ForeColor")));
            this.txtThermostatPID_ActualSetpoint.Properties.Appearance.Options.UseFont = true;
            this.txtThermostatPID_ActualSetpoint.Properties.Appearance.Options.UseForeColor = true;
            this.txtThermostatPID_ActualSetpoint.Properties.Appearance.Options.UseTextOptions = true;
            this.txtThermostatPID_ActualSetpoint.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.txtThermostatPID_ActualSetpoint.Properties.Mask.EditMask = resources.GetString("txtThermostatPID_ActualSetpoint.Properties.Mask.EditMask");
            this.txtThermostatPID_ActualSetpoint.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("txtThermostatPID_ActualSetpoint.Properties.Mask.MaskType")));
            this.txtThermostatPID_ActualSetpoint.Properties.MaxLength = 3;
            this.txtThermostatPID_ActualSetpoint.Leave += new System.EventHandler(this.txtThermostatPID_ActualSetpoint_Leave);
            // 
            // lblThermostatPID_ActualSetpoint
            // 
            this.lblThermostatPID_ActualSetpoint.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblThermostatPID_ActualSetpoint.Appearance.Font")));
            this.lblThermostatPID_ActualSetpoint.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblThermostatPID_ActualSetpoint.Appearance.ForeColor")));
            this.lblThermostatPID_ActualSetpoint.Appearance.Options.UseFont = true;
            this.lblThermostatPID_ActualSetpoint.Appearance.Options.UseForeColor = true;
            this.lblThermostatPID_ActualSetpoint.Appearance.Options.UseTextOptions = true;
            this.lblThermostatPID_ActualSetpoint.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            resources.ApplyResources(this.lblThermostatPID_ActualSetpoint, "lblThermostatPID_ActualSetpoint");
            this.lblThermostatPID_ActualSetpoint.Name = "lblThermostatPID_ActualSetpoint";
            // 
            // txtThermostatPID_ActualTemperature
            // 
            resources.ApplyResources(this.txtThermostatPID_ActualTemperature, "txtThermostatPID_ActualTemperature");
            this.txtThermostatPID_ActualTemperature.MenuManager = this.ribbon;
            this.txtThermostatPID_ActualTemperature.Name = "txtThermostatPID_ActualTemperature";
            this.txtThermostatPID_ActualTemperature.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtThermostatPID_ActualTemperature.Properties.Appearance.Font")));
            this.txtThermostatPID_ActualTemperature.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("txtThermostatPID_ActualTemperature.Properties.Appearance.ForeColor")));
            this.txtThermostatPID_ActualTemperature.Properties.Appearance.Options.UseFont = true;
            this.txtThermostatPID_ActualTemperature.Properties.Appearance.Options.UseForeColor = true;
            this.txtThermostatPID_ActualTemperature.Properties.Appearance.Options.UseTextOptions = true;
            this.txtThermostatPID_ActualTemperature.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.txtThermostatPID_ActualTemperature.Properties.Mask.EditMask = resources.GetString("txtThermostatPID_ActualTemperature.Properties.Mask.EditMask");
            this.txtThermostatPID_ActualTemperature.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("txtThermostatPID_ActualTemperature.Properties.Mask.MaskType")));
            this.txtThermostatPID_ActualTemperature.Properties.MaxLength = 3;
            this.txtThermostatPID_ActualTemperature.Leave += new System.EventHandler(this.txtThermostatPID_ActualTemperature_Leave);
            // 
            // lblThermostatPID_ActualTemperature
            // 
            this.lblThermostatPID_ActualTemperature.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblThermostatPID_ActualTemperature.Appearance.Font")));
            this.lblThermostatPID_ActualTemperature.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblThermostatPID_ActualTemperature.Appearance.ForeColor")));
            this.lblThermostatPID_ActualTemperature.Appearance.Options.UseFont = true;
            this.lblThermostatPID_ActualTemperature.Appearance.Options.UseForeColor = true;
            this.lblThermostatPID_ActualTemperature.Appearance.Options.UseTextOptions = true;
            this.lblThermostatPID_ActualTemperature.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            resources.ApplyResources(this.lblThermostatPID_ActualTemperature, "lblThermostatPID_ActualTemperature");
            this.lblThermostatPID_ActualTemperature.Name = "lblThermostatPID_ActualTemperature";
            // 
            // txtDeviceType
            // 
            resources.ApplyResources(this.txtDeviceType, "txtDeviceType");
            this.txtDeviceType.MenuManager = this.ribbon;
            this.txtDeviceType.Name = "txtDeviceType";
            this.txtDeviceType.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtDeviceType.Properties.Appearance.Font")));
            this.txtDeviceType.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("txtDeviceType.Properties.Appearance.ForeColor")));
            this.txtDeviceType.Properties.Appearance.Options.UseFont = true;
            this.txtDeviceType.Properties.Appearance.Options.UseForeColor = true;
            this.txtDeviceType.Properties.Mask.EditMask = resources.GetString("txtDeviceType.Properties.Mask.EditMask");
            this.txtDeviceType.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("txtDeviceType.Properties.Mask.MaskType")));
            this.txtDeviceType.Properties.MaxLength = 4;
            this.txtDeviceType.Leave += new System.EventHandler(this.txtDeviceType_Leave);
            // 
            // lblDeviceKind
            // 
            this.lblDeviceKind.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblDeviceKind.Appearance.Font")));
            this.lblDeviceKind.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblDeviceKind.Appearance.ForeColor")));
            this.lblDeviceKind.Appearance.Options.UseFont = true;
            this.lblDeviceKind.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblDeviceKind, "lblDeviceKind");
            this.lblDeviceKind.Name = "lblDeviceKind";
            // 
            // cboKind
            // 
            resources.ApplyResources(this.cboKind, "cboKind");
            this.cboKind.MenuManager = this.ribbon;
            this.cboKind.Name = "cboKind";
            this.cboKind.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cboKind.Properties.Appearance.Font")));
            this.cboKind.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboKind.Properties.Appearance.ForeColor")));
            this.cboKind.Properties.Appearance.Options.UseFont = true;
            this.cboKind.Properties.Appearance.Options.UseForeColor = true;
            this.cboKind.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("cboKind.Properties.AppearanceDisabled.Font")));
            this.cboKind.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboKind.Properties.AppearanceDisabled.ForeColor")));
            this.cboKind.Properties.AppearanceDisabled.Options.UseFont = true;
            this.cboKind.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.cboKind.Properties.AppearanceDropDown.Font = ((System.Drawing.Font)(resources.GetObject("cboKind.Properties.AppearanceDropDown.Font")));
            this.cboKind.Properties.AppearanceDropDown.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboKind.Properties.AppearanceDropDown.ForeColor")));
            this.cboKind.Properties.AppearanceDropDown.Options.UseFont = true;
            this.cboKind.Properties.AppearanceDropDown.Options.UseForeColor = true;
            this.cboKind.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("cboKind.Properties.AppearanceFocused.Font")));
            this.cboKind.Properties.AppearanceFocused.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboKind.Properties.AppearanceFocused.ForeColor")));
            this.cboKind.Properties.AppearanceFocused.Options.UseFont = true;
            this.cboKind.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.cboKind.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("cboKind.Properties.AppearanceReadOnly.Font")));
            this.cboKind.Properties.AppearanceReadOnly.ForeColor = ((System.Drawing.Color)(resources.GetObject("cboKind.Properties.AppearanceReadOnly.ForeColor")));
            this.cboKind.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.cboKind.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.cboKind.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cboKind.Properties.Buttons"))))});
            this.cboKind.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // lblKind
            // 
            this.lblKind.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblKind.Appearance.Font")));
            this.lblKind.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblKind.Appearance.ForeColor")));
            this.lblKind.Appearance.Options.UseFont = true;
            this.lblKind.Appearance.Options.UseForeColor = true;
            this.lblKind.Appearance.Options.UseTextOptions = true;
            this.lblKind.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            resources.ApplyResources(this.lblKind, "lblKind");
            this.lblKind.Name = "lblKind";
            // 
            // txtManufacturer
            // 
            resources.ApplyResources(this.txtManufacturer, "txtManufacturer");
            this.txtManufacturer.MenuManager = this.ribbon;
            this.txtManufacturer.Name = "txtManufacturer";
            this.txtManufacturer.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtManufacturer.Properties.Appearance.Font")));
            this.txtManufacturer.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("txtManufacturer.Properties.Appearance.ForeColor")));
            this.txtManufacturer.Properties.Appearance.Options.UseFont = true;
            this.txtManufacturer.Properties.Appearance.Options.UseForeColor = true;
            this.txtManufacturer.Leave += new System.EventHandler(this.txtManufacturer_Leave);
            // 
            // lblManufacturer
            // 
            this.lblManufacturer.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblManufacturer.Appearance.Font")));
            this.lblManufacturer.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblManufacturer.Appearance.ForeColor")));
            this.lblManufacturer.Appearance.Options.UseFont = true;
            this.lblManufacturer.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblManufacturer, "lblManufacturer");
            this.lblManufacturer.Name = "lblManufacturer";
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.grdDeviceGridControl);
            this.panelControl1.Controls.Add(this.panelControl3);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // grdDeviceGridControl
            // 
            resources.ApplyResources(this.grdDeviceGridControl, "grdDeviceGridControl");
            this.grdDeviceGridControl.MainView = this.grdDeviceGridView;
            this.grdDeviceGridControl.MenuManager = this.ribbon;
            this.grdDeviceGridControl.Name = "grdDeviceGridControl";
            this.grdDeviceGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdDeviceGridView});
            // 
            // grdDeviceGridView
            // 
            this.grdDeviceGridView.GridControl = this.grdDeviceGridControl;
            this.grdDeviceGridView.Name = "grdDeviceGridView";
            this.grdDeviceGridView.CalcRowHeight += new DevExpress.XtraGrid.Views.Grid.RowHeightEventHandler(this.grdDeviceGridView_CalcRowHeight);
            // 
            // panelControl3
            // 
            this.panelControl3.Controls.Add(this.btnDelete);
            this.panelControl3.Controls.Add(this.btnNew);
            resources.ApplyResources(this.panelControl3, "panelControl3");
            this.panelControl3.Name = "panelControl3";
            // 
            // btnDelete
            // 
            this.btnDelete.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDelete.Appearance.Font")));
            this.btnDelete.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnDelete.Appearance.ForeColor")));
            this.btnDelete.Appearance.Options.UseFont = true;
            this.btnDelete.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnDelete.ImageOptions.Image")));
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnNew
            // 
            this.btnNew.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnNew.Appearance.Font")));
            this.btnNew.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnNew.Appearance.ForeColor")));
            this.btnNew.Appearance.Options.UseFont = true;
            this.btnNew.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnNew, "btnNew");
            this.btnNew.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnNew.ImageOptions.Image")));
            this.btnNew.Name = "btnNew";
            this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // pnButtons
            // 
            this.pnButtons.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnButtons.Controls.Add(this.btnEsc);
            resources.ApplyResources(this.pnButtons, "pnButtons");
            this.pnButtons.Name = "pnButtons";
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
            // 
            // imgCollectionDeviceFamily
            // 
            this.imgCollectionDeviceFamily.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imgCollectionDeviceFamily.ImageStream")));
            this.imgCollectionDeviceFamily.Images.SetKeyName(0, "ETS_Thermostat_default.png");
            // 
            // DevicesConfiguration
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
            this.Name = "DevicesConfiguration";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.Load += new System.EventHandler(this.DevicesConfiguration_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnWorkArea)).EndInit();
            this.pnWorkArea.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grpSelectedDeviceDetails)).EndInit();
            this.grpSelectedDeviceDetails.ResumeLayout(false);
            this.grpSelectedDeviceDetails.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtVersion2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtVersion1.Properties)).EndInit();
            this.panelThermostat.ResumeLayout(false);
            this.panelThermostat.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtThermostatPID_ThermostatModeState.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtThermostatPID_ActualSetpoint.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtThermostatPID_ActualTemperature.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboKind.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtManufacturer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdDeviceGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdDeviceGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).EndInit();
            this.panelControl3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnButtons)).EndInit();
            this.pnButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgCollectionDeviceFamily)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
