/*
 * Keeps one QR code record (name, description, content, kind, background colour, logo image id)
 * and writes it to the QRCODES table. Each field is compared with a snapshot taken by
 * UpdatePreviousValues, and the differences become the trace note and also decide whether
 * SaveChanges sends an UPDATE at all. SaveChanges inserts when ID is -1 and stores the new
 * identity in ID; otherwise it updates the row with that ID. The snapshot is refreshed only after
 * a successful save. Delete removes the row and resets ID to -1, so a later save inserts the
 * record again.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using BIG.Static;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGQRCodeDB : BIGAbstractClassDB, IBIGQrCode
    {
        private string name = "";
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        private string description = "";
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        private string content = "";
        public string Content
        {
            get
            {
                return content;
            }
            set
            {
                content = value;
            }
        }

        private BIG.Static.Enum.QRCodeKind kind;
        public BIG.Static.Enum.QRCodeKind Kind
        {
            get
            {
                return kind;
            }
            set
            {
                kind = value;
            }
        }

        private string contentReplaced = "";
        public string ContentReplaced
        {
            get;
            set;
        }

        private string color = "";
        public string Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }

        /// <summary>
        /// -1 is the starting logo id and is written to ID_IMAGE_LOGO unchanged when no logo was
        /// assigned.
        /// </summary>
        private int idImageLogo = -1;
        public int IDLogo
        {
            get
            {
                return idImageLogo;
            }
            set
            {
                idImageLogo = value;
            }
        }

        //*******************************************
        //Previous values
        //*******************************************
        private string previous_name = "";
        /// <summary>
        /// Snapshot of the last saved values; until UpdatePreviousValues runs they keep these
        /// defaults, so any field set since then counts as a change.
        /// </summary>
        private string previous_description = "";
        private string previous_content = "";
        private BIG.Static.Enum.QRCodeKind previous_kind;
        private string previous_color = "";
        private int previous_idImageLogo = -1;

        //******************************************
        //Virtual context
        //******************************************

        public BIGQRCodeDB() : base()
        {
        }

        public BIGQRCodeDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {
        }

        public BIGQRCodeDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Deletes the row whose ID matches, then sets ID to -1. The trace note lists every field
        /// and is built before the reset, so it records the removed values. If the delete throws,
        /// the error is logged with code 99, ID keeps its value and false is returned. A missing
        /// row still returns true, because the affected-row count is not checked.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool result = false;
            SqlConnection RelConnection = new SqlConnection();

            try
            {
                RelConnection.ConnectionString = connectionString;
                SqlCommand RelCommand = new SqlCommand();
                RelCommand.Connection = RelConnection;
                RelCommand.CommandType = CommandType.Text;
                RelConnection.Open();

                RelCommand.CommandText = "DELETE FROM [QRCODES] WHERE [ID]=" + this.ID;
                RelCommand.ExecuteNonQuery();

                if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Delete, RelCommand.CommandText, "Removed record ID = " + this.ID + " " + GetSaveChangesTraceNotes(true));

                ID = -1;

                result = true;

            }
            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, GetType().Name, "Delete", e.Message);
                result = false;
            }
            finally
            {
                if (RelConnection != null)
                {
                    if (RelConnection.State != ConnectionState.Closed) RelConnection.Close();
                }
            }
            return result;
        }

        //*******************************************
        //Save and update
        //*******************************************
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool result = false;
            SqlConnection MyConnection = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                MyConnection.ConnectionString = connectionString;
                SqlCommand MyCommand = new SqlCommand();
                MyCommand.Connection = MyConnection;
                MyCommand.CommandType = CommandType.Text;
                MyConnection.Open();

                if (ID == -1)
                {
                    //new record
                    MyCommand.CommandText = "SET NOCOUNT ON; INSERT INTO QRCODES (NAME, DESCRIPTION, CONTENT, KIND, BACKGROUND_COLOR, ID_IMAGE_LOGO, USERNAME, TIMESTAMP)" +
                                            "VALUES('" + Conversion.StrToSQL(name) + "','" + Conversion.StrToSQL(description)
                                            + "','" + Conversion.StrToSQL(content) + "', " + ((int)kind).ToString() + ", '" + Conversion.StrToSQL(color) + "'," + idImageLogo.ToString() + ",'" + Conversion.StrToSQL(CurrentUsernameEdit) + "', GETDATE()) SELECT SCOPE_IDENTITY() AS ANAID;";

                    // With SET NOCOUNT ON the batch returns a single value, the SCOPE_IDENTITY of
                    // this insert; ExecuteScalar reads it and Convert.ToInt32 turns it into the
                    // new ID.
                    ID = System.Convert.ToInt32(MyCommand.ExecuteScalar());
                    usernameEdit = CurrentUsernameEdit;

                    result = true;

                    // On insert the trace note lists every field through
                    // GetSaveChangesTraceNotes(true), not only the changed ones.
                    if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Add, MyCommand.CommandText, "New record ID = " + this.ID + " " + GetSaveChangesTraceNotes(true));
                }
                else
                {
                    //update record
                    string traceNote = GetSaveChangesTraceNotes();

                    // An empty note means no field differs from the snapshot, so nothing is sent
                    // to the database and the save reports success without refreshing USERNAME or
                    // TIMESTAMP. Example: after a save, change only Color and save again; the note
                    // holds just BACKGROUND_COLOR, but the UPDATE still rewrites every column.
                    if (traceNote.Length > 0)
                    {
                        MyCommand.CommandText = "UPDATE QRCODES SET  DESCRIPTION ='" + Conversion.StrToSQL(description) + "', NAME ='"
                                                + Conversion.StrToSQL(name) + "', CONTENT ='" + Conversion.StrToSQL(content) + "', KIND ='" + (int)kind
                                                + "', BACKGROUND_COLOR ='" + Conversion.StrToSQL(color) + "', ID_IMAGE_LOGO ='" + idImageLogo.ToString()
                                                + "', USERNAME = '" + Conversion.StrToSQL(CurrentUsernameEdit) + "', [TIMESTAMP] = GETDATE() WHERE ID=" + this.ID + ";";

                        // The row is matched on ID alone. Zero affected rows (no row with that ID)
                        // gives false, which also skips UpdatePreviousValues, so the same
                        // differences are found again on a retry. The trace is written before this
                        // result is checked, whether or not a row matched.
                        result = MyCommand.ExecuteNonQuery() > 0;

                        if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Change, MyCommand.CommandText, traceNote);

                        if (result)
                        {
                            usernameEdit = CurrentUsernameEdit;
                            result = true;
                        }
                    }
                    else
                    {
                        result = true;
                    }
                }
                if (result) UpdatePreviousValues();
            }
            catch (Exception e)
            {
                // Any failure, including opening the connection, is logged with code 99 and handed
                // back through ExceptionMessage; the finally block closes the connection if it was
                // opened.
                if (bigLogger != null) bigLogger.Log(99, GetType().Name, "SaveChanges", e.Message);
                ExceptionMessage = e.Message;
                result = false;
            }
            finally
            {
                if (MyConnection != null)
                {
                    if (MyConnection.State != ConnectionState.Closed) MyConnection.Close();
                }
            }
            return result;
        }

        public override void UpdatePreviousValues()
        {
            previous_description = description;
            previous_name = name;
            previous_content = content;
            previous_kind = kind;
            previous_color = color;
            previous_idImageLogo = idImageLogo;
        }

        //*******************************************
        //Save changes trace
        //*******************************************

        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// bTraceAll true adds every field to the note whatever its state; false adds only the
        /// fields that differ from the snapshot. Each entry goes through AddDifferenceToTraceNote
        /// into the same string, in the order shown. An exception stops at the field reached, is
        /// logged, and the partial note is returned.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {

            string traceNotes = "";

            try
            {
                if (bTraceAll || previous_description != description) AddDifferenceToTraceNote("DESCRIPTION", previous_description, description, ref traceNotes);
                if (bTraceAll || previous_name != name) AddDifferenceToTraceNote("NAME", previous_name, name, ref traceNotes);
                if (bTraceAll || previous_content != content) AddDifferenceToTraceNote("CONTENT", previous_content, content, ref traceNotes);
                if (bTraceAll || previous_kind != kind) AddDifferenceToTraceNote("KIND", previous_kind, kind, ref traceNotes);
                if (bTraceAll || previous_color != color) AddDifferenceToTraceNote("BACKGROUND_COLOR", previous_color, color, ref traceNotes);
                if (bTraceAll || previous_idImageLogo != idImageLogo) AddDifferenceToTraceNote("ID_IMAGE_LOGO", previous_idImageLogo, idImageLogo, ref traceNotes);
            }
            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", e.Message);
            }

            return traceNotes;
        }

        //***********************************
        //Trace
        //***********************************
        protected override void SetTraceDetails()
        {
            // Sets the area, section, category and sub-category values this class uses to classify
            // its trace entries.
            traceArea = BIG.Static.Enum.BlackBox.Area.BIGServerActions;
            traceSection = BIG.Static.Enum.BlackBox.Section.BIGQrCodeDB;
            traceCategory = BIG.Static.Enum.BlackBox.Category.MasterMode;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.Undefined;

            fj = "QRCODES";
        }
    }
}
