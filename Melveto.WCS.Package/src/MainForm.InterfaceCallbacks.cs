/*
 * Keeps MainForm's interface in step with events that other windows and background threads report:
 * license limits, configuration changes, the waiting form, bus telegrams, backup results, alarms,
 * automatic check-in and check-out, device refreshes, gateway disconnection and menu permissions.
 * Almost every method tests InvokeRequired on a control. If the test is true, it re-enters itself
 * through a matching delegate with this.Invoke, so its body always runs on the UI thread, and the
 * calling thread waits until that body, including any modal dialog it opens, is finished.
 * Exceptions in the bodies are mostly logged through Globals.BigLogger and swallowed. The methods
 * share form state such as CardLoaded, CustomerLoaded, PlannerStorage and several guard flags, and
 * a number of paths end by closing the main form.
 */
using System;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.ServiceProcess;
using System.Runtime.InteropServices;

using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraNavBar;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;
using DevExpress.Utils;

using Melveto.WCSComponents;
using Melveto.WCS.Package.AnalyticDevice;


using BIG;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Shared.Classes;
using BIG.Database.Classes;
using BIG.Gateways.Classes;
using Greatis.FormDesigner;

namespace Melveto.WCS.Package
{
    public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        #region Windows Form Designer generated code







        #endregion

        #region Refresh Interface




        #region Metodi accessibili dalle altre finestre per poter aggiornare l'interfaccia

        #region Max Room Accepted Warning

        /// <summary>
        /// Checks the room count against the license. MaxRoomAccepted returns false when the limit
        /// is exceeded and fills numberOfEnvironments, which is used only in the message text next
        /// to Globals.KeyLicence_MaxRooms. On false, users whose IDLevelProtection is 1 are sent to
        /// the ETS configuration so they can correct the plant. Every other user only sees the
        /// message, and the main form is closed.
        /// </summary>
        private void MaxRoomAcceptedWarning()
        {
            try
            {
                if (this != null)
                {
                    if (InvokeRequired)
                    {
                        //Richiami il metodo attraverso invoke: il delegato punta alla funzione.
                        MaxRoomAcceptedWarningDelegate Nuovo = new MaxRoomAcceptedWarningDelegate(MaxRoomAcceptedWarning);
                        // Invoke is synchronous, so the worker thread that raised the warning
                        // stays blocked until the message box and any configuration dialog opened
                        // below are closed.
                        Invoke(Nuovo);
                    }
                    else
                    {
                        int numberOfEnvironments;
                        // Only a false result triggers the warning; when the count is within the
                        // limit nothing is shown and nothing changes.
                        if (MaxRoomAccepted(out numberOfEnvironments) == false)
                        {
                            // Protection level 1 is the only level that gets a way to repair the
                            // configuration instead of having the application closed.
                            if (Globals.CurrentUserLogged.IDLevelProtection == 1)
                            {
                                MessageBox.Show(MultiLang.ml.ml_string(662, "E' stato rilevato un numero di ambienti superiore alla quantità consentita dalla versione in uso del SW WCS!!! L'attuale numero di ambienti dell'impianto è: ") + numberOfEnvironments.ToString() + ". " + MultiLang.ml.ml_string(663, "Il massimo numero di ambienti consentiti è: ") + Globals.KeyLicence_MaxRooms.ToString());
                                // _ignoreInsertingCard is held true for the whole time the
                                // configuration dialog is open. OpenETSConfiguration catches its
                                // own exceptions, so the reset on the line after it is always
                                // reached.
                                _ignoreInsertingCard = true;
                                this.OpenETSConfiguration();
                                _ignoreInsertingCard = false;
                            }
                            else
                            {
                                // Same text as the level 1 branch, with an extra sentence telling
                                // the user to contact the WCS administrator, because this user
                                // cannot open the configuration.
                                MessageBox.Show(MultiLang.ml.ml_string(662, "E' stato rilevato un numero di ambienti superiore alla quantità consentita dalla versione in uso del SW WCS!!! L'attuale numero di ambienti dell'impianto è: ") + numberOfEnvironments.ToString() + ". " + MultiLang.ml.ml_string(663, "Il massimo numero di ambienti consentiti è: ") + Globals.KeyLicence_MaxRooms.ToString() + ". " + MultiLang.ml.ml_string(740, "Contattare l'Amministratore del Sistema WCS per risolvere la problematica!!!"));
                                // Closing the main form here ends the session for a non-level-1
                                // user whenever the plant has more rooms than the license allows.
                                this.Close();
                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // Failures anywhere in the check, the dialogs or Close are only logged; the thread
                // that called the method never receives them.
                Globals.BigLogger?.LogException(Ex);
            }
        }

        #endregion

        #region Open ETS Configuration

        /// <summary>
        /// Opens the ETS configuration when the logged user holds the Globals.ETSConfiguration
        /// right. After the modal dialog closes, it re-runs the vendor object checks, reloads the
        /// grid settings and the loaded card, hides the waiting form and, in agenda view, can
        /// rebuild the daily planner. A user without the right sees an access-denied dialog and the
        /// main form is closed.
        /// </summary>
        private void OpenETSConfiguration()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    //Richiami il metodo attraverso invoke: il delegato punta alla funzione.
                    OpenETSConfigutations Nuovo = new OpenETSConfigutations(OpenETSConfiguration);
                    this.Invoke(Nuovo);
                }
                else
                {
                    if (Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ETSConfiguration))
                    {
                        // The dialog is built with the main form's current size.
                        Configuration Conf = new Configuration(this.Size);
                        // ShowDialog blocks until the user closes the configuration, so every
                        // refresh below sees the data as the dialog left it.
                        Conf.ShowDialog();
                        // The CISA, Assa Abloy and Salto checks run in this order before the two
                        // grid layouts are reloaded, so the grids are rebuilt after the object
                        // checks have run.
                        Globals.CheckExistCISAObjects();
                        Globals.CheckExistAssaAbloyObjects();
                        Globals.CheckExistSaltoObjects();

                        LoadSettingsgrdCommonAccesses();
                        LoadSettingsgrdRoomCard();

                        //Se la card è diversa da Null e ho selezionato un cliente in anagrafica (id cliente > 0)
                        if (CardLoaded != null && CardLoaded.ID > 0)
                        {
                            // The card is reloaded only when a card is loaded and its ID is
                            // positive. CardIdentification is converted to int for LoadCard.
                            LoadCard(Convert.ToInt32(CardLoaded.CardIdentification));
                        }

                        // Hiding the waiting form also sets Globals.CanElapsTimer back to true
                        // (see CloseFormWaiting).
                        this.CloseFormWaiting();

                        //Nel momento in cui modifico i dati che risiedono nel DB e c'è un funzionamento non standard dell'applicativo dove il server WCS riceve un evento dal CU (se arrivano più eventi, il WCS ne fotografa uno solo e gli altri li perde.) devo forzare la ricostruzione del treelist del planner giornaliero
                        if (Globals.ForceReloadResourceTreeDailyView && Globals.PlannerView == PlannerView.agenda)
                        {
                            //In modalità agenda, reicaro il planner giornaliero con la stanza precedentemente selezionata per poter mantenere invariata la selezione della stanza!
                            ReloadDailyPlannerViewOnChangeEnvironment(CurrentEnvironmentDailyPlanner);
                        }
                        // ShowDialog forms are not disposed when they close, so the dialog is
                        // closed and disposed explicitly once all the refresh work is done.
                        Conf.Close();
                        Conf.Dispose();
                    }
                    else
                    {
                        // The access-denied dialog is modal. After it is dismissed and disposed,
                        // the main form closes, so a user without the configuration right cannot
                        // go on from this path.
                        CheckInOut Q = new CheckInOut(CheckInOutDefaultFormType.AccessDenied, "");
                        Q.ShowDialog();
                        Q.Close();
                        Q.Dispose();
                        this.Close();
                    }
                }
            }
            catch (Exception Ex)
            {
                // Exceptions from the dialog or from any refresh step are logged. In that case the
                // remaining refreshes and the disposal of the dialog are skipped.
                Globals.BigLogger?.LogException(Ex);
            }
        }

