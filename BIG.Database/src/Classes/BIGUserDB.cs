/*
 * Maps one Users row to an object and writes it back: setters normalise text and rebuild an
 * encrypted API credential, SaveChanges inserts when ID is -1 and otherwise updates under a
 * timestamp check, and Delete clears linked rows before flagging the user deleted. A snapshot
 * taken by UpdatePreviousValues after each successful save is compared by
 * GetSaveChangesTraceNotes, both to skip needless updates and to write trace notes. With cloud
 * checking on, a matching user in a shared cloud catalog is created, refreshed or unlinked first.
 * LoadPermissionFromDB fills a list that IsFunctionAllowed then reads.
 */
using System;
using System.Collections;
using System.Linq;

using Newtonsoft.Json;
using PhoneNumbers;

using System.Data;
using System.Data.SqlClient;

namespace BIG.Database.Classes
{
    /// <summary>
    /// ClassInterfaceType.None generates no class interface, so COM clients reach this object only
    /// through the IBIGUserDB interface it implements.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGUserDB : BIGAbstractClassDB, IBIGUserDB
    {
        /// <summary>
        /// Current values that SaveChanges writes into the Users columns; the text ones are
        /// normally assigned through their properties, which pass every value through the
        /// Conversion helper first.
        /// </summary>
        private string username;
        private string password;
        private string surname;
        private string name;
        private string telephone1;
        private string telephone2;
        private string email;
        private int idLevelProtection;
        /// <summary>
        /// Escaped copy of username made by StrToSQL, refreshed on every Username set so
        /// SQLUsername always matches the current name.
        /// </summary>
        private string sqlUsername;
        private bool deleted;
        /// <summary>
        /// These defaults give a window from 1 January 2000 to 31 December 2099, so a user whose
        /// dates are never set is saved with that range.
        /// </summary>
        private DateTime startValidity = new DateTime(2000, 1, 1);
        private DateTime endValidity = new DateTime(2099, 12, 31);
        private bool integration;
        private string apiCredential;
        /// <summary>
        /// ID of the matching row in the shared cloud Users table; zero or less means none is
        /// known, which makes CheckCloudUser look one up by username or create it.
        /// </summary>
        private int idCloudUser; 

        #region [Database fields for tracing]

        /// <summary>
        /// Snapshot of the tracked fields as last saved; before the first UpdatePreviousValues call
        /// they hold type defaults (null, 0, false, DateTime.MinValue), so any set value is
        /// reported as a change.
        /// </summary>
        private string previous_username;
        private string previous_password;
        private string previous_surname;
        private string previous_name;
        private string previous_telephone1;
        private string previous_telephone2;
        private string previous_email;
        private int previous_idLevelProtection;
        private bool previous_deleted;
        private DateTime previous_startValidity;
        private DateTime previous_endValidity;
        private bool previous_integration;
        private string previous_apiCredential;


        #endregion

        /// <summary>
        /// Not part of the snapshot: it is stored as a DefaultLanguage row in SETTINGS keyed by
        /// ID_USER rather than in Users, and is written on every SaveChanges call.
        /// </summary>
        private string defaultLanguage;
        private BIG.Static.Enum.UserKind userKind;
        private bool checkUserInCloud;
        /// <summary>
        /// Names of the functions granted to the current protection level; empty until
        /// LoadPermissionFromDB fills it, and not refreshed when IDLevelProtection changes.
        /// </summary>
        private ArrayList UserPermission;

        public string Username
        {
            set
            {
                // Setting the name also refreshes the escaped copy and rebuilds the encrypted API
                // credential from the new name and the current password, overwriting any value
                // assigned earlier through APICredential.
                username = BIG.Static.Conversion.DelphiValueToString(value);
                sqlUsername = BIG.Static.Conversion.StrToSQL(username);
                GenerateAPICredential();
            }
            get
            {
                return username;
            }
        }

        public string SQLUsername
        {
            get
            {
                return sqlUsername;
            }
        }

        public string Password
        {
            set
            {
                // Rebuilds the API credential as well, so after Username and Password are both
                // set, in either order, the credential reflects both final values.
                password = BIG.Static.Conversion.DelphiValueToString(value);
                GenerateAPICredential();
            }
            get
            {
                return password;
            }
        }

        public string Surname
        {
            set
            {
                surname = BIG.Static.Conversion.DelphiValueToString(value);
            }
            get
            {
                return surname;
            }
        }

        public string Name
        {
            set
            {
                name = BIG.Static.Conversion.DelphiValueToString(value);
            }
            get
            {
                return name;
            }
        }

        public string Telephone1
        {
            set
            {
                telephone1 = BIG.Static.Conversion.DelphiValueToString(value);
            }
            get
            {
                return telephone1;
            }
        }

        public string Telephone2
        {
            set
            {
                telephone2 = BIG.Static.Conversion.DelphiValueToString(value);
            }
            get
            {
                return telephone2;
            }
        }

        public string Email
        {
            set
            {
                email = BIG.Static.Conversion.DelphiValueToString(value);
            }
            get
            {
                return email;
            }
        }

        public int IDLevelProtection
        {
            set
            {
                idLevelProtection = value;
            }
            get
            {
                return idLevelProtection;
            }
        }

        public bool Deleted
        {
            set
            {
                deleted = value;
            }
            get
            {
                return deleted;
            }
        }

        public string DefaultLanguage
        {
            set
            {
                defaultLanguage = BIG.Static.Conversion.DelphiValueToString(value);
            }
            get
            {
                return defaultLanguage;
            }
        }

        public DateTime StartValidity
        {
            set
            {
                startValidity = value;
            }
            get
            {
                return startValidity;
            }
        }

        public DateTime EndValidity
        {
            set
            {
                endValidity = value;
            }
            get
            {
                return endValidity;
            }
        }

        /// <summary>
        /// Kept only in memory: SaveChanges neither stores nor traces this value.
        /// </summary>
        public Static.Enum.UserKind UserKind
        {
            get
            {
                return userKind;
            }

            set
            {
                userKind = value;
            }
        }

        public bool Integration
        {
            get
            {
                return integration;
            }

            set
            {
                integration = value;
            }
        }

        /// <summary>
        /// A value assigned here replaces the derived credential only until Username or Password is
        /// set again.
        /// </summary>
        public string APICredential
        {
            get
            {
                return apiCredential;
            }

            set
            {
                apiCredential = value;
            }
        }

        /// <summary>
        /// Written to ID_CLOUD_USER on save but not traced; CheckCloudUser and DeleteCloudUser can
        /// change it during SaveChanges.
        /// </summary>
        public int IDCloudUser
        {
            get
            {
                return idCloudUser;
            }

            set
            {
                idCloudUser = value;
            }
        }

        /// <summary>
        /// The cloud flag controls only the cloud step inside SaveChanges; Delete unlinks the cloud
        /// user whatever its value. The permission list starts empty.
        /// </summary>
        public BIGUserDB(ref Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive, bool CheckUserInCloud = false) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
            this.UserPermission = new ArrayList();
            checkUserInCloud = CheckUserInCloud;
        }

