/*
 * Maps one MAC_GROUPS row to an object. Property setters fill the current fields,
 * UpdatePreviousValues copies them into a snapshot, and GetSaveChangesTraceNotes compares the two
 * to build a trace note. SaveChanges inserts a row when fi is -1. Otherwise it sends an UPDATE
 * only if that note is non-empty, then refreshes the snapshot so the next save starts from the
 * stored state. Delete removes the group's MAC_GROUPS_DEVICES rows before the group row and then
 * sets fi back to -1. Each database call opens its own SqlConnection and closes it in a finally
 * block.
 */
using System;

using BIG.Shared.Classes;
using BIG.Static;

using System.Runtime.InteropServices;
using Newtonsoft.Json;

using System.Data.SqlClient;

namespace BIG.Database.Classes
{
    [ClassInterface(ClassInterfaceType.None), ComVisible(true)]

    public class BIGMACGroupDB : BIGAbstractClassDB, IBIGMACGroupDB
    {
        /// <summary>
        /// Current values edited through the properties. Each previous_ field below holds the
        /// snapshot taken by UpdatePreviousValues, and GetSaveChangesTraceNotes compares each pair.
        /// </summary>
        private string instanceGuid = "";
        private string description = "";
        private string name = "";
        private int kind;
        /// <summary>
        /// Index and its snapshot both start at -1, so a fresh object shows no INDEX difference
        /// until Index is set.
        /// </summary>
        private int index = -1;
        private string previous_instanceGuid = "";
        private string previous_description = "";
        private string previous_name = "";
        private int previous_kind;
        private int previous_index = -1;


        public string Description
        {
            // The string setters pass the incoming value through Conversion.DelphiValueToString
            // before storing it; the int setters store the value as given.
            set { description = Conversion.DelphiValueToString(value); }
            get { return description; }
        }
        public string Name
        {
            set { name = Conversion.DelphiValueToString(value); }
            get { return name; }
        }
        public int Kind
        {
            set { kind = value; }
            get { return kind; }
        }
        public int Index
        {
            get { return index; }
            set { index = value; }
        }
        public string InstanceGUID
        {
            set { instanceGuid = Conversion.DelphiValueToString(value); }
            get { return instanceGuid; }
        }

