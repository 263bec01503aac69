/*
 * Edits a room's detail-view configuration in a ribbon form: background image, datapoints,
 * thermostats, DALI gateways, blind/shutter actuators, associated environments and template
 * status. The constructor stores its arguments and, only when the subject is Environment, loads
 * the state boxes, environment description, custom interface, a matching template and the
 * associated environments through Globals.BigQuery. The Load handler then fills the grids from
 * that state, or disables the data tabs for other subjects, and afterwards applies the logged
 * user's permissions. Load relies on the constructor having set _thisCustomInterface, which it
 * reads only in the Environment branch.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Database.WCS.DBClasses;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;

namespace Melveto.WCS.Package {
public partial class RoomDetailDatapointConfiguration : RibbonForm {
    private DataSet _mDataSet = new DataSet();
    public bool Confirmation;
    public bool ThermostatChanged = false;
    /// <summary>
    /// Set from the constructor's BackGround argument and shown in pctBackGround when the form
    /// loads.
    /// </summary>
    public Image CurrentBackGround;
    /// <summary>
    /// Decides whether the constructor loads environment data and whether Load fills the grids or
    /// disables the data tabs.
    /// </summary>
    private DetailDataPointSubjet _subject;
    /// <summary>
    /// Stays -1 unless the subject is Environment; it is the room id searched for in a template's
    /// AssociatedRooms list.
    /// </summary>
    private int _idEnv = -1;
    private int _idCustomInterface = -1;
    private int _widgetContainerWidth = -1;
    /// <summary>
    /// Falls back to an empty string when the environment lookup fails.
    /// </summary>
    private string _environmentDescription = "";
    /// <summary>
    /// Loaded only for the Environment subject, so it is null otherwise.
    /// </summary>
    private BIGCustomInterfaceDB _thisCustomInterface;
    /// <summary>
    /// Stays null when the current interface is itself virtual, the template query fails or no
    /// template lists this room.
    /// </summary>
    private BIGCustomInterfaceDB _templateCustomInterface;
    private bool _isSuite;
    /// <summary>
    /// This list and the next three are filled through out parameters in the constructor, only for
    /// the Environment subject.
    /// </summary>
    private List<global::BIG.Database.WCS.DBClasses.WCSStateBox> _stateBoxes;
    private List<global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox> _thermostatStateBoxes;
    private List<global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox> _daliGatewayStateBoxes;
    private List<global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox> _blindShutterStateBoxes;
    /// <summary>
    /// Sorted ascending by NRoom when the query succeeds.
    /// </summary>
    private List<BIGEnvironmentDB> _associatedEnvironmentsList;
    /// <summary>
    /// Each device kind has an added and a deleted id list, and all eight start empty.
    /// </summary>
    private List<int> _addedAddress = new List<int>();
    private List<int> _addedThermostat = new List<int>();
    private List<int> _addedDALIGateway = new List<int>();
    private List<int> _addedBlindShutterActuator = new List<int>();
    private List<int> _deletedAddress = new List<int>();
    private List<int> _deletedThermostat = new List<int>();
    private List<int> _deletedDALIGateway = new List<int>();
    private List<int> _deletedBlindShutterActuator = new List<int>();

    #region Grid Datapoint Columns

    /// <summary>
    /// Each _Index constant is the position used to reach a column in its view's Columns
    /// collection; Load uses grdDatapoint_Col_CommandAddress_Index this way to choose the sort
    /// column.
    /// </summary>
    private const int grdDatapoint_Col_Guid_Index = 0;
    private GridColumn grdDatapoint_Col_Guid = new GridColumn();

    private const int grdDatapoint_Col_CommandAddress_Index = 1;
    private GridColumn grdDatapoint_Col_CommandAddress = new GridColumn();

    private const int grdDatapoint_Col_StateAddress_Index = 2;
    private GridColumn grdDatapoint_Col_StateAddress = new GridColumn();

    private const int grdDatapoint_Col_Visible_Index = 3;
    private GridColumn grdDatapoint_Col_Visible = new GridColumn();

    /// <summary>
    /// This column's index constant sits below, at 6, after HeaderVisible, so its position follows
    /// that constant and not the field order.
    /// </summary>
    private GridColumn grdDatapoint_Col_StateVisible = new GridColumn();

    private const int grdDatapoint_Col_HeaderText_Index = 4;
    private GridColumn grdDatapoint_Col_HeaderText = new GridColumn();

    private const int grdDatapoint_Col_HeaderVisible_Index = 5;
    private GridColumn grdDatapoint_Col_HeaderVisible = new GridColumn();

    private const int grdDatapoint_Col_StateVisible_Index = 6;

    private const int grdDatapoint_Col_ImageOn_Index = 7;
    private GridColumn grdDatapoint_Col_ImageOn = new GridColumn();

    private const int grdDatapoint_Col_ImageOff_Index = 8;
    private GridColumn grdDatapoint_Col_ImageOff = new GridColumn();

    private const int grdDatapoint_Col_ClickActionName_Index = 9;
    private GridColumn grdDatapoint_Col_ClickActionName = new GridColumn();

    #endregion

    #region Grid Thermostats Columns

    /// <summary>
    /// Thermostat grid columns use the same index-plus-column pattern as the datapoint grid.
    /// </summary>
    private const int grdThermostats_Col_Guid_Index = 0;
    private GridColumn grdThermostats_Col_Guid = new GridColumn();

    private const int grdThermostats_Col_Device_Index = 1;
    private GridColumn grdThermostats_Col_Device = new GridColumn();

    private const int grdThermostats_Col_Visible_Index = 2;
    private GridColumn grdThermostats_Col_Visible = new GridColumn();

    private const int grdThermostats_Col_HeaderText_Index = 3;
    private GridColumn grdThermostats_Col_HeaderText = new GridColumn();

    private const int grdThermostats_Col_HeaderVisible_Index = 4;
    private GridColumn grdThermostats_Col_HeaderVisible = new GridColumn();

    private const int grdThermostats_Col_DeviceID_Index = 5;
    private GridColumn grdThermostats_Col_DeviceID = new GridColumn();

    private const int grdThermostats_Col_Semplified_Index = 6;
    private GridColumn grdThermostats_Col_Semplified = new GridColumn();

    private const int grdThermostats_Col_OnCommand_Index = 7;
    private GridColumn grdThermostats_Col_OnCommand = new GridColumn();

    private const int grdThermostats_Col_OffCommand_Index = 8;
    private GridColumn grdThermostats_Col_OffCommand = new GridColumn();

    #endregion

    #region Grid DALIGateways Columns

    /// <summary>
    /// DALI gateway and blind/shutter actuator grids share the same six-column layout: Guid,
    /// Device, Visible, HeaderText, HeaderVisible, DeviceID.
    /// </summary>
    private const int grdDALIGateways_Col_Guid_Index = 0;
    private GridColumn grdDALIGateways_Col_Guid = new GridColumn();

    private const int grdDALIGateways_Col_Device_Index = 1;
    private GridColumn grdDALIGateways_Col_Device = new GridColumn();

    private const int grdDALIGateways_Col_Visible_Index = 2;
    private GridColumn grdDALIGateways_Col_Visible = new GridColumn();

    private const int grdDALIGateways_Col_HeaderText_Index = 3;
    private GridColumn grdDALIGateways_Col_HeaderText = new GridColumn();

    private const int grdDALIGateways_Col_HeaderVisible_Index = 4;
    private GridColumn grdDALIGateways_Col_HeaderVisible = new GridColumn();

    private const int grdDALIGateways_Col_DeviceID_Index = 5;
    private GridColumn grdDALIGateways_Col_DeviceID = new GridColumn();

    #endregion

    #region Grid BlindShutterActuators Columns

    private const int grdBlindShutterActuators_Col_Guid_Index = 0;
    private GridColumn grdBlindShutterActuators_Col_Guid = new GridColumn();

    private const int grdBlindShutterActuators_Col_Device_Index = 1;
    private GridColumn grdBlindShutterActuators_Col_Device = new GridColumn();

    private const int grdBlindShutterActuators_Col_Visible_Index = 2;
    private GridColumn grdBlindShutterActuators_Col_Visible = new GridColumn();

    private const int grdBlindShutterActuators_Col_HeaderText_Index = 3;
    private GridColumn grdBlindShutterActuators_Col_HeaderText = new GridColumn();

    private const int grdBlindShutterActuators_Col_HeaderVisible_Index = 4;
    private GridColumn grdBlindShutterActuators_Col_HeaderVisible = new GridColumn();

    private const int grdBlindShutterActuators_Col_DeviceID_Index = 5;
    private GridColumn grdBlindShutterActuators_Col_DeviceID = new GridColumn();

    #endregion

    #region Grid AssociatedEnvironments Columns

    /// <summary>
    /// The associated environments grid has two columns, a description at position 0 and the
    /// environment id at position 1.
    /// </summary>
    private const int grdAssociatedEnvironments_Col_EnvironmentDescription_Index = 0;
    private GridColumn grdAssociatedEnvironments_Col_EnvironmentDescription = new GridColumn();

    private const int grdAssociatedEnvironments_Col_EnvironmentID_Index = 1;
    private GridColumn grdAssociatedEnvironments_Col_EnvironmentID = new GridColumn();

    #endregion

    private IContainer components;
    private RibbonControl ribbon;
    private RibbonStatusBar ribbonStatusBar;
    private PanelControl clientPanel;
    private GridControl grdDatapointControl;
    private GridView grdDatapointView;
    private PanelControl pnbtn;
    private SimpleButton btnConfirmation;
    private SimpleButton btnCancel;
    private OpenFileDialog ImageSelection;
    private XtraTabControl xtraTabControl1;
    private XtraTabPage tabDatapoint;
    private XtraTabPage tabThermostat;
    private GridControl grdThermostatsControl;
    private GridView grdThermostatsView;
    private XtraTabPage tabGeneral;
    private SimpleButton btnDeleteBackGround;
    private SimpleButton btnLoadChangeBackGround;
    private PictureEdit pctBackGround;
    private LabelControl labelControl1;
    private OpenFileDialog BackGroundDialog;
    private SimpleButton btnDeleteGenericAnalyticDevice;
    private SimpleButton btnNewGenericAnalyticDevice;
    private XtraTabPage tabDALIGateway;
    private XtraTabPage tabBlindShutterActuator;
    private GridControl grdDALIGatewaysControl;
    private GridView grdDALIGatewaysView;
    private GridControl grdBlindShutterActuatorsControl;
    private GridView grdBlindShutterActuatorsView;
    private CheckEdit chkIsTemplate;
    private XtraTabPage tabAssociatedEnvironments;
    private GridControl grdAssociatedEnvironmentsControl;
    private GridView grdAssociatedEnvironmentsView;
    private TextEdit txtTemplateDescription;
    private LabelControl lblTemplateDescription;
    private LabelControl labelControl2;

    /// <summary>
    /// ID is an environment id only when Subject is Environment. The form is made 20 px smaller
    /// than the main form in each dimension, so a 1280x800 main form gives a 1260x780 dialog.
    /// </summary>
    public RoomDetailDatapointConfiguration(DetailDataPointSubjet Subject, int IDCustomInterface, int ID, int WidgetContainerWidth, Image BackGround, Size SizeOfMainForm, bool IsSuite) {
        InitializeComponent();

        this._idCustomInterface = IDCustomInterface;
        this._widgetContainerWidth = WidgetContainerWidth;
        this.CurrentBackGround = BackGround;
        _subject = Subject;
        this.Size = new Size(SizeOfMainForm.Width - 20, SizeOfMainForm.Height - 20);

        BIGEnvironmentDB thisEnvironment = null;
        List<BIGCustomInterfaceDB> templateCustomInterfaceList = null;
        // All database loading happens here; for any other subject the lists and custom interface
        // fields keep their defaults.
        if (_subject == DetailDataPointSubjet.Environment) {
            _idEnv = ID;
            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);
            // The boolean results of these four calls are not checked, so a failed load leaves
            // whatever the out parameter returns.
            Globals.BigQuery.WCSGetStateBoxesByIDEnvironment(ID, false, out _stateBoxes);
            Globals.BigQuery.WCSGetThermostatStateBoxesByIDEnvironment(ID, false, out _thermostatStateBoxes);
            Globals.BigQuery.WCSGetDALIGatewayStateBoxesByIDEnvironment(ID, false, out _daliGatewayStateBoxes, false);
            Globals.BigQuery.WCSGetBlindShutterActuatorStateBoxesByIDEnvironment(ID, false, out _blindShutterStateBoxes);
            if (Globals.BigQuery.GetEnvironmentByID(ID, out thisEnvironment)) {
                _environmentDescription = thisEnvironment.EnvironmentDescription;
            } else {
                _environmentDescription = "";
            }

            _thisCustomInterface = Globals.BigQuery.GetCustomInterfaceDBByID(_idCustomInterface);
            if (!_thisCustomInterface.Virtual) {
                // Only a non-virtual interface looks for a template, by querying every other
                // virtual interface.
                if (Globals.BigQuery.GetCustomInterfacesDBByWhereClause(string.Format("CUSTOM_INTERFACE.VIRTUAL = 1 AND CUSTOM_INTERFACE.ID != {0}", _idCustomInterface), out templateCustomInterfaceList)) {
                    // Find returns the first template whose comma-separated AssociatedRooms holds
                    // _idEnv as a whole entry; with _idEnv 12 the pattern matches "5,12,30" and
                    // "12" but not "112,3" or "121".
                    _templateCustomInterface = templateCustomInterfaceList.Find(template => {
                        return System.Text.RegularExpressions.Regex.IsMatch(template.AssociatedRooms, string.Format("(^|,){0}($|,)", _idEnv));
                    });
                }
            }

            // Loads the environments tied to this interface as a template and orders them by room
            // number for the grid.
            if (Globals.BigQuery.WCSGetAssociatedEnvironmentsByTemplate(_idCustomInterface, out _associatedEnvironmentsList)) {
                _associatedEnvironmentsList.Sort((envA, envB) => envA.NRoom.CompareTo(envB.NRoom));
            }
        } else {
            // Template status applies only to environments, so the checkbox is locked for other
            // subjects.
            chkIsTemplate.Enabled = false;
        }

        // Kept for later use; here it also sets whether the two device buttons are visible.
        _isSuite = IsSuite;
        btnDeleteGenericAnalyticDevice.Visible = !IsSuite;
        btnNewGenericAnalyticDevice.Visible = !IsSuite;

        // LanguageChanged is reached through the type name, so it is static and keeps a reference
        // to this form until the handler is removed; the Disposed handler is attached right after.
        MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
        Disposed += RoomDetailDatapointConfiguration_Disposed;
    }

    /// <summary>
    /// Any exception during loading is logged and swallowed, so the form still opens with whatever
    /// was set before the failure.
    /// </summary>
    private void RoomDetailDatapointConfiguration_Load(object sender, System.EventArgs e) {
        try {
            pctBackGround.Image = CurrentBackGround;

            this.btnNewGenericAnalyticDevice.Visible = false;
            this.btnDeleteGenericAnalyticDevice.Visible = false;

            // Grids are filled only for environments, because only that branch of the constructor
            // loaded their data.
            if (this._subject == DetailDataPointSubjet.Environment) {
                LoadSettingsgrdDatapoint();
                // BeginSort and EndSort batch the sort change; the finally block makes sure
                // EndSort and RefreshData run even if setting the sort throws.
                grdDatapointView.BeginSort();
                try {
                    grdDatapointView.ClearSorting();
                    // Datapoints are shown in ascending command address order.
                    grdDatapointView.Columns[grdDatapoint_Col_CommandAddress_Index].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                }
                finally {
                    grdDatapointView.EndSort();
                    grdDatapointView.RefreshData();
                }

                // The checkbox mirrors the interface's Virtual flag, and ShowTemplateControls is
                // called with the same value so the template controls match it from the start.
                chkIsTemplate.Checked = _thisCustomInterface.Virtual;
                ShowTemplateControls(chkIsTemplate.Checked);

                // These grids load after the template state is set.
                LoadSettingsgrdThermostats();
                LoadSettingsgrdDALIGateways();
                LoadSettingsgrdBlindShutterActuators();
                LoadSettingsgrdAssociatedEnvironments();
            } else {
                // For any other subject only the General tab stays usable.
                tabDatapoint.PageEnabled = false;
                tabThermostat.PageEnabled = false;
                tabDALIGateway.PageEnabled = false; 
                tabBlindShutterActuator.PageEnabled = false;
                tabAssociatedEnvironments.PageEnabled = false;
            }
            
            // Permission checks run after the subject checks, so they can only disable more tabs,
            // never enable one again. A user without ViewConfiguration loses the same five data
            // tabs for any subject.
            if (!Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ViewConfiguration)) {
                tabDatapoint.PageEnabled = false;
                tabThermostat.PageEnabled = false;
                tabDALIGateway.PageEnabled = false;
                tabBlindShutterActuator.PageEnabled = false;
                tabAssociatedEnvironments.PageEnabled = false;
            }

            // ViewCustomization controls only the General tab with the background image.
            if (!Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ViewCustomization)) {
                tabGeneral.PageEnabled = false;
            }

            // Centres the two buttons on the panel's midpoint with a 10 px gap; with pnbtn 400 px
            // wide and a 100 px button, the new button goes at 95 and the delete button at 205.
            btnNewGenericAnalyticDevice.Left = pnbtn.Width / 2 - btnNewGenericAnalyticDevice.Width - 5;
            btnDeleteGenericAnalyticDevice.Left = pnbtn.Width / 2 + 5;
        } catch (System.Exception ex) {
            // Logs under this class's name and the current method's name.
            Globals.BigLogger.LogException(ex, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, null);
        }
    }
}
}
