using BIG.Database;
using BIG.Calrara.Managers.AcccessManager.Models.FIAS;
using BIG.Static.Gateways.Omnia.PMS;

namespace BIG.Calrara.Managers.AcccessManager.PMS
{
    // The fields and the constructor of OracleInterface, which no file of the part declares (WCSPMSManager
    // builds it with the logger, the BIGServer3 server and the BIGQuery).
    public partial class OracleInterface
    {
        /// <summary>
        /// The socket client of the Oracle (FIAS) server (created by Start).
        /// </summary>
        private OracleClient oracleClient;
        /// <summary>
        /// Polls the PMS_FIAS_* tables for received records (every PMS_FIASPollingDBInterval seconds).
        /// </summary>
        private System.Timers.Timer timerPollingDB;
        /// <summary>
        /// Held by Stop and by a polling pass restarting the timer, so a pass cannot restart it after Stop.
        /// </summary>
        private readonly object timerLock = new object();
        /// <summary>
        /// Time slot given to the cards of the reservations: 1, the time slot always valid.
        /// </summary>
        private int idDefaultTimeSlot = 1;
        /// <summary>
        /// PMS_FIASEnableKeyRemoval: a KR with no keys removes the accesses of the room.
        /// </summary>
        private bool enableKeyRemoval;
        /// <summary>
        /// LicencePlateRecognition: the guest's plate is recorded.
        /// </summary>
        private bool canCreatePlates;

        public OracleInterface(ref BIG.Shared.Classes.Logger BIGLogger, ref BIGServer3.BIGServer BIGServer3, ref BIGQuery BIGQuery) : base(ref BIGLogger, ref BIGServer3, ref BIGQuery)
        {
            workstation = PMSInterfaceSetup.Workstation(ref bigLogger, bigQuery, Oracle.ORACLE_WORKSTATION_NAME, Oracle.ORACLE_WORKSTATION_DESCRIPTION, PMS_USERNAME);
        }
    }
}
