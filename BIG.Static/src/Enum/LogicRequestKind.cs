/*
 * Four logic requests are numbered 0 to 3, so the default 0 executes commands and scenario on
 * true.
 */
using System;

namespace BIG.Static.Enum
{
    public enum LogicRequestKind
    {
        ExecuteCommandsAndScenarioTrue = 0,
        ExecuteCommandsAndScenarioFalse = 1,
        ExecuteResetCommands = 2,
        ExecuteViewCommands = 3,

        // The names WCSLogicManager uses for the same requests.
        Execute = ExecuteCommandsAndScenarioTrue,
        Stop = ExecuteCommandsAndScenarioFalse,
        Reset = ExecuteResetCommands,
        View = ExecuteViewCommands
    }
}
