/*
 * Holds process-wide state for the WCS package as static members of the partial Globals class. It
 * also provides helpers that query and update the SQL Server database and send values through the
 * shared BIGServer3 client. Most fields carry settings, colours, names and device-type IDs that
 * are assigned from outside. The helpers compare device types against those IDs and save rows
 * under CurrentUserLogged's name, so both must be set before the helpers run.
 * GetEnvironmentCustomInterface returns a room's first custom page or, when there is none, saves a
 * new page and calls CreateCustomInterfaceWidgets, which lays out widgets in three passes where
 * each widget is saved before the next position is requested. Other helpers decide whether an
 * object may join a master function, store card-removal writes in FAILED_BUS_OPERATION, collect
 * stand-alone holder addresses, register data-change listeners, format temperatures and write a
 * value to a bus address.
 */
using System;
using System.Xml.Serialization;
using System.Net.Sockets;
using System.Collections;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Globalization;
using BIG.Static;
using BIG.Static.Models.BIG;
using Melveto.Classes.SentinelHardwarekey;
using System.Windows.Forms;
using BIG.Shared.Classes;
using BIG.Gateways.Classes;
using BIG.Database.Classes;
using System.Collections.Generic;
using BIG.Database.WCS.DBClasses;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using BIG.Database.Classes.Web;
using System.ServiceProcess;
using DevExpress.XtraGrid;
using MLRuntime;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.ToolTip;
using System.Runtime.InteropServices.ComTypes;
using System.Net.NetworkInformation;
using System.Security.Policy;
using System.Runtime.InteropServices.WindowsRuntime;
using DevExpress.XtraEditors;
using static BIG.Static.AccessControl;


namespace Melveto.WCS.Package
{
#region Globals class

    public partial class Globals
    {
        private static int _lastTranslationNumberUsed = 10628;

        #region Public fields

        /// <summary>
        /// These click-action markers are mutable static strings, not constants, so reassigning one
        /// changes every comparison made against it at run time. CreateCustomInterfaceWidgets uses
        /// Method_NoActions as the starting OnClick of each visible widget and as the OnClick of
        /// read-only hidden widgets. It also compares a device kind's DEFAULTCLICKACTION with
        /// Method_NoActions and Method_Popup to decide how the click action is resolved.
        /// </summary>
        public static string Method_NoAction = "#NOACTION";
        public static string Method_NoActions = "#NOACTIONS";
        public static string Method_Popup = "#POPUP";
        public static string Method_AssignFunctionAddress = "#ASSIGNFUNCTIONADDRESS";
        public static string Method_AssignFunctionThermostat = "#ASSIGNFUNCTIONTHERMOSTAT";
        public static string Method_AssignFunctionBlindShutterActuator = "#ASSIGNFUNCTIONBLINDSHUTTERACTUATOR";
        public static string Method_AssignFunctionDALI = "#ASSIGNFUNCTIONDALI";
        public static string Method_ToTemplate = "#TOTEMPLATE";
        public static string UpdateInterfaceLock = "UpdateInterfaceLock";
        public static string UpdateStatusBarLock = "UpdateStatusBarLock";
        // Indica se bisogna continuare a generare eccezioni su crypto (WCSService)
        public static volatile bool IgnoreBIGServer3CryptoError = false;
        /// <summary>
        /// Backing field of the CurrentFalconGatewayInstanceGuid property. It is private so that
        /// writes go through the setter, which also reloads PlantCode. The AssaAbloy VingCard and
        /// Salto GUIDs below are plain public fields with no such side effect.
        /// </summary>
        private static volatile string currentFalconGatewayInstanceGuid = string.Empty;
        /// <summary>
        /// The Falcon gateway description and ID are separate fields. Setting the GUID property
        /// updates neither of them, so code that switches gateway must assign all three to keep
        /// them consistent.
        /// </summary>
        public static volatile string CurrentFalconGatewayDescription = string.Empty;
        public static volatile int CurrentFalconGatewayID = 0;
        /// <summary>
        /// The AssaAbloy VingCard and Salto triples follow the Falcon pattern but are plain fields.
        /// Assigning them runs no database work and leaves PlantCode untouched.
        /// </summary>
        public static volatile string CurrentAssaAbloyVingCardGatewayInstanceGuid = string.Empty;
        public static volatile string CurrentAssaAbloyVingCardGatewayDescription = string.Empty;
        public static volatile int CurrentAssaAbloyVingCardGatewayID = 0;
        public static volatile string CurrentSaltoGatewayInstanceGuid = string.Empty;
        public static volatile string CurrentSaltoGatewayDescription = string.Empty;
        public static volatile int CurrentSaltoGatewayID = 0;
        /// <summary>
        /// The logged-in user, null until assigned. CreateCustomInterfaceWidgets and
        /// RemoveCardDataFromTransponder dereference its Username for every saved row, and the
        /// visible-widget pass also reads DefaultLanguage. It must therefore be set before those
        /// methods are called. While it is null they throw, log through their own catch blocks, and
        /// leave any rows saved before the failure in place.
        /// </summary>
        public static volatile BIGUserDB CurrentUserLogged;
        public static volatile System.Globalization.CultureInfo CurrentCultureInfo;
        public static volatile string LocalPcName = string.Empty;
        /// <summary>
        /// Each dispatcher table is created once during type initialization and is not replaced in
        /// Globals. volatile applies only to the reference stored in the field, so a changed
        /// reference is seen by other threads, but adding or removing entries is not made atomic by
        /// it.
        /// </summary>
        public static volatile BIGHashTable DataChangeCustomerListEventsDispatcher = new BIGHashTable();
        /// <summary>
        /// DataChangeEventsDispatcher is the table filled by
        /// AddPropertiesToDataChangeEventDispatcher. Its keys have the form
        /// "&lt;instanceGuid&gt;_&lt;address&gt;" and its values are the listener objects.
        /// </summary>
        public static volatile BIGHashTable DataChangeEventsDispatcher = new BIGHashTable();
        public static volatile BIGHashTable DataChangeDBDispatcher = new BIGHashTable();
        public static volatile BIGHashTable DataChangeEventsDispatcherRoomDetails = new BIGHashTable();
        public static volatile BIGHashTable DataChangeFunctionsDetailsEventsDispatcher = new BIGHashTable();
        public static volatile BIGHashTable DataChangeEventsDispatcherRoomDetailsGeneralStatus = new BIGHashTable();
        /// <summary>
        /// These three use the non-generic System.Collections.Hashtable, while the neighbouring
        /// dispatchers use BIGHashTable. Keys and values are stored as object, with no type
        /// checking when entries are added or read.
        /// </summary>
        public static volatile Hashtable DataChangeActionsEventsDispatcher = new Hashtable();
        public static volatile Hashtable ScenarioRunningEventsDispatcher = new Hashtable();
        public static volatile Hashtable MasterFunctionRunningEventsDispatcher = new Hashtable();
        public static volatile BIGHashTable MasterZoneRunningEventsDispatcher = new BIGHashTable();
        public static string lockObjectWriteCard = "lockObjectWriteCard";
        /// <summary>
        /// BigLogger is null until assigned elsewhere. AddPropertiesToDataChangeEventDispatcher and
        /// WriteAddressValue guard it with the ?. operator. The other helpers call BigLogger.Log
        /// directly in their catch blocks, so it must be assigned before they run, or their error
        /// handling itself throws.
        /// </summary>
        public static Logger BigLogger = null;
        public static bool IsCustomInterfaceSelectingFunction = false;
        /// <summary>
        /// Created during type initialization, so the first access to any Globals member constructs
        /// this BIGServer3 client. RemoveCardDataFromTransponder uses it to send a refresh
        /// notification after storing operations, and WriteAddressValue uses it to write bus
        /// values.
        /// </summary>
        public static volatile BIGServer3.BIGServer BIGSrv3 = new BIGServer3.BIGServer();
        public static volatile BIGGatewayClient CardProgrammerGateway = null;
        public static volatile HardwareKeyUtilities HardwareKeyUtils = null;
        /// <summary>
        /// The waiting form is also constructed during type initialization. A Windows Forms form
        /// instance is therefore created on whichever thread first touches the Globals type, before
        /// any code asks for the form.
        /// </summary>
        public static volatile InformationWaitingForm frmMessageWaiting = new InformationWaitingForm();
        /// <summary>
        /// The field and its enum type share the name PlannerView, which C# resolves by context.
        /// The planner starts on the day view until another value is assigned.
        /// </summary>
        public static PlannerView PlannerView = PlannerView.day;

        /// <summary>
        /// Indica se forzare o meno il refresh della risorsa del planner per la vista giornaliera
        /// </summary>
        public static bool ForceReloadResourceTreeDailyView = false;

        /// <summary>
        /// Indica se si vogliono utilizzare gli orari di lavoro per il planner
        /// </summary>
        public static bool PlannerUseWorkingHours = false;

        /// <summary>
        /// Indica l'orario di inizio del planner nel caso in cui si stiano utilizzando gli orari di lavoro
        /// </summary>
        public static int PlannerWorkingHoursStart = 8;

        /// <summary>
        /// Indica l'orario di fine del planner nel caso in cui si stiano utilizzando gli orari di lavoro
        /// </summary>
        public static int PlannerWorkingHoursEnd = 18;

        /// <summary>
        /// Indica se mostrare o meno il colore di sfondo per le celle nel planner
        /// </summary>
        public static bool PlannerShowbackgroundColorInCell = false;

        // TRACE
        public static bool TraceActive = false;

        #endregion

        #region Public readonlys properties

        // Parametri generali su checkin/checkout
        public static volatile int PlantCode = 0;
        public static volatile string DefaultArrivalTime = string.Empty;
        public static volatile string DefaultDepartureTime = string.Empty;

        // Routing indirizzi azioni
        public static volatile string ActionAddressUpdated = string.Empty;

        public static volatile bool LoadCaselline = false;

        // Obbliga il refresh di tutte le stanze
        public static volatile bool HistoryRefresh = false;

        // Delegato per il refresh delle cose con Dispather
        public static volatile RefreshDelegate RoomDetailsRefreshDelegate = null;

        /// <summary>
        /// Planner layout numbers are volatile ints. A value written on one thread is seen by the
        /// next read on another, but a read-modify-write sequence such as an increment is not
        /// atomic.
        /// </summary>
        public static volatile int PlannerRows = 18;
        public static volatile int PlannerGridRowHeight = 27;
        public static volatile int PlannerHeightDifference = 8;

        public static volatile bool DEBUG = false;

        #endregion

        #region Public static properties

        // Key
        public static volatile Licence_TypeVersion KeyLicence_Type = Licence_TypeVersion.Unknown;
        /// <summary>
        /// The licence fields start as Unknown or zero. KeyLicence_MaxConnections,
        /// KeyLicence_MaxRooms and KeyLicence_SoftwareCode have no initializer, so they read as 0,
        /// 0 and null until key data is assigned to them.
        /// </summary>
        public static volatile Licence_HotelVersion KeyLicence_Hotel = Licence_HotelVersion.Unknown;
        public static volatile uint KeyLicence_MaxConnections;
        public static volatile uint KeyLicence_MaxRooms;
        public static volatile string KeyLicence_SoftwareCode;
        public static volatile uint KeyLicence_SerialNumber = 0;
        public static volatile bool KeyLicence_MajorFeatureVerified = false;

        public static volatile bool IsClient = false;
        public static volatile bool CanElapsTimer = false;
        public static volatile bool OpenConfiguration = false;
        public static volatile bool StanbyConfiguration = false;
        /// <summary>
        /// ClientConnectedForConfiguration is a plain Hashtable behind a volatile reference.
        /// Hashtable supports one writer with several concurrent readers, so more than one writing
        /// thread needs external locking.
        /// </summary>
        public static volatile Hashtable ClientConnectedForConfiguration = new Hashtable();

        // Percorso della radice del disco del sistema operativo in uso
        public static volatile string SystemDrive = string.Empty;

        // Audio allarmi
        public static volatile Hashtable AlarmAudio = null;

        // Mostra warning per connessioni arbitrarie 
        public static volatile bool ShowConnectionWarnings = false;

        public static volatile bool AllowRewriteKey = false;

        //Mostra o meno la descrizione della stanza nella cartella del planner
        public static volatile bool ShowRoomDescriptionOnPlanner = false;

        /// <summary>
        /// Indica se abilitare la scrollbar verticale nel planner
        /// </summary>
        public static volatile bool EnabledVerticalScrollOnPlanner = false;

        #endregion

        #region Public constants properties

        // Etichette
        public const int EditableLabelFontHeight = 14;

        //STATE BOX
        public const int StateBox_Width = 180;
        /// <summary>
        /// StateBox_Width and StateBox_Height size every display, DALI, dimmer and blind-shutter
        /// widget built by CreateCustomInterfaceWidgets. Because they are const, their values are
        /// compiled into any code that references them, and callers in other assemblies keep the
        /// old value until rebuilt.
        /// </summary>
        public const int StateBox_Height = 50;
        public const int ThermostatStateBox_Width = 150;
        public const int ThermostatStateBox_Width_NoHeader = 46;
        public const int ThermostatStateBox_Height = 75;
        /// <summary>
        /// The big thermostat size is applied when the Semplified setting is on. Its width is also
        /// the width passed to WCSGetWidgetPoint for every thermostat widget, so positions are
        /// reserved for the big width even when the compact size from ThermostatStateBox_Width and
        /// ThermostatStateBox_Height is applied.
        /// </summary>
        public const int ThermostatStateBox_Width_Big = 380;
        public const int ThermostatStateBox_Height_Big = 420;

