/*
 * Writes a log row for a given log table and returns the state and timestamp of the latest earlier
 * row for the same instance and address. Only the TelegramLogChanges case builds an insert. The
 * other table kinds leave the command empty, so the method returns false without opening a
 * connection. For the changes case, one connection runs two statements on a single SqlCommand, so
 * both share the same parameters: first the insert, then a select of the previous row. Errors are
 * logged and turned into false, and the finally block closes the connection on every path.
 */
using System;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using BIG.Static;
using Enum = BIG.Static.Enum;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Insert into database log
        /// </summary>
        /// <param name="Table">Table ot insert info</param>
        /// <param name="InstanceGUID"></param>
        /// <param name="Address"></param>
        /// <param name="DateTime"></param>
        /// <param name="Value"></param>
        /// <param name="PreviousValue">Previous value</param>
        /// <param name="PreviousDateTime">Previus date</param>
        public bool InsertLogRecord(Enum.DBTable Table, string InstanceGUID, string Address, string DateTime, string Value, Enum.UpdateCase UpdateCase, out string PreviousValue, out string PreviousDateTime)
        {
            //Default Value
            PreviousValue = "";
            // These defaults, an empty value and 1900-01-01 in WelbeRia format, are what callers
            // get when no earlier row exists or nothing is read.
            PreviousDateTime = BIG.Static.BIG.GetDateWelbeRiaFormat(new System.DateTime(1900, 1, 1, 0, 0, 0));
            bool Result = false;
            // The connection is created before the try so that the finally block can always reach
            // and close it.
            SqlConnection SQLConnection = new SqlConnection();
            SqlDataReader SQLReader = null;
            try
            {
                string InstCommand = "";
                string InstGetLastValue = "";

                // The three plain log tables only get a table name in InstGetLastValue and an
                // empty InstCommand, so the check before execution returns false for them.
                switch (Table)
                {
                    case Enum.DBTable.TelegramLogAll:
                        {
                            InstCommand = ""; InstGetLastValue = "LOG_ALL_TELEGRAMS";
                        }
                        break;
                    case Enum.DBTable.CommandLog:
                        {
                            InstCommand = ""; InstGetLastValue = "LOG_COMMANDS";
                        }
                        break;
                    case Enum.DBTable.DataProcessedLog:
                        {
                            InstCommand = ""; InstGetLastValue = "LOG_DATA_PROCESSED";
                        }
                        break;

                    case Enum.DBTable.TelegramLogChanges:
                        {
                            //Basar el desnormalizado de la tabla de LOG_TELEGRAMS en los datos de WelbeRia
                            string SQLDate = Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(DateTime));
                            // Address, InstanceGUID and Value are bound as parameters, while the
                            // date and the integer UpdateCase are spliced into the text.
                            // Descriptions come from LEFT JOINs with 'NOT FOUND' fallbacks, and
                            // MANUALINSERTED is fixed at 1. Because the SELECT is driven by
                            // ADDRESSES, nothing is inserted when the address is unknown for that
                            // instance. Several tree nodes or devices can yield several distinct
                            // rows.
                            InstCommand = "INSERT INTO LOG_TELEGRAMS (" +
                                          "SOURCE_ADDRESS, " +
                                          "DESCRIPTION_SOURCE_ADDRESS, " +
                                          "ADDRESS, " +
                                          "DESCRIPTION_ADDRESS, " +
                                          "DESCRIPTION_ADDRESS_FULL, " +
                                          "INSTANCEGUID, " +
                                          "DESCRIPTION_GATEWAY, " +
                                          "STATE, " +
                                          "LOG_DATETIME, " +
                                          "UPDATECASE, " +
                                          "ID_DEVICE_KIND," +
                                          "MANUALINSERTED" +
                                          ") " +
                                          "SELECT DISTINCT ISNULL(DEVICES.PHYSICAL_ADDRESS, '0.0.0'), " +
                                                          "ISNULL(DEVICES.DESCRIPTION, 'NOT FOUND'), " +
                                                          "@Address," +
                                                          "ISNULL(ADDRESSES.NAME, 'NOT FOUND'), " +
                                                          "ISNULL(TREENODES.FULL_NAME, ISNULL(ADDRESSES.NAME, 'NOT FOUND'))," +
                                                          "@InstanceGUID," +
                                                          "ISNULL(GATEWAYS.DESCRIPTION, 'NOT FOUND')," +
                                                          "@Value," +
                                                          SQLDate + "," +
                                                          ((int)UpdateCase).ToString() + ", " +
                                                          "ISNULL(ADDRESSES.ID_DEVICE_KIND, 'NOT FOUND'), " +
                                                          "1 " +
                                                     "FROM ADDRESSES " +
                                                     "LEFT OUTER JOIN TREENODES ON TREENODES.[ID_ADDRESS]=ADDRESSES.ID " +
                                                     "LEFT OUTER JOIN GATEWAYS ON GATEWAYS.[INSTANCEGUID]=ADDRESSES.INSTANCEGUID " +
                                                     "LEFT OUTER JOIN ADDRESSES_DEVICES ON ADDRESSES_DEVICES.[ID_ADDRESS]=ADDRESSES.ID " +
                                                     "LEFT OUTER JOIN DEVICES ON DEVICES.[ID]=ADDRESSES_DEVICES.[ID_DEVICE] " +
                                                     "WHERE ADDRESSES.INSTANCEGUID=@InstanceGUID AND ADDRESSES.ADDRESS=@Address;";

                            // The strict < on the new row's date skips the row just inserted.
                            // Example: with rows logged at 10:00 and 10:05, inserting 10:10
                            // returns the 10:05 state.
                            InstGetLastValue = "SELECT TOP 1 [STATE],[LOG_DATETIME] FROM LOG_TELEGRAMS WHERE INSTANCEGUID=@InstanceGUID AND ADDRESS=@Address AND [LOG_DATETIME]<" + SQLDate + " ORDER BY [LOG_DATETIME] DESC;";
                        }
                        break;
                }

                if (InstCommand != "")
                {
                    //Execute queries to database
                    SQLConnection.ConnectionString = _connectionString;
                    SqlCommand SQLCommand = new SqlCommand();
                    SQLCommand.Connection = SQLConnection;
                    SQLCommand.CommandType = System.Data.CommandType.Text;
                    // Null arguments become empty strings. These three parameters stay on the
                    // command and serve the follow-up select too.
                    SQLCommand.Parameters.AddWithValue("@Address", Address ?? "");
                    SQLCommand.Parameters.AddWithValue("@InstanceGUID", InstanceGUID ?? "");
                    SQLCommand.Parameters.AddWithValue("@Value", Value ?? "");
                    SQLConnection.Open();
                    SQLCommand.CommandText = InstCommand;
                    // ExecuteScalar only runs the insert here; its return value is ignored.
                    SQLCommand.ExecuteScalar();
                    //Compose select statement
                    SQLCommand.CommandText = InstGetLastValue;
                    // The same command is reused, so @InstanceGUID and @Address are still bound
                    // for the previous-row query.
                    SQLReader = SQLCommand.ExecuteReader();

                    // With no earlier row the outputs keep their defaults, yet the method still
                    // returns true.
                    if (SQLReader.HasRows)
                    {
                        //Get prev value
                        SQLReader.Read();
                        switch (Table)
                        {
                            case Enum.DBTable.TelegramLogChanges:
                                {
                                    if (!DBNull.Value.Equals(SQLReader["STATE"]))
                                        PreviousValue = Convert.ToString(SQLReader["STATE"]);

                                    // The stored date is read with ITCultureInfo and reformatted
                                    // as a WelbeRia timestamp. If this conversion throws,
                                    // PreviousValue may already hold the new state while
                                    // PreviousDateTime keeps its default.
                                    if (!DBNull.Value.Equals(SQLReader["LOG_DATETIME"]))
                                        PreviousDateTime = BIG.Static.BIG.GetTimeStampWelbeRiaFormat(Convert.ToDateTime(SQLReader["LOG_DATETIME"], BIG.Static.BIG.ITCultureInfo()), false);
                                    break;
                                }
                        }
                    }

                    SQLConnection.Close();
                    // True means both statements ran without error, not that the insert wrote a
                    // row.
                    Result = true;
                }
                else
                {
                    Result = false;
                }
                return Result;
            }
            catch (Exception erError)
            {
                //Close reader if is opened
                if (SQLReader != null && !SQLReader.IsClosed)
                    SQLReader.Close();

                // Failures are logged under code 99 with the message prefixed by the method name.
                // The reader is closed here, and the connection is left to the finally block.
                if (_bigLogger != null)
                    _bigLogger.Log(99, "InsertLogRecord: " + erError.Message);

                Result = false;

                return Result;
            }
            finally
            {
                //Close connection
                if (SQLConnection != null && SQLConnection.State != System.Data.ConnectionState.Closed)
                    SQLConnection.Close();
            }
        }
    }
}
