/*
 * Base class for objects that each stand for one database row. It holds the row ID (-1 until
 * stored), the last editor's username, the row timestamp, an optional logger and the audit trace
 * settings. Every constructor path calls SetTraceDetails, so each subclass can set its trace area,
 * section, category, subcategory and table name. Subclasses do the saving, deleting and change
 * tracking. When tracing is on, they call SaveTrace, which inserts a BLACK_BOX row with the
 * action, the SQL text and notes built by AddDifferenceToTraceNote. LoadFromReader fills the
 * shared fields from a SqlDataReader and uses HasColumn to skip columns that are absent or NULL.
 */
using BIG.Shared.Classes;
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using static BIG.Static.Conversion;
using static BIG.Static.Cryptography;
using BIG.Static.Enum;
using System.Reflection;
using Area = BIG.Static.Enum.BlackBox.Area;
using Section = BIG.Static.Enum.BlackBox.Section;
using Category = BIG.Static.Enum.BlackBox.Category;
using SubCategory = BIG.Static.Enum.BlackBox.SubCategory;
using Action = BIG.Static.Enum.BlackBox.Action;

namespace BIG.Database.Classes
{
    public abstract class BIGAbstractClassDB : IBIGAbstractClassDB, IComparable
    {
        /// <summary>
        /// Stays empty until a constructor or the ConnectionString setter assigns it; both
        /// SaveTrace overloads and the subclasses connect with it.
        /// </summary>
        protected string connectionString = "";

        /// <summary>
        /// -1 marks a record that has not been stored yet. Subclass SaveChanges inserts when it
        /// sees -1, and Delete puts -1 back.
        /// </summary>
        protected int id = -1;
        protected string usernameEdit = "";
        /// <summary>
        /// MinValue means no timestamp is known; subclasses then match TIMESTAMP IS NULL in their
        /// update check.
        /// </summary>
        protected System.DateTime timeStamp = DateTime.MinValue;

        protected Logger bigLogger;

        /// <summary>
        /// Only the (Logger, BIGQuery) constructors set this; they also copy its TraceActive and
        /// ConnectionString.
        /// </summary>
        protected BIGQuery _bigQuery;
        protected bool _toDelete;
        protected bool _toSave;

        /// <summary>
        /// The trace fields below are filled by SetTraceDetails and written by SaveTrace as integer
        /// enum values.
        /// </summary>
        protected bool traceActive;
        protected Area traceArea;
        protected Section traceSection;
        protected Category traceCategory;
        protected SubCategory traceSubCategory;
        protected string tableName = "";

        // The record classes read and write the row ID and the table name through these other
        // names as well; each one is the same value as id or tableName.
        protected int fi { get { return id; } set { id = value; } }
        protected int fw { get { return id; } set { id = value; } }
        protected int jv { get { return id; } set { id = value; } }
        protected int _id { get { return id; } set { id = value; } }
        protected int m_ID { get { return id; } set { id = value; } }
        protected int iD { get { return id; } set { id = value; } }
        protected int iID { get { return id; } set { id = value; } }
        protected int rowID { get { return id; } set { id = value; } }
        protected int index { get { return id; } set { id = value; } }
        protected int recordID { get { return id; } set { id = value; } }
        protected string fj { get { return tableName; } set { tableName = value; } }
        protected string fx { get { return tableName; } set { tableName = value; } }
        protected string jw { get { return tableName; } set { tableName = value; } }
        protected string TableName { get { return tableName; } set { tableName = value; } }
        protected string traceTableName { get { return tableName; } set { tableName = value; } }
        protected string traceTargetTable { get { return tableName; } set { tableName = value; } }
        protected string traceTable { get { return tableName; } set { tableName = value; } }
        protected string traceObject { get { return tableName; } set { tableName = value; } }
        protected string traceFunction { get { return tableName; } set { tableName = value; } }
        protected string traceCategoryName { get { return tableName; } set { tableName = value; } }
        protected string traceScope { get { return tableName; } set { tableName = value; } }
        protected string traceItemInvolved { get { return tableName; } set { tableName = value; } }
        protected string tableTrace { get { return tableName; } set { tableName = value; } }
        protected string sqlTable { get { return tableName; } set { tableName = value; } }
        protected string fixedField { get { return tableName; } set { tableName = value; } }
        protected string dbTableName { get { return tableName; } set { tableName = value; } }
        protected string dbTableSaveName { get { return tableName; } set { tableName = value; } }
        protected string dbName { get { return tableName; } set { tableName = value; } }
        protected string dataTable { get { return tableName; } set { tableName = value; } }
        protected string _rootTableReference { get { return tableName; } set { tableName = value; } }
        protected string _TableOrEntityName { get { return tableName; } set { tableName = value; } }
        protected string DBAssociatedTable { get { return tableName; } set { tableName = value; } }
        protected string traceClassName { get { return tableName; } set { tableName = value; } }
        protected string tablenameRef { get { return tableName; } set { tableName = value; } }

