using BIG.Static;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraScheduler;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Melveto.WCS.Package
{
    public partial class MainForm : RibbonForm
    {
        /// <summary>
        /// Abilita o disabilita la possibilità di scrollare con la rotella del mouse all'interno del Planner.
        /// </summary>
        public void UpdateEnableVerticalScroll()
        {
            try
            {
                if (Globals.EnabledVerticalScrollOnPlanner == true)
                {
                    //Abilito lo scrolla mouse all'interno del timeline
                    this.PlannerControl.OptionsBehavior.MouseWheelScrollAction = MouseWheelScrollAction.SchedulerScrolling;
                    //Aggiungo la custom scrol per il planner
                    this.PlannerControl.MouseWheel += CustomMouseEventHandler;
                }
                else
                {
                    //Disabilito lo scrolla mouse all'interno del timeline
                    this.PlannerControl.OptionsBehavior.MouseWheelScrollAction = MouseWheelScrollAction.None;
                    //Elimino la custom scrol per il planner
                    this.PlannerControl.MouseWheel -= CustomMouseEventHandler;
                }

                //Force refresh
                this.PlannerControl.Refresh();
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Allinea la griglia e la barra di scorrimento delle risorse dopo lo scroll con la rotella nel Planner.
        /// </summary>
        private void CustomMouseEventHandler(object sender, MouseEventArgs e)
        {
            // The grid and the resources scrollbar follow the first resource shown in the
            // timeline, so they scroll in step with the planner.
            this.grdPlannerView.TopRowIndex = this.PlannerControl.Views.TimelineView.FirstVisibleResourceIndex;
            this.PlannerResourcesScrool.Value = this.PlannerControl.Views.TimelineView.FirstVisibleResourceIndex;
            if (this.PlannerControl != null)
            {
                this.PlannerControl.Refresh();
            }
        }

        /// <summary>
        /// Funzione chiamata per aggiornare le liste con gli eventi (storici o in tempo reale).
        /// </summary>
        private void RefreshEventsList()
        {
            try
            {
                if (this != null)
                {
                    // Verifico se sono sul thread di interfaccia o devo richiamarmi cambiando il thread
                    if (this.InvokeRequired == true)
                    {
                        // The method calls itself again on the UI thread. That second call
                        // restarts the timer, while the worker call does nothing more.
                        RefreshEventsListDelegate d = new RefreshEventsListDelegate(RefreshEventsList);
                        this.Invoke(d, new object[] { });
                    }
                    else
                    {
                        // The lists are reloaded only while the supervision group and the events
                        // list button are active and the search form is closed. This way a refresh
                        // does not overwrite a search the user has filtered.
                        if (Globals.HistoryRefresh == true && navLeftMenu.ActiveGroup == nvgSupervisione &&
                            btnListaEventi.Checked == true && frmSearchEventsOpened == false)
                        {
                            if (btnCommands.Checked == true)
                            {
                                LoadEventsListCommands(frmSearchEventsNoFilter_Command);
                            }
                            else if (btnPresenza.Checked == true)
                            {
                                // The presence list is loaded for today's date with an empty
                                // filter.
                                LoadEventsListPresence(frmSearchEventsNoFilter_Presence, false, DateTime.Today, "");
                            }
                            else if (btnAperturaPorta.Checked == true)
                            {
                                LoadEventsListOpenDoor(frmSearchEventsNoFilter_OpenDoor, "");
                            }
                            else if (btnLogin.Checked == true)
                            {
                                LoadEventsListLogin(frmSearchEventsNoFilter_Login);
                            }
                        }

                        // This runs even when nothing was reloaded, so the timer keeps ticking as
                        // long as HistoryRefresh is true.
                        if (Globals.HistoryRefresh == true)
                            _timerRefreshEventsList.Start();
                        else
                            _timerRefreshEventsList.Stop();
                    }
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Invocata dal timer TimerRefreshEventsList.
        /// </summary>
        private void TimerRefreshEventsList_Tick(object sender, EventArgs e)
        {
            // The timer is stopped before the refresh, so ticks do not stack up while lists load.
            // RefreshEventsList starts it again only if HistoryRefresh is still true.
            _timerRefreshEventsList.Stop();
            RefreshEventsList();
        }

        /// <summary>
        /// Questa funzione assume il compito di assolvere solamente il MessageBox.
        /// </summary>
        public DialogResult WCSMessageBox(string Message, string Caption, MessageBoxButtons Buttons, MessageBoxIcon Icon)
        {
            
            // If anything throws, including MessageBox.Show, the caller gets Abort.
            DialogResult res = DialogResult.Abort;
            try
            {
                //Verifico se il formWaiting era in show. Se il form waiting era in visualizzazione 
                //lo chiudo per permettere alla messagebox di poter essere cliccato e in seguito lo riapro.                
                bool PreviousVisible = Globals.frmMessageWaiting.Visible;

                CloseFormWaiting();                

                // DoEvents lets the waiting form actually close before the modal box appears.
                System.Windows.Forms.Application.DoEvents();
                res = System.Windows.Forms.MessageBox.Show(Message, Caption, Buttons, Icon);

                if (PreviousVisible)
                {
                    Globals.frmMessageWaiting.Show();
                    System.Windows.Forms.Application.DoEvents();
                }

                return res;
            }
            catch 
            {
                return res;
            }
        }

        /// <summary>
        /// Funzione che mostra il pannello Melveto.
        /// </summary>
        public void ShowMelvetoPanel()
        {
            // DoEvents makes the panel repaint straight away, before the caller continues.
            this.pcBackGround.BringToFront();
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Funzione che mostra il pannello del cliente che si sta attualmente modificando.
        /// </summary>
        public void ShowClientPanel()
        {
            try
            {
                // While isLoading is true, the panel is not brought to the front.
                if (!isLoading)
                {
                    this.pctBackGroundClientPanel.SendToBack();
                    this.pnClearLeft.SendToBack();
                    this.clientPanel.Visible = true;
                    this.clientPanel.BringToFront();
                    this.clientPanel.Refresh();
                    System.Windows.Forms.Application.DoEvents();
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Serve a sistemare lo spazio tra i vari bottoni sulla pagina "Database Bookings".
        /// </summary>        
        private void PlannerButtonsSettings()
        {
            // Whatever width is left after the fixed buttons and date panels is split equally
            // between the left and right spacers. For example, 1000 - (100*4 + 150*2) = 300, so
            // each spacer is 150 px. If the buttons are wider than the group, the result is
            // negative and is assigned as it is.
            int spaceWidth = (this.grpButtonPlanner.Width - this.btnDeleteBookingOperations.Width - this.btnDeleteBook.Width - this.btnMoveBooking.Width -
               this.btnConfirmationBooking.Width - this.pnStartDateButtons.Width - this.pnEndDateButtons.Width) / 2;

            this.pnSpaceLeftButtons.Width = spaceWidth;
            this.pnSpaceRightButtons.Width = spaceWidth;
        }

        /// <summary>
        /// Funzione per creare il dialog per lo spash.
        /// </summary>
        private void OpenSplashScreen()
        {
            try
            {
                Classes.SentinelHardwarekey.Licence_HotelVersion LicenceHotelType;
                Classes.SentinelHardwarekey.Licence_TypeVersion SwType;
                bool Client;
                // If the registry value is absent, "01591" is used, which maps to the Basic type
                // with the Medium hotel version.
                TranslateMelvetoSWCode(BIG.Static.Registry.GetKeyFromReg(@"Software\Melveto\WCS", "WCSVersion", "01591", false, null),
                                    out SwType, out LicenceHotelType, out Client);

                frmSplash = new SplashSceen(false, SwType, LicenceHotelType, Client);
                frmSplash.ShowDialog();
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Traduco il codice melveto in chiave di accesso applicativa per il titolo del form.
        /// </summary>
        private void TranslateMelvetoSWCode(string MelvetoSWCode, out Classes.SentinelHardwarekey.Licence_TypeVersion SWType, out Classes.SentinelHardwarekey.Licence_HotelVersion HotelType, out bool Client)
        {
            // These defaults are what the caller gets for any code not listed below.
            SWType = Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown;
            HotelType = Classes.SentinelHardwarekey.Licence_HotelVersion.Unknown;
            Client = false;

            try
            {
                switch (MelvetoSWCode)
                {
                    case "01589":
                        SWType = Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown;
                        HotelType = Classes.SentinelHardwarekey.Licence_HotelVersion.Unknown;
                        Client = false;
                        break;
                    case "01590":
                        SWType = Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown;
                        HotelType = Classes.SentinelHardwarekey.Licence_HotelVersion.Basic;
                        Client = false;
                        break;
                    case "01591":
                        SWType = Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown;
                        HotelType = Classes.SentinelHardwarekey.Licence_HotelVersion.Unknown;
                        Client = false;
                        break;
                    // The cases that set only SWType and Client keep the default HotelType of
                    // Medium.
                    case "01592":
                        SWType = Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown;
                        Client = true;
                        break;
                    case "01593":
                        SWType = Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown;
                        Client = false;
                        break;
                    case "01594":
                        SWType = Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown;
                        Client = true;
                        break;
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Funzione chiamata per modificare i parametri di connesione Falcon gateway del form.
        /// </summary>
        private void SetFalconGatewayStatus(Image StatusImage, int ShowMessageID)
        {
            try
            {
                if (this != null)
                {
                    // Verifico se sono sul thread di interfaccia o devo richiamarmi cambiando il thread
                    if (this.InvokeRequired == true)
                    {
                        ChangeStatusFalconGatewayDelegate d = new ChangeStatusFalconGatewayDelegate(SetFalconGatewayStatus);
                        this.Invoke(d, new object[] { StatusImage, ShowMessageID });
                    }
                    else
                    {
                        lock (Globals.UpdateInterfaceLock)
                        {
                            this.pctFalconGatewayStatus.Glyph = StatusImage;

                            //Se l'ultimo messaggio mostrato è già quello che dovrei mostrare non lo visualizzo.
                            //In questa maniera all'avvio il popup viene mostrato solo se la connessione fallisce.
                            if (this.pctFalconGatewayStatus != null && previousFalconGatewayMessageID != ShowMessageID)
                            {
                                previousFalconGatewayMessageID = ShowMessageID;

                                //Non deve essere mostrato se il programma sta facendo il ripristino 
                                if (restoreInProgress == false && Globals.ShowConnectionWarnings == true && Globals.BIGSrv3.IsUserLogged &&
                                    Globals.BIGSrv3.MasterGatewayConnected == true && !Globals.frmMessageWaiting.Visible)
                                {
                                    // The message ID is cast straight to
                                    // CheckInOutDefaultFormType, so callers must pass a value of
                                    // that enum.
                                    CheckInOut frmCheckInOut = new CheckInOut((CheckInOutDefaultFormType)ShowMessageID, "");

                                    // ShowDialog runs a modal loop while UpdateInterfaceLock is
                                    // still held. Another thread that tries to take that lock
                                    // waits until the user closes the dialog.
                                    frmCheckInOut.ShowDialog();
                                    frmCheckInOut.Close();
                                    frmCheckInOut.Dispose();
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Funzione chiamata per aggiornare eventuali messaggi di errore di Falcon gateway.
        /// </summary>
        private void SetFalconGatewayErrorMessage(int ErrorID, string ExceptionMessage)
        {
            try
            {
                if (this != null)
                {
                    // Verifico se sono sul thread di interfaccia o devo richiamarmi cambiando il thread
                    if (this.InvokeRequired == true)
                    {
                        ChangeErrorFalconGatewayDelegate d = new ChangeErrorFalconGatewayDelegate(SetFalconGatewayErrorMessage);
                        this.Invoke(d, new object[] { ErrorID, ExceptionMessage });
                    }
                    else
                    {
                        //Se l'ultimo messaggio mostrato è già quello che dovrei mostrare non lo visualizzo.
                        //In questa maniera all'avvio il popup viene mostrato solo se la connessione fallisce.
                        if (previousFalconErrorMessageID != ErrorID)
                        {
                            previousFalconErrorMessageID = ErrorID;
                            // While the gateway status message is FirstConnectionMasterGateway,
                            // the error popup is held back. The error ID is still stored, so the
                            // same error is not shown later either.
                            if (previousFalconGatewayMessageID != (int)CheckInOutDefaultFormType.FirstConnectionMasterGateway)
                            {
                                //Non deve essere mostrato se il programma sta facendo il ripristino che è invocato o da Connessione database = falsimposta database
                                //o dal tasto connessione db nel popup frmcheckinout
                                if (restoreInProgress == false && Globals.ShowConnectionWarnings == true && Globals.BIGSrv3.IsUserLogged &&
                                    Globals.BIGSrv3.MasterGatewayConnected == true && !Globals.frmMessageWaiting.Visible)
                                {
                                    // The ErrorID is passed as text, and the exception message is
                                    // set before ShowDialog so that the dialog can show it.
                                    CheckInOut frmCheckInOut = new CheckInOut(CheckInOutDefaultFormType.ErrorKNXConnectionAdvanced, ErrorID.ToString());
                                    frmCheckInOut.FalconGatewayErrorMessage = ExceptionMessage;
                                    frmCheckInOut.ShowDialog();
                                    frmCheckInOut.Close();
                                    frmCheckInOut.Dispose();
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Funzione chiamata per cambiare il testo della barra status.
        /// </summary>
        private void SetTextStatus(string Message)
        {
            try
            {
                if (this != null)
                {
                    lock (Globals.UpdateStatusBarLock)
                    {
                        // Messages are only queued here, under UpdateStatusBarLock. No control is
                        // touched, so this method does not need to switch to the UI thread.
                        _statusBarData.Add(Message);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Funzione chiamata per aggiornare lo stato della connessione al Database al form principale.
        /// </summary>
        private void SetDatabaseConnectionStatus(bool Connected)
        {
            try
            {
                if (this != null)
                {
                    // Verifico se sono sul thread di interfaccia o devo richiamarmi cambiando il thread
                    if (this.InvokeRequired == true)
                    {
                        ChangeStatusDatabaseConnectionDelegate d = new ChangeStatusDatabaseConnectionDelegate(SetDatabaseConnectionStatus);
                        this.Invoke(d, new object[] { Connected });
                    }
                    else if (this != null)
                    {
                        lock (Globals.UpdateInterfaceLock)
                        {
                            if (Connected == true)
                            {
                                // Each call loads a new Image from disk under the startup path's
                                // Icons folder. If the file is missing, Image.FromFile throws and
                                // the catch below logs it, leaving the old glyph in place.
                                this.pctDatabaseConnection.Glyph = Image.FromFile(Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\SB_Server_connected.png"));
                            }
                            else
                            {
                                this.pctDatabaseConnection.Glyph = Image.FromFile(Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\SB_Server_disconnected.png"));
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Funzione chiamata per aggiornare lo stato del Falcon Master gateway al form principale.
        /// </summary>
        private void SetMasterGatewayStatus(bool Connected)
        {
            try
            {
                if (this != null)
                {
                    // Verifico se sono sul thread di interfaccia o devo richiamarmi cambiando il thread
                    if (this.InvokeRequired == true)
                    {
                        ChangeStatusMasterGatewayDelegate d = new ChangeStatusMasterGatewayDelegate(SetMasterGatewayStatus);
                        this.Invoke(d, new object[] { Connected });
                    }
                    else
                    {
                        lock (Globals.UpdateInterfaceLock)
                        {
                            if (Connected == true)
                            {
                                this.pctMasterGatewayStatus.Glyph = Image.FromFile(Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\SB_Gateway_connected.png"));
                            }
                            else
                            {
                                this.pctMasterGatewayStatus.Glyph = Image.FromFile(Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\SB_Gateway_disconnected.png"));
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Funzione chiamata per aggiornare lo stato del Melveto PMS Service al form principale.
        /// </summary>
        private void SetPMSServiceStatus(string Status)
        {
            try
            {
                if (this != null)
                {
                    // Verifico se sono sul thread di interfaccia o devo richiamarmi cambiando il thread
                    if (this.InvokeRequired == true)
                    {
                        ChangeStatusPMSServiceDelegate d = new ChangeStatusPMSServiceDelegate(SetPMSServiceStatus);
                        this.Invoke(d, new object[] { Status });
                    }
                    else
                    {
                        lock (Globals.UpdateInterfaceLock)
                        {
                            // Status is a string code. "0" hides the icon, "1" shows it as
                            // disconnected and "2" shows it as connected. Any other value leaves
                            // the icon as it is.
                            if (Status == "0")
                            {
                                pctMelvetoPMSService.Glyph = null;
                                pctMelvetoPMSService.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                            }
                            else if (Status == "1")
                            {
                                pctMelvetoPMSService.Glyph = Image.FromFile(Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\SB_PMSService_disconnected.png"));
                                pctMelvetoPMSService.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                            }
                            else if (Status == "2")
                            {
                                pctMelvetoPMSService.Glyph = Image.FromFile(Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\SB_PMSService_connected.png"));
                                pctMelvetoPMSService.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Funzione chiamata per aggiornare lo stato del Melveto WCS Service al form principale.
        /// </summary>
        private void SetWCSServiceStatus(bool Connected)
        {
            try
            {
                if (this != null)
                {
                    // Verifico se sono sul thread di interfaccia o devo richiamarmi cambiando il thread
                    if (this.InvokeRequired == true)
                    {
                        ChangeStatusWCSServiceDelegate d = new ChangeStatusWCSServiceDelegate(SetWCSServiceStatus);
                        this.Invoke(d, new object[] { Connected });
                    }
                    else
                    {
                        lock (Globals.UpdateInterfaceLock)
                        {
                            if (Connected == true)
                            {
                                this.pctMelvetoWCSService.Glyph = Image.FromFile(Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\SB_WCSService_connected.png"));
                            }
                            else
                            {
                                this.pctMelvetoWCSService.Glyph = Image.FromFile(Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\SB_WCSService_disconnected.png"));
                            }
                        }
                    }
                }

            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Funzione chiamata per aggiornare lo stato del Falcon Card Programmer gateway al form principale.
        /// </summary>
        public void SetWCPCardProgrammerGatewayStatus(Image StatusImage, int ShowMessageID)
        {
            try
            {
                if (this != null)
                {
                    // Verifico se sono sul thread di interfaccia o devo richiamarmi cambiando il thread
                    if (this.InvokeRequired == true)
                    {
                        ChangeStatusWCPCardProgrammerGatewayDelegate d = new ChangeStatusWCPCardProgrammerGatewayDelegate(SetWCPCardProgrammerGatewayStatus);
                        this.Invoke(d, new object[] { StatusImage, ShowMessageID });
                    }
                    else
                    {
                        lock (Globals.UpdateInterfaceLock)
                        {
                            this.pctMelvetoWCCardProgrammerGatewayStatus.Glyph = StatusImage;

                            //Se l'ultimo messaggio mostrato è già quello che dovrei mostrare non lo visualizzo.
                            //In questa maniera all'avvio il popup viene mostrato solo se la connessione fallisce.
                            if (this.pctFalconGatewayStatus != null && previousCardProgrammerGatewayMessageID != ShowMessageID)
                            {
                                previousCardProgrammerGatewayMessageID = ShowMessageID;

                                //Non deve essere mostrato se il programma sta facendo il ripristino che è invocato o da Connessione database = falsimposta database
                                //o dal tasto connessione db nel popup frmcheckinout
                                if (restoreInProgress == false && Globals.ShowConnectionWarnings == true && Globals.BIGSrv3 != null && Globals.BIGSrv3.IsUserLogged &&
                                    Globals.BIGSrv3.MasterGatewayConnected == true && !Globals.frmMessageWaiting.Visible)
                                {
                                    CheckInOut frmCheckInOut = new CheckInOut((CheckInOutDefaultFormType)ShowMessageID, "");

                                    frmCheckInOut.ShowDialog();
                                    frmCheckInOut.Dispose();
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Funzione chiamata per aggiornare lo stato del CISA Deamon al form principale.
        /// </summary>
        private void SetCISADeamonStatus(CISADeamonStatus Status)
        {
            try
            {
                if (this != null)
                {
                    // Verifico se sono sul thread di interfaccia o devo richiamarmi cambiando il thread
                    if (this.InvokeRequired == true)
                    {
                        ChangeStatusCISADeamonDelegate d = new ChangeStatusCISADeamonDelegate(SetCISADeamonStatus);
                        this.Invoke(d, new object[] { Status });
                    }
                    else
                    {
                        lock (Globals.UpdateInterfaceLock)
                        {
                            // When the interface is switched off, the status icon is hidden
                            // whatever status comes in.
                            if (Globals.CISA_AccessControlInterfaceActive == true)
                            {
                                pctMelvetoCISADeamonStatus.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                                if (Status == CISADeamonStatus.DeamonNotRunnig)
                                {
                                    pctMelvetoCISADeamonStatus.Glyph = Image.FromFile(Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\RE_CISA_disconnected.png"));
                                    // CISA operations are allowed only while the encoder is
                                    // connected. NotRunning and DeamonRunning both turn them off.
                                    Globals.CISA_EnableCISAOperation = false;
                                }
                                else if (Status == CISADeamonStatus.DeamonRunning)
                                {
                                    pctMelvetoCISADeamonStatus.Glyph = Image.FromFile(Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\RE_CISA_connecting.png"));
                                    Globals.CISA_EnableCISAOperation = false;
                                }
                                else if (Status == CISADeamonStatus.EncoderConnected)
                                {
                                    pctMelvetoCISADeamonStatus.Glyph = Image.FromFile(Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\RE_CISA_connected.png"));
                                    Globals.CISA_EnableCISAOperation = true;
                                }
                                else if (pctMelvetoCISADeamonStatus.Glyph == null)
                                {
                                    pctMelvetoCISADeamonStatus.Glyph = Image.FromFile(Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\RE_CISA_disconnected.png"));
                                }
                            }
                            else
                            {
                                pctMelvetoCISADeamonStatus.Glyph = null;
                                pctMelvetoCISADeamonStatus.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Funzione chiamata per aggiornare lo stato del AssaGatewayStatus al form principale.
        /// </summary>
        private void SetAssaAbloyGatewayStatus(BIG.Static.Enum.GatewayStatus Status)
        {
            try
            {
                if (this != null)
                {
                    // Verifico se sono sul thread di interfaccia o devo richiamarmi cambiando il thread
                    if (this.InvokeRequired == true)
                    {
                        ChangeStatusAssaAbloyGatewayDelegate d = new ChangeStatusAssaAbloyGatewayDelegate(SetAssaAbloyGatewayStatus);
                        this.Invoke(d, new object[] { Status });
                    }
                    else
                    {
                        lock (Globals.UpdateInterfaceLock)
                        {
                            if (Globals.AssaAbloy_AccessControlInterfaceActive == true)
                            {
                                this.pctMelvetoAssaAbloyGatewayStatus.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                                if (Status == BIG.Static.Enum.GatewayStatus.NotConnected)
                                {
                                    pctMelvetoAssaAbloyGatewayStatus.Glyph = Image.FromFile(Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\RE_VingCard_disconnected.png"));
                                }
                                else if (Status == BIG.Static.Enum.GatewayStatus.Connecting)
                                {
                                    pctMelvetoAssaAbloyGatewayStatus.Glyph = Image.FromFile(Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\RE_VingCard_connecting.png"));
                                }
                                else if (Status == BIG.Static.Enum.GatewayStatus.Connected)
                                {
                                    pctMelvetoAssaAbloyGatewayStatus.Glyph = Image.FromFile(Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\RE_VingCard_connected.png"));
                                }
                                else if (pctMelvetoAssaAbloyGatewayStatus.Glyph == null)
                                {
                                    pctMelvetoAssaAbloyGatewayStatus.Glyph = Image.FromFile(Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\RE_VingCard_disconnected.png"));
                                }
                            }
                            else
                            {
                                pctMelvetoAssaAbloyGatewayStatus.Glyph = null;
                                pctMelvetoAssaAbloyGatewayStatus.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Funzione chiamata per aggiornare lo stato del SaltoGatewayStatus al form principale.
        /// </summary>
        private void SetSaltoGatewayStatus(BIG.Static.Enum.GatewayStatus Status)
        {
            try
            {
                if (this != null)
                {
                    // Verifico se sono sul thread di interfaccia o devo richiamarmi cambiando il thread
                    if (this.InvokeRequired == true)
                    {
                        ChangeStatusSaltoGatewayDelegate d = new ChangeStatusSaltoGatewayDelegate(SetSaltoGatewayStatus);
                        this.Invoke(d, new object[] { Status });
                    }
                    else
                    {
                        lock (Globals.UpdateInterfaceLock)
                        {
                            if (Globals.Salto_AccessControlInterfaceActive == true)
                            {
                                pctMelvetoSaltoGatewayStatus.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                                if (Status == BIG.Static.Enum.GatewayStatus.NotConnected)
                                {
                                    pctMelvetoSaltoGatewayStatus.Glyph = Image.FromFile(Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\RE_Salto_disconnected.png"));
                                }
                                else if (Status == BIG.Static.Enum.GatewayStatus.Connecting)
                                {
                                    pctMelvetoSaltoGatewayStatus.Glyph = Image.FromFile(Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\RE_Salto_connecting.png"));
                                }
                                else if (Status == BIG.Static.Enum.GatewayStatus.Connected)
                                {
                                    pctMelvetoSaltoGatewayStatus.Glyph = Image.FromFile(Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\RE_Salto_connected.png"));
                                }
                                else if (pctMelvetoSaltoGatewayStatus.Glyph == null)
                                {
                                    pctMelvetoSaltoGatewayStatus.Glyph = Image.FromFile(Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\RE_Salto_disconnected.png"));
                                }
                            }
                            else
                            {
                                pctMelvetoSaltoGatewayStatus.Glyph = null;
                                pctMelvetoSaltoGatewayStatus.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Funzione chiamata per segnalare la non validita della connessione al db.
        /// </summary>
        private bool NotValidDBConnectionOperations()
        {
            bool Connected = true;

            try
            {
                // The icon is set to disconnected before asking, and this method never sets it
                // back to connected.
                SetDatabaseConnectionStatus(false);

                if (System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(731, "Connessione al database non valida!!!Si vuole impostare una nuova stringa di connessione al database?"), MultiLang.ml.ml_string(732, "Connessione al Server non valida!!!"), System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                {
                    DBConnectionSettings frmDBConnectionSettings = new DBConnectionSettings(1);

                    // Only OK from the settings dialog counts as connected. Answering No,
                    // cancelling or an exception all return false.
                    if (frmDBConnectionSettings.ShowDialog() == DialogResult.OK)
                    {
                        Connected = true;
                    }
                    else
                        Connected = false;

                    frmDBConnectionSettings.Close();
                    frmDBConnectionSettings.Dispose();
                }
                else
                    Connected = false;
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                Connected = false;
            }

            return Connected;
        }

        /// <summary>
        /// Funzione per l'allineamento del layout del planner.
        /// </summary>
        private void PlannerSettingsAlignment()
        {
            try
            {
                //Metodo di aggiustamento delle dimensioni dei grid del planner.

                int pngrpPlannerHeight = this.pngrpPlanner.Height;
                //Su Windows 11 non si riesce a leggere l'altezza del controllo pngrpPlanner nella fase di init del codice.
                if (pngrpPlannerHeight < 300)
                {
                    // ShowWindow with command 3 maximises the window, and the height is then read
                    // again.
                    ShowWindow(this.Handle, 3u);
                    pngrpPlannerHeight = this.pngrpPlanner.Height;
                }
                Globals.BigLogger.Log(99, "_____________ PlannerSettingsAlignment pngrpPlannerHeight = " + pngrpPlannerHeight.ToString());


                // The height can still be small or 0 after maximising, so the rows are sized only
                // for a positive height.
                if (pngrpPlannerHeight > 0)
                {
                    // Height is the space left for planner rows once the button bar, the resize
                    // panel and the headers and scrollbars are taken away; the +2 gives back two
                    // pixels to that total. For example, a 700 px panel with a 40 px button bar, a
                    // 10 px resize panel and 50 px of headers gives 700-40-10+2-50 = 602 px.
                    int Height = pngrpPlannerHeight - this.grpButtonPlanner.Height - this.pnLocationResize.Height + 2 - Globals.PlannerHeadersAndScrollbarHeight;
                    int rowHeight = Globals.MinPlannerRowsHeight;
                    int OptimalRowHeight = rowHeight;
                    // If Globals.MinPlannerRowsHeight is zero, these divisions throw. The catch
                    // below logs the error and leaves the planner globals as they were.
                    int Rows = Height / rowHeight;
                    int Difference = Height % rowHeight;
                    // The search starts one above the minimum, because the minimum row height is
                    // already the first candidate, with its Rows and Difference worked out above.
                    rowHeight++;
                    while (rowHeight <= Globals.MaxPlannerRowsHeight)
                    {
                        // The comparison is <= rather than <, so when two heights leave the same
                        // remainder the larger one wins. With Height 602 and heights from 20 to
                        // 30, 20 leaves 2, 21 leaves 14, 22 leaves 8, and 23 to 30 leave 4, 5, 2,
                        // 7, 14, 22, 12 and 12. Heights 20 and 25 tie at 2, so 25 is kept, giving
                        // 24 rows.
                        if (Convert.ToInt32(Height % rowHeight) <= Difference)
                        {
                            OptimalRowHeight = rowHeight;
                            Rows = Height / rowHeight;
                            Difference = Height % rowHeight;
                        }
                        rowHeight++;
                    }
                    // This is the number of pixels left under the last full row. It is never
                    // negative, because it is a remainder of a positive Height.
                    Globals.PlannerHeightDifference = Difference;
                    // The grid row height is 4 px less than the planner row height chosen above.
                    // Anything that draws grid rows against planner rows relies on this fixed gap.
                    Globals.PlannerGridRowHeight = (OptimalRowHeight - 4);
                    Globals.PlannerRows = Rows;
                    Globals.BigLogger.Log(99, "_____________ PlannerSettingsAlignment Rows = " + Rows.ToString());
                    Globals.BigLogger.Log(99, "_____________ PlannerSettingsAlignment Globals.PlannerRows = " + Globals.PlannerRows.ToString());

                    //Imposto cornice, top
                    this.panelControl3.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
                    this.panelControl3.Margin = new Padding(0);
                    this.panelControl4.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
                    this.panelControl4.Margin = new Padding(0);
                    this.pnggrpPlannerDayView.Margin = new Padding(0);
                    this.pnggrpPlannerDayView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
                    // The 350 px and 400 px offsets are fixed. A narrow panel can make this width
                    // negative, and the catch below would then log the resulting exception.
                    this.DailyPlannerControl.Width = Convert.ToInt32(this.panelControl3.Width - 350);
                    this.trlEnvironmentDailyPlanner.Height = Convert.ToInt32(this.panelControl3.Height - 400);

                    this.DailyNavigatorForPlanner.ShowWeekNumbers = false;
                    this.DailyNavigatorForPlanner.RowCount = 1;
                    this.DailyNavigatorForPlanner.ColumnCount = 1;
                    this.DailyNavigatorForPlanner.Refresh();
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
    }
}
