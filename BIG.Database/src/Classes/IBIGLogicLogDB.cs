/*
 * Declares a log entry for a logic. It links the logic, an alarm type and an environment, and
 * records a description, PC name, notes, state, kind and evaluated value. The solution,
 * solve-later and reset events each have a DateTime, and the solve-later and reset events add a
 * username and notes.
 */
namespace BIG.Database.Classes
{
    public interface IBIGLogicLogDB
    {
        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool Delete(string CurrentUsernameEdit);

        int IDBIGLogic { get; set; }

        int IDTypeAlarm { get; set; }

        int IDEnvironment { get; set; }

        string Description { get; set; }

        string Pcname { get; set; }

        string Notes { get; set; }

        /// <summary>
        /// TimestampSolution, TimestampSolveLater and ResetTimestamp each have a settable string
        /// twin with the AsString suffix. The interface does not link a DateTime to its twin.
        /// </summary>
        System.DateTime TimestampSolution { get; set; }

        string TimestampSolutionAsString { get; set; }

        BIG.Static.Enum.BIGLogicLogState State { get; set; }

        BIG.Static.Enum.BIGLogicKind Kind { get; set; }

        /// <summary>
        /// EvaluatedValue is a plain bool, separate from the State enum.
        /// </summary>
        bool EvaluatedValue { get; set; }

        System.DateTime TimestampSolveLater { get; set; }

        string TimestampSolveLaterAsString { get; set; }

        string SolveLaterUsername { get; set; }

        string SolveLaterNotes { get; set; }

        System.DateTime ResetTimestamp { get; set; }

        string ResetTimestampAsString { get; set; }

        string ResetUsername { get; set; }

        string ResetNotes { get; set; }

        string ResetPcname { get; set; }

        /// <summary>
        /// NotificationId is a single int here, unlike the notification ID strings on the logic
        /// record.
        /// </summary>
        int NotificationId { get; set; }

    }
}
