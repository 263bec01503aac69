/*
 * Maps a KNOWN_DEVICES row to an editable object. LoadFromReader fills the fields from a
 * SqlDataReader, the properties let callers change them, SaveChanges inserts or updates the row,
 * and Delete removes it together with the rows that depend on it. Each stored field has a
 * _previous_ twin. UpdatePreviousValues copies the current values into the twins, and
 * GetSaveChangesTraceNotes compares each pair to build the audit note and to decide whether an
 * update is needed at all. The database methods share the base-class state fi, connectionString,
 * traceActive and bigLogger. The previous copies must match the loaded values before editing
 * begins, or the first update reports every loaded field as changed.
 */
namespace BIG.Database.Classes
{
    using System;
    using System.Data.SqlClient;
    using System.Runtime.InteropServices;
    using System.Collections.Generic;
    using System.Reflection;
    using BIG.Shared.Classes;
    using BIG.Database.Classes;
    using BIG.Static;

    /// <summary>
    /// Exposed to COM with no class interface, so COM clients reach it only through
    /// IBIGKnownDeviceDB.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGKnownDeviceDB : BIGAbstractClassDB, IBIGKnownDeviceDB
    {
        private string _deviceDescription = "";
        /// <summary>
        /// -1 means no value and is saved as SQL NULL.
        /// </summary>
        private int _propertyAccessCode = -1;
        /// <summary>
        /// _propertyGuestData and _propertyServerConfirmation follow the same -1 convention as
        /// _propertyAccessCode, and their previous copies start at -1 too.
        /// </summary>
        private int _propertyGuestData = -1;
        private int _propertyServerConfirmation = -1;
        private string _manufacturer = "";
        /// <summary>
        /// The five order numbers map to five separate columns, ORDER_NUMBER_1 to ORDER_NUMBER_5,
        /// and ContainsOrderNumber searches each of them as a '|' separated list.
        /// </summary>
        private string _orderNumber1 = "";
        private string _orderNumber2 = "";
        private string _orderNumber3 = "";
        private string _orderNumber4 = "";
        private string _orderNumber5 = "";
        /// <summary>
        /// These enum defaults are what a new record is inserted with if the caller never sets
        /// DeviceFamily, ManufacturerSystem or GatewayKind.
        /// </summary>
        private global::BIG.Static.Enum.DeviceFamily _deviceFamily = global::BIG.Static.Enum.DeviceFamily.Gateway;
        private global::BIG.Static.Enum.ManufacturerSystem _manufacturerSystem = global::BIG.Static.Enum.ManufacturerSystem.Melveto;
        private string _vendor = "";
        private global::BIG.Static.Enum.GatewayKind _gatewayKind = global::BIG.Static.Enum.GatewayKind.ECS;
        /// <summary>
        /// Every previous_ field starts with the same default as its current field, so a freshly
        /// built object reports no differences until a property is set.
        /// </summary>
        private string _previous_deviceDescription = "";
        private int _previous_propertyAccessCode = -1;
        private int _previous_propertyGuestData = -1;
        private int _previous_propertyServerConfirmation = -1;
        private string _previous_manufacturer = "";
        private string _previous_orderNumber1 = "";
        private string _previous_orderNumber2 = "";
        private string _previous_orderNumber3 = "";
        private string _previous_orderNumber4 = "";
        private string _previous_orderNumber5 = "";
        private global::BIG.Static.Enum.DeviceFamily _previous_deviceFamily = global::BIG.Static.Enum.DeviceFamily.Gateway;
        private global::BIG.Static.Enum.ManufacturerSystem _previous_manufacturerSystem = global::BIG.Static.Enum.ManufacturerSystem.Melveto;
        private string _previous_vendor = "";
        private global::BIG.Static.Enum.GatewayKind _previous_gatewayKind = global::BIG.Static.Enum.GatewayKind.ECS;
        /// <summary>
        /// These have no initialisers, so they start at 0 and false, as do their previous copies
        /// further down.
        /// </summary>
        private int _deviceType;
        private int _programVersion;
        private bool _userDefined;
        private bool _virtual;
        private int _previous_deviceType;
        private int _previous_programVersion;
        private bool _previous_userDefined;
        private bool _previous_virtual;

        /// <summary>
        /// The three obsolete constructors only forward their arguments to the matching base
        /// constructors.
        /// </summary>
        [Obsolete("This constructor is obsolete, suggested use of (Logger, BIGQuery)")]
        public BIGKnownDeviceDB()
        {
        }
        [Obsolete("This constructor is obsolete, suggested use of (Logger, BIGQuery)")]
        public BIGKnownDeviceDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {
        }
        [Obsolete("This constructor is obsolete, suggested use of (Logger, BIGQuery)")]
        public BIGKnownDeviceDB(ref global::BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }
        // Methods
        public BIGKnownDeviceDB(global::BIG.Shared.Classes.Logger Logger, BIGQuery BIGQuery) : base(Logger, BIGQuery)
        {
        }

        /// <summary>
        /// The id devices carry for this known device (DEVICES.ID_MELVETO_DEVICE): the known
        /// device's own ID.
        /// </summary>
        public int IDMelvetoDevice { get { return ID; } }

        public BIGKnownDeviceDB(global::BIG.Shared.Classes.Logger Logger, BIGQuery BIGQuery, SqlDataReader Reader) : base(Logger, BIGQuery, Reader)
        {
        }

        /// <summary>
        /// Each order-number field may hold several codes separated by '|'. The match is exact per
        /// code and ignores case, so "ab1|cd2" matches "CD2" but not "CD". Empty segments are
        /// dropped, so an empty OrderNumber never matches.
        /// </summary>
        public Boolean ContainsOrderNumber(string OrderNumber)
        {
            Boolean bFinded = false;
            // Only '|' splits codes, and surrounding spaces are kept. So "AB1 | CD2" yields "AB1 "
            // and " CD2", and a search for "CD2" finds neither.
            char[] _chrSeparator = {'|'};
            // A null OrderNumber throws here, before any field is checked.
            OrderNumber = OrderNumber.ToUpper();
            // Each field is upper-cased before it is split, to match the upper-cased search text.
            // ToUpper follows the current culture, so both sides are converted by the same rules.
            List<string> _orderList = new List<string>( _orderNumber1.ToUpper().Split(_chrSeparator, StringSplitOptions.RemoveEmptyEntries));
            // List.Contains compares whole strings, so a code only matches in full and never as a
            // prefix or substring.
            bFinded = _orderList.Contains(OrderNumber);

            // The fields are tried in order 1 to 5, and the search stops at the first one that
            // contains the code.
            if(bFinded == false)
            {
                _orderList = new List<string>(_orderNumber2.ToUpper().Split(_chrSeparator, StringSplitOptions.RemoveEmptyEntries));
                bFinded = _orderList.Contains(OrderNumber);                
            }

            if (bFinded == false)
            {
                _orderList = new List<string>(_orderNumber3.ToUpper().Split(_chrSeparator, StringSplitOptions.RemoveEmptyEntries));
                bFinded = _orderList.Contains(OrderNumber);                
            }

            if (bFinded == false)
            {
                _orderList = new List<string>(_orderNumber4.ToUpper().Split(_chrSeparator, StringSplitOptions.RemoveEmptyEntries));
                bFinded = _orderList.Contains(OrderNumber);                
            }

            if (bFinded == false)
            {
                _orderList = new List<string>(_orderNumber5.ToUpper().Split(_chrSeparator, StringSplitOptions.RemoveEmptyEntries));
                bFinded = _orderList.Contains(OrderNumber);
            }

            return bFinded;
        }
        
        /// <summary>
        /// Copies all eighteen tracked fields. A new field needs a previous_ twin, a line here and
        /// a check in GetSaveChangesTraceNotes. Otherwise an edit to that field alone leaves the
        /// trace note empty, and SaveChanges then skips the update.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            _previous_deviceDescription = _deviceDescription;
            _previous_propertyAccessCode = _propertyAccessCode;
            _previous_propertyGuestData = _propertyGuestData;
            _previous_propertyServerConfirmation = _propertyServerConfirmation;
            _previous_manufacturer = _manufacturer;
            _previous_deviceType = _deviceType;
            _previous_programVersion = _programVersion;
            _previous_orderNumber1 = _orderNumber1;
            _previous_orderNumber2 = _orderNumber2;
            _previous_orderNumber3 = _orderNumber3;
            _previous_orderNumber4 = _orderNumber4;
            _previous_orderNumber5 = _orderNumber5;
            _previous_deviceFamily = _deviceFamily;
            _previous_manufacturerSystem = _manufacturerSystem;
            _previous_vendor = _vendor;
            _previous_gatewayKind = _gatewayKind;
            _previous_userDefined = _userDefined;
            _previous_virtual = _virtual;
        }

