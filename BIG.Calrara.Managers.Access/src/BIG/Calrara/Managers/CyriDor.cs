/*
 * Holds the settings, lookup tables, timers and lifecycle of an access-control manager. A
 * constructor creates the shared tables, loads access addresses and reads settings through
 * RefreshParameters. It may start a presence thread, then reloads calendar and time slots. Start
 * creates the timers, starts the tag-deactivation timer, loads reservations and QR accesses, and
 * sets the UI culture. Stop halts the timers, aborts worker threads and clears lists, and Dispose
 * calls Stop before emptying the remaining tables. ContainAccessAddress reads those tables to
 * decide whether an address on an instance belongs to this manager.
 */
using System;
using System.Collections.Generic;
using BIG.Static.Enum;
using System.Collections;
using Newtonsoft.Json;

using BIG.Calrara.BIGPMSInterface.Static;
using BIG.Calrara.BIGPMSInterface.Interfaces;
using System.Timers;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Calrara.BIGPMSInterface;
using BIG.Calrara.MVCPusher;
using ZXing;

using System.Threading;
using BIG.Calrara.Managers.Classes;
using BIG.Resources;

namespace BIG.Calrara.Managers
{
    public partial class CyriDor
    {
        #region config
        /// <summary>
        /// Set by RefreshParameters from AccessManager_WaitSendAckToMAC. Any value outside 1..4
        /// falls back to 3, and the result is copied onto every MACDevice.
        /// </summary>
        private int macSendAckDelay = 3;
        /// <summary>
        /// Each polling value here is reloaded by RefreshParameters. A value outside its accepted
        /// range is reset to its default rather than clamped. For example, 0 or 300 both give 10.
        /// </summary>
        private int pollingMinTransitForRead = 10;
        private int pollingMaxIgnoredLoop = 5;
        /// <summary>
        /// Accepted range is 2..254, and the default sits at the upper bound.
        /// </summary>
        private int pollingTransitToRead = 254;
        private int pollingMaxTransitToReadForRequest = 10;
        /// <summary>
        /// Accepted range is 60..3600. Both 30 and 4000 become 60, never 3600.
        /// </summary>
        private int pollingWaitBetweenLoops = 60;
        private int pollingWaitBetweenDevices = 5;
        private int pollingWaitStatusResponse = 2;
        private int pollingWaitTransitResponse = 1;
        private int pollingWaitBetweenTransitRequest = 5;
        /// <summary>
        /// Read by RefreshParameters with default false. Start forces it to true when not running
        /// as BIG, and it decides whether RefreshParameters restarts timerDeactivateTags.
        /// </summary>
        private bool expiredTag_Invalidate;
        private int expiredTag_DelayForInvalidate;
        private bool expiredTag_RemoveFromDB;
        /// <summary>
        /// Defaults are 365 here and 30 for archivedCustomers_DelayRemoveFromDB, when the settings
        /// are missing.
        /// </summary>
        private int expiredTag_DelayRemoveFromDB;
        private bool archivedCustomers_RemoveFromDB;
        private int archivedCustomers_DelayRemoveFromDB;
        /// <summary>
        /// Pipe-separated list read from MelvetoExecActionOnlyOnCardType, with default
        /// "1|2|3|4|5|6". It is read in both constructors and again by
        /// ReloadConfigurationExecActionOnDevice.
        /// </summary>
        private string execActionOnAccessByType = "";
        #endregion

        #region members
        /// <summary>
        /// Both are assigned only in the constructors, from the ref arguments.
        /// </summary>
        private volatile BIG.Shared.Classes.Logger bigLogger;
        private volatile BIGServer3.BIGServer bigSrv3;

