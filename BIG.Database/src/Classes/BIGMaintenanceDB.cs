/*
 * Holds one maintenance record, stores it in the MAINTENANCE table, and keeps the notice and delay
 * alert logics tied to it in step with its hour settings. UpdatePreviousValues takes a snapshot of
 * the editable fields. GetSaveChangesTraceNotes compares the current fields against that snapshot
 * to build trace notes, and those notes decide whether SaveChanges runs an UPDATE at all and
 * whether ReloadMaintenanceLogics must rebuild the notice or delay logic. When a logic is created
 * or removed its ID changes, so SaveChanges calls itself once more with reloadConfig false to
 * store that ID. Errors are logged through bigLogger when it is present and returned as a false
 * result rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using BIG.Static.Enum;
using System.Reflection;
using System.Runtime.InteropServices;
using BIG.Shared.Classes;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Exposed to COM with no generated class interface, so COM callers reach it through
    /// IBIGMaintenanceDB. The -1 defaults on the notification and logic ID fields fail every "&gt;
    /// 0" test in ReloadMaintenanceLogics, so a fresh object links no notification or logic.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGMaintenanceDB : BIGAbstractClassDB, IBIGMaintenanceDB
    {

        private string name = "";
        private string description = "";
        private int idCalendar = -1;
        private int hourlyRange = 0;
        /// <summary>
        /// hourLastExecution and dateTimeLastExecution are only held in memory here. Neither SQL
        /// statement writes them and the trace notes do not compare them, so changing only these
        /// makes SaveChanges return true without touching the database.
        /// </summary>
        private int hourLastExecution = 0;
        /// <summary>
        /// partialNextHourMeterAddress is Operand1 of both generated logic conditions. Changing it
        /// alone does not rebuild the logics, because only changes to the notice or delay fields
        /// trigger ReloadMaintenanceLogics.
        /// </summary>
        private string totalHourMeterAddress = "";
        private string partialPreviousHourMeterAddress = "";
        private string partialNextHourMeterAddress = "";
        /// <summary>
        /// The notice pair and the delay pair each hold a notification ID and an hour threshold. An
        /// hour value of 0 or less makes ReloadMaintenanceLogics remove the matching logic instead
        /// of building it.
        /// </summary>
        private int idNotificationNotice = -1;
        private int notificationNoticeHour = 0;
        private int idNotificationDelay = -1;
        private int notificationDelayHour = 0;
        /// <summary>
        /// IDs of the generated logics. ReloadMaintenanceLogics writes them when it creates a logic
        /// and sets them to 0 when it deletes one, and SaveChanges stores them in the
        /// ID_LOGIC_NOTIFICATION_* columns.
        /// </summary>
        private int idNotificationLogicNotice = -1;
        private int idNotificationLogicDelay = -1;

        private DateTime dateTimeLastExecution = DateTime.MinValue;

        public int HourLastExecution
        {
            get { return hourLastExecution; }
            set { hourLastExecution = value; }
        }

        public DateTime DateTimeLastExecution
        {
            get { return dateTimeLastExecution; }
            set { dateTimeLastExecution = value; }
        }

        public String Name
        {
            get { return name; }
            set { name = value; }
        }

        public String Description
        {
            get { return description; }
            set { description = value; }
        }

        public int IdCalendar
        {
            get { return idCalendar; }
            set { idCalendar = value; }
        }

        public int HourlyRange
        {
            get { return hourlyRange; }
            set { hourlyRange = value; }
        }

        public string TotalHourMeterAddress
        {
            get { return totalHourMeterAddress; }
            set { totalHourMeterAddress = value; }
        }

        public string PartialPreviousHourMeterAddress
        {
            get { return partialPreviousHourMeterAddress; }
            set { partialPreviousHourMeterAddress = value; }
        }

        public string PartialNextHourMeterAddress
        {
            get { return partialNextHourMeterAddress; }
            set { partialNextHourMeterAddress = value; }
        }

        public int IdNotificationNotice
        {
            get { return idNotificationNotice; }
            set { idNotificationNotice = value; }
        }

        public int NotificationNoticeHour
        {
            get { return notificationNoticeHour; }
            set { notificationNoticeHour = value; }
        }

        public int IdNotificationDelay
        {
            get { return idNotificationDelay; }
            set { idNotificationDelay = value; }
        }

        public int NotificationDelayHour
        {
            get { return notificationDelayHour; }
            set { notificationDelayHour = value; }
        }

        /// <summary>
        /// Property and field names differ in word order: IDLogicNotificationNotice reads and
        /// writes idNotificationLogicNotice. The SQL statements read the logic IDs through these
        /// properties rather than through the fields.
        /// </summary>
        public int IDLogicNotificationNotice
        {
            get { return idNotificationLogicNotice; }
            set { idNotificationLogicNotice = value; }
        }

        public int IDLogicNotificationDelay
        {
            get { return idNotificationLogicDelay; }
            set { idNotificationLogicDelay = value; }
        }

        #region Constructors

        /// <summary>
        /// Each constructor only forwards its arguments to the matching base constructor; this
        /// class adds no setup of its own.
        /// </summary>
        public BIGMaintenanceDB()
            : base()
        {
        }

        public BIGMaintenanceDB(String DBConnectionString, Boolean TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }

        public BIGMaintenanceDB(ref Logger BIGLogger, String DBConnectionString, Boolean TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        #endregion
        /// <summary>
        /// Snapshot taken by UpdatePreviousValues and compared by GetSaveChangesTraceNotes. Its
        /// defaults equal the field defaults, so before any snapshot a new object reports only the
        /// fields a caller has set; for example, setting Name to "A" yields a single name entry.
        /// </summary>
        string previous_name = "";
        string previous_description = "";
        int previous_idCalendar = -1;
        int previous_hourlyRange = 0;
        string previous_totalHourMeterAddress = "";
        string previous_partialPreviousHourMeterAddress = "";
        string previous_partialNextHourMeterAddress = "";
        int previous_idNotificationNotice = -1;
        int previous_idNotificationDelay = -1;
        int previous_idNotificationLogicNotice = -1;
        /// <summary>
        /// Holds the snapshot of idNotificationLogicDelay under this name; both
        /// UpdatePreviousValues and the delay-logic comparison refer to it.
        /// </summary>
        int previous_idNotificationLogicelay = -1;

        int previous_notificationNoticeHour = 0;
        int previous_notificationDelayHour = 0;

        /// <summary>
        /// Copies every traced field into its snapshot, so the next GetSaveChangesTraceNotes(false)
        /// returns an empty string. SaveChanges calls this at the end of its try block, so after an
        /// exception the same differences are found again on the next save.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_name = name;
            previous_description = description;
            previous_idCalendar = idCalendar;
            previous_hourlyRange = hourlyRange;
            previous_totalHourMeterAddress = totalHourMeterAddress;
            previous_partialPreviousHourMeterAddress = partialPreviousHourMeterAddress;
            previous_partialNextHourMeterAddress = partialNextHourMeterAddress;
            previous_idNotificationNotice = idNotificationNotice;
            previous_notificationNoticeHour = notificationNoticeHour;
            previous_idNotificationDelay = idNotificationDelay;
            previous_notificationDelayHour = notificationDelayHour;
            previous_idNotificationLogicNotice = idNotificationLogicNotice;
            previous_idNotificationLogicelay = idNotificationLogicDelay;
        }

        /// <summary>
        /// The default notes list only changed fields; an empty result is what lets SaveChanges
        /// skip the UPDATE.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Builds the note by appending one entry per field through AddDifferenceToTraceNote, with
        /// the field name passed as the first argument. SaveChanges later searches this text for
        /// those names to choose which logics to rebuild. With bTraceAll true every field is listed
        /// whether it changed or not, which is how inserts and deletes record the whole record.
        /// </summary>
        protected string GetSaveChangesTraceNotes(Boolean bTraceAll)
        {
            string ret = "";
            try
            {
                if (bTraceAll || previous_name != name)
                    AddDifferenceToTraceNote("name", previous_name, name, ref ret);
                if (bTraceAll || previous_description != description)
                    AddDifferenceToTraceNote("description", previous_description, description, ref ret);
                if (bTraceAll || previous_idCalendar != idCalendar)
                    AddDifferenceToTraceNote("idCalendar", previous_idCalendar, idCalendar, ref ret);
                if (bTraceAll || previous_hourlyRange != hourlyRange)
                    AddDifferenceToTraceNote("hourlyRange", previous_hourlyRange, hourlyRange, ref ret);
                if (bTraceAll || previous_totalHourMeterAddress != totalHourMeterAddress)
                    AddDifferenceToTraceNote("totalHourMeterAddress", previous_totalHourMeterAddress, totalHourMeterAddress, ref ret);
                if (bTraceAll || previous_partialPreviousHourMeterAddress != partialPreviousHourMeterAddress)
                    AddDifferenceToTraceNote("partialPreviousHourMeterAddress", previous_partialPreviousHourMeterAddress, partialPreviousHourMeterAddress, ref ret);
                if (bTraceAll || previous_partialNextHourMeterAddress != partialNextHourMeterAddress)
                    AddDifferenceToTraceNote("partialNextHourMeterAddress", previous_partialNextHourMeterAddress, partialNextHourMeterAddress, ref ret);
                if (bTraceAll || previous_idNotificationNotice != idNotificationNotice)
                    AddDifferenceToTraceNote("idNotificationNotice", previous_idNotificationNotice, idNotificationNotice, ref ret);
                if (bTraceAll || previous_notificationNoticeHour != notificationNoticeHour)
                    AddDifferenceToTraceNote("notificationNoticeHour", previous_notificationNoticeHour, notificationNoticeHour, ref ret);
                if (bTraceAll || previous_idNotificationDelay != idNotificationDelay)
                    AddDifferenceToTraceNote("idNotificationDelay", previous_idNotificationDelay, idNotificationDelay, ref ret);
                if (bTraceAll || previous_notificationDelayHour != notificationDelayHour)
                    AddDifferenceToTraceNote("notificationDelayHour", previous_notificationDelayHour, notificationDelayHour, ref ret);
                // The delay logic ID is compared before the notice logic ID, so the note lists
                // them in that order.
                if (bTraceAll || previous_idNotificationLogicelay != idNotificationLogicDelay)
                    AddDifferenceToTraceNote("idNotificationLogicDelay", previous_idNotificationLogicelay, idNotificationLogicDelay, ref ret);
                if (bTraceAll || previous_idNotificationLogicNotice != idNotificationLogicNotice)
                    AddDifferenceToTraceNote("idNotificationLogicNotice", previous_idNotificationLogicNotice, idNotificationLogicNotice, ref ret);
            }
            catch (Exception ex)
            {
                // On an exception the note built so far is still returned, holding only the
                // entries appended before the failure.
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// Sets the fixed trace classification for maintenance records: the maintenance area, the
        /// database section, and no category or subcategory.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = Static.Enum.BlackBox.Area.baMaintenance;
            traceSection = Static.Enum.BlackBox.Section.bsDatabase;
            traceCategory = Static.Enum.BlackBox.Category.bctNone;
            traceSubCategory = Static.Enum.BlackBox.SubCategory.bcsNone;
            fj = "MAINTENANCE";
        }

        /// <summary>
        /// Trace entries use the description text as keywords, not the name.
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return description;
        }

        /// <summary>
        /// Convenience overload that always allows the logic rebuild.
        /// </summary>
        public Boolean SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage, ref BIGServer3.BIGServer BigSrv3)
        {
            return this.SaveChanges(CurrentUsernameEdit, out ExceptionMessage, ref BigSrv3, true);
        }

        /// <summary>
        /// Inserts when fi is -1; otherwise it updates only if the trace notes show a change. The
        /// connection is opened here and closed in finally, and the nested call below opens its own
        /// connection while this one is still open.
        /// </summary>
        public Boolean SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage, ref BIGServer3.BIGServer BigSrv3, Boolean reloadConfig)
        {
            Boolean ret = false;
            SqlConnection sqlConnection = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                sqlConnection.ConnectionString = connectionString;
                SqlCommand sqlCommand = new SqlCommand();
                sqlCommand.Connection = sqlConnection;
                sqlCommand.CommandType = CommandType.Text;
                // The username is the only bound parameter. Every other value is concatenated into
                // the text: strings go through StrToSQL inside quotes and numbers go through
                // ToString.
                sqlCommand.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                sqlConnection.Open();

                if (fi == -1)
                {
                    // The batch inserts the row with GETDATE() as its timestamp and then selects
                    // SCOPE_IDENTITY(). NOCOUNT keeps the row-count message out of the results,
                    // and ExecuteScalar returns that identity value.
                    sqlCommand.CommandText = "SET NOCOUNT ON; "
                        + "INSERT INTO MAINTENANCE "
                        + "(NAME,DESCRIPTION,ID_CALENDAR,HOURLY_RANGE,TOTAL_HOUR_METER_ADDRESS,"
                        + "PARTIAL_PREVIOUS_HOUR_METER_ADDRESS,PARTIAL_NEXT_HOUR_METER_ADDRESS,"
                        + "ID_NOTIFICATION_NOTICE,NOTIFICATION_NOTICE_HOUR,ID_NOTIFICATION_DELAY,NOTIFICATION_DELAY_HOUR, USERNAME, TIMESTAMP, ID_LOGIC_NOTIFICATION_NOTICE,ID_LOGIC_NOTIFICATION_DELAY ) "
                        + "values ('" + Static.Conversion.StrToSQL(name) + "','" + Static.Conversion.StrToSQL(description) + "'," + idCalendar.ToString() + ","
                        + hourlyRange.ToString() + ",'" + Static.Conversion.StrToSQL(totalHourMeterAddress) + "','" + Static.Conversion.StrToSQL(partialPreviousHourMeterAddress) + "','" + Static.Conversion.StrToSQL(partialNextHourMeterAddress) + "'," + idNotificationNotice.ToString() + ","
                        + notificationNoticeHour.ToString() + "," + idNotificationDelay.ToString() + "," + notificationDelayHour.ToString() + ", @USERNAME, GETDATE(), " + IDLogicNotificationNotice.ToString() + ", " + IDLogicNotificationDelay.ToString() + ");SELECT SCOPE_IDENTITY() AS ANAID;";
                    // Convert.ToInt32 turns the decimal identity into the int stored in fi, so the
                    // next SaveChanges on this object takes the UPDATE branch.
                    fi = Convert.ToInt32(sqlCommand.ExecuteScalar());
                    // Inserts trace every field because the new row has no earlier state to
                    // compare against. The insert path never calls ReloadMaintenanceLogics, so no
                    // notice or delay logic exists for a new record until a later update changes
                    // one of those fields.
                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.baAdd, sqlCommand.CommandText, "New record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                    ret = true;
                }
                else
                {
                    // The comparison runs before any SQL. When every field equals its snapshot,
                    // the notes are empty and the method returns true without executing anything.
                    String traceNotes = GetSaveChangesTraceNotes();
                    if (traceNotes.Length > 0)
                    {
                        // Writes all traced columns, not just the changed ones, stamps USERNAME
                        // and TIMESTAMP, and finds the row through ID.
                        sqlCommand.CommandText =
                            "UPDATE MAINTENANCE SET " +
                            "NAME = '" + Static.Conversion.StrToSQL(name) + "'," +
                            "DESCRIPTION = '" + Static.Conversion.StrToSQL(description) + "'," +
                            "ID_CALENDAR = " + idCalendar.ToString() + "," +
                            "HOURLY_RANGE = " + hourlyRange.ToString() + "," +
                            "TOTAL_HOUR_METER_ADDRESS = '" + Static.Conversion.StrToSQL(totalHourMeterAddress) + "'," +
                            "PARTIAL_PREVIOUS_HOUR_METER_ADDRESS = '" + Static.Conversion.StrToSQL(partialPreviousHourMeterAddress) + "'," +
                            "USERNAME = @USERNAME, TIMESTAMP=GETDATE()," +
                            "PARTIAL_NEXT_HOUR_METER_ADDRESS = '" + Static.Conversion.StrToSQL(partialNextHourMeterAddress) + "'," +
                            "ID_NOTIFICATION_NOTICE = " + idNotificationNotice.ToString() + "," +
                            "NOTIFICATION_NOTICE_HOUR = " + notificationNoticeHour.ToString() + "," +
                            "ID_NOTIFICATION_DELAY = " + idNotificationDelay.ToString() + "," +
                            "NOTIFICATION_DELAY_HOUR = " + notificationDelayHour.ToString() + "," +
                            "  ID_LOGIC_NOTIFICATION_NOTICE = " + IDLogicNotificationNotice.ToString() + "," +
                            "ID_LOGIC_NOTIFICATION_DELAY = " + IDLogicNotificationDelay.ToString() + " " +
                            "WHERE ID=" + ID.ToString();
                        // The result is true when at least one row matched. If no row matched it
                        // is false, but the logic rebuild and the snapshot below still run.
                        ret = sqlCommand.ExecuteNonQuery() > 0;
                        if (traceActive)
                            SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.baChange, sqlCommand.CommandText, traceNotes);
                        // The rebuild flags come from the note text. Notice is set when the note
                        // mentions idNotificationNotice or notificationNoticeHour, and Delay when
                        // it mentions idNotificationDelay or notificationDelayHour. For example,
                        // changing only notificationDelayHour from 0 to 5 calls
                        // ReloadMaintenanceLogics(false, true, ...), which creates a logic and
                        // returns true. The nested SaveChanges with reloadConfig false then stores
                        // the new ID without starting another rebuild, and its ExceptionMessage
                        // replaces the one set by this call.
                        if (ret)
                            ret = true;
                        /*some change in idNotificationNotice or notificationNoticeHour?*/
                        if (reloadConfig && this.ReloadMaintenanceLogics((traceNotes.Contains("idNotificationNotice") || traceNotes.Contains("notificationNoticeHour")),
                            (traceNotes.Contains("idNotificationDelay") || traceNotes.Contains("notificationDelayHour")), ref BigSrv3))
                        {

                            /*save again so that the new logic IDs of the notice and delay notifications are stored*/
                            this.SaveChanges(CurrentUsernameEdit, out ExceptionMessage, ref BigSrv3, false);
                        }
                    }
                    else
                        ret = true;
                }
                // The snapshot is refreshed only here, so the nested save above still sees the
                // earlier differences and its UPDATE is not skipped. Both calls end by taking the
                // snapshot.
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // Any failure is logged, copied into ExceptionMessage and reported as false. The
                // snapshot is not refreshed, so the same differences are detected on the next
                // attempt.
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message);
                ExceptionMessage = ex.Message;
                ret = false;
            }
            finally
            {
                // Closed on every path, whether the SQL succeeded, found nothing to change, or
                // threw.
                if (sqlConnection != null && sqlConnection.State != ConnectionState.Closed)
                    sqlConnection.Close();
            }
            return ret;
        }

        /// <summary>
        /// Base-class overload: it passes a null server, so the logic rows are still rebuilt in the
        /// database but no refresh command is sent.
        /// </summary>
        public override Boolean SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            BIGServer3.BIGServer BigSrv3 = null;
            return SaveChanges(CurrentUsernameEdit, out ExceptionMessage, ref BigSrv3);
        }

        /// <summary>
        /// Rebuilds or removes the notice logic when Notice is true and the delay logic when Delay
        /// is true, using the current field values. Returns true only when a logic was created or
        /// deleted, that is, when idNotificationLogicNotice or idNotificationLogicDelay changed and
        /// must be saved. Updating an existing logic leaves its ID as it is. The database writes
        /// use the inherited usernameEdit, not the username passed to SaveChanges.
        /// </summary>
        private Boolean ReloadMaintenanceLogics(Boolean Notice, Boolean Delay, ref BIGServer3.BIGServer BigSrv3)
        {
            Boolean ret = false;
            Exception exception = null;
            try
            {
                // Set whenever either branch runs, even if that branch only removed something, so
                // one refresh at the end covers both.
                Boolean MustReloadBiglogics = false;
                BIGQuery myBIGQuery = new BIGQuery(ref bigLogger, connectionString);

                if (Notice)
                {
                    MustReloadBiglogics = true;

                    // A positive notice hour means the logic should exist; 0 or less means it
                    // should be removed.
                    if (notificationNoticeHour > 0)
                    {
                        // An existing logic is reused: its function is cleared, its description
                        // updated, and its old conditions deleted. This way the condition created
                        // below replaces them instead of being added to them.
                        if (idNotificationLogicNotice > 0)
                        {
                            BIGLogicDB myBIGLogicDB = null;
                            if (myBIGQuery.GetBIGLogicByID(idNotificationLogicNotice, out myBIGLogicDB, out exception))
                            {
                                myBIGLogicDB.LogicFunction = "";
                                myBIGLogicDB.Description = "Maintenance " + name + " less than " + notificationNoticeHour.ToString() + " hours to expiration";
                                myBIGLogicDB.Updated = true;
                                myBIGLogicDB.SaveChanges(usernameEdit);

                                List<BIGLogicConditionDB> myConitionList = null;
                                if (myBIGQuery.GetBIGLogicConditionByIDLogic(idNotificationLogicNotice, out myConitionList))
                                {
                                    for (int i = 0; i < myConitionList.Count; i++)
                                    {
                                        myConitionList[i].Delete(usernameEdit);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // With no logic yet, a new active complex-condition logic is created
                            // that notifies on every execution and logs. Its SaveChanges supplies
                            // the ID kept in idNotificationLogicNotice, and the true result makes
                            // the caller save that ID.
                            BIGLogicDB myBIGLogicDB = new BIGLogicDB(ref bigLogger, connectionString, true);
                            myBIGLogicDB.Description = "Maintenance " + name + " less than " + notificationNoticeHour.ToString() + " hours to expiration";
                            myBIGLogicDB.Active = true;
                            myBIGLogicDB.Updated = true;
                            myBIGLogicDB.NotificationKind = Static.Enum.BIGLogicNotificationKind.blnkEveryTimeLogicExecuted;
                            myBIGLogicDB.Kind = Static.Enum.BIGLogicKind.blkComplexCondition;
                            myBIGLogicDB.Log = true;
                            myBIGLogicDB.SaveChanges(usernameEdit);
                            idNotificationLogicNotice = myBIGLogicDB.ID;
                            ret = true;
                        }

                        //create the logic condition
                        BIGLogicConditionDB myBIGLogicConditionDB = new BIGLogicConditionDB(ref bigLogger, connectionString, true);
                        // Single condition: the value at partialNextHourMeterAddress must be equal
                        // to or less than the notice hour. For example, notificationNoticeHour 10
                        // gives Operand2 "10", so the condition holds once the value at that
                        // address is 10 or lower.
                        myBIGLogicConditionDB.IDBigLogic = idNotificationLogicNotice;
                        myBIGLogicConditionDB.Operand1 = partialNextHourMeterAddress;
                        myBIGLogicConditionDB.Operand1Kind = BIGLogicOperandKind.blokAddress;
                        myBIGLogicConditionDB.Operand2 = notificationNoticeHour.ToString();
                        myBIGLogicConditionDB.Operand2Kind = BIGLogicOperandKind.blokValue;
                        myBIGLogicConditionDB.Operator = BIGLogicOperator.bloEqOrLess;
                        myBIGLogicConditionDB.SaveChanges(usernameEdit);
                        //create the notification relation

                        //remove past notification relation just in case

                        List<BIGNotificationDB> mybignotificationDB = null;
                        // Only the system-defined notification relations of this logic are removed
                        // before re-linking, so a change of idNotificationNotice does not leave
                        // the old notification attached.
                        if (myBIGQuery.GetNotificationsByObjectKindAndID(Static.Enum.NotificationObjectKind.nogklBIGLogic, idNotificationLogicNotice, out mybignotificationDB, SystemDefined: true))
                        {
                            for (int i = 0; i < mybignotificationDB.Count; i++)
                            {
                                myBIGQuery.RemoveNotificationRelation(mybignotificationDB[i].ID.ToString(), NotificationObjectKind.nogklBIGLogic, idNotificationLogicNotice, out exception);
                            }
                        }

                        // A notification ID of 0 or less leaves the logic with no notification
                        // relation.
                        if (idNotificationNotice > 0)
                        {
                            myBIGQuery.SaveNotificationRelation(idNotificationNotice.ToString(), NotificationObjectKind.nogklBIGLogic, idNotificationLogicNotice, out exception, false);
                        }

                    }
                    else
                    {
                        // Relations are removed only when a notice notification was set in the
                        // snapshot. The lookup uses the logic ID, not the notification ID.
                        if (previous_idNotificationNotice > 0)
                        {
                            //remove past notification relation just in case
                            List<BIGNotificationDB> mybignotificationDB = null;
                            if (myBIGQuery.GetNotificationsByObjectKindAndID(Static.Enum.NotificationObjectKind.nogklBIGLogic, idNotificationLogicNotice, out mybignotificationDB, SystemDefined: true))
                            {
                                for (int i = 0; i < mybignotificationDB.Count; i++)
                                {
                                    myBIGQuery.RemoveNotificationRelation(mybignotificationDB[i].ID.ToString(), NotificationObjectKind.nogklBIGLogic, idNotificationLogicNotice, out exception);
                                }
                            }
                        }

                        //remove biglogic

                        if (idNotificationLogicNotice > 0)
                        {
                            // The logic is deleted and its ID set to 0, which fails the "> 0"
                            // checks just like the -1 default. The true result makes the caller
                            // store the 0.
                            BIGLogicDB myBIGLogicDB = null;
                            if (myBIGQuery.GetBIGLogicByID(idNotificationLogicNotice, out myBIGLogicDB, out exception))
                            {
                                myBIGLogicDB.Delete(usernameEdit);
                                idNotificationLogicNotice = 0;
                                ret = true;
                            }
                        }
                    }

                }

                // Same steps as the notice branch, applied to the delay logic and its own hour and
                // notification fields.
                if (Delay)
                {
                    MustReloadBiglogics = true;

                    if (notificationDelayHour > 0)
                    {
                        // Clears any exception left by the notice branch before the delay lookups
                        // write to it.
                        exception = null;
                        if (idNotificationLogicDelay > 0)
                        {
                            BIGLogicDB myBIGLogicDB = null;
                            if (myBIGQuery.GetBIGLogicByID(idNotificationLogicDelay, out myBIGLogicDB, out exception))
                            {
                                myBIGLogicDB.LogicFunction = "";
                                myBIGLogicDB.Description = "Maintenance " + name + " expired from more than " + notificationDelayHour.ToString() + " hours!";
                                myBIGLogicDB.Updated = true;
                                myBIGLogicDB.SaveChanges(usernameEdit);

                                List<BIGLogicConditionDB> myConitionList = null;
                                if (myBIGQuery.GetBIGLogicConditionByIDLogic(idNotificationLogicDelay, out myConitionList))
                                {
                                    for (int i = 0; i < myConitionList.Count; i++)
                                    {
                                        myConitionList[i].Delete(usernameEdit);
                                    }
                                }
                            }
                        }
                        else
                        {
                            BIGLogicDB myBIGLogicDB = new BIGLogicDB(ref bigLogger, connectionString, true);
                            myBIGLogicDB.Description = "Maintenance " + name + " expired from more than " + notificationDelayHour.ToString() + " hours!";
                            myBIGLogicDB.Active = true;
                            myBIGLogicDB.Updated = true;
                            myBIGLogicDB.NotificationKind = Static.Enum.BIGLogicNotificationKind.blnkEveryTimeLogicExecuted;
                            myBIGLogicDB.Kind = Static.Enum.BIGLogicKind.blkComplexCondition;
                            myBIGLogicDB.Log = true;
                            myBIGLogicDB.SaveChanges(usernameEdit);
                            idNotificationLogicDelay = myBIGLogicDB.ID;
                            ret = true;
                        }

                        //create the logic condition
                        BIGLogicConditionDB myBIGLogicConditionDB = new BIGLogicConditionDB(ref bigLogger, connectionString, true);
                        myBIGLogicConditionDB.IDBigLogic = idNotificationLogicDelay;
                        // Reads the same meter address as the notice condition; only the threshold
                        // differs.
                        myBIGLogicConditionDB.Operand1 = partialNextHourMeterAddress;
                        myBIGLogicConditionDB.Operand1Kind = BIGLogicOperandKind.blokAddress;
                        // The threshold is stored as the negated hour count plus one, so with
                        // bloEqOrLess the rule fires once the counter has gone that many hours past
                        // zero. For example, notificationDelayHour 5 gives Operand2 "-4", so the
                        // rule holds at -4 hours and beyond.
                        myBIGLogicConditionDB.Operand2 = ((notificationDelayHour - 1) * -1).ToString();
                        myBIGLogicConditionDB.Operand2Kind = BIGLogicOperandKind.blokValue;
                        myBIGLogicConditionDB.Operator = BIGLogicOperator.bloEqOrLess;
                        myBIGLogicConditionDB.SaveChanges(usernameEdit);

                        //remove past notification relation just in case
                        List<BIGNotificationDB> mybignotificationDB = null;
                        // As in the notice branch, the system-defined relations of the delay logic
                        // are cleared before idNotificationDelay is linked again.
                        if (myBIGQuery.GetNotificationsByObjectKindAndID(Static.Enum.NotificationObjectKind.nogklBIGLogic, idNotificationLogicDelay, out mybignotificationDB, SystemDefined: true))
                        {
                            for (int i = 0; i < mybignotificationDB.Count; i++)
                            {
                                myBIGQuery.RemoveNotificationRelation(mybignotificationDB[i].ID.ToString(), NotificationObjectKind.nogklBIGLogic, idNotificationLogicDelay, out exception);
                            }
                        }

                        //create the notification relation
                        if (idNotificationDelay > 0)
                        {
                            myBIGQuery.SaveNotificationRelation(idNotificationDelay.ToString(), NotificationObjectKind.nogklBIGLogic, idNotificationLogicDelay, out exception, false);
                        }
                    }
                    else
                    {
                        // Removal mirrors the notice branch: first the relations, when a delay
                        // notification was set in the snapshot, then the logic itself.
                        if (previous_idNotificationDelay > 0)
                        {
                            //remove past notification relation just in case
                            List<BIGNotificationDB> mybignotificationDB = null;
                            if (myBIGQuery.GetNotificationsByObjectKindAndID(Static.Enum.NotificationObjectKind.nogklBIGLogic, idNotificationLogicDelay, out mybignotificationDB, SystemDefined: true))
                            {
                                for (int i = 0; i < mybignotificationDB.Count; i++)
                                {
                                    myBIGQuery.RemoveNotificationRelation(mybignotificationDB[i].ID.ToString(), NotificationObjectKind.nogklBIGLogic, idNotificationLogicDelay, out exception);
                                }
                            }
                        }

                        //remove biglogic

                        if (idNotificationLogicDelay > 0)
                        {
                            // Deleting sets idNotificationLogicDelay to 0 and returns true, so the
                            // caller saves the cleared ID.
                            BIGLogicDB myBIGLogicDB = null;
                            if (myBIGQuery.GetBIGLogicByID(idNotificationLogicDelay, out myBIGLogicDB, out exception))
                            {
                                myBIGLogicDB.Delete(usernameEdit);
                                idNotificationLogicDelay = 0;
                                ret = true;
                                myBIGLogicDB.Delete(usernameEdit);
                            }
                        }
                    }
                }

                #region caricamento razionalizzato (esegue la chiamata appena terminati gli inserimenti)

                // Runs once after both branches, so a single refresh picks up every change made
                // above.
                if (MustReloadBiglogics)
                {
                    long lastCommandID;
                    // Skipped when no server was passed, as in the two-argument SaveChanges
                    // overload; the lastCommandID output is not used.
                    if (BigSrv3 != null)
                        BigSrv3.Refresh("11111111-1111-1111-1111-111111111111",
                                        "RESERVED_DB_BIGLOGICS_REFRESH", "1", 0, "STRING", out lastCommandID, BIGServer3.Priority.prLow, "");
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Errors are only logged, and ret keeps whatever was set before the failure. A
                // logic created just before an exception therefore still has its ID saved by the
                // caller.
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// Removes only the MAINTENANCE row for fi; the notice and delay logics created by
        /// ReloadMaintenanceLogics are not touched here.
        /// </summary>
        public override Boolean Delete(string CurrentUsernameEdit)
        {
            Boolean ret = false;
            SqlConnection sqlConnection = new SqlConnection();
            try
            {
                sqlConnection.ConnectionString = connectionString;
                SqlCommand sqlCommand = new SqlCommand();
                sqlCommand.Connection = sqlConnection;
                sqlCommand.CommandType = CommandType.Text;
                sqlConnection.Open();
                sqlCommand.CommandText = "DELETE FROM MAINTENANCE WHERE ID=" + fi.ToString();
                // The affected-row count is ignored, so a missing row still counts as a successful
                // delete.
                sqlCommand.ExecuteNonQuery();
                // The trace lists every field, with bTraceAll true, so the removed record's
                // content is kept in the trace.
                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.baRemove, sqlCommand.CommandText, "Removed record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                // Resetting fi to -1 makes a later SaveChanges on this object insert the record
                // again as a new row.
                fi = -1;
                ret = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message);
                // fi keeps its value on failure, so a retry targets the same ID.
                ret = false;
            }
            finally
            {
                if (sqlConnection != null && sqlConnection.State != ConnectionState.Closed)
                    sqlConnection.Close();
            }
            return ret;
        }
    }
}
