/*
 * Holds one row of the LORA_ADDRESS_DECODING table (bit position and length, factor, offset, flags
 * and a custom ID) and stores it in SQL Server. Callers set fields through the properties, and
 * UpdatePreviousValues snapshots them. GetSaveChangesTraceNotes compares the current fields with
 * that snapshot, and SaveChanges uses the result to skip an UPDATE when nothing changed.
 * SaveChanges inserts when ID is -1 and otherwise updates; Delete removes the row by ID and resets
 * ID to -1. Each save or delete opens its own connection, closes it in finally, and writes a trace
 * record when traceActive is set.
 */
using System;
using System.Collections.Generic;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Shared.Classes;
using System.Data.SqlClient;
using System.Data;
using BlackBox = BIG.Static.Enum.BlackBox;

namespace BIG.Database.Classes
{
    /// <summary>
    /// ClassInterfaceType.None with ComVisible exposes the class to COM only through the interfaces
    /// it implements, with no generated class interface.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGLoraAddressDecodingDB : BIGAbstractClassDB, IBIGLoraAddressDecodingDB
    {
        #region Members

        /// <summary>
        /// These defaults equal the previous_ defaults below, so a new object reports no
        /// differences until a property is changed.
        /// </summary>
        private int idMelvetoDeviceDeviceKind = -1;
        private int bitFrom = -1;
        private int bitLength = -1;
        private int deviceKind;
        private string description = "";
        private double factor = 1;
        private double offset;
        private bool reverseBlock;
        private bool wordSwap;
        private bool isFrameID;
        private bool isDataLength;
        /// <summary>
        /// Stays -1 until an insert, when SaveChanges replaces it with the new row ID.
        /// </summary>
        private int customID = -1;

        #endregion


        #region Properties

        public int IdMelvetoDeviceDeviceKind
        {
            get
            {
                return idMelvetoDeviceDeviceKind;
            }

            set
            {
                idMelvetoDeviceDeviceKind = value;
            }
        }
        
        public int BitFrom
        {
            get
            {
                return bitFrom;
            }

            set
            {
                bitFrom = value;
            }
        }

        public int BitLength
        {
            get
            {
                return bitLength;
            }

            set
            {
                bitLength = value;
            }
        }

        public int DeviceKind
        {
            get
            {
                return deviceKind;
            }

            set
            {
                deviceKind = value;
            }
        }

        public string Description
        {
            get
            {
                return description;
            }

            set
            {
                description = value;
            }
        }

        public double Factor
        {
            get
            {
                return factor;
            }

            set
            {
                factor = value;
            }
        }

        /// <summary>
        /// Backs the offset field, which is written to the OFFSET column.
        /// </summary>
        public double OffSet
        {
            get
            {
                return offset;
            }

            set
            {
                offset = value;
            }
        }

        public bool ReverseBlock
        {
            get
            {
                return reverseBlock;
            }

            set
            {
                reverseBlock = value;
            }
        }

        public bool WordSwap
        {
            get
            {
                return wordSwap;
            }

            set
            {
                wordSwap = value;
            }
        }

        public bool IsFrameID
        {
            get
            {
                return isFrameID;
            }

            set
            {
                isFrameID = value;
            }
        }
        public bool IsDataLength
        {
            get
            {
                return isDataLength;
            }

            set
            {
                isDataLength = value;
            }
        }

        public int CustomID
        {
            get
            {
                return customID;
            }

            set
            {
                customID = value;
            }
        }

        #endregion

        /// <summary>
        /// Neither field is read or written by SaveChanges or Delete, so payload data here is never
        /// stored by this class.
        /// </summary>
        public List<string> PayloadReceived = new List<string>(100);
        public string PayloadComplete ="";

        #region Constructors

        /// <summary>
        /// The other two constructors pass the connection string, trace flag and optional logger
        /// straight to the base class.
        /// </summary>
        public BIGLoraAddressDecodingDB() : base()
        {

        }

        public BIGLoraAddressDecodingDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {
        }

        public BIGLoraAddressDecodingDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        #endregion

        #region Previous values

        /// <summary>
        /// Snapshot of the fields as of the last load or save, used only by
        /// GetSaveChangesTraceNotes to detect edits.
        /// </summary>
        private int previous_idMelvetoDeviceDeviceKind = -1;
        private int previous_bitFrom = -1;
        private int previous_bitLength = -1;
        private int previous_deviceKind;
        private string previous_description = "";
        private double previous_factor = 1;
        private double previous_offset;
        private bool previous_reverseBlock;
        private bool previous_wordSwap;
        private bool previous_isFrameID;
        private bool previous_isDataLength;
        private int previous_customID = -1;

        #endregion Previous values


        #region Public methods

        /// <summary>
        /// Call after filling the fields from a stored row so the next SaveChanges compares against
        /// the loaded state. SaveChanges calls it itself whenever its try block finishes without an
        /// exception.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_idMelvetoDeviceDeviceKind = idMelvetoDeviceDeviceKind;
            previous_bitFrom = bitFrom;
            previous_bitLength = bitLength;
            previous_deviceKind = deviceKind;
            previous_description = description;
            previous_factor = factor;
            previous_offset = offset;
            previous_reverseBlock = reverseBlock;
            previous_wordSwap = wordSwap;
            previous_customID = customID;
            previous_isFrameID = isFrameID;
            previous_isDataLength = isDataLength;
        }

