/*
 * Implements a macro that ANDs boolean inputs and publishes both the result and its negation. The
 * constructor registers two mandatory bit inputs, one optional input, two outputs and a
 * notification parameter, and routes both kinds of input-change event to Evaluate. Evaluate ANDs
 * the mandatory pair, then the optional values while the result stays true, and writes outputs
 * only if every value read converted to a bool. Inputs and the parameter are read by position, so
 * Evaluate depends on the order of the Add calls here.
 */
using BIG.Database.Classes;
using System;

namespace BIG.Calrara.Libraries.Macro
{
    public class AND : MasterMacro
    {
        public AND()
        {
            macro.Name = "Conditional AND macro";
            macro.Description = "Performs a logical-AND of its bool operands, but only evaluates its operand if necessary.";

            // The index returned by AddInputSignal is used to reach the new signal and subscribe
            // to its change event.
            int retVal = macro.AddInputSignal("First bool operand", 1, BIG.Static.Enum.HiLevelDataFormat.BIT, BIG.Static.Enum.MacroSignalRaiseEvent.ON_CHANGE);
            macro.InputSignals[retVal].OnMacroInputSignalValueChanged += OnMacroInputSignalValueChanged;

            retVal = macro.AddInputSignal("Second bool operand", 2, BIG.Static.Enum.HiLevelDataFormat.BIT, BIG.Static.Enum.MacroSignalRaiseEvent.ON_CHANGE);
            macro.GetInputSignal("Second bool operand").OnMacroInputSignalValueChanged += OnMacroInputSignalValueChanged;

            // An optional input can hold several values; Evaluate ANDs each of them into the
            // result.
            retVal = macro.AddOptionalInput("Optional operand", 3, BIG.Static.Enum.HiLevelDataFormat.BIT, BIG.Static.Enum.MacroSignalRaiseEvent.ON_CHANGE);
            macro.OptionalInputs[retVal].OnMacroOptionalInputValueChanged += OnMacroOptionalInputValueChanged;

            retVal = macro.AddOutputSignal("AND Result", 1, BIG.Static.Enum.HiLevelDataFormat.BIT, BIG.Static.Enum.MacroSignalRaiseEvent.ON_CHANGE);
            retVal = macro.AddOutputSignal("AND Not Result", 2, BIG.Static.Enum.HiLevelDataFormat.BIT, BIG.Static.Enum.MacroSignalRaiseEvent.ON_CHANGE);

            // Evaluate reads this as Parameters[0]; unless it converts to true, the outputs are
            // not written.
            retVal = macro.AddParameter("Notification", 1, BIG.Static.Enum.HiLevelDataFormat.BIT);
        }

        private void OnMacroInputSignalValueChanged()
        {
            Evaluate();
        }

        private void OnMacroOptionalInputValueChanged(int Index)
        {
            Evaluate();
        }

        /// <summary>
        /// Example: operands true and true, optional values true then false, give true after step
        /// 1, then false at the second optional value, which ends both loops; with Notification
        /// true the outputs become "False" and "True".
        /// </summary>
        private void Evaluate()
        {
            // True is the AND identity, so with no optional values the result is just the
            // mandatory pair.
            bool tempResult = true;

            bool invalidDataFormat = false;

            bool shouldNotify = false; 
            try
            {
                // Step 1: Evaluate the mandatory operands
                bool val1, val2;
                // A missing mandatory value leaves the result true but flags it invalid, which
                // later blocks any output write.
                if (macro.InputSignals[0].ValueAssigned &&
                    macro.InputSignals[1].ValueAssigned)
                {
                    if (BIG.Static.Conversion.GetBoolFromObjectValue(macro.InputSignals[0].Value, out val1) &&
                        BIG.Static.Conversion.GetBoolFromObjectValue(macro.GetInputSignal("Second bool operand").Value, out val2))
                    {
                        tempResult = val1 && val2;
                    }
                    else
                    {
                        invalidDataFormat = true;
                    }
                }
                else
                {
                    invalidDataFormat = true;
                }

                // Step 2: Evaluate the optional operands - only if the mandatories were succesfully evaluated
                bool tempVal;
                // If the mandatory pair already gives false, the optional values cannot change the
                // result and are not read.
                if (macro.OptionalInputsCount > 0 && (tempResult || invalidDataFormat))
                {
                    for (int i = 0; i < macro.OptionalInputsCount; i++)
                    {
                        for (int i2 = 0; i2 < macro.OptionalInputs[i].OptionalValuesCount; i2++)
                        {
                            if (macro.OptionalInputs[i].GetOptionalValueAssigned(i2))
                            {
                                if (BIG.Static.Conversion.GetBoolFromObjectValue(macro.OptionalInputs[i].GetOptionalValue(i2), out tempVal))
                                {
                                    tempResult &= tempVal;
                                }
                                else
                                {
                                    invalidDataFormat = true;
                                }
                            }
                            else
                            {
                                // An unassigned optional value marks the whole evaluation invalid,
                                // so no output is written.
                                invalidDataFormat = true;
                            }

                            // Leaving at the first false skips reading and validating any later
                            // optional values.
                            if (!tempResult)
                                break;
                        }

                        // escape the processing if we have a false result
                        if (!tempResult)
                            break;
                    }
                }

                // Step 3: Set the outputs if all the relevant data formats are valid
                if (!invalidDataFormat && BIG.Static.Conversion.GetBoolFromObjectValue(macro.Parameters[0].Value, out shouldNotify))
                {
                    // With the notification off, the outputs keep their previous values.
                    if (shouldNotify)
                    {
                        // Outputs are stored as the strings from bool.ToString, "True" or "False".
                        macro.OutputSignals[0].Value = tempResult.ToString();
                        macro.OutputSignals[1].Value = (!tempResult).ToString();
                    }
                }
            }
            catch(System.Exception)
            {
                // Something went terribly wrong with the evaluation, and the outputs will maintain they last state.
            }
        }

    }
}
