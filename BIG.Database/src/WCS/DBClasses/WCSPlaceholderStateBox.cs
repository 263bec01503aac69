/*
 * Maps one WCS_PLACEHOLDER_STATEBOX row onto an object: LoadFromReader fills the fields from a
 * query row, SaveChanges inserts or updates that row, and Delete removes it. Two sets of state are
 * kept side by side: the current field values, and a previous_* snapshot of the persisted columns.
 * GetSaveChangesTraceNotes compares the two sets to decide whether an UPDATE is needed, and
 * UpdatePreviousValues refreshes the snapshot after each load and successful save. The row key is
 * the inherited id, where -1 marks an object not yet stored.
 */
using System;
using System.Data.SqlClient;
using System.Reflection;
using BIG.Database.WCS.Models;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Database.Classes;
using BIG.Static.Enum;

namespace BIG.Database.WCS.DBClasses
{
    /// <summary>
    /// Placeholder state box on a custom interface. The previous_* fields record values as last
    /// loaded or saved, so SaveChanges can skip the update when nothing has changed.
    /// </summary>
    public class WCSPlaceholderStateBox : BIGAbstractClassDB
    {
        /// <summary>
        /// idCustomInterface and function start at -1 and are written into the row exactly as held,
        /// so a new box saved without setting them stores -1 in both columns.
        /// </summary>
        private int idCustomInterface = -1;
        private bool visible;
        private int left;
        private int top;
        private int width;
        private int height;
        private string headerText = "";
        private string notes = "";
        private string onClick = "";
        private int function = -1;
        /// <summary>
        /// Has no previous_ counterpart because nothing compares or writes it; it only carries the
        /// FUNCTION_NAME column from a joined query.
        /// </summary>
        private string _functionName = "";

        /// <summary>
        /// The snapshot defaults equal the field defaults, so a freshly built object reports no
        /// differences until a setter changes a value; setting Left to 10 on a new object makes
        /// LEFT the only difference.
        /// </summary>
        private int previous_idCustomInterface = -1;
        private bool previous_visible;
        private int previous_left;
        private int previous_top;
        private int previous_width;
        private int previous_height;
        private string previous_headerText = "";
        private string previous_notes = "";
        private string previous_onClick = "";
        private int previous_function = -1;


        public int IDCustomInterface { get { return idCustomInterface; } set { idCustomInterface = value; } }
        public bool Visible { get { return visible; } set { visible = value; } }
        public int Left { get { return left; } set { left = value; } }
        public int Top { get { return top; } set { top = value; } }
        public int Height { get { return height; } set { height = value; } }
        public int Width { get { return width; } set { width = value; } }
        /// <summary>
        /// The text setters keep whatever Conversion.DelphiValueToString returns rather than the
        /// raw value assigned, and that converted value is what SaveChanges compares and writes.
        /// </summary>
        public string HeaderText { get { return headerText; } set { headerText = Conversion.DelphiValueToString(value); } }
        public string Notes { get { return notes; } set { notes = Conversion.DelphiValueToString(value); } }
        public string OnClick { get { return onClick; } set { onClick = Conversion.DelphiValueToString(value); } }
        public int Function { get { return function; } set { function = value; } }
        /// <summary>
        /// Read only; filled by LoadFromReader when the query has FUNCTION_NAME, and never saved.
        /// </summary>
        public string FunctionName { get { return _functionName; } }

        /// <summary>
        /// Both constructors only forward to the base class, which supplies the logger, query,
        /// connection string and id used by the methods below.
        /// </summary>
        public WCSPlaceholderStateBox(Logger BIGLogger, BIGQuery BIGQuery) : base(BIGLogger, BIGQuery)
        {

        }

        public WCSPlaceholderStateBox(Logger BIGLogger, BIGQuery BIGQuery, SqlDataReader Reader) : base(BIGLogger, BIGQuery, Reader)
        {

        }

        /// <summary>
        /// Must run after every load and save; otherwise the next save sees old differences and
        /// writes again.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // Copies the ten persisted fields one by one; a new persisted field needs a line here
            // and a check in GetSaveChangesTraceNotes, or its changes alone will never trigger an
            // UPDATE.
            previous_idCustomInterface = idCustomInterface;
            previous_visible = visible;
            previous_left = left;
            previous_top = top;
            previous_width = width;
            previous_height = height;
            previous_headerText = headerText;
            previous_notes = notes;
            previous_onClick = onClick;
            previous_function = function;
        }

        /// <summary>
        /// Lists changed columns. An empty result means no UPDATE is needed.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            // Each changed column is appended to this string by AddDifferenceToTraceNote through
            // ref, so the order of the checks below fixes the order of the entries.
            String notes = "";


