/*
 * Keeps one DATA_PROCESS row in memory and writes it back to SQL Server. UpdatePreviousValues
 * copies the fields into the previous_ fields, and GetSaveChangesTraceNotes compares the live
 * fields against that copy to build a change note. SaveChanges inserts when fi is -1; otherwise it
 * runs an UPDATE only if the change note is non-empty, then reads back the server TIMESTAMP and
 * takes a new copy. Delete first clears REPORTS_COLUMNS references to the row, deletes the row,
 * and sets fi back to -1. Each call opens its own connection, closes it in a finally block, and
 * reports failure through its bool result instead of throwing.
 */
using BIG.Static;
using BIG.Shared.Classes;
using Newtonsoft.Json;
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using Enum = BIG.Static.Enum;

namespace BIG.Database.Classes
{
    /// <summary>
    /// ClassInterfaceType.None means COM generates no class interface, so COM clients reach members
    /// only through IBIGDataProcessDB.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGDataProcessDB : BIGAbstractClassDB, IBIGDataProcessDB
    {
		#region Private Properties
		private string name = "";
		/// <summary>
		/// The default of 10 equals previous_range, so a new object does not report a Range
		/// difference until Range is actually changed.
		/// </summary>
		private int range = 10;
		/// <summary>
		/// ObjectName and GatewayName are not part of the copy, the trace note or either SQL
		/// statement, so changing them alone does not make SaveChanges write anything.
		/// </summary>
		private string objectName = "";
		private string address = "";
		private string instanceGUID = "";
		private string gatewayName = "";
		private Enum.DataProcess_Function function = Enum.DataProcess_Function.DT_None;
		/// <summary>
		/// LastProcessedTimeStamp and LastProcessedTempTimeStamp are also kept out of the copy and
		/// the SQL, so they live only in memory in this class.
		/// </summary>
		private DateTime lastProcessedTimeStamp = DateTime.MinValue;
		private string outputVariable = "";
		/// <summary>
		/// Saved to the TIME column through Conversion.DateTimeToSQL and compared in the trace
		/// note, unlike the two LastProcessed timestamps.
		/// </summary>
		private DateTime time = DateTime.MinValue;
		private DateTime lastProcessedTempTimeStamp = DateTime.MinValue;
		private int idFolder;
		private bool active;
		private bool updated;
		private bool deleted;
		private Enum.Time_UM rangeUM;
		private Enum.DataProcessObjectKind objectKind;
		private int idObject;
		private bool ignoreMinValue;
		private bool ignoreMaxValue;
		/// <summary>
		/// Written to the ADDRESSES_READINTERVAL column; its copy is held in the shorter-named
		/// previous_addressesReadInterval.
		/// </summary>
		private int addressesReadIntervalForModBusRangeID;
		private bool repeatElaborationWithoutValue;
		private Enum.DataProcessKind kind;
		#endregion
		#region Public Properties
		public int ID_Folder
		{
			get => idFolder;
			set => idFolder = value;
		}
		public string Name
		{
			get => name;
			// Every string property stores the result of Conversion.DelphiValueToString rather
			// than the raw value it was given.
			set => name = BIG.Static.Conversion.DelphiValueToString(value);
		}
		public string ObjectName
		{
			get => objectName;
			set => objectName = BIG.Static.Conversion.DelphiValueToString(value);
		}
		public bool Active
		{
			get => active;
			set => active = value;
		}
		public bool Updated
		{
			get => updated;
			set => updated = value;
		}
		public bool Deleted
		{
			get => deleted;
			set => deleted = value;
		}
		public int Range
		{
			get => range;
			set => range = value;
		}
		public Enum.Time_UM RangeUM
		{
			get => rangeUM;
			set => rangeUM = value;
		}
		public Enum.DataProcessObjectKind ObjectKind
		{
			get => objectKind;
			set => objectKind = value;
		}
		public int ID_Object
		{
			get => idObject;
			set => idObject = value;
		}
		public string Address
		{
			get => address;
			set => address = BIG.Static.Conversion.DelphiValueToString(value);
		}
		public string InstanceGUID
		{
			get => instanceGUID;
			set => instanceGUID = BIG.Static.Conversion.DelphiValueToString(value);
		}
		public string GatewayName
		{
			get => gatewayName;
			set => gatewayName = BIG.Static.Conversion.DelphiValueToString(value);
		}
		public Enum.DataProcess_Function ProcessFunction
		{
			get => function;
			set => function = value;
		}
		public bool IgnoreMinValue
		{
			get => ignoreMinValue;
			set => ignoreMinValue = value;
		}
		public bool IgnoreMaxValue
		{
			get => ignoreMaxValue;
			set => ignoreMaxValue = value;
		}
		public DateTime LastProcessedTimeStamp
		{
			get => lastProcessedTimeStamp;
			set => lastProcessedTimeStamp = value;
		}
		public DateTime LastProcessedTempTimeStamp
		{
			get => lastProcessedTempTimeStamp;
			set => lastProcessedTempTimeStamp = value;
		}
		/// <summary>
		/// A text view over LastProcessedTimeStamp: reads format the DateTime, and writes parse a
		/// string and store it through the DateTime property.
		/// </summary>
		public string LastProcessedTimeStampAsString
		{
			get => BIG.Static.BIG.GetTimeStampWelbeRiaFormat(this.LastProcessedTimeStamp, false);
			// Parsed with the same WelbeRia format the getter writes, so a value read and written
			// back here round-trips unchanged.
			set => this.LastProcessedTimeStamp = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(Conversion.DelphiValueToString(value));
		}
		public int AddressesReadIntervalForModBusRangeID
		{
			get => addressesReadIntervalForModBusRangeID;
			set => addressesReadIntervalForModBusRangeID = value;
		}
		public string OutputVariable
		{
			get => outputVariable;
			set => outputVariable = BIG.Static.Conversion.DelphiValueToString(value);
		}
		public bool RepeatElaborationWithoutValue
		{
			get => repeatElaborationWithoutValue;
			set => repeatElaborationWithoutValue = value;
		}
		public Enum.DataProcessKind Kind
		{
			get => kind;
			set => kind = value;
		}
		public DateTime Time
		{
			get => time;
			set => time = value;
		}
		/// <summary>
		/// The same format pair as LastProcessedTimeStampAsString, but backed by time, so unlike
		/// that one a change here reaches the TIME column on the next save.
		/// </summary>
		public string TimeAsString
		{
			get => BIG.Static.BIG.GetTimeStampWelbeRiaFormat(this.time, false);
			set => this.time = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(Conversion.DelphiValueToString(value));
		}
		#endregion
		/// <summary>
		/// Values of the persisted fields as of the last UpdatePreviousValues call. The
		/// initialisers repeat the live field defaults (range 10, DT_None, MinValue), so a new
		/// object starts with no differences.
		/// </summary>
		private int previous_idFolder;
		private string previous_name = "";
		private bool previous_active;
		private bool previous_updated;
		private bool previous_deleted;
		private int previous_range = 10;
		private Enum.Time_UM previous_rangeUM;
		private Enum.DataProcessObjectKind previous_objectKind;
		private int previous_idObject;
		private string previous_address = "";
		private string previous_instanceGUID = "";
		private Enum.DataProcess_Function previous_function = Enum.DataProcess_Function.DT_None;
		private bool previous_ignoreMinValue;
		private bool previous_ignoreMaxValue;
		private int previous_addressesReadInterval;
		private string previous_outputVariable = "";
		private bool previous_repeatElaborationWithoutValue;
		private Enum.DataProcessKind previous_kind;
		private DateTime previous_time = DateTime.MinValue;

		/// <summary>
		/// COM activation needs a public parameterless constructor; the connection string and
		/// logger stay at whatever the base class sets.
		/// </summary>
		public BIGDataProcessDB()
        {
        }

        public BIGDataProcessDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Passes the logger to the base class. The catch blocks here still test bigLogger for
        /// null, because the other constructors do not supply one.
        /// </summary>
        public BIGDataProcessDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive)
             : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Copies each persisted field into its previous_ field. SaveChanges calls it at the end of
        /// a successful pass. Until it runs after values are loaded, GetSaveChangesTraceNotes
        /// compares against the defaults, and every loaded field reads as changed.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_idFolder = this.idFolder;
            previous_name = this.name;
            previous_active = this.active;
            previous_updated = this.updated;
            previous_deleted = this.deleted;
            previous_range = this.range;
            previous_rangeUM = this.rangeUM;
            previous_objectKind = this.objectKind;
            previous_idObject = this.idObject;
            previous_address = this.address;
            previous_instanceGUID  = this.instanceGUID;
            previous_function = this.function;
            previous_ignoreMinValue = this.ignoreMinValue;
            previous_ignoreMaxValue = this.ignoreMaxValue;
            previous_addressesReadInterval = this.addressesReadIntervalForModBusRangeID;
            previous_outputVariable = this.outputVariable;
            previous_repeatElaborationWithoutValue = this.repeatElaborationWithoutValue;
            previous_kind = this.kind;
            previous_time = this.time;
        }

        /// <summary>
        /// The base-class hook only wants real differences, so it asks for the changed-only mode.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Each field is passed to AddDifferenceToTraceNote, which appends to sResult by ref. With
        /// bTraceAll true, every field is listed; the insert and delete traces use this because no
        /// earlier state exists. Otherwise only fields that differ from their copy are listed. An
        /// empty result tells SaveChanges to skip the UPDATE. For example, if only Name changed
        /// from A to B, the note holds just the Name entry.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string sResult = "";

            try
            {
                if (bTraceAll || previous_idFolder != this.idFolder)
                    AddDifferenceToTraceNote("ID_Folder", previous_idFolder, this.idFolder, ref sResult);
                if (bTraceAll || previous_name != this.name)
                    AddDifferenceToTraceNote("Name", previous_name, this.name, ref sResult);
                if (bTraceAll || previous_active != this.active)
                    AddDifferenceToTraceNote("Active", previous_active, this.active, ref sResult);
                if (bTraceAll || previous_updated != this.updated)
                    AddDifferenceToTraceNote("Updated", previous_updated, this.updated, ref sResult);
                if (bTraceAll || previous_deleted != this.deleted)
                    AddDifferenceToTraceNote("Deleted", previous_deleted, this.deleted, ref sResult);
                if (bTraceAll || previous_range != this.range)
                    AddDifferenceToTraceNote("Range", previous_range, this.range, ref sResult);
                if (bTraceAll || previous_rangeUM != this.rangeUM)
                    AddDifferenceToTraceNote("Range_UM", previous_rangeUM, this.rangeUM, ref sResult);
                if (bTraceAll || previous_objectKind != this.objectKind)
                    AddDifferenceToTraceNote("ObjectKind", previous_objectKind, this.objectKind, ref sResult);
                if (bTraceAll || previous_idObject != this.idObject)
                    AddDifferenceToTraceNote("ObjectID", previous_idObject, this.idObject, ref sResult);
                if (bTraceAll || previous_address != this.address)
                    AddDifferenceToTraceNote("Address", previous_address, this.address, ref sResult);
                if (bTraceAll || previous_instanceGUID != this.instanceGUID)
                    AddDifferenceToTraceNote("InstanceGIUD", previous_instanceGUID, this.instanceGUID, ref sResult);
                if (bTraceAll || previous_function != this.function)
                    AddDifferenceToTraceNote("Function", previous_function, this.function, ref sResult);
                if (bTraceAll || previous_ignoreMinValue != this.ignoreMinValue)
                    AddDifferenceToTraceNote("Function_Ignore_MinValue", previous_ignoreMinValue, this.ignoreMinValue, ref sResult);
                if (bTraceAll || previous_ignoreMaxValue != this.ignoreMaxValue)
                    AddDifferenceToTraceNote("Function_Ignore_MaxValue", previous_ignoreMaxValue, this.ignoreMaxValue, ref sResult);
                if (bTraceAll || previous_addressesReadInterval != this.addressesReadIntervalForModBusRangeID)
                    AddDifferenceToTraceNote("ADDRESSES_READINTERVAL", previous_addressesReadInterval, this.addressesReadIntervalForModBusRangeID, ref sResult);
                if (bTraceAll || previous_outputVariable != this.outputVariable)
                    AddDifferenceToTraceNote("OUTPUT_VARIABLE", previous_outputVariable, this.outputVariable, ref sResult);
                if (bTraceAll || previous_repeatElaborationWithoutValue != this.repeatElaborationWithoutValue)
                    AddDifferenceToTraceNote("RepeatElaboration_WithoutValue", previous_repeatElaborationWithoutValue, this.repeatElaborationWithoutValue, ref sResult);
                if (bTraceAll || previous_kind != this.kind)
                    AddDifferenceToTraceNote("KIND", previous_kind, this.kind, ref sResult);
                if (bTraceAll || previous_time != this.time)
                    AddDifferenceToTraceNote("TIME", previous_time, this.time, ref sResult);
            }
            catch (Exception ex)
            {
                // An exception is logged with code 99 and swallowed, and the note built so far is
                // returned. A note cut short this way can be empty, and then SaveChanges treats
                // the object as unchanged.
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }

            return sResult;
        }        

        /// <summary>
        /// Sets fixed trace classification values; fj gets the same text as the table name used in
        /// the SQL below.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = Enum.BlackBox.Area.AC_Database;
            traceSection = Enum.BlackBox.Section.BIGDataProcessDB;
            traceCategory = Enum.BlackBox.Category.None;
            traceSubCategory = Enum.BlackBox.SubCategory.None;
            fj = "DATA_PROCESS";
        }

        /// <summary>
        /// Joins Name and Address with a pipe; for example, Name Pump1 and Address 40001 give
        /// Pump1|40001.
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return name + "|" + address;
        }

        /// <summary>
        /// Returns true after an insert, after an update that matched at least one row, or when
        /// nothing changed. Returns false, with ExceptionMessage set, if any step throws.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bResult = false;

            SqlConnection SQLConnection = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                SQLConnection.ConnectionString = connectionString;

                SqlCommand SQLCommand = new SqlCommand();
                SQLCommand.Connection = SQLConnection;
                SQLCommand.CommandType = System.Data.CommandType.Text;

                SQLConnection.Open();

                // A folder ID of 0 or below is written as a SQL NULL literal: idFolder 0 gives
                // NULL, and 7 gives 7.
                string sIDParent = "";
                if (this.idFolder > 0)
                    sIDParent = Convert.ToString(this.idFolder);
                else
                    sIDParent = "NULL";

                // fi equal to -1 selects the INSERT path; any other value is used as the ID in the
                // UPDATE WHERE clause.
                if (this.fi == -1)
                {
                    // The column list and the VALUES list match by position, 21 entries each, so
                    // add or move entries in both together. Numbers, bits and enum values are
                    // joined in as literals; the five text columns use @ placeholders. SET NOCOUNT
                    // ON together with the trailing SELECT SCOPE_IDENTITY() makes ExecuteScalar
                    // return the new identity instead of a row count.
                    SQLCommand.CommandText = "SET NOCOUNT ON; " +
                    "INSERT INTO DATA_PROCESS " +
                    "([ID_Folder]" +
                    ",[Name]" +
                    ",[Active]" +
                    ",[Updated]" +
                    ",[Deleted]" +
                    ",[Range]" +
                    ",[Range_UM]" +
                    ",[ObjectKind]" +
                    ",[ObjectID]" +
                    ",[Address]" +
                    ",[InstanceGUID]" +
                    ",[Function]" +
                    ",[Function_Ignore_MinValue]" +
                    ",[Function_Ignore_MaxValue]" +
                    ",[USERNAME]" +
                    ",[TIMESTAMP]" +
                    ",[ADDRESSES_READINTERVAL]" +
                    ",[OUTPUT_VARIABLE]" +
                    ",[RepeatElaboration_WithoutValue]" +
                    ", [KIND]" +
                    ", [TIME])" +
                " VALUES " +
                    "(" + sIDParent +
                    ",@Name" +
                    "," + Conversion.GetBitFromBoolean(active).ToString() +
                    "," + Conversion.GetBitFromBoolean(updated).ToString() +
                    "," + Conversion.GetBitFromBoolean(deleted).ToString() +
                    "," + range.ToString() +
                    "," + ((int)rangeUM).ToString() +
                    "," + ((int)objectKind).ToString() +
                    "," + idObject.ToString() +
                    ",@Address" +
                    ",@InstanceGUID" +
                    "," + ((int)function).ToString() +
                    "," + Conversion.GetBitFromBoolean(ignoreMinValue).ToString() +
                    "," + Conversion.GetBitFromBoolean(ignoreMaxValue).ToString() +
                    ",@Username" +
                    ",GETDATE()" +
                    "," + addressesReadIntervalForModBusRangeID.ToString() +
                    ",@OutputVariable" +
                    "," + Conversion.GetBitFromBoolean(repeatElaborationWithoutValue).ToString() +
                    ", " + ((int)kind).ToString() +
                    ", " + Conversion.DateTimeToSQL(time) + ")" +
                "SELECT SCOPE_IDENTITY() AS ANAID;";

                    // The parameters must be bound before the command runs; the statement text
                    // already names them.
                    AddTextParameters(SQLCommand, CurrentUsernameEdit);

                    // SCOPE_IDENTITY returns a numeric value, so Convert.ToInt32 is used rather
                    // than a direct cast.
                    this.fi = Convert.ToInt32(SQLCommand.ExecuteScalar());

                    // The trace is written after fi is assigned, so the note can include the new
                    // ID.
                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Insert, SQLCommand.CommandText, "New record ID = " + this.fi.ToString() + " " + GetSaveChangesTraceNotes(true));

                    // Reads back the TIMESTAMP that GETDATE() set on the server, so the object
                    // holds the database value rather than a local clock reading.
                    SQLCommand.CommandText = "SELECT TIMESTAMP FROM DATA_PROCESS WHERE ID=" + this.fi.ToString();
                    this.timeStamp = Convert.ToDateTime(SQLCommand.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                    this.usernameEdit = CurrentUsernameEdit;

                    bResult = true;
                }
                else
                {
                    // The change note is the only test for whether anything needs writing.
                    string sChanges = GetSaveChangesTraceNotes();

                    if (sChanges.Length > 0)
                    {
                        // The UPDATE rewrites every column, not only the changed ones. The change
                        // note only decides whether the statement runs at all.
                        SQLCommand.CommandText = "UPDATE DATA_PROCESS SET "
                        + "[ID_Folder]=" + sIDParent +
                        ",[Name]=@Name" +
                        ",[Active]=" + Conversion.GetBitFromBoolean(active).ToString() +
                        ",[Updated]=" + Conversion.GetBitFromBoolean(updated).ToString() +
                        ",[Deleted]=" + Conversion.GetBitFromBoolean(deleted).ToString() +
                        ",[Range]=" + range.ToString() +
                        ",[Range_UM]=" + ((int)rangeUM).ToString() +
                        ",[ObjectKind]=" + ((int)objectKind).ToString() +
                        ",[ObjectID]=" + idObject.ToString() +
                        ",[Address]=@Address" +
                        ",[InstanceGUID]=@InstanceGUID" +
                        ",[Function]=" + ((int)function).ToString() +
                        ",[Function_Ignore_MinValue]=" + Conversion.GetBitFromBoolean(ignoreMinValue).ToString() +
                        ",[Function_Ignore_MaxValue]=" + Conversion.GetBitFromBoolean(ignoreMaxValue).ToString() +
                        ",[RepeatElaboration_WithoutValue]=" + Conversion.GetBitFromBoolean(repeatElaborationWithoutValue).ToString() +
                        ",TIMESTAMP=GETDATE()" +
                        ",[USERNAME]=@Username" +
                        ",ADDRESSES_READINTERVAL=" + addressesReadIntervalForModBusRangeID.ToString() +
                        ",OUTPUT_VARIABLE=@OutputVariable" +
                        ", KIND=" + ((int)kind).ToString() +
                        ", [TIME]=" + Conversion.DateTimeToSQL(time) +
                        " WHERE ID=" + this.fi.ToString() + ";";

                        AddTextParameters(SQLCommand, CurrentUsernameEdit);

                        // True when at least one row matched. Zero means no row has that ID, and
                        // then the timestamp is not read back.
                        bResult = (SQLCommand.ExecuteNonQuery() > 0);

						// The trace is saved whether or not a row matched.
						if (traceActive)
							SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Update, SQLCommand.CommandText, sChanges);

						if (bResult)
                        {
                            SQLCommand.CommandText = "SELECT TIMESTAMP FROM DATA_PROCESS WHERE ID=" + this.fi.ToString();
                            this.timeStamp = Convert.ToDateTime(SQLCommand.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                            this.usernameEdit = CurrentUsernameEdit;
                            bResult = true;
						}
					}
                    else
                        bResult = true;
                }

                // Runs on the insert, update and unchanged paths, including an update that matched
                // no rows, so the next call compares against the values just handled.
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // The copy is left untouched here, so the same differences are found again on a
                // retry. If the failure came after the INSERT, fi already holds the new identity,
                // and a retry takes the UPDATE path.
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);

                ExceptionMessage = ex.Message;
                bResult = false;
            }
            finally
            {
                // Runs on success and on failure, so the connection opened above is closed on
                // every path.
                if (SQLConnection != null)
                {
                    if (SQLConnection.State != System.Data.ConnectionState.Closed)
                    {
                        SQLConnection.Close();
                    }
                }
            }

            return bResult;
        }

		/// <summary>
		/// Binds the five placeholders that both the INSERT and the UPDATE use. Null strings become
		/// empty strings, so these columns get '' instead of NULL. A new text column needs its
		/// placeholder added here as well.
		/// </summary>
		private void AddTextParameters(SqlCommand SQLCommand, string CurrentUsernameEdit)
		{
			SQLCommand.Parameters.AddWithValue("@Name", name ?? "");
			SQLCommand.Parameters.AddWithValue("@Address", address ?? "");
			SQLCommand.Parameters.AddWithValue("@InstanceGUID", instanceGUID ?? "");
			SQLCommand.Parameters.AddWithValue("@Username", CurrentUsernameEdit ?? "");
			SQLCommand.Parameters.AddWithValue("@OutputVariable", outputVariable ?? "");
		}

		/// <summary>
		/// Clears ID_DataProcess in REPORTS_COLUMNS before deleting the row, so no report column is
		/// left pointing at it. The two statements run without a transaction, and affected-row
		/// counts are not checked, so a missing row still returns true.
		/// </summary>
		public override bool Delete(string CurrentUsernameEdit)
		{
			bool bResult = false;

			SqlConnection SQLConnection = new SqlConnection();

			try
			{
				SQLConnection.ConnectionString = connectionString;
				SqlCommand SQLCommand = new SqlCommand();
				SQLCommand.Connection = SQLConnection;
				SQLCommand.CommandType = System.Data.CommandType.Text;
				SQLConnection.Open();

				SQLCommand.CommandText = "UPDATE REPORTS_COLUMNS SET ID_DataProcess=NULL WHERE ID_DataProcess=" + this.fi.ToString();
				SQLCommand.ExecuteNonQuery();

				SQLCommand.CommandText = "DELETE FROM DATA_PROCESS WHERE ID=" + this.fi.ToString();
				SQLCommand.ExecuteNonQuery();

				// CommandText now holds the DELETE statement. The field values are still in
				// memory, so the note can list them all.
				if (traceActive)
					SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Delete, SQLCommand.CommandText, "Removed record ID = " + this.fi.ToString() + " " + GetSaveChangesTraceNotes(true));

				// Resetting fi means a later SaveChanges on this object inserts a new row.
				this.fi = -1;
				bResult = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);

                bResult = false;
            }
            finally
            {
                if (SQLConnection != null)
                {
                    if (SQLConnection.State != System.Data.ConnectionState.Closed)
                    {
                        SQLConnection.Close();
                    }
                }
            }

            return bResult;
        }

    }
}
