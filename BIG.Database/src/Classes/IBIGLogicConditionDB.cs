/*
 * Declares one condition of a logic, tied to it by the int IDBigLogic. The condition holds two
 * operands, each with a kind enum and a string value, plus an operator enum and a Negate flag.
 */
namespace BIG.Database.Classes
{
    public interface IBIGLogicConditionDB
    {
        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool Delete(string CurrentUsernameEdit);

        int IDBigLogic { get; set; }

        BIG.Static.Enum.BIGLogicConditionKind Kind { get; set; }

        BIG.Static.Enum.BIGLogicOperandKind Operand1Kind { get; set; }

        /// <summary>
        /// Each operand is stored as a string whatever its kind, so Operand1Kind and Operand2Kind
        /// are the only typed information about the operands here.
        /// </summary>
        string Operand1 { get; set; }

        BIG.Static.Enum.BIGLogicOperandKind Operand2Kind { get; set; }

        string Operand2 { get; set; }

        BIG.Static.Enum.BIGLogicOperator Operator { get; set; }

        /// <summary>
        /// Negate is a separate flag beside Operator, so the interface does not fold negation into
        /// the operator value.
        /// </summary>
        bool Negate { get; set; }
    }
}
