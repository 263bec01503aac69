/*
 * Stores one DALI gateway state box in WCS_DALIGATEWAY_STATEBOX. The box is bound to a device and
 * a channel, and its Kind switches it between a regular gateway box and a dimmer box. Layout and
 * header fields come from WCSRootStateBox; device id, channel and kind are added and tracked for
 * changes, while device name and address are display-only values read from joined columns.
 * SaveChanges inserts when _id is -1, otherwise updates when GetSaveChangesTraceNotes reports a
 * difference, and on update also upserts the header text as the device's custom description for
 * key Channel + 1. UpdatePreviousValues then refreshes the snapshot.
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
    public class WCSDALIGatewayStateBox : WCSRootStateBox, IWCSDALIGatewayStateBox, IWCSRootStateBox, IBIGAbstractClassDB
    {
        //***********************************************************
        private int _idDevice = -1, _previous_idDevice = -1;
        /// <summary>
        /// Channel on the device, -1 until set or loaded; the previous copy feeds change detection.
        /// </summary>
        private int _channel=-1, _previous_channel = -1;
        /// <summary>
        /// Kind and its snapshot both start as Regular, so a new box reports no kind change until
        /// Kind is assigned.
        /// </summary>
        private WCSStateBoxKind _kind = WCSStateBoxKind.Regular, _previous_kind = WCSStateBoxKind.Regular;
        /// <summary>
        /// Display-only address from PHYSICAL_ADDRESS; never written by SaveChanges.
        /// </summary>
        private string _deviceAddress = "";
        /// <summary>
        /// Display-only name from DEVICE_CUSTOM_NAME or DEVICE_NAME; never written by SaveChanges.
        /// </summary>
        private string _deviceName = "";

        //***********************************************************
        public int IDDevice
        {
            get { return _idDevice; }
            set { _idDevice = value; }
        }
        //***********************************************************
        public int Channel
        {
            get { return _channel; }
            set { _channel = value; }
        }
        //***********************************************************
        /// <summary>
        /// 5 for a dimmer box, 3 for a DALI gateway box (see WCSRootStateBox.StateBoxNum).
        /// </summary>
        public override int StateBoxNum { get { return _kind == WCSStateBoxKind.Dimmer ? 5 : 3; } }

        /// <summary>
        /// Decides the StateBoxNum reported above and is saved as the integer KIND column, so
        /// changing it at runtime also changes the box number.
        /// </summary>
        public WCSStateBoxKind Kind
        {
            get { return _kind; }
            set { _kind = value; }
        }
        //***********************************************************
        public string DeviceName
        {
            get
            { return _deviceName; }
            // The setter passes the value through DelphiValueToString, but LoadFromReader writes
            // the field directly and so stores the raw column text.
            set
            { _deviceName = Conversion.DelphiValueToString(value); }
        }
        //***********************************************************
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
        //***********************************************************
        public string DeviceAddressAndName
        {
            // Adds the address and " - " in front of the name only when the address is non-empty:
            // "2.0.1" and "Hall" give "2.0.1 - Hall".
            get
            {
                string str = _deviceName;
                if (_deviceAddress.Length > 0) str = _deviceAddress + " - " + str;
                return str;
            }
        }
        //***********************************************************
        public WCSDALIGatewayStateBox(Logger BIGLogger, BIGQuery BIGQuery)
            : base(BIGLogger, BIGQuery)
        {
        }
        //***********************************************************
        public WCSDALIGatewayStateBox(Logger BIGLogger, BIGQuery BIGQuery, SqlDataReader Reader)
           : base(BIGLogger, BIGQuery, Reader)
        {
        }

        //***********************************************************
        public override void UpdatePreviousValues()
        {
            // Snapshots layout through the base, then the three tracked fields of this class; name
            // and address are left out, so edits to them never trigger an update.
            base.UpdatePreviousValues();
            _previous_idDevice = _idDevice;
            _previous_channel = _channel;
            _previous_kind = _kind;
        }
        //***********************************************************
        protected override string GetSaveChangesTraceNotes()
        {
            // Appends ID_DEVICE, CHANNEL and KIND differences to the layout notes; a non-empty
            // result selects the UPDATE branch of SaveChanges.
            string Notes = base.GetSaveChangesTraceNotes();

            if (_previous_idDevice != _idDevice)
                AddDifferenceToTraceNote("ID_DEVICE", _previous_idDevice, this.IDDevice, ref Notes);

            if (_previous_channel != _channel)
                AddDifferenceToTraceNote("CHANNEL", _previous_channel, this.Channel, ref Notes);

            // Passes the enum values themselves, not their integer codes, into the trace note.
            if (_previous_kind != _kind)
                AddDifferenceToTraceNote("KIND", _previous_kind, this.Kind, ref Notes);

            return Notes;
        }
        //***********************************************************
        protected override void SetTraceDetails()
        {
            base.SetTraceDetails();
            // Sets the trace function to the table name after the base resets the other trace
            // fields to NotSet.
            traceFunction = "WCS_DALIGATEWAY_STATEBOX";

        }
        //***********************************************************
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool Ret = false;
            SqlConnection Conn = new SqlConnection();

            ExceptionMessage = "";

            try
            {
                Conn.ConnectionString = connectionString;
                SqlCommand sqlcmd = new SqlCommand();
                sqlcmd.Connection = Conn;
                sqlcmd.CommandType = CommandType.Text;
                // The same command is reused for the update and the description statements, so the
                // username parameter is added once; null becomes an empty string.
                sqlcmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                Conn.Open();

                // An _id of -1 means the row has never been inserted.
                if (_id == -1)
                {
                    // Reads the protected fields directly rather than the properties. KIND is
                    // written as the enum's integer. SET NOCOUNT ON lets ExecuteScalar return the
                    // identity selected after the insert.
                    sqlcmd.CommandText = "SET NOCOUNT ON; INSERT INTO WCS_DALIGATEWAY_STATEBOX ([ID_CUSTOM_INTERFACE],[VISIBLE],[LEFT],[TOP],[WIDTH],[HEIGHT],[ID_DEVICE],[CHANNEL],[HEADER_TEXT],[HEADER_VISIBLE],[USERNAME], [TIMESTAMP], KIND, [FUNCTION]) VALUES(" +
                                    _idCustomInterface.ToString() + "," +
                                    Conversion.GetBitFromBoolean(_visible).ToString() + "," +
                                    _left.ToString() + "," +
                                    _top.ToString() + "," +
                                    _width.ToString() + "," +
                                    _height.ToString() + "," +
                                    _idDevice.ToString() + "," +
                                    _channel.ToString() + "," +
                                    "N'" + Conversion.StrToSQL(_headerText) + "'," +
                                    Conversion.GetBitFromBoolean(_headerVisible).ToString() + 
                                    ", @USERNAME, GETDATE(), " + ((int)_kind).ToString() + ", " + _function.ToString() +
                                    ") SELECT SCOPE_IDENTITY() AS ANAID;";
                    // Stores the new identity so later saves update this row and Delete can find
                    // it.
                    _id = Convert.ToInt32(sqlcmd.ExecuteScalar());
                    Ret = true;
                }
                else if (GetSaveChangesTraceNotes().Length > 0)
                {
                    // Rewrites every column, KIND included, whenever any tracked field differs;
                    // TIMESTAMP is set by GETDATE() on the server.
                    sqlcmd.CommandText = "UPDATE WCS_DALIGATEWAY_STATEBOX SET " +
                        "[ID_CUSTOM_INTERFACE]=" + _idCustomInterface.ToString() + "," +
                        "[VISIBLE]=" + Conversion.GetBitFromBoolean(_visible).ToString() + "," +
                        "[LEFT]=" + _left.ToString() + "," +
                        "[TOP]=" + _top.ToString() + "," +
                        "[WIDTH]=" + _width.ToString() + "," +
                        "[HEIGHT]=" + _height.ToString() + "," +
                        "[ID_DEVICE]=" + _idDevice.ToString() + "," +
                        "[CHANNEL]='" + _channel.ToString() + "'," +
                        "[HEADER_TEXT]=" + "N'" + Conversion.StrToSQL(_headerText) + "'," +
                        "[HEADER_VISIBLE]=" + Conversion.GetBitFromBoolean(_headerVisible).ToString() + 
                        ", [USERNAME] = @USERNAME, [TIMESTAMP] = GETDATE(), [FUNCTION]=" + _function.ToString() +
                        ", KIND = " + ((int)_kind).ToString() +
                        " WHERE ID=" + _id.ToString() + ";";

                    // Ret reflects only this statement; the description upsert below does not
                    // change it unless it throws.
                    Ret = sqlcmd.ExecuteNonQuery() > 0;

                    // AGGIORNO ANCHE LA TABELLA DEI CUSTOM DESCRIPTION
                    sqlcmd.CommandText =
                        "UPDATE DEVICES_CUSTOM_DESCRIPTIONS " +
                        "   SET [USERNAME] = @USERNAME, " +
                        "       [TIMESTAMP] = GETDATE(), " +
                        "       CUSTOM_DESCRIPTION=N'" + Conversion.StrToSQL(_headerText) + "' " +
                        " WHERE [KEY]=" + (_channel + 1).ToString() + 
                        "   AND ID_DEVICE=" + _idDevice.ToString() + ";";

                    // When no description row matched this device and key, one is inserted
                    // instead. The key is Channel + 1, so channel 0 becomes key 1 and channel 3
                    // becomes key 4.
                    if (sqlcmd.ExecuteNonQuery() == 0)
                    {
                        sqlcmd.CommandText =
                            "INSERT INTO DEVICES_CUSTOM_DESCRIPTIONS (ID_DEVICE, [KEY], CUSTOM_DESCRIPTION, [USERNAME], [TIMESTAMP]) " +
                            "VALUES (" +
                            _idDevice.ToString() + ", " +
                            (_channel + 1).ToString() + ", " +
                            "N'" + Conversion.StrToSQL(_headerText) + "', " +
                            "@USERNAME, " +
                            "GETDATE());";
                        // The row count of this insert is not checked.
                        sqlcmd.ExecuteNonQuery();
                    }
                }
                else
                    Ret = true;


                // Runs for insert, update and the nothing-changed branch alike; an exception skips
                // it, so the differences are still reported on the next attempt.
                this.UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // Logs the exception, hands its message back through the out parameter and makes
                // the method return false.
                bigLogger.LogException(ex, GetType().Name, MethodInfo.GetCurrentMethod().Name);
                ExceptionMessage = ex.Message;
                Ret = false;
            }
            finally
            {

                // Closes the connection on every path, but only when it is not already closed.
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

                // Deletes by the stored _id alone; the username argument is not used.
                sqlcmd.CommandText = "DELETE FROM WCS_DALIGATEWAY_STATEBOX WHERE ID=" + _id.ToString();
                sqlcmd.ExecuteNonQuery();

                // Resetting to -1 makes a later SaveChanges insert a new row.
                _id = -1;
                Ret = true;
            }
            catch (Exception ex)
            {
                // Unlike the SaveChanges catch, this one uses ?. so a null logger does not throw
                // inside the handler.
                bigLogger?.LogException(ex, GetType().Name, MethodInfo.GetCurrentMethod().Name);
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
            // Layout columns are loaded by the base first; a failure there or below leaves Ret
            // false.
            bool Ret = base.LoadFromReader(Reader);

            try
            {
                if (HasColumn(Reader, "ID_DEVICE"))
                    _idDevice = Convert.ToInt32(Reader["ID_DEVICE"]);

                if (HasColumn(Reader, "DEVICE_CUSTOM_NAME"))
                    _deviceName = Convert.ToString(Reader["DEVICE_CUSTOM_NAME"]);

                // Falls back to DEVICE_NAME only after the custom name turns out empty; a DBNull
                // custom name also reads as "" through Convert.ToString.
                if (_deviceName == "" && HasColumn(Reader, "DEVICE_NAME"))
                    _deviceName = Convert.ToString(Reader["DEVICE_NAME"]);

                if (HasColumn(Reader, "PHYSICAL_ADDRESS"))
                    _deviceAddress = Convert.ToString(Reader["PHYSICAL_ADDRESS"]);

                if (HasColumn(Reader, "CHANNEL"))
                    _channel = Convert.ToInt32(Reader["CHANNEL"]);

                // The stored integer is cast back to the enum; C# keeps values with no named
                // member as they are, and StateBoxNum treats anything other than Dimmer as 3.
                if (HasColumn(Reader, "KIND"))
                    _kind = (WCSStateBoxKind)Convert.ToInt32(Reader["KIND"]);
            }
            catch (Exception ex)
            {
                // Guards against a null logger before logging; Ret is then forced to false.
                if (bigLogger != null)
                    bigLogger.LogException(ex, GetType().Name, MethodInfo.GetCurrentMethod().Name);
                Ret = false;
            }

            return Ret;
        }
     

     }
    //***********************************************************
}
