/*
 * Holds one PAYMENT_NOTE_DETAILS row in memory as numeric and date fields and writes it back with
 * SQL text built through Conversion.FloatToSQL and DateTimeToSQL. Each column has a current field
 * and a previous_ twin: UpdatePreviousValues copies current into previous, and
 * GetSaveChangesTraceNotes compares the pairs. That text decides whether an update runs and also
 * serves as the trace note. SaveChanges inserts when fi is -1 and reads back the new identity;
 * otherwise it rewrites the whole row, but only if some pair differs. Delete removes the row
 * outright and resets fi to -1, and failures are logged when a logger exists and reported as false
 * rather than thrown.
 */
using System;
using System.Data.SqlClient;
using BIG.Static;

namespace BIG.Database.Classes
{
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]         
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGPaymentsNoteDetailsDB : BIGAbstractClassDB, IBIGPaymentsNoteDetailsDB
    {

        #region Properties

        /// <summary>
        /// Current column values. All start at 0 or DateTime.MinValue, and an insert writes those
        /// defaults unchanged for any field the caller leaves alone.
        /// </summary>
        private int idPaymentNote = 0;
        private int idPaymentEntity = 0;
        private double startValue = 0;
        private double endValue = 0;
        private double value =0 ;
        private DateTime startValueDatetime = System.DateTime.MinValue;
        private DateTime endValueDatetime = System.DateTime.MinValue;
        private double childrenValue = 0;
        private double thousandths = 0;
        private double percentage = 0;
        private double unitPrice = 0;
        private double discount1 = 0;
        private double discount2 = 0;
        private double discount3 = 0;
        private double discount4 = 0;
        private double amount = 0;
        private int tempId = 0;

        /// <summary>
        /// Baseline for change detection. Each previous_ field starts at the same default as its
        /// current field, so a fresh object reports no difference until something is set. Setting
        /// only Amount to 12.5 then yields a single AMOUNT entry.
        /// </summary>
        private int previous_idPaymentNote = 0;
        private int previous_idPaymentEntity = 0;
        private double previous_startValue = 0;
        private double previous_endValue = 0;
        private double previous_value= 0;
        private DateTime previous_startValueDatetime = System.DateTime.MinValue;
        private DateTime previous_endValueDatetime = System.DateTime.MinValue;
        private double previous_thousandths = 0;
        /// <summary>
        /// previous_childreValue is the twin of childrenValue; UpdatePreviousValues and the
        /// CHILDRENVALUE check pair them by hand.
        /// </summary>
        private double previous_childreValue = 0;
        private double previous_percentage = 0;
        private double previous_unitPrice = 0;
        private double previous_discount1 = 0;
        private double previous_discount2 = 0;
        private double previous_discount3 = 0;
        private double previous_discount4 = 0;
        private double previous_amount = 0;
        private int previous_tempId = 0;


        // ID PAYMENT NOTE
        public int IdPaymentNote
        {
            get
            {
                return idPaymentNote;
            }
            set
            {
                idPaymentNote = value;
            }
        }

        // ID PAYMENT ENTITY
        public int IdPaymentEntity
        {
            get
            {
                return idPaymentEntity;
            }
            set
            {
                idPaymentEntity = value;
            }
        }

        // START VALUE
        public double StartValue
        {
            get
            {
                return startValue;
            }
            set
            {
                startValue = value;
            }
        }

        // END VALUE
        public double EndValue
        {
            get
            {
                return endValue;
            }
            set
            {
                endValue = value;
            }
        }

        //VALUE
  
        public double Value
        {
            get
            {
                // A getter has no implicit parameter, so value here is the field.
                return value;
            }
            set
            {
                // this.value is the field; the bare value is the setter's implicit parameter,
                // which would otherwise shadow it.
                this.value = value;
            }
        }

        // START VALUE DATETIME
        public DateTime StartValueDatetime
        {
            get
            {
                return startValueDatetime;
            }
            set
            {
                startValueDatetime = value;
            }
        }

        // END VALUE DATETIME
        public DateTime EndValueDatetime
        {
            get
            {
                return endValueDatetime;
            }
            set
            {
                endValueDatetime = value;
            }
        }

        // CHILDRENVALUE
        public double ChildrenValue
        {
            get
            {
                return childrenValue;
            }
            set
            {
                childrenValue = value;
            }
        }

        // THOUSANDTHS
        public double Thousandths
        {
            get
            {
                return thousandths;
            }
            set
            {
                thousandths = value;
            }
        }

        // PERCENTAGE
        public double Percentage
        {
            get
            {
                return percentage;
            }
            set
            {
                percentage = value;
            }
        }

        // UNIT PRICE
        public double UnitPrice
        {
            get
            {
                return unitPrice;
            }
            set
            {
                unitPrice = value;
            }
        }

        // DISCOUNT 1
        public double Discount1
        {
            get
            {
                return discount1;
            }
            set
            {
                discount1 = value;
            }
        }

        // DISCOUNT 2
        public double Discount2
        {
            get
            {
                return discount2;
            }
            set
            {
                discount2 = value;
            }
        }

        // DISCOUNT 3
        public double Discount3
        {
            get
            {
                return discount3;
            }
            set
            {
                discount3 = value;
            }
        }

        // DISCOUNT 4
        public double Discount4
        {
            get
            {
                return discount4;
            }
            set
            {
                discount4 = value;
            }
        }

        // AMOUNT
        public double Amount
        {
            get
            {
                return amount;
            }
            set
            {
                amount = value;
            }
        }

        /// <summary>
        /// Written to TEMP_ID on insert and update and compared like the other fields, so changing
        /// it alone triggers a full UPDATE.
        /// </summary>
        public int TempId
        {
            get
            {
                return tempId;
            }
            set
            {
                tempId = value;
            }
        }


        // PREVIOUS ID PAYMENT NOTE
        public int Previous_IdPaymentNote
        {
            // The Previous_ properties let a caller set the baseline directly. When every one
            // matches its current field, SaveChanges on an existing row sends no SQL and returns
            // true.
            get
            {
                return previous_idPaymentNote;
            }
            set
            {
                previous_idPaymentNote = value;
            }
        }

        // PREVIOUS ID PAYMENT ENTITY
        public int Previous_IdPaymentEntity
        {
            get
            {
                return previous_idPaymentEntity;
            }
            set
            {
                previous_idPaymentEntity = value;
            }
        }

        // PREVIOUS START VALUE
        public double Previous_StartValue
        {
            get
            {
                return previous_startValue;
            }
            set
            {
                previous_startValue = value;
            }
        }

        // PREVIOUS END VALUE
        public double Previous_EndValue
        {
            get
            {
                return previous_endValue;
            }
            set
            {
                previous_endValue = value;
            }
        }

        // PREVIOUS VALUE
        public double Previous_Value
        {
            get
            {
                return previous_value;
            }
            set
            {
                previous_value = value;
            }
        }

        // PREVIOUS START VALUE DATETIME
        public DateTime Previous_StartValueDatetime
        {
            get
            {
                return previous_startValueDatetime;
            }
            set
            {
                previous_startValueDatetime = value;
            }
        }

        // PREVIOUS END VALUE DATETIME
        public DateTime Previous_EndValueDatetime
        {
            get
            {
                return previous_endValueDatetime;
            }
            set
            {
                previous_endValueDatetime = value;
            }
        }

        // PREVIOUS THOUSANDTHS
        public double Previous_Thousandths
        {
            get
            {
                return previous_thousandths;
            }
            set
            {
                previous_thousandths = value;
            }
        }

        // PREVIOUS PERCENTAGE
        public double Previous_Percentage
        {
            get
            {
                return previous_percentage;
            }
            set
            {
                previous_percentage = value;
            }
        }

        // PREVIOUS UNIT PRICE
        public double Previous_UnitPrice
        {
            get
            {
                return previous_unitPrice;
            }
            set
            {
                previous_unitPrice = value;
            }
        }

        // PREVIOUS DISCOUNT 1
        public double Previous_Discount1
        {
            get
            {
                return previous_discount1;
            }
            set
            {
                previous_discount1 = value;
            }
        }

        // PREVIOUS DISCOUNT 2
        public double Previous_Discount2
        {
            get
            {
                return previous_discount2;
            }
            set
            {
                previous_discount2 = value;
            }
        }

        // PREVIOUS DISCOUNT 3
        public double Previous_Discount3
        {
            get
            {
                return previous_discount3;
            }
            set
            {
                previous_discount3 = value;
            }
        }

        // PREVIOUS DISCOUNT 4
        public double Previous_Discount4
        {
            get
            {
                return previous_discount4;
            }
            set
            {
                previous_discount4 = value;
            }
        }

        // PREVIOUS AMOUNT
        public double Previous_Amount
        {
            get
            {
                return previous_amount;
            }
            set
            {
                previous_amount = value;
            }
        }

        public int Previous_TempId
        {
            get
            {
                return previous_tempId;
            }
            set
            {
                previous_tempId = value;
            }
        }
        #endregion

        #region Constructors

        public BIGPaymentsNoteDetailsDB() : base()
        {
        }

        public BIGPaymentsNoteDetailsDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {

        }

        public BIGPaymentsNoteDetailsDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {

        }


        #endregion

        #region Methods




        /// <summary>
        /// Copies each current field into its previous_ twin. SaveChanges calls it after either
        /// branch finishes without an exception, even if the UPDATE matched no row, while Delete
        /// leaves the snapshot as it was.
        /// </summary>
        public override void UpdatePreviousValues()
        {
       
                previous_amount = amount;
                previous_discount1 = discount1;
                previous_discount2 = discount2;
                previous_discount3 = discount3;
                previous_discount4 = discount4;
                previous_endValue = endValue;
                previous_value= value;
                previous_endValueDatetime = endValueDatetime;
                previous_idPaymentEntity = idPaymentEntity;
                previous_idPaymentNote = idPaymentNote;
                previous_percentage = percentage;
                previous_startValue = startValue;
                previous_startValueDatetime = startValueDatetime;
                previous_thousandths = thousandths;
                previous_unitPrice = unitPrice;
                previous_tempId = tempId;
                previous_childreValue = childrenValue;
           
        }

        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Calls AddDifferenceToTraceNote once for each pair that differs, or for every field when
        /// bTraceAll is true, as the insert and delete traces ask. SaveChanges uses the text only
        /// to test for emptiness and as the trace note, so the order and labels here affect only
        /// the trace. An exception is logged and the text built so far is returned.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string traceNotes = "";

            try
            {

                // AMOUNT
                if (bTraceAll || previous_amount != amount)
                {
                    // Doubles are compared exactly, so a value recomputed to differ only in its
                    // last bit counts as changed. A NaN field is always reported, because NaN !=
                    // NaN is true.
                    AddDifferenceToTraceNote("AMOUNT", previous_amount, amount, ref traceNotes);
                }

                // DISCOUNT1
                if (bTraceAll || previous_discount1 != discount1)
                {
                    AddDifferenceToTraceNote("DISCOUNT1", previous_discount1, discount1, ref traceNotes);
                }

                // DISCOUNT2
                if (bTraceAll || previous_discount2 != discount2)
                {
                    AddDifferenceToTraceNote("DISCOUNT2", previous_discount2, discount2, ref traceNotes);
                }

                // DISCOUNT3
                if (bTraceAll || previous_discount3 != discount3)
                {
                    AddDifferenceToTraceNote("DISCOUNT3", previous_discount3, discount3, ref traceNotes);
                }

                // DISCOUNT4
                if (bTraceAll || previous_discount4 != discount4)
                {
                    AddDifferenceToTraceNote("DISCOUNT4", previous_discount4, discount4, ref traceNotes);
                }

                // END VALUE
                if (bTraceAll || previous_endValue != endValue)
                {
                    AddDifferenceToTraceNote("END_VALUE", previous_endValue, endValue, ref traceNotes);
                }

                // VALUE
                if (bTraceAll || previous_value != value)
                {
                    AddDifferenceToTraceNote("VALUE", previous_value, value, ref traceNotes);
                }

                // END VALUE DATETIME
                if (bTraceAll || previous_endValueDatetime != endValueDatetime)
                {
                    // DateTime inequality compares ticks and ignores Kind. The same tick count
                    // marked Local and Utc is no change, while any tick difference is.
                    AddDifferenceToTraceNote("END_VALUE_DATETIME", previous_endValueDatetime, endValueDatetime, ref traceNotes);
                }

                // START VALUE
                if (bTraceAll || previous_startValue != startValue)
                {
                    AddDifferenceToTraceNote("START_VALUE", previous_startValue, startValue, ref traceNotes);
                }

                // START VALUE DATETIME
                if (bTraceAll || previous_startValueDatetime != startValueDatetime)
                {
                    AddDifferenceToTraceNote("START_VALUE_DATETIME", previous_startValueDatetime, startValueDatetime, ref traceNotes);
                }

                // ID PAYMENT ENTITY
                if (bTraceAll || previous_idPaymentEntity != idPaymentEntity)
                {
                    AddDifferenceToTraceNote("ID_PAYMENT_ENTITY", previous_idPaymentEntity, idPaymentEntity, ref traceNotes);
                }

                // ID PAYMENT NOTE
                if (bTraceAll || previous_idPaymentNote != idPaymentNote)
                {
                    AddDifferenceToTraceNote("ID_PAYMENT_NOTE", previous_idPaymentNote, idPaymentNote, ref traceNotes);
                }

                // PERCENTAGE
                if (bTraceAll || previous_percentage != percentage)
                {
                    AddDifferenceToTraceNote("PERCENTAGE", previous_percentage, percentage, ref traceNotes);
                }

                // THOUSANDTHS
                if (bTraceAll || previous_thousandths != thousandths)
                {
                    AddDifferenceToTraceNote("THOUSANDTHS", previous_thousandths, thousandths, ref traceNotes);
                }


                // UNIT PRICE
                if (bTraceAll || previous_unitPrice != unitPrice)
                {
                    AddDifferenceToTraceNote("UNIT_PRICE", previous_unitPrice, unitPrice, ref traceNotes);
                }

                // TEMP ID
                if (bTraceAll || previous_tempId != tempId)
                {
                    AddDifferenceToTraceNote("TEMP_ID", previous_tempId, tempId, ref traceNotes);
                }

                // CHILDREN VALUE
                if (bTraceAll || previous_childreValue != childrenValue)
                {
                    // Labels are trace text and need not match column names: the label here is
                    // CHILDRENVALUE, while the SQL writes CHILDREN_VALUE.
                    AddDifferenceToTraceNote("CHILDRENVALUE", previous_childreValue, childrenValue, ref traceNotes);
                }
            }
            catch (Exception ex)
            {
                // Logging happens only when a logger was supplied; either way the exception stops
                // here and the partial notes are returned.
                if (bigLogger != null)
                {
                    bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
                }
            }

            return traceNotes;
        }

        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.AdmonGeneral;
            // The area matches the lamp class, but the section is PAYMENT_ENTITIES and no category
            // or subcategory is set.
            traceSection = BIG.Static.Enum.BlackBox.Section.PAYMENT_ENTITIES;
            traceCategory = BIG.Static.Enum.BlackBox.Category.None;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.None;
            fj = "PAYMENT NOTE DETAILS";
        }

        protected override string GetTraceKeywords()
        {
            // Returns an empty string for every object, so no field of the row is offered as a
            // keyword.
            return "";
        }

        /// <summary>
        /// Returns true in three cases: after an insert, after an UPDATE that matched at least one
        /// row, or when no pair differs. An exception is logged, copied into ExceptionMessage and
        /// turned into false. No node or other follow-up work runs after the SQL, so success rests
        /// on the SQL alone.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bRes = false;
            SqlConnection con = new SqlConnection();

            ExceptionMessage = "";

            try
            {

                con.ConnectionString = connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = con;
                cmd.CommandType = System.Data.CommandType.Text;
                con.Open();

                // When fi is -1 the insert runs. The VALUES list must keep the column list's
                // order: CHILDREN_VALUE is the eighth column and childrenValue the eighth value.
                // The batch ends with SELECT SCOPE_IDENTITY, which is what ExecuteScalar returns.
                if (fi == -1)
                {
                    // INSERT
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO PAYMENT_NOTE_DETAILS (ID_PAYMENT_NOTE, ID_PAYMENT_ENTITY, START_VALUE, END_VALUE, VALUE, START_VALUE_DATETIME, END_VALUE_DATETIME, CHILDREN_VALUE,  THOUSANDTHS, PERCENTAGE, UNIT_PRICE, DISCOUNT_1, DISCOUNT_2, DISCOUNT_3, DISCOUNT_4, AMOUNT, TEMP_ID) " +
                        " VALUES(" + Convert.ToInt32(IdPaymentNote).ToString() + ", " +
                                     Convert.ToInt32(idPaymentEntity).ToString() + ", " +
                                     Conversion.FloatToSQL(startValue) + ", " +
                                     Conversion.FloatToSQL(endValue) + "," +
                                     Conversion.FloatToSQL(value) + "," +
                                     Conversion.DateTimeToSQL(startValueDatetime) + ", " +  
                                     Conversion.DateTimeToSQL(endValueDatetime) + ", " +
                                     Conversion.FloatToSQL(childrenValue) + ", " +
                                     Conversion.FloatToSQL(thousandths) + "," +
                                     Conversion.FloatToSQL(percentage) + "," +
                                     Conversion.FloatToSQL(unitPrice) + "," +
                                     Conversion.FloatToSQL(discount1) + "," +
                                     Conversion.FloatToSQL(discount2) + "," +
                                     Conversion.FloatToSQL(discount3) + "," +
                                     Conversion.FloatToSQL(discount4) + "," +
                                     Conversion.FloatToSQL(amount) + ", " +
                                     Convert.ToInt32(tempId).ToString() + "); SELECT SCOPE_IDENTITY() AS ANAID;";

                    // SCOPE_IDENTITY comes back as a decimal, and Convert.ToInt32 turns it into an
                    // int. Storing it in fi sends a later SaveChanges on this object down the
                    // update path.
                    fi = Convert.ToInt32(cmd.ExecuteScalar());

                    //Trace
                    if (traceActive)
                    {
                        // With true every field is listed, since the previous_ values do not
                        // describe a row that did not exist before.
                        SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Add, cmd.CommandText, "New record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                    }

                    // Neither the INSERT nor the UPDATE writes a username or timestamp column.
                    // These fields are set only in memory, from the local clock.
                    timeStamp = DateTime.Now;
                    usernameEdit = CurrentUsernameEdit;
                    bRes = true;
                }
                else
                {
                    // Any differing pair, even one only in TempId or a date, makes the UPDATE
                    // rewrite every column rather than just the changed ones.
                    string sTraceNotes = GetSaveChangesTraceNotes();

                    if (sTraceNotes.Length > 0)
                    {
                        // UPDATE
                        cmd.CommandText = "UPDATE PAYMENT_NOTE_DETAILS SET " +
                           " ID_PAYMENT_NOTE = " + Convert.ToInt32(IdPaymentNote).ToString() +
                           ", ID_PAYMENT_ENTITY  = " + Convert.ToInt32(idPaymentEntity).ToString() +
                           ", START_VALUE  = " + Conversion.FloatToSQL(startValue) +
                           " , END_VALUE = " + Conversion.FloatToSQL(endValue) +
                           ", VALUE  = " + Conversion.FloatToSQL(value) +
                           ", START_VALUE_DATETIME = " + Conversion.DateTimeToSQL(startValueDatetime) +
                           ", END_VALUE_DATETIME  = " + Conversion.DateTimeToSQL(endValueDatetime) +
                           ",  THOUSANDTHS = " + Conversion.FloatToSQL(thousandths) +
                           " , PERCENTAGE = " + Conversion.FloatToSQL(percentage) +
                           ", UNIT_PRICE = " + Conversion.FloatToSQL(unitPrice) +
                           ", DISCOUNT_1 = " + Conversion.FloatToSQL(discount1) +
                           ", DISCOUNT_2 = " + Conversion.FloatToSQL(discount2) +
                           ", DISCOUNT_3 = " + Conversion.FloatToSQL(discount3) +
                           ", DISCOUNT_4 = " + Conversion.FloatToSQL(discount4) +
                           ", AMOUNT = " + Conversion.FloatToSQL(amount) +
                           ", TEMP_ID = " + Convert.ToInt32(tempId).ToString() +
                           ", CHILDREN_VALUE = " + Conversion.FloatToSQL(childrenValue) +
                           " WHERE ID=" + ID.ToString() + ";";

                        // True only when the UPDATE matched at least one row; zero rows returns
                        // false.
                        bRes = cmd.ExecuteNonQuery() > 0;

                        //Trace
                        if (traceActive)
                        {
                            SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Modify, cmd.CommandText, sTraceNotes);
                        }

                        if (bRes)
                        {
                            // Set only when a row matched, so an UPDATE that matched nothing
                            // leaves the earlier timestamp and editor in memory.
                            timeStamp = DateTime.Now;
                            usernameEdit = CurrentUsernameEdit;
                            bRes = true;
                        }
                    }
                    else
                    {
                        // No critic details has changed
                        bRes = true;
                    }
                }

                // Also runs on the no-change path, where previous already equals current.
                UpdatePreviousValues();

            }
            catch (System.Exception ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                }

                ExceptionMessage = ex.Message;
                bRes = false;
            }
            finally
            {
                // Close runs on every path, including after a failed Open, once the state is not
                // Closed.
                if (con != null && con.State != System.Data.ConnectionState.Closed)
                {
                    con.Close();
                }
            }

            return bRes;
        }

        /// <summary>
        /// Removes the row with a hard DELETE rather than a flag, traces it with every field
        /// listed, and resets fi to -1. The fields and the snapshot keep their values, so a later
        /// SaveChanges inserts them again as a new row.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bRes = false;
            SqlConnection con = new SqlConnection();

            try
            {

                con.ConnectionString = connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = con;
                cmd.CommandType = System.Data.CommandType.Text;
                con.Open();

                cmd.CommandText = "DELETE FROM PAYMENT_NOTE_DETAILS WHERE ID=" + fi.ToString();
                // The affected-row count is not read, so the method returns true whether or not a
                // row matched.
                cmd.ExecuteNonQuery();


                //Trace
                if (traceActive)
                {
                    // The fields still hold the deleted row's values here, and the full trace note
                    // lists them.
                    SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Delete, cmd.CommandText, "Removed record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                }

                fi = -1;
                bRes = true;



            }
            catch (System.Exception ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99, this.GetType().Name, "Delete", ex.Message);
                }

                bRes = false;
            }
            finally
            {
                if (con != null && con.State != System.Data.ConnectionState.Closed)
                {
                    con.Close();
                }
            }

            return bRes;
        }
        #endregion

    }
}
