/*
 * Reads addresses and access cards from the SQL Server database and turns each result row into an
 * address or card object. Address searches and card searches follow one pattern. A public helper
 * turns its arguments into a SQL fragment that starts with " AND ...". A where-clause method
 * appends that fragment after a fixed SELECT, runs it, maps each row through a row-mapping
 * routine, and logs and returns false on any exception. Methods that run a query themselves open a
 * connection from _connectionString and close it in finally, except the overload taking a ref
 * connection, which uses the caller's connection. The card searches read flags from the SETTINGS
 * table that affect how rows are decoded and which cards the current user may see.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Database.Classes.Web;
using BIG.Shared.Classes;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        #region SEARCH ADDRESSES BY WHERE CLAUSE
        /// <summary>
        /// Runs the address search on a connection the caller has already opened; it never opens or
        /// closes Connection, so the caller owns its lifetime. The where argument is appended right
        /// after "ADDRESSES.Active &lt;&gt; 0 ", so it must be empty or begin with " AND ". Returns
        /// true only when at least one row came back. An empty result and an exception both return
        /// false, so the return value alone cannot tell them apart.
        /// </summary>
        public bool GetAddressByWhereClause(ref SqlConnection Connection, string where, string UserLanguage, out List<BIGAddressDB> Addresses)
        {
            SqlCommand cmd;
            SqlDataReader reader = null;

            bool bOut = false;
            // The list is created before the try so the out parameter is assigned on every path.
            // After an exception part-way through reading, it keeps the rows already mapped.
            Addresses = new List<BIGAddressDB>();
            try
            {
                Addresses.Clear();

                // Preparo la query
                cmd = new SqlCommand();
                cmd.Connection = Connection;
                // The numeric tags on the SELECT columns below are their ordinals in the result
                // set. Inserting or reordering a column shifts every later ordinal, so this list
                // and the row-mapping routine must change together.
                cmd.CommandType = CommandType.Text;
                // Eseguo la query
                cmd.CommandText = "SELECT DISTINCT " +
                                    "ADDRESSES.ID, " + // 0
                                    "ADDRESSES.ISCOUNTER," + //1
                                    "ADDRESSES.CHECK_RECEIVED_SAME_VALUE, " + // 2
                                    "[MAX_NOT_RECEIVED_TIME]," + //3
                                    "[NOT_RECEIVED_NOTIFICATION]," + //4
                                    "ADDRESSES.CounterMaster," + // 5
                                    "ADDRESSES.[ADDRESS], " + // 6
                                    "ADDRESSES.INSTANCEGUID, " + // 7
                                    "GATEWAYS.[DESCRIPTION] as GATEWAYDESCRIPTION, " + // 8
                                    "ADDRESSES.NAME, " + // 9
                                    "ISNULL(TREENODES.FULL_NAME, ADDRESSES.NAME) AS FULL_NAME," + // 10
                                    "REQUIRE_CONFIRMATION, " + // 11
                                    "HILEVELDATAFORMAT," + // 12
                                    "GATEWAYDATAFORMAT," + // 13
                                    "MEASURE_UNITS.DESCRIPTION AS MEASURE_UNITS_DESCRIPTION," + // 14
                                    "LOGREQUIRED," + // 15
                                    "READINTERVAL, " + // 16
                                    "AUTOMATIC_READINTERVAL," + // 17
                                    "SERVICEREAD," + // 18
                                    "USER_LOCKED," + // 19
                                    "RESTORE_CASE," + // 20
                                    "LASTTECHVALUE," + // 21
                                    "LASTVALUE," + // 22
                                    "LASTVALUE_TIMESTAMP," + // 23
                                    "ADDRESSES.[READONLY], " + // 24
                                    "LOG_ON_VALUE_MIN_CHANGE," + // 25
                                    "LOG_ON_SECONDS_ELAPSED," + // 26
                                    "SEND_ON_VALUE_MIN_CHANGE," + // 27
                                    "SEND_ON_SECONDS_ELAPSED," + // 28
                                    "MODBUS_RANGE_ID," + // 29
                                    "ADDRESSES.LOG_OFFSET," + // 30
                                    "ADDRESSES.MAX_ALLOWED_VALUE, ADDRESSES.MIN_ALLOWED_VALUE," + // 31-32
                                    "ADDRESSES.MAX_ALLOWED_VALUE_LOG, ADDRESSES.MIN_ALLOWED_VALUE_LOG, " + // 33 -34
                                    "ADDRESSES.RESTORE_AFTER_RESET ," + // 35
                                    "COUNTER_KIND," + // 36
                                    "ADDRESSES.ID_MEASURE_UNIT," + // 37
                                    "device_kinds.id as ID_DEVICE_KIND," + // 38
                                    "DEVICE_KINDS.NAME AS DEVICE_KIND_NAME, " + // 39
                                    "GATEWAYS.Kind AS GATEWAY_KIND, " + // 40
                                    "ADDRESSES.FACTOR, ADDRESSES.OFFSET, " + // 41 - 42
                                    "ADDRESSES.REFERENCE_USER_VALUE, ADDRESSES.USER_OFFSET_LOWER, ADDRESSES.USER_OFFSET_GREATER " + // 43 - 44 - 45
                                    "FROM ADDRESSES " +
                                    "LEFT JOIN GATEWAYS ON ADDRESSES.INSTANCEGUID = GATEWAYS.INSTANCEGUID " +
                                    "LEFT JOIN DEVICE_KINDS ON DEVICE_KINDS.ID = ADDRESSES.ID_DEVICE_KIND " +
                                    "LEFT JOIN TREENODES ON TREENODES.ID_ADDRESS = ADDRESSES.ID " +
                                    "LEFT JOIN MEASURE_UNITS ON MEASURE_UNITS.ID = ADDRESSES.ID_MEASURE_UNIT " +
                                    "WHERE ADDRESSES.Active <> 0 " + where;

                // Ordinamento
                if (!(where.ToUpper()).Contains("ORDER BY"))
                {
                    // The check uses ToUpper, so it is case-insensitive, and a caller's own "
                    // order by NAME" suppresses this default ordering. Without the check the
                    // command would carry two ORDER BY clauses and fail. A null where reaches
                    // ToUpper and throws, and the catch turns that into a logged false.
                    cmd.CommandText += " ORDER BY ADDRESSES.ADDRESS ";
                }

                reader = cmd.ExecuteReader();

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Each row is mapped by AddressDataLight, while GetAddressesByQuery uses
                        // AddressData instead. The reader is passed by ref and has already been
                        // positioned on the current row by Read.
                        Addresses.Add(AddressDataLight(ref reader));
                    }
                    bOut = true;
                }
                else
                {
                    bOut = false;
                }

                reader.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetAddressByWhereClause, exception: ", ex.Message);

                bOut = false;
            }
            finally
            {
                // Closes the reader if an exception left it open, because an open reader would
                // keep the caller's connection busy for further commands. The connection itself is
                // left open for the caller.
                if (reader != null && !reader.IsClosed)
                    reader.Close();


            }
            return bOut;
        }

        /// <summary>
        /// Opens a connection from _connectionString, delegates to the ref-connection overload and
        /// closes the connection in finally. An Open failure is caught here and returns false with
        /// an empty list. Otherwise the result and the list come straight from the inner call,
        /// which replaces the list created here.
        /// </summary>
        public bool GetAddressByWhereClause(string where, string UserLanguage, out List<BIGAddressDB> Addresses)
        {
            SqlConnection cn = new SqlConnection();

            bool bOut = false;
            Addresses = new List<BIGAddressDB>();
            try
            {
                cn.ConnectionString = this._connectionString;
                cn.Open();

                // The inner method does not reassign cn, so the same connection is closed here on
                // success and again in finally if an exception left it open.
                bOut = GetAddressByWhereClause(ref cn, where, UserLanguage, out Addresses);

                cn.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetAddressByWhereClause, exception: ", ex.Message);

                bOut = false;
            }
            finally
            {
                if (cn != null && cn.State != System.Data.ConnectionState.Closed)
                    cn.Close();
            }
            return bOut;
        }



        #endregion

        #region SEARCH ADDRESSES BY QUERY

        /// <summary>
        /// Runs a complete SQL statement exactly as given, with no Active filter and no default
        /// ordering added. Every row is mapped through AddressData, so the statement must return
        /// the columns AddressData expects. Returns true only when at least one row came back. The
        /// query text is written into the error log, which shows which statement failed.
        /// </summary>
        public bool GetAddressesByQuery(string Query, out List<BIGAddressDB> Addresses)
        {
            bool bOut = false;
            SqlConnection cn = new SqlConnection();
            SqlDataReader reader = null;

            Addresses = new List<BIGAddressDB>();
            try
            {
                Addresses.Clear();

                // Connetto
                cn.ConnectionString = this._connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cn;
                cmd.CommandType = CommandType.Text;
                cn.Open();

                // Eseguo la query
                cmd.CommandText = Query;


                reader = cmd.ExecuteReader();

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        Addresses.Add(AddressData(ref reader));
                    }

                    bOut = true;
                }
                else
                {
                    bOut = false;
                }

                reader.Close();

                // The reader is closed before the connection; finally repeats both closes only for
                // whatever an exception left open.
                cn.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetAddressesByQuery QUERY='" + Query + "', exception: ", ex.Message);

                bOut = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                    reader.Close();

                if (cn != null && cn.State != ConnectionState.Closed)
                    cn.Close();
            }
            return bOut;
        }

        #endregion

        #region WWW

        /// <summary>
        /// Looks up one address by gateway instance GUID and address string; each value passes
        /// through Conversion.StrToSQL before being placed inside quotes. The search's boolean
        /// result is ignored, so a failed query and no match both return null, because the list
        /// stays empty either way. With several matches, the first in the search's
        /// TREENODES.Handle, ADDRESS order is returned.
        /// </summary>
        public Classes.Web.BIGAddress WWW_GetAddress(string UserLanguage, string InstanceGUID, string Address, int UserID = -1)
        {
            // INSTANCEGUID is qualified with ADDRESSES because the joined GATEWAYS table has a
            // column of the same name, which would make the condition ambiguous.
            string Where = " AND ADDRESSES.INSTANCEGUID = '" + Conversion.StrToSQL(InstanceGUID) + "' " +
                            "AND ADDRESSES.[ADDRESS]='" + Conversion.StrToSQL(Address) + "'";

            List<Classes.Web.BIGAddress> Addresses;
            WWW_GetAddressByWhereClause(Where, UserLanguage, out Addresses);

            return Addresses.Count > 0 ? Addresses[0] : null;
        }

        public bool WWW_GetAddressesByHiLevelDataFormat(int hiLevelDataFormat, string UserLanguage, out List<Classes.Web.BIGAddress> Addresses)
        {
            // The integer is cast to the HiLevelDataFormat enum and converted to text by
            // EnumToString, because HILEVELDATAFORMAT is compared here as a quoted string.
            string Where = " AND HILEVELDATAFORMAT='" + EnumToString.HiLevelDataFormatAsString((BIG.Static.Enum.HiLevelDataFormat)(hiLevelDataFormat)) + "'";

            return WWW_GetAddressByWhereClause(Where, UserLanguage, out Addresses);
        }

        /// <summary>
        /// Finds the address that carries a given property for a device. It keeps only
        /// ADDRESSES_DEVICES links with SEND_FLAG=1 for IDDevice whose MELVETO_DEVICE_DEVICE_KIND
        /// DESCRIPTION equals Property. Address is the first row or null. The return value is the
        /// search's own result, which is true even when no row matched, so callers must test
        /// Address for null rather than rely on true.
        /// </summary>
        public bool WWW_GetAddressPropertyByIDDevice(string Property, int IDDevice, out Classes.Web.BIGAddress Address, bool OnlyFromDataBank = true)
        {            
            List<Classes.Web.BIGAddress> Addresses;
            string Where = " AND MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION]='" + Conversion.StrToSQL(Property) + "' " +
                           "AND ADDRESSES_DEVICES.SEND_FLAG=1 AND ADDRESSES_DEVICES.ID_DEVICE = " + IDDevice.ToString() + " ";

            //Verifico che il indirizzo abbia deviceKind con flag fromDataBank attivo, se non attivo è impossibile avere 
            //le informazioni dall'indirizzo
            if(OnlyFromDataBank)
            {
                // With OnlyFromDataBank the kind must also have FROMDATABANK=1. Passing false
                // drops that condition and can return addresses whose kind lacks the flag.
                Where += " AND [MELVETO_DEVICE_DEVICE_KIND].FROMDATABANK=1";
            }

            bool result = WWW_GetAddressByWhereClause(Where, "", out Addresses);

            // L'indirizzo è unique per chiave primaria Proprietà + IDDevice
            Address = Addresses.Count > 0 ? Addresses[0] : null;

            return result;
        }

        /// <summary>
        /// Opens its own connection, appends where after "ADDRESSES.Active&lt;&gt;0 " and maps rows
        /// through WebAddressData with the caller's UserLanguage. Unlike GetAddressByWhereClause,
        /// it returns true whenever the query runs, even with zero rows, and false only on an
        /// exception. The ORDER BY is always appended after where, so a where containing its own
        /// ORDER BY makes the statement fail.
        /// </summary>
        public bool WWW_GetAddressByWhereClause(string where, string UserLanguage, out List<Classes.Web.BIGAddress> Addresses)
        {
            SqlConnection cn = new SqlConnection();
            SqlDataReader reader = null;

            bool bOut = false;
            Addresses = new List<Classes.Web.BIGAddress>();
            try
            {
                Addresses.Clear();

                // Connetto
                SqlCommand cmd = new SqlCommand();
                cn.ConnectionString = this._connectionString;
                cmd.Connection = cn;
                cmd.CommandType = CommandType.Text;
                // ADDRESSES_DEVICES and MELVETO_DEVICE_DEVICE_KIND are joined, but none of their
                // columns are selected. Their joins let where fragments, such as the one built in
                // WWW_GetAddressPropertyByIDDevice, filter on them.
                cn.Open();
                // Eseguo la query
                cmd.CommandText = "SELECT DISTINCT " +
                                    "ADDRESSES.ID, " + // 0
                                    "ADDRESSES.[COUNTER_GRANULARITY], " + // 1 
                                    "ADDRESSES.[ADDRESS], " + // 2
                                    "ADDRESSES.INSTANCEGUID, " + // 3
                                    "GATEWAYS.[DESCRIPTION], " + // 4 
                                    "ADDRESSES.NAME, " + // 5
                                    "ISNULL(TREENODES.FULL_NAME, ADDRESSES.NAME) AS FULL_NAME," + // 6
                                    "HILEVELDATAFORMAT," + // 7
                                    "GATEWAYDATAFORMAT," + // 8
                                    "LOGREQUIRED, READINTERVAL, " + // 9  - 10 
                                    "AUTOMATIC_READINTERVAL," + //  11
                                    "SERVICEREAD," + // 12
                                    "USER_LOCKED," + // 13
                                    "RESTORE_CASE," + // 14
                                    "LASTTECHVALUE," + // 15
                                    "LASTVALUE," + // 16
                                    "LASTVALUE_TIMESTAMP, " + // 17
                                    "ID_ALARM, " + // 18
                                    "ADDRESSES.[READONLY], " + // 19
                                    "LOG_ON_VALUE_MIN_CHANGE," + // 20
                                    "LOG_ON_SECONDS_ELAPSED," + // 21
                                    "SEND_ON_VALUE_MIN_CHANGE," + // 22
                                    "SEND_ON_SECONDS_ELAPSED," + // 23
                                    "MODBUS_RANGE_ID," + // 24
                                    "ADDRESSES.LOG_OFFSET," + // 25
                                    "ADDRESSES.MAX_ALLOWED_VALUE, ADDRESSES.MIN_ALLOWED_VALUE," + // 26 - 27
                                    "ADDRESSES.MAX_ALLOWED_VALUE_LOG, ADDRESSES.MIN_ALLOWED_VALUE_LOG, " + // 28 - 29
                                    "ADDRESSES.RESTORE_AFTER_RESET ," + // 30
                                    "COUNTER_KIND,ADDRESSES.ID_MEASURE_UNIT, " + // 31 - 32
                                    "MEASURE_UNITS.SYMBOL AS MEASURE_UNIT, " + // 33
                                    "DEVICE_KINDS.[NAME] AS DEVICEKIND_NAME,DEVICE_KINDS.[NAME_1031] AS DEVICEKIND_NAME_1031, " + // 34 - 35
                                    "DEVICE_KINDS.[NAME_1033] AS DEVICEKIND_NAME_1033,DEVICE_KINDS.[NAME_1034] AS DEVICEKIND_NAME_1034, " + // 36 -37 
                                    "DEVICE_KINDS.[NAME_1036] AS DEVICEKIND_NAME_1036,DEVICE_KINDS.METHODS, DEVICE_KINDS.[METHODS_1031],  " + // 38 - 39 - 40
                                    "DEVICE_KINDS.[METHODS_1033], DEVICE_KINDS.[METHODS_1034], DEVICE_KINDS.[METHODS_1036], DEVICE_KINDS.STATES,  " + // 41 - 42 - 43 - 44
                                    "DEVICE_KINDS.[STATES_1031], DEVICE_KINDS.[STATES_1033], DEVICE_KINDS.[STATES_1034], DEVICE_KINDS.[STATES_1036], " + // 45 - 46 - 47 - 48
                                    "ENVIRONMENT.N_ROOM, ENVIRONMENT.CUSTOM_DESCRIPTION, TREENODES.Handle " + // 49 - 50 -51
                                    "FROM ADDRESSES " +
                                    "LEFT JOIN GATEWAYS ON ADDRESSES.INSTANCEGUID = GATEWAYS.INSTANCEGUID " +
                                    "LEFT JOIN DEVICE_KINDS ON DEVICE_KINDS.ID = ADDRESSES.ID_DEVICE_KIND " +
                                    "LEFT JOIN TREENODES ON TREENODES.ID_ADDRESS = ADDRESSES.ID " +
                                    "LEFT JOIN ENVIRONMENT_ADDRESSES ON ENVIRONMENT_ADDRESSES.ID_ADDRESS = ADDRESSES.ID " +
                                    "LEFT JOIN ENVIRONMENT ON ENVIRONMENT.ID = ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT " +
                                    "LEFT JOIN ADDRESSES_DEVICES ON ADDRESSES_DEVICES.ID_ADDRESS = ADDRESSES.ID " +
                                    "LEFT JOIN MEASURE_UNITS ON ADDRESSES.ID_MEASURE_UNIT = MEASURE_UNITS.ID " +
                                    "LEFT JOIN MELVETO_DEVICE_DEVICE_KIND ON MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION = ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION " +
                                    "WHERE ADDRESSES.Active<>0 " + where +
                                    " ORDER BY TREENODES.Handle,ADDRESSES.ADDRESS";

                // The LEFT JOINs can yield several rows per address. DISTINCT merges only rows
                // identical in every selected column, so an address linked to two environments
                // still comes back twice, once per N_ROOM and CUSTOM_DESCRIPTION pair, and callers
                // may receive the same address more than once.
                reader = cmd.ExecuteReader();

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        Addresses.Add(WebAddressData(UserLanguage, ref reader));
                    }
                }

                reader.Close();

                cn.Close();

                // bOut is set only after the reader and connection have closed without error,
                // which is why an empty result still counts as success here.
                bOut = true;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetAddress, exception: ", ex.Message);

                bOut = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                    reader.Close();

                if (cn != null && cn.State != ConnectionState.Closed)
                    cn.Close();
            }
            return bOut;
        }
        #endregion

        #region SEARCH TEMPLATES CARD

        /// <summary>
        /// Ricerca delle carte template
        /// </summary>
        /// <param name="Cards"></param>
        /// <returns></returns>
        public bool WWW_GetTemplateCards(out List<Classes.Web.BIGCard> Cards)
        {
            // The cryptography flag below is read before the try, so anything that call throws is
            // neither caught nor logged here. Its value is handed to every BIGCardExtended built
            // from the rows.
            bool bOut = false;

            // Leggo dallo store di BIGServer il parametro di cifratura dei dati delle carte
            bool bUseCryptography = DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[] { }, new string[] { },
                                                                            "NAME", "UseCryptographyOnCustomerStaffData", "VALUE",
                                                                            false, true);

            SqlConnection cn = new SqlConnection();
            SqlDataReader reader = null;

            Cards = new List<Classes.Web.BIGCard>();
            try
            {
                Cards.Clear();

                // Connetto
                SqlCommand cmd = new SqlCommand();
                cn.ConnectionString = this._connectionString;
                cmd.Connection = cn;
                cmd.CommandType = CommandType.Text;
                cn.Open();
                // Eseguo la query
                cmd.CommandText = "SELECT CARDS.ID, CARD_NUMBER, CARD_CODE, CARD_IDENTIFICATION, CARD_TYPE, VALID, EXPIRATION_DATE, CARDS.[STATE], BUS_WRITTEN, LOST," +
                                    " MANUFACTURER_SYSTEM, POS_KIND, IS_TEMPLATE, ID_TEMPLATE, CARDS.DESCRIPTION, CREDIT, VALIDITY_START_DATE, " +
                                    " MAC_PLANT_CODES.[CODE] AS MACPLANTCODE, MAC_PLANT_CODES.[DESCRIPTION] AS MACPLANTCODE_DESCRIPTION, MAC_GROUPS.NAME AS MACGROUP_NAME, " +
                                    " CUSTOMERS_STAFF.NAME, CUSTOMERS_STAFF.SURNAME, " +
                                    " ENVIRONMENT_CUSTOMERS.DATE_ARRIVAL, ENVIRONMENT_CUSTOMERS.DATE_DEPARTURE, ENVIRONMENT_CUSTOMERS.[STATE] AS RESERVATION_STATE, ENVIRONMENT.N_ROOM, " +
                                    " CUSTOMERS_STAFF.ID AS IDCustomerStaff, CARD_AUTOCHECKIN" +

                                    " FROM CARDS" +
                                    " LEFT OUTER JOIN ENVIRONMENT_CUSTOMERS ON ENVIRONMENT_CUSTOMERS.ID = CARDS.ID_ENVIRONMENT_CUSTOMER" +
                                    " LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.ID = ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT" +
                                    " LEFT OUTER JOIN CUSTOMERS_STAFF ON CARDS.ID_CUSTOMER = CUSTOMERS_STAFF.ID" +
                                    " LEFT OUTER JOIN MAC_PLANT_CODES ON CARDS.ID_MAC_PLANT_CODE = MAC_PLANT_CODES.ID " +
                                    " LEFT OUTER JOIN MAC_GROUPS ON CARDS.ID_MAC_GROUP = MAC_GROUPS.ID " +
                                    " WHERE CARDS.IS_TEMPLATE = 1 " +
                                    " ORDER BY MANUFACTURER_SYSTEM, CARD_NUMBER";

                reader = cmd.ExecuteReader();

                // Only rows with IS_TEMPLATE = 1 are read, ordered by manufacturer system and then
                // card number. The method returns true only when at least one template exists.
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Each row becomes a BIGCardExtended stored in a list of BIGCard, so
                        // callers that need the extended fields must cast. The constructor
                        // receives the cryptography flag and the reader positioned on the current
                        // row.
                        BIGCard card = new BIGCardExtended(bUseCryptography, ref reader);
                        Cards.Add(card);
                    }
                    bOut = true;
                }
                else
                {
                    bOut = false;
                }

                reader.Close();
                cn.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetTemplateCards, exception: ", ex.Message);

                bOut = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                    reader.Close();

                if (cn != null && cn.State != ConnectionState.Closed)
                    cn.Close();
            }
            return bOut;
        }

        #endregion

        /// <summary>
        /// Builds the card filter from its arguments; an empty string or a negative number means no
        /// filter for that argument. For example, Kind = "", State = "1", Active = 1, BusWritten =
        /// -1 and Lost = 0 give " AND CARDS.[STATE]='1' AND VALID=1 AND LOST=0". There is no try
        /// here, so a null Kind, State, Room or cardIdentification throws from its Length check to
        /// the caller instead of returning false.
        /// </summary>
        public bool WWW_GetCards(string Kind, string State, int Active, int BusWritten, string CustomerSearchText, string Room, string cardIdentification, int Lost, out List<Classes.Web.BIGCardExtended> Cards, out Exception exception)
        {
            bool bOut = false;

            //Filtri
            string Where = "";
            if (Kind.Length > 0)
                Where += " AND CARD_TYPE='" + Conversion.StrToSQL(Kind) + "'";

            // STATE is qualified with CARDS because the joined ENVIRONMENT_CUSTOMERS table also
            // has a STATE column in the extended search.
            if (State.Length > 0)
                Where += " AND CARDS.[STATE]='" + Conversion.StrToSQL(State) + "'";

            if (Active >= 0)
                Where += " AND VALID=" + Active.ToString();

            if (BusWritten >= 0)
                Where += " AND BUS_WRITTEN=" + BusWritten.ToString();

            // Room is matched as a substring of either the environment description or the room
            // number. With Room = "12", a room number of "112" matches as well as "12".
            if (Room.Length > 0)
                Where += " AND (ENVIRONMENT.DESCRIPTION_ENVIRONMENT LIKE '%" + Conversion.StrToSQL(Room) + "%' OR ENVIRONMENT.N_ROOM LIKE '%" + Conversion.StrToSQL(Room) + "%') ";
            

            // The text is matched as a substring of CARD_NUMBER, not CARD_IDENTIFICATION. The CAST
            // to varchar lets LIKE work on it whatever the column type is.
            if (cardIdentification.Length > 0)
                Where += " AND CAST(CARD_NUMBER as varchar(max)) LIKE '%" + Conversion.StrToSQL(cardIdentification) + "%' ";

            //Lost
            if (Lost >= 0)
                Where += " AND LOST=" + Lost.ToString();


            // The search also applies the per-user ownership filter added inside
            // WWW_GetCardsExtendByWhereClause. It returns false when no card matched, and in that
            // case the name filter below is skipped.
            bOut = WWW_GetCardsExtendByWhereClause(Where, out Cards, out exception);

            //Il nome dell'ospite viene filtrato sulla lista: viene tolto l'elemento se il testo non compare nel nome dell'ospite
            if (bOut && CustomerSearchText.Length > 0)
            {
                // The guest name is filtered in memory after the query, with a case-insensitive
                // Contains done by ToUpper on both sides. Iterating over a ToArray copy lets cards
                // be removed from Cards inside the loop; enumerating Cards itself while removing
                // would throw. If every card is removed, the method still returns true with an
                // empty list.
                foreach (BIGCardExtended card in Cards.ToArray())
                {
                    if (!card.CustomerName.ToUpper().Contains(CustomerSearchText.ToUpper()))
                    {
                        Cards.Remove(card);
                    }
                }
            }


            return bOut;
        }

        #region WWW_GET_CARDS BY EXTENDED LIGHT, EXTENDED AND BASIC INFORMATION

        /// <summary>
        /// Fetches one extended card by ID. Card starts as an empty BIGCardExtended, so on false
        /// the caller gets a blank object rather than null, and the exception from the search is
        /// discarded. Because the search appends the ownership filter, a card the current user may
        /// not see also yields false.
        /// </summary>
        public bool WWW_GetCardsByID(int idCard, out BIGCardExtended Card)
        {
            bool bOut = false;
            Exception ex = null;
            List<BIGCardExtended> Cards = new List<BIGCardExtended>();

            // Leggo dallo store di BIGServer il parametro di cifratura dei dati delle carte
            bool bUseCryptography = DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[] { }, new string[] { },
                                                                            "NAME", "UseCryptographyOnCustomerStaffData", "VALUE",
                                                                            false, true);

            Card = new BIGCardExtended();

            // ID is qualified with CARDS because several joined tables also have an ID column.
            bOut = WWW_GetCardsExtendByWhereClause(" AND CARDS.ID = " + idCard.ToString(), out Cards, out ex);

            if (bOut && Cards.Count > 0)
            {
                Card = Cards[0];
                bOut = true;
            }
            else
            {
                bOut = false;
            }

            return bOut;
        }
        /// <summary>
        /// An idReservation of zero or less adds no reservation filter. With onlyValid = false the
        /// where is then empty and every card the user may see is returned.
        /// ENVIRONMENT_CUSTOMERS.ID can be used because the extended search LEFT JOINs that table.
        /// </summary>
        public bool WWW_GetCardsByReservationID(int idReservation, bool onlyValid, out List<Classes.Web.BIGCardExtended> Cards, out Exception exception)
        {
            string where = "";

            if (onlyValid)
                where += " AND VALID = 1 ";

            if (idReservation > 0)
                where += " AND [ENVIRONMENT_CUSTOMERS].ID= " + idReservation.ToString();

            return WWW_GetCardsExtendByWhereClause(where, out Cards, out exception);
        }
        /// <summary>
        /// Reads two flags from SETTINGS, optionally narrows Where to cards the current user may
        /// see, then runs one SELECT joining customer, reservation, room and MAC tables. Each row
        /// is mapped through BIGCardExtended with the cryptography flag. Returns true only when at
        /// least one row came back, and on an exception also hands it back through the out
        /// parameter. Where follows "WHERE 1=1 ", so each fragment starts with " AND " and an empty
        /// one is valid. ORDER BY CARD_IDENTIFICATION is always appended, so Where must not contain
        /// its own.
        /// </summary>
        public bool WWW_GetCardsExtendByWhereClause(String Where, out List<Classes.Web.BIGCardExtended> Cards, out Exception exception)
        {
            bool bOut = false;

            // Leggo dallo store di BIGServer il parametro di cifratura dei dati delle carte
            bool bUseCryptography = DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[] { }, new string[] { },
                                                                            "NAME", "UseCryptographyOnCustomerStaffData", "VALUE",
                                                                            false, true);

            // The ownership filter applies only when ViewCustomerStaffDividedByUserGroup is set
            // and currentUserID is above -1. Both flags are read before the try, so anything these
            // calls throw reaches the caller directly rather than through the exception parameter.
            bool bUserCanViewOnlyOwnedCards = DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[] { }, new string[] { },
                                                                            "NAME", "ViewCustomerStaffDividedByUserGroup", "VALUE",
                                                                            false, true);

            SqlConnection cn = new SqlConnection();
            SqlDataReader reader = null;
            BIGCardExtended Card = null;
            exception = null;
            Cards = new List<Classes.Web.BIGCardExtended>();

            //Esegue la visualizzazione delle carte e ospiti solo se l'utente corrente è attivo ed esistente all'interno del database, altrimenti il parametro è obsoleto/impostato in modo errato
            if (bUserCanViewOnlyOwnedCards && currentUserID > -1)
            {
                //Mi aspetto che venga visualizzato l'elemento solo se ID_CREATOR_USER della carta è nel gruppo dello spettatore o corrisponde all'utente stesso
                Where += " AND ( CUSTOMERS_STAFF.ID_CREATOR_USER IN " +
                            " (SELECT DISTINCT [USERS_USERGROUPS].ID_USER FROM [USERS_USERGROUPS]" + // Carte di utenti interni (nel gruppo di quello corrente) o se viewer è master, visualizza anche le carte del master
                             " INNER JOIN [USERS_USERGROUPS] as USERS_USERGROUPS2 on [USERS_USERGROUPS].ID_USERGROUP = USERS_USERGROUPS2.ID_USERGROUP" +
                            " WHERE [USERS_USERGROUPS2].ID_USER = " + currentUserID.ToString() + ") " +
                            " OR CUSTOMERS_STAFF.ID_CREATOR_USER in" + // Carte create dall'utente corrente
                            " (SELECT DISTINCT [USERS_USERGROUPS].ID_USER FROM [USERS_USERGROUPS] " +
                            " WHERE " + currentUserID.ToString() + " IN " + // Viene aggiunto l'utente corrente per visualizzare le carte dell'utente corrente solo se è master, poichè nella sotto-selezione
                            "(SELECT CASE WHEN (SELECT COUNT(*) FROM [USERS_USERGROUPS] WHERE [USERS_USERGROUPS].ID_USER = " + currentUserID.ToString() + " AND [USERS_USERGROUPS].ID_USERGROUP = 1) >= 1 THEN " + currentUserID.ToString() + " END))) "; // La query di ricerca viene fatta solo se l'utente è un master

            }
            // The clause appended above keeps a card only when its customer's ID_CREATOR_USER
            // meets one of two conditions. Either that user shares at least one user group with
            // the current user, or the current user belongs to user group 1 and that user is
            // listed in USERS_USERGROUPS at all. For a current user outside group 1, the CASE
            // yields NULL and the second subquery returns nothing. Cards without a customer have a
            // NULL creator after the LEFT JOIN and are excluded while the filter is on.
            try
            {
                Cards.Clear();

                // Connetto
                SqlCommand cmd = new SqlCommand();
                cn.ConnectionString = this._connectionString;
                cmd.Connection = cn;
                cmd.CommandType = CommandType.Text;
                cn.Open();
                // Eseguo la query
                cmd.CommandText = "SELECT CARDS.[ID] " +
                                    ",[CARD_NUMBER] " +
                                    ",[CARD_IDENTIFICATION] " +
                                    ",[CARD_TYPE] " +
                                    ", CARDS.[ID_CUSTOMER] AS ID_CUSTOMER " +
                                    ",[CREATED_DATE_TIME]" +
                                    ", [VALID]" +
                                    ", [EXPIRATION_DATE]" +
                                    ", CARDS.[STATE], [BUS_WRITTEN]" +
                                    ", [CARD_CODE], [MANUFACTURER_SYSTEM]" +
                                    ", [ID_ENVIRONMENT_CUSTOMER] AS ID_RESERVATION " +
                                    ", [ID_MAC_GROUP]" +
                                    ", [ID_MAC_PLANT_CODE], [POS_KIND]" +
                                    ", [PRICE_PROFILE_INDEX], [CREDIT]" +
                                    ", [VALIDITY_START_DATE], [LOST], [IS_TEMPLATE]" +
                                    ", CARDS.[DESCRIPTION], [ID_TEMPLATE], CARDS.[ID_CREATOR_USER], CARDS.[CREATION_DATE]" +
                                    ", [CARD_KIND], [NOTE], [INFO_NAME], [INFO_SURNAME], [CARD_AUTOCHECKIN]" +
                                    ", ISNULL(CARDUID, '') AS CARDUID" +
                                    ", ISNULL(CARDS.MAX_CONNECTIONS, 0) AS MAX_CONNECTIONS" +
                                    ", MAC_PLANT_CODES.[CODE] AS MACPLANTCODE, MAC_PLANT_CODES.[DESCRIPTION] AS MACPLANTCODE_DESCRIPTION" +
                                    ", MAC_GROUPS.NAME AS MACGROUP_NAME" +
                                    ", CUSTOMERS_STAFF.NAME, CUSTOMERS_STAFF.SURNAME" +
                                    ", ENVIRONMENT_CUSTOMERS.DATE_ARRIVAL, ENVIRONMENT_CUSTOMERS.DATE_DEPARTURE, ENVIRONMENT_CUSTOMERS.[STATE] AS RESERVATION_STATE, ENVIRONMENT.N_ROOM " +
                                    "FROM CARDS " +
                                    "LEFT OUTER JOIN ENVIRONMENT_CUSTOMERS ON ENVIRONMENT_CUSTOMERS.ID = CARDS.ID_ENVIRONMENT_CUSTOMER " +
                                    "LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.ID = ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT " +
                                    "LEFT OUTER JOIN CUSTOMERS_STAFF ON CARDS.ID_CUSTOMER = CUSTOMERS_STAFF.ID " +
                                    "LEFT OUTER JOIN MAC_PLANT_CODES ON CARDS.ID_MAC_PLANT_CODE = MAC_PLANT_CODES.ID " +
                                    "LEFT OUTER JOIN MAC_GROUPS ON CARDS.ID_MAC_GROUP = MAC_GROUPS.ID " +
                                    "WHERE 1=1 " + Where + " ORDER BY CARD_IDENTIFICATION";
                reader = cmd.ExecuteReader();

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Each row is mapped by the BIGCardExtended constructor, so renaming an
                        // alias above, such as ID_RESERVATION, MACPLANTCODE or RESERVATION_STATE,
                        // changes what the constructor finds on the row.
                        Card = new Classes.Web.BIGCardExtended(bUseCryptography, ref reader);
                        Cards.Add(Card);
                    }
                    bOut = true;
                }
                else
                {
                    bOut = false;
                }

                reader.Close();
                cn.Close();
            }
            catch (Exception ex)
            {
                // The exception is returned as well as logged, so the caller can inspect the
                // cause. Cards keeps any rows mapped before the failure.
                exception = ex;
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetCardsExtendByWhereClause, exception: ", ex.Message);

                bOut = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                    reader.Close();

                if (cn != null && cn.State != ConnectionState.Closed)
                    cn.Close();
            }

            return bOut;
        }
        /// <summary>
        /// An idCustomer of zero or less drops the customer filter, so onlyValid = false with
        /// idCustomer = 0 returns all cards the user may see. The list created here is replaced by
        /// the search.
        /// </summary>
        public bool WWW_GetCardsExtendedByCustomerID(int idCustomer, bool onlyValid, out List<Classes.Web.BIGCardExtended> ListCards, out Exception exception)
        {
            string where = "";
            ListCards = new List<Classes.Web.BIGCardExtended>();

            if (onlyValid)
                where += " AND VALID = 1 ";

            if (idCustomer > 0)
                where += " AND CARDS.ID_CUSTOMER=" + idCustomer.ToString();

            if (WWW_GetCardsExtendByWhereClause(where, out ListCards, out exception))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Fetches one card by ID through WWW_GetCardsByWhereClause, which reads CARDS only and
        /// adds no ownership condition to its statement. Unlike WWW_GetCardsByID, Card stays null
        /// when nothing is found.
        /// </summary>
        public bool WWW_GetCardByID(int IDCard, out Classes.Web.BIGCard Card, out Exception Exception)
        {
            bool bOut = false;
            List<BIGCard> ListCards = new List<Classes.Web.BIGCard>();
            Card = null;
            Exception = null;

            bOut = WWW_GetCardsByWhereClause(" AND CARDS.ID = " + IDCard.ToString(), out ListCards, out Exception);

            // Requiring a non-empty list makes the result false for zero rows, whatever
            // WWW_GetCardsByWhereQuery reports for an empty result.
            if (bOut && ListCards.Count > 0)
            {
                bOut = true;
                Card = ListCards[0];
            }
            else
            {
                bOut = false;
            }

            return bOut;
        }
        /// <summary>
        /// The filter names ID_ENVIRONMENT_CUSTOMER because SQL Server cannot use the
        /// ID_RESERVATION select-list alias in WHERE. The method returns false when no card is
        /// linked, even if the query ran, so false alone does not mean an error; Exception shows
        /// that.
        /// </summary>
        public bool WWW_GetCardsByIDReservation(int IDReservation, out List<BIGCard> ListCards, out Exception Exception)
        {
            bool bOut = false;
            ListCards = new List<Classes.Web.BIGCard>();
            Exception = null;

            bOut = WWW_GetCardsByWhereClause(" AND ID_ENVIRONMENT_CUSTOMER = " + IDReservation.ToString(), out ListCards, out Exception);

            if (bOut && ListCards.Count > 0)
            {
                bOut = true;
            }
            else
            {
                bOut = false;
            }

            return bOut;
        }

        /// <summary>
        /// Restituisce le carte sulle quali è abilitato il dispositivo.
        /// </summary>
        /// <param name="IDDevice"></param>
        /// <param name="ListCards"></param>
        /// <param name="Exception"></param>
        /// <returns></returns>
        public bool WWW_GetCardsByIDDevice(int IDDevice, bool IncludeOnlyValidCard, bool CardEnvironmentValid, out List<BIGCard> ListCards, out Exception Exception)
        {
            // Where holds a full statement, passed to WWW_GetCardsByWhereQuery as is. It walks
            // from the device through ENVIRONMENT_DEVICES and CARD_ENVIRONMENT to CARDS, keeping
            // only cards with BUS_WRITTEN=1. The constant 0 AS ID_RESERVATION gives these rows an
            // ID_RESERVATION column like the other card queries, always 0 here. There is no
            // DISTINCT, so a card linked to two environments of the same device appears twice.
            String Where = "SELECT CARDS.*, " +
                                    "0 AS ID_RESERVATION " +
                                    "FROM DEVICES " +
                                    "INNER JOIN ENVIRONMENT_DEVICES ON DEVICES.ID = ENVIRONMENT_DEVICES.ID_DEVICE " +
                                    "INNER JOIN CARD_ENVIRONMENT ON ENVIRONMENT_DEVICES.ID_ENVIRONMENT = CARD_ENVIRONMENT.ID_ENVIRONMENT " +
                                    "INNER JOIN CARDS ON CARD_ENVIRONMENT.ID_CARD = CARDS.ID " +
                                    "LEFT JOIN CUSTOMERS_STAFF ON CUSTOMERS_STAFF.ID = CARDS.ID_CUSTOMER" +
                                    " WHERE DEVICES.ID=" + IDDevice.ToString() + " AND CARD_ENVIRONMENT.VALID=" + Conversion.GetBitFromBoolean(CardEnvironmentValid).ToString() +
                                        " AND CARDS.BUS_WRITTEN=1";

            // Si prendono solo le carte che sono su ambiente attivo, non bloccate
            if (CardEnvironmentValid)
            {
                // CardEnvironmentValid sets the CARD_ENVIRONMENT.VALID bit compared above. When
                // true, it also requires an expiry date not before the database server's
                // GETDATE(), STATE = 1 and an unlocked card-environment link. With false, the
                // search returns cards whose link is not valid, with no date, state or lock check.
                Where += " AND CARDS.EXPIRATION_DATE >= GETDATE() AND CARDS.STATE = 1 AND CARD_ENVIRONMENT.LOCKED = 0";
            }

            if (IncludeOnlyValidCard)
            {
                // This checks the card's own VALID flag, which is independent of the link's VALID
                // flag set from CardEnvironmentValid.
                Where += " AND CARDS.VALID = 1";
            }

            return WWW_GetCardsByWhereQuery(Where, false, out ListCards, out Exception);
        }

        /// <summary>
        /// Restituisce le carte dato il where passato come parametro
        /// </summary>
        /// <param name="Where"></param>
        /// <param name="ListCard"></param>
        /// <param name="Exception"></param>
        /// <returns></returns>
        public bool WWW_GetCardsByWhereClause(String Where, out List<BIGCard> ListCard, out Exception Exception, bool LoadValidAccessCount = false)
        {
            Exception = null;
            ListCard = new List<Classes.Web.BIGCard>();

            // Reads from CARDS alone, so Where can refer only to CARDS columns, and
            // ID_ENVIRONMENT_CUSTOMER is returned under the ID_RESERVATION alias. Where follows
            // "WHERE 1=1 " and must start with " AND ", and ORDER BY CARD_IDENTIFICATION is always
            // appended.
            string Query = @"SELECT [ID]" +
                        @",[CARD_NUMBER]" +
                        @",[CARD_IDENTIFICATION]" +
                        @",[CARD_TYPE]" +

                        @", [ID_CUSTOMER]" +
                        @",[CREATED_DATE_TIME]" +
                        @", [VALID]" +
                        @", [EXPIRATION_DATE]" +
                        @", [STATE], [BUS_WRITTEN]" +
                        @", [CARD_CODE], [MANUFACTURER_SYSTEM]" +
                        @", [ID_ENVIRONMENT_CUSTOMER] AS ID_RESERVATION " +
                        @", [ID_MAC_GROUP], [ID_MAC_PLANT_CODE], [POS_KIND]" +
                        @", [PRICE_PROFILE_INDEX], [CREDIT]" +
                        @", [VALIDITY_START_DATE], [LOST], [IS_TEMPLATE], [DESCRIPTION], [ID_TEMPLATE]" +
                        @", [ID_CREATOR_USER], [CREATION_DATE], [CARD_KIND], [NOTE], [INFO_NAME], [INFO_SURNAME], [CARD_AUTOCHECKIN]" +
                       @", ISNULL(CARDUID, '') AS CARDUID" +
                       @", ISNULL(MAX_CONNECTIONS, 0) AS MAX_CONNECTIONS " +
                    "FROM CARDS " +
                    "WHERE 1=1 " + Where + " ORDER BY CARD_IDENTIFICATION";

            // The finished statement goes to WWW_GetCardsByWhereQuery, the same runner
            // WWW_GetCardsByIDDevice uses. It decides the return value and assigns ListCard,
            // replacing the list created above.
            return WWW_GetCardsByWhereQuery(Query, false, out ListCard, out Exception);
        }
        #endregion       
    }
}
