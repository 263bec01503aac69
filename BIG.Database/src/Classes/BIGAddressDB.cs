/*
 * Maps one row of the ADDRESSES table onto a COM-visible object and writes it back to SQL Server
 * using SQL text built by concatenation. Setters fill the fields, UpdatePreviousValues copies them
 * into previous_ twins, and GetSaveChangesTraceNotes compares the two to decide whether to update
 * and what to trace. SaveChanges inserts when ID is -1 and otherwise updates with a TIMESTAMP
 * check, unless told to skip it; SaveChangesLight rewrites a subset of columns keyed by ID. Both
 * can seed send thresholds across a MODBUS_RANGE_ID and call CheckIsCounter for counter data
 * processes. Delete clears the rows that refer to the address, then the address itself.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace BIG.Database.Classes
{
    /// <summary>
    /// With ClassInterfaceType.None no class interface is generated for COM, so COM clients reach
    /// this object only through the interfaces it implements, such as IBIGAddressDB.
    /// ComVisible(true) exposes the type itself to COM.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGAddressDB : BIGAbstractClassDB, IBIGAddressDB
    {
        #region .VARIABLES

        /// <summary>
        /// CheckIsCounter creates this the first time a counter field changes and then keeps it for
        /// later saves of the same object. Nothing else in this class assigns it.
        /// </summary>
        private BIGQuery bigQuery;

        /// <summary>
        /// Address and InstanceGUID together identify the point. CheckIsCounter filters
        /// LOG_TELEGRAMS and ADDRESSES by both, and Delete joins them with AddressJoin to find the
        /// BIGLOGIC conditions that refer to this address.
        /// </summary>
        private string address = "";
        /// <summary>
        /// String setters in this class pass the incoming value through
        /// Conversion.DelphiValueToString before storing it. Setters without that call, such as
        /// ReferenceUserValue or NotReceivedNotifications, store the value unchanged.
        /// </summary>
        public string Address { set { address = BIG.Static.Conversion.DelphiValueToString(value); } get { return address; } }
        private string instanceGUID = "";
        /// <summary>
        /// Name is written inside an N'' literal, so it reaches NAME as Unicode text. It is also
        /// the second half of the trace keywords.
        /// </summary>
        private string name = "";
        public string Name { set { name = BIG.Static.Conversion.DelphiValueToString(value); } get { return name; } }
        /// <summary>
        /// Columns such as ACTIVE and DISPLAYED receive the text of bool.ToString(), 'True' or
        /// 'False', inside quotes. SQL Server converts that text when the column is bit. Other
        /// flags go through GetBitFromBoolean instead.
        /// </summary>
        private bool active;
        public bool Active { set { active = value; } get { return active; } }
        private bool displayed;
        public bool Displayed { set { displayed = value; } get { return displayed; } }

        /// <summary>
        /// Updated forces a write: both save methods run their UPDATE when this is true, even if no
        /// field differs from the snapshot. SaveChangesLight always stores UPDATED as 1, whatever
        /// this value is.
        /// </summary>
        private bool updated;
        public bool Updated { set { updated = value; } get { return updated; } }
        private bool deleted;
        public bool Deleted { set { deleted = value; } get { return deleted; } }
        /// <summary>
        /// Handle starts at -1. No SQL in this class reads or writes it, and it is not part of the
        /// change snapshot.
        /// </summary>
        private int handle = -1;
        public int Handle { set { handle = value; } get { return handle; } }
        private int idStateAddress;
        public int IDStateAddress { set { idStateAddress = value; } get { return idStateAddress; } }
        private int idAlarm;
        public int IDAlarm { set { idAlarm = value; } get { return idAlarm; } }
        private bool logRequired;
        public bool LogRequired { set { logRequired = value; } get { return logRequired; } }
        private int logOnSecondsElapsed = 0;
        public int LogOnSecondsElapsed { set { logOnSecondsElapsed = value; } get { return logOnSecondsElapsed; } }
        private double logOnValueMinChange = 0;
        public double LogOnValueMinChange { set { logOnValueMinChange = value; } get { return logOnValueMinChange; } }
        /// <summary>
        /// SEND_ON_SECONDS_ELAPSED and SEND_ON_VALUE_MIN_CHANGE are the two columns that the range
        /// defaults in the save methods fill. In the same MODBUS_RANGE_ID, rows still holding 0 get
        /// 300 seconds, and a minimum change of 0.1 for FLOAT kinds or 1 for BOOLEAN and INTEGER
        /// kinds.
        /// </summary>
        private int sendOnSecondsElapsed = 0;
        public int SendOnSecondsElapsed { set { sendOnSecondsElapsed = value; } get { return sendOnSecondsElapsed; } }
        private double sendOnValueMinChange = 0;
        public double SendOnValueMinChange { set { sendOnValueMinChange = value; } get { return sendOnValueMinChange; } }
        /// <summary>
        /// A ReadInterval above zero, together with a positive ModbusRangeID, enables those range
        /// defaults. On an update they also need READINTERVAL to appear in the change notes.
        /// </summary>
        private int readInterval;
        public int ReadInterval { set { readInterval = value; } get { return readInterval; } }
        private int automaticReadInterval;
        public int AutomaticReadInterval { set { automaticReadInterval = value; } get { return automaticReadInterval; } }
        private bool serviceRead;
        public bool ServiceRead { set { serviceRead = value; } get { return serviceRead; } }
        /// <summary>
        /// Priority is stored as quoted text through StrToSQL in SaveChanges. SaveChangesLight does
        /// not write it.
        /// </summary>
        private string priority = "";
        public string Priority { set { priority = BIG.Static.Conversion.DelphiValueToString(value); } get { return priority; } }
        /// <summary>
        /// The instanceGUID field is declared near the top, but its property is here. It is written
        /// to INSTANCEGUID and, together with Address, keys the telegram lookup and the
        /// zero-reading insert in CheckIsCounter.
        /// </summary>
        public string InstanceGUID { set { instanceGUID = BIG.Static.Conversion.DelphiValueToString(value); } get { return instanceGUID; } }
        private int idDeviceKind;
        public int IDDeviceKind { set { idDeviceKind = value; } get { return idDeviceKind; } }
        private bool readOnly;
        public bool ReadOnly { set { readOnly = value; } get { return readOnly; } }
        private int requireConfirmation;
        public int RequireConfirmation { set { requireConfirmation = value; } get { return requireConfirmation; } }
        private string relatedAddresses = "";
        public string RelatedAddresses { set { relatedAddresses = BIG.Static.Conversion.DelphiValueToString(value); } get { return relatedAddresses; } }
        /// <summary>
        /// Starts true, like its snapshot twin previous_updateByRelatedAddress, so a newly built
        /// object does not report it as changed.
        /// </summary>
        private bool updatedByRelatedAddress = true;
        public bool UpdatedByRelatedAddresses { set { this.updatedByRelatedAddress = value; } get { return updatedByRelatedAddress; } }
        /// <summary>
        /// SwResponse, InstanceGUIDSWResponse, AddressSWResponse and SWResponseCase are saved as a
        /// group to the SWRESPONSE, INSTANCEGUIDSWRESPONSE, ADDRESSSWRESPONSE and SWRESPONSECASE
        /// columns by SaveChanges. SaveChangesLight writes none of them.
        /// </summary>
        private bool swResponse;
        public bool SwResponse { set { swResponse = value; } get { return swResponse; } }
        /// <summary>
        /// RestoreCase is written by every save path, including SaveChangesLight.
        /// </summary>
        private int restoreCase;
        public int RestoreCase { set { restoreCase = value; } get { return restoreCase; } }
        private string instanceGUIDSWResponse = "";
        public string InstanceGUIDSWResponse { set { instanceGUIDSWResponse = BIG.Static.Conversion.DelphiValueToString(value); } get { return instanceGUIDSWResponse; } }
        private string addressSWResponse = "";
        public string AddressSWResponse { set { addressSWResponse = BIG.Static.Conversion.DelphiValueToString(value); } get { return addressSWResponse; } }
        private int swResponseCase;
        public int SWResponseCase { set { swResponseCase = value; } get { return swResponseCase; } }
        /// <summary>
        /// LastValue and LastValueTimeStamp are written only by the UPDATE in SaveChanges. The
        /// INSERT and SaveChangesLight leave LASTVALUE and LASTVALUE_TIMESTAMP untouched.
        /// </summary>
        private string lastValue = "";
        public string LastValue { set { lastValue = BIG.Static.Conversion.DelphiValueToString(value); } get { return lastValue; } }
        private DateTime lastValueTimeStamp = DateTime.MinValue;
        public DateTime LastValueTimeStamp { set { lastValueTimeStamp = value; } get { return lastValueTimeStamp; } }
        /// <summary>
        /// Any value of zero or less, including the default -1, is saved as NULL in
        /// ID_MEASURE_UNIT. Only positive values are written as numbers.
        /// </summary>
        private int idMeasureUnit = -1;
        public int IDMeasureUnit { set { idMeasureUnit = value; } get { return idMeasureUnit; } }
        private bool userLocked = false;
        public bool UserLocked { set { userLocked = value; } get { return userLocked; } }

        /// <summary>
        /// IsVariable is written as a bit by SaveChanges only.
        /// </summary>
        private bool isVariable = false;
        public bool IsVariable { set { this.isVariable = value; } get { return isVariable; } }

        /// <summary>
        /// Each allowed-value bound has a companion ...Null flag. While the flag is true, the save
        /// methods write NULL for that column and ignore the number. Both flags start true, so a
        /// new address has no bounds until a flag is cleared. Example: MaxAllowedValueNull = false
        /// with MaxAllowedValue = 80 writes 80 into MAX_ALLOWED_VALUE.
        /// </summary>
        private double minAllowedValue = 0;
        public double MinAllowedValue { set { this.minAllowedValue = value; } get { return minAllowedValue; } }

        /// <summary>
        /// MaxAllowedValueNull and MinAllowedValueNull each read and write the field of their own
        /// name. Only their placement next to the other field's declaration is crossed.
        /// </summary>
        private bool minAllowedValueNull = true;
        public bool MaxAllowedValueNull { set { this.maxAllowedValueNull = value; } get { return maxAllowedValueNull; } }

        private bool maxAllowedValueNull = true;
        public bool MinAllowedValueNull { set { this.minAllowedValueNull = value; } get { return minAllowedValueNull; } }

        private double maxAllowedValue = 0;
        public double MaxAllowedValue { set { this.maxAllowedValue = value; } get { return maxAllowedValue; } }

        /// <summary>
        /// The ...Log bounds follow the same NULL-flag rule. They are saved into the
        /// MAX_ALLOWED_VALUE_LOG and MIN_ALLOWED_VALUE_LOG columns.
        /// </summary>
        private double minAllowedValueLog = 0;
        public double MinAllowedValueLog { set { this.minAllowedValueLog = value; } get { return minAllowedValueLog; } }

        private bool minAllowedValueNullLog = true;
        public bool MaxAllowedValueNullLog { set { this.maxAllowedValueNullLog = value; } get { return maxAllowedValueNullLog; } }

        private bool maxAllowedValueNullLog = true;
        public bool MinAllowedValueNullLog { set { this.minAllowedValueNullLog = value; } get { return minAllowedValueNullLog; } }

        private double maxAllowedValueLog = 0;
        public double MaxAllowedValueLog { set { this.maxAllowedValueLog = value; } get { return maxAllowedValueLog; } }

        /// <summary>
        /// ReferenceUserValue and the two UserOffset strings skip DelphiValueToString. Every save
        /// path writes them as quoted text through StrToSQL.
        /// </summary>
        private string referenceUserValue = "";
        public string ReferenceUserValue
        {
            set { this.referenceUserValue = value; }
            get { return referenceUserValue; }
        }

        private string userOffsetLower = "";
        public string UserOffsetLower
        {
            set { this.userOffsetLower = value; }
            get { return userOffsetLower; }
        }

        private string userOffsetGreater = "";
        public string UserOffsetGreater
        {
            set { this.userOffsetGreater = value; }
            get { return userOffsetGreater; }
        }

        /// <summary>
        /// MaxNotReceivedTime, CheckReceivedSameValue and NotReceivedNotifications go to
        /// MAX_NOT_RECEIVED_TIME, CHECK_RECEIVED_SAME_VALUE (as a bit) and
        /// NOT_RECEIVED_NOTIFICATION. All three are also written by SaveChangesLight.
        /// </summary>
        private int maxNotReceivedTime = 0;
        public int MaxNotReceivedTime
        {
            set { this.maxNotReceivedTime = value; }
            get { return maxNotReceivedTime; }
        }

        private bool checkReceivedSameValue = false;
        public bool CheckReceivedSameValue
        {
            get
            {
                return checkReceivedSameValue;
            }

            set
            {
                checkReceivedSameValue = value;
            }
        }

        private string notReceivedNotifications = "";
        public string NotReceivedNotifications
        {
            get { return notReceivedNotifications; }
            set { notReceivedNotifications = value; }
        }
        private bool restoreAfterReset = false;
        public bool RestoreAfterReset
        {
            get
            {
                return restoreAfterReset;
            }

            set
            {
                restoreAfterReset = value;
            }
        }
        /// <summary>
        /// LogOffset is written through FloatToSQL by every save path.
        /// </summary>
        private double logOffset = 0;
        public double LogOffset
        {
            get { return logOffset; }
            set { logOffset = value; }

        }

        /// <summary>
        /// Factor starts at 1 and Offset at 0, matching their snapshot twins, so a fresh object
        /// shows no change for either. Both are written with FloatToSQL, into the bracketed
        /// [FACTOR] and [OFFSET] columns in SaveChanges.
        /// </summary>
        private double factor = 1;
        public double Factor { set { this.factor = value; } get { return factor; } }

        private double offset = 0;
        public double Offset { set { this.offset = value; } get { return offset; } }

        /// <summary>
        /// ModbusRangeID is used only as the filter for the range defaults. No SQL in this class
        /// stores it, and it is not in the snapshot.
        /// </summary>
        public int ModbusRangeID { set { modbusRangeID = value; } get { return modbusRangeID; } }
        private int modbusRangeID;

        /// <summary>
        /// NotACounter is the default and is saved as NULL in COUNTER_KIND. Any other member is
        /// written as its integer value.
        /// </summary>
        public Static.Enum.AddressesCounterKind CounterKind { set { this.counterKind = value; } get { return counterKind; } }
        private Static.Enum.AddressesCounterKind counterKind = Static.Enum.AddressesCounterKind.NotACounter;

        private string counterMaster = "";
        public string CounterMaster { set { this.counterMaster = value; } get { return counterMaster; } }

        /// <summary>
        /// FullName, the description fields, GatewayKind, the two data formats, LastTechValue and
        /// ReadIntervalForModBusRangeID are not written by any SQL here and are not tracked for
        /// changes. FullName is used by CheckIsCounter to name the data processes, the variables
        /// and the tree folder.
        /// </summary>
        private string fullName = "";
        public string FullName { set { this.fullName = BIG.Static.Conversion.DelphiValueToString(value); } get { return fullName; } }
        private string gatewayDescription = "";
        public string GatewayDescription { set { this.gatewayDescription = BIG.Static.Conversion.DelphiValueToString(value); } get { return gatewayDescription; } }
        private string measureUnitDescription = "";
        public string MeasureUnitDescription { set { this.measureUnitDescription = BIG.Static.Conversion.DelphiValueToString(value); } get { return measureUnitDescription; } }
        private string deviceKindDescription = "";
        public string DeviceKindDescription { set { this.deviceKindDescription = BIG.Static.Conversion.DelphiValueToString(value); } get { return deviceKindDescription; } }
        private int gatewayKind = 0;
        public int GatewayKind { set { this.gatewayKind = value; } get { return gatewayKind; } }

        private string hileveldataformat = "";
        public string HilevelDataFormat { set { this.hileveldataformat = BIG.Static.Conversion.DelphiValueToString(value); } get { return hileveldataformat; } }

        private string gatewaydataformat = "";
        public string GatewayDataFormat { set { this.gatewaydataformat = BIG.Static.Conversion.DelphiValueToString(value); } get { return gatewaydataformat; } }

        private string lastTechValue = "";
        public string LastTechValue { set { this.lastTechValue = BIG.Static.Conversion.DelphiValueToString(value); } get { return lastTechValue; } }

        private int readIntervalOnModbusRangeID = 0;
        public int ReadIntervalForModBusRangeID { set { this.readIntervalOnModbusRangeID = value; } get { return readIntervalOnModbusRangeID; } }

        /// <summary>
        /// IDMQTTDeviceKind and IDAPIDeviceKind default to 0. They are saved by SaveChanges, not by
        /// SaveChangesLight.
        /// </summary>
        private int idMQTTDeviceKind = 0;

        public int IDMQTTDeviceKind
        {
            get
            {
                return idMQTTDeviceKind;
            }
            set
            {
                idMQTTDeviceKind = value;
            }
        }
        private int idAPIDeviceKind = 0;

        public int IDAPIDeviceKind
        {
            get
            {
                return idAPIDeviceKind;
            }
            set
            {
                idAPIDeviceKind = value;
            }
        }

        /// <summary>
        /// IsCounter and CounterGranularity drive CheckIsCounter. When the change notes show either
        /// one changed, a save adds period-energy processing for each granularity digit while
        /// IsCounter is true. While it is false, the save deletes the variables tree node instead.
        /// </summary>
        private bool isCounter = false;
        public bool IsCounter
        {
            get
            {
                return isCounter;
            }

            set
            {
                isCounter = value;
            }
        }

        /// <summary>
        /// CounterGranularity is read as a string of decimal digits, and each digit from 1 to 5
        /// that appears switches on one period. Example: 135 switches on the cases tested for 1, 3
        /// and 5 (HOURS, WEEKS, YEARS), while 0 switches on none. SaveChangesLight does not write
        /// this column.
        /// </summary>
        private int counterGranularity = 0;
        public int CounterGranularity
        {
            get
            {
                return counterGranularity;
            }

            set
            {
                counterGranularity = value;
            }
        }




        /// <summary> 
        /// ///////////////////////////////// PREVIOUS VALUES /////////////////////////////////
        /// </summary>

        private string previous_address = "";
        /// <summary>
        /// Snapshot of the persisted fields as they stood at the last successful save or
        /// UpdatePreviousValues call. Their defaults equal the defaults of the live fields, so a
        /// newly constructed object compares as unchanged and its first save has no edits to
        /// report.
        /// </summary>
        private string previous_instanceGUID = "";
        private string previous_name = "";
        private bool previous_active;
        private bool previous_displayed;
        private int previous_idStateAddress;
        private int previous_idAlarm;
        private bool previous_logRequired;
        private int previous_logOnSecondsElapsed = 0;
        private double previous_logOnValueMinChange = 0;
        private int previous_sendOnSecondsElapsed = 0;
        private double previous_sendOnValueMinChange = 0;
        private bool previous_updated;
        private bool previous_deleted;
        private int previous_readInterval;
        private int previous_automaticReadInterval;
        private bool previous_serviceRead;
        private string previous_priority = "";
        private int previous_idDeviceKind;
        private bool previous_readOnly;
        private int previous_requireConfirmation;
        private string previous_relatedAddresses = "";
        private bool previous_swResponse;
        private string previous_instanceGUIDSWResponse = "";
        private string previous_addressSWResponse = "";
        private int previous_swResponseCase;
        private int previous_restoreCase;
        private string previous_lastValue = "";
        private DateTime previous_lastValueTimeStamp = DateTime.MinValue;
        private int previous_idMeasureUnit = -1;
        private bool previous_userLocked;
        private bool previous_isVariable;
        private double previous_minAllowedValue = 0;
        private bool previous_minAllowedValueNull = true;
        private bool previous_maxAllowedValueNull = true;
        private double previous_maxAllowedValue = 0;
        private double previous_minAllowedValueLog = 0;
        private bool previous_minAllowedValueNullLog = true;
        private bool previous_maxAllowedValueNullLog = true;
        private double previous_maxAllowedValueLog = 0;
        private string previous_referenceUserValue = "";
        private string previous_userOffsetLower = "";
        private string previous_userOffsetGreater = "";
        private bool previous_restoreAfterReset = false;
        private double previous_logOffset = 0;
        private double previous_factor = 1;
        private double previous_offset = 0;
        private bool previous_updateByRelatedAddress = true;
        private BIG.Static.Enum.AddressesCounterKind previous_counter_kind = BIG.Static.Enum.AddressesCounterKind.NotACounter;
        private string previous_counterMaster = "";
        private int previous_idMQTTDeviceKind = 0;
        private int previous_idAPIDeviceKind = 0;
        private bool previous_isCounter = false;
        private int previous_counterGranularity = 0;
        private int previous_maxNotReceivedTime = 0;
        private bool previous_checkReceivedSameValue = false;
        private string previous_notReceivedNotifications = "";

        #endregion .VARIABLES

        #region .CONSTRUCTOR

        /// <summary>
        /// COM clients need a public parameterless constructor to create the object.
        /// </summary>
        public BIGAddressDB() : base()
        {
        }

        /// <summary>
        /// Passes the connection string and the trace switch to the base class. traceActive decides
        /// whether the save and delete methods call SaveTrace.
        /// </summary>
        public BIGAddressDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {
        }
        /// <summary>
        /// Also passes a shared Logger. bigLogger is checked for null before every use here, so
        /// logging is simply skipped when none was given.
        /// </summary>
        public BIGAddressDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        #endregion .CONSTRUCTOR

        #region .OVERRIDE METHODS

        /// <summary>
        /// Copies every tracked field into its previous_ twin, which makes the current state the
        /// new baseline for GetSaveChangesTraceNotes. SaveChanges calls it after a successful
        /// write. Code that fills the properties from a database row should call it too; otherwise
        /// the first save sees every field that differs from its default as edited and traces it.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            this.previous_address = this.address;
            this.previous_instanceGUID = this.instanceGUID;
            this.previous_name = this.name;
            this.previous_active = this.active;
            this.previous_displayed = this.displayed;
            this.previous_idStateAddress = this.idStateAddress;
            this.previous_idAlarm = this.idAlarm;
            this.previous_logRequired = this.logRequired;
            this.previous_logOnSecondsElapsed = this.logOnSecondsElapsed;
            this.previous_logOnValueMinChange = this.logOnValueMinChange;
            this.previous_sendOnSecondsElapsed = this.sendOnSecondsElapsed;
            this.previous_sendOnValueMinChange = this.sendOnValueMinChange;
            this.previous_updated = this.updated;
            this.previous_deleted = this.deleted;
            this.previous_readInterval = this.readInterval;
            this.previous_serviceRead = this.serviceRead;
            this.previous_priority = this.priority;
            this.previous_idDeviceKind = this.idDeviceKind;
            this.previous_readOnly = this.readOnly;
            this.previous_requireConfirmation = this.requireConfirmation;
            this.previous_relatedAddresses = this.relatedAddresses;
            this.previous_swResponse = this.swResponse;
            this.previous_instanceGUIDSWResponse = this.instanceGUIDSWResponse;
            this.previous_addressSWResponse = this.addressSWResponse;
            this.previous_swResponseCase = this.swResponseCase;
            this.previous_restoreCase = this.restoreCase;
            this.previous_lastValue = this.lastValue;
            this.previous_lastValueTimeStamp = this.lastValueTimeStamp;
            this.previous_idMeasureUnit = this.idMeasureUnit;
            this.previous_userLocked = this.userLocked;
            this.previous_isVariable = this.isVariable;
            this.previous_automaticReadInterval = this.automaticReadInterval;
            this.previous_minAllowedValue = this.minAllowedValue;
            this.previous_maxAllowedValue = this.maxAllowedValue;         
            this.previous_minAllowedValueNull = this.minAllowedValueNull;
            this.previous_maxAllowedValueNull = this.maxAllowedValueNull;
            this.previous_minAllowedValueLog = this.minAllowedValueLog;
            this.previous_maxAllowedValueLog = this.maxAllowedValueLog;
            this.previous_minAllowedValueNullLog = this.minAllowedValueNullLog;
            this.previous_maxAllowedValueNullLog = this.maxAllowedValueNullLog;
            this.previous_referenceUserValue = this.referenceUserValue;
            this.previous_userOffsetGreater = this.userOffsetGreater;
            this.previous_userOffsetLower = this.userOffsetLower;
            this.previous_logOffset = this.logOffset;
            this.previous_restoreAfterReset = this.restoreAfterReset;
            this.previous_factor = this.factor;
            this.previous_offset = this.offset;
            this.previous_updateByRelatedAddress = this.updatedByRelatedAddress;
            this.previous_counter_kind = this.counterKind;
            this.previous_counterMaster = this.counterMaster;
            this.previous_idMQTTDeviceKind = this.idMQTTDeviceKind;
            this.previous_idAPIDeviceKind = this.idAPIDeviceKind;
            this.previous_isCounter = this.isCounter;
            this.previous_counterGranularity = this.counterGranularity;
            this.previous_maxNotReceivedTime = this.maxNotReceivedTime;
            this.previous_checkReceivedSameValue = this.checkReceivedSameValue;
            // Every field compared in GetSaveChangesTraceNotes must also be copied here. A field
            // left out of this list would be reported as changed on every save after its first
            // edit.
            this.previous_notReceivedNotifications = this.notReceivedNotifications;

        }

        /// <summary>
        /// Hook for the base class. Returns only the fields that differ from the snapshot.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);

        }
        /// <summary>
        /// Builds the change text by calling AddDifferenceToTraceNote for each field that differs
        /// from its previous_ value, or for every field when bTraceAll is true. A non-empty result
        /// is what triggers an UPDATE in the save methods. The text is searched for the labels
        /// READINTERVAL, ISCOUNTER and COUNTER_GRANULARITY, so renaming a label changes that
        /// behaviour. Example: editing only Name yields a single NAME entry.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        { 
        string traceNotes = "";
            try
            {
                // The comparisons use != on raw values. Strings compare by content and doubles
                // exactly, so any difference in a double such as Factor counts as an edit.
                if (bTraceAll || this.previous_address != this.address)
                { 
                AddDifferenceToTraceNote("ADDRESS", this.previous_address, this.address, ref traceNotes);
                }

                if (bTraceAll || this.previous_instanceGUID != this.instanceGUID)
                { 
                AddDifferenceToTraceNote("INSTANCEGUID", this.previous_instanceGUID, this.instanceGUID, ref traceNotes);
}

                if (bTraceAll || this.previous_name != this.name)
                { 
                AddDifferenceToTraceNote("NAME", this.previous_name, this.name, ref traceNotes);
}

                if (bTraceAll || this.previous_active != this.active)
                { 
                AddDifferenceToTraceNote("ACTIVE", this.previous_active, this.active, ref traceNotes);
}

                if (bTraceAll || this.previous_displayed != this.displayed)
                { 
                AddDifferenceToTraceNote("DISPLAYED", this.previous_displayed, this.displayed, ref traceNotes);
}
                if (bTraceAll || this.previous_idStateAddress != this.idStateAddress)
                { 
                // The (int), (double), (bool) and (DateTime) casts choose which
                // AddDifferenceToTraceNote overload formats the old and new values.
                AddDifferenceToTraceNote("ID_STATE_ADDRESS", (int)this.previous_idStateAddress, (int)this.idStateAddress, ref traceNotes);
}

                if (bTraceAll || this.previous_idAlarm != this.idAlarm)
                { 
                AddDifferenceToTraceNote("ID_ALARM", (int)this.previous_idAlarm, (int)this.idAlarm, ref traceNotes);
}

                if (bTraceAll || this.previous_logRequired != this.logRequired)
                { 
                AddDifferenceToTraceNote("LOGREQUIRED", this.previous_logRequired, this.logRequired, ref traceNotes);
}
                if (bTraceAll || this.previous_logOnSecondsElapsed != this.logOnSecondsElapsed)
                { 
                AddDifferenceToTraceNote("LOG_ON_SECONDS_ELAPSED", (int)this.previous_logOnSecondsElapsed, (int)this.logOnSecondsElapsed, ref traceNotes);
}

                if (bTraceAll || this.previous_logOnValueMinChange != this.logOnValueMinChange)
                { 
                AddDifferenceToTraceNote("LOG_ON_VALUE_MIN_CHANGE", (double)this.previous_logOnValueMinChange, (double)this.logOnValueMinChange, ref traceNotes);
}
                if (bTraceAll || this.previous_sendOnSecondsElapsed != this.sendOnSecondsElapsed)
                { 
                AddDifferenceToTraceNote("SEND_ON_SECONDS_ELAPSED", (int)this.previous_sendOnSecondsElapsed, (int)this.sendOnSecondsElapsed, ref traceNotes);
}

                if (bTraceAll || this.previous_sendOnValueMinChange != this.sendOnValueMinChange)
                { 
                AddDifferenceToTraceNote("SEND_ON_VALUE_MIN_CHANGE", (double)this.previous_sendOnValueMinChange, (double)this.sendOnValueMinChange, ref traceNotes);
}
                if (bTraceAll || this.previous_updated != this.updated)
                { 
                AddDifferenceToTraceNote("UPDATED", this.previous_updated, this.updated, ref traceNotes);
}
                if (bTraceAll || this.previous_deleted != this.deleted)
                { 
                AddDifferenceToTraceNote("DELETED", this.previous_deleted, this.deleted, ref traceNotes);
}

                if (bTraceAll || this.previous_readInterval != this.readInterval)
                { 
                AddDifferenceToTraceNote("READINTERVAL", (int)this.previous_readInterval, (int)this.readInterval, ref traceNotes);
}
                // AUTOMATIC_READINTERVAL contains the text READINTERVAL. A change to the automatic
                // interval alone therefore also satisfies the Contains("READINTERVAL") checks in
                // the save methods.
                if (bTraceAll || this.previous_automaticReadInterval != this.automaticReadInterval)
                {
                    AddDifferenceToTraceNote("AUTOMATIC_READINTERVAL", (int)this.previous_automaticReadInterval, (int)this.automaticReadInterval, ref traceNotes);
                }
                if (bTraceAll || this.previous_serviceRead != this.serviceRead)
                { 
                AddDifferenceToTraceNote("SERVICEREAD", this.previous_serviceRead, this.serviceRead, ref traceNotes);
}
                if (bTraceAll || this.previous_userLocked != this.userLocked)
                {
                    AddDifferenceToTraceNote("USER_LOCKED", this.previous_userLocked, this.userLocked, ref traceNotes);
                }
                if (bTraceAll || this.previous_priority != this.priority)
                { 
                AddDifferenceToTraceNote("PRIORITY", this.previous_priority, this.priority, ref traceNotes);
}

                if (bTraceAll || this.previous_idDeviceKind != this.idDeviceKind)
                { 
                AddDifferenceToTraceNote("ID_DEVICE_KIND", (int)this.previous_idDeviceKind, (int)this.idDeviceKind, ref traceNotes);
}

                if (bTraceAll || this.previous_readOnly != this.readOnly)
                { 
                AddDifferenceToTraceNote("READONLY", this.previous_readOnly, this.readOnly, ref traceNotes);
}

                if (bTraceAll || this.previous_requireConfirmation != this.requireConfirmation)
                { 
                AddDifferenceToTraceNote("REQUIRE_CONFIRMATION", (int)this.previous_requireConfirmation, (int)this.requireConfirmation, ref traceNotes);
}

                if (bTraceAll || this.previous_relatedAddresses != this.relatedAddresses)
                { 
                AddDifferenceToTraceNote("RELATED_ADDRESSES", this.previous_relatedAddresses, this.relatedAddresses, ref traceNotes);
}

                if (bTraceAll || this.previous_swResponse != this.swResponse)

                { 
                AddDifferenceToTraceNote("SWRESPONSE", this.previous_swResponse, this.swResponse, ref traceNotes);
}

                if (bTraceAll || this.previous_instanceGUIDSWResponse != this.instanceGUIDSWResponse)
                { 
                AddDifferenceToTraceNote("INSTANCEGUIDSWRESPONSE", this.previous_instanceGUIDSWResponse, this.instanceGUIDSWResponse, ref traceNotes);
}

                if (bTraceAll || this.previous_addressSWResponse != this.addressSWResponse)
                {
                AddDifferenceToTraceNote("ADDRESSESSSWRESPONSE", this.previous_addressSWResponse, this.addressSWResponse, ref traceNotes);
                }

                if (bTraceAll || this.previous_swResponseCase != this.swResponseCase)
                { 
                AddDifferenceToTraceNote("SWRESPONSECASE", (int)this.previous_swResponseCase, (int)this.swResponseCase, ref traceNotes);
}

                if (bTraceAll || this.previous_restoreCase != this.restoreCase)
                { 
                AddDifferenceToTraceNote("RESTORE_CASE", (int)this.previous_restoreCase, (int)this.restoreCase, ref traceNotes);
}

                if (bTraceAll || this.previous_lastValue != this.lastValue)
                { 
                AddDifferenceToTraceNote("LASTVALUE", this.previous_lastValue, this.lastValue, ref traceNotes);
}
                // Compares the two timestamps exactly, down to the tick.
                if (bTraceAll || this.previous_lastValueTimeStamp != this.lastValueTimeStamp)
                {
                AddDifferenceToTraceNote("LASTVALUE_TIMESTAMP", (DateTime)this.previous_lastValueTimeStamp, (DateTime)this.lastValueTimeStamp, ref traceNotes);
                }

                if (bTraceAll || this.previous_idMeasureUnit != this.idMeasureUnit)
                { 
                AddDifferenceToTraceNote("ID_MEASURE_UNIT", (int)this.previous_idMeasureUnit, (int)this.idMeasureUnit, ref traceNotes);
}

                if (bTraceAll || this.previous_isVariable != this.isVariable)
                {
                    AddDifferenceToTraceNote("IsVariable", this.previous_isVariable, this.isVariable, ref traceNotes);
                }

                if (bTraceAll || this.previous_minAllowedValue != this.minAllowedValue)
                { 
                AddDifferenceToTraceNote("MAX_ALLOWED_VALUE", (double)this.previous_minAllowedValue, (double)this.minAllowedValue, ref traceNotes);
}
                if (bTraceAll || this.previous_maxAllowedValue != this.maxAllowedValue)
                {
                    AddDifferenceToTraceNote("MIN_ALLOWED_VALUE", (double)this.previous_maxAllowedValue, (double)this.maxAllowedValue, ref traceNotes);
                }
                if (bTraceAll || this.previous_minAllowedValueNull != this.minAllowedValueNull)
                { 
                AddDifferenceToTraceNote("MAX_ALLOWED_VALUE_NULL", (bool)this.previous_minAllowedValueNull, (bool)this.minAllowedValueNull, ref traceNotes);
}
                if (bTraceAll || this.previous_maxAllowedValueNull != this.maxAllowedValueNull)
                { 
                AddDifferenceToTraceNote("MIN_ALLOWED_VALUE_NULL", (bool)this.previous_maxAllowedValueNull, (bool)this.maxAllowedValueNull, ref traceNotes);
}

                if (bTraceAll || this.previous_minAllowedValueLog != this.minAllowedValueLog)
                { 
                AddDifferenceToTraceNote("MAX_ALLOWED_VALUE_LOG", (double)this.previous_minAllowedValueLog, (double)this.minAllowedValueLog, ref traceNotes);
}
                if (bTraceAll || this.previous_maxAllowedValueLog != this.maxAllowedValueLog)
                {
                    AddDifferenceToTraceNote("MIN_ALLOWED_VALUE_LOG", (double)this.previous_maxAllowedValueLog, (double)this.maxAllowedValueLog, ref traceNotes);
                }
                if (bTraceAll || this.previous_minAllowedValueNullLog != this.minAllowedValueNullLog)
                { 
                AddDifferenceToTraceNote("MAX_ALLOWED_VALUE_NULL_LOG", (bool)this.previous_minAllowedValueNullLog, (bool)this.minAllowedValueNullLog, ref traceNotes);
}
                if (bTraceAll || this.previous_maxAllowedValueNullLog != this.maxAllowedValueNullLog)
                { 
                AddDifferenceToTraceNote("MIN_ALLOWED_VALUE_NULL_LOG", (bool)this.previous_maxAllowedValueNullLog, (bool)this.maxAllowedValueNullLog, ref traceNotes);
}

                if (bTraceAll || this.previous_maxNotReceivedTime != this.maxNotReceivedTime)
                { 
                AddDifferenceToTraceNote("MAX_NOT_RECEIVED_TIME", (int)this.previous_maxNotReceivedTime, (int)this.maxNotReceivedTime, ref traceNotes);
}

                if (bTraceAll || this.previous_checkReceivedSameValue != this.checkReceivedSameValue)
                {
                    AddDifferenceToTraceNote("CHECK_RECEIVED_SAME_VALUE", (bool)this.previous_checkReceivedSameValue, (bool)this.checkReceivedSameValue, ref traceNotes);
                }

                if (bTraceAll || this.previous_notReceivedNotifications != this.notReceivedNotifications)
                {
                    AddDifferenceToTraceNote("NOT_RECEIVED_NOTIFICATIONS", this.previous_notReceivedNotifications, this.notReceivedNotifications, ref traceNotes);
                }

                if (bTraceAll || this.previous_referenceUserValue != this.referenceUserValue)
                    AddDifferenceToTraceNote("REFERENCE_USER_VALUE", this.previous_referenceUserValue, this.referenceUserValue, ref traceNotes);

                if (bTraceAll || this.previous_userOffsetLower != this.userOffsetLower)
                    AddDifferenceToTraceNote("USER_OFFSET_LOWER", this.previous_userOffsetLower, this.userOffsetLower, ref traceNotes);

                if (bTraceAll || this.previous_userOffsetGreater != this.userOffsetGreater)
                    AddDifferenceToTraceNote("USER_OFFSET_GREATER", this.previous_userOffsetGreater, this.userOffsetGreater, ref traceNotes);

                if (bTraceAll || this.previous_logOffset != this.logOffset)
                {
                    AddDifferenceToTraceNote("LOG_OFFSET", (double)this.previous_logOffset, (double)this.logOffset, ref traceNotes);
                }
                if (bTraceAll || this.previous_restoreAfterReset != this.restoreAfterReset)
                {
                    AddDifferenceToTraceNote("RESTORE_AFTER_RESET", this.previous_restoreAfterReset, this.restoreAfterReset, ref traceNotes);
                }

                if (bTraceAll || this.previous_factor != this.factor)
                {
                    AddDifferenceToTraceNote("FACTOR", (double)this.previous_factor, (double)this.factor, ref traceNotes);
                }

                if (bTraceAll || this.previous_offset != this.offset)
                {
                    AddDifferenceToTraceNote("OFFSET", (double)this.previous_offset, (double)this.offset, ref traceNotes);
                }

                if (bTraceAll || this.previous_updateByRelatedAddress != this.updatedByRelatedAddress)
                {
                    AddDifferenceToTraceNote("UPDATED_BY_RELATED_ADDRESS", this.previous_updateByRelatedAddress, this.updatedByRelatedAddress, ref traceNotes);
                }
                if (bTraceAll || this.previous_counter_kind != this.counterKind)
                    AddDifferenceToTraceNote("COUNTER_KIND", this.previous_counter_kind, this.counterKind, ref traceNotes);

                if (bTraceAll || this.previous_counterMaster != this.counterMaster)
                    AddDifferenceToTraceNote("COUNTERMASTER", this.previous_counterMaster, this.counterMaster, ref traceNotes);

                if (bTraceAll || this.previous_idMQTTDeviceKind != this.idMQTTDeviceKind)
                    AddDifferenceToTraceNote("IDMQTTDEVICEKIND", this.previous_idMQTTDeviceKind, this.idMQTTDeviceKind, ref traceNotes);

                if (bTraceAll || this.previous_idAPIDeviceKind != this.idAPIDeviceKind)
                    AddDifferenceToTraceNote("IDAPIDEVICEKIND", this.previous_idAPIDeviceKind, this.idAPIDeviceKind, ref traceNotes);

                // The ISCOUNTER and COUNTER_GRANULARITY labels are what CheckIsCounter looks for.
                // An entry for either one is the only way that method does any work.
                if (bTraceAll || this.previous_isCounter != this.isCounter)
                    AddDifferenceToTraceNote("ISCOUNTER", this.previous_isCounter, this.isCounter, ref traceNotes);

                if (bTraceAll || this.previous_counterGranularity != this.counterGranularity)
                    AddDifferenceToTraceNote("COUNTER_GRANULARITY", this.previous_counterGranularity, this.counterGranularity, ref traceNotes);

            }
         catch (Exception ex) { 
             // Logs under code 99 with the class and method names. The exception is not rethrown,
             // so the caller gets whatever notes were built so far.
             if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }
            // An empty string means no tracked field differs, or that the first comparison threw.
            return traceNotes;
        } 



        /// <summary>
        /// Sets the trace area and section used by every SaveTrace call from this class. Category
        /// and subcategory are NONE.
        /// </summary>
        protected override void SetTraceDetails()
        { 
        this.traceArea = BIG.Static.Enum.BlackBox.Area.BIGDATABASE;
            this.traceSection = BIG.Static.Enum.BlackBox.Section.CLASS_ADDRESSES;
            this.traceCategory = BIG.Static.Enum.BlackBox.Category.NONE;
            this.traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.NONE;
            fj = "ADDRESSES";

        }
        /// <summary>
        /// Joins Address and Name with a pipe; for example, address A1 and name Hall give A1|Hall.
        /// The result is stored with each trace as search keywords.
        /// </summary>
        protected override string GetTraceKeywords()
        { 
        return this.address + "|" + this.name; 
        }   // Keywords fro search function in black box be used with warning for referential integry!!!
        /// <summary>
        /// Save ano UPDATE ADDRESSES in Data Base .
        /// Is very important to set all properties before run these method. Some propertys have TIMESTAMP, and LASTVALUE
        /// very important for manage comunication.
        /// </summary>
        /// <param name="CurrentUsernameEdit"></param>
        /// <param name="ExceptionMessage"></param>
        /// <returns></returns>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage) { 
        // Delegates with IgnoreTimeStampOnUpdate false, so an update succeeds only while the row's
        // TIMESTAMP still equals the one held by this object.
        return SaveChanges(CurrentUsernameEdit, out ExceptionMessage, false);
        }
        /// <summary>
        /// Save ano UPDATE ADDRESSES in Data Base .
        /// Is very important to set all properties before run these method. Some propertys have TIMESTAMP, and LASTVALUE
        /// very important for manage comunication.
        /// </summary>
        /// <param name="CurrentUsernameEdit"></param>
        /// <param name="IgnoreTimeStampOnUpdate"></param>
        /// <returns></returns>
        public bool SaveChanges(string CurrentUsernameEdit, bool IgnoreTimeStampOnUpdate = false)
        { 
        // Discards the error text. Callers that need it should use the overload with the out
        // parameter.
        String ExceptionMessage; 
        return this.SaveChanges(CurrentUsernameEdit, out ExceptionMessage, IgnoreTimeStampOnUpdate);
        }
        /// <summary>
        /// Main save. It inserts when ID is -1; otherwise it updates, but only when a field changed
        /// or Updated is true. The update is optimistic: its WHERE clause also requires the stored
        /// TIMESTAMP, so if another writer saved the row in the meantime, no row matches and the
        /// result is false. On success it re-reads TIMESTAMP, sets usernameEdit and refreshes the
        /// snapshot. Statements run one at a time on one connection, with no transaction.
        /// </summary>
        public bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage, bool IgnoreTimeStampOnUpdate = false)
        {
            Boolean b_returnValue = false;
            // Each call opens its own connection and closes it in finally, so the object holds no
            // open connection between calls.
            SqlConnection sqlConnection_adapter = new SqlConnection(); // we don't use SQL adapter  in order to avoid dupplicated tuple
            ExceptionMessage = "";
            try
            {
                sqlConnection_adapter.ConnectionString = this.connectionString;
                SqlCommand command = new SqlCommand();
                command.Connection = sqlConnection_adapter;
                command.CommandType = CommandType.Text;
                // Opened before the branch because both insert and update use it. If Open throws,
                // the catch returns false with the message.
                sqlConnection_adapter.Open();
                // command 1:
                string measureUnit = "NULL";
                // ID_MEASURE_UNIT is spliced in as bare text: NULL for zero or less, otherwise the
                // number. Example: -1 gives NULL, and 7 gives 7.
                if(idMeasureUnit > 0)
                    measureUnit = this.idMeasureUnit.ToString();
                // -1 marks an object that has no row yet. Delete sets ID back to -1, so a later
                // save inserts again.
                if (this.ID == -1)
                {
                    //  insert into ADDRESSES
                    command.CommandText = "SET NOCOUNT ON; INSERT INTO Addresses(ADDRESS, NAME, ACTIVE, DISPLAYED, CENTRALFUNCTION, ID_STATE_ADDRESS," +
                                                            "ID_ALARM, LOGREQUIRED, UPDATED, DELETED, READINTERVAL, SERVICEREAD, PRIORITY, INSTANCEGUID, ID_DEVICE_KIND, " +
                                                            "READONLY, REQUIRE_CONFIRMATION, RELATED_ADDRESSES, SWRESPONSE, USERNAME, TIMESTAMP, " +
                                                            "INSTANCEGUIDSWRESPONSE, ADDRESSSWRESPONSE, SWRESPONSECASE, RESTORE_CASE," +
                                                            "ID_MEASURE_UNIT, LOG_ON_VALUE_MIN_CHANGE, LOG_ON_SECONDS_ELAPSED, USER_LOCKED, " +
                                                            "SEND_ON_VALUE_MIN_CHANGE, SEND_ON_SECONDS_ELAPSED, AUTOMATIC_READINTERVAL," +
                                                            "IsVariable, LOG_OFFSET, RESTORE_AFTER_RESET, " +
                                                            "MAX_ALLOWED_VALUE, MIN_ALLOWED_VALUE, MAX_ALLOWED_VALUE_LOG, MIN_ALLOWED_VALUE_LOG, COUNTER_KIND, counterMaster, [FACTOR],[OFFSET], " +
                                                            "UPDATED_BY_RELATED_ADDRESS, IDMQTT_DEVICE_KIND, IDAPI_DEVICE_KIND, ISCOUNTER,COUNTER_GRANULARITY, " +
                                                            "MAX_NOT_RECEIVED_TIME,CHECK_RECEIVED_SAME_VALUE, NOT_RECEIVED_NOTIFICATION," +
                                                            "REFERENCE_USER_VALUE, USER_OFFSET_LOWER, USER_OFFSET_GREATER) " +
                                                            "VALUES('" + BIG.Static.Conversion.StrToSQL(this.address) + "',N'" + BIG.Static.Conversion.StrToSQL(this.name) + "','" + this.active.ToString() + "',";
                    // The values are concatenated into the SQL text. Strings pass through StrToSQL
                    // inside quotes, doubles go through FloatToSQL, and some bools use
                    // GetBitFromBoolean while others use their 'True'/'False' text.
                    // CENTRALFUNCTION is always 0, and TIMESTAMP takes the server time from
                    // GETDATE(). The value order must match the column list above one for one.
                    command.CommandText += "'" + this.displayed.ToString() + "',0," + this.idStateAddress.ToString() + "," + this.idAlarm.ToString() + ",'" +
                                                this.logRequired.ToString() + "','" + this.updated.ToString() + "','" + this.deleted.ToString() + "'," + this.readInterval.ToString() + ",'" +
                                                this.serviceRead.ToString() + "','" + BIG.Static.Conversion.StrToSQL(this.Priority) + "','" + BIG.Static.Conversion.StrToSQL(this.InstanceGUID) + "'," + this.IDDeviceKind + ",'" +
                                                this.readOnly.ToString() + "'," + this.requireConfirmation.ToString() + ",'" + BIG.Static.Conversion.StrToSQL(this.relatedAddresses) + "','" + this.swResponse.ToString() + "','" +
                                                BIG.Static.Conversion.StrToSQL(CurrentUsernameEdit) + "',GETDATE()," + "'" + BIG.Static.Conversion.StrToSQL(this.instanceGUIDSWResponse) + "','" + BIG.Static.Conversion.StrToSQL(this.addressSWResponse) + "'," +
                                                this.swResponseCase.ToString() + "," + this.restoreCase.ToString() + "," + measureUnit + ", " + BIG.Static.Conversion.FloatToSQL(this.logOnValueMinChange) + 
                                                ", " + this.logOnSecondsElapsed.ToString() + ", " + 
                                                 BIG.Static.Conversion.GetBitFromBoolean(this.userLocked) + ", " + 
                                                BIG.Static.Conversion.FloatToSQL(this.sendOnValueMinChange) + ", " + this.sendOnSecondsElapsed.ToString()  + "," + this.automaticReadInterval.ToString() + "," + BIG.Static.Conversion.GetBitFromBoolean(this.isVariable) + ", " + BIG.Static.Conversion.FloatToSQL(logOffset) + "," + BIG.Static.Conversion.GetBitFromBoolean(restoreAfterReset) + ", ";
                    // The column list ends with MAX_ALLOWED_VALUE, MIN_ALLOWED_VALUE,
                    // MAX_ALLOWED_VALUE_LOG, MIN_ALLOWED_VALUE_LOG, so these four blocks append
                    // values in that order. Each writes NULL while its flag is true.
                    if (maxAllowedValueNull == true)
                        command.CommandText += " NULL, ";
                    else
                        command.CommandText += BIG.Static.Conversion.FloatToSQL(this.maxAllowedValue) + ", ";
                    if (minAllowedValueNull == true)
                        command.CommandText += " NULL, ";
                    else
                        command.CommandText += BIG.Static.Conversion.FloatToSQL(this.minAllowedValue) + ", ";
                    if (maxAllowedValueNullLog == true)
                        command.CommandText += " NULL, ";
                    else
                        command.CommandText += BIG.Static.Conversion.FloatToSQL(this.maxAllowedValueLog) + ", ";
                    if (minAllowedValueNullLog == true)
                        command.CommandText += " NULL, ";
                    else
                        command.CommandText += BIG.Static.Conversion.FloatToSQL(this.minAllowedValueLog) + ", ";
                    // NotACounter becomes NULL in COUNTER_KIND; any other kind is written as its
                    // integer value.
                    if (counterKind == BIG.Static.Enum.AddressesCounterKind.NotACounter)
                    {
                        command.CommandText += " NULL,";
                    }
                    else
                        command.CommandText += (int)counterKind + ",";
                    // cmd is the same object as command, not a copy, so text appended through it
                    // lands in command.CommandText.
                    SqlCommand cmd = command;
                    // Completes the VALUES list and appends SELECT SCOPE_IDENTITY() in the same
                    // batch. With SET NOCOUNT ON at the start, ExecuteScalar returns the identity
                    // that this INSERT generated in this scope.
                    cmd.CommandText += "'" + BIG.Static.Conversion.StrToSQL(counterMaster) + "'," + BIG.Static.Conversion.FloatToSQL(this.factor) + "," + BIG.Static.Conversion.FloatToSQL(this.offset) + ", '" + 
                                       this.updatedByRelatedAddress.ToString() + "', " + this.idMQTTDeviceKind + ", " + this.idAPIDeviceKind + "," + BIG.Static.Conversion.GetBitFromBoolean(this.isCounter) + ", " + 
                                       this.counterGranularity + ", " + this.maxNotReceivedTime + "," + BIG.Static.Conversion.GetBitFromBoolean(this.checkReceivedSameValue) + ", '" + BIG.Static.Conversion.StrToSQL(this.notReceivedNotifications)  +
                                       "','" + BIG.Static.Conversion.StrToSQL(this.referenceUserValue) + "', '" + BIG.Static.Conversion.StrToSQL(this.userOffsetLower) + "', '" + BIG.Static.Conversion.StrToSQL(this.userOffsetGreater) +  "' ) SELECT SCOPE_IDENTITY() AS ANAID;";                   
                    // SCOPE_IDENTITY comes back as a decimal; Convert.ToInt32 turns it into the
                    // new ID.
                    this.ID = Convert.ToInt32(command.ExecuteScalar()); // we don't use command.Parameters.Add(' @NewID', SqlDbType.Int, 0, ParameterDirection.Output, false, 0, 0, 'ID', DataRowVersion.Current, null); because don't work with access
                    // The trace is saved while CommandText still holds the INSERT. Because
                    // bTraceAll is true, the notes list every field.
                    if (this.traceActive)
                    { 
                    this.SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.INS, command.CommandText, "New record ID = " + this.ID.ToString() + " " + this.GetSaveChangesTraceNotes(true));
                    }

                    // Range defaults. For every address in this MODBUS_RANGE_ID whose device kind
                    // has HILEVELDATAFORMAT FLOAT, BOOLEAN or INTEGER, a SEND_ON_VALUE_MIN_CHANGE
                    // of 0 becomes 0.1 for FLOAT and 1 for the others, and a
                    // SEND_ON_SECONDS_ELAPSED of 0 becomes 300. Only zero values are replaced, so
                    // thresholds already set are kept. The fields of this object keep their
                    // values.
                    if (this.readInterval > 0 && this.modbusRangeID > 0)
                    {
                        command.CommandText = "update ADDRESSES set SEND_ON_VALUE_MIN_CHANGE = '0.1' " + 
                            "where MODBUS_RANGE_ID = " + this.modbusRangeID + " and SEND_ON_VALUE_MIN_CHANGE = '0' and ID_DEVICE_KIND in (select id from DEVICE_KINDS where HILEVELDATAFORMAT = 'FLOAT');";
                        command.CommandText += "update ADDRESSES set SEND_ON_VALUE_MIN_CHANGE = '1' " +
                            "where MODBUS_RANGE_ID = " + this.modbusRangeID + " and SEND_ON_VALUE_MIN_CHANGE = '0' and ID_DEVICE_KIND in (select id from DEVICE_KINDS where HILEVELDATAFORMAT = 'BOOLEAN');";
                        command.CommandText += "update ADDRESSES set SEND_ON_VALUE_MIN_CHANGE = '1' " +
                            "where MODBUS_RANGE_ID = " + this.modbusRangeID + " and SEND_ON_VALUE_MIN_CHANGE = '0' and ID_DEVICE_KIND in (select id from DEVICE_KINDS where HILEVELDATAFORMAT = 'INTEGER');";
                        command.CommandText += "update ADDRESSES set SEND_ON_SECONDS_ELAPSED = 300 " +
                            "where MODBUS_RANGE_ID = " + this.modbusRangeID + " and SEND_ON_SECONDS_ELAPSED = 0 and ID_DEVICE_KIND in (select id from DEVICE_KINDS where HILEVELDATAFORMAT = 'FLOAT');";
                        command.CommandText += "update ADDRESSES set SEND_ON_SECONDS_ELAPSED = 300 " +
                            "where MODBUS_RANGE_ID = " + this.modbusRangeID + " and SEND_ON_SECONDS_ELAPSED = 0 and ID_DEVICE_KIND in (select id from DEVICE_KINDS where HILEVELDATAFORMAT = 'BOOLEAN');";
                        command.CommandText += "update ADDRESSES set SEND_ON_SECONDS_ELAPSED = 300 " +
                            "where MODBUS_RANGE_ID = " + this.modbusRangeID + " and SEND_ON_SECONDS_ELAPSED = 0 and ID_DEVICE_KIND in (select id from DEVICE_KINDS where HILEVELDATAFORMAT = 'INTEGER');";
                        command.ExecuteNonQuery();
                    }    
                        // retrieve timestamp
                        command.CommandText = "SELECT TIMESTAMP FROM Addresses WHERE ID = " + this.ID.ToString();
                    // Reads back the TIMESTAMP the server assigned, so the next update's WHERE
                    // clause can match it. The conversion uses ITCultureInfo.
                    this.timeStamp = Convert.ToDateTime(command.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                    // usernameEdit now mirrors the USERNAME that was just written.
                    this.usernameEdit = CurrentUsernameEdit;
                    // The insert path does not call CheckIsCounter. Counter setup happens only
                    // when a later update changes ISCOUNTER or COUNTER_GRANULARITY.
                    b_returnValue = true;
                }
                else
                { // Modify
                  // if timestamp NULL, search with "IS NULL"
                    string strEditFields = this.GetSaveChangesTraceNotes();
                    // With no changed field and Updated false, nothing is sent and the save counts
                    // as successful.
                    if (strEditFields.Length > 0 || this.updated)
                    {

                        // The stored TIMESTAMP goes into the WHERE clause, so the UPDATE hits the
                        // row only if nobody has saved it since this object last read it.
                        string timeStampStr = "TIMESTAMP=" + BIG.Static.Conversion.DateTimeToSQL(this.TimeStamp);
                        if (this.timeStamp == DateTime.MinValue)
                        {
                            timeStampStr = "TIMESTAMP IS NULL";
                        }


                        // IgnoreTimeStampOnUpdate picks one of the two SET lists here and, further
                        // down, a WHERE clause on ID alone. This UPDATE is the only statement in
                        // the class that writes LASTVALUE and LASTVALUE_TIMESTAMP.
                        if (IgnoreTimeStampOnUpdate)
                            command.CommandText = "UPDATE ADDRESSES SET ADDRESS='" + BIG.Static.Conversion.StrToSQL(this.address) + "', NAME=N'" + BIG.Static.Conversion.StrToSQL(this.name) + "', ACTIVE='" + this.active.ToString() + "', DISPLAYED='" + this.displayed.ToString() +
                                                "', CENTRALFUNCTION=0, ID_STATE_ADDRESS=" + this.idStateAddress.ToString() + ", ID_ALARM=" + this.idAlarm.ToString() + ", LOGREQUIRED='" + this.logRequired.ToString() +
                                                "', UPDATED='" + this.updated.ToString() + "', DELETED='" + this.deleted.ToString() + "', READINTERVAL=" + this.readInterval.ToString() + ", SERVICEREAD='" + this.serviceRead.ToString() +
                                                "', PRIORITY='" + BIG.Static.Conversion.StrToSQL(this.priority) + "', INSTANCEGUID='" + BIG.Static.Conversion.StrToSQL(this.instanceGUID) + "', ID_DEVICE_KIND=" + this.idDeviceKind.ToString() + ", READONLY='" + this.readOnly.ToString() +
                                                "', REQUIRE_CONFIRMATION=" + this.requireConfirmation.ToString() + ", RELATED_ADDRESSES='" + BIG.Static.Conversion.StrToSQL(this.relatedAddresses) + "', SWRESPONSE='" + this.swResponse.ToString() + "', USERNAME='" +
                                                 BIG.Static.Conversion.StrToSQL(CurrentUsernameEdit) + "', TIMESTAMP = GETDATE(), " + "INSTANCEGUIDSWRESPONSE='" + BIG.Static.Conversion.StrToSQL(this.instanceGUIDSWResponse) + "',ADDRESSSWRESPONSE='" + BIG.Static.Conversion.StrToSQL(this.addressSWResponse) +
                                                "',SWRESPONSECASE=" + this.swResponseCase.ToString() + ",RESTORE_CASE=" + this.restoreCase.ToString() + ",LASTVALUE='" + BIG.Static.Conversion.StrToSQL(this.lastValue) + "',LASTVALUE_TIMESTAMP="
                                                + BIG.Static.Conversion.DateTimeToSQL(this.lastValueTimeStamp) + ",ID_MEASURE_UNIT=" + measureUnit + ", LOG_ON_VALUE_MIN_CHANGE=" + BIG.Static.Conversion.FloatToSQL(this.logOnValueMinChange) + ", LOG_ON_SECONDS_ELAPSED=" + this.logOnSecondsElapsed.ToString() + ", " +
                                                "SEND_ON_VALUE_MIN_CHANGE=" + BIG.Static.Conversion.FloatToSQL(this.sendOnValueMinChange) + ", SEND_ON_SECONDS_ELAPSED=" + this.sendOnSecondsElapsed.ToString() + ", USER_LOCKED=" + BIG.Static.Conversion.GetBitFromBoolean(this.userLocked) +
                                                ",[OFFSET]=" + BIG.Static.Conversion.FloatToSQL(this.offset) + ",IsVariable=" + BIG.Static.Conversion.GetBitFromBoolean(this.isVariable) + ",AUTOMATIC_READINTERVAL=" + this.automaticReadInterval.ToString()
                                                + ",[FACTOR]=" + BIG.Static.Conversion.FloatToSQL(this.factor) + ", LOG_OFFSET=" + BIG.Static.Conversion.FloatToSQL(logOffset) + ", UPDATED_BY_RELATED_ADDRESS = " + BIG.Static.Conversion.GetBitFromBoolean(this.updatedByRelatedAddress)
                                                + ",RESTORE_AFTER_RESET = " + BIG.Static.Conversion.GetBitFromBoolean(this.restoreAfterReset) + ", counterMaster = '" + BIG.Static.Conversion.StrToSQL(this.counterMaster) + "',IDMQTT_DEVICE_KIND = " + this.idMQTTDeviceKind +
                                                ",ISCOUNTER = " + BIG.Static.Conversion.GetBitFromBoolean(this.isCounter) + ",COUNTER_GRANULARITY = " + this.counterGranularity + ",MAX_NOT_RECEIVED_TIME = " + this.maxNotReceivedTime + ",CHECK_RECEIVED_SAME_VALUE=" + BIG.Static.Conversion.GetBitFromBoolean(this.checkReceivedSameValue)
                                                + ", NOT_RECEIVED_NOTIFICATION = '" + BIG.Static.Conversion.StrToSQL(this.notReceivedNotifications)  + "', IDAPI_DEVICE_KIND = " + this.idAPIDeviceKind
                                                 +",REFERENCE_USER_VALUE='" + BIG.Static.Conversion.StrToSQL(this.referenceUserValue) + "',  USER_OFFSET_LOWER='" + BIG.Static.Conversion.StrToSQL(this.userOffsetLower) + "', USER_OFFSET_GREATER='" + BIG.Static.Conversion.StrToSQL(this.userOffsetGreater) + "'";
                        else
                            command.CommandText = "UPDATE ADDRESSES SET ADDRESS='" + BIG.Static.Conversion.StrToSQL(this.address) + "', NAME=N'" + BIG.Static.Conversion.StrToSQL(this.name) + "', ACTIVE='" + this.active.ToString() + "', DISPLAYED='" + this.displayed.ToString() +
                                                "', CENTRALFUNCTION=0, ID_STATE_ADDRESS=" + this.idStateAddress.ToString() + ", ID_ALARM=" + this.idAlarm.ToString() + ", LOGREQUIRED='" + this.logRequired.ToString() +
                                                "', UPDATED='" + this.updated.ToString() + "', DELETED='" + this.deleted.ToString() + "', READINTERVAL=" + this.readInterval.ToString() + ", SERVICEREAD='" + this.serviceRead.ToString() +
                                                "', PRIORITY='" + BIG.Static.Conversion.StrToSQL(this.priority) + "', INSTANCEGUID='" + BIG.Static.Conversion.StrToSQL(this.instanceGUID) + "', ID_DEVICE_KIND=" + this.idDeviceKind.ToString() + ", READONLY='" + this.readOnly.ToString() +
                                                "', REQUIRE_CONFIRMATION=" + this.requireConfirmation.ToString() + ", RELATED_ADDRESSES='" + BIG.Static.Conversion.StrToSQL(this.relatedAddresses) + "', SWRESPONSE='" + this.swResponse.ToString() + "', USERNAME='" +
                                                BIG.Static.Conversion.StrToSQL(CurrentUsernameEdit) + "', TIMESTAMP = GETDATE(), " + "INSTANCEGUIDSWRESPONSE='" + BIG.Static.Conversion.StrToSQL(this.instanceGUIDSWResponse) + "',ADDRESSSWRESPONSE='" + BIG.Static.Conversion.StrToSQL(this.addressSWResponse)
                                                + "',SWRESPONSECASE=" + this.swResponseCase.ToString() + ",RESTORE_CASE=" + this.restoreCase.ToString() + ",LASTVALUE='" + BIG.Static.Conversion.StrToSQL(this.lastValue) + "',LASTVALUE_TIMESTAMP="
                                                + BIG.Static.Conversion.DateTimeToSQL(this.lastValueTimeStamp) + ",ID_MEASURE_UNIT=" + measureUnit + ", LOG_ON_VALUE_MIN_CHANGE=" + BIG.Static.Conversion.FloatToSQL(this.logOnValueMinChange) + ", LOG_ON_SECONDS_ELAPSED=" + this.logOnSecondsElapsed.ToString() + ", " +
                                                "SEND_ON_VALUE_MIN_CHANGE=" + BIG.Static.Conversion.FloatToSQL(this.sendOnValueMinChange) + ", SEND_ON_SECONDS_ELAPSED=" + this.sendOnSecondsElapsed.ToString() + ", USER_LOCKED=" + BIG.Static.Conversion.GetBitFromBoolean(this.userLocked) + ",[OFFSET]="
                                                + BIG.Static.Conversion.FloatToSQL(this.offset) + ",[FACTOR]=" + BIG.Static.Conversion.FloatToSQL(this.factor) + ",IsVariable=" + BIG.Static.Conversion.GetBitFromBoolean(this.isVariable) + ",AUTOMATIC_READINTERVAL=" + this.automaticReadInterval.ToString() + ", LOG_OFFSET="
                                                + BIG.Static.Conversion.FloatToSQL(this.logOffset) + ", RESTORE_AFTER_RESET=" + BIG.Static.Conversion.GetBitFromBoolean(this.restoreAfterReset) + ", counterMaster = '" + BIG.Static.Conversion.StrToSQL(this.counterMaster) + "', IDMQTT_DEVICE_KIND = " + this.idMQTTDeviceKind + "," +
                                                "ISCOUNTER = " + BIG.Static.Conversion.GetBitFromBoolean(this.isCounter) + ",COUNTER_GRANULARITY=" + this.counterGranularity + ", IDAPI_DEVICE_KIND = " + this.idAPIDeviceKind + ",MAX_NOT_RECEIVED_TIME = " + this.maxNotReceivedTime + ",CHECK_RECEIVED_SAME_VALUE=" + BIG.Static.Conversion.GetBitFromBoolean(this.checkReceivedSameValue)
                                                + ", NOT_RECEIVED_NOTIFICATION = '" + BIG.Static.Conversion.StrToSQL(this.notReceivedNotifications) + "',REFERENCE_USER_VALUE='" + BIG.Static.Conversion.StrToSQL(this.referenceUserValue) + "',  USER_OFFSET_LOWER='" + BIG.Static.Conversion.StrToSQL(this.userOffsetLower) + "', USER_OFFSET_GREATER='" + BIG.Static.Conversion.StrToSQL(this.userOffsetGreater) + "' ";

                        // Same NULL-flag rule as the insert: each bound is written as NULL while
                        // its ...Null flag is true.
                        if (this.maxAllowedValueNull == true)
                            command.CommandText += ",MAX_ALLOWED_VALUE=NULL";
                        else
                            command.CommandText += ",MAX_ALLOWED_VALUE =" + BIG.Static.Conversion.FloatToSQL(this.maxAllowedValue);

                        if (this.minAllowedValueNull == true)
                            command.CommandText += ",MIN_ALLOWED_VALUE=NULL";
                        else
                            command.CommandText += ",MIN_ALLOWED_VALUE =" + BIG.Static.Conversion.FloatToSQL(this.minAllowedValue);

                        if (this.maxAllowedValueNullLog == true)
                            command.CommandText += ",MAX_ALLOWED_VALUE_LOG=NULL";
                        else
                            command.CommandText += ",MAX_ALLOWED_VALUE_LOG =" + BIG.Static.Conversion.FloatToSQL(this.maxAllowedValueLog);

                        if (this.minAllowedValueNullLog == true)
                            command.CommandText += ",MIN_ALLOWED_VALUE_LOG=NULL";
                        else
                            command.CommandText += ",MIN_ALLOWED_VALUE_LOG =" + BIG.Static.Conversion.FloatToSQL(this.minAllowedValueLog) + "";

                        // NotACounter is written as COUNTER_KIND=NULL; other kinds as their
                        // integer value.
                        if (counterKind == BIG.Static.Enum.AddressesCounterKind.NotACounter)
                        {
                            command.CommandText += ",COUNTER_KIND=NULL";
                        }
                        else
                            command.CommandText += ",COUNTER_KIND=" + (int)counterKind;
                        SqlCommand cmd = command;
                        // Without the timestamp check, the UPDATE matches by ID alone and
                        // overwrites whatever another writer saved.
                        if (IgnoreTimeStampOnUpdate)
                            cmd.CommandText += " WHERE ID=" + this.ID + ";";
                        else
                            cmd.CommandText += " WHERE " + timeStampStr + " AND ID=" + this.ID + ";";
                        // True only if a row matched. Zero rows means the ID is gone or the
                        // timestamp no longer matches; the snapshot then stays as it was, so a
                        // retry still sees the same edits.
                        b_returnValue = command.ExecuteNonQuery() >0;

                        // The range defaults run only when the change notes contain READINTERVAL.
                        // Both they and CheckIsCounter run even when the main UPDATE matched no
                        // row.
                        if (strEditFields.Contains("READINTERVAL") && this.readInterval > 0 && this.modbusRangeID > 0)
                        {
                            command.CommandText = "update ADDRESSES set SEND_ON_VALUE_MIN_CHANGE = '0.1' " +
                            "where MODBUS_RANGE_ID = " + this.modbusRangeID + " and SEND_ON_VALUE_MIN_CHANGE = '0' and ID_DEVICE_KIND in (select id from DEVICE_KINDS where HILEVELDATAFORMAT = 'FLOAT');";
                            command.CommandText += "update ADDRESSES set SEND_ON_VALUE_MIN_CHANGE = '1' " +
                                "where MODBUS_RANGE_ID = " + this.modbusRangeID + " and SEND_ON_VALUE_MIN_CHANGE = '0' and ID_DEVICE_KIND in (select id from DEVICE_KINDS where HILEVELDATAFORMAT = 'BOOLEAN');";
                            command.CommandText += "update ADDRESSES set SEND_ON_VALUE_MIN_CHANGE = '1' " +
                                "where MODBUS_RANGE_ID = " + this.modbusRangeID + " and SEND_ON_VALUE_MIN_CHANGE = '0' and ID_DEVICE_KIND in (select id from DEVICE_KINDS where HILEVELDATAFORMAT = 'INTEGER');";
                            command.CommandText += "update ADDRESSES set SEND_ON_SECONDS_ELAPSED = 300 " +
                                "where MODBUS_RANGE_ID = " + this.modbusRangeID + " and SEND_ON_SECONDS_ELAPSED = 0 and ID_DEVICE_KIND in (select id from DEVICE_KINDS where HILEVELDATAFORMAT = 'FLOAT');";
                            command.CommandText += "update ADDRESSES set SEND_ON_SECONDS_ELAPSED = 300 " +
                                "where MODBUS_RANGE_ID = " + this.modbusRangeID + " and SEND_ON_SECONDS_ELAPSED = 0 and ID_DEVICE_KIND in (select id from DEVICE_KINDS where HILEVELDATAFORMAT = 'BOOLEAN');";
                            command.CommandText += "update ADDRESSES set SEND_ON_SECONDS_ELAPSED = 300 " +
                                "where MODBUS_RANGE_ID = " + this.modbusRangeID + " and SEND_ON_SECONDS_ELAPSED = 0 and ID_DEVICE_KIND in (select id from DEVICE_KINDS where HILEVELDATAFORMAT = 'INTEGER');";
                            command.ExecuteNonQuery();
                        }
                        // Passes the same command, so CheckIsCounter's statements reuse this open
                        // connection. An exception thrown inside it reaches the catch below, and
                        // the method returns false even though the UPDATE has already been
                        // applied.
                        CheckIsCounter(strEditFields, ref command,CurrentUsernameEdit);
                        // By now CommandText holds the last statement run. That is the main UPDATE
                        // only if neither the range defaults nor CheckIsCounter replaced it.
                        if (this.traceActive) {
                        this.SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.UPD, command.CommandText, strEditFields);
                    }
                        if (b_returnValue)
                        { // Retrieve new TimeStamp
                            command.CommandText = "SELECT TIMESTAMP FROM ADDRESSES WHERE ID = " + this.ID;
                            // The fresh TIMESTAMP becomes the value that the next optimistic
                            // update must match.
                            this.timeStamp = Convert.ToDateTime(command.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                            this.usernameEdit = CurrentUsernameEdit;
                            b_returnValue = true;
                        }
                    }
                    else {
                        // Nothing needed writing, so the save reports success.
                        b_returnValue = true;
                    }
                }

                // set previous values to the current ones

                if (b_returnValue)
                    this.UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // Any failure lands here, including one rethrown by CheckIsCounter. It is logged
                // under code 99 and its message is returned through ExceptionMessage.
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                b_returnValue = false;
            }
            finally
            {
                // Closes the connection whether or not an exception occurred.
                if (sqlConnection_adapter != null  && sqlConnection_adapter.State != ConnectionState.Closed) sqlConnection_adapter.Close();
            }
            return b_returnValue;
        }


        /// <summary>
        /// Ańade el Addres como counter en caso de que sea necesario o elimina en caso contrario
        /// </summary>
        /// <param name="editFields"></param>
        /// <param name="command"></param>
        private void CheckIsCounter(string editFields,ref SqlCommand command, string CurrentUsernameEdit)
        {
            // Does nothing unless the change notes mention ISCOUNTER or COUNTER_GRANULARITY. Its
            // statements run either through command, on the caller's open connection, or through
            // bigQuery, which is built from ConnectionString. Exceptions are rethrown unchanged to
            // the calling save method.
            try
            {
                if (editFields.Contains("ISCOUNTER") || editFields.Contains("COUNTER_GRANULARITY"))
                {
                    // Built on first use and kept in the field for later saves of this object.
                    if (this.bigQuery == null)
                        this.bigQuery = new BIGQuery(this.ConnectionString);
                    // Looks up the PeriodEnergies folder node once, for both branches. Adding uses
                    // it as the parent of the per-address folder; removing uses it as a search
                    // key.
                    int idVariablesFolder = this.bigQuery.GetVariablesFolderTreeNodeID("PeriodEnergies", "PeriodEnergies");
                    // The counter is on, or its granularity changed while on. This branch ensures
                    // a zero reading exists, then adds one data process per selected period.
                    if (isCounter == true)
                    {
                        if (bigQuery != null)
                        {
                            // Verifica e eventualmente inserisce il record di azzeramento su LOG_TELEGRAMS
                            List<HistoryTelegram> lstHistoryTelegram;                            
                            // Looks for any LOG_TELEGRAMS row for this address and instance
                            // stamped at or before 23:59 on the last day of the previous year.
                            // When the call returns false, it inserts a row with STATE '0' at that
                            // instant, taking names from ADDRESSES, TREENODES and GATEWAYS.
                            // Because the joins are inner, nothing is inserted when the address
                            // lacks a tree node or gateway row.
                            if (!bigQuery.GetTelegramsHistoryByWhereClause(" LOG_TELEGRAMS.[ADDRESS] = '" + BIG.Static.Conversion.StrToSQL(this.address) + 
                                "' AND LOG_TELEGRAMS.INSTANCEGUID = '" + BIG.Static.Conversion.StrToSQL(this.instanceGUID) +
                                "' AND LOG_DATETIME <= " + BIG.Static.Conversion.DateTimeToSQL(new DateTime((DateTime.Now.Year-1), 12, 31, 23, 59, 00)), out lstHistoryTelegram))
                            {
                                // The inserted row carries UPDATECASE 1, ManualInserted 0, IDUSER
                                // -1 and a TIMESTAMP from GETDATE(). The year is recomputed from
                                // DateTime.Now in the same way as in the lookup above.
                                bigQuery.ExecuteNonQueryRequest("INSERT INTO [LOG_TELEGRAMS] ([ADDRESS]\r\n" +
                                                                "                                              ,[DESCRIPTION_ADDRESS]\r\n" +
                                                                "                                              ,[INSTANCEGUID]\r\n" +
                                                                "                                              ,[DESCRIPTION_GATEWAY]\r\n" +
                                                                "                                              ,[STATE]\r\n" +
                                                                "                                              ,[LOG_DATETIME]\r\n" +
                                                                "                                              ,[UPDATECASE]\r\n" +
                                                                "                                              ,[DESCRIPTION_ADDRESS_FULL]                                              \r\n" +
                                                                "                                              ,[ID_DEVICE_KIND]\r\n" +
                                                                "                                              ,[USERNAME]\r\n" +
                                                                "                                              ,[TIMESTAMP]\r\n" +
                                                                "                                              ,[ManualInserted]\r\n" +
                                                                "                                              ,[IDUSER])  \r\n" +
                                                                "                                            SELECT ADDRESSES.ADDRESS, ADDRESSES.NAME, ADDRESSES.INSTANCEGUID, GATEWAYS.[DESCRIPTION],\r\n" +
                                                                "                                            '0', " + BIG.Static.Conversion.DateTimeToSQL(new DateTime((DateTime.Now.Year-1), 12, 31, 23, 59, 00)) + ", 1, TREENODES.[FULL_NAME], ADDRESSES.ID_DEVICE_KIND, 'OMNIA', GETDATE(), 0, -1 FROM ADDRESSES\r\n" +
                                                                "                                            INNER JOIN TREENODES ON TREENODES.ID_ADDRESS = ADDRESSES.ID\r\n" +
                                                                "                                            INNER JOIN GATEWAYS ON GATEWAYS.INSTANCEGUID = ADDRESSES.INSTANCEGUID\r\n" +
                                                                "                                            WHERE ADDRESSES.ADDRESS = '" + BIG.Static.Conversion.StrToSQL(this.address) + 
                                                                "' AND ADDRESSES.INSTANCEGUID = '" + BIG.Static.Conversion.StrToSQL(this.instanceGUID) + "'");
                            }
                            // Each case sets suffix, which is appended to FullName for the process
                            // and variable names. Example: FullName Meter 1 gives Meter 1 (day).
                            string suffix = ""; 
                            // i runs from 1 to 5 and is cast to Time_UM to pick a case. The same i
                            // is stored in Range_UM of the new process.
                            for (int i = 1; i <= 5; i++)
                            {
                                bool createData = false;
                                switch ((BIG.Static.Enum.Time_UM)i)
                                {
                                    case BIG.Static.Enum.Time_UM.HOURS:
                                        // The digit test works on the decimal text of
                                        // CounterGranularity, so order and repeats do not matter:
                                        // 21 and 12 both select the HOURS and DAYS cases.
                                        createData = this.counterGranularity.ToString().Contains(1.ToString());
                                        suffix = "(hour)";
                                        break;
                                    case BIG.Static.Enum.Time_UM.DAYS:
                                        createData = this.counterGranularity.ToString().Contains(2.ToString());
                                        suffix = "(day)";
                                        break;
                                    case BIG.Static.Enum.Time_UM.WEEKS:
                                        createData = this.counterGranularity.ToString().Contains(3.ToString());
                                        suffix = "(week)";
                                        break;
                                    case BIG.Static.Enum.Time_UM.MONTHS:
                                        createData = this.counterGranularity.ToString().Contains(4.ToString());
                                        suffix = "(month)";
                                        break;
                                    case BIG.Static.Enum.Time_UM.YEARS:
                                        createData = this.counterGranularity.ToString().Contains(5.ToString());
                                        suffix = "(year)";
                                        break;
                                }
                                // Each selected period gets a new DATA_PROCESS row. It is active
                                // and updated, with Range 1 and Range_UM = i, tied to this address
                                // through ObjectKind Address and ObjectID. It uses the Increment
                                // function and KIND 1, and its OUTPUT_VARIABLE is empty until
                                // filled below. No existing row is searched for first.
                                if (createData == true)
                                {
                                    // Get data_process
                                    command.CommandText = "SET NOCOUNT ON; INSERT INTO DATA_PROCESS ([Name],[Active],[Updated],[Deleted],[Range],[Range_UM],[ObjectKind],[ObjectID],[Address],"+
                                                                                                    "[InstanceGUID],[Function],[Function_Ignore_MinValue],[Function_Ignore_MaxValue],[USERNAME],[TIMESTAMP],[ADDRESSES_READINTERVAL]," +
                                                                                                    "[OUTPUT_VARIABLE],[RepeatElaboration_WithoutValue], [KIND]) VALUES ('" + BIG.Static.Conversion.StrToSQL(this.fullName + " " + suffix) + "',1,1,0,1," + (int)i + "," +
                                                                                                    (int)BIG.Static.Enum.RangeObjectKind.Address + "," + this.ID.ToString() + ",'" + BIG.Static.Conversion.StrToSQL(this.address) + "','" + BIG.Static.Conversion.StrToSQL(this.instanceGUID) + "'," + ((int)BIG.Static.Enum.BigFunction.Increment) +
                                                                                                    ",0,0,'" + BIG.Static.Conversion.StrToSQL(CurrentUsernameEdit) + "',GETDATE(),0,'',0, "+1+")"+
                                                                                                    "  SELECT SCOPE_IDENTITY() AS ANAID;";
                                    // SCOPE_IDENTITY in the same batch gives the new process ID,
                                    // which forms the variable address PeriodEnergy/<id>/Value.
                                    int data_Process_Id = Convert.ToInt32(command.ExecuteScalar());
                                    //Genric float Var
                                    List<BIGDeviceKindDB> periodEnergyoutKind;
                                    // The output variable needs a device kind on the virtual
                                    // gateway kind, named Generico, with FLOAT format; the first
                                    // match is used. If the lookup returns false, only a log line
                                    // is written, and this period keeps a process with no output
                                    // variable.
                                    if(bigQuery.GetDeviceKindByWhereClause("[GATEWAY_KIND]=" + ((int)BIG.Static.Enum.GatewayKind.GATEWAY_KIND_VIRTUAL).ToString() + " AND Name = 'Generico' AND [HILEVELDATAFORMAT] = 'FLOAT'", out periodEnergyoutKind) == true)
                                    {
                                        BIGDeviceKindDB variablesKind = periodEnergyoutKind[0];

                                        BIGAddressDB varAddress;
                                        // Gets the tree node ID of a folder named after FullName
                                        // under the PeriodEnergies folder, passing this address's
                                        // ID. The new variable is placed under that node.
                                        int varTreeNodeID = bigQuery.GetVariablesFolderTreeNodeID(this.fullName, this.fullName, idVariablesFolder, ID, ID);
                                        // Creates the variable only when no address
                                        // PeriodEnergy/<id>/Value exists under the fixed instance
                                        // GUID used here. It then marks the variable LOGREQUIRED
                                        // and writes its address into the process's
                                        // OUTPUT_VARIABLE, which links the two.
                                        if (bigQuery.GetAddressByInstanceGUIDAndAddress("PeriodEnergy/" + data_Process_Id.ToString() + "/Value", "22222222-2222-2222-2222-222222222222", out varAddress) == false)
                                        {
                                            bigQuery.CreateVariableAddress("PeriodEnergy", data_Process_Id.ToString(), "Value", this.fullName + " " + suffix, variablesKind.ID,
                                               "22222222-2222-2222-2222-222222222222", true, varTreeNodeID, "PeriodEnergies." + this.fullName, false);
                                            // This UPDATE matches by the ADDRESS text alone, not
                                            // by instance GUID.
                                            command.CommandText = "UPDATE ADDRESSES SET [LOGREQUIRED] = 1 WHERE ADDRESS = 'PeriodEnergy/" + data_Process_Id.ToString() + "/Value'";
                                            command.ExecuteNonQuery();
                                            command.CommandText = "UPDATE DATA_PROCESS SET [OUTPUT_VARIABLE] = 'PeriodEnergy/"+data_Process_Id.ToString()+"/Value' WHERE ID = "+ data_Process_Id.ToString();
                                            command.ExecuteNonQuery();
                                        }
                                    }
                                    else
                                    {
                                        if (bigLogger != null) bigLogger.Log(5, "SaveChanges: device kind 'Float' for gateway Omnia not present!");
                                    }                              
                                }
                                
                            }
                            
                        }
                        else
                        {
                            if (bigLogger != null) bigLogger.Log(5, "SaveChanges: BIGQuery == null!");
                        }
                    }
                    else
                    {
                        // The counter is off. This branch deletes, through BIGTreeNodeDB.Delete,
                        // the node found under the variables folder by the fixed instance GUID,
                        // this address's ID and FullName. The DATA_PROCESS rows created earlier
                        // are not touched here.
                        BIGTreeNodeDB node;
                        if (bigQuery.GetTreeNodeByNodeNameAndHandle("22222222-2222-2222-2222-222222222222", this.ID, this.fullName, idVariablesFolder, true,out node) == true)
                        {
                            node.Delete(CurrentUsernameEdit);
                        }
                        else
                        {
                            // A missing node is only logged, and the save goes on.
                            if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, "CheckIsCounter - Node not found!");
                        }
                    }
                }
            }
            catch (Exception)
            {

                // Rethrows with the original stack. The calling save method's catch logs the error
                // and returns false.
                throw;
            }
        }
        /// <summary>
        /// Narrower update for an existing row. It writes a fixed subset: intervals, thresholds,
        /// device kind, measure unit, factor, offset, counter master and flag, bounds and the
        /// not-received settings. It always sets UPDATED to 1 and matches by ID only, never by
        /// TIMESTAMP. For ID -1 nothing is written and the result is false.
        /// </summary>
        public bool SaveChangesLight(string CurrentUsernameEdit, out string ExceptionMessage, bool IgnoreTimeStampOnUpdate = false)
        {
            Boolean b_returnValue = false;
            // Same connection handling as SaveChanges: a fresh connection per call, closed in
            // finally.
            SqlConnection sqlConnection_adapter = new SqlConnection(); // we don't use SQL adapter  in order to avoid dupplicated tuple
            ExceptionMessage = "";
            // Declared outside the branch because the range defaults and CheckIsCounter below read
            // it. For ID -1 it stays empty, so neither does anything.
            string strEditFields = "";
            try
            {
                sqlConnection_adapter.ConnectionString = this.connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = sqlConnection_adapter;
                cmd.CommandType = CommandType.Text;
                sqlConnection_adapter.Open();
                // command 1:
                string measureUnit = "NULL";
                if (idMeasureUnit > 0)
                    measureUnit = this.idMeasureUnit.ToString();
                // Only existing rows are handled. An object with ID -1 skips straight to the
                // snapshot refresh and returns false.
                if (this.ID != -1)
                {

                    strEditFields = this.GetSaveChangesTraceNotes();
                    // Same gate as SaveChanges: some field changed, or Updated is true.
                    if (strEditFields.Length > 0 || this.updated)
                    {

                        // Columns left out here, such as ADDRESS, NAME, ACTIVE, LASTVALUE,
                        // COUNTER_GRANULARITY and the MQTT and API kinds, keep their database
                        // values. The snapshot below is still refreshed from this object, so a
                        // later SaveChanges no longer sees those fields as edited unless Updated
                        // is set.
                        cmd.CommandText = "UPDATE ADDRESSES SET  LOGREQUIRED='" + this.logRequired.ToString() + 
                                          "', UPDATED='1', READINTERVAL=" + this.readInterval.ToString() + 
                                          ", SERVICEREAD='" + this.serviceRead.ToString() +
                                          "', USERNAME='" + BIG.Static.Conversion.StrToSQL(CurrentUsernameEdit) + "', TIMESTAMP = GETDATE(),  RESTORE_CASE=" + this.restoreCase.ToString() + ", " +
                                          " ID_DEVICE_KIND=" + this.idDeviceKind.ToString() + ",ID_MEASURE_UNIT=" + measureUnit + ", LOG_ON_VALUE_MIN_CHANGE=" + BIG.Static.Conversion.FloatToSQL(this.logOnValueMinChange) + ", LOG_ON_SECONDS_ELAPSED=" + this.logOnSecondsElapsed.ToString() + ", " +
                                          "SEND_ON_VALUE_MIN_CHANGE=" + BIG.Static.Conversion.FloatToSQL(this.sendOnValueMinChange) + ", SEND_ON_SECONDS_ELAPSED=" + this.sendOnSecondsElapsed.ToString() + 
                                          ",AUTOMATIC_READINTERVAL=" + this.automaticReadInterval.ToString()+", CounterMaster = '" + BIG.Static.Conversion.StrToSQL(counterMaster) + 
                                          "',  FACTOR = " + BIG.Static.Conversion.FloatToSQL(this.factor) + ", offset = " + BIG.Static.Conversion.FloatToSQL(this.offset) + ",  ISCOUNTER = " + BIG.Static.Conversion.GetBitFromBoolean(this.isCounter) +
                                          ", LOG_OFFSET=" + BIG.Static.Conversion.FloatToSQL(logOffset) + ", RESTORE_AFTER_RESET = " + BIG.Static.Conversion.GetBitFromBoolean(this.restoreAfterReset) 
                                          + ", ADDRESSES.REFERENCE_USER_VALUE='" + BIG.Static.Conversion.StrToSQL(this.referenceUserValue) + "', ADDRESSES.USER_OFFSET_LOWER='" + BIG.Static.Conversion.StrToSQL(this.userOffsetLower) + "', ADDRESSES.USER_OFFSET_GREATER='" + BIG.Static.Conversion.StrToSQL(this.userOffsetGreater)+"' ";

                        // Same NULL-flag rule as in SaveChanges for the four bounds.
                        if (this.maxAllowedValueNull == true)
                            cmd.CommandText += ",MAX_ALLOWED_VALUE = null";
                        else
                            cmd.CommandText += ",MAX_ALLOWED_VALUE =" + BIG.Static.Conversion.FloatToSQL(this.maxAllowedValue);

                        if (this.minAllowedValueNull == true)
                            cmd.CommandText += ",MIN_ALLOWED_VALUE =null";
                        else
                            cmd.CommandText += ",MIN_ALLOWED_VALUE =" + BIG.Static.Conversion.FloatToSQL(this.minAllowedValue);

                        if (this.maxAllowedValueNullLog == true)
                            cmd.CommandText += ",MAX_ALLOWED_VALUE_LOG = null";
                        else
                            cmd.CommandText += ",MAX_ALLOWED_VALUE_LOG =" + BIG.Static.Conversion.FloatToSQL(this.maxAllowedValueLog);

                        if (this.minAllowedValueNullLog == true)
                            cmd.CommandText += ",MIN_ALLOWED_VALUE_LOG =null";
                        else
                            cmd.CommandText += ",MIN_ALLOWED_VALUE_LOG =" + BIG.Static.Conversion.FloatToSQL(this.minAllowedValueLog);

                        // NotACounter is written as NULL; any other kind as its integer value.
                        if (counterKind == BIG.Static.Enum.AddressesCounterKind.NotACounter)
                        {
                            cmd.CommandText += ",COUNTER_KIND = null";
                        }
                        else
                            cmd.CommandText += ",COUNTER_KIND = " + (int)counterKind;
                        
                        // Finishes the SET list and closes the statement with WHERE ID, without a
                        // TIMESTAMP check.
                        cmd.CommandText += ", MAX_NOT_RECEIVED_TIME = " + this.maxNotReceivedTime + ",CHECK_RECEIVED_SAME_VALUE=" 
                                        + BIG.Static.Conversion.GetBitFromBoolean(this.checkReceivedSameValue) + ", NOT_RECEIVED_NOTIFICATION='" 
                                        + BIG.Static.Conversion.StrToSQL(this.notReceivedNotifications) + "' WHERE ID=" + this.ID + ";";
                        // True only if the row with this ID still exists.
                        b_returnValue = cmd.ExecuteNonQuery() > 0;                        

                        // Here CommandText still holds this UPDATE, so the trace records it with
                        // the changed-field notes.
                        if (this.traceActive)
                        {
                            this.SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.UPD, cmd.CommandText, strEditFields);
                        }

                        if (b_returnValue)
                        { // Retrieve new TimeStamp
                            cmd.CommandText = "SELECT TIMESTAMP FROM ADDRESSES WHERE ID = " + this.ID;
                            // Re-reads the server TIMESTAMP so that a later SaveChanges with the
                            // timestamp check can match the row.
                            this.timeStamp = Convert.ToDateTime(cmd.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                            this.usernameEdit = CurrentUsernameEdit;
                            b_returnValue = true;
                        }
                    }
                    else
                    {
                        // Nothing changed and Updated is false, so no UPDATE is sent.
                        b_returnValue = true;
                    }

                    // These follow-ups sit outside the changed-fields gate, but they still depend
                    // on the notes: READINTERVAL (or AUTOMATIC_READINTERVAL) for the range
                    // defaults, and ISCOUNTER or COUNTER_GRANULARITY for CheckIsCounter. Their
                    // values and effects are the same as in SaveChanges.
                    if (strEditFields.Contains("READINTERVAL") && this.readInterval > 0 && this.modbusRangeID > 0)
                    {
                        cmd.CommandText = "update ADDRESSES set SEND_ON_VALUE_MIN_CHANGE = '0.1' " +
                        "where MODBUS_RANGE_ID = " + this.modbusRangeID + " and SEND_ON_VALUE_MIN_CHANGE = '0' and ID_DEVICE_KIND in (select id from DEVICE_KINDS where HILEVELDATAFORMAT = 'FLOAT');";
                        cmd.CommandText += "update ADDRESSES set SEND_ON_VALUE_MIN_CHANGE = '1' " +
                            "where MODBUS_RANGE_ID = " + this.modbusRangeID + " and SEND_ON_VALUE_MIN_CHANGE = '0' and ID_DEVICE_KIND in (select id from DEVICE_KINDS where HILEVELDATAFORMAT = 'BOOLEAN');";
                        cmd.CommandText += "update ADDRESSES set SEND_ON_VALUE_MIN_CHANGE = '1' " +
                            "where MODBUS_RANGE_ID = " + this.modbusRangeID + " and SEND_ON_VALUE_MIN_CHANGE = '0' and ID_DEVICE_KIND in (select id from DEVICE_KINDS where HILEVELDATAFORMAT = 'INTEGER');";
                        cmd.CommandText += "update ADDRESSES set SEND_ON_SECONDS_ELAPSED = 300 " +
                            "where MODBUS_RANGE_ID = " + this.modbusRangeID + " and SEND_ON_SECONDS_ELAPSED = 0 and ID_DEVICE_KIND in (select id from DEVICE_KINDS where HILEVELDATAFORMAT = 'FLOAT');";
                        cmd.CommandText += "update ADDRESSES set SEND_ON_SECONDS_ELAPSED = 300 " +
                            "where MODBUS_RANGE_ID = " + this.modbusRangeID + " and SEND_ON_SECONDS_ELAPSED = 0 and ID_DEVICE_KIND in (select id from DEVICE_KINDS where HILEVELDATAFORMAT = 'BOOLEAN');";
                        cmd.CommandText += "update ADDRESSES set SEND_ON_SECONDS_ELAPSED = 300 " +
                            "where MODBUS_RANGE_ID = " + this.modbusRangeID + " and SEND_ON_SECONDS_ELAPSED = 0 and ID_DEVICE_KIND in (select id from DEVICE_KINDS where HILEVELDATAFORMAT = 'INTEGER');";
                        cmd.ExecuteNonQuery();
                    }

                    // Reuses cmd and its connection. A rethrown exception makes this method return
                    // false after the UPDATE has already been applied.
                    CheckIsCounter(strEditFields, ref cmd, CurrentUsernameEdit);
                }                

                // set previous values to the current ones

                this.UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // Errors, including those rethrown by CheckIsCounter, are logged under code 99 and
                // returned through ExceptionMessage. The snapshot is not refreshed in this case.
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;

                b_returnValue = false;
            }
            finally
            {
                // Closes the connection whether or not an exception occurred.
                if (sqlConnection_adapter != null && sqlConnection_adapter.State != ConnectionState.Closed) sqlConnection_adapter.Close();
            }
            return b_returnValue;
        }

        /// <summary>
        /// Delete Address from database: 
        ///     1. Delete all childs references to  ADDRESSES_DEVICES refer with this address
        ///     2. Delete all childs references to ENVIRONMENT_ADDRESSES refer with this adddress
        ///     3. Delete parent reference in table Addresses
        /// </summary>
        /// <param name="CurrentUsernameEdit">id user modificate, used in knowing modification tracing</param>
        /// <returns>true when the address has been removed</returns>
        public override bool Delete(string CurrentUsernameEdit)
        {
            // The cleanup statements run one by one on a fresh connection, with no transaction. If
            // one throws, those already executed stay applied, ID is kept, and the method returns
            // false.
            bool returnValue = false;
            SqlConnection sqlConnection_adapter = new SqlConnection(); // we don't use SQL adapter  in order to avoid duplicated tuple
            try
            {
                sqlConnection_adapter.ConnectionString = this.connectionString;
                SqlCommand command = new SqlCommand();
                command.Connection = sqlConnection_adapter;
                command.CommandType = CommandType.Text;
                sqlConnection_adapter.Open();

                //Adapta la condizione del biglogic
                command.CommandText = "UPDATE BIGLOGICS SET Updated = 1, LOGICFUNCTION = '' WHERE ID in (SELECT ID_BIGLOGIC FROM BIGLOGIC_CONDITIONS WHERE (Operand1_Kind = " + ((int)BIG.Static.Enum.BIGLogicOperandKind.ObjectAddress).ToString() + 
                                        " and Operand1 = '" + BIG.Static.Conversion.StrToSQL(BIG.Static.BIG.AddressJoin(this.Address, this.InstanceGUID)) + "') or (Operand2_Kind = " +
                                        ((int)BIG.Static.Enum.BIGLogicOperandKind.ObjectAddress).ToString() + " and Operand2 = '" + BIG.Static.Conversion.StrToSQL(BIG.Static.BIG.AddressJoin(this.Address, this.InstanceGUID)) + "'))"; 
                // This UPDATE must run before the conditions are deleted, because its subquery
                // finds the affected BIGLOGICS through BIGLOGIC_CONDITIONS rows whose operand 1 or
                // 2 is of kind ObjectAddress and equals AddressJoin(Address, InstanceGUID). Those
                // logics get Updated = 1 and an empty LOGICFUNCTION.
                command.ExecuteNonQuery();

                command.CommandText = "DELETE FROM BIGLOGIC_CONDITIONS WHERE (Operand1_Kind = " + ((int)BIG.Static.Enum.BIGLogicOperandKind.ObjectAddress).ToString() +
                                        " and Operand1 = '" + BIG.Static.Conversion.StrToSQL(BIG.Static.BIG.AddressJoin(this.address, this.instanceGUID)) + "') or (Operand2_Kind = " +
                                        ((int)BIG.Static.Enum.BIGLogicOperandKind.ObjectAddress).ToString() + " and Operand2 = '" + BIG.Static.Conversion.StrToSQL(BIG.Static.BIG.AddressJoin(this.address, this.instanceGUID)) + "')"; 
                // Removes the conditions that referred to this address through either operand.
                command.ExecuteNonQuery();

                //Delete from Profiling
                command.CommandText = "DELETE FROM USERGROUPS_TREENODES WHERE ID_TREENODE IN (SELECT ID FROM TREENODES WHERE ID_ADDRESS=" + this.ID + ")";
                // Group and user permissions on this address's tree nodes are deleted before
                // TREENODES itself, because both subqueries read the node IDs from TREENODES.
                command.ExecuteNonQuery();

                command.CommandText = "DELETE FROM USERS_TREENODES WHERE ID_TREENODE IN (SELECT ID FROM TREENODES WHERE ID_ADDRESS=" + this.ID + ")";
                command.ExecuteNonQuery();
                //Delete from Gerarchia Impianti

                command.CommandText = "DELETE FROM TREENODES WHERE ID_ADDRESS=" + this.ID;
                // Removes every tree node bound to this address by ID_ADDRESS.
                command.ExecuteNonQuery();
                //Delete from virtualpVisionEnvironments
                command.CommandText = "DELETE FROM ENVIRONMENT_ADDRESSES WHERE ID_ADDRESS=" + this.ID;
                command.ExecuteNonQuery();

                //Delete from ADDRESSES_DEVICES
                command.CommandText = "DELETE FROM ADDRESSES_DEVICES WHERE ID_ADDRESS=" + this.ID;
                // Clears the device links that refer to this address.
                command.ExecuteNonQuery();

                //Delete from MASTERFUNCTION_OBJECTS
                command.CommandText = "DELETE FROM MASTERFUNCTION_OBJECTS WHERE ID_ADDRESS=" + this.ID;
                // Clears the MASTERFUNCTION_OBJECTS entries for this address.
                command.ExecuteNonQuery();

                command.CommandText = "DELETE FROM ADDRESSES WHERE ID=" + this.ID;
                // The ADDRESSES row goes last, after every table that refers to it by ID_ADDRESS.
                command.ExecuteNonQuery();

                // Ok remove, write tracing....
                if (this.traceActive)
                {
                    // Traced while CommandText holds the final DELETE. The notes list every field
                    // (bTraceAll), so the removed values are kept in the trace.
                    this.SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.DEL, command.CommandText, "Removed record ID = " + this.ID.ToString() + " " + this.GetSaveChangesTraceNotes(true));
                }
                // ID -1 marks the object as unsaved; a later SaveChanges would insert it as a new
                // row.
                this.ID = -1;

                returnValue = true;
            }
            catch (Exception ex)
            {
                // Logged under code 99. No message is returned to the caller, only false.
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                returnValue = false;
            }
            finally
            {
                // Closes the connection whether or not an exception occurred.
                if (sqlConnection_adapter != null  && sqlConnection_adapter.State != ConnectionState.Closed) sqlConnection_adapter.Close();
            }
            return returnValue;
        }

        #endregion .OVERRIDE METHODS
    }
}
