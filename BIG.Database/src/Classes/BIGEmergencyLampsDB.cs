/*
 * Keeps one EMERGENCY_LAMPS row in memory as string and int fields and writes it back with SQL
 * text built from them. Each column has a current field and a previous_ twin: UpdatePreviousValues
 * copies current into previous, and GetSaveChangesTraceNotes compares the pairs, so its text both
 * decides whether an update runs and becomes the trace note. SaveChanges inserts when fi is -1 and
 * otherwise updates only if some pair differs, then asks bigQuery to generate or regenerate the
 * lamp's nodes. Delete removes group links, sets DELETED = 1 and regenerates nodes too. Both look
 * up the device for idDevice through bigQuery, and both log failures and return false instead of
 * throwing.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using BIG.Static;

namespace BIG.Database.Classes
{
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGEmergencyLampsDB : BIGAbstractClassDB, IBIGEmergencyLampDB
    {
        #region Class Variables
        /// <summary>
        /// Current values. The strings start as "" rather than null, so the != checks and the
        /// Conversion.StrToSQL calls see an empty string until a caller sets them.
        /// </summary>
        private string name = "";
        private string ubication = "";
        private string param1 = "";
        private string param2 = "";
        private string param3 = "";
        private string param4 = "";
        /// <summary>
        /// Defaults if nothing is set: GetDeviceByID receives idDevice -1 and ID_DEVICE is written
        /// as -1, and AUTONOMY is written as 3.
        /// </summary>
        private int idDevice = -1;
        private int autonomy = 3;

        /// <summary>
        /// Baseline that GetSaveChangesTraceNotes compares against, refreshed only by
        /// UpdatePreviousValues. previous_autonomy starts at -1 while autonomy starts at 3, so a
        /// fresh object already reports an AUTONOMY difference (-1 to 3) before any field is set.
        /// </summary>
        private string previous_name = "";
        private string previous_ubication = "";
        private string previous_param1 = "";
        private string previous_param2 = "";
        private string previous_param3 = "";
        private string previous_param4 = "";
        private int previous_autonomy = -1;
        private int previous_idDevice = -1;




        /// <summary>
        /// Used by SaveChanges and Delete to look up the device and to regenerate nodes. Only the
        /// constructors that take a BIGQuery set it.
        /// </summary>
        private BIGQuery bigQuery;

        private BIGQuery bigQuery1;
        private object loggerArgument;
        private bool traceActiveArgument;

        #endregion

        #region Properties

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public string Ubication
        {
            get
            {
                return ubication;
            }
            set
            {
                ubication = value;
            }
        }

        public string Param1
        {
            get
            {
                return param1;
            }
            set
            {
                param1 = value;
            }
        }

        public string Param2
        {
            get
            {
                return param2;
            }
            set
            {
                param2 = value;
            }
        }

        public string Param3
        {
            get
            {
                return param3;
            }
            set
            {
                param3 = value;
            }
        }

        public string Param4
        {
            get
            {
                return param4;
            }
            set
            {
                param4 = value;
            }
        }

        public int Autonomy
        {
            get
            {
                return autonomy;
            }
            set
            {
                autonomy = value;
            }
        }
        public int IdDevice
        {
            get
            {
                return idDevice;
            }
            set
            {
                idDevice = value;
            }
        }




        /// <summary>
        /// Setting the Previous_ properties chooses the baseline directly. When every Previous_
        /// value equals its current value, SaveChanges on an existing row skips the UPDATE and
        /// returns true.
        /// </summary>
        public string Previous_Name
        {
            get
            {
                return previous_name;
            }
            set
            {
                previous_name = value;
            }
        }

        public string Previous_Ubication
        {
            get
            {
                return previous_ubication;
            }
            set
            {
                previous_ubication = value;
            }
        }

        public string Previous_Param1
        {
            get
            {
                return previous_param1;
            }
            set
            {
                previous_param1 = value;
            }
        }

        public string Previous_Param2
        {
            get
            {
                return previous_param2;
            }
            set
            {
                previous_param2 = value;
            }
        }

        public string Previous_Param3
        {
            get
            {
                return previous_param3;
            }
            set
            {
                previous_param3 = value;
            }
        }

        public string Previous_Param4
        {
            get
            {
                return previous_param4;
            }
            set
            {
                previous_param4 = value;
            }
        }

        public int Previous_Autonomy
        {
            get
            {
                return previous_autonomy;
            }
            set
            {
                previous_autonomy = value;
            }
        }

        public int Previous_IdDevice
        {
            get
            {
                return previous_idDevice;
            }
            set
            {
                previous_idDevice = value;
            }
        }
        #endregion


        #region Constructors

        public BIGEmergencyLampsDB() : base()
        {
        }

        public BIGEmergencyLampsDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {

        }

        /// <summary>
        /// One of the constructors that fill bigQuery. An object built without a BIGQuery throws when
        /// SaveChanges or Delete dereference it; the error is caught and the call returns false.
        /// </summary>
        public BIGEmergencyLampsDB(BIGQuery BigQuery, ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
            bigQuery = BigQuery;
        }


        #endregion
        /// <summary>
        /// This constructor stores its arguments in bigQuery1, loggerArgument and
        /// traceActiveArgument and also fills bigQuery.
        /// </summary>
        public BIGEmergencyLampsDB(BIGQuery bigQuery, object logger, string connectionString, bool traceActive) : base(connectionString, traceActive)
        {
            this.bigQuery1 = bigQuery;
            this.bigQuery = bigQuery;
            // The as cast yields null when logger is not a BIG.Shared.Classes.Logger. Every Log
            // call in this class first checks bigLogger for null, so such an object only loses
            // logging.
            bigLogger = logger as BIG.Shared.Classes.Logger;
            this.loggerArgument = logger;
            this.connectionString = connectionString;
            this.traceActiveArgument = traceActive;
        }

        #region Methods

        /// <summary>
        /// SaveChanges calls this after its insert or update branch finishes without an exception,
        /// even when the UPDATE matched no row, so the next diff starts from the values just sent.
        /// Delete does not call it.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_idDevice = idDevice;
            previous_name = name;
            previous_param1 = param1;
            previous_param2 = param2;
            previous_param3 = param3;
            previous_param4 = param4;
            previous_ubication = ubication;
            previous_autonomy = autonomy;
        }

        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Calls AddDifferenceToTraceNote once for each field whose previous and current values
        /// differ, or for every field when bTraceAll is true, as the insert and delete traces ask.
        /// SaveChanges reads an empty result as nothing changed and searches the text for the NAME
        /// and PARAM1 labels. For example, changing only name from "A" to "B" yields a single NAME
        /// entry. An exception is logged and the text built so far is returned.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string traceNotes = "";

            try
            {
                // ID_DEVICE
                if (bTraceAll || previous_idDevice != idDevice)
                {
                    AddDifferenceToTraceNote("ID_DEVICE", previous_idDevice, idDevice, ref traceNotes);
                }

                // NAME
                if (bTraceAll || previous_name != name)
                {
                    AddDifferenceToTraceNote("NAME", previous_name, name, ref traceNotes);
                }

                // PARAM1
                if (bTraceAll || previous_param1 != param1)
                {
                    AddDifferenceToTraceNote("PARAM1", previous_param1, param1, ref traceNotes);
                }

                // PARAM2
                if (bTraceAll || previous_param2 != param2)
                {
                    AddDifferenceToTraceNote("PARAM2", previous_param2, param2, ref traceNotes);
                }

                // PARAM3
                if (bTraceAll || previous_param3 != param3)
                {
                    AddDifferenceToTraceNote("PARAM3", previous_param3, param3, ref traceNotes);
                }

                // PARAM4
                if (bTraceAll || previous_param4 != param4)
                {
                    AddDifferenceToTraceNote("PARAM4", previous_param4, param4, ref traceNotes);
                }

                // UBICATION
                if (bTraceAll || previous_ubication != ubication)
                {
                    AddDifferenceToTraceNote("UBICATION", previous_ubication, ubication, ref traceNotes);
                }
                // AUTONOMY
                if (bTraceAll || previous_autonomy != autonomy)
                {
                    AddDifferenceToTraceNote("AUTONOMY", previous_autonomy, autonomy, ref traceNotes);
                }



            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
                }
            }

            return traceNotes;
        }

        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.AdmonGeneral;
            traceSection = BIG.Static.Enum.BlackBox.Section.EmergencyLamp_Configurator;
            traceCategory = BIG.Static.Enum.BlackBox.Category.Floor_Edit;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.None;
            fj = "EMERGENCY_LAMPS";
        }

        protected override string GetTraceKeywords()
        {
            return name;
        }

        /// <summary>
        /// Returns true in three cases: after an insert whose node generation succeeds, after an
        /// UPDATE that matched a row when the last node regeneration it triggered (if any)
        /// succeeds, or when no field changed. Any exception is logged, copied to ExceptionMessage
        /// and turned into false. The connection is created outside the try so finally can close it
        /// on every path.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bRes = false;
            SqlConnection con = new SqlConnection();

            ExceptionMessage = "";

            try
            {
                con.ConnectionString = connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = con;
                cmd.CommandType = System.Data.CommandType.Text;
                con.Open();

                BIGDeviceDB device;
                // Looked up before the branch because both branches may pass device.DeviceFamily
                // and device.ID to node generation. It runs even when nothing has changed.
                bigQuery.GetDeviceByID(idDevice, out device);

                string sNewNodes;

                if (fi == -1)
                {
                    // INSERT
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO EMERGENCY_LAMPS (NAME, UBICATION, PARAM1, PARAM2, PARAM3, PARAM4, AUTONOMY, ID_DEVICE, UPDATED, DELETED,USERNAME,TIMESTAMP) " +
                        " VALUES('" + Conversion.StrToSQL(name) + "'," +
                                       "'" + Conversion.StrToSQL(ubication) + "'," +
                                       "'" + Conversion.StrToSQL(param1) + "'," +
                                       "'" + Conversion.StrToSQL(param2) + "'," +
                                       "'" + Conversion.StrToSQL(param3) + "'," +
                                       "'" + Conversion.StrToSQL(param4) + "'," +
                                       Convert.ToInt32(autonomy).ToString() + "," +
                                       Convert.ToInt32(idDevice).ToString() + "," +
                                       "1,0" +
                                       ",'" + Conversion.StrToSQL(CurrentUsernameEdit) + "'" +
                                       " , GETDATE()); SELECT SCOPE_IDENTITY() AS ANAID;";

                    // ExecuteScalar returns the SCOPE_IDENTITY value selected at the end of the
                    // batch. Storing it in fi means a later SaveChanges on this object takes the
                    // update path.
                    fi = Convert.ToInt32(cmd.ExecuteScalar());

                    //Trace
                    if (traceActive)
                    {
                        // With true every field is listed, since the previous_ values say nothing
                        // about a row that did not exist before.
                        SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Add, cmd.CommandText, "New record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                    }

                    // Mirrors the USERNAME and TIMESTAMP columns just written, but uses the local
                    // clock rather than the server's GETDATE().
                    timeStamp = DateTime.Now;
                    usernameEdit = CurrentUsernameEdit;

                    // We create nodes associated to the emergency lamp
                    if (param1 == "")
                        param1 = "-1";

                    // Convert.ToInt32(param1, 10) needs base-10 digits, so an empty param1 is
                    // swapped for "-1" around the call and restored after it. Any other
                    // non-numeric text throws into the catch after the row is already inserted.
                    // The insert call sets the first flag and passes -1 as the last argument.
                    bRes = bigQuery.GenerateNodesAndAddressesEmergencyLamps(device.DeviceFamily, device.ID, Convert.ToInt32(param1, 10), name, true, false, false, false, -1, out sNewNodes);

                    if (param1 == "-1")
                        param1 = "";
                }
                else
                {
                    // For an existing row the diff decides everything: an empty string means no
                    // field differs, and the method returns true without sending SQL.
                    string sTraceNotes = GetSaveChangesTraceNotes();

                    if (sTraceNotes.Length > 0)
                    {
                        // UPDATE
                        cmd.CommandText = "UPDATE EMERGENCY_LAMPS SET " +
                            "  NAME = '" + Conversion.StrToSQL(name) + "'" +
                            ", UBICATION = '" + Conversion.StrToSQL(ubication) + "'" +
                            ", PARAM1 = '" + Conversion.StrToSQL(param1) + "'" +
                            ", PARAM2 = '" + Conversion.StrToSQL(param2) + "'" +
                            ", PARAM3 = '" + Conversion.StrToSQL(param3) + "'" +
                            ", PARAM4 = '" + Conversion.StrToSQL(param4) + "'" +
                            ",  AUTONOMY = " + Convert.ToInt32(autonomy).ToString() + "" +
                            ",  UPDATED = 1" +
                            ", USERNAME = '" + Conversion.StrToSQL(CurrentUsernameEdit) + "'" +
                            ", TIMESTAMP = GETDATE()" +
                            ",  ID_DEVICE = " + Convert.ToInt32(idDevice).ToString() +
                            " WHERE ID=" + ID.ToString() + ";";

                        // True only when the UPDATE matched at least one row. Zero rows skips the
                        // node work and returns false.
                        bRes = cmd.ExecuteNonQuery() > 0;

                        //Trace
                        if (traceActive)
                        {
                            SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Modify, cmd.CommandText, sTraceNotes);
                        }

                        if (bRes)
                        {
                            timeStamp = DateTime.Now;
                            usernameEdit = CurrentUsernameEdit;

                            // These Contains checks look for the label strings passed to
                            // AddDifferenceToTraceNote above, so renaming a label changes which
                            // regenerations run. A rename sets the second flag instead of the
                            // first and passes -1 as the last argument.
                            if (sTraceNotes.Contains("NAME"))
                            {
                                if (param1 == "")
                                    param1 = "-1";

                                bRes = bigQuery.GenerateNodesAndAddressesEmergencyLamps(device.DeviceFamily, device.ID, Convert.ToInt32(param1, 10), name, false, true, false, false, -1, out sNewNodes);

                                if (param1 == "-1")
                                    param1 = "";
                            }

                            if (sTraceNotes.Contains("PARAM1"))
                            {
                                if (param1 == "")
                                    param1 = "-1";

                                // A PARAM1 change sets the first and fourth flags and passes the
                                // previous PARAM1 as the last argument, or -1 if it was empty;
                                // changing 5 to 7 passes 7 third and 5 last. This call runs after
                                // the rename call, so its result replaces bRes when both fields
                                // changed.
                                bRes = bigQuery.GenerateNodesAndAddressesEmergencyLamps(device.DeviceFamily, device.ID, Convert.ToInt32(param1, 10), name, true, false, false, true, previous_param1 == "" ? -1 : Convert.ToInt32(previous_param1, 10), out sNewNodes);

                                if (param1 == "-1")
                                    param1 = "";
                            }
                        }
                    }
                    else
                    {
                        // No critic details has changed
                        bRes = true;
                    }
                }

                UpdatePreviousValues();

            }
            catch (System.Exception ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                }

                ExceptionMessage = ex.Message;
                bRes = false;
            }
            finally
            {
                // Close runs whenever the state is not Closed, including after a failed device
                // lookup or query.
                if (con != null && con.State != System.Data.ConnectionState.Closed)
                {
                    con.Close();
                }
            }

            return bRes;
        }

        /// <summary>
        /// Unlinks the lamp from its groups, marks the row DELETED = 1 rather than removing it, and
        /// regenerates nodes. The regeneration sets the fourth flag and passes the current PARAM1
        /// as both the third and the last argument. A null bigQuery throws at the device lookup
        /// before any SQL runs.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bRes = false;
            SqlCommand cmd;
            SqlConnection con = new SqlConnection();

            try
            {
                // We remove the nodes associated to this emergency lamp
                BIGDeviceDB device;
                bigQuery.GetDeviceByID(idDevice, out device);

                con.ConnectionString = connectionString;

                cmd = new SqlCommand();
                cmd.Connection = con;
                cmd.CommandType = System.Data.CommandType.Text;
                con.Open();

                // DELETE CONNECTIONS TO GROUPS
                cmd.CommandText = "DELETE FROM EMERGENCY_LAMPS_EMERGENCY_LAMPS_GROUPS WHERE ID_EMERGENCY_LAMP=" + fi.ToString();
                cmd.ExecuteNonQuery();

                // Update DELETED
                cmd.CommandText = "UPDATE EMERGENCY_LAMPS SET DELETED = 1 WHERE ID=" + fi.ToString();
                cmd.ExecuteNonQuery();




                string sNewNodes;

                if (param1 == "")
                    param1 = "-1";

                bRes = bigQuery.GenerateNodesAndAddressesEmergencyLamps(device.DeviceFamily, device.ID, Convert.ToInt32(param1, 10), name, false, false, false, true, Convert.ToInt32(param1, 10), out sNewNodes);

                if (param1 == "-1")
                    param1 = "";

                //Trace
                if (traceActive)
                {
                    // At this point CommandText holds the DELETED update, the last statement
                    // executed, so that SQL is what the trace records.
                    SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Delete, cmd.CommandText, "Removed record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                }

                // With fi back at -1, a later SaveChanges on this object inserts a new row instead
                // of updating the flagged one.
                fi = -1;
                bRes = true;
            }
            catch (System.Exception ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99, this.GetType().Name, "Delete", ex.Message);
                }

                bRes = false;
            }
            finally
            {
                if (con != null && con.State != System.Data.ConnectionState.Closed)
                {
                    con.Close();
                }
            }

            return bRes;
        }
        #endregion
    }
}
