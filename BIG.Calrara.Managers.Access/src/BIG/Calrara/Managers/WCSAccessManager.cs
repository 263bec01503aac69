/*
 * Tracks which bus addresses this access manager answers for, and runs its lifecycle. The
 * constructors set default values, store the shared logger, server and query objects, build the
 * lookup tables, and then read settings from the SETTINGS table. Start arms the tag-expiry timer,
 * creates the other timers once and sets the UI language. Stop and Dispose take all of this down
 * in the reverse direction. ContainAccessAddress tests an instance/address pair against several
 * lookup sets in turn. RefreshParameters reads settings, clamps them to allowed ranges and copies
 * the polling values into every device already in listMACDevice.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using BIG.Database;
using BIG.Database.Classes;
using System.Threading;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Windows.Forms;
using System.Net.Mail;
using System.Drawing.Imaging;
using BIG.Calrara.Managers.Classes;
using BIG.Static;
using BIG.Shared.Classes;

namespace BIG.Calrara.Managers
{
    /// <summary>
    /// The scans the card readers connected polling them asking for custommers tags
    /// </summary>
    public partial class WCSAccessManager
    {
        #region Variables

        /// <summary>
        /// The ten polling and acknowledgement values start at the constructor defaults.
        /// RefreshParameters replaces them and forces any stored value outside its allowed range
        /// back to that default. All but pollingWaitBetweenLoops and pollingWaitBetweenDevices are
        /// then copied into each MACDevice.
        /// </summary>
        private int macSendAckDelay;
        private int pollingMinTransitForRead;
        private int pollingMaxIgnoredLoop;
        private int pollingTransitToRead;
        private int pollingMaxTransitToReadForRequest;
        private int pollingWaitBetweenLoops;
        private int pollingWaitBetweenDevices;
        private int pollingWaitStatusResponse;
        private int pollingWaitTransitResponse;
        private int pollingWaitBetweenTransitRequest;

        /// <summary>
        /// Expiry settings read by RefreshParameters, with defaults false, 0, false, 365, false and
        /// 30 in declaration order. Start sets expiredTag_Invalidate to true whatever the setting
        /// held.
        /// </summary>
        private bool expiredTag_Invalidate;
        private int expiredTag_DelayForInvalidate;
        private bool expiredTag_RemoveFromDB;
        private int expiredTag_DelayRemoveFromDB;
        private bool archivedCustomers_RemoveFromDB;
        private int archivedCustomers_DelayRemoveFromDB;

        /// <summary>
        /// Pipe-separated list taken from the MelvetoExecActionOnlyOnCardType setting, with default
        /// "1|2|3|4|5|6". It holds an empty string only until the end of the constructor, which
        /// overwrites it.
        /// </summary>
        private string execActionOnAccessByType;

        /// <summary>
        /// Logger and server objects are handed in by reference to the constructor and stored here
        /// before any other work that logs.
        /// </summary>
        private volatile BIG.Shared.Classes.Logger bigLogger;
        private volatile BIGServer3.BIGServer bigSrv3;

        /// <summary>
        /// The four Hashtables here all use the key format InstanceGUID + "_" + Address. For
        /// example, instance "A" and address "1/2/3" give the key "A_1/2/3", which
        /// ContainAccessAddress looks up.
        /// </summary>
        private volatile Hashtable hashAccessAddresses;
        private volatile Hashtable hashRoomEnergyAddresses;
        private volatile Hashtable hashDevicesLastEventOccurred;
        private volatile Hashtable alternativeAccessAddresses;

        /// <summary>
        /// Uses the same InstanceGUID + "_" + Address key format. Stop and Dispose both clear it
        /// and set it to null.
        /// </summary>
        private volatile Hashtable virtualAccessComponentTransitAddresses;

        /// <summary>
        /// Each entry is matched by its InstanceGUID plus either of its two relay addresses.
        /// Dispose calls DisposeTimer on every entry before clearing the list.
        /// </summary>
        private volatile List<BIG.Calrara.Managers.AcccessManager.Models.StandAloneHolderRegistrationHistory> listStandAloneHolder;
        /// <summary>
        /// Default 5, replaced from the AccessManager_StadAloneHolderReleWaiting setting in
        /// RefreshParameters.
        /// </summary>
        private int standAloneHolderReleWaiting;
        /// <summary>
        /// Filled once in each constructor through bigQuery.IDKnowDevice.
        /// </summary>
        private int idKnownDeviceMelvetoHolderStandAloneDevice;

        /// <summary>
        /// Read from AccessManager_TrackRealTimePresence, default false, and exposed read-only
        /// through KeepTrackOfPresenceInEnvironmentsAreas.
        /// </summary>
        private bool keepTrackOfPresenceInEnvironmentsAreas;
        private volatile Hashtable environmentPresence;
        private volatile Hashtable areaPresence;
        /// <summary>
        /// ContainAccessAddress searches these devices on several address fields, and
        /// RefreshParameters writes polling values into each one. Dispose clears the list and sets
        /// it to null.
        /// </summary>
        private volatile List<MACDevice> listMACDevice;

        /// <summary>
        /// Stop aborts every live thread in each of these three lists and then sets the list to
        /// null.
        /// </summary>
        private List<BIG.Calrara.Managers.AcccessManager.Models.InstanceGUIDThread> threadSuiteSynchOnStartup;
        private List<BIG.Calrara.Managers.AcccessManager.Models.InstanceGUIDThread> threadEmptyOnStartup;
        private List<BIG.Calrara.Managers.AcccessManager.Models.InstanceGUIDThread> threadPolling;

        private System.Timers.Timer timerSendNotificationExpiringTags;

        /// <summary>
        /// Start and RefreshParameters create this timer at most once, with a 2000 ms interval, and
        /// reuse it on later calls.
        /// </summary>
        private System.Timers.Timer timerDeactivateTags;
        private int lastMinuteDeactivatetagsRun;

        /// <summary>
        /// Start creates this and the three 10000 ms timers below only if they are null. It does
        /// not start any of them.
        /// </summary>
        private System.Timers.Timer timerIgnoreAddressesSuite;

        private System.Timers.Timer timerAutoCheckOut;
        private int lastMinuteAutocheckOutRun;
        private volatile List<SelraLio> reservationWithAutoCheckOut;

        private System.Timers.Timer timerAutoCheckIn;
        private int lastMinuteAutocheckInRun;
        private volatile List<SelraLio> reservationWithAutoCheckIn;
        private volatile List<BIGCardDB> cardsWithAutoCheckIn;

        private System.Timers.Timer timerRemovePMSCardNotArrived;
        private int lastMinuteRemovePMSCardNotArrivedRun;

        private System.Timers.Timer timerDeactivateonWorkingHours;

        /// <summary>
        /// Stop calls Destroy on each scanner and then empties the list.
        /// </summary>
        private List<QRCodeScannerDevice> qrCodeScannerDevice;

        /// <summary>
        /// Created empty in the constructors. Stop clears it and sets it to null.
        /// </summary>
        private volatile List<BIGEnvironmentDeviceDB> multipleAccessControl_EnvDeviceList;
        /// <summary>
        /// Looked up in Start through bigQuery.IDKnowDevice, with a different model code from the
        /// one used for idKnownDeviceMelvetoHolderStandAloneDevice.
        /// </summary>
        private volatile int idMelvetoHolderDevice;

        private int ignoreSuiteAccessCodeTelegramSeconds;
        /// <summary>
        /// Both lists are created empty in the constructors. Stop clears them and sets them to
        /// null.
        /// </summary>
        private List<string> ignoreAccessAddresses;
        private List<string> ignoreAccessAddresses_SuiteSynch;

        /// <summary>
        /// The constructors set "it". Start replaces it with "it-IT" or "en", depending on the
        /// DefaultLanguage setting.
        /// </summary>
        private String country_code;

        /// <summary>
        /// The constructors set these strings to empty. The port and the two flags keep the default
        /// values the language gives them.
        /// </summary>
        private volatile String emailServer;
        private volatile int emailServerPort;
        private volatile String emailSMTPUser;
        private volatile String emailSMTPPassword;
        private volatile String emailSenderMail;
        private volatile String emailSenderName;
        private volatile bool emailEnableSSL;
        private volatile bool emailEnableTSL;

        /// <summary>
        /// The constructors set all three to empty strings.
        /// </summary>
        private volatile String pushAppID;
        private volatile String pushOneSignalBasicAuthID;
        private volatile String machineID;

        /// <summary>
        /// Read from the UseCryptographyOnCustomerStaffData setting at the end of each constructor,
        /// default false.
        /// </summary>
        private bool cryptCustomerStaffData;
        #endregion

        #region Properties

        /// <summary>
        /// Reflects the value read by the most recent RefreshParameters call.
        /// </summary>
        public bool KeepTrackOfPresenceInEnvironmentsAreas
        {
            get
            {
                return this.keepTrackOfPresenceInEnvironmentsAreas;
            }
        }

        #endregion

        #region Delegate and Events

        public event AccessManagerScenarioExecutionRequestEventHandler ScenarioExecutionRequest;

        #endregion

        /// <summary>
        /// Runs eight checks in a fixed order: access addresses, room-energy addresses, stand-alone
        /// holder relays, device ACC addresses, devices waiting for a reply, device room-status
        /// addresses, alternative addresses and virtual transit addresses. Each check runs only
        /// while all earlier ones have failed, so the first hit decides the result. It returns
        /// false only when all eight miss.
        /// </summary>
        public bool ContainAccessAddress(String InstanceGUID, String Address)
        {
            bool fret = false;

            // The null check lets the table be absent, for example after Stop or Dispose, without
            // throwing.
            if ((this.hashAccessAddresses != null) && (this.hashAccessAddresses.Count > 0) && (this.hashAccessAddresses.ContainsKey(InstanceGUID + "_" + Address)))
            {
                fret = true;
            }

            if (!fret)
            {
                if ((this.hashRoomEnergyAddresses != null) && (this.hashRoomEnergyAddresses.Count > 0) && (this.hashRoomEnergyAddresses.ContainsKey(InstanceGUID + "_" + Address)))
                {
                    fret = true;
                }
            }

            if (!fret)
            {
                // FindIndex returns -1 when nothing matches, so a match is any index of 0 or more.
                // The list itself is not null-checked, which means it must still exist, as it does
                // between construction and Dispose.
                fret = this.listStandAloneHolder.FindIndex(delegate(BIG.Calrara.Managers.AcccessManager.Models.StandAloneHolderRegistrationHistory holder) { return holder.InstanceGUID == InstanceGUID && (holder.Rele1Address == Address || holder.Rele2Address == Address); }) > -1;
            }

            if (!fret)
            {
                for (int i = 0; i < this.listMACDevice.Count; i++)
                {
                    // ACC1_Address and ACC14_Address match only on the device's own InstanceGUID.
                    if (
                        this.listMACDevice[i].InstanceGUID == InstanceGUID
                        && (this.listMACDevice[i].ACC14_Address == Address || this.listMACDevice[i].ACC1_Address == Address)
                        )
                    {
                        fret = true;
                        break;
                    }
                }
            }

            if (!fret)
            {
                // This check ignores InstanceGUID. A device on any instance that is waiting for a
                // reply at this address makes the result true.
                fret = (this.listMACDevice.FindIndex((MACDevice mac) => { return mac.IsWaitingResponse && mac.WaitingResponseAddress == Address; }) >= 0);
            }

            if (!fret)
            {
                // The room clean, usable, minibar and maintenance addresses are also compared
                // without regard to InstanceGUID.
                fret = (this.listMACDevice.FindIndex((MACDevice mac) =>
                {
                    return
                        mac.RoomClean == Address
                        || mac.RoomUsable == Address
                        || mac.MinibarFull == Address
                        || mac.RoomInMaintenance == Address;
                }) >= 0);
            }

            if (!fret)
            {
                // Hashtable.Contains tests keys, the same as ContainsKey, with the composite
                // InstanceGUID_Address key.
                fret = ((this.alternativeAccessAddresses != null) && (this.alternativeAccessAddresses.Contains(InstanceGUID + "_" + Address)));
            }

            if (!fret)
            {
                fret = ((this.virtualAccessComponentTransitAddresses != null) && (this.virtualAccessComponentTransitAddresses.Contains(InstanceGUID + "_" + Address)));
            }

            return fret;
        }

        /// <summary>
        /// Returns true when every step completes. If any step throws, it logs the message and
        /// returns false, and the steps after the failing one do not run. Timers are created only
        /// when null, so calling Start again does not attach their Elapsed handlers a second time.
        /// </summary>
        public Boolean Start()
        {
            Boolean fret = true;

            try
            {
                this.bigLogger.Log((int)BIG_LOG.Generics, "CyriDor - Service Starting...");

                // The timer is stopped before the device lookup so that a restart does not let an
                // earlier run keep firing while setup proceeds.
                if ((this.timerDeactivateTags != null))
                {
                    this.timerDeactivateTags.Stop();
                }

                this.idMelvetoHolderDevice = this.bigQuery.IDKnowDevice("MELVETO", Static.Enum.DeviceFamily.Accessi, Static.Enum.ManufacturerSystem.WCS, 14453);

                // Overrides the value that RefreshParameters read, and the expiry timer below is
                // started without checking any flag.
                this.expiredTag_Invalidate = true;

                if (this.timerDeactivateTags == null)
                {
                    this.timerDeactivateTags = new System.Timers.Timer();
                    this.timerDeactivateTags.Interval = 2000;
                    this.timerDeactivateTags.Elapsed += this.TimerDeactivateTags_Elapsed;
                }
                this.timerDeactivateTags.Start();

                // These four timers get a 10000 ms interval and their handlers here. This method
                // creates them but does not call Start on them.
                if (this.timerIgnoreAddressesSuite == null)
                {
                    this.timerIgnoreAddressesSuite = new System.Timers.Timer();
                    this.timerIgnoreAddressesSuite.Interval = 10000;
                    this.timerIgnoreAddressesSuite.Elapsed += this.timerIgnoreAddressesSuite_Elapsed;
                }

                if (this.timerAutoCheckOut == null)
                {
                    this.timerAutoCheckOut = new System.Timers.Timer();
                    this.timerAutoCheckOut.Interval = 10000;
                    this.timerAutoCheckOut.Elapsed += this.TimerAutoCheckOut_Elapsed;
                }

                if (this.timerAutoCheckIn == null)
                {
                    this.timerAutoCheckIn = new System.Timers.Timer();
                    this.timerAutoCheckIn.Interval = 10000;
                    this.timerAutoCheckIn.Elapsed += this.TimerAutoCheckIn_Elapsed;
                }

                if (this.timerRemovePMSCardNotArrived == null)
                {
                    this.timerRemovePMSCardNotArrived = new System.Timers.Timer();
                    this.timerRemovePMSCardNotArrived.Interval = 10000;
                    this.timerRemovePMSCardNotArrived.Elapsed += this.timerRemovePMSCardNotArrived_Elapsed;
                }

                // These reloads run in this order after the timers exist. An exception in any of
                // them skips the language setup below.
                this.ReloadConfigurationTimerSendNotificationExpiringTags();

                this.LoadReservationWithAutocheckOut();

                this.LoadReservationWithAutocheckIn();

                this.ReloadTimerWCSDeactivateTagsWorkingHours();


                this.LoadAccessesWithQRCode();

                this.country_code = "it-IT";
                // Maps the DefaultLanguage setting, default "it": "it" becomes "it-IT", "en" stays
                // "en", and any other value falls back to "it-IT". For example, "de" gives
                // "it-IT".
                switch (BIG.Static.DB.GetDatabaseParameter(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "DefaultLanguage", "VALUE", "it", true))
                {
                    case "it":
                        this.country_code = "it-IT";
                        break;
                    case "en":
                        this.country_code = "en";
                        break;
                    default:
                        this.country_code = "it-IT";
                        break;
                }
                // CurrentUICulture is per thread, so this changes only the thread that called
                // Start, not timer or polling threads.
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(this.country_code);
                this.bigLogger.Log((int)BIG_LOG.Generics, "CyriDor - Service Started. with language " + this.country_code);
            }
            catch (Exception ex)
            {
                fret = false;
                this.bigLogger.Log((int)BIG_LOG.Error, this.GetType().Name, "CyriDor.Start", ex.Message);
            }

            return fret;
        }

        /// <summary>
        /// Returns false if an unexpected exception ends the teardown early, after logging it. Each
        /// thread abort has its own empty catch, so one failing abort does not stop the remaining
        /// threads from being processed. Lists are set to null after they are emptied.
        /// </summary>
        public Boolean Stop()
        {
            Boolean fret = true;

            try
            {
                this.bigLogger.Log((int)BIG_LOG.Generics, "CyriDor - Service Stopping...");

                // Only the expiry timer is stopped here. The timer object is kept, so Start or
                // RefreshParameters can run it again.
                if (this.timerDeactivateTags != null)
                {
                    this.timerDeactivateTags.Stop();
                }

                if (this.multipleAccessControl_EnvDeviceList != null)
                {
                    this.multipleAccessControl_EnvDeviceList.Clear();
                }
                this.multipleAccessControl_EnvDeviceList = null;

                if (this.timerIgnoreAddressesSuite != null)
                {
                    this.timerIgnoreAddressesSuite.Stop();
                }
                if (this.ignoreAccessAddresses != null)
                {
                    this.ignoreAccessAddresses.Clear();
                }
                this.ignoreAccessAddresses = null;

                if (this.ignoreAccessAddresses_SuiteSynch != null)
                {
                    this.ignoreAccessAddresses_SuiteSynch.Clear();
                }
                this.ignoreAccessAddresses_SuiteSynch = null;

                if (this.alternativeAccessAddresses != null)
                {
                    this.alternativeAccessAddresses.Clear();
                }
                this.alternativeAccessAddresses = null;

                if (this.virtualAccessComponentTransitAddresses != null)
                {
                    this.virtualAccessComponentTransitAddresses.Clear();
                }
                this.virtualAccessComponentTransitAddresses = null;

                if (this.threadSuiteSynchOnStartup != null)
                {
                    for (int i = 0; i < this.threadSuiteSynchOnStartup.Count; i++)
                    {
                        try
                        {
                            // Only threads that are still running are aborted. Finished threads
                            // are just dropped when the list is cleared.
                            if (this.threadSuiteSynchOnStartup[i].Thread.IsAlive)
                            {
                                this.threadSuiteSynchOnStartup[i].Thread.Abort();
                            }
                        }
                        catch
                        {
                        }
                    }
                    this.threadSuiteSynchOnStartup.Clear();
                    this.threadSuiteSynchOnStartup = null;
                }

                if (this.threadEmptyOnStartup != null)
                {
                    for (int i = 0; i < this.threadEmptyOnStartup.Count; i++)
                    {
                        try
                        {
                            if (this.threadEmptyOnStartup[i].Thread.IsAlive)
                            {
                                this.threadEmptyOnStartup[i].Thread.Abort();
                            }
                        }
                        catch
                        {
                        }
                    }
                    this.threadEmptyOnStartup.Clear();
                    this.threadEmptyOnStartup = null;
                }

                if (this.threadPolling != null)
                {
                    for (int i = 0; i < this.threadPolling.Count; i++)
                    {
                        try
                        {
                            if (this.threadPolling[i].Thread.IsAlive)
                            {
                                this.threadPolling[i].Thread.Abort();
                            }
                        }
                        catch
                        {
                        }
                    }
                    this.threadPolling.Clear();
                    this.threadPolling = null;
                }

                // qrCodeScannerDevice is not null-checked. An exception here is caught by the
                // outer handler, and Stop returns false before it logs the stopped message.
                foreach (QRCodeScannerDevice device in this.qrCodeScannerDevice)
                {
                    device.Destroy();
                }
                this.qrCodeScannerDevice.Clear();

                this.bigLogger.Log((int)BIG_LOG.Generics, "CyriDor - Service Stopped.");
            }
            catch (Exception ex)
            {
                fret = false;
                this.bigLogger.Log((int)BIG_LOG.Error, this.GetType().Name, "CyriDor.Stop", ex.Message);
            }

            return fret;
        }

        /// <summary>
        /// Calls Stop first so threads and the expiry timer halt before the shared tables are
        /// cleared. hashAccessAddresses, hashRoomEnergyAddresses, hashDevicesLastEventOccurred and
        /// listMACDevice are used without null checks, so they must still exist, which holds only
        /// for the first call.
        /// </summary>
        public void Dispose()
        {
            this.Stop();

            this.hashAccessAddresses.Clear();
            this.hashAccessAddresses = null;

            if (this.listStandAloneHolder != null)
            {
                for (int i = 0; i < this.listStandAloneHolder.Count; i++)
                {
                    // Each holder's timer is disposed before the list is emptied, so no holder is
                    // dropped with a live timer.
                    this.listStandAloneHolder[i].DisposeTimer();
                }
                this.listStandAloneHolder.Clear();
                this.listStandAloneHolder = null;
            }

            this.hashRoomEnergyAddresses.Clear();
            this.hashRoomEnergyAddresses = null;

            this.hashDevicesLastEventOccurred.Clear();
            this.hashDevicesLastEventOccurred = null;

            // After a successful Stop, this field and alternativeAccessAddresses are already null,
            // so the guards make these steps no-ops.
            if (this.virtualAccessComponentTransitAddresses != null)
            {
                this.virtualAccessComponentTransitAddresses.Clear();
            }
            this.virtualAccessComponentTransitAddresses = null;

            this.listMACDevice.Clear();
            this.listMACDevice = null;

            if (this.alternativeAccessAddresses != null)
            {
                this.alternativeAccessAddresses.Clear();
            }
            this.alternativeAccessAddresses = null;

            this.bigLogger.Log((int)BIG_LOG.Generics, "CyriDor - Service Disposed.");
        }

        /// <summary>
        /// Every setting is read with a default that applies when the row is missing. Numeric
        /// values outside their range are replaced with the default. For example, 0 for
        /// AccessManager_WaitSendAckToMAC gives 3, and 30 for WaitBetweenLoops gives 60. The method
        /// can be called again at any time to pick up changed settings.
        /// </summary>
        public void RefreshParameters()
        {
            this.standAloneHolderReleWaiting = BIG.Static.DB.GetDatabaseParameterAsInt(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AccessManager_StadAloneHolderReleWaiting", "VALUE", 5, true);

            this.expiredTag_Invalidate = BIG.Static.DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AccessManager_ExpiredCustomerCards_Invalidate", "VALUE", false, true);
            this.expiredTag_DelayForInvalidate = BIG.Static.DB.GetDatabaseParameterAsInt(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AccessManager_ExpiredCustomerCards_DelayForInvalidate", "VALUE", 0, true);
            this.expiredTag_RemoveFromDB = BIG.Static.DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AccessManager_ExpiredCustomerCards_DeleteFromDB", "VALUE", false, true);
            this.expiredTag_DelayRemoveFromDB = BIG.Static.DB.GetDatabaseParameterAsInt(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AccessManager_ExpiredCustomerCards_DelayForDeleteFromDB", "VALUE", 365, true);
            this.archivedCustomers_RemoveFromDB = BIG.Static.DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AccessManager_ArchivedCustomers_Delete", "VALUE", false, true);
            this.archivedCustomers_DelayRemoveFromDB = BIG.Static.DB.GetDatabaseParameterAsInt(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AccessManager_ArchivedCustomers_DelayForDelete", "VALUE", 30, true);

            // The expiry timer is stopped unconditionally and restarted only when the invalidate
            // setting is true. Turning the setting off therefore leaves the timer stopped.
            if ((this.timerDeactivateTags != null))
            {
                this.timerDeactivateTags.Stop();
            }

            if (expiredTag_Invalidate)
            {
                if (this.timerDeactivateTags == null)
                {
                    this.timerDeactivateTags = new System.Timers.Timer();
                    this.timerDeactivateTags.Interval = 2000;
                    this.timerDeactivateTags.Elapsed += this.TimerDeactivateTags_Elapsed;
                }
                this.timerDeactivateTags.Start();
            }

            this.macSendAckDelay = BIG.Static.DB.GetDatabaseParameterAsInt(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AccessManager_WaitSendAckToMAC", "VALUE", 3, true);
            // Allowed range 1 to 4, otherwise 3.
            if (this.macSendAckDelay > 4 || this.macSendAckDelay < 1)
            {
                this.macSendAckDelay = 3;
            }

            this.pollingMinTransitForRead = BIG.Static.DB.GetDatabaseParameterAsInt(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AccessManager_Polling_MinTransitForRead", "VALUE", 10, true);
            // Allowed range 1 to 254. pollingTransitToRead and pollingMaxTransitToReadForRequest
            // below require at least 2.
            if (this.pollingMinTransitForRead > 254 || this.pollingMinTransitForRead < 1)
            {
                this.pollingMinTransitForRead = 10;
            }

            this.pollingMaxIgnoredLoop = BIG.Static.DB.GetDatabaseParameterAsInt(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AccessManager_Polling_MaxIgnoredLoop", "VALUE", 5, true);
            if (this.pollingMaxIgnoredLoop > 100 || this.pollingMaxIgnoredLoop < 1)
            {
                this.pollingMaxIgnoredLoop = 5;
            }

            this.pollingTransitToRead = BIG.Static.DB.GetDatabaseParameterAsInt(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AccessManager_Polling_TransitToRead", "VALUE", 254, true);
            if (this.pollingTransitToRead > 254 || this.pollingTransitToRead < 2)
            {
                this.pollingTransitToRead = 254;
            }

            this.pollingMaxTransitToReadForRequest = BIG.Static.DB.GetDatabaseParameterAsInt(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AccessManager_Polling_MaxTransitToReadForRequest", "VALUE", 10, true);
            if (this.pollingMaxTransitToReadForRequest > 254 || this.pollingMaxTransitToReadForRequest < 2)
            {
                this.pollingMaxTransitToReadForRequest = 10;
            }

            this.pollingWaitBetweenLoops = BIG.Static.DB.GetDatabaseParameterAsInt(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AccessManager_Polling_WaitBetweenLoops", "VALUE", 60, true);
            // Allowed range 60 to 3600. Any value under 60 becomes 60, not the nearest bound.
            if (this.pollingWaitBetweenLoops > 3600 || this.pollingWaitBetweenLoops < 60)
            {
                this.pollingWaitBetweenLoops = 60;
            }

            this.pollingWaitBetweenDevices = BIG.Static.DB.GetDatabaseParameterAsInt(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AccessManager_Polling_WaitBetweenDevices", "VALUE", 5, true);
            if (this.pollingWaitBetweenDevices > 60 || this.pollingWaitBetweenDevices < 1)
            {
                this.pollingWaitBetweenDevices = 5;
            }

            this.pollingWaitStatusResponse = BIG.Static.DB.GetDatabaseParameterAsInt(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AccessManager_Polling_WaitForStatusResponse", "VALUE", 2, true);
            if (this.pollingWaitStatusResponse > 5 || this.pollingWaitStatusResponse < 1)
            {
                this.pollingWaitStatusResponse = 2;
            }

            this.pollingWaitTransitResponse = BIG.Static.DB.GetDatabaseParameterAsInt(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AccessManager_Polling_WaitForTransitResponse", "VALUE", 1, true);
            if (this.pollingWaitTransitResponse > 5 || this.pollingWaitTransitResponse < 1)
            {
                this.pollingWaitTransitResponse = 1;
            }

            this.pollingWaitBetweenTransitRequest = BIG.Static.DB.GetDatabaseParameterAsInt(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AccessManager_Polling_WaitBetweenTransitRequests", "VALUE", 5, true);
            if (this.pollingWaitBetweenTransitRequest > 60 || this.pollingWaitBetweenTransitRequest < 1)
            {
                this.pollingWaitBetweenTransitRequest = 5;
            }


            // Only devices already in listMACDevice when this runs receive the new values. The
            // constructors call this after LoadAccessAddresses so that the list exists.
            for (int i = 0; i < this.listMACDevice.Count; i++)
            {
                this.listMACDevice[i].SendAckDelay = this.macSendAckDelay;
                this.listMACDevice[i].PollingMinTransitForRead = this.pollingMinTransitForRead;
                this.listMACDevice[i].PollingTransitToRead = this.pollingTransitToRead;
                this.listMACDevice[i].PollingMaxTransitToReadForRequest = this.pollingMaxTransitToReadForRequest;
                this.listMACDevice[i].PollingWaitStatusResponse = this.pollingWaitStatusResponse;
                this.listMACDevice[i].PollingWaitTransitResponse = this.pollingWaitTransitResponse;
                this.listMACDevice[i].PollingWaitBetweenTransitRequest = this.pollingWaitBetweenTransitRequest;
                this.listMACDevice[i].PollingMaxIgnoredLoop = this.pollingMaxIgnoredLoop;
            }

            // These values are written into static fields of AccessControl, so every user of that
            // class in the process sees them. Their defaults are false and empty strings.
            BIG.Calrara.BIGPMSInterface.Static.AccessControl.Crestron_SendDetailsOnAccess = BIG.Static.DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AccessManager_ToCrestron_SendDetailsOnAccess", "VALUE", false, false);
            BIG.Calrara.BIGPMSInterface.Static.AccessControl.Crestron_GatewayGUID = BIG.Static.DB.GetDatabaseParameter(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AccessManager_ToCrestron_GatewayGUID", "VALUE", "", false);
            BIG.Calrara.BIGPMSInterface.Static.AccessControl.Crestron_GuestNameOnAccessSerialAddress = BIG.Static.DB.GetDatabaseParameter(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AccessManager_ToCrestron_GuestNameOnAccessSerialAddress", "VALUE", "", false);
            BIG.Calrara.BIGPMSInterface.Static.AccessControl.Crestron_RoomNumberOnAccessSerialAddress = BIG.Static.DB.GetDatabaseParameter(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AccessManager_ToCrestron_RoomNumberOnAccessSerialAddress", "VALUE", "", false);
            BIG.Calrara.BIGPMSInterface.Static.AccessControl.Crestron_DetailsOnAccessDigitalAddress = BIG.Static.DB.GetDatabaseParameter(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AccessManager_ToCrestron_DetailsOnAccessDigitalAddress", "VALUE", "", false);
            BIG.Calrara.BIGPMSInterface.Static.AccessControl.Crestron_SendOnlyFirstAccess = BIG.Static.DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AccessManager_ToCrestron_SendOnlyFirstAccess", "VALUE", false, false);

            BIG.Calrara.BIGPMSInterface.Static.AccessControl.IsWCS = true;

            // Read last. KeepTrackOfPresenceInEnvironmentsAreas reports this value.
            this.keepTrackOfPresenceInEnvironmentsAreas = BIG.Static.DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AccessManager_TrackRealTimePresence", "VALUE", false, true);
        }

        /// <summary>
        /// Assigns the defaults, stores the shared references, looks up the holder device ID and
        /// creates every table. It then calls LoadAccessAddresses and RefreshParameters in that
        /// order. It reloads the calendar and time slots and finally reads the encryption flag and
        /// the card-type list. bigQuery must be assigned before the first lookup, and the tables
        /// must exist before RefreshParameters iterates listMACDevice.
        /// </summary>
        public WCSAccessManager(ref BIG.Shared.Classes.Logger BIGLogger, ref BIGServer3.BIGServer BIGServer3, ref BIGQuery BIGQuery, Boolean RunningAsBig)
        {
            this.macSendAckDelay = 3;
            this.pollingMinTransitForRead = 10;
            this.pollingMaxIgnoredLoop = 5;
            this.pollingTransitToRead = 254;
            this.pollingMaxTransitToReadForRequest = 10;
            this.pollingWaitBetweenLoops = 60;
            this.pollingWaitBetweenDevices = 5;
            this.pollingWaitStatusResponse = 2;
            this.pollingWaitTransitResponse = 1;
            this.pollingWaitBetweenTransitRequest = 5;

            this.execActionOnAccessByType = "";

            this.standAloneHolderReleWaiting = 5;

            // All four last-run markers start at 255.
            this.lastMinuteDeactivatetagsRun = 255;

            this.lastMinuteAutocheckOutRun = 255;

            this.lastMinuteAutocheckInRun = 255;

            this.lastMinuteRemovePMSCardNotArrivedRun = 255;

            this.multipleAccessControl_EnvDeviceList = new List<BIGEnvironmentDeviceDB>();

            this.ignoreSuiteAccessCodeTelegramSeconds = 5;
            this.ignoreAccessAddresses = new List<string>();
            this.ignoreAccessAddresses_SuiteSynch = new List<string>();

            this.country_code = "it";

            this.emailServer = "";
            this.emailSMTPUser = "";
            this.emailSMTPPassword = "";
            this.emailSenderMail = "";
            this.emailSenderName = "";

            this.pushAppID = "";
            this.pushOneSignalBasicAuthID = "";
            this.machineID = "";

            this.bigLogger = BIGLogger;
            this.bigSrv3 = BIGServer3;
            // Every database call in the rest of the constructor goes through this connection, so
            // the assignment must come first.
            this.bigQuery = BIGQuery;
            this.bigLogger.Log((int)BIG_LOG.Generics, "CyriDor - CyriDor new instance");

            // Looks up the stand-alone holder device ID using the model code shown. Start performs
            // a separate lookup with a different code into idMelvetoHolderDevice.
            this.idKnownDeviceMelvetoHolderStandAloneDevice = this.bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.Accessi, BIG.Static.Enum.ManufacturerSystem.WCS, 20468);

            this.virtualAccessComponentTransitAddresses = new Hashtable();
            this.hashAccessAddresses = new Hashtable();
            this.listStandAloneHolder = new List<BIG.Calrara.Managers.AcccessManager.Models.StandAloneHolderRegistrationHistory>();
            this.hashRoomEnergyAddresses = new Hashtable();

            this.hashDevicesLastEventOccurred = new Hashtable();
            this.listMACDevice = new List<MACDevice>();
            this.alternativeAccessAddresses = new Hashtable();

            this.threadSuiteSynchOnStartup = new List<BIG.Calrara.Managers.AcccessManager.Models.InstanceGUIDThread>();
            this.threadEmptyOnStartup = new List<BIG.Calrara.Managers.AcccessManager.Models.InstanceGUIDThread>();
            this.threadPolling = new List<BIG.Calrara.Managers.AcccessManager.Models.InstanceGUIDThread>();

            // Runs after all tables are created and before RefreshParameters, which copies polling
            // values into listMACDevice.
            this.LoadAccessAddresses();

            this.RefreshParameters();

            this.bigQuery.ReloadTodayInCalendar();

            this.bigQuery.ReloadTimeSlots();

            this.cryptCustomerStaffData = Static.DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "UseCryptographyOnCustomerStaffData", "VALUE", false, false);

            // Replaces the empty string set earlier in the constructor. The default "1|2|3|4|5|6"
            // applies when the setting is missing.
            this.execActionOnAccessByType = Static.DB.GetDatabaseParameter(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "MelvetoExecActionOnlyOnCardType", "VALUE", "1|2|3|4|5|6", false);
        }

        /// <summary>
        /// Follows exactly the same steps, in the same order, as the constructor that takes the
        /// extra flag.
        /// </summary>
        public WCSAccessManager(ref BIG.Shared.Classes.Logger BIGLogger, ref BIGServer3.BIGServer BIGServer3, ref BIGQuery BIGQuery)
        {
            this.macSendAckDelay = 3;
            this.pollingMinTransitForRead = 10;
            this.pollingMaxIgnoredLoop = 5;
            this.pollingTransitToRead = 254;
            this.pollingMaxTransitToReadForRequest = 10;
            this.pollingWaitBetweenLoops = 60;
            this.pollingWaitBetweenDevices = 5;
            this.pollingWaitStatusResponse = 2;
            this.pollingWaitTransitResponse = 1;
            this.pollingWaitBetweenTransitRequest = 5;

            this.execActionOnAccessByType = "";

            this.standAloneHolderReleWaiting = 5;

            this.lastMinuteDeactivatetagsRun = 255;

            this.lastMinuteAutocheckOutRun = 255;

            this.lastMinuteAutocheckInRun = 255;

            this.lastMinuteRemovePMSCardNotArrivedRun = 255;

            this.multipleAccessControl_EnvDeviceList = new List<BIGEnvironmentDeviceDB>();

            this.ignoreSuiteAccessCodeTelegramSeconds = 5;
            this.ignoreAccessAddresses = new List<string>();
            this.ignoreAccessAddresses_SuiteSynch = new List<string>();

            this.country_code = "it";

            this.emailServer = "";
            this.emailSMTPUser = "";
            this.emailSMTPPassword = "";
            this.emailSenderMail = "";
            this.emailSenderName = "";

            this.pushAppID = "";
            this.pushOneSignalBasicAuthID = "";
            this.machineID = "";

            this.bigLogger = BIGLogger;
            this.bigSrv3 = BIGServer3;
            this.bigQuery = BIGQuery;
            this.bigLogger.Log((int)BIG_LOG.Generics, "CyriDor - CyriDor new instance");

            // Same lookup and model code as in the other constructor.
            this.idKnownDeviceMelvetoHolderStandAloneDevice = this.bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.Accessi, BIG.Static.Enum.ManufacturerSystem.WCS, 20468);

            this.virtualAccessComponentTransitAddresses = new Hashtable();
            this.hashAccessAddresses = new Hashtable();
            this.listStandAloneHolder = new List<BIG.Calrara.Managers.AcccessManager.Models.StandAloneHolderRegistrationHistory>();
            this.hashRoomEnergyAddresses = new Hashtable();

            this.hashDevicesLastEventOccurred = new Hashtable();
            this.listMACDevice = new List<MACDevice>();
            this.alternativeAccessAddresses = new Hashtable();

            this.threadSuiteSynchOnStartup = new List<BIG.Calrara.Managers.AcccessManager.Models.InstanceGUIDThread>();
            this.threadEmptyOnStartup = new List<BIG.Calrara.Managers.AcccessManager.Models.InstanceGUIDThread>();
            this.threadPolling = new List<BIG.Calrara.Managers.AcccessManager.Models.InstanceGUIDThread>();

            this.LoadAccessAddresses();

            this.RefreshParameters();

            this.bigQuery.ReloadTodayInCalendar();

            this.bigQuery.ReloadTimeSlots();

            this.cryptCustomerStaffData = Static.DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "UseCryptographyOnCustomerStaffData", "VALUE", false, false);

            this.execActionOnAccessByType = Static.DB.GetDatabaseParameter(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "MelvetoExecActionOnlyOnCardType", "VALUE", "1|2|3|4|5|6", false);
        }

        /// <summary>
        /// Reloads today's calendar and then the time slots through bigQuery, skipping each call
        /// when bigQuery is null.
        /// </summary>
        public void ReloadTodayInCalendar()
        {
            if (this.bigQuery != null)
            {
                this.bigQuery.ReloadTodayInCalendar();
            }

            if (this.bigQuery != null)
            {
                this.bigQuery.ReloadTimeSlots();
            }
        }

        /// <summary>
        /// Rereads MelvetoExecActionOnlyOnCardType and logs the new value. If the read throws, the
        /// error is logged and the previous value stays, because the assignment never happens.
        /// </summary>
        public void ReloadConfigurationExecActionOnDevice()
        {
            try
            {
                this.execActionOnAccessByType = Static.DB.GetDatabaseParameter(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "MelvetoExecActionOnlyOnCardType", "VALUE", "1|2|3|4|5|6", false);

                this.bigLogger.Log((int)BIG_LOG.Normal, "ReloadConfigurationExecActionOnDevice:" + this.execActionOnAccessByType);
            }
            catch (Exception ex)
            {
                this.bigLogger.Log((int)BIG_LOG.Error, this.GetType().Name, "ReloadConfigurationExecActionOnDevice", ex.Message);
            }
        }


    }
}
