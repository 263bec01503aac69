using System;
using System.Collections.Generic;
using System.Globalization;

using BIG.Database;
using BIG.Database.Classes;
using BIG.Shared.Classes;

using BIGServer3;

namespace BIG.Calrara.Managers.LogicManager.Models
{
    // The fields and the constructor of BIGLogic, which no file of the part holds: types and
    // starting values as JALVIRENLogic.cs uses them, the constructor as WCSLogicManager calls it.
    public partial class BIGLogic
    {
        private Logger bigLogger;
        private BIGQuery _bigQuery;
        private BIGServer bigSrv3;
        private CultureInfo welbeRiaCultureInfo;
        private BIGRPNEvaluate rpnEvaluate;
        private System.Timers.Timer _internalTimer;

        private string[] arrayRPNFields = new string[] { };
        private int arrayRPNFieldsPosition;
        private List<string> arrayDateKeyword = new List<string>();
        private List<string> addressesSet;
        private List<string> listAddressesInLogic;
        private List<Address> _arrayDeviceToRead = new List<Address>();
        private List<int> _arrayIDScenarioTrue = new List<int>();
        private List<int> _arrayIDScenarioFalse = new List<int>();

        private bool correctSyntax = true;
        private bool containAddresses;
        private bool containDate;
        private bool currentValue;
        private bool currentEvaluating;
        private bool continueEvaluate;
        private bool waitingForTimer;
        private int timerKind;
        private bool firstEvaluation;
        private bool haveResetLogic;
        private bool activeRelatedLogic = true;
        private bool ignoreReservationState;
        private int resetOfLogicID = -1;
        private string evaluationValue = "";
        private string evaluationValueOld = "";
        private DateTime lastEvaluationLogicDate = DateTime.MinValue;
        private DateTime lastScenarioExecutionTimeStamp = DateTime.MinValue;

        // INTERVAL keyword: the period in ms (-1 when the logic has none) and the value the
        // interval timer of WCSLogicManager toggles on each tick.
        public int keywordIntervalInterval = -1;
        public bool keywordIntervalValueTrue;

        private DateTime lastNotificationWithAudio_Timestamp_True = DateTime.MinValue;
        private DateTime lastNotificationWithAudio_Timestamp_False = DateTime.MinValue;
        private DateTime lastNotificationWithBalloon_Timestamp_True = DateTime.MinValue;
        private DateTime lastNotificationWithBalloon_Timestamp_False = DateTime.MinValue;
        private DateTime lastNotificationWithMail_Timestamp_True = DateTime.MinValue;
        private DateTime lastNotificationWithMail_Timestamp_False = DateTime.MinValue;
        private DateTime lastNotificationWithPageJump_Timestamp_True = DateTime.MinValue;
        private DateTime lastNotificationWithPageJump_Timestamp_False = DateTime.MinValue;
        private DateTime lastNotificationWithPopup_Timestamp_True = DateTime.MinValue;
        private DateTime lastNotificationWithPopup_Timestamp_False = DateTime.MinValue;
        private DateTime lastNotificationWithPush_Timestamp_True = DateTime.MinValue;
        private DateTime lastNotificationWithPush_Timestamp_False = DateTime.MinValue;
        private DateTime lastNotificationWithReport_Timestamp_True = DateTime.MinValue;
        private DateTime lastNotificationWithReport_Timestamp_False = DateTime.MinValue;
        private DateTime lastNotificationWithSIP_Timestamp_True = DateTime.MinValue;
        private DateTime lastNotificationWithSIP_Timestamp_False = DateTime.MinValue;
        private DateTime lastNotificationWithSMS_Timestamp_True = DateTime.MinValue;
        private DateTime lastNotificationWithSMS_Timestamp_False = DateTime.MinValue;
        private DateTime lastNotificationWithTelegram_Timestamp_True = DateTime.MinValue;
        private DateTime lastNotificationWithTelegram_Timestamp_False = DateTime.MinValue;

        public BIGLogic(ref Logger BIGLogger, ref BIGQuery BIGQuery, ref BIGServer BIGServer3, ref CultureInfo WelbeRiaCultureInfo, ref List<BIGCalendarDB> BIGCalendars)
            : base(ref BIGLogger, BIGQuery.ConnectionString, false)
        {
            bigLogger = BIGLogger;
            _bigQuery = BIGQuery;
            bigSrv3 = BIGServer3;
            welbeRiaCultureInfo = WelbeRiaCultureInfo;
            rpnEvaluate = new BIGRPNEvaluate(this, ref BIGLogger, ref BIGServer3, ref BIGQuery, ref WelbeRiaCultureInfo, ref BIGCalendars);
            PopulateArrayKeywordLogics();
            CreateInternalTimer();
        }
    }
}
