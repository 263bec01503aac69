/*
 * Handles the configuration form's tree and button events for master functions, areas and
 * environments, saving each change to the database as it happens. Dragging nodes in the area tree
 * re-parents and renumbers areas, or moves environments between areas. Other handlers store a
 * device's master-function channel mask, create manual master functions, rename them and assign
 * default masters. The rest open side dialogs and rebuild every tree afterwards. The handlers
 * share the trees trlAree and trlAmbienti and the node-lookup tables keyed by ID, and each
 * successful change sets IsDataUpdated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Static.Models.BIG;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraNavBar;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Greatis.FormDesigner;
using static Melveto.WCS.Package.ConfigurationUtilities;

// ReSharper disable IdentifierTypo

namespace Melveto.WCS.Package
{
	public partial class Configuration : RibbonForm
	{
		#region SYSTEM CONFIGURATOR EVENTS

		//TREE AREE
		#region ALBERO AREE

		private void trlAree_AfterDragNode(object sender, NodeEventArgs e)
		{
			//Questo evento viene scatenato dopo il drag e drop di
			// - Oggetti
			// - Funzioni master
			// - Dispositivi
			try
			{
				// A value of -1 stands for the tree root, meaning no parent area.
				int newIDParentArea;
				int oldIDParentArea;

				//Mi salvo il nuovo padre dell'area
				if (_dragEnvironment)
				{
					// When this flag is set, the drop is not handled here; clearing it means only
					// this one drop is skipped.
					_dragEnvironment = false;
					return;
				}
				// Only area and environment nodes are handled; a null Tag makes GetType throw, and
				// the catch below logs it.
				if ((e.Node.Tag.GetType() != typeof(BIGAreaDB)) 
				    && (e.Node.Tag.GetType() != typeof(BIGEnvironmentDB))) return;
				if (e.Node.ParentNode == null) newIDParentArea = -1;
				else
					newIDParentArea = ((BIGAbstractClassDB)e.Node.ParentNode.Tag).ID;


				// An environment dropped at root level is refused, and the node is put back under
				// the parent recorded in _lastParentAreaNode.
				if ((newIDParentArea == -1) && (trlAree.Selection[0].Tag.GetType() == typeof(BIGEnvironmentDB)))
				{
					MessageBox.Show(MultiLang.ml.ml_string(658, @"Si sta tentanto di spostare un ambiente fuori da un'area....IMPOSSIBILE!!"));
					trlAree.MoveNode(e.Node, _lastParentAreaNode);
					return;
				}

				//Mi salvo il dato precedente
				if (_lastParentAreaNode == null)
					oldIDParentArea = -1;
				else
					oldIDParentArea = ((BIGAbstractClassDB)_lastParentAreaNode.Tag).ID;

				// Moving an environment only rewrites its link row. For example, environment 7
				// moved from area 3 to area 5 gives SET ID_AREA=5 ... WHERE ID_AREA=3 AND
				// ID_ENVIRONMENT=7.
				if (trlAree.Selection[0].Tag.GetType() == typeof(BIGEnvironmentDB))
				{
					Globals.BigQuery.ExecuteNonQueryRequest(
						$@"UPDATE ENVIRONMENT_AREA SET ID_AREA={newIDParentArea}, USERNAME='{Globals.CurrentUserLogged.SQLUsername}', TIMESTAMP={Conversion.DateTimeToSQL(DateTime.Now)} WHERE ID_AREA={oldIDParentArea} AND ID_ENVIRONMENT={((BIGAbstractClassDB)trlAree.Selection[0].Tag).ID}");
					IsDataUpdated = true;
					return;
				}

				//Vado a cambiare il padre dell'area
				var area = (BIGAreaDB)e.Node.Tag;
				// The area is saved only when its parent really changed.
				if (area.ParentArea != newIDParentArea)
				{
					area.ParentArea = newIDParentArea;
					area.SaveChanges(Globals.CurrentUserLogged.Username);
				}

				//Riordino
				if (e.Node.ParentNode != null)
				{
					// Area siblings get 1-based order numbers from their position, and each one is
					// saved. Non-area siblings still use up an index, so siblings [area,
					// environment, area] get OrderNumbers 1 and 3.
					for (var i = 0; i < e.Node.ParentNode.Nodes.Count; i++)
						if (e.Node.ParentNode.Nodes[i].Tag.GetType() == typeof(BIGAreaDB))
						{
							var areaNode = (BIGAreaDB)e.Node.ParentNode.Nodes[i].Tag;
							areaNode.OrderNumber = i + 1;
							areaNode.SaveChanges(Globals.CurrentUserLogged.Username);
						}
				}
				else
					for (var i = 0; i < trlAree.Nodes.Count; i++)
						if (trlAree.Nodes[i].Tag.GetType() == typeof(BIGAreaDB))
						{
							var areaNode = (BIGAreaDB)trlAree.Nodes[i].Tag;
							areaNode.OrderNumber = i + 1;
							areaNode.SaveChanges(Globals.CurrentUserLogged.Username);
						}

				IsDataUpdated = true;
			}
			catch (Exception ex)
			{
				// Saves made before an exception are not undone here; the error is only logged.
				Globals.BigLogger?.LogException(ex);
			}
		}

		#endregion
		#region ALBERO AMBIENTI E MASTER FUNCTIONS
		/// <summary>
		/// Adds the Tag values of the checked boxes A–H into one integer. For example, if A's Tag
		/// is 1 and C's Tag is 4, checking both stores 5.
		/// </summary>
		private void chkMasterFunction_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				BIGDeviceDB device = null;
				try
				{
					// If nothing is focused or the Tag is not a device, the cast fails, device
					// stays null and nothing is written.
					device = (BIGDeviceDB)trlAmbienti.FocusedNode.Tag;
				}
				catch
				{
					device = null;
				}

				if (device != null)
				{
					var valueToSave = 0;
					if (chkMasterFunctionA.Checked)
						valueToSave += Convert.ToInt32(chkMasterFunctionA.Tag);
					if (chkMasterFunctionB.Checked)
						valueToSave += Convert.ToInt32(chkMasterFunctionB.Tag);
					if (chkMasterFunctionC.Checked)
						valueToSave += Convert.ToInt32(chkMasterFunctionC.Tag);
					if (chkMasterFunctionD.Checked)
						valueToSave += Convert.ToInt32(chkMasterFunctionD.Tag);
					if (chkMasterFunctionE.Checked)
						valueToSave += Convert.ToInt32(chkMasterFunctionE.Tag);
					if (chkMasterFunctionF.Checked)
						valueToSave += Convert.ToInt32(chkMasterFunctionF.Tag);
					if (chkMasterFunctionG.Checked)
						valueToSave += Convert.ToInt32(chkMasterFunctionG.Tag);
					if (chkMasterFunctionH.Checked)
						valueToSave += Convert.ToInt32(chkMasterFunctionH.Tag);

					// DALI gateway and dimmer devices also count box AH and write to
					// DALIGATEWAY_CHANNEL. The row is chosen by the focused node's parent master
					// function and the device ID.
					if (device.IDMelvetoDevice == Globals.IDMelvetoDALIGatewayDevice
					    || device.IDMelvetoDevice == Globals.IDMelvetoDimmer2Fold)
					{
						if (chkMasterFunctionAH.Checked)
							valueToSave += Convert.ToInt32(chkMasterFunctionAH.Tag);
						Globals.BigQuery.ExecuteNonQueryRequest(
							$"UPDATE MASTERFUNCTION_OBJECTS SET DALIGATEWAY_CHANNEL= {valueToSave} WHERE ID_MASTERFUNCTION={((BIGMasterFunctionDB)trlAmbienti.FocusedNode.ParentNode.Tag).ID} AND ID_DEVICE={device.ID}");
					}
					else if (device.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuatorDevice ||
					         device.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator2Device ||
					         device.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDevice ||
					         device.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDeviceV2 ||
					         device.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDeviceV3 ||
					         device.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDevice ||
					         device.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDeviceV2 ||
					         device.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDeviceV3)
						Globals.BigQuery.ExecuteNonQueryRequest(
							$"UPDATE MASTERFUNCTION_OBJECTS SET BLINDSHUTTERACTUATOR_OUTPUT= {valueToSave} WHERE ID_MASTERFUNCTION={((BIGMasterFunctionDB)trlAmbienti.FocusedNode.ParentNode.Tag).ID} AND ID_DEVICE={device.ID}");
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);
			}
		}

		/// <summary>
		/// Creates a manual master function under the focused environment-tree node after the
		/// dialog is confirmed.
		/// </summary>
		private void btnNewMasterFunctionManual_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			try
			{
				var frm = new NewMasterZoneFunction(true);
				frm.ShowDialog();
				if (frm.Confirmation)
				{
					var newFunction = new BIGMasterFunctionDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);

					newFunction.Name = frm.MasterZoneFunctionName;
					// The function is bound either to a device kind, when one was picked, or to a
					// specific device.
					if (frm.IDDeviceKind > 0)
						newFunction.IDDeviceKind = frm.IDDeviceKind;
					else
						newFunction.IDMelvetoDevice = frm.IDMelvetoDevice;

					newFunction.Kind = MasterFunctionKind.Manual;
					newFunction.Timing = 3;
					// It is saved before the node is built, and its ID then becomes the key in
					// _envNodeByIDMasterFunction. Add throws on a duplicate key, and the catch
					// logs that after the node has already been appended.
					newFunction.SaveChanges(Globals.CurrentUserLogged.Username);

					trlAmbienti.AppendNode("", trlAmbienti.FocusedNode);
					trlAmbienti.FocusedNode.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAmbienti, newFunction.Name);
					trlAmbienti.FocusedNode.LastNode.Tag = newFunction;
					trlAmbienti.FocusedNode.LastNode.StateImageIndex = (int)ImagesManager.DeviceStateImage.MasterFunctions;
					_envNodeByIDMasterFunction.Add(newFunction.ID, trlAmbienti.FocusedNode.LastNode);
					IsDataUpdated = true;
					// Focus and selection move to the new node so it is the current item.
					trlAmbienti.FocusedNode = trlAmbienti.FocusedNode.LastNode;
					trlAmbienti.Selection.Clear();
					trlAmbienti.Selection.Add(trlAmbienti.FocusedNode);
				}

				// The dialog is disposed after either answer, but not when an exception skips this
				// step.
				frm.Close();
				frm.Dispose();
				frm = null;
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);
			}
		}
		#endregion
		#region TEXTBOXES
		//MASTER FUNCTION
		//EDIT VALUE CHANGED
		private void txtMasterFunctionName_EditValueChanged(object sender, EventArgs e)
		{
			try
			{
				// While _anotherFunctionIsRunning is set, edits to the name box change neither the
				// tree nor the data.
				if (_anotherFunctionIsRunning) return;
				// The new name goes to ReviewMasterFunction with the area-tree lookup before the
				// focused environment node's caption is changed.
				ReviewMasterFunction(trlAmbienti, txtMasterFunctionName.Text, ref _areaNodeByIDMasterFunction);
				trlAmbienti.FocusedNode.SetValue(ConstantsTranslatable.ColonnaTreeAmbienti, txtMasterFunctionName.Text);
				IsDataUpdated = true;
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);
			}
		}
		#endregion
		#region BOTTONI PANNELLO SINISTRO
		//MASTER FUNCTION
		private void btnSetMasterAsMasterDefaultOfChild_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			try
			{
				// Makes the focused area-tree master the default for every child. A child whose
				// Tag is not a device makes the cast throw, so the remaining children are skipped.
				var master = (BIGMasterFunctionDB)trlAree.FocusedNode.Tag;
				for (var i = 0; i < trlAree.FocusedNode.Nodes.Count; i++)
				{
					var device = (BIGDeviceDB)trlAree.FocusedNode.Nodes[i].Tag;
					SetMasterAsDefaultMaster(master, device, trlAree.FocusedNode.Nodes[i]);
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);
			}
		}

		/// <summary>
		/// Same assignment for just the focused device, using its parent node as the master.
		/// </summary>
		private void btnSetParentMasterAsHisMasterDefault_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			try
			{
				var master = (BIGMasterFunctionDB)trlAree.FocusedNode.ParentNode.Tag;
				var device = (BIGDeviceDB)trlAree.FocusedNode.Tag;
				SetMasterAsDefaultMaster(master, device, trlAree.FocusedNode);
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);
			}
		}

		/// <summary>
		/// Environment-tree variant; passing true also refreshes matching device nodes in the area
		/// tree.
		/// </summary>
		private void btnSetMasterAsMasterDefaultOfChild2_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			try
			{
				var master = (BIGMasterFunctionDB)trlAmbienti.FocusedNode.Tag;
				for (var i = 0; i < trlAmbienti.FocusedNode.Nodes.Count; i++)
				{
					var device = (BIGDeviceDB)trlAmbienti.FocusedNode.Nodes[i].Tag;
					SetMasterAsDefaultMaster(master, device, trlAmbienti.FocusedNode.Nodes[i], true);
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);
			}
		}

		private void btnSetParentMasterAsHisMasterDefault2_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			try
			{
				var master = (BIGMasterFunctionDB)trlAmbienti.FocusedNode.ParentNode.Tag;
				var device = (BIGDeviceDB)trlAmbienti.FocusedNode.Tag;
				SetMasterAsDefaultMaster(master, device, trlAmbienti.FocusedNode, true);
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);
			}
		}

		/// <summary>
		/// Sets child's default master to master. Confirmation is asked only when the device
		/// already has a different positive default; for example, a default of 4 with master 9
		/// prompts. Answering No leaves the device unchanged, but IsDataUpdated is still set.
		/// </summary>
		private void SetMasterAsDefaultMaster(BIGMasterFunctionDB master, BIGDeviceDB child, TreeListNode childTreeNode, bool updateAreaTreeNodes = false)
		{
			// Thermostat nodes get state image 11 or 17 depending on the thermostat type; other
			// devices keep their icon.
			void SetThermostatIcon(TreeListNode node)
			{
				if (WCSDeviceManager.DeviceIsStandardThermostat(child.IDMelvetoDevice, false))
					node.StateImageIndex = 11;
				else if (WCSDeviceManager.DeviceIsTouchThermostat(child.IDMelvetoDevice))
					node.StateImageIndex = 17;
			}

			try
			{
				var previousIDMaster = child.IDMasterFunctionDefault;
				var hasOtherMaster = previousIDMaster > 0 && master.ID != previousIDMaster;

				if (!hasOtherMaster
				    || MessageBox.Show(
					    MultiLang.ml.ml_string(669, "Il dispositivo ") + child.GetCustomDescription(0, "") +
					    MultiLang.ml.ml_string(670, " possiede già un master di funzioni di default!Sovrascrivere il dato con il nuovo master di funzioni?"),
					    MultiLang.ml.ml_string(671, "Master di Funzioni di Default"),
					    MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					child.IDMasterFunctionDefault = master.ID;
					child.SaveChanges(Globals.CurrentUserLogged.Username);
					// The device tree entry is refreshed right after the save so it shows the new
					// default.
					UpdateDeviceinDeviceTree(child, ref _deviceNodeByIDDevice);

					if (hasOtherMaster)
					{
						// Nodes of the replaced master in both trees have this device's icon
						// refreshed.
						if (_areaNodeByIDMasterFunction[previousIDMaster] != null)
							SetDeviceTreeNodeIconInChildNodes(child, (ArrayList)_areaNodeByIDMasterFunction[previousIDMaster]);
						if (_envNodeByIDMasterFunction[previousIDMaster] != null)
							SetDeviceTreeNodeIconInChildNodes(child, (ArrayList)_envNodeByIDMasterFunction[previousIDMaster]);
					}

					// Under each area-tree node of the new master, the first child matching this
					// device gets the thermostat icon.
					if (updateAreaTreeNodes && _areaNodeByIDMasterFunction[child.IDMasterFunctionDefault] != null)
					{
						var masterNodes = (ArrayList)_areaNodeByIDMasterFunction[child.IDMasterFunctionDefault];
						foreach (TreeListNode masterNode in masterNodes)
						{
							foreach (TreeListNode deviceNode in masterNode.Nodes)
							{
								if (((BIGDeviceDB)deviceNode.Tag).ID != child.ID) continue;
								SetThermostatIcon(deviceNode);
								break;
							}
						}
					}

					// The node the user acted on always gets the icon check.
					SetThermostatIcon(childTreeNode);
				}

				IsDataUpdated = true;
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);
			}
		}
		#endregion
		#region PANNELLO RIGHT (rigaSopra)
		#region PANNELLO DETAILS
		//OBJECT ADDRESSES
		//DEVICE
		private void btnDeviceDefinition_Click(object sender, EventArgs e)
		{
			// Known devices are reloaded after the dialog closes, whatever happened inside it.
			var devicesCfg = new DevicesConfiguration();
			devicesCfg.ShowDialog();
			devicesCfg.Close();
			devicesCfg.Dispose();

			Globals.BigQuery.LoadKnownDevice(true);
		}

		#endregion
		#endregion
		#endregion

		#region Import

		private void btnImport_Click(object sender, EventArgs e)
		{
			try
			{
				// The wait form appears only after the import dialog closes. The configuration is
				// reloaded only when an import actually ran, and the panel is restored either way.
				var import = new ETSImport();
				import.ShowDialog();
				clientPanel.Visible = false;
				Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderETSImport,
					ConstantsTranslatable.MessagePleaseWait);
				if (import.NewETSImportExecute)
				{
					ReloadConfigAfterExternalChanges(true);
				}

				import.Close();
				import.Dispose();
				MainForm.WCSMainForm.CloseFormWaiting();
				clientPanel.Visible = true;
				// Pending window messages are processed so the panel repaints at once.
				Application.DoEvents();
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);
			}
		}

		#endregion
		#region Configurator Language

		/// <summary>
		/// The configuration is reloaded only when the thermostat dialog reports a change.
		/// </summary>
		private void btnThermostat_Click(object sender, EventArgs e)
		{
			try
			{
				var configureThermostat = new ConfigurationGenericThermostat(Size);
				configureThermostat.ShowDialog();
				if (configureThermostat.SomethingIsChanged)
				{
					clientPanel.Visible = false;
					// Messages are processed before the wait form so the hidden panel is repainted
					// first.
					Application.DoEvents();
					Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingConfiguration,
						ConstantsTranslatable.MessagePleaseWait);
					ReloadConfigAfterExternalChanges();
					MainForm.WCSMainForm.CloseFormWaiting();
					clientPanel.Visible = true;
				}

				configureThermostat.Close();
				configureThermostat.Dispose();
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);
			}
		}
		#endregion
		#region ByMe

		/// <summary>
		/// Same reload-on-change pattern as the thermostat dialog.
		/// </summary>
		private void btnByMeDefinition_Click(object sender, EventArgs e)
		{
			try
			{
				var configurationByMe = new ConfigurationByMe(Size);
				configurationByMe.ShowDialog();
				if (configurationByMe.SomethingIsChanged)
				{
					clientPanel.Visible = false;
					Application.DoEvents();
					Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingConfiguration,
						ConstantsTranslatable.MessagePleaseWait);

					ReloadConfigAfterExternalChanges();
					MainForm.WCSMainForm.CloseFormWaiting();
					clientPanel.Visible = true;
				}

				configurationByMe.Close();
				configurationByMe.Dispose();
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);
			}
		}

		#endregion
		#region Private Methods

		/// <summary>
		/// Method used to reload configurator data after ETS
		/// </summary>
		private void ReloadConfigAfterExternalChanges(bool isNewETSImport = false)
		{
			// Rebuilds all four trees and their lookup tables from the database and marks
			// addresses and data as changed.
			List<BIGAddressDB> addresses = default;
			try
			{
				_accessAddressesUpdated = true;
				IsDataUpdated = true;
				if (isNewETSImport)
				{
					_newEtsImport = true;
				}

				LoadSettingsTreeAreas(trlAree);
				LoadSettingsTreeEnvironments(trlAmbienti);
				LoadSettingsTreeDevices(trlDispositivi);
				LoadSettingsTreeAddressessObject(trlIndirizziOggetti);

				// The lookup tables are emptied before the trees are rebuilt so no entries for old
				// nodes remain; tables that are still null are skipped.
				_areaNodeByIDEnvironment?.Clear();
				_areaNodeByIDMasterFunction?.Clear();
				_envNodeByIDMasterFunction?.Clear();
				_envNodeByIDDevice?.Clear();
				_envNodeByIDAddress?.Clear();
				_deviceNodeByIDDevice?.Clear();
				_nodeByIDArea?.Clear();
				_nodeByIDEnvironment?.Clear();

				// Only addresses with IsVariable=0 are loaded into the address tree.
				Globals.BigQuery.GetAddressesByWhereClause("ADDRESSES.IsVariable=0", out addresses);

				LoadTreeDevices(trlDispositivi, DeviceFamily.All, ref _deviceNodeByIDDevice);
				LoadTreeAddressesObject(trlIndirizziOggetti, trlIndirizziOggetti.Nodes.ParentNode, -1, ref addresses, false);
				// The environment tree is built before the area tree, which takes the environment
				// lookups just passed to LoadTreeEnvironment.
				LoadTreeEnvironment(trlAmbienti, ref _envNodeByIDAddress, ref _envNodeByIDDevice, ref _envNodeByIDMasterFunction, ref _nodeByIDEnvironment);
				LoadTreeAreas(trlAree, ref _areaNodeByIDEnvironment, ref _areaNodeByIDMasterFunction, ref _envNodeByIDAddress, ref _envNodeByIDDevice, ref _nodeByIDArea, true);

				// The address list is only needed while the trees are built.
				addresses?.Clear();
				addresses = null;

				//Aggiorno le caselle di testo dell'oggetto indirizzo selezionato prima dell'import
				txtAddressAddress.Properties.ReadOnly = true;

				// Setting focus to null first makes focusing the first node a real change, even
				// when that node was already focused.
				trlAree.FocusedNode = null;
				trlAree.FocusedNode = trlAree.Nodes.FirstNode;

				// The panels and buttons are enabled only when the address tree has nodes; nothing
				// here disables them.
				if (trlIndirizziOggetti.Nodes.Count > 0)
				{
					pnTrees.Enabled = true;
					pnnvgDetails.Enabled = true;
					btnByMeDefinition.Enabled = true;
					btnAddressObjectConfiguration.Enabled = true;
					btnThermostat.Enabled = true;
					btnDownloadTagCode.Enabled = true;
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);
			}
		}
		#endregion
	}
}
