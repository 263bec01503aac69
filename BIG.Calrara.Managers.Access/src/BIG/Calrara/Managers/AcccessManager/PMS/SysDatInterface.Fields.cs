using System.Net.Http;
using System.Threading;
using BIG.Database;
using BIG.Static.Gateways.Omnia.PMS;

namespace BIG.Calrara.Managers.AcccessManager.PMS
{
    // The fields and the constructor of SysDatInterface, which no file of the part declares (WCSPMSManager
    // builds it with the logger, the BIGServer3 server and the BIGQuery). Start reads the settings into them.
    public partial class SysDatInterface
    {
        /// <summary>
        /// The SysDat web server (PMS_SysDatUrl), its program (PMS_SysDatProgram), credentials and company.
        /// </summary>
        private string url;
        private string program;
        private string user;
        private string password;
        private string company;
        /// <summary>
        /// PMS_SysDatFirstCall: the next poll asks SysDat to send every reservation again.
        /// </summary>
        private bool needToReset;
        /// <summary>
        /// Seconds between two polls (PMS_SysDatTimePoll).
        /// </summary>
        private int timeBetweenTwoPoll;
        /// <summary>
        /// PMS_SysDatSendNotifyToCustomer: a new booking's code is sent to the customer (this interface's own flag,
        /// in place of the PMS-wide PMSInterface.sendNotifyToCustomer).
        /// </summary>
        private new bool sendNotifyToCustomer;
        private HttpClient httpClient;
        /// <summary>
        /// Polls SysDat (started by Start).
        /// </summary>
        private Thread elaborateRequestsThread;

        public SysDatInterface(ref BIG.Shared.Classes.Logger BIGLogger, ref BIGServer3.BIGServer BIGServer3, ref BIGQuery BIGQuery) : base(ref BIGLogger, ref BIGServer3, ref BIGQuery)
        {
            workstation = PMSInterfaceSetup.Workstation(ref bigLogger, bigQuery, SysDat.SYSDAT_WORKSTATION_NAME, SysDat.SYSDAT_WORKSTATION_DESCRIPTION, PMS_USERNAME);
        }
    }
}
