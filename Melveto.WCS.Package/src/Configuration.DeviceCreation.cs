/*
 * Event handlers of the configuration form that edit devices and the detail panels tied to the
 * environment, device and area trees. Checkbox and button handlers write device settings straight
 * to the database. The ItemChanged handlers refill the detail fields from whichever tree node has
 * focus. They set the shared _anotherFunctionIsRunning flag while they do this, so the save
 * handlers ignore the change events that follow. Devices created from a known-device node are
 * appended under it and registered in _deviceNodeByIDDevice. Assa Abloy and Salto locks that have
 * a physical address are linked to environments only after their addresses have been created in
 * one batch. Every other device is linked at once.
 */
using BIG;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraNavBar;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using Melveto.WCSComponents;




namespace Melveto.WCS.Package

{
    /// <summary>
    /// Form delle impostazioni dell'applicativo. Contiene la gestione della struttura ad albero di Configurazione
    /// </summary>
    public partial class Configuration : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        #region Other events

        /// <summary>
        /// Adds up the Tag values of the checked zone boxes and stores the total for the focused
        /// device inside its parent master function. For example, if the checked boxes had Tags 1
        /// and 4, the stored value would be 5. This handler is not gated by
        /// _anotherFunctionIsRunning, so setting the boxes from code also writes to the database.
        /// </summary>
        private void chkMasterZone_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                BIGDeviceDB device = null;

                // The cast throws when there is no focused node or its Tag is another type. That
                // case is treated as "no device" and nothing is written.
                try
                {
                    device = (BIGDeviceDB)trlAree.FocusedNode.Tag;
                }
                catch
                {
                    device = null;
                }

