/*
 * Represents one row of the SQL_COMMANDS_SCHEDULER table and runs the SQL text stored in it. The
 * constructor copies each column from the reader's current row and keeps the field default
 * wherever a column is DBNull. ExecuteCommands opens a new connection from the saved connection
 * string and runs the command text. It then writes the outcome back to the same row: the execution
 * time on success, or the execution time, exception time and message on failure. It also copies
 * those values into the in-memory fields. ExecutionMode, Interval and IntervalUM are stored and
 * exposed, but neither method here reads them.
 */
using BIG.Static;
using BIG.Static.Enum;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Timers;

namespace BIG.Database.Classes
{
    //************************************************************************
    #region BIGSQLCommandsScheduler - BIGSQLCommandsScheduler
    public class BIGSQLCommandsScheduler
    {
        #region [    BIGSQLCommandsScheduler Property    ]
        public int ID { get => id; set => id = value; }
        public DateTime TimeStamp { get => timeStamp; set => timeStamp = value; }
        /// <summary>
        /// These setters pass the value through Conversion.DelphiValueToString. The constructor
        /// assigns the fields directly, so values loaded from the reader skip that conversion.
        /// </summary>
        public string Username { get => username; set => username = Conversion.DelphiValueToString(value); }
        public string Name { get => name; set => name = Conversion.DelphiValueToString(value); }
        public string CommandText { get => commandText; set => commandText = Conversion.DelphiValueToString(value); }
        public SQLCommand_ExecutionMode ExecutionMode { get => executionMode; set => executionMode = value; }
        public int Interval { get => interval; set => interval = value; }
        public Time_UM IntervalUM { get => intervalUM; set => intervalUM = value; }
        public bool Active { get => active; set => active = value; }
        public bool Updated { get => updated; set => updated = value; }
        public bool Deleted { get => deleted; set => deleted = value; }
        public DateTime LastExecutionTimestamp { get => lastExecutionTimestamp; set => lastExecutionTimestamp = value; }
        public DateTime LastExceptionTimeStamp { get => lastExceptionTimeStamp; set => lastExceptionTimeStamp = value; }
        public string LastException { get => lastException; set => lastException = Conversion.DelphiValueToString(value); }
        #endregion
        //-------------------------------------------------------------------------------------------

        private string connectionString = "";
        /// <summary>
        /// Stays -1 when the ID column is null, and ExecuteCommands then writes to the row matching
        /// that value.
        /// </summary>
        private int id = -1;
        private string username = "";
        private DateTime timeStamp = DateTime.MinValue;
        private string name = "";
        private string commandText = "";
        private SQLCommand_ExecutionMode executionMode = SQLCommand_ExecutionMode.Single_Command;
        /// <summary>
        /// A null Interval or Interval_UM column leaves these defaults, which together mean 10
        /// seconds.
        /// </summary>
        private int interval = 10;
        private Time_UM intervalUM = Time_UM.Second;
        private bool active = false;
        private bool updated = false;
        private bool deleted = false;
        private DateTime lastExecutionTimestamp = DateTime.MinValue;
        private DateTime lastExceptionTimeStamp = DateTime.MinValue;
        private string lastException = "";

