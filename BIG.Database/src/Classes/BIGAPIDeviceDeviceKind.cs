/*
 * Holds one API_DEVICE_DEVICE_KIND row in memory and writes it back through ADO.NET. SaveChanges
 * inserts when fi is -1 and takes the new identity. Otherwise it compares the current fields with
 * the snapshot taken by UpdatePreviousValues, and runs an UPDATE only when
 * GetSaveChangesTraceNotes returns text. After any save that reports success the snapshot is
 * refreshed, so a second call with no edits issues no SQL. Delete removes the row matched by fi
 * and sets fi back to -1. Both paths pass the statement text to SaveTrace when traceActive is set,
 * and errors are caught, logged through bigLogger when it is non-null, and turned into a false
 * result.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using BIG.Static.Enum.BlackBox;
using Action = BIG.Static.Enum.BlackBox.Action;

namespace BIG.Database.Classes {
	/// <summary>
	/// Class as object to manage API_DEVICE_DEVICE_KIND &amp; DB table's records
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class BIGAPIDeviceDeviceKind: BIGAbstractClassDB, IBIGAPIDeviceDeviceKind
	{

		#region "Private globals and constants"

		/// <summary>
		/// Written into the SQL text as a number rather than as a parameter; the default of -1 is
		/// stored as is if never set.
		/// </summary>
		private Int32 idknownDevice = -1;
		private String name = "";
		private String _URL = "";
		private String method = "";
		private String returnContentType = "";
		private String returnContentFormat = "";
		private String inputContentType = "";
		private String inputContentFormat = "";
		private String username = "";  
		/// <summary>
		/// Compared only to build trace notes; SaveChanges stores GETDATE() in TIMESTAMP and never
		/// reads the server value back into this field.
		/// </summary>
		private System.DateTime timestamp = System.DateTime.MinValue;

		/// <summary>
		/// Snapshot of the ten persisted fields, filled by UpdatePreviousValues and compared by
		/// GetSaveChangesTraceNotes to decide whether an update is needed.
		/// </summary>
		private Int32 previous_idknownDevice = -1;
		private String previous_name = "";
		private String previous_URL = "";
		private String previous_Method = "";
		private String previous_ReturnContentType = "";
		private String previous_ReturnContentFormat = "";
		private String previous_InputContentType = "";
		private String previous_InputContentFormat = "";
		private String previous_username = "";  
		private System.DateTime previous_timestamp = System.DateTime.MinValue; 

        /// <summary>
        /// These five values are neither in the snapshot nor in any SQL below, so editing only them
        /// leaves the trace notes empty and SaveChanges returns true without touching the row.
        /// </summary>
        private String address = "";
        private String physicalAddress = "";
        private Int32 idDevice = -1;
        private String device_username = "";
        private String device_password = "";

        #endregion

        #region "Constructors and destructors"

        public BIGAPIDeviceDeviceKind(): base()
        {
		}

		//*********************** New Instance Management
		public BIGAPIDeviceDeviceKind(String DBConnectionString, Boolean TraceActive) : base(DBConnectionString, TraceActive) { }

        public BIGAPIDeviceDeviceKind(ref Logger BIGLogger, String DBConnectionString, Boolean TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive) { }
        
        #endregion

        #region "Properties"

        public Int32 IdknownDevice
		{
			get { return idknownDevice; }
			set { idknownDevice = value; }
		}


		public String Name
		{
			get { return name; }
			set { name = value; }
		}

		public String URL
		{
			get { return _URL; }
			set { _URL = value; }
		}

		public String Method
		{
			get { return method; }
			set { method = value; }
		}

		public String ReturnContentType
		{
			get { return returnContentType; }
			set { returnContentType = value; }
		}

		public String ReturnContentFormat
		{
			get { return returnContentFormat; }
			set { returnContentFormat = value; }
		}

		public String InputContentType
		{
			get { return inputContentType; }
			set { inputContentType = value; }
		}

		public String InputContentFormat
		{
			get { return inputContentFormat; }
			set { inputContentFormat = value; }
		}

		public String Username
		{
			get { return username; }
			set { username = value; }
		}

		public System.DateTime Timestamp
		{
			get { return timestamp; }
			set { timestamp = value; }
		}


        public String Address
        {
            get { return address; }
            set { address = value; }
        }


        public String PhysicalAddress
        {
            get { return physicalAddress; }
            set { physicalAddress = value; }
        }


        public Int32 IDDevice
        {
            get { return idDevice; }
            set { idDevice = value; }
        }

        public String Device_username
        {
            get { return device_username; }
            set { device_username = value; }
        }

        public String Device_password
        {
            get { return device_password; }
            set { device_password = value; }
        }
        #endregion

        #region "Internal management"

        /// <summary>
        /// Updates previous_ variables with current to see differences
        /// </summary>
        public override void UpdatePreviousValues()
		{
			// Only the ten fields mapped to table columns are copied; calling this right after
			// filling the object makes the next SaveChanges see no differences.
			previous_idknownDevice = idknownDevice;
			previous_name = name;
			previous_URL = _URL;
			previous_Method = method;
			previous_ReturnContentType = returnContentType;
			previous_ReturnContentFormat = returnContentFormat;
			previous_InputContentType = inputContentType;
			previous_InputContentFormat = inputContentFormat;
			previous_username = username;
			previous_timestamp = timestamp;
		}
		
		/// <summary>
		/// Compares previous_ with current variables to generate a list of differences
		/// </summary>
		protected override String GetSaveChangesTraceNotes()
		{
			// Each differing pair is passed to AddDifferenceToTraceNote with its name and its old
			// and new values, and the caller treats an empty result as no change. Example: if only
			// Method changed from GET to POST, notes name Method alone, yet that is enough to run
			// the UPDATE of every column.
			String TraceNotes = "";

            if (previous_idknownDevice != idknownDevice) { AddDifferenceToTraceNote("idknownDevice", previous_idknownDevice, idknownDevice, ref TraceNotes); }

            if (previous_name != name) { AddDifferenceToTraceNote("name", previous_name, name, ref TraceNotes); }

            if (previous_URL != URL) { AddDifferenceToTraceNote("URL", previous_URL, URL, ref TraceNotes); }

            if (previous_Method != method) { AddDifferenceToTraceNote("Method", previous_Method, method, ref TraceNotes); }

            if (previous_ReturnContentType != returnContentType) { AddDifferenceToTraceNote("ReturnContentType", previous_ReturnContentType, returnContentType, ref TraceNotes); }

            if (previous_ReturnContentFormat != returnContentFormat) { AddDifferenceToTraceNote("ReturnContentFormat", previous_ReturnContentFormat, returnContentFormat, ref TraceNotes); }

            if (previous_InputContentType != inputContentType) { AddDifferenceToTraceNote("InputContentType", previous_InputContentType, inputContentType, ref TraceNotes); }

            if (previous_InputContentFormat != inputContentFormat) { AddDifferenceToTraceNote("InputContentFormat", previous_InputContentFormat, inputContentFormat, ref TraceNotes); }

            if (previous_username != username) { AddDifferenceToTraceNote("username", previous_username, username, ref TraceNotes); }

            // timestamp counts as a difference too, so setting Timestamp alone triggers an update
            // even though the SQL writes GETDATE() instead of its value.
            if (previous_timestamp != timestamp) { AddDifferenceToTraceNote("timestamp", previous_timestamp, timestamp, ref TraceNotes); }

            return TraceNotes; 
        }

        protected override void SetTraceDetails()
		{
			traceArea = Area.Templates;
			traceSection = Section.Templates_Database;			
			traceCategory = Category.Templates_Database_BIGTableClass;
			traceSubCategory = SubCategory.Templates_Database_NOT_SPECIFIC;
			// dbTableName is set to the class name, while the statements below write to
			// API_DEVICE_DEVICE_KIND.
			dbTableName = "BIGAPIDeviceDeviceKind";
		}
		
		/// <summary>
		/// keywords to include in TRACE
		/// </summary>
		protected override String GetTraceKeywords()
		{
			// Only name is used, so an empty name gives empty trace keywords.
			return name;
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
				// The connection is opened before branching so both paths share it; the finally
				// block closes it on every path, including after an exception.
				cnn.ConnectionString = connectionString;
				SqlCommand cmdTmp = new SqlCommand();
				cmdTmp.Connection = cnn;
				cmdTmp.CommandType = CommandType.Text;
				cnn.Open();


				// -1 selects the insert path; any other value is treated as an existing row to
				// update.
				if (fi == -1)  //Insert
				{
					// SET NOCOUNT ON suppresses row-count messages so ExecuteScalar returns the
					// SELECT SCOPE_IDENTITY() value, the identity generated in this same scope;
					// TIMESTAMP is filled by the server.
					cmdTmp.CommandText = "SET NOCOUNT ON; INSERT INTO API_DEVICE_DEVICE_KIND (IDKNOWN_DEVICE,NAME,URL,METHOD,RETURN_CONTENT_TYPE,RETURN_CONTENT_FORMAT,INPUT_CONTENT_TYPE,INPUT_CONTENT_FORMAT,USERNAME,TIMESTAMP) values (" +
										 idknownDevice.ToString() + ",@NAME,@URL,@METHOD,@RETURN_CONTENT_TYPE,@RETURN_CONTENT_FORMAT,@INPUT_CONTENT_TYPE,@INPUT_CONTENT_FORMAT,@USERNAME, GETDATE());SELECT SCOPE_IDENTITY() AS ANAID;";
					// @USERNAME receives the editing user passed in, not the Username field.
					AddStringParameters(cmdTmp, CurrentUsernameEdit);
					// SCOPE_IDENTITY() comes back as a decimal, so Convert.ToInt32 turns it into
					// the new key; from here on a further SaveChanges takes the update path.
					fi = Convert.ToInt32(cmdTmp.ExecuteScalar());
					if (traceActive)
					{
						SaveTrace(CurrentUsernameEdit, Action.Insert, cmdTmp.CommandText, "New record ID = " + fi.ToString());
					}

					SaveChange = true;
				}
				else
				{
					//Update
					String TraceNotes = GetSaveChangesTraceNotes();

					// With no differences no SQL runs and the else branch reports success.
					if (TraceNotes.Length > 0)
					{

						// Every column is rewritten, not only the changed ones, and the row is
						// matched by ID alone with no timestamp condition.
						cmdTmp.CommandText = "UPDATE API_DEVICE_DEVICE_KIND SET IDKNOWN_DEVICE = " + idknownDevice.ToString() + ",NAME = @NAME,URL = @URL,METHOD = @METHOD,RETURN_CONTENT_TYPE = @RETURN_CONTENT_TYPE,RETURN_CONTENT_FORMAT = @RETURN_CONTENT_FORMAT,INPUT_CONTENT_TYPE = @INPUT_CONTENT_TYPE,INPUT_CONTENT_FORMAT = @INPUT_CONTENT_FORMAT,USERNAME = @USERNAME,TIMESTAMP = GETDATE()   WHERE ID=" + ID.ToString();
						AddStringParameters(cmdTmp, CurrentUsernameEdit);
						// Zero affected rows returns false, and the snapshot is then left as it
						// was.
						SaveChange = (cmdTmp.ExecuteNonQuery() > 0);

						// The trace is written whether or not a row was affected.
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
				// Error code 99 and the method name go to the logger; the message is also handed
				// back through ExceptionMessage.
				if (bigLogger != null) { bigLogger.Log(99, GetType().Name, "SaveChanges", exc.Message); }
				ExceptionMessage = exc.Message;
				SaveChange = false;
			}
			finally
			{
				if (cnn != null)
				{
					// Any state other than ConnectionState.Closed (0) means the connection was
					// opened, so it is closed here.
					if (cnn.State != 0) { cnn.Close(); }
				}
			}

			return SaveChange;
		}

		/// <summary>
		/// Null fields are sent as empty strings, so the columns receive '' rather than NULL; the
		/// names must match the placeholders in both the INSERT and the UPDATE text.
		/// </summary>
		private void AddStringParameters(SqlCommand cmd, String CurrentUsernameEdit)
		{
			cmd.Parameters.AddWithValue("@NAME", name ?? "");
			cmd.Parameters.AddWithValue("@URL", URL ?? "");
			cmd.Parameters.AddWithValue("@METHOD", method ?? "");
			cmd.Parameters.AddWithValue("@RETURN_CONTENT_TYPE", returnContentType ?? "");
			cmd.Parameters.AddWithValue("@RETURN_CONTENT_FORMAT", returnContentFormat ?? "");
			cmd.Parameters.AddWithValue("@INPUT_CONTENT_TYPE", inputContentType ?? "");
			cmd.Parameters.AddWithValue("@INPUT_CONTENT_FORMAT", inputContentFormat ?? "");
			cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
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

				// The key comes from fi and the affected-row count is not checked, so a row that
				// no longer exists still yields true.
				cmdTmp.CommandText = "DELETE FROM API_DEVICE_DEVICE_KIND WHERE ID=" + fi.ToString();
				cmdTmp.ExecuteNonQuery();

				if (traceActive)
				{
					SaveTrace(CurrentUsernameEdit, Action.Delete, cmdTmp.CommandText, "Removed record ID = " + fi.ToString());
				}

				// Resetting fi to -1 makes a later SaveChanges on this object insert a fresh row
				// with the current field values.
				fi = -1;
				Result = true;
			}
			catch (Exception exc)
			{
				// Unlike SaveChanges there is no out message; a failure is only logged and
				// reported as false.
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
