/*
 * Defines a void delegate whose handlers receive an integer ScenarioID and a string
 * ClientInstanceGUID.
 */
namespace BIG.Calrara.BIGPMSInterface
{
    public delegate void PMSManagerScenarioExecutionRequestEventHandler(int ScenarioID, string ClientInstanceGUID);

}