        /// <summary>
        /// The parameterless override lists changed fields only. SaveChanges uses an empty result
        /// to decide that nothing needs writing.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// With bTraceAll true every field is listed whatever its value, which gives a full
        /// snapshot for insert and delete notes. With false only changed fields are listed. An
        /// exception is logged and the notes built so far are returned.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            // AddDifferenceToTraceNote receives notes by ref, so each changed field extends the
            // same string. The order of the checks below sets the order of entries in the note.
            string notes = "";

            try
            {
                // For an insert, previous values are still the defaults or the last saved values,
                // so each entry shows those beside the new value. For a new object,
                // DEVICE_DESCRIPTION shows "" and the typed text.
                if (bTraceAll == true || (_previous_deviceDescription != _deviceDescription))
                    AddDifferenceToTraceNote("DEVICE_DESCRIPTION", _previous_deviceDescription, _deviceDescription, ref notes);

                if (bTraceAll == true || (_previous_propertyAccessCode != _propertyAccessCode) )
                    AddDifferenceToTraceNote("PROPERTY_ACCESS_CODE", _previous_propertyAccessCode, _propertyAccessCode, ref notes);

                if (bTraceAll == true || (_previous_propertyGuestData != _propertyGuestData))
                    AddDifferenceToTraceNote("PROPERTY_GUEST_DATA", _previous_propertyGuestData, _propertyGuestData, ref notes);

                if (bTraceAll == true || (_previous_propertyServerConfirmation != _propertyServerConfirmation) )
                    AddDifferenceToTraceNote("PROPERTY_SERVER_CONFIRMATION", _previous_propertyServerConfirmation, _propertyServerConfirmation, ref notes);

                if (bTraceAll == true || (_previous_manufacturer != _manufacturer) )
                    AddDifferenceToTraceNote("MANUFACTURER", _previous_manufacturer, _manufacturer, ref notes);

                if (bTraceAll == true || (_previous_deviceType != _deviceType) )
                    AddDifferenceToTraceNote("DEVICE_TYPE", _previous_deviceType, _deviceType, ref notes);

                if (bTraceAll == true || (_previous_programVersion != _programVersion))
                    AddDifferenceToTraceNote("PROGRAM_VERSION", _previous_programVersion, _programVersion, ref notes);

                if (bTraceAll == true || (_previous_orderNumber1 != _orderNumber1))
                    AddDifferenceToTraceNote("ORDER_NUMBER_1", _previous_orderNumber1, _orderNumber1, ref notes);

                if (bTraceAll == true || (_previous_orderNumber2 != _orderNumber2))
                    AddDifferenceToTraceNote("ORDER_NUMBER_2", _previous_orderNumber2, _orderNumber2, ref notes);

                if (bTraceAll == true || (_previous_orderNumber3 != _orderNumber3))
                    AddDifferenceToTraceNote("ORDER_NUMBER_3", _previous_orderNumber3, _orderNumber3, ref notes);

                if (bTraceAll == true || (_previous_orderNumber4 != _orderNumber4))
                    AddDifferenceToTraceNote("ORDER_NUMBER_4", _previous_orderNumber4, _orderNumber4, ref notes);

                if (bTraceAll == true || (_previous_orderNumber5 != _orderNumber5))
                    AddDifferenceToTraceNote("ORDER_NUMBER_5", _previous_orderNumber5, _orderNumber5, ref notes);

                if (bTraceAll == true || (_previous_deviceFamily != _deviceFamily))
                    AddDifferenceToTraceNote("DEVICE_FAMILY", _previous_deviceFamily, _deviceFamily, ref notes);

                if (bTraceAll == true || (_previous_manufacturerSystem != _manufacturerSystem))
                    AddDifferenceToTraceNote("MANUFACTURER_SYSTEM", _previous_manufacturerSystem, _manufacturerSystem, ref notes);

                if (bTraceAll == true || (_previous_vendor != _vendor))
                    AddDifferenceToTraceNote("VENDOR", _previous_vendor, _vendor, ref notes);

                if (bTraceAll == true || (_previous_gatewayKind != _gatewayKind))
                    AddDifferenceToTraceNote("GATEWAY_KIND", _previous_gatewayKind, _gatewayKind, ref notes);

                // These two labels differ from their column names, UserDefined keeps its column
                // spelling and IS_VIRTUAL appears as "virtual". The labels only appear in the note
                // text.
                if (bTraceAll == true || (_previous_userDefined != _userDefined))
                    AddDifferenceToTraceNote("UserDefined", _previous_userDefined, _userDefined, ref notes);
                
                if (bTraceAll == true || (_previous_virtual != _virtual))
                    AddDifferenceToTraceNote("virtual", _previous_virtual, _virtual, ref notes);
            }
            catch (Exception ex)
            {
                // Without a logger the exception is swallowed with no record. A failure after the
                // first entry still returns a non-empty note, so SaveChanges would still run its
                // update.
                if (this.bigLogger != null)
                    this.bigLogger.LogException(ex, this.GetType().Name, MethodBase.GetCurrentMethod().Name, null);
            }


