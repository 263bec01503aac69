
/*
 * Answers whether a device, given by IDMelvetoDevice, is a thermostat or double thermostat.
 */
namespace BIG.Database.DataManager
{
    public interface IMelvetoDeviceRecognizer
    {
        bool IsDoubleThermostat(int IDMelvetoDevice, bool IncludeByMe = false);
        bool IsThermostat(int IDMelvetoDevice, bool IncludeByMe = false);
    }
}
