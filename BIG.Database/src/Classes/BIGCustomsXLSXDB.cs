/*
 * Stores one CUSTOMS_XLSX row through ADO.NET. SaveChanges writes the name, description and
 * validity range, and SetFile writes the attached file's bytes, size and name. The inherited fi
 * field holds the row identity: -1 means not yet inserted, SaveChanges stores the new identity
 * there, and Delete resets it to -1. Each field has a previous_ copy that is snapshotted after a
 * successful save. GetSaveChangesTraceNotes compares against these copies both to decide whether
 * an update is needed and to build the trace text. Errors are logged and reported through the
 * boolean result rather than thrown.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using BIG.Static.Enum;
using BIG.Shared.Classes;
using BIG.Static;
using BlackBox = BIG.Static.Enum.BlackBox;

namespace BIG.Database.Classes
{
    [ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    public class BIGCustomsXLSXDB : BIGAbstractClassDB, IBIGCustomsXLSXDB
    {

        #region Private variables

        /// <summary>
        /// Current values edited through the public properties; the two dates stay at
        /// DateTime.MinValue until set.
        /// </summary>
        private string name = "";
        private string description = "";
        private string filename = "";
        private int filesize = 0;
        private byte[] filecontent = null;
        private DateTime validityFrom = DateTime.MinValue;
        private DateTime validityTo = DateTime.MinValue;


        /// <summary>
        /// Snapshot taken at the last successful SaveChanges or explicit UpdatePreviousValues call;
        /// a field counts as changed while it differs from its copy here.
        /// </summary>
        private string previous_name = "";
        private string previous_description = "";
        private string previous_filename = "";
        private int previous_filesize = 0;
        private byte[] previous_filecontent = null;
        private DateTime previous_validityFrom = DateTime.MinValue;
        private DateTime previous_validityTo = DateTime.MinValue;

        #endregion Private variables

        #region Public variables
        public string Name { get { return name; } set { name = value; } }
        public string Description { get { return description; } set { description = value; } }
        public string Filename { get { return filename; } set { filename = value; } }
        public int Filesize { get { return filesize; } set { filesize = value; } }
        public byte[] Filecontent { get { return filecontent; } set { filecontent = value; } }
        public DateTime ValidityFrom { get { return validityFrom; } set { validityFrom = value; } }
        public DateTime ValidityTo { get { return validityTo; } set { validityTo = value; } }
        #endregion Public variables

        #region Constructors
        public BIGCustomsXLSXDB() : base()
        {
        }

        public BIGCustomsXLSXDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {

        }

        public BIGCustomsXLSXDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {

        }
        #endregion Constructors


        /// <summary>
        /// Copies the current values into the snapshot; filecontent is copied as an array
        /// reference, so both fields then point at one array.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_name = name;
            previous_description = description;
            previous_filename = filename;
            previous_filesize = filesize;
            previous_filecontent = filecontent;
            previous_validityFrom = validityFrom;
            previous_validityTo = validityTo;
        }

        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Calls AddDifferenceToTraceNote for each field that differs from its snapshot, or for
        /// every field when bTraceAll is true. Strings, sizes and dates compare by value, but
        /// filecontent compares by array reference, so a freshly read array counts as a change even
        /// when its bytes are identical. An exception stops the scan and is logged, and the notes
        /// gathered up to that point are returned.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string notes = "";

            try
            {
                if (bTraceAll == true || this.previous_name != name) { AddDifferenceToTraceNote("name", previous_name, name, ref notes); }
                if (bTraceAll == true || this.previous_description != description) { AddDifferenceToTraceNote("description", previous_description, description, ref notes); }
                if (bTraceAll == true || this.previous_filename != filename) { AddDifferenceToTraceNote("filename", previous_filename, filename, ref notes); }
                if (bTraceAll == true || this.previous_filesize != filesize) { AddDifferenceToTraceNote("filesize", previous_filesize, filesize, ref notes); }
                if (bTraceAll == true || this.previous_filecontent != filecontent) { AddDifferenceToTraceNote("filecontent", previous_filecontent, filecontent, ref notes); }
                if (bTraceAll == true || this.previous_validityFrom != validityFrom) { AddDifferenceToTraceNote("validityFrom", previous_validityFrom, validityFrom, ref notes); }
                if (bTraceAll == true || this.previous_validityTo != validityTo) { AddDifferenceToTraceNote("validityTo", previous_validityTo, validityTo, ref notes); }
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null) this.bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }

            return notes;
        }

        /// <summary>
        /// Sets this class's trace classification; fj receives the same string as the table name
        /// used in the SQL below.
        /// </summary>
        protected override void SetTraceDetails()
        {
            this.traceArea = BlackBox.Area.Application;
            this.traceSection = BlackBox.Section.BIGLib;
            this.traceCategory = BlackBox.Category.CustomsXLSXDB;
            this.traceSubCategory = BlackBox.SubCategory.Basic;
            this.fj = "CUSTOMS_XLSX";
        }

        /// <summary>
        /// The description is used as the trace keywords.
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return this.description; ;
        }

        /// <summary>
        /// Inserts when fi is -1; otherwise it updates only if the trace notes show a change.
        /// Returns true on success or when nothing changed. Returns false, with ExceptionMessage
        /// set, on any exception.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {

          
            bool bRes = false;
            // Created outside the try so the finally block can close it whichever step fails.
            SqlConnection connection = new SqlConnection();
            ExceptionMessage = "";
            try
            {


                connection.ConnectionString = this.connectionString;
                SqlCommand command = new SqlCommand();
                command.Connection = connection;
                command.CommandType = System.Data.CommandType.Text;

                connection.Open();

                if (this.fi == -1)//INSERT
                {
                    // SET NOCOUNT ON suppresses the insert's row count, so ExecuteScalar returns
                    // the SCOPE_IDENTITY value from the trailing SELECT, which is the identity
                    // created by this insert. Only the name, description and dates are inserted;
                    // the file columns are left to SetFile.
                    command.CommandText = "SET NOCOUNT ON; INSERT INTO CUSTOMS_XLSX (NAME,DESCRIPTION,VALIDITY_FROM,VALIDITY_TO) values ('" +BIG.Static.Conversion.StrToSQL(name) 
                                        + "','" + BIG.Static.Conversion.StrToSQL(description) + "'," + BIG.Static.Conversion.DateTimeToSQL(validityFrom) 
                                        + ","+BIG.Static.Conversion.DateTimeToSQL(validityTo) +");SELECT SCOPE_IDENTITY() AS ANAID;";
                    
                    // Convert.ToInt32 turns the numeric identity into fi, so the next SaveChanges
                    // on this object takes the update branch.
                    this.fi = Convert.ToInt32(command.ExecuteScalar());

                    if (this.traceActive == true)
                    {
                        // With bTraceAll true the notes list every field, since a new row has no
                        // earlier state to compare with.
                        this.SaveTrace(CurrentUsernameEdit, BlackBox.Action.Insert, command.CommandText, "New record ID = " + this.fi.ToString() + " " + this.GetSaveChangesTraceNotes(true));
                    }

                    bRes = true;
                }
                else //UPDATE
                {
                    // The notes also cover filename, filesize and filecontent, so a change made
                    // only by SetFile still triggers this UPDATE, even though the UPDATE writes
                    // only the four columns below.
                    string traceNotes = this.GetSaveChangesTraceNotes();
                    if (traceNotes.Length > 0) // if there are differences
                    {
                        command.CommandText = "UPDATE CUSTOMS_XLSX SET NAME = '" + BIG.Static.Conversion.StrToSQL(name) + "',DESCRIPTION = '" + BIG.Static.Conversion.StrToSQL(description) +
                                            "',VALIDITY_FROM = " + BIG.Static.Conversion.DateTimeToSQL(validityFrom) + ",VALIDITY_TO = " + BIG.Static.Conversion.DateTimeToSQL(validityTo) +
                                            "  WHERE ID="+ID.ToString();

                        // Success needs at least one affected row; if no row matches, the result
                        // is false but the snapshot is still refreshed below.
                        bRes = (command.ExecuteNonQuery() > 0);

                        if (this.traceActive == true)
                        {
                            this.SaveTrace(CurrentUsernameEdit, BlackBox.Action.Update, command.CommandText, traceNotes);
                        }


                        if (bRes == true)
                        {
                            bRes = true;
                        }
                    }
                    else
                    {
                        // Nothing differs from the snapshot, so no command is sent and the save
                        // counts as successful.
                        bRes = true;
                    }
                }

                // Reached only without an exception, so after a failed save the snapshot keeps the
                // old values and a retry finds the same differences.
                this.UpdatePreviousValues();
               

            }

            catch (Exception ex)
            {
                if (this.bigLogger != null) this.bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                bRes = false;
            }
            finally
            {
                // Closes only a connection that is not already closed; if a step fails before
                // Open, nothing needs closing.
                if (connection != null) if (connection.State != System.Data.ConnectionState.Closed) connection.Close();
            }

            return bRes;
        }

        /// <summary>
        /// Reads the file at FilePath into the current fields and writes the bytes, size and name
        /// straight to the row in fi, outside SaveChanges and without tracing. An empty path clears
        /// all three instead. The snapshot is not updated, so the next SaveChanges sees the file
        /// fields as changed. Returns false on any exception.
        /// </summary>
        public bool SetFile(string FilePath)
        {
            bool bRes = true;
            try
            {
                if (FilePath!="")
                {
                    // Filename is set to the file's own name and is what gets written to the
                    // filename column.
                    this.filename=System.IO.Path.GetFileName(FilePath);
                    // Throws if the file cannot be read; the catch then returns false, with
                    // filename already changed but content and size still holding their old
                    // values.
                    this.filecontent = System.IO.File.ReadAllBytes(FilePath);
                    // The size is the byte count: a 2048-byte file puts 2048 in filesize and in
                    // the FileSize column.
                    this.filesize = this.filecontent.Length;

                    using (SqlConnection connection = new System.Data.SqlClient.SqlConnection())
                    {
                    SqlCommand command = new System.Data.SqlClient.SqlCommand();
                    connection.ConnectionString = this.connectionString;
                    command.Connection = connection;
                    command.CommandType = System.Data.CommandType.Text;

                    connection.Open();
                    command.Parameters.Clear();
                    // Content and name are sent as parameters, while the integer size is put into
                    // the SQL text directly.
                    command.Parameters.Add("@FILE", System.Data.SqlDbType.VarBinary).Value = this.filecontent;
                    command.Parameters.Add("@FILENAME", System.Data.SqlDbType.NVarChar).Value = this.filename;
                    // The update targets the ID held in fi, so the row must already exist;
                    // ExecuteScalar's result is ignored, so matching no row still reports true.
                    command.CommandText = "UPDATE CUSTOMS_XLSX SET FileContent = @FILE, FileSize = " + this.filesize.ToString() + ", filename=@FILENAME WHERE ID = " + this.fi.ToString();
                    command.ExecuteScalar();
                    }
                }
                else
                {
                    using (SqlConnection connection = new System.Data.SqlClient.SqlConnection())
                    {
                    // The fields are cleared before the database write, so a failed write leaves
                    // the object cleared while the row keeps its file.
                    this.filename = "";
                    this.filecontent = null;
                    this.filesize = 0;
                    SqlCommand command = new System.Data.SqlClient.SqlCommand();
                    connection.ConnectionString = this.connectionString;
                    command.Connection = connection;
                    command.CommandType = System.Data.CommandType.Text;

                    connection.Open();
                    command.Parameters.Clear();
                    // Clearing stores an empty byte array rather than NULL, along with size 0 and
                    // an empty filename.
                    command.Parameters.Add("@FILE", System.Data.SqlDbType.VarBinary).Value = new byte[0];
                    command.CommandText = "UPDATE CUSTOMS_XLSX SET FileContent = @FILE, FileSize = 0, filename='' where id = " + this.fi.ToString();
                    command.ExecuteScalar();
                    }
                }
                
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null) this.bigLogger.Log(99, this.GetType().Name, "SetFile", ex.Message);
                bRes = false;
            }
            return bRes;
        }

       

        /// <summary>
        /// Deletes the row whose ID is fi, traces every field's current value, then sets fi to -1.
        /// The affected row count is ignored, so deleting a row that is already gone still returns
        /// true. Exceptions are logged and return false.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bRes = false;
            SqlConnection connection = new SqlConnection();

            try
            {
                connection.ConnectionString = this.connectionString;
                SqlCommand command = new SqlCommand();
                command.Connection = connection;
                command.CommandType = System.Data.CommandType.Text;

                connection.Open();

                command.CommandText = "DELETE FROM CUSTOMS_XLSX WHERE ID=" + this.fi.ToString();
                command.ExecuteNonQuery();


                if (this.traceActive == true)
                {
                    this.SaveTrace(CurrentUsernameEdit, BlackBox.Action.Delete, command.CommandText, "Removed record ID = " + this.fi.ToString() + " " + this.GetSaveChangesTraceNotes(true));
                }

                // A later SaveChanges on this object would insert a new row from the remaining
                // field values.
                fi = -1;

                bRes = true;
            }

            catch (Exception ex)
            {
                if (this.bigLogger != null) this.bigLogger.Log(99, this.GetType().Name, "Delete", ex.Message);
                bRes = false;
            }
            finally
            {
                if (connection != null) if (connection.State != System.Data.ConnectionState.Closed) connection.Close();
            }

            return bRes;
        }
    }



}