        [Obsolete("This constructor is obsolete, suggested use of (Logger, BIGQuery)")]
        public BIGAbstractClassDB()
        {
            // This virtual call runs in the base constructor, so the subclass override executes
            // before the subclass constructor body does.
            SetTraceDetails();
        }

        [Obsolete("This constructor is obsolete, suggested use of (Logger, BIGQuery)")]
        public BIGAbstractClassDB(string DBConnectionString, bool TraceActive) : this()
        {
            // Chaining to this() means SetTraceDetails has already run before these two fields are
            // assigned.
            this.traceActive = TraceActive;
            this.connectionString = DBConnectionString;
        }

        [Obsolete("This constructor is obsolete, suggested use of (Logger, BIGQuery)")]
        public BIGAbstractClassDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : this(DBConnectionString, TraceActive)
        {
            // The logger can stay null here or elsewhere; every logging call in these classes uses
            // ?. so it is skipped when null.
            bigLogger = BIGLogger;
        }

        public BIGAbstractClassDB(Logger Logger, BIGQuery BIGQuery)
        {
            SetTraceDetails();

            bigLogger = Logger;
            _bigQuery = BIGQuery;

            // The values are copied once here. Later changes to the BIGQuery's properties do not
            // reach this object.
            traceActive = BIGQuery.TraceActive;
            connectionString = BIGQuery.ConnectionString;
        }

        public BIGAbstractClassDB(Logger Logger, BIGQuery BIGQuery, SqlDataReader Reader) : this(Logger, BIGQuery)
        {
            // LoadFromReader is virtual, so a subclass override can load its own columns as well
            // as ID, USERNAME and TIMESTAMP.
            LoadFromReader(Reader);

            // Snapshots the loaded state so change detection starts from what the database holds.
            // Without this, the first save would report every field as changed.
            UpdatePreviousValues();
        }

        /// <summary>
        /// Appends a "name|old|new" triple to Notes, with "|" before it when Notes is not empty.
        /// For example, ("ID_AREA", 3, 5) on "" gives "ID_AREA|3|5". A second call with
        /// ("ID_ENVIRONMENT", 1, 2) gives "ID_AREA|3|5|ID_ENVIRONMENT|1|2". Null values become
        /// "prevNULL" or "newNULL". Notes itself must not be null.
        /// </summary>
        protected void AddDifferenceToTraceNote(string FieldName, object PreviousValue, object NewValue, ref string Notes)
        {
            string PreviousValueString = "prevNULL";
            if (PreviousValue != null) PreviousValueString = PreviousValue.ToString();

            string NewValueString = "newNULL";
            if (NewValue != null) NewValueString = NewValue.ToString();

            if (Notes.Length > 0) Notes += "|";
            Notes += FieldName + "|" + PreviousValueString + "|" + NewValueString;
        }

        abstract protected void SetTraceDetails();

