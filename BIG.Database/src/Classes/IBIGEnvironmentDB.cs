/*
 * Declares the broad contract for an environment record. It groups status flags, four bus-linked
 * statuses (each with an InstanceGUID, an address, a bus action and an option), and
 * preconditioning settings for start and end. Both preconditioning groups have Previous_ mirrors
 * and a get-only Changed flag. Room-status addresses are reached through an array or through
 * indexed get/set methods. Two refresh methods take a BIGQuery by ref, and a fourth method updates
 * related nodes and addresses under four bool switches.
 */
namespace BIG.Database.Classes
{
    public interface IBIGEnvironmentDB
    {
        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool Delete(string CurrentUsernameEdit);

        #region Properties

        /// <summary>
        /// Enum-typed members are written with the fully qualified BIG.Static.Enum prefix, since no
        /// using directive brings that namespace in.
        /// </summary>
        BIG.Static.Enum.EnvironmentBackGroundState BackGroundState { get; set; }

        /// <summary>
        /// TypeAlarm and CustomerStaff have only getters and return concrete BIG...DB class types,
        /// so callers cannot assign them through this interface.
        /// </summary>
        BIGTypeAlarmDB TypeAlarm { get; }

        BIGCustomerStaffDB CustomerStaff { get; }

        string EnvironmentDescription { get; set; }

        int IDTimeSlotDefault { get; set; }

        BIG.Static.Enum.EnvironmentType TypeEnvironment { get; set; }

        BIG.Static.Enum.EnvironmentCategory Category { get; set; }

        string TemporarilyLockedUsername { get; set; }

        string TemporarilyLockedPCName { get; set; }

        string CustomDescription { get; set; }

        string NRoom { get; set; }

        string NBeds { get; set; }

        bool IsClean { get; set; }

        bool IsMinibarOK { get; set; }

        bool IsMaintenanceRequired { get; set; }

        bool IsRoomAvailable { get; set; }

        /// <summary>
        /// IsCleanAndMinibarOK has only a getter, unlike IsClean and IsMinibarOK, so it cannot be
        /// set through this interface.
        /// </summary>
        bool IsCleanAndMinibarOK { get; }

        string C1 { get; set; }

        string C2 { get; set; }

        string C3 { get; set; }

        string C4 { get; set; }

        string NotesForStaff { get; set; }

        string CustomSetting { get; set; }

        string InstanceGUID { get; set; }

        string InstanceGUIDCleaning { get; set; }

        string InstanceGUIDMinibar { get; set; }

        string InstanceGUIDMaintenanceRequired { get; set; }

        string InstanceGUIDRoomAvailable { get; set; }

        string AddressCleaning { get; set; }

        string AddressMinibar { get; set; }

        string AddressMaintenanceRequired { get; set; }

        string AddressRoomAvailable { get; set; }

        BIG.Static.Enum.CleanBusAction CleaningBusAction { get; set; }

        BIG.Static.Enum.CleanFrigobarBusAction MinibarBusAction { get; set; }

        BIG.Static.Enum.MaintenanceRequiredBusAction MaintenanceRequiredBusAction { get; set; }

        BIG.Static.Enum.RoomAvailableBusAction RoomAvailableBusAction { get; set; }

        BIG.Static.Enum.CleanOption OptionCleaning { get; set; }

        BIG.Static.Enum.CleanFrigobarOption OptionMinibar { get; set; }

        BIG.Static.Enum.MaintenanceRequiredOption OptionMaintenanceRequired { get; set; }

        BIG.Static.Enum.RoomAvailableOption OptionRoomAvailable { get; set; }

        int NumEntities { get; set; }

        bool PreConditioning { get; set; }

        int PreConditioning_Minutes { get; set; }

        BIG.Static.Enum.PreConditioningMode PreConditioning_Mode { get; set; }

        int PreConditioning_IDScenario { get; set; }

        string PreConditioning_Commands { get; set; }

        string SaltoAuthorisationNumber { get; set; }

        string OpenDoorsCommand { get; set; }

        /// <summary>
        /// PresenceList and PresenceCount are both get-only.
        /// </summary>
        string PresenceList { get; }

