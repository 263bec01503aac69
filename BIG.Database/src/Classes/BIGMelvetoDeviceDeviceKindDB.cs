/*
 * Maps one MELVETO_DEVICE_DEVICE_KIND row to an object. It holds the column values plus a set of
 * previous_ fields captured at the last save. SaveChanges inserts the row when the inherited m_ID
 * is -1 and stores the identity the database returns. Otherwise it compares current against
 * previous values through GetSaveChangesTraceNotes and rewrites the row only when that note is
 * non-empty. After any path that does not throw, it calls UpdatePreviousValues, so the next
 * comparison starts from what was just handled. Delete removes the row by m_ID and resets it to
 * -1, and both operations write an audit trace through the inherited SaveTrace when traceActive is
 * set.
 */
using System;
using System.Runtime.InteropServices;
using System.Data.SqlClient;
using System.Data;
using BIG.Shared.Classes;
using BIG.Static;

namespace BIG.Database.Classes
{
    //*******************************************************************************************************************************/
    //*******************************************************************************************************************************/
    //                                                       BIGMelvetoDeviceDeviceKindDB
    //*******************************************************************************************************************************/
    //*******************************************************************************************************************************/
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGMelvetoDeviceDeviceKindDB : BIGAbstractClassDB, IBIGMelvetoDeviceDeviceKindDB
    {
        //ID_DEVICE_KIND;ID_MELVETO_DEVICE;PROPERTY_IDENTIFICATION;DESCRIPTION;FROMDATABANK;ID
        private int idDeviceKind = -1;
        private int idMelvetoDevice = -1;
        private int propertyIdentification = -1;
        private string description = "";
        private bool fromdatabank = false;
        private string highlevelDataFormat = "";
        private string gatewayDataFormat = "";
        private string loraAddressDecodingIdValue = "";
        private string loraDefaultEncode = "";
        private string loraIdentificatorDescription = "";
        private bool useAsCounter = false;
        private int defaultUM = -1;
        /// <summary>
        /// defaultFactor starts at 1, unlike the -1 used by the other numeric fields, and
        /// previous_defaultFactor starts at the same 1, so an untouched object reports no factor
        /// difference.
        /// </summary>
        private double defaultFactor = 1;
        private int defaultPaymentProfile = -1;

        /// <summary>
        /// These previous_ fields hold the values as of the last UpdatePreviousValues call, and
        /// GetSaveChangesTraceNotes compares against them. Their starting values equal the matching
        /// field defaults, so a fresh object with nothing assigned shows no differences.
        /// </summary>
        private int previous_idDeviceKind = -1;
        private int previous_idMelvetoDevice = -1;
        private int previous_propertyIdentification = -1;
        private string previous_description = "";
        private bool previous_fromdatabank = false;
        private string previous_loraAddressDecodingIdValue = "";
        private string previous_loraDefaultEncode = "";
        private bool previous_useAsCounter = false;
        private int previous_defaultUM = -1;
        private double previous_defaultFactor = 1;
        private int previous_defaultPaymentProfile = -1;

        //Properties
        public int IdDeviceKind { get { return idDeviceKind; } set { idDeviceKind = value; } }
        public int IdMelvetoDevice { get { return idMelvetoDevice; } set { idMelvetoDevice = value; } }
        public int PropertyIdentification { get { return propertyIdentification; } set { propertyIdentification = value; } }
        public string Description { get { return description; } set { description = value; } }
        public bool Fromdatabank { get { return fromdatabank; } set { fromdatabank = value; } }

        public string HighLeveDataFormat {
            get { return highlevelDataFormat; }
            set { highlevelDataFormat = value; }
        }
        public string GatewayDataFormat
        {
            get { return gatewayDataFormat; }
            set { gatewayDataFormat = value; }
        }
        public string LoraAddressDecodingIdValue
        {
            get { return loraAddressDecodingIdValue; }
            set { loraAddressDecodingIdValue = value; }
        }
        public string LoraDefaultEncode
        {
            get { return loraDefaultEncode; }
            set { loraDefaultEncode = value; }
        }
        public string LoraIdentificatorDescription
        {
            get { return loraIdentificatorDescription; }
            set { loraIdentificatorDescription = value; }
        }

        public bool UseAsCounter
        {
            get { return useAsCounter; }
            set { useAsCounter = value; }
        }

        public int DefaultUM
        {
            get { return defaultUM; }
            set { defaultUM = value; }
        }

        public double DefaultFactor
        {
            get { return defaultFactor; }
            set { defaultFactor = value; }
        }

        public int DefaultPaymentProfile
        {
            get { return defaultPaymentProfile; }
            set { defaultPaymentProfile = value; }
        }

        //CLASS METHODS
        public BIGMelvetoDeviceDeviceKindDB()
        {
        }

        /// <summary>
        /// Hands the connection string and trace flag to the base class; SaveChanges and Delete
        /// later read them back as the inherited connectionString and traceActive.
        /// </summary>
        public BIGMelvetoDeviceDeviceKindDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Also passes the logger by reference to the base; the catch blocks log through bigLogger
        /// only when it is not null.
        /// </summary>
        public BIGMelvetoDeviceDeviceKindDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Set tracking values to last saved value
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // SaveChanges calls this as the last step of its try block. A thrown exception
            // therefore leaves the old baseline in place, and the same differences are found again
            // on the next attempt.
            previous_idDeviceKind = idDeviceKind;
            previous_idMelvetoDevice = idMelvetoDevice;
            previous_propertyIdentification = propertyIdentification;
            previous_description = description;
            previous_fromdatabank = fromdatabank;
            previous_loraAddressDecodingIdValue = loraAddressDecodingIdValue;
            previous_loraDefaultEncode = loraDefaultEncode;
            previous_defaultFactor = defaultFactor;
            previous_defaultUM = defaultUM;
            previous_useAsCounter = useAsCounter;
            previous_defaultPaymentProfile = defaultPaymentProfile;
        }

