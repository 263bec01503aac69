/*
 * Declares a read-only view of an environment for access maintenance. All nine members have only
 * getters, and there are no save or delete methods.
 */
namespace BIG.Database.Classes
{
    public interface IBIGEnvironmentForAccessMaintenance
    {
        int ID { get; }

        string CustomDescription { get; }

        string NRoom { get; }

        string CustomSetting { get; }

        BIG.Static.Enum.EnvironmentType EnvironmentType { get; }

        BIG.Static.Enum.ManufacturerSystem ManufacturerSystem { get; }

        bool TimeslotEnable { get; }

        BIG.Static.Enum.EnvironmentDeviceLockedState DeviceLockedState { get; }

        BIG.Static.Enum.AccessStrategy AccessStrategy { get; }
    }
}
