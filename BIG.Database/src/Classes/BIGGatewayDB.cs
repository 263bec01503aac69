/*
 * Holds one gateway row together with a snapshot of its last saved values, and writes it to the
 * GATEWAYS table along with its GATEWAYS_RELATIONS row. On delete it also removes or clears the
 * rows in other tables that refer to its instance GUID. Setting Kind picks the trace category and,
 * for the RGB-group kinds, the trace subcategory that the base class's trace calls use.
 * SaveChanges inserts when fi is -1; otherwise it updates only if the field-by-field comparison
 * against the snapshot finds a difference, and then refreshes the snapshot. Delete removes
 * dependent rows before the gateway row itself and sets fi back to -1.
 */
using System;
using BIG.Static;
using BIG.Shared.Classes;
using System.Data.SqlClient;
using System.Data;

namespace BIG.Database.Classes
{
    // The ClassInterface attribute is set to 'ClassInterface.None' in order to prevent the .NET runc from
    // default generation of a class interface. It is goot practice to manually specify each public interface
    // which a COM class wishes to expose to its client. 
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGGatewayDB : BIGAbstractClassDB, IBIGGatewayDB
    {
        /// <summary>
        /// SaveChanges writes these current values, and every string setter below passes its input
        /// through Conversion.DelphiValueToString before storing it.
        /// </summary>
        private string _instanceGUID = "";
        private string _description = "";
        private BIG.Static.Enum.GatewayKind _kind;
        private string _ip = "";
        private int _port = 0;
        private string _pcName = "";
        private bool _active = false;
        private bool _useCrypto = false;
        private string _cryptoKey = "";
        /// <summary>
        /// Status and its snapshot both start as Disabled, so a new object shows no STATUS
        /// difference until Status is set to something else.
        /// </summary>
        private BIG.Static.Enum.GatewayStatus _status = BIG.Static.Enum.GatewayStatus.Disabled;

        /// <summary>
        /// Snapshot of each field as it stood at the last UpdatePreviousValues call.
        /// GetSaveChangesTraceNotes compares each current field with its snapshot, and SaveChanges
        /// skips the UPDATE when none differ. Neither kind field has an initializer, so both start
        /// at the enum's default value.
        /// </summary>
        private string _previous_instanceGUID = "";
        private string _previous_description = "";
        private BIG.Static.Enum.GatewayKind _previous_kind;
        private string _previous_ip = "";
        private int _previous_port = 0;
        private string _previous_pcName = "";
        private bool _previous_active = false;
        private bool _previous_useCrypto = false;
        private string _previous_cryptoKey = "";
        private BIG.Static.Enum.GatewayStatus _previous_status = BIG.Static.Enum.GatewayStatus.Disabled;

        public string InstanceGUID { get { return _instanceGUID; } set { _instanceGUID = BIG.Static.Conversion.DelphiValueToString(value); } }
        public string Description { get { return _description; } set { _description = BIG.Static.Conversion.DelphiValueToString(value); } }
        /// <summary>
        /// Setting Kind also sets traceCategory, so later trace entries are filed under this
        /// gateway's kind. Kinds not matched by any case leave both traceCategory and
        /// traceSubCategory as they were.
        /// </summary>
        public BIG.Static.Enum.GatewayKind Kind
        {
            get { return _kind; }
            set
            {
                _kind = value;
                switch (_kind)
                {
                    case BIG.Static.Enum.GatewayKind.ConnectorKnx:
                        traceCategory = BIG.Static.Enum.BlackBox.Category.BIG_CONNECTOR_KNX;
                        break;
                    case BIG.Static.Enum.GatewayKind.ConnectorEnergyMonitor:
                        traceCategory = BIG.Static.Enum.BlackBox.Category.BIG_CONNECTOR_ENERGYMONITOR;
                        break;
                    // All seven RGB-group kinds share the RGB category, and the inner switch then
                    // picks one subcategory for each of these seven kinds.
                    case BIG.Static.Enum.GatewayKind.ConnectorRGB:
                    case BIG.Static.Enum.GatewayKind.ConnectorRGB_BestStars_DMX18:
                    case BIG.Static.Enum.GatewayKind.ConnectorRGB_BestStars_DMX12and18:
                    case BIG.Static.Enum.GatewayKind.ConnectorRGB_BestStars_DMX12:
                    case BIG.Static.Enum.GatewayKind.ConnectorRGB_BigShyness:
                    case BIG.Static.Enum.GatewayKind.ConnectorRGB_YoLed:
                    case BIG.Static.Enum.GatewayKind.ConnectorFarControl:
                        traceCategory = BIG.Static.Enum.BlackBox.Category.BIG_CONNECTOR_RGB;
                        switch (_kind)
                        {
                            case BIG.Static.Enum.GatewayKind.ConnectorRGB_BestStars_DMX12and18:
                                traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.BIG_CONNECTOR_RGB_BESTSTARS_DMX12_18; break;
                            case BIG.Static.Enum.GatewayKind.ConnectorRGB_BestStars_DMX12:
                                traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.BIG_CONNECTOR_RGB_BESTSTARS_DMX12; break;
                            case BIG.Static.Enum.GatewayKind.ConnectorRGB:
                                traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.BIG_CONNECTOR_RGB_LONGHOPE; break;
                            case BIG.Static.Enum.GatewayKind.ConnectorRGB_BestStars_DMX18:
                                traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.BIG_CONNECTOR_RGB_BESTSTARS_DMX18; break;
                            case BIG.Static.Enum.GatewayKind.ConnectorRGB_BigShyness:
                                traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.BIG_CONNECTOR_RGB_BIGSHYNESS; break;
                            case BIG.Static.Enum.GatewayKind.ConnectorRGB_YoLed:
                                traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.BIG_CONNECTOR_RGB_YOLED; break;
                            case BIG.Static.Enum.GatewayKind.ConnectorFarControl:
                                traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.BIG_CONNECTOR_FARCONTROL; break;
                        }
                        break;
                    // Kinds outside the RGB group set only traceCategory, so a subcategory left by
                    // an earlier RGB kind stays in place.
                    case BIG.Static.Enum.GatewayKind.ConnectorSmartStart:
                        traceCategory = BIG.Static.Enum.BlackBox.Category.BIG_CONNECTOR_SMARTSTART;
                        break;
                    case BIG.Static.Enum.GatewayKind.ConnectorElectricalMeter:
                        traceCategory = BIG.Static.Enum.BlackBox.Category.BIG_CONNECTOR_ELECTRICALMETER;
                        break;
                    case BIG.Static.Enum.GatewayKind.ConnectorZwave:
                        traceCategory = BIG.Static.Enum.BlackBox.Category.BIG_CONNECTOR_ZWAVE;
                        break;
                    case BIG.Static.Enum.GatewayKind.ConnectorRelay:
                        traceCategory = BIG.Static.Enum.BlackBox.Category.BIG_CONNECTOR_RELAY;
                        break;
                    case BIG.Static.Enum.GatewayKind.Simulator:
                        traceCategory = BIG.Static.Enum.BlackBox.Category.BIG_SIMULATOR;
                        break;
                    case BIG.Static.Enum.GatewayKind.RaspberryThermometer:
                        traceCategory = BIG.Static.Enum.BlackBox.Category.BIG_RASPBERRY_THERMOMETERHYGROMETER;
                        break;
                    case BIG.Static.Enum.GatewayKind.Beabloo:
                        traceCategory = BIG.Static.Enum.BlackBox.Category.BIG_BEABLOO;
                        break;
                    case BIG.Static.Enum.GatewayKind.Taixon:
                        traceCategory = BIG.Static.Enum.BlackBox.Category.BIG_TAIXON;
                        break;
                    case BIG.Static.Enum.GatewayKind.ConnectorModbus:
                        traceCategory = BIG.Static.Enum.BlackBox.Category.BIG_CONNECTOR_MODBUS;
                        break;
                    case BIG.Static.Enum.GatewayKind.BIGLogicClient:
                        traceCategory = BIG.Static.Enum.BlackBox.Category.BIGSERVER_LOGIC_CLIENT;
                        break;
                }
            }
        }
        public string IP { get { return _ip == "" ? "127.0.0.1" : _ip; } set { _ip = BIG.Static.Conversion.DelphiValueToString(value); } }
        public int Port { get { return _port; } set { _port = value; } }
        public string PcName { get { return _pcName; } set { _pcName = BIG.Static.Conversion.DelphiValueToString(value); } }
        public bool Active { get { return _active; } set { _active = value; } }
        public bool UseCryptography { get { return _useCrypto; } set { _useCrypto = value; } }
        public string CryptoKey { get { return _cryptoKey; } set { _cryptoKey = BIG.Static.Conversion.DelphiValueToString(value); } }
        public BIG.Static.Enum.GatewayStatus Status { get { return _status; } set { _status = value; } }
        /// <summary>
        /// Only hands the logger, connection string and trace flag to the base class; all fields
        /// keep their initializers until the properties are set.
        /// </summary>
        public BIGGatewayDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive) :
            base(ref BIGLogger, DBConnectionString, TraceActive)
        { }

