// Stands in for the BIGServer3 COM server's address object (AddressClass): one address of a
// gateway (instance GUID + address) as the server keeps it, with the description read from
// ADDRESSES and DEVICE_KINDS and the value last seen on the bus.
namespace BIGServer3
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class AddressClass : IAddress, Address
    {
        private readonly BIGServerClass _server;
        private readonly List<MethodItem> _methods = new List<MethodItem>();
        private readonly List<StateItem> _states = new List<StateItem>();
        private string _value = "";
        private string _previousValue = "";
        private string _hiLevelDataFormat = "";

        internal AddressClass(BIGServerClass Server, string InstanceGUID, string Address)
        {
            _server = Server;
            this.InstanceGUID = InstanceGUID ?? "";
            this.Address = Address ?? "";
            Name = this.Address;
            GatewayDataFormat = "";
            DefaultValue = "";
            Priority = Priority.prLow;
            NodeIndex = -1;
        }

        internal static AddressClass FromRow(BIGServerClass Server, DataRow Row)
        {
            AddressClass a = new AddressClass(Server, Db.Str(Row, "INSTANCEGUID", ""), Db.Str(Row, "ADDRESS", ""));
            a.Name = Db.Str(Row, "NAME", a.Address);
            a.GatewayDataFormat = Db.Str(Row, "GATEWAYDATAFORMAT", "");
            a._hiLevelDataFormat = Db.Str(Row, "DK_HILEVELDATAFORMAT", "");
            a.AddressKindDBID = Db.Int(Row, "ID_DEVICE_KIND", 0);
            a.ReadOnly = Db.Bool(Row, "READONLY", false);
            a.DefaultValue = Db.Str(Row, "DEFAULTVALUE", "");
            int priority = Db.Int(Row, "PRIORITY", (int)Priority.prLow);
            a.Priority = Enum.IsDefined(typeof(Priority), priority) ? (Priority)priority : Priority.prLow;
            foreach (string[] pair in Pairs(Db.Str(Row, "DK_METHODS", "")))
                a._methods.Add(new MethodItem(pair[0], pair[1]));
            foreach (string[] pair in Pairs(Db.Str(Row, "DK_STATES", "")))
                a._states.Add(new StateItem(pair[0], pair[1]));
            string last = Db.Str(Row, "LASTVALUE", null);
            if (last != null)
            {
                a._value = last;
                a.ValueAssigned = true;
                a.TimeStamp = Db.Str(Row, "LASTVALUE_TIMESTAMP", "");
            }
            return a;
        }

        /// <summary>The "Name=Value|Name=Value" lists of DEVICE_KINDS.METHODS and STATES.</summary>
        private static IEnumerable<string[]> Pairs(string List)
        {
            foreach (string item in (List ?? "").Split('|'))
            {
                string[] p = item.Split('=');
                if (p.Length == 2)
                    yield return p;
            }
        }

        internal static string MakeKey(string InstanceGUID, string Address)
        {
            return (InstanceGUID ?? "").Trim() + "|" + (Address ?? "").Trim();
        }

        internal string Key { get { return MakeKey(InstanceGUID, Address); } }
        internal int NodeIndex { get; set; }
        internal string TimeStamp { get; private set; }
        internal string HiLevelDataFormat { get { return _hiLevelDataFormat; } }

        internal void SetValue(string Value, Priority Priority, string HiLevelDataFormat)
        {
            _previousValue = _value;
            _value = Value ?? "";
            ValueAssigned = true;
            this.Priority = Priority;
            if (!string.IsNullOrEmpty(HiLevelDataFormat))
                _hiLevelDataFormat = HiLevelDataFormat;
            TimeStamp = DateTime.Now.ToString(BIGServerClass.TimeStampFormat, CultureInfo.InvariantCulture);
        }

        internal void TakeValue(AddressClass Other)
        {
            _value = Other._value;
            _previousValue = Other._previousValue;
            ValueAssigned = Other.ValueAssigned;
            TimeStamp = Other.TimeStamp;
        }

        // ---- Address ------------------------------------------------------------------------

        public string Address { get; private set; }
        public string InstanceGUID { get; private set; }
        public string Name { get; private set; }
        public int AddressKindDBID { get; set; }
        public object DefaultValue { get; private set; }
        public string GatewayDataFormat { get; private set; }
        public Priority Priority { get; private set; }
        public bool ReadOnly { get; private set; }
        public string Value { get { return _value; } }
        public bool ValueAssigned { get; private set; }
        public int MethodsCount { get { return _methods.Count; } }
        public int StatesCount { get { return _states.Count; } }

        /// <summary>A single state that is not bound to a fixed value: any value shows it.</summary>
        public bool SingleChangeableState { get { return _states.Count == 1 && string.IsNullOrEmpty(_states[0].Value); } }

        // ---- IAddress -----------------------------------------------------------------------

        /// <summary>Writes through the server, as its Write does for this instance and address.</summary>
        public bool Write(string Value, int Time, out long MessageID, bool UseStateAddress, string StateAddress_InstanceGUID, string StateAddress_Address, string StateValue, bool Evaluate, Priority Priority, WriteCase WriteCase)
        {
            if (ReadOnly)
            {
                MessageID = _server.NextMessageID();
                _server.RaiseError(ErrorCodes.InvalidCommand, "Address " + Address + " is read only.");
                return false;
            }
            return _server.WriteFrom(InstanceGUID, Address, Value, Time, out MessageID, Priority == Priority.prAsDefined ? this.Priority : Priority, WriteCase, _server.GUID());
        }

        public Method Methods(int iIndex) { return iIndex >= 0 && iIndex < _methods.Count ? _methods[iIndex] : null; }

        public State States(int iIndex) { return iIndex >= 0 && iIndex < _states.Count ? _states[iIndex] : null; }

        public Method GetMethodByValue(object Value, bool ReturnAskForValue)
        {
            string v = Convert.ToString(Value, CultureInfo.InvariantCulture);
            return _methods.FirstOrDefault(m => Convert.ToString(m.Value, CultureInfo.InvariantCulture) == v)
                ?? (ReturnAskForValue ? _methods.FirstOrDefault(m => string.IsNullOrEmpty(Convert.ToString(m.Value, CultureInfo.InvariantCulture))) : null);
        }

        public State GetStateByValue(object Value)
        {
            string v = Convert.ToString(Value, CultureInfo.InvariantCulture);
            return _states.FirstOrDefault(s => s.Value == v);
        }

        /// <summary>The value as shown: the name of the state it matches, or the value itself.</summary>
        public string FormattedValue(FormattedValueOptions Option) { return Format(_value, Option); }

        private string Format(string Value, FormattedValueOptions Option)
        {
            StateItem s = _states.FirstOrDefault(x => x.Value == Value);
            string name = s == null ? Value : s.Name;
            switch (Option)
            {
                case FormattedValueOptions.fvoOnlyName: return name;
                case FormattedValueOptions.fvoNameAndValue: return s == null ? Value : name + " (" + Value + ")";
                default: return Value;
            }
        }

        public bool Read(int Time, ReadFrom ReadFrom, out long MessageID, Priority Priority) { throw new NotImplementedException(); }
        public Method GetMethodByName(object Name) { throw new NotImplementedException(); }
        public State GetStateByName(object Name) { throw new NotImplementedException(); }
        public bool Refresh(object Value, int Time, out long MessageID, Priority Priority, string DestinationClientGUID) { throw new NotImplementedException(); }
        public string PreviousFormattedValue(FormattedValueOptions Option) { throw new NotImplementedException(); }
        public bool Save() { throw new NotImplementedException(); }
        public Method GetFirstWriteMethodWithValue() { throw new NotImplementedException(); }
        public Method GetAskForValueMethod() { throw new NotImplementedException(); }
        public bool AddRelationWithDevice(int DeviceID, int PropertyID, bool SendFlag) { throw new NotImplementedException(); }
        public bool RemoveRelationWithDevice(int DeviceID, int PropertyID) { throw new NotImplementedException(); }
        public void SetDefaultAddressKind() { throw new NotImplementedException(); }
        public bool WriteFromClient(string Value, int Time, out long MessageID, bool UseStateAddress, string StateAddress_InstanceGUID, string StateAddress_Address, string StateValue, bool Evaluate, Priority Priority, string ClientInstanceGUID, WriteCase WriteCase) { throw new NotImplementedException(); }
    }

    /// <summary>A method of an address (a command it offers), from DEVICE_KINDS.METHODS.</summary>
    internal sealed class MethodItem : Method
    {
        public MethodItem(string Name, object Value) { this.Name = Name; this.Value = Value; }
        public string Name { get; private set; }
        public object Value { get; private set; }
        public bool ReadedFromDB { get { return true; } }
    }

    /// <summary>A state of an address (a named value), from DEVICE_KINDS.STATES.</summary>
    internal sealed class StateItem : State
    {
        public StateItem(string Name, string Value) { this.Name = Name; this.Value = Value; }
        public string Name { get; private set; }
        public string Value { get; private set; }
    }
}
