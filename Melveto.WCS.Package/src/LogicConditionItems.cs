// The operand, operator and constant items of the logic condition editor (CommandsConfiguration,
// ValueDefinition), written from their callers.
using BIG.Static.Enum;

namespace Melveto.WCS.Package
{
    /// <summary>One operand of a logic condition: its kind, its value as stored in the condition, and,
    /// for address operands, the server address and the chosen state of it.</summary>
    public class Operand
    {
        public BIGLogicOperandKind Kind;
        public string Value;
        public BIGServer3.Address Address;
        public BIGServer3.State AddressState;
    }

    /// <summary>A logic operator as listed in the editor: NOT takes one operand, every other two.</summary>
    public class Operator
    {
        public BIGLogicOperator Kind;
        public string DisplayName;
        public string Value;

        public Operator(BIGLogicOperator kind, string displayName, string value)
        {
            Kind = kind;
            DisplayName = displayName;
            Value = value;
        }

        public int RequestedOperands
        {
            get { return Kind == BIGLogicOperator.Not ? 1 : 2; }
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }

    /// <summary>A named constant operand (TODAY, MONDAY, HOUR...): the text shown and the value stored.</summary>
    public class Costant
    {
        public string DisplayName;
        public string Value;

        public Costant(string displayName, string value)
        {
            DisplayName = displayName;
            Value = value;
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
