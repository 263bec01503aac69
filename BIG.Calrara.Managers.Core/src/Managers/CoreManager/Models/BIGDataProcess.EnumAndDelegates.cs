/*
 * Declares an interval enum whose values are minutes and two callbacks that pass instance GUID,
 * address and value strings.
 */
namespace BIG.Calrara.Managers.CoreManager.Models
{
    public enum TimeForAction
    {
        fifteenMinutes = 15,
        thirtyMinutes = 30,
        sixtyMinutes = 60,
    }

    public delegate void OnNeedToExecCommandDelegate(string InstanceGUID, string Address, string Value);
    public delegate void OnNeedToWriteDelegate(string InstanceGUID, string Address, string Value);
}