        /// <summary>
        /// Opens its own connection and hands it to the overload below. It returns false after
        /// logging if opening or inserting throws, and the finally block closes the connection.
        /// </summary>
        protected bool SaveTrace(string Username, Action Action, string QueryExecuted, string Notes)
        {
            bool result = false;
            SqlConnection SQLConn = new SqlConnection();

            try
            {
                SQLConn.ConnectionString = this.connectionString;
                SQLConn.Open();                
                result = SaveTrace(ref SQLConn, Username, Action, QueryExecuted, Notes);
                SQLConn.Close();
            }
            catch (Exception E)
            {
                bigLogger?.LogException(E, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                if (SQLConn != null) if (SQLConn.State != ConnectionState.Closed) SQLConn.Close();
            }

            return result;
        }

        /// <summary>
        /// Uses the caller's connection as given; it neither opens nor closes it. The timestamp
        /// comes from the server's GETDATE(), and the trace settings plus tableName describe what
        /// was touched.
        /// </summary>
        protected bool SaveTrace(ref SqlConnection Connection, string Username, Action Action, string QueryExecuted, string Notes)
        {
            bool result = false;

            try
            {
                SqlCommand SQLComm = new SqlCommand();
                SQLComm.Connection = Connection;
                SQLComm.CommandType = CommandType.Text;

                SQLComm.CommandText = "INSERT INTO [dbo].[BLACK_BOX] ([USERNAME],[TIMESTAMP],[AREA],[SECTION],[CATEGORY],[SUBCATEGORY],[ACTION],[TABLE_NAME],[QUERY_EXECUTED],[NOTES],[KEYWORDS]) VALUES ('" + StrToSQL(Username) + "', GETDATE(), "+(int)traceArea+", "+(int)traceSection+", "+(int)traceCategory+", "+ (int)traceSubCategory + ", "+(int)Action+", '" + StrToSQL(tableName) + "', '" + StrToSQL(QueryExecuted) + "', '" + StrToSQL(Notes) + "','" + StrToSQL(GetTraceKeywords()) + "');";
                // The scalar result is ignored; success means only that no exception was thrown.
                SQLComm.ExecuteScalar();
                result = true;
            }
            catch (Exception E)
            {
                bigLogger?.LogException(E, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }

            return result;
        }

        /// <summary>
        /// Default empty keywords; override to fill the KEYWORDS column of trace rows.
        /// </summary>
        protected virtual string GetTraceKeywords()
        {
            return "";
        }

        /// <summary>
        /// Calls the subclass overload and logs its message only when the save failed and a message
        /// is present. A failure that produced no exception therefore logs nothing here.
        /// </summary>
        public virtual bool SaveChanges(string CurrentUsernameEdit)
        {
            bool result = SaveChanges(CurrentUsernameEdit, out string ExceptionMessage);

            if( !result && !string.IsNullOrEmpty(ExceptionMessage))
            {
                bigLogger?.LogError(ExceptionMessage, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }

            return result;
        }

        abstract protected string GetSaveChangesTraceNotes();

        abstract public bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        abstract public void UpdatePreviousValues();

        abstract public bool Delete(string CurrentUsernameEdit);

        /// <summary>
        /// Returns true only when the column exists and its current value is not DBNull. For a
        /// missing column, GetOrdinal throws IndexOutOfRangeException and a warning is logged. Any
        /// other exception is logged, and the result is false in each of these cases.
        /// </summary>
        protected bool HasColumn(SqlDataReader Reader, string ColumnName)
        {
            bool result = false;

            try
            {
                Reader.GetOrdinal(ColumnName);
                if (!System.DBNull.Value.Equals(Reader[ColumnName])) result = true;
            }
            catch (IndexOutOfRangeException)
            {
                bigLogger?.LogWarning(tableName + "." + ColumnName + " does not exist", GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name, tableName + "." + ColumnName);
            }

            return result;
        }

        protected virtual bool LoadFromReader(SqlDataReader Reader)
        {
            bool result = true;

            try
            {
                // A column that is absent or NULL leaves the field unchanged, so id stays -1 if ID
                // is not read. If a conversion throws, the fields assigned before it keep their
                // new values and the result is false.
                if (HasColumn(Reader, "ID")) id = Convert.ToInt32(Reader["ID"]);
                if (HasColumn(Reader, "USERNAME")) usernameEdit = Convert.ToString(Reader["USERNAME"]);
                // The text is parsed with the culture that BIG.Static.BIG.ITCultureInfo() returns.
                if (HasColumn(Reader, "TIMESTAMP")) timeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());
            }
            catch (Exception E)
            {
                bigLogger?.LogException(E, GetType().Name, MethodBase.GetCurrentMethod().Name);
                result = false;
            }

            return result;
        }

        virtual public int CompareTo(object obj)
        {

            throw new System.ArgumentException("The method or operation is not implemented.");
        }

        public virtual int Compare(object x, object y)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #region properties

        // Connection string
        public string ConnectionString
        {
            // Stores the value only after DelphiValueToString and GetConnectionStringForDotNet2,
            // so the getter can return a different string from the one assigned.
            set { this.connectionString = BIG.Static.ConnectionString.GetConnectionStringForDotNet2(DelphiValueToString(value)); }
            get { return this.connectionString; }
        }

        // To Delete
        public bool ToDelete
        {
            get { return this._toDelete; }
            set { this._toDelete = value; }
        }

        // To Save
        public bool ToSave
        {
            set { this._toSave = value; }
            get { return this._toSave; }
        }

        public bool TraceActive
        {
            get { return traceActive; }
            set { traceActive = value; }
        }


        public int ID
        {
            set { this.id = value; }
            get { return this.id; }
        }

        public DateTime TimeStamp
        {
            get { return this.timeStamp; }
            set { this.timeStamp = value; }
        }

        public string UserNameEdit
        {
            // Like the other string setters, the value goes through DelphiValueToString before it
            // is stored.
            set { this.usernameEdit = DelphiValueToString(value); }
            get { return this.usernameEdit; }
        }
        #endregion
    }
}
