/*
 * Partial BIGQuery class members that read and maintain the link tables tying environments to
 * areas, devices, addresses and reservation codes, and that rebuild a suite's links from its
 * rooms. Each reader opens its own SqlConnection from _connectionString, reads into a list or an
 * out parameter, and closes the reader and connection in finally on every path. Failures are
 * caught and logged through _bigLogger when it is set, never rethrown, so callers see only a false
 * result, an empty or partial list, or nothing at all. Multi-statement writes go through
 * ExecuteNonQueryRequest, or through one SqlCommand reused on one open connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using BIG.Shared.Classes;
using BIG.Database.Classes;

using BIG.Static.Enum;
using BIG.Static;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        #region Environment Area
        /// <summary>
        /// Rimuove una stanza dalla combinazione <paramref name="Suite"/>.
        /// </summary>
        /// <param name="Suite">La suite di cui rimuovere la stanza.</param>
        /// <param name="Room">La stanza da rimuovere.</param>
        /// <param name="Username">Username dell'utente.</param>
        public void RemoveRoomFromSuite(BIGEnvironmentDB Suite, BIGEnvironmentDB Room, string Username)
        {
            // Any exception, from building the statements or from ExecuteNonQueryRequest, is
            // logged and swallowed, so the caller gets no sign that the suite was left unchanged
            // or partly rebuilt.
            try
            {
                // Single quotes are doubled so the username can sit inside the quoted SQL string
                // literals in the INSERT statements below, which splice it in as text rather than
                // binding it as a parameter.
                string safeUsername = (Username ?? string.Empty).Replace("'", "''");
                // The statements run in list order, and the order matters: the link is removed
                // first, then the suite's copied rows are dropped, rebuilt from the remaining
                // rooms, and finally used to prune the suite's state boxes.
                List<string> queries = new List<string>();

                // Deleting this link first is what drops the removed room from the rebuild. Every
                // later subquery reads ENVIRONMENT_SUITE, so if this ran last the room's areas,
                // devices and addresses would be copied back into the suite.
                queries.Add("DELETE FROM ENVIRONMENT_SUITE WHERE SUITE_ID=" + Suite.ID.ToString() + " AND ROOM_ID=" + Room.ID.ToString() + ";");
                // The suite's area, device and address rows are wiped completely instead of
                // removing only the room's rows, because the rebuild below inserts all of them
                // again from the rooms still linked.
                queries.Add("DELETE FROM ENVIRONMENT_AREA WHERE ID_ENVIRONMENT=" + Suite.ID.ToString() + ";");
                queries.Add("DELETE FROM ENVIRONMENT_DEVICES WHERE ID_ENVIRONMENT=" + Suite.ID.ToString() + ";");
                queries.Add("DELETE FROM ENVIRONMENT_ADDRESSES WHERE ID_ENVIRONMENT=" + Suite.ID.ToString() + ";");

                // Rebuild example: suite 10 with rooms 11, 12 and 13, removing 12. The link 10-12
                // is already gone, so the subquery returns 11 and 13, and each of their area rows
                // is copied with ID_ENVIRONMENT=10, the given username and the current server
                // time. There is no DISTINCT, so an area linked to both 11 and 13 is inserted once
                // for each room.
                queries.Add("INSERT INTO ENVIRONMENT_AREA (ID_AREA,ID_ENVIRONMENT,USERNAME,TIMESTAMP) SELECT ID_AREA," + Suite.ID.ToString() + ",'" + safeUsername + "',GETDATE() FROM ENVIRONMENT_AREA WHERE ID_ENVIRONMENT IN (SELECT ROOM_ID FROM ENVIRONMENT_SUITE WHERE SUITE_ID=" + Suite.ID.ToString() + ")");
                // Devices carry their per-room access command and scenario columns over unchanged
                // into the suite row. A device present in several remaining rooms gets one suite
                // row per room, each with that room's values.
                queries.Add("INSERT INTO ENVIRONMENT_DEVICES (ID_DEVICE,ID_ENVIRONMENT,VALID_ACCESS_COMMANDS,INVALID_ACCESS_COMMANDS,VALID_ACCESS_IDSCENARIO,INVALID_ACCESS_IDSCENARIO,USERNAME,TIMESTAMP) SELECT ID_DEVICE," + Suite.ID.ToString() + ",VALID_ACCESS_COMMANDS,INVALID_ACCESS_COMMANDS,VALID_ACCESS_IDSCENARIO,INVALID_ACCESS_IDSCENARIO,'" + safeUsername + "',GETDATE() FROM ENVIRONMENT_DEVICES WHERE ID_ENVIRONMENT IN (SELECT ROOM_ID FROM ENVIRONMENT_SUITE WHERE SUITE_ID=" + Suite.ID.ToString() + ")");

                queries.Add("INSERT INTO ENVIRONMENT_ADDRESSES (ID_ADDRESS,ID_ENVIRONMENT,USERNAME,TIMESTAMP) SELECT ID_ADDRESS," + Suite.ID.ToString() + ",'" + safeUsername + "',GETDATE() FROM ENVIRONMENT_ADDRESSES WHERE ID_ENVIRONMENT IN (SELECT ROOM_ID FROM ENVIRONMENT_SUITE WHERE SUITE_ID=" + Suite.ID.ToString() + ")");

                // State boxes of the suite's custom interface are pruned only after the rebuild,
                // because the NOT IN subqueries read the freshly rebuilt suite rows. Run earlier,
                // they would see an empty suite and delete every state box. This one matches by
                // address text through ADDRESSES; the three below match by device ID.
                queries.Add("DELETE FROM WCS_STATEBOX WHERE ID_CUSTOM_INTERFACE=(SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" + Suite.ID.ToString() + ") AND ADDRESS_COMMAND NOT IN (SELECT ADDRESS FROM ADDRESSES INNER JOIN ENVIRONMENT_ADDRESSES ON ENVIRONMENT_ADDRESSES.ID_ADDRESS=ADDRESSES.ID WHERE ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT=" + Suite.ID.ToString() + ")");
                queries.Add("DELETE FROM WCS_BLINDSHUTTERACTUATOR_STATEBOX WHERE ID_CUSTOM_INTERFACE=(SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" + Suite.ID.ToString() + ") AND ID_DEVICE NOT IN (SELECT ID_DEVICE FROM ENVIRONMENT_DEVICES WHERE ID_ENVIRONMENT=" + Suite.ID.ToString() + ")");
                queries.Add("DELETE FROM WCS_DALIGATEWAY_STATEBOX WHERE ID_CUSTOM_INTERFACE=(SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" + Suite.ID.ToString() + ") AND ID_DEVICE NOT IN (SELECT ID_DEVICE FROM ENVIRONMENT_DEVICES WHERE ID_ENVIRONMENT=" + Suite.ID.ToString() + ")");
                queries.Add("DELETE FROM WCS_THERMOSTAT_STATEBOX WHERE ID_CUSTOM_INTERFACE=(SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" + Suite.ID.ToString() + ") AND ID_DEVICE NOT IN (SELECT ID_DEVICE FROM ENVIRONMENT_DEVICES WHERE ID_ENVIRONMENT=" + Suite.ID.ToString() + ")");

                // The whole list is handed over in one call; whether the statements share a
                // transaction depends on ExecuteNonQueryRequest.
                ExecuteNonQueryRequest(queries, 30);
            }
            catch (Exception e)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "RemoveRoomFromSuite", e.Message);
            }
        }

        /// <summary>
        /// Restituisce la lista dei ID dei BIGEnvironment a cui è associato il dispositivo passato come parametro.
        /// </summary>
        /// <param name="IDDevice">Il ID del dispositivo di cui restituire i BIGEnvironmentID.</param>
        /// <returns>La lista dei ID degli ambienti trovati.</returns>
        public List<int> GetIDsEnvironmentByIDDevice(int IDDevice)
        {
            // Filled row by row, so if a read fails midway the caller gets the IDs read up to that
            // point instead of an error.
            List<int> idlist = new List<int>();

            SqlConnection myConnection = new SqlConnection();
            SqlCommand myCommand = new SqlCommand();
            SqlDataReader myData = null;

            try
            {
                myConnection.ConnectionString = _connectionString;
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;

                myConnection.Open();
                // DISTINCT means each environment appears once, even when the device is linked to
                // it by more than one row. With no ORDER BY, the order of the list is whatever the
                // server returns.
                myCommand.CommandText = "SELECT DISTINCT ID_ENVIRONMENT FROM ENVIRONMENT_DEVICES WHERE ID_DEVICE=" + IDDevice.ToString();

                myData = myCommand.ExecuteReader();
                if (myData.HasRows)
                {
                    while (myData.Read())
                    {
                        // NULL IDs are skipped rather than converted, because Convert.ToInt32
                        // would throw on DBNull.
                        if (!DBNull.Value.Equals(myData["ID_ENVIRONMENT"]))
                            idlist.Add(Convert.ToInt32(myData["ID_ENVIRONMENT"]));
                    }
                }
                // The normal path closes the reader before the connection. The checks in finally
                // then find both closed, so they act only when an exception left either one open.
                myData.Close();
                myConnection.Close();
            }
            catch (Exception e)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(
                        global::BIG.Shared.Classes.Logger.LOG_ERROR,
                        this.GetType().Name,
                        "GetIDsEnvironmentByIDDevice IDDevice=" + IDDevice.ToString() + ", exception: ",
                        e.Message);
            }
            finally
            {
                // IsClosed and State are checked so that cleanup after a successful run does not
                // close anything twice, and cleanup after an exception releases whatever was still
                // open.
                if (myData != null && myData.IsClosed == false)
                {
                    myData.Close();
                }

                if (myConnection != null && myConnection.State != ConnectionState.Closed)
                {
                    myConnection.Close();
                }
            }

            return idlist;
        }

        /// <summary>
        /// Restituisce la lista dei ID dei BIGEnvironment nello stato <see cref="ReservationState.OCCUPATED"/> o <see cref="ReservationState.CHECKOUT"/> durante quale è attivo il ReservationCode passato come parametro.
        /// </summary>
        /// <param name="ReservationCode">Il reservation code da cercare.</param>
        /// <returns>La lista dei ID degli ambienti trovati.</returns>
        public List<int> GetIDsEnvironmentByReservationCode(string ReservationCode)
        {
            // Stays empty when the code is null or empty, when no row matches, or when the query
            // fails; only the log tells those cases apart.
            List<int> idlist = new List<int>();

            SqlConnection myConnection = new SqlConnection();

            SqlCommand myCommand;
            SqlDataReader myData = null;

            try
            {
                myCommand = new SqlCommand();
                myConnection.ConnectionString = _connectionString;
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;

                myConnection.Open();
                // Only rows whose STATE text equals the string form of OCCUPATED or CHECKOUT
                // count. The two state strings come from EnumToString and are spliced in as
                // literals, so they must match exactly what is stored in the STATE column.
                myCommand.CommandText =
                    "SELECT DISTINCT ID_ENVIRONMENT FROM ENVIRONMENT_CUSTOMERS " +
                    "WHERE RESERVATION_CODE=@ReservationCode AND RESERVATION_CODE!='' AND STATE IN ('" + EnumToString.ReservationStateAsString(ReservationState.OCCUPATED) +
                        "', '" + EnumToString.ReservationStateAsString(ReservationState.CHECKOUT) + "')";
                // A null code is bound as an empty string, which the RESERVATION_CODE!=''
                // condition excludes, so null and empty codes both return an empty list.
                myCommand.Parameters.AddWithValue("@ReservationCode", ReservationCode ?? string.Empty);

                myData = myCommand.ExecuteReader();
                if (myData.HasRows)
                {
                    while (myData.Read())
                    {
                        if (!DBNull.Value.Equals(myData["ID_ENVIRONMENT"]))
                            idlist.Add(Convert.ToInt32(myData["ID_ENVIRONMENT"]));
                    }
                }
                myData.Close();
                myConnection.Close();
            }
            catch (Exception e)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(
                        global::BIG.Shared.Classes.Logger.LOG_ERROR,
                        this.GetType().Name,
                        "GetIDsCustomerStaffByReservationCode ReservationCode='" + ReservationCode + "', exception: ",
                        e.Message);
            }
            finally
            {
                if (myData != null && myData.IsClosed == false)
                {
                    myData.Close();
                }

                if (myConnection != null && myConnection.State != ConnectionState.Closed)
                {
                    myConnection.Close();
                }
            }

            return idlist;
        }

        /// <summary>
        /// Restituisce la lista dei ID dei BIGEnvironment a prescindere del loro <see cref="BIGEnvironmentCustomerDB.State"/> durante quale è attivo il ReservationCode passato come parametro.
        /// </summary>
        /// <param name="ReservationCode">Il reservation code da cercare.</param>
        /// <returns>La lista dei ID degli ambienti trovati.</returns>
        public List<int> GetIDsEnvironmentByReservationCodeEveryState(string ReservationCode)
        {
            // Same flow as the state-filtered lookup above, with the STATE condition dropped, so
            // environments in any reservation state are returned.
            List<int> idlist = new List<int>();

            SqlConnection myConnection = new SqlConnection();
            SqlCommand myCommand = new SqlCommand();
            SqlDataReader myData = null;

            try
            {
                myConnection.ConnectionString = _connectionString;
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;

                myConnection.Open();
                // The !='' test keeps blank reservation codes from matching, so unassigned rows
                // never come back as if they were one reservation.
                myCommand.CommandText =
                    "SELECT DISTINCT ID_ENVIRONMENT FROM ENVIRONMENT_CUSTOMERS " +
                    "WHERE RESERVATION_CODE=@ReservationCode AND RESERVATION_CODE!=''";
                myCommand.Parameters.AddWithValue("@ReservationCode", ReservationCode ?? string.Empty);

                myData = myCommand.ExecuteReader();
                if (myData.HasRows)
                {
                    while (myData.Read())
                    {
                        if (!DBNull.Value.Equals(myData["ID_ENVIRONMENT"]))
                            idlist.Add(Convert.ToInt32(myData["ID_ENVIRONMENT"]));
                    }
                }
                myData.Close();
                myConnection.Close();
            }
            catch (Exception e)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(
                        global::BIG.Shared.Classes.Logger.LOG_ERROR,
                        this.GetType().Name,
                        "GetIDsCustomerStaffByReservationCode ReservationCode='" + ReservationCode + "', exception: ",
                        e.Message);
            }
            finally
            {
                if (myData != null && myData.IsClosed == false)
                {
                    myData.Close();
                }

                if (myConnection != null && myConnection.State != ConnectionState.Closed)
                {
                    myConnection.Close();
                }
            }

            return idlist;
        }

        #endregion

        #region Environment Device
        /// <summary>
        /// Imposta la stessa strategia di accesso a tutti i dispositivi di illuminazione e scenari degli ambienti a cui è associato il dispositivo indicato.
        /// </summary>
        /// <param name="IDDevice">Il ID del dispositivo di riferimento.</param>
        /// <param name="NewAccessStrategy">La nuova strategia di accesso.</param>
        /// <returns>True se la query è stata correttamente eseguita.</returns>
        public bool ResetAllEnvironmentDeviceToSameAccessStrategy(int IDDevice, AccessStrategy NewAccessStrategy)
        {
            // Holds the value returned by ExecuteNonQueryRequest.
            bool ret = true;
            try
            {
                // The nested subqueries expand from one device to its peers. Example: device 5 is
                // in environments 1 and 2, environment 1 holds devices 5 and 6, and environment 2
                // holds 5 and 7. Devices 5, 6 and 7 are then updated, but only those whose
                // ID_MELVETO_DEVICE refers to a KNOWN_DEVICES row of family 2 or 3. The reference
                // device itself is included if it passes that filter. The enum is stored as its
                // integer value.
                ret = ExecuteNonQueryRequest("UPDATE DEVICES SET ACCESS_STRATEGY = " + ((int)NewAccessStrategy).ToString() + " WHERE ID IN (SELECT ID_DEVICE FROM ENVIRONMENT_DEVICES WHERE ID_ENVIRONMENT IN (SELECT ID_ENVIRONMENT FROM ENVIRONMENT_DEVICES WHERE ID_DEVICE = " + IDDevice.ToString() + ")) AND ID_MELVETO_DEVICE IN (SELECT ID FROM KNOWN_DEVICES WHERE DEVICE_FAMILY = 2 OR DEVICE_FAMILY = 3)", 30);
            }
            catch (Exception e)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(
                        global::BIG.Shared.Classes.Logger.LOG_ERROR,
                        this.GetType().Name,
                        "ResetAllEnvironmentDeviceToSameAccessStrategy IDDevice='" + IDDevice.ToString() + "' NewAccessStrategy='" + NewAccessStrategy.ToString() + "',, exception: ",
                        e.Message);
            }

            return ret;
        }
        #endregion
        #region Environment Area
        /// <summary>
        /// Restituisce la lista di tutte le relazioni tra le aree e gli ambienti.
        /// </summary>
        /// <param name="InstanceGUID">Serve a filtrare la query in base alla GUID dell'instanza.</param>
        /// <param name="EnvironmentAreaRelations">Output parameter, lista di tutti i BIGEnvironmentArea nella tabella ENVIRONMENT_AREA</param>
        /// <returns>TRUE se la query è stata correttamente eseguita e ha restituito almeno una riga.</returns>
        public bool GetEnvironmentAreaRelations(string InstanceGUID, out List<BIGEnvironmentAreaDB> EnvironmentAreaRelations)
        {
            // True only when at least one row was read. An instance with no relations and a failed
            // query both give false, so callers must not treat false alone as an error.
            bool result = false;

            SqlConnection myConnection = new SqlConnection();
            SqlDataReader myData = null;

            // The list is created before the try, so the out parameter is never null, even when
            // opening the connection throws.
            EnvironmentAreaRelations = new List<BIGEnvironmentAreaDB>();

            try
            {
                EnvironmentAreaRelations.Clear();

                myConnection.ConnectionString = _connectionString;

                SqlCommand myCommand = new SqlCommand();

                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;

                myConnection.Open();
                // INNER JOINs drop any relation whose area or environment row is missing, so the
                // list can be shorter than ENVIRONMENT_AREA. The instance filter applies to
                // ENVIRONMENT.INSTANCEGUID, not to the link table.
                myCommand.CommandText =
                    "SELECT ENVIRONMENT_AREA.ID, ENVIRONMENT_AREA.ID_ENVIRONMENT, " +
                    "ENVIRONMENT_AREA.ID_AREA, ENVIRONMENT_AREA.USERNAME, ENVIRONMENT_AREA.TIMESTAMP, ENVIRONMENT.DESCRIPTION_ENVIRONMENT, " +
                    "AREAS.DESCRIPTION_AREA, ENVIRONMENT.N_ROOM " +
                    "FROM ENVIRONMENT_AREA INNER JOIN AREAS ON ENVIRONMENT_AREA.ID_AREA = AREAS.ID " +
                    "INNER JOIN ENVIRONMENT ON ENVIRONMENT_AREA.ID_ENVIRONMENT = ENVIRONMENT.ID " +
                    "WHERE ENVIRONMENT.INSTANCEGUID=@InstanceGUID;";
                // A null GUID is bound as an empty string instead of DBNull, so the query matches
                // only environments whose INSTANCEGUID is an empty string.
                myCommand.Parameters.AddWithValue("@InstanceGUID", InstanceGUID ?? string.Empty);

                myData = myCommand.ExecuteReader();
                if (myData.HasRows)
                {
                    while (myData.Read())
                    {
                        // EnvironmentAreaData is handed the reader already positioned by Read, so
                        // it works on the current row and must not advance the reader itself.
                        EnvironmentAreaRelations.Add(EnvironmentAreaData(ref myData));
                    }
                    // Set only after every row was read. An exception inside the loop goes to the
                    // catch, which returns false while the list may already hold some rows.
                    result = true;
                }
                else
                {
                    result = false;
                }

                myData.Close();
                myConnection.Close();
            }
            catch (Exception e)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetEnvironmentAreaRelations", e.Message);
                result = false;
            }
            finally
            {
                if (myData != null && myData.IsClosed == false)
                {
                    myData.Close();
                }

                if (myConnection != null && myConnection.State != ConnectionState.Closed)
                {
                    myConnection.Close();
                }
            }

            return result;
        }


        #endregion
        #region Environment Area
        /// <summary>
        /// Restituisce la relazione tra l'area ed l'ambiente.
        /// </summary>
        /// <param name="IDEnvironment">Il ID dell'ambiente.</param>
        /// <param name="IDArea">Il ID dell'area.</param>
        /// <param name="EnvironmentAreaRelation">Output parameter, relazione tra area ed ambiente.</param>
        /// <returns>True se la relazione è stata trovata.</returns>
        public bool GetEnvironmentAreaByEnvironmentIDAndAreaID(int IDEnvironment, int IDArea, out BIGEnvironmentAreaDB EnvironmentAreaRelation)
        {
            // True only when a matching row exists; a missing relation and a query error both
            // return false with a null out value.
            bool result = false;

            SqlConnection myConnection = new SqlConnection();
            SqlDataReader myData = null;

            // Null until a row is found, so callers can test the out value as well as the returned
            // flag.
            EnvironmentAreaRelation = null;

            try
            {
                myConnection.ConnectionString = _connectionString;

                SqlCommand myCommand = new SqlCommand();

                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;

                myConnection.Open();
                // Unlike GetEnvironmentAreaRelations there is no instance filter here; the pair of
                // IDs alone selects the row, and the same INNER JOINs hide relations whose area or
                // environment row is missing.
                myCommand.CommandText =
                    "SELECT ENVIRONMENT_AREA.ID, ENVIRONMENT_AREA.ID_ENVIRONMENT, " +
                    "ENVIRONMENT_AREA.ID_AREA, ENVIRONMENT_AREA.USERNAME, ENVIRONMENT_AREA.TIMESTAMP, ENVIRONMENT.DESCRIPTION_ENVIRONMENT, " +
                    "AREAS.DESCRIPTION_AREA, ENVIRONMENT.N_ROOM " +
                    "FROM ENVIRONMENT_AREA INNER JOIN AREAS ON ENVIRONMENT_AREA.ID_AREA = AREAS.ID " +
                    "INNER JOIN ENVIRONMENT ON ENVIRONMENT_AREA.ID_ENVIRONMENT = ENVIRONMENT.ID " +
                    "WHERE ENVIRONMENT_AREA.ID_ENVIRONMENT=" + IDEnvironment.ToString() + " AND ENVIRONMENT_AREA.ID_AREA=" + IDArea.ToString();

                myData = myCommand.ExecuteReader();
                if (myData.HasRows)
                {
                    // Only the first row is read. If the link table held the same environment and
                    // area pair twice, the extra rows are ignored.
                    myData.Read();
                    EnvironmentAreaRelation = EnvironmentAreaData(ref myData);
                    result = true;
                }
                else
                {
                    result = false;
                }

                myData.Close();
                myConnection.Close();
            }
            catch (Exception e)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetEnvironmentAreaByEnvironmentIDAndAreaID", e.Message);
                result = false;
            }
            finally
            {
                if (myData != null && myData.IsClosed == false)
                {
                    myData.Close();
                }

                if (myConnection != null && myConnection.State != ConnectionState.Closed)
                {
                    myConnection.Close();
                }
            }

            return result;
        }

        #endregion
        #region Environment Device
        /// <summary>
        /// Restituisce il ENVIRONMENT_DEVICES che referenzia il dispositivo il cui ID_DEVICE è uguale a <paramref name="IDDevice"/>.
        /// </summary>
        /// <param name="IDDevice">Il ID del dispositivo che viene referenziato nel ENVIRONMENT_DEVICES.</param>
        /// <param name="EnvironmentDevice">Il ENVIRONMENT_DEVICES con ID_DEVICE uguale a <paramref name="IDDevice"/></param>
        /// <returns>True se la query viene correttamente eseguita e restituisce almeno una riga.</returns>
        public bool GetEnvironmentDeviceByDeviceID(int IDDevice, out BIGEnvironmentDeviceDB EnvironmentDevice)
        {
            // True when at least one link exists for the device, even if it has several.
            bool result = false;

            SqlConnection myConnection = new SqlConnection();
            SqlDataReader myData = null;

            EnvironmentDevice = null;

            try
            {
                myConnection.ConnectionString = _connectionString;

                SqlCommand myCommand = new SqlCommand();

                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;

                myConnection.Open();
                // A device can be linked to several environments. This query has no environment
                // filter and no ORDER BY, so the one row returned below is whichever the server
                // yields first, and which one it is is not fixed.
                myCommand.CommandText =
                    "SELECT ENVIRONMENT_DEVICES.*, ENVIRONMENT.DESCRIPTION_ENVIRONMENT, DEVICES.DESCRIPTION, ENVIRONMENT.N_ROOM " +
                    "FROM ENVIRONMENT_DEVICES INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID " +
                    "INNER JOIN ENVIRONMENT ON ENVIRONMENT_DEVICES.ID_ENVIRONMENT = ENVIRONMENT.ID " +
                    "WHERE ENVIRONMENT_DEVICES.ID_DEVICE=" + IDDevice.ToString() + ";";

                myData = myCommand.ExecuteReader();
                if (myData.HasRows)
                {
                    myData.Read();
                    // EnvironmentDeviceData is given the reader on the first row; later rows for
                    // other environments are never read.
                    EnvironmentDevice = EnvironmentDeviceData(ref myData);
                    result = true;
                }
                else
                {
                    result = false;
                }

                myData.Close();
                myConnection.Close();
            }
            catch (Exception e)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(
                        global::BIG.Shared.Classes.Logger.LOG_ERROR,
                        this.GetType().Name,
                        "GetEnvironmentDeviceByDeviceID",
                        e.Message);
                result = false;
            }
            finally
            {
                if (myData != null && myData.IsClosed == false)
                {
                    myData.Close();
                }

                if (myConnection != null && myConnection.State != ConnectionState.Closed)
                {
                    myConnection.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Restituisce un BIGEnvironmentDevice della tabella ENVIRONMENT_DEVICES da una combinazione di ID_ENVIRONMENT e ID_DEVICE.
        /// </summary>
        /// <param name="IDEnvironment">Il ID del ambiente di riferimento.</param>
        /// <param name="IDDevice">Il ID del dispositivo di riferimento.</param>
        /// <param name="EnvironmentDevice">Il BIGEnvironmentDevice della linea della tabella ENVIRONMENT_DEVICES selezionata.</param>
        /// <returns>True se la query è stata correttamente eseguita e ha restituito almeno una riga.</returns>
        public bool GetEnvironmentDeviceByEnvironmentIDAndDeviceID(int IDEnvironment, int IDDevice, out BIGEnvironmentDeviceDB EnvironmentDevice)
        {
            // Same shape as GetEnvironmentDeviceByDeviceID, with the environment added to the
            // filter so the result is the link for that exact pair.
            // RemoveEnvironmentDeviceRelation relies on it to find the row to delete.
            bool result = false;

            SqlConnection myConnection = new SqlConnection();
            SqlCommand myCommand;
            SqlDataReader myData = null;

            EnvironmentDevice = null;

            try
            {
                myConnection.ConnectionString = _connectionString;

                myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;

                myConnection.Open();
                myCommand.CommandText =
                    "SELECT ENVIRONMENT_DEVICES.*, ENVIRONMENT.DESCRIPTION_ENVIRONMENT, DEVICES.DESCRIPTION, ENVIRONMENT.N_ROOM " +
                    "FROM ENVIRONMENT_DEVICES INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID " +
                    "INNER JOIN ENVIRONMENT ON ENVIRONMENT_DEVICES.ID_ENVIRONMENT = ENVIRONMENT.ID " +
                    "WHERE ENVIRONMENT_DEVICES.ID_DEVICE=" + IDDevice.ToString() + " AND ENVIRONMENT_DEVICES.ID_ENVIRONMENT=" + IDEnvironment.ToString() + ";";

                myData = myCommand.ExecuteReader();
                if (myData.HasRows)
                {
                    myData.Read();
                    EnvironmentDevice = EnvironmentDeviceData(ref myData);
                    result = true;
                }
                else
                {
                    result = false;
                }

                myData.Close();
                myConnection.Close();
            }
            catch (Exception e)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(
                        global::BIG.Shared.Classes.Logger.LOG_ERROR,
                        this.GetType().Name,
                        "GetEnvironmentDeviceByEnvironmentIDAndDeviceID",
                        e.Message);
                result = false;
            }
            finally
            {
                if (myData != null && myData.IsClosed == false)
                {
                    myData.Close();
                }

                if (myConnection != null && myConnection.State != ConnectionState.Closed)
                {
                    myConnection.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Effettua l'associazione tra dispositivo ed ambiente.
        /// </summary>
        /// <param name="IDEnvironment">Il ID del ambiente da associare al dispositivo.</param>
        /// <param name="IDDevice">Il ID del dispositivo da associare all'ambiente.</param>
        /// <param name="Username">L'username dell'utente che sta effettuando la modifica. Viene registrato nel DB.</param>
        /// <param name="EnvironmentDevice">In output il BIGEnvironmentDevice creato.</param>
        /// <returns>True se la query è stata correttamente eseguita. Se il dispositivo è già associato all'ambiente ritorna comunque true.</returns>
        public bool AddEnvironmentDeviceRelation(int IDEnvironment, int IDDevice, string Username, out BIGEnvironmentDeviceDB EnvironmentDevice)
        {
            // Stays false only if an exception occurs. When every statement succeeds it becomes
            // true even if the final re-read finds no row, in which case the out value stays null.
            bool result = false;

            EnvironmentDevice = null;

            SqlConnection myConnection = new SqlConnection();
            SqlCommand myCommand;
            SqlDataReader myData = null;

            try
            {
                myConnection.ConnectionString = _connectionString;

                myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;
                // Bound once on the command and kept for every statement it runs below. The
                // address statements generated later contain the literal name @Username, so they
                // pick up this same value when executed.
                myCommand.Parameters.AddWithValue("@Username", Username ?? string.Empty);

                myConnection.Open();
                // The IF COUNT guard makes the insert a no-op when the pair is already linked, so
                // calling this twice returns true without adding a duplicate. New links start with
                // empty command strings and zero scenario IDs.
                myCommand.CommandText =
                    "IF (SELECT COUNT(ID) FROM ENVIRONMENT_DEVICES WHERE ID_ENVIRONMENT=" + IDEnvironment.ToString() +
                    " AND ID_DEVICE=" + IDDevice.ToString() + ") = 0 " +
                    "INSERT INTO ENVIRONMENT_DEVICES(ID_ENVIRONMENT,ID_DEVICE,USERNAME,TIMESTAMP,VALID_ACCESS_COMMANDS,INVALID_ACCESS_COMMANDS,VALID_ACCESS_IDSCENARIO,INVALID_ACCESS_IDSCENARIO)" +
                    "VALUES(" + IDEnvironment.ToString() + "," + IDDevice.ToString() + ",@Username,GETDATE(),'','',0,0);";
                // Executed on its own before the address step, so the device link exists even if a
                // later step fails. None of the steps here share a transaction.
                myCommand.ExecuteNonQuery();

                List<string> queries = new List<string>();
                // Instead of inserting directly, the server builds one guarded INSERT text per
                // address of the device. Example: environment 2 and device 7 with addresses 3 and
                // 4 give two rows, the first reading IF (SELECT COUNT(ID) FROM
                // ENVIRONMENT_ADDRESSES WHERE ID_ENVIRONMENT=2 AND ID_ADDRESS=3) = 0 INSERT INTO
                // ENVIRONMENT_ADDRESSES (ID_ENVIRONMENT,ID_ADDRESS,USERNAME,TIMESTAMP)
                // VALUES(2,3,@Username,GETDATE()).
                myCommand.CommandText =
                    "SELECT 'IF (SELECT COUNT(ID) FROM ENVIRONMENT_ADDRESSES WHERE ID_ENVIRONMENT=" + IDEnvironment.ToString() + " AND ID_ADDRESS=' + CONVERT(nvarchar,ID_ADDRESS) + ') = 0 INSERT INTO ENVIRONMENT_ADDRESSES (ID_ENVIRONMENT,ID_ADDRESS,USERNAME,TIMESTAMP) VALUES(" + IDEnvironment.ToString() + ",' + CONVERT(nvarchar,ID_ADDRESS) + ',@Username,GETDATE())' AS QUERY FROM ADDRESSES_DEVICES WHERE ID_DEVICE=" + IDDevice.ToString();
                myData = myCommand.ExecuteReader();
                if (myData.HasRows)
                {
                    while (myData.Read())
                    {
                        queries.Add(myData["QUERY"].ToString());
                    }
                }
                // The statements are collected first and the reader is closed before any of them
                // runs, because the same connection cannot execute another command while a data
                // reader is open on it.
                myData.Close();

                // Each generated statement runs separately. An address already linked to the
                // environment is skipped by its own IF guard, and a device with no addresses runs
                // none.
                for(int i=0; i<queries.Count; i++)
                {
                    myCommand.CommandText = queries[i];
                    myCommand.ExecuteNonQuery();
                }

                // Re-reads the link so the out object carries the stored ID, timestamp and joined
                // descriptions whether the row was just inserted or already existed.
                myCommand.CommandText =
                    "SELECT ENVIRONMENT_DEVICES.*, ENVIRONMENT.DESCRIPTION_ENVIRONMENT, DEVICES.DESCRIPTION, ENVIRONMENT.N_ROOM " +
                    "FROM ENVIRONMENT_DEVICES INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID " +
                    "INNER JOIN ENVIRONMENT ON ENVIRONMENT_DEVICES.ID_ENVIRONMENT = ENVIRONMENT.ID " +
                    "WHERE ENVIRONMENT_DEVICES.ID_DEVICE=" + IDDevice.ToString() + " AND ENVIRONMENT_DEVICES.ID_ENVIRONMENT=" + IDEnvironment.ToString() + ";";
                myData = myCommand.ExecuteReader();
                if (myData.HasRows)
                {
                    myData.Read();
                    EnvironmentDevice = EnvironmentDeviceData(ref myData);
                }

                myData.Close();
                myConnection.Close();

                // Reached only after every step succeeded. A failure in any earlier step jumps to
                // the catch, leaving whatever was already inserted in place and returning false.
                result = true;
            }
            catch (Exception e)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(
                        global::BIG.Shared.Classes.Logger.LOG_ERROR,
                        this.GetType().Name,
                        "AddEnvironmentDeviceRelation, exception: ",
                        e.Message);
                result = false;
            }
            finally
            {
                if (myData != null && myData.IsClosed == false)
                {
                    myData.Close();
                }

                if (myConnection != null && myConnection.State != ConnectionState.Closed)
                {
                    myConnection.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Rimuove un dispositivo da un ambiente eliminando il relativo ENVIRONMENT_DEVICES.
        /// </summary>
        /// <param name="IDEnvironment">Il ID del ambiente dal quale rimuove il dispositivo.</param>
        /// <param name="IDDevice">Il ID del dispositivo da rimuovere dall'ambiente.</param>
        /// <returns>True se l'eliminazione è riuscita o se l'associazione non esiste.</returns>
        public bool RemoveEnvironmentDeviceRelation(int IDEnvironment, int IDDevice)
        {
            // Starts as true so a pair that is not linked counts as already removed.
            bool result = true;

            BIGEnvironmentDeviceDB environmentdevice = null;
            // The returned flag is not checked. A lookup that failed and a link that does not
            // exist both leave environmentdevice null, and both end with true.
            GetEnvironmentDeviceByEnvironmentIDAndDeviceID(IDEnvironment, IDDevice, out environmentdevice);

            if (environmentdevice != null)
            {
                // The result comes from Delete on the loaded object, so a failed delete is the
                // only case that returns false.
                result = environmentdevice.Delete("");
            }

            return result;
        }
        #endregion
    }
}
