/*
 * Holds the main form's handlers for the room list, the supervision view, the CISA card settings
 * and the BIGServer3 event sink. Function labels in the supervision view do not write to the
 * database at once: each change goes into WCSAddressManager.FunctionOperationsPending, and
 * btnSaveSupervisionChanges_Click then calls SaveFunctions. The CISA handlers change
 * CARD_ENVIRONMENT rows for CardLoaded with direct SQL and mark the card for rewriting.
 * AttachBigSrv3EventSinkEvents and DetachBigSrv3EventSinkEvents must stay symmetric so each sink
 * handler is added and removed once. Gateway connection events drive tree and scenario loading,
 * and OnEventTreePopulated finally enables the ribbon and menus.
 */
using System;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using Melveto.WCSComponents;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;
using BIG;
using BIG.Database.Classes;
using BIG.Static.Enum;
using System.IO;
using DevExpress.XtraEditors.Repository;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using System.Net.WebSockets;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package

{
    public   partial class   MainForm : DevExpress.XtraBars.Ribbon.RibbonForm  
    {
        #region ___> Programma

        private void btnRoomList_Click(object sender, EventArgs e)
        {
            try
            {
                // Dropping the refresh delegate and the general status dispatcher entries stops
                // the room detail view from getting data change updates once it is hidden.
                Globals.RoomDetailsRefreshDelegate = null;
                Globals.DataChangeEventsDispatcherRoomDetailsGeneralStatus.Clear();

                grpVistaDettaglioCamera.Visible = false;

                grpGestioneZone.Visible = true;
                btnGestioneZone.Checked = true;

                btnNextView.Enabled = true;
                btnPrevView.Enabled = true;

                // The group height depends on the environment type. For example, with a zone
                // button 40 high and a temperature button 30 high, a building gets 40 + 2*30 + 15
                // = 115 and any other type gets 40 + 30 + 10 = 80.
                if(_currentTypeEnvironment == EnvironmentType.etBuilding)
                {
                    grpbtnGestioneZone.Size = new Size(grpbtnGestioneZone.Width, btnGestioneZone.Height + 2 * btnTemperature.Height + 15);
                    // Only buildings open the zone management view with every zone at once; other
                    // environment types only resize the button group.
                    OpenZonesManagement(ZonesManagementView.All);
                }
                else
                {
                    grpbtnGestioneZone.Size = new Size(grpbtnGestioneZone.Width, btnGestioneZone.Height + btnTemperature.Height + 10);
                }
            }
            catch (Exception setupPageExc)
            {
                // Any failure while switching views is logged and swallowed, so the controls set
                // before the exception keep their new state.
                Globals.BigLogger?.LogException(setupPageExc);
            }
        }
        #endregion


        #region ___> Sinottico

        private void btnSaveSupervisionChanges_Click(object sender, EventArgs e)
        {
            // Only the two editing views have something to save; in any other view the click just
            // returns to the base view.
            if(_currentView == SupervisionView.DefineTemplateFunctions)
            {
                SaveFunctions();
            }
            else if(_currentView == SupervisionView.MoveStateboxes)
            {
                SaveStateboxesLocation();
            }

            // The form always goes back to the base view, whether a save ran or not.
            ChangeSupervisionView(SupervisionView.Base);
        }

        private void btnCancelSupervisionChanges_Click(object sender, EventArgs e)
        {
            // Returns to the base view without calling SaveFunctions or SaveStateboxesLocation.
            ChangeSupervisionView(SupervisionView.Base);
        }

        private void btnRemoveFromTemplate_Click(object sender, EventArgs e)
        {
            try
            {
                if(_template != null)
                {
                    // AssociatedRooms is a comma separated ID list. This first pass removes an ID
                    // in the middle and keeps one comma: "3,7,12" with ID 7 becomes "3,12".
                    _template.AssociatedRooms = Regex.Replace(_template.AssociatedRooms, string.Format(",{0},", _currentEnvironment.ID), ",");
                    // The second pass removes an ID at the start, at the end or standing alone,
                    // together with its comma: "3,7,12" with ID 3 becomes "7,12", "3,12,7" with ID
                    // 7 becomes "3,12", and "7" becomes "".
                    _template.AssociatedRooms = Regex.Replace(_template.AssociatedRooms, string.Format("(^|,){0}($|,)", _currentEnvironment.ID), "");
                    // The template is saved with an empty user name.
                    _template.SaveChanges("");

                    // Forzatura:
                    LoadSupervisionAtCurrentIndex();
                }
            }
            catch (Exception setupPageExc)
            {
                Globals.BigLogger?.LogException(setupPageExc);
            }
        }

        private void pcCleaningOrMinibar_Click(object sender, EventArgs e)
        {
            try
            {
                // A null Tag makes GetType throw; that exception is caught and logged below.
                if(grpVistaDettaglioCamera.Tag.GetType() == typeof(BIGEnvironmentDB))
                {
                    BIGEnvironmentDB    environment     = (BIGEnvironmentDB)grpVistaDettaglioCamera.Tag;
                    // Areas have no room state form; only other environment types open RoomState,
                    // modally.
                    if(environment.TypeEnvironment != EnvironmentType.Area)
                    {
                        RoomState   roomStateForm = new RoomState(environment);
                        roomStateForm.ShowDialog();
                        roomStateForm.Close();
                        roomStateForm.Dispose();
                    }
                }
            }
            catch (Exception setupPageExc)
            {
                Globals.BigLogger?.LogException(setupPageExc);
            }
        }

        private void flblFunctionLabel_Click(object sender, EventArgs e)
        {
            try
            {
                WCSLabel            FunctionLabel        = (WCSLabel)sender;

                FunctionLabelTag    clickedLabelTag      = (FunctionLabelTag)FunctionLabel.Tag;

                // Pseudo-entry with ID -1, which EditWidgetFunction treats as "no function" and
                // shows as an empty label text.
                BIGAddressFunctionDB notAssignedFunction                = new BIGAddressFunctionDB
                                                                                {
                                                                                    ID = -1,
                                                                                    IdCategory = 100,
                                                                                    Name = MultiLang.ml.ml_string(10536, "Funzione non assegnata"),
                                                                                    Description = MultiLang.ml.ml_string(10536, "Funzione non assegnata")
                                                                                };

                List<BIGAddressFunctionDB>  functionsList                   = new List<BIGAddressFunctionDB>();
                List<BIGAddressFunctionDB>  templateFunctions               = new List<BIGAddressFunctionDB>();
                // The same category value 100 is used to query the functions here and to create
                // new ones further down.
                Globals.BigQuery.GetAddressFunction(100, out functionsList);
                Globals.BigQuery.GetWCSAddressFunctionByIdCustomInterface(_currentCustomInterface.ID, out templateFunctions);

                // templateFunctions becomes the set the user may not choose: functions already
                // used in this custom interface, plus every hidden function.
                templateFunctions.AddRange(functionsList.Where(f => f.IsHidden));
                // The label's own current function is taken out of the excluded set, so it stays
                // selectable for the label that already has it.
                templateFunctions.RemoveAll(f => f.ID == clickedLabelTag.AssignedFunctionID);
                // What remains to offer are functions of the category that are neither hidden nor
                // used by another label of the template, with the label's current one included.
                functionsList.RemoveAll(addressFunction => templateFunctions.Any(myFunction => myFunction.ID == addressFunction.ID));


                // Putting the pseudo-entry at index 0 makes "not assigned" the first choice in the
                // combo.
                functionsList.Insert(0, notAssignedFunction);

                InputBox cboTemplateFunction =  new InputBox(MultiLang.ml.ml_string(10476, "Definizione funzione"), MultiLang.ml.ml_string(10477, "Definisci il nome della funzione"), functionsList.Select(f => f.Name).ToArray());
                // Preselects the label's current function by ID. Find returns null when that ID is
                // not in the list, and the exception is then caught and logged.
                cboTemplateFunction.CboValue =  functionsList.Find(f => f.ID == clickedLabelTag.AssignedFunctionID).Name;
                cboTemplateFunction.ShowDialog();

                if(cboTemplateFunction.Confirmation)
                {
                    // The typed or chosen text is matched back by name, so two functions with the
                    // same name resolve to the first one in the list.
                    int selectedIndex = functionsList.FindIndex(f => f.Name == cboTemplateFunction.Value);
                    if(selectedIndex >= 0)
                    {
                        EditWidgetFunction(ref FunctionLabel, functionsList[selectedIndex].ID, cboTemplateFunction.Value);
                    }
                    else
                        if(selectedIndex < 0)
                        {
                            // A name that is not offered but belongs to a hidden function or one
                            // used elsewhere in the template is refused with the
                            // AlreadyExistingFunction dialog.
                            if(templateFunctions.Exists(template => template.Name == cboTemplateFunction.Value))
                            {
                                CheckInOut accessWizard = new CheckInOut(CheckInOutDefaultFormType.AlreadyExistingFunction, "");
                                accessWizard.ShowDialog();
                                accessWizard.Close();
                                accessWizard.Dispose();
                            }
                            else
                            {
                                // Any other new name creates a function record in category 100. It
                                // is saved before EditWidgetFunction so that myFunction.ID is the
                                // stored ID.
                                BIGAddressFunctionDB    myFunction = new BIGAddressFunctionDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, true);
                                myFunction.Name = cboTemplateFunction.Value;
                                myFunction.IdCategory = 100;
                                myFunction.Description = cboTemplateFunction.Value;

                                myFunction.SaveChanges(Globals.CurrentUserLogged.Username);

                                EditWidgetFunction(ref FunctionLabel, myFunction.ID, cboTemplateFunction.Value);
                            }
                        }
                }
            }
            catch (Exception setupPageExc)
            {
                Globals.BigLogger?.LogException(setupPageExc);
            }
        }

        /// <summary>
        /// Records a label's function change as a pending operation keyed by WidgetKind and
        /// StateBoxID, and shows the new name on the label. The label is passed by ref but the
        /// method never reassigns it.
        /// </summary>
        private void EditWidgetFunction(ref WCSLabel FunctionLabel, int NewFunctionID, string NewFunctionName)
        {
            try
            {
                FunctionLabelTag    clickedLabelTag      = (FunctionLabelTag)FunctionLabel.Tag;

                // Come prima cosa rimuovo le operazioni pregresse in attesa di essere salvate:
                WCSAddressManager.FunctionOperationsPending.RemoveAll(operation => operation.WidgetKind == clickedLabelTag.WidgetKind && operation.StateboxID == clickedLabelTag.StateBoxID);
                // Poi se c'è stata una modifica memorizzo la nuova operazione in attesa di salvataggio:
                if (clickedLabelTag.SavedFunctionID != NewFunctionID)
                {
                    // The operation goes from the saved ID to the new ID. Example: saved 5, pick
                    // 8, and one operation 5→8 is pending; pick 5 again, and the earlier removal
                    // leaves nothing pending.
                    WCSAddressManager.FunctionOperationsPending.Add(
                                                                    new TemplateFunctionOperation(clickedLabelTag.WidgetKind, clickedLabelTag.StateBoxID,
                                                                                                        clickedLabelTag.SavedFunctionID, NewFunctionID)
                                                                    );

                }
                // Aggiorno la Label:
                clickedLabelTag.AssignedFunctionID = NewFunctionID;
                // -1 is the "not assigned" pseudo-function, shown as blank text instead of its
                // name.
                if (NewFunctionID == -1)
                    FunctionLabel.Text = "";
                else
                    FunctionLabel.Text = NewFunctionName;
            }
            catch (Exception setupPageExc)
            {
                Globals.BigLogger?.LogException(setupPageExc);
            }
        }

        private void btnGoToTemplate_Click(object sender, EventArgs e)
        {
            // Passes false to GoToTemplate.
            GoToTemplate(false);
        }

        #endregion

        #region ___> CISA

        private void cmbCISACategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            // LoadingCard is checked so that filling the combos while a card loads does not write
            // to the database.
            if(!LoadingCard)
            {
                try
                {
                    // Every CISA category link of the card is first set invalid, so at most one
                    // stays valid after the next statement.
                    Globals.BigQuery.ExecuteNonQueryRequest("UPDATE CARD_ENVIRONMENT SET VALID=0 WHERE ID_CARD=" + CardLoaded.ID + " AND ID_ENVIRONMENT IN " +
                                                            @"(SELECT ID FROM ENVIRONMENT WHERE TYPE_ENVIRONMENT=" + (int)EnvironmentType.CISACategory + ")",
                                                            30);

                    // Index 0 stands for "none" and leaves every category link invalid. Any other
                    // index maps to the list with an offset of one, so SelectedIndex 2 selects
                    // Globals.CISA_Categories[1].
                    if(cmbCISACategory.SelectedIndex > 0)
                        Globals.BigQuery.ExecuteNonQueryRequest("UPDATE CARD_ENVIRONMENT SET VALID=1 WHERE ID_CARD=" + CardLoaded.ID + " AND ID_ENVIRONMENT=" + Globals.CISA_Categories[cmbCISACategory.SelectedIndex - 1].ID,
                                                                30);

                    // Only cards already written, or written with errors, need the change written
                    // to the physical card, so only those show the rewrite message and get
                    // NeedToRewrite set and saved.
                    if(CardLoaded.State == CardState.programmed || CardLoaded.State == CardState.WrittenWithErrors)
                    {
                        ShowCISARewriteCardMessage(CardLoaded, true);

                        CardLoaded.NeedToRewrite = true;
                        CardLoaded.SaveChanges(Globals.CurrentUserLogged.Username);

                        // Duplicated cards also reload their CISA data; the zone handler below has
                        // no such step.
                        if(CardLoaded.CardType == CardType.Duplicated)
                            ReloadDuplicatedCISAData(CardLoaded);
                    }
                }
                catch (Exception btnGoToPageExc)
                {
                    Globals.BigLogger?.LogException(btnGoToPageExc);
                }
            }
        }

        private void cmbCISAZone_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(!LoadingCard)
            {
                try
                {
                    // Same two-step pattern as the category handler: invalidate every CISA zone
                    // link of the card, then validate the selected one, if any.
                    Globals.BigQuery.ExecuteNonQueryRequest("UPDATE CARD_ENVIRONMENT SET VALID=0 WHERE ID_CARD=" + CardLoaded.ID + " AND ID_ENVIRONMENT IN " +
                                                            @"(SELECT ID FROM ENVIRONMENT WHERE TYPE_ENVIRONMENT=" + (int)EnvironmentType.CISAZone + ")",
                                                            30);

                    // Index 0 means no zone. Index n selects Globals.CISA_Zones[n - 1].
                    if(cmbCISAZone.SelectedIndex > 0)
                        Globals.BigQuery.ExecuteNonQueryRequest("UPDATE CARD_ENVIRONMENT SET VALID=1 WHERE ID_CARD=" + CardLoaded.ID + " AND ID_ENVIRONMENT=" + Globals.CISA_Zones[cmbCISAZone.SelectedIndex - 1].ID,
                                                                30);

                    if(CardLoaded.State == CardState.programmed || CardLoaded.State == CardState.WrittenWithErrors)
                    {
                        ShowCISARewriteCardMessage(CardLoaded, true);

                        CardLoaded.NeedToRewrite = true;
                        CardLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
                    }
                }
                catch (Exception btnGoToPageExc)
                {
                    Globals.BigLogger?.LogException(btnGoToPageExc);
                }
            }
        }

        private void btnCISATimeshift_Click(object sender, EventArgs e)
        {
            // The time slot is read from and compared with the first card environment row only.
            List<BIGCardEnvironmentDB> CISAData = null;

            if(Globals.BigQuery.GetCardEnvironmentByIDCard(CardLoaded.ID, out CISAData))
            {
                TimeSlotSetCISA            CISATimeSlotSet     = new TimeSlotSetCISA(CISAData[0].IDTimeSlot2);
                CISATimeSlotSet.ShowDialog();

                if(CISATimeSlotSet.Confirmation)
                {
                    // The row is saved and the other card environments are updated only when the
                    // selection differs from the stored slot.
                    if(CISAData[0].IDTimeSlot2 != CISATimeSlotSet.CurrentTimeSlot.ID)
                    {
                        CISAData[0].IDTimeSlot2 = CISATimeSlotSet.CurrentTimeSlot.ID;
                        CISAData[0].SaveChanges(Globals.CurrentUserLogged.Username);

                        CardLoaded.AssignTimeSlot2ToOtherCardEnvs(Globals.CurrentUserLogged.Username, CISATimeSlotSet.CurrentTimeSlot.ID);
                    }


                    // Any confirmation marks the card for rewriting and shows the message, even
                    // when the time slot was left unchanged.
                    CardLoaded.NeedToRewrite = true;
                    CardLoaded.SaveChanges(Globals.CurrentUserLogged.Name);
                    ShowCISARewriteCardMessage(CardLoaded, true);
                }

                // The dialog is closed and disposed whether or not it was confirmed.
                CISATimeSlotSet.Close();
                CISATimeSlotSet.Dispose();
                CISATimeSlotSet = null;
            }
        }
        #endregion


        /// <summary>
        /// Subscribes the form to each BIGServer3 sink event; any exception during subscription is
        /// ignored.
        /// </summary>
        private void AttachBigSrv3EventSinkEvents()
        {
            try
            {
                BigSrv3EventSink.OnEventMasterGatewayConnection             += new BIG.Shared.Classes.EventMasterGatewayConnectionDelegate(BigSrv3EventSink_OnEventMasterGatewayConnection);
                BigSrv3EventSink.OnEventTreePopulated                       += new BIG.Shared.Classes.EventTreePopulatedDelegate(BigSrv3EventSink_OnEventTreePopulated);
                BigSrv3EventSink.OnEventTreePopulating                      += new BIG.Shared.Classes.EventTreePopulatingDelegate(BigSrv3EventSink_OnEventTreePopulating);
                BigSrv3EventSink.OnEventAddressUpdated                      += new BIG.Shared.Classes.EventAddressUpdatedDelegate(BigSrv3EventSink_OnEventAddressUpdated);
                BigSrv3EventSink.OnEventOperationResult                     += new BIG.Shared.Classes.EventOperationResultDelegate(BigSrv3EventSink_OnEventOperationResult);
                BigSrv3EventSink.OnEventAddressRead                         += new BIG.Shared.Classes.EventAddressReadDelegate(BigSrv3EventSink_OnEventAddressRead);
                BigSrv3EventSink.OnEventError                               += new BIG.Shared.Classes.EventErrorDelegate(BigSrv3EventSink_OnEventError);
                BigSrv3EventSink.OnEventReservedAddressUpdated              += new BIG.Shared.Classes.EventReservedAddressUpdatedDelegate(BigSrv3EventSink_OnEventReservedAddressUpdated);
                BigSrv3EventSink.OnEventWelbeRiaClientListUpdated          += new BIG.Shared.Classes.EventWelbeRiaClientListUpdatedDelegate(BigSrv3EventSink_OnEventWelbeRiaClientListUpdated);
                BigSrv3EventSink.OnEventGatewayInfo                         += BigSrv3EventSink_OnEventGatewayInfo;
                BigSrv3EventSink.OnEventRequestedOperationsCount            += BigSrv3EventSink_OnEventRequestedOperationsCount;
                BigSrv3EventSink.OnEventScenarioRunning                     += BigSrv3EventSink_OnEventScenarioRunning;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removing with newly built delegates works because delegate equality compares target and
        /// method, so each line must name the same handler as its line in
        /// AttachBigSrv3EventSinkEvents.
        /// </summary>
        private void DetachBigSrv3EventSinkEvents()
        {
            try
            {
                BigSrv3EventSink.OnEventMasterGatewayConnection             -= new BIG.Shared.Classes.EventMasterGatewayConnectionDelegate(BigSrv3EventSink_OnEventMasterGatewayConnection);
                BigSrv3EventSink.OnEventTreePopulated                       -= new BIG.Shared.Classes.EventTreePopulatedDelegate(BigSrv3EventSink_OnEventTreePopulated);
                BigSrv3EventSink.OnEventTreePopulating                      -= new BIG.Shared.Classes.EventTreePopulatingDelegate(BigSrv3EventSink_OnEventTreePopulating);
                BigSrv3EventSink.OnEventAddressUpdated                      -= new BIG.Shared.Classes.EventAddressUpdatedDelegate(BigSrv3EventSink_OnEventAddressUpdated);
                BigSrv3EventSink.OnEventOperationResult                     -= new BIG.Shared.Classes.EventOperationResultDelegate(BigSrv3EventSink_OnEventOperationResult);
                BigSrv3EventSink.OnEventAddressRead                         -= new BIG.Shared.Classes.EventAddressReadDelegate(BigSrv3EventSink_OnEventAddressRead);
                BigSrv3EventSink.OnEventError                               -= new BIG.Shared.Classes.EventErrorDelegate(BigSrv3EventSink_OnEventError);
                BigSrv3EventSink.OnEventReservedAddressUpdated              -= new BIG.Shared.Classes.EventReservedAddressUpdatedDelegate(BigSrv3EventSink_OnEventReservedAddressUpdated);
                BigSrv3EventSink.OnEventWelbeRiaClientListUpdated          -= new BIG.Shared.Classes.EventWelbeRiaClientListUpdatedDelegate(BigSrv3EventSink_OnEventWelbeRiaClientListUpdated);
                BigSrv3EventSink.OnEventGatewayInfo                         -= BigSrv3EventSink_OnEventGatewayInfo;
                BigSrv3EventSink.OnEventRequestedOperationsCount            -= BigSrv3EventSink_OnEventRequestedOperationsCount;
                BigSrv3EventSink.OnEventScenarioRunning                     -= BigSrv3EventSink_OnEventScenarioRunning;

            }
            catch
            {
            }
        }

        /// <summary>
        /// Reacts to a change in the master gateway connection. Connecting loads the tree and
        /// scenarios; disconnecting updates the status icons and, for a spontaneous event, waits
        /// and then reports the loss to the user.
        /// </summary>
        public void BigSrv3EventSink_OnEventMasterGatewayConnection(bool SpontaneousEmission)
        {
            if(Globals.BIGSrv3 != null)
            {
                try
                {
                    // per evitare problemi in rari casi di inadeguata velocità di reazione di BIGServer ad un cambio di osPlugInsEnabled, 
                    // uso la Globals.BIGSrv3.MasterGatewayConnected anzichè SpontaneousEmission:
                    if(Globals.BIGSrv3.MasterGatewayConnected)
                    {
                        // _masterGatewayConnected keeps a copy of the connection state for the
                        // rest of the form.
                        _masterGatewayConnected = true;

                        Globals.BigLogger.Log(99, "Connected to Master");

                        if(pctMasterGatewayStatus != null)
                        {
                            SetMasterGatewayStatus(true);
                        }
                        else
                        {
                            Globals.BigLogger.Log(99, "____________ pctMasterGatewayStatus is NULL!!!");
                        }

                        // While a restore is in progress, only the flag and the status icon are
                        // updated and nothing is reloaded.
                        if(!restoreInProgress)
                        {
                            Globals.BigLogger.Log(99, "Send request to Master: INFOCODE_LOCAL_PC_NAME");
                            long lastOperationTicks;
                            Globals.BIGSrv3.GetInfoFromGateway((int)BIGServer3.InfoCodesRequest.INFOCODE_LOCAL_PC_NAME, Guid.Empty.ToString(), out lastOperationTicks);

                            ChangeFormMessage(MultiLang.ml.ml_string(1133, "Caricamento dati..."));
                            // DoEvents pumps the message loop so the waiting message is painted
                            // before the slow loading below.
                            Application.DoEvents();

                            ClearSupervisione();

                            // The tree is populated only when it is missing or not yet populated;
                            // completion arrives later through OnEventTreePopulated.
                            if(Globals.BIGSrv3.UserLoggedTree == null || !Globals.BIGSrv3.UserLoggedTree.Populated)
                                Globals.BIGSrv3.PopulateTree(true, false);

                            Globals.BIGSrv3.PopulateScenarios();

                            if(Globals.IgnoreBIGServer3CryptoError)
                            {
                                // A successful connection clears the flag set by the disconnection
                                // branch, so the next disconnection gets the full handling again.
                                Globals.IgnoreBIGServer3CryptoError = false;
                            }

                            Application.DoEvents();
                        }
                    }
                    else
                    {
                        _masterGatewayConnected = false;

                        if(!restoreInProgress)
                        {
                            // The first disconnection outside a restore takes this branch; the
                            // flag set at the end sends later ones to the else branch until a
                            // connection clears it.
                            if(!Globals.IgnoreBIGServer3CryptoError)
                            {
                                if(pctMasterGatewayStatus != null)
                                {
                                    SetMasterGatewayStatus(false);
                                }
                                else
                                {
                                    Globals.BigLogger.Log(99, "____________ pctMasterGatewayStatus is NULL!!!");
                                }

                                if(SpontaneousEmission)
                                {
                                    Globals.BigLogger?.LogAlways("Wait 4 seconds than show disconnected to MasterGateway message (if is still not connected)", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
                                    // Sleep blocks the calling thread for the whole interval
                                    // before the state is checked again.
                                    System.Threading.Thread.Sleep(10000);  //viene usato per dare il tempo a BIGServer3 di provare una ri-connessione prima di segnalare il problema all'utente con un messaggio bloccante
                                    // If the gateway reconnected during the wait, nothing is
                                    // shown; otherwise the waiting form is closed and the menus
                                    // are reduced to log out.
                                    if(!Globals.BIGSrv3.MasterGatewayConnected)
                                    {
                                        if(Globals.frmMessageWaiting != null && Globals.frmMessageWaiting.Visible)
                                        {
                                            CloseFormWaiting();
                                        }
                                        // _stopMasterGatewayDisconnectionError lets the blocking
                                        // error dialog be skipped while the menu and panel changes
                                        // still apply.
                                        if(!_stopMasterGatewayDisconnectionError)
                                        {
                                            MasterGatewayDisconnectionError();
                                        }
                                        OnlyLogOutMenu();
                                        pnClearLeft.Visible = true;
                                    }
                                }
                            }
                            else
                            {
                                // Repeated disconnections only set the gateway, KNX and WCS
                                // service indicators to disconnected and clear the status text,
                                // without any dialog.
                                if(pctMasterGatewayStatus != null)
                                {
                                    SetMasterGatewayStatus(false);
                                }
                                // The icon is loaded from the Icons folder under the application
                                // start path; a missing file throws and is logged by the catch
                                // below.
                                SetFalconGatewayStatus(Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\SB_KNX_disconnected.png")), 28);
                                SetTextStatus("");

                                // firstFalconGatewayStatusEventReceived is set here, so code that
                                // checks it treats the KNX gateway status as already reported.
                                firstFalconGatewayStatusEventReceived = true;

                                SetWCSServiceStatus(false);
                            }
                            // Set after either branch, so the branch above runs once per
                            // disconnection episode.
                            Globals.IgnoreBIGServer3CryptoError = true;
                        }
                    }
                }
                catch (Exception connToMasterEventExc)
                {
                    Globals.BigLogger?.LogException(connToMasterEventExc);
                    // After a failure, the waiting form and client panel are closed only if the
                    // waiting form is visible.
                    if(Globals.frmMessageWaiting != null && Globals.frmMessageWaiting.Visible)
                    {
                        CloseFormWaiting();
                        CloseClientPanel();
                    }
                }
            }
        }

        /// <summary>
        /// Ends the loading phase that OnEventMasterGatewayConnection starts with PopulateTree.
        /// </summary>
        private void BigSrv3EventSink_OnEventTreePopulated(BIGServer3.TreeKind Kind)
        {
            if(Globals.BIGSrv3 != null)
            {
                try
                {
                    Globals.BigLogger.Log(99, "Tree Populated Ok - Kind " + Kind.ToString());

                    // Menus, the client panel and the ribbon are enabled here, after the tree
                    // exists.
                    ActiveAllMenu();

                    ShowClientPanel();
                    CloseFormWaiting();
                    CloseClientPanel();

                    ribbon.Enabled = true;

                    // Globals.CanElapsTimer is set only now, so code that checks it does not run
                    // timer work before the tree is loaded.
                    Globals.CanElapsTimer = true;
                    MaxRoomAcceptedWarning();

                }
                catch (Exception eTreePopulatedEventExc)
                {
                    Globals.BigLogger?.LogException(eTreePopulatedEventExc);
                }
            }
        }

        private void BigSrv3EventSink_OnEventTreePopulating(BIGServer3.TreeKind Kind, string CurrentNodeName)
        {
            try
            {
                // Progress text is updated only while the waiting form is open; otherwise only
                // DoEvents runs.
                if(Globals.frmMessageWaiting != null && Globals.frmMessageWaiting.Visible)
                {
                    // The language is tested by substring on the lowercased code, in this order,
                    // and the first match wins. Only the "en" branch uses English text, and a
                    // language matching no branch leaves the message unchanged.
                    if(Globals.CurrentUserLogged.DefaultLanguage.ToLower().Contains("de"))
                    {
                        ChangeFormMessage("Caricamento " + CurrentNodeName);
                    }
                    else if(Globals.CurrentUserLogged.DefaultLanguage.ToLower().Contains("en"))
                    {
                        ChangeFormMessage("Loading " + CurrentNodeName);
                    }
                    else if(Globals.CurrentUserLogged.DefaultLanguage.ToLower().Contains("es"))
                    {
                        ChangeFormMessage("Caricamento " + CurrentNodeName);
                    }
                    else if(Globals.CurrentUserLogged.DefaultLanguage.ToLower().Contains("fr"))
                    {
                        ChangeFormMessage("Caricamento " + CurrentNodeName);
                    }
                    else if(Globals.CurrentUserLogged.DefaultLanguage.ToLower().Contains("it"))
                    {
                        ChangeFormMessage("Caricamento " + CurrentNodeName);
                    }
                }

                // Pumps the message loop on each node event so the form stays responsive during
                // tree population.
                Application.DoEvents();
            }
            catch (Exception tlpEventExc)
            {
                Globals.BigLogger?.LogException(tlpEventExc);
            }
        }
    }
}
