/*
 * Keeps the history tables of a SQL Server database in shape. One method writes evenly spaced,
 * interpolated LOG_TELEGRAMS rows between two timestamps and two values; the rest purge or archive
 * old rows from the logging tables. Each purge or archive method opens its own SqlConnection from
 * _connectionString and runs text commands on it. The batched ones repeat a DELETE limited by TOP
 * until ExecuteNonQuery reports zero affected rows. Most tables have a pair of overloads: one
 * taking Days removes only rows older than now minus that many days and does nothing when Days is
 * not positive, and the other clears the table, or one kind of row, regardless of age. Every
 * method catches exceptions and logs them through _bigLogger with code 99 instead of throwing, so
 * callers never see the error itself.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIGStatic = BIG.Static.BIG;
using Enum = BIG.Static.Enum;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Inserts synthetic history rows between a start and an end point. The time span is cut
        /// into NumberOfStep slots of SplitByNumber units, and each inner slot boundary gets a
        /// value linearly interpolated between FromValue and ToValue. The end points themselves get
        /// no rows. Returns true only when statements were built and ExecuteNonQueryRequest reports
        /// success. It returns false when no step fits, a value fails to parse, the table is not
        /// handled, or anything throws.
        /// </summary>
        public bool FillLogRecords(DBTable Table, string InstanceGUID, string Address, string FromDateTime, string ToDateTime, string FromValue, string ToValue, UpdateCase UpdateCase, Time_UM SplitBy, int SplitByNumber, string HiLeveldataFormat)
        {
            bool ret = false;

            try
            {
                DateTime tmp;

                // tmp is the start of the range, and every step time below is an offset from it
                // rather than from the previous step.
                tmp = BIGStatic.GetDateTimeWelbeRiaFormat(FromDateTime);
                TimeSpan TS;
                DateTime tmpTo = BIGStatic.GetDateTimeWelbeRiaFormat(ToDateTime);
                // The end is pulled back one second so that a range that is an exact multiple of
                // the split does not get a step landing on ToDateTime itself. For example, 00:00
                // to 04:00 split by 1 hour gives 03:59:59, so 3 steps (01:00, 02:00, 03:00)
                // instead of 4 with the last one at 04:00.
                TS = tmpTo.AddSeconds(-1) - tmp;
                int NumberOfStep = 0;
                // Only Day, Hour and Minute produce a step count. Month, Second and Year leave
                // NumberOfStep at zero, so the method returns false without writing anything.
                switch (SplitBy)
                {
                    case Time_UM.Day:
                        // TS.Days counts whole days only, and the integer division truncates. A
                        // span of 9 days 23:59:59 split by 3 days gives 9 / 3 = 3 steps. A
                        // SplitByNumber of zero throws DivideByZeroException here, and the catch
                        // turns that into false.
                        NumberOfStep = Math.Abs(TS.Days / SplitByNumber);
                        break;
                    case Time_UM.Hour:
                        // The cast truncates fractional hours before the integer division. For
                        // 00:00 to 10:00 split by 2 hours, TotalHours is about 9.9997, which
                        // truncates to 9, and 9 / 2 = 4 steps. Math.Abs keeps the count positive
                        // even when the end precedes the start.
                        NumberOfStep = Math.Abs((int)TS.TotalHours / SplitByNumber);
                        break;
                    case Time_UM.Minute:
                        NumberOfStep = Math.Abs((int)TS.TotalMinutes / SplitByNumber);
                        break;
                    case Time_UM.Month:
                        break;
                    case Time_UM.Second:
                        break;
                    case Time_UM.Year:
                        break;
                }

                // With zero steps, for example when the range is shorter than one split unit,
                // nothing is parsed or sent and ret stays false.
                if (NumberOfStep > 0)
                {
                    double FromV = 0;
                    double ToV = 0;
                    // Both values must parse as double with the current culture's number format.
                    // Otherwise no statements are built and the method returns false.
                    if (double.TryParse(FromValue, out FromV) && (double.TryParse(ToValue, out ToV)))
                    {
                        // Dividing by NumberOfStep + 1 spaces the values so that neither FromV nor
                        // ToV is written. With FromV = 0, ToV = 10 and 4 steps, the interval is 10
                        // / 5 = 2, giving values 2, 4, 6 and 8.
                        double valueInterval = (ToV - FromV) / (NumberOfStep + 1);
                        List<string> _sqlStatements = new List<string>();
                        // i runs from 1 through NumberOfStep inclusive, so i = 0 (the start) and i
                        // = NumberOfStep + 1 (the end) are both skipped.
                        for (int i = 1; i < (NumberOfStep + 1); i++)
                        {
                            // Each value is rounded to 5 decimals before any integer rounding.
                            // With FromV = 0, ToV = 1 and 2 steps, step 1 is 0.333333… and becomes
                            // 0.33333.
                            double stepValue = Math.Round(FromV + (valueInterval * i), 5);
                            
                            // The format check is an exact, case-sensitive string comparison.
                            // Math.Round with no mode rounds midpoints to the even neighbour, so
                            // 2.5 becomes 2 and 3.5 becomes 4.
                            if (HiLeveldataFormat == "INTEGER")
                            {
                                stepValue=Math.Round(stepValue, 0);
                            }
                            // Starts from tmp and is overwritten by the matching unit. Only Day,
                            // Hour and Minute reach this loop, because the other units already
                            // produced zero steps. In the 2-hour example, i = 1..4 gives 02:00,
                            // 04:00, 06:00 and 08:00.
                            DateTime stepTime = tmp;
                            switch (SplitBy)
                            {
                                case Time_UM.Day:
                                    stepTime = tmp.AddDays(SplitByNumber * i);
                                    break;
                                case Time_UM.Hour:
                                    stepTime = tmp.AddHours(SplitByNumber * i);
                                    break;
                                case Time_UM.Minute:
                                    stepTime = tmp.AddMinutes(SplitByNumber * i);
                                    break;
                                case Time_UM.Month:
                                    break;
                                case Time_UM.Second:
                                    break;
                                case Time_UM.Year:
                                    break;
                            }
                            // Only DBTable.Telegrams builds a statement. For any other table the
                            // list stays empty and the method returns false.
                            switch (Table)
                            {
                                case DBTable.Telegrams:
                                    // Each statement runs only when TREENODES has a FULL_NAME
                                    // column. It inserts into LOG_TELEGRAMS one row per joined
                                    // match of the given address and InstanceGUID in ADDRESSES,
                                    // filling descriptions from TREENODES, GATEWAYS and DEVICES
                                    // with 'NOT FOUND' or '0.0.0' when a join finds nothing. If
                                    // the address is not found, that step inserts nothing.
                                    // MANUALINSERTED is set to 1, and STATE holds the interpolated
                                    // value as a quoted literal.
                                    _sqlStatements.Add("IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME='TREENODES' AND COLUMN_NAME='FULL_NAME') " +
                                                       "INSERT INTO LOG_TELEGRAMS (SOURCE_ADDRESS, DESCRIPTION_SOURCE_ADDRESS, ADDRESS, DESCRIPTION_ADDRESS, DESCRIPTION_ADDRESS_FULL, INSTANCEGUID, DESCRIPTION_GATEWAY, STATE, LOG_DATETIME, UPDATECASE, ID_DEVICE_KIND,MANUALINSERTED) " +
                                                       "SELECT ISNULL(DEVICES.PHYSICAL_ADDRESS, '0.0.0'), ISNULL(DEVICES.DESCRIPTION, 'NOT FOUND'), '" + Conversion.StrToSQL(Address) + "',ISNULL(ADDRESSES.NAME, 'NOT FOUND'), ISNULL(TREENODES.FULL_NAME, ISNULL(ADDRESSES.NAME, 'NOT FOUND')),'" + Conversion.StrToSQL(InstanceGUID) + "'," +
                                                       "ISNULL(GATEWAYS.DESCRIPTION, 'NOT FOUND'),'" + Conversion.FloatToSQL(stepValue) + "'," + Conversion.DateTimeToSQL(stepTime) + "," + ((int)UpdateCase).ToString() + ", ISNULL(ADDRESSES.ID_DEVICE_KIND, 'NOT FOUND'), 1 FROM ADDRESSES " +
                                                       "LEFT OUTER JOIN TREENODES ON TREENODES.[ID_ADDRESS]=ADDRESSES.ID " +
                                                       "LEFT OUTER JOIN GATEWAYS ON GATEWAYS.[INSTANCEGUID]=ADDRESSES.INSTANCEGUID" +
                                                       " LEFT OUTER JOIN ADDRESSES_DEVICES ON ADDRESSES_DEVICES.[ID_ADDRESS]=ADDRESSES.ID " +
                                                       "LEFT OUTER JOIN DEVICES ON DEVICES.[ID]=ADDRESSES_DEVICES.[ID_DEVICE] " +
                                                       "WHERE ADDRESSES.INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' AND ADDRESSES.ADDRESS='" + Conversion.StrToSQL(Address) + "';");
                                    break;
                            }
                        }
                        // Guard so an empty batch is never sent. ret stays false in that case.
                        if (_sqlStatements.Count > 0)
                        {
                            // All step statements go to ExecuteNonQueryRequest as one list with a
                            // 30 second timeout, and its boolean result becomes the method's
                            // result.
                            ret = ExecuteNonQueryRequest(_sqlStatements, 30);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including parse or division failures above, is logged and
                // reported as false.
                if (_bigLogger != null) _bigLogger.Log(99, "FillLogRecords: " + ex.Message);
                ret = false;
            }

            return ret;
        }

        #region Methods

        /// <summary>
        /// Deletes BLACK_BOX rows whose TIMESTAMP is older than Days days before the local current
        /// time, in batches of up to 20000 rows. Nothing happens, and no connection is opened, when
        /// Days is zero or negative.
        /// </summary>
        public void DeleteOldBlackBoxHistoryRecord(int Days)
        {
            SqlConnection _dbConnection = new SqlConnection();
            try
            {
                // A non-positive Days skips the whole purge, so it can never delete rows newer
                // than now.
                if (Days > 0)
                {
                    if (_bigLogger != null) _bigLogger.Log(99, "Deleting " + Days.ToString() + " days old blackbox trace record...");
                    _dbConnection.ConnectionString = _connectionString;
                    SqlCommand _dbCommand = new SqlCommand();
                    _dbCommand.Connection = _dbConnection;
                    _dbCommand.CommandType = CommandType.Text;
                    // CommandTimeout is in seconds and applies to each batch statement separately,
                    // not to the whole loop.
                    _dbCommand.CommandTimeout = 120;
                    // The cutoff is fixed once before the loop, so every batch uses the same
                    // boundary. Rows that age past it while the loop runs are left for the next
                    // call.
                    DateTime tmp = System.DateTime.Now.AddDays(-Days);
                    _dbConnection.Open();
                    int count = 0;
                    // Each pass removes at most 20000 rows, so no single statement has to clear
                    // the whole backlog within the timeout. The loop stops after the first pass
                    // that deletes nothing.
                    do
                    {
                        // The inner SELECT picks up to 20000 qualifying IDs, and the outer DELETE
                        // removes those rows by ID.
                        _dbCommand.CommandText = "DELETE FROM BLACK_BOX WHERE ID IN (SELECT TOP(20000) ID FROM BLACK_BOX WHERE [TIMESTAMP] < " +
                                                 Conversion.DateTimeToSQL(tmp) + ");";
                        // ExecuteNonQuery returns the number of rows the DELETE removed. That
                        // count drives the loop condition.
                        count = _dbCommand.ExecuteNonQuery();
                    } while (count > 0);
                    _dbConnection.Close();
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, "DeleteOldAllTelegramsRecord: " + ex.Message);
            }
        }

        /// <summary>
        /// Empties BLACK_BOX completely, 50000 rows per statement, until a pass removes nothing. It
        /// ignores row age.
        /// </summary>
        public void DeleteOldBlackBoxHistoryRecord()
        {
            SqlConnection _dbConnection = new SqlConnection();
            try
            {
                _dbConnection.ConnectionString = _connectionString;
                SqlCommand _dbCommand = new SqlCommand();
                _dbCommand.Connection = _dbConnection;
                _dbCommand.CommandType = CommandType.Text;
                _dbCommand.CommandTimeout = 120;
                _dbConnection.Open();
                int count = 0;
                do
                {
                    // TOP without ORDER BY removes an arbitrary set of rows. That does not matter
                    // here, because every row goes eventually.
                    _dbCommand.CommandText = "DELETE TOP(50000) FROM BLACK_BOX;";
                    count = _dbCommand.ExecuteNonQuery();
                } while (count > 0);
                _dbConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, "DeleteOldBlackBoxHistoryRecord (ALL): " + ex.Message);
            }
        }

        /// <summary>
        /// Same batched age purge as the black box version, applied to LOG_ALL_TELEGRAMS using its
        /// LOG_DATETIME column. Nothing happens when Days is not positive.
        /// </summary>
        public void DeleteOldAllTelegramsHistoryRecord(int Days)
        {
            SqlConnection _dbConnection = new SqlConnection();
            try
            {
                if (Days > 0)
                {
                    if (_bigLogger != null) _bigLogger.Log(99, "Deleting " + Days.ToString() + " days old all telegrams log record...");
                    _dbConnection.ConnectionString = _connectionString;
                    SqlCommand _dbCommand = new SqlCommand();
                    _dbCommand.Connection = _dbConnection;
                    _dbCommand.CommandType = CommandType.Text;
                    _dbCommand.CommandTimeout = 120;
                    DateTime tmp = System.DateTime.Now.AddDays(-Days);
                    _dbConnection.Open();
                    int count = 0;
                    do
                    {
                        // The cutoff comes from DateTime.Now, so it is local time. The comparison
                        // assumes LOG_DATETIME is stored in the same time base.
                        _dbCommand.CommandText = "DELETE FROM LOG_ALL_TELEGRAMS WHERE ID IN (SELECT TOP(20000) ID FROM LOG_ALL_TELEGRAMS WHERE LOG_DATETIME < " +
                                                 Conversion.DateTimeToSQL(tmp) + ");";
                        count = _dbCommand.ExecuteNonQuery();
                    } while (count > 0);
                    _dbConnection.Close();
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, "DeleteOldAllTelegramsRecord: " + ex.Message);
            }
        }

        /// <summary>
        /// Empties LOG_ALL_TELEGRAMS completely in 50000-row statements, regardless of age.
        /// </summary>
        public void DeleteOldAllTelegramsHistoryRecord()
        {
            SqlConnection _dbConnection = new SqlConnection();
            try
            {
                _dbConnection.ConnectionString = _connectionString;
                SqlCommand _dbCommand = new SqlCommand();
                _dbCommand.Connection = _dbConnection;
                _dbCommand.CommandType = CommandType.Text;
                _dbCommand.CommandTimeout = 120;
                _dbConnection.Open();
                int count = 0;
                do
                {
                    _dbCommand.CommandText = "DELETE TOP(50000) FROM LOG_ALL_TELEGRAMS;";
                    count = _dbCommand.ExecuteNonQuery();
                } while (count > 0);
                _dbConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, "DeleteOldAllTelegramsRecord (ALL): " + ex.Message);
            }
        }

        /// <summary>
        /// Deletes only access events from ACCESS_HISTORY that are older than Days days, in batches
        /// of 20000. Presence events in the same table are kept. Nothing happens when Days is not
        /// positive.
        /// </summary>
        public void DeleteOldAccessesHistoryRecord(int Days)
        {
            SqlConnection _dbConnection = new SqlConnection();

            try
            {
                if (Days > 0)
                {
                    if (_bigLogger != null) _bigLogger.Log(99, "DalsaLix - Deleting " + Days.ToString() + " days old access history log record...");
                    _dbConnection.ConnectionString = _connectionString;
                    SqlCommand _dbCommand = new SqlCommand();
                    _dbCommand.Connection = _dbConnection;
                    _dbCommand.CommandType = CommandType.Text;
                    // This table gets a 600 second per-statement timeout, the longest of any
                    // method here.
                    _dbCommand.CommandTimeout = 600;
                    DateTime tmp = System.DateTime.Now.AddDays(-Days);
                    _dbConnection.Open();
                    int count = 0;
                    do
                    {
                        // The event filter is the integer value of AccessHistoryType.Access,
                        // embedded as a literal. Both the subquery and the delete therefore touch
                        // only access rows.
                        _dbCommand.CommandText = "DELETE FROM ACCESS_HISTORY WHERE ID IN (SELECT TOP(20000) ID FROM ACCESS_HISTORY WHERE [EVENT]=" + ((int)global::BIG.Static.Enum.AccessHistoryType.Access).ToString() +
                                                 " AND TIMESTAMP < " +
                                                 Conversion.DateTimeToSQL(tmp) + ");";
                        count = _dbCommand.ExecuteNonQuery();
                    } while (count > 0);
                    _dbConnection.Close();
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "DeleteOldAccessHistoryRecord", ex.Message);
            }
            finally
            {
                // Closes the connection when an exception left it open. On the normal path it is
                // already closed and nothing more happens.
                if (_dbConnection != null)
                {
                    if (_dbConnection.State != ConnectionState.Closed) _dbConnection.Close();
                }
            }
        }

        /// <summary>
        /// Removes every access event from ACCESS_HISTORY regardless of age, 50000 per statement.
        /// Rows with other EVENT values stay.
        /// </summary>
        public void DeleteOldAccessesHistoryRecord()
        {
            SqlConnection _dbConnection = new SqlConnection();

            try
            {
                _dbConnection.ConnectionString = _connectionString;
                SqlCommand _dbCommand = new SqlCommand();
                _dbCommand.Connection = _dbConnection;
                _dbCommand.CommandType = CommandType.Text;
                _dbCommand.CommandTimeout = 600;
                _dbConnection.Open();
                int count = 0;
                do
                {
                    // Only the EVENT value of AccessHistoryType.Access matches, so presence rows
                    // sharing the table are untouched.
                    _dbCommand.CommandText = "DELETE TOP(50000) FROM ACCESS_HISTORY WHERE [EVENT]=" + ((int)global::BIG.Static.Enum.AccessHistoryType.Access).ToString() + ";";
                    count = _dbCommand.ExecuteNonQuery();
                } while (count > 0);
                _dbConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "DeleteOldAccessHistoryRecord (ALL)", ex.Message);
            }
            finally
            {
                if (_dbConnection != null)
                {
                    if (_dbConnection.State != ConnectionState.Closed) _dbConnection.Close();
                }
            }
        }

        /// <summary>
        /// Deletes presence events older than Days days from ACCESS_HISTORY in batches of 20000,
        /// leaving access events alone. Nothing happens when Days is not positive.
        /// </summary>
        public void DeleteOldPresencesHistoryRecord(int Days)
        {
            SqlConnection _dbConnection = new SqlConnection();

            try
            {
                if (Days > 0)
                {
                    if (_bigLogger != null) _bigLogger.Log(99, "DalsaLix - Deleting " + Days.ToString() + " days old presences history log record...");

                    _dbConnection.ConnectionString = _connectionString;
                    SqlCommand _dbCommand = new SqlCommand();
                    _dbCommand.Connection = _dbConnection;
                    _dbCommand.CommandType = CommandType.Text;
                    _dbCommand.CommandTimeout = 60;
                    DateTime tmp = System.DateTime.Now.AddDays(-Days);
                    _dbConnection.Open();
                    int count = 0;
                    do
                    {
                        // Same shape as the access purge, with the event filter switched to
                        // AccessHistoryType.Presence.
                        _dbCommand.CommandText = "DELETE FROM ACCESS_HISTORY WHERE ID IN (SELECT TOP(20000) ID FROM ACCESS_HISTORY WHERE [EVENT]=" + ((int)global::BIG.Static.Enum.AccessHistoryType.Presence).ToString() + " AND TIMESTAMP < " +
                                                 Conversion.DateTimeToSQL(tmp) + ");";
                        count = _dbCommand.ExecuteNonQuery();
                    } while (count > 0);

                    _dbConnection.Close();
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "DeleteOldPresencesHistoryRecord", ex.Message);
            }
            finally
            {
                if (_dbConnection != null)
                {
                    if (_dbConnection.State != ConnectionState.Closed) _dbConnection.Close();
                }
            }
        }

        /// <summary>
        /// Removes every presence event from ACCESS_HISTORY regardless of age, 50000 per statement.
        /// </summary>
        public void DeleteOldPresencesHistoryRecord()
        {
            SqlConnection _dbConnection = new SqlConnection();

            try
            {
                _dbConnection.ConnectionString = _connectionString;
                SqlCommand _dbCommand = new SqlCommand();
                _dbCommand.Connection = _dbConnection;
                _dbCommand.CommandType = CommandType.Text;
                _dbCommand.CommandTimeout = 60;
                _dbConnection.Open();
                int count = 0;
                do
                {
                    _dbCommand.CommandText = "DELETE TOP(50000) FROM ACCESS_HISTORY WHERE [EVENT]=" + ((int)global::BIG.Static.Enum.AccessHistoryType.Presence).ToString() + ";";
                    count = _dbCommand.ExecuteNonQuery();
                } while (count > 0);
                _dbConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "DeleteOldPresencesHistoryRecord (ALL)", ex.Message);
            }
            finally
            {
                if (_dbConnection != null)
                {
                    if (_dbConnection.State != ConnectionState.Closed) _dbConnection.Close();
                }
            }
        }

        /// <summary>
        /// Deletes BIGLOGICS_LOG rows older than Days days in batches of 20000. Nothing happens
        /// when Days is not positive.
        /// </summary>
        public void DeleteOldAlarmsHistoryRecord(int Days)
        {
            SqlConnection _dbConnection = new SqlConnection();

            try
            {
                if (Days > 0)
                {
                    if (_bigLogger != null) _bigLogger.Log(99, "DalsaLix - Deleting " + Days.ToString() + " days old events log record...");
                    _dbConnection.ConnectionString = _connectionString;
                    SqlCommand _dbCommand = new SqlCommand();
                    _dbCommand.Connection = _dbConnection;
                    _dbCommand.CommandType = CommandType.Text;
                    _dbCommand.CommandTimeout = 60;
                    DateTime tmp = System.DateTime.Now.AddDays(-Days);
                    _dbConnection.Open();
                    int count = 0;
                    do
                    {
                        // Unlike the no-argument overload, this filters only on TIMESTAMP, so rows
                        // of every Kind older than the cutoff are removed.
                        _dbCommand.CommandText = "DELETE FROM BIGLOGICS_LOG WHERE ID IN (SELECT TOP(20000) ID FROM BIGLOGICS_LOG WHERE TIMESTAMP < " +
                                                 Conversion.DateTimeToSQL(tmp) + ");";
                        count = _dbCommand.ExecuteNonQuery();
                    } while (count > 0);
                    _dbConnection.Close();
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "DeleteOldEventsRecord", ex.Message);
            }
            finally
            {
                if (_dbConnection != null)
                {
                    if (_dbConnection.State != ConnectionState.Closed) _dbConnection.Close();
                }
            }
        }

        /// <summary>
        /// Removes every BIGLOGICS_LOG row whose Kind equals the integer value of
        /// AccessHistoryType.Alarm, regardless of age.
        /// </summary>
        public void DeleteOldAlarmsHistoryRecord()
        {
            SqlConnection _dbConnection = new SqlConnection();

            try
            {
                _dbConnection.ConnectionString = _connectionString;
                SqlCommand _dbCommand = new SqlCommand();
                _dbCommand.Connection = _dbConnection;
                _dbCommand.CommandType = CommandType.Text;
                _dbCommand.CommandTimeout = 60;
                _dbConnection.Open();
                int count = 0;
                do
                {
                    // Kind is compared with the Alarm member of AccessHistoryType as a literal
                    // integer. The statement ends with "; " but is otherwise a single DELETE.
                    _dbCommand.CommandText = "DELETE TOP(50000) FROM BIGLOGICS_LOG WHERE [Kind]=" + ((int)global::BIG.Static.Enum.AccessHistoryType.Alarm).ToString() + "; ";
                    count = _dbCommand.ExecuteNonQuery();
                } while (count > 0);
                _dbConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "DeleteOldAlarmsHistoryRecord", ex.Message);
            }
            finally
            {
                if (_dbConnection != null)
                {
                    if (_dbConnection.State != ConnectionState.Closed) _dbConnection.Close();
                }
            }
        }

        /// <summary>
        /// Complement of the alarm purge: removes every BIGLOGICS_LOG row whose Kind differs from
        /// the Alarm value, regardless of age.
        /// </summary>
        public void DeleteOldLogicsHistoryRecord()
        {
            SqlConnection _dbConnection = new SqlConnection();

            try
            {
                _dbConnection.ConnectionString = _connectionString;
                SqlCommand _dbCommand = new SqlCommand();
                _dbCommand.Connection = _dbConnection;
                _dbCommand.CommandType = CommandType.Text;
                _dbCommand.CommandTimeout = 60;
                _dbConnection.Open();
                int count = 0;
                do
                {
                    // Together with the alarm purge this covers every row with a non-null Kind. In
                    // SQL a NULL Kind matches neither = nor <>, so such rows survive both methods.
                    _dbCommand.CommandText = "DELETE TOP(50000) FROM BIGLOGICS_LOG WHERE [Kind]<>" + ((int)global::BIG.Static.Enum.AccessHistoryType.Alarm).ToString() + "; ";
                    count = _dbCommand.ExecuteNonQuery();
                } while (count > 0);
                _dbConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "DeleteOldLogicsHistoryRecord", ex.Message);
            }
            finally
            {
                if (_dbConnection != null)
                {
                    if (_dbConnection.State != ConnectionState.Closed) _dbConnection.Close();
                }
            }
        }

        /// <summary>
        /// Deletes USERS_HISTORY rows whose LOGIN time is older than Days days, in batches of
        /// 20000. Nothing happens when Days is not positive.
        /// </summary>
        public void DeleteOldLoginsHistoryRecord(int Days)
        {
            SqlConnection _dbConnection = new SqlConnection();

            try
            {
                if (Days > 0)
                {
                    if (_bigLogger != null) _bigLogger.Log(99, "DalsaLix - Deleting " + Days.ToString() + " days old login history record...");
                    _dbConnection.ConnectionString = _connectionString;
                    SqlCommand _dbCommand = new SqlCommand();
                    _dbCommand.Connection = _dbConnection;
                    _dbCommand.CommandType = CommandType.Text;
                    _dbCommand.CommandTimeout = 60;
                    DateTime tmp = System.DateTime.Now.AddDays(-Days);
                    _dbConnection.Open();
                    int count = 0;
                    do
                    {
                        // Age is judged by the LOGIN column, so a row's age counts from when the
                        // session started.
                        _dbCommand.CommandText = "DELETE FROM USERS_HISTORY WHERE ID IN (SELECT TOP(20000) ID FROM USERS_HISTORY WHERE LOGIN < " +
                                                 Conversion.DateTimeToSQL(tmp) + ");";
                        count = _dbCommand.ExecuteNonQuery();
                    } while (count > 0);
                    _dbConnection.Close();
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "DeleteOldLoginHistoryRecord", ex.Message);
            }
            finally
            {
                if (_dbConnection != null)
                {
                    if (_dbConnection.State != ConnectionState.Closed) _dbConnection.Close();
                }
            }
        }

        /// <summary>
        /// Empties USERS_HISTORY completely in 50000-row statements, regardless of age.
        /// </summary>
        public void DeleteOldLoginsHistoryRecord()
        {
            SqlConnection _dbConnection = new SqlConnection();

            try
            {
                _dbConnection.ConnectionString = _connectionString;
                SqlCommand _dbCommand = new SqlCommand();
                _dbCommand.Connection = _dbConnection;
                _dbCommand.CommandType = CommandType.Text;
                _dbCommand.CommandTimeout = 60;
                _dbConnection.Open();
                int count = 0;
                do
                {
                    _dbCommand.CommandText = "DELETE TOP(50000) FROM USERS_HISTORY;";
                    count = _dbCommand.ExecuteNonQuery();
                } while (count > 0);
                _dbConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "DeleteOldLoginHistoryRecord (ALL)", ex.Message);
            }
            finally
            {
                if (_dbConnection != null)
                {
                    if (_dbConnection.State != ConnectionState.Closed) _dbConnection.Close();
                }
            }
        }

        /// <summary>
        /// Deletes LOG_DATA_PROCESSED rows whose StartProcess is older than Days days, in batches
        /// of 20000. Nothing happens when Days is not positive.
        /// </summary>
        public void DeleteOldDataProcessedHistoryRecord(int Days)
        {
            SqlConnection _dbConnection = new SqlConnection();
            try
            {
                if (Days > 0)
                {
                    if (_bigLogger != null) _bigLogger.Log(99, "DalsaLix - Deleting " + Days.ToString() + " days old data processed record...");
                    _dbConnection.ConnectionString = _connectionString;
                    SqlCommand _dbCommand = new SqlCommand();
                    _dbCommand.Connection = _dbConnection;
                    _dbCommand.CommandType = CommandType.Text;
                    _dbCommand.CommandTimeout = 60;
                    DateTime tmp = System.DateTime.Now.AddDays(-Days);
                    _dbConnection.Open();
                    int count = 0;
                    do
                    {
                        // Age is judged by StartProcess, so the start of a processing run decides
                        // whether its row goes.
                        _dbCommand.CommandText = "DELETE FROM LOG_DATA_PROCESSED WHERE ID IN (SELECT TOP(20000) ID FROM LOG_DATA_PROCESSED WHERE StartProcess < " +
                                                 Conversion.DateTimeToSQL(tmp) + ");";
                        count = _dbCommand.ExecuteNonQuery();
                    } while (count > 0);
                    _dbConnection.Close();
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "DeleteOldDataProcessedHistoryRecord", ex.Message);
            }
            finally
            {
                if (_dbConnection != null)
                {
                    if (_dbConnection.State != ConnectionState.Closed) _dbConnection.Close();
                }
            }
        }

        /// <summary>
        /// Empties LOG_DATA_PROCESSED completely in 50000-row statements, regardless of age.
        /// </summary>
        public void DeleteOldDataProcessedHistoryRecord()
        {
            SqlConnection _dbConnection = new SqlConnection();

            try
            {
                _dbConnection.ConnectionString = _connectionString;
                SqlCommand _dbCommand = new SqlCommand();
                _dbCommand.Connection = _dbConnection;
                _dbCommand.CommandType = CommandType.Text;
                _dbCommand.CommandTimeout = 60;
                _dbConnection.Open();
                int count = 0;
                do
                {
                    _dbCommand.CommandText = "DELETE TOP(50000) FROM LOG_DATA_PROCESSED;";
                    count = _dbCommand.ExecuteNonQuery();
                } while (count > 0);
                _dbConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "DeleteOldDataProcessedHistoryRecord (ALL)", ex.Message);
            }
            finally
            {
                if (_dbConnection != null)
                {
                    if (_dbConnection.State != ConnectionState.Closed) _dbConnection.Close();
                }
            }
        }

        /// <summary>
        /// Deletes LOG_DATA_PROCESSED rows matching a caller-supplied condition. The where string
        /// must be a complete SQL boolean expression without the WHERE keyword, because it is
        /// appended verbatim.
        /// </summary>
        public void DeleteLogDataProcessByWhere(string where)
        {
            SqlConnection _dbConnection = new SqlConnection();

            try
            {
                _dbConnection.ConnectionString = _connectionString;
                SqlCommand _dbCommand = new SqlCommand();
                _dbCommand.Connection = _dbConnection;
                _dbCommand.CommandType = CommandType.Text;
                _dbCommand.CommandTimeout = 60;
                _dbConnection.Open();
                int count = 0;
                do
                {
                    // There is no TOP limit here, so the first pass removes every matching row at
                    // once within the 60 second timeout.
                    _dbCommand.CommandText = "DELETE FROM LOG_DATA_PROCESSED WHERE " + where;
                    // Because the first pass deletes everything that matches, the loop normally
                    // runs exactly twice: once to delete and once to see zero rows affected. It
                    // runs only once when nothing matched.
                    count = _dbCommand.ExecuteNonQuery();
                } while (count > 0);
                _dbConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "DeleteLogDataProcessByWhere", ex.Message);
            }
            finally
            {
                if (_dbConnection != null)
                {
                    if (_dbConnection.State != ConnectionState.Closed) _dbConnection.Close();
                }
            }
        }

        /// <summary>
        /// Moves LOG_TELEGRAMS rows older than Days days into the table named by DBTable: first
        /// copies them, then deletes them from LOG_TELEGRAMS. Nothing happens when Days is not
        /// positive. The target table must have all fourteen listed columns.
        /// </summary>
        public void ArchiveOldValuesHistoryRecord(string DBTable, int Days)
        {
            SqlConnection _dbConnection = new SqlConnection();

            try
            {
                if (Days > 0)
                {
                    _dbConnection.ConnectionString = _connectionString;
                    SqlCommand _dbCommand = new SqlCommand();
                    _dbCommand.Connection = _dbConnection;
                    _dbCommand.CommandType = CommandType.Text;
                    _dbCommand.CommandTimeout = 180;
                    _dbConnection.Open();
                    // The cutoff is turned into a SQL literal once and reused by both statements,
                    // so the copy and the delete select exactly the same age boundary.
                    string dt = Conversion.DateTimeToSQL(System.DateTime.Now.AddDays(-Days));
                    // One unbatched INSERT…SELECT copies all qualifying rows within the 180 second
                    // timeout. DBTable is inserted as the table name as given.
                    _dbCommand.CommandText =
                        "INSERT INTO " + DBTable +
                        " ([ADDRESS],[DESCRIPTION_ADDRESS],[INSTANCEGUID],[DESCRIPTION_GATEWAY],[STATE],[LOG_DATETIME],[UPDATECASE],[DESCRIPTION_ADDRESS_FULL],[SOURCE_ADDRESS],[DESCRIPTION_SOURCE_ADDRESS],[ID_DEVICE_KIND],[USERNAME],[TIMESTAMP],[ManualInserted]) " +
                        "SELECT [ADDRESS],[DESCRIPTION_ADDRESS],[INSTANCEGUID],[DESCRIPTION_GATEWAY],[STATE],[LOG_DATETIME],[UPDATECASE],[DESCRIPTION_ADDRESS_FULL],[SOURCE_ADDRESS],[DESCRIPTION_SOURCE_ADDRESS],[ID_DEVICE_KIND],[USERNAME],[TIMESTAMP],[ManualInserted] FROM LOG_TELEGRAMS " +
                        "WHERE Log_DateTime < " + dt + ";";
                    _dbCommand.ExecuteNonQuery();
                    // The delete runs only after the insert returns. If the insert throws, control
                    // jumps to the catch and no rows are removed from LOG_TELEGRAMS.
                    _dbCommand.CommandText = "DELETE FROM LOG_TELEGRAMS WHERE Log_DateTime < " + dt + ";";
                    _dbCommand.ExecuteNonQuery();
                    _dbConnection.Close();
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "ArchiveOldValuesHistoryRecord", ex.Message);
            }
            finally
            {
                if (_dbConnection != null)
                {
                    if (_dbConnection.State != ConnectionState.Closed) _dbConnection.Close();
                }
            }
        }

        /// <summary>
        /// Deletes rows older than Days days, by Log_DateTime, from the table named in DBTable, or
        /// from LOG_TELEGRAMS when DBTable is the empty default. It works in batches of 20000.
        /// Nothing happens when Days is not positive.
        /// </summary>
        public void DeleteOldValuesHistoryRecord(int Days, string DBTable = "")
        {
            SqlConnection _dbConnection = new SqlConnection();

            try
            {
                if (Days > 0)
                {
                    _dbConnection.ConnectionString = _connectionString;
                    SqlCommand _dbCommand = new SqlCommand();
                    _dbCommand.Connection = _dbConnection;
                    _dbCommand.CommandType = CommandType.Text;
                    _dbCommand.CommandTimeout = 60;
                    _dbConnection.Open();
                    int count = 0;
                    // The cutoff literal is built once, so all batches share the same boundary.
                    string dt = Conversion.DateTimeToSQL(System.DateTime.Now.AddDays(-Days));
                    do
                    {
                        // A named table must have ID and Log_DateTime columns, since both the
                        // subquery and the delete use them.
                        if (DBTable != "")
                            _dbCommand.CommandText = "DELETE FROM " + DBTable + " WHERE ID IN (SELECT TOP(20000) ID FROM " + DBTable + " WHERE Log_DateTime < " + dt + ");";
                        else
                            _dbCommand.CommandText = "DELETE FROM LOG_TELEGRAMS WHERE ID IN (SELECT TOP(20000) ID FROM LOG_TELEGRAMS WHERE Log_DateTime < " + dt + ");";
                        count = _dbCommand.ExecuteNonQuery();
                    } while (count > 0);
                    _dbConnection.Close();
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "DeleteOldDeviceStatesRecord", ex.Message);
            }
            finally
            {
                if (_dbConnection != null)
                {
                    if (_dbConnection.State != ConnectionState.Closed) _dbConnection.Close();
                }
            }
        }

        /// <summary>
        /// Empties LOG_TELEGRAMS completely in 50000-row statements, regardless of age. It has no
        /// table parameter, unlike the Days overload.
        /// </summary>
        public void DeleteOldValuesHistoryRecord()
        {
            SqlConnection _dbConnection = new SqlConnection();

            try
            {
                _dbConnection.ConnectionString = _connectionString;
                SqlCommand _dbCommand = new SqlCommand();
                _dbCommand.Connection = _dbConnection;
                _dbCommand.CommandType = CommandType.Text;
                _dbCommand.CommandTimeout = 60;
                _dbConnection.Open();
                int count = 0;
                do
                {
                    // Always targets LOG_TELEGRAMS. Archive tables filled by
                    // ArchiveOldValuesHistoryRecord are not touched here.
                    _dbCommand.CommandText = "DELETE TOP(50000) FROM LOG_TELEGRAMS;";
                    count = _dbCommand.ExecuteNonQuery();
                } while (count > 0);
                _dbConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "DeleteOldDeviceStatesRecord (ALL)", ex.Message);
            }
            finally
            {
                if (_dbConnection != null)
                {
                    if (_dbConnection.State != ConnectionState.Closed) _dbConnection.Close();
                }
            }
        }

        /// <summary>
        /// Deletes LOG_COMMANDS rows whose Log_DateTime is older than Days days, in batches of
        /// 20000. Nothing happens when Days is not positive.
        /// </summary>
        public void DeleteOldCommandsHistoryRecord(int Days)
        {
            SqlConnection _dbConnection = new SqlConnection();

            try
            {
                if (Days > 0)
                {
                    if (_bigLogger != null) _bigLogger.Log(99, "DalsaLix - Deleting " + Days.ToString() + " days old device commands log record...");
                    _dbConnection.ConnectionString = _connectionString;
                    SqlCommand _dbCommand = new SqlCommand();
                    _dbCommand.Connection = _dbConnection;
                    _dbCommand.CommandType = CommandType.Text;
                    _dbCommand.CommandTimeout = 60;
                    DateTime tmp = System.DateTime.Now.AddDays(-Days);
                    _dbConnection.Open();
                    int count = 0;
                    do
                    {
                        // The cutoff is computed once before the loop and converted to a literal
                        // on each pass, so every pass produces the same boundary.
                        _dbCommand.CommandText = "DELETE FROM LOG_COMMANDS WHERE ID IN (SELECT TOP(20000) ID FROM LOG_COMMANDS WHERE Log_DateTime < " + Conversion.DateTimeToSQL(tmp) + ");";
                        count = _dbCommand.ExecuteNonQuery();
                    } while (count > 0);
                    _dbConnection.Close();
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "DeleteOldDeviceCommandsRecord", ex.Message);
            }
            finally
            {
                if (_dbConnection != null)
                {
                    if (_dbConnection.State != ConnectionState.Closed) _dbConnection.Close();
                }
            }
        }

        /// <summary>
        /// Empties LOG_COMMANDS completely in 50000-row statements, regardless of age.
        /// </summary>
        public void DeleteOldCommandsHistoryRecord()
        {
            SqlConnection _dbConnection = new SqlConnection();

            try
            {
                _dbConnection.ConnectionString = _connectionString;
                SqlCommand _dbCommand = new SqlCommand();
                _dbCommand.Connection = _dbConnection;
                _dbCommand.CommandType = CommandType.Text;
                _dbCommand.CommandTimeout = 60;
                _dbConnection.Open();
                int count = 0;
                do
                {
                    // Like the other full clears, each pass reports how many rows it removed, and
                    // the loop stops when a pass finds the table empty.
                    _dbCommand.CommandText = "DELETE TOP(50000) FROM LOG_COMMANDS;";
                    count = _dbCommand.ExecuteNonQuery();
                } while (count > 0);
                _dbConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(99, GetType().Name, "DeleteOldDeviceCommandsRecord (ALL)", ex.Message);
            }
            finally
            {
                if (_dbConnection != null)
                {
                    if (_dbConnection.State != ConnectionState.Closed) _dbConnection.Close();
                }
            }
        }

        #endregion
    }
}
