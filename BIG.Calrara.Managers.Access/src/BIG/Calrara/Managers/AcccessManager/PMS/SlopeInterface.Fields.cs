using System;
using System.Net.Http;
using System.Threading;
using BIG.Database;
using BIG.Static.Gateways.Omnia.PMS;

namespace BIG.Calrara.Managers.AcccessManager.PMS
{
    // The fields and the constructor of SlopeInterface, which no file of the part declares (WCSPMSManager
    // builds it with the logger, the BIGServer3 server and the BIGQuery). Start reads the settings into them.
    public partial class SlopeInterface
    {
        /// <summary>
        /// Path of the reservations resource of the Slope API, after the base address PMS_SlopeUrl.
        /// </summary>
        private const string APIReservation = "/v1/reservations";
        /// <summary>
        /// The Slope API base address (PMS_SlopeUrl) and key (PMS_SlopeAPIKey).
        /// </summary>
        private string url;
        private string APIKey;
        /// <summary>
        /// The last synchronisation (PMS_SlopeLastDateTimeSync).
        /// </summary>
        private DateTime lastDateTimeSync;
        /// <summary>
        /// Seconds between two polls (PMS_SlopeTimePoll).
        /// </summary>
        private int timeBetweenTwoPoll;
        /// <summary>
        /// PMS_SlopeSendNotifyToCustomer: a new booking's code is sent to the customer (this interface's own flag,
        /// in place of the PMS-wide PMSInterface.sendNotifyToCustomer).
        /// </summary>
        private new bool sendNotifyToCustomer;
        private HttpClient httpClient;
        /// <summary>
        /// Polls Slope (started by Start).
        /// </summary>
        private Thread elaborateRequestsThread;

        public SlopeInterface(ref BIG.Shared.Classes.Logger BIGLogger, ref BIGServer3.BIGServer BIGServer3, ref BIGQuery BIGQuery) : base(ref BIGLogger, ref BIGServer3, ref BIGQuery)
        {
            workstation = PMSInterfaceSetup.Workstation(ref bigLogger, bigQuery, Slope.SLOPE_WORKSTATION_NAME, Slope.SLOPE_WORKSTATION_DESCRIPTION, PMS_USERNAME);
        }
    }
}
