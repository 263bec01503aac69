/*
 * Maps one PAYMENT_PROFILES row (description, unit price, four discounts and a keyword) to a
 * COM-visible object that can load, insert, update and delete it. The reader constructor fills the
 * current fields, and UpdatePreviousValues copies them into the previous_ snapshot. SaveChanges
 * inserts when id is -1; otherwise it compares current values with the snapshot and runs an UPDATE
 * only when something differs. The reader constructor does not take a snapshot, so unless
 * UpdatePreviousValues is called after loading, the first save treats every non-default field as
 * changed.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using BIG.Static;

namespace BIG.Database.Classes
{
	/// <summary>
	/// With ClassInterfaceType.None, COM clients reach this class only through
	/// IBIGPaymentProfileDB, because no automatic class interface is generated.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
    public class BIGPaymentProfileDB : BIGAbstractClassDB, IBIGPaymentProfileDB
	{
		public string Description
		{
			get 
            {
				return description;                
			}
			set
			{
				 // Only Description passes incoming values through Conversion.DelphiValueToString;
				 // every other setter stores the value as given.
				 description = Conversion.DelphiValueToString(value);
			}
		}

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
		
		public string Keyword
		{
			get 
            {
				return keyword;				
			}
			set
			{
				keyword = value;
			}
		}
		
		/// <summary>
		/// These are the current values; each keeps its initializer when the matching reader column
		/// is DBNull.
		/// </summary>
		private string description = "";
		private double unitPrice = 0;
		private double discount1 =0 ;
		private double discount2 = 0;
		private double discount3 = 0;
		private double discount4 = 0;
		private string keyword = "";

		// previous
		private string previous_description = "";
		/// <summary>
		/// Along with previous_description above, these hold the values as last loaded or saved,
		/// and GetSaveChangesTraceNotes compares them against the current fields.
		/// </summary>
		private double previous_unitPrice = 0;
		private double previous_discount1 =0 ;
		private double previous_discount2 = 0;
		private double previous_discount3 = 0;
		private double previous_discount4 = 0;
		private string previous_keyword = "";

        /// <summary>
        /// Assigns nothing, so every field keeps its initializer.
        /// </summary>
        public BIGPaymentProfileDB() { }

        /// <summary>
        /// Reads the row the reader is currently positioned on, so the caller must already have
        /// called Read(). A NULL column leaves its default, e.g. NULL DISCOUNT_3 keeps discount3 at
        /// 0. No logger is set here, and the ref reader is not reassigned.
        /// </summary>
        public BIGPaymentProfileDB(string DBConnectionString, bool TraceActive, string UserLanguage, ref SqlDataReader Reader)
        {
            connectionString = DBConnectionString;
            traceActive = TraceActive;

            if (!DBNull.Value.Equals(Reader["ID"])) id = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["DESCRIPTION"])) description = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"]));
            if (!DBNull.Value.Equals(Reader["UNIT_PRICE"])) unitPrice = Conversion.SQLToFloat(Reader["UNIT_PRICE"].ToString());
            if (!DBNull.Value.Equals(Reader["DISCOUNT_1"])) discount1 = Conversion.SQLToFloat(Reader["DISCOUNT_1"].ToString());
            if (!DBNull.Value.Equals(Reader["DISCOUNT_2"])) discount2 = Conversion.SQLToFloat(Reader["DISCOUNT_2"].ToString());
            if (!DBNull.Value.Equals(Reader["DISCOUNT_3"])) discount3 = Conversion.SQLToFloat(Reader["DISCOUNT_3"].ToString());
            if (!DBNull.Value.Equals(Reader["DISCOUNT_4"])) discount4 = Conversion.SQLToFloat(Reader["DISCOUNT_4"].ToString());
            if (!DBNull.Value.Equals(Reader["KEYWORD"])) keyword = Conversion.SQLToStr(Convert.ToString(Reader["KEYWORD"]));
        }

        public BIGPaymentProfileDB(string DBConnectionString, bool TraceActive):base(DBConnectionString, TraceActive) { }

        public BIGPaymentProfileDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive) { }
                
        /// <summary>
        /// Called at the end of a SaveChanges that did not throw. Afterwards
        /// GetSaveChangesTraceNotes(false) returns an empty string until a property changes.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_description = description;
            previous_discount1 = discount1;
            previous_discount2 = discount2;
            previous_discount3 = discount3;
            previous_discount4 = discount4;
            previous_unitPrice = unitPrice;
            previous_keyword = keyword;
        }

        /// <summary>
        /// Reports only the fields that differ from the snapshot, and SaveChanges uses this to
        /// decide whether an UPDATE is needed.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// bTraceAll forces all seven fields into the notes, which the insert and delete traces
        /// use. Doubles are compared exactly, so 0.1+0.2 against a stored 0.3 counts as a change.
        /// On an exception the notes built so far are still returned.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string traceNotes = "";

            try
            {
                if (bTraceAll || previous_description != description) AddDifferenceToTraceNote("DESCRIPTION", previous_description, description, ref traceNotes);
                if (bTraceAll || previous_unitPrice != unitPrice) AddDifferenceToTraceNote("UNIT_PRICE", previous_unitPrice, unitPrice, ref traceNotes);
                if (bTraceAll || previous_discount1 != discount1) AddDifferenceToTraceNote("DISCOUNT1", previous_discount1, discount1, ref traceNotes);
                if (bTraceAll || previous_discount2 != discount2) AddDifferenceToTraceNote("DISCOUNT2", previous_discount2, discount2, ref traceNotes);
                if (bTraceAll || previous_discount3 != discount3) AddDifferenceToTraceNote("DISCOUNT3", previous_discount3, discount3, ref traceNotes);
                if (bTraceAll || previous_discount4 != discount4) AddDifferenceToTraceNote("DISCOUNT4", previous_discount4, discount4, ref traceNotes);
                if (bTraceAll || previous_keyword != keyword) AddDifferenceToTraceNote("KIND", previous_keyword, keyword, ref traceNotes);
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
                }
            }
            return traceNotes;
        }

        /// <summary>
        /// Tags every trace written by SaveTrace with the payment-profile section and the
        /// PAYMENT_PROFILE name.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.BIG_DATABASE;
            traceSection = BIG.Static.Enum.BlackBox.Section.PAYMENTPROFILE;
            traceCategory = BIG.Static.Enum.BlackBox.Category.CATEGORY_UNKNOWN;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.SUBCAT_UNKNOWN;
            dbName = "PAYMENT_PROFILE";
        }

        /// <summary>
        /// The description is the keyword attached to trace entries.
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return description;
        }

        /// <summary>
        /// Delegates with IgnoreTimeStampOnUpdate false.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            return SaveChanges(CurrentUsernameEdit, out ExceptionMessage, false);
        }

        /// <summary>
        /// The exception message is discarded, so callers see only the boolean result.
        /// </summary>
        public bool SaveChanges(string CurrentUsernameEdit, bool IgnoreTimeStampOnUpdate = false)
        {
            string exceptionMessage;
            return SaveChanges(CurrentUsernameEdit, out exceptionMessage, IgnoreTimeStampOnUpdate);
        }

        public bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage, bool IgnoreTimeStampOnUpdate = false)
        {
            SqlCommand command;
            // The connection is closed in the finally block whether the save succeeds or throws.
            SqlConnection conn = new SqlConnection();
            ExceptionMessage = "";
            bool bResult = false;

            try
            {
                conn.ConnectionString = connectionString;
                command = new SqlCommand();
                command.Connection = conn;
                command.CommandType = System.Data.CommandType.Text;
                conn.Open();

                // An id of -1 marks a record that has not been stored yet.
                if (id == -1)
                {
                    // Text columns are sent as parameters, while the numeric values are formatted
                    // into the SQL by Conversion.FloatToSQL. The appended SELECT SCOPE_IDENTITY()
                    // returns the identity this insert generated.
                    command.CommandText = "SET NOCOUNT ON; INSERT INTO PAYMENT_PROFILES(DESCRIPTION, UNIT_PRICE, DISCOUNT_1, DISCOUNT_2, DISCOUNT_3, DISCOUNT_4, KEYWORD) " +
                                                "VALUES(@DESCRIPTION, " + Conversion.FloatToSQL(unitPrice) + "," + Conversion.FloatToSQL(discount1) + "," + Conversion.FloatToSQL(discount2) + "," + Conversion.FloatToSQL(discount3) + "," +
                                                            Conversion.FloatToSQL(discount4) + ", @KEYWORD);";
                    command.CommandText += " SELECT SCOPE_IDENTITY() AS ANAID;";
                    // A null string is sent as an empty string, so the column receives '' rather
                    // than NULL.
                    command.Parameters.AddWithValue("@DESCRIPTION", description ?? "");
                    command.Parameters.AddWithValue("@KEYWORD", keyword ?? "");

                    // If the insert throws, control goes to the catch block before this
                    // assignment, so id stays -1 and a retry inserts again.
                    id = Convert.ToInt32(command.ExecuteScalar());
                    // The trace lists every field because an insert has no meaningful previous
                    // state to compare against.
                    if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.ACTION_ADD, command.CommandText, "New record ID = " + id + " " + GetSaveChangesTraceNotes(true));

                    timeStamp = DateTime.Now;
                    usernameEdit = CurrentUsernameEdit;
                    bResult = true;
                }
                else
                {
                    // An empty result means nothing differs from the snapshot. In that case no SQL
                    // runs and the save reports success.
                    string traceNotes = GetSaveChangesTraceNotes();
                    if (traceNotes.Length > 0)
                    {
                        // command
                        command.CommandText = "UPDATE PAYMENT_PROFILES SET DESCRIPTION=@DESCRIPTION," +
                                                        "UNIT_PRICE =" + Conversion.FloatToSQL(unitPrice) + "," +
                                                        "DISCOUNT_1 =" + Conversion.FloatToSQL(discount1) + "," +
                                                        "DISCOUNT_2 =" + Conversion.FloatToSQL(discount2) + "," +
                                                        "DISCOUNT_3 =" + Conversion.FloatToSQL(discount3) + "," +
                                                        "DISCOUNT_4 =" + Conversion.FloatToSQL(Discount4) + "," +
                                                        "KEYWORD =@KEYWORD";
                        command.CommandText += " WHERE ID=" + ID + ";";
                        command.Parameters.AddWithValue("@DESCRIPTION", description ?? "");
                        command.Parameters.AddWithValue("@KEYWORD", keyword ?? "");

                        // Success requires at least one matching row. If the row is gone, the
                        // result is false and timeStamp and usernameEdit are left untouched.
                        bResult = (command.ExecuteNonQuery() > 0 ? true : false);
                        if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.ACTION_MODIFY, command.CommandText, traceNotes);

                        if (bResult)
                        {
                            timeStamp = DateTime.Now;
                            usernameEdit = CurrentUsernameEdit;
                            bResult = true;
                        }

                    }
                    else
                    {
                        bResult = true;
                    }
                }

                // This runs even when the UPDATE matched no row. It is skipped only when an
                // exception occurs, which leaves the edits still marked as changed for the next
                // attempt.
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "SaveChanges", ex.Message);
                }
                // Callers using the out overload get the raw exception text, and the result is
                // false.
                ExceptionMessage = ex.Message;
                bResult = false;
            }
            finally
            {
                // Closes the connection on both the success and the failure paths.
                if (conn != null)
                {
                    if (conn.State != System.Data.ConnectionState.Closed)
                    {
                        conn.Close();
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// The row count from the DELETE is not checked, so the method returns true even if no row
        /// had this id, including when id is -1.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            SqlCommand command;
            SqlConnection conn = new SqlConnection();
            bool bResult = false;

            try
            {
                conn.ConnectionString = connectionString;
                command = new SqlCommand();
                command.Connection = conn;
                command.CommandType = System.Data.CommandType.Text;
                conn.Open();

                command.CommandText = "DELETE FROM PAYMENT_PROFILES WHERE ID=" + id;
                command.ExecuteNonQuery();

                // The trace lists all field values. They are still available because deleting does
                // not clear them.
                if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.ACTION_DELETE, command.CommandText, "Removed record ID = " + id + " " + GetSaveChangesTraceNotes(true));

                // Resetting to -1 means a later SaveChanges inserts these values as a new row.
                ID = -1;
                bResult = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "Delete", ex.Message);
                }
                // Unlike SaveChanges, Delete exposes no exception text. Failure shows only as
                // false, plus the log entry when a logger is present.
                bResult = false;
            }
            finally
            {
                if (conn != null)
                {
                    if (conn.State != System.Data.ConnectionState.Closed)
                    {
                        conn.Close();
                    }
                }
            }
            return bResult;
        }
    }
}