        /// <summary>
        /// Reader must already sit on a row that has all fifteen named columns, because the indexer
        /// throws for a column name it cannot find. The reader is neither advanced nor closed here.
        /// </summary>
        public BIGSQLCommandsScheduler(string DBConnectionString, ref SqlDataReader Reader)
        {
            connectionString = DBConnectionString;
            // The culture only affects a date column that arrives as a string; Convert.ToDateTime
            // returns a DateTime value unchanged.
            CultureInfo ci = Static.BIG.ITCultureInfo();
            if (!DBNull.Value.Equals(Reader["ID"])) id = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["TIMESTAMP"])) timeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], ci);
            if (!DBNull.Value.Equals(Reader["USERNAME"])) username = Conversion.SQLToStr(Convert.ToString(Reader["USERNAME"]));
            if (!DBNull.Value.Equals(Reader["Name"])) name = Conversion.SQLToStr(Convert.ToString(Reader["Name"]));
            if (!DBNull.Value.Equals(Reader["CommandText"])) commandText = Conversion.SQLToStr(Convert.ToString(Reader["CommandText"]));
            // The integer is cast to the enum without a range check, so an undefined number is
            // kept as it is.
            if (!DBNull.Value.Equals(Reader["ExecutionMode"])) executionMode = (SQLCommand_ExecutionMode)(Convert.ToInt32(Reader["ExecutionMode"]));
            if (!DBNull.Value.Equals(Reader["Interval"])) interval = Convert.ToInt32(Reader["Interval"]);
            if (!DBNull.Value.Equals(Reader["Interval_UM"])) intervalUM = (Time_UM)(Convert.ToInt32(Reader["Interval_UM"]));
            // Flags go through their string form into GetBoolFromObjectValue, and a null column
            // leaves the flag false.
            if (!DBNull.Value.Equals(Reader["ACTIVE"])) active = Conversion.GetBoolFromObjectValue(Reader["ACTIVE"].ToString());
            if (!DBNull.Value.Equals(Reader["UPDATED"])) updated = Conversion.GetBoolFromObjectValue(Reader["UPDATED"].ToString());
            if (!DBNull.Value.Equals(Reader["DELETED"])) deleted = Conversion.GetBoolFromObjectValue(Reader["DELETED"].ToString());
            if (!DBNull.Value.Equals(Reader["LastExecutionTimestamp"])) lastExecutionTimestamp = Convert.ToDateTime(Reader["LastExecutionTimestamp"], ci);
            if (!DBNull.Value.Equals(Reader["LastExceptionTimeStamp"])) lastExceptionTimeStamp = Convert.ToDateTime(Reader["LastExceptionTimeStamp"], ci);
            if (!DBNull.Value.Equals(Reader["LastException"])) lastException = Conversion.SQLToStr(Convert.ToString(Reader["LastException"]));

        }

        /// <summary>
        /// Each call uses its own connection, which is opened and closed inside the call. Nothing
        /// is returned and no exception reaches the caller.
        /// </summary>
        public void ExecuteCommands()
        {
            // The outer catch swallows whatever escapes the inner block, including a failed Open
            // or a failed error update in the inner catch, and leaves the fields as they were
            // before that failure.
            try
            {
                SqlConnection sqlConn = new SqlConnection();
                sqlConn.ConnectionString = connectionString;
                SqlCommand sqlComm = new SqlCommand();
                sqlComm.Connection = sqlConn;
                sqlComm.CommandType = CommandType.Text;
                sqlConn.Open();
                // This is set only after Open succeeds and uses the local clock, while the row
                // receives the server's GETDATE(), so the two times can differ.
                lastExecutionTimestamp = DateTime.Now;
                try
                {
                    sqlComm.CommandText = commandText;
                    // If the stored text fails, the success update below is skipped and the catch
                    // records the error.
                    sqlComm.ExecuteNonQuery();
                    // Only LastExecutionTimestamp is touched here, so an earlier LastException and
                    // its timestamp stay in the row.
                    sqlComm.CommandText = "UPDATE SQL_COMMANDS_SCHEDULER SET LastExecutionTimestamp=GETDATE() WHERE ID=" + id.ToString();
                    sqlComm.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    // The stored text is the message, then " with query ", then the command text,
                    // each passed through StrToSQL before it goes inside the quotes. This catch
                    // also handles a failure of the success update, and in that case the message
                    // comes from that update while the query text still shows commandText.
                    sqlComm.CommandText = "UPDATE SQL_COMMANDS_SCHEDULER SET LastExecutionTimestamp=GETDATE(),LastExceptionTimeStamp=GETDATE(),LastException='"
                        + Conversion.StrToSQL(ex.Message) + " with query " + Conversion.StrToSQL(commandText) + "' WHERE ID=" + id.ToString();
                    sqlComm.ExecuteNonQuery();
                    // Copies the local execution time rather than reading the value the database
                    // just wrote.
                    lastExceptionTimeStamp = lastExecutionTimestamp;
                    lastException = ex.Message;
                }
                finally
                {
                    // Runs on both paths; sqlConn is created unconditionally above, so it is
                    // always non-null here.
                    if (sqlConn != null) if (sqlConn.State != ConnectionState.Closed) sqlConn.Close();
                }
            }
            catch
            {

            }

        }
    }
    #endregion
    //************************************************************************
}
