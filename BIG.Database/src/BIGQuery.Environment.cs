/*
 * Answers access-control and environment questions for a partial class by reading a SQL Server
 * database through `_connectionString` and writing diagnostics to the optional `_bigLogger`. The
 * card access check builds its verdict in fixed order: card lookup, lock state, expiry,
 * registration, card-environment row, time slot, calendar. It reads the in-memory `timeSlots` and
 * `todayIsIncalendar` fields rather than the database for the last two steps. The remaining
 * methods each run one or a few SELECTs on a connection they open themselves, and close their
 * reader and connection in `finally`. They fold the rows into a single result, such as a merged
 * lock state, manufacturer system or access strategy. Exceptions raised inside each `try` are
 * logged and turned into a fallback value (false, empty string, UNLOCKED, CALRAVIA or
 * CALENDAR_CHECK) instead of being rethrown.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Collections;

using BIG.Static;
using BIG.Database.Classes;

using System.Data;

namespace BIG.Database
{
    /// <summary>
    /// Gestisce tutte le possibili operazioni sul database
    /// </summary>
    public partial class BIGQuery
    {
        #region === public methods ===

        /// <summary>
        /// Access control to the cpontrol device
        /// </summary>
        /// <param name="Device">The device</param>
        /// <param name="EnvironmentID">The Environment ID</param>
        /// <param name="CardNumber">The Card BUS Number</param>
        /// <param name="CardCode">Used for keypad</param>
        /// <param name="AccessResult"></param>
        public void GetAccessResultOnDeviceCentralized(BIGDeviceDB Device, int EnvironmentID, ulong CardNumber, string CardCode, out int AccessResult)
        {
            BIGCardDB Card = null;
            // NOT_ALLOWED is the starting verdict, so any exception thrown before a later
            // assignment, for example from the calendar lookup, leaves the caller with NOT_ALLOWED
            // and skips the EasyTouch remapping below.
            AccessResult = (int)global::BIG.Static.Enum.BIG_ACCESS_RESULT.NOT_ALLOWED;
            try
            {
                if (_bigLogger != null) _bigLogger.Log(1, "GetAccessResultOnDeviceCentralized: start on cardnumber : " + CardNumber + " or cardCode:" + CardCode);

                // A non-null device selects the reader path, where the card is found by its bus
                // number within the device's manufacturer system. A null device is treated as a
                // centralized keypad, and the card is found by its typed code instead.
                bool b = false;
                if (Device != null)
                {
                    b = GetCardByCardNumberAndManufacturerSystem(CardNumber, Device.ManufacturerSystem, out Card);
                }
                else
                {
                    b = GetCardByCardCode(CardCode, out Card);
                }

                // An unknown card and a card flagged invalid both fall to the final else and yield
                // NOT_ALLOWED.
                if (b == true && Card.IsValid)
                {
                    // Both locked states map to the same LOCKED_BY_MANAGER result; a locked card
                    // is reported as locked even when it has also expired.
                    if (Card.State == BIG.Static.Enum.CardState.LOCKED || Card.State == BIG.Static.Enum.CardState.LOCKED_BY_DIARY)
                    {
                        if (_bigLogger != null) _bigLogger.Log(1, "GetAccessResultOnDeviceCentralized: CARD " + Card.ID + " LOCKED");
                        AccessResult = (int)global::BIG.Static.Enum.BIG_ACCESS_RESULT.LOCKED_BY_MANAGER;
                    }
                    else
                    {
                        if (_bigLogger != null) _bigLogger.Log(1, "GetAccessResultOnDeviceCentralized: CARD " + Card.ID + " NOT LOCKED");

                        #region === Expiration Date ===
                        // Expiry is compared with local `DateTime.Now`, so the stored expiration
                        // date is read as local time; a card expiring exactly now still passes.
                        if (Card.ExpirationDate < DateTime.Now)
                        {
                            if (_bigLogger != null) _bigLogger.Log(1, "GetAccessResultOnDeviceCentralized: CARD " + Card.ID + " EXPIRED");
                            AccessResult = (int)global::BIG.Static.Enum.BIG_ACCESS_RESULT.EXPIRED;

                        }
                        else
                        {
                            if (_bigLogger != null) _bigLogger.Log(1, "GetAccessResultOnDeviceCentralized: CARD " + Card.ID + " NOT EXPIRED");

                            #region === State restistered  BusWritten===
                            // All three conditions must hold; a registered, bus-written card whose
                            // `ValidFromDate` is still in the future also lands in the
                            // DO_NOT_ENJOY branch, though the log line there mentions only state
                            // and bus writing.
                            if ((Card.State == BIG.Static.Enum.CardState.REGISTERED) && (Card.BusWritten == true) && (Card.ValidFromDate <= DateTime.Now))
                            {
                                if (_bigLogger != null) _bigLogger.Log(1, "GetAccessResultOnDeviceCentralized: CARD " + Card.ID + " REGISTERED & BUSWRITTEN");

                                #region === CardEnvironment ===
                                List<BIG.Database.Classes.BIGCardEnvironmentDB> items = null;
                                bool found = false;

                                // With a device, the card-environment rows come from every
                                // environment linked to that device through ENVIRONMENT_DEVICES,
                                // and the `EnvironmentID` argument is ignored. Without one, only
                                // rows for `EnvironmentID` are read.
                                if (Device != null)
                                {
                                    found = GetCardEnvironmentByQuery("SELECT CARD_ENVIRONMENT.*,TIME_SLOTS.KIND AS TSKIND,TIME_SLOTS.IS_DEFAULT FROM CARD_ENVIRONMENT " +
                                                                   " INNER JOIN TIME_SLOTS ON CARD_ENVIRONMENT.ID_TIMESLOT=TIME_SLOTS.ID " +
                                                                   " INNER JOIN ENVIRONMENT_DEVICES ON CARD_ENVIRONMENT.ID_ENVIRONMENT = ENVIRONMENT_DEVICES.ID_ENVIRONMENT WHERE ENVIRONMENT_DEVICES.ID_DEVICE = " + Device.ID + " AND CARD_ENVIRONMENT.VALID = 1 AND ID_CARD =  " + Card.ID, out items, false);
                                }
                                else
                                {
                                    //Se il device non me lo passano è perchè il device è centralizzato. In questo caso devo controllare sulla tabella CARD_ENVIRONMENT utlizzando l'id dell'environment sul campo ID_ENVIRONMENT.
                                    found = GetCardEnvironmentByQuery("SELECT CARD_ENVIRONMENT.*,TIME_SLOTS.KIND AS TSKIND,TIME_SLOTS.IS_DEFAULT FROM CARD_ENVIRONMENT " +
                                                                   " INNER JOIN TIME_SLOTS ON CARD_ENVIRONMENT.ID_TIMESLOT=TIME_SLOTS.ID " +
                                                                   " WHERE CARD_ENVIRONMENT.ID_ENVIRONMENT = " + EnvironmentID + " AND CARD_ENVIRONMENT.VALID = 1 AND ID_CARD =  " + Card.ID, out items, false);
                                }

                                if (found == true)
                                {
                                    if (_bigLogger != null) _bigLogger.Log(1, "GetAccessResultOnDeviceCentralized: CARD " + Card.ID + " EXIST A CARD ENVIRONEMNT!");

                                    #region === TimeSlot ===
                                    // Only the first returned card-environment row is judged, even
                                    // if the card has several valid rows. A time-slot ID missing
                                    // from the in-memory `timeSlots` map gives WRONG_TIMESLOT
                                    // rather than an exception, because `ContainsKey`
                                    // short-circuits the evaluation.
                                    if (timeSlots.ContainsKey(items[0].IDTimeSlot) && timeSlots[items[0].IDTimeSlot].IsDateTimeInTimeSlot(DateTime.Now))
                                    {
                                        if (_bigLogger != null) _bigLogger.Log(1, "GetAccessResultOnDeviceCentralized: CARD " + Card.ID + " TIMESLOT OK!");

                                        #region === Calendar === 
                                        // Unlike the time-slot step, the calendar ID is looked up
                                        // in `todayIsIncalendar` without a presence check.
                                        if (todayIsIncalendar[items[0].IDCalendar])
                                        {
                                            if (_bigLogger != null) _bigLogger.Log(1, "GetAccessResultOnDeviceCentralized: CARD " + Card.ID + " CALENDAR OK");
                                            AccessResult = (int)global::BIG.Static.Enum.BIG_ACCESS_RESULT.ALLOWED;
                                        }
                                        else
                                        {
                                            if (_bigLogger != null) _bigLogger.Log(1, "GetAccessResultOnDeviceCentralized: CARD " + Card.ID + " CALENDAR WRONG!");
                                            AccessResult = (int)global::BIG.Static.Enum.BIG_ACCESS_RESULT.WRONG_CALENDAR;
                                        }
                                        #endregion

                                    }
                                    else
                                    {
                                        if (_bigLogger != null) _bigLogger.Log(1, "GetAccessResultOnDeviceCentralized: CARD " + Card.ID + " TIMESLOT WRONG OR NOT EXIST!");
                                        AccessResult = (int)global::BIG.Static.Enum.BIG_ACCESS_RESULT.WRONG_TIMESLOT;
                                    }
                                    #endregion

                                    // No card environment found ends in NOT_ALLOWED, the same code as an unknown
                                    // card, so the two cases are distinguishable only in the log.
                                    items = null;
                                }
                                else
                                {
                                    if (_bigLogger != null) _bigLogger.Log(1, "GetAccessResultOnDeviceCentralized: CARD " + Card.ID + " NO CARD_ENVIRONMENT");
                                    AccessResult = (int)global::BIG.Static.Enum.BIG_ACCESS_RESULT.NOT_ALLOWED;
                                }
                                #endregion

                            }
                            else
                            {
                                //NOT ENROLLED E ALTRE INTERRUZIONI
                                //Card.BusWritten == false
                                //Card.State != BIG.Static.Enum.CardState.REGISTERED
                                if (_bigLogger != null) _bigLogger.Log(1, "GetAccessResultOnDeviceCentralized: CARD " + Card.ID + " STATE NOT REGISTERED OR NOT BUS WRITTEN");
                                // This code covers cards not yet enrolled or not yet written to
                                // the bus, as well as cards whose validity period has not started.
                                AccessResult = (int)global::BIG.Static.Enum.BIG_ACCESS_RESULT.DO_NOT_ENJOY;
                            }
                            #endregion
                        }
                        #endregion
                    }
                }
                else
                {
                    // This branch logs both the number and the code, since either one may have
                    // been the lookup key.
                    if (_bigLogger != null) _bigLogger.Log(1, "GetAccessResultOnDeviceCentralized: CARD " + CardNumber + " or cardCode:" + CardCode + " UNKNOWN OR NOT VALID");
                    AccessResult = (int)global::BIG.Static.Enum.BIG_ACCESS_RESULT.NOT_ALLOWED;
                }

                #region === Caso EasyTouch ===
                // The EasyTouch remapping runs only on the reader path and rewrites whatever
                // verdict was reached above.
                if (Device != null)
                {
                    // caso easyTouch si modifica il valod restituito in base al valore che avrebbe dovuto essere restituito dallo stesso after reading 
                    if (Device.DeviceFamily == BIG.Static.Enum.DeviceFamily.EASY_TOUCH)
                    {
                        // Every result whose numeric value is at or above EXPIRED's is flattened
                        // to NOT_ALLOWED, so the device sees one generic refusal. Results below
                        // that threshold keep their meaning.
                        if (AccessResult >= (int)global::BIG.Static.Enum.BIG_ACCESS_RESULT.EXPIRED)
                        {
                            AccessResult = (int)global::BIG.Static.Enum.BIG_ACCESS_RESULT.NOT_ALLOWED;
                        }
                        else
                        {
                            // Both manufacturer branches apply the same rule: ALLOWED becomes
                            // ALLOWED_FOR_UPDATE, and any other result below the threshold passes
                            // through unchanged.
                            if (Device.ManufacturerSystem != Static.Enum.ManufacturerSystem.CALRAVIA)
                            {
                                if (AccessResult == (int)global::BIG.Static.Enum.BIG_ACCESS_RESULT.ALLOWED)
                                {
                                    AccessResult = (int)global::BIG.Static.Enum.BIG_ACCESS_RESULT.ALLOWED_FOR_UPDATE;
                                }
                            }
                            else
                            {
                                if (AccessResult == (int)global::BIG.Static.Enum.BIG_ACCESS_RESULT.ALLOWED)
                                {
                                    AccessResult = (int)global::BIG.Static.Enum.BIG_ACCESS_RESULT.ALLOWED_FOR_UPDATE;
                                }
                            }
                        }
                    }
                }
                #endregion

            }
            catch (Exception ex)
            {
                // Errors are only logged; `AccessResult` keeps whatever value it held when the
                // exception was thrown.
                if (_bigLogger != null) _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetAccessResultOnDeviceCentralized, exception: ", ex.Message);

            }
            finally
            {
                if (Card != null) Card = null;
            }
        }

        /// <summary>
        /// Restituisce l'elenco degli ambienti che rispettano il codice tessera passato come paramentro. Il codice tessera può essere in formato BUS o telefono.
        /// </summary>
        /// <param name="CardCode">Può essere in formato nBUS o telefono.</param>
        /// <param name="CardKInd">Specifica se Codice tessera è in formato nBUS o telefono</param>
        /// <param name="ListEnvironments"></param>
        /// <returns></returns>
        public bool GetEnvironmentsValidForCard(string CardCode, BIG.Static.Enum.CardKind CardKInd, out List<BIGEnvironmentDB> ListEnvironments)
        {
            bool b = false;
            ListEnvironments = new List<BIGEnvironmentDB>();

            try
            {

                // Phone-number codes are normalised with `GetPhoneNumberClear` before matching, so
                // the stored CARD_CODE must be in that normalised form. Bus codes are matched
                // exactly as given.
                string CardNumberCleared = CardCode;
                if (CardKInd == Static.Enum.CardKind.PHONE_NUMBER)
                {
                    CardNumberCleared = GetPhoneNumberClear(CardCode);
                }

                // This query keeps only environments reached through a valid, unexpired card with
                // the given code and kind, and through a card-environment link that is valid and
                // not locked. Expiry is checked against the database server's clock here, whereas
                // the access check uses the application clock. A null code is matched as an empty
                // string, and single quotes are doubled to keep the literal intact.
                string Q = " SELECT ENVIRONMENT.* " +
                               " FROM CARDS " +
                               " INNER JOIN CARD_ENVIRONMENT ON CARD_ENVIRONMENT.ID_CARD = CARDS.ID " +
                               " INNER JOIN ENVIRONMENT ON CARD_ENVIRONMENT.ID_ENVIRONMENT = ENVIRONMENT.ID " +
                               " WHERE CARDS.CARD_CODE = '" + (CardNumberCleared ?? "").Replace("'", "''") + "' AND CARDS.CARD_KIND = " + ((int)CardKInd).ToString() +
                                  " AND CARDS.VALID = 1 AND CARDS.EXPIRATION_DATE >= CURRENT_TIMESTAMP " +
                                  " AND CARD_ENVIRONMENT.VALID = 1 AND CARD_ENVIRONMENT.LOCKED = 0 ";

                // The success flag and the list both come straight from `GetEnvironmentsByQuery`.
                // If an exception occurs before this call, the caller still receives the empty
                // list created above.
                b = GetEnvironmentsByQuery(Q, out ListEnvironments);
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetEnvironmentsValidForCard, exception: ", ex.Message);
                b = false;
            }
            return b;
        }

        /// <summary>
        /// Restituisce l'ambiente che rispetta il codice tessera e il numero di camera passati come paramentri. Il codice tessera può essere in formato BUS o telefono.
        /// </summary>
        /// <param name="CardCode">Può essere in formato nBUS o telefono.</param>
        /// <param name="CardKInd">Specifica se Codice tessera è in formato nBUS o telefono</param>
        /// <param name="nRoom"></param>
        /// <param name="environment"></param>
        /// <returns></returns>
        public bool GetEnvironmentValidForCardAndRoom(string CardCode, BIG.Static.Enum.CardKind CardKInd, string nRoom, out BIGEnvironmentDB environment)
        {
            bool b = false;
            environment = null;
            List<BIGEnvironmentDB> ListEnvironments = new List<BIGEnvironmentDB>();

            try
            {

                

                string CardNumberCleared = CardCode;
                if (CardKInd == Static.Enum.CardKind.PHONE_NUMBER)
                {
                    CardNumberCleared = GetPhoneNumberClear(CardCode);
                }

                // The query is the same as in `GetEnvironmentsValidForCard`, with an extra filter
                // on the room number (N_ROOM). A null room is matched as an empty string.
                string Q = " SELECT ENVIRONMENT.* " +
                               " FROM CARDS " +
                               " INNER JOIN CARD_ENVIRONMENT ON CARD_ENVIRONMENT.ID_CARD = CARDS.ID " +
                               " INNER JOIN ENVIRONMENT ON CARD_ENVIRONMENT.ID_ENVIRONMENT = ENVIRONMENT.ID " +
                               " WHERE CARDS.CARD_CODE = '" + (CardNumberCleared ?? "").Replace("'", "''") + "' AND CARDS.CARD_KIND = " + ((int)CardKInd).ToString() +
                                  " AND CARDS.VALID = 1 AND CARDS.EXPIRATION_DATE >= CURRENT_TIMESTAMP " +
                                  " AND CARD_ENVIRONMENT.VALID = 1 AND CARD_ENVIRONMENT.LOCKED = 0 " +
                                  " AND N_ROOM ='" + (nRoom ?? "").Replace("'", "''") + "'";


                b = GetEnvironmentsByQuery(Q, out ListEnvironments);

                // When several environments match, only the first one returned is exposed.
                if (b) environment = ListEnvironments[0]; else environment = null;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetEnvironmentsValidForCard, exception: ", ex.Message);
                b = false;
            }
            return b;
        }



        /// <summary>
        /// Restitisce gli ID delle camere in suite
        /// In caso non ci siano camere restituisce l'id della suite
        /// </summary>
        /// <param name="SuiteID"></param>
        /// <param name="IDRooms"></param>
        /// <returns></returns>
        public bool GetRoomIDBySuiteID(int SuiteID, out List<int> IDRooms)
        {
            bool result = false;
            // The connection object is created outside the `try`, but the connection string is
            // assigned inside it. An invalid string is therefore caught and logged, and the method
            // returns false.
            SqlConnection cnt = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader dr = null;
            IDRooms = new List<int>();
            try
            {
                IDRooms.Clear();

                #region === SQLSERVER ===
                cnt.ConnectionString = _connectionString;
                cmd = new SqlCommand();
                cmd.Connection = cnt;
                cmd.CommandType = CommandType.Text;

                cnt.Open();

                // This step collects the distinct rooms of the requested suite. When the suite has
                // no rows, the method returns false with an empty list, and no other suites are
                // examined.
                cmd.CommandText = "SELECT DISTINCT [ROOM_ID] FROM [ENVIRONMENT_SUITE] WHERE [SUITE_ID]=" + SuiteID;
                dr = cmd.ExecuteReader();

                List<int> AllSuiteRoom = new List<int>();
                // `AllSuiteRoom` keeps a second copy of the rooms, because `IDRooms` is extended
                // with suite IDs further down and would no longer hold room IDs alone.
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        IDRooms.Add(Convert.ToInt32(dr["ROOM_ID"]));
                        AllSuiteRoom.Add(Convert.ToInt32(dr["ROOM_ID"]));
                    }
                    dr.Close();

                    // Every other SUITE-type environment is a candidate for being nested inside
                    // the requested suite.
                    cmd.CommandText = "SELECT [ID] FROM [ENVIRONMENT] WHERE [ID]<>" + SuiteID + " AND [TYPE_ENVIRONMENT]=" + ((int)BIG.Static.Enum.EnvironmentType.SUITE);
                    dr = cmd.ExecuteReader();

                    if (dr.HasRows)
                    {

                        var items = new List<int>();
                        while (dr.Read())
                        {
                            items.Add(Convert.ToInt32(dr["ID"]));
                        }
                        dr.Close();
                        // Each candidate needs its own query on the shared command. The previous
                        // reader is always closed first, because a SqlConnection allows only one
                        // open reader by default.
                        for (int i = 0; i < items.Count; i++)
                        {
                            // A candidate suite is added when every one of its rooms is also a
                            // room of the requested suite. For example, if suite 10 has rooms
                            // {1,2,3}, suite 11 with {1,2} is added, but suite 12 with {2,4} is
                            // not.
                            bool AllIn = true;
                            cmd.CommandText = "SELECT [ROOM_ID] FROM [ENVIRONMENT_SUITE] WHERE [SUITE_ID]=" + items[i];
                            dr = cmd.ExecuteReader();
                            // A candidate suite with no ENVIRONMENT_SUITE rows keeps `AllIn` true
                            // and is added as well.
                            if (dr.HasRows)
                            {
                                while (dr.Read())
                                {
                                    if (!AllSuiteRoom.Contains(Convert.ToInt32(dr["ROOM_ID"])))
                                    {
                                        AllIn = false;
                                        break;
                                    }
                                }
                            }
                            dr.Close();
                            if (AllIn)
                                IDRooms.Add(items[i]);

                        }
                    }
                    else
                        dr.Close();
                    // The method returns true as soon as the requested suite has rooms, whether or
                    // not any nested suites were found.
                    result = true;

                }
                else
                    result = false;
                dr.Close();
                cnt.Close();

                #endregion
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetRoomIDBySuiteID, exception: ", ex.Message);
                result = false;
            }
            finally
            {
                // The `finally` block releases the reader and connection on both the normal and
                // the exception paths. Each close is skipped when the object is already closed.
                if ((dr != null) && (!dr.IsClosed)) dr.Close();
                if ((cnt != null) && (cnt.State != System.Data.ConnectionState.Closed)) cnt.Close();

            }

            return result;
        }

        /// <summary>
        /// Restitisce l'ID della Suite in caso di camera. Viceversa se passato l'ID di una suite non restituisce nulla.
        /// </summary>
        /// <param name="RoomID"></param>
        /// <param name="IDSuites"></param>
        /// <returns></returns>
        public bool GetSuiteIDByRoomID(int RoomID, out List<int> IDSuites)
        {
            bool result = false;
            SqlConnection cnt = new SqlConnection();
            SqlDataReader dr = null;
            IDSuites = new List<int>();
            try
            {
                IDSuites.Clear();

                cnt.ConnectionString = _connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cnt;
                cmd.CommandType = CommandType.Text;

                cnt.Open();

                // A room can belong to several suites, so every matching SUITE_ID is returned.
                // When an ID does not appear as a room of any suite, the method returns false with
                // an empty list.
                cmd.CommandText = "SELECT [SUITE_ID] FROM [ENVIRONMENT_SUITE] WHERE [ROOM_ID]=" + RoomID;
                dr = cmd.ExecuteReader();

                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        IDSuites.Add(Convert.ToInt32(dr["SUITE_ID"]));
                    }
                    dr.Close();
                    result = true;

                }
                else
                    result = false;
                dr.Close();
                cnt.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetSuiteIDByRoomID, exception: ", ex.Message);
                result = false;
            }
            finally
            {
                if ((dr != null) && (!dr.IsClosed)) dr.Close();
                if ((cnt != null) && (cnt.State != System.Data.ConnectionState.Closed)) cnt.Close();
            }

            return result;
        }

        /// <summary>
        /// Restituisce l'InstanceGUID relativo all'Environment passato 
        /// </summary>
        /// <param name="EnvironmentID"></param>
        /// <returns></returns>
        public string GetInstanceGUIDFromEnvironmentID(int EnvironmentID)
        {
            // An empty string is returned when there is no row, when the column is NULL, and when
            // an error occurs. Callers cannot tell these three cases apart.
            string sResult = "";
            SqlConnection cnt = new SqlConnection();
            SqlDataReader dr = null;

            try
            {
                cnt.ConnectionString = _connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cnt;
                cmd.CommandType = CommandType.Text;

                cnt.Open();
                cmd.CommandText = "SELECT [INSTANCEGUID] FROM [ENVIRONMENT] WHERE [ID]=" + EnvironmentID;

                dr = cmd.ExecuteReader();

                if (dr.HasRows)
                {
                    dr.Read();

                    // The NULL check avoids converting DBNull, so a NULL GUID column leaves the
                    // result as an empty string.
                    if (!System.DBNull.Value.Equals(dr["INSTANCEGUID"]))
                    {
                        sResult = Convert.ToString(dr["INSTANCEGUID"]);
                    }
                }
                else
                    sResult = "";


                dr.Close();
                cnt.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetInstanceGUIDFromEnvironmentID, exception: ", ex.Message);
                sResult = "";
            }
            finally
            {
                if ((dr != null) && (!dr.IsClosed)) dr.Close();
                if ((cnt != null) && (cnt.State != System.Data.ConnectionState.Closed)) cnt.Close();
            }

            return sResult;
        }

        /// <summary>
        /// Restituisce le info di eventuale lock dell'environment passato a temporanemanete
        /// </summary>
        /// <param name="EnvironmentID"></param>
        /// <returns></returns>
        public bool GetEnvironmentLockedInfoByID(int EnvironmentID, out string TemporarilyLockedUsername, out string TemporarilyLockedPCName)
        {
            bool b = false;
            SqlConnection cnt = new SqlConnection();
            SqlDataReader dr = null;
            // Both outputs start empty, so NULL columns, a missing environment and an error all
            // leave them as empty strings.
            TemporarilyLockedUsername = "";
            TemporarilyLockedPCName = "";

            try
            {
                cnt.ConnectionString = _connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cnt;
                cmd.CommandType = CommandType.Text;

                cnt.Open();
                #region  === SQL Server ===
                cmd.CommandText = "SELECT TEMPORARILY_LOCKED_USERNAME, TEMPORARILY_LOCKED_PCNAME FROM ENVIRONMENT " +
                                  "WHERE ID=" + EnvironmentID;
                #endregion

                dr = cmd.ExecuteReader();

                if (dr.HasRows)
                {
                    dr.Read();

                    if (!System.DBNull.Value.Equals(dr["TEMPORARILY_LOCKED_USERNAME"]))
                    {
                        TemporarilyLockedUsername = Convert.ToString(dr["TEMPORARILY_LOCKED_USERNAME"]);
                    }
                    if (!System.DBNull.Value.Equals(dr["TEMPORARILY_LOCKED_PCNAME"]))
                    {
                        TemporarilyLockedPCName = Convert.ToString(dr["TEMPORARILY_LOCKED_PCNAME"]);
                    }
                    // True means only that the environment row exists. Both names may still be
                    // empty, so an empty username is what signals that the environment is not
                    // temporarily locked.
                    b = true;

                }
                else
                    b = false;


                dr.Close();
                cnt.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetEnvironmentLockedInfoByID, exception: ", ex.Message);
                b = false;
            }
            finally
            {
                if ((dr != null) && (!dr.IsClosed)) dr.Close();
                if ((cnt != null) && (cnt.State != System.Data.ConnectionState.Closed)) cnt.Close();
            }

            return b;
        }

        /// <summary>
        /// Restituise lo stato asscociato ai device locked di un ambiente
        /// </summary>
        /// <param name="EnvironmentID"></param>
        /// <returns></returns>
        public BIG.Static.Enum.EnvironmentDeviceLockedState GetEnvironmentDeviceLockedStateByEnvironmentID(int EnvironmentID)
        {
            // UNLOCKED is the answer when the environment has no matching devices, and also when
            // the query fails.
            BIG.Static.Enum.EnvironmentDeviceLockedState iResult = BIG.Static.Enum.EnvironmentDeviceLockedState.UNLOCKED;

            SqlConnection cnt = new SqlConnection();


            // This setup runs before the `try`, so an exception thrown here reaches the caller
            // instead of being logged.
            cnt.ConnectionString = _connectionString;

            SqlCommand cmd = new SqlCommand();
            cmd.Connection = cnt;
            cmd.CommandType = CommandType.Text;

            SqlDataReader dr = null;
            try
            {
                cnt.Open();

                // Only devices of the two listed families that are linked to the environment count
                // toward the lock state. ISNULL turns a NULL lock flag into 0, and DISTINCT
                // reduces the rows to at most one per lock value.
                cmd.CommandText = "SELECT DISTINCT ISNULL([LOCKED], 0) AS LOCKED FROM [DEVICES] " +
                                  "WHERE [ID_MELVETO_DEVICE] IN " +
                                  "(SELECT [ID] FROM [KNOWN_DEVICES] WHERE [DEVICE_FAMILY] IN (" + ((int)BIG.Static.Enum.DeviceFamily.VIRTUOSO).ToString() + ", " + ((int)BIG.Static.Enum.DeviceFamily.CENTRALINA_ANTINTRUSIONE).ToString() + ")) " +
                                  "AND [ID] IN (SELECT [ID_DEVICE] FROM [ENVIRONMENT_DEVICES] WHERE [ID_ENVIRONMENT]=" + EnvironmentID + ")";

                dr = cmd.ExecuteReader();


                if (dr.HasRows)
                {
                    // These counters work on distinct lock values, not on devices. Three locked
                    // devices and one unlocked device give rows {1,0}: `iTrue`=1, `iFalse`=1,
                    // `iCount`=2, so the result is HALF_LOCKED.
                    int iTrue = 0, iFalse = 0, iCount = 0;
                    while (dr.Read())
                    {
                        iCount += 1;
                        if (!System.DBNull.Value.Equals(dr["LOCKED"]))
                        {
                            if (BIG.Static.Conversion.GetBoolFromObjectValue(dr["LOCKED"].ToString()))
                            {
                                iTrue += 1;
                            }
                            else
                            {
                                iFalse += 1;
                            }
                        }
                        else
                        {
                            iFalse += 1;
                        }
                    }

                    // The state is LOCKED only when every value read is true and UNLOCKED only
                    // when every value is false. Any mix of the two gives HALF_LOCKED.
                    if (iTrue == iCount)
                        iResult = BIG.Static.Enum.EnvironmentDeviceLockedState.LOCKED;
                    else if (iFalse == iCount)
                        iResult = BIG.Static.Enum.EnvironmentDeviceLockedState.UNLOCKED;
                    else
                        iResult = BIG.Static.Enum.EnvironmentDeviceLockedState.HALF_LOCKED;
                }
                else
                    iResult = BIG.Static.Enum.EnvironmentDeviceLockedState.UNLOCKED;


                dr.Close();

            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetEnvironmentDeviceLockedStateByEnvironmentID , exception: ", ex.Message);
                iResult = BIG.Static.Enum.EnvironmentDeviceLockedState.UNLOCKED;
            }
            finally
            {
                if (dr != null) dr.Close();
                if ((cnt != null) && (cnt.State != System.Data.ConnectionState.Closed)) cnt.Close();
            }

            return iResult;
        }

        /// <summary>
        /// Restituisce il sistema di controllo ai varchi in relazione alla famiglia di apparati install al suo interno.
        /// </summary>
        /// <param name="EnvironmentID"></param>
        /// <returns></returns>
        public BIG.Static.Enum.ManufacturerSystem GetAccessManufacturerSystemByEnvironmentID(int EnvironmentID)
        {
            // CALRAVIA is the fallback for an environment without access devices and for any
            // exception.
            BIG.Static.Enum.ManufacturerSystem iResult = BIG.Static.Enum.ManufacturerSystem.CALRAVIA;

            SqlConnection cnt = new SqlConnection();



            cnt.ConnectionString = _connectionString;

            SqlCommand cmd = new SqlCommand();
            cmd.Connection = cnt;
            cmd.CommandType = CommandType.Text;

            SqlDataReader dr = null;
            try
            {
                cnt.Open();
                #region === SQLserver ===
                // The query gathers the distinct manufacturer systems of the environment's
                // access-capable device families. Devices of other families do not affect the
                // result.
                cmd.CommandText = "SELECT DISTINCT KNOWN_DEVICES.MANUFACTURER_SYSTEM " +
                                    "FROM ENVIRONMENT " +
                                    "INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT.ID = ENVIRONMENT_DEVICES.ID_ENVIRONMENT " +
                                    "INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID " +
                                    "INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID " +
                                    "WHERE ENVIRONMENT.ID=" + EnvironmentID + " " +
                                    "AND (KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)BIG.Static.Enum.DeviceFamily.EASY_TOUCH).ToString() +
                                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)BIG.Static.Enum.DeviceFamily.VIRTUOSO).ToString() +
                                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)BIG.Static.Enum.DeviceFamily.CALENDAR).ToString() +
                                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)BIG.Static.Enum.DeviceFamily.HUBITEL).ToString() +
                                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)BIG.Static.Enum.DeviceFamily.REMOTE_CALENDAR).ToString() +
                                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)BIG.Static.Enum.DeviceFamily.REMOTE_HUBITEL).ToString() +
                                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)BIG.Static.Enum.DeviceFamily.REMOTE_VOSS).ToString() +
                                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)BIG.Static.Enum.DeviceFamily.VOSS).ToString() +
                                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)BIG.Static.Enum.DeviceFamily.CENTRALINA_ANTINTRUSIONE).ToString() + ");";
                #endregion

                dr = cmd.ExecuteReader();


                if (dr.HasRows)
                {
                    bool b = true;
                    while (dr.Read())
                    {

                        // The first row seeds the result. Each later row is tested for
                        // compatibility against that first value, and the result is not updated
                        // when a row is compatible.
                        if (b)
                        {
                            //prima iterazione
                            iResult = (BIG.Static.Enum.ManufacturerSystem)Convert.ToInt32(dr["MANUFACTURER_SYSTEM"]);
                        }
                        else
                        {
                            //MANUFACTURER_SYSTEM corrente
                            BIG.Static.Enum.ManufacturerSystem iMS = (BIG.Static.Enum.ManufacturerSystem)Convert.ToInt32(dr["MANUFACTURER_SYSTEM"]);
                            // The first incompatible system ends the loop with NONE. For example,
                            // with rows A, B, C, where B is compatible with A and C is not, the
                            // result is NONE.
                            if (!BIG.Static.AccessControl.ManufacturerSystemsCompatible(iResult, iMS))
                            {
                                iResult = BIG.Static.Enum.ManufacturerSystem.NONE;
                                break;
                            }
                        }

                        b = false;
                    }

                    // After merging, any system listed in
                    // `CompatibleAccessManufacturerSystemKeypad` is reported as KEYPAD instead of
                    // itself.
                    if (BIG.Static.AccessControl.CompatibleAccessManufacturerSystemKeypad.Contains(iResult))
                    {
                        iResult = BIG.Static.Enum.ManufacturerSystem.KEYPAD;
                    }

                }
                else
                {
                    // With no access devices the default is CALRAVIA, except wellness and infopoint
                    // areas, which are treated as EASY_TOUCH. An error also yields CALRAVIA.
                    iResult = BIG.Static.Enum.ManufacturerSystem.CALRAVIA;

                    // The environment type is looked up only in the no-device case. If that lookup
                    // fails, the result stays CALRAVIA.
                    BIG.Database.Classes.BIGEnvironmentDB aEnv;
                    if (GetEnvironmentByID(EnvironmentID, out aEnv))
                    {
                        if (aEnv.TypeEnvironment == BIG.Static.Enum.EnvironmentType.AREA_WELLNESS || aEnv.TypeEnvironment == BIG.Static.Enum.EnvironmentType.AREA_INFOPOINT)
                        {
                            iResult = BIG.Static.Enum.ManufacturerSystem.EASY_TOUCH;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetManufacturerSystemByEnvironmentID , exception: ", ex.Message);
                // The result is reset to CALRAVIA even if a value had already been read from the
                // rows.
                iResult = BIG.Static.Enum.ManufacturerSystem.CALRAVIA;
            }
            finally
            {
                if (dr != null) dr.Close();
                if ((cnt != null) && (cnt.State != System.Data.ConnectionState.Closed)) cnt.Close();
            }

            return iResult;
        }

        /// <summary>
        /// Restituisce le strategie di controllo in relazione alla famiglia di devies installata e attiva
        /// sull'environment stesso
        /// </summary>
        /// <param name="EnvironmentID"></param>
        /// <returns></returns>
        public BIG.Static.Enum.AccessStrategy GetAccessStrategyByEnvironmentID(int EnvironmentID)
        {
            // CALENDAR_CHECK is the result when no access devices are linked to the environment,
            // and also when an error occurs.
            BIG.Static.Enum.AccessStrategy iResult = BIG.Static.Enum.AccessStrategy.CALENDAR_CHECK;

            SqlConnection cnt = new SqlConnection();

            cnt.ConnectionString = _connectionString;

            SqlCommand cmd = new SqlCommand();
            cmd.Connection = cnt;
            cmd.CommandType = CommandType.Text;

            SqlDataReader dr = null;
            try
            {
                cnt.Open();

                #region === SQLserver ===
                // The query returns the distinct access strategies configured on the environment's
                // devices, restricted to access-capable families.
                cmd.CommandText = "SELECT DISTINCT DEVICES.ACCESS_STRATEGY " +
                                    "FROM ENVIRONMENT " +
                                    "INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT.ID = ENVIRONMENT_DEVICES.ID_ENVIRONMENT " +
                                    "INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID " +
                                    "INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID " +
                                    "WHERE ENVIRONMENT.ID=" + EnvironmentID + " " +
                                    "AND (KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)BIG.Static.Enum.DeviceFamily.EASY_TOUCH).ToString() +
                                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)BIG.Static.Enum.DeviceFamily.CALENDAR).ToString() +
                                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)BIG.Static.Enum.DeviceFamily.VIRTUOSO).ToString() +
                                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)BIG.Static.Enum.DeviceFamily.HUBITEL).ToString() +
                                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)BIG.Static.Enum.DeviceFamily.REMOTE_CALENDAR).ToString() +
                                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)BIG.Static.Enum.DeviceFamily.REMOTE_VOSS).ToString() +
                                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)BIG.Static.Enum.DeviceFamily.REMOTE_HUBITEL).ToString() +
                                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)BIG.Static.Enum.DeviceFamily.VOSS).ToString() +
                                    " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)BIG.Static.Enum.DeviceFamily.CENTRALINA_ANTINTRUSIONE).ToString() + ");";


                #endregion

                dr = cmd.ExecuteReader();


                if (dr.HasRows)
                {
                    bool b = true;
                    while (dr.Read())
                    {

                        // The value is converted before the first-row check. A NULL
                        // ACCESS_STRATEGY makes `Convert.ToInt32` throw, which leads to the
                        // CALENDAR_CHECK fallback.
                        BIG.Static.Enum.AccessStrategy iAS = (BIG.Static.Enum.AccessStrategy)Convert.ToInt32(dr["ACCESS_STRATEGY"]);
                        if (b)
                        {
                            //prima iterazione
                            iResult = iAS;
                        }
                        else
                        {
                            // A room-specific strategy (ROOM_CHECK or SUITE_CHECK) always gives
                            // way to the next row's value. For example, rows ROOM_CHECK then
                            // CALENDAR_CHECK give CALENDAR_CHECK.
                            if ((iResult == BIG.Static.Enum.AccessStrategy.ROOM_CHECK) || (iResult == BIG.Static.Enum.AccessStrategy.SUITE_CHECK))
                            {
                                iResult = iAS;
                            }
                            else
                            {
                                // la prima strategia non era specifica di stanza:
                                // se anche le successive non lo sono vuol dire che sul varco sono installati apparati miscelati
                                // in questo caso il valore della strategia utilizzata è NONE
                                if ((iAS != BIG.Static.Enum.AccessStrategy.ROOM_CHECK) && (iAS != BIG.Static.Enum.AccessStrategy.SUITE_CHECK))
                                {
                                    iResult = BIG.Static.Enum.AccessStrategy.NONE;
                                    break;
                                }
                            }


                        }

                        b = false;
                    }
                }
                else
                {
                    // An environment with no matching devices keeps the default calendar check.
                    iResult = BIG.Static.Enum.AccessStrategy.CALENDAR_CHECK;
                }

            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetAccessStrategyByEnvironmentID , exception: ", ex.Message);
                // The result is reset to CALENDAR_CHECK even if a strategy had already been read
                // from the rows.
                iResult = BIG.Static.Enum.AccessStrategy.CALENDAR_CHECK;
            }
            finally
            {
                if (dr != null) dr.Close();
                if ((cnt != null) && (cnt.State != System.Data.ConnectionState.Closed)) cnt.Close();
            }

            return iResult;
        }


        /// <summary>
        /// This method returns the room numbers of non-suite environments booked under a non-empty
        /// reservation code, limited to guests who are present or have checked out. It returns true
        /// when at least one row matched and false when none did or an error occurred.
        /// </summary>
        public bool GetRoomNumbersByReservationCode(string ReservationCode, out ArrayList RoomNumbers)
        {
            RoomNumbers = new ArrayList();
            bool b = true;

            SqlConnection cnt = new SqlConnection();

            cnt.ConnectionString = _connectionString;

            SqlCommand cmd = new SqlCommand();
            cmd.Connection = cnt;
            cmd.CommandType = CommandType.Text;

            SqlDataReader dr = null;
            try
            {
                cnt.Open();
                #region === SQLserver ===
                // The ORDER BY left-pads N_ROOM with zeros to 25 characters so that numeric room
                // numbers sort by value. For example, "9" becomes "0…09" and sorts before "0…10",
                // whereas a plain text sort would put "10" first.
                cmd.CommandText = "SELECT N_ROOM " +
                                    "FROM ENVIRONMENT " +
                                    "INNER JOIN ENVIRONMENT_CUSTOMERS ON ENVIRONMENT.ID = ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT " +
                                    "WHERE ENVIRONMENT.TYPE_ENVIRONMENT<>" + ((int)BIG.Static.Enum.EnvironmentType.SUITE).ToString() + " AND (ENVIRONMENT_CUSTOMERS.RESERVATION_CODE = @ReservationCode AND ENVIRONMENT_CUSTOMERS.RESERVATION_CODE != ''" +
                                    " AND (ENVIRONMENT_CUSTOMERS.STATE='" + BIG.Static.EnumToString.ReservationStateAsString(BIG.Static.Enum.ReservationState.PRESENT) + "'" +
                                          " OR ENVIRONMENT_CUSTOMERS.STATE='" + BIG.Static.EnumToString.ReservationStateAsString(BIG.Static.Enum.ReservationState.CHECK_OUT) + "'))" +
                                    " ORDER BY LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM;";
                // The reservation code is passed as a parameter. A null code is sent as DBNull,
                // and the equality test never matches NULL, so a null code yields no rows and a
                // false result.
                cmd.Parameters.AddWithValue("@ReservationCode", (object)ReservationCode ?? DBNull.Value);
                #endregion 

                dr = cmd.ExecuteReader();

                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        string Room = dr["N_ROOM"].ToString();

                        // The same room can appear once per customer row, so duplicates are
                        // dropped while the sorted order of first occurrences is kept.
                        if (!RoomNumbers.Contains(Room))
                            RoomNumbers.Add(Room);
                    }

                    b = true;
                }
                else
                    b = false;

            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetRoomNumbersByReservationCode , exception: ", ex.Message);
                // On an error, the method returns false, but `RoomNumbers` may already hold the
                // rooms read before the failure.
                b = false;
            }
            finally
            {
                if (dr != null) dr.Close();
                if ((cnt != null) && (cnt.State != System.Data.ConnectionState.Closed)) cnt.Close();
            }

            return b;
        }

        #endregion

    }
}