        int PresenceCount { get; }

        int NCityUp { get; set; }

        string UnitCode { get; set; }

        string Owner { get; set; }

        string Tenant { get; set; }

        BIG.Static.Enum.EtsTypeEnvironment EtsTypeEnvironment { get; set; }

        bool WorkingHourEnabled { get; set; }

        /// <summary>
        /// WorkingHourStart and WorkingHourEnd are strings, so the type enforces no time format.
        /// </summary>
        string WorkingHourStart { get; set; }

        string WorkingHourEnd { get; set; }

        int IDRelatedEnvironment { get; set; }

        /// <summary>
        /// RoomStatusAddresses is a settable array. The four methods below address it by an int
        /// Column instead.
        /// </summary>
        string[] RoomStatusAddresses { get; set; }

        string GetRoomStatusAddresses(int Column);

        void SetRoomStatusAddresses(int Column, string Value);

        /// <summary>
        /// The Value pair takes the same int Column as the address pair above, so the address and
        /// the value for a column are read and written through separate calls.
        /// </summary>
        string GetRoomStatusAddressesValue(int Column);

        void SetRoomStatusAddressesValue(int Column, string Value);

        #endregion

        #region Previous Properties

        /// <summary>
        /// Five Previous_ members mirror PreConditioning, _Minutes, _Mode, _IDScenario and
        /// _Commands with matching types.
        /// </summary>
        bool Previous_PreConditioning { get; set; }

        int Previous_PreConditioning_Minutes { get; set; }

        BIG.Static.Enum.PreConditioningMode Previous_PreConditioning_Mode { get; set; }

        int Previous_PreConditioning_IDScenario { get; set; }

        string Previous_PreConditioning_Commands { get; set; }

        /// <summary>
        /// PreConditioningChanged has only a getter, so callers cannot set it directly.
        /// </summary>
        bool PreConditioningChanged { get; }

        #endregion

        #region PreCondition

        bool PreConditioningEnd { get; set; }


        BIG.Static.Enum.PreConditioningEndActivation PreConditioningEnd_Activation { get; set; }

        BIG.Static.Enum.PreConditioningMode PreConditioningEnd_Mode { get; set; }

        int PreConditioningEnd_IDScenario { get; set; }

        string PreConditioningEnd_Commands { get; set; }

        /// <summary>
        /// These five Previous_ members mirror the five PreConditioningEnd members above, and
        /// PreConditioningEndChanged is get-only.
        /// </summary>
        bool Previous_PreConditioningEnd { get; set; }

        BIG.Static.Enum.PreConditioningEndActivation Previous_PreConditioningEnd_Activation { get; set; }

        BIG.Static.Enum.PreConditioningMode Previous_PreConditioningEnd_Mode { get; set; }

        int Previous_PreConditioningEnd_IDScenario { get; set; }

        string Previous_PreConditioningEnd_Commands { get; set; }

        bool PreConditioningEndChanged { get; }

        #endregion

        bool PreConditioningInProgress { get; set; }

        int IDScenarioOnCheckout { get; set; }

        #region Not Persistent Properties

        int CustomID { get; set; }

        #endregion

        /// <summary>
        /// Any implementing class meets this member through object.ToString or its own override.
        /// </summary>
        string ToString();

        /// <summary>
        /// BigQuery is passed by ref here and in the next method, so an implementation may replace
        /// the caller's BIGQuery reference, not only use it.
        /// </summary>
        void RefreshEnvironmentStatus(ref BIGQuery BigQuery);

        void UpdateRoomStatusValueOnManufacturer(ref BIGQuery BigQuery);

        /// <summary>
        /// Takes four independent bool switches. The signature places no constraint on which
        /// combinations a caller passes.
        /// </summary>
        void UpdateNodeAndAddressRelatedToEnvironment(bool Create,bool UpdateName,bool UpdateID,bool Delete); 

        #region Other External Properties

        string NRoomTranslated { get; set; }

        string CustomDescriptionTranslated { get; set; }

        #endregion

        string PMSNRoom { get; set; }

        int OracleCommonAccessID { get; set; }

    }
}
