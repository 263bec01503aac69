using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.InteropServices;
using BIG.Shared.Classes;
using BIG.Static;
using Enum = BIG.Static.Enum;

namespace BIG.Database.Classes
{
    /// <summary>
    /// One row of the ENVIRONMENT table (a room, suite, common or technical area). The columns are
    /// the ones BIGQuery.EnvironmentData reads; SaveChanges writes them back and Delete removes the
    /// row with its area, device and address links.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public partial class BIGEnvironmentDB : BIGAbstractClassDB, IBIGEnvironmentDB
    {
        /// <summary>
        /// Instance of the presence counter addresses, the same one the access manager writes.
        /// </summary>
        private const string PRESENCE_INSTANCEGUID = "11111111-1111-1111-1111-111111111111";

        private BIGQuery bigQuery;

        #region fields
        private Enum.EnvironmentBackGroundState backGroundState = Enum.EnvironmentBackGroundState.NoBooking;
        private BIGTypeAlarmDB typeAlarm = null;
        private BIGCustomerStaffDB customerStaff = null;
        private string environmentDescription = "";
        private int idTimeSlotDefault = -1;
        private Enum.EnvironmentType typeEnvironment = Enum.EnvironmentType.Room;
        private Enum.EnvironmentCategory category = Enum.EnvironmentCategory.Undefined;
        private string temporarilyLockedUsername = "";
        private string temporarilyLockedPCName = "";
        private string customDescription = "";
        private string nRoom = "";
        private string nBeds = "";
        private bool isClean = true;
        private bool isMinibarOK = true;
        private bool isMaintenanceRequired = false;
        private bool isRoomAvailable = true;
        private string c1 = "";
        private string c2 = "";
        private string c3 = "";
        private string c4 = "";
        private string notesForStaff = "";
        private string customSetting = "";
        private string instanceGUID = "";
        private string instanceGUIDCleaning = "";
        private string instanceGUIDMinibar = "";
        private string instanceGUIDMaintenanceRequired = "";
        private string instanceGUIDRoomAvailable = "";
        private string addressCleaning = "";
        private string addressMinibar = "";
        private string addressMaintenanceRequired = "";
        private string addressRoomAvailable = "";
        private Enum.CleanBusAction cleaningBusAction;
        private Enum.CleanFrigobarBusAction minibarBusAction;
        private Enum.MaintenanceRequiredBusAction maintenanceRequiredBusAction;
        private Enum.RoomAvailableBusAction roomAvailableBusAction;
        private Enum.CleanOption optionCleaning;
        private Enum.CleanFrigobarOption optionMinibar;
        private Enum.MaintenanceRequiredOption optionMaintenanceRequired;
        private Enum.RoomAvailableOption optionRoomAvailable;
        private int numEntities = 0;
        private bool preConditioning = false;
        private Enum.PreConditioningActivation preConditioning_Activation;
        private int preConditioning_Minutes = 0;
        private Enum.PreConditioningMode preConditioning_Mode = default(Enum.PreConditioningMode);
        private int preConditioning_IDScenario = -1;
        private string preConditioning_Commands = "";
        private bool preConditioningEnd = false;
        private Enum.PreConditioningEndActivation preConditioningEnd_Activation = default(Enum.PreConditioningEndActivation);
        private Enum.PreConditioningMode preConditioningEnd_Mode = default(Enum.PreConditioningMode);
        private int preConditioningEnd_IDScenario = -1;
        private string preConditioningEnd_Commands = "";
        private bool preConditioningInProgress = false;
        private string saltoAuthorisationNumber = "";
        private string openDoorsCommand = "";
        private int nCityUp = 0;
        private string unitCode = "";
        private string owner = "";
        private string tenant = "";
        private Enum.EtsTypeEnvironment etsTypeEnvironment = default(Enum.EtsTypeEnvironment);
        private bool workingHourEnabled = false;
        private string workingHourStart = "";
        private string workingHourEnd = "";
        private int idRelatedEnvironment = -1;
        private int idScenarioOnCheckout = -1;
        private int customID = -1;
        private string nRoomTranslated = "";
        private string customDescriptionTranslated = "";
        private string pmsNRoom = "";
        private int oracleCommonAccessID = 0;
        /// <summary>
        /// One slot per room status column (Enum.RoomStatusColumns), the column number is the index.
        /// </summary>
        private string[] roomStatusAddresses = NewRoomStatusArray();
        private string[] roomStatusAddressesValues = NewRoomStatusArray();
        #endregion

        #region previous values
        private string previous_environmentDescription = "";
        private int previous_idTimeSlotDefault = -1;
        private Enum.EnvironmentType previous_typeEnvironment = Enum.EnvironmentType.Room;
        private Enum.EnvironmentCategory previous_category = Enum.EnvironmentCategory.Undefined;
        private string previous_temporarilyLockedUsername = "";
        private string previous_temporarilyLockedPCName = "";
        private string previous_customDescription = "";
        private string previous_nRoom = "";
        private string previous_nBeds = "";
        private bool previous_isClean = true;
        private bool previous_isMinibarOK = true;
        private bool previous_isMaintenanceRequired = false;
        private bool previous_isRoomAvailable = true;
        private string previous_c1 = "";
        private string previous_c2 = "";
        private string previous_c3 = "";
        private string previous_c4 = "";
        private string previous_notesForStaff = "";
        private string previous_customSetting = "";
        private string previous_instanceGUID = "";
        private string previous_instanceGUIDCleaning = "";
        private string previous_instanceGUIDMinibar = "";
        private string previous_instanceGUIDMaintenanceRequired = "";
        private string previous_instanceGUIDRoomAvailable = "";
        private string previous_addressCleaning = "";
        private string previous_addressMinibar = "";
        private string previous_addressMaintenanceRequired = "";
        private string previous_addressRoomAvailable = "";
        private Enum.CleanBusAction previous_cleaningBusAction;
        private Enum.CleanFrigobarBusAction previous_minibarBusAction;
        private Enum.MaintenanceRequiredBusAction previous_maintenanceRequiredBusAction;
        private Enum.RoomAvailableBusAction previous_roomAvailableBusAction;
        private Enum.CleanOption previous_optionCleaning;
        private Enum.CleanFrigobarOption previous_optionMinibar;
        private Enum.MaintenanceRequiredOption previous_optionMaintenanceRequired;
        private Enum.RoomAvailableOption previous_optionRoomAvailable;
        private bool previous_preConditioningInProgress = false;
        private string previous_saltoAuthorisationNumber = "";
        private string previous_openDoorsCommand = "";
        private int previous_nCityUp = 0;
        private string previous_unitCode = "";
        private string previous_owner = "";
        private string previous_tenant = "";
        private Enum.EtsTypeEnvironment previous_etsTypeEnvironment = default(Enum.EtsTypeEnvironment);
        private bool previous_workingHourEnabled = false;
        private string previous_workingHourStart = "";
        private string previous_workingHourEnd = "";
        private int previous_idRelatedEnvironment = -1;
        private int previous_idScenarioOnCheckout = -1;
        private int previous_customID = -1;
        private string previous_pmsNRoom = "";
        private int previous_oracleCommonAccessID = 0;
        #endregion

        #region constructors
        public BIGEnvironmentDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        { }

        public BIGEnvironmentDB(Logger Logger, BIGQuery BIGQuery) : base(Logger, BIGQuery)
        {
            bigQuery = BIGQuery;
        }
        #endregion

        private static string[] NewRoomStatusArray()
        {
            string[] a = new string[Enumerable.Max(System.Enum.GetValues(typeof(Enum.RoomStatusColumns)).Cast<int>()) + 1];
            for (int i = 0; i < a.Length; i++) a[i] = "";
            return a;
        }

        #region properties
        public Enum.EnvironmentBackGroundState BackGroundState { get { return backGroundState; } set { backGroundState = value; } }
        public BIGTypeAlarmDB TypeAlarm { get { return typeAlarm; } }
        public BIGCustomerStaffDB CustomerStaff { get { return customerStaff; } }
        public string EnvironmentDescription { get { return environmentDescription; } set { environmentDescription = Conversion.DelphiValueToString(value); } }
        public int IDTimeSlotDefault { get { return idTimeSlotDefault; } set { idTimeSlotDefault = value; } }
        public Enum.EnvironmentType TypeEnvironment { get { return typeEnvironment; } set { typeEnvironment = value; } }
        public Enum.EnvironmentCategory Category { get { return category; } set { category = value; } }
        public string TemporarilyLockedUsername { get { return temporarilyLockedUsername; } set { temporarilyLockedUsername = Conversion.DelphiValueToString(value); } }
        public string TemporarilyLockedPCName { get { return temporarilyLockedPCName; } set { temporarilyLockedPCName = Conversion.DelphiValueToString(value); } }
        public string CustomDescription { get { return customDescription; } set { customDescription = Conversion.DelphiValueToString(value); } }
        public string NRoom { get { return nRoom; } set { nRoom = Conversion.DelphiValueToString(value); } }
        public string NBeds { get { return nBeds; } set { nBeds = Conversion.DelphiValueToString(value); } }
        public bool IsClean { get { return isClean; } set { isClean = value; } }
        public bool IsMinibarOK { get { return isMinibarOK; } set { isMinibarOK = value; } }
        public bool IsMaintenanceRequired { get { return isMaintenanceRequired; } set { isMaintenanceRequired = value; } }
        public bool IsRoomAvailable { get { return isRoomAvailable; } set { isRoomAvailable = value; } }
        public bool IsCleanAndMinibarOK { get { return isClean && isMinibarOK; } }
        public string C1 { get { return c1; } set { c1 = Conversion.DelphiValueToString(value); } }
        public string C2 { get { return c2; } set { c2 = Conversion.DelphiValueToString(value); } }
        public string C3 { get { return c3; } set { c3 = Conversion.DelphiValueToString(value); } }
        public string C4 { get { return c4; } set { c4 = Conversion.DelphiValueToString(value); } }
        public string NotesForStaff { get { return notesForStaff; } set { notesForStaff = Conversion.DelphiValueToString(value); } }
        public string CustomSetting { get { return customSetting; } set { customSetting = Conversion.DelphiValueToString(value); } }
        public string InstanceGUID { get { return instanceGUID; } set { instanceGUID = Conversion.DelphiValueToString(value); } }
        public string InstanceGUIDCleaning { get { return instanceGUIDCleaning; } set { instanceGUIDCleaning = Conversion.DelphiValueToString(value); } }
        public string InstanceGUIDMinibar { get { return instanceGUIDMinibar; } set { instanceGUIDMinibar = Conversion.DelphiValueToString(value); } }
        public string InstanceGUIDMaintenanceRequired { get { return instanceGUIDMaintenanceRequired; } set { instanceGUIDMaintenanceRequired = Conversion.DelphiValueToString(value); } }
        public string InstanceGUIDRoomAvailable { get { return instanceGUIDRoomAvailable; } set { instanceGUIDRoomAvailable = Conversion.DelphiValueToString(value); } }
        public string AddressCleaning { get { return addressCleaning; } set { addressCleaning = Conversion.DelphiValueToString(value); } }
        public string AddressMinibar { get { return addressMinibar; } set { addressMinibar = Conversion.DelphiValueToString(value); } }
        public string AddressMaintenanceRequired { get { return addressMaintenanceRequired; } set { addressMaintenanceRequired = Conversion.DelphiValueToString(value); } }
        public string AddressRoomAvailable { get { return addressRoomAvailable; } set { addressRoomAvailable = Conversion.DelphiValueToString(value); } }
        public Enum.CleanBusAction CleaningBusAction { get { return cleaningBusAction; } set { cleaningBusAction = value; } }
        public Enum.CleanFrigobarBusAction MinibarBusAction { get { return minibarBusAction; } set { minibarBusAction = value; } }
        public Enum.MaintenanceRequiredBusAction MaintenanceRequiredBusAction { get { return maintenanceRequiredBusAction; } set { maintenanceRequiredBusAction = value; } }
        public Enum.RoomAvailableBusAction RoomAvailableBusAction { get { return roomAvailableBusAction; } set { roomAvailableBusAction = value; } }
        public Enum.CleanOption OptionCleaning { get { return optionCleaning; } set { optionCleaning = value; } }
        public Enum.CleanFrigobarOption OptionMinibar { get { return optionMinibar; } set { optionMinibar = value; } }
        public Enum.MaintenanceRequiredOption OptionMaintenanceRequired { get { return optionMaintenanceRequired; } set { optionMaintenanceRequired = value; } }
        public Enum.RoomAvailableOption OptionRoomAvailable { get { return optionRoomAvailable; } set { optionRoomAvailable = value; } }
        public int NumEntities { get { return numEntities; } set { numEntities = value; } }
        public bool PreConditioning { get { return preConditioning; } set { preConditioning = value; } }
        public Enum.PreConditioningActivation PreConditioning_Activation { get { return preConditioning_Activation; } set { preConditioning_Activation = value; } }
        public int PreConditioning_Minutes { get { return preConditioning_Minutes; } set { preConditioning_Minutes = value; } }
        public Enum.PreConditioningMode PreConditioning_Mode { get { return preConditioning_Mode; } set { preConditioning_Mode = value; } }
        public int PreConditioning_IDScenario { get { return preConditioning_IDScenario; } set { preConditioning_IDScenario = value; } }
        public string PreConditioning_Commands { get { return preConditioning_Commands; } set { preConditioning_Commands = Conversion.DelphiValueToString(value); } }
        public string SaltoAuthorisationNumber { get { return saltoAuthorisationNumber; } set { saltoAuthorisationNumber = Conversion.DelphiValueToString(value); } }
        public string OpenDoorsCommand { get { return openDoorsCommand; } set { openDoorsCommand = Conversion.DelphiValueToString(value); } }
        public int NCityUp { get { return nCityUp; } set { nCityUp = value; } }
        public string UnitCode { get { return unitCode; } set { unitCode = Conversion.DelphiValueToString(value); } }
        public string Owner { get { return owner; } set { owner = Conversion.DelphiValueToString(value); } }
        public string Tenant { get { return tenant; } set { tenant = Conversion.DelphiValueToString(value); } }
        public Enum.EtsTypeEnvironment EtsTypeEnvironment { get { return etsTypeEnvironment; } set { etsTypeEnvironment = value; } }
        public bool WorkingHourEnabled { get { return workingHourEnabled; } set { workingHourEnabled = value; } }
        public string WorkingHourStart { get { return workingHourStart; } set { workingHourStart = Conversion.DelphiValueToString(value); } }
        public string WorkingHourEnd { get { return workingHourEnd; } set { workingHourEnd = Conversion.DelphiValueToString(value); } }
        public int IDRelatedEnvironment { get { return idRelatedEnvironment; } set { idRelatedEnvironment = value; } }
        public int IDScenarioOnCheckout { get { return idScenarioOnCheckout; } set { idScenarioOnCheckout = value; } }
        public int CustomID { get { return customID; } set { customID = value; } }
        public string NRoomTranslated { get { return nRoomTranslated; } set { nRoomTranslated = Conversion.DelphiValueToString(value); } }
        public string CustomDescriptionTranslated { get { return customDescriptionTranslated; } set { customDescriptionTranslated = Conversion.DelphiValueToString(value); } }
        public string PMSNRoom { get { return pmsNRoom; } set { pmsNRoom = Conversion.DelphiValueToString(value); } }
        public int OracleCommonAccessID { get { return oracleCommonAccessID; } set { oracleCommonAccessID = value; } }

        public string[] RoomStatusAddresses { get { return roomStatusAddresses; } set { roomStatusAddresses = value; } }
        public string[] RoomStatusAddressesValues { get { return roomStatusAddressesValues; } set { roomStatusAddressesValues = value; } }

        public string GetRoomStatusAddresses(int Column) { return roomStatusAddresses[Column]; }
        public void SetRoomStatusAddresses(int Column, string Value) { roomStatusAddresses[Column] = Value; }
        public string GetRoomStatusAddressesValue(int Column) { return roomStatusAddressesValues[Column]; }
        public void SetRoomStatusAddressesValue(int Column, string Value) { roomStatusAddressesValues[Column] = Value; }

        /// <summary>
        /// IDs of the people inside, as the access manager keeps them in the ListPresence address
        /// of this environment (comma separated).
        /// </summary>
        public string PresenceList
        {
            get
            {
                BIGAddressDB address = GetPresenceAddress("ListPresence");
                return address != null ? address.LastValue : "";
            }
        }

        public int PresenceCount
        {
            get
            {
                BIGAddressDB address = GetPresenceAddress("CountPresence");
                int count;
                return address != null && int.TryParse(address.LastValue, out count) ? count : 0;
            }
        }
        #endregion

        #region previous properties (preconditioning)
        public bool Previous_PreConditioning { get; set; }
        public Enum.PreConditioningActivation Previous_PreConditioning_Activation { get; set; }
        public int Previous_PreConditioning_Minutes { get; set; }
        public Enum.PreConditioningMode Previous_PreConditioning_Mode { get; set; }
        public int Previous_PreConditioning_IDScenario { get; set; }
        public string Previous_PreConditioning_Commands { get; set; }

        public bool PreConditioningChanged
        {
            get
            {
                return Previous_PreConditioning != preConditioning
                    || Previous_PreConditioning_Activation != preConditioning_Activation
                    || Previous_PreConditioning_Minutes != preConditioning_Minutes
                    || Previous_PreConditioning_Mode != preConditioning_Mode
                    || Previous_PreConditioning_IDScenario != preConditioning_IDScenario
                    || (Previous_PreConditioning_Commands ?? "") != (preConditioning_Commands ?? "");
            }
        }

        public bool PreConditioningEnd { get { return preConditioningEnd; } set { preConditioningEnd = value; } }
        public Enum.PreConditioningEndActivation PreConditioningEnd_Activation { get { return preConditioningEnd_Activation; } set { preConditioningEnd_Activation = value; } }
        public Enum.PreConditioningMode PreConditioningEnd_Mode { get { return preConditioningEnd_Mode; } set { preConditioningEnd_Mode = value; } }
        public int PreConditioningEnd_IDScenario { get { return preConditioningEnd_IDScenario; } set { preConditioningEnd_IDScenario = value; } }
        public string PreConditioningEnd_Commands { get { return preConditioningEnd_Commands; } set { preConditioningEnd_Commands = Conversion.DelphiValueToString(value); } }

        public bool Previous_PreConditioningEnd { get; set; }
        public Enum.PreConditioningEndActivation Previous_PreConditioningEnd_Activation { get; set; }
        public Enum.PreConditioningMode Previous_PreConditioningEnd_Mode { get; set; }
        public int Previous_PreConditioningEnd_IDScenario { get; set; }
        public string Previous_PreConditioningEnd_Commands { get; set; }

        public bool PreConditioningEndChanged
        {
            get
            {
                return Previous_PreConditioningEnd != preConditioningEnd
                    || Previous_PreConditioningEnd_Activation != preConditioningEnd_Activation
                    || Previous_PreConditioningEnd_Mode != preConditioningEnd_Mode
                    || Previous_PreConditioningEnd_IDScenario != preConditioningEnd_IDScenario
                    || (Previous_PreConditioningEnd_Commands ?? "") != (preConditioningEnd_Commands ?? "");
            }
        }

        public bool PreConditioningInProgress { get { return preConditioningInProgress; } set { preConditioningInProgress = value; } }
        #endregion

        public override string ToString()
        {
            return nRoom.Length > 0 ? nRoom + " " + environmentDescription : environmentDescription;
        }

        private BIGQuery GetBIGQuery()
        {
            if (bigQuery == null) bigQuery = new BIGQuery(ref bigLogger, Static.ConnectionString.GetConnectionStringForDotNet2(connectionString));
            return bigQuery;
        }

        private BIGAddressDB GetPresenceAddress(string Name)
        {
            BIGAddressDB address;
            if (customID > 0 && GetBIGQuery().GetAddressByInstanceGUIDAndAddress(Static.BIG.GetEnvironmentAddressFromCustomIDName(customID, Name), PRESENCE_INSTANCEGUID, out address))
                return address;
            return null;
        }

        public override void UpdatePreviousValues()
        {
            previous_environmentDescription = environmentDescription;
            previous_idTimeSlotDefault = idTimeSlotDefault;
            previous_typeEnvironment = typeEnvironment;
            previous_category = category;
            previous_temporarilyLockedUsername = temporarilyLockedUsername;
            previous_temporarilyLockedPCName = temporarilyLockedPCName;
            previous_customDescription = customDescription;
            previous_nRoom = nRoom;
            previous_nBeds = nBeds;
            previous_isClean = isClean;
            previous_isMinibarOK = isMinibarOK;
            previous_isMaintenanceRequired = isMaintenanceRequired;
            previous_isRoomAvailable = isRoomAvailable;
            previous_c1 = c1;
            previous_c2 = c2;
            previous_c3 = c3;
            previous_c4 = c4;
            previous_notesForStaff = notesForStaff;
            previous_customSetting = customSetting;
            previous_instanceGUID = instanceGUID;
            previous_instanceGUIDCleaning = instanceGUIDCleaning;
            previous_instanceGUIDMinibar = instanceGUIDMinibar;
            previous_instanceGUIDMaintenanceRequired = instanceGUIDMaintenanceRequired;
            previous_instanceGUIDRoomAvailable = instanceGUIDRoomAvailable;
            previous_addressCleaning = addressCleaning;
            previous_addressMinibar = addressMinibar;
            previous_addressMaintenanceRequired = addressMaintenanceRequired;
            previous_addressRoomAvailable = addressRoomAvailable;
            previous_cleaningBusAction = cleaningBusAction;
            previous_minibarBusAction = minibarBusAction;
            previous_maintenanceRequiredBusAction = maintenanceRequiredBusAction;
            previous_roomAvailableBusAction = roomAvailableBusAction;
            previous_optionCleaning = optionCleaning;
            previous_optionMinibar = optionMinibar;
            previous_optionMaintenanceRequired = optionMaintenanceRequired;
            previous_optionRoomAvailable = optionRoomAvailable;
            previous_preConditioningInProgress = preConditioningInProgress;
            previous_saltoAuthorisationNumber = saltoAuthorisationNumber;
            previous_openDoorsCommand = openDoorsCommand;
            previous_nCityUp = nCityUp;
            previous_unitCode = unitCode;
            previous_owner = owner;
            previous_tenant = tenant;
            previous_etsTypeEnvironment = etsTypeEnvironment;
            previous_workingHourEnabled = workingHourEnabled;
            previous_workingHourStart = workingHourStart;
            previous_workingHourEnd = workingHourEnd;
            previous_idRelatedEnvironment = idRelatedEnvironment;
            previous_idScenarioOnCheckout = idScenarioOnCheckout;
            previous_customID = customID;
            previous_pmsNRoom = pmsNRoom;
            previous_oracleCommonAccessID = oracleCommonAccessID;

            Previous_PreConditioning = preConditioning;
            Previous_PreConditioning_Activation = preConditioning_Activation;
            Previous_PreConditioning_Minutes = preConditioning_Minutes;
            Previous_PreConditioning_Mode = preConditioning_Mode;
            Previous_PreConditioning_IDScenario = preConditioning_IDScenario;
            Previous_PreConditioning_Commands = preConditioning_Commands;
            Previous_PreConditioningEnd = preConditioningEnd;
            Previous_PreConditioningEnd_Activation = preConditioningEnd_Activation;
            Previous_PreConditioningEnd_Mode = preConditioningEnd_Mode;
            Previous_PreConditioningEnd_IDScenario = preConditioningEnd_IDScenario;
            Previous_PreConditioningEnd_Commands = preConditioningEnd_Commands;
        }

        #region trace
        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.Configurations;
            traceSection = BIG.Static.Enum.BlackBox.Section.Configurations_Topology;
            traceCategory = BIG.Static.Enum.BlackBox.Category.Configurations_Topology_Environment;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.Unknown;
            tableName = "ENVIRONMENT";
        }

