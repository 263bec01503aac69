/*
 * Maps one row of MQTT_DEVICE_DEVICE_KIND to an object that can be inserted, updated or deleted,
 * with each change optionally recorded through the base class trace. The properties hold the
 * editable values. UpdatePreviousValues copies them into the previous_* fields, and
 * GetSaveChangesTraceNotes compares the two sets to build a note; that note both decides whether
 * an UPDATE is sent and is passed to SaveTrace. SaveChanges inserts when ID is -1 and updates
 * otherwise, then refreshes the snapshot. Delete removes the row by ID and sets ID back to -1. If
 * the properties are filled from an existing row without then calling UpdatePreviousValues, every
 * value that differs from its field default counts as a change on the next save.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Runtime.InteropServices;
using BIG.Shared.Classes;

namespace BIG.Database.Classes
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGMQTTDeviceDeviceKind : BIGAbstractClassDB, IBIGMQTTDeviceDeviceKind
    {

        #region Private Fields

        /// <summary>
        /// The -1 and empty-string defaults describe an object not yet filled. The int fields are
        /// concatenated into the SQL text with ToString, so a value left at -1 is written as -1.
        /// </summary>
        private int idknownDevice = -1;
        private String name = "";
        private String topic = "";
        private int payloadKind = -1;
        private String payloadSection = "";
        private int deviceKind = -1;
        private String username = "";
        /// <summary>
        /// Timestamp takes part in the change comparison, but SaveChanges does not send it. Both
        /// SQL statements set the TIMESTAMP column from the server's GETDATE() instead.
        /// </summary>
        private DateTime timestamp = DateTime.MinValue; 

        //The values in here are used to Trace an action
        private int previous_idknownDevice = -1;
        private String previous_name = "";
        private String previous_topic = "";
        private int previous_payloadKind = -1;
        private String previous_payloadSection = "";
        private int previous_deviceKind = -1;
        private String previous_username = "";
        private DateTime previous_timestamp = DateTime.MinValue;
        private String address = "";
        private String physicalAddress = "";
        private bool _readOnly = false;
        private bool previous_readOnly = false;
        #endregion Private Fields

        #region Public Constructors

        public BIGMQTTDeviceDeviceKind()
        {
        }

        public BIGMQTTDeviceDeviceKind(String DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {
        }

        public BIGMQTTDeviceDeviceKind(ref Logger BIGLogger, String DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        #endregion Public Constructors

        #region Public Properties
        public int IdknownDevice { get => idknownDevice; set => idknownDevice = value; }
        public string Name { get => name; set => name = value; }
        public string Topic { get => topic; set => topic = value; }
        public int PayloadKind { get => payloadKind; set => payloadKind = value; }
        public string PayloadSection { get => payloadSection; set => payloadSection = value; }
        public int DeviceKind { get => deviceKind; set => deviceKind = value; }
        public string Username { get => username; set => username = value; }
        public DateTime Timestamp { get => timestamp; set => timestamp = value; }
        public string Address { get => address; set => address = value; }
        public string PhysicalAddress { get => physicalAddress; set => physicalAddress = value; }
        public bool ReadOnly { get => _readOnly; set => _readOnly = value; }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Copies the nine tracked values into their previous_* fields. Address and PhysicalAddress
        /// are not copied or compared, so editing them never makes the trace note non-empty.
        /// SaveChanges calls this after every path that does not throw.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_idknownDevice = idknownDevice;
            previous_name = name;
            previous_topic = topic;
            previous_payloadKind = payloadKind;
            previous_payloadSection = payloadSection;
            previous_deviceKind = deviceKind;
            previous_username = username;
            previous_timestamp = timestamp;
            previous_readOnly = _readOnly;
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Builds the change note one field at a time, with AddDifferenceToTraceNote appending each
        /// entry to RetVal. String fields use value equality, so "A" changed to "B" adds a name
        /// entry, while assigning an equal string adds nothing. SaveChanges skips the UPDATE when
        /// the result is empty.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            String RetVal = "";
            AddDifferenceToTraceNote("idknownDevice", previous_idknownDevice, idknownDevice, ref RetVal);
            if (previous_name != name) AddDifferenceToTraceNote("name", previous_name, name, ref RetVal);
            if (previous_topic != topic) AddDifferenceToTraceNote("topic", previous_topic, topic, ref RetVal);
            if (previous_payloadKind != payloadKind) AddDifferenceToTraceNote("payloadKind", previous_payloadKind, payloadKind, ref RetVal);
            if (previous_payloadSection != payloadSection) AddDifferenceToTraceNote("payloadSection", previous_payloadSection, payloadSection, ref RetVal);
            if (previous_deviceKind != deviceKind) AddDifferenceToTraceNote("deviceKind", previous_deviceKind, deviceKind, ref RetVal);
            if (previous_username != username) AddDifferenceToTraceNote("username", previous_username, username, ref RetVal);
            if (previous_timestamp != timestamp) AddDifferenceToTraceNote("timestamp", previous_timestamp, timestamp, ref RetVal);
            if (previous_readOnly != _readOnly) AddDifferenceToTraceNote("_readOnly", previous_readOnly, _readOnly, ref RetVal);
            return RetVal;
        }

        /// <summary>
        /// Sets the area, section and category values that the base trace attaches to every record
        /// written for this class.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = Static.Enum.BlackBox.Area.BIG_CLIENT;
            traceSection = Static.Enum.BlackBox.Section.DB_MQTT_DEVICE_DEVICE_KIND;
            traceCategory = Static.Enum.BlackBox.Category.DATA;
            traceSubCategory = Static.Enum.BlackBox.SubCategory.UNKNOWN;
            TableName = "BIGMQTTDeviceDeviceKind";
        }

        /// <summary>
        /// The keywords are only the device name, so an empty name gives an empty keyword string.
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return name;
        }

        /// <summary>
        /// Opens a new connection for each call and closes it in finally, whether the commands
        /// succeed or throw. Returns true for a completed insert, for an update that matched at
        /// least one row, and for an object with no detected changes. Any exception is logged when
        /// a logger exists, copied to ExceptionMessage, and turned into false.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool retRes = false;
            SqlConnection conn = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                conn.ConnectionString = this.connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;

                conn.Open();

                // ID -1 marks an object without a stored row. Example: with ID -1 the INSERT runs,
                // SCOPE_IDENTITY returns 57 and ID becomes 57. The next call then takes the UPDATE
                // branch with WHERE ID=57.
                if (ID == -1)
                {
                    // Integer columns are concatenated into the text, while the four string values
                    // go through parameters. The USERNAME column receives the editing user passed
                    // in, not the Username property. SET NOCOUNT ON together with the trailing
                    // SELECT lets ExecuteScalar return the new identity.
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO MQTT_DEVICE_DEVICE_KIND (IDKNOWN_DEVICE,NAME,TOPIC,PAYLOAD_KIND,PAYLOAD_SECTION,DEVICE_KIND,USERNAME,TIMESTAMP, READONLY) values (" + 
                        idknownDevice.ToString() + ", @NAME, " + 
                        "@TOPIC, " + payloadKind.ToString() + ", " + 
                        "@PAYLOAD_SECTION, " + deviceKind.ToString() + ", " + 
                        "@USERNAME, GETDATE(), " +
                        Static.Conversion.GetBitFromBoolean(_readOnly).ToString() + " )" + 
                        ";SELECT SCOPE_IDENTITY() AS ANAID;";
                    // The ?? "" maps a null string to empty text, so the parameter always carries
                    // a value.
                    cmd.Parameters.AddWithValue("@NAME", name ?? "");
                    cmd.Parameters.AddWithValue("@TOPIC", topic ?? "");
                    cmd.Parameters.AddWithValue("@PAYLOAD_SECTION", payloadSection ?? "");
                    cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                    // SCOPE_IDENTITY yields a numeric value rather than an int, so Convert.ToInt32
                    // is used instead of a direct cast.
                    ID = Convert.ToInt32(cmd.ExecuteScalar());

                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.INSERT, cmd.CommandText, "New record ID = " + ID.ToString());

                    retRes = true;
                }
                else
                {
                    // The note is computed before the command is built, so an unchanged object
                    // causes no database write.
                    String TraceNotes = GetSaveChangesTraceNotes();
                    if (TraceNotes.Length > 0)
                    {
                        cmd.CommandText = "UPDATE MQTT_DEVICE_DEVICE_KIND SET IDKNOWN_DEVICE = " + idknownDevice.ToString() + ",NAME = " + 
                            "@NAME,TOPIC = @TOPIC,PAYLOAD_KIND = " + 
                            payloadKind.ToString() + ",PAYLOAD_SECTION = @PAYLOAD_SECTION,DEVICE_KIND = " + 
                             deviceKind.ToString() + ",READONLY = " + Static.Conversion.GetBitFromBoolean(_readOnly).ToString() +
                            ", USERNAME = @USERNAME,TIMESTAMP = GETDATE()   WHERE ID=" + ID.ToString();
                        cmd.Parameters.AddWithValue("@NAME", name ?? "");
                        cmd.Parameters.AddWithValue("@TOPIC", topic ?? "");
                        cmd.Parameters.AddWithValue("@PAYLOAD_SECTION", payloadSection ?? "");
                        cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                        
                        // This is true only if at least one row matched ID. A zero-row update
                        // returns false, but the trace is still written below.
                        retRes = (cmd.ExecuteNonQuery() > 0);

                        if (traceActive)
                            SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.UPDATE, cmd.CommandText, TraceNotes);

                        if (retRes) retRes = true;
                    }
                    else
                    {
                        retRes = true;
                    }

                }

                // The snapshot is refreshed on both branches, even after an update that matched no
                // row. Later comparisons are therefore made against the values just sent.
                UpdatePreviousValues();
                return retRes;
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                    this.bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                return false;
            }
            finally
            {
                if (conn != null && conn.State != ConnectionState.Closed)
                    conn.Close();
            }
        }

        /// <summary>
        /// Deletes the row matching ID and returns true without checking the affected count. The
        /// trace is saved before ID is reset, so its note still carries the removed ID. Because ID
        /// then becomes -1, a later SaveChanges on this object inserts a fresh row with a new ID.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool res = false;
            SqlConnection conn = new SqlConnection();
            try
            {
                conn.ConnectionString = this.connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                conn.Open();

                cmd.CommandText = "DELETE FROM MQTT_DEVICE_DEVICE_KIND WHERE ID=" + ID.ToString();
                cmd.ExecuteNonQuery();

                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.DELETE, cmd.CommandText, "Removed record ID = " + ID.ToString());

                ID = -1;

                res = true;

                return res;
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                    this.bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", ex.Message);
                res = false;
                return res;
            }
            finally
            {
                if (conn != null && conn.State != ConnectionState.Closed)
                    conn.Close();
            }
        }

        #endregion Protected Methods
    }
}