        /// <summary>  
        /// Serve per il salvataggio dei valori per la traccia  
        /// </summary>  
        public override void UpdatePreviousValues()
        {
            // Called after each successful SaveChanges so the next comparison reports only edits
            // made since; defaultLanguage, userKind and idCloudUser are not copied and so never
            // appear in the trace notes.
            previous_username = username;
            previous_password = password;
            previous_surname = surname;
            previous_name = name;
            previous_telephone1 = telephone1; 
            previous_telephone2 = telephone2;
            previous_email = email;
            previous_idLevelProtection = idLevelProtection;
            previous_deleted = deleted;
            previous_startValidity = startValidity;
            previous_endValidity = endValidity;
            previous_apiCredential = apiCredential;
            previous_integration = integration;
        }

        /// <summary>
        /// Permette di prelevare il messaggio per la traccia da aggiungere alla BIGTrace (escluso ChangedOnTimeStamp) nel caso di modifica record
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            // Reports only the changed fields; SaveChanges reads an empty result as nothing to
            // update.
            return GetSaveChangesTraceNotes(false);
        }
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            // Each field is appended through AddDifferenceToTraceNote when its snapshot differs,
            // or always when bTraceAll is set, which insert and delete use to record the whole
            // row. Example: after a save, changing only Email and Deleted yields entries for EMAIL
            // and DELETED alone, in the order checked here.
            string result = "";
            try
            {
                // String fields use the C# != operator, which is ordinal and case-sensitive and
                // treats null and empty as different, so changing only the letter case of a
                // username still counts as a change.
                if (bTraceAll || (previous_username != username))
                {
                    AddDifferenceToTraceNote("USERNAME", previous_username, username, ref result);
                }
                if (bTraceAll || (previous_password != password))
                {
                    AddDifferenceToTraceNote("PASSWORD", previous_password, password, ref result);
                }
                if (bTraceAll || (previous_surname != surname))
                {
                    AddDifferenceToTraceNote("SURNAME", previous_surname, surname, ref result);
                }
                if (bTraceAll || (previous_name != name))
                {
                    AddDifferenceToTraceNote("NAME", previous_name, name, ref result);
                }
                if (bTraceAll || (previous_telephone1 != telephone1))
                {
                    AddDifferenceToTraceNote("TEL_N_1", previous_telephone1, telephone1, ref result);
                }
                if (bTraceAll || (previous_telephone2 != telephone2))
                {
                    AddDifferenceToTraceNote("TEL_N_2", previous_telephone2, telephone2, ref result);
                }
                if (bTraceAll || (previous_email != email))
                {
                    AddDifferenceToTraceNote("EMAIL", previous_email, email, ref result);
                }
                if (bTraceAll || (previous_idLevelProtection != idLevelProtection))
                {
                    AddDifferenceToTraceNote("ID_LEVEL_PROTECTION", previous_idLevelProtection, idLevelProtection, ref result);
                }
                if (bTraceAll || (previous_deleted != deleted))
                {
                    AddDifferenceToTraceNote("DELETED", previous_deleted, deleted, ref result);
                }
                if (bTraceAll || (previous_startValidity != startValidity))
                {
                    AddDifferenceToTraceNote("START_VALIDITY", previous_startValidity, startValidity, ref result);
                }
                if (bTraceAll || (previous_endValidity != endValidity))
                {
                    AddDifferenceToTraceNote("END_VALIDITY", previous_endValidity, endValidity, ref result);
                }
                if (bTraceAll || (previous_apiCredential != apiCredential))
                {
                    AddDifferenceToTraceNote("API_CREDENTIAL", previous_apiCredential, apiCredential, ref result);
                }
                if (bTraceAll || (previous_integration != integration))
                {
                    AddDifferenceToTraceNote("INTEGRATION", previous_integration, integration, ref result);
                }
            }
            catch (Exception excp)
            {
                // The exception is logged and swallowed, and the notes collected up to that point
                // are returned, so a partial list can still drive SaveChanges.
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetSaveChangesTraceNotes", excp.Message);
                }
            }
            return result;
        }

        /// <summary>
        /// Permette di prelevare la stringa del campo Note di BIGTrace contenente le chiavi per la ricerca qui da override
        /// </summary>
        protected override string GetTraceKeywords()
        {
            // Pipe-joined so a trace can be searched by any of the three; a null part leaves an
            // empty segment, e.g. username u1, no surname and name N give "u1||N".
            return username + "|" + surname + "|" + name; 
        }

        /// <summary>
        /// Permette di settare le caratteristiche per la traccia della classe qui da override, qui viene impostano BIGTrace.Area/Section e la tabella da tracciare
        /// </summary>
        protected override void SetTraceDetails()
        {
            // Sets the classification and table name that trace entries written for this class
            // carry.
            traceArea = Static.Enum.BlackBox.Area.BASEDATA;
            traceSection = Static.Enum.BlackBox.Section.USERS;
            traceCategory = Static.Enum.BlackBox.Category.USERS;
            traceSubCategory = Static.Enum.BlackBox.SubCategory.USERS;

            tableName = "USERS";
        }

        /// <summary>
        /// Permette di salvare le modifiche al record
        /// Nel caso in cui il record non esista lo crea
        /// Se il salvataggio va a buon fine setta il campo ExceptionMessage ad una stringa vuota
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool result = true;
            SqlConnection conn = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                // The local connection is opened before the cloud step, so a bad connection string
                // fails the save before the cloud catalog is touched.
                conn.ConnectionString = connectionString;
                SqlCommand command = new SqlCommand();
                command.Connection = conn;
                command.CommandType = CommandType.Text;
                conn.Open();

                // The cloud step must precede the local SQL because it can change idCloudUser,
                // which the insert or update then writes to ID_CLOUD_USER; it swallows its own
                // errors, so the local save goes ahead even when the cloud catalog is unreachable.
                if (checkUserInCloud)
                {
                    if (deleted)
                    {
                        DeleteCloudUser(CurrentUsernameEdit);
                    }
                    else
                    {
                        CheckCloudUser(CurrentUsernameEdit);
                    }
                }

                // An ID of -1 marks a row not yet stored (Delete also resets ID to -1), so it
                // takes the insert branch.
                if (ID == -1)
                {
                    // DELETED is always written as 0 here; SET NOCOUNT ON suppresses the row-count
                    // message and SCOPE_IDENTITY returns the identity made by this INSERT, which
                    // ExecuteScalar reads as the new ID.
                    command.CommandText = "SET NOCOUNT ON; INSERT INTO Users (USERNAME,PASSWORD,SURNAME,NAME,TEL_N_1,TEL_N_2,EMAIL,ID_LEVEL_PROTECTION,USERN, TIMESTAMP, DELETED, START_VALIDITY, END_VALIDITY, INTEGRATION, API_CREDENTIAL, ID_CLOUD_USER) VALUES(N'" + BIG.Static.Conversion.StrToSQL(username) + "','" + BIG.Static.Conversion.StrToSQL(password) + "',N'" + BIG.Static.Conversion.StrToSQL(surname) + "',N'" + BIG.Static.Conversion.StrToSQL(name) + "','" + BIG.Static.Conversion.StrToSQL(telephone1) + "','" + BIG.Static.Conversion.StrToSQL(telephone2) + "',N'" + BIG.Static.Conversion.StrToSQL(email) + "'," + this.IDLevelProtection.ToString() + ",'" + BIG.Static.Conversion.StrToSQL(CurrentUsernameEdit) + "',GETDATE(), 0, " + BIG.Static.Conversion.DateTimeToSQL(startValidity) + ", " + BIG.Static.Conversion.DateTimeToSQL(endValidity) + "," + BIG.Static.Conversion.GetBitFromBoolean(integration).ToString() + ",'" + BIG.Static.Conversion.StrToSQL(apiCredential) + "', " + idCloudUser.ToString() + ") SELECT SCOPE_IDENTITY() AS ANAID;";
                    ID = Convert.ToInt32(command.ExecuteScalar());

                    // Seeds a DefaultLanguage setting of "it" for the new user; the unconditional
                    // call after the branch then overwrites it with defaultLanguage.
                    BIG.Static.DB.SetDatabaseParameter(connectionString, "SETTINGS", new string[] { "ID_USER" }, new string[] { ID.ToString() }, "NAME", "DefaultLanguage", "VALUE", "it");

                    if (traceActive)
                    {
                        // Traces every field because a new row has no meaningful snapshot to
                        // compare against.
                        SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.ADD, command.CommandText, "New record ID = " + ID.ToString() + " " + GetSaveChangesTraceNotes(true));
                    }
                    // Reads back the TIMESTAMP set by GETDATE() so that the next update's WHERE
                    // clause matches this row; it is converted with ITCultureInfo.
                    command.CommandText = "SELECT TIMESTAMP FROM Users WHERE ID = " + ID.ToString();
                    timeStamp = Convert.ToDateTime(command.ExecuteScalar(), Static.BIG.ITCultureInfo());
                    this.usernameEdit = CurrentUsernameEdit;
                }
                else
                {
                    // With no tracked field changed the UPDATE is skipped and the result stays
                    // true; a change to idCloudUser alone never triggers it.
                    string SaveChangesTraceNotes = GetSaveChangesTraceNotes();
                    if (SaveChangesTraceNotes.Length > 0)
                    {
                        // The row is updated only if its TIMESTAMP still equals the one held here,
                        // so if another editor saved in between, no row matches and result becomes
                        // false. A timestamp never set (DateTime.MinValue) is matched with IS NULL
                        // instead.
                        string timeStampSQL = "TIMESTAMP=" + BIG.Static.Conversion.DateTimeToSQL(TimeStamp);
                        DateTime checkTimeStamp = this.timeStamp;
                        if (checkTimeStamp == DateTime.MinValue)
                        {
                            timeStampSQL = "TIMESTAMP IS NULL";
                        }
                        command.CommandText = "UPDATE Users SET USERNAME=N'" + BIG.Static.Conversion.StrToSQL(username) + "', PASSWORD='" + BIG.Static.Conversion.StrToSQL(password) + "', SURNAME=N'" + BIG.Static.Conversion.StrToSQL(surname) + "', NAME=N'" + BIG.Static.Conversion.StrToSQL(name) + "', TEL_N_1='" + BIG.Static.Conversion.StrToSQL(telephone1) + "', TEL_N_2='" + BIG.Static.Conversion.StrToSQL(telephone2) + "', EMAIL=N'" + BIG.Static.Conversion.StrToSQL(email) + "', ID_LEVEL_PROTECTION=" + this.IDLevelProtection.ToString() + ", USERN='" + BIG.Static.Conversion.StrToSQL(CurrentUsernameEdit) + "',TIMESTAMP=GETDATE(), DELETED=" + BIG.Static.Conversion.GetBitFromBoolean(deleted).ToString() + ", START_VALIDITY=" + BIG.Static.Conversion.DateTimeToSQL(startValidity) + ", END_VALIDITY=" + BIG.Static.Conversion.DateTimeToSQL(endValidity) + ", INTEGRATION = " + BIG.Static.Conversion.GetBitFromBoolean(integration) + ", API_CREDENTIAL = '" + BIG.Static.Conversion.StrToSQL(apiCredential) + "', ID_CLOUD_USER = " + idCloudUser.ToString() + " WHERE " + timeStampSQL + " AND ID=" + ID.ToString() + ";";

                        // A failed timestamp check raises no exception; it shows up only as zero
                        // affected rows.
                        result = (command.ExecuteNonQuery() > 0);

                        // The trace is written even when the timestamp check matched no row.
                        if (traceActive)
                        {
                            SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.MODIFY, command.CommandText, SaveChangesTraceNotes);
                        }

                        if (result)
                        {
                            // Only a successful update refreshes the local timestamp and editor;
                            // after a failure the old timestamp stays, so repeating the save fails
                            // again until timeStamp is refreshed.
                            command.CommandText = "SELECT TIMESTAMP FROM Users WHERE ID = " + ID.ToString();
                            timeStamp = Convert.ToDateTime(command.ExecuteScalar(), Static.BIG.ITCultureInfo());
                            this.usernameEdit = CurrentUsernameEdit;
                        }
                    }
                    else
                    {
                        result = true;
                    }
                }

                // Runs for inserts, updates, skipped updates and failed timestamp checks alike, so
                // the language setting can change even when the Users row did not.
                BIG.Static.DB.SetDatabaseParameter(connectionString, "SETTINGS", new string[] { "ID_USER" }, new string[] { ID.ToString() }, "NAME", "DefaultLanguage", "VALUE", this.defaultLanguage);

                // Refreshing the snapshot only on success keeps a rejected edit visible as a
                // difference on the next attempt.
                if (result)
                {
                    UpdatePreviousValues();
                }
            }
            catch (Exception excp)
            {
                // Any exception is logged, copied into ExceptionMessage and makes the result
                // false; statements already executed, local or in the cloud, stay applied because
                // no transaction is used.
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", excp.Message);
                }
                ExceptionMessage = excp.Message;
                result = false;
            }
            finally
            {
                if ((conn != null) && (conn.State != ConnectionState.Closed))
                {
                    conn.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Creates or refreshes this user's row in the shared cloud catalog and records its ID in
        /// idCloudUser. With no known cloud ID it reuses a row with the same USERNAME or inserts
        /// one, then links it to the current plant in USERS_PLANTS; with a known ID it overwrites
        /// that row's names, password, editor and validity. Every error is swallowed, leaving
        /// idCloudUser as set up to the failing step.
        /// </summary>
        private void CheckCloudUser(string CurrentUsernameEdit)
        {
            SqlConnection connCloud = new SqlConnection();
            try
            {
                // The cloud connection string is the local one with the Initial Catalog value
                // replaced textually by the cloud catalog name; the local catalog name is kept to
                // find this plant's PLANTS row by DB_NAME.
                string currentDBname = BIG.Static.ConnectionString.GetConnectionStringParameter("Initial Catalog", connectionString);
                string cloudConnectionstring = connectionString.Replace(currentDBname, "WELBERIA_PLANTS");
                connCloud.ConnectionString = cloudConnectionstring;
                SqlCommand command = new SqlCommand();
                command.Connection = connCloud;
                command.CommandType = CommandType.Text;
                connCloud.Open();

                if (idCloudUser <= 0)
                {
                    // Counting first means the ID lookup runs only when a row exists, so
                    // ExecuteScalar never returns null into Convert.ToInt32; if several rows share
                    // the username, the first ID returned is taken.
                    command.CommandText = "SELECT COUNT(*) FROM USERS WHERE USERNAME='" + BIG.Static.Conversion.StrToSQL(username) + "'";
                    if (Convert.ToInt32(command.ExecuteScalar()) > 0)
                    {
                        command.CommandText = "SELECT ID FROM USERS WHERE USERNAME='" + BIG.Static.Conversion.StrToSQL(username) + "'";
                        idCloudUser = Convert.ToInt32(command.ExecuteScalar());
                    }
                    else
                    {
                        // Unlike the local insert, the cloud row gets no phone numbers, email,
                        // protection level, integration flag or credential.
                        command.CommandText = @"SET NOCOUNT ON; INSERT INTO Users (USERNAME,PASSWORD,SURNAME,NAME,
                                          USERN, TIMESTAMP, DELETED, START_VALIDITY, END_VALIDITY) VALUES(N'" + BIG.Static.Conversion.StrToSQL(username) + "','" + BIG.Static.Conversion.StrToSQL(password) + @"',
                                          N'" + BIG.Static.Conversion.StrToSQL(surname) + "',N'" + BIG.Static.Conversion.StrToSQL(name) + "','" + BIG.Static.Conversion.StrToSQL(CurrentUsernameEdit) + @"',GETDATE(), 0,
                                          " + BIG.Static.Conversion.DateTimeToSQL(startValidity) + "," + BIG.Static.Conversion.DateTimeToSQL(endValidity) + ") SELECT SCOPE_IDENTITY() AS ANAID;";
                        idCloudUser = Convert.ToInt32(command.ExecuteScalar());
                    }
                    // The plant is chosen by DB_NAME equal to the local catalog name; this link is
                    // inserted both for a reused cloud row and for a newly created one.
                    command.CommandText = string.Format("INSERT INTO [USERS_PLANTS] (ID_USER, ID_PLANT) VALUES({0},(SELECT ID FROM PLANTS WHERE [DB_NAME] = '{1}'))",
                                                                idCloudUser, BIG.Static.Conversion.StrToSQL(currentDBname));
                    command.ExecuteNonQuery();
                }
                else
                {
                    // DELETED is set back to 0, so saving a user that is not deleted also revives
                    // a cloud row that was flagged deleted.
                    command.CommandText = string.Format(@"UPDATE USERS SET USERNAME=N'{0}',PASSWORD='{1}',
                                            SURNAME=N'{2}',NAME=N'{3}',USERN='{4}',
                                            TIMESTAMP=GETDATE(), DELETED=0, START_VALIDITY={5}, END_VALIDITY={6} WHERE ID = {7} ",
                                            BIG.Static.Conversion.StrToSQL(username), BIG.Static.Conversion.StrToSQL(password), BIG.Static.Conversion.StrToSQL(surname), BIG.Static.Conversion.StrToSQL(name),
                                            BIG.Static.Conversion.StrToSQL(CurrentUsernameEdit), BIG.Static.Conversion.DateTimeToSQL(startValidity), BIG.Static.Conversion.DateTimeToSQL(EndValidity), idCloudUser);
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception) // In caso di errore non interrompe il processo
            {
            }
            finally
            {
                if ((connCloud != null) && (connCloud.State != ConnectionState.Closed)) connCloud.Close();
            }
        }

        /// <summary>
        /// Removes the link between the cloud user and the current plant, and deletes the cloud
        /// user row once no plant links remain, resetting idCloudUser to 0 so the next local save
        /// writes 0 to ID_CLOUD_USER. Example: a user linked to two plants loses one link and keeps
        /// the row; with a single link, both the link and the row go. Errors are swallowed so local
        /// deletion proceeds.
        /// </summary>
        private void DeleteCloudUser(string CurrentUsernameEdit)
        {
            SqlConnection connCloud = new SqlConnection();
            try
            {
                // Runs for any non-negative ID, including 0.
                if (idCloudUser >= 0)
                { 
                    string currentDBname = BIG.Static.ConnectionString.GetConnectionStringParameter("Initial Catalog", connectionString);
                    string cloudConnectionstring = connectionString.Replace(currentDBname, "WELBERIA_PLANTS");
                    connCloud.ConnectionString = cloudConnectionstring;
                    SqlCommand command = new SqlCommand();
                    command.Connection = connCloud;
                    command.CommandType = CommandType.Text;
                    connCloud.Open();
                    command.CommandText = string.Format("DELETE FROM [USERS_PLANTS] WHERE ID_USER = {0} AND ID_PLANT = (SELECT ID FROM PLANTS WHERE DB_NAME='{1}')",
                                                                idCloudUser, BIG.Static.Conversion.StrToSQL(currentDBname));
                    command.ExecuteNonQuery();

                    command.CommandText = string.Format("SELECT COUNT(*) FROM [USERS_PLANTS] WHERE ID_USER = {0}", idCloudUser);
                    if (Convert.ToInt32(command.ExecuteScalar()) == 0)
                    {
                        command.CommandText = string.Format("DELETE FROM [USERS] WHERE ID = {0}", idCloudUser);
                        command.ExecuteNonQuery();
                        idCloudUser = 0;
                    }
                }
            }
            catch (Exception) // In caso di errore non interrompe il processo
            { }
            finally
            {
                if (connCloud !=  null && connCloud.State != ConnectionState.Closed) connCloud.Close();
            }
        }


        /// <summary>
        /// Permette di eliminare il record impostando il campo DELETED a TRUE
        /// Se l'operazione va a buon fine restituisce TRUE 
        /// </summary>
        /// <param name="CurrentUsernameEdit"></param>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool result = false;
            SqlConnection conn = new SqlConnection();
            try
            {
                DeleteCloudUser(CurrentUsernameEdit);

                conn.ConnectionString = connectionString;
                SqlCommand command = new SqlCommand();
                command.Connection = conn;
                command.CommandType = CommandType.Text;
                conn.Open();

                // Media rows go before the USERS_MEDIA links, because the subquery needs those
                // links to find which media belong to this user.
                command.CommandText = "DELETE FROM MEDIA WHERE ID IN (SELECT ID_MEDIA FROM USERS_MEDIA WHERE ID_USER =" + ID.ToString() + " )";
                command.ExecuteNonQuery();
                command.CommandText = "DELETE FROM USERS_MEDIA WHERE ID_USER =" + ID.ToString();
                command.ExecuteNonQuery();

                command.CommandText = "DELETE FROM SETTINGS WHERE ID_USER=" + ID.ToString() + " AND NAME='DefaultLanguage'";
                command.ExecuteNonQuery();

                // Customer staff and cards created by this user are reassigned to user ID 1
                // instead of being deleted.
                command.CommandText = "UPDATE CUSTOMERS_STAFF set ID_CREATOR_USER = 1 where ID_CREATOR_USER = " + ID.ToString();
                command.ExecuteNonQuery();

                command.CommandText = "UPDATE CARDS set ID_CREATOR_USER = 1 where ID_CREATOR_USER = " + ID.ToString();
                command.ExecuteNonQuery();

                command.CommandText = "DELETE FROM USERS_TREENODES WHERE ID_USER=" + ID.ToString();
                command.ExecuteNonQuery();

                command.CommandText = "DELETE FROM USERS_CUSTOM_INTERFACE WHERE ID_USER=" + ID.ToString();
                command.ExecuteNonQuery();

                command.CommandText = "DELETE FROM USERS_OBJECTS WHERE ID_USER=" + ID.ToString();
                command.ExecuteNonQuery();

                command.CommandText = "DELETE FROM USERS_ENVIRONMENTS WHERE ID_USER=" + ID.ToString();
                command.ExecuteNonQuery();

                command.CommandText = "DELETE FROM USERS_HISTORY WHERE ID_USER=" + ID.ToString();
                command.ExecuteNonQuery();

                command.CommandText = "DELETE FROM USERS_MEDIA WHERE ID_USER=" + ID.ToString();
                command.ExecuteNonQuery();

                command.CommandText = "DELETE FROM USERS_SCENARIOS WHERE ID_USER=" + ID.ToString();
                command.ExecuteNonQuery();

                command.CommandText = "DELETE FROM USERS_USERGROUPS WHERE ID_USER=" + ID.ToString();
                command.ExecuteNonQuery();

                // The Users row is kept and only flagged, and this UPDATE is the command text
                // recorded in the trace.
                command.CommandText = "UPDATE USERS SET DELETED=1 WHERE ID=" + ID.ToString();
                command.ExecuteNonQuery();

                if (traceActive)
                {
                    SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.DELETE, command.CommandText, "Removed record ID = " + ID.ToString() + " " + GetSaveChangesTraceNotes(true));
                }

                // With ID back at -1, a later SaveChanges on this object inserts a new row instead
                // of updating the flagged one.
                ID = -1;

                result = true;
            }
            catch (Exception excp)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", excp.Message);
                }
                result = false;
            }
            finally
            {
                if ((conn != null) && (conn.State != ConnectionState.Closed))
                {
                    conn.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Replaces the cached permission list with the names of the functions linked to the
        /// current protection level, skipping null names. It must run again after IDLevelProtection
        /// changes, because IsFunctionAllowed reads only the cache. If an error occurs mid-read,
        /// the list may be partly filled and false is returned.
        /// </summary>
        public bool LoadPermissionFromDB()
        {
            bool result = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader reader = null;
            try
            {
                conn.ConnectionString = connectionString;
                SqlCommand command = new SqlCommand();
                command.Connection = conn;
                command.CommandType = CommandType.Text;
                conn.Open();

                this.UserPermission.Clear();

                command.CommandText = "SELECT NAME FROM Levels_Functions,Functions WHERE ID_LEVEL=" + this.idLevelProtection.ToString() + " AND Functions.ID=Levels_Functions.ID_FUNCTION";
                reader = command.ExecuteReader();

                while (reader.Read())
                {
                    if (!DBNull.Value.Equals(reader["NAME"]))
                    {
                        this.UserPermission.Add(Convert.ToString(reader["NAME"]));
                    }
                }

                result = true;
            }
            catch (Exception excp)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "LoadPermissionFromDB", excp.Message);
                }
                result = false;
            }
            finally
            {
                if ((reader != null) && (!reader.IsClosed))
                {
                    reader.Close();
                }
                if ((conn != null) && (conn.State != ConnectionState.Closed))
                {
                    conn.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Answers from the cached list, with protection level 1 passing every name. Matching uses
        /// string equality, so it is exact and case-sensitive. Example: with a cache holding
        /// "EditUsers" and level 3, "EditUsers" is allowed and "editusers" is not; at level 1 both
        /// are.
        /// </summary>
        public bool IsFunctionAllowed(string FunctionName)
        {
            bool result = false;
            try
            {
                if (this.UserPermission.Contains(FunctionName))
                {
                    result = true;
                }
                else if (this.idLevelProtection == 1)
                { // Il Level protection uguale a 1 è il super user ed ha tutti i permessi
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception excp)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "IsFunctionAllowed", excp.Message);
                }
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Inserts one USERS_USERGROUPS row linking this user's current ID to the group, stamped
        /// with the editor and the server time; the connection is closed before the trace is saved.
        /// Any database error is logged and gives false.
        /// </summary>
        public bool AddUserIntoGroupID(int IDGroup, string CurrentUsernameEdit)
        {
            bool result = false;
            SqlConnection conn = new SqlConnection();
            try
            {
                conn.ConnectionString = connectionString;
                SqlCommand command = new SqlCommand();
                command.Connection = conn;
                command.CommandType = CommandType.Text;
                conn.Open();
                command.CommandText = "INSERT INTO [USERS_USERGROUPS] ([ID_USER],[ID_USERGROUP],[USERNAME],[TIMESTAMP]) VALUES (" + ID.ToString() + ", " + IDGroup.ToString() + ", '" + BIG.Static.Conversion.StrToSQL(CurrentUsernameEdit) + "', GETDATE());";
                command.ExecuteNonQuery();
                conn.Close();
                if (traceActive)
                {
                    SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.ADD, command.CommandText, "Added user " + this.username + " to group ID " + IDGroup.ToString());
                }
                result = true;
            }
            catch (Exception excp)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "AddUserIntoGroupID", excp.Message);
                }
                result = false;
            }
            finally
            {
                if ((conn != null) && (conn.State != ConnectionState.Closed))
                {
                    conn.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Deletes the link between this user and the group; when no such link exists nothing is
        /// deleted and the result is still true.
        /// </summary>
        public bool RemoveUserFromGroupID(int IDGroup, string CurrentUsernameEdit)
        {
            bool result = false;
            SqlConnection conn = new SqlConnection();
            try
            {
                conn.ConnectionString = connectionString;
                SqlCommand command = new SqlCommand();
                command.Connection = conn;
                command.CommandType = CommandType.Text;
                conn.Open();
                command.CommandText = "DELETE FROM [USERS_USERGROUPS] WHERE [ID_USER]=" + ID.ToString() + " AND [ID_USERGROUP]=" + IDGroup.ToString() + ";";
                command.ExecuteNonQuery();
                conn.Close();
                if (traceActive)
                {
                    SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.DELETE, command.CommandText, "Removed user " + this.username + " from group ID " + IDGroup.ToString());
                }
                result = true;
            }
            catch  (Exception excp)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "RemoveUserFromGroupID", excp.Message);
                }
                result = false;
            }
            finally
            {
                if ((conn != null) && (conn.State != ConnectionState.Closed))
                {
                    conn.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Serializes the current username and password, with RememberMe false, as JSON and stores
        /// the encrypted text, so the credential always follows the latest pair.
        /// </summary>
        private void GenerateAPICredential()
        {
            string json = JsonConvert.SerializeObject(new APICredential(username, password));

            apiCredential = BIG.Static.Cryptography.EncryptWEBAESstring(json);
        }
    }

    /// <summary>
    /// Payload whose public fields Json.NET writes as the JSON keys Username, Password and
    /// RememberMe.
    /// </summary>
    public class APICredential
    {
        public string Username = "";
        public string Password = "";
        public bool RememberMe;
        
        public APICredential(string _Username, string _Password, bool _RememberMe=false)
        {
            Username = _Username;
            Password = _Password;
        }
    }
}