        /// <summary>
        /// Keyed by InstanceGUID + "_" + Address. For instance "G1" with address "5" is stored and
        /// looked up as "G1_5".
        /// </summary>
        private volatile Hashtable hashAccessAddresses;
        /// <summary>
        /// Uses the same InstanceGUID_Address key form and is the second table checked by
        /// ContainAccessAddress.
        /// </summary>
        private volatile Hashtable hashRoomEnergyAddresses;
        /// <summary>
        /// Created in the constructors and emptied and nulled only in Dispose.
        /// </summary>
        private volatile Hashtable hashDevicesLastEventOccurred;
        /// <summary>
        /// Same key form as hashAccessAddresses. Both Stop and Dispose set it to null, which is why
        /// ContainAccessAddress null-checks it.
        /// </summary>
        private volatile Hashtable alternativeAccessAddresses;
        /// <summary>
        /// Matched on InstanceGUID plus either relay address. Dispose calls DisposeTimer on each
        /// entry before clearing the list.
        /// </summary>
        private volatile List<StandAloneHolderRegistrationHistory> listStandAloneHolder;
        /// <summary>
        /// Reloaded from AccessManager_StadAloneHolderReleWaiting, default 5, without a range
        /// check.
        /// </summary>
        private int standAloneHolderReleWaiting = 5;
        /// <summary>
        /// Looked up once in each constructor through IDKnowDevice.
        /// </summary>
        private int idMelvetoHolderStandAloneDevice;
        #endregion
        #region config
        /// <summary>
        /// Stays 0 until Start performs its lookup.
        /// </summary>
        private volatile int idMelvetoHolderDevice;
        private int ignoreSuiteAccessCodeTelegramSeconds = 5;
        /// <summary>
        /// Both lists exist from field initialisation. Stop clears them and sets them to null, and
        /// Start does not recreate them.
        /// </summary>
        private List<string> ignoreAccessAddresses = new List<string>();
        private List<string> ignoreAccessAddresses_SuiteSynch = new List<string>();

        /// <summary>
        /// Loaded from AccessManager_TrackRealTimePresence. Together with runningAsBIG it decides
        /// whether a constructor starts the initial presence calculation.
        /// </summary>
        private bool keepTrackOfPresenceInEnvironmentsAreas;
        private volatile Hashtable environmentPresence;
        private volatile Hashtable areaPresence;
        /// <summary>
        /// Searched three ways by ContainAccessAddress and given polling settings by
        /// RefreshParameters. Dispose sets it to null.
        /// </summary>
        private volatile List<BIG.Calrara.Managers.Classes.MACDevice> listMACDevice;
        private volatile string emailServer = "";
        private volatile int emailServerPort;
        private volatile string emailSMTPUser = "";
        private volatile string emailSMTPPassword = "";
        private volatile string emailSenderMail = "";
        private volatile string emailSenderName = "";
        private volatile bool emailEnableSSL;
        private volatile bool emailEnableTSL;
        private volatile string pushAppID = "";
        private volatile string pushOneSignalBasicAuthID = "";
        private volatile string machineID = "";
        /// <summary>
        /// Read once per construction from UseCryptographyOnCustomerStaffData, default false.
        /// </summary>
        private bool cryptCustomerStaffData = false;
        /// <summary>
        /// Created by the constructors. Stop aborts each live thread, then clears these lists and
        /// sets them to null, and Start does not recreate them.
        /// </summary>
        private List<InstanceGUIDThread> threadSuiteSynchOnStartup;
        private List<InstanceGUIDThread> threadEmptyOnStartup;
        private List<InstanceGUIDThread> threadPolling;
        #endregion

        #region timer config
        private System.Timers.Timer timerSendNotificationExpiringTags;
        /// <summary>
        /// Uses a 2000 ms interval. It is created lazily by Start or RefreshParameters, whichever
        /// runs first, and only that first creation attaches the Elapsed handler.
        /// </summary>
        private System.Timers.Timer timerDeactivateTags;
        private System.Timers.Timer timerIgnoreAddressesSuite;
        /// <summary>
        /// Starts at 255, a value no DateTime.Minute can take.
        /// </summary>
        private int lastMinuteDeactivatetagsRun = 255;
        #endregion
        #region timer autocheckout
        /// <summary>
        /// Created by Start with a 10000 ms interval. Its reservation list is filled by
        /// LoadReservationWithAutocheckOut during Start.
        /// </summary>
        private System.Timers.Timer timerAutoCheckOut;
        private int lastMinuteAutocheckOutRun = 255;
        private volatile List<SelraLio> reservationWithAutoCheckOut;

