/*
 * Holds one BLACK_BOX log row and persists it with an insert-or-update flow keyed on fi. Unlike
 * the other classes here, it writes the local timeStamp value instead of GETDATE(). Its UPDATE
 * matches both ID and the snapshot timestamp, so a row whose TIMESTAMP has changed since the last
 * snapshot is left alone and SaveChanges returns false. UpdatePreviousValues refreshes the
 * snapshot after each successful save, and GetSaveChangesTraceNotes compares that snapshot with
 * the current values to decide whether an update runs. Delete removes the row by fi and resets fi
 * to -1.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using BIG.Static.Enum.BlackBox;
using Action = BIG.Static.Enum.BlackBox.Action;

namespace BIG.Database.Classes
{
	/// <summary>
	/// Class as object to manage BLACK_BOX &amp; DB table's records
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class BIGBlackBoxDB: BIGAbstractClassDB, IBIGBlackBoxDB
	{ 
		#region "Private globals and constants"
		
		private String username = "";  
		private String tableName = "";  
		private String queryExecuted = "";  
		private String notes = "";  
		private String keywords = "";  
		/// <summary>
		/// The five enums are written into the SQL text as integer literals; until set they hold
		/// each enum's zero value.
		/// </summary>
		private Static.Enum.BlackBox.Area area;
		private Static.Enum.BlackBox.Section section;
		private Static.Enum.BlackBox.Category category;
		private Static.Enum.BlackBox.SubCategory subcategory;
		private Static.Enum.BlackBox.Action action;

		/// <summary>
		/// Snapshot fields; previous_timestamp also serves as the value the UPDATE's WHERE clause
		/// tests, so it must hold what is stored in the row.
		/// </summary>
		private Int32 previous_id = -1;
		private System.DateTime previous_timestamp = System.DateTime.MinValue;
		private String previous_username = "";
		private String previous_tableName = "";
		private String previous_queryExecuted = "";
		private String previous_notes = "";
		private String previous_keywords = "";
		private Static.Enum.BlackBox.Area previous_area;
		private Static.Enum.BlackBox.Section previous_section;
		private Static.Enum.BlackBox.Category previous_category;
		private Static.Enum.BlackBox.SubCategory previous_subcategory;
		private Static.Enum.BlackBox.Action previous_action;

		#endregion

		#region "Constructors and destructors"

		public BIGBlackBoxDB() : base()
		{
		}

		//*********************** New Instance Management
		public BIGBlackBoxDB(String DBConnectionString, Boolean TraceActive) : base(DBConnectionString, TraceActive) { }
		public BIGBlackBoxDB(ref Logger BIGLogger, String DBConnectionString, Boolean TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive) { }
		
		#endregion

		#region "Properties"

		/// <summary>
		/// Id reads and writes fi directly, so setting it to -1 sends the next SaveChanges down the
		/// insert path.
		/// </summary>
		public Int32 Id
		{
			get { return fi; }
			set { fi = value; }
		}

		public String Username
		{
			get { return username; }
			set { username = value; }
		}

		public Static.Enum.BlackBox.Area Area
		{
			get { return area; }
			set { area = value; }
		}

		public Static.Enum.BlackBox.Section Section
		{
			get { return section; }
			set { section = value; }
		}

		public Static.Enum.BlackBox.Category Category
		{
			get { return category; }
			set { category = value; }
		}

		public Static.Enum.BlackBox.SubCategory Subcategory
		{
			get { return subcategory; }
			set { subcategory = value; }
		}

		public Static.Enum.BlackBox.Action Action
		{
			get { return action; }
			set { action = value; }
		}

		public String TableName
		{
			get { return tableName; }
			set { tableName = value; }
		}

		public String QueryExecuted
		{
			get { return queryExecuted; }
			set { queryExecuted = value; }
		}

		public String Notes
		{
			get { return notes; }
			set { notes = value; }
		}

		public String Keywords
		{
			get { return keywords; }
			set { keywords = value; }
		}

		#endregion

		#region "Internal management"

		/// <summary>
		/// Updates previous_ variables with current to see differences
		/// </summary>
		public override void UpdatePreviousValues()
		{
			// The snapshot includes fi and timeStamp, so a changed id or timestamp alone counts as
			// a difference.
			previous_id = fi;
			previous_timestamp = timeStamp;
			previous_username = username;
			previous_area = area;
			previous_section= section;
			previous_category= category;
			previous_subcategory= subcategory;
			previous_action= action;
			previous_tableName = tableName;
			previous_queryExecuted = queryExecuted;
			previous_notes = notes;
			previous_keywords = keywords;
		}
		
		/// <summary>
		/// Compares previous_ with current variables to generate a list of differences
		/// </summary>
		protected override String GetSaveChangesTraceNotes()
		{
			String TraceNotes = "";

			// Example: right after UpdatePreviousValues every pair matches and notes are empty;
			// changing Notes from "a" to "b" adds one entry for notes and triggers the full
			// UPDATE.
			if (previous_id != fi) { AddDifferenceToTraceNote("id", previous_id, fi, ref TraceNotes); }
			
			if (previous_timestamp != timeStamp) { AddDifferenceToTraceNote("timestamp", previous_timestamp, timeStamp, ref TraceNotes); }
			
			if (previous_username != username) { AddDifferenceToTraceNote("username", previous_username, username, ref TraceNotes); }

			if (previous_area != area) { AddDifferenceToTraceNote("area", previous_area, area, ref TraceNotes); }

			if (previous_section != section) { AddDifferenceToTraceNote("section", previous_section, section, ref TraceNotes); }

			if (previous_category != category) { AddDifferenceToTraceNote("category", previous_category, category, ref TraceNotes); }

			if (previous_subcategory != subcategory) { AddDifferenceToTraceNote("subcategory", previous_subcategory, subcategory, ref TraceNotes); }

			if (previous_action != action) { AddDifferenceToTraceNote("action", previous_action, action, ref TraceNotes); }

			if (previous_tableName != tableName) { AddDifferenceToTraceNote("tableName", previous_tableName, tableName, ref TraceNotes); }

			if (previous_queryExecuted != queryExecuted) { AddDifferenceToTraceNote("queryExecuted", previous_queryExecuted, queryExecuted, ref TraceNotes); }

			if (previous_notes != notes) { AddDifferenceToTraceNote("notes", previous_notes, notes, ref TraceNotes); }

			if (previous_keywords != keywords) { AddDifferenceToTraceNote("keywords", previous_keywords, keywords, ref TraceNotes); }

			return TraceNotes; 
		}

		protected override void SetTraceDetails()
		{
			traceArea = Area.Templates;
			traceSection = Section.Templates_Database;			
			traceCategory = Category.Templates_Database_BIGTableClass;
			traceSubCategory = SubCategory.Templates_Database_NOT_SPECIFIC;
			// This assigns the record's own tableName field, the one exposed by TableName and
			// written to TABLE_NAME, not dbTableName.
			tableName = "BLACK_BOX";
        }
		
		/// <summary>
		/// keywords to include in TRACE
		/// </summary>
		protected override String GetTraceKeywords()
		{
			// Joins the descriptive fields with " - " separators; enums appear by their ToString
			// names and timeStamp in the current culture's default format.
			return username + " - " + timeStamp.ToString() + " - " + area.ToString() + " - " + section.ToString() + " - " + category.ToString() + " - " + subcategory.ToString() + " - " + action.ToString() + " - " + tableName + " - " + notes + " - " + keywords;
		}

		#endregion

		#region "SaveChanges & Delete"

		/// <summary>
		/// Main interface to Save DB record data
		/// </summary>
		/// <param name="CurrentUsernameEdit"></param>
		/// <param name="ExceptionMessage"></param>
		/// <returns></returns>
		public override Boolean SaveChanges(String CurrentUsernameEdit, out String ExceptionMessage)
		{
			Boolean SaveChange = false;
			SqlConnection cnn = new SqlConnection();
			ExceptionMessage = "";

			try
			{
				cnn.ConnectionString = connectionString;
				SqlCommand cmdTmp = new SqlCommand();
				cmdTmp.Connection = cnn;
				cmdTmp.CommandType = CommandType.Text;
				cnn.Open();


				if (fi == -1)  //Insert
				{
					// TIMESTAMP takes the client-side timeStamp converted by
					// Static.Conversion.DateTimeToSQL, and each enum is cast to int and written as
					// a literal, so an Area whose value is 3 appears as 3. SET NOCOUNT ON lets
					// ExecuteScalar return the SCOPE_IDENTITY() value.
					cmdTmp.CommandText = "SET NOCOUNT ON; INSERT INTO BLACK_BOX (USERNAME,TIMESTAMP,AREA,SECTION,CATEGORY,SUBCATEGORY,ACTION,TABLE_NAME,QUERY_EXECUTED,NOTES,KEYWORDS) values (@USERNAME," + Static.Conversion.DateTimeToSQL(timeStamp) + "," + ((int)area).ToString() + "," + ((int)section).ToString() + "," + ((int)category).ToString() + "," + ((int)subcategory).ToString() + "," + ((int)action).ToString() + ",@TABLE_NAME,@QUERY_EXECUTED,@NOTES,@KEYWORDS);SELECT SCOPE_IDENTITY() AS ANAID;";
					AddStringParameters(cmdTmp);
					// The identity arrives as a decimal and becomes the new key in fi.
					fi = Convert.ToInt32(cmdTmp.ExecuteScalar());
					if (traceActive)
					{
						// The trace records CurrentUsernameEdit, while the row itself stores the
						// username field.
						SaveTrace(CurrentUsernameEdit, Action.Insert, cmdTmp.CommandText, "New record ID = " + fi.ToString());
					}
					
					SaveChange = true;
				}
				else
				{
					//Update
					String TraceNotes = GetSaveChangesTraceNotes();

					// No differences means no SQL and a true result.
					if (TraceNotes.Length > 0)
					{
						// The WHERE clause tests the snapshot timestamp, not the new one. Example:
						// snapshot T1 and timeStamp set to T2 gives SET TIMESTAMP = T2 WHERE
						// TIMESTAMP = T1; if the row holds anything else, zero rows change and
						// false is returned.
						String textTimeStamp = "TIMESTAMP=" + Static.Conversion.DateTimeToSQL(previous_timestamp);
						// A snapshot of DateTime.MinValue is read as a row with no timestamp, so
						// the condition becomes TIMESTAMP IS NULL instead of a comparison with a
						// literal.
						if (previous_timestamp == DateTime.MinValue) { textTimeStamp = "TIMESTAMP IS NULL"; }

						cmdTmp.CommandText = "UPDATE BLACK_BOX SET USERNAME = @USERNAME,TIMESTAMP = " + Static.Conversion.DateTimeToSQL(timeStamp) + ",AREA = " + ((int)area).ToString() + ",SECTION = " + ((int)section).ToString() + ",CATEGORY = " + ((int)category).ToString() + ",SUBCATEGORY = " + ((int)subcategory).ToString() + ",ACTION = " + ((int)action).ToString() + ",TABLE_NAME = @TABLE_NAME,QUERY_EXECUTED = @QUERY_EXECUTED,NOTES = @NOTES,KEYWORDS = @KEYWORDS  WHERE " + textTimeStamp + " AND ID=" + ID.ToString();
						AddStringParameters(cmdTmp);
						// On zero affected rows the snapshot is not refreshed, so a retry reuses
						// the same WHERE condition.
						SaveChange = (cmdTmp.ExecuteNonQuery() > 0);

						if (traceActive)
						{
							SaveTrace(CurrentUsernameEdit, Action.Update, cmdTmp.CommandText, TraceNotes);
						}

						if (SaveChange)
						{
							SaveChange = true;
						}
					}
					else
					{ 
						SaveChange = true;
					}
				}

				//Update previous value to enable new check.
				if (SaveChange) { UpdatePreviousValues(); }

			}
			catch (Exception exc)
			{
				// Logged with code 99 and handed back through ExceptionMessage; the snapshot stays
				// untouched.
				if (bigLogger != null) { bigLogger.Log(99, GetType().Name, "SaveChanges", exc.Message); }
				ExceptionMessage = exc.Message;
				SaveChange = false;
			}
			finally
			{
				if (cnn != null)
				{
					// Closed only if it was opened, which also covers the exception path.
					if (cnn.State != 0) { cnn.Close(); }
				}
			}

			return SaveChange;
		}

		/// <summary>
		/// Nulls become empty strings; the enums and the timestamp are not parameters but literals
		/// in the statement text.
		/// </summary>
		private void AddStringParameters(SqlCommand cmd)
		{
			cmd.Parameters.AddWithValue("@USERNAME", username ?? "");
			cmd.Parameters.AddWithValue("@TABLE_NAME", tableName ?? "");
			cmd.Parameters.AddWithValue("@QUERY_EXECUTED", queryExecuted ?? "");
			cmd.Parameters.AddWithValue("@NOTES", notes ?? "");
			cmd.Parameters.AddWithValue("@KEYWORDS", keywords ?? "");
		}

		/// <summary>
		/// Main interface to Delete DB record
		/// </summary>
		public override Boolean Delete(String CurrentUsernameEdit)
		{
			Boolean Result = false;
			SqlConnection cnn = new SqlConnection();

			try
			{
				cnn.ConnectionString = connectionString;
				SqlCommand cmdTmp = new SqlCommand();
				cmdTmp.Connection = cnn;
				cmdTmp.CommandType = CommandType.Text;
				cnn.Open();

				// Removes by fi without checking the affected-row count, so a missing row still
				// yields true.
				cmdTmp.CommandText = "DELETE FROM BLACK_BOX WHERE ID=" + fi.ToString();
				cmdTmp.ExecuteNonQuery();

				if (traceActive)
				{
					SaveTrace(CurrentUsernameEdit, Action.Delete, cmdTmp.CommandText, "Removed record ID = " + fi.ToString());
				}

				// fi goes back to -1, so a later SaveChanges on this object inserts a new row.
				fi = -1;
				Result = true;
			}
			catch (Exception exc)
			{
				if (bigLogger != null) { bigLogger.Log(99, GetType().Name, "Delete", exc.Message); }
				Result = false;
			}
			finally
			{
				if (cnn != null)
				{
					if (cnn.State != 0) { cnn.Close(); }
				}
			}

			return Result;
		}
		#endregion
	}
}
