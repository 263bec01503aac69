/*
 * Extends the root state-box record with a command address, a state address, an instance GUID, on
 * and off images and a click action, and persists them to the WCS_STATEBOX table. The string
 * setters pass values through Static.Conversion.DelphiValueToString, while LoadFromReader assigns
 * the fields straight from columns. UpdatePreviousValues snapshots the fields, and
 * GetSaveChangesTraceNotes compares them after the base class's own comparison. SaveChanges runs
 * an UPDATE only when that comparison finds a difference. The snapshot, comparison, trace and
 * reader overrides each call the base implementation first, so fields of both layers are handled.
 */
using BIG.Static;
using System;

namespace BIG.Database.WCS.DBClasses
{
    public class WCSStateBox : WCSRootStateBox, IWCSStateBox
    {
        #region Properties

        /// <summary>
        /// The command and the state each have an address and a display name. Only the addresses
        /// are saved and tracked for changes; the names are read from optional reader columns and
        /// feed the Command and State texts.
        /// </summary>
        private string _addressCommand = "";
        public string AddressCommand
        {
            get { return _addressCommand; }
            set { _addressCommand = Static.Conversion.DelphiValueToString(value); }
        }

        private string _addressCommandName = "";
        public string AddressCommandName
        {
            get { return _addressCommandName; }
            set { _addressCommandName = Static.Conversion.DelphiValueToString(value); }
        }

        /// <summary>
        /// Address followed by the name when one is set. For example, "A1" and "Start" give "A1
        /// Start", while an empty name gives just "A1".
        /// </summary>
        public string Command
        {
            get
            {
                string sReturn = _addressCommand;
                if (_addressCommandName.Length > 0)
                {
                    sReturn += " " + _addressCommandName;
                }
                return sReturn;
            }
        }

        private string _addressState = "";
        public string AddressState
        {
            get { return _addressState; }
            set { _addressState = Static.Conversion.DelphiValueToString(value); }
        }

        private string _addressStateName = "";
        public string AddressStateName
        {
            get { return _addressStateName; }
            set { _addressStateName = Static.Conversion.DelphiValueToString(value); }
        }

        /// <summary>
        /// Built the same way as Command, from the state address and the state name.
        /// </summary>
        public string State
        {
            get
            {
                string sReturn = _addressState;
                if (_addressStateName.Length > 0)
                {
                    sReturn += " " + _addressStateName;
                }
                return sReturn;
            }
        }

        private string _instanceGuid = "";
        public string InstanceGuid
        {
            get { return _instanceGuid; }
            set { _instanceGuid = Static.Conversion.DelphiValueToString(value); }
        }

        private bool _stateVisible = true;
        public bool StateVisible
        {
            get { return _stateVisible; }
            set { _stateVisible = value; }
        }

        /// <summary>
        /// -1 means no image. SaveChanges writes any value of 0 or below as SQL NULL.
        /// </summary>
        private int _idImageOn = -1;
        public int IDImageOn
        {
            get { return _idImageOn; }
            set { _idImageOn = value; }
        }

        /// <summary>
        /// Write-only from outside. The bytes are set by this setter or by LoadFromReader and are
        /// exposed only as a decoded Image.
        /// </summary>
        private byte[] _imageByteArrayOn;
        public byte[] ImageByteArrayOn
        {
            set
            {
                _imageByteArrayOn = value;
            }
        }
        /// <summary>
        /// Each read decodes a new Image from the bytes, so every access returns a separate object.
        /// Returns null when no bytes are held.
        /// </summary>
        public System.Drawing.Image ImageOn
        {
            get
            {
                System.Drawing.Image oImage = null;

                if (_imageByteArrayOn != null)
                {
                    oImage = System.Drawing.Image.FromStream(new System.IO.MemoryStream(_imageByteArrayOn));
                }
                return oImage;
            }
        }

        private int _idImageOff = -1;
        public int IDImageOff
        {
            get { return _idImageOff; }
            set { _idImageOff = value; }
        }

        private byte[] _imageByteArrayOff;
        public byte[] ImageByteArrayOff
        {
            set
            {
                _imageByteArrayOff = value;
            }
        }

        /// <summary>
        /// Decoded the same way as ImageOn, from the off-state bytes.
        /// </summary>
        public System.Drawing.Image ImageOff
        {
            get
            {
                System.Drawing.Image oImage = null;

                if (_imageByteArrayOff != null)
                {
                    oImage = System.Drawing.Image.FromStream(new System.IO.MemoryStream(_imageByteArrayOff));
                }
                return oImage;
            }
        }

