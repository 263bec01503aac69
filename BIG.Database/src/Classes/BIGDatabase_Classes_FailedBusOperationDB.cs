/*
 * Models failed bus write operations at two levels: in-memory records that group the bus addresses
 * one value must be written to, and a row of the FAILED_BUS_OPERATION table.
 * BIGAccessControlFailedBusOperation holds a value, a priority and a related address plus a list
 * of target addresses. Each address has an Optimized flag that callers set through
 * AddressesOptimized and check through HaveAddressToWriteNotOptimized, and instances sort by how
 * many addresses they carry. BIGFailedBusOperationDB follows the BIGAbstractClassDB pattern:
 * SaveChanges inserts when fi is -1, otherwise updates only if GetSaveChangesTraceNotes reports a
 * difference, and UpdatePreviousValues then snapshots the fields later comparisons use. Retry
 * bookkeeping such as Attempts, SendMessageID and LastSendAttempt lives only in memory and is not
 * written by the SQL here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using BIG.Static;

namespace BIG.Database.Classes
{
    /// <summary>
    /// One target address of a failed operation, plus whether it has been marked optimized; the
    /// address is fixed at construction and the flag starts false.
    /// </summary>
    public class BIGAccessControlFailedBusOperation_AddressToWrite
    {
        private string address = "";
        private bool optimized = false;

        public string Address => address;

        public bool Optimized { get => optimized; set => optimized = value; }

        public BIGAccessControlFailedBusOperation_AddressToWrite(string Address)
        {
            address = Address;
            optimized = false;
        }
    }

    /// <summary>
    /// Groups one value, priority and related address with the list of addresses that value has to
    /// be written to.
    /// </summary>
    public class BIGAccessControlFailedBusOperation : IComparable
    {
        private string relatedAddress = "";
        private string value = "";
        private int priority = 255;

        /// <summary>
        /// Orders by the number of target addresses, so an ascending sort puts an operation with 1
        /// address before one with 3 (1.CompareTo(3) is negative); priority and value play no part.
        /// Any other argument, null included, makes the as cast yield null and throws
        /// ArgumentException.
        /// </summary>
        public int CompareTo(Object obj)
        {
            var temp = obj as BIGAccessControlFailedBusOperation;
            if (temp != null)
            {
                return AddressesToWrite.Count.CompareTo(temp.AddressesToWrite.Count);
            }
            throw new ArgumentException("Object is not a BIGAccessControlFailedBusOperation");
        }
        /// <summary>
        /// Marks only the first entry whose address matches by case-sensitive string equality; an
        /// unknown address is ignored, and a duplicate later in the list stays unoptimized.
        /// </summary>
        public void AddressesOptimized(string Address)
        {
            var index = AddressesToWrite.FindIndex(add => add.Address == Address);
            if (index >= 0)
                AddressesToWrite[index].Optimized = true;
        }

        /// <summary>
        /// True when any entry matches the address exactly, using the same case-sensitive
        /// comparison as AddressesOptimized.
        /// </summary>
        public bool ContainAddressesToWrite(string Address)
        {
            var index = AddressesToWrite.FindIndex(add => add.Address == Address);
            return (index >= 0);
        }

        /// <summary>
        /// True while at least one entry still has Optimized false; an empty list gives false.
        /// </summary>
        public bool HaveAddressToWriteNotOptimized()
        {
            var index = AddressesToWrite.FindIndex(add => add.Optimized == false);
            return (index >= 0);
        }

        /// <summary>
        /// Public and mutable, so callers may append addresses after construction; CompareTo and
        /// the lookup methods read it directly.
        /// </summary>
        public List<BIGAccessControlFailedBusOperation_AddressToWrite> AddressesToWrite = new List<BIGAccessControlFailedBusOperation_AddressToWrite>();

        public string RelatedAddress { get => relatedAddress; }
        public string Value { get => value; }
        public int Priority { get => priority; }

        /// <summary>
        /// Starts the list with exactly one address, not yet optimized; any further addresses must
        /// be appended to AddressesToWrite by the caller.
        /// </summary>
        public BIGAccessControlFailedBusOperation(string RelatedAddress, string Address, string Value, int Priority)
        {
            relatedAddress = RelatedAddress;
            value = Value;
            priority = Priority;
            if (AddressesToWrite == null)
                AddressesToWrite = new List<BIGAccessControlFailedBusOperation_AddressToWrite>();
            AddressesToWrite.Add(new BIGAccessControlFailedBusOperation_AddressToWrite(Address));
        }
    }

    /// <summary>
    /// A single address/value pair queued for writing; only Priority can change after construction.
    /// </summary>
    public class BIGAccessControlFailedBusOperationToWrite
    {
        private string address = "";
        private string value = "";
        private int priority = 255;

        public string Address { get => address; }
        public string Value { get => value; }
        public int Priority { get => priority; set => priority = value; }

        public BIGAccessControlFailedBusOperationToWrite(string Address, string Value, int Priority)
        {
            address = Address;
            value = Value;
            priority = Priority;
        }
    }

    /// <summary>
    /// Row of FAILED_BUS_OPERATION; the string setters pass their input through
    /// Conversion.DelphiValueToString before storing it.
    /// </summary>
    public class BIGFailedBusOperationDB : BIGAbstractClassDB
    {
        private string address = "";
        private string instanceGUID = "";
        private string _value = "";
        private int operation = 0;
        private Static.Enum.FailedBusOperation_Kind kind = 0;
        private Static.Enum.FailedBusOperation_Priority priority = (Static.Enum.FailedBusOperation_Priority)255;
        private string requestGUID = "";
        private int idMasterFunction = 0;

        /// <summary>
        /// These five fields are reached only through their properties and appear in neither the
        /// SQL nor the change comparison, so they are not kept across a reload.
        /// </summary>
        private long sendMessageID = 0;
        private Int16 attempts = 0;
        private bool responseReceived = false;
        private Int16 responseWaitAttempts = 0;
        private DateTime lastSendAttempt = DateTime.MinValue;

        public string Address { get => address; set => address = BIG.Static.Conversion.DelphiValueToString(value); }
        public string InstanceGUID { get => instanceGUID; set => instanceGUID = BIG.Static.Conversion.DelphiValueToString(value); }
        public string Value { get => _value; set => _value = BIG.Static.Conversion.DelphiValueToString(value); }
        public int Operation { get => operation; set => operation = value; }
        public int IDMasterFunction { get => idMasterFunction; set => idMasterFunction = value; }
        public string RequestGUID { get => requestGUID; set => requestGUID = BIG.Static.Conversion.DelphiValueToString(value); }
        public BIG.Static.Enum.FailedBusOperation_Kind Kind { get => kind; set => kind = value; }
        public BIG.Static.Enum.FailedBusOperation_Priority Priority { get => priority; set => priority = value; }
        public long SendMessageID { get => sendMessageID; set => sendMessageID = value; }
        public bool ResponseReceived { get => responseReceived; set => responseReceived = value; }
        public Int16 ResponseWaitAttempts { get => responseWaitAttempts; set => responseWaitAttempts = value; }

        //Previous values
        private string previous_address = "";
        private string previous_instanceGUID = "";
        private string previous_value = "";
        private int previous_operation = 0;
        private BIG.Static.Enum.FailedBusOperation_Kind previous_kind = 0;
        private BIG.Static.Enum.FailedBusOperation_Priority previous_priority = (Static.Enum.FailedBusOperation_Priority)255;
        private string previous_requestGUID = "";
        private int previous_idMasterFunction = 0;

        public Int16 Attempts { get => attempts; set => attempts = value; }
        public DateTime LastSendAttempt { get => lastSendAttempt; set => lastSendAttempt = value; }

        public BIGFailedBusOperationDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Snapshot read by GetSaveChangesTraceNotes; SaveChanges calls it after every save that
        /// does not throw, so the next save compares against the values just sent.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_address = address;
            previous_instanceGUID = instanceGUID;
            previous_value = _value;
            previous_operation = operation;
            previous_kind = kind;
            previous_priority = priority;
            previous_requestGUID = requestGUID;
            previous_idMasterFunction = idMasterFunction;
        }

        /// <summary>
        /// Adds one entry per field that differs from the snapshot; SaveChanges treats an empty
        /// note as nothing to update. Operation is not compared, so a change to Operation alone
        /// yields an empty note and is not written on update.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            var toret = "";

            if (previous_address != address) AddDifferenceToTraceNote("ADDRESS", previous_address, address, ref toret);
            if (previous_instanceGUID != instanceGUID) AddDifferenceToTraceNote("INSTANCEGUID", previous_instanceGUID, instanceGUID, ref toret);
            if (previous_value != _value) AddDifferenceToTraceNote("VALUE", previous_value, _value, ref toret);
            if (previous_kind != kind) AddDifferenceToTraceNote("KIND", previous_kind, kind, ref toret);
            if (previous_priority != priority) AddDifferenceToTraceNote("PRIORITY", previous_priority, priority, ref toret);
            if (previous_requestGUID != requestGUID) AddDifferenceToTraceNote("RequestGUID", previous_requestGUID, requestGUID, ref toret);
            if (previous_idMasterFunction != idMasterFunction) AddDifferenceToTraceNote("ID_MasterFunction", previous_idMasterFunction, idMasterFunction, ref toret);

            return toret;
        }

        protected override void SetTraceDetails()
        {
            traceArea = Static.Enum.BlackBox.Area.Internals;
            traceSection = Static.Enum.BlackBox.Section.BusPlant;
            traceCategory = Static.Enum.BlackBox.Category.FailedBusOperation;
            traceSubCategory = 0;
            fj = "FAILED_BUS_OPERATION";
        }

        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            var toret = false;

            SqlConnection conn = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                conn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                cmd.Parameters.AddWithValue("@REQUESTGUID", requestGUID ?? "");
                conn.Open();

                if (fi == -1)
                {
                    // SET NOCOUNT ON suppresses row-count messages so ExecuteScalar returns the
                    // SCOPE_IDENTITY value from the trailing SELECT, which is stored in fi so the
                    // next SaveChanges takes the update path. Strings go through
                    // Conversion.StrToSQL, while username and request GUID travel as parameters,
                    // with null replaced by an empty string.
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO FAILED_BUS_OPERATION(ADDRESS,INSTANCEGUID,VALUE,OPERATION,USERNAME,[TIMESTAMP],[KIND],[PRIORITY],RequestGUID,ID_MasterFunction)VALUES('" + BIG.Static.Conversion.StrToSQL(address) + "','" + BIG.Static.Conversion.StrToSQL(instanceGUID) + "', '" + BIG.Static.Conversion.StrToSQL(_value) + "', " + operation.ToString() + ",@USERNAME, GETDATE()," + ((int)kind).ToString() + "," + ((int)priority).ToString() + ",@REQUESTGUID," + idMasterFunction.ToString() + ") SELECT SCOPE_IDENTITY() AS ANAID;";
                    fi = Convert.ToInt32(cmd.ExecuteScalar());
                    toret = true;
                }
                else
                {
                    // When no compared field changed, the method returns true without sending any
                    // statement.
                    if (GetSaveChangesTraceNotes().Length > 0)
                    {
                        // Matches on ID alone with no timestamp check, so the last writer's values
                        // stay; success means at least one row was affected.
                        cmd.CommandText = "UPDATE FAILED_BUS_OPERATION SET ADDRESS='" + BIG.Static.Conversion.StrToSQL(address) + "',INSTANCEGUID='" + BIG.Static.Conversion.StrToSQL(instanceGUID) + "', VALUE='" + BIG.Static.Conversion.StrToSQL(_value) + "', OPERATION=" + operation.ToString() + ", RequestGUID=@REQUESTGUID,ID_MasterFunction=" + idMasterFunction.ToString() + ", [KIND]=" + ((int)kind).ToString() + ", [PRIORITY]=" + ((int)priority).ToString() + ", USERNAME = @USERNAME, [TIMESTAMP] = GETDATE() WHERE ID=" + ID.ToString() + ";";
                        toret = (cmd.ExecuteNonQuery() > 0);
                    }
                    else
                        toret = true;
                }
                // Runs whether or not the update matched a row, so after an update that affected 0
                // rows those values no longer count as changes.
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // Failures while opening or executing are logged at level 99 with the method name,
                // returned through ExceptionMessage and reported as false; the snapshot is left
                // unchanged in that case.
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                toret = false;
            }
            finally
            {
                // Closes the connection on every path, including after an exception.
                if (conn != null)
                {
                    if (conn.State != ConnectionState.Closed)
                    {
                        conn.Close();
                    }
                }
            }
            return toret;
        }

        public override bool Delete(string CurrentUsernameEdit)
        {
            var toret = false;
            SqlConnection conn = new SqlConnection();

            try
            {
                conn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                conn.Open();

                // fi is set back to -1 afterwards so a later SaveChanges inserts a new row; the
                // affected row count is not checked, so deleting a row that no longer exists still
                // returns true.
                cmd.CommandText = "DELETE FROM FAILED_BUS_OPERATION WHERE ID=" + fi.ToString();
                cmd.ExecuteNonQuery();
                fi = -1;
                toret = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "Delete", ex.Message);
                toret = false;
            }
            finally
            {
                if (conn != null)
                {
                    if (conn.State != ConnectionState.Closed)
                    {
                        conn.Close();
                    }
                }
            }
            return toret;
        }
    }
}
