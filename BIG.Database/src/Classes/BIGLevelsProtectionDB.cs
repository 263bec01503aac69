/*
 * Represents a protection level, holding a description for each of five locales and the names of
 * the functions the level permits. LoadPermissionFromDB fills the in-memory functions list by
 * joining FUNCTIONS with the LEVELS_FUNCTIONS rows for level fi. IsFunctionAllowed then answers
 * only from that list, so the list has to be loaded first. The Add and Remove methods, by name or
 * by ID, insert or delete LEVELS_FUNCTIONS rows and then update the list to match. SaveChanges and
 * Delete do no database work and return true, while the previous_ snapshot still feeds
 * GetSaveChangesTraceNotes. ClassInterfaceType.None means COM generates no class interface, so COM
 * clients reach the object through IBIGLevelsProtectionDB.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BIG.Shared.Classes;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Class BIGLevelsProtectionDB
    /// 
    /// Descrizione:    BIG database class LEVELS_PROTECTION
    /// 
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGLevelsProtectionDB : BIGAbstractClassDB, IBIGLevelsProtectionDB
    {
        // Class variables

        private int levelProtection;
        private int version;
        /// <summary>
        /// The Description property reads and writes one of these five fields depending on
        /// userLanguage; each also has its own direct property.
        /// </summary>
        private string description1040 = "";      // LCID (Locale ID) Italy
        private string description1031 = "";      // LCID (Locale ID) Germany
        private string description1033 = "";      // LCID (Locale ID) United states
        private string description1034 = "";      // LCID (Locale ID) Spain
        private string description1036 = "";      // LCID (Locale ID) France

        // Previous values (used to make the trace)
        private int previous_levelProtection;
        /// <summary>
        /// Snapshot of the live fields taken by UpdatePreviousValues; GetSaveChangesTraceNotes
        /// compares each pair.
        /// </summary>
        private int previous_version;
        private string previous_description1040 = "";      // LCID (Locale ID) Italy
        private string previous_description1031 = "";      // LCID (Locale ID) Germany
        private string previous_description1033 = "";      // LCID (Locale ID) United states
        private string previous_description1034 = "";      // LCID (Locale ID) Spain
        private string previous_description1036 = "";      // LCID (Locale ID) France

        // Array list for the list of permitted function
        ArrayList functions;

        #region Overrides Proeprties

        /// <summary>
        /// Checked by substring against "it", "en", "es", "fr" and "de" after lower-casing; the
        /// default selects the 1040 field.
        /// </summary>
        private string userLanguage = "it";     // Default Italian

        public string UserLanguage
        {
            get { return userLanguage; }
            set { userLanguage = BIG.Static.Conversion.DelphiValueToString(value); }
        }

        #endregion

        public int LevelProtection
        {
            get { return levelProtection; }
            set { levelProtection = value; }
        }

        public int Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// The getter takes the field for the first of it, en, es, fr, de found in the lower-cased
        /// userLanguage, then falls back to the first non-empty field in the order 1040, 1033,
        /// 1034, 1036, 1031. Example: "en-US" picks description1033, and if that is empty it
        /// returns description1040 when that is set.
        /// </summary>
        public string Description
        {
            get
            {
                string descr = "";

                // Default language ITALIAN
                if (userLanguage.ToLower().Contains("it")) { descr = description1040; }
                else if (userLanguage.ToLower().Contains("en")) { descr = description1033; }
                else if (userLanguage.ToLower().Contains("es")) { descr = description1034; }
                else if (userLanguage.ToLower().Contains("fr")) { descr = description1036; }
                else if (userLanguage.ToLower().Contains("de")) { descr = description1031; }

                // Check if "" use Italian description as default
                if (descr == "") { descr = description1040; }
                // Each fallback runs only if every earlier one left descr empty; if all five
                // fields are empty the getter returns an empty string.
                if (descr == "") { descr = description1033; }
                if (descr == "") { descr = description1034; }
                if (descr == "") { descr = description1036; }
                if (descr == "") { descr = description1031; }

                return descr;
            }
            // Writes only the field picked by userLanguage; if userLanguage contains none of the
            // five codes, the assigned value is dropped.
            set
            {
                // Default language ITALIAN
                if (userLanguage.ToLower().Contains("it")) { description1040 = BIG.Static.Conversion.DelphiValueToString(value); }
                else if (userLanguage.ToLower().Contains("en")) { description1033 = BIG.Static.Conversion.DelphiValueToString(value); }
                else if (userLanguage.ToLower().Contains("es")) { description1034 = BIG.Static.Conversion.DelphiValueToString(value); }
                else if (userLanguage.ToLower().Contains("fr")) { description1036 = BIG.Static.Conversion.DelphiValueToString(value); }
                else if (userLanguage.ToLower().Contains("de")) { description1031 = BIG.Static.Conversion.DelphiValueToString(value); }
            }
        }

        /// <summary>
        /// The per-locale properties ignore userLanguage, and each setter passes the value through
        /// DelphiValueToString before storing it.
        /// </summary>
        public string Description1040
        {
            get { return description1040; }
            set { description1040 = BIG.Static.Conversion.DelphiValueToString(value); }
        }

        public string Description1031
        {
            get { return description1031; }
            set { description1031 = BIG.Static.Conversion.DelphiValueToString(value); }
        }

        public string Description1033
        {
            get { return description1033; }
            set { description1033 = BIG.Static.Conversion.DelphiValueToString(value); }
        }

        public string Description1034
        {
            get { return description1034; }
            set { description1034 = BIG.Static.Conversion.DelphiValueToString(value); }
        }

        public string Description1036
        {
            get { return description1036; }
            set { description1036 = BIG.Static.Conversion.DelphiValueToString(value); }
        }

        #region Constructors/Destructors

        /// <summary>
        /// Passes everything to the base and leaves functions null, so LoadPermissionFromDB must
        /// run before IsFunctionAllowed or any Add/Remove method uses the list.
        /// </summary>
        public BIGLevelsProtectionDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
            
        }

        #endregion

        /// <summary>
        /// Copies all seven live fields into the snapshot; no method in this class calls it, so
        /// callers decide when the baseline is taken.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_levelProtection = levelProtection;
            previous_version = version;
            previous_description1040 = description1040;
            previous_description1031 = description1031;
            previous_description1033 = description1033;
            previous_description1034 = description1034;
            previous_description1036 = description1036;
        }

        /// <summary>
        /// Covers all seven fields. The Italian field is recorded under the plain DESCRIPTION label
        /// and the others under DESCRIPTION_ plus their LCID.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            string traceNotes = "";

            if (previous_levelProtection != levelProtection) { AddDifferenceToTraceNote("LEVEL_PROTECTION", previous_levelProtection, levelProtection, ref traceNotes); }
            if (previous_version != version) { AddDifferenceToTraceNote("VERSION", previous_version, version, ref traceNotes); }
            if (previous_description1040 != description1040) { AddDifferenceToTraceNote("DESCRIPTION", previous_description1040, description1040, ref traceNotes); }
            if (previous_description1031 != description1031) { AddDifferenceToTraceNote("DESCRIPTION_1031", previous_description1031, description1031, ref traceNotes); }
            if (previous_description1033 != description1033) { AddDifferenceToTraceNote("DESCRIPTION_1033", previous_description1033, description1033, ref traceNotes); }
            if (previous_description1034 != description1034) { AddDifferenceToTraceNote("DESCRIPTION_1034", previous_description1034, description1034, ref traceNotes); }
            if (previous_description1036 != description1036) { AddDifferenceToTraceNote("DESCRIPTION_1036", previous_description1036, description1036, ref traceNotes); }

            return traceNotes;
        }

        /// <summary>
        /// Uses the same area, section and categories as the LEVELS_FUNCTIONS record; only the fj
        /// table name differs.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.ADMIN;
            traceSection = BIG.Static.Enum.BlackBox.Section.ADMIN_LEVELS_CREATE;
            traceCategory = BIG.Static.Enum.BlackBox.Category.ADMIN;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.NOT_SPECIFIED;

            fj = "LEVELS_PROTECTION";
        }

        /// <summary>
        /// Writes nothing and returns true with an empty ExceptionMessage, so the level's own
        /// fields are not stored by this class.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool retVal = true;
            ExceptionMessage = "";

            return retVal;
        }

        /// <summary>
        /// Returns true without touching the database, fi or the functions list.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            return true;
        }

        /// <summary>
        /// This method loads the list of functions permitted for this level
        /// </summary>
        /// <returns></returns>
        public bool LoadPermissionFromDB()
        {
            // Returns true only after every row has been read. On an exception it logs and returns
            // false, and the list may be the old one, empty or partly filled depending on where
            // the failure happened.
            bool retVal = false;

            SqlConnection myConnection = new SqlConnection();
            SqlDataReader myReader = null;

            try
            {
                // Create connection
                myConnection.ConnectionString = connectionString;

                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;

                myConnection.Open();

                // The list is replaced only after Open succeeds, so a connection failure keeps the
                // previous permissions; a failure in the query after this point leaves an empty
                // list.
                if (functions != null)
                {
                    functions.Clear();
                    functions = null;
                }
                functions = new ArrayList();

                // fi goes into the join condition, so only functions linked to that level are
                // returned; a function linked twice appears twice in the list.
                myCommand.CommandText = "SELECT NAME FROM FUNCTIONS INNER JOIN LEVELS_FUNCTIONS ON LEVELS_FUNCTIONS.ID_FUNCTION=FUNCTIONS.ID AND  LEVELS_FUNCTIONS.ID_LEVEL=" + fi.ToString();

                myReader = myCommand.ExecuteReader();
                while (myReader.Read())
                {
                    // NULL names are skipped rather than added as empty strings.
                    if (!Convert.IsDBNull(myReader["NAME"]))
                    {
                        functions.Add(Convert.ToString(myReader["NAME"]));
                    }
                }

                retVal = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null) { bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "LoadPermissionFromDB", ex.Message); }
                retVal = false;
            }
            finally
            {
                // Close connection!
                if (myReader != null && !myReader.IsClosed) { myReader.Close(); }

                if (myConnection != null && myConnection.State != System.Data.ConnectionState.Closed) { myConnection.Close(); }
            }

            return retVal;
        }


        /// <summary>
        /// This method checks a function against the list of permissions available at load time
        /// </summary>
        /// <param name="FunctionName"></param>
        /// <returns></returns>
        public bool IsFunctionAllowed(string FunctionName)
        {
            // Sends no query; it compares against the loaded list with exact, case-sensitive
            // string equality. If functions is null, the Count access throws and the catch returns
            // false before the fi == 1 check is reached.
            bool retVal = false;

            try
            {
                // Loop on list
                for (int i = 0; i < functions.Count; i++)
                {
                    // check if is allowed
                    if ((string)functions[i] == FunctionName) { retVal = true; }
                }

                // If not find is true only for admin if ID_LEVEL = 1
                if (retVal == false)
                {
                    // Ignore permission
                    if (fi == 1)
                    {
                        // When fi is 1, any name that is not in the list is still allowed; at any
                        // other level an unlisted name gives false.
                        retVal = true;
                    }
                    else
                    {
                        retVal = false;
                    }
                }
            }
            catch (Exception ex)
            {
                if (bigLogger != null) { bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "IsFunctionAllowed", ex.Message); }
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// This method added a function to the level of the database
        /// </summary>
        /// <param name="FunctionName"></param>
        /// <param name="CurrentUsernameEdit"></param>
        public bool AddFunctionByName(string FunctionName, string CurrentUsernameEdit)
        {
            // The INSERT ... SELECT adds one LEVELS_FUNCTIONS row for each FUNCTIONS row whose
            // NAME equals the argument. When no name matches, no row is inserted, yet the name is
            // still added to the list and true is returned.
            bool retVal = false;

            SqlConnection myConnection = new SqlConnection();

            try
            {
                // Create connection
                myConnection.ConnectionString = connectionString;

                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;
                myCommand.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                myCommand.Parameters.AddWithValue("@NAME", FunctionName ?? "");

                myConnection.Open();

                myCommand.CommandText = "INSERT INTO [LEVELS_FUNCTIONS] ([ID_LEVEL],[ID_FUNCTION],[USERNAME],[TIMESTAMP]) SELECT " + fi.ToString() + ", ID, @USERNAME, GETDATE() FROM FUNCTIONS WHERE NAME=@NAME;";
                myCommand.ExecuteNonQuery();


                // The connection is released before the list update and the trace, so the check in
                // finally finds it closed.
                myConnection.Close();

                // Added even if already present, so the list can hold duplicates; if the list was
                // never loaded this throws after the row was written, and the method returns
                // false.
                functions.Add(FunctionName);

                if (traceActive)
                {
                    // The note names the level by its Italian description field, whatever
                    // userLanguage is.
                    SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.INSERT, myCommand.CommandText, "Added function " + FunctionName + " to level protection " + description1040);
                }

                retVal = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null) { bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "AddFunctionByName", ex.Message); }
                retVal = false;
            }
            finally
            {
                // Close connection!
                if (myConnection != null && myConnection.State != System.Data.ConnectionState.Closed) { myConnection.Close(); }
            }

            return retVal;
        }

        /// <summary>
        /// This method remove a function to the level of the database
        /// </summary>
        /// <param name="FunctionName"></param>
        /// <param name="CurrentUsernameEdit"></param>
        public bool RemoveFunctionByName(string FunctionName, string CurrentUsernameEdit)
        {
            // Returns true whenever the DELETE runs, whether or not it removed any row. If two
            // FUNCTIONS rows share the name, SQL Server rejects the multi-row subquery, and the
            // exception gives false.
            bool retVal = false;

            SqlConnection myConnection = new SqlConnection();

            try
            {
                // Create connection
                myConnection.ConnectionString = connectionString;

                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;
                myCommand.Parameters.AddWithValue("@NAME", FunctionName ?? "");

                myConnection.Open();

                // If no function has the name, the subquery yields NULL, the comparison matches no
                // row and nothing is deleted.
                myCommand.CommandText = "DELETE FROM [LEVELS_FUNCTIONS] WHERE [ID_FUNCTION]=(SELECT ID FROM FUNCTIONS WHERE NAME=@NAME) AND [ID_LEVEL]=" + fi.ToString() + ";";
                myCommand.ExecuteNonQuery();

                myConnection.Close();

                // ArrayList.Remove drops only the first matching entry, so if the name was listed
                // twice, one entry stays.
                if (functions.Contains(FunctionName)) { functions.Remove(FunctionName); }

                if (traceActive)
                {
                    SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.DELETE, myCommand.CommandText, "Removed function " + FunctionName + " from level protection " + description1040);
                }

                retVal = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null) { bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "RemoveFunctionByName", ex.Message); }
                retVal = false;
            }
            finally
            {
                // Close connection!
                if (myConnection != null && myConnection.State != System.Data.ConnectionState.Closed) { myConnection.Close(); }
            }

            return retVal;
        }

        /// <summary>
        /// This method added a function to the level of the database
        /// </summary>
        /// <param name="IDFunction"></param>
        /// <param name="CurrentUsernameEdit"></param>
        public bool AddFunctionByID(int IDFunction, string CurrentUsernameEdit)
        {
            // Inserts by ID, then reads the function's NAME so the list holds names that
            // IsFunctionAllowed can compare. If no FUNCTIONS row has that ID, ExecuteScalar
            // returns null and ToString throws after the insert, so the method returns false with
            // the row already written.
            bool retVal = false;

            SqlConnection myConnection = new SqlConnection();

            try
            {
                // Create connection
                myConnection.ConnectionString = connectionString;

                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;
                myCommand.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                myConnection.Open();

                myCommand.CommandText = "INSERT INTO [LEVELS_FUNCTIONS] ([ID_LEVEL],[ID_FUNCTION],[USERNAME],[TIMESTAMP]) VALUES (" + fi.ToString() + ", " + IDFunction.ToString() + ", @USERNAME, GETDATE());";
                myCommand.ExecuteNonQuery();

                myCommand.CommandText = "SELECT NAME FROM FUNCTIONS WHERE ID=" + IDFunction.ToString();
                // The same command object is reused, so from here on CommandText holds the SELECT
                // instead of the INSERT.
                functions.Add(myCommand.ExecuteScalar().ToString());

                myConnection.Close();

                if (traceActive)
                {
                    // myCommand.CommandText is the name lookup at this point, so that SELECT is
                    // the statement recorded in the trace.
                    SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.INSERT, myCommand.CommandText, "Added function ID = " + IDFunction.ToString() + " to level protection " + description1040);
                }

                retVal = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null) { bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "AddFunctionByID", ex.Message); }
                retVal = false;
            }
            finally
            {
                // Close connection!
                if (myConnection != null && myConnection.State != System.Data.ConnectionState.Closed) { myConnection.Close(); }
            }

            return retVal;
        }

        /// <summary>
        /// This method remove a function to the level of the database
        /// </summary>
        /// <param name="IDFunction"></param>
        /// <param name="CurrentUsernameEdit"></param>
        public bool RemoveFunctionByID(int IDFunction, string CurrentUsernameEdit)
        {
            // Deletes first, then looks up the name to drop it from the list. If the FUNCTIONS row
            // is missing, the null scalar throws after the delete has run and false is returned.
            bool retVal = false;

            SqlConnection myConnection = new SqlConnection();

            try
            {
                // Create connection
                myConnection.ConnectionString = connectionString;

                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;

                myConnection.Open();

                myCommand.CommandText = "DELETE FROM [LEVELS_FUNCTIONS] WHERE [ID_FUNCTION]=" + IDFunction.ToString() + " AND [ID_LEVEL]=" + fi.ToString() + ";";
                myCommand.ExecuteNonQuery();

                string functionDescr;

                myCommand.CommandText = "SELECT NAME FROM FUNCTIONS WHERE ID=" + IDFunction.ToString();
                // ExecuteScalar returns the first NAME found, and only the first matching list
                // entry is removed.
                functionDescr = myCommand.ExecuteScalar().ToString();
                if (functions.Contains(functionDescr)) { functions.Remove(functionDescr); }

                myConnection.Close();

                if (traceActive)
                {
                    // As in AddFunctionByID, the recorded command text is the name-lookup SELECT,
                    // not the DELETE.
                    SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.DELETE, myCommand.CommandText, "Removed function ID = " + IDFunction.ToString() + " from level protection " + description1040);
                }

                retVal = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null) { bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "RemoveFunctionByID", ex.Message); }
                retVal = false;
            }
            finally
            {
                // Close connection!
                if (myConnection != null && myConnection.State != System.Data.ConnectionState.Closed) { myConnection.Close(); }
            }

            return retVal;
        }


    } // Final Class
} // Final Namespace
