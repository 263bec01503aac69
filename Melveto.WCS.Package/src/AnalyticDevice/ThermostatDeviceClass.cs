// One thermostat side (A or B) of a device shown in a summary box, with the custom-interface
// addresses of its properties; written from its callers in GenericAnalyticDevice.
using BIG.Database.Classes;
using BIG.Database.Classes.Web;

namespace Melveto.WCS.Package.AnalyticDevice
{
    public class ThermostatDeviceClass
    {
        public int DeviceID;
        public bool IsA;
        public int CustomDescriptionKey;
        public string CustomDescription;
        public BIGCustomInterfaceAddress AddCurrentTemperature;
        public BIGCustomInterfaceAddress AddCurrentSetPoint;
        public BIGCustomInterfaceAddress AddThermostatModeState;
        public BIGCustomInterfaceAddress AddAutomaticManualTemperature;
        public BIGCustomInterfaceAddress AddAutomaticManualFancoil;
    }
}
