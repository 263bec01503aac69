// The state images of the device tree, written from its callers (ConfigurationUtilities). Each
// value is the index of the image in imgcolConfiguration, whose key names are set in the designer
// (Configuration.InitializeComponent.cs: 4 ETS_Cardreader_Internal, 5 ETS_Transponder, 13 ETS_transponderTouch, ...).
namespace Melveto.WCS.Package
{
    public static class ImagesManager
    {
        public enum DeviceStateImage
        {
            Room = 2,
            MelvetoDoubleThermostat = 3,
            MelvetoAccessReader = 4,
            MelvetoAccessHolder = 5,
            Custom = 7,
            MasterFunctions = 9,
            MelvetoAccessReaderTouch = 13,
            MelvetoThermostatTouch = 14,
            MelvetoDALIGateway = 15,
            MelvetoBlindShutterActuator = 16,
            MelvetoGenericThermostat = 21,
            MelvetoAccessHolderStandalone = 22,
            MelvetoDimmer = 23,
            CISALock = 24,
            AssaAbloyLock = 25,
            AssaAbloyLockPending = 26,
            SaltoLock = 27,
            SaltoLockPending = 28
        }
    }
}