        #endregion

        #region CloseClientPanel

        /// <summary>
        /// On the UI thread this sets clientPanel to visible. The thread test is made against the
        /// panel, while the re-entry goes through the form's Invoke.
        /// </summary>
        private void CloseClientPanel()
        {
            try
            {
                if (clientPanel.InvokeRequired)
                {
                    //Richiami il metodo attraverso invoke: il delegato punta alla funzione.
                    chiudiclientpanelcallback Nuovo = new chiudiclientpanelcallback(CloseClientPanel);
                    this.Invoke(Nuovo);
                }
                else
                {
                    // Only visibility is changed; the z-order is left as it is, unlike
                    // OnlyLogOutMenu, which also brings the panel to the front.
                    clientPanel.Visible = true;
                }
            }
            catch (Exception Ex)
            {
                Globals.BigLogger?.LogException(Ex);
            }
        }

        #endregion

        #region CloseFormWaiting

        /// <summary>
        /// Public so other windows can hide the shared waiting form held in
        /// Globals.frmMessageWaiting. Once the form is hidden, Globals.CanElapsTimer is set to
        /// true, which lets timed work resume.
        /// </summary>
        public void CloseFormWaiting()
        {
            try
            {
                // The thread test is made on the waiting form's own handle, not the main form's.
                if (Globals.frmMessageWaiting.InvokeRequired)
                {
                    //Richiami il metodo attraverso invoke: il delegato punta alla funzione.
                    CloseFormWaitingDelegate Nuovo = new CloseFormWaitingDelegate(CloseFormWaiting);
                    this.Invoke(Nuovo);
                    // DoEvents runs on the calling thread after the synchronous Invoke returns,
                    // again in the UI branch and once more in finally, so pending messages, such
                    // as the repaint after Hide, are processed before control returns.
                    Application.DoEvents();
                }
                else
                {
                    // The null check guards only Hide. CanElapsTimer is still set to true when no
                    // waiting form exists.
                    if (Globals.frmMessageWaiting != null)
                    {
                        Globals.frmMessageWaiting.Hide();
                    }
                    Application.DoEvents();
                    Globals.CanElapsTimer = true;
                }
            }
            catch (Exception Ex)
            {
                Globals.BigLogger?.LogException(Ex);
            }
            finally
            {
                // Runs on every path, including after a logged exception.
                Application.DoEvents();
            }
        }

        #endregion

        #region ChangeFormMessage

        /// <summary>
        /// Forwards a new text to the waiting form on the UI thread. The string is wrapped in an
        /// object array because Invoke passes delegate arguments that way.
        /// </summary>
        private void ChangeFormMessage(string message)
        {
            try
            {
                if (Globals.frmMessageWaiting.InvokeRequired)
                {
                    //Richiami il metodo attraverso invoke: il delegato punta alla funzione.
                    changeformmessagecallback Nuovo = new changeformmessagecallback(ChangeFormMessage);
                    this.Invoke(Nuovo, new object[] { message });
                }
                else
                {
                    // The text change is done by the waiting form itself; this method only moves
                    // the call to the right thread.
                    Globals.frmMessageWaiting.ChangeFormMessage(message);
                }
            }
            catch (Exception Ex)
            {
                Globals.BigLogger?.LogException(Ex);
            }
        }

