/*
 * Holds one device record in memory, writes it to the DEVICES table and builds a field-by-field
 * change trace for the audit log. Property setters store values, most strings after
 * DelphiValueToString, and the MAC2_FirmwareRelease setter also rewrites the three MAC2 usage
 * flags. UpdatePreviousValues copies the live values into the previous_ fields.
 * GetSaveChangesTraceNotes compares the two sets to produce the trace text, and SaveChanges uses
 * that text to decide whether an UPDATE runs. SaveChanges inserts or updates the row, with an
 * optional timestamp condition, upserts every custom description, and then takes a new snapshot.
 * Delete clears the linked rows before the device row and resets fi to -1, so the snapshot, fi,
 * timeStamp and usernameEdit are the state these steps share.
 */
using BIG.Static;
using BIG.Static.Enum;
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using BlackBox = BIG.Static.Enum.BlackBox;
using Gateways = BIG.Static.Gateways;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Exposed to COM with no generated class interface, so COM callers reach the members only
    /// through IBIGDeviceDB. New public members need to be on that interface to be visible there.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class BIGDeviceDB : BIGAbstractClassDB, IBIGDeviceDB
    {
        /// <summary>
        /// Devices order by physical address. When both addresses pass the KNX validity check they
        /// are compared as numbers. Otherwise they are compared as plain strings.
        /// </summary>
        public override int CompareTo(object obj)
        {
            // The as cast yields null both for a null argument and for an object of another type,
            // so a single check covers both cases. An instance of a class derived from BIGDeviceDB
            // passes the cast and is compared by address like any other device.
            var deviceToCompare = obj as BIGDeviceDB;

            if (deviceToCompare != null)
            {
                // Both sides must be valid before the numeric path is taken. One valid and one
                // invalid address falls through to the string comparison.
                bool isValidSourceAddress = Gateways.KNX.IsValidPhysicalAddress(PhysicalAddress);
                bool isValidDestAddress = Gateways.KNX.IsValidPhysicalAddress(deviceToCompare.PhysicalAddress);

                // Example: "1.1.9" against "1.1.10" takes this branch when both addresses pass the
                // check, and the order comes from the integers PhysicalAddressToInt returns. The
                // string branch would put "1.1.10" first, because at the first character where the
                // texts differ '1' sorts before '9'.
                if (isValidSourceAddress && isValidDestAddress)
                {
                    int sourceAddress = Gateways.KNX.PhysicalAddressToInt(PhysicalAddress);
                    int destAddress = Gateways.KNX.PhysicalAddressToInt(deviceToCompare.PhysicalAddress);

                    // Comparing the two integers, rather than subtracting one from the other,
                    // keeps the result to -1, 0 or 1 and cannot overflow, whatever range
                    // PhysicalAddressToInt returns.
                    if (sourceAddress < destAddress)
                    {
                        return -1;
                    }
                    else
                    {
                        // Equal addresses give 0, so two devices that share an address tie.
                        // Array.Sort and List.Sort are not stable and may return tied devices in
                        // either order.
                        return sourceAddress == destAddress ? 0 : 1;
                    }
                }
                else
                {
                    // String ordering is used whenever either address fails the KNX check, so
                    // mixed or free-form addresses still get an order.
                    return PhysicalAddress.CompareTo(deviceToCompare.PhysicalAddress);
                }
            }
            else
            {
                // Any argument that is not a BIGDeviceDB, including null, is rejected here rather
                // than given an order.
                throw new ArgumentException("Object is not a BIGDeviceDB");
            }
        }

        #region Proprietà pubbliche
        public string InstanceGUID
        {
            
            get
            {
                return instanceGUID;
            }
            set
            {
                // String setters pass through DelphiValueToString, so values arriving from COM or
                // Delphi callers are normalised before they are stored and compared for the trace.
                instanceGUID = Conversion.DelphiValueToString(value);
            }
        }
        /// <summary>
        /// Written into both SQL statements as an N-prefixed literal built with StrToSQL, not
        /// through a parameter. GetCustomDescription falls back to this value, and GetTraceKeywords
        /// places it second after the address.
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description =Conversion.DelphiValueToString(value);
            }
        }
        public string PhysicalAddress
        {
            get
            {
                return physicalAddress;
            }
            set
            {
                physicalAddress = Conversion.DelphiValueToString(value) ;
            }
        }
        public string AccessCode
        {
            get
            {
                return accessCode;
            }
            set
            {
                accessCode = Conversion.DelphiValueToString(value);
            }
        }
        public string GuestData
        {
            get
            {
                return guestData;
            }
            set
            {
                guestData =Conversion.DelphiValueToString(value) ;
            }
        }
        /// <summary>
        /// Lookup falls back in three steps: the exact key, then key 0 with the suffix appended,
        /// then the plain description with the suffix. Example: key 2 missing, key 0 = "Room",
        /// suffix " (2)" gives "Room (2)". With key 0 missing too, description "Door" gives "Door
        /// (2)".
        /// </summary>
        public string GetCustomDescription(int Key,string EndTextIfNotFound="")
        {
            // Calling ToString on a stored value is the step here that can throw, for example when
            // a stored value is null. The catch below handles it.
            try
            {
                // Asking for key 0 itself when it is absent skips the key-0 step and goes straight
                // to the description plus suffix.
                if (customDescriptions.ContainsKey(Key))
                    return customDescriptions[Key].ToString();
                else if (Key>0 && customDescriptions.ContainsKey(0))
                    return customDescriptions[0].ToString()+ EndTextIfNotFound;
                else return description + EndTextIfNotFound;
            }
            catch(Exception ex)
            {
                // Any failure is logged and an empty string is returned, so callers never see an
                // exception from this lookup.
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "GetCustomDescription", ex.Message);                
                // Returning "" instead of the description means a failure looks the same to the
                // caller as an entry that was set to empty text.
                return "";
            }
        }

        /// <summary>
        /// Keys are int values boxed by the Hashtable, and values are the normalised strings from
        /// SetCustomDescription. Key 0 is the fallback in GetCustomDescription and key 1 feeds the
        /// trace keywords. The field is private and nothing in the class removes an entry, so a key
        /// stays once it is set.
        /// </summary>
        Hashtable customDescriptions = new Hashtable();
        /// <summary>
        /// Adds the key or overwrites it. The value is normalised like the other string properties
        /// and is written to DEVICES_CUSTOM_DESCRIPTIONS on the next SaveChanges.
        /// </summary>
        public void SetCustomDescription(int Key, string Value)
        {                       
            // The existence check keeps Hashtable.Add from throwing on a key that is already
            // present.
            if (customDescriptions.ContainsKey(Key))                     
                this.customDescriptions[Key] = Conversion.DelphiValueToString(Value);                          
            else customDescriptions.Add(Key, Conversion.DelphiValueToString(Value));            
        }
        /// <summary>
        /// A float written as a literal through Conversion.FloatToSQL. The trace compares it
        /// exactly, so any change in its binary value counts as an edit and triggers an UPDATE.
        /// </summary>
        public float CostAccess
        {
            get
            {
                return costAccess;
            }
            set
            {
                costAccess = value;
            }
        }
        /// <summary>
        /// Written as a plain integer literal into ID_MELVETO_DEVICE on both paths and traced under
        /// that column name.
        /// </summary>
        public int IDMelvetoDevice
        {
            get
            {
                return idMelvetoDevice;
            }
            set
            {
                idMelvetoDevice = value;
            }
        }
        /// <summary>
        /// Defaults to 0, the same as its snapshot field. It is written as an integer literal into
        /// ID_MASTERFUNCTIONDEFAULT.
        /// </summary>
        public int IDMasterFunctionDefault
        {
            get
            {
                return idMasterFunctionDefault;
            }
            set
            {
                idMasterFunctionDefault = value;
            }
        }
        public int MasterFunctionThermostatAB
        {
            get
            {
                return masterFunctionThermostatAB;
            }
            set
            {
                masterFunctionThermostatAB = value;
            }
        }

        /// <summary>
        /// Both checkout integers are concatenated into the SQL text as literals and traced under
        /// CHECKOUT_FORCESPEED and CHECKOUT_DISABLING.
        /// </summary>
        public int CheckoutForceSpeed
        {
            get
            {
                return checkoutForceSpeed;
            }
            set
            {
                checkoutForceSpeed = value;
            }
        }
        public int CheckoutDisabling
        {
            get
            {
                return checkoutDisabling;
            }
            set
            {
                checkoutDisabling = value;
            }
        }
        /// <summary>
        /// Booleans go to the database through GetBitFromBoolean. MASTER_MANAGED and the other bit
        /// columns receive its result, not the words True or False.
        /// </summary>
        public bool MasterManaged
        {
            get
            {
                return masterManaged;
            }
            set
            {
                masterManaged = value;
            }
        }
        public bool CheckoutRestoreMasterSetpoint
        {
            get
            {
                return checkoutRestoreMasterSetpoint;
            }
            set
            {
                checkoutRestoreMasterSetpoint = value;
            }
        }
        public bool CheckoutRestoreMasterMode
        {
            get
            {
                return checkoutRestoreMasterMode;
            }
            set
            {
                checkoutRestoreMasterMode = value;
            }
        }
        public string ServerConfirmation
        {
            get
            {
                return serverConfirmation;
            }
            set
            {
                serverConfirmation = Conversion.DelphiValueToString(value);
            }
        }
        /// <summary>
        /// Inserted and updated as a bit and compared in the trace under REIMPORTED like the other
        /// flags.
        /// </summary>
        public bool Reimported
        {
            get
            {
                return reimported;
            }
            set
            {
                reimported = value;
            }
        }
        public string Manufacturer
        {
            get
            {
                return manufacturer;
            }
            set
            {
                manufacturer =Conversion.DelphiValueToString(value);
            }
        }
        public string Vendor
        {
            get
            {
                return vendor;
            }
            set
            {
                vendor = Conversion.DelphiValueToString(value);
            }
        }
        //Non utilizzata in DB
        public ManufacturerSystem ManufacturerSystem
        {
            get
            {
                return manufacturerSystem;
            }
            set
            {
                manufacturerSystem = value;
            }
        }
        //Non utilizzata in DB
        public DeviceFamily DeviceFamily
        {
            get
            {
                return deviceFamily;
            }
            set
            {
                deviceFamily = value;
            }
        }
        // Non utilizzata in DB
        public int ProgramVersion
        {
            get
            {
                return programVersion;
            }
            set
            {
                programVersion = value;
            }
        }
        // Non utilizzata in DB
        public string GatewayDescription
        {
            get
            {
                return gatewayDescription;
            }
            set
            {
                gatewayDescription = value;
            }
        }
        /// <summary>
        /// A positive value makes Delete flag the matching BIGLOGICS row, and Delete then sets this
        /// field to -1. A value of 0 or the default -1 skips that step.
        /// </summary>
        public int IDBigLogicValidAccess
        {
            get
            {
                return idBigLogicValidAccess;
            }
            set
            {
                idBigLogicValidAccess = value;
            }
        }
        /// <summary>
        /// Enum properties are written as their integer casts, so the numbers behind the
        /// AccessStrategy members are what the column holds. Renumbering the members would change
        /// the meaning of rows that are already stored.
        /// </summary>
        public AccessStrategy AccessStrategy
        {
            get
            {
                return accessStrategy;
            }
            set
            {
                accessStrategy = value;
            }
        }
        /// <summary>
        /// Defaults to true, as does its snapshot field, so a new device is inserted with
        /// handshaking on unless this is cleared first.
        /// </summary>
        public bool HandshakeEnabled
        {
            get
            {
                return handshakeEnabled;
            }
            set
            {
                handshakeEnabled = value;
            }
        }
        public AccessNotificationMethod AccessNotificationMethod
        {
            get
            {
                return accessNotificationMethod;
            }
            set
            {
                accessNotificationMethod = value;
            }
        }
        /// <summary>
        /// Stored as a bit in LOCKED. In the UPDATE it is written before ACCESS_STRATEGY, while the
        /// INSERT lists it after NOTIFICATION_METHOD; either order works because each column is
        /// named.
        /// </summary>
        public bool Locked
        {
            get
            {
                return locked;
            }
            set
            {
                locked = value;
            }
        }

        // Non utilizzata in DB
        public bool IsEkinex
        {
            // There is no getter. The value is never saved, traced or copied into the snapshot, so
            // it lasts only for this instance and only the MAC2_FirmwareRelease setter reads it.
            set
            {
                isEkinex = value;
            }
        }

        public string FriendlyName
        {
            get
            {
                return friendlyName;
            }
            set
            {
                friendlyName = value;
            }
        }

        /// <summary>
        /// Persisted as its integer cast in THERMOSTAT_OPERATION and traced under that name.
        /// </summary>
        public ThermostatOperation ThermostatOperation
        {
            get
            {
                return thermostatOperation;
            }
            set
            {
                thermostatOperation = value;
            }
        }

        /// <summary>
        /// This setter reads isEkinex and deviceFamily. Set IsEkinex and DeviceFamily first, or the
        /// usage flags are derived from stale values.
        /// </summary>
        public MAC_Release MAC2_FirmwareRelease
        {
            get
            {
                return mac2_FirmwareRelease;
            }
            set
            {
                // The new release is stored before any flag is derived, so the branches below test
                // the incoming value, not the earlier one.
                mac2_FirmwareRelease = value;
                // Distinzione tra sistema MAC2 e Ekinex
                if (isEkinex)
                {
                    // On Ekinex, only ReleaseDevice touches the flags. It clears the programmer
                    // flag, and cards lose both POS and PBI, while keypads lose POS and gain PBI.
                    // Other families keep their current POS and PBI values.
                    if (mac2_FirmwareRelease == MAC_Release.ReleaseDevice)
                    {
                        // Example: an Ekinex card with POS, PBI and programmer all on that is set
                        // to ReleaseDevice ends with all three off.
                        mac2_UseAsProgrammer = false;
                        if (deviceFamily == DeviceFamily.Card)
                        {
                            mac2_UseAsPOS = false;
                            mac2_UseAsPBI = false;
                        }
                        else if (deviceFamily == DeviceFamily.Keypad)
                        {
                            mac2_UseAsPOS = false;
                            // Example: an Ekinex keypad set to ReleaseDevice ends with POS off,
                            // PBI on and programmer off, whatever the flags were before.
                            mac2_UseAsPBI = true;
                        }
                    }
                }
                else
                {
                    // Outside Ekinex, these four releases never act as POS or programmer. Setting
                    // MAC2_UseAsPOS after this setter still overrides the result.
                    if ((mac2_FirmwareRelease == MAC_Release.NoFirmware) ||
                        (mac2_FirmwareRelease == MAC_Release.ReleaseDevice) ||
                        (mac2_FirmwareRelease == MAC_Release.ReleaseDoor) ||
                        (mac2_FirmwareRelease == MAC_Release.ReleaseWinLocker))
                    {
                        // Example: outside Ekinex, a device with POS and programmer on that is set
                        // to ReleaseWinLocker ends with both off, and PBI keeps its earlier value.
                        mac2_UseAsPOS = false;
                        mac2_UseAsProgrammer = false;
                    }
                    // A door release forces PBI on, but nothing here turns PBI off for the other
                    // releases.
                    if (mac2_FirmwareRelease == MAC_Release.ReleaseDoor)
                    {
                        // Example: ReleaseDoor passes both checks, so it ends with POS off,
                        // programmer off and PBI on.
                        mac2_UseAsPBI = true;
                    }
                    // A POS release turns the POS flag on and leaves PBI and the programmer flag
                    // as they were.
                    if (mac2_FirmwareRelease == MAC_Release.ReleasePOS)
                    {
                        // ReleasePOS is not in the first list. A device switched from a door
                        // release to ReleasePOS therefore keeps PBI on and keeps its programmer
                        // flag.
                        mac2_UseAsPOS = true;
                    }
                }
            }
        }
        /// <summary>
        /// When a row is loaded by setting properties, setting the release first and the flags
        /// after it keeps the stored flags. The reverse order lets the release setter overwrite
        /// them.
        /// </summary>
        public bool MAC2_UseAsPOS
        {
            get
            {
                return mac2_UseAsPOS;
            }
            set
            {
                mac2_UseAsPOS = value;
            }
        }
        public bool MAC2_UseAsPBI
        {
            get
            {
                return mac2_UseAsPBI;
            }
            set
            {
                mac2_UseAsPBI = value;
            }
        }
        public bool MAC2_UseAsProgrammer
        {
            get
            {
                return mac2_UseAsProgrammer;
            }
            set
            {
                mac2_UseAsProgrammer = value;
            }
        }
        /// <summary>
        /// MAC2_Enabled and MAC2_TimeslotEnabled both default to true, matching their snapshot
        /// fields, and are written as bits.
        /// </summary>
        public bool MAC2_Enabled
        {
            get
            {
                return mac2_Enabled;
            }
            set
            {
                mac2_Enabled = value;
            }
        }
        public bool MAC2_TimeslotEnabled
        {
            get
            {
                return mac2_TimeslotEnabled;
            }
            set
            {
                mac2_TimeslotEnabled = value;
            }
        }
        /// <summary>
        /// The four prices are doubles written with FloatToSQL and compared exactly in the trace. A
        /// recalculated price that differs only in its last binary digit still counts as a change.
        /// </summary>
        public double MAC2_Price1
        {
            get
            {
                return mac2_Price1;
            }
            set
            {
                mac2_Price1 = value;
            }
        }
        public double MAC2_Price2
        {
            get
            {
                return mac2_Price2;
            }
            set
            {
                mac2_Price2 = value;
            }
        }
        public double MAC2_Price3
        {
            get
            {
                return mac2_Price3;
            }
            set
            {
                mac2_Price3 = value;
            }
        }
        public double MAC2_Price4
        {
            get
            {
                return mac2_Price4;
            }
            set
            {
                mac2_Price4 = value;
            }
        }
        /// <summary>
        /// Written as the POLLING_ENABLED bit. It is independent of PollingDelay, which is stored
        /// whether or not polling is on.
        /// </summary>
        public bool PollingEnabled
        {
            get
            {
                return pollingEnabled;
            }
            set
            {
                pollingEnabled = value;
            }
        }
        /// <summary>
        /// The default of 120 equals the snapshot default, so a new instance shows no POLLING_DELAY
        /// difference until this is changed.
        /// </summary>
        public int PollingDelay
        {
            get
            {
                return pollingDelay;
            }
            set
            {
                pollingDelay = value;
            }
        }
        /// <summary>
        /// The INSERT names BlueWave_MinRSSI before BlueWave_TagCodeSecondsDelay and supplies the
        /// values in the same order, so the column list and the value list have to be edited
        /// together.
        /// </summary>
        public int BlueWave_MinRSSI
        {
            get
            {
                return blueWave_minRSSI;
            }
            set
            {
                blueWave_minRSSI = value;
            }
        }
        public int BlueWave_TagCodeSecondsDelay
        {
            get
            {
                return blueWave_tagCodeSecondsDelay;
            }
            set
            {
                blueWave_tagCodeSecondsDelay = value;
            }
        }
        /// <summary>
        /// The neutral-zone flags for A and B are stored and traced separately. Setting one never
        /// changes the other.
        /// </summary>
        public bool ThermostatA_NeutralZone
        {
            get
            {
                return thermostatA_NeutralZone;
            }
            set
            {
                thermostatA_NeutralZone = value;
            }
        }
        public bool ThermostatB_NeutralZone
        {
            get
            {
                return thermostatB_NeutralZone;
            }
            set
            {
                thermostatB_NeutralZone = value;
            }
        }
        /// <summary>
        /// Normalised by the setter, then written as a single-quoted StrToSQL literal into
        /// NOTIFICATION, not through a parameter.
        /// </summary>
        public string Notification
        {
            get
            {
                return notification;
            }
            set
            {
                notification =Conversion.DelphiValueToString(value);
            }
        }
        /// <summary>
        /// Stored as the MULTIPLE_ACCESS_DEVICE bit right after the notification text in both
        /// statements.
        /// </summary>
        public bool MultipleAccessDevice
        {
            get
            {
                return multipleAccessDevice;
            }
            set
            {
                multipleAccessDevice = value;
            }
        }
        /// <summary>
        /// The command strings default to empty and the scenario IDs to -1, and these values are
        /// what a new row is inserted with if they are never set.
        /// </summary>
        string validAccessCommands = "";
        /// <summary>
        /// Written as a quoted StrToSQL literal. An empty string stores empty text in
        /// VALID_ACCESS_COMMANDS, not NULL.
        /// </summary>
        public string ValidAccessCommands
        {
            get
            {
                return validAccessCommands;
            }
            set
            {
                validAccessCommands = Conversion.DelphiValueToString(value);
            }
        }
        string invalidAccessCommands = "";
        /// <summary>
        /// Same handling as ValidAccessCommands, written to INVALID_ACCESS_COMMANDS.
        /// </summary>
        public string InvalidAccessCommands
        {
            get
            {
                return invalidAccessCommands;
            }
            set
            {
                invalidAccessCommands =Conversion.DelphiValueToString(value);
            }
        }
        int validAccessIDScenario = -1;
        /// <summary>
        /// Concatenated as an integer, so the default of -1 is stored as is when no scenario is
        /// chosen.
        /// </summary>
        public int ValidAccessIDScenario
        {
            get
            {
                return validAccessIDScenario;
            }
            set
            {
                validAccessIDScenario = value;
            }
        }
        int invalidAccessIDScenario = -1;
        public int InvalidAccessIDScenario
        {
            get
            {
                return invalidAccessIDScenario;
            }
            set
            {
                invalidAccessIDScenario = value;
            }
        }
        /// <summary>
        /// Compared in the trace and copied into the snapshot, but neither SQL statement in this
        /// class names a GATEWAY_KIND column.
        /// </summary>
        public int GatewayKind
        {
            get
            {
                return gatewayKind;
            }
            set
            {
                gatewayKind = value;
            }
        }
        public int DeviceType
        {
            get
            {
                return deviceType;
            }
            set
            {
                deviceType = value;
            }
        }
        /// <summary>
        /// Concatenated straight into both statements as an integer. It defaults to 0 with
        /// EnablePing off.
        /// </summary>
        public int PingDelay
        {
            get
            {
                return pingDelay;
            }
            set
            {
                pingDelay = value;
            }
        }
        public bool EnablePing
        {
            get
            {
                return enablePing;
            }
            set
            {
                enablePing = value;
            }
        }
        /// <summary>
        /// Starts at -1. After an insert it equals the new row's identity. Any later value set here
        /// is written to CUSTOM_ID by the next UPDATE.
        /// </summary>
        public int CustomID
        {
            get
            {
                return customID;
            }
            set
            {
                customID = value;
            }
        }
        /// <summary>
        /// The three keypad memory counts are stored and traced independently. Nothing here keeps
        /// used plus free equal to total.
        /// </summary>
        public int BlumotixKeypadTotalMemory
        {
            get
            {
                return blumotixKeypadTotalMemory;
            }
            set
            {
                blumotixKeypadTotalMemory = value;
            }
        }
        public int BlumotixKeypadUsedMemory
        {
            get
            {
                return blumotixKeypadUsedMemory;
            }
            set
            {
                blumotixKeypadUsedMemory = value;
            }
        }
        public int BlumotixKeypadFreeMemory
        {
            get
            {
                return blumotixKeypadFreeMemory;
            }
            set
            {
                blumotixKeypadFreeMemory = value;
            }
        }
        /// <summary>
        /// Persisted as the integer cast of the enum in ENTRANCE_EXIT. The default is Nothing.
        /// </summary>
        public DeviceEntranceExit EntranceExit
        {
            get
            {
                return entranceExit;
            }
            set
            {
                entranceExit = value;
            }
        }
        /// <summary>
        /// Defaults to 60, which is also the snapshot default. It is written as an integer in both
        /// statements.
        /// </summary>
        public int MaxNBlocksForRangeRead
        {
            get
            {
                return maxNBlocksForRangeRead;
            }
            set
            {
                maxNBlocksForRangeRead = value;
            }
        }
        public string Command1
        {
            get
            {
                return command1;
            }
            set
            {
                command1 = value;
            }
        }
        public string Command2
        {
            get
            {
                return command2;
            }
            set
            {
                command2 = value;
            }
        }
        /// <summary>
        /// Defaults to -1 and is written to BACNET_ID as a plain integer.
        /// </summary>
        public int BACNETID
        {
            get
            {
                return bacnetID;
            }
            set
            {
                bacnetID = value;
            }
        }
        /// <summary>
        /// Defaults to true, so a new device is inserted as active unless this is cleared before
        /// the first save.
        /// </summary>
        public bool Active
        {
            get
            {
                return active;
            }
            set
            {
                active = value;
            }
        }
        // Non utilizzata in DB
        public string OrderNumber
        {
            get
            {
                return orderNumber;
            }
            set
            {
                orderNumber = value;
            }
        }

        /// <summary>
        /// Written as the integer cast in CISA_TYPE. The default is Standard on both the live and
        /// the snapshot side.
        /// </summary>
        public CISALockType CISAType
        {
            get
            {
                return cisaType;
            }
            set
            {
                cisaType = value;
            }
        }

        /// <summary>
        /// Concatenated as an integer into TIME1 on both paths.
        /// </summary>
        public int Time1
        {
            get
            {
                return time1;
            }
            set
            {
                time1 = value;
            }
        }

        /// <summary>
        /// Stored as the USE_SLAT bit through GetBitFromBoolean.
        /// </summary>
        public bool UseSlat
        {
            get
            {
                return useSlat;
            }
            set
            {
                useSlat = value;
            }
        }

        /// <summary>
        /// Written as an integer cast to PROPORTIONAL_3V, the same name the trace uses.
        /// </summary>
        public ThermostatProportional3Speed Proportional3Speed
        {
            get
            {
                return proportional3speed;
            }
            set
            {
                proportional3speed = value;
            }
        }

        public string DahuaUsername
        {
            get
            {
                return dahuaUsername;
            }
            set
            {
                dahuaUsername = value;
            }
        }

        public string DahuaPassword
        {
            get
            {
                return dahuaPassword;
            }
            set
            {
                dahuaPassword = value;
            }
        }

        /// <summary>
        /// The backing field is swapStrategy. The column is SWAP_RETURN_STRATEGY, but the trace
        /// labels the change SWAP_STRATEGY.
        /// </summary>
        public DeviceSwapReturnStrategy SwapReturnStrategy
        {
            get
            {
                return swapStrategy;
            }
            set
            {
                swapStrategy = value;
            }
        }

        #endregion

        #region Variabili private
        /// <summary>
        /// Live values behind the properties. Their initial values are what an INSERT writes for
        /// any property that was never set, for example 60 for MaxNBlocksForRangeRead and true for
        /// Active.
        /// </summary>
        string description = "";
        string instanceGUID = "";
        string physicalAddress = "";
        string accessCode = "";
        string guestData = "";       
        float costAccess = 0;
        int idMelvetoDevice = 0;
        int idMasterFunctionDefault = 0;
        /// <summary>
        /// Defaults of -1 on several numeric fields mark a value as not set. They are written to
        /// the database as -1, not as NULL.
        /// </summary>
        int masterFunctionThermostatAB = -1;
        int checkoutForceSpeed = 0;
        int checkoutDisabling = 0;
        bool masterManaged = false;
        bool checkoutRestoreMasterSetpoint = false;
        bool checkoutRestoreMasterMode = false;
        string serverConfirmation = "";
        bool reimported = false;
        string manufacturer = "";
        string vendor = "";
        /// <summary>
        /// Not written to DEVICES. Delete compares it with Modbus and Webserver to choose the extra
        /// tree node and address cleanup.
        /// </summary>
        ManufacturerSystem manufacturerSystem = ManufacturerSystem.CalraViaScs;
        /// <summary>
        /// Read by the MAC2_FirmwareRelease setter in the Ekinex branch to tell cards from keypads.
        /// Other families leave the POS and PBI flags alone.
        /// </summary>
        DeviceFamily deviceFamily = DeviceFamily.None;
        int programVersion = -1;
        string gatewayDescription = "";
        int idBigLogicValidAccess = -1;
        int gatewayKind = 0;
        int deviceType = 0;
        bool locked = false;
        AccessStrategy accessStrategy = AccessStrategy.MasterOrSlave;
        bool handshakeEnabled = true;
        AccessNotificationMethod accessNotificationMethod = AccessNotificationMethod.Proprietary;
        /// <summary>
        /// A field initialiser does not run the property setter, so the default NoFirmware does not
        /// trigger the flag rules. Only assignments through MAC2_FirmwareRelease do.
        /// </summary>
        MAC_Release mac2_FirmwareRelease = MAC_Release.NoFirmware;
        bool mac2_Enabled = true;
        bool mac2_TimeslotEnabled = true;
        bool mac2_UseAsPOS = false;
        bool mac2_UseAsPBI = false;
        bool mac2_UseAsProgrammer = false;
        double mac2_Price1 = 0;
        double mac2_Price2 = 0;
        double mac2_Price3 = 0;
        double mac2_Price4 = 0;
        bool pollingEnabled = false;
        int pollingDelay = 120;
        int blueWave_tagCodeSecondsDelay = 0;
        int blueWave_minRSSI = 0;
        bool thermostatA_NeutralZone = false;
        bool thermostatB_NeutralZone = false;
        string notification = "";
        bool multipleAccessDevice = false;
        bool enablePing = false;
        /// <summary>
        /// Stays -1 until the insert path sets it to the new row's identity.
        /// </summary>
        int customID = -1;

        int blumotixKeypadTotalMemory = -1;
        int blumotixKeypadFreeMemory = -1;
        int blumotixKeypadUsedMemory = -1;
        int maxNBlocksForRangeRead = 60;
        string command1 = "";
        string command2 = "";
        int bacnetID = -1;
        bool active = true;
        int pingDelay = 0;
        DeviceEntranceExit entranceExit = DeviceEntranceExit.Nothing;
        CISALockType cisaType = CISALockType.Standard;
        string dahuaUsername = "";
        string dahuaPassword = "";
        DeviceSwapReturnStrategy swapStrategy = DeviceSwapReturnStrategy.Nothing;

        /// <summary>
        /// Set only through the write-only IsEkinex property and read only by the
        /// MAC2_FirmwareRelease setter.
        /// </summary>
        bool isEkinex = false;
        int time1 = 0;
        bool useSlat = false;
        ThermostatProportional3Speed proportional3speed = ThermostatProportional3Speed.R3;
        string friendlyName = "";
        string orderNumber = "";
        ThermostatOperation thermostatOperation = ThermostatOperation.OnOff;

        // Variabili di appoggio per tracciamento modifiche
        string previous_description = "";
        /// <summary>
        /// Each previous_ field shadows one traced live field and starts from that field's default,
        /// for example 120 for the polling delay and true for handshake and MAC2_Enabled. A fresh
        /// instance therefore compares equal in the trace until a property is set.
        /// </summary>
        string previous_instanceGUID = "";
        string previous_physicalAddress = "";
        string previous_accessCode = "";
        string previous_guestData = "";
        /// <summary>
        /// This holds a copy of the custom descriptions, not the same Hashtable, so later edits to
        /// customDescriptions do not move the baseline.
        /// </summary>
        Hashtable previous_customDescriptions = new Hashtable();
        float previous_costAccess = 0;
        int previous_idMelvetoDevice = 0;
        int previous_idMasterFunctionDefault = 0;
        int previous_checkoutForceSpeed = 0;
        int previous_checkoutDisabling = 0;
        bool previous_masterManaged = false;
        bool previous_checkoutRestoreMasterSetpoint = false;
        bool previous_checkoutRestoreMasterMode = false;
        string previous_serverConfirmation = "";
        bool previous_reimported = false;
        int previous_idBigLogicValidAccess = -1;
        AccessStrategy previous_accessStrategy = AccessStrategy.MasterOrSlave;
        bool previous_handshakeEnabled = true;
        AccessNotificationMethod previous_accessNotificationMethod = AccessNotificationMethod.Proprietary;
        bool previous_locked = false;
        MAC_Release previous_mac2_FirmwareRelease = MAC_Release.NoFirmware;
        bool previous_mac2_Enabled = true;
        bool previous_mac2_TimeslotEnabled = true;
        bool previous_mac2_UseAsPOS = false;
        bool previous_mac2_UseAsPBI = false;
        bool previous_mac2_UseAsProgrammer = false;
        double previous_mac2_Price1 = 0;
        double previous_mac2_Price2 = 0;
        double previous_mac2_Price3 = 0;
        double previous_mac2_Price4 = 0;
        bool previous_pollingEnabled = false;
        int previous_pollingDelay = 120;
        int previous_blueWave_tagCodeSecondsDelay = 0;
        int previous_blueWave_minRSSI = 0;
        bool previous_thermostatA_NeutralZone = false;
        bool previous_thermostatB_NeutralZone = false;
        string previous_notification = "";
        bool previous_multipleAccessDevice = false;
        string previous_validAccessCommands = "";
        string previous_invalidAccessCommands = "";
        int previous_validAccessIDScenario = -1;
        int previous_invalidAccessIDScenario = -1;
        int previous_GatewayKind = 0;
        string previous_GatewayDescription = "";
        int previous_DeviceType = 0;
        bool previous_EnablePing = false;
        int previous_PingDelay = 0;
        int previous_CustomID = -1;

        int previous_BlumotixKeypadTotalMemory = -1;
        int previous_BlumotixKeypadFreeMemory = -1;
        int previous_BlumotixKeypadUsedMemory = -1;
        DeviceEntranceExit previous_entranceExit = DeviceEntranceExit.Nothing;
        CISALockType previous_cisaType = CISALockType.Standard;
        int previous_maxNBlocksForRangeRead = 60;
        string previous_Command1 = "";
        string previous_Command2 = "";
        int previous_bacnetID = -1;
        bool previous_active = true;
        string previous_dahuaUsername = "";
        string previous_dahuaPassword = "";
        DeviceSwapReturnStrategy previous_swapStrategy = DeviceSwapReturnStrategy.Nothing;

        int previous_time1 = 0;
        bool previous_useSlat = false;
        ThermostatProportional3Speed previous_proportional3speed = ThermostatProportional3Speed.R3;
        /// <summary>
        /// Snapshot for FriendlyName. It is the one field named with a _previous suffix instead of
        /// the previous_ prefix.
        /// </summary>
        string friendlyName_previous = "";
        ThermostatOperation previous_thermostatOperation = ThermostatOperation.OnOff;

        #endregion

        #region Costruttore
        /// <summary>
        /// Inizializza una nuova istanza della classe BIG.Database.Classes.BIGDeviceDB
        /// </summary>
        public BIGDeviceDB()
        {

        }
        /// <summary>
        /// Inizializza una nuova istanza della classe BIG.Database.Classes.BIGDeviceDB
        /// </summary>
        /// <param name="DBConnectionString"></param>
        public BIGDeviceDB(string DBConnectionString,bool TraceActive) : base(DBConnectionString, TraceActive)
        {

        }

        /// <summary>
        /// The logger is passed on to the base class and is what the catch blocks use through
        /// bigLogger.
        /// </summary>
        public BIGDeviceDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive) :
            base(ref BIGLogger, DBConnectionString, TraceActive)
        {

        }

        #endregion

        #region Metodi

        /// <summary>
        /// Takes a snapshot of the current values as the baseline for the change trace. SaveChanges
        /// calls it at the end, so the next trace only lists edits made after that save.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // Plain assignment is enough for these fields. Strings are immutable and the other
            // fields are copied by value, so later edits to the live fields cannot reach the
            // snapshot.
            previous_description = description;
            previous_instanceGUID = instanceGUID;
            previous_physicalAddress = physicalAddress;
            previous_accessCode = accessCode;
            previous_guestData = guestData;
            // The snapshot Hashtable is cleared and refilled entry by entry instead of being
            // replaced, which keeps the baseline a separate copy of the keys and values.
            previous_customDescriptions.Clear();
            // Add cannot meet a duplicate key here, because the table was just cleared and the
            // source Hashtable holds each key once.
            foreach (DictionaryEntry h in customDescriptions)
            {
                previous_customDescriptions.Add(h.Key, h.Value);
            }
            previous_costAccess = costAccess;
            previous_idMelvetoDevice = idMelvetoDevice;
            previous_idMasterFunctionDefault = idMasterFunctionDefault;
            previous_checkoutForceSpeed = checkoutForceSpeed;
            previous_checkoutDisabling = checkoutDisabling;
            previous_masterManaged = masterManaged;
            previous_checkoutRestoreMasterSetpoint = checkoutRestoreMasterSetpoint;
            previous_checkoutRestoreMasterMode = checkoutRestoreMasterMode;
            previous_serverConfirmation = serverConfirmation;
            previous_reimported = reimported;
            previous_idBigLogicValidAccess = idBigLogicValidAccess;
            previous_accessStrategy = accessStrategy;
            previous_handshakeEnabled = handshakeEnabled;
            previous_accessNotificationMethod = accessNotificationMethod;
            previous_locked = locked;
            // The release and the three flags its setter can rewrite are captured in the same
            // snapshot, so after a save the trace starts from a consistent set.
            previous_mac2_FirmwareRelease = mac2_FirmwareRelease;
            previous_mac2_UseAsPOS = mac2_UseAsPOS;
            previous_mac2_UseAsPBI = mac2_UseAsPBI;
            previous_mac2_UseAsProgrammer = mac2_UseAsProgrammer;
            previous_mac2_Enabled = mac2_Enabled;
            previous_mac2_TimeslotEnabled = mac2_TimeslotEnabled;
            previous_mac2_Price1 = mac2_Price1;
            previous_mac2_Price2 = mac2_Price2;
            previous_mac2_Price3 = mac2_Price3;
            previous_mac2_Price4 = mac2_Price4;
            previous_pollingDelay = pollingDelay;
            previous_pollingEnabled = pollingEnabled;
            previous_blueWave_tagCodeSecondsDelay = blueWave_tagCodeSecondsDelay;
            previous_blueWave_minRSSI = blueWave_minRSSI;
            previous_thermostatA_NeutralZone = thermostatA_NeutralZone;
            previous_thermostatB_NeutralZone = thermostatB_NeutralZone;
            previous_notification = notification;
            previous_multipleAccessDevice = multipleAccessDevice;
            previous_validAccessCommands = validAccessCommands;
            previous_invalidAccessCommands = invalidAccessCommands;
            previous_validAccessIDScenario = validAccessIDScenario;
            previous_invalidAccessIDScenario = invalidAccessIDScenario;
            previous_GatewayKind = gatewayKind;
            previous_GatewayDescription = gatewayDescription;
            previous_DeviceType = deviceType;
            previous_EnablePing = enablePing;
            previous_PingDelay = pingDelay;
            previous_CustomID = customID;
            previous_BlumotixKeypadFreeMemory = blumotixKeypadFreeMemory;
            previous_BlumotixKeypadTotalMemory = blumotixKeypadTotalMemory;
            previous_BlumotixKeypadUsedMemory = blumotixKeypadUsedMemory;
            previous_entranceExit = entranceExit;
            previous_maxNBlocksForRangeRead = maxNBlocksForRangeRead;
            previous_bacnetID = bacnetID;
            previous_active = active;
            previous_cisaType = cisaType;
            previous_dahuaUsername = dahuaUsername;
            previous_dahuaPassword = dahuaPassword;
            previous_swapStrategy = swapStrategy;

            previous_time1 = time1;
            previous_useSlat = useSlat;
            previous_proportional3speed = proportional3speed;
            // FriendlyName is copied here like the others, into its differently named snapshot
            // field.
            friendlyName_previous = friendlyName;
            previous_thermostatOperation = thermostatOperation;
        }

        /// <summary>
        /// Restituisce un testo contenente le differenze tra l'istanza corrente e quella salvata precedentemente(dopo la creazione o l'ultimo Save Changes)
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            // Only changed fields are listed. SaveChanges uses this overload both for the UPDATE
            // trace text and to decide whether an UPDATE runs.
            return GetSaveChangesTraceNotes(false);
        }
        /// <summary>
        /// Builds the audit text from the fields that differ from the snapshot. With bTraceAll
        /// every field is listed, which the insert and delete paths use. An empty result means
        /// nothing changed, and SaveChanges then skips the UPDATE.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            // strChanges is handed by ref to each AddDifferenceToTraceNote call, which builds the
            // text from the field name and the old and new values.
            string strChanges = "";
            try
            {
                // C# != on strings compares contents, so setting a property again to the same
                // text, even as a different string object, produces no note.
                if (bTraceAll || previous_description != description) AddDifferenceToTraceNote("DESCRIPTION", previous_description, this.description, ref strChanges);
                if (bTraceAll || previous_instanceGUID != instanceGUID) AddDifferenceToTraceNote("INSTANCEGUID", previous_instanceGUID, this.instanceGUID, ref strChanges);
                if (bTraceAll || previous_physicalAddress != physicalAddress) AddDifferenceToTraceNote("PHYSICAL_ADDRESS", previous_physicalAddress, this.physicalAddress, ref strChanges);
                if (bTraceAll || previous_accessCode != accessCode) AddDifferenceToTraceNote("ACCESS_CODE", previous_accessCode, this.accessCode, ref strChanges);
                if (bTraceAll || previous_guestData != guestData) AddDifferenceToTraceNote("GUEST_DATA", previous_guestData, this.guestData, ref strChanges);

                // Only keys that were present at the last snapshot are compared. A key added since
                // then produces no note, even with bTraceAll.
                foreach (DictionaryEntry h in customDescriptions)
                {
                    if (previous_customDescriptions.ContainsKey(h.Key))
                    {
                        // The values are compared as object references through Hashtable, not with
                        // string equality.
                        if (bTraceAll || previous_customDescriptions[h.Key] != h.Value)
                            AddDifferenceToTraceNote("CUSTOM_DESCRIPTION (" + h.Key + ")", previous_customDescriptions[h.Key], h.Value, ref strChanges);                       
                    }
                }
                // Floats and doubles are compared exactly, so a recomputed value that differs only
                // in its last bits still adds a note and causes an UPDATE.
                if (bTraceAll || previous_costAccess != costAccess) AddDifferenceToTraceNote("COST_ACCESS", previous_costAccess, this.costAccess, ref strChanges);
                if (bTraceAll || previous_idMelvetoDevice != idMelvetoDevice) AddDifferenceToTraceNote("ID_MELVETO_DEVICE", previous_idMelvetoDevice, this.idMelvetoDevice, ref strChanges);
                if (bTraceAll || previous_idMasterFunctionDefault != idMasterFunctionDefault) AddDifferenceToTraceNote("ID_MASTERFUNCTIONDEFAULT", previous_idMasterFunctionDefault, this.idMasterFunctionDefault, ref strChanges);
                if (bTraceAll || previous_checkoutForceSpeed != checkoutForceSpeed) AddDifferenceToTraceNote("CHECKOUT_FORCESPEED", previous_checkoutForceSpeed, this.checkoutForceSpeed, ref strChanges);
                if (bTraceAll || previous_checkoutDisabling != checkoutDisabling) AddDifferenceToTraceNote("CHECKOUT_DISABLING", previous_checkoutDisabling, this.checkoutDisabling, ref strChanges);
                if (bTraceAll || previous_masterManaged != masterManaged) AddDifferenceToTraceNote("MASTER_MANAGED", previous_masterManaged, this.masterManaged, ref strChanges);
                if (bTraceAll || previous_checkoutRestoreMasterSetpoint != checkoutRestoreMasterSetpoint) AddDifferenceToTraceNote("CHECKOUT_RESTOREMASTERSETPOINT", previous_checkoutRestoreMasterSetpoint, this.checkoutRestoreMasterSetpoint, ref strChanges);
                if (bTraceAll || previous_checkoutRestoreMasterMode != checkoutRestoreMasterMode) AddDifferenceToTraceNote("CHECKOUT_RESTOREMASTERMODE", previous_checkoutRestoreMasterMode, this.checkoutRestoreMasterMode, ref strChanges);
                if (bTraceAll || previous_serverConfirmation != serverConfirmation) AddDifferenceToTraceNote("SERVER_CONFIRMATION", previous_serverConfirmation, this.serverConfirmation, ref strChanges);
                if (bTraceAll || previous_reimported != reimported) AddDifferenceToTraceNote("REIMPORTED", previous_reimported, this.reimported, ref strChanges);
                if (bTraceAll || previous_idBigLogicValidAccess != idBigLogicValidAccess) AddDifferenceToTraceNote("ID_BIGLOGIC_VALIDACCESS", previous_idBigLogicValidAccess, this.idBigLogicValidAccess, ref strChanges);
                if (bTraceAll || previous_accessStrategy != accessStrategy) AddDifferenceToTraceNote("ACCESS_STRATEGY", previous_accessStrategy, this.accessStrategy, ref strChanges);
                if (bTraceAll || previous_handshakeEnabled != handshakeEnabled) AddDifferenceToTraceNote("HANDSHAKE_ENABLED", previous_handshakeEnabled, this.handshakeEnabled, ref strChanges);
                if (bTraceAll || previous_accessNotificationMethod != accessNotificationMethod) AddDifferenceToTraceNote("NOTIFICATION_METHOD", previous_accessNotificationMethod, this.accessNotificationMethod, ref strChanges);
                if (bTraceAll || previous_locked != locked) AddDifferenceToTraceNote("LOCKED", previous_locked, this.locked, ref strChanges);
                // The MAC2_FirmwareRelease setter can also change POS, PBI and programmer, so one
                // release change can add up to four notes.
                if (bTraceAll || previous_mac2_FirmwareRelease != mac2_FirmwareRelease) AddDifferenceToTraceNote("MAC2_FIRMWARERELEASE", previous_mac2_FirmwareRelease, this.mac2_FirmwareRelease, ref strChanges);
                if (bTraceAll || previous_mac2_UseAsPOS != mac2_UseAsPOS) AddDifferenceToTraceNote("MAC2_USEASPOS", previous_mac2_UseAsPOS, this.mac2_UseAsPOS, ref strChanges);
                if (bTraceAll || previous_mac2_UseAsPBI != mac2_UseAsPBI) AddDifferenceToTraceNote("MAC2_USEASPBI", previous_mac2_UseAsPBI, this.mac2_UseAsPBI, ref strChanges);
                if (bTraceAll || previous_mac2_UseAsProgrammer != mac2_UseAsProgrammer) AddDifferenceToTraceNote("MAC2_USEASPROGRAMMER", previous_mac2_UseAsProgrammer, this.mac2_UseAsProgrammer, ref strChanges);
                if (bTraceAll || previous_mac2_Enabled != mac2_Enabled) AddDifferenceToTraceNote("MAC2_ENABLED", previous_mac2_Enabled, this.mac2_Enabled, ref strChanges);
                if (bTraceAll || previous_mac2_TimeslotEnabled != mac2_TimeslotEnabled) AddDifferenceToTraceNote("MAC2_TIMESLOTENABLED", previous_mac2_TimeslotEnabled, this.mac2_TimeslotEnabled, ref strChanges);
                if (bTraceAll || previous_mac2_Price1 != mac2_Price1) AddDifferenceToTraceNote("MAC2_PRICE1", previous_mac2_Price1, this.mac2_Price1, ref strChanges);
                if (bTraceAll || previous_mac2_Price2 != mac2_Price2) AddDifferenceToTraceNote("MAC2_PRICE2", previous_mac2_Price2, this.mac2_Price2, ref strChanges);
                if (bTraceAll || previous_mac2_Price3 != mac2_Price3) AddDifferenceToTraceNote("MAC2_PRICE3", previous_mac2_Price3, this.mac2_Price3, ref strChanges);
                if (bTraceAll || previous_mac2_Price4 != mac2_Price4) AddDifferenceToTraceNote("MAC2_PRICE4", previous_mac2_Price4, this.mac2_Price4, ref strChanges);
                if (bTraceAll || previous_pollingEnabled != pollingEnabled) AddDifferenceToTraceNote("POLLING_ENABLED", previous_pollingEnabled, this.pollingEnabled, ref strChanges);
                if (bTraceAll || previous_pollingDelay != pollingDelay) AddDifferenceToTraceNote("POLLING_DELAY", previous_pollingDelay, this.pollingDelay, ref strChanges);
                if (bTraceAll || previous_blueWave_tagCodeSecondsDelay != blueWave_tagCodeSecondsDelay) AddDifferenceToTraceNote("BlueWave_TagCodeSecondsDelay", previous_blueWave_tagCodeSecondsDelay, this.blueWave_tagCodeSecondsDelay, ref strChanges);
                if (bTraceAll || previous_blueWave_minRSSI != blueWave_minRSSI) AddDifferenceToTraceNote("BlueWave_MinRSSI", previous_blueWave_minRSSI, this.blueWave_minRSSI, ref strChanges);
                if (bTraceAll || previous_thermostatA_NeutralZone != thermostatA_NeutralZone) AddDifferenceToTraceNote("ThermostatA_NeutralZone", previous_thermostatA_NeutralZone, this.thermostatA_NeutralZone, ref strChanges);
                if (bTraceAll || previous_thermostatB_NeutralZone != thermostatB_NeutralZone) AddDifferenceToTraceNote("ThermostatB_NeutralZone", previous_thermostatB_NeutralZone, this.thermostatB_NeutralZone, ref strChanges);
                if (bTraceAll || previous_notification != notification) AddDifferenceToTraceNote("NOTIFICATION", previous_notification, this.notification, ref strChanges);
                if (bTraceAll || previous_multipleAccessDevice != multipleAccessDevice) AddDifferenceToTraceNote("MULTIPLE_ACCESS_DEVICE", previous_multipleAccessDevice, this.multipleAccessDevice, ref strChanges);
                if (bTraceAll || previous_validAccessCommands != validAccessCommands) AddDifferenceToTraceNote("VALID_ACCESS_COMMANDS", previous_validAccessCommands, this.validAccessCommands, ref strChanges);
                if (bTraceAll || previous_invalidAccessCommands != invalidAccessCommands) AddDifferenceToTraceNote("INVALID_ACCESS_COMMANDS", previous_invalidAccessCommands, this.invalidAccessCommands, ref strChanges);
                if (bTraceAll || previous_validAccessIDScenario != validAccessIDScenario) AddDifferenceToTraceNote("VALID_ACCESS_IDSCENARIO", previous_validAccessIDScenario, this.validAccessIDScenario, ref strChanges);
                if (bTraceAll || previous_invalidAccessIDScenario != invalidAccessIDScenario) AddDifferenceToTraceNote("INVALID_ACCESS_IDSCENARIO", previous_invalidAccessIDScenario, this.invalidAccessIDScenario, ref strChanges);
                // GATEWAY_KIND, GATEWAY_DESCRIPTION and DEVICE_TYPE are compared here, but no
                // column of those names is set below. A change to one of them alone still makes
                // the UPDATE run and rewrite the row with its other values.
                if (bTraceAll || previous_GatewayKind != gatewayKind) AddDifferenceToTraceNote("GATEWAY_KIND", previous_GatewayKind, this.gatewayKind, ref strChanges);
                if (bTraceAll || previous_GatewayDescription != gatewayDescription) AddDifferenceToTraceNote("GATEWAY_DESCRIPTION", previous_GatewayDescription, this.gatewayDescription, ref strChanges);
                if (bTraceAll || previous_DeviceType != deviceType) AddDifferenceToTraceNote("DEVICE_TYPE", previous_DeviceType, this.deviceType, ref strChanges);
                if (bTraceAll || previous_EnablePing != enablePing) AddDifferenceToTraceNote("ENABLE_PING", previous_EnablePing, this.enablePing, ref strChanges);
                if (bTraceAll || previous_PingDelay != pingDelay) AddDifferenceToTraceNote("PING_DELAY", previous_PingDelay, this.pingDelay, ref strChanges);
                if (bTraceAll || previous_CustomID != customID) AddDifferenceToTraceNote("CUSTOM_ID", previous_CustomID, this.customID, ref strChanges);
                if (bTraceAll || previous_BlumotixKeypadFreeMemory != blumotixKeypadFreeMemory) AddDifferenceToTraceNote("BLUMOTIXKEYPAD_FREE_MEMORY", previous_BlumotixKeypadFreeMemory, this.blumotixKeypadFreeMemory, ref strChanges);
                if (bTraceAll || previous_BlumotixKeypadUsedMemory != blumotixKeypadUsedMemory) AddDifferenceToTraceNote("BLUMOTIXKEYPAD_USED_MEMORY", previous_BlumotixKeypadUsedMemory, this.blumotixKeypadUsedMemory, ref strChanges);
                if (bTraceAll || previous_BlumotixKeypadTotalMemory != blumotixKeypadTotalMemory) AddDifferenceToTraceNote("BLUMOTIXKEYPAD_TOTAL_MEMORY", previous_BlumotixKeypadTotalMemory, this.blumotixKeypadTotalMemory, ref strChanges);
                if (bTraceAll || previous_entranceExit != entranceExit) AddDifferenceToTraceNote("ENTRANCE_EXIT", previous_entranceExit, this.entranceExit, ref strChanges);
                if (bTraceAll || previous_maxNBlocksForRangeRead != maxNBlocksForRangeRead) AddDifferenceToTraceNote("MAXNBLOCKSFORRANGEREAD", previous_maxNBlocksForRangeRead, this.maxNBlocksForRangeRead, ref strChanges);
                if (bTraceAll || previous_Command1 != command1) AddDifferenceToTraceNote("COMMAND1", previous_Command1, this.command1, ref strChanges);
                if (bTraceAll || previous_Command2 != command2) AddDifferenceToTraceNote("COMMAND2", previous_Command2, this.command2, ref strChanges);
                if (bTraceAll || previous_bacnetID != bacnetID) AddDifferenceToTraceNote("BACNETID", previous_bacnetID, this.bacnetID, ref strChanges);
                if (bTraceAll || previous_cisaType != cisaType) AddDifferenceToTraceNote("CISA_TYPE", previous_cisaType, this.cisaType, ref strChanges);
                if (bTraceAll || previous_active != active) AddDifferenceToTraceNote("ACTIVE", previous_active, this.active, ref strChanges);
                if (bTraceAll || previous_dahuaUsername != dahuaUsername) AddDifferenceToTraceNote("DAHUA_USERNAME", previous_dahuaUsername, this.dahuaUsername, ref strChanges);
                // The Dahua password change is recorded with masked text on both sides, so the
                // trace never contains the old or new value.
                if (bTraceAll || previous_dahuaPassword != dahuaPassword) AddDifferenceToTraceNote("DAHUA_PASSWORD", "***", "***", ref strChanges);
                if (bTraceAll || previous_swapStrategy != swapStrategy) AddDifferenceToTraceNote("SWAP_STRATEGY", previous_swapStrategy, this.swapStrategy, ref strChanges);
                if (bTraceAll || previous_time1 != time1) AddDifferenceToTraceNote("TIME1", previous_time1, this.time1, ref strChanges);
                if (bTraceAll || previous_useSlat != useSlat) AddDifferenceToTraceNote("USE_SLAT", previous_useSlat, this.useSlat, ref strChanges);
                if (bTraceAll || previous_proportional3speed != proportional3speed) AddDifferenceToTraceNote("PROPORTIONAL_3V", previous_proportional3speed, this.proportional3speed, ref strChanges);
                // Compared against friendlyName_previous, which UpdatePreviousValues fills
                // alongside the previous_ fields.
                if (bTraceAll || friendlyName_previous != friendlyName) AddDifferenceToTraceNote("FRIENDLY_NAME", friendlyName_previous, this.friendlyName, ref strChanges);
                if (bTraceAll || previous_thermostatOperation != thermostatOperation) AddDifferenceToTraceNote("THERMOSTAT_OPERATION", previous_thermostatOperation, this.thermostatOperation, ref strChanges);            
                
            }
            catch(Exception ex)
            {
                // The logger is optional. Without one the exception is swallowed and only the
                // partial text remains.
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }
            // If building the notes throws, the text gathered so far is returned. A partial or
            // empty result can then lead SaveChanges to skip the UPDATE.
            return strChanges;
        }
        /// <summary>
        /// Impostazione categorie e descrizione con cui salvare eventuali modifiche
        /// </summary>
        protected override void SetTraceDetails()
        {
            // These values decide where the trace records of this class are filed.
            traceArea = BlackBox.Area.Database;
            traceSection = BlackBox.Section.Database_Devices;
            traceCategory = BlackBox.Category.Device;
            traceSubCategory = BlackBox.SubCategory.None;
            fj = "DEVICES";
        }
        /// <summary>
        /// The key-1 text is added only when there is more than one entry. Example: key 1 = "Suite"
        /// as the only entry gives "1.1.5|Room 12", while keys 0 and 1 together give "1.1.5|Room
        /// 12|Suite".
        /// </summary>
        protected override string GetTraceKeywords()
        {
            // The keywords are "address|description" plus the custom description under key 1 when
            // there is more than one entry. Example: "1.1.5|Room 12|Suite".
            if (customDescriptions.Count>1 && customDescriptions.ContainsKey(1))
                return physicalAddress + "|" + description+"|"+customDescriptions[1].ToString();
            else
            return physicalAddress + "|" + description;
        }
        /// <summary>
        /// Inserimento/Aggiornamento del dispositivo
        /// </summary>
        public bool SaveChanges(string CurrentUsernameEdit, bool IgnoreTimeStampOnUpdate)
        {
            // This overload only drops the error text from the three-argument version.
            string strExceptionMessage;
            // Passing true for IgnoreTimeStampOnUpdate drops the TIMESTAMP condition from the
            // UPDATE, so the write succeeds whenever the row exists, over any change saved since
            // this instance last read the row.
            return SaveChanges(CurrentUsernameEdit, IgnoreTimeStampOnUpdate, out strExceptionMessage);
        }
        /// <summary>
        /// The base-class overload always enforces the timestamp check on update.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            return SaveChanges(CurrentUsernameEdit, false, out ExceptionMessage);
        }
        /// <summary>
        /// Inserts when fi is -1 and updates otherwise, then upserts every custom description. It
        /// returns false and fills ExceptionMessage on any exception. On an update it also returns
        /// false when no row matched.
        /// </summary>
        public bool SaveChanges(string CurrentUsernameEdit, bool IgnoreTimeStampOnUpdate, out string ExceptionMessage)
        {
            // Becomes true only on the insert path, a matched update or an update with no changes.
            // It also decides whether the final snapshot is taken.
            bool bReturn = false;
            // Created before the try, so the finally block can reach it and close it even when
            // Open throws.
            SqlConnection sqlCon = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                // connectionString comes from the base class. An empty or bad value makes Open
                // throw, and the catch turns that into false plus the message.
                sqlCon.ConnectionString = connectionString;
                SqlCommand sqlCom = new SqlCommand();
                sqlCom.Connection = sqlCon;
                sqlCom.CommandType = CommandType.Text;
                sqlCon.Open();

                // Null strings are replaced with empty strings, because AddWithValue with a null
                // value leaves the parameter without a value and the command fails.
                sqlCom.Parameters.AddWithValue("@PhysicalAddress", physicalAddress ?? "");
                // One SqlCommand carries these parameters for every statement in this method,
                // including the timestamp reads and the custom-description upserts. A statement
                // that does not reference a parameter is not affected by it.
                sqlCom.Parameters.AddWithValue("@AccessCode", accessCode ?? "");
                sqlCom.Parameters.AddWithValue("@GuestData", guestData ?? "");
                sqlCom.Parameters.AddWithValue("@ServerConfirmation", serverConfirmation ?? "");
                sqlCom.Parameters.AddWithValue("@InstanceGUID", instanceGUID ?? "");
                // @UsernameEdit fills the USERNAME column on both paths with the name passed in.
                // The same name is kept in usernameEdit after a write succeeds.
                sqlCom.Parameters.AddWithValue("@UsernameEdit", CurrentUsernameEdit ?? "");
                sqlCom.Parameters.AddWithValue("@Command1", command1 ?? "");
                sqlCom.Parameters.AddWithValue("@Command2", command2 ?? "");
                sqlCom.Parameters.AddWithValue("@DahuaUsername", dahuaUsername ?? "");
                sqlCom.Parameters.AddWithValue("@DahuaPassword", dahuaPassword ?? "");
                // The remaining strings, DESCRIPTION, NOTIFICATION and the two access-command
                // lists, are not bound as parameters. They are built into the SQL text with
                // StrToSQL.
                sqlCom.Parameters.AddWithValue("@FriendlyName", friendlyName ?? "");

                // The value -1 selects the insert path. Delete sets it back to -1, so saving a
                // deleted instance inserts a new row.
                if (fi == -1)
                {
                    //Nuovo dispositivo
                    sqlCom.CommandText = "SET NOCOUNT ON; INSERT INTO DEVICES(DESCRIPTION,PHYSICAL_ADDRESS,ACCESS_CODE,GUEST_DATA,SERVER_CONFIRMATION,COST_ACCESS,ID_MELVETO_DEVICE,ID_MASTERFUNCTIONDEFAULT,CHECKOUT_FORCESPEED,CHECKOUT_DISABLING,MASTER_MANAGED,CHECKOUT_RESTOREMASTERSETPOINT,INSTANCEGUID,USERNAME,TIMESTAMP,REIMPORTED,CHECKOUT_RESTOREMASTERMODE,ID_BIGLOGIC_VALIDACCESS,ACCESS_STRATEGY,HANDSHAKE_ENABLED,NOTIFICATION_METHOD, LOCKED,[MAC2_FIRMWARERELEASE],[MAC2_USEASPOS],[MAC2_USEASPBI],[MAC2_USEASPROGRAMMER],[MAC2_ENABLED],[MAC2_TIMESLOTENABLED],[MAC2_PRICE1],[MAC2_PRICE2],[MAC2_PRICE3],[MAC2_PRICE4],[POLLING_ENABLED],[POLLING_DELAY],[BlueWave_MinRSSI],[BlueWave_TagCodeSecondsDelay],[ThermostatA_NeutralZone],[ThermostatB_NeutralZone],[NOTIFICATION],[MULTIPLE_ACCESS_DEVICE],VALID_ACCESS_COMMANDS,INVALID_ACCESS_COMMANDS,VALID_ACCESS_IDSCENARIO,INVALID_ACCESS_IDSCENARIO,ENABLE_PING, PING_DELAY, [BLUMOTIX_KEYPAD_TOTAL_MEMORY],[BLUMOTIX_KEYPAD_USED_MEMORY], [BLUMOTIX_KEYPAD_FREE_MEMORY], ENTRANCE_EXIT, MaxNBlocksForRangeRead,COMMAND1,COMMAND2,BACNET_ID, ACTIVE, CISA_TYPE, DAHUA_USERNAME, DAHUA_PASSWORD, SWAP_RETURN_STRATEGY, TIME1, USE_SLAT, PROPORTIONAL_3V, FRIENDLY_NAME, THERMOSTAT_OPERATION)" +
                        "VALUES(N'" + Conversion.StrToSQL(description)+
                        "',@PhysicalAddress" +
                        ",@AccessCode" +
                        ",@GuestData" +
                        ",@ServerConfirmation" +
                        "," + Conversion.FloatToSQL(costAccess) +
                        "," + idMelvetoDevice.ToString() +
                        "," + idMasterFunctionDefault.ToString() +
                        "," + checkoutForceSpeed.ToString() +
                        "," + checkoutDisabling.ToString() +
                        "," + Conversion.GetBitFromBoolean(masterManaged).ToString() +
                        "," + Conversion.GetBitFromBoolean(checkoutRestoreMasterSetpoint).ToString() +
                        ",@InstanceGUID" +
                        ",@UsernameEdit" +
                        ",GETDATE()," + Conversion.GetBitFromBoolean(reimported).ToString() + ", " + Conversion.GetBitFromBoolean(checkoutRestoreMasterMode).ToString() +
                        "," + idBigLogicValidAccess.ToString() +
                        "," + ((int)accessStrategy).ToString() +
                        "," + Conversion.GetBitFromBoolean(handshakeEnabled).ToString() +
                        "," + ((int)accessNotificationMethod).ToString() + ", " + Conversion.GetBitFromBoolean(locked).ToString() +
                        "," + ((int)mac2_FirmwareRelease).ToString() +
                        "," + Conversion.GetBitFromBoolean(mac2_UseAsPOS).ToString() +
                        "," + Conversion.GetBitFromBoolean(mac2_UseAsPBI).ToString() +
                        "," + Conversion.GetBitFromBoolean(mac2_UseAsProgrammer).ToString() +
                        "," + Conversion.GetBitFromBoolean(mac2_Enabled).ToString() +
                        "," + Conversion.GetBitFromBoolean(mac2_TimeslotEnabled).ToString() +
                        "," + Conversion.FloatToSQL(mac2_Price1) +
                        "," + Conversion.FloatToSQL(mac2_Price2) +
                        "," + Conversion.FloatToSQL(mac2_Price3) +
                        "," + Conversion.FloatToSQL(mac2_Price4) +
                        "," + Conversion.GetBitFromBoolean(pollingEnabled).ToString() +
                        "," + pollingDelay.ToString() +
                        "," + this.blueWave_minRSSI.ToString() +
                        "," + this.blueWave_tagCodeSecondsDelay.ToString() +
                        "," + Conversion.GetBitFromBoolean(thermostatA_NeutralZone).ToString() +
                        "," + Conversion.GetBitFromBoolean(thermostatB_NeutralZone).ToString() +
                        ",'" + Conversion.StrToSQL(notification) + "'," + Conversion.GetBitFromBoolean(multipleAccessDevice).ToString()+
                        ",'" + Conversion.StrToSQL(validAccessCommands) + "','" + Conversion.StrToSQL(invalidAccessCommands) +
                        "'," + validAccessIDScenario.ToString()+"," + invalidAccessIDScenario.ToString()+ ", "
                        + Conversion.GetBitFromBoolean(enablePing).ToString()+","+pingDelay+
                        ","+blumotixKeypadTotalMemory.ToString()+","+blumotixKeypadUsedMemory.ToString()+","+blumotixKeypadFreeMemory.ToString()+
                        ","+ ((int) entranceExit).ToString()+","+maxNBlocksForRangeRead.ToString()+",@Command1,@Command2, "+bacnetID.ToString()+", "+
                        Conversion.GetBitFromBoolean(active).ToString()+ ", "+((int)  cisaType) +", @DahuaUsername, @DahuaPassword, "+((int) swapStrategy)+", "+
                        time1 + "," + Conversion.GetBitFromBoolean(useSlat).ToString()+ ", " + ((int) proportional3speed).ToString()+ ",@FriendlyName," + ((int)thermostatOperation).ToString() + ") SELECT SCOPE_IDENTITY() AS ANAID;";

                    // SET NOCOUNT ON keeps the row count out of the results, so ExecuteScalar
                    // returns the SCOPE_IDENTITY value from the trailing SELECT.
                    fi = Convert.ToInt32(sqlCom.ExecuteScalar());

                    //Gestione codice interno del device
                    sqlCom.CommandText = "UPDATE DEVICES SET CUSTOM_ID = " + fi.ToString() + " WHERE ID = " + fi.ToString();
                    // CUSTOM_ID starts out equal to the new row's identity, and the in-memory copy
                    // is set to match so the next trace sees no difference.
                    sqlCom.ExecuteNonQuery();
                    this.customID = fi;

                    // The insert trace lists every field with bTraceAll, because the snapshot
                    // still holds defaults at this point. The command text recorded is the
                    // CUSTOM_ID update.
                    if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Insert, sqlCom.CommandText, "New record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                    // The timestamp written by GETDATE() is read back so the next update's
                    // timestamp check compares against the stored value.
                    sqlCom.CommandText = "SELECT TIMESTAMP FROM DEVICES WHERE ID=" + this.ID.ToString();
                    // Convert.ToDateTime uses the culture only when the scalar is a string. A
                    // value that arrives as a DateTime passes through unchanged, and it is the
                    // server's GETDATE() time, not the client clock.
                    timeStamp = Convert.ToDateTime(sqlCom.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                    // usernameEdit and timeStamp change only after every insert step has run. An
                    // exception earlier leaves both at their previous values.
                    usernameEdit = CurrentUsernameEdit;
                    bReturn = true;
                }
                else
                {
                    //Record già presente
                    string strAddModifyNotes = GetSaveChangesTraceNotes();
                    // When nothing differs from the snapshot, no UPDATE runs and the save counts
                    // as successful. The custom descriptions are still written below.
                    if (strAddModifyNotes.Length > 0)
                    {
                        // Every column is rewritten, not only those listed in the trace notes, so
                        // the row ends up matching the whole in-memory object. CUSTOM_ID is
                        // written here from customID, while the insert path sets it with a
                        // separate statement.
                        sqlCom.CommandText = "UPDATE DEVICES SET DESCRIPTION=N'" + Conversion.StrToSQL(description)+
                            "', PHYSICAL_ADDRESS=@PhysicalAddress" +
                            ", ACCESS_CODE=@AccessCode" +
                            ", GUEST_DATA=@GuestData" +
                            ", SERVER_CONFIRMATION=@ServerConfirmation" +
                            ", COST_ACCESS=" + Conversion.FloatToSQL(costAccess) +
                            ", ID_MELVETO_DEVICE=" + idMelvetoDevice.ToString() +
                            ", ID_MASTERFUNCTIONDEFAULT=" + idMasterFunctionDefault.ToString() +
                            ", CHECKOUT_FORCESPEED=" + checkoutForceSpeed.ToString() +
                            ", CHECKOUT_DISABLING=" + checkoutDisabling.ToString() +
                            ", MASTER_MANAGED=" + Conversion.GetBitFromBoolean(masterManaged).ToString() +
                            ", CHECKOUT_RESTOREMASTERSETPOINT=" + Conversion.GetBitFromBoolean(checkoutRestoreMasterSetpoint).ToString() +
                            ", INSTANCEGUID=@InstanceGUID" +
                            ", USERNAME=@UsernameEdit,TIMESTAMP=GETDATE(),REIMPORTED=" + Conversion.GetBitFromBoolean(reimported).ToString() +
                            ", CHECKOUT_RESTOREMASTERMODE=" + Conversion.GetBitFromBoolean(checkoutRestoreMasterMode).ToString() +
                            ", ID_BIGLOGIC_VALIDACCESS=" + idBigLogicValidAccess.ToString() +
                            ", LOCKED=" + Conversion.GetBitFromBoolean(locked).ToString() +
                            ", ACCESS_STRATEGY=" + ((int)accessStrategy).ToString() +
                            ",HANDSHAKE_ENABLED=" + Conversion.GetBitFromBoolean(handshakeEnabled).ToString() +
                            ",NOTIFICATION_METHOD=" + ((int)accessNotificationMethod).ToString() +
                            ",[MAC2_FIRMWARERELEASE]=" + ((int)mac2_FirmwareRelease).ToString() +
                            ",[MAC2_USEASPOS]=" + Conversion.GetBitFromBoolean(mac2_UseAsPOS).ToString() +
                            ",[MAC2_USEASPBI]=" + Conversion.GetBitFromBoolean(mac2_UseAsPBI).ToString() +
                            ",[MAC2_USEASPROGRAMMER]=" + Conversion.GetBitFromBoolean(mac2_UseAsProgrammer).ToString() +
                            ",[MAC2_ENABLED]=" + Conversion.GetBitFromBoolean(mac2_Enabled).ToString() +
                            ",[MAC2_TIMESLOTENABLED]=" + Conversion.GetBitFromBoolean(mac2_TimeslotEnabled).ToString() +
                            ",[MAC2_PRICE1]=" + Conversion.FloatToSQL(mac2_Price1) +
                            ",[MAC2_PRICE2]=" + Conversion.FloatToSQL(mac2_Price2) +
                            ",[MAC2_PRICE3]=" + Conversion.FloatToSQL(mac2_Price3) +
                            ",[MAC2_PRICE4]=" + Conversion.FloatToSQL(mac2_Price4) +
                            ",[POLLING_ENABLED]=" + Conversion.GetBitFromBoolean(pollingEnabled).ToString() +
                            ",[POLLING_DELAY]=" + pollingDelay.ToString() +
                            ",[BlueWave_MinRSSI]=" + blueWave_minRSSI.ToString() +
                            ",[BlueWave_TagCodeSecondsDelay]=" + blueWave_tagCodeSecondsDelay.ToString() +
                            ",[ThermostatA_NeutralZone]=" + Conversion.GetBitFromBoolean(thermostatA_NeutralZone).ToString() +
                            ",[ThermostatB_NeutralZone]=" + Conversion.GetBitFromBoolean(thermostatB_NeutralZone).ToString() +
                            ",[Notification]='" + Conversion.StrToSQL(notification) +
                            "',[MULTIPLE_ACCESS_DEVICE]=" + Conversion.GetBitFromBoolean(multipleAccessDevice).ToString() +
                            ",VALID_ACCESS_COMMANDS='" + Conversion.StrToSQL(validAccessCommands) + "',INVALID_ACCESS_COMMANDS='" + Conversion.StrToSQL(invalidAccessCommands) +
                            "',VALID_ACCESS_IDSCENARIO=" + validAccessIDScenario.ToString() + ",INVALID_ACCESS_IDSCENARIO=" + invalidAccessIDScenario.ToString() + 
                            ", ENABLE_PING=" + Conversion.GetBitFromBoolean(enablePing).ToString()+ ",PING_DELAY="+pingDelay+
                            " ,CUSTOM_ID = "+customID.ToString() + " ,[BLUMOTIX_KEYPAD_TOTAL_MEMORY] = "+blumotixKeypadTotalMemory.ToString()+" ,[BLUMOTIX_KEYPAD_USED_MEMORY] ="+blumotixKeypadUsedMemory.ToString()+
                            " ,[BLUMOTIX_KEYPAD_FREE_MEMORY] ="+blumotixKeypadFreeMemory.ToString()+" ,[ENTRANCE_EXIT] ="+ ((int) entranceExit).ToString()+
                            ",COMMAND1=@Command1,COMMAND2=@Command2 , MaxNBlocksForRangeRead = "+maxNBlocksForRangeRead.ToString() +", BACNET_ID = "+bacnetID.ToString() + ", CISA_TYPE = "+((int) cisaType).ToString() +
                            ", ACTIVE = "+Conversion.GetBitFromBoolean(active).ToString()+", DAHUA_USERNAME = @DahuaUsername, DAHUA_PASSWORD = @DahuaPassword, SWAP_RETURN_STRATEGY= "+((int)swapStrategy).ToString()+
                            ", TIME1 = "+ time1 +" , USE_SLAT = "+ Conversion.GetBitFromBoolean(useSlat).ToString() +", PROPORTIONAL_3V = " +((int) proportional3speed).ToString() + 
                            ", FRIENDLY_NAME = @FriendlyName, THERMOSTAT_OPERATION = "+((int) thermostatOperation).ToString() +
							"  WHERE ID=" + fi.ToString();

                        // The timestamp check makes the update match only while the stored
                        // TIMESTAMP equals the one last read. If another save has changed it, zero
                        // rows match and false is returned. A timestamp that was never read
                        // (MinValue) matches only rows with a NULL TIMESTAMP.
                        if (!IgnoreTimeStampOnUpdate) sqlCom.CommandText += " AND " + ((timeStamp != DateTime.MinValue) ? "TIMESTAMP=" + BIG.Static.Conversion.DateTimeToSQL(TimeStamp) : "TIMESTAMP IS NULL");

                        // True only when the WHERE clause, including the timestamp condition,
                        // matched at least one row.
                        bReturn = sqlCom.ExecuteNonQuery() > 0;
                        // The trace is written whether or not the update matched a row.
                        if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Update, sqlCom.CommandText, strAddModifyNotes);
                        // Example: two instances load the same row and the first one saves, which
                        // changes TIMESTAMP. The second instance's UPDATE still carries the older
                        // value in its WHERE, matches zero rows and returns false. It keeps its
                        // snapshot, so its edits remain pending.
                        if (bReturn)
                        {
                            // The new timestamp is reloaded only after a successful update, so
                            // later saves compare against the value this save wrote.
                            sqlCom.CommandText = "SELECT TIMESTAMP FROM DEVICES WHERE ID = " + fi.ToString();
                            // Reading the value back, instead of computing it on the client, keeps
                            // the remembered timestamp identical to the stored one for the next
                            // comparison.
                            timeStamp = Convert.ToDateTime(sqlCom.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                            usernameEdit = CurrentUsernameEdit;
                            bReturn = true;
                        }
                    }
                    else bReturn = true;

                }
                // Every custom description is written on each save, changed or not. Each key
                // becomes a single statement that updates the row for the device and key if it
                // exists and inserts it otherwise.
                if (customDescriptions != null && customDescriptions.Count>0)
                    foreach (DictionaryEntry cDescr in customDescriptions)
                        {
                            // On the insert path fi already holds the new identity, so these rows
                            // link to the device just inserted. The loop also runs when the
                            // timestamp-checked UPDATE matched nothing, so descriptions can reach
                            // the database while SaveChanges returns false. Example: key 2 =
                            // "Suite" for device 15 updates row (15, 2) if it exists and inserts
                            // (15, 2, 'Suite') otherwise.
                            sqlCom.CommandText = "IF (SELECT COUNT(ID) FROM [DEVICES_CUSTOM_DESCRIPTIONS] WHERE ID_DEVICE=" + fi.ToString() + " AND [KEY]=" + cDescr.Key.ToString() + ") > 0 UPDATE [DEVICES_CUSTOM_DESCRIPTIONS] SET CUSTOM_DESCRIPTION='" + Conversion.StrToSQL(cDescr.Value.ToString()) + "' WHERE ID_DEVICE=" + fi.ToString() + " AND [KEY]=" + cDescr.Key.ToString() + " ELSE INSERT INTO DEVICES_CUSTOM_DESCRIPTIONS(ID_DEVICE, [KEY], CUSTOM_DESCRIPTION) VALUES (" + fi.ToString() + "," + cDescr.Key.ToString() + ",'" + Conversion.StrToSQL(cDescr.Value.ToString()) + "')";
                            // Each key runs as its own statement. An exception partway leaves the
                            // earlier keys written and goes to the catch.
                            sqlCom.ExecuteNonQuery();
                        }
                // The baseline is reset after successful writes, so the next trace starts from what
                // was just saved.
                if (bReturn) UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                // The caller receives the same ex.Message text that is logged.
                ExceptionMessage = ex.Message;
                // An exception after the INSERT leaves the new row in place with fi already set to
                // its identity. A later save on this instance therefore takes the update path and
                // does not insert a second row.
                bReturn = false;
            }
            finally
            {
                // The connection is closed here on every path, including after an exception.
                if (sqlCon != null)
                    if (sqlCon.State != ConnectionState.Closed) sqlCon.Close();
            }
            // Returned after the finally block, so the connection is already closed when the
            // caller sees the result.
            return bReturn;
        }
        /// <summary>
        /// Eliminazione.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bReturn = false;
            // As in SaveChanges, the connection is created outside the try so the finally block
            // can close it on every path.
            SqlConnection sqlCon = new SqlConnection();
            try
            {
                sqlCon.ConnectionString = connectionString;
                SqlCommand sqlCom = new SqlCommand();
                sqlCom.Connection = sqlCon;
                sqlCom.CommandType = CommandType.Text;
                sqlCon.Open();

                // Only @InstanceGUID is bound, because the Modbus and Webserver statements are the
                // ones that filter on it. The other statements build the device identifier into
                // their text.
                sqlCom.Parameters.AddWithValue("@InstanceGUID", instanceGUID ?? "");

                // Only a positive ID refers to a BIGLOGICS row. That row is flagged inactive,
                // deleted and updated rather than removed, and the field is reset so the trace
                // shows -1.
                if (idBigLogicValidAccess>0)
                {
                    // Cancello il comando della BIGLogic se il device è con master attiva
                    sqlCom.CommandText = "UPDATE BIGLOGICS SET Active=0, Deleted=1, Updated=1 WHERE ID = "+ idBigLogicValidAccess.ToString();
                    // Example: with idBigLogicValidAccess 42, BIGLOGICS row 42 stays in the table
                    // with Active=0, Deleted=1 and Updated=1.
                    sqlCom.ExecuteNonQuery();
                    idBigLogicValidAccess = -1;
                }
                // Tree nodes and address rows are removed only for Modbus and Webserver devices.
                // Other systems go straight to the relation tables.
                if (manufacturerSystem== ManufacturerSystem.Modbus)
                {
                    // Rimuovo tutti gi indirizzi associati al dispositivo nella sincronizzazione Modbus
                    sqlCom.CommandText = ";WITH deleteTreeNodes AS (SELECT [ID] FROM [TREENODES] WHERE INSTANCEGUID=@InstanceGUID AND HANDLE=" + fi.ToString() + " AND [ID_PARENT_TREENODE] IS NULL UNION ALL SELECT [TREENODES].[ID] FROM [TREENODES] JOIN deleteTreeNodes on [TREENODES].[ID_PARENT_TREENODE]=deleteTreeNodes.[ID] WHERE[TREENODES].[ID]!=deleteTreeNodes.[ID]) DELETE [TREENODES] FROM deleteTreeNodes WHERE[TREENODES].[ID] = deleteTreeNodes.[ID]";
                    // The recursive CTE starts from the root node whose HANDLE matches this device
                    // and walks down through ID_PARENT_TREENODE, so the whole subtree is deleted
                    // in one statement.
                    sqlCom.ExecuteNonQuery();
                    // ADDRESSES must be deleted first. The next two statements remove the ranges
                    // and memory addresses that this subquery uses to find them.
                    sqlCom.CommandText = "DELETE FROM ADDRESSES WHERE ID IN (SELECT ID_ADDRESS FROM MODBUS_MEMORY_ADDRESS_RANGES WHERE ID_MODBUS_MEMORY_ADDRESS IN (SELECT ID FROM MODBUS_MEMORY_ADDRESSES WHERE INSTANCEGUID=@InstanceGUID AND ID_DEVICE="+fi.ToString()+"));";
                    sqlCom.ExecuteNonQuery();
                    sqlCom.CommandText = "DELETE FROM MODBUS_MEMORY_ADDRESS_RANGES WHERE ID_MODBUS_MEMORY_ADDRESS IN (SELECT ID FROM MODBUS_MEMORY_ADDRESSES WHERE INSTANCEGUID=@InstanceGUID AND ID_DEVICE="+fi.ToString()+");";
                    sqlCom.ExecuteNonQuery();
                    sqlCom.CommandText = "DELETE FROM MODBUS_MEMORY_ADDRESSES WHERE INSTANCEGUID=@InstanceGUID AND ID_DEVICE="+fi.ToString();
                    sqlCom.ExecuteNonQuery();
                }
                else if (manufacturerSystem == ManufacturerSystem.Webserver)
                {
                    // Only the root node for this device is deleted here. Its children are not
                    // walked as they are for Modbus.
                    sqlCom.CommandText = "DELETE FROM TREENODES WHERE INSTANCEGUID=@InstanceGUID AND [ID_PARENT_TREENODE] IS NULL AND HANDLE=" + fi.ToString();
                    // A Webserver device with child nodes under this root keeps those child rows,
                    // because only rows with a NULL ID_PARENT_TREENODE match.
                    sqlCom.ExecuteNonQuery();
                }

                //Attenzione!! Vengono rimossi anche i riferimenti nelle tabelle di relazione esterne alla tabella DEVICES.
                sqlCom.CommandText = "DELETE FROM MAC_PLANT_CODES_DEVICES WHERE ID_DEVICE="+fi.ToString();
                // Relation rows go before the DEVICES row, so no link table is left pointing at a
                // device that no longer exists.
                sqlCom.ExecuteNonQuery();
                // Each relation table is cleared by ID_DEVICE in its own statement, in the order
                // plant codes, groups, addresses and environments.
                sqlCom.CommandText = "DELETE FROM MAC_GROUPS_DEVICES WHERE ID_DEVICE=" + fi.ToString();
                sqlCom.ExecuteNonQuery();
                sqlCom.CommandText = "DELETE FROM ADDRESSES_DEVICES WHERE ID_DEVICE=" + fi.ToString();
                sqlCom.ExecuteNonQuery();
                sqlCom.CommandText = "DELETE FROM ENVIRONMENT_DEVICES WHERE ID_DEVICE=" + fi.ToString();
                sqlCom.ExecuteNonQuery();
                // The device row is deleted last. Its custom description rows are not deleted by
                // this method.
                sqlCom.CommandText = "DELETE FROM DEVICES WHERE ID=" + fi.ToString();
                sqlCom.ExecuteNonQuery();

                // Time-slot relations are refreshed after the device is gone, so the refresh no
                // longer finds it.
                global::BIG.Database.SharedFunctions.RefreshMACTimeSlotDeviceRelations(-1,-1,fi, true, connectionString, "");
                
                // The trace records the final DELETE text and all field values as they were before
                // deletion.
                if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Delete, sqlCom.CommandText, "Removed record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));

                // Resetting to -1 means a later SaveChanges on this instance takes the insert
                // path.
                fi = -1;
                // The statements run one at a time on the open connection with no transaction
                // around them. An exception partway leaves the earlier deletions in place and
                // returns false.
                bReturn = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "Delete", ex.Message);
                // Delete has no out parameter for the message. The log entry is the only record of
                // the cause, and callers see just false.
                bReturn = false;
            }
            finally
            {
                // Runs after both success and failure, so the connection opened above is never
                // left open.
                if (sqlCon != null)
                    if (sqlCon.State != ConnectionState.Closed) sqlCon.Close();
            }
            // A true result means every statement above ran and fi is now -1.
            return bReturn;
        }
        #endregion
    }
}
