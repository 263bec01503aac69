using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// All = 0 is the default, so an unset family means All rather than Unknown (1). Values are
    /// explicit and contiguous up to 25.
    /// </summary>
    [ComVisible(true)]
    public enum DeviceFamily
    {
        All = 0,
        Unknown = 1,
        CardReader = 2,
        CardHolder = 3,
        CardProgrammer = 4,
        Thermostat = 5,
        NumericKeypad = 6,
        DALIGateway = 7,
        BlindShutterActuator = 8,
        Keypad = 9,
        Virtual = 10,
        DALIGatewayEmergencyLighting = 11,
        EmergencyLighting = 12,
        WiFiACGateway = 13,
        CallUnit = 14,
        Camera = 15,
        Dimmer = 16,
        Lock = 17,
        QRScanner = 18,
        FaceScanner = 19,
        NetworkDevice = 20,
        WallMountableMonitor = 21,
        Inverter = 22,
        ControlUnit = 23,
        Switched = 24,
        EnergyMeter = 25
    }
}