        protected override string GetTraceKeywords()
        {
            return nRoom + " " + environmentDescription;
        }

        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        protected string GetSaveChangesTraceNotes(bool TraceAll)
        {
            string r = "";
            try
            {
                if (TraceAll || previous_environmentDescription != environmentDescription) AddDifferenceToTraceNote("DESCRIPTION_ENVIRONMENT", previous_environmentDescription, environmentDescription, ref r);
                if (TraceAll || previous_idTimeSlotDefault != idTimeSlotDefault) AddDifferenceToTraceNote("ID_TIMESLOT_DEFAULT", previous_idTimeSlotDefault, idTimeSlotDefault, ref r);
                if (TraceAll || previous_typeEnvironment != typeEnvironment) AddDifferenceToTraceNote("TYPE_ENVIRONMENT", previous_typeEnvironment, typeEnvironment, ref r);
                if (TraceAll || previous_category != category) AddDifferenceToTraceNote("CATEGORY", previous_category, category, ref r);
                if (TraceAll || previous_temporarilyLockedUsername != temporarilyLockedUsername) AddDifferenceToTraceNote("TEMPORARILY_LOCKED_USERNAME", previous_temporarilyLockedUsername, temporarilyLockedUsername, ref r);
                if (TraceAll || previous_temporarilyLockedPCName != temporarilyLockedPCName) AddDifferenceToTraceNote("TEMPORARILY_LOCKED_PCNAME", previous_temporarilyLockedPCName, temporarilyLockedPCName, ref r);
                if (TraceAll || previous_customDescription != customDescription) AddDifferenceToTraceNote("CUSTOM_DESCRIPTION", previous_customDescription, customDescription, ref r);
                if (TraceAll || previous_nRoom != nRoom) AddDifferenceToTraceNote("N_ROOM", previous_nRoom, nRoom, ref r);
                if (TraceAll || previous_nBeds != nBeds) AddDifferenceToTraceNote("BEDS", previous_nBeds, nBeds, ref r);
                if (TraceAll || previous_isClean != isClean) AddDifferenceToTraceNote("STATE_CLEANING", previous_isClean, isClean, ref r);
                if (TraceAll || previous_isMinibarOK != isMinibarOK) AddDifferenceToTraceNote("STATE_MINIBAR", previous_isMinibarOK, isMinibarOK, ref r);
                if (TraceAll || previous_isMaintenanceRequired != isMaintenanceRequired) AddDifferenceToTraceNote("STATE_MAINTENANCE_REQUIRED", previous_isMaintenanceRequired, isMaintenanceRequired, ref r);
                if (TraceAll || previous_isRoomAvailable != isRoomAvailable) AddDifferenceToTraceNote("STATE_ROOM_AVAILABLE", previous_isRoomAvailable, isRoomAvailable, ref r);
                if (TraceAll || previous_c1 != c1) AddDifferenceToTraceNote("C1", previous_c1, c1, ref r);
                if (TraceAll || previous_c2 != c2) AddDifferenceToTraceNote("C2", previous_c2, c2, ref r);
                if (TraceAll || previous_c3 != c3) AddDifferenceToTraceNote("C3", previous_c3, c3, ref r);
                if (TraceAll || previous_c4 != c4) AddDifferenceToTraceNote("C4", previous_c4, c4, ref r);
                if (TraceAll || previous_notesForStaff != notesForStaff) AddDifferenceToTraceNote("NOTES_FOR_STAFF", previous_notesForStaff, notesForStaff, ref r);
                if (TraceAll || previous_customSetting != customSetting) AddDifferenceToTraceNote("CustomSetting", previous_customSetting, customSetting, ref r);
                if (TraceAll || previous_instanceGUID != instanceGUID) AddDifferenceToTraceNote("INSTANCEGUID", previous_instanceGUID, instanceGUID, ref r);
                if (TraceAll || previous_instanceGUIDCleaning != instanceGUIDCleaning) AddDifferenceToTraceNote("INSTANCEGUID_CLEANING", previous_instanceGUIDCleaning, instanceGUIDCleaning, ref r);
                if (TraceAll || previous_instanceGUIDMinibar != instanceGUIDMinibar) AddDifferenceToTraceNote("INSTANCEGUID_MINIBAR", previous_instanceGUIDMinibar, instanceGUIDMinibar, ref r);
                if (TraceAll || previous_instanceGUIDMaintenanceRequired != instanceGUIDMaintenanceRequired) AddDifferenceToTraceNote("INSTANCEGUID_MAINTENANCE_REQUIRED", previous_instanceGUIDMaintenanceRequired, instanceGUIDMaintenanceRequired, ref r);
                if (TraceAll || previous_instanceGUIDRoomAvailable != instanceGUIDRoomAvailable) AddDifferenceToTraceNote("INSTANCEGUID_ROOM_AVAILABLE", previous_instanceGUIDRoomAvailable, instanceGUIDRoomAvailable, ref r);
                if (TraceAll || previous_addressCleaning != addressCleaning) AddDifferenceToTraceNote("ADDRESS_CLEANING", previous_addressCleaning, addressCleaning, ref r);
                if (TraceAll || previous_addressMinibar != addressMinibar) AddDifferenceToTraceNote("ADDRESS_MINIBAR", previous_addressMinibar, addressMinibar, ref r);
                if (TraceAll || previous_addressMaintenanceRequired != addressMaintenanceRequired) AddDifferenceToTraceNote("ADDRESS_MAINTENANCE_REQUIRED", previous_addressMaintenanceRequired, addressMaintenanceRequired, ref r);
                if (TraceAll || previous_addressRoomAvailable != addressRoomAvailable) AddDifferenceToTraceNote("ADDRESS_ROOM_AVAILABLE", previous_addressRoomAvailable, addressRoomAvailable, ref r);
                if (TraceAll || previous_cleaningBusAction != cleaningBusAction) AddDifferenceToTraceNote("KIND_CLEANING", previous_cleaningBusAction, cleaningBusAction, ref r);
                if (TraceAll || previous_minibarBusAction != minibarBusAction) AddDifferenceToTraceNote("KIND_MINIBAR", previous_minibarBusAction, minibarBusAction, ref r);
                if (TraceAll || previous_maintenanceRequiredBusAction != maintenanceRequiredBusAction) AddDifferenceToTraceNote("KIND_MAINTENANCE_REQUIRED", previous_maintenanceRequiredBusAction, maintenanceRequiredBusAction, ref r);
                if (TraceAll || previous_roomAvailableBusAction != roomAvailableBusAction) AddDifferenceToTraceNote("KIND_ROOM_AVAILABLE", previous_roomAvailableBusAction, roomAvailableBusAction, ref r);
                if (TraceAll || previous_optionCleaning != optionCleaning) AddDifferenceToTraceNote("OPTION_CLEANING", previous_optionCleaning, optionCleaning, ref r);
                if (TraceAll || previous_optionMinibar != optionMinibar) AddDifferenceToTraceNote("OPTION_MINIBAR", previous_optionMinibar, optionMinibar, ref r);
                if (TraceAll || previous_optionMaintenanceRequired != optionMaintenanceRequired) AddDifferenceToTraceNote("OPTION_MAINTENANCE_REQUIRED", previous_optionMaintenanceRequired, optionMaintenanceRequired, ref r);
                if (TraceAll || previous_optionRoomAvailable != optionRoomAvailable) AddDifferenceToTraceNote("OPTION_ROOM_AVAILABLE", previous_optionRoomAvailable, optionRoomAvailable, ref r);
                if (TraceAll || PreConditioningChanged)
                {
                    AddDifferenceToTraceNote("PRECONDITIONING", Previous_PreConditioning, preConditioning, ref r);
                    AddDifferenceToTraceNote("PRECONDITIONING_ACTIVATION", Previous_PreConditioning_Activation, preConditioning_Activation, ref r);
                    AddDifferenceToTraceNote("PRECONDITIONING_MODE", Previous_PreConditioning_Mode, preConditioning_Mode, ref r);
                    AddDifferenceToTraceNote("PRECONDITIONING_MINUTES", Previous_PreConditioning_Minutes, preConditioning_Minutes, ref r);
                    AddDifferenceToTraceNote("PRECONDITIONING_IDSCENARIO", Previous_PreConditioning_IDScenario, preConditioning_IDScenario, ref r);
                    AddDifferenceToTraceNote("PRECONDITIONING_COMMANDS", Previous_PreConditioning_Commands, preConditioning_Commands, ref r);
                }
                if (TraceAll || PreConditioningEndChanged)
                {
                    AddDifferenceToTraceNote("PRECONDITIONING_END", Previous_PreConditioningEnd, preConditioningEnd, ref r);
                    AddDifferenceToTraceNote("PRECONDITIONING_END_ACTIVATION", Previous_PreConditioningEnd_Activation, preConditioningEnd_Activation, ref r);
                    AddDifferenceToTraceNote("PRECONDITIONING_END_MODE", Previous_PreConditioningEnd_Mode, preConditioningEnd_Mode, ref r);
                    AddDifferenceToTraceNote("PRECONDITIONING_END_IDSCENARIO", Previous_PreConditioningEnd_IDScenario, preConditioningEnd_IDScenario, ref r);
                    AddDifferenceToTraceNote("PRECONDITIONING_END_COMMANDS", Previous_PreConditioningEnd_Commands, preConditioningEnd_Commands, ref r);
                }
                if (TraceAll || previous_preConditioningInProgress != preConditioningInProgress) AddDifferenceToTraceNote("PRECONDITIONING_IN_PROGRESS", previous_preConditioningInProgress, preConditioningInProgress, ref r);
                if (TraceAll || previous_saltoAuthorisationNumber != saltoAuthorisationNumber) AddDifferenceToTraceNote("SALTO_AUTHORISATION_NUMBER", previous_saltoAuthorisationNumber, saltoAuthorisationNumber, ref r);
                if (TraceAll || previous_openDoorsCommand != openDoorsCommand) AddDifferenceToTraceNote("OPEN_DOORS_COMMAND", previous_openDoorsCommand, openDoorsCommand, ref r);
                if (TraceAll || previous_customID != customID) AddDifferenceToTraceNote("CUSTOM_ID", previous_customID, customID, ref r);
                if (TraceAll || previous_nCityUp != nCityUp) AddDifferenceToTraceNote("N_CITY_UP", previous_nCityUp, nCityUp, ref r);
                if (TraceAll || previous_unitCode != unitCode) AddDifferenceToTraceNote("UNIT_CODE", previous_unitCode, unitCode, ref r);
                if (TraceAll || previous_owner != owner) AddDifferenceToTraceNote("OWNER", previous_owner, owner, ref r);
                if (TraceAll || previous_tenant != tenant) AddDifferenceToTraceNote("TENANT", previous_tenant, tenant, ref r);
                if (TraceAll || previous_etsTypeEnvironment != etsTypeEnvironment) AddDifferenceToTraceNote("ETS_TYPE_ENVIRONMENT", previous_etsTypeEnvironment, etsTypeEnvironment, ref r);
                if (TraceAll || previous_workingHourEnabled != workingHourEnabled) AddDifferenceToTraceNote("WORKINGHOUR_ENABLED", previous_workingHourEnabled, workingHourEnabled, ref r);
                if (TraceAll || previous_workingHourStart != workingHourStart) AddDifferenceToTraceNote("WORKINGHOUR_START", previous_workingHourStart, workingHourStart, ref r);
                if (TraceAll || previous_workingHourEnd != workingHourEnd) AddDifferenceToTraceNote("WORKINGHOUR_END", previous_workingHourEnd, workingHourEnd, ref r);
                if (TraceAll || previous_idRelatedEnvironment != idRelatedEnvironment) AddDifferenceToTraceNote("ID_RELATED_ENVIRONMENT", previous_idRelatedEnvironment, idRelatedEnvironment, ref r);
                if (TraceAll || previous_idScenarioOnCheckout != idScenarioOnCheckout) AddDifferenceToTraceNote("ID_ScenarioOnCheckout", previous_idScenarioOnCheckout, idScenarioOnCheckout, ref r);
                if (TraceAll || previous_pmsNRoom != pmsNRoom) AddDifferenceToTraceNote("PMS_N_ROOM", previous_pmsNRoom, pmsNRoom, ref r);
                if (TraceAll || previous_oracleCommonAccessID != oracleCommonAccessID) AddDifferenceToTraceNote("ORACLE_ACCESS_COMMON_ID", previous_oracleCommonAccessID, oracleCommonAccessID, ref r);
            }
            catch (Exception ex)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }
            return r;
        }
        #endregion

        #region save / delete
        /// <summary>
        /// Column name and value of every stored column; ID, USERNAME and TIMESTAMP are added by
        /// SaveChanges.
        /// </summary>
        private List<KeyValuePair<string, object>> GetColumnValues()
        {
            return new List<KeyValuePair<string, object>>()
            {
                new KeyValuePair<string, object>("DESCRIPTION_ENVIRONMENT", environmentDescription ?? ""),
                new KeyValuePair<string, object>("ID_ScenarioOnCheckout", idScenarioOnCheckout),
                new KeyValuePair<string, object>("ID_TIMESLOT_DEFAULT", idTimeSlotDefault),
                new KeyValuePair<string, object>("TYPE_ENVIRONMENT", (int)typeEnvironment),
                new KeyValuePair<string, object>("CUSTOM_DESCRIPTION", customDescription ?? ""),
                new KeyValuePair<string, object>("N_ROOM", nRoom ?? ""),
                new KeyValuePair<string, object>("PMS_N_ROOM", pmsNRoom ?? ""),
                new KeyValuePair<string, object>("ORACLE_ACCESS_COMMON_ID", oracleCommonAccessID),
                new KeyValuePair<string, object>("BEDS", nBeds ?? ""),
                new KeyValuePair<string, object>("TEMPORARILY_LOCKED_USERNAME", temporarilyLockedUsername ?? ""),
                new KeyValuePair<string, object>("TEMPORARILY_LOCKED_PCNAME", temporarilyLockedPCName ?? ""),
                new KeyValuePair<string, object>("STATE_CLEANING", isClean),
                new KeyValuePair<string, object>("STATE_MINIBAR", isMinibarOK),
                new KeyValuePair<string, object>("STATE_MAINTENANCE_REQUIRED", isMaintenanceRequired),
                new KeyValuePair<string, object>("STATE_ROOM_AVAILABLE", isRoomAvailable),
                new KeyValuePair<string, object>("CustomSetting", customSetting ?? ""),
                new KeyValuePair<string, object>("C1", c1 ?? ""),
                new KeyValuePair<string, object>("C2", c2 ?? ""),
                new KeyValuePair<string, object>("C3", c3 ?? ""),
                new KeyValuePair<string, object>("C4", c4 ?? ""),
                new KeyValuePair<string, object>("NOTES_FOR_STAFF", notesForStaff ?? ""),
                new KeyValuePair<string, object>("INSTANCEGUID", instanceGUID ?? ""),
                new KeyValuePair<string, object>("INSTANCEGUID_CLEANING", instanceGUIDCleaning ?? ""),
                new KeyValuePair<string, object>("INSTANCEGUID_MINIBAR", instanceGUIDMinibar ?? ""),
                new KeyValuePair<string, object>("ADDRESS_CLEANING", addressCleaning ?? ""),
                new KeyValuePair<string, object>("ADDRESS_MINIBAR", addressMinibar ?? ""),
                new KeyValuePair<string, object>("INSTANCEGUID_MAINTENANCE_REQUIRED", instanceGUIDMaintenanceRequired ?? ""),
                new KeyValuePair<string, object>("INSTANCEGUID_ROOM_AVAILABLE", instanceGUIDRoomAvailable ?? ""),
                new KeyValuePair<string, object>("ADDRESS_MAINTENANCE_REQUIRED", addressMaintenanceRequired ?? ""),
                new KeyValuePair<string, object>("ADDRESS_ROOM_AVAILABLE", addressRoomAvailable ?? ""),
                new KeyValuePair<string, object>("KIND_CLEANING", (int)cleaningBusAction),
                new KeyValuePair<string, object>("KIND_MINIBAR", (int)minibarBusAction),
                new KeyValuePair<string, object>("OPTION_CLEANING", (int)optionCleaning),
                new KeyValuePair<string, object>("OPTION_MINIBAR", (int)optionMinibar),
                new KeyValuePair<string, object>("KIND_MAINTENANCE_REQUIRED", (int)maintenanceRequiredBusAction),
                new KeyValuePair<string, object>("KIND_ROOM_AVAILABLE", (int)roomAvailableBusAction),
                new KeyValuePair<string, object>("OPTION_MAINTENANCE_REQUIRED", (int)optionMaintenanceRequired),
                new KeyValuePair<string, object>("OPTION_ROOM_AVAILABLE", (int)optionRoomAvailable),
                new KeyValuePair<string, object>("PRECONDITIONING", preConditioning),
                new KeyValuePair<string, object>("PRECONDITIONING_ACTIVATION", (int)preConditioning_Activation),
                new KeyValuePair<string, object>("PRECONDITIONING_MODE", (int)preConditioning_Mode),
                new KeyValuePair<string, object>("PRECONDITIONING_MINUTES", preConditioning_Minutes),
                new KeyValuePair<string, object>("PRECONDITIONING_IDSCENARIO", preConditioning_IDScenario),
                new KeyValuePair<string, object>("PRECONDITIONING_COMMANDS", preConditioning_Commands ?? ""),
                new KeyValuePair<string, object>("PRECONDITIONING_END", preConditioningEnd),
                new KeyValuePair<string, object>("PRECONDITIONING_END_MODE", (int)preConditioningEnd_Mode),
                new KeyValuePair<string, object>("PRECONDITIONING_END_ACTIVATION", (int)preConditioningEnd_Activation),
                new KeyValuePair<string, object>("PRECONDITIONING_END_IDSCENARIO", preConditioningEnd_IDScenario),
                new KeyValuePair<string, object>("PRECONDITIONING_END_COMMANDS", preConditioningEnd_Commands ?? ""),
                new KeyValuePair<string, object>("PRECONDITIONING_IN_PROGRESS", preConditioningInProgress),
                new KeyValuePair<string, object>("SALTO_AUTHORISATION_NUMBER", saltoAuthorisationNumber ?? ""),
                new KeyValuePair<string, object>("OPEN_DOORS_COMMAND", openDoorsCommand ?? ""),
                new KeyValuePair<string, object>("CUSTOM_ID", customID),
                new KeyValuePair<string, object>("N_CITY_UP", nCityUp),
                new KeyValuePair<string, object>("UNIT_CODE", unitCode ?? ""),
                new KeyValuePair<string, object>("OWNER", owner ?? ""),
                new KeyValuePair<string, object>("TENANT", tenant ?? ""),
                new KeyValuePair<string, object>("ETS_TYPE_ENVIRONMENT", (int)etsTypeEnvironment),
                new KeyValuePair<string, object>("WORKINGHOUR_ENABLED", workingHourEnabled),
                new KeyValuePair<string, object>("WORKINGHOUR_START", workingHourStart ?? ""),
                new KeyValuePair<string, object>("WORKINGHOUR_END", workingHourEnd ?? ""),
                new KeyValuePair<string, object>("ID_RELATED_ENVIRONMENT", idRelatedEnvironment),
                new KeyValuePair<string, object>("CATEGORY", (int)category),
            };
        }

        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool result = false;
            ExceptionMessage = "";
            SqlConnection cn = new SqlConnection();
            try
            {
                cn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cn;
                cmd.CommandType = CommandType.Text;
                cn.Open();

                List<KeyValuePair<string, object>> columns = GetColumnValues();
                for (int i = 0; i < columns.Count; i++)
                    cmd.Parameters.AddWithValue("@P" + i.ToString("000"), columns[i].Value);
                cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                if (id == -1)
                {
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO ENVIRONMENT (" + string.Join(",", columns.Select(c => "[" + c.Key + "]")) + ",[USERNAME],[TIMESTAMP]) VALUES (" +
                        string.Join(",", columns.Select((c, i) => "@P" + i.ToString("000"))) + ",@USERNAME,GETDATE()); SELECT SCOPE_IDENTITY() AS ANAID;";
                    id = Convert.ToInt32(cmd.ExecuteScalar());
                    if (customID <= 0)
                    {
                        // A new environment takes its own ID as custom ID, as areas do.
                        customID = id;
                        cmd.Parameters.Clear();
                        cmd.CommandText = "UPDATE ENVIRONMENT SET CUSTOM_ID=@CUSTOM_ID WHERE ID=@ID";
                        cmd.Parameters.AddWithValue("@CUSTOM_ID", customID);
                        cmd.Parameters.AddWithValue("@ID", id);
                        cmd.ExecuteNonQuery();
                    }
                    if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Database_Insert, "INSERT INTO ENVIRONMENT", "New record ID = " + id + " " + GetSaveChangesTraceNotes(true));
                    UpdateNodeAndAddressRelatedToEnvironment(true, false, false, false);
                    result = true;
                }
                else
                {
                    string fieldChanged = GetSaveChangesTraceNotes();
                    if (fieldChanged.Length == 0)
                    {
                        result = true;
                    }
                    else
                    {
                        cmd.Parameters.AddWithValue("@ID", id);
                        string timeStampWhere = "[TIMESTAMP]=" + Static.Conversion.DateTimeToSQL(timeStamp);
                        if (timeStamp == DateTime.MinValue)
                            timeStampWhere = "[TIMESTAMP] IS NULL";
                        cmd.CommandText = "UPDATE ENVIRONMENT SET " + string.Join(",", columns.Select((c, i) => "[" + c.Key + "]=@P" + i.ToString("000"))) +
                            ",[USERNAME]=@USERNAME,[TIMESTAMP]=GETDATE() WHERE ID=@ID AND " + timeStampWhere;
                        result = cmd.ExecuteNonQuery() > 0;
                        if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Database_Update, "UPDATE ENVIRONMENT", fieldChanged);
                        if (result)
                            UpdateNodeAndAddressRelatedToEnvironment(false, previous_environmentDescription != environmentDescription || previous_nRoom != nRoom, previous_customID != customID, false);
                    }
                }

                if (result)
                {
                    cmd.Parameters.Clear();
                    cmd.CommandText = "SELECT [TIMESTAMP] FROM ENVIRONMENT WHERE ID=@ID";
                    cmd.Parameters.AddWithValue("@ID", id);
                    object ts = cmd.ExecuteScalar();
                    if (ts != null && ts != DBNull.Value) timeStamp = Convert.ToDateTime(ts, Static.BIG.ITCultureInfo());
                    usernameEdit = CurrentUsernameEdit;
                    UpdatePreviousValues();
                }
            }
            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "SaveChanges", e.Message);
                ExceptionMessage = e.Message;
                result = false;
            }
            finally
            {
                if (cn.State != ConnectionState.Closed) cn.Close();
            }
            return result;
        }

        public override bool Delete(string CurrentUsernameEdit)
        {
            bool result = false;
            SqlConnection cn = new SqlConnection();
            try
            {
                UpdateNodeAndAddressRelatedToEnvironment(false, false, false, true);
                cn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cn;
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.AddWithValue("@ID", id);
                cn.Open();
                cmd.CommandText = "DELETE FROM ENVIRONMENT_AREA WHERE ID_ENVIRONMENT=@ID";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "DELETE FROM ENVIRONMENT_DEVICES WHERE ID_ENVIRONMENT=@ID";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "DELETE FROM ENVIRONMENT_ADDRESSES WHERE ID_ENVIRONMENT=@ID";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "DELETE FROM ENVIRONMENT_SUITE WHERE SUITE_ID=@ID OR ROOM_ID=@ID";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "DELETE FROM ENVIRONMENT WHERE ID=@ID";
                cmd.ExecuteNonQuery();
                if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Database_Delete, "DELETE FROM ENVIRONMENT WHERE ID=" + id.ToString(), "Removed record ID = " + id + " " + GetSaveChangesTraceNotes(true));
                id = -1;
                result = true;
            }
            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "Delete", e.Message);
                result = false;
            }
            finally
            {
                if (cn.State != ConnectionState.Closed) cn.Close();
            }
            return result;
        }
        #endregion

        #region status
        /// <summary>
        /// Reads this environment's row again and takes over the status columns (cleaning,
        /// minibar, maintenance, availability, lock and preconditioning in progress).
        /// </summary>
        public void RefreshEnvironmentStatus(ref BIGQuery BigQuery)
        {
            try
            {
                BIGEnvironmentDB current;
                if (BigQuery != null && BigQuery.GetEnvironmentByID(id, out current) && current != null)
                {
                    isClean = current.IsClean;
                    isMinibarOK = current.IsMinibarOK;
                    isMaintenanceRequired = current.IsMaintenanceRequired;
                    isRoomAvailable = current.IsRoomAvailable;
                    temporarilyLockedUsername = current.TemporarilyLockedUsername;
                    temporarilyLockedPCName = current.TemporarilyLockedPCName;
                    notesForStaff = current.NotesForStaff;
                    preConditioningInProgress = current.PreConditioningInProgress;
                    timeStamp = current.TimeStamp;
                    usernameEdit = current.UserNameEdit;
                    previous_isClean = isClean;
                    previous_isMinibarOK = isMinibarOK;
                    previous_isMaintenanceRequired = isMaintenanceRequired;
                    previous_isRoomAvailable = isRoomAvailable;
                    previous_temporarilyLockedUsername = temporarilyLockedUsername;
                    previous_temporarilyLockedPCName = temporarilyLockedPCName;
                    previous_notesForStaff = notesForStaff;
                    previous_preConditioningInProgress = preConditioningInProgress;
                }
            }
            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "RefreshEnvironmentStatus", e.Message);
            }
        }

        /// <summary>
        /// Writes the room status values held in RoomStatusAddressesValues into the last value of
        /// the addresses in RoomStatusAddresses ("instanceguid_address_name" keys).
        /// </summary>
        public void UpdateRoomStatusValueOnManufacturer(ref BIGQuery BigQuery)
        {
            if (BigQuery == null) return;
            for (int i = 0; i < roomStatusAddresses.Length; i++)
            {
                try
                {
                    string key = roomStatusAddresses[i];
                    if (string.IsNullOrEmpty(key)) continue;
                    string[] parts = key.Split('_');
                    if (parts.Length < 2) continue;
                    BIGAddressDB address;
                    if (BigQuery.GetAddressByInstanceGUIDAndAddress(parts[1], parts[0], out address) && address != null)
                    {
                        address.LastValue = roomStatusAddressesValues[i];
                        address.SaveChanges(usernameEdit);
                    }
                }
                catch (Exception e)
                {
                    if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "UpdateRoomStatusValueOnManufacturer", e.Message);
                }
            }
        }

        /// <summary>
        /// Keeps the presence counter node of this environment (under the PresenceCounter folder
        /// of the Variables tree, handle = environment ID) and its CountPresence/ListPresence
        /// addresses in step with the environment. Only runs when real time presence tracking is
        /// on (SETTINGS AccessManager_TrackRealTimePresence).
        /// </summary>
        public void UpdateNodeAndAddressRelatedToEnvironment(bool Create, bool UpdateName, bool UpdateID, bool Delete)
        {
            try
            {
                bool presenceEnabled = Static.DB.GetDatabaseParameterAsBool(connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AccessManager_TrackRealTimePresence", "VALUE", false, true);
                if (!presenceEnabled) return;
                BIGQuery query = GetBIGQuery();
                List<BIGTreeNodeDB> variablesFolder;
                if (!query.GetTreeNodesByWhereClause("TREENODES.INSTANCEGUID='" + Conversion.StrToSQL(instanceGUID) + "' AND ID_ADDRESS IS NULL AND NODE_NAME='Variables'", out variablesFolder) || variablesFolder.Count == 0)
                    return;
                BIGTreeNodeDB presenceFolder;
                if (!query.GetTreeNodeByHandleInstanceGUIParentTreeNodeID(-8, PRESENCE_INSTANCEGUID, variablesFolder[0].ID, out presenceFolder))
                    query.CreateTreeNode(variablesFolder[0], -1, "PresenceCounter", -8, true, out presenceFolder, PRESENCE_INSTANCEGUID);
                if (presenceFolder == null) return;

                BIGTreeNodeDB node;
                if (!query.GetTreeNodeByHandleInstanceGUIParentTreeNodeID(id, PRESENCE_INSTANCEGUID, presenceFolder.ID, out node))
                {
                    if (Delete) return;
                    query.CreateTreeNode(presenceFolder, -1, ToString(), id, true, out node, PRESENCE_INSTANCEGUID);
                    Create = true;
                }
                if (node == null) return;

                if (UpdateName) query.UpdateTreeNodeName(node, ToString());
                if (UpdateID)
                {
                    query.DeleteAddressesUnderTreeNode(node.ID);
                    Create = true;
                }
                if (Create && !Delete)
                {
                    BIGGatewayDB gateway;
                    List<BIGDeviceKindDB> kinds;
                    if (query.GetGatewayByInstanceGUID(instanceGUID, out gateway) && gateway != null &&
                        query.GetDeviceKindByWhereClause("[GATEWAY_KIND]=" + ((int)gateway.Kind).ToString() + " and [NAME]='Generico'", out kinds))
                    {
                        int integerKind = kinds.FindIndex(k => k.HiLevellDataFormat == "INTEGER");
                        int stringKind = kinds.FindIndex(k => k.HiLevellDataFormat == "STRING");
                        if (integerKind >= 0)
                            query.GenerateGenericAddress(PRESENCE_INSTANCEGUID, Static.BIG.GetEnvironmentAddressFromCustomIDName(customID, "CountPresence"), "CountPresence", kinds[integerKind].ID, true, -1, node);
                        if (stringKind >= 0)
                            query.GenerateGenericAddress(PRESENCE_INSTANCEGUID, Static.BIG.GetEnvironmentAddressFromCustomIDName(customID, "ListPresence"), "ListPresence", kinds[stringKind].ID, true, -1, node);
                    }
                }
                if (Delete)
                {
                    query.DeleteAddressesUnderTreeNode(node.ID);
                    node.Delete(usernameEdit);
                }
            }
            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "UpdateNodeAndAddressRelatedToEnvironment", e.Message);
            }
        }
        #endregion
        /// <summary>
        /// True when a card that opens this environment carries CISA data: a CISA environment, an
        /// environment related to another one, or one with a CISA device.
        /// </summary>
        public bool HasCISAInformation()
        {
            if (typeEnvironment == Enum.EnvironmentType.CISA || typeEnvironment == Enum.EnvironmentType.CISAArea
                || typeEnvironment == Enum.EnvironmentType.CISAZone || typeEnvironment == Enum.EnvironmentType.CISACategory
                || idRelatedEnvironment > 0)
                return true;
            SqlConnection cn = new SqlConnection();
            try
            {
                cn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM ENVIRONMENT_DEVICES"
                    + " INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID"
                    + " INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID"
                    + " WHERE ENVIRONMENT_DEVICES.ID_ENVIRONMENT = @ID_ENVIRONMENT AND KNOWN_DEVICES.MANUFACTURER = 'CISA'", cn);
                cmd.Parameters.AddWithValue("@ID_ENVIRONMENT", id);
                cn.Open();
                return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
            }
            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "HasCISAInformation", e.Message);
                return false;
            }
            finally
            {
                if (cn.State != ConnectionState.Closed) cn.Close();
            }
        }
    }
}
