/*
 * Holds one USERS_HISTORY row about a login attempt: user, machine, network endpoint, login and
 * logout instants, session and refresh tokens with their expiries, result and notes. SaveChanges
 * writes the row. The string setters pass values through Utility.DelphiValueToString, and the
 * date-string properties convert through the BIG.Static.BIG format helpers. A set of previous
 * fields mirrors the last saved state: GetSaveChangesTraceNotes diffs against it to decide whether
 * an update is needed and what to trace, masking tokens, and UpdatePreviousValues refreshes it
 * after a save that throws nothing. An id of -1 selects insert, and the generated identity is then
 * kept in id.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using Utility = BIG.Static.Conversion;
using Data = System.Data;
using Enum = BIG.Static.Enum;
using BIG.Shared.Classes;
using BIG.Static;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{
    [ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    public class HistoryLogin: BIGAbstractClassDB, IHistoryLogin
    {
        // --------------------------------------------------------
        // Properties
        // --------------------------------------------------------
        #region Properties

        private DateTime instantLogin = DateTime.MinValue;
        /// <summary>
        /// DateTime.MinValue marks a login or logout instant as unset; the AsString getters return
        /// an empty string for it.
        /// </summary>
        private DateTime instantLogout = DateTime.MinValue;
        /// <summary>
        /// -1 means the row is not stored yet. SaveChanges inserts while id is -1, then replaces it
        /// with the identity the database returned.
        /// </summary>
        private int id = -1;
        /// <summary>
        /// Written as-is into ID_USER, so the default -1 is stored if it is never set.
        /// </summary>
        private int idUser = -1;
        private string userName = "";
        private string pcName = "";
        private string name = "";
        private string surname = "";
        /// <summary>
        /// The five per-language level texts are not saved or traced; they only feed the UserLevel
        /// getter.
        /// </summary>
        private string userLevel_it = "";
        private string userLevel_en = "";
        private string userLevel_es = "";
        private string userLevel_fr = "";
        private string userLevel_de = "";
        private string operatingSystem = "";
        private string bindIP = "";        
        private string notes = "";
        /// <summary>
        /// Saved as its integer value in RESULT and compared against previos_result for the trace.
        /// </summary>
        private Enum.LoginResult result = Enum.LoginResult.Undefined;
        /// <summary>
        /// Both tokens are bound as SQL parameters and appear in the trace only through MaskToken.
        /// </summary>
        private string sessionToken = "";
        private string refreshToken = "";
        /// <summary>
        /// Token expiries are passed through Utility.DateTimeToSQL into the SQL text on each save.
        /// </summary>
        private DateTime expirationSessionToken = DateTime.MinValue;
        private DateTime expirationRefreshToken = DateTime.MinValue;


        // -----------------------------------------

        // Previous Value Fields (For Trace)
        private string previous_userName = "";
        /// <summary>
        /// Each snapshot field pairs with one field diffed in GetSaveChangesTraceNotes. Name,
        /// surname, the user levels and the language have no snapshot and are not written by
        /// SaveChanges.
        /// </summary>
        private string previous_pcName = "";
        private DateTime previous_instantLogin = DateTime.MinValue;
        private DateTime previous_instantLogout = DateTime.MinValue;

        private string previos_operatingSystem = "";
        private string previos_bindIp = "";
        private int previous_idUser = -1;
        /// <summary>
        /// Starts at -1 while bindPort starts at 0, so until UpdatePreviousValues first runs the
        /// two differ. The notes are then never empty, and an object given an existing ID always
        /// runs its UPDATE on the first save.
        /// </summary>
        private int previos_bindPort = -1;

        private string previous_sessionToken = "";
        private string previous_refreshToken = "";
        private DateTime previous_expirationSessionToken = DateTime.MinValue;
        private DateTime previous_expirationRefreshToken = DateTime.MinValue;
        private Enum.LoginResult previos_result = Enum.LoginResult.Undefined;
        private string previos_notes = "";
        /// <summary>
        /// The default "it" makes UserLevel pick userLevel_it first.
        /// </summary>
        private string userLanguage = "it";

        /// <summary>
        /// Only whether the lower-cased value contains it, en, es, fr or de matters, and that test
        /// is made in UserLevel.
        /// </summary>
        public string UserLanguage
        {
            get
            {
                return userLanguage;
            }

            set
            {
                userLanguage = Utility.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// Assigning an existing row id makes the next SaveChanges update that row instead of
        /// inserting. It does not touch the snapshot fields.
        /// </summary>
        public int ID
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }

        public int IDUser
        {
            get
            {
                return idUser;
            }

            set
            {
                idUser = value;
            }
        }

        /// <summary>
        /// MinValue is still passed to Utility.DateTimeToSQL on save; only InstantLoginAsString
        /// treats it specially.
        /// </summary>
        public DateTime InstantLogin
        {
            get
            {
                return instantLogin;
            }

            set
            {
                instantLogin = value;
            }
        }

        public DateTime InstantLogout
        {
            get
            {
                return instantLogout;
            }

            set
            {
                instantLogout = value;
            }
        }

        /// <summary>
        /// The getter returns an empty string for MinValue and otherwise formats with
        /// GetTimeStampWelbeRiaFormat. The setter parses with GetDateTimeWelbeRiaFormat after
        /// DelphiValueToString.
        /// </summary>
        public string InstantLoginAsString
        {
            get
            {
                if (instantLogin.CompareTo(DateTime.MinValue) != 0)
                {
                    return BIG.Static.BIG.GetTimeStampWelbeRiaFormat(instantLogin); 
                }

                return "";
            }

            set
            {
                instantLogin = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(Utility.DelphiValueToString(value));
            }
        }


        /// <summary>
        /// Same conversion as InstantLoginAsString, applied to the logout instant.
        /// </summary>
        public string InstantLogoutAsString
        {
            get
            {
                if (instantLogout.CompareTo(DateTime.MinValue) != 0)
                {
                    return BIG.Static.BIG.GetTimeStampWelbeRiaFormat(instantLogout);
                }

                return "";
            }

            set
            {
                instantLogout = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(Utility.DelphiValueToString(value));
            }
        }

        public string UserName
        {
            get
            {
                return userName;
            }

            set
            {
                userName = Utility.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// Name and Surname are kept only in memory here: SaveChanges does not write them and the
        /// trace does not list them.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = Utility.DelphiValueToString(value);
            }
        }

        public string Surname
        {
            get
            {
                return surname;
            }

            set
            {
                surname = Utility.DelphiValueToString(value);
            }
        }

        public string UserLevel_IT
        {
            get
            {
                return userLevel_it;
            }

            set
            {
                userLevel_it = Utility.DelphiValueToString(value);
            }
        }

        public string UserLevel_DE
        {
            get
            {
                return userLevel_de;
            }

            set
            {
                userLevel_de = Utility.DelphiValueToString(value);
            }
        }

        public string UserLevel_FR
        {
            get
            {
                return userLevel_fr;
            }

            set
            {
                userLevel_fr = Utility.DelphiValueToString(value);
            }
        }

        public string UserLevel_EN
        {
            get
            {
                return userLevel_en;
            }

            set
            {
                userLevel_en = Utility.DelphiValueToString(value);
            }
        }

        public string UserLevel_ES
        {
            get
            {
                return userLevel_es;
            }

            set
            {
                userLevel_es = Utility.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// Picks a level text by testing the lower-cased language for it, en, es, fr, then de,
        /// taking the first match. If that text is empty, it tries en, it, fr, es, de in turn.
        /// Example: "en-GB" gives userLevel_en; if that is empty it gives userLevel_it; if all five
        /// are empty it returns an empty string. A language matching none of the codes goes
        /// straight to the fallback chain.
        /// </summary>
        public string UserLevel
        {
            get
            {
                var ris = "";
                if (userLanguage.ToLower().Contains("it"))
                {
                    ris = userLevel_it;
                }
                else if (userLanguage.ToLower().Contains("en"))
                {
                    ris = userLevel_en;
                }
                else if (userLanguage.ToLower().Contains("es"))
                {
                    ris = userLevel_es;
                }
                else if (userLanguage.ToLower().Contains("fr"))
                {
                    ris = userLevel_fr;
                }
                else if (userLanguage.ToLower().Contains("de"))
                {
                    ris = userLevel_de;
                }
                if (ris == "")
                {
                    ris = userLevel_en;
                }
                if (ris == "")
                {
                    ris = userLevel_it;
                }
                if (ris == "")
                {
                    ris = userLevel_fr;
                }
                if (ris == "")
                {
                    ris = userLevel_es;
                }
                if (ris == "")
                {
                    ris = userLevel_de;
                }

                return ris;
            }


        }

        public string PCName
        {
            get
            {
                return pcName;
            }

            set
            {
                pcName = Utility.DelphiValueToString(value);
            }
        }

        public string OperatingSystem
        {
            get
            {
                return operatingSystem;
            }

            set
            {
                operatingSystem = Utility.DelphiValueToString(value);
            }
        }

        public string BindIP
        {
            get
            {
                return bindIP;
            }

            set
            {
                bindIP = Utility.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// Stored unconverted; SaveChanges writes it into the SQL text inside quotes.
        /// </summary>
        public int BindPort
        {
            get
            {
                return bindPort;
            }

            set
            {
                bindPort = value;
            }
        }

        int bindPort = 0;
      


        public Enum.LoginResult Result
        {
            get
            {
                return result;
            }

            set
            {
                result = value;
            }
        }


        /// <summary>
        /// The notes field shares its name with the local variable in GetSaveChangesTraceNotes, so
        /// that method refers to this field as this.notes.
        /// </summary>
        public string Notes
        {
            get
            {
                return notes;
            }

            set
            {
                notes = Utility.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// Saved in the SESSION_GUID column; the trace shows only "***" or an empty string for it.
        /// </summary>
        public string SessionToken
        {
            get
            {
                return sessionToken;
            }

            set
            {
                sessionToken = Utility.DelphiValueToString(value);
            }
        }

        public string RefreshToken
        {
            get
            {
                return refreshToken;
            }

            set
            {
                refreshToken = Utility.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// Expiries have no MinValue check here; whatever is set goes to Utility.DateTimeToSQL.
        /// </summary>
        public DateTime ExpirationSessionToken
        {
            get
            {
                return expirationSessionToken;
            }

            set
            {
                expirationSessionToken = value;
            }
        }

        public DateTime ExpirationRefreshToken
        {
            get
            {
                return expirationRefreshToken;
            }

            set
            {
                expirationRefreshToken = value;
            }
        }

    #endregion

    // --------------------------------------------------------
    // Constructors
    // --------------------------------------------------------
    #region Constructors
    /// <summary>
    ///  Costruttore della classe
    /// </summary>
    public HistoryLogin(): base() { }

    /// <summary>
    ///  Costruttore della classe
    /// </summary>  
    /// <param name="DBConnectionString">Stringa di connessione a db</param> 
    /// <param name="TraceActive">Trace di sistema</param>  
    public HistoryLogin(string DBConnectionString, bool TraceActive): base(DBConnectionString, TraceActive) { }

        /// <summary>
        ///  Costruttore della classe
        /// </summary>
        /// <param name="BIGLogger">Riferimento a BIG.shared.classes.logger passata per ref</param> 
        /// <param name="DBConnectionString">Stringa di connessione a db</param> 
        /// <param name="TraceActive">Trace di sistema</param>  
                  public HistoryLogin(ref Logger BIGLogger, string DBConnectionString, bool TraceActive): base(ref BIGLogger, DBConnectionString, TraceActive) { }
        #endregion

        // --------------------------------------------------------
        // Override/implementation overload Functions/Procedures
        // --------------------------------------------------------
        #region Override/implementation overload Functions/Procedures
        public override void UpdatePreviousValues()
        {
            // Copies exactly the fields that GetSaveChangesTraceNotes compares. A field added to
            // that diff must be added here too, or it will look changed on every save and force an
            // UPDATE each time.
            previous_idUser = idUser;            
            previous_userName = userName;
            previous_pcName = pcName;
            previous_instantLogin = instantLogin;
            previous_instantLogout = instantLogout;
            previos_operatingSystem = operatingSystem;
            previos_bindIp = bindIP;
            previos_bindPort = bindPort;
            previous_sessionToken = sessionToken;
            previous_refreshToken = refreshToken;
            previous_expirationSessionToken = expirationSessionToken;
            previous_expirationRefreshToken = expirationRefreshToken;
            previos_result = result;
            previos_notes = notes;
        }

        /// <summary>
        ///  GetSaveChangesTraceNotes Restituisce la stringa di traccia del save changes
        /// </summary>
        /// <returns> traccia del save changes</returns> 
        /// <remarks>
        /// </remarks>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Adds one entry per tracked field that differs from its snapshot, or one per tracked
        /// field when bTraceAll is true. The local notes hides the notes field, which is why NOTES
        /// reads this.notes. An exception is logged and the partial notes are returned; if they are
        /// empty, SaveChanges treats the object as unchanged.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string notes = "";
            try
            {                                
              

                if (bTraceAll || previous_idUser != idUser)
                {
                    AddDifferenceToTraceNote("ID_USER", previous_idUser, idUser, ref notes);
                }
                if (bTraceAll || previous_userName != userName)
                {
                    AddDifferenceToTraceNote("USERNAME", previous_userName, userName, ref notes);
                }

                if (bTraceAll || previous_pcName != pcName)
                {
                    AddDifferenceToTraceNote("PC_NAME", previous_pcName, pcName, ref notes);
                }

                if (bTraceAll || previous_instantLogin != instantLogin)
                {
                    AddDifferenceToTraceNote("LOGIN", previous_instantLogin, instantLogin, ref notes);
                }

                if (bTraceAll || previous_instantLogout != instantLogout)
                {
                    AddDifferenceToTraceNote("LOGOUT", previous_instantLogout, instantLogout, ref notes);
                }

                if (bTraceAll || previos_operatingSystem != operatingSystem)
                {
                    AddDifferenceToTraceNote("OPERATING_SYSTEM", previos_operatingSystem, operatingSystem, ref notes);
                }

                if (bTraceAll || previos_bindIp != bindIP)
                {
                    AddDifferenceToTraceNote("BIND_IP", previos_bindIp, bindIP, ref notes);
                }

                if (bTraceAll || previos_bindPort != bindPort)
                {
                    AddDifferenceToTraceNote("BIND_PORT", previos_bindPort, bindPort, ref notes);
                }

                if (bTraceAll || previous_sessionToken != sessionToken)
                {
                    // Token values never reach the trace. A change from no token to a token reads
                    // as "" to "***", while replacing one token with another is still detected but
                    // reads as "***" to "***".
                    AddDifferenceToTraceNote("SESSION_GUID", MaskToken(previous_sessionToken), MaskToken(sessionToken), ref notes);
                }

                if (bTraceAll || previous_refreshToken != refreshToken)
                {
                    AddDifferenceToTraceNote("REFRESH_TOKEN", MaskToken(previous_refreshToken), MaskToken(refreshToken), ref notes);
                }

                if (bTraceAll || previous_expirationSessionToken != expirationSessionToken)
                {
                    AddDifferenceToTraceNote("EXPIRATION_SESSION", previous_expirationSessionToken, expirationSessionToken, ref notes);
                }

                if (bTraceAll || previous_expirationRefreshToken != expirationRefreshToken)
                {
                    AddDifferenceToTraceNote("EXPIRATION_REFRESH_TOKEN", previous_expirationRefreshToken, expirationRefreshToken, ref notes);
                }

                if (bTraceAll || previos_result != result)
                {
                    AddDifferenceToTraceNote("RESULT", previos_result, result, ref notes);
                }

                // this.notes is the field; the bare notes is the string being built.
                if (bTraceAll || previos_notes != this.notes)
                {
                    AddDifferenceToTraceNote("NOTES", previos_notes, this.notes, ref notes);
                }


            }
            catch (Exception e)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99, GetType().Name, "GetSaveChangesTraceNotes", e.Message);
                }
            }

            return notes;
        }

        /// <summary>
        /// Null or empty maps to an empty string, so a missing token stays visible; any other value
        /// becomes "***", whatever it contains.
        /// </summary>
        private static string MaskToken(string token)
        {
            return string.IsNullOrEmpty(token) ? "" : "***";
        }

        /// <summary>
        /// Funzione di traccia specifica per questa classe
        /// </summary> 
        /// <remarks>
        /// </remarks>
        protected override void SetTraceDetails()
        {

            traceArea = Enum.BlackBox.Area.System;
            traceSection = Enum.BlackBox.Section.System_Authentication;
            traceCategory = Enum.BlackBox.Category.Authentication___User_Login_And_Logout;
            traceSubCategory = Enum.BlackBox.SubCategory.None;
            fj = "USERS_HISTORY";

        }

      
        public override bool Delete(string CurrentUsernameEdit)
        {
            return true;
        }

        /// <summary>
        /// Binds the seven string columns, turning null into an empty string. Both the INSERT and
        /// the UPDATE text use exactly these names, so a new string column must be added here as
        /// well as to both statements.
        /// </summary>
        private void AddTextParameters(SqlCommand comando)
        {
            comando.Parameters.AddWithValue("@USERNAME", userName ?? "");
            comando.Parameters.AddWithValue("@SESSION_GUID", sessionToken ?? "");
            comando.Parameters.AddWithValue("@PC_NAME", pcName ?? "");
            comando.Parameters.AddWithValue("@OPERATING_SYSTEM", operatingSystem ?? "");
            comando.Parameters.AddWithValue("@BIND_IP", bindIP ?? "");
            comando.Parameters.AddWithValue("@REFRESH_TOKEN", refreshToken ?? "");
            comando.Parameters.AddWithValue("@NOTES", notes ?? "");
        }

        /// <summary>
        /// Opens its own connection on every call and closes it in finally. When id is -1 it
        /// inserts and keeps the new identity; otherwise it runs an UPDATE only when the trace
        /// notes are non-empty. Returns true after an insert, after an update that matched a row,
        /// or when nothing changed. On an exception the message is logged and copied to
        /// ExceptionMessage, false is returned, and the snapshot keeps its old values.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool ret = false;

            SqlConnection conexion = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                conexion.ConnectionString = connectionString;
                SqlCommand comando = new SqlCommand();
                comando.Connection = conexion;
                comando.CommandType = Data.CommandType.Text;
                comando.CommandType = Data.CommandType.Text;
                conexion.Open();

                if (id == -1)
                {
                    // Numbers and dates go into the text itself: idUser, bindPort in quotes, the
                    // result's integer, and instants through Utility.DateTimeToSQL. Strings go in
                    // as parameters. The trailing SELECT SCOPE_IDENTITY() is what ExecuteScalar
                    // returns, and id takes that value.
                    comando.CommandText = "SET NOCOUNT ON; INSERT INTO [USERS_HISTORY] ([ID_USER],[USERNAME], [SESSION_GUID], [PC_NAME],[LOGIN], LOGOUT, [OperatingSystem],[BindIP],[BindPort], [REFRESH_TOKEN], EXPIRATION_SESSION, EXPIRTATION_REFRESH_TOKEN, RESULT, NOTES, TIMESTAMP) VALUES (" + idUser.ToString() + ", @USERNAME, @SESSION_GUID, @PC_NAME, " + Utility.DateTimeToSQL(instantLogin) + ", " + Utility.DateTimeToSQL(instantLogout) + ", @OPERATING_SYSTEM, @BIND_IP, '" + bindPort.ToString() + "', @REFRESH_TOKEN, " + Utility.DateTimeToSQL(expirationSessionToken) + ", " + Utility.DateTimeToSQL(expirationRefreshToken) + ", " + ((int)result).ToString() + ", @NOTES, CURRENT_TIMESTAMP) SELECT SCOPE_IDENTITY() AS ANAID;";
                    AddTextParameters(comando);
                    // Restituisce l'ID appena generato
                    id = Convert.ToInt32(comando.ExecuteScalar());
                    ret = true;
                    // bTraceAll true lists every tracked field for the new row, with tokens
                    // masked.
                    if (traceActive)
                    {
                        SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Insert, comando.CommandText, "New record ID = " + id.ToString() + " " + GetSaveChangesTraceNotes(true));
                    }
                }
                else
                {
                    // An empty diff means every tracked field matches the snapshot, so no SQL runs
                    // and true is returned.
                    string tn = GetSaveChangesTraceNotes();
                    if (tn.Length > 0)
                    {
                        // The placeholders carry the values that are not strings: {0} idUser, {3}
                        // bindPort and {6} the result's integer are quoted, the dates come from
                        // Utility.DateTimeToSQL, and {7} id picks the row. Every saved column is
                        // rewritten, not only the changed ones.
                        comando.CommandText = String.Format(@"UPDATE USERS_HISTORY 
                                              SET
                                              ID_USER= '{0}',
                                              USERNAME=@USERNAME,
                                              PC_NAME=@PC_NAME,
                                              LOGIN = {1},
                                              LOGOUT = {2},
                                              OperatingSystem =@OPERATING_SYSTEM ,
                                              BindIP =@BIND_IP,
                                              BindPort='{3}',
                                              SESSION_GUID = @SESSION_GUID,
                                              REFRESH_TOKEN = @REFRESH_TOKEN,
                                              EXPIRATION_SESSION = {4},
                                              EXPIRTATION_REFRESH_TOKEN = {5},
                                              RESULT = '{6}',
                                              NOTES = @NOTES,
                                              TIMESTAMP = CURRENT_TIMESTAMP
                                              WHERE ID = {7}",
                                               idUser,
                                               Utility.DateTimeToSQL(instantLogin),
                                               Utility.DateTimeToSQL(instantLogout),
                                               bindPort,
                                               Utility.DateTimeToSQL(expirationSessionToken),
                                               Utility.DateTimeToSQL(expirationRefreshToken),
                                               (int)result,
                                               id);
                        AddTextParameters(comando);
                        // False when no row has this id, but the snapshot is still refreshed
                        // below.
                        ret = (comando.ExecuteNonQuery() > 0);
                        if (traceActive)
                        {
                            SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Update, comando.CommandText, tn);
                        }
                    }
                    else
                    {
                        ret = true;
                    }

                }

                // Reached only when nothing threw; a repeat SaveChanges with no edits then runs no
                // SQL.
                UpdatePreviousValues();

            }
            catch (Exception e)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99, GetType().Name, "SaveChanges", e.Message);
                }
                ExceptionMessage = e.Message;
                ret = false;
            }
            finally
            {
                // Closes the connection on both success and failure paths; one that never opened
                // is left as it is.
                if (conexion != null)
                {
                    if (conexion.State != Data.ConnectionState.Closed)
                    {
                        conexion.Close();
                    }
                }
            }

            return ret;

        }


        #endregion
    }
}
