using System;
using System.Data.SqlClient;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIGServer3;

namespace BIG.Calrara.Libraries.Classes
{
    // The fields and the constructor of BIGDataProcess (DalsaLix.BIGDataProcess.cs) that no file of the part
    // holds: typed as that file uses them, the constructor as DalsaLix.LoadBIGDataProcessFromDB
    // calls it.
    public partial class BIGDataProcess
    {
        private BIGServer bigSrv3;
        private SqlConnection connection;
        private System.Timers.Timer internalTimer;
        private object lockCalculateDataProcess = new object();
        private bool stopping;
        private bool calculatingOldDataProcess;
        private DateTime lastAddressReceivedAndconsidered = DateTime.MinValue;

        /// <summary>
        /// Minutes that must pass between two values of the real-time address before a new one is
        /// taken into the calculation (set by DalsaLix from the range unit).
        /// </summary>
        public int MinuteLimitRealTimeAddress { get; set; }

        public BIGDataProcess(ref Logger BIGLogger, ref BIGQuery BIGQuery, ref BIGServer BIGServer3)
            : base(ref BIGLogger, BIGQuery.ConnectionString, false)
        {
            bigSrv3 = BIGServer3;
            connection = new SqlConnection(BIGQuery.ConnectionString);
        }
    }
}