        private string _onClick = "";
        public string OnClick
        {
            get { return _onClick; }
            set { _onClick = Static.Conversion.DelphiValueToString(value); }
        }

        /// <summary>
        /// The command and state names and the image bytes have no snapshot twin, so changing only
        /// those leaves SaveChanges with nothing to write.
        /// </summary>
        private string _previous_addressCommand = "";
        private string _previous_addressState = "";
        private string _previous_instanceGuid = "";
        private bool _previous_stateVisible = true;
        private int _previous_idImageOn = -1;
        private int _previous_idImageOff = -1;
        private string _previous_onClick = "";

        #endregion

        #region Constructors
        public WCSStateBox(Shared.Classes.Logger BIGLogger, BIGQuery BIGQuery) : base(BIGLogger, BIGQuery) { }
        public WCSStateBox(Shared.Classes.Logger BIGLogger, BIGQuery BIGQuery, System.Data.SqlClient.SqlDataReader Reader) : base(BIGLogger, BIGQuery, Reader) { }
        #endregion

        #region Public

        /// <summary>
        /// Snapshots the base fields first, then this class's fields. It must cover every field
        /// compared in GetSaveChangesTraceNotes.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            base.UpdatePreviousValues();

            _previous_addressCommand = _addressCommand;
            _previous_addressState = _addressState;
            _previous_instanceGuid = _instanceGuid;
            _previous_stateVisible = _stateVisible;
            _previous_idImageOn = _idImageOn;
            _previous_idImageOff = _idImageOff;
            _previous_onClick = _onClick;
        }

        /// <summary>
        /// Starts from the base class's note and appends this class's differences. A non-empty
        /// result from either layer triggers the UPDATE in SaveChanges.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            string sReturn = base.GetSaveChangesTraceNotes();

            if (_previous_addressCommand != _addressCommand)
            {
                this.AddDifferenceToTraceNote("ADDRESS_COMMAND", _previous_addressCommand, _addressCommand, ref sReturn);
            }
            if (_previous_addressState != _addressState)
            {
                this.AddDifferenceToTraceNote("ADDRESS_STATE", _previous_addressState, _addressState, ref sReturn);
            }
            if (_previous_instanceGuid != _instanceGuid)
            {
                this.AddDifferenceToTraceNote("INSTANCEGUID", _previous_instanceGuid, _instanceGuid, ref sReturn);
            }
            if (_previous_stateVisible != _stateVisible)
            {
                this.AddDifferenceToTraceNote("STATE_VISIBLE", _previous_stateVisible, _stateVisible, ref sReturn);
            }
            if (_previous_idImageOn != _idImageOn)
            {
                this.AddDifferenceToTraceNote("ID_IMAGE_ON", _previous_idImageOn, _idImageOn, ref sReturn);
            }
            if (_previous_idImageOff != _idImageOff)
            {
                this.AddDifferenceToTraceNote("ID_IMAGE_OFF", _previous_idImageOff, _idImageOff, ref sReturn);
            }
            if (_previous_onClick != _onClick)
            {
                this.AddDifferenceToTraceNote("ON_CLICK", _previous_onClick, _onClick, ref sReturn);
            }

