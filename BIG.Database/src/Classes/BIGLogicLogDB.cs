/*
 * Maps one row of the BIGLOGICS_LOG table onto a COM-visible object whose properties hold the
 * row's columns. Most string setters pass values through Conversion.DelphiValueToString, and the
 * *AsString properties turn the three timestamps into text and back. UpdatePreviousValues copies
 * the current fields into a snapshot, and GetSaveChangesTraceNotes lists the fields that differ
 * from it. SaveChanges uses that list to choose between an UPDATE and doing nothing, while a -1 in
 * fi sends it down the INSERT path instead. The snapshot is refreshed after each save that does
 * not throw, so saving twice with no edits in between sends only one statement.
 */
using System;
using System.Runtime.InteropServices;
using System.Data;
using System.Data.SqlClient;
using BIG.Static.Enum;

using System.Data;
using BIG.Static;
using BIG.Shared.Classes;
using BlackBox = BIG.Static.Enum.BlackBox;

namespace BIG.Database.Classes
{
    /// <summary>
    /// ClassInterfaceType.None means no class interface is generated for COM, so COM clients reach
    /// this object through the interfaces it implements, such as IBIGLogicLogDB, rather than
    /// through its public class members.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGLogicLogDB : BIGAbstractClassDB, IBIGLogicLogDB
    {
        /// <summary>
        /// These are the current column values. Strings start empty and dates start at
        /// DateTime.MinValue, and SaveChanges writes these starting values as they are if nothing
        /// sets the fields first.
        /// </summary>
        private  string description = "";
        private  string pcName = "";
        private  string notes = "";
        private  DateTime timestampSolution = DateTime.MinValue;

        private BIGLogicKind kind = BIGLogicKind.NUMBER;
        private int priority = 1;

        private DateTime solveLaterTimeStamp = DateTime.MinValue;
        private string solveLaterUsername = "";
        private string solveLaterNotes = "";

        private DateTime resetTimeStamp = DateTime.MinValue;
        private string resetpcName = "";
        private string resetUsername = "";
        private string resetNotes = "";

        private int idBIGLogic;
        private int idTypeAlarm;
        private int idEnvironment;
        private BIGLogicLogState state;
        private bool evaluatedValue;
        private int notificationId;

        /// <summary>
        /// Each previous_ field mirrors one current field. Only UpdatePreviousValues assigns them,
        /// and GetSaveChangesTraceNotes compares each pair to decide whether the row was edited.
        /// </summary>
        private string previous_description = "";
        private string previous_pcName = "";
        private string previous_notes = "";
        private DateTime previous_timestampSolution = DateTime.MinValue;
        private BIGLogicKind previous_kind = BIGLogicKind.NUMBER;

        private DateTime previous_solveLaterTimeStamp = DateTime.MinValue;
        private string previous_solveLaterUsername = "";
        private string previous_solveLaterNotes = "";

        private DateTime previous_resetTimeStamp = DateTime.MinValue;
        private string previous_resetpcName = "";
        private string previous_resetUsername = "";
        private string previous_resetNotes = "";

        private int previous_idBIGLogic;
        private int previous_idTypeAlarm;
        private int previous_idEnvironment;
        private BIGLogicLogState previous_state;
        private bool previous_evaluatedValue;
        private int previous_notificationId;

        public int IDBIGLogic
        {
            get { return idBIGLogic; }
            set { idBIGLogic = value; }
        }

        public int IDTypeAlarm
        {
            get { return idTypeAlarm; }
            set { idTypeAlarm = value; }
        }

        public int Priority
        {
            get { return priority; }
            set { priority = value; }
        }

        public int IDEnvironment
        {
            get { return idEnvironment; }
            set { idEnvironment = value; }
        }

        public string Description
        {
            get { return description; }
            // This setter, and every string setter down to SolveLaterNotes, stores the value only
            // after passing it through Conversion.DelphiValueToString. The Reset* string setters
            // further down store the value unchanged.
            set { description = Conversion.DelphiValueToString(value); }
        }

        public string Pcname
        {
            get { return pcName; }
            set { pcName = Conversion.DelphiValueToString(value); }
        }

        public string Notes
        {
            get { return notes; }
            set { notes = Conversion.DelphiValueToString(value); }
        }

        public DateTime TimestampSolution
        {
            get { return timestampSolution; }
            set { timestampSolution = value; }
        }

        /// <summary>
        /// This property and TimestampSolution share one backing field. The getter formats it with
        /// GetTimeStampWelbeRiaFormat with false as the second argument, and the setter parses the
        /// incoming text back into the DateTime field.
        /// </summary>
        public string TimestampSolutionAsString
        {
            get { return BIG.Static.BIG.GetTimeStampWelbeRiaFormat(timestampSolution, false); }
            set { timestampSolution = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(Conversion.DelphiValueToString(value)); }
        }

        public DateTime TimestampSolveLater
        {
            get { return solveLaterTimeStamp; }
            set { solveLaterTimeStamp = value; }
        }

        /// <summary>
        /// Works the same way as TimestampSolutionAsString, but over solveLaterTimeStamp.
        /// </summary>
        public string TimestampSolveLaterAsString
        {
            get { return BIG.Static.BIG.GetTimeStampWelbeRiaFormat(solveLaterTimeStamp, false); }
            set { solveLaterTimeStamp = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(Conversion.DelphiValueToString(value)); }
        }

        public string SolveLaterUsername
        {
            get { return solveLaterUsername; }
            set { solveLaterUsername = Conversion.DelphiValueToString(value); }
        }

        public string SolveLaterNotes
        {
            get { return solveLaterNotes; }
            set { solveLaterNotes = Conversion.DelphiValueToString(value); }
        }

        public DateTime ResetTimestamp
        {
            get { return resetTimeStamp; }
            set { resetTimeStamp = value; }
        }

        /// <summary>
        /// Works the same way as TimestampSolutionAsString, but over resetTimeStamp.
        /// </summary>
        public string ResetTimestampAsString
        {
            get { return BIG.Static.BIG.GetTimeStampWelbeRiaFormat(resetTimeStamp, false); }
            set { resetTimeStamp = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(Conversion.DelphiValueToString(value)); }
        }

        /// <summary>
        /// Unlike the string setters above, the four Reset* string properties store the incoming
        /// value without any conversion.
        /// </summary>
        public string ResetUsername
        {
            get { return resetUsername; }
            set { resetUsername = value; }
        }

        public string ResetNotes
        {
            get { return resetNotes; }
            set { resetNotes = value; }
        }

        public string ResetPcname
        {
            get { return resetpcName; }
            set { resetpcName = value; }
        }

        public int NotificationId
        {
            get { return notificationId; }
            set { notificationId = value; }
        }

        public BIGLogicLogState State
        {
            get { return state; }
            set { state = value; }
        }

        public BIGLogicKind Kind // boolean o numérico
        {
            get { return kind; }
            set { kind = value; }
        }

        public bool EvaluatedValue //para lógicos de tipo boolean, el valor evaluado.
        {
            get { return evaluatedValue; }
            set { evaluatedValue = value; }
        }

        /// <summary>
        /// Sets the inherited timeStamp to a fixed starting value. SaveChanges writes timeStamp
        /// into the TIMESTAMP column on both INSERT and UPDATE, so this value is stored unless the
        /// caller changes it first.
        /// </summary>
        public BIGLogicLogDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
            timeStamp = new DateTime(1990, 1, 1);
        }