        #endregion
        #region timer autocheckin
        /// <summary>
        /// Created by Start with a 10000 ms interval. The reservation and card lists are filled by
        /// LoadReservationWithAutocheckIn during Start.
        /// </summary>
        private System.Timers.Timer timerAutoCheckIn;
        private int lastMinuteAutocheckInRun = 255;
        private volatile List<SelraLio> reservationWithAutoCheckIn;
        private volatile List<BIGCardDB> cardsWithAutoCheckIn;
        #endregion
        #region timer RemovePMSCardNotArrived
        /// <summary>
        /// Created by Start with a 10000 ms interval.
        /// </summary>
        private System.Timers.Timer timerRemovePMSCardNotArrived;
        private int lastMinuteRemovePMSCardNotArrivedRun = 255;
        #endregion
        #region timer DeactivateonWorkingHours
        private System.Timers.Timer timerDeactivateonWorkingHours;
        #endregion

        #region QRCheck
        /// <summary>
        /// Stop calls Destroy on each scanner and clears the list, but keeps the list object.
        /// </summary>
        private List<QRCodeScannerDevice> qrCodeScannerDevice;
        #endregion

        #region Multi Access Control

        /// <summary>
        /// Initialised at declaration. Stop clears it and sets it to null.
        /// </summary>
        private volatile List<BIGEnvironmentDeviceDB> multipleAccessControl_EnvDeviceList = new List<BIGEnvironmentDeviceDB>();

        #endregion

        /// <summary>
        /// Replaced in Start by "it-IT" or "en", which then becomes the UI culture.
        /// </summary>
        private string country_code = "it";

        /// <summary>
        /// Defaults to true and stays so in the constructor without a RunningAsBig argument. When
        /// false, Start forces tag invalidation and RefreshParameters sets AccessControl.IsWCS.
        /// </summary>
        private bool runningAsBIG = true;

        #region AccessManager API

        /// <summary>
        /// Null-checks bigQuery before each reload, then refreshes today's calendar first and the
        /// time slots second, the same pair the constructors run.
        /// </summary>
        public void ReloadTodayInCalendar()
        {
            if (bigQuery != null)
            {
                bigQuery.ReloadTodayInCalendar();
            }

            if(bigQuery != null)
            {
                bigQuery.ReloadTimeSlots();
            }
        }


        /// <summary>
        /// Tries each lookup in turn and stops at the first hit. Keyed tables are consulted only
        /// when non-null and non-empty. listStandAloneHolder and listMACDevice are used without a
        /// null check, so this must not run after Dispose has nulled them.
        /// </summary>
        public bool ContainAccessAddress(string InstanceGUID, string Address)
        {
            // Example: InstanceGUID "G1" and Address "12" look up the key "G1_12".
            bool res = ((hashAccessAddresses != null && hashAccessAddresses.Count > 0) && (hashAccessAddresses.ContainsKey(InstanceGUID + "_" + Address)));


            if (!res)
                res = ((hashRoomEnergyAddresses != null && hashRoomEnergyAddresses.Count > 0) && (hashRoomEnergyAddresses.ContainsKey(InstanceGUID + "_" + Address)));

            if (!res)
                res = listStandAloneHolder.FindIndex(delegate (StandAloneHolderRegistrationHistory holder)
                {
                    return holder.InstanceGUID == InstanceGUID && (holder.Rele1Address == Address || holder.Rele2Address == Address);
                }) > -1;

            if (!res)
            {
                for (int i = 0; i < listMACDevice.Count; i++)
                {
                    // A MAC device matches through either its ACC14 or its ACC1 address on the
                    // same instance.
                    if (listMACDevice[i].InstanceGUID == InstanceGUID && (listMACDevice[i].ACC14_Address == Address || listMACDevice[i].ACC1_Address == Address))
                    {
                        res = true;
                        break;
                    }
                }

            }

            if (!res)
            {
                // Any MAC device waiting for a response on this address matches, whatever its
                // InstanceGUID.
                res = listMACDevice.FindIndex(delegate (MACDevice mac)
                {
                    return mac.IsWaitingResponse && mac.WaitingResponseAddress == Address;
                }
                ) >= 0;
            }

            if (!res)
            {
                // Room-status addresses match on Address alone, again without comparing
                // InstanceGUID.
                res = listMACDevice.FindIndex(delegate (MACDevice mac)
                {
                    return mac.RoomClean == Address || mac.RoomUsable == Address || mac.MinibarFull == Address || mac.RoomInMaintenance == Address;
                }
                ) >= 0;
            }

            if (!res)
                res = alternativeAccessAddresses != null && alternativeAccessAddresses.Contains(InstanceGUID + "_" + Address);

            return res;
        }

