/*
 * Validates and saves the door ID, access code or device number typed for a lock device, and sets
 * up the address detail panel for a selection of addresses. When a text editor loses focus, its
 * handler reads the device from the focused node of trlDispositivi and checks the input. It then
 * queries DEVICES for another device on the same gateway with the same value and either reverts
 * with a dialog or saves. Numeric changes also delete or create addresses, update the environment
 * caches and may ask the server for a refresh. The shared _anotherFunctionIsRunning flag is set
 * around every Text write made by the code; a handler that starts while it is set does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using DevExpress.Skins;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraGrid.Columns;


using BIG.Static;
using BIG.Database.Classes;

namespace Melveto.WCS.Package
{
    public partial class Configuration : DevExpress.XtraBars.Ribbon.RibbonForm
    {

        #region Event handlers
        /// <summary>
        /// Disposes the components container only when called with disposing true, then always
        /// hands over to the base RibbonForm so its own resources are released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }




        /// <summary>
        /// Runs when the door ID editor loses focus and handles two kinds of lock. An Assa Abloy
        /// lock on the current gateway takes a non-negative integer stored in PhysicalAddress, and
        /// a change rebuilds its addresses and tree nodes. A Salto lock on the current Salto
        /// gateway takes free text stored in AccessCode, and a change only saves the device. The
        /// handler does nothing for any other focused device.
        /// </summary>
        private void txtDoorID_Leave(object sender, EventArgs e)
        {
            try
            {
                // Skips all work while the flag is set, so a handler that starts during a text
                // change made by the code does not validate or save anything.
                if (!_anotherFunctionIsRunning)
                {
                    TextEdit current = (TextEdit)sender;
                    // If there is no focused node, or its Tag is not a BIGDeviceDB, the exception
                    // goes to the catch below and is logged.
                    BIGDeviceDB selectedDevice = (BIGDeviceDB)trlDispositivi.FocusedNode.Tag;

                    // entra qui solo se ha premuto su un dispositivo
                    if (selectedDevice.InstanceGUID == Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid && selectedDevice.IDMelvetoDevice == Globals.IDAssaAbloyLock)
                    {
                        // -1 marks "no stored door ID". TryParse sets the value to 0 when it
                        // fails, so a stored non-numeric address counts as 0, not -1, and goes
                        // through the change path below instead of the first-assignment path.
                        int oldDoorID = -1;
                        if (selectedDevice.PhysicalAddress != "")
                        {
                            Int32.TryParse(selectedDevice.PhysicalAddress, out oldDoorID);
                        }

                        Int32 newDoorID = -1;
                        // Accepts only text that parses to a non-negative int. For example "0042"
                        // gives 42 and passes, while "-3", "abc" and "" fall through to the revert
                        // branch.
                        if (current.Text != "" && Int32.TryParse(current.Text, out newDoorID) && newDoorID > -1)
                        {
                            // se il testo è diverso lo converte a intero per eliminare gli zeri davanti o il formato diverso del numero
                            if (current.Text != newDoorID.ToString())
                            {
                                // Rewrites the text in its normal form, for example "0042" as
                                // "42". The flag is raised so this write does not count as user
                                // input, and the uniqueness query then compares the normal form.
                                _anotherFunctionIsRunning = true;
                                current.Text = newDoorID.ToString();
                                _anotherFunctionIsRunning = false;
                            }

                            // cambiato l'indirizzo fisico del dispositivo
                            if (newDoorID != oldDoorID)
                            {
                                // Verifico che non esista gia il door ID per il gateway selezionato
                                string whereClause = string.Format(@"
                                    [DEVICES].[INSTANCEGUID] = '{0}' AND 
                                    [DEVICES].[ID_MELVETO_DEVICE] = '{1}' AND
                                    [DEVICES].[PHYSICAL_ADDRESS] = '{2}' AND
                                    [DEVICES].[ID] <> {3}"
                                    , Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid // 0
                                    , Globals.IDAssaAbloyLock                        // 1
                                    , current.Text                                        // 2
                                    , selectedDevice.ID                                   // 3
                                );
                                List<BIGDeviceDB> devices = null;
                                // A true result means another device on this gateway and lock type
                                // already has this address (ID <> excludes the device itself). In
                                // that case the editor goes back to the stored value and nothing
                                // is saved.
                                if (Globals.BigQuery.GetDevicesByWhereClause(whereClause, out devices))
                                {
                                    _anotherFunctionIsRunning = true;
                                    current.Text = selectedDevice.PhysicalAddress;
                                    _anotherFunctionIsRunning = false;

                                    // The dialog is modal, so the handler waits for the user
                                    // before closing and disposing it.
                                    CheckInOut checkDotID = new CheckInOut(CheckInOutDefaultFormType.AssaAbloyDoorIDAlreadyExist);
                                    checkDotID.ShowDialog();  // scelta per rollback
                                    checkDotID.Close();
                                    checkDotID.Dispose();
                                }
                                else
                                {
                                    // Mostro del maschera d'attesa
                                    this.Enabled = false;
                                    // The form stays disabled behind the waiting message until the
                                    // end of this branch. If a step below throws, the catch block
                                    // closes the message and enables the form again.
                                    Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingConfiguration, ConstantsTranslatable.MessagePleaseWait);



                                    // An oldDoorID of -1 means the device had no address before.
                                    // It is saved, addresses are created for the first time and
                                    // the node's state image is changed. Any other value means an
                                    // existing address is being changed.
                                    if (oldDoorID == -1)
                                    {
                                        selectedDevice.PhysicalAddress = newDoorID.ToString();
                                        selectedDevice.SaveChanges(Globals.CurrentUserLogged.Username);
                                        // creazione indirizzi Assa Abloy
                                        CreateAssaAbloyAddressesForDevice(selectedDevice);
                                        // aggiunta alle cache per aggiornare le sezioni dove è presente il disposituivo
                                        // NB: dopo CreateAssaAbloyAddressesForDevice
                                        trlDispositivi.FocusedNode.StateImageIndex = 25;
                                        // Updates the shared device-to-environment node cache. It
                                        // must run after CreateAssaAbloyAddressesForDevice, which
                                        // the comment above also requires.
                                        ConfigurationUtilities.UpdateAllInEnvironments(selectedDevice, ref _envNodeByIDDevice);
                                    }
                                    else
                                    {
                                        // cancellazione indirizzi Assa Abloy
                                        DeleteAssaAbloyAddressesTreeNodes(selectedDevice);
                                        // Removes the tree nodes before the database addresses.
                                        // The device is saved with its new address before
                                        // CreateAssaAbloyAddressesForDevice builds the new set.
                                        WCSDeviceManager.DeleteDeviceAssaAbloyAddresses(selectedDevice.ID);
                                        // modifica
                                        selectedDevice.PhysicalAddress = newDoorID.ToString();
                                        selectedDevice.SaveChanges(Globals.CurrentUserLogged.Username);
                                        // ricreazione indirizzi Assa Abloy
                                        CreateAssaAbloyAddressesForDevice(selectedDevice);
                                    }

                                    // Stores in txtDoorID.Tag the ID of the root TREENODES row (no
                                    // parent, no address) of the gateway instance whose Handle
                                    // equals the newly saved PhysicalAddress.
                                    txtDoorID.Tag = Globals.BigQuery.GetScalarRequestValue(string.Format("SELECT [ID] FROM [TREENODES] WHERE INSTANCEGUID='" + Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid + "' AND ID_PARENT_TREENODE IS NULL AND ID_ADDRESS IS NULL AND Handle=" + selectedDevice.PhysicalAddress));

                                    // aggiornamento in base alla scelta effettuata
                                    TreeListNode currentTreeNode = trlDispositivi.FocusedNode;
                                    // Reads the GenericAnalyticDevice_DetailsShowHeader value from
                                    // the SETTINGS table; it is passed to each environment node
                                    // built below.
                                    bool showHeader = DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", Array.Empty<string>(), Array.Empty<string>(), "NAME", "GenericAnalyticDevice_DetailsShowHeader", "VALUE");

                                    // Every environment that contains the device gets its node
                                    // added; the OR keeps the flag true once any environment
                                    // reports an addition.
                                    List<int> idsEnv = Globals.BigQuery.GetIDsEnvironmentByIDDevice(selectedDevice.ID);
                                    bool isDeviceNodesAdded = false;
                                    for (int i = 0; i < idsEnv.Count; i++)
                                    {
                                        // AddDeviceNodeToEnvironmentNode is called for every
                                        // environment in idsEnv, and the flag stays true once any
                                        // of them returns true.
                                        isDeviceNodesAdded = AddDeviceNodeToEnvironmentNode(idsEnv[i], ref currentTreeNode, showHeader,
                                            ref _envNodeByIDDevice, ref _envNodeByIDAddress) || isDeviceNodesAdded;
                                    }

                                    // refresh remoto
                                    if (isDeviceNodesAdded)
                                    {
                                        // The handle returned by Refresh is not used afterwards;
                                        // the refresh request is sent only when at least one
                                        // environment node was added.
                                        long hDummy;
                                        Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111",
                                            "RESERVED_DB_BIGLOGICS_REFRESH", "True", 0, "STRING", out hDummy, BIGServer3.Priority.prLow, "srvWCSService");
                                    }

                                    // Closes the waiting message and gives the form back to the
                                    // user. This runs only on success; a failure is handled by the
                                    // catch block.
                                    MainForm.WCSMainForm.CloseFormWaiting();
                                    this.Enabled = true;
                                    this.Focus();

                                    // Flags that the configuration was changed; this is set only
                                    // after a successful save.
                                    IsDataUpdated = true;
                                }
                            }
                        }
                        else
                        {
                            // Handles empty, non-numeric or negative input: the text goes back to
                            // the stored PhysicalAddress and a "not valid" dialog is shown.
                            _anotherFunctionIsRunning = true;
                            current.Text = selectedDevice.PhysicalAddress;
                            _anotherFunctionIsRunning = false;

                            CheckInOut checkDotID = null;
                            // This branch runs only when the outer test already matched
                            // IDAssaAbloyLock, so the dialog is always created here.
                            if (selectedDevice.IDMelvetoDevice == Globals.IDAssaAbloyLock)
                            {
                                checkDotID = new CheckInOut(CheckInOutDefaultFormType.AssaAbloyDoorIDNotValid);
                            }
                            checkDotID.ShowDialog();  // scelta per rollback
                            checkDotID.Close();
                            checkDotID.Dispose();
                            checkDotID = null;
                        }
                    }
                    else if (selectedDevice.InstanceGUID == Globals.CurrentSaltoGatewayInstanceGuid && selectedDevice.IDMelvetoDevice == Globals.IDSaltoLock)
                    {
                        // A Salto door ID is compared as plain text with no numeric normal form,
                        // so "007" and "7" count as different values. Text made only of spaces
                        // passes the empty check.
                        string oldDoorID = selectedDevice.AccessCode;
                        
                        if (current.Text != "")
                        {
                            // cambiato l'indirizzo fisico del dispositivo
                            if (current.Text != oldDoorID)
                            {
                                // Verifico che non esista gia il door ID per il gateway selezionato
                                string whereClause = string.Format(@"
                                    [DEVICES].[INSTANCEGUID] = '{0}' AND 
                                    [DEVICES].[ID_MELVETO_DEVICE] = '{1}' AND
                                    [DEVICES].[ACCESS_CODE] = '{2}' AND
                                    [DEVICES].[ID] <> {3}"
                                    , Globals.CurrentSaltoGatewayInstanceGuid // 0
                                    , Globals.IDSaltoLock                      // 1
                                    , current.Text.Replace("'", "''")                         // 2
                                    , selectedDevice.ID                                       // 3
                                );
                                // The typed code goes into the clause with its single quotes
                                // doubled, so a code such as O'1 is matched as the literal O'1. As
                                // above, a true result means another lock already uses it.
                                List<BIGDeviceDB> devices = null;
                                if (Globals.BigQuery.GetDevicesByWhereClause(whereClause, out devices))
                                {
                                    _anotherFunctionIsRunning = true;
                                    // Puts back the stored AccessCode before telling the user
                                    // about the duplicate.
                                    current.Text = selectedDevice.AccessCode;
                                    _anotherFunctionIsRunning = false;

                                    CheckInOut checkDotID = new CheckInOut(CheckInOutDefaultFormType.SaltoDoorIDAlreadyExist);
                                    checkDotID.ShowDialog();  // scelta per rollback
                                    checkDotID.Close();
                                    checkDotID.Dispose();
                                }
                                else
                                {
                                    // modifica
                                    selectedDevice.AccessCode = current.Text.ToString();
                                    // Saves only AccessCode. No addresses, tree nodes, waiting
                                    // message or remote refresh are involved for this field.
                                    selectedDevice.SaveChanges(Globals.CurrentUserLogged.Username);
                                    IsDataUpdated = true;
                                }
                            }
                        }
                        else
                        {
                            _anotherFunctionIsRunning = true;
                            current.Text = selectedDevice.AccessCode;
                            _anotherFunctionIsRunning = false;

                            CheckInOut checkDotID = null;
                            // The outer test already matched IDSaltoLock, so the "not valid"
                            // dialog is always created in this branch.
                            if (selectedDevice.IDMelvetoDevice == Globals.IDSaltoLock)
                            {
                                checkDotID = new CheckInOut(CheckInOutDefaultFormType.SaltoDoorIDNotValid);
                            }
                            checkDotID.ShowDialog();  // scelta per rollback
                            checkDotID.Close();
                            checkDotID.Dispose();
                            checkDotID = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the failure. If the form was left disabled by the waiting step, it closes
                // the waiting message and enables the form again so the user is not locked out.
                Globals.BigLogger.LogException(ex);
                if (!this.Enabled)
                {
                    MainForm.WCSMainForm.CloseFormWaiting();
                    this.Enabled = true;
                }
            }
        }




        /// <summary>
        /// Sets the address panel for the selected addresses by comparing each one with the first.
        /// A null entry, or an address on either lock gateway, disables the kind combo. A different
        /// device kind clears the kind combo, and a different gateway data format clears the DPT
        /// combo. The loop stops at the first mismatch. An empty list throws on the first index and
        /// is only logged.
        /// </summary>
        private void SetAddressObjectDetails(BIGAddressDB focusedAddress, List<BIGAddressDB> listSelectedAddress)
        {
            try
            {
                int idCurrentDeviceKind = 0;
                string currentDeviceKindFormat = String.Empty;
                bool breakOut = false;
                bool disableListBox = false;
                bool showKinds = false;

                string iterationCurrentDeviceKindFormat = null;

                List<BIGDeviceKindDB> deviceKinds = null;
                // Loads every device kind once (empty where clause), so the format of each address
                // is looked up in memory instead of queried per address.
                Globals.BigQuery.GetDeviceKindByWhereClause("", out deviceKinds);
                // Ricavo la deviceKind corrente del primo address
                idCurrentDeviceKind = listSelectedAddress[0].IDDeviceKind;
                // Ricavo il GatewayDataFormat della deviceKind corrente del primo address
                currentDeviceKindFormat = deviceKinds.FirstOrDefault(dk => dk.ID == idCurrentDeviceKind)?.GatewayDataFormat ?? "";

                foreach (BIGAddressDB currentAddress in listSelectedAddress)
                {
                    // A null entry stops the comparison and leaves the kind combo disabled and the
                    // DPT combo enabled.
                    if (currentAddress == null)
                    {
                        breakOut = true;
                        disableListBox = true;
                        break;
                    }

                    // Stays true once any address belongs to the Assa Abloy or Salto gateway; both
                    // combos are then disabled at the end.
                    if (currentAddress.InstanceGUID == Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid || currentAddress.InstanceGUID == Globals.CurrentSaltoGatewayInstanceGuid)
                    {
                        showKinds = true;
                    }

                    // A kind mismatch, or any lock-gateway address, clears the kind combo. For
                    // example, kinds 5, 5, 7 clear it at the third address, and the loop stops
                    // there.
                    if ((showKinds) || (idCurrentDeviceKind != currentAddress.IDDeviceKind))
                    {
                        disableListBox = true;
                        // ho trovato un kind diverso nella selezione attuale, quindi vado a deselezionare
                        // la combobox dei kind e la disabilito
                        cmbAddressKind.SelectedText = String.Empty;
                        cmbAddressKind.SelectedIndex = -1;
                        btnAddressChangeDeviceKind.Enabled = false;
                    }

                    // Uso il GatewayDataFormat per il check del dpt
                    iterationCurrentDeviceKindFormat = deviceKinds.FirstOrDefault(dk => dk.ID == currentAddress.IDDeviceKind)?.GatewayDataFormat ?? "";

                    // A format mismatch (or a lock-gateway address) also clears the DPT combo. Two
                    // kinds that share a format clear only the kind combo.
                    if (showKinds || currentDeviceKindFormat != iterationCurrentDeviceKindFormat)
                    {
                        breakOut = true;
                        // ho trovato un DPT diverso nella selezione attuale, quindi vado a deselezionare
                        // la combobox dei dpt e la disabilito
                        cmbAddressDPT.SelectedText = String.Empty;
                        cmbAddressDPT.SelectedIndex = -1;
                        btnAddressChangeDeviceKind.Enabled = false;
                    }

                    // Stops at the first mismatch of either kind, since later addresses cannot
                    // re-enable anything.
                    if (breakOut || disableListBox)
                    {
                        break;
                    }
                }

                // A single selection shows the focused address's name; any other count shows the
                // localized multi-selection text.
                if (listSelectedAddress.Count == 1)
                {
                    txtAddressAddress.Text = focusedAddress.Name;
                }
                else
                {
                    txtAddressAddress.Text = MultiLang.ml.ml_string(661, " /// Multiselezione /// ");
                }


                // The final combo state follows from the flags. Lock-gateway addresses disable
                // both combos, any other mismatch disables only the kind combo, and a uniform
                // selection enables both and selects values.
                if (showKinds)
                {
                    cmbAddressKind.Enabled = false;
                    cmbAddressDPT.Enabled = false;
                }
                else
                {
                    if (disableListBox)
                    {
                        // Gateway diverso o dpt diverso
                        cmbAddressKind.Enabled = false;
                        cmbAddressDPT.Enabled = true;
                    }
                    else
                    {
                        // Tabulati corrispondenti
                        cmbAddressKind.Enabled = true;
                        cmbAddressDPT.Enabled = true;

                        // Takes the format again from the focused address and maps it to a DPT
                        // index through _objDataFormat.
                        currentDeviceKindFormat = deviceKinds.FirstOrDefault(dk => dk.ID == focusedAddress.IDDeviceKind)?.GatewayDataFormat ?? "";

                        cmbAddressDPT.SelectedIndex =
                            Convert.ToInt32(_objDataFormat[currentDeviceKindFormat]);

                        // Refills the kind combo for this format before its index is set from
                        // _objDeviceKinds.
                        LoadDeviceKindsOfDataFormat(currentDeviceKindFormat);

                        // After a format mismatch the DPT is selected but the kind stays
                        // unselected, and the change button stays disabled.
                        if (!breakOut)
                        {
                            cmbAddressKind.SelectedIndex = Convert.ToInt32(_objDeviceKinds[focusedAddress.IDDeviceKind]);
                            btnAddressChangeDeviceKind.Enabled = true;
                        }
                    }
                }
                txtAddressAddress.Enabled = true;

            }
            catch (Exception ex)
            {
                // Errors are logged with the class and method name and the panel is left in
                // whatever state it had reached.
                Globals.BigLogger.LogException(ex, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Works like SetAddressObjectDetails but reads the addresses straight from
        /// trlIndirizziOggetti.Selection and asks the database for each format. Here breakOut marks
        /// a kind mismatch and disableListBox a format mismatch or a null tag. The loop starts at
        /// the second selected node and stops on the first of these.
        /// </summary>
        private void SetAddressObjectDetailsOld()
        {
            try
            {
                string currentDeviceKindFormat = String.Empty;
                int idCurrentDeviceKind = 0;;
                int selectionNumber = 0;
                bool breakOut = false;
                bool disableListBox = false;

                // Ricavo la deviceKind corrente del primo address
                idCurrentDeviceKind = ((BIGAddressDB)(trlIndirizziOggetti).Selection[selectionNumber].Tag).IDDeviceKind;

                // Ricavo il GatewayDataFormat della deviceKind corrente del primo address
                currentDeviceKindFormat = Globals.BigQuery.GetDeviceKindGatewayDataFormatByID(idCurrentDeviceKind).ToString();
                // The first selected node is the reference, so comparison starts from index 1;
                // with a single selection the loop body never runs.
                selectionNumber++;

                // Both flags appear in the loop condition, so any mismatch or null tag ends the
                // scan after the current node.
                for (; selectionNumber < trlIndirizziOggetti.Selection.Count && !disableListBox && !breakOut; selectionNumber++)
                {
                    if (trlIndirizziOggetti.Selection[selectionNumber].Tag != null)
                    {
                        // A different kind clears the kind combo and disables the change button
                        // but leaves the DPT combo as it is.
                        if (idCurrentDeviceKind != ((BIGAddressDB)(trlIndirizziOggetti).Selection[selectionNumber].Tag).IDDeviceKind && !breakOut)
                        {
                            // ho trovato un kind diverso nella selezione attuale, quindi vado a deselezionare
                            // la combobox dei kind e la disabilito
                            cmbAddressKind.SelectedText = String.Empty;
                            cmbAddressKind.SelectedIndex = -1;
                            breakOut = true;
                            btnAddressChangeDeviceKind.Enabled = false;
                        }

                        // Uso il GatewayDataFormat
                        if (currentDeviceKindFormat != Globals.BigQuery.GetDeviceKindGatewayDataFormatByID(((BIGAddressDB)(trlIndirizziOggetti).Selection[selectionNumber].Tag).IDDeviceKind))
                        {
                            // ho trovato un DPT diverso nella selezione attuale, quindi vado a deselezionare
                            // la combobox dei dpt e la disabilito
                            cmbAddressDPT.SelectedText = String.Empty;
                            cmbAddressDPT.SelectedIndex = -1;
                            // A different format clears the DPT combo and, through the final
                            // branch, disables the kind combo.
                            disableListBox = true;
                            btnAddressChangeDeviceKind.Enabled = false;
                        }
                    }
                    else
                    {
                        // A node with no Tag ends the scan and leads to the disabled-kind state.
                        disableListBox = true;
                        breakOut = true;
                    }
                }

                // With no format mismatch both combos are enabled and filled from the focused
                // node, not from the first selected one.
                if (!disableListBox)
                {
                    cmbAddressKind.Enabled = true;
                    cmbAddressDPT.Enabled = true;

                    // One selected node shows its name; more show the localized multi-selection
                    // text.
                    if (trlIndirizziOggetti.Selection.Count == 1)
                    {
                        txtAddressAddress.Text = ((BIGAddressDB)(trlIndirizziOggetti).FocusedNode.Tag).Name;
                    }
                    else
                    {
                        txtAddressAddress.Text = MultiLang.ml.ml_string(661, " /// Multiselezione /// ");
                    }

                    idCurrentDeviceKind = ((BIGAddressDB)(trlIndirizziOggetti).FocusedNode.Tag).IDDeviceKind;
                    cmbAddressDPT.SelectedIndex =
                        Convert.ToInt32(_objDataFormat[Globals.BigQuery.GetDeviceKindGatewayDataFormatByID(((BIGAddressDB)(trlIndirizziOggetti).FocusedNode.Tag).IDDeviceKind)]);

                    // Refills the kind list for the focused node's format before selecting a kind
                    // in it.
                    LoadDeviceKindsOfDataFormat(Globals.BigQuery.GetDeviceKindGatewayDataFormatByID(((BIGAddressDB)(trlIndirizziOggetti).FocusedNode.Tag).IDDeviceKind).ToString());

                    // After a kind mismatch the kind combo is enabled but left empty, and the
                    // change button stays disabled.
                    if (!breakOut)
                    {
                        cmbAddressKind.SelectedIndex = Convert.ToInt32(_objDeviceKinds[idCurrentDeviceKind]);
                        btnAddressChangeDeviceKind.Enabled = true;
                    }

                }
                else
                {
                    // After a format mismatch or null tag only the DPT combo stays usable.
                    cmbAddressKind.Enabled = false;
                    cmbAddressDPT.Enabled = true;

                }
                txtAddressAddress.Enabled = true;

            }
            catch (Exception ex)
            {
                Globals.BigLogger.LogException(ex, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }


        #region Salto
        /// <summary>
        /// Runs when the Salto device number editor loses focus. A non-negative integer is written
        /// back in normal form for any device, but it is saved to PhysicalAddress only for a Salto
        /// lock on the current Salto gateway. Saving a new number rebuilds the Salto addresses,
        /// tree nodes and environment entries like the Assa Abloy door ID path.
        /// </summary>
        private void txtSaltoDeviceNumber_Leave(object sender, EventArgs e)
        {
            try
            {
                // Same reentrancy guard as the door ID handler, shared through
                // _anotherFunctionIsRunning.
                if (!_anotherFunctionIsRunning)
                {
                    TextEdit current = (TextEdit)sender;
                    BIGDeviceDB selectedDevice = (BIGDeviceDB)trlDispositivi.FocusedNode.Tag;

                    // -1 means no stored number; a stored value that does not parse becomes 0 and
                    // is treated as a change, not a first assignment.
                    int oldDeviceNumber = -1;
                    if (selectedDevice.PhysicalAddress != "")
                    {
                        Int32.TryParse(selectedDevice.PhysicalAddress, out oldDeviceNumber);
                    }

                    Int32 newDeviceNumber = -1;
                    // For example "015" parses to 15 and passes, while "-1" and "x" go to the
                    // revert branch.
                    if (current.Text != "" && Int32.TryParse(current.Text, out newDeviceNumber) && newDeviceNumber > -1)
                    {

                        // se il testo è diverso lo converte a intero per eliminare gli zeri davanti o il formato diverso del numero
                        if (current.Text != newDeviceNumber.ToString())
                        {
                            // Writes the normal form (for example "15" for "015") without
                            // triggering another round of validation.
                            _anotherFunctionIsRunning = true;
                            current.Text = newDeviceNumber.ToString();
                            _anotherFunctionIsRunning = false;
                        }

                        // NB: posso cambiare solo in caso di dispositivo Salto
                        // cambiato l'indirizzo fisico del dispositivo
                        if (newDeviceNumber != oldDeviceNumber && selectedDevice.InstanceGUID == Globals.CurrentSaltoGatewayInstanceGuid && selectedDevice.IDMelvetoDevice == Globals.IDSaltoLock)
                        {
                            // Verifico che non esista gia il device number per il gateway selezionato
                            string whereClause = string.Format(@"
                                [DEVICES].[INSTANCEGUID] = '{0}' AND 
                                [DEVICES].[ID_MELVETO_DEVICE] = '{1}' AND
                                [DEVICES].[PHYSICAL_ADDRESS] = '{2}' AND
                                [DEVICES].[ID] <> {3}"
                                , Globals.CurrentSaltoGatewayInstanceGuid              // 0
                                , Globals.IDSaltoLock                                   // 1
                                , current.Text                                                     // 2
                                , selectedDevice.ID                                                // 3
                            );
                            List<BIGDeviceDB> devices = null;
                            // A true result means another Salto lock on this gateway already has
                            // the number; the text is reverted and a dialog explains why.
                            if (Globals.BigQuery.GetDevicesByWhereClause(whereClause, out devices))
                            {
                                _anotherFunctionIsRunning = true;
                                current.Text = selectedDevice.PhysicalAddress;
                                _anotherFunctionIsRunning = false;

                                CheckInOut checkDotID = new CheckInOut(CheckInOutDefaultFormType.SaltoDoorNumberAlreadyExist);
                                checkDotID.ShowDialog();  // scelta per rollback
                                checkDotID.Close();
                                checkDotID.Dispose();
                            }
                            else
                            {
                                // Mostro del maschera d'attesa
                                this.Enabled = false;
                                // Disables the form behind the waiting message; the success path
                                // below or the catch block undoes it.
                                Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingConfiguration, ConstantsTranslatable.MessagePleaseWait);



                                // The first assignment saves, creates addresses and marks the
                                // node. A change removes the old tree nodes and database addresses
                                // before saving and recreating them.
                                if (oldDeviceNumber == -1)
                                {
                                    selectedDevice.PhysicalAddress = newDeviceNumber.ToString();
                                    selectedDevice.SaveChanges(Globals.CurrentUserLogged.Username);
                                    // creazione indirizzi Salto
                                    CreateSaltoAddressesForDevice(selectedDevice);
                                    // aggiunta alle cache per aggiornare le sezioni dove è presente il dispositivo
                                    // NB: dopo CreateSaltoAddressesForDevice
                                    trlDispositivi.FocusedNode.StateImageIndex = 27;
                                    // Updates the environment cache after
                                    // CreateSaltoAddressesForDevice, in the same order as the Assa
                                    // Abloy path.
                                    ConfigurationUtilities.UpdateAllInEnvironments(selectedDevice, ref _envNodeByIDDevice);
                                }
                                else
                                {
                                    // cancellazione indirizzi Salto
                                    DeleteSaltoAddressesTreeNodes(selectedDevice);
                                    // Removes the stored Salto addresses after their tree nodes,
                                    // then the device is saved with the new number before the
                                    // addresses are rebuilt.
                                    WCSDeviceManager.DeleteDeviceSaltoAddresses(selectedDevice.ID);
                                    // modifica
                                    selectedDevice.PhysicalAddress = newDeviceNumber.ToString();
                                    selectedDevice.SaveChanges(Globals.CurrentUserLogged.Username);
                                    // ricreazione indirizzi Salto
                                    CreateSaltoAddressesForDevice(selectedDevice);
                                }

                                // Stores in txtDoorID.Tag the root TREENODES ID of the Salto
                                // gateway whose Handle equals the new number.
                                txtDoorID.Tag = Globals.BigQuery.GetScalarRequestValue(string.Format("SELECT [ID] FROM [TREENODES] WHERE INSTANCEGUID='" + Globals.CurrentSaltoGatewayInstanceGuid + "' AND ID_PARENT_TREENODE IS NULL AND ID_ADDRESS IS NULL AND Handle=" + selectedDevice.PhysicalAddress));

                                // aggiornamento in base alla scelta effettuata
                                TreeListNode currentTreeNode = trlDispositivi.FocusedNode;
                                bool showHeader = DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", Array.Empty<string>(), Array.Empty<string>(), "NAME", "GenericAnalyticDevice_DetailsShowHeader", "VALUE");

                                // Adds the device node to every environment it belongs to; any
                                // single addition is enough to trigger the refresh below.
                                List<int> idsEnv = Globals.BigQuery.GetIDsEnvironmentByIDDevice(selectedDevice.ID);
                                bool isDeviceNodesAdded = false;
                                for (int i = 0; i < idsEnv.Count; i++)
                                {
                                    // AddDeviceNodeToEnvironmentNode is called for every
                                    // environment in idsEnv, and the flag stays true once any of
                                    // them returns true.
                                    isDeviceNodesAdded = AddDeviceNodeToEnvironmentNode(idsEnv[i], ref currentTreeNode, showHeader,
                                        ref _envNodeByIDDevice, ref _envNodeByIDAddress) || isDeviceNodesAdded;
                                }

                                // refresh remoto
                                if (isDeviceNodesAdded)
                                {
                                    // Asks the server for a refresh only when environment nodes
                                    // were added; the returned handle is not read.
                                    long hDummy;
                                    Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111",
                                        "RESERVED_DB_BIGLOGICS_REFRESH", "True", 0, "STRING", out hDummy, BIGServer3.Priority.prLow, "srvWCSService");
                                }

                                // Closes the waiting message, enables the form again and returns
                                // focus to it.
                                MainForm.WCSMainForm.CloseFormWaiting();
                                this.Enabled = true;
                                this.Focus();


                                // Marks the configuration as changed after a successful save.
                                IsDataUpdated = true;
                            }
                        }
                    }
                    else
                    {
                        // Invalid input puts back the stored PhysicalAddress without triggering
                        // validation again.
                        _anotherFunctionIsRunning = true;
                        current.Text = selectedDevice.PhysicalAddress;
                        _anotherFunctionIsRunning = false;

                        CheckInOut checkDeviceNumber = null;
                        if (selectedDevice.IDMelvetoDevice == Globals.IDSaltoLock)
                        {
                            checkDeviceNumber = new CheckInOut(CheckInOutDefaultFormType.SaltoDoorNumberNotValid);
                        }
                        checkDeviceNumber.ShowDialog();  // scelta per rollback
                        checkDeviceNumber.Close();
                        checkDeviceNumber.Dispose();
                        checkDeviceNumber = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the failure and, if the waiting step had disabled the form, closes the
                // message and enables the form again.
                Globals.BigLogger.LogException(ex);
                if (!this.Enabled)
                {
                    MainForm.WCSMainForm.CloseFormWaiting();
                    this.Enabled = true;
                }
            }
        }

        #endregion
        #endregion

    }
}
