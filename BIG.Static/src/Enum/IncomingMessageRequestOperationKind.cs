/*
 * Request kinds are spaced by tens: alarm 0, access 10, scenario 20, unknown 99.
 */
using System;

namespace BIG.Static.Enum
{
    public enum IncomingMessageRequestOperationKind
    {
        Alarm_RequestSolveLater = 0,
        Access_RequestAccess = 10,
        Scenario_RequestExec = 20,
        UNKONWN = 99,
        // Names used by the core manager (026).
        imroExecuteScenario = Scenario_RequestExec,
        RunScenario = Scenario_RequestExec,
        Scenario = Scenario_RequestExec,
        imroOpenTouchAlarmDetails = Alarm_RequestSolveLater,
        SMSConfirmWorkingOver = Alarm_RequestSolveLater,
        ScenarioCommandAck = 100
    }
}
