/*
 * Maps one row of the ADDRESSES_FORWARD table to a COM-visible object. Current values sit beside a
 * snapshot of previous_ fields, which UpdatePreviousValues fills. GetSaveChangesTraceNotes
 * compares the two sets. SaveChanges inserts when ID is -1 and reads back the new identity.
 * Otherwise it runs an UPDATE only if that comparison finds a difference, then refreshes the
 * snapshot. Delete removes the row by ID and resets ID to -1. When tracing is on, each write is
 * reported through the base class trace.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BIG.Static;

namespace BIG.Database.Classes
{
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGAddressesForwardDB : BIGAbstractClassDB, IBIGAddressesForwardDB
    {
        /// <summary>
        /// Current values; SaveChanges writes these, apart from the name fields, logicDescription
        /// and lastValueSended, which no SQL statement here touches.
        /// </summary>
        private string description = "";
        private string sourceAddress = "";
        private string instanceGUIDSourceAddress = "";
        private string nameSourceAddress = "";
        private string destinationAddress = "";
        private string instanceGUIDDestinationAddress = "";
        private string nameDestinationAddress = "";
        private bool active;
        /// <summary>
        /// IdLogic, Factor and Offset start at -1, and SaveChanges writes that value as-is if the
        /// caller never sets them.
        /// </summary>
        private int idLogic = -1;
        private string logicDescription = "";
        private double factor = -1;
        private double offset = -1;
        /// <summary>
        /// Unset limits span the whole double range and are written through Conversion.FloatToSQL
        /// like the other numeric columns.
        /// </summary>
        private double minAllowedValue = Double.MinValue;
        private double maxAllowedValue = Double.MaxValue;
        private BIG.Static.Enum.BIGLogicNotificationKind sendValueOnChange = BIG.Static.Enum.BIGLogicNotificationKind.Allways_Written;
        private string fixedValue = "";

        /// <summary>
        /// Snapshot used only for change detection. The name fields, logicDescription and
        /// lastValueSended have no counterpart here, so changing only those leaves the trace notes
        /// empty and SaveChanges skips the UPDATE.
        /// </summary>
        private int previous_id = -1;
        private string previous_description = "";
        private string previous_sourceAddress = "";
        private string previous_instanceGUIDSourceAddress = "";
        private string previous_destinationAddress = "";
        private string previous_instanceGUIDDestinationAddress = "";
        private bool previous_active;
        private int previous_idLogic = -1;
        private double previous_factor = -1;
        private double previous_offset = -1;
        private string previous_username = "";
        private DateTime previous_timestamp = DateTime.MinValue;
        private double previous_minAllowedValue = Double.MinValue;
        private double previous_maxAllowedValue = Double.MaxValue;
        private BIG.Static.Enum.BIGLogicNotificationKind previous_sendValueOnChange = BIG.Static.Enum.BIGLogicNotificationKind.Allways_Written;
        private string previous_fixedValue = "";

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string SourceAddress
        {
            get { return sourceAddress; }
            set { sourceAddress = value; }
        }

        public string InstanceGUIDSourceAddress
        {
            get { return instanceGUIDSourceAddress; }
            set { instanceGUIDSourceAddress = value; }
        }

        public string NameSourceAddress
        {
            get { return nameSourceAddress; }
            set { nameSourceAddress = value; }
        }

        public string DestinationAddress
        {
            get { return destinationAddress; }
            set { destinationAddress = value; }
        }

        public string InstanceGUIDDestinationAddress
        {
            get { return instanceGUIDDestinationAddress; }
            set { instanceGUIDDestinationAddress = value; }
        }

        public string NameDestinationAddress
        {
            get { return nameDestinationAddress; }
            set { nameDestinationAddress = value; }
        }

        public bool Active
        {
            get { return active; }
            set { active = value; }
        }

        public int IdLogic
        {
            get { return idLogic; }
            set { idLogic = value; }
        }

        public string LogicDescription
        {
            get { return logicDescription; }
            set { logicDescription = value; }
        }

        public double Factor
        {
            get { return factor; }
            set { factor = value; }
        }

        public double Offset
        {
            get { return offset; }
            set { offset = value; }
        }


        public string FixedValue
        {
            get { return fixedValue; }
            set { fixedValue = value; }
        }

        public double MinAllowedValue
        {
            get { return minAllowedValue; }
            set { minAllowedValue = value; }
        }

        public double MaxAllowedValue
        {
            get { return maxAllowedValue; }
            set { maxAllowedValue = value; }
        }

        public BIG.Static.Enum.BIGLogicNotificationKind SendValueOnChange
        {
            get { return sendValueOnChange; }
            set { sendValueOnChange = value; }
        }

        /// <summary>
        /// Reads and writes the base class UserNameEdit; SaveChanges stores its CurrentUsernameEdit
        /// argument, not this property.
        /// </summary>
        public string Username
        {
            get { return UserNameEdit; }
            set { UserNameEdit = value; }
        }
        /// <summary>
        /// Held only in memory; neither SaveChanges nor UpdatePreviousValues uses it.
        /// </summary>
        public string LastValueSended
        {
            get
            {
                return lastValueSended;
            }

            set
            {
                lastValueSended = value;
            }
        }

        string lastValueSended = "";

        public BIGAddressesForwardDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {

        }

        /// <summary>
        /// Passes the shared logger to the base by reference; SaveChanges and Delete log errors
        /// only when bigLogger is not null.
        /// </summary>
        public BIGAddressesForwardDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {

        }


        public BIGAddressesForwardDB()
        {

        }

        /// <summary>
        /// Must run once the fields hold what the database holds. Otherwise the next SaveChanges
        /// compares against the defaults, reports those fields as changed and issues an UPDATE.
        /// Username and timestamp are copied but never compared.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_id = ID;
            previous_description = description;
            previous_sourceAddress = sourceAddress;
            previous_instanceGUIDSourceAddress = instanceGUIDSourceAddress;
            previous_destinationAddress = destinationAddress;
            previous_instanceGUIDDestinationAddress = instanceGUIDDestinationAddress;
            previous_active = active;
            previous_idLogic = idLogic;
            previous_factor = factor;
            previous_offset = offset;
            previous_username = UserNameEdit;
            previous_timestamp = TimeStamp;
            previous_minAllowedValue = minAllowedValue;
            previous_maxAllowedValue = maxAllowedValue;
            previous_sendValueOnChange = sendValueOnChange;
            previous_fixedValue = fixedValue;
            
        }

        /// <summary>
        /// Appends one note per field whose value differs from the snapshot, and returns an empty
        /// string when nothing differs. SaveChanges relies on that emptiness to skip the UPDATE.
        /// Doubles compare exactly, so factor 1.0 against 1.0000001 counts as a change. Example:
        /// description "Pump" changed to "Pump A" gives one note and the UPDATE runs.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            string retVal = "";
            if (previous_id != ID)
            {
                AddDifferenceToTraceNote("id", previous_id, ID, ref retVal);
            }
            if (previous_description != description)
            {
                AddDifferenceToTraceNote("description", previous_description, description, ref retVal);
            }
            if (previous_sourceAddress != sourceAddress)
            {
                AddDifferenceToTraceNote("sourceAddress", previous_sourceAddress, sourceAddress, ref retVal);
            }
            if (previous_instanceGUIDSourceAddress != instanceGUIDSourceAddress)
            {
                AddDifferenceToTraceNote("instanceGUIDSourceAddress", previous_instanceGUIDSourceAddress, instanceGUIDSourceAddress, ref retVal);
            }
            if (previous_instanceGUIDDestinationAddress != instanceGUIDDestinationAddress)
            {
                AddDifferenceToTraceNote("instanceGUIDDestinationAddress", previous_instanceGUIDDestinationAddress, instanceGUIDDestinationAddress, ref retVal);
            }
            if (previous_destinationAddress != destinationAddress)
            {
                AddDifferenceToTraceNote("destinationAddress", previous_destinationAddress, destinationAddress, ref retVal);
            }
            if (previous_active != active)
            {
                AddDifferenceToTraceNote("active", previous_active, active, ref retVal);
            }
            if (previous_idLogic != idLogic)
            {
                AddDifferenceToTraceNote("idLogic", previous_idLogic, idLogic, ref retVal);
            }
            if (previous_factor != factor)
            {
                AddDifferenceToTraceNote("factor", previous_factor, factor, ref retVal);
            }
            if (previous_offset != offset)
            {
                AddDifferenceToTraceNote("offset", previous_offset, offset, ref retVal);
            }
            if (previous_minAllowedValue != minAllowedValue)
            {
                AddDifferenceToTraceNote("minAllowedValue", previous_minAllowedValue, minAllowedValue, ref retVal);
            }
            if (previous_maxAllowedValue != maxAllowedValue)
            {
                AddDifferenceToTraceNote("maxAllowedValue", previous_maxAllowedValue, maxAllowedValue, ref retVal);
            }
            if (previous_sendValueOnChange != sendValueOnChange)
            {
                AddDifferenceToTraceNote("sendValueOnChange", previous_sendValueOnChange, sendValueOnChange, ref retVal);
            }
            if (previous_fixedValue != fixedValue)
            {
                AddDifferenceToTraceNote("fixedValue", previous_fixedValue, fixedValue, ref retVal);
            }
            return retVal;
        }


        protected override void SetTraceDetails()
        {
            // Black Box classification used by SaveTrace for every insert, update and delete from
            // this class.
            traceArea = BIG.Static.Enum.BlackBox.Area.FldBus; //area do Black Box
            traceSection = BIG.Static.Enum.BlackBox.Section.AddressForwarding; //secção do Black Box
            traceCategory = BIG.Static.Enum.BlackBox.Category.AddressForwarding; //categoria do Black Box
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.None; //subcategoria do Black Box
            _TableOrEntityName = "BIGAddressesForwardDB"; //Tabela ou entidade sobre a qual se executa a operação
        }

        /// <summary>
        /// The description is the only keyword attached to trace entries.
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return description;
        }

        /// <summary>
        /// Binds only the seven text columns, turning null into "" so every parameter has a value.
        /// The INSERT and UPDATE texts must keep exactly these parameter names.
        /// </summary>
        private void AddTextParameters(SqlCommand cmd, string CurrentUsernameEdit)
        {
            cmd.Parameters.AddWithValue("@description", description ?? "");
            cmd.Parameters.AddWithValue("@sourceAddress", sourceAddress ?? "");
            cmd.Parameters.AddWithValue("@instanceGUIDSourceAddress", instanceGUIDSourceAddress ?? "");
            cmd.Parameters.AddWithValue("@instanceGUIDDestinationAddress", instanceGUIDDestinationAddress ?? "");
            cmd.Parameters.AddWithValue("@destinationAddress", destinationAddress ?? "");
            cmd.Parameters.AddWithValue("@fixedValue", fixedValue ?? "");
            cmd.Parameters.AddWithValue("@username", CurrentUsernameEdit ?? "");
        }

        /// <summary>
        /// Returns true on a successful insert, on an update that hit at least one row, or when
        /// nothing changed. It returns false with ExceptionMessage set when any step throws.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool retVal = false;
            SqlConnection sqlConnection = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                // The connection is opened before the insert/update choice, so even the no-change
                // path opens and closes it.
                sqlConnection.ConnectionString = connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = sqlConnection;
                cmd.CommandType = CommandType.Text;
                sqlConnection.Open();

                // ID -1 marks a record that has no row yet; Delete also resets ID to this value.
                if (ID == -1) //Insert
                {
                    // Bool and numeric values are inlined into the text while strings go through
                    // parameters. The VALUES order must match the column list, which puts
                    // MAX_ALLOWED_VALUE before MIN_ALLOWED_VALUE. SCOPE_IDENTITY returns the
                    // identity generated by this INSERT, and NOCOUNT suppresses the row-count
                    // messages.
                    cmd.CommandText = "SET NOCOUNT ON; "
                    + "INSERT INTO ADDRESSES_FORWARD (DESCRIPTION,SOURCE_ADDRESS,INSTANCEGUID_SOURCE_ADDRESS,INSTANCEGUID_DESTINATION_ADDRESS,DESTINATION_ADDRESS,ACTIVE,ID_LOGIC,FACTOR,OFFSET,MAX_ALLOWED_VALUE, MIN_ALLOWED_VALUE,SEND_ON_CHANGE,FIXED_VALUE,USERNAME,TIMESTAMP) values ("
                    + "@description,"
                    + "@sourceAddress,"
                    + "@instanceGUIDSourceAddress,"
                    + "@instanceGUIDDestinationAddress,"
                    + "@destinationAddress,"
                    + "'" + active.ToString() + "',"
                    + "" + idLogic.ToString() + ","
                    + "" + Conversion.FloatToSQL(factor) + ","
                    + "" + Conversion.FloatToSQL(offset) + ","
                    + "" + Conversion.FloatToSQL(maxAllowedValue) + ","
                    + "" + Conversion.FloatToSQL(minAllowedValue) + ","
                    + "" + ((int)sendValueOnChange).ToString() + ","
                    + "@fixedValue,"
                    + "@username,"
                    + "GETDATE());" +
                    "SELECT SCOPE_IDENTITY() AS ANAID;";
                    AddTextParameters(cmd, CurrentUsernameEdit);

                    // ExecuteScalar returns the identity from SCOPE_IDENTITY. For example 42
                    // becomes ID 42, and from then on SaveChanges takes the update path.
                    ID = Convert.ToInt32(cmd.ExecuteScalar());
                    if (traceActive)
                    {
                        SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Adicionar, cmd.CommandText, "New record ID = " + ID.ToString());
                    }
                    retVal = true;
                }
                else//Update
                {
                    // Computed before the snapshot refresh, so the notes describe exactly the
                    // fields this UPDATE changes.
                    string traceNotes = GetSaveChangesTraceNotes();
                    if (traceNotes.Length > 0)
                    {
                        // Rewrites every stored column, not just the changed ones, and stamps
                        // USERNAME and TIMESTAMP from the server clock.
                        cmd.CommandText = "UPDATE ADDRESSES_FORWARD SET DESCRIPTION = @description,SOURCE_ADDRESS = @sourceAddress,INSTANCEGUID_SOURCE_ADDRESS = @instanceGUIDSourceAddress,INSTANCEGUID_DESTINATION_ADDRESS = @instanceGUIDDestinationAddress,DESTINATION_ADDRESS = @destinationAddress,ACTIVE = '" + active.ToString() + "',ID_LOGIC = " + idLogic.ToString() + ",FACTOR = " + Conversion.FloatToSQL(factor) + ",OFFSET = " + Conversion.FloatToSQL(offset)
                         + ",MIN_ALLOWED_VALUE = " + Conversion.FloatToSQL(minAllowedValue) + ",MAX_ALLOWED_VALUE = " + Conversion.FloatToSQL(maxAllowedValue) + ",SEND_ON_CHANGE = " + ((int)sendValueOnChange).ToString() + ",FIXED_VALUE = @fixedValue,USERNAME = @username,TIMESTAMP = getdate() "
                         + " WHERE ID=" + ID.ToString();
                        AddTextParameters(cmd, CurrentUsernameEdit);

                        // Zero affected rows, as when no row has this ID, yields false, yet the
                        // snapshot below is still refreshed.
                        retVal = cmd.ExecuteNonQuery() > 0;
                        if (traceActive)
                        {
                            SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Alterar, cmd.CommandText, traceNotes);
                        }
                        if (retVal)
                        {
                            retVal = true;
                        }
                    }
                    else
                    {
                        // Nothing differs from the snapshot, so the database is left untouched and
                        // the call reports success.
                        retVal = true;
                    }
                }
                // Reached only when no exception was thrown; after a failure the snapshot keeps
                // its old values and the next call finds the same differences.
                UpdatePreviousValues();
            }
            catch (Exception exc)
            {
                // Errors are reported through the logger when one was supplied and through
                // ExceptionMessage, never rethrown.
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", exc.Message);
                }
                ExceptionMessage = exc.Message;
                retVal = false;
            }
            finally
            {
                if (sqlConnection != null)
                {
                    // Closing only when not already closed covers both an open that failed and one
                    // that succeeded.
                    if (sqlConnection.State != System.Data.ConnectionState.Closed)
                    {
                        sqlConnection.Close();
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns false on any exception, without the message, which goes only to the logger. The
        /// affected-row count is ignored, so deleting an ID with no row still returns true.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool retVal = false;
            SqlConnection sqlConnection = new SqlConnection();
            try
            {
                sqlConnection.ConnectionString = connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = sqlConnection;
                cmd.CommandType = CommandType.Text;
                sqlConnection.Open();

                cmd.CommandText = "DELETE FROM ADDRESSES_FORWARD WHERE ID = " + ID.ToString();
                cmd.ExecuteNonQuery();
                if (traceActive)
                {
                    // Traced before ID is reset so the note carries the removed record's ID.
                    SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Eliminar, cmd.CommandText, "Removed record ID = " + ID.ToString());
                }
                // After this, a SaveChanges on the same object inserts a new row, because ID is -1
                // again while the field values remain.
                ID = -1;
                retVal = true;
            }
            catch (Exception exc)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", exc.Message);
                }
                retVal = false;
            }
            finally
            {
                if (sqlConnection != null)
                {
                    if (sqlConnection.State != System.Data.ConnectionState.Closed)
                    {
                        sqlConnection.Close();
                    }
                }
            }

            return retVal;
        }


    }
}
