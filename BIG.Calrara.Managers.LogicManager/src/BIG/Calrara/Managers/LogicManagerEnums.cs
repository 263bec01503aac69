/*
 * Callbacks signalling an ended logic update and a scenario execution request.
 */
namespace BIG.Calrara.Managers
{
    public delegate void UpdateLogicEndedEventHandler();
    public delegate void LogicManagerScenarioExecutionRequestEventHandler(int ScenarioID, string ClientInstanceGUID);
}