        public event AccessManagerScenarioExecutionRequestEventHandler ScenarioExecutionRequest;

        public bool KeepTrackOfPresenceInEnvironmentsAreas
        {
            get { return keepTrackOfPresenceInEnvironmentsAreas; }
        }

        /// <summary>
        /// Returns false when any step throws; the message is logged and the remaining steps are
        /// skipped. Each timer is built only when null, so repeated Start calls never attach a
        /// second Elapsed handler. Among the timers built here, only timerDeactivateTags is
        /// started.
        /// </summary>
        public bool Start()
        {
            bool res = true;
            try
            {
                this.bigLogger.Log(99, "CyriDor - Service Starting...");

                // Halts the deactivation timer so it cannot fire while the device id and settings
                // below are refreshed.
                if (timerDeactivateTags != null)
                {
                    timerDeactivateTags.Stop();
                }


                // Looked up again on every Start. idMelvetoHolderStandAloneDevice, by contrast, is
                // set only by the constructors.
                idMelvetoHolderDevice = bigQuery.IDKnowDevice("MELVETO", DeviceFamily.CardReader, ManufacturerSystem.Melveto, 14453);

                // Outside BIG mode, invalidation is turned on whatever
                // AccessManager_ExpiredCustomerCards_Invalidate says.
                if (!runningAsBIG)
                    expiredTag_Invalidate = true;

                #region deactivateTag
                if (timerDeactivateTags == null)
                {
                    timerDeactivateTags = new System.Timers.Timer();
                    timerDeactivateTags.Interval = 2000;
                    timerDeactivateTags.Elapsed += TimerDeactivateTags_Elapsed;
                }


                // Started unconditionally here. RefreshParameters restarts it only when not
                // running as BIG or when invalidation is enabled.
                timerDeactivateTags.Start();
                #endregion

                #region ignoreAddressesTimer
                // Created but not started in this method; Stop still stops it.
                if (timerIgnoreAddressesSuite == null)
                {
                    timerIgnoreAddressesSuite = new System.Timers.Timer();
                    timerIgnoreAddressesSuite.Interval = 10000;
                    timerIgnoreAddressesSuite.Elapsed += timerIgnoreAddressesSuite_Elapsed;
                }
                #endregion



                #region autocheckout
                if (timerAutoCheckOut == null)
                {
                    timerAutoCheckOut = new System.Timers.Timer();
                    timerAutoCheckOut.Interval = 10000;
                    timerAutoCheckOut.Elapsed += TimerAutoCheckOut_Elapsed;
                }
                #endregion

                #region autocheckin
                if (timerAutoCheckIn == null)
                {
                    timerAutoCheckIn = new System.Timers.Timer();
                    timerAutoCheckIn.Interval = 10000;
                    timerAutoCheckIn.Elapsed += TimerAutoCheckIn_Elapsed;
                }
                #endregion

                #region timerRemovePMSCardNotArrived
                if (timerRemovePMSCardNotArrived == null)
                {
                    timerRemovePMSCardNotArrived = new System.Timers.Timer();
                    timerRemovePMSCardNotArrived.Interval = 10000;
                    timerRemovePMSCardNotArrived.Elapsed += timerRemovePMSCardNotArrived_Elapsed;
                }
                #endregion

                ReloadConfigurationTimerSendNotificationExpiringTags();

                LoadReservationWithAutocheckOut();
                LoadReservationWithAutocheckIn();

                ReloadTimerWCSDeactivateTagsWorkingHours();

                #region QRCheck

               
                LoadAccessesWithQRCode();

                #endregion

                country_code = "it-IT";
                // DefaultLanguage falls back to "it". "it" maps to "it-IT" and "en" stays "en";
                // any other value, such as "de", also ends up as "it-IT".
                var l = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "DefaultLanguage", "VALUE", "it");
                switch (l)
                {
                    case "it":
                        {
                            country_code = "it-IT";
                            break;
                        }
                    case "en":
                        {
                            country_code = "en";
                            break;
                        }
                    
                    default:
                        {
                            country_code = "it-IT";
                            break;
                        }
                }
                // CurrentUICulture is per thread, so only the thread calling Start gets this
                // culture. Timer callbacks run on pool threads and keep their own culture.
                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(country_code);
                this.bigLogger.Log(99, "CyriDor - Service Started. with language " + country_code);
            }
            catch (Exception ex)
            {
                res = false;
                this.bigLogger.Log(99, this.GetType().Name, "CyriDor.Start", ex.Message);
            }
            return res;
        }



