/*
 * Fills the thermostat popup with the display unit and with the master-function default values
 * that apply to this device. SetThermostatUnit reads the ThermostatUnit setting and stores it in
 * the shared Unit field. LoadMasterValue compares against that field to decide whether to show
 * stored Celsius text as is or to convert it to Fahrenheit, so the unit must be resolved before
 * the defaults are loaded. RefreshDatabaseSettings copies the checkout and master options from
 * mThermostatDevice into the controls, decides whether this device's A/B side may load master
 * defaults, then fetches the defaults list and hands it to LoadMasterValue. Each method catches
 * and logs its own exceptions, so a failure part way through leaves the controls not yet reached
 * with their earlier contents.
 */
using BIG;
using BIG.Database.Classes;
using BIG.Static;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
namespace Melveto.WCS.Package
{
    public partial class ThermostatPopup : RibbonForm
    {
        #region Function

        /// <summary>
        /// Resolves the display unit by reading ThermostatUnit from the SETTINGS table as an
        /// integer. A result of 0 selects Celsius and any other number, such as 1 or 2, selects
        /// Fahrenheit. The chosen text is then written to every unit label on the form.
        /// </summary>
        private void SetThermostatUnit()
        {
            try
            {
                // Cleared first, so a failing database read leaves Unit empty rather than holding
                // an older unit. LoadMasterValue treats an empty Unit as not Celsius and therefore
                // takes its Fahrenheit branches.
                Unit = string.Empty;

                if (DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], String.Format("{0}", "NAME"), "ThermostatUnit", String.Format("{0}", "VALUE"), 0, true) == 0)
                {
                    Unit = Globals.CelsiusUnit;
                }
                else
                {
                    Unit = Globals.FahrenheitUnit;
                }
                // All 31 unit labels receive the same string. A unit label that is not in this
                // list keeps its designer text.
                this.lblUnit1.Text = Unit;
                this.lblUnit2.Text = Unit;
                this.lblUnit3.Text = Unit;
                this.lblUnit4.Text = Unit;
                this.lblUnit5.Text = Unit;
                this.lblUnit6.Text = Unit;
                this.lblUnit7.Text = Unit;
                this.lblUnit8.Text = Unit;
                this.lblUnit9.Text = Unit;
                this.lblUnit10.Text = Unit;
                this.lblUnit11.Text = Unit;
                this.lblUnit12.Text = Unit;
                this.lblUnit13.Text = Unit;
                this.lblUnit14.Text = Unit;
                this.lblUnit15.Text = Unit;
                this.lblUnit16.Text = Unit;
                this.lblUnit17.Text = Unit;
                this.lblUnit18.Text = Unit;
                this.lblUnit19.Text = Unit;
                this.lblUnit20.Text = Unit;
                this.lblUnit21.Text = Unit;
                this.lblUnit22.Text = Unit;
                this.lblUnit23.Text = Unit;
                this.lblUnit24.Text = Unit;
                this.lblUnit25.Text = Unit;
                this.lblUnit26.Text = Unit;
                this.lblUnit27.Text = Unit;
                this.lblUnit28.Text = Unit;
                this.lblUnit29.Text = Unit;
                this.lblUnit30.Text = Unit;
                this.lblUnit31.Text = Unit;
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the caller gets no signal. Labels not
                // yet reached keep their previous text.
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Pushes the device's checkout and master settings into the form and, when allowed, loads
        /// the names and values of the linked master function's defaults. The MasterManaged
        /// checkbox is set after either licence branch.
        /// </summary>
        private void RefreshDatabaseSettings()
        {
            try
            {
                // Raised for the whole refresh, so any code that reads AnotherFunctionIsRun while
                // these control values are assigned sees true.
                AnotherFunctionIsRun = true;
                // Only an Unknown licence type shows and fills the checkout and master-default
                // controls. Every other type hides them in the else branch.
                if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown)
                {
                    // The device's stored numbers are used directly as item positions in the two
                    // combos.
                    cboCheckoutDisabling.SelectedIndex = mThermostatDevice.CheckoutDisabling;
                    cboCheckoutForceSpeed.SelectedIndex = mThermostatDevice.CheckoutForceSpeed;

                    ckResetSetpointOnCheckOutMasterDefault.Checked = mThermostatDevice.CheckoutRestoreMasterSetpoint;
                    ckResetModeOnCheckOutMasterDefault.Checked = mThermostatDevice.CheckoutRestoreMasterMode;

                    List<BIGMasterFunctionDB> listMasterFunction = null;
                    List<BIGMasterFunctionDefaultDB> listMasterFunctionDefault;

                    // An ID of 0 or below means no master function is linked. In that case the
                    // master text boxes are left as they are.
                    if (mThermostatDevice.IDMasterFunctionDefault > 0)
                    {
                        bool enableLoadDefault = false;

                        // Side A loads defaults when MasterFunctionThermostatAB is 0 or 2, and
                        // side B when it is 1 or 2. A device whose a_b_Thermostat is empty loads
                        // them only when the value is negative. For example, side A with a value
                        // of 1 loads nothing.
                        if (a_b_Thermostat == "B" && (mThermostatDevice.MasterFunctionThermostatAB == 2 || mThermostatDevice.MasterFunctionThermostatAB == 1))
                        {
                            enableLoadDefault = true;
                        }
                        else if (a_b_Thermostat == "A" && (mThermostatDevice.MasterFunctionThermostatAB == 2 || mThermostatDevice.MasterFunctionThermostatAB == 0))
                        {
                            enableLoadDefault = true;
                        }
                        else if (a_b_Thermostat == "" && mThermostatDevice.MasterFunctionThermostatAB < 0 && mThermostatDevice.MasterFunctionThermostatAB < 0)
                        {
                            enableLoadDefault = true;
                        }
                        else
                        {
                            enableLoadDefault = false;
                        }

                        if (enableLoadDefault)
                        {
                            // The where clause is built by appending the numeric ID. Only the
                            // first returned row is used: its Name goes into the text box and its
                            // ID drives the defaults lookup.
                            if (Globals.BigQuery.GetMasterFunctionsByWhereClause("ID=" + mThermostatDevice.IDMasterFunctionDefault.ToString(), out listMasterFunction))
                            {
                                this.txtMasterFunctionDefault.Text = listMasterFunction[0].Name;

                                listMasterFunctionDefault = new List<BIGMasterFunctionDefaultDB>();
                                // Because the list is an out parameter, the callee always replaces
                                // the list created just above. LoadMasterValue then receives
                                // whatever list the callee produced, and for any name missing from
                                // it, LoadMasterValue falls back to the static defaults.
                                Globals.BigQuery.GetMasterFunctionDefaultsByIDMasterFunction(listMasterFunction[0].ID, out listMasterFunctionDefault);
                                LoadMasterValue(listMasterFunctionDefault);
                            }
                        }
                    }
                }
                else
                {
                    // Other licence types hide the checkout and master-default controls. The
                    // restore group's client height is reduced to 35 so the hidden controls leave
                    // no empty space.
                    this.cboCheckoutDisabling.Visible = false;
                    this.cboCheckoutForceSpeed.Visible = false;

                    this.ckResetSetpointOnCheckOutMasterDefault.Visible = false;
                    this.ckResetModeOnCheckOutMasterDefault.Visible = false;

                    this.labelControl29.Visible = false;
                    this.labelControl30.Visible = false;
                    this.txtMasterFunctionDefault.Visible = false;
                    this.pnDefaultValue.Visible = false;

                    this.nvgRestoreDefaut.GroupClientHeight = 35;
                }

                // Runs for every licence type, but it is skipped if an earlier line in the try
                // throws.
                ckAbleToManageThermostatWithMaster.Checked = mThermostatDevice.MasterManaged;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
            finally
            {
                // Reset in finally so the flag never stays raised after an exception has been
                // logged.
                AnotherFunctionIsRun = false;
            }
        }


