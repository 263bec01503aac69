/*
 * Fills the address-kind combo box with device kinds read from the database, updates the detail
 * navigation groups when the focused node in the area tree changes, and converts between
 * environment types and positions in the environment-kind combo box. The loader and the focus
 * handler both raise the shared _anotherFunctionIsRunning flag while they work and clear it at the
 * end, so other members of the form can read whether one of them is in progress. The focus handler
 * picks its layout from the exact runtime type of the focused node's Tag. It reads data from
 * ancestor nodes at fixed ParentNode depths. The two environment mappings work in opposite
 * directions over the same combo order, chosen by licence type.
 */
using BIG;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Static.Models.BIG;
using BIG.ETS.Import;
using DevExpress.Utils;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Melveto.Classes.SentinelHardwarekey;
using Melveto.WCS.Package;

namespace Melveto.WCS.Package;

public partial class Configuration : RibbonForm
	{
		/// <summary>
		/// Queries device kinds with a fixed where clause on gateway data format and gateway kind,
		/// then adds each one to cmbAddressKind. Along the way it fills two lookups: _eisDevKinds,
		/// keyed by GatewayDataFormat, and _objDeviceKinds, which maps a kind ID to the combo
		/// position it received.
		/// </summary>
		private void LoadcboDeviceKinds()
		{
			try
			{
				List<BIGDeviceKindDB> TempObjDeviceKinds = default(List<BIGDeviceKindDB>);
				// The flag is raised before the shared lookups are cleared, so it covers the whole
				// time they are being refilled.
				_anotherFunctionIsRunning = true;
				_objDeviceKinds.Clear();
				_eisDevKinds.Clear();
				// The query reports success as a bool and returns the rows through the out list;
				// on false nothing is added, but the flag is still cleared afterwards.
				if (Globals.BigQuery.GetDeviceKindByWhereClause("[GATEWAYDATAFORMAT] NOT LIKE '5.79%' AND GATEWAY_KIND=" + 10.ToString(), out TempObjDeviceKinds))
				{
					for (int i = 0; i < TempObjDeviceKinds.Count; i++)
					{
						// UserLanguage is set on every item before Sort runs on the same list, so
						// any ordering that the items' comparison derives from it uses the current
						// user's language.
						TempObjDeviceKinds[i].UserLanguage = Globals.CurrentUserLogged.DefaultLanguage;
					}
					TempObjDeviceKinds.Sort();
					for (int i = 0; i < TempObjDeviceKinds.Count; i++)
					{
						// Load List
						string stName = TempObjDeviceKinds[i].Name;
						// The localized name is chosen by substring match on the lowercased
						// DefaultLanguage, tested in the order de, en, es, fr, and the first match
						// wins; for example "de-DE" takes Name1031, and a language matching none
						// keeps Name.
						if (Globals.CurrentUserLogged.DefaultLanguage.ToLower().Contains("de"))
						{
							stName = TempObjDeviceKinds[i].Name1031;
						}
						else if (Globals.CurrentUserLogged.DefaultLanguage.ToLower().Contains("en"))
						{
							stName = TempObjDeviceKinds[i].Name1033;
						}
						else if (Globals.CurrentUserLogged.DefaultLanguage.ToLower().Contains("es"))
						{
							stName = TempObjDeviceKinds[i].Name1034;
						}
						else if (Globals.CurrentUserLogged.DefaultLanguage.ToLower().Contains("fr"))
						{
							stName = TempObjDeviceKinds[i].Name1036;
						}
						// One entry per GatewayDataFormat, keyed by that value and pointing to the
						// kind object itself.
						_eisDevKinds.Add(TempObjDeviceKinds[i].GatewayDataFormat, TempObjDeviceKinds[i]);
						cmbAddressKind.Properties.Items.Add(TempObjDeviceKinds[i]);
						// The index is the item count minus one taken right after the Add, which
						// relies on Add appending at the end; for example, if the combo already
						// held 2 items, this kind lands at position 2 and its ID maps to 2.
						_objDeviceKinds.Add(TempObjDeviceKinds[i].ID, Convert.ToInt32(cmbAddressKind.Properties.Items.Count - 1));
						// DoEvents pumps pending window messages on each iteration, so the form
						// keeps repainting during a long load; it also lets other event handlers
						// run in the middle of the loop while the flag is still raised.
						System.Windows.Forms.Application.DoEvents();
					}
				}
				_anotherFunctionIsRunning = false;
			}
			catch (Exception ex)
			{
				// Any exception is logged and swallowed, and the flag reset above is skipped in
				// that case.
				Globals.BigLogger?.LogException(ex);
			}
		}

		/// <summary>
		/// Rebuilds the right-hand detail panel for the newly focused tree node. It expands one
		/// navigation group, fills the name boxes from the node or its ancestors, and sizes
		/// pnAssociatedMasterFunction and the master-zone group for the kind of object the node's
		/// Tag holds.
		/// </summary>
		private void trlAree_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
		{
			try
			{
				// The detail area is re-enabled on every focus change, including when no node is
				// focused.
				this.nvgDetails.Enabled = true;
				_anotherFunctionIsRunning = true;
				if (trlAree.FocusedNode != null)
				{
					if (trlAree.FocusedNode.Tag != null)
					{
						// The comparison uses GetType() against typeof, so only the exact class
						// matches; a subclass of BIGAreaDB would fall through to the later
						// branches.
						if (trlAree.FocusedNode.Tag.GetType() == typeof(BIGAreaDB))
						{
							this.nvgAreaDetail.Expanded = true;
							this.nvgEnvironmentDetail.Expanded = false;
							this.nvgDeviceDetail.Expanded = false;
							this.nvgAddressObjectDetail.Expanded = false;
							this.nvgMasterZone.Expanded = false;
							this.nvgMasterFunction.Expanded = false;
							this.txtAreaName.Enabled = true;
							_anotherFunctionIsRunning = true;
							// The text box takes the area name from the tree column value rather
							// than from the Tag object.
							this.txtAreaName.Text = Convert.ToString(trlAree.FocusedNode.GetValue(ConstantsTranslatable.ColonnaTreeAree));
							_anotherFunctionIsRunning = false;
						}
						else if (trlAree.FocusedNode.Tag.GetType() == typeof(BIGEnvironmentDB))
						{
							// An environment whose parent is an area shows the area group
							// read-only with the parent's name; any other environment is treated
							// as lying under a master zone two levels up.
							if (trlAree.FocusedNode.ParentNode.Tag.GetType() == typeof(BIGAreaDB))
							{
								this.nvgAreaDetail.Expanded = true;
								this.nvgEnvironmentDetail.Expanded = false;
								this.nvgDeviceDetail.Expanded = false;
								this.nvgAddressObjectDetail.Expanded = false;
								this.nvgMasterZone.Expanded = false;
								this.nvgMasterFunction.Expanded = false;
								this.txtAreaName.Text = Convert.ToString(trlAree.FocusedNode.ParentNode.GetValue(ConstantsTranslatable.ColonnaTreeAree));
								this.txtAreaName.Enabled = false;
								this.txtMasterZoneName.Enabled = false;
							}
							else
							{
								this.nvgAreaDetail.Expanded = false;
								this.nvgEnvironmentDetail.Expanded = false;
								this.nvgDeviceDetail.Expanded = false;
								this.nvgAddressObjectDetail.Expanded = false;
								this.nvgMasterZone.Expanded = true;
								this.nvgMasterFunction.Expanded = false;
								// The cast expects the grandparent's Tag to be a BIGMasterZoneDB;
								// any other shape throws InvalidCastException, which the outer
								// catch logs.
								this.txtMasterZoneName.Text = ((BIGMasterZoneDB)trlAree.FocusedNode.ParentNode.ParentNode.Tag).Name;
								this.txtMasterZoneName.Enabled = false;
								this.pnAssociatedMasterFunction.Visible = false;
								// A height of 38 is the one used throughout whenever the
								// associated-function panel is hidden.
								this.nvgMasterZone.GroupClientHeight = 38;
							}
						}
						else if (trlAree.FocusedNode.Tag.GetType() == typeof(BIGMasterZoneDB))
						{
							this.txtAreaName.Enabled = false;
							this.nvgAreaDetail.Expanded = false;
							this.nvgEnvironmentDetail.Expanded = false;
							this.nvgDeviceDetail.Expanded = false;
							this.nvgAddressObjectDetail.Expanded = false;
							this.nvgMasterZone.Expanded = true;
							this.nvgMasterFunction.Expanded = false;
							// A master-zone node is the only case where the zone name box is
							// enabled for editing.
							BIGMasterZoneDB MasterZone = (BIGMasterZoneDB)trlAree.FocusedNode.Tag;
							this.txtMasterZoneName.Enabled = true;
							this.txtMasterZoneName.Text = MasterZone.Name;
							this.pnAssociatedMasterFunction.Visible = false;
							this.nvgMasterZone.GroupClientHeight = 38;
						}
						else if (trlAree.FocusedNode.Tag.GetType() == typeof(BIGMasterFunctionDB))
						{
							this.txtAreaName.Enabled = false;
							this.nvgAreaDetail.Expanded = false;
							this.nvgEnvironmentDetail.Expanded = false;
							this.nvgDeviceDetail.Expanded = false;
							this.nvgAddressObjectDetail.Expanded = false;
							this.nvgMasterZone.Expanded = true;
							this.nvgMasterFunction.Expanded = false;
							// A master-function node sits two levels below its master zone, so the
							// zone is read from the grandparent.
							BIGMasterZoneDB MasterZone = (BIGMasterZoneDB)trlAree.FocusedNode.ParentNode.ParentNode.Tag;
							this.txtMasterZoneName.Enabled = false;
							this.txtMasterZoneName.Text = MasterZone.Name;
							BIGMasterFunctionDB MasterFunction = (BIGMasterFunctionDB)trlAree.FocusedNode.Tag;
							// The neutral flag is true for a user-defined function with
							// NeutralArea set. For an automatic function it is true when at least
							// one linked touch-thermostat device is neutral: DOUBLE_THERMOSTAT 0
							// needs side A neutral, 1 needs side B, and 2 needs both A and B.
							this.chkMasterZoneNeutral.Checked = ((MasterFunction.Kind == MasterFunctionKind.UserDefined && MasterFunction.NeutralArea) || (MasterFunction.Kind == MasterFunctionKind.Automatic && Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("SELECT COUNT([MASTERFUNCTION_OBJECTS].[ID]) FROM [MASTERFUNCTION_OBJECTS] INNER JOIN [DEVICES] ON [DEVICES].[ID]=[MASTERFUNCTION_OBJECTS].[ID_DEVICE] AND [DEVICES].[ID_MELVETO_DEVICE]=" + Globals.IDMelvetoThermostatTouchDevice.ToString() + " AND (([MASTERFUNCTION_OBJECTS].DOUBLE_THERMOSTAT=0 AND [DEVICES].[ThermostatA_NeutralZone]=1) OR ([MASTERFUNCTION_OBJECTS].DOUBLE_THERMOSTAT=1 AND [DEVICES].[ThermostatB_NeutralZone]=1) OR ([MASTERFUNCTION_OBJECTS].DOUBLE_THERMOSTAT=2 AND [DEVICES].[ThermostatA_NeutralZone]=1 AND [DEVICES].[ThermostatB_NeutralZone]=1)) WHERE [ID_MASTERFUNCTION]=" + MasterFunction.ID.ToString())) > 0));
							// The checkbox and its label are shown only when the flag is true, so
							// a false result hides both rather than showing an unchecked box.
							this.chkMasterZoneNeutral.Visible = this.chkMasterZoneNeutral.Checked;
							this.lblMasterZoneNeutral.Visible = this.chkMasterZoneNeutral.Checked;
							this.pnAssociatedMasterFunction.Visible = true;
							// A function with no device ID below 1 uses the smaller panel (55,
							// group 98); otherwise the panel grows to 82, with a group height of
							// 123.
							if (MasterFunction.IDMelvetoDevice < 1)
							{
								this.pnAssociatedMasterFunction.Height = 55;
								this.nvgMasterZone.GroupClientHeight = 98;
							}
							else
							{
								this.pnAssociatedMasterFunction.Height = 82;
								this.nvgMasterZone.GroupClientHeight = 123;
							}
							this.txtMasterZoneMasterFunction.Text = MasterFunction.Name;
							// Only user-defined functions are editable; for automatic ones the
							// whole panel is disabled.
							if (MasterFunction.Kind == MasterFunctionKind.UserDefined)
							{
								this.txtMasterZoneMasterFunction.Enabled = true;
								this.pnAssociatedMasterFunction.Enabled = true;
							}
							else
							{
								this.pnAssociatedMasterFunction.Enabled = false;
							}
						}
						else if (trlAree.FocusedNode.Tag.GetType() == typeof(BIGDeviceDB))
						{
							this.txtAreaName.Enabled = false;
							this.nvgAreaDetail.Expanded = false;
							this.nvgEnvironmentDetail.Expanded = false;
							this.nvgDeviceDetail.Expanded = false;
							this.nvgAddressObjectDetail.Expanded = false;
							this.nvgMasterZone.Expanded = true;
							this.nvgMasterFunction.Expanded = false;
							this.txtMasterZoneName.Enabled = false;
							// A device node sits three levels below its master zone, and its
							// direct parent must be the master function; other shapes fail the
							// casts and end in the catch.
							BIGMasterZoneDB MasterZone = (BIGMasterZoneDB)trlAree.FocusedNode.ParentNode.ParentNode.ParentNode.Tag;
							this.txtMasterZoneName.Text = MasterZone.Name;
							BIGMasterFunctionDB MasterFunction = (BIGMasterFunctionDB)trlAree.FocusedNode.ParentNode.Tag;
							BIGDeviceDB TemperatureDevice = (BIGDeviceDB)trlAree.FocusedNode.Tag;
							// The four thermostat device kinds share one layout: the channel
							// checkboxes are hidden and the thermostat radio group is configured
							// instead.
							if (TemperatureDevice.IDMelvetoDevice == Globals.IDMelvetoDoubleThermostatDevice || TemperatureDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice || TemperatureDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice21814 || TemperatureDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice02972)
							{
								this.lblMasterZoneDevice.Text = MultiLang.ml.ml_string(1251, "Gestisci Termostato");
								this.chkMasterZoneA.Visible = false;
								this.chkMasterZoneB.Visible = false;
								this.chkMasterZoneC.Visible = false;
								this.chkMasterZoneD.Visible = false;
								this.chkMasterZoneE.Visible = false;
								this.chkMasterZoneF.Visible = false;
								this.chkMasterZoneG.Visible = false;
								this.chkMasterZoneH.Visible = false;
								this.chkMasterZoneAH.Visible = false;
								this.pnAssociatedMasterFunction.Enabled = true;
								this.txtMasterZoneMasterFunction.Enabled = false;
								this.txtMasterZoneMasterFunction.Text = MasterFunction.Name;
								this.pnAssociatedMasterFunction.Visible = true;
								this.pnAssociatedMasterFunction.Height = 111;
								this.nvgMasterZone.GroupClientHeight = 152;
								// The radio group's layout for this function and device pair is
								// set by this helper.
								SetRadioMasterFunctionThermostatLayout(this.radioMasterZoneThermostat, MasterFunction, TemperatureDevice);
							}
							else if (TemperatureDevice.IDMelvetoDevice == Globals.IDMelvetoDALIGatewayDevice)
							{
								this.pnAssociatedMasterFunction.Visible = true;
								this.pnAssociatedMasterFunction.Enabled = true;
								this.txtMasterZoneMasterFunction.Enabled = false;
								this.pnAssociatedMasterFunction.Height = 135;
								this.nvgMasterZone.GroupClientHeight = 183;
								this.radioMasterZoneThermostat.Visible = false;
								this.chkMasterZoneA.Visible = true;
								this.chkMasterZoneB.Visible = true;
								this.chkMasterZoneC.Visible = true;
								this.chkMasterZoneD.Visible = true;
								this.chkMasterZoneE.Visible = true;
								this.chkMasterZoneF.Visible = true;
								this.chkMasterZoneG.Visible = true;
								this.chkMasterZoneH.Visible = true;
								this.chkMasterZoneAH.Visible = true;
								// Each active-channel bit enables its checkbox, with indexes 0 to
								// 8 mapping to A through AH; the returned array must hold at least
								// nine bits, or indexing throws.
								BitArray ActiveChannel = Globals.BigQuery.GetDALIGatewayActiveChannel(TemperatureDevice.ID);
								this.chkMasterZoneA.Enabled = ActiveChannel[0];
								this.chkMasterZoneB.Enabled = ActiveChannel[1];
								this.chkMasterZoneC.Enabled = ActiveChannel[2];
								this.chkMasterZoneD.Enabled = ActiveChannel[3];
								this.chkMasterZoneE.Enabled = ActiveChannel[4];
								this.chkMasterZoneF.Enabled = ActiveChannel[5];
								this.chkMasterZoneG.Enabled = ActiveChannel[6];
								this.chkMasterZoneH.Enabled = ActiveChannel[7];
								this.chkMasterZoneAH.Enabled = ActiveChannel[8];
								this.nvgMasterFunction.GroupClientHeight = 118;
								this.lblMasterZoneDevice.Text = MultiLang.ml.ml_string(1396, "Gestisci Canali DALI Gateway");
								// The stored channel value is converted to an int and then to a
								// BitArray; the Length checks below leave a box unchecked when the
								// array is shorter than its index, rather than throwing.
								BitArray OperatingChannel = Conversion.ValueToBitArray(Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("DALIGATEWAY_CHANNEL", "MASTERFUNCTION_OBJECTS", "ID_MASTERFUNCTION=" + MasterFunction.ID.ToString() + " AND ID_DEVICE=" + TemperatureDevice.ID.ToString())));
								this.chkMasterZoneA.Checked = (OperatingChannel.Length > 0 && OperatingChannel[0]);
								this.chkMasterZoneB.Checked = (OperatingChannel.Length > 1 && OperatingChannel[1]);
								this.chkMasterZoneC.Checked = (OperatingChannel.Length > 2 && OperatingChannel[2]);
								this.chkMasterZoneD.Checked = (OperatingChannel.Length > 3 && OperatingChannel[3]);
								this.chkMasterZoneE.Checked = (OperatingChannel.Length > 4 && OperatingChannel[4]);
								this.chkMasterZoneF.Checked = (OperatingChannel.Length > 5 && OperatingChannel[5]);
								this.chkMasterZoneG.Checked = (OperatingChannel.Length > 6 && OperatingChannel[6]);
								this.chkMasterZoneH.Checked = (OperatingChannel.Length > 7 && OperatingChannel[7]);
								this.chkMasterZoneAH.Checked = (OperatingChannel.Length > 8 && OperatingChannel[8]);
							}
							else if (TemperatureDevice.IDMelvetoDevice == Globals.IDMelvetoDimmer2Fold)
							{
								// In this branch only chkMasterZoneA and chkMasterZoneB are made
								// visible; the other chkMasterZone boxes keep whatever visibility
								// the previous focus left them with.
								this.chkMasterFunctionC.Visible = false;
								this.chkMasterFunctionD.Visible = false;
								this.chkMasterFunctionE.Visible = false;
								this.chkMasterFunctionF.Visible = false;
								this.chkMasterFunctionG.Visible = false;
								this.chkMasterFunctionH.Visible = false;
								this.chkMasterFunctionAH.Visible = false;
								this.pnAssociatedMasterFunction.Visible = true;
								this.pnAssociatedMasterFunction.Enabled = true;
								this.txtMasterZoneMasterFunction.Enabled = false;
								this.pnAssociatedMasterFunction.Height = 135;
								this.nvgMasterZone.GroupClientHeight = 183;
								this.radioMasterZoneThermostat.Visible = false;
								this.chkMasterZoneA.Visible = true;
								this.chkMasterZoneB.Visible = true;
								// Only the first two bits of the dimmer's active-channel array are
								// read, one for each output.
								BitArray ActiveChannel = Globals.BigQuery.GetDimmerActiveChannel(TemperatureDevice.ID);
								this.chkMasterZoneA.Enabled = ActiveChannel[0];
								this.chkMasterZoneB.Enabled = ActiveChannel[1];
								this.nvgMasterFunction.GroupClientHeight = 118;
								this.lblMasterZoneDevice.Text = MultiLang.ml.ml_string(10277, "Gestisci uscite Dimmer");
								// The dimmer outputs are read from the same DALIGATEWAY_CHANNEL
								// column that the DALI gateway branch uses.
								BitArray OperatingChannel = Conversion.ValueToBitArray(Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("DALIGATEWAY_CHANNEL", "MASTERFUNCTION_OBJECTS", "ID_MASTERFUNCTION=" + MasterFunction.ID.ToString() + " AND ID_DEVICE=" + TemperatureDevice.ID.ToString())));
								this.chkMasterZoneA.Checked = (OperatingChannel.Length > 0 && OperatingChannel[0]);
								this.chkMasterZoneB.Checked = (OperatingChannel.Length > 1 && OperatingChannel[1]);
							}
							else if (WCSDeviceManager.DeviceIsBSA(TemperatureDevice.IDMelvetoDevice, false))
							{
								this.pnAssociatedMasterFunction.Visible = true;
								this.pnAssociatedMasterFunction.Enabled = true;
								this.txtMasterZoneMasterFunction.Enabled = false;
								this.pnAssociatedMasterFunction.Height = 135;
								this.nvgMasterZone.GroupClientHeight = 183;
								this.radioMasterZoneThermostat.Visible = false;
								this.nvgMasterFunction.GroupClientHeight = 118;
								this.chkMasterZoneA.Visible = true;
								this.chkMasterZoneB.Visible = true;
								this.chkMasterZoneC.Visible = true;
								this.chkMasterZoneD.Visible = true;
								this.chkMasterZoneE.Visible = true;
								this.chkMasterZoneF.Visible = true;
								this.chkMasterZoneG.Visible = true;
								this.chkMasterZoneH.Visible = true;
								// Blind and shutter actuators use eight outputs (A to H), so the
								// ninth box AH stays hidden.
								this.chkMasterZoneAH.Visible = false;
								BitArray ActiveChannel = Globals.BigQuery.GetBlindShutterActuatorActiveOutput(TemperatureDevice.ID);
								this.chkMasterZoneA.Enabled = ActiveChannel[0];
								this.chkMasterZoneB.Enabled = ActiveChannel[1];
								this.chkMasterZoneC.Enabled = ActiveChannel[2];
								this.chkMasterZoneD.Enabled = ActiveChannel[3];
								this.chkMasterZoneE.Enabled = ActiveChannel[4];
								this.chkMasterZoneF.Enabled = ActiveChannel[5];
								this.chkMasterZoneG.Enabled = ActiveChannel[6];
								this.chkMasterZoneH.Enabled = ActiveChannel[7];
								this.lblMasterZoneDevice.Text = MultiLang.ml.ml_string(1397, "Gestisci Uscite Attuatore Tapparelle");
								// The checked state comes from the BLINDSHUTTERACTUATOR_OUTPUT
								// column of the link row for this function and device.
								BitArray OperatingChannel = Conversion.ValueToBitArray(Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("BLINDSHUTTERACTUATOR_OUTPUT", "MASTERFUNCTION_OBJECTS", "ID_MASTERFUNCTION=" + MasterFunction.ID.ToString() + " AND ID_DEVICE=" + TemperatureDevice.ID.ToString())));
								this.chkMasterZoneA.Checked = (OperatingChannel.Length > 0 && OperatingChannel[0]);
								this.chkMasterZoneB.Checked = (OperatingChannel.Length > 1 && OperatingChannel[1]);
								this.chkMasterZoneC.Checked = (OperatingChannel.Length > 2 && OperatingChannel[2]);
								this.chkMasterZoneD.Checked = (OperatingChannel.Length > 3 && OperatingChannel[3]);
								this.chkMasterZoneE.Checked = (OperatingChannel.Length > 4 && OperatingChannel[4]);
								this.chkMasterZoneF.Checked = (OperatingChannel.Length > 5 && OperatingChannel[5]);
								this.chkMasterZoneG.Checked = (OperatingChannel.Length > 6 && OperatingChannel[6]);
								this.chkMasterZoneH.Checked = (OperatingChannel.Length > 7 && OperatingChannel[7]);
							}
							else
							{
								// Any other device kind shows the panel disabled, at the same size
								// used for function nodes that have a device.
								this.pnAssociatedMasterFunction.Visible = true;
								this.pnAssociatedMasterFunction.Enabled = false;
								this.pnAssociatedMasterFunction.Height = 82;
								this.nvgMasterZone.GroupClientHeight = 123;
							}
						}
						else if (trlAree.FocusedNode.Tag.GetType() == typeof(BIGAddressDB))
						{
							// An address node shows the master-zone group with the panel visible
							// but disabled.
							this.nvgAreaDetail.Expanded = false;
							this.nvgEnvironmentDetail.Expanded = false;
							this.nvgDeviceDetail.Expanded = false;
							this.nvgAddressObjectDetail.Expanded = false;
							this.nvgMasterZone.Expanded = true;
							this.nvgMasterFunction.Expanded = false;
							this.pnAssociatedMasterFunction.Visible = true;
							this.pnAssociatedMasterFunction.Enabled = false;
							this.pnAssociatedMasterFunction.Height = 82;
							this.nvgMasterZone.GroupClientHeight = 123;
						}
						else if (trlAree.FocusedNode.Tag.ToString() == "RootMasterZone")
						{
							this.txtAreaName.Enabled = false;
							this.txtMasterZoneName.Enabled = false;
							this.nvgAreaDetail.Expanded = false;
							this.nvgEnvironmentDetail.Expanded = false;
							this.nvgDeviceDetail.Expanded = false;
							this.nvgAddressObjectDetail.Expanded = false;
							this.nvgMasterZone.Expanded = false;
							this.nvgMasterFunction.Expanded = false;
							this.txtMasterZoneName.Enabled = false;
							this.pnAssociatedMasterFunction.Visible = false;
							this.nvgMasterZone.GroupClientHeight = 38;
						}
						else if (trlAree.FocusedNode.Tag.ToString() == "RootMasterFunction" || trlAree.FocusedNode.Tag.ToString() == "RootMasterEnvironment")
						{
							// These root marker nodes sit directly under a master zone, so the
							// zone is read from the immediate parent.
							this.txtMasterZoneName.Text = ((BIGMasterZoneDB)trlAree.FocusedNode.ParentNode.Tag).Name;
							this.txtMasterZoneName.Enabled = false;
							this.nvgMasterZone.Expanded = true;
							this.pnAssociatedMasterFunction.Visible = false;
							this.nvgMasterZone.GroupClientHeight = 38;
						}
						else
						{
							// Any other tagged node just shows the collapsed master-zone layout.
							this.nvgMasterZone.Expanded = true;
							this.pnAssociatedMasterFunction.Visible = false;
							this.nvgMasterZone.GroupClientHeight = 38;
						}
						// The parent is recorded for every tagged node, including root markers;
						// for a top-level node this is null.
						this._lastParentAreaNode = trlAree.FocusedNode.ParentNode;
					}
					else
					{
						// A node with no Tag disables both name boxes and leaves the group
						// expansion as it was.
						this.txtAreaName.Enabled = false;
						this.txtMasterZoneName.Enabled = false;
						this.nvgMasterZone.GroupClientHeight = 38;
					}
				}
				_anotherFunctionIsRunning = false;
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);
			}
		}

		/// <summary>
		/// Maps an environment type to its position in the environment-kind combo box; the order of
		/// that list depends on whether the licence type is Unknown.
		/// </summary>
		private int GetCmbEnvironmentKindIndexByTypeEnvironment(EnvironmentType EnvType)
		{
			int cmbEnvironmentKindIndexByTypeEnvironment = 0;
			// With an Unknown licence the list has three positions: Room, Living and Exterior.
			if (Globals.KeyLicence_Type == Licence_TypeVersion.Unknown)
			{
				switch (EnvType)
				{
				case EnvironmentType.Room:
				// Toilet shares position 0 with Room here; any type without a case, such as
				// Garage, keeps the default of 0.
				case EnvironmentType.Toilet:
					cmbEnvironmentKindIndexByTypeEnvironment = 0;
					break;
				case EnvironmentType.Living:
					cmbEnvironmentKindIndexByTypeEnvironment = 1;
					break;
				case EnvironmentType.Exterior:
					cmbEnvironmentKindIndexByTypeEnvironment = 2;
					break;
				}
			}
			else
			{
				// With any other licence the list has five positions: Toilet 0, Room 1, Living 2,
				// Exterior 3 and Garage 4.
				switch (EnvType)
				{
				case EnvironmentType.Room:
					cmbEnvironmentKindIndexByTypeEnvironment = 1;
					break;
				case EnvironmentType.Living:
					cmbEnvironmentKindIndexByTypeEnvironment = 2;
					break;
				case EnvironmentType.Toilet:
					cmbEnvironmentKindIndexByTypeEnvironment = 0;
					break;
				case EnvironmentType.Exterior:
					cmbEnvironmentKindIndexByTypeEnvironment = 3;
					break;
				case EnvironmentType.Garage:
					cmbEnvironmentKindIndexByTypeEnvironment = 4;
					break;
				}
			}
			return cmbEnvironmentKindIndexByTypeEnvironment;
		}

		/// <summary>
		/// Works in the opposite direction to the method above: it turns a combo position back into
		/// an environment type, using the same licence-dependent order.
		/// </summary>
		private EnvironmentType GetTypeEnvironmentByCmbEnvironmentKindIndex(int Index)
		{
			// Any index without a case returns this Exterior default; for example, -1 yields
			// Exterior under either licence type.
			EnvironmentType environmentType = EnvironmentType.Exterior;
			if (Globals.KeyLicence_Type == Licence_TypeVersion.Unknown)
			{
				switch (Index)
				{
				case 0:
					environmentType = EnvironmentType.Room;
					break;
				case 1:
					environmentType = EnvironmentType.Living;
					break;
				case 2:
					environmentType = EnvironmentType.Exterior;
					break;
				}
			}
			else
			{
				// For licensed builds, position 0 maps back to Toilet, so a Room stored as 1
				// round-trips as Room.
				switch (Index)
				{
				case 1:
					environmentType = EnvironmentType.Room;
					break;
				case 2:
					environmentType = EnvironmentType.Living;
					break;
				case 0:
					environmentType = EnvironmentType.Toilet;
					break;
				case 3:
					environmentType = EnvironmentType.Exterior;
					break;
				}
			}
			return environmentType;
		}
	}