            // Example: a row loaded with LEFT 10 and then given Left = 15 yields only a LEFT entry
            // holding 10 and 15, a non-empty result that makes SaveChanges run its UPDATE.
            if (previous_idCustomInterface != idCustomInterface)
            {
                AddDifferenceToTraceNote("ID_CUSTOM_INTERFACE", previous_idCustomInterface, idCustomInterface, ref notes);
            }
            if (previous_visible != visible)
            {
                AddDifferenceToTraceNote("VISIBLE", previous_visible, visible, ref notes);
            }
            if (previous_left != left)
            {
                AddDifferenceToTraceNote("LEFT", previous_left, left, ref notes);

            }
            if (previous_top != top)
            {
                AddDifferenceToTraceNote("TOP", previous_top, top, ref notes);
            }
            if (previous_width != width)
            {
                AddDifferenceToTraceNote("WIDTH", previous_width, width, ref notes);

            }
            if (previous_height != height)
            {
                AddDifferenceToTraceNote("HEIGHT", previous_height, height, ref notes);

            }
            // String != compares values ordinally, so a change that only alters letter case still
            // counts as a difference.
            if (previous_headerText != headerText)
            {
                AddDifferenceToTraceNote("HEADER_TEXT", previous_headerText, headerText, ref notes);

            }
            // Uses this.notes because the local variable named notes hides the field.
            if (previous_notes != this.notes)
            {
                AddDifferenceToTraceNote("NOTES", previous_notes, this.notes, ref notes);

            }
            if (previous_onClick != onClick)
            {
                AddDifferenceToTraceNote("ON_CLICK", previous_onClick, onClick, ref notes);

            }
            if (previous_function != function)
            {
                AddDifferenceToTraceNote("FUNCTION", previous_function, function, ref notes);
            }

