/*
 * Holds one PAYMENT_ENTITIES row in memory as plain fields, writes it back as SQL text built by
 * hand, and records an audit trace of each write through members of the base class. A matching set
 * of previous_ fields holds the values as they were at the last successful save.
 * GetSaveChangesTraceNotes compares each traced field with its snapshot, and SaveChanges uses that
 * comparison to decide whether an UPDATE is sent at all. When id is -1, SaveChanges inserts and
 * keeps the identity the server returns; any other value updates the row whose ID matches. Values
 * set without a following UpdatePreviousValues call count as changes on the next save.
 */
using BIG.Shared.Classes;
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.Diagnostics;
using BIG.Static.Enum;
using BIG.Static;

namespace BIG.Database.Classes
{

    /// <summary>
    /// ClassInterfaceType.None generates no class interface, so COM clients reach this object only
    /// through the interfaces it implements, such as IBIGPaymentsEntitiesDB.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class BIGPaymentsEntitiesDB : BIGAbstractClassDB, IBIGPaymentsEntitiesDB
    {
        private int idAddress = 0;
        private int idEnvironment = 0;
        private int idPaymentProfile = 0;
        /// <summary>
        /// thousandths, percentage and the two fraction strings are stored and traced side by side,
        /// and nothing in this class derives one from another.
        /// </summary>
        private double thousandths = 0;
        private double percentage = 0;
        /// <summary>
        /// counterKind, unitPrice, the four discounts, instanceguid and address live only in memory
        /// here: SaveChanges neither writes nor traces them, and UpdatePreviousValues does not
        /// snapshot them.
        /// </summary>
        private AddressesCounterKind counterKind = AddressesCounterKind.NONE;
        private double unitPrice = 0;
        private double discount1 = 0;
        private double discount2 = 0;
        private double discount3 = 0;
        private double discount4 = 0;
        private string description = "";
        private string numeratorpercentage = "";
        private string denominatorpercentage = "";
        /// <summary>
        /// With the default of -1, SaveChanges writes -1 to IDUSER because the value is appended as
        /// a raw number.
        /// </summary>
        private int idUser = -1;
        private string instanceguid = "";
        private string address = "";



        /// <summary>
        /// Snapshot of the values at the last save, each paired with the field of the same name.
        /// Exactly these nine are compared when building trace notes.
        /// </summary>
        private string previous_description = "";
        private int previous_idAddress = 0;
        private int previous_idEnvironment = 0;
        private int previous_idPaymentProfile = 0;
        private double previous_thousandths = 0;
        private double previous_percentage = 0;
        private string previous_numeratorpercentage = "";
        private string previous_denominatorpercentage = "";
        private int previous_iduser = -1;

        public AddressesCounterKind CounterKind { get => counterKind; set => counterKind = value; }
        public string InstanceGUID { get => instanceguid; set => instanceguid = value; }
        public string Address { get => address; set => address = value; }
        public double UnitPrice { get => unitPrice; set => unitPrice = value; }
        public double Discount1 { get => discount1; set => discount1 = value; }
        public double Discount2 { get => discount2; set => discount2 = value; }
        public double Discount3 { get => discount3; set => discount3 = value; }
        public double Discount4 { get => discount4; set => discount4 = value; }
        public string Description { get => description; set => description = value; }
        public int IdAddress { get => idAddress; set => idAddress = value; }
        public int IdEnvironment { get => idEnvironment; set => idEnvironment = value; }
        public int IdPaymentProfile { get => idPaymentProfile; set => idPaymentProfile = value; }
        public double Thousandths { get => thousandths; set => thousandths = value; }
        public double Percentage { get => percentage; set => percentage = value; }
        public string NumeratorPercentage { get => numeratorpercentage; set => numeratorpercentage = value; }
        public string DenominatorPercentage { get => denominatorpercentage; set => denominatorpercentage = value; }
        public int IDUser { get=> idUser; set => idUser = value; }
        /// <summary>
        /// Only some snapshot fields have properties. previous_percentage, the two fraction strings
        /// and previous_iduser change only through UpdatePreviousValues.
        /// </summary>
        public string Previous_Description { get => previous_description; set => previous_description = value; }
        public int Previous_IdAddress { get => previous_idAddress; set => previous_idAddress = value; }
        public int Previous_IdEnvironment { get => previous_idEnvironment; set => previous_idEnvironment = value; }
        public int Previous_IdPaymentProfile { get => previous_idPaymentProfile; set => previous_idPaymentProfile = value; }
        public double Previous_Thousandths { get => previous_thousandths; set => previous_thousandths = value; }

        /// <summary>
        /// Initilize the class
        /// </summary>
        public BIGPaymentsEntitiesDB(): base() { }

        /// <summary>
        /// Initilize the class
        /// </summary>
        public BIGPaymentsEntitiesDB(string DBConnectionString, bool TraceActive):
            base(DBConnectionString, TraceActive)
        { }


        /// <summary>
        /// Initilize the class
        /// </summary>
        public BIGPaymentsEntitiesDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive):
            base(ref BIGLogger, DBConnectionString, TraceActive)
        { }

