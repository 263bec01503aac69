/*
 * Holds static helpers for card-based access control: one database routine plus several pure
 * functions that classify cards and pick colors. UpdateUserOnChangeCustomerStaff opens its own SQL
 * connection, finds the user linked to a customer staff record, recomputes validity dates from
 * that person's registered cards, then upserts permissions for environments, schedules and weekly
 * plannings, appending every SQL text it runs to an out string. GetCardType maps a card number to
 * a role band, with the band table chosen by manufacturer system. The three color functions work
 * only from their arguments and share no state with each other or with the database routine.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.DirectoryServices;
using BIG;
using Microsoft.Win32;
using BIG.Static;
using BIG.Static.Enum;
using System.Security.Cryptography;


namespace BIG.Static
{
    public static partial class AccessControl
    {
        //--------------------------------------------------------------        
        // CONSTANTS
        //--------------------------------------------------------------

        public const int BLUMOTIX_CODELENGTH = 6;

        /// <summary>
        /// WCP bands split 1..999999 into seven contiguous, non-overlapping ranges checked by
        /// GetCardType; guests take almost all numbers and each role above them gets a block of 100
        /// (service gets 500). For example 999650 falls between 999601 and 999700 and is classed as
        /// Installer.
        /// </summary>
        public const int WCP_MINRANGE_GUEST_ACCESS = 1;
        public const int WCP_MAXRANGE_GUEST_ACCESS = 999000;
        public const int WCP_MINRANGE_SERVICE_ACCESS = 999001;
        public const int WCP_MAXRANGE_SERVICE_ACCESS = 999500;
        public const int WCP_MINRANGE_MAINTENANCE_ACCESS = 999501;
        public const int WCP_MAXRANGE_MAINTENANCE_ACCESS = 999600;
        public const int WCP_MINRANGE_INSTALLER_ACCESS = 999601;
        public const int WCP_MAXRANGE_INSTALLER_ACCESS = 999700;
        public const int WCP_MINRANGE_SECURITY_ACCESS = 999701;
        public const int WCP_MAXRANGE_SECURITY_ACCESS = 999800;
        public const int WCP_MINRANGE_ASSISTANCE_ACCESS = 999801;
        public const int WCP_MAXRANGE_ASSISTANCE_ACCESS = 999900;
        public const int WCP_MINRANGE_ADMINISTRATOR_ACCESS = 999901;
        public const int WCP_MAXRANGE_ADMINISTRATOR_ACCESS = 999999;

        /// <summary>
        /// Four contiguous bands over 1..999999. GetCardType uses these same bounds for several
        /// manufacturer systems but maps them to different CardType values per system, so a band's
        /// name here does not fix the role it yields.
        /// </summary>
        public const int BIG5577_MINRANGE_GUEST_ACCESS = 1;
        public const int BIG5577_MAXRANGE_GUEST_ACCESS = 999000;
        public const int BIG5577_MINRANGE_SERVICE1_ACCESS = 999001;
        public const int BIG5577_MAXRANGE_SERVICE1_ACCESS = 999800;
        public const int BIG5577_MINRANGE_SERVICE2_ACCESS = 999801;
        public const int BIG5577_MAXRANGE_SERVICE2_ACCESS = 999900;
        public const int BIG5577_MINRANGE_SERVICE3_ACCESS = 999901;
        public const int BIG5577_MAXRANGE_SERVICE3_ACCESS = 999999;


        /// <summary>
        /// Plant codes must fit in 24 bits and card codes in 16 bits; each lower bound is 1, so 0
        /// falls outside both ranges.
        /// </summary>
        public const int MAC_MINRANGE_PLANT_CODE = 1;
        public const int MAC_MAXRANGE_PLANT_CODE = 0xFFFFFF; // 16.777.215
        public const int MAC_MINRANGE_CARD_CODE = 1;
        public const int MAC_MAXRANGE_CARD_CODE = 0xFFFF; // 65.535

        /// <summary>
        /// String tokens for card programmer operations, grouped by AC, EP, CISA and AES prefixes;
        /// the text of each value is what gets compared or sent, so the constant names and values
        /// must not be assumed to match letter for letter.
        /// </summary>
        public const string CARDPROGRAMMER_AC_READ_UID = "AC_READ_UID";
        public const string CARDPROGRAMMER_AC_CISA_CARDATA = "AC_CISA_CARDDATA";
        public const string CARDPROGRAMMER_AC_CARDDATA = "AC_CARDDATA";
        public const string CARDPROGRAMMER_EP_CARDDATA = "EP_CARDDATA";
        public const string CARDPROGRAMMER_AC_KEYA = "AC_KEYA";
        public const string CARDPROGRAMMER_AC_KEYB = "AC_KEYB";
        public const string CARDPROGRAMMER_EP_KEYA = "EP_KEYA";
        public const string CARDPROGRAMMER_EP_KEYB = "EP_KEYB";
        public const string CARDPROGRAMMER_AC_CARD_VIRGIN = "AC_CARD_VIRGIN";
        public const string CARDPROGRAMMER_EP_CARD_VIRGIN = "EP_CARD_VIRGIN";
        public const string CARDPROGRAMMER_AC_INITIALIZE = "AC_INITIALIZE";
        public const string CARDPROGRAMMER_AC_REINITIALIZE = "AC_REINITIALIZE";
        public const string CARDPROGRAMMER_EP_INITIALIZE = "EP_INITIALIZE";
        public const string CARDPROGRAMMER_EP_REINITIALIZE = "EP_REINITIALIZE";
        public const string CARDPROGRAMMER_AES_KEY = "AES_KEY";
        public const string CARDPROGRAMMER_AC_CLEARDATA = "AC_CLEARDATA";
        public const string CARDPROGRAMMER_EP_CLEARDATA = "EP_CLEARDATA";
        public const string CARDPROGRAMMER_AC_CISA_CLEARDATA = "AC_CISA_CLEARDATA";
        public const string CARDPROGRAMMER_AC_CISA_KEYS_AB = "AC_CISA_KEYS_AB";
        public const string CARDPROGRAMMER_AC_CISA_ACTIVE = "AC_CISA_ACTIVE";

        /// <summary>
        /// Single character used to split or join card data fields.
        /// </summary>
        public const char CARDPROGRAMMER_AC_CARDDATA_SEPARATOR = '|';

        /// <summary>
        /// Virgin state is carried as a short flag, 1 for a virgin card and 0 otherwise.
        /// </summary>
        public const short CARDPROGRAMMER_CARDVIRGIN = 1;
        public const short CARDPROGRAMMER_CARDNOTVIRGIN = 0;

        //---------------------------------------------------------------------------
        /// <summary>
        /// Update user da Customer staff
        /// </summary>
        /// <returns></returns>
        public static Boolean UpdateUserOnChangeCustomerStaff(string ConnectionString, Int32 IDCustomer, out string ExceptionMessage, out string Username)
        {
            // Starts true, so the method also reports success when the staff record has no linked
            // user and nothing is changed.
            Boolean flag = true;
            SqlConnection sqlConnection1 = new SqlConnection();
            // Both out parameters are set before the try so they hold defined values even if
            // opening the connection throws.
            ExceptionMessage = "";
            Username = "";
            try
            {
                // One command object is reused for every statement below; each step overwrites
                // CommandText before executing.
                sqlConnection1.ConnectionString = ConnectionString;
                SqlCommand sqlCommand1 = new SqlCommand();
                sqlCommand1.Connection = sqlConnection1;
                sqlCommand1.CommandType = CommandType.Text;

                sqlConnection1.Open();

                // -1 marks "no linked user"; only a positive id lets the update block run.
                int Id_User = -1;
                //trovo User
                {
                    // ISNULL turns a staff row with no linked user into -1. If no staff row has
                    // this id at all, ExecuteScalar returns null and the Int32 unboxing throws, so
                    // the catch sets the result to false.
                    sqlCommand1.CommandText = "SELECT ISNULL(ID_USER, -1) FROM CUSTOMERS_STAFF WHERE ID = " + IDCustomer.ToString();
                    // ExceptionMessage collects every SQL text as it is built, so after a failure
                    // it shows the statements up to and including the one that threw, followed by
                    // the exception message.
                    ExceptionMessage += sqlCommand1.CommandText + Environment.NewLine;
                    Id_User = (Int32)sqlCommand1.ExecuteScalar();
                }


                // A staff member with no linked user skips all updates and the method returns true
                // with an empty Username.
                if (Id_User > 0)
                {
                    //imposto l'utente  
                    sqlCommand1.CommandText = "UPDATE USERS SET START_VALIDITY =  (SELECT MIN(VALIDITY_START_DATE) FROM CARDS WHERE ID_CUSTOMER = " + IDCustomer.ToString() + " AND CARDS.VALID = 1 AND BUS_WRITTEN = 1 AND EXPIRATION_DATE > GETDATE() AND CARDS.STATE = " + ((int)global::BIG.Static.Enum.CardState.Registered).ToString() + ") WHERE USERS.ID = (SELECT TOP 1 CUSTOMERS_STAFF.ID_USER FROM CUSTOMERS_STAFF WHERE ID = " + IDCustomer.ToString() + ")";
                    // Four UPDATE statements are concatenated and run in one batch. The first two
                    // set this user's start to the earliest VALIDITY_START_DATE and end to the
                    // latest EXPIRATION_DATE among the customer's valid, bus-written, registered,
                    // unexpired cards; with no such card the aggregate is NULL and the column
                    // becomes NULL.
                    sqlCommand1.CommandText += "UPDATE USERS SET END_VALIDITY =  (SELECT MAX(EXPIRATION_DATE) FROM CARDS WHERE ID_CUSTOMER = " + IDCustomer.ToString() + " AND CARDS.VALID = 1 AND BUS_WRITTEN = 1 AND EXPIRATION_DATE > GETDATE() AND CARDS.STATE = " + ((int)global::BIG.Static.Enum.CardState.Registered).ToString() + ") WHERE USERS.ID = (SELECT TOP 1 CUSTOMERS_STAFF.ID_USER FROM CUSTOMERS_STAFF WHERE ID = " + IDCustomer.ToString() + ")";
                    // These two statements have no user filter, so they touch every USERS row: any
                    // NULL START_VALIDITY or END_VALIDITY, including one just nulled above, is
                    // replaced by a fixed literal timestamp, and rows already holding that literal
                    // are rewritten with the same value.
                    sqlCommand1.CommandText += "UPDATE USERS SET START_VALIDITY = '20000101 00:00:00.000' WHERE ISNULL(START_VALIDITY, '20000101 00:00:00.000') = '20000101 00:00:00.000'";
                    sqlCommand1.CommandText += "UPDATE USERS SET END_VALIDITY = '20000131 00:00:00.000' WHERE ISNULL(END_VALIDITY, '20000131 00:00:00.000') = '20000131 00:00:00.000'";

                    ExceptionMessage += sqlCommand1.CommandText + Environment.NewLine;

                    // Must run before the permission queries only in the sense of ordering the
                    // log; the permission queries below read CARDS directly and do not depend on
                    // the USERS dates.
                    sqlCommand1.ExecuteNonQuery();

                    //Impostto gli ambienti
                    sqlCommand1.CommandText = " SELECT ENVIRONMENT.ID as" +
                                            " IDENVIRONMENT," +
                                            " CAST( ISNULL(T1.VALID, 0) AS INT) as VALID " +
                                            " FROM ENVIRONMENT " +
                                            " LEFT JOIN " +
                                            " (SELECT MAX(CAST(CARD_ENVIRONMENT.VALID as INT)) AS VALID, CARD_ENVIRONMENT.ID_ENVIRONMENT" +
                                             " FROM[CARD_ENVIRONMENT] " +
                                             " INNER JOIN CARDS ON CARDS.ID = CARD_ENVIRONMENT.ID_CARD " +
                                             " INNER JOIN CUSTOMERS_STAFF ON CARDS.ID_CUSTOMER = CUSTOMERS_STAFF.ID " +
                                             " WHERE CUSTOMERS_STAFF.ID_USER = " + Id_User.ToString() + " AND CARDS.VALID = 1 AND CARDS.BUS_WRITTEN = 1 AND CARDS.EXPIRATION_DATE > GETDATE() AND CARDS.STATE = 1 " +
                                             " GROUP BY CARD_ENVIRONMENT.ID_ENVIRONMENT) AS T1 ON T1.ID_ENVIRONMENT = ENVIRONMENT.ID";
                    // Returns one row per environment because of the LEFT JOIN: VALID is 1 when at
                    // least one of the user's qualifying cards has a valid CARD_ENVIRONMENT entry
                    // for it, otherwise ISNULL yields 0. For example, if the user's cards list
                    // environment 4 as valid and environment 5 as invalid, 4 gets 1, 5 gets 0 and
                    // environments with no entry also get 0.
                    ExceptionMessage += sqlCommand1.CommandText + Environment.NewLine;

                    SqlDataReader dr = null;
                    // The reader's rows are copied into a DataTable so the loop below can issue
                    // further commands on the same connection while iterating.
                    DataTable ListAssociations = new DataTable();


                    dr = sqlCommand1.ExecuteReader();
                    ListAssociations.Load(dr);

                    //Associo gli ambienti
                    foreach (DataRow r in ListAssociations.Rows)
                    {
                        // Upsert per environment: an existing USERS_ENVIRONMENTS row gets
                        // PERMISSION overwritten with VALID and READONLY and FAVOURITE reset to 0;
                        // otherwise a new row is inserted. Environments the user lost access to
                        // keep their row with PERMISSION 0 rather than being deleted, and USERNAME
                        // is stamped as System.
                        sqlCommand1.CommandText = "IF (SELECT COUNT(ID) FROM USERS_ENVIRONMENTS WHERE [ID_ENVIRONMENT]=" + r["IDENVIRONMENT"] + " AND ID_USER=" + Id_User.ToString() + ") > 0 UPDATE USERS_ENVIRONMENTS SET [PERMISSION]=" + Convert.ToInt32(r["VALID"]) + ",[READONLY]=0,[FAVOURITE]=0,[TIMESTAMP]=GETDATE(),[USERNAME]='System' WHERE ID_ENVIRONMENT=" + r["IDENVIRONMENT"].ToString() + "  AND ID_USER= " + Id_User.ToString() + " ELSE INSERT INTO USERS_ENVIRONMENTS (ID_USER,ID_ENVIRONMENT,[PERMISSION],[READONLY],[FAVOURITE],[TIMESTAMP],[USERNAME]) VALUES (" + Id_User.ToString() + "," + r["IDENVIRONMENT"].ToString() + "," + Convert.ToInt32(r["VALID"]) + ",0,0,GETDATE(),'System');";
                        ExceptionMessage += sqlCommand1.CommandText + Environment.NewLine;
                        sqlCommand1.ExecuteNonQuery();
                    }

                    //Impostto gli schedule di cui sono proprietario
                    sqlCommand1.CommandText = " SELECT  BIGLOGIC_SCHEDULE.ID as" +
                                            " IDSCHEDULE," +
                                            " CAST( ISNULL(T1.VALID, 0) AS INT) as VALID " +
                                            " FROM ENVIRONMENT " +
                                            " INNER JOIN BIGLOGIC_SCHEDULE ON BIGLOGIC_SCHEDULE.ID_ENVIRONMENT = ENVIRONMENT.ID " +
                                            " LEFT JOIN " +
                                            " (SELECT MAX(CAST(CARD_ENVIRONMENT.VALID as INT)) AS VALID, CARD_ENVIRONMENT.ID_ENVIRONMENT" +
                                             " FROM[CARD_ENVIRONMENT] " +
                                             " INNER JOIN CARDS ON CARDS.ID = CARD_ENVIRONMENT.ID_CARD " +
                                             " INNER JOIN CUSTOMERS_STAFF ON CARDS.ID_CUSTOMER = CUSTOMERS_STAFF.ID " +
                                             " WHERE CUSTOMERS_STAFF.ID_USER = " + Id_User.ToString() + " AND CARDS.VALID = 1 AND CARDS.BUS_WRITTEN = 1 AND CARDS.EXPIRATION_DATE > GETDATE() AND CARDS.STATE = 1 " +
                                             " GROUP BY CARD_ENVIRONMENT.ID_ENVIRONMENT) AS T1 ON T1.ID_ENVIRONMENT = ENVIRONMENT.ID";
                    // Same card check as for environments, but inner joined to BIGLOGIC_SCHEDULE,
                    // so each schedule inherits the permission of its environment and environments
                    // without schedules produce no rows. An environment with VALID 1 and schedules
                    // 10 and 11 yields two rows, both with VALID 1.
                    ExceptionMessage += sqlCommand1.CommandText + Environment.NewLine;

                    dr = null;
                    // A fresh DataTable is used so rows from the previous query are not mixed into
                    // this loop.
                    ListAssociations = new DataTable();

                    dr = sqlCommand1.ExecuteReader();
                    ListAssociations.Load(dr);

                    //Associo gli schedule
                    foreach (DataRow r in ListAssociations.Rows)
                    {
                        // Upserts into USERS_OBJECTS keyed by user, object id and the Schedule
                        // object kind, so a schedule and a planning sharing the same numeric id
                        // are kept as separate rows.
                        sqlCommand1.CommandText = "IF (SELECT COUNT(ID) FROM USERS_OBJECTS WHERE OBJECT_KIND = " + ((int)global::BIG.Static.Enum.LogicObjectKind.Schedule).ToString() + " AND [ID_OBJECT]=" + r["IDSCHEDULE"] + " AND ID_USER=" + Id_User.ToString() + ") > 0 UPDATE USERS_OBJECTS SET [PERMISSION]=" + Convert.ToInt32(r["VALID"]) + ",[READONLY]=0,[FAVOURITE]=0,[TIMESTAMP]=GETDATE(),[USERNAME]='System' WHERE [ID_OBJECT]=" + r["IDSCHEDULE"] + " AND OBJECT_KIND = " + ((int)global::BIG.Static.Enum.LogicObjectKind.Schedule).ToString() + "  AND ID_USER= " + Id_User.ToString() + " ELSE INSERT INTO USERS_OBJECTS (ID_USER,ID_OBJECT, OBJECT_KIND ,[PERMISSION],[READONLY],[FAVOURITE],[TIMESTAMP],[USERNAME]) VALUES (" + Id_User.ToString() + "," + r["IDSCHEDULE"] + "," + ((int)global::BIG.Static.Enum.LogicObjectKind.Schedule).ToString() + ", " + Convert.ToInt32(r["VALID"]) + ",0,0,GETDATE(),'System');";
                        ExceptionMessage += sqlCommand1.CommandText + Environment.NewLine;
                        sqlCommand1.ExecuteNonQuery();
                    }

                    //Impostto gli planning di cui sono proprietario
                    sqlCommand1.CommandText = " SELECT  WEEKLY_PLANNINGS.ID as" +
                                            " IDWEEKLYPLANNING," +
                                            " CAST( ISNULL(T1.VALID, 0) AS INT) as VALID " +
                                            " FROM ENVIRONMENT " +
                                            " INNER JOIN WEEKLY_PLANNINGS ON WEEKLY_PLANNINGS.ID_ENVIRONMENT = ENVIRONMENT.ID " +
                                            " LEFT JOIN " +
                                            " (SELECT MAX(CAST(CARD_ENVIRONMENT.VALID as INT)) AS VALID, CARD_ENVIRONMENT.ID_ENVIRONMENT" +
                                             " FROM[CARD_ENVIRONMENT] " +
                                             " INNER JOIN CARDS ON CARDS.ID = CARD_ENVIRONMENT.ID_CARD " +
                                             " INNER JOIN CUSTOMERS_STAFF ON CARDS.ID_CUSTOMER = CUSTOMERS_STAFF.ID " +
                                             " WHERE CUSTOMERS_STAFF.ID_USER = " + Id_User.ToString() + " AND CARDS.VALID = 1 AND CARDS.BUS_WRITTEN = 1 AND CARDS.EXPIRATION_DATE > GETDATE() AND CARDS.STATE = 1 " +
                                             " GROUP BY CARD_ENVIRONMENT.ID_ENVIRONMENT) AS T1 ON T1.ID_ENVIRONMENT = ENVIRONMENT.ID";
                    // Mirrors the schedule query with WEEKLY_PLANNINGS, giving each weekly
                    // planning the permission of the environment it belongs to.
                    ExceptionMessage += sqlCommand1.CommandText + Environment.NewLine;

                    dr = null;
                    ListAssociations = new DataTable();

                    dr = sqlCommand1.ExecuteReader();
                    ListAssociations.Load(dr);

                    //Associo i planning
                    foreach (DataRow r in ListAssociations.Rows)
                    {
                        // Same upsert pattern as for schedules, but with the Planning object kind
                        // in both the lookup and the insert.
                        sqlCommand1.CommandText = "IF (SELECT COUNT(ID) FROM USERS_OBJECTS WHERE OBJECT_KIND = " + ((int)global::BIG.Static.Enum.LogicObjectKind.Planning).ToString() + " AND [ID_OBJECT]=" + r["IDWEEKLYPLANNING"] + " AND ID_USER=" + Id_User.ToString() + ") > 0 UPDATE USERS_OBJECTS SET [PERMISSION]=" + Convert.ToInt32(r["VALID"]) + ",[READONLY]=0,[FAVOURITE]=0,[TIMESTAMP]=GETDATE(),[USERNAME]='System' WHERE [ID_OBJECT]=" + r["IDWEEKLYPLANNING"] + " AND OBJECT_KIND = " + ((int)global::BIG.Static.Enum.LogicObjectKind.Planning).ToString() + "  AND ID_USER= " + Id_User.ToString() + " ELSE INSERT INTO USERS_OBJECTS (ID_USER,ID_OBJECT, OBJECT_KIND ,[PERMISSION],[READONLY],[FAVOURITE],[TIMESTAMP],[USERNAME]) VALUES (" + Id_User.ToString() + "," + r["IDWEEKLYPLANNING"] + "," + ((int)global::BIG.Static.Enum.LogicObjectKind.Planning).ToString() + ", " + Convert.ToInt32(r["VALID"]) + ",0,0,GETDATE(),'System');";
                        ExceptionMessage += sqlCommand1.CommandText + Environment.NewLine;
                        sqlCommand1.ExecuteNonQuery();
                    }

                    //Estraggo i dati di user
                    sqlCommand1.CommandText = "SELECT USERNAME FROM USERS WHERE ID = " + Id_User.ToString();
                    // Username is read only after all writes succeeded, so a failure anywhere
                    // above leaves it empty; a NULL USERNAME would make the string cast throw and
                    // the method return false.
                    Username = (string)sqlCommand1.ExecuteScalar();
                }

            }
            catch (Exception ex)
            {
                // Appends the exception text after the logged SQL, so callers can see which
                // statement preceded the failure; no exception escapes the method.
                ExceptionMessage += ex.Message;
                // Statements already executed are not rolled back, since no transaction wraps
                // them.
                flag = false;
            }
            finally
            {
                // Closes the connection on success and failure alike; the state check avoids
                // closing one that never opened.
                if (sqlConnection1 != null && sqlConnection1.State != ConnectionState.Closed)
                {
                    sqlConnection1.Close();
                }
            }
            return flag;
        }

        /// <summary>
        /// Picks a role for a card number using the band table tied to the manufacturer system. The
        /// result starts as Guest, so 0, numbers above 999999, systems not listed in the switch and
        /// numbers in a band with no branch for that system all return Guest.
        /// </summary>
        public static CardType GetCardType(UInt64 CardNumber, ManufacturerSystem ManufacturerSystem)
        {
            CardType cardType = CardType.Guest;

            switch (ManufacturerSystem)
            {
                case ManufacturerSystem.Melveto_TalteTiaPlus:

                    // Bands are tested in ascending order and do not overlap, so at most one
                    // branch can match.
                    if (CardNumber >= WCP_MINRANGE_GUEST_ACCESS && CardNumber <= WCP_MAXRANGE_GUEST_ACCESS)
                    {
                        cardType = CardType.Guest;
                    }
                    else if (CardNumber >= WCP_MINRANGE_SERVICE_ACCESS && CardNumber <= WCP_MAXRANGE_SERVICE_ACCESS)
                    {
                        cardType = CardType.Service;
                    }
                    else if (CardNumber >= WCP_MINRANGE_MAINTENANCE_ACCESS && CardNumber <= WCP_MAXRANGE_MAINTENANCE_ACCESS)
                    {
                        cardType = CardType.Maintenance;
                    }
                    else if (CardNumber >= WCP_MINRANGE_INSTALLER_ACCESS && CardNumber <= WCP_MAXRANGE_INSTALLER_ACCESS)
                    {
                        cardType = CardType.Installer;
                    }
                    else if (CardNumber >= WCP_MINRANGE_SECURITY_ACCESS && CardNumber <= WCP_MAXRANGE_SECURITY_ACCESS)
                    {
                        cardType = CardType.Security;
                    }
                    else if (CardNumber >= WCP_MINRANGE_ASSISTANCE_ACCESS && CardNumber <= WCP_MAXRANGE_ASSISTANCE_ACCESS)
                    {
                        cardType = CardType.Assistance;
                    }
                    else if (CardNumber >= WCP_MINRANGE_ADMINISTRATOR_ACCESS && CardNumber <= WCP_MAXRANGE_ADMINISTRATOR_ACCESS)
                    {
                        cardType = CardType.Administrator;
                    }

                    break;

                // For these systems the four BIG5577 bands map to Guest, Service, Maintenance and
                // Assistance, so Installer, Security and Administrator are never returned here.
                // For example 999850 lies in the second service band and gives Maintenance.
                case ManufacturerSystem.Melveto_eElectron:
                case ManufacturerSystem.Schneider:
                case ManufacturerSystem.Siemens:
                case ManufacturerSystem.eElectron:
                case ManufacturerSystem.Gewiss:
                case ManufacturerSystem.eElectron_Keypad:

                    if (CardNumber >= BIG5577_MINRANGE_GUEST_ACCESS && CardNumber <= BIG5577_MAXRANGE_GUEST_ACCESS)
                    {
                        cardType = CardType.Guest;
                    }
                    else if (CardNumber >= BIG5577_MINRANGE_SERVICE1_ACCESS && CardNumber <= BIG5577_MAXRANGE_SERVICE1_ACCESS)
                    {
                        cardType = CardType.Service;
                    }
                    else if (CardNumber >= BIG5577_MINRANGE_SERVICE2_ACCESS && CardNumber <= BIG5577_MAXRANGE_SERVICE2_ACCESS)
                    {
                        cardType = CardType.Maintenance;
                    }
                    else if (CardNumber >= BIG5577_MINRANGE_SERVICE3_ACCESS && CardNumber <= BIG5577_MAXRANGE_SERVICE3_ACCESS)
                    {
                        cardType = CardType.Assistance;
                    }

                    break;

                // Here the same bands are shifted one role up: ordinary numbers such as 500 give
                // Service rather than Guest, and the top band 999901..999999 gives Security.
                case ManufacturerSystem.DormaKabaSaflokSystem6000:

                    if (CardNumber >= BIG5577_MINRANGE_GUEST_ACCESS && CardNumber <= BIG5577_MAXRANGE_GUEST_ACCESS)
                    {
                        cardType = CardType.Service;
                    }
                    else if (CardNumber >= BIG5577_MINRANGE_SERVICE1_ACCESS && CardNumber <= BIG5577_MAXRANGE_SERVICE1_ACCESS)
                    {
                        cardType = CardType.Maintenance;
                    }
                    else if (CardNumber >= BIG5577_MINRANGE_SERVICE2_ACCESS && CardNumber <= BIG5577_MAXRANGE_SERVICE2_ACCESS)
                    {
                        cardType = CardType.Installer;
                    }
                    else if (CardNumber >= BIG5577_MINRANGE_SERVICE3_ACCESS && CardNumber <= BIG5577_MAXRANGE_SERVICE3_ACCESS)
                    {
                        cardType = CardType.Security;
                    }

                    break;

                // Only three bands are mapped: numbers up to 999900 give Service, Maintenance or
                // Installer, while 999901..999999 matches no branch and keeps the Guest default.
                case ManufacturerSystem.SaltoIS:

                    if (CardNumber >= BIG5577_MINRANGE_GUEST_ACCESS && CardNumber <= BIG5577_MAXRANGE_GUEST_ACCESS)
                    {
                        cardType = CardType.Service;
                    }
                    else if (CardNumber >= BIG5577_MINRANGE_SERVICE1_ACCESS && CardNumber <= BIG5577_MAXRANGE_SERVICE1_ACCESS)
                    {
                        cardType = CardType.Maintenance;
                    }
                    else if (CardNumber >= BIG5577_MINRANGE_SERVICE2_ACCESS && CardNumber <= BIG5577_MAXRANGE_SERVICE2_ACCESS)
                    {
                        cardType = CardType.Installer;
                    }
                    

                    break;


            }
            return cardType;
        }


        /// <summary>
        /// Chooses a card's image color by priority: an invalid card is always Grey; otherwise a
        /// blocked state wins over expiry, expiry wins over registration, and only registered cards
        /// reach Green or Yellow.
        /// </summary>
        public static CardImageColor GetCardImageColor(CardState State, CardExpirationState ExpirationState, bool BusWritten, bool IsValid)
        {
            CardImageColor CardImageColor = CardImageColor.Grey;

            if (IsValid)
            {
                // Both blocked states give Red even when the card is also expired, because this
                // test comes first.
                if (State == CardState.BlockedNotRegistered || State == CardState.BlockedRegistered)
                {
                    CardImageColor = CardImageColor.Red;
                }
                else if (ExpirationState == CardExpirationState.Expired)
                {
                    // An expired card that is not blocked stays Grey whatever its registration or
                    // bus state.
                    CardImageColor = CardImageColor.Grey;
                }
                else if (State == CardState.NotRegistered)
                {
                    CardImageColor = CardImageColor.White;
                }
                else if (State == CardState.Registered)
                {
                    // A registered card is Green once written to the bus and Yellow while still
                    // waiting; for example Registered, not expired, BusWritten false gives Yellow.
                    // Any state not named in these branches leaves the Grey default.
                    if (BusWritten)
                    {
                        CardImageColor = CardImageColor.Green;
                    }
                    else
                    {
                        CardImageColor = CardImageColor.Yellow;
                    }
                }
            }
            return CardImageColor;
        }

        /// <summary>
        /// Chooses the color for a card in one environment from registration, bus-write status, the
        /// card-environment validity and the environment's access strategy. Combinations no branch
        /// covers keep the initial Grey.
        /// </summary>
        public static CardEnvironmentColor GetCardEnvironmentColor(bool Card_BusWritten, CardState Card_State, bool CardEnvironment_IsValid, AccessStrategy Environment_AccessStrategy)
        {
            CardEnvironmentColor result = CardEnvironmentColor.Grey;

            // A registered card in an environment that uses no tag or no list is Green regardless
            // of validity or bus state, so this test must stay ahead of the validity branches.
            if (Card_State == CardState.Registered && (Environment_AccessStrategy == AccessStrategy.NoTag || Environment_AccessStrategy == AccessStrategy.NoList))
            {
                result = CardEnvironmentColor.Green;
            }
            else
            {
                if (CardEnvironment_IsValid)
                {
                    if (Card_BusWritten)
                    {
                        // Valid and written: a white list shows Green because the card is on the
                        // list, while a black list shows Grey; other strategies reaching here,
                        // such as NoTag with an unregistered card, stay Grey.
                        if (Environment_AccessStrategy == AccessStrategy.WhiteList || Environment_AccessStrategy == AccessStrategy.CentralizedWhiteList)
                        {
                            result = CardEnvironmentColor.Green;
                        }
                        else if (Environment_AccessStrategy == AccessStrategy.BlackList || Environment_AccessStrategy == AccessStrategy.CentralizedBlackList)
                        {
                            result = CardEnvironmentColor.Grey;
                        }
                    }
                    else
                    {
                        // Valid but not yet written: a white list shows Yellow as pending. For
                        // other strategies a registered card shows Green and anything else Grey,
                        // so Valid, not written, BlackList, NotRegistered gives Grey.
                        if (Environment_AccessStrategy == AccessStrategy.WhiteList || Environment_AccessStrategy == AccessStrategy.CentralizedWhiteList)
                        {
                            result = CardEnvironmentColor.Yellow;
                        }
                        else if (Card_State == CardState.Registered)
                        {
                            result = CardEnvironmentColor.Green;
                        }
                        else
                        {
                            result = CardEnvironmentColor.Grey;
                        }
                    }
                }
                else
                {
                    // Invalid and written: the card is absent from a white list, giving Grey, and
                    // its invalid entry on a black list still gives Green.
                    if (Card_BusWritten)
                    {
                        if (Environment_AccessStrategy == AccessStrategy.WhiteList || Environment_AccessStrategy == AccessStrategy.CentralizedWhiteList)
                        {
                            result = CardEnvironmentColor.Grey;
                        }
                        else if (Environment_AccessStrategy == AccessStrategy.BlackList || Environment_AccessStrategy == AccessStrategy.CentralizedBlackList)
                        {
                            result = CardEnvironmentColor.Green;
                        }
                    }
                    else
                    {
                        // Invalid and not written, registered card: white list gives Grey and
                        // black list gives Green, the same outcome as the written case.
                        if (Card_State == CardState.Registered)
                        {
                            if (Environment_AccessStrategy == AccessStrategy.WhiteList || Environment_AccessStrategy == AccessStrategy.CentralizedWhiteList)
                            {
                                result = CardEnvironmentColor.Grey;
                            }
                            else if (Environment_AccessStrategy == AccessStrategy.BlackList || Environment_AccessStrategy == AccessStrategy.CentralizedBlackList)
                            {
                                result = CardEnvironmentColor.Green;
                            }
                        }
                        else
                        {
                            // Invalid, not written and not registered: white list gives Grey,
                            // black list gives Yellow. For example Card_State NotRegistered with
                            // CentralizedBlackList returns Yellow.
                            if (Environment_AccessStrategy == AccessStrategy.WhiteList || Environment_AccessStrategy == AccessStrategy.CentralizedWhiteList)
                            {
                                result = CardEnvironmentColor.Grey;
                            }
                            else if (Environment_AccessStrategy == AccessStrategy.BlackList || Environment_AccessStrategy == AccessStrategy.CentralizedBlackList)
                            {
                                result = CardEnvironmentColor.Yellow;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Maps a device lock state to a room color: Locked gives Red, PartiallyLocked gives
        /// Yellow, and NotLocked or any other value gives Grey.
        /// </summary>
        public static CardEnvironmentRoomColor GetCardEnvironmentRoomColor(EnvironmentDeviceLockedState DeviceLockedState)
        {
            CardEnvironmentRoomColor result = CardEnvironmentRoomColor.Grey;

            if (DeviceLockedState == EnvironmentDeviceLockedState.Locked)
            {
                result = CardEnvironmentRoomColor.Red;
            }
            else if (DeviceLockedState == EnvironmentDeviceLockedState.PartiallyLocked)
                {
                result = CardEnvironmentRoomColor.Yellow;
            } else if (DeviceLockedState == EnvironmentDeviceLockedState.NotLocked)
                {
                result = CardEnvironmentRoomColor.Grey;
            }
            return result;
        }


    }
}
