// Stands in for the BIGServer3 COM server (BIGServerClass, the object "new BIGServer3.BIGServer()"
// creates): a managed server that keeps the plant's state in memory (addresses and their values,
// scenarios, users, gateways, connected clients), reads its configuration from the database the
// caller names in DBConnectionString, and raises the IBIGServer3Events events on the sinks advised
// through its connection point and on the .NET events of IBIGServer3Events_Event. The master
// gateway it would talk to is played in memory: what this client writes comes back to it as the
// bus would echo it.
namespace BIGServer3
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public partial class BIGServerClass : IBIGServer3, BIGServer, IBIGServer3Events_Event, IConnectionPointContainer
    {
        internal const string ReservedInstanceGUID = "11111111-1111-1111-1111-111111111111";
        internal const string TimeStampFormat = "yyyy-MM-dd HH:mm:ss";

        private readonly object _lock = new object();
        private readonly string _guid = Guid.NewGuid().ToString("D").ToUpperInvariant();
        private readonly EventHub _events;
        private readonly Dictionary<string, AddressClass> _addresses = new Dictionary<string, AddressClass>(StringComparer.OrdinalIgnoreCase);
        private readonly List<AddressClass> _treeAddresses = new List<AddressClass>();
        private readonly Queue<AddressUpdate> _updates = new Queue<AddressUpdate>();
        private readonly List<GatewayClass> _gateways = new List<GatewayClass>();
        private readonly List<ScenarioClass> _scenarios = new List<ScenarioClass>();
        private readonly List<WelbeRiaClientInfo> _clients = new List<WelbeRiaClientInfo>();
        private long _lastMessageID;
        private UserClass _user;
        private NodeClass _tree;
        private string _language = "1040";
        private string _tag = "";

        public BIGServerClass()
        {
            _events = new EventHub(this);
            DBConnectionString = "";
            MasterGatewayHost = "127.0.0.1";
            MasterGatewayPort = 4321;
            CryptoKey = "";
            DecimalDigits = 1;
        }

        // ---- settings -----------------------------------------------------------------------

        public virtual string DBConnectionString { get; set; }
        public virtual string MasterGatewayHost { get; set; }
        public virtual int MasterGatewayPort { get; set; }
        public virtual string CryptoKey { get; set; }
        public virtual bool UseCryptography { get; set; }
        public virtual int DecimalDigits { get; set; }
        public virtual bool UpdateNotTreeAddresses { get; set; }
        public virtual bool MasterGatewayConnected { get; private set; }
        public virtual string MachineName { get { return Environment.MachineName; } }
        public virtual string GUID() { return _guid; }

        // ---- connection, login --------------------------------------------------------------

        /// <summary>
        /// The master gateway is played in memory, so the connection always succeeds; the result
        /// reaches the sinks as EventMasterGatewayConnection, as it would from the network.
        /// </summary>
        public virtual bool ConnectToMasterGateway()
        {
            MasterGatewayConnected = true;
            _events.Raise(s => s.EventMasterGatewayConnection(false), () => EventMasterGatewayConnection?.Invoke(false));
            return true;
        }

        /// <summary>
        /// Checks the user in the USERS table of the configured database: the name must match a
        /// row that is not deleted, and the row's PASSWORD must be the MD5 hash of Password (the
        /// form the project stores), or Password itself when the caller hands the hash.
        /// </summary>
        public virtual bool Login(object UserName, object Password, string StartingCultureCode, string Tag)
        {
            string userName = Convert.ToString(UserName) ?? "";
            string password = Convert.ToString(Password) ?? "";
            UserClass user = null;
            try
            {
                using (SqlConnection cnn = OpenDatabase())
                using (SqlCommand cmd = cnn.CreateCommand())
                {
                    cmd.CommandText = "SELECT * FROM USERS WHERE USERNAME=@USERNAME";
                    cmd.Parameters.AddWithValue("@USERNAME", userName);
                    using (SqlDataReader rd = cmd.ExecuteReader())
                    {
                        while (rd.Read())
                        {
                            if (Db.Bool(rd, "DELETED", false))
                                continue;
                            string stored = Db.Str(rd, "PASSWORD", "");
                            if (!string.Equals(stored, Md5(password), StringComparison.OrdinalIgnoreCase) && stored != password)
                                continue;
                            user = new UserClass(Db.Int(rd, "ID", 0), Db.Str(rd, "USERNAME", userName), StartingCultureCode);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RaiseError(ErrorCodes.DBConnectionFailed, ex.Message);
                return false;
            }
            if (user == null)
            {
                RaiseError(ErrorCodes.NotLogged, "Login failed for user '" + userName + "'.");
                return false;
            }
            lock (_lock)
            {
                _user = user;
                _tag = Tag ?? "";
                if (!string.IsNullOrEmpty(StartingCultureCode))
                    _language = StartingCultureCode;
                _tree = new NodeClass(this);
                _clients.RemoveAll(c => c.GUID == _guid);
                _clients.Add(new WelbeRiaClientInfo(_guid, user.UserName, Environment.MachineName, "127.0.0.1", _tag, DateTime.Now.ToString(TimeStampFormat, CultureInfo.InvariantCulture)));
            }
            _events.Raise(s => s.EventWelbeRiaClientListUpdated(), () => EventWelbeRiaClientListUpdated?.Invoke());
            return true;
        }

        public virtual bool Logout()
        {
            lock (_lock)
            {
                if (_user == null)
                    return false;
                _user = null;
                _tree = null;
                _clients.RemoveAll(c => c.GUID == _guid);
            }
            _events.Raise(s => s.EventWelbeRiaClientListUpdated(), () => EventWelbeRiaClientListUpdated?.Invoke());
            return true;
        }

        public virtual void Close()
        {
            Logout();
            MasterGatewayConnected = false;
            _events.Raise(s => s.EventMasterGatewayConnection(false), () => EventMasterGatewayConnection?.Invoke(false));
        }

        public virtual bool IsUserLogged { get { return _user != null; } }
        public virtual User CurrentUserLogged { get { return _user; } }
        public virtual Node UserLoggedTree { get { return _tree; } }

        public virtual void SetClientInfo(string OS, string MachineName, string BindIP, int BindPort, string Tag)
        {
            lock (_lock)
            {
                _tag = Tag ?? "";
                foreach (WelbeRiaClientInfo c in _clients.Where(c => c.GUID == _guid))
                    c.Tag = _tag;
            }
        }

        public virtual bool ChangeLanguage(string CultureCode)
        {
            if (string.IsNullOrEmpty(CultureCode))
            {
                RaiseError(ErrorCodes.InvalidCultureCode, "Invalid culture code.");
                return false;
            }
            _language = CultureCode;
            return true;
        }

        // ---- database -----------------------------------------------------------------------

        /// <summary>
        /// The database's own schema is kept up to date by the project's DB code; here the
        /// connection is checked, as the server does before it loads its configuration.
        /// </summary>
        public virtual bool UpdateDB(bool ForceUpdate)
        {
            try
            {
                using (SqlConnection cnn = OpenDatabase())
                    return true;
            }
            catch (Exception ex)
            {
                RaiseError(ErrorCodes.DBConnectionFailed, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The version of the schema in the database: the highest VERSION of the version table the
        /// project keeps, 0 when there is none.
        /// </summary>
        public virtual int DBVersion()
        {
            try
            {
                using (SqlConnection cnn = OpenDatabase())
                using (SqlCommand cmd = cnn.CreateCommand())
                {
                    cmd.CommandText = "SELECT MAX(VERSION) FROM VERSION";
                    object o = cmd.ExecuteScalar();
                    return o == null || o == DBNull.Value ? 0 : Convert.ToInt32(o, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// The server reloads what it keeps from the database: gateways, the tree and scenarios.
        /// </summary>
        public virtual void RefreshProcedureForDBChanges()
        {
            PopulateGatewaysInfo();
            if (_user != null)
            {
                PopulateTree(true, false);
                PopulateScenarios();
            }
        }

        /// <summary>Special functions only switch server options, kept as named.</summary>
        public virtual bool SpecialFunction(object FunctionCode, object FunctionParameter1, object FunctionParameter2, object FunctionParameter3, object FunctionParameter4, out long MessageID)
        {
            MessageID = NextMessageID();
            lock (_lock)
                _specialFunctions[Convert.ToString(FunctionCode) ?? ""] = Convert.ToString(FunctionParameter1);
            return true;
        }
        private readonly Dictionary<string, string> _specialFunctions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        // ---- tree and addresses -------------------------------------------------------------

        /// <summary>
        /// Loads the addresses of the plant from ADDRESSES (with their device kind's methods and
        /// states from DEVICE_KINDS) into the logged user's tree. The last values stored there are
        /// the values known at start.
        /// </summary>
        public virtual bool PopulateTree(bool ForceReload, bool LoadLeaves)
        {
            if (_user == null)
            {
                RaiseError(ErrorCodes.NotLogged, "Not logged.");
                return false;
            }
            if (_tree.Populated && !ForceReload)
                return true;
            _events.Raise(s => s.EventTreePopulating(TreeKind.tkUserLoggedTree, ""), () => EventTreePopulating?.Invoke(TreeKind.tkUserLoggedTree, ""));
            try
            {
                List<AddressClass> loaded = new List<AddressClass>();
                using (SqlConnection cnn = OpenDatabase())
                {
                    DataTable t = Db.Query(cnn,
                        "SELECT ADDRESSES.*, DEVICE_KINDS.METHODS AS DK_METHODS, DEVICE_KINDS.STATES AS DK_STATES, DEVICE_KINDS.HILEVELDATAFORMAT AS DK_HILEVELDATAFORMAT " +
                        "FROM ADDRESSES LEFT OUTER JOIN DEVICE_KINDS ON DEVICE_KINDS.ID=ADDRESSES.ID_DEVICE_KIND",
                        "SELECT * FROM ADDRESSES");
                    foreach (DataRow r in t.Rows)
                    {
                        if (Db.Bool(r, "DELETED", false))
                            continue;
                        loaded.Add(AddressClass.FromRow(this, r));
                    }
                }
                lock (_lock)
                {
                    _treeAddresses.Clear();
                    foreach (AddressClass a in loaded)
                    {
                        AddressClass known;
                        if (_addresses.TryGetValue(a.Key, out known) && known.ValueAssigned)
                            a.TakeValue(known);
                        a.NodeIndex = _treeAddresses.Count;
                        _treeAddresses.Add(a);
                        _addresses[a.Key] = a;
                    }
                    _tree.Populated = true;
                }
            }
            catch (Exception ex)
            {
                RaiseError(ErrorCodes.DBConnectionFailed, ex.Message);
                return false;
            }
            _events.Raise(s => s.EventTreePopulated(TreeKind.tkUserLoggedTree), () => EventTreePopulated?.Invoke(TreeKind.tkUserLoggedTree));
            return true;
        }

        internal AddressClass FindTreeAddress(string InstanceGUID, string Address)
        {
            lock (_lock)
            {
                AddressClass a;
                if (_addresses.TryGetValue(AddressClass.MakeKey(InstanceGUID, Address), out a) && a.NodeIndex >= 0)
                    return a;
                return null;
            }
        }

        public virtual bool GetAddressValue(string InstanceGUID, string Address, out string Value)
        {
            lock (_lock)
            {
                AddressClass a;
                if (_addresses.TryGetValue(AddressClass.MakeKey(InstanceGUID, Address), out a) && a.ValueAssigned)
                {
                    Value = a.Value;
                    return true;
                }
            }
            Value = "";
            return false;
        }

        /// <summary>
        /// Hands out the next address update waiting for this client, oldest first; false when none
        /// is left. EventAddressUpdated tells the client to come and fetch them.
        /// </summary>
        public virtual bool GetUpdatedAddresses(out string InstanceGUID, out string Address, out string Value, out string TechValue, out string FormattedValue, out int NodeIndex, out string TimeStamp, out Priority Priority, out string HiLevelDataFormat, out int UpdateCase, out string SourceClientGUID)
        {
            AddressUpdate u = null;
            lock (_lock)
            {
                if (_updates.Count > 0)
                    u = _updates.Dequeue();
            }
            if (u == null)
            {
                InstanceGUID = Address = Value = TechValue = FormattedValue = TimeStamp = HiLevelDataFormat = SourceClientGUID = "";
                NodeIndex = -1;
                Priority = Priority.prDefault;
                UpdateCase = (int)BIGServer3.UpdateCase.ucUndefined;
                return false;
            }
            InstanceGUID = u.InstanceGUID;
            Address = u.Address;
            Value = u.Value;
            TechValue = u.TechValue;
            FormattedValue = u.FormattedValue;
            NodeIndex = u.NodeIndex;
            TimeStamp = u.TimeStamp;
            Priority = u.Priority;
            HiLevelDataFormat = u.HiLevelDataFormat;
            UpdateCase = (int)u.UpdateCase;
            SourceClientGUID = u.SourceClientGUID;
            return true;
        }

        // ---- operations: write, read, refresh -----------------------------------------------

        public virtual bool Write(object InstanceGUID, object Address, object Value, int Time, out long MessageID, object StateAddress_InstanceGUID, object StateAddress_Address, object StateValue, bool Evaluate, Priority Priority, WriteCase WriteCase)
        {
            // An evaluated "VALUE NOT" (the switch of a boolean address) sends the opposite of the
            // value the state address holds: 0 when it is on, 1 otherwise.
            string state;
            if (Evaluate && Convert.ToString(Value) == "VALUE NOT")
                Value = GetAddressValue(Convert.ToString(StateAddress_InstanceGUID), Convert.ToString(StateAddress_Address), out state) && state == "1" ? "0" : "1";
            return WriteFrom(Convert.ToString(InstanceGUID), Convert.ToString(Address), Convert.ToString(Value, CultureInfo.InvariantCulture), Time, out MessageID, Priority, WriteCase, _guid);
        }

        /// <summary>
        /// A write goes to the (in-memory) gateway, which acknowledges it with EventOperationResult
        /// and, after Time tenths of a second, sets the value; the change then comes back to the
        /// clients as an address update, as the bus echoes a telegram.
        /// </summary>
        internal bool WriteFrom(string InstanceGUID, string Address, string Value, int Time, out long MessageID, Priority Priority, WriteCase WriteCase, string SourceClientGUID)
        {
            long id = MessageID = NextMessageID();
            if (string.IsNullOrEmpty(InstanceGUID) || string.IsNullOrEmpty(Address))
            {
                RaiseError(ErrorCodes.InvalidCommand, "Write without instance or address.");
                return false;
            }
            if (!MasterGatewayConnected)
            {
                RaiseOperationResult(id, OperationResult.orNACK, OperationKind.okWrite, InstanceGUID, Address, Value, (int)InfoCodesResponse.INFOCODE_MASTERGATEWAY_NOT_CONNECTED, "Master gateway not connected.");
                return false;
            }
            RaiseOperationResult(id, OperationResult.orACK, OperationKind.okWrite, InstanceGUID, Address, Value, 0, "");
            Delay(Time, () => SetValue(InstanceGUID, Address, Value, Priority, WriteCase == WriteCase.wcReadResponse ? UpdateCase.ucResponse : UpdateCase.ucWrite, SourceClientGUID, null));
            return true;
        }

        public virtual bool WriteWaiting(object InstanceGUID, object Address, object Value, out long MessageID, object StateAddress_InstanceGUID, object StateAddress_Address, object StateValue, bool Evaluate, Priority Priority, object WriteCase, int Timeout, out object ErrorValue)
        {
            ErrorValue = "";
            BIGServer3.WriteCase wc = WriteCase == null ? BIGServer3.WriteCase.wcWrite : (BIGServer3.WriteCase)Convert.ToInt32(WriteCase, CultureInfo.InvariantCulture);
            return WriteFrom(Convert.ToString(InstanceGUID), Convert.ToString(Address), Convert.ToString(Value, CultureInfo.InvariantCulture), 0, out MessageID, Priority, wc, _guid);
        }

        /// <summary>
        /// A read asks the device for its value: the answer is the value the (in-memory) bus holds,
        /// sent back as an update with the read-response case. A value never set has no answer.
        /// </summary>
        public virtual bool Read(object InstanceGUID, object Address, int Time, ReadFrom ReadFrom, out long MessageID, Priority Priority)
        {
            string guid = Convert.ToString(InstanceGUID);
            string address = Convert.ToString(Address);
            long id = MessageID = NextMessageID();
            if (!MasterGatewayConnected)
            {
                RaiseOperationResult(id, OperationResult.orNACK, OperationKind.okRead, guid, address, "", (int)InfoCodesResponse.INFOCODE_MASTERGATEWAY_NOT_CONNECTED, "Master gateway not connected.");
                return false;
            }
            RaiseOperationResult(id, OperationResult.orACK, OperationKind.okRead, guid, address, "", 0, "");
            Delay(Time, () =>
            {
                string ts = DateTime.Now.ToString(TimeStampFormat, CultureInfo.InvariantCulture);
                _events.Raise(s => s.EventAddressRead(guid, address, ts, Priority), () => EventAddressRead?.Invoke(guid, address, ts, Priority));
                string value;
                if (GetAddressValue(guid, address, out value))
                    SetValue(guid, address, value, Priority, ReadFrom == ReadFrom.rfCache ? UpdateCase.ucRead : UpdateCase.ucResponse, _guid, null);
            });
            return true;
        }

        public virtual bool ReadWaiting(object InstanceGUID, object Address, out long MessageID, object ReadFrom, Priority Priority, int Timeout, out object ValueReaded)
        {
            MessageID = NextMessageID();
            string value;
            if (MasterGatewayConnected && GetAddressValue(Convert.ToString(InstanceGUID), Convert.ToString(Address), out value))
            {
                ValueReaded = value;
                return true;
            }
            ValueReaded = "";
            return false;
        }

        /// <summary>
        /// A refresh sets the value on the server side only (no bus telegram): reserved addresses
        /// of instance 1111… go out as EventReservedAddressUpdated, the rest as address updates.
        /// DestinationClientGUID, when given, names the one client that gets it.
        /// </summary>
        public virtual bool Refresh(object InstanceGUID, object Address, object Value, int Time, object HiLevelDataFormat, out long MessageID, Priority Priority, string DestinationClientGUID)
        {
            string guid = Convert.ToString(InstanceGUID);
            string address = Convert.ToString(Address);
            string value = Convert.ToString(Value, CultureInfo.InvariantCulture);
            string format = Convert.ToString(HiLevelDataFormat);
            long id = MessageID = NextMessageID();
            if (!string.IsNullOrEmpty(DestinationClientGUID) && !string.Equals(DestinationClientGUID, _guid, StringComparison.OrdinalIgnoreCase))
            {
                // Another client's message: this client only sees it acknowledged.
                RaiseOperationResult(id, OperationResult.orACK, OperationKind.okRefresh, guid, address, value, 0, "");
                return true;
            }
            RaiseOperationResult(id, OperationResult.orACK, OperationKind.okRefresh, guid, address, value, 0, "");
            Delay(Time, () =>
            {
                if (string.Equals(guid, ReservedInstanceGUID, StringComparison.OrdinalIgnoreCase))
                    _events.Raise(s => s.EventReservedAddressUpdated(guid, address, value, _guid), () => EventReservedAddressUpdated?.Invoke(guid, address, value, _guid));
                else
                    SetValue(guid, address, value, Priority, UpdateCase.ucUpdate, _guid, format);
            });
            return true;
        }

        /// <summary>
        /// Stores a value that came from the (in-memory) bus and queues the update for this client:
        /// EventAddressUpdated announces it, EventAddressUpdated2 carries it.
        /// </summary>
        internal void SetValue(string InstanceGUID, string Address, string Value, Priority Priority, UpdateCase UpdateCase, string SourceClientGUID, string HiLevelDataFormat)
        {
            AddressUpdate u;
            lock (_lock)
            {
                string key = AddressClass.MakeKey(InstanceGUID, Address);
                AddressClass a;
                if (!_addresses.TryGetValue(key, out a))
                {
                    a = new AddressClass(this, InstanceGUID, Address);
                    _addresses[key] = a;
                }
                a.SetValue(Value, Priority == Priority.prAsDefined || Priority == Priority.prDefault ? a.Priority : Priority, HiLevelDataFormat);
                if (a.NodeIndex < 0 && !UpdateNotTreeAddresses)
                    return;
                u = new AddressUpdate
                {
                    InstanceGUID = a.InstanceGUID,
                    Address = a.Address,
                    Value = a.Value,
                    TechValue = a.Value,
                    FormattedValue = a.FormattedValue(FormattedValueOptions.fvoOnlyValue),
                    NodeIndex = a.NodeIndex,
                    TimeStamp = a.TimeStamp,
                    Priority = a.Priority,
                    HiLevelDataFormat = a.HiLevelDataFormat,
                    UpdateCase = UpdateCase,
                    SourceClientGUID = SourceClientGUID ?? "",
                };
                _updates.Enqueue(u);
            }
            _events.Raise(s => s.EventAddressUpdated(), () => EventAddressUpdated?.Invoke());
            WriteCase wc = UpdateCase == UpdateCase.ucResponse || UpdateCase == UpdateCase.ucRead ? WriteCase.wcReadResponse : WriteCase.wcWrite;
            _events.Raise(s => s.EventAddressUpdated2(u.InstanceGUID, u.Address, u.Value, u.TechValue, u.FormattedValue, u.TimeStamp, u.Priority, u.HiLevelDataFormat, wc, u.SourceClientGUID, u.NodeIndex),
                () => EventAddressUpdated2?.Invoke(u.InstanceGUID, u.Address, u.Value, u.TechValue, u.FormattedValue, u.TimeStamp, u.Priority, u.HiLevelDataFormat, wc, u.SourceClientGUID, u.NodeIndex));
        }

        // ---- gateways -----------------------------------------------------------------------

        /// <summary>Loads the gateways of the plant from GATEWAYS.</summary>
        public virtual bool PopulateGatewaysInfo()
        {
            try
            {
                List<GatewayClass> loaded = new List<GatewayClass>();
                using (SqlConnection cnn = OpenDatabase())
                {
                    foreach (DataRow r in Db.Query(cnn, "SELECT * FROM GATEWAYS").Rows)
                        loaded.Add(new GatewayClass(Db.Str(r, "INSTANCEGUID", ""), Db.Int(r, "KIND", 0), Db.Str(r, "DESCRIPTION", ""), Db.Bool(r, "ACTIVE", true)));
                }
                lock (_lock)
                {
                    _gateways.Clear();
                    _gateways.AddRange(loaded);
                }
                return true;
            }
            catch (Exception ex)
            {
                RaiseError(ErrorCodes.DBConnectionFailed, ex.Message);
                return false;
            }
        }

        public virtual int GatewayCount { get { lock (_lock) return _gateways.Count; } }

        public virtual Gateway Gateway(int Index)
        {
            lock (_lock)
            {
                if (Index < 0 || Index >= _gateways.Count)
                {
                    RaiseError(ErrorCodes.IndexOutOfBounds, "Gateway index out of bounds.");
                    return null;
                }
                return _gateways[Index];
            }
        }

        public virtual Gateway GatewayByInstanceGUID(object InstanceGUID)
        {
            string guid = Convert.ToString(InstanceGUID);
            lock (_lock)
                return _gateways.FirstOrDefault(g => string.Equals(g.GUID, guid, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The (in-memory) master gateway answers an info request with EventGatewayInfo carrying
        /// the same code: its database connection string, its PC name, a hello; other codes are
        /// answered "info code not supported".
        /// </summary>
        public virtual bool GetInfoFromGateway(int InfoCode, object InstanceGUID, out long MessageID)
        {
            long id = MessageID = NextMessageID();
            string guid = Convert.ToString(InstanceGUID);
            if (!MasterGatewayConnected)
            {
                RaiseError(ErrorCodes.UnexpectedError, "Master gateway not connected.");
                return false;
            }
            int code = InfoCode;
            string description;
            switch ((InfoCodesRequest)InfoCode)
            {
                case InfoCodesRequest.INFOCODE_DB_CONNECTIONSTRING:
                case InfoCodesRequest.INFOCODE_DB_CONNECTIONSTRING_WAN:
                    description = DBConnectionString;
                    break;
                case InfoCodesRequest.INFOCODE_LOCAL_PC_NAME:
                    description = Environment.MachineName;
                    break;
                case InfoCodesRequest.INFOCODE_HELLO:
                    description = "HELLO";
                    break;
                default:
                    code = (int)InfoCodesResponse.INFOCODE_INFOCODE_NOT_SUPPORTED;
                    description = "Info code " + InfoCode + " not supported.";
                    break;
            }
            _events.Raise(s => s.EventGatewayInfo(id, false, guid, 0, code, description, ""), () => EventGatewayInfo?.Invoke(id, false, guid, 0, code, description, ""));
            return true;
        }

        public virtual bool WriteSetupGateway_ReloadConfig(string InstanceGUID, out long MessageID) { return SetupRequest(InstanceGUID, OperationKind.okWriteSetup_ReloadConfig, out MessageID); }
        public virtual bool WriteSetupGateway_ReloadSettings(string InstanceGUID, out long MessageID) { return SetupRequest(InstanceGUID, OperationKind.okWriteSetup_ReloadSettings, out MessageID); }
        public virtual bool WriteSetupGateway_AddressesReadLogRefresh(string InstanceGUID, out long MessageID) { return SetupRequest(InstanceGUID, OperationKind.okWriteSetup_AddressesReadLogRefresh, out MessageID); }
        public virtual bool WriteSetupGateway_ReadLogSettingsRefresh(string InstanceGUID, out long MessageID) { return SetupRequest(InstanceGUID, OperationKind.okWriteSetup_ReadLogSettingsRefresh, out MessageID); }

        /// <summary>
        /// A setup message for a gateway: acknowledged when the gateway is one of the plant's,
        /// refused when it is unknown.
        /// </summary>
        private bool SetupRequest(string InstanceGUID, OperationKind Kind, out long MessageID)
        {
            long id = MessageID = NextMessageID();
            if (!MasterGatewayConnected)
            {
                RaiseOperationResult(id, OperationResult.orNACK, Kind, InstanceGUID, "", "", (int)InfoCodesResponse.INFOCODE_MASTERGATEWAY_NOT_CONNECTED, "Master gateway not connected.");
                return false;
            }
            bool known;
            lock (_lock)
                known = _gateways.Any(g => string.Equals(g.GUID, InstanceGUID, StringComparison.OrdinalIgnoreCase));
            if (!known)
            {
                RaiseOperationResult(id, OperationResult.orNACK, Kind, InstanceGUID, "", "", (int)InfoCodesMasterGateway.INFOCODE_FINALGATEWAY_NOT_FOUND, "Gateway not found.");
                return false;
            }
            RaiseOperationResult(id, OperationResult.orACK, Kind, InstanceGUID, "", "", 0, "");
            return true;
        }

        // ---- connected clients --------------------------------------------------------------

        public virtual int WelbeRiaClientCount() { lock (_lock) return _clients.Count; }

        public virtual WelbeRiaClient WelbeRiaClients(int Index)
        {
            lock (_lock)
                return Index >= 0 && Index < _clients.Count ? _clients[Index] : null;
        }

        public virtual bool IsWelbeRiaClientConnectedByTag(string Tag)
        {
            lock (_lock)
                return _clients.Any(c => string.Equals(c.Tag, Tag, StringComparison.OrdinalIgnoreCase));
        }

        public virtual string GetWelbeRiaClientInstanceGUIDByTag(string Tag)
        {
            lock (_lock)
                return _clients.Where(c => string.Equals(c.Tag, Tag, StringComparison.OrdinalIgnoreCase)).Select(c => c.GUID).FirstOrDefault() ?? "";
        }

        // ---- scenarios ----------------------------------------------------------------------

        /// <summary>Loads the scenarios of the plant from SCENARIOS.</summary>
        public virtual bool PopulateScenarios()
        {
            if (_user == null)
            {
                RaiseError(ErrorCodes.NotLogged, "Not logged.");
                return false;
            }
            try
            {
                List<ScenarioClass> loaded = new List<ScenarioClass>();
                using (SqlConnection cnn = OpenDatabase())
                {
                    foreach (DataRow r in Db.Query(cnn, "SELECT * FROM SCENARIOS ORDER BY NAME").Rows)
                    {
                        ScenarioClass s = new ScenarioClass(this, Db.Int(r, "ID", 0), Db.Str(r, "NAME", ""));
                        s.ReadCommands(Db.Str(r, "TXT", ""));
                        loaded.Add(s);
                    }
                }
                lock (_lock)
                {
                    // Commands of scenarios already loaded stay with them (as they are, saved or not).
                    foreach (ScenarioClass s in loaded)
                    {
                        ScenarioClass known = _scenarios.FirstOrDefault(k => k.DBID == s.DBID);
                        if (known != null)
                            s.TakeCommands(known);
                    }
                    _scenarios.Clear();
                    _scenarios.AddRange(loaded);
                }
                return true;
            }
            catch (Exception ex)
            {
                RaiseError(ErrorCodes.DBConnectionFailed, ex.Message);
                return false;
            }
        }

        public virtual int ScenarioCount() { lock (_lock) return _scenarios.Count; }

        public virtual Scenario Scenarios(int Index)
        {
            lock (_lock)
                return Index >= 0 && Index < _scenarios.Count ? _scenarios[Index] : null;
        }

        public virtual Scenario GetScenarioByDBID(int DBID, bool PopulateIfNotFound)
        {
            ScenarioClass s;
            lock (_lock)
                s = _scenarios.FirstOrDefault(k => k.DBID == DBID);
            if (s == null && PopulateIfNotFound && PopulateScenarios())
                lock (_lock)
                    s = _scenarios.FirstOrDefault(k => k.DBID == DBID);
            return s;
        }

        public virtual Scenario NewScenario()
        {
            ScenarioClass s = new ScenarioClass(this, 0, "");
            lock (_lock)
                _scenarios.Add(s);
            return s;
        }

        public virtual bool RemoveScenario(Scenario Scenario)
        {
            ScenarioClass s = Scenario as ScenarioClass;
            if (s == null)
                return false;
            if (s.DBID > 0)
            {
                try
                {
                    using (SqlConnection cnn = OpenDatabase())
                    using (SqlCommand cmd = cnn.CreateCommand())
                    {
                        cmd.CommandText = "DELETE FROM SCENARIOS WHERE ID=@ID";
                        cmd.Parameters.AddWithValue("@ID", s.DBID);
                        cmd.ExecuteNonQuery();
                    }
                }
                catch (Exception ex)
                {
                    RaiseError(ErrorCodes.DBConnectionFailed, ex.Message);
                    return false;
                }
            }
            lock (_lock)
                return _scenarios.Remove(s);
        }

        internal string UserName { get { UserClass u = _user; return u == null ? "" : u.UserName; } }

        internal void RaiseScenarioRunning(int DBID, string RequestGUID, bool Running)
        {
            _events.Raise(s => s.EventScenarioRunning(DBID, RequestGUID, Running), () => EventScenarioRunning?.Invoke(DBID, RequestGUID, Running));
        }

        // ---- helpers ------------------------------------------------------------------------

        internal long NextMessageID() { return Interlocked.Increment(ref _lastMessageID); }

        internal void RaiseError(ErrorCodes Code, string Description)
        {
            int code = (int)Code;
            _events.Raise(s => s.EventError(code, Description), () => EventError?.Invoke(code, Description));
        }

        private void RaiseOperationResult(long MessageID, OperationResult Result, OperationKind Operation, string InstanceGUID, string Address, string Value, int ErrorCode, string ErrorDescription)
        {
            int result = (int)Result, operation = (int)Operation;
            _events.Raise(s => s.EventOperationResult(MessageID, result, operation, InstanceGUID, Address, Value, ErrorCode, ErrorDescription),
                () => EventOperationResult?.Invoke(MessageID, result, operation, InstanceGUID, Address, Value, ErrorCode, ErrorDescription));
        }

        /// <summary>Runs Action after Time tenths of a second, on the server's own thread.</summary>
        internal void Delay(int Time, Action Action)
        {
            if (Time <= 0)
                _events.Run(Action);
            else
            {
                Timer timer = null;
                timer = new Timer(_ => { timer.Dispose(); _events.Run(Action); }, null, Time * 100, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Opens the database named by DBConnectionString. The server is handed the OLE DB form of
        /// the string (Provider=…); the keywords SqlClient does not know are left out.
        /// </summary>
        internal SqlConnection OpenDatabase()
        {
            SqlConnection cnn = new SqlConnection(SqlConnectionString());
            cnn.Open();
            return cnn;
        }

        /// <summary>DBConnectionString in the form SqlClient takes.</summary>
        internal string SqlConnectionString()
        {
            DbConnectionStringBuilder given = new DbConnectionStringBuilder { ConnectionString = DBConnectionString ?? "" };
            SqlConnectionStringBuilder sql = new SqlConnectionStringBuilder();
            foreach (string key in given.Keys)
            {
                try
                {
                    sql[key] = given[key];
                }
                catch (ArgumentException)
                {
                }
                catch (FormatException)
                {
                }
            }
            return sql.ConnectionString;
        }

        internal static string Md5(string Text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Text ?? ""));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash)
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        // ---- connection point ---------------------------------------------------------------

        public virtual void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) { throw new NotImplementedException(); }

        public virtual void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(IBIGServer3Events).GUID)
                throw new COMException("No connection point for this interface.", unchecked((int)0x80040200));
            ppCP = _events;
        }

        // ---- events (IBIGServer3Events_Event) -----------------------------------------------

        public virtual event IBIGServer3Events_EventOperationResultEventHandler EventOperationResult;
        public virtual event IBIGServer3Events_EventAddressUpdatedEventHandler EventAddressUpdated;
        public virtual event IBIGServer3Events_EventGatewayInfoEventHandler EventGatewayInfo;
        public virtual event IBIGServer3Events_EventTreePopulatedEventHandler EventTreePopulated;
        public virtual event IBIGServer3Events_EventMasterGatewayConnectionEventHandler EventMasterGatewayConnection;
        public virtual event IBIGServer3Events_EventTreePopulatingEventHandler EventTreePopulating;
        public virtual event IBIGServer3Events_EventScenarioRunningEventHandler EventScenarioRunning;
        public virtual event IBIGServer3Events_EventGatewayDeviceConnectedEventHandler EventGatewayDeviceConnected;
        public virtual event IBIGServer3Events_EventAddressAddedEventHandler EventAddressAdded;
        public virtual event IBIGServer3Events_EventAddressReadEventHandler EventAddressRead;
        public virtual event IBIGServer3Events_EventErrorEventHandler EventError;
        public virtual event IBIGServer3Events_EventWelbeRiaClientListUpdatedEventHandler EventWelbeRiaClientListUpdated;
        public virtual event IBIGServer3Events_EventReservedAddressUpdatedEventHandler EventReservedAddressUpdated;
        public virtual event IBIGServer3Events_EventGatewayTCPConnectedEventHandler EventGatewayTCPConnected;
        public virtual event IBIGServer3Events_EventRequestedOperationsCountEventHandler EventRequestedOperationsCount;
        public virtual event IBIGServer3Events_EventAddressUpdated2EventHandler EventAddressUpdated2;
        public virtual event IBIGServer3Events_EventScenarioSynchronizedEventHandler EventScenarioSynchronized;

        private sealed class AddressUpdate
        {
            public string InstanceGUID, Address, Value, TechValue, FormattedValue, TimeStamp, HiLevelDataFormat, SourceClientGUID;
            public int NodeIndex;
            public Priority Priority;
            public UpdateCase UpdateCase;
        }
    }
}
