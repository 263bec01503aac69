using BIG.Database;
using BIG.Database.Classes;
using BIG.Calrara.Managers.AcccessManager.Models.FIAS;

namespace BIG.Calrara.Managers.AcccessManager.PMS
{
    // The fields and the constructor of FIASInterface, which no file of the part declares (WCSPMSManager builds it
    // with the logger, the BIGServer3 server and the BIGQuery).
    public partial class FIASInterface
    {
        /// <summary>
        /// The socket client of the FIAS server (created by Start).
        /// </summary>
        private FIASClient fiasClient;
        /// <summary>
        /// Polls the PMS_FIAS_* tables for received records (every PMS_FIASPollingDBInterval seconds).
        /// </summary>
        private System.Timers.Timer timerPollingDB;
        /// <summary>
        /// Held by Stop and by a polling pass restarting the timer, so a pass cannot restart it after Stop.
        /// </summary>
        private readonly object timerLock = new object();
        /// <summary>
        /// Time slot given to the cards of FIAS reservations: 1, the time slot always valid.
        /// </summary>
        private int idDefaultTimeSlot = 1;
        /// <summary>
        /// PMS_FIASEnableKeyRemoval: a KR with no keys removes the reservation's cards.
        /// </summary>
        private bool enableKeyRemoval;

        public FIASInterface(ref BIG.Shared.Classes.Logger BIGLogger, ref BIGServer3.BIGServer BIGServer3, ref BIGQuery BIGQuery) : base(ref BIGLogger, ref BIGServer3, ref BIGQuery)
        {
            // The PMS operations are recorded under the FIAS workstation, created on first use.
            if (!bigQuery.GetWorkstationByName(BIG.Static.Gateways.Omnia.PMS.FIAS.FIAS_WORKSTATION_NAME, out workstation))
            {
                workstation = new BIGWorkstationDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                workstation.BIGWorkstation = BIG.Static.Gateways.Omnia.PMS.FIAS.FIAS_WORKSTATION_NAME;
                workstation.Description = BIG.Static.Gateways.Omnia.PMS.FIAS.FIAS_WORKSTATION_DESCRIPTION;
                workstation.SaveChanges(PMS_USERNAME);
            }
        }
    }
}
