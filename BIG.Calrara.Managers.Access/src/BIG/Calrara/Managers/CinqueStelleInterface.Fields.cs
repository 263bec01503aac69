using System.IO;
using System.Threading;
using BIG.Database;
using BIG.Calrara.Managers.AcccessManager.PMS;
using BIG.Static.Enum;

namespace BIG.Calrara.Managers
{
    // The fields and the constructor of CinqueStelleInterface, which no file of the part declares; built as the
    // other PMS interfaces are, with the logger, the BIGServer3 server and the BIGQuery.
    public partial class CinqueStelleInterface
    {
        private const string WORKSTATION_NAME = "CinqueStelleInterface";
        private const string WORKSTATION_DESCRIPTION = "CinqueStelle interface created by PMSManager";
        /// <summary>
        /// Prefix written before the lines of the exchange file already stored as requests.
        /// </summary>
        private const string OMNIA_HANDLED = "BIGOmniaHandled_";
        /// <summary>
        /// Kinds of request (first field of a line): a guest in (check-in or room change), a guest out (check-out).
        /// </summary>
        private const string REQUEST_IN = "IN";
        private const string REQUEST_OUT = "OUT";
        /// <summary>
        /// The exchange file (PMS_CinqueStellePath, the file itself), its name and its folder.
        /// </summary>
        private string path;
        private string fileName;
        private string folderName;
        /// <summary>
        /// How the file arrives (PMS_CinqueStelleProtocol): File_System, a new file each time, watched; File_Polling, one file appended to, read every 5 s.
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

        public CinqueStelleInterface(ref BIG.Shared.Classes.Logger BIGLogger, ref BIGServer3.BIGServer BIGServer3, ref BIGQuery BIGQuery) : base(ref BIGLogger, ref BIGServer3, ref BIGQuery)
        {
            workstation = PMSInterfaceSetup.Workstation(ref bigLogger, bigQuery, WORKSTATION_NAME, WORKSTATION_DESCRIPTION, PMS_USERNAME);
            path = PMSInterfaceSetup.Setting(bigQuery, "PMS_CinqueStellePath", "");
            fileName = Path.GetFileName(path);
            folderName = path.Length > 0 ? Path.GetDirectoryName(path) : "";
            protocol = (PMSExchangeProtocol)PMSInterfaceSetup.SettingAsInt(bigQuery, "PMS_CinqueStelleProtocol", (int)PMSExchangeProtocol.File_System);
            if (protocol == PMSExchangeProtocol.File_System)
                pathWatcher = PMSInterfaceSetup.Watcher(folderName, bigLogger, nameof(CinqueStelleInterface));
            timerReloadFileITC = new System.Timers.Timer();
            timerReloadFileITC.Elapsed += timerReloadFileITC_Elapsed;
        }
    }
}
