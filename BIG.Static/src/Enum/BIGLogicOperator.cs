using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Operator of a logic condition (stored as the integer in the Operator column). LessThen 0 to
    /// Or 6 are the values the command configuration combo stores ("0" "&lt;", "1" "&gt;", "2" "=",
    /// "4" NOT, "5" AND, "6" OR). Less, Greater, Different, EQ ... are the other names the callers
    /// use for the same operators; DateInPeriod is the CALENDAR operator (MemberOfCalendar).
    /// </summary>
    [ComVisible(true)]
    public enum BIGLogicOperator
    {
        LessThen = 0,
        BiggerThen = 1,
        Equal = 2,
        NotEqual = 3,
        Not = 4,
        And = 5,
        Or = 6,
        MemberOfCalendar = 7,
        Absolute = 8,
        Timer = 9,
        WaitTimer = 10,
        TimerPause = 11,
        IntervalTimer = 12,
        Add = 13,
        Div = 14,
        Divide = 15,
        Mult = 16,
        Nested = 17,
        InClone = 18,
        NotInClone = 19,
        bloEqOrLess = 20,

        Less = LessThen,
        Greater = BiggerThen,
        bloMore = BiggerThen,
        EQ = Equal,
        eq = Equal,
        OpEq = Equal,
        boEQ = Equal,
        Different = NotEqual,
        DateInPeriod = MemberOfCalendar
    }
}
