/*
 * Holds one ENVIRONMENT_DEVICES row in memory, linking a device ID to an environment ID along with
 * the command strings and scenario IDs for valid and invalid access, and writes it to SQL Server.
 * A set of previous_ fields holds a snapshot of the six stored columns, and
 * GetSaveChangesTraceNotes compares the live values against it. SaveChanges inserts when ID is -1.
 * Otherwise it updates only if that comparison finds a difference, and it refreshes the snapshot
 * after success. Delete clears dependent state-box, address and link rows for the environment and
 * for suites whose room is that environment, then sets ID back to -1.
 */
namespace BIG.Database.Classes
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// With ClassInterfaceType.None no automatic class interface is generated, so COM clients reach
    /// this object only through the interfaces it implements, such as IBIGEnvironmentDeviceDB.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    public class BIGEnvironmentDeviceDB : BIGAbstractClassDB, IBIGEnvironmentDeviceDB
    {
        private int idDevice;
        private int idEnvironment;
        /// <summary>
        /// The three descriptive strings are neither written by SaveChanges nor compared against
        /// the snapshot, so changing only these never causes an update.
        /// </summary>
        private string deviceDescription = "";
        private string environmentDescription = "";
        private string environmentRoom = "";
        private string validAccessCommands = "";
        private string invalidAccessCommands = "";
        /// <summary>
        /// -1 is the default scenario ID, and it is written into the row unquoted when left
        /// unchanged.
        /// </summary>
        private int validAccessIDScenario = -1;
        private int invalidAccessIDScenario = -1;
        /// <summary>
        /// The snapshot defaults match the live defaults, so a freshly built object reports no
        /// differences until a tracked field is set.
        /// </summary>
        private int previous_idDevice;
        private int previous_idEnvironment;
        private string previous_validAccessCommands = "";
        private string previous_invalidAccessCommands = "";
        private int previous_validAccessIDScenario = -1;
        private int previous_invalidAccessIDScenario = -1;

        public int IDDevice
        {
            set
            {
                this.idDevice = value;
            }
            get
            {
                return this.idDevice;
            }
        }

        public int IDEnvironment
        {
            set
            {
                this.idEnvironment = value;
            }
            get
            {
                return this.idEnvironment;
            }
        }

        public string DeviceDescription
        {
            set
            {
                // Each string setter stores what DelphiValueToString returns rather than value
                // itself, and the getters hand back that stored result.
                this.deviceDescription = BIG.Static.Conversion.DelphiValueToString(value);
            }
            get
            {
                return this.deviceDescription;
            }
        }

        public string EnvironmentDescription
        {
            set
            {
                this.environmentDescription = BIG.Static.Conversion.DelphiValueToString(value);
            }
            get
            {
                return this.environmentDescription;
            }
        }

        public string EnvironmentRoom
        {
            set
            {
                this.environmentRoom = BIG.Static.Conversion.DelphiValueToString(value);
            }
            get
            {
                return this.environmentRoom;
            }
        }

        public string ValidAccessCommands
        {
            set
            {
                this.validAccessCommands = BIG.Static.Conversion.DelphiValueToString(value);
            }
            get
            {
                return this.validAccessCommands;
            }
        }

        public string InvalidAccessCommands
        {
            set
            {
                this.invalidAccessCommands = BIG.Static.Conversion.DelphiValueToString(value);
            }
            get
            {
                return this.invalidAccessCommands;
            }
        }

        public int ValidAccessIDScenario
        {
            set
            {
                this.validAccessIDScenario = value;
            }
            get
            {
                return this.validAccessIDScenario;
            }
        }

        public int InvalidAccessIDScenario
        {
            set
            {
                this.invalidAccessIDScenario = value;
            }
            get
            {
                return this.invalidAccessIDScenario;
            }
        }

        /// <summary>
        /// None of the constructors adds logic. connectionString, traceActive and bigLogger, used
        /// below, are inherited members set by the base.
        /// </summary>
        public BIGEnvironmentDeviceDB() : base()
        {
        }

        public BIGEnvironmentDeviceDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {
        }

        public BIGEnvironmentDeviceDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// After this copy GetSaveChangesTraceNotes() returns an empty string until one of the six
        /// tracked fields changes, so SaveChanges on an existing row writes nothing.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            this.previous_idDevice = this.idDevice;
            this.previous_idEnvironment = this.idEnvironment;
            this.previous_validAccessCommands = this.validAccessCommands;
            this.previous_invalidAccessCommands = this.invalidAccessCommands;
            this.previous_validAccessIDScenario = this.validAccessIDScenario;
            this.previous_invalidAccessIDScenario = this.invalidAccessIDScenario;
        }

        protected override string GetSaveChangesTraceNotes()
        {
            // Passing false reports only changed fields. SaveChanges treats an empty result as
            // "nothing to save", so this note doubles as the change test.
            return this.GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// stringRepr starts empty and grows only through AddDifferenceToTraceNote. bTraceAll=true
        /// lists all six fields whatever their state, which the create and delete traces use. If an
        /// exception occurs, the note built so far is returned.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string stringRepr = "";
            try
            {
                // Example: previous_idDevice 5 and idDevice 7 add an ID_DEVICE entry carrying 5
                // and 7, while equal values add nothing.
                if (bTraceAll || (this.previous_idDevice != this.idDevice))
                {
                    this.AddDifferenceToTraceNote("ID_DEVICE", this.previous_idDevice, this.idDevice, ref stringRepr);
                }

                if (bTraceAll || (this.previous_idEnvironment != this.idEnvironment))
                {
                    this.AddDifferenceToTraceNote("ID_ENVIRONMENT", this.previous_idEnvironment, this.idEnvironment, ref stringRepr);
                }

                // For strings, != compares contents, so an equal string held in a different
                // instance does not count as a change.
                if (bTraceAll || (this.previous_validAccessCommands != this.validAccessCommands))
                {
                    this.AddDifferenceToTraceNote("VALID_ACCESS_COMMANDS", this.previous_validAccessCommands, this.validAccessCommands, ref stringRepr);
                }

                if (bTraceAll || (this.previous_invalidAccessCommands != this.invalidAccessCommands))
                {
                    this.AddDifferenceToTraceNote("INVALID_ACCESS_COMMANDS", this.previous_invalidAccessCommands, this.invalidAccessCommands, ref stringRepr);
                }

                if (bTraceAll || (this.previous_validAccessIDScenario != this.validAccessIDScenario))
                {
                    this.AddDifferenceToTraceNote("VALID_ACCESS_IDSCENARIO", this.previous_validAccessIDScenario, this.validAccessIDScenario, ref stringRepr);
                }

                if (bTraceAll || (this.previous_invalidAccessIDScenario != this.invalidAccessIDScenario))
                {
                    this.AddDifferenceToTraceNote("INVALID_ACCESS_IDSCENARIO", this.previous_invalidAccessIDScenario, this.invalidAccessIDScenario, ref stringRepr);
                }
            }
            catch (Exception ex)
            {
                // Without a logger the exception is dropped silently and the partial note is still
                // returned.
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(99, base.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
                }
            }
            return stringRepr;
        }

        protected override void SetTraceDetails()
        {
            // These inherited trace settings classify every trace written by this class and name
            // ENVIRONMENT_DEVICES as its table.
            this.traceArea = Static.Enum.BlackBox.Area.AREA_DEVICES;
            this.traceSection = Static.Enum.BlackBox.Section.SECTION_ENVIRONMENT_DEVICES;
            this.traceCategory = Static.Enum.BlackBox.Category.CATEGORY_DEVICES_ENVIRONMENTS;
            this.traceSubCategory = Static.Enum.BlackBox.SubCategory.SUBCATEGORY_NOT_SPECIALIZED;
            this.tablenameRef = "ENVIRONMENT_DEVICES";
        }

        /// <summary>
        /// Returns true after an insert, after an update that touched a row, or when nothing
        /// changed. It returns false with ExceptionMessage filled on an exception, and false with
        /// an empty ExceptionMessage when the update matched no row.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool boolRes = false;
            System.Data.SqlClient.SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection();
            ExceptionMessage = "";
            try
            {
                sqlConn.ConnectionString = this.connectionString;
                System.Data.SqlClient.SqlCommand sqlComm = new System.Data.SqlClient.SqlCommand();
                sqlComm.Connection = sqlConn;
                sqlComm.CommandType = System.Data.CommandType.Text;
                // A null username becomes "", so the parameter always carries a value.
                sqlComm.Parameters.AddWithValue("@USERNAME", (object)CurrentUsernameEdit ?? "");
                sqlConn.Open();

                // An ID of -1 marks an object not yet stored; Delete also sets it back to -1.
                if (this.ID == -1)
                {
                    // The batch inserts only when no row links this environment and device.
                    // Otherwise it returns the existing row's ID without writing any values.
                    // Example: if environment 3 and device 12 already sit in row 40, ID becomes
                    // 40, the commands and scenarios held here are not stored, and the save still
                    // succeeds. SET NOCOUNT ON stops the insert's row count from being reported.
                    sqlComm.CommandText = "IF (SELECT COUNT(ID) FROM ENVIRONMENT_DEVICES WHERE [ID_ENVIRONMENT]=" + this.idEnvironment.ToString() + " AND [ID_DEVICE]=" + this.idDevice.ToString() + ") = 0 " +
                        "BEGIN " +
                        "SET NOCOUNT ON; " +
                        "INSERT INTO ENVIRONMENT_DEVICES (ID_ENVIRONMENT,ID_DEVICE,USERNAME,TIMESTAMP,VALID_ACCESS_COMMANDS,INVALID_ACCESS_COMMANDS,VALID_ACCESS_IDSCENARIO,INVALID_ACCESS_IDSCENARIO) " +
                        "VALUES (" + this.idEnvironment.ToString() + "," + this.idDevice.ToString() + ",@USERNAME,GETDATE(),'" + Static.Conversion.StrToSQL(this.validAccessCommands) + "','" + Static.Conversion.StrToSQL(this.invalidAccessCommands) + "'," + this.validAccessIDScenario.ToString() + "," + this.invalidAccessIDScenario.ToString() + ") " +
                        "SELECT SCOPE_IDENTITY() AS ANAID; " +
                        "END ELSE BEGIN SELECT ID FROM ENVIRONMENT_DEVICES WHERE [ID_ENVIRONMENT]=" + this.idEnvironment.ToString() + " AND [ID_DEVICE]=" + this.idDevice.ToString() + ";END;";

                    // The scalar is either SCOPE_IDENTITY() or the existing ID; Convert.ToInt32
                    // accepts both.
                    this.ID = Convert.ToInt32(sqlComm.ExecuteScalar());
                    if (this.traceActive)
                    {
                        // The full note is used because the snapshot says nothing about a new row.
                        // The trace reads "New record" even when an existing row was found.
                        this.SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.ACTION_CREATE, sqlComm.CommandText, "New record ID = " + this.ID.ToString() + " " + this.GetSaveChangesTraceNotes(true));
                    }

                    // The TIMESTAMP set by GETDATE() is read back so the object holds the server's
                    // exact value, which the next update's WHERE clause must match.
                    sqlComm.CommandText = "SELECT TIMESTAMP FROM ENVIRONMENT_DEVICES WHERE ID=" + this.ID.ToString();
                    this.timeStamp = Convert.ToDateTime(sqlComm.ExecuteScalar(), Static.BIG.ITCultureInfo());

                    this.usernameEdit = CurrentUsernameEdit;

                    boolRes = true;
                }
                else
                {
                    // The differences are computed before any SQL is built; an empty note skips
                    // the update entirely.
                    string strTraceMessage = this.GetSaveChangesTraceNotes();
                    if (strTraceMessage.Length > 0)
                    {
                        // The update applies only if the row's TIMESTAMP still equals the value
                        // this object last read. An object whose timestamp was never set
                        // (MinValue) matches rows with a NULL timestamp instead.
                        string strTimeStamp = "TIMESTAMP=" + Static.Conversion.DateTimeToSQL(this.TimeStamp);
                        if (this.timeStamp == DateTime.MinValue)
                        {
                            strTimeStamp = "TIMESTAMP IS NULL";
                        }

                        // All six tracked columns are written, not just the changed ones. USERNAME
                        // and TIMESTAMP are renewed too, so the row gets a new timestamp.
                        sqlComm.CommandText = "UPDATE ENVIRONMENT_DEVICES SET ID_ENVIRONMENT=" + this.idEnvironment.ToString() + ", ID_DEVICE=" + this.idDevice.ToString() + ", USERNAME=@USERNAME,TIMESTAMP=GETDATE(),VALID_ACCESS_COMMANDS='" + Static.Conversion.StrToSQL(this.validAccessCommands) + "',INVALID_ACCESS_COMMANDS='" + Static.Conversion.StrToSQL(this.invalidAccessCommands) + "',VALID_ACCESS_IDSCENARIO=" + this.validAccessIDScenario.ToString()+",INVALID_ACCESS_IDSCENARIO=" + this.invalidAccessIDScenario.ToString() + " WHERE " + strTimeStamp + " AND ID=" + this.ID.ToString() + ";";
                        // Zero affected rows means the timestamp no longer matched or the row is
                        // gone. The snapshot is then left as it was, and the method returns false
                        // without an exception message.
                        boolRes = sqlComm.ExecuteNonQuery() > 0;

                        if (this.traceActive)
                        {
                            // The update trace is written even when no row was affected.
                            this.SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.ACTION_UPDATE, sqlComm.CommandText, strTraceMessage);
                        }

                        if (boolRes)
                        {
                            // Refreshing the timestamp keeps the next update's concurrency check
                            // matching this save.
                            sqlComm.CommandText = "SELECT TIMESTAMP FROM ENVIRONMENT_DEVICES WHERE ID=" + this.ID.ToString();
                            this.timeStamp = Convert.ToDateTime(sqlComm.ExecuteScalar(), Static.BIG.ITCultureInfo());

                            this.usernameEdit = CurrentUsernameEdit;

                            boolRes = true;
                        }
                    }
                    else
                    {
                        // With nothing changed the save counts as a success, although the
                        // connection was still opened.
                        boolRes = true;
                    }
                }

                // Resets the baseline for change detection only after a successful save, so a
                // retry after a concurrency conflict still finds the differences to write.
                if (boolRes)
                    this.UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(99, base.GetType().Name, "SaveChanges", ex.Message);
                }
                // This catch is the only place that fills ExceptionMessage.
                ExceptionMessage = ex.Message;
                boolRes = false;
            }
            finally
            {
                // The finally block closes the connection on every path, including early failures
                // after Open.
                if (sqlConn != null)
                {
                    if (sqlConn.State != System.Data.ConnectionState.Closed)
                        sqlConn.Close();
                }
            }
            return boolRes;
        }

        /// <summary>
        /// Dependent rows are removed before the link row, and each step runs in a pair: first for
        /// the environment itself, then for environments listed as SUITE_ID under ROOM_ID equal to
        /// it. Statements run one by one, so an exception partway leaves earlier deletions in
        /// place, returns false and keeps ID unchanged.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool boolRes = false;
            System.Data.SqlClient.SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection();
            try
            {
                sqlConn.ConnectionString = this.connectionString;
                System.Data.SqlClient.SqlCommand sqlComm = new System.Data.SqlClient.SqlCommand();
                sqlComm.Connection = sqlConn;
                sqlComm.CommandType = System.Data.CommandType.Text;
                sqlConn.Open();

                // This removes thermostat state boxes for this device on custom interfaces that
                // belong to the environment.
                sqlComm.CommandText = "DELETE WCS_THERMOSTAT_STATEBOX WHERE ID_DEVICE="+this.idDevice.ToString()+" AND ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" + this.idEnvironment.ToString() + ")";
                sqlComm.ExecuteNonQuery();
                // This uses IN with a subquery, so suites of the room that map to more than one
                // custom interface are all covered.
                sqlComm.CommandText = "DELETE WCS_THERMOSTAT_STATEBOX WHERE ID_DEVICE=" + this.idDevice.ToString() + " AND ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT IN (SELECT SUITE_ID FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + this.idEnvironment.ToString() + "))";
                sqlComm.ExecuteNonQuery();

                // This does the same for blind/shutter actuator state boxes, first for the
                // environment and then for its room's suites.
                sqlComm.CommandText = "DELETE WCS_BLINDSHUTTERACTUATOR_STATEBOX WHERE ID_DEVICE=" + this.idDevice.ToString() + " AND ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" + this.idEnvironment.ToString() + ")";
                sqlComm.ExecuteNonQuery();
                sqlComm.CommandText = "DELETE WCS_BLINDSHUTTERACTUATOR_STATEBOX WHERE ID_DEVICE=" + this.idDevice.ToString() + " AND ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT IN (SELECT SUITE_ID FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + this.idEnvironment.ToString() + "))";
                sqlComm.ExecuteNonQuery();

                // This does the same for DALI gateway state boxes.
                sqlComm.CommandText = "DELETE WCS_DALIGATEWAY_STATEBOX WHERE ID_DEVICE=" + this.idDevice.ToString() + " AND ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" + this.idEnvironment.ToString() + ")";
                sqlComm.ExecuteNonQuery();
                sqlComm.CommandText = "DELETE WCS_DALIGATEWAY_STATEBOX WHERE ID_DEVICE=" + this.idDevice.ToString() + " AND ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT IN (SELECT SUITE_ID FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + this.idEnvironment.ToString() + "))";
                sqlComm.ExecuteNonQuery();

                // This matches state boxes by the device's INSTANCEGUID and by addresses linked
                // both to the environment and to the device. It must run before the
                // ENVIRONMENT_ADDRESSES deletes below, because its subquery reads those links.
                sqlComm.CommandText = "DELETE WCS_STATEBOX WHERE INSTANCEGUID=(SELECT INSTANCEGUID FROM DEVICES WHERE ID=" + this.idDevice.ToString() + ") AND ADDRESS_COMMAND IN (SELECT [ADDRESS] FROM [ADDRESSES] WHERE ID IN (SELECT ID_ADDRESS FROM ENVIRONMENT_ADDRESSES WHERE ID_ENVIRONMENT=" + this.idEnvironment.ToString() + ") AND ID IN (SELECT ID_ADDRESS FROM ADDRESSES_DEVICES WHERE ID_DEVICE=" + this.idDevice.ToString() + ")) AND ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" + this.idEnvironment.ToString() + ")";
                sqlComm.ExecuteNonQuery();
                sqlComm.CommandText = "DELETE WCS_STATEBOX WHERE INSTANCEGUID=(SELECT INSTANCEGUID FROM DEVICES WHERE ID=" + this.idDevice.ToString() + ") AND ADDRESS_COMMAND IN (SELECT [ADDRESS] FROM [ADDRESSES] WHERE ID IN (SELECT ID_ADDRESS FROM ENVIRONMENT_ADDRESSES WHERE ID_ENVIRONMENT IN (SELECT SUITE_ID FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + this.idEnvironment.ToString() + ")) AND ID IN (SELECT ID_ADDRESS FROM ADDRESSES_DEVICES WHERE ID_DEVICE=" + this.idDevice.ToString() + ")) AND ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT IN (SELECT SUITE_ID FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + this.idEnvironment.ToString() + "))";
                sqlComm.ExecuteNonQuery();

                // This unlinks the device's addresses from the environment, then from the suites
                // of that room.
                sqlComm.CommandText = "DELETE ENVIRONMENT_ADDRESSES WHERE ID_ADDRESS IN (SELECT ID_ADDRESS FROM ADDRESSES_DEVICES WHERE ID_DEVICE=" + this.idDevice.ToString() + ") AND ID_ENVIRONMENT=" + this.idEnvironment.ToString();
                sqlComm.ExecuteNonQuery();
                sqlComm.CommandText = "DELETE ENVIRONMENT_ADDRESSES WHERE ID_ADDRESS IN (SELECT ID_ADDRESS FROM ADDRESSES_DEVICES WHERE ID_DEVICE=" + this.idDevice.ToString() + ") AND ID_ENVIRONMENT IN (SELECT SUITE_ID FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + this.idEnvironment.ToString() + ")";
                sqlComm.ExecuteNonQuery();


                // The link row is removed by its own ID; the next statement removes links of the
                // same device in the room's suites.
                sqlComm.CommandText = "DELETE FROM ENVIRONMENT_DEVICES WHERE ID=" + this.ID.ToString();
                sqlComm.ExecuteNonQuery();
                sqlComm.CommandText = "DELETE ENVIRONMENT_DEVICES WHERE ID_DEVICE=" + this.idDevice.ToString() + " AND ID_ENVIRONMENT IN (SELECT SUITE_ID FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + this.idEnvironment.ToString() + ")";
                sqlComm.ExecuteNonQuery();

                if (this.traceActive)
                {
                    // The trace stores only the last statement run (the suite delete), together
                    // with the current values of all six fields.
                    this.SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.ACTION_DELETE, sqlComm.CommandText, "Removed record ID = " + this.ID.ToString() + " " + this.GetSaveChangesTraceNotes(true));
                }

                // With ID back to -1, a later SaveChanges on this object would insert again.
                this.ID = -1;
                boolRes = true;
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(99, base.GetType().Name, "Delete", ex.Message);
                }
                // Unlike SaveChanges, Delete hands no message back; the error reaches only the
                // logger, if there is one.
                boolRes = false;
            }
            finally
            {
                if (sqlConn != null)
                {
                    if (sqlConn.State != System.Data.ConnectionState.Closed)
                        sqlConn.Close();
                }
            }
            return boolRes;
        }
    }
}