        //Colori delle celle del planner
        public static volatile string BackGroundColorCheckInClientInValue = "0,244,0";
        /// <summary>
        /// Each colour is kept twice: as the editable text in these fields and as a Color built
        /// from it below. The Color is computed once at type initialization, so assigning new text
        /// to one of these strings later does not change the matching Color, and code that changes
        /// a colour has to update both.
        /// </summary>
        public static volatile string BackGroundColorThermostatCheckInClientInValue = "68,189,90";
        public static volatile string BackGroundColorCheckInClientOutValue = "0,175,0";
        public static volatile string BackGroundColorThermostatCheckInClientOutValue = "48,131,69";
        public static volatile string BackGroundColorNoBookingValue = "158,171,239";
        public static volatile string BackGroundColorThermostatNoBookingValue = "129,148,213";
        public static volatile string BackGroundColorNoBookingClientInValue = "0,255,255";
        public static volatile string BackGroundColorThermostatNoBookingClientInValue = "0,220,220";
        public static volatile string BackGroundColorMaintenanceValue = "180,180,180";
        public static volatile string BackGroundColorThermostatMaintenanceValue = "138,138,160";
        public static volatile string BackGroundColorThermostatAlarmLevelMaxValue = "185,77,96";
        public static volatile string BackGroundColorThermostatAlarmLevelMinValue = "190,120,35";
        /// <summary>
        /// The alarm, foreground, time-slot and floating-label texts have spaces after the commas,
        /// while the cell colours above do not. Both forms are passed unchanged to
        /// RGBStringToColor.
        /// </summary>
        public static volatile string ColorAlarmLevelMaxValue = "255, 91, 91";
        public static volatile string ColorAlarmLevelMinValue = "254, 154, 13";
        public static volatile string ComplementaryForecolorValue = "255, 255, 255";
        public static volatile string ColorSelectionTimeSlotValue = "111, 223, 114";
        public static volatile string BackGroundColorFloatingLabelValue = "184, 244, 184";
        public static volatile string BackGroundColorFocusedFloatingLabelValue = "144, 238, 144";
        public static volatile string BackGroundColorEmptyFloatingLabelValue = "255, 255, 92";
        public static volatile string BackGroundColorFocusedEmptyFloatingLabelValue = "255, 255, 0";

        /// <summary>
        /// Static initializers in one declaration run in textual order, which is why each text
        /// field above already holds its value when RGBStringToColor reads it here. Moving a Color
        /// field above its text field, or into another partial declaration where the relative order
        /// is not defined, could make it read a null string.
        /// </summary>
        public static Color ColorAlarmLevelMax = BIG.Static.Conversion.RGBStringToColor(ColorAlarmLevelMaxValue);
        public static Color ColorAlarmLevelMin = BIG.Static.Conversion.RGBStringToColor(ColorAlarmLevelMinValue);
        public static Color BackGroundColorThermostatAlarmLevelMin = BIG.Static.Conversion.RGBStringToColor(BackGroundColorThermostatAlarmLevelMinValue);
        public static Color BackGroundColorMaintenance = BIG.Static.Conversion.RGBStringToColor(BackGroundColorMaintenanceValue);
        public static Color BackGroundColorCheckInClientIn = BIG.Static.Conversion.RGBStringToColor(BackGroundColorCheckInClientInValue);
        public static Color BackGroundColorThermostatCheckInClientIn = BIG.Static.Conversion.RGBStringToColor(BackGroundColorThermostatCheckInClientInValue);
        public static Color BackGroundColorThermostatMaintenance = BIG.Static.Conversion.RGBStringToColor(BackGroundColorThermostatMaintenanceValue);
        public static Color BackGroundColorNoBooking = BIG.Static.Conversion.RGBStringToColor(BackGroundColorNoBookingValue);
        public static Color BackGroundColorThermostatNoBooking = BIG.Static.Conversion.RGBStringToColor(BackGroundColorThermostatNoBookingValue);
        public static Color BackGroundColorNoBookingClientIn = BIG.Static.Conversion.RGBStringToColor(BackGroundColorNoBookingClientInValue);
        public static Color BackGroundColorThermostatNoBookingClientIn = BIG.Static.Conversion.RGBStringToColor(BackGroundColorThermostatNoBookingClientInValue);
        public static Color BackGroundColorCheckInClientOut = BIG.Static.Conversion.RGBStringToColor(BackGroundColorCheckInClientOutValue);
        public static Color BackGroundColorThermostatCheckInClientOut = BIG.Static.Conversion.RGBStringToColor(BackGroundColorThermostatCheckInClientOutValue);
        public static Color BackGroundColorThermostatAlarmLevelMax = BIG.Static.Conversion.RGBStringToColor(BackGroundColorThermostatAlarmLevelMaxValue);
        public static Color ComplementaryForecolor = BIG.Static.Conversion.RGBStringToColor(ComplementaryForecolorValue);
        public static Color ColorSelectionTimeSlot = BIG.Static.Conversion.RGBStringToColor(ColorSelectionTimeSlotValue);
        public static Color BackGroundColorFloatingLabel = BIG.Static.Conversion.RGBStringToColor(BackGroundColorFloatingLabelValue);
        public static Color BackGroundColorFocusedFloatingLabel = BIG.Static.Conversion.RGBStringToColor(BackGroundColorFocusedFloatingLabelValue);
        public static Color BackGroundColorEmptyFloatingLabel = BIG.Static.Conversion.RGBStringToColor(BackGroundColorEmptyFloatingLabelValue);
        public static Color BackGroundColorFocusedEmptyFloatingLabel = BIG.Static.Conversion.RGBStringToColor(BackGroundColorFocusedEmptyFloatingLabelValue);

        #endregion

        #region Public static names properties

        public static volatile string NewKeyName = "NEW";

        #endregion

        #region Public static literal properties

        // Object data
        public static volatile string UsersManager = "UsersManager";
        /// <summary>
        /// These names match their field names except ScenarioActivation, whose value is
        /// "ScenariosActivation". Code that compares stored names must use the field's value, not
        /// the identifier.
        /// </summary>
        public static volatile string ChangePassword = "ChangePassword";
        public static volatile string BusConnectionParameters = "BusConnectionParameters";
        public static volatile string RoomSettings = "RoomSettings";
        public static volatile string GeneralSettings = "GeneralSettings";
        public static volatile string GeneralSettingsCustomization = "GeneralSettingsCustomization";
        public static volatile string BackupRestore = "BackupRestore";
        public static volatile string ETSConfiguration = "ETSConfiguration";
        public static volatile string ScenarioConfiguration = "ScenarioConfiguration";
        public static volatile string SchedulingConfiguration = "SchedulingConfiguration";
        public static volatile string ScenarioActivation = "ScenariosActivation";
        public static volatile string ViewCustomization = "ViewCustomization";
        public static volatile string ViewConfiguration = "ViewConfiguration";
        public static volatile string ControlDevices = "ControlDevices";
        public static volatile string EventsLists = "EventsLists";
        public static volatile string AlarmLists = "AlarmLists";
        // Logical data
        public static volatile string AdministrationSection = "AdministrationSection";
        public static volatile string ReceptionSection = "ReceptionSection";
        public static volatile string AlarmsResolution = "AlarmsResolution";
        public static volatile string ControlMaster = "ControlMaster";
        //Data sets
        public static volatile string NameDataSetCustomerActiveList = "tabCustomerActiveList";
        /// <summary>
        /// Dataset names carry a "tab" prefix and do not always repeat the field name. For example,
        /// NameDataSetCommandScenariList is "tabScenari", NameDataSetANDCondicstions is
        /// "tabANDConditions" and NameDataSetUserLevelsList is "tabUsersLevel", so lookups must use
        /// these values.
        /// </summary>
        public static volatile string NameDataSetStaffWorkList = "tabStaffWorkList";
        public static volatile string NameDataSetPlanner = "tabPlanner";
        public static volatile string NameDataSetRoomBookedList = "tabRoomBooked";
        public static volatile string NameDataSetRoomAssignedList = "tabRoomAssigned";
        public static volatile string NameDataSetPMSCommonAccesses = "tabPMSCommonAccesses";
        public static volatile string NameDataSetActiveAlarmMessageList = "tabActiveAlarmMessage";
        public static volatile string NameDataSetNotActiveAlarmMessageList = "tabNotActiveAlarmMessage";
        public static volatile string NameDataSetCustomerCardList = "tabCustomerCard";
        public static volatile string NameDataSetActions = "tabActions";
        public static volatile string NameDataSetRoomAccessesCardList = "tabRoomCard";
        public static volatile string NameDataSetCommonAccessesCardList = "tabCommonAccesses";
        public static volatile string NameDataSetRoomSettings = "tabRoomSettings";
        public static volatile string NameDataSetRoomScenarioCheckout = "tabRoomScenarioCheckout";
        public static volatile string NameDataSetRoomWorkingHour = "tabRoomWorkingHour";
        public static volatile string NameDataSetCommandScenariList = "tabScenari";
        public static volatile string NameDataSetDefinedTimeSlot = "tabDefinedTimeSlot";
        public static volatile string NameDataSetAddressesObjects = "tabAddressesObjects";
        public static volatile string NameDataSetCleaningFrigobar = "tabCleaningFrigobar";
        public static volatile string NameDataSetANDCondicstions = "tabANDConditions";
        public static volatile string NameDataSetPMSCardProgrammer = "tabPMSCardProgrammer";
        public static volatile string NameDataSetUserLevelsList = "tabUsersLevel";
        public static volatile string NameDataSetCheckInOutPopup = "tabCheckInOut";
        public static volatile string NameDataSetORCondictions = "tabORConditions";
        public static volatile string NameDataSetCalendarConfigurations = "tabCalendarsConfiguration";
        public static volatile string NameDataSetByMeThermostat = "tabByMeThermostat";
        public static volatile string NameDataSetByMeDimmer = "tabByMeDimmer";
        public static volatile string NameDataSetByMeBlindShutterActuator = "tabByMeBlindShutterActuator";
        public static volatile string NameDataSetAddressFunction = "tabAddressFunction";
        public static volatile string NameDataSetDetailedThermostatStateBoxes = "tabDetailedThermostatStateBoxes";
        public static volatile string NameDataSetDetailedDaliStateBoxes = "tabDetailedDaliStateBoxes";
        public static volatile string NameDataSetDetailedBlindShutterActuatorsStateBoxes = "tabDetailedBlindShutterActuatorsStateBoxes";
        public static volatile string NameDataSetPreConditioning = "tabPreConditioning";
        public static volatile string NameDataSetAssaAbloyEvents = "tabAssaAbloyEvents";
        public static volatile string NameDataSetSaltoEvents = "tabSaltoEvents";

        //Settings
        public static volatile string Settings_InvisibleEnvironments = "InvisibleEnvironments";
        /// <summary>
        /// Settings_ShowRoomDescriptionOnPlanner and Settings_EnabledVerticalScrollOnPlanner hold
        /// the same text as the names of the volatile flags ShowRoomDescriptionOnPlanner and
        /// EnabledVerticalScrollOnPlanner. The key text and the flag value are still separate
        /// fields, and setting one does not change the other.
        /// </summary>
        public static volatile string Settings_GroupAreaStates = "GroupAreaStates";
        public static volatile string Settings_CustomerStaffSplitterPosition = "CustomerStaffSplitterPosition";
        public static volatile string Settings_ShowRoomDescriptionOnPlanner = "ShowRoomDescriptionOnPlanner";
        public static volatile string Settings_EnabledVerticalScrollOnPlanner = "EnabledVerticalScrollOnPlanner";

        // General
        public static volatile string SortAscending = "Ascending";
        public static volatile string SortDescending = "Descending";
        public static volatile string ShowExtended = "Show";
        public static volatile string HideExtended = "Hide";
        /// <summary>
        /// The unit strings contain the degree sign, which is outside ASCII. The source encoding
        /// must therefore keep that character intact for the labels to show correctly.
        /// </summary>
        public static volatile string CelsiusUnit = "°C";
        public static volatile string FahrenheitUnit = "°F";
        public static volatile int PlannerHeadersAndScrollbarHeight = 60;
        public static volatile int WorkAreaDifferenceHeightForMaxPlannerHeight = 168;
        public static volatile int MinPlannerRowsHeight = 29;
        public static volatile int MaxPlannerRowsHeight = 35;
        
        #endregion

        #region Public static fields

