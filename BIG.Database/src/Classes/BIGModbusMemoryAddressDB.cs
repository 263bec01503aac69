/*
 * Represents one row of MODBUS_MEMORY_ADDRESSES (device id, start, length, read function and
 * instance GUID) and holds an in-memory list of range objects that belong to it. SaveChanges
 * inserts the row when ID is -1 and reads the new identity back into ID. Otherwise it runs an
 * UPDATE only when comparing each field with the previous_ snapshot finds a difference. After
 * either path, UpdatePreviousValues takes a fresh snapshot so the next comparison starts from the
 * saved state. Delete removes the dependent ADDRESSES and MODBUS_MEMORY_ADDRESS_RANGES rows before
 * the row itself, then resets ID to -1. Ranges added to the list take this record's current ID as
 * their parent ID when they are added.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using BIG.Static.Enum;
using BIG.Static.Enum.BlackBox;
using BIG.Shared.Classes;
using System.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{/// <summary>
/// Database Implementation Class for ModbusMemoryAddressDB
/// </summary>
[ClassInterface(ClassInterfaceType.None)]
[ComVisible(true)]
public class BIGModbusMemoryAddressDB : BIGAbstractClassDB, IBIGModbusMemoryAddressDB
{
    #region Variables
    /// <summary>
    /// ID device
    /// </summary>
    private int idDevice;
    /// <summary>
    /// Memory start
    /// </summary>
    private int memoryStart;
    /// <summary>
    /// Memory lenght
    /// </summary>
    private int memoryLenght;
    /// <summary>
    /// Read function
    /// </summary>
    private Modbus_Codes readFunction;
        /// <summary>
        /// Instance unique ID
        /// </summary>
        private string instanceGUID = "";
    #endregion

    #region Previous values
    /// <summary>
    /// ID device
    /// </summary>
    private int previous_idDevice;
    /// <summary>
    /// Memory start
    /// </summary>
    private int previous_memoryStart;
    /// <summary>
    /// Memory lenght
    /// </summary>
    private int previous_memoryLenght;
    /// <summary>
    /// Read function
    /// </summary>
    private Modbus_Codes previous_readFunction;
        /// <summary>
        /// Instance unique ID
        /// </summary>
        private string previous_instanceGUID = "";
        #endregion

    /// <summary>
    /// Collection of memory address ranges
    /// </summary>
    private List<BIGModbusMemoryAddressRangeDB> memoryRange = new List<BIGModbusMemoryAddressRangeDB>();
    #region Properties
    /// <summary>
    /// ID device
    /// </summary>
    public int IDDevice
    {
        get { return idDevice; }
        set { idDevice = value; }
    }
    /// <summary>
    /// Memory start
    /// </summary>
    public int MemoryStart
    {
        get { return memoryStart; }
        set { memoryStart = value; }
    }
    /// <summary>
    /// Memory lenght
    /// </summary>
    public int MemoryLength
    {
        get { return memoryLenght; }
        set { memoryLenght = value; }
    }
    /// <summary>
    /// Read function
    /// </summary>
    public Modbus_Codes ReadFunction
    {
        get { return readFunction; }
        set { readFunction = value; }
    }
    /// <summary>
    /// Instance unique ID
    /// </summary>
    public string InstanceGUID
    {
        get { return instanceGUID; }
        // The setter stores the result of Static.Conversion.DelphiValueToString rather than the
        // raw value, so the getter may not return exactly what was assigned.
        set { instanceGUID = Static.Conversion.DelphiValueToString(value); }
    }
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public BIGModbusMemoryAddressDB()
        {
        }

        /// <summary>
        /// Constructor using arguments 
        /// </summary>
        /// <param name="DBConnectionString">Connection string to database</param>
        /// <param name="TraceActive">Save changes trace active</param>
        public BIGModbusMemoryAddressDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Constructor using arguments
        /// </summary>
        /// <param name="BIGLogger">Logger</param>
        /// <param name="DBConnectionString">Connection string to database</param>
        /// <param name="TraceActive">Save changes trace active</param>
        public BIGModbusMemoryAddressDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Update previous values
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // Copies every current field into its previous_ counterpart. GetSaveChangesTraceNotes
            // compares against these copies, so a field counts as changed only relative to the
            // last snapshot. Before any snapshot the previous_ fields hold their defaults (0, the
            // zero enum value, the empty string), so any field differing from those defaults
            // counts as changed.
            previous_idDevice = idDevice;
            previous_memoryStart = memoryStart;
            previous_memoryLenght = memoryLenght;
            previous_readFunction = readFunction;
            previous_instanceGUID = instanceGUID;
        }

        /// <summary>
        /// Get changes trace changes
        /// </summary>
        /// <returns>Changes trace notes</returns>
        protected override string GetSaveChangesTraceNotes()
        {
            // Used by the update path of SaveChanges, which needs only the fields that differ from
            // the snapshot.
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Get changes trace changes
        /// </summary>
        /// <param name="bTraceAll">TRUE if trace all fields</param>
        /// <returns></returns>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            // Stays empty when nothing differs; SaveChanges reads an empty result as "no change"
            // and skips the UPDATE.
            string Notes = "";
            try
            {
                // With bTraceAll true, all five fields are written whatever their values; insert
                // and delete traces use this. For example, with bTraceAll false and only
                // memoryStart changed from 100 to 120, only a MEMORY_START entry is added.
                if ((bTraceAll) || (previous_idDevice != idDevice))
                {
                    AddDifferenceToTraceNote("ID_DEVICE", previous_idDevice, idDevice, ref Notes);
                }
                if ((bTraceAll) || (previous_memoryStart != memoryStart))
                {
                    AddDifferenceToTraceNote("MEMORY_START", previous_memoryStart, memoryStart, ref Notes);
                }
                if ((bTraceAll) || (previous_memoryLenght != memoryLenght))
                {
                    AddDifferenceToTraceNote("MEMORY_LENGTH", previous_memoryLenght, memoryLenght, ref Notes);
                }
                if ((bTraceAll) || (previous_readFunction != readFunction))
                {
                    AddDifferenceToTraceNote("READ_FUNCTION", previous_readFunction, readFunction, ref Notes);
                }
                if ((bTraceAll) || (previous_instanceGUID != instanceGUID))
                {
                    AddDifferenceToTraceNote("INSTANCEGUID", previous_instanceGUID, instanceGUID, ref Notes);
                }
            }
            catch (Exception Exc)
            {
                // Errors are logged, not rethrown, and the notes collected before the failure are
                // still returned.
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetSaveChangesTraceNotes", Exc.Message);
                }
            }
            return Notes;
        }

        /// <summary>
        /// Set trace details
        /// </summary>
        protected override void SetTraceDetails()
        {
            // Sets the classification and table name that this record's trace entries carry.
            traceArea = Area.Dewesoft;
            traceSection = Section.Modbus;
            traceCategory = Category.ModbusMemoryAddressDB;
            traceSubCategory = SubCategory.None;
            dbTableSaveName = "MODBUS_MEMORY_ADDRESSES";
        }

        /// <summary>
        /// Save changes
        /// </summary>
        /// <param name="ExceptionMessage">Exception message if an exception occurs</param>
        /// <returns>TRUE if record is saved OK</returns>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            // Stays false unless one of the save paths completes.
            bool bRetval = false;
            SqlConnection connection = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                connection.ConnectionString = connectionString;
                SqlCommand command = new SqlCommand();
                command.Connection = connection;
                command.CommandType = CommandType.Text;
                // The username is the only value passed as a parameter; a null username is sent as
                // an empty string.
                command.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                connection.Open();

                // An ID of -1 marks a record that has not been stored yet.
                if (ID == -1)
                {
                    command.CommandText = "SET NOCOUNT ON; INSERT INTO MODBUS_MEMORY_ADDRESSES([ID_DEVICE],[MEMORY_START],[MEMORY_LENGTH],[READ_FUNCTION],[INSTANCEGUID],[USERNAME],[TIMESTAMP]) ";
                    command.CommandText = command.CommandText + "VALUES(" + idDevice.ToString() + "," + memoryStart.ToString() + "," + memoryLenght.ToString() + "," + ((int)readFunction).ToString() + ",'" + Static.Conversion.StrToSQL(instanceGUID) + "',@USERNAME, GETDATE()) ";
                    // ExecuteScalar returns the identity produced by this INSERT, and it becomes
                    // ID, so the next SaveChanges on this object takes the update path.
                    command.CommandText = command.CommandText + "SELECT SCOPE_IDENTITY() AS ANAID;";
                    ID = Convert.ToInt32(command.ExecuteScalar());
                    usernameEdit = CurrentUsernameEdit;
                    bRetval = true;

                    if (traceActive)
                    {
                        // The insert trace lists every field, because the whole record is new, and
                        // includes the ID just assigned.
                        SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.InsertRecord, command.CommandText, "New record ID = " + ID + " " + GetSaveChangesTraceNotes(true));
                    }
                }
                else
                {
                    // Computed before the UPDATE, while the snapshot still holds the old values;
                    // afterwards they would match and the notes would be empty.
                    string TraceNotes = GetSaveChangesTraceNotes();
                    if (TraceNotes.Length > 0)
                    {
                        command.CommandText = "UPDATE MODBUS_MEMORY_ADDRESSES SET [ID_DEVICE]=" + idDevice.ToString() + ",[MEMORY_START]=" + memoryStart.ToString() + ",[MEMORY_LENGTH]=" + memoryLenght.ToString() + ",[READ_FUNCTION]=" + ((int)readFunction).ToString() + ",[INSTANCEGUID]='" + Static.Conversion.StrToSQL(instanceGUID) + "',[USERNAME] = @USERNAME, [TIMESTAMP] = GETDATE() WHERE ID=" + ID.ToString() + ";";
                        // True only when at least one row with this ID was updated; if the row no
                        // longer exists, nothing is updated and false is returned.
                        bRetval = (command.ExecuteNonQuery() > 0);

                        if (traceActive)
                        {
                            SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.EditRecord, command.CommandText, TraceNotes);
                        }
                    }
                    else
                    {
                        // No field changed, so no SQL runs and the save counts as successful, even
                        // though the connection was opened.
                        bRetval = true;
                    }
                }
                // Runs only when no exception occurred, so after a failed save the old snapshot
                // stays and the next attempt sees the same differences.
                UpdatePreviousValues();
            }
            catch (Exception Exc)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "SaveChanges", Exc.Message);
                }
                // The caller gets the exception text through ExceptionMessage and false as the
                // result.
                ExceptionMessage = Exc.Message;
                bRetval = false;
            }
            finally
            {
                // Runs on both success and failure, so the connection opened above is closed on
                // every path that reaches Open.
                if ((connection != null) && (connection.State != ConnectionState.Closed))
                {
                    connection.Close();
                }
            }
            return bRetval;
        }

        /// <summary>
        /// Remove record
        /// </summary>
        /// <returns>TRUE if record is removed OK</returns>
        /// <param name="CurrentUsernameEdit">Username that perform the modification</param>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bRetval = false;
            SqlConnection connection = new SqlConnection();
            try
            {
                connection.ConnectionString = connectionString;
                SqlCommand command = new SqlCommand();
                command.Connection = connection;
                command.CommandType = CommandType.Text;
                connection.Open();

                // This must run first: the subquery finds the ADDRESSES rows through
                // MODBUS_MEMORY_ADDRESS_RANGES, so those range rows have to exist until this
                // statement finishes.
                command.CommandText = "DELETE FROM ADDRESSES WHERE ID IN (SELECT ID_ADDRESS FROM MODBUS_MEMORY_ADDRESS_RANGES WHERE ID_MODBUS_MEMORY_ADDRESS=" + ID + ");";
                command.ExecuteNonQuery();

                command.CommandText = "DELETE FROM MODBUS_MEMORY_ADDRESS_RANGES WHERE ID_MODBUS_MEMORY_ADDRESS=" + ID;
                command.ExecuteNonQuery();

                // The record's own row goes last, after every row that refers to it by
                // ID_MODBUS_MEMORY_ADDRESS.
                command.CommandText = "DELETE FROM MODBUS_MEMORY_ADDRESSES WHERE ID=" + ID;
                command.ExecuteNonQuery();
                // The range objects are dropped from memory without calling their own Delete,
                // since their rows were already removed by the statements above.
                memoryRange.Clear();

                if (traceActive)
                {
                    // Written before ID is reset so the note carries the removed ID; the command
                    // text logged is the last DELETE.
                    SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.RemoveRecord, command.CommandText, "Removed record ID = " + ID + " " + GetSaveChangesTraceNotes(true));
                }
                // Puts the object back in the unsaved state; a later SaveChanges would insert a
                // new row.
                ID = -1;
                bRetval = true;
            }
            catch (Exception Exc)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "SaveChanges", Exc.Message);
                }
                bRetval = false;
            }
            finally
            {
                if ((connection != null) && (connection.State != ConnectionState.Closed))
                {
                    connection.Close();
                }
            }
            return bRetval;
        }
        #endregion

        #region Collection of memory address ranges
        /// <summary>
        /// Returns 0 instead of failing when the list is null.
        /// </summary>
        public int MemoryAddressRangesCount()
        {
            if (memoryRange != null)
            {
                return memoryRange.Count;
            }
            return 0;
        }
        public BIGModbusMemoryAddressRangeDB GetMemoryAddressRange(int Index)
        {
            // An index at or past Count returns null instead of throwing.
            if (Index < memoryRange.Count)
            {
                return memoryRange[Index];
            }
            return null;
        }
        public BIGModbusMemoryAddressRangeDB GetMemoryAddressRangeByID(int ID)
        {
            // Returns the first range whose ID matches, or null when none does.
            int iIndex = memoryRange.FindIndex(range => range.ID == ID);
            if (iIndex < 0)
                return null;

            return memoryRange[iIndex];
        }
        public BIGModbusMemoryAddressRangeDB GetMemoryAddressRangeByIDAddress(int IDAddress)
        {
            // Matches on IDAddress rather than on the range's own ID; the first match is returned.
            int iIndex = memoryRange.FindIndex(range => range.IDAddress == IDAddress);
            if (iIndex < 0)
                return null;

            return memoryRange[iIndex];
        }
        public bool RemoveMemoryAddressRangeByID(string CurrentuserLogged, int ID)
        {
            bool bRetVal = true;
            int iIndex = memoryRange.FindIndex(range => range.ID == ID);
            if (iIndex >= 0)
            {
                // The range's Delete runs first, and the range is removed from the list whatever
                // that call returns. When no range matches, the method returns true.
                bRetVal = memoryRange[iIndex].Delete(CurrentuserLogged);
                memoryRange.RemoveAt(iIndex);
            }
            return bRetVal;
        }
        public bool RemoveMemoryAddressRangeByIDAddress(string CurrentuserLogged, int IDAddress)
        {
            // Works like RemoveMemoryAddressRangeByID but finds the range by IDAddress.
            bool bRetVal = true;
            int iIndex = memoryRange.FindIndex(range => range.IDAddress == IDAddress);
            if (iIndex >= 0)
            {
                bRetVal = memoryRange[iIndex].Delete(CurrentuserLogged);
                memoryRange.RemoveAt(iIndex);
            }
            return bRetVal;
        }
        public bool RemoveMemoryAddressRange(string CurrentuserLogged, int Index)
        {
            bool bRetVal = true;
            // Same bound check as GetMemoryAddressRange; an index at or past Count does nothing
            // and returns true.
            if (Index < memoryRange.Count)
            {
                bRetVal = memoryRange[Index].Delete(CurrentuserLogged);
                memoryRange.RemoveAt(Index);
            }
            return bRetVal;
        }
        public bool RemoveAllAddressRanges(string CurrentuserLogged)
        {
            // An empty or null list returns true without touching the database.
            bool bRetVal = true;
            if (memoryRange != null)
            {
                for (int i = 0; i < memoryRange.Count; i++)
                {
                    bRetVal = memoryRange[i].Delete(CurrentuserLogged);
                }
                // Cleared after the loop whatever each Delete returned.
                memoryRange.Clear();
            }
            return bRetVal;
        }
        public int AddNewMemoryAddressRange()
        {
            // The new range shares this record's logger, connection string and trace flag.
            BIGModbusMemoryAddressRangeDB newRange = new BIGModbusMemoryAddressRangeDB(ref bigLogger, connectionString, traceActive);
            // The parent ID is copied now. If this record is still unsaved, the range receives -1,
            // and SaveChanges does not go back to the list to update it.
            newRange.IDMemoryAddress = ID;
            memoryRange.Add(newRange);
            // Returns the new item's index, which GetMemoryAddressRange and
            // RemoveMemoryAddressRange accept.
            return (memoryRange.Count - 1);
        }
        public int AddMemoryAddressRange(BIGModbusMemoryAddressRangeDB NewRange)
        {
            // Overwrites any parent ID the passed range already had. There is no duplicate check,
            // so adding the same object twice puts it in the list twice.
            NewRange.IDMemoryAddress = ID;
            memoryRange.Add(NewRange);
            return (memoryRange.Count - 1);
        }
        #endregion
    }
}
