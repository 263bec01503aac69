/*
 * Saves default settings for one master function from the popup's controls, and applies the two
 * checkout settings to that function's devices. The value handlers share one pattern: find the
 * entry in MasterDefaultValue whose Name matches a MelvetoWCS constant, update and save it if
 * found, or else create a BIGMasterFunctionDefaultDB tied to mMasterFunction.ID, save it and add
 * it to the list. Adding it to the list means the next edit of the same setting updates that entry
 * instead of creating another one. Selection and check-box handlers do nothing while
 * AnotherFunctionIsRun is true, and text-box Leave handlers validate the input first.
 * btnExecute_Click reads a stored timestamp, sends an execute request, then writes checkout
 * settings to master-managed devices.
 */
#region " Import "
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BIG;
using BIG.Database.Classes;
using BIG.Static;
#endregion

namespace Melveto.WCS.Package
{
    public partial class MasterValuePopup : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// Runs when the winter protection setpoint box loses focus. It parses the text in the
        /// user's culture, stores the value as a Celsius string with a '.' decimal, and then
        /// rewrites the box in the display format. For example, with Unit in Celsius and an Italian
        /// culture, the text "7,5" parses to 7.5 and is stored as "7.5". Unlike the selection
        /// handlers, it does not check AnotherFunctionIsRun.
        /// </summary>
        private void txtSetpointProtectionWinterMaster_Leave(object sender, EventArgs e)
        {
            try
            {
                double dValue;
                // NumberStyles.Float accepts a sign, a decimal point, an exponent and surrounding
                // whitespace, but not thousands separators. CurrentCulture decides whether ',' or
                // '.' is the decimal mark, so the same text can parse differently on different
                // machines.
                if (double.TryParse(txtSetpointProtectionWinterMaster.Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out dValue))
                {
                    string value;
                    // In Celsius, the raw text is stored with commas swapped for dots. Otherwise,
                    // dValue is taken to be in the display unit, converted to Celsius, formatted
                    // and then dot-normalised. This way the stored default is always Celsius with
                    // a '.' decimal, whatever unit or culture the user has.
                    if (Unit == Globals.CelsiusUnit)
                        value = txtSetpointProtectionWinterMaster.Text.Replace(',', '.');
                    else
                        value = Globals.GetTemperatureFormatted(BIG.Static.BIG.GetCelsiusTemperature(dValue)).Replace(',', '.');
                    // FindIndex returns the first entry with this name, or -1 when the list has
                    // none. That -1 sends control to the branch that creates the entry.
                    int Index = MasterDefaultValue.FindIndex(def => def.Name == MelvetoWCS.DefaultSetpointProtectionWinter);
                    if (Index > -1)
                    {
                        MasterDefaultValue[Index].DefaultValue = value;
                        MasterDefaultValue[Index].SaveChanges(Globals.CurrentUserLogged.Username);
                    }
                    else
                    {
                        // The new record is saved before it is added to the list. If SaveChanges
                        // throws, the catch block runs and the list stays without the entry, so
                        // the next Leave tries to create it again.
                        BIGMasterFunctionDefaultDB Default = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive)
                        {
                            Name = MelvetoWCS.DefaultSetpointProtectionWinter,
                            DefaultValue = value,
                            IDMasterFunction = mMasterFunction.ID,
                        };
                        Default.SaveChanges(Globals.CurrentUserLogged.Username);
                        MasterDefaultValue.Add(Default);
                    }
                    // The box is refreshed from dValue, which is still in the display unit, not
                    // from the converted Celsius string. The user therefore keeps seeing the value
                    // in their own unit.
                    txtSetpointProtectionWinterMaster.Text = Globals.GetTemperatureFormatted(dValue);
                }
                else
                {
                    // On unparseable input, the localized invalid-value message is shown, the box
                    // is cleared and focus returns to it. An empty box also fails TryParse, so
                    // leaving it empty shows the message again.
                    MessageBox.Show(MultiLang.ml.ml_string(943, "Valore non Valido!!!"));
                    txtSetpointProtectionWinterMaster.Text = string.Empty;
                    txtSetpointProtectionWinterMaster.Focus();
                }
            }
            catch (Exception ex)
            {
                // The log entry carries the class name, the handler name and the exception
                // message. A message box appears only when Globals.DEBUG is set.
                Globals.BigLogger.Log(99, GetType().Name, "txtSetpointProtectionWinterMaster_Leave", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Stores the thermostat mode as SelectedIndex + 1, so the first item is saved as "1".
        /// Selecting index 2 stores "3". This is the only combo in the file whose stored value is
        /// shifted by one.
        /// </summary>
        private void cboThermostatMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // While AnotherFunctionIsRun is true, the selection change is ignored: nothing is
                // saved and MasterDefaultValue is unchanged.
                if (!AnotherFunctionIsRun)
                {
                    int Index = MasterDefaultValue.FindIndex(def => def.Name == MelvetoWCS.DefaultThermostatMode);
                    if (Index > -1)
                    {
                        // With no selection, SelectedIndex is -1, so this stores "0".
                        MasterDefaultValue[Index].DefaultValue = (cboThermostatMode.SelectedIndex + 1).ToString();
                        MasterDefaultValue[Index].SaveChanges(Globals.CurrentUserLogged.Username);
                    }
                    else
                    {
                        BIGMasterFunctionDefaultDB Default = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive)
                        {
                            Name = MelvetoWCS.DefaultThermostatMode,
                            DefaultValue = (cboThermostatMode.SelectedIndex + 1).ToString(),
                            IDMasterFunction = mMasterFunction.ID,
                        };
                        Default.SaveChanges(Globals.CurrentUserLogged.Username);
                        MasterDefaultValue.Add(Default);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "cboThermostatMode_SelectedIndexChanged", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Stores the summer/winter choice as its zero-based index, for example "0" for the first
        /// item. With no selection, "-1" is stored.
        /// </summary>
        private void cboSummerWinter_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Same guard as the other selection handlers: no persistence while
                // AnotherFunctionIsRun is set.
                if (!AnotherFunctionIsRun)
                {
                    int Index = MasterDefaultValue.FindIndex(def => def.Name == MelvetoWCS.DefaultSummerWinter);
                    if (Index > -1)
                    {
                        MasterDefaultValue[Index].DefaultValue = cboSummerWinter.SelectedIndex.ToString();
                        MasterDefaultValue[Index].SaveChanges(Globals.CurrentUserLogged.Username);
                    }
                    else
                    {
                        BIGMasterFunctionDefaultDB Default = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive)
                        {
                            Name = MelvetoWCS.DefaultSummerWinter,
                            DefaultValue = cboSummerWinter.SelectedIndex.ToString(),
                            IDMasterFunction = mMasterFunction.ID,
                        };
                        Default.SaveChanges(Globals.CurrentUserLogged.Username);
                        MasterDefaultValue.Add(Default);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "cboSummerWinter_SelectedIndexChanged", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Saves the rdgB radio group's zero-based SelectedIndex under
        /// DefaultAutomaticProportionalForceSpeed.
        /// </summary>
        private void rdgB_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    int Index = MasterDefaultValue.FindIndex(def => def.Name == MelvetoWCS.DefaultAutomaticProportionalForceSpeed);
                    if (Index > -1)
                    {
                        MasterDefaultValue[Index].DefaultValue = rdgB.SelectedIndex.ToString();
                        MasterDefaultValue[Index].SaveChanges(Globals.CurrentUserLogged.Username);
                    }
                    else
                    {
                        BIGMasterFunctionDefaultDB Default = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive)
                        {
                            Name = MelvetoWCS.DefaultAutomaticProportionalForceSpeed,
                            DefaultValue = rdgB.SelectedIndex.ToString(),
                            IDMasterFunction = mMasterFunction.ID,
                        };
                        Default.SaveChanges(Globals.CurrentUserLogged.Username);
                        MasterDefaultValue.Add(Default);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "rdgB_SelectedIndexChanged", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Saves the rdgA radio group's zero-based SelectedIndex under DefaultAutomaticForceSpeed.
        /// It follows the same find-or-create flow as rdgB.
        /// </summary>
        private void rdgA_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    int Index = MasterDefaultValue.FindIndex(def => def.Name == MelvetoWCS.DefaultAutomaticForceSpeed);
                    if (Index > -1)
                    {
                        MasterDefaultValue[Index].DefaultValue = rdgA.SelectedIndex.ToString();
                        MasterDefaultValue[Index].SaveChanges(Globals.CurrentUserLogged.Username);
                    }
                    else
                    {

                        BIGMasterFunctionDefaultDB Default = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive)
                        {
                            Name = MelvetoWCS.DefaultAutomaticForceSpeed,
                            DefaultValue = rdgA.SelectedIndex.ToString(),
                            IDMasterFunction = mMasterFunction.ID,
                        };
                        Default.SaveChanges(Globals.CurrentUserLogged.Username);
                        MasterDefaultValue.Add(Default);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "rdgA_SelectedIndexChanged", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Validates the maximum proportional speed as a whole number from 0 to 100 inclusive, then
        /// stores the box's text as typed. Two separate branches show the same invalid-value
        /// message: one for unparseable text and one for an out-of-range number.
        /// </summary>
        private void txtMaxProportionalSpeed_Leave(object sender, EventArgs e)
        {
            try
            {
                int iValue;
                // int.TryParse uses the integer style, so "50.5" or "50%" fails here, while "50"
                // passes.
                if (int.TryParse(txtMaxProportionalSpeed.Text, out iValue))
                {
                    // Both bounds are inclusive: 0 and 100 are accepted, and 101 or -1 go to the
                    // rejection branch.
                    if (iValue >= 0 && iValue <= 100)
                    {
                        int Index = MasterDefaultValue.FindIndex(def => def.Name == MelvetoWCS.DefaultProportionalSpeed);
                        if (Index > -1)
                        {
                            // The text is stored as typed rather than as iValue.ToString(), so
                            // input like "050" is saved in that form.
                            MasterDefaultValue[Index].DefaultValue = txtMaxProportionalSpeed.Text;
                            MasterDefaultValue[Index].SaveChanges(Globals.CurrentUserLogged.Username);
                        }
                        else
                        {
                            BIGMasterFunctionDefaultDB Default = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive)
                            {
                                Name = MelvetoWCS.DefaultProportionalSpeed,
                                DefaultValue = txtMaxProportionalSpeed.Text,
                                IDMasterFunction = mMasterFunction.ID,
                            };
                            Default.SaveChanges(Globals.CurrentUserLogged.Username);
                            MasterDefaultValue.Add(Default);
                        }
                    }
                    else
                    {
                        // An out-of-range value is rejected the same way as unparseable text: the
                        // message is shown, the box is cleared and refocused, and nothing is
                        // saved.
                        MessageBox.Show(MultiLang.ml.ml_string(943, "Valore non Valido!!!"));
                        txtMaxProportionalSpeed.Text = string.Empty;
                        txtMaxProportionalSpeed.Focus();
                    }
                }
                else
                {
                    MessageBox.Show(MultiLang.ml.ml_string(943, "Valore non Valido!!!"));
                    txtMaxProportionalSpeed.Text = string.Empty;
                    txtMaxProportionalSpeed.Focus();
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "txtMaxProportionalSpeed_Leave", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Saves the checkout force-speed combo's zero-based index. btnExecute_Click later writes
        /// the combo's current index to each master-managed device.
        /// </summary>
        private void cboCheckoutForceSpeed_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    int Index = MasterDefaultValue.FindIndex(def => def.Name == MelvetoWCS.DefaultCheckoutForceSpeed);
                    if (Index > -1)
                    {
                        // The index is stored as text, so the first item becomes "0".
                        MasterDefaultValue[Index].DefaultValue = cboCheckoutForceSpeed.SelectedIndex.ToString();
                        MasterDefaultValue[Index].SaveChanges(Globals.CurrentUserLogged.Username);
                    }
                    else
                    {
                        BIGMasterFunctionDefaultDB Default = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive)
                        {
                            Name = MelvetoWCS.DefaultCheckoutForceSpeed,
                            DefaultValue = cboCheckoutForceSpeed.SelectedIndex.ToString(),
                            IDMasterFunction = mMasterFunction.ID,
                        };
                        Default.SaveChanges(Globals.CurrentUserLogged.Username);
                        MasterDefaultValue.Add(Default);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "cboCheckoutForceSpeed_SelectedIndexChanged", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Saves the checkout-disabling combo's zero-based index. btnExecute_Click also copies this
        /// combo's current index to master-managed devices.
        /// </summary>
        private void cboCheckoutDisabling_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    int Index = MasterDefaultValue.FindIndex(def => def.Name == MelvetoWCS.DefaultCheckoutDisabling);
                    if (Index > -1)
                    {
                        MasterDefaultValue[Index].DefaultValue = cboCheckoutDisabling.SelectedIndex.ToString();
                        MasterDefaultValue[Index].SaveChanges(Globals.CurrentUserLogged.Username);
                    }
                    else
                    {
                        BIGMasterFunctionDefaultDB Default = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive)
                        {
                            Name = MelvetoWCS.DefaultCheckoutDisabling,
                            DefaultValue = cboCheckoutDisabling.SelectedIndex.ToString(),
                            IDMasterFunction = mMasterFunction.ID,
                        };
                        Default.SaveChanges(Globals.CurrentUserLogged.Username);
                        MasterDefaultValue.Add(Default);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "cboCheckoutDisabling_SelectedIndexChanged", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Stores the check box state as bool.ToString(), which is "True" or "False".
        /// </summary>
        private void ckDisableManualTemperature_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Guarded like the combos, so check-state changes made while AnotherFunctionIsRun
                // is set are not saved.
                if (!AnotherFunctionIsRun)
                {
                    int Index = MasterDefaultValue.FindIndex(def => def.Name == MelvetoWCS.DefaultDisableManualTemperature);
                    if (Index > -1)
                    {
                        MasterDefaultValue[Index].DefaultValue = ckDisableManualTemperature.Checked.ToString();
                        MasterDefaultValue[Index].SaveChanges(Globals.CurrentUserLogged.Username);
                    }
                    else
                    {
                        BIGMasterFunctionDefaultDB Default = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive)
                        {
                            Name = MelvetoWCS.DefaultDisableManualTemperature,
                            DefaultValue = ckDisableManualTemperature.Checked.ToString(),
                            IDMasterFunction = mMasterFunction.ID,
                        };
                        Default.SaveChanges(Globals.CurrentUserLogged.Username);
                        MasterDefaultValue.Add(Default);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "ckDisableManualTemperature_CheckedChanged", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The ckDisableManualFancoil check box writes to the DefaultDisableManualSpeed entry, as
        /// "True" or "False".
        /// </summary>
        private void ckDisableManualFancoil_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    int Index = MasterDefaultValue.FindIndex(def => def.Name == MelvetoWCS.DefaultDisableManualSpeed);
                    if (Index > -1)
                    {
                        MasterDefaultValue[Index].DefaultValue = ckDisableManualFancoil.Checked.ToString();
                        MasterDefaultValue[Index].SaveChanges(Globals.CurrentUserLogged.Username);
                    }
                    else
                    {
                        BIGMasterFunctionDefaultDB Default = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive)
                        {
                            Name = MelvetoWCS.DefaultDisableManualSpeed,
                            DefaultValue = ckDisableManualFancoil.Checked.ToString(),
                            IDMasterFunction = mMasterFunction.ID,
                        };
                        Default.SaveChanges(Globals.CurrentUserLogged.Username);
                        MasterDefaultValue.Add(Default);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "ckDisableManualFancoil_CheckedChanged", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The ckDisableFancoil1 to ckDisableFancoil3 handlers map in order to DefaultDisableSpeed1
        /// to DefaultDisableSpeed3. Each stores its box's Checked state as "True" or "False".
        /// </summary>
        private void ckDisableFancoil1_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    int Index = MasterDefaultValue.FindIndex(def => def.Name == MelvetoWCS.DefaultDisableSpeed1);
                    if (Index > -1)
                    {
                        MasterDefaultValue[Index].DefaultValue = ckDisableFancoil1.Checked.ToString();
                        MasterDefaultValue[Index].SaveChanges(Globals.CurrentUserLogged.Username);
                    }
                    else
                    {
                        BIGMasterFunctionDefaultDB Default = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive)
                        {
                            Name = MelvetoWCS.DefaultDisableSpeed1,
                            DefaultValue = ckDisableFancoil1.Checked.ToString(),
                            IDMasterFunction = mMasterFunction.ID,
                        };
                        Default.SaveChanges(Globals.CurrentUserLogged.Username);
                        MasterDefaultValue.Add(Default);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "ckDisableFancoil1_CheckedChanged", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Second of the three speed check boxes; it writes DefaultDisableSpeed2.
        /// </summary>
        private void ckDisableFancoil2_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    int Index = MasterDefaultValue.FindIndex(def => def.Name == MelvetoWCS.DefaultDisableSpeed2);
                    if (Index > -1)
                    {
                        MasterDefaultValue[Index].DefaultValue = ckDisableFancoil2.Checked.ToString();
                        MasterDefaultValue[Index].SaveChanges(Globals.CurrentUserLogged.Username);
                    }
                    else
                    {
                        BIGMasterFunctionDefaultDB Default = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive)
                        {
                            Name = MelvetoWCS.DefaultDisableSpeed2,
                            DefaultValue = ckDisableFancoil2.Checked.ToString(),
                            IDMasterFunction = mMasterFunction.ID,
                        };
                        Default.SaveChanges(Globals.CurrentUserLogged.Username);
                        MasterDefaultValue.Add(Default);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "ckDisableFancoil2_CheckedChanged", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Third of the three speed check boxes; it writes DefaultDisableSpeed3.
        /// </summary>
        private void ckDisableFancoil3_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    int Index = MasterDefaultValue.FindIndex(def => def.Name == MelvetoWCS.DefaultDisableSpeed3);
                    if (Index > -1)
                    {
                        MasterDefaultValue[Index].DefaultValue = ckDisableFancoil3.Checked.ToString();
                        MasterDefaultValue[Index].SaveChanges(Globals.CurrentUserLogged.Username);
                    }
                    else
                    {
                        BIGMasterFunctionDefaultDB Default = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive)
                        {
                            Name = MelvetoWCS.DefaultDisableSpeed3,
                            DefaultValue = ckDisableFancoil3.Checked.ToString(),
                            IDMasterFunction = mMasterFunction.ID,
                        };
                        Default.SaveChanges(Globals.CurrentUserLogged.Username);
                        MasterDefaultValue.Add(Default);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "ckDisableFancoil3_CheckedChanged", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Starts the master function, but only if the MasterFunctionOnExecute timestamp read from
        /// SETTINGS is earlier than now. It then sends an execute request and copies the two
        /// checkout combo indexes to every master-managed device linked to mMasterFunction.
        /// </summary>
        private void btnExecute_Click(object sender, EventArgs e)
        {
            List<BIGMasterFunctionObjectDB> MasterFunctionObject;
            long SL;
            int i;
            // Device starts as null and is filled by GetDeviceByID for each linked object.
            BIGDeviceDB Device = default(BIGDeviceDB);
            try
            {
                //Controllo Esecuzione altre Funzioni Master
                if (DateTime.Compare(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "MasterFunctionOnExecute", "VALUE", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.MinValue, false), true)), DateTime.Now) < 0)
                {
                    MasterFunctionObject = new List<BIGMasterFunctionObjectDB>();
                    if (Globals.BigQuery.GetMasterFunctionObjectsByIDMasterFunction(mMasterFunction.ID, out MasterFunctionObject))
                    {
                        // Posts the execute request at low priority to the named service. The
                        // payload joins the function ID, whether pnDisableFancoil is enabled, and
                        // the current username with '|'; for example, ID 42 with the panel enabled
                        // gives "42|True|user". The request is sent before any device is updated
                        // in the loop below.
                        Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_WCS_MASTERFUNCTION_EXECUTE", mMasterFunction.ID.ToString() + "|" + pnDisableFancoil.Enabled.ToString() + "|" + Globals.CurrentUserLogged.Username, 0, "STRING", out SL, BIGServer3.Priority.prLow, "srvWCSService");
                        // Visits every object linked to the master function. An empty list sends
                        // the request but updates no devices.
                        for (i = 0; i <= MasterFunctionObject.Count - 1; i++)
                        {
                            // Objects whose device lookup fails are skipped without a message, and
                            // the loop moves on to the next one.
                            if (Globals.BigQuery.GetDeviceByID(MasterFunctionObject[i].IDDevice, out Device))
                            {
                                // Only devices flagged MasterManaged get the checkout settings;
                                // other linked devices are left unchanged.
                                if (Device.MasterManaged)
                                {
                                    // The devices get the combos' current SelectedIndex values,
                                    // not the strings stored in MasterDefaultValue. If nothing is
                                    // selected, that value is -1.
                                    Device.CheckoutForceSpeed = cboCheckoutForceSpeed.SelectedIndex;
                                    Device.CheckoutDisabling = cboCheckoutDisabling.SelectedIndex;
                                    Device.SaveChanges(Globals.CurrentUserLogged.Username);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Reached when the stored timestamp is now or later, which is taken to mean
                    // another master function is still running; nothing is sent or saved.
                    MessageBox.Show(MultiLang.ml.ml_string(904, "E' già in esecuzione un altro master di funzioni!!! Riprovare l'esecuzione più tardi...."));
                }
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, errors here are only logged; no message box is shown
                // even when Globals.DEBUG is set.
                Globals.BigLogger.Log(99, GetType().Name, "btnExecute_Click", ex.Message);
            }
        }

        /// <summary>
        /// Runs when the summer comfort setpoint box loses focus and mirrors the winter protection
        /// handler. Input is parsed in the user's culture and stored as a Celsius string with a '.'
        /// decimal under DefaultSetpointComfortSummer. For a non-Celsius unit, the parsed number is
        /// converted to Celsius before formatting.
        /// </summary>
        private void txtSetpointComfortSummerMaster_Leave(object sender, EventArgs e)
        {
            try
            {
                double dValue;
                if (double.TryParse(txtSetpointComfortSummerMaster.Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out dValue))
                {
                    string value;
                    // In Celsius, the raw text is kept, so typing "22,0" stores "22.0" rather than
                    // a reformatted value.
                    if (Unit == Globals.CelsiusUnit)
                        value = txtSetpointComfortSummerMaster.Text.Replace(',', '.');
                    else
                        value = Globals.GetTemperatureFormatted(BIG.Static.BIG.GetCelsiusTemperature(dValue)).Replace(',', '.');
                    // As with the other defaults, a missing entry leads to creating and saving a
                    // new record for mMasterFunction.
                    int Index = MasterDefaultValue.FindIndex(def => def.Name == MelvetoWCS.DefaultSetpointComfortSummer);
                    if (Index > -1)
                    {
                        MasterDefaultValue[Index].DefaultValue = value;
                        MasterDefaultValue[Index].SaveChanges(Globals.CurrentUserLogged.Username);
                    }
                    else
                    {
                        BIGMasterFunctionDefaultDB Default = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive)
                        {
                            Name = MelvetoWCS.DefaultSetpointComfortSummer,
                            DefaultValue = value,
                            IDMasterFunction = mMasterFunction.ID,
                        };
                        Default.SaveChanges(Globals.CurrentUserLogged.Username);
                        MasterDefaultValue.Add(Default);
                    }
                    // The box is reformatted from the parsed display-unit value, so what the user
                    // sees stays in their own unit.
                    txtSetpointComfortSummerMaster.Text = Globals.GetTemperatureFormatted(dValue);
                }
                else
                {
                    // Invalid text is handled as in the other text boxes: message, cleared box,
                    // focus returned, nothing saved.
                    MessageBox.Show(MultiLang.ml.ml_string(943, "Valore non Valido!!!"));
                    txtSetpointComfortSummerMaster.Text = string.Empty;
                    txtSetpointComfortSummerMaster.Focus();
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "txtSetpointComfortSummerMaster_Leave", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

    }
}