        #endregion

        #region AddTelegram

        /// <summary>
        /// Appends one line to the bus monitor window _frmTelegramsHistory. The thread test is made
        /// on that window, while the marshal goes through the main form.
        /// </summary>
        private void AddTelegram(string ValueToAdd)
        {
            try
            {
                if (_frmTelegramsHistory.InvokeRequired)
                {
                    //Richiami il metodo attraverso invoke: il delegato punta alla funzione.
                    BusMonitorInsertTelegram Nuovo = new BusMonitorInsertTelegram(AddTelegram);
                    this.Invoke(Nuovo, new object[] { ValueToAdd });
                }
                else
                {
                    // The append runs while holding Globals.UpdateInterfaceLock, so it cannot
                    // overlap any other code that takes the same lock.
                    lock (Globals.UpdateInterfaceLock)
                    {
                        _frmTelegramsHistory.AddNewLine(ValueToAdd);
                    }
                }
            }
            catch (Exception Ex)
            {
                Globals.BigLogger?.LogException(Ex);
            }
        }

        #endregion

        #region ServerBackupResponse

        /// <summary>
        /// Shows the outcome of a server backup. Value is split on '|': the first part is a numeric
        /// result code and the second is detail text. The message starts as a generic backup-error
        /// text with the Hand icon. BackupCommandCompletedCorrectly replaces it with a success text
        /// and the Asterisk icon. Every other listed code appends the detail followed by a blank
        /// line. For example, "520|X" shows the error prefix, then X, then two newlines. A code
        /// without a case shows the prefix alone.
        /// </summary>
        private void ServerBackupResponse(string Value)
        {
            try
            {
                if (this != null)
                {
                    if (this.InvokeRequired)
                    {
                        //Richiami il metodo attraverso invoke: il delegato punta alla funzione.
                        ServerBackupResponseDelegate Nuovo = new ServerBackupResponseDelegate(ServerBackupResponse);
                        this.Invoke(Nuovo, new object[] { Value });
                    }
                    else
                    {
                        string Message = MultiLang.ml.ml_string(1213, "Si sono verificati degli errori nella procedura di ") + "backup" + MultiLang.ml.ml_string(1214, " del database!\n");
                        MessageBoxIcon Icon = MessageBoxIcon.Hand;

                        //BACKUP FILENAME
                        string[] res = Value.Split('|');
                        // Convert.ToInt16 throws on a non-numeric or out-of-range first part. Each
                        // listed error case also reads res[1], so a listed code with no '|' part
                        // throws. In both situations the exception is logged and no message box
                        // appears.
                        switch (Convert.ToInt16(res[0]))
                        {
                            // The only case that changes the icon; every other code keeps
                            // MessageBoxIcon.Hand.
                            case (int)BackupRestoreCallBackResult.BackupCommandCompletedCorrectly: //0:
                                Message = MultiLang.ml.ml_string(1227, "Backup completato correttamente.");
                                Icon = MessageBoxIcon.Asterisk;
                                break;
                            case (int)BackupRestoreCallBackResult.ServerConnectionError: //10
                                Message = Message + res[1] + "\n\n";
                                break;
                            case (int)BackupRestoreCallBackResult.BackupDatabaseError: //520
                                Message = Message + res[1] + "\n\n";
                                break;
                            case (int)BackupRestoreCallBackResult.RestoreDatabaseError: //530
                                Message = Message + res[1] + "\n\n";
                                break;
                            case (int)BackupRestoreCallBackResult.RestoreCommandCompletedCorrectly: //20:
                                Message = Message + res[1] + "\n\n";
                                break;
                            case (int)BackupRestoreCallBackResult.ErrorDuringTheCreationOfTheBackupDirectory: //550
                                Message = Message + res[1] + "\n\n";
                                break;
                            case (int)BackupRestoreCallBackResult.DirectoryESIReadError: //510
                                Message = Message + res[1] + "\n\n";
                                break;
                            case (int)BackupRestoreCallBackResult.ReadWriteDirectoryError: //500
                                Message = Message + res[1] + "\n\n";
                                break;
                            case (int)BackupRestoreCallBackResult.ErrorDBNameDoesNotExist: //110
                                Message = Message + res[1] + "\n\n";
                                break;
                            case (int)BackupRestoreCallBackResult.WrongBackupFile: //100
                                Message = Message + res[1] + "\n\n";
                                break;
                            case 540:
                                Message = Message + res[1] + "\n\n";
                                break;
                        }
                        // Shown for every code that parsed, with the localized title followed by
                        // "BACKUP".
                        MessageBox.Show(Message, MultiLang.ml.ml_string(1218, "Risultato operazione ") + "BACKUP", MessageBoxButtons.OK, Icon);
                    }
                }
            }
            catch (Exception Ex)
            {
                Globals.BigLogger?.LogException(Ex);
            }
        }

        #endregion

        #region alarmnotificationdelegate