        /// <summary>
        /// Appends one entry per changed field through AddDifferenceToTraceNote, so the result is
        /// empty when nothing changed. Example: if bitFrom moved from 8 to 16 and all else is
        /// equal, only the bitFrom entry is added.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            string result = "";

            if (previous_idMelvetoDeviceDeviceKind != idMelvetoDeviceDeviceKind) AddDifferenceToTraceNote("idMelvetoDeviceDeviceKind", previous_idMelvetoDeviceDeviceKind, idMelvetoDeviceDeviceKind, ref result);
            if (previous_bitFrom != bitFrom) AddDifferenceToTraceNote("bitFrom", previous_bitFrom, bitFrom, ref result);
            if (previous_bitLength != bitLength) AddDifferenceToTraceNote("bitLength", previous_bitLength, bitLength, ref result);
            if (previous_deviceKind != deviceKind) AddDifferenceToTraceNote("deviceKind", previous_deviceKind, deviceKind, ref result);
            // String != compares contents here, so a new but equal description string counts as
            // unchanged.
            if (previous_description != description) AddDifferenceToTraceNote("description", previous_description, description, ref result);
            // Doubles are compared exactly, so any difference, however small, counts as a change.
            if (previous_offset != offset) AddDifferenceToTraceNote("offset", previous_offset, offset, ref result);
            if (previous_factor != factor) AddDifferenceToTraceNote("factor", previous_factor, factor, ref result);
            if (previous_reverseBlock != reverseBlock) AddDifferenceToTraceNote("reverseBlock", previous_reverseBlock, reverseBlock, ref result);
            if (previous_wordSwap != wordSwap) AddDifferenceToTraceNote("wordSwap", previous_wordSwap, wordSwap, ref result);
            if (previous_customID != customID) AddDifferenceToTraceNote("customID", previous_customID, customID, ref result);
            if (previous_isFrameID != isFrameID) AddDifferenceToTraceNote("isFrameID", previous_isFrameID, isFrameID, ref result);
            if (previous_isDataLength != isDataLength) AddDifferenceToTraceNote("isDataLength", previous_isDataLength, isDataLength, ref result);

