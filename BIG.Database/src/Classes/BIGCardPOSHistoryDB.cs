/*
 * Stores one history row of card activity at point-of-sale devices in the SQL Server table
 * CARDS_POS_HISTORY, and writes an audit trace of each change. The properties hold the current row
 * values. UpdatePreviousValues copies them into a snapshot, and GetSaveChangesTraceNotes compares
 * the fields against that snapshot to list what differs. SaveChanges inserts the row when id is
 * -1, provided no matching row already exists, and otherwise updates it only if the comparison
 * finds changes. After saving it reads back the server timestamp and takes a new snapshot. Delete
 * removes the row by id and sets id back to -1. Each call opens and closes its own connection.
 */
using BIG.Shared.Classes;
using BIG.Static;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using Enum = BIG.Static.Enum;

namespace BIG.Database.Classes
{
    /// <summary>
    /// With ClassInterfaceType.None, COM clients reach this class only through the interfaces it
    /// implements, such as IBIGCardPOSHistoryDB, and not through a generated class interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGCardPOSHistoryDB : BIGAbstractClassDB, IBIGCardPOSHistoryDB
    {
        /// <summary>
        /// These fields hold the current row values. id, timeStamp, usernameEdit, connectionString,
        /// traceActive and bigLogger are inherited from BIGAbstractClassDB.
        /// </summary>
        private int idCard;
        private ulong cardNumber;
        private int cardIdentification;
        private int idCustomer;
        private string customerName;
        private int idDevice;
        private string deviceName;
        private Enum.OperationPOS operation;
        private double _value;
        private int idUser;
        private string userName;
        /// <summary>
        /// The previous_ fields hold the snapshot that GetSaveChangesTraceNotes compares against.
        /// userName has no snapshot field, so a change to it alone produces no trace note.
        /// </summary>
        private int previous_idCard;
        private ulong previous_cardNumber;
        private int previous_cardIdentification;
        private int previous_idCustomer;
        private string previous_customerName;
        private int previous_idDevice;
        private string previous_deviceName;
        private Enum.OperationPOS previous_operation;
        private double previous__value;
        private int previous_idUser;

        #region Properties
        public int IDCard { get => idCard; set => idCard = value; }
        public ulong CardNumber { get => cardNumber; set => cardNumber = value; }
        public int CardIdentification { get => cardIdentification; set => cardIdentification = value; }
        public int IDCustomer { get => idCustomer; set => idCustomer = value; }
        /// <summary>
        /// The string setters pass their value through Conversion.DelphiValueToString before
        /// storing it. The getters return the stored result unchanged.
        /// </summary>
        public string CustomerName { get => customerName; set => customerName = Conversion.DelphiValueToString(value); }
        public int IDDevice { get => idDevice; set => idDevice = value; }
        public string DeviceName { get => deviceName; set => deviceName = Conversion.DelphiValueToString(value); }
        public Enum.OperationPOS Operation { get => operation; set => operation = value; }
        public double Value { get => _value; set => _value = value; }
        public int IDUser { get => idUser; set => idUser = value; }
        public string UserName { get => userName; set => userName = Conversion.DelphiValueToString(value); }
        #endregion Properties

        #region Constructors
        public BIGCardPOSHistoryDB()
        {
        }

        /// <summary>
        /// Hands the connection string and the trace flag to the base class, which keeps them for
        /// SaveChanges and Delete.
        /// </summary>
        public BIGCardPOSHistoryDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Same as the previous constructor, but also passes the logger by ref to the base class.
        /// Error logging below runs only when bigLogger is not null.
        /// </summary>
        public BIGCardPOSHistoryDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }
        #endregion Constructors

