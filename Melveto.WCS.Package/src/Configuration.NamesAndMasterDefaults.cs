/*
 * Event handlers of the Configuration ribbon form that keep its tree lists consistent when the
 * user edits devices, master zones, master functions and rooms. The tree lists are trlDispositivi,
 * trlAmbienti, trlAree and trlIndirizziOggetti. Edits are written to the database through
 * Globals.BigQuery, the BIG*DB objects and ConfigurationUtilities, and then mirrored into every
 * tree node that shows the same entity. The lookup tables _envNodeByIDDevice,
 * _areaNodeByIDMasterFunction and _envNodeByIDMasterFunction map an ID to an ArrayList of those
 * nodes. The EditValueChanged and combo handlers do nothing while _anotherFunctionIsRunning is
 * set, which keeps programmatic control updates from being treated as user edits. Handlers that
 * change data set IsDataUpdated to true.
 */
using BIG.Database;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Static.Models.BIG;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraNavBar;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using MLRuntime;
using MultiLang;
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Windows.Forms;

namespace Melveto.WCS.Package
{
    public partial class Configuration : RibbonForm
    {
        /// <summary>
        /// Shared by the device text fields. Each field's Tag holds its field index as text. If the
        /// Tag does not parse as an int, nothing is updated and IsDataUpdated stays unchanged.
        /// </summary>
        private void txtDeviceDescription_EditValueChanged(object sender, EventArgs e)
        {
            if (!this._anotherFunctionIsRunning)
            {
                TextEdit textEdit = (TextEdit)sender;
                int fieldIndex;
                // Assumes the focused node of the device tree carries a BIGDeviceDB in its Tag. A
                // null focus or a different Tag type throws, and this handler has no catch.
                BIGDeviceDB device = (BIGDeviceDB)this.trlDispositivi.FocusedNode.Tag;
                if (int.TryParse(textEdit.Tag.ToString(), out fieldIndex))
                {
                    // Only field 0 changes the captions in the device, environment and area trees.
                    // The other fields still reach the lock-name updates and ReviewDevice below.
                    if (fieldIndex == 0)
                    {
                        // TP access control and ByMe devices show the bare text, and their text is
                        // also copied into txtDeviceName. Every other device is captioned with its
                        // physical address, a space, then the text. For example, address "1.1.5"
                        // and text "Kitchen" give "1.1.5 Kitchen".
                        if (WCSDeviceManager.DeviceIsTPAccessControl(device.IDMelvetoDevice) || WCSDeviceManager.DeviceIsByMe(device.IDMelvetoDevice))
                        {
                            txtDeviceName.Text = textEdit.Text;
                            trlDispositivi.FocusedNode.SetValue(ConstantsTranslatable.ColonnaTreeDispositivi, textEdit.Text);
                        }
                        else
                        {
                            this.trlDispositivi.FocusedNode.SetValue(ConstantsTranslatable.ColonnaTreeDispositivi, device.PhysicalAddress + " " + textEdit.Text);
                        }
                        // The lookup returns null for a device that has no nodes outside the
                        // device tree. Otherwise it holds every node showing the device. Each node
                        // is matched to its tree by TreeList.Name because each tree writes to its
                        // own caption column.
                        if (this._envNodeByIDDevice[device.ID] != null)
                        {
                            ArrayList nodes = (ArrayList)this._envNodeByIDDevice[device.ID];
                            for (int i = 0; i < nodes.Count; i++)
                            {
                                TreeListNode treeListNode = (TreeListNode)nodes[i];
                                if (treeListNode.TreeList.Name == this.trlAmbienti.Name)
                                {
                                    if (WCSDeviceManager.DeviceIsTPAccessControl(device.IDMelvetoDevice) || WCSDeviceManager.DeviceIsByMe(device.IDMelvetoDevice))
                                    {
                                        treeListNode.SetValue(ConstantsTranslatable.ColonnaTreeAmbienti, textEdit.Text);
                                    }
                                    else
                                    {
                                        treeListNode.SetValue(ConstantsTranslatable.ColonnaTreeAmbienti, device.PhysicalAddress + " " + textEdit.Text);
                                    }
                                }
                                else
                                {
                                    // Nodes that belong to neither the environment tree nor the
                                    // area tree are left untouched.
                                    if (treeListNode.TreeList.Name == this.trlAree.Name)
                                    {
                                        if (WCSDeviceManager.DeviceIsTPAccessControl(device.IDMelvetoDevice) || WCSDeviceManager.DeviceIsByMe(device.IDMelvetoDevice))
                                        {
                                            treeListNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, textEdit.Text);
                                        }
                                        else
                                        {
                                            treeListNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, device.PhysicalAddress + " " + textEdit.Text);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Runs for any field index. It looks for the top-level "Assa Abloy" group in
                    // the address tree, then for the child whose Tag text equals txtDoorID.Tag.
                    // That child is captioned "address - text", using a hyphen separator rather
                    // than the single space used above.
                    if (device.IDMelvetoDevice == Globals.IDAssaAbloyLock)
                    {
                        for (int j = 0; j < this.trlIndirizziOggetti.Nodes.Count; j++)
                        {
                            if (this.trlIndirizziOggetti.Nodes[j].GetValue(ConstantsTranslatable.ColonnaTreeIndirizziOggetti).ToString() == "Assa Abloy")
                            {
                                for (int k = 0; k < this.trlIndirizziOggetti.Nodes[j].Nodes.Count; k++)
                                {
                                    if (this.trlIndirizziOggetti.Nodes[j].Nodes[k].Tag != null && this.trlIndirizziOggetti.Nodes[j].Nodes[k].Tag.ToString() == this.txtDoorID.Tag.ToString())
                                    {
                                        this.trlIndirizziOggetti.Nodes[j].Nodes[k].SetValue(ConstantsTranslatable.ColonnaTreeIndirizziOggetti, device.PhysicalAddress + " - " + textEdit.Text);
                                        // Only the first matching door node is renamed.
                                        break;
                                    }
                                }
                                // Only the first "Assa Abloy" group is searched, whether or not a
                                // door matched in it.
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Same search and caption format as the branch above, under the top-level
                        // "Salto" group.
                        if (device.IDMelvetoDevice == Globals.IDSaltoLock)
                        {
                            for (int l = 0; l < this.trlIndirizziOggetti.Nodes.Count; l++)
                            {
                                if (this.trlIndirizziOggetti.Nodes[l].GetValue(ConstantsTranslatable.ColonnaTreeIndirizziOggetti).ToString() == "Salto")
                                {
                                    for (int m = 0; m < this.trlIndirizziOggetti.Nodes[l].Nodes.Count; m++)
                                    {
                                        if (this.trlIndirizziOggetti.Nodes[l].Nodes[m].Tag != null && this.trlIndirizziOggetti.Nodes[l].Nodes[m].Tag.ToString() == this.txtDoorID.Tag.ToString())
                                        {
                                            this.trlIndirizziOggetti.Nodes[l].Nodes[m].SetValue(ConstantsTranslatable.ColonnaTreeIndirizziOggetti, device.PhysicalAddress + " - " + textEdit.Text);
                                            break;
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    // Passes the edited text and its field index to ReviewDevice together with the
                    // device tree. This happens after the captions are updated, and runs for every
                    // parsed index.
                    ConfigurationUtilities.ReviewDevice(this.trlDispositivi, textEdit.Text, fieldIndex);
                    this.IsDataUpdated = true;
                }
            }
        }

        /// <summary>
        /// Opens the address/object configuration dialog modally. It is closed and disposed once
        /// ShowDialog returns, and exceptions from it are discarded.
        /// </summary>
        private void btnAddressObjectConfiguration_Click(object sender, EventArgs e)
        {
            try
            {
                AddressesObjectsConfiguration addressesObjectsConfiguration = new AddressesObjectsConfiguration();
                addressesObjectsConfiguration.ShowDialog();
                addressesObjectsConfiguration.Close();
                addressesObjectsConfiguration.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reopens the name dialog until the user either cancels or enters a name not yet used by a
        /// master zone. nameAccepted becomes false only on a duplicate, so a cancel ends the loop
        /// with nothing created.
        /// </summary>
        private void btnNewMasterZone_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                bool nameAccepted = true;
                do
                {
                    NewMasterZoneFunction newMasterZoneFunction = new NewMasterZoneFunction(false);
                    newMasterZoneFunction.ShowDialog();
                    if (newMasterZoneFunction.Confirmation)
                    {
                        // Counts MASTER_ZONE rows that already have the entered name, with the
                        // name passed through Conversion.StrToSQL. Only a count of 0 creates the
                        // zone.
                        if (Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("SELECT COUNT(ID) FROM MASTER_ZONE WHERE NAME='" + Conversion.StrToSQL(newMasterZoneFunction.MasterZoneFunctionName) + "'")) == 0)
                        {
                            nameAccepted = true;
                            // The zone is saved under the logged-in user before any tree node is
                            // built, so the node Tag that follows holds the saved object.
                            BIGMasterZoneDB masterZone = new BIGMasterZoneDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                            masterZone.Name = newMasterZoneFunction.MasterZoneFunctionName;
                            masterZone.SaveChanges(Globals.CurrentUserLogged.Username);
                            // The new zone becomes the last child of whatever node is focused in
                            // trlAree. Every following LastNode reference depends on that focus
                            // not changing in between.
                            this.trlAree.AppendNode(string.Empty, this.trlAree.FocusedNode);
                            this.trlAree.FocusedNode.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, masterZone.Name);
                            this.trlAree.FocusedNode.LastNode.Tag = masterZone;
                            this.trlAree.FocusedNode.LastNode.StateImageIndex = 8;
                            // Each new zone gets two fixed child folders, tagged with the marker
                            // strings "RootMasterEnvironment" and "RootMasterFunction". Their
                            // captions come from ml.ml_string with fallback text.
                            this.trlAree.AppendNode(string.Empty, this.trlAree.FocusedNode.LastNode);
                            this.trlAree.FocusedNode.LastNode.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, ml.ml_string(666, "Ambienti"));
                            this.trlAree.FocusedNode.LastNode.LastNode.StateImageIndex = 2;
                            this.trlAree.FocusedNode.LastNode.LastNode.Tag = "RootMasterEnvironment";
                            this.trlAree.AppendNode(string.Empty, this.trlAree.FocusedNode.LastNode);
                            this.trlAree.FocusedNode.LastNode.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, ml.ml_string(352, "Master di Funzioni"));
                            this.trlAree.FocusedNode.LastNode.LastNode.StateImageIndex = 9;
                            this.trlAree.FocusedNode.LastNode.LastNode.Tag = "RootMasterFunction";
                            // Moves the focus onto the new zone node, which is the parent's
                            // LastNode.
                            this.trlAree.FocusedNode = this.trlAree.FocusedNode.LastNode;
                            this.IsDataUpdated = true;
                        }
                        else
                        {
                            // Shows the duplicate-name message, then clears nameAccepted so the
                            // loop opens a fresh dialog.
                            MessageBox.Show(ml.ml_string(667, "Esiste già un master di zone con questo nome!"));
                            nameAccepted = false;
                        }
                    }
                    else
                    {
                        nameAccepted = true;
                    }
                    // Each pass disposes its own dialog instance, whatever the outcome.
                    newMasterZoneFunction.Close();
                    newMasterZoneFunction.Dispose();
                    newMasterZoneFunction = null;
                }
                while (!nameAccepted);
            }
            catch (Exception exception)
            {
                Globals.BigLogger?.LogException(exception);
            }
        }

        /// <summary>
        /// Applies txtMasterFunctionName to the master function shown in the environment tree. The
        /// area-node lookup is passed by ref, so the helper receives the field itself rather than a
        /// copy of the reference.
        /// </summary>
        private void txtIdentificationManualSelected_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (!this._anotherFunctionIsRunning)
                {
                    ConfigurationUtilities.ReviewMasterFunction(this.trlAmbienti, this.txtMasterFunctionName.Text, ref this._areaNodeByIDMasterFunction);
                    this.IsDataUpdated = true;
                }
            }
            catch (Exception exception)
            {
                Globals.BigLogger?.LogException(exception);
            }
        }

        /// <summary>
        /// Updates the master function through the area tree, then writes the same text as the
        /// focused area node's caption.
        /// </summary>
        private void txtMasterZoneMasterFunction_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (!this._anotherFunctionIsRunning)
                {
                    ConfigurationUtilities.ReviewMasterFunction(this.trlAree, this.txtMasterZoneMasterFunction.Text);
                    this.trlAree.FocusedNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, this.txtMasterZoneMasterFunction.Text);
                    this.IsDataUpdated = true;
                }
            }
            catch (Exception exception)
            {
                Globals.BigLogger?.LogException(exception);
            }
        }

        /// <summary>
        /// Makes the same ReviewMasterFunction call as the master-zone field handler, reading
        /// txtMasterZoneMasterFunction, but leaves the node caption unchanged.
        /// </summary>
        private void txtIdentificationAssociatedSelected_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (!this._anotherFunctionIsRunning)
                {
                    ConfigurationUtilities.ReviewMasterFunction(this.trlAree, this.txtMasterZoneMasterFunction.Text);
                    this.IsDataUpdated = true;
                }
            }
            catch (Exception exception)
            {
                Globals.BigLogger?.LogException(exception);
            }
        }

        /// <summary>
        /// Renames the master zone, then writes the caption onto the zone node.
        /// </summary>
        private void txtMasterZoneName_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (!this._anotherFunctionIsRunning)
                {
                    ConfigurationUtilities.RenameMasterZone(this.trlAree, this.txtMasterZoneName.Text);
                    this.IsDataUpdated = true;
                    // If the focused node is the zone itself, its own caption changes. Otherwise
                    // the zone is taken to be two levels up, as with a node under one of the fixed
                    // folders added when a zone is created. A null Tag throws here and is logged.
                    if (this.trlAree.FocusedNode.Tag.GetType() == typeof(BIGMasterZoneDB))
                    {
                        this.trlAree.FocusedNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, this.txtMasterZoneName.Text);
                    }
                    else
                    {
                        this.trlAree.FocusedNode.ParentNode.ParentNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, this.txtMasterZoneName.Text);
                    }
                }
            }
            catch (Exception exception)
            {
                Globals.BigLogger?.LogException(exception);
            }
        }

        /// <summary>
        /// For each parent node in the list, refreshes the state image of the first child whose
        /// device ID matches. The loop keeps running after a match, but found stops any later
        /// duplicate from being refreshed. Every child Tag is cast to BIGDeviceDB.
        /// </summary>
        private void SetDeviceTreeNodeIconInChildNodes(BIGDeviceDB Device, ArrayList Parent)
        {
            try
            {
                for (int i = 0; i < Parent.Count; i++)
                {
                    TreeListNode treeListNode = (TreeListNode)Parent[i];
                    bool found = false;
                    for (int j = 0; j < treeListNode.Nodes.Count; j++)
                    {
                        if (!found && ((BIGDeviceDB)treeListNode.Nodes[j].Tag).ID == Device.ID)
                        {
                            ConfigurationUtilities.LoadNodeDeviceStateImage(treeListNode.Nodes[j], Device, false, false, false);
                            found = true;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Globals.BigLogger?.LogException(exception);
            }
        }

        private void btnEsc_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Checks on leave that no other ENVIRONMENT row uses the entered room number, excluding
        /// the environment's own ID. On a clash, the environment is reviewed with an empty number.
        /// </summary>
        private void txtNRoom_Leave(object sender, EventArgs e)
        {
            try
            {
                if (!this._anotherFunctionIsRunning)
                {
                    // The focused environment node is used only when nothing else is running and
                    // its Tag is not null. A null Tag skips the check.
                    if (this.trlAmbienti.FocusedNode.Tag != null && Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue(string.Concat(new string[]
                    {
                        "SELECT COUNT(ID) FROM ENVIRONMENT WHERE N_ROOM='",
                        Conversion.StrToSQL(this.txtEnvironmentNumber.Text),
                        "' AND ID<>",
                        ((BIGEnvironmentDB)this.trlAmbienti.FocusedNode.Tag).ID.ToString()
                    }))) > 0)
                    {
                        // The guard is raised while the message box is open, so handlers fired by
                        // the resulting focus changes skip their work.
                        this._anotherFunctionIsRunning = true;
                        MessageBox.Show(ml.ml_string(672, "Un'altra stanza possiede già questo numero"));
                        this._anotherFunctionIsRunning = false;
                        // When the kind combo is enabled, the type comes from its selection.
                        // Otherwise the environment keeps its stored TypeEnvironment.
                        if (this.cmbEnvironmentKind.Enabled)
                        {
                            ConfigurationUtilities.ReviewEnvironment((BIGEnvironmentDB)this.trlAmbienti.Selection[0].Tag, this.GetTypeEnvironmentByCmbEnvironmentKindIndex(this.cmbEnvironmentKind.SelectedIndex), string.Empty, this.txtEnvironmentDescription.Text, ref this._nodeByIDEnvironment);
                        }
                        else
                        {
                            ConfigurationUtilities.ReviewEnvironment((BIGEnvironmentDB)this.trlAmbienti.Selection[0].Tag, ((BIGEnvironmentDB)this.trlAmbienti.Selection[0].Tag).TypeEnvironment, string.Empty, this.txtEnvironmentDescription.Text, ref this._nodeByIDEnvironment);
                        }
                        // Only this branch clears the number box. The other branch reverts the
                        // stored number but leaves the typed text.
                        this.txtEnvironmentNumber.Text = string.Empty;
                    }
                }
                else
                {
                    // While another function is running, the focused node may already have
                    // changed, so the check uses _lastEnvironmentNode instead.
                    if (Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue(string.Concat(new string[]
                    {
                        "SELECT COUNT(ID) FROM ENVIRONMENT WHERE N_ROOM='",
                        Conversion.StrToSQL(this.txtEnvironmentNumber.Text),
                        "' AND ID<>",
                        ((BIGEnvironmentDB)this._lastEnvironmentNode.Tag).ID.ToString()
                    }))) > 0)
                    {
                        MessageBox.Show(ml.ml_string(672, "Un'altra stanza possiede già questo numero"));
                        if (this.cmbEnvironmentKind.Enabled)
                        {
                            ConfigurationUtilities.ReviewEnvironment((BIGEnvironmentDB)this._lastEnvironmentNode.Tag, this.GetTypeEnvironmentByCmbEnvironmentKindIndex(this.cmbEnvironmentKind.SelectedIndex), string.Empty, this.txtEnvironmentDescription.Text, ref this._nodeByIDEnvironment);
                        }
                        else
                        {
                            ConfigurationUtilities.ReviewEnvironment((BIGEnvironmentDB)this._lastEnvironmentNode.Tag, ((BIGEnvironmentDB)this._lastEnvironmentNode.Tag).TypeEnvironment, string.Empty, this.txtEnvironmentDescription.Text, ref this._nodeByIDEnvironment);
                        }
                    }
                }
                // Set on every call, including when no clash was found or nothing was checked.
                this.IsDataUpdated = true;
            }
            catch (Exception exception)
            {
                Globals.BigLogger.LogException(exception);
            }
        }

        /// <summary>
        /// Removes a device's default master function, starting from a device node in the
        /// environment tree. Nothing happens when IDMasterFunctionDefault is 0 or less.
        /// </summary>
        private void btnDeleteParentMasterAsHisMasterDefault2_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                BIGMasterFunctionDB masterFunction = (BIGMasterFunctionDB)this.trlAmbienti.FocusedNode.ParentNode.Tag;
                BIGDeviceDB device = (BIGDeviceDB)this.trlAmbienti.FocusedNode.Tag;
                if (device.IDMasterFunctionDefault > 0)
                {
                    // The old ID is kept because it is the key for finding the nodes whose icons
                    // must be redrawn after the default is cleared.
                    int previousMasterFunctionDefault = device.IDMasterFunctionDefault;
                    device.IDMasterFunctionDefault = 0;
                    // Only the value 2 of CheckoutDisabling and of CheckoutForceSpeed is reset to
                    // 0, and CheckoutRestoreMasterSetpoint is cleared. Any other checkout value is
                    // kept.
                    if (device.CheckoutDisabling == 2)
                    {
                        device.CheckoutDisabling = 0;
                    }
                    if (device.CheckoutForceSpeed == 2)
                    {
                        device.CheckoutForceSpeed = 0;
                    }
                    if (device.CheckoutRestoreMasterSetpoint)
                    {
                        device.CheckoutRestoreMasterSetpoint = false;
                    }
                    // Saves first, then refreshes the device tree and the focused node's icon from
                    // the saved object.
                    device.SaveChanges(Globals.CurrentUserLogged.Username);
                    ConfigurationUtilities.UpdateDeviceinDeviceTree(device, ref this._deviceNodeByIDDevice);
                    ConfigurationUtilities.LoadNodeDeviceStateImage(this.trlAmbienti.FocusedNode, device, false, false, false);
                    // In every area node listed under the previous master function, only the first
                    // child with this device's ID gets its icon reloaded. Every child Tag is cast
                    // to BIGDeviceDB.
                    if (this._areaNodeByIDMasterFunction[previousMasterFunctionDefault] != null)
                    {
                        ArrayList areaNodes = (ArrayList)this._areaNodeByIDMasterFunction[previousMasterFunctionDefault];
                        for (int i = 0; i < areaNodes.Count; i++)
                        {
                            TreeListNode treeListNode = (TreeListNode)areaNodes[i];
                            int nodeIndex = 0;
                            while (nodeIndex < treeListNode.Nodes.Count)
                            {
                                if (((BIGDeviceDB)treeListNode.Nodes[nodeIndex].Tag).ID == device.ID)
                                {
                                    ConfigurationUtilities.LoadNodeDeviceStateImage(treeListNode.Nodes[nodeIndex], device, false, false, false);
                                    break;
                                }
                                nodeIndex++;
                            }
                        }
                    }
                    // Same refresh for the environment-tree nodes listed under the previous master
                    // function.
                    if (this._envNodeByIDMasterFunction[previousMasterFunctionDefault] != null)
                    {
                        ArrayList environmentNodes = (ArrayList)this._envNodeByIDMasterFunction[previousMasterFunctionDefault];
                        for (int i = 0; i < environmentNodes.Count; i++)
                        {
                            TreeListNode treeListNode2 = (TreeListNode)environmentNodes[i];
                            int nodeIndex = 0;
                            while (nodeIndex < treeListNode2.Nodes.Count)
                            {
                                if (((BIGDeviceDB)treeListNode2.Nodes[nodeIndex].Tag).ID == device.ID)
                                {
                                    ConfigurationUtilities.LoadNodeDeviceStateImage(treeListNode2.Nodes[nodeIndex], device, false, false, false);
                                    break;
                                }
                                nodeIndex++;
                            }
                        }
                    }
                    this.IsDataUpdated = true;
                }
            }
            catch (Exception exception)
            {
                Globals.BigLogger?.LogException(exception);
            }
        }

        /// <summary>
        /// Same steps as the environment-tree variant, starting from the focused node in the area
        /// tree.
        /// </summary>
        private void btnDeleteParentMasterAsHisMasterDefault_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                BIGMasterFunctionDB masterFunction = (BIGMasterFunctionDB)this.trlAree.FocusedNode.ParentNode.Tag;
                BIGDeviceDB device = (BIGDeviceDB)this.trlAree.FocusedNode.Tag;
                if (device.IDMasterFunctionDefault > 0)
                {
                    int previousMasterFunctionDefault = device.IDMasterFunctionDefault;
                    device.IDMasterFunctionDefault = 0;
                    if (device.CheckoutDisabling == 2)
                    {
                        device.CheckoutDisabling = 0;
                    }
                    if (device.CheckoutForceSpeed == 2)
                    {
                        device.CheckoutForceSpeed = 0;
                    }
                    if (device.CheckoutRestoreMasterSetpoint)
                    {
                        device.CheckoutRestoreMasterSetpoint = false;
                    }
                    device.SaveChanges(Globals.CurrentUserLogged.Username);
                    ConfigurationUtilities.UpdateDeviceinDeviceTree(device, ref this._deviceNodeByIDDevice);
                    ConfigurationUtilities.LoadNodeDeviceStateImage(this.trlAree.FocusedNode, device, false, false, false);
                    if (this._areaNodeByIDMasterFunction[previousMasterFunctionDefault] != null)
                    {
                        ArrayList areaNodes = (ArrayList)this._areaNodeByIDMasterFunction[previousMasterFunctionDefault];
                        for (int i = 0; i < areaNodes.Count; i++)
                        {
                            TreeListNode treeListNode = (TreeListNode)areaNodes[i];
                            int nodeIndex = 0;
                            while (nodeIndex < treeListNode.Nodes.Count)
                            {
                                if (((BIGDeviceDB)treeListNode.Nodes[nodeIndex].Tag).ID == device.ID)
                                {
                                    ConfigurationUtilities.LoadNodeDeviceStateImage(treeListNode.Nodes[nodeIndex], device, false, false, false);
                                    break;
                                }
                                nodeIndex++;
                            }
                        }
                    }
                    if (this._envNodeByIDMasterFunction[previousMasterFunctionDefault] != null)
                    {
                        ArrayList environmentNodes = (ArrayList)this._envNodeByIDMasterFunction[previousMasterFunctionDefault];
                        for (int i = 0; i < environmentNodes.Count; i++)
                        {
                            TreeListNode treeListNode2 = (TreeListNode)environmentNodes[i];
                            int nodeIndex = 0;
                            while (nodeIndex < treeListNode2.Nodes.Count)
                            {
                                if (((BIGDeviceDB)treeListNode2.Nodes[nodeIndex].Tag).ID == device.ID)
                                {
                                    ConfigurationUtilities.LoadNodeDeviceStateImage(treeListNode2.Nodes[nodeIndex], device, false, false, false);
                                    break;
                                }
                                nodeIndex++;
                            }
                        }
                    }
                    this.IsDataUpdated = true;
                }
            }
            catch (Exception exception)
            {
                Globals.BigLogger?.LogException(exception);
            }
        }

        /// <summary>
        /// Unhooks ml_UpdateControls from the static LanguageChanged event, so language changes no
        /// longer call into the disposed form.
        /// </summary>
        public void Configuration_Disposed(object sender, EventArgs e)
        {
            MLRuntime.MLRuntime.LanguageChanged -= new MLRuntime.MLRuntime.LanguageChangedDelegate(this.ml_UpdateControls);
        }

        /// <summary>
        /// A SelectedIndex of -1 means nothing is selected, so the kind list is loaded only for a
        /// real DPT choice. It is loaded from the selected item's text.
        /// </summary>
        private void cmbAddressDPT_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!this._anotherFunctionIsRunning && this.cmbAddressDPT.SelectedIndex != -1)
                {
                    this.LoadDeviceKindsOfDataFormat(Convert.ToString(this.cmbAddressDPT.SelectedItem));
                    this.cmbAddressKind.Enabled = true;
                }
            }
            catch (Exception exception)
            {
                Globals.BigLogger?.LogException(exception);
            }
        }

        /// <summary>
        /// The change-kind button is enabled only once a kind has been selected.
        /// </summary>
        private void cmbAddressKinds_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!this._anotherFunctionIsRunning && this.cmbAddressKind.SelectedIndex != -1)
                {
                    this.btnAddressChangeDeviceKind.Enabled = true;
                }
            }
            catch (Exception exception)
            {
                Globals.BigLogger?.LogException(exception);
            }
        }

        /// <summary>
        /// Stores the radio's index in DOUBLE_THERMOSTAT for the row linking the parent master
        /// function to the focused device. The neutral checkbox is then recomputed from the stored
        /// data.
        /// </summary>
        private void OnRadioDoubleThermostatSelectedIndexChange()
        {
            BIGMasterFunctionDB masterFunction = (BIGMasterFunctionDB)this.trlAmbienti.FocusedNode.ParentNode.Tag;
            Globals.BigQuery.ExecuteNonQueryRequest(string.Concat(new string[]
            {
                "UPDATE MASTERFUNCTION_OBJECTS SET DOUBLE_THERMOSTAT= ",
                this.radioMasterFunctionThermostat.SelectedIndex.ToString(),
                " WHERE ID_MASTERFUNCTION=",
                masterFunction.ID.ToString(),
                " AND ID_DEVICE=",
                ((BIGDeviceDB)this.trlAmbienti.FocusedNode.Tag).ID.ToString()
            }), 30);
            // A zone kind is neutral when NeutralArea is set. A centralized kind is neutral if any
            // of its touch thermostats has the selected half flagged neutral: 0 means A, 1 means
            // B, and 2 needs both A and B. For example, A=1, B=0 and index 2 does not count. Any
            // other kind gives false.
            this.chkMasterFunctionNeutral.Checked = ((masterFunction.Kind == MasterFunctionKind.IsZone && masterFunction.NeutralArea) || (masterFunction.Kind == MasterFunctionKind.IsCentralized && Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("SELECT COUNT([MASTERFUNCTION_OBJECTS].[ID]) FROM [MASTERFUNCTION_OBJECTS] INNER JOIN [DEVICES] ON [DEVICES].[ID]=[MASTERFUNCTION_OBJECTS].[ID_DEVICE] AND [DEVICES].[ID_MELVETO_DEVICE]=" + Globals.IDMelvetoThermostatTouchDevice.ToString() + " AND (([MASTERFUNCTION_OBJECTS].DOUBLE_THERMOSTAT=0 AND [DEVICES].[ThermostatA_NeutralZone]=1) OR ([MASTERFUNCTION_OBJECTS].DOUBLE_THERMOSTAT=1 AND [DEVICES].[ThermostatB_NeutralZone]=1) OR ([MASTERFUNCTION_OBJECTS].DOUBLE_THERMOSTAT=2 AND [DEVICES].[ThermostatA_NeutralZone]=1 AND [DEVICES].[ThermostatB_NeutralZone]=1)) WHERE [ID_MASTERFUNCTION]=" + masterFunction.ID.ToString())) > 0));
            // The checkbox and its label are shown only when the result is true.
            this.chkMasterFunctionNeutral.Visible = this.chkMasterFunctionNeutral.Checked;
            this.lblMasterFunctionNeutral.Visible = this.chkMasterFunctionNeutral.Checked;
            // The group is 96 high while the neutral row is shown and 66 otherwise.
            if (this.chkMasterFunctionNeutral.Visible)
            {
                this.nvgMasterFunction.GroupClientHeight = 96;
                return;
            }
            this.nvgMasterFunction.GroupClientHeight = 66;
        }

        private void rdDoubleThermostat_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.OnRadioDoubleThermostatSelectedIndexChange();
        }

        /// <summary>
        /// Same update and neutral recalculation for a device under a master function in the area
        /// tree. This variant does not resize any group.
        /// </summary>
        private void rdAssociatedDoubleThermostat_SelectedIndexChanged(object sender, EventArgs e)
        {
            BIGMasterFunctionDB masterFunction = (BIGMasterFunctionDB)this.trlAree.FocusedNode.ParentNode.Tag;
            Globals.BigQuery.ExecuteNonQueryRequest(string.Concat(new string[]
            {
                "UPDATE MASTERFUNCTION_OBJECTS SET DOUBLE_THERMOSTAT= ",
                this.radioMasterZoneThermostat.SelectedIndex.ToString(),
                " WHERE ID_MASTERFUNCTION=",
                masterFunction.ID.ToString(),
                " AND ID_DEVICE=",
                ((BIGDeviceDB)this.trlAree.FocusedNode.Tag).ID.ToString()
            }), 30);
            this.chkMasterZoneNeutral.Checked = ((masterFunction.Kind == MasterFunctionKind.IsZone && masterFunction.NeutralArea) || (masterFunction.Kind == MasterFunctionKind.IsCentralized && Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("SELECT COUNT([MASTERFUNCTION_OBJECTS].[ID]) FROM [MASTERFUNCTION_OBJECTS] INNER JOIN [DEVICES] ON [DEVICES].[ID]=[MASTERFUNCTION_OBJECTS].[ID_DEVICE] AND [DEVICES].[ID_MELVETO_DEVICE]=" + Globals.IDMelvetoThermostatTouchDevice.ToString() + " AND (([MASTERFUNCTION_OBJECTS].DOUBLE_THERMOSTAT=0 AND [DEVICES].[ThermostatA_NeutralZone]=1) OR ([MASTERFUNCTION_OBJECTS].DOUBLE_THERMOSTAT=1 AND [DEVICES].[ThermostatB_NeutralZone]=1) OR ([MASTERFUNCTION_OBJECTS].DOUBLE_THERMOSTAT=2 AND [DEVICES].[ThermostatA_NeutralZone]=1 AND [DEVICES].[ThermostatB_NeutralZone]=1)) WHERE [ID_MASTERFUNCTION]=" + masterFunction.ID.ToString())) > 0));
            this.chkMasterZoneNeutral.Visible = this.chkMasterZoneNeutral.Checked;
            this.lblMasterZoneNeutral.Visible = this.chkMasterZoneNeutral.Checked;
        }
    }
}
