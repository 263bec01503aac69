/*
 * Keeps the Assa Abloy and Salto lock-device branches of the address tree trlIndirizziOggetti in
 * step with the database, and removes the matching nodes from trlAmbienti through the
 * _envNodeByIDAddress and _envNodeByIDDevice maps. Database work runs on a pool task while the UI
 * thread polls it with Application.DoEvents and 10 ms sleeps. During that time the form is
 * disabled and a waiting window is shown. Deleting a device clears its environment nodes and
 * address branch, then runs the gateway cleanup. Only if that cleanup task did not fault does it
 * delete the device record and its node. The drag handler records which tree a drag started in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Threading.Tasks;
using DevExpress.XtraScheduler;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using BIG;
using BIG.Database.Classes;
using BIG.Database;
using BIG.Static.Models.BIG;
using MultiLang;

namespace Melveto.WCS.Package
{
    public partial class Configuration : DevExpress.XtraBars.Ribbon.RibbonForm
    {

        #region Salto & Assa Abloy

        /// <summary>
        /// Finds the top-level node labelled "Assa Abloy", then its child labelled "PhysicalAddress
        /// - Description" (for example "12 - Door A"). For each address child, it deletes every
        /// trlAmbienti node listed for that address ID and drops the map entry. Finally it deletes
        /// the device branch. Matching is by display text, so a device whose description no longer
        /// matches its label removes nothing.
        /// </summary>
        private void DeleteAssaAbloyAddressesTreeNodes(BIGDeviceDB LockDevice)
        {

            for (int i = 0; i < trlIndirizziOggetti.Nodes.Count; i++)
            {
                if (trlIndirizziOggetti.Nodes[i].GetValue(ConstantsTranslatable.ColonnaTreeIndirizziOggetti).ToString() == "Assa Abloy")
                {
                    for (int j = 0; j < trlIndirizziOggetti.Nodes[i].Nodes.Count; j++)
                    {
                        if (trlIndirizziOggetti.Nodes[i].Nodes[j].GetValue(ConstantsTranslatable.ColonnaTreeIndirizziOggetti).ToString() == LockDevice.PhysicalAddress + " - " + LockDevice.Description)
                        {
                            for (int k = 0; k < trlIndirizziOggetti.Nodes[i].Nodes[j].Nodes.Count; k++)
                            {
                                // Every child of a device branch must carry a BIGAddressDB in its
                                // Tag; the device node itself carries an int tree-node ID instead.
                                BIGAddressDB bigAddress = (BIGAddressDB)trlIndirizziOggetti.Nodes[i].Nodes[j].Nodes[k].Tag;
                                // Addresses with no environment nodes have no usable entry here,
                                // so the null check skips straight to the removal below.
                                if (_envNodeByIDAddress[bigAddress.ID] != null)
                                {
                                    ArrayList addressNodes = (ArrayList)_envNodeByIDAddress[bigAddress.ID];
                                    for (int t = 0; t < addressNodes.Count; t++)
                                    {
                                        TreeListNode node = (TreeListNode)addressNodes[t];
                                        trlAmbienti.DeleteNode(node);
                                    }
                                }

                                // Dropping the entry stops the map from pointing at trlAmbienti
                                // nodes that have just been deleted.
                                _envNodeByIDAddress.Remove(bigAddress.ID);

                                // Pumps messages between addresses so the waiting window keeps
                                // repainting during long deletions.
                                Application.DoEvents();
                            }
                            // Deleting the device node also takes its address children with it.
                            // The break is needed because index j now refers to the next sibling.
                            trlIndirizziOggetti.DeleteNode(trlIndirizziOggetti.Nodes[i].Nodes[j]);
                            break;
                        }

                    }
                    // Only the first top-level "Assa Abloy" node is processed.
                    break;
                }
            }

        }

        /// <summary>
        /// LockDevices must not be empty, because LockDevices[0] is read. All devices are matched
        /// under the first device's InstanceGUID. Each device with a non-null address list gets a
        /// new branch appended under the "Assa Abloy" node; existing branches are not removed here.
        /// </summary>
        private void UpdateAssaAbloyAddressesTreeNodes(List<BIGDeviceDB> LockDevices)
        {

            List<BIGTreeNodeDB> configTreeNodeDB = new List<BIGTreeNodeDB>();
            // Builds a SQL IN list with single quotes doubled. Devices "12" and "A'1" give
            // "'12','A''1'"; a null PhysicalAddress gives "''".
            string physicalAddressAssaAbloy = string.Join(",", LockDevices.Select(item => "'" + item.PhysicalAddress?.Replace("'", "''") + "'"));
            // Selects only root tree nodes (a null parent becomes -1 through ISNULL) whose Handle
            // equals one of the devices' physical addresses.
            Globals.BigQuery.GetTreeNodesByWhereClause(@" TREENODES.INSTANCEGUID ='" + LockDevices[0].InstanceGUID?.Replace("'", "''") + "' AND [Handle] IN (" + physicalAddressAssaAbloy + ") AND ISNULL(ID_PARENT_TREENODE,-1)=-1", out configTreeNodeDB);

            for (int i = 0; i < trlIndirizziOggetti.Nodes.Count; i++)
            {
                if (trlIndirizziOggetti.Nodes[i].GetValue(ConstantsTranslatable.ColonnaTreeIndirizziOggetti).ToString() == "Assa Abloy")
                {

                    Application.DoEvents();

                    for (int j = 0; j < LockDevices.Count; j++)
                    {
                        List<BIGAddressDB> bigAddresses = null;
                        // Loads the device's non-variable addresses through the ADDRESSES_DEVICES
                        // link table, keyed by the numeric device ID.
                        Globals.BigQuery.GetAddressesByWhereClause(
                                @"ADDRESSES.IsVariable=0 AND ADDRESSES.ID IN (SELECT ID_ADDRESS FROM ADDRESSES_DEVICES WHERE ID_DEVICE=" + LockDevices[j].ID + ")",
                                out bigAddresses);
                        Application.DoEvents();

                        if (bigAddresses != null)
                        {
                            // Requires a root tree node whose Handle text equals the device's
                            // PhysicalAddress; otherwise FindIndex returns -1 and the indexer
                            // throws.
                            int idTreeNode = configTreeNodeDB[configTreeNodeDB.FindIndex(tn => tn.Handle.ToString() == LockDevices[j].PhysicalAddress)].ID;

                            // AppendNode adds the device as the last child, so LastNode is used
                            // below to set up the node just created.
                            trlIndirizziOggetti.AppendNode("", trlIndirizziOggetti.Nodes[i]);
                            trlIndirizziOggetti.Nodes[i].LastNode.StateImageIndex = 6;

                            trlIndirizziOggetti.Nodes[i].LastNode.SetValue(ConstantsTranslatable.ColonnaTreeIndirizziOggetti, LockDevices[j].PhysicalAddress + " - " + LockDevices[j].Description);
                            // Marked as having children so the expand button shows; its address
                            // nodes are then filled in by LoadTreeGatewayAddressObject.
                            trlIndirizziOggetti.Nodes[i].LastNode.HasChildren = true;
                            // The Tag holds the tree-node ID (an int), unlike address children,
                            // whose Tag holds a BIGAddressDB.
                            trlIndirizziOggetti.Nodes[i].LastNode.Tag = idTreeNode;

                            Application.DoEvents();

                            // Passes the Assa Abloy gateway instance GUID, the new device node and
                            // its tree-node ID along with the loaded address list.
                            ConfigurationUtilities.LoadTreeGatewayAddressObject(Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid, trlIndirizziOggetti, trlIndirizziOggetti.Nodes[i].LastNode, idTreeNode, ref bigAddresses, true);
                            bigAddresses.Clear();
                        }
                        bigAddresses = null;
                    }

                    break;
                }
            }

        }

        /// <summary>
        /// Wraps the single device in a list and passes false, so the batch overload opens and
        /// closes the waiting window itself.
        /// </summary>
        private void CreateSaltoAddressesForDevice(BIGDeviceDB LockDevice)
        {
            List<BIGDeviceDB> lockDevices = new List<BIGDeviceDB>
            {
                LockDevice
            };

            CreateSaltoAddressesForDevice(lockDevices, false);
        }

        /// <summary>
        /// When WaitingAlreadyOpen is true, the caller owns the disabled form and the waiting
        /// window, and this method leaves both alone. The Salto database update runs on a pool
        /// task. Only when it returns true is the gateway asked to reload its configuration;
        /// otherwise the failure is just logged. The tree is rebuilt whatever the outcome.
        /// </summary>
        private void CreateSaltoAddressesForDevice(List<BIGDeviceDB> LockDevices, bool WaitingAlreadyOpen)
        {
            if (!WaitingAlreadyOpen)
            {
                Enabled = false;
                Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingConfiguration, ConstantsTranslatable.MessagePleaseWait);
            }

            var task = Task.Factory.StartNew(() =>
            {
                if (Globals.BigQuery.UpdateSaltoAddresses(Globals.BIGSrv3, LockDevices, DateTime.MinValue))
                {
                    Globals.BIGSrv3.WriteSetupGateway_ReloadConfig(Globals.CurrentSaltoGatewayInstanceGuid, out long receiptID);
                }
                else
                {
                    Globals.BigLogger.LogInfo("____________ Globals.BigQuery.UpdateSaltoAddresses FAILED");
                }
            });
            // Polling instead of a blocking Wait keeps the message loop running, so the waiting
            // window stays responsive while Enabled=false blocks input to the form.
            while (!task.IsCompleted)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }

            // An exception thrown inside the task is only logged here; execution continues to the
            // tree rebuild.
            if (task.IsFaulted)
            {
                Globals.BigLogger?.LogException(task.Exception, this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }

            // Appends fresh device branches from the database; it does not remove existing ones.
            UpdateSaltoAddressesTreeNodes(LockDevices);

            if (!WaitingAlreadyOpen)
            {
                MainForm.WCSMainForm.CloseFormWaiting();
                Enabled = true;
                Focus();
            }
        }

        /// <summary>
        /// Salto counterpart of DeleteAssaAbloyAddressesTreeNodes, with the same label matching,
        /// Tag rule and break handling, under the top-level node labelled "Salto".
        /// </summary>
        private void DeleteSaltoAddressesTreeNodes(BIGDeviceDB LockDevice)
        {

            for (int i = 0; i < trlIndirizziOggetti.Nodes.Count; i++)
            {
                if (trlIndirizziOggetti.Nodes[i].GetValue(ConstantsTranslatable.ColonnaTreeIndirizziOggetti).ToString() == "Salto")
                {
                    for (int j = 0; j < trlIndirizziOggetti.Nodes[i].Nodes.Count; j++)
                    {
                        if (trlIndirizziOggetti.Nodes[i].Nodes[j].GetValue(ConstantsTranslatable.ColonnaTreeIndirizziOggetti).ToString() == LockDevice.PhysicalAddress + " - " + LockDevice.Description)
                        {
                            for (int k = 0; k < trlIndirizziOggetti.Nodes[i].Nodes[j].Nodes.Count; k++)
                            {
                                BIGAddressDB bigAddress = (BIGAddressDB)trlIndirizziOggetti.Nodes[i].Nodes[j].Nodes[k].Tag;
                                if (_envNodeByIDAddress[bigAddress.ID] != null)
                                {
                                    ArrayList addressNodes = (ArrayList)_envNodeByIDAddress[bigAddress.ID];
                                    for (int t = 0; t < addressNodes.Count; t++)
                                    {
                                        TreeListNode node = (TreeListNode)addressNodes[t];
                                        trlAmbienti.DeleteNode(node);
                                    }
                                }

                                _envNodeByIDAddress.Remove(bigAddress.ID);

                                Application.DoEvents();
                            }
                            trlIndirizziOggetti.DeleteNode(trlIndirizziOggetti.Nodes[i].Nodes[j]);
                            break;
                        }

                    }
                    break;
                }
            }

        }

        /// <summary>
        /// Salto counterpart of UpdateAssaAbloyAddressesTreeNodes, with the same preconditions: a
        /// non-empty list, a shared instance GUID and a root tree node for each physical address.
        /// Addresses are loaded under the Salto gateway instance GUID.
        /// </summary>
        private void UpdateSaltoAddressesTreeNodes(List<BIGDeviceDB> LockDevices)
        {

            List<BIGTreeNodeDB> configTreeNodeDB = new List<BIGTreeNodeDB>();
            string physicalAddressSalto = string.Join(",", LockDevices.Select(item => "'" + item.PhysicalAddress?.Replace("'", "''") + "'"));
            Globals.BigQuery.GetTreeNodesByWhereClause(@" TREENODES.INSTANCEGUID ='" + LockDevices[0].InstanceGUID?.Replace("'", "''") + "' AND [Handle] IN (" + physicalAddressSalto + ") AND ISNULL(ID_PARENT_TREENODE,-1)=-1", out configTreeNodeDB);

            for (int i = 0; i < trlIndirizziOggetti.Nodes.Count; i++)
            {
                if (trlIndirizziOggetti.Nodes[i].GetValue(ConstantsTranslatable.ColonnaTreeIndirizziOggetti).ToString() == "Salto")
                {

                    Application.DoEvents();

                    for (int j = 0; j < LockDevices.Count; j++)
                    {
                        List<BIGAddressDB> bigAddresses = null;
                        Globals.BigQuery.GetAddressesByWhereClause(
                                @"ADDRESSES.IsVariable=0 AND ADDRESSES.ID IN (SELECT ID_ADDRESS FROM ADDRESSES_DEVICES WHERE ID_DEVICE=" + LockDevices[j].ID + ")",
                                out bigAddresses);
                        Application.DoEvents();

                        if (bigAddresses != null)
                        {
                            int idTreeNode = configTreeNodeDB[configTreeNodeDB.FindIndex(tn => tn.Handle.ToString() == LockDevices[j].PhysicalAddress)].ID;

                            trlIndirizziOggetti.AppendNode("", trlIndirizziOggetti.Nodes[i]);
                            trlIndirizziOggetti.Nodes[i].LastNode.StateImageIndex = 6;

                            trlIndirizziOggetti.Nodes[i].LastNode.SetValue(ConstantsTranslatable.ColonnaTreeIndirizziOggetti, LockDevices[j].PhysicalAddress + " - " + LockDevices[j].Description);
                            trlIndirizziOggetti.Nodes[i].LastNode.HasChildren = true;
                            trlIndirizziOggetti.Nodes[i].LastNode.Tag = idTreeNode;

                            Application.DoEvents();

                            ConfigurationUtilities.LoadTreeGatewayAddressObject(Globals.CurrentSaltoGatewayInstanceGuid, trlIndirizziOggetti, trlIndirizziOggetti.Nodes[i].LastNode, idTreeNode, ref bigAddresses, true);
                            bigAddresses.Clear();
                        }
                        bigAddresses = null;
                    }

                    break;
                }
            }

        }

        #endregion Salto & Assa Abloy

        #region Melveto device TreeList
        /// <summary>
        /// Acts only when the focused node's Tag is exactly a BIGDeviceDB (subclasses fail the
        /// GetType check). The device must also be a TP access-control device and the user must
        /// confirm.
        /// </summary>
        private void btnDeleteDevice_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (trlDispositivi.FocusedNode != null && trlDispositivi.FocusedNode.Tag != null && trlDispositivi.FocusedNode.Tag.GetType() == typeof(BIGDeviceDB))
            {
                BIGDeviceDB device = (BIGDeviceDB)trlDispositivi.FocusedNode.Tag;
                if (WCSDeviceManager.DeviceIsTPAccessControl(device.IDMelvetoDevice))
                {
                    if (MessageBox.Show(ml.ml_string(683, "Sei veramente sicuro di voler eliminare il dispositivo selezionato?"), ml.ml_string(1571, "Eliminazione dispositivo"), MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        // Removes every trlAmbienti node registered for this device ID, then the
                        // map entry, before any gateway-specific work.
                        if (_envNodeByIDDevice[device.ID] != null)
                        {
                            ArrayList arrNodes = (ArrayList)_envNodeByIDDevice[device.ID];
                            for (int i = 0; i < arrNodes.Count; i++)
                            {
                                TreeListNode node = (TreeListNode)arrNodes[i];
                                trlAmbienti.DeleteNode(node);
                            }
                        }

                        _envNodeByIDDevice.Remove(device.ID);

                        // task stays null for devices of neither gateway, so the fault check below
                        // is skipped and the device is deleted directly.
                        Task task = null;
                        if (device.InstanceGUID == Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid)
                        {
                            Enabled = false;
                            Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingConfiguration, ConstantsTranslatable.MessagePleaseWait);

                            // The address branch is removed from the tree before the background
                            // delete runs. If the task faults, the device remains but its branch
                            // and environment nodes are already gone from the trees.
                            DeleteAssaAbloyAddressesTreeNodes(device);

                            task = Task.Factory.StartNew(() =>
                            {
                                WCSDeviceManager.DeleteDeviceAssaAbloyAddresses(device.ID);
                            });
                            while (!task.IsCompleted)
                            {
                                Application.DoEvents();
                                Thread.Sleep(10);
                            }

                            MainForm.WCSMainForm.CloseFormWaiting();
                            Enabled = true;
                            Focus();
                        }
                        else if (device.InstanceGUID == Globals.CurrentSaltoGatewayInstanceGuid)
                        {
                            Enabled = false;
                            Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingConfiguration, ConstantsTranslatable.MessagePleaseWait);

                            DeleteSaltoAddressesTreeNodes(device);

                            task = Task.Factory.StartNew(() =>
                            {
                                WCSDeviceManager.DeleteDeviceSaltoAddresses(device.ID);
                            });
                            while (!task.IsCompleted)
                            {
                                Application.DoEvents();
                                Thread.Sleep(10);
                            }

                            MainForm.WCSMainForm.CloseFormWaiting();
                            Enabled = true;
                            Focus();
                        }

                        // On a fault, the exception is logged and its innermost message is shown.
                        // The method then returns without deleting the device record or its node.
                        if (task != null && task.IsFaulted)
                        {
                            Globals.BigLogger?.LogException(task.Exception, this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                            MessageBox.Show(task.Exception.GetBaseException().Message, ml.ml_string(1571, "Eliminazione dispositivo"));
                            return;
                        }

                        // Reached only when no cleanup task faulted. The device record is deleted
                        // under the logged-in user's name before its node is removed from
                        // trlDispositivi.
                        device.Delete(Globals.CurrentUserLogged.Username);
                        trlDispositivi.DeleteNode(trlDispositivi.FocusedNode);
                        // These change flags are set only on this success path; the fault path
                        // returns before reaching them.
                        _accessAddressesUpdated = true;
                        _newEtsImport = true;
                        IsDataUpdated = true;
                    }
                }
            }
        }

        #endregion Melveto device TreeList

        /// <summary>
        /// All three drag flags are reset first, so a drag from trlAree or any other tree leaves
        /// every flag false. Errors, such as a sender that is not a TreeList, are logged instead of
        /// propagated.
        /// </summary>
        private void Configuration_BeforeDragNode(object sender, BeforeDragNodeEventArgs e)
        {
            try
            {
                TreeList tl = (TreeList)sender;

                _dragEnvironment = false;
                _dragDevice = false;
                _dragAddress = false;
                if (tl == trlAmbienti)
                {
                    _dragEnvironment = true;
                }
                else if (tl == trlAree)
                {

                }
                else if (tl == trlDispositivi)
                {
                    _dragDevice = true;
                }
                else if (tl == trlIndirizziOggetti)
                {
                    _dragAddress = true;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }
    }

}
