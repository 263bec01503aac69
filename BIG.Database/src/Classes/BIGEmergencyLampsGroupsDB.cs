/*
 * Maps an EMERGENCY_LAMPS_GROUPS row together with a NOTIFICATIONS row, linked through
 * NOTIFICATION_RELATIONS by the EMERGENCYLAMPS_GROUP object kind and the group's ID. When fi is
 * -1, SaveChanges inserts the group, the notification and the relation. Otherwise, if any traced
 * field differs from the previous_ baseline, it updates the group and its notification. The insert
 * path, the delete path and the update path when the name changes also call
 * bigQuery.GenerateNodesAndAddressesEmergencyLampGroups, each with its own flag pattern, so those
 * paths need the bigQuery given to the four-argument constructor. Delete clears the rows that
 * refer to the group before the group row itself.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.Linq;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum.BlackBox;
using Action = BIG.Static.Enum.BlackBox.Action;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Exposed to COM only through IBIGEmergencyLampsGroupDB, with no generated class interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGEmergencyLampsGroupsDB : BIGAbstractClassDB, IBIGEmergencyLampsGroupDB
    {
        private string name = "";
        private string description = "";
        private int delay = 0;
        private string mailReceivers = "";
        /// <summary>
        /// Assigned only in SaveChanges: from the new NOTIFICATIONS identity on insert, or from the
        /// relation lookup on update. Delete reads it; it starts at -1 and is not part of the
        /// traced baseline.
        /// </summary>
        private int idNotification = -1;
        private string instanceGUID = "";
        /// <summary>
        /// Language defaults to "it" while previous_language starts empty, so a fresh object
        /// already reports a LANGUAGE difference before any property is set.
        /// </summary>
        private string language = "it";

        private string previous_name = "";
        private string previous_description = "";
        private int previous_delay = 0;
        private string previous_instanceGUID = "";
        private string previous_mailReceivers = "";
        private string previous_language = "";
        /// <summary>
        /// Only the four-argument constructor assigns bigQuery; the other constructors leave it
        /// null.
        /// </summary>
        private BIGQuery bigQuery = null;

        public String Name
        {
            set { this.name = value; }
            get { return this.name; }
        }
        public String Description
        {
            set { this.description = value; }
            get { return this.description; }
        }
        public int Delay
        {
            set { this.delay = value; }
            get { return this.delay; }
        }
        public String MailReceivers
        {
            set { this.mailReceivers = value; }
            get { return this.mailReceivers; }
        }
        public String InstanceGUID
        {
            set { this.instanceGUID = value; }
            get { return this.instanceGUID; }
        }
        public String Language
        {
            set { this.language = value; }
            get { return this.language; }
        }
        /// <summary>
        /// The Previous_ properties let callers read or set the baseline directly, alongside
        /// UpdatePreviousValues.
        /// </summary>
        public String Previous_Name
        {
            set { this.previous_name = value; }
            get { return this.previous_name; }
        }
        public String Previous_Description
        {
            set { this.previous_description = value; }
            get { return this.previous_description; }
        }
        public int Previous_Delay
        {
            set { this.previous_delay = value; }
            get { return this.previous_delay; }
        }
        public String Previous_InstanceGUID
        {
            set { this.previous_instanceGUID = value; }
            get { return this.previous_instanceGUID; }
        }
        public String Previous_MailReceivers
        {
            set { this.previous_mailReceivers = value; }
            get { return this.previous_mailReceivers; }
        }
        public String Previous_Language
        {
            set { this.previous_language = value; }
            get { return this.previous_language; }
        }

        public BIGEmergencyLampsGroupsDB()
            : base()
        {
        }
        public BIGEmergencyLampsGroupsDB(String DBConnectionString, Boolean TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }
        /// <summary>
        /// The BIGQuery instance passed here is the one used by every
        /// GenerateNodesAndAddressesEmergencyLampGroups call in this class.
        /// </summary>
        public BIGEmergencyLampsGroupsDB(BIGQuery BigQuery, ref BIG.Shared.Classes.Logger BIGLogger, String DBConnectionString, Boolean TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
            this.bigQuery = BigQuery;
        }

        /// <summary>
        /// Copies every traced field; idNotification has no previous_ copy and is never compared.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_name = name;
            previous_description = description;
            previous_delay = delay;
            previous_instanceGUID = instanceGUID;
            previous_mailReceivers = mailReceivers;
            previous_language = language;
        }
        protected override String GetSaveChangesTraceNotes()
        {
            return (GetSaveChangesTraceNotes(false));
        }
        /// <summary>
        /// Same diff pattern as the other fields: each differing value pair goes to
        /// AddDifferenceToTraceNote, which appends to ret. The "NAME" label matters beyond tracing,
        /// because SaveChanges searches the resulting text for it before regenerating nodes and
        /// addresses.
        /// </summary>
        protected String GetSaveChangesTraceNotes(Boolean bTraceAll)
        {
            String ret = "";
            try
            {
                if (bTraceAll || previous_name != name)
                {
                    base.AddDifferenceToTraceNote("NAME", previous_name, name, ref ret);
                }
                if (bTraceAll || previous_description != description)
                {
                    base.AddDifferenceToTraceNote("DESCRIPTION", previous_description, description, ref ret);
                }
                if (bTraceAll || previous_delay != delay)
                {
                    base.AddDifferenceToTraceNote("DELAY", previous_delay, delay, ref ret);
                }
                if (bTraceAll || previous_instanceGUID != instanceGUID)
                {
                    base.AddDifferenceToTraceNote("INSTANCEGUID", previous_instanceGUID, instanceGUID, ref ret);
                }
                if (bTraceAll || previous_mailReceivers != mailReceivers)
                {
                    base.AddDifferenceToTraceNote("MAIL_RECEIVERS", previous_mailReceivers, mailReceivers, ref ret);
                }
                if (bTraceAll || previous_language != language)
                {
                    base.AddDifferenceToTraceNote("LANGUAGE", previous_language, language, ref ret);
                }
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
                }
            }
            return ret;
        }
        protected override void SetTraceDetails()
        {
            this.traceArea = Area.BACKOFFICE;
            this.traceSection = Section.BACKEND;
            this.traceCategory = Category.EMERGENCY_LAMPS_GROUPS;
            this.traceSubCategory = SubCategory.NONE;

            this.fj = "EMERGENCY_LAMPS_GROUPS";
        }
        /// <summary>
        /// Returns the working name, so after a rename the new name is what this yields.
        /// </summary>
        protected override String GetTraceKeywords()
        {
            return (name);
        }
        /// <summary>
        /// Returns true after an insert, after an update whose group row matched, or when nothing
        /// differed; returns false with ExceptionMessage set on any exception.
        /// </summary>
        public override Boolean SaveChanges(String CurrentUsernameEdit, out String ExceptionMessage)
        {
            Boolean ret = false;
            SqlConnection con = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                con.ConnectionString = this.connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = con;
                cmd.CommandType = CommandType.Text;
                con.Open();

                // The three inserts run as separate statements on one command, and each takes
                // effect on its own. If a later step throws, the earlier rows remain, fi already
                // holds the new group identity, and the method returns false without advancing the
                // baseline.
                if (this.fi == -1)
                {
                    // DELAY is concatenated as an integer literal while the text columns use
                    // parameters; null text values are stored as empty strings.
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO EMERGENCY_LAMPS_GROUPS " + 
                            "(NAME, DESCRIPTION, DELAY, INSTANCEGUID) " +	
                            " VALUES(@NAME, @DESCRIPTION, " +
                            Convert.ToInt32(this.delay).ToString() + ", " +
                            "@INSTANCEGUID); SELECT SCOPE_IDENTITY() AS ANAID;";
                    cmd.Parameters.AddWithValue("@NAME", this.name ?? "");
                    cmd.Parameters.AddWithValue("@DESCRIPTION", this.description ?? "");
                    cmd.Parameters.AddWithValue("@INSTANCEGUID", this.instanceGUID ?? "");
                    this.fi = Convert.ToInt32(cmd.ExecuteScalar());


                    // WithMail is derived from the receivers text: any non-empty string gives 1
                    // and an empty string gives 0.
                    int iWithMail = 0;
                    if(mailReceivers.Length > 0)
                    {
                        iWithMail = 1;
                    }
                    // cmd still carries the group insert's parameters; this statement adds
                    // @MAIL_RECEIVERS and @LANGUAGE alongside them.
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO NOTIFICATIONS " +
                            "(WithMail, MailReceivers, Language) " +
                            " VALUES(" + iWithMail.ToString() + ", @MAIL_RECEIVERS, @LANGUAGE ); SELECT SCOPE_IDENTITY() AS ANAID;";
                    cmd.Parameters.AddWithValue("@MAIL_RECEIVERS", mailReceivers);
                    cmd.Parameters.AddWithValue("@LANGUAGE", this.language ?? "");
                    // The new notification identity is kept for the relation row below and for
                    // Delete.
                    idNotification = Convert.ToInt32(cmd.ExecuteScalar());

                    // The relation row ties the notification to this group through the numeric
                    // value of EMERGENCYLAMPS_GROUP and the group identity in fi; ExecuteNonQuery
                    // ignores the trailing SELECT.
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO NOTIFICATION_RELATIONS " +
                                "(ID_Notification, ObjectKind, ObjectID) " +
                                " VALUES(" + idNotification.ToString() + "," + ((int)global::BIG.Static.Enum.NotificationObjectKind.EMERGENCYLAMPS_GROUP).ToString() + "," +  this.fi.ToString() + " ); SELECT SCOPE_IDENTITY() AS ANAID;";
                    cmd.ExecuteNonQuery();

                    // CommandText now holds the relation insert, so that is the statement text the
                    // insert trace records, while the notes list every group field.
                    if (traceActive)
                    {
                        base.SaveTrace(CurrentUsernameEdit, Action.INSERT, cmd.CommandText, 
                            "New record ID = " + this.fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                    }

                    String GeneratedStr;
                    // Runs after all three rows exist, passing this.ID and the true,false,false
                    // flag pattern that only the insert path uses; GeneratedStr is not read
                    // afterwards.
                    bigQuery.GenerateNodesAndAddressesEmergencyLampGroups(this.name, this.ID, true, false, false, out GeneratedStr);

                    // timeStamp and usernameEdit are set in memory only; no statement here writes
                    // them.
                    this.timeStamp = DateTime.Now;
                    this.usernameEdit = CurrentUsernameEdit;
                    ret = true;
                }
                else
                {
                    // An empty note skips both updates and the regeneration call.
                    String TraceNotes = GetSaveChangesTraceNotes();
                    if (TraceNotes.Length > 0)
                    {
                        cmd.CommandText = "UPDATE EMERGENCY_LAMPS_GROUPS " + 
                            "SET   NAME = @NAME, DESCRIPTION = @DESCRIPTION, " +
                            " DELAY = " + Convert.ToInt32(this.delay).ToString() + ", INSTANCEGUID = @INSTANCEGUID " +
                            " WHERE ID=" + this.ID.ToString() + ";";
                        cmd.Parameters.AddWithValue("@NAME", this.name ?? "");
                        cmd.Parameters.AddWithValue("@DESCRIPTION", this.description ?? "");
                        cmd.Parameters.AddWithValue("@INSTANCEGUID", this.instanceGUID ?? "");
                        // ret depends only on whether the group row matched; the notification
                        // update below does not change it.
                        ret = (cmd.ExecuteNonQuery() > 0);

                        int iWithMail = 0;
                        if (mailReceivers.Length > 0)
                        {
                            iWithMail = 1;
                        }

                        // The notification ID is read from NOTIFICATION_RELATIONS on each update
                        // and replaces idNotification. If no relation row exists, ExecuteScalar
                        // returns null, Convert.ToInt32 turns that into 0, and the following
                        // UPDATE matches no row.
                        cmd.CommandText = "  select ID_Notification from NOTIFICATION_RELATIONS " +
                             " where ObjectKind = " + ((int)global::BIG.Static.Enum.NotificationObjectKind.EMERGENCYLAMPS_GROUP).ToString() +
                             " and ObjectID = " + this.ID.ToString();
                        idNotification = Convert.ToInt32(cmd.ExecuteScalar());

                        // MailReceivers, WithMail and LANGUAGE are rewritten on every group
                        // update, even when only the description changed.
                        cmd.CommandText = "UPDATE NOTIFICATIONS " +
                            "SET   MailReceivers = @MAIL_RECEIVERS, WithMail = " + iWithMail.ToString() + ", " +
                            " LANGUAGE = @LANGUAGE " +
                            "WHERE ID=" + idNotification.ToString() + ";";
                        cmd.Parameters.AddWithValue("@MAIL_RECEIVERS", this.mailReceivers);
                        cmd.Parameters.AddWithValue("@LANGUAGE", this.language ?? "");
                        cmd.ExecuteNonQuery();

                        if (traceActive)
                        {
                            // Records the NOTIFICATIONS update, the last statement placed in
                            // CommandText, with notes covering the group fields.
                            base.SaveTrace(CurrentUsernameEdit, Action.UPDATE, cmd.CommandText, TraceNotes);
                        }

                        // Regeneration with the false,true,false pattern runs only when the note
                        // text contains "NAME"; a change limited to other fields skips it.
                        if(TraceNotes.Contains("NAME"))
                        {
                            String GeneratedStr;
                            bigQuery.GenerateNodesAndAddressesEmergencyLampGroups(this.name, this.ID, false, true, false, out GeneratedStr);
                        }
                        if (ret)
                        {
                            this.timeStamp = DateTime.Now;
                            this.usernameEdit = CurrentUsernameEdit;
                            ret = true;
                        }
                    }
                    else
                    {
                        ret = true;
                    }
                }
                // Advances the baseline on every path that did not throw, including the no-change
                // path.
                this.UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", ex.Message);
                }
                ExceptionMessage = ex.Message;
                ret = false;
            }
            finally
            {
                if (con != null)
                {
                    if (con.State != System.Data.ConnectionState.Closed)
                    {
                        con.Close();
                    }
                }
            }
            return (ret);
        }
        /// <summary>
        /// Returns true when every statement runs without an exception, regardless of row counts,
        /// and false otherwise; fi is reset only on success.
        /// </summary>
        public override Boolean Delete(String CurrentUsernameEdit)
        {
            Boolean ret = false;
            SqlConnection con = new SqlConnection();
            try
            {
                con.ConnectionString = this.connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = con;
                cmd.CommandType = CommandType.Text;
                con.Open();

                String GeneratedStr;
                // Called before any row is removed, with the false,false,true flag pattern used
                // only here.
                bigQuery.GenerateNodesAndAddressesEmergencyLampGroups(this.name, this.ID, false, false, true, out GeneratedStr);

                // Rows that refer to the group are deleted first and the group row last. Each
                // statement takes effect on its own, so an exception partway leaves the earlier
                // deletions in place.
                cmd.CommandText = "DELETE FROM EMERGENCY_LAMPS_EMERGENCY_LAMPS_GROUPS" +
                            " WHERE ID_EMERGENCY_LAMPS_GROUP=" + this.fi.ToString();
                cmd.ExecuteNonQuery();

                // Uses idNotification as last assigned by SaveChanges on this instance; on an
                // instance never saved it is still -1, and this statement and the next match
                // nothing.
                cmd.CommandText = "DELETE FROM NOTIFICATION_RELATIONS" +
                    " WHERE ID_Notification =" + idNotification.ToString() + 
                    " AND ObjectKind = " + ((int)global::BIG.Static.Enum.NotificationObjectKind.EMERGENCYLAMPS_GROUP).ToString() +
                    " AND ObjectID = " + this.ID.ToString();
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DELETE FROM NOTIFICATIONS" +
                    " WHERE ID =" + idNotification.ToString();
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DELETE FROM EMERGENCY_LAMPS_GROUPS" +
                            " WHERE ID=" + this.fi.ToString();
                cmd.ExecuteNonQuery();

                if (traceActive)
                {
                    // CommandText now holds the group delete; the notes list every traced field
                    // with its current value.
                    base.SaveTrace(CurrentUsernameEdit, Action.DELETE, cmd.CommandText,
                        "Removed record ID = " + this.fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                }

                // A later SaveChanges on this object would take the insert path and create a new
                // group, notification and relation.
                this.fi = -1;
                ret = true;
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", ex.Message);
                }
                ret = false;
            }
            finally
            {
                if (con != null)
                {
                    if (con.State != System.Data.ConnectionState.Closed)
                    {
                        con.Close();
                    }
                }
            }
            return (ret);
        }
    }
}
