/*
 * Callback signatures for a logic's evaluation result and for a notification request raised by a
 * logic.
 */
using System;
using BIG.Static;
using BIG.Static.Enum;

namespace BIG.Calrara.Managers.LogicManager.Models
{
    public delegate void EvaluationEndEventHandler(int LogicID, bool Value);
    public delegate void NotificationRequestHandler(int LogicID, int TypeAlarmID, BIGLogicKind Kind, string LogicDescription, string SolutionNotes, DateTime Timestamp, bool EvaluatedValue);
}
