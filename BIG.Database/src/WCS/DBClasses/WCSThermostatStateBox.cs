/*
 * Maps one row of WCS_THERMOSTAT_STATEBOX and adds a device ID, an A/B selector, a simplified flag
 * and on/off command codes to the fields inherited from WCSRootStateBox. As in the base,
 * LoadFromReader fills fields, UpdatePreviousValues snapshots them, and GetSaveChangesTraceNotes
 * extends the base comparison with this class's fields. SaveChanges inserts a row when fi is -1.
 * When it updates, it also writes the header text into DEVICES_CUSTOM_DESCRIPTIONS for that
 * device, updating the matching row or inserting one. Device name and address come only from the
 * reader and are never saved.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;

namespace BIG.Database.WCS.DBClasses
{
    /// <summary>
    /// Classe dettaglio ThermostatStateBox
    /// </summary>
    public class WCSThermostatStateBox : WCSRootStateBox, IWCSThermostatStateBox, IBIGAbstractClassDB
    {
        public int IDDevice { get { return _idDevice; } set { _idDevice = value; } }
        /// <summary>
        /// Campo A o B per il DM3 principale nel pannello
        /// </summary>
        public string AB_Thermostat { get { return _abThermostat; } set { _abThermostat = Conversion.DelphiValueToString(value); } }

        public bool Semplified
        {
            get
            {
                return _semplified;
            }
            set
            {
                _semplified = value;
            }
        }

        /// <summary>
        /// The setter stores any integer unchanged; only OnCommandText limits input to the four
        /// known names.
        /// </summary>
        public int OnCommand
        {
            get
            {
                return _onCommand;
            }
            set
            {
                _onCommand = value; // 1 = Comfort, 2 = Standby, 3 = Economy, 4 = Off/Protection
            }
        }

        public int OffCommand
        {
            get
            {
                return _offCommand;
            }
            set
            {
                _offCommand = value;  // 1 = Comfort, 2 = Standby, 3 = Economy, 4 = Off/Protection
            }
        }

        /// <summary>
        /// Nome del DM3: puo' venire modificato dall'utente
        /// </summary>
        public string DeviceName { get { return _deviceName; } set { _deviceName = Conversion.DelphiValueToString(value); } }
        public string DeviceAddress { get { return _deviceAddress; } set { _deviceAddress = value; } }
        /// <summary>
        /// Puts the address and a dash in front of the name when an address exists: address X12 and
        /// name Hall give "X12 - Hall", while an empty address gives just "Hall".
        /// </summary>
        public string DeviceAddressAndName
        {
            get
            {
                string res = _deviceName;
                if (_deviceAddress.Length > 0)
                {
                    res = _deviceAddress + " - " + res;
                }
                return res;
            }
        }

        /// <summary>
        /// Reads the name through GetCommandString. The setter keeps the current code when
        /// GetCommandInt returns 0, so "Economy" sets 3, while "economy" or "" leaves the value as
        /// it was.
        /// </summary>
        public string OnCommandText
        {
            get
            {
                return GetCommandString(_onCommand);
            }
            set
            {
                int cmd = GetCommandInt(value);
                if (cmd > 0)
                    _onCommand = cmd;
            }
        }

        /// <summary>
        /// Same mapping as OnCommandText, applied to the off command.
        /// </summary>
        public string OffCommandText
        {
            get
            {
                return GetCommandString(_offCommand);
            }
            set
            {
                int cmd = GetCommandInt(value);
                if (cmd > 0)
                    _offCommand = cmd;
            }
        }
        /// <summary>
        /// ID del DM3 associato
        /// </summary>
        private int _idDevice = -1;
        private string _abThermostat = "";
        private bool _semplified = false;
        /// <summary>
        /// Defaults 1 and 2 match the previous values below, so a new object reports no command
        /// change until one is set.
        /// </summary>
        private int _onCommand = 1;
        private int _offCommand = 2;
        /// <summary>
        /// Name and address have no previous copies and are not written by SaveChanges, so changing
        /// them never causes or joins a save.
        /// </summary>
        private string _deviceName = "";
        private string _deviceAddress = "";
        private int _previous_idDevice = -1;
        private string _previous_abThermostat = "";
        private int _previous_onCommand = 1;
        private int _previous_offCommand = 2;
        private bool _previous_semplified = false;

        public WCSThermostatStateBox(Logger BIGLogger, BIGQuery BIGQuery) : base(BIGLogger, BIGQuery)
        {
        }

        public WCSThermostatStateBox(Logger BIGLogger, BIGQuery BIGQuery, SqlDataReader Reader) : base(BIGLogger, BIGQuery, Reader)
        {
        }




        /// <summary>
        /// Aggiorna i valori Previous
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // The base call snapshots the inherited fields; the lines below add this class's five
            // tracked fields.
            base.UpdatePreviousValues();

            _previous_idDevice = _idDevice;
            _previous_abThermostat = _abThermostat;
            _previous_semplified = _semplified;
            _previous_onCommand = _onCommand;
            _previous_offCommand = _offCommand;
        }

        /// <summary>
        /// Calcola la notes di trace in base alle modifiche da inserire
        /// </summary>
        /// <returns></returns>
        protected override string GetSaveChangesTraceNotes()
        {
            // Starts from the base's note, so any difference the base reports also makes the note
            // non-empty and SaveChanges runs its UPDATE.
            string res = base.GetSaveChangesTraceNotes();

            if (_previous_idDevice != _idDevice)
            {
                AddDifferenceToTraceNote("ID_DEVICE", _previous_idDevice, _idDevice, ref res);
            }
            if (_previous_abThermostat != _abThermostat)
            {
                AddDifferenceToTraceNote("AB_THERMOSTAT", _previous_abThermostat, _abThermostat, ref res);
            }
            if (_previous_semplified != _semplified)
            {
                AddDifferenceToTraceNote("SEMPLIFIED", _previous_semplified, _semplified, ref res);
            }
            if (_previous_onCommand != _onCommand)
            {
                AddDifferenceToTraceNote("ON_COMMAND", _previous_onCommand, _onCommand, ref res);
            }
            if (_previous_offCommand != _offCommand)
            {
                AddDifferenceToTraceNote("OFF_COMMAND", _previous_offCommand, _offCommand, ref res);
            }
            return res;
        }

        /// <summary>
        /// Trace
        /// </summary>
        protected override void SetTraceDetails()
        {
            // Keeps the base trace settings and only replaces fj with this table's name.
            base.SetTraceDetails();
            fj = "WCS_THERMOSTAT_STATEBOX";
        }

        /// <summary>
        /// Salvataggio modifiche su DB
        /// </summary>
        /// <returns></returns>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            // Text values pass through Conversion.StrToSQL inside quoted literals, and the header
            // uses N'' so Unicode text keeps its characters; the username is the @USERNAME
            // parameter.
            bool res = false;
            SqlConnection con = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                con.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = con;
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                con.Open();

                if (fi == -1)
                {
                    // SET NOCOUNT ON leaves the SCOPE_IDENTITY select as the scalar result, which
                    // becomes fi; the insert path never touches DEVICES_CUSTOM_DESCRIPTIONS.
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO WCS_THERMOSTAT_STATEBOX " +
                        "([ID_CUSTOM_INTERFACE],[VISIBLE],[LEFT],[TOP],[WIDTH],[HEIGHT],[ID_DEVICE],[AB_THERMOSTAT],[HEADER_TEXT],[HEADER_VISIBLE],[USERNAME],[TIMESTAMP], [SEMPLIFIED], ON_COMMAND, OFF_COMMAND, [FUNCTION]) VALUES(" +
                        _idCustomInterface.ToString() + "," +
                        Conversion.GetBitFromBoolean(_visible).ToString() + "," +
                        _left.ToString() + "," + _top.ToString() + "," + _width.ToString() + "," + _height.ToString() + "," +
                        _idDevice.ToString() + ", '" +
                        Conversion.StrToSQL(_abThermostat) + "', N'"
                        + Conversion.StrToSQL(_headerText) + "'," +
                        Conversion.GetBitFromBoolean(_headerVisible).ToString() + "," +
                        "@USERNAME, GETDATE(), " + Conversion.GetBitFromBoolean(_semplified).ToString() + ", " + _onCommand.ToString() + ", " + _offCommand.ToString() + ", " + _function.ToString() +") SELECT SCOPE_IDENTITY() AS ANAID;";
                    fi = Convert.ToInt32(cmd.ExecuteScalar());
                    res = true;
                }
                else
                {
                    if (GetSaveChangesTraceNotes().Length > 0)
                    {
                        cmd.CommandText = "UPDATE WCS_THERMOSTAT_STATEBOX SET [ID_CUSTOM_INTERFACE]=" + _idCustomInterface.ToString() + "," +
                            "[VISIBLE]=" + Conversion.GetBitFromBoolean(_visible).ToString() + "," +
                            "[LEFT]=" + _left.ToString() + "," +
                            "[TOP]=" + _top.ToString() + "," +
                            "[WIDTH]=" + _width.ToString() + "," +
                            "[HEIGHT]=" + _height.ToString() + "," +
                            "[ID_DEVICE]=" + _idDevice.ToString() + "," +
                            "[AB_THERMOSTAT]='" + Conversion.StrToSQL(_abThermostat) + "'," +
                            "[HEADER_TEXT]=N'" + Conversion.StrToSQL(_headerText) + "'," +
                            "[HEADER_VISIBLE]=" + Conversion.GetBitFromBoolean(_headerVisible).ToString() + "," +
                            "[SEMPLIFIED]=" + Conversion.GetBitFromBoolean(_semplified).ToString() + ", " +
                            "ON_COMMAND = " + _onCommand.ToString() + ", " + 
                            "OFF_COMMAND = " + _offCommand.ToString() + ", " +
                            "[USERNAME] = @USERNAME, [TIMESTAMP] = GETDATE(), [FUNCTION]=" + _function.ToString() +
                            " WHERE ID=" + fi.ToString() + ";";
                        // res reflects only this UPDATE: the description writes below don't change
                        // it, and they run even when this UPDATE matched no row.
                        res = (cmd.ExecuteNonQuery() > 0);

                        // Maps the A/B selector to the description key without regard to case: "a"
                        // or "A" gives 1, "B" gives 2, and anything else, including an empty
                        // string, gives 0.
                        string abThermo = "0";
                        if (_abThermostat.ToUpper() == "A")
                        {
                            abThermo = "1";
                        }
                        else if (_abThermostat.ToUpper() == "B")
                        {
                            abThermo = "2";
                        }

                        // The INSERT runs only when the UPDATE found no description row for this
                        // device and key. The statements share no transaction, so if one of them
                        // throws, the state box UPDATE stays applied while the method returns
                        // false and keeps the old snapshot.
                        cmd.CommandText = "UPDATE DEVICES_CUSTOM_DESCRIPTIONS SET [USERNAME] = @USERNAME, [TIMESTAMP] = GETDATE(), CUSTOM_DESCRIPTION=N'" + Conversion.StrToSQL(_headerText) + "' WHERE [KEY]=" + 
                            abThermo + " AND ID_DEVICE=" + _idDevice + ";";
                        if (cmd.ExecuteNonQuery() == 0)
                        {
                            cmd.CommandText = "INSERT INTO DEVICES_CUSTOM_DESCRIPTIONS (ID_DEVICE, [KEY], CUSTOM_DESCRIPTION, [USERNAME], [TIMESTAMP]) VALUES (" + _idDevice + ", " + 
                                abThermo + ", N'" + Conversion.StrToSQL(_headerText) + "', " +
                                "@USERNAME, GETDATE());";
                            cmd.ExecuteNonQuery();
                        }
                    }
                    else
                    {
                        res = true;
                    }
                }
                // Runs only when nothing threw, after an insert as well as an update, so the next
                // save compares against what was just written.
                UpdatePreviousValues();
            }
            catch (Exception exc)
            {
                bigLogger.LogException(exc, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                ExceptionMessage = exc.Message;
                res = false;
            }
            finally
            {
                if (con != null && con.State != ConnectionState.Closed)
                {
                    con.Close();
                }
            }

            return res;
        }

        /// <summary>
        /// Cancella i record
        /// </summary>
        /// <returns></returns>
        public override bool Delete(string CurrentUsernameEdit)
        {
            // Removes only the state box row; the description row written by SaveChanges stays. fi
            // becomes -1 whatever the row count, so saving again inserts a new row.
            bool res = false;
            SqlConnection con = new SqlConnection();

            try
            {
                con.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = con;
                cmd.CommandType = CommandType.Text;

                con.Open();

                cmd.CommandText = "DELETE FROM WCS_THERMOSTAT_STATEBOX WHERE ID=" + fi.ToString();
                cmd.ExecuteNonQuery();
                fi = -1;
                res = true;
            }
            catch (Exception exc)
            {
                if (bigLogger != null)
                {
                    bigLogger.LogException(exc, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
                res = false;
            }
            finally
            {
                if (con != null && con.State != ConnectionState.Closed)
                {
                    con.Close();
                }
            }

            return res;
        }

        /// <summary>
        /// Carica da reader
        /// </summary>
        /// <param name="Reader"></param>
        protected override bool LoadFromReader(SqlDataReader Reader)
        {
            // Base columns are read first. A failure there lowers res, but this class's columns
            // are still read, and res is never raised back to true.
            bool res = base.LoadFromReader(Reader);
            try
            {
                if (HasColumn(Reader, "ID_DEVICE"))
                {
                    _idDevice = Convert.ToInt32(Reader["ID_DEVICE"]);
                }
                if (HasColumn(Reader, "DEVICE_CUSTOM_NAME"))
                {
                    _deviceName = Convert.ToString(Reader["DEVICE_CUSTOM_NAME"]);
                }
                // DEVICE_CUSTOM_NAME wins when it is non-empty; a NULL or empty custom name, which
                // Convert.ToString turns into "", falls back to DEVICE_NAME.
                if (_deviceName == "" && HasColumn(Reader, "DEVICE_NAME"))
                {
                    _deviceName = Convert.ToString(Reader["DEVICE_NAME"]);
                }
                if (HasColumn(Reader, "PHYSICAL_ADDRESS"))
                {
                    _deviceAddress = Convert.ToString(Reader["PHYSICAL_ADDRESS"]);
                }
                if (HasColumn(Reader, "AB_THERMOSTAT"))
                {
                    _abThermostat = Convert.ToString(Reader["AB_THERMOSTAT"]);
                }
                if (HasColumn(Reader, "SEMPLIFIED"))
                {
                    _semplified = Conversion.GetBoolFromObjectValue(Reader["SEMPLIFIED"].ToString());
                }
                if (HasColumn(Reader, "ON_COMMAND"))
                {
                    // The value goes through ToString first, so a NULL becomes "" and
                    // Convert.ToInt32 throws a FormatException, which the catch logs before
                    // returning false.
                    _onCommand = Convert.ToInt32(Reader["ON_COMMAND"].ToString());
                }
                if (HasColumn(Reader, "OFF_COMMAND"))
                {
                    _offCommand = Convert.ToInt32(Reader["OFF_COMMAND"].ToString());
                }
            }
            catch (Exception exc)
            {
                if (bigLogger != null)
                {
                    bigLogger.LogException(exc, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
                res = false;
            }

            return res;
        }

        /// <summary>
        /// Returns an empty string for any code other than 1 to 4, such as 0 or 5.
        /// </summary>
        private string GetCommandString(int Command)
        {
            var res = "";
            switch (Command)
            {
                case 1:
                    res = "Comfort";
                    break;
                case 2:
                    res = "Standby";
                    break;
                case 3:
                    res = "Economy";
                    break;
                case 4:
                    res = "Off/Protection";
                    break;
            }
            return res;
        }

        /// <summary>
        /// Matching is exact and case-sensitive; unknown text gives 0, and the text setters ignore
        /// 0.
        /// </summary>
        private int GetCommandInt(string Command)
        {
            var res = 0;
            switch (Command)
            {
                case "Comfort":
                    res = 1;
                    break;
                case "Standby":
                    res = 2;
                    break;
                case "Economy":
                    res = 3;
                    break;
                case "Off/Protection":
                    res = 4;
                    break;
            }
            return res;
        }
    }
}
