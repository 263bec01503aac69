/*
 * Event handlers for the main form: pushing the current date, time and plant code to bus addresses
 * stored in the SETTINGS table, deciding whether planner appointments may be dragged or resized,
 * handling the plant configuration dialog, and saving card edits, including CISA validity dates.
 * Most planner handlers read the reservation ID from the first attribute of the XML root in the
 * appointment's Description, load the reservation through Globals.BigQuery and set e.Allow from
 * its fields. Card handlers write one field to CardLoaded, call SaveChanges with the logged-in
 * username and, for CISA fields, call NeedToRewriteCISA. Several modal dialogs are opened with
 * _ignoreInsertingCard set to true, and the flag is cleared once they close.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using System.Collections;
using System.ComponentModel;

using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using DevExpress.XtraEditors;
using DevExpress.XtraScheduler;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraGrid.Views.Grid;

using Cryptography = BIG.Static.Cryptography;
using Timer = System.Windows.Forms.Timer;
using Enum = BIG.Static.Enum;

using Globals = Melveto.WCS.Package.Globals;
using BIG.Database.Classes;
using BIG.Static;

namespace Melveto.WCS.Package
{
    public partial class MainForm : RibbonForm
    {
        //INIZIO Population e gestione Planner

        #region EVENTS
        private void btnSendDataOnBus_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // Both are filled by AddressSplit on each write; only address is used, and
                // deviceId is discarded.
                string address = "", deviceId = "";

                // Each of the three addresses is read from SETTINGS under a name made of the
                // current gateway instance GUID plus a suffix, so every gateway instance has its
                // own addresses. An empty string means no address is configured.
                string dateAddress = BIG.Static.DB.GetDatabaseParameter(
                    Globals.BigQuery.ConnectionString,
                    "SETTINGS",
                    new string[0],
                    new string[0],
                    "NAME",
                    Globals.CurrentFalconGatewayInstanceGuid + "_DateAddress",
                    "VALUE",
                    string.Empty,
                    true
                );
                string timeAddress = BIG.Static.DB.GetDatabaseParameter(
                    Globals.BigQuery.ConnectionString,
                    "SETTINGS",
                    new string[0],
                    new string[0],
                    "NAME",
                    Globals.CurrentFalconGatewayInstanceGuid + "_TimeAddress",
                    "VALUE",
                    string.Empty,
                    true
                );
                string plantAddress = BIG.Static.DB.GetDatabaseParameter(
                    Globals.BigQuery.ConnectionString,
                    "SETTINGS",
                    new string[0],
                    new string[0],
                    "NAME",
                    Globals.CurrentFalconGatewayInstanceGuid + "_PlantCodeAddress",
                    "VALUE",
                    string.Empty,
                    true
                );

                // Invio valore del giorno
                if (dateAddress != "")
                {
                    // Each of the three sends below is independent: a missing address shows a
                    // message and skips only that value.
                    string value = BIG.Static.BIG.GetDateWelbeRiaFormat(DateTime.Now);

                    long count;
                    // The write happens only when AddressSplit succeeds, so a malformed address is
                    // skipped without any message. The count output is not used.
                    if (BIG.Static.BIG.AddressSplit(dateAddress, out address, out deviceId))
                        Globals.BIGSrv3.Write(
                            Globals.CurrentFalconGatewayInstanceGuid,
                            address,
                            value,
                            0,
                            out count
                        );
                }
                else
                    MessageBox.Show(MultiLang.ml.ml_string(706,
                        "E' necessario definire l'Indirizzo per l'invio della Data ai punti di accesso!!!"));
                // Invio valore dell' ora
                if (timeAddress != "")
                {
                    // The weekday name comes from the DayOfWeek enum's ToString, for example
                    // "Monday ", and is followed by the time in the format returned by
                    // GetTimeWelbeRiaFormat.
                    string value = DateTime.Today.DayOfWeek + " " + BIG.Static.BIG.GetTimeWelbeRiaFormat(DateTime.Now);

                    long count;
                    if (BIG.Static.BIG.AddressSplit(timeAddress, out address, out deviceId))
                        Globals.BIGSrv3.Write(
                            Globals.CurrentFalconGatewayInstanceGuid,
                            address,
                            value,
                            0,
                            out count
                        );
                }
                else
                    MessageBox.Show(MultiLang.ml.ml_string(707, "E' necessario definire l'Indirizzo per l'invio dell'Ora ai punti di accesso!!!"));

                // Invio valore del codice impianto
                if (plantAddress != "")
                {
                    // Unlike the date and time, a plant address that cannot be split gives no
                    // message, and nothing is sent.
                    if (BIG.Static.BIG.AddressSplit(plantAddress, out address, out deviceId))
                    {
                        long count;
                        Globals.BIGSrv3.Write(
                            Globals.CurrentFalconGatewayInstanceGuid,
                            address,
                            Globals.PlantCode,
                            0,
                            out count
                        );
                    }
                }
                else
                    MessageBox.Show(MultiLang.ml.ml_string(709,
                        "E' necessario definire l'Indirizzo per l'invio del Codice Impianto ai punti di accesso"));
            }
            catch (Exception ex)
            { Globals.BigLogger?.LogException(ex); }
        }
        /// <summary>
        /// Opens the configuration dialog modally, passing the main form's size, and disposes it
        /// once it closes.
        /// </summary>
        private void btnPreConditioningConfiguration_ItemClick(object sender, ItemClickEventArgs e)
        {
            var authForm = new BookedNonBookedManagement(this.Size);
            authForm.ShowDialog();
            authForm.Close();
            authForm.Dispose();
        }
        private void scrlButtomTab_Resize(object sender, EventArgs e)
        {
            ResizeTabGestioneZone();
        }
        /// <summary>
        /// Inserts or updates the expanded state of a group, keyed by the pair (GroupKind,
        /// GroupName). A matching entry is updated in place, and a new pair is appended, so the
        /// list never holds two entries for the same pair.
        /// </summary>
        private void UpdateGroupAreaState(int GroupKind, string GroupName, bool Expanded)
        {
            int index = Globals.GroupAreaStates.FindIndex(area => area.GroupKind == GroupKind && area.Groupname == GroupName);
            if (index > -1)
            {
                Globals.GroupAreaStates[index].GroupExpanded = Expanded;
            }
            else
            {
                Globals.GroupAreaStates.Add(new GroupAreaState(GroupKind, GroupName, Expanded));
            }
        }
        /// <summary>
        /// Saves the splitter position as a SETTINGS row filtered by ID_USER, so each user gets
        /// their own saved layout. It runs on every splitter move.
        /// </summary>
        private void splitContainerCustomerStaff_SplitterMoved(object sender, EventArgs e)
        {
            BIG.Static.DB.SetDatabaseParameter(
                Globals.BigQuery.ConnectionString,
                "SETTINGS",
                new string[] { "ID_USER" },
                new string[] { Globals.CurrentUserLogged.ID.ToString() },
                "NAME",
                Globals.Settings_CustomerStaffSplitterPosition,
                "VALUE",
                splitContainerCustomerStaff.SplitterPosition.ToString()
            );
        }
        private void btnCardRangeDetails_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Set while the modal dialog is open and cleared afterwards.
            _ignoreInsertingCard = true;

            CardsSummaryCounter form = new CardsSummaryCounter();
            form.ShowDialog();
            form.Close();
            form.Dispose();

            _ignoreInsertingCard = false;
        }

        #region EVENTS PLANNER
        /// <summary>
        /// Suite reservations, where IDSuiteReservation is 1 or more, cannot be dragged to another
        /// resource. A reservation that cannot be found does not block the drag.
        /// </summary>
        private void PlannerControl_AllowAppointmentDragBetweenResources(object sender, AppointmentOperationEventArgs e)
        {
            XmlDocument xDoc = new XmlDocument();
            // The appointment Description is expected to hold XML whose root's first attribute is
            // the reservation ID. A missing or non-numeric attribute throws, and this handler does
            // not catch it.
            xDoc.Load(new StringReader(e.Appointment.Description));
            XmlElement xRoot = xDoc.DocumentElement;
            SelraLio res = null;
            if (Globals.BigQuery.GetReservationByID(Convert.ToInt32(xRoot.Attributes[0].Value), out res))
            {
                e.Allow = res.IDSuiteReservation < 1;
            }
            else
            {
                e.Allow = true;
            }
        }
        /// <summary>
        /// Moves an appointment that starts or ends outside the working hours by a buffer of the
        /// working-day length plus two hours. Example: with hours 8 to 18 the buffer is 10h + 2h =
        /// 12h. A drop starting at 20:00 with a duration of 12h or less moves back to 08:00 the
        /// same day. A longer one moves forward to 08:00 the next day.
        /// </summary>
        private void CorrectAppointmentParameters(AppointmentDragEventArgs e)
        {
            TimeSpan sStart = new TimeSpan(Globals.PlannerWorkingHoursStart, 0, 0);
            TimeSpan sEnd = new TimeSpan(Globals.PlannerWorkingHoursEnd, 0, 0);
            // Despite the name, this span is two hours.
            TimeSpan oneHour = TimeSpan.FromHours(2);
            TimeSpan workingHours = sEnd - sStart;
            TimeSpan nBuffer = workingHours.Add(oneHour); //Durata dell'orario di lavoro più 2 ore di buffer
            DateTime initialStart = e.EditedAppointment.Start;

            if (e.EditedAppointment.Start.TimeOfDay < sStart || e.EditedAppointment.Start.TimeOfDay >= sEnd)
            {
                bool greaterNBuffer = e.EditedAppointment.Duration > nBuffer;
                e.EditedAppointment.Start = greaterNBuffer ? e.EditedAppointment.Start + nBuffer : e.EditedAppointment.Start - nBuffer;
                // Checks whether the span from the shifted start, covering the duration plus the
                // buffer, still contains the interval under the cursor. If it does not, the shift
                // is redone from the original start in the opposite direction.
                TimeInterval totalTime = new TimeInterval(e.EditedAppointment.Start, (e.EditedAppointment.Start + e.EditedAppointment.Duration) + nBuffer);
                if (!totalTime.Contains(e.HitInterval))
                {
                    greaterNBuffer = !greaterNBuffer;
                    e.EditedAppointment.Start = greaterNBuffer ? initialStart + nBuffer : initialStart - nBuffer;
                }
            }
            // The end is checked after any start correction, using the same buffer. The direction
            // is chosen again by comparing the duration with the buffer.
            if (e.EditedAppointment.End.TimeOfDay >= sEnd || e.EditedAppointment.End.TimeOfDay < sStart)
            {
                e.EditedAppointment.End = e.EditedAppointment.Duration > nBuffer ? e.EditedAppointment.End - nBuffer : e.EditedAppointment.End + nBuffer;
            }
        }
        /// <summary>
        /// Called while dragging. A booked reservation may only be moved to its arrival date in the
        /// day view (PlannerView 0), or to its exact arrival date and time in the other views.
        /// Reservations in any other state move freely. Unlike the allow handlers, a reservation
        /// that cannot be found blocks the drag.
        /// </summary>
        private void PlannerControl_AppointmentDrag(object sender, AppointmentDragEventArgs e)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.Load(new StringReader(e.SourceAppointment.Description));
            XmlElement xRoot = xDoc.DocumentElement;
            SelraLio reservation0 = null;
            if (Globals.BigQuery.GetReservationByID(Convert.ToInt32(xRoot.Attributes[0].Value), out reservation0))
            {
                e.Allow = (int)reservation0.State == (int)Enum.ReservationState.Booked ?
                    (int)Globals.PlannerView == 0 ? (reservation0.ArrivalDate.Date == e.EditedAppointment.Start.Date) : (reservation0.ArrivalDate == e.EditedAppointment.Start)
                    : true;

            }
            else
            {
                e.Allow = false;
            }
            // Whatever the reservation check returned, a drop on a resource ID of 0 or less is
            // refused.
            e.Allow = e.Allow && (int)e.EditedAppointment.ResourceId > 0;
            // Working-hour correction runs only outside the day view, and only when
            // PlannerUseWorkingHours is on.
            if ((int)Globals.PlannerView != 0 && Globals.PlannerUseWorkingHours)
                CorrectAppointmentParameters(e);
        }
        /// <summary>
        /// Same rule as the between-resources handler: suite reservations cannot be dragged, and
        /// unknown reservations can.
        /// </summary>
        private void PlannerControl_AllowAppointmentDrag(object sender, AppointmentOperationEventArgs e)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.Load(new StringReader(e.Appointment.Description));
            XmlElement xRoot = xDoc.DocumentElement;
            SelraLio res = null;
            if (Globals.BigQuery.GetReservationByID(Convert.ToInt32(xRoot.Attributes[0].Value), out res))
            {
                e.Allow = res.IDSuiteReservation < 1;
            }
            else
            {
                e.Allow = true;
            }
        }
        /// <summary>
        /// While _isResizing is set, every resize is refused and logged at level 99. Otherwise
        /// suite reservations are refused, and reservations whose customer is Archived are refused.
        /// If the reservation or customer lookup fails, the resize is allowed.
        /// </summary>
        private void PlannerControl_AllowAppointmentResize(object sender, AppointmentOperationEventArgs e)
        {
            if (!_isResizing)
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(new StringReader(e.Appointment.Description));
                XmlElement xRoot = xDoc.DocumentElement;
                SelraLio reservation = null;
                if (Globals.BigQuery.GetReservationByID(Convert.ToInt32(xRoot.Attributes[0].Value),
                    out reservation))
                {
                    if (reservation.IDSuiteReservation < 1)
                    {
                        string surname = null;
                        Enum.CustomerStaffState state = default(Enum.CustomerStaffState);
                        if (Globals.BigQuery.GetCustomerStaffSurnameAndStateByID(reservation.IDCustomer,
                            out surname, out state))
                        {
                            e.Allow = state != Enum.CustomerStaffState.Archived;
                        }
                        else
                            e.Allow = true;
                    }
                    else
                    {
                        e.Allow = false;
                    }
                }
                else
                    e.Allow = true;
            }
            else
            {
                e.Allow = false;
                Globals.BigLogger.Log(99, "PlannerControl_AllowAppointmentResize resizing: can NOT resize");
            }
        }
        #endregion
        /// <summary>
        /// Opens the plant configuration dialog. The timers and the BIGSrv3 event sink are paused
        /// around the dialog only when Globals.LocalPcName equals this machine's name.
        /// </summary>
        private void btnInstanceGUIDConfiguration_ItemClick(object sender, ItemClickEventArgs e)
        {
            _ignoreInsertingCard = true;

            if (Globals.LocalPcName == Environment.MachineName)
            {
                #region TIMERS LOCK
                // Stop nel caso il PC sia quello del server di BIGSERVER3
                Globals.CanElapsTimer = false;
                // Background work is halted here: CanElapsTimer is cleared, the alarm,
                // hardware-key and events-list timers are stopped, the event sink is detached, and
                // the DB change timer is stopped. The unlock region reverses these steps.
                _timerControlAlarmActive.Stop();
                _timerControlHardwareKeys.Stop();
                _timerRefreshEventsList.Stop();
                DetachBigSrv3EventSinkEvents();
                _timerDataChangeDB.Stop();
                #endregion

                PlantsConfiguration form = new PlantsConfiguration();
                form.ShowDialog();

                // A restart request takes priority over refreshing the card programmer gateway;
                // only one of the two runs. After Close is called, the code still disposes the
                // dialog and restarts the timers.
                if (form.RestartWCS)
                {
                    MessageBox.Show(MultiLang.ml.ml_string(1220,
                        "L'applicazione verrà ora chiusa e dovrà essere riavviata manualmente!"),
                        MultiLang.ml.ml_string(1221, "Informazione"));
                    Close();
                }
                else if (form.RefreshCardProgrammerGatewayClient)
                {
                    RefreshCardProgrammerGatewayClient();
                }

                form.Close();
                form.Dispose();
                form = null;
                #region DEBUG
                if (Globals.DEBUG)
                {
                    // In debug mode the title is rebuilt from the application version and the DB
                    // version, which may have changed during configuration.
                    Text = "WCS - v." + Application.ProductVersion + " - Versione database " +
                           Globals.BIGSrv3.DBVersion().ToString();
                }
                #endregion
                #region TIMERS UNLOCK
                // Timers are restarted in the reverse order they were stopped, with the event sink
                // attached before the flag lets timers elapse again. The events list timer
                // restarts only when HistoryRefresh is set.
                _timerDataChangeDB.Start();
                AttachBigSrv3EventSinkEvents();
                Globals.CanElapsTimer = true;
                _timerControlAlarmActive.Start();
                _timerControlHardwareKeys.Start();
                if (Globals.HistoryRefresh)
                    _timerRefreshEventsList.Start();
                #endregion
            }
            else
            {
                // Same dialog handling as above, but with no timer or event-sink pause, because
                // this machine is not the local PC named in the settings.
                PlantsConfiguration form = new PlantsConfiguration();
                form.ShowDialog();

                if (form.RestartWCS)
                {
                    MessageBox.Show(MultiLang.ml.ml_string(1220,
                        "L'applicazione verrà ora chiusa e dovrà essere riavviata manualmente!"),
                        MultiLang.ml.ml_string(1221, "Informazione"));
                    Close();
                }
                else if (form.RefreshCardProgrammerGatewayClient)
                {
                    RefreshCardProgrammerGatewayClient();
                }

                form.Close();
                form.Dispose();
                form = null;
            }

            _ignoreInsertingCard = false;
        }

        /// <summary>
        /// Non-group rows get the configured height. If that height is below 15,
        /// PlannerSettingsAlignment and PlannerButtonsSettings are called first, before the value
        /// is read. Group rows keep the grid's own height.
        /// </summary>
        private void grdPlannerView_CalcRowHeight(object sender, RowHeightEventArgs e)
        {
            if (Globals.PlannerGridRowHeight < 15)
            {
                PlannerSettingsAlignment();
                PlannerButtonsSettings();
            }
            if (!(sender as GridView).IsGroupRow(e.RowHandle))
                e.RowHeight = Globals.PlannerGridRowHeight;
        }
        /// <summary>
        /// Appointments with no display text still show their start as "dd/MM/yyyy HH:mm" in the
        /// tooltip.
        /// </summary>
        private void PlannerControl_AppointmentViewInfoCustomizing(object sender, AppointmentViewInfoCustomizingEventArgs e)
        {
            if (e.ViewInfo.DisplayText == string.Empty)
            {
                e.ViewInfo.ToolTipText = "Inizio " + e.ViewInfo.Appointment.Start.ToString("dd/MM/yyyy HH:mm");
            }
        }
        /// <summary>
        /// Syncs the gateway with the first card programmer of the current plant. It reconnects
        /// only when the host or port changed, but updates the cryptography flag and key on every
        /// call. Throws if the plant has no card programmers.
        /// </summary>
        public void RefreshCardProgrammerGatewayClient()
        {
            bool reconnect = false;

            if (Globals.CardProgrammerGateway.Host != PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].Host ||
                Globals.CardProgrammerGateway.Port != PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].Port)
            {
                // On an endpoint change, the gateway is disconnected and the status bar shows the
                // disconnected card-reader icon and a stopped daemon before the new host and port
                // are set.
                Globals.CardProgrammerGateway.Disconnect();
                SetWCPCardProgrammerGatewayStatus(Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\SB_Cardreader_disconnected.png")), 23);
                SetCISADeamonStatus(CISADeamonStatus.DeamonNotRunnig);

                Globals.CardProgrammerGateway.Host = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].Host;
                Globals.CardProgrammerGateway.Port = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].Port;

                reconnect = true;
            }

            Globals.CardProgrammerGateway.UseCryptography = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].UseCrypto;
            // The stored key is decrypted with TripleDES plus a fixed salt string before the
            // gateway uses it.
            Globals.CardProgrammerGateway.CryptoKey = Cryptography.DecryptMessage(
                Enum.CryptographyAlgorithm.TripleDESAlgorithmWithAdditionalSalt,
                PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].CryptoKey,
                "CARD_PROGRAMMER_SALT_PLACEHOLDER"
            );

            if (reconnect)
            {
                // Waits about 2 seconds (200 × 10 ms) before reconnecting, pumping messages with
                // DoEvents so the UI keeps repainting during the wait.
                for (int i = 0; i < 200; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }

                Globals.CardProgrammerGateway.Connect();
            }
        }
        /// <summary>
        /// Opens the calendar dialog modally, passing the main form's size, and disposes it
        /// afterwards.
        /// </summary>
        private void btnCalendarConfiguration_ItemClick(object sender, ItemClickEventArgs e)
        {
            Calendars form = new Calendars(this.Size);
            form.ShowDialog();
            form.Close();
            form.Dispose();
        }
        #region EVENTS PLANNER
        /// <summary>
        /// Shared handler for the three view buttons. The sender picks the PlannerView. Any other
        /// sender keeps the current view but still reloads.
        /// </summary>
        private void PlannerControlChangeView(object sender, EventArgs e)
        {
            try
            {
                if (Globals.frmMessageWaiting != null)
                    Globals.frmMessageWaiting.DisplayFormShow(
                        ConstantsTranslatable.MessageHeaderLoadingPlanner,
                        ConstantsTranslatable.MessagePleaseWait
                    );
                // DoEvents lets the waiting form paint before the slow reload blocks the UI
                // thread.
                Application.DoEvents();
                if (sender == plannerViewDays)
                    Globals.PlannerView = PlannerView.day;
                else if (sender == plannerViewTime)
                    Globals.PlannerView = PlannerView.time;
                else if (sender == plannerViewAgenda)
                    Globals.PlannerView = PlannerView.agenda;
                ReloadPlannerView();
                CloseFormWaiting();
                ShowClientPanel();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        /// <summary>
        /// In agenda view only the resource whose ID equals CurrentEnvironmentDailyPlanner is kept,
        /// and every other resource is cancelled. The other views keep all resources.
        /// </summary>
        private void PlannerStorage_FilterResource(object sender, PersistentObjectCancelEventArgs e)
        {
            try
            {
                if (Globals.PlannerView == PlannerView.agenda)
                {
                    Resource resource = (Resource)e.Object;
                    e.Cancel = !(Convert.ToInt32(resource.Id) == CurrentEnvironmentDailyPlanner);
                }
                else
                    e.Cancel = false;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        /// <summary>
        /// The daily planner shows appointments without their description text.
        /// </summary>
        private void DailyPlannerControl_InitAppointmentDisplayText(object sender, AppointmentDisplayTextEventArgs e)
        {
            e.Description = string.Empty;
        }
        /// <summary>
        /// Resets the day count to 5 whenever the visible interval changes.
        /// </summary>
        private void DailyPlannerControl_VisibleIntervalChanged(object sender, EventArgs e)
        {
            DailyPlannerControl.DayView.DayCount = 5;
        }
        /// <summary>
        /// Only leaf nodes whose Tag is a BIGEnvironmentDB reload the daily planner. Group nodes
        /// and untagged nodes are ignored.
        /// </summary>
        private void TrlEnvironmentDailyPlanner_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            try
            {
                if (e.Node != null && !e.Node.HasChildren && e.Node.Tag != null && e.Node.Tag is BIGEnvironmentDB)
                {
                    ReloadDailyPlannerViewOnChangeEnvironment(((BIGEnvironmentDB)e.Node.Tag).ID);
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        /// <summary>
        /// Shows the daily planner for one environment. The area tree is built only when it is
        /// empty or a reload is forced. The method then focuses the environment's node, updates the
        /// room label and refreshes the planner.
        /// </summary>
        private void ReloadDailyPlannerViewOnChangeEnvironment(int idEnvironment)
        {
            try
            {
                if (Globals.frmMessageWaiting != null)
                    Globals.frmMessageWaiting.DisplayFormShow(
                        ConstantsTranslatable.MessageHeaderLoadingPlanner,
                        ConstantsTranslatable.MessagePleaseWait
                    );
                Application.DoEvents();

                if (trlEnvironmentDailyPlanner.Nodes.Count() == 0 || Globals.ForceReloadResourceTreeDailyView)
                {
                    trlEnvironmentDailyPlanner.Columns[0].Caption = ConstantsTranslatable.ColonnaTreeAree;
                    trlEnvironmentDailyPlanner.ClearNodes();
                    // The node lookup dictionaries are filled by reference here.
                    // AreaNodeByIDEnviron, used below, is only valid once this has run at least
                    // once.
                    WCS.Package.ConfigurationUtilities.LoadTreeAreas(
                        trlEnvironmentDailyPlanner,
                        ref AreaNodeByIDEnviron,
                        ref AreaNodeByIDMasterFunction,
                        ref EnvNodeByIDAddress,
                        ref EnvNodeByIDDevice,
                        ref NodeByIDArea,
                        false,
                        true
                    );
                    // The force flag is cleared so later environment changes reuse the existing
                    // tree.
                    Globals.ForceReloadResourceTreeDailyView = false;
                }

                pnggrpPlannerDayView.BringToFront();

                #region posizionamento al receional corretto
                // An environment can map to several nodes. Only the first one in the ArrayList
                // sets the label and gets focus. If the ID is missing, the label keeps its
                // previous text.
                if (AreaNodeByIDEnviron.ContainsKey(idEnvironment) == true)
                {
                    ArrayList nodes = (ArrayList)AreaNodeByIDEnviron[idEnvironment];
                    foreach (TreeListNode node in nodes)
                    {
                        lblPlannerDailyRoomName.Text = ((BIGEnvironmentDB)node.Tag).NRoom + " - " + ((BIGEnvironmentDB)node.Tag).CustomDescription;

                        trlEnvironmentDailyPlanner.FocusedNode = node;
                        break;
                    }
                }

                lblPlannerDailyRoomName.Show();
                #endregion

                // This is the ID that PlannerStorage_FilterResource compares against in agenda
                // view, so it is set before the data refresh below.
                CurrentEnvironmentDailyPlanner = idEnvironment;

                DailyPlannerControl.DayView.DayCount = 5;
                DailyPlannerControl.RefreshData();
                DailyPlannerControl.Refresh();

                CloseFormWaiting();
                ShowClientPanel();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        #endregion
        #endregion

        private void lblCardNote_Click(object sender, EventArgs e)
        {

        }

        private void grpCustomerStaff_Paint(object sender, PaintEventArgs e)
        {

        }
        // Inizio Gestione Card
        private void editCardNote_EditValueChanged(object sender, EventArgs e)
        {
            // The note is saved as soon as it changes, under the logged-in username. The save is
            // skipped while _anotherFunctionRun is set.
            try
            {
                if (!_anotherFunctionRun)
                {
                    CardLoaded.Note = editCardNote.Text;
                    CardLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Same immediate save as the note, with an extra null check on CardLoaded.
        /// </summary>
        private void editCardInfoName_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (!_anotherFunctionRun && CardLoaded != null)
                {
                    CardLoaded.InfoName = editCardInfoName.Text;
                    CardLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// The surname is saved on every change unless _anotherFunctionRun is set.
        /// </summary>
        private void editCardInfoSurname_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (!_anotherFunctionRun)
                {
                    CardLoaded.InfoSurname = editCardInfoSurname.Text;
                    CardLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// The flag to keep the card at check-out is saved as soon as the box is toggled, unless
        /// _anotherFunctionRun is set.
        /// </summary>
        private void chkCardKeepAtCheckOut_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!_anotherFunctionRun)
                {
                    CardLoaded.KeepAtCheckOut = chkCardKeepAtCheckOut.Checked;
                    CardLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Tree nodes in the daily planner can never be dragged. This handler and the one below
        /// both refuse the drag.
        /// </summary>
        private void trlEnvironmentDailyPlanner_DragObjectStart(object sender, DragObjectStartEventArgs e)
        {
            e.Allow = false;
        }

        private void trlEnvironmentDailyPlanner_BeforeDragNode(object sender, BeforeDragNodeEventArgs e)
        {
            e.CanDrag = false;
        }

        private void PlannerControl_CustomDrawAppointment(object sender, CustomDrawObjectEventArgs e)
        {

        }

        /// <summary>
        /// The flyout's end time is replaced with the reservation's departure date. If the
        /// reservation is not found, the planner's own end is kept.
        /// </summary>
        private void PlannerControl_CustomizeAppointmentFlyout(object sender, CustomizeAppointmentFlyoutEventArgs e)
        {
            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(new StringReader(e.Appointment.Description));
                XmlElement xRoot = xDoc.DocumentElement;
                SelraLio reservation = null;
                if (Globals.BigQuery.GetReservationByID(
                    Convert.ToInt32(xRoot.Attributes[0].Value), out reservation))
                {
                    e.End = reservation.DepartureDate;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// This handler is guarded by LoadingCard rather than _anotherFunctionRun. Appending the
        /// int 1 to an empty string gives "1" when checked and "" when unchecked.
        /// </summary>
        private void chkCISAOverridePrivacy_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (CardLoaded != null && !LoadingCard)
                {
                    string options = "";
                    if (chkCISAOverridePrivacy.Checked) options += 1;

                    CardLoaded.CISAOptions = options;
                    CardLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
                    // Every saved CISA change marks the card for rewriting through
                    // NeedToRewriteCISA(card, 0, true).
                    NeedToRewriteCISA(CardLoaded, 0, true);
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        #region Gestione Campo Scadenza
        private void txtStartValidityDateTimeCISA_Click(object sender, EventArgs e)
        {
            try
            {
                // The current date text is parsed with the Italian culture from BIG.Static and
                // used as the picker's starting value.
                DateEdit selectDate = new
                    DateEdit(Convert.ToDateTime(txtStartValidityDateTimeCISA.Text, BIG.Static.BIG.ITCultureInfo()));
                selectDate.ShowDialog();
                if (selectDate.Confirmation)
                {
                    // The new date keeps the hour and minute from the time box, splitting it at
                    // the first colon: "14:30" gives 14 and 30. Text without a colon throws, and
                    // the exception is logged.
                    DateTime newStart = new DateTime(
                        selectDate.SelectedDatetime.Year,
                        selectDate.SelectedDatetime.Month,
                        selectDate.SelectedDatetime.Day,
                        Convert.ToInt32(txtStartValidityTimeCISA.Text.Substring(0, txtStartValidityTimeCISA.Text.IndexOf(":"))),
                        Convert.ToInt32(txtStartValidityTimeCISA.Text.Substring(txtStartValidityTimeCISA.Text.IndexOf(":") + 1)),
                        0
                    );

                    CardLoaded.ValidFromDate = newStart;
                    CardLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
                    // The box is rebuilt as dd/MM/yyyy. "D2" only pads values below two digits, so
                    // a year such as 2024 is written in full.
                    txtStartValidityDateTimeCISA.Text = CardLoaded.ValidFromDate.Day.ToString("D2") + @"/" + CardLoaded.ValidFromDate.Month.ToString("D2") + @"/" + CardLoaded.ValidFromDate.Year.ToString("D2");

                    NeedToRewriteCISA(CardLoaded, 0, true);
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

        }
        private void txtStartValidityTimeCISA_Click(object sender, EventArgs e)
        {
            try
            {
                // The picker starts from the current "HH:mm" text, split at the first colon into
                // hour and minute strings.
                TimeEdit selectTime = new TimeEdit(
                    txtStartValidityTimeCISA.Text.Substring(0, txtStartValidityTimeCISA.Text.IndexOf(":")),
                    txtStartValidityTimeCISA.Text.Substring(txtStartValidityTimeCISA.Text.IndexOf(":") + 1)
                );
                // The bounds (0, 0) and (23, 45) are set before the dialog is shown so that they
                // apply to the selection.
                selectTime.SetMinMax(0, 0, 23, 45);
                if (selectTime.ShowDialog() == DialogResult.OK)
                {
                    // Only the time part changes; the date comes from CardLoaded.ValidFromDate.
                    // For example, a card valid from 03/05 at 09:00 set to 14:15 becomes 03/05 at
                    // 14:15.
                    DateTime timeStart = CardLoaded.ValidFromDate;
                    txtStartValidityTimeCISA.Text = selectTime.Hours.ToString("D2") + @":" + selectTime.Minutes.ToString("D2");
                    var newStart = new DateTime(timeStart.Year, timeStart.Month, timeStart.Day, selectTime.Hours, selectTime.Minutes, 0);
                    CardLoaded.ValidFromDate = newStart;

                    CardLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
                    NeedToRewriteCISA(CardLoaded, 0, true);
                }
                selectTime.Close();
                selectTime.Dispose();
                selectTime = null;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        #endregion
        #region Gestione Opzioni CISA
        /// <summary>
        /// Gestisce la visualizzazione della finestra per le opzioni CISA della card
        /// </summary>
        private void btnCisaOptions_Click(object sender, EventArgs e)
        {
            // The dialog edits CardLoaded. The card is marked for a CISA rewrite only when the
            // dialog reports that something changed.
            CisaCardOptions options = new CisaCardOptions(CardLoaded);
            options.ShowDialog();
            if (options.SomethingChanged)
            {
                NeedToRewriteCISA(CardLoaded, 0, true);
            }
        }
        /// <summary>
        /// Aggiorna la schermata con la data di scadenza della card CISA
        /// </summary>
        /// <param name="NewExpirationDate">La nuova data da visualizzare</param>
        private void UpdateEndValidityTimeCISA(DateTime NewExpirationDate)
        {
            if (NewExpirationDate == DateTime.MinValue)        //Scadenza Illimitata
            {
                txtEndValidityDateTimeCISA.Text = "";
                txtEndValidityTimeCISA.Text = "";
            }
            else
            {
                // Example: 7 March at 08:05 shows as "07/03/" followed by the year, and "08:05".
                txtEndValidityDateTimeCISA.Text = NewExpirationDate.Day.ToString("D2") + @"/" + NewExpirationDate.Month.ToString("D2") + @"/" + NewExpirationDate.Year.ToString("D2");
                txtEndValidityTimeCISA.Text = NewExpirationDate.Hour.ToString("D2") + @":" + NewExpirationDate.Minute.ToString("D2");
            }
        }
        #endregion
        // Fine Gestione Card
    }

}
