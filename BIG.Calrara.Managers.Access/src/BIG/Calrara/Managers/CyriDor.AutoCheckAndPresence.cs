/*
 * Keeps the in-memory state behind the access manager's scheduled work and passes it to timer
 * handlers and database calls. It schedules the daily expiring-card notification timer, rebuilds
 * the QR-code scanner devices, and starts or stops the working-hours tag timer. It caches
 * reservations and cards that need automatic check-out or check-in, and an elapsed-timer handler
 * works through each list at most once per minute. The Add/Remove methods keep those lists in step
 * with single changes between reloads, and they lock the same list objects as the handlers. It
 * also builds area and environment presence trackers, either from access history or from stored
 * address values, and toggles single cards in them later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.Timers;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIGServer3;
using BIGPMSInterface.Classes;

namespace BIG.Calrara.Managers
{
    public partial class CyriDor
    {
        #region Reloads
        /// <summary>
        /// Arms the expiring-card notification timer so it fires at the next occurrence of the
        /// configured time of day. If the feature is switched off, it stops the timer and keeps the
        /// instance. Calling it again recomputes the interval, so it is safe to call whenever
        /// settings change.
        /// </summary>
        public void ReloadConfigurationTimerSendNotificationExpiringTags()
        {
            try
            {
                // The final arguments give false as the default when the setting row is absent.
                if (DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "AccessManager_SendNotificaionExpiringCardEnable", "VALUE", false, true))
                {
                    if (this.timerSendNotificationExpiringTags == null)
                    {
                        // The timer is created and its handler attached only once, so repeated
                        // reloads never attach the Elapsed handler twice.
                        this.timerSendNotificationExpiringTags = new System.Timers.Timer();
                        this.timerSendNotificationExpiringTags.Elapsed += new ElapsedEventHandler(this.TimerSendNotificationExpiringCard_Elapsed);
                    }
                    // Stopping before parsing means that if the time setting turns out to be
                    // malformed, the exception is logged and the timer stays stopped instead of
                    // keeping an old interval.
                    this.timerSendNotificationExpiringTags.Stop();

                    // The value is expected as "HH:mm". "09:30" is the fallback when the setting
                    // is missing.
                    string sTimeCheck = DB.GetDatabaseParameter(this.bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "AccessManager_SendNotificaionExpiringCardCheckTime", "VALUE", "09:30", true);
                    // Combines today's date with the configured hour and minute. Non-numeric parts
                    // make Convert.ToInt32 throw, and a value without a colon makes the [1] index
                    // throw; both end in the catch.
                    DateTime timeForNextCheck = DateTime.Now.Date + new TimeSpan(Convert.ToInt32(sTimeCheck.Split(':')[0]), Convert.ToInt32(sTimeCheck.Split(':')[1]), 0);
                    // A time already past today moves to tomorrow. Example: with "09:30" at 10:00,
                    // the next check is tomorrow 09:30 and the interval below is 23.5 h =
                    // 84,600,000 ms.
                    if (timeForNextCheck < DateTime.Now)
                        timeForNextCheck = DateTime.Now.Date.AddDays(1) + new TimeSpan(Convert.ToInt32(sTimeCheck.Split(':')[0]), Convert.ToInt32(sTimeCheck.Split(':')[1]), 0);

                    bigLogger.Log(1, "ReloadConfigurationTimerSendNotificationExpiringTags: next datetime to check expiring cards is " + timeForNextCheck);

                    // The interval is the milliseconds from now until the target moment, so it is
                    // always positive after the day adjustment above.
                    this.timerSendNotificationExpiringTags.Interval = timeForNextCheck.Subtract(DateTime.Now).TotalSeconds * 1000;
                    this.timerSendNotificationExpiringTags.Start();
                }
                else
                {
                    // The instance is kept while disabled, so enabling it again later reuses it
                    // without adding a second handler.
                    if (this.timerSendNotificationExpiringTags != null)
                        this.timerSendNotificationExpiringTags.Stop();
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "ReloadConfigurationTimerSendNotificationExpiringTags", ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the full set of QR-code scanner devices from the database. Each existing device
        /// is destroyed first, then every matching device row gets a new scanner that starts
        /// scanning at once.
        /// </summary>
        public void LoadAccessesWithQRCode()
        {
            List<BIGDeviceDB> devicesWithQRCode;
            try
            {
                // The list is created lazily, so the lock below always has a non-null object.
                if (qrCodeScannerDevice == null)
                    qrCodeScannerDevice = new List<QRCodeScannerDevice>();
                // The same list object is kept and only cleared, so other code locking on it keeps
                // locking the same instance.
                lock (qrCodeScannerDevice)
                {
                    // Each old device is destroyed before the list is cleared; clearing alone
                    // would drop the references without calling Destroy.
                    foreach (QRCodeScannerDevice qrcsd in qrCodeScannerDevice)
                        qrcsd.Destroy();
                    qrCodeScannerDevice.Clear();

                    // Selects only devices of the remote-scan manufacturer system with a non-empty
                    // physical address whose known-device description is 'QRCodeScanner'. If the
                    // call reports failure, the list stays empty.
                    if (bigQuery.GetDevicesByManufacturerSystemAndWhere(ManufacturerSystem.QRCodeScannerRemoteScanAPI, "[PHYSICAL_ADDRESS] <> '' AND [ID_MELVETO_DEVICE] = (SELECT ID FROM [KNOWN_DEVICES] WHERE DEVICE_DESCRIPTION = 'QRCodeScanner')", out devicesWithQRCode))
                        foreach (BIGDeviceDB bdr in devicesWithQRCode)
                        {
                            // Each scanner receives the shared server, logger and query objects by
                            // reference, and StartScan runs before the scanner is stored.
                            QRCodeScannerDevice qrc = new QRCodeScannerDevice(bdr, ref bigSrv3, ref bigLogger, ref bigQuery);
                            qrc.StartScan();
                            qrCodeScannerDevice.Add(qrc);
                        }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "LoadAccessesWithQRCode", ex.Message);
            }
        }
        #endregion Reloads

        #region AutoCheckOut
        /// <summary>
        /// Fills reservationWithAutoCheckOut from the database and enables the auto check-out
        /// timer, whose handler then works through the list.
        /// </summary>
        private void LoadReservationWithAutocheckOut()
        {
            try
            {
                // Matches reservations flagged AUTOCHECKOUT = 1 that are either checked in, or
                // booked before check-out with no environment (a NULL ID_ENVIRONMENT counts as
                // -1). The out argument replaces the list reference.
                bigQuery.GetReservationByWhereClause(" ((ENVIRONMENT_CUSTOMERS.STATE = '" + EnumToString.ReservationStateAsString(ReservationState.CheckIn) + "') " + // Checkin
                                                     "or (ENVIRONMENT_CUSTOMERS.STATE = '" + EnumToString.ReservationStateAsString(ReservationState.BookedBeforeCheckOut) + "' and isnull(ENVIRONMENT_CUSTOMERS.[ID_ENVIRONMENT], -1) = -1)) " + // Booked before checkout without environment
                                                     "and AUTOCHECKOUT = 1",
                                     out reservationWithAutoCheckOut);

                // The timer is enabled even when the query returns no rows.
                timerAutoCheckOut.Enabled = true;
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "LoadReservationWithAutocheckOut", ex.Message);
            }
        }

        /// <summary>
        /// Applies one change to the cached auto check-out list: 1 adds or replaces, 2 removes, 3
        /// re-evaluates the reservation's AutoCheckOut flag. Any other code does nothing. The
        /// reservation is reloaded first, and if it cannot be read, even a remove request leaves
        /// the list untouched.
        /// </summary>
        public void AddRemoveReservationWithAutocheckOut(int IDReservation, int AddRemoveUpdate)
        {
            SelraLio reservation;
            try
            {
                // The reservation is fetched fresh, so the cached entry always holds current
                // database values such as DepartureDate and State.
                if (bigQuery.GetReservationByID(IDReservation, out reservation))
                {
                    lock (reservationWithAutoCheckOut)
                    {
                        // The index is taken under the same lock the elapsed handler uses, so it
                        // stays valid for the switch below. -1 means the reservation is not
                        // cached.
                        int index = reservationWithAutoCheckOut.FindIndex((SelraLio res) => res.ID == IDReservation);

                        switch (AddRemoveUpdate)
                        {
                            case 1: //Add
                                // Adding an ID that is already cached replaces the entry in place,
                                // so duplicates never appear.
                                if (index < 0)
                                    reservationWithAutoCheckOut.Add(reservation);
                                else
                                    reservationWithAutoCheckOut[index] = reservation;

                                // A reservation is now pending, so the timer is started if it was
                                // idle.
                                if (!timerAutoCheckOut.Enabled)
                                    timerAutoCheckOut.Start();
                                break;

                            // The timer stops only once the list is empty.
                            case 2: //Remove
                                    //If exist remove it
                                if (index >= 0)
                                    reservationWithAutoCheckOut.RemoveAt(index);
                                //If list is empty stop the time
                                if (reservationWithAutoCheckOut.Count == 0)
                                {
                                    timerAutoCheckOut.Stop();
                                }
                                break;

                            // Update removes the old copy and re-adds it only while AutoCheckOut
                            // is still set, so clearing the flag in the database removes it from
                            // the cache.
                            case 3: //Update
                                if (index >= 0)
                                    reservationWithAutoCheckOut.RemoveAt(index);

                                if (reservation.AutoCheckOut)
                                    reservationWithAutoCheckOut.Add(reservation);

                                // The timer is started even if the update just removed the last
                                // entry.
                                if (!timerAutoCheckOut.Enabled)
                                    timerAutoCheckOut.Start();
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "AddRemoveReservationWithAutocheckOut", ex.Message);
            }
        }
        #endregion AutoCheckOut

        #region WCS Tag on Working Hours
        /// <summary>
        /// Starts a 5-second timer that runs the working-hours tag handler when the environments
        /// query succeeds. Otherwise it stops and discards the timer, so the next reload creates a
        /// fresh one.
        /// </summary>
        public void ReloadTimerWCSDeactivateTagsWorkingHours()
        {
            List<BIGEnvironmentDB> environments;
            try
            {
                // Only the call's success result drives the branch; the loaded environments
                // themselves are not used here.
                if (bigQuery.GetEnvironmentsByWhereClause("WORKINGHOUR_ENABLED = 1", out environments))
                {
                    bigLogger.Log(99, "Start to activate/deactivate tags on working hours");
                    if (timerDeactivateonWorkingHours == null)
                    {
                        // The handler is attached only when a new timer is created, so repeated
                        // reloads do not stack handlers.
                        timerDeactivateonWorkingHours = new System.Timers.Timer();
                        timerDeactivateonWorkingHours.Elapsed += new ElapsedEventHandler(TimerDeactivateActivateOnWorkingHours_Elapsed);
                    }

                    // Setting Interval on an already running System.Timers.Timer restarts its
                    // countdown.
                    timerDeactivateonWorkingHours.Interval = 5 * 1000;
                    timerDeactivateonWorkingHours.Start();
                }
                else
                {
                    bigLogger.Log(99, "No need to activate/deactivate tags on working hours");
                    // Setting the field to null after Stop lets the creation branch above build a
                    // new timer the next time the feature is enabled.
                    if (timerDeactivateonWorkingHours != null)
                    {
                        timerDeactivateonWorkingHours.Stop();
                        timerDeactivateonWorkingHours = null;
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "ReloadTimerWCSDeactivateTagsWorkingHours", ex.Message);
            }
        }
        #endregion WCS Tag on Working Hours

        #region AutoCheckIn
        /// <summary>
        /// Fills the auto check-in caches (reservations, and cards when runningAsBIG) and enables
        /// the shared auto check-in timer.
        /// </summary>
        private void LoadReservationWithAutocheckIn()
        {
            try
            {
                // Matches reservations in the booked-before-check-in state with AUTOCHECKIN = 1.
                bigQuery.GetReservationByWhereClause(" (ENVIRONMENT_CUSTOMERS.STATE = '" + EnumToString.ReservationStateAsString(ReservationState.BookedBeforeCheckIn) + "' " + // Booked before checkin
                                                     " and AUTOCHECKIN = 1)",
                                     out reservationWithAutoCheckIn);

                //Carica la lista di tutte le card non emesse che hanno automatic check-in
                //Solo se lo Access Manager sta supportando tramite la Melveto BUS
                if (runningAsBIG)
                    bigQuery.GetCardsByWhereClause(" (CARDS.STATE = '" + (int)CardState.Printed + "' and BUS_WRITTEN = 0 and CARD_AUTOCHECKIN = 1)", out cardsWithAutoCheckIn);

                // The timer is enabled even if both lists are empty. When not runningAsBIG,
                // cardsWithAutoCheckIn is not loaded here, which is why the remove logic tolerates
                // a null card list.
                timerAutoCheckIn.Enabled = true;
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "LoadReservationWithAutocheckIn", ex.Message);
            }
        }

        /// <summary>
        /// Mirrors AddRemoveReservationWithAutocheckOut for the auto check-in reservation list: 1
        /// adds or replaces, 2 removes, 3 re-adds only while AutoCheckIn is set. The database
        /// reload must succeed before anything changes.
        /// </summary>
        public void AddRemoveReservationWithAutocheckIn(int IDReservation, int AddRemoveUpdate)
        {
            try
            {
                SelraLio reservation = null;
                if (bigQuery.GetReservationByID(IDReservation, out reservation))
                {
                    lock (reservationWithAutoCheckIn)
                    {
                        int index = reservationWithAutoCheckIn.FindIndex((SelraLio res) => res.ID == IDReservation);

                        switch (AddRemoveUpdate)
                        {
                            case 1: //Add
                                if (index < 0)
                                    reservationWithAutoCheckIn.Add(reservation);
                                else
                                    reservationWithAutoCheckIn[index] = reservation;

                                // Starting the timer when it is idle ensures the new reservation's
                                // ArrivalDate is checked on the next tick.
                                if (!timerAutoCheckIn.Enabled)
                                    timerAutoCheckIn.Start();
                                break;

                            // Reservations and cards share one timer, so the timer stops only when
                            // both lists are empty. A card list that was never loaded counts as
                            // empty.
                            case 2: //Remove
                                    //If exist remove it
                                if (index >= 0)
                                    reservationWithAutoCheckIn.RemoveAt(index);
                                //If list is empty stop the time
                                if (reservationWithAutoCheckIn.Count == 0 && (cardsWithAutoCheckIn == null || cardsWithAutoCheckIn.Count == 0))
                                    timerAutoCheckIn.Stop();
                                break;

                            // The old copy is removed, and the fresh copy is added back only if
                            // the reservation still has AutoCheckIn set.
                            case 3: //Update
                                if (index >= 0)
                                    reservationWithAutoCheckIn.RemoveAt(index);

                                if (reservation.AutoCheckIn)
                                    reservationWithAutoCheckIn.Add(reservation);

                                if (!timerAutoCheckIn.Enabled)
                                    timerAutoCheckIn.Start();
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "AddRemoveReservationWithAutocheckOut", ex.Message);
            }
        }

        /// <summary>
        /// Keeps cardsWithAutoCheckIn in step with one card: 1 adds or replaces, 2 removes, 3
        /// re-adds only while CardAutoCheckIn is set. It expects the card list to have been loaded
        /// by LoadReservationWithAutocheckIn.
        /// </summary>
        public void AddRemoveCardWithAutocheckIn(int IDCard, int AddRemoveUpdate)
        {
            try
            {
                BIGCardDB card = null;
                if (bigQuery.GetCardByIDCard(IDCard, out card))
                {
                    // Locks the card list itself, the same object the auto check-in handler locks
                    // while it processes cards.
                    lock (cardsWithAutoCheckIn)
                    {
                        int index = cardsWithAutoCheckIn.FindIndex((BIGCardDB c) => c.ID == IDCard);

                        switch (AddRemoveUpdate)
                        {
                            case 1: //Add
                                if (index < 0)
                                    cardsWithAutoCheckIn.Add(card);
                                else
                                    cardsWithAutoCheckIn[index] = card;

                                if (!timerAutoCheckIn.Enabled)
                                    timerAutoCheckIn.Start();
                                break;

                            case 2: //Remove
                                if (index >= 0)
                                    cardsWithAutoCheckIn.RemoveAt(index);
                                // As in the reservation variant, the shared timer stops only when
                                // neither list has pending entries.
                                if (cardsWithAutoCheckIn.Count == 0 && (reservationWithAutoCheckIn == null || reservationWithAutoCheckIn.Count == 0))
                                    timerAutoCheckIn.Stop();
                                break;

                            // Update reflects the card's current CardAutoCheckIn flag and restarts
                            // the timer if it was idle.
                            case 3: //Update
                                if (index >= 0)
                                    cardsWithAutoCheckIn.RemoveAt(index);
                                if (card.CardAutoCheckIn)
                                    cardsWithAutoCheckIn.Add(card);
                                if (!timerAutoCheckIn.Enabled)
                                    timerAutoCheckIn.Start();
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "AddRemoveCardWithAutocheckIn", ex.Message);
            }
        }

        #endregion AutoCheckIn

        #region Calculate Environment Presence
        /// <summary>
        /// Finds environments that have an entrance or exit device but no
        /// 'env/&lt;CUSTOM_ID&gt;/ListPresence' row in ADDRESSES, and asks each one to recreate its
        /// node and address. Returns true whenever the query call succeeds, whether or not any rows
        /// came back.
        /// </summary>
        private bool CheckAreaEnvironmentAddresses()
        {
            bool correctionDone = false;

            try
            {
                List<BIGEnvironmentDB> environments = null;
                // The left join with the NULL test keeps only environments whose presence address
                // is missing. Example: CUSTOM_ID 12 is matched against 'env/12/ListPresence'.
                string sQuery = "select ENVIRONMENT.*, ADDRESSES.ID" +
                                " from ENVIRONMENT " +
                                " left join ADDRESSES on addresses.ADDRESS = 'env/' + Cast(ENVIRONMENT.CUSTOM_ID as nvarchar) + '/ListPresence' " +
                                " where isnull(ADDRESSES.ID, -1) = -1 " +
                                "and ENVIRONMENT.id in (select distinct environment.id from ENVIRONMENT inner join ENVIRONMENT_DEVICES on ENVIRONMENT.id = ENVIRONMENT_DEVICES.ID_ENVIRONMENT inner join DEVICES on devices.id = ENVIRONMENT_DEVICES.ID_device where DEVICES.ENTRANCE_EXIT = " + (int)GateAccessType.Entrance + " or DEVICES.ENTRANCE_EXIT = " + (int)GateAccessType.Exit + ")";
                // Only the first flag passed to UpdateNodeAndAddressRelatedToEnvironment is true.
                if (bigQuery.GetEnvironmentsByQuery(sQuery, out environments))
                {
                    for (int i = 0; i < environments.Count; i++)
                        environments[i].UpdateNodeAndAddressRelatedToEnvironment(true, false, false, false);
                    // correctionDone stays false if the query fails or an exception is logged.
                    correctionDone = true;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "CheckEnvironmentAddresses", ex.Message);
            }
            return correctionDone;
        }

        /// <summary>
        /// Rebuilds environmentPresence, one tracker per environment with an entrance or exit
        /// device. Each tracker is linked to its areas' trackers. With Reload it recomputes who is
        /// inside from ACCESS_HISTORY; otherwise it restores the list stored in each environment's
        /// ListPresence address.
        /// </summary>
        private void CalculateInitialEnvironmentPresence(bool Reload)
        {
            SqlConnection sqlConnection = new SqlConnection();
            SqlCommand sqlCommand;
            SqlDataReader sqlReader = null;

            // The method blocks, polling every 500 ms until the server session reports a logged-in
            // user, so it must not run on a thread that has to stay responsive.
            try
            {
                while (!bigSrv3.IsUserLogged) Thread.Sleep(500);

                // Area trackers must exist before environments are built, because environment
                // trackers look up their parent areas in areaPresence.
                LoadAreasFromParent(-1);

                // The old table is cleared and then replaced by a new one.
                if (environmentPresence != null)
                    environmentPresence.Clear();

                environmentPresence = new Hashtable();

                //Se è un reload cerco per ogni room quali card sono state eventualmente inserite in Arrivo
                if (Reload)
                {
                    //Prendo le presenze globali
                    sqlConnection.ConnectionString = bigQuery.ConnectionString;
                    //Istanzio il command SQL generico
                    sqlCommand = new SqlCommand();
                    //Setto alcuni parametri del command
                    sqlCommand.Connection = sqlConnection;
                    // The following query returns one row per environment with an entrance or exit
                    // device. clientList joins, with '|', every card whose latest opened-entrance
                    // badge on an Entrance device has no matching Exit record or is newer than the
                    // latest one; STUFF strips the leading separator. Example: card 5 in at 10:00
                    // and out at 09:00 is inside, while card 7 in at 08:00 and out at 09:00 is
                    // not.
                    sqlCommand.CommandType = CommandType.Text;

                    //Apro la connessione
                    sqlConnection.Open();

                    //Setto la query
                    //Seleziono tutti gli environment in base agli accessi in entrata/uscita
                    sqlCommand.CommandText = "select custom_id, id, " +
                                             "       STUFF  ((select   '|' + CAST(in_client as VARCHAR(255))" +
                                             "                 from (SELECT ah_in.ID_CARD as in_client, ah_in.ID_ENVIRONMENT as in_environment, max(ah_in.TIMESTAMP) as in_lasttimestamp" +
                                             "                         FROM[ACCESS_HISTORY] as ah_in" +
                                             "                        inner join DEVICES as d_in on d_in.ID = ah_in.ID_DEVICE" +
                                             "                        where ah_in.event = " + ((int)AccessHistoryEvent.Badged).ToString() + " and ah_in.RESULT_EVENT = " + ((int)AccessHistoryResult.OpenedEntrance).ToString() +
                                             "                          and d_in.ENTRANCE_EXIT = " + ((int)GateAccessType.Entrance).ToString() +
                                             "                        group by ah_in.ID_CARD, ah_in.ID_ENVIRONMENT" +
                                             "                      ) as access_in" +
                                             "                 left join (SELECT ah_out.ID_CARD as out_client, ah_out.ID_ENVIRONMENT as out_environment, max(ah_out.TIMESTAMP) as out_lasttimestamp" +
                                             "                              FROM[ACCESS_HISTORY] as ah_out" +
                                             "                             inner join DEVICES as d_out on d_out.ID = ah_out.ID_DEVICE" +
                                             "                             where ah_out.event = " + ((int)AccessHistoryEvent.Badged).ToString() + " and ah_out.RESULT_EVENT = " + ((int)AccessHistoryResult.OpenedEntrance).ToString() +
                                             "                               and d_out.ENTRANCE_EXIT = " + ((int)GateAccessType.Exit).ToString() +
                                             "                             group by ah_out.ID_CARD, ah_out.ID_ENVIRONMENT" +
                                             "                       ) as access_out" +
                                             "                         on in_client = out_client and in_environment = out_environment" +
                                             "                where (isnull(out_client, -1) = -1 or in_lasttimestamp > out_lasttimestamp) and environment.id = in_environment" +
                                             "                  FOR XML PATH ('')), 1, 1, '') AS clientList" +
                                             "  from ENVIRONMENT" +
                                             " where id in (select distinct environment.id from ENVIRONMENT inner join ENVIRONMENT_DEVICES on ENVIRONMENT.id = ENVIRONMENT_DEVICES.ID_ENVIRONMENT inner join DEVICES on devices.id = ENVIRONMENT_DEVICES.ID_device where DEVICES.ENTRANCE_EXIT = " + ((int)GateAccessType.Entrance).ToString() + "  or DEVICES.ENTRANCE_EXIT = " + ((int)GateAccessType.Exit).ToString() + ")";

                    //Eseguo la query
                    sqlReader = sqlCommand.ExecuteReader();

                    //Se ci sno ROWS => andiamo avanti
                    if (sqlReader.HasRows)
                    {
                        // Each row becomes one environment tracker keyed by the environment's
                        // database id.
                        while (sqlReader.Read())
                        {
                            // The tracker gets the environment's custom id and database id. The
                            // final true marks it as an environment tracker, whereas area trackers
                            // in LoadAreasFromParent pass false.
                            EnvironmentsAreasTrackPresence eatp = new EnvironmentsAreasTrackPresence(ref bigSrv3, Convert.ToInt32(sqlReader["custom_id"].ToString()), Convert.ToInt32(sqlReader["id"].ToString()), true);
                            // Environment IDs assigned to several areas get every one of those
                            // area trackers as parents.
                            List<int> assignedAreas = bigQuery.GetAreaIDsByIDEnvironment(Convert.ToInt32(sqlReader["id"].ToString()));
                            for (int i = 0; i < assignedAreas.Count; i++)
                                eatp.addParentArea((EnvironmentsAreasTrackPresence)areaPresence[assignedAreas[i]]);
                            // An environment with no one inside yields a NULL clientList, so the
                            // split is skipped.
                            if (!DBNull.Value.Equals(sqlReader["clientList"]))
                            {
                                // The reload path splits on '|', matching the separator built into
                                // the SQL above.
                                string[] clientInside = sqlReader["clientList"].ToString().Split(new char[] { '|' });
                                for (int i = 0; i < clientInside.Length; i++)
                                    eatp.addInside(Convert.ToInt32(clientInside[i]), false);
                            }
                            // Only the reload path calls sendInfo here, after every inside card
                            // has been added.
                            eatp.sendInfo();
                            environmentPresence.Add(Convert.ToInt32(sqlReader["id"].ToString()), eatp);
                        }
                    }
                }
                else //Non è un reload carico tutti gli indirizzi
                {
                    // Without Reload, the same set of environments is loaded through the query
                    // helper, and presence comes from each environment's stored ListPresence
                    // value.
                    List<BIGEnvironmentDB> environments;
                    if (bigQuery.GetEnvironmentsByWhereClause(" ENVIRONMENT.id in " +
                                                              " (select distinct environment.id from ENVIRONMENT inner join ENVIRONMENT_DEVICES on ENVIRONMENT.id = ENVIRONMENT_DEVICES.ID_ENVIRONMENT inner join DEVICES on devices.id = ENVIRONMENT_DEVICES.ID_Device where DEVICES.ENTRANCE_EXIT = " + ((int)GateAccessType.Entrance).ToString() + " or DEVICES.ENTRANCE_EXIT = " + ((int)GateAccessType.Exit).ToString() + ")",
                                                              out environments))
                    {
                        for (int i = 0; i < environments.Count; i++)
                        {
                            EnvironmentsAreasTrackPresence eatp = new EnvironmentsAreasTrackPresence(ref bigSrv3, environments[i].CustomID, environments[i].ID, true);
                            List<int> assignedAreas = bigQuery.GetAreaIDsByIDEnvironment(Convert.ToInt32(environments[i].ID));
                            for (int j = 0; j < assignedAreas.Count; j++)
                                eatp.addParentArea((EnvironmentsAreasTrackPresence)areaPresence[assignedAreas[j]]);

                            BIGAddressDB ad = null;
                            // Looks up the environment's ListPresence address. If none exists, ad
                            // stays null and the tracker starts empty.
                            bigQuery.GetAddressByInstanceGUIDAndAddress(BIG.Static.BIG.GetEnvironmentAddressFromCustomIDName(environments[i].CustomID, "ListPresence"), "11111111-1111-1111-1111-111111111111", out ad);
                            if (ad != null)
                            {
                                // Stored values are comma-separated, unlike the '|' list in the
                                // reload path. Empty pieces, such as those from an empty value or
                                // a trailing comma, are skipped.
                                string[] clientInside = ad.LastValue.Split(new char[] { ',' });
                                for (int j = 0; j < clientInside.Length; j++)
                                    if (clientInside[j] != "")
                                        eatp.addInside(Convert.ToInt32(clientInside[j]), false);
                            }
                            // This branch does not call sendInfo.
                            environmentPresence.Add(environments[i].ID, eatp);
                        }
                    }
                }



                //We close the connection
                sqlConnection.Close();

                // The connection is closed here; in the non-reload path it was never opened.
                return;
            }
            catch (Exception ex)
            {
                if (bigLogger != null) bigLogger.Log(99, GetType().Name, "CalculateAreaEnvironmentPresence, exception: ", ex.Message);
                return;
            }
            finally
            {
                #region Close Locally
                // The finally block releases the reader and connection on every path, including
                // exceptions.
                if ((sqlReader != null) && (!sqlReader.IsClosed)) sqlReader.Close();
                if (sqlConnection != null && sqlConnection.State != ConnectionState.Closed) sqlConnection.Close();
                #endregion Close Locally
            }
        }

        /// <summary>
        /// Toggles the presence of each card in an underscore-separated list for one environment,
        /// then sends the tracker's info once. Example: "5_9_" removes 5 if it is inside and adds
        /// it otherwise, does the same for 9, and skips the trailing empty piece.
        /// </summary>
        public void CalculateEnvironmentPresenceForEnvironment(int IDEnvironment, string IDCardToAddRemove)
        {
            try
            {
                // The same string carries both arrivals and departures; the current state of each
                // card decides which one applies.
                string[] clientToAdd = IDCardToAddRemove.Split(new char[] { '_' });
                for (int i = 0; i < clientToAdd.Length; i++)
                {
                    if (clientToAdd[i] != "")
                    {
                        // If IDEnvironment has no tracker, the Hashtable indexer returns null and
                        // the resulting exception is logged by the catch.
                        if (((EnvironmentsAreasTrackPresence)(environmentPresence[IDEnvironment])).listInside.Contains(Convert.ToInt32(clientToAdd[i])))
                            ((EnvironmentsAreasTrackPresence)(environmentPresence[IDEnvironment])).removeInside(Convert.ToInt32(clientToAdd[i]), false);
                        else
                            ((EnvironmentsAreasTrackPresence)(environmentPresence[IDEnvironment])).addInside(Convert.ToInt32(clientToAdd[i]), false);
                    }
                }

                ((EnvironmentsAreasTrackPresence)(environmentPresence[IDEnvironment])).sendInfo();
            }
            catch (Exception excp)
            {
                if (bigLogger != null) bigLogger.Log(99, GetType().Name, "CalculateAreaEnvironmentPresence, exception: ", excp.Message);
            }
        }

        /// <summary>
        /// Builds the area tracker tree depth-first, starting from the areas whose parent matches
        /// parentAreaID. A NULL PARENT_AREA counts as -1, so -1 loads the roots.
        /// </summary>
        private void LoadAreasFromParent(int parentAreaID)
        {
            if (areaPresence == null)
                areaPresence = new Hashtable();

            List<BIGAreaDB> areas;
            // Example: area 3 with PARENT_AREA NULL is loaded at -1; area 8 with PARENT_AREA 3 is
            // loaded in the recursive call for 3.
            bigQuery.GetAreasByWhereClause(" isnull([PARENT_AREA],-1) = " + parentAreaID, out areas, false);
            for (int i = 0; i < areas.Count; i++)
            {
                EnvironmentsAreasTrackPresence eatp = new EnvironmentsAreasTrackPresence(ref bigSrv3, areas[i].CustomID, areas[i].ID, false);
                // A parent's tracker is always stored before its children are loaded, so this
                // lookup finds it. Root areas have no key -1 and get no parent.
                if (areaPresence.ContainsKey(parentAreaID))
                    eatp.addParentArea((EnvironmentsAreasTrackPresence)areaPresence[parentAreaID]);
                areaPresence.Add(areas[i].ID, eatp);
                // Recurses into the new area's own children after storing it.
                LoadAreasFromParent(areas[i].ID);
            }
        }
        #endregion Calculate Environment Presence

        #region Handlers
        #region Timer AutoCheckOut
        /// <summary>
        /// Once per minute, drops cached reservations no longer eligible for auto check-out and
        /// checks out those whose departure date has passed.
        /// </summary>
        private void TimerAutoCheckOut_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Disabling the timer at entry prevents overlapping ticks while the list is processed;
            // the finally block re-enables it.
            timerAutoCheckOut.Enabled = false;
            bool resDeleted = false;

            try
            {
                // Several ticks in the same clock minute produce a single pass.
                if (lastMinuteAutocheckOutRun != DateTime.Now.Minute)
                {
                    int index = 0;

                    lock (reservationWithAutoCheckOut)
                    {
                        // The loop advances index manually because RemoveAt shifts later entries
                        // down.
                        while (index < reservationWithAutoCheckOut.Count)
                        {
                            resDeleted = false;
                            //Remove it from the list if it isn't in check-in or in booked before check-out state
                            if (reservationWithAutoCheckOut[index].State != ReservationState.CheckIn && reservationWithAutoCheckOut[index].State != ReservationState.BookedBeforeCheckOut && reservationWithAutoCheckOut[index].IDEnvironment >= 0)
                            {
                                reservationWithAutoCheckOut.RemoveAt(index);
                                resDeleted = true;
                            }

                            //Check to see if the checkout wasn't executed
                            if (!resDeleted && reservationWithAutoCheckOut[index].DepartureDate < DateTime.Now)
                            {
                                // The reservation is copied to a local because
                                // AccessControl_CheckOut takes it by ref.
                                SelraLio reservation = reservationWithAutoCheckOut[index];
                                // When runningAsBIG, false is passed for the room-occupied
                                // argument. Otherwise the result of SomeoneInRoomMelveto for the
                                // reservation's environment is passed.
                                if (runningAsBIG)
                                    bigQuery.AccessControl_CheckOut(ref bigSrv3, "", "", ref reservation, false);
                                else
                                    bigQuery.AccessControl_CheckOut(ref bigSrv3, "", "", ref reservation, bigQuery.SomeoneInRoomMelveto(ref bigSrv3, reservationWithAutoCheckOut[index].IDEnvironment));

                                long dtoc;
                                // Announces the executed check-out with a payload of reservation,
                                // environment and customer id joined by '_', for example
                                // "42_7_15".
                                bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_RESERVATION_AUTOCHECKOUT_EXECUTED", reservation.ID + "_" + reservation.IDEnvironment + "_" + reservation.IDCustomer, 0, "XML", out dtoc, Priority.prLow, "");
                                // The entry leaves the cache after the check-out attempt, whatever
                                // the check-out call returned.
                                reservationWithAutoCheckOut.RemoveAt(index);
                            }
                            else //Next one (WARNING if one is removed we don't increment!)
                                index++;
                        }
                    }
                    // The pass is recorded only after the loop finishes, so a pass that throws is
                    // retried on a later tick in the same minute.
                    lastMinuteAutocheckOutRun = DateTime.Now.Minute;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "TimerAutoCheckOut_Elapsed", ex.Message);
            }
            finally
            {
                // Runs even after an exception, so the timer always resumes ticking.
                timerAutoCheckOut.Enabled = true;
            }
        }
        #endregion Timer AutoCheckOut

        #region Timer AutoCheckIn
        /// <summary>
        /// Once per minute, checks in reservations whose arrival date has passed and whose room has
        /// no checked-in reservation. When runningAsBIG, it also grants access for printed cards
        /// whose validity has started.
        /// </summary>
        private void TimerAutoCheckIn_Elapsed(object sender, ElapsedEventArgs e)
        {
            timerAutoCheckIn.Enabled = false;
            bool resDeleted = false;

            try
            {
                // Uses its own minute marker, separate from the check-out handler.
                if (lastMinuteAutocheckInRun != DateTime.Now.Minute)
                {
                    int index = 0;
                    lock (reservationWithAutoCheckIn) //Prendo il lock sulla lista vista da tutti i threads
                    {
                        while (index < reservationWithAutoCheckIn.Count)
                        {
                            resDeleted = false;
                            //Remove it from the list if it isn't in booked before check-in state
                            if (reservationWithAutoCheckIn[index].State != ReservationState.BookedBeforeCheckIn)
                            {
                                reservationWithAutoCheckIn.RemoveAt(index);
                                resDeleted = true;
                            }
                            //Check to see if the checkin wasn't executed
                            if (!resDeleted && reservationWithAutoCheckIn[index].ArrivalDate < DateTime.Now)
                            {
                                //Procedo con l'operazione di check-in
                                bigLogger.Log(99, "Executing auto check-in on reservation " + reservationWithAutoCheckIn[index].ID);

                                int i = 0;
                                SelraLio reservation = reservationWithAutoCheckIn[index];

                                //Check if the target room is occupied
                                if (Convert.ToInt32(bigQuery.GetScalarRequestValue("COUNT(ID)", "ENVIRONMENT_CUSTOMERS", "STATE='" + EnumToString.ReservationStateAsString(ReservationState.CheckIn) + "' AND ID_ENVIRONMENT=" + reservation.IDEnvironment)) > 0)
                                {
                                    // An occupied room leaves the reservation in the list, so it
                                    // is retried on the next pass.
                                    bigLogger.Log(99, "Auto check-in on reservation " + reservation.ID + " not executed: the room is already in check-in!");
                                    index++;
                                    continue;
                                }

                                ManufacturerSystem ms;
                                // The refresh notification is sent only when the check-in call
                                // reports success.
                                if (bigQuery.AccessControl_CheckIn(ref bigSrv3, "", "", reservation.ID, false, out i, out ms, false, runningAsBIG))
                                {
                                    long dtoc;
                                    bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_RESERVATION_AUTOCHECKIN_EXECUTED", reservation.ID + "_" + reservation.IDEnvironment + "_" + reservation.IDCustomer, 0, "XML", out dtoc, Priority.prLow, "");
                                }

                                // The reservation leaves the cache after one attempt, whether or
                                // not the check-in succeeded.
                                reservationWithAutoCheckIn.RemoveAt(index);
                                bigLogger.Log(99, "Auto check-in on reservation " + reservation.ID + " executed!");
                            }
                            else //Next one (WARNING if one is removed we don't increment!)
                                index++;
                        }
                    }

                    //Check autocheckin on cards only if running as BIG
                    if (runningAsBIG)
                    {
                        //Cards autocheckin
                        List<string> CFsAdded = new List<string>();
                        // CFsAdded is created once per pass and filled by AccessControl_AddAccess
                        // through its ref parameter.
                        lock (cardsWithAutoCheckIn) //Prendo il lock sulla lista vista da tutti i threads
                        {
                            index = 0;
                            while (index < cardsWithAutoCheckIn.Count)
                            {
                                resDeleted = false;
                                bool addedSomething = false;
                                //Remove it from the list if it isn't in Printed state
                                if (cardsWithAutoCheckIn[index].State != CardState.Printed)
                                {
                                    cardsWithAutoCheckIn.RemoveAt(index);
                                    resDeleted = true;
                                }

                                //Check to see if the autocheckin wasn't executed
                                if (!resDeleted && cardsWithAutoCheckIn[index].ValidFromDate < DateTime.Now)
                                {
                                    //Procedo con l'operazione di autocheckin
                                    bigLogger.Log(99, "-- Execute autocheckin for card " + cardsWithAutoCheckIn[index].CardNumber);
                                    // A card is handled once its ValidFromDate is in the past.
                                    BIGCardDB card = cardsWithAutoCheckIn[index];
                                    List<BIGCardEnvironmentDB> cardsEnv;
                                    // Access is added for each card-environment link whose IsValid
                                    // is true; invalid links are skipped.
                                    if (bigQuery.GetCardEnvironmentByIDCard(card.ID, out cardsEnv))
                                    {
                                        for (int i = 0; i < cardsEnv.Count; i++)
                                        {
                                            if (cardsEnv[i].IsValid)
                                            {
                                                // The card object and the CFsAdded list are passed
                                                // into each add.
                                                bigQuery.AccessControl_AddAccess("system", "", false, cardsEnv[i], card, ref CFsAdded, false, true);
                                                card.BusWritten = false;
                                                addedSomething = true;
                                            }
                                        }
                                    }
                                    // BusWritten and SaveChanges are applied only if at least one
                                    // access was added, and the card's customer-staff record is
                                    // then moved to Checkin.
                                    if (addedSomething)
                                    {
                                        card.BusWritten = true;
                                        card.SaveChanges("system");

                                        BIGCustomerStaffDB cStaffs;
                                        if (bigQuery.GetCustomerStaffByID(card.IDCustomer, out cStaffs, false))
                                        {
                                            cStaffs.State = CustomerStaffState.Checkin;
                                            cStaffs.SaveChanges("system");
                                        }
                                    }

                                    long dtoc;
                                    // The customer data-updated notification is sent for each
                                    // processed card, even when no access was added.
                                    bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage("system", bigSrv3.MachineName, true, card.IDCustomer, false, 0, true, card.ID), index * 10, "XML", out dtoc, Priority.prLow, "");

                                    // Each collected entry is sent under two notification names.
                                    for (int i = 0; i < CFsAdded.Count; i++)
                                    {
                                        bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", CFsAdded[i], i * 10, "STRING", out dtoc, Priority.prLow, "");
                                        bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_OTHER_FAILEDOPERATION_INSERTED", CFsAdded[i], i * 10, "STRING", out dtoc, Priority.prLow, "");
                                    }

                                    // The card leaves the cache after processing, whatever the
                                    // outcome of the adds.
                                    cardsWithAutoCheckIn.RemoveAt(index);
                                }
                                else //Next one (WARNING if one is removed we don't increment!)
                                    index++;
                            }
                        }
                    }

                    // Recorded after both the reservation pass and the card pass, so the next pass
                    // happens in a later minute.
                    lastMinuteAutocheckInRun = DateTime.Now.Minute;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "TimerAutoCheckIn_Elapsed", ex.Message);
            }
            finally
            {
                // Re-enables the timer on every exit path, including exceptions.
                timerAutoCheckIn.Enabled = true;
            }
        }
        #endregion Timer AutoCheckIn
        #endregion Handlers
    }
}
