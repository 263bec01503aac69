/*
 * Holds per-gateway state and helpers that switch logging and periodic reading of bus addresses on
 * and off, queue SQL for a log offset change, and create variable addresses, tree nodes and a
 * connection-status device kind in the database. The log and read-interval helpers work in
 * Set/Reset pairs. Set saves the current state into PreviousActive or PreviousTimerInterval before
 * changing it. Reset puts that saved state back, or drops the entry when there was nothing before
 * it. Read timers raise OnAddressReadRequest back into this class. The CreateVariableAddress
 * overloads all end in the overload that takes a BIGQuery by ref.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net.Sockets;
using System.Security;
using System.Security.Cryptography;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;

using BIG.Shared.Classes;
using BIG.Static;
using BIG.Database;
using BIG.Database.Classes;


namespace BIG.Gateways.Classes
{
    public partial class BIGGatewayClient4FinalGateway
    {
        protected const int maxReadRetries = 3;
        protected const string VariableNodeName = "Variables";
        protected const string MainErrorName = "Error";
        protected const string MainWarningName = "Warning";
        protected const string MainInfoName = "Info";
        protected const string MainDeviceInfoName = "DeviceInfo";
        protected const string MainEmergencyLamp = "EmergencyLamp";
        protected const string MainEmergencyLampGroup = "EmergencyLampGroup";
        protected const string MainSystemName = "System";
        private const string MiddleCodeName = "Code";
        private const string MiddleDescriptionName = "Description";
        private const string MiddleTimeStampName = "TimeStamp";
        private const string MiddlePulseName = "Pulse";
        private int lastErrorCode;
        private int lastWarningCode;
        private int lastInfoCode;
        protected const string MiddleConnectedName = "Reachable";
        protected const string MiddleRestartServiceName = "Restart";
        protected const string MiddleStopServiceName = "Stop";
        protected const string MiddleMaskVersionName = "MaskVersion";
        protected const string MiddleOrderNumberName = "OrderNumber";
        protected const string MiddleSerialNumberName = "SerialNumber";
        protected const string MiddleProgrammingModeName = "ProgrammingMode";
        protected const string MiddleApplicationProgram1Name = "ApplicationProgram1";
        protected const string MiddleLoadState1Name = "LoadState1";
        protected const string MiddleRunState1Name = "RunState1";
        protected const string MiddleApplicationProgram2Name = "ApplicationProgram2";
        protected const string MiddleLoadState2Name = "LoadState2";
        protected const string MiddleRunState2Name = "RunState2";
        protected const string MiddleAddressTableLoadStateName = "AddressTableLoadState";
        protected const string MiddleAssociationTableLoadStateName = "AssociationTableLoadState";

        protected XmlDocument settings;
        private bool toDelete;
        private System.Timers.Timer timerAddressServiceRead;
        /// <summary>
        /// Static, so one culture reference is shared by every gateway instance; volatile makes
        /// each thread read the latest assigned reference.
        /// </summary>
        protected static volatile System.Globalization.CultureInfo welbeRiaCultureInfo;
        protected Queue messages;
        protected BIG.Shared.Classes.Logger bigLogger;
        protected BIG.Database.BIGQuery bigQuery;
        protected string dbConnectionString;
        protected XmlDocument xmlSettings;
        protected int mDBID;
        protected int mMessageID;
        protected bool useCryptography;
        protected TcpClient tcpClient;
        protected volatile BIG.Shared.Classes.BIGTCPClient _BIGtcpClient;
        protected XmlDocument messageFromMaster;
        protected BIG.Static.Enum.GatewayKind gatewayKind;
        protected List<BIGAddressReadTimer> addressToReadPeriodical;
        protected List<BIGDevicePing> devicesToPing;
        protected bool logAllTelegrams;
        protected List<string> addressToReadOnStart;
        protected List<BIGAddressLogRequired> addressLogRequired;
        /// <summary>
        /// Volatile covers only the list reference, not its contents; changes to the entries go
        /// through lock on the list itself.
        /// </summary>
        protected volatile List<BIGAddressPeriodicalRead> addressPeriodicalRead;
        protected List<BIGAddressCheckReceived> addressCheckReceived;
        protected Thread saveLogValueAndCommandThread;
        protected Thread saveAddressValueThread;
        protected Thread elaborateThread;
        protected Thread periodicalReadAddressThread;
        protected bool executingRefreshAddressesReadAndLogs;
        protected bool requestExecuteRefreshAddressesReadAndLogs;
        private Hashtable hashDevicesByPhysicalAddress;

        public event OnGatewaySettingsUpdatedEventHandler OnGatewaySettingsUpdated;

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public BIG.Static.Enum.GatewayKind GatewayKind
        {
            get
            {
                return this.gatewayKind;
            }
            set
            {
                this.gatewayKind = value;
            }
        }


        public string InstanceGUID
        {
            get
            {
                return this.instanceGUID;
            }
        }

        public string GatewayCryptoKey
        {
            get
            {
                return this.cryptoKey;
            }
        }

        public bool ToDelete
        {
            get
            {
                return this.toDelete;
            }
            set
            {
                this.toDelete = value;
            }
        }
        
        /// <summary>
        /// Enabling an address with no entry adds one with Active true and PreviousActive false, so
        /// the matching ResetAddressLog removes it again. Enabling or disabling an existing entry
        /// first copies Active into PreviousActive. Disabling an address with no entry does
        /// nothing.
        /// </summary>
        protected void SetAddressLog(string Address, bool Enable)
        {
            // The list is created lazily here, so SetAddressLog works even before any entry
            // exists.
            if (this.addressLogRequired == null)
            {
                this.addressLogRequired = new List<BIGAddressLogRequired>();
            }
            // The index is found before the lock is taken, and the lock then guards only the
            // change.
            int index = this.addressLogRequired.FindIndex(
                // predicate 
                delegate (BIGAddressLogRequired address)
                {
                    return address != null && address.Address == Address;
                }
            );
            lock (this.addressLogRequired)
            {
                bool flag = Enable;
                if (flag)
                {
                    bool flag2 = index < 0;
                    if (flag2)
                    {
                        BIGAddressLogRequired addressLog = new BIGAddressLogRequired(this.instanceGUID, Address, 0.0, 0, "", "", "", 0, "");
                        addressLog.Active = true;
                        addressLog.PreviousActive = false;
                        this.addressLogRequired.Add(addressLog);
                    }
                    else
                    {
                        // Example: an existing entry with Active true, disabled and then reset,
                        // gets PreviousActive true and Active false, and after the reset Active is
                        // true again and the entry is kept.
                        this.addressLogRequired[index].PreviousActive = this.addressLogRequired[index].Active;
                        this.addressLogRequired[index].Active = true;
                    }
                }
                else
                {
                    bool flag3 = index > -1;
                    if (flag3)
                    {
                        this.addressLogRequired[index].PreviousActive = this.addressLogRequired[index].Active;
                        this.addressLogRequired[index].Active = false;
                    }
                }
            }
        }

        /// <summary>
        /// Undoes the last SetAddressLog for the address. Unlike SetAddressLog it does not create
        /// the list, so addressLogRequired must already be non-null. An unknown address is ignored.
        /// </summary>
        protected void ResetAddressLog(string Address)
        {
            int index = this.addressLogRequired.FindIndex(
                // predicate 
                delegate (BIGAddressLogRequired address)
                {
                    return address != null && address.Address == Address;
                }
            );
            bool flag = index > -1;
            if (flag)
            {
                lock (this.addressLogRequired)
                {
                    // A false PreviousActive means logging was off, or the entry did not exist,
                    // before the last Set, so the whole entry is removed rather than kept
                    // inactive.
                    bool flag3 = !this.addressLogRequired[index].PreviousActive;
                    if (flag3)
                    {
                        this.addressLogRequired.RemoveAt(index);
                    }
                    else
                    {
                        this.addressLogRequired[index].Active = this.addressLogRequired[index].PreviousActive;
                    }
                }
            }
        }

        /// <summary>
        /// The lookup and the change both run under the list lock, so addressToReadPeriodical must
        /// be non-null before the first call. A positive interval creates and starts a timer, or
        /// retimes an existing one. Zero or a negative interval only stops an existing timer and
        /// keeps its entry and interval.
        /// </summary>
        protected void SetAddressReadInterval(string Address, int ReadInterval, int ModbusRangeID = -1)
        {
            
            lock (this.addressToReadPeriodical)
            {
                int index = this.addressToReadPeriodical.FindIndex(
                // predicate 
                delegate (BIGAddressReadTimer address)
                {
                    return address != null && address.Address == Address;
                }
                );
                bool flag = ReadInterval > 0;
                if (flag)
                {
                    bool flag2 = index < 0;
                    if (flag2)
                    {
                        // The interval is passed as a double. ModbusRangeID keeps its default of
                        // -1 unless the caller gives a range.
                        BIGAddressReadTimer addressReader = new BIGAddressReadTimer(ref this.bigLogger, this.instanceGUID, Address, (double)ReadInterval);
                        addressReader.ModbusRangeID = ModbusRangeID;
                        

                        // The handler is subscribed before the timer starts, so the first tick
                        // already reaches OnAddressReadRequest.
                        addressReader.OnAddressReadRequest += new OnAddressReadRequestEventHandler(this.OnAddressReadRequest);
                        this.addressToReadPeriodical.Add(addressReader);

                        addressReader.TimerStart(5);
                    }
                    else
                    {

                        // The old interval is saved before it is replaced so that
                        // ResetAddressReadInterval can restore it. Example: 5000 changed to 1000
                        // leaves PreviousTimerInterval at 5000.
                        this.addressToReadPeriodical[index].PreviousTimerInterval = this.addressToReadPeriodical[index].TimerInterval;
                        this.addressToReadPeriodical[index].TimerInterval = ReadInterval;
                        this.addressToReadPeriodical[index].TimerStart(5);

                    }
                }
                else
                {
                    // Stopping keeps the entry and does not touch PreviousTimerInterval, so a
                    // later positive call finds it by address and restarts it.
                    bool flag3 = index > -1;
                    if (flag3)
                    {
                        this.addressToReadPeriodical[index].TimerStop();
                    }
                }
            }

        }

        /// <summary>
        /// Undoes SetAddressReadInterval. A saved positive interval is restored and the timer
        /// restarted. Otherwise the timer is stopped, unsubscribed and removed. Unlike
        /// SetAddressReadInterval, the lookup here runs before the lock.
        /// </summary>
        protected void ResetAddressReadInterval(string Address)
        {
            int index = this.addressToReadPeriodical.FindIndex(
                // predicate 
                delegate (BIGAddressReadTimer address)
            {
                return address != null && address.Address == Address;
            }
            );
            bool flag = index > -1;
            if (flag)
            {
                lock (this.addressToReadPeriodical)
                {
                    // PreviousTimerInterval is not cleared after a restore. In the 5000/1000
                    // example, each Reset sets the timer back to 5000 and never removes it.
                    bool flag3 = this.addressToReadPeriodical[index].PreviousTimerInterval > 0.0;
                    if (flag3)
                    {
                        this.addressToReadPeriodical[index].TimerInterval = this.addressToReadPeriodical[index].PreviousTimerInterval;
                        this.addressToReadPeriodical[index].TimerStart(5);
                    }
                    else
                    {
                        this.addressToReadPeriodical[index].TimerStop();
                        // Removing a newly built delegate works because C# delegate equality
                        // compares target and method, so it matches the handler added in
                        // SetAddressReadInterval.
                        this.addressToReadPeriodical[index].OnAddressReadRequest -= new OnAddressReadRequestEventHandler(this.OnAddressReadRequest);
                        this.addressToReadPeriodical[index] = null;
                        this.addressToReadPeriodical.RemoveAt(index);
                    }
                }
            }
        }

        /// <summary>
        /// Runs no SQL itself. It builds an UPDATE of ADDRESSES.LOG_OFFSET for this instance and a
        /// BLACK_BOX row that records the gateway name, the enum codes as integers, the executed
        /// query text and the new offset, then appends both to the shared sqlCommandText list.
        /// </summary>
        protected void UpdateAddressLogOffset(string Address, double LogOffset)
        {
            this.bigLogger.Log(Logger.LOG_VERBOSE, "_________ UpdateAddressLogOffset for address " + Address + " to value " + LogOffset.ToString());
            string sqlCommand = "UPDATE ADDRESSES SET LOG_OFFSET=" + BIG.Static.Conversion.FloatToSQL(LogOffset) + " WHERE [ADDRESS]='" + BIG.Static.Conversion.StrToSQL(Address) + "' AND [INSTANCEGUID]='" + this.instanceGUID + "';";
            string sqlLog = "INSERT INTO [dbo].[BLACK_BOX] ([USERNAME],[TIMESTAMP],[AREA],[SECTION],[CATEGORY],[SUBCATEGORY],[ACTION],[TABLE_NAME],[QUERY_EXECUTED],[NOTES],[KEYWORDS]) VALUES ('" + BIG.Static.Conversion.StrToSQL(this.name) + "', GETDATE(), " + ((int)(BIG.Static.Enum.BlackBox.Area.DB)).ToString() + ", " + ((int)(BIG.Static.Enum.BlackBox.Section.None)).ToString() + ", " + ((int)(BIG.Static.Enum.BlackBox.Category.None)).ToString() + ", " + ((int)(BIG.Static.Enum.BlackBox.SubCategory.None)).ToString() + ", " + ((int)(BIG.Static.Enum.BlackBox.Action.UPDATE)).ToString() + ", 'ADDRESSES', '" + BIG.Static.Conversion.StrToSQL(sqlCommand) + "', '" + BIG.Static.Conversion.StrToSQL("LOG_OFFSET=" + BIG.Static.Conversion.FloatToSQL(LogOffset)) + "','" + BIG.Static.Conversion.StrToSQL(Address) + "');";

            // Both statements are added under one lock, so any other writer that locks the same
            // list cannot slip a statement between the update and its audit row.
            lock (this.sqlCommandText)
            {
                this.sqlCommandText.Add(sqlCommand);
                this.sqlCommandText.Add(sqlLog);
            }
        }

        //configurazioni
        public void CreateVariableAddress(
            string Main,
            string Middle,
            string Lower,
            string Name,
            int IDDeviceKind,

            string InstanceGUID = "11111111-1111-1111-1111-111111111111",

            bool WithNode = false,
            int IDParentTreeNode = 0,
            string ParentTreeNodeName = "")
        {
            // Forwards with ReadOnly set to true.
            this.CreateVariableAddress(Main, Middle, Lower, Name, IDDeviceKind, InstanceGUID, WithNode, IDParentTreeNode, ParentTreeNodeName, true);
        }

        public void CreateVariableAddress(
            string Main,
            string Middle,
            string Lower,
            string Name,
            int IDDeviceKind,

            string InstanceGUID = "11111111-1111-1111-1111-111111111111",

            bool WithNode = false,
            int IDParentTreeNode = 0,
            string ParentTreeNodeName = "",
            bool ReadOnly = true)
        {
            BIG.Database.BIGQuery BIGQuery = null;
            // Passing a null query makes the ref overload skip the existing-address lookup, so
            // this path always saves a new address record.
            this.CreateVariableAddress(ref BIGQuery, Main, Middle, Lower, Name, IDDeviceKind, InstanceGUID, WithNode, IDParentTreeNode, ParentTreeNodeName, ReadOnly);
        }




        public void CreateVariableAddress(
            ref BIG.Database.BIGQuery BIGQuery,
            string Main,
            string Middle,
            string Lower,
            string Name,
            int IDDeviceKind,

            string InstanceGUID = "11111111-1111-1111-1111-111111111111",

            bool WithNode = false,
            int IDParentTreeNode = 0,
            string ParentTreeNodeName = "",
            bool ReadOnly = true)
        {
            // Builds the slash-joined address from the segments that are set. Example: Main
            // "System", Middle "Reachable", Lower "" gives "System/Reachable". A non-empty Lower
            // with an empty Middle gives "System//X", because the empty middle is still joined.
            string FullAddress = "";

            if (Lower != "")
            {
                FullAddress = String.Join("/", new string[] { Main, Middle, Lower });
            }
            else if (Middle != "")
            {
                FullAddress = String.Join("/", new string[] { Main, Middle });
            }
            else
            {
                FullAddress = Main;
            }


            BIGAddressDB BIGAddress = null;
            // An address that already exists for this InstanceGUID is left as it is: name,
            // ReadOnly and device kind are not updated, and no tree node is created even when
            // WithNode is true.
            if (BIGQuery == null || !BIGQuery.GetAddressByInstanceGUIDAndAddress(FullAddress, InstanceGUID, out BIGAddress))
            {
                BIGAddress = new BIGAddressDB(ref bigLogger, dbConnectionString, false);
                BIGAddress.InstanceGUID = InstanceGUID;
                BIGAddress.Address = FullAddress;
                BIGAddress.Priority = "Low";
                BIGAddress.Name = Name;
                BIGAddress.IDDeviceKind = IDDeviceKind;
                BIGAddress.ReadOnly = ReadOnly;
                BIGAddress.Active = true;
                BIGAddress.IsVariable = true;
                // The address is saved before the tree node is built, because the node reads
                // BIGAddress.ID right after this call.
                BIGAddress.SaveChanges(this.name, false);

                if (WithNode)
                {
                    BIGTreeNodeDB BIGTreeNode = new BIGTreeNodeDB(ref bigLogger, dbConnectionString, false);
                    BIGTreeNode.FromETS = false;
                    BIGTreeNode.NodeName = Name;
                    BIGTreeNode.IDParentTreeNode = IDParentTreeNode;
                    BIGTreeNode.IDAddress = BIGAddress.ID;
                    // The node takes this gateway's own instanceGUID, not the InstanceGUID
                    // argument used for the address.
                    BIGTreeNode.InstanceGUID = this.instanceGUID;
                    BIGTreeNode.Handle = -1;
                    BIGTreeNode.IsVariable = true;
                    // FullName is the parent name and the node name joined by a dot. An empty
                    // ParentTreeNodeName gives ".Name".
                    BIGTreeNode.FullName = ParentTreeNodeName + "." + Name;
                    BIGTreeNode.SaveChanges(this.name);
                }
            }
        }

        /// <summary>
        /// Returns the ID of a connection-status device kind, creating one if none exists. It looks
        /// for gateway kind Unknown with INTEGER high-level format and "connected" in its states,
        /// and uses the first match. BIGQuery must be non-null because it is used directly.
        /// </summary>
        protected void CreateConnectionDeviceKinds(ref BIG.Database.BIGQuery BIGQuery, out int DevicekindInt)
        {
            BIG.Static.Enum.GatewayKind GatewayKindValue = BIG.Static.Enum.GatewayKind.Unknown;
            List<BIGDeviceKindDB> DevicekindDB;
            BIGQuery.GetDeviceKindByWhereClause("[GATEWAY_KIND]=" + ((int)GatewayKindValue).ToString() + " AND [HILEVELDATAFORMAT] = 'INTEGER' AND [STATES] like '%connected%'", out DevicekindDB);

            if (DevicekindDB.Count == 0)
            {
                BIGDeviceKindDB Devicekind = new BIGDeviceKindDB(ref bigLogger, BIGQuery.ConnectionString, "EN", BIGQuery.TraceActive);
                Devicekind.GatewayKind = GatewayKindValue;
                // The same name, methods and states text is written for each of the five
                // language-numbered fields. States map Connected, Connecting and Disconnected to
                // 2, 1 and 0. Methods map Connect to 1 and Disconnect to 0.
                Devicekind.Name1040 = "Connection status";
                Devicekind.Methods1040 = "Connect=1|Disconnect=0|Switch=VALUE NOT";
                Devicekind.States1040 = "Connected=2|Connecting=1|Disconnected=0";
                Devicekind.GatewayDataFormat = "Integer";
                Devicekind.IsDefault = false;
                Devicekind.Displayed = false;
                Devicekind.IDImageOff = 0;
                Devicekind.IDImageOn = 0;
                Devicekind.DefaultClickAction = "No Actions";

                Devicekind.Name1033 = "Connection status";
                Devicekind.Methods1033 = "Connect=1|Disconnect=0|Switch=VALUE NOT";
                Devicekind.States1033 = "Connected=2|Connecting=1|Disconnected=0";

                Devicekind.Name1034 = "Connection status";
                Devicekind.Methods1034 = "Connect=1|Disconnect=0|Switch=VALUE NOT";
                Devicekind.States1034 = "Connected=2|Connecting=1|Disconnected=0";

                Devicekind.Name1036 = "Connection status";
                Devicekind.Methods1036 = "Connect=1|Disconnect=0|Switch=VALUE NOT";
                Devicekind.States1036 = "Connected=2|Connecting=1|Disconnected=0";

                Devicekind.Name1031 = "Connection status";
                Devicekind.Methods1031 = "Connect=1|Disconnect=0|Switch=VALUE NOT";
                Devicekind.States1031 = "Connected=2|Connecting=1|Disconnected=0";

                Devicekind.HiLevellDataFormat = "INTEGER";
                Devicekind.DefaultValue = "0";

                // The ID is read only after SaveChanges, so a newly created kind returns the ID of
                // the saved record.
                Devicekind.SaveChanges(name);
                DevicekindInt = Devicekind.ID;
            }
            else { DevicekindInt = DevicekindDB[0].ID; }
        }
    }
}
