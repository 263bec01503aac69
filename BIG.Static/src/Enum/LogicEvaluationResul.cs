/*
 * The result of evaluating a logic expression: False and True are 0 and 1, and the errors take 2
 * to 4.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum LogicEvaluationResul
    {
        False = 0,
        True = 1,
        Type_mismatch = 2,
        Incorrect_syntax = 3,
        Other = 4,
        // Names used by the logic manager (028).
        TypeMismatch = Type_mismatch,
        SyntaxError = Incorrect_syntax,
        Unknown = Other
    }
}
