/*
 * Declares two delegate types with the same signature: a scenario ID and a client instance GUID
 * string.
 */
namespace BIG.Calrara.Managers
{
    public delegate void AccessManagerScenarioExecutionRequestEventHandler(int ScenarioID, string ClientInstanceGUID);
    public delegate void PMSManagerScenarioExecutionRequestEventHandler(int ScenarioID, string ClientInstanceGUID);
}