        /// <summary>
        /// Returns false and logs if a step throws, skipping the steps after it. Each thread abort
        /// has its own try/catch, so one failing abort does not stop the others from being tried.
        /// </summary>
        public bool Stop()
        {
            bool res = true;
            try
            {
                this.bigLogger.Log(99, "CyriDor - Service Stopping...");

                if (timerDeactivateTags != null)
                {
                    timerDeactivateTags.Stop();
                }

                if (multipleAccessControl_EnvDeviceList != null)
                {
                    multipleAccessControl_EnvDeviceList.Clear();
                }
                // After Stop this list is null; code using it later must allow for that.
                multipleAccessControl_EnvDeviceList = null;

                if (timerIgnoreAddressesSuite != null)
                    timerIgnoreAddressesSuite.Stop();
                if (ignoreAccessAddresses != null)
                    ignoreAccessAddresses.Clear();
                ignoreAccessAddresses = null;
                if (ignoreAccessAddresses_SuiteSynch != null)
                    ignoreAccessAddresses_SuiteSynch.Clear();
                ignoreAccessAddresses_SuiteSynch = null;

                if (alternativeAccessAddresses != null)
                {
                    alternativeAccessAddresses.Clear();
                }
                alternativeAccessAddresses = null;

                if (threadSuiteSynchOnStartup != null)
                {
                    for (int i = 0; i < threadSuiteSynchOnStartup.Count; i++)
                    {
                        try
                        {
                            // Only live threads are aborted, and any exception from the check or
                            // the abort is ignored.
                            if (threadSuiteSynchOnStartup[i].Thread.IsAlive)
                                threadSuiteSynchOnStartup[i].Thread.Abort();
                        }
                        catch { }
                    }
                    threadSuiteSynchOnStartup.Clear();
                    threadSuiteSynchOnStartup = null;
                 }

                if (threadEmptyOnStartup != null)
                {
                    for (int i = 0; i < threadEmptyOnStartup.Count; i++)
                    {
                        try
                        {
                            if (threadEmptyOnStartup[i].Thread.IsAlive)
                                threadEmptyOnStartup[i].Thread.Abort();
                        }
                        catch { }
                    }
                    threadEmptyOnStartup.Clear();
                    threadEmptyOnStartup = null;
                }

                if (threadPolling != null)
                {
                    for (int i = 0; i < threadPolling.Count; i++)
                    {
                        try
                        {
                            if (threadPolling[i].Thread.IsAlive)
                                threadPolling[i].Thread.Abort();
                        }
                        catch { }
                    }
                    threadPolling.Clear();
                    threadPolling = null;
                }

                // Not null-checked. A null list raises an exception that the catch turns into a
                // false result, and the "Stopped" message is then not logged.
                foreach (QRCodeScannerDevice qrDevice in qrCodeScannerDevice)
                {
                    qrDevice.Destroy();
                }
                qrCodeScannerDevice.Clear();

                this.bigLogger.Log(99, "CyriDor - Service Stopped.");
            }
            catch (Exception ex)
            {
                res = false;
                this.bigLogger.Log(99, this.GetType().Name, "CyriDor.Stop", ex.Message);
            }
            return res;
        }

        /// <summary>
        /// Calls Stop first and ignores its result, then empties and nulls the tables. The tables
        /// are dereferenced without null checks, so a second Dispose throws.
        /// </summary>
        public void Dispose()
        {
            Stop();

            hashAccessAddresses.Clear();
            hashAccessAddresses = null;

            if (listStandAloneHolder != null)
            {
                for (int i = 0; i < listStandAloneHolder.Count; i++)
                {
                    // Each holder's timer is disposed before the list is dropped.
                    listStandAloneHolder[i].DisposeTimer();
                }
                listStandAloneHolder.Clear();
                listStandAloneHolder = null;
            }

            hashRoomEnergyAddresses.Clear();
            hashRoomEnergyAddresses = null;

            hashDevicesLastEventOccurred.Clear();
            hashDevicesLastEventOccurred = null;

            listMACDevice.Clear();
            listMACDevice = null;

            // Stop normally has already nulled this table; the check covers a Stop that threw
            // before reaching that step.
            if (alternativeAccessAddresses != null)
            {
                alternativeAccessAddresses.Clear();
            }
            alternativeAccessAddresses = null;

            this.bigLogger.Log(99, "CyriDor - Service Disposed.");
        }