            return notes;
        }

        protected override void SetTraceDetails()
        {
            // Every trace classification is NONE, which leaves the table name as the only
            // identifying detail.
            traceArea = Static.Enum.BlackBox.Area.NONE;
            traceSection = Static.Enum.BlackBox.Section.NONE;
            traceCategory = Static.Enum.BlackBox.Category.NONE;
            traceSubCategory = Static.Enum.BlackBox.SubCategory.NONE;
            traceItemInvolved = "WCS_PLACEHOLDER_STATEBOX"; ;
        }

        /// <summary>
        /// Opens a separate connection for each call. It returns true after an insert, after an
        /// UPDATE that affected a row, or when nothing changed. Any exception returns false, with
        /// its message in ExceptionMessage, which is empty on success.
        /// </summary>
        public override bool SaveChanges(String CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool result = false;

            SqlConnection cnn = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                cnn.ConnectionString = this.connectionString;
                SqlCommand cmd = new SqlCommand { Connection = cnn, CommandType = System.Data.CommandType.Text };
                // The username is the only value passed as a parameter, with null sent as an empty
                // string; the other values are formatted into the command text, and the strings go
                // through Conversion.StrToSQL.
                cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                cnn.Open();

                // -1 means not yet stored: insert, then take the new identity as the ID.
                if (id == -1)
                {
                    // VISIBLE is written as a bit via GetBitFromBoolean, and TIMESTAMP comes from
                    // the server clock through GETDATE().
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO WCS_PLACEHOLDER_STATEBOX " +
                        "([ID_CUSTOM_INTERFACE],[VISIBLE],[LEFT],[TOP],[WIDTH],[HEIGHT],[HEADER_TEXT],[NOTES],[ON_CLICK], [USERNAME], [TIMESTAMP], [FUNCTION]) VALUES(" +
                        idCustomInterface.ToString() + "," + Conversion.GetBitFromBoolean(visible).ToString() + "," + left.ToString() + "," + top.ToString() + "," + width.ToString() + "," + height.ToString() +
                        ",N'" + Conversion.StrToSQL(headerText) + "',N'" + Conversion.StrToSQL(notes) + "','" + Conversion.StrToSQL(onClick) + "',@USERNAME" +
                        ", GETDATE(), " + function.ToString() +
                        ") SELECT SCOPE_IDENTITY() AS ANAID;";

                    // NOCOUNT makes the SELECT SCOPE_IDENTITY() value the first result
                    // ExecuteScalar sees.
                    id = Convert.ToInt32(cmd.ExecuteScalar());

                    result = true;
                }
                else
                {
                    // Unchanged records skip the UPDATE and still count as saved.
                    if (GetSaveChangesTraceNotes().Length > 0)
                    {
                        // The UPDATE rewrites every persisted column, not only the changed ones,
                        // and identifies the row by the inherited ID.
                        cmd.CommandText = "UPDATE WCS_PLACEHOLDER_STATEBOX SET [ID_CUSTOM_INTERFACE]=" + idCustomInterface.ToString() + ",[VISIBLE]=" + Conversion.GetBitFromBoolean(visible).ToString() +
                            ",[LEFT]=" + left.ToString() + ",[TOP]=" + top.ToString() + ",[WIDTH]=" + width.ToString() + ",[HEIGHT]=" + height.ToString() +
                            ",[HEADER_TEXT]=N'" + Conversion.StrToSQL(headerText) + "',[NOTES]=N'" + Conversion.StrToSQL(notes) + "',[ON_CLICK]='" + Conversion.StrToSQL(onClick) +
                            "', USERNAME = @USERNAME, [TIMESTAMP] = GETDATE(), [FUNCTION]= " + function.ToString() + " WHERE ID=" + ID.ToString() + ";";

                        // ExecuteNonQuery returns the affected row count, so an id with no
                        // matching row gives false here without an exception.
                        result = (cmd.ExecuteNonQuery() > 0);
                    }
                    else
                        result = true;
                }

                // Runs only after success, so a failed save keeps the old baseline and leaves the
                // changes pending.
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // Logging depends on a logger being present, but the message is returned to the
                // caller either way.
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", ex.Message);

                ExceptionMessage = ex.Message;
                result = false;
            }
            finally
            {
                // Runs on success and on failure, so the connection opened above is closed on
                // every path.
                if ((cnn != null) && (cnn.State != System.Data.ConnectionState.Closed))
                    cnn.Close();
            }

            return result;
        }

        public override bool Delete(String CurrentUsernameEdit)
        {
            bool result = false;

            // Returns true whenever the DELETE runs without an exception, including when no row
            // matched the id; CurrentUsernameEdit is not used in the command.
            SqlConnection cnn = new SqlConnection();

            try
            {
                cnn.ConnectionString = this.connectionString;

                SqlCommand cmd = new SqlCommand { Connection = cnn, CommandType = System.Data.CommandType.Text };
                cnn.Open();

                // The previous_* snapshot is left as it was, so a later SaveChanges inserts the
                // current field values as a new row.
                cmd.CommandText = "DELETE FROM WCS_PLACEHOLDER_STATEBOX WHERE ID=" + id.ToString();
                cmd.ExecuteNonQuery();
                // Resets to -1 so that a later SaveChanges inserts a new row.
                id = -1;

                result = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", ex.Message);

                // On failure id keeps its value, so the object still refers to the same row.
                result = false;
            }
            finally
            {
                if ((cnn != null) && (cnn.State != System.Data.ConnectionState.Closed))
                    cnn.Close();
            }

            return result;
        }

        /// <summary>
        /// Loads only the columns the reader has, so partial selects work. Any conversion error, a
        /// NULL in a numeric column among them, gives false.
        /// </summary>
        protected override bool LoadFromReader(SqlDataReader Reader)
        {

            // Runs the base load first and keeps its result; the code below can only lower that
            // result to false, never raise it to true.
            bool ret = base.LoadFromReader(Reader);
            try
            {
                if (HasColumn(Reader, "ID_CUSTOM_INTERFACE"))
                    idCustomInterface = Convert.ToInt32(Reader["ID_CUSTOM_INTERFACE"]);
                // VISIBLE is read through its string form and converted by GetBoolFromObjectValue,
                // so the column's storage type only matters through that conversion.
                if (HasColumn(Reader, "VISIBLE"))
                    visible = Conversion.GetBoolFromObjectValue(Reader["VISIBLE"].ToString());
                if (HasColumn(Reader, "LEFT"))
                    left = Convert.ToInt32(Reader["LEFT"]);
                if (HasColumn(Reader, "TOP"))
                    top = Convert.ToInt32(Reader["TOP"]);
                if (HasColumn(Reader, "WIDTH"))
                    width = Convert.ToInt32(Reader["WIDTH"]);
                if (HasColumn(Reader, "HEIGHT"))
                    height = Convert.ToInt32(Reader["HEIGHT"]);
                // Text columns are assigned to the fields directly, bypassing the setters, so
                // DelphiValueToString is not applied on load; Convert.ToString turns a NULL into
                // an empty string.
                if (HasColumn(Reader, "HEADER_TEXT"))
                    headerText = Convert.ToString(Reader["HEADER_TEXT"]);
                if (HasColumn(Reader, "NOTES"))
                    notes = Convert.ToString(Reader["NOTES"]);
                if (HasColumn(Reader, "ON_CLICK"))
                    onClick = Convert.ToString(Reader["ON_CLICK"]);
                if (HasColumn(Reader, "FUNCTION"))
                    function = Convert.ToInt32(Reader["FUNCTION"]);
                if (HasColumn(Reader, "FUNCTION_NAME"))
                    _functionName = Convert.ToString(Reader["FUNCTION_NAME"]);

                // Inside the try, so the snapshot is refreshed only when every conversion above
                // succeeded.
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.LogException(ex, this.GetType().Name, MethodBase.GetCurrentMethod().Name);
                ret = false;
            }

            return ret;
        }

        
    }
}
