/*
 * Runs scalar SQL queries and keeps the device and time-slot link table of the access-control
 * groups up to date. The connection-string overload of GetScalarRequestValue opens its own
 * connection, delegates to the connection overload, and always closes it again. The index search
 * runs two scalar queries through it. RefreshMACTimeSlotDeviceRelations reads group, slot and
 * device links, then adds or deletes rows. For each added row it asks the index search for a fresh
 * index.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BIG.Static;

namespace BIG.Database
{
    public static class SharedFunctions
    {
        /// <summary>
        /// Uses the caller's connection, which must already be open, and leaves it open. Errors are
        /// not thrown: they come back in ExceptionMessage with an empty result. A DBNull value
        /// becomes "", but an empty result set makes ExecuteScalar return null, so the method then
        /// returns null.
        /// </summary>
        public static string GetScalarRequestValue(
            ref SqlConnection Connection,
            string Query,
            out string ExceptionMessage)
        {
            var returnValue = "";
            ExceptionMessage = "";

            try
            {
                SqlCommand cmd = new SqlCommand { Connection = Connection, CommandType = System.Data.CommandType.Text, CommandText = Query };
                var res = cmd.ExecuteScalar();

                if (Equals(res, DBNull.Value))
                    returnValue = "";
                else
                    returnValue = res?.ToString();
            }
            catch (Exception ex)
            {
                ExceptionMessage = ex.Message;
                returnValue = "";
            }

            return returnValue;
        }

        /// <summary>
        /// The inner call catches its own query errors, so this catch mostly sees failures of the
        /// connection string or of Open.
        /// </summary>
        public static string GetScalarRequestValue(
            string Query,
            string ConnectionString,
            out string ExceptionMessage)
        {
            var returnValue = "";
            ExceptionMessage = "";

            SqlConnection cnn = new SqlConnection();

            try
            {
                cnn.ConnectionString = ConnectionString;
                cnn.Open();

                returnValue = GetScalarRequestValue(ref cnn, Query, out ExceptionMessage);

                cnn.Close();
            }
            catch (Exception ex)
            {
                ExceptionMessage = ex.Message;
                returnValue = "";
            }
            finally
            {
                // Runs on success and on failure, so the connection is closed even when Open or
                // the query threw.
                if (cnn?.State != ConnectionState.Closed)
                    cnn?.Close();
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the lowest free index of the device's time slots, counting from 1. Any failed or
        /// non-numeric query result falls back to 1.
        /// </summary>
        public static int GetMACFirtsFreeDeviceTimeSlotIndex(string ConnectionString, int IDDevice)
        {
            var ScalarExceptionMessage = "";
            var retRes = 1;

            // With no rows, MIN gives DBNull, which becomes "", so TryParse fails and the else
            // branch returns 1.
            if (int.TryParse(GetScalarRequestValue(
                $"SELECT MIN([INDEX]) FROM MAC_TIME_SLOTS_DEVICES WHERE ID_DEVICE={IDDevice};"
                , ConnectionString, out ScalarExceptionMessage), out var resultInt)) // va minore di 1... cerco il primo libero
            {
                // A smallest index above 1 means index 1 is free. Otherwise the next query finds
                // the first gap: with indexes 1, 2 and 4, row 2 has no row 3 after it, so the
                // result is 3. With 1, 2 and 3 it returns 4.
                if (resultInt > 1)
                    retRes = 1;
                else if (!int.TryParse(GetScalarRequestValue(
                                        $@"SELECT TOP 1 t1.[INDEX]+1 FROM MAC_TIME_SLOTS_DEVICES t1 
                                        WHERE ID_DEVICE={IDDevice} 
                                        AND NOT EXISTS(SELECT * FROM MAC_TIME_SLOTS_DEVICES t2 WHERE t2.ID_DEVICE={IDDevice} AND t2.[INDEX] = t1.[INDEX] + 1) 
                                        ORDER BY t1.[INDEX]"
                                    , ConnectionString, out ScalarExceptionMessage), out retRes))
                {
                    retRes = 1;
                }
            }
            else
                retRes = 1;


            return retRes;
        }

        /// <summary>
        /// Returns true when its statements ran without an exception, and false otherwise; the
        /// exception details are not passed on. With a group ID above 0, exactly one of IDTimeSlot
        /// or IDDevice must be positive for anything to happen. If both or neither are positive,
        /// nothing is done and the result is still true.
        /// </summary>
        public static bool RefreshMACTimeSlotDeviceRelations(
            int IDMACGroup,
            int IDTimeSlot,
            int IDDevice,
            bool FromDeleteAction,
            string ConnectionString,
            string CurrentUserName)
        {
            var result = false;

            var cnn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader cmdReader = null;

            try
            {
                cnn.ConnectionString = ConnectionString;
                cmd = new SqlCommand { Connection = cnn, CommandType = System.Data.CommandType.Text };
                cnn.Open();

                // Read once here and passed to every record object that this call creates.
                var traceActive = DB.GetDatabaseParameterAsBool(ConnectionString, "SETTINGS",
                                        new string[] { }, new string[] { },
                                        "NAME", "TraceActive", "VALUE", false);

                if (IDMACGroup > 0)
                {
                    if (IDTimeSlot <= 0 || IDDevice <= 0)
                    {
                        if (IDTimeSlot > 0)
                        {
                            if (FromDeleteAction)
                            {
                                // Removes the slot's device links, but keeps those for devices
                                // that belong to another group which still uses the same time
                                // slot.
                                cmd.CommandText =
                                    $"DELETE FROM MAC_TIME_SLOTS_DEVICES WHERE ID_TIME_SLOT={IDTimeSlot} " +
                                    $"AND ID_DEVICE NOT IN (SELECT ID_DEVICE FROM MAC_GROUPS_DEVICES " +
                                    $"WHERE ID_GROUP<>{IDMACGroup} AND ID_GROUP IN (SELECT ID_GROUP " +
                                    $"FROM MAC_GROUPS_TIME_SLOTS WHERE ID_TIME_SLOT={IDTimeSlot}))";

                                cmd.ExecuteNonQuery();
                            }
                            else
                            {
                                // Finds the group's devices that are not yet linked to this time
                                // slot.
                                cmd.CommandText =
                                    $"SELECT DISTINCT ID_DEVICE FROM MAC_GROUPS_DEVICES WHERE ID_GROUP={IDMACGroup} " +
                                    $"AND ID_DEVICE NOT IN (SELECT ID_DEVICE FROM MAC_TIME_SLOTS_DEVICES " +
                                    $"WHERE ID_TIME_SLOT={IDTimeSlot});";

                                cmdReader = cmd.ExecuteReader();

                                if (cmdReader.HasRows)
                                {
                                    while (cmdReader.Read())
                                    {
                                        // Each index lookup opens its own connection, because this
                                        // connection is still busy with the open reader.
                                        var mac = new Classes.BIGMACTimeSlotDeviceDB(ConnectionString, traceActive);
                                        mac.IDDevice = Convert.ToInt32(cmdReader["ID_DEVICE"]);
                                        mac.IDTimeSlot = IDTimeSlot;

                                        // recupero il primo indice libero corrispondente..
                                        // lo ricerco ad ogni aggiunta così non rischio duplicati 
                                        mac.Index = GetMACFirtsFreeDeviceTimeSlotIndex(ConnectionString, mac.IDDevice); ;

                                        mac.SaveChanges(CurrentUserName);
                                    }
                                }

                                cmdReader.Close();
                            }
                        }
                        else if (IDDevice > 0)
                        {
                            if (FromDeleteAction)
                            {
                                // This mirrors the slot case. It removes the device's slot links,
                                // but keeps slots that come from another group which still holds
                                // the device.
                                cmd.CommandText =
                                    $"DELETE FROM MAC_TIME_SLOTS_DEVICES WHERE ID_DEVICE={IDDevice} " +
                                    $"AND ID_TIME_SLOT NOT IN (SELECT ID_TIME_SLOT FROM MAC_GROUPS_TIME_SLOTS " +
                                    $"WHERE ID_GROUP<>{IDMACGroup} AND ID_GROUP IN (SELECT ID_GROUP " +
                                    $"FROM MAC_GROUPS_DEVICES WHERE ID_DEVICE={IDDevice}))";

                                cmd.ExecuteNonQuery();
                            }
                            else
                            {
                                // Finds the group's time slots that are not yet linked to this
                                // device.
                                cmd.CommandText =
                                    "SELECT DISTINCT ID_TIME_SLOT FROM MAC_GROUPS_TIME_SLOTS " +
                                    $"WHERE ID_GROUP={IDMACGroup} AND ID_TIME_SLOT NOT IN (SELECT ID_TIME_SLOT " +
                                    $"FROM MAC_TIME_SLOTS_DEVICES WHERE ID_DEVICE={IDDevice});";



                                cmdReader = cmd.ExecuteReader();

                                if (cmdReader.HasRows)
                                {
                                    while (cmdReader.Read())
                                    {
                                        var mac = new Classes.BIGMACTimeSlotDeviceDB(ConnectionString, traceActive);
                                        mac.IDDevice = IDDevice;
                                        mac.IDTimeSlot = Convert.ToInt32(cmdReader["ID_TIME_SLOT"]);

                                        // The lookup runs again for each row, so indexes saved in
                                        // earlier loop passes are seen and no index is reused.
                                        mac.Index = GetMACFirtsFreeDeviceTimeSlotIndex(ConnectionString, IDDevice);

                                        mac.SaveChanges(CurrentUserName);
                                    }
                                }

                                cmdReader.Close();
                            }
                        }
                    }
                }
                else
                {
                    // Without a group, the links are deleted by the given slot and device pair, or
                    // by whichever one of them is positive.
                    if (IDTimeSlot > 0 && IDDevice > 0)
                        cmd.CommandText =
                            $"DELETE FROM MAC_TIME_SLOTS_DEVICES WHERE ID_DEVICE={IDDevice} AND ID_TIME_SLOT={IDTimeSlot}";
                    else if (IDTimeSlot > 0)
                        cmd.CommandText =
                            $"DELETE FROM MAC_TIME_SLOTS_DEVICES WHERE ID_TIME_SLOT={IDTimeSlot}";
                    else if (IDDevice > 0)
                        cmd.CommandText =
                            $"DELETE FROM MAC_TIME_SLOTS_DEVICES WHERE ID_DEVICE={IDDevice}";

                    // If neither ID is positive, CommandText is still empty, so ExecuteNonQuery
                    // throws and the method returns false.
                    cmd.ExecuteNonQuery();
                }

                cnn.Close();
                result = true;
            }
            catch (Exception ex)
            {
                result = false;
            }
            finally
            {
                // Needed when an exception is thrown while the reader is still open.
                if (cmdReader?.IsClosed == false) cmdReader?.Close();
                if (cnn?.State != ConnectionState.Closed) cnn?.Close();
            }

            return result;
        }
    }
}