        /// <summary>
        /// Makes the present field values the baseline for change detection. SaveChanges calls this
        /// at the end of a successful INSERT, an UPDATE or a save with nothing to do, so later
        /// edits are measured against what was just saved.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            this.previous_idBIGLogic = idBIGLogic;
            this.previous_idTypeAlarm = idTypeAlarm;
            this.previous_idEnvironment = idEnvironment;
            this.previous_description = description;
            this.previous_pcName = pcName;
            this.previous_notes = notes;
            this.previous_timestampSolution = timestampSolution;
            this.previous_state = state;
            this.previous_kind = kind;
            this.previous_evaluatedValue = evaluatedValue;
            this.previous_solveLaterTimeStamp = solveLaterTimeStamp;
            this.previous_solveLaterUsername = solveLaterUsername;
            this.previous_solveLaterNotes = solveLaterNotes;
            this.previous_resetNotes = resetNotes;
            this.previous_resetpcName = resetpcName;
            this.previous_resetTimeStamp = resetTimeStamp;
            this.previous_resetUsername = resetUsername;
            this.previous_notificationId = notificationId;
        }

        /// <summary>
        /// Calls AddDifferenceToTraceNote once for each field whose value differs from its
        /// snapshot, in a fixed field order, and returns the accumulated text. An empty result
        /// means nothing changed. For example, if only notes went from "a" to "b", the result comes
        /// from a single NOTES call with "a" and "b". SaveChanges checks the length of this text to
        /// decide whether to send an UPDATE.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            string traceNotes = "";

            if (previous_idBIGLogic != idBIGLogic) AddDifferenceToTraceNote("ID_BIGLogic", previous_idBIGLogic, idBIGLogic, ref traceNotes);
            if (previous_idTypeAlarm != idTypeAlarm) AddDifferenceToTraceNote("ID_TYPEALARM", previous_idTypeAlarm, idTypeAlarm, ref traceNotes);
            if (previous_idEnvironment != idEnvironment) AddDifferenceToTraceNote("ID_ENVIRONMENT", previous_idEnvironment, idEnvironment, ref traceNotes);
            if (previous_description != description) AddDifferenceToTraceNote("DESCRIPTION", previous_description, description, ref traceNotes);
            if (previous_pcName != pcName) AddDifferenceToTraceNote("PCNAME", previous_pcName, pcName, ref traceNotes);
            if (previous_notes != notes) AddDifferenceToTraceNote("NOTES", previous_notes, notes, ref traceNotes);
            if (previous_timestampSolution != timestampSolution) AddDifferenceToTraceNote("TIMESTAMP_SOLUTION", previous_timestampSolution, timestampSolution, ref traceNotes);
            if (previous_state != state) AddDifferenceToTraceNote("STATE", previous_state, state, ref traceNotes);
            if (previous_kind != kind) AddDifferenceToTraceNote("Kind", previous_kind, kind, ref traceNotes);
            if (previous_evaluatedValue != evaluatedValue) AddDifferenceToTraceNote("VALUE", previous_evaluatedValue, evaluatedValue, ref traceNotes);

            if (previous_solveLaterTimeStamp != solveLaterTimeStamp) AddDifferenceToTraceNote("SolveLater_TimeStamp", previous_solveLaterTimeStamp, solveLaterTimeStamp, ref traceNotes);
            if (previous_solveLaterUsername != solveLaterUsername) AddDifferenceToTraceNote("SolveLater_Username", previous_solveLaterUsername, solveLaterUsername, ref traceNotes);
            if (previous_solveLaterNotes != solveLaterNotes) AddDifferenceToTraceNote("SolveLater_Notes", previous_solveLaterNotes, solveLaterNotes, ref traceNotes);

            if (previous_resetTimeStamp != resetTimeStamp) AddDifferenceToTraceNote("reset_TimeStamp", previous_resetTimeStamp, resetTimeStamp, ref traceNotes);
            if (previous_resetUsername != resetUsername) AddDifferenceToTraceNote("reset_Username", previous_resetUsername, resetUsername, ref traceNotes);
            if (previous_resetNotes != resetNotes) AddDifferenceToTraceNote("reset_Notes", previous_resetNotes, resetNotes, ref traceNotes);
            if (previous_resetpcName != resetpcName) AddDifferenceToTraceNote("reset_PCNAME", previous_resetpcName, resetpcName, ref traceNotes);
            if (previous_notificationId != notificationId) AddDifferenceToTraceNote("NOTIFICATION_ID", previous_notificationId, NotificationId, ref traceNotes);

            return traceNotes;

        }

        /// <summary>
        /// Overwrites the inherited trace area, section, category and subcategory, and sets
        /// tableName to BIGLOGICS_LOG, for this row type.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.BIL;
            traceSection = BlackBox.Section.BIL_LOG;
            traceCategory = BlackBox.Category.Database;
            traceSubCategory = BlackBox.SubCategory.DBGeneric;
            tableName = "BIGLOGICS_LOG";
        }

        /// <summary>
        /// The description text is used as this row's trace keywords.
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return description;
        }

        /// <summary>
        /// Opens a new connection on each call and closes it in finally. Returns true for an
        /// INSERT, for an UPDATE that affected at least one row, or when no field differs from the
        /// snapshot. On any exception it logs through bigLogger when one is set, copies the message
        /// into ExceptionMessage and returns false.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool saved = false;
            SqlConnection locDBConection = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                locDBConection.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = locDBConection;
                cmd.CommandType = CommandType.Text;
                locDBConection.Open();

                // A value of -1 in fi selects the INSERT path. Any other value is treated as an
                // existing row that may need updating.
                if (fi == -1)
                {
                    // The column list and the VALUES list both have 19 entries in the same order,
                    // so adding or moving a column needs the same change in both. String values go
                    // through Conversion.StrToSQL inside single quotes, while DateTimeToSQL output
                    // is appended without quotes.
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO BIGLOGICS_LOG(ID_BIGLOGIC,ID_TYPEALARM,ID_ENVIRONMENT,DESCRIPTION,TIMESTAMP,USERNAME,PCNAME,NOTES,TIMESTAMP_SOLUTION,STATE,Kind,VALUE,SolveLater_TimeStamp,SolveLater_Username,SolveLater_Notes,reset_TimeStamp,reset_Username,reset_Notes,reset_PCNAME)VALUES(" + IDBIGLogic + "," + IDTypeAlarm + "," + IDEnvironment + ",'" + Conversion.StrToSQL(Description) + "'," + Conversion.DateTimeToSQL(timeStamp) + ",'" + Conversion.StrToSQL(usernameEdit) + "','" + Conversion.StrToSQL(Pcname) + "','" + Conversion.StrToSQL(Notes) + "'," + Conversion.DateTimeToSQL(TimestampSolution) + ",";
                    // State and kind are written as their integer enum values, and evaluatedValue
                    // as a bit produced by GetBitFromBoolean.
                    cmd.CommandText += Convert.ToInt32(state).ToString() + ", " + Convert.ToInt32(kind).ToString() + ", " + Conversion.GetBitFromBoolean(evaluatedValue) + ",";
                    cmd.CommandText += Conversion.DateTimeToSQL(solveLaterTimeStamp) + ",'" + Conversion.StrToSQL(solveLaterUsername) + "','" + Conversion.StrToSQL(solveLaterNotes) + "',";
                    // SET NOCOUNT ON stops the INSERT from returning a row-count message, so the
                    // batch yields only the SCOPE_IDENTITY select, the identity created in this
                    // scope.
                    cmd.CommandText += Conversion.DateTimeToSQL(resetTimeStamp) + ",'" + Conversion.StrToSQL(resetUsername) + "','" + Conversion.StrToSQL(resetNotes) + "','" + Conversion.StrToSQL(resetpcName) + "')SELECT SCOPE_IDENTITY() AS ANAID;";
                    // SCOPE_IDENTITY returns a numeric value, which is converted to int and stored
                    // in fi. A later SaveChanges on this object therefore takes the UPDATE branch.
                    fi = Convert.ToInt32(cmd.ExecuteScalar());
                    saved = true;

                }
                else if (GetSaveChangesTraceNotes().Length > 0)
                {
                    // This runs only when GetSaveChangesTraceNotes returned non-empty text. Every
                    // column is rewritten, not just the changed ones, and the row is matched on
                    // the inherited ID.
                    cmd.CommandText = "UPDATE BIGLOGICS_LOG SET ID_BIGLOGIC=" + IDBIGLogic + ", ID_TYPEALARM=" + IDTypeAlarm + ", ID_ENVIRONMENT=" + IDEnvironment + ", DESCRIPTION='" + Conversion.StrToSQL(Description) + "', TIMESTAMP=" + Conversion.DateTimeToSQL(timeStamp) + ", USERNAME='" + Conversion.StrToSQL(usernameEdit) + "', PCNAME='" + Conversion.StrToSQL(Pcname) + "', NOTES='" + Conversion.StrToSQL(Notes) + "', TIMESTAMP_SOLUTION=" + Conversion.DateTimeToSQL(TimestampSolution) + ", STATE=";
                    cmd.CommandText += Convert.ToInt32(state).ToString() + ", Kind=" + Convert.ToInt32(kind).ToString() + ", VALUE=" + Conversion.GetBitFromBoolean(evaluatedValue) + ",SolveLater_TimeStamp=" + Conversion.DateTimeToSQL(solveLaterTimeStamp) + ",SolveLater_Username='" + Conversion.StrToSQL(solveLaterUsername) + "',SolveLater_Notes='" + Conversion.StrToSQL(solveLaterNotes) + "',reset_TimeStamp=" + Conversion.DateTimeToSQL(resetTimeStamp) + ",reset_Username='" + Conversion.StrToSQL(resetUsername) + "',reset_Notes='" + Conversion.StrToSQL(resetNotes) + "', reset_pcname = '" + Conversion.StrToSQL(resetpcName) + "'";
                    cmd.CommandText += " WHERE ID=" + ID + ";";
                    // The save counts as successful only if the UPDATE touched at least one row.
                    saved = cmd.ExecuteNonQuery() > 0;

                }
                else
                {
                    // No field differs from the snapshot, so nothing is sent to the database and
                    // the save still reports success.
                    saved = true;
                }

                // This is inside the try, so a statement that throws leaves the snapshot untouched
                // and the same differences are found again on the next SaveChanges.
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                saved = false;
            }
            finally
            {
                // Runs on both success and failure, so the connection opened in the try is closed
                // either way.
                if (locDBConection != null)
                {
                    if (locDBConection.State != ConnectionState.Closed)
                    {
                        locDBConection.Close();
                    }
                }
            }
            return saved;
        }

        /// <summary>
        /// Deletes the row whose ID equals fi, then sets fi to -1 so that a later SaveChanges on
        /// this object inserts a new row. A failure is logged through bigLogger when one is set and
        /// shows up only as a false return.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool deleted = false;
            SqlConnection locDBConection = new SqlConnection();

            try
            {
                locDBConection.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = locDBConection;
                cmd.CommandType = CommandType.Text;
                locDBConection.Open();

                cmd.CommandText = "DELETE FROM BIGLOGICS_LOG WHERE ID=" + fi;
                cmd.ExecuteNonQuery();
                fi = -1;
                deleted = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null) bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", ex.Message);

                deleted = false;
            }
            finally
            {
                if (locDBConection != null)
                {
                    if (locDBConection.State != ConnectionState.Closed)
                    {
                        locDBConection.Close();
                    }
                }
            }
            return deleted;
        }
    }
}
