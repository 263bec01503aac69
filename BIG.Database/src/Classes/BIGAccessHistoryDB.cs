/*
 * Maps one ACCESS_HISTORY row to a COM-visible object whose properties hold the event, card,
 * customer, device and environment of a single access, and writes it back through the shared
 * BIGAbstractClassDB save and delete contract. Each mapped field has a previous_ twin.
 * UpdatePreviousValues copies the current values into those twins, and GetSaveChangesTraceNotes
 * compares the two sets to decide whether an existing row needs an UPDATE. SaveChanges inserts
 * when index is -1, first skipping the insert if a matching access already exists, and updates
 * otherwise, then refreshes the snapshot. Delete removes the row by index and resets index to -1,
 * so a later save inserts again.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using System.Runtime.InteropServices;
using BlackBox = BIG.Static.Enum.BlackBox;

namespace BIG.Database.Classes
{
    /// <summary>
    /// ClassInterfaceType.None stops COM from generating a class interface, so COM clients reach
    /// this type only through IBIGAccessHistoryDB.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGAccessHistoryDB : BIGAbstractClassDB, IBIGAccessHistoryDB
    {
        /// <summary>
        /// events and resultEvents are written as plain integers. The id fields below that can be
        /// absent are turned into SQL NULL by SaveChanges when their value is below 1.
        /// </summary>
        private int events;
        private int resultEvents;
        private int idCard;
        /// <summary>
        /// cardNumber is unsigned 64-bit and takes part in both the duplicate check and the trace
        /// keywords.
        /// </summary>
        private ulong cardNumber;
        private int cardIdentification;
        private int idCustomer;
        private string customerName;
        private int idDevice;
        private string deviceName;
        private int idEnvironment;
        private string environmentName;
        private string nRoom;
        private string instanceGUID;
        /// <summary>
        /// cardUID starts as an empty string while previous_cardUID starts null, so a fresh object
        /// reports a CARDUID difference until UpdatePreviousValues is first called.
        /// </summary>
        private string cardUID = "";
        private string cardCode;
        /// <summary>
        /// cardKind and entranceExit are written to the database as their integer enum values.
        /// </summary>
        private CardKind cardKind;
        private int idCreatorUser;
        private DeviceEntranceExit entranceExit;

        /// <summary>
        /// Snapshot of the values last saved or marked as saved. GetSaveChangesTraceNotes diffs
        /// against these fields, and only UpdatePreviousValues writes them.
        /// </summary>
        private int previous_events;
        private int previous_resultEvents;
        private int previous_idCard;
        private ulong previous_cardNumber;
        private int previous_cardIdentification;
        private int previous_idCustomer;
        private string previous_customerName;
        private int previous_idDevice;
        private string previous_deviceName;
        private int previous_idEnvironment;
        private string previous_environmentName;
        private string previous_nRoom;
        private string previous_instanceGUID;
        private string previous_cardCode;
        private string previous_cardUID;
        private CardKind previous_cardKind;
        private int previous_idCreatorUser;
        private DeviceEntranceExit previous_entranceExit;

        /// <summary>
        /// Event and ResultEvent read and write events and resultEvents directly, with no range
        /// check.
        /// </summary>
        public int Event
        {
            get { return events; }
            set { events = value; }
        }
        public int ResultEvent
        {
            get { return resultEvents; }
            set { resultEvents = value; }
        }
        public int IDCard
        {
            get { return idCard; }
            set { idCard = value; }
        }
        public ulong CardNumber
        {
            get { return cardNumber; }
            set { cardNumber = value; }
        }
        public string CardUID
        {
            get { return cardUID; }
            set { cardUID = value; }
        }
        public int CardIdentification
        {
            get { return cardIdentification; }
            set { cardIdentification = value; }
        }
        public int IDCustomer
        {
            get { return idCustomer; }
            set { idCustomer = value; }
        }
        public string CustomerName
        {
            get { return customerName; }
            // String setters other than CardUID route the value through
            // Conversion.DelphiValueToString before storing it; CardUID stores the value as given.
            set { customerName = Conversion.DelphiValueToString(value); }
        }
        public int IDDevice
        {
            get { return idDevice; }
            set { idDevice = value; }
        }
        public string DeviceName
        {
            get { return deviceName; }
            set { deviceName = Conversion.DelphiValueToString(value); }
        }
        public int IDEnvironment
        {
            get { return idEnvironment; }
            set { idEnvironment = value; }
        }
        public string EnvironmentName
        {
            get { return environmentName; }
            set { environmentName = Conversion.DelphiValueToString(value); }
        }
        public string NRoom
        {
            get { return nRoom; }
            set { nRoom = Conversion.DelphiValueToString(value); }
        }
        public string InstanceGUID
        {
            get { return instanceGUID; }
            set { instanceGUID = Conversion.DelphiValueToString(value); }
        }
        public string CardCode
        {
            get { return cardCode; }
            set { cardCode = Conversion.DelphiValueToString(value); }
        }
        public CardKind CardKind
        {
            get { return cardKind; }
            set { cardKind = value; }
        }
        public int IDCreatorUser
        {
            get { return idCreatorUser; }
            set { idCreatorUser = value; }
        }
        public DeviceEntranceExit EntranceExit
        {
            get { return entranceExit; }
            set { entranceExit = value; }
        }
	

        /// <summary>
        /// The three constructors only forward to the base class, which supplies the connection
        /// string, trace flag and optional logger used by SaveChanges and Delete.
        /// </summary>
        public BIGAccessHistoryDB()
            : base()
        {
        }

        public BIGAccessHistoryDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }

        public BIGAccessHistoryDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Call this once the object's values match the database row. SaveChanges calls it after a
        /// successful insert or update, so the next diff starts from what was just written.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_events = events;
            previous_resultEvents = resultEvents;
            previous_idCard = idCard;
            previous_cardNumber = cardNumber;
            previous_cardIdentification = cardIdentification;
            previous_idCustomer = idCustomer;
            previous_customerName = customerName;
            previous_idDevice = idDevice;
            previous_deviceName = deviceName;
            previous_idEnvironment = idEnvironment;
            previous_environmentName = environmentName;
            previous_nRoom = nRoom;
            previous_instanceGUID = instanceGUID;
            previous_cardCode = cardCode;
            previous_cardUID = cardUID;
            previous_cardKind = cardKind;
            previous_idCreatorUser = idCreatorUser;
            previous_entranceExit = entranceExit;
        }

        /// <summary>
        /// Builds the change note by appending one entry per field whose value differs from its
        /// snapshot, keyed by a column label. An empty result means nothing changed, and
        /// SaveChanges uses that to skip the UPDATE. timeStamp is not part of the comparison.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            string ret = "";
            if (previous_events != events)
            {
                // AddDifferenceToTraceNote receives the label plus the old and new values and
                // appends to ret by reference, so entries accumulate in field order.
                AddDifferenceToTraceNote("EVENT", previous_events, events, ref ret);
            }
            if (previous_resultEvents != resultEvents)
            {
                AddDifferenceToTraceNote("RESULT_EVENT", previous_resultEvents, resultEvents, ref ret);
            }
            if (previous_idCard != idCard)
            {
                AddDifferenceToTraceNote("ID_CARD", previous_idCard, idCard, ref ret);
            }
            if (previous_cardNumber != cardNumber)
            {
                AddDifferenceToTraceNote("CARD_NUMBER", previous_cardNumber, cardNumber, ref ret);
            }
            if (previous_cardIdentification != cardIdentification)
            {
                AddDifferenceToTraceNote("CARD_IDENTIFICATION", previous_cardIdentification, cardIdentification, ref ret);
            }
            if (previous_idCustomer != idCustomer)
            {
                AddDifferenceToTraceNote("ID_CUSTOMER", previous_idCustomer, idCustomer, ref ret);
            }
            if (previous_customerName != customerName)
            {
                AddDifferenceToTraceNote("CUSTOMER_NAME", previous_customerName, customerName, ref ret);
            }
            if (previous_idDevice != idDevice)
            {
                AddDifferenceToTraceNote("ID_DEVICE", previous_idDevice, idDevice, ref ret);
            }
            if (previous_deviceName != deviceName)
            {
                AddDifferenceToTraceNote("DEVICE_NAME", previous_deviceName, deviceName, ref ret);
            }
            if (previous_idEnvironment != idEnvironment)
            {
                AddDifferenceToTraceNote("ID_ENVIRONMENT", previous_idEnvironment, idEnvironment, ref ret);
            }
            if (previous_environmentName != environmentName)
            {
                AddDifferenceToTraceNote("DESCRIPTION_NAME", previous_environmentName, environmentName, ref ret);
            }
            if (previous_nRoom != nRoom)
            {
                AddDifferenceToTraceNote("N_ROOM", previous_nRoom, nRoom, ref ret);
            }
            if (previous_instanceGUID != instanceGUID)
            {
                AddDifferenceToTraceNote("INSTANCEGUID", previous_instanceGUID, instanceGUID, ref ret);
            }
            if (previous_cardCode != cardCode)
            {
                AddDifferenceToTraceNote("CARD_CODE", previous_cardCode, cardCode, ref ret);
            }
            if (previous_cardUID != cardUID)
            {
                AddDifferenceToTraceNote("CARDUID", previous_cardUID, cardUID, ref ret);
            }
            if (previous_cardKind != cardKind)
            {
                AddDifferenceToTraceNote("CARD_KIND", previous_cardKind, cardKind, ref ret);
            }
            if (previous_idCreatorUser != idCreatorUser)
            {
                AddDifferenceToTraceNote("ID_CREATOR_USER", previous_idCreatorUser, idCreatorUser, ref ret);
            }
            if (previous_entranceExit != entranceExit)
            {
                AddDifferenceToTraceNote("ENTRANCE_EXIT", previous_entranceExit, entranceExit, ref ret);
            }
            return ret;
        }

        /// <summary>
        /// Tags trace records from this class with the access-control area and the ACCESS_HISTORY
        /// table; category and sub-category are left unset.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = BlackBox.Area.AccessControl;
            traceSection = BlackBox.Section.AccessManagement;
            traceCategory = BlackBox.Category.NotSet;
            traceSubCategory = BlackBox.SubCategory.NotSet;
            traceTableName = "ACCESS_HISTORY";
        }

        /// <summary>
        /// Joins customer name, card number, device name and room with '|', for example
        /// Customer|123456|Gate|12. A null string field contributes an empty segment.
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return customerName+"|"+cardNumber.ToString()+"|"+deviceName+"|"+nRoom;
        }

        /// <summary>
        /// Returns true on success and false on any exception. On failure, ExceptionMessage holds
        /// the message and the snapshot is left unchanged.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool ret = false;
            // The connection is opened for each call and closed in finally, whatever the outcome.
            SqlConnection conndb = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                conndb.ConnectionString = connectionString;
                SqlCommand SqlCmd = new SqlCommand();

                SqlCmd.Connection = conndb;
                SqlCmd.CommandType = CommandType.Text;
                conndb.Open();

                // fare conversioni
                string dbCardID;
                // Ids below 1 become the literal NULL in the SQL text rather than a number: idCard
                // 0 gives NULL, idCard 42 gives 42. The same rule applies to card identification,
                // customer and environment.
                if (idCard < 1)
                {
                    dbCardID = "NULL";
                }
                else
                {
                    dbCardID = Convert.ToString(idCard);
                }

                string dbCardIdentification;
                if (cardIdentification < 1)
                {
                    dbCardIdentification = "NULL";
                }
                else
                {
                    dbCardIdentification = Convert.ToString(cardIdentification);
                }

                string dbCustomerID;
                if (idCustomer < 1)
                {
                    dbCustomerID = "NULL";
                }
                else
                {
                    dbCustomerID = Convert.ToString(idCustomer);
                }

                string dbEnvironmentID;
                if (idEnvironment < 1)
                {
                    dbEnvironmentID = "NULL";
                }
                else
                {
                    dbEnvironmentID = Convert.ToString(idEnvironment);
                }


                // index -1 marks an object that has no row yet; any other value is used as the row
                // ID.
                if (index == -1)
                {

                    // A missing timestamp is replaced with the current time and kept in the field,
                    // so the duplicate check and the INSERT use the same value.
                    if (timeStamp == DateTime.MinValue)
                        timeStamp = DateTime.Now;
                    // controllo se c'è già stato un record uguale 
                    if (idEnvironment < 1)
                    {
                        // Without an environment the match is on event, result, card number,
                        // device and timestamp only; with one, ID_ENVIRONMENT must also match.
                        SqlCmd.CommandText = "SELECT COUNT(ID) FROM ACCESS_HISTORY WHERE EVENT=" + events.ToString() + " AND RESULT_EVENT=" + resultEvents.ToString() + " AND CARD_NUMBER=" + cardNumber.ToString() + " AND ID_DEVICE=" + idDevice.ToString() + " AND  TIMESTAMP=" + BIG.Static.Conversion.DateTimeToSQL(timeStamp);
                    }
                    else
                    {
                        SqlCmd.CommandText = "SELECT COUNT(ID) FROM ACCESS_HISTORY WHERE EVENT=" + events.ToString() + " AND RESULT_EVENT=" + resultEvents.ToString() + " AND CARD_NUMBER=" + cardNumber.ToString() + " AND ID_DEVICE=" + idDevice.ToString() + " AND ID_ENVIRONMENT=" + idEnvironment.ToString() + " AND TIMESTAMP=" + BIG.Static.Conversion.DateTimeToSQL(timeStamp);
                    }

                    // An insert happens only when no matching row exists. If one does, index stays
                    // -1 and the method still returns true, so saving the same access twice writes
                    // one row.
                    if (Convert.ToInt32(SqlCmd.ExecuteScalar()) == 0)
                    {
                        // The username goes in as a parameter, with null turned into an empty
                        // string. Text fields are passed through Conversion.StrToSQL and placed
                        // between single quotes.
                        SqlCmd.Parameters.AddWithValue("@USERNAME", (object)CurrentUsernameEdit ?? "");
                        // SET NOCOUNT ON keeps row-count messages out of the reply. SELECT
                        // SCOPE_IDENTITY() returns the identity created by this INSERT, which
                        // ExecuteScalar reads as the new index.
                        SqlCmd.CommandText = "SET NOCOUNT ON; " + "INSERT INTO ACCESS_HISTORY (EVENT,RESULT_EVENT,ID_CARD,CARD_NUMBER,CARD_IDENTIFICATION,ID_CUSTOMER,CUSTOMER_NAME,ID_DEVICE,DESCRIPTION_DEVICE,ID_ENVIRONMENT,DESCRIPTION_ENVIRONMENT,[TIMESTAMP],INSTANCEGUID,N_ROOM,USERNAME, CARD_CODE, CARD_KIND, ID_CREATOR_USER, ENTRANCE_EXIT, CARDUID)" + "VALUES(" + events.ToString() + "," + resultEvents.ToString() + "," + dbCardID + "," + cardNumber.ToString() + "," + dbCardIdentification + "," + dbCustomerID + ",'" + BIG.Static.Conversion.StrToSQL(customerName) + "'," + idDevice.ToString() + ",'" + BIG.Static.Conversion.StrToSQL(deviceName) + "'," + dbEnvironmentID + ",'" + BIG.Static.Conversion.StrToSQL(environmentName) + "'," + BIG.Static.Conversion.DateTimeToSQL(timeStamp) + ",'" + BIG.Static.Conversion.StrToSQL(instanceGUID) + "','" + BIG.Static.Conversion.StrToSQL(nRoom) + "',@USERNAME,'" + BIG.Static.Conversion.StrToSQL(cardCode) + "', " + ((int)cardKind).ToString() + ", " + idCreatorUser.ToString() + ", " + ((int)entranceExit).ToString() + ", '" +  BIG.Static.Conversion.StrToSQL(cardUID) + "') SELECT SCOPE_IDENTITY() AS ANAID;";
                        index = Convert.ToInt32(SqlCmd.ExecuteScalar());
                    }
                    ret = true;
                }
                else
                {
                    // An existing row is updated only when the diff against the snapshot is
                    // non-empty. With no change, the method returns true without a database call.
                    if (GetSaveChangesTraceNotes().Length > 0)
                    {
                        if (timeStamp == DateTime.MinValue)
                            timeStamp = DateTime.Now;
                        SqlCmd.Parameters.AddWithValue("@USERNAME", (object)CurrentUsernameEdit ?? "");
                        SqlCmd.CommandText = "UPDATE ACCESS_HISTORY SET EVENT=" + events.ToString() + ", RESULT_EVENT=" + resultEvents.ToString() + ", ID_CARD = " + dbCardID + ", CARD_NUMBER = " + cardNumber.ToString() + ", CARD_IDENTIFICATION = " + dbCardIdentification + ", ID_CUSTOMER = " + dbCustomerID + ", CUSTOMER_NAME = '" + BIG.Static.Conversion.StrToSQL(customerName) + "', ID_DEVICE = " + idDevice.ToString() + ", DESCRIPTION_DEVICE = '" + BIG.Static.Conversion.StrToSQL(deviceName) + "', ID_ENVIRONMENT = " + dbEnvironmentID + ", DESCRIPTION_ENVIRONMENT = '" + BIG.Static.Conversion.StrToSQL(environmentName) + "', [TIMESTAMP] = " + BIG.Static.Conversion.DateTimeToSQL(timeStamp) + ", INSTANCEGUID = '" + BIG.Static.Conversion.StrToSQL(instanceGUID) + "', N_ROOM = '" + BIG.Static.Conversion.StrToSQL(nRoom) + "', USERNAME = @USERNAME, CARD_CODE = '" + BIG.Static.Conversion.StrToSQL(cardCode) + "', CARD_KIND = " + ((int)cardKind).ToString() + ", ID_CREATOR_USER = " + idCreatorUser.ToString() + ", ENTRANCE_EXIT = " + ((int)entranceExit).ToString() + ", CARDUID='" + BIG.Static.Conversion.StrToSQL(CardUID) + "' WHERE ID=" + index.ToString() + ";";
                        // Success means at least one row matched WHERE ID=index; a missing row
                        // returns false without an exception.
                        ret = SqlCmd.ExecuteNonQuery() > 0;
                    }
                    else
                    {
                        ret = true;
                    }
                }

                // metto i valori precedent aggiornati
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // Errors are logged with code 99 only when a logger was supplied.
                if (bigLogger != null)
                {
                    bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                }
                ExceptionMessage = ex.Message;
                ret = false;
            }
            finally
            {
                if (conndb != null)
                {
                    if (conndb.State != ConnectionState.Closed)
                    {
                        conndb.Close();
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Deletes the row whose ID is index and resets index to -1, so a later SaveChanges inserts
        /// a new row. The affected-row count is ignored, so it returns true even if no row matched.
        /// Unlike SaveChanges, it logs errors but hands no message back to the caller.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool ret = false;
            SqlConnection conndb = new SqlConnection();
            try
            {
                conndb.ConnectionString = connectionString;
                SqlCommand SqlCmd = new SqlCommand();

                SqlCmd.Connection = conndb;
                SqlCmd.CommandType = CommandType.Text;
                conndb.Open();

                SqlCmd.CommandText = "DELETE FROM ACCESS_HISTORY WHERE ID="+index.ToString();
                SqlCmd.ExecuteNonQuery();

                index = -1;
                ret = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99, this.GetType().Name, "Delete", ex.Message);
                }

                ret = false;
            }
            finally
            {
                if (conndb != null)
                {
                    if (conndb.State != ConnectionState.Closed)
                    {
                        conndb.Close();
                    }
                }
            }
            return ret;
        }
    }
}
