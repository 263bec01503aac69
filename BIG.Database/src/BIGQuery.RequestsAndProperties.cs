/*
 * Runs plain-text SQL against the database named by _connectionString and reads device property
 * rows from MELVETO_DEVICE_DEVICE_KIND, left-joined with DEVICE_KINDS. Most operations come in
 * pairs: one overload takes an already open SqlConnection by ref and never opens or closes it, and
 * the other opens its own connection, delegates, and closes it again in finally. No method lets an
 * exception escape. Each one catches it, logs through _bigLogger when that is set, and returns a
 * fallback such as false, 0, -1, null or an empty string. Every query is assembled by
 * concatenating the given values into the SQL text.
 */
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Models.BIG;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Xml;

namespace BIG.Database
{
    /// <summary>
    /// This class contains all queries towards BIG database
    /// </summary>
    public partial class BIGQuery
    {
        /// <summary>
        /// Opens a private connection and passes the whole command list to the overload that works
        /// on an open connection, returning that overload's result unchanged. If the connection
        /// cannot be opened, the catch turns the failure into false.
        /// </summary>
        public bool ExecuteNonQueryRequest(List<string> Commands, int CommandTimeout = 30)
        {
            bool toReturn = false;
            // The connection is created outside the try so the finally block can still reach it
            // after any exception.
            SqlConnection db = new SqlConnection();
            try
            {
                db.ConnectionString = _connectionString;
                db.Open();
                toReturn = ExecuteNonQueryRequest(ref db, Commands, CommandTimeout);
                // The normal path closes here. The finally check covers the paths where an
                // exception skipped this line, and it skips a second Close once the state is
                // already Closed.
                db.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "ExecuteNonQueryRequest", ex.Message);
                toReturn = false;
            }
            finally
            {
                if ((db != null) && (db.State != ConnectionState.Closed))
                    db.Close();
            }
            return toReturn;
        }

        /// <summary>
        /// Wraps one command in a one-element list, so it behaves exactly like the list overload,
        /// including its private connection and its false on failure.
        /// </summary>
        public bool ExecuteNonQueryRequest(string CommandText, int CommandTimeout = 30)
        {
            List<string> Commands = new List<string>();
            Commands.Add(CommandText);
            bool toReturn = ExecuteNonQueryRequest(Commands, CommandTimeout);
            Commands.Clear();
            Commands = null;
            return toReturn;
        }

        /// <summary>
        /// Single-command form for a caller-owned connection. The connection must already be open
        /// and is left open afterwards.
        /// </summary>
        public bool ExecuteNonQueryRequest(ref SqlConnection Connection, string CommandText, int CommandTimeout = 30)
        {
            List<string> Commands = new List<string>();
            Commands.Add(CommandText);
            bool toReturn = ExecuteNonQueryRequest(ref Connection, Commands, CommandTimeout);
            Commands.Clear();
            Commands = null;
            return toReturn;
        }