        /// <summary>
        /// Marks the alarms and messages navigation group when an alarm arrives. It swaps in
        /// _alarmNotificationImage and turns the text red in the normal, background, hot-tracked
        /// and pressed appearances, so the group stays red in every state. This method never
        /// restores the normal look.
        /// </summary>
        private void OnAlarm()
        {
            try
            {
                if (this != null)
                {
                    if (this.InvokeRequired)
                    {
                        //Richiami il metodo attraverso invoke: il delegato punta alla funzione.
                        OnAlarmDelegate Nuovo = new OnAlarmDelegate(OnAlarm);
                        this.Invoke(Nuovo);
                    }
                    else
                    {
                        nvgAllarmiMessaggi.LargeImage = _alarmNotificationImage;
                        nvgAllarmiMessaggi.Appearance.ForeColor = Color.Red;
                        nvgAllarmiMessaggi.AppearanceBackground.ForeColor = Color.Red;
                        nvgAllarmiMessaggi.AppearanceHotTracked.ForeColor = Color.Red;
                        nvgAllarmiMessaggi.AppearancePressed.ForeColor = Color.Red;
                    }
                }
            }
            catch (Exception Ex)
            {
                Globals.BigLogger?.LogException(Ex);
            }
        }

        #endregion

        #region UpdatePlannerAndCustomerPanelAfterReservationAutoCheckOut