            return result;
        }

        /// <summary>
        /// Sets the area, section and categories that label the trace records this class writes.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = BlackBox.Area.Server;
            traceSection = BlackBox.Section.BIGLoraAddressDecodingDB;
            traceCategory = BlackBox.Category.BackEnd;
            traceSubCategory = BlackBox.SubCategory.None;
            this.traceClassName = "BIGLoraAddressDecodingDB";
        }

        /// <summary>
        /// Example: bitFrom 8 and bitLength 16 give the keywords "8 16".
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return bitFrom.ToString() + " " + bitLength.ToString();
        }



        /// <summary>
        /// Returns true on success and false on any exception, with the message in
        /// ExceptionMessage. An unchanged existing record counts as success without touching the
        /// database.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool resultToReturn = false;
            SqlConnection SQLConnection = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                SQLConnection.ConnectionString = this.connectionString;

                SqlCommand SQLCommand = new SqlCommand();
                SQLCommand.Connection = SQLConnection;
                SQLCommand.CommandType = CommandType.Text;
                // Description is the only value sent as a parameter, and null is sent as an empty
                // string. The other values are built into the SQL text as literals, with
                // Conversion helpers formatting the doubles and bools.
                SQLCommand.Parameters.AddWithValue("@DESCRIPTION", description ?? "");

                SQLConnection.Open();

                // ID -1 marks a record that has not been stored yet.
                if (ID == -1)
                {
                    // SET NOCOUNT ON suppresses the row-count message, so ExecuteScalar reads the
                    // SCOPE_IDENTITY value, which is the identity created by this INSERT.
                    SQLCommand.CommandText = "SET NOCOUNT ON; INSERT INTO LORA_ADDRESS_DECODING " +
                        "(ID_MELVETO_DEVICE_DEVICE_KIND,BIT_FROM,BIT_LENGTH,DEVICE_KIND,DESCRIPTION, FACTOR, OFFSET, REVERSE_BLOCK, CUSTOM_ID, WORD_SWAP, FRAMEID, DATALENGTH) values (" +
                        idMelvetoDeviceDeviceKind.ToString() + "," + bitFrom.ToString() + "," + bitLength.ToString() + "," + deviceKind.ToString() + ", @DESCRIPTION," + Conversion.FloatToSQL(factor) + ", " + Conversion.FloatToSQL(offset) + ", " + Conversion.GetBitFromBoolean(reverseBlock).ToString() + ", " + customID.ToString() + "," + Conversion.GetBitFromBoolean(wordSwap).ToString() + "," + Conversion.GetBitFromBoolean(isFrameID).ToString() + ", " + BIG.Static.Conversion.GetBitFromBoolean(isDataLength) + " );SELECT SCOPE_IDENTITY() AS ANAID;";
                    ID = Convert.ToInt32(SQLCommand.ExecuteScalar());

                    // CUSTOM_ID is then forced to the new row ID. Example: a new row with ID 57
                    // ends up with CUSTOM_ID 57, whatever customID held before the save.
                    customID = ID;
                    SQLCommand.CommandText= "UPDATE LORA_ADDRESS_DECODING SET CUSTOM_ID = " + customID.ToString() +" WHERE ID = " + ID.ToString(); 
                    SQLCommand.ExecuteNonQuery();

                    // CommandText now holds the follow-up UPDATE, so that statement is what gets
                    // traced for the insert.
                    if (traceActive) SaveTrace(CurrentUsernameEdit, BlackBox.Action.Insert, SQLCommand.CommandText, "New record ID = " + ID.ToString());

                    resultToReturn = true;
                }
                else
                {
                    // The diff is taken before the UPDATE, and the snapshot is refreshed only
                    // afterwards at the end of the try block.
                    string traceNote = GetSaveChangesTraceNotes();

                    if (traceNote.Length > 0)
                    {
                        SQLCommand.CommandText = "UPDATE LORA_ADDRESS_DECODING SET ID_MELVETO_DEVICE_DEVICE_KIND = " + idMelvetoDeviceDeviceKind.ToString() +
                            ",BIT_FROM = " + bitFrom.ToString() + ",BIT_LENGTH = " + bitLength.ToString() + ",DEVICE_KIND = " + deviceKind.ToString() + ", DESCRIPTION = @DESCRIPTION, FACTOR = " + Conversion.FloatToSQL(factor) + ", OFFSET=" + Conversion.FloatToSQL(offset) + ", REVERSE_BLOCK=" +
                            Conversion.GetBitFromBoolean(reverseBlock).ToString() + ", CUSTOM_ID = " + customID.ToString() +", WORD_SWAP = "+ Conversion.GetBitFromBoolean(wordSwap).ToString() + ", FRAMEID = " + Conversion.GetBitFromBoolean(isFrameID).ToString() + ", DATALENGTH = " + BIG.Static.Conversion.GetBitFromBoolean(isDataLength) + " " +
                            " WHERE  ID=" + ID.ToString();

                        // True only if at least one row was affected. An ID missing from the table
                        // gives false, but the snapshot is still refreshed below.
                        resultToReturn = (SQLCommand.ExecuteNonQuery() > 0);
                        if (traceActive) SaveTrace(CurrentUsernameEdit, BlackBox.Action.Update, SQLCommand.CommandText, traceNote);
                        if (resultToReturn) resultToReturn = true;
                    }
                    else resultToReturn = true;
                }
                // After this, a repeated SaveChanges with no edits finds an empty diff and returns
                // true without running SQL.
                UpdatePreviousValues();

            }
            catch (Exception e)
            {
                // The error is also logged through bigLogger when a logger was supplied.
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "SaveChanges", e.Message);

                // The snapshot is not refreshed on failure, so the next SaveChanges still sees the
                // same differences and retries them.
                ExceptionMessage = e.Message;
                resultToReturn = false;

            }
            finally
            {
                // Runs on both success and failure. It closes the connection only if Open got far
                // enough to change its state.
                if ((SQLConnection != null) && (SQLConnection.State != ConnectionState.Closed)) SQLConnection.Close();
            }

            return resultToReturn;

        }

        /// <summary>
        /// Returns true once the DELETE runs, whether or not a row matched. Errors only give false,
        /// with no message returned to the caller.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool resultToReturn = false;
            SqlConnection SQLConnection = new SqlConnection();

            try
            {
                SQLConnection.ConnectionString = this.connectionString;

                SqlCommand SQLCommand = new SqlCommand();
                SQLCommand.Connection = SQLConnection;
                SQLCommand.CommandType = CommandType.Text;

                SQLConnection.Open();

                // With ID -1 this matches no row and still succeeds, because the affected-row
                // count is not checked.
                SQLCommand.CommandText = "DELETE FROM LORA_ADDRESS_DECODING WHERE ID=" + ID.ToString();
                SQLCommand.ExecuteNonQuery();

                if (traceActive) SaveTrace(CurrentUsernameEdit, BlackBox.Action.Delete, SQLCommand.CommandText, "Removed record ID = " + ID.ToString());

                // Resetting ID makes a later SaveChanges insert the current field values as a new
                // row.
                ID = -1;
                resultToReturn = true;
            }
            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "Delete", e.Message);
                resultToReturn = false;
            }
            finally
            {
                if ((SQLConnection != null) && (SQLConnection.State != ConnectionState.Closed)) SQLConnection.Close();
            }

            return resultToReturn;
        }



        #endregion
    }
}
