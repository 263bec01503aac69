/*
 * Handles what follows a card, phone or plate reading on an access-control device. It runs the
 * device actions configured for the reading, builds a readable message and a bar-separated coded
 * message, and sends them through every channel enabled on the matching notifications: client
 * popups, push, mail, SMS or GSM call. When presence tracking is on, it also records granted
 * accesses and updates who is inside the environment. For two manufacturer systems, it ends by
 * writing the result back to the device. The per-device duplicate filter in
 * hashDevicesLastEventOccurred, the lazily loaded push and mail settings, and the query, logger
 * and server objects are shared state held elsewhere in this partial class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALVIREN.Database;
using JALVIREN.Database.Classes;
using JALVIREN.Shared.Classes;
using JALVIRENServer3;
using JALVIREN.Static.Enum;

namespace JALVIREN.Omnia.Managers
{
	public partial class CyriDor
	{
        /// <summary>
        /// The steps run in this order: normalise the card type, filter out repeats, run the
        /// configured actions, resolve the environment, build the messages, send notifications,
        /// track presence, and finally report to a QR-reader device. Any exception is logged only
        /// with its message, and the remaining steps are skipped, including the QR report.
        /// </summary>
        public void ExecActionAfterAccessOnDevice(JALVIRENDeviceDB CurrentDevice, int AccessResult, int EventOccurred, int CardID, ulong CardNumber, JALVIREN.Static.Enum.CardType CardType, JALVIRENCustomerStaffDB CustomerStaff, System.DateTime AccessDateTime, string CardCode = "", JALVIREN.Static.Enum.CardKind CardKind = JALVIREN.Static.Enum.CardKind.ckNumber)
        {
            try
            {
                // Technician, staff, administrator, access-group and general cards all collapse to
                // cstStandard. From here on, the action lookup and the message branches only see
                // standard, guest and the other untouched types.
                if (CardType == JALVIREN.Static.Enum.CardType.cstTecnico || CardType == JALVIREN.Static.Enum.CardType.cstStaff || CardType == JALVIREN.Static.Enum.CardType.cstAmministratore || CardType == JALVIREN.Static.Enum.CardType.cstGruppoControlloAccesso || CardType == JALVIREN.Static.Enum.CardType.cstGenerale)
                {
                    CardType = JALVIREN.Static.Enum.CardType.cstStandard;
                }
                // cstAllOspite is folded into cstOspite, so both kinds of guest card get the guest
                // wording and notification kinds further down.
                if (CardType == JALVIREN.Static.Enum.CardType.cstAllOspite)
                {
                    CardType = JALVIREN.Static.Enum.CardType.cstOspite;
                }

                List<JALVIRENDevicesActionsDB> lstDevicesActions = null;
                // verifico in che modo è stata azionata la tessera
                MelvetoWCS_AccessControlResult AccessControlResult = MelvetoWCS_AccessControlResult.crUnknown;
                // This is the out value of ExecCommands. It is never read afterwards, so it does
                // not change the AccessResult used for notifications or presence.
                int NewAccessResult = 0;
                // This flag is cleared only by the duplicate filter below. It starts true, so
                // events other than 2 always run the actions and notifications.
                bool Executed = true;
                // verifico che tale evento non si sia verificato anche nella richiesta precedente
                String CardIDOrCardCode = "";
                // The key compared by the duplicate filter is the numeric card number for
                // ckNumber, and the raw code for phone, plate or any other kind.
                if (CardKind == JALVIREN.Static.Enum.CardKind.ckNumber)
                {
                    CardIDOrCardCode = CardNumber.ToString();
                }
                else
                {
                    CardIDOrCardCode = CardCode;
                }
                // Only event 2 goes through direction mapping and the repeat filter. For any other
                // event, AccessControlResult stays crUnknown and AccessResult is left as received.
                if (EventOccurred == 2)
                {
                    // l'operazione non è Accesso, quindi devo stabilire se l'evento è avvenuto in ingresso o uscita
                    if (AccessResult == 0)
                    {
                        AccessControlResult = MelvetoWCS_AccessControlResult.crTag_GrantedIn;
                    }
                    else if (AccessResult == (Int32)MelvetoWCS_AccessControlResult.crTag_GrantedIn)
                    {
                        AccessControlResult = MelvetoWCS_AccessControlResult.crTag_GrantedIn;
                        AccessResult = (Int32)MelvetoWCS_AccessControlResult.crAllGranted;
                    }
                    else if (AccessResult == (Int32)MelvetoWCS_AccessControlResult.crAllGranted)
                    {
                        AccessControlResult = MelvetoWCS_AccessControlResult.crAllGranted;
                        AccessResult = (Int32)MelvetoWCS_AccessControlResult.crAllGranted;
                    }
                    // Registro le ultime tessere che sono state utilizzate come chiavi in ingresso e in uscita per gestire il controllo relativo agli ambienti
                    if (hashDevicesLastEventOccurred.ContainsKey(CurrentDevice.ID) == false)
                    {
                        hashDevicesLastEventOccurred.Add(CurrentDevice.ID, Convert.ToString(AccessResult) + "|" + CardIDOrCardCode + "|" + DateTime.Now);
                    }
                    else
                    {
                        string[] aInfo = ((String)(hashDevicesLastEventOccurred[CurrentDevice.ID])).Split(new Char[] { '|' });
                        // The stored timestamp is the DateTime.Now string written below, converted
                        // back with the current culture.
                        DateTime CurrStamp = Convert.ToDateTime(aInfo[2]);
                        // A repeat is the same result and the same card within 10 seconds.
                        // Example: card 1234 with the same result read at 10:00:00 and again at
                        // 10:00:06 suppresses the second run; at 10:00:12 it runs again.
                        if (Convert.ToInt32(aInfo[0]) == AccessResult && aInfo[1] == CardIDOrCardCode && CurrStamp.AddSeconds(10) > DateTime.Now)
                        {
                            Executed = false;
                        }
                        // The entry is refreshed even when the event is suppressed. A card re-read
                        // every 6 seconds therefore stays suppressed after the first reading.
                        hashDevicesLastEventOccurred[CurrentDevice.ID] = Convert.ToString(AccessResult) + "|" + CardIDOrCardCode + "|" + DateTime.Now;
                    }
                }

                if (Executed == true)
                {
                    // sgancio il comando richiesto
                    jalvirenQuery.GetDevicesActionsByIdDevice(CurrentDevice.ID, " CARD_TYPE = " + (int)CardType + " AND CARD_DIRECTION= " + (int)AccessControlResult + " AND ACCESS_RESULT=" + AccessResult, ref lstDevicesActions);
                    if (lstDevicesActions.Count > 0)
                    {
                        // Commands and the scenario are independent: a row can trigger either one,
                        // both, or only the log lines.
                        if (lstDevicesActions[0].TrueCommands.Trim() != "")
                        {
                            ExecCommands(lstDevicesActions[0].TrueCommands, ref NewAccessResult);
                        }
                        if (lstDevicesActions[0].IdScenario > 0)
                        {
                            // Each scenario request is tagged with this server's own GUID.
                            ScenarioExecutionRequest(lstDevicesActions[0].IdScenario, jalvirenSrv3.GUID());
                        }
                        jalvirenLogger.Log(99, "ExecActionOnDevice:exec commands ->  " + CurrentDevice.ID + " '" + lstDevicesActions[0].TrueCommands + "'.");
                        jalvirenLogger.Log(99, "ExecActionOnDevice:exec scenario ->  " + CurrentDevice.ID + " '" + lstDevicesActions[0].IdScenario + "'.");
                    }
                    // invio la notifica
                    String MessageTitle = "Accesso!";
                    String MessageContents = "";
                    string CodedContents = "";
                    int IdPhoto = -1;
                    int IdCustomerStaff = Int32.MaxValue;
                    // associo la porta o il gate
                    List<JALVIRENEnvironmentDB> LstEnvironments = null;
                    jalvirenQuery.GetEnvironmentsByIDDevice(CurrentDevice.ID, ref LstEnvironments);
                    // With no environment linked to the device, the method returns here. No
                    // message, notification, presence update or QR report is produced, although
                    // the actions above have already run.
                    if (LstEnvironments.Count == 0)
                    {
                        jalvirenLogger.Log(99, "ExecActionOnDevice: no environment found for device " + CurrentDevice.ID);
                        return;
                    }
                    // costruisco l'evento corrente
                    NotificationObjectKind NotificationObjectKind;
                    // preparo il messaggio
                    if (EventOccurred == 1)
                    {
                        if (CardType == JALVIREN.Static.Enum.CardType.cstOspite)
                        {
                            // Only crAllGranted counts as granted. Any other result, including a
                            // raw 0, gives the denied kind and text.
                            if (AccessResult == (Int32)MelvetoWCS_AccessControlResult.crAllGranted)
                            {
                                NotificationObjectKind = NotificationObjectKind.okAccessControlAccessGuestGranted;
                                MessageContents = "Accesso consentito all'ambiente " + LstEnvironments[0].EnvironmentDescription + ", Ospite: ";
                            }
                            else
                            {
                                NotificationObjectKind = NotificationObjectKind.okAccessControlAccessGuestDenied;
                                MessageContents = "Accesso negato all'ambiente " + LstEnvironments[0].EnvironmentDescription + ", Ospite: ";
                            }
                        }
                        else
                        {
                            if (AccessResult == (Int32)MelvetoWCS_AccessControlResult.crAllGranted)
                            {
                                NotificationObjectKind = NotificationObjectKind.okAccessControlAccessStaffGranted;
                                MessageContents = "Accesso consentito all'ambiente " + LstEnvironments[0].EnvironmentDescription + ", Staff: ";
                            }
                            else
                            {
                                NotificationObjectKind = NotificationObjectKind.okAccessControlAccessStaffDenied;
                                MessageContents = "Accesso negato all'ambiente " + LstEnvironments[0].EnvironmentDescription + ", Staff: ";
                            }
                        }
                    }
                    else
                    {
                        if (CardType == JALVIREN.Static.Enum.CardType.cstOspite)
                        {
                            if (AccessControlResult == MelvetoWCS_AccessControlResult.crTag_GrantedIn)
                            {
                                if (AccessResult == (Int32)MelvetoWCS_AccessControlResult.crAllGranted)
                                {
                                    NotificationObjectKind = NotificationObjectKind.okAccessControlKeyInGuestGranted;
                                    MessageContents = "Tessera inserita: accesso consentito all'ambiente " + LstEnvironments[0].EnvironmentDescription + ",Ospite: ";
                                }
                                else
                                {
                                    NotificationObjectKind = NotificationObjectKind.okAccessControlKeyInGuestDenied;
                                    MessageContents = "Tessera inserita: accesso negato all'ambiente " + LstEnvironments[0].EnvironmentDescription + ",Ospite: ";
                                }
                            }
                            else {
                                NotificationObjectKind = NotificationObjectKind.okAccessControlKeyOut;
                                MessageContents = "Tessera rimossa: ambiente " + LstEnvironments[0].EnvironmentDescription + ",Ospite: ";
                            }
                        }
                        else
                        {
                            if (AccessControlResult == MelvetoWCS_AccessControlResult.crTag_GrantedIn)
                            {
                                if (AccessResult == (Int32)MelvetoWCS_AccessControlResult.crAllGranted)
                                {
                                    NotificationObjectKind = NotificationObjectKind.okAccessControlKeyInStaffGranted;
                                    MessageContents = "Tessera inserita: accesso consentito all'ambiente " + LstEnvironments[0].EnvironmentDescription + ",Staff: ";
                                }
                                else
                                {
                                    NotificationObjectKind = NotificationObjectKind.okAccessControlKeyInStaffDenied;
                                    MessageContents = "Tessera inserita: accesso negato all'ambiente " + LstEnvironments[0].EnvironmentDescription + ",Staff: ";
                                }
                            }
                            else {
                                NotificationObjectKind = NotificationObjectKind.okAccessControlKeyOutStaff;
                                MessageContents = "Tessera rimossa: ambiente " + LstEnvironments[0].EnvironmentDescription + ",Staff: ";
                            }
                        }
                    }
                    // Only the known-person branch sets IdPhoto and IdCustomerStaff. Otherwise
                    // they keep -1 and Int32.MaxValue, which end up in the coded message and in
                    // the client notification.
                    if (CustomerStaff != null)
                    {
                        MessageContents += CustomerStaff.Surname.ToUpper() + " " + CustomerStaff.Name.ToUpper() + ", ";
                        MessageContents += "Nato il " + CustomerStaff.DateOfBirth.ToString() + ", ";
                        MessageContents += "Azienda/Ente: " + CustomerStaff.CompanyName + ", ";
                        MessageContents += "Ufficio: " + CustomerStaff.OfficeName + ", ";
                        MessageContents += "Funzione aziendale/Grado: " + CustomerStaff.CompanyFunction + ", ";
                        MessageContents += "Incarico: " + CustomerStaff.Assignment + ", ";
                        IdPhoto = CustomerStaff.IdPhoto;
                        IdCustomerStaff = CustomerStaff.ID;
                    }
                    else
                    {
                        // An unknown person gets the same labels with empty values, so the
                        // readable message keeps a fixed shape.
                        MessageContents += "UTENTE SCONOCIUTO, ";
                        MessageContents += "Nato il , ";
                        MessageContents += "Azienda/Ente: , ";
                        MessageContents += "Ufficio: , ";
                        MessageContents += "Funzione aziendale/Grado: , ";
                        MessageContents += "Incarico: , ";
                    }
                    // The coded form is kind|environment ID|staff ID|card kind|identifier.
                    // Example: an unknown card has Int32.MaxValue as its staff field, and a
                    // ckNumber card with number 1234 ends in |1234.
                    CodedContents = Convert.ToString((int)NotificationObjectKind) + "|" + LstEnvironments[0].ID + "|" + IdCustomerStaff + "|" + (int)CardKind + "|";
                    // For a CardKind outside these three cases, nothing is appended, and the coded
                    // message ends with the trailing bar.
                    switch (CardKind)
                    {
                        case JALVIREN.Static.Enum.CardKind.ckNumber:
                            CodedContents += CardNumber;
                            MessageContents += "Numero tessera: " + CardNumber;
                            break;
                        case JALVIREN.Static.Enum.CardKind.ckPhone:
                            CodedContents += CardCode;
                            MessageContents += "Numero di telefono: " + CardCode;
                            break;
                        case JALVIREN.Static.Enum.CardKind.ckPlate:
                            CodedContents += CardCode;
                            MessageContents += "Numero targa: " + CardCode;
                            break;
                    }
                    List<JALVIRENNotificationDB> TmpLstNotificationDB = null;
                    // Notifications are looked up by the computed kind and this device's ID,
                    // filtered to active ones. If the lookup returns false, no channel is used at
                    // all.
                    if (jalvirenQuery.GetNotificationsByObjectKindAndID(NotificationObjectKind, CurrentDevice.ID, ref TmpLstNotificationDB, Active: true))
                    {
                        for (int i = 0; i < TmpLstNotificationDB.Count; i++)
                        {
                            // Audio, balloon, page-jump and popup are all delivered the same way,
                            // through the connected-client loop below.
                            if (TmpLstNotificationDB[i].WithAudio || TmpLstNotificationDB[i].WithBalloon || TmpLstNotificationDB[i].WithPageJump || TmpLstNotificationDB[i].WithPopup)
                            {
                                // determino i client a cui inviare la notifica
                                String LoggedUsersStr = "";
                                // Connected clients are enumerated by index on the server object
                                // each time.
                                for (int j = 0; j < jalvirenSrv3.WelbeRiaClientCount(); j++)
                                {
                                    // The entry carrying this server's own GUID is skipped, so
                                    // only other connected clients are considered.
                                    if (jalvirenSrv3.WelbeRiaClients(j).GUID != jalvirenSrv3.GUID())
                                    {
                                        // The client's login timestamp is converted first and
                                        // passed to NotifyToClient alongside the user name.
                                        DateTime MomentTimestamp = JALVIREN.Static.JALVIREN.GetDateTimeWelbeRiaFormat(jalvirenSrv3.WelbeRiaClients(j).LoginTimestamp);
                                        // NotifyToClient receives LoggedUsersStr by reference, and
                                        // the refresh request below forwards that same string to
                                        // the client.
                                        if (jalvirenQuery.NotifyToClient(TmpLstNotificationDB[i], NotificationObjectKind, IdCustomerStaff, true, DateTime.Now, jalvirenSrv3.WelbeRiaClients(j).UserName, DateTime.Now, MessageTitle, CodedContents, IdPhoto, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, MomentTimestamp, ref LoggedUsersStr)
                                            || NotificationObjectKind == NotificationObjectKind.okPanic || NotificationObjectKind == NotificationObjectKind.okCriticalSituation)
                                        {
                                            jalvirenLogger.Log(1, "********* CyriDor - ExecActionAfterAccessOnDevice messagePopup " + CodedContents + " to " + jalvirenSrv3.WelbeRiaClients(j).BindIP + " machine " + jalvirenSrv3.WelbeRiaClients(j).MachineName);
                                            long lngErrNum1;
                                            // The refresh is addressed to the single client GUID
                                            // from this loop iteration. Its error number is not
                                            // checked.
                                            jalvirenSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_NOTIFICATION_REQUEST", LoggedUsersStr, 0, "XML", out lngErrNum1, Priority.prLow, jalvirenSrv3.WelbeRiaClients(j).GUID);
                                        }
                                    }
                                }
                            }
                            if (TmpLstNotificationDB[i].WithPush)
                            {
                                // An empty pushAppID triggers a single load of the push settings.
                                // Later calls skip the load once the ID is set.
                                if (pushAppID == "")
                                {
                                    LoadPushParameters();
                                }
                                // Push receives the readable MessageContents, not the coded form,
                                // together with the loaded app ID, authentication ID and machine
                                // ID.
                                if (jalvirenQuery.NotifyPushToClient(TmpLstNotificationDB[i], NotificationObjectKind, CurrentDevice.ID, -1, -1, true, DateTime.Now, MessageTitle, MessageContents, DateTime.MinValue, DateTime.MinValue, pushAppID, pushOneSignalBasicAuthID, machineID) == false)
                                {
                                    jalvirenLogger.Log(99, "ExecActionOnDevice: unable to send push notification for object id " + CurrentDevice.ID + " '" + MessageTitle + "'.");
                                }
                                else
                                {
                                    jalvirenLogger.Log(99, "ExecActionOnDevice: sended push notification for object id " + CurrentDevice.ID + " '" + MessageTitle + "'.");
                                }
                            }
                            if (TmpLstNotificationDB[i].WithMail)
                            {
                                // A blank mail server triggers loading of the mail settings, which
                                // works the same way as the push settings above.
                                if (emailServer.Trim() == "")
                                {
                                    LoadEMailParameters();
                                }
                                // MailReceivers is swapped for a merged recipient list while
                                // sending. The saved value is restored afterwards, so the
                                // notification object keeps its stored recipients.
                                String PreviousServerValues = TmpLstNotificationDB[i].MailReceivers;
                                bool SendIt = false;
                                // Outside runningAsJALVIREN the calendar time slots are not checked
                                // and the mail always goes out.
                                if (runningAsJALVIREN)
                                {
                                    // The stored recipients are merged with the mail addresses of
                                    // the notification's users and user groups, with duplicates
                                    // and blanks removed.
                                    TmpLstNotificationDB[i].MailReceivers = GetUsersMediaFromUsersUsersgroupForNotifications(TmpLstNotificationDB[i].ID, TmpLstNotificationDB[i].MailReceivers, NotificationKind.nkMail);
                                    SendIt = jalvirenQuery.NotificationIsEnabledNowInTimeSlotsCalendar(TmpLstNotificationDB[i].ID, NotificationKind.nkMail, DateTime.Now);
                                }
                                else
                                {
                                    SendIt = true;
                                }
                                // Because of the short-circuit, a mail blocked by the time-slot
                                // calendar is neither sent nor logged as a failure. Only a send
                                // attempt that fails gets logged.
                                if (SendIt && jalvirenQuery.NotifyMailToClient(TmpLstNotificationDB[i], NotificationObjectKind, CurrentDevice.ID, -1, -1, true, DateTime.Now, MessageTitle, MessageContents, DateTime.MinValue, DateTime.MinValue, emailServer, emailServerPort, emailSMTPUser, emailSMTPPassword, emailSenderMail, emailSenderName, emailEnableSSL, emailEnableTSL) == false)
                                {
                                    jalvirenLogger.Log(99, "ExecActionOnDevice: unable to send email notification for object id " + CurrentDevice.ID + " '" + MessageTitle + "'.");
                                }
                                // The restore runs whether or not the mail was sent.
                                TmpLstNotificationDB[i].MailReceivers = PreviousServerValues;
                            }
                            if (TmpLstNotificationDB[i].WithSMS)
                            {
                                // GSMMakeCall decides between a voice call and a text for
                                // SMS-enabled notifications. The result of either call is not
                                // checked.
                                if (TmpLstNotificationDB[i].GSMMakeCall)
                                {
                                    jalvirenQuery.NotifyCallGSMToClient(TmpLstNotificationDB[i], NotificationObjectKind, CurrentDevice.ID, -1, -1, true, DateTime.Now, MessageTitle, MessageContents, DateTime.MinValue, DateTime.MinValue, ref jalvirenSrv3);
                                }
                                else
                                {
                                    jalvirenQuery.NotifySMSToClient(TmpLstNotificationDB[i], NotificationObjectKind, CurrentDevice.ID, -1, -1, true, DateTime.Now, MessageTitle, MessageContents, DateTime.MinValue, DateTime.MinValue, ref jalvirenSrv3);
                                }
                            }
                        }
                    }
                    // registro presenza
                    if (keepTrackOfPresenceInEnvironmentsAreas && EventOccurred == 1 && AccessResult == (Int32)MelvetoWCS_AccessControlResult.crAllGranted)
                    {
                        JALVIRENCardDB CardSelected = null;
                        JALVIRENCustomerStaffDB CustomerStaffSelected = null;
                        // The device's entrance/exit setting decides the history code and the
                        // presence change. A device set as neither skips both.
                        if(CurrentDevice.EntranceExit == DeviceEntranceExit.desIngresso)
                        {
                            // aggiorno lo storico accessi
                            BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(ref jalvirenSrv3, ref jalvirenQuery, ref jalvirenLogger, CurrentDevice.ID, CurrentDevice.GetCustomDescription(), CurrentDevice.ManufacturerSystem, CurrentDevice.DeviceFamily, CardNumber, (int)MelvetoWCS_AccessControlResult.crTag_GrantedIn, (int)HistoryKind.hkTagRead, AccessDateTime, "", "", ref CardSelected, ref CustomerStaffSelected, cryptCustomerStaffData, CurrentDevice.EntranceExit, CalculateDataNow: true);
                            // forzo la presenza
                            if (((EnvironmentsAreasTrackPresence)environmentPresence[LstEnvironments[0].ID]).addInside(CardID, true) == false)
                            {
                            }
                        }
                        else if (CurrentDevice.EntranceExit == DeviceEntranceExit.desUscita)
                        {
                            // aggiorno lo storico accessi
                            BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(ref jalvirenSrv3, ref jalvirenQuery, ref jalvirenLogger, CurrentDevice.ID, CurrentDevice.GetCustomDescription(), CurrentDevice.ManufacturerSystem, CurrentDevice.DeviceFamily, CardNumber, (int)MelvetoWCS_AccessControlResult.crAllGranted, (int)HistoryKind.hkTagRead, AccessDateTime, "", "", ref CardSelected, ref CustomerStaffSelected, cryptCustomerStaffData, CurrentDevice.EntranceExit, CalculateDataNow: true);
                            ((EnvironmentsAreasTrackPresence)environmentPresence[LstEnvironments[0].ID]).removeInside(CardID, true);
                        }
                    }
                }
                // This is reached for suppressed repeats as well, using the AccessResult after any
                // rewrite done in the event-2 mapping.
                SendResultOnScanQRCode(ref CurrentDevice, ref CustomerStaff, AccessResult);
            }
            catch (Exception exc)
            {
                // The log entry names the method as ExecActionOnDevice and records only the
                // exception message.
                jalvirenLogger.Log(99, this.GetType().Name, "ExecActionOnDevice", exc.Message);
            }
        }


        /// <summary>
        /// Reports a scan outcome back to reader devices of the msCasaRoCadirim and
        /// msDabCasaRoCadirim systems, and does nothing for others. Two component addresses are
        /// derived from the device's CustomID, one for the person's name and one for the result.
        /// The ref parameters are only read here. Errors are logged and swallowed, so a failed
        /// write never reaches the caller.
        /// </summary>
        private void SendResultOnScanQRCode(ref JALVIRENDeviceDB CurrentDevice, ref JALVIRENCustomerStaffDB CustomerStaff, int AccessResult)
        {
            try
            {
                if (CurrentDevice.ManufacturerSystem == ManufacturerSystem.msCasaRoCadirim || CurrentDevice.ManufacturerSystem == ManufacturerSystem.msDabCasaRoCadirim)
                {
                    long ErrNum;
                    // A known person is sent as surname and name separated by a space. An unknown
                    // one clears the display with an empty string.
                    if (CustomerStaff != null)
                    {
                        jalvirenSrv3.Write(CurrentDevice.InstanceGUID, JALVIREN.Static.JALVIREN.GetAccessControlComponentAddressFromCustomID(CurrentDevice.CustomID, Convert.ToString(3)), (CustomerStaff.Surname + " " + CustomerStaff.Name), 0, out ErrNum, "", "", "", false);
                    }
                    else
                    {
                        jalvirenSrv3.Write(CurrentDevice.InstanceGUID, JALVIREN.Static.JALVIREN.GetAccessControlComponentAddressFromCustomID(CurrentDevice.CustomID, Convert.ToString(3)), "", 0, out ErrNum, "", "", "", false);
                    }
                    // The result is written even when no person is known. The error number from
                    // either write is not inspected.
                    jalvirenSrv3.Write(CurrentDevice.InstanceGUID, JALVIREN.Static.JALVIREN.GetAccessControlComponentAddressFromCustomID(CurrentDevice.CustomID, Convert.ToString(2)), AccessResult, 0, out ErrNum, "", "", "", false);
                }
            }
            catch (Exception exc)
            {
                jalvirenLogger.Log(99, this.GetType().Name, "SendResultOnScanQRCode", exc.Message);
            }
        }


        /// <summary>
        /// Builds a semicolon-separated recipient list for one notification. It appends the users'
        /// and user groups' media of the matching kind to the previous values, drops duplicates and
        /// blank entries, and joins what is left in its original order. Example: "a@x;b@x;"
        /// followed by "b@x;c@x" splits into a@x, b@x, an empty entry, b@x and c@x, and ends as
        /// "a@x;b@x;c@x". If the query throws, the result is an empty string, so the caller's mail
        /// goes to no one.
        /// </summary>
        private string GetUsersMediaFromUsersUsersgroupForNotifications(int NotificationID, string PreviousMediaValues, NotificationKind NotificationKind)
        {
            string UsersCollection = "";
            try
            {
                MediaKind mKind = MediaKind.mkUnknown;
                // Kinds with no mapping here keep mkUnknown, and that value is still passed to the
                // query.
                switch (NotificationKind)
                {
                    case NotificationKind.nkMail:
                        mKind = MediaKind.mkEmail;
                        break;
                    case NotificationKind.nkPhone:
                        mKind = MediaKind.mkPhone;
                        break;
                    case NotificationKind.nkSMS:
                        mKind = MediaKind.mkSMS;
                        break;
                    case NotificationKind.nkMobile:
                        mKind = MediaKind.mkMobileMsg;
                        break;
                }
                // The two parts are joined directly, so the separator must come from the previous
                // value or from the query result.
                UsersCollection = PreviousMediaValues + jalvirenQuery.GetMediaForNotificationFromUserUserGroup(NotificationID, NotificationKind, mKind);
                // Distinct compares exact strings, so entries differing only in case or
                // surrounding spaces are both kept.
                var Collection = UsersCollection.Split(new char[] { ';' }).Distinct().ToArray();
                UsersCollection = "";
                for (int i = 0; i < Collection.Length; i++)
                {
                    // Entries made only of spaces are dropped. Kept entries are added untrimmed.
                    if (Collection[i].Trim().Length > 0)
                    {
                        if (UsersCollection.Length > 0)
                        {
                            UsersCollection += ";";
                        }
                        UsersCollection += Collection[i];
                    }
                }
            }
            catch (Exception exc)
            {
                jalvirenLogger.Log(99, this.GetType().Name, "GetUsersMediaFromUsersUsersgroupForNotifications", exc.Message);
            }
            return UsersCollection;
        }

    }
}
