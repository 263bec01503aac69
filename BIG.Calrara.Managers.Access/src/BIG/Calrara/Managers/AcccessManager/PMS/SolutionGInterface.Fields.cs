using System.IO;
using System.Threading;
using BIG.Database;
using BIG.Static.Enum;
using BIG.Static.Gateways.Omnia.PMS;

namespace BIG.Calrara.Managers.AcccessManager.PMS
{
    // The fields and the constructor of SolutionGInterface, which no file of the part declares (WCSPMSManager
    // builds it with the logger, the BIGServer3 server and the BIGQuery).
    public partial class SolutionGInterface
    {
        /// <summary>
        /// Folder where SolutionG writes ScambioPMS.txt (PMS_SolutionGPath).
        /// </summary>
        private string path;
        /// <summary>
        /// How ScambioPMS.txt arrives (PMS_SolutionGProtocol): FileSystem, a new file each time, watched; Polling, one file appended to, read every 5 s.
        /// </summary>
        private PMSExchangeProtocol protocol;
        private FileSystemWatcher pathWatcher;
        private System.Timers.Timer timerReloadExchangeFile;
        /// <summary>
        /// Set by Stop (and cleared by Start), so a pass that ends after Stop does not start the timer again.
        /// </summary>
        private bool stopped;
        /// <summary>
        /// Handles the stored requests (started by Start).
        /// </summary>
        private Thread elaborateRequestsThread;
        /// <summary>
        /// Time slot given to the cards of the reservations: 1, the time slot always valid.
        /// </summary>
        private int idDefaultTimeSlot = 1;

        public SolutionGInterface(ref BIG.Shared.Classes.Logger BIGLogger, ref BIGServer3.BIGServer BIGServer3, ref BIGQuery BIGQuery) : base(ref BIGLogger, ref BIGServer3, ref BIGQuery)
        {
            workstation = PMSInterfaceSetup.Workstation(ref bigLogger, bigQuery, SolutionG.SOLUTIONG_WORKSTATION_NAME, SolutionG.SOLUTIONG_WORKSTATION_DESCRIPTION, PMS_USERNAME);
            path = PMSInterfaceSetup.Setting(bigQuery, "PMS_SolutionGPath", "");
            protocol = (PMSExchangeProtocol)PMSInterfaceSetup.SettingAsInt(bigQuery, "PMS_SolutionGProtocol", (int)PMSExchangeProtocol.FileSystem);
            if (protocol == PMSExchangeProtocol.FileSystem)
                pathWatcher = PMSInterfaceSetup.Watcher(path, bigLogger, nameof(SolutionGInterface));
            timerReloadExchangeFile = new System.Timers.Timer();
            timerReloadExchangeFile.Elapsed += timerReloadExchangeFile_Elapsed;
        }
    }
}
