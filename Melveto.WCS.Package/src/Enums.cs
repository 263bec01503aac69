// The state-image indexes that ConfigurationUtilities gives the nodes of the configuration trees,
// named by its callers. Each value is the index of the image in imgcolConfiguration, whose key names
// the designer sets (0 ETS_Address_incomplete, 2 ETS_Environment, 6 ETS_Address_ok, 7
// ETS_Environment_Custom, 12 ETS_Address_warning, 20 ETS_Environment_Suite, 25/26 ETS_VingCardLock /
// _No_RID, 27/28 ETS_SaltoLock / _No_RID), as ConfigurationUtilities.MasterFunctionsAndNodes uses them with the literals.
namespace Melveto.WCS.Package
{
    public static class Enums
    {
        public enum StatePackage
        {
            NonValided = 0,
            Valided = 6,
            NonValidedInNecessary = 12
        }

        public enum IconsPackage
        {
            Virtual = 2,
            Address = 6
        }

        public enum EnvIcons
        {
            RoomAloneClosed = 2,
            PersonalizedClosedC = 7,
            Suite = 20
        }

        public enum IconsDevice
        {
            AssabloyLockPAReconigzed = 25,
            AssabloyLockPANoneRecognized = 26,
            SaltoNDDLockPA = 27,
            SaltoNDDLockPNA = 28
        }
    }
}
