/*
 * Keeps the environments tree trlAmbienti and its right-click menu in step with the environment
 * links stored in the database. _nodeByIDEnvironment maps an environment ID to an ArrayList of
 * tree nodes that all show that environment. Each add and remove method walks that whole list, so
 * every copy of the environment in the tree gets the same change. The callers pass BIGHashTable
 * lookups by device or address ID, and these methods keep them in step with the nodes they append
 * or delete. Each method catches any exception and logs it through Globals.BigLogger when one is
 * set, so a failure partway through leaves the earlier steps in place.
 */
using BIG.Database.Classes;
using BIG.Static.Enum;
using BIG.Static.Models.BIG;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Melveto.WCS.Package
{
    public partial class Configuration : RibbonForm
    {
        /// <summary>
        /// On any click the node under the pointer becomes focused. On a right-click the ribbon
        /// buttons are shown or hidden according to the kind of object in the node's Tag, and then
        /// the popup menu ppmEnvironments opens.
        /// </summary>
        private void trlAmbienti_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // The hit test uses the click coordinates, which are client coordinates, so clicks
                // on empty space (no node) are ignored entirely.
                TreeListHitInfo hitInfo = trlAmbienti.CalcHitInfo(new Point(e.X, e.Y));
                if (hitInfo.Node != null)
                {
                    trlAmbienti.FocusedNode = hitInfo.Node;

                    if (e.Button == MouseButtons.Right)
                    {
                        // The selection is reset to just the clicked node, so every branch below
                        // reads Selection[0] as that node.
                        trlAmbienti.Selection.Clear();
                        trlAmbienti.Selection.Add(trlAmbienti.FocusedNode);

                        if (trlAmbienti.Selection[0].Tag != null)
                        {
                            // Fixed root nodes carry a marker string in their Tag instead of a
                            // database object; the manual master function root only offers
                            // creating a manual master function and the timing button.
                            if ((trlAmbienti.Selection[0].Tag).GetType() == typeof(string) && (trlAmbienti.Selection[0].Tag).ToString() == "RootManualMasterFunction")
                            {
                                btnNewCustomEnvironment.Visibility = BarItemVisibility.Never;
                                btnDeleteEnvironment.Visibility = BarItemVisibility.Never;
                                btnNewEnvironment.Visibility = BarItemVisibility.Never;
                                btnNewSuite.Visibility = BarItemVisibility.Never;
                                btnNewMasterFunctionManual.Visibility = BarItemVisibility.Always;
                                btnMFTiming.Visibility = BarItemVisibility.Always;
                                btnSetMasterAsMasterDefaultOfChild2.Visibility = BarItemVisibility.Never;
                                btnSetParentMasterAsHisMasterDefault2.Visibility = BarItemVisibility.Never;
                                btnDeleteParentMasterAsHisMasterDefault2.Visibility = BarItemVisibility.Never;
                            }
                            else if ((trlAmbienti.Selection[0].Tag).GetType() == typeof(string) && (trlAmbienti.Selection[0].Tag).ToString() == "RootCustomEnvironment")
                            {
                                // The custom environment root offers creating a normal or a custom
                                // environment and nothing else.
                                btnNewCustomEnvironment.Visibility = BarItemVisibility.Always;
                                btnNewMasterFunctionManual.Visibility = BarItemVisibility.Never;
                                btnMFTiming.Visibility = BarItemVisibility.Never;
                                btnNewEnvironment.Visibility = BarItemVisibility.Always;
                                btnNewSuite.Visibility = BarItemVisibility.Never;
                                btnNewCustomEnvironment.Visibility = BarItemVisibility.Always;
                                btnDeleteEnvironment.Visibility = BarItemVisibility.Never;
                                btnSetMasterAsMasterDefaultOfChild2.Visibility = BarItemVisibility.Never;
                                btnSetParentMasterAsHisMasterDefault2.Visibility = BarItemVisibility.Never;
                                btnDeleteParentMasterAsHisMasterDefault2.Visibility = BarItemVisibility.Never;
                            }
                            else if ((trlAmbienti.Selection[0].Tag).GetType() == typeof(BIGEnvironmentDB))
                            {
                                // For a stored environment, any non-Customized type allows a child
                                // environment, only Suite also allows a new suite, and Customized
                                // allows neither; delete is offered for every environment.
                                EnvironmentType environmentType = ((BIGEnvironmentDB)trlAmbienti.Selection[0].Tag).TypeEnvironment;

                                if (environmentType != EnvironmentType.Customized)
                                {
                                    btnNewEnvironment.Visibility = BarItemVisibility.Always;
                                    if (environmentType == EnvironmentType.Suite)
                                    {
                                        btnNewSuite.Visibility = BarItemVisibility.Always;
                                    }
                                    else
                                    {
                                        btnNewSuite.Visibility = BarItemVisibility.Never;
                                    }

                                    btnNewCustomEnvironment.Visibility = BarItemVisibility.Never;
                                }
                                else
                                {
                                    btnNewEnvironment.Visibility = BarItemVisibility.Never;
                                    btnNewSuite.Visibility = BarItemVisibility.Never;
                                    btnNewCustomEnvironment.Visibility = BarItemVisibility.Never;
                                }

                                btnNewMasterFunctionManual.Visibility = BarItemVisibility.Never;
                                btnMFTiming.Visibility = BarItemVisibility.Never;
                                btnDeleteEnvironment.Visibility = BarItemVisibility.Always;


                                btnSetMasterAsMasterDefaultOfChild2.Visibility = BarItemVisibility.Never;
                                btnSetParentMasterAsHisMasterDefault2.Visibility = BarItemVisibility.Never;
                                btnDeleteParentMasterAsHisMasterDefault2.Visibility = BarItemVisibility.Never;
                            }
                            else if ((trlAmbienti.Selection[0].Tag).GetType() == typeof(BIGMasterFunctionDB))
                            {
                                // On a master function node, delete is always offered. Setting it
                                // as default master for its children appears only for thermostat
                                // master functions when the licence type is Unknown.
                                btnNewCustomEnvironment.Visibility = BarItemVisibility.Never;
                                btnDeleteEnvironment.Visibility = BarItemVisibility.Always;
                                btnNewEnvironment.Visibility = BarItemVisibility.Never;
                                btnNewSuite.Visibility = BarItemVisibility.Never;

                                btnNewMasterFunctionManual.Visibility = BarItemVisibility.Never;
                                btnMFTiming.Visibility = BarItemVisibility.Never;
                                if (((BIGMasterFunctionDB)trlAmbienti.Selection[0].Tag).IDMelvetoDevice == Globals.IDMelvetoThermostatDevice &&
                                    Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown)
                                { btnSetMasterAsMasterDefaultOfChild2.Visibility = BarItemVisibility.Always; }
                                else { btnSetMasterAsMasterDefaultOfChild2.Visibility = BarItemVisibility.Never; }
                                btnDeleteParentMasterAsHisMasterDefault2.Visibility = BarItemVisibility.Never;
                                btnSetParentMasterAsHisMasterDefault2.Visibility = BarItemVisibility.Never;
                            }
                            else if ((trlAmbienti.Selection[0].Tag).GetType() == typeof(BIGDeviceDB) && (trlAmbienti.Selection[0].ParentNode.Tag).GetType() == typeof(BIGMasterFunctionDB))
                            {
                                // A device whose parent node is a master function can be linked to
                                // or unlinked from that parent as its default master. Both options
                                // depend on the licence type being Unknown.
                                btnNewCustomEnvironment.Visibility = BarItemVisibility.Never;
                                btnDeleteEnvironment.Visibility = BarItemVisibility.Always;
                                btnNewEnvironment.Visibility = BarItemVisibility.Never;
                                btnNewSuite.Visibility = BarItemVisibility.Never;
                                btnNewMasterFunctionManual.Visibility = BarItemVisibility.Never;
                                btnMFTiming.Visibility = BarItemVisibility.Never;
                                btnSetMasterAsMasterDefaultOfChild2.Visibility = BarItemVisibility.Never;

                                BIGDeviceDB selDevice = ((BIGDeviceDB)trlAmbienti.Selection[0].Tag);
                                // When the device's default master is not the parent, the "set"
                                // option may show. When it already is the parent, only the
                                // "delete" option may show. For example, IDMasterFunctionDefault 4
                                // under master function 4 gives the delete option.
                                if ((selDevice).IDMasterFunctionDefault != ((BIGMasterFunctionDB)trlAmbienti.Selection[0].ParentNode.Tag).ID)
                                {
                                    if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown)
                                    {
                                        // The listed DALI gateway, dimmer and blind/shutter
                                        // actuator models never get the option to take the parent
                                        // master as their default.
                                        if (selDevice.IDMelvetoDevice == Globals.IDMelvetoDALIGatewayDevice || selDevice.IDMelvetoDevice == Globals.IDMelvetoDimmer2Fold
                                        || selDevice.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuatorDevice || selDevice.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator2Device
                                        || selDevice.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDevice || selDevice.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDeviceV2
                                        || selDevice.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDeviceV3
                                        || selDevice.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDevice || selDevice.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDeviceV2
                                        || selDevice.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDeviceV3)
                                        {
                                            btnSetParentMasterAsHisMasterDefault2.Visibility = BarItemVisibility.Never;
                                        }
                                        else
                                        {
                                            btnSetParentMasterAsHisMasterDefault2.Visibility = BarItemVisibility.Always;
                                        }
                                        btnDeleteParentMasterAsHisMasterDefault2.Visibility = BarItemVisibility.Never;
                                    }
                                    else
                                    {
                                        btnSetParentMasterAsHisMasterDefault2.Visibility = BarItemVisibility.Never;
                                        btnDeleteParentMasterAsHisMasterDefault2.Visibility = BarItemVisibility.Never;
                                    }
                                }
                                else
                                {
                                    if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown)
                                    {
                                        btnSetParentMasterAsHisMasterDefault2.Visibility = BarItemVisibility.Never;
                                        btnDeleteParentMasterAsHisMasterDefault2.Visibility = BarItemVisibility.Always;
                                    }
                                    else
                                    {
                                        btnSetParentMasterAsHisMasterDefault2.Visibility = BarItemVisibility.Never;
                                        btnDeleteParentMasterAsHisMasterDefault2.Visibility = BarItemVisibility.Never;
                                    }
                                }
                            }
                            else if ((trlAmbienti.Selection[0].Tag).GetType() == typeof(BIGAddressDB) || (trlAmbienti.Selection[0].Tag).GetType() == typeof(BIGDeviceDB))
                            {
                                // Addresses, and devices that are not under a master function,
                                // only offer delete. A Tag of any other type matches no branch, so
                                // the buttons keep the visibility set by the previous right-click.
                                btnNewCustomEnvironment.Visibility = BarItemVisibility.Never;
                                btnDeleteEnvironment.Visibility = BarItemVisibility.Always;
                                btnNewEnvironment.Visibility = BarItemVisibility.Never;
                                btnNewSuite.Visibility = BarItemVisibility.Never;

                                btnNewMasterFunctionManual.Visibility = BarItemVisibility.Never;
                                btnMFTiming.Visibility = BarItemVisibility.Never;
                                btnSetMasterAsMasterDefaultOfChild2.Visibility = BarItemVisibility.Never;
                                btnSetParentMasterAsHisMasterDefault2.Visibility = BarItemVisibility.Never;
                                btnDeleteParentMasterAsHisMasterDefault2.Visibility = BarItemVisibility.Never;
                            }

                            // Control.MousePosition is in screen coordinates, so it is converted
                            // to client coordinates before hit testing. The popup then appears
                            // only when the pointer is over a cell, not over indicators or empty
                            // areas.
                            Point attachLocation = trlAmbienti.PointToClient(Control.MousePosition);
                            if (trlAmbienti.CalcHitInfo(attachLocation).HitInfoType == HitInfoType.Cell)
                            {
                                ppmEnvironments.ShowPopup(Control.MousePosition);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are not rethrown. The menu simply does not open, and the error is logged
                // only if a logger exists.
                if (Globals.BigLogger != null)
                {
                    Globals.BigLogger.LogException(ex, null);
                }
            }
        }
        /// <summary>
        /// Adds an address to every tree node that shows the given environment, under that node's
        /// addresses group. It stores the environment–address link and registers the address
        /// statebox for the environment.
        /// </summary>
        private void AddAddressNodeToEnvironmentNode(int IDEnvironment, ref TreeListNode AddressNode, bool HeaderVisibleDefault, ref BIGHashTable HashEnvNodeByIDAddress)
        {
            try
            {
                BIGAddressDB address = (BIGAddressDB)AddressNode.Tag;
                BIGDeviceKindDB bigDeviceKind = null;
                Globals.BigQuery.GetDeviceKindByID(address.IDDeviceKind, out bigDeviceKind);
                // The list holds every tree node that shows this environment. If the ID has no
                // entry, Count throws and the catch below logs it.
                ArrayList arrNodesToUpdate = (ArrayList)_nodeByIDEnvironment[IDEnvironment];
                for (int i = 0; i < arrNodesToUpdate.Count; i++)
                {
                    TreeListNode envNode = (TreeListNode)arrNodesToUpdate[i];
                    // The index of the addresses group is used directly, so each environment node
                    // is expected to have that group.
                    int indexAddr = ConfigurationUtilities.IndexNodeAddressesObjects(envNode);

                    // Skips appending when the group already holds a node for this address ID, so
                    // repeated calls do not duplicate tree nodes.
                    if (ConfigurationUtilities.IndexNodeByIDAddress(envNode.Nodes[indexAddr], address.ID) < 0)
                    {

                        trlAmbienti.AppendNode(AddressNode, envNode.Nodes[indexAddr]);

                        // The appended node is always the group's LastNode. Its caption is the
                        // address followed by its name, and its icon and Tag are copied from the
                        // source node.
                        envNode.Nodes[indexAddr].LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAmbienti, address.Address + " " + address.Name);
                        envNode.Nodes[indexAddr].LastNode.StateImageIndex = AddressNode.StateImageIndex;
                        envNode.Nodes[indexAddr].LastNode.Tag = address;

                        // Records the new tree node under the address ID so later removals can
                        // find every copy of the address in the tree.
                        HashEnvNodeByIDAddress.Add(address.ID, envNode.Nodes[indexAddr].LastNode);
                    }
                    // When the environment node sits under another environment node, the parent's
                    // ID is used for the database link and the statebox. For example,
                    // IDEnvironment 5 with a parent environment of ID 2 writes the link for 2.
                    int IDEnv = IDEnvironment;
                    if (envNode.ParentNode != null && envNode.ParentNode.Tag != null && envNode.ParentNode.Tag.GetType() == typeof(BIGEnvironmentDB))
                    {
                        IDEnv = ((BIGEnvironmentDB)envNode.ParentNode.Tag).ID;
                    }
                    // The link row is written only on the first pass, with the IDEnv computed for
                    // the first node, so one call stores at most one row.
                    if (i == 0)
                    {
                        new BIGEnvironmentAddressDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive) { IDAddress = address.ID, IDEnvironment = IDEnv }.SaveChanges(Globals.CurrentUserLogged.Username);
                    }

                    // The statebox is registered on every pass, once for each node that shows the
                    // environment.
                    WCSStateBoxManager.AddAddressStateboxToEnvironment(IDEnv, address);

                    // Refreshes the group's state after a child may have been added.
                    ConfigurationUtilities.UpdateStateAddressesGroup(envNode.Nodes[indexAddr]);
                }
            }
            catch (Exception ex)
            {
                if (Globals.BigLogger != null)
                {
                    Globals.BigLogger.LogException(ex, null);
                }
            }
        }
        /// <summary>
        /// Adds a device, and all its addresses, to every tree node that shows the given
        /// environment, and stores the device and address links. It returns true once at least one
        /// update to BIGLOGICS has been issued; after an exception it returns whatever had been set
        /// by then.
        /// </summary>
        private bool AddDeviceNodeToEnvironmentNode(int IDEnvironment, ref TreeListNode DeviceNode, bool HeaderVisibleDefault, ref BIGHashTable HashEnvNodeByIDDevice, ref BIGHashTable HashEnvNodeByIDAddress)
        {
            bool res = false;
            try
            {
                BIGDeviceDB device = (BIGDeviceDB)DeviceNode.Tag;
                List<BIGAddressDB> addresses = null;
                // The device's addresses are read once and reused for the database links, the
                // logic update and the address nodes of every environment node.
                Globals.BigQuery.GetAddressesByIDDevice(device.ID, out addresses);

                ArrayList arrNodesToUpdate = (ArrayList)_nodeByIDEnvironment[IDEnvironment];
                for (int i = 0; i < arrNodesToUpdate.Count; i++)
                {
                    TreeListNode envNode = (TreeListNode)arrNodesToUpdate[i];

                    // Device nodes are direct children of the environment node, unlike addresses,
                    // which live inside the addresses group.
                    if (ConfigurationUtilities.IndexNodeByIDDevice(envNode, device.ID) < 0)
                    {
                        trlAmbienti.AppendNode(DeviceNode, envNode);

                        // Access-control devices are labelled with their description only. Other
                        // devices are labelled with their physical address in front.
                        if (WCSDeviceManager.DeviceIsTPAccessControl(device.IDMelvetoDevice))
                        {
                            envNode.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAmbienti, device.GetCustomDescription(0));
                        }
                        else
                        {
                            envNode.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAmbienti, device.PhysicalAddress + " " + device.GetCustomDescription(0));
                        }

                        envNode.LastNode.StateImageIndex = DeviceNode.StateImageIndex;
                        // The new node shares the same device object as the source node's Tag.
                        envNode.LastNode.Tag = DeviceNode.Tag;

                        HashEnvNodeByIDDevice.Add(device.ID, envNode.LastNode);
                    }
                    int IDEnv = IDEnvironment;
                    if (envNode.ParentNode != null && envNode.ParentNode.Tag != null && envNode.ParentNode.Tag.GetType() == typeof(BIGEnvironmentDB))
                    {
                        IDEnv = ((BIGEnvironmentDB)envNode.ParentNode.Tag).ID;
                    }

                    // The device link is inserted only when no row exists yet for this device and
                    // environment. This keeps the table free of duplicates even across passes and
                    // repeated calls.
                    if (Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(*)", "ENVIRONMENT_DEVICES", "ID_DEVICE=" + device.ID + " AND ID_ENVIRONMENT=" + IDEnv)) == 0)
                    {
                        new BIGEnvironmentDeviceDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive) { IDDevice = device.ID, IDEnvironment = IDEnv }.SaveChanges(Globals.CurrentUserLogged.Username);
                    }

                    string lstAddress = "";
                    for (int j = 0; j < addresses.Count; j++)
                    {
                        // Addresses containing "FPR" get no environment link and are not used in
                        // the logic update. They are still added to the tree and the stateboxes
                        // below.
                        if (addresses[j].Address.IndexOf("FPR") == -1)
                        {
                            // Only addresses linked in this pass go into the operand list, so
                            // addresses already in the environment do not trigger the logic update
                            // again.
                            if (Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(*)", "ENVIRONMENT_ADDRESSES", "ID_ADDRESS=" + addresses[j].ID + " AND ID_ENVIRONMENT=" + IDEnv)) == 0)
                            {
                                new BIGEnvironmentAddressDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive) { IDAddress = addresses[j].ID, IDEnvironment = IDEnv }.SaveChanges(Globals.CurrentUserLogged.Username);

                                if (lstAddress != "")
                                {
                                    lstAddress += ",";
                                }
                                // Operands are written as InstanceGUID_Address. Single quotes are
                                // doubled so each one is a valid SQL string literal; two new
                                // addresses give a list like 'g_1','g_2'.
                                string operand = addresses[j].InstanceGUID + "_" + addresses[j].Address;
                                lstAddress = lstAddress + "'" + operand.Replace("'", "''") + "'";
                            }
                        }
                    }
                    if (lstAddress != "")
                    {
                        // Logics whose conditions use one of the new addresses as Operand1, and
                        // that have no environment yet, are moved to IDEnv and flagged Updated=1.
                        // Logics that already belong to an environment are not touched.
                        Globals.BigQuery.ExecuteScalarRequest("UPDATE BIGLOGICS SET [Updated]=1, ID_ENVIRONMENT=" + IDEnv + " WHERE ID IN (SELECT [ID_BIGLogic] FROM [BIGLOGIC_CONDITIONS] WHERE Operand1 IN (" + lstAddress + ") ) AND ID_ENVIRONMENT IS NULL", 30);
                        res = true;
                    }
                    // The device statebox is registered for each environment node processed.
                    WCSStateBoxManager.AddDeviceStateBoxToEnvironment(IDEnv, device);

                    int indexAddr = ConfigurationUtilities.IndexNodeAddressesObjects(envNode);
                    if (addresses != null && addresses.Count > 0)
                    {
                        for (int j = 0; j < addresses.Count; j++)
                        {
                            // Each device address is appended to the addresses group only if
                            // missing. LoadNodeAddress2 then fills the new node, which is also
                            // recorded in the address lookup.
                            if (ConfigurationUtilities.IndexNodeByIDAddress(envNode.Nodes[indexAddr], addresses[j].ID) < 0)
                            {
                                trlAmbienti.AppendNode("", envNode.Nodes[indexAddr], addresses[j]);

                                ConfigurationUtilities.LoadNodeAddress2(envNode.Nodes[indexAddr].LastNode, addresses[j]);

                                HashEnvNodeByIDAddress.Add(addresses[j].ID, envNode.Nodes[indexAddr].LastNode);
                            }
                            // The address statebox is registered even for addresses that were
                            // already in the tree.
                            WCSStateBoxManager.AddAddressStateboxToEnvironment(IDEnv, addresses[j]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (Globals.BigLogger != null)
                {
                    Globals.BigLogger.LogException(ex, null);
                }
            }
            return res;
        }
        /// <summary>
        /// Removes a device and the nodes of its addresses from every tree node that shows the
        /// given environment, keeping both lookups in step. Address nodes of the same device in
        /// other environments are left untouched.
        /// </summary>
        private void RemoveDeviceNodeFromEnvironmentNode(int IDEnvironment, int IDDevice, ref BIGHashTable HashEnvNodeByIDDevice, ref BIGHashTable HashEnvNodeByIDAddress)
        {
            try
            {
                ArrayList arrNodesToUpdate = (ArrayList)_nodeByIDEnvironment[IDEnvironment];
                for (int i = 0; i < arrNodesToUpdate.Count; i++)
                {
                    TreeListNode envNode = (TreeListNode)arrNodesToUpdate[i];
                    List<BIGAddressDB> lstAddress = null;
                    // The device's address IDs decide which nodes in the group to remove. If this
                    // query fails, only the device node itself is removed.
                    if (Globals.BigQuery.GetAddressesByIDDevice(IDDevice, out lstAddress))
                    {
                        for (int j = 0; j < envNode.Nodes.Count; j++)
                        {
                            // Here the addresses group is found by its displayed caption rather
                            // than by IndexNodeAddressesObjects, so it depends on that translated
                            // text.
                            if (envNode.Nodes[j].GetValue(ConstantsTranslatable.ColonnaTreeAmbienti).ToString() == ConstantsTranslatable.GruppoIndirizziInAmbienti)
                            {
                                List<int> lstAddressToRemove = new List<int>();
                                for (int h = 0; h < envNode.Nodes[j].Nodes.Count; h++)
                                {
                                    // Every child of the group is expected to carry a BIGAddressDB
                                    // Tag. Children that belong to this device are collected by
                                    // ID.
                                    int index = lstAddress.FindIndex(address => address.ID == ((BIGAddressDB)envNode.Nodes[j].Nodes[h].Tag).ID);
                                    if (index > -1)
                                    {
                                        lstAddressToRemove.Add(lstAddress[index].ID);
                                    }
                                }

                                for (int k = lstAddressToRemove.Count - 1; k >= 0; k--)
                                {
                                    // An address with no entry in the lookup has no tree nodes to
                                    // delete.
                                    if (HashEnvNodeByIDAddress[lstAddressToRemove[k]] != null)
                                    {
                                        List<int> lstIndexToRemove = new List<int>();
                                        ArrayList arrNodeAdress = (ArrayList)HashEnvNodeByIDAddress[lstAddressToRemove[k]];
                                        for (int h = 0; h < arrNodeAdress.Count; h++)
                                        {
                                            TreeListNode nodeAdress = (TreeListNode)arrNodeAdress[h];
                                            // A node is removed only if this environment is its
                                            // parent (a direct child) or its grandparent (inside
                                            // the addresses group). For example, with
                                            // IDEnvironment 7, the copy in environment 7's group
                                            // is deleted, while the copy in environment 9 stays.
                                            if ((nodeAdress.ParentNode != null && nodeAdress.ParentNode.Tag != null && nodeAdress.ParentNode.Tag.GetType() == typeof(BIGEnvironmentDB) && ((BIGEnvironmentDB)nodeAdress.ParentNode.Tag).ID == IDEnvironment) ||
                                                (nodeAdress.ParentNode.ParentNode != null && nodeAdress.ParentNode.ParentNode.Tag != null && nodeAdress.ParentNode.ParentNode.Tag.GetType() == typeof(BIGEnvironmentDB) && ((BIGEnvironmentDB)nodeAdress.ParentNode.ParentNode.Tag).ID == IDEnvironment))
                                            {
                                                // The parent is captured before deletion so the
                                                // group's state can be refreshed after the node is
                                                // gone.
                                                TreeListNode parentNode = nodeAdress.ParentNode;
                                                trlAmbienti.DeleteNode(nodeAdress);
                                                ConfigurationUtilities.UpdateStateAddressesGroup(parentNode);

                                                // Indices are collected and removed afterwards, from
                                                // highest to lowest. Removing during the forward
                                                // loop would shift the positions still to be
                                                // visited.
                                                lstIndexToRemove.Add(h);
                                            }
                                        }
                                        for (int h = lstIndexToRemove.Count - 1; h > -1; h--)
                                        {
                                            arrNodeAdress.RemoveAt(lstIndexToRemove[h]);
                                        }
                                        // The trimmed list is stored back under the address ID.
                                        HashEnvNodeByIDAddress[lstAddressToRemove[k]] = arrNodeAdress;
                                    }
                                }
                                // Only the first addresses group of the environment node is
                                // processed.
                                break;
                            }
                        }
                    }

                    // The device entry is removed from the lookup while its node reference is
                    // still valid, and only then is the node deleted.
                    int indexDevice = ConfigurationUtilities.IndexNodeByIDDevice(envNode, IDDevice);
                    if (indexDevice >= 0)
                    {
                        HashEnvNodeByIDDevice.RemoveItem(IDDevice, envNode.Nodes[indexDevice]);

                        trlAmbienti.DeleteNode(envNode.Nodes[indexDevice]);
                    }
                }
            }
            catch (Exception ex)
            {
                if (Globals.BigLogger != null)
                {
                    Globals.BigLogger.LogException(ex, null);
                }
            }
        }
        /// <summary>
        /// Removes one address from every tree node that shows the given environment, whether it
        /// sits directly under the environment node or inside its addresses group. Both places are
        /// checked, so a copy in each is removed.
        /// </summary>
        private void RemoveAddressNodeFromEnvironmentNode(int IDEnvironment, int IDAddress, ref BIGHashTable HashEnvNodeByIDAddress)
        {
            try
            {
                ArrayList arrNodesToUpdate = (ArrayList)_nodeByIDEnvironment[IDEnvironment];
                for (int i = 0; i < arrNodesToUpdate.Count; i++)
                {
                    TreeListNode envNode = (TreeListNode)arrNodesToUpdate[i];
                    int index = ConfigurationUtilities.IndexNodeByIDAddress(envNode, IDAddress);
                    if (index > -1)
                    {
                        // The lookup entry is dropped before the node is deleted, matching the
                        // device removal order.
                        HashEnvNodeByIDAddress.RemoveItem(IDAddress, envNode.Nodes[index]);

                        trlAmbienti.DeleteNode(envNode.Nodes[index]);
                    }
                    int indexAddr = ConfigurationUtilities.IndexNodeAddressesObjects(envNode);
                    // Unlike the add methods, this checks for a missing addresses group before
                    // indexing into it.
                    if (indexAddr > -1)
                    {
                        index = ConfigurationUtilities.IndexNodeByIDAddress(envNode.Nodes[indexAddr], IDAddress);
                        //GRUPPO ADDRESSES
                        if (index > -1)
                        {
                            HashEnvNodeByIDAddress.RemoveItem(IDAddress, envNode.Nodes[indexAddr].Nodes[index]);

                            trlAmbienti.DeleteNode(envNode.Nodes[indexAddr].Nodes[index]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (Globals.BigLogger != null)
                {
                    Globals.BigLogger.LogException(ex, null);
                }
            }
        }
    }
}
