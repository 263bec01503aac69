/*
 * Drives the main window's left navigation bar and the panels it controls. When the active nav bar
 * group changes, navLeftMenu_ActiveGroupChanged records the group name in _currentNavGroupActive,
 * and ConfigureMainPanelLayout then rebuilds the central panel for reception, supervision,
 * administration or alarms, or starts the logout flow. Each section branch clears some of the
 * shared Globals data-change dispatchers and delegates before loading its own view.
 * LogOutChangeUserProgram shows a dialog and, if confirmed, LogoutOrChangeUser saves state and
 * either closes the form or runs a fresh login that reconnects the gateways. The CheckedChanged
 * handlers make sets of check buttons act as radio groups and resize the collapsible group panels
 * that hold them.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Drawing;
using System.IO;
using System.Timers;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Static;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraNavBar;
using DevExpress.XtraScheduler;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using Melveto.Classes;
using Melveto.WCS;
using BIG.Static.Enum;
using System.Data.SqlTypes;
using DevExpress.Utils;
using DevExpress.XtraScheduler.Drawing;
using BIG.Database;
using Melveto.WCS.Package;


namespace Melveto.WCS.Package
{
    /// <summary>        
    /// Summary description for MainForm.        
    /// </summary>        
    public partial class MainForm : RibbonForm
    {
       
        
    /// <summary>
    /// Rebuilds the central panel for the group named in _currentNavGroupActive. The delete button
    /// is hidden and the grid unbound before the switch. A name that matches no case leaves the
    /// panel in just that state. Every branch except logout sends the background picture to the
    /// back, so the section's controls are drawn over it.
    /// </summary>
    private void ConfigureMainPanelLayout(object sender, EventArgs e)
    {
        //Nascondo il bottone di cancellazione
        btnDeleteSelectedArchivedRows.Visible = false;

        //Pulisco la griglia.
        grdGeneralGridControl.DataSource = null;

        // An empty name is treated as reception and stored back into the field, so later
        // comparisons in navLeftMenu_ActiveGroupChanged see reception as the active group.
        if (_currentNavGroupActive == "")
        {
            _currentNavGroupActive = "nvgReception";
        }

        switch (_currentNavGroupActive)
        {
            case "nvgReception":
                pctBackGroundClientPanel.SendToBack();
                // The splitter position is read per user from the SETTINGS table, keyed by ID_USER
                // and the setting name, with 450 passed as the default value.
                splitContainerCustomerStaff.SplitterPosition = DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new[] { "ID_USER" }, new[] { Globals.CurrentUserLogged.ID.ToString() }, "NAME", Globals.Settings_CustomerStaffSplitterPosition, "VALUE", 450);

                btnAllMinusRoom.Visible = false;
                btnAllPlusRoom.Visible = false;
                //Dettaglio camera.
                ShowCardDetails(true, null);
                //Cambio il tipo di dato
                lblCompanyFunction.Text = MultiLang.ml.ml_string(293, "Azienda");
                // The licence type picks both the new-button label and which reception sub-view
                // loads first. A Hotel licence opens the customer list through btnClienti_Click.
                // Any other licence opens bookings through btnPrenotazioni_Click.
                switch (Globals.KeyLicence_Type)
                {
                    case Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel:
                        btnNewCustomerWriteCard.Image =
                            Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_New_client.png"));
                        btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(379, "Nuovo Utente");
                        btnNewCustomerWriteCard.Enabled = true;
                        btnNewCustomerWriteCard.Visible = true;
                        btnClienti_Click(sender, e);
                        break;

                    default:
                        btnNewCustomerWriteCard.Image =
                            Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_New_client.png"));
                        btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(344, "Nuovo Cliente");
                        btnNewCustomerWriteCard.Enabled = true;
                        btnNewCustomerWriteCard.Visible = true;
                        btnPrenotazioni_Click(sender, e);
                        break;
                }
                // The zone and room-detail containers are emptied, and the room-detail dispatchers
                // and refresh delegate are reset. This stops controls and handlers left from a
                // supervision view from receiving further data changes.
                scrlcGestioneZone.Controls.Clear();
                scrlcVistaDettaglioCamera.Controls.Clear();
                Globals.DataChangeEventsDispatcherRoomDetails.Clear();
                Globals.RoomDetailsRefreshDelegate = null;
                Globals.DataChangeEventsDispatcherRoomDetailsGeneralStatus.Clear();

                // The caption of the booked-rooms label also follows the licence: bookings for
                // Hotel, validity for any other type.
                switch (Globals.KeyLicence_Type)
                {
                    case Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel:
                        lblRoomBooked.Text = MultiLang.ml.ml_string(325, "Prenotazioni");
                        break;
                    default:
                        lblRoomBooked.Text = MultiLang.ml.ml_string(734, "Validità");
                        break;
                }
                break;
            // Supervision clears the planner data and the customer-list dispatcher, then shows
            // only the zone management group. grpListaEventi and grpbtnGestioneZone are collapsed
            // to the height of their own header button, which hides their sub-buttons.
            case "nvgSupervisione":
                pctBackGroundClientPanel.SendToBack();
                ClearPlannerDataSetAndAppointment();
                Globals.DataChangeEventsDispatcherRoomDetails.Clear();
                Globals.RoomDetailsRefreshDelegate = null;
                Globals.DataChangeEventsDispatcherRoomDetailsGeneralStatus.Clear();
                Globals.DataChangeCustomerListEventsDispatcher.Clear();
                pnClearLeft.Visible = false;
                //Nascondo il dettaglio del cliente
                pnCustomerStaffDetails.Visible = false;
                //Griglia
                grpGrid.Visible = false;
                //Ambienti
                grpGestioneZone.Visible = true;
                btnGestioneZone.Checked = true;
                //Dettaglio Ambiente
                grpVistaDettaglioCamera.Visible = false;
                //Planner
                grpPlanner.Visible = false;
                //Lista Eventi
                grpListaEventi.Size = new Size(grpListaEventi.Width, btnListaEventi.Height);
                //Pulisco
                scrlcVistaDettaglioCamera.Controls.Clear();
                grpbtnGestioneZone.Size = new Size(grpbtnGestioneZone.Width, btnGestioneZone.Height);
                // The starting tab depends on the licence: Hotel starts on common areas, any other
                // licence starts on rooms. The tab's CheckedChanged handler is also called
                // directly, which covers the case where that tab was already checked.
                if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                {
                    btnTabAreeComuni.Checked = true;
                    btnTabAreeComuni_CheckedChanged(sender, e);
                }
                else
                {
                    btnTabCamere.Checked = true;
                    btnTabCamere_CheckedChanged(sender, e);
                }
                break;
            // Administration shows the plus/minus room buttons only for a Hotel licence. It
            // switches the card details to staff mode, turns the new-button into a new-staff
            // button and loads the staff list through btnStaffList_Click.
            case "nvgAmministrazione":
                pctBackGroundClientPanel.SendToBack();
                ClearPlannerDataSetAndAppointment();

                if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                {
                    btnAllMinusRoom.Visible = true;
                    btnAllPlusRoom.Visible = true;
                }
                //Dettaglio operatore.
                ShowCardDetails(false, null);

                lblCompanyFunction.Text = MultiLang.ml.ml_string(303, "Funzione");
                btnNewCustomerWriteCard.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_New_staff.png"));
                btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(735, "Nuovo Personale");
                btnNewCustomerWriteCard.Enabled = true;
                btnNewCustomerWriteCard.Visible = true;
                btnStaffList_Click(sender, e);

                scrlcGestioneZone.Controls.Clear();
                scrlcVistaDettaglioCamera.Controls.Clear();
                Globals.DataChangeEventsDispatcherRoomDetails.Clear();
                Globals.DataChangeCustomerListEventsDispatcher.Clear();
                Globals.RoomDetailsRefreshDelegate = null;
                Globals.DataChangeEventsDispatcherRoomDetailsGeneralStatus.Clear();

                // Hides the back-to-staff-detail button and relabels the booked-rooms label as
                // assigned rooms for the staff view.
                btnBacktoStaffDetail.Visible = false;
                lblRoomBooked.Text = MultiLang.ml.ml_string(736, "Ambienti assegnati");
                break;
            // Alarms empty the booked-room table in _mDataSet and replace CustomerLoaded with a
            // new record, so no customer stays loaded. The grid is then captioned for active
            // alarms and filled by btnActiveAlarmMessageList_Click.
            case "nvgAllarmiMessaggi":
                pctBackGroundClientPanel.SendToBack();
                ClearPlannerDataSetAndAppointment();
                btnNewCustomerWriteCard.Enabled = true;
                pnCustomerStaffDetails.Visible = false;
                Globals.DataChangeCustomerListEventsDispatcher.Clear();

                _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Clear();
                CustomerLoaded.ID = 0;
                CustomerLoaded = new BIGCustomerStaffDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);

                grpGrid.CaptionImage =
                    Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\TP_Alarmlist.png"));
                grpGrid.Text = MultiLang.ml.ml_string(574, "Allarmi Attivi");
                grpGrid.Visible = true;
                btnActiveAlarmMessageList.Checked = true;

                grpGestioneZone.Visible = false;

                grpVistaDettaglioCamera.Visible = false;

                grpPlanner.Visible = false;

                btnActiveAlarmMessageList_Click(sender, e);

                clientPanel.Visible = true;
                pnClearLeft.Visible = false;
                break;
            // Logout changes no panel here; the dialog in LogOutChangeUserProgram decides whether
            // the program stays open, closes or switches user.
            case "nvgLogOut":
                LogOutChangeUserProgram();
                break;
        }
    }

    /// <summary>
    /// Handles a nav bar group change. _changeEvent works as a one-shot suppressor: when it is
    /// false the event is ignored and the flag is set to true, so the next change is processed. A
    /// change is applied when the group name differs from the recorded one, or when e is null. A
    /// call with null therefore forces a rebuild of the same group. While isLoading is true, the
    /// name is recorded but the layout is not rebuilt. Exceptions are logged and not rethrown.
    /// </summary>
    private void navLeftMenu_ActiveGroupChanged(object sender, NavBarGroupEventArgs e)
    {
       try
         {
            if (_changeEvent)
            {
                if (_currentNavGroupActive != navLeftMenu.ActiveGroup.Name.ToString() || e == null)
                {
                    _currentNavGroupActive = navLeftMenu.ActiveGroup.Name.ToString();
                    if (!isLoading)
                    {
                        ConfigureMainPanelLayout(sender, e);
                    }
                }
            }
            else
            {
                _changeEvent = true;
            }
        }
       catch (Exception ex)
         {
             if (Globals.BigLogger != null)
                 Globals.BigLogger.LogException(ex);
         }
      
    }

    /// <summary>
    /// Change selects the path: true logs out and runs a new login in the same form, false closes
    /// the form. Both paths first release the environment locks held by this machine and SQL user,
    /// and save the collapsed group areas. Single quotes in the machine name and username are
    /// doubled so each value stays one SQL string literal. A null SQL username is matched as an
    /// empty string.
    /// </summary>
    private void LogoutOrChangeUser(bool Change)
    {
        Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderClosingConfiguration, ConstantsTranslatable.MessagePleaseWait);
        Globals.BigQuery.ExecuteNonQueryRequest("UPDATE ENVIRONMENT SET TEMPORARILY_LOCKED_USERNAME='', TEMPORARILY_LOCKED_PCNAME='' WHERE TEMPORARILY_LOCKED_PCNAME='" + Environment.MachineName.Replace("'", "''") + "' AND TEMPORARILY_LOCKED_USERNAME='" + (Globals.CurrentUserLogged.SQLUsername ?? "").Replace("'", "''") + "';", 30);
        // Only collapsed groups are saved. Each one becomes kind,name,False, and groups are joined
        // by a pipe. Two collapsed groups named Floor1 and Lobby would give something like
        // K1,Floor1,False|K2,Lobby,False. When every group is expanded, the stored value is the
        // empty string.
        string State = "";
        for (int i = 0; i < Globals.GroupAreaStates.Count; i++)
        {
            if (!Globals.GroupAreaStates[i].GroupExpanded)
            {
                if (State.Length > 0)
                {
                    State += "|";
                }
                State += Globals.GroupAreaStates[i].GroupKind.ToString() + ",";
                State += Globals.GroupAreaStates[i].Groupname + ",";
                State += Globals.GroupAreaStates[i].GroupExpanded;
            }
        }
        DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new[] { "ID_USER" }, new[] { Globals.CurrentUserLogged.ID.ToString() }, "NAME", Globals.Settings_GroupAreaStates, "VALUE", State);

        if (Change)
        {
            // The server connection is detached and the waiting form closed before the modal login
            // dialog opens. The first-status-event flag is reset so the next gateway status event
            // after reconnecting is handled as the first one again.
            DetachBIGServer3ThenClose();
            CloseFormWaiting();
            firstFalconGatewayStatusEventReceived = false;

            Login LoginForm = new Login();
            LoginForm.TopMost = true;
            LoginForm.ShowDialog();
            // Only a confirmed login with correct data continues; a cancelled or wrong login
            // closes the main form.
            if (LoginForm.Confirmation && LoginForm.DataCorrect)
            {
                restoreInProgress = false;
                Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderOpenProgram, ConstantsTranslatable.MessagePleaseWait);
                InitBIGServer3EventSink();

                // The window title includes the current plant's name only when more than one plant
                // exists. In debug mode it also shows the database version read from the server.
                if (PlantsFunctions.Plants.Count > 1)
                {
                    if (Globals.DEBUG)
                    {
                        this.Text = "WCS - v." + Application.ProductVersion;
                        this.Text += " - Versione database " + Globals.BIGSrv3.DBVersion().ToString() + " - " + PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].Name;
                    }
                    else
                        this.Text = "TalteTia Suite v." + Application.ProductVersion + " - " + PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].Name;
                }

                // The master gateway is connected and the new user swapped in, and permissions are
                // loaded from the database before RefreshUserLanguage, UserPermissionSettings and
                // SetupClient run.
                Globals.BIGSrv3.ConnectToMasterGateway();
                Globals.CurrentUserLogged = LoginForm.UserLogin;
                Globals.CurrentUserLogged.LoadPermissionFromDB();
                txtCurrentUser.Caption = Globals.CurrentUserLogged.Username;
                RefreshUserLanguage();
                UserPermissionSettings();
                SetupClient();
                ClearSupervisione();
                // The card programmer is disconnected first, so it is reconnected below with the
                // current plant's host, port and crypto settings.
                Globals.CardProgrammerGateway.Disconnect();
                // Always takes the first card programmer of the current plant; a plant with an
                // empty CardProgrammers list leaves the card programmer disconnected.
                if (PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers.Any())
                {
                    Globals.CardProgrammerGateway.Host = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].Host;
                    Globals.CardProgrammerGateway.Port = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].Port;
                    Globals.CardProgrammerGateway.UseCryptography = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].UseCrypto;
                    // The card programmer's crypto key is stored encrypted and is decrypted with
                    // AES256 before it is handed to the gateway.
                    Globals.CardProgrammerGateway.CryptoKey = Cryptography.DecryptMessage(CryptographyAlgorithm.AES256, PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].CryptoKey, "<CARD-PROGRAMMER-KEY>");
                    Globals.CardProgrammerGateway.TransactTimeout = 30000;
                    Globals.CardProgrammerGateway.Connect();
                }

                // Lets pending window messages run before the gateway state is checked and the
                // panels are changed.
                Application.DoEvents();

                // pnClearLeft is shown by default and is hidden again only when the master gateway
                // reports it is connected.
                Globals.LoadCaselline = false;
                pnClearLeft.Visible = true;

                if (Globals.BIGSrv3.MasterGatewayConnected)
                {
                    // The connection-parameter button is enabled only when three conditions hold:
                    // this machine is the configured local PC, a gateway ID above zero is set, and
                    // the user is allowed the bus connection parameters function.
                    if ((Globals.LocalPcName == Environment.MachineName) && (Globals.CurrentFalconGatewayID > 0) && (Globals.CurrentUserLogged.IsFunctionAllowed(Globals.BusConnectionParameters)))
                    {
                        btnConnectionParameter.Enabled = true;
                    }
                    else
                    {
                        btnConnectionParameter.Enabled = false;
                    }

                    pnClearLeft.Visible = false;
                }

                // The zone sort order is read per user; a missing setting falls back to ascending.
                if (DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new[] { "ID_USER" }, new[] { Globals.CurrentUserLogged.ID.ToString() }, "NAME", "SortPreferenceInZoneManagement", "VALUE", Globals.SortAscending) == Globals.SortAscending)
                {
                    btnSortAscending.Checked = true;
                }
                else
                {
                    btnSortDescending.Checked = true;
                }

                // The extended view is checked only when the stored value equals ShowExtended. A
                // missing setting falls back to HideExtended, so it stays unchecked.
                if (DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new[] { "ID_USER" }, new[] { Globals.CurrentUserLogged.ID.ToString() }, "NAME", "ShowExtendedInZoneManagement", "VALUE", Globals.HideExtended) == Globals.ShowExtended)
                {
                    btnExtended.Checked = true;
                }
                else
                {
                    btnExtended.Checked = false;
                }
                // Timer-driven work resumes only after the new user, gateways and settings are
                // fully set up.
                Globals.CanElapsTimer = true;
            }
            else
            {
                Close();
            }
            // The login form is closed and disposed after both a successful and a failed login.
            LoginForm.Close();
            LoginForm.Dispose();
            LoginForm = null;
        }
        else
        {
            // The plain logout path closes the waiting form, logs the closing and closes the main
            // form.
            CloseFormWaiting();
            Globals.BigLogger?.LogAlways("Logut procedure: Proceed with program closing.");
            Close();
        }
    }

    /// <summary>        
    /// Rimuove il programma. e Aspetta la conferma.        
    /// </summary>        
    private void LogOutChangeUserProgram()
    {
       // Pauses timer-driven work and drops the room-detail refresh delegate and general-status
       // dispatchers before the modal dialog opens. This keeps background updates from reaching
       // the panels while the user chooses.
       try
         {
            if (Globals.frmMessageWaiting.Visible)
            {
                CloseFormWaiting();
            }
            ShowMelvetoPanel();
            Globals.CanElapsTimer = false;
            Globals.RoomDetailsRefreshDelegate = null;
            Globals.DataChangeEventsDispatcherRoomDetailsGeneralStatus.Clear();

            ChangeUserLogout fr = new ChangeUserLogout();
            fr.ShowDialog();
            // A confirmed dialog hands over to LogoutOrChangeUser, which receives the dialog's
            // change-user choice.
            if (fr.Confirmation)
            {
                LogoutOrChangeUser(fr.Change);
            }
            else
            {
                // On cancel, the nav bar is moved off the logout group only while the master
                // gateway is connected. It goes to reception if the user may use it, otherwise to
                // supervision. With no connection, the nav bar stays on the logout group.
                if (Globals.BIGSrv3.MasterGatewayConnected)
                {
                    if (Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ReceptionSection))
                    {
                        navLeftMenu.ActiveGroup = nvgReception;
                    }
                    else
                    {
                        navLeftMenu.ActiveGroup = nvgSupervisione;
                    }

                    if ((Globals.LocalPcName == Environment.MachineName) && (Globals.CurrentFalconGatewayID > 0) && (Globals.CurrentUserLogged.IsFunctionAllowed(Globals.BusConnectionParameters)))
                    {
                        btnConnectionParameter.Enabled = true;
                    }
                    else
                    {
                        btnConnectionParameter.Enabled = false;
                    }

                    pnClearLeft.Visible = false;
                    if(Globals.KeyLicence_Type==Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                    {
                        ShowClientPanel();
                    }
                }
                // The ribbon is re-enabled on cancel whether or not the gateway is connected.
                ribbon.Enabled = true;
            }
            fr.Close();
            fr.Dispose();
            fr = null;
            // Timer-driven work is re-enabled after the dialog closes, on the cancel path and
            // after LogoutOrChangeUser returns.
            Globals.CanElapsTimer = true;
        }
       catch (Exception ex)
         {
             if (Globals.BigLogger != null)
                 Globals.BigLogger.LogException(ex);
         }
    }

    /// <summary>        
    /// Gestione delle zone = Ambienti + Aree Comuni.        
    /// </summary>        
    private void btnGestioneZone_Click(object sender, EventArgs e)
    {
       // Acts only when the zone button is not already checked, so a repeated click does not
       // reload the view. The layout it sets matches the supervision branch of
       // ConfigureMainPanelLayout, but the tab mapping is the other way round. Hotel goes to rooms
       // and any other licence goes to common areas. If the target tab is already checked, its
       // handler is called directly to reload it; otherwise the tab is just checked.
       try
         {
            if (!btnGestioneZone.Checked)
            {
                pnClearLeft.Visible = false;
                //Nascondo il dettaglio del cliente
                pnCustomerStaffDetails.Visible = false;
                //Griglia
                grpGrid.Visible = false;
                //Ambienti
                grpGestioneZone.Visible = true;
                btnGestioneZone.Checked = true;
                //Dettaglio Ambiente
                grpVistaDettaglioCamera.Visible = false;
                //Planner
                grpPlanner.Visible = false;
                //Pulisco
                scrlcGestioneZone.Controls.Clear();
                scrlcVistaDettaglioCamera.Controls.Clear();
                grpbtnGestioneZone.Size = new Size(grpbtnGestioneZone.Width, btnGestioneZone.Height);
                grpListaEventi.Size = new Size(grpListaEventi.Width, btnListaEventi.Height);
                Globals.DataChangeEventsDispatcherRoomDetails.Clear();
                if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                {
                    if(btnTabCamere.Checked)
                    {
                        btnTabCamere_CheckedChanged(sender, e);
                    }
                    else
                    {
                        btnTabCamere.Checked = true;
                    }
                }
                else
                {
                    if (btnTabAreeComuni.Checked)
                    {
                        btnTabAreeComuni_CheckedChanged(sender, e);
                    }
                    else
                    {
                        btnTabAreeComuni.Checked = true;
                    }
                }
            }
        }
       catch (Exception ex)
         {
             if (Globals.BigLogger != null)
                 Globals.BigLogger.LogException(ex);
         }
    }

    /// <summary>        
    /// Dettaglio delle Prenotazioni, equivale ad essere in piano        
    /// con il planner.        
    /// </summary>        
    private void btnPrenotazioni_CheckedChanged(object sender, EventArgs e)
    {
       // The bookings, customers, check-in and customer-detail buttons act as one radio group.
       // Unchecking this button while no sibling is checked checks it again, so one entry always
       // stays selected. Checking it unchecks the siblings, hides customer detail and expands the
       // bookings panel. The new height is header plus search button plus 10 pixels; with 30-pixel
       // buttons that gives 70. The customers panel collapses to its header.
       try
         {
            if (!btnPrenotazioni.Checked)
            {
                if (btnDettaglioCliente.Checked || btnClienti.Checked || btnCheckIn.Checked)
                {
                }
                else
                {
                    Application.DoEvents();
                    btnPrenotazioni.Checked = true;
                    grpPrenotazioni.Size = new Size(grpPrenotazioni.Width, btnPrenotazioni.Height + btnPlannerSearchRoom.Height + 10);
                    grpClienti.Size = new Size(grpClienti.Width, btnClienti.Height);
                    Application.DoEvents();
                }
            }
            else
            {
                btnCheckIn.Checked = false;
                btnClienti.Checked = false;
                btnDettaglioCliente.Checked = false;
                btnDettaglioCliente.Visible = false;

                grpPrenotazioni.Size = new Size(grpPrenotazioni.Width, btnPrenotazioni.Height + btnPlannerSearchRoom.Height + 10);
                grpClienti.Size = new Size(grpClienti.Width, btnClienti.Height);

            }
        }
       catch (Exception ex)
         {
             if (Globals.BigLogger != null)
                 Globals.BigLogger.LogException(ex);
         }
    }

    /// <summary>        
    /// Ricerca Cliente.        
    /// </summary>        
    private void btnClienti_CheckedChanged(object sender, EventArgs e)
    {
       // Same radio rule as bookings. When customers is selected, its panel grows to header plus
       // active-list button plus 10 pixels, and bookings collapses to its header.
       try
        {
            if (!btnClienti.Checked)
            {
                if (btnDettaglioCliente.Checked || btnPrenotazioni.Checked || btnCheckIn.Checked)
                {
                }
                else
                {
                    Application.DoEvents();
                    btnClienti.Checked = true;
                    grpClienti.Size = new Size(grpClienti.Width, btnClienti.Height + btnCustomerActiveList.Height + 10);
                    grpPrenotazioni.Size = new Size(grpPrenotazioni.Width, btnPrenotazioni.Height);
                    Application.DoEvents();
                }
            }
            else
            {
                btnCheckIn.Checked = false;
                btnPrenotazioni.Checked = false;
                btnDettaglioCliente.Checked = false;
                btnDettaglioCliente.Visible = false;

                grpPrenotazioni.Size = new Size(grpPrenotazioni.Width, btnPrenotazioni.Height);
                grpClienti.Size = new Size(grpClienti.Width, btnClienti.Height + btnCustomerActiveList.Height + 10);
            }
        }
       catch (Exception ex)
         {
             if (Globals.BigLogger != null)
                 Globals.BigLogger.LogException(ex);
         }
    }

    /// <summary>        
    /// Check-In.        
    /// </summary>        
    private void btnCheckIn_CheckedChanged(object sender, EventArgs e)
    {
        // Same radio rule for check-in, but no panel is resized, so the panels keep whatever size
        // the previous selection gave them.
        try
          {
            if (!btnCheckIn.Checked)
            {
                if (btnDettaglioCliente.Checked || btnPrenotazioni.Checked || btnClienti.Checked)
                {
                }
                else
                {
                    btnCheckIn.Checked = true;
                }
            }
            else
            {
                btnPrenotazioni.Checked = false;
                btnClienti.Checked = false;
                btnDettaglioCliente.Checked = false;
                btnDettaglioCliente.Visible = false;
            }
        }
       catch (Exception ex)
         {
             if (Globals.BigLogger != null)
                 Globals.BigLogger.LogException(ex);
         }
    }

    /// <summary>        
    /// Dettaglio del cliente.        
    /// </summary>        
    private void btnDettaglioCliente_CheckedChanged(object sender, EventArgs e)
    {
       // Same radio rule for customer detail. Selecting it collapses both the customers and
       // bookings panels to their header button's size. Both width and height are taken from the
       // button.
       try
         {
            if (!btnDettaglioCliente.Checked)
            {
                if (btnCheckIn.Checked || btnPrenotazioni.Checked || btnClienti.Checked)
                {
                }
                else
                {
                    btnDettaglioCliente.Checked = true;
                }
            }
            else
            {
                btnCheckIn.Checked = false;
                btnClienti.Checked = false;
                btnPrenotazioni.Checked = false;

                grpClienti.Size = new Size(btnClienti.Width, btnClienti.Height);
                grpPrenotazioni.Size = new Size(btnPrenotazioni.Width, btnPrenotazioni.Height);
            }
        }
       catch (Exception ex)
         {
             if (Globals.BigLogger != null)
                 Globals.BigLogger.LogException(ex);
         }
    }

    /// <summary>
    /// The active, not-active and search customer buttons form their own radio group: the last
    /// checked one cannot be unchecked, and checking one unchecks the other two.
    /// </summary>
    private void btnCustomerActiveList_CheckedChanged(object sender, EventArgs e)
    {
       try
         {
            if (!btnCustomerActiveList.Checked)
            {
                if (btnCustomerNotActiveList.Checked || btnSearchCustomer.Checked)
                {
                }
                else
                {
                    btnCustomerActiveList.Checked = true;
                }
            }
            else
            {
                btnCustomerNotActiveList.Checked = false;
                btnSearchCustomer.Checked = false;
            }
        }
       catch (Exception ex)
       {
             if (Globals.BigLogger != null)
                 Globals.BigLogger.LogException(ex);
       }
    }

    /// <summary>
    /// Not-active customers member of the same three-button radio group as the active list and
    /// search buttons.
    /// </summary>
    private void btnCustomerNotActiveList_CheckedChanged(object sender, EventArgs e)
    {
       try
        {
            if (!btnCustomerNotActiveList.Checked)
            {
                if (btnCustomerActiveList.Checked || btnSearchCustomer.Checked)
                {
                }
                else
                {
                    btnCustomerNotActiveList.Checked = true;
                }
            }
            else
            {
                btnCustomerActiveList.Checked = false;
                btnSearchCustomer.Checked = false;
            }
        }
       catch (Exception ex)
         {
             if (Globals.BigLogger != null)
                 Globals.BigLogger.LogException(ex);
         }
    }

    /// <summary>
    /// Search member of the customer radio group; it follows the same re-check and uncheck rules.
    /// </summary>
    private void btnSearchCustomer_CheckedChanged(object sender, EventArgs e)
    {
       try
         {
            if (!btnSearchCustomer.Checked)
            {
                if (btnCustomerActiveList.Checked || btnCustomerNotActiveList.Checked)
                {
                }
                else
                {
                    btnSearchCustomer.Checked = true;
                }
            }
            else
            {
                btnCustomerActiveList.Checked = false;
                btnCustomerNotActiveList.Checked = false;
            }
        }
       catch (Exception ex)
         {
             if (Globals.BigLogger != null)
                 Globals.BigLogger.LogException(ex);
         }
    }

    /// <summary>        
    /// Lista Eventi.        
    /// </summary>        
    private void btnListaEventi_CheckedChanged(object sender, EventArgs e)
    {
        // Event list is in a radio group with zone management and zone detail. Selecting it hides
        // zone detail and collapses the zone panel to its header. The event panel grows to header
        // plus two door-opening button heights plus 15 pixels; with 30-pixel buttons that gives 30
        // + 60 + 15 = 105.
        try
          {
            if (!btnListaEventi.Checked)
            {
                if (btnGestioneZone.Checked || btnDettaglioZona.Checked)
                {
                }
                else
                {
                    btnListaEventi.Checked = true;
                }
            }
            else
            {
                btnGestioneZone.Checked = false;
                btnDettaglioZona.Checked = false;
                btnDettaglioZona.Visible = false;
                grpListaEventi.Size = new Size(grpListaEventi.Width, btnListaEventi.Height + (2 * btnAperturaPorta.Height) + 15);
                grpbtnGestioneZone.Size = new Size(grpbtnGestioneZone.Width, btnGestioneZone.Height);
            }
        }
       catch (Exception ex)
         {
             if (Globals.BigLogger != null)
                 Globals.BigLogger.LogException(ex);
         }
    }

    /// <summary>        
    /// Mostra tutti i lavoratori.        
    /// </summary>        
    private void btnActiveStaff_CheckedChanged(object sender, EventArgs e)
    {
       // The active, not-active and search staff buttons form a radio group. The last checked one
       // is re-checked when cleared, and checking one unchecks the other two.
       try
         {
            if (!btnActiveStaff.Checked)
            {
                if (btnNotActiveStaff.Checked || btnSearchStaff.Checked)
                {
                }
                else
                {
                    btnActiveStaff.Checked = true;
                }
            }
            else
            {
                btnNotActiveStaff.Checked = false;
                btnSearchStaff.Checked = false;
            }
        }
       catch (Exception ex)
         {
             if (Globals.BigLogger != null)
                 Globals.BigLogger.LogException(ex);
         }
    }

    /// <summary>        
    /// Mostra Lavoratori non in cinquina.        
    /// </summary>        
    private void btnNotActiveStaff_CheckedChanged(object sender, EventArgs e)
    {
       // Not-active staff member of the staff radio group, with the same re-check and uncheck
       // rules.
       try
         {
            if (!btnNotActiveStaff.Checked)
            {
                if (btnActiveStaff.Checked || btnSearchStaff.Checked)
                {
                }
                else
                {
                    btnNotActiveStaff.Checked = true;
                }
            }
            else
            {
                btnActiveStaff.Checked = false;
                btnSearchStaff.Checked = false;
            }
        }
       catch (Exception ex)
         {
             if (Globals.BigLogger != null)
                 Globals.BigLogger.LogException(ex);
         }
    }

    /// <summary>        
    /// Mostra Ricerca Singolo.        
    /// </summary>        
    private void btnSearchStaff_CheckedChanged(object sender, EventArgs e)
    {
       // Search member of the staff radio group, following the same rules as the active and
       // not-active buttons.
       try
         {
            if (!btnSearchStaff.Checked)
            {
                if (btnNotActiveStaff.Checked || btnActiveStaff.Checked)
                {
                }
                else
                {
                    btnSearchStaff.Checked = true;
                }
            }
            else
            {
                btnNotActiveStaff.Checked = false;
                btnActiveStaff.Checked = false;
            }
        }
       catch (Exception ex)
         {
             if (Globals.BigLogger != null)
                 Globals.BigLogger.LogException(ex);
         }
    }

    /// <summary>        
    /// Mostra il dettaglio del personale , equivalente a cliente        
    /// infatti è affiliato con il cliente ( caso in cui lavoratore        
    /// e cliente è anche lo stesso).        
    /// </summary>        
    private void btnStaffList_CheckedChanged(object sender, EventArgs e)
    {
       // The staff list pairs with the staff work-detail button as a two-way radio group.
       // Selecting the list hides the detail button. When the list is re-checked or selected, the
       // staff panel is sized to header plus active-staff button plus 10 pixels.
       try
         {
            if (!btnStaffList.Checked)
            {
                if (btnDettaglioPersonaleListaLavori.Checked)
                {
                }
                else
                {
                    btnStaffList.Checked = true;
                    grpStaff.Size = new Size(grpStaff.Width, btnStaffList.Height + btnActiveStaff.Height + 10);
                }
            }
            else
            {
                btnDettaglioPersonaleListaLavori.Checked = false;
                btnDettaglioPersonaleListaLavori.Visible = false;
                grpStaff.Size = new Size(grpStaff.Width, btnStaffList.Height + btnActiveStaff.Height + 10);
            }
        }
       catch (Exception ex)
         {
             if (Globals.BigLogger != null)
                 Globals.BigLogger.LogException(ex);
         }
    }

}
}
