/*
 * Handles three events of the Configuration form: drops onto the trlAmbienti tree, selection
 * changes in trlIndirizziOggetti, and form closing. The drop handler picks its branch from the
 * _dragAddress and _dragDevice flags: an address from trlIndirizziOggetti, a device from
 * trlDispositivi, or, with neither flag set, a suite node selected in trlAmbienti and dropped on a
 * room. Each branch writes the new links to the database and keeps the node lookup dictionaries
 * (_envNodeByIDAddress, _envNodeByIDDevice, _areaNodeByIDMasterFunction and others) in step with
 * the trees. Any drop that changes data sets IsDataUpdated, which closing reads to decide whether
 * to run the long reload and refresh sequence before it releases every dictionary and clears the
 * four trees. Closing is cancelled when the room count exceeds what
 * MainForm.WCSMainForm.MaxRoomAccepted allows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using BIG.Database.Classes;
using BIG.Static;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraNavBar;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

namespace Melveto.WCS.Package
{
    public partial class Configuration : RibbonForm
    {
        /// <summary>
        /// The branch is chosen by the _dragAddress flag, then the _dragDevice flag, and otherwise
        /// falls through to the suite-to-room case; a branch that reaches its end resets its own
        /// flag so that the next drop is not taken for the same kind.
        /// </summary>
        private void trlAmbienti_DragDrop(object sender, DragEventArgs e)
        {

            try
            {
                // Read once per drop from the SETTINGS table row named
                // GenericAnalyticDevice_DetailsShowHeader. It is passed unchanged to every add
                // helper below as the description-as-name argument.
                bool tmpSetDescriptionAsName = BIG.Static.DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "GenericAnalyticDevice_DetailsShowHeader", "VALUE", true, true);
                if (_dragAddress)
                {
                    // Only the first selected address node is dropped, even when several are
                    // selected.
                    TreeListNode tmpNodeToAdd = trlIndirizziOggetti.Selection[0];
                    // The drop coordinates arrive in screen space, so they are converted to the
                    // target tree's client space before hit testing.
                    var hit = ((TreeList)sender).CalcHitInfo(((TreeList)sender).PointToClient(new Point(e.X, e.Y)));
                    if (hit.Node == null)
                    {
                        return;
                    }
                    // Marks the configuration as changed so that FormClosing runs its reload
                    // sequence.
                    IsDataUpdated = true;
                    // A drop on the address-group child node, found by its column text, means the
                    // address belongs to that node's parent environment, so the parent's ID is
                    // used here and in the suite query.
                    if (hit.Node.GetValue(ConstantsTranslatable.ColonnaTreeAmbienti).ToString() == ConstantsTranslatable.GruppoIndirizziInAmbienti)
                    {
                        AddAddressNodeToEnvironmentNode(((BIGEnvironmentDB)hit.Node.ParentNode.Tag).ID, ref tmpNodeToAdd, tmpSetDescriptionAsName, ref _envNodeByIDAddress);
                        var tmpAddress = (BIGAddressDB)tmpNodeToAdd.Tag;
                        // Returns the IDs of every suite that contains the room, joined by '|' and
                        // with the leading separator stripped; for a room in suites 7 and 12 the
                        // text is "7|12" and Split gives {"7","12"}. ISNULL turns the no-suite
                        // case into an empty string.
                        var tmpEnvironmentSuite = Globals.BigQuery.GetScalarRequestValue("SELECT ISNULL(STUFF((SELECT '|' + LTRIM(STR(SUITE_ID)) FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + ((BIGEnvironmentDB)hit.Node.ParentNode.Tag).ID + " FOR XML PATH ('')),1,1,''),'') AS Suites").Split(new char[] { '|' }); ;
                        // Each suite containing the room also gets the address, so it appears at
                        // suite level too.
                        for (var i = 0; i <= tmpEnvironmentSuite.GetUpperBound(0); i++)
                        {
                            // The && short-circuits, so the WCS_STATEBOX count runs only when the
                            // suite has a custom interface. The address is added to the suite only
                            // when no state box on that interface already uses this address
                            // command and instance GUID. Single quotes are doubled to fit inside
                            // the SQL literals.
                            if (Globals.BigQuery.GetScalarRequestValue("SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" + tmpEnvironmentSuite[i]) != "" && Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("SELECT COUNT(ID) FROM WCS_STATEBOX WHERE ADDRESS_COMMAND='" + tmpAddress.Address?.Replace("'", "''") + "' AND INSTANCEGUID='" + tmpAddress.InstanceGUID?.Replace("'", "''") + "' AND ID_CUSTOM_INTERFACE=(SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" + tmpEnvironmentSuite[i] + ")")) == 0 )
                            {
                                AddAddressNodeToEnvironmentNode(Convert.ToInt32(tmpEnvironmentSuite[i]), ref tmpNodeToAdd, tmpSetDescriptionAsName, ref _envNodeByIDAddress);
                            }
                        }
                    }
                    else
                    {
                        // Dropping directly on an environment node adds the address to that
                        // environment itself.
                        if (((BIGAbstractClassDB)hit.Node.Tag).GetType() == typeof(BIGEnvironmentDB))
                        {
                            AddAddressNodeToEnvironmentNode(((BIGEnvironmentDB)hit.Node.Tag).ID, ref tmpNodeToAdd, tmpSetDescriptionAsName, ref _envNodeByIDAddress);
                            var tmpAddress = (BIGAddressDB)tmpNodeToAdd.Tag;
                            var tmpIDEnvironment = 0;
                            // A level 0 node is its own environment, while on deeper nodes the
                            // parent's ID is used for the suite lookup. The address itself was
                            // already added to the node that was hit.
                            if (hit.Node.Level == 0)
                            {
                                tmpIDEnvironment = ((BIGEnvironmentDB)hit.Node.Tag).ID;
                            }
                            else
                            {
                                tmpIDEnvironment = ((BIGEnvironmentDB)hit.Node.ParentNode.Tag).ID;
                            }
                            var tmpEnvironmentSuite = Globals.BigQuery.GetScalarRequestValue("SELECT ISNULL(STUFF((SELECT '|' + LTRIM(STR(SUITE_ID)) FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + tmpIDEnvironment + " FOR XML PATH ('')),1,1,''),'') AS Suites").Split(new char[] { '|' });
                            for (var i = 0; i <= tmpEnvironmentSuite.GetUpperBound(0); i++)
                            {
                                if (Globals.BigQuery.GetScalarRequestValue("SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" + tmpEnvironmentSuite[i]) != "" && Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("SELECT COUNT(ID) FROM WCS_STATEBOX WHERE ADDRESS_COMMAND='" + tmpAddress.Address?.Replace("'", "''") + "' AND INSTANCEGUID='" + tmpAddress.InstanceGUID?.Replace("'", "''") + "' AND ID_CUSTOM_INTERFACE=(SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" + tmpEnvironmentSuite[i] + ")")) == 0)
                                {
                                    AddAddressNodeToEnvironmentNode(Convert.ToInt32(tmpEnvironmentSuite[i]), ref tmpNodeToAdd, tmpSetDescriptionAsName, ref _envNodeByIDAddress);
                                }
                            }
                        }
                        else
                        {
                            // On a master function node the child is built by hand: an empty node
                            // is appended, then it takes its text, state image and tag from the
                            // dragged address.
                            if (((BIGAbstractClassDB)hit.Node.Tag).GetType() == typeof(BIGMasterFunctionDB))
                            {
                                ((TreeList)sender).AppendNode("", hit.Node);
                                hit.Node.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAmbienti, tmpNodeToAdd.GetValue(ConstantsTranslatable.ColonnaTreeIndirizziOggetti));
                                hit.Node.LastNode.StateImageIndex = tmpNodeToAdd.StateImageIndex;
                                hit.Node.LastNode.Tag = tmpNodeToAdd.Tag;
                                // Persists the link between master function and address before the
                                // area tree and the dictionary are updated.
                                new BIGMasterFunctionObjectDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive) { IDMasterFunction = ((BIGMasterFunctionDB)hit.Node.Tag).ID, IDAddress = ((BIGAddressDB)tmpNodeToAdd.Tag).ID }.SaveChanges(Globals.CurrentUserLogged.Username);
                                ConfigurationUtilities.UpdateMasterFunctionManualRelated(trlAree, (BIGMasterFunctionDB)hit.Node.Tag, (BIGAddressDB)tmpNodeToAdd.Tag, ref _areaNodeByIDMasterFunction);
                                // Dictionary.Add throws if this address ID is already mapped; the
                                // outer catch then logs it after the node and database row have
                                // already been created.
                                _envNodeByIDAddress.Add(((BIGAddressDB)tmpNodeToAdd.Tag).ID, hit.Node.LastNode);
                            }
                        }
                    }
                    // Reached only after a hit on a node; the early return above leaves the flag
                    // as it was.
                    _dragAddress = false;
                }
                else
                {
                    if (_dragDevice)
                    {
                        // As with addresses, only the first selected device node is moved.
                        TreeListNode tmpNodeToMove = trlDispositivi.Selection[0];
                        var tmpHit = ((TreeList)sender).CalcHitInfo(((TreeList)sender).PointToClient(new Point(e.X, e.Y)));
                        if (tmpHit.Node == null)
                        {
                            return;
                        }
                        // Devices can go either to an environment or to a master function; drops
                        // on any other node type do nothing but reset the flag.
                        if (((BIGAbstractClassDB)tmpHit.Node.Tag).GetType() == typeof(BIGEnvironmentDB))
                        {
                            IsDataUpdated = true;
                            var tmpEnvironment = (BIGEnvironmentDB)tmpHit.Node.Tag;
                            var tmpIDEnvironment = tmpEnvironment.ID;
                            var tmpDevice = (BIGDeviceDB)tmpNodeToMove.Tag;
                            List<BIGEnvironmentDB> tmpEnvironmentsOfDevice = null;
                            // For a non-group target, when WCSDeviceManager.DeviceIsByMe accepts
                            // the device type and its current environments can be read, the device
                            // is taken out of each non-group environment it is in, both in the
                            // tree and in the database, so the drop moves it rather than adding a
                            // copy. Group environments keep their links.
                            if (!(tmpEnvironment.TypeEnvironment == BIG.Static.Enum.EnvironmentType.Group) && WCSDeviceManager.DeviceIsByMe(tmpDevice.IDMelvetoDevice) && Globals.BigQuery.GetEnvironmentsByIDDevice(tmpDevice.ID, out tmpEnvironmentsOfDevice))
                            {
                                foreach (var tmpEnvToRemove in tmpEnvironmentsOfDevice)
                                {
                                    if (!(tmpEnvToRemove.TypeEnvironment == BIG.Static.Enum.EnvironmentType.Group))
                                    {
                                        RemoveDeviceNodeFromEnvironmentNode(tmpEnvToRemove.ID, tmpDevice.ID, ref _envNodeByIDDevice, ref _envNodeByIDAddress);
                                        BIGEnvironmentDeviceDB tmpEnvironmentDeviceDB = null;
                                        // The link row is deleted only when the lookup finds one.
                                        Globals.BigQuery.GetEnvironmentDeviceByEnvironmentIDAndDeviceID(tmpEnvToRemove.ID, tmpDevice.ID, out tmpEnvironmentDeviceDB);
                                        if (tmpEnvironmentDeviceDB != null)
                                        {
                                            tmpEnvironmentDeviceDB.Delete(Globals.CurrentUserLogged.Username);
                                        }
                                    }
                                }
                            }
                            // A lock of this type with no physical address takes the target room
                            // number as its door ID. For example, NRoom "105" parses to 105, and
                            // if no other door uses 105 the device is saved with PhysicalAddress
                            // "105", gets its addresses created and has its environment nodes
                            // updated. A non-numeric, negative or already used number leaves the
                            // device unchanged, and it is still added below.
                            if (tmpDevice.IDMelvetoDevice == Globals.IDAssaAbloyLock && tmpDevice.PhysicalAddress == "")
                            {
                                var tmpDoorID = 0;
                                if (int.TryParse(tmpEnvironment.NRoom, out tmpDoorID) && tmpDoorID >= 0 && !WCSDeviceManager.AssaAbloy_DoorIDAlreadyPresent(tmpDoorID, 0))
                                {
                                    tmpDevice.PhysicalAddress = tmpDoorID.ToString();
                                    tmpDevice.SaveChanges(Globals.CurrentUserLogged.Username);
                                    tmpNodeToMove.StateImageIndex = 25;
                                    SetDeviceDetailsLayout(tmpDevice);
                                    CreateAssaAbloyAddressesForDevice(tmpDevice);
                                    ConfigurationUtilities.UpdateAllInEnvironments(tmpDevice, ref _envNodeByIDDevice);
                                }
                            }
                            else if (tmpDevice.IDMelvetoDevice == Globals.IDSaltoLock && tmpDevice.PhysicalAddress == "")
                            {
                                var tmpNS32 = 0;
                                if (int.TryParse(tmpEnvironment.NRoom, out tmpNS32) && tmpNS32 >= 0 && !WCSDeviceManager.Salto_DoorExtIDAlreadyPresent(tmpNS32, 0))
                                {
                                    tmpDevice.PhysicalAddress = tmpNS32.ToString();
                                    tmpDevice.SaveChanges(Globals.CurrentUserLogged.Username);
                                    tmpNodeToMove.StateImageIndex = 27;
                                    SetDeviceDetailsLayout(tmpDevice);
                                    CreateSaltoAddressesForDevice(tmpDevice);
                                    ConfigurationUtilities.UpdateAllInEnvironments(tmpDevice, ref _envNodeByIDDevice);
                                }
                            }
                            // The logic refresh request is sent to the server only when the add
                            // helper reports that it added the device node.
                            if (AddDeviceNodeToEnvironmentNode(tmpIDEnvironment, ref tmpNodeToMove, tmpSetDescriptionAsName, ref _envNodeByIDDevice, ref _envNodeByIDAddress))
                            {
                                long tmpMsgID;
                                Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", true.ToString(), 0, "STRING", out tmpMsgID, BIGServer3.Priority.prLow, "srvWCSService");
                            }
                        }
                        else if (((BIGAbstractClassDB)tmpHit.Node.Tag).GetType() == typeof(BIGMasterFunctionDB))
                        {
                            // On a master function node the device is appended as a child and a
                            // master function object row is prepared; its device-type-specific
                            // field is filled before the single save below.
                            var tmpMasterFunction = (BIGMasterFunctionDB)tmpHit.Node.Tag;
                            IsDataUpdated = true;
                            var tmpDevice = (BIGDeviceDB)tmpNodeToMove.Tag;
                            ((TreeList)sender).AppendNode(tmpNodeToMove, tmpHit.Node);
                            tmpHit.Node.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAmbienti, tmpNodeToMove.GetValue(ConstantsTranslatable.ColonnaTreeDispositivi));
                            tmpHit.Node.LastNode.StateImageIndex = tmpNodeToMove.StateImageIndex;
                            tmpHit.Node.LastNode.Tag = tmpNodeToMove.Tag;
                            var tmpMasterFunctionObject = new BIGMasterFunctionObjectDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                            tmpMasterFunctionObject.IDMasterFunction = tmpMasterFunction.ID;
                            tmpMasterFunctionObject.IDDevice = tmpDevice.ID;

                            // Compares against the device focused in trlDispositivi, not the
                            // dragged one; when they match, the neutral zone checkboxes are
                            // disabled.
                            if (((BIGDeviceDB)trlDispositivi.FocusedNode.Tag).ID == tmpDevice.ID)
                            {
                                chkNeutralZoneA.Enabled = false;
                                chkNeutralZoneB.Enabled = false;
                            }
                            // Master function Thermostat
                            if (WCSDeviceManager.DeviceIsABThermostat(tmpDevice.IDMelvetoDevice, true))
                            {
                                // Value computed by WCSDeviceManager from both the master function
                                // and the device. Only the first matching device type in this
                                // chain sets a field.
                                tmpMasterFunctionObject.DoubleThermostat = WCSDeviceManager.GetMasterFunctionThermostatDoubleThermostat(tmpMasterFunction, tmpDevice);
                            }
                            else
                                // Master function DALI gateway
                                if (tmpDevice.IDMelvetoDevice == Globals.IDMelvetoDALIGatewayDevice)
                                {
                                    // The gateway's active channels come back as a bit array and
                                    // are stored as the int BitArraytoInt makes of it.
                                    tmpMasterFunctionObject.DALIGatewayChannel = BIG.Static.Conversion.BitArraytoInt(Globals.BigQuery.GetDALIGatewayActiveChannel(((BIGDeviceDB)tmpNodeToMove.Tag).ID));
                                }
                                else
                                    // Master function DALI 2Fold
                                    if (tmpDevice.IDMelvetoDevice == Globals.IDMelvetoDimmer2Fold)
                                    {
                                        // The 2-fold dimmer's active channels go into the same
                                        // DALIGatewayChannel field as the DALI gateway's.
                                        tmpMasterFunctionObject.DALIGatewayChannel = BIG.Static.Conversion.BitArraytoInt(Globals.BigQuery.GetDimmerActiveChannel(((BIGDeviceDB)tmpNodeToMove.Tag).ID));
                                    }
                                    else if (WCSDeviceManager.DeviceIsBSA(tmpDevice.IDMelvetoDevice, true))
                                    {
                                        // Blind or shutter actuators store their active outputs in
                                        // their own field, converted the same way.
                                        tmpMasterFunctionObject.BlindShutterActuatorOutput = BIG.Static.Conversion.BitArraytoInt(Globals.BigQuery.GetBlindShutterActuatorActiveOutput(((BIGDeviceDB)tmpNodeToMove.Tag).ID));
                                    }
                            // Saved once, after any type-specific field has been set.
                            tmpMasterFunctionObject.SaveChanges(Globals.CurrentUserLogged.Username);

                            // Mirrors the new master function membership into the trlAree tree and
                            // its lookup dictionary.
                            ConfigurationUtilities.UpdateMasterFunctionManualRelated(trlAree, tmpMasterFunction, tmpDevice, ref _areaNodeByIDMasterFunction);
                            
                            // For these thermostat types the radio layout is rebuilt from the node
                            // focused in trlAmbienti, provided that node is a device directly
                            // under a master function; the focused node need not be the one just
                            // dropped.
                            if (WCSDeviceManager.DeviceIsThermostatTemp2(tmpDevice.IDMelvetoDevice) || tmpDevice.IDMelvetoDevice == Globals.IDMelvetoByMeThermostat)
                            {
                                if (((object)trlAmbienti.FocusedNode.Tag).GetType() == typeof(BIGDeviceDB) && ((object)trlAmbienti.FocusedNode.ParentNode.Tag).GetType() == typeof(BIGMasterFunctionDB))
                                {
                                    SetRadioMasterFunctionThermostatLayout(radioMasterFunctionThermostat, (BIGMasterFunctionDB)trlAmbienti.FocusedNode.ParentNode.Tag, (BIGDeviceDB)trlAmbienti.FocusedNode.Tag);
                                }
                            }
                        }
                        // Cleared whether or not the target was a valid node type.
                        _dragDevice = false;
                    }
                    else
                    {
                        // With neither flag set, the drag is taken as a node moved within
                        // trlAmbienti, and only a selected suite environment is handled.
                        if (trlAmbienti.Selection[0].Tag != null && ((object)trlAmbienti.Selection[0].Tag).GetType() == typeof(BIGEnvironmentDB) && ((BIGEnvironmentDB)trlAmbienti.Selection[0].Tag).TypeEnvironment == BIG.Static.Enum.EnvironmentType.Suite)
                        {
                            BIGEnvironmentDB tmpSuite = null;
                            // The suite is reloaded from the database. A suite with working hours
                            // enabled cannot take rooms, and the drop stops after the message.
                            if (Globals.BigQuery.GetEnvironmentByID(((BIGEnvironmentDB)trlAmbienti.Selection[0].Tag).ID, out tmpSuite) && tmpSuite.WorkingHourEnabled)
                            {
                                MessageBox.Show(MultiLang.ml.ml_string(10269, "Le suite e gli ambienti contenuti non possono avere orario di prenotazione limitato!"));
                                return;
                            }
                            var tmpHit = ((TreeList)sender).CalcHitInfo(((TreeList)sender).PointToClient(new Point(e.X, e.Y)));
                            // The target must be a room environment that EnvironmentAlreadyExist
                            // does not report as already under the dragged suite.
                            if (tmpHit.Node != null && tmpHit.Node.Tag != null && ((object)tmpHit.Node.Tag).GetType() == typeof(BIGEnvironmentDB) && ((BIGEnvironmentDB)tmpHit.Node.Tag).TypeEnvironment == BIG.Static.Enum.EnvironmentType.Room && !ConfigurationUtilities.EnvironmentAlreadyExist(trlAmbienti.Selection[0], tmpHit.Node))
                            {
                                // Checking how many CISA are inside the suite
                                if (Globals.BigQuery.ExecuteScalarRequest("SELECT COUNT(ENVIRONMENT.ID) " +
                                                  "FROM ENVIRONMENT  " +
                                                   "INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT.ID = ENVIRONMENT_DEVICES.ID_ENVIRONMENT  " +
                                                   "INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID " +
                                                   "INNER JOIN ENVIRONMENT_SUITE ON ENVIRONMENT.ID = ENVIRONMENT_SUITE.ROOM_ID " +
                                                 "WHERE ID_MELVETO_DEVICE = " + Globals.IDCISALock + " AND ENVIRONMENT_SUITE.SUITE_ID = " + ((BIGEnvironmentDB)trlAmbienti.Selection[0].Tag).ID + " AND CISA_TYPE = " + (int)BIG.Static.Enum.CISALockType.Time, 30) >= 4)
                                {
                                    // The count covers only locks of the time type in rooms
                                    // already in the suite, before the new room is added. With 3
                                    // such locks the room is accepted even if it brings more; with
                                    // 4 or more it is refused.
                                    MessageBox.Show("Non è possibile crare suite con più di 4 serrature CISA all'interno!");
                                    return;
                                }
                                IsDataUpdated = true;
                                // The room is linked to the suite in the database first, then
                                // trlAree is rebuilt around that room.
                                Globals.BigQuery.AddRoomToSuite((BIGEnvironmentDB)tmpHit.Node.Tag, (BIGEnvironmentDB)trlAmbienti.Selection[0].Tag, Globals.CurrentUserLogged.Username);
                                ConfigurationUtilities.RefreshAreasTreeAfterRoomToSuite((BIGEnvironmentDB)tmpHit.Node.Tag, ref _areaNodeByIDEnvironment, ref _nodeByIDArea, trlAree);
                                var tmpCustomInterfaceID = 0;
                                // If the room has a custom interface (its ID parses as an int),
                                // widgets for the suite are created on it using the main form's
                                // widget container width. An empty result fails TryParse and is
                                // skipped.
                                if (int.TryParse(Globals.BigQuery.GetScalarRequestValue("SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" + ((BIGEnvironmentDB)tmpHit.Node.Tag).ID), out tmpCustomInterfaceID))
                                {
                                    Globals.CreateCustomInterfaceWidgets(tmpCustomInterfaceID, ((BIGEnvironmentDB)trlAmbienti.Selection[0].Tag).ID, MainForm.WCSMainForm.WidgetContainerWidth);
                                }
                            }
                            // Set for any drop whose selection was a suite that passed the working
                            // hours check, even when the target was not an acceptable room.
                            Globals.ForceReloadResourceTreeDailyView = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the drop where it occurred; database writes and node changes
                // made before that point stay as they are, and the exception is logged with the
                // class and method name.
                Globals.BigLogger?.LogException(ex, this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Collapses every detail group, then reopens only the address group when the focus is on
        /// an address node.
        /// </summary>
        private void trlIndirizziOggetti_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                nvgDetails.Enabled = true;
                nvgAreaDetail.Expanded = false;
                nvgEnvironmentDetail.Expanded = false;
                nvgDeviceDetail.Expanded = false;
                nvgAddressObjectDetail.Expanded = false;
                nvgMasterZone.Expanded = false;
                nvgMasterFunction.Expanded = false;
                // Area name editing is switched off on every selection change here.
                txtAreaName.Enabled = false;

                // Every node reference is checked for null and the focused tag must be an address
                // before any cast.
                if (trlIndirizziOggetti.FocusedNode != null && trlIndirizziOggetti.Selection.Count > 0 && trlIndirizziOggetti.FocusedNode.Tag != null && trlIndirizziOggetti.Selection[0].Tag != null && ((object)trlIndirizziOggetti.FocusedNode.Tag).GetType() == typeof(BIGAddressDB))
                {
                    nvgAddressObjectDetail.Expanded = true;
                    // The flag stays true only while SetAddressObjectDetails fills the controls.
                    _anotherFunctionIsRunning = true;
                    var tmpAddressObject = (BIGAddressDB)trlIndirizziOggetti.FocusedNode.Tag;
                    // The details receive both the focused address and the addresses of all
                    // selected nodes, so edits can cover a multi-selection.
                    var tmpSelectedAddresses = (from TreeListNode selectedNode in trlIndirizziOggetti.Selection select (BIGAddressDB)selectedNode.Tag).ToList();
                    SetAddressObjectDetails(tmpAddressObject, tmpSelectedAddresses);
                    _anotherFunctionIsRunning = false;
                }
                else
                {
                    // With no address focused, the address edit controls are disabled but the
                    // groups stay collapsed.
                    cmbAddressKind.Enabled = false;
                    cmbAddressDPT.Enabled = false;
                    txtAddressAddress.Enabled = false;
                    btnAddressChangeDeviceKind.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        /// <summary>
        /// Handles the FormClosing event of the Configuration control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="FormClosingEventArgs"/> instance containing the event data.</param>
        private void Configuration_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Saving runs only when the room count is within the licence; otherwise the close is
            // cancelled and nothing is refreshed or released.
            try
            {
                var tmpNumberOfRoomFound = 0;
                if (MainForm.WCSMainForm.MaxRoomAccepted(out tmpNumberOfRoomFound))
                {
                    // Hiding the panel and pumping messages lets the screen repaint before the
                    // waiting form is shown.
                    clientPanel.Visible = false;
                    Application.DoEvents();
                    Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderClosingConfiguration, ConstantsTranslatable.MessageSaving);
                    // Access addresses are refreshed independently of IsDataUpdated, driven by
                    // their own flag.
                    if (_accessAddressesUpdated)
                    {
                        long tmpMsgID;
                        Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSADDRESSES_REFRESH", true.ToString(), 0, "STRING", out tmpMsgID, BIGServer3.Priority.prLow, "srvWCSService");
                        Application.DoEvents();
                    }
                    // The reload sequence runs only after a change: object checks, gateway config
                    // reload, address refresh with _newEtsImport as its value, alarm creation,
                    // pre-conditioning logics, logic refresh, supervision and user address resets,
                    // and finally the tree repopulation. DoEvents calls between steps keep the
                    // window responsive.
                    if (IsDataUpdated)
                    {
                        Globals.CheckExistCISAObjects();
                        Globals.CheckExistAssaAbloyObjects();
                        Globals.CheckExistSaltoObjects();
                        Globals.ForceReloadResourceTreeDailyView = true;
                        // The same message ID variable declared here is reused as the out argument
                        // of the later Refresh calls.
                        Globals.BIGSrv3.WriteSetupGateway_ReloadConfig(Globals.CurrentFalconGatewayInstanceGuid, out long tmpMsgID);
                        Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ADDRESSES_REFRESH", _newEtsImport.ToString(), 0, "STRING", out tmpMsgID, BIGServer3.Priority.prLow, string.Empty);
                        Application.DoEvents();
                        var tmpAlarmsResult = false;
                        // int.MaxValue is passed as the numeric argument and the result flag is
                        // not examined.
                        Globals.BigQuery.CreateAlarmForAlarmAddresses(Globals.CurrentUserLogged.Username, MultiLang.ml.ml_string(656, "Allarme "), int.MaxValue, out tmpAlarmsResult);
                        Application.DoEvents();
                        Globals.BigQuery.UpdateAllPreConditioningLogics(Globals.CurrentUserLogged.Username, Globals.CurrentFalconGatewayInstanceGuid);
                        Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", true.ToString(), 0, "STRING", out tmpMsgID, BIGServer3.Priority.prLow, "srvWCSService");
                        Application.DoEvents();
                        // The custom interface is refreshed only after an ETS import in this
                        // session.
                        if (_newEtsImport)
                        {
                            RefreshCustomInterface();
                        }
                        MainForm.WCSMainForm.ClearSupervisione();
                        Globals.BigQuery.ClearUserAddresses();
                        Globals.BigQuery.UpdatePropertyIdentificationInEnvironmentAddresses(Globals.IDMelvetoHolderDevice, Globals.IDMelvetoHolderStandAloneDevice, true);
                        Globals.BigQuery.AddWCSAddressesByEnvironmentAddressesProperty(Globals.CurrentUserLogged.DefaultLanguage);
                        Globals.BIGSrv3.PopulateTree(true, false);
                        Application.DoEvents();
                    }
                    // All lookup dictionaries are cleared and set to null and the last-node
                    // references dropped, so nothing keeps the tree nodes alive once the trees are
                    // emptied below.
                    _objDeviceKinds?.Clear();
                    _objDeviceKinds = null;
                    _objDataFormat?.Clear();
                    _objDataFormat = null;
                    _eisDevKinds?.Clear();
                    _eisDevKinds = null;
                    _areaNodeByIDEnvironment?.Clear();
                    _areaNodeByIDEnvironment = null;
                    _areaNodeByIDMasterFunction?.Clear();
                    _areaNodeByIDMasterFunction = null;
                    _envNodeByIDMasterFunction?.Clear();
                    _envNodeByIDMasterFunction = null;
                    _envNodeByIDDevice?.Clear();
                    _envNodeByIDDevice = null;
                    _nodeByIDArea?.Clear();
                    _nodeByIDArea = null;
                    _envNodeByIDAddress?.Clear();
                    _envNodeByIDAddress = null;
                    _deviceNodeByIDDevice?.Clear();
                    _deviceNodeByIDDevice = null;
                    _lastParentAreaNode = null;
                    _lastParentEnvironmentNode = null;
                    _lastEnvironmentNode = null;
                    // The four trees are emptied last, after the dictionaries that point into
                    // them.
                    trlAmbienti.Nodes.Clear();
                    trlAree.Nodes.Clear();
                    trlDispositivi.Nodes.Clear();
                    trlIndirizziOggetti.Nodes.Clear();
                }
                else
                {
                    // Shows the room count found and the licence maximum,
                    // Globals.KeyLicence_MaxRooms.
                    MessageBox.Show(MultiLang.ml.ml_string(662, "E' stato rilevato un numero di ambienti superiore alla quantità consentita dalla versione in uso del SW WCS!!! L'attuale numero di ambienti dell'impianto è: ") + tmpNumberOfRoomFound + ". " + MultiLang.ml.ml_string(663, "Il massimo numero di ambienti consentiti è: ") + Globals.KeyLicence_MaxRooms);
                    // Cancelling keeps the form open so the user can reduce the number of rooms
                    // first.
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                // An exception is only logged; Cancel is not set, so the form still closes,
                // possibly with the save sequence cut short.
                Globals.BigLogger?.LogException(ex);
            }
        }
    }
}
