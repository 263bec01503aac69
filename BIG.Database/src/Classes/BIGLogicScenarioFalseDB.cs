/*
 * Persists one row of BIGLOGIC_SCENARIO_FALSE, which holds a logic id, a scenario id and an
 * execution delay. UpdatePreviousValues snapshots these three values, and GetSaveChangesTraceNotes
 * describes how they differ from the snapshot, or lists all three on request. SaveChanges inserts
 * when fi is -1 and otherwise updates only if something changed, writing a trace entry through
 * SaveTrace when traceActive is set. Delete removes rows by the id pair and resets fi to -1.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using BIG.Shared.Classes;

namespace BIG.Database.Classes
{
    /// <summary>
    /// The class is COM-visible without a generated class interface, so COM callers go through
    /// IBIGLogicScenarioFalseDB.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGLogicScenarioFalseDB : BIGAbstractClassDB, IBIGLogicScenarioFalseDB
    {
        private int idBigLogic;
        private int idScenario;
        private int executionDelay;

        /// <summary>
        /// This snapshot of the three persisted fields is set only by UpdatePreviousValues and read
        /// by GetSaveChangesTraceNotes.
        /// </summary>
        private int previous_idBigLogic;
        private int previous_idScenario;
        private int previous_executionDelay;

        /// <summary>
        /// These three descriptive strings have no snapshot and are not written by SaveChanges or
        /// Delete. Only the two ids and executionDelay reach the table.
        /// </summary>
        private string scenarioName = "";
        private string scenarioDescription = "";
        private string logicDescription = "";


        public int IDBigLogic
        {
            get { return idBigLogic; }
            set { idBigLogic = value; }
        }

        public int IDScenario
        {
            get { return idScenario; }
            set { idScenario = value; }
        }

        public int ExecutionDelay
        {
            get { return executionDelay; }
            set { executionDelay = value; }
        }

        public string ScenarioName
        {
            get { return scenarioName; }
            set { scenarioName = value; }
        }

        public string ScenarioDescription
        {
            get { return scenarioDescription; }
            set { scenarioDescription = value; }
        }

        public string LogicDescription
        {
            get { return logicDescription; }
            set { logicDescription = value; }
        }

        /// <summary>
        /// All three constructors forward to the matching base constructor and leave the ids and
        /// delay at their default of 0.
        /// </summary>
        public BIGLogicScenarioFalseDB() : base()
        { }

        public BIGLogicScenarioFalseDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        { }

        public BIGLogicScenarioFalseDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        { }

        public override void UpdatePreviousValues()
        {
            this.previous_idBigLogic = idBigLogic;
            this.previous_idScenario = idScenario;
            this.previous_executionDelay = executionDelay;
        }

        /// <summary>
        /// Traces only the fields that changed. The bool overload below lets the INSERT and DELETE
        /// traces list every field instead.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// With bTraceAll true, all three fields are added with their snapshot and current values,
        /// even when they are equal. Any exception from AddDifferenceToTraceNote is logged and the
        /// text built so far is returned. For example, with a snapshot idScenario of 3, a current
        /// value of 7 and bTraceAll false, the result is a single ID_SCENARIO entry with 3 and 7.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string traceNotes = "";

            try
            {
                if (bTraceAll || (previous_idBigLogic != idBigLogic)) AddDifferenceToTraceNote("ID_BIGLOGIC", previous_idBigLogic, idBigLogic, ref traceNotes);
                if (bTraceAll || (previous_idScenario != idScenario)) AddDifferenceToTraceNote("ID_SCENARIO", previous_idScenario, idScenario, ref traceNotes);
                if (bTraceAll || (previous_executionDelay != executionDelay)) AddDifferenceToTraceNote("EXECUTION_DELAY", previous_executionDelay, executionDelay, ref traceNotes);
            }
            catch (Exception ex)
            {
                if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }

            return traceNotes;
        }

        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.SCE;
            traceSection = BIG.Static.Enum.BlackBox.Section.SCE_SCENARIO;
            traceCategory = BIG.Static.Enum.BlackBox.Category.Database;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.DBGeneric;
            tableName = "BIGLOGIC_SCENARIO_FALSE";
        }

        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool saved = false;
            SqlConnection locDBConection = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                locDBConection.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = locDBConection;
                cmd.CommandType = CommandType.Text;
                locDBConection.Open();

                // Both ids must be 0 or greater. If either is negative, nothing is sent, the
                // method returns false with an empty ExceptionMessage and the snapshot stays as it
                // was. For example, IDScenario = -1 yields false without touching the database.
                if (idBigLogic > -1 && idScenario > -1)
                {
                    if (fi == -1)
                    {
                        // The ids and the delay are inlined as integers, while the user name is
                        // sent as the @USERNAME parameter, with null replaced by an empty string.
                        // The TIMESTAMP column takes the server's GETDATE().
                        cmd.CommandText = "SET NOCOUNT ON; INSERT INTO BIGLOGIC_SCENARIO_FALSE (ID_BIGLOGIC, ID_SCENARIO, EXECUTION_DELAY, USERNAME, [TIMESTAMP])VALUES(" + idBigLogic + ", " + idScenario + ", " + executionDelay + ", @USERNAME, GETDATE()) SELECT SCOPE_IDENTITY() AS ANAID;";
                        cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                        fi = Convert.ToInt32(cmd.ExecuteScalar());
                        saved = true;
                        // The trace compares all three fields against the snapshot taken before
                        // this save, because UpdatePreviousValues runs only afterwards. On a fresh
                        // object the snapshot values are 0.
                        if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.INSERT, cmd.CommandText, "New record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));

                    }
                    else
                    {
                        // Computed once: it is empty when nothing changed, in which case no
                        // statement runs, and otherwise it becomes the trace text for the UPDATE.
                        string TraceNotes = GetSaveChangesTraceNotes();

                        if (TraceNotes.Length > 0)
                        {
                            cmd.CommandText = "UPDATE BIGLOGIC_SCENARIO_FALSE SET ID_BIGLOGIC=" + idBigLogic + ", ID_SCENARIO=" + idScenario + ", EXECUTION_DELAY=" + executionDelay + ", USERNAME = @USERNAME, [TIMESTAMP] = GETDATE()";

                            // The row is matched by fi rather than by the id pair, so this UPDATE
                            // can change the pair itself.
                            cmd.CommandText = cmd.CommandText + " WHERE ID=" + fi + ";";
                            cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                            saved = cmd.ExecuteNonQuery() > 0;
                            // The trace is written whatever number of rows ExecuteNonQuery
                            // reports.
                            if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.UPDATE, cmd.CommandText, TraceNotes);

                        }
                        else
                            saved = true;
                    }

                    // Runs after an insert, an update or a save with nothing to do. It is skipped
                    // when the id check fails or an exception is thrown.
                    UpdatePreviousValues();
                }
            }
            catch (Exception ex)
            {
                if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                saved = false;
            }
            finally
            {
                if (locDBConection != null)
                {
                    if (locDBConection.State != ConnectionState.Closed)
                    {
                        locDBConection.Close();
                    }
                }
            }
            return saved;
        }

        /// <summary>
        /// Removes every row holding both the current IDBigLogic and IDScenario, whatever fi holds.
        /// The trace records fi before it is set to -1, and the -1 makes a later SaveChanges insert
        /// again. A failure is logged through bigLogger when one is set and returns false.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool deleted = false;
            SqlConnection locDBConection = new SqlConnection();

            try
            {
                locDBConection.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = locDBConection;
                cmd.CommandType = CommandType.Text;
                locDBConection.Open();

                cmd.CommandText = "DELETE FROM BIGLOGIC_SCENARIO_FALSE WHERE ID_BIGLOGIC=" + idBigLogic + " AND ID_SCENARIO=" + idScenario + ";";
                cmd.ExecuteNonQuery();
                if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.DELETE, cmd.CommandText, "Removed record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                fi = -1;
                deleted = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", ex.Message);

                deleted = false;
            }
            finally
            {
                if (locDBConection != null)
                {
                    if (locDBConection.State != ConnectionState.Closed)
                    {
                        locDBConection.Close();
                    }
                }
            }
            return deleted;
        }
    }
}
