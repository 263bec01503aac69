/*
 * Keeps one row of the SCENARIOS table in memory and writes it back, using the same previous-value
 * snapshot as the command class to decide whether an UPDATE is needed and what to trace. Inserting
 * a scenario also gives it a place in the variables tree through BIGQuery. It gets a folder under
 * the top "Scenarios" folder and four addresses, Execute, Stop, Synchro and Running, each created
 * only when missing. Renaming a stored scenario renames its tree folder. Delete clears the
 * scenario from related tables before removing its row, folder node and addresses.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Data.SqlClient;
using BIG.Static;
using BIG.Shared.Classes;

namespace BIG.Database.Classes
{
    /// <summary>
    /// With ClassInterfaceType.None no class interface is generated, so COM clients reach this
    /// class through IBIGScenarioDB.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGScenarioDB : BIGAbstractClassDB, IBIGScenarioDB
    {
        public BIGScenarioDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        public BIGScenarioDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }

        public BIGScenarioDB() : base()
        {
        }

        /// <summary>
        /// Lets the caller hand in an existing BIGQuery; the other constructors leave bigQuery
        /// null, and SaveChanges then creates one from ConnectionString on insert.
        /// </summary>
        public BIGScenarioDB(ref Logger BIGLogger, BIGQuery BIGQuery, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
            bigQuery = BIGQuery;
        }

        private string name = "";
        public string Name
        {
            get { return name; }
            set { name = Conversion.DelphiValueToString(value); }
        }

        private string description = "";
        public string Description
        {
            get { return description; }
            set { description = Conversion.DelphiValueToString(value); }
        }

        /// <summary>
        /// Sent as VarChar, while name and description go as NVarChar.
        /// </summary>
        private string txt = "";
        public string Txt
        {
            get { return txt; }
            set { txt = Conversion.DelphiValueToString(value); }
        }

        /// <summary>
        /// Running is written as its integer; Synchronized defaults to true and is stored through
        /// Conversion.GetBitFromBoolean.
        /// </summary>
        private int running = 0;
        public int Running
        {
            get { return running; }
            set { running = value; }
        }

        private bool synchronized = true;
        public bool Synchronized
        {
            get { return synchronized; }
            set { synchronized = value; }
        }


        /// <summary>
        /// Rounded seconds since LastRunningStartTimestamp; with the default DateTime.MinValue the
        /// span exceeds the int range and int.MaxValue is returned.
        /// </summary>
        public int SecondsFromLastRunningStart
        {
            get 
            {
                // Recomputed from DateTime.Now on every read; a timestamp in the future yields a
                // negative count.
                double seconds = (DateTime.Now - lastRunningStartTimestamp).TotalSeconds;
                return seconds >= int.MaxValue ? int.MaxValue : Convert.ToInt32(seconds);
            }
        }

        /// <summary>
        /// No SQL below writes this value; it only takes part in the snapshot and the trace, so
        /// changing it alone still triggers the UPDATE of the other columns and a fresh TIMESTAMP.
        /// </summary>
        private DateTime lastRunningStartTimestamp = DateTime.MinValue;
        public DateTime LastRunningStartTimestamp
        {
            get { return lastRunningStartTimestamp; }
            set { lastRunningStartTimestamp = value; }
        }

        /// <summary>
        /// Snapshot defaults equal the field defaults, so a new object whose properties were never
        /// set produces an empty note.
        /// </summary>
        private string previous_name = "";
        private string previous_description = "";
        private string previous_txt = "";
        private int previous_running = 0;
        private bool previous_synchronized = true;
        private DateTime previous_lastRunningStartTimestamp = DateTime.MinValue;

        /// <summary>
        /// Used only by the insert path to build the scenario's tree folder and addresses.
        /// </summary>
        private BIGQuery bigQuery;

        /// <summary>
        /// Copies the six value fields; id is not part of the snapshot.
        /// </summary>
        override public void UpdatePreviousValues()
        {
            previous_description = description;
            previous_txt = txt;
            previous_name = name;
            previous_running = running;
            previous_synchronized = synchronized;
            previous_lastRunningStartTimestamp = lastRunningStartTimestamp;
        }

        override protected string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Same rule as the command class: with bTraceAll every field is listed, otherwise only
        /// fields that differ from the snapshot.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string TraceNote = "";

            try
            {
                if(bTraceAll ||
                    previous_name != name)
                    AddDifferenceToTraceNote("NAME", previous_name, name, ref TraceNote);

                if(bTraceAll ||
                    previous_description != description)
                    AddDifferenceToTraceNote("DESCRIPTION", previous_description, description, ref TraceNote);

                if(bTraceAll ||
                    previous_txt != txt)
                    AddDifferenceToTraceNote("TXT", previous_txt, txt, ref TraceNote);

                if (bTraceAll ||
                    previous_running != running)
                    AddDifferenceToTraceNote("Running", previous_running, running, ref TraceNote);

                if (bTraceAll ||
                    previous_synchronized != synchronized)
                    AddDifferenceToTraceNote("Synchronized", previous_synchronized, synchronized, ref TraceNote);

                if (bTraceAll ||
                    previous_lastRunningStartTimestamp != lastRunningStartTimestamp)
                    AddDifferenceToTraceNote("LastRunningStartTimestamp", previous_lastRunningStartTimestamp, lastRunningStartTimestamp, ref TraceNote);

            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }

            return TraceNote;
        }

        override protected void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.Operational;
            traceSection = BIG.Static.Enum.BlackBox.Section.BIGLogic;
            traceCategory = BIG.Static.Enum.BlackBox.Category.None;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.None;
            traceTargetTable = "SCENARIOS"; ;
        }

        /// <summary>
        /// Example: name "Night", empty description and txt "x" give "Night||x".
        /// </summary>
        override protected string GetTraceKeywords()
        {
            return name + "|" + description + "|" + txt;
        }

        /// <summary>
        /// Returns true after an insert once the row and timestamp are stored, even when the tree
        /// setup was skipped for a missing BIGQuery or device kind, which is only logged at level
        /// 5. Any exception, including one from the BIGQuery calls after the INSERT, gives false
        /// with ExceptionMessage set while id already holds the new row.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool saveChangesResult = false;

            SqlConnection myConnection = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                myConnection.ConnectionString = this.connectionString;
                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = System.Data.CommandType.Text;
                myConnection.Open();

                if (this.id == -1)
                {
                    // The row's id comes back from SCOPE_IDENTITY and is needed by the tree setup
                    // below, which names addresses and the folder after it.
                    myCommand.CommandText = "SET NOCOUNT ON; INSERT INTO SCENARIOS (NAME,DESCRIPTION,TXT,USERNAME,TIMESTAMP,Running,Synchronized)" +
                        "VALUES(@NAME,@DESCRIPTION,@TXT,@USERNAME,GETDATE()," +
                        this.running.ToString() +
                        "," +
                        Conversion.GetBitFromBoolean(this.synchronized).ToString() +
                        ")SELECT SCOPE_IDENTITY() AS ANAID;";
                    myCommand.Parameters.Add("@NAME", System.Data.SqlDbType.NVarChar).Value = this.name;
                    myCommand.Parameters.Add("@DESCRIPTION", System.Data.SqlDbType.NVarChar).Value = this.description;
                    myCommand.Parameters.Add("@TXT", System.Data.SqlDbType.VarChar).Value = this.txt;
                    myCommand.Parameters.Add("@USERNAME", System.Data.SqlDbType.VarChar).Value = CurrentUsernameEdit;
                    this.id = Convert.ToInt32(myCommand.ExecuteScalar());
                    if (traceActive)
                        this.SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Creation, myCommand.CommandText, "New record ID = " + this.id.ToString() + " " + this.GetSaveChangesTraceNotes(true));

                    myCommand.CommandText = "SELECT TIMESTAMP FROM SCENARIOS WHERE ID=" + this.id.ToString();

                    this.timeStamp = Convert.ToDateTime(myCommand.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                    this.usernameEdit = CurrentUsernameEdit;

                    // Created on first insert when none was supplied and kept in the field for
                    // later inserts.
                    if (bigQuery == null)
                        bigQuery = new BIGQuery(ConnectionString);

                    if (bigQuery != null)
                    {
                        // Resolves the top "Scenarios" folder, which becomes the parent of this
                        // scenario's own folder.
                        int idTopParentScenario = bigQuery.GetVariablesFolderTreeNodeID("Scenarios", "Scenarios", 0, -1, -1);

                        List<BIGDeviceKindDB> catalogItems;

                        // Looks up the device kind named 'On - Off' with GATEWAY_KIND 2; the first
                        // match's ID is the kind given to all four addresses.
                        if (bigQuery.GetDeviceKindByWhereClause("[GATEWAY_KIND]=" + 2.ToString() + " AND Name = 'On - Off'", out catalogItems))
                        {
                            BIGDeviceKindDB onOffKind = catalogItems[0];

                            BIGAddressDB tmpBIGAddressDB;

                            // The folder is named after the scenario with path "Scenarios." plus
                            // the name, and the scenario id goes in the last two arguments; Delete
                            // and the rename below find it by that name and HANDLE equal to the
                            // id.
                            int idParentSingleScenario = bigQuery.GetVariablesFolderTreeNodeID(this.name, "Scenarios." + this.name, idTopParentScenario, this.id, this.id);

                            if (bigLogger != null)
                                bigLogger.Log(1, "SaveChanges: idParentSingleScenario = " + idParentSingleScenario.ToString());

                            // Each address is created only when the lookup finds none, so
                            // repeating this setup does not duplicate them. For id 15 the first is
                            // "Scenario/15/Execute"; the final argument is false for Execute and
                            // Stop and true for Synchro and Running.
                            if(!bigQuery.GetAddressByInstanceGUIDAndAddress("Scenario/" + this.ID.ToString() + "/Execute", "22222222-2222-2222-2222-222222222222", out tmpBIGAddressDB))
                                bigQuery.CreateVariableAddress("Scenario", this.ID.ToString(), "Execute", "Execute", onOffKind.ID, "22222222-2222-2222-2222-222222222222", true, idParentSingleScenario, "Scenarios." + this.Name,false);
                            
                            if (!bigQuery.GetAddressByInstanceGUIDAndAddress("Scenario/" + this.ID.ToString() + "/Stop", "22222222-2222-2222-2222-222222222222", out tmpBIGAddressDB))
                                bigQuery.CreateVariableAddress("Scenario", this.ID.ToString(), "Stop", "Stop", onOffKind.ID, "22222222-2222-2222-2222-222222222222", true, idParentSingleScenario, "Scenarios." + this.Name,false);

                            if (!bigQuery.GetAddressByInstanceGUIDAndAddress("Scenario/" + this.ID.ToString() + "/Synchro", "22222222-2222-2222-2222-222222222222", out tmpBIGAddressDB))
                                bigQuery.CreateVariableAddress("Scenario", this.ID.ToString(), "Synchro", "Synchro", onOffKind.ID, "22222222-2222-2222-2222-222222222222", true, idParentSingleScenario, "Scenarios." + this.Name, true);

                            if (!bigQuery.GetAddressByInstanceGUIDAndAddress("Scenario/" + this.ID.ToString() + "/Running", "22222222-2222-2222-2222-222222222222", out tmpBIGAddressDB))
                                bigQuery.CreateVariableAddress("Scenario", this.ID.ToString(), "Running", "Running", onOffKind.ID, "22222222-2222-2222-2222-222222222222", true, idParentSingleScenario, "Scenarios." + this.Name, true);

                        }
                        else
                        {
                            // Without the device kind none of the four addresses is created, yet
                            // the insert still reports success.
                            if (this.bigLogger != null)
                                bigLogger.Log(5, "SaveChanges: device kind 'On - Off' for gateway Omnia not present!");
                        }

                    }
                    else
                    {
                        if (this.bigLogger != null)
                            bigLogger.Log(5, "SaveChanges: BIGQuery == null!");
                    }

                    saveChangesResult = true;
                }
                else
                {
                    // As in the command class, the UPDATE runs only when the snapshot comparison
                    // found a difference.
                    string TraceNote = this.GetSaveChangesTraceNotes();
                    if (TraceNote.Length > 0)
                    {
                        myCommand.CommandText = "UPDATE SCENARIOS SET " +
                                                " NAME=@NAME" + 
                                                ", DESCRIPTION=@DESCRIPTION" + 
                                                ",TXT=@TXT" + 
                                                ",Running=" + this.running.ToString() +
                                                ",Synchronized=" + Conversion.GetBitFromBoolean(this.synchronized).ToString() +
                                                ", USERNAME=@USERNAME" +
                                                ",TIMESTAMP=GETDATE()" +
                                                " WHERE ID=" + this.ID.ToString() + ";";
                        myCommand.Parameters.Add("@NAME", System.Data.SqlDbType.NVarChar).Value = this.name;
                        myCommand.Parameters.Add("@DESCRIPTION", System.Data.SqlDbType.NVarChar).Value = this.description;
                        myCommand.Parameters.Add("@TXT", System.Data.SqlDbType.VarChar).Value = this.txt;
                        myCommand.Parameters.Add("@USERNAME", System.Data.SqlDbType.VarChar).Value = CurrentUsernameEdit;

                        // Zero affected rows gives false; the trace is saved either way and the
                        // timestamp is re-read only on success.
                        saveChangesResult = myCommand.ExecuteNonQuery() > 0;
                        if (traceActive)
                            this.SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Modification, myCommand.CommandText, TraceNote);
                        if (saveChangesResult)
                        {
                            myCommand.CommandText = "SELECT TIMESTAMP FROM SCENARIOS WHERE ID=" + this.id.ToString();
                            this.timeStamp = Convert.ToDateTime(myCommand.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                            this.usernameEdit = CurrentUsernameEdit;
                            saveChangesResult = true;
                        }

                        // A rename is detected by the text NAME in the note, and this runs even if
                        // the UPDATE affected no rows. It matches the folder still named
                        // previous_name, so it must run before UpdatePreviousValues overwrites
                        // that field.
                        if (TraceNote.Contains("NAME"))
                        {
                            // Drops the parameters still attached from the UPDATE before adding
                            // the two this statement uses.
                            myCommand.Parameters.Clear();
                            myCommand.CommandText = "UPDATE TREENODES SET NODE_NAME = @NODE_NAME WHERE INSTANCEGUID = '22222222-2222-2222-2222-222222222222'  AND NODE_NAME = @PREVIOUS_NODE_NAME AND HANDLE = " + ID.ToString();
                            myCommand.Parameters.Add("@NODE_NAME", System.Data.SqlDbType.VarChar).Value = name;
                            myCommand.Parameters.Add("@PREVIOUS_NODE_NAME", System.Data.SqlDbType.VarChar).Value = previous_name;
                            if (bigLogger != null)
                                bigLogger.Log(99, "SaveChanges" + myCommand.CommandText);

                            // ExecuteScalar only runs the statement here; its result is discarded.
                            myCommand.ExecuteScalar();
                        }
                    }
                    else
                    {
                        saveChangesResult = true;
                    }
                }
                // The snapshot is refreshed only after success, so a failed update finds the same
                // differences on the next call.
                if (saveChangesResult)
                    UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                saveChangesResult = false;
            }
            finally
            {
                if (myConnection != null)
                    if (myConnection.State != System.Data.ConnectionState.Closed)
                        myConnection.Close();
            }

            return saveChangesResult;
        }

        /// <summary>
        /// Each statement takes effect as it runs; if one throws, the ones before it stay applied,
        /// the error is logged and false is returned without a message.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool deleteResult = false;

            SqlConnection myConnection = new SqlConnection();
            try
            {
                myConnection.ConnectionString = this.connectionString;
                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = System.Data.CommandType.Text;
                myConnection.Open();

                //Rimozione scenario da FALSE
                myCommand.CommandText = "DELETE FROM BIGLOGIC_SCENARIO_FALSE WHERE ID_SCENARIO=" + this.id.ToString();
                myCommand.ExecuteNonQuery();

                //Rimozione scenario da TRUE
                myCommand.CommandText = "DELETE FROM BIGLOGIC_SCENARIO_TRUE WHERE ID_SCENARIO=" + this.id.ToString();
                myCommand.ExecuteNonQuery();

                //Rimozione scenario da scenarioONCheckout
                myCommand.CommandText = "UPDATE ENVIRONMENT SET ID_ScenarioOnCheckout=-1 WHERE ID_ScenarioOnCheckout=" + this.id.ToString();
                // Environments pointing at this scenario on checkout are reset to -1 rather than
                // deleted.
                myCommand.ExecuteNonQuery();

                //Rimozione scenario dalle notifiche
                myCommand.CommandText = "DELETE FROM NOTIFICATION_RELATIONS WHERE ObjectID=" + this.id.ToString() + " AND (ObjectKind=" + ((int)global::BIG.Static.Enum.NotificationObjectKind.BIG_BASEOBJECTKIND_SCENARIO).ToString() + " OR ObjectKind=" + ((int)global::BIG.Static.Enum.NotificationObjectKind.BIG_BASEOBJECTKIND_DEVICE).ToString() + " OR ObjectKind=" + ((int)global::BIG.Static.Enum.NotificationObjectKind.BIG_BASEOBJECTKIND_DEVICE_SCENARIO).ToString() + ")";
                // Relations with ObjectID equal to the scenario id are removed under the SCENARIO,
                // DEVICE and DEVICE_SCENARIO kinds alike.
                myCommand.ExecuteNonQuery();

                //Rimozione scenario dai COMMANDS
                myCommand.CommandText = "DELETE FROM COMMANDS WHERE ID_SCENARIO=" + this.id.ToString();
                myCommand.ExecuteNonQuery();

                // Dependent rows were removed first, then the SCENARIOS row itself.
                myCommand.CommandText = "DELETE FROM SCENARIOS WHERE ID=" + this.id.ToString();
                myCommand.ExecuteNonQuery();

                // The folder node is found by name and by HANDLE equal to the scenario id.
                myCommand.CommandText = "DELETE FROM TREENODES WHERE INSTANCEGUID = '22222222-2222-2222-2222-222222222222' AND NODE_NAME = @NODE_NAME AND HANDLE = " + this.id.ToString();
                myCommand.Parameters.Add("@NODE_NAME", System.Data.SqlDbType.VarChar).Value = name;
                myCommand.ExecuteNonQuery();
                // Cleared so the following statements run without the name parameter.
                myCommand.Parameters.Clear();

                // Tree nodes go before the addresses because they are selected through a subquery
                // on ADDRESSES; reversed, the subquery would find nothing and the nodes would
                // remain. With id 1 the pattern 'SCENARIO/1/%' matches 'SCENARIO/1/Execute' but
                // not 'SCENARIO/15/Execute', because a slash must follow the id.
                myCommand.CommandText = "DELETE FROM TREENODES WHERE ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE INSTANCEGUID = '22222222-2222-2222-2222-222222222222' AND ADDRESS LIKE 'SCENARIO/" + id.ToString() + "/%')";
                myCommand.ExecuteNonQuery();

                myCommand.CommandText = "DELETE FROM ADDRESSES WHERE INSTANCEGUID = '22222222-2222-2222-2222-222222222222' AND ADDRESS LIKE 'SCENARIO/" + id.ToString() + "/%'";
                myCommand.ExecuteNonQuery();

                // The trace records the last statement text, the ADDRESSES delete, together with
                // every field.
                if (traceActive)
                    this.SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Cancellation, myCommand.CommandText, "Removed record ID = " + this.id.ToString() + " " + this.GetSaveChangesTraceNotes(true));

                // After this, a SaveChanges on the same object inserts a new scenario and rebuilds
                // its tree entries.
                this.id = -1;

                deleteResult = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "Delete", ex.Message);
                deleteResult = false;
            }
            finally
            {
                if (myConnection != null)
                    if (myConnection.State != System.Data.ConnectionState.Closed)
                        myConnection.Close();
            }

            return deleteResult;
        }
    }
}
