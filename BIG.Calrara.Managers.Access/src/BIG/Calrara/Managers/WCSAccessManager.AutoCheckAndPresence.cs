/*
 * Keeps the access manager's background jobs and in-memory state: a daily timer for expiring-card
 * notices, the running QR-code scanners, lists of reservations and cards awaiting automatic
 * check-in or check-out, and presence trackers for areas and environments. The reservation lists
 * are loaded from the database once and then kept current by the AddRemove methods, which lock the
 * same list objects the timer handlers lock while walking them. Each handler runs at most one pass
 * per clock minute, acts on reservations whose arrival or departure time has passed, publishes an
 * event through bigSrv3 and drops them from the list. Presence is built by loading the area tree
 * recursively first, then creating one tracker per environment with entrance or exit devices,
 * linked to its areas and seeded with the cards currently inside.
 */
using BIG;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Calrara.Managers.AcccessManager.Models;
using BIG.Shared.Classes;
using BIG.Static;
using BIGServer3;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using System.Timers;
using Enum = BIG.Static.Enum;

namespace BIG.Calrara.Managers
{
    public partial class WCSAccessManager
    {
        #region Public Methods

        /// <summary>
        /// Effettua un reload della configurazione dei tags da inviare nel caso siano in scadenza
        /// </summary>
        public void ReloadConfigurationTimerSendNotificationExpiringTags()
        {
            try
            {
                // Reads the enable flag from SETTINGS with false as its default, so notifications
                // stay off unless the setting says otherwise; when off, only an existing timer is
                // stopped.
                if (Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { },
                    "NAME", "AccessManager_SendNotificaionExpiringCardEnable",
                    "VALUE", false, true))
                {
                    // The timer and its Elapsed subscription are created once and reused, so
                    // repeated reloads do not stack handlers.
                    if (this.timerSendNotificationExpiringTags == null)
                    {
                        this.timerSendNotificationExpiringTags = new System.Timers.Timer();
                        this.timerSendNotificationExpiringTags.Elapsed += TimerSendNotificationExpiringCard_Elapsed;
                    }

                    // Stopping before the new interval is set discards the countdown from the
                    // previous schedule; Start below begins counting from now.
                    this.timerSendNotificationExpiringTags.Stop();

                    // Check time is read as "HH:mm", with "09:30" as the default.
                    string hourToCheck = Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { },
                    "NAME", "AccessManager_SendNotificaionExpiringCardCheckTime",
                    "VALUE", "09:30", true);

                    // Today's date plus the configured hour and minute; a value without ':' or
                    // with non-numeric parts throws, the catch logs it, and the timer stays
                    // stopped from the step above.
                    DateTime nextFire = DateTime.Now.Date + new TimeSpan(Convert.ToInt32(hourToCheck.Split(':')[0]), Convert.ToInt32(hourToCheck.Split(':')[1]), 0);

                    // Once today's time has passed, the target moves to tomorrow at the same time,
                    // e.g. setting "09:30" read at 10:00 gives tomorrow 09:30.
                    if (nextFire < DateTime.Now)
                        nextFire = DateTime.Now.Date.AddDays(1) + new TimeSpan(Convert.ToInt32(hourToCheck.Split(':')[0]), Convert.ToInt32(hourToCheck.Split(':')[1]), 0);

                    this.bigLogger.Log(Priority.prLow, "ReloadConfigurationTimerSendNotificationExpiringTags: next datetime to check expiring cards is " + nextFire.ToString());

                    // Milliseconds from now to the target; in the 10:00 example that is 23.5
                    // hours, 84,600,000 ms.
                    this.timerSendNotificationExpiringTags.Interval = nextFire.Subtract(DateTime.Now).TotalSeconds * 1000;
                    this.timerSendNotificationExpiringTags.Start();
                }
                else if (this.timerSendNotificationExpiringTags != null)
                {
                    // With the setting off, the timer is only stopped and the instance kept, so a
                    // later reload can restart it.
                    this.timerSendNotificationExpiringTags.Stop();
                }
            }
            catch (Exception ex)
            {
                this.bigLogger.Log(Priority.prErrorSync, this.GetType().Name, "ReloadConfigurationTimerSendNotificationExpiringTags", ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the running QR-code scanners from the database, so a repeat call replaces the
        /// devices already running rather than adding to them.
        /// </summary>
        public void LoadAccessesWithQRCode()
        {
            List<BIGDeviceDB> lst = null;
            try
            {
                if (qrCodeScannerDevice == null)
                    qrCodeScannerDevice = new List<QRCodeScannerDevice>();

                // The list is locked so other threads using it never see it half rebuilt.
                lock (qrCodeScannerDevice)
                {
                    // Each old scanner gets Destroy before Clear drops its reference.
                    foreach (QRCodeScannerDevice ts in qrCodeScannerDevice)
                        ts.Destroy();

                    qrCodeScannerDevice.Clear();

                    // Selects Lyra devices with a non-empty physical address whose known-device
                    // type is described as 'QRCodeScanner'; if the query fails, the list stays
                    // empty.
                    if (bigQuery.GetDevicesByManufacturerSystemAndWhere(Enum.ManufacturerSystem.wcsLyra, "[PHYSICAL_ADDRESS] <> '' AND [ID_MELVETO_DEVICE] = (SELECT ID FROM [KNOWN_DEVICES] WHERE DEVICE_DESCRIPTION = 'QRCodeScanner')", out lst))
                    {
                        foreach (BIGDeviceDB dr in lst)
                        {
                            // Each scanner starts scanning before it joins the list.
                            QRCodeScannerDevice ts = new QRCodeScannerDevice(dr, ref bigSrv3, ref bigLogger, ref bigQuery);
                            ts.StartScan();
                            qrCodeScannerDevice.Add(ts);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(Priority.prErrorAsync, GetType().Name, "LoadAccessesWithQRCode", ex.Message);
            }
        }

        /// <summary>
        /// Fills the auto check-out list with AUTOCHECKOUT reservations that are either checked in
        /// or booked with no environment (ID_ENVIRONMENT null or -1). The out parameter replaces
        /// the list object; if the query throws, the timer is not enabled.
        /// </summary>
        private void LoadReservationWithAutocheckOut()
        {
            try
            {
                bigQuery.GetReservationByWhereClause(
                    " ((ENVIRONMENT_CUSTOMERS.STATE = '" + EnumToString.ReservationStateAsString(Enum.ReservationState.rsCheckIn) + "') or (ENVIRONMENT_CUSTOMERS.STATE = '" + EnumToString.ReservationStateAsString(Enum.ReservationState.rsBooked) + "' and isnull(ENVIRONMENT_CUSTOMERS.[ID_ENVIRONMENT], -1) = -1)) and AUTOCHECKOUT = 1",
                    out reservationWithAutoCheckOut);
                // The timer is enabled even when no reservation matched.
                timerAutoCheckOut.Enabled = true;
            }
            catch (Exception ex)
            {
                bigLogger.Log(Priority.prErrorAsync, GetType().Name, "LoadReservationWithAutocheckOut", ex.Message);
            }
        }

        /// <summary>
        /// Syncs one reservation into the auto check-out list: AddRemoveUpdate 1 adds or refreshes
        /// it, 2 removes it, 3 removes it and re-adds it only while AutoCheckOut is still set; any
        /// other value changes nothing. The reservation is re-read from the database first, and if
        /// that read fails nothing happens, not even a removal.
        /// </summary>
        public void AddRemoveReservationWithAutocheckOut(int IDReservation, int AddRemoveUpdate)
        {
            SelraLio reservation = null;
            try
            {
                if (bigQuery.GetReservationByID(IDReservation, out reservation))
                {
                    // Same lock the check-out handler takes while walking the list, so entries do
                    // not change mid-pass.
                    lock (reservationWithAutoCheckOut)
                    {
                        // -1 when the reservation is not in the list yet.
                        int index = reservationWithAutoCheckOut.FindIndex(res => res.ID == IDReservation);
                        switch (AddRemoveUpdate)
                        {
                            case 1:// add/update
                                // Replacing an existing entry with the freshly read copy keeps one
                                // entry per reservation ID.
                                if (index < 0)
                                    reservationWithAutoCheckOut.Add(reservation);
                                else
                                    reservationWithAutoCheckOut[index] = reservation;
                                if (!timerAutoCheckOut.Enabled)
                                    timerAutoCheckOut.Start();
                                break;

                            case 2:// remove
                                if (index >= 0)
                                    reservationWithAutoCheckOut.RemoveAt(index);
                                // The timer stops once the list is empty; a later add or re-add
                                // starts it again.
                                if (reservationWithAutoCheckOut.Count == 0)
                                    timerAutoCheckOut.Stop();
                                break;

                            case 3:// remove make add
                                if (index >= 0)
                                    reservationWithAutoCheckOut.RemoveAt(index);
                                // A reservation whose flag was cleared drops out here, while one
                                // still flagged comes back as its updated copy.
                                if (reservation.AutoCheckOut)
                                    reservationWithAutoCheckOut.Add(reservation);
                                if (!timerAutoCheckOut.Enabled)
                                    timerAutoCheckOut.Start();
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(Priority.prErrorAsync, GetType().Name, "AddRemoveReservationWithAutocheckOut", ex.Message);
            }
        }

        /// <summary>
        /// Checks out reservations whose departure time has passed. The timer is disabled for the
        /// pass so a slow pass is not overlapped by the next tick, and finally re-enables it even
        /// after an error.
        /// </summary>
        private void TimerAutoCheckOut_Elapsed(object sender, ElapsedEventArgs e)
        {
            timerAutoCheckOut.Enabled = false;
            bool remove = false;

            try
            {
                // At most one pass per clock minute: ticks at 10:15:05 and 10:15:35 both read
                // minute 15, so the second finds lastMinuteAutocheckOutRun already 15 and does
                // nothing.
                if (lastMinuteAutocheckOutRun != DateTime.Now.Minute)
                {
                    int i = 0;

                    lock (reservationWithAutoCheckOut)
                    {
                        // A while loop with a manual index, because entries are removed during the
                        // walk and the next entry then slides into position i.
                        while (i < reservationWithAutoCheckOut.Count)
                        {
                            remove = false;

                            // Drops reservations that have an environment and have left both the
                            // checked-in and the booked state.
                            if (reservationWithAutoCheckOut[i].State != Enum.ReservationState.rsCheckIn && reservationWithAutoCheckOut[i].State != Enum.ReservationState.rsBooked && reservationWithAutoCheckOut[i].IDEnvironment >= 0)
                            {
                                reservationWithAutoCheckOut.RemoveAt(i);
                                remove = true;
                            }

                            // The remove test short-circuits, so position i is not read again
                            // after a removal.
                            if (!remove && reservationWithAutoCheckOut[i].DepartureDate < DateTime.Now)
                            {
                                SelraLio res = reservationWithAutoCheckOut[i];

                                // The check-out is told whether someone is still in the
                                // reservation's environment.
                                bigQuery.AccessControl_CheckOut(ref bigSrv3, "", "", res, bigQuery.SomeoneInRoom(ref bigSrv3, reservationWithAutoCheckOut[i].IDEnvironment));
                                long msgID;
                                // The event payload is "reservationID_environmentID_customerID",
                                // e.g. reservation 42 in environment 7 for customer 15 gives
                                // "42_7_15".
                                string msg = res.ID.ToString() + "_" + res.IDEnvironment.ToString() + "_" + res.IDCustomer.ToString();
                                bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_RESERVATION_AUTOCHECKOUT_EXECUTED", msg, 0, "XML", out msgID, BIGServer3.Priority.prLow);

                                // Removed after the check-out call whatever its outcome; i is not
                                // advanced because the next entry now sits at i.
                                reservationWithAutoCheckOut.RemoveAt(i);
                            }
                            else
                                i++;
                        }
                    }

                    // Set only after a completed pass; an exception skips it, so the next tick in
                    // the same minute tries again.
                    lastMinuteAutocheckOutRun = DateTime.Now.Minute;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(Priority.prErrorAsync, GetType().Name, "TimerAutoCheckOut_Elapsed", ex.Message);
            }
            finally
            {
                timerAutoCheckOut.Enabled = true;
            }
        }

        /// <summary>
        /// Fills the auto check-in list with reservations in the in-check-in state that have
        /// AUTOCHECKIN set. As with check-out, the out parameter replaces the list and the timer is
        /// enabled even when nothing matched.
        /// </summary>
        private void LoadReservationWithAutocheckIn()
        {
            try
            {
                bigQuery.GetReservationByWhereClause(" (ENVIRONMENT_CUSTOMERS.STATE = '" + EnumToString.ReservationStateAsString(Enum.ReservationState.rsInCheckIn) +
                    "'  and AUTOCHECKIN = 1)", out reservationWithAutoCheckIn);
                timerAutoCheckIn.Enabled = true;
            }
            catch (Exception ex)
            {
                bigLogger.Log(Priority.prErrorAsync, GetType().Name, "LoadReservationWithAutocheckIn", ex.Message);
            }
        }

        /// <summary>
        /// Same 1/2/3 codes as the check-out variant, applied to the auto check-in list and timer;
        /// a reservation that cannot be read from the database leaves the list untouched.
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
                        int index = reservationWithAutoCheckIn.FindIndex(res => res.ID == IDReservation);
                        switch (AddRemoveUpdate)
                        {
                            case 1:// add
                                if (index < 0)
                                    reservationWithAutoCheckIn.Add(reservation);
                                else
                                    reservationWithAutoCheckIn[index] = reservation;
                                if (!timerAutoCheckIn.Enabled)
                                    timerAutoCheckIn.Start();
                                break;

                            case 2:// remove
                                if (index >= 0)
                                    reservationWithAutoCheckIn.RemoveAt(index);
                                if (reservationWithAutoCheckIn.Count == 0)
                                    timerAutoCheckIn.Stop();
                                break;

                            case 3:// remove make add
                                if (index >= 0)
                                    reservationWithAutoCheckIn.RemoveAt(index);
                                // Re-added only while AutoCheckIn is still set, so clearing the
                                // flag takes the reservation out.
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
                bigLogger.Log(Priority.prErrorAsync, GetType().Name, "AddRemoveReservationWithAutocheckOut", ex.Message);
            }
        }

        /// <summary>
        /// Method to Add/Remove/Update cards with CheckIn option
        /// </summary>
        public void AddRemoveCardWithAutocheckIn(int IDCard, int AddRemoveUpdate)
        {
            // Cards use the same 1/2/3 codes and share the auto check-in timer with reservations;
            // a card that cannot be read by ID leaves the list untouched.
            try
            {
                BIGCardDB card = null;

                if (bigQuery.GetCardByIDCard(IDCard, out card))
                {
                    lock (cardsWithAutoCheckIn)
                    {
                        int index = cardsWithAutoCheckIn.FindIndex(c => c.ID == IDCard);
                        switch (AddRemoveUpdate)
                        {
                            case 1:// add
                                if (index < 0)
                                    cardsWithAutoCheckIn.Add(card);
                                else
                                    cardsWithAutoCheckIn[index] = card;
                                if (!timerAutoCheckIn.Enabled)
                                    timerAutoCheckIn.Start();
                                break;

                            case 2:// remove
                                if (index >= 0)
                                    cardsWithAutoCheckIn.RemoveAt(index);
                                // Because cards and reservations share this timer, it stops only
                                // when both lists are empty.
                                if (cardsWithAutoCheckIn.Count == 0 && reservationWithAutoCheckIn.Count == 0)
                                    timerAutoCheckIn.Stop();
                                break;

                            case 3:// remove make add
                                if (index >= 0)
                                    cardsWithAutoCheckIn.RemoveAt(index);
                                // Re-added only while CardAutoCheckIn is still set.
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
                bigLogger.Log(Priority.prErrorAsync, GetType().Name, "AddRemoveCardWithAutocheckIn", ex.Message);
            }
        }

        /// <summary>
        /// Checks in reservations whose arrival time has passed. It uses the same disable and
        /// re-enable steps, the same once-per-minute guard and the same manual-index walk as the
        /// check-out handler.
        /// </summary>
        private void TimerAutoCheckIn_Elapsed(object sender, ElapsedEventArgs e)
        {
            timerAutoCheckIn.Enabled = false;
            bool remove = false;

            try
            {
                if (lastMinuteAutocheckInRun != DateTime.Now.Minute)
                {
                    int i = 0;

                    lock (reservationWithAutoCheckIn)
                    {
                        while (i < reservationWithAutoCheckIn.Count)
                        {
                            remove = false;

                            // Anything no longer in the in-check-in state is dropped without
                            // action.
                            if (reservationWithAutoCheckIn[i].State != Enum.ReservationState.rsInCheckIn)
                            {
                                reservationWithAutoCheckIn.RemoveAt(i);
                                remove = true;
                            }

                            if (!remove && reservationWithAutoCheckIn[i].ArrivalDate < DateTime.Now)
                            {
                                bigLogger.Log(Priority.prErrorSync, "Executing auto check-in on reservation " + reservationWithAutoCheckIn[i].ID.ToString());

                                int PersonProfile = 0;

                                SelraLio res = reservationWithAutoCheckIn[i];

                                // Counts checked-in ENVIRONMENT_CUSTOMERS rows for the same
                                // environment; any such row means the room is already occupied.
                                if (Convert.ToInt32(bigQuery.GetScalarRequestValue("COUNT(ID)", "ENVIRONMENT_CUSTOMERS", "STATE='"
                                    + EnumToString.ReservationStateAsString(Enum.ReservationState.rsCheckIn) + "' AND ID_ENVIRONMENT=" + res.IDEnvironment.ToString())) > 0)
                                {
                                    bigLogger.Log(Priority.prErrorSync, "Auto check-in on reservation " + res.ID.ToString() + " not executed: the room is already in check-in!");
                                    // The reservation stays in the list and is tried again on
                                    // later passes until the room is free or its state changes.
                                    i++;
                                }
                                else
                                {
                                    Enum.ManufacturerSystem ms = default(Enum.ManufacturerSystem);
                                    // The event is published only when the check-in call reports
                                    // success.
                                    if (bigQuery.AccessControl_CheckIn(ref bigSrv3, "", "", res.ID, false, out PersonProfile, out ms, false))
                                    {
                                        long msgID;
                                        string msg = res.ID.ToString() + "_" + res.IDEnvironment.ToString() + "_" + res.IDCustomer.ToString();
                                        bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_RESERVATION_AUTOCHECKIN_EXECUTED", msg, 0, "XML", out msgID, BIGServer3.Priority.prLow);
                                    }

                                    // Removed whether or not the check-in succeeded, so this timer
                                    // does not retry a failed check-in.
                                    reservationWithAutoCheckIn.RemoveAt(i);

                                    bigLogger.Log(Priority.prErrorSync, "Auto check-in on reservation " + res.ID.ToString() + " executed!");
                                }
                            }
                            else
                                i++;
                        }
                    }

                    // As in the check-out handler, an exception skips this update, so the same
                    // minute can run again.
                    lastMinuteAutocheckInRun = DateTime.Now.Minute;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(Priority.prErrorAsync, GetType().Name, "TimerAutoCheckIn_Elapsed", ex.Message);
            }
            finally
            {
                timerAutoCheckIn.Enabled = true;
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Finds environments that have a device with ENTRANCE_EXIT set to parent or child but no
        /// ADDRESSES row named 'env/&lt;CUSTOM_ID&gt;/ListPresence' (custom ID 105 gives
        /// 'env/105/ListPresence'). It calls UpdateNodeAndAddressRelatedToEnvironment on each with
        /// only its first flag set. Returns true when the query succeeded, including when nothing
        /// was missing, and false when it failed or threw.
        /// </summary>
        private bool CheckAreaEnvironmentAddresses()
        {
            bool res = false;
            try
            {
                List<BIGEnvironmentDB> lst = null;
                if (bigQuery.GetEnvironmentsByQuery(@"select ENVIRONMENT.*, ADDRESSES.ID from ENVIRONMENT 
 left join ADDRESSES on addresses.ADDRESS = 'env/' + Cast(ENVIRONMENT.CUSTOM_ID as nvarchar) + '/ListPresence' 
 where isnull(ADDRESSES.ID, -1) = -1 and ENVIRONMENT.id in
 (select distinct environment.id from 
ENVIRONMENT 
inner join ENVIRONMENT_DEVICES on ENVIRONMENT.id = ENVIRONMENT_DEVICES.ID_ENVIRONMENT
inner join DEVICES on devices.id = ENVIRONMENT_DEVICES.ID_device
where DEVICES.ENTRANCE_EXIT = " + ((int)Enum.DeviceEntranceExit.ParentDevice).ToString() + @"
or DEVICES.ENTRANCE_EXIT = " + ((int)Enum.DeviceEntranceExit.ChildDevice).ToString() + ")", out lst))
                {
                    for (int i = 0; i < lst.Count; i++)
                        lst[i].UpdateNodeAndAddressRelatedToEnvironment(true, false, false, false);

                    res = true;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(Priority.prErrorAsync, GetType().Name, "CheckEnvironmentAddresses", ex.Message);
            }

            return res;
        }

        /// <summary>
        /// Rebuilds environmentPresence from scratch. Reload true recomputes who is inside from the
        /// access history; false restores each environment's list from the value last stored on its
        /// ListPresence address.
        /// </summary>
        private void CalculateInitialEnvironmentPresence(bool Reload)
        {
            SqlConnection conn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader drClients = null;

            try
            {
                // Blocks the calling thread, polling every 500 ms, until bigSrv3 reports a
                // logged-in user; there is no timeout.
                while (!bigSrv3.IsUserLogged)
                    Thread.Sleep(500);

                // The area trackers must exist first, since each environment links to its areas by
                // looking them up in areaPresence.
                LoadAreasFromParent(-1);

                // The old table is cleared before it is replaced, so anything still holding it
                // sees it empty.
                if (environmentPresence != null)
                    environmentPresence.Clear();

                environmentPresence = new Hashtable();

                if (Reload)
                {
                    conn.ConnectionString = bigQuery.ConnectionString;

                    cmd = new SqlCommand();
                    cmd.Connection = conn;
                    cmd.CommandType = System.Data.CommandType.Text;

                    conn.Open();

                    // Covers each environment with entrance (parent) or exit (child) devices. A
                    // card counts as inside when its latest accepted entry has no matching exit,
                    // or is later than its latest accepted exit: entry at 10:00 with exit at 09:00
                    // is inside, with exit at 11:00 outside. FOR XML PATH joins the IDs as
                    // "|12|34" and STUFF cuts the leading "|" to give "12|34"; with nobody inside,
                    // clientList is NULL.
                    cmd.CommandText = @" select custom_id, id, STUFF
(
(select '|' + CAST(in_client AS VARCHAR(255)) 
from 
(SELECT ah_in.ID_CARD as in_client, ah_in.ID_ENVIRONMENT as in_environment, max(ah_in.TIMESTAMP) as in_lasttimestamp
FROM[ACCESS_HISTORY] as ah_in 
inner join DEVICES as d_in on d_in.ID = ah_in.ID_DEVICE 
where ah_in.event = " + ((int)Enum.EventType.Grant).ToString() + @" and ah_in.RESULT_EVENT = " + ((int)Enum.GrantDenied.Accepted).ToString() + @" 
and d_in.ENTRANCE_EXIT = " + ((int)Enum.DeviceEntranceExit.ParentDevice).ToString() + @" 
group by ah_in.ID_CARD, ah_in.ID_ENVIRONMENT 
) as access_in 
left join
(SELECT ah_out.ID_CARD as out_client, ah_out.ID_ENVIRONMENT as out_environment, max(ah_out.TIMESTAMP) as out_lasttimestamp
FROM[ACCESS_HISTORY] as ah_out
inner join DEVICES as d_out on d_out.ID = ah_out.ID_DEVICE
where ah_out.event = " + ((int)Enum.EventType.Grant).ToString() + @" and ah_out.RESULT_EVENT = " + ((int)Enum.GrantDenied.Accepted).ToString() + @"
and d_out.ENTRANCE_EXIT = " + ((int)Enum.DeviceEntranceExit.ChildDevice).ToString() + @"
group by ah_out.ID_CARD, ah_out.ID_ENVIRONMENT) as access_out 
on in_client = out_client and in_environment = out_environment
where (isnull(out_client, -1) = -1 or in_lasttimestamp > out_lasttimestamp) 
and environment.id = in_environment
FOR XML PATH ('')
), 1, 1, '')
AS clientList 
from ENVIRONMENT where id in
 (select distinct environment.id from 
ENVIRONMENT 
inner join ENVIRONMENT_DEVICES on ENVIRONMENT.id = ENVIRONMENT_DEVICES.ID_ENVIRONMENT
inner join DEVICES on devices.id = ENVIRONMENT_DEVICES.ID_device
where DEVICES.ENTRANCE_EXIT = " + ((int)Enum.DeviceEntranceExit.ParentDevice).ToString() + @"
or DEVICES.ENTRANCE_EXIT = " + ((int)Enum.DeviceEntranceExit.ChildDevice).ToString() + ")";

                    drClients = cmd.ExecuteReader();

                    if (drClients.HasRows)
                        while (drClients.Read())
                        {
                            // One tracker per environment row, built from its custom_id and id.
                            EnvironmentsAreasTrackPresence eatp = new EnvironmentsAreasTrackPresence(ref bigSrv3, Convert.ToInt32(drClients["custom_id"].ToString()),
                                Convert.ToInt32(drClients["id"].ToString()), true);

                            //i am adding now parent areas since i have all the list of areas that are previously calculated
                            List<int> lstPak = bigQuery.GetAreaIDsByIDEnvironment(Convert.ToInt32(drClients["id"].ToString()));
                            // Links the environment tracker to each area tracker returned for it.
                            for (int i = 0; i < lstPak.Count; i++)
                                eatp.AddParentArea((EnvironmentsAreasTrackPresence)areaPresence[lstPak[i]]);

                            // A NULL clientList means nobody inside, so nothing is added.
                            if (!System.DBNull.Value.Equals(drClients["clientList"]))
                            {
                                string[] cd = drClients["clientList"].ToString().Split('|');
                                for (int i = 0; i < cd.Length; i++)
                                    eatp.AddInside(Convert.ToInt32(cd[i]), false);
                            }

                            // Only this branch calls sendInfo after seeding; the stored-value
                            // branch below does not.
                            eatp.sendInfo();

                            // The outer query selects each ENVIRONMENT row once, so the id keys do
                            // not collide in Hashtable.Add.
                            environmentPresence.Add(Convert.ToInt32(drClients["id"].ToString()), eatp);
                        }
                }
                else
                {
                    List<BIGEnvironmentDB> environments = null;
                    // Same environment selection as the history query, but without reading access
                    // history.
                    if (bigQuery.GetEnvironmentsByWhereClause(" ENVIRONMENT.id in " +
                        " (select distinct environment.id from " +
                        "ENVIRONMENT " +
                        "inner join ENVIRONMENT_DEVICES on ENVIRONMENT.id = ENVIRONMENT_DEVICES.ID_ENVIRONMENT " +
                        "inner join DEVICES on devices.id = ENVIRONMENT_DEVICES.ID_Device " +
                        "where DEVICES.ENTRANCE_EXIT = " + ((int)Enum.DeviceEntranceExit.ParentDevice).ToString() +
                        " or DEVICES.ENTRANCE_EXIT = " + ((int)Enum.DeviceEntranceExit.ChildDevice).ToString() + ")", out environments))
                    {
                        for (int i = 0; i < environments.Count; i++)
                        {
                            EnvironmentsAreasTrackPresence eatp = new EnvironmentsAreasTrackPresence(ref bigSrv3, environments[i].CustomID, environments[i].ID, true);

                            List<int> lstPak = bigQuery.GetAreaIDsByIDEnvironment(Convert.ToInt32(environments[i].ID));
                            for (int j = 0; j < lstPak.Count; j++)
                                eatp.AddParentArea((EnvironmentsAreasTrackPresence)areaPresence[lstPak[j]]);

                            Database.Classes.BIGAddressDB enca = null;
                            // Looks up this environment's ListPresence address under the fixed
                            // instance GUID; when no address is found, the environment starts
                            // empty.
                            bigQuery.GetAddressByInstanceGUIDAndAddress(Static.BIG.GetEnvironmentAddressFromCustomIDName(environments[i].CustomID, "ListPresence"), "11111111-1111-1111-1111-111111111111", out enca);
                            if (enca != null)
                            {
                                // LastValue is comma-separated and empty pieces are skipped, so
                                // "12,,34" adds 12 and 34 and "" adds nobody.
                                string[] cd = enca.LastValue.Split(',');
                                for (int j = 0; j < cd.Length; j++)
                                    if (cd[j] != "")
                                        eatp.AddInside(Convert.ToInt32(cd[j]), false);
                            }

                            environmentPresence.Add(environments[i].ID, eatp);
                        }
                    }
                }

                // Closes the connection on success; finally closes the reader and then the
                // connection if an error left them open.
                conn.Close();
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    this.bigLogger.Log(Priority.prErrorSync, this.GetType().Name, "CalculateAreaEnvironmentPresence, exception: ", ex.Message);
            }
            finally
            {
                if (drClients != null && !drClients.IsClosed)
                    drClients.Close();

                if (conn != null && conn.State != System.Data.ConnectionState.Closed)
                    conn.Close();
            }
        }

        /// <summary>
        /// Applies a presence change to one environment. IDCardToAddRemove holds card IDs joined by
        /// '_', and each one is toggled: a card inside is removed, any other is added. A single
        /// sendInfo then publishes the result; for example, "12_34" with 12 inside removes 12 and
        /// adds 34.
        /// </summary>
        public void CalculateEnvironmentPresenceForEnvironment(int IDEnvironment, string IDCardToAddRemove)
        {
            try
            {
                string[] cards = IDCardToAddRemove.Split('_');
                for (int i = 0; i < cards.Length; i++)
                {
                    // Empty pieces from a doubled or trailing '_' are skipped. An unknown
                    // IDEnvironment gives null from the Hashtable and a NullReferenceException
                    // that the catch logs. A non-numeric piece throws FormatException, which
                    // leaves the remaining cards unprocessed and sendInfo uncalled.
                    if (cards[i] != "")
                        if (((EnvironmentsAreasTrackPresence)environmentPresence[IDEnvironment]).listInside.Contains(Convert.ToInt32(cards[i])))
                            ((EnvironmentsAreasTrackPresence)environmentPresence[IDEnvironment]).removeInside(Convert.ToInt32(cards[i]), false);
                        else
                            ((EnvironmentsAreasTrackPresence)environmentPresence[IDEnvironment]).AddInside(Convert.ToInt32(cards[i]), false);
                }

                ((EnvironmentsAreasTrackPresence)environmentPresence[IDEnvironment]).sendInfo();
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    this.bigLogger.Log(Priority.prErrorSync, this.GetType().Name, "CalculateAreaEnvironmentPresence, exception: ", ex.Message);
            }
        }

        /// <summary>
        /// Depth-first load of the area tree into areaPresence. It fetches the areas whose
        /// PARENT_AREA equals parentAreaID, with -1 standing for NULL (the roots), creates a
        /// tracker for each, links it to its parent's tracker and recurses into its children.
        /// </summary>
        private void LoadAreasFromParent(int parentAreaID)
        {
            if (areaPresence == null)
                areaPresence = new Hashtable();

            List<BIGAreaDB> lstAreas = null;
            bigQuery.GetAreasByWhereClause(" isnull([PARENT_AREA],-1) = " + parentAreaID.ToString(), out lstAreas, false);
            for (int i = 0; i < lstAreas.Count; i++)
            {
                EnvironmentsAreasTrackPresence area = new EnvironmentsAreasTrackPresence(ref bigSrv3, lstAreas[i].CustomID, lstAreas[i].ID, false);
                // The parent's tracker was added before recursing into its children, so it is
                // found here; roots, loaded with -1, have no parent to link.
                if (areaPresence.ContainsKey(parentAreaID))
                    area.AddParentArea((EnvironmentsAreasTrackPresence)areaPresence[parentAreaID]);
                areaPresence.Add(lstAreas[i].ID, area);

                // Recursion depth equals the depth of the area tree.
                LoadAreasFromParent(lstAreas[i].ID);
            }
        }

        /// <summary>
        /// Ricarica il Timer e lo attiva se necessario per effettuare l'auto activate/deactivate di tutti
        /// i cards che hanno workinghour abilitato, se non ci sono più cards abilitati allora il timer viene spento
        /// se i cards tornano abilitati allora il timer viene riacceso
        /// </summary>
        public void ReloadTimerWCSDeactivateTagsWorkingHours()
        {
            try
            {
                //prendo tutti gli ambienti che hanno le workinghour abilitate
                List<BIGEnvironmentDB> environments = null;
                // When the query for environments with WORKINGHOUR_ENABLED reports success, the
                // timer is created and wired once and then polls every 5000 ms; otherwise it is
                // stopped and discarded.
                if (bigQuery.GetEnvironmentsByWhereClause("WORKINGHOUR_ENABLED = 1", out environments))
                {
                    bigLogger.Log(Priority.prErrorSync, "Start to activate/deactivate tags on working hours");

                    //inizializzo e/o riavvio il timer
                    if (timerDeactivateonWorkingHours == null)
                    {
                        this.timerDeactivateonWorkingHours = new System.Timers.Timer();
                        this.timerDeactivateonWorkingHours.Elapsed += TimerDeactivateActivateOnWorkingHours_Elapsed;
                    }

                    // The interval is set again on each reload, and Start restarts the countdown.
                    this.timerDeactivateonWorkingHours.Interval = 5000;
                    this.timerDeactivateonWorkingHours.Start();
                }
                else
                {
                    //se non sono presenti ambienti con la selezione, allora fermo il timer
                    bigLogger.Log(Priority.prErrorSync, "No need to activate/deactivate tags on working hours");
                    if (timerDeactivateonWorkingHours != null)
                    {
                        this.timerDeactivateonWorkingHours.Stop();
                        // Setting the timer to null makes the next enabling reload create and wire
                        // a new one.
                        this.timerDeactivateonWorkingHours = null;
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(Priority.prErrorAsync, this.GetType().Name, "ReloadTimerWCSDeactivateTagsWorkingHours", ex.Message);
            }
        }

        #endregion Private Methods
    }
}
