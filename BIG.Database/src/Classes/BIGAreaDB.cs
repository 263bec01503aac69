/*
 * Persists one area row of the Areas table and keeps a presence-counter tree in step with it.
 * Property setters change in-memory fields; UpdatePreviousValues copies them into a previous_
 * snapshot, and GetSaveChangesTraceNotes compares the two to decide whether SaveChanges has
 * anything to write and what goes into the trace. SaveChanges inserts when fi is -1 and otherwise
 * runs a timestamp-guarded update, while Delete removes the row, the areas whose PARENT_AREA is
 * this one and the ENVIRONMENT_AREA links. Both call UpdateNodeAndAddressRelatedToEnvironment,
 * which acts only when the AccessManager_TrackRealTimePresence setting is on. When it runs, it
 * mirrors the area's ancestor chain as nested tree nodes and creates, renames or removes their
 * CountPresence and ListPresence addresses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BIG.Shared.Classes;
using System.Runtime.InteropServices;
using BIG.Static;
using System.Data.SqlClient;
using System.Data;
using Enum = BIG.Static.Enum;

namespace BIG.Database.Classes
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGAreaDB : BIGAbstractClassDB, IBIGAreaDB
    {
        //attributi di Classe 
        private string description = "";
        private string customDescription = "";
        /// <summary>
        /// SaveChanges writes any value of 0 or below, including this -1 default, to PARENT_AREA as
        /// SQL NULL.
        /// </summary>
        private int parentArea = -1;
        private string instanceGuid = "";
        /// <summary>
        /// This default is written to ORDER_NUMBER when the caller never sets an order.
        /// </summary>
        private int orderNumber = 9999;
        /// <summary>
        /// The array is sized to the highest EnvironmentType value plus one, so each enum value can
        /// index it directly; for example, if the largest value were 4, the array would have 5
        /// slots, 0 to 4. SaveChanges and the trace notes never read these counters.
        /// </summary>
        private int[] countEnvironment = new int[Enumerable.Max(System.Enum.GetValues(typeof(Enum.EnvironmentType)).Cast<int>()) + 1];
        /// <summary>
        /// It stays -1 until the first insert, where SaveChanges sets it to the new identity; it
        /// also feeds the address names built for the presence counters.
        /// </summary>
        private int customID = -1;
        private Enum.EtsTypeEnvironment etsTypeEnvironment = Enum.EtsTypeEnvironment.Undefined;
        /// <summary>
        /// It is created on first use inside UpdateNodeAndAddressRelatedToEnvironment and reused on
        /// later calls for the lifetime of this object.
        /// </summary>
        private BIGQuery bigQuery;
        private Enum.AreaKind areaKind;

        //previous value

        #region proprietà pubbliche
        private string previous_customDescription = "";
        /// <summary>
        /// The previous_ fields hold the values last taken by UpdatePreviousValues. They start at
        /// the same defaults as the live fields, so a fresh object shows no differences until a
        /// value is changed; those differences drive both tracing and the no-change check in
        /// SaveChanges.
        /// </summary>
        private string previous_description = "";
        private int previous_parentArea = -1;
        private string previous_instanceGuid = "";
        private int previous_orderNumber = 9999;
        private int previous_customID = -1;
        private Enum.EtsTypeEnvironment previous_etsTypeEnvironment = Enum.EtsTypeEnvironment.Undefined;
        private Enum.AreaKind previous_areaKind;

        public string CustomAreaDescription
        {
            get
            { return customDescription; }
            set { customDescription = Conversion.DelphiValueToString(value); }
        }

        public string AreaDescription
        {
            get
            { return description; }
            set { description = Conversion.DelphiValueToString(value); }
        }

        public int ParentArea
        {
            get
            { return parentArea; }
            set { parentArea = value; }
        }

        public string InstanceGuid
        {
            get
            { return instanceGuid; }
            set { instanceGuid = Conversion.DelphiValueToString(value); }
        }

        public int OrderNumber
        {
            get
            { return orderNumber; }
            set { orderNumber = value; }
        }

        public int CustomID
        {
            get { return customID; }
            set { customID = value; }
        }

        public Enum.EtsTypeEnvironment EtsTypeEnvironment
        {
            get { return etsTypeEnvironment; }
            set { etsTypeEnvironment = value; }
        }
        public Enum.AreaKind AreaKind
        {
            get { return areaKind; }
            set { areaKind = value; }
        }
        #endregion
        /// <summary>
		/// Imposta in un determinato indice la quantita' di girate effettuata come quantita'
		/// </summary>
		public void SetEnvironmentCounter(int Index, int Value)
        {
            // No bounds check is made: Index must lie between 0 and the largest EnvironmentType
            // value, or the array access throws IndexOutOfRangeException.
            countEnvironment[Index] = Value;
        }

        /// <summary>
        /// Imposta in un determinato indice la quantita' di girate effettuata come quantita'
        /// </summary>
        public void SetEnvironmentCounter(Enum.EnvironmentType EnvironmentType, int Value)
        {
            // Casting the enum to its integer picks the slot, so this overload shares storage with
            // the int overload.
            countEnvironment[(int)EnvironmentType] = Value;
        }
        public int GetEnvironmentCounter(int Index)
        {
            // Any slot never set returns 0, because a new int array starts zeroed.
            return countEnvironment[Index];
        }

        public int GetEnvironmentCounter(Enum.EnvironmentType EnvironmentType)
        {
            return countEnvironment[(int)EnvironmentType];
        }

        #region costruttori e distruttori
        /// <summary>
        /// Costruttore Semplice
        /// </summary>
        public BIGAreaDB() : base()
        {
            //Inizializzazione variabili
            for (int i = 0; i <= this.countEnvironment.GetUpperBound(0); i++)
            {
                this.countEnvironment[i] = 0;
            }
        }

        /// <summary>
        /// Costruttore con l'obbligo di definire, oltre alla stringa di connessione al Database, la presenza o meno della traccia della classe.
        /// </summary>
        public BIGAreaDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        { }

        /// <summary>
        /// Costruttore con l'obbligo di definire, oltre alla stringa di connessione al Database, la presenza o meno della traccia della classe.
        /// </summary>
        public BIGAreaDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        { }
        #endregion

        /// <summary>
        /// Call this after filling the object from the database; otherwise the defaults stay in the
        /// snapshot and the next SaveChanges treats every field that differs from them as modified.
        /// SaveChanges calls it itself after any save that returns true.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_description = description;
            previous_parentArea = parentArea;
            previous_instanceGuid = instanceGuid;
            previous_orderNumber = orderNumber;
            previous_customDescription = customDescription;
            previous_customID = customID;
            previous_etsTypeEnvironment = etsTypeEnvironment;
            previous_areaKind = areaKind;
        }

        #region metodi
        protected override string GetSaveChangesTraceNotes()
        {
            // With bTraceAll false, only fields that differ from the snapshot are traced.
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// The note is built by appending one entry per field through AddDifferenceToTraceNote, in
        /// a fixed order. With bTraceAll every field is written; otherwise only fields whose value
        /// differs from its previous_ copy are written. An empty result therefore means no tracked
        /// field changed, which SaveChanges relies on to skip the update.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string r = "";

            try
            {
                if (bTraceAll || previous_customDescription != customDescription) AddDifferenceToTraceNote("CUSTOM_DESCRIPTION", previous_customDescription, customDescription, ref r);
                if (bTraceAll || previous_description != description) AddDifferenceToTraceNote("DESCRIPTION_AREA", previous_description, description, ref r);
                if (bTraceAll || previous_parentArea != parentArea) AddDifferenceToTraceNote("PARENT_AREA", previous_parentArea, parentArea, ref r);
                if (bTraceAll || previous_instanceGuid != instanceGuid) AddDifferenceToTraceNote("INSTANCEGUID", previous_instanceGuid, instanceGuid, ref r);
                if (bTraceAll || previous_orderNumber != orderNumber) AddDifferenceToTraceNote("ORDER_NUMBER", previous_orderNumber, orderNumber, ref r);
                if (bTraceAll || previous_customID != customID) AddDifferenceToTraceNote("CUSTOM_ID", previous_customID, customID, ref r);
                if (bTraceAll || previous_etsTypeEnvironment != etsTypeEnvironment) AddDifferenceToTraceNote("ETS_TYPE_ENVIRONMENT", previous_etsTypeEnvironment, etsTypeEnvironment, ref r);
                if (bTraceAll || previous_areaKind != areaKind) AddDifferenceToTraceNote("AREA_KIND", previous_areaKind, areaKind, ref r);
            }
            catch (Exception ex)
            {
                // A failure is logged, and whatever was appended before it is still returned, so
                // the note may be partial.
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }

            return r;
        }

        /// <summary>
        /// These trace categories apply to every SaveTrace call made by this class.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = Enum.BlackBox.Area.Cad;
            traceSection = Enum.BlackBox.Section.Area;
            traceCategory = Enum.BlackBox.Category.Database;
            traceSubCategory = Enum.BlackBox.SubCategory.Undefined;
            fj = "AREAS";
        }

        /// <summary>
        /// The live description is returned, so a renamed area reports its new name.
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return description;
        }

        /// <summary>
        /// Funzione che aggiorna nel Database la classe 
        /// </summary>
        /// <param name="ExceptionMessage">Stringa vuota in caso di risposta con successo.</param>
        /// <returns>true = Operazione andata a buon fine - false = Errore Generico (vedi Log).</returns>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            // The result stays false unless one of the branches below completes; the catch also
            // forces it back to false.
            bool result = false;
            SqlConnection cn = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                cn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cn;
                cmd.CommandType = CommandType.Text;
                cn.Open();
                string ParentAreaSQL = "";
                // PARENT_AREA is spliced into the SQL as text: a positive value is written as its
                // number and anything else as NULL. For example, parentArea -1 or 0 makes a root
                // area.
                if (parentArea > 0)
                {
                    ParentAreaSQL = Convert.ToString(ParentArea);
                }
                else
                {
                    ParentAreaSQL = "NULL";
                }

                // The INSERT and the UPDATE texts below share these four parameters; null strings
                // are sent as empty strings.
                cmd.Parameters.Add("@DESCRIPTION_AREA", SqlDbType.NVarChar).Value = description ?? "";
                cmd.Parameters.Add("@CUSTOM_DESCRIPTION", SqlDbType.NVarChar).Value = customDescription ?? "";
                cmd.Parameters.Add("@USERNAME", SqlDbType.NVarChar).Value = CurrentUsernameEdit ?? "";
                cmd.Parameters.Add("@INSTANCEGUID", SqlDbType.NVarChar).Value = instanceGuid ?? "";

                //Creazione dell'area
                if (fi == -1)
                {
                    // This is a single batch: the INSERT followed by SELECT SCOPE_IDENTITY(), with
                    // SET NOCOUNT ON, so ExecuteScalar gets the new identity as its first value.
                    // Integer and enum fields are inlined as their numeric text.
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO Areas(DESCRIPTION_AREA," +
                                                               "CUSTOM_DESCRIPTION," +
                                                               "PARENT_AREA," +
                                                               "USERNAME," +
                                                               "TIMESTAMP," +
                                                               "INSTANCEGUID," +
                                                               "ORDER_NUMBER," +
                                                               "ETS_TYPE_ENVIRONMENT, KIND)" +
                                                       "VALUES(@DESCRIPTION_AREA," +
                                                              "@CUSTOM_DESCRIPTION," +
                                                              "" + ParentAreaSQL + "," +
                                                              "@USERNAME," +
                                                              "GETDATE()," +
                                                              "@INSTANCEGUID," +
                                                              "" + orderNumber.ToString() + "," +
                                                              "" + ((int)etsTypeEnvironment).ToString() + ", " + ((int)areaKind).ToString() + ")" +
                                                       "SELECT SCOPE_IDENTITY() AS ANAID;";

                    // SCOPE_IDENTITY() comes back as a decimal, which Convert.ToInt32 turns into
                    // the value stored in fi.
                    fi = Convert.ToInt32(cmd.ExecuteScalar());
                    // CUSTOM_ID is not part of the insert column list, so this value is written by
                    // a separate update below.
                    customID = fi; //IN questo metodo il custom ID diventa automaticamente uguale all'ID del database
                    // This call must follow the customID assignment, because its Create branch
                    // names the new addresses from customID. Its failures are logged inside it and
                    // do not stop the insert.
                    UpdateNodeAndAddressRelatedToEnvironment(true, false, false, false);
                    // The trace is written with bTraceAll true, so the note lists every field of
                    // the new row and not just the changed ones.
                    if (traceActive) SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Create, cmd.CommandText, "New record ID = " + fi + " " + GetSaveChangesTraceNotes(true));
                    // The same command is reused, so the four earlier parameters stay attached;
                    // only @CUSTOM_ID and @ID are added for this statement.
                    cmd.CommandText = "UPDATE Areas SET CUSTOM_ID=@CUSTOM_ID WHERE ID=@ID";
                    cmd.Parameters.Add("@CUSTOM_ID", SqlDbType.Int).Value = customID;
                    cmd.Parameters.Add("@ID", SqlDbType.Int).Value = fi;
                    cmd.ExecuteNonQuery();

                    // The server set TIMESTAMP with GETDATE(), so it is read back here; this keeps
                    // the local copy equal to the stored value that the next update's timestamp
                    // condition compares against.
                    cmd.CommandText = "SELECT TIMESTAMP FROM Areas WHERE ID=" + fi.ToString();
                    this.timeStamp = Convert.ToDateTime(cmd.ExecuteScalar(), Static.BIG.ITCultureInfo());
                    this.usernameEdit = CurrentUsernameEdit;
                    result = true;
                }
                else
                {
                    // The note is computed against the snapshot before anything is written. An
                    // empty string sends the method to the final else, which returns true without
                    // running any SQL.
                    string FieldChanged = GetSaveChangesTraceNotes();

                    if (FieldChanged.Length > 0)
                    {
                        // This is an optimistic check: the update matches only if TIMESTAMP still
                        // equals the value this object last read, formatted by
                        // Conversion.DateTimeToSQL.
                        string TimeStampWhere = "TIMESTAMP=" + Conversion.DateTimeToSQL(this.TimeStamp);

                        // When no stamp is held locally (DateTime.MinValue), the condition instead
                        // matches a row whose TIMESTAMP is NULL.
                        if (this.timeStamp == DateTime.MinValue) TimeStampWhere = "TIMESTAMP IS NULL";


                        //Aggiornamento dell'area già creata
                        cmd.CommandText = "UPDATE Areas SET DESCRIPTION_AREA=@DESCRIPTION_AREA, " +
                                                                                            "CUSTOM_DESCRIPTION=@CUSTOM_DESCRIPTION, " +
                                                                                            "PARENT_AREA=" + ParentAreaSQL + ", " +
                                                                                            "INSTANCEGUID=@INSTANCEGUID, " +
                                                                                            "USERNAME=@USERNAME," +
                                                                                            "TIMESTAMP=GETDATE(), " +
                                                                                            "CUSTOM_ID = " + customID.ToString() + ", " +
                                                                                            "ORDER_NUMBER=" + orderNumber.ToString() + ", " +
                                                                                            "ETS_TYPE_ENVIRONMENT=" + ((int)etsTypeEnvironment).ToString() + ", " +
                                                                                            "KIND=" + ((int)areaKind).ToString() +
                                                                              " WHERE " + TimeStampWhere + " AND ID=" + ID + ";";
                        // Zero rows means another writer changed TIMESTAMP, or the row is gone;
                        // the method then returns false, the local stamp is not refreshed, and the
                        // snapshot is kept as it was.
                        result = (cmd.ExecuteNonQuery() > 0);

                        // The trace is written even when no row matched, using the difference note
                        // taken before the update.
                        if (traceActive) SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Modify, cmd.CommandText, FieldChanged);


                        if (result)
                        {
                            // The local stamp is refreshed from the server, so the next update's
                            // timestamp condition compares against the new value.
                            cmd.CommandText = "SELECT TIMESTAMP FROM Areas WHERE ID=" + fi.ToString();
                            this.timeStamp = Convert.ToDateTime(cmd.ExecuteScalar(), Static.BIG.ITCultureInfo());
                            this.usernameEdit = CurrentUsernameEdit;
                            result = true;
                            // Both flags compare against the snapshot, so they must be taken
                            // before UpdatePreviousValues runs at the end of the method, which
                            // would make both false.
                            bool NameChanged = previous_description != description;
                            bool CustomIDChanged = !(previous_customID == customID);
                            // The area's tree node is renamed when the description changed and its
                            // addresses are rebuilt when customID changed. With neither flag set,
                            // the call still creates any missing nodes in the chain when presence
                            // tracking is on.
                            UpdateNodeAndAddressRelatedToEnvironment(false, NameChanged, CustomIDChanged, false);
                        }
                    }
                    else
                    {
                        //non ho modificato nessun campo
                        result = true;
                    }
                }
                // Runs on every successful path, but not when the update matched no row.
                if (result) UpdatePreviousValues();
            }
            catch (Exception e)
            {
                // Any SQL or conversion error ends up here. It is logged and returned to the
                // caller through ExceptionMessage, and the snapshot is not refreshed.
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "SaveChanges", e.Message);

                ExceptionMessage = e.Message;
                result = false;
            }
            finally
            {
                // The connection is closed on every path, including after an exception from Open.
                if (cn != null && cn.State != ConnectionState.Closed) cn.Close();
            }

            return result;

        }

        /// <summary>
        /// Funzione che elimina l'Ambiente corrente dal Database
        /// </summary>
        /// <returns>true = Operazione andata a buon fine - false = Errore Generico (vedi Log).</returns>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool result = false;

            SqlConnection cn = new SqlConnection();

            try
            {
                // This runs first, while the row still exists: the method finds the node by
                // walking the area's ancestors in AREAS. After the delete, that walk would return
                // no rows and the node would not be found.
                UpdateNodeAndAddressRelatedToEnvironment(false, false, false, true);
                cn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cn;
                cmd.CommandType = CommandType.Text;
                cn.Open();

                // The three deletes run without a transaction and each one commits on its own. If
                // a later one throws, the earlier ones stay applied and the method returns false.
                cmd.CommandText = "DELETE FROM ENVIRONMENT_AREA WHERE ID_AREA=" + fi.ToString();
                cmd.ExecuteNonQuery();

                // Only areas whose PARENT_AREA is this one match; their own children and
                // ENVIRONMENT_AREA links are not part of this statement.
                cmd.CommandText = "DELETE FROM AREAS WHERE PARENT_AREA=" + fi.ToString();
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DELETE FROM AREAS WHERE ID=" + fi.ToString();
                cmd.ExecuteNonQuery();
                // Because the row is already gone, the note records every field's last in-memory
                // value.
                if (traceActive) SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Delete, cmd.CommandText, "Removed record ID = " + fi + " " + GetSaveChangesTraceNotes(true));
                // After this, a further SaveChanges on the same object takes the insert path.
                fi = -1;
                result = true;
            }
            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "Delete", e.Message);
                result = false;
            }
            finally
            {
                if (cn != null && cn.State != ConnectionState.Closed) cn.Close();
            }

            return result;
        }

        /// <summary>
        /// It updates a new tree node and address generation relative to a submitted action to an environment:
        /// possibilities are: create Area, update name, update customID, delete.
        /// </summary>
        public void UpdateNodeAndAddressRelatedToEnvironment(bool Create, bool UpdateName, bool UpdateID, bool Delete)
        {
            // The setting is read on every call and outside the try below, so an exception raised
            // while reading it reaches the caller instead of being logged here. When the setting
            // is false, the method does nothing.
            bool presenceEnabled = Static.DB.GetDatabaseParameterAsBool(connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AccessManager_TrackRealTimePresence", "VALUE", false, true);
            try
            {
                if (presenceEnabled)
                {
                    // The query object is built once, with the connection string converted by
                    // GetConnectionStringForDotNet2, and kept in the field.
                    if (bigQuery == null) bigQuery = new BIGQuery(ref bigLogger, Static.ConnectionString.GetConnectionStringForDotNet2(connectionString));
                    List<BIGTreeNodeDB> PresenceFolder = null;
                    // This looks for this instance's 'Variables' node without an address; the
                    // first match, PresenceFolder[0], becomes the parent of the whole counter
                    // tree. If the lookup reports failure, nothing further happens.
                    if (bigQuery.GetTreeNodesByWhereClause("TREENODES.INSTANCEGUID='" + Conversion.StrToSQL(instanceGuid) + "' AND ID_ADDRESS IS NULL AND NODE_NAME='Variables'", out PresenceFolder))
                    {
                        //ENVIRONMENT
                        BIGTreeNodeDB PresenceFolderNode = null;
                        // The 'PresenceCounter' node is found under that folder by handle -8 and
                        // the fixed GUID string, and created when absent.
                        if (!bigQuery.GetTreeNodeByHandleInstanceGUIParentTreeNodeID(-8, "11111111-1111-1111-1111-111111111111", PresenceFolder[0].ID, out PresenceFolderNode))
                        {
                            bigQuery.CreateTreeNode(PresenceFolder[0], -1, "PresenceCounter", -8, true, out PresenceFolderNode, "11111111-1111-1111-1111-111111111111");
                        }
                        // This cursor drives the nesting: it starts at PresenceCounter and moves
                        // down one level for each row read.
                        BIGTreeNodeDB PresenceFolderExtended = PresenceFolderNode;
                        if (PresenceFolderNode != null)
                        {
                            SqlConnection cn = new SqlConnection();
                            SqlDataReader rd = null;
                            BIGTreeNodeDB node = null;
                            try
                            {
                                SqlCommand cmd = new SqlCommand();
                                cn.ConnectionString = connectionString;
                                cmd.Connection = cn;
                                cmd.CommandType = CommandType.Text;
                                cn.Open();
                                // The recursive CTE walks from this area up through its parents.
                                // Each row holds an area ID, its parent ID and its depth, and the
                                // rows are ordered from the outermost ancestor down. The loop
                                // below nests one tree node per row, each under the node from the
                                // previous row.
                                cmd.CommandText = ";WITH AREAENV " +
                                 " AS" +
                                 "(" +
                                   "SELECT DISTINCT E1.ID, E1.PARENT_AREA ID_AREA, 0 AS LVL " +
                                     "     FROM AREAS E1 LEFT JOIN AREAS A1 ON E1.PARENT_AREA = A1.ID " +
                                    "    WHERE E1.ID = " + ID.ToString() +
                                   "    UNION ALL " +
                                    "    SELECT C.ID_AREA, M.PARENT_AREA, C.LVL + 1 " +
                                    "    FROM AREAENV C INNER JOIN AREAS M ON C.ID_AREA = M.ID" +
                                ")" +

                                "  SELECT *, (SELECT DESCRIPTION_AREA FROM AREAS WHERE ID = AREAENV.ID) AS AREADESCRIPTION, (SELECT ISNULL(CUSTOM_ID, ID) FROM AREAS WHERE ID = AREAENV.ID) AS AREACUSTOMID FROM AREAENV ORDER BY LVL DESC";
                                // Example: for area 7, whose parent is 3, where area 3 has no
                                // parent, the rows come as ID 3 at LVL 1, then ID 7 at LVL 0. The
                                // result is PresenceCounter, then node 3 under it, then node 7
                                // under node 3.
                                rd = cmd.ExecuteReader();

                                if (rd.HasRows)
                                {
                                    while (rd.Read())
                                    {
                                        // Each area's node is looked up under the current cursor
                                        // with the area ID as handle, so an existing chain is
                                        // reused and only missing levels are created.
                                        if (!bigQuery.GetTreeNodeByHandleInstanceGUIParentTreeNodeID(Convert.ToInt32(rd["ID"].ToString()), "11111111-1111-1111-1111-111111111111", PresenceFolderExtended.ID, out node))
                                        {
                                            bigQuery.CreateTreeNode(PresenceFolderExtended, -1, rd["AREADESCRIPTION"].ToString(), Convert.ToInt32(rd["ID"].ToString()), true, out node, "11111111-1111-1111-1111-111111111111");
                                            // Ancestor nodes get their counter addresses here,
                                            // while this area's own node gets them below only when
                                            // Create or UpdateID is set. The addresses use the
                                            // ancestor's own custom ID.
                                            if (Convert.ToInt32(rd["ID"]) != this.ID)
                                            {
                                                // ISNULL(CUSTOM_ID, ID) in the query means that an
                                                // ancestor without a custom ID falls back to its
                                                // database ID.
                                                int ancestorCustomID = Convert.ToInt32(rd["AREACUSTOMID"]);
                                                BIGGatewayDB gat;
                                                bigQuery.GetGatewayByInstanceGUID(instanceGuid, out gat);
                                                List<BIGDeviceKindDB> list;
                                                // Device kinds come from the gateway of this
                                                // instance, filtered to those named 'Generico'. The
                                                // first INTEGER kind backs CountPresence and the
                                                // first STRING kind backs ListPresence. If either
                                                // kind is missing, FindIndex gives -1, the indexer
                                                // throws, and the inner catch logs it.
                                                bigQuery.GetDeviceKindByWhereClause("[GATEWAY_KIND]=" + ((int)gat.Kind).ToString() + " and [NAME]='Generico'", out list);
                                                var geti = list.FindIndex(devKind => devKind.HiLevellDataFormat == "INTEGER");
                                                bigQuery.GenerateGenericAddress("11111111-1111-1111-1111-111111111111", Static.BIG.GetAreaAddressFromCustomIDName(ancestorCustomID, "CountPresence"), "CountPresence", list[geti].ID, true, -1, node);
                                                geti = list.FindIndex(devKind => devKind.HiLevellDataFormat == "STRING");
                                                bigQuery.GenerateGenericAddress("11111111-1111-1111-1111-111111111111", Static.BIG.GetAreaAddressFromCustomIDName(ancestorCustomID, "ListPresence"), "ListPresence", list[geti].ID, true, -1, node);
                                            }
                                        }
                                        int idArea = Convert.ToInt32(rd["ID"].ToString());
                                        // After the last row, node and the cursor point at this
                                        // area's own node, which the steps after the loop act on.
                                        PresenceFolderExtended = node;
                                    }
                                }
                                rd.Close();
                                cn.Close();
                            }
                            catch (Exception e)
                            {
                                // A failure stops the walk and is only logged; the steps below
                                // still run whenever node was assigned.
                                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "UpdateNodeAndAddressRelatedToEnvironment, exception: ", e.Message);
                            }
                            finally
                            {

                                if (rd != null && !rd.IsClosed) rd.Close();
                                if (cn != null && cn.State != ConnectionState.Closed) cn.Close();

                            }
                            if (node != null)
                            {
                                BIGGatewayDB gateway;
                                bigQuery.GetGatewayByInstanceGUID(instanceGuid, out gateway);
                                List<BIGDeviceKindDB> Counter;
                                bigQuery.GetDeviceKindByWhereClause("[GATEWAY_KIND]=" + ((int)gateway.Kind).ToString() + " and [NAME]='Generico'", out Counter);
                                // The rename and address changes below apply only to the last node
                                // reached, not to its ancestors.
                                if (UpdateName) bigQuery.UpdateTreeNodeName(node, description);
                                if (UpdateID)
                                {
                                    bigQuery.DeleteAddressesUnderTreeNode(node.ID);
                                    // A changed custom ID changes the address names, so the old
                                    // addresses are deleted and Create is forced to regenerate
                                    // them from the new customID.
                                    Create = true;
                                }
                                if (Create)
                                {
                                    var geti = Counter.FindIndex(devKind => devKind.HiLevellDataFormat == "INTEGER");
                                    bigQuery.GenerateGenericAddress("11111111-1111-1111-1111-111111111111", Static.BIG.GetAreaAddressFromCustomIDName(customID, "CountPresence"), "CountPresence", Counter[geti].ID, true, -1, node);
                                    geti = Counter.FindIndex(devKind => devKind.HiLevellDataFormat == "STRING");
                                    bigQuery.GenerateGenericAddress("11111111-1111-1111-1111-111111111111", Static.BIG.GetAreaAddressFromCustomIDName(customID, "ListPresence"), "ListPresence", Counter[geti].ID, true, -1, node);
                                }
                                if (Delete)
                                {
                                    bigQuery.DeleteAddressesUnderTreeNode(node.ID);
                                    // The addresses go first, then the node itself; ancestor nodes
                                    // and their addresses remain.
                                    node.Delete(this.usernameEdit);
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // Errors from the folder lookup, node creation or the steps after the loop are
                // logged and swallowed, so callers such as SaveChanges and Delete carry on.
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "UpdateNodeAndAddressRelatedToEnvironment", e.Message);
            }
        }
        #endregion

    }
}