        /// <summary>
        /// Refreshes the interface after the server checks out a reservation on its own. With the
        /// planner visible, it finds the appointment whose Description XML root carries
        /// IDReservation as its first attribute, removes it, and also removes the matching
        /// temporary appointment and room reservation. It then refreshes the room state for
        /// IDEnvironment. Otherwise, if the customer panel shows IDCustomer, the customer is read
        /// again from the database and the view is refreshed.
        /// </summary>
        private void UpdatePlannerAndCustomerPanelAfterReservationAutoCheckOut(int IDReservation, int IDEnvironment, int IDCustomer)
        {
            try
            {
                if (this != null)
                {
                    if (this.InvokeRequired)
                    {
                        //Richiami il metodo attraverso invoke: il delegato punta alla funzione.
                        OnAutomaticCheckOutReservation Nuovo = new OnAutomaticCheckOutReservation(UpdatePlannerAndCustomerPanelAfterReservationAutoCheckOut);
                        this.Invoke(Nuovo, new object[] { IDReservation, IDEnvironment, IDCustomer });
                    }
                    else
                    {
                        if (grpPlanner.Visible == true)
                        {
                            #region PLANNER
                            // Each appointment's Description must parse as XML with at least one
                            // attribute on its root. Otherwise Load or Convert throws, and the
                            // whole refresh stops in the catch.
                            if (PlannerStorage.Appointments != null)
                            {
                                for (int i = 0; i < PlannerStorage.Appointments.Count; i++)
                                {
                                    //Creo un documento apposito che conterrà tutti gli attributi relativi all'xml passato come argomento
                                    XmlDocument xDoc = new XmlDocument();
                                    //Assegno alla proprietà Resources del controllo, il documento appena creato
                                    xDoc.Load(new StringReader(PlannerStorage.Appointments[i].Description));
                                    //Salvo l'xml in una variabile temporanea
                                    XmlElement TempXmlDescription = xDoc.DocumentElement;
                                    //Cerco all'interno dell'xml il valore del P3 e, se trovato esco dal ciclo (non ce ne dovrebbe essere più di uno quindi non serve cercare oltre.)
                                    if (IDReservation == Convert.ToInt32(TempXmlDescription.Attributes[0].Value))
                                    {
                                        // Removing item i inside the for loop is done only
                                        // together with the break below, so the shifted indexes
                                        // are never read.
                                        PlannerStorage.Appointments.Remove(PlannerStorage.Appointments[i]);
                                        int TempAptIndex;
                                        // FindTempApt returns -1 when ObjTempAptPlanner holds no
                                        // matching entry, and in that case nothing is removed from
                                        // it.
                                        TempAptIndex = FindTempApt(IDReservation);
                                        if (TempAptIndex > -1)
                                        {
                                            ObjTempAptPlanner.RemoveAt(TempAptIndex);
                                        }
                                        RemoveRoomReservationFromPlannerByIDSuiteReservationID(IDReservation);
                                        // The room state is recomputed only after both the
                                        // appointment and the room reservation have been removed,
                                        // so it reflects the checkout.
                                        AggiornaStatoPlannerStanza(IDEnvironment);
                                        // Only the first matching appointment is handled; any
                                        // later one with the same reservation ID stays in the
                                        // planner.
                                        break;
                                    }
                                }
                            }

                            #endregion
                        }
                        else if (pnCustomerStaffDetails.Visible == true && CustomerLoaded.ID == IDCustomer)
                        {
                            #region CLIENTE / STANZA

                            //a questo punto devo rileggere questa informazione nel database e ricaricarla
                            Globals.BigQuery.GetCustomerStaffByID(IDCustomer, out CustomerLoaded, false);

                            // CustomerLoaded has just been replaced by the database copy, so this
                            // tests the state after the checkout. An archived customer leads to
                            // the not-active customer list, opened by calling its click handler
                            // with null arguments.
                            if (CustomerLoaded.State == CustomerStaffState.Archived)
                            {
                                btnCustomerNotActiveList_Click(null, null);
                            }
                            else
                            {
                                // If reception is not the active group, it is made active. If it
                                // already is, navLeftMenu_ActiveGroupChanged is called directly
                                // with null arguments, so the reception view is reloaded in both
                                // cases.
                                if (navLeftMenu.ActiveGroup != nvgReception)
                                {
                                    navLeftMenu.ActiveGroup = nvgReception;
                                }
                                else
                                {
                                    navLeftMenu_ActiveGroupChanged(null, null);
                                }
                            }
                            #endregion
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                Globals.BigLogger?.LogException(Ex);
            }
        }

        #endregion

        #region UpdatePlannerAndCustomerPanelAfterReservationAutoCheckIn

        /// <summary>
        /// Refreshes the interface after the server checks in a reservation on its own. The planner
        /// search works as in the checkout counterpart, but the matched appointment is kept and
        /// only its label and the room reservation status are updated. On the customer panel, the
        /// customer is reloaded from the database and its state, toolbar, customer card and room
        /// card are redrawn.
        /// </summary>
        private void UpdatePlannerAndCustomerPanelAfterReservationAutoCheckIn(int IDReservation, int IDEnvironment, int IDCustomer)
        {
            try
            {
                if (this != null)
                {
                    if (this.InvokeRequired)
                    {
                        //Richiami il metodo attraverso invoke: il delegato punta alla funzione.
                        OnAutomaticCheckInReservation Nuovo = new OnAutomaticCheckInReservation(UpdatePlannerAndCustomerPanelAfterReservationAutoCheckIn);
                        this.Invoke(Nuovo, new object[] { IDReservation, IDEnvironment, IDCustomer });
                    }
                    else
                    {
                        if (grpPlanner.Visible == true)
                        {
                            #region PLANNER
                            if (PlannerStorage.Appointments != null)
                            {
                                for (int i = 0; i < PlannerStorage.Appointments.Count; i++)
                                {
                                    //Creo un documento apposito che conterrà tutti gli attributi relativi all'xml passato come argomento
                                    XmlDocument xDoc = new XmlDocument();
                                    //Assegno alla proprietà Resources del controllo, il documento appena creato
                                    xDoc.Load(new StringReader(PlannerStorage.Appointments[i].Description));
                                    //Salvo l'xml in una variabile temporanea
                                    XmlElement TempXmlDescription = xDoc.DocumentElement;
                                    //Cerco all'interno dell'xml il valore del P3 e, se trovato esco dal ciclo (non ce ne dovrebbe essere più di uno quindi non serve cercare oltre.)
                                    if (IDReservation == Convert.ToInt32(TempXmlDescription.Attributes[0].Value))
                                    {
                                        // The appointment stays in PlannerStorage; only LabelKey
                                        // is changed in place, to 3.
                                        PlannerStorage.Appointments[i].LabelKey = 3;
                                        // The room reservation status is updated before
                                        // AggiornaStatoPlannerStanza recomputes the room, so the
                                        // room refresh sees the new status.
                                        UpdateRoomReservationStatusFromPlannerByIDSuiteReservationID(IDReservation);
                                        AggiornaStatoPlannerStanza(IDEnvironment);
                                        break;
                                    }
                                }
                            }
                            #endregion
                        }
                        else if (pnCustomerStaffDetails.Visible == true && CustomerLoaded.ID == IDCustomer)
                        {
                            #region CLIENTE / STANZA
                            #region CLIENTE/SOGGIORNO
                            //a questo punto devo rileggere questa informazione nel database e ricaricarla
                            Globals.BigQuery.GetCustomerStaffByID(IDCustomer, out CustomerLoaded, false);

                            // State display and toolbar are redrawn from the freshly loaded
                            // CustomerLoaded before any card is loaded.
                            DisplayStateCustomerUserStaff(CustomerLoaded);
                            SetCustomerToolbarLayout();
                            if (CardLoaded != null)
                            {
                                LoadCustomerCard(CardLoaded.CardIdentification);
                            }
                            else
                            {
                                // -1 is passed when no card is loaded, so the customer card is
                                // reloaded either way.
                                LoadCustomerCard(-1);
                            }
                            #endregion

                            #region STANZA
                            if (CardLoaded != null)
                            {
                                // The room card is reloaded only when a card exists; with no card
                                // the room part is left as it is.
                                LoadCard(CardLoaded.CardIdentification);
                            }
                            #endregion
                            #endregion
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                Globals.BigLogger?.LogException(Ex);
            }
        }

        #endregion

        #region GenericAnalyticDevice_DetailsRefresh

        /// <summary>
        /// Refreshes an analytic device detail view on the UI thread.
        /// </summary>
        private void GenericAnalyticDevice_DetailsRefresh(GenericAnalyticDevice_Details AnalyticDevice)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    //Richiami il metodo attraverso invoke: il delegato punta alla funzione.
                    AnalyticDeviceDelegate Nuovo = new AnalyticDeviceDelegate(GenericAnalyticDevice_DetailsRefresh);
                    this.Invoke(Nuovo, new object[] { AnalyticDevice });
                }
                else
                {
                    // The UI thread's culture and UI culture are set to Globals.CurrentCultureInfo
                    // before Refresh, so the device details use the configured culture whatever
                    // thread raised the refresh.
                    CultureInfo.CurrentCulture = Globals.CurrentCultureInfo;
                    Thread.CurrentThread.CurrentUICulture = Globals.CurrentCultureInfo;

                    AnalyticDevice.Refresh();
                }
            }
            catch (Exception Ex)
            {
                Globals.BigLogger?.LogException(Ex);
            }
        }

        #endregion

        #region OpenStandbyMessage

        /// <summary>
        /// Shows the modal information dialog used while a configuration is in progress. Because
        /// Invoke is synchronous, a calling worker thread waits until the user dismisses it.
        /// </summary>
        private void OpenStandbyMessage()
        {
            try
            {
                if (InvokeRequired)
                {
                    //Richiami il metodo attraverso invoke: il delegato punta alla funzione.
                    openstandby Nuovo = new openstandby(OpenStandbyMessage);
                    Invoke(Nuovo);
                }
                else
                {
                    CheckInOut Q = new CheckInOut(CheckInOutDefaultFormType.InfoConfigurationProceeding, "");
                    Q.ShowDialog();
                    Q.Close();
                    Q.Dispose();
                }
            }
            catch (Exception Ex)
            {
                Globals.BigLogger?.LogException(Ex);
            }
        }

        #endregion

        #region closewcs_delegate

        /// <summary>
        /// Closes the main form on the UI thread, for use by code running on other threads.
        /// </summary>
        private void CloseWCS()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    //Richiami il metodo attraverso invoke: il delegato punta alla funzione.
                    CloseWCSDelegate Nuovo = new CloseWCSDelegate(CloseWCS);
                    this.Invoke(Nuovo);
                }
                else
                {
                    this.Close();
                }
            }
            catch (Exception Ex)
            {
                Globals.BigLogger?.LogException(Ex);
            }
        }

