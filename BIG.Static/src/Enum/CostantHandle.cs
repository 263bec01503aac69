using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Members as the callers use them (added for BIG.Database); values are sequential.
    /// </summary>
    [ComVisible(true)]
    public enum CostantHandle
    {
        HandleAPI = 0,
        HandleEmergencyLampGroups = 1,
        HandleEmergencyLamps = 2,
        HandlePeriodEnergies = 3,
        HandlePeriodEnergyGroup = 4,
        HandleScenario = 5,
        HandleSchedulation = 6,
        HandleVariables = 7
    }
}
