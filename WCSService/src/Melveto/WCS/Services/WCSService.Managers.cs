using BIG.Calrara.Managers;

namespace Melveto.WCS.Services
{
    // The managers the service starts and stops (StartXxxManager/StopXxxManager); no file of the
    // part declares these fields. The core manager is DalsaLix, the fullest copy of it (026).
    public partial class WCSService
    {
        private WCSAccessManager _accessManager;
        private DalsaLix _coreManager;
        private WCSLogicManager _logicManager;

        /// <summary>
        /// Result of a restore written to the registry value RestoreResult, which the console
        /// polls: 0 is success, any other value an error (the backup manager writes 10 for a
        /// failed restore).
        /// </summary>
        private enum ERestoreResult
        {
            ERR_ONSTOP_SERVICES = 11
        }
    }
}