            return sReturn;
        }

        /// <summary>
        /// Keeps the base trace classification and only points the table reference at this table.
        /// </summary>
        protected override void SetTraceDetails()
        {
            base.SetTraceDetails();
            _rootTableReference = "WCS_STATEBOX";
        }

        /// <summary>
        /// Inserts when _id is -1; otherwise it updates only if a tracked field changed. Strings go
        /// through parameters, while IDs, bits and geometry are concatenated into the SQL. The
        /// snapshot is refreshed after either path, including an UPDATE that matched no row, so a
        /// retry without new edits finds nothing to write.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bOperationSuccess = false;
            System.Data.SqlClient.SqlConnection Connection = new System.Data.SqlClient.SqlConnection();
            ExceptionMessage = "";
            try
            {
                Connection.ConnectionString = connectionString;

                System.Data.SqlClient.SqlCommand cmdQuery = new System.Data.SqlClient.SqlCommand();
                cmdQuery.Connection = Connection;
                cmdQuery.CommandType = System.Data.CommandType.Text;
                Connection.Open();

                // Null strings are stored as empty strings. _headerText is a base-class field
                // saved here alongside this class's fields.
                cmdQuery.Parameters.AddWithValue("@ADDRESS_COMMAND", _addressCommand ?? string.Empty);
                cmdQuery.Parameters.AddWithValue("@ADDRESS_STATE", _addressState ?? string.Empty);
                cmdQuery.Parameters.AddWithValue("@INSTANCEGUID", _instanceGuid ?? string.Empty);
                cmdQuery.Parameters.AddWithValue("@HEADER_TEXT", _headerText ?? string.Empty);
                cmdQuery.Parameters.AddWithValue("@ON_CLICK", _onClick ?? string.Empty);
                cmdQuery.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? string.Empty);

                String sIDImageOn;
                // IDs of 0 or below, including the default -1, become SQL NULL, so the column
                // holds no image reference.
                if (_idImageOn > 0)
                {
                    sIDImageOn = Convert.ToString(_idImageOn);
                }
                else
                {
                    sIDImageOn = "NULL";
                }

                String sIDImageOff;
                if (_idImageOff > 0)
                {
                    sIDImageOff = Convert.ToString(_idImageOff);
                }
                else
                {
                    sIDImageOff = "NULL";
                }

                if (_id == -1)
                {
                    // SCOPE_IDENTITY returns the ID created by this INSERT. It becomes _id, so
                    // later saves take the update path.
                    cmdQuery.CommandText = "SET NOCOUNT ON; INSERT INTO WCS_STATEBOX ([ID_CUSTOM_INTERFACE],[VISIBLE],[LEFT],[TOP],[WIDTH],[HEIGHT],[ADDRESS_COMMAND],[ADDRESS_STATE],[INSTANCEGUID],[HEADER_TEXT],[HEADER_VISIBLE],[STATE_VISIBLE],[ID_IMAGE_ON],[ID_IMAGE_OFF],[ON_CLICK], [USERNAME], [TIMESTAMP], [FUNCTION]) VALUES(" + _idCustomInterface.ToString() + "," + Conversion.GetBitFromBoolean(_visible).ToString() + "," + _left.ToString() + "," + _top.ToString() + "," + _width.ToString() + "," + _height.ToString() + ",@ADDRESS_COMMAND,@ADDRESS_STATE,@INSTANCEGUID,@HEADER_TEXT," + Conversion.GetBitFromBoolean(_headerVisible).ToString() + "," + Conversion.GetBitFromBoolean(_stateVisible).ToString() + "," + sIDImageOn + "," + sIDImageOff + ",@ON_CLICK,@USERNAME, GETDATE(), " + _function.ToString() + ") SELECT SCOPE_IDENTITY() AS ANAID;";
                    _id = Convert.ToInt32(cmdQuery.ExecuteScalar());
                    bOperationSuccess = true;
                }
                else
                {
                    // An empty note from both layers means nothing changed. No SQL runs and the
                    // save counts as success.
                    if (GetSaveChangesTraceNotes().Length > 0)
                    {
                        cmdQuery.CommandText = "UPDATE WCS_STATEBOX SET [ID_CUSTOM_INTERFACE]=" + _idCustomInterface.ToString() + ",[VISIBLE]=" + Conversion.GetBitFromBoolean(_visible).ToString() + ",[LEFT]=" + _left.ToString() + ",[TOP]=" + _top.ToString() + ",[WIDTH]=" + _width.ToString() + ",[HEIGHT]=" + _height.ToString() + ",[ADDRESS_COMMAND]=@ADDRESS_COMMAND,[ADDRESS_STATE]=@ADDRESS_STATE,[INSTANCEGUID]=@INSTANCEGUID,[HEADER_TEXT]=@HEADER_TEXT,[HEADER_VISIBLE]=" + Conversion.GetBitFromBoolean(_headerVisible).ToString() + ",[STATE_VISIBLE]=" + Conversion.GetBitFromBoolean(_stateVisible).ToString() + ",[ID_IMAGE_ON]=" + sIDImageOn + ",[ID_IMAGE_OFF]=" + sIDImageOff + ",[ON_CLICK]=@ON_CLICK, USERNAME = @USERNAME, [TIMESTAMP] = GETDATE(), [FUNCTION]= " + _function.ToString() + " WHERE ID=" + ID.ToString() + ";";
                        // Success requires at least one affected row. If no row has this ID, the
                        // result is false.
                        bOperationSuccess = cmdQuery.ExecuteNonQuery() > 0;
                    }
                    else
                    {
                        bOperationSuccess = true;
                    }
                }

                UpdatePreviousValues();
            }
            catch (Exception Ex)
            {
                if (bigLogger != null)
                    bigLogger.LogException(Ex, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, null);

                ExceptionMessage = Ex.Message;
                bOperationSuccess = false;
            }
            finally
            {
                if (Connection != null && Connection.State != System.Data.ConnectionState.Closed)
                    Connection.Close();
            }
            return bOperationSuccess;
        }

        /// <summary>
        /// Deletes the row by ID on its own connection and resets _id to -1, so a later SaveChanges
        /// would insert a new row. Errors are logged, and the result is false.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bOperationSuccess = false;
            System.Data.SqlClient.SqlConnection Connection = new System.Data.SqlClient.SqlConnection();
            try
            {
                Connection.ConnectionString = connectionString;
                System.Data.SqlClient.SqlCommand cmdQuery = new System.Data.SqlClient.SqlCommand();
                cmdQuery.Connection = Connection;
                cmdQuery.CommandType = System.Data.CommandType.Text;
                Connection.Open();
                cmdQuery.CommandText = "DELETE FROM WCS_STATEBOX WHERE ID=" + _id.ToString();
                cmdQuery.ExecuteNonQuery();
                _id = -1;
                bOperationSuccess = true;
            }
            catch (Exception Ex)
            {
                bigLogger.LogException(Ex, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            }
            finally
            {
                if (Connection != null && Connection.State != System.Data.ConnectionState.Closed)
                    Connection.Close();
            }
            return bOperationSuccess;
        }

        /// <summary>
        /// Runs the base loader first, then reads each column only if the reader has it, so queries
        /// that also return names or image bytes fill more fields. Convert.ToString turns DBNull
        /// into an empty string. A NULL in an image-ID or image column throws; the error is logged
        /// and the result is false, with the fields read so far kept.
        /// </summary>
        protected override bool LoadFromReader(System.Data.SqlClient.SqlDataReader Reader)
        {
            bool bReturn = base.LoadFromReader(Reader);

            try
            {
                if (HasColumn(Reader, "ADDRESS_COMMAND"))
                {
                    // Values assigned here skip the DelphiValueToString conversion that the
                    // property setters apply.
                    _addressCommand = Convert.ToString(Reader["ADDRESS_COMMAND"]);
                }
                if (HasColumn(Reader, "ADDRESS_COMMAND_NAME"))
                {
                    _addressCommandName = Convert.ToString(Reader["ADDRESS_COMMAND_NAME"]);
                }
                if(HasColumn(Reader, "ADDRESS_STATE"))
                {
                    _addressState = Convert.ToString(Reader["ADDRESS_STATE"]);
                }
                if(HasColumn(Reader, "ADDRESS_STATE_NAME"))
                {
                    _addressStateName = Convert.ToString(Reader["ADDRESS_STATE_NAME"]);
                }
                if(HasColumn(Reader, "INSTANCEGUID"))
                {
                    _instanceGuid = Convert.ToString(Reader["INSTANCEGUID"]);
                }
                if(HasColumn(Reader, "STATE_VISIBLE"))
                {
                    // The column is converted through its string form by
                    // Conversion.GetBoolFromObjectValue.
                    _stateVisible = Conversion.GetBoolFromObjectValue(Reader["STATE_VISIBLE"].ToString());
                }
                if(HasColumn(Reader, "ID_IMAGE_ON"))
                {
                    _idImageOn = Convert.ToInt32(Reader["ID_IMAGE_ON"]);
                }
                if (HasColumn(Reader, "IMAGE_ON"))
                {
                    // The cast requires the column to hold binary data. A NULL here throws and
                    // ends the load with false.
                    _imageByteArrayOn = (byte[])Reader["IMAGE_ON"];
                }
                if(HasColumn(Reader, "ID_IMAGE_OFF"))
                {
                    _idImageOff = Convert.ToInt32(Reader["ID_IMAGE_OFF"]);
                }
                if (HasColumn(Reader, "IMAGE_OFF"))
                {
                    _imageByteArrayOff = (byte[])Reader["IMAGE_OFF"];
                }
                if(HasColumn(Reader, "ON_CLICK"))
                {
                    _onClick = Convert.ToString(Reader["ON_CLICK"]);
                }
            }
            catch (Exception Ex)
            {
                if (bigLogger != null)
                    bigLogger.LogException(Ex, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, null);

                bReturn = false;
            }
            return bReturn;
        }

        #endregion
    }
}
