using System.IO;
using System.Threading;
using BIG.Database;
using BIG.Static.Enum;
using BIG.Static.Gateways.Omnia.PMS;

namespace BIG.Calrara.Managers.AcccessManager.PMS
{
    // The fields and the constructor of VelmetraInterface, which no file of the part declares (WCSPMSManager
    // builds it with the logger, the BIGServer3 server and the BIGQuery).
    public partial class VelmetraInterface
    {
        /// <summary>
        /// Folder where Velmetra writes ITC.txt (PMS_VelmetraPath).
        /// </summary>
        private string path;
        /// <summary>
        /// How ITC.txt arrives (PMS_VelmetraProtocol): FileSystem, a new file each time, watched; Polling, one file appended to, read every 5 s.
        /// </summary>
        private PMSExchangeProtocol protocol;
        private FileSystemWatcher pathWatcher;
        private System.Timers.Timer timerReloadFileITC;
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

        public VelmetraInterface(ref BIG.Shared.Classes.Logger BIGLogger, ref BIGServer3.BIGServer BIGServer3, ref BIGQuery BIGQuery) : base(ref BIGLogger, ref BIGServer3, ref BIGQuery)
        {
            workstation = PMSInterfaceSetup.Workstation(ref bigLogger, bigQuery, VelmeTra.VELMETRA_WORKSTATION_NAME, VelmeTra.VELMETRA_WORKSTATION_DESCRIPTION, PMS_USERNAME);
            path = PMSInterfaceSetup.Setting(bigQuery, "PMS_VelmetraPath", "");
            protocol = (PMSExchangeProtocol)PMSInterfaceSetup.SettingAsInt(bigQuery, "PMS_VelmetraProtocol", (int)PMSExchangeProtocol.FileSystem);
            if (protocol == PMSExchangeProtocol.FileSystem)
                pathWatcher = PMSInterfaceSetup.Watcher(path, bigLogger, nameof(VelmetraInterface));
            timerReloadFileITC = new System.Timers.Timer();
            timerReloadFileITC.Elapsed += timerReloadFileITC_Elapsed;
        }
    }
}