        protected override string GetSaveChangesTraceNotes()
        {
            // Each differing field adds one entry through AddDifferenceToTraceNote, which gets the
            // note by ref so it can extend it. SaveChanges treats an empty result as nothing
            // changed. Example: only description goes from "A" to "B", so just one call is made
            // and the update runs.
            string traceNote = "";

            if (previous_idDeviceKind != idDeviceKind)
            {
                AddDifferenceToTraceNote("idDeviceKind", previous_idDeviceKind, idDeviceKind, ref traceNote);
            }
            if (previous_idMelvetoDevice != idMelvetoDevice)
            {
                AddDifferenceToTraceNote("idMelvetoDevice", previous_idMelvetoDevice, idMelvetoDevice, ref traceNote);
            }
            if (previous_propertyIdentification != propertyIdentification)
            {
                AddDifferenceToTraceNote("propertyIdentification", previous_propertyIdentification, propertyIdentification, ref traceNote);
            }
            if (previous_description != description)
            {
                AddDifferenceToTraceNote("description", previous_description, description, ref traceNote);
            }
            if (previous_fromdatabank != fromdatabank)
            {
                AddDifferenceToTraceNote("fromdatabank", previous_fromdatabank, fromdatabank, ref traceNote);
            }
            if (previous_loraAddressDecodingIdValue != loraAddressDecodingIdValue)
            {
                AddDifferenceToTraceNote("loraAddressDecodingIdValue", previous_loraAddressDecodingIdValue, loraAddressDecodingIdValue, ref traceNote);
            }
            if (previous_loraDefaultEncode != loraDefaultEncode)
            {
                AddDifferenceToTraceNote("loraDefaultEncode", previous_loraDefaultEncode, loraDefaultEncode, ref traceNote);
            }
            if (previous_useAsCounter != useAsCounter)
            {
                AddDifferenceToTraceNote("useAsCounter", previous_useAsCounter, useAsCounter, ref traceNote);
            }
            if (previous_defaultFactor != defaultFactor)
            {
                AddDifferenceToTraceNote("defaultFactor", previous_defaultFactor, defaultFactor, ref traceNote);
            }
            if (previous_defaultUM != defaultUM)
            {
               AddDifferenceToTraceNote("defaultUM", previous_defaultUM, defaultUM, ref traceNote);
            }
            if(previous_defaultPaymentProfile != defaultPaymentProfile)
            {
                AddDifferenceToTraceNote("defaultPaymentProfile", previous_defaultPaymentProfile, defaultPaymentProfile, ref traceNote);
            }

            return traceNote;
        }

