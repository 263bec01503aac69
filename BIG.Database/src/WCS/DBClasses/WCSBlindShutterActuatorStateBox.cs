/*
 * Stores one blind shutter actuator state box in WCS_BLINDSHUTTERACTUATOR_STATEBOX. The box is
 * placed on a custom interface and bound to a device and one of that device's outputs. Layout and
 * header fields come from WCSRootStateBox; this class adds the device id and output, plus a device
 * name and address that are only read from joined columns. SaveChanges inserts when _id is -1.
 * Otherwise it updates only when GetSaveChangesTraceNotes finds a difference from the snapshot
 * taken by UpdatePreviousValues, and the update also writes the header text as the device's custom
 * description for key Output + 1.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BIG.Database.Classes;
using BIG.Static.Enum;
using BIG.Shared.Classes;
using System.Reflection;
using BIG.Static;

namespace BIG.Database.WCS.DBClasses
{
    //***********************************************************
    public class WCSBlindShutterActuatorStateBox : WCSRootStateBox, IWCSBlindShutterActuatorStateBox, IWCSRootStateBox, IBIGAbstractClassDB
    {
        //***********************************************************
        private int _idDevice = -1, _previous_idDevice = -1;
        /// <summary>
        /// Output index on the device, -1 until set or loaded; the previous copy exists only so
        /// GetSaveChangesTraceNotes can spot a change.
        /// </summary>
        private int _output=-1, _previous_output = -1;
        /// <summary>
        /// Display-only name, filled by LoadFromReader or the setter; SaveChanges never writes it
        /// and changes to it are not tracked.
        /// </summary>
        private string _deviceName = "";
        /// <summary>
        /// Display-only address taken from PHYSICAL_ADDRESS; like the name, it is neither saved nor
        /// tracked.
        /// </summary>
        private string _deviceAddress = "";


        //***********************************************************
        public int IDDevice
        {
            get { return _idDevice; }
            set { _idDevice = value; }
        }
        //***********************************************************
        public int Output
        {
            get { return _output; }
            set { _output = value; }
        }

        public string DeviceName
        {
            get
            {
                return _deviceName;
            }
            set
            {
                _deviceName = value;
            }
        }

        public string DeviceAddress
        {
            get
            {
                return _deviceAddress;
            }
            set
            {
                _deviceAddress = value;
            }
        }

        /// <summary>
        /// Puts the address in front of the name only when there is one: address "1.1.5" and name
        /// "Kitchen" give "1.1.5 - Kitchen", while an empty address gives just "Kitchen".
        /// </summary>
        public string DeviceAddressAndName
        {
            get
            {
                string str = _deviceName;
                if (_deviceAddress.Length > 0) str = _deviceAddress + " - " + str;
                return str;
            }
        }

        //***********************************************************
        /// <summary>
        /// 6 for a blind shutter actuator box (see WCSRootStateBox.StateBoxNum).
        /// </summary>
        public override int StateBoxNum { get { return 6; } }

        /// <summary>
        /// Builds a box that is not yet saved; device id and output stay at -1 until they are
        /// assigned.
        /// </summary>
        public WCSBlindShutterActuatorStateBox(Logger BIGLogger, BIGQuery BIGQuery)
            : base(BIGLogger, BIGQuery)
        {
        }
        //***********************************************************
        public WCSBlindShutterActuatorStateBox(Logger BIGLogger, BIGQuery BIGQuery, SqlDataReader Reader)
            : base(BIGLogger, BIGQuery, Reader)
        {
        }

        //***********************************************************
        public override void UpdatePreviousValues()
        {
            // Calls the base first so the layout snapshot is taken as well, then snapshots the
            // only two extra tracked fields, device id and output.
            base.UpdatePreviousValues();
            _previous_idDevice = _idDevice;
            _previous_output = _output;
        }
        //***********************************************************
        protected override string GetSaveChangesTraceNotes()
        {
            // Starts from the layout differences and appends ID_DEVICE and OUTPUT changes;
            // SaveChanges takes the UPDATE branch only when this string is non-empty.
            string Notes = base.GetSaveChangesTraceNotes();

            if (_previous_idDevice != _idDevice)
                AddDifferenceToTraceNote("ID_DEVICE", _previous_idDevice, this.IDDevice, ref Notes);

            if (_previous_output != _output)
                AddDifferenceToTraceNote("OUTPUT", _previous_output, this.Output, ref Notes);


            return Notes;
        }
        //***********************************************************
        protected override void SetTraceDetails()
        {
            base.SetTraceDetails();
            // The base has already reset area, section and category to NotSet; this adds the table
            // name as the trace function.
            traceFunction = "WCS_BLINDSHUTTERACTUATOR_STATEBOX";

        }
        //***********************************************************
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            // Stays false unless one of the branches below completes.
            bool Ret = false;
            SqlConnection Conn = new SqlConnection();

            ExceptionMessage = "";

            try
            {
                Conn.ConnectionString = connectionString;
                SqlCommand sqlcmd = new SqlCommand();
                sqlcmd.Connection = Conn;
                sqlcmd.CommandType = CommandType.Text;
                // The same command object is reused for every statement in this call, so the
                // username parameter is added once; a null username is sent as an empty string.
                sqlcmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                Conn.Open();

                // An _id of -1 means the row does not exist yet, so this path inserts instead of
                // updating.
                if (_id == -1)
                {
                    // SET NOCOUNT ON suppresses row-count results, so ExecuteScalar returns the
                    // SCOPE_IDENTITY value selected after the insert. Booleans are written as bits
                    // through GetBitFromBoolean, and the header text as an N'' Unicode literal
                    // passed through StrToSQL.
                    sqlcmd.CommandText = "SET NOCOUNT ON; INSERT INTO WCS_BLINDSHUTTERACTUATOR_STATEBOX ([ID_CUSTOM_INTERFACE],[VISIBLE],[LEFT],[TOP],[WIDTH],[HEIGHT],[ID_DEVICE],[OUTPUT],[HEADER_TEXT],[HEADER_VISIBLE], [USERNAME], [TIMESTAMP], [FUNCTION]) VALUES(" +
                                    this.IDCustomInterface.ToString() + "," +
                                    Conversion.GetBitFromBoolean(this.Visible).ToString() + "," +
                                    this.Left.ToString() + "," +
                                    this.Top.ToString() + "," +
                                    this.Width.ToString() + "," +
                                    this.Height.ToString() + "," +
                                    this.IDDevice.ToString() + "," +
                                    this.Output.ToString() + "," +
                                    "N'" + Conversion.StrToSQL(this.HeaderText) + "'," +
                                    Conversion.GetBitFromBoolean(this.HeaderVisible).ToString() + 
                                    ", @USERNAME, GETDATE(), " + this.Function.ToString() +
                                    ") SELECT SCOPE_IDENTITY() AS ANAID;";
                    // Keeps the new identity, so later SaveChanges calls update this row and
                    // Delete targets it.
                    _id = Convert.ToInt32(sqlcmd.ExecuteScalar());
                    Ret = true;
                }
                else if (GetSaveChangesTraceNotes().Length > 0)
                {
                    // Once any tracked field differs, every column is rewritten, not only the
                    // changed ones; TIMESTAMP comes from the server's GETDATE().
                    sqlcmd.CommandText = "UPDATE WCS_BLINDSHUTTERACTUATOR_STATEBOX SET " +
                        "[ID_CUSTOM_INTERFACE]=" + this.IDCustomInterface.ToString() + "," +
                        "[VISIBLE]=" + Conversion.GetBitFromBoolean(this.Visible).ToString() + "," +
                        "[LEFT]=" + this.Left.ToString() + "," +
                        "[TOP]=" + this.Top.ToString() + "," +
                        "[WIDTH]=" + this.Width.ToString() + "," +
                        "[HEIGHT]=" + this.Height.ToString() + "," +
                        "[ID_DEVICE]=" + this.IDDevice.ToString() + "," +
                        "[OUTPUT]='" + this.Output.ToString() + "'," +
                        "[HEADER_TEXT]=" + "N'" + Conversion.StrToSQL(this.HeaderText) + "'," +
                        "[HEADER_VISIBLE]=" + Conversion.GetBitFromBoolean(_headerVisible).ToString() + 
                        ", [USERNAME] = @USERNAME, [TIMESTAMP] = GETDATE(), [FUNCTION]=" + this.Function.ToString() +
                        " WHERE ID=" + _id.ToString() + ";";

                    // Ret reflects only this row update; the description statements that follow do
                    // not change Ret unless they throw.
                    Ret = sqlcmd.ExecuteNonQuery() > 0;

                    // AGGIORNO ANCHE LA TABELLA DEI CUSTOM DESCRIPTION
                    sqlcmd.CommandText =
                        "UPDATE DEVICES_CUSTOM_DESCRIPTIONS " +
                        "   SET [USERNAME] = @USERNAME, " +
                        "       [TIMESTAMP] = GETDATE(), " +
                        "       CUSTOM_DESCRIPTION=N'" + Conversion.StrToSQL(this.HeaderText) + "' " +
                        " WHERE [KEY]=" + (this.Output + 1).ToString() + 
                        "   AND ID_DEVICE=" + this.IDDevice.ToString() + ";";

                    // Works as an upsert: when no description row exists for this device and key,
                    // one is inserted. The key is Output + 1, so output 0 maps to key 1.
                    if (sqlcmd.ExecuteNonQuery() == 0)
                    {
                        sqlcmd.CommandText =
                            "INSERT INTO DEVICES_CUSTOM_DESCRIPTIONS (ID_DEVICE, [KEY], CUSTOM_DESCRIPTION, [USERNAME], [TIMESTAMP]) " +
                            "VALUES (" +
                            this.IDDevice.ToString() + ", " +
                            (this.Output + 1).ToString() + ", " +
                            "N'" + Conversion.StrToSQL(_headerText) + "', " +
                            "@USERNAME, " +
                            "GETDATE());";
                        // The row count of this insert is not checked.
                        sqlcmd.ExecuteNonQuery();
                    }
                }
                else
                    Ret = true;


                // Runs after the insert, the update and the nothing-changed branches alike, so the
                // snapshot matches the saved values. An exception skips it, which leaves the
                // pending differences in place for the next attempt.
                this.UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // Logs with the class and method name and returns the message through the out
                // parameter, so the caller gets false together with the reason.
                bigLogger.LogException(ex, GetType().Name, MethodInfo.GetCurrentMethod().Name);
                ExceptionMessage = ex.Message;
                Ret = false;
            }
            finally
            {

                // Runs on both success and failure, and closes the connection only when it is not
                // already closed.
                if (Conn != null)
                    if (Conn.State != ConnectionState.Closed) Conn.Close();
            }
            return Ret;
        }

     
        //***********************************************************
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool Ret = false;
            SqlConnection Conn = new SqlConnection();

            try
            {
                Conn.ConnectionString = connectionString;
                SqlCommand sqlcmd = new SqlCommand();
                sqlcmd.Connection = Conn;
                sqlcmd.CommandType = CommandType.Text;

                Conn.Open();

                // Deletes by the stored _id alone; the username argument is not used in this
                // statement.
                sqlcmd.CommandText = "DELETE FROM WCS_BLINDSHUTTERACTUATOR_STATEBOX WHERE ID=" + _id.ToString();
                sqlcmd.ExecuteNonQuery();

                // Marks the object as unsaved, so a later SaveChanges inserts a fresh row.
                _id = -1;
                Ret = true;
            }
            catch (Exception ex)
            {
                bigLogger.LogException(ex, GetType().Name, MethodInfo.GetCurrentMethod().Name);
                Ret = false;
            }
            finally
            {

                if (Conn != null)
                    if (Conn.State != ConnectionState.Closed) Conn.Close();
            }

            return Ret;
        }


        protected override bool LoadFromReader(SqlDataReader Reader)
        {
            // The base loads the layout columns first; Ret becomes false if either the base or a
            // conversion here fails.
            bool Ret = base.LoadFromReader(Reader);

            try
            {
                // Each column is read only when the reader has it, so a query without the device
                // join leaves the defaults untouched.
                if (HasColumn(Reader, "ID_DEVICE"))
                    _idDevice = Convert.ToInt32(Reader["ID_DEVICE"]);

                if (HasColumn(Reader, "DEVICE_CUSTOM_NAME"))
                    _deviceName = Convert.ToString(Reader["DEVICE_CUSTOM_NAME"]);

                // This check must follow the custom-name read: DEVICE_NAME is used only when the
                // custom name is empty or absent, and Convert.ToString turns a DBNull into "", so
                // a null custom name also falls back.
                if( _deviceName == "" && HasColumn(Reader, "DEVICE_NAME"))
                    _deviceName = Convert.ToString(Reader["DEVICE_NAME"]);

                if (HasColumn(Reader, "PHYSICAL_ADDRESS"))
                    _deviceAddress = Convert.ToString(Reader["PHYSICAL_ADDRESS"]);

                // Convert.ToInt32 throws on DBNull; the catch below logs the error and returns
                // false.
                if (HasColumn(Reader, "OUTPUT"))
                    _output = Convert.ToInt32(Reader["OUTPUT"]);
            }
            catch (Exception ex)
            {
                // Checks for a null logger, because the reader constructor may run this before a
                // logger is available.
                if (bigLogger != null)
                    bigLogger.LogException(ex, GetType().Name, MethodInfo.GetCurrentMethod().Name);
                Ret = false;
            }

            return Ret;
        }
     

     }

    //***********************************************************
}
