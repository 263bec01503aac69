using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraNavBar;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using MultiLang;
using System;
using System.Collections;
using System.Windows.Forms;

namespace Melveto.WCS.Package
{
	public partial class Configuration : RibbonForm
	{
		private void trlAmbienti_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
		{
			try
			{
				_anotherFunctionIsRunning = true;
				((Control)nvgDetails).Enabled = true;
				nvgAreaDetail.Expanded = false;
				nvgEnvironmentDetail.Expanded = false;
				nvgDeviceDetail.Expanded = false;
				nvgAddressObjectDetail.Expanded = false;
				nvgMasterZone.Expanded = false;
				((Control)txtAreaName).Enabled = false;
				if (trlAmbienti.FocusedNode != null)
				{
					if (trlAmbienti.FocusedNode.Tag != null)
					{
						if (trlAmbienti.FocusedNode.Tag.GetType() == typeof(BIGEnvironmentDB))
						{
							BIGEnvironmentDB environment = (BIGEnvironmentDB)trlAmbienti.FocusedNode.Tag;
							nvgEnvironmentDetail.Expanded = true;
							nvgMasterFunction.Expanded = false;
							((Control)txtMasterFunctionName).Enabled = false;
							((Control)radioMasterFunctionThermostat).Enabled = false;
							if ((int)environment.TypeEnvironment <= 3 || environment.TypeEnvironment == EnvironmentType.Suite)
							{
								((Control)txtEnvironmentName).Enabled = false;
								((Control)cmbEnvironmentKind).Enabled = environment.TypeEnvironment != EnvironmentType.Suite && Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("SELECT COUNT(ID) FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + environment.ID.ToString())) == 0;
								((Control)txtEnvironmentNumber).Enabled = true;
								((Control)txtEnvironmentName).Text = Convert.ToString(trlAmbienti.FocusedNode.GetValue(ConstantsTranslatable.ColonnaTreeAmbienti));
								if (environment.TypeEnvironment == EnvironmentType.Suite)
								{
									if (!cmbEnvironmentKind.Properties.Items.Contains("Suite"))
									{
										cmbEnvironmentKind.Properties.Items.Add("Suite");
									}
								}
								else if (cmbEnvironmentKind.Properties.Items.Contains("Suite"))
								{
									cmbEnvironmentKind.Properties.Items.Remove("Suite");
								}
								cmbEnvironmentKind.SelectedIndex = GetCmbEnvironmentKindIndexByTypeEnvironment(environment.TypeEnvironment);
								((Control)txtEnvironmentNumber).Text = environment.NRoom;
								((Control)txtEnvironmentDescription).Enabled = true;
								((Control)txtEnvironmentDescription).Text = environment.CustomDescription;
							}
							else
							{
								((Control)txtEnvironmentName).Enabled = true;
								((Control)txtEnvironmentName).Text = Convert.ToString(trlAmbienti.FocusedNode.GetValue(ConstantsTranslatable.ColonnaTreeAmbienti));
								((Control)cmbEnvironmentKind).Enabled = false;
								((Control)txtEnvironmentNumber).Enabled = true;
								cmbEnvironmentKind.SelectedIndex = 3;
								((Control)txtEnvironmentNumber).Text = environment.NRoom;
								((Control)txtEnvironmentDescription).Enabled = true;
								((Control)txtEnvironmentDescription).Text = environment.CustomDescription;
							}
						}
						else if (trlAmbienti.FocusedNode.Tag.GetType() == typeof(BIGDeviceDB) || trlAmbienti.FocusedNode.Tag.GetType() == typeof(BIGAddressDB))
						{
							if (trlAmbienti.FocusedNode.Tag.GetType() == typeof(BIGDeviceDB) && trlAmbienti.FocusedNode.ParentNode.Tag.GetType() == typeof(BIGMasterFunctionDB))
							{
								_lastParentEnvironmentNode = trlAmbienti.FocusedNode.ParentNode;
								nvgEnvironmentDetail.Expanded = false;
								nvgMasterFunction.Expanded = true;
								BIGMasterFunctionDB masterFunction = (BIGMasterFunctionDB)trlAmbienti.FocusedNode.ParentNode.Tag;
								((Control)txtMasterFunctionName).Text = masterFunction.Name;
								((Control)txtMasterFunctionName).Enabled = false;
								((Control)txtEnvironmentName).Enabled = false;
								((Control)cmbEnvironmentKind).Enabled = false;
								((Control)txtEnvironmentNumber).Enabled = false;
								((Control)txtEnvironmentDescription).Enabled = false;
								BIGDeviceDB device = (BIGDeviceDB)trlAmbienti.FocusedNode.Tag;
								if (device.IDMelvetoDevice == Globals.IDMelvetoDoubleThermostatDevice || device.IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice || device.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice02972 || device.IDMelvetoDevice == Globals.IDMelvetoByMeThermostat || device.IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice21814)
								{
									((Control)lblMasterFunctionDevice).Text = ml.ml_string(1251, "Gestisci Termostato");
									((Control)chkMasterFunctionA).Visible = false;
									((Control)chkMasterFunctionB).Visible = false;
									((Control)chkMasterFunctionC).Visible = false;
									((Control)chkMasterFunctionD).Visible = false;
									((Control)chkMasterFunctionE).Visible = false;
									((Control)chkMasterFunctionF).Visible = false;
									((Control)chkMasterFunctionG).Visible = false;
									((Control)chkMasterFunctionH).Visible = false;
									((Control)chkMasterFunctionAH).Visible = false;
									int selectedIndex = radioMasterFunctionThermostat.SelectedIndex;
									SetRadioMasterFunctionThermostatLayout(radioMasterFunctionThermostat, masterFunction, device);
									if (selectedIndex == radioMasterFunctionThermostat.SelectedIndex)
									{
										OnRadioDoubleThermostatSelectedIndexChange();
									}
									if (((Control)chkMasterFunctionNeutral).Visible)
									{
										nvgMasterFunction.GroupClientHeight = 96;
									}
									else
									{
										nvgMasterFunction.GroupClientHeight = 66;
									}
								}
								else if (device.IDMelvetoDevice == Globals.IDMelvetoDALIGatewayDevice)
								{
									((Control)radioMasterFunctionThermostat).Visible = false;
									((Control)chkMasterFunctionA).Visible = true;
									((Control)chkMasterFunctionB).Visible = true;
									((Control)chkMasterFunctionC).Visible = true;
									((Control)chkMasterFunctionD).Visible = true;
									((Control)chkMasterFunctionE).Visible = true;
									((Control)chkMasterFunctionF).Visible = true;
									((Control)chkMasterFunctionG).Visible = true;
									((Control)chkMasterFunctionH).Visible = true;
									((Control)chkMasterFunctionAH).Visible = true;
									BitArray daliActiveChannels = Globals.BigQuery.GetDALIGatewayActiveChannel(device.ID);
									((Control)chkMasterFunctionA).Enabled = daliActiveChannels[0];
									((Control)chkMasterFunctionB).Enabled = daliActiveChannels[1];
									((Control)chkMasterFunctionC).Enabled = daliActiveChannels[2];
									((Control)chkMasterFunctionD).Enabled = daliActiveChannels[3];
									((Control)chkMasterFunctionE).Enabled = daliActiveChannels[4];
									((Control)chkMasterFunctionF).Enabled = daliActiveChannels[5];
									((Control)chkMasterFunctionG).Enabled = daliActiveChannels[6];
									((Control)chkMasterFunctionH).Enabled = daliActiveChannels[7];
									((Control)chkMasterFunctionAH).Enabled = daliActiveChannels[8];
									nvgMasterFunction.GroupClientHeight = 118;
									((Control)lblMasterFunctionDevice).Text = ml.ml_string(1396, "Gestisci Canali DALI Gateway");
									BitArray daliChannelMask = Conversion.ValueToBitArray(Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("DALIGATEWAY_CHANNEL", "MASTERFUNCTION_OBJECTS", "ID_MASTERFUNCTION=" + masterFunction.ID.ToString() + " AND ID_DEVICE=" + device.ID.ToString())));
									chkMasterFunctionA.Checked = daliChannelMask.Length > 0 && daliChannelMask[0];
									chkMasterFunctionB.Checked = daliChannelMask.Length > 1 && daliChannelMask[1];
									chkMasterFunctionC.Checked = daliChannelMask.Length > 2 && daliChannelMask[2];
									chkMasterFunctionD.Checked = daliChannelMask.Length > 3 && daliChannelMask[3];
									chkMasterFunctionE.Checked = daliChannelMask.Length > 4 && daliChannelMask[4];
									chkMasterFunctionF.Checked = daliChannelMask.Length > 5 && daliChannelMask[5];
									chkMasterFunctionG.Checked = daliChannelMask.Length > 6 && daliChannelMask[6];
									chkMasterFunctionH.Checked = daliChannelMask.Length > 7 && daliChannelMask[7];
									chkMasterFunctionAH.Checked = daliChannelMask.Length > 8 && daliChannelMask[8];
								}
								else if (device.IDMelvetoDevice == Globals.IDMelvetoDimmer2Fold || device.IDMelvetoDevice == Globals.IDMelvetoByMeDimmer)
								{
									((Control)chkMasterFunctionC).Visible = false;
									((Control)chkMasterFunctionD).Visible = false;
									((Control)chkMasterFunctionE).Visible = false;
									((Control)chkMasterFunctionF).Visible = false;
									((Control)chkMasterFunctionG).Visible = false;
									((Control)chkMasterFunctionH).Visible = false;
									((Control)chkMasterFunctionAH).Visible = false;
									((Control)radioMasterFunctionThermostat).Visible = false;
									((Control)chkMasterFunctionA).Visible = true;
									((Control)chkMasterFunctionB).Visible = true;
									BitArray dimmerActiveChannel = Globals.BigQuery.GetDimmerActiveChannel(device.ID);
									((Control)chkMasterFunctionA).Enabled = dimmerActiveChannel[0];
									((Control)chkMasterFunctionB).Enabled = dimmerActiveChannel[1];
									nvgMasterFunction.GroupClientHeight = 118;
									((Control)lblMasterFunctionDevice).Text = ml.ml_string(10277, "Gestisci uscite Dimmer");
									BitArray dimmerChannelMask = Conversion.ValueToBitArray(Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("DALIGATEWAY_CHANNEL", "MASTERFUNCTION_OBJECTS", "ID_MASTERFUNCTION=" + masterFunction.ID.ToString() + " AND ID_DEVICE=" + device.ID.ToString())));
									chkMasterFunctionA.Checked = dimmerChannelMask.Length > 0 && dimmerChannelMask[0];
									chkMasterFunctionB.Checked = dimmerChannelMask.Length > 1 && dimmerChannelMask[1];
								}
								else if (WCSDeviceManager.DeviceIsBSA(device.IDMelvetoDevice, false))
								{
									((Control)radioMasterFunctionThermostat).Visible = false;
									nvgMasterFunction.GroupClientHeight = 118;
									((Control)chkMasterFunctionA).Visible = true;
									((Control)chkMasterFunctionB).Visible = true;
									((Control)chkMasterFunctionC).Visible = true;
									((Control)chkMasterFunctionD).Visible = true;
									((Control)chkMasterFunctionE).Visible = true;
									((Control)chkMasterFunctionF).Visible = true;
									((Control)chkMasterFunctionG).Visible = true;
									((Control)chkMasterFunctionH).Visible = true;
									((Control)chkMasterFunctionAH).Visible = false;
									BitArray blindShutterActuatorActiveOutput = Globals.BigQuery.GetBlindShutterActuatorActiveOutput(device.ID);
									((Control)chkMasterFunctionA).Enabled = blindShutterActuatorActiveOutput[0];
									((Control)chkMasterFunctionB).Enabled = blindShutterActuatorActiveOutput[1];
									((Control)chkMasterFunctionC).Enabled = blindShutterActuatorActiveOutput[2];
									((Control)chkMasterFunctionD).Enabled = blindShutterActuatorActiveOutput[3];
									((Control)chkMasterFunctionE).Enabled = blindShutterActuatorActiveOutput[4];
									((Control)chkMasterFunctionF).Enabled = blindShutterActuatorActiveOutput[5];
									((Control)chkMasterFunctionG).Enabled = blindShutterActuatorActiveOutput[6];
									((Control)chkMasterFunctionH).Enabled = blindShutterActuatorActiveOutput[7];
									((Control)radioMasterFunctionThermostat).Visible = false;
									((Control)lblMasterFunctionDevice).Text = ml.ml_string(1397, "Gestisci Uscite Attuatore Tapparelle");
									BitArray outputMask = Conversion.ValueToBitArray(Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("BLINDSHUTTERACTUATOR_OUTPUT", "MASTERFUNCTION_OBJECTS", "ID_MASTERFUNCTION=" + masterFunction.ID.ToString() + " AND ID_DEVICE=" + device.ID.ToString())));
									chkMasterFunctionA.Checked = outputMask.Length > 0 && outputMask[0];
									chkMasterFunctionB.Checked = outputMask.Length > 1 && outputMask[1];
									chkMasterFunctionC.Checked = outputMask.Length > 2 && outputMask[2];
									chkMasterFunctionD.Checked = outputMask.Length > 3 && outputMask[3];
									chkMasterFunctionE.Checked = outputMask.Length > 4 && outputMask[4];
									chkMasterFunctionF.Checked = outputMask.Length > 5 && outputMask[5];
									chkMasterFunctionG.Checked = outputMask.Length > 6 && outputMask[6];
									chkMasterFunctionH.Checked = outputMask.Length > 7 && outputMask[7];
								}
							}
							else
							{
								((Control)txtEnvironmentName).Enabled = false;
								((Control)cmbEnvironmentKind).Enabled = false;
								((Control)txtEnvironmentNumber).Enabled = false;
								((Control)txtEnvironmentDescription).Enabled = false;
								((Control)txtMasterFunctionName).Enabled = false;
								((Control)radioMasterFunctionThermostat).Enabled = false;
								if (trlAmbienti.FocusedNode.Tag.GetType() == typeof(BIGDeviceDB))
								{
									_lastParentEnvironmentNode = trlAmbienti.FocusedNode.ParentNode;
									if (trlAmbienti.FocusedNode.ParentNode.Tag.GetType() == typeof(BIGEnvironmentDB))
									{
										nvgEnvironmentDetail.Expanded = true;
										nvgMasterFunction.Expanded = false;
									}
									else
									{
										nvgEnvironmentDetail.Expanded = false;
										nvgMasterFunction.Expanded = true;
										nvgMasterFunction.GroupClientHeight = 66;
									}
								}
								else if (trlAmbienti.FocusedNode.ParentNode.ParentNode.Tag.GetType() == typeof(BIGEnvironmentDB))
								{
									nvgEnvironmentDetail.Expanded = true;
									nvgMasterFunction.Expanded = false;
									_lastParentEnvironmentNode = trlAmbienti.FocusedNode.ParentNode.ParentNode;
								}
								else
								{
									_lastParentEnvironmentNode = trlAmbienti.FocusedNode.ParentNode;
									nvgEnvironmentDetail.Expanded = false;
									nvgMasterFunction.Expanded = true;
									nvgMasterFunction.GroupClientHeight = 66;
								}
							}
						}
						else if (trlAmbienti.FocusedNode.Tag.GetType() == typeof(BIGMasterFunctionDB))
						{
							nvgEnvironmentDetail.Expanded = false;
							nvgMasterFunction.Expanded = true;
							((Control)txtEnvironmentName).Enabled = false;
							((Control)cmbEnvironmentKind).Enabled = false;
							((Control)txtEnvironmentNumber).Enabled = false;
							((Control)radioMasterFunctionThermostat).Enabled = false;
							((Control)txtEnvironmentDescription).Enabled = false;
							((Control)txtMasterFunctionName).Enabled = true;
							BIGMasterFunctionDB selectedMasterFunction = (BIGMasterFunctionDB)trlAmbienti.FocusedNode.Tag;
							((Control)txtMasterFunctionName).Text = selectedMasterFunction.Name;
							chkMasterFunctionNeutral.Checked = ((selectedMasterFunction.Kind == MasterFunctionKind.DualThermostat && selectedMasterFunction.NeutralArea) || (selectedMasterFunction.Kind == MasterFunctionKind.Thermostat && Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("SELECT COUNT([MASTERFUNCTION_OBJECTS].[ID]) FROM [MASTERFUNCTION_OBJECTS] INNER JOIN [DEVICES] ON [DEVICES].[ID]=[MASTERFUNCTION_OBJECTS].[ID_DEVICE] AND [DEVICES].[ID_MELVETO_DEVICE]=" + Globals.IDMelvetoThermostatTouchDevice + " AND (([MASTERFUNCTION_OBJECTS].DOUBLE_THERMOSTAT=0 AND [DEVICES].[ThermostatA_NeutralZone]=1) OR ([MASTERFUNCTION_OBJECTS].DOUBLE_THERMOSTAT=1 AND [DEVICES].[ThermostatB_NeutralZone]=1) OR ([MASTERFUNCTION_OBJECTS].DOUBLE_THERMOSTAT=2 AND [DEVICES].[ThermostatA_NeutralZone]=1 AND [DEVICES].[ThermostatB_NeutralZone]=1)) WHERE [ID_MASTERFUNCTION]=" + selectedMasterFunction.ID.ToString())) > 0));
							((Control)chkMasterFunctionNeutral).Visible = chkMasterFunctionNeutral.Checked;
							((Control)lblMasterFunctionNeutral).Visible = chkMasterFunctionNeutral.Checked;
							((Control)chkMasterFunctionA).Visible = false;
							((Control)chkMasterFunctionB).Visible = false;
							((Control)chkMasterFunctionC).Visible = false;
							((Control)chkMasterFunctionD).Visible = false;
							((Control)chkMasterFunctionE).Visible = false;
							((Control)chkMasterFunctionF).Visible = false;
							((Control)chkMasterFunctionG).Visible = false;
							((Control)chkMasterFunctionH).Visible = false;
							((Control)chkMasterFunctionAH).Visible = false;
							if (((Control)chkMasterFunctionNeutral).Visible)
							{
								nvgMasterFunction.GroupClientHeight = 96;
							}
							else
							{
								nvgMasterFunction.GroupClientHeight = 66;
							}
						}
						else
						{
							nvgEnvironmentDetail.Expanded = false;
							nvgMasterFunction.Expanded = false;
							((Control)txtEnvironmentName).Enabled = false;
							((Control)cmbEnvironmentKind).Enabled = false;
							((Control)txtEnvironmentNumber).Enabled = false;
							((Control)txtEnvironmentDescription).Enabled = false;
							((Control)txtMasterFunctionName).Enabled = false;
							((Control)radioMasterFunctionThermostat).Enabled = false;
						}
					}
					else if (trlAmbienti.FocusedNode.ParentNode != null && trlAmbienti.FocusedNode.ParentNode.Tag != null)
					{
						if (trlAmbienti.FocusedNode.ParentNode.Tag.GetType() == typeof(BIGEnvironmentDB))
						{
							nvgEnvironmentDetail.Expanded = true;
							BIGEnvironmentDB parentEnvironment = (BIGEnvironmentDB)trlAmbienti.FocusedNode.ParentNode.Tag;
							((Control)txtEnvironmentName).Text = Convert.ToString(trlAmbienti.FocusedNode.ParentNode.GetValue(ConstantsTranslatable.ColonnaTreeAmbienti));
							cmbEnvironmentKind.SelectedIndex = GetCmbEnvironmentKindIndexByTypeEnvironment(parentEnvironment.TypeEnvironment);
							((Control)txtEnvironmentNumber).Text = parentEnvironment.NRoom;
							((Control)txtEnvironmentDescription).Text = parentEnvironment.CustomDescription;
							((Control)txtEnvironmentName).Enabled = false;
							((Control)cmbEnvironmentKind).Enabled = false;
							((Control)txtEnvironmentNumber).Enabled = false;
							((Control)txtEnvironmentDescription).Enabled = false;
							((Control)txtMasterFunctionName).Enabled = false;
							((Control)radioMasterFunctionThermostat).Enabled = false;
						}
						else
						{
							((Control)txtEnvironmentName).Enabled = false;
							((Control)cmbEnvironmentKind).Enabled = false;
							((Control)txtEnvironmentNumber).Enabled = false;
							((Control)txtEnvironmentDescription).Enabled = false;
							((Control)txtMasterFunctionName).Enabled = false;
							((Control)radioMasterFunctionThermostat).Enabled = false;
						}
					}
					_lastEnvironmentNode = trlAmbienti.FocusedNode;
				}
				_anotherFunctionIsRunning = false;
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);
			}
		}

		private void LoadDeviceKindsOfDataFormat(string GatewayDataFormat)
		{
			try
			{
				((CollectionBase)cmbAddressKind.Properties.Items).Clear();
				_objDeviceKinds?.Clear();
				if (((Hashtable)_eisDevKinds).ContainsKey(GatewayDataFormat))
				{
					ArrayList deviceKinds = (ArrayList)((Hashtable)_eisDevKinds)[GatewayDataFormat];
					for (int i = 0; i < deviceKinds.Count; i++)
					{
						BIGDeviceKindDB deviceKind = (BIGDeviceKindDB)deviceKinds[i];
						cmbAddressKind.Properties.Items.Add(deviceKind);
						if (deviceKind.IsDefault)
						{
							cmbAddressKind.SelectedIndex = ((CollectionBase)cmbAddressKind.Properties.Items).Count - 1;
						}
						_objDeviceKinds.Add(deviceKind.ID, Convert.ToInt32(((CollectionBase)cmbAddressKind.Properties.Items).Count - 1));
					}
				}
			}
			catch (Exception e)
			{
				Globals.BigLogger?.LogException(e);
			}
		}
	}
}