        /// <summary>
        /// SaveChanges calls this after every successful path, so the next save compares against
        /// what was last stored rather than against the values first loaded.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_idCard = idCard;
            previous_cardNumber = cardNumber;
            previous_cardIdentification = cardIdentification;
            previous_idCustomer = idCustomer;
            previous_customerName = customerName;
            previous_idDevice = idDevice;
            previous_deviceName = deviceName;
            previous_operation = operation;
            previous__value = _value;
            previous_idUser = idUser;
        }
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }
        /// <summary>
        /// With bTraceAll true, every field is written to the note whether it changed or not.
        /// Insert and delete traces use this mode. With false, only fields that differ from the
        /// snapshot are listed. For example, if only _value changed from 10 to 12.5, the note holds
        /// only the VALUE entry. An empty result tells SaveChanges there is nothing to update.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string traceNote = "";

            try
            {
                if (bTraceAll || previous_idCard != idCard)
                {
                    AddDifferenceToTraceNote("ID_CARD", previous_idCard, idCard, ref traceNote);
                }

                if (bTraceAll || previous_cardNumber != cardNumber)
                {
                    AddDifferenceToTraceNote("CARD_NUMBER", previous_cardNumber, cardNumber, ref traceNote);
                }

                if (bTraceAll || previous_cardIdentification != cardIdentification)
                {
                    AddDifferenceToTraceNote("CARD_IDENTIFICATION", previous_cardIdentification, cardIdentification, ref traceNote);
                }

                if (bTraceAll || previous_idCustomer != idCustomer)
                {
                    AddDifferenceToTraceNote("ID_CUSTOMER", previous_idCustomer, idCustomer, ref traceNote);
                }

                if (bTraceAll || previous_customerName != customerName)
                {
                    AddDifferenceToTraceNote("CUSTOMER_NAME", previous_customerName, customerName, ref traceNote);
                }

                if (bTraceAll || previous_idDevice != idDevice)
                {
                    AddDifferenceToTraceNote("ID_DEVICE", previous_idDevice, idDevice, ref traceNote);
                }

                if (bTraceAll || previous_deviceName != deviceName)
                {
                    // deviceName is reported under the column name DESCRIPTION_DEVICE, matching
                    // the column that SaveChanges writes it to.
                    AddDifferenceToTraceNote("DESCRIPTION_DEVICE", previous_deviceName, deviceName, ref traceNote);
                }

                if (bTraceAll || previous_operation != operation)
                {
                    AddDifferenceToTraceNote("OPERATION", previous_operation, operation, ref traceNote);
                }

                if (bTraceAll || previous__value != _value)
                {
                    AddDifferenceToTraceNote("VALUE", previous__value, _value, ref traceNote);
                }

                if (bTraceAll || previous_idUser != idUser)
                {
                    AddDifferenceToTraceNote("ID_USER", previous_idUser, idUser, ref traceNote);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and then swallowed. The method returns whatever notes it
                // built before the failure, which may be an empty string.
                if (bigLogger != null)
                {
                    bigLogger.Log(99, GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
                }
            }

            return traceNote;

        }
        protected override void SetTraceDetails()
        {
            // Sets the trace area, section and categories for this record type. dataTable names
            // the table that the traces refer to.
            traceArea = Enum.BlackBox.Area.Administration;
            traceSection = Enum.BlackBox.Section.AdministrationPOSEquipmentHistoryCard;
            traceCategory = Enum.BlackBox.Category.AdministrationModuleCardPOSHistory;
            traceSubCategory = Enum.BlackBox.SubCategory.None;
            dataTable = "CARDS_POS_HISTORY";
        }
        protected override string GetTraceKeywords()
        {
            // Joins the card number, customer name and device name with "|". Card 1234 with
            // customer "A" and device "B" gives "1234|A|B".
            return cardNumber.ToString() + "|" + customerName + "|" + deviceName;
        }
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool blResult = false;
            // The connection is created outside the try block so the finally block can close it
            // even if Open or a command throws.
            SqlConnection sqlConnection = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                sqlConnection.ConnectionString = connectionString;

                SqlCommand sqlCommand = new SqlCommand();
                sqlCommand.Connection = sqlConnection;
                sqlCommand.CommandType = CommandType.Text;

                sqlConnection.Open();

                string sIDCard, sCardIdentification, sIDCustomer;

                // Ids below 1 are written as the SQL literal NULL instead of a number. For
                // example, an idCustomer of 0 becomes "NULL" and 42 becomes "42".
                if (idCard < 1)
                {
                    sIDCard = "NULL";
                }
                else
                {
                    sIDCard = Convert.ToString(idCard);
                }

                if (cardIdentification < 1)
                {
                    sCardIdentification = "NULL";
                }
                else
                {
                    sCardIdentification = Convert.ToString(cardIdentification);
                }

                if (idCustomer < 1)
                {
                    sIDCustomer = "NULL";
                }
                else
                {
                    sIDCustomer = Convert.ToString(idCustomer);
                }

                string sIDUser = "";

                // The user id follows the same rule: any value of 0 or below is stored as NULL.
                if (idUser > 0)
                {
                    sIDUser = Convert.ToString(idUser);
                }
                else
                {
                    sIDUser = "NULL";
                }

                // The whole save depends on a positive idCard. When idCard is 0 or negative, no
                // command runs, no snapshot is taken, and the method returns false.
                if (idCard > 0)
                {
                    // An id of -1 marks a record that is not yet stored, so this branch inserts
                    // it.
                    if (id == -1)
                    {
                        // Counts rows with the same card number, device, operation and timestamp.
                        // The timestamp compared is the value of the inherited timeStamp when the
                        // call is made.
                        sqlCommand.CommandText = "SELECT COUNT(ID) FROM CARDS_POS_HISTORY WHERE CARD_NUMBER=" + cardNumber.ToString() +
                            " AND ID_DEVICE=" + idDevice.ToString() + " AND TIMESTAMP=" + Conversion.DateTimeToSQL(timeStamp) +
                            " AND OPERATION=" + ((int)operation).ToString();

                        // If a matching row already exists, nothing is inserted and id stays -1,
                        // but the method still reports success.
                        if (Convert.ToInt32(sqlCommand.ExecuteScalar()) == 0)
                        {
                            // SET NOCOUNT ON keeps the insert's row count out of the results, so
                            // ExecuteScalar returns the new identity from SCOPE_IDENTITY. The
                            // server sets TIMESTAMP with GETDATE, and USERNAME comes from the
                            // userName field.
                            sqlCommand.CommandText = "SET NOCOUNT ON; INSERT INTO CARDS_POS_HISTORY(ID_CARD,CARD_NUMBER,CARD_IDENTIFICATION,ID_CUSTOMER,CUSTOMER_NAME,ID_DEVICE,DESCRIPTION_DEVICE,OPERATION,VALUE,ID_USER,USERNAME,[TIMESTAMP])" +
                                "VALUES(" + sIDCard + "," + cardNumber.ToString() + "," + sCardIdentification + "," +
                                sIDCustomer + ",'" + Conversion.StrToSQL(customerName) + "'," + idDevice.ToString() + ",'" +
                                Conversion.StrToSQL(deviceName) + "'," + ((int)operation).ToString() + "," +
                                Conversion.FloatToSQL(_value) + "," + sIDUser + ",'" + Conversion.StrToSQL(userName) + "',GETDATE())SELECT SCOPE_IDENTITY() AS ANAID;";

                            id = Convert.ToInt32(sqlCommand.ExecuteScalar());

                            if (traceActive)
                            {
                                SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.New, sqlCommand.CommandText, "New record ID = " + id.ToString() +
                                    " " + GetSaveChangesTraceNotes(true));
                            }

                            // The timestamp is read back because the server assigned it, so the
                            // object now holds the stored value.
                            sqlCommand.CommandText = "SELECT TIMESTAMP FROM CARDS_POS_HISTORY WHERE ID=" + id.ToString();
                            timeStamp = Convert.ToDateTime(sqlCommand.ExecuteScalar(), Static.BIG.ITCultureInfo());

                            usernameEdit = CurrentUsernameEdit;
                        }
                        blResult = true;
                    }
                    else
                    {
                        // An empty diff means nothing changed. In that case no UPDATE runs, yet
                        // the result is still true.
                        string sNotesTrace = GetSaveChangesTraceNotes();

                        if (sNotesTrace.Length > 0)
                        {
                            // Unlike the insert, the update writes CurrentUsernameEdit into
                            // USERNAME and resets TIMESTAMP to server time. The row is chosen by
                            // the ID property.
                            sqlCommand.CommandText = "UPDATE CARDS_POS_HISTORY SET ID_CARD = " + sIDCard + ", CARD_NUMBER = " + cardNumber.ToString() +", CARD_IDENTIFICATION = " +
                                sCardIdentification + ", ID_CUSTOMER = " + sIDCustomer + ", CUSTOMER_NAME = '" + Conversion.StrToSQL(customerName) + "', ID_DEVICE = " + idDevice.ToString() + ", DESCRIPTION_DEVICE = '" +
                                Conversion.StrToSQL(deviceName) + "',OPERATION=" + ((int)operation).ToString() + ",VALUE=" + Conversion.FloatToSQL(_value) +
                                ",ID_USER=" + sIDUser + ", USERNAME = '" + Conversion.StrToSQL(CurrentUsernameEdit) + "', [TIMESTAMP] = GETDATE() WHERE ID=" + ID.ToString() + ";";

                            // Success means at least one row was affected. If no row matches the
                            // id, the result is false.
                            blResult = sqlCommand.ExecuteNonQuery() > 0;

                            if (traceActive)
                            {
                                // The modify trace is written even when the update affected no
                                // rows.
                                SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Modify, sqlCommand.CommandText, sNotesTrace);
                            }

                            if (blResult)
                            {
                                sqlCommand.CommandText = "SELECT TIMESTAMP FROM CARDS_POS_HISTORY WHERE ID=" + id.ToString();
                                timeStamp = Convert.ToDateTime(sqlCommand.ExecuteScalar(), Static.BIG.ITCultureInfo());

                                usernameEdit = CurrentUsernameEdit;

                                blResult = true;
                            }
                        }
                        else
                        {
                            blResult = true;
                        }
                    }

                    // Takes a new snapshot after an insert, after a skipped duplicate, and after
                    // an update, whether or not the update succeeded.
                    UpdatePreviousValues();
                }                
            }
            catch (Exception ex)
            {
                // On any exception, the message is logged when a logger is present, passed back
                // through ExceptionMessage, and the method returns false.
                if (bigLogger != null)
                {
                    bigLogger.Log(99, GetType().Name, "SaveChanges", ex.Message);
                }
                ExceptionMessage = ex.Message;
                blResult = false;
            }
            finally
            {
                // The connection is closed whenever it is not already closed, including after Open
                // fails partway.
                if (sqlConnection != null)
                {
                    if (sqlConnection.State != ConnectionState.Closed)
                    {
                        sqlConnection.Close();
                    }
                }
            }

            return blResult;
        }
        /// <summary>
        /// Deletes by id without checking how many rows were affected, so a missing row still
        /// returns true. Setting id to -1 afterwards makes a later SaveChanges insert a new row.
        /// Errors are logged but not passed back to the caller, and the result is false.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool blResult = false;
            SqlConnection sqlConnection = new SqlConnection();

            try
            {
                sqlConnection.ConnectionString = connectionString;

                SqlCommand sqlCommand = new SqlCommand();
                sqlCommand.Connection = sqlConnection;
                sqlCommand.CommandType = CommandType.Text;

                sqlConnection.Open();

                sqlCommand.CommandText = "DELETE FROM CARDS_POS_HISTORY WHERE ID=" + id.ToString();

                sqlCommand.ExecuteNonQuery();

                if (traceActive)
                {
                    // The removal trace lists every field, because bTraceAll is true, so the note
                    // keeps a full record of the deleted row.
                    SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.Remove, sqlCommand.CommandText, "Removed record ID = " + id.ToString() +
                        " " + GetSaveChangesTraceNotes(true));
                }

                id = -1;

                blResult = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99, GetType().Name, "Delete", ex.Message);
                }
                blResult = false;
            }
            finally
            {
                if (sqlConnection != null)
                {
                    if (sqlConnection.State != ConnectionState.Closed)
                    {
                        sqlConnection.Close();
                    }
                }
            }

            return blResult;
        }
    }
}
