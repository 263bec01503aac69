/*
 * Persists one row of BIGLOGIC_SCENARIO_TRUE: a logic id, a scenario id and an execution delay.
 * SaveChanges requires both ids to be non-negative. It then inserts when fi is -1 and reads back
 * the new identity, or updates the row matched by fi only when GetSaveChangesTraceNotes reports a
 * change. UpdatePreviousValues then records the saved values as the new baseline. When traceActive
 * is set, inserts, updates and deletes are each recorded through SaveTrace. Delete works on the id
 * pair rather than on fi.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Shared.Classes;

namespace BIG.Database.Classes
{
    /// <summary>
    /// With ClassInterfaceType.None, COM clients reach this object through IBIGLogicScenarioTrueDB
    /// rather than a generated class interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGLogicScenarioTrueDB : BIGAbstractClassDB, IBIGLogicScenarioTrueDB
    {
        private int idBigLogic;
        private int idScenario;
        private int executionDelay;

        /// <summary>
        /// Baseline copies of the three persisted fields, compared by GetSaveChangesTraceNotes to
        /// detect edits.
        /// </summary>
        private int previous_idBigLogic;
        private int previous_idScenario;
        private int previous_executionDelay;

        /// <summary>
        /// These names and descriptions have no snapshot and are not written by SaveChanges or
        /// Delete.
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
        /// The first two constructors forward to the base and leave the ids and delay at 0.
        /// </summary>
        public BIGLogicScenarioTrueDB() : base()
        { }

        public BIGLogicScenarioTrueDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        { }

        public BIGLogicScenarioTrueDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
            // Sets the delay explicitly to zero, the same value the field already holds by
            // default.
            executionDelay = 0;
        }
        /// <summary>
        /// SaveChanges calls this after a completed write or a save with nothing to do, so the next
        /// comparison starts from the stored values.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            this.previous_idBigLogic = idBigLogic;
            this.previous_idScenario = idScenario;
            this.previous_executionDelay = executionDelay;
        }

        /// <summary>
        /// Returns only the changed fields, which is what SaveChanges needs to decide whether an
        /// UPDATE is required.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// When bTraceAll is true, the three fields are listed even if they are unchanged, as the
        /// insert and delete traces need. Exceptions are logged, and the partial text built so far
        /// is returned rather than thrown. For example, changing executionDelay from 0 to 5 with
        /// bTraceAll false gives a single EXECUTION_DELAY entry with 0 and 5.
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
            tableName = "BIGLOGIC_SCENARIO_TRUE";
        }

        /// <summary>
        /// Uses one connection per call and closes it in finally. Returns true for an insert, for
        /// an update affecting at least one row, or when nothing changed. An exception, or a
        /// negative id, gives false, and only an exception fills ExceptionMessage.
        /// </summary>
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

                // A negative id in either field skips all database work and leaves the snapshot
                // unchanged. Since both fields default to 0, an object with unset ids passes this
                // check.
                if (idBigLogic > -1 && idScenario > -1)
                {
                    if (fi == -1)
                    {
                        // SET NOCOUNT ON leaves the SCOPE_IDENTITY select as the value
                        // ExecuteScalar reads. The user name goes through the @USERNAME parameter,
                        // and the row time comes from the server's GETDATE().
                        cmd.CommandText = "SET NOCOUNT ON; INSERT INTO BIGLOGIC_SCENARIO_TRUE (ID_BIGLOGIC, ID_SCENARIO, EXECUTION_DELAY, USERNAME, [TIMESTAMP])VALUES(" + idBigLogic + ", " + idScenario + ", " + executionDelay + ", @USERNAME, GETDATE()) SELECT SCOPE_IDENTITY() AS ANAID;";
                        cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                        // Storing the new identity in fi sends the next SaveChanges on this object
                        // down the UPDATE path.
                        fi = Convert.ToInt32(cmd.ExecuteScalar());
                        saved = true;
                        if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.INSERT, cmd.CommandText, "New record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));

                    }
                    else
                    {
                        // Its emptiness decides whether the UPDATE runs, and the same text is
                        // reused as the UPDATE trace.
                        string TraceNotes = GetSaveChangesTraceNotes();

                        if (TraceNotes.Length > 0)
                        {
                            cmd.CommandText = "UPDATE BIGLOGIC_SCENARIO_TRUE SET ID_BIGLOGIC=" + idBigLogic + ", ID_SCENARIO=" + idScenario + ", EXECUTION_DELAY=" + executionDelay + ", USERNAME = @USERNAME, [TIMESTAMP] = GETDATE()";

                            // The row is located by fi, so the two ids in the SET clause can move
                            // it to a different pair.
                            cmd.CommandText = cmd.CommandText + " WHERE ID=" + fi + ";";
                            cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                            saved = cmd.ExecuteNonQuery() > 0;
                            if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.UPDATE, cmd.CommandText, TraceNotes);

                        }
                        else
                            saved = true;
                    }
                    // Runs only inside the id check and after the database work completes without
                    // an exception.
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
        /// Deletes every row whose pair matches the current IDBigLogic and IDScenario. The trace
        /// note uses fi before it is reset to -1, and that reset makes a later SaveChanges insert a
        /// fresh row. Errors are logged through bigLogger when one is set and reported only as a
        /// false return.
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

                cmd.CommandText = "DELETE FROM BIGLOGIC_SCENARIO_TRUE WHERE ID_BIGLOGIC=" + idBigLogic + " AND ID_SCENARIO=" + idScenario + ";";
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
