/*
 * Website data-access methods of the partial BIGQuery class: each one opens its own SqlConnection
 * from _connectionString, runs text SQL, turns each row into an object or dictionary entry, and
 * returns a Boolean, with exceptions logged through _bigLogger at level 99. The readers read
 * settings, user groups, protection levels and BLACK_BOX traces. The user, group and level readers
 * run one extra scalar query per loaded row to fill a pipe-separated ID list. ImportUserFromXLS
 * reads users from the first worksheet of a spreadsheet and checks every row before it saves any
 * of them. Callers use only the out parameters and the returned flag, so one BIGQuery instance can
 * serve repeated calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using BIG.Shared.Classes;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        #region "Methods"
        #region Website Methods
        /// <summary>
        /// Returns true only when at least one SETTINGS row has "Licence" somewhere in its NAME;
        /// there is no ID_USER filter, so rows of every user and global rows are returned together.
        /// </summary>
        public Boolean WWW_GetSoftwareSetting(out List<BIGUserSetting> softwareSetting)
        {
            Boolean Result = false;
            SqlConnection ThisConnection = new SqlConnection();
            SqlDataReader ThisOutput = null;
            // The out list is created before the try, so the caller always gets a non-null list,
            // empty on failure or when nothing matches.
            softwareSetting = new List<BIGUserSetting>();

            try
            {
                softwareSetting.Clear();
                SqlCommand ThisCommand = new SqlCommand();
                ThisConnection.ConnectionString = this._connectionString;
                ThisCommand.Connection = ThisConnection;
                ThisCommand.CommandType = CommandType.Text;
                ThisConnection.Open();

                // The LIKE pattern has a wildcard at both ends, so "Licence" may sit anywhere in
                // NAME; whether case matters depends on the database collation.
                string sqlString = @"SELECT NAME, VALUE FROM SETTINGS WHERE NAME LIKE '%Licence%';";
                ThisCommand.CommandText = sqlString;

                ThisOutput = ThisCommand.ExecuteReader();

                // An empty result gives false with no exception, so a false return does not by
                // itself tell "no rows" from "error"; only the log tells them apart.
                if (ThisOutput.HasRows)
                {
                    while (ThisOutput.Read())
                    {
                        // The reader is passed by ref and each BIGUserSetting is built from the
                        // row the reader is currently positioned on.
                        softwareSetting.Add(new BIGUserSetting(ref ThisOutput));
                    }
                    Result = true;
                }
                else
                {
                    Result = false;
                }

                // On the normal path the reader and connection are closed here; the finally block
                // closes them only if they are still open, so they are also released when the
                // query throws.
                ThisOutput.Close();
                ThisConnection.Close();
            }
            catch (Exception ex)
            {
                // The logger is optional, so every log call is guarded; only ex.Message is logged,
                // not the stack trace.
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "WWW_GetSoftwareSetting, exception: ", ex.Message);
                }
                Result = false;
            }
            finally
            {
                // The finally block closes the reader before the connection, because the reader
                // depends on that connection.
                if (ThisOutput != null)
                {
                    if (!ThisOutput.IsClosed)
                    {
                        ThisOutput.Close();
                    }
                }
                if (ThisConnection != null)
                {
                    if (ThisConnection.State != ConnectionState.Closed)
                    {
                        ThisConnection.Close();
                    }
                }
            }


            return Result;
        }
        /// <summary>
        /// Ritorna l'elenco delle Impostazioni Personali divise per utente
        /// </summary>
        /// <param name="IDUser">Id Utente</param>
        /// <param name="UserSettings">Elenco delle impostazioni per l'utente.</param>
        /// <returns></returns>
        public Boolean WWW_GetUserSettings(Int32 IDUser, out List<BIGUserSetting> UserSettings, out Exception ExceptionObj)
        {
            Boolean Result = false;
            SqlConnection ThisConnection = new SqlConnection();
            SqlCommand ThisCommand;
            SqlDataReader ThisOutput = null;
            // ExceptionObj stays null unless the catch block stores the thrown exception, so
            // callers can test it for null.
            ExceptionObj = null;
            UserSettings = new List<BIGUserSetting>();

            try
            {
                UserSettings.Clear();
                ThisCommand = new SqlCommand();
                ThisConnection.ConnectionString = this._connectionString;
                ThisCommand.Connection = ThisConnection;
                ThisCommand.CommandType = CommandType.Text;
                ThisConnection.Open();

                // IDUser is an Int32, so its ToString is only digits with an optional minus sign,
                // written straight into the SQL text.
                string sqlString = "SELECT NAME, VALUE FROM SETTINGS WHERE ID_USER=" + IDUser.ToString() + ";";
                ThisCommand.CommandText = sqlString;

                ThisOutput = ThisCommand.ExecuteReader();

                if (ThisOutput.HasRows)
                {
                    while (ThisOutput.Read())
                    {
                        UserSettings.Add(new BIGUserSetting(ref ThisOutput));
                    }
                    // This value is overwritten after the second query, so it does not decide the
                    // return value.
                    Result = true;
                }
                else
                {
                    Result = false;
                }
                // The first reader has to be closed before ThisCommand runs again on the same
                // connection, because a SqlConnection without multiple active result sets allows
                // only one open reader.
                ThisOutput.Close();


                // The WHERE on ID_USER drops the rows the LEFT OUTER JOIN would keep without a
                // membership, so a user in no group adds nothing. TOP 1 without ORDER BY keeps
                // just one group when there are several, and which one is not fixed.
                sqlString = "SELECT TOP 1 'UserGroupName' AS NAME, NAME_GROUP AS VALUE FROM USERGROUPS LEFT OUTER JOIN USERS_USERGROUPS ON USERS_USERGROUPS.ID_USERGROUP = USERGROUPS.ID " +
                            "WHERE ID_USER=" + IDUser.ToString() + ";";
                ThisCommand.CommandText = sqlString;

                ThisOutput = ThisCommand.ExecuteReader();

                if (ThisOutput.HasRows)
                {
                    while (ThisOutput.Read())
                    {
                        UserSettings.Add(new BIGUserSetting(ref ThisOutput));
                    }
                    // Example: a user with three settings and one group gets four entries and
                    // true; the same user with no group gets three entries and false.
                    Result = true;
                }
                else
                {
                    Result = false;
                }

                // The second reader is still open here and is closed by the finally block.
                ThisConnection.Close();
            }
            catch (Exception ex)
            {
                ExceptionObj = ex;
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "WWW_GetUserSettings, exception: ", ex.Message);
                }
                Result = false;
            }
            finally
            {
                if (ThisOutput != null)
                {
                    if (!ThisOutput.IsClosed)
                    {
                        ThisOutput.Close();
                    }
                }
                if (ThisConnection != null)
                {
                    if (ThisConnection.State != ConnectionState.Closed)
                    {
                        ThisConnection.Close();
                    }
                }
            }

            return Result;
        }
        /// <summary>
        /// Builds a flat name-to-value dictionary for one user from three sources: SETTINGS rows,
        /// KIND=1 function permissions as "TRUE"/"FALSE", and "DefaultHomepageUser". The first
        /// value added for a key wins. If GetUserByID fails, no query runs and the method returns
        /// false with an empty dictionary.
        /// </summary>
        public Boolean WWW_GetUserSettingsForAPI(Int32 IDUser, out Dictionary<string, string> UserSettings, out Exception ExceptionObj)
        {
            Boolean Result = false;
            BIGUserDB User = null;
            SqlConnection ThisConnection = new SqlConnection();
            SqlCommand ThisCommand;
            SqlDataReader ThisOutput = null;
            ExceptionObj = null;
            UserSettings = new Dictionary<string, string>();

            // GetUserByID supplies the User object. Its IDLevelProtection and ID feed the second
            // and third queries, and it also sets ExceptionObj on this path.
            if (GetUserByID(IDUser, out User, out ExceptionObj))
            {
                try
                {
                    UserSettings.Clear();
                    ThisCommand = new SqlCommand();
                    ThisConnection.ConnectionString = this._connectionString;
                    ThisCommand.Connection = ThisConnection;
                    ThisCommand.CommandType = CommandType.Text;
                    ThisConnection.Open();

                    // ISNULL(ID_USER, id)=id matches both the user's own rows and rows whose
                    // ID_USER is NULL. In SQL Server, NULL sorts last under DESC, so user rows
                    // come first. Example for user 5: (Lang, en, 5) then (Lang, it, NULL); the
                    // ContainsKey check keeps "en" and skips "it".
                    string sqlString = "SELECT NAME, VALUE FROM SETTINGS WHERE ISNULL(ID_USER, " + IDUser.ToString() + ")=" + IDUser.ToString() + " ORDER BY ID_USER DESC;";
                    ThisCommand.CommandText = sqlString;

                    ThisOutput = ThisCommand.ExecuteReader();

                    if (ThisOutput.HasRows)
                    {
                        while (ThisOutput.Read())
                        {
                            // A duplicate NAME is skipped rather than added, so Dictionary.Add
                            // never throws for a repeated key.
                            if (!UserSettings.ContainsKey(ThisOutput["NAME"].ToString()))
                            {
                                UserSettings.Add(ThisOutput["NAME"].ToString(), ThisOutput["VALUE"].ToString());
                            }
                        }
                        // Only this first query sets Result: true when any settings row exists.
                        // The permission and homepage queries add entries but never change the
                        // flag.
                        Result = true;
                    }
                    else
                    {
                        Result = false;
                    }
                    ThisOutput.Close();

                    // The ID_LEVEL test sits in the ON clause, not in WHERE, so every KIND=1
                    // function still appears. Functions not linked to the user's level get a NULL
                    // Levels_Functions.ID, which the CASE turns into 0.
                    sqlString = "SELECT NAME, CASE ISNULL(Levels_Functions.ID, 0) WHEN 0 THEN 0 ELSE 1 END AS Permitted FROM Functions " +
                                "LEFT OUTER JOIN Levels_Functions ON Levels_Functions.ID_FUNCTION=Functions.ID AND ID_LEVEL=" + User.IDLevelProtection.ToString() + " WHERE KIND=1;";
                    ThisCommand.CommandText = sqlString;

                    ThisOutput = ThisCommand.ExecuteReader();

                    if (ThisOutput.HasRows)
                    {
                        while (ThisOutput.Read())
                        {
                            if (!Convert.IsDBNull(ThisOutput["NAME"]))
                            {
                                String Key = Convert.ToString(ThisOutput["NAME"]);
                                String Value = "FALSE";
                                // Permitted is 0 or 1. Convert.ToBoolean turns 1 into True and 0
                                // into False, and ToUpper gives "TRUE" or "FALSE". A NULL keeps
                                // the default "FALSE".
                                if (!Convert.IsDBNull(ThisOutput["Permitted"])) { Value = Convert.ToBoolean(ThisOutput["Permitted"]).ToString().ToUpper(); }
                                // When a function name matches a settings NAME already loaded, the
                                // settings value is kept and the permission is dropped.
                                if (!UserSettings.ContainsKey(Key))
                                {
                                    UserSettings.Add(Key, Value);
                                }
                            }
                        }
                    }
                    ThisOutput.Close();

                    //Aggiunta Pagina di Default all'utente in base alla pagina del Gruppo di Appartenenza
                    sqlString = string.Format(@"SELECT 'DefaultHomepageUser' AS NAME, ISNULL(DEFAULT_PAGE, 101) AS VALUE 
                                           FROM USERGROUPS 
                                           LEFT JOIN [USERS_USERGROUPS] ON [USERS_USERGROUPS].ID_USERGROUP = USERGROUPS.ID 
                                           WHERE [USERS_USERGROUPS].ID_USER={0};", User.ID);

                    // The value falls back to 101 when the group's DEFAULT_PAGE is NULL. The WHERE
                    // on USERS_USERGROUPS makes the LEFT JOIN act as an inner join, so a user with
                    // no group gets no "DefaultHomepageUser" key, and with several groups the
                    // first row read wins.
                    ThisCommand.CommandText = sqlString;

                    ThisOutput = ThisCommand.ExecuteReader();

                    if (ThisOutput.HasRows)
                    {
                        while (ThisOutput.Read())
                        {
                            String Key = Convert.ToString(ThisOutput["NAME"]);
                            // VALUE is turned into a string twice, so the stored value is its text
                            // form, for example "101".
                            String Value = Convert.ToString(ThisOutput["VALUE"].ToString());
                            if (!UserSettings.ContainsKey(Key))
                            {
                                UserSettings.Add(Key, Value);
                            }
                        }
                    }
                    ThisOutput.Close();
                    ThisConnection.Close();
                }
                catch (Exception ex)
                {
                    ExceptionObj = ex;
                    if (_bigLogger != null)
                    {
                        _bigLogger.Log(99, this.GetType().Name, "WWW_GetUserSettingsForAPI, exception: ", ex.Message);
                    }
                    Result = false;
                }
                finally
                {
                    if (ThisOutput != null)
                    {
                        if (!ThisOutput.IsClosed)
                        {
                            ThisOutput.Close();
                        }
                    }
                    if (ThisConnection != null)
                    {
                        if (ThisConnection.State != ConnectionState.Closed)
                        {
                            ThisConnection.Close();
                        }
                    }
                }
                // Both branches return Result. On the else branch it is still false, because
                // GetUserByID failed.
                return Result;
            }
            else
            {
                return Result;
            }

        }
        /// <summary>
        /// Importa da un file excel3 gli utenti in fase di creazione. 
        /// </summary>
        /// <param name="BIGServer"></param>
        /// <param name="FileName"></param>
        /// <param name="IDLevelProtection"></param>
        /// <param name="Error"></param>
        /// <returns>Valore Boolean con la corretta o meno esecuzione</returns>
        public Boolean ImportUserFromXLS(ref BIGServer3.BIGServer BIGServer, String FileName, int IDLevelProtection, out String Error)
        {
            Boolean Result = false;
            Error = "";
            // Once a row fails, this flag is never set back to true. Later rows are still read and
            // their empty-column messages still added to Error, but they are logged as incorrect
            // and not queued.
            Boolean otherResult = true;
            String cellValue = "";

            try
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(1, "ImportUserFromXLS Started... ");
                }
                // The spreadsheet is opened as editable, and the using block disposes the package
                // on every exit, including exceptions.
                using (DocumentFormat.OpenXml.Packaging.SpreadsheetDocument ThisSpreadSheet = DocumentFormat.OpenXml.Packaging.SpreadsheetDocument.Open(FileName, true))
                {
                    DocumentFormat.OpenXml.Packaging.WorksheetPart ThisWorkSheet = BIG.Static.OpenXML.GetFirstWorksheet(ThisSpreadSheet);
                    DocumentFormat.OpenXml.Packaging.WorkbookPart ThisWorkBook = BIG.Static.OpenXML.GetWorkBook(ThisSpreadSheet);
                    // A missing first worksheet is reported as an empty file in Error.
                    if (ThisWorkSheet != null)
                    {
                        // The column order matters: the required columns A and B come first, so an
                        // empty A stops the row before B, C and D are read.
                        List<String> ColumnName = new List<String> { "A", "B", "C", "D" };
                        List<BIGUserDB> UsersToSave = new List<BIGUserDB>();
                        BIGUserDB UserToSave = null;
                        uint RowNumber = 1;

                        DocumentFormat.OpenXml.Spreadsheet.Row RowEssence = BIG.Static.OpenXML.GetRow(ThisWorkSheet.Worksheet, RowNumber);
                        while (RowEssence != null)
                        {
                            // A fresh BIGUserDB is created for every row, and the caller's
                            // IDLevelProtection is given to every imported user.
                            UserToSave = new BIGUserDB(ref _bigLogger, _connectionString, true, false);
                            UserToSave.IDLevelProtection = IDLevelProtection;

                            for (int iName = 0; iName < ColumnName.Count; iName++)
                            {
                                DocumentFormat.OpenXml.Spreadsheet.Cell cell = BIG.Static.OpenXML.GetCell(ThisWorkSheet.Worksheet, ColumnName[iName], RowNumber);
                                if (cell != null)
                                {
                                    cellValue = BIG.Static.OpenXML.GetCellValue(ThisWorkBook, cell);
                                }
                                else
                                {
                                    // A missing cell counts the same as an empty one, so the
                                    // required-column check below treats both alike.
                                    cellValue = "";
                                }

                                // Only A and B are required; a blank C or D is allowed and stored
                                // as "". Example: row 3 with an empty B adds "La colonna 'B'
                                // risulta vuota nella riga 3;" to Error and stops reading that
                                // row.
                                if (cellValue.Trim() == "" && ColumnName[iName] != "C" && ColumnName[iName] != "D")
                                {
                                    otherResult = false;
                                    Error += String.Format("La colonna '{0}' risulta vuota nella riga {1};", ColumnName[iName], RowNumber);
                                    break;
                                }

                                switch (ColumnName[iName])
                                {
                                    case "A":
                                        UserToSave.Username = cellValue;
                                        break;
                                    case "B":
                                        // The stored password is the hash of the cell text as it
                                        // was read, without trimming, so leading or trailing
                                        // spaces change the hash.
                                        UserToSave.Password = BIG.Static.BIG.GetMd5Hash(cellValue);
                                        break;
                                    case "C":
                                        UserToSave.Surname = cellValue;
                                        break;
                                    case "D":
                                        UserToSave.Name = cellValue;
                                        break;
                                }
                            }
                            if (_bigLogger != null)
                            {
                                if (otherResult)
                                {
                                    _bigLogger.Log(1, "ImportUserFromXLS data of row " + RowNumber.ToString() + " are correct! ");
                                }
                                else
                                {
                                    _bigLogger.Log(1, "ImportUserFromXLS data of row " + RowNumber.ToString() + " are incorrect! ");
                                }
                            }
                            if (otherResult)
                            {
                                UsersToSave.Add(UserToSave);
                            }
                            // The loop stops when the next row is missing, has no child elements,
                            // or has an empty value in each of its first 30 columns, so one blank
                            // row ends the import even if data follows it.
                            RowNumber++;
                            RowEssence = BIG.Static.OpenXML.GetRow(ThisWorkSheet.Worksheet, RowNumber);
                            if (RowEssence == null)
                            {
                                break;
                            }
                            else
                            {
                                if (RowEssence.ChildElements.Count == 0)
                                {
                                    break;
                                }
                                else
                                {
                                    Boolean ThisRowIsEmpty = true;
                                    // The loop stops at the first non-empty value among columns 0
                                    // to 29. A row counts as empty only when all 30 values equal
                                    // "".
                                    for (int i = 0; i < 30; i++)
                                    {
                                        ThisRowIsEmpty = (BIG.Static.OpenXML.GetCellValue(ThisWorkBook, BIG.Static.OpenXML.GetCell(ThisWorkSheet.Worksheet, BIG.Static.OpenXML.GetColumnNameByID(i).ToString(), RowNumber)) == "");
                                        if (!ThisRowIsEmpty)
                                        {
                                            break;
                                        }
                                    }
                                    if (ThisRowIsEmpty)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        // Saving happens only when every row passed, so a single bad row means no
                        // user from the file is written.
                        if (otherResult)
                        {
                            if (_bigLogger != null)
                            {
                                _bigLogger.Log(1, "ImportUserFromXLS data of the file are correct! ");
                            }
                            for (int i = 0; i < UsersToSave.Count; i++)
                            {
                                BIGUserDB thisUser;

                                // An existing user is updated in place: name, surname, password
                                // hash and level are replaced, and Deleted is cleared so that user
                                // is active again.
                                if (GetUserByUsername(UsersToSave[i].Username, out thisUser))
                                {
                                    thisUser.Name = UsersToSave[i].Name;
                                    thisUser.Surname = UsersToSave[i].Surname;
                                    thisUser.Password = UsersToSave[i].Password;
                                    thisUser.IDLevelProtection = IDLevelProtection;
                                    thisUser.Deleted = false;
                                    // Existing users keep their group memberships; only newly
                                    // created users are put into group 1 below.
                                    thisUser.SaveChanges("IMPORTER");
                                }
                                else
                                {
                                    // SaveChanges has to run before AddUserIntoGroupID, because
                                    // the new user is saved first and only then added to a group.
                                    UsersToSave[i].SaveChanges("IMPORTER");
                                    UsersToSave[i].AddUserIntoGroupID(1, "IMPORT");
                                }

                            }
                        }
                        else
                        {
                            if (_bigLogger != null)
                            {
                                _bigLogger.Log(10, "ImportUserFromXLS data of the file are incorrect: " + Error);
                            }
                        }
                        // The return value reflects validation only; the results of SaveChanges
                        // and AddUserIntoGroupID are not checked here.
                        Result = otherResult;
                    }
                    else
                    {
                        if (_bigLogger != null)
                        {
                            _bigLogger.Log(10, "ImportUserFromXLS worksheet is empty!");
                        }
                        Error = "Il file risulta vuoto!";
                        Result = false;
                    }
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "ImportUserFromXLS FileName='" + FileName + "', exception: ", ex.Message);
                }
                // On an exception, Error is replaced by the exception message, so any validation
                // messages gathered earlier are lost.
                Error = "Exception: " + ex.Message;
                Result = false;
            }
            return Result;
        }
        /// <summary>
        /// Recupera tutti gli utenti attivi
        /// </summary>
        /// <param name="UserLanguage"></param>
        /// <param name="Users"></param>
        /// <returns></returns>
        public Boolean WWW_GetUsersActive(String UserLanguage, out List<BIGUser> Users)
        {
            // Adds an END_VALIDITY filter to WWW_GetUsers. A NULL END_VALIDITY fails the >=
            // comparison, so users with no end date are left out as well.
            string Holder = "";
            Holder = " AND USERS.END_VALIDITY >= GETDATE()";
            // The clause starts with " AND" because WWW_GetUsers appends it directly after its own
            // WHERE conditions.
            return WWW_GetUsers(UserLanguage, out Users, Holder);
        }
        /// <summary>
        /// Recupera tutti gli utenti 
        /// </summary>
        /// <param name="UserLanguage"></param>
        /// <param name="Users"></param>
        /// <returns></returns>
        public Boolean WWW_GetUsers(String UserLanguage, out List<BIGUser> Users, String additionalWhereClause = "")
        {
            string sqlString = "";
            Boolean Result = false;
            SqlConnection ThisConnection = new SqlConnection();
            SqlCommand ThisCommand;
            SqlDataReader ThisOutput = null;
            Users = new List<BIGUser>();

            try
            {
                Users.Clear();
                ThisCommand = new SqlCommand();
                ThisConnection.ConnectionString = this._connectionString;
                ThisCommand.Connection = ThisConnection;
                ThisCommand.CommandType = CommandType.Text;
                ThisConnection.Open();
                 
                // The INNER JOIN drops users whose ID_LEVEL_PROTECTION has no LEVELS_PROTECTION
                // row, so such users never appear in the list.
                sqlString = @"SELECT [USERS].*,[LEVELS_PROTECTION].[DESCRIPTION],[LEVELS_PROTECTION].[DESCRIPTION_1031],[LEVELS_PROTECTION].[DESCRIPTION_1033],[LEVELS_PROTECTION].[DESCRIPTION_1034],[LEVELS_PROTECTION].[DESCRIPTION_1036] FROM [USERS] INNER JOIN [LEVELS_PROTECTION] ON [USERS].[ID_LEVEL_PROTECTION]=[LEVELS_PROTECTION].[ID] WHERE UPPER(USERS.USERNAME) != 'SYSTEM' AND USERS.USERNAME!='WelbeRia3_System' AND DELETED=0  " + additionalWhereClause;
                // ORDER BY is added after additionalWhereClause so that the extra filter stays
                // inside the WHERE clause.
                ThisCommand.CommandText = sqlString +
                                          " ORDER BY [USERNAME]";

                ThisOutput = ThisCommand.ExecuteReader();

                if (ThisOutput.HasRows)
                {
                    while (ThisOutput.Read())
                    {
                        Users.Add(new BIGUser(UserLanguage, ref ThisOutput));
                    }
                    Result = true;
                }
                else
                {
                    Result = false;
                }
                // The reader has to be closed before ExecuteScalar reuses the command on the same
                // connection.
                ThisOutput.Close();
                //Leggo per tutti gli utenti a quali UserGroups appartengono
                if (Users.Count > 0)
                {
                    for (int i = 0; i < Users.Count; i++)
                    {
                        // FOR XML PATH('') joins the rows into one string with no element tags,
                        // and ISNULL turns "no rows" into "". Example: groups 2 and 7 give "2|7|",
                        // with a trailing pipe.
                        ThisCommand.CommandText = "SELECT CONVERT(varchar(max), ISNULL((SELECT CONVERT(varchar(10), [ID_USERGROUP]) + '|' FROM [USERS_USERGROUPS] WHERE [ID_USER]=" +
                                                  Users[i].ID.ToString() + " FOR XML PATH ('')), '')) AS IDsUserGroups";
                        // One query runs per user, so N users cost N extra round trips on the open
                        // connection.
                        Users[i].GroupsIDs = ThisCommand.ExecuteScalar().ToString();
                    }
                }

                ThisConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "WWW_GetUsers, exception: ", ex.Message);
                }
                Result = false;
            }
            finally
            {
                if (ThisOutput != null)
                {
                    if (!ThisOutput.IsClosed)
                    {
                        ThisOutput.Close();
                    }
                }
                if (ThisConnection != null)
                {
                    if (ThisConnection.State != ConnectionState.Closed)
                    {
                        ThisConnection.Close();
                    }
                }
            }

            return Result;
        }
        /// <summary>
        /// Recupera tutti gli UserGroups
        /// </summary>
        /// <param name="UserGroups"></param>
        /// <returns></returns>
        public Boolean WWW_GetUserGroups(out List<BIGUserGroup> UserGroups)
        {
            Boolean Result = false;
            SqlConnection ThisConnection = new SqlConnection();
            SqlCommand ThisCommand;
            SqlDataReader ThisOutput = null;
            UserGroups = new List<BIGUserGroup>();

            try
            {
                UserGroups.Clear();
                ThisCommand = new SqlCommand();
                ThisConnection.ConnectionString = this._connectionString;
                ThisCommand.Connection = ThisConnection;
                ThisCommand.CommandType = CommandType.Text;
                ThisConnection.Open();
                 
                ThisCommand.CommandText = "SELECT * FROM [USERGROUPS] WHERE DELETED=0 ORDER BY [NAME_GROUP]";

                ThisOutput = ThisCommand.ExecuteReader();

                if (ThisOutput.HasRows)
                {
                    while (ThisOutput.Read())
                    {
                        UserGroups.Add(new BIGUserGroup(ref ThisOutput));
                    }
                    Result = true;
                }
                else
                {
                    Result = false;
                }
                // The reader is closed so the per-group ExecuteScalar calls can use the same
                // command and connection.
                ThisOutput.Close();

                if (UserGroups.Count > 0)
                {
                    for (int i = 0; i < UserGroups.Count; i++)
                    {
                        // The group ID is an integer written straight into the SQL, and the FOR
                        // XML PATH concatenation gives "" through ISNULL for an empty group.
                        ThisCommand.CommandText = "SELECT CONVERT(varchar(max), ISNULL((SELECT CONVERT(varchar(10), [ID_USER]) + '|' FROM [USERS_USERGROUPS] WHERE [ID_USERGROUP]=" +
                                                  UserGroups[i].ID.ToString() + " FOR XML PATH ('')), '')) AS IDsUsers";
                        UserGroups[i].UsersIDs = ThisCommand.ExecuteScalar().ToString();
                    }
                }

                ThisConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "WWW_GetUserGroups, exception: ", ex.Message);
                }
                Result = false;
            }
            finally
            {
                if (ThisOutput != null)
                {
                    if (!ThisOutput.IsClosed)
                    {
                        ThisOutput.Close();
                    }
                }
                if (ThisConnection != null)
                {
                    if (ThisConnection.State != ConnectionState.Closed)
                    {
                        ThisConnection.Close();
                    }
                }
            }

            return Result;
        }
        /// <summary>
        /// Recupera tutte le funzioni associate ai diversi livelli di protezione
        /// </summary>
        /// <param name="LevelsProtections"></param>
        /// <returns></returns>
        public Boolean WWW_GetUserLevelsProtections(String UserLanguage, out List<BIGUserLevelsProtection> LevelsProtections)
        {
            Boolean Result = false;
            SqlConnection ThisConnection = new SqlConnection();
            SqlCommand ThisCommand;
            SqlDataReader ThisOutput = null;
            LevelsProtections = new List<BIGUserLevelsProtection>();

            try
            {
                LevelsProtections.Clear();
                ThisConnection.ConnectionString = this._connectionString;
                ThisCommand = new SqlCommand();
                ThisCommand.Connection = ThisConnection;
                ThisCommand.CommandType = CommandType.Text;
                ThisConnection.Open();
                 
                ThisCommand.CommandText = "SELECT * FROM [LEVELS_PROTECTION] WHERE VERSION IN (0,2) ORDER BY [LEVEL_PROTECTION]";

                ThisOutput = ThisCommand.ExecuteReader();

                if (ThisOutput.HasRows)
                {
                    while (ThisOutput.Read())
                    {
                        LevelsProtections.Add(new BIGUserLevelsProtection(UserLanguage, ref ThisOutput));
                    }
                    Result = true;
                }
                else
                {
                    Result = false;
                }
                // The reader is closed before the per-level scalar queries reuse ThisCommand.
                ThisOutput.Close();

                //Leggo le funzioni associate al livello
                if (LevelsProtections.Count > 0)
                {
                    for (int i = 0; i < LevelsProtections.Count; i++)
                    {
                        ThisCommand.CommandText = "SELECT CONVERT(varchar(max), ISNULL((SELECT CONVERT(varchar(10), [ID_FUNCTION]) + '|' FROM [LEVELS_FUNCTIONS] WHERE [ID_LEVEL]=" +
                                                  LevelsProtections[i].ID.ToString() + " FOR XML PATH ('')), '')) AS IDsFunctions";
                        // A level with no functions gets "" here, not null, because of the ISNULL
                        // in the query.
                        LevelsProtections[i].FunctionIDs = ThisCommand.ExecuteScalar().ToString();
                    }
                }

                ThisConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    // This log entry passes the method name with no ", exception: " suffix, unlike
                    // the other methods.
                    _bigLogger.Log(99, this.GetType().Name, "WWW_GetUserLevelsProtections", ex.Message);
                }
                Result = false;
            }
            finally
            {
                if (ThisOutput != null)
                {
                    if (!ThisOutput.IsClosed)
                    {
                        ThisOutput.Close();
                    }
                }
                if (ThisConnection != null)
                {
                    if (ThisConnection.State != ConnectionState.Closed)
                    {
                        ThisConnection.Close();
                    }
                }
            }

            return Result;
        }
        /// <summary>
        /// Recupera la BlackBox secondo i criteri
        /// </summary>
        /// <param name="Area"></param>
        /// <param name="Section"></param>
        /// <param name="Category"></param>
        /// <param name="SubCategory"></param>
        /// <param name="Action"></param>
        /// <param name="KeyWords"></param>
        /// <returns></returns>
        public Boolean WWW_GetTraces(String UserLanguage, BIG.Static.Enum.BlackBox.Area Area, BIG.Static.Enum.BlackBox.Section Section, BIG.Static.Enum.BlackBox.Category Category,
                                     BIG.Static.Enum.BlackBox.SubCategory SubCategory, BIG.Static.Enum.BlackBox.Action Action, List<String> KeyWords, out List<BIGTrace> Traces)
        {
            Boolean Result = false;
            SqlConnection ThisConnection = new SqlConnection();
            SqlCommand ThisCommand;
            SqlDataReader ThisOutput = null;
            Traces = new List<BIGTrace>();

            try
            {
                Traces.Clear();
                ThisCommand = new SqlCommand();
                ThisConnection.ConnectionString = this._connectionString;
                ThisCommand.Connection = ThisConnection;
                ThisCommand.CommandType = CommandType.Text;
                ThisConnection.Open();

                string sqlString = "SELECT DISTINCT [USERNAME],[TIMESTAMP],[AREA],[SECTION],[CATEGORY],[SUBCATEGORY],[ACTION],[TABLE_NAME],[NOTES],[KEYWORDS] FROM ";
                // A null or empty keyword list skips the keyword subquery and queries BLACK_BOX
                // directly.
                if (KeyWords != null && KeyWords.Count > 0)
                {
                    //Ricerca AND con tutte le KeyWords
                    String keyWordsAND = "";
                    String keyWordsOR = "";
                    for (int i = 0; i < KeyWords.Count; i++)
                    {
                        String parameterName = "@kw" + i.ToString();
                        // Keywords are sent as parameters @kw0, @kw1 and so on, each wrapped in %.
                        // A % or _ inside a keyword still acts as a LIKE wildcard.
                        ThisCommand.Parameters.AddWithValue(parameterName, "%" + KeyWords[i] + "%");
                        if (i == 0)
                        {
                            keyWordsAND += "[KEYWORDS] LIKE " + parameterName;
                            keyWordsOR += "[KEYWORDS] LIKE " + parameterName;
                        }
                        else
                        {
                            keyWordsAND += " AND [KEYWORDS] LIKE " + parameterName;
                            keyWordsOR += " OR [KEYWORDS] LIKE " + parameterName;
                        }
                    }
                    // Example for ["a","b"]: the AND branch is "[KEYWORDS] LIKE @kw0 AND
                    // [KEYWORDS] LIKE @kw1" and the OR branch uses OR. Any row that matches every
                    // keyword also matches at least one, so the UNION holds exactly the rows that
                    // match any keyword.
                    sqlString += "(SELECT [USERNAME],[TIMESTAMP],[AREA],[SECTION],[CATEGORY],[SUBCATEGORY],[ACTION],[TABLE_NAME],[NOTES],[KEYWORDS] FROM [BLACK_BOX] WHERE " + keyWordsAND + 
                                 " UNION " +
                                 "SELECT [USERNAME],[TIMESTAMP],[AREA],[SECTION],[CATEGORY],[SUBCATEGORY],[ACTION],[TABLE_NAME],[NOTES],[KEYWORDS] FROM [BLACK_BOX] WHERE " + keyWordsOR + 
                                 ") AS T1 WHERE 1=1";
                }
                else
                {
                    // "WHERE 1=1" lets every optional filter below start with " AND" whichever
                    // branch was taken.
                    sqlString += "[BLACK_BOX] WHERE 1=1";
                }
                if (Area != BIG.Static.Enum.BlackBox.Area.Unknow)
                {
                    // Each enum is written as its integer value. Example: Area Unknow with a set
                    // Section adds only the SECTION condition.
                    sqlString += " AND [AREA]=" + ((int)Area).ToString();
                }
                if (Section != BIG.Static.Enum.BlackBox.Section.Unknow)
                {
                    sqlString += " AND [SECTION]=" + ((int)Section).ToString();
                }
                if (Category != BIG.Static.Enum.BlackBox.Category.Unknow)
                {
                    sqlString += " AND [CATEGORY]=" + ((int)Category).ToString();
                }
                if (SubCategory != BIG.Static.Enum.BlackBox.SubCategory.Unknow)
                {
                    sqlString += " AND [SUBCATEGORY]=" + ((int)SubCategory).ToString();
                }
                if (Action != BIG.Static.Enum.BlackBox.Action.Unknow)
                {
                    sqlString += " AND [ACTION]=" + ((int)Action).ToString();
                }

                ThisCommand.CommandText = sqlString;

                ThisOutput = ThisCommand.ExecuteReader();

                if (ThisOutput.HasRows)
                {
                    while (ThisOutput.Read())
                    {
                        // Each BIGTrace is built from the current reader row, using UserLanguage.
                        Traces.Add(new BIGTrace(UserLanguage, ref ThisOutput));
                    }
                    // No matching traces gives false with an empty list, just as for a failed
                    // query.
                    Result = true;
                }
                else
                {
                    Result = false;
                }

                ThisOutput.Close();
                ThisConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "WWW_GetTraces, exception: ", ex.Message);
                }
                Result = false;
            }
            finally
            {
                if (ThisOutput != null)
                {
                    if (!ThisOutput.IsClosed)
                    {
                        ThisOutput.Close();
                    }
                }
                if (ThisConnection != null)
                {
                    if (ThisConnection.State != ConnectionState.Closed)
                    {
                        ThisConnection.Close();
                    }
                }
            }

            return Result;
        }
        #endregion
        #endregion
    }
}