        #endregion

        #region UpdateCustomerPresence

        /// <summary>
        /// The try covers only the UI-thread branch. An exception thrown by Invoke itself reaches
        /// the caller, while exceptions from the row update are logged.
        /// </summary>
        private void UpdateCustomerPresence(int RowIndex, int Value)
        {
            if (this.InvokeRequired)
            {
                //Richiami il metodo attraverso invoke: il delegato punta alla funzione.
                UpdateCustomerPresenceDelegate Nuovo = new UpdateCustomerPresenceDelegate(UpdateCustomerPresence);
                this.Invoke(Nuovo, new object[] { RowIndex, Value });
            }
            else
            {
                try
                {
                    // RowIndex is a position in the active-customer DataTable's Rows collection,
                    // not a grid row handle. An index outside the table throws and is logged.
                    // RefreshData makes the grid show the new CustomerPresence value.
                    _mDataSet.Tables[Globals.NameDataSetCustomerActiveList].Rows[RowIndex]["CustomerPresence"] = Value;
                    grdCustomerActiveGridView.RefreshData();
                }
                catch (Exception Ex)
                {
                    Globals.BigLogger?.LogException(Ex);
                }
            }
        }

        #endregion

        #region MasterGatewayDisconnectionError

        /// <summary>
        /// Handles the loss of the master gateway. The user is first asked whether to change the
        /// connection settings. If they confirm and then accept the settings dialog, host and port
        /// are copied from the current plant and the connection is opened again. If they decline
        /// either dialog, the main form closes.
        /// </summary>
        private void MasterGatewayDisconnectionError()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    //Richiami il metodo attraverso invoke: il delegato punta alla funzione.
                    mastergatewayerror Nuovo = new mastergatewayerror(MasterGatewayDisconnectionError);
                    this.Invoke(Nuovo);
                }
                else
                {
                    CheckInOut Q = new CheckInOut(CheckInOutDefaultFormType.ErrorServerDisconnection, "");
                    Q.ShowDialog();

                    if (Q.ConfirmationResult == true)
                    {
                        // _stopMasterGatewayDisconnectionError stays true while the settings
                        // dialog is open and is set back to false in both the OK and the cancel
                        // branches.
                        _stopMasterGatewayDisconnectionError = true;

                        DBConnectionSettings DBSettingsForm = new DBConnectionSettings(2);

                        // Setting the Owner ties the settings dialog to the main form while it is
                        // shown.
                        DBSettingsForm.Owner = this;

                        if (DBSettingsForm.ShowDialog() == DialogResult.OK)
                        {
                            // Host and port are read from PlantsFunctions.Plants at
                            // CurrentPlantIndex only after the dialog returned OK, so they reflect
                            // the settings as the dialog left them. Each value is logged at level
                            // 99.
                            Globals.BIGSrv3.MasterGatewayHost = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].Host;
                            Globals.BigLogger.Log(99, "MasterGatewayHost " + Globals.BIGSrv3.MasterGatewayHost);
                            Globals.BIGSrv3.MasterGatewayPort = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].Port;

                            Globals.BigLogger.Log(99, "MasterGatewayPort " + Globals.BIGSrv3.MasterGatewayPort.ToString());
                            // ConnectToMasterGateway is called only after both MasterGatewayHost
                            // and MasterGatewayPort have been assigned.
                            Globals.BIGSrv3.ConnectToMasterGateway();

                            DBSettingsForm.Close();
                            DBSettingsForm.Dispose();
                            DBSettingsForm = null; //annullo la variabile per assicurarmi che tutte le risorse siano correttamente tornate al framework .NET
                            _stopMasterGatewayDisconnectionError = false;
                            Q.Close();
                            Q.Dispose();
                            Q = null; //annullo la variabile per assicurarmi che tutte le risorse siano correttamente tornate al framework .NET
                        }
                        else
                        {
                            DBSettingsForm.Close();
                            DBSettingsForm.Dispose();
                            DBSettingsForm = null; //annullo la variabile per assicurarmi che tutte le risorse siano correttamente tornate al framework .NET
                            _stopMasterGatewayDisconnectionError = false;
                            Q.Close();
                            Q.Dispose();
                            Q = null; //annullo la variabile per assicurarmi che tutte le risorse siano correttamente tornate al framework .NET
                            // Cancelling the settings dialog ends the application, after both
                            // dialogs have been disposed.
                            this.Close();
                        }
                    }
                    else
                    {
                        Q.Close();
                        Q.Dispose();
                        Q = null; //annullo la variabile per assicurarmi che tutte le risorse siano correttamente tornate al framework .NET
                        // Declining the disconnection dialog closes the main form straight away,
                        // without offering the settings.
                        this.Close();
                    }
                }
            }
            catch (Exception Ex)
            {
                Globals.BigLogger?.LogException(Ex);
            }
        }

        #endregion

        #region closewcs_delegate

        /// <summary>
        /// Cuts the interface down to the logout state. The logout group becomes active, the other
        /// four navigation groups are hidden, the client panel is brought in front of its
        /// background picture, and the ribbon is disabled.
        /// </summary>
        private void OnlyLogOutMenu()
        {
            try
            {
                if (this.navLeftMenu.InvokeRequired)
                {
                    //Richiami il metodo attraverso invoke: il delegato punta alla funzione
                    onlylogoutmenu Nuovo = new onlylogoutmenu(OnlyLogOutMenu);
                    this.Invoke(Nuovo);
                }
                else
                {
                    // _changeEvent is false only during the group switch and the update of
                    // _currentNavGroupActive, so code that reads this flag sees false only during
                    // that switch.
                    _changeEvent = false;
                    navLeftMenu.ActiveGroup = nvgLogOut;
                    _currentNavGroupActive = nvgLogOut.Name;
                    _changeEvent = true;
                    navLeftMenu.Enabled = true;
                    grpPlanner.Enabled = true;

                    // The alarms, administration, supervision and reception groups are all hidden;
                    // only the logout group is left to use.
                    nvgAllarmiMessaggi.Visible = false;
                    nvgAmministrazione.Visible = false;
                    nvgSupervisione.Visible = false;
                    nvgReception.Visible = false;

                    // The background is raised before the client panel, so the panel ends up above
                    // it.
                    pctBackGroundClientPanel.BringToFront();
                    clientPanel.Visible = true;
                    clientPanel.BringToFront();
                    // The ribbon is disabled while the navigation menu and planner group are left
                    // enabled.
                    ribbon.Enabled = false;
                }
            }
            catch (Exception Ex)
            {
                Globals.BigLogger?.LogException(Ex);
            }
        }

        #endregion

        #region activeallmenucallback

        //Effettua la chiamata nel load iniziale WCS
        private void ActiveAllMenu()
        {
            // Restores the full menu for the logged user. The alarms, administration and reception
            // groups follow the user's rights, supervision is always shown, and the starting group
            // is reception when allowed and supervision otherwise.
            try
            {
                // The thread test is made on navLeftMenu, while the re-entry goes through the
                // form's Invoke.
                if (this.navLeftMenu.InvokeRequired)
                {
                    //Richiami il metodo attraverso invoke: il delegato punta alla funzione
                    activeallmenucallback Nuovo = new activeallmenucallback(ActiveAllMenu);
                    this.Invoke(Nuovo);
                }
                else
                {
                    navLeftMenu.Enabled = true;
                    grpPlanner.Enabled = true;

                    //verifico se l'attuale utente ha il permesso di visualizzare le liste di allarme
                    if (Globals.CurrentUserLogged.IsFunctionAllowed(Globals.AlarmLists) == false)
                    {
                        // The alarm group's visibility follows the Globals.AlarmLists right in
                        // both directions, so a group hidden for one user comes back for the next
                        // user who holds the right.
                        nvgAllarmiMessaggi.Visible = false;
                    }
                    else
                    {
                        nvgAllarmiMessaggi.Visible = true;
                    }

                    //verifico se l'attuale utente ha il permesso di visualizzare funzioni base d'amministrazione
                    if (Globals.CurrentUserLogged.IsFunctionAllowed(Globals.AdministrationSection) == false)
                    {
                        nvgAmministrazione.Visible = false;
                    }
                    else
                    {
                        nvgAmministrazione.Visible = true;
                    }

                    // Supervision is shown to every user, which is why it serves as the fallback
                    // start group.
                    nvgSupervisione.Visible = true;

                    //verifico se l'attuale utente ha il permesso di visualizzare funzioni base reception
                    if (Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ReceptionSection) == false)
                    {
                        //se utente non ha abilitazione reception apriamoci su supervisione, se no dava errore in fase di login
                        navLeftMenu.ActiveGroup = nvgSupervisione;

                        // Reception is hidden only after supervision has been made active.
                        nvgReception.Visible = false;

                        // The handler is called directly after switching to supervision, so the
                        // supervision view loads even if that group was already active.
                        navLeftMenu_ActiveGroupChanged(null, null);
                    }
                    else
                    {
                        nvgReception.Visible = true;

                        // As in the auto-checkout refresh, reception is either activated or, when
                        // it is already active, reloaded by calling the handler directly.
                        if (navLeftMenu.ActiveGroup != nvgReception)
                        {
                            navLeftMenu.ActiveGroup = nvgReception;
                        }
                        else
                        {
                            navLeftMenu_ActiveGroupChanged(null, null);
                        }
                    }

                    // Sends the background picture behind the other controls; OnlyLogOutMenu
                    // brings it to the front again.
                    pctBackGroundClientPanel.SendToBack();
                }
            }
            catch (Exception Ex)
            {
                Globals.BigLogger?.LogException(Ex);
            }
        }

        #endregion

        #region Load Surname List

        /// <summary>
        /// Reloads Customers from the database with a filter on CUSTOMERS_STAFF.ID_TYPE equal to
        /// the numeric value of TypePerson. When LoadSurnameList is true, it also rebinds
        /// lueSurname to the sorted list. It then sets the lookup and txtSurname to match
        /// CustomerLoaded. The result is true only when the query succeeds and CustomerLoaded
        /// either has an ID below 1 or is found in the list with a positive ID.
        /// </summary>
        private bool LoadlstSurname(CustomerStaffTypeID TypePerson, bool LoadSurnameList = true)
        {
            bool ret = true;

            try
            {
                // Customers is emptied before the query, so the list is empty whenever the query
                // fails.
                Customers.Clear();

                bool bFind = false;

                // _anotherFunctionRun is true while the lookup is being rebound. It is set back to
                // false in every branch after a successful query, but stays true if the query
                // fails or an exception is thrown.
                _anotherFunctionRun = true;

                // The where clause is built by appending the enum's integer value, so the query
                // receives only a number, never user text. For example, a value of 2 gives
                // "CUSTOMERS_STAFF.ID_TYPE=2".
                if (Globals.BigQuery.GetCustomerStaffByWhereClause("CUSTOMERS_STAFF.ID_TYPE=" + ((int)TypePerson).ToString(), out Customers, true))
                {
                    //Prima verifico che ci possono essere record la cui uscita è antecedente al check-out ... in sostanza bisogna recuperare
                    //i clienti giù in soggiorno
                    bFind = CustomerLoaded != null && Customers.FindIndex(custStaff => custStaff.ID == CustomerLoaded.ID) > -1;

                    // With LoadSurnameList false, the list is still refreshed and the selection
                    // still synced, but the lookup keeps its current binding.
                    if (LoadSurnameList == true)
                    {
                        // Sorting uses the comparison defined by the list's element type.
                        Customers.Sort();

                        //Prima di impostare la lookup edit dei clienti non più in soggiorno resetto i campi prima del DataSource
                        //in questo modo vengono cancellate le eventuali colonne presenti e quelle nuove vengono correttamente visualizzate
                        lueSurname.Properties.DataSource = Customers;
                        // ID is the stored value and Surname the displayed text, which is why the
                        // code below assigns customer IDs and -1 to EditValue.
                        lueSurname.Properties.ValueMember = "ID";
                        lueSurname.Properties.DisplayMember = "Surname";
                        // Columns are cleared and added again after the DataSource is set, so the
                        // popup always shows exactly Surname, Name and City with localized
                        // captions.
                        lueSurname.Properties.Columns.Clear();
                        lueSurname.Properties.Columns.Add(new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Surname", MultiLang.ml.ml_string(341, "Cognome")));
                        lueSurname.Properties.Columns.Add(new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Name", MultiLang.ml.ml_string(56, "Nome")));
                        lueSurname.Properties.Columns.Add(new DevExpress.XtraEditors.Controls.LookUpColumnInfo("City", MultiLang.ml.ml_string(336, "Città")));
                    }

                    if (CustomerLoaded != null)
                    {
                        // The lookup is first reset to -1 and an empty surname, then set to the
                        // real ID. This way its value changes even when the same customer was
                        // already selected.
                        if (bFind == true && CustomerLoaded.ID > 0)
                        {
                            lueSurname.EditValue = -1;
                            txtSurname.Text = string.Empty;
                            // The flag is cleared after the -1 reset and before the real ID is
                            // assigned.
                            _anotherFunctionRun = false;
                            //Imposto il valore della tendina nome, fuori dal ciclo per poter caricare, 
                            //ugualmente la tab cliente in caso di emergenza senza tutti i clienti in soggiorno
                            lueSurname.EditValue = CustomerLoaded.ID;
                            txtSurname.Text = CustomerLoaded.Surname;
                            ret = true;
                        }
                        else if (CustomerLoaded.ID < 1) //caso in cui l'utente non ha caricato nessun cliente quindi valorizzo sempre la stringa surname a "" e lue surname a -1
                        {
                            _anotherFunctionRun = false;
                            int v_id;
                            // A null, non-numeric or non-(-1) value is reset to -1. A value that
                            // is already -1 would not change, so lueSurname_EditValueChanged is
                            // called directly instead. For example, an EditValue of 15 becomes -1,
                            // while an EditValue of -1 triggers the handler.
                            if (lueSurname.EditValue == null || int.TryParse(lueSurname.EditValue.ToString(), out v_id) == false || v_id != -1)
                            {
                                lueSurname.EditValue = -1;
                                txtSurname.Text = string.Empty;
                            }
                            else
                            {
                                lueSurname_EditValueChanged(null, null);
                            }
                            ret = true;
                        }
                        else //caso se il cliente è in soggiorno e non esce neanche dal check-out rimuovo i campi
                        {
                            _anotherFunctionRun = false;
                            lueSurname.EditValue = -1;
                            txtSurname.Text = string.Empty;
                            // Reached when CustomerLoaded has a positive ID but is not in the
                            // freshly loaded list. The fields are cleared and false is returned.
                            ret = false;
                        }
                    }
                    else
                    {
                        _anotherFunctionRun = false;
                        lueSurname.EditValue = -1;
                        txtSurname.Text = string.Empty;
                        // With no CustomerLoaded, the fields are cleared and false is returned,
                        // even though the query succeeded.
                        ret = false;
                    }
                }
                else
                {
                    // When the query fails, the lookup and the text box are left exactly as they
                    // were.
                    ret = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                ret = false;
            }
            // Callers get true only after a successful query and a matching selection, or a
            // deliberate empty selection when no customer is loaded; every other path returns
            // false.
            return ret;
        }

        #endregion
        #endregion

        #endregion

        #region UpdatePlannerAndCustomerPanelAfterReservationAutoCheckIn

        #endregion

    }

}
