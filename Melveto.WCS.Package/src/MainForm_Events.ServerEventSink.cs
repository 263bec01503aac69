/*
 * Turns callbacks from the server object in Globals.BIGSrv3 into updates on the main form. The
 * address-update handler reads every pending update in a loop. For each update it stores the value
 * through Globals.BigQuery, writes it to the status bar and telegram log, and then refreshes each
 * listener registered under the key "gatewayGUID_address" in several Globals dispatcher tables.
 * Updates arriving under one fixed instance GUID are handled as commands that reload settings,
 * raise or clear alarms and refresh panels. Gateway-info and error callbacks drive the connection
 * indicators, and the flag Globals.IgnoreBIGServer3CryptoError links CryptographyError to gateway
 * info code 5004, which undoes its menu lockout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Melveto.WCS.Package.AnalyticDevice;

namespace Melveto.WCS.Package
{
    public partial class MainForm
    {
        /// <summary>
        /// Does nothing unless the server object exists. Any exception raised while processing
        /// updates is logged; when there is no logger, an open waiting form and the client panel
        /// are closed instead.
        /// </summary>
        private void BigSrv3EventSink_OnEventAddressUpdated()
        {
            if (Globals.BIGSrv3 != null)
            {
                try
                {
                    string gatewayGUID = "";
                    string address = "";
                    string value = "";
                    string valueFloat = "";       // deprecato
                    string valueString = "";      // deprecato
                    string oldValue = "";
                    string oldValueString = "";   // deprecato
                    string oldValueFloat = "";    // deprecato
                    string dataKind = "";
                    int frameKind = 0;
                    string timeStamp = "";
                    BIGServer3.Priority priority = BIGServer3.Priority.prLow;

                    // While Globals.LoadCaselline is true this handler reads no updates at all.
                    if (!Globals.LoadCaselline)
                    {
                        // GetUpdatedAddresses returns true each time it fills the out parameters
                        // with one update, and the loop runs until it returns false, so a single
                        // event can process many updates in one call.
                        while (Globals.BIGSrv3.GetUpdatedAddresses(out gatewayGUID, out address, out value, out oldValue, out timeStamp, out frameKind, out dataKind, out priority, out oldValueString, out frameKind, out oldValueFloat))
                        {
                            // Null values are replaced only for the CHAR and STRING data kinds;
                            // for every other kind, value and oldValue are passed on exactly as
                            // received.
                            if (dataKind == BIG.Static.BIG.GIOWDataKind.CHAR.ToString() || dataKind == BIG.Static.BIG.GIOWDataKind.STRING.ToString())
                            {
                                //se trovo dei null li trasformo in stringhe vuote piuttosto che crashare
                                if (value == null) value = "";
                                if (oldValue == null) oldValue = "";
                                if (valueString == null) valueString = "";
                            }

                            // The last value is stored for every update, including those from the
                            // fixed GUID that the branch below skips. This runs before any
                            // listener refresh, so refreshed controls that read from the database
                            // see the new value.
                            Globals.BigQuery.UpdateLastAddressValue(gatewayGUID, address, value, oldValue, timeStamp, Globals.BIGSrv3.CurrentUserLogged.UserCultureName);

                            // This is the same fixed instance GUID that
                            // OnEventReservedAddressUpdated treats as a command channel. Updates
                            // under it are stored but produce no status text, no telegram and no
                            // listener refresh.
                            if (gatewayGUID.ToString() != "11111111-1111-1111-1111-111111111111")
                            {
                                switch (@frameKind)
                                {
                                    case (int)BIG.Static.Enum.BIGAddressFrame.Undefined:
                                        MultiLang.ml.ml_string(744, "Undefined"); break;
                                    case (int)BIG.Static.Enum.BIGAddressFrame.Write:
                                        MultiLang.ml.ml_string(745, "Write"); break;
                                    case (int)BIG.Static.Enum.BIGAddressFrame.Read:
                                        MultiLang.ml.ml_string(746, "Read"); break;
                                    case (int)BIG.Static.Enum.BIGAddressFrame.Response:
                                        MultiLang.ml.ml_string(747, "Response"); break;
                                    case (int)BIG.Static.Enum.BIGAddressFrame.Update:
                                        MultiLang.ml.ml_string(748, "Update"); break;
                                }

                                // The status line joins the gateway GUID, address, value and
                                // parsed timestamp, separated by single spaces.
                                this.SetTextStatus(gatewayGUID + " " + address + " " + value + " " + BIG.Static.BIG.GetDateTimeWelbeRiaFormat(timeStamp).ToString());
                                // DoEvents pumps pending window messages so the status text
                                // repaints while the loop is still draining. It also lets other
                                // queued UI events run inside this handler before the next update
                                // is read.
                                System.Windows.Forms.Application.DoEvents();

                                // The same text is appended to the telegram log.
                                this.AddTelegram(gatewayGUID + " " + address + " " + value + " " + BIG.Static.BIG.GetDateTimeWelbeRiaFormat(timeStamp).ToString());

                                // A received telegram is taken as proof that the bus link works.
                                // Once any gateway status event has been seen and the last status
                                // id is not 26, the indicator is switched to the connected icon
                                // with id 26.
                                if (this.pctFalconGatewayStatus != null && (previousFalconGatewayMessageID != 26 /*FALCON_CONNECTION_OK*/) && firstFalconGatewayStatusEventReceived)
                                {
                                    // The icon file is loaded from the Icons folder under the
                                    // application startup path on every such switch.
                                    this.SetFalconGatewayStatus(Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\SB_KNX_connected.png")), 26);
                                }

                                // The customer presence table is checked in two ways: first for an
                                // exact key, and otherwise for composite keys that contain this
                                // address.
                                if (Globals.DataChangeCustomerListEventsDispatcher != null)
                                {
                                    // On an exact key match, the value is an ArrayList of customer
                                    // ids, and each one receives the new value converted to an
                                    // integer.
                                    if (Globals.DataChangeCustomerListEventsDispatcher.ContainsKey(gatewayGUID + "_" + address))
                                    {
                                        ArrayList list = (ArrayList)Globals.DataChangeCustomerListEventsDispatcher[gatewayGUID + "_" + address];

                                        if (list != null && list.Count > 0)
                                        {
                                            for (int index = 0; index < list.Count; index++)
                                            {
                                                // Each entry is unboxed to int. A value that
                                                // Convert.ToInt32 cannot parse raises an exception,
                                                // which ends processing of this event in the outer
                                                // catch.
                                                if (list[index] != null)
                                                    this.UpdateCustomerPresence((int)list[index], System.Convert.ToInt32(value));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //intercetto presence del cliente verso il rel HW o il rel KNX
                                        List<string> keys = Enumerable.ToList(Enumerable.Cast<string>(Globals.DataChangeCustomerListEventsDispatcher.Keys));
                                        // Composite keys have the form "guid_hwAddr|knxAddr";
                                        // only those are matched here. Contains on the part after
                                        // '_' matches an address on either side of the '|'. Because
                                        // it is a substring match, "1/2/3" also matches "1/2/30".
                                        List<string> keysAlertDetection = keys.FindAll(delegate (string what) { return what.StartsWith(gatewayGUID) && (what.Split('_')[1]).Contains("|") && (what.Split('_')[1]).Contains(address); });

                                        // FindAll returns an empty list rather than null when
                                        // nothing matches, so the count test is what decides
                                        // whether anything runs.
                                        if (keysAlertDetection != null && keysAlertDetection.Count > 0)
                                        {
                                            for (int index = 0; index < keysAlertDetection.Count; index++)
                                            {
                                                // Example: the key "g_1/0/5|2/0/5" matches an update
                                                // to either 1/0/5 or 2/0/5 from gateway g, and both
                                                // last values are then read back from the database.
                                                ArrayList list = (ArrayList)Globals.DataChangeCustomerListEventsDispatcher[keysAlertDetection[index]];
                                                if (list != null && list.Count > 0)
                                                {
                                                    //ottengo i valori di HW e KNX del presence e ne eseguo mux
                                                    BIG.Database.Classes.Web.BIGCustomInterfaceAddress hw_addCustomerPresence = null;
                                                    BIG.Database.Classes.Web.BIGCustomInterfaceAddress knx_addCustomerPresence = null;
                                                    // The combined value starts false and stays false
                                                    // unless both addresses resolve and both stored last
                                                    // values equal "1".
                                                    bool coalescedValue = false;

                                                    // The part before '|' is the hardware presence
                                                    // address and the part after it is the KNX one.
                                                    hw_addCustomerPresence = Globals.BigQuery.Address2Address(keysAlertDetection[index].Split('_')[0], keysAlertDetection[index].Split('_')[1].Split('|')[0], Globals.BIGSrv3.CurrentUserLogged.UserCultureName);
                                                    // The second address is looked up only when the
                                                    // first one resolved.
                                                    if (hw_addCustomerPresence != null)
                                                    {
                                                        knx_addCustomerPresence = Globals.BigQuery.Address2Address(keysAlertDetection[index].Split('_')[0], keysAlertDetection[index].Split('_')[1].Split('|')[1], Globals.BIGSrv3.CurrentUserLogged.UserCultureName);

                                                        if (knx_addCustomerPresence != null)
                                                        {
                                                            // This is a logical AND of the two stored values:
                                                            // hardware "1" with KNX "0" gives false, and only
                                                            // "1" with "1" gives true.
                                                            coalescedValue = (knx_addCustomerPresence.LastValue != "" && knx_addCustomerPresence.LastValue == "1") && (hw_addCustomerPresence.LastValue != "" && hw_addCustomerPresence.LastValue == "1");
                                                        }
                                                    }
                                                    // Every customer in the list receives the combined
                                                    // bit, not the raw value of the address that
                                                    // changed.
                                                    for (int i = 0; i < list.Count; i++)
                                                    {
                                                        if (list[i] != null)
                                                            this.UpdateCustomerPresence((int)list[i], BIG.Static.Conversion.GetBitFromBoolean(coalescedValue));
                                                    }

                                                    hw_addCustomerPresence = null;
                                                    knx_addCustomerPresence = null;
                                                }
                                            }
                                            keysAlertDetection.Clear();
                                        }

                                        keysAlertDetection = null;
                                        if (keys != null) keys.Clear();
                                        keys = null;
                                    }
                                }

                                // Function-detail listeners are RefreshDelegate callbacks. Entries
                                // of any other type fail the is test and are skipped silently.
                                if ((Globals.DataChangeFunctionsDetailsEventsDispatcher != null) && Globals.DataChangeFunctionsDetailsEventsDispatcher.ContainsKey(gatewayGUID + "_" + address))
                                {
                                    ArrayList list = (ArrayList)Globals.DataChangeFunctionsDetailsEventsDispatcher[gatewayGUID + "_" + address];

                                    if (list != null && list.Count > 0)
                                    {
                                        for (int index = 0; index < list.Count; index++)
                                        {
                                            if (list[index] != null && list[index] is RefreshDelegate)
                                                ((RefreshDelegate)list[index]).Invoke();
                                        }
                                    }
                                }

                                // Entries here are cast straight to GenericAnalyticDevice, so an
                                // entry of another type throws, and the outer catch ends
                                // processing of this event.
                                if ((Globals.DataChangeEventsDispatcher != null) && Globals.DataChangeEventsDispatcher.ContainsKey(gatewayGUID + "_" + address))
                                {
                                    ArrayList list = (ArrayList)Globals.DataChangeEventsDispatcher[gatewayGUID + "_" + address];

                                    if (list != null && list.Count > 0)
                                    {
                                        for (int index = 0; index < list.Count; index++)
                                        {
                                            if (list[index] != null)
                                                ((GenericAnalyticDevice)list[index]).Refresh();
                                        }
                                    }
                                }

                                // Room-detail entries are handed to
                                // GenericAnalyticDevice_DetailsRefresh rather than refreshed
                                // through a method of their own.
                                if ((Globals.DataChangeEventsDispatcherRoomDetails != null) && Globals.DataChangeEventsDispatcherRoomDetails.ContainsKey(gatewayGUID + "_" + address))
                                {
                                    ArrayList list = (ArrayList)Globals.DataChangeEventsDispatcherRoomDetails[gatewayGUID + "_" + address];

                                    if (list != null && list.Count > 0)
                                    {
                                        for (int index = 0; index < list.Count; index++)
                                        {
                                            if (list[index] != null)
                                                GenericAnalyticDevice_DetailsRefresh((GenericAnalyticDevice_Details)list[index]);
                                        }
                                    }
                                }

                                // Aggiorna il pannello dettagli della stanza
                                if ((Globals.DataChangeEventsDispatcherRoomDetailsGeneralStatus != null) && Globals.DataChangeEventsDispatcherRoomDetailsGeneralStatus.ContainsKey(gatewayGUID + "_" + address))
                                {
                                    // As with the function-detail table, only RefreshDelegate
                                    // entries are invoked here.
                                    ArrayList list = (ArrayList)Globals.DataChangeEventsDispatcherRoomDetailsGeneralStatus[gatewayGUID + "_" + address];

                                    if (list != null && list.Count > 0)
                                    {
                                        for (int index = 0; index < list.Count; index++)
                                        {
                                            if (list[index] != null && list[index] is RefreshDelegate)
                                                ((RefreshDelegate)list[index]).Invoke();
                                        }
                                    }
                                }

                                // The action table maps each key to a single RefreshDelegate
                                // rather than to a list.
                                if (Globals.DataChangeActionsEventsDispatcher != null)
                                {
                                    if (Globals.DataChangeActionsEventsDispatcher.ContainsKey(gatewayGUID + "_" + address))
                                    {
                                        // The joined address is stored in
                                        // Globals.ActionAddressUpdated before the delegate runs,
                                        // so the delegate can read which address triggered it.
                                        Globals.ActionAddressUpdated = BIG.Static.BIG.AddressJoin(address, gatewayGUID);
                                        ((RefreshDelegate)Globals.DataChangeActionsEventsDispatcher[gatewayGUID + "_" + address]).Invoke();
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception exp)
                {
                    // The exception is swallowed so the event source is not disturbed. Updates not
                    // yet read by the loop are not handled in this call.
                    if (Globals.BigLogger != null)
                    {
                        Globals.BigLogger.LogException(exp);
                    }
                    else
                    {
                        if (Globals.frmMessageWaiting.Visible)
                        {
                            CloseFormWaiting();
                            CloseClientPanel();
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Only failed results are acted on. Error code 3100 is added as bus error 36 and 3101 as
        /// bus error 10, both with the server's description; every other combination, including any
        /// Result of 0, is ignored.
        /// </summary>
        private void BigSrv3EventSink_OnEventOperationResult(long MessageID, int Result, int Operation, string GatewayGUID, string Address, string Value, int ErrorCode, string ErrorDescription)
        {
            try
            {
                if (Result != 0 && ErrorCode == 3100) /*BigServer3.ErrorCodes.KNXBUSDISCONNECTED*/
                {
                    AddErroreBus(36, ErrorDescription);
                }
                else if (Result != 0 && ErrorCode == 3101) /*BigServer3.ErrorCodes.FALCON_SEND_TELEGRAM_FAILED*/
                {
                    AddErroreBus(10, ErrorDescription);
                }
            }
            catch (Exception exp)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(exp);
            }
        }

        /// <summary>
        /// Logs a read request to the status bar and the telegram log with the suffix " Read". Like
        /// the update handler, it is suppressed while Globals.LoadCaselline is true.
        /// </summary>
        private void BigSrv3EventSink_OnEventAddressRead(string InstanceGUID, string Address, string Timestamp, BIGServer3.Priority Priority)
        {
            if (Globals.BIGSrv3 != null)
            {
                try
                {
                    if (!Globals.LoadCaselline)
                    {
                        SetTextStatus(InstanceGUID + " " + Address + " " + BIG.Static.BIG.GetDateTimeWelbeRiaFormat(Timestamp).ToString() + " Read");
                        AddTelegram(InstanceGUID + " " + Address + " " + BIG.Static.BIG.GetDateTimeWelbeRiaFormat(Timestamp).ToString() + " Read");
                    }
                }
                catch (Exception exp)
                {
                    if (Globals.BigLogger != null)
                    {
                        Globals.BigLogger.LogException(exp);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a log line from the error code, using the enum name when the code is defined in
        /// BIGServer3.ErrorCodes and the plain number otherwise. The description, when present,
        /// goes on a second line.
        /// </summary>
        private void BigSrv3EventSink_OnEventError(int ErrorCode, string ErrorDescription)
        {
            try
            {
                string logMsg = "";

                if (Enum.IsDefined(typeof(BIGServer3.ErrorCodes), ErrorCode))
                {
                    logMsg = "Received error " + (BIGServer3.ErrorCodes)(ErrorCode);

                    if (!string.IsNullOrEmpty(ErrorDescription))
                        logMsg = logMsg + "\n" + ErrorDescription;

                    Globals.BigLogger.LogError(logMsg, this.GetType().Name, MethodInfo.GetCurrentMethod().Name);

                    // Of the defined codes, only CryptographyError and XMLFormatError lead to
                    // further action, and both route to CryptographyError.
                    switch ((BIGServer3.ErrorCodes)ErrorCode)
                    {
                        case BIGServer3.ErrorCodes.CryptographyError:
                        case BIGServer3.ErrorCodes.XMLFormatError:
                            CryptographyError();
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    logMsg = "Received error " + ErrorCode;

                    if (!string.IsNullOrEmpty(ErrorDescription))
                        logMsg = logMsg + "\n" + ErrorDescription;

                    Globals.BigLogger.LogError(logMsg, this.GetType().Name, MethodInfo.GetCurrentMethod().Name);
                }
            }
            catch (Exception exp)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(exp, this.GetType().Name, MethodInfo.GetCurrentMethod().Name);
            }
        }
        
        /// <summary>
        /// Runs on the UI thread and handles a cryptography mismatch at most once, until gateway
        /// info code 5004 clears Globals.IgnoreBIGServer3CryptoError again.
        /// </summary>
        private void CryptographyError()
        {
            // When called from another thread, Invoke re-enters this method on the UI thread and
            // waits for it to finish, and the return keeps the calling thread from running the
            // body a second time.
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)delegate () { CryptographyError(); });
                return;
            }

            if (!Globals.IgnoreBIGServer3CryptoError)
            {
                // The flag is set before any dialog opens, so cryptography errors that arrive
                // while the dialogs are showing skip this block entirely.
                Globals.IgnoreBIGServer3CryptoError = true;
                OnlyLogOutMenu();

                if (Globals.frmMessageWaiting.Visible)
                {
                    CloseFormWaiting();
                    CloseClientPanel();
                }

                // The modal CheckInOut dialog asks whether to fix the settings; declining it
                // closes the main form.
                CheckInOut errorMessage = new CheckInOut((CheckInOutDefaultFormType)(CheckInOutDefaultFormType.ErrorWrongCryptographySettings), "");
                errorMessage.ShowDialog();

                if (errorMessage.ConfirmationResult)
                {
                    CryptographySettings frmCry = new CryptographySettings() { Owner = this };
                    frmCry.TopMost = true;

                    // On OK, the plant configuration is saved and the current plant's cryptography
                    // choice is copied into the server object.
                    if (frmCry.ShowDialog() == DialogResult.OK)
                    {
                        PlantsFunctions.SavePlantsConfig();

                        Globals.BIGSrv3.UseCryptography = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].UseCrypto;

                        if (PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].UseCrypto)
                        {
                            // The stored key is DES-decrypted before it is given to the server
                            // object; with cryptography off, the key on the server object is left
                            // untouched.
                            Globals.BIGSrv3.CryptoKey = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Des, PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CryptoKey, "<CRYPTO_KEY_PLACEHOLDER>");
                        }

                        frmCry.Close();
                        frmCry.Dispose();
                        frmCry = null;
                    }
                    else
                    {
                        // Cancelling the settings dialog also closes the main form.
                        frmCry.Close();
                        frmCry.Dispose();
                        frmCry = null;

                        this.Close();
                    }
                }
                else
                {
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Treats updates under the fixed instance GUID as commands, where Address names the
        /// command and Value carries its argument. Each command is logged at level 1 before
        /// dispatch, and unknown addresses fall through the switch with no effect.
        /// </summary>
        private void BigSrv3EventSink_OnEventReservedAddressUpdated(string InstanceGUID, string Address, string Value, string ClientInstanceGUID)
        {
            BIG.Database.Classes.BIGLogicDB bigLogic = null;
            Exception exp = null;

            try
            {
                if (InstanceGUID == @"11111111-1111-1111-1111-111111111111")
                {
                    Globals.BigLogger.Log(1, "BigSrv3EventSink_OnEventReservedAddressUpdated " + InstanceGUID + "_" + Address + ": " + Value);

                    switch (Address)
                    {
                        case "RESERVED_DB_CISA_REFRESH":
                            LoadCISASharedParameters();
                            break;

                        case "RESERVED_DB_ASSAABLOY_REFRESH":
                            // Reloads this access-control interface's active flag from the
                            // SETTINGS table and resets its gateway status to Unknown. When the
                            // interface is inactive, the cached current gateway id, description
                            // and GUID are cleared.
                            Globals.AssaAbloy_AccessControlInterfaceActive = BIG.Static.DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "AssaAbloyActive", "VALUE", false, true);

                            SetAssaAbloyGatewayStatus (BIG.Static.Enum.GatewayStatus.Unknown);

                            SetButtonAssaAbloySettingsImage();

                            if (Globals.AssaAbloy_AccessControlInterfaceActive == false)
                            {
                                Globals.CurrentAssaAbloyVingCardGatewayID = 0;
                                Globals.CurrentAssaAbloyVingCardGatewayDescription = string.Empty;
                                Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid = string.Empty;
                            }
                            break;

                        case "RESERVED_DB_SALTO_REFRESH":
                            // The same steps are applied to the second access-control interface,
                            // using its own settings row and cached gateway fields.
                            Globals.Salto_AccessControlInterfaceActive = BIG.Static.DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "SaltoActive", "VALUE", false, true);

                            SetSaltoGatewayStatus(BIG.Static.Enum.GatewayStatus.Unknown);

                            SetButtonSaltoSettingsImage();

                            if (Globals.Salto_AccessControlInterfaceActive == false)
                            {
                                Globals.CurrentSaltoGatewayID = 0;
                                Globals.CurrentSaltoGatewayDescription = string.Empty;
                                Globals.CurrentSaltoGatewayInstanceGuid = string.Empty;
                            }

                            break;
                        case "RESERVED_WCSPMS_STATUS_CHANGED":
                            SetPMSServiceStatus(Value);
                            break;

                        case "RESERVED_ALARM":
                            // The alarm text is enqueued under a lock on _receivedMessages before
                            // NotifyMessagesEvent runs, so anything reacting to the notification
                            // already finds the message in the queue.
                            OnAlarm ();

                            lock (_receivedMessages)
                            {
                                _receivedMessages.Enqueue (Value);
                            }

                            NotifyMessagesEvent ();
                            break;

                        case "RESERVED_ALARM_RESET":
                        case "RESERVED_ALARM_TRIP":
                            // For both reset and trip, Value is the logic id. If that logic's
                            // first LogicTrue notification has audio and a sound is registered for
                            // its alarm type, all alarms attached to that sound are detached.
                            int pID = Convert.ToInt32 (Value);

                            if (Globals.BigQuery.GetBIGLogicByID (pID, out bigLogic, out exp))
                            {
                                BIG.Database.Classes.BIGNotificationDB objNotification = null;

                                if (
                                    Globals.BigQuery.GetFirstNotificationByObjectKindAndID
                                    (
                                        BIG.Static.Enum.NotificationObjectKind.LogicTrue,
                                        bigLogic.ID,
                                        out objNotification
                                    ) &&
                                    objNotification != null &&
                                    objNotification.WithAudio &&
                                    Globals.AlarmAudio != null &&
                                    Globals.AlarmAudio.Contains (bigLogic.IDTypeAlarm))
                                {
                                    ((AlarmSoundNotification)Globals.AlarmAudio[bigLogic.IDTypeAlarm]).DetachAllAlarm ();
                                }
                            }

                            // The active alarm grid is reloaded only when it is the main view of a
                            // visible grid, and the button visibility then follows whether the
                            // reloaded table has any rows.
                            if (((Control)grpGrid).Visible && grdGeneralGridControl.MainView == grdActiveAlarmMessageGridView)
                            {
                                LoadActiveAlarmMessageList ();
                                ((Control)btnNewCustomerWriteCard).Visible = _mDataSet.Tables[Globals.NameDataSetActiveAlarmMessageList].Rows.Count > 0;
                            }

                            break;

                        case "RESERVED_RESPONSE_BACKUP":
                            ServerBackupResponse(Value);
                            break;

                        case "RESERVED_DB_ADDRESSES_REFRESH":
                            // Only sets _loadSettingsPlannerAndGrid; no reload takes place in this
                            // handler.
                            _loadSettingsPlannerAndGrid = true;
                            break;

                        case "RESERVED_WCS_MASTERFUNCTION_RUNNING":
                            // Value has the form "id|bit". For example, "12|1" marks master
                            // function 12 and every master zone listed under 12 as running.
                            int masterID = Convert.ToInt32(Value.Split('|')[0]);
                            bool bRunningState = BIG.Static.Conversion.GetBooleanFromBit(Value.Split('|')[1]);

                            if (Globals.MasterFunctionRunningEventsDispatcher != null && Globals.MasterFunctionRunningEventsDispatcher.ContainsKey(masterID))
                            {
                                ((AnalyticDevice_MasterFunction)Globals.MasterFunctionRunningEventsDispatcher[masterID]).UpdateRunningState(bRunningState);
                            }

                            if (Globals.MasterZoneRunningEventsDispatcher != null && Globals.MasterZoneRunningEventsDispatcher.ContainsKey(masterID))
                            {
                                ArrayList mzList = (ArrayList)Globals.MasterZoneRunningEventsDispatcher[masterID];

                                if (mzList != null && mzList.Count > 0)
                                {
                                    for (int mzIndex = 0; mzIndex < mzList.Count; mzIndex++)
                                    {
                                        if (mzList[mzIndex] != null)
                                            ((AnalyticDevice_MasterZone)mzList[mzIndex]).UpdateRunningState(bRunningState);
                                    }
                                }
                            }
                            break;

                        case "RESERVED_CARD_DOWNLOAD_STATE":
                            // The dialog is shown only when connection warnings are enabled.
                            if (Globals.ShowConnectionWarnings)
                            {
                                // The numeric Value is added to BuildNewCard to pick the dialog
                                // variant, so a value of 2 selects the form type two steps above
                                // BuildNewCard.
                                CheckInOut errorMessage = new CheckInOut((CheckInOutDefaultFormType)((int)CheckInOutDefaultFormType.BuildNewCard + System.Convert.ToInt32(Value)), "");
                                errorMessage.ShowDialog();
                                errorMessage.Close();
                                errorMessage.Dispose();
                            }
                            break;

                        case "RESERVED_RESERVATION_AUTOCHECKOUT_EXECUTED":
                            // Value holds three ids joined by '_'; for example, "5_7_9" passes 5,
                            // 7 and 9 in that order.
                            string[] id_autocheckout = Value.Split ('_');
                            UpdatePlannerAndCustomerPanelAfterReservationAutoCheckOut (Convert.ToInt32 (id_autocheckout[0]), Convert.ToInt32 (id_autocheckout[1]), Convert.ToInt32 (id_autocheckout[2]));
                            break;

                        case "RESERVED_RESERVATION_AUTOCHECKIN_EXECUTED":
                            string[] id_autocheckin = Value.Split('_');
                            UpdatePlannerAndCustomerPanelAfterReservationAutoCheckIn(Convert.ToInt32(id_autocheckin[0]), Convert.ToInt32(id_autocheckin[1]), Convert.ToInt32(id_autocheckin[2]));
                            break;   

                        case "RESERVED_KNX_CONNECTION_ERROR":
                            // Value is "code|message", with the message optional. "3" gives code 3
                            // and empty text, while "3|x" gives code 3 and "x"; GetUpperBound(0) >
                            // 0 means at least two parts are present.
                            string[] vals = Value.Split('|');
                            string message = "";
                            if (vals.GetUpperBound(0) > 0)
                                message = vals[1];

                            SetFalconGatewayErrorMessage(Convert.ToInt32(vals[0]), message);
                            break;
                    }

                }
            }
            catch (Exception expM)
            {
                // As in the update handler, exceptions are logged, or, with no logger, an open
                // waiting form and the client panel are closed.
                if (Globals.BigLogger != null)
                {
                    Globals.BigLogger.LogException(expM);
                }
                else
                {
                    if (Globals.frmMessageWaiting.Visible)
                    {
                        CloseFormWaiting();
                        CloseClientPanel();
                    }

                }
            }


        }

        /// <summary>
        /// The service shows as connected when a client tagged srvWCSService or srvBIGOmnia is
        /// connected, and as disconnected otherwise; either state is logged at level 99.
        /// </summary>
        private void BigSrv3EventSink_OnEventWelbeRiaClientListUpdated()
        {
            if (Globals.BIGSrv3.IsWelbeRiaClientConnectedByTag("srvWCSService") || Globals.BIGSrv3.IsWelbeRiaClientConnectedByTag("srvBIGOmnia")) 
            {
                SetWCSServiceStatus(true);
                Globals.BigLogger.Log(99, "WCSService: connected!!!");
            }
            else
            {
                SetWCSServiceStatus(false);
                Globals.BigLogger.Log(99, "WCSService: disconnected!!!");
            }
        }

        /// <summary>
        /// The gateway kind is taken from the live server object first and from the database
        /// second. It stays -1 when neither source knows the GUID, which makes the status branches
        /// below skip this gateway.
        /// </summary>
        public void BigSrv3EventSink_OnEventGatewayInfo(long MessageID, bool SpontaneousEmission, string GatewayGUID, int InfoLevel, int InfoCode, string InfoDescription, string InfoParametersXML)
        {
            int gatewayKind;
            BIGServer3.Gateway srv3Gateway;
            BIG.Database.Classes.BIGGatewayDB bGateway = null;
            List<BIG.Database.Classes.BIGGatewayDB> assaAbloyGateways = null;
            List<BIG.Database.Classes.BIGGatewayDB> saltoGateways = null;

            // Nothing runs unless the server object, the logger and the query object all exist.
            if (this != null && Globals.BIGSrv3 != null && Globals.BigLogger != null && Globals.BigQuery != null)
            {
                try
                {
                    gatewayKind = -1;

                    srv3Gateway = Globals.BIGSrv3.GatewayByInstanceGUID(GatewayGUID);
                    if (srv3Gateway != null)
                    {
                        gatewayKind = srv3Gateway.Kind;
                    }
                    else
                    {
                        if (Globals.BigQuery.GetGatewayByInstanceGUID(GatewayGUID, out bGateway))
                            gatewayKind = (int)bGateway.Kind;
                    }

                    // On an info event from this access-control gateway kind, when no current
                    // gateway is cached yet, the first gateway of that kind in the database
                    // becomes the current one.
                    if (gatewayKind == (int)BIG.Static.Enum.GatewayKind.AssaAbloy)
                    {
                        if (Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid == "")
                        {
                            if (Globals.BigQuery.GetGatewaysByKind(BIG.Static.Enum.GatewayKind.AssaAbloy, out assaAbloyGateways))
                            {
                                Globals.CurrentAssaAbloyVingCardGatewayID = assaAbloyGateways[0].ID;
                                Globals.CurrentAssaAbloyVingCardGatewayDescription = assaAbloyGateways[0].Description;
                                Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid = assaAbloyGateways[0].InstanceGUID;
                            }

                            assaAbloyGateways.Clear();
                            assaAbloyGateways = null;
                        }
                    }
                    // The same caching is applied to the second access-control gateway kind.
                    if (gatewayKind == (int)BIG.Static.Enum.GatewayKind.Salto)
                    {
                        if (Globals.CurrentSaltoGatewayInstanceGuid == "")
                        {
                            if (Globals.BigQuery.GetGatewaysByKind(BIG.Static.Enum.GatewayKind.Salto, out saltoGateways))
                            {
                                Globals.CurrentSaltoGatewayID = saltoGateways[0].ID;
                                Globals.CurrentSaltoGatewayDescription = saltoGateways[0].Description;
                                Globals.CurrentSaltoGatewayInstanceGuid = saltoGateways[0].InstanceGUID;
                            }

                            saltoGateways.Clear();
                            saltoGateways = null;
                        }
                    }

                    switch (InfoCode)
                    {
                        // InfoDescription carries the server's PC name. Restore is enabled only
                        // when the user holds the BackupRestore right and the trimmed name equals
                        // this machine's trimmed name.
                        case 5002:
                            Globals.BigLogger.LogAlways("INFOCODE_LOCAL_PC_NAME - " + InfoDescription, this.GetType().Name, MethodInfo.GetCurrentMethod().Name);
                            Globals.LocalPcName = InfoDescription;
                            Globals.BigLogger.LogAlways("Check for activation of BTNRESTORE: System.Environment.MachineName = " + System.Environment.MachineName, this.GetType().Name, MethodInfo.GetCurrentMethod().Name);
                            Globals.BigLogger.LogAlways("    Globals.CurrentUserLogged.IsFunctionAllowed(Globals.BackupRestore) = " + Globals.CurrentUserLogged.IsFunctionAllowed(Globals.BackupRestore).ToString(), this.GetType().Name, MethodInfo.GetCurrentMethod().Name);

                            ((DevExpress.XtraBars.BarItem)btnRestore).Enabled = Globals.CurrentUserLogged.IsFunctionAllowed(Globals.BackupRestore) && Globals.LocalPcName.Trim() == System.Environment.MachineName.Trim();

                            // Connection parameters need an untrimmed name match, a current bus
                            // gateway id above 0 and the BusConnectionParameters right; otherwise
                            // the button is disabled.
                            if (Globals.LocalPcName == System.Environment.MachineName && Globals.CurrentFalconGatewayID > 0 && Globals.CurrentUserLogged.IsFunctionAllowed(Globals.BusConnectionParameters))
                                ((DevExpress.XtraBars.BarItem)btnConnectionParameter).Enabled = true;
                            else
                                ((DevExpress.XtraBars.BarItem)btnConnectionParameter).Enabled = false;
                            break;

                        // These codes set the KNX indicator to connecting (id 27) and the
                        // access-control gateways to NotConnected. The fixed GUID and an
                        // unresolved kind are ignored.
                        case 3000:
                        case 10007:
                        case 20102:
                            if (GatewayGUID != "11111111-1111-1111-1111-111111111111" && gatewayKind > -1)
                            {
                                switch (gatewayKind)
                                {
                                    case (int)BIG.Static.Enum.GatewayKind.KNX:
                                        SetFalconGatewayStatus(Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\SB_KNX_connecting.png")), 27 /*FALCON_CONNECTION_START*/);
                                        SetTextStatus(InfoDescription);
                                        // Marks that a status event has been seen, which arms the
                                        // connected-icon switch in the address-update handler.
                                        firstFalconGatewayStatusEventReceived = true;
                                        break;
                                    case (int)BIG.Static.Enum.GatewayKind.AssaAbloy:
                                        SetAssaAbloyGatewayStatus(BIG.Static.Enum.GatewayStatus.NotConnected);
                                        SetTextStatus(InfoDescription);
                                        break;

                                    case (int)BIG.Static.Enum.GatewayKind.Salto:
                                        SetSaltoGatewayStatus(BIG.Static.Enum.GatewayStatus.NotConnected);
                                        SetTextStatus(InfoDescription);
                                        break;
                                }

                            }
                            break;
                        // This code sets the KNX indicator to connected (id 26) and the
                        // access-control gateways to Connected, logging each case.
                        case 3001:
                            if (GatewayGUID != "11111111-1111-1111-1111-111111111111" && gatewayKind > -1)
                            {
                                switch (gatewayKind)
                                {
                                    case (int)BIG.Static.Enum.GatewayKind.KNX:
                                        Globals.BigLogger?.LogAlways("INFOCODE_FALCON_CONNECTION_OK", null, null);
                                        SetFalconGatewayStatus(Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\SB_KNX_connected.png")), 26 /*FALCON_CONNECTION_OK*/);
                                        SetTextStatus(InfoDescription);
                                        firstFalconGatewayStatusEventReceived = true;
                                        break;
                                    case (int)BIG.Static.Enum.GatewayKind.AssaAbloy:
                                        Globals.BigLogger?.LogAlways("INFOCODE_ASSA_ABLOY_CONNECTION_OK", null, null);
                                        SetAssaAbloyGatewayStatus(BIG.Static.Enum.GatewayStatus.Connected);
                                        SetTextStatus(InfoDescription);
                                        break;

                                    case (int)BIG.Static.Enum.GatewayKind.Salto:
                                        Globals.BigLogger?.LogAlways("INFOCODE_SALTO_CONNECTION_OK", null, null);
                                        SetSaltoGatewayStatus(BIG.Static.Enum.GatewayStatus.Connected);
                                        SetTextStatus(InfoDescription);
                                        break;
                                }
                            }
                            break;
                        // These codes set the KNX indicator to disconnected (id 28) and the
                        // access-control gateways to NotConnected.
                        case 20001:
                        case 20002:
                        case 20101:
                        case 20103:
                            if (GatewayGUID != "11111111-1111-1111-1111-111111111111" && gatewayKind > -1)
                            {
                                switch (gatewayKind)
                                {
                                    case (int)BIG.Static.Enum.GatewayKind.KNX:
                                        SetFalconGatewayStatus(Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\SB_KNX_disconnected.png")), 28 /*FALCON_CONNECTION_ERROR*/);
                                        SetTextStatus(InfoDescription);
                                        firstFalconGatewayStatusEventReceived = true;
                                        break;
                                    case (int)BIG.Static.Enum.GatewayKind.AssaAbloy:
                                        SetAssaAbloyGatewayStatus(BIG.Static.Enum.GatewayStatus.NotConnected);
                                        SetTextStatus(InfoDescription);
                                        break;

                                    case (int)BIG.Static.Enum.GatewayKind.Salto:
                                        SetSaltoGatewayStatus(BIG.Static.Enum.GatewayStatus.NotConnected);
                                        SetTextStatus(InfoDescription);
                                        break;
                                }
                            }
                            break;
                        // Undoes the lockout made by CryptographyError, restoring menus, the
                        // client panel, the ribbon and the timer. When the flag is not set, this
                        // code does nothing.
                        case 5004:
                            if (Globals.IgnoreBIGServer3CryptoError)
                            {
                                Globals.IgnoreBIGServer3CryptoError = false;
                                ActiveAllMenu();
                                ShowClientPanel();

                                CloseFormWaiting();
                                CloseClientPanel();

                                ((Control)ribbon).Enabled = true;
                                Globals.CanElapsTimer = true;
                                MaxRoomAcceptedWarning();
                            }
                            break;

                        // Any other info code is logged in full, with all its fields, and its
                        // description is shown in the status bar.
                        default:
                            Globals.BigLogger.LogAlways(string.Format("{0} {1} {2} {3} {4}", GatewayGUID, InfoLevel, InfoCode, InfoDescription, InfoParametersXML), this.GetType().Name, MethodInfo.GetCurrentMethod().Name);
                            SetTextStatus(InfoDescription);
                            break;
                    }
                }
                catch (Exception exp)
                {
                    Globals.BigLogger?.LogException(exp, this.GetType().Name, MethodInfo.GetCurrentMethod().Name, null);
                }
            }
        }



        /// <summary>
        /// The pending bus operation count is shown only for the current bus gateway. A count of 0
        /// or less hides the indicator, and events from other gateways are ignored.
        /// </summary>
        private void BigSrv3EventSink_OnEventRequestedOperationsCount(string InstanceGUID, int Count)
        {
            if (InstanceGUID == Globals.CurrentFalconGatewayInstanceGuid)
            {
                if (Count > 0)
                {
                    txtFailedBusOperation.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                    txtFailedBusOperation.Caption = Count.ToString();
                }
                else
                {
                    txtFailedBusOperation.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                }
            }

        }

        /// <summary>
        /// Updates the one scenario registered under its database id; scenarios that are not
        /// registered are ignored.
        /// </summary>
        private void BigSrv3EventSink_OnEventScenarioRunning(int ScenarioDBID, string ScenarioRequestGUID, bool RunningState)
        {
            if (Globals.ScenarioRunningEventsDispatcher != null && Globals.ScenarioRunningEventsDispatcher.ContainsKey(ScenarioDBID))
            {
                ((AnalyticDevice_Scenario)Globals.ScenarioRunningEventsDispatcher[ScenarioDBID]).UpdateRunningState(RunningState);
            }
        }
    }
}
