/*
 * Stores, reads and compacts rows of the FAILED_BUS_OPERATION table for the BIGQuery class, and
 * adds two gateway helpers. AddFailedBusOperation queues a failed operation and merges repeated
 * access-control writes for the same card prefix and address into one row.
 * GetFirstFailedBusOperation and the list readers pull rows back and map each one through
 * FailedBusOperationData. AccessControlFailedBusOperationOptimization reads the queued
 * access-control writes and regroups them, so that one write to a shared related address can stand
 * in for several writes to the addresses that list it, then swaps the old rows for the new set
 * inside one transaction. Each method that talks to the database directly opens its own
 * SqlConnection, reports its outcome through a bool result, and closes the connection in finally.
 */
using BIG.Database.Classes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace BIG.Database {
    public partial class BIGQuery {
        /// <summary>
        /// Records one failed bus operation and returns true unless an exception is thrown on the
        /// way. The enum arguments are formatted into the SQL text as their integer values, while
        /// the strings travel as parameters. IDMasterFunction is stored only by the insert used for
        /// kinds other than AccessControls.
        /// </summary>
        public bool AddFailedBusOperation(string Address, string InstanceGuid, string Value, BIG.Static.Enum.OperationKind Operation, string Username, BIG.Static.Enum.FailedBusOperation_Kind Kind, BIG.Static.Enum.FailedBusOperation_Priority Priority, int IDMasterFunction, string RequestGUID) {
            bool bResult = true;
            // The connection and command are built before try, so the catch and finally blocks can
            // always read oDbCommand.CommandText and the connection state.
            SqlConnection oDbConnection = new SqlConnection();
            oDbConnection.ConnectionString = this._connectionString;
            SqlCommand oDbCommand = new SqlCommand();
            oDbCommand.Connection = oDbConnection;
            oDbCommand.CommandType = CommandType.Text;

            try {
                oDbConnection.Open();
                oDbCommand.CommandTimeout = 60;

                // AccessControls rows are kept unique per instance, address, operation and first
                // six characters of Value, so a second failure for the same prefix overwrites the
                // newest matching row instead of adding one. Example: Value "123456AB" and then
                // "123456CD" on the same address leave one row whose VALUE is "123456CD" and whose
                // PRIORITY and RequestGUID come from the second call; USERNAME and TIMESTAMP keep
                // the first call's values.
                if (Kind == BIG.Static.Enum.FailedBusOperation_Kind.AccessControls) {
                    // Substring(0, 6) needs Value to hold at least six characters. A shorter or
                    // null Value throws here, before any SQL runs, so the call returns false.
                    oDbCommand.Parameters.AddWithValue("@ValuePrefix", Value.Substring(0, 6));
                    // Placeholders {0}, {2} and {6} take the operation, {1}, {3} and {7} the kind
                    // (AccessControls in this branch either way), and {4} and {5} the priority.
                    // The IF/INSERT/ELSE/UPDATE is sent as one batch, so the count test and the
                    // write happen in a single round trip.
                    oDbCommand.CommandText = string.Format(@"
                        IF (
                            SELECT COUNT(ID) 
                            FROM FAILED_BUS_OPERATION 
                            WHERE 
                                InstanceGuid = @InstanceGuid AND 
                                LEFT([VALUE], 6) = @ValuePrefix AND 
                                Operation = {0} AND 
                                [KIND] = {1} AND 
                                Address = @Address
                        ) = 0 
                            INSERT INTO FAILED_BUS_OPERATION (
                                Address,
                                InstanceGuid,
                                Value,
                                Operation,
                                [USERNAME],
                                [TIMESTAMP],
                                [KIND],
                                [PRIORITY],
                                [RequestGUID]
                            ) VALUES (
                                @Address,
                                @InstanceGuid,
                                @Value,
                                {2},
                                @Username,
                                GETDATE(),
                                {3},
                                {4},
                                @RequestGUID
                            )
                        ELSE
                            UPDATE FAILED_BUS_OPERATION 
                            SET 
                                [VALUE] = @Value, 
                                [PRIORITY] = {5},
                                [RequestGUID] = @RequestGUID 
                            WHERE ID = (
                                SELECT TOP 1 ID 
                                FROM FAILED_BUS_OPERATION 
                                WHERE 
                                    InstanceGuid = @InstanceGuid AND 
                                    LEFT([VALUE], 6) = @ValuePrefix AND 
                                    Operation = {6} AND 
                                    [KIND] = {7} AND 
                                    Address = @Address 
                                ORDER BY ID DESC
                            )",
                        (int)Operation,
                        (int)BIG.Static.Enum.FailedBusOperation_Kind.AccessControls,

                        ((int)Operation),
                        (int)Kind,
                        (int)Priority,

                        (int)Priority,

                        (int)Operation,
                        (int)Kind);
                } else {
                    // Every other kind is appended as a new row with no duplicate check, and
                    // IDMasterFunction is written into the text as a number; the shorter overloads
                    // below pass 0 for it.
                    oDbCommand.CommandText = string.Format(@"
                        INSERT INTO FAILED_BUS_OPERATION (
                            Address,
                            InstanceGuid,
                            Value,
                            Operation,
                            [USERNAME],
                            [TIMESTAMP],
                            [KIND],
                            [PRIORITY],
                            [ID_MasterFunction],
                            [RequestGUID]
                        ) VALUES (
                            @Address,
                            @InstanceGuid,
                            @Value,
                            {0},
                            @Username,
                            GETDATE(),
                            {1},
                            {2},{3},
                            @RequestGUID
                        )",
                        ((int)Operation),
                        (int)Kind,
                        (int)Priority,
                        IDMasterFunction);
                }
                // These parameters are added after either command text is chosen because both
                // statements use all of them. A null string is stored as an empty string, not as
                // NULL.
                oDbCommand.Parameters.AddWithValue("@Address", Address ?? "");
                oDbCommand.Parameters.AddWithValue("@InstanceGuid", InstanceGuid ?? "");
                oDbCommand.Parameters.AddWithValue("@Value", Value ?? "");
                oDbCommand.Parameters.AddWithValue("@Username", Username ?? "");
                oDbCommand.Parameters.AddWithValue("@RequestGUID", RequestGUID ?? "");

                if (_bigLogger != null) {
                    // The full SQL text is logged at level 1 before execution; parameter values
                    // are not part of CommandText, so they do not appear in this entry.
                    _bigLogger.Log(1, "AddFailedBus Operation " + oDbCommand.CommandText);
                }
                oDbCommand.ExecuteNonQuery();
                oDbConnection.Close();
            } catch (Exception E) {
                // Any failure, including the Substring call above, is reported only through the
                // false result and the level 99 log entry that carries the SQL text.
                bResult = false;
                if (_bigLogger != null) {
                    _bigLogger.Log(99, GetType().Name, "AddFailedBusOperations (" + oDbCommand.CommandText + "), exception: ", E.Message);
                }
            } finally {
                // Closes the connection when an exception left it open; after a normal run the
                // Close in the try block has already run and this test is false.
                if (oDbConnection != null && oDbConnection.State != ConnectionState.Closed) {
                    oDbConnection.Close();
                }
            }
            return (bResult);
        }

        /// <summary>
        /// Delegates to the full overload with IDMasterFunction 0.
        /// </summary>
        public bool AddFailedBusOperation(string Address, string InstanceGuid, string Value, BIG.Static.Enum.OperationKind Operation, string Username, BIG.Static.Enum.FailedBusOperation_Kind Kind, BIG.Static.Enum.FailedBusOperation_Priority Priority, string RequestGUID) {
            return (AddFailedBusOperation(Address, InstanceGuid, Value, Operation, Username, Kind, Priority, 0, RequestGUID));
        }
        /// <summary>
        /// Delegates with IDMasterFunction 0 and an empty RequestGUID, which the full overload
        /// stores as an empty string.
        /// </summary>
        public bool AddFailedBusOperation(string Address, string InstanceGuid, string Value, BIG.Static.Enum.OperationKind Operation, string Username, BIG.Static.Enum.FailedBusOperation_Kind Kind, BIG.Static.Enum.FailedBusOperation_Priority Priority) {
            return (AddFailedBusOperation(Address, InstanceGuid, Value, Operation, Username, Kind, Priority, 0, ""));
        }

        /// <summary>
        /// Fetches the single row to be handled next for one instance, or across all instances when
        /// InstanceGUID is blank, and maps it with FailedBusOperationData. Returns false with
        /// FailedBusOperation null when no row matches or on an exception; a null InstanceGUID
        /// throws at Trim and ends the same way.
        /// </summary>
        public bool GetFirstFailedBusOperation(string InstanceGUID, BIG.Static.Enum.FailedBusOperation_Kind Kind, out BIGFailedBusOperationDB FailedBusOperation) {
            bool bResult = false;
            SqlConnection oDbConnection = new SqlConnection();
            SqlCommand oDbCommand = null;
            SqlDataReader oDbDataReader = null;
            FailedBusOperation = null;

            try {
                oDbConnection.ConnectionString = this._connectionString;
                oDbCommand = new SqlCommand();
                oDbCommand.Connection = oDbConnection;
                oDbCommand.CommandType = CommandType.Text;
                oDbConnection.Open();

                // Rows come out with the lowest PRIORITY value first and, within one priority, the
                // lowest ID first, so the oldest of the most urgent rows is returned.
                string sOrderBy = "PRIORITY,ID";
                if (InstanceGUID.Trim().Length > 0) {
                    // The two ISNULL tests let a row whose KIND is NULL match when Kind is
                    // AccessControls or when Kind is Access, because the NULL is replaced by each
                    // of those values in turn. A row with a stored KIND matches only its own
                    // value. InstanceGUID passes through StrToSQL before it is placed inside the
                    // quotes.
                    oDbCommand.CommandText = "SELECT TOP 1 * FROM FAILED_BUS_OPERATION WHERE INSTANCEGUID='" + BIG.Static.Conversion.StrToSQL(InstanceGUID) + "' AND (ISNULL(KIND," + ((int)BIG.Static.Enum.FailedBusOperation_Kind.AccessControls).ToString() + ")=" + ((int)Kind).ToString() + " OR ISNULL(KIND, " + ((int)BIG.Static.Enum.FailedBusOperation_Kind.Access).ToString() + ") = " + ((int)Kind).ToString() + ") ORDER BY " + sOrderBy + ";";
                } else {
                    // Same kind filter without the instance condition, used when the trimmed
                    // InstanceGUID is empty.
                    oDbCommand.CommandText = "SELECT TOP 1 * FROM FAILED_BUS_OPERATION WHERE (ISNULL(KIND," + ((int)BIG.Static.Enum.FailedBusOperation_Kind.AccessControls).ToString() + ")=" + ((int)Kind).ToString() + " OR ISNULL(KIND," + ((int)BIG.Static.Enum.FailedBusOperation_Kind.Access).ToString() + ")=" + ((int)Kind).ToString() + ") ORDER BY " + sOrderBy + ";";
                }

                oDbDataReader = oDbCommand.ExecuteReader();
                if (oDbDataReader.HasRows) {
                    // Only the first row is read; TOP 1 leaves at most one anyway.
                    oDbDataReader.Read();
                    FailedBusOperation = this.FailedBusOperationData(ref oDbDataReader);
                    bResult = true;
                } else {
                    bResult = false; // Informazione non presente
                }
                oDbDataReader.Close();
                oDbConnection.Close();
            } catch (Exception E) {
                if (_bigLogger != null) {
                    _bigLogger.Log(99, GetType().Name, "GetFirstFailedBusOperation, exception: ", E.Message);
                }
                bResult = false;
            } finally {
                if (oDbDataReader != null && !oDbDataReader.IsClosed) {
                    oDbDataReader.Close();
                }
                if (oDbConnection != null && oDbConnection.State != ConnectionState.Closed) {
                    oDbConnection.Close();
                }
            }

            return (bResult);
        }

        /// <summary>
        /// Returns every row matching the Where text, which is appended to the statement exactly as
        /// given; a null or empty Where returns the whole table. The list is never null. It is
        /// empty when nothing matches. If reading fails partway, the rows mapped before the failure
        /// stay in it while the result is false.
        /// </summary>
        public bool GetFailedBusOperationsByWhereClause(string Where, out List<BIGFailedBusOperationDB> FailedBusOperations) {
            bool bResult = false;
            SqlConnection oDbConnection = new SqlConnection();
            SqlCommand oDbCommand = null;
            SqlDataReader oDbDataReader = null;
            FailedBusOperations = new List<BIGFailedBusOperationDB>();

            try {
                FailedBusOperations.Clear();
                oDbConnection.ConnectionString = this._connectionString;
                oDbCommand = new SqlCommand();
                oDbCommand.Connection = oDbConnection;
                oDbCommand.CommandType = CommandType.Text;
                oDbConnection.Open();
                if (Where != null && Where.Length > 0) {
                    oDbCommand.CommandText = "SELECT * FROM FAILED_BUS_OPERATION WHERE " + Where + ";";
                } else {
                    oDbCommand.CommandText = "SELECT * FROM FAILED_BUS_OPERATION;";
                }

                oDbDataReader = oDbCommand.ExecuteReader();
                if (oDbDataReader.HasRows) {
                    while (oDbDataReader.Read()) {
                        // FailedBusOperationData receives the reader by ref and maps the row the
                        // reader is currently on, so it must be called only after Read returned
                        // true.
                        FailedBusOperations.Add(this.FailedBusOperationData(ref oDbDataReader));
                    }
                    bResult = true;
                } else {
                    bResult = false; // Informazione non presente
                }
                oDbDataReader.Close();
                oDbConnection.Close();
            } catch (Exception E) {
                if (_bigLogger != null) {
                    _bigLogger.Log(99, GetType().Name, "GetFailedBusOperationsByWhereClause WHERE='" + Where + "', exception: ", E.Message);
                }
                bResult = false;
            } finally {
                if (oDbDataReader != null && !oDbDataReader.IsClosed) {
                    oDbDataReader.Close();
                }
                if (oDbConnection != null && oDbConnection.State != ConnectionState.Closed) {
                    oDbConnection.Close();
                }
            }

            return (bResult);
        }

        /// <summary>
        /// Builds an INSTANCEGUID equality filter, doubling single quotes so that a quote inside
        /// the GUID stays inside the string literal. A null GUID becomes an empty string and
        /// matches rows whose INSTANCEGUID is empty.
        /// </summary>
        public bool GetFailedBusOperationsByInstanceGUID(string InstanceGUID, out List<BIGFailedBusOperationDB> FailedBusOperations) {
            return (this.GetFailedBusOperationsByWhereClause("INSTANCEGUID='" + (InstanceGUID ?? "").Replace("'", "''") + "'", out FailedBusOperations));
        }

        /// <summary>
        /// Compacts the queued access-control writes of one instance when there are enough of them
        /// and enough of their addresses have related addresses. Rows are regrouped by card value
        /// and related address, and the rows up to a captured maximum ID are replaced by a smaller
        /// set of writes. Returns false only when an exception is thrown; when a threshold check
        /// stops the work, the result stays true and the reason goes to the log.
        /// </summary>
        public bool AccessControlFailedBusOperationOptimization(string InstanceGUID) {
            bool bResult = true;
            SqlConnection oDbConnection = new SqlConnection();
            SqlCommand oDbCommand = null;
            SqlDataReader oDbDataReader = null;
            SqlTransaction oDbTransaction = null;

            try {
                oDbConnection.ConnectionString = this._connectionString;
                oDbCommand = new SqlCommand();
                oDbCommand.Connection = oDbConnection;
                oDbCommand.CommandType = CommandType.Text;
                // This single @InstanceGUID parameter serves every statement run through this
                // command, including the delete and the batched inserts near the end.
                oDbCommand.Parameters.AddWithValue("@InstanceGUID", InstanceGUID ?? "");
                oDbConnection.Open();

                // First gate: the number of Write rows of kind AccessControls for the instance
                // must exceed the MinRecords setting read from SETTINGS under a name built from
                // the instance GUID, with 60 passed along in the call.
                oDbCommand.CommandText = "SELECT COUNT(ID) FROM [FAILED_BUS_OPERATION] WHERE [INSTANCEGUID]=@InstanceGUID AND OPERATION=" + ((int)BIG.Static.Enum.OperationKind.Write).ToString() + " AND KIND=" + ((int)BIG.Static.Enum.FailedBusOperation_Kind.AccessControls).ToString() + ";";
                int iCountFailedBus = System.Convert.ToInt32(oDbCommand.ExecuteScalar());
                if (iCountFailedBus > BIG.Static.DB.GetDatabaseParameterAsInt(this._connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", InstanceGUID + "_CoreManager_AccessControlFailedBusOperation_MinRecords", "VALUE", 60, true)) {
                    // Counts the distinct addresses among those same rows, one side of the ratio
                    // test below.
                    oDbCommand.CommandText = "SELECT COUNT(DISTINCT [ADDRESS]) FROM [FAILED_BUS_OPERATION] WHERE [INSTANCEGUID]=@InstanceGUID AND OPERATION=" + ((int)BIG.Static.Enum.OperationKind.Write).ToString() + " AND KIND=" + ((int)BIG.Static.Enum.FailedBusOperation_Kind.AccessControls).ToString() + ";";
                    int iFailedBusAddress = System.Convert.ToInt32(oDbCommand.ExecuteScalar());
                    // Counts distinct addresses of Write rows of kind AccessControls or Access
                    // whose ADDRESSES row for this instance has a non-empty RELATED_ADDRESSES. The
                    // column is converted to NVARCHAR(MAX) so it can be compared with an empty
                    // string.
                    oDbCommand.CommandText = "SELECT COUNT(DISTINCT [FAILED_BUS_OPERATION].[ADDRESS]) FROM [FAILED_BUS_OPERATION] INNER JOIN [ADDRESSES] ON [ADDRESSES].[ADDRESS]=[FAILED_BUS_OPERATION].[ADDRESS] AND [ADDRESSES].[INSTANCEGUID]=@InstanceGUID WHERE [FAILED_BUS_OPERATION].[INSTANCEGUID]=@InstanceGUID AND OPERATION=" + ((int)BIG.Static.Enum.OperationKind.Write).ToString() + " AND (KIND=" + ((int)BIG.Static.Enum.FailedBusOperation_Kind.AccessControls).ToString() + " OR KIND=" + ((int)BIG.Static.Enum.FailedBusOperation_Kind.Access).ToString() + ") AND ISNULL(CONVERT(NVARCHAR(MAX), RELATED_ADDRESSES),'')<>'';";
                    int iFailedBusRelatedAddressCount = System.Convert.ToInt32(oDbCommand.ExecuteScalar());
                    // A zero count ends the work here, which also keeps the division in the next
                    // test from dividing by zero.
                    if (iFailedBusRelatedAddressCount > 0) {
                        // Percent threshold read from SETTINGS under the instance-specific
                        // RelatedAddressMinPercent name, with 25 passed along in the call.
                        int iFailedBusRelatedAddressCountSelector = BIG.Static.DB.GetDatabaseParameterAsInt(this._connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", InstanceGUID + "_CoreManager_AccessControlFailedBusOperation_RelatedAddressMinPercent", "VALUE", 25, true);
                        if ((iFailedBusAddress / iFailedBusRelatedAddressCount) * 100 > iFailedBusRelatedAddressCountSelector) {
                            if (_bigLogger != null) {
                                _bigLogger.Log(99, "AccessControlFailedBusOperationOptimization, OPTIMIZATION START (number of records: " + iCountFailedBus.ToString() + ")...");
                            }
                            // The highest ID at this moment bounds the rows deleted later. A row
                            // inserted by AddFailedBusOperation after this point has a higher ID
                            // and is not removed.
                            oDbCommand.CommandText = "SELECT MAX(ID) FROM [FAILED_BUS_OPERATION] WHERE [INSTANCEGUID]=@InstanceGUID AND OPERATION=" + ((int)BIG.Static.Enum.OperationKind.Write).ToString() + " AND KIND=" + ((int)BIG.Static.Enum.FailedBusOperation_Kind.AccessControls).ToString() + ";";
                            object oMaxID = oDbCommand.ExecuteScalar();
                            int iMaxID;
                            // ExecuteScalar gives DBNull when no row matches. Its text does not
                            // parse as an int, so the whole regrouping is skipped and the method
                            // returns true.
                            if (oMaxID != null && int.TryParse(oMaxID.ToString(), out iMaxID)) {
                                // For each address and six-character card prefix, F2 picks the
                                // newest row (MAX ID) and F3 the lowest PRIORITY across all rows
                                // of that group, so each pair yields its latest Value carrying the
                                // most urgent priority seen. The inner join with ADDRESSES drops
                                // any pair whose address has no ADDRESSES row for this instance
                                // and adds that row's RELATED_ADDRESSES, empty when NULL.
                                oDbCommand.CommandText = "SELECT T1.*,ISNULL([ADDRESSES].[RELATED_ADDRESSES],'') AS [RELATED_ADDRESSES] FROM (SELECT F1.[ADDRESS],F1.[VALUE],MIN(F3.[PRIORITY]) AS [PRIORITY] FROM [FAILED_BUS_OPERATION] F1 INNER JOIN (SELECT MAX([ID]) AS ID FROM [FAILED_BUS_OPERATION] WHERE [INSTANCEGUID]=@InstanceGUID AND OPERATION=" + ((int)BIG.Static.Enum.OperationKind.Write).ToString() + " AND KIND=" + ((int)BIG.Static.Enum.FailedBusOperation_Kind.AccessControls).ToString() + " GROUP BY [ADDRESS], LEFT([VALUE], 6)) F2 ON F2.ID=F1.ID INNER JOIN (SELECT MIN([PRIORITY]) AS [PRIORITY],[ADDRESS],LEFT([VALUE],6) AS CARDNUMBER FROM [FAILED_BUS_OPERATION] WHERE [INSTANCEGUID]=@InstanceGUID AND OPERATION=" + ((int)BIG.Static.Enum.OperationKind.Write).ToString() + " AND KIND=" + ((int)BIG.Static.Enum.FailedBusOperation_Kind.AccessControls).ToString() + " GROUP BY [ADDRESS],LEFT([VALUE], 6)) F3 ON F3.[ADDRESS]=F1.[ADDRESS] AND F3.CARDNUMBER=LEFT(F1.[VALUE],6) WHERE [INSTANCEGUID]=@InstanceGUID GROUP BY F1.[ADDRESS],F1.[VALUE]) AS T1 INNER JOIN [ADDRESSES] ON [ADDRESSES].[ADDRESS]=T1.[ADDRESS] AND [ADDRESSES].[INSTANCEGUID]=@InstanceGUID ORDER BY T1.[VALUE], T1.[PRIORITY]";
                                oDbDataReader = oDbCommand.ExecuteReader();
                                if (oDbDataReader.HasRows) {
                                    // Holds one entry per pair of card Value and related address,
                                    // each carrying every address that failed with that Value and
                                    // lists that related address.
                                    List<BIGAccessControlFailedBusOperation> lstBIGAccessControlFailedBusOperations = new List<BIGAccessControlFailedBusOperation>();
                                    while (oDbDataReader.Read()) {
                                        string sValue = oDbDataReader["VALUE"].ToString();
                                        string sAddress = oDbDataReader["ADDRESS"].ToString();
                                        string sRelatedAddresses = oDbDataReader["RELATED_ADDRESSES"].ToString();
                                        int iPriority = System.Convert.ToInt32(oDbDataReader["PRIORITY"]);
                                        // RELATED_ADDRESSES is a space-separated list, and each
                                        // non-blank token creates or extends the entry keyed by
                                        // this Value and that token. Example: address A with
                                        // related list "R1 R2" and Value V yields entries (V,R1)
                                        // and (V,R2), each with A among its addresses to write. An
                                        // entry keeps the priority of the first row that created
                                        // it; later rows only add addresses.
                                        if (sRelatedAddresses.Length > 0) {
                                            string[] sRelAddressArray = sRelatedAddresses.Split(' ');
                                            for (int i = 0; i <= sRelAddressArray.GetUpperBound(0); i++) {
                                                string sRelAddress = sRelAddressArray[i].Trim();
                                                if (sRelAddress.Length > 0) {
                                                    int iIndex = lstBIGAccessControlFailedBusOperations.FindIndex(delegate (BIGAccessControlFailedBusOperation relAdd) { return (relAdd.Value == sValue && relAdd.RelatedAddress == sRelAddress); });
                                                    if (iIndex < 0) {
                                                        lstBIGAccessControlFailedBusOperations.Add(new BIGAccessControlFailedBusOperation(sRelAddress, sAddress, sValue, iPriority));
                                                    } else if (!lstBIGAccessControlFailedBusOperations[iIndex].ContainAddressesToWrite(sAddress)) {
                                                        lstBIGAccessControlFailedBusOperations[iIndex].AddressesToWrite.Add(new BIGAccessControlFailedBusOperation_AddressToWrite(sAddress));
                                                    }
                                                }
                                            }
                                        } else {
                                            // An address with no related addresses is keyed by its
                                            // own address, so a write to this entry's related
                                            // address is a write to the address itself.
                                            int iIndex = lstBIGAccessControlFailedBusOperations.FindIndex(delegate (BIGAccessControlFailedBusOperation relAdd) { return (relAdd.Value == sValue && relAdd.RelatedAddress == sAddress); });
                                            if (iIndex < 0) {
                                                lstBIGAccessControlFailedBusOperations.Add(new BIGAccessControlFailedBusOperation(sAddress, sAddress, sValue, iPriority));
                                            } else if (!lstBIGAccessControlFailedBusOperations[iIndex].ContainAddressesToWrite(sAddress)) {
                                                lstBIGAccessControlFailedBusOperations[iIndex].AddressesToWrite.Add(new BIGAccessControlFailedBusOperation_AddressToWrite(sAddress));
                                            }
                                        }
                                    }
                                    // The reader must be closed before this connection begins the
                                    // transaction and runs the delete and inserts.
                                    oDbDataReader.Close();
                                    List<BIGAccessControlFailedBusOperationToWrite> lstBIGAccessControlFailedBusOperationToWrite = new List<BIGAccessControlFailedBusOperationToWrite>();
                                    // Sort uses the entry type's own comparison and Reverse flips
                                    // it, so the loop below visits entries in descending order of
                                    // that comparison. Which entry claims an address first depends
                                    // on this order.
                                    lstBIGAccessControlFailedBusOperations.Sort();
                                    lstBIGAccessControlFailedBusOperations.Reverse();
                                    //Ottimizzazione sugli indirizzi
                                    Hashtable oRelatedAddress = new Hashtable();
                                    // The Hashtable caches, per related address, the
                                    // space-separated list of addresses whose RELATED_ADDRESSES
                                    // contain it, so each lookup query runs only once per related
                                    // address.
                                    for (int i=0;i< lstBIGAccessControlFailedBusOperations.Count;i++) {
                                        string sRelatedAddressAssignedTo = "";
                                        if (oRelatedAddress.ContainsKey(lstBIGAccessControlFailedBusOperations[i].RelatedAddress)) {
                                            sRelatedAddressAssignedTo = oRelatedAddress[lstBIGAccessControlFailedBusOperations[i].RelatedAddress].ToString();
                                        } else {
                                            string sRelatedAddressSQL = lstBIGAccessControlFailedBusOperations[i].RelatedAddress.Replace("'", "''");
                                            // The four conditions match the related address as a
                                            // whole token: the entire list, its first word, a
                                            // middle word or its last word. STUFF strips the
                                            // leading space that the FOR XML PATH concatenation
                                            // leaves. Example: lists "R1 R2" on A and "R2" on B
                                            // make the lookup for R2 return "A B".
                                            sRelatedAddressAssignedTo = GetScalarRequestValue("SELECT STUFF((SELECT ' '+[ADDRESS] FROM [ADDRESSES] WHERE CONVERT(VARCHAR(MAX), RELATED_ADDRESSES)='" + sRelatedAddressSQL + "' OR CONVERT(VARCHAR(MAX), RELATED_ADDRESSES) LIKE '" + sRelatedAddressSQL + " %' OR CONVERT(VARCHAR(MAX), RELATED_ADDRESSES) LIKE '% " + sRelatedAddressSQL + " %' OR CONVERT(VARCHAR(MAX), RELATED_ADDRESSES) LIKE '% " + sRelatedAddressSQL + "'FOR XML PATH('')),1,1,'')");
                                            oRelatedAddress.Add(lstBIGAccessControlFailedBusOperations[i].RelatedAddress, sRelatedAddressAssignedTo);
                                        }
                                        // An entry is optimizable only when every address that
                                        // lists its related address is among the entry's own
                                        // addresses to write. Example: entry (V,R2) with addresses
                                        // {A,B} against the lookup "A B" is optimizable. With only
                                        // {A} it is not, and A is left for the second pass.
                                        bool bOptimizable = true;
                                        if (sRelatedAddressAssignedTo != "") {
                                            string[] sRelatedAddressAssignedToArray = sRelatedAddressAssignedTo.Split(' ');
                                            for (int j=0;j<= sRelatedAddressAssignedToArray.GetUpperBound(0); j++) {
                                                string sAddress = sRelatedAddressAssignedToArray[j].Trim();
                                                if (sAddress.Length > 0 && !lstBIGAccessControlFailedBusOperations[i].ContainAddressesToWrite(sAddress)) {
                                                    bOptimizable = false;
                                                    break;
                                                }
                                            }

                                        }
                                        // An optimizable entry becomes one write of its Value to
                                        // the related address, keeping the lower priority number
                                        // when that address and Value already have a write. Each
                                        // of its addresses is then passed to AddressesOptimized on
                                        // every entry with the same Value.
                                        if (bOptimizable && lstBIGAccessControlFailedBusOperations[i].HaveAddressToWriteNotOptimized()) {
                                            int iIndex = lstBIGAccessControlFailedBusOperationToWrite.FindIndex(delegate (BIGAccessControlFailedBusOperationToWrite toWrite) { return (toWrite.Value == lstBIGAccessControlFailedBusOperations[i].Value && toWrite.Address == lstBIGAccessControlFailedBusOperations[i].RelatedAddress); });
                                            if (iIndex < 0) {
                                                lstBIGAccessControlFailedBusOperationToWrite.Add(new BIGAccessControlFailedBusOperationToWrite(lstBIGAccessControlFailedBusOperations[i].RelatedAddress, lstBIGAccessControlFailedBusOperations[i].Value, lstBIGAccessControlFailedBusOperations[i].Priority));
                                            } else if (lstBIGAccessControlFailedBusOperationToWrite[iIndex].Priority > lstBIGAccessControlFailedBusOperations[i].Priority) {
                                                lstBIGAccessControlFailedBusOperationToWrite[iIndex].Priority = lstBIGAccessControlFailedBusOperations[i].Priority;
                                            }
                                            for (int j2 = 0; j2 < lstBIGAccessControlFailedBusOperations[i].AddressesToWrite.Count; j2++) {
                                                for(int t=0;t< lstBIGAccessControlFailedBusOperations.Count; t++) {
                                                    if (lstBIGAccessControlFailedBusOperations[t].Value == lstBIGAccessControlFailedBusOperations[i].Value) {
                                                        lstBIGAccessControlFailedBusOperations[t].AddressesOptimized(lstBIGAccessControlFailedBusOperations[i].AddressesToWrite[j2].Address);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    oRelatedAddress.Clear();
                                    oRelatedAddress = null;
                                    //Ottimizzazione sugli indirizzi
                                    for (int i = 0; i < lstBIGAccessControlFailedBusOperations.Count; i++) {
                                        // Second pass: each address not yet flagged Optimized gets
                                        // its own write of the entry's Value, merged with any
                                        // existing write for the same address and Value by keeping
                                        // the lower priority number. Setting Optimized afterwards
                                        // keeps the address from being handled again within this
                                        // entry.
                                        if(lstBIGAccessControlFailedBusOperations[i].HaveAddressToWriteNotOptimized()) {
                                            for(int j=0;j< lstBIGAccessControlFailedBusOperations[i].AddressesToWrite.Count; j++) {
                                                if (!lstBIGAccessControlFailedBusOperations[i].AddressesToWrite[j].Optimized) {
                                                    int iIndex = lstBIGAccessControlFailedBusOperationToWrite.FindIndex(delegate (BIGAccessControlFailedBusOperationToWrite toWrite) { return (toWrite.Value == lstBIGAccessControlFailedBusOperations[i].Value && toWrite.Address == lstBIGAccessControlFailedBusOperations[i].AddressesToWrite[j].Address); });
                                                    if (iIndex < 0) {
                                                        lstBIGAccessControlFailedBusOperationToWrite.Add(new BIGAccessControlFailedBusOperationToWrite(lstBIGAccessControlFailedBusOperations[i].AddressesToWrite[j].Address, lstBIGAccessControlFailedBusOperations[i].Value, lstBIGAccessControlFailedBusOperations[i].Priority));
                                                    } else if (lstBIGAccessControlFailedBusOperationToWrite[iIndex].Priority > lstBIGAccessControlFailedBusOperations[i].Priority) {
                                                        lstBIGAccessControlFailedBusOperationToWrite[iIndex].Priority = lstBIGAccessControlFailedBusOperations[i].Priority;
                                                    }
                                                    lstBIGAccessControlFailedBusOperations[i].AddressesToWrite[j].Optimized = true;
                                                }
                                            }
                                        }
                                    }
                                    int iDelCounter = 0;
                                    // The delete and the inserts that replace the rows run in one
                                    // transaction, so a failed insert leaves the rows as they were.
                                    oDbTransaction = oDbConnection.BeginTransaction();
                                    oDbCommand.Transaction = oDbTransaction;
                                    // Deletes every Write row of kind AccessControls for the
                                    // instance up to the ID captured earlier; rows with higher IDs
                                    // stay.
                                    oDbCommand.CommandText = "DELETE FROM [FAILED_BUS_OPERATION] WHERE ID<=" + iMaxID.ToString() + " AND OPERATION=" + ((int)BIG.Static.Enum.OperationKind.Write).ToString() + " AND KIND=" + ((int)BIG.Static.Enum.FailedBusOperation_Kind.AccessControls).ToString() + " AND [INSTANCEGUID]=@InstanceGUID";
                                    oDbCommand.ExecuteNonQuery();
                                    oDbCommand.CommandText = "";
                                    for (int z = 0; z < lstBIGAccessControlFailedBusOperationToWrite.Count; z++) {
                                        // The replacement inserts are concatenated into one batch,
                                        // with single quotes doubled in Address and Value.
                                        // USERNAME is 'System', and no RequestGUID or
                                        // ID_MasterFunction is set. Every new row is Write and
                                        // AccessControls, so a later run of this method picks them
                                        // up again.
                                        oDbCommand.CommandText += "INSERT INTO FAILED_BUS_OPERATION (Address,InstanceGuid,Value,Operation,[USERNAME],[TIMESTAMP],[KIND],[PRIORITY]) VALUES ('" + lstBIGAccessControlFailedBusOperationToWrite[z].Address.Replace("'", "''") + "',@InstanceGUID,'" + lstBIGAccessControlFailedBusOperationToWrite[z].Value.Replace("'", "''") + "'," + ((int)BIG.Static.Enum.OperationKind.Write).ToString() + ",'System',GETDATE()," + ((int)BIG.Static.Enum.FailedBusOperation_Kind.AccessControls).ToString() + "," + lstBIGAccessControlFailedBusOperationToWrite[z].Priority + ");";
                                        if(iDelCounter>0 && iDelCounter%100==0) {
                                            oDbCommand.ExecuteNonQuery();
                                            oDbCommand.CommandText = "";
                                        }
                                    }
                                    // Runs the inserts left in the batch. When the to-write list
                                    // is empty, only the delete has run before the commit.
                                    if(oDbCommand.CommandText != "") {
                                        oDbCommand.ExecuteNonQuery();
                                    }
                                    oDbTransaction.Commit();
                                    if (_bigLogger != null) {
                                        _bigLogger.Log(99, "AccessControlFailedBusOperationOptimization, OPTIMIZATION END (number of new records: " + lstBIGAccessControlFailedBusOperationToWrite.Count.ToString() + ")...");
                                    }
                                    lstBIGAccessControlFailedBusOperationToWrite.Clear();
                                    lstBIGAccessControlFailedBusOperationToWrite = null;
                                    lstBIGAccessControlFailedBusOperations.Clear();
                                    lstBIGAccessControlFailedBusOperations = null;
                                }
                                // Also closes the reader when the regrouping query returned no
                                // rows, in which case nothing was deleted.
                                oDbDataReader.Close();
                            }
                        } else if (_bigLogger != null) {
                            _bigLogger.Log(99, "AccessControlFailedBusOperationOptimization, OPTIMIZATION NOT REQUIRED (single addresses found [" + iFailedBusAddress.ToString() + "] / with related addresses [" + iFailedBusRelatedAddressCount.ToString() + "] < " + iFailedBusRelatedAddressCountSelector.ToString() + "%)");
                        }
                    } else if (_bigLogger != null) {
                        _bigLogger.Log(99, "AccessControlFailedBusOperationOptimization, OPTIMIZATION NOT REQUIRED (no addresses with related addresses)");
                    }
                } else if (_bigLogger != null) {
                    _bigLogger.Log(99, "AccessControlFailedBusOperationOptimization, OPTIMIZATION NOT REQUIRED (number of records: " + iCountFailedBus.ToString() + ")");
                }

                oDbConnection.Close();
            } catch (Exception E) {
                // Rolls back only when a transaction was begun and is still attached; after Commit
                // its Connection is null, so a failure in the log call after the commit does not
                // attempt a rollback.
                if (oDbTransaction != null && oDbTransaction.Connection != null) {
                    oDbTransaction.Rollback();
                }
                if (_bigLogger != null) {
                    _bigLogger.Log(99, GetType().Name, "AccessControlFailedBusOperationOptimization, exception: ", E.Message);
                }
                bResult = false;
            } finally {
                if (oDbDataReader != null && !oDbDataReader.IsClosed) {
                    oDbDataReader.Close();
                }
                if (oDbConnection != null && oDbConnection.State != ConnectionState.Closed) {
                    oDbConnection.Close();
                }
            }

            return (bResult);
        }

        /// <summary>
        /// Upserts the LevelNumber setting of the gateway whose INSTANCEGUID matches: the UPDATE
        /// runs first, and a row is inserted only when the UPDATE touched none. Returns true
        /// whenever both statements run without an exception, even when no gateway matches and the
        /// INSERT…SELECT adds nothing. Exceptions are not logged.
        /// </summary>
        public bool SaveLevelNumberForKNXInstanceGUID(string FalconGatewayInstanceGuid, int LevelNumber) {
            bool bResult = false;
            SqlConnection oDbConnection = new SqlConnection(_connectionString);
            SqlCommand oDbCommand = new SqlCommand();
            oDbCommand.Connection = oDbConnection;

            try {
                oDbConnection.Open();
                oDbCommand.CommandType = CommandType.Text;
                oDbCommand.Parameters.AddWithValue("@InstanceGuid", FalconGatewayInstanceGuid ?? "");
                // The gateway is found through a scalar subquery on GATEWAYS, so more than one
                // GATEWAYS row with the same GUID makes SQL Server raise an error, and the method
                // returns false.
                oDbCommand.CommandText = "UPDATE [GATEWAYS_SETTINGS] SET [VALUE]='" + LevelNumber.ToString() + "' WHERE [NAME]='LevelNumber' AND [ID_GATEWAY]=(SELECT [ID] FROM [GATEWAYS] WHERE [INSTANCEGUID]=@InstanceGuid)";

                // ExecuteNonQuery returns the affected-row count, and zero means either no
                // LevelNumber row exists yet for that gateway or no gateway matches.
                bool b = oDbCommand.ExecuteNonQuery() == 0;
                if (b) {
                    oDbCommand.CommandText = "INSERT INTO [GATEWAYS_SETTINGS] ([ID_GATEWAY],[NAME],[VALUE]) SELECT [ID],'LevelNumber','" + LevelNumber.ToString() + "' FROM [GATEWAYS] WHERE [INSTANCEGUID]=@InstanceGuid;";
                    oDbCommand.ExecuteNonQuery();
                }

                oDbConnection.Close();
                bResult = true;
            } catch (Exception) {
                bResult = false;
            } finally {
                if (oDbConnection != null && oDbConnection.State != ConnectionState.Closed) {
                    oDbConnection.Close();
                }
            }

            return (bResult);
        }

        /// <summary>
        /// Lists the gateways of one kind using the connection string passed in, not the class's
        /// own. Returns false when none match or on an exception; Gateways is then empty or holds
        /// the rows read before the failure.
        /// </summary>
        public bool GetGatewaysByKind(BIG.Static.Enum.GatewayKind Kind, string ConnectionString, out List<BIGGatewayDB> Gateways) {
            bool bResult = true;
            SqlConnection oDbConnection = new SqlConnection();
            SqlDataReader oDbDataReader = null;
            Gateways = new List<BIGGatewayDB>();

            try {
                SqlCommand oDbCommand = new SqlCommand();
                oDbConnection.ConnectionString = ConnectionString;
                oDbCommand.Connection = oDbConnection;
                oDbCommand.CommandType = CommandType.Text;
                oDbConnection.Open();

                // The kind is compared as its integer value, converted with Convert.ToInt32 before
                // being written into the text.
                oDbCommand.CommandText = "SELECT * FROM GATEWAYS WHERE Kind=" + System.Convert.ToInt32(Kind).ToString();

                oDbDataReader = oDbCommand.ExecuteReader();
                if (oDbDataReader.HasRows) {
                    while (oDbDataReader.Read()) {
                        // GatewayData maps the row the reader is currently on, so it is called
                        // only after Read returned true.
                        Gateways.Add(this.GatewayData(ref oDbDataReader));
                    }
                    bResult = true;
                } else {
                    bResult = false;
                }
                oDbDataReader.Close();
                oDbConnection.Close();
            } catch (Exception) {
                bResult = false;
            } finally {
                if (oDbDataReader != null && !oDbDataReader.IsClosed) {
                    oDbDataReader.Close();
                }
                if (oDbConnection != null && oDbConnection.State != ConnectionState.Closed) {
                    oDbConnection.Close();
                }
            }

            return (bResult);
        }
    }
}
