/*
 * Reads environment rows from a SQL Server database into lists of environment objects in several
 * shapes: plain rows, rows joined with room-status addresses, payment counts, access-maintenance
 * summaries, and a tree of environments with their devices. Most lookups are thin wrappers that
 * build a WHERE fragment for GetEnvironmentsByWhereClause. That method adds a default room-number
 * ordering and passes the full statement to GetEnvironmentsByQuery. The query methods either
 * borrow the caller's open connection or open their own from _connectionString and close it in
 * finally. Rows are filtered per environment through the shared currentUserID field. The query
 * methods catch exceptions, log them through _bigLogger when one is set, and return false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;


using BIG.Static;
using BIG.Database.Classes;

using BIG.Database.Classes.Web;

using Enum = BIG.Static.Enum;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        #region Query con SqlConnection esistente
        /// <summary>
        /// Runs a full SELECT on a connection the caller has already opened and owns; the
        /// connection is neither opened nor closed here. Returns true only when the query yields at
        /// least one row. An empty result gives false with an empty list, while rows that all fail
        /// the permission check give true with an empty list.
        /// </summary>
        public bool GetEnvironmentsByQuery(ref System.Data.SqlClient.SqlConnection Connection, string Query, out List<BIGEnvironmentDB> Environments)
        {
            bool bRetVal = false;
            SqlDataReader DataReader = null;
            List<BIGPermissionObject> permissions = new List<BIGPermissionObject>(/*32*/);
            // Assigned before the try so the out parameter is set even when the query throws and
            // false is returned.
            Environments = new List<BIGEnvironmentDB>(/*64*/);

            try
            {
                Environments.Clear();

                // Preparo comando SQL per ottenere gli ambienti
                SqlCommand ConnectionCommand = new SqlCommand();
                ConnectionCommand.Connection = Connection;
                ConnectionCommand.CommandType = System.Data.CommandType.Text;
                
                // I room number vengono letti nell'ordine 
                // '1' < '2' < .... < '9' < '10' < '11' < .. '19' < '20' ... 
                // ad esclusione dei numero tipo 'b11' o 'c11' che risultano prima di 'b2' o 'c12'.
                // Tale ordinamento può essere "forzato" eseguendo l'order by sulla stringa nel seguente modo:
                // (LEFT('0000000000000000000000000',CHARACTER_LENGTH(N_ROO)-LENGTH(N_ROO))+N_ROO)
                // Il risultato è
                // '0000000000000001' < '0000000000000002' < ....
                // Per ovvie ragioni di prestazioni tale tecnica non viene applicata sulle query precostruite.
                if (!Query.Contains("ORDER BY"))
                {
                    // Left-pads N_ROOM with zeros to 25 characters so that string order follows
                    // numeric order. '7' becomes 24 zeros plus '7' and '10' becomes 23 zeros plus
                    // '10', so '7' sorts before '10'. Contains is ordinal and case-sensitive, so
                    // only an uppercase ORDER BY in the caller's text suppresses this default. The
                    // appended text ends the statement with a semicolon.
                    Query = Query + " ORDER BY LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM;";
                }

                ConnectionCommand.CommandText = Query;

                // Eseguo la query
                DataReader = ConnectionCommand.ExecuteReader();

                // When HasRows is false, bRetVal stays false and the list stays empty; the reader
                // is still closed below.
                if (DataReader.HasRows)
                {
                    while (DataReader.Read())
                    {
                        // The ID is read before the row is built because the permission check
                        // needs it.
                        int ID = Convert.ToInt32(DataReader["ID"]);

                        // When currentUserID is -1, every row is kept. When it is 0 or greater, a
                        // row is kept only if GetPermissionObjectByIDUserObjectID grants this
                        // environment. A value below -1 matches neither branch, so every row is
                        // dropped.
                        if ((currentUserID > -1 && 
                             GetPermissionObjectByIDUserObjectID(currentUserID,
                                                                 ID,
                                                                 Enum.PermissionObjectKind.Environment)) ||
                             currentUserID == -1)
                        {
                            // EnvironmentData receives the reader positioned on the current row
                            // and builds one environment from it.
                            Environments.Add(EnvironmentData(ref DataReader));
                        }
                            
                    }
                    // True here means the query returned rows, not that any of them passed the
                    // permission filter.
                    bRetVal = true;
                }
                else
                {
                    bRetVal = false;
                }

                // Closed before returning so the caller's connection is free for its next command;
                // the finally block closes it only if an exception left it open.
                DataReader.Close();

                return bRetVal;
            }
            catch (Exception ex)
            {
                // The logger is optional. A failed query is logged with its full SQL text and
                // reported as false, and the list keeps whatever rows were added before the
                // failure.
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetEnvironmentsByQuery QUERY='" + Query + "', exception: ", ex.Message);
                return false;
            }
            finally
            {
                // Closes the reader if an exception left it open; the caller's connection stays
                // open either way.
                if ((DataReader != null) && (!DataReader.IsClosed))
                {
                    DataReader.Close();
                }

                permissions.Clear();
            }


        }
        #endregion

        #region Query da proprio SqlConnection
        /// <summary>
        /// Opens its own connection from _connectionString, delegates to the connection-taking
        /// overload, and closes the connection in every case. An exception inside the delegate is
        /// already caught and logged there, so the catch here covers failures such as opening the
        /// connection.
        /// </summary>
        public bool GetEnvironmentsByQuery(string Query, out List<BIGEnvironmentDB> Environments)
        {
            bool bRetVal = false;
            SqlConnection SQLiteConnection = new SqlConnection();
            // Assigned so the out parameter has a value if Open throws before the delegate call
            // replaces it.
            Environments = new List<BIGEnvironmentDB>();

            try
            {
                // Apro la connessione con il database
                SQLiteConnection.ConnectionString = _connectionString;
                SQLiteConnection.Open();

                // Conservo valore di ritorno
                bRetVal = GetEnvironmentsByQuery(ref SQLiteConnection, Query, out Environments);

                
                // Chiudo la connessione con il database
                SQLiteConnection.Close();


                return bRetVal;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetEnvironmentsByQuery QUERY='" + Query + "', exception: ", ex.Message);
                return false;
            }
            finally
            {
                // The State check avoids a second Close after the normal path has already closed
                // the connection.
                if ((SQLiteConnection != null) && (SQLiteConnection.State != System.Data.ConnectionState.Closed))
                {
                    SQLiteConnection.Close();
                }
            }
        }

        //Get environment ordered by name and state of room
        public bool GetEnvironmentsByQueryWithRoomStatus(string Query, out List<BIGEnvironmentDB> Environments)
        {
            // Reads a joined result in which one environment spans several rows, one per linked
            // room-status address, and folds them into one object per environment. The fold relies
            // on all rows of an environment arriving one after another; the padded N_ROOM ordering
            // groups rows that share a room number.
            bool bRetVal = false;
            SqlConnection SQLiteConnection = new SqlConnection();
            SqlDataReader DataReader = null;
            List<BIGPermissionObject> permissions = new List<BIGPermissionObject>(/*32*/);
            Environments = new List<BIGEnvironmentDB>(/*64*/);
            // LastEnvironment and LastEnvironmentId hold the environment being assembled.
            // LastEnvironmentId starts at -1 so that the first accepted row differs from it and
            // opens a new object.
            BIGEnvironmentDB LastEnvironment = null;
            int EnvironmentId ;
            int LastEnvironmentId = -1;

            try
            {
                Environments.Clear();
                // Apro la connessione con il database
                SQLiteConnection.ConnectionString = _connectionString;

                // Preparo comando SQL per ottenere gli ambienti
                SqlCommand ConnectionCommand = new SqlCommand();
                ConnectionCommand.Connection = SQLiteConnection;
                ConnectionCommand.CommandType = System.Data.CommandType.Text;

                SQLiteConnection.Open();

                // I room number vengono letti nell'ordine 
                // '1' < '2' < .... < '9' < '10' < '11' < .. '19' < '20' ... 
                // ad esclusione dei numero tipo 'b11' o 'c11' che risultano prima di 'b2' o 'c12'.
                // Tale ordinamento può essere "forzato" eseguendo l'order by sulla stringa nel seguente modo:
                // (LEFT('0000000000000000000000000',CHARACTER_LENGTH(N_ROO)-LENGTH(N_ROO))+N_ROO)
                // Il risultato è
                // '0000000000000001' < '0000000000000002' < ....
                // Per ovvie ragioni di prestazioni tale tecnica non viene applicata sulle query precostruite.
                if (!Query.Contains("ORDER BY"))
                {
                    // Uses the same padding as the shared-connection overload. Queries built by
                    // GetEnvironmentsByWhereClauseWithRoomStatus already contain an ORDER BY, so
                    // this applies only to raw queries passed in directly.
                    Query = Query + " ORDER BY LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM;";
                }

                ConnectionCommand.CommandText = Query;

                // Eseguo la query
                DataReader = ConnectionCommand.ExecuteReader();

                if (DataReader.HasRows)
                {
                    while (DataReader.Read())
                    {
                        EnvironmentId = Convert.ToInt32(DataReader["ID"]);

                        // Applies the same permission rule as GetEnvironmentsByQuery. A row that
                        // fails the check is skipped entirely, including its address data.
                        if ((currentUserID > -1 && 
                             GetPermissionObjectByIDUserObjectID(currentUserID,
                                                                 EnvironmentId,
                                                                 Enum.PermissionObjectKind.Environment)) ||
                             currentUserID == -1)
                        {
                            // A change of ID means the previous environment is complete, so it is
                            // added to the list and a new object is built from this row. Example:
                            // for rows with IDs 5, 5, 8, the first row builds environment 5 and
                            // the second adds its address. The third row adds 5 to the list and
                            // starts 8.
                            if (LastEnvironmentId != EnvironmentId)
                            {
                                if(LastEnvironment != null)
                                    Environments.Add(LastEnvironment);
                                LastEnvironment = EnvironmentData(ref DataReader);
                                LastEnvironmentId = EnvironmentId;
                            }
                            // For an environment without qualifying address links, the left joins
                            // produce one row with a null PROPERTY_IDENTIFICATION. Such an
                            // environment is still added, only without room-status entries.
                            if (!DBNull.Value.Equals(DataReader["PROPERTY_IDENTIFICATION"]))
                            { 
                                // GetRoomStatusColumnsFromPropertyIdentificationAndGroupIndex
                                // picks the slot from the property identification and group index.
                                // The stored text is the address's instance GUID, address and name
                                // joined by underscores; a DBNull field becomes an empty piece of
                                // that text.
                                LastEnvironment.RoomStatusAddresses[GetRoomStatusColumnsFromPropertyIdentificationAndGroupIndex(DataReader["PROPERTY_IDENTIFICATION"].ToString(), Convert.ToInt32(DataReader["GROUP_INDEX"]))] = DataReader["INSTANCEGUIDPROPERTYADDRESS"]?.ToString() + "_" + DataReader["ADDRESS"].ToString() + "_" + DataReader["NAMEADDRESS"].ToString();
                                // The same slot in RoomStatusAddressesValues takes the address's
                                // last value as text, which keeps the two arrays index-aligned.
                                LastEnvironment.RoomStatusAddressesValues[GetRoomStatusColumnsFromPropertyIdentificationAndGroupIndex(DataReader["PROPERTY_IDENTIFICATION"].ToString(), Convert.ToInt32(DataReader["GROUP_INDEX"]))] = DataReader["LASTVALUEADDRESS"].ToString();
                            }
                        }
                    }
                    // The loop adds an environment only when the next one starts, so the last
                    // environment assembled is added here.
                    if(LastEnvironment != null)
                        Environments.Add(LastEnvironment);
                    bRetVal = true;
                }
                else
                {
                    bRetVal = false;
                }

                DataReader.Close();
                // Chiudo la connessione con il database
                SQLiteConnection.Close();


                return bRetVal;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetEnvironmentsByQuery QUERY='" + Query + "', exception: ", ex.Message);
                return false;
            }
            finally
            {
                if ((DataReader != null) && (!DataReader.IsClosed))
                {
                    DataReader.Close();
                }

                if ((SQLiteConnection != null) && (SQLiteConnection.State != System.Data.ConnectionState.Closed))
                {
                    SQLiteConnection.Close();
                }

                permissions.Clear();
            }

        }

        /// <summary>
        /// Runs a payment-summary query on its own connection and maps every row through
        /// EnvironmentDataPayment. Unlike the other query methods, it applies no permission filter
        /// and appends no ordering, so row order is whatever the caller's SQL specifies. Returns
        /// false when no rows come back.
        /// </summary>
        public bool GetEnvironmentsPaymentsByQuery(string Query, out List<BIGEnvironmentDB> Environments)
        {
            bool bRetVal = false;
            SqlConnection SQLiteConnection = new SqlConnection();
            SqlDataReader DataReader = null;
            Environments = new List<BIGEnvironmentDB>(/*64*/);

            try
            {
                Environments.Clear();
         
                // Apro la connessione con il database
                SQLiteConnection.ConnectionString = _connectionString;

                // Preparo comando SQL per ottenere gli ambienti
                SqlCommand ConnectionCommand = new SqlCommand();
                ConnectionCommand.Connection = SQLiteConnection;
                ConnectionCommand.CommandType = System.Data.CommandType.Text;


                // Apro la connessione
                SQLiteConnection.Open();

                ConnectionCommand.CommandText = Query;

                // Eseguo la query
                DataReader = ConnectionCommand.ExecuteReader();

                if (DataReader.HasRows)
                {
                    while (DataReader.Read())
                    {
                        Environments.Add(EnvironmentDataPayment(ref DataReader));
                    }
                    bRetVal = true;
                }
                else
                {
                    bRetVal = false;
                }

                DataReader.Close();
                // Chiudo la connessione con il database
                SQLiteConnection.Close();


                return bRetVal;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetEnvironmentsByQuery QUERY='" + Query + "', exception: ", ex.Message);
                return false;
            }
            finally
            {
                if ((DataReader != null) && (!DataReader.IsClosed))
                {
                    DataReader.Close();
                }

                if ((SQLiteConnection != null) && (SQLiteConnection.State != System.Data.ConnectionState.Closed))
                {
                    SQLiteConnection.Close();
                }
            }

        }

        /// <summary>
        /// Builds the payment-summary query by left-joining each environment to PAYMENT_ENTITIES
        /// and grouping on the environment's own columns, so NUM_ENTITIES counts its payment
        /// entities. COUNT on the joined column ignores the nulls from the left join. An
        /// environment with no payment entities therefore appears with 0, and one with three linked
        /// rows gets 3. A null or empty Where drops the WHERE clause.
        /// </summary>
        public bool GetEnvironmentsPaymentsByWhereClause(string Where, out List<BIGEnvironmentDB> Environments)
        {
            if ((Where != null) && (Where.Length > 0))
                return GetEnvironmentsPaymentsByQuery("SELECT ENVIRONMENT.ID, ENVIRONMENT.INSTANCEGUID, ENVIRONMENT.N_ROOM, ENVIRONMENT.CUSTOM_DESCRIPTION, ENVIRONMENT.TYPE_ENVIRONMENT, ENVIRONMENT.CustomSetting, count(PAYMENT_ENTITIES.ID_ENVIRONMENT) as NUM_ENTITIES FROM ENVIRONMENT LEFT JOIN PAYMENT_ENTITIES on ENVIRONMENT.ID = PAYMENT_ENTITIES.ID_ENVIRONMENT  WHERE " + Where + " group by ENVIRONMENT.ID, ENVIRONMENT.INSTANCEGUID, ENVIRONMENT.N_ROOM, ENVIRONMENT.CUSTOM_DESCRIPTION, ENVIRONMENT.TYPE_ENVIRONMENT, ENVIRONMENT.CustomSetting ORDER BY ISNUMERIC(N_ROOM) DESC, LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM;", out Environments);
            else
                return GetEnvironmentsPaymentsByQuery("SELECT ENVIRONMENT.ID, ENVIRONMENT.INSTANCEGUID, ENVIRONMENT.N_ROOM, ENVIRONMENT.CUSTOM_DESCRIPTION, ENVIRONMENT.TYPE_ENVIRONMENT, ENVIRONMENT.CustomSetting, count(PAYMENT_ENTITIES.ID_ENVIRONMENT) as NUM_ENTITIES FROM ENVIRONMENT LEFT JOIN PAYMENT_ENTITIES on ENVIRONMENT.ID = PAYMENT_ENTITIES.ID_ENVIRONMENT  group by ENVIRONMENT.ID, ENVIRONMENT.INSTANCEGUID, ENVIRONMENT.N_ROOM, ENVIRONMENT.CUSTOM_DESCRIPTION, ENVIRONMENT.TYPE_ENVIRONMENT, ENVIRONMENT.CustomSetting ORDER BY ISNUMERIC(N_ROOM) DESC, LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM;", out Environments);
        }

        #endregion

        #region Query partendo da una clause di WHERE (wrapper sulla precedente)
        /// <summary>
        /// Prefixes the WHERE fragment with SELECT * FROM ENVIRONMENT and adds the default order,
        /// unless the fragment already carries its own ORDER BY. The default puts numeric room
        /// numbers first through ISNUMERIC DESC, then sorts by padded N_ROOM. Example: Where "ID
        /// =5" gives SELECT * FROM ENVIRONMENT WHERE ID =5 ORDER BY ISNUMERIC(N_ROOM) DESC,
        /// followed by the padded key. A null or empty Where selects every environment. This
        /// overload runs on the caller's connection.
        /// </summary>
        public bool GetEnvironmentsByWhereClause(ref System.Data.SqlClient.SqlConnection Connection, string Where, out List<BIGEnvironmentDB> Environments)
        {
            string Query = "SELECT * FROM ENVIRONMENT ";

            if ((Where != null) && (Where.Length > 0))
            {
                // added check on order by. In this case don't use default order
                if (Where.Contains("ORDER BY"))
                {
                    // The fragment's own ORDER BY is kept as written, and because the text
                    // contains ORDER BY, GetEnvironmentsByQuery adds nothing either.
                    return GetEnvironmentsByQuery(ref Connection, Query + " WHERE " + Where, out Environments);
                }
                else
                {
                    return GetEnvironmentsByQuery(ref Connection, Query + "  WHERE " + Where + " ORDER BY ISNUMERIC(N_ROOM) DESC, LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM;", out Environments);
                }
            }
            else
                return GetEnvironmentsByQuery(ref Connection, Query + " ORDER BY ISNUMERIC(N_ROOM) DESC, LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM;", out Environments);
        }

        /// <summary>
        /// Builds the query the same way as the connection overload, but runs it on a new
        /// connection for each call.
        /// </summary>
        public bool GetEnvironmentsByWhereClause(string Where, out List<BIGEnvironmentDB> Environments)
        {
            string Query = "SELECT * FROM ENVIRONMENT ";

            if ((Where != null) && (Where.Length > 0))
            { 
                // added check on order by. In this case don't use default order
                if (Where.Contains("ORDER BY"))
                {
                    return GetEnvironmentsByQuery(Query + " WHERE " + Where, out Environments);
                }
                else
                { 
                    return GetEnvironmentsByQuery(Query + "  WHERE " + Where + " ORDER BY ISNUMERIC(N_ROOM) DESC, LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM;", out Environments);
                }
            }
            else
                return GetEnvironmentsByQuery(Query + " ORDER BY ISNUMERIC(N_ROOM) DESC, LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM;", out Environments);
        }

        //query for return environment ordered by name and state of room
        public bool GetEnvironmentsByWhereClauseWithRoomStatus(string Where, out List<BIGEnvironmentDB> Environments)
        {
            // The left joins keep every environment, even one without addresses. Because
            // PROPERTY_IDENTIFICATION <> '' sits in the join condition rather than in WHERE, it
            // drops only the links with an empty identification, not the environment. The aliases
            // INSTANCEGUIDPROPERTYADDRESS, NAMEADDRESS and LASTVALUEADDRESS are the column names
            // GetEnvironmentsByQueryWithRoomStatus reads.
            string Query = @"SELECT ENVIRONMENT.*,ENVIRONMENT_ADDRESSES.*, ADDRESSES.ID AS IDADDRESS, ADDRESSES.INSTANCEGUID AS INSTANCEGUIDPROPERTYADDRESS, ADDRESSES.ADDRESS,  ADDRESSES.NAME AS NAMEADDRESS, ADDRESSES.LASTVALUE LASTVALUEADDRESS   FROM ENVIRONMENT LEFT join ENVIRONMENT_ADDRESSES on ENVIRONMENT.id = ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT  AND PROPERTY_IDENTIFICATION <> '' LEFT join ADDRESSES on ENVIRONMENT_ADDRESSES.ID_ADDRESS = ADDRESSES.ID ";

            if ((Where != null) && (Where.Length > 0))
            {
                // added check on order by. In this case don't use default order
                if (Where.Contains("ORDER BY"))
                {
                    return GetEnvironmentsByQueryWithRoomStatus(Query + " WHERE " + Where, out Environments);
                }
                else
                {
                    return GetEnvironmentsByQueryWithRoomStatus(Query + "  WHERE " + Where + "  ORDER BY ISNUMERIC(N_ROOM) DESC, LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM;", out Environments);
                }
            }
            else
                return GetEnvironmentsByQueryWithRoomStatus(Query + " ORDER BY ISNUMERIC(N_ROOM) DESC, LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM;", out Environments);
        }

        #endregion

        #region Query partendo da device ID


        public bool GetEnvironmentsByIDDevice(int DeviceID, out List<BIGEnvironmentDB> EnvironmentsOfDevice)
        {
            // Selects environments linked to the device through ENVIRONMENT_DEVICES. The integer
            // is formatted straight into the SQL, and the result uses the default ordering.
            return GetEnvironmentsByWhereClause("ID IN (SELECT ID_ENVIRONMENT FROM ENVIRONMENT_DEVICES WHERE ID_DEVICE=" + DeviceID.ToString() + ")", out EnvironmentsOfDevice);
        }
        #endregion

        public bool GetEnvironmentsByIDAddress(int AddressID, out List<BIGEnvironmentDB> EnvironmentsOfAddress)
        {
            // Same pattern for addresses, linked through ENVIRONMENT_ADDRESSES.
            return GetEnvironmentsByWhereClause("ID IN (SELECT ID_ENVIRONMENT FROM ENVIRONMENT_ADDRESSES WHERE ID_ADDRESS=" + AddressID.ToString() + ")", out EnvironmentsOfAddress);
        }

        #region Query partendo da descrizione
        public bool GetEnvironmentByRoomNumber(string RoomNumber, out BIGEnvironmentDB BIGEnvironment)
        {
            // An empty GUID list means no INSTANCEGUID restriction.
            return GetEnvironmentByRoomNumber(RoomNumber, "", out BIGEnvironment);
        }

        /// <summary>
        /// Returns the ID of the environment with the given type and room number, or -1 whenever
        /// the returned text does not parse as an integer.
        /// </summary>
        public int GetIDEnvironmentByRoomNumber(string RoomNumber, Enum.EnvironmentType EnvironmentType)
        {
            int IDEnvironment;

            // Stringa vuota perchè volevo ottenere SOLO gli ID_ENVIRONMENT
            string StrID = GetScalarRequestValue("SELECT ID FROM ENVIRONMENT WHERE TYPE_ENVIRONMENT=" + ((int)EnvironmentType).ToString() + " AND N_ROOM='" + Conversion.StrToSQL(RoomNumber) + "'");

            if (!int.TryParse(StrID, out IDEnvironment))
            {
                IDEnvironment = -1;
            }

            return IDEnvironment;
        }

        /// <summary>
        /// InstanceGUIDs is a comma-separated list; when it is non-empty, it restricts the match to
        /// those instances. If several environments share the room number, the first one in default
        /// order is returned. False with a null environment means no match or a failed query.
        /// </summary>
        public bool GetEnvironmentByRoomNumber(string RoomNumber, string InstanceGUIDs, out BIGEnvironmentDB BIGEnvironment)
        {
            bool bRetVal = false;
            List<BIGEnvironmentDB> Environments;

            string Query = "N_ROOM ='" + Conversion.StrToSQL(RoomNumber) + "'";

            // BIGHotel
            if (InstanceGUIDs.Length > 0)
            {
                Query = Query + " AND INSTANCEGUID IN (" + InstanceGUIDListToSQL(InstanceGUIDs) +")";
            }
            // The Count check covers the case where rows came back but all were removed by the
            // permission filter, which the query reports as true.
            bRetVal = GetEnvironmentsByWhereClause(Query, out Environments) && Environments.Count > 0;

            if (bRetVal)
            {
                BIGEnvironment = Environments[0];
            }
            else
            {
                BIGEnvironment = null;
            }

            return bRetVal;

        }

        /// <summary>
        /// Turns a comma-separated GUID list into a SQL IN list. Each item is trimmed, one pair of
        /// surrounding single quotes is stripped if present, and the rest goes through
        /// Conversion.StrToSQL before being wrapped in quotes again. The items are then joined with
        /// commas. Example: " 'A1' ,B2" splits into " 'A1' " and "B2", which become A1 and B2
        /// before StrToSQL. An empty input yields one empty quoted item.
        /// </summary>
        private static string InstanceGUIDListToSQL(string InstanceGUIDs)
        {
            List<string> Items = new List<string>();
            foreach (string Item in InstanceGUIDs.Split(','))
            {
                string Value = Item.Trim();
                // Requiring a length of at least 2 stops a lone quote character from being taken
                // as both the opening and the closing quote.
                if (Value.Length >= 2 && Value.StartsWith("'") && Value.EndsWith("'"))
                {
                    Value = Value.Substring(1, Value.Length - 2);
                }
                Items.Add("'" + Conversion.StrToSQL(Value) + "'");
            }
            return string.Join(",", Items);
        }

        public bool GetEnvironmentByID(int IDEnvironment, out BIGEnvironmentDB BIGEnvironment)
        {
            bool bRetVal = false;
            List<BIGEnvironmentDB> Environments;

            // Returns the first environment whose ID matches; the Count check turns a
            // permission-filtered empty list into false.
            bRetVal = GetEnvironmentsByWhereClause("ID =" + IDEnvironment.ToString(), out Environments) && Environments.Count > 0;
            if (bRetVal)
            {
                // E' l'environment che mi serviva
                BIGEnvironment = Environments[0];
            }
            else
            {
                // Ritorno valore di errore
                BIGEnvironment = null;
            }

            // Ritorno valore di ritorno
            return bRetVal;
        }

        /// <summary>
        /// Filters on both the instance GUID and DESCRIPTION_ENVIRONMENT; the first result is
        /// returned when several match.
        /// </summary>
        public bool GetEnvironmentByDescription(string InstanceGUID, string EnvironmentDescription, out BIGEnvironmentDB BIGEnvironment)
        {
            bool bRetVal = false;
            List<BIGEnvironmentDB> Environments;

            bRetVal = GetEnvironmentsByWhereClause("INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' AND DESCRIPTION_ENVIRONMENT ='" + Conversion.StrToSQL(EnvironmentDescription) + "'", out Environments) && Environments.Count > 0;
            if (bRetVal)
            {
                // E' l'environment che mi serviva
                BIGEnvironment = Environments[0];
            }
            else
            {
                // Ritorno valore di errore
                BIGEnvironment = null;
            }


            // Ritorno valore di ritorno
            return bRetVal;
        }


        public bool GetNRoomEnvironmentFromPMSNRoom(string PMSNRoom, out string NRoom)
        {

            // NRoom is preset to the PMS room number, so the caller gets its own input back when
            // no mapping row exists.
            NRoom = PMSNRoom;

            object obj = ExecuteQueryRequest("SELECT N_ROOM FROM ENVIRONMENT WHERE PMS_N_ROOM = '" + Conversion.StrToSQL(PMSNRoom) + "'", 30);

            // Returns true only when the query produced a non-null value.
            if (obj != null)
            {
                NRoom = (string)obj; 
                return true;
            }

            return false;

        }
        #endregion

        #region Query partendo da chiave logica composta: (DESCRIPTION_ENVIRONMENT, ID dell'area parent)
        public bool GetEnvironmentByDescriptionAndIDArea(string EnvironmentDescription, int IDParentArea, out BIGEnvironmentDB BIGEnvironment)
        {
            bool bRetVal = false;
            List<BIGEnvironmentDB> Environments;

            // Filters on the description together with membership of the parent area through
            // ENVIRONMENT_AREA; the first match is returned.
            bRetVal = GetEnvironmentsByWhereClause("DESCRIPTION_ENVIRONMENT='" + Conversion.StrToSQL(EnvironmentDescription) + "' AND ID IN (SELECT ID_ENVIRONMENT FROM ENVIRONMENT_AREA WHERE ID_AREA=" + IDParentArea.ToString() + ")", out Environments) && Environments.Count > 0;
            if (bRetVal)
            {
                // E' l'environment che mi serviva
                BIGEnvironment = Environments[0];
            }
            else
            {
                // Ritorno valore di errore
                BIGEnvironment = null;
            }
            // Ritorno valore di ritorno
            return bRetVal;
        }




        /// <summary>
        /// Ritorna una lista di tutti gli environment il cui ID_AREA=' <param name="IDParentArea">' dellla tabella ENVIRONMENT_AREA
        /// </summary>
        public bool GetEnvironmentsByIDArea(int IDParentArea, out List<BIGEnvironmentDB> EnvironmentOfArea)
        {
            // Uses ascending order by default.
            return GetEnvironmentsByIDArea(IDParentArea, false, out EnvironmentOfArea);
        }


        /// <summary>
        /// Ritorna una lista di tutti gli environment il cui ID_AREA=' <param name="IDParentArea">' dello tabella ENVIRONMENT_AREA in ordine alfabetico ascendente o discendente.
        /// </summary>
        public bool GetEnvironmentsByIDArea(int IDParentArea, bool Descending, out List<BIGEnvironmentDB> EnvironmentOfArea)
        {
            // DescString is appended after the padded N_ROOM expression, so only that sort key is
            // reversed.
            string DescString = "";
            if (Descending)
            {
                DescString = "DESC";
            }

            // Se IDParentArea=0 ritorno tutti i child della root area (tutti gli ambienti tranne quelli di "area")
            if (IDParentArea > 0)
            {
                // A positive ID selects environments linked to that area. Because the fragment
                // carries its own ORDER BY, neither wrapper adds the ISNUMERIC key, so this list
                // sorts by padded room number alone.
                return GetEnvironmentsByWhereClause("ID IN (SELECT ID_ENVIRONMENT FROM ENVIRONMENT_AREA WHERE ID_AREA=" + IDParentArea.ToString() + ") ORDER BY LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM " + DescString , out EnvironmentOfArea);
            }
            else
            {
                // For 0 or a negative ID, returns environments with no area link at all, together
                // with any linked to an area of that ID.
                return GetEnvironmentsByWhereClause("(ID NOT IN (SELECT ID_ENVIRONMENT FROM ENVIRONMENT_AREA) OR ID IN (SELECT ID_ENVIRONMENT FROM ENVIRONMENT_AREA WHERE ID_AREA=" + IDParentArea.ToString() + ")) ORDER BY LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM " + DescString , out EnvironmentOfArea);
            }
        }



        public bool GetEnvironmentsWithoutArea(ref System.Data.SqlClient.SqlConnection Connection, bool Descending, out List<BIGEnvironmentDB> Environments)
        { 
            string DescString = "";
            if (Descending)
            {
                DescString = "DESC";
            }

            
            // Selects environments not linked to any area, on the caller's open connection, sorted
            // by padded room number and optionally descending.
            return GetEnvironmentsByWhereClause(ref Connection, "ID NOT IN (SELECT ID_ENVIRONMENT FROM ENVIRONMENT_AREA) ORDER BY LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM " + DescString , out Environments);
        }

        public bool GetEnvironmentsWithoutArea(bool Descending, out List<BIGEnvironmentDB> Environments)
        { 
            string DescString = "";
            if (Descending)
            {
                DescString = "DESC";
            }

            
            // Same selection as the connection overload, on its own connection.
            return GetEnvironmentsByWhereClause("ID NOT IN (SELECT ID_ENVIRONMENT FROM ENVIRONMENT_AREA) ORDER BY LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM " + DescString , out Environments);
        }

        public bool GetEnvironmentsWithoutAreaByInstanceGUID(bool Descending, string InstanceGUID, out List<BIGEnvironmentDB> Environments)
        { 
            string DescString = "";
            if (Descending)
            {
                DescString = "DESC";
            }

            
            // Same selection, further restricted to a single instance GUID.
            return GetEnvironmentsByWhereClause("INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' AND ID NOT IN (SELECT ID_ENVIRONMENT FROM ENVIRONMENT_AREA) ORDER BY LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM " + DescString , out Environments);
        }

        /// <summary>
        /// Ritorna una lista di tutti gli environment che hanno una chiave esterna verso la Zona principale.
        /// </summary>
        public bool GetEnvironmentsByIDMasterZone(int IDMasterZone, out List<BIGEnvironmentDB> EnvironmentsOfMasterZone)
        {
            // Membership comes from MASTERZONE_ENVIRONMENT, with the default ordering.
            return GetEnvironmentsByWhereClause("ID IN (SELECT ID_ENVIRONMENT FROM MASTERZONE_ENVIRONMENT WHERE ID_MASTERZONE=" + IDMasterZone.ToString() + ")", out EnvironmentsOfMasterZone);
        }


        #endregion

        /// <summary>
        /// Builds access-maintenance summaries in two stages. One main query yields per-environment
        /// rows with device counts, filtered by permissions. Then, for each accepted environment,
        /// two more queries on the same connection derive its access strategy and manufacturer
        /// system from its access-related devices. The cost therefore grows by two round trips per
        /// environment.
        /// </summary>
        public bool GetEnvironmentsForAccessMaintenanceByQuerySmart(string Query, out List<BIGEnvironmentForAccessMaintenance> Environments)
        {
            bool bRetVal = false;
            SqlConnection SQLiteConnection = new SqlConnection();
            SqlCommand ConnectionCommand;
            SqlDataReader DataReader = null;
            Environments = new List<BIGEnvironmentForAccessMaintenance>();

            try
            {
                Environments.Clear();
                // Apro la connessione con il database
                SQLiteConnection.ConnectionString = _connectionString;

                // Preparo comando SQL per ottenere gli ambienti
                ConnectionCommand = new SqlCommand();
                ConnectionCommand.Connection = SQLiteConnection;
                ConnectionCommand.CommandType = System.Data.CommandType.Text;


                // Apro la connessione
                SQLiteConnection.Open();

                // I room number vengono letti nell'orine
                // '1' < '2' < .... < '9' < '10' < '11' < .. '19' < '20' ..
                // ad esclusione dei numero tipo 'b11' o 'c11' che risultano prima di 'b2' o 'c12'.
                // Tale ordinamento può essere "forzato" eseguendo l'order by sulla stringa nel seguente modo:
                // (LEFT('0000000000000000000000000',CHARACTER_LENGTH(N_ROO)-LENGTH(N_ROO))+N_ROO)
                // Il risultato è
                // '0000000000000001' < '0000000000000002' < ....
                // Per ovvie ragioni di prestazioni tale tecnica non viene applicata sulle query precostruite.
                if (!Query.Contains("ORDER BY"))
                {
                    // The default here is plain N_ROOM string order, without the zero padding used
                    // elsewhere, so '10' sorts before '9'.
                    Query = Query + " ORDER BY N_ROOM;";
                }

                ConnectionCommand.CommandText = Query;

                // Eseguo la query
                DataReader = ConnectionCommand.ExecuteReader();
                // Sums the number of user links and user-group links to environments. The total
                // matters only in the filter below: a negative total skips the per-row permission
                // lookup and admits the row for any user ID above -1.
                int totalAssociatons = ExecuteScalarRequest("select count(*) from USERS_ENVIRONMENTS", 30);
                totalAssociatons += ExecuteScalarRequest("select count(*) from USERGROUPS_ENVIRONMENTS", 30);
                if (DataReader.HasRows)
                {
                    while (DataReader.Read())
                    {
                        if ((currentUserID > -1 && 
                             (totalAssociatons < 0 || GetPermissionObjectByIDUserObjectID(currentUserID,
                                                                 Convert.ToInt32(DataReader["ID"]),
                                                                 Enum.PermissionObjectKind.Environment))) ||
                             currentUserID == -1)
                        {
                            // The constructor reads the fixed columns from the current row. The
                            // remaining fields are then set on the item just added, addressed as
                            // the last element of the list.
                            Environments.Add(new BIGEnvironmentForAccessMaintenance(ref DataReader));
                            // Sets the lock state from the two counts. Locked above 0 with no
                            // unlocked gives All, and no locked with some unlocked gives None.
                            // Every other case gives Some, including 2 locked with 1 unlocked and
                            // also 0 with 0.
                            if (Convert.ToInt32(DataReader["lockedDevices"]) > 0 && Convert.ToInt32(DataReader["UnlockedDevices"]) == 0)
                            {
                                Environments[Environments.Count - 1].DeviceLockedState = Enum.EnvironmentDeviceLockedState.All;
                            }
                            else if (Convert.ToInt32(DataReader["lockedDevices"]) == 0 && Convert.ToInt32(DataReader["UnlockedDevices"]) > 0)
                            {
                                Environments[Environments.Count - 1].DeviceLockedState = Enum.EnvironmentDeviceLockedState.None;
                            }
                            else
                            {
                                Environments[Environments.Count - 1].DeviceLockedState = Enum.EnvironmentDeviceLockedState.Some;
                            }

                            Environments[Environments.Count - 1].VirtualDeviceCount = Convert.ToInt32(DataReader["VirtualDevices"]);

                            Environments[Environments.Count - 1].QRScannerCount = Convert.ToInt32(DataReader["QRScannerDevices"]);
                            Environments[Environments.Count - 1].NumericKeypadCount = Convert.ToInt32(DataReader["NumericKeypadDevices"]);
                            // timeslotDisabled is read as a boolean and inverted, so a set flag
                            // gives TimeslotEnable false.
                            Environments[Environments.Count - 1].TimeslotEnable = !Conversion.GetBoolFromObjectValue(DataReader["timeslotDisabled"].ToString());

                        }
                    }
                    bRetVal = true;
                }
                else
                {
                    bRetVal = false;
                }

                // The main reader must be closed before the same command and connection run the
                // per-environment queries.
                DataReader.Close();

                if (Environments.Count > 0)
                {
                    // The list holds only environments that passed the permission filter, so only
                    // they trigger follow-up queries.
                    for (int i = 0; i < Environments.Count; i++)
                    {
                        //AccessStrategy
                        ConnectionCommand.CommandText = "SELECT DISTINCT DEVICES.ACCESS_STRATEGY " +
                                                        "FROM ENVIRONMENT " +
                                                            "INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT.ID = ENVIRONMENT_DEVICES.ID_ENVIRONMENT " +
                                                            "INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID " +
                                                            "INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID " +
                                                        "WHERE ENVIRONMENT.ID=" + Environments[i].ID.ToString() + " AND (KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.DoorSwitch).ToString() + " " +
                                                        "OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Lock).ToString() + " " +
                                                        "OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.SecurityModule).ToString() + " " +
                                                        "OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.OutPort).ToString() + " " +
                                                        "OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.NumericKeyboard).ToString() + " " +
                                                        "OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Actuator).ToString() + " " +
                                                        "OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Programmer).ToString() + " " +
                                                        "OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.MinibusInterface).ToString() + " " +
                                                        "OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Platform).ToString() + ");";
                        // Lists the distinct access strategies of the environment's devices in the
                        // nine device families named in the filter.
                        DataReader = ConnectionCommand.ExecuteReader();
                        if (DataReader.HasRows)
                        {
                            bool first = true;
                            while (DataReader.Read())
                            {
                                // Folds the distinct strategies into one value. The first sets the
                                // value, and a later one replaces it while the current value is
                                // DOORCardAlwaysPresent or DOORPowerButton. Once the current value
                                // is any other strategy, a further strategy outside those two
                                // turns the result into Generic and ends the scan. Example:
                                // PowerButton then X gives X, X then CardAlwaysPresent keeps X,
                                // and X then Y gives Generic.
                                Enum.AccessStrategy as_this_record = (Enum.AccessStrategy)Convert.ToInt32(DataReader["ACCESS_STRATEGY"]);
                                if (first)
                                {
                                    Environments[i].AccessStrategy = as_this_record;
                                    //no break
                                }
                                else
                                {
                                    if (Environments[i].AccessStrategy == Enum.AccessStrategy.DOORCardAlwaysPresent || Environments[i].AccessStrategy == Enum.AccessStrategy.DOORPowerButton)
                                    {
                                        Environments[i].AccessStrategy = as_this_record;
                                    }
                                    else
                                    {
                                        if (as_this_record != Enum.AccessStrategy.DOORCardAlwaysPresent && as_this_record != Enum.AccessStrategy.DOORPowerButton)
                                        {
                                            //Finding 1 device ((!= DoorCard, != PowerButton) excludes AccessStrategy.Generic) means full Generic access strategy.
                                            Environments[i].AccessStrategy = Enum.AccessStrategy.Generic;
                                            break;
                                        }
                                    }
                                }
                                first = false;
                            }
                        }
                        else
                        {
                            // With no qualifying devices, the strategy is Unknown.
                            Environments[i].AccessStrategy = Enum.AccessStrategy.Unknown;
                        }
                        // Closed so that the same command can run the next query.
                        DataReader.Close();


                        //ManufacturerSystem
                        ConnectionCommand.CommandText = "SELECT DISTINCT KNOWN_DEVICES.MANUFACTURER_SYSTEM " +
                                                        "FROM ENVIRONMENT " +
                                                            "INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT.ID = ENVIRONMENT_DEVICES.ID_ENVIRONMENT " +
                                                            "INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID " +
                                                            "INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID " +
                                                        "WHERE ENVIRONMENT.ID=" + Environments[i].ID.ToString() + " AND (KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.DoorSwitch).ToString() + " " +
                                                        "OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Lock).ToString() + " " +
                                                        "OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.SecurityModule).ToString() + " " +
                                                        "OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.OutPort).ToString() + " " +
                                                        "OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.NumericKeyboard).ToString() + " " +
                                                        "OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Actuator).ToString() + " " +
                                                        "OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Programmer).ToString() + " " +
                                                        "OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.MinibusInterface).ToString() + " " +
                                                        "OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Enum.DeviceFamily.Platform).ToString() + ");";
                        // Uses the same joins and family filter, this time collecting distinct
                        // manufacturer systems.
                        DataReader = ConnectionCommand.ExecuteReader();
                        if (DataReader.HasRows)
                        {
                            bool first = true;
                            while (DataReader.Read())
                            {
                                // The first system sets the value, and each later one is checked
                                // against it with AccessControl.ManufacturerSystemsCompatible. The
                                // first incompatible system makes the result Undefined and stops
                                // the scan; compatible systems leave the first value in place.
                                if (first)
                                {
                                    Environments[i].ManufacturerSystem = (Enum.ManufacturerSystem)Convert.ToInt32(DataReader["MANUFACTURER_SYSTEM"]);
                                }
                                else
                                {
                                    Enum.ManufacturerSystem as_this_record = (Enum.ManufacturerSystem)Convert.ToInt32(DataReader["MANUFACTURER_SYSTEM"]);
                                    if (!AccessControl.ManufacturerSystemsCompatible(Environments[i].ManufacturerSystem, as_this_record))
                                    {
                                        Environments[i].ManufacturerSystem = Enum.ManufacturerSystem.Undefined;
                                        break;
                                    }
                                }
                                first = false;
                            }
                        }
                        else
                        {
                            // With no qualifying devices, the manufacturer system is Unknown.
                            Environments[i].ManufacturerSystem = Enum.ManufacturerSystem.Unknown;
                        }
                        DataReader.Close();


                        //Calendar
                        Environments[i].CalendarEnable = Environments[i].AccessStrategy == Enum.AccessStrategy.PMS;
                    }
                }

                // Chiudo la connessione con il database
                SQLiteConnection.Close();


                // bRetVal reflects only whether the main query returned rows.
                return bRetVal;
            }
            catch (Exception ex)
            {
                // The log entry carries the name GetEnvironmentsForAccessMaintenanceByQuery and
                // the full query text.
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetEnvironmentsForAccessMaintenanceByQuery QUERY='" + Query + "', exception: ", ex.Message);
                return false;
            }
            finally
            {
                // Covers an exception thrown while any of the readers is still open.
                if ((DataReader != null) && (!DataReader.IsClosed))
                {
                    DataReader.Close();
                }

                if ((SQLiteConnection != null) && (SQLiteConnection.State != System.Data.ConnectionState.Closed))
                {
                    SQLiteConnection.Close();
                }
            }
        }
        #region WWW

        #region environment e device - tree view WWW


        #region environment e device - tree view

        /// <summary>
        /// Ritorna la lista di tutti gli ambienti e dispositivi da mostrare nel tree view dinamico
        /// </summary>
        public bool GetEnvironmentsTreeByWhereClause(string InstanceGUID, out List<BIGEnvironment> Environments)
        {
            // Returns true unless an exception occurs; the results of the lookup calls only decide
            // which parts of the tree get filled.
            bool bRetVal = true;
            Environments = new List<BIGEnvironment>();
            try
            {
                // Ricerco
                Environments.Clear();

                string WhereInstanceGUIDEnvironment = "";
                string WhereInstanceGUIDDevice = "";

                // An empty InstanceGUID leaves both fragments empty, so no instance restriction
                // applies. Each fragment begins with AND as passed to the WWW_ lookup methods.
                if (InstanceGUID != "")
                {
                    WhereInstanceGUIDEnvironment = "AND ENVIRONMENT.INSTANCEGUID = '" + Conversion.StrToSQL(InstanceGUID) + "'";
                    WhereInstanceGUIDDevice = "AND DEVICES.INSTANCEGUID = '" + Conversion.StrToSQL(InstanceGUID) + "'";
                }

                // Selezione degli Environment
                System.Exception Ex;
                // If this lookup returns false, the environment loop is skipped and the exception
                // in Ex goes unused, but the method still collects unassigned devices.
                if (WWW_GetEnvironmentByWhereClause(WhereInstanceGUIDEnvironment, out Environments, out Ex))
                {
                    for (int i = 0; i < Environments.Count; i++)
                    {
                        //Ricerco i device del singolo environment
                        List<BIGDevice> Devices;

                        // Fetches each environment's devices through ENVIRONMENT_DEVICES. The
                        // lookup's return value is ignored, and whatever it sets in Devices
                        // becomes the children.
                        WWW_GetDevicesByWhereClause(string.Format("{0} AND DEVICES.ID IN (SELECT [ID_DEVICE] FROM [ENVIRONMENT_DEVICES] WHERE [ID_ENVIRONMENT]={1})",
                                                                   WhereInstanceGUIDDevice,
                                                                   Environments[i].ID),
                                                    out Devices);

                        Environments[i].ChildrenDevices = Devices;
                    }



                }

                // Devices with no ENVIRONMENT_DEVICES link are grouped under a new BIGEnvironment,
                // added at the end of the list only when that lookup returns true.
                List<BIGDevice> DevicesWithoutEnvironment;

                // Selezione dei device esclusi da un environment
                if (WWW_GetDevicesByWhereClause(WhereInstanceGUIDDevice + " AND DEVICES.ID NOT IN (SELECT [ID_DEVICE] FROM [ENVIRONMENT_DEVICES])",
                    out  DevicesWithoutEnvironment))
                {
                    // The container is default-constructed; only its ChildrenDevices is set here.
                    BIGEnvironment EnvironmentWithoutDevices = new BIGEnvironment();
                    EnvironmentWithoutDevices.ChildrenDevices = DevicesWithoutEnvironment;
                    Environments.Add(EnvironmentWithoutDevices);
                }

            }
            catch (Exception Ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetEnvironmentsTreeByWhereClause, exception: ", Ex.Message);
                // On an exception, the list keeps whatever was filled before the failure.
                bRetVal = false;
            }

            return bRetVal;
        }
        #endregion

        #endregion

        #endregion WWW
    }
}