        protected override void SetTraceDetails()
        {
            // Fills the inherited trace fields with this record's area, section, category and
            // table label.
            this.traceArea = BIG.Static.Enum.BlackBox.Area.Configurations;
            this.traceSection = BIG.Static.Enum.BlackBox.Section.MelvetoDevicesDevicesKind;
            this.traceCategory = BIG.Static.Enum.BlackBox.Category.MelvetoDevices;
            this.traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.Undefined;
            this.DBAssociatedTable = "BIGMelvetoDeviceDeviceKindDB";
        }
        protected override string GetTraceKeywords()
        {
            // The description is the only text returned as this record's trace keywords.
            return description;
        }
        //SaveChanges is an update command: save the instance variables to the database
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            // bCommandResult stays false unless a path below sets it. Each call opens its own
            // connection and the finally block closes it, so nothing is held open between calls.
            bool bCommandResult = false;
            SqlConnection bigConnection = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                bigConnection.ConnectionString = connectionString;
                SqlCommand bigCommand = new SqlCommand();
                bigCommand.Connection = bigConnection;
                bigCommand.CommandType = CommandType.Text;
                bigConnection.Open();

                // An m_ID of -1 marks an object not yet stored. Any other value is assumed to be
                // an existing row and is updated by that ID.
                if (m_ID == -1) //new
                {
                    //ID_DEVICE_KIND;ID_MELVETO_DEVICE;PROPERTY_IDENTIFICATION;DESCRIPTION;FROMDATABANK;ID

                    bigCommand.CommandText = "SET NOCOUNT ON; INSERT INTO MELVETO_DEVICE_DEVICE_KIND (ID_DEVICE_KIND,ID_MELVETO_DEVICE,PROPERTY_IDENTIFICATION,DESCRIPTION,FROMDATABANK, LORA_ADDRESS_DECODING_ID_VALUE, LORA_DEFAULT_ENCODE, USE_AS_COUNTER, DEFAULT_FACTOR, DEFAULT_UM, DEFAULT_PAYMENT_PROFILE) " +
                    "values (" + 
                    idDeviceKind.ToString()+","+
                    idMelvetoDevice.ToString()+"," +
                    propertyIdentification.ToString() + ",'" +
                    Conversion.StrToSQL(description) + "','" +
                    fromdatabank.ToString() + "', "+                    
                    "@LORA_ADDRESS_DECODING_ID_VALUE, "+
                    "@LORA_DEFAULT_ENCODE, "+
                    Conversion.GetBitFromBoolean(useAsCounter) +","+
                    Conversion.FloatToSQL(defaultFactor) + ", " +
                    defaultUM.ToString() + ", "+
                    defaultPaymentProfile.ToString() + ");" +
                    "SELECT SCOPE_IDENTITY() AS ANAID;";
                    // Only the two LoRA strings are sent as parameters; the other values are
                    // concatenated into the text. A null LoRA field is stored as an empty string.
                    bigCommand.Parameters.AddWithValue("@LORA_ADDRESS_DECODING_ID_VALUE", loraAddressDecodingIdValue ?? "");
                    bigCommand.Parameters.AddWithValue("@LORA_DEFAULT_ENCODE", loraDefaultEncode ?? "");

                    //Execute query and Get newly generated ID.
                    m_ID = Convert.ToInt32(bigCommand.ExecuteScalar());
                    // m_ID now holds the value from SELECT SCOPE_IDENTITY(), which ExecuteScalar
                    // reads as the first column of the first row and Convert.ToInt32 turns into an
                    // int. A DBNull result would make Convert.ToInt32 throw, sending control to
                    // the catch, which returns false.
                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.AddRecord, bigCommand.CommandText, "New record ID = " + m_ID.ToString());
                    bCommandResult = true;
                }
                else //Existing: will be updated only changed values
                {
                    // The trace note doubles as the change check: an empty note skips the UPDATE
                    // entirely and still counts as success.
                    string s = GetSaveChangesTraceNotes();
                    if (s.Length > 0)
                    {
                        // Once any tracked field differs, every column in the list is written, not
                        // only the ones that changed, and the WHERE uses the inherited ID.
                        bigCommand.CommandText = "UPDATE MELVETO_DEVICE_DEVICE_KIND SET " +
                        "ID_DEVICE_KIND = " + idDeviceKind.ToString() + "," +
                        "ID_MELVETO_DEVICE = " + idMelvetoDevice.ToString() + "," +
                        "PROPERTY_IDENTIFICATION = " + propertyIdentification.ToString() + "," +
                        "DESCRIPTION = '" + Conversion.StrToSQL(description) + "'," +
                        "FROMDATABANK = '" + fromdatabank.ToString() + "'," +
                        "LORA_ADDRESS_DECODING_ID_VALUE = @LORA_ADDRESS_DECODING_ID_VALUE, " +
                        "LORA_DEFAULT_ENCODE = @LORA_DEFAULT_ENCODE," +
                        "USE_AS_COUNTER = " + Conversion.GetBitFromBoolean(useAsCounter) + ", " +
                        "DEFAULT_FACTOR = " + Conversion.FloatToSQL(defaultFactor) + ", " +
                        "DEFAULT_UM=" + defaultUM.ToString() + ", " +
                        "DEFAULT_PAYMENT_PROFILE=" + defaultPaymentProfile.ToString() + "  " +                    
                        "WHERE ID=" + ID.ToString();
                        bigCommand.Parameters.AddWithValue("@LORA_ADDRESS_DECODING_ID_VALUE", loraAddressDecodingIdValue ?? "");
                        bigCommand.Parameters.AddWithValue("@LORA_DEFAULT_ENCODE", loraDefaultEncode ?? "");

                        // True only when at least one row matched the ID. With zero rows the
                        // result is false, but the trace is still written when tracing is on, and
                        // UpdatePreviousValues still runs afterwards.
                        bCommandResult = bigCommand.ExecuteNonQuery() > 0;
                        if (traceActive)
                            SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.SaveRecord, bigCommand.CommandText, s);
                        if (bCommandResult)
                        {
                            bCommandResult = true;
                        }
                    }
                    else
                        bCommandResult = true;

                }
                // Reached on every path that does not throw, including the no-change case and the
                // zero-row update.
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // Any failure, from opening the connection to executing the command, is logged at
                // info level when a logger exists. Its message is handed back through
                // ExceptionMessage and false is returned.
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                bCommandResult = false;
            }
            finally
            {
                // Runs whether or not the command succeeded, closing only a connection that is not
                // already closed.
                if (bigConnection != null)
                    if (bigConnection.State != ConnectionState.Closed)
                        bigConnection.Close();
            }
            return bCommandResult;
        }

        /// <summary>
        /// Deletes by the current m_ID and ignores the affected row count, so a missing row still
        /// returns true. Failures are logged but no message reaches the caller.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bCommandResult = false;
            SqlConnection bigConnection = new SqlConnection();
            try
            {
                bigConnection.ConnectionString = connectionString;
                SqlCommand bigCommand = new SqlCommand();
                bigCommand.Connection = bigConnection;
                bigCommand.CommandType = CommandType.Text;
                bigConnection.Open();

                bigCommand.CommandText = "DELETE FROM MELVETO_DEVICE_DEVICE_KIND WHERE ID=" + m_ID.ToString();
                bigCommand.ExecuteNonQuery();
                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.RemoveRecord, bigCommand.CommandText, "Removed record ID = " + m_ID.ToString());
                // After the delete, m_ID is -1, so a later SaveChanges on this object would insert
                // its values as a new row.
                m_ID = -1;
                bCommandResult = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, GetType().Name, "Delete", ex.Message);
                bCommandResult = false;
            }
            finally
            {
                if (bigConnection != null)
                    if (bigConnection.State != ConnectionState.Closed)
                        bigConnection.Close();
            }
            return bCommandResult;
        }
    }
}
