/*
 * Implements the shared core of a gateway service. A TCP server accepts client connections, each
 * received line is queued, and a background thread parses the XML requests and dispatches them to
 * virtual or abstract hooks that concrete gateways override. Values reported by a gateway pass
 * through HandleAddressReceived and the AddAddressValueUpdate overloads, which decide what to
 * forward to clients and which SQL statements to queue; SaveLogValueAndCommand and
 * SaveAddressValue drain those buffers into the database in batches. Read and log settings loaded
 * from the database drive per-address read timers, a polling thread for client-requested reads, a
 * paced startup read timer and device ping timers. Shared lists are guarded by locking the list
 * objects themselves, and Stop aborts the workers and releases the timers and lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading;
using System.Collections.Concurrent;
using System.Xml;
using System.Data;
using BIG.Static;
using BIG.Static.Enum;
using System.Diagnostics.CodeAnalysis;
using BIG.Database;
using BIG.Database.Classes;
using System.Diagnostics;
using System.Globalization;
using System.Xml.XPath;
using System.Security;
using System.ServiceProcess;
using System.Reflection;
using System.IO;
using System.Linq;
using System.Text;
using System.Timers;
using BIG.Shared.Classes;
using BlackBoxArea = BIG.Static.Enum.BlackBox.Area;
using BlackBoxSection = BIG.Static.Enum.BlackBox.Section;
using BlackBoxCategory = BIG.Static.Enum.BlackBox.Category;
using BlackBoxSubCategory = BIG.Static.Enum.BlackBox.SubCategory;
using BlackBoxAction = BIG.Static.Enum.BlackBox.Action;
using static BIG.Gateways.Classes.BIGGatewayClient4FinalGateway;

namespace BIG.Gateways.Classes
{
    public abstract partial class BIGGatewayServer
    {
        /*********************/
        /* Protected members */
        /*********************/

        protected const int maxReadRetries = 3;

        //Generic variables node name
        protected const string VariableNodeName = "Variables";
        /// <summary>
        /// Top-level address segments and tree folder names for the built-in variables.
        /// ResponseToVariableReadRequest switches on the first segment of a requested address
        /// against these names, and GetVariablesFolderTreeNodeID gives each folder named after one
        /// of them its own fixed negative tree node handle.
        /// </summary>
        protected const string MainErrorName = "Error";
        protected const string MainWarningName = "Warning";
        protected const string MainInfoName = "Info";
        protected const string MainDeviceInfoName = "DeviceInfo";
        protected const string MainEmergencyLamp = "EmergencyLamp";
        protected const string MainEmergencyLampGroup = "EmergencyLampGroup";
        protected const string MainSystemName = "System";

        /// <summary>
        /// Second address segments under Error, Warning and Info. A variable address is the "/"
        /// join of a main and a middle name, so MainErrorName with MiddleCodeName gives
        /// "Error/Code".
        /// </summary>
        private const string MiddleCodeName = "Code";
        private const string MiddleDescriptionName = "Description";
        private const string MiddleTimeStampName = "TimeStamp";
        private const string MiddlePulseName = "Pulse";

        /// <summary>
        /// Last error, warning and info, set by SetLastErrorData, SetLastWarningData and
        /// SetLastInfoData. ResponseToVariableReadRequest answers reads from these fields. A
        /// timestamp still equal to DateTime.MinValue means nothing was reported yet, and it is
        /// sent as an empty string.
        /// </summary>
        private int lastErrorCode = 0;
        private string lastErrorDescription = "";
        private DateTime lastErrorTimestamp = DateTime.MinValue;
        private int lastWarningCode = 0;
        private string lastWarningDescription = "";
        private DateTime lastWarningTimestamp = DateTime.MinValue;
        private int lastInfoCode = 0;
        private string lastInfoDescription = "";
        private DateTime lastInfoTimestamp = DateTime.MinValue;

        /// <summary>
        /// Middle segment of the per-device reachability variable, so a device with physical
        /// address P is exposed as "P/Reachable". The default branch of
        /// ResponseToVariableReadRequest treats any "X/Reachable" address as a connection query for
        /// device X.
        /// </summary>
        public const string MiddleConnectedName = "Reachable";
        /// <summary>
        /// Middle segments under System. In ElaborateWriteRequest, a value containing "1" written
        /// to "System/Restart" ends the process, and one written to "System/Stop" stops the named
        /// Windows service.
        /// </summary>
        protected const string MiddleRestartServiceName = "Restart";
        protected const string MiddleStopServiceName = "Stop";

        //Generic device info variables node name
        public const string MiddleMaskVersionName = "MaskVersion";
        /// <summary>
        /// Names of the per-device info variables created for KNX gateways under
        /// Variables.DeviceInfo. RemoveVariablesAddressesAndTreeNodes deletes every address that
        /// ends in "/" followed by one of these names.
        /// </summary>
        public const string MiddleOrderNumberName = "OrderNumber";
        public const string MiddleSerialNumberName = "SerialNumber";
        public const string MiddleProgrammingModeName = "ProgrammingMode";
        public const string MiddleApplicationProgram1Name = "ApplicationProgram1";
        public const string MiddleLoadState1Name = "LoadState1";
        public const string MiddleRunState1Name = "RunState1";
        public const string MiddleApplicationProgram2Name = "ApplicationProgram2";
        public const string MiddleLoadState2Name = "LoadState2";
        public const string MiddleRunState2Name = "RunState2";
        public const string MiddleAddressTableLoadStateName = "AddressTableLoadState";
        public const string MiddleAssociationTableLoadStateName = "AssociationTableLoadState";

        /// <summary>
        /// XML settings document used when settings come from a file. GetSettings,
        /// ElaborateSettingsWriteSetup and ReadCryptographySettingsFromFile locate this gateway in
        /// it through the Gateway element whose InstanceGUID attribute matches.
        /// </summary>
        protected XmlDocument settings;

        /// <summary>
        /// Gateway name. It is passed as the user to every SaveChanges call and is written into
        /// queued statements as USERNAME or DESCRIPTION_GATEWAY.
        /// </summary>
        private string name = "";
        protected string instanceGUID = "";
        private bool toDelete;
        /// <summary>
        /// Paces the startup reads in addressToReadOnStart at one per tick. LoadReadAndLogSettings
        /// creates it, StartServiceReadTimer starts it, and its Elapsed handler restarts it until
        /// the list is empty.
        /// </summary>
        private System.Timers.Timer timerAddressServiceRead;

        /// <summary>
        /// Culture used to parse numeric values. It is static, so every instance shares it and each
        /// constructor overwrites it. The static CheckForSendValue reads it as well.
        /// </summary>
        protected static volatile CultureInfo welbeRiaCultureInfo;

        /// <summary>
        /// Raw lines received from TCP clients. TCPServer_LineReceived enqueues them and
        /// ElaborateNewMessage dequeues them through GetOldestMessage; both sides lock the queue
        /// object itself.
        /// </summary>
        protected Queue messages;
        protected Logger bigLogger;
        protected BIGQuery bigQuery;
        protected string dbConnectionString;
        protected int mDBID;
        /// <summary>
        /// Last message ID handed out. After the constructor resets it to 0, only GetNewMessageID
        /// changes it, through Interlocked.Increment.
        /// </summary>
        protected int mMessageID;
        protected bool useCryptography;

        // Define TCP Server
        protected volatile BIGTCPServer tcpServer;

        /// <summary>
        /// Selects per-kind branches throughout this class: which variables are created or deleted,
        /// whether values are coalesced per address (Modbus), whether ACK and NACK texts are
        /// logged, and how long the writer threads sleep between passes.
        /// </summary>
        protected GatewayKind gatewayKind;

        /// <summary>
        /// Per-address read timers. Each one raises OnAddressReadRequest, which is wired to
        /// FinalGatewayOnAddressReadRequest. Removal code nulls a slot just before RemoveAt, and
        /// every lookup skips null entries.
        /// </summary>
        protected List<BIGAddressReadTimer> addressToReadPeriodical;
        /// <summary>
        /// Devices with pinging enabled, loaded from the DEVICES table. Each raises
        /// OnDevicePingRequest, wired to FinalGatewayOnDevicePingRequest, and PingDevices pings the
        /// listed ones on demand.
        /// </summary>
        protected List<BIGDevicePing> devicesToPing;

        /// <summary>
        /// When true, every stored non-Modbus value also queues an insert into LOG_ALL_TELEGRAMS,
        /// and SaveAddressValue adds the same insert to its batch. GetReadAndLogSettings reloads it
        /// from the LogAllTelegrams setting.
        /// </summary>
        protected bool logAllTelegrams = false;

        /// <summary>
        /// Startup reads. Each entry is the joined address and instance GUID, then "|", then the
        /// Modbus range ID. TimerAddressServiceRead_Elapsed consumes the first entry on each tick.
        /// </summary>
        protected List<string> addressToReadOnStart;
        /// <summary>
        /// Addresses whose values are written to LOG_TELEGRAMS. Each entry keeps its last logged
        /// value and timestamp so that CheckForSendValue can throttle logging.
        /// </summary>
        protected List<BIGAddressLogRequired> addressLogRequired;
        /// <summary>
        /// Reads requested by clients. There is one entry per instance GUID and address, and each
        /// entry holds the set of requesting clients. PeriodicalReadAddresses polls the list and
        /// AddAddressValueUpdate stamps it.
        /// </summary>
        protected volatile List<BIGAddressPeriodicalRead> addressPeriodicalRead;
        /// <summary>
        /// Watchers that use timers to detect an address not being received, or not changing,
        /// within a set time. AddAddressValueUpdate passes every stored value to the matching
        /// watcher through NewValueReceived.
        /// </summary>
        protected List<BIGAddressCheckReceived> addressCheckReceived;
        /// <summary>
        /// SQL statements waiting for SaveLogValueAndCommand. Every producer locks the list before
        /// adding, and the writer copies and clears it under the same lock.
        /// </summary>
        private volatile List<string> sqlCommandText = new List<string>();
        /// <summary>
        /// Pending Modbus value updates, at most one per address. AddAddressValueUpdate fills the
        /// list and SaveAddressValue drains it.
        /// </summary>
        private volatile List<AddressValueUpdate> valuesUpdated = new List<AddressValueUpdate>();
        /// <summary>
        /// Worker threads. Each worker loop runs while its own thread IsAlive, which stays true
        /// while that loop is running, so the loops end when StopThreads aborts them.
        /// </summary>
        protected Thread saveLogValueAndCommandThread, saveAddressValueThread, elaborateThread, periodicalReadAddressThread, threadPingDevices;
        /// <summary>
        /// Refresh changes ports and settings only while this is true. The base
        /// FinalGatewayWriteSetup sets it to false.
        /// </summary>
        protected bool ignoreRefreshTimer;

        /// <summary>
        /// The first flag is true while RefreshAddressesReadAndLogs runs. If the second flag is
        /// true when a refresh finishes, the refresh clears it and runs once more.
        /// </summary>
        protected bool executingRefreshAddressesReadAndLogs = false, requestExecuteRefreshAddressesReadAndLogs = false;

        /// <summary>
        /// Makes the first ReadCryptographySettingsFromDatabase call apply the stored settings even
        /// when they equal the current field values.
        /// </summary>
        protected bool firstTimeReadCryptographySettings = true;
        protected string cryptoKey = "";

        /// <summary>
        /// Chooses the database over the XML file as the source of settings. Start and Refresh
        /// overwrite it. With false, GetVariablesFolderTreeNodeID returns 0, and the loading,
        /// refresh and value-storing methods do nothing.
        /// </summary>
        protected bool readSettingsFromDB = true;
        /// <summary>
        /// makePeriodicalRead gates StartPeriodicalReadTimers, and
        /// savePeriodicalReadRequestInCommandsHistory gates SaveReadRequestInCommanHistory.
        /// GetReadAndLogSettings reloads both.
        /// </summary>
        protected bool makePeriodicalRead = true;
        protected bool savePeriodicalReadRequestInCommandsHistory = true;

        /// <summary>
        /// sendAlwaysReadedAddress forwards the value of the address last read even when it did not
        /// change. sendUpdate also forwards values to the linked update addresses.
        /// notifyUndefinedGroups lets values for unknown addresses (Index below 0) reach clients.
        /// </summary>
        protected bool sendAlwaysReadedAddress = true;
        protected bool sendUpdate = true;
        protected bool notifyUndefinedGroups = true;

        /// <summary>
        /// Device descriptions keyed by physical address, or by the plain address when the device
        /// was found through its address link. AddAddressValueUpdate fills it lazily, and
        /// ClearDataStructures drops it.
        /// </summary>
        private Dictionary<string, string> hashDevicesByPhysicalAddress;

        /// <summary>
        /// Concrete gateway start. Start passes the IDs of the three basic device kinds, which stay
        /// 0 when settings are not read from the database.
        /// </summary>
        public abstract bool FinalGatewayStart(int DevicekindInt = 0, int DevicekindString = 0, int DevicekindBoolean = 0);
        /// <summary>
        /// Runs from Stop after the ping thread is aborted and before the TCP server stops
        /// listening.
        /// </summary>
        protected abstract void FinalGatewayStop();
        /// <summary>
        /// Asked to read one address. The read timers call it through their event,
        /// TimerAddressServiceRead_Elapsed calls it with a minimum delay of 0, and
        /// PeriodicalReadAddresses calls it with the entry's timing in seconds.
        /// </summary>
        protected abstract void FinalGatewayOnAddressReadRequest(string InstanceGUIDToRead, string AddressToRead, double MinDelayFromLastRead);
        /// <summary>
        /// Called by each BIGDevicePing through OnDevicePingRequest with that device's physical
        /// address.
        /// </summary>
        protected abstract void FinalGatewayOnDevicePingRequest(string Address);
        /// <summary>
        /// RefreshAddressesReadAndLogs checks this before restarting the periodic read timers.
        /// </summary>
        protected abstract bool FinalGatewayDeviceConnected();

        /// <summary>
        /// Raised with the instance GUID and the gateway's XML node after
        /// ElaborateSettingsWriteSetup changes file settings, or through
        /// RaiseEvent_OnGatewaySettingsUpdated.
        /// </summary>
        public event OnGatewaySettingsUpdatedEventHandler OnGatewaySettingsUpdated;
        public event OnExitServiceRequestDelegate OnExitServiceRequest;
        public event OnRestartServiceRequestEventHandler OnRestartServiceRequest;


        /**********************/
        /* Public properties  */
        /**********************/

        public string Name { get { return name; } set { name = value; } }
        public GatewayKind GatewayKind { get { return gatewayKind; } set { gatewayKind = value; } }
        public string InstanceGUID { get { return instanceGUID; } }
        public string GatewayCryptoKey { get { return cryptoKey; } }
        public bool ToDelete { get { return toDelete; } set { toDelete = value; } }

        /***************************/
        /* Protected setter/getter  */
        /***************************/
        protected void SetAddressLog(string Address, bool Enable)
        {
            // The list is created on first use so callers can enable logging before any settings
            // were loaded. The lookup below runs before the lock is taken.
            if (addressLogRequired == null)
            {
                addressLogRequired = new List<BIGAddressLogRequired>();
            }

            // Index of the entry with exactly this address, or -1 when absent; null slots are
            // skipped.
            int foundIndex = addressLogRequired.FindIndex(address => (address != null && address.Address == Address));

            lock (addressLogRequired)
            {
                // Enabling an unknown address adds an entry that is active with PreviousActive
                // false, so a later ResetAddressLog removes it instead of restoring it.
                if (Enable == true)
                {
                    if (foundIndex < 0)
                    {
                        addressLogRequired.Add(new BIGAddressLogRequired(this.instanceGUID, Address, 0, 0, "", "", "", 0, ""));
                        addressLogRequired[addressLogRequired.Count - 1].Active = true;
                        addressLogRequired[addressLogRequired.Count - 1].PreviousActive = false;
                    }
                    else
                    {
                        // For an existing entry, the current state is saved before the change so
                        // that ResetAddressLog can put it back.
                        addressLogRequired[foundIndex].PreviousActive = addressLogRequired[foundIndex].Active;
                        addressLogRequired[foundIndex].Active = true;
                    }
                }
                else
                {
                    // Disabling an address that has no entry does nothing; no inactive entry is
                    // created for it.
                    if (foundIndex > -1)
                    {
                        addressLogRequired[foundIndex].PreviousActive = addressLogRequired[foundIndex].Active;
                        addressLogRequired[foundIndex].Active = false;
                    }
                }
            }
        }

        protected void ResetAddressLog(string Address)
        {
            // Undoes SetAddressLog. An entry that was inactive before the change is removed. Any
            // other entry gets its Active flag back from PreviousActive. Unknown addresses are
            // ignored.
            int foundIndex = addressLogRequired.FindIndex(address => (address != null && address.Address == Address));

            if (foundIndex > -1)
            {
                lock (addressLogRequired)
                {
                    // PreviousActive false covers both entries that SetAddressLog created and
                    // existing entries that were inactive before enabling; both are removed.
                    if (addressLogRequired[foundIndex].PreviousActive == false)
                    {
                        addressLogRequired.RemoveAt(foundIndex);
                    }
                    else
                    {
                        addressLogRequired[foundIndex].Active = addressLogRequired[foundIndex].PreviousActive;
                    }
                }
            }
        }

        protected void SetAddressReadInterval(string Address, int ReadInterval)
        {
            // Temporarily overrides the read interval of one address, all under the timer list
            // lock so the list cannot change during the search.
            int foundIndex;
            lock (addressToReadPeriodical)
            {
                foundIndex = addressToReadPeriodical.FindIndex(address => (address != null && address.Address == Address));

                // A positive interval either creates a new timer subscribed to
                // FinalGatewayOnAddressReadRequest, or saves the old interval in
                // PreviousTimerInterval before replacing it. Either way the timer is restarted
                // with TimerStart(5).
                if (ReadInterval > 0)
                {
                    if (foundIndex < 0)
                    {
                        addressToReadPeriodical.Add(new BIGAddressReadTimer(ref bigLogger, instanceGUID, Address, ReadInterval));
                        addressToReadPeriodical[addressToReadPeriodical.Count - 1].OnAddressReadRequest += FinalGatewayOnAddressReadRequest;
                        addressToReadPeriodical[addressToReadPeriodical.Count - 1].TimerStart(5);
                    }
                    else
                    {
                        addressToReadPeriodical[foundIndex].PreviousTimerInterval = addressToReadPeriodical[foundIndex].TimerInterval;
                        addressToReadPeriodical[foundIndex].TimerInterval = ReadInterval;
                        addressToReadPeriodical[foundIndex].TimerStart(5);
                    }
                }
                else
                {
                    // Zero or a negative interval stops an existing timer but keeps it in the
                    // list, so ResetAddressReadInterval can still find it.
                    if (foundIndex > -1)
                    {
                        addressToReadPeriodical[foundIndex].TimerStop();
                    }
                }
            }
        }

        protected void ResetAddressReadInterval(string Address)
        {
            // Undoes SetAddressReadInterval. A saved positive interval is restored and the timer
            // restarted. Otherwise the timer is stopped, unsubscribed from
            // FinalGatewayOnAddressReadRequest and removed, so it raises no further reads.
            int foundIndex = addressToReadPeriodical.FindIndex(address => (address != null && address.Address == Address));

            if (foundIndex > -1)
            {
                lock (addressToReadPeriodical)
                {
                    if (addressToReadPeriodical[foundIndex].PreviousTimerInterval > 0)
                    {
                        addressToReadPeriodical[foundIndex].TimerInterval = addressToReadPeriodical[foundIndex].PreviousTimerInterval;
                        addressToReadPeriodical[foundIndex].TimerStart(5);
                    }
                    else
                    {
                        addressToReadPeriodical[foundIndex].TimerStop();
                        addressToReadPeriodical[foundIndex].OnAddressReadRequest -= FinalGatewayOnAddressReadRequest;
                        // The slot is nulled before RemoveAt; other lookups in this class skip
                        // null entries.
                        addressToReadPeriodical[foundIndex] = null;
                        addressToReadPeriodical.RemoveAt(foundIndex);
                    }
                }
            }
        }

        protected void UpdateAddressLogOffset(string Address, double LogOffset)
        {
            // Persists a new log offset for one address. It queues an UPDATE of ADDRESSES and a
            // BLACK_BOX audit row whose QUERY_EXECUTED column holds the text of that update; both
            // run later on the writer thread.
            bigLogger.Log(99, "_________ UpdateAddressLogOffset for address " + Address + " to value " + LogOffset.ToString());
            string SqlText1 = "UPDATE ADDRESSES SET LOG_OFFSET=" + BIG.Static.Conversion.FloatToSQL(LogOffset) + " WHERE [ADDRESS]='" + BIG.Static.Conversion.StrToSQL(Address) + "' AND [INSTANCEGUID]='" + this.instanceGUID + "';";
            // The audit row records the gateway name as user, the DB area, update action and table
            // ADDRESSES, the new offset as notes and the address as keyword.
            string SqlText2 = "INSERT INTO [dbo].[BLACK_BOX] ([USERNAME],[TIMESTAMP],[AREA],[SECTION],[CATEGORY],[SUBCATEGORY],[ACTION],[TABLE_NAME],[QUERY_EXECUTED],[NOTES],[KEYWORDS]) VALUES ('" + BIG.Static.Conversion.StrToSQL(this.name) + "', GETDATE(), " + ((int)BlackBoxArea.DB).ToString() + ", " + ((int)BlackBoxSection.None).ToString() + ", " + ((int)BlackBoxCategory.None).ToString() + ", " + ((int)BlackBoxSubCategory.None).ToString() + ", " + ((int)BlackBoxAction.Update).ToString() + ", 'ADDRESSES', '" + BIG.Static.Conversion.StrToSQL(SqlText1) + "', '" + BIG.Static.Conversion.StrToSQL("LOG_OFFSET=" + BIG.Static.Conversion.FloatToSQL(LogOffset)) + "','" + BIG.Static.Conversion.StrToSQL(Address) + "');";

            // Both statements are added under one lock, so the writer thread takes both in the
            // same pass and runs them in this order.
            lock (sqlCommandText)
            {
                this.sqlCommandText.Add(SqlText1);
                this.sqlCommandText.Add(SqlText2);
            }
        }

        /*************/
        /* Variables */
        /*************/

        public void CreateVariableAddress(string Main, string Middle, string Lower, string Name, int IDDeviceKind, string InstanceGUID = "11111111-1111-1111-1111-111111111111", bool WithNode = false, int IDParentTreeNode = 0, string ParentTreeNodeName = "")
        {
            // Same as the next overload with ReadOnly set to true.
            CreateVariableAddress(Main, Middle, Lower, Name, IDDeviceKind, InstanceGUID, WithNode, IDParentTreeNode, ParentTreeNodeName, true);
        }

        public void CreateVariableAddress(string Main, string Middle, string Lower, string Name, int IDDeviceKind, string InstanceGUID = "11111111-1111-1111-1111-111111111111", bool WithNode = false, int IDParentTreeNode = 0, string ParentTreeNodeName = "", bool ReadOnly = true)
        {
            // No query object is passed on, so the existence check in the next overload is skipped
            // and a new address row is always created.
            BIGQuery NoQuery = null;
            CreateVariableAddress(ref NoQuery, Main, Middle, Lower, Name, IDDeviceKind, InstanceGUID, WithNode, IDParentTreeNode, ParentTreeNodeName, ReadOnly);
        }

        public void CreateVariableAddress(ref BIGQuery BIGQuery, string Main, string Middle, string Lower, string Name, int IDDeviceKind, string InstanceGUID = "11111111-1111-1111-1111-111111111111", bool WithNode = false, int IDParentTreeNode = 0, string ParentTreeNodeName = "", bool ReadOnly = true)
        {
            // The address is built from the parts that are present. Main "Error", Middle "Code"
            // and an empty Lower give "Error/Code". A non-empty Lower adds a third segment, as in
            // "BACNET/0/WhoIs". An empty Middle leaves Main alone.
            string Address = "";
            if (Lower != "")
            {
                Address = string.Join("/", new string[] { Main, Middle, Lower });
            }
            else if (Middle != "")
            {
                Address = string.Join("/", new string[] { Main, Middle });
            }
            else
            {
                Address = Main;
            }

            BIGAddressDB AddressDB = null;
            // The address is created only when there is no query object, or when no row exists for
            // this address and instance GUID. An existing address is left untouched, and no tree
            // node is added for it either.
            if (BIGQuery == null || !BIGQuery.GetAddressByInstanceGUIDAndAddress(Address, InstanceGUID, out AddressDB))
            {
                // New variables are active, have low priority and are flagged IsVariable.
                // SaveChanges must run before the tree node is built so that the node can take the
                // new address ID.
                AddressDB = new BIGAddressDB(ref bigLogger, dbConnectionString, false);
                AddressDB.InstanceGUID = InstanceGUID;
                AddressDB.Address = Address;
                AddressDB.Priority = "Low";
                AddressDB.Name = Name;
                AddressDB.IDDeviceKind = IDDeviceKind;
                AddressDB.ReadOnly = ReadOnly;
                AddressDB.Active = true;
                AddressDB.IsVariable = true;
                AddressDB.SaveChanges(name, false);

                // WithNode adds a tree node under IDParentTreeNode, linked to the new address. Its
                // full name is the parent name, ".", then Name, so an empty parent name gives
                // ".Name". Handle -1 is the same value GetVariablesFolderTreeNodeID gives ordinary
                // nodes.
                if (WithNode)
                {
                    BIGTreeNodeDB TreeNode = new BIGTreeNodeDB(ref bigLogger, dbConnectionString, false);
                    TreeNode.FromETS = false;
                    TreeNode.NodeName = Name;
                    TreeNode.IDParentTreeNode = IDParentTreeNode;
                    TreeNode.IDAddress = ((BIGAbstractClassDB)AddressDB).ID;
                    TreeNode.InstanceGUID = instanceGUID;
                    TreeNode.Handle = -1;
                    TreeNode.IsVariable = true;
                    TreeNode.FullName = ParentTreeNodeName + "." + Name;
                    ((BIGAbstractClassDB)TreeNode).SaveChanges(name);
                }
            }
        }

        protected void CreateConnectionDeviceKinds(ref BIGQuery BIGQuery, out int DevicekindInt)
        {
            // Finds or creates a connection-status device kind. The lookup filters on
            // GatewayKind.Unknown, INTEGER high-level data and a STATES value containing
            // "connected". When it matches, the ID of the first match is returned.
            GatewayKind Kind = GatewayKind.Unknown;
            List<BIGDeviceKindDB> DeviceKinds = null;
            BIGQuery.GetDeviceKindByWhereClause("[GATEWAY_KIND]=" + ((int)Kind).ToString() + " AND [HILEVELDATAFORMAT] = 'INTEGER' AND [STATES] like '%connected%'", out DeviceKinds);

            // If nothing matched, a kind is created with the same English name, methods and states
            // in each of its numbered language fields, integer data, default value 0, not
            // displayed and not default. Its ID is returned after saving.
            if (DeviceKinds.Count == 0)
            {
                BIGDeviceKindDB DeviceKind = new BIGDeviceKindDB(bigLogger, BIGQuery, "EN");
                DeviceKind.GatewayKind = Kind;
                DeviceKind.Name1040 = "Connection status";
                DeviceKind.Methods1040 = "Connect=1|Disconnect=0|Switch=VALUE NOT";
                DeviceKind.States1040 = "Connected=2|Connecting=1|Disconnected=0";
                DeviceKind.GatewayDataFormat = "Integer";
                DeviceKind.IsDefault = false;
                DeviceKind.Displayed = false;
                DeviceKind.Name1033 = "Connection status";
                DeviceKind.Methods1033 = "Connect=1|Disconnect=0|Switch=VALUE NOT";
                DeviceKind.States1033 = "Connected=2|Connecting=1|Disconnected=0";
                DeviceKind.Name1034 = "Connection status";
                DeviceKind.Methods1034 = "Connect=1|Disconnect=0|Switch=VALUE NOT";
                DeviceKind.States1034 = "Connected=2|Connecting=1|Disconnected=0";
                DeviceKind.Name1036 = "Connection status";
                DeviceKind.Methods1036 = "Connect=1|Disconnect=0|Switch=VALUE NOT";
                DeviceKind.States1036 = "Connected=2|Connecting=1|Disconnected=0";
                DeviceKind.Name1031 = "Connection status";
                DeviceKind.Methods1031 = "Connect=1|Disconnect=0|Switch=VALUE NOT";
                DeviceKind.States1031 = "Connected=2|Connecting=1|Disconnected=0";
                DeviceKind.HiLevellDataFormat = "INTEGER";
                DeviceKind.DefaultValue = "0";
                ((BIGAbstractClassDB)DeviceKind).SaveChanges(name);
                DevicekindInt = ((BIGAbstractClassDB)DeviceKind).ID;
            }
            else
            {
                DevicekindInt = ((BIGAbstractClassDB)DeviceKinds[0]).ID;
            }
        }

        protected void CreateBasicDeviceKinds(ref BIGQuery BIGQuery, out int DevicekindInt, out int DevicekindString, out int DevicekindBoolean, GatewayKind NewGatewayKind = GatewayKind.Unknown)
        {
            // Device kinds are created for NewGatewayKind when one is given, otherwise for the
            // current kind. The field is swapped only for the duration of the query call and then
            // restored.
            GatewayKind CurrentGatewayKind = gatewayKind;
            if (NewGatewayKind != GatewayKind.Unknown)
            {
                gatewayKind = NewGatewayKind;
            }

            DevicekindInt = 0;
            DevicekindString = 0;
            DevicekindBoolean = 0;
            // The query creates or finds the integer, string and boolean kinds for this gateway
            // kind and returns their IDs through the three outputs.
            BIGQuery.CreateBasicDeviceKinds(gatewayKind, out DevicekindInt, out DevicekindString, out DevicekindBoolean, name);

            gatewayKind = CurrentGatewayKind;
        }

        protected int GetVariablesFolderTreeNodeID(ref BIGQuery BIGQuery, string NodeName, string NodeFullName, int IDPParentNode)
        {
            // Returns the ID of a folder tree node, one with no linked address, named NodeName
            // under IDPParentNode, or at the root when IDPParentNode is 0; a missing folder is
            // created. The result is 0 when settings are not read from the database or when the
            // new node cannot be saved, and callers then pass 0 as the parent.
            int Result = 0;
            List<BIGTreeNodeDB> TreeNodes = null;

            if (readSettingsFromDB)
            {
                string ParentClause = "ID_PARENT_TREENODE IS NULL";
                if (IDPParentNode > 0)
                {
                    ParentClause = "ID_PARENT_TREENODE=" + IDPParentNode.ToString();
                }

                // An existing folder is marked as a variable folder and saved again before its ID
                // is returned; only the first match is used.
                if (BIGQuery.GetTreeNodesByWhereClause(" TREENODES.INSTANCEGUID='" + Conversion.StrToSQL(instanceGUID) + "' AND ID_ADDRESS IS NULL AND " + ParentClause + " AND NODE_NAME='" + Conversion.StrToSQL(NodeName) + "'", out TreeNodes))
                {
                    TreeNodes[0].IsVariable = true;
                    ((BIGAbstractClassDB)TreeNodes[0]).SaveChanges(name);
                    Result = ((BIGAbstractClassDB)TreeNodes[0]).ID;
                }
                else
                {
                    BIGTreeNodeDB TreeNode = new BIGTreeNodeDB(ref bigLogger, dbConnectionString, false);
                    TreeNode.FromETS = false;
                    TreeNode.NodeName = NodeName;
                    TreeNode.FullName = NodeFullName;
                    TreeNode.IDParentTreeNode = IDPParentNode;
                    TreeNode.IDAddress = 0;
                    TreeNode.InstanceGUID = instanceGUID;

                    // Each well-known folder name gets its own fixed negative handle, and any
                    // other name gets -1.
                    switch (NodeName)
                    {
                        case MainErrorName:
                            TreeNode.Handle = -2;
                            break;
                        case MainWarningName:
                            TreeNode.Handle = -3;
                            break;
                        case MainInfoName:
                            TreeNode.Handle = -4;
                            break;
                        case MainDeviceInfoName:
                            TreeNode.Handle = -5;
                            break;
                        case MainEmergencyLamp:
                            TreeNode.Handle = -6;
                            break;
                        case MainEmergencyLampGroup:
                            TreeNode.Handle = -7;
                            break;
                        default:
                            TreeNode.Handle = -1;
                            break;
                    }

                    TreeNode.IsVariable = true;
                    // The ID is taken only after a successful save; a failed save leaves 0.
                    if (((BIGAbstractClassDB)TreeNode).SaveChanges(name))
                    {
                        Result = ((BIGAbstractClassDB)TreeNode).ID;
                    }
                }
            }

            return Result;
        }

        private void RemoveReachableVariables(ref BIGQuery BIGQuery)
        {
            // Deletes "…/Reachable" variables whose address does not start with the physical
            // address of any row in DEVICES.
            List<string> SqlTexts = new List<string>();
            // Tree nodes are deleted first because their subquery finds the address IDs in
            // ADDRESSES, and those rows must still exist when it runs.
            SqlTexts.Add("DELETE FROM TREENODES WHERE INSTANCEGUID='" + instanceGUID + "' AND ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE INSTANCEGUID='" + instanceGUID + "' AND [ADDRESS] LIKE '%/Reachable' AND (SELECT count(*) FROM DEVICES WHERE ADDRESSES.Address like PHYSICAL_ADDRESS+'%') = 0);");
            SqlTexts.Add("DELETE FROM ADDRESSES WHERE INSTANCEGUID='" + instanceGUID + "' AND ADDRESS LIKE '%/Reachable' AND (SELECT count(*) FROM DEVICES WHERE ADDRESSES.Address like PHYSICAL_ADDRESS+'%') = 0;");
            // Both statements go out in one request, with 30 passed as the timeout argument.
            BIGQuery.ExecuteNonQueryRequest(SqlTexts, 30);
        }

        private void RemoveVariablesAddressesAndTreeNodes(ref BIGQuery BIGQuery)
        {
            // Deletes the built-in variables so that CreateVariablesAddressesAndTreeNodes can
            // create them fresh.
            List<string> SqlTexts = new List<string>();
            // Tree nodes go first because their delete selects address IDs from ADDRESSES. The
            // fixed list covers Code, Description, TimeStamp and Pulse under Error, Warning and
            // Info, plus System Restart and Stop.
            SqlTexts.Add("DELETE FROM TREENODES WHERE INSTANCEGUID='" + instanceGUID + "' AND ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE INSTANCEGUID='" + instanceGUID + "' AND ([ADDRESS] = 'Error/Code' OR [ADDRESS] = 'Error/Description' OR [ADDRESS] = 'Error/TimeStamp' OR [ADDRESS] = 'Error/Pulse' OR [ADDRESS] = 'Warning/Code' OR [ADDRESS] = 'Warning/Description' OR [ADDRESS] = 'Warning/TimeStamp' OR [ADDRESS] = 'Warning/Pulse' OR [ADDRESS] = 'Info/Code' OR [ADDRESS] = 'Info/Description' OR [ADDRESS] = 'Info/TimeStamp' OR [ADDRESS] = 'Info/Pulse' OR [ADDRESS] = 'System/Restart' OR [ADDRESS] = 'System/Stop'));");
            SqlTexts.Add("DELETE FROM ADDRESSES WHERE INSTANCEGUID='" + instanceGUID + "' AND ([ADDRESS] = 'Error/Code' OR [ADDRESS] = 'Error/Description' OR [ADDRESS] = 'Error/TimeStamp' OR [ADDRESS] = 'Error/Pulse' OR [ADDRESS] = 'Warning/Code' OR [ADDRESS] = 'Warning/Description' OR [ADDRESS] = 'Warning/TimeStamp' OR [ADDRESS] = 'Warning/Pulse' OR [ADDRESS] = 'Info/Code' OR [ADDRESS] = 'Info/Description' OR [ADDRESS] = 'Info/TimeStamp' OR [ADDRESS] = 'Info/Pulse' OR[ADDRESS] = 'System/Restart' OR [ADDRESS] = 'System/Stop');");

            // KNX also drops every per-device info variable, matched by suffix, so
            // "P/SerialNumber" is removed for every device P. Each name adds a tree node delete
            // followed by an address delete.
            if (gatewayKind == GatewayKind.KNX)
            {
                string[] DeviceInfoNames = new string[] { MiddleMaskVersionName, MiddleOrderNumberName, MiddleSerialNumberName, MiddleProgrammingModeName, MiddleAddressTableLoadStateName, MiddleAssociationTableLoadStateName, MiddleApplicationProgram1Name, MiddleLoadState1Name, MiddleRunState1Name, MiddleApplicationProgram2Name, MiddleLoadState2Name, MiddleRunState2Name };
                foreach (string DeviceInfoName in DeviceInfoNames)
                {
                    SqlTexts.Add("DELETE FROM TREENODES WHERE INSTANCEGUID='" + instanceGUID + "' AND ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE INSTANCEGUID='" + instanceGUID + "' AND [ADDRESS] LIKE '%/" + DeviceInfoName + "');");
                    SqlTexts.Add("DELETE FROM ADDRESSES WHERE INSTANCEGUID='" + instanceGUID + "' AND ADDRESS LIKE '%/" + DeviceInfoName + "';");
                }
            }
            else if (gatewayKind == GatewayKind.CISA)
            {
                // This branch and the next delete every tree node and address of this instance,
                // not only the built-in variables.
                SqlTexts.Add("DELETE FROM TREENODES WHERE INSTANCEGUID='" + instanceGUID + "';");
                SqlTexts.Add("DELETE FROM ADDRESSES WHERE INSTANCEGUID='" + instanceGUID + "';");
            }
            else if (gatewayKind == GatewayKind.DormaKabaSaflokSystem6000)
            {
                SqlTexts.Add("DELETE FROM TREENODES WHERE INSTANCEGUID='" + instanceGUID + "';");
                SqlTexts.Add("DELETE FROM ADDRESSES WHERE INSTANCEGUID='" + instanceGUID + "';");
            }

            BIGQuery.ExecuteNonQueryRequest(SqlTexts, 30);
        }

        protected void CreateReachableVariablesAddressesAndTreeNodes(ref BIGQuery BIGQuery, int DevicekindBoolean, int IdParentConnected)
        {
            // Creates one "P/Reachable" boolean variable for each device of this instance under
            // IdParentConnected, after deleting reachable variables that match no device. Existing
            // ones are kept, because CreateVariableAddress skips addresses that are already
            // present.
            RemoveReachableVariables(ref BIGQuery);

            List<BIGDeviceDB> Devices = null;
            if (BIGQuery.GetDevicesByWhereClause("DEVICES.INSTANCEGUID='" + instanceGUID + "'", out Devices))
            {
                for (int i = 0; i < Devices.Count; i++)
                {
                    // The variable name is the device's custom description followed by " -
                    // Reachable", and every node carries the full name "Variables.Reachable." plus
                    // that name.
                    CreateVariableAddress(ref BIGQuery, Devices[i].PhysicalAddress, MiddleConnectedName, "", Devices[i].GetCustomDescription(0, "") + " - Reachable", DevicekindBoolean, instanceGUID, true, IdParentConnected, "Variables.Reachable", true);
                }
            }
        }

        private void CreateVariablesAddressesAndTreeNodes(ref BIGQuery BIGQuery, int DevicekindInt, int DevicekindString, int DevicekindBoolean)
        {
            // Builds the Variables tree and the built-in variables for this gateway.
            int DBVersion = 0;
            // When the database version cannot be read, or is 143 or lower, the existing variable
            // rows are deleted first so that they are recreated by the calls below.
            if (!BIGQuery.GetDBVersion(out DBVersion) || DBVersion <= 143)
            {
                RemoveVariablesAddressesAndTreeNodes(ref BIGQuery);
            }

            // The root folder "Variables" is created first. Each group then gets a sub-folder, and
            // its four variables hang off that folder's ID.
            int IdVariablesNode = GetVariablesFolderTreeNodeID(ref BIGQuery, VariableNodeName, VariableNodeName, 0);

            int IdErrorNode = GetVariablesFolderTreeNodeID(ref BIGQuery, MainErrorName, "Variables.Error", IdVariablesNode);
            // Code variables use the integer kind, Description and TimeStamp the string kind, and
            // Pulse the boolean kind.
            CreateVariableAddress(ref BIGQuery, MainErrorName, MiddleCodeName, "", "Last error code", DevicekindInt, instanceGUID, true, IdErrorNode, "Variables.Error", true);
            CreateVariableAddress(ref BIGQuery, MainErrorName, MiddleDescriptionName, "", "Last error description", DevicekindString, instanceGUID, true, IdErrorNode, "Variables.Error", true);
            CreateVariableAddress(ref BIGQuery, MainErrorName, MiddleTimeStampName, "", "Last error timestamp", DevicekindString, instanceGUID, true, IdErrorNode, "Variables.Error", true);
            CreateVariableAddress(ref BIGQuery, MainErrorName, MiddlePulseName, "", "Last error pulse", DevicekindBoolean, instanceGUID, true, IdErrorNode, "Variables.Error", true);

            int IdWarningNode = GetVariablesFolderTreeNodeID(ref BIGQuery, MainWarningName, "Variables.Warning", IdVariablesNode);
            CreateVariableAddress(ref BIGQuery, MainWarningName, MiddleCodeName, "", "Last warning code", DevicekindInt, instanceGUID, true, IdWarningNode, "Variables.Warning", true);
            CreateVariableAddress(ref BIGQuery, MainWarningName, MiddleDescriptionName, "", "Last warning description", DevicekindString, instanceGUID, true, IdWarningNode, "Variables.Warning", true);
            CreateVariableAddress(ref BIGQuery, MainWarningName, MiddleTimeStampName, "", "Last warning timestamp", DevicekindString, instanceGUID, true, IdWarningNode, "Variables.Warning", true);
            CreateVariableAddress(ref BIGQuery, MainWarningName, MiddlePulseName, "", "Last warning pulse", DevicekindBoolean, instanceGUID, true, IdWarningNode, "Variables.Warning", true);

            int IdInfoNode = GetVariablesFolderTreeNodeID(ref BIGQuery, MainInfoName, "Variables.Info", IdVariablesNode);
            CreateVariableAddress(ref BIGQuery, MainInfoName, MiddleCodeName, "", "Last information code", DevicekindInt, instanceGUID, true, IdInfoNode, "Variables.Info", true);
            CreateVariableAddress(ref BIGQuery, MainInfoName, MiddleDescriptionName, "", "Last information description", DevicekindString, instanceGUID, true, IdInfoNode, "Variables.Info", true);
            CreateVariableAddress(ref BIGQuery, MainInfoName, MiddleTimeStampName, "", "Last information timestamp", DevicekindString, instanceGUID, true, IdInfoNode, "Variables.Info", true);
            CreateVariableAddress(ref BIGQuery, MainInfoName, MiddlePulseName, "", "Last information pulse", DevicekindBoolean, instanceGUID, true, IdInfoNode, "Variables.Info", true);

            int IdSystemNode = GetVariablesFolderTreeNodeID(ref BIGQuery, MainSystemName, "Variables.System", IdVariablesNode);
            // System Restart and Stop are the only built-in variables created writable (ReadOnly
            // false), because ElaborateWriteRequest acts on writes to them.
            CreateVariableAddress(ref BIGQuery, MainSystemName, MiddleRestartServiceName, "", "Restart service", DevicekindBoolean, instanceGUID, true, IdSystemNode, "Variables.System", false);
            CreateVariableAddress(ref BIGQuery, MainSystemName, MiddleStopServiceName, "", "Stop service", DevicekindBoolean, instanceGUID, true, IdSystemNode, "Variables.System", false);

            List<BIGDeviceDB> Devices = null;

            // Kind-specific variables. These card kinds place their Read, Data and Command folders
            // at the root (parent 0) and pass an empty parent name, so their node full names start
            // with ".".
            if (gatewayKind == GatewayKind.CISA)
            {
                int IdReadNode = GetVariablesFolderTreeNodeID(ref BIGQuery, "Read", "Read", 0);
                int IdDataNode = GetVariablesFolderTreeNodeID(ref BIGQuery, "Data", "Data", 0);
                int IdCommandNode = GetVariablesFolderTreeNodeID(ref BIGQuery, "Command", "Command", 0);
                CreateVariableAddress(ref BIGQuery, "Read", "Card", "", "Read card data", DevicekindString, instanceGUID, true, IdReadNode, "", true);
                CreateVariableAddress(ref BIGQuery, "Read", "Track1", "", "Read card track 1", DevicekindString, instanceGUID, true, IdReadNode, "", true);
                CreateVariableAddress(ref BIGQuery, "Read", "Track2", "", "Read card track 2", DevicekindString, instanceGUID, true, IdReadNode, "", true);
                CreateVariableAddress(ref BIGQuery, "Read", "Track3", "", "Read card track 3", DevicekindString, instanceGUID, true, IdReadNode, "", true);
                CreateVariableAddress(ref BIGQuery, "Data", "Card", "", "Card data readed", DevicekindString, instanceGUID, true, IdDataNode, "", true);
                CreateVariableAddress(ref BIGQuery, "Data", "Track1", "", "Card track 1 readed", DevicekindString, instanceGUID, true, IdDataNode, "", true);
                CreateVariableAddress(ref BIGQuery, "Data", "Track2", "", "Card track 2 readed", DevicekindString, instanceGUID, true, IdDataNode, "", true);
                CreateVariableAddress(ref BIGQuery, "Data", "Track3", "", "Card track 3 readed", DevicekindString, instanceGUID, true, IdDataNode, "", true);
                CreateVariableAddress(ref BIGQuery, "Command", "New", "", "Create new card", DevicekindString, instanceGUID, true, IdCommandNode, "", true);
                CreateVariableAddress(ref BIGQuery, "Command", "Duplicate", "", "Duplicate card", DevicekindString, instanceGUID, true, IdCommandNode, "", true);
                CreateVariableAddress(ref BIGQuery, "Command", "CheckOut", "", "Check-Out", DevicekindString, instanceGUID, true, IdCommandNode, "", true);
            }
            else if (gatewayKind == GatewayKind.DormaKabaSaflokSystem6000)
            {
                int IdCommandNode = GetVariablesFolderTreeNodeID(ref BIGQuery, "Command", "Command", 0);
                CreateVariableAddress(ref BIGQuery, "Command", "New", "", "Create new card", DevicekindString, instanceGUID, true, IdCommandNode, "", true);
                CreateVariableAddress(ref BIGQuery, "Command", "Duplicate", "", "Duplicate card", DevicekindString, instanceGUID, true, IdCommandNode, "", true);
                CreateVariableAddress(ref BIGQuery, "Command", "Change", "", "Change card data", DevicekindString, instanceGUID, true, IdCommandNode, "", true);
                CreateVariableAddress(ref BIGQuery, "Command", "CheckOut", "", "Check-Out", DevicekindString, instanceGUID, true, IdCommandNode, "", true);
                CreateVariableAddress(ref BIGQuery, "Command", "CheckIn", "", "Check-In", DevicekindString, instanceGUID, true, IdCommandNode, "", true);
            }
            else if (gatewayKind == GatewayKind.MifareCardPrg || gatewayKind == GatewayKind.MelvetoWCPCardPrg)
            {
                // These kinds put single-segment addresses such as "AC_CARDUID" directly under the
                // Variables folder, without sub-folders.
                CreateVariableAddress(ref BIGQuery, "AC_CARDUID", "", "", "AC_CARDUID", DevicekindString, instanceGUID, true, IdVariablesNode, "", true);
                CreateVariableAddress(ref BIGQuery, "AC_KEYA", "", "", "AC_KEYA", DevicekindString, instanceGUID, true, IdVariablesNode, "", true);
                CreateVariableAddress(ref BIGQuery, "INITIALIZE", "", "", "INITIALIZE", DevicekindString, instanceGUID, true, IdVariablesNode, "", true);
                CreateVariableAddress(ref BIGQuery, "REINITIALIZE", "", "", "REINITIALIZE", DevicekindString, instanceGUID, true, IdVariablesNode, "", true);
                CreateVariableAddress(ref BIGQuery, "AC_CARDDATA", "", "", "AC_CARDDATA", DevicekindString, instanceGUID, true, IdVariablesNode, "", true);
                CreateVariableAddress(ref BIGQuery, "AC_CARDDATA_ABB", "", "", "AC_CARDDATA_ABB", DevicekindString, instanceGUID, true, IdVariablesNode, "", true);
                CreateVariableAddress(ref BIGQuery, "AC_CARD_VIRGIN", "", "", "AC_CARD_VIRGIN", DevicekindString, instanceGUID, true, IdVariablesNode, "", true);
            }
            else if (gatewayKind == GatewayKind.CardPrg5577)
            {
                // Only two card-data addresses for this kind, also directly under Variables.
                CreateVariableAddress(ref BIGQuery, "AC_CARDDATA", "", "", "AC_CARDDATA", DevicekindString, instanceGUID, true, IdVariablesNode, "", true);
                CreateVariableAddress(ref BIGQuery, "AC_CARDDATA_SERIAL", "", "", "AC_CARDDATA_SERIAL", DevicekindString, instanceGUID, true, IdVariablesNode, "", true);
            }
            else if (gatewayKind == GatewayKind.BACNET)
            {
                // Three-segment addresses under "BACNET/0", mixing the integer and string kinds.
                CreateVariableAddress(ref BIGQuery, "BACNET", "0", "WhoIs", "WhoIs", DevicekindInt, instanceGUID, true, IdVariablesNode, "", true);
                CreateVariableAddress(ref BIGQuery, "BACNET", "0", "WhoIsResponse", "WhoIsResponse", DevicekindString, instanceGUID, true, IdVariablesNode, "", true);
                CreateVariableAddress(ref BIGQuery, "BACNET", "0", "ImportDevices", "ImportDevices", DevicekindString, instanceGUID, true, IdVariablesNode, "", true);
                CreateVariableAddress(ref BIGQuery, "BACNET", "0", "ImportDevicesResponse", "ImportDevicesResponse", DevicekindInt, instanceGUID, true, IdVariablesNode, "", true);
            }

            // Device-dependent variables are created only when the device query for this instance
            // succeeds.
            if (BIGQuery.GetDevicesByWhereClause("DEVICES.INSTANCEGUID='" + instanceGUID + "'", out Devices))
            {
                int IdReachableNode = 0;
                int IdMaskVersionNode = 0;
                int IdOrderNumberNode = 0;
                int IdSerialNumberNode = 0;
                int IdProgrammingModeNode = 0;
                int IdApplicationProgram1Node = 0;
                int IdLoadState1Node = 0;
                int IdRunState1Node = 0;
                int IdRunState2Node = 0;
                int IdApplicationProgram2Node = 0;
                int IdLoadState2Node = 0;
                int IdAddressTableLoadStateNode = 0;
                int IdAssociationTableLoadStateNode = 0;

                // KNX gets a DeviceInfo folder with one sub-folder per info variable. Other kinds
                // get a single Reachable folder under Variables, and the other IDs stay 0.
                if (gatewayKind == GatewayKind.KNX)
                {
                    int IdDeviceInfoNode = GetVariablesFolderTreeNodeID(ref BIGQuery, MainDeviceInfoName, "Variables.DeviceInfo", IdVariablesNode);
                    IdReachableNode = GetVariablesFolderTreeNodeID(ref BIGQuery, MiddleConnectedName, "Variables.DeviceInfo.Reachable", IdDeviceInfoNode);
                    IdProgrammingModeNode = GetVariablesFolderTreeNodeID(ref BIGQuery, MiddleProgrammingModeName, "Variables.DeviceInfo.ProgrammingMode", IdDeviceInfoNode);
                    IdMaskVersionNode = GetVariablesFolderTreeNodeID(ref BIGQuery, MiddleMaskVersionName, "Variables.DeviceInfo.MaskVersion", IdDeviceInfoNode);
                    IdOrderNumberNode = GetVariablesFolderTreeNodeID(ref BIGQuery, MiddleOrderNumberName, "Variables.DeviceInfo.OrderNumber", IdDeviceInfoNode);
                    IdSerialNumberNode = GetVariablesFolderTreeNodeID(ref BIGQuery, MiddleSerialNumberName, "Variables.DeviceInfo.SerialNumber", IdDeviceInfoNode);
                    IdAddressTableLoadStateNode = GetVariablesFolderTreeNodeID(ref BIGQuery, MiddleAddressTableLoadStateName, "Variables.DeviceInfo.AddressTableLoadState", IdDeviceInfoNode);
                    IdAssociationTableLoadStateNode = GetVariablesFolderTreeNodeID(ref BIGQuery, MiddleAssociationTableLoadStateName, "Variables.DeviceInfo.AssociationTableLoadState", IdDeviceInfoNode);
                    IdApplicationProgram1Node = GetVariablesFolderTreeNodeID(ref BIGQuery, MiddleApplicationProgram1Name, "Variables.DeviceInfo.ApplicationProgram1", IdDeviceInfoNode);
                    IdLoadState1Node = GetVariablesFolderTreeNodeID(ref BIGQuery, MiddleLoadState1Name, "Variables.DeviceInfo.LoadState1", IdDeviceInfoNode);
                    IdRunState1Node = GetVariablesFolderTreeNodeID(ref BIGQuery, MiddleRunState1Name, "Variables.DeviceInfo.RunState1", IdDeviceInfoNode);
                    IdApplicationProgram2Node = GetVariablesFolderTreeNodeID(ref BIGQuery, MiddleApplicationProgram2Name, "Variables.DeviceInfo.ApplicationProgram2", IdDeviceInfoNode);
                    IdLoadState2Node = GetVariablesFolderTreeNodeID(ref BIGQuery, MiddleLoadState2Name, "Variables.DeviceInfo.LoadState2", IdDeviceInfoNode);
                    IdRunState2Node = GetVariablesFolderTreeNodeID(ref BIGQuery, MiddleRunState2Name, "Variables.DeviceInfo.RunState2", IdDeviceInfoNode);
                }
                else
                {
                    IdReachableNode = GetVariablesFolderTreeNodeID(ref BIGQuery, MiddleConnectedName, "Variables.Reachable", IdVariablesNode);
                }

                // Only KNX creates variables per device inside this loop: thirteen each, Reachable
                // plus the twelve info variables, all named from the device description.
                for (int i = 0; i < Devices.Count; i++)
                {
                    if (gatewayKind == GatewayKind.KNX)
                    {
                        string DeviceDescription = Devices[i].GetCustomDescription(0, "");
                        string PhysicalAddress = Devices[i].PhysicalAddress;

                        // Reachable and ProgrammingMode are booleans, the load and run states and
                        // table load states are integers, and the other info fields are strings.
                        CreateVariableAddress(ref BIGQuery, PhysicalAddress, MiddleConnectedName, "", DeviceDescription + " - Reachable", DevicekindBoolean, instanceGUID, true, IdReachableNode, "Variables.DeviceInfo.Reachable", true);
                        CreateVariableAddress(ref BIGQuery, PhysicalAddress, MiddleProgrammingModeName, "", DeviceDescription + " - ProgrammingMode", DevicekindBoolean, instanceGUID, true, IdProgrammingModeNode, "Variables.DeviceInfo.ProgrammingMode", true);
                        CreateVariableAddress(ref BIGQuery, PhysicalAddress, MiddleMaskVersionName, "", DeviceDescription + " - MaskVersion", DevicekindString, instanceGUID, true, IdMaskVersionNode, "Variables.DeviceInfo.MaskVersion", true);
                        CreateVariableAddress(ref BIGQuery, PhysicalAddress, MiddleOrderNumberName, "", DeviceDescription + " - OrderNumber", DevicekindString, instanceGUID, true, IdOrderNumberNode, "Variables.DeviceInfo.OrderNumber", true);
                        CreateVariableAddress(ref BIGQuery, PhysicalAddress, MiddleSerialNumberName, "", DeviceDescription + " - SerialNumber", DevicekindString, instanceGUID, true, IdSerialNumberNode, "Variables.DeviceInfo.SerialNumber", true);
                        CreateVariableAddress(ref BIGQuery, PhysicalAddress, MiddleAddressTableLoadStateName, "", DeviceDescription + " - AddressTableLoadState", DevicekindInt, instanceGUID, true, IdAddressTableLoadStateNode, "Variables.DeviceInfo.AddressTableLoadState", true);
                        CreateVariableAddress(ref BIGQuery, PhysicalAddress, MiddleAssociationTableLoadStateName, "", DeviceDescription + " - AssociationTableLoadState", DevicekindInt, instanceGUID, true, IdAssociationTableLoadStateNode, "Variables.DeviceInfo.AssociationTableLoadState", true);
                        CreateVariableAddress(ref BIGQuery, PhysicalAddress, MiddleApplicationProgram1Name, "", DeviceDescription + " - ApplicationProgram1", DevicekindString, instanceGUID, true, IdApplicationProgram1Node, "Variables.DeviceInfo.ApplicationProgram1", true);
                        CreateVariableAddress(ref BIGQuery, PhysicalAddress, MiddleLoadState1Name, "", DeviceDescription + " - LoadState1", DevicekindInt, instanceGUID, true, IdLoadState1Node, "Variables.DeviceInfo.LoadState1", true);
                        CreateVariableAddress(ref BIGQuery, PhysicalAddress, MiddleRunState1Name, "", DeviceDescription + " - RunState1", DevicekindInt, instanceGUID, true, IdRunState1Node, "Variables.DeviceInfo.RunState1", true);
                        CreateVariableAddress(ref BIGQuery, PhysicalAddress, MiddleApplicationProgram2Name, "", DeviceDescription + " - ApplicationProgram2", DevicekindString, instanceGUID, true, IdApplicationProgram2Node, "Variables.DeviceInfo.ApplicationProgram2", true);
                        CreateVariableAddress(ref BIGQuery, PhysicalAddress, MiddleLoadState2Name, "", DeviceDescription + " - LoadState2", DevicekindInt, instanceGUID, true, IdLoadState2Node, "Variables.DeviceInfo.LoadState2", true);
                        CreateVariableAddress(ref BIGQuery, PhysicalAddress, MiddleRunState2Name, "", DeviceDescription + " - RunState2", DevicekindInt, instanceGUID, true, IdRunState2Node, "Variables.DeviceInfo.RunState2", true);
                    }
                }

                // Non-KNX kinds get their Reachable variables here; this also deletes reachable
                // variables that match no device.
                if (gatewayKind != GatewayKind.KNX)
                {
                    CreateReachableVariablesAddressesAndTreeNodes(ref BIGQuery, DevicekindBoolean, IdReachableNode);
                }
            }
        }

        private void PulseError()
        {
            // Sends a short pulse on Error/Pulse: 1, then 0 about 100 ms later. Joining the
            // current thread with a timeout only blocks for that long. The method runs on its own
            // thread, so SetLastErrorData returns without waiting.
            SendMessage2Clients(GetNewMessageID(), "Error/Pulse", "1", "01", "BOOLEAN", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now, false), Priority.Low, UpdateCase.UpdateCase_VariableUpdate, "");
            Thread.CurrentThread.Join(100);
            SendMessage2Clients(GetNewMessageID(), "Error/Pulse", "0", "00", "BOOLEAN", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now, false), Priority.Low, UpdateCase.UpdateCase_VariableUpdate, "");
        }

        protected void SetLastErrorData(int Code, string Description)
        {
            // Stores the error and pushes its code, description and timestamp to all clients as
            // responses, then starts the pulse.
            lastErrorCode = Code;
            lastErrorDescription = Description;
            lastErrorTimestamp = DateTime.Now;

            // The code goes out as decimal text with a hexadecimal tech value, so code 26 is sent
            // as "26" with tech value "1A".
            SendMessage2Clients(GetNewMessageID(), "Error/Code", lastErrorCode.ToString(), string.Format("{0:X}", lastErrorCode), "INTEGER", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now, false), Priority.Low, UpdateCase.UpdateCase_Response, "");
            SendMessage2Clients(GetNewMessageID(), "Error/Description", lastErrorDescription, lastErrorDescription, "STRING", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now, false), Priority.Low, UpdateCase.UpdateCase_Response, "");

            string TimeStamp = "";
            // The timestamp was set just above, so it is never MinValue here and always formatted.
            if (lastErrorTimestamp.CompareTo(DateTime.MinValue) != 0)
            {
                TimeStamp = BIG.Static.BIG.GetTimeStampWelbeRiaFormat(lastErrorTimestamp, false);
            }
            SendMessage2Clients(GetNewMessageID(), "Error/TimeStamp", TimeStamp, TimeStamp, "STRING", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now, false), Priority.Low, UpdateCase.UpdateCase_Response, "");

            // Each call starts its own pulse thread.
            Thread PulseThread = new Thread(new System.Threading.ThreadStart(() => PulseError()));
            PulseThread.Start();
        }

        private void PulseWarning()
        {
            SendMessage2Clients(GetNewMessageID(), "Warning/Pulse", "1", "01", "BOOLEAN", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now, false), Priority.Low, UpdateCase.UpdateCase_VariableUpdate, "");
            Thread.CurrentThread.Join(100);
            SendMessage2Clients(GetNewMessageID(), "Warning/Pulse", "0", "00", "BOOLEAN", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now, false), Priority.Low, UpdateCase.UpdateCase_VariableUpdate, "");
        }

        protected void SetLastWarningData(int Code, string Description)
        {
            // Same flow as SetLastErrorData, except that the description and timestamp tech values
            // are sent as the hexadecimal form of their Encoding.Default bytes.
            lastWarningCode = Code;
            lastWarningDescription = Description;
            lastWarningTimestamp = DateTime.Now;

            SendMessage2Clients(GetNewMessageID(), "Warning/Code", lastWarningCode.ToString(), string.Format("{0:X}", lastWarningCode), "INTEGER", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now, false), Priority.Low, UpdateCase.UpdateCase_Response, "");
            SendMessage2Clients(GetNewMessageID(), "Warning/Description", lastWarningDescription, BIG.Static.BIG.GetHexStringFromByteArray(Encoding.Default.GetBytes(lastWarningDescription), false, false), "STRING", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now, false), Priority.Low, UpdateCase.UpdateCase_Response, "");

            string TimeStamp = "";
            if (lastWarningTimestamp.CompareTo(DateTime.MinValue) != 0)
            {
                TimeStamp = BIG.Static.BIG.GetTimeStampWelbeRiaFormat(lastWarningTimestamp, false);
            }
            SendMessage2Clients(GetNewMessageID(), "Warning/TimeStamp", TimeStamp, BIG.Static.BIG.GetHexStringFromByteArray(Encoding.Default.GetBytes(TimeStamp), false, false), "STRING", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now, false), Priority.Low, UpdateCase.UpdateCase_Response, "");

            Thread PulseThread = new Thread(new System.Threading.ThreadStart(() => PulseWarning()));
            PulseThread.Start();
        }

        private void PulseInfo()
        {
            // Pulse on Info/Pulse, 1 then 0 after about 100 ms, on the thread started by
            // SetLastInfoData.
            SendMessage2Clients(GetNewMessageID(), "Info/Pulse", "1", "01", "BOOLEAN", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now, false), Priority.Low, UpdateCase.UpdateCase_VariableUpdate, "");
            Thread.CurrentThread.Join(100);
            SendMessage2Clients(GetNewMessageID(), "Info/Pulse", "0", "00", "BOOLEAN", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now, false), Priority.Low, UpdateCase.UpdateCase_VariableUpdate, "");
        }

        protected void SetLastInfoData(int Code, string Description)
        {
            // Stores the info data and only pulses Info/Pulse. The code, description and timestamp
            // reach clients only when read through ResponseToVariableReadRequest.
            lastInfoCode = Code;
            lastInfoDescription = Description;
            lastInfoTimestamp = DateTime.Now;

            Thread PulseThread = new Thread(new System.Threading.ThreadStart(() => PulseInfo()));
            PulseThread.Start();
        }

        protected void ElaborateWriteRequest(string Address, string Value, string ServiceName)
        {
            // Handles a client write to a boolean variable. Any value containing "1", such as "1",
            // "01" or "10", is stored and echoed to all clients as true; other values do nothing.
            if (Value.Contains("1"))
            {
                // Stored as a Write update with tech value "01" and value "1", so it also reaches
                // the database and the log.
                AddAddressValueUpdate(instanceGUID, Address, "01", "1", 0d, DateTime.Now, (int)UpdateCase.UpdateCase_Write, (int)Priority.Low, "BOOLEAN", true);
                SendMessage2Clients(GetNewMessageID(), Address, "01", "1", "BOOLEAN", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now, false), Priority.Low, UpdateCase.UpdateCase_Write, "");

                // The 500 ms pause lets the echo go out before any restart or stop below.
                Thread.Sleep(500);

                string[] AddressParts = Address.Split('/');
                // Only "System/Restart" and "System/Stop" trigger further action; any other
                // address stops after the echo.
                if (AddressParts[0] == MainSystemName)
                {
                    switch (AddressParts[1])
                    {
                        case MiddleRestartServiceName:
                            {
                                bigLogger?.LogWarning("                      Restart service...", GetType().Name, MethodBase.GetCurrentMethod().Name);
                                try
                                {
                                    // Echoes 0 and waits again so clients see the variable
                                    // cleared, then ends the process with exit code 1.
                                    SendMessage2Clients(GetNewMessageID(), Address, "0", "0", "BOOLEAN", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now, false), Priority.Low, UpdateCase.UpdateCase_Write, "");
                                    Thread.Sleep(500);
                                    // Environment.Exit ends the whole process. If it throws a
                                    // SecurityException, the exception is logged and the method
                                    // returns.
                                    Environment.Exit(1);
                                }
                                catch (SecurityException ex)
                                {
                                    bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name, "Stop service failed");
                                }
                            }
                            break;
                        case MiddleStopServiceName:
                            {
                                bigLogger?.LogWarning("                      Stop service...", GetType().Name, MethodBase.GetCurrentMethod().Name);
                                SendMessage2Clients(GetNewMessageID(), Address, "0", "0", "BOOLEAN", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now, false), Priority.Low, UpdateCase.UpdateCase_Write, "");
                                Thread.Sleep(500);

                                // Asks the service control manager to stop the Windows service
                                // named by ServiceName; ServiceController.Stop does not wait for
                                // the stop to complete.
                                ServiceController ServiceToStop = new ServiceController(ServiceName);
                                ServiceToStop.Stop();
                            }
                            break;
                    }
                }
            }
        }

        protected bool ResponseToVariableReadRequest(int MessageID, string Address, ref BIGTCPClient TCPClient)
        {
            // Answers reads of the built-in variables. It sends an ACK to the requesting client,
            // then broadcasts the current value to all clients as a response. It returns true only
            // when the address was handled. Pulse addresses, unknown names and addresses without a
            // "/" return false; for the last case the index throws and the exception is caught.
            bool Result = false;

            try
            {
                string[] AddressParts = Address.Split('/');
                string TimeStamp;

                switch (AddressParts[0])
                {
                    case MainErrorName:
                        switch (AddressParts[1])
                        {
                            case MiddleCodeName:
                                SendACK(MessageID, TCPClient);
                                // Same value and tech-value formats as the pushes in
                                // SetLastErrorData.
                                SendMessage2Clients(GetNewMessageID(), Address, lastErrorCode.ToString(), string.Format("{0:X}", lastErrorCode), "INTEGER", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now, false), Priority.Low, UpdateCase.UpdateCase_Response, "");
                                Result = true;
                                break;
                            case MiddleDescriptionName:
                                SendACK(MessageID, TCPClient);
                                SendMessage2Clients(GetNewMessageID(), Address, lastErrorDescription, lastErrorDescription, "STRING", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now, false), Priority.Low, UpdateCase.UpdateCase_Response, "");
                                Result = true;
                                break;
                            case MiddleTimeStampName:
                                SendACK(MessageID, TCPClient);
                                TimeStamp = "";
                                if (lastErrorTimestamp.CompareTo(DateTime.MinValue) != 0)
                                {
                                    TimeStamp = BIG.Static.BIG.GetTimeStampWelbeRiaFormat(lastErrorTimestamp, false);
                                }
                                SendMessage2Clients(GetNewMessageID(), Address, TimeStamp, TimeStamp, "STRING", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now, false), Priority.Low, UpdateCase.UpdateCase_Response, "");
                                Result = true;
                                break;
                        }
                        break;
                    case MainWarningName:
                        switch (AddressParts[1])
                        {
                            case MiddleCodeName:
                                SendACK(MessageID, TCPClient);
                                SendMessage2Clients(GetNewMessageID(), Address, lastWarningCode.ToString(), string.Format("{0:X}", lastWarningCode), "INTEGER", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now, false), Priority.Low, UpdateCase.UpdateCase_Response, "");
                                Result = true;
                                break;
                            case MiddleDescriptionName:
                                SendACK(MessageID, TCPClient);
                                // Warning and info descriptions and timestamps carry the
                                // hexadecimal form of their Encoding.Default bytes as tech value,
                                // while error texts are sent unchanged.
                                SendMessage2Clients(GetNewMessageID(), Address, lastWarningDescription, BIG.Static.BIG.GetHexStringFromByteArray(Encoding.Default.GetBytes(lastWarningDescription), false, false), "STRING", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now, false), Priority.Low, UpdateCase.UpdateCase_Response, "");
                                Result = true;
                                break;
                            case MiddleTimeStampName:
                                SendACK(MessageID, TCPClient);
                                TimeStamp = "";
                                if (lastWarningTimestamp.CompareTo(DateTime.MinValue) != 0)
                                {
                                    TimeStamp = BIG.Static.BIG.GetTimeStampWelbeRiaFormat(lastWarningTimestamp, false);
                                }
                                SendMessage2Clients(GetNewMessageID(), Address, TimeStamp, BIG.Static.BIG.GetHexStringFromByteArray(Encoding.Default.GetBytes(TimeStamp), false, false), "STRING", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now, false), Priority.Low, UpdateCase.UpdateCase_Response, "");
                                Result = true;
                                break;
                        }
                        break;
                    case MainInfoName:
                        switch (AddressParts[1])
                        {
                            case MiddleCodeName:
                                SendACK(MessageID, TCPClient);
                                SendMessage2Clients(GetNewMessageID(), Address, lastInfoCode.ToString(), string.Format("{0:X}", lastInfoCode), "INTEGER", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now, false), Priority.Low, UpdateCase.UpdateCase_Response, "");
                                Result = true;
                                break;
                            case MiddleDescriptionName:
                                SendACK(MessageID, TCPClient);
                                SendMessage2Clients(GetNewMessageID(), Address, lastInfoDescription, BIG.Static.BIG.GetHexStringFromByteArray(Encoding.Default.GetBytes(lastInfoDescription), false, false), "STRING", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now, false), Priority.Low, UpdateCase.UpdateCase_Response, "");
                                Result = true;
                                break;
                            case MiddleTimeStampName:
                                SendACK(MessageID, TCPClient);
                                TimeStamp = "";
                                if (lastInfoTimestamp.CompareTo(DateTime.MinValue) != 0)
                                {
                                    TimeStamp = BIG.Static.BIG.GetTimeStampWelbeRiaFormat(lastInfoTimestamp, false);
                                }
                                SendMessage2Clients(GetNewMessageID(), Address, TimeStamp, BIG.Static.BIG.GetHexStringFromByteArray(Encoding.Default.GetBytes(TimeStamp), false, false), "STRING", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now, false), Priority.Low, UpdateCase.UpdateCase_Response, "");
                                Result = true;
                                break;
                        }
                        break;
                    default:
                        // Any other first segment is taken as a device physical address.
                        // "P/Reachable" is answered with IsDeviceConnected(P) converted to a bit,
                        // and the tech value is that bit prefixed with "0".
                        switch (AddressParts[1])
                        {
                            case MiddleConnectedName:
                                SendACK(MessageID, TCPClient);
                                string Connected = Conversion.GetBitFromBoolean(IsDeviceConnected(AddressParts[0])).ToString();
                                SendMessage2Clients(GetNewMessageID(), Address, Connected, "0" + Connected, "BOOLEAN", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now, false), Priority.Low, UpdateCase.UpdateCase_Response, "");
                                Result = true;
                                break;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including an address with no second segment, gives false.
                bigLogger.Log(99, Name, "ResponseToVariableReadRequest", ex.Message);
                Result = false;
            }

            return Result;
        }

        protected virtual bool IsDeviceConnected(string PhysicalAddress)
        {
            // The base class reports every device as not connected; overrides supply the real
            // state.
            return false;
        }

        protected void RaiseEvent_OnGatewaySettingsUpdated(XPathNavigator NewXMLSettings)
        {
            // The event is raised only when there are subscribers.
            if (OnGatewaySettingsUpdated != null)
            {
                OnGatewaySettingsUpdated(instanceGUID, NewXMLSettings);
            }
        }

        /****************/
        /* Constructors */
        /****************/

        public BIGGatewayServer(GatewayKind Kind, ref Logger BIGLogger, string DBConnectionString, int TCPPort, string InstanceGUID, bool ForceCrypto = false, bool UseCrypto = false, string CryptoKey = "", bool KeepAliveHelloMessageEnabled = false, int KeepAliveHelloIntervalSeconds = 60)
        {
            // Database-backed constructor. It takes mDBID from the lookup naming GATEWAYS, key
            // column INSTANCEGUID and value column ID, creates the TCP server, and applies
            // cryptography settings, from the database unless ForceCrypto supplies them. Then it
            // starts the message, SQL writer and periodic read threads. Exceptions are logged and
            // leave a partly built object.
            try
            {
                this.bigLogger = BIGLogger;
                this.gatewayKind = Kind;
                this.instanceGUID = InstanceGUID;
                this.dbConnectionString = DBConnectionString;
                this.mDBID = DB.GetDatabaseParameterAsInt(DBConnectionString, "GATEWAYS", new string[] { }, new string[] { }, "INSTANCEGUID", InstanceGUID, "ID");
                this.toDelete = false;

                this.messages = new Queue();
                this.mMessageID = 0;

                // Shared by all instances; see the field comment.
                welbeRiaCultureInfo = BIG.Static.BIG.BIGCultureInfo();

                // The TCP server must exist before cryptography is applied, since the settings are
                // pushed onto it.
                CreateTCPServer(ref BIGLogger, TCPPort, KeepAliveHelloMessageEnabled, KeepAliveHelloIntervalSeconds);

                if (!ForceCrypto)
                {
                    ReadCryptographySettingsFromDatabase();
                }
                else
                {
                    // Forced settings skip the database and go straight to the TCP server.
                    this.useCryptography = UseCrypto;
                    this.cryptoKey = CryptoKey;
                    this.tcpServer.UseCryptography = this.useCryptography;
                    this.tcpServer.CryptographyKey = this.cryptoKey;
                }

                // Only the message thread is marked as a background thread. The writer and
                // periodic read threads are foreground threads and keep the process alive until
                // StopThreads aborts them.
                elaborateThread = new Thread(new System.Threading.ThreadStart(ElaborateNewMessage));
                elaborateThread.IsBackground = true;
                elaborateThread.Start();

                this.saveLogValueAndCommandThread = new Thread(new System.Threading.ThreadStart(SaveLogValueAndCommand));
                this.saveLogValueAndCommandThread.Start();

                this.periodicalReadAddressThread = new Thread(new System.Threading.ThreadStart(PeriodicalReadAddresses));
                this.periodicalReadAddressThread.Start();
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }


        public BIGGatewayServer(GatewayKind Kind, ref Logger BIGLogger, string DBConnectionString, int TCPPort, int DBID, string InstanceGUID, bool ForceCrypto = false, bool UseCrypto = false, string CryptoKey = "")
        {
            // Constructor for a known gateway ID. No keep-alive options are passed to the TCP
            // server here. Cryptography comes from the database when an ID and a connection string
            // are present, otherwise from the settings field.
            try
            {
                this.bigLogger = BIGLogger;
                this.gatewayKind = Kind;
                this.mDBID = DBID;
                this.instanceGUID = InstanceGUID;
                this.dbConnectionString = DBConnectionString;
                this.toDelete = false;

                this.messages = new Queue();
                this.mMessageID = 0;

                welbeRiaCultureInfo = BIG.Static.BIG.BIGCultureInfo();

                CreateTCPServer(ref BIGLogger, TCPPort);

                if (!ForceCrypto)
                {
                    if (DBID > 0 && DBConnectionString != "")
                    {
                        ReadCryptographySettingsFromDatabase();
                    }
                    else
                    {
                        ReadCryptographySettingsFromFile(settings);
                    }
                }
                else
                {
                    this.useCryptography = UseCrypto;
                    this.cryptoKey = CryptoKey;
                    this.tcpServer.UseCryptography = this.useCryptography;
                    this.tcpServer.CryptographyKey = this.cryptoKey;
                }

                // Loads startup reads, log entries, read timers, watchers and ping devices before
                // message handling starts.
                LoadReadAndLogSettings();

                elaborateThread = new Thread(new System.Threading.ThreadStart(ElaborateNewMessage));
                elaborateThread.IsBackground = true;
                elaborateThread.Start();

                // Without a database there is nothing for the SQL writer thread to do, so it is
                // not started.
                if (DBID > 0 && DBConnectionString != "")
                {
                    this.saveLogValueAndCommandThread = new Thread(new System.Threading.ThreadStart(SaveLogValueAndCommand));
                    this.saveLogValueAndCommandThread.Start();
                }

                this.periodicalReadAddressThread = new Thread(new System.Threading.ThreadStart(PeriodicalReadAddresses));
                this.periodicalReadAddressThread.Start();
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }


        public BIGGatewayServer(GatewayKind Kind, ref Logger BIGLogger, ref XmlDocument Settings, int TCPPort, string InstanceGUID, bool KeepAliveHelloMessageEnabled = false, int KeepAliveHelloIntervalSeconds = 60)
        {
            // File-based constructor. It keeps the XML settings, reads cryptography from them and
            // starts only the message thread; no SQL writer or periodic read thread runs.
            try
            {
                this.bigLogger = BIGLogger;
                this.instanceGUID = InstanceGUID;
                this.settings = Settings;
                this.gatewayKind = Kind;

                this.messages = new Queue();
                this.mMessageID = 0;

                welbeRiaCultureInfo = BIG.Static.BIG.BIGCultureInfo();

                CreateTCPServer(ref BIGLogger, TCPPort, KeepAliveHelloMessageEnabled, KeepAliveHelloIntervalSeconds);

                // Read crypto gateway settings
                ReadCryptographySettingsFromFile(Settings);

                elaborateThread = new Thread(new System.Threading.ThreadStart(ElaborateNewMessage));
                elaborateThread.IsBackground = true;
                elaborateThread.Start();
            }
            catch (Exception ex)
            {
                // Errors are logged under a fixed method label.
                bigLogger.Log(99, this.Name, "FinalGatewayServer", ex.Message);
            }
        }

        protected virtual void FinalGatewayRemoveClientTCPFromList(string TCPHost, int TCPPort)
        {
            // Called when a client disconnects or its socket fails; the base class only logs a
            // warning.
            bigLogger?.LogWarning($"Not implemented in {gatewayKind} ({instanceGUID})", GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        public virtual bool Start(bool ReadSettingsFromDB)
        {
            // Starts the gateway after a one-second pause and returns the result of
            // FinalGatewayStart, or false when anything throws.
            bool Result = false;
            try
            {
                //Wait to be sure master gateway started!
                Thread.Sleep(1000);
                // Stored before FinalGatewayStart runs, so the code it calls sees the chosen
                // settings source.
                this.readSettingsFromDB = ReadSettingsFromDB;

                bigLogger.Log(99, InstanceGUID + " Starting...");

                int DevicekindInt = 0, DevicekindString = 0, DevicekindBoolean = 0;

                // With a database, a shared query object is created and the basic integer, string
                // and boolean device kinds are ensured; their IDs go to FinalGatewayStart. Without
                // one, the IDs stay 0.
                if (ReadSettingsFromDB)
                {
                    bigQuery = new BIGQuery(ref bigLogger, dbConnectionString);
                    CreateBasicDeviceKinds(ref bigQuery, out DevicekindInt, out DevicekindString, out DevicekindBoolean);
                }

                bigLogger.Log(99, InstanceGUID + " base.Start ended...");
                Result = FinalGatewayStart(DevicekindInt, DevicekindString, DevicekindBoolean);
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "Start", ex.Message);
            }
            return Result;
        }

        private void CreateTCPServer(ref Logger BIGLogger, int TCPPort, bool KeepAliveHelloMessageEnabled = false, int KeepAliveHelloIntervalSeconds = 60)
        {
            // Creates the TCP server on the port and wires its connect, exception, disconnect and
            // line events to the handlers below. Received lines reach the message queue only
            // through LineReceived.
            this.bigLogger.Log(1, this.name + " " + this.instanceGUID + " creating server on port " + TCPPort.ToString());
            this.tcpServer = new BIGTCPServer(TCPPort, ref BIGLogger, KeepAliveHelloMessageEnabled, KeepAliveHelloIntervalSeconds);
            this.tcpServer.ClientConnected += TCPServer_ClientConnected;
            this.tcpServer.ClientException += TCPServer_ClientException;
            this.tcpServer.ClientDisconnected += TCPServer_Disconnected;
            this.tcpServer.LineReceived += TCPServer_LineReceived;
        }

        public void Refresh(int TCPPort, bool ReadSettingsFromDatabase, XmlDocument XMLSettings)
        {
            // Applies new settings only while ignoreRefreshTimer is true. Otherwise the call does
            // nothing.
            if (ignoreRefreshTimer)
            {
                try
                {
                    // The listener moves only when the port actually changed.
                    if (tcpServer.GetServerTCPPort != TCPPort)
                    {
                        tcpServer.ChangeListenigPort(TCPPort);
                    }

                    readSettingsFromDB = ReadSettingsFromDatabase;

                    // A null document keeps the current settings, so callers can change only the
                    // port or source.
                    if (XMLSettings != null)
                    {
                        settings = XMLSettings;
                    }

                    // Settings are reloaded after the source and document are replaced, so the
                    // reload reads the new ones.
                    FinalGatewayLoadSettings();
                }
                catch (Exception ex)
                {
                    bigLogger.Log(99, GetType().Name, "Refresh", ex.Message);
                }
            }
        }

        public virtual void Stop()
        {
            // Shuts down in this order: abort a running ping thread, let the concrete gateway
            // stop, stop listening and close client connections, abort the worker threads, stop
            // the startup read timer, then release the lists. An exception is logged and skips the
            // remaining steps.
            try
            {
                if (threadPingDevices != null && threadPingDevices.IsAlive)
                {
                    threadPingDevices.Abort();
                }

                FinalGatewayStop();

                // The server stops listening before connections close, so no new client arrives
                // during shutdown.
                tcpServer.StopListen();
                tcpServer.CloseConnections();

                StopThreads();

                timerAddressServiceRead?.Stop();

                // Lists are released last, after every thread and timer that uses them has
                // stopped.
                ClearDataStructures();
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void StopThreads()
        {
            // Thread.Abort raises a ThreadAbortException in each worker, which catch blocks cannot
            // swallow, so their loops end. The null-conditional calls skip threads that were never
            // created, such as the writer thread in the file-based constructor.
            try
            {
                elaborateThread?.Abort();
                saveAddressValueThread?.Abort();
                saveLogValueAndCommandThread?.Abort();
                periodicalReadAddressThread?.Abort();
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void ClearDataStructures()
        {
            // Drops every cache and list. Most are set to null, and AddAddressValueUpdate and
            // SaveReadRequestInCommanHistory recreate sqlCommandText and valuesUpdated when they
            // find them null.
            try
            {
                hashDevicesByPhysicalAddress?.Clear();
                hashDevicesByPhysicalAddress = null;

                // These helpers stop each timer before dropping its list, so no timer keeps firing
                // against a released entry.
                ClearAddressPeriodicalRead();

                ClearAddressCheckReceived();

                addressLogRequired?.Clear();
                addressLogRequired = null;

                addressPeriodicalRead?.Clear();
                addressPeriodicalRead = null;

                addressCheckReceived?.Clear();

                addressToReadOnStart?.Clear();
                addressToReadOnStart = null;

                sqlCommandText?.Clear();
                sqlCommandText = null;

                valuesUpdated?.Clear();
                valuesUpdated = null;
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        /***********/
        /* Methods */
        /***********/

        public int GetNewMessageID()
        {
            // The increment is atomic, so concurrent threads never receive the same ID. After the
            // constructor the first ID is 1, and past int.MaxValue the value wraps to
            // int.MinValue.
            return Interlocked.Increment(ref this.mMessageID);
        }

        protected void RaiseEventOnExitServiceRequest()
        {
            // Exit and restart are only signalled to subscribers; without subscribers nothing
            // happens.
            if (OnExitServiceRequest != null)
            {
                OnExitServiceRequest(instanceGUID);
            }
        }

        protected void RaiseEventOnRestartServiceRequest()
        {
            if (OnRestartServiceRequest != null)
            {
                OnRestartServiceRequest();
            }
        }

        /// <summary>
        /// Send a data message to all the connected clients
        /// </summary>
        protected void SendMessage2Clients(long MessageID, string InstanceGUID, string Address, string TechValue, string Value, string HiLevelDataFormat, string TimeStamp, Priority Priority, UpdateCase UpdateCase, string SourceClientInstanceGUID)
        {
            try
            {
                // Builds a "Data" message for the given instance GUID and sends it to every
                // connected client. Nothing is sent while the TCP server is null, and errors are
                // only logged.
                string Message = MakeMessage.MakeDataMessage(MessageID, "Data", InstanceGUID, Address, TechValue, Value, HiLevelDataFormat, Priority, UpdateCase, SourceClientInstanceGUID);

                if (tcpServer != null)
                {
                    tcpServer.SendData(Message);
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, Name, "SendMessage2Clients", ex.Message);
            }
        }
        protected void SendMessage2Clients(long MessageID, string Address, string TechValue, string Value, string HiLevelDataFormat, string TimeStamp, Priority Priority, UpdateCase UpdateCase, string SourceClientInstanceGUID)
        {
            // Same as the previous overload, with this gateway's InstanceGUID as the source.
            try
            {
                string Message = MakeMessage.MakeDataMessage(MessageID, "Data", InstanceGUID, Address, TechValue, Value, HiLevelDataFormat, Priority, UpdateCase, SourceClientInstanceGUID);

                if (tcpServer != null)
                {
                    tcpServer.SendData(Message);
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, Name, "SendMessage2Clients", ex.Message);
            }
        }

        protected void SendMessage2Clients(string Message, int Delay = 0)
        {
            // Sends a message that is already built to every client; any delay is applied by the
            // TCP server.
            try
            {
                if (tcpServer != null)
                {
                    tcpServer.SendDataWithDelay(Message, Delay);
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, Name, "SendMessage2Clients(string Message, int Delay = 0)", ex.Message);
            }
        }

        // Send ACK
        protected void SendACK(long MessageID, BIGTCPClient TCPClient, string XMLOtherParameters = "")
        {
            // Acknowledges MessageID to the one requesting client, not to everyone.
            try
            {
                // Non-empty extra XML gets a single root element, so "<A/>" becomes
                // "<ParametersRoot><A/></ParametersRoot>". Empty extra XML is passed as it is.
                if (XMLOtherParameters.Length > 0)
                {
                    XMLOtherParameters = "<ParametersRoot>" + XMLOtherParameters + "</ParametersRoot>";
                }

                string Message = MakeMessage.MakeAcknowledgeMessage(MessageID, "ACK", "", "", XMLOtherParameters, this.InstanceGUID);

                TCPClient.SendData(Message, 0);

                // For this one gateway kind, every ACK text is also logged.
                if (gatewayKind == GatewayKind.MelvetoWCPCardPrg)
                {
                    bigLogger.Log(1, "SendACK with message " + Message);
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, Name, "SendACK", ex.Message);
            }
        }

        // Send NACK
        protected void SendNACK(long MessageID, string ErrorCode, string ErrorDescription, BIGTCPClient TCPClient, string XMLOtherParameters = "")
        {
            // Negative acknowledgement carrying an error code and description, with the same
            // extra-parameter wrapping and logging as SendACK.
            try
            {
                if (XMLOtherParameters.Length > 0)
                {
                    XMLOtherParameters = "<ParametersRoot>" + XMLOtherParameters + "</ParametersRoot>";
                }

                string Message = MakeMessage.MakeAcknowledgeMessage(MessageID, "NACK", ErrorCode, ErrorDescription, XMLOtherParameters, this.InstanceGUID);

                TCPClient.SendData(Message, 0);

                if (gatewayKind == GatewayKind.MelvetoWCPCardPrg)
                {
                    bigLogger.Log(1, "SendNACK with message " + Message);
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, Name, "SendNACK", ex.Message);
            }
        }

        // Info Message
        protected void SendInfoMessage(int MessageID, bool SpontaneousEmission, InfoLevel InfoLevel, int InfoCode, string InfoDescription, string InfoParametersXML = "")
        {
            try
            {
                // Broadcast to all clients. The description is prefixed with the gateway kind and
                // " - ", for example "Modbus - text".
                string Message = MakeMessage.MakeInfoMessage(MessageID, SpontaneousEmission, this.InstanceGUID, InfoLevel, InfoCode, this.gatewayKind.ToString() + " - " + InfoDescription, InfoParametersXML);

                if (tcpServer != null)
                {
                    tcpServer.SendData(Message);
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, Name, "SendInfoMessage", ex.Message);
            }
        }

        protected TClientMessage GetOldestMessage()
        {
            // Returns the oldest received message, or null when the queue is empty; the dequeue
            // happens under the queue lock.
            TClientMessage msg = null;

            try
            {
                lock (messages)
                {
                    if (messages.Count > 0)
                    {
                        msg = (TClientMessage)messages.Dequeue();
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, Name, "GetOldestMessage", ex.Message);
            }

            return msg;
        }

        protected int MessageCount()
        {
            // Pending message count, or 0 if reading it fails.
            int n = 0;

            try
            {
                lock (messages)
                {
                    n = messages.Count;
                }
            }
            catch (Exception)
            {
            }

            return n;
        }

        public static bool CheckForSendValue(DateTime CurrentValueDateTime, string CurrentValue, string LastValueSended, DateTime LastSendDateTime, string SendOnValueMinChange, int SendOnSecondsElapsed, string HiLevelDataFormat)
        {
            // Decides whether a new value should be sent or logged. It is true when
            // SendOnSecondsElapsed is positive and that many seconds passed since
            // LastSendDateTime. Failing that, it is true when the minimum change is "0" or "0%".
            // Otherwise a non-empty minimum change is tested per data format, and an empty one
            // gives false.
            bool result = false;

            if (SendOnSecondsElapsed > 0)
            {
                // Example: last send at 10:00:00, 60 seconds and a current value at 10:01:00 give
                // 10:01:00 <= 10:01:00, so the result is true.
                result = (LastSendDateTime.AddSeconds((double)SendOnSecondsElapsed).CompareTo(CurrentValueDateTime) <= 0);
            }

            if (!result)
            {
                // A minimum change of zero sends every value, changed or not.
                result = (SendOnValueMinChange.Replace("%", "").Trim() == "0");

                if (!result && SendOnValueMinChange != "")
                {
                    double SendOnValueMinChangeFloat = 0;
                    double PercentageResult = 0;

                    switch (HiLevelDataFormat)
                    {
                        // These formats send only when the text differs from the last sent text.
                        // Formats not listed keep false.
                        case "TIME":
                            result = (CurrentValue != LastValueSended);
                            break;
                        case "FLOAT":
                        case "INTEGER":
                            double d;
                            // Numeric formats compare against the last sent number. A missing or
                            // unparsable last value means the value is sent.
                            if (LastValueSended != "" && double.TryParse(LastValueSended, System.Globalization.NumberStyles.Any, welbeRiaCultureInfo, out d))
                            {
                                // A percentage threshold is relative to the last value: last 200
                                // with "5%" gives 200 / 100 × 5 = 10, rounded to five decimals. A
                                // percentage that fails to parse, or is 0 or less, leaves the
                                // threshold at 0.
                                if (SendOnValueMinChange.Trim().EndsWith("%"))
                                {
                                    try
                                    {
                                        PercentageResult = Conversion.SQLToFloat(SendOnValueMinChange.Replace("%", "").Trim());
                                    }
                                    catch (Exception)
                                    {
                                        PercentageResult = 0;
                                    }

                                    if (PercentageResult > 0d)
                                    {
                                        SendOnValueMinChangeFloat = Math.Round(d / 100d * PercentageResult, 5);
                                    }
                                }
                                else
                                {
                                    // An absolute threshold; text that fails to parse gives 0.
                                    try
                                    {
                                        SendOnValueMinChangeFloat = Conversion.SQLToFloat(SendOnValueMinChange);
                                    }
                                    catch (Exception)
                                    {
                                        SendOnValueMinChangeFloat = 0d;
                                    }
                                }

                                double CurrentValueFloat = 0;
                                try
                                {
                                    // The value is sent when it reaches or passes a bound, with
                                    // both bounds rounded to six decimals. With last 200 and
                                    // threshold 10, values 210 and 190 are sent but 205 is not.
                                    // With threshold 0 every value passes, because an equal value
                                    // meets the upper bound.
                                    CurrentValueFloat = Conversion.SQLToFloat(CurrentValue);

                                    result = (CurrentValueFloat >= Math.Round((d + SendOnValueMinChangeFloat), 6) || CurrentValueFloat <= Math.Round((d - SendOnValueMinChangeFloat), 6));
                                }
                                catch (Exception)
                                {
                                    // A current value that fails to parse is sent anyway.
                                    result = true;
                                }
                            }
                            else
                            {
                                result = true;
                            }
                            break;
                        case "DATE":
                            result = (CurrentValue != LastValueSended);
                            break;
                        case "CHAR":
                            result = (CurrentValue != LastValueSended);
                            break;
                        case "STRING":
                            result = (CurrentValue != LastValueSended);
                            break;
                        case "BYTE_ARRAY":
                            result = (CurrentValue != LastValueSended);
                            break;
                        case "DATE_TIME":
                            result = (CurrentValue != LastValueSended);
                            break;
                        case "BOOLEAN":
                            result = (CurrentValue != LastValueSended);
                            break;
                    }
                }
            }

            return result;
        }

        public static bool CreateNewFinalGateway(bool ReadSettingsFromDB, string ConnectionString, string FilePath, int IPPort, string Description, GatewayKind kind, out string Error)
        {
            // Overload that registers the new gateway with host 127.0.0.1.
            return CreateNewFinalGateway(ReadSettingsFromDB, ConnectionString, FilePath, IPPort, Description, kind, out Error, "127.0.0.1");
        }

        public static bool CreateNewFinalGateway(bool ReadSettingsFromDB, string ConnectionString, string FilePath, int IPPort, string Description, GatewayKind kind, out string Error, string IP = "127.0.0.1")
        {
            // Creates and saves the settings of a new gateway under a fresh upper-case GUID, in
            // the database or in the file. With a database it also writes a registry value named
            // after the GUID and links the gateway to the local master gateway. On failure it
            // returns false with the exception text in Error.
            Error = "";
            bool Result = true;
            SqlConnection Connection = null;

            try
            {
                // The settings class receives the connection string or the file path, depending on
                // ReadSettingsFromDB.
                string WhereToWrite = ConnectionString;
                if (!ReadSettingsFromDB)
                {
                    WhereToWrite = FilePath;
                }

                BasicGatewaySettings s;

                // Each kind maps to its settings class. Several reader kinds share one class, and
                // any kind not listed gets BasicGatewaySettings.
                switch (kind)
                {
                    case GatewayKind.CalraViaMyHome:
                        s = new CalraViaMyHomeGatewaySettings(System.Guid.NewGuid().ToString().ToUpper(), ReadSettingsFromDB, WhereToWrite);
                        break;
                    case GatewayKind.RfidCardProgrammerPCSC:
                    case GatewayKind.CPUSerialRead:
                    case GatewayKind.CardPrg5577:
                        s = new Rfid5577CardProgrammerGatewaySettings(System.Guid.NewGuid().ToString().ToUpper(), ReadSettingsFromDB, WhereToWrite);
                        break;
                    case GatewayKind.Crestron:
                        s = new CrestronGatewaySettings(System.Guid.NewGuid().ToString().ToUpper(), ReadSettingsFromDB, WhereToWrite);
                        break;
                    case GatewayKind.Master:
                        s = new MasterGatewaySettings(System.Guid.NewGuid().ToString().ToUpper(), ReadSettingsFromDB, WhereToWrite);
                        break;
                    case GatewayKind.MBus:
                        s = new MBusGatewaySettings(System.Guid.NewGuid().ToString().ToUpper(), ReadSettingsFromDB, WhereToWrite);
                        break;
                    case GatewayKind.Modbus:
                        s = new ModbusGatewaySettings(System.Guid.NewGuid().ToString().ToUpper(), ReadSettingsFromDB, WhereToWrite);
                        break;
                    case GatewayKind.MelvetoWCPCardPrg:
                        s = new SelviRelSettings(System.Guid.NewGuid().ToString().ToUpper(), ReadSettingsFromDB, WhereToWrite);
                        break;
                    case GatewayKind.MifareCardPrg:
                        s = new BIGMifareCardProgrammerGatewaySettings(System.Guid.NewGuid().ToString().ToUpper(), ReadSettingsFromDB, WhereToWrite);
                        break;
                    case GatewayKind.DormaKabaSaflokSystem6000:
                        s = new KabaSaflok6000GatewaySettings(System.Guid.NewGuid().ToString().ToUpper(), ReadSettingsFromDB, WhereToWrite);
                        break;
                    case GatewayKind.KNX:
                        s = new FalconGatewaySettings(System.Guid.NewGuid().ToString().ToUpper(), ReadSettingsFromDB, WhereToWrite);
                        break;
                    case GatewayKind.BlueWave:
                        s = new BlueWaveGatewaySettings(System.Guid.NewGuid().ToString().ToUpper(), ReadSettingsFromDB, WhereToWrite);
                        break;
                    case GatewayKind.AssaAbloy:
                        s = new AssaAbloyVingCardGatewaySettings(System.Guid.NewGuid().ToString().ToUpper(), ReadSettingsFromDB, WhereToWrite);
                        break;
                    case GatewayKind.Salto:
                        s = new SaltoGatewaySettings(System.Guid.NewGuid().ToString().ToUpper(), ReadSettingsFromDB, WhereToWrite);
                        break;
                    default:
                        s = new BasicGatewaySettings(System.Guid.NewGuid().ToString().ToUpper(), ReadSettingsFromDB, WhereToWrite);
                        break;
                }

                // Every new gateway starts active, on host "LOCALHOST", with status New and the
                // given port.
                s.Kind = Convert.ToInt32(kind);
                s.Active = true;
                s.Description = Description;
                s.PCName = "LOCALHOST";
                s.CurrentStatus = GatewayCurrentStatus.New;
                s.Port = IPPort;

                // The relation row below uses s.ID, and it is read only after this save.
                s.SaveSettings(false);

                if (ReadSettingsFromDB)
                {
                    Registry.WriteKeyIntoReg(@"SOFTWARE\BIG\WelbeRia2", "GATEWAY_" + s.InstanceGUID, s.InstanceGUID, true);

                    Connection = new SqlConnection(ConnectionString);
                    Connection.Open();

                    SqlCommand cmd = new SqlCommand();
                    cmd.Connection = Connection;
                    cmd.CommandType = CommandType.Text;

                    // ID of the master gateway row whose PC_NAME is 'LOCALHOST'. If no such row
                    // exists, ExecuteScalar returns null and Convert.ToInt32 turns it into 0.
                    cmd.CommandText = "SELECT ID FROM GATEWAYS WHERE PC_NAME = 'LOCALHOST' AND Kind = " + Convert.ToInt32(GatewayKind.Master).ToString();
                    int IDMG = Convert.ToInt32(cmd.ExecuteScalar());

                    // The relation stores the host and port of the new gateway with cryptography
                    // off and no key.
                    cmd.CommandText = "INSERT INTO GATEWAYS_RELATIONS (ID_MASTERGATEWAY,ID_FINALGATEWAY,FG_HOST,FG_PORT,FG_USECRYPTOGRAPHY,FG_CRYPTOKEY) VALUES (" + IDMG.ToString() + "," + s.ID.ToString() + ",'" + Conversion.StrToSQL(IP) + "'," + s.Port.ToString() + ",0,NULL);";
                    cmd.ExecuteNonQuery();

                    Connection.Close();
                }
            }
            catch (Exception exc)
            {
                Error = exc.ToString();
                return false;
            }
            finally
            {
                // Closes the connection if an exception left it open; a normal run has already
                // closed it.
                if (ReadSettingsFromDB && Connection != null && Connection.State != ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }

            return Result;
        }

        protected virtual void ElaborateNewMessage()
        {
            // Message loop on elaborateThread. It takes the oldest queued line, lets
            // FinalGatewayCheckElaborateNewMessageAllowed refuse it, parses it as XML and reads
            // the ID attribute and the Kind of the first Operation element. A master gateway hands
            // the whole message to MasterGateway_ElaborateNewMessage, and other kinds dispatch on
            // the operation name. Any exception drops that message and is logged.
            string MethodName = "ElaborateNewMessage";
            while (elaborateThread.IsAlive)
            {
                try
                {
                    string Value = "";

                    int errorCode;

                    TClientMessage element = null;
                    element = GetOldestMessage();
                    if (element != null && FinalGatewayCheckElaborateNewMessageAllowed(element.TCPClient))
                    {
                        XmlDocument xmlMsgReceived = new XmlDocument();
                        // With no resolver, loading does not fetch external DTDs or entities.
                        xmlMsgReceived.XmlResolver = null;
                        xmlMsgReceived.Load(new StringReader(element.MessageText));
                        // A missing or non-numeric ID throws, and the message is dropped without a
                        // reply.
                        int IDReceived = int.Parse(xmlMsgReceived.DocumentElement.GetAttribute("ID"));

                        XmlNodeList xmlNodeListOperationRead = xmlMsgReceived.GetElementsByTagName("Operation");

                        // A message without an Operation element is logged and dropped.
                        if (xmlNodeListOperationRead.Count == 0)
                        {
                            bigLogger?.LogWarning("GetElementsByTagName(Operation): return 0 elements!!!", GetType().Name, MethodName);
                        }
                        else
                        {
                            string OperationRead = xmlNodeListOperationRead[0].Attributes["Kind"].Value;

                            string DestinationInstanceGUID;
                            try
                            {
                                // A message without an InstanceGUID element uses an empty
                                // destination.
                                DestinationInstanceGUID = xmlMsgReceived.GetElementsByTagName("InstanceGUID")[0].InnerXml;
                            }
                            catch
                            {
                                DestinationInstanceGUID = "";
                            }

                            if (this.gatewayKind == GatewayKind.Master)
                            {
                                MasterGateway_ElaborateNewMessage(element.TCPClient, DestinationInstanceGUID, IDReceived, OperationRead, xmlMsgReceived);
                            }
                            else
                            {
                                switch (OperationRead)
                                {
                                    // The Value holds comma-separated device addresses. They are
                                    // pinged on a new thread so this loop keeps serving messages
                                    // during the pauses between pings.
                                    case "PingDevices":
                                        {
                                            // Trovo il valore inviato
                                            XmlNodeList xmlValueList = xmlMsgReceived.GetElementsByTagName("Value");
                                            Value = xmlValueList[0].InnerXml;// al posto di innertext

                                            threadPingDevices = new Thread(() => PingDevices(Value));
                                            threadPingDevices.Start();
                                        }
                                        break;
                                    case "Write":
                                        {
                                            string Address = xmlMsgReceived.GetElementsByTagName("Address")[0].InnerXml;

                                            // Trovo il valore inviato
                                            XmlNodeList xmlValueList = xmlMsgReceived.GetElementsByTagName("Value");
                                            // Priority defaults to low when the element is absent,
                                            // and the write case to Write when it is absent or not
                                            // a number. The concrete gateway sends the reply.
                                            Value = xmlValueList[0].InnerText;

                                            //Priority 0 =system,1=alarm,2=high,3=low
                                            XmlNodeList xmlNodeListPriority = xmlMsgReceived.GetElementsByTagName("Priority");
                                            Priority priority = Priority.Low;
                                            // GetElementsByTagName gives an empty list when the
                                            // element is absent, and the list indexer then returns
                                            // null, so this check covers a missing Priority.
                                            if (xmlNodeListPriority[0] != null)
                                            {
                                                priority = (Priority)Convert.ToInt32(xmlNodeListPriority[0].InnerXml);
                                            }

                                            WriteCase writeCase = WriteCase.Write;
                                            try
                                            {
                                                writeCase = (WriteCase)Convert.ToInt32(xmlMsgReceived.GetElementsByTagName("WriteCase")[0].InnerXml);
                                            }
                                            catch
                                            { }

                                            FinalGatewayWrite(element.TCPClient, IDReceived, Address, Value, priority, writeCase);
                                        }
                                        break;
                                    case "Read":
                                        {
                                            // Handled like Write, with an optional Value passed
                                            // through; Value stays empty when absent.
                                            string Address = xmlMsgReceived.GetElementsByTagName("Address")[0].InnerXml;

                                            //Priority 0 =system,1=alarm,2=high,3=low
                                            XmlNodeList xmlNodeListPriority = xmlMsgReceived.GetElementsByTagName("Priority");
                                            Priority priority = Priority.Low;
                                            if (xmlNodeListPriority[0] != null)
                                            {
                                                priority = (Priority)Convert.ToInt32(xmlNodeListPriority[0].InnerXml);
                                            }

                                            try
                                            {
                                                XmlNodeList xmlValueList = xmlMsgReceived.GetElementsByTagName("Value");
                                                if (xmlValueList != null && xmlValueList.Count > 0)
                                                {
                                                    Value = xmlValueList[0].InnerXml;
                                                }
                                            }
                                            catch { }

                                            FinalGatewayRead(element.TCPClient, IDReceived, Address, Value, priority);
                                        }
                                        break;
                                    // Accepted without any reply.
                                    case "ConfigAdd":
                                        break;
                                    // The Value is the info code and also the ID echoed in the
                                    // reply. Codes 5002, 5003, 5004, 5006 and 5009 are answered
                                    // here with an info message, 5001 and 5008 go to overridable
                                    // hooks, and any other code gets a warning reply.
                                    case "GetInfo":
                                        {
                                            // Trovo il valore inviato
                                            XmlNodeList xmlValueList = xmlMsgReceived.GetElementsByTagName("Value");
                                            Value = xmlValueList[0].InnerText;
                                            int InfoID = Convert.ToInt32(xmlMsgReceived.GetElementsByTagName("Value")[0].InnerXml);

                                            switch (Convert.ToInt32(Value))
                                            {
                                                case 5002:
                                                    {
                                                        // Richiesta il nome del PC
                                                        element.TCPClient.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), false, DestinationInstanceGUID, InfoLevel.Info, InfoID, Environment.MachineName));
                                                    }
                                                    break;
                                                case 5003:
                                                    {
                                                        // Richiesta gateway ID
                                                        element.TCPClient.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), false, DestinationInstanceGUID, InfoLevel.Info, InfoID, mDBID.ToString()));
                                                    }
                                                    break;
                                                case 5006:
                                                    {
                                                        // Get gateway configuration
                                                        element.TCPClient.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), false, DestinationInstanceGUID, InfoLevel.Info, InfoID, "Gateway configuration", FinalGatewayGetInfo_GetGatewayConfiguration()));
                                                    }
                                                    break;
                                                case 5008:
                                                    {
                                                        FinalGatewayGetInfo_TCPConnectionStatus(element.TCPClient, IDReceived);
                                                    }
                                                    break;
                                                case 5004:
                                                    {
                                                        // Messag Hello! (test if exists a communication with the client!
                                                        element.TCPClient.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), false, DestinationInstanceGUID, InfoLevel.Info, InfoID, "Hello!"));
                                                    }
                                                    break;
                                                case 5001:
                                                    {
                                                        FinalGatewayGetInfo_DeviceConnectionStatus(element.TCPClient, IDReceived);
                                                    }
                                                    break;
                                                case 5009:
                                                    {
                                                        // The reply uses the literal 5009, which equals
                                                        // InfoID in this case, and carries the XML from
                                                        // GetSettings.
                                                        element.TCPClient.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), false, DestinationInstanceGUID, InfoLevel.Info, 5009, "Gateway Settings", GetSettings()));
                                                    }
                                                    break;
                                                default:
                                                    {
                                                        bigLogger?.LogWarning(InstanceGUID + " - Operation " + OperationRead + " (InfoCode " + Value + ") not supported...", GetType().Name, MethodName);
                                                        element.TCPClient.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), false, DestinationInstanceGUID, InfoLevel.Warning, InfoID, "Required InfoCode not recognized!"));
                                                    }
                                                    break;
                                            }
                                        }
                                        break;
                                    case "WriteSetup":
                                        {
                                            // Trovo il valore inviato
                                            XmlNodeList xmlValueList = xmlMsgReceived.GetElementsByTagName("Value");
                                            // Force and Save are required elements; a missing one
                                            // throws and the message is dropped without a reply.
                                            // Value is reused for the hook's second output.
                                            Value = xmlValueList[0].InnerText;

                                            bool Force = Conversion.GetBoolFromObjectValue(xmlMsgReceived.GetElementsByTagName("Force")[0].InnerXml);
                                            bool Save = Conversion.GetBoolFromObjectValue(xmlMsgReceived.GetElementsByTagName("Save")[0].InnerXml);

                                            // ACK when the hook succeeds, NACK with code 4000
                                            // otherwise.
                                            if (FinalGatewayWriteSetup(element.TCPClient, DestinationInstanceGUID, IDReceived, Value, Force, Save, out errorCode, out Value))
                                            {
                                                SendACK(IDReceived, element.TCPClient);
                                            }
                                            else
                                            {
                                                // Send NAK message
                                                SendNACK(IDReceived, Convert.ToString(4000), "Write setup request failed!", element.TCPClient);
                                            }
                                        }
                                        break;
                                    case "DeleteAllAddresses":
                                        {
                                            // ACK or NACK 4500, depending on the hook's result.
                                            if (FinalGatewayDeleteAllAddresses(element.TCPClient, DestinationInstanceGUID))
                                            {
                                                SendACK(IDReceived, element.TCPClient);
                                            }
                                            else
                                            {
                                                SendNACK(IDReceived, Convert.ToString(4500), "Delete all addresses failed!", element.TCPClient);
                                            }
                                        }
                                        break;
                                    case "ReloadConfig":
                                        {
                                            // Reloads the addresses through the hook, then sends
                                            // ACK or NACK 4501.
                                            if (FinalGatewayLoadAddresses())
                                            {
                                                SendACK(IDReceived, element.TCPClient);
                                            }
                                            else
                                            {
                                                SendNACK(IDReceived, Convert.ToString(4501), "Reload configuration failed!", element.TCPClient);
                                            }
                                        }
                                        break;
                                    case "ReloadSettings":
                                        {
                                            // Always ACKs; the base FinalGatewayLoadSettings
                                            // catches its own errors.
                                            FinalGatewayLoadSettings();
                                            SendACK(IDReceived, element.TCPClient);
                                        }
                                        break;
                                    case "ReadLogSettingsRefresh":
                                        {
                                            // Rereads only the flags in GetReadAndLogSettings, not
                                            // the address lists.
                                            GetReadAndLogSettings();
                                            SendACK(IDReceived, element.TCPClient);
                                        }
                                        break;
                                    default:
                                        {
                                            // Unknown operations are logged and get NACK 20201
                                            // naming the operation.
                                            bigLogger?.LogWarning(InstanceGUID + " Required operation " + OperationRead + " not supported...", GetType().Name, MethodName);
                                            SendNACK(IDReceived, Convert.ToString(20201), "Unknown operation requested: " + OperationRead + ".", element.TCPClient);
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    bigLogger?.LogException(ex, GetType().Name, MethodName);
                }
                finally
                {
                    // Runs after every pass, including passes that found the queue empty, so an
                    // idle loop checks it about every 10 ms.
                    Thread.Sleep(10);
                }

            }
        }

        protected virtual bool FinalGatewayCheckElaborateNewMessageAllowed(BIGTCPClient RequestTCPClient)
        {
            // Lets a subclass refuse a client's message. Refused messages are already dequeued, so
            // they are dropped without a reply.
            return true;
        }

        protected virtual void MasterGateway_ElaborateNewMessage(BIGTCPClient RequestTCPClient, string DestinationInstanceGUID, int MessageID, string Operation, XmlDocument XMLMessageReceived)
        {
            // The default hooks below only log that the operation is not implemented for this
            // kind; concrete gateways override them and send their own replies.
            bigLogger?.LogWarning($"Not implemented for {gatewayKind} ({instanceGUID})", GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        protected virtual void FinalGatewayWrite(BIGTCPClient RequestTCPClient, int MessageID, string Address, string Value, Priority Priority, WriteCase WriteCase)
        {
            bigLogger?.LogWarning($"Not implemented for {gatewayKind} ({instanceGUID})", GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        protected virtual void FinalGatewayRead(BIGTCPClient RequestTCPClient, int MessageID, string Address, string Value, Priority Priority)
        {
            bigLogger?.LogWarning($"Not implemented for {gatewayKind} ({instanceGUID})", GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        protected virtual void FinalGatewayGetInfo_TCPConnectionStatus(BIGTCPClient RequestTCPClient, int MessageID)
        {
            bigLogger?.LogWarning($"Not implemented for {gatewayKind} ({instanceGUID})", GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        protected virtual void FinalGatewayGetInfo_DeviceConnectionStatus(BIGTCPClient RequestTCPClient, int MessageID)
        {
            bigLogger?.LogWarning($"Not implemented for {gatewayKind} ({instanceGUID})", GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        protected virtual string FinalGatewayGetInfo_GetGatewayConfiguration()
        {
            bigLogger?.LogWarning($"Not implemented for {gatewayKind} ({instanceGUID})", GetType().Name, MethodBase.GetCurrentMethod().Name);
            return "";
        }

        protected virtual bool FinalGatewayWriteSetup(BIGTCPClient RequestTCPClient, string InstanceGUID, int MessageID, string Setup, bool Force, bool Save, out int ErrorCode, out string HiLevelDataFormat)
        {
            // The default write setup reports success with error code 0 and sets
            // ignoreRefreshTimer to false, which makes Refresh do nothing afterwards.
            bigLogger?.LogWarning($"Not implemented for {gatewayKind} ({instanceGUID})", GetType().Name, MethodBase.GetCurrentMethod().Name);
            ErrorCode = 0;
            HiLevelDataFormat = "";
            ignoreRefreshTimer = false;
            return true;
        }

        protected virtual bool FinalGatewayDeleteAllAddresses(BIGTCPClient RequestTCPClient, string InstanceGUID)
        {
            bigLogger?.LogWarning($"Not implemented for {gatewayKind} ({instanceGUID})", GetType().Name, MethodBase.GetCurrentMethod().Name);
            // The defaults report success, so the message loop answers with an ACK.
            return true;
        }

        protected virtual bool FinalGatewayLoadAddresses()
        {
            bigLogger?.LogWarning($"Not implemented for {gatewayKind} ({instanceGUID})", GetType().Name, MethodBase.GetCurrentMethod().Name);
            return true;
        }

        protected virtual void FinalGatewayLoadSettings()
        {
            // The base settings reload only reapplies cryptography, from the database or from the
            // XML settings according to readSettingsFromDB.
            try
            {
                if (this.readSettingsFromDB)
                {
                    ReadCryptographySettingsFromDatabase();
                }
                else
                {
                    ReadCryptographySettingsFromFile(settings);
                }
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        protected void PingDevices(string DevicesToPing)
        {
            try
            {
                // Empty entries are dropped, so "A,,B," pings A and then B.
                string[] DevicesToPingSplit = DevicesToPing.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < DevicesToPingSplit.Length; i++)
                {
                    // Names not in devicesToPing are skipped. Any error, including a null list,
                    // ends the run silently.
                    int foundIndex = devicesToPing.FindIndex(device => (device.Address == DevicesToPingSplit[i]));
                    if (foundIndex >= 0)
                    {
                        devicesToPing[foundIndex].ExecutePing();
                        // Half a second between pings of consecutive found devices.
                        Thread.Sleep(500);
                    }
                }
            }
            catch (Exception) { }
        }

        protected void SaveReadRequestInCommanHistory(string InstanceGUID, string Address, bool Succeded, int ErrorCode)
        {
            // Queues a LOG_COMMANDS row for a read request, only when database settings are used
            // and the history setting is on.
            if (this.readSettingsFromDB && this.savePeriodicalReadRequestInCommandsHistory)
            {
                // OPERATION_RESULT is 0 for success and 1 for failure.
                string succ = "1";
                if (Succeded)
                {
                    succ = "0";
                }

                if (this.sqlCommandText == null)
                {
                    this.sqlCommandText = new List<string>();
                }

                // The INSERT … SELECT takes names and device kind from ADDRESSES and TREENODES
                // with 'NOT FOUND' fallbacks. It inserts nothing when the address has no row for
                // this instance, and one row per joined tree node otherwise.
                lock (sqlCommandText)
                {
                    this.sqlCommandText.Add("INSERT INTO [LOG_COMMANDS] " +
                    "([ADDRESS],[DESCRIPTION_ADDRESS],[DESCRIPTION_ADDRESS_FULL],[INSTANCEGUID],[DESCRIPTION_GATEWAY],[PCNAME],[USERNAME],[LOG_DATETIME],[OPERATION_RESULT],[ERROR_CODE],[COMMANDCASE],[ID_DEVICE_KIND]) " +
                    "SELECT '" + Conversion.StrToSQL(Address) + "', ISNULL(ADDRESSES.NAME, 'NOT FOUND'), ISNULL(TREENODES.FULL_NAME, 'NOT FOUND'), '" + Conversion.StrToSQL(InstanceGUID) + "'," +
                    "'" + Conversion.StrToSQL(name) + "','" + Conversion.StrToSQL(System.Environment.MachineName) + "', 'System', " + Conversion.DateTimeToSQL(DateTime.Now) + "," + succ + "," + ErrorCode.ToString() + "," + ((int)BIG.Static.Enum.WriteCase.Write).ToString() + ",ISNULL(ADDRESSES.ID_DEVICE_KIND, 'NOT FOUND') " +
                    "FROM ADDRESSES LEFT OUTER JOIN TREENODES ON TREENODES.[ID_ADDRESS]=ADDRESSES.ID WHERE ADDRESSES.INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' AND ADDRESSES.ADDRESS='" + Conversion.StrToSQL(Address) + "';");
                }
            }
        }

        protected void StopPeriodicalReadTimers()
        {
            // Stops every non-null read timer but keeps it in the list, so
            // StartPeriodicalReadTimers can start it again.
            try
            {
                if (addressToReadPeriodical != null && addressToReadPeriodical.Count > 0)
                {
                    for (int i = 0; i < addressToReadPeriodical.Count; i++)
                    {
                        if (addressToReadPeriodical[i] != null)
                        {
                            addressToReadPeriodical[i].TimerStop();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        protected void StopDevicePingTimers()
        {
            // Stops all ping timers; the entries stay in the list.
            try
            {
                if (devicesToPing != null && devicesToPing.Count > 0)
                {
                    for (int i = 0; i < devicesToPing.Count; i++)
                    {
                        devicesToPing[i].TimerStop();
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        protected void StopServiceReadTimer()
        {
            try
            {
                if (timerAddressServiceRead != null)
                {
                    timerAddressServiceRead.Stop();
                }
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        protected void StartServiceReadTimer()
        {
            // While startup reads remain, the service read timer runs. Once the list is empty the
            // periodic read timers start instead, so periodic reads begin only after every startup
            // read was requested.
            if (addressToReadOnStart != null && addressToReadOnStart.Count > 0)
            {
                timerAddressServiceRead.Start();
            }
            else
            {
                StartPeriodicalReadTimers();
            }
        }

        protected bool HandleAddressReceived(string Address, string DecodedValue, byte[] Value, int Index, string HiLevelDataFormat, int TelegramPriority, bool GroupValueIsRead, bool GroupValueIsResponse, bool GroupValueIsWrite, string IndividualAddress, ref BIGGatewayAddress GatewayAddress, string LastAddressReaded, ref List<BIGGatewayAddress> updateAddresses, bool FactorAndOffset = false)
        {
            // Processes one received value for an address. For a known address (Index 0 or more)
            // with a numeric value it updates the last value and log offset and checks the allowed
            // and log ranges. A value that either range allows is stored, forwarded to clients
            // when the rules say so, and repeated for each linked update address. The result is
            // always true, and errors are only logged.
            bool Result = true;
            try
            {
                DateTime CurrentDateTime = DateTime.Now;
                double LogOffset = 0;
                double CurrentValueLong;
                bool ValueAllowed = true, ValueAllowedLog = true;

                // Index -1 or a non-numeric value skips the offset and range checks, leaving both
                // flags true.
                if (Index > -1 && double.TryParse(DecodedValue, System.Globalization.NumberStyles.Any, welbeRiaCultureInfo, out CurrentValueLong))
                {
                    //Log check!
                    if (GatewayAddress.RestoreAfterReset)
                    {
                        // A reading that, with the offset added, falls below the last value counts
                        // as a restart of the count. The last value becomes the new offset and is
                        // persisted. Example: last value 1000, offset 0 and reading 5 give 5 <
                        // 1000, so the offset becomes 1000 and the last value 1005.
                        if (CurrentValueLong + GatewayAddress.LogOffset < GatewayAddress.LastValue)
                        {
                            GatewayAddress.LogOffset = GatewayAddress.LastValue;
                            UpdateAddressLogOffset(GatewayAddress.Address, GatewayAddress.LogOffset);
                            GatewayAddress.LastValue = CurrentValueLong + GatewayAddress.LogOffset;
                            GatewayAddress.LastValueString = GatewayAddress.LastValue.ToString();
                        }
                        else
                        {
                            // No restart: the last value is the reading plus the existing offset,
                            // for example 12 + 1000 = 1012.
                            GatewayAddress.LastValue = CurrentValueLong + GatewayAddress.LogOffset;
                            GatewayAddress.LastValueString = GatewayAddress.LastValue.ToString();
                        }
                    }
                    else
                    {
                        GatewayAddress.LastValue = CurrentValueLong + GatewayAddress.LogOffset;
                        GatewayAddress.LastValueString = GatewayAddress.LastValue.ToString();
                    }

                    LogOffset = GatewayAddress.LogOffset;

                    // The range checks use the raw reading, without the offset.
                    if (CurrentValueLong < GatewayAddress.MinAllowedValue || CurrentValueLong > GatewayAddress.MaxAllowedValue)
                    {
                        ValueAllowed = false;
                    }

                    if (CurrentValueLong < GatewayAddress.MinAllowedValueLog || CurrentValueLong > GatewayAddress.MaxAllowedValueLog)
                    {
                        ValueAllowedLog = false;
                    }
                }

                // Non-short-circuit OR: the value goes on if either range accepts it. A value
                // outside the log range is still stored, but SaveLog is false, so it gets no log
                // entry.
                if (ValueAllowed | ValueAllowedLog)
                {
                    // The tech value is the raw bytes as hexadecimal text.
                    string tVal = BIG.Static.BIG.GetHexStringFromByteArray(Value, false, false);

                    UpdateCase updateCase;
                    // The Read flag takes precedence over Response, then Write; when no flag is
                    // set, the value counts as a response.
                    if (GroupValueIsRead == true)
                    {
                        updateCase = UpdateCase.UpdateCase_Read;
                    }
                    else
                    {
                        if (GroupValueIsResponse == true)
                        {
                            updateCase = UpdateCase.UpdateCase_Response;
                        }
                        else
                        {
                            if (GroupValueIsWrite == true)
                            {
                                updateCase = UpdateCase.UpdateCase_Write;
                            }
                            else
                            {
                                updateCase = UpdateCase.UpdateCase_Response;
                            }
                        }
                    }

                    // IndividualAddress is passed as the physical address used to look up the
                    // device name.
                    AddAddressValueUpdate(InstanceGUID, IndividualAddress, Address, tVal, DecodedValue, LogOffset, CurrentDateTime, (int)updateCase, TelegramPriority, HiLevelDataFormat, -1, ValueAllowedLog);

                    // A value that passed only the log range is stored but never forwarded to
                    // clients.
                    if (ValueAllowed)
                    {
                        // Unknown addresses (Index < 0) are always candidates for sending. Known
                        // ones are sent when they are the address last read and
                        // sendAlwaysReadedAddress is set, otherwise when CheckForSendValue accepts
                        // them against their last sent value.
                        bool SendMessage = Index < 0;

                        if (Index > -1)
                        {
                            SendMessage = ((GatewayAddress.Address == LastAddressReaded) && this.sendAlwaysReadedAddress);

                            if (!SendMessage)
                            {
                                SendMessage = CheckForSendValue(CurrentDateTime, DecodedValue, GatewayAddress.LastValueSended, GatewayAddress.LastSendDateTime, GatewayAddress.SendOnValueMinChange, GatewayAddress.SendOnSecondsElapsed, GatewayAddress.HiLevelDataFormat);
                            }
                        }

                        if (SendMessage)
                        {
                            // Only known addresses keep send bookkeeping, so unknown ones have no
                            // throttling state.
                            if (Index > -1)
                            {
                                GatewayAddress.LastSendDateTime = CurrentDateTime;
                                GatewayAddress.LastValueSended = DecodedValue;
                            }

                            // Unknown addresses reach clients only when notifyUndefinedGroups
                            // allows it.
                            if (Index > -1 || notifyUndefinedGroups)
                            {
                                SendMessage2Clients(GetNewMessageID(), Address, tVal, DecodedValue, HiLevelDataFormat, BIG.Static.BIG.GetTimeStampWelbeRiaFormat(CurrentDateTime, false), (Priority)TelegramPriority, updateCase, "");
                            }
                        }

                        // Each linked update address gets the same value stored and, by the same
                        // rules, forwarded under its own address. Its log is always allowed here,
                        // whatever the log range said.
                        if (this.sendUpdate)
                        {
                            if (updateAddresses.Count > 0)
                            {
                                for (int i = 0; i < updateAddresses.Count; i++)
                                {
                                    AddAddressValueUpdate(InstanceGUID, updateAddresses[i].Address, tVal, DecodedValue, LogOffset, CurrentDateTime, (int)updateCase, TelegramPriority, HiLevelDataFormat, true);

                                    SendMessage = (updateAddresses[i].Address == LastAddressReaded && this.sendAlwaysReadedAddress);

                                    if (!SendMessage)
                                    {
                                        SendMessage = CheckForSendValue(CurrentDateTime, DecodedValue, updateAddresses[i].LastValueSended, updateAddresses[i].LastSendDateTime, updateAddresses[i].SendOnValueMinChange, updateAddresses[i].SendOnSecondsElapsed, updateAddresses[i].HiLevelDataFormat);
                                    }

                                    if (SendMessage)
                                    {
                                        updateAddresses[i].LastSendDateTime = CurrentDateTime;
                                        updateAddresses[i].LastValueSended = DecodedValue;

                                        SendMessage2Clients(GetNewMessageID(), updateAddresses[i].Address, tVal, DecodedValue, HiLevelDataFormat, BIG.Static.BIG.GetTimeStampWelbeRiaFormat(CurrentDateTime, false), (Priority)TelegramPriority, updateCase, "");
                                    }
                                }
                            }
                         }
                    }
                }
            }
            catch (Exception exc)
            {
                bigLogger.Log(99, GetType().Name, "HandleAddressReceived", exc.Message);
            }

            return Result;
        }

        protected void AddAddressValueUpdate(string Address, string TechValue, string Value, double LogOffset, DateTime TimeStamp, int UpdateCase, int Priority, string HiLevelDataFormat, bool SaveLog = true)
        {
            // These two overloads skip the device lookup. They fix the physical address to "0.0.0"
            // and the device name to "NOT FOUND"; the first one uses this gateway's instance GUID.
            AddAddressValueUpdate(instanceGUID, "0.0.0", "NOT FOUND", Address, TechValue, Value, LogOffset, TimeStamp, UpdateCase, Priority, HiLevelDataFormat, -1, SaveLog);
        }

        protected void AddAddressValueUpdate(string InstanceGUID, string Address, string TechValue, string Value, double LogOffset, DateTime TimeStamp, int UpdateCase, int Priority, string HiLevelDataFormat, bool SaveLog = true)
        {
            AddAddressValueUpdate(InstanceGUID, "0.0.0", "NOT FOUND", Address, TechValue, Value, LogOffset, TimeStamp, UpdateCase, Priority, HiLevelDataFormat, -1, SaveLog);
        }

        protected void AddAddressValueUpdate(string InstanceGUID, string PhysicalAdress, string Address, string TechValue, string Value, double LogOffset, DateTime TimeStamp, int UpdateCase, int Priority, string HiLevelDataFormat, int IDUser = -1, bool SaveLog = true)
        {
            // Resolves the device name for a value and caches it before storing the value. A
            // physical address is looked up directly. With an empty one, the device is found
            // through the address link and cached under the address. Database errors are ignored
            // and leave "NOT FOUND".
            string DeviceName = "NOT FOUND";

            if (this.hashDevicesByPhysicalAddress == null || !this.hashDevicesByPhysicalAddress.ContainsKey(PhysicalAdress))
            {
                if (this.hashDevicesByPhysicalAddress == null)
                {
                    this.hashDevicesByPhysicalAddress = new Dictionary<string, string>();
                }

                SqlCommand cmd = new SqlCommand();
                SqlConnection Connection = new SqlConnection();

                try
                {
                    Connection.ConnectionString = this.dbConnectionString;
                    cmd.Connection = Connection;
                    cmd.CommandType = System.Data.CommandType.Text;
                    Connection.Open();

                    if (PhysicalAdress != "")
                    {
                        cmd.CommandText = "SELECT DESCRIPTION FROM DEVICES WHERE PHYSICAL_ADDRESS='" + Conversion.StrToSQL(PhysicalAdress) + "' AND INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "'";
                    }
                    else
                    {
                        cmd.CommandText = "SELECT TOP 1 DESCRIPTION FROM DEVICES WHERE ID IN (\r\n\tSELECT ID_DEVICE FROM ADDRESSES_DEVICES WHERE ID_ADDRESS = (\r\n\t\tSELECT ID FROM ADDRESSES WHERE ADDRESS='" + Conversion.StrToSQL(Address) + "' AND INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "'\r\n\t)\r\n)";
                    }
                    Object c = cmd.ExecuteScalar();
                    if (c != null)
                    {
                        DeviceName = c.ToString();

                        if (PhysicalAdress == "")
                        {
                            PhysicalAdress = Address;
                        }
                    }
                    else
                    {
                        // The given physical address matches no device, so the key becomes the
                        // address and the name comes from the address link, or "More than 1
                        // devices" when several devices are linked.
                        if (PhysicalAdress != "")
                        {
                            PhysicalAdress = Address;

                            cmd.CommandText = "IF (SELECT COUNT(*) FROM ADDRESSES_DEVICES where id_address=(SELECT ID FROM ADDRESSES WHERE ADDRESS='"
                                + Conversion.StrToSQL(Address) + "')) > 1\r\n\tSELECT 'More than 1 devices'\r\nELSE\r\n\tSELECT TOP 1 DESCRIPTION FROM DEVICES WHERE ID IN (\r\n\t    SELECT ID_DEVICE FROM ADDRESSES_DEVICES WHERE ID_ADDRESS = (\r\n\t\t    SELECT ID FROM ADDRESSES WHERE ADDRESS='" + Conversion.StrToSQL(Address) + "' AND INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "'\r\n\t    )\r\n    )";
                            c = cmd.ExecuteScalar();
                            if (c != null)
                            {
                                DeviceName = c.ToString();
                            }
                        }
                    }

                    Connection.Close();

                    // An empty key, meaning no physical address and no linked device, is not
                    // cached, so the lookup repeats on the next value.
                    if (PhysicalAdress != "")
                    {
                        this.hashDevicesByPhysicalAddress.Add(PhysicalAdress, DeviceName);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (Connection != null && Connection.State != System.Data.ConnectionState.Closed)
                    {
                        Connection.Close();
                    }
                }
            }
            else
            {
                DeviceName = this.hashDevicesByPhysicalAddress[PhysicalAdress].ToString();
            }

            // Continues with the resolved key and name in the core overload.
            AddAddressValueUpdate(InstanceGUID, PhysicalAdress, DeviceName, Address, TechValue, Value, LogOffset, TimeStamp, UpdateCase, Priority, HiLevelDataFormat, IDUser, SaveLog);
        }

        protected void AddAddressValueUpdate(string InstanceGUID, string PhysicalAdress, string DeviceName, string Address, string TechValue, string Value, double LogOffset, DateTime TimeStamp, int UpdateCase, int Priority, string HiLevelDataFormat, int IDUser = -1, bool SaveLog = true)
        {
            // Core of value storage, active only with database settings. In order it stamps the
            // client read entry, updates the check-received watcher, stores the value, and queues
            // a log entry when the address requires one.
            if (this.readSettingsFromDB)
            {
                if (this.addressPeriodicalRead != null && this.addressPeriodicalRead.Count > 0)
                {
                    int foundIndex = addressPeriodicalRead.FindIndex(address => (address.InstanceGUID == InstanceGUID && address.Address == Address));
                    if (foundIndex > -1)
                    {
                        // Records when a value last arrived for a client-requested read.
                        this.addressPeriodicalRead[foundIndex].LastValueTimestamp = TimeStamp;
                    }
                }

                if (this.addressCheckReceived != null && this.addressCheckReceived.Count > 0)
                {
                    int foundIndex = this.addressCheckReceived.FindIndex(address => (address.InstanceGUID == InstanceGUID && address.Address == Address));
                    if (foundIndex > -1)
                    {
                        // Watchers receive the value with the log offset added when it parses:
                        // "12" with offset 100 becomes the SQL text of 112.
                        string NewValueString = Value;
                        double d = 0;
                        if (LogOffset != 0F)
                        {
                            if (double.TryParse(Value, System.Globalization.NumberStyles.Any, welbeRiaCultureInfo, out d))
                            {
                                NewValueString = Conversion.FloatToSQL(d + LogOffset);
                            };
                        }
                        this.addressCheckReceived[foundIndex].NewValueReceived(NewValueString);
                    }
                }

                if (this.sqlCommandText == null)
                {
                    this.sqlCommandText = new List<string>();
                }

                if (valuesUpdated == null)
                {
                    valuesUpdated = new List<AddressValueUpdate>();
                }

                // Plain read requests are not stored, except for the instance GUID that
                // CreateVariableAddress uses by default.
                if (UpdateCase != (int)BIG.Static.Enum.UpdateCase.UpdateCase_Read || InstanceGUID == "11111111-1111-1111-1111-111111111111")
                {
                    string dateTime = Conversion.DateTimeToSQL(TimeStamp);

                    // Modbus keeps only the latest value per address until SaveAddressValue writes
                    // it. An existing entry keeps its first instance, physical address, update
                    // case and priority, and only its tech value, value and timestamp change.
                    if (this.gatewayKind == GatewayKind.Modbus)
                    {
                        lock (valuesUpdated)
                        {
                            int foundIndex = valuesUpdated.FindIndex(address => (address.Address == Address));
                            if (foundIndex > -1)
                            {
                                valuesUpdated[foundIndex].TechValue = TechValue;
                                valuesUpdated[foundIndex].TimeStamp = dateTime;
                                valuesUpdated[foundIndex].Value = Value;
                            }
                            else
                            {
                                valuesUpdated.Add(new AddressValueUpdate(InstanceGUID, PhysicalAdress, Address, TechValue, Value, dateTime, UpdateCase, Priority, HiLevelDataFormat));
                            }
                        }
                    }
                    else
                    {
                        // Other kinds queue SQL under the statement lock, with the offset applied
                        // to numeric values.
                        lock (sqlCommandText)
                        {
                            string NewValueString = Value;
                            double d = 0;
                            if (LogOffset != 0F)
                            {
                                if (double.TryParse(Value, System.Globalization.NumberStyles.Any, welbeRiaCultureInfo, out d))
                                {
                                    NewValueString = Conversion.FloatToSQL(d + LogOffset);
                                };
                            }

                            // This must run before the LASTVALUE update. It stamps
                            // TIMESTAMP_LAST_VALUE_NOT_CHANGED only when the stored value differs
                            // from the new one, so the column marks when the value last changed.
                            this.sqlCommandText.Add("IF NOT EXISTS (SELECT LASTVALUE FROM ADDRESSES WHERE ADDRESS='" + Conversion.StrToSQL(Address) + "' AND INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' AND LASTVALUE = '" + Conversion.StrToSQL(NewValueString) + "') " +
                              " BEGIN " +
                              " UPDATE ADDRESSES SET TIMESTAMP_LAST_VALUE_NOT_CHANGED=" + dateTime + " WHERE ADDRESS='" + Conversion.StrToSQL(Address) + "' AND INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' "
                              + "END ");

                            this.sqlCommandText.Add("UPDATE ADDRESSES SET LASTTECHVALUE='" + Conversion.StrToSQL(TechValue) + "', LASTVALUE=N'" + Conversion.StrToSQL(NewValueString) + "', LASTVALUE_TIMESTAMP=" + dateTime + " WHERE ADDRESS='" + Conversion.StrToSQL(Address) + "' AND INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "'");

                            if (this.logAllTelegrams)
                            {
                                // Inserted at most once per address, state and timestamp. The
                                // description columns fall back to 'NOT FOUND' or the gateway
                                // name, and the state is the value without the offset.
                                this.sqlCommandText.Add("IF (SELECT COUNT(ID) FROM LOG_ALL_TELEGRAMS WHERE ADDRESS='" + Conversion.StrToSQL(Address) + "' AND INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' AND STATE='" + Conversion.StrToSQL(Value) + "' AND LOG_DATETIME=" + dateTime + ") = 0 " +
                                    "INSERT INTO LOG_ALL_TELEGRAMS (SOURCE_ADDRESS, DESCRIPTION_SOURCE_ADDRESS, ADDRESS, DESCRIPTION_ADDRESS, DESCRIPTION_ADDRESS_FULL, INSTANCEGUID, DESCRIPTION_GATEWAY, STATE, PRIORITY, LOG_DATETIME, UPDATECASE, ID_DEVICE_KIND) " +
                                    "SELECT '" + Conversion.StrToSQL(PhysicalAdress) + "', '" + Conversion.StrToSQL(DeviceName) + "', '" + Conversion.StrToSQL(Address) + "', ISNULL(ADDRESSES.NAME, 'NOT FOUND'), ISNULL(TREENODES.FULL_NAME, ISNULL(ADDRESSES.NAME, 'NOT FOUND')), '" + Conversion.StrToSQL(InstanceGUID) + "'," +
                                    "ISNULL(GATEWAYS.DESCRIPTION,'" + Conversion.StrToSQL(this.name) + "'),N'" + Conversion.StrToSQL(Value) + "', " + Priority.ToString() + ", " + dateTime + ",'" + UpdateCase.ToString() + "', ISNULL(ADDRESSES.ID_DEVICE_KIND, 'NOT FOUND') " +
                                    "FROM ADDRESSES LEFT OUTER JOIN TREENODES ON TREENODES.[ID_ADDRESS]=ADDRESSES.ID LEFT OUTER JOIN GATEWAYS ON GATEWAYS.[INSTANCEGUID]=ADDRESSES.INSTANCEGUID " +
                                    "WHERE ADDRESSES.INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' AND ADDRESSES.ADDRESS='" + Conversion.StrToSQL(Address) + "';");
                            }
                        }
                    }

                    if (this.addressLogRequired != null && this.addressLogRequired.Count > 0 && SaveLog)
                    {
                        // Log entries match the address without regard to case. SaveLog false,
                        // from a value outside the log range, skips logging.
                        int foundIndex = this.addressLogRequired.FindIndex(address => (address != null && address.Address.ToUpper() == Address.ToUpper()));

                        if (foundIndex > -1)
                        {
                            if (this.addressLogRequired[foundIndex].Active)
                            {
                                // NewValue keeps the raw text for the throttle comparison and the
                                // stored last value, while Value gets the offset added for the log
                                // row.
                                string NewValue = Value;

                                double d = 0;
                                if (LogOffset != 0F)
                                {
                                    if (double.TryParse(Value, System.Globalization.NumberStyles.Any, welbeRiaCultureInfo, out d))
                                    {
                                        Value = Conversion.FloatToSQL(d + LogOffset);
                                    };
                                }

                                // The minimum change is a number; its current-culture text has the
                                // decimal separator replaced with a dot, so "0,5" becomes "0.5"
                                // before CheckForSendValue parses it.
                                if (CheckForSendValue(TimeStamp, NewValue, this.addressLogRequired[foundIndex].LastValue, this.addressLogRequired[foundIndex].LastValueTimestamp, this.addressLogRequired[foundIndex].LogOnMinValueChange.ToString().Replace(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, "."), this.addressLogRequired[foundIndex].LogOnSecondsElapsed, HiLevelDataFormat))
                                {
                                    lock (addressLogRequired)
                                    {
                                        this.addressLogRequired[foundIndex].LastValue = NewValue;
                                        this.addressLogRequired[foundIndex].LastValueTimestamp = TimeStamp;
                                    }

                                    lock (sqlCommandText)
                                    {
                                        string cPhysicalAddress = "";
                                        // Device data stored with the log entry wins when it has a
                                        // physical address; otherwise the looked-up values are
                                        // used, and empty ones become "NOT FOUND".
                                        if (this.addressLogRequired[foundIndex].PhysicalAddressLenght > 0)
                                        {
                                            cPhysicalAddress = this.addressLogRequired[foundIndex].PhysicalAddress;
                                        }
                                        else
                                        {
                                            cPhysicalAddress = PhysicalAdress;
                                        }
                                        if (cPhysicalAddress == "")
                                        {
                                            cPhysicalAddress = "NOT FOUND";
                                        }

                                        string cDeviceName = "";
                                        if (this.addressLogRequired[foundIndex].PhysicalAddressLenght > 0)
                                        {
                                            cDeviceName = this.addressLogRequired[foundIndex].DeviceName;
                                        }
                                        else
                                        {
                                            cDeviceName = DeviceName;
                                        }
                                        if (cDeviceName == "")
                                        {
                                            cDeviceName = "NOT FOUND";
                                        }

                                        string SqlText = "";

                                        // Non-Modbus inserts skip an identical row with the same
                                        // address, instance, state and time.
                                        if (this.gatewayKind != GatewayKind.Modbus)
                                        {
                                            SqlText = "IF (SELECT COUNT(ID) FROM LOG_TELEGRAMS WHERE ADDRESS='" + Conversion.StrToSQL(Address)
                                                + "' AND INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID)
                                                + "' AND STATE='" + Conversion.StrToSQL(Value)
                                                + "' AND LOG_DATETIME=" + dateTime
                                                + ") = 0 INSERT INTO LOG_TELEGRAMS (SOURCE_ADDRESS, DESCRIPTION_SOURCE_ADDRESS, ADDRESS, DESCRIPTION_ADDRESS, DESCRIPTION_ADDRESS_FULL, INSTANCEGUID, DESCRIPTION_GATEWAY, STATE, LOG_DATETIME, UPDATECASE, ID_DEVICE_KIND, ManualInserted, IDUSER) VALUES ('"
                                                + Conversion.StrToSQL(cPhysicalAddress) + "', '" + Conversion.StrToSQL(cDeviceName) + "', '" + Conversion.StrToSQL(Address) + "','" + Conversion.StrToSQL(this.addressLogRequired[foundIndex].Name) + "', '" + Conversion.StrToSQL(this.addressLogRequired[foundIndex].FullName) + "','" + Conversion.StrToSQL(InstanceGUID) + "','" + Conversion.StrToSQL(this.name)
                                                + "',N'" + Conversion.StrToSQL(Value) + "'," + dateTime + ",'" + UpdateCase.ToString() + "', "
                                                + this.addressLogRequired[foundIndex].IDDeviceKind.ToString() + ", 0, " + IDUser.ToString() + ");";
                                        }
                                        else
                                        {
                                            SqlText = "INSERT INTO LOG_TELEGRAMS (SOURCE_ADDRESS, DESCRIPTION_SOURCE_ADDRESS, ADDRESS, DESCRIPTION_ADDRESS, DESCRIPTION_ADDRESS_FULL, INSTANCEGUID, DESCRIPTION_GATEWAY, STATE, LOG_DATETIME, UPDATECASE, ID_DEVICE_KIND, ManualInserted, IDUSER) VALUES ('" + Conversion.StrToSQL(cPhysicalAddress) + "', '" + Conversion.StrToSQL(cDeviceName) + "', '" + Conversion.StrToSQL(Address) + "','" + Conversion.StrToSQL(this.addressLogRequired[foundIndex].Name) + "', '" + Conversion.StrToSQL(this.addressLogRequired[foundIndex].FullName) + "','" + Conversion.StrToSQL(InstanceGUID) + "','" + Conversion.StrToSQL(this.name) + "',N'" + Conversion.StrToSQL(Value) + "'," + dateTime + ",'" + UpdateCase.ToString() + "', " + this.addressLogRequired[foundIndex].IDDeviceKind.ToString() + ", 0, " + IDUser.ToString() + ");";
                                        }

                                        // An insert whose exact text is already queued is not
                                        // added again.
                                        if (!this.sqlCommandText.Contains(SqlText))
                                        {
                                            this.sqlCommandText.Add(SqlText);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void SaveLogValueAndCommand()
        {
            // Writer thread. About every second (twenty for Modbus) it opens a connection, takes
            // all queued statements under the lock, executes them as concatenated batches and
            // closes the connection. Statements taken out are discarded even when a batch fails,
            // and they are not retried.
            string MethodName = "SaveLogValueAndCommand";

            SqlCommand cmd = new SqlCommand();
            SqlConnection Connection = new SqlConnection();

            try
            {
                Connection.ConnectionString = dbConnectionString;
                cmd.Connection = Connection;
                cmd.CommandType = System.Data.CommandType.Text;
                // Ninety seconds per batch, since one batch can hold hundreds of statements.
                cmd.CommandTimeout = 90;

                DateTime dtaStart;
                double totMS = 0;
                while (saveLogValueAndCommandThread.IsAlive)
                {
                    try
                    {
                        // Open throws on failure, which jumps to the catch of this pass. The retry
                        // loop below runs only if Open returned without leaving the connection
                        // open.
                        Connection.Open();

                        //Try to restore connection
                        if (Connection.State != System.Data.ConnectionState.Open)
                        {
                            int n = 0;
                            // Up to five extra attempts, each logged with its count.
                            while (Connection.State != System.Data.ConnectionState.Open && n < 5)
                            {
                                n++;
                                bigLogger?.LogAlways(String.Format("SQL connection not opened... Try to reconnect... ({0}/5)", n), GetType().Name, MethodName);
                                Connection.Open();
                            }
                        }

                        if (Connection.State == System.Data.ConnectionState.Open)
                        {
                            List<string> SaveSQLCommandText = null;

                            // The list is copied and cleared under the lock, so producers wait
                            // only for the copy, not for the database.
                            lock (sqlCommandText)
                            {
                                SaveSQLCommandText = new List<string>(sqlCommandText);
                                sqlCommandText.Clear();
                            }

                            if (SaveSQLCommandText != null && SaveSQLCommandText.Count > 0)
                            {
                                try
                                {
                                    cmd.CommandText = "";
                                    for (int i = 0; i < SaveSQLCommandText.Count; i++)
                                    {
                                        // Statements are joined into one text. A batch runs
                                        // whenever the index reaches a positive multiple of 500,
                                        // so 1200 statements run as batches of 501, 500 and 199.
                                        cmd.CommandText = cmd.CommandText + SaveSQLCommandText[i];

                                        if (i > 0 && i % 500 == 0)
                                        {
                                            dtaStart = System.DateTime.Now;
                                            cmd.ExecuteNonQuery();
                                            cmd.CommandText = "";
                                        }
                                    }

                                    // Runs whatever the loop left over.
                                    if (cmd.CommandText != "")
                                    {
                                        dtaStart = System.DateTime.Now;
                                        cmd.ExecuteNonQuery();
                                        totMS = totMS + (System.DateTime.Now - dtaStart).TotalMilliseconds;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failing batch is logged; the remaining statements of this
                                    // pass are still dropped below.
                                    bigLogger?.LogException(ex, GetType().Name, MethodName, "Inside FOR");
                                }

                                SaveSQLCommandText.Clear();
                                SaveSQLCommandText = null;
                            }
                        }

                        Connection.Close();
                    }
                    catch (Exception ex)
                    {
                        bigLogger?.LogException(ex, GetType().Name, MethodName, "inside WHILE");
                    }
                    finally
                    {
                        if (Connection != null && Connection.State != System.Data.ConnectionState.Closed)
                        {
                            Connection.Close();
                        }

                        // Sleeps in 500 ms steps, 2 steps normally and 40 for Modbus, and stops
                        // early when the thread is no longer alive.
                        int sleepTime = 2;
                        if (gatewayKind == GatewayKind.Modbus) sleepTime = 40;
                        for (int i = 0; saveLogValueAndCommandThread.IsAlive && i < sleepTime; i++)
                        {
                            Thread.Sleep(500);
                        }
                    }
                }

                Connection.Close();
            }
            catch (Exception exc)
            {
                bigLogger?.LogException(exc, GetType().Name, MethodName, exc.Message);
            }
            finally
            {
                if (Connection != null && Connection.State != System.Data.ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }
        }

        private void SaveAddressValue()
        {
            // Writer for the Modbus buffer. About every second (fifteen for Modbus) it takes all
            // pending value updates and runs LASTVALUE updates, plus optional LOG_ALL_TELEGRAMS
            // inserts, in batches. The changed-value timestamp statement is queued onto
            // sqlCommandText for SaveLogValueAndCommand rather than added to this batch.
            SqlCommand cmd = new SqlCommand();
            SqlConnection Connection = new SqlConnection();

            try
            {
                Connection.ConnectionString = dbConnectionString;
                cmd.Connection = Connection;
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.CommandTimeout = 90;

                while (saveAddressValueThread.IsAlive)
                {
                    try
                    {
                        Connection.Open();

                        //Try to restore connection
                        if (Connection.State != System.Data.ConnectionState.Open)
                        {
                            int n = 0;
                            while (Connection.State != System.Data.ConnectionState.Open && n < 5)
                            {
                                n++;
                                bigLogger.Log(99, " - SaveAddressValue, SQL connection not opened... Try to reconnect... (" + n.ToString() + "/5)");
                                Connection.Open();
                            }
                        }

                        if (Connection.State == System.Data.ConnectionState.Open)
                        {
                            List<AddressValueUpdate> valuesUpdatedCopy = null;

                            // Swapped out under the lock, like the statement list in
                            // SaveLogValueAndCommand.
                            lock (valuesUpdated)
                            {
                                valuesUpdatedCopy = new List<AddressValueUpdate>(valuesUpdated);
                                valuesUpdated.Clear();
                            }

                            if (valuesUpdatedCopy != null && valuesUpdatedCopy.Count > 0)
                            {
                                try
                                {
                                    cmd.CommandText = "";

                                    for (int i = 0; i < valuesUpdatedCopy.Count; i++)
                                    {
                                        this.sqlCommandText.Add("IF NOT EXISTS (SELECT LASTVALUE FROM ADDRESSES WHERE ADDRESS='" + Conversion.StrToSQL(valuesUpdatedCopy[i].Address) + "' AND INSTANCEGUID='" + Conversion.StrToSQL(valuesUpdatedCopy[i].InstanceGUID) + "' AND LASTVALUE = '" + Conversion.StrToSQL(valuesUpdatedCopy[i].Value) + "') " +
                                  " BEGIN " +
                                  " UPDATE ADDRESSES SET TIMESTAMP_LAST_VALUE_NOT_CHANGED=" + valuesUpdatedCopy[i].TimeStamp + " WHERE ADDRESS='" + Conversion.StrToSQL(valuesUpdatedCopy[i].Address) + "' AND INSTANCEGUID='" + Conversion.StrToSQL(valuesUpdatedCopy[i].InstanceGUID) + "' "
                                  + "END ");
                                        cmd.CommandText += "UPDATE ADDRESSES SET LASTTECHVALUE='" + Conversion.StrToSQL(valuesUpdatedCopy[i].TechValue) + "', LASTVALUE='" + Conversion.StrToSQL(valuesUpdatedCopy[i].Value) + "', LASTVALUE_TIMESTAMP=" + valuesUpdatedCopy[i].TimeStamp + " WHERE ADDRESS='" + Conversion.StrToSQL(valuesUpdatedCopy[i].Address) + "' AND INSTANCEGUID='" + Conversion.StrToSQL(valuesUpdatedCopy[i].InstanceGUID) + "';";

                                        if (this.logAllTelegrams)
                                        {
                                            cmd.CommandText += "IF (SELECT COUNT(ID) FROM LOG_ALL_TELEGRAMS WHERE ADDRESS='" + Conversion.StrToSQL(valuesUpdatedCopy[i].Address) + "' AND INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' AND STATE='" + Conversion.StrToSQL(valuesUpdatedCopy[i].Value) + "' AND LOG_DATETIME=" + valuesUpdatedCopy[i].TimeStamp + ") = 0 INSERT INTO LOG_ALL_TELEGRAMS (SOURCE_ADDRESS, DESCRIPTION_SOURCE_ADDRESS, ADDRESS, DESCRIPTION_ADDRESS, DESCRIPTION_ADDRESS_FULL, INSTANCEGUID, DESCRIPTION_GATEWAY, STATE, PRIORITY, LOG_DATETIME, UPDATECASE, ID_DEVICE_KIND) "
                                                + "SELECT ISNULL(DEVICES.[PHYSICAL_ADDRESS], '" + Conversion.StrToSQL(valuesUpdatedCopy[i].PhysicalAdress) + "'), ISNULL(DEVICES.DESCRIPTION, 'NOT FOUND'), '" + Conversion.StrToSQL(valuesUpdatedCopy[i].Address) + "', ISNULL(ADDRESSES.NAME, 'NOT FOUND'), ISNULL(TREENODES.FULL_NAME, ISNULL(ADDRESSES.NAME, 'NOT FOUND')), '" + Conversion.StrToSQL(InstanceGUID) + "'," +
                                                "'" + Conversion.StrToSQL(this.name) + "','" + Conversion.StrToSQL(valuesUpdatedCopy[i].Value) + "', " + valuesUpdatedCopy[i].Priority.ToString() + ", " + valuesUpdatedCopy[i].TimeStamp + ",'" + valuesUpdatedCopy[i].UpdateCase.ToString() + "', ISNULL(ADDRESSES.ID_DEVICE_KIND, 'NOT FOUND') " +
                                                "FROM ADDRESSES LEFT OUTER JOIN TREENODES ON TREENODES.[ID_ADDRESS]=ADDRESSES.ID LEFT OUTER JOIN DEVICES ON DEVICES.[PHYSICAL_ADDRESS]='" + Conversion.StrToSQL(valuesUpdatedCopy[i].PhysicalAdress) + "'" +
                                                " WHERE ADDRESSES.INSTANCEGUID='" + Conversion.StrToSQL(valuesUpdatedCopy[i].InstanceGUID) + "' AND ADDRESSES.ADDRESS='" + Conversion.StrToSQL(valuesUpdatedCopy[i].Address) + "';";
                                        }

                                        // Batches run at positive multiples of 1000, so 2500
                                        // updates run as 1001, 1000 and 499.
                                        if (i > 0 && i % 1000 == 0)
                                        {
                                            cmd.ExecuteNonQuery();
                                            cmd.CommandText = "";
                                        }
                                    }

                                    if (cmd.CommandText != "")
                                    {
                                        cmd.ExecuteNonQuery();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    bigLogger.Log(99, GetType().Name, "SaveAddressValue (inside FOR)", ex.Message);
                                }

                                valuesUpdatedCopy.Clear();
                                valuesUpdatedCopy = null;
                            }
                        }

                        Connection.Close();
                    }
                    catch (Exception ex)
                    {
                        bigLogger.Log(99, GetType().Name, "SaveAddressValue (inside WHILE saveAddressValueThread.IsAlive)", ex.Message);
                    }
                    finally
                    {
                        if (Connection != null && Connection.State != System.Data.ConnectionState.Closed)
                        {
                            Connection.Close();
                        }

                        int sleepTime = 2;
                        // Thirty half-second steps for Modbus, two otherwise.
                        if (gatewayKind == GatewayKind.Modbus) sleepTime = 30;
                        for (int i = 0; saveAddressValueThread.IsAlive && i < sleepTime; i++)
                        {
                            Thread.Sleep(500);
                        }
                    }
                }

                Connection.Close();
            }
            catch (Exception exc)
            {
                bigLogger.Log(99, GetType().Name, "SaveAddressValue", exc.Message);
            }
            finally
            {
                if (Connection != null && Connection.State != System.Data.ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }
        }

        private void StartPeriodicalReadTimers()
        {
            // Starts every stopped read timer that has a nonzero interval, only when periodic
            // reads are enabled.
            try
            {
                if (this.makePeriodicalRead && addressToReadPeriodical != null && addressToReadPeriodical.Count > 0)
                {
                    int delayMS = 1000;
                    // With a database, delayMS is 1000 times the value returned for
                    // PeriodicalReadRequestStartDelay. The table is SETTINGS when the catalog is
                    // BIGGateways and GATEWAYS_SETTINGS otherwise, compared without regard to
                    // case. Without a database it stays 1000.
                    if (readSettingsFromDB)
                    {
                        string Table = "SETTINGS";
                        if (ConnectionString.GetConnectionStringParameter("Initial Catalog", this.dbConnectionString).ToLower() != "BIGGateways".ToLower())
                        {
                            Table = "GATEWAYS_SETTINGS";
                        }
                        delayMS = DB.GetDatabaseParameterAsInt(this.dbConnectionString, Table, new string[] { "ID_GATEWAY" }, new string[] { this.mDBID.ToString() }, "NAME", "PeriodicalReadRequestStartDelay", "VALUE", 1, true) * 1000;
                    }

                    for (int i = 0; i < addressToReadPeriodical.Count; i++)
                    {
                        if (addressToReadPeriodical[i] != null && addressToReadPeriodical[i].TimerInterval != 0 && addressToReadPeriodical[i].TimerStarted == false)
                        {
                            // Starts are staggered: the timer at index i starts after (i + 1) ×
                            // delayMS, so with 2000 the first three start at 2000, 4000 and 6000.
                            addressToReadPeriodical[i].TimerStart((i + 1) * delayMS);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                bigLogger.Log(99, GetType().Name, "StartPeriodicalReadTimers", exc.Message);
            }
        }

        protected void StartDevicePingTimers()
        {
            // Same staggering for ping timers, with the PeriodicalDevicePingStartDelay value.
            // Unlike read timers, this does not depend on makePeriodicalRead.
            try
            {
                if (this.devicesToPing != null && this.devicesToPing.Count > 0)
                {
                    int delayMS = 1000;
                    if (readSettingsFromDB)
                    {
                        string Table = "SETTINGS";
                        if (ConnectionString.GetConnectionStringParameter("Initial Catalog", this.dbConnectionString).ToLower() != "BIGGateways".ToLower())
                        {
                            Table = "GATEWAYS_SETTINGS";
                        }
                        delayMS = DB.GetDatabaseParameterAsInt(this.dbConnectionString, Table, new string[] { "ID_GATEWAY" }, new string[] { this.mDBID.ToString() }, "NAME", "PeriodicalDevicePingStartDelay", "VALUE", 1, true) * 1000;
                    }

                    for (int i = 0; i < devicesToPing.Count; i++)
                    {
                        if (devicesToPing[i].TimerInterval != 0 && devicesToPing[i].TimerStarted == false)
                        {
                            devicesToPing[i].TimerStart((i + 1) * delayMS);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                bigLogger.Log(99, GetType().Name, "StartDevicePingTimers", exc.Message);
            }
        }

        private void ClearAddressPeriodicalRead()
        {
            // Stops and drops every read timer, then nulls the list.
            if (addressToReadPeriodical != null && addressToReadPeriodical.Count > 0)
            {
                for (int i = 0; i < addressToReadPeriodical.Count; i++)
                {
                    addressToReadPeriodical[i].TimerStop();
                    addressToReadPeriodical[i] = null;
                }
                addressToReadPeriodical.Clear();
            }
            addressToReadPeriodical = null;
        }

        private void ClearAddressCheckReceived()
        {
            // Stops both timers of every watcher before dropping the list.
            if (addressCheckReceived != null && addressCheckReceived.Count > 0)
            {
                for (int i = 0; i < addressCheckReceived.Count; i++)
                {
                    addressCheckReceived[i].TimerValueReceivedStop();
                    addressCheckReceived[i].TimerValueChangedStop();
                    addressCheckReceived[i] = null;
                }
                addressCheckReceived.Clear();
            }
            addressCheckReceived = null;
        }

        private void ClearDevicesToPing()
        {
            // Stops and drops every ping device, then nulls the list.
            if (devicesToPing != null && devicesToPing.Count > 0)
            {
                for (int i = 0; i < devicesToPing.Count; i++)
                {
                    devicesToPing[i].TimerStop();
                    devicesToPing[i] = null;
                }
                devicesToPing.Clear();
            }
            devicesToPing = null;
        }

        private void TimerAddressServiceRead_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Each tick requests one startup read.
            try
            {
                // The timer is stopped first, so a slow read request cannot overlap the next tick.
                timerAddressServiceRead.Stop();

                if (addressToReadOnStart != null && addressToReadOnStart.Count > 0)
                {
                    string Address, instanceGUIDRead;
                    // Only the part before "|" is used; AddressSplit turns it back into the
                    // address and the instance GUID.
                    BIG.Static.BIG.AddressSplit(addressToReadOnStart[0].Split('|')[0], out Address, out instanceGUIDRead);

                    FinalGatewayOnAddressReadRequest(instanceGUIDRead, Address, 0);

                    // The entry is removed after its request, so the list shrinks by one per tick.
                    addressToReadOnStart.RemoveAt(0);
                }
            }
            catch (Exception exc)
            {
                bigLogger.Log(99, GetType().Name, "TimerAddressServiceRead_Elapsed", exc.Message);
            }
            finally
            {
                // Restarts the timer while entries remain, or starts the periodic read timers once
                // the list is empty. It runs even after an error.
                StartServiceReadTimer();
            }
        }

        private void TCPServer_LineReceived(BIGTCPClient Sender, string Data)
        {
            try
            {
                // Create new element for the received messages on the receiver port
                TClientMessage element = new TClientMessage(Sender, Data);

                // Only enqueues under the lock. Parsing happens on the message thread, so
                // processing does not hold up the receive path.
                lock (messages)
                {
                    messages.Enqueue(element);
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, Name, "TCPServer_LineReceived", ex.Message);
            }
        }

        private void TCPServer_ClientException(BIGTCPClient Sender)
        {
            try
            {
                // Socket errors and disconnections both pass the client's IP and port to the
                // concrete gateway.
                bigLogger.Log(99, instanceGUID + " Client with IP " + Sender.TCPClientIP + " port " + Sender.TCPClientPort.ToString() + " exception on socket.");

                FinalGatewayRemoveClientTCPFromList(Sender.TCPClientIP, Sender.TCPClientPort);
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void TCPServer_Disconnected(BIGTCPClient Sender)
        {
            try
            {
                bigLogger?.LogAlways($"{instanceGUID} Client disconnection from {Sender}", GetType().Name, MethodBase.GetCurrentMethod().Name);

                FinalGatewayRemoveClientTCPFromList(Sender.TCPClientIP, Sender.TCPClientPort);
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void TCPServer_ClientConnected(BIGTCPClient Sender)
        {
            // Greets each new client with a setup info message carrying this gateway's instance
            // GUID and name.
            try
            {
                bigLogger?.LogAlways($"{instanceGUID} Client connection from {Sender}", GetType().Name, MethodBase.GetCurrentMethod().Name);

                string InfoMessage = MakeMessage.MakeSetupInfoMessage(instanceGUID, name);
                Sender.SendData(InfoMessage); //---->Client: Master gateway -----> GW
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        protected void AddPeriodicalReadAddress(string Address, int ModbusRangeID, int PeriodicalReadAddressTimeout, int Priority, string ClientGUID, string ClientWebGUID)
        {
            // Convenience overloads: a missing instance GUID means this gateway's, a missing range
            // ID is -1 and a missing timeout is 10.
            AddPeriodicalReadAddress(this.instanceGUID, Address, ModbusRangeID, PeriodicalReadAddressTimeout, Priority, ClientGUID, ClientWebGUID);
        }

        protected void AddPeriodicalReadAddress(string Address, int ModbusRangeID, int Priority, string ClientGUID, string ClientWebGUID)
        {
            AddPeriodicalReadAddress(this.instanceGUID, Address, ModbusRangeID, 10, Priority, ClientGUID, ClientWebGUID);
        }

        protected void AddPeriodicalReadAddress(string Address, int Priority, string ClientGUID, string ClientWebGUID)
        {
            AddPeriodicalReadAddress(this.instanceGUID, Address, -1, 10, Priority, ClientGUID, ClientWebGUID);
        }

        protected void AddPeriodicalReadAddress(string InstanceGUID, string Address, int Priority, string ClientGUID, string ClientWebGUID)
        {
            AddPeriodicalReadAddress(InstanceGUID, Address, -1, 10, Priority, ClientGUID, ClientWebGUID);
        }

        protected void AddPeriodicalReadAddress(string InstanceGUID, string Address, int ModbusRangeID, int PeriodicalReadAddressTimeout, int Priority, string ClientGUID, string ClientWebGUID)
        {
            // Registers a client's interest in periodic reads of one address. The list is created
            // on first use.
            if (this.addressPeriodicalRead == null)
            {
                this.addressPeriodicalRead = new List<BIGAddressPeriodicalRead>();
            }

            lock (addressPeriodicalRead)
            {
                int foundIndex = this.addressPeriodicalRead.FindIndex(address => (address.InstanceGUID == InstanceGUID && address.Address == Address));
                // The first request creates the entry with its priority. Later requests only add
                // the client with its timeout, so the entry keeps the priority of the first
                // request.
                if (foundIndex < 0)
                {
                    BIGAddressPeriodicalRead Info = new BIGAddressPeriodicalRead();
                    Info.InstanceGUID = InstanceGUID;
                    Info.Address = Address;
                    Info.Priority = (BIG.Static.Enum.Priority)Priority;
                    Info.AddClientInstanceGUID(ClientGUID, ClientWebGUID, PeriodicalReadAddressTimeout);
                    this.addressPeriodicalRead.Add(Info);
                }
                else
                {
                    this.addressPeriodicalRead[foundIndex].AddClientInstanceGUID(ClientGUID, ClientWebGUID, PeriodicalReadAddressTimeout);
                }
            }
        }

        protected void RemovePeriodicalReadAddress(string Address, string ClientGUID, string WebClientGUID)
        {
            // Convenience overloads using this gateway's instance GUID.
            RemovePeriodicalReadAddress(this.instanceGUID, Address, ClientGUID, WebClientGUID);
        }

        protected void RemoveAllPeriodicalReadAddressByClientGUID(string ClientGUID, string WebClientGUID)
        {
            RemoveAllPeriodicalReadAddressByClientGUID(this.instanceGUID, ClientGUID, WebClientGUID);
        }

        protected void RemovePeriodicalReadAddress(string InstanceGUID, string Address, string ClientGUID, string WebClientGUID)
        {
            // Removes one client's interest. The entry itself goes once no client remains, which
            // stops its reads.
            if (this.addressPeriodicalRead != null && this.addressPeriodicalRead.Count > 0)
            {
                lock (addressPeriodicalRead)
                {
                    int foundIndex = this.addressPeriodicalRead.FindIndex(address => (address.InstanceGUID == InstanceGUID && address.Address == Address));
                    if (foundIndex > -1)
                    {
                        this.addressPeriodicalRead[foundIndex].RemoveClientInstanceGUID(ClientGUID, WebClientGUID);

                        if (this.addressPeriodicalRead[foundIndex].ClientInstanceGUIDsCount == 0)
                        {
                            this.addressPeriodicalRead.RemoveAt(foundIndex);
                        }
                    }
                }
            }
        }

        protected void RemoveAllPeriodicalReadAddressByClientGUID(string InstanceGUID, string ClientGUID, string WebClientGUID)
        {
            // Removes one client from every entry of the instance and drops entries left with no
            // client.
            if (this.addressPeriodicalRead != null && this.addressPeriodicalRead.Count > 0)
            {
                lock (addressPeriodicalRead)
                {
                    List<int> ToRemove = new List<int>();
                    // Indices are collected from the end backwards, so removing them in that order
                    // never shifts one still waiting: for entries at 5 and 2, removing 5 first
                    // leaves 2 where it was.
                    for (int i = this.addressPeriodicalRead.Count - 1; i > -1; i--)
                    {
                        if (this.addressPeriodicalRead[i].InstanceGUID == InstanceGUID)
                        {
                            this.addressPeriodicalRead[i].RemoveClientInstanceGUID(ClientGUID, WebClientGUID);

                            if (this.addressPeriodicalRead[i].ClientInstanceGUIDsCount == 0)
                            {
                                ToRemove.Add(i);
                            }
                        }
                    }

                    for (int i = 0; i < ToRemove.Count; i++)
                    {
                        this.addressPeriodicalRead.RemoveAt(ToRemove[i]);
                    }
                }
            }
        }

        //Thread: periodical read of the addresses requested by the clients
        private void PeriodicalReadAddresses()
        {
            // Polling thread for client-requested reads. About every 500 ms it checks each entry
            // that has clients and requests a read once Timing seconds have passed since the last
            // one. The list stays locked while the hooks run.
            string MethodName = "PeriodicalReadAddresses";

            try
            {
                while (periodicalReadAddressThread.IsAlive)
                {
                    try
                    {
                        if (this.addressPeriodicalRead != null && this.addressPeriodicalRead.Count > 0)
                        {
                            lock (addressPeriodicalRead)
                            {
                                for (int i = 0; i < addressPeriodicalRead.Count; i++)
                                {
                                    if (this.addressPeriodicalRead[i].ClientInstanceGUIDsCount > 0)
                                    {
                                        System.DateTime sr = this.addressPeriodicalRead[i].LastReadTimestamp;
                                        sr = sr.AddSeconds(this.addressPeriodicalRead[i].Timing);
                                        // Example: Timing 10 and a last read at 12:00:00 make the
                                        // next request go out on the first pass at or after
                                        // 12:00:10.
                                        if (sr.CompareTo(System.DateTime.Now) <= 0)
                                        {
                                            // The timing is also passed to the hook as its minimum
                                            // delay since the last read.
                                            FinalGatewayOnAddressReadRequest(this.addressPeriodicalRead[i].InstanceGUID, this.addressPeriodicalRead[i].Address, this.addressPeriodicalRead[i].Timing);
                                            this.addressPeriodicalRead[i].LastReadTimestamp = System.DateTime.Now;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        bigLogger?.LogException(ex, GetType().Name, MethodName, "inside WHILE");
                    }
                    finally
                    {
                        // Five 100 ms steps, ended early when the thread is no longer alive.
                        int sleepTime = 5;
                        for (int z = 0; periodicalReadAddressThread.IsAlive && z < sleepTime; z++)
                        {
                            Thread.Sleep(100);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, MethodName, MethodBase.GetCurrentMethod().Name);
            }
        }

        protected void ResetCryptographySetting(bool UseCrypto, string CryptoKey)
        {
            // Pushes new settings to the TCP server only; the useCryptography and cryptoKey fields
            // keep their values.
            try
            {
                tcpServer.UseCryptography = UseCrypto;
                tcpServer.CryptographyKey = CryptoKey;
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, Name, "ResetCryptographiSetting", ex.Message);
            }
        }

        protected void ReadCryptographySettingsFromDatabase()
        {
            // Reads USECRYPTOGRAPHY and the encrypted CRYPTOKEY of this gateway's GATEWAYS row,
            // decrypts the key, updates the fields and then pushes them to the TCP server.
            // Encryption is on only when the flag is set and the decrypted key is non-empty. A
            // missing row turns it off.
            SqlConnection Connection = new SqlConnection();
            SqlDataReader reader = null;
            try
            {
                bool UseCryptographyThis = false;
                string CryptoKeyThis = "";

                SqlCommand cmd = new SqlCommand();

                Connection.ConnectionString = dbConnectionString;
                cmd.Connection = Connection;
                cmd.CommandType = System.Data.CommandType.Text;

                Connection.Open();
                cmd.CommandText = "SELECT USECRYPTOGRAPHY, CRYPTOKEY FROM GATEWAYS WHERE ID = " + this.mDBID.ToString();
                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    reader.Read();

                    if (!Convert.IsDBNull(reader["USECRYPTOGRAPHY"]))
                    {
                        UseCryptographyThis = Conversion.GetBoolFromObjectValue(reader["USECRYPTOGRAPHY"]);
                    }

                    if (!Convert.IsDBNull(reader["CRYPTOKEY"]))
                    {
                        CryptoKeyThis = Cryptography.DecryptMessage(CryptographyAlgorithm.HexNumberExchange1, reader["CRYPTOKEY"].ToString(), "YOUR_16_CHAR_KEY");
                    }

                    // The fields change only when the stored values differ or on the first read.
                    // Either way, the current fields are pushed to the server below.
                    if (UseCryptographyThis != this.useCryptography || this.cryptoKey != CryptoKeyThis || this.firstTimeReadCryptographySettings == true)
                    {
                        this.firstTimeReadCryptographySettings = false;

                        if (UseCryptographyThis == true)
                        {
                            if (CryptoKeyThis != "")
                            {
                                this.cryptoKey = CryptoKeyThis;
                                this.useCryptography = true;

                                bigLogger.Log(99, this.instanceGUID + " Using defined crypto key...");
                            }
                            else
                            {
                                // A flag set with an empty or undecryptable key disables
                                // encryption instead of using an empty key.
                                this.useCryptography = false;
                                this.cryptoKey = "";
                                bigLogger.Log(99, this.instanceGUID + " Crypto key not valid, transmission crypthography DISABLED!");
                            }
                        }
                        else
                        {
                            this.useCryptography = false;
                            this.cryptoKey = "";
                            bigLogger.Log(99, this.instanceGUID + " USECRYPTOGRAPHY = False, Transmission crypthography DISABLED!");
                        }
                    }
                }
                else
                {
                    this.useCryptography = false;
                    this.cryptoKey = "";
                    bigLogger.Log(99, this.instanceGUID + " Unable to find cryptography settings, transmission crypthography DISABLED!");
                }

                reader.Close();
                Connection.Close();

                this.tcpServer.UseCryptography = this.useCryptography;
                this.tcpServer.CryptographyKey = this.cryptoKey;
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, Name, "ReadCryptographySettingsFromDatabase", ex.Message);
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }

                if (Connection != null)
                {
                    if (Connection.State != ConnectionState.Closed)
                    {
                        Connection.Close();
                    }
                }
            }
        }

        protected void ReadCryptographySettingsFromFile(XmlDocument Settings)
        {
            // Reads the UseCryptography and CryptoKey elements under the Parameters of the Gateway
            // element for this instance GUID. A non-blank key is decrypted, and encryption is
            // enabled only if the result is non-empty; every other path disables it.
            try
            {
                bool UseCryptographyThis = false;
                string CryptoKeyThis = "";

                XPathNavigator navigator = Settings.CreateNavigator();
                XPathNodeIterator iterator;
                string xpath;

                xpath = "Settings//Gateway[@InstanceGUID='" + InstanceGUID + "']/Parameters/UseCryptography";
                iterator = navigator.Select(xpath);
                if (iterator.MoveNext())
                {
                    UseCryptographyThis = Conversion.GetBoolFromObjectValue(iterator.Current.Value);
                }

                if (UseCryptographyThis == true)
                {
                    string CryptoKeyEncrypted = "";

                    bigLogger.Log(99, this.instanceGUID + " Transmission cryptography ENABLED!");

                    xpath = "Settings//Gateway[@InstanceGUID='" + InstanceGUID + "']/Parameters/CryptoKey";
                    iterator = navigator.Select(xpath);
                    if (iterator.MoveNext())
                    {
                        CryptoKeyEncrypted = iterator.Current.Value;
                        if (CryptoKeyEncrypted.Trim() != "")
                        {
                            CryptoKeyThis = BIG.Static.Cryptography.DecryptMessage(CryptographyAlgorithm.HexNumberExchange1, CryptoKeyEncrypted, "YOUR_16_CHAR_KEY");

                            if (CryptoKeyThis != "")
                            {
                                this.cryptoKey = CryptoKeyThis;
                                this.useCryptography = true;
                                bigLogger.Log(99, this.instanceGUID + " Using defined crypto key...");
                            }
                            else
                            {
                                this.useCryptography = false;
                                this.cryptoKey = "";
                                bigLogger.Log(99, this.instanceGUID + " Crypto key not valid, transmission crypthography DISABLED!");
                            }
                        }
                        else
                        {
                            this.useCryptography = false;
                            this.cryptoKey = "";
                            bigLogger.Log(99, this.instanceGUID + " Crypto key not defined, transmission crypthography DISABLED!");
                        }
                    }
                    else
                    {
                        this.useCryptography = false;
                        this.cryptoKey = "";
                        bigLogger.Log(99, this.instanceGUID + " Crypto key not defined, transmission crypthography DISABLED!");
                    }
                }
                else
                {
                    this.useCryptography = false;
                    this.cryptoKey = "";
                    bigLogger.Log(99, this.instanceGUID + " Transmission cryptography NOT enabled!");
                }

                // The server is updated on every path that did not throw.
                this.tcpServer.UseCryptography = this.useCryptography;
                this.tcpServer.CryptographyKey = this.cryptoKey;
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, Name, "ReadConfigurationParametersFromFile", ex.Message);
            }
        }

        protected string GetSettings()
        {
            // Builds a <Settings> XML made of Setting elements. ReadSettingsFromDB comes first.
            // With a database follow the connection string without its password, the host name and
            // every NAME/VALUE row for this gateway. With a file follows each child of the
            // gateway's Parameters element. Database errors are logged and the partial result is
            // returned.
            string Result = "<Settings>";
            Result = Result + "<Setting Name=\"ReadSettingsFromDB\" Value=\"" + this.readSettingsFromDB.ToString() + "\"></Setting>";

            if (this.readSettingsFromDB)
            {
                Result = Result + "<Setting Name=\"DBConnectionString\" Value=\"" + GetConnectionStringWithoutPassword(dbConnectionString) + "\"></Setting>";

                Result = Result + "<Setting Name=\"Host\" Value=\"" + System.Environment.MachineName + "\"></Setting>";

                SqlCommand cmd;
                SqlConnection Connection = null;
                SqlDataReader reader = null;
                try
                {
                    Connection = new SqlConnection(dbConnectionString);
                    Connection.Open();

                    cmd = new SqlCommand();
                    cmd.Connection = Connection;
                    cmd.CommandType = System.Data.CommandType.Text;
                    // Settings live in SETTINGS when the catalog is BIGGateways and in
                    // GATEWAYS_SETTINGS otherwise; the comparison ignores case.
                    if (ConnectionString.GetConnectionStringParameter("Initial Catalog", dbConnectionString).ToLower() == "BIGGateways".ToLower())
                    {
                        cmd.CommandText = "SELECT [NAME],[VALUE] FROM SETTINGS WHERE ID_GATEWAY=" + mDBID.ToString() + ";";
                    }
                    else
                    {
                        cmd.CommandText = "SELECT [NAME],[VALUE] FROM GATEWAYS_SETTINGS WHERE ID_GATEWAY=" + mDBID.ToString() + ";";
                    }

                    reader = cmd.ExecuteReader();

                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // Rows with a null name or value are skipped, and names and values are
                            // escaped for XML.
                            if (!DBNull.Value.Equals(reader["NAME"]) && !DBNull.Value.Equals(reader["VALUE"]))
                            {
                                Result = Result + "<Setting Name=\"" + BIG.Static.Conversion.StrToXML(reader["NAME"].ToString()) + "\" Value=\"" + BIG.Static.Conversion.StrToXML(reader["VALUE"].ToString()) + "\"></Setting>";
                            }
                        }
                    }
                    reader.Close();
                    Connection.Close();
                }
                catch (Exception ex)
                {
                    bigLogger.Log(99, Name, "GetSettings (DB)", ex.Message);
                }
                finally
                {
                    if (reader != null && !reader.IsClosed)
                    {
                        reader.Close();
                    }
                    if (Connection != null && Connection.State != ConnectionState.Closed)
                    {
                        Connection.Close();
                    }
                }
            }
            else
            {
                if (settings.GetElementsByTagName("Parameters").Count > 0)
                {
                    XPathNavigator navigator = settings.CreateNavigator();
                    XPathNodeIterator iterator;
                    string xpath;

                    xpath = "Settings//Gateway[@InstanceGUID='" + InstanceGUID + "']/Parameters";
                    iterator = navigator.Select(xpath);
                    if (iterator.MoveNext())
                    {
                        XPathNodeIterator iParameters = iterator.Current.SelectChildren(XPathNodeType.All);
                        if (iParameters.Count > 0)
                        {
                            while (iParameters.MoveNext())
                            {
                                // Each parameter element becomes a Setting named after the element
                                // and valued with its text.
                                Result = Result + "<Setting Name=\"" + iParameters.Current.Name + "\" Value=\"" + iParameters.Current.Value + "\"></Setting>";
                            }
                        }
                    }
                }
            }

            Result = Result + "</Settings>";
            return Result;
        }

        internal static string GetConnectionStringWithoutPassword(string ConnectionStringText)
        {
            // Removes the Password entry through SqlConnectionStringBuilder and returns the
            // rebuilt string.
            SqlConnectionStringBuilder Builder = new SqlConnectionStringBuilder(ConnectionStringText);
            Builder.Remove("Password");
            return Builder.ConnectionString;
        }

        protected bool ElaborateSettingsWriteSetup(XmlDocument Settings)
        {
            // Applies the Setting elements of a WriteSetup request. AddUpdate writes or replaces a
            // named value and Delete removes it, either through the DB calls for this gateway or
            // under its Parameters element in the XML document. Missing attributes read as empty,
            // and other operations are ignored. The result is true whenever nothing throws.
            bool Result = false;

            try
            {
                XmlNodeList nl = Settings.GetElementsByTagName("Setting");
                for (int i = 0; i < nl.Count; i++)
                {
                    string Name = "";
                    string Value = "";
                    string Operation = "";

                    try
                    {
                        Name = nl[i].Attributes["Name"].Value;
                    }
                    catch (Exception) { }

                    try
                    {
                        Value = nl[i].Attributes["Value"].Value;
                    }
                    catch (Exception) { }

                    try
                    {
                        Operation = nl[i].Attributes["Operation"].Value;
                    }
                    catch (Exception) { }

                    switch (Operation)
                    {
                        case "AddUpdate":
                            {
                                if (readSettingsFromDB)
                                {
                                    // The table follows the same catalog rule as GetSettings.
                                    if (ConnectionString.GetConnectionStringParameter("Initial Catalog", dbConnectionString).ToLower() == "BIGGateways".ToLower())
                                    {
                                        Result = DB.SetDatabaseParameter(dbConnectionString, "SETTINGS", new string[] { "ID_GATEWAY" }, new string[] { mDBID.ToString() }, "NAME", Name, "VALUE", Value);
                                    }
                                    else
                                    {
                                        Result = DB.SetDatabaseParameter(dbConnectionString, "GATEWAYS_SETTINGS", new string[] { "ID_GATEWAY" }, new string[] { mDBID.ToString() }, "NAME", Name, "VALUE", Value);
                                    }
                                }
                                else
                                {
                                    XPathNavigator navigator = settings.CreateNavigator();
                                    XPathNodeIterator iterator;
                                    string xpath;

                                    xpath = "Settings//Gateway[@InstanceGUID='" + instanceGUID + "']/Parameters/" + Name;
                                    iterator = navigator.Select(xpath);
                                    if (iterator.MoveNext())
                                    {
                                        iterator.Current.SetValue(Value);
                                    }
                                    else
                                    {
                                        // A parameter not yet present is appended as a new child
                                        // of Parameters.
                                        xpath = "Settings//Gateway[@InstanceGUID='" + instanceGUID + "']/Parameters";
                                        iterator = navigator.Select(xpath);
                                        if (iterator.MoveNext())
                                        {
                                            // AppendChild with a string parses it as XML, so the
                                            // name becomes the element name and the value its
                                            // content.
                                            iterator.Current.AppendChild("<" + Name + ">" + Value + "</" + Name + ">");
                                        }
                                    }
                                }
                            }
                            break;
                        case "Delete":
                            {
                                if (readSettingsFromDB)
                                {
                                    if (ConnectionString.GetConnectionStringParameter("Initial Catalog", dbConnectionString).ToLower() == "BIGGateways".ToLower())
                                    {
                                        Result = DB.DeleteDatabaseParameter(dbConnectionString, "SETTINGS", new string[] { "ID_GATEWAY" }, new string[] { mDBID.ToString() }, "NAME", Name);
                                    }
                                    else
                                    {
                                        Result = DB.DeleteDatabaseParameter(dbConnectionString, "GATEWAYS_SETTINGS", new string[] { "ID_GATEWAY" }, new string[] { mDBID.ToString() }, "NAME", Name);
                                    }
                                }
                                else
                                {
                                    XPathNavigator navigator = settings.CreateNavigator();
                                    XPathNodeIterator iterator;
                                    string xpath;

                                    xpath = "Settings//Gateway[@InstanceGUID='" + instanceGUID + "']/Parameters/" + Name;
                                    iterator = navigator.Select(xpath);
                                    if (iterator.MoveNext())
                                    {
                                        iterator.Current.DeleteSelf();
                                    }
                                }
                            }
                            break;
                    }
                }

                // For file settings the whole gateway node goes to OnGatewaySettingsUpdated
                // subscribers.
                if (!readSettingsFromDB)
                {
                    XPathNavigator navigator = settings.CreateNavigator();
                    XPathNodeIterator iterator;
                    string xpath;

                    xpath = "Settings//Gateway[@InstanceGUID='" + instanceGUID + "']";
                    iterator = navigator.Select(xpath);
                    if (iterator.MoveNext())
                    {
                        if (OnGatewaySettingsUpdated != null)
                        {
                            OnGatewaySettingsUpdated(instanceGUID, iterator.Current);
                        }
                    }
                }

                // Set on every run that does not throw, so the DB results above do not affect it.
                Result = true;
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, Name, "ElaborateSettingsWriteSetup", ex.Message);
                Result = false;
            }

            return Result;
        }

        protected void LoadReadAndLogSettings()
        {
            // Full reload: stops and drops ping devices, read timers and watchers, empties the
            // startup read and log lists, then reloads everything for this gateway.
            ClearDevicesToPing();
            ClearAddressPeriodicalRead();
            ClearAddressCheckReceived();

            if (this.addressToReadOnStart != null)
            {
                this.addressToReadOnStart.Clear();
            }

            this.addressToReadOnStart = null;

            if (this.addressLogRequired != null)
            {
                this.addressLogRequired.Clear();
            }

            this.addressLogRequired = null;

            LoadReadAndLogSettings(this.instanceGUID);
        }

        private void LoadReadAndLogSettings(string InstanceGUID)
        {
            // Loads from the database only, in this order: the flags, the startup reads, the
            // service read timer, the log entries, the read timers, the not-received watchers and
            // the ping devices. Errors stop the sequence and are logged.
            if (this.readSettingsFromDB)
            {
                SqlDataReader reader = null;
                SqlConnection Connection = null;
                try
                {
                    GetReadAndLogSettings();

                    Connection = new SqlConnection(dbConnectionString);
                    Connection.Open();

                    SqlCommand cmd = new SqlCommand();
                    cmd.Connection = Connection;
                    cmd.CommandType = System.Data.CommandType.Text;

                    // Startup reads are the active, undeleted addresses of this instance flagged
                    // SERVICEREAD.
                    cmd.CommandText = "SELECT [INSTANCEGUID],[ADDRESS],ISNULL([MODBUS_RANGE_ID],0) AS MODBUS_RANGE_ID FROM ADDRESSES WHERE DELETED=0 AND ACTIVE=1 AND INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' AND SERVICEREAD=1;";

                    reader = cmd.ExecuteReader();

                    if (reader.HasRows)
                    {
                        // For Modbus, only the first address of each positive range ID is queued,
                        // while range 0 entries are always queued. Rows with ranges 7, 7, 0 and 0
                        // queue the first 7 and both 0s.
                        List<int> AddressesModbusRead = new List<int>();

                        if (this.addressToReadOnStart == null)
                        {
                            this.addressToReadOnStart = new List<string>();
                        }

                        lock (addressToReadOnStart)
                        {
                            while (reader.Read())
                            {
                                bool Do = true;
                                int ModbusRangeID = Convert.ToInt32(reader["MODBUS_RANGE_ID"]);

                                if (this.gatewayKind == GatewayKind.Modbus)
                                {
                                    if (ModbusRangeID > 0 && AddressesModbusRead.Contains(ModbusRangeID))
                                    {
                                        Do = false;
                                    }
                                    else
                                    {
                                        Do = true;

                                        AddressesModbusRead.Add(ModbusRangeID);
                                    }
                                }

                                if (Do)
                                {
                                    // Entry format: the joined address and instance GUID, "|",
                                    // then the range ID.
                                    this.addressToReadOnStart.Add(BIG.Static.BIG.AddressJoin(reader["ADDRESS"].ToString(), reader["INSTANCEGUID"].ToString()) + "|" + ModbusRangeID.ToString());
                                }
                            }
                        }
                    }
                    reader.Close();

                    // The interval is 1000 times the value returned for
                    // AddressServiceRead_Interval, in milliseconds. Only StartServiceReadTimer
                    // starts this timer.
                    timerAddressServiceRead = new System.Timers.Timer();
                    timerAddressServiceRead.Interval = 1000 * DB.GetDatabaseParameterAsInt(dbConnectionString, "GATEWAYS_SETTINGS", new string[] { }, new string[] { }, "NAME", "AddressServiceRead_Interval", "VALUE", 1, true);
                    timerAddressServiceRead.Elapsed += TimerAddressServiceRead_Elapsed;

                    // The log entries come from active, undeleted addresses flagged LOGREQUIRED,
                    // joined to their device and tree node.
                    cmd.CommandText = "SELECT ADDRESSES.[INSTANCEGUID],[ADDRESS],[LASTVALUE],[LASTVALUE_TIMESTAMP],[LOG_ON_VALUE_MIN_CHANGE],[LOG_ON_SECONDS_ELAPSED],ADDRESSES.NAME,DEVICES.[PHYSICAL_ADDRESS],DEVICES.DESCRIPTION,ADDRESSES.ID_DEVICE_KIND,TREENODES.FULL_NAME FROM ADDRESSES LEFT OUTER JOIN TREENODES ON TREENODES.[ID_ADDRESS]=ADDRESSES.ID LEFT OUTER JOIN ADDRESSES_DEVICES ON ADDRESSES_DEVICES.[ID_ADDRESS]=ADDRESSES.ID LEFT OUTER JOIN DEVICES ON DEVICES.ID=ADDRESSES_DEVICES.ID_DEVICE WHERE DELETED=0 AND ADDRESSES.ACTIVE=1 AND ADDRESSES.INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' AND LOGREQUIRED=1;";
                    reader = cmd.ExecuteReader();
                    if (reader.HasRows)
                    {
                        if (this.addressLogRequired == null)
                        {
                            this.addressLogRequired = new List<BIGAddressLogRequired>();
                        }

                        while (reader.Read())
                        {
                            this.addressLogRequired.Add(new BIGAddressLogRequired(ref reader));
                        }
                    }
                    reader.Close();

                    cmd.CommandText = "SELECT ADDRESSES.[INSTANCEGUID],ADDRESSES.[ADDRESS],ISNULL([READINTERVAL],0) AS READINTERVAL,ISNULL([AUTOMATIC_READINTERVAL],0) AS AUTOMATIC_READINTERVAL,ISNULL([ID_MODBUS_MEMORY_ADDRESS],0) AS MODBUS_RANGE_ID FROM ADDRESSES "
                        + " LEFT JOIN [MODBUS_MEMORY_ADDRESS_RANGES] ON ADDRESSES.ID = [MODBUS_MEMORY_ADDRESS_RANGES].ID_ADDRESS "
                        + "WHERE DELETED=0 AND ADDRESSES.ACTIVE=1 AND ADDRESSES.INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' AND (ISNULL([READINTERVAL],0)>0 OR ISNULL([AUTOMATIC_READINTERVAL],0)>0) ORDER BY ISNULL([MODBUS_RANGE_ID],0),ISNULL([READINTERVAL],0),ISNULL([AUTOMATIC_READINTERVAL],0);";
                    reader = cmd.ExecuteReader();
                    if (reader.HasRows)
                    {
                        if (this.addressToReadPeriodical == null)
                        {
                            this.addressToReadPeriodical = new List<BIGAddressReadTimer>();
                        }

                        while (reader.Read())
                        {
                            // The effective interval is the smaller positive value of the manual
                            // and automatic intervals: 30 and 10 give 10, and 0 and 20 give 20. A
                            // repeated address keeps its smaller interval.
                            int readInterval = Convert.ToInt32(reader["READINTERVAL"]);
                            int automaticReadInterval = Convert.ToInt32(reader["AUTOMATIC_READINTERVAL"]);
                            if (automaticReadInterval > 0) readInterval = (readInterval > 0) ? Math.Min(automaticReadInterval, readInterval) : automaticReadInterval;

                            // The predicate reads the current row; the reader does not move while
                            // FindIndex runs.
                            int foundIndex = this.addressToReadPeriodical.FindIndex(address => (address != null && address.Address == reader["ADDRESS"].ToString()));
                            if (foundIndex < 0)
                            {
                                // New timers are only subscribed here; StartServiceReadTimer or a
                                // refresh starts them later.
                                this.addressToReadPeriodical.Add(new BIGAddressReadTimer(ref bigLogger, reader["INSTANCEGUID"].ToString(), reader["ADDRESS"].ToString(), readInterval));
                                this.addressToReadPeriodical[this.addressToReadPeriodical.Count - 1].OnAddressReadRequest += FinalGatewayOnAddressReadRequest;
                            }
                            else
                            {
                                if (readInterval < this.addressToReadPeriodical[foundIndex].TimerInterval)
                                {
                                    this.addressToReadPeriodical[foundIndex].TimerInterval = readInterval;
                                }
                            }
                        }
                    }
                    reader.Close();

                    cmd.CommandText = "SELECT ADDRESSES.INSTANCEGUID, ADDRESSES.ADDRESS, TREENODES.FULL_NAME, ADDRESSES.CHECK_RECEIVED_SAME_VALUE,ADDRESSES.TIMESTAMP_LAST_VALUE_NOT_CHANGED,ADDRESSES.LASTVALUE_TIMESTAMP, ADDRESSES.LASTVALUE, ADDRESSES.MAX_NOT_RECEIVED_TIME, ADDRESSES.NOT_RECEIVED_NOTIFICATION FROM ADDRESSES INNER JOIN TREENODES ON TREENODES.ID_ADDRESS = ADDRESSES.ID " +
                        " WHERE ADDRESSES.DELETED=0 AND ADDRESSES.ACTIVE=1 AND ADDRESSES.INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' AND ISNULL(ADDRESSES.MAX_NOT_RECEIVED_TIME,0)>0 ";
                    reader = cmd.ExecuteReader();
                    if (reader.HasRows)
                    {
                        this.bigQuery = new BIGQuery(ref bigLogger, dbConnectionString);

                        if (this.addressCheckReceived == null)
                        {
                            this.addressCheckReceived = new List<BIGAddressCheckReceived>();
                        }

                        while (reader.Read())
                        {
                            // Start delay for the first not-received check. Without a last value
                            // it is the full MAX_NOT_RECEIVED_TIME. With one, it is the seconds
                            // left until the last value time plus that maximum, but at least 60.
                            // For a maximum of 300, a value 100 s old gives 200 and one 1000 s old
                            // gives 60.
                            double maxTimeMissing = Convert.ToDouble(reader["MAX_NOT_RECEIVED_TIME"].ToString());
                            if (!Convert.IsDBNull(reader["LASTVALUE_TIMESTAMP"]))
                            {
                                maxTimeMissing = Math.Max((Convert.ToDateTime(reader["LASTVALUE_TIMESTAMP"], BIG.Static.BIG.ITCultureInfo()).AddSeconds(Convert.ToInt32(reader["MAX_NOT_RECEIVED_TIME"].ToString())) - DateTime.Now).TotalSeconds, 60);
                            }

                            // The watcher gets the time the value last changed, or now when that
                            // is unknown, together with the last value and the notification text.
                            BIGAddressCheckReceived AddressToCheckValueReceived = new BIGAddressCheckReceived(ref bigQuery, ref bigLogger,
                                reader["INSTANCEGUID"].ToString(),
                                reader["ADDRESS"].ToString(),
                                reader["FULL_NAME"].ToString(),
                                (!Convert.IsDBNull(reader["TIMESTAMP_LAST_VALUE_NOT_CHANGED"])) ? Convert.ToDateTime(reader["TIMESTAMP_LAST_VALUE_NOT_CHANGED"], BIG.Static.BIG.ITCultureInfo()) : DateTime.Now,
                                reader["LASTVALUE"].ToString(),
                                maxTimeMissing,
                                Convert.ToDouble(reader["MAX_NOT_RECEIVED_TIME"].ToString()),
                                Conversion.GetBoolFromObjectValue(reader["CHECK_RECEIVED_SAME_VALUE"].ToString()),
                                reader["NOT_RECEIVED_NOTIFICATION"].ToString());

                            AddressToCheckValueReceived.TimerValueReceivedStart();

                            // The changed-value timer runs only when same-value checking is
                            // enabled.
                            if (AddressToCheckValueReceived.CheckSameValueReceived)
                            {
                                AddressToCheckValueReceived.TimerValueChangedStart();
                            }

                            this.addressCheckReceived.Add(AddressToCheckValueReceived);
                        }
                    }
                    reader.Close();

                    // Ping devices are the devices of this instance with ENABLE_PING set, each
                    // with its own ping delay.
                    cmd.CommandText = "SELECT PHYSICAL_ADDRESS,PING_DELAY FROM DEVICES WHERE ENABLE_PING=1 AND INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "';";
                    reader = cmd.ExecuteReader();
                    if (reader.HasRows)
                    {
                        if (this.devicesToPing == null)
                        {
                            this.devicesToPing = new List<BIGDevicePing>();
                        }

                        while (reader.Read())
                        {
                            int Delay = Convert.ToInt32(reader["PING_DELAY"]);
                            this.devicesToPing.Add(new BIGDevicePing(ref bigLogger, reader["PHYSICAL_ADDRESS"].ToString(), Delay));
                            this.devicesToPing[this.devicesToPing.Count - 1].OnDevicePingRequest += FinalGatewayOnDevicePingRequest;
                        }
                    }
                    reader.Close();

                    // Purges rows flagged deleted and clears the UPDATED flags, so
                    // RefreshAddressesReadAndLogs later sees only changes made after this load.
                    cmd.CommandText = "DELETE FROM ADDRESSES WHERE DELETED=1 AND INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "';";
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "UPDATE ADDRESSES SET UPDATED=0 WHERE UPDATED=1 AND INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "';";
                    cmd.ExecuteNonQuery();

                    Connection.Close();
                }
                catch (Exception ex)
                {
                    bigLogger.Log(99, Name, "LoadReadAndLogSettings", ex.Message);
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Close();
                    }

                    if (Connection != null)
                    {
                        Connection.Close();
                    }
                }
            }
        }

        protected void GetReadAndLogSettings()
        {
            // Rereads the LogAllTelegrams, MakePeriodicalRead and
            // SavePeriodicalReadRequestInCommandsHistory flags for this gateway, only with
            // database settings.
            try
            {
                if (this.readSettingsFromDB)
                {
                    this.logAllTelegrams = DB.GetDatabaseParameterAsBool(dbConnectionString, "GATEWAYS_SETTINGS", new string[] { "ID_GATEWAY" }, new string[] { mDBID.ToString() }, "NAME", "LogAllTelegrams", "VALUE", false, true);
                    this.makePeriodicalRead = DB.GetDatabaseParameterAsBool(dbConnectionString, "GATEWAYS_SETTINGS", new string[] { "ID_GATEWAY" }, new string[] { mDBID.ToString() }, "NAME", "MakePeriodicalRead", "VALUE", true, true);
                    // Turning periodic reads off stops the running timers at once. Turning them
                    // back on starts nothing here.
                    if (this.makePeriodicalRead == false)
                    {
                        StopPeriodicalReadTimers();
                    }

                    this.savePeriodicalReadRequestInCommandsHistory = DB.GetDatabaseParameterAsBool(dbConnectionString, "GATEWAYS_SETTINGS", new string[] { "ID_GATEWAY" }, new string[] { mDBID.ToString() }, "NAME", "SavePeriodicalReadRequestInCommandsHistory", "VALUE", true, true);

                    bigLogger.Log(99, "Gateway ID " + mDBID.ToString() + " - GetReadAndLogSettings: logAllTelegrams=" + this.logAllTelegrams.ToString().ToUpper() + " - makePeriodicalRead=" + this.makePeriodicalRead.ToString().ToUpper() + " - savePeriodicalReadRequestInCommandsHistory=" + this.savePeriodicalReadRequestInCommandsHistory.ToString().ToUpper());
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, this.Name, "GetReadAndLogSettings", ex.Message);
            }
        }

        protected void RefreshAddressesReadAndLogs()
        {
            // Incremental refresh from rows flagged UPDATED. Each row adds, updates or removes its
            // log entry and read timer, and deleted rows drop both. Ping devices and watchers are
            // rebuilt, the flags cleared and the timers restarted. It runs only with database
            // settings.
            if (this.readSettingsFromDB)
            {
                SqlDataReader reader = null;
                SqlConnection Connection = null;

                this.executingRefreshAddressesReadAndLogs = true;

                try
                {
                    // Timers are stopped first so none fires while the list changes; ping devices
                    // are rebuilt from scratch below.
                    StopPeriodicalReadTimers();
                    ClearDevicesToPing();

                    Connection = new SqlConnection(dbConnectionString);
                    Connection.Open();

                    SqlCommand cmd = new SqlCommand();
                    cmd.Connection = Connection;
                    cmd.CommandType = System.Data.CommandType.Text;

                    // Only rows flagged UPDATED are read, ordered like the initial load so that
                    // Modbus ranges stay together.
                    cmd.CommandText = "SELECT ADDRESSES.[INSTANCEGUID],[ADDRESS],[LASTVALUE],[LASTVALUE_TIMESTAMP],[LOG_ON_VALUE_MIN_CHANGE],[LOG_ON_SECONDS_ELAPSED],ISNULL(LOGREQUIRED,0) AS LOGREQUIRED,ISNULL([READINTERVAL],0) AS READINTERVAL,ISNULL([AUTOMATIC_READINTERVAL],0) AS AUTOMATIC_READINTERVAL,ISNULL([MODBUS_RANGE_ID],0) AS MODBUS_RANGE_ID,ISNULL(DELETED,0) AS DELETED,ADDRESSES.NAME,DEVICES.[PHYSICAL_ADDRESS],DEVICES.DESCRIPTION,ADDRESSES.ID_DEVICE_KIND,TREENODES.FULL_NAME FROM ADDRESSES LEFT OUTER JOIN TREENODES ON TREENODES.[ID_ADDRESS]=ADDRESSES.ID LEFT OUTER JOIN ADDRESSES_DEVICES ON ADDRESSES_DEVICES.[ID_ADDRESS]=ADDRESSES.ID LEFT OUTER JOIN DEVICES ON DEVICES.ID=ADDRESSES_DEVICES.ID_DEVICE WHERE UPDATED=1 AND ADDRESSES.INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' ORDER BY ISNULL([MODBUS_RANGE_ID],0),ISNULL([READINTERVAL],0),ISNULL([AUTOMATIC_READINTERVAL],0);";

                    reader = cmd.ExecuteReader();
                    if (reader.HasRows)
                    {
                        if (this.addressLogRequired == null)
                        {
                            this.addressLogRequired = new List<BIGAddressLogRequired>();
                        }

                        if (this.addressToReadPeriodical == null)
                        {
                            this.addressToReadPeriodical = new List<BIGAddressReadTimer>();
                        }

                        while (reader.Read())
                        {
                            int foundIndexReadTimer = this.addressToReadPeriodical.FindIndex(address => (address != null && address.Address == reader["ADDRESS"].ToString()));
                            int foundIndexLogAddress = this.addressLogRequired.FindIndex(address => (address != null && address.Address == reader["ADDRESS"].ToString()));

                            // A deleted address loses its log entry, and its read timer is
                            // stopped, unsubscribed and dropped.
                            if (Conversion.GetBoolFromObjectValue(reader["DELETED"]))
                            {
                                if (foundIndexLogAddress > -1)
                                {
                                    lock (addressLogRequired)
                                    {
                                        this.addressLogRequired.RemoveAt(foundIndexLogAddress);
                                    }
                                }

                                if (foundIndexReadTimer > -1)
                                {
                                    this.addressToReadPeriodical[foundIndexReadTimer].TimerStop();
                                    this.addressToReadPeriodical[foundIndexReadTimer].OnAddressReadRequest -= FinalGatewayOnAddressReadRequest;
                                    this.addressToReadPeriodical[foundIndexReadTimer] = null;
                                    this.addressToReadPeriodical.RemoveAt(foundIndexReadTimer);
                                }
                            }
                            else
                            {
                                // With the log flag set, an entry is added or updated from the
                                // row; with it cleared, the entry is removed.
                                if (Conversion.GetBoolFromObjectValue(reader["LOGREQUIRED"]))
                                {
                                    if (foundIndexLogAddress < 0)
                                    {
                                        lock (addressLogRequired)
                                        {
                                            this.addressLogRequired.Add(new BIGAddressLogRequired(ref reader));
                                        }
                                    }
                                    else
                                    {
                                        lock (addressLogRequired)
                                        {
                                            this.addressLogRequired[foundIndexLogAddress].UpdateData(ref reader);
                                        }
                                    }
                                }
                                else
                                {
                                    if (foundIndexLogAddress > -1)
                                    {
                                        this.addressLogRequired.RemoveAt(foundIndexLogAddress);
                                    }
                                }

                                // The same smaller-positive rule as the initial load; with no
                                // positive interval, the timer is removed.
                                int readInterval = Convert.ToInt32(reader["READINTERVAL"]);
                                int automaticReadInterval = Convert.ToInt32(reader["AUTOMATIC_READINTERVAL"]);
                                int minInterval = readInterval;
                                if (automaticReadInterval > 0)
                                {
                                    if (readInterval > 0)
                                    {
                                        minInterval = Math.Min(automaticReadInterval, readInterval);
                                    }
                                    else
                                    {
                                        minInterval = automaticReadInterval;
                                    }
                                }

                                if (minInterval > 0)
                                {
                                    if (foundIndexReadTimer < 0)
                                    {
                                        this.addressToReadPeriodical.Add(new BIGAddressReadTimer(ref bigLogger, reader["INSTANCEGUID"].ToString(), reader["ADDRESS"].ToString(), minInterval));
                                        this.addressToReadPeriodical[this.addressToReadPeriodical.Count - 1].OnAddressReadRequest += FinalGatewayOnAddressReadRequest;
                                    }
                                    else
                                    {
                                        this.addressToReadPeriodical[foundIndexReadTimer].TimerInterval = minInterval;
                                    }
                                }
                                else
                                {
                                    if (foundIndexReadTimer > -1)
                                    {
                                        this.addressToReadPeriodical[foundIndexReadTimer].TimerStop();
                                        this.addressToReadPeriodical[foundIndexReadTimer].OnAddressReadRequest -= FinalGatewayOnAddressReadRequest;
                                        this.addressToReadPeriodical[foundIndexReadTimer] = null;
                                        this.addressToReadPeriodical.RemoveAt(foundIndexReadTimer);
                                    }
                                }
                            }
                        }
                    }
                    reader.Close();

                    cmd.CommandText = "SELECT PHYSICAL_ADDRESS,PING_DELAY FROM DEVICES WHERE ENABLE_PING=1 AND INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "';";
                    reader = cmd.ExecuteReader();
                    if (reader.HasRows)
                    {
                        if (this.devicesToPing == null)
                        {
                            this.devicesToPing = new List<BIGDevicePing>();
                        }

                        while (reader.Read())
                        {
                            int Delay = Convert.ToInt32(reader["PING_DELAY"]);
                            this.devicesToPing.Add(new BIGDevicePing(ref bigLogger, reader["PHYSICAL_ADDRESS"].ToString(), Delay));
                            this.devicesToPing[this.devicesToPing.Count - 1].OnDevicePingRequest += FinalGatewayOnDevicePingRequest;
                        }
                    }
                    reader.Close();

                    // Hook for subclasses to refresh their own address data on the open connection
                    // before the flags are cleared.
                    RefreshAddressesSend(ref Connection);

                    // Clearing UPDATED here keeps the next refresh from reprocessing the same
                    // rows.
                    cmd.CommandText = "DELETE FROM ADDRESSES WHERE DELETED=1 AND INSTANCEGUID='" + Conversion.StrToSQL(instanceGUID) + "';";
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "UPDATE ADDRESSES SET UPDATED=0 WHERE UPDATED=1 AND INSTANCEGUID='" + Conversion.StrToSQL(instanceGUID) + "';";
                    cmd.ExecuteNonQuery();

                    // Read timers restart only while the device is connected; ping timers restart
                    // regardless.
                    if (this.FinalGatewayDeviceConnected())
                    {
                        StartPeriodicalReadTimers();
                    }
                    StartDevicePingTimers();

                    cmd.CommandText = "SELECT ADDRESSES.INSTANCEGUID, ADDRESSES.ADDRESS, TREENODES.FULL_NAME, ADDRESSES.CHECK_RECEIVED_SAME_VALUE,ADDRESSES.TIMESTAMP_LAST_VALUE_NOT_CHANGED,ADDRESSES.LASTVALUE_TIMESTAMP, ADDRESSES.LASTVALUE, ADDRESSES.MAX_NOT_RECEIVED_TIME, ADDRESSES.NOT_RECEIVED_NOTIFICATION FROM ADDRESSES INNER JOIN TREENODES ON TREENODES.ID_ADDRESS = ADDRESSES.ID " +
                        " WHERE ADDRESSES.DELETED=0 AND ADDRESSES.ACTIVE=1 AND ADDRESSES.INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' AND ISNULL(ADDRESSES.MAX_NOT_RECEIVED_TIME,0)>0 ";
                    reader = cmd.ExecuteReader();
                    if (reader.HasRows)
                    {
                        this.bigQuery = new BIGQuery(ref bigLogger, dbConnectionString);

                        // Watchers are replaced only when some address has a not-received limit;
                        // otherwise the existing ones keep running.
                        ClearAddressCheckReceived();

                        if (this.addressCheckReceived == null)
                        {
                            this.addressCheckReceived = new List<BIGAddressCheckReceived>();
                        }

                        while (reader.Read())
                        {
                            double maxTimeMissing = Convert.ToDouble(reader["MAX_NOT_RECEIVED_TIME"].ToString());
                            if (!Convert.IsDBNull(reader["LASTVALUE_TIMESTAMP"]))
                            {
                                maxTimeMissing = Math.Max((Convert.ToDateTime(reader["LASTVALUE_TIMESTAMP"], BIG.Static.BIG.ITCultureInfo()).AddSeconds(Convert.ToInt32(reader["MAX_NOT_RECEIVED_TIME"].ToString())) - DateTime.Now).TotalSeconds, 60);
                            }

                            BIGAddressCheckReceived AddressToCheckValueReceived = new BIGAddressCheckReceived(ref bigQuery, ref bigLogger,
                                reader["INSTANCEGUID"].ToString(),
                                reader["ADDRESS"].ToString(),
                                reader["FULL_NAME"].ToString(),
                                (!Convert.IsDBNull(reader["TIMESTAMP_LAST_VALUE_NOT_CHANGED"])) ? Convert.ToDateTime(reader["TIMESTAMP_LAST_VALUE_NOT_CHANGED"], BIG.Static.BIG.ITCultureInfo()) : DateTime.Now,
                                reader["LASTVALUE"].ToString(),
                                maxTimeMissing,
                                Convert.ToDouble(reader["MAX_NOT_RECEIVED_TIME"].ToString()),
                                Conversion.GetBoolFromObjectValue(reader["CHECK_RECEIVED_SAME_VALUE"].ToString()),
                                reader["NOT_RECEIVED_NOTIFICATION"].ToString());

                            AddressToCheckValueReceived.TimerValueReceivedStart();

                            if (AddressToCheckValueReceived.CheckSameValueReceived)
                            {
                                AddressToCheckValueReceived.TimerValueChangedStart();
                            }

                            this.addressCheckReceived.Add(AddressToCheckValueReceived);
                        }
                    }
                    reader.Close();

                    Connection.Close();
                }
                catch (Exception ex)
                {
                    bigLogger.Log(99, Name, "RefreshAddressesReadAndLogs", ex.Message);
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Close();
                    }

                    if (Connection != null)
                    {
                        Connection.Close();
                    }

                    // The flag is cleared in finally, so a failed refresh does not leave it set.
                    this.executingRefreshAddressesReadAndLogs = false;

                    // A refresh requested during this run triggers one more full pass, started
                    // recursively from here.
                    if (this.requestExecuteRefreshAddressesReadAndLogs)
                    {
                        this.requestExecuteRefreshAddressesReadAndLogs = false;
                        RefreshAddressesReadAndLogs();
                    }
                }
            }
        }

        /// <summary>
        /// Empty by default; RefreshAddressesReadAndLogs calls it with its open connection.
        /// </summary>
        protected virtual void RefreshAddressesSend(ref SqlConnection Connection)
        {
        }
    }
}
