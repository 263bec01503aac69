using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using BIG.Database;
using BIG.Static.Enum;

namespace BIG.Calrara.Managers.AcccessManager.PMS
{
    // The fields and the constructor of ISOInterface, which no file of the part declares (WCSPMSManager builds it
    // with the logger, the BIGServer3 server and the BIGQuery): the ITC.txt exchange as in the other file-based
    // PMS interfaces, and the Xerox usage reports (csv files dropped in a folder or mailed to a mailbox).
    public partial class ISOInterface
    {
        /// <summary>
        /// SETTINGS names of the mailbox the Xerox reports are mailed to.
        /// </summary>
        private const string XEROX_EMAIL_SERVER = "PMS_XeroxEmailServer";
        private const string XEROX_EMAIL_SERVER_PORT = "PMS_XeroxEmailServerPort";
        private const string XEROX_EMAIL_SERVER_USER = "PMS_XeroxEmailUser";
        private const string XEROX_EMAIL_SERVER_PASSWORD = "PMS_XeroxEmailPassword";
        private const string XEROX_EMAIL_SERVER_SENDERMAIL = "PMS_XeroxEmailSenderMail";

        /// <summary>
        /// Folder where ISO writes ITC.txt (PMS_ISOPath).
        /// </summary>
        private string path;
        /// <summary>
        /// How ITC.txt arrives (PMS_ISOProtocol): FileSystem, a new file each time, watched; Tcp (polling), one file appended to, read every 5 s.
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

        /// <summary>
        /// PMS_XeroxIntegration: the Xerox usage reports are read.
        /// </summary>
        private bool XeroxIntegration;
        /// <summary>
        /// Folder of the incoming reports (PMS_XeroxReportPath), watched, and folder the read ones are moved to
        /// (PMS_XeroxReportEvaluatedPath).
        /// </summary>
        private string pathXeroxReport;
        private string pathXeroxReportEvaluated;
        private FileSystemWatcher pathXeroxFileWatcher;
        /// <summary>
        /// Downloads the mailed reports into pathXeroxReport (started by Start when a mail server is set).
        /// </summary>
        private Thread elaborateMailXerox;
        private DateTime lastTimeMailReaded = DateTime.MinValue;
        private string emailServerXerox = "";
        private int emailServerPortXerox;
        private string emailSMTPUserXerox = "";
        private string emailSMTPPasswordXerox = "";
        private string emailSenderMailXerox = "";
        /// <summary>
        /// Column of each value in the report being read (from its header line).
        /// </summary>
        private int idXeroxJobType;
        private int idXeroxMail;
        private int idXeroxPrintColorPages;
        private int idXeroxPrintBlackWhitePages;
        private int idXeroxScan;
        private int idXeroxCopy;
        private int idXeroxCompletedTime;
        /// <summary>
        /// The last operation already counted (PMS_XeroxLastReportDate, yyyyMMddHHmmss).
        /// </summary>
        private DateTime xeroxLastDateConsidered;
        /// <summary>
        /// The pages counted per user e-mail.
        /// </summary>
        private Dictionary<string, XeroxInfo> dictXeroxInfo = new Dictionary<string, XeroxInfo>();

        public ISOInterface(ref BIG.Shared.Classes.Logger BIGLogger, ref BIGServer3.BIGServer BIGServer3, ref BIGQuery BIGQuery) : base(ref BIGLogger, ref BIGServer3, ref BIGQuery)
        {
            workstation = PMSInterfaceSetup.Workstation(ref bigLogger, bigQuery, BIG.Static.Gateways.Omnia.PMS.ISO.ISO_WORKSTATION_NAME, BIG.Static.Gateways.Omnia.PMS.ISO.ISO_WORKSTATION_DESCRIPTION, PMS_USERNAME);
            path = PMSInterfaceSetup.Setting(bigQuery, "PMS_ISOPath", "");
            protocol = (PMSExchangeProtocol)PMSInterfaceSetup.SettingAsInt(bigQuery, "PMS_ISOProtocol", (int)PMSExchangeProtocol.FileSystem);
            if (protocol == PMSExchangeProtocol.FileSystem)
                pathWatcher = PMSInterfaceSetup.Watcher(path, bigLogger, nameof(ISOInterface));
            timerReloadFileITC = new System.Timers.Timer();
            timerReloadFileITC.Elapsed += timerReloadFileITC_Elapsed;

            XeroxIntegration = PMSInterfaceSetup.SettingAsInt(bigQuery, "PMS_XeroxIntegration", 0) > 0;
            if (XeroxIntegration)
            {
                pathXeroxReport = PMSInterfaceSetup.Setting(bigQuery, "PMS_XeroxReportPath", "");
                pathXeroxReportEvaluated = PMSInterfaceSetup.Setting(bigQuery, "PMS_XeroxReportEvaluatedPath", pathXeroxReport);
                pathXeroxFileWatcher = PMSInterfaceSetup.Watcher(pathXeroxReport, bigLogger, nameof(ISOInterface));
                if (!DateTime.TryParseExact(PMSInterfaceSetup.Setting(bigQuery, "PMS_XeroxLastReportDate", ""), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out xeroxLastDateConsidered))
                    xeroxLastDateConsidered = DateTime.MinValue;
                LoadEMailParameters();
            }
        }
    }
}