        /// <summary>
        /// Reads the SETTINGS parameters once, then pulls each value with its default. Integers
        /// outside their accepted range are reset to the default, not to the nearest bound. The
        /// constructors call this only after listMACDevice exists, because the loop below iterates
        /// it.
        /// </summary>
        public void RefreshParameters()
        {
            var bigParam = BIG.Static.DB.GetDatabaseParameters(bigQuery.ConnectionString, "SETTINGS", "");
            standAloneHolderReleWaiting = bigParam.GetParameterValueAsInt("AccessManager_StadAloneHolderReleWaiting", 5);
            expiredTag_Invalidate = bigParam.GetParameterValueAsBool("AccessManager_ExpiredCustomerCards_Invalidate", false);
            expiredTag_DelayForInvalidate = bigParam.GetParameterValueAsInt("AccessManager_ExpiredCustomerCards_DelayForInvalidate", 0);
            expiredTag_RemoveFromDB = bigParam.GetParameterValueAsBool("AccessManager_ExpiredCustomerCards_DeleteFromDB", false);
            expiredTag_DelayRemoveFromDB = bigParam.GetParameterValueAsInt("AccessManager_ExpiredCustomerCards_DelayForDeleteFromDB", 365);
            archivedCustomers_RemoveFromDB = bigParam.GetParameterValueAsBool("AccessManager_ArchivedCustomers_Delete", false);
            archivedCustomers_DelayRemoveFromDB = bigParam.GetParameterValueAsInt("AccessManager_ArchivedCustomers_DelayForDelete", 30);


            // The timer is always stopped first. With BIG mode and invalidation disabled it stays
            // stopped.
            if (timerDeactivateTags != null)
            {
                timerDeactivateTags.Stop();
            }
            if (!runningAsBIG || expiredTag_Invalidate)
            {
                if (timerDeactivateTags == null)
                {
                    timerDeactivateTags = new System.Timers.Timer();
                    timerDeactivateTags.Interval = 2000;
                    timerDeactivateTags.Elapsed += TimerDeactivateTags_Elapsed;
                }

                timerDeactivateTags.Start();
             }

            macSendAckDelay = bigParam.GetParameterValueAsInt("AccessManager_WaitSendAckToMAC", 3);
            // Example: 0 or 5 both become 3, while 1..4 are kept.
            if (macSendAckDelay > 4 || macSendAckDelay < 1)
                macSendAckDelay = 3;


            pollingMinTransitForRead = bigParam.GetParameterValueAsInt("AccessManager_Polling_MinTransitForRead", 10);
            if (pollingMinTransitForRead > 254 || pollingMinTransitForRead < 1)
                pollingMinTransitForRead = 10;

            pollingMaxIgnoredLoop = bigParam.GetParameterValueAsInt("AccessManager_Polling_MaxIgnoredLoop", 5);
            if (pollingMaxIgnoredLoop > 100 || pollingMaxIgnoredLoop < 1)
                pollingMaxIgnoredLoop = 5;

            pollingTransitToRead = bigParam.GetParameterValueAsInt("AccessManager_Polling_TransitToRead", 254);
            if (pollingTransitToRead > 254 || pollingTransitToRead < 2)
                pollingTransitToRead = 254;


            pollingMaxTransitToReadForRequest = bigParam.GetParameterValueAsInt("AccessManager_Polling_MaxTransitToReadForRequest", 10);
            if (pollingMaxTransitToReadForRequest > 254 || pollingMaxTransitToReadForRequest < 2)
                pollingMaxTransitToReadForRequest = 10;

            pollingWaitBetweenLoops = bigParam.GetParameterValueAsInt("AccessManager_Polling_WaitBetweenLoops", 60);
            if (pollingWaitBetweenLoops > 3600 || pollingWaitBetweenLoops < 60)
                pollingWaitBetweenLoops = 60;

            pollingWaitBetweenDevices = bigParam.GetParameterValueAsInt("AccessManager_Polling_WaitBetweenDevices", 5);
            if (pollingWaitBetweenDevices > 60 || pollingWaitBetweenDevices < 1)
                pollingWaitBetweenDevices = 5;

            pollingWaitStatusResponse = bigParam.GetParameterValueAsInt("AccessManager_Polling_WaitForStatusResponse", 2);
            if (pollingWaitStatusResponse > 5 || pollingWaitStatusResponse < 1)
                pollingWaitStatusResponse = 2;

            pollingWaitTransitResponse = bigParam.GetParameterValueAsInt("AccessManager_Polling_WaitForTransitResponse", 1);
            if (pollingWaitTransitResponse > 5 || pollingWaitTransitResponse < 1)
                pollingWaitTransitResponse = 1;

            pollingWaitBetweenTransitRequest = bigParam.GetParameterValueAsInt("AccessManager_Polling_WaitBetweenTransitRequests", 5);
            if (pollingWaitBetweenTransitRequest > 60 || pollingWaitBetweenTransitRequest < 1)
                pollingWaitBetweenTransitRequest = 5;

            // Only devices already in listMACDevice receive these values at this point.
            for (int i = 0; i < listMACDevice.Count; i++)
            {
                listMACDevice[i].SendAckDelay = macSendAckDelay;
                listMACDevice[i].PollingMinTransitForRead = pollingMinTransitForRead;
                listMACDevice[i].PollingTransitToRead = pollingTransitToRead;
                listMACDevice[i].PollingMaxTransitToReadForRequest = pollingMaxTransitToReadForRequest;
                listMACDevice[i].PollingWaitStatusResponse = pollingWaitStatusResponse;
                listMACDevice[i].PollingWaitTransitResponse = pollingWaitTransitResponse;
                listMACDevice[i].PollingWaitBetweenTransitRequest = pollingWaitBetweenTransitRequest;
                listMACDevice[i].PollingMaxIgnoredLoop = pollingMaxIgnoredLoop;
            }

            AccessControl.Crestron_SendDetailsOnAccess = bigParam.GetParameterValueAsBool("AccessManager_ToCrestron_SendDetailsOnAccess", false);
            // The Crestron string settings default to empty when missing.
            AccessControl.Crestron_GatewayGUID = bigParam.GetParameterValueAsString("AccessManager_ToCrestron_GatewayGUID", "", false);
            AccessControl.Crestron_GuestNameOnAccessSerialAddress = bigParam.GetParameterValueAsString("AccessManager_ToCrestron_GuestNameOnAccessSerialAddress", "", false);
            AccessControl.Crestron_RoomNumberOnAccessSerialAddress = bigParam.GetParameterValueAsString("AccessManager_ToCrestron_RoomNumberOnAccessSerialAddress", "", false);
            AccessControl.Crestron_DetailsOnAccessDigitalAddress = bigParam.GetParameterValueAsString("AccessManager_ToCrestron_DetailsOnAccessDigitalAddress", "", false);
            AccessControl.Crestron_SendOnlyFirstAccess = bigParam.GetParameterValueAsBool("AccessManager_ToCrestron_SendOnlyFirstAccess", false);
            // Reflects runningAsBIG only as it is at this call. Setting RunningAsBIG later has no
            // effect here until RefreshParameters runs again.
            AccessControl.IsWCS = !runningAsBIG;

            keepTrackOfPresenceInEnvironmentsAreas = bigParam.GetParameterValueAsBool("AccessManager_TrackRealTimePresence", false);
        }