            return notes;
        }

        /// <summary>
        /// Sets the audit area, section and UpdateDB category for known-device records, and names
        /// the KNOWN_DEVICES table in fj.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = global::BIG.Static.Enum.BlackBox.Area.KnownDeviceEditor;
            traceSection = global::BIG.Static.Enum.BlackBox.Section.KnownDevicesSection;
            traceCategory = global::BIG.Static.Enum.BlackBox.Category.UpdateDB;
            traceSubCategory = global::BIG.Static.Enum.BlackBox.SubCategory.None;
            fj = "KNOWN_DEVICES";
        }

        /// <summary>
        /// The device description is used as the search keyword for audit entries.
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return _deviceDescription;
        }

        /// <summary>
        /// Returns true after a successful insert, after an update that affected a row, or when
        /// nothing changed. After any exception it returns false and the message is placed in
        /// ExceptionMessage. DuringUpdateDB only controls whether IS_VIRTUAL is written.
        /// </summary>
        public bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage, Boolean DuringUpdateDB)
        {
            Boolean bResult = false;
            // The connection is created before the try block so the finally block can close it
            // whatever path is taken.
            SqlConnection cn = new SqlConnection();
            ExceptionMessage = "";
            
            try
            {
                cn.ConnectionString = connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cn;
                cmd.CommandType = System.Data.CommandType.Text;
                // Only the username is passed as a parameter, and a null username is sent as "".
                // Every other value is formatted into the SQL text: strings go through StrToSQL,
                // and numbers are written directly.
                cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                cn.Open();

                // A value of -1 or below in the three property fields is written as SQL NULL; zero
                // and above are written as numbers.
                String sPropertyAccessCode = "NULL";
                if (_propertyAccessCode > -1)
                    sPropertyAccessCode = _propertyAccessCode.ToString();

                String sPropertyGuestData = "NULL";
                if (_propertyGuestData > -1)
                    sPropertyGuestData = _propertyGuestData.ToString();

                String sPropertyServerConfirmation = "NULL";
                if (_propertyServerConfirmation > -1)
                    sPropertyServerConfirmation = _propertyServerConfirmation.ToString();

                String sSQL = "";

                // An fi of -1 marks a record not yet in the database, so it is inserted; any other
                // value updates the existing row.
                if (this.fi == -1)
                {
                    // SET NOCOUNT ON suppresses the INSERT's row-count message, so the single
                    // value from the trailing SELECT is what ExecuteScalar reads.
                    sSQL = @"
                        SET NOCOUNT ON; 
                        INSERT INTO KNOWN_DEVICES(
                            [DEVICE_DESCRIPTION], [PROPERTY_ACCESS_CODE], [PROPERTY_GUEST_DATA],
                            [PROPERTY_SERVER_CONFIRMATION], [MANUFACTURER], [DEVICE_TYPE], [PROGRAM_VERSION],
                            [ORDER_NUMBER_1], [ORDER_NUMBER_2], [ORDER_NUMBER_3], [ORDER_NUMBER_4], [ORDER_NUMBER_5],
                            [MANUFACTURER_SYSTEM], [DEVICE_FAMILY], [VENDOR], [USERNAME], [TIMESTAMP], [GATEWAY_KIND],
                            [UserDefined]";
                    // While DuringUpdateDB is true, IS_VIRTUAL is left out of both the column list
                    // and the values. The two checks must stay in step or the column and value
                    // counts will differ.
                    if (DuringUpdateDB == false)
                        sSQL += ", [IS_VIRTUAL]";

                    // String values are quoted in the template, while numbers and the pre-built
                    // property strings are not. This is why a property of -1 can appear as a bare
                    // NULL. The VALUES list is left open so IS_VIRTUAL can be appended before the
                    // closing parenthesis.
                    sSQL += string.Format(@") VALUES (
                        '{0}', {1}, {2},
                        {3}, '{4}', {5}, {6},
                        '{7}', '{8}',
                        '{9}', '{10}', 
                        '{11}',
                        {12}, {13}, '{14}',
                        @USERNAME, GETDATE(), {15}, 
                        {16}",
                        global::BIG.Static.Conversion.StrToSQL(_deviceDescription),
                        sPropertyAccessCode,
                        sPropertyGuestData,
                        sPropertyServerConfirmation,
                        global::BIG.Static.Conversion.StrToSQL(_manufacturer),
                        _deviceType,
                        _programVersion,
                        global::BIG.Static.Conversion.StrToSQL(_orderNumber1),
                        global::BIG.Static.Conversion.StrToSQL(_orderNumber2),
                        global::BIG.Static.Conversion.StrToSQL(_orderNumber3),
                        global::BIG.Static.Conversion.StrToSQL(_orderNumber4),
                        global::BIG.Static.Conversion.StrToSQL(_orderNumber5),
                        (int)_manufacturerSystem,
                        (int)_deviceFamily,
                        global::BIG.Static.Conversion.StrToSQL(_vendor),
                        (int)_gatewayKind,
                            global::BIG.Static.Conversion.GetBitFromBoolean(_userDefined));

                    // Adds the IS_VIRTUAL value after the UserDefined bit, matching the column
                    // that was added to the column list under the same condition.
                    if (DuringUpdateDB == false)
                        sSQL += string.Format(@", {0}", global::BIG.Static.Conversion.GetBitFromBoolean(_virtual));

                    // SCOPE_IDENTITY returns the ID generated by this insert in this scope, which
                    // then becomes fi so the next save runs an update.
                    sSQL += ") SELECT SCOPE_IDENTITY() AS ANAID;";
                    cmd.CommandText = sSQL;
                    // SCOPE_IDENTITY comes back as a decimal, so Convert.ToInt32 is used rather
                    // than a direct cast.
                    fi = Convert.ToInt32(cmd.ExecuteScalar());
                    bResult = true;

                    // The full snapshot is taken before UpdatePreviousValues runs, so each entry
                    // still pairs the old previous value with the inserted one.
                    if (this.traceActive == true)
                        this.SaveTrace(CurrentUsernameEdit, global::BIG.Static.Enum.BlackBox.Action.Added, cmd.CommandText, "New record ID = " + this.fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                }
                else
                {
                    // The update runs only when at least one field differs from the previous_
                    // copy. With no change it returns true without touching the database or
                    // writing a trace.
                    string sTrace = GetSaveChangesTraceNotes();
                    // A non-empty note means at least one tracked field differs from its previous
                    // copy.
                    if(sTrace.Length > 0)
                    {
                        // Each SET line ends with a comma, including the optional IS_VIRTUAL line,
                        // so the USERNAME line that follows always closes the list.
                        sSQL = string.Format(@"
                            UPDATE KNOWN_DEVICES 
                            SET 
                                DEVICE_DESCRIPTION = '{0}',
                                [PROPERTY_ACCESS_CODE] = {1},
                                [PROPERTY_GUEST_DATA] = {2},
                                [PROPERTY_SERVER_CONFIRMATION] = {3},
                                MANUFACTURER = '{4}',
                                VENDOR = '{5}',
                                DEVICE_TYPE = {6},
                                PROGRAM_VERSION = {7},
                                ORDER_NUMBER_1 = '{8}',
                                ORDER_NUMBER_2 = '{9}',
                                ORDER_NUMBER_3 = '{10}',
                                ORDER_NUMBER_4 = '{11}',
                                ORDER_NUMBER_5 = '{12}',
                                MANUFACTURER_SYSTEM = {13},
                                DEVICE_FAMILY = {14},
                                GATEWAY_KIND = {15},
                                [UserDefined] = {16},",
                            global::BIG.Static.Conversion.StrToSQL(_deviceDescription),
                            sPropertyAccessCode,
                            sPropertyGuestData,
                            sPropertyServerConfirmation,
                            global::BIG.Static.Conversion.StrToSQL(_manufacturer),
                            global::BIG.Static.Conversion.StrToSQL(_vendor),
                            _deviceType,
                            _programVersion,
                            global::BIG.Static.Conversion.StrToSQL(_orderNumber1),
                            global::BIG.Static.Conversion.StrToSQL(_orderNumber2),
                            global::BIG.Static.Conversion.StrToSQL(_orderNumber3),
                            global::BIG.Static.Conversion.StrToSQL(_orderNumber4),
                            global::BIG.Static.Conversion.StrToSQL(_orderNumber5),
                            (int)_manufacturerSystem,
                            (int)_deviceFamily,
                            (int)_gatewayKind,
                            global::BIG.Static.Conversion.GetBitFromBoolean(_userDefined)
                            );

                        // Appended after the UserDefined line with its own trailing comma, so the
                        // USERNAME line still follows a comma either way.
                        if (DuringUpdateDB == false)
                            sSQL += string.Format(@"[IS_VIRTUAL] = {0},", global::BIG.Static.Conversion.GetBitFromBoolean(_virtual));

                        // The row is chosen by the ID property, formatted into the text as a
                        // number.
                        sSQL += string.Format(@"
                            USERNAME = @USERNAME,
                            [TIMESTAMP] = GETDATE() 
                            WHERE ID = {0};",
                            ID);

                        cmd.CommandText = sSQL;
                        // Returns false when no row matches ID, for example when another user has
                        // already deleted the row.
                        bResult = cmd.ExecuteNonQuery() > 0;

                        // The trace is saved whenever tracing is on, even when the update matched
                        // no row and bResult is false.
                        if (this.traceActive == true)
                            this.SaveTrace(CurrentUsernameEdit, global::BIG.Static.Enum.BlackBox.Action.Modified, cmd.CommandText, sTrace);
                    }
                    else
                        bResult = true;
                }              

                // Runs only after a successful insert or update, or when nothing changed. After an
                // exception the previous_ values stay as they were, so the next save still sees
                // the changes.
                this.UpdatePreviousValues();
            }
            catch (Exception e)
            {
                // The exception is logged only when a logger exists, while its message is always
                // returned through ExceptionMessage.
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, "SaveChanges", e.Message);
                ExceptionMessage = e.Message;
                bResult = false;
            }
            finally
            {
                // The connection is closed on every path, including after an exception thrown by
                // Open itself.
                if ((cn != null) && (cn.State != System.Data.ConnectionState.Closed))
                cn.Close();
            }

            return bResult;
        }

        /// <summary>
        /// A normal save always writes IS_VIRTUAL.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            return SaveChanges(CurrentUsernameEdit, out ExceptionMessage, false);
        }

        /// <summary>
        /// Returns true once all three statements and the optional trace have run, and false after
        /// any exception. Unlike SaveChanges, it gives the caller no exception message. With fi at
        /// -1, the statements still run with -1 in their WHERE clauses.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            Boolean bResult = false;
            // Created before the try block for the same reason as in SaveChanges: so the finally
            // block can close it.
            SqlConnection cn= new SqlConnection();

            try
            {
                cn.ConnectionString = connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cn;
                cmd.CommandType = System.Data.CommandType.Text;

                cn.Open();

                // Before the known device is deleted, devices that refer to it are moved to
                // ID_MELVETO_DEVICE 4, and its device-kind rows are deleted. This order keeps the
                // KNOWN_DEVICES row from still being referenced when it goes. The three statements
                // run with no transaction, so a failure part way leaves the earlier steps applied.
                cmd.CommandText = "UPDATE DEVICES SET ID_MELVETO_DEVICE=4 WHERE ID_MELVETO_DEVICE=" + this.fi.ToString();
                // The affected-row counts are not checked, so Delete returns true even when no row
                // matched fi.
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DELETE FROM MELVETO_DEVICE_DEVICE_KIND WHERE ID_MELVETO_DEVICE=" + this.fi.ToString();
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DELETE FROM KNOWN_DEVICES WHERE ID=" + this.fi.ToString();
                cmd.ExecuteNonQuery();

                // The trace is written before fi is reset, so the note names the removed ID, and
                // the snapshot lists every field value of the deleted record. An empty command
                // text is passed.
                if (this.traceActive == true)
                    this.SaveTrace(CurrentUsernameEdit, global::BIG.Static.Enum.BlackBox.Action.Removed, "", "Removed record ID = " + this.fi.ToString() + " " + this.GetSaveChangesTraceNotes(true));

                // Resetting fi to -1 makes a later SaveChanges insert the record again as a new
                // row.
                this.fi = -1;
                // Reached only when no statement threw.
                bResult = true;
            }
            catch (Exception e)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, "Delete", e.Message);
                bResult = false;
            }
            finally
            {
                if ((cn != null) && (cn.State != System.Data.ConnectionState.Closed)) cn.Close();
            }

            return bResult;
        }

        /// <summary>
        /// Only columns present in the reader are loaded; missing ones keep their current values. A
        /// DBNull in an integer column makes Convert throw, which is logged and returns false, and
        /// the fields read up to that point stay set.
        /// </summary>
        protected override bool LoadFromReader(SqlDataReader Reader)
        {
            // The base result is kept, and the fields below are still read even when the base
            // returns false. Only an exception here turns the result to false.
            Boolean bResult = base.LoadFromReader(Reader);

            try
            {
                // HasColumn lets a query that selects only some columns fill just those fields.
                if (HasColumn(Reader, "DEVICE_DESCRIPTION"))
                    _deviceDescription = Reader["DEVICE_DESCRIPTION"].ToString();

                if (HasColumn(Reader, "PROPERTY_ACCESS_CODE"))
                    _propertyAccessCode = Convert.ToInt32(Reader["PROPERTY_ACCESS_CODE"]);
                
                if (HasColumn(Reader, "PROPERTY_GUEST_DATA"))
                    _propertyGuestData = Convert.ToInt32(Reader["PROPERTY_GUEST_DATA"]);
                
                if (HasColumn(Reader, "PROPERTY_SERVER_CONFIRMATION"))
                    _propertyServerConfirmation = Convert.ToInt32(Reader["PROPERTY_SERVER_CONFIRMATION"]);
                
                if (HasColumn(Reader, "MANUFACTURER"))
                    _manufacturer = Reader["MANUFACTURER"].ToString();

                if (HasColumn(Reader, "DEVICE_TYPE"))
                    _deviceType = Convert.ToInt32(Reader["DEVICE_TYPE"]);
                
                if (HasColumn(Reader, "PROGRAM_VERSION"))
                    _programVersion = Convert.ToInt32(Reader["PROGRAM_VERSION"]);
                
                if (HasColumn(Reader, "ORDER_NUMBER_1"))
                    _orderNumber1 = Reader["ORDER_NUMBER_1"].ToString();

                if (HasColumn(Reader, "ORDER_NUMBER_2"))
                    _orderNumber2 = Reader["ORDER_NUMBER_2"].ToString();

                if (HasColumn(Reader, "ORDER_NUMBER_3"))
                    _orderNumber3 = Reader["ORDER_NUMBER_3"].ToString();

                if (HasColumn(Reader, "ORDER_NUMBER_4"))
                    _orderNumber4 = Reader["ORDER_NUMBER_4"].ToString();

                if (HasColumn(Reader, "ORDER_NUMBER_5"))
                    _orderNumber5 = Reader["ORDER_NUMBER_5"].ToString();

                // The integer is cast to the enum without validation, so a stored number with no
                // named member is kept as that number.
                if (HasColumn(Reader, "DEVICE_FAMILY"))
                    _deviceFamily = (global::BIG.Static.Enum.DeviceFamily)Convert.ToInt32(Reader["DEVICE_FAMILY"]);
                
                if (HasColumn(Reader, "MANUFACTURER_SYSTEM"))
                    _manufacturerSystem = (global::BIG.Static.Enum.ManufacturerSystem)Convert.ToInt32(Reader["MANUFACTURER_SYSTEM"]);
                
                if (HasColumn(Reader, "VENDOR"))
                    _vendor = Reader["VENDOR"].ToString();
                
                if (HasColumn(Reader, "GATEWAY_KIND"))
                    _gatewayKind = (global::BIG.Static.Enum.GatewayKind)Convert.ToInt32(Reader["GATEWAY_KIND"]);

                // Reading through ToString turns a DBNull into "" before GetBoolFromObjectValue
                // sees it, unlike the Convert.ToInt32 reads above.
                if (HasColumn(Reader, "UserDefined"))
                    _userDefined = global::BIG.Static.Conversion.GetBoolFromObjectValue(Reader["UserDefined"].ToString());

                if (HasColumn(Reader, "IS_VIRTUAL"))
                    _virtual = global::BIG.Static.Conversion.GetBoolFromObjectValue(Reader["IS_VIRTUAL"].ToString());
            }
            catch (Exception e)
            {
                if (this.bigLogger != null)
                    this.bigLogger.LogException(e, this.GetType().Name, MethodBase.GetCurrentMethod().Name, null);
                bResult = false;
            }

            return bResult;
        }

        // Properties
        public string DeviceDescription
        {
            get
            {
                return this._deviceDescription;
            }
            set
            {
                // String setters pass their value through DelphiValueToString. The numeric, enum
                // and bool setters store the value exactly as given.
                this._deviceDescription = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        public int PropertyAccessCode
        {
            get
            {
                return this._propertyAccessCode;
            }
            set
            {
                // No range check is made. Any negative value is accepted, and SaveChanges writes
                // every value below zero as NULL, so -5 is saved the same way as -1.
                this._propertyAccessCode = value;
            }
        }

        public int PropertyGuestData
        {
            get
            {
                return this._propertyGuestData;
            }
            set
            {
                this._propertyGuestData = value;
            }
        }

        public int PropertyServerConfirmation
        {
            get
            {
                return this._propertyServerConfirmation;
            }
            set
            {
                this._propertyServerConfirmation = value;
            }
        }

        public string Manufacturer
        {
            get
            {
                return this._manufacturer;
            }
            set
            {
                this._manufacturer = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        public int DeviceType
        {
            get
            {
                return this._deviceType;
            }
            set
            {
                this._deviceType = value;
            }
        }

        /// <summary>
        /// X4 pads to at least four digits but does not truncate. So 70000 gives "11170", and -1
        /// gives "FFFFFFFF".
        /// </summary>
        public string DeviceTypeHex
        {
            get
            {
                // Four upper-case hex digits, e.g. 300 gives "012C".
                return this._deviceType.ToString("X4");
            }
        }

        public int ProgramVersion
        {
            get
            {
                return this._programVersion;
            }
            set
            {
                this._programVersion = value;
            }
        }

        public string ProgramVersionHex
        {
            get
            {
                // The low byte is shown as two hex digits split by a dot, e.g. 0x1A gives "1.A".
                // The two parts assume ToString("X2") gives exactly two digits, so values above
                // 255 show only their first two hex digits.
                return ProgramVersionHex1 + '.' + ProgramVersionHex2;
            }
        }

        /// <summary>
        /// Values below 16 are zero-padded by X2, so 5 gives "0" here and "5" from
        /// ProgramVersionHex2, shown as "0.5".
        /// </summary>
        public string ProgramVersionHex1
        {
            get
            {
                return this._programVersion.ToString("X2").Substring(0, 1);
            }
        }

        /// <summary>
        /// Takes the second character of the same X2 text, so 0x1A gives "A".
        /// </summary>
        public string ProgramVersionHex2
        {
            get
            {
                return this._programVersion.ToString("X2").Substring(1, 1);
            }
        }
        
        public string OrderNumber1
        {
            get
            {
                return this._orderNumber1;
            }
            set
            {
                this._orderNumber1 = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        public string OrderNumber2
        {
            get
            {
                return this._orderNumber2;
            }
            set
            {
                this._orderNumber2 = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        public string OrderNumber3
        {
            get
            {
                return this._orderNumber3;
            }
            set
            {
                this._orderNumber3 = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        public string OrderNumber4
        {
            get
            {
                return this._orderNumber4;
            }
            set
            {
                this._orderNumber4 = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        public string OrderNumber5
        {
            get
            {
                return this._orderNumber5;
            }
            set
            {
                this._orderNumber5 = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// Saved as its integer value in DEVICE_FAMILY and read back through a cast.
        /// </summary>
        public global::BIG.Static.Enum.DeviceFamily DeviceFamily
        {
            get
            {
                return this._deviceFamily;
            }
            set
            {
                this._deviceFamily = value;
            }
        }

        /// <summary>
        /// Gives the same integer that SaveChanges writes to DEVICE_FAMILY.
        /// </summary>
        public Int32 DeviceFamilyAsInt
        {
            get
            {
                return (Int32)_deviceFamily;
            }
        }


        /// <summary>
        /// Saved as its integer value in MANUFACTURER_SYSTEM.
        /// </summary>
        public global::BIG.Static.Enum.ManufacturerSystem ManufacturerSystem
        {
            get
            {
                return this._manufacturerSystem;
            }
            set
            {
                this._manufacturerSystem = value;
            }
        }
        
        /// <summary>
        /// Vendor is also compared by GetSaveChangesTraceNotes, so changing it alone is enough to
        /// make SaveChanges run an update.
        /// </summary>
        public string Vendor
        {
            get
            {
                return this._vendor;
            }
            set
            {
                this._vendor = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// Saved as its integer value in GATEWAY_KIND, on both insert and update.
        /// </summary>
        public global::BIG.Static.Enum.GatewayKind GatewayKind
        {
            get
            {
                return this._gatewayKind;
            }
            set
            {
                this._gatewayKind = value;
            }
        }

        /// <summary>
        /// Written as a bit through GetBitFromBoolean on both insert and update.
        /// </summary>
        public Boolean UserDefined
        {
            get
            {
                return this._userDefined;
            }
            set
            {
                this._userDefined = value;
            }
        }

        /// <summary>
        /// Written to IS_VIRTUAL only when SaveChanges runs with DuringUpdateDB false. Under
        /// DuringUpdateDB, a change to Virtual alone still makes the update run without writing it,
        /// and the previous copy is then refreshed.
        /// </summary>
        public Boolean Virtual
        {
            get
            {
                return this._virtual;
            }
            set
            {
                this._virtual = value;
            }
        }
 
    }

  
}