        /// <summary>
        /// Returns the first column of the first row via ExecuteScalar. ADO.NET gives null when
        /// there are no rows and DBNull.Value when that cell is NULL. Any exception yields a boxed
        /// int 0, which looks the same as a real zero result.
        /// </summary>
        public object ExecuteQueryRequest(ref SqlConnection Connection, string CommandText, int CommandTimeout = 30)
        {
            object toReturn = 0;
            try
            {
                // The command uses the caller's connection as is, so the caller owns opening and
                // closing it.
                SqlCommand Command = new SqlCommand();
                Command.Connection = Connection;
                Command.CommandType = CommandType.Text;
                Command.CommandTimeout = CommandTimeout;
                Command.CommandText = CommandText;
                toReturn = Command.ExecuteScalar();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "ExecuteQueryRequest (" + CommandText + ")", ex.Message);
                toReturn = 0;
            }
            return toReturn;
        }

        /// <summary>
        /// Same scalar read, but on a connection opened here and always closed before returning.
        /// Opening failures also give 0.
        /// </summary>
        public object ExecuteQueryRequest(string CommandText, int CommandTimeout = 30)
        {
            object toReturn = 0;
            SqlConnection db = new SqlConnection();
            try
            {
                db.ConnectionString = _connectionString;
                db.Open();
                toReturn = ExecuteQueryRequest(ref db, CommandText, CommandTimeout);
                db.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "ExecuteQueryRequest (" + CommandText + ")", ex.Message);
                toReturn = 0;
            }
            finally
            {
                if ((db != null) && (db.State != ConnectionState.Closed))
                    db.Close();
            }
            return toReturn;
        }

        /// <summary>
        /// The scalar is converted with Convert.ToInt32. A null (no rows) becomes 0, a string "12"
        /// becomes 12, and a decimal 2.5 rounds to even, giving 2. A DBNull or non-numeric text
        /// throws, and the catch turns that into 0 as well.
        /// </summary>
        public int ExecuteScalarRequest(ref SqlConnection Connection, string CommandText, int CommandTimeout = 30)
        {
            int toReturn = 0;
            try
            {
                SqlCommand Command = new SqlCommand();
                Command.Connection = Connection;
                Command.CommandType = CommandType.Text;
                Command.CommandTimeout = CommandTimeout;
                Command.CommandText = CommandText;
                toReturn = Convert.ToInt32(Command.ExecuteScalar());
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "ExecuteScalarRequest (" + CommandText + ")", ex.Message);
                toReturn = 0;
            }
            return toReturn;
        }

        /// <summary>
        /// Opens its own connection and delegates to the overload above. A 0 result can mean a real
        /// zero, no rows, a NULL cell or any failure.
        /// </summary>
        public int ExecuteScalarRequest(string CommandText, int CommandTimeout = 30)
        {
            int toReturn = 0;
            SqlConnection db = new SqlConnection();
            try
            {
                db.ConnectionString = _connectionString;
                db.Open();
                toReturn = Convert.ToInt32(ExecuteScalarRequest(ref db, CommandText, CommandTimeout));
                db.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "ExecuteScalarRequest (" + CommandText + ")", ex.Message);
                toReturn = 0;
            }
            finally
            {
                if ((db != null) && (db.State != ConnectionState.Closed))
                    db.Close();
            }
            return toReturn;
        }

        /// <summary>
        /// Эта процедура позволяет выполнить запрос CommandText, требующий возврата "Rows/Строк_Инсерт/изменения"
        /// </summary>
        public int RowsEffectedAfterQuery(string CommandText, int CommandTimeout = 30)
        {
            // Returns ExecuteNonQuery's count. For INSERT, UPDATE and DELETE that is the affected
            // row count, and for other statements ADO.NET returns -1. An exception gives 0, the
            // same value as touching no rows.
            int toReturn = 0;
            SqlConnection db = new SqlConnection();
            try
            {
                db.ConnectionString = _connectionString;
                SqlCommand Command = new SqlCommand();
                Command.Connection = db;
                Command.CommandType = CommandType.Text;
                // The connection is opened here, after it has been attached to the command. The
                // timeout and text are set next, before ExecuteNonQuery runs.
                db.Open();
                Command.CommandTimeout = CommandTimeout;
                Command.CommandText = CommandText;
                toReturn = Command.ExecuteNonQuery();
                db.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "RowsEffectedAfterQuery (" + CommandText + ")", ex.Message);
                toReturn = 0;
            }
            finally
            {
                if ((db != null) && (db.State != ConnectionState.Closed))
                    db.Close();
            }
            return toReturn;
        }

        public int GetPropertyID(int KnownDeviceID, string PropertyDescription, bool OnlyFromDataBank = true)
        {
            // -1 is the "not found" result, returned both when no row matches and when any step
            // fails.
            int toReturn = -1;
            SqlConnection db = new SqlConnection();
            SqlDataReader rdrProperty = null;
            try
            {
                db.ConnectionString = _connectionString;
                SqlCommand Command = new SqlCommand();
                Command.Connection = db;
                Command.CommandType = CommandType.Text;
                db.Open();
                // The device ID is an int, so only its digits reach the SQL. The description
                // passes through Conversion.StrToSQL before it is placed between single quotes.
                Command.CommandText = "SELECT PROPERTY_IDENTIFICATION FROM MELVETO_DEVICE_DEVICE_KIND WHERE ID_MELVETO_DEVICE=" + KnownDeviceID.ToString() + " AND [DESCRIPTION]='" + Conversion.StrToSQL(PropertyDescription) + "'";
                // With OnlyFromDataBank false, no FROMDATABANK condition is added, so rows with
                // either value can match. That differs from the FromDatabank flag of the methods
                // below, where false means FROMDATABANK = 0.
                if (OnlyFromDataBank)
                    Command.CommandText += " AND [MELVETO_DEVICE_DEVICE_KIND].FROMDATABANK=1";
                rdrProperty = Command.ExecuteReader();
                if (rdrProperty.HasRows)
                {
                    // Only the first matching row is used. If several rows share the device and
                    // description, the rest are ignored, and no ORDER BY fixes which one comes
                    // first.
                    rdrProperty.Read();
                    // A NULL PROPERTY_IDENTIFICATION makes Convert.ToInt32 throw, so the catch
                    // returns -1.
                    toReturn = Convert.ToInt32(rdrProperty["PROPERTY_IDENTIFICATION"]);
                }
                else
                    toReturn = -1;
                rdrProperty.Close();
                db.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetPropertyID", ex.Message);
                toReturn = -1;
            }
            finally
            {
                // The reader is closed before its connection, in both the normal and the failure
                // path.
                if ((rdrProperty != null) && (!rdrProperty.IsClosed))
                    rdrProperty.Close();
                if ((db != null) && (db.State != ConnectionState.Closed))
                    db.Close();
            }
            return toReturn;
        }

        /// <summary>
        /// Get Properties of the Known Device from the table MELVETO_DEVICE_DEVICE_KIND
        /// </summary>
        /// <param name="IDKnownDevice">Identification of the device: from table MELVETO_DEVICES FIELD id</param>
        /// <param name="FromDatabank">Read the properties from Databank (true) or the others (false)</param>
        /// <param name="KnownDeviceDeviceKind">List of Properties</param>
        public bool GetPropertyByIDKnownDeviceAndFromDatabank(int IDKnownDevice, bool FromDatabank, out List<BIGKnownDeviceProperty> KnownDeviceDeviceKind)
        {
            // Returns true only when at least one row was read. No rows and failures both return
            // false.
            bool toReturn = false;
            SqlConnection db = new SqlConnection();
            SqlCommand Command;
            SqlDataReader rdrKnownDeviceDeviceKind = null;
            // The out list is assigned before the try, so callers always receive a non-null list,
            // even when opening the connection fails.
            KnownDeviceDeviceKind = new List<BIGKnownDeviceProperty>();
            try
            {
                KnownDeviceDeviceKind.Clear();
                Command = new SqlCommand();
                db.ConnectionString = _connectionString;
                Command.Connection = db;
                Command.CommandType = CommandType.Text;
                db.Open();
                // The LEFT OUTER JOIN keeps property rows that have no matching DEVICE_KINDS row,
                // and the joined columns then come back as NULL.
                Command.CommandText = "SELECT [ID_DEVICE_KIND],[ID_MELVETO_DEVICE],[PROPERTY_IDENTIFICATION],[DESCRIPTION],[HILEVELDATAFORMAT],[GATEWAYDATAFORMAT],[USE_AS_COUNTER],[DEFAULT_UM],[DEFAULT_FACTOR], DEFAULT_PAYMENT_PROFILE FROM [MELVETO_DEVICE_DEVICE_KIND] LEFT OUTER JOIN [DEVICE_KINDS] ON [DEVICE_KINDS].[ID]=[MELVETO_DEVICE_DEVICE_KIND].[ID_DEVICE_KIND] WHERE [ID_MELVETO_DEVICE]=" + IDKnownDevice.ToString();
                // The flag chooses between two disjoint sets: true selects FROMDATABANK = 1 and
                // false selects FROMDATABANK = 0. It never returns both.
                if (FromDatabank)
                    Command.CommandText += " AND [FROMDATABANK] = 1 ";
                else
                    Command.CommandText += " AND [FROMDATABANK] = 0 ";
                rdrKnownDeviceDeviceKind = Command.ExecuteReader();
                if (rdrKnownDeviceDeviceKind.HasRows)
                {
                    while (rdrKnownDeviceDeviceKind.Read())
                    {
                        // Each BIGKnownDeviceProperty is built from the reader while it sits on
                        // the current row. The false argument goes with the full column list
                        // selected above.
                        KnownDeviceDeviceKind.Add(new BIGKnownDeviceProperty(ref rdrKnownDeviceDeviceKind, false));
                    }
                    // If an exception occurs partway through the loop, the out list keeps the rows
                    // already added, but the result is still false.
                    toReturn = true;
                }
                else
                    toReturn = false;
                rdrKnownDeviceDeviceKind.Close();
                db.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetPropertyByIDKnownDevice IDKnownDevice='" + IDKnownDevice.ToString() + "', exception: ", ex.Message);
                toReturn = false;
            }
            finally
            {
                if ((rdrKnownDeviceDeviceKind != null) && (!rdrKnownDeviceDeviceKind.IsClosed))
                    rdrKnownDeviceDeviceKind.Close();
                if ((db != null) && (db.State != ConnectionState.Closed))
                    db.Close();
            }
            return toReturn;
        }

        /// <summary>
        /// Where is inserted verbatim after WHERE, so it must be valid SQL over the joined tables.
        /// Qualify any column names that both tables share.
        /// </summary>
        public bool GetPropertyByWhere(string Where, out List<BIGKnownDeviceProperty> KnownDeviceDeviceKind, bool OnlyFromDataBank = true)
        {
            bool toReturn = false;
            SqlConnection db = new SqlConnection();
            SqlCommand Command;
            SqlDataReader rdrKnownDeviceDeviceKind = null;
            KnownDeviceDeviceKind = new List<BIGKnownDeviceProperty>();
            try
            {
                KnownDeviceDeviceKind.Clear();
                Command = new SqlCommand();
                db.ConnectionString = _connectionString;
                Command.Connection = db;
                Command.CommandType = CommandType.Text;
                db.Open();
                // The trailing space lets a WHERE clause be appended directly.
                Command.CommandText = "SELECT [ID_DEVICE_KIND],[ID_MELVETO_DEVICE],[PROPERTY_IDENTIFICATION],[DESCRIPTION],[HILEVELDATAFORMAT],[GATEWAYDATAFORMAT],[USE_AS_COUNTER],[DEFAULT_UM],[DEFAULT_FACTOR], DEFAULT_PAYMENT_PROFILE FROM [MELVETO_DEVICE_DEVICE_KIND] LEFT OUTER JOIN [DEVICE_KINDS] ON [DEVICE_KINDS].[ID]=[MELVETO_DEVICE_DEVICE_KIND].[ID_DEVICE_KIND] ";
                // An empty Where returns every row of the join, and OnlyFromDataBank is then
                // ignored because the filter is only added inside this branch. A null Where passes
                // this check, produces a bare "WHERE", the query fails, and false is returned.
                if (Where != "")
                {
                    Command.CommandText += "WHERE " + Where;
                    // Example: a Where of "[ID_MELVETO_DEVICE]=5" with the default flag yields
                    // "... WHERE [ID_MELVETO_DEVICE]=5 AND
                    // [MELVETO_DEVICE_DEVICE_KIND].FROMDATABANK=1". SQL binds AND tighter than OR,
                    // so a Where containing OR needs its own parentheses for the filter to apply
                    // to all of it.
                    if (OnlyFromDataBank)
                        Command.CommandText += " AND [MELVETO_DEVICE_DEVICE_KIND].FROMDATABANK=1";
                }
                rdrKnownDeviceDeviceKind = Command.ExecuteReader();
                if (rdrKnownDeviceDeviceKind.HasRows)
                {
                    while (rdrKnownDeviceDeviceKind.Read())
                    {
                        KnownDeviceDeviceKind.Add(new BIGKnownDeviceProperty(ref rdrKnownDeviceDeviceKind, false));
                    }
                    // true means at least one row matched. An empty list with false means either
                    // no match or a failure, and the log tells them apart.
                    toReturn = true;
                }
                else
                    toReturn = false;
                rdrKnownDeviceDeviceKind.Close();
                db.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetPropertyByWhere, exception: ", ex.Message);
                toReturn = false;
            }
            finally
            {
                if ((rdrKnownDeviceDeviceKind != null) && (!rdrKnownDeviceDeviceKind.IsClosed))
                    rdrKnownDeviceDeviceKind.Close();
                if ((db != null) && (db.State != ConnectionState.Closed))
                    db.Close();
            }
            return toReturn;
        }

        /// <summary>
        /// Get Properties of the Known Device from the table MELVETO_DEVICE_DEVICE_KIND
        /// </summary>
        /// <param name="IDKnownDevice">Identification of the device: from table MELVETO_DEVICES FIELD id</param>
        /// <param name="KnownDeviceDeviceKind">List of Properties (Read only from Databank)</param>
        public bool GetPropertyByIDKnownDevice(ref SqlConnection Connection, int IDKnownDevice, out List<BIGKnownDeviceProperty> KnownDeviceDeviceKind, bool OnlyFromDataBank = true, bool DuringUpdateDB = false)
        {
            // Works on the caller's open connection and never closes it. Only the reader is closed
            // here, so the connection is free for further commands afterwards.
            bool toReturn = false;
            SqlDataReader rdrKnownDeviceDeviceKind = null;
            KnownDeviceDeviceKind = new List<BIGKnownDeviceProperty>();
            try
            {
                KnownDeviceDeviceKind.Clear();
                SqlCommand Command = new SqlCommand();
                Command.Connection = Connection;
                Command.CommandType = CommandType.Text;
                // These six columns are always selected, whatever the flags.
                String SQL = @"
                    SELECT 
                        [ID_DEVICE_KIND],
                        [ID_MELVETO_DEVICE],
                        [PROPERTY_IDENTIFICATION],
                        [DESCRIPTION],
                        [HILEVELDATAFORMAT],
                        [GATEWAYDATAFORMAT]";
                // When DuringUpdateDB is true, the four default and counter columns are left out
                // of the SELECT. The same flag is passed to the BIGKnownDeviceProperty constructor
                // below, so the row object is built for the shorter column set.
                if (!DuringUpdateDB)
                {
                    SQL += @",
                        [USE_AS_COUNTER],
                        [DEFAULT_UM],
                        [DEFAULT_FACTOR], 
                        [DEFAULT_PAYMENT_PROFILE]";
                }

                // IDKnownDevice is an int, so interpolating it puts only digits, and possibly a
                // minus sign, into the SQL.
                SQL += $@"
                    FROM [MELVETO_DEVICE_DEVICE_KIND]
                        LEFT JOIN [DEVICE_KINDS] ON [DEVICE_KINDS].[ID] = [MELVETO_DEVICE_DEVICE_KIND].[ID_DEVICE_KIND] 
                    WHERE [ID_MELVETO_DEVICE] = {IDKnownDevice}";

                // As in GetPropertyID, false drops the FROMDATABANK condition entirely rather than
                // selecting 0.
                if (OnlyFromDataBank)
                    SQL += " AND [MELVETO_DEVICE_DEVICE_KIND].FROMDATABANK = 1";
                Command.CommandText = SQL;
                rdrKnownDeviceDeviceKind = Command.ExecuteReader();
                // There is no else and the catch does not reset the result. true is assigned only
                // after the read loop finishes, so an empty result or any exception leaves false.
                if (rdrKnownDeviceDeviceKind.HasRows)
                {
                    while (rdrKnownDeviceDeviceKind.Read())
                    {
                        // DuringUpdateDB is passed through so the constructor matches the columns
                        // the SELECT actually returned.
                        KnownDeviceDeviceKind.Add(new BIGKnownDeviceProperty(ref rdrKnownDeviceDeviceKind, DuringUpdateDB));
                    }
                    toReturn = true;
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.Log(99, GetType().Name, "GetPropertyByIDKnownDevice IDKnownDevice='" + IDKnownDevice.ToString() + "', exception: ", ex.Message);
            }
            finally
            {
                if ((rdrKnownDeviceDeviceKind != null) && (!rdrKnownDeviceDeviceKind.IsClosed))
                    rdrKnownDeviceDeviceKind.Close();
            }
            return toReturn;
        }

        /// <summary>
        /// Opens a connection, runs the connection-based overload, and closes it. The out list is
        /// assigned first so it is an empty list, not unassigned, if opening fails. The inner call
        /// then replaces it with its own list.
        /// </summary>
        public bool GetPropertyByIDKnownDevice(int IDKnownDevice, out List<BIGKnownDeviceProperty> KnownDeviceDeviceKind, bool OnlyFromDataBank = true, bool DuringUpdateDB = false)
        {
            bool toReturn = false;
            SqlConnection db = new SqlConnection();
            KnownDeviceDeviceKind = new List<BIGKnownDeviceProperty>();
            try
            {
                db.ConnectionString = _connectionString;
                db.Open();
                // The inner call already catches and logs its own errors, so this catch mainly
                // sees connection-opening failures.
                toReturn = GetPropertyByIDKnownDevice(ref db, IDKnownDevice, out KnownDeviceDeviceKind, OnlyFromDataBank, DuringUpdateDB);
                db.Close();
            }
            catch (Exception ex)
            {
                _bigLogger?.Log(99, GetType().Name, "GetPropertyByIDKnownDevice IDKnownDevice='" + IDKnownDevice.ToString() + "', exception: ", ex.Message);
            }
            finally
            {
                if ((db != null) && (db.State != ConnectionState.Closed))
                    db.Close();
            }
            return toReturn;
        }

        /// <summary>
        /// Starts at true and becomes false only if an exception escapes here. A missing property
        /// row, and failures inside the two UPDATE calls (which catch and log their own errors and
        /// whose results are not checked), still return true.
        /// </summary>
        public bool UpdateAddressesAfterPropertyChange(int IDProperty)
        {
            bool toReturn = true;
            try
            {
                BIGMelvetoDeviceDeviceKindDB MelvetoDeviceDeviceKind;
                // Both updates below join back to the property's row through its own ID. They
                // touch addresses and tree nodes linked via ADDRESSES_DEVICES to any device whose
                // ID_MELVETO_DEVICE and PROPERTY_IDENTIFICATION match that row. The first update
                // copies DEFAULT_FACTOR and DEFAULT_UM and sets NAME to the part of DESCRIPTION
                // after the first underscore. For "ABC_Temp", CHARINDEX gives 4, so the substring
                // starts at 5 and yields "Temp". With no underscore, CHARINDEX gives 0, the start
                // is 1, and the whole description is kept. DATALENGTH is never smaller than the
                // remaining character count, so the substring always runs to the end.
                if (GetPropertyDBByID(IDProperty, out MelvetoDeviceDeviceKind))
                {
                    // aggiornamento dell'indirizzo e della gestione della cifra decimale => gestito dal database
                    ExecuteNonQueryRequest(@"UPDATE ADDRESSES SET NAME = SUBSTRING(MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION, CHARINDEX('_', MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION) + 1, DATALENGTH(MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION)), FACTOR = MELVETO_DEVICE_DEVICE_KIND.DEFAULT_FACTOR,
                                ID_MEASURE_UNIT = MELVETO_DEVICE_DEVICE_KIND.DEFAULT_UM
                                FROM ADDRESSES
                                INNER JOIN ADDRESSES_DEVICES ON ADDRESSES_DEVICES.ID_ADDRESS = ADDRESSES.ID
                                INNER JOIN DEVICES ON ADDRESSES_DEVICES.ID_DEVICE = DEVICES.ID
                                INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON DEVICES.ID_MELVETO_DEVICE = MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE AND MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION = ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION
                                WHERE MELVETO_DEVICE_DEVICE_KIND.ID = " + MelvetoDeviceDeviceKind.ID.ToString());

                    // Applies the same after-the-underscore name rule to NODE_NAME of every tree
                    // node whose ID_ADDRESS is one of the linked addresses. It does not depend on
                    // the first update having succeeded.
                    ExecuteNonQueryRequest(@"
                                UPDATE TREENODES SET NODE_NAME = SUBSTRING(MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION, CHARINDEX('_', MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION) + 1, DATALENGTH(MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION))
                                FROM TREENODES
                                INNER JOIN ADDRESSES_DEVICES ON ADDRESSES_DEVICES.ID_ADDRESS = TREENODES.ID_ADDRESS
                                INNER JOIN DEVICES ON ADDRESSES_DEVICES.ID_DEVICE = DEVICES.ID
                                INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON DEVICES.ID_MELVETO_DEVICE = MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE AND MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION = ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION
                                WHERE MELVETO_DEVICE_DEVICE_KIND.ID = " + MelvetoDeviceDeviceKind.ID.ToString());
                }

            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "UpdateAddressesAfterPropertyChange IDProperty='" + IDProperty.ToString() + "', exception: ", ex.Message);
                toReturn = false;
            }
            return toReturn;
        }

        /// <summary>
        /// Get Properties of the Known Device from the table MELVETO_DEVICE_DEVICE_KIND
        /// </summary>
        /// <param name="IDKnownDevice">Identification of the device: from table MELVETO_DEVICES FIELD id</param>
        /// <param name="FromDatabank">Read the properties from Databank (true) or the others (false)</param>
        /// <param name="MelvetoDeviceDeviceKinds">List of Properties</param>
        public bool GetPropertyDBByIDKnownDeviceAndFromDatabank(int IDKnownDevice, bool FromDatabank, out List<BIGMelvetoDeviceDeviceKindDB> MelvetoDeviceDeviceKinds)
        {
            // Same FROMDATABANK rule as GetPropertyByIDKnownDeviceAndFromDatabank (true = 1, false
            // = 0). Here each row becomes a BIGMelvetoDeviceDeviceKindDB instead.
            bool toReturn = false;
            SqlConnection db = new SqlConnection();
            SqlCommand Command;
            SqlDataReader rdrKnownDeviceDeviceKind = null;
            MelvetoDeviceDeviceKinds = new List<BIGMelvetoDeviceDeviceKindDB>();
            try
            {
                MelvetoDeviceDeviceKinds.Clear();
                Command = new SqlCommand();
                db.ConnectionString = _connectionString;
                Command.Connection = db;
                Command.CommandType = CommandType.Text;
                db.Open();
                // MELVETO_DEVICE_DEVICE_KIND.ID must be table-qualified because DEVICE_KINDS also
                // has an ID column, as the join condition shows. This query also adds the row ID
                // and the two LORA columns that the other property queries do not select.
                Command.CommandText = "SELECT MELVETO_DEVICE_DEVICE_KIND.ID,[ID_DEVICE_KIND],[ID_MELVETO_DEVICE],[PROPERTY_IDENTIFICATION],MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION],[HILEVELDATAFORMAT],[GATEWAYDATAFORMAT], LORA_ADDRESS_DECODING_ID_VALUE, LORA_DEFAULT_ENCODE, USE_AS_COUNTER, DEFAULT_FACTOR, DEFAULT_UM, DEFAULT_PAYMENT_PROFILE  FROM [MELVETO_DEVICE_DEVICE_KIND] LEFT OUTER JOIN [DEVICE_KINDS] ON [DEVICE_KINDS].[ID]=[MELVETO_DEVICE_DEVICE_KIND].[ID_DEVICE_KIND] WHERE [ID_MELVETO_DEVICE]=" + IDKnownDevice.ToString();
                if (FromDatabank)
                    Command.CommandText += " AND [FROMDATABANK] = 1 ";
                else
                    Command.CommandText += " AND [FROMDATABANK] = 0 ";
                rdrKnownDeviceDeviceKind = Command.ExecuteReader();
                if (rdrKnownDeviceDeviceKind.HasRows)
                {
                    while (rdrKnownDeviceDeviceKind.Read())
                    {
                        // MelvetoDeviceDeviceKindData reads the row the reader is currently
                        // positioned on, so it is called only after Read has returned true.
                        MelvetoDeviceDeviceKinds.Add(MelvetoDeviceDeviceKindData(ref rdrKnownDeviceDeviceKind));
                    }
                    toReturn = true;
                }
                else
                    toReturn = false;
                rdrKnownDeviceDeviceKind.Close();
                db.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetPropertyDBByIDKnownDeviceAndFromDatabank IDKnownDevice='" + IDKnownDevice.ToString() + "', exception: ", ex.Message);
                toReturn = false;
            }
            finally
            {
                if ((rdrKnownDeviceDeviceKind != null) && (!rdrKnownDeviceDeviceKind.IsClosed))
                    rdrKnownDeviceDeviceKind.Close();
                if ((db != null) && (db.State != ConnectionState.Closed))
                    db.Close();
            }
            return toReturn;
        }

        /// <summary>
        /// Get a Property from the table MELVETO_DEVICE_DEVICE_KIND by its ID
        /// </summary>
        /// <param name="ID">Identification of the property: from table MELVETO_DEVICE_DEVICE_KIND FIELD id</param>
        /// <param name="MelvetoDeviceDeviceKinds">The Property found</param>
        public bool GetPropertyDBByID(int ID, out BIGMelvetoDeviceDeviceKindDB MelvetoDeviceDeviceKinds)
        {
            // The out value starts as null and stays null unless a row is found and converted, so
            // false always comes with null.
            bool toReturn = false;
            SqlConnection db = new SqlConnection();
            SqlDataReader rdrKnownDeviceDeviceKind = null;
            MelvetoDeviceDeviceKinds = null;
            try
            {
                SqlCommand Command = new SqlCommand();
                db.ConnectionString = _connectionString;
                Command.Connection = db;
                Command.CommandType = CommandType.Text;
                db.Open();
                // The filter is on the table's primary ID column, so at most the first returned
                // row is used.
                Command.CommandText = "SELECT MELVETO_DEVICE_DEVICE_KIND.ID,[ID_DEVICE_KIND],[ID_MELVETO_DEVICE],[PROPERTY_IDENTIFICATION],MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION],[HILEVELDATAFORMAT],[GATEWAYDATAFORMAT], LORA_ADDRESS_DECODING_ID_VALUE, LORA_DEFAULT_ENCODE, USE_AS_COUNTER, DEFAULT_FACTOR, DEFAULT_UM, DEFAULT_PAYMENT_PROFILE FROM [MELVETO_DEVICE_DEVICE_KIND] LEFT OUTER JOIN [DEVICE_KINDS] ON [DEVICE_KINDS].[ID]=[MELVETO_DEVICE_DEVICE_KIND].[ID_DEVICE_KIND] WHERE [MELVETO_DEVICE_DEVICE_KIND].ID=" + ID.ToString();
                rdrKnownDeviceDeviceKind = Command.ExecuteReader();
                if (rdrKnownDeviceDeviceKind.HasRows)
                {
                    if (rdrKnownDeviceDeviceKind.Read())
                    {
                        MelvetoDeviceDeviceKinds = MelvetoDeviceDeviceKindData(ref rdrKnownDeviceDeviceKind);
                    }
                    // HasRows guarantees that the Read above succeeds, so true always comes with a
                    // non-null object.
                    toReturn = true;
                }
                else
                    toReturn = false;
                rdrKnownDeviceDeviceKind.Close();
                db.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetPropertyDBByID IDKnownDevice='" + ID.ToString() + "', exception: ", ex.Message);
                toReturn = false;
            }
            finally
            {
                if ((rdrKnownDeviceDeviceKind != null) && (!rdrKnownDeviceDeviceKind.IsClosed))
                    rdrKnownDeviceDeviceKind.Close();
                if ((db != null) && (db.State != ConnectionState.Closed))
                    db.Close();
            }
            return toReturn;
        }

        /// <summary>
        /// Delete selected records from log and payment note tables
        /// </summary>
        /// <param name="Table">Table you need to delete records from: 1=LOG_TELEGRAMS,2=LOG_ALL_TELEGRAMS,3=LOG_COMMANDS,4=LOG_DATA_PROCESSED,5=PAYMENT_NOTES,6=PAYMENT_NOTE_DETAILS,7=LOG_MAINTENANCE</param>
        /// <param name="IDs">List of database records to delete, separated by '|'</param>
        public bool DeleteRecordsByIDs(BIG.Static.Enum.DBTable Table, string IDs)
        {
            // The result comes from the single DELETE. Unknown tables, a null IDs string and
            // exceptions all give false.
            bool toReturn = false;
            try
            {
                string TableName = "";
                // Table names come only from this fixed mapping. An enum value not listed leaves
                // TableName empty, and no SQL is run.
                switch (Table)
                {
                    case BIG.Static.Enum.DBTable.LOG_ALL_TELEGRAMS: TableName = "LOG_ALL_TELEGRAMS"; break;
                    case BIG.Static.Enum.DBTable.LOG_COMMANDS: TableName = "LOG_COMMANDS"; break;
                    case BIG.Static.Enum.DBTable.LOG_DATA_PROCESSED: TableName = "LOG_DATA_PROCESSED"; break;
                    case BIG.Static.Enum.DBTable.LOG_TELEGRAMS: TableName = "LOG_TELEGRAMS"; break;
                    case BIG.Static.Enum.DBTable.PAYMENT_NOTES: TableName = "PAYMENT_NOTES"; break;
                    case BIG.Static.Enum.DBTable.PAYMENT_NOTE_DETAILS: TableName = "PAYMENT_NOTE_DETAILS"; break;
                    case BIG.Static.Enum.DBTable.LOG_MAINTENANCE: TableName = "LOG_MAINTENANCE"; break;
                }
                if (TableName != "")
                {
                    // Example: "12|abc||7" splits into "12", "abc", "" and "7". The empty and
                    // non-numeric pieces are dropped, giving IDsList "12,7".
                    string[] arrIDs = IDs.Split('|');
                    string IDsList = "";
                    for (int i = 0; i <= arrIDs.GetUpperBound(0); i++)
                    {
                        // Only values that parse as long are kept, and they are re-serialized from
                        // the parsed number, so only digits and a possible minus sign reach the
                        // SQL.
                        if (arrIDs[i].Length > 0 && long.TryParse(arrIDs[i], out long parsedID))
                        {
                            if (IDsList.Length > 0) IDsList += ",";
                            IDsList += parsedID.ToString();
                        }
                    }
                    // If no piece parses, the statement becomes "... WHERE ID IN ();", which the
                    // server rejects. ExecuteNonQueryRequest then logs the error and returns
                    // false, and nothing is deleted.
                    toReturn = ExecuteNonQueryRequest("DELETE FROM [" + TableName + "] WHERE ID IN (" + IDsList + ");");
                }
                else
                    toReturn = false;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, "DeleteLogRecords: " + ex.Message);
                toReturn = false;
            }

            return toReturn;
        }

        /// <summary>
        /// Get a XML string as the result of a SELECT scalar request.
        /// Why a string? Because the XmlReader call .ExecuteXmlReader gives an error if the
        /// database schema has a namespace. This way it works with "FOR XML" and without.
        /// </summary>
        /// <param name="Query">Query: SELECT ... FOR XML ...</param>
        public string GetScalarRequestValueAsXML(string Query)
        {
            // An empty string is returned on any failure, which callers cannot tell apart from an
            // empty FOR XML result.
            string toReturn = "";
            SqlConnection db = new SqlConnection();
            XmlReader xmlrdr = null;
            try
            {
                SqlCommand Command = new SqlCommand();
                db.ConnectionString = _connectionString;
                Command.Connection = db;
                Command.CommandType = CommandType.Text;
                db.Open();
                Command.CommandText = Query;
                // ExecuteXmlReader needs the query to return XML, for example through FOR XML.
                xmlrdr = Command.ExecuteXmlReader();
                // The XML is rebuilt as text through an XmlTextWriter over a Utf8StringWriter.
                // Formatting.None adds no indentation or line breaks.
                TextWriter stw = new Utf8StringWriter();
                XmlTextWriter xtw = new XmlTextWriter(stw);
                xtw.Formatting = Formatting.None;
                // The reader starts in its initial state, so WriteNode copies everything up to the
                // end of the stream, including several sibling elements when the result is a
                // fragment. The true argument also copies default attributes.
                xtw.WriteNode(xmlrdr, true);
                xtw.Flush();
                // The writer is flushed first so that every buffered node is in the string writer
                // before it is read.
                toReturn = stw.ToString();
                xtw.Close();
                xmlrdr.Close();
                db.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetScalarRequestValueAsXML (Query='" + Query + "'), exception: ", ex.Message);
                toReturn = "";
            }
            finally
            {
                // The reader is closed unconditionally whenever it exists. Closing an XmlReader
                // that is already closed has no effect.
                if ((xmlrdr != null))
                    xmlrdr.Close();
                if ((db != null) && (db.State != ConnectionState.Closed))
                    db.Close();
            }
            return toReturn;
        }


        /// <summary>
        /// Procedura che estrae una stringa a partire da una query generica
        /// </summary>
        /// <param name="Query">Query generica</param>
        /// <returns>String con risultato query oppure stringa vuota in caso di errore</returns>
        public string GetScalarRequestValue(string Query)
        {
            // The error message from SharedFunctions is received and then discarded, so a failure
            // shows only as its returned value.
            string DBLocalErrorMessage;
            return SharedFunctions.GetScalarRequestValue(Query, _connectionString, out DBLocalErrorMessage);
        }

        /// <summary>
        /// Procedura che estrae una stringa a partire da una query generica
        /// </summary>
        /// <param name="Query">Query generica</param>
        /// <returns>String con risultato query oppure stringa vuota in caso di errore</returns>
        public string GetScalarRequestValue(ref SqlConnection Connection, string Query)
        {
            // Uses the caller's connection, leaving its state to SharedFunctions and the caller.
            // The error text is discarded here too.
            string LocalErrorMessage;
            return SharedFunctions.GetScalarRequestValue(ref Connection, Query, out LocalErrorMessage);
        }

        /// <summary>
        /// Procedura che estrae una stringa a partire da una query passando tutti i parametri: Campo, Tabella, Where
        /// </summary>
        /// <param name="Field">Campo di cui si desidera visualizzare il contenuto</param>
        /// <param name="Table">Tabella da cui prelevare i dati</param>
        /// <param name="WhereClause">Filtro WHERE</param>
        /// <returns>String con risultato query oppure stringa vuota in caso di errore</returns>
        public string GetScalarRequestValue(string Field, string Table, string WhereClause)
        {
            // Builds "SELECT Field FROM Table" and appends " WHERE ..." only for a non-null,
            // non-empty clause. For example, "NAME", "ADDRESSES" and "ID=3" give "SELECT NAME FROM
            // ADDRESSES WHERE ID=3". All three parts are inserted verbatim.
            string Command = "SELECT " + Field + " FROM " + Table;
            if (WhereClause != null && WhereClause.Length > 0)
            {
                Command += " WHERE " + WhereClause;
            }
            return GetScalarRequestValue(Command);
        }

        /// <summary>
        /// Collects every CUSTOM_MACROS ID for the macro, in whatever order the server returns
        /// them, since there is no ORDER BY. It returns true only when at least one ID was found.
        /// </summary>
        public bool GetCustomMacroIDsByIDMacro(int IDMacro, out List<int> CustomMacroIDs)
        {
            bool toReturn = false;
            SqlConnection db = new SqlConnection();
            SqlDataReader rdrCustomMacroIDs = null;
            CustomMacroIDs = new List<int>();
            try
            {
                CustomMacroIDs.Clear();
                db.ConnectionString = _connectionString;
                SqlCommand Command = new SqlCommand();
                Command.Connection = db;
                Command.CommandType = CommandType.Text;
                db.Open();
                Command.CommandText = "SELECT ID FROM CUSTOM_MACROS WHERE ID_MACRO=" + IDMacro.ToString() + ";";
                rdrCustomMacroIDs = Command.ExecuteReader();
                if (rdrCustomMacroIDs.HasRows)
                {
                    while (rdrCustomMacroIDs.Read())
                    {
                        // ID is converted with Convert.ToInt32, so a NULL ID would throw and end
                        // the read with false.
                        CustomMacroIDs.Add(Convert.ToInt32(rdrCustomMacroIDs["ID"]));
                    }
                    toReturn = true;
                }
                else
                    toReturn = false;
                rdrCustomMacroIDs.Close();
                db.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetCustomMacroIDsByIDMacro", ex.Message);
                toReturn = false;
            }
            finally
            {
                if ((rdrCustomMacroIDs != null) && (!rdrCustomMacroIDs.IsClosed))
                    rdrCustomMacroIDs.Close();
                if ((db != null) && (db.State != ConnectionState.Closed))
                    db.Close();
            }
            return toReturn;
        }

        /// <summary>
        /// Returns true only when the reservation has a preconditioning logic (ID above 0), that
        /// logic is found, and the start moment parsed from its LogicFunction lies before the
        /// current local time. A null reservation throws inside the try and yields false.
        /// </summary>
        public bool PreconditioningStartedForReservation(SelraLio Reservation)
        {
            var toReturn = false;

            try
            {
                BIGLogicDB BIGLogic;

                if (Reservation.IDBigLogicPreconditioning > 0 &&
                    GetBIGLogicByID(Reservation.IDBigLogicPreconditioning, out BIGLogic, out var _))
                {
                    // LogicFunction is split on single spaces, and tokens 1 and 4 are rejoined
                    // with one space to form the date and time text. Fewer than five tokens cause
                    // an index exception, which is logged and returns false. Consecutive spaces
                    // create empty tokens that shift these positions.
                    var arrayLogicFnctPreconditioning = BIGLogic.LogicFunction.Split(' ');
                    // CompareTo below zero means the parsed moment is earlier than DateTime.Now,
                    // so a moment equal to now does not yet count as started.
                    toReturn = (BIG.Static.BIG.GetDateTimeWelbeRiaFormat(arrayLogicFnctPreconditioning[1] + " " +
                                                                          arrayLogicFnctPreconditioning[4])
                        .CompareTo(DateTime.Now) < 0);
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }


            return toReturn;
        }

        /// <summary>
        /// Loads the reservation by ID and applies the check above. An unknown ID returns false
        /// without calling it.
        /// </summary>
        public bool PreconditioningStartedForReservation(int IDReservation)
        {
            var toReturn = false;

            try
            {
                SelraLio Reservation;

                if (GetReservationByID(IDReservation, out Reservation))
                {
                    toReturn = PreconditioningStartedForReservation(Reservation);
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }

            return toReturn;
        }

    }
}
