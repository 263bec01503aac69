using System;
using System.Net.Http;
using System.Threading;
using BIG.Database;
using BIG.Static.Gateways.Omnia.PMS;

namespace BIG.Calrara.Managers.AcccessManager.PMS
{
    // The fields and the constructor of CiaoManagerInterface, which no file of the part declares (WCSPMSManager
    // builds it with the logger, the BIGServer3 server and the BIGQuery). Start reads the settings into them.
    public partial class CiaoManagerInterface
    {
        /// <summary>
        /// Paths of the reservations resource of the CiaoManager partner API, after the base address
        /// PMS_CiaoManagerUrl; the property ID follows. The first synchronisation lists the stays by date, the
        /// later ones the reservations updated since the last one.
        /// </summary>
        private const string _APIFirstReservation = "/reservations/";
        private const string _APIReservation = "/reservations/";
        /// <summary>
        /// The partner API base address (PMS_CiaoManagerUrl), the property (PMS_CiaoManagerPropID) and the credentials.
        /// </summary>
        private string _url;
        private string _propID;
        private string _username;
        private string _password;
        /// <summary>
        /// The last synchronisation (PMS_CiaoManagerLastDateTimeSync); MinValue before the first.
        /// </summary>
        private DateTime _lastDateTimeSync;
        /// <summary>
        /// Seconds between two polls (PMS_CiaoManagerTimePoll).
        /// </summary>
        private int _timeBetweenTwoPoll;
        private HttpClient httpClient;
        /// <summary>
        /// Polls CiaoManager (started by Start).
        /// </summary>
        private Thread elaborateRequestsThread;

        public CiaoManagerInterface(ref BIG.Shared.Classes.Logger BIGLogger, ref BIGServer3.BIGServer BIGServer3, ref BIGQuery BIGQuery) : base(ref BIGLogger, ref BIGServer3, ref BIGQuery)
        {
            workstation = PMSInterfaceSetup.Workstation(ref bigLogger, bigQuery, CiaoManager.CIAO_MANAGER_WORKSTATION_NAME, CiaoManager.CIAO_MANAGER_WORKSTATION_DESCRIPTION, PMS_USERNAME);
        }
    }
}