        /// <summary>
        /// Write-only. Changing it triggers no reload; it affects the next Start and the next
        /// RefreshParameters.
        /// </summary>
        public bool RunningAsBIG
        {
            set { runningAsBIG = value; }
        }

        /// <summary>
        /// runningAsBIG is assigned before RefreshParameters, so the timer decision and
        /// AccessControl.IsWCS use the argument. The tables are created first because
        /// RefreshParameters iterates listMACDevice.
        /// </summary>
        public CyriDor(ref BIG.Shared.Classes.Logger BIGLogger, ref BIGServer3.BIGServer BIGServer3, ref BIGQuery BIGQuery, bool RunningAsBig)
        {
            bigLogger = BIGLogger;
            bigSrv3 = BIGServer3;
            bigQuery = BIGQuery;

            this.bigLogger.Log(99, "CyriDor - CyriDor new instance");
            idMelvetoHolderStandAloneDevice = bigQuery.IDKnowDevice("MELVETO", DeviceFamily.CardReader, ManufacturerSystem.Melveto, 20468);

            hashAccessAddresses = new Hashtable();
            listStandAloneHolder = new List<StandAloneHolderRegistrationHistory>();
            hashRoomEnergyAddresses = new Hashtable();
            hashDevicesLastEventOccurred = new Hashtable();
            listMACDevice = new List<MACDevice>();
            alternativeAccessAddresses = new Hashtable();

            threadSuiteSynchOnStartup = new List<InstanceGUIDThread>();
            threadEmptyOnStartup = new List<InstanceGUIDThread>();
            threadPolling = new List<InstanceGUIDThread>();

            runningAsBIG = RunningAsBig;
            LoadAccessAddresses();
            RefreshParameters();


            if (runningAsBIG && keepTrackOfPresenceInEnvironmentsAreas)
            {
                // CheckAreaEnvironmentAddresses runs on the constructing thread, and its result is
                // handed to the new thread. The constructor does not wait for the presence
                // calculation.
                bool reload = CheckAreaEnvironmentAddresses();

                // A new Thread is a foreground thread by default, so it can keep the process alive
                // until the calculation finishes.
                Thread thread = new Thread(() => CalculateInitialEnvironmentPresence(reload));
                thread.Start();
            }

            bigQuery.ReloadTodayInCalendar();
            bigQuery.ReloadTimeSlots();

            // Read only at construction; no method here reloads it.
            cryptCustomerStaffData = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "UseCryptographyOnCustomerStaffData", "VALUE", false);

