/*
 * Handles the supervision detail view, the scenario tiles and the address lists behind a
 * room-detail view, all within the main form. Room loading always goes through
 * LoadAddressesClassForRoomDetail, for one room or a suite. It first resets every _roomDetail*
 * list to null with ClearAddressesClassForRoomDetail, then calls GetAddressesClassForRoomDetails
 * once per room, which in turn calls LoadHolderNFCRFIDAccessAddresses for the relay lists. Every
 * loaded address is also registered with
 * Globals.DataChangeEventsDispatcherRoomDetailsGeneralStatus, so those lists and that dispatcher
 * are the state shared by these methods. LoadScenarios builds the clickable scenario tiles that
 * Scenario_Click handles, and the popup handlers allow menus only while the form designer is
 * active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BIG;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using BIG.Static;
using BIG.Static.Enum;
using DevExpress.Skins;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraScheduler;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.StyleFormatConditions;
using Greatis.FormDesigner;
using MLRuntime;
using WCS;
using Melveto.WCSComponents;

namespace Melveto.WCS.Package
{
    public partial class MainForm : RibbonForm
    {
        #region VIEW START
        /// <summary>
        /// Resets the detail area to an empty supervision view: design mode goes off, the button
        /// captions are set, and the zone and event groups are collapsed. Any exception is logged
        /// and not rethrown, so a failure partway leaves the earlier steps applied.
        /// </summary>
        private void OpenSupervisionView()
        {
            try
            {
                designer1.Active = false;

                btnGoToTemplate.Text = ConstantsTranslatable.BtnGoToTemplateText; 
                btnRemoveFromTemplate.Text = ConstantsTranslatable.BtnRemoveFromTemplateText;
                btnMoveStateboxes.Text = ConstantsTranslatable.BtnMoveSaveTextMove;
                btnSelectFunctions.Text = ConstantsTranslatable.BtnSelectFunctionTextSelect;
                btnCancelSupervisionChanges.Text = MultiLang.ml.ml_string(75, "Annulla"); 

                // Removing the background image and every child control leaves an empty container
                // for the next view to fill.
                scrlcVistaDettaglioCamera.BackgroundImage = null;
                scrlcVistaDettaglioCamera.Controls.Clear();

                grpGestioneZone.Visible = false;

                // Each group is shrunk to the height of its header button, which hides its body
                // and keeps the button itself visible.
                grpbtnGestioneZone.Size = new Size(grpbtnGestioneZone.Width, btnGestioneZone.Height);
                grpListaEventi.Size = new Size(grpListaEventi.Width, btnListaEventi.Height);

                btnDettaglioZona.Visible = true;
                btnDettaglioZona.Checked = true;

                // With zero or one entry there is no other view to move to, so both navigation
                // buttons are disabled.
                btnPrevView.Enabled = _listIndexSupervisioni.Count > 1;
                btnNextView.Enabled = _listIndexSupervisioni.Count > 1;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        /// <summary>
        /// Form-designer filter that allows every component except a CheckEdit or a DesignerFrame.
        /// A null component makes GetType throw; that exception is logged and the method returns
        /// false.
        /// </summary>
        private bool designer1_AllowDesign(IComponent component)
        {
            bool allow = false;

            try
            {
                // The check compares full type-name strings, not types, so a class derived from
                // CheckEdit has a different name and is allowed.
                if (component.GetType().ToString() != "DevExpress.XtraEditors.CheckEdit" && component.GetType().ToString() != "System.Windows.Forms.Design.DesignerFrame")
                {
                    allow = true;
                }
            }
            catch (Exception e)
            {
                Globals.BigLogger?.LogException(e);
            }

            return allow;
        }

        /// <summary>
        /// Click handler that LoadScenarios attaches to each scenario tile. The sender is cast to
        /// AnalyticDevice_Scenario, so any other sender throws and the exception is only logged.
        /// </summary>
        private void Scenario_Click(object sender, EventArgs e)
        {
            try
            {
                // Users allowed to use ScenarioActivation get the ActiveScenario dialog for the
                // clicked tile's id and name. Everyone else gets the AccessDenied form.
                if (Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ScenarioActivation))
                {
                    Melveto.WCS.Package.AnalyticDevice.AnalyticDevice_Scenario analyticDevice_Scenario = (Melveto.WCS.Package.AnalyticDevice.AnalyticDevice_Scenario)sender;
                    ActiveScenario frmActiveScenario = new ActiveScenario(analyticDevice_Scenario.ScenarioID, analyticDevice_Scenario.ScenarioName);
                    // ShowDialog blocks until the user closes the dialog. A form shown modally is
                    // not disposed on close, which is why Dispose is called explicitly afterwards.
                    frmActiveScenario.ShowDialog();
                    frmActiveScenario.Close();

                    frmActiveScenario.Dispose();
                }
                else
                {
                    CheckInOut frmCheckInOut = new CheckInOut(CheckInOutDefaultFormType.AccessDenied, "");
                    frmCheckInOut.ShowDialog();
                    frmCheckInOut.Close();

                    frmCheckInOut.Dispose();
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Fills the room-detail address lists for one environment and registers each address with
        /// the general-status dispatcher under the key "InstanceGUID_Address". The lists are
        /// created only when null, so repeated calls append to them. This is what
        /// lets a suite gather addresses from several rooms, and it is why callers clear the lists
        /// first.
        /// </summary>
        private void GetAddressesClassForRoomDetails(BIGEnvironmentDB CurrentEnvironment)
        {
            List<BIGCustomInterfaceAddress> currentAddresses = null;
            // The eight property keys queried for this environment, in this order: seven access
            // types followed by energy.
            List<string> AccessTypeKeys = new List<string>() {"HolderPID_AccessType1",  "HolderPID_AccessType2", "HolderPID_AccessType3", 
                                                              "HolderPID_AccessType4" , "HolderPID_AccessType5" , "HolderPID_AccessType6" , 
                                                              "HolderPID_AccessType7" ,"HolderPID_Energy"};
            // A single delegate instance is reused for every registration below, so changes on any
            // of these addresses go to RefreshBUSStatusOfRoomDetail.
            RefreshDelegate al = RefreshBUSStatusOfRoomDetail;

            Globals.frmMessageWaiting.ChangeFormMessage("Caricamento " + CurrentEnvironment.EnvironmentDescription);
            Globals.frmMessageWaiting.ChangeFormMessage("Caricamento " + CurrentEnvironment.EnvironmentDescription + " - AccessType ...");
            // DoEvents pumps pending window messages, so the waiting form can repaint its text
            // before the blocking queries run.
            Application.DoEvents();

            for (int i = 0; i < AccessTypeKeys.Count; i++)
            {
                // A batch is used only when the query succeeds and returns at least one address. A
                // failed or empty query skips both the list append and the dispatcher registration
                // for that key.
                if (Globals.BigQuery.GetWCSAddressesByPropertyIdentification(AccessTypeKeys[i], -1, CurrentEnvironment.ID, out currentAddresses) && currentAddresses.Count > 0)
                {
                    // The branch is chosen by the MelvetoProperty of the first returned address,
                    // not by AccessTypeKeys[i]. All addresses in the batch go to that one list.
                    switch (currentAddresses[0].MelvetoProperty)
                    {
                        // Each case creates its list on first use and then appends to it. For
                        // example, a two-room suite in which each room returns 3 AccessType1
                        // addresses ends with 6 entries in _roomDetailScenario1.
                        case "HolderPID_AccessType1":
                            if (_roomDetailScenario1 == null)
                            { _roomDetailScenario1 = new List<BIGCustomInterfaceAddress>(); }

                            for (int a = 0; a < currentAddresses.Count; a++)
                            { _roomDetailScenario1.Add(currentAddresses[a]); } 
                            break;
                        case "HolderPID_AccessType2":
                            if (_roomDetailScenario2 == null)
                            { _roomDetailScenario2 = new List<BIGCustomInterfaceAddress>(); }

                            for (int a = 0; a < currentAddresses.Count; a++)
                            { _roomDetailScenario2.Add(currentAddresses[a]); }
                            break;
                        case "HolderPID_AccessType3":
                            if (_roomDetailScenario3 == null)
                            { _roomDetailScenario3 = new List<BIGCustomInterfaceAddress>(); }

                            for (int a = 0; a < currentAddresses.Count; a++)
                            { _roomDetailScenario3.Add(currentAddresses[a]); }
                            break;
                        case "HolderPID_AccessType4":
                            if (_roomDetailScenario4 == null)
                            { _roomDetailScenario4 = new List<BIGCustomInterfaceAddress>(); }

                            for (int a = 0; a < currentAddresses.Count; a++)
                            { _roomDetailScenario4.Add(currentAddresses[a]); }
                            break;
                        case "HolderPID_AccessType5":
                            if (_roomDetailScenario5 == null)
                            { _roomDetailScenario5 = new List<BIGCustomInterfaceAddress>(); }

                            for (int a = 0; a < currentAddresses.Count; a++)
                            { _roomDetailScenario5.Add(currentAddresses[a]); }
                            break;
                        case "HolderPID_AccessType6":
                            if (_roomDetailScenario6 == null)
                            { _roomDetailScenario6 = new List<BIGCustomInterfaceAddress>(); }

                            for (int a = 0; a < currentAddresses.Count; a++)
                            { _roomDetailScenario6.Add(currentAddresses[a]); }
                            break;
                        case "HolderPID_AccessType7":
                            if (_roomDetailScenario7 == null)
                            { _roomDetailScenario7 = new List<BIGCustomInterfaceAddress>(); }

                            for (int a = 0; a < currentAddresses.Count; a++)
                            { _roomDetailScenario7.Add(currentAddresses[a]); }
                            break;
                        // The energy key fills _roomDetailEnergyEnabled instead of a scenario
                        // list. A MelvetoProperty that matches no case appends to no list at all.
                        case "HolderPID_Energy":
                            if (_roomDetailEnergyEnabled == null)
                            { _roomDetailEnergyEnabled = new List<BIGCustomInterfaceAddress>(); }

                            for (int a = 0; a < currentAddresses.Count; a++)
                            { _roomDetailEnergyEnabled.Add(currentAddresses[a]); }
                            break;
                    }

                    // Registration runs for every address in the batch, whether or not a case
                    // matched. The key joins the instance GUID and the address with an underscore:
                    // GUID g and address a give "g_a".
                    for (int a = 0; a < currentAddresses.Count; a++)
                    {
                        Globals.DataChangeEventsDispatcherRoomDetailsGeneralStatus.Add(currentAddresses[a].InstanceGUID + "_" + currentAddresses[a].Address, al);
                    }
                }
            }

            // The relay lists are loaded between the access-type batches and do-not-disturb. The
            // method's false return is not checked here.
            LoadHolderNFCRFIDAccessAddresses(CurrentEnvironment);

            // This list is created only when null, so repeated calls append to it.
            if (_roomDetailDoNotDisturb == null)
            { _roomDetailDoNotDisturb = new List<BIGCustomInterfaceAddress>(); }
            // Unlike the access-type loop, there is no count check and no switch here: on success,
            // every returned address is appended and registered with the same delegate. If the
            // query fails, the list still exists but gains nothing from this room.
            if (Globals.BigQuery.GetWCSAddressesByPropertyIdentification("DoNotDisturb", -1, CurrentEnvironment.ID, out currentAddresses))
            {
                for (int a = 0; a < currentAddresses.Count; a++)
                {
                    _roomDetailDoNotDisturb.Add(currentAddresses[a]);

                    // SETUP TableEventManager belt_DoNotDisturb
                    Globals.DataChangeEventsDispatcherRoomDetailsGeneralStatus.Add(currentAddresses[a].InstanceGUID + "_" + currentAddresses[a].Address, al);
                }
            }
        }

        /// <summary>
        /// Appends to two parallel relay lists one slot per DeviceAccessAddresses entry, creating
        /// the lists when null, so the rooms of a suite gather into them.
        /// AccessCode feeds relay 1 and GuestData feeds relay 2. Returns false only when an
        /// exception was logged. It returns true when the environment has no entries, and in that
        /// case the relay lists are left untouched.
        /// </summary>
        protected bool LoadHolderNFCRFIDAccessAddresses(BIGEnvironmentDB Environment)
        {
            try
            {
                // A null result and an empty list are handled the same way: nothing is added, and
                // the relay fields stay as they were.
                List<DeviceAccessAddresses> EnvironmentAccessAddresses = Globals.GetDeviceAccessAddressesByIDEnvironment(Environment.ID);

                if (EnvironmentAccessAddresses != null && EnvironmentAccessAddresses.Count > 0)
                {
                    if (_roomDetailStandAloneHolder_rele1 == null)
                    { _roomDetailStandAloneHolder_rele1 = new List<BIGCustomInterfaceAddress>(); }
                    if (_roomDetailStandAloneHolder_rele2 == null)
                    { _roomDetailStandAloneHolder_rele2 = new List<BIGCustomInterfaceAddress>(); }

                    for (int i = 0; i < EnvironmentAccessAddresses.Count; i++)
                    {
                        // An empty code still adds a null slot, so the two relay lists stay
                        // aligned slot by slot.
                        if (EnvironmentAccessAddresses[i].AccessCode != "")
                        {
                            // The access code is turned into an address object through
                            // Address2Address, using the environment's instance GUID and the
                            // logged user's culture code.
                            _roomDetailStandAloneHolder_rele1.Add(Globals.BigQuery.Address2Address(Environment.InstanceGUID, EnvironmentAccessAddresses[i].AccessCode, Globals.BIGSrv3.CurrentUserLogged.UserCultureCode));
                            // Here the form itself is registered, not the refresh delegate used in
                            // GetAddressesClassForRoomDetails. The key is the instance GUID, an
                            // underscore and the raw code string.
                            Globals.DataChangeEventsDispatcherRoomDetailsGeneralStatus.Add(Environment.InstanceGUID + "_" + EnvironmentAccessAddresses[i].AccessCode, this);
                        }
                        else
                        {
                            _roomDetailStandAloneHolder_rele1.Add(null);
                        }

                        // GuestData follows the same pattern for relay 2. For example, entries
                        // (code x, no guest data) and (no code, guest data y) give rele1 =
                        // [addr(x), null] and rele2 = [null, addr(y)].
                        if (EnvironmentAccessAddresses[i].GuestData != "")
                        {
                            _roomDetailStandAloneHolder_rele2.Add(Globals.BigQuery.Address2Address(Environment.InstanceGUID, EnvironmentAccessAddresses[i].GuestData, Globals.BIGSrv3.CurrentUserLogged.UserCultureCode));
                            Globals.DataChangeEventsDispatcherRoomDetailsGeneralStatus.Add(Environment.InstanceGUID + "_" + EnvironmentAccessAddresses[i].GuestData, this);
                        }
                        else
                        {
                            _roomDetailStandAloneHolder_rele2.Add(null);
                        }
                    }

                    // The returned entry list is emptied once used. The relay lists hold the
                    // address objects built from the entries, not the entries themselves.
                    EnvironmentAccessAddresses.Clear();
                }
                EnvironmentAccessAddresses = null;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);

                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Single-room load. Clearing first matters because the fill step only creates lists when
        /// they are null and otherwise appends, so skipping the clear would mix the previous room's
        /// addresses with this one.
        /// </summary>
        private void LoadAddressesClassForRoomDetail(BIGEnvironmentDB CurrentEnvironment)
        {
            try
            {
                ClearAddressesClassForRoomDetail();
                GetAddressesClassForRoomDetails(CurrentEnvironment);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        /// <summary>
        /// Suite load: one clear, then each room appended in RoomSuite order, so every list holds
        /// the whole suite. An empty suite leaves all lists null. An exception in one room stops
        /// the later rooms, and the lists keep what the earlier rooms added.
        /// </summary>
        private void LoadAddressesClassForRoomDetail(List<BIGEnvironmentDB> RoomSuite)
        {
            try
            {
                ClearAddressesClassForRoomDetail();
                for (int i = 0; i < RoomSuite.Count; i++)
                {
                    GetAddressesClassForRoomDetails(RoomSuite[i]);
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        /// <summary>
        /// Resets all eleven room-detail lists: do-not-disturb, seven scenarios, energy and the two
        /// relays. Each slot is set to null, the list is cleared and the field is set to null, so
        /// the next fill recreates every list from scratch.
        /// </summary>
        private void ClearAddressesClassForRoomDetail()
        {
            try
            {
                // DO NOT DISTURB 
                if (_roomDetailDoNotDisturb != null)
                {
                    for (int i = 0; i < _roomDetailDoNotDisturb.Count; i++)
                    {
                        _roomDetailDoNotDisturb[i] = null;
                    }
                    _roomDetailDoNotDisturb.Clear();
                }
                // The field is set to null even when it was already null, so after this method
                // every list field is null. Readers must therefore handle null until the next
                // fill.
                _roomDetailDoNotDisturb = null;

                // ACCESSTYPE1
                if (_roomDetailScenario1 != null)
                {
                    for (int i = 0; i < _roomDetailScenario1.Count; i++)
                    {
                        _roomDetailScenario1[i] = null;
                    }
                    _roomDetailScenario1.Clear();
                }
                _roomDetailScenario1 = null;

                // ACCESSTYPE2
                if (_roomDetailScenario2 != null)
                {
                    for (int i = 0; i < _roomDetailScenario2.Count; i++)
                    {
                        _roomDetailScenario2[i] = null;
                    }
                    _roomDetailScenario2.Clear();
                }
                _roomDetailScenario2 = null;

                // ACCESSTYPE3
                if (_roomDetailScenario3 != null)
                {
                    for (int i = 0; i < _roomDetailScenario3.Count; i++)
                    {
                        _roomDetailScenario3[i] = null;
                    }
                    _roomDetailScenario3.Clear();
                }
                _roomDetailScenario3 = null;

                // ACCESSTYPE4
                if (_roomDetailScenario4 != null)
                {
                    for (int i = 0; i < _roomDetailScenario4.Count; i++)
                    {
                        _roomDetailScenario4[i] = null;
                    }
                    _roomDetailScenario4.Clear();
                }
                _roomDetailScenario4 = null;

                // ACCESSTYPE5
                if (_roomDetailScenario5 != null)
                {
                    for (int i = 0; i < _roomDetailScenario5.Count; i++)
                    {
                        _roomDetailScenario5[i] = null;
                    }
                    _roomDetailScenario5.Clear();
                }
                _roomDetailScenario5 = null;

                // ACCESSTYPE6
                if (_roomDetailScenario6 != null)
                {
                    for (int i = 0; i < _roomDetailScenario6.Count; i++)
                    {
                        _roomDetailScenario6[i] = null;
                    }
                    _roomDetailScenario6.Clear();
                }
                _roomDetailScenario6 = null;

                // ACCESSTYPE7
                if (_roomDetailScenario7 != null)
                {
                    for (int i = 0; i < _roomDetailScenario7.Count; i++)
                    {
                        _roomDetailScenario7[i] = null;
                    }
                    _roomDetailScenario7.Clear();
                }
                _roomDetailScenario7 = null;

                // ENERGY
                if (_roomDetailEnergyEnabled != null)
                {
                    for (int i = 0; i < _roomDetailEnergyEnabled.Count; i++)
                    {
                        _roomDetailEnergyEnabled[i] = null;
                    }
                    _roomDetailEnergyEnabled.Clear();
                }
                _roomDetailEnergyEnabled = null;

                // ACCESS HOLDER NFC RFID DEVICE
                if (_roomDetailStandAloneHolder_rele1 != null)
                {
                    for (int i = 0; i < _roomDetailStandAloneHolder_rele1.Count; i++)
                    {
                        _roomDetailStandAloneHolder_rele1[i] = null;
                    }
                    _roomDetailStandAloneHolder_rele1.Clear();
                }
                _roomDetailStandAloneHolder_rele1 = null;
                if (_roomDetailStandAloneHolder_rele2 != null)
                {
                    for (int i = 0; i < _roomDetailStandAloneHolder_rele2.Count; i++)
                    {
                        _roomDetailStandAloneHolder_rele2[i] = null;
                    }
                    _roomDetailStandAloneHolder_rele2.Clear();
                }
                _roomDetailStandAloneHolder_rele2 = null;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Owner-draw handler for the state-box tooltip. Text that is exactly one space gets a fill
        /// of RGB 254,195,107; any other text gets the system active-caption color. The text is
        /// drawn centered on one line in Tahoma 9.
        /// </summary>
        private void TooltipStateBoxFunction_Draw(object sender, DrawToolTipEventArgs e)
        {
            if (e.ToolTipText == " ")
            {
                e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(254, 195, 107)), e.Bounds);
            }
            else
            {
                e.Graphics.FillRectangle(SystemBrushes.ActiveCaption, e.Bounds);
            }

            // The border is drawn after the background fill so the fill does not paint over it.
            e.DrawBorder();
            using (StringFormat stringFormat = new StringFormat())
            {
                stringFormat.Alignment = StringAlignment.Center;
                stringFormat.LineAlignment = StringAlignment.Center;
                // With HotkeyPrefix.None, an ampersand in the text is drawn as a literal character
                // instead of underlining the next letter.
                stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
                // NoWrap keeps the text on a single line inside the tooltip bounds instead of
                // breaking it across lines.
                stringFormat.FormatFlags = StringFormatFlags.NoWrap;
                using (Font font = new Font("Tahoma", 9))
                {
                    e.Graphics.DrawString(e.ToolTipText, font, SystemBrushes.ActiveCaptionText, e.Bounds, stringFormat);
                }
            }
        }

        #endregion

        #region GROUP AREA EVENT HANDLER

        /// <summary>
        /// Returns the remembered expanded state for a group matched by both kind and name, taking
        /// the first match in Globals.GroupAreaStates. A group with no stored entry defaults to
        /// expanded; for example, kind 2 with a name that was never stored returns true.
        /// </summary>
        private bool GetGroupAreaExpanded(int Kind, string Groupname)
        {
            bool expanded = true;

            int index = Globals.GroupAreaStates.FindIndex(
                            delegate (GroupAreaState area)
                            {
                                return area.GroupKind == Kind && area.Groupname == Groupname;
                            }
                        );

            if (index > -1)
            {
                expanded = Globals.GroupAreaStates[index].GroupExpanded;
            }

            return expanded;
        }

        #endregion

        #region EVENT HANDLER

        /// <summary>
        /// Repaints the detail container after the properties popup closes, so the area the menu
        /// covered is redrawn.
        /// </summary>
        private void ppmGenericAnalyticDeviceProperties_CloseUp(object sender, EventArgs e)
        {
            try
            {
                scrlcVistaDettaglioCamera.Refresh();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        /// <summary>
        /// The properties popup opens only in design mode; otherwise it is cancelled before it is
        /// shown.
        /// </summary>
        private void ppmGenericAnalyticDeviceProperties_BeforePopup(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (!designer1.Active)
                {
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        /// <summary>
        /// The new-device popup uses the same rule: it is cancelled unless the designer is active.
        /// </summary>
        private void ppmNewGenericAnalyticDevice_BeforePopup(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (!designer1.Active)
                {
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Rebuilds the scenario tiles: the container is emptied, the server's scenarios are
        /// repopulated, and the scenario list is queried. Tiles 220 pixels wide are then placed in
        /// rows 71 pixels apart, in list order or reversed depending on btnSortAscending.
        /// </summary>
        private void LoadScenarios(int GeneralWidth)
        {
            scrlcGestioneZone.Controls.Clear();

            int Top, Left;

            Top = 0;
            Left = 0;

            Globals.BIGSrv3.PopulateScenarios();
            // The old dispatcher is cleared before it is replaced, so any code still holding the
            // old Hashtable sees it empty; afterwards the global points to a new, empty table.
            Globals.ScenarioRunningEventsDispatcher?.Clear();
            Globals.ScenarioRunningEventsDispatcher = null;
            Globals.ScenarioRunningEventsDispatcher = new Hashtable();

            Exception e;
            List<BIGScenarioDB> tmpScenario;
            // If the query fails, the container stays empty and the exception returned through e
            // is not used.
            if (Globals.BigQuery.GetScenariosByWhereClause("", out tmpScenario, out e))
            {
                if (btnSortAscending.Checked)
                {
                    for (int i = 0; i < tmpScenario.Count; i++)
                    {
                        // A tile stays on the current row only if its right edge falls strictly
                        // below GeneralWidth. With a width of 700, tiles go at Left 0, 220 and
                        // 440; the fourth sees 660 + 220 = 880, so it wraps to Left 0, Top 71.
                        // With a width of 220 or less, even the first tile wraps, leaving row 0
                        // empty.
                        if (Left + 220 < GeneralWidth)
                        {
                            // The tile is created with its container and position and is not kept
                            // in a field; only its Click event is wired. A Running value above
                            // zero is passed as the tile's running flag.
                            new Melveto.WCS.Package.AnalyticDevice.AnalyticDevice_Scenario(tmpScenario[i].ID, tmpScenario[i].Name, scrlcGestioneZone,
                                                                                         new Point(Left, Top), tmpScenario[i].Running > 0).Click += Scenario_Click;
                        }
                        else
                        {
                            Left = 0;
                            Top += 71;

                            new Melveto.WCS.Package.AnalyticDevice.AnalyticDevice_Scenario(tmpScenario[i].ID, tmpScenario[i].Name, scrlcGestioneZone,
                                                                                         new Point(Left, Top), tmpScenario[i].Running > 0).Click += Scenario_Click;
                        }

                        Left += 220;
                    }
                }
                else
                {
                    // The descending branch uses the same wrap rule, walking the list from the
                    // last scenario to the first.
                    for (int i = tmpScenario.Count - 1; i >= 0; i--)
                    {
                        if (Left + 220 < GeneralWidth)
                        {
                            new Melveto.WCS.Package.AnalyticDevice.AnalyticDevice_Scenario(tmpScenario[i].ID, tmpScenario[i].Name, scrlcGestioneZone,
                                                                                         new Point(Left, Top), tmpScenario[i].Running > 0).Click += Scenario_Click;
                        }
                        else
                        {
                            Left = 0;
                            Top += 71;

                            new Melveto.WCS.Package.AnalyticDevice.AnalyticDevice_Scenario(tmpScenario[i].ID, tmpScenario[i].Name, scrlcGestioneZone,
                                                                                         new Point(Left, Top), tmpScenario[i].Running > 0).Click += Scenario_Click;
                        }

                        Left += 220;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the clicked master zone in the detail area. The sender must be an
        /// AnalyticDevice_MasterZone tile; any other sender throws at the cast and the exception is
        /// only logged.
        /// </summary>
        private void MasterZone_Click(object sender, EventArgs e)
        {
            try
            {
                _currentTypeEnvironment = EnvironmentType.MasterZone;

                designer1.Active = false;

                scrlcVistaDettaglioCamera.BackgroundImage = null;
                scrlcVistaDettaglioCamera.Controls.Clear();

                grpGestioneZone.Visible = false;
                grpbtnGestioneZone.Size = new Size(grpbtnGestioneZone.Width, btnGestioneZone.Height);
                grpListaEventi.Size = new Size(grpListaEventi.Width, btnListaEventi.Height);

                // The container is hidden while the zone loads and shown again at the end. If
                // anything before that point throws, the catch only logs, so the ribbon stays
                // disabled and the container stays hidden.
                scrlcVistaDettaglioCamera.Visible = false;
                grpVistaDettaglioCamera.Visible = true;

                btnDettaglioZona.Visible = true;
                btnDettaglioZona.Checked = true;

                Globals.frmMessageWaiting.DisplayFormShow(MultiLang.ml.ml_string(956, "Caricamento Visualizzazione Selezionata"), ConstantsTranslatable.MessagePleaseWait);
                ribbon.Enabled = false;
                // Pending messages are pumped once with Globals.LoadCaselline set to true and once
                // after it is reset to false, so the waiting form and the disabled ribbon are
                // painted before loading starts.
                Globals.LoadCaselline = true;
                Application.DoEvents();
                Globals.LoadCaselline = false;
                Application.DoEvents();

                btnPrevView.Enabled = _listIndexSupervisioni.Count > 1;
                btnNextView.Enabled = _listIndexSupervisioni.Count > 1;

                btnSelectFunctions.Visible = false;

                BIGMasterZoneDB currentMZ = ((Melveto.WCS.Package.AnalyticDevice.AnalyticDevice_MasterZone)sender).mMasterZone;
                // The current index becomes the position of this master zone's ID in
                // _listIndexSupervisioni, or -1 if that ID is not in the list.
                _currentIndexEnvironmentShown = _listIndexSupervisioni.FindIndex(delegate(int id) { return id == currentMZ.ID; });

                LoadMasterZone(currentMZ);

                CloseFormWaiting();
                ribbon.Enabled = true;
                scrlcVistaDettaglioCamera.Visible = true;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        #endregion
    }
}
