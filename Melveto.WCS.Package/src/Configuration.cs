/*
 * Sets up a KNX configuration window. On load it makes sure a KNX gateway exists, creating one if
 * the query finds none. It takes the gateway as current directly when there is exactly one, and
 * otherwise asks the user through a selection dialog. It then fills four tree lists (areas,
 * environments, devices, address objects) and the ID-to-node hashtables declared below, which the
 * ConfigurationUtilities loaders receive by reference. SetRadioMasterFunctionThermostatLayout
 * reads, and may correct, the thermostat side stored in MASTERFUNCTION_OBJECTS.DOUBLE_THERMOSTAT,
 * and raises IsDataUpdated when it writes. LoadcmbAddressDPT fills the data-format combo together
 * with a map from each format to its combo index.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using DevExpress.XtraEditors;
using DevExpress.XtraNavBar;
using DevExpress.XtraGrid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Grid;
using System.ServiceProcess;

using Melveto.Classes;
using Melveto.WCS.Package;
using BIG.Gateways.Classes;
using BIG.Static.Enum;
using BIG.Static.Models.BIG;
using BIG.Database.Classes;

namespace Melveto.WCS.Package
{
    public partial class Configuration : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        #region declaration

        private System.Collections.Hashtable _objDeviceKinds = new System.Collections.Hashtable();
        /// <summary>
        /// Maps each GATEWAYDATAFORMAT string to the index of its item in cmbAddressDPT.
        /// LoadcmbAddressDPT clears it and refills it in step with the combo, so a value is always
        /// the position at which that format was added.
        /// </summary>
        private System.Collections.Hashtable _objDataFormat = new System.Collections.Hashtable();

        private bool _accessAddressesUpdated = false;
        private bool _newEtsImport = false;
        private bool _anotherFunctionIsRunning = false;
        private TreeListNode _lastParentAreaNode;
        private TreeListNode _lastParentEnvironmentNode;
        private TreeListNode _lastEnvironmentNode;
        private bool _dragEnvironment;
        private bool _dragDevice;
        private bool _dragAddress;
        /// <summary>
        /// Set to true only when SetRadioMasterFunctionThermostatLayout writes a corrected
        /// thermostat position back to the database, so whoever holds the form can tell that stored
        /// data changed during the session.
        /// </summary>
        public bool IsDataUpdated = false;

        private BIGHashTable _eisDevKinds = new BIGHashTable();

        /// <summary>
        /// These node maps and the two below start empty and are passed by reference to
        /// LoadTreeEnvironment and LoadTreeAreas in Configuration_Load; the environment loader
        /// receives _envNodeByIDAddress and _envNodeByIDDevice first, and the area loader is then
        /// handed the same two maps.
        /// </summary>
        private BIGHashTable _areaNodeByIDEnvironment = new BIGHashTable(); //Hashtable: rappresenta l'env e para l'area
        private BIGHashTable _areaNodeByIDMasterFunction = new BIGHashTable(); //Hashtable: rappresenta il mf e para l'area
        private BIGHashTable _envNodeByIDMasterFunction = new BIGHashTable(); //Hashtable: rappresenta il mf e para l'env
        private BIGHashTable _envNodeByIDDevice = new BIGHashTable(); //Hashtable: rappresenta il device e para l'area
        private BIGHashTable _envNodeByIDAddress = new BIGHashTable(); //Hashtable: rappresenta l' address e para l'area

        private BIGHashTable _nodeByIDArea = new BIGHashTable();   //Hashtable: rappresenta l' area  e il suo nodo
        private BIGHashTable _nodeByIDEnvironment = new BIGHashTable();     //Hashtable: rappresenta l' evironment  e il suo nodo

        /// <summary>
        /// Plain Hashtable, unlike the BIGHashTable maps above, because LoadTreeDevices takes it by
        /// reference as a System.Collections.Hashtable.
        /// </summary>
        private System.Collections.Hashtable _deviceNodeByIDDevice = new System.Collections.Hashtable();       //Hashtable: rappresenta il device e il suo nodo
        #endregion

        #region controls
        private System.ComponentModel.IContainer components;
        private RibbonControl ribbon;
        private RibbonStatusBar ribbonStatusBar;
        private PanelControl clientPanel;
        private DevExpress.Utils.ImageCollection imgcolConfiguration;
        private BarButtonItem barButtonItem1;
        private BarButtonItem barButtonItem2;
        private PanelControl pnTrees;
        private PanelControl pnDetails;
        private SimpleButton btnImport;
        private PanelControl pnRightTrees;
        private TreeList trlIndirizziOggetti;
        private TreeList trlAmbienti;
        private PanelControl pnLeftTrees;
        private TreeList trlAree;
        private PanelControl panelControl3;
        private PanelControl panelControl1;
        private TreeList trlDispositivi;
        private PanelControl panelControl4;
        private PanelControl panelControl5;
        private PictureEdit pcBackground;
        private NavBarControl nvgDetails;
        private NavBarGroup nvgAreaDetail;
        private NavBarGroupControlContainer navBarGroupControlContainer1;
        private NavBarGroupControlContainer navBarGroupControlContainer2;
        private NavBarGroupControlContainer deviceContainer;
        private NavBarGroupControlContainer navBarGroupControlContainer4;
        private NavBarGroup nvgEnvironmentDetail;
        private NavBarGroup nvgDeviceDetail;
        private NavBarGroup nvgAddressObjectDetail;
        private NavBarItem navBarItem1;
        private PanelControl pnButtons1;
        private LabelControl lblAreaName;
        private TextEdit txtAreaName;
        private ComboBoxEdit cmbEnvironmentKind;
        private LabelControl lblEnvironmentNumber;
        private TextEdit txtEnvironmentNumber;
        private LabelControl lblEnvironmentKind;
        private LabelControl lblEnvironmentName;
        private TextEdit txtEnvironmentName;
        private ComboBoxEdit cmbDeviceGuestData;
        private LabelControl lblDeviceGuestData;
        private ComboBoxEdit cmbDeviceAccessCode;
        private LabelControl lblDeviceName;
        private LabelControl lblDeviceAccessCode;
        private TextEdit txtDeviceName;
        private LabelControl lblAddressDPT;
        private ComboBoxEdit cmbAddressDPT;
        private LabelControl lblAddressKind;
        private ComboBoxEdit cmbAddressKind;
        private TextEdit txtAddressAddress;
        private LabelControl lblAddressAddress;
        private SimpleButton btnAddressChangeDeviceKind;
        private LabelControl lblEnvironmentDescription;
        private TextEdit txtEnvironmentDescription;
        private LabelControl lblDeviceDescriptions;
        private TextEdit txtDeviceDescriptionA;
        private PopupMenu ppmEnvironments;
        private BarButtonItem btnNewEnvironment;
        private BarManager barManager1;
        private BarButtonItem btnNewCustomEnvironment;
        private BarButtonItem btnDeleteEnvironment;
        private BarButtonItem barButtonItem3;
        private BarToolbarsListItem barToolbarsListItem1;
        private BarSubItem btnNewAreaSubMenu;
        private BarButtonItem btnNewAreaSameLevel;
        private PopupMenu ppmAree;
        private BarButtonItem btnNewAreaUnderLevel;
        private BarButtonItem btnDeleteArea;
        private SimpleButton btnAddressObjectConfiguration;
        private BarButtonItem btnNewMasterZone;
        private BarButtonItem btnNewMasterFunctionAssociated;
        private PopupMenu ppmMasterZone;
        private NavBarGroupControlContainer navBarGroupControlContainer5;
        private LabelControl lblMasterZoneName;
        private TextEdit txtMasterZoneName;
        private NavBarGroup nvgMasterZone;
        private NavBarGroupControlContainer navBarGroupControlContainer6;
        private NavBarGroup nvgMasterFunction;
        private PanelControl pnAssociatedMasterFunction;
        private LabelControl lblMasterZoneMasterFunction;
        private TextEdit txtMasterZoneMasterFunction;
        private LabelControl lblMasterFunctionName;
        private TextEdit txtMasterFunctionName;
        private BarButtonItem btnNewMasterFunctionManual;
        private BarButtonItem btnSetMasterAsMasterDefaultOfChild;
        private BarButtonItem btnSetParentMasterAsHisMasterDefault;
        private BarButtonItem btnSetMasterAsMasterDefaultOfChild2;
        private BarButtonItem btnSetParentMasterAsHisMasterDefault2;
        private PanelControl pnButtons2;
        private SimpleButton btnEsc;
        private PanelControl pnnvgDetails;
        private BarButtonItem barButtonItem4;
        private BarButtonItem btnDeleteParentMasterAsHisMasterDefault2;
        private BarButtonItem btnDeleteParentMasterAsHisMasterDefault;
        private LabelControl lblMasterFunctionDevice;
        /// <summary>
        /// Used as a three-position selector by SetRadioMasterFunctionThermostatLayout: item 0 is
        /// enabled by comparing ThermostatA_NeutralZone, item 1 by ThermostatB_NeutralZone, and
        /// item 2 only when both sides pass.
        /// </summary>
        private RadioGroup radioMasterFunctionThermostat;
        private RadioGroup radioMasterZoneThermostat;
        private LabelControl lblMasterZoneDevice;
        private LabelControl lblDeviceDescriptionAH;
        private TextEdit txtDeviceDescriptionAH;
        private LabelControl lblDeviceDescriptionH;
        private TextEdit txtDeviceDescriptionH;
        private LabelControl lblDeviceDescriptionG;
        private TextEdit txtDeviceDescriptionG;
        private LabelControl lblDeviceDescriptionF;
        private TextEdit txtDeviceDescriptionF;
        private LabelControl lblDeviceDescriptionE;
        private TextEdit txtDeviceDescriptionE;
        private LabelControl lblDeviceDescriptionD;
        private TextEdit txtDeviceDescriptionD;
        private LabelControl lblDeviceDescriptionC;
        private TextEdit txtDeviceDescriptionC;
        private LabelControl lblDeviceDescriptionB;
        private TextEdit txtDeviceDescriptionB;
        private LabelControl lblDeviceDescriptionA;
        private CheckEdit chkMasterFunctionB;
        private CheckEdit chkMasterFunctionC;
        private CheckEdit chkMasterFunctionD;
        private CheckEdit chkMasterFunctionE;
        private CheckEdit chkMasterFunctionF;
        private CheckEdit chkMasterFunctionG;
        private CheckEdit chkMasterFunctionH;
        private CheckEdit chkMasterFunctionAH;
        private CheckEdit chkMasterFunctionA;
        private CheckEdit chkMasterZoneB;
        private CheckEdit chkMasterZoneC;
        private CheckEdit chkMasterZoneD;
        private CheckEdit chkMasterZoneE;
        private CheckEdit chkMasterZoneF;
        private CheckEdit chkMasterZoneG;
        private CheckEdit chkMasterZoneH;
        private CheckEdit chkMasterZoneAH;
        private CheckEdit chkMasterZoneA;
        private TextEdit txtDeviceDescription;
        private LabelControl lblDeviceDescription;
        private PanelControl pnButtons3;
        private SimpleButton btnDownloadTagCode;
        private LabelControl lblNeutralZone;
        private CheckEdit chkNeutralZoneB;
        private CheckEdit chkNeutralZoneA;
        private CheckEdit chkMasterZoneNeutral;
        private LabelControl lblMasterZoneNeutral;
        private CheckEdit chkMasterFunctionNeutral;
        private LabelControl lblMasterFunctionNeutral;
        private SimpleButton btnDeviceDefinition;
        private BarButtonItem btnNewSuite;
        private BarButtonItem btnMFTiming;
        private BarButtonItem btnCreateDevice;
        private BarButtonItem btnCreateAndLinkDevice;
        private PopupMenu ppmDevice;
        private LabelControl lblRele2;
        private TextEdit txtRele2;
        private LabelControl lblRele1;
        private TextEdit txtRele1;
        private SimpleButton btnRele2;
        private SimpleButton btnRele1;
        private BarButtonItem btnDeleteDevice;
        private SimpleButton btnByMeDefinition;
        private PanelControl pnButtons4;
        private SimpleButton btnTemplateFunctionAssignment;
        private SimpleButton btnThermostat;
        private LabelControl lblDoorID;
        private TextEdit txtDoorID;
        private TextEdit txtSaltoDeviceNumber;
        private LabelControl lblSaltoDeviceNumber;
        #endregion

        #region Constructors and destructors
        /// <summary>
        /// The form is sized 20 pixels smaller than the main form in each dimension; for example, a
        /// 1280x800 main form gives a 1260x780 window.
        /// </summary>
        public Configuration(Size SizeOfMainForm)
        {
            this.InitializeComponent();

            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);
            this.Size = new Size(SizeOfMainForm.Width - 20, SizeOfMainForm.Height - 20);

            // The handler is subscribed to the static LanguageChanged event and then called once
            // straight away, so the controls show the current language before the first change
            // ever happens.
            MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
            this.ml_UpdateControls();

            this.Disposed += new EventHandler(Configuration_Disposed);
        }
        #endregion
        #region Form Event Handlers

        /// <summary>
        /// Load order matters here: the current gateway must be settled first, then tree settings,
        /// then tree data, then the combos, and only then is the client panel shown again. Any
        /// exception is only logged, and the method returns without rethrowing.
        /// </summary>
        private void Configuration_Load(object sender, System.EventArgs e)
        {
            // Declared null outside the try so the cleanup further down can test addresses before
            // clearing it.
            List<BIGAddressDB> addresses = null;
            List<BIGGatewayDB> gates = null;
            List<BIGCustomInterfaceDB> customIfaces = null;
            try
            {
                //Carico il gateway iniziale
                Globals.BigQuery.GetGatewaysByKind(GatewayKind.KNX, out gates);
                //se si clikka su X la configurazione non va avanti            
                if (gates.Count == 0)
                {
                    string StrError;
                    // Runs only when no KNX gateway was found. It creates one on port 6501 and
                    // then queries again, so that gates holds the new row before the count check
                    // below.
                    BIG.Gateways.Classes.BIGGatewayServer.CreateNewFinalGateway(true, Globals.BigQuery.ConnectionString, "", 6501, "Falcon Gateway - WCS", GatewayKind.KNX, out StrError);
                    Globals.BigQuery.GetGatewaysByKind(GatewayKind.KNX, out gates);
                }
                // With exactly one gateway its ID, description and instance GUID become the
                // current globals without asking. Any other count, including zero when creation
                // produced nothing, goes to the selection dialog.
                if (gates.Count == 1)
                {
                    Globals.CurrentFalconGatewayID = gates[0].ID;
                    Globals.CurrentFalconGatewayDescription = gates[0].Description;
                    Globals.CurrentFalconGatewayInstanceGuid = gates[0].InstanceGUID;
                }
                else
                {
                    GatewaySelection frmGatewaySelection = new GatewaySelection();
                    frmGatewaySelection.FillComboGateways(ref gates);
                    frmGatewaySelection.ShowDialog();
                    // If the user does not confirm, the form closes and Load returns before any
                    // tree is loaded.
                    if (!frmGatewaySelection.Confirmation)
                    { 
                        this.Close();
                        return;
                    }
                    frmGatewaySelection.Close();
                    frmGatewaySelection.Dispose();
                }

                // Splits the trees panel in half with a 10 pixel margin; a 900 pixel pnTrees gives
                // a 440 pixel left panel.
                pnLeftTrees.Width = this.pnTrees.Width / 2 - 10;
                // The client panel stays hidden and a waiting message is shown until every tree
                // and combo is filled; both are undone just before the Office licence check.
                clientPanel.Visible = false; //nascondo il contenitore della form
                Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingConfiguration, ConstantsTranslatable.MessagePleaseWait);
                // Column and layout settings are applied to all four trees before any data is
                // loaded into them.
                ConfigurationUtilities.LoadSettingsTreeAreas(trlAree);
                ConfigurationUtilities.LoadSettingsTreeEnvironments(trlAmbienti);
                ConfigurationUtilities.LoadSettingsTreeDevices(trlDispositivi);
                ConfigurationUtilities.LoadSettingsTreeAddressessObject(trlIndirizziOggetti);

                nvgDetails.Enabled = true;
                //Indirizzi
                Globals.BigQuery.GetAddressesByWhereClause("ADDRESSES.IsVariable=0", out addresses);
                // Devices of every family are loaded first. Then only non-variable addresses
                // (IsVariable=0) go into the address tree, starting from its root with parent ID
                // -1.
                ConfigurationUtilities.LoadTreeDevices(trlDispositivi, DeviceFamily.All, ref _deviceNodeByIDDevice, false);
                ConfigurationUtilities.LoadTreeAddressesObject(trlIndirizziOggetti, trlIndirizziOggetti.Nodes.ParentNode, -1, ref addresses, true);
                // The environment tree is filled before the area tree, because the area loader is
                // handed the address and device maps that this call fills.
                ConfigurationUtilities.LoadTreeEnvironment(trlAmbienti, ref _envNodeByIDAddress, ref _envNodeByIDDevice, ref _envNodeByIDMasterFunction, ref _nodeByIDEnvironment);
                ConfigurationUtilities.LoadTreeAreas(trlAree, ref _areaNodeByIDEnvironment, ref _areaNodeByIDMasterFunction, ref _envNodeByIDAddress, ref _envNodeByIDDevice, ref _nodeByIDArea, true);

                //Scarico i tempi di utilizzo degli indirizzi
                if (addresses != null)
                {
                    // The address list is needed only to build the address tree, so it is emptied
                    // and released once the trees are loaded.
                    addresses.Clear();
                }
                addresses = null;

                nvgDetails.Enabled = true;

                //Carico il pulsante per attivare le funzioni nei virtual device
                if (Globals.BigQuery.GetCustomInterfacesDBByWhereClause("CUSTOM_INTERFACE.VIRTUAL = 1", out customIfaces))
                {
                    // The template assignment button is enabled only when the query succeeds and
                    // returns at least one virtual custom interface. A failed query and an empty
                    // result both disable it.
                    if (customIfaces.Count > 0)
                    {
                        btnTemplateFunctionAssignment.Enabled = true;
                    }
                    else
                    {
                        btnTemplateFunctionAssignment.Enabled = false;
                    }
                }
                else
                {
                    btnTemplateFunctionAssignment.Enabled = false;
                }


                // Both combos are filled after the trees. LoadcmbAddressDPT also rebuilds
                // _objDataFormat.
                LoadcboDeviceKinds();
                LoadcmbAddressDPT();

                this.txtAddressAddress.Properties.ReadOnly = true;

                // Focus is cleared before the first node is focused, so the assignment is a real
                // change even when the first node already had focus.
                this.trlAree.FocusedNode = null;
                trlAree.FocusedNode = trlAree.Nodes.FirstNode;

                // Closes the waiting message opened above and shows the client panel again.
                MainForm.WCSMainForm.CloseFormWaiting();
                this.clientPanel.Visible = true;
                // With an Office licence the first environment kind (index 0) is removed from
                // cmbEnvironmentKind, so the remaining kinds shift down by one index.
                if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Office)
                {
                    this.cmbEnvironmentKind.Properties.Items.RemoveAt(0);
                }

                //se non ci sono gateway o addresses per i device non va avanti
                if (gates.Count == 0 || trlIndirizziOggetti.Nodes.Count == 0)
                {
                    // Without a gateway, or with an empty address tree, the trees, the detail
                    // panel and the buttons that act on devices are disabled, leaving the form
                    // read-only.
                    this.pnTrees.Enabled = false;
                    this.pnnvgDetails.Enabled = false;
                    this.btnByMeDefinition.Enabled = false;
                    this.btnAddressObjectConfiguration.Enabled = false;
                    this.btnThermostat.Enabled = false;
                    this.btnDownloadTagCode.Enabled = false;

                }

                gates.Clear();
                gates = null;
            }
            catch (Exception ex)
            {
                // The null-conditional call means nothing is logged when BigLogger is null; in
                // either case the form stays open.
                Globals.BigLogger?.LogException(ex);
            }

        }

        /// <summary>
        /// Works out which thermostat positions a device may take within a master function: 0 for
        /// side A, 1 for side B, 2 for both. It reads the stored position, enables or disables each
        /// radio item by comparing neutral-zone flags, and, when the stored position becomes
        /// disabled, picks an enabled one and writes it back. Only touch, touch 21814 and 02972
        /// devices are restricted; every other device keeps all three items enabled.
        /// </summary>
        private void SetRadioMasterFunctionThermostatLayout(RadioGroup RadioGroup, BIGMasterFunctionDB MasterFunction, BIGDeviceDB CurrentDevice)
        {
            SqlConnection SqlConn = new SqlConnection();
            try
            {
                SqlConn.ConnectionString = Globals.BigQuery.ConnectionString;
                SqlCommand SqlCom = new SqlCommand();
                SqlCom.Connection = SqlConn;
                SqlCom.CommandType = CommandType.Text;
                SqlConn.Open();

                // All parameters are added once and reused by every query below. @Position is
                // added only just before the UPDATE.
                SqlCom.Parameters.AddWithValue("@IdMasterFunction", MasterFunction.ID);
                SqlCom.Parameters.AddWithValue("@IdDevice", CurrentDevice.ID);
                SqlCom.Parameters.AddWithValue("@IdDoubleThermostat", Globals.IDMelvetoDoubleThermostatDevice);
                SqlCom.Parameters.AddWithValue("@IdThermostat", Globals.IDMelvetoThermostatDevice);
                SqlCom.Parameters.AddWithValue("@IdThermostat02972", Globals.IDMelvetoThermostatDevice02972);
                SqlCom.Parameters.AddWithValue("@IdThermostatTouch", Globals.IDMelvetoThermostatTouchDevice);
                SqlCom.Parameters.AddWithValue("@IdThermostatTouch21814", Globals.IDMelvetoThermostatTouchDevice21814);

                RadioGroup.Visible = true;

                //Imposto abilitato lo stato di tutti i radio: appena trovo qualcosa assegnerò lo stato corretto
                RadioGroup.Enabled = true;
                // Every item is enabled first, so devices outside the thermostat check keep all
                // three choices open.
                RadioGroup.Properties.Items[0].Enabled = true;
                RadioGroup.Properties.Items[1].Enabled = true;
                RadioGroup.Properties.Items[2].Enabled = true;

                //Seleziono la posizione corretta della funzione del device
                SqlCom.CommandText = "SELECT DOUBLE_THERMOSTAT FROM MASTERFUNCTION_OBJECTS WHERE ID_MASTERFUNCTION=@IdMasterFunction AND ID_DEVICE=@IdDevice";
                // When no row matches, ExecuteScalar returns null and Convert.ToInt32 gives 0, so
                // side A is selected. The value is later used as an item index, so it is expected
                // to be 0, 1 or 2.
                int CurrentPosition = Convert.ToInt32(SqlCom.ExecuteScalar());
                RadioGroup.SelectedIndex = CurrentPosition;

                //Verifico sul termostato2V (DUE -> (21814) / UNO -> (02972))
                if (CurrentDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice || 
                    CurrentDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice21814 ||
                    CurrentDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice02972)
                {
                    //Dispositivo Principale
                    if (MasterFunction.Kind == MasterFunctionKind.MainMasterFunction)
                    {
                        // For the main master function, a side stays open only if its neutral flag
                        // equals the function's NeutralArea. For example, A=true, B=false and
                        // NeutralArea=true enable item 0 and disable items 1 and 2.
                        RadioGroup.Properties.Items[0].Enabled = CurrentDevice.ThermostatA_NeutralZone == MasterFunction.NeutralArea;
                        RadioGroup.Properties.Items[1].Enabled = CurrentDevice.ThermostatB_NeutralZone == MasterFunction.NeutralArea;
                        RadioGroup.Properties.Items[2].Enabled = (CurrentDevice.ThermostatA_NeutralZone == MasterFunction.NeutralArea && CurrentDevice.ThermostatB_NeutralZone == MasterFunction.NeutralArea);
                    }
                    //Dispositivo Locale
                    else
                    {
                        //Verifico se c'è il DT
                        SqlCom.CommandText = @"
                            SELECT COUNT(MASTERFUNCTION_OBJECTS.ID) 
                            FROM MASTERFUNCTION_OBJECTS
                                INNER JOIN DEVICES ON DEVICES.ID = MASTERFUNCTION_OBJECTS.ID_DEVICE
                            WHERE 
                                ID_MASTERFUNCTION = @IdMasterFunction AND 
                                DEVICES.ID_MELVETO_DEVICE IN (@IdDoubleThermostat, @IdThermostat, @IdThermostat02972)";

                        //Ci sono lunwith Double Thermostat
                        if (Convert.ToInt32(SqlCom.ExecuteScalar()) > 0)
                        {
                            //Mi sposto su tutti quelli che hanno la stessa zona neutra
                            RadioGroup.Properties.Items[0].Enabled = CurrentDevice.ThermostatA_NeutralZone == false;
                            // When a double thermostat, thermostat or 02972 device shares the
                            // function, only sides whose neutral flag is false stay open. The
                            // count above does not exclude the current device, so a current 02972
                            // device always takes this branch.
                            RadioGroup.Properties.Items[1].Enabled = CurrentDevice.ThermostatB_NeutralZone == false;
                            RadioGroup.Properties.Items[2].Enabled = (CurrentDevice.ThermostatA_NeutralZone == false && CurrentDevice.ThermostatB_NeutralZone == false);
                        }
                        else
                        {
                            //Verifico se ce ne sono 2 con la stessa master function senza il radio
                            SqlCom.CommandText = "SELECT COUNT(MASTERFUNCTION_OBJECTS.ID) FROM MASTERFUNCTION_OBJECTS INNER JOIN DEVICES ON DEVICES.ID=MASTERFUNCTION_OBJECTS.ID_DEVICE WHERE ID_DEVICE<>@IdDevice AND ID_MASTERFUNCTION=@IdMasterFunction AND (DEVICES.ID_MELVETO_DEVICE=@IdThermostatTouch OR DEVICES.ID_MELVETO_DEVICE=@IdThermostatTouch21814 )";
                            // No other touch device shares the function, so both single sides stay
                            // open, and "both" is allowed only when the A and B flags are equal.
                            if (Convert.ToInt32(SqlCom.ExecuteScalar()) == 0)
                            {
                                //Mi sposto su tutti quelli che hanno la stessa zona neutra
                                RadioGroup.Properties.Items[0].Enabled = true;
                                RadioGroup.Properties.Items[1].Enabled = true;
                                RadioGroup.Properties.Items[2].Enabled = CurrentDevice.ThermostatA_NeutralZone == CurrentDevice.ThermostatB_NeutralZone;
                            }
                            else
                            {
                                //Altrimenti mi devo posizionare sull'opposto rispetto a quello che c'è
                                SqlCom.CommandText = "SELECT CASE MASTERFUNCTION_OBJECTS.DOUBLE_THERMOSTAT WHEN 1 THEN DEVICES.ThermostatB_NeutralZone ELSE DEVICES.ThermostatA_NeutralZone END FROM MASTERFUNCTION_OBJECTS INNER JOIN DEVICES ON DEVICES.ID=MASTERFUNCTION_OBJECTS.ID_DEVICE WHERE ID_DEVICE<>@IdDevice AND ID_MASTERFUNCTION=@IdMasterFunction AND (DEVICES.ID_MELVETO_DEVICE=@IdThermostatTouch OR DEVICES.ID_MELVETO_DEVICE = @IdThermostatTouch21814  OR DEVICES.ID_MELVETO_DEVICE = @IdThermostat02972)";
                                // Reads the neutral flag of the side the other device uses: B when
                                // its DOUBLE_THERMOSTAT is 1, otherwise A. Only the first row
                                // counts, and a null result converts to false. The current
                                // device's sides are then enabled where their flag matches it.
                                bool CurrentNeutralZone = Convert.ToBoolean(SqlCom.ExecuteScalar());
                                RadioGroup.Properties.Items[0].Enabled = CurrentNeutralZone == CurrentDevice.ThermostatA_NeutralZone;
                                RadioGroup.Properties.Items[1].Enabled = CurrentNeutralZone == CurrentDevice.ThermostatB_NeutralZone;
                                RadioGroup.Properties.Items[2].Enabled = (CurrentNeutralZone == CurrentDevice.ThermostatA_NeutralZone && CurrentNeutralZone == CurrentDevice.ThermostatB_NeutralZone);
                            }
                        }
                    }


                    //Se la posizione corrente non è compatibile, devo settare la prima possibile
                    if (!RadioGroup.Properties.Items[CurrentPosition].Enabled)
                    {
                        int FirstPossiblePosition = CurrentPosition;

                        //Se mi ha dato l' entrambi e qualunque dei due non è disponibile cerco se il singolo è disponibile
                        if (CurrentPosition == 2)
                        {
                            if (RadioGroup.Properties.Items[0].Enabled)
                            {
                                FirstPossiblePosition = 0;
                            }
                            else if (RadioGroup.Properties.Items[1].Enabled)
                            {
                                FirstPossiblePosition = 1;
                            }
                        }
                        //Se ha 0 (che sarà sempre disponibile) cerco 1
                        else if (CurrentPosition == 0)
                        {
                            if (RadioGroup.Properties.Items[1].Enabled)
                            {
                                FirstPossiblePosition = 1;
                            }

                        }
                        //Se ha 1 (che sarà sempre disponibile) cerco 0
                        else if (CurrentPosition == 1)
                        {
                            if (RadioGroup.Properties.Items[0].Enabled)
                            {
                                FirstPossiblePosition = 0;
                            }

                        }

                        //Se la posizione deve essere modificato lo faccio
                        if (FirstPossiblePosition != CurrentPosition)
                        {
                            // The radio selection and the database row are changed together, so
                            // the stored position matches what is shown.
                            RadioGroup.SelectedIndex = FirstPossiblePosition;

                            //Salvo lo stato su db
                            SqlCom.CommandText = "UPDATE MASTERFUNCTION_OBJECTS SET DOUBLE_THERMOSTAT=@Position WHERE ID_MASTERFUNCTION=@IdMasterFunction AND ID_DEVICE=@IdDevice";
                            SqlCom.Parameters.AddWithValue("@Position", FirstPossiblePosition);
                            SqlCom.ExecuteNonQuery();
                            // Marks that the database was changed by this layout pass rather than
                            // by a user edit.
                            IsDataUpdated = true;
                        }
                    }
                }

                SqlConn.Close();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
            finally
            {
                // The connection is also closed here, so it does not stay open after an exception
                // that happened before the normal close.
                if (SqlConn != null && SqlConn.State == ConnectionState.Open)
                {
                    SqlConn.Close();
                }
            }
        }

        /// <summary>
        /// Fills cmbAddressDPT with the distinct KNX data formats found in DEVICE_KINDS, excluding
        /// those starting with 5.79. The list is sorted by the whole number before the dot, which
        /// the SQL computes as START: "9.001" gives SUBSTRING from 0 with length 2, which is "9",
        /// so START is 9. Formats with the same START come back in no guaranteed order.
        /// </summary>
        private void LoadcmbAddressDPT()
        {
            SqlConnection conn = new SqlConnection();
            SqlCommand comm = new SqlCommand();
            SqlDataReader sqlDtr = null;
            try
            {
                // Held true while the combo is being filled; it is reset to false only after the
                // reader loop ends normally.
                _anotherFunctionIsRunning = true;
                _objDataFormat.Clear();

                conn.ConnectionString = Globals.BigQuery.ConnectionString;
                conn.Open();
                comm.Connection = conn;


                // The gateway kind is written into the SQL as its integer value through
                // string.Format; no parameter is used.
                comm.CommandText = string.Format(@"
                    SELECT DISTINCT 
                        GATEWAYDATAFORMAT, 
                        CAST(SUBSTRING(GATEWAYDATAFORMAT,0, CHARINDEX ('.',GATEWAYDATAFORMAT)) AS INT) AS START
                    FROM DEVICE_KINDS 
                    WHERE 
                        GATEWAYDATAFORMAT NOT LIKE '5.79%' AND 
                        GATEWAY_KIND = {0} 
                    ORDER BY START",
                    (int)GatewayKind.KNX);

                sqlDtr = comm.ExecuteReader();
                while (sqlDtr.Read())
                {
                    this.cmbAddressDPT.Properties.Items.Add(Convert.ToString(sqlDtr["GATEWAYDATAFORMAT"]));
                    // The index is read after the item is added, so Count-1 is that item's
                    // position; the first row maps to 0. Hashtable.Add would throw on a repeated
                    // key, which DISTINCT prevents within one call.
                    this._objDataFormat.Add(Convert.ToString(sqlDtr["GATEWAYDATAFORMAT"]), Convert.ToInt32(this.cmbAddressDPT.Properties.Items.Count - 1));
                    // Handles pending window messages after each row, so the UI keeps redrawing
                    // while the reader is open.
                    Application.DoEvents();
                }

                conn.Close();

                _anotherFunctionIsRunning = false;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
            finally
            {
                // The reader is closed before the connection, and each only if it is still open,
                // so this cleanup works both after a normal close and after an exception.
                if (sqlDtr != null && !sqlDtr.IsClosed)
                {
                    sqlDtr.Close();
                }
                if (conn != null && conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }

        }
        #endregion
    }
}