            execActionOnAccessByType = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "MelvetoExecActionOnlyOnCardType", "VALUE", "1|2|3|4|5|6");
        }

        /// <summary>
        /// Same sequence as the other constructor, except that runningAsBIG keeps its default true.
        /// Presence gating and AccessControl.IsWCS therefore assume BIG mode unless RunningAsBIG is
        /// set and RefreshParameters rerun.
        /// </summary>
        public CyriDor(ref BIG.Shared.Classes.Logger BIGLogger, ref BIGServer3.BIGServer BIGServer3, ref BIGQuery BIGQuery)
        {
            bigLogger = BIGLogger;
            bigSrv3 = BIGServer3;
            bigQuery = BIGQuery;

            this.bigLogger.Log(99, "CyriDor - CyriDor new instance");
            idMelvetoHolderStandAloneDevice = bigQuery.IDKnowDevice("MELVETO", DeviceFamily.CardReader, ManufacturerSystem.Melveto, 20468);

            hashAccessAddresses = new Hashtable();
            listStandAloneHolder = new List<StandAloneHolderRegistrationHistory>();
            hashRoomEnergyAddresses = new Hashtable();
            hashDevicesLastEventOccurred = new Hashtable();
            listMACDevice = new List<MACDevice>();
            alternativeAccessAddresses = new Hashtable();

            threadSuiteSynchOnStartup = new List<InstanceGUIDThread>();
            threadEmptyOnStartup = new List<InstanceGUIDThread>();
            threadPolling = new List<InstanceGUIDThread>();

            LoadAccessAddresses();
            RefreshParameters();


            if (runningAsBIG && keepTrackOfPresenceInEnvironmentsAreas)
            {
                bool reload = CheckAreaEnvironmentAddresses();

                Thread thread = new Thread(() => CalculateInitialEnvironmentPresence(reload));
                thread.Start();
            }

            bigQuery.ReloadTodayInCalendar();
            bigQuery.ReloadTimeSlots();

            cryptCustomerStaffData = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "UseCryptographyOnCustomerStaffData", "VALUE", false);

            execActionOnAccessByType = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "MelvetoExecActionOnlyOnCardType", "VALUE", "1|2|3|4|5|6");
        }

        /// <summary>
        /// Rereads the card-type filter at runtime and logs the new value. If the read throws, the
        /// exception is logged and the previous value is kept.
        /// </summary>
        public void ReloadConfigurationExecActionOnDevice()
        {
            try
            {
                execActionOnAccessByType = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "MelvetoExecActionOnlyOnCardType", "VALUE", "1|2|3|4|5|6");
                bigLogger.Log(1, "ReloadConfigurationExecActionOnDevice:" + execActionOnAccessByType);
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "ReloadConfigurationExecActionOnDevice", ex.Message);
            }
        }
        #endregion
    }
}