        // General
        public static volatile int MaxCardForCustomer = 50;
        /// <summary>
        /// SelectedAddress, SelectedDevice and Transponder are single shared slots that start null.
        /// RemoveCardDataFromTransponder resets and reuses Transponder on each call, so two
        /// concurrent calls work on the same object, and a null Transponder makes that method
        /// return false.
        /// </summary>
        public static volatile BIGAddressDB SelectedAddress = null;
        public static volatile BIGDeviceDB SelectedDevice = null;
        public static volatile BIGTransponder Transponder = null;
        /// <summary>
        /// The device-type IDs have no initializer, so each is 0 until assigned. While several are
        /// still 0 they equal each other, and a device whose IDMelvetoDevice is 0 would then match
        /// the first thermostat test in CreateCustomInterfaceWidgets and
        /// EnableCopyObjectToMasterFunction. They must be loaded before those helpers run.
        /// </summary>
        public static volatile int IDMelvetoThermostatDevice;
        public static volatile int IDMelvetoDoubleThermostatDevice;
        public static volatile int IDMelvetoThermostatTouchDevice;
        public static volatile int IDMelvetoThermostatTouchDevice21814;
        public static volatile int IDMelvetoThermostatDevice02972;
        public static volatile int IDMelvetoDALIGatewayDevice;
        public static volatile int IDMelvetoBlindShutterActuatorDevice;
        public static volatile int IDMelvetoBlindShutterActuator2Device;
        public static volatile int IDMelvetoReaderDevice;
        public static volatile int IDMelvetoReaderTouchDevice;
        public static volatile int IDMelvetoHolderDevice;
        public static volatile int IDMelvetoHolderStandAloneDevice;
        public static volatile int IDUnknownDevice;
        public static volatile int IDMelvetoTactilkeypad6Buttons;
        public static volatile int IDMelvetoTactilkeypad4Buttons;
        public static volatile int IDMelvetoBlindShutterActuator4ButtonsDevice;
        public static volatile int IDMelvetoBlindShutterActuator4ButtonsDeviceV2;
        public static volatile int IDMelvetoBlindShutterActuator4ButtonsDeviceV3;
        public static volatile int IDMelvetoBlindShutterActuator6ButtonsDevice;
        public static volatile int IDMelvetoBlindShutterActuator6ButtonsDeviceV2;
        public static volatile int IDMelvetoBlindShutterActuator6ButtonsDeviceV3;
        public static volatile int IDMelvetoDimmer2Fold;
        public static volatile int IDMelvetoByMeThermostat;
        public static volatile int IDMelvetoByMeDimmer;
        public static volatile int IDMelvetoByMeBlindShutterActuator;

        //Access Control
        public static volatile int IDCISALock;
        public static volatile int IDAssaAbloyLock;
        public static volatile int IDSaltoLock;

        //Valori modalità thermostat by me
        public const int HVACModeOffByMe = 6;
        public const int HVACModeTimedManualByMe = 5;
        public const int HVACModeAutoByMe = 0;

        public static string InvisibleIdEnvs = "";
        public static List<GroupAreaState> GroupAreaStates = new List<GroupAreaState>();

        public static int WaitingRefresh = 0;

        // Area Di Tutela Legale ->>
        public static int WindowsOpenValue = -1;
        // <<-

        // Access Control
        public static volatile bool AssaAbloy_AccessControlInterfaceActive;
        public static volatile bool Salto_AccessControlInterfaceActive;
        public static volatile bool CISA_AccessControlInterfaceActive;

        // Cisa
        public static volatile bool CISA_EnableCISAOperation = false;
        /// <summary>
        /// CISA_Zones and CISA_Categories start null. CheckExistCISAObjects reads them only at the
        /// moment it runs, so filling them afterwards leaves ExistCISADevice unchanged until that
        /// check is run again.
        /// </summary>
        public static List<BIGEnvironmentDB> CISA_Zones = null;
        public static List<BIGEnvironmentDB> CISA_Categories = null;

