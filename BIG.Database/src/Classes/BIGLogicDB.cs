/*
 * Maps one row of the BIGLOGICS table to an object that can be edited and written back through SQL
 * text over System.Data.SqlClient. String properties pass every incoming value through
 * Conversion.DelphiValueToString. Each field that SaveChanges writes has a previous_ twin, which
 * UpdatePreviousValues copies from the current values; GetSaveChangesTraceNotes compares the two
 * sets to build a change note. SaveChanges inserts when ID is -1 and reads back the new identity.
 * Otherwise it runs either a full or a narrow UPDATE, chosen from that note, and then refreshes
 * the snapshot. Delete clears references to the logic in other tables, removes its dependent rows
 * and then its own row, and finally sets ID to -1.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using BIG.Database.Classes;
using BIG.Static;

namespace BIG.Database.Classes
{
    /// <summary>
    /// ClassInterfaceType.None stops COM from generating a class interface, so COM clients reach
    /// this object only through the interfaces it implements, such as IBIGLogicDB.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGLogicDB : BIGAbstractClassDB, IBIGLogicDB
    {
        /// <summary>
        /// Description - Ex. BADGE NOT RECOGNIZED
        /// </summary>
        public string Description
        {
            get { return description; }
            // The stored text is whatever Conversion.DelphiValueToString returns, not necessarily
            // the exact string passed in. Description is also the trace keyword, and for
            // primitives it is the tree node name that SaveChanges renames.
            set { description = Conversion.DelphiValueToString(value); }
        }
        private string description = "";


        /// <summary>
        /// Negate OR evaluation result
        /// </summary>
        public bool NegateResultOR
        {
            get { return negateResultOR; }
            set { negateResultOR = value; }
        }
        private bool negateResultOR;


        /// <summary>
        /// Negate AND evaluation result
        /// </summary>
        public bool NegateResultAND
        {
            get { return negateResultAND; }
            set { negateResultAND = value; }
        }
        private bool negateResultAND;

        /// <summary>
        /// Logic function - Ex. A != B
        /// </summary>
        public string LogicFunction
        {
            get { return logicFunction; }
            // LogicFunction is written by both UPDATE statements in SaveChanges, including the
            // narrow one that runs when the change note is empty.
            set { logicFunction = Conversion.DelphiValueToString(value); }
        }
        private string logicFunction = "";

        /// <summary>
        /// Commands (pipeline separated list without spaces around pipeline char) executed when the logic function is true. Can be used replacement chars - Ex. $(A)$ is replaced by the value of A Address.
        /// </summary>
        public string TrueCommands
        {
            get { return trueCommands; }
            // TrueCommands and FalseCommands are stored as single strings. No splitting on the
            // pipe character or replacement of $(...)$ markers happens in this class.
            set { trueCommands = Conversion.DelphiValueToString(value); }
        }
        private string trueCommands = "";


        /// <summary>
        /// Commands (pipeline separated list without spaces around pipeline char) executed when the logic function is false. Can be used replacement chars - Ex. $(A)$ is replaced by the value of A Address.
        /// </summary>
        public string FalseCommands
        {
            get { return falseCommands; }
            set { falseCommands = Conversion.DelphiValueToString(value); }
        }
        private string falseCommands = "";

        /// <summary>
        /// Active = 1, Disabled = 0
        /// </summary>
        public bool Active
        {
            // Saved with GetBitFromBoolean inside quotes, as the ACTIVE column of both the INSERT
            // and the full UPDATE.
            get { return active; }
            set { active = value; }
        }
        private bool active = false;

        /// <summary>
        /// Associated to a running driver = 1, Not used by a driver = 0
        /// </summary>
        public bool Updated
        {
            // Updated is the other field, besides LogicFunction, that the narrow UPDATE in
            // SaveChanges always writes.
            get { return updated; }
            set { updated = value; }
        }
        private bool updated = false;

        /// <summary>
        /// Deleted = 1, Not deleted = 0
        /// </summary>
        public bool Deleted
        {
            get { return deleted; }
            set { deleted = value; }
        }
        private bool deleted = false;

        /// <summary>
        /// Saved as its integer enum value in NOTIFICATIONKIND.
        /// </summary>
        public Static.Enum.BIGLogicNotificationKind NotificationKind
        {
            get { return notificationKind; }
            set { notificationKind = value; }
        }
        private Static.Enum.BIGLogicNotificationKind notificationKind;

        /// <summary>
        /// Is a logic alarm = 2, Is a logic system event = 1, Is a logic primitive = 0
        /// </summary>
        public BIG.Static.Enum.BIGLogicKind Kind
        {
            get { return kind; }
            set { kind = value; }
        }
        /// <summary>
        /// The default is the enum member with value 0. Kind decides which NOTIFICATION_RELATIONS
        /// rows Delete removes, and whether SaveChanges renames a tree node after a description
        /// change.
        /// </summary>
        private BIG.Static.Enum.BIGLogicKind kind = 0;

        /// <summary>
        /// Int value 0, 1 or 2
        /// </summary>
        public int KindAsInt
        {
            // A plain cast of the enum, so the result is whatever numeric value the current Kind
            // member has.
            get { return (int)kind; }
        }

        /// <summary>
        /// ID of the group of the logic
        /// </summary>
        public int GroupID
        {
            get { return groupID; }
            set { groupID = value; }
        }
        private int groupID;

        /// <summary>
        /// Milliseconds to mask the check after a true evaluation. 0 - no masking
        /// </summary>
        public Int32 EvaluationMaskingTime
        {
            get { return evaluationMaskingTime; }
            set { evaluationMaskingTime = value; }
        }
        /// <summary>
        /// Written unchanged as an integer in EVALUATION_MASKING_TIME. No range check is made here,
        /// so a negative value would be saved as is.
        /// </summary>
        private int evaluationMaskingTime = 0;

        public string GroupName
        {
            get { return groupName; }
            set { groupName = Conversion.DelphiValueToString(value); }
        }
        private string groupName = "";

        public string GroupDescription
        {
            get { return groupDescription; }
            set { groupDescription = Conversion.DelphiValueToString(value); }
        }
        private string groupDescription = "";

        /// <summary>
        /// Activate Logging
        /// </summary>
        public bool Log
        {
            get { return log; }
            set { log = value; }
        }
        private bool log;

        /// <summary>
        /// Value of a logic function when there is a NULL address value
        /// </summary>
        public BIG.Static.Enum.BIGLogicNullValueCase NullCaseValue
        {
            get { return nullCaseValue; }
            set { nullCaseValue = value; }
        }
        private BIG.Static.Enum.BIGLogicNullValueCase nullCaseValue;

        /// <summary>
        /// ID of an environment used in a logic as variable - Ex. :ENV(Kitchen)
        /// </summary>
        public int IDEnvironment
        {
            get { return idEnvironment; }
            set { idEnvironment = value; }
        }
        /// <summary>
        /// Any value below 1, including the default 0, is saved as SQL NULL in ID_ENVIRONMENT
        /// instead of as a number.
        /// </summary>
        private int idEnvironment;

        /// <summary>
        /// ID of a type alarm used in a logic as variable - Ex. :ALARM(Kitchen)
        /// </summary>
        public int IDTypeAlarm
        {
            get { return idTypeAlarm; }
            set { idTypeAlarm = value; }
        }
        /// <summary>
        /// Like IDEnvironment, a value below 1 becomes NULL in ID_TYPEALARM when saved.
        /// </summary>
        private int idTypeAlarm;


        /// <summary>
        /// A logic can be valorized by another logic itself now. The address has the form: BIG_LOGIC_UPDATE(Description of the logic). It is only setted. Ex. 1,0,25,25.5,-9.8765&something
        /// </summary>
        public string ResetAddress
        {
            get { return resetAddress; }
            set { resetAddress = Conversion.DelphiValueToString(value); }
        }
        private string resetAddress = "";

        /// <summary>
        /// ResetAddress has another form when a logic comes from an inter instances logic response. Ex. BIG_LOGIC_UPDATE(Scena001,XXXX) where XXXX is the GUID of the instance from the logic could come.
        /// </summary>
        public string ResetInstanceGuid
        {
            get { return resetInstanceGuid; }
            set { resetInstanceGuid = Conversion.DelphiValueToString(value); }
        }
        private string resetInstanceGuid = "";

        /// <summary>
        /// ResetValue is setted when a logic result is changed externally from, maybe, another logic. Ex. 1, 100.55, Detected wellness distress, E8E9DE04-914D-4692-A5DC-FF98941D8F7B
        /// </summary>
        public string ResetValue
        {
            get { return resetValue; }
            set { resetValue = Conversion.DelphiValueToString(value); }
        }
        private string resetValue = "";

        /// <summary>
        /// Usually is -
        /// </summary>
        public string ResetCommands
        {
            get { return resetCommands; }
            set { resetCommands = Conversion.DelphiValueToString(value); }
        }
        private string resetCommands = "";

        /// <summary>
        /// Usually is -
        /// </summary>
        public string ViewCommands
        {
            get { return viewCommands; }
            set { viewCommands = Conversion.DelphiValueToString(value); }
        }
        private string viewCommands = "";

        /// <summary>
        /// Valid or -1
        /// </summary>
        public int IDActivationLogic
        {
            get { return idActivationLogic; }
            set { idActivationLogic = value; }
        }
        /// <summary>
        /// The default -1 is below 1, so SaveChanges writes IDActivationLogic as NULL. Deleting the
        /// referenced logic through Delete also sets this column to NULL in the table.
        /// </summary>
        private int idActivationLogic = -1;

        /// <summary>
        /// At the edition the list of notification executed when the function is true.
        /// </summary>
        public string NotificationIDsTrue
        {
            get { return notificationIDsTrue; }
            set { notificationIDsTrue = BIG.Static.Conversion.DelphiValueToString(value); }
        }
        private string notificationIDsTrue = "";

        /// <summary>
        ///  At the edition the list of notification executed when the function is false.
        /// </summary>
        public string NotificationIDsFalse
        {
            get { return notificationIDsFalse; }
            set { notificationIDsFalse = BIG.Static.Conversion.DelphiValueToString(value); }
        }
        private string notificationIDsFalse = "";

        /// <summary>
        /// How many seconds the logical condition has to stay until it is true.
        /// </summary>
        public int ConditionOccurredSeconds
        {
            get { return conditionOccurredSeconds; }
            set { conditionOccurredSeconds = value; }
        }
        /// <summary>
        /// Written as an integer in ConditionOccurredSeconds. This class does no timing with it.
        /// </summary>
        private int conditionOccurredSeconds;

        /// <summary>
        /// Associated tag.
        /// </summary>
        public string Tag
        {
            get { return tag; }
            set { tag = BIG.Static.Conversion.DelphiValueToString(value); }
        }
        private string tag = "";

        /// <summary>
        /// Logic output variable
        /// </summary>
        public string OutputVariable
        {
            get { return outputVariable; }
            set { outputVariable = BIG.Static.Conversion.DelphiValueToString(value); }
        }
        private string outputVariable= "";

        /// <summary>
        /// Result of last evaluation
        /// </summary>
        public Static.Enum.LogicEvaluationResul LastEvaluation
        {
            get { return lastEvaluation; }
            set { lastEvaluation = value; }
        }
        private BIG.Static.Enum.LogicEvaluationResul lastEvaluation;

        /// <summary>
        /// Date and time of the last evaluation
        /// </summary>
        public DateTime LastEvaluationDateTime
        {
            get { return lastEvaluationDateTime; }
            set { lastEvaluationDateTime = value; }
        }
        /// <summary>
        /// DateTime.MinValue stands for "never evaluated" until a value is set. Whatever is held
        /// here goes through Conversion.DelphiValueToString's sibling, Conversion.DateTimeToSQL,
        /// when saved.
        /// </summary>
        private DateTime lastEvaluationDateTime = DateTime.MinValue;

        //--------------------------------------------

        private bool previous_active;
        /// <summary>
        /// This and the following previous_ fields form the snapshot of the last loaded or saved
        /// state. GetSaveChangesTraceNotes compares each one with its live field, and only
        /// UpdatePreviousValues refreshes them.
        /// </summary>
        private bool previous_updated;
        private bool previous_deleted;
        private BIG.Static.Enum.BIGLogicNotificationKind previous_notificationKind;
        private BIG.Static.Enum.BIGLogicKind previous_kind;
        private int previous_groupID;
        private Int32 previous_evaluationMaskingTime;
        private bool previous_log;
        private BIG.Static.Enum.BIGLogicNullValueCase previous_nullCaseValue;
        private int previous_idEnvironment;
        private int previous_idTypeAlarm;
        private bool previous_negateResultOR;
        private bool previous_negateResultAND;

        private string previous_description = "";
        private string previous_logicFunction = "";
        private string previous_trueCommands = "";
        private string previous_falseCommands = "";
        private string previous_resetAddress = "";

        private string previous_resetInstanceGuid = "";
        private string previous_resetValue = "";
        private string previous_resetCommands = "";
        private string previous_viewCommands = "";
        private int previous_idActivationLogic = -1;

        private int previous_conditionOccurredSeconds;
        private string previous_outputVariable = "";
        private BIG.Static.Enum.LogicEvaluationResul previous_lastEvaluation;
        private DateTime previous_lastEvaluationDateTime = DateTime.MinValue;

        //--------------------------------------------

        public BIGLogicDB() : base() { }

        /// <summary>
        /// Both connection-aware constructors only forward to the base class, which is where
        /// connectionString, traceActive and bigLogger used by the methods below come from.
        /// </summary>
        public BIGLogicDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive) {}

        public BIGLogicDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive) {}

        //--------------------------------------------

        public override void UpdatePreviousValues()
        {
            // Copies every saved field into its previous_ twin, so a later
            // GetSaveChangesTraceNotes reports only edits made after this call. SaveChanges calls
            // it after a successful write. Code that loads values into the object needs it called
            // afterwards, or the first save will see every loaded field as changed.
            previous_description = description;
            previous_logicFunction = logicFunction;
            previous_trueCommands = trueCommands;
            previous_falseCommands = falseCommands;
            previous_active = active;
            previous_updated = updated;
            previous_deleted = deleted;
            previous_notificationKind = notificationKind;
            previous_kind = kind;
            previous_groupID = groupID;
            previous_evaluationMaskingTime = evaluationMaskingTime;
            previous_log = log;
            previous_nullCaseValue = nullCaseValue;
            previous_idEnvironment = idEnvironment;
            previous_idTypeAlarm = idTypeAlarm;
            previous_resetAddress = resetAddress;
            previous_resetInstanceGuid = resetInstanceGuid;
            previous_resetValue = resetValue;
            previous_resetCommands = resetCommands;
            previous_viewCommands = viewCommands;
            previous_idActivationLogic = idActivationLogic;
            previous_negateResultOR = negateResultOR;
            previous_negateResultAND = negateResultAND;
            previous_conditionOccurredSeconds = conditionOccurredSeconds;
            previous_outputVariable = outputVariable;
            previous_lastEvaluation = lastEvaluation;
            previous_lastEvaluationDateTime = lastEvaluationDateTime;
        }
        //--------------------------------------------

        protected override string GetSaveChangesTraceNotes()
        {
            // The parameterless override reports only the fields that differ from the snapshot.
            // SaveChanges treats an empty result as "nothing changed".
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Builds the note by calling AddDifferenceToTraceNote once for each field that differs,
        /// appending into sResult by reference. With bTraceAll set, every field is added
        /// regardless, which the insert and delete traces use to record the whole record. Example:
        /// if only description went from "A" to "B", one DESCRIPTION entry is added and the note is
        /// non-empty.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string sResult = "";

            try
            {
                // The labels passed here are what callers search for. SaveChanges checks the note
                // text for "DESCRIPTION", so renaming that label would stop the tree node rename
                // for primitives.
                if (bTraceAll || previous_description != description)
                {
                    AddDifferenceToTraceNote("DESCRIPTION", previous_description, description, ref sResult);
                }
                if (bTraceAll || previous_logicFunction != logicFunction)
                {
                    AddDifferenceToTraceNote("LOGICFUNCTION", previous_logicFunction, logicFunction, ref sResult);
                }
                if (bTraceAll || previous_trueCommands != trueCommands)
                {
                    AddDifferenceToTraceNote("TrueCommands", previous_trueCommands, trueCommands, ref sResult);
                }
                if (bTraceAll || previous_falseCommands != falseCommands)
                {
                    AddDifferenceToTraceNote("FalseCommands", previous_falseCommands, falseCommands, ref sResult);
                }
                if (bTraceAll || previous_active != active)
                {
                    AddDifferenceToTraceNote("Active", previous_active, active, ref sResult);
                }
                if (bTraceAll || previous_updated != updated)
                {
                    AddDifferenceToTraceNote("Updated", previous_updated, updated, ref sResult);
                }
                if (bTraceAll || previous_deleted != deleted)
                {
                    AddDifferenceToTraceNote("Deleted", previous_deleted, deleted, ref sResult);
                }
                if (bTraceAll || previous_notificationKind != notificationKind)
                {
                    AddDifferenceToTraceNote("NotificationKind", previous_notificationKind, notificationKind, ref sResult);
                }
                if (bTraceAll || previous_kind != kind)
                {
                    AddDifferenceToTraceNote("Kind", previous_kind, kind, ref sResult);
                }
                if (bTraceAll || previous_groupID != groupID)
                {
                    AddDifferenceToTraceNote("GroupID", previous_groupID, groupID, ref sResult);
                }
                if (bTraceAll || previous_evaluationMaskingTime != evaluationMaskingTime)
                {
                    AddDifferenceToTraceNote("EVALUATION_MASKING_TIME", previous_evaluationMaskingTime, evaluationMaskingTime, ref sResult);
                }
                if (bTraceAll || previous_log != log)
                {
                    AddDifferenceToTraceNote("Log", previous_log, log, ref sResult);
                }
                if (bTraceAll || previous_nullCaseValue != nullCaseValue)
                {
                    AddDifferenceToTraceNote("NullCaseValue", previous_nullCaseValue, nullCaseValue, ref sResult);
                }
                if (bTraceAll || previous_idEnvironment != idEnvironment)
                {
                    AddDifferenceToTraceNote("ID_ENVIRONMENT", previous_idEnvironment, idEnvironment, ref sResult);
                }
                if (bTraceAll || previous_idTypeAlarm != idTypeAlarm)
                {
                    AddDifferenceToTraceNote("ID_TYPEALARM", previous_idTypeAlarm, idTypeAlarm, ref sResult);
                }
                if (bTraceAll || previous_resetAddress != resetAddress)
                {
                    AddDifferenceToTraceNote("RESET_ADDRESS", previous_resetAddress, resetAddress, ref sResult);
                }
                if (bTraceAll || previous_resetInstanceGuid != resetInstanceGuid)
                {
                    AddDifferenceToTraceNote("RESET_INSTANCEGUID", previous_resetInstanceGuid, resetInstanceGuid, ref sResult);
                }
                if (bTraceAll || previous_resetValue != resetValue)
                {
                    AddDifferenceToTraceNote("RESET_VALUE", previous_resetValue, resetValue, ref sResult);
                }
                if (bTraceAll || previous_resetCommands != resetCommands)
                {
                    AddDifferenceToTraceNote("RESET_COMMANDS", previous_resetCommands, resetCommands, ref sResult);
                }
                if (bTraceAll || previous_viewCommands != viewCommands)
                {
                    AddDifferenceToTraceNote("VIEW_COMMANDS", previous_viewCommands, viewCommands, ref sResult);
                }
                if (bTraceAll || previous_idActivationLogic != idActivationLogic)
                {
                    AddDifferenceToTraceNote("IDActivationLogic", previous_idActivationLogic, idActivationLogic, ref sResult);
                }
                if (bTraceAll || previous_negateResultOR != negateResultOR)
                {
                    AddDifferenceToTraceNote("NegateResultOR", previous_negateResultOR, negateResultOR, ref sResult);
                }
                if (bTraceAll || previous_negateResultAND != negateResultAND)
                {
                    AddDifferenceToTraceNote("NegateResultAND", previous_negateResultAND, negateResultAND, ref sResult);
                }
                if (bTraceAll || previous_conditionOccurredSeconds != conditionOccurredSeconds)
                {
                    AddDifferenceToTraceNote("ConditionOccurredSeconds", previous_conditionOccurredSeconds, conditionOccurredSeconds, ref sResult);
                }
                if (bTraceAll || previous_outputVariable != outputVariable)
                {
                    AddDifferenceToTraceNote("OUTPUT_VARIABLE", previous_outputVariable, outputVariable, ref sResult);
                }
                // The evaluation timestamp and result are compared as well. A change to either
                // alone makes the note non-empty and so triggers the full UPDATE.
                if (bTraceAll || previous_lastEvaluationDateTime != lastEvaluationDateTime)
                {
                    AddDifferenceToTraceNote("LAST_EVALUATION_DATETIME", previous_lastEvaluationDateTime, lastEvaluationDateTime, ref sResult);
                }
                if (bTraceAll || previous_lastEvaluation != lastEvaluation)
                {
                    AddDifferenceToTraceNote("LAST_EVALUATION", previous_lastEvaluation, lastEvaluation, ref sResult);
                }
            }
            catch (Exception e)
            {
                // Errors are logged with code 99 and not rethrown, so the caller gets whatever
                // entries were appended before the failure.
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", e.Message);
            }

            return sResult;
        }
        //--------------------------------------------

        protected override void SetTraceDetails()
        {
            // These values tag every SaveTrace entry this class writes. traceTableName names the
            // table the traced statements act on.
            traceArea = BIG.Static.Enum.BlackBox.Area.Comunication;
            traceSection = BIG.Static.Enum.BlackBox.Section.BigLogic;
            traceCategory = BIG.Static.Enum.BlackBox.Category.Undef;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.Undef;
            traceTableName = "BIGLOGICS";
        }

        protected override string GetTraceKeywords()
        {
            // The description is the text used to find this logic's trace entries.
            return this.description;
        }
        //--------------------------------------------


        //--------------------------------------------

        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bResult = false;
            // The connection is created outside the try so the finally block can close it however
            // the try ends.
            SqlConnection sqlConnection = new SqlConnection();
            string idEnvironmentStr, idTypeAlarmStr, idActivationLogicStr;

            // ExceptionMessage stays empty unless the catch block fills it, so callers can test it
            // alongside the bool result.
            ExceptionMessage = "";

            try
            {
                sqlConnection.ConnectionString = connectionString;
                SqlCommand sqlCommand = new SqlCommand();
                sqlCommand.Connection = sqlConnection;
                sqlCommand.CommandType = System.Data.CommandType.Text;

                // The three optional IDs are turned into SQL literals before the statements are
                // built. Example: idEnvironment 0 becomes NULL, while 7 becomes "7" and goes into
                // the statement unquoted.
                if (idEnvironment < 1) 
                    idEnvironmentStr = "NULL"; 
                else 
                    idEnvironmentStr = Convert.ToString(idEnvironment);

                if (idTypeAlarm < 1)
                    idTypeAlarmStr = "NULL";
                else
                    idTypeAlarmStr = Convert.ToString(idTypeAlarm);


                if (idActivationLogic < 1)
                    idActivationLogicStr = "NULL";
                else
                    idActivationLogicStr = Convert.ToString(idActivationLogic);

                // A single open connection serves every statement in this call, including the
                // TREENODES lookup and rename.
                sqlConnection.Open();

                // ID -1 marks an object that has no row yet. Delete resets ID to -1, so saving a
                // deleted object inserts it again as a new row.
                if (ID == -1)
                {
                    // New
                    sqlCommand.CommandText = "SET NOCOUNT ON; INSERT INTO BIGLOGICS(DESCRIPTION,LOGICFUNCTION,TRUECOMMANDS,FALSECOMMANDS,ACTIVE,UPDATED,DELETED,NOTIFICATIONKIND,KIND,GROUPID,LOG,NULLCASEVALUE,ID_ENVIRONMENT,ID_TYPEALARM,RESET_ADDRESS,RESET_INSTANCEGUID,RESET_VALUE,RESET_COMMANDS,VIEW_COMMANDS, IDActivationLogic, EVALUATION_MASKING_TIME, USERNAME,[TIMESTAMP], NegateResultOR, NegateResultAND,ConditionOccurredSeconds,[OUTPUT_VARIABLE], LAST_EVALUATION, LAST_EVALUATION_DATETIME) VALUES(N'" + Conversion.StrToSQL(description) + "','" + Conversion.StrToSQL(logicFunction) + "','" + Conversion.StrToSQL(trueCommands) + "','" + Conversion.StrToSQL(falseCommands) + "','" + BIG.Static.Conversion.GetBitFromBoolean(active).ToString() + "','" + BIG.Static.Conversion.GetBitFromBoolean(updated).ToString() + "','" + BIG.Static.Conversion.GetBitFromBoolean(deleted).ToString() + "'," + ((int)notificationKind).ToString() + "," + ((int)kind).ToString() + "," + groupID.ToString() + ",'" + BIG.Static.Conversion.GetBitFromBoolean(log).ToString() + "'," + ((int)nullCaseValue).ToString() + "," + idEnvironmentStr + "," + idTypeAlarmStr + ",'" + Conversion.StrToSQL(resetAddress) + "','" + Conversion.StrToSQL(resetInstanceGuid) + "','" + Conversion.StrToSQL(resetValue) + "','" + Conversion.StrToSQL(resetCommands) + "','" + Conversion.StrToSQL(viewCommands) + "'," + idActivationLogicStr + "," + evaluationMaskingTime.ToString() + ",'" + Conversion.StrToSQL(CurrentUsernameEdit) + "', GETDATE(), " + BIG.Static.Conversion.GetBitFromBoolean(negateResultOR).ToString() + ", " + BIG.Static.Conversion.GetBitFromBoolean(negateResultAND).ToString() + "," + conditionOccurredSeconds.ToString() + ",'" + Conversion.StrToSQL(outputVariable) + "'," + (((int)lastEvaluation).ToString()) + "," + BIG.Static.Conversion.DateTimeToSQL(lastEvaluationDateTime) + " ) SELECT SCOPE_IDENTITY() AS ANAID;";
                    // SET NOCOUNT ON suppresses the INSERT's row count, so the SCOPE_IDENTITY
                    // select is the result ExecuteScalar reads. The new key is converted to int
                    // and stored in ID, and later saves then take the update path.
                    ID = Convert.ToInt32(sqlCommand.ExecuteScalar());
                    bResult = true;

                    // The insert trace lists every field (bTraceAll true), because the snapshot
                    // still holds the values from before this save.
                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Insert, sqlCommand.CommandText, "New record ID = " + ID.ToString() + " " + GetSaveChangesTraceNotes(true));
                }
                else
                {
                    // Modify
                    string sTraceNotes = GetSaveChangesTraceNotes();

                    // The note is computed before any statement runs, while previous_description
                    // still holds the old name that the rename below needs.
                    if (sTraceNotes.Length > 0)
                    {
                        // Update only if there are any changes
                        sqlCommand.CommandText = "UPDATE BIGLOGICS SET DESCRIPTION=N'" + Conversion.StrToSQL(description) + "', LOGICFUNCTION='" + Conversion.StrToSQL(logicFunction) + "', TRUECOMMANDS='" + Conversion.StrToSQL(trueCommands) + "', FALSECOMMANDS='" + Conversion.StrToSQL(falseCommands) + "', ACTIVE='" + BIG.Static.Conversion.GetBitFromBoolean(active).ToString() + "', UPDATED='" + BIG.Static.Conversion.GetBitFromBoolean(updated).ToString() + "', DELETED='" + BIG.Static.Conversion.GetBitFromBoolean(deleted).ToString() + "', NOTIFICATIONKIND=" + ((int)notificationKind).ToString() + ", KIND=" + ((int)kind).ToString() + ", GROUPID=" + groupID.ToString() + ", LOG='" + BIG.Static.Conversion.GetBitFromBoolean(log).ToString() + "', NULLCASEVALUE=" + ((int)nullCaseValue).ToString() + ", ID_ENVIRONMENT=" + idEnvironmentStr + ", ID_TYPEALARM=" + idTypeAlarmStr + ", RESET_ADDRESS='" + Conversion.StrToSQL(resetAddress) + "', RESET_INSTANCEGUID='" + Conversion.StrToSQL(resetInstanceGuid) + "', RESET_VALUE='" + Conversion.StrToSQL(resetValue) + "', RESET_COMMANDS='" + Conversion.StrToSQL(resetCommands) + "', VIEW_COMMANDS='" + Conversion.StrToSQL(viewCommands) + "', IDActivationLogic=" + idActivationLogicStr + ", EVALUATION_MASKING_TIME=" + evaluationMaskingTime.ToString() + ", USERNAME = '" + Conversion.StrToSQL(CurrentUsernameEdit) + "', [TIMESTAMP] = GETDATE(), NegateResultOR=" + BIG.Static.Conversion.GetBitFromBoolean(negateResultOR).ToString() + ", NegateResultAND=" + BIG.Static.Conversion.GetBitFromBoolean(negateResultAND).ToString() + ", ConditionOccurredSeconds=" + conditionOccurredSeconds.ToString() + ", [OUTPUT_VARIABLE]='" + Conversion.StrToSQL(outputVariable) + "', LAST_EVALUATION = " + (((int)lastEvaluation).ToString()) + ",LAST_EVALUATION_DATETIME = " + BIG.Static.Conversion.DateTimeToSQL(lastEvaluationDateTime) + "  WHERE ID=" + ID.ToString() + ";";
                        // Success means at least one row matched the ID. If no row has this ID,
                        // the result is false but no exception is raised.
                        bResult = (sqlCommand.ExecuteNonQuery() > 0);

                        // The description change is detected by searching the note text, not by
                        // comparing the fields again. Only primitives get their tree node renamed.
                        if (kind == Static.Enum.BIGLogicKind.Primitive && sTraceNotes.Contains("DESCRIPTION"))
                        {
                            // Se una primitiva ha cambiato la Description, rinominare il nodo nel TREENODES
                            sqlCommand.CommandText = "SELECT ISNULL(ID, -1) FROM TREENODES WHERE NODE_NAME = 'Schedulation'";
                            // If no node is named 'Schedulation', ExecuteScalar returns null and
                            // Convert.ToInt32 turns it into 0, which the next check skips.
                            int idParentScheduler = Convert.ToInt32(sqlCommand.ExecuteScalar());

                            // Only a found parent (ID above 0) is used, so a missing
                            // 'Schedulation' node silently skips the rename.
                            if (idParentScheduler > 0)
                            {
                                // The node is matched by the old name, the parent ID and HANDLE
                                // equal to this logic's ID. A node already renamed elsewhere is
                                // therefore not touched.
                                sqlCommand.CommandText = "UPDATE TREENODES SET NODE_NAME = '" + Conversion.StrToSQL(description) + "' WHERE NODE_NAME = '" + Conversion.StrToSQL(previous_description) + "' AND ID_PARENT_TREENODE = " + idParentScheduler.ToString() + " AND HANDLE = " + ID.ToString();
                                sqlCommand.ExecuteNonQuery();
                            }
                        }
                          
                        // The trace is written after the rename, and it records the note computed
                        // before any statement ran.
                        if (traceActive)
                            SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Update, sqlCommand.CommandText, sTraceNotes);
                    }
                    else
                    {
                        // No traced changes: update only LOGICFUNCTION and UPDATED
                        sqlCommand.CommandText = "UPDATE BIGLOGICS SET LOGICFUNCTION='" + Conversion.StrToSQL(logicFunction) + "', UPDATED='" + BIG.Static.Conversion.GetBitFromBoolean(updated).ToString() + "' WHERE ID=" + ID.ToString() + ";";
                        // With no differences in the note, only LOGICFUNCTION and UPDATED are
                        // written back. USERNAME and [TIMESTAMP] are left untouched in this case.
                        bResult = (sqlCommand.ExecuteNonQuery() > 0);
                    }
                }

                // The snapshot is refreshed only when every statement succeeded. After an
                // exception the old snapshot stays, so the next save reports the same changes
                // again.
                UpdatePreviousValues();
            }
            catch (Exception e)
            {
                // Errors are logged with code 99 and their message is returned through
                // ExceptionMessage instead of being thrown.
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "SaveChanges", e.Message);
                ExceptionMessage = e.Message;
                bResult = false;
            }
            finally
            {
                // The connection is closed only if it reached an open state, which covers a
                // failure inside Open itself.
                if ((sqlConnection != null) && (sqlConnection.State != System.Data.ConnectionState.Closed))
                {
                    sqlConnection.Close();
                }
            }

            return bResult;
        }

        /// <summary>
        /// Clears this logic's scenario links in one of two tables. A true argument empties
        /// BIGLOGIC_SCENARIO_TRUE and false empties BIGLOGIC_SCENARIO_FALSE, both matched by
        /// ID_BIGLOGIC. The result is true once the DELETE has run, even if it removed no rows.
        /// </summary>
        public bool RemoveScenarioRelation(bool ResultConditions)
        {
            bool bResult = false;
            SqlConnection sqlConnection = new SqlConnection();

            try
            {
                sqlConnection.ConnectionString = connectionString;
                SqlCommand sqlCommand = new SqlCommand();
                sqlCommand.Connection = sqlConnection;
                sqlCommand.CommandType = System.Data.CommandType.Text;

                sqlConnection.Open();
                // Only one table is cleared per call, so removing both sets of relations takes two
                // calls, one with each flag.
                if (ResultConditions)
                {
                    // Remove old relations
                    sqlCommand.CommandText = "DELETE FROM BIGLOGIC_SCENARIO_TRUE WHERE ID_BIGLOGIC=" + ID.ToString();
                }
                else
                {
                    // Remove old relations
                    sqlCommand.CommandText = "DELETE FROM BIGLOGIC_SCENARIO_FALSE WHERE ID_BIGLOGIC=" + ID.ToString();
                }
                // The number of deleted rows is not checked, so an ID of -1 simply deletes
                // nothing.
                sqlCommand.ExecuteNonQuery();
                bResult = true;
            }
            catch (Exception e)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "Delete", e.Message);
                // Failures are logged under the method name "Delete" and return false, with no
                // exception passed on.
                bResult = false;
            }
            finally
            {
                if ((sqlConnection != null) && (sqlConnection.State != System.Data.ConnectionState.Closed))
                {
                    sqlConnection.Close();
                }
            }

            return bResult;
        }


        /// <summary>
        /// Runs a fixed sequence of statements on one connection. First it clears references to
        /// this logic in other tables, then removes rows that depend on it, and only then deletes
        /// the BIGLOGICS row itself. If any statement throws, the catch logs it, returns false and
        /// leaves ID unchanged, so the statements already run stay applied.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bResult = false;
            SqlConnection sqlConnection = new SqlConnection();

            try
            {
                sqlConnection.ConnectionString = connectionString;
                SqlCommand sqlCommand = new SqlCommand();
                sqlCommand.Connection = sqlConnection;
                sqlCommand.CommandType = System.Data.CommandType.Text;

                // The first five statements do not delete anything; they reset references to this
                // logic. ENVIRONMENT_CUSTOMERS and DEVICES get -1, other logics' IDActivationLogic
                // gets NULL, and ADDRESSES.ID_ALARM gets 0.
                sqlConnection.Open();

                // Update Environment_Customers if the logic is used as a questionaries
                sqlCommand.CommandText = "UPDATE ENVIRONMENT_CUSTOMERS SET ID_BIGLOGIC_PRECONDITIONING=-1 WHERE ID_BIGLOGIC_PRECONDITIONING=" + ID.ToString();
                sqlCommand.ExecuteNonQuery();

                // Update Environment_Customers if the logic is used as a questionaries
                sqlCommand.CommandText = "UPDATE ENVIRONMENT_CUSTOMERS SET ID_BIGLOGIC_PRECONDITIONING_END=-1 WHERE ID_BIGLOGIC_PRECONDITIONING_END=" + ID.ToString();
                sqlCommand.ExecuteNonQuery();

                // Update Devices here is used a limitaccess logic
                sqlCommand.CommandText = "UPDATE DEVICES SET ID_BIGLOGIC_VALIDACCESS=-1 WHERE ID_BIGLOGIC_VALIDACCESS=" + ID.ToString();
                sqlCommand.ExecuteNonQuery();

                // Impostare a NULL l'attivazione esterna di questa logica dalle altre logiche
                sqlCommand.CommandText = "UPDATE BIGLOGICS SET IDActivationLogic=NULL WHERE IDActivationLogic=" + ID.ToString();
                sqlCommand.ExecuteNonQuery();

                // Remove reference to this logic in Addresses 
                sqlCommand.CommandText = "UPDATE ADDRESSES SET ID_ALARM=0 WHERE ID_ALARM=" + ID.ToString();
                sqlCommand.ExecuteNonQuery();

                // Remove associated notifications
                sqlCommand.CommandText = "";
                // The notification object kinds to delete depend on Kind. Example: for an Alarm,
                // relations with ObjectKind LogicAlarmTrue or LogicAlarmFalse are removed, while a
                // Primitive has the single kind LogicPrimitive.
                if (kind == BIG.Static.Enum.BIGLogicKind.Alarm)
                    sqlCommand.CommandText = "DELETE FROM NOTIFICATION_RELATIONS WHERE ObjectID=" + ID.ToString() + " AND (ObjectKind=" + (int)global::BIG.Static.Enum.NotificationObjectKind.LogicAlarmTrue + " OR ObjectKind=" + (int)global::BIG.Static.Enum.NotificationObjectKind.LogicAlarmFalse + ")";
                else if (kind == BIG.Static.Enum.BIGLogicKind.SystemAlert)
                    sqlCommand.CommandText = "DELETE FROM NOTIFICATION_RELATIONS WHERE ObjectID=" + ID.ToString() + " AND (ObjectKind=" + (int)global::BIG.Static.Enum.NotificationObjectKind.LogicAlertTrue + " OR ObjectKind=" + (int)global::BIG.Static.Enum.NotificationObjectKind.LogicAlertFalse + ")";
                else if (kind == BIG.Static.Enum.BIGLogicKind.Primitive)
                    sqlCommand.CommandText = "DELETE FROM NOTIFICATION_RELATIONS WHERE ObjectID=" + ID.ToString() + " AND ObjectKind=" + (int)global::BIG.Static.Enum.NotificationObjectKind.LogicPrimitive;

                // For any Kind other than these three, CommandText stays empty and no notification
                // delete runs.
                if (sqlCommand.CommandText != "")
                    sqlCommand.ExecuteNonQuery();

                // Alarm: Remove from tree navigator
                sqlCommand.CommandText = "SELECT ISNULL(ID, -1) FROM TREENODES WHERE NODE_NAME = 'Schedulation'";
                // This uses the same 'Schedulation' lookup as SaveChanges. A missing node gives 0,
                // which is then passed on as the parent ID.
                int idParentScheduler = Convert.ToInt32(sqlCommand.ExecuteScalar());
                // BIGQuery builds its own access from the connection string, separate from the
                // sqlConnection opened here.
                BIGQuery QM = new BIGQuery(this.connectionString);
                BIGTreeNodeDB BIGTreeNode;
                // The tree node is looked up by this logic's ID, the fixed GUID string and the
                // parent ID. It is deleted with the same user name only if the lookup returns
                // true.
                if (QM.GetTreeNodeByHandleInstanceGUIParentTreeNodeID(ID, "22222222-2222-2222-2222-222222222222", idParentScheduler, out BIGTreeNode))
                    BIGTreeNode.Delete(CurrentUsernameEdit);

                // Rimuovere tutte le condizioni relative a questa logica
                sqlCommand.CommandText = "DELETE FROM BIGLOGIC_CONDITIONS WHERE ID_BIGLOGIC=" + ID.ToString();
                sqlCommand.ExecuteNonQuery();

                // Remove schedulation
                sqlCommand.CommandText = "DELETE FROM BIGLOGIC_SCHEDULE WHERE ID_BIGLOGIC=" + ID.ToString();
                sqlCommand.ExecuteNonQuery();

                // Remove relations true
                sqlCommand.CommandText = "DELETE FROM BIGLOGIC_SCENARIO_TRUE WHERE ID_BIGLOGIC=" + ID.ToString();
                sqlCommand.ExecuteNonQuery();

                // Remove relations false
                sqlCommand.CommandText = "DELETE FROM BIGLOGIC_SCENARIO_FALSE WHERE ID_BIGLOGIC=" + ID.ToString();
                sqlCommand.ExecuteNonQuery();

                // Remove calendar
                sqlCommand.CommandText = "DELETE FROM BIGLOGICS_CALENDARS WHERE ID_BIGLOGIC=" + ID.ToString();
                sqlCommand.ExecuteNonQuery();

                // Remove itself
                sqlCommand.CommandText = "DELETE FROM BIGLOGICS WHERE ID=" + ID.ToString();
                sqlCommand.ExecuteNonQuery();

                // The trace records the last statement (the BIGLOGICS delete) and, through
                // bTraceAll, every field value the object still holds.
                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Delete, sqlCommand.CommandText, "Removed record ID = " + ID.ToString() + " " + GetSaveChangesTraceNotes(true));

                // Resetting ID to -1 makes a later SaveChanges insert a new row instead of
                // updating the deleted one.
                ID = -1;
                bResult = true;
            }
            catch (Exception e)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "Delete", e.Message);
                bResult = false;
            }
            finally
            {
                // As in the other methods, the connection is closed here whether the deletes
                // finished or an exception stopped them.
                if ((sqlConnection != null) && (sqlConnection.State != System.Data.ConnectionState.Closed))
                {
                    sqlConnection.Close();
                }
            }

            return bResult;
        }
    }
}
