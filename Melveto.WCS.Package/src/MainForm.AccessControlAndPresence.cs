/*
 * Implements the MainForm handlers that configure the CISA, AssaAbloy and Salto access-control
 * systems, plus the presence event list shown in the shared grid. CISA settings are read from the
 * database and copied into the gateway's XML settings file when they differ, and the gateway is
 * then asked to restart. CISA zones and categories are then loaded into global lists. Each
 * settings button suspends card-insertion handling and stops the timers and event sinks (for CISA
 * only when this machine is the configured local PC). It then shows a modal configuration dialog,
 * refreshes status images, grids and the loaded card, and restarts the timers, also from the catch
 * block once they were stopped. The presence list queries history records, optionally filters them
 * by owner name, rebuilds the columns of a view on the shared grid control and binds the result.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Xml;

using BIG.Database;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;

using WCS.Globals;

using DevExpress.XtraScheduler;
using DevExpress.XtraGrid;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace Melveto.WCS.Package
{
    # region Public Partial Class MainForm

    public partial class MainForm : RibbonForm
    {
        # region Void Methods

        /// <summary>
        /// Load parametri dal DB del sistema d'accesso CISA.
        /// </summary>
        private void LoadCISASharedParameters()
        {
            // Every exception in this method is swallowed, so a failure part way through leaves
            // the global flag at whatever was already assigned and the XML file possibly
            // unaligned.
            try
            {
                // The database value is the reference. The gateway XML file is compared against it
                // below and overwritten, never the other way round. The last two arguments give
                // false as the default when the SETTINGS row is missing.
                Globals.CISA_AccessControlInterfaceActive = BIG.Static.DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CISAActive", "VALUE", false, true);

                // Allineamento gateway di programmazione
                if (Globals.CardProgrammerGateway != null)
                {
                    // Sector block read from the SETTINGS table, defaulting to 12 when the row is
                    // absent; this is the value written into the gateway file.
                    int CISA_Settore = BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CisaSectorBlock", "VALUE", 12, true);

                    // Working copies start equal to the database values, so if the XML file does
                    // not exist no mismatch can arise and nothing is written.
                    int _CISA_Settore = CISA_Settore;
                    bool _CISA_AccessControlInterfaceActive = Globals.CISA_AccessControlInterfaceActive;

                    // The settings folder comes from the registry under HKEY_LOCAL_MACHINE,
                    // falling back to the relative path ..\Services when the key is absent.
                    string dbdataCSTorwcp = Path.Combine(BIG.Static.Registry.GetKeyFromReg(@"SOFTWARE\BIG\WelbeRia2\BIGGateways", "SettingsPath", @"..\Services", false, "HKEY_LOCAL_MACHINE"), "SelviRel_settings.xml");
                    XmlDocument xmldoc = new XmlDocument();

                    // Alignment only happens when the gateway settings file already exists; the
                    // file is never created here.
                    if (System.IO.File.Exists(dbdataCSTorwcp))
                    {
                        xmldoc.Load(dbdataCSTorwcp);
                        System.Xml.XPath.XPathNavigator xnf = xmldoc.CreateNavigator();
                        System.Xml.XPath.XPathNodeIterator xnd;
                        string tmpPath;

                        // The descendant-axis path matches CISAActive under any Parameters below
                        // any Gateway below Settings, and only the first match is read.
                        tmpPath = "Settings//Gateway//Parameters//CISAActive";
                        xnd = xnf.Select(tmpPath);
                        if (xnd.MoveNext())
                        {
                            // Only the exact text produced by bool.ToString(), "True", counts as
                            // active; "true" or "1" read as false. This matches the format written
                            // back below.
                            _CISA_AccessControlInterfaceActive = (xnd.Current.Value == true.ToString());
                        }
                        else
                        {
                            // A missing element is given the opposite of the database flag, which
                            // forces the mismatch test below to be true so the element gets
                            // created.
                            _CISA_AccessControlInterfaceActive = !Globals.CISA_AccessControlInterfaceActive;
                        }

                        tmpPath = "Settings//Gateway//Parameters//CISAData1";
                        xnd = xnf.Select(tmpPath);
                        if (xnd.MoveNext())
                        {
                            // A non-numeric CISAData1 makes Convert.ToInt32 throw, which lands in
                            // the outer catch and skips the alignment entirely.
                            _CISA_Settore = Convert.ToInt32(xnd.Current.Value);
                        }
                        else
                        {
                            // A missing CISAData1 becomes -1 so it differs from the database
                            // sector (12 by default) and triggers the rewrite that creates the
                            // element.
                            _CISA_Settore = -1;
                        }

                        // Example: database says active with sector 12 and the file holds True and
                        // 12, so nothing is written. If the file holds 10, both values are
                        // rewritten and the service restart is requested.
                        if (Globals.CISA_AccessControlInterfaceActive != _CISA_AccessControlInterfaceActive ||
                            CISA_Settore != _CISA_Settore)
                        {
                            // sono cambiati, allineo
                            string xPath = "Settings//Gateway";
                            // Every Gateway node under Settings receives the same values, so a
                            // file with several gateways is aligned on all of them.
                            System.Xml.XPath.XPathNodeIterator node = xmldoc.CreateNavigator().Select(xPath);
                            while (node.MoveNext())
                            {
                                // Creating the missing Parameters container first guarantees that
                                // the MoveToChild call that follows lands on an element and not on
                                // the Gateway node.
                                if (node.Current.SelectChildren("Parameters", "").Count == 0)
                                {
                                    node.Current.AppendChild("<Parameters></Parameters>");
                                }
                                // From here the iterator's current navigator is moved through the
                                // tree. Each MoveToChild must be paired with a MoveToParent before
                                // the next sibling is looked up.
                                node.Current.MoveToChild("Parameters", "");
                                if (node.Current.SelectChildren("CISAActive", "").Count == 0)
                                {
                                    node.Current.AppendChild("<CISAActive></CISAActive>");
                                }
                                // After creating CISAActive when absent, the navigator steps into
                                // it to set its text and then returns to Parameters.
                                node.Current.MoveToChild("CISAActive", "");
                                node.Current.SetValue(Globals.CISA_AccessControlInterfaceActive.ToString());
                                node.Current.MoveToParent();
                                if (node.Current.SelectChildren("CISAData1", "").Count == 0)
                                {
                                    node.Current.AppendChild("<CISAData1></CISAData1>");
                                }
                                // The navigator is left on CISAData1 at the end of the iteration;
                                // the iterator repositions on the next Gateway match by itself.
                                node.Current.MoveToChild("CISAData1", "");
                                node.Current.SetValue(CISA_Settore.ToString());
                            }
                            // The file is saved before the restart request, so the restarted
                            // service reads the aligned values.
                            xmldoc.Save(dbdataCSTorwcp);
                            long idEvent;
                            // A reserved RESERVED_RESTART_SERVICE write with low priority asks the
                            // card programmer gateway to restart its service; the event ID
                            // returned through idEvent is not used afterwards.
                            Globals.CardProgrammerGateway.Write(out idEvent, "", "RESERVED_RESTART_SERVICE", "", BIG.Static.Enum.Priority.PriorityLow, BIG.Static.Enum.WriteCase.Write, 0, "");
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Load Zone e Categorie dal DB del sistema d'accesso controllo CISA.
        /// </summary>
        private void LoadCISAEnvironments()
        {
            // The shared parameters must be loaded first, because the active flag they set decides
            // whether zones and categories are loaded at all.
            LoadCISASharedParameters();

            if (Globals.CISA_AccessControlInterfaceActive)
            {
                // The environment type codes 10 and 11 select zones and categories from the same
                // environment table.
                try
                {
                    // Zone >> TIPO = 10
                    if (Globals.CISA_Zones != null)
                    {
                        Globals.CISA_Zones.Clear();
                    }
                    else
                    {
                        Globals.CISA_Zones = new List<BIGEnvironmentDB>();
                    }
                    // The out parameter replaces the global reference with the list produced by
                    // the query, so the cleared or freshly created list is not the one kept
                    // afterwards.
                    Globals.BigQuery.GetEnvironmentsByWhereClause("TYPE_ENVIRONMENT = " + 10.ToString(), out Globals.CISA_Zones);

                    // Categorie >> TIPO = 11
                    if (Globals.CISA_Categories != null)
                    {
                        Globals.CISA_Categories.Clear();
                    }
                    else
                    {
                        Globals.CISA_Categories = new List<BIGEnvironmentDB>();
                    }
                    Globals.BigQuery.GetEnvironmentsByWhereClause("TYPE_ENVIRONMENT = " + 11.ToString(), out Globals.CISA_Categories);
                }
                catch (Exception ex)
                {
                    // Failures are logged with level 99 and shown in a message box only in debug
                    // builds; the global lists may then be left partly loaded.
                    Globals.BigLogger.Log(99, this.GetType().Name, "LoadCISAEnvironments", ex.Message);
                    if (Globals.DEBUG)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
                // The combo boxes are refreshed outside the try block, so they are reloaded even
                // when the query failed, using whatever the globals hold.
                LoadComboCISAZoneAndCategory();
            }
        }

        /// <summary>
        /// Mostra la finestra di Configurazione di un sistema d'accesso CISA.
        /// </summary>
        private void ShowPopup_AccessControlConfigurationCISA()
        {
            // Environments are reloaded just before the dialog opens so that it works on current
            // zones and categories and on the aligned CISA flag.
            LoadCISAEnvironments();
            using (AccessControlConfiguration_CISA form = new AccessControlConfiguration_CISA())
            {
                form.Owner = this;
                form.ShowDialog();

                // Set by the dialog while it was open; when true, an informational CheckInOut
                // window of type ErrorCISA57 is shown after the configuration closes.
                if (form.ShowCISAInfo4Profile1)
                {
                    // The CheckInOut window is shown modally and then closed and disposed
                    // explicitly, because it is not wrapped in a using block.
                    CheckInOut _fCheckInOut = new CheckInOut(CheckInOutDefaultFormType.ErrorCISA57, "");
                    _fCheckInOut.ShowDialog();
                    _fCheckInOut.Close();
                    _fCheckInOut.Dispose();
                }

                form.Close();
            }
        }

        /// <summary>
        /// Bottone che richiama la configurazione di un sistema d'accesso CISA.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCISASettings_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Tracks whether the timers were actually stopped, so the catch block restarts them
            // only in that case. On the path for a remote PC they are never touched.
            bool timersStopped = false;
            try
            {
                // Card-insertion handling is suspended while the configuration is open. It is
                // resumed at the end of the try block, or in the catch below.
                _ignoreInsertingCard = true;

                // Environments are loaded before the existence check so that CheckExistCISAObjects
                // sees the current CISA flag.
                LoadCISAEnvironments();
                // Controllo se esistono gli oggetti per il sistema d'accesso CISA
                Globals.CheckExistCISAObjects();

                // Solo se questa WCS controlla il servizio
                if (Globals.LocalPcName == Environment.MachineName)
                {
                    // Stop Timers
                    Globals.CanElapsTimer = false;
                    // The flag is set before the first Stop call so that, if any Stop throws, the
                    // catch still restarts whatever can be restarted.
                    timersStopped = true;
                    _timerControlAlarmActive.Stop();
                    _timerControlHardwareKeys.Stop();
                    _timerRefreshEventsList.Stop();
                    // Event sinks are detached between stopping the timers so no service event
                    // handlers run while the configuration dialog changes the setup.
                    DetachBigSrv3EventSinkEvents();
                    _timerDataChangeDB.Stop();

                    ShowPopup_AccessControlConfigurationCISA();

                    // Forcing the Ignore status makes the following image update redraw the button
                    // even if the real daemon status did not change.
                    SetCISADeamonStatus(CISADeamonStatus.Ignore); // forzo ignore status per aggiornare l'immagine
                    SetButtonCISASettingsImage();

                    // Controllo se esistono gli oggetti per il sistema d'accesso CISA
                    Globals.CheckExistCISAObjects();

                    // With the interface still active the zone and category combos are refreshed;
                    // when disabled, the CISA panel is hidden.
                    if (Globals.CISA_AccessControlInterfaceActive)
                    {
                        LoadComboCISAZoneAndCategory();
                    }
                    else
                    {
                        pnCISAContainer.Visible = false;
                    }

                    // A card already loaded is reloaded by its identification so its view reflects
                    // the new configuration; CardIdentification must convert to an Int32 or the
                    // catch is entered.
                    if (CardLoaded != null && CardLoaded.ID > 0)
                    {
                        LoadCard(Convert.ToInt32(CardLoaded.CardIdentification));
                    }

                    // In debug builds the window title is rebuilt with the product version and the
                    // database version reported by the service.
                    if (Globals.DEBUG)
                    {
                        this.Text = "WCS - v." + System.Windows.Forms.Application.ProductVersion;
                        this.Text += " - Versione database " + Globals.BIGSrv3.DBVersion().ToString();
                    }

                    // Start Timers
                    _timerDataChangeDB?.Start();
                    AttachBigSrv3EventSinkEvents();
                    Globals.CanElapsTimer = true;
                    _timerControlAlarmActive?.Start();
                    _timerControlHardwareKeys?.Start();
                }
                else
                {
                    // Remote workstation path: the same dialog and refresh steps run, but no
                    // timers or event sinks are touched, so only card handling is suspended.
                    ShowPopup_AccessControlConfigurationCISA();

                    SetCISADeamonStatus(CISADeamonStatus.Ignore); // forzo ignore status per aggiornare l'immagine

                    // Controllo se esistono gli oggetti per il sistema d'accesso CISA
                    Globals.CheckExistCISAObjects();

                    if (Globals.CISA_AccessControlInterfaceActive)
                    {
                        LoadComboCISAZoneAndCategory();
                    }
                    else
                    {
                        pnCISAContainer.Visible = false;
                    }

                    if (CardLoaded != null && CardLoaded.ID > 0)
                    {
                        LoadCard(Convert.ToInt32(CardLoaded.CardIdentification));
                    }
                }

                // Card-insertion handling resumes only after all refresh steps completed; the
                // catch block resets it too, so it is always cleared when this method returns.
                _ignoreInsertingCard = false;
            }
            catch (Exception ex)
            {
                // Restarts the same set as the success path with null-conditional calls, because
                // the failure may have happened before or during the stop sequence.
                if (timersStopped)
                {
                    _timerDataChangeDB?.Start();
                    AttachBigSrv3EventSinkEvents();
                    Globals.CanElapsTimer = true;
                    _timerControlAlarmActive?.Start();
                    _timerControlHardwareKeys?.Start();
                }
                _ignoreInsertingCard = false;
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Bottone che richiama la configurazione di un sistema d'accesso AssaAbloy.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAssaAbloySettings_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Unlike the CISA handler, AssaAbloy configuration always stops timers and event
            // sinks, whatever the machine.
            bool timersStopped = false;
            try
            {
                _ignoreInsertingCard = true;

                // Stop Timers
                Globals.CanElapsTimer = false;
                // Set before the first Stop so a failure while stopping still leads to the restart
                // in the catch block.
                timersStopped = true;
                _timerControlAlarmActive.Stop();
                _timerControlHardwareKeys.Stop();
                _timerRefreshEventsList.Stop();
                DetachBigSrv3EventSinkEvents();
                _timerDataChangeDB.Stop();

                // Controllo se esistono gli oggetti per il sistema d'accesso
                Globals.CheckExistAssaAbloyObjects();

                // The dialog is closed and disposed explicitly after ShowDialog returns, without a
                // using block.
                AccessControlConfiguration_AssaAbloy _fConfigAccessControl = new AccessControlConfiguration_AssaAbloy();
                _fConfigAccessControl.Owner = this;
                _fConfigAccessControl.ShowDialog();
                _fConfigAccessControl.Close();
                _fConfigAccessControl.Dispose();

                // Se sono in vista supervisione
                if (navLeftMenu.ActiveGroup == nvgSupervisione &&
                    _listIndexSupervisioni != null && _listIndexSupervisioni.Count > 0 && grpVistaDettaglioCamera.Tag != null)
                {
                    // Aggiorno l'indice della stanza mostrata
                    _currentIndexEnvironmentShown = _listIndexSupervisioni.FindIndex(id => id == (grpVistaDettaglioCamera.Tag as BIGEnvironmentDB).ID);
                    // Aggiorno la vista
                    LoadSupervisionAtCurrentIndex();
                }

                // Aggiorno lo stato del gateway
                SetAssaAbloyGatewayStatus(GatewayStatus.Connected);
                SetButtonAssaAbloySettingsImage();

                // Controllo se esistono gli oggetti per il sistema d'accesso AssaAbloy
                Globals.CheckExistAssaAbloyObjects();

                // Carico le tabelle dei permessi d'accesso aree
                LoadSettingsgrdCommonAccesses();
                LoadSettingsgrdRoomCard();

                // Reloads the loaded card by its identification so its access rights are shown
                // with the new configuration.
                if (CardLoaded != null && CardLoaded.ID > 0)
                {
                    LoadCard(Convert.ToInt32(CardLoaded.CardIdentification));
                }

                // Start Timers
                _timerDataChangeDB.Start();
                AttachBigSrv3EventSinkEvents();
                Globals.CanElapsTimer = true;
                _timerControlAlarmActive.Start();
                _timerControlHardwareKeys.Start();

                // Card-insertion handling is re-enabled only after all refresh steps succeeded;
                // the catch block resets it too.
                _ignoreInsertingCard = false;
            }
            catch (Exception ex)
            {
                // Restarts timers and event sinks only if the stop sequence was reached, using
                // null-conditional calls in case one was not created.
                if (timersStopped)
                {
                    _timerDataChangeDB?.Start();
                    AttachBigSrv3EventSinkEvents();
                    Globals.CanElapsTimer = true;
                    _timerControlAlarmActive?.Start();
                    _timerControlHardwareKeys?.Start();
                }
                _ignoreInsertingCard = false;
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Bottone che richiama la configurazione di un sistema d'accesso Salto.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSaltoSettings_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Salto configuration follows the same suspend, configure, refresh and resume sequence
            // as the AssaAbloy handler, with the Salto checks, status and button image.
            bool timersStopped = false;
            try
            {
                _ignoreInsertingCard = true;

                // Stop Timers
                Globals.CanElapsTimer = false;
                // Marked before stopping so the catch can restart timers even when a Stop call
                // throws.
                timersStopped = true;
                _timerControlAlarmActive.Stop();
                _timerControlHardwareKeys.Stop();
                _timerRefreshEventsList.Stop();
                DetachBigSrv3EventSinkEvents();
                _timerDataChangeDB.Stop();

                // Controllo se esistono gli oggetti per il sistema d'accesso
                Globals.CheckExistSaltoObjects();

                AccessControlConfiguration_Salto _fConfigAccessControl = new AccessControlConfiguration_Salto();
                _fConfigAccessControl.Owner = this;
                _fConfigAccessControl.ShowDialog();
                _fConfigAccessControl.Close();
                _fConfigAccessControl.Dispose();

                // Se sono in vista supervisione
                if (navLeftMenu.ActiveGroup == nvgSupervisione &&
                    _listIndexSupervisioni != null && _listIndexSupervisioni.Count > 0 && grpVistaDettaglioCamera.Tag != null)
                {
                    // Aggiorno l'indice della stanza mostrata
                    _currentIndexEnvironmentShown = _listIndexSupervisioni.FindIndex(id => id == (grpVistaDettaglioCamera.Tag as BIGEnvironmentDB).ID);
                    // Aggiorno la vista
                    LoadSupervisionAtCurrentIndex();
                }

                // Aggiorno lo stato del gateway
                SetSaltoGatewayStatus(GatewayStatus.Connected);
                SetButtonSaltoSettingsImage();

                // Controllo se esistono gli oggetti per il sistema d'accesso Salto
                Globals.CheckExistSaltoObjects();

                // Carico le tabelle dei permessi d'accesso aree
                LoadSettingsgrdCommonAccesses();
                LoadSettingsgrdRoomCard();

                // Reloads the currently loaded card so its data reflects the Salto configuration
                // just saved.
                if (CardLoaded != null && CardLoaded.ID > 0)
                {
                    LoadCard(Convert.ToInt32(CardLoaded.CardIdentification));
                }

                // Start Timers
                _timerDataChangeDB.Start();
                AttachBigSrv3EventSinkEvents();
                Globals.CanElapsTimer = true;
                _timerControlAlarmActive.Start();
                _timerControlHardwareKeys.Start();

                // Card handling resumes only when every step above completed; otherwise the catch
                // block clears the flag.
                _ignoreInsertingCard = false;
            }
            catch (Exception ex)
            {
                // Restarts only when the stop sequence was reached, so a failure before it does
                // not start timers that were running anyway.
                if (timersStopped)
                {
                    _timerDataChangeDB?.Start();
                    AttachBigSrv3EventSinkEvents();
                    Globals.CanElapsTimer = true;
                    _timerControlAlarmActive?.Start();
                    _timerControlHardwareKeys?.Start();
                }
                _ignoreInsertingCard = false;
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Rimuove una prenotazione temporanea dal planner.
        /// La rimuove dalle liste di prenotazioni e dalla collezione di Appointment
        /// </summary>
        /// <param name="IDReservation">
        /// ID della prenotazione da eliminare</param>
        public void RemoveTemporaryReservationByID(Int32 IDReservation)
        {
            // Precondition: the ID must exist in ObjTempAptPlanner. If not, FindIndex gives -1 and
            // the indexer further down throws ArgumentOutOfRangeException after the appointment
            // search has already run.
            Int32 indexResToRemove = ObjTempAptPlanner.FindIndex(res => res.ID == IDReservation);
            Int32 indexAptToRemove = -1;

            // Each appointment's Description is parsed as XML and matched on the first attribute
            // of its root element. For example, a root carrying 42 as its first attribute matches
            // IDReservation 42. A Description that is not valid XML makes Load throw.
            for (Int32 I = 0; I < PlannerStorage.Appointments.Count; I++)
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(new StringReader(PlannerStorage.Appointments[I].Description));

                // The first attribute must be numeric; the loop stops at the first match, so only
                // one appointment is deleted even if several carry the same ID.
                if (Convert.ToInt32(xDoc.DocumentElement.Attributes[0].Value) == IDReservation)
                {
                    indexAptToRemove = I;
                    break;
                }
            }

            // An appointment is deleted only if one matched; the reservation is removed from the
            // list below in either case.
            if (indexAptToRemove > -1)
            {
                PlannerStorage.Appointments[indexAptToRemove].Delete();
            }

            // The room ID is read before RemoveAt, because the reservation is no longer reachable
            // by that index once removed.
            Int32 idRoom = ObjTempAptPlanner[indexResToRemove].IDEnvironment;
            ObjTempAptPlanner.RemoveAt(indexResToRemove);

            // Recomputes the planner state of the room that held the reservation, now without it.
            AggiornaStatoPlannerStanza(idRoom);
        }

        # region Presence

        /// <summary>
        /// Bottone che mostra gli eventi di Presenza.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPresenza_Click(object sender, EventArgs e)
        {
            // The icon file is loaded from the Icons folder under the startup path; a missing file
            // throws and lands in the catch, leaving the caption and list unchanged.
            try
            {
                #region SearchBar History
                grpGrid.CaptionImage = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\TP_Eventlist_Presence.png"));
                grpGrid.Text = MultiLang.ml.ml_string(890, "Lista Eventi - Presenza");
                // Loads the unfiltered presence list with history up to today and no owner-name
                // filter.
                LoadEventsListPresence(frmSearchEventsNoFilter_Presence, false, DateTime.Today, "");
                #endregion
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        private void LoadEventsListPresence(string SQLWhere, Boolean CheckEndPresence, DateTime EndPresenceDate, string CustomerName)
        {
            List<HistoryPresence> Presences = null;

            // The query returns its records through the out parameter, using SQLWhere and
            // EndPresenceDate.
            Globals.BigQuery.GetPresenceSHistoryByWhereClauseTop400(SQLWhere, EndPresenceDate, out Presences);
            // A null result becomes an empty list so the grid is still rebuilt and bound, showing
            // no rows instead of the previous view.
            if (Presences == null)
            {
                Presences = new List<HistoryPresence>();
            }

            // Se richiesto, filtro per nome
            if (CustomerName != "")
            {
                // Case-insensitive substring match: filter "ross" keeps "ROSSI MARIO" because both
                // sides are upper-cased before Contains. An empty CustomerName skips filtering.
                Presences = Presences.Where(presence => presence.CardOwnerName.ToUpper().Contains(CustomerName.ToUpper())).ToList();
            }

            // The list is passed by reference to the method that builds the grid view and binds
            // it.
            LoadSettingsEventsListPresence(ref Presences);
        }

        private void LoadSettingsEventsListPresence(ref List<HistoryPresence> Presences)
        {
            try
            {
                // New column objects are created on every call; the column clearing below prevents
                // duplicates when the presence list is shown again.
                GridColumn gccId = new GridColumn();
                GridColumn gccDatetimeFrom = new GridColumn();
                GridColumn gccDatetimeTo = new GridColumn();
                GridColumn gccResultEvent = new GridColumn();
                GridColumn gccEnvironment = new GridColumn();
                GridColumn gccDevice = new GridColumn();
                GridColumn gccCardNumber = new GridColumn();
                GridColumn gccCardIdentificationWCS = new GridColumn();
                GridColumn gccOwner = new GridColumn();

                #region Grid e View

                # region Appearance grdEventsListPresenceView
                // Row height, grid lines and fonts are set on every call because the view is
                // reconfigured each time the list is shown.
                grdEventsListPresenceView.RowHeight = 30;
                grdEventsListPresenceView.Appearance.VertLine.BackColor = Color.Black;
                grdEventsListPresenceView.Appearance.HorzLine.BackColor = Color.Black;
                grdEventsListPresenceView.Appearance.FocusedRow.BackColor = Color.White;

                #region Focused
                grdEventsListPresenceView.Appearance.FocusedCell.ForeColor = WCSStyle.GeneralForeColor;
                grdEventsListPresenceView.Appearance.FocusedCell.Font = WCSStyle.GeneralFont;
                grdEventsListPresenceView.Appearance.FocusedRow.ForeColor = WCSStyle.GeneralForeColor;
                grdEventsListPresenceView.Appearance.FocusedRow.Font = WCSStyle.GeneralFont;
                #endregion

                #region Standard
                grdEventsListPresenceView.Appearance.Row.ForeColor = WCSStyle.GeneralForeColor;
                grdEventsListPresenceView.Appearance.Row.Font = WCSStyle.GeneralFont;
                #endregion

                #region Header
                grdEventsListPresenceView.Appearance.HeaderPanel.ForeColor = WCSStyle.GeneralForeColor;
                grdEventsListPresenceView.Appearance.HeaderPanel.Font = WCSStyle.GeneralFont;
                #endregion

                #region ViewCaption
                grdEventsListPresenceView.Appearance.ViewCaption.ForeColor = WCSStyle.GeneralForeColor;
                grdEventsListPresenceView.Appearance.ViewCaption.Font = WCSStyle.GeneralFont;
                #endregion

                #endregion
                grdEventsListPresenceView.OptionsMenu.EnableColumnMenu = false;
                grdEventsListPresenceView.OptionsMenu.EnableFooterMenu = false;
                grdEventsListPresenceView.OptionsMenu.EnableGroupPanelMenu = false;
                grdEventsListPresenceView.OptionsCustomization.AllowColumnMoving = false;
                grdEventsListPresenceView.OptionsCustomization.AllowFilter = false;
                grdEventsListPresenceView.OptionsCustomization.AllowGroup = false;
                grdEventsListPresenceView.OptionsCustomization.AllowQuickHideColumns = false;

                // Sorting from a previous display is removed, so the list appears in the order the
                // query returned it.
                grdEventsListPresenceView.ClearSorting();

                grdGeneralGridControl.EmbeddedNavigator.Name = string.Empty;
                // The general grid control is shared by several lists; switching MainView makes
                // the presence view the one displayed.
                grdGeneralGridControl.MainView = grdEventsListPresenceView;

                #region Clear columns di ogni view nella grid per ricrearli
                // Columns of every view hosted by the shared grid are cleared, including the
                // presence view itself, before the presence columns are recreated.
                grdCustomerActiveGridView.Columns.Clear();
                grdCustomerNotActiveGridView.Columns.Clear();
                grdCustomerCheckInGridView.Columns.Clear();
                grdStaffNotActiveGridView.Columns.Clear();
                grdStaffActiveGridView.Columns.Clear();
                grdStaffWorkGridView.Columns.Clear();
                grdEventsListOpenDoorGridView.Columns.Clear();
                grdActiveAlarmMessageGridView.Columns.Clear();
                grdNotActiveAlarmMessageGridView.Columns.Clear();
                grdEventsListCommandsGridView.Columns.Clear();
                grdEventsListLoginGridView.Columns.Clear();
                grdEventsListPresenceView.Columns.Clear();
                #endregion

                grdEventsListPresenceView.OptionsView.ShowIndicator = false;
                grdEventsListPresenceView.OptionsView.ShowGroupPanel = false;
                grdEventsListPresenceView.OptionsSelection.EnableAppearanceHideSelection = false;
                grdEventsListPresenceView.OptionsBehavior.KeepFocusedRowOnUpdate = false;

                // The presence view is registered in the grid's view collection and tied to the
                // control before its columns are set up.
                grdGeneralGridControl.ViewCollection.AddRange(new BaseView[] { grdEventsListPresenceView });
                grdEventsListPresenceView.GridControl = grdGeneralGridControl;
                grdEventsListPresenceView.GroupSummary.AddRange(new GridSummaryItem[] {new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "")});
                grdEventsListPresenceView.Name = "grdEventsListPresence";
                #endregion

                #region View
                grdEventsListPresenceView.Images = GeneralGridImagesCollection;

                #region Colonne di tipo GridColumn

                #region Columns all settings
                // The ID column is bound but hidden; it is also forced hidden again by index after
                // the columns are added.
                gccId.FieldName = "ID";
                gccId.Name = "grdEventsListPresence_Col_Guid";
                gccId.Visible = false;
                gccId.VisibleIndex = 0;
                gccId.Width = 20;
                gccId.OptionsColumn.AllowEdit = false;
                gccId.OptionsFilter.AllowFilter = false;

                gccDatetimeFrom.Caption = MultiLang.ml.ml_string(309, "Inizio");
                gccDatetimeFrom.FieldName = "InstantFrom";
                gccDatetimeFrom.Name = "grdEventsListPresence_Col_StartDate";
                gccDatetimeFrom.Visible = true;
                gccDatetimeFrom.VisibleIndex = 1;
                gccDatetimeFrom.Width = 60;
                gccDatetimeFrom.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
                gccDatetimeFrom.OptionsFilter.AllowFilter = false;
                gccDatetimeFrom.OptionsColumn.AllowEdit = false;
                // Custom sort mode routes sorting of this column through the CustomColumnSort
                // handler wired further down.
                gccDatetimeFrom.SortMode = ColumnSortMode.Custom;

                gccDatetimeTo.Caption = MultiLang.ml.ml_string(310, "Fine");
                gccDatetimeTo.FieldName = "InstantTo";
                gccDatetimeTo.Name = "grdEventsListPresence_Col_EndDate";
                gccDatetimeTo.Visible = true;
                gccDatetimeTo.VisibleIndex = 2;
                gccDatetimeTo.Width = 60;
                gccDatetimeTo.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
                gccDatetimeTo.OptionsFilter.AllowFilter = false;
                gccDatetimeTo.OptionsColumn.AllowEdit = false;
                // The end date also sorts through the custom handler; its empty values are blanked
                // by the CustomDrawCell handler.
                gccDatetimeTo.SortMode = ColumnSortMode.Custom;

                gccResultEvent.Caption = MultiLang.ml.ml_string(873, "Esito");
                gccResultEvent.FieldName = "OperationResultWCS";
                gccResultEvent.Name = "grdEventsListPresence_Col_ResultEvent";
                gccResultEvent.Visible = true;
                gccResultEvent.ImageAlignment = StringAlignment.Center;
                // VisibleIndex 8 places the result last, and it is also the last column added, so
                // it ends up at index 8 of the Columns collection.
                gccResultEvent.VisibleIndex = 8;
                gccResultEvent.Width = 20;
                gccResultEvent.OptionsFilter.AllowFilter = false;
                gccResultEvent.OptionsColumn.AllowEdit = false;

                gccEnvironment.Caption = MultiLang.ml.ml_string(874, "Ambiente");
                gccEnvironment.FieldName = "EnvironmentDescription";
                gccEnvironment.Name = "grdEventsListPresence_Col_Environment";
                gccEnvironment.Visible = true;
                gccEnvironment.VisibleIndex = 3;
                gccEnvironment.Width = 50;
                gccEnvironment.OptionsFilter.AllowFilter = false;
                gccEnvironment.OptionsColumn.AllowEdit = false;

                gccDevice.Caption = MultiLang.ml.ml_string(875, "Dispositivo");
                gccDevice.FieldName = "DeviceDescription";
                gccDevice.Name = "grdEventsListPresence_Col_Device";
                gccDevice.Visible = true;
                gccDevice.VisibleIndex = 4;
                gccDevice.Width = 70;
                gccDevice.OptionsFilter.AllowFilter = false;
                gccDevice.OptionsColumn.AllowEdit = false;

                gccCardNumber.Caption = MultiLang.ml.ml_string(1306, "Codice Card");
                gccCardNumber.FieldName = "CardNumber";
                gccCardNumber.Name = "grdEventsListPresence_Col_CardNumber";
                gccCardNumber.Visible = true;
                gccCardNumber.VisibleIndex = 5;
                gccCardNumber.Width = 25;
                gccCardNumber.OptionsFilter.AllowFilter = false;
                gccCardNumber.OptionsColumn.AllowEdit = false;

                gccCardIdentificationWCS.Caption = MultiLang.ml.ml_string(1367, "Numero Card");
                gccCardIdentificationWCS.FieldName = "CardIdentificationWCS";
                gccCardIdentificationWCS.Name = "grdEventsListPresence_Col_NCard";
                gccCardIdentificationWCS.Visible = true;
                gccCardIdentificationWCS.VisibleIndex = 6;
                gccCardIdentificationWCS.Width = 25;
                gccCardIdentificationWCS.OptionsFilter.AllowFilter = false;
                gccCardIdentificationWCS.OptionsColumn.AllowEdit = false;
                // The card number is aligned left; UseTextOptions must be enabled for the
                // HAlignment setting to apply.
                gccCardIdentificationWCS.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
                gccCardIdentificationWCS.AppearanceCell.Options.UseTextOptions = true;

                gccOwner.Caption = MultiLang.ml.ml_string(877, "Proprietario");
                gccOwner.FieldName = "CardOwnerName";
                gccOwner.Name = "grdEventsListPresence_Col_Owner";
                gccOwner.Visible = true;
                gccOwner.VisibleIndex = 7;
                gccOwner.Width = 60;
                gccOwner.OptionsFilter.AllowFilter = false;
                gccOwner.OptionsColumn.AllowEdit = false;

                #endregion

                #region Appiccica nella vista le colonne di tipo GridColumn
                // The add order fixes the collection indexes used below: index 0 is the ID column
                // and index 8 the result column.
                grdEventsListPresenceView.Columns.Add(gccId);
                grdEventsListPresenceView.Columns.Add(gccDatetimeFrom);
                grdEventsListPresenceView.Columns.Add(gccDatetimeTo);
                grdEventsListPresenceView.Columns.Add(gccEnvironment);
                grdEventsListPresenceView.Columns.Add(gccDevice);
                grdEventsListPresenceView.Columns.Add(gccCardNumber);
                grdEventsListPresenceView.Columns.Add(gccCardIdentificationWCS);
                grdEventsListPresenceView.Columns.Add(gccOwner);
                grdEventsListPresenceView.Columns.Add(gccResultEvent);

                grdEventsListPresenceView.Columns[0].Visible = false;
                #endregion

                #endregion

                #region Colonne di tipo ColonneLogiche
                // The result column shows an image instead of a value: a read-only image combo
                // with no drop-down and no button.
                RepositoryItemImageComboBox _RepItemImageComboBox = new RepositoryItemImageComboBox();
                _RepItemImageComboBox.SmallImages = GeneralGridImagesCollection;
                _RepItemImageComboBox.ShowDropDown = ShowDropDown.Never;
                _RepItemImageComboBox.ReadOnly = true;
                _RepItemImageComboBox.Buttons[0].Visible = false;
                // The value 1 shows image 6 ("Ok") and the value 0 shows image 7 ("NotOk"), both
                // taken from GeneralGridImagesCollection; other values show no matching item.
                _RepItemImageComboBox.Items.Add(new ImageComboBoxItem("Ok", 1, 6));
                _RepItemImageComboBox.Items.Add(new ImageComboBoxItem("NotOk", 0, 7));
                _RepItemImageComboBox.GlyphAlignment = DevExpress.Utils.HorzAlignment.Center;

                // Index 8 is the OperationResultWCS column, from the order in which the columns
                // were added above.
                grdEventsListPresenceView.Columns[8].ColumnEdit = _RepItemImageComboBox;
                #endregion

                // Removing the handler before adding it keeps exactly one subscription, even
                // though this method runs every time the presence list is shown.
                grdEventsListPresenceView.CustomColumnSort -= new CustomColumnSortEventHandler(grdEventsListPresenceView_CustomColumnSort);
                grdEventsListPresenceView.CustomColumnSort += new CustomColumnSortEventHandler(grdEventsListPresenceView_CustomColumnSort);

                grdEventsListPresenceView.CustomDrawCell -= new RowCellCustomDrawEventHandler(grdEventsListPresenceView_CustomDrawCell);
                grdEventsListPresenceView.CustomDrawCell += new RowCellCustomDrawEventHandler(grdEventsListPresenceView_CustomDrawCell);

                #endregion

                // Setting the data source to null first forces the grid to rebind to the new list
                // and the freshly created columns.
                grdGeneralGridControl.DataSource = null;
                grdGeneralGridControl.DataSource = Presences;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        private void grdEventsListPresenceView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            // Only the end-date column is affected; a DateTime.MinValue end date is drawn as an
            // empty cell, as for a presence still without an end.
            if (e.Column.Name == "grdEventsListPresence_Col_EndDate")
            {
                if (Convert.ToDateTime(e.CellValue) == DateTime.MinValue)
                {
                    e.DisplayText = "";
                }
            }
        }

        private void grdEventsListPresenceView_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            try
            {
                // Sorting of the custom-sort date columns is delegated to SordDatetime, which
                // receives the event arguments by reference; failures are logged so that a single
                // comparison error does not stop the grid.
                SordDatetime(ref e);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        #endregion

        #region All

        /// <summary>
        /// Bottone che mostra la lista eventi completa
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAllEvent_Click(object sender, EventArgs e)
        {
            try
            {
                #region SearchBar History
                // Only the caption and icon are switched; no event list is loaded or bound here,
                // so the grid keeps its current content.
                grpGrid.CaptionImage = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\TP_Eventlist_All.png"));
                grpGrid.Text = MultiLang.ml.ml_string(891, "Lista Eventi - All");
                #endregion
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        #endregion

        # endregion
    }

    # endregion
}
