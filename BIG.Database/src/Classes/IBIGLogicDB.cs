/*
 * Declares the contract for a logic record. It holds a description, a function string, and command
 * strings for the true, false, reset and view cases. It also carries status flags, notification
 * and kind enums, and group data. Further fields cover environment and alarm links, the reset
 * target, notification lists for each outcome, and the last evaluation result and time. The shared
 * record members (key, edit user, connection string, ToDelete flag, save and delete) come with it.
 */
namespace BIG.Database.Classes
{
    public interface IBIGLogicDB
    {
        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool Delete(string CurrentUsernameEdit);

        string Description { get; set; }

        string LogicFunction { get; set; }

        string TrueCommands { get; set; }

        string FalseCommands { get; set; }

        bool Active { get; set; }

        /// <summary>
        /// Updated and Deleted are settable flags that sit beside ToDelete and the Delete method.
        /// </summary>
        bool Updated { get; set; }

        bool Deleted { get; set; }

        BIG.Static.Enum.BIGLogicNotificationKind NotificationKind { get; set; }

        BIG.Static.Enum.BIGLogicKind Kind { get; set; }

        /// <summary>
        /// KindAsInt has only a getter, while Kind beside it is settable.
        /// </summary>
        int KindAsInt { get; }

        int GroupID { get; set; }

        int EvaluationMaskingTime { get; set; }

        string GroupName { get; set; }

        string GroupDescription { get; set; }

        bool Log { get; set; }

        /// <summary>
        /// NegateResultOR and NegateResultAND are two independent flags.
        /// </summary>
        bool NegateResultOR { get; set; }

        bool NegateResultAND { get; set; }

        BIG.Static.Enum.BIGLogicNullValueCase NullCaseValue { get; set; }

        int IDEnvironment { get; set; }

        int IDTypeAlarm { get; set; }

        string ResetAddress { get; set; }

        string ResetInstanceGuid { get; set; }

        string ResetValue { get; set; }

        string ResetCommands { get; set; }

        string ViewCommands { get; set; }

        int IDActivationLogic { get; set; }

        /// <summary>
        /// NotificationIDsTrue and NotificationIDsFalse are strings, so any list format lives
        /// outside the type.
        /// </summary>
        string NotificationIDsTrue { get; set; }

        string NotificationIDsFalse { get; set; }

        int ConditionOccurredSeconds { get; set; }

        string Tag { get; set; }

        string OutputVariable { get; set; }

        /// <summary>
        /// LastEvaluation and LastEvaluationDateTime are both settable, so the interface does not
        /// keep them in step.
        /// </summary>
        BIG.Static.Enum.LogicEvaluationResul LastEvaluation { get; set; }

        System.DateTime LastEvaluationDateTime { get; set; }
    }
}
