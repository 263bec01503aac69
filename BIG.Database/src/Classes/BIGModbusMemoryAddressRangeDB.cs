/*
 * Holds the settings of one Modbus memory address range and saves them to
 * MODBUS_MEMORY_ADDRESS_RANGES. SaveChanges inserts when fi is -1. Otherwise it updates only when
 * GetSaveChangesTraceNotes finds a tracked field that differs from its previous_ copy, and
 * UpdatePreviousValues then copies the current values over after a save that raised no exception.
 * Name and Address are kept in memory only: they have no previous_ copy, are not traced and are
 * never written. Delete removes the ADDRESSES row named by idAddress and then the range row.
 */
using System;
using System.Runtime.InteropServices;
using System.Data;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using BIG.Static;
using System.Data.OleDb;

namespace BIG.Database.Classes
{
    /// <summary>
    /// COM-exposed data-access record for a Modbus memory address range, holding bit position,
    /// length, sign and block-order settings for one address.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGModbusMemoryAddressRangeDB : BIGAbstractClassDB, IBIGModbusMemoryAddressRangeDB
    {
        /// <summary>
        /// idMemoryAddress is written to the ID_MODBUS_MEMORY_ADDRESS column and idAddress to
        /// ID_ADDRESS; Delete also uses idAddress to find the ADDRESSES row to remove.
        /// </summary>
        private int idMemoryAddress = 0;
        private string hiLevelDataFormat = "";
        private bool signed = false;
        private bool reverseBlock = false;
        private int bitRangeFrom = 0;
        private int bitRangeLength = 0;
        private string instanceGUID = "";
        /// <summary>
        /// idAddress has no explicit initializer, but as an int field it starts at 0, like its
        /// previous_ copy.
        /// </summary>
        private int idAddress;
        //
        // campi che non considero nello storico di settaggio
        private string name = "";
        /// <summary>
        /// name and address never appear in any SQL here, so setting them neither marks the record
        /// as changed nor reaches the database.
        /// </summary>
        private string address = "";
        //
        int previous_idMemoryAddress = 0;
        /// <summary>
        /// Each tracked field has a previous_ copy with the same default, so a freshly built object
        /// compares equal on every field and reports no changes.
        /// </summary>
        string previous_hiLevelDataFormat = "";
        bool previous_signed = false;
        bool previous_reverseBlock = false;
        int previous_bitRangeFrom = 0;
        int previous_bitRangeLength = 0;
        string previous_instanceGUID = "";
        int previous_idAddress = 0;
        //
        public int IDMemoryAddress
        {
            get { return idMemoryAddress; }
            set { idMemoryAddress = value; }
        }
        public string HilevelDataFormat
        {
            get { return hiLevelDataFormat; }
            // The text setters pass values through DelphiValueToString, so the change check and
            // the SQL both use the converted text.
            set { hiLevelDataFormat = BIG.Static.Conversion.DelphiValueToString(value); }
        }
        public bool Signed
        {
            get { return signed; }
            set { signed = value; }
        }
        public bool ReverseBlock
        {
            get { return reverseBlock; }
            set { reverseBlock = value; }
        }
        public int BitRangeFrom
        {
            // No range check is made on the bit settings; whatever integers are set are written
            // unchanged into BIT_FROM and BIT_LENGTH.
            get { return bitRangeFrom; }
            set { bitRangeFrom = value; }
        }
        public int BitRangeLength
        {
            get { return bitRangeLength; }
            set { bitRangeLength = value; }
        }
        public string InstanceGUID
        {
            get { return instanceGUID; }
            set { instanceGUID = BIG.Static.Conversion.DelphiValueToString(value); }
        }
        public string Name
        {
            get { return name; }
            set { name = BIG.Static.Conversion.DelphiValueToString(value); }
        }
        public string Address
        {
            get { return address; }
            set { address = BIG.Static.Conversion.DelphiValueToString(value); }
        }
        public int IDAddress
        {
            get { return idAddress; }
            set { idAddress = value; }
        }

        //
        public BIGModbusMemoryAddressRangeDB()
            : base()
        {
        }
        /// <summary>
        /// Copies all eight tracked fields. name and address have no copies, which matches their
        /// absence from the change check.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_idMemoryAddress = idMemoryAddress;
            previous_hiLevelDataFormat = hiLevelDataFormat;
            previous_signed = signed;
            previous_reverseBlock = reverseBlock;
            previous_bitRangeFrom = bitRangeFrom;
            previous_bitRangeLength = bitRangeLength;
            previous_instanceGUID = instanceGUID;
            previous_idAddress = idAddress;
            //
        }
        protected override string GetSaveChangesTraceNotes()
        {
            // Without bTraceAll only differing fields are listed, and SaveChanges treats an empty
            // result as nothing to write.
            return GetSaveChangesTraceNotes(false);
        }
        /// <summary>
        /// Lists each tracked field when it changed, or every field when bTraceAll is set; name and
        /// address are never included.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string notes = "";
            try
            {
            if ((bTraceAll) || (previous_idMemoryAddress != idMemoryAddress))
                AddDifferenceToTraceNote("ID_MODBUS_MEMORY_ADDRESS", previous_idMemoryAddress, idMemoryAddress, ref notes);
            if ((bTraceAll) || (previous_hiLevelDataFormat != hiLevelDataFormat))
                AddDifferenceToTraceNote("HILEVELDATAFORMAT", previous_hiLevelDataFormat, hiLevelDataFormat, ref notes);
            if ((bTraceAll) || (previous_signed != signed))
                AddDifferenceToTraceNote("SIGNED", previous_signed, signed, ref notes);
            if ((bTraceAll) || (previous_reverseBlock != reverseBlock))
                AddDifferenceToTraceNote("REVERSE_BLOCK", previous_reverseBlock, reverseBlock, ref notes);
            // Example: saved with bitRangeFrom 0 and then set to 4, this test adds a BIT_FROM
            // entry with 0 and 4. That single entry is enough for SaveChanges to rewrite every
            // column of the row.
            if ((bTraceAll) || (previous_bitRangeFrom != bitRangeFrom))
                AddDifferenceToTraceNote("BIT_FROM", previous_bitRangeFrom, bitRangeFrom, ref notes);
            if ((bTraceAll) || (previous_bitRangeLength != bitRangeLength))
                AddDifferenceToTraceNote("BIT_LENGTH", previous_bitRangeLength, bitRangeLength, ref notes);
            if ((bTraceAll) || (previous_instanceGUID != instanceGUID))
                AddDifferenceToTraceNote("INSTANCEGUID", previous_instanceGUID, instanceGUID, ref notes);
            if ((bTraceAll) || (previous_idAddress != idAddress))
                AddDifferenceToTraceNote("ID_ADDRESS", previous_idAddress, idAddress, ref notes);
            }
            catch (Exception e)
            {
                // When bigLogger is null the exception is discarded, and the notes built so far
                // are still returned.
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, "GetSaveChangesTraceNotes", e.Message);
            }
            return notes;
        }
        //
        protected override void SetTraceDetails()
        {
            traceArea = (BIG.Static.Enum.BlackBox.Area)BIG.Static.Enum.BlackBox.Area.AreaDevices;
            traceSection = (BIG.Static.Enum.BlackBox.Section)BIG.Static.Enum.BlackBox.Section.Architecture_ModbusMemoryAddressRanges;
            // The category is taken from a SubCategory member and cast to Category, so the stored
            // number is that member's integer value.
            traceCategory = (BIG.Static.Enum.BlackBox.Category)BIG.Static.Enum.BlackBox.SubCategory.BlackBox_Category_Setup;
            // The subcategory is left at the enum's zero value.
            traceSubCategory = (BIG.Static.Enum.BlackBox.SubCategory)0;
            // fj
            fj = "MODBUS_MEMORY_ADDRESS_RANGES";
        }

        /// <summary>
        /// Both connection constructors pass their arguments unchanged to the matching base
        /// constructor.
        /// </summary>
        public BIGModbusMemoryAddressRangeDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }
        public BIGModbusMemoryAddressRangeDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }
        //
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool ret = false;
            SqlConnection SQLConnection = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                SQLConnection.ConnectionString = connectionString;
                SqlCommand SQLCommand = new SqlCommand();
                SQLCommand.Connection = SQLConnection;
                SQLCommand.CommandType = System.Data.CommandType.Text;
                SQLConnection.Open();
                // Only the username is sent as a parameter; text fields are escaped and
                // concatenated, booleans written as bits through GetBitFromBoolean.
                SQLCommand.Parameters.AddWithValue("@Username", CurrentUsernameEdit ?? "");
                // Example: with fi -1, signed true, bitRangeFrom 4 and bitRangeLength 8, the
                // VALUES list holds the bit returned for true, then 4 and 8. fi is then set from
                // the SCOPE_IDENTITY that the same batch returns.
                if (fi == -1)
                {
                    // insert
                    SQLCommand.CommandText = "SET NOCOUNT ON; INSERT INTO MODBUS_MEMORY_ADDRESS_RANGES([ID_MODBUS_MEMORY_ADDRESS]"
                        + ",[HILEVELDATAFORMAT]"
                        + ",[SIGNED]"
                        + ",[REVERSE_BLOCK]"
                        + ",[BIT_FROM]"
                        + ",[BIT_LENGTH]"
                        + ",[INSTANCEGUID]"
                        + ", [ID_ADDRESS]"
                        + ", USERNAME"
                        + ", [TIMESTAMP])"
                        + " VALUES(" + idMemoryAddress.ToString()
                        + ",'" + Conversion.StrToSQL(hiLevelDataFormat)
                        + "'," + Conversion.GetBitFromBoolean(signed).ToString()
                        + "," + Conversion.GetBitFromBoolean(reverseBlock).ToString()
                        + "," + bitRangeFrom.ToString()
                        + "," + bitRangeLength.ToString()
                        + ",'" + Conversion.StrToSQL(instanceGUID)
                        + "'," + idAddress.ToString()
                        + ",@Username, GETDATE()) SELECT SCOPE_IDENTITY() AS ANAID;";
                    // ExecuteScalar returns the SCOPE_IDENTITY value from the batch's final
                    // SELECT, and Convert.ToInt32 turns it into fi. From then on the object takes
                    // the update branch.
                    fi = Convert.ToInt32(SQLCommand.ExecuteScalar());
                    usernameEdit = CurrentUsernameEdit;
                    ret = true;
                    // The insert trace appends every field through bTraceAll. The previous_ values
                    // still hold the pre-insert state, because UpdatePreviousValues runs only
                    // after this.
                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, (BIG.Static.Enum.BlackBox.Action)((int)BIG.Static.Enum.BlackBox.Action.ActionInsert), SQLCommand.CommandText, "New record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                }
                else
                {
                    // edit
                    string strChanges1 = GetSaveChangesTraceNotes();
                    // An update runs only when a tracked field differs from its last saved value.
                    if (strChanges1.Length > 0)
                    {
                        // Unlike the other classes, usernameEdit is not refreshed after a
                        // successful update here.
                        SQLCommand.CommandText = "UPDATE MODBUS_MEMORY_ADDRESS_RANGES SET "
                            + "[ID_MODBUS_MEMORY_ADDRESS]=" + idMemoryAddress.ToString()
                            + ",[HILEVELDATAFORMAT]='" + Conversion.StrToSQL(hiLevelDataFormat)
                            + "',[SIGNED]=" + Conversion.GetBitFromBoolean(signed).ToString()
                            + ",[REVERSE_BLOCK]=" + Conversion.GetBitFromBoolean(reverseBlock).ToString()
                            + ",[BIT_FROM]=" + bitRangeFrom.ToString()
                            + ",[BIT_LENGTH]=" + bitRangeLength.ToString()
                            + ",[INSTANCEGUID]='" + Conversion.StrToSQL(instanceGUID)
                            + "',ID_ADDRESS=" + idAddress.ToString()
                            + ", USERNAME = @Username, "
                            + "[TIMESTAMP] = GETDATE() WHERE ID=" + ID.ToString() + ";";
                        // The WHERE clause uses ID, not fi. If no row matches, ret is false
                        // without an exception, so the previous_ copies are still refreshed below.
                        ret = SQLCommand.ExecuteNonQuery() > 0;
                        if (traceActive)
                            SaveTrace(CurrentUsernameEdit, (BIG.Static.Enum.BlackBox.Action)((int)BIG.Static.Enum.BlackBox.Action.ActionEdit), SQLCommand.CommandText, strChanges1);
                    }
                    else
                        ret = true;
                }
                // Runs only when no exception occurred, so failed changes remain pending for the
                // next save.
                UpdatePreviousValues();
            }
            catch (Exception e)
            {
                // Only e.Message is logged and passed out through the ExceptionMessage parameter.
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, "SaveChanges", e.Message);
                ExceptionMessage = e.Message;
                ret = false;
            }
            finally
            {
                if (SQLConnection != null)
                    if (SQLConnection.State != ConnectionState.Closed)
                        SQLConnection.Close();
            }
            return (ret);
        }
        /// <summary>
        /// Uses idAddress and fi as the IDs to delete. Success means only that no exception was
        /// thrown, not that either statement matched a row.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool ret = false;
            SqlConnection SQLConnection = new SqlConnection();
            try
            {
                SQLConnection.ConnectionString = connectionString;
                SqlCommand SQLCommand = new SqlCommand();
                SQLCommand.Connection = SQLConnection;
                SQLCommand.CommandType = System.Data.CommandType.Text;
                SQLConnection.Open();
                // The linked row in ADDRESSES, found through idAddress, is deleted together with
                // the range, and before it.
                SQLCommand.CommandText = "DELETE FROM ADDRESSES WHERE ID=" + idAddress.ToString();
                // The row count is ignored, so an idAddress that matches no row still lets the
                // range deletion go ahead.
                SQLCommand.ExecuteNonQuery();
                // The range row is removed after its address; if this fails the address deletion
                // above is not undone, as both run without a transaction.
                SQLCommand.CommandText = "DELETE FROM MODBUS_MEMORY_ADDRESS_RANGES WHERE ID=" + fi.ToString();
                SQLCommand.ExecuteNonQuery();
                // The trace notes list every field from the in-memory values, which still describe
                // the deleted range.
                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, (BIG.Static.Enum.BlackBox.Action)((int)BIG.Static.Enum.BlackBox.Action.ActionRemove), SQLCommand.CommandText, "Removed record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                // Resetting fi makes a later SaveChanges take the insert branch.
                fi = -1;
                ret = true;
            }
            catch (Exception e)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, "Delete", e.Message);
                // On failure fi keeps its value, so the caller can try again.
                ret = false;
            }
            finally
            {
                if (SQLConnection != null)
                    if (SQLConnection.State != ConnectionState.Closed)
                        SQLConnection.Close();
            }
            return (ret);
        }
    }
}
