/*
 * Stores one BIGLOGIC_SCHEDULE row: a per-weekday active flag and time string for an idBigLogic
 * value within an environment. Property setters fill the current fields, and SaveChanges inserts
 * when fi is -1 and updates otherwise. Delete removes the row and sets fi back to -1. Every
 * persisted field has a previous_ twin: GetSaveChangesTraceNotes compares the pairs to decide
 * whether an update is needed and to build trace text, and UpdatePreviousValues re-syncs them
 * after each save that throws nothing. Each insert also makes sure a Schedulation tree folder
 * exists and creates LastExecution and Active variable addresses keyed by the logic id.
 */
using System;

namespace BIG.Database.Classes
{
    /// <summary>
    /// COM-visible with ClassInterfaceType.None, so no class interface is generated and COM clients
    /// reach the object through IBIGLogicScheduleDB.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGLogicScheduleDB: BIGAbstractClassDB, IBIGLogicScheduleDB
    {
        #region Member Variables

        /// <summary>
        /// Written to ID_BIGLOGIC, and on insert also used to build the Schedulation variable
        /// address paths and passed to the tree-folder lookup.
        /// </summary>
        private int idBigLogic;
        private bool activeOnMonday;
        private bool activeOnTuesday;
        private bool activeOnWednesday;
        private bool activeOnThursday;
        private bool activeOnFriday;
        private bool activeOnSaturday;
        private bool activeOnSunday;
        /// <summary>
        /// Time strings start as "00:00" and travel as SQL parameters, while the flags above start
        /// false, so a new object is inactive on every day.
        /// </summary>
        private string mondayTime = "00:00";
        private string tuesdayTime = "00:00";
        private string wednesdayTime = "00:00";
        private string thursdayTime = "00:00";
        private string fridayTime = "00:00";
        private string saturdayTime = "00:00";
        private string sundayTime = "00:00";
        private int idEnvironment;

        /// <summary>
        /// Snapshot of the values as of the last UpdatePreviousValues call. The defaults match the
        /// current fields, so a freshly constructed object shows no differences until a property is
        /// changed.
        /// </summary>
        private int previous_idBigLogic;
        private bool previous_activeOnMonday;
        private bool previous_activeOnTuesday;
        private bool previous_activeOnWednesday;
        private bool previous_activeOnThursday;
        private bool previous_activeOnFriday;
        private bool previous_activeOnSaturday;
        private bool previous_activeOnSunday;
        private string previous_mondayTime = "00:00";
        private string previous_tuesdayTime = "00:00";
        private string previous_wednesdayTime = "00:00";
        private string previous_thursdayTime = "00:00";
        private string previous_fridayTime = "00:00";
        private string previous_saturdayTime = "00:00";
        private string previous_sundayTime = "00:00";
        private int previous_idEnvironment;

        #endregion

        #region Properties

        public int IDBigLogic
        {
            get{ return idBigLogic; } 
            set { idBigLogic = value; }
        }

        public bool ActiveOnMonday
        {
            get { return activeOnMonday; } 
            set { activeOnMonday = value; }
        }

        public bool ActiveOnTuesday
        {
            get { return activeOnTuesday; } 
            set { activeOnTuesday = value; }
        }

        public bool ActiveOnWednesday
        {
            get { return activeOnWednesday; } 
            set { activeOnWednesday = value; }
        }

        public bool ActiveOnThursday
        {
            get { return activeOnThursday; } 
            set { activeOnThursday = value; }
        }

        public bool ActiveOnFriday
        {
            get { return activeOnFriday; } 
            set { activeOnFriday = value; }
        }

        public bool ActiveOnSaturday
        {
            get { return activeOnSaturday; } 
            set { activeOnSaturday = value; }
        }

        public bool ActiveOnSunday
        {
            get { return activeOnSunday; } 
            set { activeOnSunday = value; }
        }

        /// <summary>
        /// The setter passes the incoming value through DelphiValueToString before storing it,
        /// while the getter returns the stored string unchanged; every day-time property follows
        /// this pattern.
        /// </summary>
        public string MondayTime
        {
            get { return mondayTime; } 
            set { this.mondayTime = BIG.Static.Conversion.DelphiValueToString(value); }
        }

        public string TuesdayTime
        {
            get { return tuesdayTime; } 
            set { this.tuesdayTime = BIG.Static.Conversion.DelphiValueToString(value); }
        }

        public string WednesdayTime
        {
            get { return wednesdayTime; } 
            set { this.wednesdayTime = BIG.Static.Conversion.DelphiValueToString(value); }
        }

        public string ThursdayTime
        {
            get { return thursdayTime; } 
            set { this.thursdayTime = BIG.Static.Conversion.DelphiValueToString(value); }
        }

        public string FridayTime
        {
            get { return fridayTime; } 
            set { this.fridayTime = BIG.Static.Conversion.DelphiValueToString(value); }
        }

        public string SaturdayTime
        {
            get { return saturdayTime; } 
            set { this.saturdayTime = BIG.Static.Conversion.DelphiValueToString(value); }
        }

        public string SundayTime
        {
            get { return sundayTime; } 
            set { this.sundayTime = BIG.Static.Conversion.DelphiValueToString(value); }
        }

        public int IDEnvironment
        {
            get{ return idEnvironment; } 
            set { idEnvironment = value; }
        }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// The parameterless form relies on the base parameterless constructor; the other two
        /// forward the connection string and trace flag, and optionally a logger by reference.
        /// </summary>
        public BIGLogicScheduleDB() { }
        public BIGLogicScheduleDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive) { }
        public BIGLogicScheduleDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive) { }
        #endregion

        #region Override Methods

        /// <summary>
        /// Copies all sixteen persisted fields into their previous_ twins, so later change
        /// detection compares against this state. SaveChanges calls it at the end of a successful
        /// insert or update.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_idBigLogic = idBigLogic;
            previous_activeOnMonday = activeOnMonday;
            previous_mondayTime = mondayTime;
            previous_activeOnFriday = activeOnFriday;
            previous_fridayTime = fridayTime;
            previous_activeOnSaturday = activeOnSaturday;
            previous_saturdayTime = saturdayTime;
            previous_activeOnSunday = activeOnSunday;
            previous_sundayTime = sundayTime;
            previous_activeOnThursday = activeOnThursday;
            previous_thursdayTime = thursdayTime;
            previous_activeOnTuesday = activeOnTuesday;
            previous_tuesdayTime = tuesdayTime;
            previous_activeOnWednesday = activeOnWednesday;
            previous_wednesdayTime = wednesdayTime;
            previous_idEnvironment = idEnvironment;
        }

        /// <summary>
        /// Change-only form, used by the update path to decide whether any SQL is needed.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }
        /// <summary>
        /// Calls AddDifferenceToTraceNote for every field when bTraceAll is true, or only where the
        /// current value differs from its snapshot. With bTraceAll false and nothing changed, the
        /// result is the empty string, and SaveChanges reads that as nothing to update. An
        /// exception is logged and the note built so far is returned.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string note = "";
            try
            {
                if (bTraceAll || previous_idBigLogic != idBigLogic) AddDifferenceToTraceNote("ID_BIGLOGIC", previous_idBigLogic, idBigLogic, ref note);
                if (bTraceAll || previous_activeOnMonday != activeOnMonday) AddDifferenceToTraceNote("ActiveOnMonday", previous_activeOnMonday, activeOnMonday, ref note);
                if (bTraceAll || previous_mondayTime != mondayTime) AddDifferenceToTraceNote("MondayTime", previous_mondayTime, mondayTime, ref note);
                if (bTraceAll || previous_activeOnFriday != activeOnFriday) AddDifferenceToTraceNote("ActiveOnFriday", previous_activeOnFriday, activeOnFriday, ref note);
                if (bTraceAll || previous_fridayTime != fridayTime) AddDifferenceToTraceNote("FridayTime", previous_fridayTime, fridayTime, ref note);
                if (bTraceAll || previous_activeOnSaturday != activeOnSaturday) AddDifferenceToTraceNote("ActiveOnSaturday", previous_activeOnSaturday, activeOnSaturday, ref note);
                if (bTraceAll || previous_saturdayTime != saturdayTime) AddDifferenceToTraceNote("SaturdayTime", previous_saturdayTime, saturdayTime, ref note);
                if (bTraceAll || previous_activeOnSunday != activeOnSunday) AddDifferenceToTraceNote("ActiveOnSunday", previous_activeOnSunday, activeOnSunday, ref note);
                if (bTraceAll || previous_sundayTime != sundayTime) AddDifferenceToTraceNote("SundayTime", previous_sundayTime, sundayTime, ref note);
                if (bTraceAll || previous_activeOnThursday != activeOnThursday) AddDifferenceToTraceNote("[ActiveOnThursday]", previous_activeOnThursday, activeOnThursday, ref note);
                if (bTraceAll || previous_thursdayTime != thursdayTime) AddDifferenceToTraceNote("ThursdayTime", previous_thursdayTime, thursdayTime, ref note);
                if (bTraceAll || previous_activeOnTuesday != activeOnTuesday) AddDifferenceToTraceNote("ActiveOnTuesday", previous_activeOnTuesday, activeOnTuesday, ref note);
                if (bTraceAll || previous_tuesdayTime != tuesdayTime) AddDifferenceToTraceNote("TuesdayTime", previous_tuesdayTime, tuesdayTime, ref note);
                if (bTraceAll || previous_activeOnWednesday != activeOnWednesday) AddDifferenceToTraceNote("ActiveOnWednesday", previous_activeOnWednesday, activeOnWednesday, ref note);
                if (bTraceAll || previous_wednesdayTime != wednesdayTime) AddDifferenceToTraceNote("WednesdayTime", previous_wednesdayTime, wednesdayTime, ref note);
                if (bTraceAll || previous_idEnvironment != idEnvironment) AddDifferenceToTraceNote("IDEnvironment", previous_idEnvironment, idEnvironment, ref note);
            }
            catch(Exception exc)
            {
                if(bigLogger != null)
                    bigLogger.Log( global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetSaveChangesTraceNotes", exc.Message);
            }
            return note;
        }

        /// <summary>
        /// Fixes the trace area, section, category and subcategory for this record type and sets
        /// fj.
        /// </summary>
        protected override void SetTraceDetails()
        {
            this.traceArea = BIG.Static.Enum.BlackBox.Area.Area_5;
            this.traceSection = BIG.Static.Enum.BlackBox.Section.Section_501;
            this.traceCategory = BIG.Static.Enum.BlackBox.Category.Category_0;
            this.traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.SubCategory_0;
            fj = "BIGLOGIC_SCHEDULE";
        }

        /// <summary>
        /// Binds the seven day times and the user name, turning a null into DBNull.Value so the
        /// column gets SQL NULL. Each SaveChanges path calls this once, so the parameter names are
        /// never added twice to the command.
        /// </summary>
        private void AddScheduleParameters(System.Data.SqlClient.SqlCommand sqlCmd, string CurrentUsernameEdit)
        {
            sqlCmd.Parameters.AddWithValue("@MondayTime", (object)mondayTime ?? DBNull.Value);
            sqlCmd.Parameters.AddWithValue("@TuesdayTime", (object)tuesdayTime ?? DBNull.Value);
            sqlCmd.Parameters.AddWithValue("@WednesdayTime", (object)wednesdayTime ?? DBNull.Value);
            sqlCmd.Parameters.AddWithValue("@ThursdayTime", (object)thursdayTime ?? DBNull.Value);
            sqlCmd.Parameters.AddWithValue("@FridayTime", (object)fridayTime ?? DBNull.Value);
            sqlCmd.Parameters.AddWithValue("@SaturdayTime", (object)saturdayTime ?? DBNull.Value);
            sqlCmd.Parameters.AddWithValue("@SundayTime", (object)sundayTime ?? DBNull.Value);
            // The user name arrives as a raw argument rather than through a property setter, so it
            // is passed through DelphiValueToString here.
            sqlCmd.Parameters.AddWithValue("@UserName", (object)BIG.Static.Conversion.DelphiValueToString(CurrentUsernameEdit) ?? DBNull.Value);
        }

        /// <summary>
        /// Returns true for an insert that completes, for an update that affected at least one row,
        /// or when nothing changed. Any exception is logged, copied into ExceptionMessage and makes
        /// the result false. One command object is reused for every statement on the insert path.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bRet = false;
            System.Data.SqlClient.SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection();
            ExceptionMessage = "";
            try
            {
                sqlConn.ConnectionString = connectionString;
                System.Data.SqlClient.SqlCommand sqlCmd = new System.Data.SqlClient.SqlCommand();
                sqlCmd.Connection = sqlConn;
                sqlCmd.CommandType = System.Data.CommandType.Text;
                sqlConn.Open();

                // fi equal to -1 selects the insert path; any other value is used as the ID of an
                // existing row.
                if (fi == -1)//Insert
                {
                    // Flags and ids are concatenated into the text, and the times and user name
                    // are bound as parameters. SET NOCOUNT ON suppresses the row-count message,
                    // and the trailing SELECT SCOPE_IDENTITY() returns the new identity as the
                    // scalar result.
                    sqlCmd.CommandText = "SET NOCOUNT ON; INSERT INTO BIGLOGIC_SCHEDULE " +
                        "([ID_BIGLOGIC],[ActiveOnMonday],[MondayTime],[ActiveOnTuesday],[TuesdayTime],[ActiveOnWednesday],[WednesdayTime],[ActiveOnThursday],[ThursdayTime],[ActiveOnFriday],[FridayTime],[ActiveOnSaturday],[SaturdayTime],[ActiveOnSunday],[SundayTime],[UserName],[TimeStamp], ID_ENVIRONMENT) " +
                        "VALUES (" + idBigLogic.ToString() + "," + BIG.Static.Conversion.GetBitFromBoolean(activeOnMonday).ToString() + ",@MondayTime," + BIG.Static.Conversion.GetBitFromBoolean(activeOnTuesday).ToString() + ",@TuesdayTime" +
                        "," + BIG.Static.Conversion.GetBitFromBoolean(activeOnWednesday).ToString() + ",@WednesdayTime," + BIG.Static.Conversion.GetBitFromBoolean(activeOnThursday).ToString() + ",@ThursdayTime" +
                        "," + BIG.Static.Conversion.GetBitFromBoolean(activeOnFriday).ToString() + ",@FridayTime," + BIG.Static.Conversion.GetBitFromBoolean(activeOnSaturday).ToString() + ",@SaturdayTime" +
                        "," + BIG.Static.Conversion.GetBitFromBoolean(activeOnSunday).ToString() + ",@SundayTime,@UserName, GETDATE()," + idEnvironment.ToString() + ") " +
                        "SELECT SCOPE_IDENTITY() AS ANAID;";
                    AddScheduleParameters(sqlCmd, CurrentUsernameEdit);
                    // The numeric identity becomes fi, so from here on the object refers to the
                    // stored row. bRet is already true, but an exception in the tree and variable
                    // steps below still ends in the catch and returns false.
                    fi = Convert.ToInt32(sqlCmd.ExecuteScalar());
                    bRet = true;

                    //Inserisco la schedulazione
                    sqlCmd.CommandText = "SELECT ISNULL(ID, -1) FROM TREENODES WHERE NODE_NAME = 'Schedulation'";
                    // Convert.ToInt32 of a null scalar yields 0. A missing Schedulation node
                    // therefore gives 0, and a row whose ID is NULL gives -1; the check below
                    // handles both.
                    int folderId = Convert.ToInt32(sqlCmd.ExecuteScalar());
                    if (folderId <= 0)
                    {
                        // Creates the Schedulation folder node with the fixed instance GUID and
                        // reads back its identity as folderId.
                        sqlCmd.CommandText = "SET NOCOUNT ON; INSERT INTO TREENODES (INSTANCEGUID, NODE_NAME, HANDLE, USERNAME, TIMESTAMP, FULL_NAME, ISVARIABLE) " +
                                             "VALUES ('22222222-2222-2222-2222-222222222222','Schedulation',-6,@TreeUserName, GETDATE(), 'Schedulation', 1) " +
                                             " SELECT SCOPE_IDENTITY() AS ANAID;";
                        // Uses the object's usernameEdit field, not the CurrentUsernameEdit
                        // argument. The parameter is added to the same command, which still
                        // carries the schedule parameters.
                        sqlCmd.Parameters.AddWithValue("@TreeUserName", (object)usernameEdit ?? DBNull.Value);
                        folderId = Convert.ToInt32(sqlCmd.ExecuteScalar());
                    }
                    // The helper receives the connection string and a false trace flag, not
                    // sqlConn.
                    BIGQuery bigQuery = new BIGQuery(ref bigLogger, connectionString, false);
                    // The returned node id becomes the parent folder of both variable addresses
                    // created below; idBigLogic is passed for both of the last two arguments as
                    // given.
                    int nodeFolderId = bigQuery.GetVariablesFolderTreeNodeID("Nuova schedulazione", "Schedulation.Nuova schedulazione", folderId, idBigLogic, idBigLogic);

                    BIGDeviceKindDB deviceKindOnOff = null;
                    BIGDeviceKindDB deviceKindDateTime = null;
                    System.Collections.Generic.List<BIGDeviceKindDB> deviceKindList;                
                    // Looks up the On - Off device kind among SkVariables gateway kinds and keeps
                    // the first match in the returned list. Its ID is the kind of the Active
                    // variable.
                    if (bigQuery.GetDeviceKindByWhereClause("[GATEWAY_KIND]=" + ((int)global::BIG.Static.Enum.GatewayKind.SkVariables).ToString() + " AND Name = 'On - Off'", out deviceKindList))
                    {
                        deviceKindOnOff = deviceKindList[0];
                    }
                    // Same lookup for the DateTime data format, whose ID is the kind of the
                    // LastExecution variable. Both lookups must have succeeded before the creation
                    // calls below read .ID.
                    if (bigQuery.GetDeviceKindByWhereClause("[GATEWAY_KIND]=" + ((int)global::BIG.Static.Enum.GatewayKind.SkVariables).ToString() + " AND GATEWAYDATAFORMAT = 'DateTime'", out deviceKindList))
                    {
                        deviceKindDateTime = deviceKindList[0];
                    }                
                    BIGAddressDB Address;
                    // Paths are built from the logic id: idBigLogic 42 gives
                    // Schedulation/42/LastExecution. The existence check keeps a second insert for
                    // the same logic id from creating a duplicate variable.
                    if (!bigQuery.GetAddressByInstanceGUIDAndAddress("Schedulation/" + idBigLogic.ToString() + "/LastExecution", "22222222-2222-2222-2222-222222222222", out Address))
                    {
                        bigQuery.CreateVariableAddress("Schedulation", idBigLogic.ToString(), "LastExecution", "LastExecution", deviceKindDateTime.ID, "22222222-2222-2222-2222-222222222222", true, nodeFolderId, "Schedulation.Nuova schedulazione", true);
                    }

                    BIGAddressDB Address2;
                    // Same pattern for Schedulation/42/Active, using the On - Off kind and false
                    // instead of true as the final argument.
                    if (!bigQuery.GetAddressByInstanceGUIDAndAddress("Schedulation/" + idBigLogic.ToString() + "/Active", "22222222-2222-2222-2222-222222222222", out Address2))
                    {
                        bigQuery.CreateVariableAddress("Schedulation", idBigLogic.ToString(), "Active", "Active", deviceKindOnOff.ID, "22222222-2222-2222-2222-222222222222", true, nodeFolderId, "Schedulation.Nuova schedulazione", false);
                    }

                    // sqlCmd.CommandText now holds the last tree-node statement executed, not the
                    // schedule INSERT, and that text is what goes to the trace. The note lists
                    // every field because bTraceAll is true.
                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Action_1, sqlCmd.CommandText, "New record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                }
                else //Update
                {
                    //Guardo se ho da fare update
                    string noteUpdate = GetSaveChangesTraceNotes();
                    // An empty note means no field differs from its snapshot, so no UPDATE is sent
                    // and the save still counts as successful.
                    if (noteUpdate.Length > 0)
                    {
                        // Same split as the insert: flags and ids inline, times and user name as
                        // parameters. TIMESTAMP is set server-side with GETDATE(), and the row is
                        // matched on fi.
                        sqlCmd.CommandText = "UPDATE BIGLOGIC_SCHEDULE SET " +
                            "ID_BIGLOGIC=" + idBigLogic.ToString() +
                            ",ActiveOnMonday=" + BIG.Static.Conversion.GetBitFromBoolean(activeOnMonday).ToString() +
                            ",MondayTime=@MondayTime" +
                            ",ActiveOnTuesday=" + BIG.Static.Conversion.GetBitFromBoolean(activeOnTuesday).ToString() +
                            ",TuesdayTime=@TuesdayTime" +
                            ",ActiveOnWednesday=" + BIG.Static.Conversion.GetBitFromBoolean(activeOnWednesday).ToString() +
                            ",WednesdayTime=@WednesdayTime" +
                            ",ActiveOnThursday=" + BIG.Static.Conversion.GetBitFromBoolean(activeOnThursday).ToString() +
                            ",ThursdayTime=@ThursdayTime" +
                            ",ActiveOnFriday=" + BIG.Static.Conversion.GetBitFromBoolean(activeOnFriday).ToString() +
                            ",FridayTime=@FridayTime" +
                            ",ActiveOnSaturday=" + BIG.Static.Conversion.GetBitFromBoolean(activeOnSaturday).ToString() +
                            ",SaturdayTime=@SaturdayTime" +
                            ",ActiveOnSunday=" + BIG.Static.Conversion.GetBitFromBoolean(activeOnSunday).ToString() +
                            ",SundayTime=@SundayTime" +
                            ",USERNAME = @UserName" +
                            ", [TIMESTAMP] = GETDATE(), ID_ENVIRONMENT = " + idEnvironment.ToString() +
                            " WHERE ID=" + fi.ToString() + ";";
                        AddScheduleParameters(sqlCmd, CurrentUsernameEdit);

                        // Zero affected rows, for example when no row has this ID, gives false but
                        // still falls through to UpdatePreviousValues.
                        bRet = sqlCmd.ExecuteNonQuery() > 0;
                        if (traceActive)
                            SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Action_2, sqlCmd.CommandText, noteUpdate);
                    }
                    else
                    {
                        bRet = true;
                    }
                }
                // Reached only without an exception. After a failed save the snapshot keeps the
                // old values, so the next call sees the same differences again.
                UpdatePreviousValues();
            }
            catch (System.Exception exc)
            {
                //Log
                if (bigLogger != null)
                    bigLogger.Log( global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", exc.Message);

                ExceptionMessage = exc.Message;
                bRet = false;
            }
            finally
            {
                // The connection is opened inside the try, so it may never have opened; Close is
                // called only when the state is not Closed.
                if (sqlConn != null && sqlConn.State != System.Data.ConnectionState.Closed)
                {
                    sqlConn.Close();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Deletes the row whose ID is fi and returns true once the DELETE runs, whether or not a
        /// row matched. On an exception it logs and returns false, and fi keeps its value.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bRet = false;
            System.Data.SqlClient.SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection();
            try
            {
                sqlConn.ConnectionString = connectionString;
                System.Data.SqlClient.SqlCommand sqlCmd = new System.Data.SqlClient.SqlCommand();
                sqlCmd.Connection = sqlConn;
                sqlCmd.CommandType = System.Data.CommandType.Text;
                sqlConn.Open();

                sqlCmd.CommandText = "DELETE FROM BIGLOGIC_SCHEDULE WHERE ID=" + fi.ToString() + ";";
                sqlCmd.ExecuteNonQuery();
                // Tracing happens before fi is reset, so the note still carries the removed ID and
                // a full listing of the field values.
                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Action_3, sqlCmd.CommandText, "Removed record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));

                //Reset the id
                this.fi = -1;

                bRet = true;
            }
            catch (System.Exception e)
            {
                //Log
                if (bigLogger != null)
                    bigLogger.Log( global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", e.Message);
                bRet = false;
            }
            finally
            {
                if (sqlConn != null && sqlConn.State != System.Data.ConnectionState.Closed)
                {
                    sqlConn.Close();
                }
            }
            return bRet;
        }

        #endregion
    }
}