        public BIGMACGroupDB()
            : base()
        {
        }
        public BIGMACGroupDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }
        public BIGMACGroupDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Copies every current field to its previous_ twin, after which GetSaveChangesTraceNotes()
        /// returns an empty string until a property changes. Call it after filling the fields from
        /// a stored row; otherwise the first save treats those values as edits and issues an
        /// UPDATE.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_instanceGuid = instanceGuid;
            previous_description = description;
            previous_name = name;
            previous_index = index;
            previous_kind = kind;
        }
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }
        /// <summary>
        /// With bTraceAll false, a note is added only for fields whose current value differs from
        /// the snapshot; with true, every field is listed, as the insert and delete traces need.
        /// For example, changing only Name from A to B yields a note for NAME alone, and an
        /// unchanged object yields an empty string, which SaveChanges reads as nothing to update.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string ret = "";
            try
            {
                if (bTraceAll || previous_instanceGuid != instanceGuid)
                    AddDifferenceToTraceNote("INSTANCEGUID", previous_instanceGuid, instanceGuid, ref ret);
                if (bTraceAll || previous_description != description)
                    AddDifferenceToTraceNote("DESCRIPTION", previous_description, description, ref ret);
                if (bTraceAll || previous_name != name)
                    AddDifferenceToTraceNote("NAME", previous_name, name, ref ret);
                if (bTraceAll || previous_index != index)
                    AddDifferenceToTraceNote("INDEX", previous_index, index, ref ret);
                if (bTraceAll || previous_kind != kind)
                    AddDifferenceToTraceNote("KIND", previous_kind, kind, ref ret);
            }
            catch (Exception ex)
            {
                // The exception is logged and the note built up to that point is still returned.
                bigLogger?.Log(99, GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }
            return ret;
        }
        protected override void SetTraceDetails()
        {
            traceArea = Static.Enum.BlackBox.Area.BL;
            traceSection = Static.Enum.BlackBox.Section.BL_LABELGROUPS;
            traceCategory = Static.Enum.BlackBox.Category.BL_LABEL;
            traceSubCategory = Static.Enum.BlackBox.SubCategory.BL_NA;

            fj = "MAC_GROUPS";
        }

        protected override string GetTraceKeywords()
        {
            // Name and description joined by a pipe, e.g. Line1 and Packing give Line1|Packing.
            return name + "|" + description;
        }

        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bRet = false;
            SqlConnection conn = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                conn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = System.Data.CommandType.Text;

                conn.Open();
                // fi equal to -1 selects the INSERT branch; any other value updates the row
                // matched by ID.
                if (fi == -1)
                {
                    // SET NOCOUNT ON keeps the INSERT's row count out of the results so
                    // ExecuteScalar reads the SCOPE_IDENTITY value. index and kind are ints
                    // appended to the text, while the strings go through parameters. The stored
                    // timestamp comes from the server's GETDATE(), whereas timeStamp in memory
                    // uses the local clock.
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO MAC_GROUPS(INSTANCEGUID,[INDEX],NAME,DESCRIPTION,[KIND],USERNAME,[TIMESTAMP])" +
                     "VALUES(@INSTANCEGUID," + index +
                     ",@NAME" +
                     ",@DESCRIPTION" +
                     "," + kind +
                     ",@USERNAME" +
                     ", GETDATE()" +
                     ") SELECT SCOPE_IDENTITY() AS ANAID;";
                    // Null strings are sent as empty strings rather than DBNull.
                    cmd.Parameters.AddWithValue("@INSTANCEGUID", instanceGuid ?? "");
                    cmd.Parameters.AddWithValue("@NAME", name ?? "");
                    cmd.Parameters.AddWithValue("@DESCRIPTION", description ?? "");
                    cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                    // The new identity becomes fi, so a second SaveChanges on this object takes
                    // the UPDATE branch.
                    fi = Convert.ToInt32(cmd.ExecuteScalar());
                    timeStamp = DateTime.Now;
                    usernameEdit = CurrentUsernameEdit;
                    bRet = true;
                    // The insert trace lists every field, because the snapshot still holds the
                    // values from before the insert.
                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.Insert, cmd.CommandText, "New record ID = " + fi + " " + GetSaveChangesTraceNotes(true));
                }
                else
                {
                    // The difference is computed before UpdatePreviousValues runs at the end. If
                    // nothing changed, no SQL is sent and the call still reports success.
                    string saveChangesTraceNotes = GetSaveChangesTraceNotes();
                    if (saveChangesTraceNotes.Length > 0)
                    {
                        cmd.CommandText = "UPDATE MAC_GROUPS SET " +
                         "NAME=@NAME" +
                         ",DESCRIPTION=@DESCRIPTION" +
                         ", [INDEX]=" + index +
                         ",[KIND]=" + kind +
                         ", INSTANCEGUID=@INSTANCEGUID" +
                         ", USERNAME = @USERNAME" +
                         ", [TIMESTAMP] = GETDATE()" +
                        " WHERE ID=" + ID + ";";
                        cmd.Parameters.AddWithValue("@NAME", name ?? "");
                        cmd.Parameters.AddWithValue("@DESCRIPTION", description ?? "");
                        cmd.Parameters.AddWithValue("@INSTANCEGUID", instanceGuid ?? "");
                        cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                        // Success means at least one row matched ID. Zero rows affected returns
                        // false without an exception, yet the snapshot is still refreshed below.
                        bRet = cmd.ExecuteNonQuery() > 0;
                        timeStamp = DateTime.Now;
                        usernameEdit = CurrentUsernameEdit;
                        if (traceActive)
                            SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.Update, cmd.CommandText, saveChangesTraceNotes);
                    }
                    else
                        bRet = true;
                }
                // Runs only when no exception occurred, so a failed save keeps the old snapshot
                // and the same differences are sent again next time.
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                bigLogger?.Log(99, GetType().Name, "SaveChanges", ex.Message);
                // The message reaches the caller through ExceptionMessage, and false is returned.
                ExceptionMessage = ex.Message;
                bRet = false;
            }
            finally
            {
                // The connection is closed whether the save succeeded or threw.
                if (conn != null)
                    if (conn.State != System.Data.ConnectionState.Closed) conn.Close();
            }
            return bRet;
        }

        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bRet = false;
            SqlConnection conn = new SqlConnection();
            try
            {
                conn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = System.Data.CommandType.Text;
                conn.Open();

                // The group's rows in MAC_GROUPS_DEVICES, matched on ID_GROUP, are deleted before
                // the MAC_GROUPS row itself.
                cmd.CommandText = "DELETE FROM MAC_GROUPS_DEVICES" +
                    " WHERE ID_GROUP=" + fi;
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DELETE FROM MAC_GROUPS" +
                    " WHERE ID=" + fi;
                cmd.ExecuteNonQuery();

                // The trace records the last command text, the MAC_GROUPS delete, together with
                // all field values.
                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.Delete, cmd.CommandText, "Removed record ID = " + fi + " " + GetSaveChangesTraceNotes(true));

                // With fi back at -1, a later SaveChanges on this object would insert it again as
                // a new row.
                fi = -1;
                bRet = true;
            }
            catch (Exception ex)
            {
                // Failures are only logged; this method has no out parameter for the message, so
                // callers see just false.
                bigLogger?.Log(99, GetType().Name, "Delete", ex.Message);
                bRet = false;
            }
            finally
            {
                if (conn != null)
                    if (conn.State != System.Data.ConnectionState.Closed) conn.Close();
            }
            return bRet;
        }
    }
}
