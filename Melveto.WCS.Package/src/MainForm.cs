namespace Melveto.WCS.Package
{
    using BIG.Database.Classes;
    using BIG.Database.Classes.Web;
    using BIG.Gateways.Classes;
    using BIG.Shared.Classes;
    using BIG.Static.Enum;
    using BIG.Static.Models.BIG;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Grid;
    using DevExpress.XtraScheduler;
    using DevExpress.XtraTreeList;
    using Knx.Falcon;
    using Microsoft.Win32;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Net.Mail;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security.Principal;
    using System.Threading;
    using System.Timers;
    using System.Windows.Forms;
    using Melveto.WCSComponents;

    /// <summary>
    /// Defines the <see cref="MainForm" />
    /// </summary>
    public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        #region Import External Library

        /// <summary>
        /// Defines the SW_RESTORE
        /// </summary>
        private const uint SW_RESTORE = 0x09;

        /// <summary>
        /// Defines the SW_MAXIMIZE
        /// </summary>
        private const uint SW_MAXIMIZE = 3;

        /// <summary>
        /// The ShowWindow
        /// </summary>
        /// <param name="hWnd">The hWnd<see cref="IntPtr"/></param>
        /// <param name="Msg">The Msg<see cref="uint"/></param>
        /// <returns>The <see cref="int"/></returns>
        [System.Runtime.InteropServices.DllImport("User32.DLL")]
        extern
        static int ShowWindow(IntPtr hWnd, uint Msg);

        /// <summary>
        /// The HideCaret
        /// </summary>
        /// <param name="hWnd">The hWnd<see cref="IntPtr"/></param>
        /// <returns>The <see cref="bool"/></returns>
        [System.Runtime.InteropServices.DllImport("User32.DLL")]
        static extern bool HideCaret(IntPtr hWnd);

        #endregion Import External Library

        #region Private Fields

        /// <summary>
        /// Defines the grdPlanner_Col_Col1_Index
        /// </summary>
        private const int grdPlanner_Col_Col1_Index = 2;

        /// <summary>
        /// Defines the grdPlanner_Col_Col2_Index
        /// </summary>
        private const int grdPlanner_Col_Col2_Index = 3;

        /// <summary>
        /// Defines the _mDataSet
        /// </summary>
        private DataSet _mDataSet;

        /// <summary>
        /// Defines the _frmTelegramsHistory
        /// </summary>
        private TelegramsHistory _frmTelegramsHistory;

        /// <summary>
        /// Defines the BigSrv3EventSink
        /// </summary>
        private BIGServer3EventSink BigSrv3EventSink;

        /// <summary>
        /// Defines the ICP
        /// </summary>
        private IConnectionPoint ICP;

        /// <summary>
        /// Defines the cookie
        /// </summary>
        private int cookie = 0;

        /// <summary>
        /// Defines the AutoSearch
        /// </summary>
        private bool AutoSearch;

        /// <summary>
        /// Defines the _ignoreInsertingCard
        /// </summary>
        private bool _ignoreInsertingCard = false;

        /// <summary>
        /// Defines the _timerControlAlarmActive
        /// </summary>
        private System.Windows.Forms.Timer _timerControlAlarmActive;

        /// <summary>
        /// Defines the _timerRefreshEventsList
        /// </summary>
        private System.Windows.Forms.Timer _timerRefreshEventsList;

        /// <summary>
        /// Defines the _timerDataChangeDB
        /// </summary>
        private System.Windows.Forms.Timer _timerDataChangeDB;

        /// <summary>
        /// Defines the _timerStatusBarUpdate
        /// </summary>
        private System.Windows.Forms.Timer _timerStatusBarUpdate;

        /// <summary>
        /// Defines the _statusBarData
        /// </summary>
        private List<string> _statusBarData;

        /// <summary>
        /// Defines the _masterGatewayConnected
        /// </summary>
        private bool _masterGatewayConnected = false;

        /// <summary>
        /// Defines the _alarmNotificationImage
        /// </summary>
        private Image _alarmNotificationImage;

        /// <summary>
        /// Defines the _changeEvent
        /// </summary>
        private bool _changeEvent;

        /// <summary>
        /// Defines the _currentNavGroupActive
        /// </summary>
        private string _currentNavGroupActive;

        /// <summary>
        /// Defines the _stopMasterGatewayDisconnectionError
        /// </summary>
        private bool _stopMasterGatewayDisconnectionError = false;

        /// <summary>
        /// Defines the _loadingCustomerCheckIn
        /// </summary>
        private bool _loadingCustomerCheckIn = false;

        /// <summary>
        /// Defines the _loadSettingsPlannerAndGrid
        /// </summary>
        private bool _loadSettingsPlannerAndGrid = false;

        /// <summary>
        /// Defines the frmSearchEventsNoFilter_Command
        /// </summary>
        private string frmSearchEventsNoFilter_Command;

        /// <summary>
        /// Defines the frmSearchEventsNoFilter_Presence
        /// </summary>
        private string frmSearchEventsNoFilter_Presence;

        /// <summary>
        /// Defines the frmSearchEventsNoFilter_OpenDoor
        /// </summary>
        private string frmSearchEventsNoFilter_OpenDoor;

        /// <summary>
        /// Defines the frmSearchEventsNoFilter_Login
        /// </summary>
        private string frmSearchEventsNoFilter_Login;

        /// <summary>
        /// Defines the frmSearchEventsOpened
        /// </summary>

        private bool frmSearchEventsOpened = false;

        /// <summary>
        /// Defines the grdRoomBooked_Col_ArrivalDate
        /// </summary>
        private GridColumn grdRoomBooked_Col_ArrivalDate;

        /// <summary>
        /// Defines the grdRoomBooked_Col_ArrivalTime
        /// </summary>
        private GridColumn grdRoomBooked_Col_ArrivalTime;

        /// <summary>
        /// Defines the grdRoomBooked_Col_DepartureDate
        /// </summary>
        private GridColumn grdRoomBooked_Col_DepartureDate;

        /// <summary>
        /// Defines the grdRoomBooked_Col_DepartureTime
        /// </summary>
        private GridColumn grdRoomBooked_Col_DepartureTime;

        /// <summary>
        /// Defines the grdRoomBooked_Col_AutomaticCheckOut
        /// </summary>
        private GridColumn grdRoomBooked_Col_AutomaticCheckOut;

        /// <summary>
        /// Defines the grdRoomBooked_Col_AutomaticCheckIn
        /// </summary>
        private GridColumn grdRoomBooked_Col_AutomaticCheckIn;

        /// <summary>
        /// Defines the grdRoomBooked_Col_StateBooking
        /// </summary>
        private GridColumn grdRoomBooked_Col_StateBooking;

        /// <summary>
        /// Defines the grdRoomBooked_Col_Guid
        /// </summary>
        private GridColumn grdRoomBooked_Col_Guid;

        /// <summary>
        /// Defines the roomAssigned
        /// </summary>
        private List<BIGEnvironmentDB> roomAssigned;

        /// <summary>
        /// Defines the ObjectgrdRoomAssignedForState
        /// </summary>
        private Hashtable ObjectgrdRoomAssignedForState = new Hashtable();

        /// <summary>
        /// Defines the grdCustomerActiveList_Col_StatePerson
        /// </summary>
        private GridColumn grdCustomerActiveList_Col_StatePerson;

        /// <summary>
        /// Defines the grdCustomerActiveList_Col_Guid
        /// </summary>
        private GridColumn grdCustomerActiveList_Col_Guid;

        /// <summary>
        /// Defines the grdActiveAlarmMessageList_Col_TypeAlarm
        /// </summary>
        private GridColumn grdActiveAlarmMessageList_Col_TypeAlarm;

        /// <summary>
        /// Defines the grdActiveAlarmMessageList_Col_Guid
        /// </summary>
        private GridColumn grdActiveAlarmMessageList_Col_Guid;

        /// <summary>
        /// Defines the grdNotActiveAlarmMessageList_Col_Guid
        /// </summary>
        private GridColumn grdNotActiveAlarmMessageList_Col_Guid;

        /// <summary>
        /// Defines the grdStaffActiveList_Col_Guid
        /// </summary>
        private GridColumn grdStaffActiveList_Col_Guid;

        /// <summary>
        /// Defines the grdStaffNotActiveList_Col_Guid
        /// </summary>
        private GridColumn grdStaffNotActiveList_Col_Guid;

        /// <summary>
        /// Defines the grdStaffWorkList_Col_Cleaning
        /// </summary>
        private GridColumn grdStaffWorkList_Col_Cleaning;

        /// <summary>
        /// Defines the grdStaffWorkList_Col_Frigobar
        /// </summary>
        private GridColumn grdStaffWorkList_Col_Frigobar;

        /// <summary>
        /// Defines the grdStaffWorkList_Col_NotesForStaff
        /// </summary>
        private GridColumn grdStaffWorkList_Col_NotesForStaff;

        /// <summary>
        /// Defines the grdStaffWorkList_Col_Guid
        /// </summary>
        private GridColumn grdStaffWorkList_Col_Guid;

        /// <summary>
        /// Defines the grdEventsListCommands_Col_Timestamp
        /// </summary>
        private GridColumn grdEventsListCommands_Col_Timestamp;

        /// <summary>
        /// Defines the grdEventsListCommands_Col_Address
        /// </summary>
        private GridColumn grdEventsListCommands_Col_Address;

        /// <summary>
        /// Defines the grdCustomerNotActiveList_Col_Guid
        /// </summary>
        private GridColumn grdCustomerNotActiveList_Col_Guid;

        /// <summary>
        /// Defines the grdCustomerCheckIn_Col_Guid
        /// </summary>
        private GridColumn grdCustomerCheckIn_Col_Guid;

        /// <summary>
        /// Defines the grdRoomCard_Col_Guid
        /// </summary>
        private GridColumn grdRoomCard_Col_Guid;

        /// <summary>
        /// Defines the grdRoomCard_Col_Active
        /// </summary>
        private GridColumn grdRoomCard_Col_Active;

        /// <summary>
        /// Defines the grdRoomCard_Col_Room
        /// </summary>
        private GridColumn grdRoomCard_Col_Room;

        /// <summary>
        /// Defines the grdRoomCard_Col_Description
        /// </summary>
        private GridColumn grdRoomCard_Col_Description;

        /// <summary>
        /// Defines the grdRoomCard_Col_btnDayStrip
        /// </summary>
        private GridColumn grdRoomCard_Col_btnDayStrip;

        /// <summary>
        /// Defines the grdCommonAccesses_Col_Guid
        /// </summary>
        private GridColumn grdCommonAccesses_Col_Guid;

        /// <summary>
        /// Defines the grdCommonAccesses_Col_Active
        /// </summary>
        private GridColumn grdCommonAccesses_Col_Active;

        /// <summary>
        /// Defines the grdCommonAccesses_Col_Room
        /// </summary>
        private GridColumn grdCommonAccesses_Col_Room;

        /// <summary>
        /// Defines the grdCommonAccesses_Col_Description
        /// </summary>
        private GridColumn grdCommonAccesses_Col_Description;

        /// <summary>
        /// Defines the grdPlanner_Col_Guid
        /// </summary>
        private GridColumn grdPlanner_Col_Guid;

        /// <summary>
        /// Defines the grdPlanner_Col_C1
        /// </summary>
        private GridColumn grdPlanner_Col_C1;

        /// <summary>
        /// Defines the grdPlanner_Col_C2
        /// </summary>
        private GridColumn grdPlanner_Col_C2;

        /// <summary>
        /// Defines the grdPlanner_Col_C3
        /// </summary>
        private GridColumn grdPlanner_Col_C3;

        /// <summary>
        /// Defines the grdPlanner_Col_C4
        /// </summary>
        private GridColumn grdPlanner_Col_C4;

        /// <summary>
        /// Defines the grdPlanner_Col_Beds
        /// </summary>
        private GridColumn grdPlanner_Col_Beds;

        /// <summary>
        /// Defines the AreaNodeByIDEnviron
        /// </summary>
        private BIGHashTable AreaNodeByIDEnviron = new BIGHashTable();

        /// <summary>
        /// Defines the AreaNodeByIDMasterFunction
        /// </summary>
        private BIGHashTable AreaNodeByIDMasterFunction = new BIGHashTable();

        /// <summary>
        /// Defines the EnvNodeByIDDevice
        /// </summary>
        private BIGHashTable EnvNodeByIDDevice = new BIGHashTable();

        /// <summary>
        /// Defines the EnvNodeByIDAddress
        /// </summary>
        private BIGHashTable EnvNodeByIDAddress = new BIGHashTable();

        /// <summary>
        /// Defines the NodeByIDArea
        /// </summary>
        private BIGHashTable NodeByIDArea = new BIGHashTable();

        /// <summary>
        /// Defines the ObjTempAptCounter
        /// </summary>
        private int ObjTempAptCounter;

        /// <summary>
        /// Defines the CurrentSelectedApt
        /// </summary>
        private Appointment CurrentSelectedApt;

        /// <summary>
        /// Defines the CurrentAptBeginOfOperation
        /// </summary>
        private Appointment CurrentAptBeginOfOperation;

        /// <summary>
        /// Defines the CurrentSelectedAptLabelID
        /// </summary>
        int CurrentSelectedAptLabelID;

        /// <summary>
        /// Defines the _isResizing
        /// </summary>
        private bool _isResizing = false;

        /// <summary>
        /// Defines the defaultLookAndFeel1
        /// </summary>
        private DevExpress.LookAndFeel.DefaultLookAndFeel defaultLookAndFeel1;

        /// <summary>
        /// Defines the _anotherFunctionRun
        /// </summary>
        private bool _anotherFunctionRun = false;
        /// <summary>
        /// Starts at DateTime.MinValue until assigned, because it is built with the parameterless
        /// constructor; it is kept next to MemDteDeparture as an arrival/departure pair.
        /// </summary>
        private DateTime MemDteArrival = new DateTime();
        /// <summary>
        /// Starts at DateTime.MinValue until assigned, like MemDteArrival, so both halves of the
        /// pair begin with the same default.
        /// </summary>
        private DateTime MemDteDeparture = new DateTime();

        /// <summary>
        /// Defines the CustomerLoaded
        /// </summary>
        private BIGCustomerStaffDB CustomerLoaded = null;

        /// <summary>
        /// Defines the frmActions
        /// </summary>
        private Actions frmActions;
        
        /// <summary>
        /// Defines the SplashScreenThread
        /// </summary>
        private Thread SplashScreenThread;

        /// <summary>
        /// Defines the CardLoaded
        /// </summary>
        private BIGCardDB CardLoaded = null;

        /// <summary>
        /// Defines the CurrentCardToWrite
        /// </summary>
        private BIGCardDB CurrentCardToWrite = null;

        /// <summary>
        /// Defines the CancelClick
        /// </summary>
        private bool CancelClick = false;

        /// <summary>
        /// Defines the CancelCheckTab
        /// </summary>
        private bool CancelCheckTab = false;

        /// <summary>
        /// Defines the ClearSupervisioneExecutionRunning
        /// </summary>
        private bool ClearSupervisioneExecutionRunning = false;

        /// <summary>
        /// Defines the Customers
        /// </summary>
        private List<BIGCustomerStaffDB> Customers;

        /// <summary>
        /// Defines the chkSelectAllNotActiveCustomers
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit chkSelectAllNotActiveCustomers;

        /// <summary>
        /// Defines the chkSelectAllNotActiveStaff
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit chkSelectAllNotActiveStaff;

        /// <summary>
        /// Defines the selectedAllNotActiveCustomers
        /// </summary>
        private bool selectedAllNotActiveCustomers = false;

        /// <summary>
        /// Defines the selectedAllNotActiveStaff
        /// </summary>
        private bool selectedAllNotActiveStaff = false;

        /// <summary>
        /// Defines the _cisaEncoderTimestampDeltaSeconds
        /// </summary>
        private volatile int _cisaEncoderTimestampDeltaSeconds = 0;

        /// <summary>
        /// Defines the WorkingHourEnvironments
        /// </summary>
        private Dictionary<int, WorkingHourRange> WorkingHourEnvironments = new Dictionary<int, WorkingHourRange>();

        /// <summary>
        /// Defines the isLoading
        /// </summary>
        private bool isLoading = true;
        /// <summary>
        /// Splash form reference, kept next to SplashScreenThread; it stays null until the form is
        /// created.
        /// </summary>
        private SplashSceen frmSplash;

        /// <summary>
        /// Defines the previousFalconGatewayMessageID
        /// </summary>
        private int previousFalconGatewayMessageID = -1;

        /// <summary>
        /// Defines the previousFalconErrorMessageID
        /// </summary>
        private int previousFalconErrorMessageID = -1;

        /// <summary>
        /// Defines the firstFalconGatewayStatusEventReceived
        /// </summary>
        private bool firstFalconGatewayStatusEventReceived = false;

        /// <summary>
        /// Defines the previousCardProgrammerGatewayMessageID
        /// </summary>
        private int previousCardProgrammerGatewayMessageID = -1;

        /// <summary>
        /// Defines the customerUnknown
        /// </summary>
        private bool customerUnknown = false;

        /// <summary>
        /// Defines the LoadingCard
        /// </summary>
        private bool LoadingCard = false;
        
        /// <summary>
        /// Defines the listNotActiveCustomer
        /// </summary>
        private List<NotActiveCustomer> listNotActiveCustomer;

        /// <summary>
        /// Defines the firstBoot
        /// </summary>
        private bool firstBoot = true;

        /// <summary>
        /// Defines the removingCustomerStaff
        /// </summary>
        private bool removingCustomerStaff = false;

        /// <summary>
        /// Defines the listStaff
        /// </summary>
        private List<BIGCustomerStaffDB> listStaff = null;

        /// <summary>
        /// Defines the originalX
        /// </summary>
        private int originalX;

        /// <summary>
        /// Defines the resultBackup
        /// </summary>
        private int resultBackup;

        /// <summary>
        /// Defines the backupExceptionMessage
        /// </summary>
        private string backupExceptionMessage;

        /// <summary>
        /// Defines the restoreInProgress
        /// </summary>
        private bool restoreInProgress;

        /// <summary>
        /// Defines the CurrentEnvironmentDailyPlanner
        /// </summary>
        private int CurrentEnvironmentDailyPlanner;

        /// <summary>
        /// Defines the components
        /// </summary>
        private System.ComponentModel.IContainer components;

        #endregion Private Fields

        #region Custom Variables

        /// <summary>
        /// Defines the _grdActiveAlarmMessageList_Col_Icon_Index
        /// </summary>
        private const int _grdActiveAlarmMessageList_Col_Icon_Index = 1;

        /// <summary>
        /// Defines the _grdNotActiveAlarmMessageList_Col_Icon_Index
        /// </summary>
        private const int _grdNotActiveAlarmMessageList_Col_Icon_Index = 1;

        /// <summary>
        /// Defines the _receivedMessages
        /// </summary>
        private volatile Queue _receivedMessages = new Queue();

        /// <summary>
        /// Defines the _chkSelectAllNotActiveAlarms
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit _chkSelectAllNotActiveAlarms;

        /// <summary>
        /// Defines the _selectedAllNotActiveAlarms
        /// </summary>
        private bool _selectedAllNotActiveAlarms = false;

        /// <summary>
        /// Defines the _timerControlHardwareKeys
        /// </summary>
        private System.Timers.Timer _timerControlHardwareKeys;

        /// <summary>
        /// Defines the _hkSerialNumber
        /// </summary>
        private UInt32 _hkSerialNumber;

        /// <summary>
        /// Defines the barCheckItem4
        /// </summary>
        private DevExpress.XtraBars.BarCheckItem barCheckItem4;
        /// <summary>
        /// Fixed width of 150 for a custom box. Because it is a const, its value is compiled into
        /// every use, so changing it needs a rebuild of this form.
        /// </summary>
        private const int CUSTOM_BOX_WIDTH = 150;

        /// <summary>
        /// Defines the _currentView
        /// </summary>
        private SupervisionView _currentView;

        /// <summary>
        /// Defines the _currentTypeEnvironment
        /// </summary>
        private EnvironmentType _currentTypeEnvironment;

        /// <summary>
        /// Defines the _roomDetailEnergyEnabled
        /// </summary>
        private List<BIGCustomInterfaceAddress> _roomDetailEnergyEnabled;

        /// <summary>
        /// Defines the _roomDetailScenario1
        /// </summary>
        private List<BIGCustomInterfaceAddress> _roomDetailScenario1;

        /// <summary>
        /// Defines the _roomDetailScenario2
        /// </summary>
        private List<BIGCustomInterfaceAddress> _roomDetailScenario2;

        /// <summary>
        /// Defines the _roomDetailScenario3
        /// </summary>
        private List<BIGCustomInterfaceAddress> _roomDetailScenario3;

        /// <summary>
        /// Defines the _roomDetailScenario4
        /// </summary>
        private List<BIGCustomInterfaceAddress> _roomDetailScenario4;

        /// <summary>
        /// Defines the _roomDetailScenario5
        /// </summary>
        private List<BIGCustomInterfaceAddress> _roomDetailScenario5;

        /// <summary>
        /// Defines the _roomDetailScenario6
        /// </summary>
        private List<BIGCustomInterfaceAddress> _roomDetailScenario6;

        /// <summary>
        /// Defines the _roomDetailScenario7
        /// </summary>
        private List<BIGCustomInterfaceAddress> _roomDetailScenario7;

        /// <summary>
        /// Defines the _roomDetailDoNotDisturb
        /// </summary>
        private List<BIGCustomInterfaceAddress> _roomDetailDoNotDisturb;

        /// <summary>
        /// Defines the _roomDetailStandAloneHolder_rele1
        /// </summary>
        private List<BIGCustomInterfaceAddress> _roomDetailStandAloneHolder_rele1;

        /// <summary>
        /// Defines the _roomDetailStandAloneHolder_rele2
        /// </summary>
        private List<BIGCustomInterfaceAddress> _roomDetailStandAloneHolder_rele2;

        /// <summary>
        /// Defines the _currentIndexEnvironmentShown
        /// </summary>
        private int _currentIndexEnvironmentShown = -1;

        /// <summary>
        /// Defines the _listIndexSupervisioni
        /// </summary>
        private List<int> _listIndexSupervisioni = new List<int>();

        /// <summary>
        /// Defines the _tooltipsStateBoxFunction
        /// </summary>
        private List<WCSLabel> _tooltipsStateBoxFunction = new List<WCSLabel>();

        /// <summary>
        /// Defines the _currentEnvironment
        /// </summary>
        private BIGEnvironmentDB _currentEnvironment;


        /// <summary>
        /// Defines the _currentCustomInterface
        /// </summary>
        private BIGCustomInterfaceDB _currentCustomInterface;

        /// <summary>
        /// Defines the _template
        /// </summary>
        private BIGCustomInterfaceDB _template;

        #endregion Custom Variables

        #region UI Controls

        /// <summary>
        /// Defines the clientPanel
        /// </summary>
        private PanelControl clientPanel;

        /// <summary>
        /// Defines the grpCustomerStaff
        /// </summary>
        private GroupControl grpCustomerStaff;

        /// <summary>
        /// Defines the pnOtherCustomerInformation
        /// </summary>
        private PanelControl pnOtherCustomerInformation;

        /// <summary>
        /// Defines the pctPhoto
        /// </summary>
        private PictureEdit pctPhoto;

        /// <summary>
        /// Defines the txtEmail
        /// </summary>
        private TextEdit txtEmail;

        /// <summary>
        /// Defines the txtFax
        /// </summary>
        private TextEdit txtFax;

        /// <summary>
        /// Defines the txtMobilePhone
        /// </summary>
        private TextEdit txtMobilePhone;

        /// <summary>
        /// Defines the txtTelephone
        /// </summary>
        private TextEdit txtTelephone;

        /// <summary>
        /// Defines the txtCompanyFunction
        /// </summary>
        private TextEdit txtCompanyFunction;

        /// <summary>
        /// Defines the lblProvince
        /// </summary>
        private LabelControl lblProvince;

        /// <summary>
        /// Defines the lblCity
        /// </summary>
        private LabelControl lblCity;

        /// <summary>
        /// Defines the txtAddress
        /// </summary>
        private TextEdit txtAddress;

        /// <summary>
        /// Defines the lblCap
        /// </summary>
        private LabelControl lblCap;

        /// <summary>
        /// Defines the lblAddress
        /// </summary>
        private LabelControl lblAddress;

        /// <summary>
        /// Defines the btnOtherCustomerInformation
        /// </summary>
        private SimpleButton btnOtherCustomerInformation;

        /// <summary>
        /// Defines the btnConfirmation
        /// </summary>
        private SimpleButton btnConfirmation;

        /// <summary>
        /// Defines the lblNote
        /// </summary>
        private LabelControl lblNote;

        /// <summary>
        /// Defines the lblSurname
        /// </summary>
        private LabelControl lblSurname;

        /// <summary>
        /// Defines the repositoryItemDateEdit1
        /// </summary>
        private RepositoryItemDateEdit repositoryItemDateEdit1;

        /// <summary>
        /// Defines the repositoryItemDateEdit2
        /// </summary>
        private RepositoryItemDateEdit repositoryItemDateEdit2;

        /// <summary>
        /// Defines the repositoryItemDateEdit3
        /// </summary>
        private RepositoryItemDateEdit repositoryItemDateEdit3;

        /// <summary>
        /// Defines the txtNationality
        /// </summary>
        private TextEdit txtNationality;

        /// <summary>
        /// Defines the grdRoomBookedAssignedControl
        /// </summary>
        private DevExpress.XtraGrid.GridControl grdRoomBookedAssignedControl;

        /// <summary>
        /// Defines the grdRoomBookedView
        /// </summary>
        private GridView grdRoomBookedView;

        /// <summary>
        /// Defines the btnDeleteRowRoom
        /// </summary>
        private SimpleButton btnDeleteRowRoom;

        /// <summary>
        /// Defines the btnOpenSearchRoom
        /// </summary>
        private SimpleButton btnOpenSearchRoom;

        /// <summary>
        /// Defines the btnDeleteCard
        /// </summary>
        private SimpleButton btnDeleteCard;

        /// <summary>
        /// Defines the btnAddCard
        /// </summary>
        private SimpleButton btnAddCard;

        /// <summary>
        /// Defines the grdCustomerCardControl
        /// </summary>
        private DevExpress.XtraGrid.GridControl grdCustomerCardControl;

        /// <summary>
        /// Defines the grdCustomerCardView
        /// </summary>
        private GridView grdCustomerCardView;

        /// <summary>
        /// Defines the btnDeleteBooking
        /// </summary>
        private SimpleButton btnDeleteBooking;

        /// <summary>
        /// Defines the pctPersonalImage
        /// </summary>
        private PictureEdit pctPersonalImage;

        /// <summary>
        /// Defines the grpGrid
        /// </summary>
        private GroupControl grpGrid;

        /// <summary>
        /// Defines the grdGeneralGridControl
        /// </summary>
        private DevExpress.XtraGrid.GridControl grdGeneralGridControl;
        /// <summary>
        /// Defines the grdCustomerActiveGridView
        /// </summary>
        private GridView grdCustomerActiveGridView;

        /// <summary>
        /// Defines the grdCustomerNotActiveGridView
        /// </summary>
        private GridView grdCustomerNotActiveGridView;

        /// <summary>
        /// Defines the grdCustomerCheckInGridView
        /// </summary>
        private GridView grdCustomerCheckInGridView;

        /// <summary>
        /// Defines the btnNewCustomerWriteCard
        /// </summary>
        private SimpleButton btnNewCustomerWriteCard;

        /// <summary>
        /// Defines the PlannerStorage
        /// </summary>
        private SchedulerStorage PlannerStorage;

        /// <summary>
        /// Defines the grpCard
        /// </summary>
        private GroupControl grpCard;

        /// <summary>
        /// Defines the btnAllMinus
        /// </summary>
        private SimpleButton btnAllMinus;

        /// <summary>
        /// Defines the btnAllPlus
        /// </summary>
        private SimpleButton btnAllPlus;

        /// <summary>
        /// Defines the grdCommonAccessesControl
        /// </summary>
        private DevExpress.XtraGrid.GridControl grdCommonAccessesControl;

        /// <summary>
        /// Defines the grdCommonAccessesView
        /// </summary>
        private GridView grdCommonAccessesView;

        /// <summary>
        /// Defines the grdRoomCardControl
        /// </summary>
        private DevExpress.XtraGrid.GridControl grdRoomCardControl;

        /// <summary>
        /// Defines the grdRoomCardView
        /// </summary>
        private GridView grdRoomCardView;

        /// <summary>
        /// Defines the gridView1
        /// </summary>
        private GridView gridView1;

        /// <summary>
        /// Defines the gridView2
        /// </summary>
        private GridView gridView2;

        /// <summary>
        /// Defines the openFileDialog1
        /// </summary>
        private OpenFileDialog openFileDialog1;

        /// <summary>
        /// Defines the applicationMenu1
        /// </summary>
        private DevExpress.XtraBars.Ribbon.ApplicationMenu applicationMenu1;

        /// <summary>
        /// Defines the grpButtonPlanner
        /// </summary>
        private GroupControl grpButtonPlanner;

        /// <summary>
        /// Defines the labelControl2
        /// </summary>
        private LabelControl labelControl2;

        /// <summary>
        /// Defines the labelControl1
        /// </summary>
        private LabelControl labelControl1;

        /// <summary>
        /// Defines the btnNextDayEnd
        /// </summary>
        private SimpleButton btnNextDayEnd;

        /// <summary>
        /// Defines the btnPrevDayEnd
        /// </summary>
        private SimpleButton btnPrevDayEnd;

        /// <summary>
        /// Defines the btnNextDayStart
        /// </summary>
        private SimpleButton btnNextDayStart;

        /// <summary>
        /// Defines the btnPrevDayStart
        /// </summary>
        private SimpleButton btnPrevDayStart;

        /// <summary>
        /// Defines the btnConfirmationBooking
        /// </summary>
        private SimpleButton btnConfirmationBooking;

        /// <summary>
        /// Defines the btnDeleteBookingOperations
        /// </summary>
        private SimpleButton btnDeleteBookingOperations;

        /// <summary>
        /// Defines the btnDeleteBook
        /// </summary>
        private SimpleButton btnDeleteBook;

        /// <summary>
        /// Defines the grpPlanner
        /// </summary>
        private GroupControl grpPlanner;

        /// <summary>
        /// Defines the ribbonStatusBar
        /// </summary>
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;

        /// <summary>
        /// Defines the btnBloc
        /// </summary>
        private SimpleButton btnBloc;

        /// <summary>
        /// Defines the pnButtons
        /// </summary>
        private PanelControl pnButtons;

        /// <summary>
        /// Defines the pnSchedulerAndGrid
        /// </summary>
        private PanelControl pnSchedulerAndGrid;
        /// <summary>
        /// Holds the scheduler control, separate from pnGrid, so the planner and its grid can be
        /// sized independently inside pnSchedulerAndGrid.
        /// </summary>
        private PanelControl pnSchedulerControl;
        private PanelControl pnGrid;
        /// <summary>
        /// Planner grid shown beside the scheduler; its columns are the grdPlanner_Col_* fields,
        /// and grdPlanner_Col_Col1_Index and grdPlanner_Col_Col2_Index refer to positions 2 and 3.
        /// </summary>
        private DevExpress.XtraGrid.GridControl grdPlannerGrid;

        /// <summary>
        /// Defines the grdPlannerView
        /// </summary>
        private GridView grdPlannerView;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView3;
        /// <summary>
        /// Vertical scroll bar for the planner's resources, separate from the scheduler itself; the
        /// name is spelled as declared.
        /// </summary>
        private DevExpress.XtraEditors.VScrollBar PlannerResourcesScrool;
        private DevExpress.XtraEditors.PanelControl pnLocationResize;
        /// <summary>
        /// Main booking scheduler. It is distinct from DailyPlannerControl, which serves the
        /// per-room daily view.
        /// </summary>
        private DevExpress.XtraScheduler.SchedulerControl PlannerControl;
        private PanelControl pnCustomerStaffDetails;
        /// <summary>
        /// Declared with no access modifier, so C# makes it private, the same as the explicitly
        /// private fields around it.
        /// </summary>
        DevExpress.Utils.ImageCollection PlannerImagesCollection;
        private DevExpress.XtraEditors.PictureEdit pcBackGround;
        private PictureEdit pnClearLeft;
        private GroupControl grpGestioneZone;
        private PanelControl pnGestioneZone;
        private GroupControl grpVistaDettaglioCamera;
        private DevExpress.XtraEditors.XtraScrollableControl scrlcVistaDettaglioCamera;
        private PanelControl pnButtonsRoomDetails;
        private DevExpress.XtraEditors.SimpleButton btnMoveStateboxes;
        /// <summary>
        /// Public rather than private like most controls here, so code outside this form can reach
        /// it; making it private would break any such caller.
        /// </summary>
        public DevExpress.XtraEditors.SimpleButton btnSelectFunctions;
        private DevExpress.XtraEditors.SimpleButton btnRoomList;
        private DevExpress.XtraEditors.SimpleButton btnNextView;
        private DevExpress.XtraEditors.SimpleButton btnPrevView;
        /// <summary>
        /// Greatis Form Designer component that runs at run time; it works together with treasury1.
        /// </summary>
        private Greatis.FormDesigner.Designer designer1;
        private DevExpress.XtraEditors.XtraScrollableControl grpPrenotazioni;
        private DevExpress.XtraEditors.XtraScrollableControl grpClienti;
        private DevExpress.XtraEditors.XtraScrollableControl grpbtnGestioneZone;
        /// <summary>
        /// Has no access modifier, so it is private; it is the image collection used by the general
        /// grid.
        /// </summary>
        DevExpress.Utils.ImageCollection GeneralGridImagesCollection;
        private DevExpress.XtraEditors.PictureEdit pcClearGestioneZone;
        private DevExpress.XtraEditors.XtraScrollableControl grpStaff;
        private GridView grdRoomAssignedView;
        private DevExpress.XtraEditors.XtraScrollableControl grpStatoCamere;
        private GridView grdStaffActiveGridView;
        private GridView grdStaffNotActiveGridView;
        private SimpleButton btnAllMinusRoom;
        private SimpleButton btnAllPlusRoom;
        private GridView grdStaffWorkGridView;
        private SimpleButton btnPrintList;
        private SimpleButton btnBacktoStaffDetail;
        private GridView grdEventsListOpenDoorGridView;
        private PictureEdit pcClearVistaDettaglioCamera;
        /// <summary>
        /// Left navigation bar. Its groups nvgReception through nvgLogOut hold the main sections of
        /// the form.
        /// </summary>
        private DevExpress.XtraNavBar.NavBarControl navLeftMenu;
        private DevExpress.XtraNavBar.NavBarGroup nvgReception;
        private DevExpress.XtraNavBar.NavBarGroup nvgSupervisione;
        private DevExpress.XtraNavBar.NavBarGroup nvgAmministrazione;
        private DevExpress.XtraNavBar.NavBarGroup nvgAllarmiMessaggi;
        private DevExpress.XtraNavBar.NavBarGroup nvgLogOut;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer4;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer1;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer2;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer3;
        private PanelControl pnReception;
        private CheckButton btnClienti;
        private CheckButton btnPrenotazioni;
        private CheckButton btnCheckIn;
        private CheckButton btnDettaglioCliente;
        private PanelControl pnSupervisione;
        private CheckButton btnListaEventi;
        private CheckButton btnGestioneZone;
        private CheckButton btnDettaglioZona;
        private PanelControl pnamministrazione;
        private CheckButton btnStaffList;
        private CheckButton btnDettaglioPersonaleListaLavori;
        private DevExpress.XtraEditors.XtraScrollableControl grpListaEventi;
        private CheckButton btnLogin;
        private CheckButton btnCommands;
        private CheckButton btnPresenza;
        private CheckButton btnAperturaPorta;
        private PanelControl panelControl1;
        private CheckButton btnActiveAlarmMessageList;
        private CheckButton btnNotActiveAlarmMessageList;
        private CheckButton btnCustomerActiveList;
        private CheckButton btnSearchCustomer;
        private CheckButton btnCustomerNotActiveList;
        private CheckButton btnTemperature;
        private CheckButton btnFinestra;
        private CheckButton btnPulizia;
        private CheckButton btnPresenzaCamere;
        private CheckButton btnRiepilogativaCamera;
        private CheckButton btnSearchStaff;
        private CheckButton btnNotActiveStaff;
        private CheckButton btnActiveStaff;
        private SimpleButton btnCheckInRoom;
        private GroupControl grpCaselline;
        private DevExpress.XtraEditors.XtraScrollableControl scrlcGestioneZone;
        private DevExpress.XtraEditors.XtraScrollableControl scrlButtomTab;
        private CheckButton btnTabScenari;
        private CheckButton btnTabMasterFunction;
        private CheckButton btnTabMasterZone;
        private CheckButton btnTabCustomEnvironment;
        private CheckButton btnTabAreeTecniche;
        private CheckButton btnTabAreeComuni;
        private CheckButton btnTabCamere;
        private CheckButton btnSortDescending;
        private CheckButton btnExtended;
        private CheckButton btnSortAscending;
        private SimpleButton btnDatapointConfiguration;
        private CheckButton btnSearchEvent;
        private PanelControl pbButtonsGrid;
        private LabelControl lblTitle;
        private TextEdit txtTitle;
        private MemoEdit txtNotes;
        private LabelControl lblRoomBooked;
        private DropDownButton ddbEmail;
        private DropDownButton ddbFax;
        private DropDownButton ddbMobilePhone;
        private DropDownButton ddbDocument;
        private TextEdit txtNDocument;
        private DropDownButton ddbVatFiscal;
        private TextEdit txtVatFiscal;
        private DropDownButton ddbTelephone;
        private DevExpress.XtraBars.BarSubItem btnConfiguration;
        private DevExpress.XtraBars.BarButtonItem btnConfigurazioneETS;
        private DevExpress.XtraBars.BarButtonItem btnLogicAlarmConfiguration;
        private DevExpress.XtraBars.BarButtonItem btnSchedulingConfiguration;
        private DevExpress.XtraBars.BarButtonItem btnDeviceKindConfiguration;
        private DevExpress.XtraBars.BarButtonItem btnUserManager;
        private DevExpress.XtraBars.BarButtonItem btnGenericConfiguration;
        private RepositoryItemTextEdit repositoryItemTextEdit1;
        private RepositoryItemPictureEdit repositoryItemPictureEdit1;
        private RepositoryItemImageEdit repositoryItemImageEdit1;
        private RepositoryItemPictureEdit repositoryItemPictureEdit2;
        private RepositoryItemPictureEdit repositoryItemPictureEdit3;
        private RepositoryItemTextEdit repositoryItemTextEdit2;
        private RepositoryItemPictureEdit repositoryItemPictureEdit4;
        private RepositoryItemImageEdit repositoryItemImageEdit2;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBox1;
        private DevExpress.XtraBars.BarDockControl barDockControl3;
        private DevExpress.XtraBars.BarDockControl barDockControl4;
        private DevExpress.XtraBars.BarDockControl barDockControl2;
        private DevExpress.XtraBars.BarDockControl barDockControl1;
        private DevExpress.XtraBars.PopupMenu ppmTelephone;
        private DevExpress.XtraBars.BarButtonItem btnTelephone;
        private DevExpress.XtraBars.BarManager barManager2;
        private DevExpress.XtraBars.BarButtonItem btnTelephoneHome;
        private DevExpress.XtraBars.BarButtonItem btnTelephoneOffice;
        private DevExpress.XtraBars.BarButtonItem btnMobilePhone;
        private DevExpress.XtraBars.BarButtonItem btnMobilePhonePersonal;
        private DevExpress.XtraBars.BarButtonItem btnMobilePhoneOffice;
        private DevExpress.XtraBars.PopupMenu ppmMobilePhone;
        private DevExpress.XtraBars.BarButtonItem btnFax;
        private DevExpress.XtraBars.BarButtonItem btnFaxPersonal;
        private DevExpress.XtraBars.BarButtonItem btnFaxOffice;
        private DevExpress.XtraBars.PopupMenu ppmFax;
        
        private DevExpress.XtraBars.BarButtonItem btnCompany;
        private DevExpress.XtraBars.PopupMenu ppmEmail;
        private DevExpress.XtraBars.PopupMenu ppmVatFiscal;
        private DevExpress.XtraBars.BarButtonItem btnEmail;
        private DevExpress.XtraBars.BarButtonItem btnEmail2;
        private DevExpress.XtraBars.BarButtonItem btnEmailOffice;
        private DevExpress.XtraBars.BarButtonItem btnFiscal;
        private DevExpress.XtraBars.BarButtonItem btnVat;
        private DevExpress.XtraBars.PopupMenu ppmDocument;
        private DevExpress.XtraBars.BarButtonItem btnIdentityCard;
        private DevExpress.XtraBars.BarButtonItem btnPassport;
        private DevExpress.XtraBars.BarButtonItem btnDriverLicense;
        private DevExpress.XtraBars.BarButtonItem btnOtherDocument;
        private DevExpress.XtraBars.BarButtonItem btnFunction;
        private DevExpress.XtraEditors.LabelControl lblCompanyFunction;
        private DevExpress.XtraBars.BarStaticItem txtStatus2;
        private DevExpress.XtraBars.BarButtonItem btnPlannerColC4;
        private DevExpress.XtraEditors.SimpleButton btnPlannerColumnsSelection;
        private DevExpress.XtraEditors.GroupControl grpCommonAccesses;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.GroupControl grpRoomAccess;
        private CheckButton btnPlannerSearchRoom;
        private CheckButton btnPlannerAllRoom;
        private GridView grdEventsListLoginGridView;
        private GridView grdEventsListCommandsGridView;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer5;
        private TextEdit txtCity;
        private TextEdit txtCap;
        private TextEdit txtProvince;
        private DevExpress.XtraBars.Alerter.AlertControl AlarmMessageNotification;
        private GridView grdNotActiveAlarmMessageGridView;
        private GridView grdActiveAlarmMessageGridView;
        /// <summary>
        /// Has no access modifier, so it is private; the active and not-active alarm grids share it
        /// for their icons, and both use column index 1 for the icon.
        /// </summary>
        DevExpress.Utils.ImageCollection grdActiveNotActiveIconImageCollection;
        private DevExpress.XtraEditors.PanelControl pnButtonFilterSort;
        private DevExpress.XtraBars.BarButtonItem btnRoomSettings;
        private PanelControl pnButtonsCustomerDetail;
        private DevExpress.XtraBars.BarButtonItem btnBackup;
        private DevExpress.XtraEditors.ComboBoxEdit cboCardType;
        private DevExpress.XtraEditors.LabelControl lblCardType;
        private DevExpress.XtraBars.BarButtonItem btnConnectionParameter;
        private DevExpress.XtraEditors.SimpleButton btnReloadFromETSConfiguration;
        private DevExpress.XtraEditors.PictureEdit pcCleaning;
        private DevExpress.XtraEditors.PictureEdit pcAllarms;
        private DevExpress.XtraBars.BarButtonItem btnLanguages;
        private DevExpress.XtraBars.BarSubItem btnUtilities;
        private DevExpress.XtraBars.BarButtonItem btnCardProgrammerUtilities;
        private RepositoryItemPictureEdit repositoryItemPictureEdit6;
        private RepositoryItemPictureEdit repositoryItemPictureEdit5;
        private RepositoryItemPictureEdit repositoryItemPictureEdit7;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageEdit repositoryItemImageEdit3;
        private RepositoryItemPictureEdit repositoryItemPictureEdit8;
        private DevExpress.XtraBars.BarButtonItem pctMasterGatewayStatus;
        private DevExpress.XtraBars.BarButtonItem pctMelvetoWCCardProgrammerGatewayStatus;
        private PanelControl pnLocationResize2;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.GroupControl grpStateRoomsPlanner;
        private DevExpress.XtraEditors.GroupControl grpPlannerColumnHeader1;
        private DevExpress.XtraEditors.GroupControl grpPlannerColumnHeader2;
        private CheckButton btnMoveBooking;
        private GridView grdEventsListPresenceView;
        private DevExpress.XtraBars.BarButtonItem pctFalconGatewayStatus;
        private TextEdit txtName;
        private LabelControl lblName;
        private PanelControl pnLogOut;
        private SaveFileDialog SaveDialog;
        private DevExpress.XtraBars.BarButtonItem pctDatabaseConnection;
        private DevExpress.XtraBars.BarButtonItem btnScenarioConfiguration;        
        private DevExpress.XtraEditors.LabelControl lblPlannerColumnHeader;
        private DevExpress.XtraEditors.LabelControl lblPlannerColumnHeader2;
        private DevExpress.XtraBars.BarButtonItem btnChangeUserPassword;
        private DevExpress.XtraBars.BarStaticItem txtCurrentUser;
        private DevExpress.XtraBars.BarButtonItem btnWCSInfo;
        private DevExpress.XtraEditors.PictureEdit pctTopRightIcon;
        private DevExpress.XtraBars.BarButtonItem btnPMSConfiguration;
        private DevExpress.XtraBars.BarButtonItem btnInstanceGUIDConfiguration;
        private DevExpress.XtraEditors.LabelControl lblCustomerCode;
        private DevExpress.XtraBars.BarButtonItem btnActions;
        private PanelControl pngrpPlanner;
        private PanelControl pnStartDateButtons;
        private PanelControl pnEndDateButtons;
        private PanelControl pnSpaceLeftButtons;
        private PanelControl pnSpaceRightButtons;
        private DevExpress.XtraBars.BarButtonItem btnCleaningFrigobarConfiguration;
        private DevExpress.Utils.ImageCollection LanguagesImageCollection;
        private TextEdit txtSurname;
        private DevExpress.XtraBars.BarButtonItem pctMelvetoWCSService;
        private SimpleButton btnDeleteSelectedArchivedRows;
        private DevExpress.XtraNavBar.NavBarControl navBarGestioneZone;
        private DevExpress.XtraBars.BarSubItem btnEnvironment;
        private DevExpress.XtraBars.BarButtonItem btnWaveCisaConfiguration;
        private DevExpress.XtraBars.BarButtonItem btnPreConditioningConfiguration;
        private DevExpress.XtraBars.BarButtonItem btnAccountingEnergyConfiguration;
        private DevExpress.XtraBars.BarButtonItem btnRestore;
        private DevExpress.XtraBars.BarButtonItem btnSendDataOnBus;
        private SaveFileDialog SaveFileDialogBackup;
        private OpenFileDialog OpenFileDialogRestore;
        private System.Windows.Forms.Panel panelButtonRight;
        private SimpleButton btnRewriteCard;
        private SimpleButton btnWriteCard;
        private Panel panelCommonAreasAccesses;
        private LabelControl labelControl4;
        private Panel panelRoomAccesses;
        private Panel panelCardDetails;
        private PictureEdit pcPresence;
        private PictureEdit pcDoNotDisturb;
        private PictureEdit pcMinibar;
        private Panel panelImageStatusRoom;
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private PictureEdit pctBackGroundClientPanel;
        private PictureEdit pcPreConditioning;
        private SplitContainerControl splitContainerCustomerStaff;
        private DevExpress.XtraBars.BarButtonItem pctMelvetoPMSService;
        private DevExpress.XtraBars.BarButtonItem btnCardRangeDetails;
        private DevExpress.XtraBars.BarStaticItem txtFailedBusOperation;
        /// <summary>
        /// Greatis Form Designer companion component, declared together with designer1.
        /// </summary>
        private Greatis.FormDesigner.Treasury treasury1;
        private TextEdit txtCardExpirationHour;
        private TextEdit txtCardExpirationDate;
        private LabelControl lblExpirationDate;
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem2;
        private DevExpress.XtraBars.BarButtonItem btnCalendarConfiguration;
        private PanelControl pnggrpPlannerDayView;
        /// <summary>
        /// Date navigator for the daily planner, kept separate from the main planner's date
        /// buttons.
        /// </summary>
        private DateNavigator DailyNavigatorForPlanner;
        /// <summary>
        /// Second scheduler used for the daily view; CurrentEnvironmentDailyPlanner holds the
        /// environment it shows.
        /// </summary>
        private SchedulerControl DailyPlannerControl;
        /// <summary>
        /// Environment tree that drives DailyPlannerControl.
        /// </summary>
        private TreeList trlEnvironmentDailyPlanner;
        private PanelControl panelControl3;
        private PanelControl panelControl4;
        private CheckButton plannerViewTime;
        private CheckButton plannerViewDays;
        private DevExpress.Utils.ImageCollection imgcolConfiguration;
        private LabelControl lblPlannerDailyRoomName;
        private DevExpress.XtraBars.PopupMenu popupMenu2;
        private MemoEdit editCardNote;
        private TextEdit editCardInfoName;
        private TextEdit editCardInfoSurname;
        private LabelControl lblCardNote;
        private LabelControl lblCardInfoSurname;
        private LabelControl lblCardInfoName;
        private CheckEdit chkCardKeepAtCheckOut;
        private PanelControl panelControl5;
        private LabelControl labelControl5;
        private LabelControl lblCardNumber;
        private CheckButton plannerViewAgenda;
        private CheckButton plannerViewColor_Hide;
        private CheckButton plannerViewColor_View;
        private LabelControl lblAlertAutoCheckInCards;
        private LabelControl lblAlertAutoCheck;
        private CheckEdit chkCISAOverridePrivacy;
        private TextEdit txtStartValidityDateTimeCISA;
        private LabelControl lblStartValidityDateTimeCISA;
        private SimpleButton btnCisaOptions;
        private TextEdit txtStartValidityTimeCISA;
        /// <summary>
        /// Custom look-up editor from Melveto.WCSComponents for the surname field, declared
        /// alongside txtSurname.
        /// </summary>
        private WCSLookUpEdit lueSurname;
        private PanelControl panelControl6;
        private LabelControl lblCardUID;
        private LabelControl labelControl7;
        private LabelControl lblNeedToRewriteCard;
        private TextEdit txtEndValidityTimeCISA;
        private TextEdit txtEndValidityDateTimeCISA;
        private LabelControl lblEndValidityDateTimeCISA1;
        private LabelControl lblCISACopyOriginal;
        private LabelControl lblCISACopyIN;
        private LabelControl lblCISALockAccesses;
        private SimpleButton btnCisaRemoveCopy;
        /// <summary>
        /// Public, like btnSelectFunctions, so it can be reached from outside this form.
        /// </summary>
        public SimpleButton btnRemoveFromTemplate;
        /// <summary>
        /// Public for the same reason as btnRemoveFromTemplate.
        /// </summary>
        public SimpleButton btnGoToTemplate;
        /// <summary>
        /// Public so that code outside this form can reach it; it is paired with
        /// btnSaveSupervisionChanges.
        /// </summary>
        public SimpleButton btnCancelSupervisionChanges;
        private DevExpress.XtraBars.BarButtonItem btnBookenNotBooked;
        private PanelControl pnButtonsAssociatedEnvironment;
        private PanelControl pnButtonsSaveCancel;
        private PanelControl pnButtonsSupervision;        
        /// <summary>
        /// Public counterpart of btnCancelSupervisionChanges.
        /// </summary>
        public SimpleButton btnSaveSupervisionChanges;
        private DevExpress.XtraBars.BarSubItem btnAccessControlInterface;
        private DevExpress.XtraBars.BarButtonItem btnCISASettings;
        private DevExpress.XtraBars.BarButtonItem pctMelvetoCISADeamonStatus;
        private DevExpress.XtraBars.BarButtonItem barButtonItem3;
        private PanelControl pnCISA;
        private LabelControl lblCISAZone;
        private DevExpress.XtraEditors.ComboBoxEdit cmbCISAZone;
        private LabelControl lblCISA;
        private LabelControl lblCISACategory;
        private DevExpress.XtraEditors.ComboBoxEdit cmbCISACategory;
        private DevExpress.XtraEditors.SimpleButton btnCISATimeshift;
        private DevExpress.XtraEditors.PanelControl pnCISAChildTop;
        private DevExpress.XtraEditors.PanelControl pnCISAContainer;
        private DevExpress.XtraBars.BarButtonItem pctMelvetoAssaAbloyGatewayStatus;
        private DevExpress.XtraBars.BarButtonItem btnAssaAbloySettings;
        private DevExpress.XtraBars.BarButtonItem pctMelvetoSaltoGatewayStatus;
        private DevExpress.XtraBars.BarButtonItem btnSaltoSettings;
        #endregion UI Controls
    }
}
