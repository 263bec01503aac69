/*
 * Declares a stored device exposed to COM: identity and address data, access and notification
 * settings, thermostat, polling and ping options, price and firmware fields, commands run on valid
 * and invalid access, and descriptive text kept by int key. It adds two SaveChanges overloads
 * taking an IgnoreTimeStampOnUpdate flag to the usual save and delete members.
 */
using BIG.Static.Enum;
using BIG.Static;


namespace BIG.Database.Classes
{
    /// <summary>
    /// ComVisible(true) makes this interface visible to COM clients even where the assembly default
    /// hides types from COM.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public interface IBIGDeviceDB
    {
        #region ***     Database properties     ***

        int ID { get; set; }

        string UserNameEdit { get; set; }
        
        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        #endregion

        #region ***     Database methods     ***

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool SaveChanges(string CurrentUsernameEdit);

        bool Delete(string CurrentUsernameEdit);
        #endregion

        string InstanceGUID { get; set; }

        string Description { get; set; }

        string PhysicalAddress { get; set; }
        string AccessCode { get; set; }
        string GuestData { get; set; }
        string Notification { get; set; }

        string ServerConfirmation { get; set; }

        /// <summary>
        /// CostAccess is a float, while the price fields further down are double.
        /// </summary>
        float CostAccess { get; set; }

        int IDMelvetoDevice { get; set; }

        int IDMasterFunctionDefault { get; set; }

        int CheckoutForceSpeed { get; set; }

        int CheckoutDisabling { get; set; }

        bool MasterManaged { get; set; }

        bool CheckoutRestoreMasterSetpoint { get; set; }

        bool CheckoutRestoreMasterMode { get; set; }

        bool Reimported { get; set; }        

        /// <summary>
        /// Manufacturer, Vendor, ManufacturerSystem, DeviceFamily and ProgramVersion have getters
        /// only, so they cannot be assigned through this interface.
        /// </summary>
        string Manufacturer { get; }

        string Vendor { get; }
        string OrderNumber { get; set; }

        ManufacturerSystem ManufacturerSystem { get; }

        DeviceFamily DeviceFamily { get; }

        int ProgramVersion { get; }

        int GatewayKind { get; set; }

        string GatewayDescription { get; set; }

        int DeviceType { get; set; }

        int IDBigLogicValidAccess { get; set; }

        AccessStrategy AccessStrategy { get; set; }

        bool HandshakeEnabled { get; set; }

        bool Locked { get; set; }
        AccessNotificationMethod AccessNotificationMethod { get; set; }

        MAC_Release MAC2_FirmwareRelease { get; set; }

        bool MAC2_UseAsPOS { get; set; }

        bool MAC2_UseAsPBI { get; set; }

        bool MAC2_UseAsProgrammer { get; set; }

        bool MAC2_Enabled { get; set; }

        bool MAC2_TimeslotEnabled { get; set; }

        double MAC2_Price1 { get; set; }

        double MAC2_Price2 { get; set; }

        double MAC2_Price3 { get; set; }

        double MAC2_Price4 { get; set; }

        /// <summary>
        /// Polling and ping each pair an enable flag with an int delay whose unit the type does not
        /// fix.
        /// </summary>
        bool PollingEnabled { get; set; }
        int PollingDelay { get; set; }

        int BlueWave_MinRSSI { get; set; }
        int BlueWave_TagCodeSecondsDelay { get; set; }

        bool ThermostatA_NeutralZone { get; set; }

        bool ThermostatB_NeutralZone { get; set; }

        bool MultipleAccessDevice { get; set; }

        /// <summary>
        /// Commands for valid and invalid access are strings, and each outcome also has an int
        /// scenario ID.
        /// </summary>
        string ValidAccessCommands { get; set; }

        string InvalidAccessCommands { get; set; }

        int ValidAccessIDScenario { get; set; }

        int InvalidAccessIDScenario { get; set; }

        bool EnablePing { get; set; }

        int PingDelay { get; set; }

        int CustomID { get; set; }

        int BlumotixKeypadTotalMemory { get; set; }

        int BlumotixKeypadUsedMemory { get; set; }

        int BlumotixKeypadFreeMemory { get; set; }

        DeviceEntranceExit EntranceExit { get; set; }

        int MaxNBlocksForRangeRead { get; set; }

        string Command1 { get; set; }
        string Command2 { get; set; }

        int BACNETID { get; set; }

        CISALockType CISAType { get; set; }

        bool Active { get; set; }

        string DahuaUsername { get; set; }

        string DahuaPassword { get; set; }

        DeviceSwapReturnStrategy SwapReturnStrategy { get; set; }

        int Time1 { get; set; }

        bool UseSlat { get; set; }

        ThermostatProportional3Speed Proportional3Speed { get; set; }

        /// <summary>
        /// This flag is set-only: it can be assigned through the interface but never read back.
        /// </summary>
        bool IsEkinex { set; }

        string FriendlyName { get; set; }

        ThermostatOperation ThermostatOperation { get; set; }

        
        /// <summary>
        /// Descriptions are kept per int key; the second argument is optional text used when the
        /// key is not found.
        /// </summary>
        string GetCustomDescription(int Key, string EndTextIfNotFound = "");

        void SetCustomDescription(int Key, string Value);
        /// <summary>
        /// With IgnoreTimeStampOnUpdate there are four SaveChanges overloads; the out-parameter
        /// ones need the out keyword at the call, so SaveChanges(user, true) can only bind to this
        /// one.
        /// </summary>
        bool SaveChanges(string CurrentUsernameEdit, bool IgnoreTimeStampOnUpdate);

        bool SaveChanges(string CurrentUsernameEdit, bool IgnoreTimeStampOnUpdate, out string ExceptionMessage);
    }
}