        /// <summary>
        /// Fills the master text boxes from the defaults list. Each setting is looked up by its
        /// Name constant, and when no row has that name, the matching static value from
        /// BIG.Static.MelvetoWCS is used instead. Convert calls throw on text they cannot parse,
        /// and the single catch then stops every later field. The neutral-zone block uses TryParse
        /// instead, so a bad pair there is simply skipped.
        /// </summary>
        private void LoadMasterValue(System.Collections.Generic.List<BIGMasterFunctionDefaultDB> MasterDefaultValue)
        {
            try
            {
                int Index;

                // MODALITA' ESTATE/INVERNO
                Index = MasterDefaultValue.FindIndex(def => def.Name == BIG.Static.MelvetoWCS.DefaultSummerWinter);
                // FindIndex returns -1 when no row carries the name, which sends control to the
                // static fallback in the else branch.
                if (Index > -1)
                {
                    // The season default is used directly as an index into cboSummerWinter items,
                    // so a value of 1 selects Items[1], not the first item. Values at or above the
                    // item count fall back to the last item, and zero or negative values select
                    // Items[0]. A non-numeric DefaultValue makes Convert.ToInt32 throw, so every
                    // field after this one keeps its previous text.
                    if ((Convert.ToInt32(MasterDefaultValue[Index].DefaultValue)) > 0)
                    {
                        if ((Convert.ToInt32(MasterDefaultValue[Index].DefaultValue)) >= cboSummerWinter.Properties.Items.Count)
                        {
                            txtSummerWinterMaster.Text = cboSummerWinter.Properties.Items[cboSummerWinter.Properties.Items.Count - 1].ToString();
                        }
                        else
                        {
                            txtSummerWinterMaster.Text = cboSummerWinter.Properties.Items[Convert.ToInt32(MasterDefaultValue[Index].DefaultValue)].ToString();
                        }
                    }
                    else
                    {
                        txtSummerWinterMaster.Text = cboSummerWinter.Properties.Items[0].ToString();
                    }
                }
                else
                {
                    // The fallback uses the static DefaultValueSummerWinter as a 0-based index,
                    // the same way the stored value is used. Zero or a negative value selects
                    // Items[0].
                    if (BIG.Static.MelvetoWCS.DefaultValueSummerWinter > 0) // lo 0 non esiste come default master
                    {
                        if (BIG.Static.MelvetoWCS.DefaultValueThermostatMode > cboSummerWinter.Properties.Items.Count)
                        {
                            txtSummerWinterMaster.Text = cboSummerWinter.Properties.Items[cboSummerWinter.Properties.Items.Count - 1].ToString();
                        }
                        else
                        {
                            txtSummerWinterMaster.Text = cboSummerWinter.Properties.Items[BIG.Static.MelvetoWCS.DefaultValueSummerWinter].ToString();
                        }
                    }
                    else
                    {
                        txtSummerWinterMaster.Text = cboSummerWinter.Properties.Items[0].ToString();
                    }
                }

                // SETPOINT COMFORT INVERNO
                Index = MasterDefaultValue.FindIndex(def => def.Name == BIG.Static.MelvetoWCS.DefaultSetpointComfortWinter);
                if (Index > -1)
                {
                    if (Unit == Globals.CelsiusUnit)
                    {
                        // The text goes in verbatim without parsing, so a malformed stored value
                        // is displayed as is and does not throw here.
                        txtSetpointComfortWinterMaster.Text = MasterDefaultValue[Index].DefaultValue;
                    }
                    else
                    {
                        // Fahrenheit
                        txtSetpointComfortWinterMaster.Text = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(MasterDefaultValue[Index].DefaultValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
                    }
                }
                else
                {
                    // When no stored row exists, the static string default is shown or converted
                    // in exactly the same way as a stored value.
                    if (Unit == Globals.CelsiusUnit)
                    {
                        txtSetpointComfortWinterMaster.Text = BIG.Static.MelvetoWCS.DefaultValueSetpointComfortWinter;
                    }
                    else
                    {
                        // Fahrenheit
                        txtSetpointComfortWinterMaster.Text = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(BIG.Static.MelvetoWCS.DefaultValueSetpointComfortWinter.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
                    }
                }



                // SETPOINT STANDBY INVERNO
                Index = MasterDefaultValue.FindIndex(def => def.Name == BIG.Static.MelvetoWCS.DefaultSetpointStandbyWinter);
                // Follows the comfort-winter pattern: stored text in Celsius, parsed and converted
                // in Fahrenheit, and the static default when the name is missing.
                if (Index > -1)
                {
                    if (Unit == Globals.CelsiusUnit)
                    {
                        txtSetpointStandbyWinterMaster.Text = MasterDefaultValue[Index].DefaultValue;
                    }
                    else
                    {
                        // Fahrenheit
                        txtSetpointStandbyWinterMaster.Text = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(MasterDefaultValue[Index].DefaultValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
                    }
                }
                else
                {
                    if (Unit == Globals.CelsiusUnit)
                    {
                        txtSetpointStandbyWinterMaster.Text = BIG.Static.MelvetoWCS.DefaultValueSetpointStandbyWinter;
                    }
                    else
                    {
                        // Fahrenheit
                        txtSetpointStandbyWinterMaster.Text = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(BIG.Static.MelvetoWCS.DefaultValueSetpointStandbyWinter.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
                    }
                }



                // SETPOINT ECONOMY INVERNO
                Index = MasterDefaultValue.FindIndex(def => def.Name == BIG.Static.MelvetoWCS.DefaultSetpointEconomyWinter);
                // Same handling for the winter economy setpoint. If the conversion here throws,
                // the protection, summer, mode and neutral-zone fields all keep their old text.
                if (Index > -1)
                {
                    if (Unit == Globals.CelsiusUnit)
                    {
                        txtSetpointEconomyWinterMaster.Text = MasterDefaultValue[Index].DefaultValue;
                    }
                    else
                    {
                        // Fahrenheit
                        txtSetpointEconomyWinterMaster.Text = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(MasterDefaultValue[Index].DefaultValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
                    }
                }
                else
                {
                    if (Unit == Globals.CelsiusUnit)
                    {
                        txtSetpointEconomyWinterMaster.Text = BIG.Static.MelvetoWCS.DefaultValueSetpointEconomyWinter;
                    }
                    else
                    {
                        // Fahrenheit
                        txtSetpointEconomyWinterMaster.Text = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(BIG.Static.MelvetoWCS.DefaultValueSetpointEconomyWinter.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
                    }
                }



                // SETPOINT PROTECTION INVERNO
                Index = MasterDefaultValue.FindIndex(def => def.Name == BIG.Static.MelvetoWCS.DefaultSetpointProtectionWinter);
                // Same handling for the winter protection setpoint, using its own name constant
                // and its own static fallback string.
                if (Index > -1)
                {
                    if (Unit == Globals.CelsiusUnit)
                    {
                        txtSetpointProtectionWinterMaster.Text = MasterDefaultValue[Index].DefaultValue;
                    }
                    else
                    {
                        // Fahrenheit
                        txtSetpointProtectionWinterMaster.Text = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(MasterDefaultValue[Index].DefaultValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
                    }
                }
                else
                {
                    if (Unit == Globals.CelsiusUnit)
                    {
                        txtSetpointProtectionWinterMaster.Text = BIG.Static.MelvetoWCS.DefaultValueSetpointProtectionWinter;
                    }
                    else
                    {
                        // Fahrenheit
                        txtSetpointProtectionWinterMaster.Text = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(BIG.Static.MelvetoWCS.DefaultValueSetpointProtectionWinter.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
                    }
                }

                // SETPOINT COMFORT ESTATE
                Index = MasterDefaultValue.FindIndex(def => def.Name == BIG.Static.MelvetoWCS.DefaultSetpointComfortSummer);
                // Summer setpoints are read from the same list by their own name constants. When a
                // winter and summer value are both present and numeric, that pair is read again
                // below for the neutral zone.
                if (Index > -1)
                {
                    if (Unit == Globals.CelsiusUnit)
                    {
                        txtSetpointComfortSummerMaster.Text = MasterDefaultValue[Index].DefaultValue;
                    }
                    else
                    {
                        // Fahrenheit
                        txtSetpointComfortSummerMaster.Text = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(MasterDefaultValue[Index].DefaultValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
                    }
                }
                else
                {
                    if (Unit == Globals.CelsiusUnit)
                    {
                        txtSetpointComfortSummerMaster.Text = BIG.Static.MelvetoWCS.DefaultValueSetpointComfortSummer;
                    }
                    else
                    {
                        // Fahrenheit
                        txtSetpointComfortSummerMaster.Text = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(BIG.Static.MelvetoWCS.DefaultValueSetpointComfortSummer.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
                    }
                }

                // SETPOINT STANDBY ESTATE
                Index = MasterDefaultValue.FindIndex(def => def.Name == BIG.Static.MelvetoWCS.DefaultSetpointStandbySummer);
                // Same Celsius/Fahrenheit handling for the summer standby setpoint.
                if (Index > -1)
                {
                    if (Unit == Globals.CelsiusUnit)
                    {
                        txtSetpointStandbySummerMaster.Text = MasterDefaultValue[Index].DefaultValue;
                    }
                    else
                    {
                        // Fahrenheit
                        txtSetpointStandbySummerMaster.Text = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(MasterDefaultValue[Index].DefaultValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
                    }
                }
                else
                {
                    if (Unit == Globals.CelsiusUnit)
                    {
                        txtSetpointStandbySummerMaster.Text = BIG.Static.MelvetoWCS.DefaultValueSetpointStandbySummer;
                    }
                    else
                    {
                        // Fahrenheit
                        txtSetpointStandbySummerMaster.Text = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(BIG.Static.MelvetoWCS.DefaultValueSetpointStandbySummer.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
                    }
                }

                // SETPOINT ECONOMY ESTATE
                Index = MasterDefaultValue.FindIndex(def => def.Name == BIG.Static.MelvetoWCS.DefaultSetpointEconomySummer);
                // Same Celsius/Fahrenheit handling for the summer economy setpoint.
                if (Index > -1)
                {
                    if (Unit == Globals.CelsiusUnit)
                    {
                        txtSetpointEconomySummerMaster.Text = MasterDefaultValue[Index].DefaultValue;
                    }
                    else
                    {
                        // Fahrenheit
                        txtSetpointEconomySummerMaster.Text = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(MasterDefaultValue[Index].DefaultValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
                    }
                }
                else
                {
                    if (Unit == Globals.CelsiusUnit)
                    {
                        txtSetpointEconomySummerMaster.Text = BIG.Static.MelvetoWCS.DefaultValueSetpointEconomySummer;
                    }
                    else
                    {
                        // Fahrenheit
                        txtSetpointEconomySummerMaster.Text = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(BIG.Static.MelvetoWCS.DefaultValueSetpointEconomySummer.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
                    }
                }

                // SETPOINT PROTECTION ESTATE
                Index = MasterDefaultValue.FindIndex(def => def.Name == BIG.Static.MelvetoWCS.DefaultSetpointProtectionSummer);
                // Same Celsius/Fahrenheit handling for the summer protection setpoint, which is
                // the last setpoint before the mode.
                if (Index > -1)
                {
                    if (Unit == Globals.CelsiusUnit)
                    {
                        txtSetpointProtectionSummerMaster.Text = MasterDefaultValue[Index].DefaultValue;
                    }
                    else
                    {
                        // Fahrenheit
                        txtSetpointProtectionSummerMaster.Text = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(MasterDefaultValue[Index].DefaultValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
                    }
                }
                else
                {
                    if (Unit == Globals.CelsiusUnit)
                    {
                        txtSetpointProtectionSummerMaster.Text = BIG.Static.MelvetoWCS.DefaultValueSetpointProtectionSummer;
                    }
                    else
                    {
                        // Fahrenheit
                        txtSetpointProtectionSummerMaster.Text = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(BIG.Static.MelvetoWCS.DefaultValueSetpointProtectionSummer.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
                    }
                }

                // THERMOSTAT MODE
                Index = MasterDefaultValue.FindIndex(def => def.Name == BIG.Static.MelvetoWCS.DefaultThermostatMode);
                // Unlike the season value, the mode value counts from 1. A value v from 1 to the
                // item count selects Items[v-1], a larger value selects the last item, and zero or
                // a negative value selects Items[0]. With three items: v = 3 gives Items[2], v = 4
                // also gives Items[2], and v = 0 gives Items[0].
                if (Index > -1)
                {
                    if ((Convert.ToInt32(MasterDefaultValue[Index].DefaultValue)) > 0)
                    {
                        if ((Convert.ToInt32(MasterDefaultValue[Index].DefaultValue)) > cboThermostatMode.Properties.Items.Count)
                        {
                            txtThermostatModeMaster.Text = cboThermostatMode.Properties.Items[cboThermostatMode.Properties.Items.Count - 1].ToString();
                        }
                        else
                        {
                            // The -1 converts the 1-based mode number to the 0-based item index.
                            txtThermostatModeMaster.Text = cboThermostatMode.Properties.Items[Convert.ToInt32(MasterDefaultValue[Index].DefaultValue) - 1].ToString();
                        }
                    }
                    else
                    {
                        txtThermostatModeMaster.Text = cboThermostatMode.Properties.Items[0].ToString();
                    }
                }
                else
                {
                    // The fallback applies the same 1-based rule to the static
                    // DefaultValueThermostatMode.
                    if (BIG.Static.MelvetoWCS.DefaultValueThermostatMode > 0) // lo 0 non esiste come default master
                    {
                        if (BIG.Static.MelvetoWCS.DefaultValueThermostatMode > cboThermostatMode.Properties.Items.Count)
                        {
                            txtThermostatModeMaster.Text = cboThermostatMode.Properties.Items[cboThermostatMode.Properties.Items.Count - 1].ToString();
                        }
                        else
                        {
                            txtThermostatModeMaster.Text = cboThermostatMode.Properties.Items[BIG.Static.MelvetoWCS.DefaultValueThermostatMode - 1].ToString();
                        }
                    }
                    else
                    {
                        txtThermostatModeMaster.Text = cboThermostatMode.Properties.Items[0].ToString();
                    }

                }

                // NEUTRAL ZONE
                if (neutralZone)
                {
                    // Neutral-zone values come only from list entries and never from the static
                    // defaults. A pair is used only when both its winter and summer rows exist and
                    // parse; otherwise that pair's two boxes keep their previous text.
                    double setpoint_winter;
                    double setpoint_summer;
                    double value_calc;

                    int Index1;
                    int Index2;

                    // COMFORT
                    Index1 = MasterDefaultValue.FindIndex(def => def.Name == BIG.Static.MelvetoWCS.DefaultSetpointComfortWinter);
                    Index2 = MasterDefaultValue.FindIndex(def => def.Name == BIG.Static.MelvetoWCS.DefaultSetpointComfortSummer);
                    if (Index1 > -1 && Index2 > -1 &&
                        double.TryParse(MasterDefaultValue[Index1].DefaultValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out setpoint_winter) &&
                        double.TryParse(MasterDefaultValue[Index2].DefaultValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out setpoint_summer))
                    {
                        // Half the winter/summer gap, rounded to one decimal. For example, winter
                        // 20 and summer 24 give |20 - 24| / 2 = 2.0, and the neutral point is
                        // winter + 2.0 = 22.0. Math.Round rounds halves to even, so winter 20 and
                        // summer 20.5 give 0.25, which rounds to 0.2.
                        value_calc = Math.Round((Math.Abs(setpoint_winter - setpoint_summer) / 2), 1);

                        // In Fahrenheit the half-gap is scaled by 9/5 with no offset, because it
                        // is a difference: 2.0 becomes 3.6. The neutral point is an absolute
                        // temperature, so it goes through GetFahrenheitTemperature instead.
                        if (Unit == Globals.CelsiusUnit)
                        {
                            // Replacing ',' with '.' makes these boxes always show a dot, whatever
                            // the culture, unlike the setpoint boxes above. The "##.0" format
                            // drops a leading zero, so 0.5 appears as ".5".
                            txtNeutralDiffComfortMaster.Text = value_calc.ToString("##.0").Replace(",", ".");
                            txtNeutralComfortMaster.Text = (setpoint_winter + value_calc).ToString("##.0").Replace(",", ".");
                        }
                        else
                        {
                            // Fahrenheit
                            txtNeutralDiffComfortMaster.Text = (value_calc * 9 / 5).ToString("##.0").Replace(",", ".");
                            txtNeutralComfortMaster.Text = BIG.Static.BIG.GetFahrenheitTemperature(setpoint_winter + value_calc).ToString("##.0").Replace(",", ".");
                        }
                    }

                    // STANDBY
                    Index1 = MasterDefaultValue.FindIndex(def => def.Name == BIG.Static.MelvetoWCS.DefaultSetpointStandbyWinter);
                    // The standby pair repeats the comfort computation: half the gap, with the
                    // neutral point at winter plus that half.
                    Index2 = MasterDefaultValue.FindIndex(def => def.Name == BIG.Static.MelvetoWCS.DefaultSetpointStandbySummer);
                    if (Index1 > -1 && Index2 > -1 &&
                        double.TryParse(MasterDefaultValue[Index1].DefaultValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out setpoint_winter) &&
                        double.TryParse(MasterDefaultValue[Index2].DefaultValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out setpoint_summer))
                    {
                        value_calc = Math.Round((Math.Abs(setpoint_winter - setpoint_summer) / 2), 1);

                        if (Unit == Globals.CelsiusUnit)
                        {
                            txtNeutralDiffStandbyMaster.Text = value_calc.ToString("##.0").Replace(",", ".");
                            txtNeutralStandbyMaster.Text = (setpoint_winter + value_calc).ToString("##.0").Replace(",", ".");
                        }
                        else
                        {
                            // Fahrenheit
                            txtNeutralDiffStandbyMaster.Text = (value_calc * 9 / 5).ToString("##.0").Replace(",", ".");
                            txtNeutralStandbyMaster.Text = BIG.Static.BIG.GetFahrenheitTemperature(setpoint_winter + value_calc).ToString("##.0").Replace(",", ".");
                        }
                    }

                    // ECONOMY
                    Index1 = MasterDefaultValue.FindIndex(def => def.Name == BIG.Static.MelvetoWCS.DefaultSetpointEconomyWinter);
                    // The economy pair is computed the same way, from the two economy rows only.
                    Index2 = MasterDefaultValue.FindIndex(def => def.Name == BIG.Static.MelvetoWCS.DefaultSetpointEconomySummer);
                    if (Index1 > -1 && Index2 > -1 &&
                        double.TryParse(MasterDefaultValue[Index1].DefaultValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out setpoint_winter) &&
                        double.TryParse(MasterDefaultValue[Index2].DefaultValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out setpoint_summer))
                    {
                        value_calc = Math.Round((Math.Abs(setpoint_winter - setpoint_summer) / 2), 1);

                        if (Unit == Globals.CelsiusUnit)
                        {
                            txtNeutralDiffEconomyMaster.Text = value_calc.ToString("##.0").Replace(",", ".");
                            txtNeutralEconomyMaster.Text = (setpoint_winter + value_calc).ToString("##.0").Replace(",", ".");
                        }
                        else
                        {
                            // Fahrenheit
                            txtNeutralDiffEconomyMaster.Text = (value_calc * 9 / 5).ToString("##.0").Replace(",", ".");
                            txtNeutralEconomyMaster.Text = BIG.Static.BIG.GetFahrenheitTemperature(setpoint_winter + value_calc).ToString("##.0").Replace(",", ".");
                        }
                    }

                    // PROTECTION
                    Index1 = MasterDefaultValue.FindIndex(def => def.Name == BIG.Static.MelvetoWCS.DefaultSetpointProtectionWinter);
                    // The protection pair is computed the same way. It is the last value this
                    // method writes.
                    Index2 = MasterDefaultValue.FindIndex(def => def.Name == BIG.Static.MelvetoWCS.DefaultSetpointProtectionSummer);
                    if (Index1 > -1 && Index2 > -1 &&
                        double.TryParse(MasterDefaultValue[Index1].DefaultValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out setpoint_winter) &&
                        double.TryParse(MasterDefaultValue[Index2].DefaultValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out setpoint_summer))
                    {
                        value_calc = Math.Round((Math.Abs(setpoint_winter - setpoint_summer) / 2), 1);

                        if (Unit == Globals.CelsiusUnit)
                        {
                            txtNeutralDiffProtectionMaster.Text = value_calc.ToString("##.0").Replace(",", ".");
                            txtNeutralProtectionMaster.Text = (setpoint_winter + value_calc).ToString("##.0").Replace(",", ".");
                        }
                        else
                        {
                            // Fahrenheit
                            txtNeutralDiffProtectionMaster.Text = (value_calc * 9 / 5).ToString("##.0").Replace(",", ".");
                            txtNeutralProtectionMaster.Text = BIG.Static.BIG.GetFahrenheitTemperature(setpoint_winter + value_calc).ToString("##.0").Replace(",", ".");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any Convert failure or index error lands here. Fields already written keep their
                // new text, later fields keep their old text, and the caller is not told.
                Globals.BigLogger?.LogException(ex);
            }
        }

        #endregion
    }
}
