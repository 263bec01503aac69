/*
 * Fills the popup's controls with this master function's stored default settings when the form
 * loads, and creates and saves a record for each missing setting from built-in constants. The
 * stored defaults are read once into MasterDefaultValue and then searched by setting name for
 * every control. Each new record is appended to that list, so later lookups in the same load,
 * including the neutral-zone calculation, can find it. The first linked device decides which
 * fan-speed panel is shown, and the checkout controls appear only with the Office licence type.
 * Any exception is logged, and it is shown in a message box only when Globals.DEBUG is set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using BIG;
using BIG.Database.Classes;
using BIG.Static;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraNavBar;
using DevExpress.XtraScheduler;
using DevExpress.XtraTreeList.Nodes;
using Melveto.Classes;
using Melveto.WCSComponents;

namespace Melveto.WCS.Package
{
	public partial class MasterValuePopup : DevExpress.XtraBars.Ribbon.RibbonForm
	{
		/// <summary>
		/// Form Load handler. Every setpoint block below branches on Unit, so anything that sets
		/// Unit has to run before those blocks.
		/// </summary>
		private void MasterValuePopup_Load(object sender, EventArgs e)
		{
			try
			{
				// AnotherFunctionIsRun is raised for the whole load and lowered only at the end of
				// the try block; when an exception is caught it stays raised.
				AnotherFunctionIsRun = true;
				SetThermostatUnit();
				SetSettingsLayout();
				// MasterDefaultValue receives every stored default row for this master function.
				// Each later FindIndex searches this list by Name and returns the first match, so
				// if a name appears twice only its earlier row is used.
				Globals.BigQuery.GetMasterFunctionDefaultsByIDMasterFunction(mMasterFunction.ID, out MasterDefaultValue);
				// The whole read-and-create sequence runs while holding _popupLock, which covers
				// every append to MasterDefaultValue below.
				lock (_popupLock)
				{
					int index = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultSummerWinter);
					if (index > -1)
					{
						// The stored text is used directly as the combo index, so "1" selects the
						// second item. Non-numeric text makes Convert.ToInt32 throw into the catch
						// below, and the remaining controls are then left unfilled.
						cboSummerWinter.SelectedIndex = Convert.ToInt32(MasterDefaultValue[index].DefaultValue);
					}
					else
					{
						// With no stored row, the built-in constant is used both as the combo
						// index and as the text saved for the new row.
						cboSummerWinter.SelectedIndex = MelvetoWCS.DefaultValueSummerWinter;
						// This is the pattern for a missing setting, repeated for most settings
						// below. The code shows the built-in default and creates a row with the
						// setting name, the value as text and this master function's ID. It saves
						// the row under the logged-in user's name and appends it to
						// MasterDefaultValue, so later lookups in this method find it without
						// another query.
						BIGMasterFunctionDefaultDB newDefault = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
						newDefault.Name = MelvetoWCS.DefaultSummerWinter;
						newDefault.DefaultValue = MelvetoWCS.DefaultValueSummerWinter.ToString();
						newDefault.IDMasterFunction = mMasterFunction.ID;
						newDefault.SaveChanges(Globals.CurrentUserLogged.Username);
						MasterDefaultValue.Add(newDefault);
					}
					index = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultMidSeason);
					if (index > -1)
					{
						// The mid-season mapping is inverted: a stored 0 selects radio item 1, and
						// any other number selects item 0.
						if (Convert.ToInt32(MasterDefaultValue[index].DefaultValue) == 0)
						{
							rdgMidSeasonMaster.SelectedIndex = 1;
						}
						else
						{
							rdgMidSeasonMaster.SelectedIndex = 0;
						}
					}
					else
					{
						// With no stored row, radio item 0 is shown and the text "0" is saved.
						rdgMidSeasonMaster.SelectedIndex = 0;
						BIGMasterFunctionDefaultDB newDefault = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
						newDefault.Name = MelvetoWCS.DefaultMidSeason;
						newDefault.DefaultValue = "0";
						newDefault.IDMasterFunction = mMasterFunction.ID;
						newDefault.SaveChanges(Globals.CurrentUserLogged.Username);
						MasterDefaultValue.Add(newDefault);
					}
					index = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultSetpointComfortWinter);
					if (index > -1)
					{
						// In each setpoint block the stored text is formatted for display with the
						// Celsius or Fahrenheit helper, according to Unit. The stored text itself
						// is not changed here.
						if (Unit == Globals.CelsiusUnit)
						{
							txtSetpointComfortWinterMaster.Text = Globals.GetCelsiusTemperatureFormatted(MasterDefaultValue[index].DefaultValue);
						}
						else
						{
							txtSetpointComfortWinterMaster.Text = Globals.GetFarenheitTemperatureFormatted(MasterDefaultValue[index].DefaultValue);
						}
					}
					else
					{
						BIGMasterFunctionDefaultDB newDefault = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
						newDefault.Name = MelvetoWCS.DefaultSetpointComfortWinter;
						// For a missing setpoint, the Celsius branch saves the formatted text now
						// in the box, and the Fahrenheit branch saves the raw built-in constant.
						// The saved text therefore depends on which unit is active on the first
						// load.
						if (Unit == Globals.CelsiusUnit)
						{
							txtSetpointComfortWinterMaster.Text = Globals.GetCelsiusTemperatureFormatted(MelvetoWCS.DefaultValueSetpointComfortWinter);
							newDefault.DefaultValue = txtSetpointComfortWinterMaster.Text;
						}
						else
						{
							txtSetpointComfortWinterMaster.Text = Globals.GetFarenheitTemperatureFormatted(MelvetoWCS.DefaultValueSetpointComfortWinter);
							newDefault.DefaultValue = MelvetoWCS.DefaultValueSetpointComfortWinter;
						}
						newDefault.IDMasterFunction = mMasterFunction.ID;
						newDefault.SaveChanges(Globals.CurrentUserLogged.Username);
						MasterDefaultValue.Add(newDefault);
					}
					// The standby winter setpoint uses the same lookup, format and create steps as
					// the comfort winter block.
					index = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultSetpointStandbyWinter);
					if (index > -1)
					{
						if (Unit == Globals.CelsiusUnit)
						{
							txtSetpointStandbyWinterMaster.Text = Globals.GetCelsiusTemperatureFormatted(MasterDefaultValue[index].DefaultValue);
						}
						else
						{
							txtSetpointStandbyWinterMaster.Text = Globals.GetFarenheitTemperatureFormatted(MasterDefaultValue[index].DefaultValue);
						}
					}
					else
					{
						BIGMasterFunctionDefaultDB newDefault = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
						newDefault.Name = MelvetoWCS.DefaultSetpointStandbyWinter;
						if (Unit == Globals.CelsiusUnit)
						{
							txtSetpointStandbyWinterMaster.Text = Globals.GetCelsiusTemperatureFormatted(MelvetoWCS.DefaultValueSetpointStandbyWinter);
							newDefault.DefaultValue = txtSetpointStandbyWinterMaster.Text;
						}
						else
						{
							txtSetpointStandbyWinterMaster.Text = Globals.GetFarenheitTemperatureFormatted(MelvetoWCS.DefaultValueSetpointStandbyWinter);
							newDefault.DefaultValue = MelvetoWCS.DefaultValueSetpointStandbyWinter;
						}
						newDefault.IDMasterFunction = mMasterFunction.ID;
						newDefault.SaveChanges(Globals.CurrentUserLogged.Username);
						MasterDefaultValue.Add(newDefault);
					}
					// The economy winter setpoint follows the same steps, under its own setting
					// name and text box.
					index = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultSetpointEconomyWinter);
					if (index > -1)
					{
						if (Unit == Globals.CelsiusUnit)
						{
							txtSetpointEconomyWinterMaster.Text = Globals.GetCelsiusTemperatureFormatted(MasterDefaultValue[index].DefaultValue);
						}
						else
						{
							txtSetpointEconomyWinterMaster.Text = Globals.GetFarenheitTemperatureFormatted(MasterDefaultValue[index].DefaultValue);
						}
					}
					else
					{
						BIGMasterFunctionDefaultDB newDefault = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
						newDefault.Name = MelvetoWCS.DefaultSetpointEconomyWinter;
						if (Unit == Globals.CelsiusUnit)
						{
							txtSetpointEconomyWinterMaster.Text = Globals.GetCelsiusTemperatureFormatted(MelvetoWCS.DefaultValueSetpointEconomyWinter);
							newDefault.DefaultValue = txtSetpointEconomyWinterMaster.Text;
						}
						else
						{
							txtSetpointEconomyWinterMaster.Text = Globals.GetFarenheitTemperatureFormatted(MelvetoWCS.DefaultValueSetpointEconomyWinter);
							newDefault.DefaultValue = MelvetoWCS.DefaultValueSetpointEconomyWinter;
						}
						newDefault.IDMasterFunction = mMasterFunction.ID;
						newDefault.SaveChanges(Globals.CurrentUserLogged.Username);
						MasterDefaultValue.Add(newDefault);
					}
					// The protection winter setpoint follows the same steps.
					index = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultSetpointProtectionWinter);
					if (index > -1)
					{
						if (Unit == Globals.CelsiusUnit)
						{
							txtSetpointProtectionWinterMaster.Text = Globals.GetCelsiusTemperatureFormatted(MasterDefaultValue[index].DefaultValue);
						}
						else
						{
							txtSetpointProtectionWinterMaster.Text = Globals.GetFarenheitTemperatureFormatted(MasterDefaultValue[index].DefaultValue);
						}
					}
					else
					{
						BIGMasterFunctionDefaultDB newDefault = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
						newDefault.Name = MelvetoWCS.DefaultSetpointProtectionWinter;
						if (Unit == Globals.CelsiusUnit)
						{
							txtSetpointProtectionWinterMaster.Text = Globals.GetCelsiusTemperatureFormatted(MelvetoWCS.DefaultValueSetpointProtectionWinter);
							newDefault.DefaultValue = txtSetpointProtectionWinterMaster.Text;
						}
						else
						{
							txtSetpointProtectionWinterMaster.Text = Globals.GetFarenheitTemperatureFormatted(MelvetoWCS.DefaultValueSetpointProtectionWinter);
							newDefault.DefaultValue = MelvetoWCS.DefaultValueSetpointProtectionWinter;
						}
						newDefault.IDMasterFunction = mMasterFunction.ID;
						newDefault.SaveChanges(Globals.CurrentUserLogged.Username);
						MasterDefaultValue.Add(newDefault);
					}
					// The four summer setpoints repeat the winter blocks. The neutral-zone
					// calculation pairs each summer row with its winter counterpart by name, so
					// both rows must exist before a pair can be shown.
					index = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultSetpointComfortSummer);
					if (index > -1)
					{
						if (Unit == Globals.CelsiusUnit)
						{
							txtSetpointComfortSummerMaster.Text = Globals.GetCelsiusTemperatureFormatted(MasterDefaultValue[index].DefaultValue);
						}
						else
						{
							txtSetpointComfortSummerMaster.Text = Globals.GetFarenheitTemperatureFormatted(MasterDefaultValue[index].DefaultValue);
						}
					}
					else
					{
						BIGMasterFunctionDefaultDB newDefault = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
						newDefault.Name = MelvetoWCS.DefaultSetpointComfortSummer;
						if (Unit == Globals.CelsiusUnit)
						{
							txtSetpointComfortSummerMaster.Text = Globals.GetCelsiusTemperatureFormatted(MelvetoWCS.DefaultValueSetpointComfortSummer);
							newDefault.DefaultValue = txtSetpointComfortSummerMaster.Text;
						}
						else
						{
							txtSetpointComfortSummerMaster.Text = Globals.GetFarenheitTemperatureFormatted(MelvetoWCS.DefaultValueSetpointComfortSummer);
							newDefault.DefaultValue = MelvetoWCS.DefaultValueSetpointComfortSummer;
						}
						newDefault.IDMasterFunction = mMasterFunction.ID;
						newDefault.SaveChanges(Globals.CurrentUserLogged.Username);
						MasterDefaultValue.Add(newDefault);
					}
					index = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultSetpointStandbySummer);
					if (index > -1)
					{
						if (Unit == Globals.CelsiusUnit)
						{
							txtSetpointStandbySummerMaster.Text = Globals.GetCelsiusTemperatureFormatted(MasterDefaultValue[index].DefaultValue);
						}
						else
						{
							txtSetpointStandbySummerMaster.Text = Globals.GetFarenheitTemperatureFormatted(MasterDefaultValue[index].DefaultValue);
						}
					}
					else
					{
						BIGMasterFunctionDefaultDB newDefault = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
						newDefault.Name = MelvetoWCS.DefaultSetpointStandbySummer;
						if (Unit == Globals.CelsiusUnit)
						{
							txtSetpointStandbySummerMaster.Text = Globals.GetCelsiusTemperatureFormatted(MelvetoWCS.DefaultValueSetpointStandbySummer);
							newDefault.DefaultValue = txtSetpointStandbySummerMaster.Text;
						}
						else
						{
							txtSetpointStandbySummerMaster.Text = Globals.GetFarenheitTemperatureFormatted(MelvetoWCS.DefaultValueSetpointStandbySummer);
							newDefault.DefaultValue = MelvetoWCS.DefaultValueSetpointStandbySummer;
						}
						newDefault.IDMasterFunction = mMasterFunction.ID;
						newDefault.SaveChanges(Globals.CurrentUserLogged.Username);
						MasterDefaultValue.Add(newDefault);
					}
					index = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultSetpointEconomySummer);
					if (index > -1)
					{
						if (Unit == Globals.CelsiusUnit)
						{
							txtSetpointEconomySummerMaster.Text = Globals.GetCelsiusTemperatureFormatted(MasterDefaultValue[index].DefaultValue);
						}
						else
						{
							txtSetpointEconomySummerMaster.Text = Globals.GetFarenheitTemperatureFormatted(MasterDefaultValue[index].DefaultValue);
						}
					}
					else
					{
						BIGMasterFunctionDefaultDB newDefault = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
						newDefault.Name = MelvetoWCS.DefaultSetpointEconomySummer;
						if (Unit == Globals.CelsiusUnit)
						{
							txtSetpointEconomySummerMaster.Text = Globals.GetCelsiusTemperatureFormatted(MelvetoWCS.DefaultValueSetpointEconomySummer);
							newDefault.DefaultValue = txtSetpointEconomySummerMaster.Text;
						}
						else
						{
							txtSetpointEconomySummerMaster.Text = Globals.GetFarenheitTemperatureFormatted(MelvetoWCS.DefaultValueSetpointEconomySummer);
							newDefault.DefaultValue = MelvetoWCS.DefaultValueSetpointEconomySummer;
						}
						newDefault.IDMasterFunction = mMasterFunction.ID;
						newDefault.SaveChanges(Globals.CurrentUserLogged.Username);
						MasterDefaultValue.Add(newDefault);
					}
					index = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultSetpointProtectionSummer);
					if (index > -1)
					{
						if (Unit == Globals.CelsiusUnit)
						{
							txtSetpointProtectionSummerMaster.Text = Globals.GetCelsiusTemperatureFormatted(MasterDefaultValue[index].DefaultValue);
						}
						else
						{
							txtSetpointProtectionSummerMaster.Text = Globals.GetFarenheitTemperatureFormatted(MasterDefaultValue[index].DefaultValue);
						}
					}
					else
					{
						BIGMasterFunctionDefaultDB newDefault = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
						newDefault.Name = MelvetoWCS.DefaultSetpointProtectionSummer;
						if (Unit == Globals.CelsiusUnit)
						{
							txtSetpointProtectionSummerMaster.Text = Globals.GetCelsiusTemperatureFormatted(MelvetoWCS.DefaultValueSetpointProtectionSummer);
							newDefault.DefaultValue = txtSetpointProtectionSummerMaster.Text;
						}
						else
						{
							txtSetpointProtectionSummerMaster.Text = Globals.GetFarenheitTemperatureFormatted(MelvetoWCS.DefaultValueSetpointProtectionSummer);
							newDefault.DefaultValue = MelvetoWCS.DefaultValueSetpointProtectionSummer;
						}
						newDefault.IDMasterFunction = mMasterFunction.ID;
						newDefault.SaveChanges(Globals.CurrentUserLogged.Username);
						MasterDefaultValue.Add(newDefault);
					}
					// The thermostat mode is stored one-based, and the combo is zero-based. A
					// stored "3" selects index 2, and the built-in default is shifted by one in
					// the same way, although the saved text keeps the unshifted value.
					index = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultThermostatMode);
					if (index > -1)
					{
						cboThermostatMode.SelectedIndex = Convert.ToInt32(MasterDefaultValue[index].DefaultValue) - 1;
					}
					else
					{
						cboThermostatMode.SelectedIndex = MelvetoWCS.DefaultValueThermostatMode - 1;
						BIGMasterFunctionDefaultDB newDefault = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
						newDefault.Name = MelvetoWCS.DefaultThermostatMode;
						newDefault.DefaultValue = MelvetoWCS.DefaultValueThermostatMode.ToString();
						newDefault.IDMasterFunction = mMasterFunction.ID;
						newDefault.SaveChanges(Globals.CurrentUserLogged.Username);
						MasterDefaultValue.Add(newDefault);
					}
					// Fan-speed section. Only the first linked object and its device decide which
					// fan panel is shown.
					List<BIGMasterFunctionObjectDB> masterObjects = new List<BIGMasterFunctionObjectDB>();
					if (Globals.BigQuery.GetMasterFunctionObjectsByIDMasterFunction(mMasterFunction.ID, out masterObjects))
					{
						BIGDeviceDB oBigDevice = null;
						// If the device lookup returns false, neither fan panel's visibility is
						// set here, and no force-speed default is read.
						if (Globals.BigQuery.GetDeviceByID(masterObjects[0].IDDevice, out oBigDevice))
						{
							BIGAddressDB oAddress = null;
							// For the three listed thermostat device types, DoubleThermostat picks
							// the property to look up. A value of 0 looks up the A property. A
							// value of 1 tries A and falls back to the B property when A is not
							// found. A value of 2 looks up B, and any other value leaves oAddress
							// null. Every other device type looks up the A property.
							if (oBigDevice.IDMelvetoDevice == Globals.IDMelvetoDoubleThermostatDevice || oBigDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice || oBigDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice02972)
							{
								if (masterObjects[0].DoubleThermostat == 0)
								{
									Globals.BigQuery.GetAddressByPropertyAndDeviceID("ThermostatPID_FanOutputProportionalSpeed", oBigDevice.ID, out oAddress, true);
								}
								else if (masterObjects[0].DoubleThermostat == 1)
								{
									Globals.BigQuery.GetAddressByPropertyAndDeviceID("ThermostatPID_FanOutputProportionalSpeed", oBigDevice.ID, out oAddress, true);
									if (oAddress == null)
									{
										Globals.BigQuery.GetAddressByPropertyAndDeviceID("ThermostatPID_B_FanOutputProportionalSpeed", oBigDevice.ID, out oAddress, true);
									}
								}
								else if (masterObjects[0].DoubleThermostat == 2)
								{
									Globals.BigQuery.GetAddressByPropertyAndDeviceID("ThermostatPID_B_FanOutputProportionalSpeed", oBigDevice.ID, out oAddress, true);
								}
							}
							else
							{
								Globals.BigQuery.GetAddressByPropertyAndDeviceID("ThermostatPID_FanOutputProportionalSpeed", oBigDevice.ID, out oAddress, true);
							}
							// This is computed once, before either panel is filled. Item 1 of rdgA
							// is disabled whenever DisableForceSpeed0 returns true.
							bool disableSpeed0 = DisableForceSpeed0();
							rdgA.Properties.Items[1].Enabled = !disableSpeed0;
							// With no address found, panel A is shown and pnDisableFancoil is
							// enabled. With an address, panel B is shown and pnDisableFancoil is
							// disabled.
							if (oAddress == null)
							{
								pnFancoilA.Visible = true;
								pnFancoilB.Visible = false;
								pnDisableFancoil.Enabled = true;
								// Unlike most settings, a missing automatic force-speed row is
								// neither created nor saved; only the built-in default is shown.
								index = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultAutomaticForceSpeed);
								if (index > -1)
								{
									rdgA.SelectedIndex = Convert.ToInt32(MasterDefaultValue[index].DefaultValue);
								}
								else
								{
									rdgA.SelectedIndex = MelvetoWCS.DefaultValueAutomaticForceSpeed;
								}
								// If option 1 is disabled but the stored or default value selected
								// it, the selection falls back to 0. For example, stored "1" with
								// disableSpeed0 true ends at index 0.
								if (disableSpeed0 && rdgA.SelectedIndex == 1)
								{
									rdgA.SelectedIndex = 0;
								}
							}
							else
							{
								pnFancoilA.Visible = false;
								pnFancoilB.Visible = true;
								pnDisableFancoil.Enabled = false;
								index = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultAutomaticProportionalForceSpeed);
								if (index > -1)
								{
									// txtMaxProportionalSpeed is enabled only when rdgB is on a
									// non-zero item. A missing row also leaves it disabled and, as
									// with rdgA, is not saved.
									rdgB.SelectedIndex = Convert.ToInt32(MasterDefaultValue[index].DefaultValue);
									if (rdgB.SelectedIndex == 0)
									{
										txtMaxProportionalSpeed.Enabled = false;
									}
									else
									{
										txtMaxProportionalSpeed.Enabled = true;
									}
								}
								else
								{
									rdgB.SelectedIndex = MelvetoWCS.DefaultValueAutomaticProportionalForceSpeed;
									txtMaxProportionalSpeed.Enabled = false;
								}
								index = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultProportionalSpeed);
								if (index > -1)
								{
									// The stored maximum speed text is placed in the box as is,
									// with no formatting. When the row is missing, the built-in
									// default is shown and saved.
									txtMaxProportionalSpeed.Text = MasterDefaultValue[index].DefaultValue;
								}
								else
								{
									txtMaxProportionalSpeed.Text = MelvetoWCS.DefaultValueProportionalSpeed.ToString();
									BIGMasterFunctionDefaultDB newDefault = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
									newDefault.Name = MelvetoWCS.DefaultProportionalSpeed;
									newDefault.DefaultValue = txtMaxProportionalSpeed.Text;
									newDefault.IDMasterFunction = mMasterFunction.ID;
									newDefault.SaveChanges(Globals.CurrentUserLogged.Username);
									MasterDefaultValue.Add(newDefault);
								}
							}
						}
					}
					else
					{
						// Dispose is called when the linked objects cannot be read. The method
						// does not return at this point, so the blocks below still run in this
						// call.
						Dispose();
					}
					// The checkout force-speed combo is filled, and its default is saved, only for
					// the Office licence type. For other licence types the combo and
					// labelControl30 are hidden, and no row is created.
					if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Office)
					{
						index = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultCheckoutForceSpeed);
						if (index > -1)
						{
							cboCheckoutForceSpeed.SelectedIndex = Convert.ToInt32(MasterDefaultValue[index].DefaultValue);
						}
						else
						{
							cboCheckoutForceSpeed.SelectedIndex = MelvetoWCS.DefaultValueCheckoutForceSpeed;
							BIGMasterFunctionDefaultDB newDefault = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
							newDefault.Name = MelvetoWCS.DefaultCheckoutForceSpeed;
							newDefault.DefaultValue = MelvetoWCS.DefaultValueCheckoutForceSpeed.ToString();
							newDefault.IDMasterFunction = mMasterFunction.ID;
							newDefault.SaveChanges(Globals.CurrentUserLogged.Username);
							MasterDefaultValue.Add(newDefault);
						}
					}
					else
					{
						cboCheckoutForceSpeed.Visible = false;
						labelControl30.Visible = false;
					}
					index = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultDisableManualTemperature);
					if (index > -1)
					{
						// The disable flags are saved with bool.ToString(), giving "True" or
						// "False", and Convert.ToBoolean reads that text back. Other text such as
						// "1" throws into the catch.
						ckDisableManualTemperature.Checked = Convert.ToBoolean(MasterDefaultValue[index].DefaultValue);
					}
					else
					{
						ckDisableManualTemperature.Checked = MelvetoWCS.DefaultValueDisableManualTemperature;
						BIGMasterFunctionDefaultDB newDefault = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
						newDefault.Name = MelvetoWCS.DefaultDisableManualTemperature;
						newDefault.DefaultValue = MelvetoWCS.DefaultValueDisableManualTemperature.ToString();
						newDefault.IDMasterFunction = mMasterFunction.ID;
						newDefault.SaveChanges(Globals.CurrentUserLogged.Username);
						MasterDefaultValue.Add(newDefault);
					}
					// The manual fan-speed disable flag follows the same boolean pattern as the
					// manual temperature flag.
					index = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultDisableManualSpeed);
					if (index > -1)
					{
						ckDisableManualFancoil.Checked = Convert.ToBoolean(MasterDefaultValue[index].DefaultValue);
					}
					else
					{
						ckDisableManualFancoil.Checked = MelvetoWCS.DefaultValueDisableManualSpeed;
						BIGMasterFunctionDefaultDB newDefault = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
						newDefault.Name = MelvetoWCS.DefaultDisableManualSpeed;
						newDefault.DefaultValue = MelvetoWCS.DefaultValueDisableManualSpeed.ToString();
						newDefault.IDMasterFunction = mMasterFunction.ID;
						newDefault.SaveChanges(Globals.CurrentUserLogged.Username);
						MasterDefaultValue.Add(newDefault);
					}
					// The three per-speed disable checkboxes each use the same boolean pattern,
					// under their own setting names.
					index = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultDisableSpeed1);
					if (index > -1)
					{
						ckDisableFancoil1.Checked = Convert.ToBoolean(MasterDefaultValue[index].DefaultValue);
					}
					else
					{
						ckDisableFancoil1.Checked = MelvetoWCS.DefaultValueDisableSpeed1;
						BIGMasterFunctionDefaultDB newDefault = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
						newDefault.Name = MelvetoWCS.DefaultDisableSpeed1;
						newDefault.DefaultValue = MelvetoWCS.DefaultValueDisableSpeed1.ToString();
						newDefault.IDMasterFunction = mMasterFunction.ID;
						newDefault.SaveChanges(Globals.CurrentUserLogged.Username);
						MasterDefaultValue.Add(newDefault);
					}
					index = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultDisableSpeed2);
					if (index > -1)
					{
						ckDisableFancoil2.Checked = Convert.ToBoolean(MasterDefaultValue[index].DefaultValue);
					}
					else
					{
						ckDisableFancoil2.Checked = MelvetoWCS.DefaultValueDisableSpeed2;
						BIGMasterFunctionDefaultDB newDefault = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
						newDefault.Name = MelvetoWCS.DefaultDisableSpeed2;
						newDefault.DefaultValue = MelvetoWCS.DefaultValueDisableSpeed2.ToString();
						newDefault.IDMasterFunction = mMasterFunction.ID;
						newDefault.SaveChanges(Globals.CurrentUserLogged.Username);
						MasterDefaultValue.Add(newDefault);
					}
					index = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultDisableSpeed3);
					if (index > -1)
					{
						ckDisableFancoil3.Checked = Convert.ToBoolean(MasterDefaultValue[index].DefaultValue);
					}
					else
					{
						ckDisableFancoil3.Checked = MelvetoWCS.DefaultValueDisableSpeed3;
						BIGMasterFunctionDefaultDB newDefault = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
						newDefault.Name = MelvetoWCS.DefaultDisableSpeed3;
						newDefault.DefaultValue = MelvetoWCS.DefaultValueDisableSpeed3.ToString();
						newDefault.IDMasterFunction = mMasterFunction.ID;
						newDefault.SaveChanges(Globals.CurrentUserLogged.Username);
						MasterDefaultValue.Add(newDefault);
					}
					// This uses the same licence check as the checkout force speed. Outside the
					// Office licence type, the disabling combo and labelControl29 are hidden.
					if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Office)
					{
						index = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultCheckoutDisabling);
						if (index > -1)
						{
							cboCheckoutDisabling.SelectedIndex = Convert.ToInt32(MasterDefaultValue[index].DefaultValue);
						}
						else
						{
							cboCheckoutDisabling.SelectedIndex = MelvetoWCS.DefaultValueCheckoutDisabling;
							BIGMasterFunctionDefaultDB newDefault = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
							newDefault.Name = MelvetoWCS.DefaultCheckoutDisabling;
							newDefault.DefaultValue = MelvetoWCS.DefaultValueCheckoutDisabling.ToString();
							newDefault.IDMasterFunction = mMasterFunction.ID;
							newDefault.SaveChanges(Globals.CurrentUserLogged.Username);
							MasterDefaultValue.Add(newDefault);
						}
					}
					else
					{
						cboCheckoutDisabling.Visible = false;
						labelControl29.Visible = false;
					}
					// The midSeason and neutralZone fields drive the navigation group's visibility
					// and the calculation below, and neither field is assigned in this method.
					nvgMidSeason.Visible = midSeason;
					if (neutralZone)
					{
						// For each setpoint level, the code finds the winter and summer rows and
						// parses both values. It then shows half their spread and the point that
						// lies that far above winter. First, every dot in the stored text is
						// replaced with the current culture's decimal separator, so "21.5" parses
						// as 21.5 in a comma-decimal culture too. If either row is missing or does
						// not parse, that level's boxes are left unchanged.
						int winterIndex = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultSetpointComfortWinter);
						int summerIndex = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultSetpointComfortSummer);
						if (winterIndex > -1 && summerIndex > -1 && double.TryParse(MasterDefaultValue[winterIndex].DefaultValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out double winterValue) && double.TryParse(MasterDefaultValue[summerIndex].DefaultValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out double summerValue))
						{
							// Example: winter 21.0 and summer 25.0 give halfDifference 2.0 and a
							// shown value of 23.0. The half spread is rounded to one decimal, so
							// winter 21.0 and summer 21.3 give 0.15, which is shown rounded to one
							// decimal.
							double halfDifference = Math.Round(Math.Abs(winterValue - summerValue) / 2.0, 1);
							if (Unit == Globals.CelsiusUnit)
							{
								// The "##.0" format keeps one decimal and drops a leading zero, so
								// 2.0 shows as "2.0" but 0.5 shows as ".5".
								txtNeutralZoneComfortDiff.Text = halfDifference.ToString("##.0");
								txtNeutralZoneComfort.Text = (winterValue + halfDifference).ToString("##.0");
							}
							else
							{
								// In Fahrenheit the spread is only scaled by 9/5, with no offset,
								// because it is a difference: 2.0 becomes 3.6. The midpoint goes
								// through GetFahrenheitTemperature as an absolute value, so the
								// stored setpoints are treated as Celsius here.
								txtNeutralZoneComfortDiff.Text = (halfDifference * 9 / 5).ToString("##.0");
								txtNeutralZoneComfort.Text = BIG.Static.BIG.GetFahrenheitTemperature(winterValue + halfDifference).ToString("##.0");
							}
						}
						// The standby pair reuses winterValue and summerValue. Their values from
						// the comfort pair are overwritten only when both new lookups succeed and
						// parse, and otherwise the boxes are not touched.
						winterIndex = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultSetpointStandbyWinter);
						summerIndex = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultSetpointStandbySummer);
						if (winterIndex > -1 && summerIndex > -1 && double.TryParse(MasterDefaultValue[winterIndex].DefaultValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out winterValue) && double.TryParse(MasterDefaultValue[summerIndex].DefaultValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out summerValue))
						{
							double halfDifference = Math.Round(Math.Abs(winterValue - summerValue) / 2.0, 1);
							if (Unit == Globals.CelsiusUnit)
							{
								txtNeutralZoneStandbyDiff.Text = halfDifference.ToString("##.0");
								txtNeutralZoneStandby.Text = (winterValue + halfDifference).ToString("##.0");
							}
							else
							{
								txtNeutralZoneStandbyDiff.Text = (halfDifference * 9 / 5).ToString("##.0");
								txtNeutralZoneStandby.Text = BIG.Static.BIG.GetFahrenheitTemperature(winterValue + halfDifference).ToString("##.0");
							}
						}
						// The economy pair uses the same half-spread and midpoint steps.
						winterIndex = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultSetpointEconomyWinter);
						summerIndex = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultSetpointEconomySummer);
						if (winterIndex > -1 && summerIndex > -1 && double.TryParse(MasterDefaultValue[winterIndex].DefaultValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out winterValue) && double.TryParse(MasterDefaultValue[summerIndex].DefaultValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out summerValue))
						{
							double halfDifference = Math.Round(Math.Abs(winterValue - summerValue) / 2.0, 1);
							if (Unit == Globals.CelsiusUnit)
							{
								txtNeutralZoneEconomyDiff.Text = halfDifference.ToString("##.0");
								txtNeutralZoneEconomy.Text = (winterValue + halfDifference).ToString("##.0");
							}
							else
							{
								txtNeutralZoneEconomyDiff.Text = (halfDifference * 9 / 5).ToString("##.0");
								txtNeutralZoneEconomy.Text = BIG.Static.BIG.GetFahrenheitTemperature(winterValue + halfDifference).ToString("##.0");
							}
						}
						// The protection pair uses the same half-spread and midpoint steps.
						winterIndex = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultSetpointProtectionWinter);
						summerIndex = MasterDefaultValue.FindIndex((BIGMasterFunctionDefaultDB def) => def.Name == MelvetoWCS.DefaultSetpointProtectionSummer);
						if (winterIndex > -1 && summerIndex > -1 && double.TryParse(MasterDefaultValue[winterIndex].DefaultValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out winterValue) && double.TryParse(MasterDefaultValue[summerIndex].DefaultValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out summerValue))
						{
							double halfDifference = Math.Round(Math.Abs(winterValue - summerValue) / 2.0, 1);
							if (Unit == Globals.CelsiusUnit)
							{
								txtNeutralZoneProtectionDiff.Text = halfDifference.ToString("##.0");
								txtNeutralZoneProtection.Text = (winterValue + halfDifference).ToString("##.0");
							}
							else
							{
								txtNeutralZoneProtectionDiff.Text = (halfDifference * 9 / 5).ToString("##.0");
								txtNeutralZoneProtection.Text = BIG.Static.BIG.GetFahrenheitTemperature(winterValue + halfDifference).ToString("##.0");
							}
						}
					}
				}
				// This point is reached only when nothing above threw, so the flag is cleared only
				// after a complete load.
				AnotherFunctionIsRun = false;
			}
			catch (Exception ex)
			{
				// The message is logged together with this class's name and the handler name. The
				// load then ends quietly with whatever controls were already filled, and a message
				// box appears only when Globals.DEBUG is true.
				Globals.BigLogger.Log(99, GetType().Name, "MasterValuePopup_Load", ex.Message);
				if (Globals.DEBUG)
				{
					MessageBox.Show(ex.Message);
				}
			}
		}
	}
}