        /// <summary>
        /// Backing fields for the Exist... properties. They are written by the matching Check...
        /// methods and by the property setters, and they start false, so each property reports
        /// false until its check runs or a value is set.
        /// </summary>
        private static bool existCISADevice = false;
        private static bool existAssaAbloyDevice = false;
        private static bool existSaltoDevice = false;
        /// <summary>
        /// Reading returns the stored GUID with no side effect. Writing stores the GUID first and
        /// then loads that gateway's plant code into PlantCode. This runs between two and four
        /// database calls on the calling thread: one read, plus a second read, a delete and a write
        /// when migration is needed.
        /// </summary>
        public static string CurrentFalconGatewayInstanceGuid
        {
            get
            {                
                return currentFalconGatewayInstanceGuid;
            }
            // The setter has no try/catch. If a database call throws, the new GUID is already
            // stored but PlantCode keeps its previous value, and the exception reaches the code
            // that assigned the property.
            set
            {
                // GUID dell'istanza del gateway corrente
                currentFalconGatewayInstanceGuid = value;
                // Recupera un eventuale codice di strutture per il locale
                if (!int.TryParse(BIG.Static.DB.GetDatabaseParameter(BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", currentFalconGatewayInstanceGuid + "_PlantCode", "VALUE", "1234", true), out int plantCode))
                {
                    // "Importa" il vecchio parametro generico nella nuova configurazione per singolo gateway
                    if (!int.TryParse(BIG.Static.DB.GetDatabaseParameter(BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "_PlantCode", "VALUE", string.Empty, false), out plantCode))
                        plantCode = 1234;
                    // Migration runs only when the text read for "<guid>_PlantCode" does not parse
                    // as an int. The generic "_PlantCode" entry is then used if numeric, otherwise
                    // 1234, and it is deleted before the per-gateway entry is written, so its
                    // value is carried over to one gateway only. Example: a generic value "77"
                    // gives PlantCode 77 and a new "<guid>_PlantCode" entry of "77".
                    BIG.Static.DB.DeleteDatabaseParameter(BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "_PlantCode");
                    // plantCode.ToString() is stored, so on the next assignment of the same GUID
                    // the first TryParse succeeds and no migration runs.
                    BIG.Static.DB.SetDatabaseParameter(BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", currentFalconGatewayInstanceGuid + "_PlantCode", "VALUE", plantCode.ToString());
                }
                // PlantCode is refreshed every time the GUID is set, including when the value
                // stays the same, and each set runs database round trips.
                PlantCode = plantCode;
            }
        }

        /// <summary>
        /// The three Exist... properties only wrap their backing fields. A value set through a
        /// setter bypasses the database check and holds until the matching Check... method
        /// overwrites it.
        /// </summary>
        public static bool ExistCISADevice
        {
            get
            {
                return existCISADevice;
            }
            set
            {
                existCISADevice = value;
            }
        }

        public static bool ExistAssaAbloyDevice
        {
            get
            {
                return existAssaAbloyDevice;
            }
            set
            {
                existAssaAbloyDevice = value;
            }
        }

        public static bool ExistSaltoDevice
        {
            get
            {
                return existSaltoDevice;
            }
            set
            {
                existSaltoDevice = value;
            }
        }

        #endregion

        #region Public const properties

        /// <summary>
        /// Property names passed to GetAddressByPropertyAndDeviceID by
        /// GetBlindShutterActuatorChannelStopAddress, one for each output A to H. Each constant's
        /// value equals its own name.
        /// </summary>
        public const string BlindShutterPID_OutputA_Stop = "BlindShutterPID_OutputA_Stop";
        public const string BlindShutterPID_OutputB_Stop = "BlindShutterPID_OutputB_Stop";
        public const string BlindShutterPID_OutputC_Stop = "BlindShutterPID_OutputC_Stop";
        public const string BlindShutterPID_OutputD_Stop = "BlindShutterPID_OutputD_Stop";
        public const string BlindShutterPID_OutputE_Stop = "BlindShutterPID_OutputE_Stop";
        public const string BlindShutterPID_OutputF_Stop = "BlindShutterPID_OutputF_Stop";
        public const string BlindShutterPID_OutputG_Stop = "BlindShutterPID_OutputG_Stop";
        public const string BlindShutterPID_OutputH_Stop = "BlindShutterPID_OutputH_Stop";

        #endregion

        #region Public static methods

        /// <summary>
        /// Verifica l'esistenza di dispositivi, categorie o zone CISA
        /// </summary>
        public static void CheckExistCISAObjects()
        {
            // Nothing is logged on failure, because the catch block is empty.
            try
            {
                // Operator precedence groups the expression as query result OR (categories
                // non-empty) OR (zones non-empty). The database query is evaluated first and
                // always runs. The list tests run only when the query does not report CISA
                // devices, because || stops at the first true operand.
                List<BIGDeviceDB> deviceList = null;
                // The result is true when the query reports CISA devices, or when CISA_Categories
                // or CISA_Zones are non-empty. Because those lists are checked here, they must be
                // loaded before this call to be taken into account. Any exception leaves the
                // previous flag unchanged.
                existCISADevice = BigQuery.GetDevicesByManufacturerSystem(BIG.Static.Enum.ManufacturerSystem.CISA, out deviceList) == true || CISA_Categories != null && CISA_Categories.Count > 0 || CISA_Zones != null && CISA_Zones.Count > 0;
                // Clearing and dropping the returned list keeps no device objects alive after the
                // check. The method keeps only the boolean.
                if (deviceList != null)
                {
                    deviceList.Clear();
                }
                deviceList = null;
            }
            catch { }
        }

        /// <summary>
        /// Verifica l'esistenza di dispositivi AssaAbloy
        /// </summary>
        public static void CheckExistAssaAbloyObjects()
        {
                List<BIGDeviceDB> deviceList = null;
                // Unlike the CISA check, this has no try/catch, so a database error here reaches
                // the caller.
                existAssaAbloyDevice = BigQuery.GetDevicesByManufacturerSystem(BIG.Static.Enum.ManufacturerSystem.AssaAbloy, out deviceList);
                if (deviceList != null)
                {
                    deviceList.Clear();
                }
                deviceList = null;
        }

        /// <summary>
        /// Verifica l'esistenza di dispositivi Salto
        /// </summary>
        public static void CheckExistSaltoObjects()
        {
            List<BIGDeviceDB> deviceList = null;
            // Like the AssaAbloy check, this has no try/catch, and the flag is exactly the boolean
            // returned by the query, with no list-based fallback.
            existSaltoDevice = BigQuery.GetDevicesByManufacturerSystem(BIG.Static.Enum.ManufacturerSystem.Salto, out deviceList);
            if (deviceList != null)
            {
                deviceList.Clear();
            }
            deviceList = null;
        }

        /// <summary>
        /// Indica se e' possibile vincolare l'oggetto ad una funzione master
        /// </summary>
        /// <param name="MasterFunction">Funzione master</param>
        /// <param name="ObjectDevice">Oggetto</param>
        /// <param name="IDObjectAddress">ID dell'indirizzo</param>
        /// <returns></returns>
        public static bool EnableCopyObjectToMasterFunction(BIGMasterFunctionDB MasterFunction, BIGDeviceDB ObjectDevice, int IDObjectAddress)
        {
            // Verifica che non sia già collegato
            bool retVal = true;

            // The connection is created before the try block so the finally block can close it
            // whatever path is taken. It is closed but not disposed.
            SqlConnection SQLconnection = new SqlConnection();

            try
            {

                // Connection creation
                SQLconnection.ConnectionString = BigQuery.ConnectionString;
                // Query creation
                SqlCommand SQLqueryLogin = new SqlCommand();
                // This one command object is reused for each query below, with only CommandText
                // changing. Each ExecuteScalar reads the first column of the first row returned.
                SQLqueryLogin.Connection = SQLconnection;
                SQLqueryLogin.CommandType = CommandType.Text;

                // Database opening
                SQLconnection.Open();


                // A positive address ID takes precedence. In that case only a duplicate link by
                // address is checked, and the device rules below are skipped.
                if (IDObjectAddress > 0)
                {
                    // Example: IDObjectAddress 42 and master function 7 produce WHERE ID_ADDRESS =
                    // 42 AND ID_MASTERFUNCTION = 7. A count of 0 allows the link, and a count of 1
                    // or more refuses it.
                    SQLqueryLogin.CommandText = string.Format(@"
                        SELECT COUNT(ID) 
                        FROM MASTERFUNCTION_OBJECTS 
                        WHERE ID_ADDRESS = {0} AND ID_MASTERFUNCTION = {1}", IDObjectAddress, MasterFunction.ID);
                    // The object may be linked only if it has no existing row for this master
                    // function. An address or device that is already linked gives false.
                    retVal = (System.Convert.ToInt32(SQLqueryLogin.ExecuteScalar()) <= 0);

                }
                else
                {
                    // With no positive address ID and a null device, no query is run and the
                    // method returns true.
                    if (ObjectDevice != null)
                    {
                        // On the device path the duplicate check comes first, and the thermostat
                        // rules run only after it passes. A device of any other type is decided by
                        // the duplicate check alone.
                        SQLqueryLogin.CommandText = string.Format(@"
                        SELECT COUNT(ID) 
                        FROM MASTERFUNCTION_OBJECTS 
                        WHERE ID_DEVICE = {0} AND ID_MASTERFUNCTION = {1}", ObjectDevice.ID, MasterFunction.ID);
                        retVal = (System.Convert.ToInt32(SQLqueryLogin.ExecuteScalar()) <= 0);
                        // IDMelvetoThermostatDevice02972 appears both in this touch list and in
                        // the standard list further down. Because this test comes first, that type
                        // follows the touch rules. Impostature example: a neutral-area function
                        // and a device with side A neutral and side B not gives true, while a
                        // non-neutral function and a device with both sides neutral gives false.
                        if (retVal)
                        {
                            // Termostato
                            if ((ObjectDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice)
                                || (ObjectDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice21814)
                                || (ObjectDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice02972))
                            {
                                // Impostatura
                                if (MasterFunction.Kind == BIG.Static.Enum.MasterFunctionKind.Impostature)
                                {
                                    // For Impostature, a neutral-area function needs at least one
                                    // side (A or B) with a neutral zone. A non-neutral function
                                    // needs at least one side without one.
                                    if (MasterFunction.NeutralArea)
                                        retVal = ((ObjectDevice.ThermostatA_NeutralZone) || (ObjectDevice.ThermostatB_NeutralZone));
                                    else
                                        retVal = ((!ObjectDevice.ThermostatA_NeutralZone) || (!ObjectDevice.ThermostatB_NeutralZone));
                                }
                                else
                                {
                                    // For any other master-function kind, the decision depends on
                                    // the thermostats already linked, starting with a count of
                                    // links of all five thermostat types. Example: a function with
                                    // no thermostats gives 0 and the touch device is accepted at
                                    // once. With one standard thermostat already linked, the count
                                    // is 1 and the next query decides.
                                    SQLqueryLogin.CommandText = string.Format(@"
                                SELECT COUNT(MASTERFUNCTION_OBJECTS.ID) 
                                FROM MASTERFUNCTION_OBJECTS
                                    INNER JOIN DEVICES ON DEVICES.ID = MASTERFUNCTION_OBJECTS.ID_DEVICE
                                WHERE 
                                    ID_MASTERFUNCTION = {0} AND 
                                    DEVICES.ID_MELVETO_DEVICE IN (
                                        {1}, 
                                        {2}, 
                                        {3},
                                        {4},
                                        {5}
                                    )", MasterFunction.ID, Globals.IDMelvetoDoubleThermostatDevice, Globals.IDMelvetoThermostatDevice, Globals.IDMelvetoThermostatTouchDevice, Globals.IDMelvetoThermostatTouchDevice21814, Globals.IDMelvetoThermostatDevice02972);
                                    // When no thermostat of any listed type is linked yet, any
                                    // touch thermostat is accepted.
                                    if (System.Convert.ToInt32(SQLqueryLogin.ExecuteScalar()) == 0)
                                    {
                                        retVal = true;
                                    }
                                    else
                                    {
                                        // This second count leaves out touch types and the current
                                        // device, looking only for standard or double thermostats.
                                        // Example: a touch device with side A neutral and side B
                                        // not, joining a function that has one standard thermostat
                                        // linked, gets count 1, and its non-neutral side B lets it
                                        // join.
                                        SQLqueryLogin.CommandText = string.Format(@"
                                    SELECT COUNT(MASTERFUNCTION_OBJECTS.ID) 
                                    FROM MASTERFUNCTION_OBJECTS
                                        INNER JOIN DEVICES ON DEVICES.ID = MASTERFUNCTION_OBJECTS.ID_DEVICE
                                    WHERE 
                                        ID_DEVICE <> {0} AND 
                                        ID_MASTERFUNCTION = {1} AND 
                                        DEVICES.ID_MELVETO_DEVICE IN (
                                            {2}, 
                                            {3}
                                        )", ObjectDevice.ID, MasterFunction.ID, Globals.IDMelvetoDoubleThermostatDevice, Globals.IDMelvetoThermostatDevice);
                                        // When other standard or double thermostats (not this
                                        // device) are already linked, the touch thermostat must
                                        // have at least one non-neutral side.
                                        if (System.Convert.ToInt32(SQLqueryLogin.ExecuteScalar()) > 0)
                                        {
                                            retVal = ((!ObjectDevice.ThermostatA_NeutralZone) || (!ObjectDevice.ThermostatB_NeutralZone));
                                        }
                                        else
                                        {
                                            // Otherwise the neutral-zone flag of the already
                                            // linked touch thermostat is compared, using side B
                                            // when the link is a double thermostat and side A
                                            // otherwise. Only the first row returned is used.
                                            SQLqueryLogin.CommandText = @"SELECT CASE MASTERFUNCTION_OBJECTS.DOUBLE_THERMOSTAT WHEN 1 THEN DEVICES.ThermostatB_NeutralZone ELSE DEVICES.ThermostatA_NeutralZone END FROM MASTERFUNCTION_OBJECTS INNER JOIN DEVICES ON DEVICES.ID=MASTERFUNCTION_OBJECTS.ID_DEVICE WHERE ID_MASTERFUNCTION=" + MasterFunction.ID.ToString() + " AND (DEVICES.ID_MELVETO_DEVICE=" + IDMelvetoThermostatTouchDevice.ToString() + " OR DEVICES.ID_MELVETO_DEVICE = " + IDMelvetoThermostatTouchDevice21814.ToString() + " OR DEVICES.ID_MELVETO_DEVICE = " + IDMelvetoThermostatDevice02972.ToString() + ")";
                                            // ExecuteScalar yields only the first row, and
                                            // Convert.ToBoolean turns a null result into false.
                                            // Example: the existing touch link has
                                            // DOUBLE_THERMOSTAT 1 and a neutral side B, so the
                                            // value is true, and the new device joins only if side
                                            // A or side B is neutral.
                                            bool ExistingMasterFunctionNeutralZone = System.Convert.ToBoolean(SQLqueryLogin.ExecuteScalar());
                                            // At least one side of the new device must match that
                                            // existing neutral-zone setting.
                                            retVal = ((ObjectDevice.ThermostatA_NeutralZone == ExistingMasterFunctionNeutralZone) || (ObjectDevice.ThermostatB_NeutralZone == ExistingMasterFunctionNeutralZone));
                                        }
                                    }
                                }
                            }
                            //Termostato Standard
                            else if ((ObjectDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice) || (ObjectDevice.IDMelvetoDevice == Globals.IDMelvetoDoubleThermostatDevice) || (ObjectDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice02972))
                            {
                                // Impostatura
                                if (MasterFunction.Kind == BIG.Static.Enum.MasterFunctionKind.Impostature)
                                {
                                    // A standard thermostat can join an Impostature only when the
                                    // function is not a neutral area.
                                    retVal = !MasterFunction.NeutralArea;
                                }
                                else
                                {
                                    // Only touch-type links are counted here, so standard and
                                    // double thermostats can be combined with each other without
                                    // further checks.
                                    SQLqueryLogin.CommandText = @"SELECT COUNT(MASTERFUNCTION_OBJECTS.ID) FROM MASTERFUNCTION_OBJECTS INNER JOIN DEVICES ON DEVICES.ID=MASTERFUNCTION_OBJECTS.ID_DEVICE WHERE ID_MASTERFUNCTION=" + MasterFunction.ID.ToString() + " AND (DEVICES.ID_MELVETO_DEVICE=" + IDMelvetoThermostatTouchDevice.ToString() + " OR DEVICES.ID_MELVETO_DEVICE = " + IDMelvetoThermostatTouchDevice21814.ToString() + " OR DEVICES.ID_MELVETO_DEVICE = " + IDMelvetoThermostatDevice02972.ToString() + ")";
                                    // Standard thermostats are accepted freely unless a touch
                                    // thermostat is already linked.
                                    if (System.Convert.ToInt32(SQLqueryLogin.ExecuteScalar()) == 0)
                                    {
                                        retVal = true;
                                    }
                                    else
                                    {
                                        // Example: the linked touch thermostat's effective side is
                                        // not neutral, the query yields false, and the standard
                                        // thermostat is accepted. If that side is neutral, retVal
                                        // becomes false.
                                        SQLqueryLogin.CommandText = @"SELECT CASE MASTERFUNCTION_OBJECTS.DOUBLE_THERMOSTAT WHEN 1 THEN DEVICES.ThermostatB_NeutralZone ELSE DEVICES.ThermostatA_NeutralZone END FROM MASTERFUNCTION_OBJECTS INNER JOIN DEVICES ON DEVICES.ID=MASTERFUNCTION_OBJECTS.ID_DEVICE WHERE ID_MASTERFUNCTION=" + MasterFunction.ID.ToString() + " AND (DEVICES.ID_MELVETO_DEVICE=" + IDMelvetoThermostatTouchDevice.ToString() + " OR DEVICES.ID_MELVETO_DEVICE = " + IDMelvetoThermostatTouchDevice21814.ToString() + " OR DEVICES.ID_MELVETO_DEVICE = " + IDMelvetoThermostatDevice02972.ToString() + ")";
                                        // When a touch thermostat is linked, its effective side
                                        // must not be a neutral zone for a standard thermostat to
                                        // join.
                                        retVal = !System.Convert.ToBoolean(SQLqueryLogin.ExecuteScalar());
                                    }
                                }
                            }



                        }

                    }
                }


                // Database closing
                SQLconnection.Close();
            }
            catch (System.Exception Ex)
            {
                // On a database error the method logs and returns the current retVal, which may
                // still be true.
                BigLogger.Log(BIG.Shared.Classes.ProductionLogSeverity.Critical, "EnableCopyObjectToMasterFunction:" + Ex.Message);
            }
            finally
            {
                // The finally block closes the connection when an exception skipped the Close at
                // the end of the try block. The State test avoids a second Close on the normal
                // path.
                if (SQLconnection != null)
                    if (SQLconnection.State != ConnectionState.Closed)
                        SQLconnection.Close();
            }

            return retVal;
        }

        /// <summary>
        /// Rimuove una tessera da un transponder
        /// </summary>
        /// <param name="IDEnvironment"></param>
        /// <param name="CardNumber"></param>
        /// <param name="Priority"></param>
        /// <param name="SendRefresh"></param>
        /// <returns></returns>
        public static bool RemoveCardDataFromTransponder(int IDEnvironment, ulong CardNumber, BIG.Static.Enum.FailedBusOperation_Priority Priority, bool SendRefresh = true)
        {
            bool retVal = true;

            // These setup lines run before the try block. An exception raised while reading
            // BigQuery.ConnectionString therefore reaches the caller instead of turning into a
            // false return.
            SqlConnection SQLconnection = new SqlConnection();
            SQLconnection.ConnectionString = BigQuery.ConnectionString;
            SqlCommand SQLqueryLogin = new SqlCommand();
            SQLqueryLogin.Connection = SQLconnection;
            SQLqueryLogin.CommandType = CommandType.Text;
            SqlDataReader SQLreader = null;

            try
            {
                // Inizializza la struttura da passare alla transponder
                Transponder.SetAllDays(false);
                // Days and time strips on the shared Transponder are cleared before
                // GetArrayForRemoveTag builds the payload, and they stay cleared on that object
                // after the call returns.
                Transponder.SetAllTimeStrips(false);

                // Recupera l'oggetto Transponder rimozione della tessera
                string TransponderAuthorizations = BIG.Static.BIG.GetHexStringFromByteArray(Transponder.GetArrayForRemoveTag(CardNumber), false, false);

                // Database opening
                SQLconnection.Open();

                // Unità transponder
                SQLqueryLogin.CommandText = @"SELECT DEVICES.GUEST_DATA FROM DEVICES INNER JOIN ENVIRONMENT_DEVICES ON DEVICES.ID = ENVIRONMENT_DEVICES.ID_DEVICE WHERE DEVICES.ID_MELVETO_DEVICE IN (" + Melveto.WCS.Package.Globals.IDMelvetoReaderDevice.ToString() + "," + Melveto.WCS.Package.Globals.IDMelvetoReaderTouchDevice.ToString() + "," + Melveto.WCS.Package.Globals.IDMelvetoHolderDevice.ToString() + ") AND ENVIRONMENT_DEVICES.ID_ENVIRONMENT=" + IDEnvironment.ToString();
                // Each reader, touch reader and holder device linked to the room adds its
                // GUEST_DATA value, which is used as the bus address to write, and rows with a
                // null GUEST_DATA are skipped. Example: a room with two readers and one holder
                // gives three addresses and three upserts with the same payload.
                SQLreader = SQLqueryLogin.ExecuteReader();

                List<string> AddressesToWrite = new List<string>();
                if (SQLreader.HasRows)
                    while (SQLreader.Read())
                        if (!System.DBNull.Value.Equals(SQLreader["GUEST_DATA"]))
                        {
                            AddressesToWrite.Add(SQLreader["GUEST_DATA"].ToString());
                        }
                // The reader is closed before the write loop because the same command and
                // connection run the upsert next. A SqlConnection allows only one open reader at a
                // time unless MARS is enabled.
                SQLreader.Close();

                // This is an upsert keyed on gateway, payload prefix, operation, kind and address.
                // A pending removal for the same address replaces the value and priority instead
                // of queueing a duplicate. The inner select assumes at most one matching row.
                SQLqueryLogin.CommandText = "IF " +
                             "(SELECT COUNT(ID) FROM FAILED_BUS_OPERATION WHERE InstanceGuid=@InstanceGuid" +
                                " AND LEFT([VALUE], 6)=@ValuePrefix" +
                                " AND Operation=@Operation" +
                                " AND [KIND]=@Kind" +
                                " AND Address=@Address) = 0 " +
                             "    INSERT INTO FAILED_BUS_OPERATION (Address,InstanceGuid,Value,Operation,[USERNAME],[TIMESTAMP],[KIND],[PRIORITY]) VALUES(@Address,@InstanceGuid,@Value,@Operation,@Username,GETDATE(),@Kind,@Priority)" +
                             " ELSE " +
                             "    UPDATE FAILED_BUS_OPERATION SET VALUE=@Value" +
                                ",[PRIORITY]=@Priority" +
                             "    WHERE ID = (" +
                             "      SELECT " +
                             "         ID " +
                             "      FROM FAILED_BUS_OPERATION " +
                             "      WHERE " +
                             "         InstanceGuid=@InstanceGuid AND " +
                             "         LEFT([VALUE], 6)=@ValuePrefix AND " +
                             "         Operation=@Operation AND " +
                             "         [KIND]=@Kind" +
                             "         AND Address=@Address) ";

                // UpdatedRows sums the rows affected reported by each batch. It stays zero when
                // the room has no addresses, and in that case no refresh is sent.
                int UpdatedRows = 0;
                for (int i = 0; i < AddressesToWrite.Count; i++)
                {
                    // The parameters are cleared and added again for each address because the
                    // command text is shared across iterations. Only @Address differs between
                    // rows, and the other values repeat.
                    SQLqueryLogin.Parameters.Clear();
                    // The ?? fallback never applies because casting a string to object keeps the
                    // value. A null GUID or username would be passed as a null parameter.
                    SQLqueryLogin.Parameters.AddWithValue("@InstanceGuid", (object)Melveto.WCS.Package.Globals.CurrentFalconGatewayInstanceGuid ?? string.Empty);
                    // Substring(0, 6) throws when the payload is shorter than six characters. The
                    // exception is caught below and the method returns false.
                    SQLqueryLogin.Parameters.AddWithValue("@ValuePrefix", TransponderAuthorizations.Substring(0, 6));
                    SQLqueryLogin.Parameters.AddWithValue("@Value", TransponderAuthorizations);
                    SQLqueryLogin.Parameters.AddWithValue("@Operation", (int)BIGServer3.WriteCase.wcWrite);
                    SQLqueryLogin.Parameters.AddWithValue("@Kind", (int)BIG.Static.Enum.WCT_FailedBusOperation_Kind.LongAddressWrite);
                    SQLqueryLogin.Parameters.AddWithValue("@Address", AddressesToWrite[i]);
                    // CurrentUserLogged must be set, otherwise this dereference throws and the
                    // method returns false.
                    SQLqueryLogin.Parameters.AddWithValue("@Username", (object)Melveto.WCS.Package.Globals.CurrentUserLogged.Username ?? string.Empty);
                    SQLqueryLogin.Parameters.AddWithValue("@Priority", (int)Priority);
                    UpdatedRows += SQLqueryLogin.ExecuteNonQuery();
                }

                // Invia una notifica in caso di modifiche
                if (UpdatedRows > 0 & SendRefresh)
                {
                    // The refresh is sent only when at least one row changed and SendRefresh is
                    // true. The single '&' evaluates both operands, neither of which has side
                    // effects here.
                    long OutputValue_refresh;
                    // It notifies the service that new failed-operation rows are waiting for the
                    // current gateway.
                    BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", Melveto.WCS.Package.Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out OutputValue_refresh, BIGServer3.Priority.prLow, "srvWCSService");
                }

                // Database closing
                SQLconnection.Close();

            }
            catch (System.Exception Ex)
            {
                BigLogger.Log(BIG.Shared.Classes.ProductionLogSeverity.Critical, "Globals.RemoveCardDataFromTransponder, exception: " + Ex.Message);
                // Returns false only on exception. A room with no reader addresses still returns
                // true even though nothing was queued.
                retVal = false;
            }
            finally
            {
                // Close on an already closed SqlDataReader does nothing, so this block can close
                // the reader without checking IsClosed first.
                if (SQLreader != null)
                    SQLreader.Close();
                if (SQLconnection != null)
                    if (SQLconnection.State != ConnectionState.Closed)
                        SQLconnection.Close();
            }

            return retVal;
        }

        /// <summary>
        /// Recupera la pagina principale dell'interfaccia utente personalizzata di un environment
        /// </summary>
        /// <param name="environment"></param>
        /// <returns></returns>
        public static BIGCustomInterfaceDB GetEnvironmentCustomInterface(BIGEnvironmentDB environment, int widgetContainerWidth)
        {
            try
            {
                // Elenca le pagine correntemente presenti
                List<BIGCustomInterfaceDB> customInterfaceList = null;
                // The where clause is built from the environment ID. A null environment throws
                // here, and the catch block logs it and returns null.
                BigQuery.GetCustomInterfacesDBByWhereClause(string.Format("CUSTOM_INTERFACE.ID_ENVIRONMENT = {0}", environment.ID), out customInterfaceList);
                // The first page found for the room is reused. A page with its widgets is created
                // and saved only when the room has none.
                if (customInterfaceList == null || customInterfaceList?.Count == 0)
                {
                    // Crea una nuova pagina
                    BIGCustomInterfaceDB newCustomInterface = new BIGCustomInterfaceDB(ref BigLogger, BigQuery.ConnectionString, TraceActive)
                    {
                        Kind = 0,
                        Guiddescription = environment.EnvironmentDescription,
                        IdEnvironment = environment.ID,
                        IdMasterzone = 0
                    };
                    // The page must be saved first, because the widgets are created with its
                    // database ID.
                    newCustomInterface.SaveChanges("GetEnvironmentCustomInterface");
                    // Crea i widget necessari
                    CreateCustomInterfaceWidgets(newCustomInterface.ID, environment.ID, widgetContainerWidth);
                    // Restituisce la nuova pagina creata
                    return newCustomInterface;
                }
                else
                {
                    // When several pages exist for a room, the one the query returns first wins.
                    return customInterfaceList[0];
                }
            }
            catch (System.Exception Ex)
            {
                // The log entry uses the label "Globals.CreateCustomInterfaceForEnvironment",
                // which is the text to search for when tracing failures of this method.
                BigLogger.Log(BIG.Shared.Classes.ProductionLogSeverity.Critical, "Globals.CreateCustomInterfaceForEnvironment, exception: " + Ex.Message);
                // CreateCustomInterfaceWidgets catches and logs its own errors, so a new page
                // whose widgets failed is still returned. This catch covers only the lookup and
                // the page save.
                return null;
            }
        }

        /// <summary>
        /// Configura il widget per la visualizzazione del placeholder
        /// </summary>
        /// <param name="customInterface">Interfaccia utente a cui è associato lo stato da impostare</param>
        /// <param name="stateBox">StateBox da configurare</param>
        /// <param name="functionAssigned">La stateBox è positiva se è stata assegnata ad una funzione</param>
        private static void MakePlaceholder(BIGCustomInterfaceDB customInterface, IWCSStateBox stateBox, bool functionAssigned)
        {
        }

        /// <summary>
        /// Crea i widgets di un'interfaccia utente di un environment
        /// </summary>
        /// <param name="IDCustomInterface"></param>
        /// <param name="IDEnvironment"></param>
        public static void CreateCustomInterfaceWidgets(int IDCustomInterface, int IDEnvironment, int WidgetContainerWidth)
        {
            // Left and Top are out values filled by each WCSGetWidgetPoint call. WidgetSize and
            // WidgetLocation are scratch values overwritten for every widget.
            int Left, Top;
            // One connection serves both address queries. Device data for the middle pass is
            // loaded through BigQuery, not through this connection.
            SqlConnection SQLconnection = new SqlConnection();
            SqlCommand SQLqueryLogin;
            SqlDataReader SQLreader = null;
            Size WidgetSize = new Size(0, 0);
            Point WidgetLocation = new Point(0, 0);

            try
            {

                // Connection creation
                SQLconnection.ConnectionString = BigQuery.ConnectionString;
                // Database opening
                SQLconnection.Open();

                // Recupera tutti gli indirizzi dell'environment associati ad un widget display

                SQLqueryLogin = new SqlCommand();
                SQLqueryLogin.Connection = SQLconnection;
                SQLqueryLogin.CommandType = CommandType.Text;
                // Displayed addresses become visible widgets. They are laid out before the device
                // widgets so they take the first free positions.
                SQLqueryLogin.CommandText = @"SELECT DISTINCT ADDRESSES.ADDRESS, ADDRESSES.INSTANCEGUID, ADDRESSES.NAME, ADDRESSES.READONLY, DEVICE_KINDS.ID_IMAGEON, DEVICE_KINDS.ID_IMAGEOFF, DEVICE_KINDS.DEFAULTCLICKACTION FROM ADDRESSES INNER JOIN ENVIRONMENT_ADDRESSES ON ADDRESSES.ID = ENVIRONMENT_ADDRESSES.ID_ADDRESS INNER JOIN DEVICE_KINDS ON ADDRESSES.ID_DEVICE_KIND = DEVICE_KINDS.ID WHERE ADDRESSES.DISPLAYED = 'True' AND ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT=" + IDEnvironment.ToString() + ";";
                // Example: a room with three displayed addresses gets three visible widgets of
                // StateBox_Width by StateBox_Height, each placed after the previous one has been
                // saved.
                SQLreader = SQLqueryLogin.ExecuteReader();
                while (SQLreader.Read())
                {

                    WidgetSize = new Size(Globals.StateBox_Width, Globals.StateBox_Height);
                    // Each widget asks for the next free position on the page, which depends on
                    // the widgets already saved. Because of this, each widget must be saved before
                    // the next position is requested.
                    BigQuery.WCSGetWidgetPoint(IDCustomInterface, WidgetContainerWidth, WidgetSize.Width, BIG.Static.Enum.MelvetoWCS_WidgetKind.DisplayWidget, true, out Left, out Top);
                    WidgetLocation = new Point(Left, Top);


                    // A new WCSStateBox is built for each row and filled field by field. Columns
                    // that are DBNull leave the widget's own defaults in place.
                    global::BIG.Database.WCS.DBClasses.WCSStateBox CurrWidget = new global::BIG.Database.WCS.DBClasses.WCSStateBox(BigLogger, BigQuery);
                    CurrWidget.IDCustomInterface = IDCustomInterface;
                    CurrWidget.Visible = true;
                    CurrWidget.Left = WidgetLocation.X;
                    CurrWidget.Top = WidgetLocation.Y;
                    CurrWidget.Height = WidgetSize.Height;
                    CurrWidget.Width = WidgetSize.Width;
                    // The ADDRESS value becomes both the command address and the state address of
                    // the widget.
                    if (!System.DBNull.Value.Equals(SQLreader["ADDRESS"]))
                    {
                        CurrWidget.AddressCommand = SQLreader["ADDRESS"].ToString();
                        CurrWidget.AddressState = SQLreader["ADDRESS"].ToString();
                    }
                    if (!System.DBNull.Value.Equals(SQLreader["INSTANCEGUID"]))
                    {
                        CurrWidget.InstanceGuid = SQLreader["INSTANCEGUID"].ToString();
                    }
                    if (!System.DBNull.Value.Equals(SQLreader["NAME"]))
                    {
                        // NAME feeds the header text and both address names. When NAME is null,
                        // all three keep the widget's defaults.
                        CurrWidget.HeaderText = SQLreader["NAME"].ToString();
                        CurrWidget.AddressCommandName = CurrWidget.HeaderText;
                        CurrWidget.AddressStateName = CurrWidget.HeaderText;
                    }
                    CurrWidget.HeaderVisible = true;
                    CurrWidget.StateVisible = true;
                    if (!System.DBNull.Value.Equals(SQLreader["ID_IMAGEON"]))
                    {
                        CurrWidget.IDImageOn = Convert.ToInt32(SQLreader["ID_IMAGEON"]);
                    }
                    if (!System.DBNull.Value.Equals(SQLreader["ID_IMAGEOFF"]))
                    {
                        CurrWidget.IDImageOff = Convert.ToInt32(SQLreader["ID_IMAGEOFF"]);
                    }

                    // Imposta l'eventuale azione di click
                    string widgetOnClick = Method_NoActions;
                    // Read-only addresses and device kinds marked #NOACTIONS keep no click action.
                    if
                        (!Convert.ToBoolean(SQLreader["READONLY"].ToString())
                        &&
                        (SQLreader["DEFAULTCLICKACTION"].ToString() != Method_NoActions)
                        )
                    {
                        // Recupera l'indirizzo
                        var currentAddress = Melveto.WCS.Package.Globals.BigQuery.Address2Address(CurrWidget.InstanceGuid, CurrWidget.AddressCommand, CurrentUserLogged.DefaultLanguage);
                        // When Address2Address returns null, no click action is searched and
                        // OnClick stays #NOACTIONS.
                        if (currentAddress != null)
                        {
                            // Controlla il tipo di azione impostata per il dispositivo
                            if (SQLreader["DEFAULTCLICKACTION"].ToString() != Method_Popup)
                            {
                                // Se è predefinita . . .

                                // . . . controlla se esiste un metodo con il nome del dispositivo asssociato all'indirizzo
                                for (int i = 0; i < currentAddress.MethodsCount; i++)
                                    if (currentAddress.Method(i).Name == SQLreader["DEFAULTCLICKACTION"].ToString())
                                    {
                                        // Example: DEFAULTCLICKACTION "Open" and an address whose
                                        // methods include one named "Open" with value "V" give
                                        // OnClick "V". When no method has that name, OnClick stays
                                        // #NOACTIONS.
                                        widgetOnClick = currentAddress.Method(i).Value;
                                        break;
                                    }
                            }
                            else
                            {
                                // Se è un popup
                                widgetOnClick = Method_Popup;
                            }
                        }
                    }
                    // The READONLY test above passes the column text to Convert.ToBoolean, so the
                    // column must hold True or False. An empty text from a null column throws
                    // FormatException, which ends the whole creation through the catch block
                    // below.
                    CurrWidget.OnClick = widgetOnClick;

                    // Salva il widget
                    CurrWidget.SaveChanges(Globals.CurrentUserLogged.Username);
                }
                // This reader must be closed before the next ExecuteReader on the same connection,
                // because only one open reader per connection is allowed unless MARS is enabled.
                SQLreader.Close();

                // Recupera thermostat ed produttori di stati	
                List<BIGDeviceDB> listDevices = new List<BIGDeviceDB>();
                // Each device produces at most one widget family. The continue statements stop
                // later type checks from matching the same device again.
                BigQuery.GetDevicesByIDEnvironment(IDEnvironment, out listDevices);
                // Devices are handled in the order GetDevicesByIDEnvironment returns them. That
                // order decides where their widgets are placed, after the displayed-address
                // widgets.
                for (int i = 0; i < listDevices.Count; i++)
                {
                    // Thermostat BY ME
                    if (listDevices[i].IDMelvetoDevice == IDMelvetoThermostatDevice || listDevices[i].IDMelvetoDevice == IDMelvetoByMeThermostat)
                    {
                        // Standard and ByMe thermostats get a single widget with no A/B suffix.
                        // Its position is reserved using the big width whatever size is chosen
                        // afterwards.
                        WidgetSize = new Size(Globals.ThermostatStateBox_Width_Big, Globals.ThermostatStateBox_Height_Big);
                        BigQuery.WCSGetWidgetPoint(IDCustomInterface, WidgetContainerWidth, Globals.ThermostatStateBox_Width_Big, BIG.Static.Enum.MelvetoWCS_WidgetKind.Thermostat, true, out Left, out Top);
                        WidgetLocation = new Point(Left, Top);

                        // Crea il widget del termostato
                        global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox CurrThermostat = new global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox(BigLogger, BigQuery);
                        CurrThermostat.IDCustomInterface = IDCustomInterface;
                        CurrThermostat.Visible = true;
                        CurrThermostat.Left = WidgetLocation.X;
                        CurrThermostat.Top = WidgetLocation.Y;
                        CurrThermostat.IDDevice = listDevices[i].ID;
                        // GetCustomDescription receives a description index and a suffix. Single
                        // thermostats use index 1 with an empty suffix and an empty AB_Thermostat,
                        // while double and touch thermostats use index 1 with " A" for side A and
                        // index 2 with " B" for side B.
                        CurrThermostat.HeaderText = listDevices[i].GetCustomDescription(1, "");
                        CurrThermostat.HeaderVisible = true;
                        CurrThermostat.AB_Thermostat = "";
                        // Simplified mode defaults to true when the setting is missing. In that
                        // case the widget uses the big size, otherwise the compact size.
                        CurrThermostat.Semplified = DB.GetDatabaseParameterAsBool(BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "UseWidgetSemplified", "VALUE", true);
                        if (CurrThermostat.Semplified)
                        {
                            CurrThermostat.Height = Globals.ThermostatStateBox_Height_Big;
                            CurrThermostat.Width = Globals.ThermostatStateBox_Width_Big;
                        }
                        else
                        {
                            CurrThermostat.Height = Globals.ThermostatStateBox_Height;
                            CurrThermostat.Width = Globals.ThermostatStateBox_Width;
                        }
                        if (listDevices[i].IDMelvetoDevice != IDMelvetoByMeThermostat)
                        {
                            // Non-ByMe thermostats take their on/off commands from the settings,
                            // with defaults 1 and 4. ByMe thermostats use the device's own
                            // Command1 and Command2, and these must be numeric or the whole
                            // creation stops.
                            CurrThermostat.OnCommand = DB.GetDatabaseParameterAsInt(BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "WidgetSemplifiedOnCommand", "VALUE", 1);
                            CurrThermostat.OffCommand = DB.GetDatabaseParameterAsInt(BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "WidgetSemplifiedOffCommand", "VALUE", 4);
                        }
                        else
                        {
                            // Convert.ToInt32 turns a null Command1 or Command2 into 0.
                            CurrThermostat.OnCommand = Convert.ToInt32(listDevices[i].Command1);
                            CurrThermostat.OffCommand = Convert.ToInt32(listDevices[i].Command2);
                        }
                        // Salva il widget
                        CurrThermostat.SaveChanges(Globals.CurrentUserLogged.Username);

                        // This continue skips the remaining type tests. Without it, this device
                        // would still be compared against every later branch.
                        continue;
                    }
                    //Thermostat
                    if (listDevices[i].IDMelvetoDevice == IDMelvetoDoubleThermostatDevice || listDevices[i].IDMelvetoDevice == IDMelvetoThermostatTouchDevice
                        || listDevices[i].IDMelvetoDevice == IDMelvetoThermostatTouchDevice21814 || listDevices[i].IDMelvetoDevice == IDMelvetoThermostatDevice02972)
                    {
                        // Double and touch thermostats always get an A widget. A second B widget
                        // follows only when side B is active.
                        BigQuery.WCSGetWidgetPoint(IDCustomInterface, WidgetContainerWidth, Globals.ThermostatStateBox_Width_Big, BIG.Static.Enum.MelvetoWCS_WidgetKind.Thermostat, true, out Left, out Top);
                        // WidgetSize is not set in this branch and is not read here either, since
                        // Height and Width come from the Semplified choice below.
                        WidgetLocation = new Point(Left, Top);

                        // Crea il widget del termostato
                        global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox CurrThermostat = new global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox(BigLogger, BigQuery);
                        CurrThermostat.IDCustomInterface = IDCustomInterface;
                        CurrThermostat.Visible = true;
                        CurrThermostat.Left = WidgetLocation.X;
                        CurrThermostat.Top = WidgetLocation.Y;
                        CurrThermostat.IDDevice = listDevices[i].ID;
                        CurrThermostat.HeaderText = listDevices[i].GetCustomDescription(1, " A");
                        CurrThermostat.HeaderVisible = true;
                        CurrThermostat.AB_Thermostat = "A";
                        // The Semplified flag and the on and off commands are read from the
                        // database again for every thermostat widget. For example, a room with two
                        // double thermostats reads them between six and twelve times, depending on
                        // how many have side B active.
                        CurrThermostat.Semplified = DB.GetDatabaseParameterAsBool(BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "UseWidgetSemplified", "VALUE", true);
                        if (CurrThermostat.Semplified)
                        {
                            CurrThermostat.Height = Globals.ThermostatStateBox_Height_Big;
                            CurrThermostat.Width = Globals.ThermostatStateBox_Width_Big;
                        }
                        else
                        {
                            CurrThermostat.Height = Globals.ThermostatStateBox_Height;
                            CurrThermostat.Width = Globals.ThermostatStateBox_Width;
                        }
                        CurrThermostat.OnCommand = DB.GetDatabaseParameterAsInt(BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "WidgetSemplifiedOnCommand", "VALUE", 1);
                        CurrThermostat.OffCommand = DB.GetDatabaseParameterAsInt(BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "WidgetSemplifiedOffCommand", "VALUE", 4);
                        // Salva il widget
                        CurrThermostat.SaveChanges(Globals.CurrentUserLogged.Username);

                        // Controlla se B è attiva e crea un ulteriore thermostat
                        if (BigQuery.IsThermostatB_Active(listDevices[i].ID))
                        {
                            // Side B is placed right after side A, because its position is
                            // requested only after side A has been saved.
                            BigQuery.WCSGetWidgetPoint(IDCustomInterface, WidgetContainerWidth, Globals.ThermostatStateBox_Width_Big, BIG.Static.Enum.MelvetoWCS_WidgetKind.Thermostat, true, out Left, out Top);
                            WidgetLocation = new Point(Left, Top);

                            global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox CurrThermostatB = new global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox(BigLogger, BigQuery);
                            CurrThermostatB.IDCustomInterface = IDCustomInterface;
                            CurrThermostatB.Visible = true;
                            CurrThermostatB.Left = WidgetLocation.X;
                            CurrThermostatB.Top = WidgetLocation.Y;
                            CurrThermostatB.IDDevice = listDevices[i].ID;
                            CurrThermostatB.HeaderVisible = true;
                            CurrThermostatB.HeaderText = listDevices[i].GetCustomDescription(2, " B");
                            CurrThermostatB.AB_Thermostat = "B";
                            CurrThermostatB.Semplified = DB.GetDatabaseParameterAsBool(BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "UseWidgetSemplified", "VALUE", true);
                            if (CurrThermostatB.Semplified)
                            {
                                CurrThermostatB.Height = Globals.ThermostatStateBox_Height_Big;
                                CurrThermostatB.Width = Globals.ThermostatStateBox_Width_Big;
                            }
                            else
                            {
                                CurrThermostatB.Height = Globals.ThermostatStateBox_Height;
                                CurrThermostatB.Width = Globals.ThermostatStateBox_Width;
                            }
                            CurrThermostatB.OnCommand = DB.GetDatabaseParameterAsInt(BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "WidgetSemplifiedOnCommand", "VALUE", 1);
                            CurrThermostatB.OffCommand = DB.GetDatabaseParameterAsInt(BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "WidgetSemplifiedOffCommand", "VALUE", 4);
                            // Salva il widget
                            CurrThermostatB.SaveChanges(Globals.CurrentUserLogged.Username);
                        }

                        continue;
                    }
                    // Produttori di stati
                    if (listDevices[i].IDMelvetoDevice == IDMelvetoByMeDimmer)
                    {
                        BIGAddressDB relativeDimmingAddress = null;
                        BIGAddressDB setBrightnessValueAddress = null;
                        // A non-short-circuit "|" is used so that both address lookups always run.
                        // A widget is created when either address exists, and only channel A is
                        // used.
                        if (BigQuery.GetDimmerChannelRelativeDimmingAddress(listDevices[i].ID, BIG.Static.Enum.MelvetoWCS_DALIGatewayChannel.A, out relativeDimmingAddress) | BigQuery.GetDimmerChannelSetBrightnessValueAddress(listDevices[i].ID, BIG.Static.Enum.MelvetoWCS_DALIGatewayChannel.A, out setBrightnessValueAddress))
                        {

                            WidgetSize = new Size(Globals.StateBox_Width, Globals.StateBox_Height);
                            // Besides the size, the widget kind passed to WCSGetWidgetPoint
                            // varies: DisplayWidget, Thermostat, DALIGateway or
                            // BlindShutterActuator. Every widget that is not a thermostat reserves
                            // StateBox_Width.
                            BigQuery.WCSGetWidgetPoint(IDCustomInterface, WidgetContainerWidth, Globals.StateBox_Width, BIG.Static.Enum.MelvetoWCS_WidgetKind.DALIGateway, true, out Left, out Top);
                            WidgetLocation = new Point(Left, Top);

                            // Widget 
                            global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox CurrWidget = new global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox(BigLogger, BigQuery);
                            CurrWidget.IDCustomInterface = IDCustomInterface;
                            CurrWidget.Visible = true;
                            CurrWidget.Left = WidgetLocation.X;
                            CurrWidget.Top = WidgetLocation.Y;
                            CurrWidget.Height = WidgetSize.Height;
                            CurrWidget.Width = WidgetSize.Width;
                            // ByMe and two-fold dimmers are saved with Kind Dimmer, while DALI
                            // gateway channels use Kind DALI. All of them are
                            // WCSDALIGatewayStateBox objects.
                            CurrWidget.Kind = BIG.Static.Enum.WCSStateBoxKind.Dimmer;
                            CurrWidget.IDDevice = listDevices[i].ID;
                            CurrWidget.HeaderText = listDevices[i].GetCustomDescription(1, "");
                            CurrWidget.HeaderVisible = true;
                            // Channel 0 is the channel A used for the two address lookups above.
                            CurrWidget.Channel = 0;
                            // Salva il widget
                            CurrWidget.SaveChanges(Globals.CurrentUserLogged.Username);

                            // A ByMe dimmer that has neither address skips this continue and falls
                            // through to the remaining checks, none of which match it.
                            continue;
                        }
                    }
                    else if (listDevices[i].IDMelvetoDevice == IDMelvetoDimmer2Fold)
                    {
                        // One widget is created for each active channel that has at least one
                        // dimming address. Only channels 0 and 1 get a labelled header, and any
                        // other channel keeps the default header.
                        BitArray DimmerActiveChannel = BigQuery.GetDimmerActiveChannel(listDevices[i].ID);

                        // Example: an active-channel BitArray of [true, false] gives one widget
                        // for channel 0, with a header made from ml_string(1392, " Uscita") plus "
                        // A". Channel 1 is skipped without any address lookup.
                        for (int ChannelIndex = 0; ChannelIndex < DimmerActiveChannel.Count; ChannelIndex++)
                        {
                            if (DimmerActiveChannel[ChannelIndex])
                            {
                                BIGAddressDB relativeDimmingAddress = null;
                                BIGAddressDB setBrightnessValueAddress = null;
                                if (BigQuery.GetDimmerChannelRelativeDimmingAddress(listDevices[i].ID, (BIG.Static.Enum.MelvetoWCS_DALIGatewayChannel)ChannelIndex, out relativeDimmingAddress) | BigQuery.GetDimmerChannelSetBrightnessValueAddress(listDevices[i].ID, (BIG.Static.Enum.MelvetoWCS_DALIGatewayChannel)ChannelIndex, out setBrightnessValueAddress))
                                {
                                    WidgetSize = new Size(Globals.StateBox_Width, Globals.StateBox_Height);
                                    BigQuery.WCSGetWidgetPoint(IDCustomInterface, WidgetContainerWidth, Globals.StateBox_Width, BIG.Static.Enum.MelvetoWCS_WidgetKind.DALIGateway, true, out Left, out Top);
                                    WidgetLocation = new Point(Left, Top);

                                    // Widget Led
                                    global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox CurrWidget = new global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox(BigLogger, BigQuery);
                                    CurrWidget.IDCustomInterface = IDCustomInterface;
                                    CurrWidget.Visible = true;
                                    CurrWidget.Left = WidgetLocation.X;
                                    CurrWidget.Top = WidgetLocation.Y;
                                    CurrWidget.Height = WidgetSize.Height;
                                    CurrWidget.Width = WidgetSize.Width;
                                    CurrWidget.Kind = BIG.Static.Enum.WCSStateBoxKind.Dimmer;
                                    CurrWidget.IDDevice = listDevices[i].ID;
                                    // This ByMe check can never be true inside the Dimmer2Fold
                                    // branch.
                                    if (listDevices[i].IDMelvetoDevice == IDMelvetoByMeDimmer) CurrWidget.HeaderText = listDevices[i].GetCustomDescription(1, "");
                                    else
                                        switch (ChannelIndex)
                                        {
                                            case 0: CurrWidget.HeaderText = listDevices[i].GetCustomDescription(1, MultiLang.ml.ml_string(1392, " Uscita") + " A"); break;
                                            case 1: CurrWidget.HeaderText = listDevices[i].GetCustomDescription(2, MultiLang.ml.ml_string(1392, " Uscita") + " B"); break;
                                        }
                                    CurrWidget.HeaderVisible = true;
                                    // Channel stores the raw loop index. The same index is cast to
                                    // the channel enum for the address lookups.
                                    CurrWidget.Channel = ChannelIndex;
                                    // Salva il widget
                                    CurrWidget.SaveChanges(Globals.CurrentUserLogged.Username);
                                }
                            }
                        }
                        continue;
                    }
                    else if (listDevices[i].IDMelvetoDevice == IDMelvetoDALIGatewayDevice)
                    {
                        // DALI channels 0–8 get header suffixes A–H and AH. The description index
                        // is the channel plus one, for example channel 2 uses description 3 and "
                        // C".
                        BitArray DALIGatewayActiveChannel = BigQuery.GetDALIGatewayActiveChannel(listDevices[i].ID);

                        // Only channels that are marked active and have at least one dimming
                        // address get a widget. Inactive channels run no queries, and a channel
                        // index above 8 matches no case in the switch below and keeps the default
                        // header.
                        for (int ChannelIndex = 0; ChannelIndex < DALIGatewayActiveChannel.Count; ChannelIndex++)
                        {
                            if (DALIGatewayActiveChannel[ChannelIndex])
                            {
                                BIGAddressDB relativeDimmingAddress = null;
                                BIGAddressDB setBrightnessValueAddress = null;
                                if (BigQuery.GetDALIGatewayChannelRelativeDimmingAddress(listDevices[i].ID, (BIG.Static.Enum.MelvetoWCS_DALIGatewayChannel)ChannelIndex, out relativeDimmingAddress)
                                    | BigQuery.GetDALIGatewayChannelSetBrightnessValueAddress(listDevices[i].ID, (BIG.Static.Enum.MelvetoWCS_DALIGatewayChannel)ChannelIndex, out setBrightnessValueAddress))
                                {

                                    WidgetSize = new Size(Globals.StateBox_Width, Globals.StateBox_Height);
                                    BigQuery.WCSGetWidgetPoint(IDCustomInterface, WidgetContainerWidth, Globals.StateBox_Width, BIG.Static.Enum.MelvetoWCS_WidgetKind.DALIGateway, true, out Left, out Top);
                                    WidgetLocation = new Point(Left, Top);

                                    // Widget Led
                                    global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox CurrWidget = new global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox(BigLogger, BigQuery);
                                    CurrWidget.IDCustomInterface = IDCustomInterface;
                                    CurrWidget.Visible = true;
                                    CurrWidget.Left = WidgetLocation.X;
                                    CurrWidget.Top = WidgetLocation.Y;
                                    CurrWidget.Height = WidgetSize.Height;
                                    CurrWidget.Width = WidgetSize.Width;
                                    CurrWidget.Kind = BIG.Static.Enum.WCSStateBoxKind.DALI;
                                    CurrWidget.IDDevice = listDevices[i].ID;
                                    switch (ChannelIndex)
                                    {
                                        case 0: CurrWidget.HeaderText = listDevices[i].GetCustomDescription(1, MultiLang.ml.ml_string(1390, " Canale") + " A"); break;
                                        case 1: CurrWidget.HeaderText = listDevices[i].GetCustomDescription(2, MultiLang.ml.ml_string(1390, " Canale") + " B"); break;
                                        case 2: CurrWidget.HeaderText = listDevices[i].GetCustomDescription(3, MultiLang.ml.ml_string(1390, " Canale") + " C"); break;
                                        case 3: CurrWidget.HeaderText = listDevices[i].GetCustomDescription(4, MultiLang.ml.ml_string(1390, " Canale") + " D"); break;
                                        case 4: CurrWidget.HeaderText = listDevices[i].GetCustomDescription(5, MultiLang.ml.ml_string(1390, " Canale") + " E"); break;
                                        case 5: CurrWidget.HeaderText = listDevices[i].GetCustomDescription(6, MultiLang.ml.ml_string(1390, " Canale") + " F"); break;
                                        case 6: CurrWidget.HeaderText = listDevices[i].GetCustomDescription(7, MultiLang.ml.ml_string(1390, " Canale") + " G"); break;
                                        case 7: CurrWidget.HeaderText = listDevices[i].GetCustomDescription(8, MultiLang.ml.ml_string(1390, " Canale") + " H"); break;
                                        case 8: CurrWidget.HeaderText = listDevices[i].GetCustomDescription(9, MultiLang.ml.ml_string(1390, " Canale") + " AH"); break;
                                    }
                                    CurrWidget.HeaderVisible = true;
                                    CurrWidget.Channel = ChannelIndex;
                                    // Salva il widget
                                    CurrWidget.SaveChanges(Globals.CurrentUserLogged.Username);
                                }
                            }
                        }
                        continue;
                    }
                    else if (listDevices[i].IDMelvetoDevice == IDMelvetoByMeBlindShutterActuator)
                    {
                        // Ricerca gli indirizzi delle uscite attive
                        WidgetSize = new Size(Globals.StateBox_Width, Globals.StateBox_Height);
                        // A ByMe blind-shutter actuator always gets one widget for output A,
                        // without reading active outputs or checking for addresses.
                        BigQuery.WCSGetWidgetPoint(IDCustomInterface, WidgetContainerWidth, Globals.StateBox_Width, BIG.Static.Enum.MelvetoWCS_WidgetKind.BlindShutterActuator, true, out Left, out Top);
                        WidgetLocation = new Point(Left, Top);

                        // Widget Led
                        global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox CurrWidget = new global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox(BigLogger, BigQuery);
                        CurrWidget.IDCustomInterface = IDCustomInterface;
                        CurrWidget.Visible = true;
                        CurrWidget.Left = WidgetLocation.X;
                        CurrWidget.Top = WidgetLocation.Y;
                        CurrWidget.Height = WidgetSize.Height;
                        CurrWidget.Width = WidgetSize.Width;
                        CurrWidget.IDDevice = listDevices[i].ID;
                        CurrWidget.HeaderText = listDevices[i].GetCustomDescription(1, "");
                        CurrWidget.HeaderVisible = true;
                        CurrWidget.Output = (int)BIG.Static.Enum.MelvetoWCS_BlindShutterActuatorOutput.A;
                        // Salva il widget
                        CurrWidget.SaveChanges(Globals.CurrentUserLogged.Username);
                    }
                    else if (listDevices[i].IDMelvetoDevice == IDMelvetoBlindShutterActuatorDevice || listDevices[i].IDMelvetoDevice == IDMelvetoBlindShutterActuator2Device)
                    {
                        // Ricerca gli indirizzi delle uscite attive
                        BitArray ActiveOutput = BigQuery.GetBlindShutterActuatorActiveOutput(listDevices[i].ID);
                        // Standard shutter actuators get one widget per active output, labelled
                        // A–H. The output index is cast directly to the output enum.
                        for (int OutputIndex = 0; OutputIndex < ActiveOutput.Count; OutputIndex++)
                        {
                            // Example: active outputs [false, true, true] give widgets for outputs
                            // B and C with description indexes 2 and 3. An index above 7 matches
                            // no case and keeps the default header.
                            if (ActiveOutput[OutputIndex])
                            {
                                WidgetSize = new Size(Globals.StateBox_Width, Globals.StateBox_Height);
                                BigQuery.WCSGetWidgetPoint(IDCustomInterface, WidgetContainerWidth, Globals.StateBox_Width, BIG.Static.Enum.MelvetoWCS_WidgetKind.BlindShutterActuator, true, out Left, out Top);
                                WidgetLocation = new Point(Left, Top);

                                // Widget Led
                                global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox CurrWidget = new global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox(BigLogger, BigQuery);
                                CurrWidget.IDCustomInterface = IDCustomInterface;
                                CurrWidget.Visible = true;
                                CurrWidget.Left = WidgetLocation.X;
                                CurrWidget.Top = WidgetLocation.Y;
                                CurrWidget.Height = WidgetSize.Height;
                                CurrWidget.Width = WidgetSize.Width;
                                CurrWidget.IDDevice = listDevices[i].ID;
                                switch (OutputIndex)
                                {
                                    case 0: CurrWidget.HeaderText = listDevices[i].GetCustomDescription(1, MultiLang.ml.ml_string(1392, " Uscita") + " A"); break;
                                    case 1: CurrWidget.HeaderText = listDevices[i].GetCustomDescription(2, MultiLang.ml.ml_string(1392, " Uscita") + " B"); break;
                                    case 2: CurrWidget.HeaderText = listDevices[i].GetCustomDescription(3, MultiLang.ml.ml_string(1392, " Uscita") + " C"); break;
                                    case 3: CurrWidget.HeaderText = listDevices[i].GetCustomDescription(4, MultiLang.ml.ml_string(1392, " Uscita") + " D"); break;
                                    case 4: CurrWidget.HeaderText = listDevices[i].GetCustomDescription(5, MultiLang.ml.ml_string(1392, " Uscita") + " E"); break;
                                    case 5: CurrWidget.HeaderText = listDevices[i].GetCustomDescription(6, MultiLang.ml.ml_string(1392, " Uscita") + " F"); break;
                                    case 6: CurrWidget.HeaderText = listDevices[i].GetCustomDescription(7, MultiLang.ml.ml_string(1392, " Uscita") + " G"); break;
                                    case 7: CurrWidget.HeaderText = listDevices[i].GetCustomDescription(8, MultiLang.ml.ml_string(1392, " Uscita") + " H"); break;
                                }
                                CurrWidget.HeaderVisible = true;
                                CurrWidget.Output = (int)(BIG.Static.Enum.MelvetoWCS_BlindShutterActuatorOutput)OutputIndex;
                                // Salva il widget
                                CurrWidget.SaveChanges(Globals.CurrentUserLogged.Username);
                            }
                        }
                    }
                    else if (
                        listDevices[i].IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDevice ||
                        listDevices[i].IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDeviceV2 ||
                        listDevices[i].IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDeviceV3 ||
                        listDevices[i].IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDevice ||
                        listDevices[i].IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDeviceV2 ||
                        listDevices[i].IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDeviceV3)
                    {
                        // Ricerca gli indirizzi delle uscite attive
                        BitArray ActiveOutput = BigQuery.GetBlindShutterActuatorActiveOutput(listDevices[i].ID);
                        // Button-keypad actuators get one widget per active output, and all of
                        // them share the device's first description as header.
                        for (int OutputIndex = 0; OutputIndex < ActiveOutput.Count; OutputIndex++)
                        {
                            if (ActiveOutput[OutputIndex])
                            {
                                WidgetSize = new Size(Globals.StateBox_Width, Globals.StateBox_Height);
                                BigQuery.WCSGetWidgetPoint(IDCustomInterface, WidgetContainerWidth, Globals.StateBox_Width, BIG.Static.Enum.MelvetoWCS_WidgetKind.BlindShutterActuator, true, out Left, out Top);
                                WidgetLocation = new Point(Left, Top);

                                // Widget Led
                                global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox CurrWidget = new global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox(BigLogger, BigQuery);
                                CurrWidget.IDCustomInterface = IDCustomInterface;
                                CurrWidget.Visible = true;
                                CurrWidget.Left = WidgetLocation.X;
                                CurrWidget.Top = WidgetLocation.Y;
                                CurrWidget.Height = WidgetSize.Height;
                                CurrWidget.Width = WidgetSize.Width;
                                CurrWidget.IDDevice = listDevices[i].ID;
                                CurrWidget.HeaderText = listDevices[i].GetCustomDescription(1, "");
                                CurrWidget.HeaderVisible = true;
                                CurrWidget.Output = (int)(BIG.Static.Enum.MelvetoWCS_BlindShutterActuatorOutput)OutputIndex;
                                // Salva il widget
                                CurrWidget.SaveChanges(Globals.CurrentUserLogged.Username);
                            }
                        }
                    }
                }

                // Recupera invece gli indirizzi dell'environment NON associati ad un widget display

                SQLqueryLogin.CommandText = @"SELECT DISTINCT ADDRESSES.ADDRESS, ADDRESSES.INSTANCEGUID, ADDRESSES.NAME, ADDRESSES.READONLY, DEVICE_KINDS.ID_IMAGEON, DEVICE_KINDS.ID_IMAGEOFF, DEVICE_KINDS.DEFAULTCLICKACTION FROM ADDRESSES INNER JOIN ENVIRONMENT_ADDRESSES ON ADDRESSES.ID = ENVIRONMENT_ADDRESSES.ID_ADDRESS INNER JOIN DEVICE_KINDS ON ADDRESSES.ID_DEVICE_KIND = DEVICE_KINDS.ID WHERE ADDRESSES.DISPLAYED = 'False' AND ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT =" + IDEnvironment.ToString();
                // The third pass adds the non-displayed addresses as hidden widgets, and false
                // instead of true is passed to WCSGetWidgetPoint. Their positions are still
                // requested one by one, after all device widgets.
                SQLreader = SQLqueryLogin.ExecuteReader();
                while (SQLreader.Read())
                {
                    WidgetSize = new Size(Globals.StateBox_Width, Globals.StateBox_Height);
                    BigQuery.WCSGetWidgetPoint(IDCustomInterface, WidgetContainerWidth, WidgetSize.Width, BIG.Static.Enum.MelvetoWCS_WidgetKind.DisplayWidget, false, out Left, out Top);
                    WidgetLocation = new Point(Left, Top);

                    global::BIG.Database.WCS.DBClasses.WCSStateBox CurrWidget = new global::BIG.Database.WCS.DBClasses.WCSStateBox(BigLogger, BigQuery);
                    CurrWidget.IDCustomInterface = IDCustomInterface;
                    CurrWidget.Visible = false;
                    CurrWidget.Left = WidgetLocation.X;
                    CurrWidget.Top = WidgetLocation.Y;
                    CurrWidget.Height = WidgetSize.Height;
                    CurrWidget.Width = WidgetSize.Width;
                    if (!System.DBNull.Value.Equals(SQLreader["ADDRESS"]))
                    {
                        CurrWidget.AddressCommand = SQLreader["ADDRESS"].ToString();
                        CurrWidget.AddressState = SQLreader["ADDRESS"].ToString();
                    }
                    if (!System.DBNull.Value.Equals(SQLreader["INSTANCEGUID"]))
                    {
                        CurrWidget.InstanceGuid = SQLreader["INSTANCEGUID"].ToString();
                    }
                    if (!System.DBNull.Value.Equals(SQLreader["NAME"]))
                    {
                        CurrWidget.HeaderText = SQLreader["NAME"].ToString();
                        CurrWidget.AddressCommandName = CurrWidget.HeaderText;
                        CurrWidget.AddressStateName = CurrWidget.HeaderText;
                    }
                    CurrWidget.HeaderVisible = true;
                    CurrWidget.StateVisible = true;
                    if (!System.DBNull.Value.Equals(SQLreader["ID_IMAGEON"]))
                    {
                        CurrWidget.IDImageOn = Convert.ToInt32(SQLreader["ID_IMAGEON"]);
                    }
                    if (!System.DBNull.Value.Equals(SQLreader["ID_IMAGEOFF"]))
                    {
                        CurrWidget.IDImageOff = Convert.ToInt32(SQLreader["ID_IMAGEOFF"]);
                    }
                    // READONLY is parsed the same way as in the first pass, so a null column ends
                    // the creation here as well.
                    if (!Convert.ToBoolean(SQLreader["READONLY"].ToString()))
                    {
                        // Example: "Method=Toggle" gives "Toggle". With more than one '=', as in
                        // "a=b=c", only the part between the first and second '=' ("b") is kept,
                        // and text without '=' is used unchanged, with no method lookup on the
                        // address.
                        string onCLickValue = SQLreader["DEFAULTCLICKACTION"].ToString();
                        // For hidden widgets the click action is the text after the first '='.
                        // This differs from the method-name lookup used for visible widgets.
                        if (onCLickValue.Contains("="))
                            onCLickValue = onCLickValue.Split('=')[1];
                        CurrWidget.OnClick = onCLickValue;
                    }
                    else
                    {
                        CurrWidget.OnClick = Method_NoActions;
                    }
                    // Salva il widget
                    CurrWidget.SaveChanges(Globals.CurrentUserLogged.Username);
                }
                SQLreader.Close();

                // Database closing
                SQLconnection.Close();
                return;
            }
            catch (System.Exception Ex)
            {
                // Failures are only logged. Widgets saved before the error stay on the page, so a
                // partial set is possible.
                BigLogger.Log(BIG.Shared.Classes.ProductionLogSeverity.Critical, "Globals.CreateCustomInterfaceWidgets, exception: " + Ex.Message);
                return;
            }
            finally
            {
                // This closes a reader that an exception left open, before the connection is
                // closed.
                if (SQLreader != null)
                    if (!SQLreader.IsClosed)
                        SQLreader.Close();
                if (SQLconnection != null)
                    if (SQLconnection.State != ConnectionState.Closed)
                        SQLconnection.Close();
            }

        }

        /// <summary>
        /// Reccupera l'indirizzo di stop di uno stato di un attuatore
        /// </summary>
        /// <param name="ID_Device"></param>
        /// <param name="Output"></param>
        /// <param name="Address"></param>
        /// <returns></returns>
        public static bool GetBlindShutterActuatorChannelStopAddress(int ID_Device, BIG.Static.Enum.MelvetoWCS_BlindShutterActuatorOutput Output, out BIGAddressDB Address)
        {
            // This initial value is overwritten for outputs A–H and is used only for an output
            // outside that range.
            string addressProperty = "BlindShutterPID_OutputA_SlatAdjust_Stop";
            switch (Output)
            {
                case BIG.Static.Enum.MelvetoWCS_BlindShutterActuatorOutput.A: addressProperty = Melveto.WCS.Package.Globals.BlindShutterPID_OutputA_Stop; break;
                case BIG.Static.Enum.MelvetoWCS_BlindShutterActuatorOutput.B: addressProperty = Melveto.WCS.Package.Globals.BlindShutterPID_OutputB_Stop; break;
                case BIG.Static.Enum.MelvetoWCS_BlindShutterActuatorOutput.C: addressProperty = Melveto.WCS.Package.Globals.BlindShutterPID_OutputC_Stop; break;
                case BIG.Static.Enum.MelvetoWCS_BlindShutterActuatorOutput.D: addressProperty = Melveto.WCS.Package.Globals.BlindShutterPID_OutputD_Stop; break;
                case BIG.Static.Enum.MelvetoWCS_BlindShutterActuatorOutput.E: addressProperty = Melveto.WCS.Package.Globals.BlindShutterPID_OutputE_Stop; break;
                case BIG.Static.Enum.MelvetoWCS_BlindShutterActuatorOutput.F: addressProperty = Melveto.WCS.Package.Globals.BlindShutterPID_OutputF_Stop; break;
                case BIG.Static.Enum.MelvetoWCS_BlindShutterActuatorOutput.G: addressProperty = Melveto.WCS.Package.Globals.BlindShutterPID_OutputG_Stop; break;
                case BIG.Static.Enum.MelvetoWCS_BlindShutterActuatorOutput.H: addressProperty = Melveto.WCS.Package.Globals.BlindShutterPID_OutputH_Stop; break;
            }
            // The result and the out Address come directly from GetAddressByPropertyAndDeviceID.
            // Example: output C looks up the property "BlindShutterPID_OutputC_Stop" on the given
            // device.
            return BigQuery.GetAddressByPropertyAndDeviceID(addressProperty, ID_Device, out Address);
        }

        /// <summary>
        /// Returns access-code and guest-data entries for the stand-alone holders in the room. It
        /// returns null both when there are none and on error, never an empty list.
        /// </summary>
        public static List<DeviceAccessAddresses> GetDeviceAccessAddressesByIDEnvironment(int IDEnvironment)
        {
            // Local variables 
            List<DeviceAccessAddresses> DeviceAccessAddressesList = null;

            SqlConnection SQLconnection = new SqlConnection();
            SqlDataReader SQLreader = null;

            try
            {
                // Connection creation
                SQLconnection.ConnectionString = BigQuery.ConnectionString;
                // Database opening
                SQLconnection.Open();

                // Recupera tabelle disponibili
                SqlCommand SQLqueryLogin = new SqlCommand();
                SQLqueryLogin.Connection = SQLconnection;
                SQLqueryLogin.CommandType = CommandType.Text;
                // The environment filter sits in the join condition and the device-type filter in
                // WHERE. With an inner join this returns the same rows as putting both in WHERE.
                // IDMelvetoHolderStandAloneDevice must be loaded first, or the filter compares
                // against 0.
                SQLqueryLogin.CommandText = "SELECT ACCESS_CODE,GUEST_DATA FROM DEVICES INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE=DEVICES.ID AND ENVIRONMENT_DEVICES.ID_ENVIRONMENT=" + IDEnvironment.ToString() + " WHERE ID_MELVETO_DEVICE=" + Melveto.WCS.Package.Globals.IDMelvetoHolderStandAloneDevice.ToString();
                SQLreader = SQLqueryLogin.ExecuteReader();

                if (SQLreader.HasRows)
                {
                    // Local datas initializzation
                    DeviceAccessAddressesList = new List<DeviceAccessAddresses>();

                    // Inizializza gli indirizzi degli access devices disponibili
                    while (SQLreader.Read())
                    {
                        // Each entry is built from the reader's current row, which is passed by
                        // ref to the DeviceAccessAddresses constructor.
                        DeviceAccessAddressesList.Add(new DeviceAccessAddresses(ref SQLreader));
                    }
                }

                // Reader closing
                SQLreader.Close();

                // Database closing
                SQLconnection.Close();
            }
            catch (System.Exception Ex)
            {
                BigLogger.Log(BIG.Shared.Classes.ProductionLogSeverity.Critical, "Globals.GetDeviceAccessAddressesByIDEnvironment, exception: " + Ex.Message);
                // Setting null here also discards a partly filled list, so callers never receive a
                // partial result.
                DeviceAccessAddressesList = null;
            }
            finally
            {
                if (SQLreader != null)
                    if (!SQLreader.IsClosed)
                        SQLreader.Close();
                if (SQLconnection != null)
                    if (SQLconnection.State != ConnectionState.Closed)
                        SQLconnection.Close();
            }

            // Return
            return DeviceAccessAddressesList;
        }

        /// <summary>
        /// Aggiunge una addresslist data changed per un listener
        /// </summary>
        /// <param name="PropertyAddressesList"></param>
        /// <param name="Listener"></param>
        public static void AddPropertiesToDataChangeEventDispatcher(List<BIGCustomInterfaceAddress> PropertyAddressesList, object Listener)
        {
            // A null list makes the foreach throw before anything is added. The exception is
            // logged when BigLogger is set and dropped when it is null. Entries added before a
            // failing key stay registered, so a listener can end up with only part of its
            // addresses.
            try
            {
                // Aggiunge gli indirizzi al dispatcher
                foreach (BIGCustomInterfaceAddress AddressItem in PropertyAddressesList)
                {
                    // Listeners are keyed by "<instanceGuid>_<address>". A key that is already
                    // registered raises an exception, which stops the rest of the list from being
                    // added.
                    DataChangeEventsDispatcher.Add(AddressItem.InstanceGUID + "_" + AddressItem.Address, Listener);
                }
            }
            catch (System.Exception ex)
            {
                BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Restituisce il valore di temperatura opportunatamente formattato
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        public static string GetCelsiusTemperatureFormatted(string Value)
        {
            // Both '.' and ',' are first replaced by the current culture's decimal separator, so
            // "21.5" and "21,5" parse the same way. A value that has both a thousands and a
            // decimal separator ends up with two separators and throws. The "##.0" format always
            // keeps one decimal and drops a leading zero, for example 0.45 becomes ".5" and 21.45
            // becomes "21.5".
            return System.Convert.ToDouble(Value.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator).Replace(",", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)).ToString("##.0");
        }

        /// <summary>
        /// Restituisce il valore di temperatura opportunatamente formattato
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        public static string GetFarenheitTemperatureFormatted(string Value)
        {
            // The input is normalised the same way as the Celsius variant and then converted to
            // Fahrenheit before formatting. For example "20,0" gives 68 from the conversion, which
            // is shown as "68.0".
            return BIG.Static.BIG.GetFahrenheitTemperature(System.Convert.ToDouble(Value.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator).Replace(",", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
        }

        /// <summary>
        /// Restiuisce la temperatura misurata in Celsius formattata
        /// </summary>
        /// <param name="Value">Temperatura Celsius</param>
        /// <returns></returns>
        public static string GetTemperatureFormatted(double Value)
        {
            // The double is turned into a string in the current culture and parsed back after the
            // separators are normalised. This means a value only goes through the "##.0" rounding,
            // for example 19.96 becomes "20.0".
            return System.Convert.ToDouble(Value.ToString().Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator).Replace(",", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)).ToString("##.0");
        }

        /// <summary>
        /// Sends Value to one bus address through BIGSrv3.Write at low priority, with the write
        /// case wcWrite and empty strings for the three text arguments. Errors from the write are
        /// logged, or dropped when BigLogger is null, and never reach the caller.
        /// </summary>
        public static void WriteAddressValue(BIGCustomInterfaceAddress Address, object Value, int Delay = 0)
        {
            try
            {
                // A null Address sends nothing and returns quietly. Value is passed on as given,
                // including null.
                if (Address != null)
                {
                    // The output value from Write is received into this local and is not used
                    // afterwards.
                    long OutputValue_refresh;
                    // The delay is converted with integer division by 100. For example 250 becomes
                    // 2, and anything below 100 sends 0.
                    BIGSrv3.Write(Address.InstanceGUID, Address.Address, Value, Delay / 100, out OutputValue_refresh, "", "", "", false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
                }
            }
            catch (System.Exception ex)
            {
                BigLogger?.LogException(ex);
            }

        }

        #endregion

    }

    #endregion

}
