/*
 * Keeps the room-detail status icons in step with the room or suite held in
 * grpVistaDettaglioCamera, sizes the detail view's button strips, and loads the supervision view
 * chosen by the current index. The parameterless RefreshInformationStatusOfRoomDetail reads the
 * environment from the group's Tag. For a single room it refreshes the room's status and hands it
 * to the single-room overload. For suites and apartments it loads the member rooms, refreshes each
 * one and hands the list to the list overload, which merges their flags into one set of icons.
 * RefreshBUSStatusOfRoomDetail sets the presence and do-not-disturb icons from the LastValue of
 * the _roomDetail* datapoint lists, asking RoomDetailCustomerInRoom before RoomDetailStaffInRoom.
 * Every method catches its own exceptions and logs them through Globals.BigLogger, and the two
 * boolean checks then return false.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Net.Sockets;
using DevExpress.XtraBars.Ribbon;
using BIG.ETS.Import;
using DevExpress.XtraTreeList.Nodes;
using BIG.Static.Enum;
using System.Net.NetworkInformation;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using BIG.Database.Classes;
using DevExpress.XtraBars;
using BIG.Database.Classes.Web;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        #region aggiorna visualizzazione esterna camera (e TP)
        /// <summary>
        /// Merges the status of several rooms into the four status icons. Cleaning and minibar show
        /// OK only when every room is OK, while preconditioning and alarm show as active when any
        /// single room has them.
        /// </summary>
        private void RefreshInformationStatusOfRoomDetail(List<BIGEnvironmentDB> SuiteEnvironments)
        {
            try
            {
                if (grpVistaDettaglioCamera.Visible)
                {
                    // A null list means the environment in the group's Tag is taken as the suite
                    // itself, and its ID becomes ENVIRONMENT_SUITE.SUITE_ID in the query below.
                    if (SuiteEnvironments == null && grpVistaDettaglioCamera.Tag.GetType() == typeof(BIGEnvironmentDB) && grpVistaDettaglioCamera.Visible)
                    {
                        BIGEnvironmentDB XRoom = (BIGEnvironmentDB)grpVistaDettaglioCamera.Tag;
                        // Selects the suite's member rooms of type Room in the current gateway
                        // instance. The ORDER BY puts numeric room numbers first, then left-pads
                        // N_ROOM with zeros to 25 characters so numbers compare by value: "9"
                        // becomes 24 zeros followed by 9 and sorts before "10", which becomes 23
                        // zeros followed by 10; a plain text sort would put "10" first.
                        if (Globals.BigQuery.GetEnvironmentsByQuery("SELECT ENVIRONMENT.* FROM ENVIRONMENT INNER JOIN ENVIRONMENT_SUITE ON ENVIRONMENT_SUITE.ROOM_ID=ENVIRONMENT.ID AND ENVIRONMENT_SUITE.SUITE_ID=" + XRoom.ID + " WHERE INSTANCEGUID='" + Globals.CurrentFalconGatewayInstanceGuid + "' AND TYPE_ENVIRONMENT=" + ((int)EnvironmentType.Room).ToString() + " ORDER BY ISNUMERIC(N_ROOM) DESC, LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM;", out SuiteEnvironments))
                        {
                            for (int i = 0; i < SuiteEnvironments.Count; i++)
                            {
                                // Each member room's status is refreshed through Globals.BigQuery
                                // before its flags are read.
                                SuiteEnvironments[i].RefreshEnvironmentStatus(ref Globals.BigQuery);
                            }
                            // The recursive call passes a non-null list, so it goes straight to
                            // the merging branch below.
                            RefreshInformationStatusOfRoomDetail(SuiteEnvironments);
                        }
                    }

                    if (SuiteEnvironments != null) // vuol dire che devo considerare una suite e devo riunire gli stati precCond e backgroundEvents, mentre minibar e cleaning solo se true
                    {
                        bool areRoomsClean = true;
                        bool checkMiniBarsInRoom = true;
                        bool preConditioningActiveInRoom = false;
                        bool alarmRoomActive = false;
                        // Starts at int.MaxValue so the first alarm priority found always replaces
                        // it; the lowest number seen is kept, and it is compared only when at
                        // least one room is in alarm.
                        int priorityAlarm = int.MaxValue;
                        for (int i = 0; i < SuiteEnvironments.Count; i++)
                        {
                            if (!SuiteEnvironments[i].IsClean)
                            {
                                areRoomsClean = false;
                            }
                            if (!SuiteEnvironments[i].IsMinibarOK)
                            {
                                checkMiniBarsInRoom = false;
                            }
                            if (SuiteEnvironments[i].PreConditioningInProgress)
                            {
                                preConditioningActiveInRoom = true;
                            }
                            if (SuiteEnvironments[i].BackGroundState == EnvironmentBackGroundState.Alarm)
                            {
                                alarmRoomActive = true;
                                if (SuiteEnvironments[i].TypeAlarm != null)
                                {
                                    if (SuiteEnvironments[i].TypeAlarm.Priority < priorityAlarm)
                                    {
                                        priorityAlarm = SuiteEnvironments[i].TypeAlarm.Priority;
                                    }
                                }
                                else
                                {
                                    // An alarm without a TypeAlarm sets the priority to 2,
                                    // replacing whatever was found before; 2 is below the
                                    // threshold of 3 used below, so such a room shows the alarm
                                    // icon.
                                    priorityAlarm = 2;
                                }
                            }
                        }
                        // area cleaning
                        if (areRoomsClean)
                        {
                            // Icons are loaded from the Icons folder under
                            // Application.StartupPath; a missing file makes Image.FromFile throw,
                            // the catch logs it and the icons not yet set keep their previous
                            // images.
                            pcCleaning.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\PE_Roomcleaning_ok.png"));
                        }
                        else
                        {
                            pcCleaning.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\PE_Roomcleaning_todo.png"));
                        }
                        // area minibar
                        if (checkMiniBarsInRoom)
                        {
                            pcMinibar.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\PE_Minibar_ok.png"));
                        }
                        else
                        {
                            pcMinibar.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\PE_Minibar_tocheck.png"));
                        }
                        // preconditioning
                        if (preConditioningActiveInRoom)
                        {
                            // The preconditioning icon switches between two pictures of the same
                            // symbol, one for active and one for idle.
                            pcPreConditioning.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\PE_precondizionamento-39x39-fondino.png"));
                        }
                        else
                        {
                            pcPreConditioning.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\PE_precondizionamento-39x39-soft.png"));
                        }
                        // allarmi in corso?
                        if (alarmRoomActive)
                        {
                            // Priorities below 3 count as alarms and the rest as messages.
                            // Example: rooms in alarm with priorities 4 and 1 give 1, so the alarm
                            // icon; a single room in alarm at priority 5 gives the message icon.
                            if (priorityAlarm < 3)
                            {
                                pcAllarms.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\PE_Alarm_present.png"));
                            }
                            else
                            {
                                pcAllarms.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\PE_Message_present.png"));
                            }
                        }
                        else
                        {
                            pcAllarms.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\PE_AlarmMessage_none.png"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }
        /// <summary>
        /// Sets the same four icons from one environment's flags. A null argument falls back to the
        /// environment in the group's Tag. This overload does not refresh the status itself; the
        /// parameterless overload refreshes it before calling.
        /// </summary>
        private void RefreshInformationStatusOfRoomDetail(BIGEnvironmentDB Environment)
        {
            try
            {
                if (grpVistaDettaglioCamera.Visible)
                {
                    if (Environment == null && grpVistaDettaglioCamera.Tag.GetType() == typeof(BIGEnvironmentDB) && grpVistaDettaglioCamera.Visible)
                    {
                        Environment = (BIGEnvironmentDB)grpVistaDettaglioCamera.Tag;
                    }

                    if (Environment != null)
                    {
                        #region cleaning
                        // Each flag maps straight to one of two icons; nothing is merged here.
                        if (Environment.IsClean)
                        {
                            pcCleaning.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\PE_Roomcleaning_ok.png"));
                        }
                        else
                        {
                            pcCleaning.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\PE_Roomcleaning_todo.png"));
                        }
                        #endregion

                        #region minibar
                        if (Environment.IsMinibarOK)
                        {
                            pcMinibar.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\PE_Minibar_ok.png"));
                        }
                        else
                        {
                            pcMinibar.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\PE_Minibar_tocheck.png"));
                        }
                        #endregion

                        #region preconditioning
                        if (Environment.PreConditioningInProgress)
                        {
                            pcPreConditioning.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\PE_precondizionamento-39x39-fondino.png"));
                        }
                        else
                        {
                            pcPreConditioning.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\PE_precondizionamento-39x39-soft.png"));
                        }
                        #endregion

                        #region allarmi
                        // Alarm handling matches the list overload: typed alarms below priority 3
                        // show the alarm icon, priority 3 and above show the message icon.
                        if (Environment.BackGroundState == EnvironmentBackGroundState.Alarm)
                        {
                            if (Environment.TypeAlarm != null)
                            {
                                if (Environment.TypeAlarm.Priority < 3)
                                {
                                    pcAllarms.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\PE_Alarm_present.png"));
                                }
                                else
                                {
                                    pcAllarms.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\PE_Message_present.png"));
                                }
                            }
                            else
                            {
                                // An alarm with no TypeAlarm is shown as a full alarm, the same
                                // result the list overload reaches through its default priority of
                                // 2.
                                pcAllarms.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\PE_Alarm_present.png"));
                            }
                        }
                        else
                        {
                            pcAllarms.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\PE_AlarmMessage_none.png"));
                        }
                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }
        /// <summary>
        /// Entry point that refreshes the status icons for whatever the detail group currently
        /// shows, choosing the single-room or the suite path from the environment type.
        /// </summary>
        private void RefreshInformationStatusOfRoomDetail()
        {
            try
            {
                if (grpVistaDettaglioCamera.Visible && grpVistaDettaglioCamera.Tag.GetType() == typeof(BIGEnvironmentDB) && grpVistaDettaglioCamera.Visible)
                {
                    BIGEnvironmentDB XRoom = (BIGEnvironmentDB)grpVistaDettaglioCamera.Tag;
                    // Any type other than Apartment or Suite is treated as a single room.
                    if (XRoom.TypeEnvironment != EnvironmentType.Apartment && XRoom.TypeEnvironment != EnvironmentType.Suite)
                    {
                        XRoom.RefreshEnvironmentStatus(ref Globals.BigQuery);
                        RefreshInformationStatusOfRoomDetail(XRoom);
                    }
                    else
                    {
                        // The empty list is replaced by the out argument of
                        // GetEnvironmentsByQuery; when the query reports failure no icon is
                        // changed.
                        List<BIGEnvironmentDB> SuiteEnvironments = new List<BIGEnvironmentDB>();
                        // Same member-room query and ordering as in the list overload, so the
                        // rooms are taken in the same order on both paths.
                        if (Globals.BigQuery.GetEnvironmentsByQuery("SELECT ENVIRONMENT.* FROM ENVIRONMENT INNER JOIN ENVIRONMENT_SUITE ON ENVIRONMENT_SUITE.ROOM_ID=ENVIRONMENT.ID AND ENVIRONMENT_SUITE.SUITE_ID=" + XRoom.ID + " WHERE INSTANCEGUID='" + Globals.CurrentFalconGatewayInstanceGuid + "' AND TYPE_ENVIRONMENT=" + ((int)EnvironmentType.Room).ToString() + " ORDER BY ISNUMERIC(N_ROOM) DESC, LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM;", out SuiteEnvironments))
                        {
                            for (int i = 0; i < SuiteEnvironments.Count; i++)
                            {
                                SuiteEnvironments[i].RefreshEnvironmentStatus(ref Globals.BigQuery);
                            }
                            RefreshInformationStatusOfRoomDetail(SuiteEnvironments);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// Returns true when a staff-presence datapoint currently reads "1". Scenario lists 2 to 7
        /// are checked in that order; null or empty lists are skipped, and the first "1" found
        /// returns at once.
        /// </summary>
        private bool RoomDetailStaffInRoom()
        {
            try
            {
                if (_roomDetailScenario2 != null && _roomDetailScenario2.Count > 0)
                {
                    for (int i = 0; i < _roomDetailScenario2.Count; i++)
                    {
                        if (_roomDetailScenario2[i].LastValue != "" && _roomDetailScenario2[i].LastValue == "1")
                        {
                            return true;
                        }
                    }
                }
                if (_roomDetailScenario3 != null && _roomDetailScenario3.Count > 0)
                {
                    for (int i = 0; i < _roomDetailScenario3.Count; i++)
                    {
                        if (_roomDetailScenario3[i].LastValue != "" && _roomDetailScenario3[i].LastValue == "1")
                        {
                            return true;
                        }
                    }
                }
                if (_roomDetailScenario4 != null && _roomDetailScenario4.Count > 0)
                {
                    for (int i = 0; i < _roomDetailScenario4.Count; i++)
                    {
                        if (_roomDetailScenario4[i].LastValue != "" && _roomDetailScenario4[i].LastValue == "1")
                        {
                            return true;
                        }
                    }
                }
                if (_roomDetailScenario5 != null && _roomDetailScenario5.Count > 0)
                {
                    for (int i = 0; i < _roomDetailScenario5.Count; i++)
                    {
                        if (_roomDetailScenario5[i].LastValue != "" && _roomDetailScenario5[i].LastValue == "1")
                        {
                            return true;
                        }
                    }
                }
                if (_roomDetailScenario6 != null && _roomDetailScenario6.Count > 0)
                {
                    for (int i = 0; i < _roomDetailScenario6.Count; i++)
                    {
                        if (_roomDetailScenario6[i].LastValue != "" && _roomDetailScenario6[i].LastValue == "1")
                        {
                            return true;
                        }
                    }
                }
                if (_roomDetailScenario7 != null && _roomDetailScenario7.Count > 0)
                {
                    for (int i = 0; i < _roomDetailScenario7.Count; i++)
                    {
                        if (_roomDetailScenario7[i].LastValue != "" && _roomDetailScenario7[i].LastValue == "1")
                        {
                            return true;
                        }
                    }
                }
                // Standalone holders are read as pairs by index: relay 1 at "1" while relay 2 at
                // the same index is null, empty or "0" counts as staff, while both relays at "1"
                // count as a customer in RoomDetailCustomerInRoom. Each index used here must also
                // exist in _roomDetailStandAloneHolder_rele2; if it does not, the indexer throws
                // and the catch returns false.
                if (_roomDetailStandAloneHolder_rele1 != null && _roomDetailStandAloneHolder_rele1.Count > 0)
                {
                    for (int i = 0; i < _roomDetailStandAloneHolder_rele1.Count; i++)
                    {
                        if (_roomDetailStandAloneHolder_rele1[i] != null && _roomDetailStandAloneHolder_rele1[i].LastValue != "" && _roomDetailStandAloneHolder_rele1[i].LastValue == "1")
                        {
                            if (_roomDetailStandAloneHolder_rele2[i] == null || _roomDetailStandAloneHolder_rele2[i].LastValue == "" || _roomDetailStandAloneHolder_rele2[i].LastValue == "0")
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
                // Any error is reported as no staff present.
                return false;
            }
        }
        /// <summary>
        /// Returns true when a customer is judged present, trying scenario 1 first, then the
        /// energy-enabled datapoints, then the pair of standalone relays.
        /// </summary>
        private bool RoomDetailCustomerInRoom()
        {
            try
            {
                // Any scenario 1 datapoint at "1" means a customer is present, whatever the staff
                // datapoints say.
                if (_roomDetailScenario1 != null && _roomDetailScenario1.Count > 0)
                {
                    for (int i = 0; i < _roomDetailScenario1.Count; i++)
                    {
                        if (_roomDetailScenario1[i].LastValue != "" && _roomDetailScenario1[i].LastValue == "1")
                        {
                            return true;
                        }
                    }
                }
                // Energy-enabled datapoints are used only when no staff is present and
                // _roomDetailScenario1 is null; an empty but non-null scenario 1 list skips this
                // fallback. The call to RoomDetailStaffInRoom scans every staff list again each
                // time this line runs.
                if (!RoomDetailStaffInRoom() && _roomDetailScenario1 == null && _roomDetailEnergyEnabled != null && _roomDetailEnergyEnabled.Count > 0)
                {
                    for (int i = 0; i < _roomDetailEnergyEnabled.Count; i++)
                    {
                        if (_roomDetailEnergyEnabled[i].LastValue != "" && _roomDetailEnergyEnabled[i].LastValue == "1")
                        {
                            return true;
                        }
                    }
                }
                // Needs both relay lists non-null and non-empty; a customer is reported when relay
                // 2 and relay 1 at the same index both read "1".
                if (_roomDetailStandAloneHolder_rele2 != null && _roomDetailStandAloneHolder_rele2.Count > 0 && _roomDetailStandAloneHolder_rele1 != null && _roomDetailStandAloneHolder_rele1.Count > 0)
                {
                    bool result = false;
                    for (int i = 0; i < _roomDetailStandAloneHolder_rele2.Count; i++)
                    {
                        result = _roomDetailStandAloneHolder_rele2[i] != null && _roomDetailStandAloneHolder_rele2[i].LastValue != "" && _roomDetailStandAloneHolder_rele2[i].LastValue == "1" && _roomDetailStandAloneHolder_rele1[i] != null && _roomDetailStandAloneHolder_rele1[i].LastValue != "" && _roomDetailStandAloneHolder_rele1[i].LastValue == "1";
                    }
                    if (result)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
                // Any error is reported as no customer present.
                return false;
            }
        }
        /// <summary>
        /// Rebuilds the presence and do-not-disturb icons from the latest datapoint values held in
        /// the _roomDetail* lists.
        /// </summary>
        private void RefreshBUSStatusOfRoomDetail()
        {
            try
            {
                Globals.BigLogger.Log(1, "RefreshBUSStatusOfRoomDetail STARTED...");
                // Cleared first, so when neither a customer nor staff is found the presence
                // picture stays empty.
                pcPresence.Image = null;

                Globals.BigLogger.Log(1, "RefreshBUSStatusOfRoomDetail pre RoomDetailCustomerInRoom...");
                // The customer check runs first, so when both checks would pass the client icon
                // wins. Example: relay 1 and relay 2 both at "1" give the client icon; relay 1 at
                // "1" with relay 2 at "0" gives the staff icon.
                if (RoomDetailCustomerInRoom())
                {
                    Globals.BigLogger.Log(1, "RefreshBUSStatusOfRoomDetail change pcPresence.Image to client_in...");
                    pcPresence.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\LE_Client_In.png"));
                }
                else if (RoomDetailStaffInRoom())
                {
                    Globals.BigLogger.Log(1, "RefreshBUSStatusOfRoomDetail change pcPresence.Image to staff_in...");
                    pcPresence.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\LE_Staff_In.png"));
                }

                bool isDoNotDisturb = false;
                // Cleared first as well; a null list or no "1" found leaves the picture empty.
                pcDoNotDisturb.Image = null;
                if (_roomDetailDoNotDisturb != null)
                {
                    // The index grows by two on each pass, so only the entries at indexes 0, 2, 4
                    // and so on are read; the first one at "1" ends the scan.
                    for (int i = 0; i < _roomDetailDoNotDisturb.Count; i++, i++)
                    {
                        if (_roomDetailDoNotDisturb[i] != null && _roomDetailDoNotDisturb[i].LastValue != "" && _roomDetailDoNotDisturb[i].LastValue == "1")
                        {
                            isDoNotDisturb = true;
                            break;
                        }
                    }
                    if (isDoNotDisturb)
                    {
                        Globals.BigLogger.Log(1, "RefreshBUSStatusOfRoomDetail change pcDoNotDisturb.Image to TP_Donotdisturb...");
                        pcDoNotDisturb.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\TP_Donotdisturb.png"));
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }
        #endregion
        #region format other panels
        /// <summary>
        /// Every listed button gets the same width, the panel width divided by eight with the
        /// remainder dropped: 800 pixels give 100 each, and 805 give 100 as well. Heights are kept.
        /// </summary>
        private void ResizeBtnRoomDetails()//Ridimensiona la zona che contiene le funzioni di temperatura, stato e allarmi delle camere
        {
            try
            {
                int width = pnButtonsRoomDetails.Size.Width / 8;// In questo caso i bottoni son 8
                btnMoveStateboxes.Size = new Size(width, btnMoveStateboxes.Size.Height);
                btnDatapointConfiguration.Size = new Size(width, btnDatapointConfiguration.Size.Height);
                btnReloadFromETSConfiguration.Size = new Size(width, btnReloadFromETSConfiguration.Size.Height);
                btnSelectFunctions.Size = new Size(width, btnSelectFunctions.Size.Height);
                btnGoToTemplate.Size = new Size(width, btnGoToTemplate.Size.Height);
                btnRemoveFromTemplate.Size = new Size(width, btnRemoveFromTemplate.Size.Height);
                btnSaveSupervisionChanges.Size = new Size(width, btnSaveSupervisionChanges.Size.Height);
                btnCancelSupervisionChanges.Size = new Size(width, btnCancelSupervisionChanges.Size.Height);
                btnPrevView.Size = new Size(width, btnPrevView.Size.Height);
                btnNextView.Size = new Size(width, btnNextView.Size.Height);
                btnRoomList.Size = new Size(width, btnRoomList.Size.Height);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }
        /// <summary>
        /// With an Unknown licence type the width is split into sixths, otherwise into sevenths;
        /// 700 pixels give 116 or 100. All seven tab buttons are resized in both cases and their
        /// heights are kept.
        /// </summary>
        private void ResizeTabGestioneZone()//Ridimensiona la zona che contiene i tab di gestione camere presenti in fondo alla vista dettaglio
        {
            try
            {
                int width = scrlButtomTab.Size.Width;
                int widthNew;
                if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown)
                {
                    widthNew = width / 6;
                }
                else
                {
                    widthNew = width / 7;
                }
                btnTabCamere.Size = new Size(widthNew, btnTabCamere.Size.Height);
                btnTabAreeComuni.Size = new Size(widthNew, btnTabAreeComuni.Size.Height);
                btnTabAreeTecniche.Size = new Size(widthNew, btnTabAreeTecniche.Size.Height);
                btnTabCustomEnvironment.Size = new Size(widthNew, btnTabCustomEnvironment.Size.Height);
                btnTabMasterZone.Size = new Size(widthNew, btnTabMasterZone.Size.Height);
                btnTabMasterFunction.Size = new Size(widthNew, btnTabMasterFunction.Size.Height);
                btnTabScenari.Size = new Size(widthNew, btnTabScenari.Size.Height);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }
        #endregion
        #region load supervision
        /// <summary>
        /// Loads the view for the entry of _listIndexSupervisioni at _currentIndexEnvironmentShown,
        /// either as a master zone or as an environment, behind the waiting form.
        /// </summary>
        private void LoadSupervisionAtCurrentIndex()//Carica la vista a partire dall'index indicato
        {
            try
            {
                Globals.frmMessageWaiting.DisplayFormShow(MultiLang.ml.ml_string(956, "Caricamento Visualizzazione Selezionata"), ConstantsTranslatable.MessagePleaseWait);

                // While loading, the scroll container is hidden and the ribbon, button panel and
                // group are disabled; all of them are restored after the load.
                scrlcVistaDettaglioCamera.Visible = false;
                grpVistaDettaglioCamera.Visible = true;
                pnButtonsRoomDetails.Enabled = false;
                ribbon.Enabled = false;
                grpVistaDettaglioCamera.Enabled = false;
                // Reset before loading, so a lookup that fails leaves them null instead of still
                // holding the previous view's values.
                _template = null;
                _currentEnvironment = null;
                _currentCustomInterface = null;
                if (btnTabMasterZone.Checked)
                {
                    // When the master zone tab is checked, the list entry is read as a master zone
                    // ID rather than an environment ID.
                    int indexMasterZone = _listIndexSupervisioni[_currentIndexEnvironmentShown];

                    _currentTypeEnvironment = EnvironmentType.MasterZone;

                    List<BIGCustomInterfaceDB> lstCIDB = null;
                    // Only the first custom interface returned for the master zone is used; an
                    // empty result leaves _currentCustomInterface null.
                    if (Globals.BigQuery.GetCustomInterfacesDBByWhereClauseAll(string.Format("[CUSTOM_INTERFACE].[ID_MASTERZONE] = {0}", indexMasterZone), out lstCIDB))
                    {
                        if (lstCIDB.Count > 0)
                        {
                            _currentCustomInterface = lstCIDB[0];
                        }
                    }
                    // The base view is set before LoadMasterZone runs.
                    ChangeSupervisionView(SupervisionView.Base);
                    BIGMasterZoneDB masterZone = null;
                    if (Globals.BigQuery.GetMasterZonesByID(indexMasterZone, out masterZone))
                    {
                        LoadMasterZone(masterZone);
                    }
                }
                else
                {

                    // The select-functions button is shown only when the logged-in user is allowed
                    // the view customization function.
                    btnSelectFunctions.Visible = Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ViewCustomization);

                    // This local hides the field of the same name; the field is set from it only
                    // after the lookup succeeds.
                    BIGEnvironmentDB _currentEnvironment = null;

                    if (Globals.BigQuery.GetEnvironmentByID(_listIndexSupervisioni[_currentIndexEnvironmentShown], out _currentEnvironment))
                    {
                        // Globals.LoadCaselline stays true while the detail boxes load and goes
                        // back to false after LoadCasellineDettaglio.
                        Globals.LoadCaselline = true;

                        this._currentEnvironment = _currentEnvironment;
                        _currentTypeEnvironment = _currentEnvironment.TypeEnvironment;

                        List<BIGCustomInterfaceDB> lstTemplatesDB = null;
                        if (Globals.BigQuery.GetCustomInterfacesDBByWhereClause("CUSTOM_INTERFACE.VIRTUAL = 1", out lstTemplatesDB))
                        {
                            // The template is the first virtual custom interface whose
                            // comma-separated AssociatedRooms lists this environment's ID as a
                            // whole entry: ID 12 matches "3,12,40" or "12" but not "112,5".
                            _template = lstTemplatesDB.Find(t => { return Regex.IsMatch(t.AssociatedRooms, string.Format("(^|,){0}($|,)", _currentEnvironment.ID)); });
                        }

                        if (_template != null && _currentEnvironment != null)
                        {
                            // The template is copied onto the environment before its custom
                            // interface is chosen and its boxes are loaded.
                            WCSStateBoxManager.CopyTemplateToEnvironment(_template, _currentEnvironment);
                        }

                        // The custom interface is chosen for the environment at the current width
                        // of the scroll container.
                        _currentCustomInterface = Globals.GetEnvironmentCustomInterface(_currentEnvironment, scrlcVistaDettaglioCamera.Width);

                        ChangeSupervisionView(SupervisionView.Base);
                        LoadCasellineDettaglio();
                        Globals.LoadCaselline = false;
                    }
                }

                pnButtonsRoomDetails.Enabled = true;
                grpVistaDettaglioCamera.Enabled = true;
                scrlcVistaDettaglioCamera.Visible = true;
                ribbon.Enabled = true;
                // DoEvents lets the form process pending messages for the restored controls before
                // the waiting form is closed.
                Application.DoEvents();

                CloseFormWaiting();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }
        #endregion

    }
}