                // A Tag that is null casts to a null device without throwing, so that case also
                // skips the update.
                if (device != null)
                {
                    int value = 0;
                    if (chkMasterZoneA.Checked)
                        value += Convert.ToInt32(chkMasterZoneA.Tag);
                    if (chkMasterZoneB.Checked)
                        value += Convert.ToInt32(chkMasterZoneB.Tag);
                    if (chkMasterZoneC.Checked)
                        value += Convert.ToInt32(chkMasterZoneC.Tag);
                    if (chkMasterZoneD.Checked)
                        value += Convert.ToInt32(chkMasterZoneD.Tag);
                    if (chkMasterZoneE.Checked)
                        value += Convert.ToInt32(chkMasterZoneE.Tag);
                    if (chkMasterZoneF.Checked)
                        value += Convert.ToInt32(chkMasterZoneF.Tag);
                    if (chkMasterZoneG.Checked)
                        value += Convert.ToInt32(chkMasterZoneG.Tag);
                    if (chkMasterZoneH.Checked)
                        value += Convert.ToInt32(chkMasterZoneH.Tag);

                    // The extra AH box is counted only for the DALI gateway and two-fold dimmer
                    // types. For these types the total goes into the DALIGATEWAY_CHANNEL column.
                    if (device.IDMelvetoDevice == Globals.IDMelvetoDALIGatewayDevice || device.IDMelvetoDevice == Globals.IDMelvetoDimmer2Fold)
                    {
                        if (chkMasterZoneAH.Checked)
                            value += Convert.ToInt32(chkMasterZoneAH.Tag);

                        // The parent node's Tag must be a BIGMasterFunctionDB. Otherwise the cast
                        // throws, the outer catch logs it and nothing is stored. Only integer
                        // values are concatenated into the SQL text.
                        Globals.BigQuery.ExecuteNonQueryRequest("UPDATE MASTERFUNCTION_OBJECTS SET DALIGATEWAY_CHANNEL= "
                            + value.ToString()
                            + " WHERE ID_MASTERFUNCTION=" + ((BIGMasterFunctionDB)trlAree.FocusedNode.ParentNode.Tag).ID.ToString() 
                            + " AND ID_DEVICE=" + device.ID.ToString()
                        );
                    }
                    else if (device.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuatorDevice ||
                        device.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator2Device ||
                        device.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDevice ||
                        device.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDeviceV2 ||
                        device.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDeviceV3 ||
                        device.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDevice ||
                        device.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDeviceV2 ||
                        device.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDeviceV3
                        )
                    {
                        // Every blind/shutter actuator variant stores the sum of boxes A–H in
                        // BLINDSHUTTERACTUATOR_OUTPUT, and the AH box is ignored. Device types
                        // outside both lists get no update at all.
                        Globals.BigQuery.ExecuteNonQueryRequest("UPDATE MASTERFUNCTION_OBJECTS SET BLINDSHUTTERACTUATOR_OUTPUT= "
                            + value.ToString()
                            + " WHERE ID_MASTERFUNCTION=" + ((BIGMasterFunctionDB)trlAree.FocusedNode.ParentNode.Tag).ID.ToString()
                            + " AND ID_DEVICE=" + device.ID.ToString()
                        );
                    }
                }
            }
            catch (Exception ex)
            {
                // The null-conditional call means that, without a logger, the exception is
                // swallowed silently.
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Opens the tag-code download dialog modally and releases it once the dialog returns.
        /// </summary>
        private void btnDownloadTagCode_Click(object sender, EventArgs e)
        {
            EnvironmentCardCodeDownload frmDownloadCode = new EnvironmentCardCodeDownload();
            frmDownloadCode.ShowDialog();
            frmDownloadCode.Close();
            frmDownloadCode.Dispose();
        }

        #endregion

        #region "ENVIRONMENT"

        #region "ENVIRONMENT - NEUTRAL ZONE"

        /// <summary>
        /// Skipped while an ItemChanged handler is filling the fields, so loading a device does not
        /// save it back. The focused device-tree node must hold a BIGDeviceDB, because the cast is
        /// unchecked. The change is saved at once under the logged-in user's name.
        /// </summary>
        private void chkNeutralZoneA_CheckedChanged(object sender, EventArgs e)
        {
            if (!_anotherFunctionIsRunning)
            {
                BIGDeviceDB device = (BIGDeviceDB)trlDispositivi.FocusedNode.Tag;
                device.ThermostatA_NeutralZone = chkNeutralZoneA.Checked;
                device.SaveChanges(Globals.CurrentUserLogged.Username);
                IsDataUpdated = true;
            }
        }

        /// <summary>
        /// Same as the zone-A handler, but for thermostat B's neutral-zone setting.
        /// </summary>
        private void chkNeutralZoneB_CheckedChanged(object sender, EventArgs e)
        {
            if (!_anotherFunctionIsRunning)
            {
                BIGDeviceDB device = (BIGDeviceDB)trlDispositivi.FocusedNode.Tag;
                device.ThermostatB_NeutralZone = chkNeutralZoneB.Checked;
                device.SaveChanges(Globals.CurrentUserLogged.Username);
                IsDataUpdated = true;
            }
        }

        #endregion

        #endregion

        #region "OBJECT"

        #region "OBJECT - ENVIRONMENT"

        /// <summary>
        /// Gestisce il cambio di oggetto selezionato, aggiornando lo stato dei campi per la creazione di un ambiente
        /// </summary>
        private void nvgEnvironmentDetail_ItemChanged(object sender, EventArgs e)
        {
            // Raises the shared flag so that the guarded change handlers ignore the field updates
            // made below. The flag is cleared at the end.
            if (!_anotherFunctionIsRunning)
            {
                _anotherFunctionIsRunning = true;
                // GetType() is compared exactly, so only a node whose Tag is exactly
                // BIGEnvironmentDB fills the fields. Anything else falls to the clearing branch.
                if (trlAmbienti.FocusedNode != null && trlAmbienti.FocusedNode.Tag != null && (trlAmbienti.FocusedNode.Tag).GetType() == typeof(BIGEnvironmentDB))
                {
                    BIGEnvironmentDB environment = (BIGEnvironmentDB)trlAmbienti.FocusedNode.Tag;
                    // Relies on the enum order: every type up to and including Room counts as an
                    // environment, and any later value counts as a denomination.
                    if (environment.TypeEnvironment <= EnvironmentType.Room)
                    {
                        //è stato selezionato un ambiente
                        txtEnvironmentName.Enabled = false;
                        // The kind can only be changed while the room is not referenced as ROOM_ID
                        // by any row in ENVIRONMENT_SUITE.
                        cmbEnvironmentKind.Enabled = (Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("SELECT COUNT(ID) FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + environment.ID.ToString())) == 0);
                        txtEnvironmentNumber.Enabled = true;
                        txtEnvironmentName.Text = Convert.ToString(trlAmbienti.FocusedNode.GetValue(ConstantsTranslatable.ColonnaTreeAmbienti));
                        // The helper maps the stored environment type to the matching combo
                        // position, so the combo shows the saved kind.
                        cmbEnvironmentKind.SelectedIndex = GetCmbEnvironmentKindIndexByTypeEnvironment(environment.TypeEnvironment);
                        txtEnvironmentNumber.Text = environment.NRoom;
                        txtEnvironmentDescription.Enabled = true;
                        txtEnvironmentDescription.Text = environment.CustomDescription;
                    }
                    else
                    {
                        //è stato selezionata una denominazione
                        txtEnvironmentName.Enabled = true;
                        txtEnvironmentName.Text = Convert.ToString(trlAmbienti.FocusedNode.GetValue(ConstantsTranslatable.ColonnaTreeAmbienti));
                        cmbEnvironmentKind.Enabled = false;
                        txtEnvironmentNumber.Enabled = true;
                        // Denominations always show combo entry 3, and the combo is disabled so it
                        // cannot be changed.
                        cmbEnvironmentKind.SelectedIndex = 3;
                        txtEnvironmentNumber.Text = environment.NRoom;
                        txtEnvironmentDescription.Enabled = true;
                        txtEnvironmentDescription.Text = environment.CustomDescription;
                    }
                }
                else
                {
                    //non è stato selezionato nulla o qualcos'altro
                    txtEnvironmentName.Enabled = false;
                    cmbEnvironmentKind.Enabled = false;
                    txtEnvironmentNumber.Enabled = false;
                    txtEnvironmentDescription.Enabled = false;
                    txtEnvironmentName.Text = string.Empty;
                    cmbEnvironmentKind.Text = string.Empty;
                    txtEnvironmentNumber.Text = string.Empty;
                    txtEnvironmentDescription.Text = string.Empty;
                }
                _anotherFunctionIsRunning = false;
            }
        }
        #endregion

        #region OBJECT - DEVICE

        /// <summary>
        /// Gestisce il cambio di oggetto selezionato, aggiornando lo stato dei campi per la creazione di un dispositivo
        /// </summary>
        private void nvgDeviceDetail_ItemChanged(object sender, EventArgs e)
        {
            if (!_anotherFunctionIsRunning)
            {
                _anotherFunctionIsRunning = true;
                // Only a node whose Tag is exactly BIGDeviceDB fills the device panel.
                // Known-device template nodes and group nodes take the clearing branch.
                if (trlDispositivi.FocusedNode != null && trlDispositivi.FocusedNode.Tag != null && (trlDispositivi.FocusedNode.Tag).GetType() == typeof(BIGDeviceDB))
                {
                    // The name shown comes from the tree column text, not from a device property.
                    txtDeviceName.Text = Convert.ToString(trlDispositivi.FocusedNode.GetValue(ConstantsTranslatable.ColonnaTreeDispositivi));
                    BIGDeviceDB deviceData = (BIGDeviceDB)trlDispositivi.FocusedNode.Tag;

                    // SetDeviceDetailsLayout receives the device and is responsible for arranging
                    // and filling the type-specific detail controls.
                    SetDeviceDetailsLayout(deviceData);
                }
                else
                {
                    // Passing null lets the layout helper reset itself. The remaining generic
                    // fields are then cleared and disabled here.
                    SetDeviceDetailsLayout(null);

                    _anotherFunctionIsRunning = true;
                    txtDeviceName.Text = string.Empty;
                    cmbDeviceAccessCode.Enabled = false;
                    cmbDeviceGuestData.Enabled = false;

                    txtDeviceDescriptionA.Enabled = false;
                    txtDeviceDescriptionA.Text = string.Empty;

                    txtDeviceDescriptionB.Enabled = false;
                    txtDeviceDescriptionB.Text = string.Empty;
                }
                // Clears the guard, so user edits made after this point are saved again.
                _anotherFunctionIsRunning = false;
            }
        }

        /// <summary>
        /// Gestisce la selezione di un'oggetto di tipo area, aggiornando lo stato dei campi per la creazione di un'area
        /// </summary>
        private void nvgAreaDetail_ItemChanged(object sender, EventArgs e)
        {
            if (!_anotherFunctionIsRunning)
            {
                _anotherFunctionIsRunning = true;
                // Only an exact BIGAreaDB node enables the area name field. Any other selection
                // disables and empties it.
                if (trlAree.FocusedNode != null && trlAree.FocusedNode.Tag != null && (trlAree.FocusedNode.Tag).GetType() == typeof(BIGAreaDB))
                {
                    txtAreaName.Enabled = true;
                    txtAreaName.Text = Convert.ToString(trlAree.FocusedNode.GetValue(ConstantsTranslatable.ColonnaTreeAree));
                }
                else
                {
                    txtAreaName.Enabled = false;
                    txtAreaName.Text = string.Empty;
                }
                _anotherFunctionIsRunning = false;
            }
        }

        /// <summary>
        /// Gestisce la selezione di un'oggetto di tipo gruppo dispositivi, aggiornando lo stato dei campi per la creazione di un nuovo gruppo dispositivi
        /// </summary>
        private void nvgMasterFunction_ItemChanged(object sender, EventArgs e)
        {
            if (!_anotherFunctionIsRunning)
            {
                _anotherFunctionIsRunning = true;
                // Acts only when no master function is focused, clearing and disabling its fields.
                // When a master function is focused, this handler changes nothing.
                if (trlAmbienti.FocusedNode == null || trlAmbienti.FocusedNode.Tag == null || (trlAmbienti.FocusedNode.Tag).GetType() != typeof(BIGMasterFunctionDB))
                {
                    //non è stato selezionato nulla o qualcos'altro
                    txtMasterFunctionName.Text = string.Empty;
                    txtMasterFunctionName.Enabled = false;
                    radioMasterFunctionThermostat.Enabled = false;
                }
                _anotherFunctionIsRunning = false;
            }
        }
        #endregion

        #endregion

        private void btnFunctionDefinition_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the template-function dialog with this form's size and the temperature
                // widget kind. The form is flagged as changed only when the dialog reports that
                // thermostats were changed.
                ConfigurationTemplateFunctions frmConfTmplFun = new ConfigurationTemplateFunctions(Size, MelvetoWCS_WidgetKind.wTemperature);
                frmConfTmplFun.ShowDialog();
                if (frmConfTmplFun.ThermostatsChanged)
                    IsDataUpdated = true;
                frmConfTmplFun.Close();
                frmConfTmplFun.Dispose();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        private void btnMFTiming_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Reads the saved wait-after-write time from the SETTINGS table row named
            // CoreManager_OtherFailedOperation_WaitAfterWrite. The value currently held by the
            // master function is passed as the default, and the dialog opens with the result.
            TimingEdit frm = new TimingEdit(
                DB.GetDatabaseParameterAsInt(
                    Globals.BigQuery.ConnectionString,
                    "SETTINGS",
                    new string[0], new string[0],
                    "NAME", "CoreManager_OtherFailedOperation_WaitAfterWrite",
                    "VALUE", Globals.CurrentMasterFunctionWC.OtherFailedOperation_WaitAfterWrite,
                    true
                )
            );

            // Cancelling leaves both the in-memory value and the database untouched.
            if (frm.ShowDialog() == DialogResult.OK)
            {
                int secondsSelected = frm.Seconds;
                // The new value is set in memory first, then saved to SETTINGS, so this session
                // and later runs agree.
                Globals.CurrentMasterFunctionWC.OtherFailedOperation_WaitAfterWrite = secondsSelected;

                DB.SetDatabaseParameter(
                    Globals.BigQuery.ConnectionString,
                    "SETTINGS",
                    new string[0], new string[0],
                    "NAME", "CoreManager_OtherFailedOperation_WaitAfterWrite",
                    "VALUE", secondsSelected.ToString()
                );

                long messageGUID;
                // Sends a low-priority reload request to the server, so it picks up the new timing
                // without restarting. The message GUID is not used afterwards.
                Globals.BIGSrv3.Refresh(GenericDataSourceConst.ServerGuid, GenericDataSourceConst.Mask_RESERVED_REQUEST_RELOAD_OTHERFAILEDOPERATIONTIMING, "1", (int)MessageMask.AddressNotUsed, GenericDataSourceConst.Transcodification_Standard, out messageGUID, BIGServer3.Priority.prLow);
            }

            frm.Close();
            frm.Dispose();
            frm = null;
        }


        #region TREELIST DISPOSITIVI EVENTS

        /// <summary>
        /// Gestisce il click del mouse per il controllo tasto destro su struttura ad albero dei dispositivi di uan MasterFunction
        /// </summary>
        private void trlDispositivi_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // Hit-tests the click point. Any button, left included, moves focus to the clicked
                // node, which in turn drives the detail panels.
                TreeListHitInfo hit = trlDispositivi.CalcHitInfo(new Point(e.X, e.Y));

                if (hit.Node != null)
                {
                    trlDispositivi.FocusedNode = hit.Node;
                    if (e.Button == MouseButtons.Right)
                    {
                        // A right click replaces the whole selection with just the clicked node,
                        // so the popup acts on exactly one node.
                        trlDispositivi.Selection.Clear();
                        trlDispositivi.Selection.Add(trlDispositivi.FocusedNode);               // select node
                        if (trlDispositivi.Selection[0].Tag != null)
                        {
                            if (trlDispositivi.Selection[0].Tag.GetType() == typeof(BIGKnownDeviceDB))
                            {
                                // A known device is tested by its own ID, while a created device
                                // below is tested by its IDMelvetoDevice.
                                if (WCSDeviceManager.DeviceIsTPAccessControl(((BIGKnownDeviceDB)trlDispositivi.Selection[0].Tag).ID))
                                {
                                    // The hit test is repeated from the current cursor position.
                                    // The menu opens only when the cursor is on a row, not on
                                    // other parts of the tree.
                                    Point pt = trlDispositivi.PointToClient(MousePosition);
                                    TreeListHitInfo info = trlDispositivi.CalcHitInfo(pt);

                                    if (info.HitInfoType == HitInfoType.Row)
                                    {
                                        // A known-device template offers create and
                                        // create-and-link and hides delete, because nothing exists
                                        // yet to delete.
                                        btnCreateAndLinkDevice.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                                        btnCreateDevice.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                                        btnDeleteDevice.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                                        ppmDevice.ShowPopup(MousePosition);
                                    }
                                }
                            }
                            else if (trlDispositivi.Selection[0].Tag.GetType() == typeof(BIGDeviceDB))
                            {
                                if (WCSDeviceManager.DeviceIsTPAccessControl(((BIGDeviceDB)trlDispositivi.Selection[0].Tag).IDMelvetoDevice))
                                {
                                    Point pt = trlDispositivi.PointToClient(MousePosition);
                                    TreeListHitInfo info = trlDispositivi.CalcHitInfo(pt);

                                    if (info.HitInfoType == HitInfoType.Row)
                                    {
                                        // An existing device offers only delete. Devices that are
                                        // not TP access control show no menu at all.
                                        btnCreateAndLinkDevice.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                                        btnCreateDevice.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                                        btnDeleteDevice.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                                        ppmDevice.ShowPopup(MousePosition);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Effettua la creazione di un nuovo dispositivo
        /// </summary>
        private void btnCreateDevice_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Works only on a known-device template node of TP access control type. The device is
            // created with a null environment, so it is not linked to any environment.
            if (trlDispositivi.FocusedNode != null && trlDispositivi.FocusedNode.Tag != null && (trlDispositivi.FocusedNode.Tag).GetType() == typeof(BIGKnownDeviceDB))
            {
                BIGKnownDeviceDB knownDevice = (BIGKnownDeviceDB)trlDispositivi.FocusedNode.Tag;

                if (WCSDeviceManager.DeviceIsTPAccessControl(knownDevice.ID))
                {
                    BIGDeviceDB device = WCSDeviceManager.CreateDevice(knownDevice, null);
                    // AppendNode adds the new node as the last child of the focused node, so
                    // LastNode in the following lines is that new node.
                    trlDispositivi.AppendNode("", trlDispositivi.FocusedNode);
                    trlDispositivi.FocusedNode.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeDispositivi, device.Description);
                    trlDispositivi.FocusedNode.LastNode.Tag = device;
                    // Registers the new node under the device ID, so later lookups by device can
                    // find it.
                    _deviceNodeByIDDevice.Add(device.ID, trlDispositivi.FocusedNode.LastNode);
                    // A lock with an empty physical address gets a pending state image. Any other
                    // device takes its parent template's image.
                    if (device.IDMelvetoDevice == Globals.IDAssaAbloyLock && device.PhysicalAddress == "")
                    {
                        trlDispositivi.FocusedNode.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.AssaAbloyLockPending;
                    }
                    else if (device.IDMelvetoDevice == Globals.IDSaltoLock && device.PhysicalAddress == "")
                    {
                        trlDispositivi.FocusedNode.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.SaltoLockPending;
                    }
                    else
                    {
                        trlDispositivi.FocusedNode.LastNode.StateImageIndex = trlDispositivi.FocusedNode.StateImageIndex;
                    }
                    // Pumps pending messages so the new node is drawn before the parent is
                    // expanded to show it.
                    Application.DoEvents();
                    if (!trlDispositivi.FocusedNode.Expanded)
                        trlDispositivi.FocusedNode.Expand();
                }
            }
        }

        private void deviceContainer_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The dialog reports the chosen address through the shared Globals.SelectedAddress, and it
        /// is read only if the dialog was confirmed. The focused node must be a BIGDeviceDB. The
        /// address is stored in the device's AccessCode field and saved at once.
        /// </summary>
        private void btnRele1_Click(object sender, EventArgs e)
        {
            try
            {
                AddressSelection frmAddrSelection = new AddressSelection();
                frmAddrSelection.ShowDialog();

                if (frmAddrSelection.Confirmation)
                {
                    BIGDeviceDB device = (BIGDeviceDB)trlDispositivi.FocusedNode.Tag;
                    device.AccessCode = Globals.SelectedAddress.Address;
                    device.SaveChanges(Globals.CurrentUserLogged.Username);
                    txtRele1.Text = Globals.SelectedAddress.Address + " " + Globals.SelectedAddress.Name;

                    // Marks the access addresses as changed, on top of the general data-changed
                    // flag.
                    _accessAddressesUpdated = true;
                    IsDataUpdated = true;
                }

                frmAddrSelection.Close();
                frmAddrSelection.Dispose();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Same flow as relay 1, but the chosen address is stored in the device's GuestData field.
        /// </summary>
        private void btnRele2_Click(object sender, EventArgs e)
        {
            try
            {
                AddressSelection frmAddrSelection = new AddressSelection();
                frmAddrSelection.ShowDialog();

                if (frmAddrSelection.Confirmation)
                {
                    BIGDeviceDB device = (BIGDeviceDB)trlDispositivi.FocusedNode.Tag;
                    device.GuestData = Globals.SelectedAddress.Address;
                    device.SaveChanges(Globals.CurrentUserLogged.Username);
                    txtRele2.Text = Globals.SelectedAddress.Address + " " + Globals.SelectedAddress.Name;

                    _accessAddressesUpdated = true;
                    IsDataUpdated = true;
                }

                frmAddrSelection.Close();
                frmAddrSelection.Dispose();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Effettua la creazione di un nuovo dispositivo e il collegamento ad un oggetto
        /// </summary>
        private void btnCreateAndLinkDevice_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (trlDispositivi.FocusedNode != null && trlDispositivi.FocusedNode.Tag != null && (trlDispositivi.FocusedNode.Tag).GetType() == typeof(BIGKnownDeviceDB))
            {
                BIGKnownDeviceDB knownDevice = (BIGKnownDeviceDB)trlDispositivi.FocusedNode.Tag;

                if (WCSDeviceManager.DeviceIsTPAccessControl(knownDevice.ID))
                {
                    // The constructor flag is true only for the CISA, Assa Abloy and Salto lock
                    // types. KnownDeviceID is set before the dialog is shown.
                    EnvironmentNFC_RFID frmEnvNFC_RFID = new EnvironmentNFC_RFID(knownDevice.ID == Globals.IDCISALock || knownDevice.ID == Globals.IDAssaAbloyLock || knownDevice.ID == Globals.IDSaltoLock);
                    frmEnvNFC_RFID.KnownDeviceID = knownDevice.ID;
                    frmEnvNFC_RFID.ShowDialog();

                    // When the dialog returns no result, nothing is created and the dialog is
                    // simply released.
                    if (frmEnvNFC_RFID.Result)
                    {
                        // The form is disabled and the waiting message shown for the whole batch.
                        // Both are undone at the end of this branch.
                        this.Enabled = false;

                        Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingConfiguration, ConstantsTranslatable.MessagePleaseWait);

                        #region RELOAD REFRESH INIT

                        bool compactMode = DB.GetDatabaseParameterAsBool(
                        Globals.BigQuery.ConnectionString,
                        "SETTINGS",
                        new string[0], new string[0],
                        "NAME", "GenericAnalyticDevice_DetailsShowHeader",
                        "VALUE", false,
                        true);

                        #endregion

                        IsDataUpdated = true;

                        // Three parallel lists per lock brand. Index i of each holds a deferred
                        // device, its tree node and its target environment ID, and the later loops
                        // rely on this index alignment.
                        List<BIGDeviceDB> linkDevices_AssaAbloy = new List<BIGDeviceDB>();
                        List<TreeListNode> treeNodesToLink_AssaAbloy = new List<TreeListNode>();
                        List<int> environmentsID_AssaAbloy = new List<int>();

                        #region REFRESH 12-04-2016 for SALTO

                        List<BIGDeviceDB> linkDevices_SaltoLock = new List<BIGDeviceDB>();
                        List<TreeListNode> treeNodesToLink_SaltoLock = new List<TreeListNode>();
                        List<int> environmentsID_SaltoLock = new List<int>();

                        #endregion

                        for (int i = 0; i < frmEnvNFC_RFID.SelectedEnvironments.Count; i++)
                        {
                            // One device is created and linked to each environment chosen in the
                            // dialog.
                            BIGDeviceDB device = WCSDeviceManager.CreateDevice(knownDevice, frmEnvNFC_RFID.SelectedEnvironments[i]);
                            trlDispositivi.AppendNode("", trlDispositivi.FocusedNode);
                            trlDispositivi.FocusedNode.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeDispositivi, device.Description);
                            trlDispositivi.FocusedNode.LastNode.Tag = device;
                            _deviceNodeByIDDevice.Add(device.ID, trlDispositivi.FocusedNode.LastNode);
                            if (device.IDMelvetoDevice == Globals.IDAssaAbloyLock && device.PhysicalAddress == "")
                            {
                                trlDispositivi.FocusedNode.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.AssaAbloyLockPending;
                            }
                            else if (device.IDMelvetoDevice == Globals.IDSaltoLock && device.PhysicalAddress == "")
                            {
                                trlDispositivi.FocusedNode.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.SaltoLockPending;
                            }
                            else
                            {
                                trlDispositivi.FocusedNode.LastNode.StateImageIndex = trlDispositivi.FocusedNode.StateImageIndex;
                            }
                            // The node is captured now, because the next append changes which node
                            // LastNode returns.
                            TreeListNode nodeForRefresh = trlDispositivi.FocusedNode.LastNode;

                            // Locks that already have a physical address are queued, so their
                            // addresses can be created in one batch before they are linked to
                            // environments.
                            if (device.IDMelvetoDevice == Globals.IDAssaAbloyLock && device.PhysicalAddress != "")
                            {
                                linkDevices_AssaAbloy.Add(device);
                                treeNodesToLink_AssaAbloy.Add(nodeForRefresh);
                                environmentsID_AssaAbloy.Add(frmEnvNFC_RFID.SelectedEnvironments[i].ID);
                            }
                            else if (device.IDMelvetoDevice == Globals.IDSaltoLock && device.PhysicalAddress != "")
                            {
                                linkDevices_SaltoLock.Add(device);
                                treeNodesToLink_SaltoLock.Add(nodeForRefresh);
                                environmentsID_SaltoLock.Add(frmEnvNFC_RFID.SelectedEnvironments[i].ID);
                            }
                            else
                            {
                                // Every other device is linked at once. Each link that returns
                                // true sends its own BIGLogics refresh request.
                                if (AddDeviceNodeToEnvironmentNode(frmEnvNFC_RFID.SelectedEnvironments[i].ID, ref nodeForRefresh, false, ref _envNodeByIDDevice, ref _envNodeByIDAddress))
                                {
                                    long messageGUID_Reload;
                                    Globals.BIGSrv3.Refresh(GenericDataSourceConst.ServerGuid, GenericDataSourceConst.DB_BIGLOGICS_REFRESH, "True", (int)MessageMask.AddressNotUsed, GenericDataSourceConst.Transcodification_Standard, out messageGUID_Reload, BIGServer3.Priority.prLow);
                                }
                            }

                            // Keeps the UI responsive between devices while the form is disabled.
                            Application.DoEvents();
                        }

                        #region ASSA ABLOY GO LOCK
                        // Uses else-if, so the Salto batch runs only when the Assa Abloy batch is
                        // empty.
                        if (linkDevices_AssaAbloy.Count > 0)
                        {
                            // Passes true because the waiting form is already open. The helper
                            // therefore neither opens nor closes it.
                            CreateAssaAbloyAddressesForDevice(linkDevices_AssaAbloy, true);

                            #region Add devices node to environments tree

                            bool reloadBigLogics = false;
                            for (int i = 0; i < linkDevices_AssaAbloy.Count; i++)
                            {
                                Application.DoEvents();

                                TreeListNode nodeForRefresh = treeNodesToLink_AssaAbloy[i];
                                // The results are ORed together, so after the loop a single
                                // refresh is sent if any link asked for one. With three devices
                                // where only the second link returns true, one refresh is sent.
                                reloadBigLogics |= AddDeviceNodeToEnvironmentNode(environmentsID_AssaAbloy[i], ref nodeForRefresh, false, ref _envNodeByIDDevice, ref _envNodeByIDAddress);

                                Application.DoEvents();
                            }
                            if (reloadBigLogics)
                            {
                                long messageGUID_Reload;
                                Globals.BIGSrv3.Refresh(GenericDataSourceConst.ServerGuid, GenericDataSourceConst.DB_BIGLOGICS_REFRESH, "True", (int)MessageMask.AddressNotUsed, GenericDataSourceConst.Transcodification_Standard, out messageGUID_Reload, BIGServer3.Priority.prLow);
                            }

                            #endregion
                        }

                        #endregion

                        #region SALTO GO LOCK

                        else if (linkDevices_SaltoLock.Count > 0)
                        {
                            // Creates the Salto addresses for the queued locks, telling the helper
                            // that the waiting form is already open. The locks are then linked to
                            // their environments.
                            CreateSaltoAddressesForDevice(linkDevices_SaltoLock, true);
                            #region Add devices node to environments tree

                            bool reloadBigLogics = false;
                            for (int i = 0; i < linkDevices_SaltoLock.Count; i++)
                            {
                                Application.DoEvents();

                                TreeListNode nodeForRefresh = treeNodesToLink_SaltoLock[i];
                                // Collects the link results in the same way as the Assa Abloy
                                // loop, so at most one refresh is sent for the whole Salto batch.
                                reloadBigLogics |= AddDeviceNodeToEnvironmentNode(environmentsID_SaltoLock[i], ref nodeForRefresh, false, ref _envNodeByIDDevice, ref _envNodeByIDAddress);

                                Application.DoEvents();
                            }
                            if (reloadBigLogics)
                            {
                                long messageGUID_Reload;
                                Globals.BIGSrv3.Refresh(GenericDataSourceConst.ServerGuid, GenericDataSourceConst.DB_BIGLOGICS_REFRESH, "True", (int)MessageMask.AddressNotUsed, GenericDataSourceConst.Transcodification_Standard, out messageGUID_Reload, BIGServer3.Priority.prLow);
                            }

                            #endregion
                        }

                        #endregion

                        // Closes the waiting form opened above, then re-enables and refocuses the
                        // form before showing the new device nodes.
                        MainForm.WCSMainForm.CloseFormWaiting();
                        this.Enabled = true;
                        this.Focus();

                        if (!trlDispositivi.FocusedNode.Expanded)
                            trlDispositivi.FocusedNode.Expand();
                    }

                    frmEnvNFC_RFID.Close();
                    frmEnvNFC_RFID.Dispose();
                    frmEnvNFC_RFID = null;
                }
            }
        }

        #endregion

        /// <summary>
        /// Single-device entry point: it wraps the device in a list and, passing false, lets the
        /// batch method open and close its own waiting form.
        /// </summary>
        private void CreateAssaAbloyAddressesForDevice(BIGDeviceDB LockDevice)
        {
            List<BIGDeviceDB> LockDevices = new List<BIGDeviceDB>();
            LockDevices.Add(LockDevice);
            CreateAssaAbloyAddressesForDevice(LockDevices, false);
        }

        /// <summary>
        /// Updates the Assa Abloy addresses on a worker thread while the UI thread keeps pumping
        /// messages. It then refreshes the tree nodes of the given locks.
        /// </summary>
        private void CreateAssaAbloyAddressesForDevice(List<BIGDeviceDB> LockDevices, bool WaitingAlreadyOpen)
        {
            // The form is disabled and the waiting form shown only when the caller has not already
            // done so.
            if (!WaitingAlreadyOpen)
            {
                this.Enabled = false;
                Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingConfiguration, ConstantsTranslatable.MessagePleaseWait);
            }

            // On the worker thread, a successful address update asks the Assa Abloy VingCard
            // gateway instance to reload its configuration. A failure is only logged as info.
            Task t = Task.Factory.StartNew(() =>
            {
                if (Globals.BigQuery.UpdateAssaAbloyAddresses(Globals.BIGSrv3, LockDevices, DateTime.MinValue))
                {
                    long messageGUID;
                    Globals.BIGSrv3.WriteSetupGateway_ReloadConfig(Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid, out messageGUID);
                }
                else
                {
                    Globals.BigLogger.LogInfo("____________ Globals.BigQuery.UpdateAssaAbloyAddresses FAILED");
                }

            });

            // Busy-wait that keeps the message loop running until the task ends.
            while (!t.IsCompleted)
            {
                // Each pass processes pending UI messages, then sleeps 10 ms so the wait does not
                // spin the CPU. Because the form is disabled, it still takes no user input.
                Application.DoEvents();
                Thread.Sleep(10);
            }

            // An exception from the worker is logged with this type and method name, and execution
            // continues without stopping.
            if (t.IsFaulted)
            {
                Globals.BigLogger?.LogException(t.Exception, this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }

            // The tree nodes are updated whether or not the worker succeeded.
            UpdateAssaAbloyAddressesTreeNodes(LockDevices);

            // Only a waiting form opened by this method is closed here. A caller-owned waiting
            // form is left for the caller to close.
            if (!WaitingAlreadyOpen)
            {
                MainForm.WCSMainForm.CloseFormWaiting();
                this.Enabled = true;
                this.Focus();
            }
        }
    }
}