        /// <summary>
        /// Update PreviousValues to SetTraceDetails form detect changes when save changes
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // Copies each traced field into its snapshot. A traced field missing from this list
            // would be reported as changed on every later save.
            previous_description = description;
            previous_idAddress = idAddress;
            previous_idEnvironment = idEnvironment;
            previous_idPaymentProfile = idPaymentProfile;
            previous_percentage = percentage;
            previous_numeratorpercentage = numeratorpercentage;
            previous_denominatorpercentage = denominatorpercentage;
            previous_thousandths = thousandths;
            previous_iduser = idUser;
        }


        /// <summary>
        /// Get a Text binnacle
        /// of change(s), for save to trace
        /// </summary>
        /// <returns>Get changes Text for save to trace</returns>
        protected override string GetSaveChangesTraceNotes()
        {
            // Changed-fields-only form, used by SaveChanges before an update. An empty result
            // means nothing differs, and the UPDATE is skipped.
            return GetSaveChangesTraceNotes(false);
        }


        /// <summary>
        /// Get a Text binnacle
        /// of change(s), for save to trace
        /// </summary>
        /// <returns>Get changes Text for save to trace</returns>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            // Starts empty, so when nothing differs and bTraceAll is false the caller gets a
            // zero-length string and tests it with Length.
            string Result = "";

            try
            {

                // With bTraceAll true every pair is appended whether or not it changed, which lets
                // the insert and delete traces record the whole row. Otherwise only differing
                // pairs are appended, in this fixed order.
                if (bTraceAll || previous_description != description)
                    AddDifferenceToTraceNote("DESCRIPTION", previous_description, description, ref Result);


                if (bTraceAll || previous_idAddress != idAddress)
                    AddDifferenceToTraceNote("ID_ADDRESS", previous_idAddress, idAddress, ref Result);


                if (bTraceAll || previous_idEnvironment != idEnvironment)
                    AddDifferenceToTraceNote("ID_ENVIRONMENT", previous_idEnvironment, idEnvironment, ref Result);


                if (bTraceAll || previous_idPaymentProfile != idPaymentProfile)
                    AddDifferenceToTraceNote("ID_PAYMENT_PROFILE", previous_idPaymentProfile, idPaymentProfile, ref Result);


                // Doubles are compared with exact !=, so any difference at all, however small,
                // counts as a change and triggers an UPDATE.
                if (bTraceAll || previous_percentage != percentage)
                    AddDifferenceToTraceNote("PERCENTAGE", previous_percentage, percentage, ref Result);

                if (bTraceAll || previous_denominatorpercentage != denominatorpercentage)
                    AddDifferenceToTraceNote("DENOMINATORPERCENTAGE", previous_denominatorpercentage, denominatorpercentage, ref Result);

                if (bTraceAll || previous_numeratorpercentage != numeratorpercentage)
                    AddDifferenceToTraceNote("NUMERATORPERCENTAGE", previous_numeratorpercentage, numeratorpercentage, ref Result);


                if (bTraceAll || previous_thousandths != thousandths)
                    AddDifferenceToTraceNote("THOUSANDTHS", previous_thousandths, thousandths, ref Result);

                if (bTraceAll || previous_iduser != idUser)
                    AddDifferenceToTraceNote("IDUSER", previous_iduser, idUser, ref Result);


            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, and whatever part of the note was built
                // before the failure is still returned.
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }

            return Result;
        }


        /// <summary>
        /// Inicilize fields to save the Trace detail
        /// </summary>
        protected override void SetTraceDetails()
        {
            // Fixed classification attached to every trace this class writes, whether insert,
            // update or delete.
            traceArea = Static.Enum.BlackBox.Area.SISTEMA;
            traceSection = Static.Enum.BlackBox.Section.ADMINISTRAR_COBROS;
            traceCategory = Static.Enum.BlackBox.Category.NONE;
            traceSubCategory = Static.Enum.BlackBox.SubCategory.NONE;
            traceObject = "PAYMENT ENTITIES";
        }


        /// <summary>
        /// Return a text with most relevant trace data, usefull to save key information with the trace record
        /// If the all fild concatenation of key filds is usefull return null;
        /// </summary>
        /// <returns>Text keywords</returns>
        protected override string GetTraceKeywords()
        {
            // The description is the keyword stored with each trace record, so an empty
            // description leaves the keywords empty.
            return description;
        }


        /// <summary>
        /// Save the object changes to the DBMS
        /// </summary>
        /// <param name="CurrentUsernameEdit">User Name (for Security issues)</param>
        /// <param name="ExceptionMessage">In case of error with the DBMS, throw a msg of exception</param>
        /// <returns>Return true if the object is saved successfully</returns>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            // Stays false unless a branch finishes. Any exception inside the try keeps it false
            // and copies the message into ExceptionMessage.
            bool Result = false;
            // Created outside the try so the finally block can see it and close it on every path,
            // including failures in Open.
            SqlConnection cnn = new SqlConnection();

            ExceptionMessage = "";

            try
            {
                cnn.ConnectionString = connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cnn;
                cmd.CommandType = System.Data.CommandType.Text;
                cnn.Open();

                // An id of -1 selects the insert branch. Any other value goes to the update
                // branch, which filters on this.ID.
                if (id == -1)
                { //Insert
                    // SET NOCOUNT ON suppresses the row-count message, and the trailing SELECT
                    // SCOPE_IDENTITY() returns the new identity as the single scalar that
                    // ExecuteScalar reads. Strings pass through Conversion.StrToSQL inside quotes,
                    // and doubles through Conversion.FloatToSQL.
                    cmd.CommandText = "SET NOCOUNT ON; " +
                        "INSERT INTO PAYMENT_ENTITIES" +
                        "(DESCRIPTION, ID_ADDRESS, ID_ENVIRONMENT, ID_PAYMENT_PROFILE, THOUSANDTHS, PERCENTAGE, NUMERATORPERCENTAGE, DENOMINATORPERCENTAGE, IDUSER) " +
                        " VALUES(" +
                        "'" + Conversion.StrToSQL(description) + "'," +
                        Convert.ToInt32(idAddress).ToString() + "," +
                        Convert.ToInt32(idEnvironment).ToString() + "," +
                        Convert.ToInt32(idPaymentProfile).ToString() + "," +
                        Conversion.FloatToSQL(thousandths) + "," +
                        Conversion.FloatToSQL(percentage) + ", " +
                        "'" + Conversion.StrToSQL(numeratorpercentage) + "', " +
                        "'" + Conversion.StrToSQL(denominatorpercentage) + "', " +
                        idUser.ToString() +
                        "); SELECT SCOPE_IDENTITY() AS ANAID;";
                    // SCOPE_IDENTITY yields a decimal, and Convert.ToInt32 turns it into id. For
                    // example, identity 57 leaves id = 57, so the next SaveChanges on this object
                    // takes the update branch.
                    id = Convert.ToInt32(cmd.ExecuteScalar());

                    // Uses bTraceAll=true because the snapshot still holds the values from before
                    // the insert, so a diff would leave out any field that matches its default.
                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.INSERT,
                            cmd.CommandText, "New record ID = " + id.ToString() + " " + GetSaveChangesTraceNotes(true));


                    // Set only after the INSERT and its trace have run without throwing.
                    timeStamp = DateTime.Now;
                    usernameEdit = CurrentUsernameEdit;

                    Result = true;
                }
                else
                {
                    // Worked out before the UPDATE is built, so an object with no changes sends no
                    // statement to the server.
                    string traceNote = GetSaveChangesTraceNotes();
                    // A non-empty note means at least one traced field differs. Every column is
                    // rewritten, not only the changed ones.
                    if (traceNote.Length > 0)
                    {
                        //Update

                        cmd.CommandText = "UPDATE PAYMENT_ENTITIES " +
                        "SET " +
                        "DESCRIPTION = '" + Conversion.StrToSQL(description) + "'" +
                        ", ID_ADDRESS = " + Convert.ToInt32(IdAddress).ToString() +
                        ", ID_ENVIRONMENT = " + Convert.ToInt32(idEnvironment).ToString() +
                        ", ID_PAYMENT_PROFILE = " + Convert.ToInt32(idPaymentProfile).ToString() +
                        ", THOUSANDTHS = " + Conversion.FloatToSQL(thousandths) +
                        ", PERCENTAGE = " + Conversion.FloatToSQL(percentage) +
                        ",  NUMERATORPERCENTAGE = '" + Conversion.StrToSQL(numeratorpercentage) + "'" +
                        ",  DENOMINATORPERCENTAGE = '" + Conversion.StrToSQL(denominatorpercentage) + "'" +
                        ",  IDUSER = " + idUser.ToString() +
                        " WHERE ID=" + this.ID.ToString() + ";";

                        // True only if at least one row matched this.ID. When zero rows match, the
                        // method returns false, yet the snapshot below is still refreshed.
                        Result = cmd.ExecuteNonQuery() > 0;

                        // The trace is written whether or not any row was affected, and it uses
                        // the changed-fields note computed earlier.
                        if (traceActive)
                            SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.UPDATE, cmd.CommandText, traceNote);

                        if (Result)
                        {
                            timeStamp = DateTime.Now;
                            usernameEdit = CurrentUsernameEdit;

                            Result = true;
                        }
                    }
                    else
                    { //No se guarda porque no se realizo ningun cambio
                        // Nothing differs from the snapshot, so this counts as success without
                        // contacting the database beyond opening the connection.
                        Result = true;
                    }

                }

                //Refresh the values of previous to new element (Actual).
                UpdatePreviousValues();

            }
            catch (Exception ex)
            {
                // On failure the snapshot refresh inside the try is skipped, so the same
                // differences are found again on the next attempt.
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);

                ExceptionMessage = ex.Message;
                Result = false;
            }
            finally
            {
                // Closes the connection on success and failure alike. The state check avoids
                // closing one that never opened.
                if ((cnn != null) && (cnn.State != System.Data.ConnectionState.Closed))
                    cnn.Close();
            }
            return Result;
        }


        /// <summary>
        /// To Delete the actual objetc.
        /// </summary>
        /// <param name="CurrentUsernameEdit">User Name (for Security issues)</param>
        /// <returns>Return true if the object is deleted successfully</returns>
        public override bool Delete(string CurrentUsernameEdit)
        {
            // Returns true when the DELETE and its trace run without throwing, and false after a
            // logged exception.
            bool Result = false;
            SqlConnection cnn = new SqlConnection();

            try
            {
                cnn.ConnectionString = connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cnn;
                cmd.CommandType = System.Data.CommandType.Text;
                cnn.Open();

                cmd.CommandText = "DELETE FROM PAYMENT_ENTITIES WHERE ID=" + id.ToString();

                // The affected-row count is ignored, so deleting a row that no longer exists still
                // returns true.
                cmd.ExecuteNonQuery();

                // The full-field trace is built from the values still held in memory after the row
                // is gone.
                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.DELETE, cmd.CommandText, "Removed record ID = " + id.ToString() + " " + GetSaveChangesTraceNotes(true));


                // After this, a later SaveChanges on the same object takes the insert branch and
                // creates a new row.
                id = -1; //Invalida la entidad.
                Result = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "Delete", ex.Message);

                // ExceptionMessage is not available here; the message reaches only the logger, if
                // one is set.
                Result = false;
            }
            finally
            {
                if ((cnn != null) && (cnn.State != System.Data.ConnectionState.Closed))
                    cnn.Close();
            }

            return Result;
        }





    }
}
