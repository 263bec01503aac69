/*
 * Evaluates reverse-Polish logic expressions over a stack of operand strings. Callers push
 * operands, then call one Function_* method per operator, which pops its operands, converts them
 * and pushes a single result. The nested BIGStack turns each popped item into a number, boolean,
 * string or device, and reads the live device value when the item is a GUID address. When a
 * conversion fails, it discards the operator's remaining operands so the stack keeps a predictable
 * shape. Operators push TYPE_MISMATCH for bad operands and return false when the stack is too
 * short or an exception is caught. The logger, server and calendar list are static, so every
 * instance shares whatever the latest constructor or UpdateListBIGCalendars stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BIG.Static;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIGServer3;
using BIG;

namespace BIG.Calrara.Managers.LogicManager.Models
{
    #region RPN Engine and Parser

    public partial class BIGRPNEvaluate
    {
        private partial class BIGStack : Stack
        {

            /// <summary>
            /// Culture that PopAsFloat uses to parse numeric operands. PopAsBoolean does not use
            /// it: its numeric fallback calls double.TryParse without a culture, so that path
            /// parses with the current thread culture.
            /// </summary>
            private CultureInfo welbeRiaCultureInfo;

            /// <summary>
            /// Delegates to System.Collections.Stack, which throws InvalidOperationException on an
            /// empty stack. The callers avoid that by checking depth with ControlStack first.
            /// </summary>
            public override object Pop()
            {
                return (base.Pop());
            }

            /// <summary>
            /// Discards the operands that still belong to an operator after one of them failed to
            /// convert. For example, a failing top operand of SUM calls MakePops(1) so the other
            /// operand goes too. An n of zero or less pops nothing, and an n larger than the stack
            /// depth throws.
            /// </summary>
            public void MakePops(int n)
            {
                for (int i = 1; i <= n; i++)
                {
                    Pop();
                }
            }

            /// <summary>
            /// Returns true with the device's current value as text, or with its default value when
            /// the value is missing and the null case asks for the default. It returns false for a
            /// string that is not a GUID address, for an address the logged tree cannot resolve,
            /// and for a missing value under any other null case. Under ncvReadDevice, a missing
            /// value also queues the device on parentLogic for reading and still returns false.
            /// </summary>
            public bool DeviceValue(string InstanceGUID_Address, out string Value)
            {
                bool Result = false;
                Value = "";
                if (BIG.Static.BIG.IsValidGuidAddress(InstanceGUID_Address))
                {
                    string AddressR = "", AddressI = "";
                    BIG.Static.BIG.AddressSplit(InstanceGUID_Address, out AddressI, out AddressR);
                    Address device = BIGRPNEvaluate.bigSrv3.UserLoggedTree.Address2Address(AddressR, AddressI);
                    if (device != null)
                    {
                        // A value counts as present only when it is both flagged as assigned and
                        // non-null. Anything else goes to the null-case handling below.
                        if (device.ValueAssigned && device.Value != null)
                        {
                            Value = device.Value.ToString();
                            Result = true;
                        }
                        else
                        {
                            if (parentLogic.NullCaseValue != Static.Enum.BIGLogicNullValueCase.ncvNone)
                            {
                                if (parentLogic.NullCaseValue == Static.Enum.BIGLogicNullValueCase.ncvDefaultValueDevice)
                                {
                                    Value = device.DefaultValue.ToString();
                                    Result = true;
                                }
                                else if (parentLogic.NullCaseValue == Static.Enum.BIGLogicNullValueCase.ncvReadDevice)
                                {
                                    parentLogic.AddDeviceToRead(device);
                                }
                            }
                            // For first-evaluation notifications, any missing value clears
                            // parentLogic.FirstEvaluation. This happens even when the default
                            // value was used and Result is true.
                            if (parentLogic.NotificationKind == Static.Enum.BIGLogicNotificationKind.nkFirstEvaluation)
                            {
                                parentLogic.FirstEvaluation = false;
                            }
                        }
                    }
                    else
                    {
                        // Result stays false here, so the typed pop that called this method treats
                        // the operand as unconvertible and discards the rest of the operator's
                        // operands.
                        BIGRPNEvaluate.bigLogger.Log(99, parentLogic.Description + " - " + AddressI + " return NULL BIGServer3.Address object!");
                    }
                }
                return (Result);
            }

            /// <summary>
            /// Pops the top item and yields it as a double, either parsed directly or read from the
            /// device it addresses. numberOfPop is how many operands of the same operator lie below
            /// the popped item. On any failure those are popped as well and Value is 0, so the
            /// caller can push exactly one TYPE_MISMATCH in their place.
            /// </summary>
            public bool PopAsFloat(int numberOfPop, out double Value)
            {
                bool Result = false;
                string valuePop = Pop().ToString();
                Value = 0;
                // NumberStyles.Float accepts a sign, surrounding white space, the culture's
                // decimal separator and an exponent, but not thousands separators. So "1.5E3"
                // parses as 1500 when the culture uses a point, while "1,500" fails.
                if (double.TryParse(valuePop, NumberStyles.Float, welbeRiaCultureInfo, out Value))
                {
                    Result = true;
                }
                else
                {
                    string deviceResult = "";
                    // A string that is neither a number nor a valid GUID address fails in
                    // DeviceValue at the address check, so plain text also takes the discard path.
                    if (DeviceValue(valuePop, out deviceResult))
                    {
                        if (double.TryParse(deviceResult, NumberStyles.Float, welbeRiaCultureInfo, out Value))
                        {
                            Result = true;
                        }
                        else
                        {
                            MakePops(numberOfPop);
                        }
                    }
                    else
                    {
                        MakePops(numberOfPop);
                    }
                }
                return (Result);
            }

            /// <summary>
            /// Never discards extra operands. A plain string, including a TYPE_MISMATCH pushed by
            /// an earlier operator, comes back unchanged. A GUID address becomes its device value,
            /// or TYPE_MISMATCH when DeviceValue fails, so callers compare against TYPE_MISMATCH to
            /// detect failure.
            /// </summary>
            public string PopAsString()
            {
                string valuePop = Pop().ToString();
                if (BIG.Static.BIG.IsValidGuidAddress(valuePop))
                {
                    string DeviceResultValue;
                    if (DeviceValue(valuePop, out DeviceResultValue))
                    {
                        valuePop = DeviceResultValue;
                    }
                    else
                    {
                        valuePop = BIGRPNEvaluate.TYPE_MISMATCH;
                    }
                }
                return (valuePop);

            }

            /// <summary>
            /// Tries three readings in order. First bool.TryParse, which accepts "True" or "False"
            /// in any case. Then a number converted by Conversion.GetBoolFromObjectValue. Last, the
            /// value of the addressed device, read the same two ways. On failure, numberOfPop
            /// further operands are discarded as in PopAsFloat.
            /// </summary>
            public bool PopAsBoolean(int numberOfPop, out bool Value)
            {
                bool Result = false;
                string valuePop = Pop().ToString();
                Value = false;
                if (bool.TryParse(valuePop, out Value))
                {
                    Result = true;
                }
                else
                {
                    double numberValue;
                    if (double.TryParse(valuePop, out numberValue))
                    {
                        Value = Conversion.GetBoolFromObjectValue(numberValue);
                        Result = true;
                    }
                    else
                    {
                        string deviceResult;
                        if (DeviceValue(valuePop, out deviceResult))
                        {
                            if (bool.TryParse(deviceResult, out Value))
                            {
                                Result = true;
                            }
                            else if (double.TryParse(deviceResult, out numberValue))
                            {
                                Value = Conversion.GetBoolFromObjectValue(numberValue);
                                Result = true;
                            }
                            else
                            {
                                MakePops(numberOfPop);
                            }
                        }
                        else
                        {
                            MakePops(numberOfPop);
                        }
                    }
                }
                return (Result);
            }

            /// <summary>
            /// Resolves the popped GUID address to its device object. Only a string that is not an
            /// address discards the numberOfPop operands below it. An address the tree cannot
            /// resolve returns false with Value null and discards nothing.
            /// </summary>
            public bool PopAsBIGAddress(int numberOfPop, out Address Value)
            {
                bool Result = false;
                string valuePop = Pop().ToString();
                Value = null;
                if (BIG.Static.BIG.IsValidGuidAddress(valuePop))
                {
                    string addressI, addressR = "";
                    BIG.Static.BIG.AddressSplit(valuePop, out addressI, out addressR);
                    Value = BIGRPNEvaluate.bigSrv3.UserLoggedTree.Address2Address(addressR, addressI);
                    if (Value != null)
                    {
                        Result = true;
                    }
                }
                else
                {
                    MakePops(numberOfPop);
                }
                return (Result);
            }

            /// <summary>
            /// The ref parameters are only read, so the stack keeps the parent logic and culture
            /// that existed at construction time.
            /// </summary>
            public BIGStack(ref BIGLogic ParentLogic, ref CultureInfo WelbeRiaCultureInfo)
            {
                parentLogic = ParentLogic;
                welbeRiaCultureInfo = WelbeRiaCultureInfo;
            }

        }

        //-----------VARIABLES-----------
        public const string TYPE_MISMATCH = "TYPE_MISMATCH";
        /// <summary>
        /// One operand stack per evaluator instance. Every Function_* method reads and writes only
        /// this stack, so an expression must be evaluated on a single instance.
        /// </summary>
        private BIGStack stack;
        /// <summary>
        /// Static, so the logger, server and calendar list below are shared by every evaluator.
        /// Each constructor call replaces them for all instances, and BIGStack reaches the logger
        /// and server through these fields.
        /// </summary>
        private static Logger bigLogger;
        private static List<BIG.Database.Classes.BIGCalendarDB> listBIGCalendars;
        private static BIGServer3.BIGServer bigSrv3;
        /// <summary>
        /// Used both to format numeric results with Convert.ToString and, through the stack, to
        /// parse them back. That lets a result pushed by one operator be read as an operand by the
        /// next.
        /// </summary>
        private CultureInfo welbeRiaCultureInfo;
        /// <summary>
        /// Lock object taken by Function_Calendar while it reads, and possibly reloads, the shared
        /// calendar list.
        /// </summary>
        private string lockCalendarObject = "test";
        /// <summary>
        /// Assigns the reference only, so every instance immediately sees the given list and any
        /// later changes made to it.
        /// </summary>
        public void UpdateListBIGCalendars(ref List<BIG.Database.Classes.BIGCalendarDB> BIGCalendars)
        {
            listBIGCalendars = BIGCalendars;
        }

        //--------- CONSTRAINT LOGIC ---------
        private DateTime startDate;
        /// <summary>
        /// Written only by EveryMinute: the base instant shifted by the popped start offset, and
        /// the minute count derived from the time elapsed since then.
        /// </summary>
        private DateTime tempStartDate;
        private long minuteDiff;
        //-----------CONSTRUCT/DESTRUCT-----------

        public BIGRPNEvaluate(BIGLogic ParentLogic, ref Logger BIGLogger, ref BIGServer3.BIGServer BIGServer3, ref BIGQuery BIGQuery, ref CultureInfo WelbeRiaCultureInfo, ref List<BIG.Database.Classes.BIGCalendarDB> BIGCalendars)
        {
            // The static fields are assigned before the stack is built, so BIGStack can reach the
            // server and logger through the class as soon as it exists.
            try
            {
                bigLogger = BIGLogger;
                bigSrv3 = BIGServer3;
                bigQuery = BIGQuery;
                parentLogic = ParentLogic;
                welbeRiaCultureInfo = WelbeRiaCultureInfo;
                listBIGCalendars = BIGCalendars;
                // The stack receives this instance's parentLogic, which DeviceValue consults for
                // null-value handling and device reads.
                stack = new BIGStack(ref parentLogic, ref WelbeRiaCultureInfo);
                // Fixed base instant that EveryMinute offsets by its start operand, in minutes.
                startDate = new DateTime(2006, 1, 1, 0, 0, 0, 0);
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "New", ex.Message);
            }
        }

        /// <summary>
        /// Empties the operand stack when the evaluator is finalized.
        /// </summary>
        ~BIGRPNEvaluate()
        {
            stack.Clear();
        }


        //-----------PROPERTIES-----------
        public int StackCount
        {
            get { return (stack.Count); }
        }

        //-----------METHODS-----------
        public bool PopAsFloat(out double Value)
        {
            // Passes zero extra pops, so a failing top item is consumed and nothing below it is
            // touched. The caller then gets false and Value 0.
            return (stack.PopAsFloat(0, out Value));
        }

        public bool PopAsBoolean(out bool Value)
        {
            // Same contract as PopAsFloat above: a failing top item is consumed alone and the
            // result is false.
            return (stack.PopAsBoolean(0, out Value));
        }

        public string Pop()
        {
            // Returns the raw top item as text without resolving device addresses. It throws if
            // the stack is empty.
            return (stack.Pop().ToString());
        }

        public void Push(string Value)
        {
            stack.Push(Value);
        }

        public void ClearStack()
        {
            stack.Clear();
        }

        /// <summary>
        /// Checks only stack depth and never pops. When fewer than MinStackSize items are present,
        /// it logs the operator name and returns false. The calling operator then returns false
        /// without pushing anything, so the stack stays as it was.
        /// </summary>
        public bool ControlStack(string RPNFunction, int MinStackSize)
        {
            bool Result = false;
            try
            {
                if (stack.Count < MinStackSize)
                {
                    bigLogger.Log(99, "LOGIC - Function " + RPNFunction + " - Is not in RPN format.");
                }
                else
                {
                    Result = true;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "ControlStack", ex.Message);
            }
            return (Result);
        }

        /// <summary>
        /// Pops the second operand from the top, then the first, and pushes their sum. For example,
        /// pushing "5" then "3" and calling SUM leaves "8". Every failure path removes both
        /// operands and pushes one TYPE_MISMATCH, so the stack always shrinks by exactly one. The
        /// method still returns true after a mismatch.
        /// </summary>
        public bool Function_Sum()
        {
            bool Result = true;
            try
            {
                if (ControlStack("SUM", 2))
                {
                    double valueOp1, valueOp2;
                    if (stack.PopAsFloat(1, out valueOp2))
                    {
                        if (stack.PopAsFloat(0, out valueOp1))
                        {
                            // Formats with the same culture that parses operands, so "2.5" plus
                            // "1" yields "3.5" in a form the next operator can read back.
                            stack.Push(Convert.ToString(valueOp1 + valueOp2, welbeRiaCultureInfo));
                        }
                        else
                        {
                            stack.Push(TYPE_MISMATCH);
                        }
                    }
                    else
                    {
                        stack.Push(TYPE_MISMATCH);
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "Function_Sum", ex.Message);
                Result = false;
            }
            return (Result);
        }

        /// <summary>
        /// Computes first minus second, where the second operand is the one on top. Pushing "10",
        /// "4" and calling SUB gives "6". Failure handling matches Function_Sum.
        /// </summary>
        public bool Function_Sub()
        {
            bool Result = true;
            try
            {
                if (ControlStack("SUB", 2))
                {
                    double valueOp1, valueOp2;
                    if (stack.PopAsFloat(1, out valueOp2))
                    {
                        if (stack.PopAsFloat(0, out valueOp1))
                        {
                            stack.Push(Convert.ToString(valueOp1 - valueOp2, welbeRiaCultureInfo));
                        }
                        else
                        {
                            stack.Push(TYPE_MISMATCH);
                        }
                    }
                    else
                    {
                        stack.Push(TYPE_MISMATCH);
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "Function_Sub", ex.Message);
                Result = false;
            }
            return (Result);
        }

        /// <summary>
        /// Multiplies the two operands with the same pop order and mismatch handling as
        /// Function_Sum. "4", "2.5" gives "10".
        /// </summary>
        public bool Function_Mul()
        {
            bool Result = true;
            try
            {
                if (ControlStack("MUL", 2))
                {
                    double valueOp1, valueOp2;
                    if (stack.PopAsFloat(1, out valueOp2))
                    {
                        if (stack.PopAsFloat(0, out valueOp1))
                        {
                            stack.Push(Convert.ToString(valueOp1 * valueOp2, welbeRiaCultureInfo));
                        }
                        else
                        {
                            stack.Push(TYPE_MISMATCH);
                        }
                    }
                    else
                    {
                        stack.Push(TYPE_MISMATCH);
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "Function_Mul", ex.Message);
                Result = false;
            }
            return (Result);
        }

        /// <summary>
        /// Needs a single operand. "-2.5" becomes "2.5", and an unconvertible operand is replaced
        /// by TYPE_MISMATCH.
        /// </summary>
        public bool Function_Abs()
        {
            bool Result = true;
            try
            {
                if (ControlStack("ABS", 1))
                {
                    double action;
                    if (stack.PopAsFloat(0, out action))
                    {
                        stack.Push(Convert.ToString(Math.Abs(action), welbeRiaCultureInfo));
                    }
                    else
                    {
                        stack.Push(TYPE_MISMATCH);
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "Function_Abs", ex.Message);
                Result = false;
            }
            return (Result);
        }

        /// <summary>
        /// Computes first divided by second, so "9", "3" gives "3". Division by zero does not throw
        /// for doubles: it yields infinity or NaN, and that value is formatted and pushed like any
        /// other result.
        /// </summary>
        public bool Function_Div()
        {
            bool Result = true;
            try
            {
                if (ControlStack("DIV", 2))
                {
                    double valueOp1, valueOp2;
                    if (stack.PopAsFloat(1, out valueOp2))
                    {
                        if (stack.PopAsFloat(0, out valueOp1))
                        {
                            stack.Push(Convert.ToString(valueOp1 / valueOp2, welbeRiaCultureInfo));
                        }
                        else
                        {
                            stack.Push(TYPE_MISMATCH);
                        }
                    }
                    else
                    {
                        stack.Push(TYPE_MISMATCH);
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "Function_Div", ex.Message);
                Result = false;
            }
            return (Result);
        }

        /// <summary>
        /// Pops both operands with zero extra pops so each is tried on its own. A valid false
        /// operand decides the result even when the other is unreadable, and pushes the false bit.
        /// Only a valid true operand paired with an unreadable one gives TYPE_MISMATCH. Both
        /// readable gives the bit of their conjunction.
        /// </summary>
        public bool Function_And()
        {
            bool Result = true;
            try
            {
                if (ControlStack("AND", 2))
                {
                    bool valueOp1, valueOp2;
                    if (stack.PopAsBoolean(0, out valueOp2))
                    {
                        if (stack.PopAsBoolean(0, out valueOp1))
                        {
                            stack.Push(Conversion.GetBitFromBoolean(valueOp1 && valueOp2));
                        }
                        else if (!valueOp2)
                        {
                            stack.Push(Conversion.GetBitFromBoolean(valueOp2));
                        }
                        else
                        {
                            stack.Push(TYPE_MISMATCH);
                        }
                    }
                    else if (stack.PopAsBoolean(0, out valueOp1))
                    {
                        if (!valueOp1)
                        {
                            stack.Push(Conversion.GetBitFromBoolean(valueOp1));
                        }
                        else
                        {
                            stack.Push(TYPE_MISMATCH);
                        }
                    }
                    else
                    {
                        stack.Push(TYPE_MISMATCH);
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "Function_And", ex.Message);
                Result = false;
            }
            return (Result);
        }

        /// <summary>
        /// Mirrors Function_And. A valid true operand makes the result true even when the other
        /// operand cannot be read. A valid false operand paired with an unreadable one, or two
        /// unreadable operands, gives TYPE_MISMATCH.
        /// </summary>
        public bool Function_Or()
        {
            bool Result = true;
            try
            {
                if (ControlStack("OR", 2))
                {
                    bool valueOp1, valueOp2;
                    if (stack.PopAsBoolean(0, out valueOp2))
                    {
                        if (stack.PopAsBoolean(0, out valueOp1))
                        {
                            stack.Push(Conversion.GetBitFromBoolean(valueOp1 || valueOp2));
                        }
                        else if (valueOp2)
                        {
                            stack.Push(Conversion.GetBitFromBoolean(valueOp2));
                        }
                        else
                        {
                            stack.Push(TYPE_MISMATCH);
                        }
                    }
                    else if (stack.PopAsBoolean(0, out valueOp1))
                    {
                        if (valueOp1)
                        {
                            stack.Push(Conversion.GetBitFromBoolean(valueOp1));
                        }
                        else
                        {
                            stack.Push(TYPE_MISMATCH);
                        }
                    }
                    else
                    {
                        stack.Push(TYPE_MISMATCH);
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "Function_Or", ex.Message);
                Result = false;
            }
            return (Result);
        }

        /// <summary>
        /// Pops one boolean operand and pushes the bit of its negation. An unreadable operand is
        /// replaced by TYPE_MISMATCH.
        /// </summary>
        public bool Function_Not()
        {
            bool Result = true;
            try
            {
                if (ControlStack("NOT", 1))
                {
                    bool condition;
                    if (stack.PopAsBoolean(0, out condition))
                    {
                        stack.Push(Conversion.GetBitFromBoolean(!condition));
                    }
                    else
                    {
                        stack.Push(TYPE_MISMATCH);
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "Function_Not", ex.Message);
                Result = false;
            }
            return (Result);
        }

        /// <summary>
        /// Both operands are truncated toward zero to int before shifting, so "3", "2" gives "12"
        /// and "3.9", "2.7" gives "12" too. C# masks an int shift count to its low five bits, so a
        /// count of 33 shifts by 1.
        /// </summary>
        public bool Function_Shl()
        {
            bool Result = true;
            try
            {
                if (ControlStack("SHL", 2))
                {
                    double valueOp1, valueOp2;
                    if (stack.PopAsFloat(1, out valueOp2))
                    {
                        if (stack.PopAsFloat(0, out valueOp1))
                        {
                            stack.Push(((int)valueOp1 << (int)valueOp2).ToString());
                        }
                        else
                        {
                            stack.Push(TYPE_MISMATCH);
                        }
                    }
                    else
                    {
                        stack.Push(TYPE_MISMATCH);
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "Function_Shl", ex.Message);
                Result = false;
            }
            return (Result);
        }

        /// <summary>
        /// Arithmetic right shift on int, so the sign is kept: "-8", "1" gives "-4". The same
        /// truncation and five-bit count masking apply as in Function_Shl.
        /// </summary>
        public bool Function_Shr()
        {
            bool Result = true;
            try
            {
                if (ControlStack("SHR", 2))
                {
                    double valueOp1, valueOp2;
                    if (stack.PopAsFloat(1, out valueOp2))
                    {
                        if (stack.PopAsFloat(0, out valueOp1))
                        {
                            stack.Push(((int)valueOp1 >> (int)valueOp2).ToString());
                        }
                        else
                        {
                            stack.Push(TYPE_MISMATCH);
                        }
                    }
                    else
                    {
                        stack.Push(TYPE_MISMATCH);
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "Function_Shr", ex.Message);
                Result = false;
            }
            return (Result);
        }

        /// <summary>
        /// Pushes the bit of first &lt; second, where second is the top operand. "2", "5" yields
        /// the true bit. Any comparison with NaN is false.
        /// </summary>
        public bool Function_Lower()
        {
            bool Result = true;
            try
            {
                if (ControlStack("LOWER", 2))
                {
                    double valueOp1, valueOp2;
                    if (stack.PopAsFloat(1, out valueOp2))
                    {
                        if (stack.PopAsFloat(0, out valueOp1))
                        {
                            stack.Push(Conversion.GetBitFromBoolean(valueOp1 < valueOp2));
                        }
                        else
                        {
                            stack.Push(TYPE_MISMATCH);
                        }
                    }
                    else
                    {
                        stack.Push(TYPE_MISMATCH);
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "Function_Lower", ex.Message);
                Result = false;
            }
            return (Result);
        }

        /// <summary>
        /// Pushes the bit of first &gt; second, with the same pop order and mismatch handling as
        /// Function_Lower.
        /// </summary>
        public bool Function_Greater()
        {
            bool Result = true;
            try
            {
                if (ControlStack("GREATER", 2))
                {
                    double valueOp1, valueOp2;
                    if (stack.PopAsFloat(1, out valueOp2))
                    {
                        if (stack.PopAsFloat(0, out valueOp1))
                        {
                            stack.Push(Conversion.GetBitFromBoolean(valueOp1 > valueOp2));
                        }
                        else
                        {
                            stack.Push(TYPE_MISMATCH);
                        }
                    }
                    else
                    {
                        stack.Push(TYPE_MISMATCH);
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "Function_Greater", ex.Message);
                Result = false;
            }
            return (Result);
        }

        /// <summary>
        /// Pops three items: a boolean flag on top, then two values read as strings with device
        /// addresses resolved. If the two values are equal as strings, as booleans or as numbers,
        /// Break becomes true and the flag's bit is pushed. Otherwise the first value is pushed
        /// back. "5", "5.0", "True" breaks with the true bit, while "5", "7", "True" pushes 5 and
        /// leaves Break false.
        /// </summary>
        public bool Function_Break(out bool Break)
        {
            Break = false;
            bool Result = true;
            string paramOp2;
            string paramOp1;
            bool Logic = false;
            try
            {
                if (ControlStack("BREAK", 3))
                {
                    // The return value is ignored, so an unreadable flag counts as false. No
                    // operands are discarded here because both values are popped next anyway.
                    stack.PopAsBoolean(0, out Logic);
                    paramOp2 = stack.PopAsString();
                    paramOp1 = stack.PopAsString();

                    // Plain string equality is checked first. Two TYPE_MISMATCH strings compare
                    // equal here and therefore break.
                    if (paramOp2 != paramOp1)
                    {
                        //check for bool
                        bool paramBoolOp1, paramBoolOp2;
                        if (bool.TryParse(paramOp1, out paramBoolOp1) && bool.TryParse(paramOp2, out paramBoolOp2))
                        {
                            if (paramBoolOp1 != paramBoolOp2)
                            {
                                stack.Push(Conversion.GetBitFromBoolean(paramBoolOp1));
                            }
                            else
                            {
                                Break = true;
                            }
                        }
                        else
                        {
                            //check for double
                            double paramDoubleOp1, paramDoubleOp2;
                            if (double.TryParse(paramOp1, out paramDoubleOp1) && double.TryParse(paramOp2, out paramDoubleOp2))
                            {
                                if (paramDoubleOp1 != paramDoubleOp2)
                                {
                                    // This pushes a double object rather than text. A later
                                    // Pop().ToString() formats it with the current thread culture.
                                    stack.Push(paramDoubleOp1);
                                }
                                else
                                {
                                    Break = true;
                                }
                            }
                            else
                            {
                                // When the two values differ and are not both booleans or both
                                // numbers, the first value is pushed back unchanged as text.
                                stack.Push(paramOp1);
                            }
                        }
                    }
                    else
                    {
                        Break = true;
                    }
                    if (Break)
                    {
                        stack.Push(Conversion.GetBitFromBoolean(Logic));
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "Function_Break", ex.Message);
                Result = false;
            }
            return (Result);
        }

        /// <summary>
        /// Compares the two values as exact ordinal strings after device addresses are resolved, so
        /// "5" and "5.0" are not equal. If either side is TYPE_MISMATCH, from an unresolvable
        /// device or an earlier operator, the result is TYPE_MISMATCH.
        /// </summary>
        public bool Function_Equal()
        {
            bool Result = true;
            try
            {
                if (ControlStack("EQUAL", 2))
                {
                    string valueOp1;
                    string valueOp2 = stack.PopAsString();
                    valueOp1 = stack.PopAsString();
                    if (valueOp2 == TYPE_MISMATCH || valueOp1 == TYPE_MISMATCH)
                    {
                        stack.Push(TYPE_MISMATCH);
                    }
                    else
                    {
                        stack.Push(Conversion.GetBitFromBoolean(valueOp1 == valueOp2));
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "Function_Equal", ex.Message);
                Result = false;
            }
            return (Result);
        }
        /// <summary>
        /// Pops a start offset in minutes (top), then a period. It measures the time elapsed since
        /// the base instant shifted by that offset, takes the span's Minutes component (0 to 59,
        /// not the total minutes), and pushes "1" when that component is a multiple of the period.
        /// Elapsed 3 h 20 min with period 10 gives 20 % 10 = 0, so "1". A period below 1 truncates
        /// to 0 and throws in the modulo; the catch logs it, returns false and pushes nothing.
        /// </summary>
        public bool EveryMinute()
        {
            bool Result = true;
            try
            {
                if (ControlStack("EVERYMINUTE", 2))
                {
                    double Value;
                    double Start;
                    if (stack.PopAsFloat(1, out Start))
                    {
                        if (stack.PopAsFloat(0, out Value))
                        {
                                tempStartDate = startDate.AddMinutes((int)Start);
                            TimeSpan ts = DateTime.Now.Subtract(tempStartDate);
                            minuteDiff = ts.Minutes;
                            if (minuteDiff % (int)Value == 0)
                                stack.Push("1");
                            else
                                stack.Push("0");
                        }
                        else
                        {
                            stack.Push(TYPE_MISMATCH);
                        }
                    }
                    else
                    {
                        stack.Push(TYPE_MISMATCH);
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "EveryMinute", ex.Message);
                Result = false;
            }
            return (Result);
        }
        /// <summary>
        /// The pushed bit always comes from ValueKeywordInterval. The popped operand only decides
        /// between that bit and TYPE_MISMATCH, depending on whether it reads as a number.
        /// </summary>
        public bool Function_Interval(bool ValueKeywordInterval)
        {
            bool Result = true;
            try
            {
                if (ControlStack("INTERVAL", 1))
                {
                    double interval;
                    if (stack.PopAsFloat(0, out interval))
                    {
                        stack.Push(Conversion.GetBitFromBoolean(ValueKeywordInterval));
                    }
                    else
                    {
                        stack.Push(TYPE_MISMATCH);
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "Function_Interval", ex.Message);
                Result = false;
            }
            return (Result);
        }

        /// <summary>
        /// Pops an output value (top), then a time in seconds. The out parameter receives the time
        /// as whole milliseconds: "1.5", "7" sets Result to 1500 and pushes 7 back as a double. A
        /// negative time gives the same magnitude. On a mismatch, Result stays 0.
        /// </summary>
        public bool Function_Timer(out int Result)
        {
            bool bSuccess = true;
            Result = 0;
            try
            {
                if (ControlStack("TIMER", 2))
                {
                    double timerValue;
                    double outputValue;
                    if (stack.PopAsFloat(1, out outputValue))
                    {
                        if (stack.PopAsFloat(0, out timerValue))
                        {
                                // Math.Round uses banker's rounding here, and the int cast can
                                // overflow for very large times.
                                Result = (int)(Math.Abs(Math.Round(timerValue * 1000)));
                            stack.Push(outputValue);

                        }
                        else
                        {
                            stack.Push(TYPE_MISMATCH);
                        }
                    }
                    else
                    {
                        stack.Push(TYPE_MISMATCH);
                    }
                }
                else
                {
                    bSuccess = false;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "Function_Timer", ex.Message);
                bSuccess = false;
            }
            return (bSuccess);

        }

        /// <summary>
        /// Operands above 7 are treated as DateTime ticks, and operands of 7 or less as day-of-week
        /// numbers. When both are ticks they are compared directly. When only one is, that one is
        /// converted to a day of week so both sides use the same scale. The pair is pushed back in
        /// its original order and Function_Lower decides the result and the return value.
        /// </summary>
        public bool DateLower()
        {
            bool Result = true;
            try
            {
                if (ControlStack("DateLower", 2))
                {
                    double valueOp1;
                    double valueOp2;
                    if (stack.PopAsFloat(1, out valueOp2))
                    {
                        if (stack.PopAsFloat(0, out valueOp1))
                        {
                            if (valueOp1 > 7 && valueOp2 > 7)
                            {
                                stack.Push(valueOp1);
                                stack.Push(valueOp2);
                            }
                            else
                            {
                                if (valueOp2 > 7)
                                    valueOp2 = BIG.Static.BIG.DayOfTheWeek(new DateTime((long)valueOp2));
                                if (valueOp1 > 7)
                                    valueOp1 = BIG.Static.BIG.DayOfTheWeek(new DateTime((long)valueOp1));
                                stack.Push(valueOp1);
                                stack.Push(valueOp2);
                            }
                            // Function_Lower pops the re-pushed doubles again and repeats the
                            // depth check, so its TYPE_MISMATCH and false results pass straight
                            // through.
                            Result = Function_Lower();
                        }
                        else
                        {
                            stack.Push(TYPE_MISMATCH);
                        }
                    }
                    else
                    {
                        stack.Push(TYPE_MISMATCH);
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "DateLower", ex.Message);
                Result = false;
            }
            return (Result);
        }
        /// <summary>
        /// Same scale alignment as DateLower: ticks against ticks, or day of week against day of
        /// week. The comparison is delegated to Function_Greater.
        /// </summary>
        public bool DateGreater()
        {
            bool Result = true;
            try
            {
                if (ControlStack("DateGreater", 2))
                {
                    double valueOp1;
                    double valueOp2;
                    if (stack.PopAsFloat(1, out valueOp2))
                    {
                        if (stack.PopAsFloat(0, out valueOp1))
                        {
                            if (valueOp1 > 7 && valueOp2 > 7)
                            {
                                stack.Push(valueOp1);
                                stack.Push(valueOp2);
                            }
                            else
                            {
                                if (valueOp2 > 7)
                                    valueOp2 = BIG.Static.BIG.DayOfTheWeek(new DateTime((long)valueOp2));
                                if (valueOp1 > 7)
                                    valueOp1 = BIG.Static.BIG.DayOfTheWeek(new DateTime((long)valueOp1));
                                stack.Push(valueOp1);
                                stack.Push(valueOp2);
                            }
                            // The re-pushed values are double objects. Function_Greater reads them
                            // back through ToString and the culture parse in PopAsFloat.
                            Result = Function_Greater();
                        }
                        else
                        {
                            stack.Push(TYPE_MISMATCH);
                        }
                    }
                    else
                    {
                        stack.Push(TYPE_MISMATCH);
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "DateGreater", ex.Message);
                Result = false;
            }
            return (Result);
        }
        /// <summary>
        /// Same alignment as DateLower, but the result comes from Function_Equal. That method
        /// compares the formatted numbers as strings, so two equal doubles always produce equal
        /// text.
        /// </summary>
        public bool DateEqual()
        {
            bool Result = true;
            try
            {
                if (ControlStack("DateEqual", 2))
                {
                    double valueOp1;
                    double valueOp2;
                    if (stack.PopAsFloat(1, out valueOp2))
                    {
                        if (stack.PopAsFloat(0, out valueOp1))
                        {
                            if (valueOp1 > 7 && valueOp2 > 7)
                            {
                                stack.Push(valueOp1);
                                stack.Push(valueOp2);
                            }
                            else
                            {
                                if (valueOp2 > 7)
                                    valueOp2 = BIG.Static.BIG.DayOfTheWeek(new DateTime((long)valueOp2));
                                if (valueOp1 > 7)
                                    valueOp1 = BIG.Static.BIG.DayOfTheWeek(new DateTime((long)valueOp1));
                                stack.Push(valueOp1);
                                stack.Push(valueOp2);
                            }
                            // Function_Equal reads the pushed doubles through PopAsString, which
                            // returns their text unchanged because they are not addresses.
                            Result = Function_Equal();
                        }
                        else
                        {
                            stack.Push(TYPE_MISMATCH);
                        }
                    }
                    else
                    {
                        stack.Push(TYPE_MISMATCH);
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "DateEqual", ex.Message);
                Result = false;
            }
            return (Result);
        }

        /// <summary>
        /// Pops the calendar ID (top) and then the date in ticks. The result is 1 when that date
        /// belongs to the calendar with the matching ID. An unknown ID, a date that cannot be read or
        /// an empty calendar list yields TYPE_MISMATCH.
        /// </summary>
        public bool Function_Calendar()
        {
            bool Result = true;
            try
            {
                if (ControlStack("CALENDAR", 2))
                {
                    string calendarIdText;
                    double dateTicks;
                    int idCalendar;
                    calendarIdText = stack.PopAsString();
                    // The date is popped before the ID is parsed, so both operands are always
                    // consumed and a single TYPE_MISMATCH replaces them. The date ticks are
                    // truncated to long when the DateTime is built.
                    if (stack.PopAsFloat(0, out dateTicks) && int.TryParse(calendarIdText, out idCalendar))
                    {
                        if (calendarIdText == TYPE_MISMATCH)
                        {
                            stack.Push(TYPE_MISMATCH);
                        }
                        else //int ok
                        {
                            // The lock covers both the reload and the lookup, so two evaluators
                            // cannot reload the shared list at the same time.
                            lock (lockCalendarObject)
                            {
                                DateTime date;
                                date = new DateTime((long)dateTicks);
                                // An empty or missing list is reloaded from the CALENDARS table.
                                // Each calendar then loads days from ten days before today to one
                                // year ahead, so dates outside that window depend on what
                                // IsDayInCalendar does with days it has not loaded.
                                if (listBIGCalendars == null || listBIGCalendars.Count == 0)
                                {
                                    bigLogger.Log(99, "BIGRPNEvaluate.Function_Calendar - ListBIGCalendars = null -> reload calendars!");
                                    bigQuery.GetCalendarsByQuery("SELECT * FROM CALENDARS;", out listBIGCalendars);
                                    for (int i = 0; i < listBIGCalendars.Count; i++)
                                    {
                                        listBIGCalendars[i].LoadDaysByRange(DateTime.Today.AddDays(-10).Date, DateTime.Today.AddYears(1), true);
                                    }
                                }

                                if ((listBIGCalendars != null) && (listBIGCalendars.Count > 0))
                                {
                                    int calendarIndex;
                                    // FindIndex returns the first calendar with the ID, so
                                    // duplicate IDs resolve to the earliest entry in the list.
                                    calendarIndex = listBIGCalendars.FindIndex(calendar => calendar.ID == idCalendar);
                                    if (calendarIndex > -1)
                                    {
                                        int temp = -1;
                                        stack.Push(Conversion.GetBitFromBoolean(listBIGCalendars[calendarIndex].IsDayInCalendar(date, out temp)));
                                    }
                                    else
                                    {
                                        bigLogger.Log(99, "BIGRPNEvaluate.Function_Calendar - Unable to find calendar with ID = " + idCalendar);
                                        stack.Push(TYPE_MISMATCH);
                                    }
                                }
                                else
                                {
                                    bigLogger.Log(99, "BIGRPNEvaluate.Function_Calendar - ListBIGCalendars = null -> Unable to find calendar with ID = " + idCalendar);
                                    stack.Push(TYPE_MISMATCH);
                                }
                            }
                        }
                    }
                    else
                    {
                        stack.Push(TYPE_MISMATCH);
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception ex)
            {
                // Unlike the other operators, an exception here also pushes TYPE_MISMATCH, which
                // keeps one result on the stack even though the method returns false.
                bigLogger.Log(99, GetType().Name, "Function_Calendar", ex.Message);
                stack.Push(TYPE_MISMATCH);
                Result = false;
            }
            return (Result);
        }

        /// <summary>
        /// Pops one value: DateTime ticks when above 7, otherwise a day-of-week number. A day of
        /// week equal to 7 counts as a holiday. For ticks, the fixed month/day pairs below and
        /// Easter Monday also count. It pushes the integer 1 or 0, so a bare weekday number such as
        /// 3 gives 0 and 7 gives 1.
        /// </summary>
        public bool Holiday()
        {
            bool Result = true;
            try
            {
                if (ControlStack("HOLIDAY", 1))
                {
                    double dateValue;
                    if (stack.PopAsFloat(0, out dateValue))
                    {
                            double dayOfWeek;
                        if (dateValue > 7)
                        {
                        dayOfWeek = BIG.Static.BIG.DayOfTheWeek(new DateTime((long)dateValue));
                        }
                        else
                        {
                            dayOfWeek = dateValue;
                        }
                        int month, day, year;
                        int isHoliday = 0;
                        if (dayOfWeek == 7)
                        {
                            isHoliday = 1;
                        }
                        else if (dateValue > 7)
                        {
                            // Each part is taken from a fresh DateTime built from the same ticks,
                            // so year, month and day always describe one date.
                            year = new DateTime((long)dateValue).Year;
                            month = new DateTime((long)dateValue).Month;
                            day = new DateTime((long)dateValue).Day;
                            if (month == 1 && day == 1)
                            {
                                isHoliday = 1;
                            }
                            else if (month == 1 && day == 6)
                            {
                                isHoliday = 1;
                            }
                            else if (month == 4 && day == 25)
                            {
                                isHoliday = 1;
                            }
                            else if (month == 5 && day == 1)
                            {
                                isHoliday = 1;
                            }
                            else if (month == 6 && day == 2)
                            {
                                isHoliday = 1;
                            }
                            else if (month == 8 && day == 15)
                            {
                                isHoliday = 1;
                            }
                            else if (month == 11 && day == 1)
                            {
                                isHoliday = 1;
                            }
                            else if (month == 12 && day == 8)
                            {
                                isHoliday = 1;
                            }
                            else if (month == 12 && day == 25)
                            {
                                isHoliday = 1;
                            }
                            else if (month == 12 && day == 26)
                            {
                                isHoliday = 1;
                            }
                            else
                            {
                                int easterMonth = 0;
                                int easterDay = 0;
                                // EasterDate gives Easter Sunday of the same year, and AddDays(1)
                                // moves to the Monday, crossing into April when Easter falls on
                                // the last day of March.
                                if (EasterDate(year, ref easterMonth, ref easterDay))
                                {
                                    DateTime easter;
                                    easter = new DateTime(year, easterMonth, easterDay);
                                    year = easter.AddDays(1).Year;
                                    int easterMondayMonth, easterMondayDay;
                                    easterMondayMonth = easter.AddDays(1).Month;
                                    easterMondayDay = easter.AddDays(1).Day;
                                    if (month == easterMondayMonth && day == easterMondayDay)
                                    {
                                        isHoliday = 1;
                                    }
                                }
                                else
                                {
                                    // Reached only if EasterDate caught an exception. Nothing is
                                    // pushed, so the popped operand is simply lost and the method
                                    // returns false.
                                    Result = false;
                                }
                            }
                        }
                        if (Result)
                        {
                            stack.Push(isHoliday);
                        }
                    }
                    else
                    {
                        stack.Push(TYPE_MISMATCH);
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "Holiday", ex.Message);
                Result = false;
            }
            return (Result);
        }

        /// <summary>
        /// Checks the depth itself, then lets Holiday replace the operand with 1 or 0 and lets
        /// Function_Not invert it. If Holiday pushed TYPE_MISMATCH, Function_Not cannot read it as
        /// a boolean and pushes TYPE_MISMATCH again, so the result stays a mismatch.
        /// </summary>
        public bool WorkingDay()
        {
            bool Result = true;
            try
            {
                if (ControlStack("WORKINGDAY", 1))
                {
                    Result = Holiday();
                    if (Result)
                    {
                        Result = Function_Not();
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "WorkingDay", ex.Message);
                Result = false;
            }
            return (Result);
        }

        /// <summary>
        /// Computes the month and day of Gregorian Easter Sunday with integer arithmetic only. The
        /// final day count packs both values: for example, dayCount 123 gives month 123 / 31 = 3
        /// and day 123 % 31 + 1 = 31.
        /// </summary>
        private bool EasterDate(int Year, ref int EasterMonth, ref int EasterDay)
        {
            bool Result = true;
            try
            {
                int goldenNumber = Year % 19;
                int century = Year / 100;
                int yearInCentury = Year % 100;
                int leapCenturies = century / 4;
                int centuryRest = century % 4;
                int moonCorrection = (century + 8) / 25;
                int solarCorrection = (century - moonCorrection + 1) / 3;
                // epact is taken modulo 30 and lies between 0 and 29. weekdayOffset below lies
                // between 0 and 6, and the 451 division yields 0 or 1 as a correction term.
                int epact = (19 * goldenNumber + century - leapCenturies - solarCorrection + 15) % 30;
                int yearQuarter = yearInCentury / 4;
                int yearRest = yearInCentury % 4;
                int weekdayOffset = (32 + 2 * centuryRest + 2 * yearQuarter - epact - yearRest) % 7;
                int correction = (goldenNumber + 11 * epact + 22 * weekdayOffset) / 451;
                int dayCount = epact + weekdayOffset - 7 * correction + 114;
                EasterMonth = dayCount / 31;
                EasterDay = dayCount % 31 + 1;
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "EasterDate", ex.Message);
                Result = false;
            }
            return (Result);
        }

        /// <summary>
        /// Pops a target device address (top), then the value to write, then a delay. So the RPN
        /// order is delay, value, target, SET. It pushes the bit of the write's success, or
        /// TYPE_MISMATCH when the target cannot be resolved or the value or delay cannot be read.
        /// </summary>
        public bool Function_Set()
        {
            bool Result = true;
            try
            {
                if (ControlStack("SET", 3))
                {
                    // The outer Pop returns the raw text, so the target must itself be a GUID
                    // address and is never replaced by a device value.
                    string targetAddress = Pop().ToString();

                    if (BIG.Static.BIG.IsValidGuidAddress(targetAddress))
                    {
                        string value;
                        double delay;
                        string addressR, Instance;
                        BIG.Static.BIG.AddressSplit(targetAddress, out Instance, out addressR);
                        value = stack.Pop().ToString();

                        // A value given as an address is replaced by that device's current value.
                        // A literal TYPE_MISMATCH left by an earlier operator also takes the
                        // mismatch path below.
                        if (BIG.Static.BIG.IsValidGuidAddress(value))
                        {
                            string deviceResultValue;
                            if (stack.DeviceValue(value, out deviceResultValue))
                            {
                                value = deviceResultValue;
                            }
                            else
                            {
                                value = TYPE_MISMATCH;
                            }
                        }
                        if (value != TYPE_MISMATCH)
                        {
                            // The delay is the last operand, so nothing remains to discard.
                            // Convert.ToInt32 rounds it half to even, turning 2.5 into 2 and 3.5
                            // into 4.
                            if (stack.PopAsFloat(0, out delay))
                            {
                                long transactionGUID;
                                // Addresses whose R part equals this fixed GUID are sent through
                                // bigSrv3.Refresh as a "STRING" value. Every other target is
                                // resolved in the logged tree and written through Address.Write.
                                if (addressR == "11111111-1111-1111-1111-111111111111")
                                {
                                    if (!bigSrv3.Refresh(addressR, Instance, value, Convert.ToInt32(delay), "STRING", out transactionGUID, Priority.prLow, ""))
                                    {
                                        bigLogger.Log(99, "Function_Set - bigSrv3.Refresh return FALSE: Address=" + addressR + "_" + Instance + ",  Value=" + value);
                                        stack.Push(Conversion.GetBitFromBoolean(false));
                                    }
                                    else
                                    {
                                        stack.Push(Conversion.GetBitFromBoolean(true));
                                    }
                                }
                                else
                                {
                                    Address device = bigSrv3.UserLoggedTree.Address2Address(addressR, Instance);
                                    if (device != null)
                                    {
                                        if (!device.Write(value, Convert.ToInt32(delay), out transactionGUID, false, "", "", "", false, Priority.prLow, WriteCase.wcWrite))
                                        {
                                            bigLogger.Log(99, "Function_Set - Device.Write return FALSE: Address=" + addressR + "_" + Instance + ",  Value=" + value);
                                            stack.Push(Conversion.GetBitFromBoolean(false));
                                        }
                                        else
                                        {
                                            stack.Push(Conversion.GetBitFromBoolean(true));
                                        }
                                    }
                                    else
                                    {
                                        stack.Push(TYPE_MISMATCH);
                                    }
                                }
                            }
                            else
                            {
                                stack.Push(TYPE_MISMATCH);
                            }
                        }
                        else
                        {
                            // Drops the delay, which is still on the stack, so the three operands
                            // are replaced by one TYPE_MISMATCH.
                            stack.Pop();
                            stack.Push(TYPE_MISMATCH);
                        }
                    }
                    else
                    {
                        // The target was not an address, so the value and the delay below it are
                        // discarded before the mismatch is pushed.
                        stack.MakePops(2);
                        stack.Push(TYPE_MISMATCH);
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "Function_Set", ex.Message);
                Result = false;
            }
            return (Result);
        }
        /// <summary>
        /// Pops a condition (top), then the true branch, then the false branch, so the RPN order is
        /// false value, true value, condition, IF. "0", "10", "True" leaves "10". The chosen branch
        /// is pushed back as raw text, so a device address stays an address until a later operator
        /// reads it. An unreadable condition discards both branches.
        /// </summary>
        public bool Function_If()
        {
            bool Result = true;
            try
            {
                if (ControlStack("IF", 3))
                {
                    bool condition = false;
                    if (stack.PopAsBoolean(2, out condition))
                    {
                        string valueTrue = stack.Pop().ToString();
                        string valueFalse = stack.Pop().ToString();
                        if (condition)
                        {
                            stack.Push(valueTrue);
                        }
                        else
                        {
                            stack.Push(valueFalse);
                        }
                    }
                    else
                    {
                        stack.Push(TYPE_MISMATCH);
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "Function_If", ex.Message);
                Result = false;
            }
            return (Result);
        }

        /// <summary>
        /// Pops a direction (top), a count, a target, then count values. After sorting, direction 0
        /// returns the next value above the target and any other direction returns the next value
        /// below it, wrapping at the ends. Each failing pop discards a fixed number of items below
        /// it: three after the direction, two after the count, count after the target.
        /// </summary>
        public bool Function_Select()
        {
            bool Result = true;
            try
            {
                if (ControlStack("SELECT", 4))
                {
                    double direction;
                    double countValue;
                    if (stack.PopAsFloat(3, out direction))
                    {
                        if (stack.PopAsFloat(2, out countValue))
                        {
                            // Convert.ToInt32 rounds half to even. A negative count makes the
                            // array creation below throw, and the catch turns that into a false
                            // return.
                            int count = Convert.ToInt32(countValue);
                            double target;
                            // On failure, the count values below the target are discarded, so the
                            // whole argument block is removed.
                            if (stack.PopAsFloat(count, out target))
                            {
                                int index = count - 1;
                                double[] values = new double[count];
                                bool allValid = true;
                                // Fills the array from its last slot downwards, so the value just
                                // below the target lands in values[count - 1]. A failing value
                                // discards the index values still below it and stops the loop.
                                for (; allValid && index >= 0; index--)
                                {
                                    allValid = stack.PopAsFloat(index, out values[index]);
                                }
                                if (allValid)
                                {
                                    Array.Sort(values, 0, values.Length);
                                    bool Found = false;
                                    // Looks for values[i] <= target < values[i + 1] and pushes the
                                    // upper bound. With 10, 20, 30, a target of 15 gives 20. A
                                    // target of 30 or above, or below 10, reaches the last index
                                    // and wraps to the smallest value, 10.
                                    if (direction == 0)
                                    {
                                        index = 0;
                                        while (!Found && (index < values.Length))
                                        {
                                            if (index + 1 < values.Length)
                                            {
                                                if (values[index] <= target && target < values[index + 1])
                                                {
                                                    stack.Push(values[index + 1]);
                                                    Found = true;
                                                }
                                            }
                                            else
                                            {
                                                stack.Push(values[0]);
                                                Found = true;
                                            }
                                            index++;
                                        }
                                    }
                                    else
                                    {
                                        // Looks for values[i - 1] < target <= values[i] and pushes
                                        // the lower bound. With 10, 20, 30, a target of 25 gives
                                        // 20. A target of 10 or below, or above 30, reaches index
                                        // 0 and wraps to the largest value, 30.
                                        index = values.Length - 1;
                                        while (!Found && (index >= 0))
                                        {
                                            if (index - 1 >= 0)
                                            {
                                                if (target <= values[index] && target > values[index - 1])
                                                {
                                                    stack.Push(values[index - 1]);
                                                    Found = true;
                                                }
                                            }
                                            else
                                            {
                                                stack.Push(values[values.GetUpperBound(0)]);
                                                Found = true;
                                            }
                                            index--;
                                        }
                                    }
                                    // Both searches always push a value once the array has at
                                    // least one element, so this branch is reached only when the
                                    // count is 0.
                                    if (!Found)
                                    {
                                        stack.Push(TYPE_MISMATCH);
                                    }
                                }
                                else
                                {
                                    stack.Push(TYPE_MISMATCH);
                                }
                            }
                            else
                            {
                                stack.Push(TYPE_MISMATCH);
                            }
                        }
                        else
                        {
                            stack.Push(TYPE_MISMATCH);
                        }
                    }
                    else
                    {
                        stack.Push(TYPE_MISMATCH);
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "Function_Select", ex.Message);
                Result = false;
            }
            return (Result);
        }

    }

#endregion

    }