        /// <summary>
        /// Copies every current field into its snapshot. SaveChanges calls it after a save that did
        /// not throw, so the next comparison starts from what was written. Calling it right after
        /// filling the properties makes an unchanged object produce empty notes.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            _previous_instanceGUID = _instanceGUID;
            _previous_description = _description;
            _previous_kind = _kind;
            _previous_ip = _ip;
            _previous_port = _port;
            _previous_pcName = _pcName;
            _previous_active = _active;
            _previous_useCrypto = _useCrypto;
            _previous_cryptoKey = _cryptoKey;
            _previous_status = _status;
        }

        /// <summary>
        /// Reports only the fields that differ from the snapshot; SaveChanges relies on an empty
        /// result to skip the UPDATE entirely.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// With bTraceAll true every field is listed, changed or not, which is how the insert and
        /// delete traces record the whole row. The crypto key is compared but always written as
        /// "***" on both sides, so its value never enters the notes. If a step throws, the error is
        /// logged and the notes built so far are returned; in the update path that can be an empty
        /// string, which skips the UPDATE.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string notes = "";
            try
            {
                if (bTraceAll || _previous_instanceGUID != _instanceGUID)
                    AddDifferenceToTraceNote("INSTANCEGUID", _previous_instanceGUID, _instanceGUID, ref notes);
                if (bTraceAll || _previous_description != _description)
                    AddDifferenceToTraceNote("DESCRIPTION", _previous_description, _description, ref notes);
                if (bTraceAll || _previous_kind != _kind)
                    AddDifferenceToTraceNote("KIND", _previous_kind, _kind, ref notes);
                if (bTraceAll || _previous_ip != _ip)
                    AddDifferenceToTraceNote("IP", _previous_ip, _ip, ref notes);
                if (bTraceAll || _previous_port != _port)
                    AddDifferenceToTraceNote("PORT", _previous_port, _port, ref notes);
                if (bTraceAll || _previous_pcName != _pcName)
                    AddDifferenceToTraceNote("PC_NAME", _previous_pcName, _pcName, ref notes);
                if (bTraceAll || _previous_active != _active)
                    AddDifferenceToTraceNote("ACTIVE", _previous_active, _active, ref notes);
                if (bTraceAll || _previous_useCrypto != _useCrypto)
                    AddDifferenceToTraceNote("USECRYPTOGRAPHY", _previous_useCrypto, _useCrypto, ref notes);
                if (bTraceAll || _previous_cryptoKey != _cryptoKey)
                    AddDifferenceToTraceNote("CRYPTOKEY", "***", "***", ref notes);
                if (bTraceAll || _previous_status != _status)
                    AddDifferenceToTraceNote("STATUS", _previous_status, _status, ref notes);
            }
            catch (Exception exc)
            {
                if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetSaveChangesTraceNotes", exc.Message);
            }
            return notes;
        }

        /// <summary>
        /// Sets the base trace fields for this table: system configuration area, main data section,
        /// and the relay category with no subcategory. A later Kind assignment overwrites the
        /// category for every kind that the Kind setter matches.
        /// </summary>
        protected override void SetTraceDetails()
        {
            this.traceArea = BIG.Static.Enum.BlackBox.Area.SystemConfiguration;
            this.traceSection = BIG.Static.Enum.BlackBox.Section.MainData;
            this.traceCategory = BIG.Static.Enum.BlackBox.Category.BIG_CONNECTOR_RELAY;
            this.traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.NO_SUBCATEGORY;
            this.fj = "GATEWAYS";
        }

        /// <summary>
        /// Trace entries use the description as their keyword, so an empty description gives an
        /// empty keyword.
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return _description;
        }

        /// <summary>
        /// Returns true when the insert ran, when the update changed rows, or when there was
        /// nothing to update. If any step throws, it returns false, fills ExceptionMessage and
        /// leaves the snapshot unchanged.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bChangesSaved = false;
            SqlConnection con = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                con.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = con;
                cmd.CommandType = CommandType.Text;
                con.Open();


                // An empty key is stored as an empty string; a non-empty key is stored only in its
                // TRIPLEDES_128-encrypted form.
                string cryptoK = "";
                if (_cryptoKey != "")
                {
                    cryptoK = BIG.Static.Cryptography.EncryptMessage(BIG.Static.Enum.CryptographyAlgorithm.TRIPLEDES_128, _cryptoKey, "YOUR_CRYPTO_KEY");
                }

                // Only these four values are bound as parameters. The other columns are built into
                // the SQL text: strings go through Conversion.StrToSQL, enums are written as their
                // integer codes, and booleans as the text 'True' or 'False'.
                cmd.Parameters.AddWithValue("@INSTANCEGUID", _instanceGUID ?? "");
                cmd.Parameters.AddWithValue("@CRYPTOKEY", cryptoK ?? "");
                cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                cmd.Parameters.AddWithValue("@HOST", _ip ?? "");

                // A value of -1 selects the insert path; any other value updates the row whose ID
                // equals the ID property.
                if (fi == -1)
                {
                    // ExecuteScalar returns the value of the trailing SELECT SCOPE_IDENTITY(),
                    // which is the identity generated by this INSERT, and that value becomes fi.
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO GATEWAYS (INSTANCEGUID, DESCRIPTION, KIND, PORT, PC_NAME, ACTIVE, USECRYPTOGRAPHY, CRYPTOKEY, USERNAME, [TIMESTAMP], STATUS) VALUES (@INSTANCEGUID, '" + BIG.Static.Conversion.StrToSQL(_description) + "', " + Convert.ToInt32(_kind).ToString() + ", " + _port.ToString() + ", '" + BIG.Static.Conversion.StrToSQL(_pcName) + "', '" + _active.ToString() + "', '" + _useCrypto.ToString() + "', @CRYPTOKEY, @USERNAME, GETDATE(), " + ((int)_status).ToString() + ") SELECT SCOPE_IDENTITY() AS ANAID;";
                    fi = Convert.ToInt32(cmd.ExecuteScalar());
                    bChangesSaved = true;

                    // Every kind except Pager and Simulator gets a relation row with master
                    // gateway 1, the same host and port, cryptography off and an empty key. For
                    // example, a new gateway with identity 42 on port 3671 gets the row (1, 42,
                    // host, 3671, 0, '').
                    if (_kind != BIG.Static.Enum.GatewayKind.Pager && _kind != BIG.Static.Enum.GatewayKind.Simulator)
                    {
                        cmd.CommandText = "SET NOCOUNT ON; INSERT INTO GATEWAYS_RELATIONS (ID_MASTERGATEWAY, ID_FINALGATEWAY, FG_HOST, FG_PORT, FG_USECRYPTOGRAPHY, FG_CRYPTOKEY, USERNAME) VALUES (1, " + fi.ToString() + ", @HOST, " + _port.ToString() + ",0,'', @USERNAME)";
                        cmd.ExecuteScalar();
                    }
                    // The insert trace carries the last command text, which is the relations
                    // insert when one ran, and it lists every field because bTraceAll is true.
                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.ADD, cmd.CommandText, "New record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                }
                else
                {
                    // Computed before any SQL runs, because whether anything is written at all
                    // depends on this text.
                    string notes = GetSaveChangesTraceNotes();
                    if (notes.Length > 0)
                    {
                        cmd.CommandText = "UPDATE GATEWAYS SET INSTANCEGUID=@INSTANCEGUID, DESCRIPTION='" + BIG.Static.Conversion.StrToSQL(_description) + "', KIND=" + Convert.ToInt32(_kind).ToString() + ", PORT=" + _port.ToString() + " , PC_NAME='" + BIG.Static.Conversion.StrToSQL(_pcName) + "' , ACTIVE='" + _active.ToString() + "' , USECRYPTOGRAPHY='" + _useCrypto.ToString() + "' , CRYPTOKEY=@CRYPTOKEY , USERNAME = @USERNAME, [TIMESTAMP] = GETDATE(), STATUS = " + ((int)_status).ToString() + " WHERE ID=" + ID.ToString() + ";";
                        // This is true only if the GATEWAYS row matched. If the relations update
                        // below runs, its row count replaces this value.
                        bChangesSaved = cmd.ExecuteNonQuery() > 0;

                        // The GATEWAYS_RELATIONS port follows the gateway only when "PORT" appears
                        // in the notes text or the address changed, and the host only when the
                        // address changed. Pager and Simulator are skipped, as they are on insert.
                        if (_kind != BIG.Static.Enum.GatewayKind.Pager && _kind != BIG.Static.Enum.GatewayKind.Simulator && (notes.Contains("PORT") || _previous_ip != _ip))
                        {
                            // For example, changing only the port from 502 to 503 builds "UPDATE
                            // GATEWAYS_RELATIONS SET FG_PORT=503 WHERE ID_FINALGATEWAY=…", while a
                            // changed address also adds FG_HOST=@HOST.
                            cmd.CommandText = "UPDATE GATEWAYS_RELATIONS SET " + (_previous_ip != _ip ? "FG_HOST=@HOST, " : "") + "FG_PORT=" + _port.ToString() + " WHERE ID_FINALGATEWAY=" + ID.ToString() + ";";
                            bChangesSaved = cmd.ExecuteNonQuery() > 0;
                        }


                        // The trace records the last command that ran, which is the relations
                        // update when it ran, together with the change notes.
                        if (traceActive)
                            SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.EDIT, cmd.CommandText, notes);
                    }
                    else
                        bChangesSaved = true;
                }
                // Reached only when no step threw, so a failed save keeps the old snapshot and the
                // same differences show again on the next attempt.
                UpdatePreviousValues();
            }
            catch (Exception exc)
            {
                // The message goes both to the log and to the caller through ExceptionMessage.
                if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "SaveChanges", exc.Message);
                ExceptionMessage = exc.Message;
                bChangesSaved = false;
            }
            finally
            {
                // The finally block closes an open connection on every path, whether the save
                // succeeded or threw.
                if (con != null && con.State != ConnectionState.Closed)
                    con.Close();
            }
            return bChangesSaved;
        }

        /// <summary>
        /// Removes everything keyed to this gateway's fi and instance GUID, ending with the
        /// GATEWAYS row, and returns true only if every statement ran. No transaction wraps the
        /// statements, so if one throws, the deletes before it stay applied and fi keeps its value.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bChangesSaved = false;
            SqlConnection con = new SqlConnection();
            try
            {
                con.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = con;
                cmd.CommandType = CommandType.Text;
                con.Open();

                cmd.Parameters.AddWithValue("@INSTANCEGUID", _instanceGUID ?? "");

                // A Simulator's relation rows are removed where it is the master gateway; for any
                // other kind they are removed where it is the final gateway.
                if (_kind != BIG.Static.Enum.GatewayKind.Simulator)
                    cmd.CommandText = "DELETE FROM GATEWAYS_RELATIONS WHERE ID_FINALGATEWAY=" + fi.ToString();
                else
                    cmd.CommandText = "DELETE FROM GATEWAYS_RELATIONS WHERE ID_MASTERGATEWAY=" + fi.ToString();
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DELETE FROM GATEWAYS_SETTINGS WHERE ID_GATEWAY=" + fi.ToString();
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DELETE FROM TREENODES WHERE INSTANCEGUID=@INSTANCEGUID";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DELETE FROM ADDRESSES WHERE INSTANCEGUID=@INSTANCEGUID";
                cmd.ExecuteNonQuery();

                // In LIKE, '_' matches any single character and '%' any run of characters, so
                // these patterns match operands that start with the GUID followed by at least one
                // more character. For a GUID G they match "Gx" or "G_1" but not "G" alone.
                cmd.CommandText = "DELETE FROM BIGLOGIC_CONDITIONS WHERE Operand1 like @INSTANCEGUID + '_%' OR Operand2 like @INSTANCEGUID + '_%'";
                cmd.ExecuteNonQuery();

                // These three BIGLOGICS updates blank the whole field wherever the GUID appears
                // anywhere in it, not just that one reference, and set UPDATED to 1 on those rows.
                cmd.CommandText = "UPDATE BIGLOGICS SET TrueCommands = '', UPDATED = 1 WHERE TrueCommands LIKE '%' + @INSTANCEGUID + '_%'";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "UPDATE BIGLOGICS SET FalseCommands = '', UPDATED = 1 WHERE FalseCommands LIKE '%' + @INSTANCEGUID + '_%'";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "UPDATE BIGLOGICS SET LOGICFUNCTION = '', UPDATED = 1 WHERE LOGICFUNCTION LIKE '%' + @INSTANCEGUID + '_%'";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DELETE FROM COMMANDS WHERE INSTANCEGUID = @INSTANCEGUID";
                cmd.ExecuteNonQuery();

                // The state image, shape layout and chart series rows go first, then the
                // components, and the properties last. Each of these subqueries reads
                // CUSTOM_INTERFACE_COMPONENTS_PROPERTIES to find components whose property value
                // equals the GUID, so the properties must still exist until the end.
                cmd.CommandText = "DELETE FROM CUSTOM_INTERFACE_COMPONENTS_STATEIMAGES WHERE ID_CUSTOMINTERFACE_COMPONENT IN (SELECT ID_CUSTOMINTERFACE_COMPONENT FROM CUSTOM_INTERFACE_COMPONENTS_PROPERTIES WHERE VALUE = @INSTANCEGUID)";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DELETE FROM CUSTOM_INTERFACE_COMPONENTS_SHAPELAYOUTS WHERE ID_CUSTOMINTERFACE_COMPONENT IN (SELECT ID_CUSTOMINTERFACE_COMPONENT FROM CUSTOM_INTERFACE_COMPONENTS_PROPERTIES WHERE VALUE = @INSTANCEGUID)";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DELETE FROM CUSTOM_INTERFACE_COMPONENTS_CHART_SERIES WHERE ID_CUSTOMINTERFACE_COMPONENT IN (SELECT ID_CUSTOMINTERFACE_COMPONENT FROM CUSTOM_INTERFACE_COMPONENTS_PROPERTIES WHERE VALUE = @INSTANCEGUID)";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DELETE FROM CUSTOM_INTERFACE_COMPONENTS WHERE ID IN (SELECT ID_CUSTOMINTERFACE_COMPONENT FROM CUSTOM_INTERFACE_COMPONENTS_PROPERTIES WHERE VALUE = @INSTANCEGUID)";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DELETE FROM CUSTOM_INTERFACE_COMPONENTS_PROPERTIES WHERE ID_CUSTOMINTERFACE_COMPONENT IN (SELECT ID_CUSTOMINTERFACE_COMPONENT FROM CUSTOM_INTERFACE_COMPONENTS_PROPERTIES WHERE VALUE = @INSTANCEGUID)";
                cmd.ExecuteNonQuery();

                // The gateway row is deleted only after all of its dependent rows are gone.
                cmd.CommandText = "DELETE FROM GATEWAYS WHERE ID=" + fi.ToString();
                cmd.ExecuteNonQuery();

                // The delete trace records the GATEWAYS delete statement together with every field
                // of the removed row.
                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.DELETE, cmd.CommandText, "Removed record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));

                // fi goes back to -1, so a later SaveChanges on this object inserts a new row.
                fi = -1;
                bChangesSaved = true;
            }
            catch (Exception exc)
            {
                if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "Delete", exc.Message);
                bChangesSaved = false;
            }
            finally
            {
                if (con != null && con.State != ConnectionState.Closed)
                    con.Close();
            }
            return bChangesSaved;
        }

        public override string ToString()
        {
            return String.Format("[{0}] - {1} ({2}:{3})", _instanceGUID, _description, _ip, _port);
        }
    }
}
