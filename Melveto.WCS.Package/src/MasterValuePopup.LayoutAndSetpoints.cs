using System;
using System.Globalization;
using System.Windows.Forms;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Static;
using DevExpress.XtraBars.Ribbon;

namespace Melveto.WCS.Package
{
    public partial class MasterValuePopup : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        #region Configuration

        /// <summary>
        /// Shows either the winter/summer boxes or the neutral-zone boxes with their differentials,
        /// never both; the two sets are driven by the same flag with opposite values.
        /// </summary>
        private void SetSettingsLayout()
        {
            // The neutral-zone layout needs less height than the winter/summer layout.
            if (neutralZone)
            {
                nvgSettings.GroupClientHeight = 150;
            }
            else
            {
                nvgSettings.GroupClientHeight = 200;
            }
            // The mid-season group is shown independently of the neutral-zone choice.
            nvgMidSeason.Visible = midSeason;

            //MODE SUMMER-WINTER
            labelControl16.Visible = !neutralZone;
            // The summer/winter selector only applies outside neutral-zone mode.
            cboSummerWinter.Visible = !neutralZone;

            //WINTER
            labelControl20.Visible = !neutralZone;
            labelControl21.Visible = !neutralZone;
            txtSetpointComfortWinterMaster.Visible = !neutralZone;
            txtSetpointStandbyWinterMaster.Visible = !neutralZone;
            txtSetpointEconomyWinterMaster.Visible = !neutralZone;
            txtSetpointProtectionWinterMaster.Visible = !neutralZone;
            lblUnit1.Visible = !neutralZone;
            lblUnit2.Visible = !neutralZone;
            lblUnit3.Visible = !neutralZone;
            lblUnit4.Visible = !neutralZone;
            labelControl8.Visible = !neutralZone;
            labelControl7.Visible = !neutralZone;
            labelControl12.Visible = !neutralZone;
            labelControl11.Visible = !neutralZone;

            //SUMMER
            txtSetpointComfortSummerMaster.Visible = !neutralZone;
            txtSetpointStandbySummerMaster.Visible = !neutralZone;
            txtSetpointEconomySummerMaster.Visible = !neutralZone;
            txtSetpointProtectionSummerMaster.Visible = !neutralZone;
            lblUnit5.Visible = !neutralZone;
            lblUnit6.Visible = !neutralZone;
            lblUnit7.Visible = !neutralZone;
            lblUnit8.Visible = !neutralZone;
            labelControl6.Visible = !neutralZone;
            labelControl5.Visible = !neutralZone;
            labelControl2.Visible = !neutralZone;
            labelControl1.Visible = !neutralZone;

            //NEUTRAL ZONE
            txtNeutralZoneComfort.Visible = neutralZone;
            txtNeutralZoneStandby.Visible = neutralZone;
            txtNeutralZoneEconomy.Visible = neutralZone;
            txtNeutralZoneProtection.Visible = neutralZone;
            lblUnit15.Visible = neutralZone;
            lblUnit13.Visible = neutralZone;
            lblUnit11.Visible = neutralZone;
            lblUnit9.Visible = neutralZone;
            labelControl26.Visible = neutralZone;
            labelControl22.Visible = neutralZone;
            labelControl13.Visible = neutralZone;
            labelControl3.Visible = neutralZone;

            //DIFFERENTIALS
            txtNeutralZoneComfortDiff.Visible = neutralZone;
            txtNeutralZoneStandbyDiff.Visible = neutralZone;
            txtNeutralZoneEconomyDiff.Visible = neutralZone;
            txtNeutralZoneProtectionDiff.Visible = neutralZone;
            lblUnit16.Visible = neutralZone;
            lblUnit14.Visible = neutralZone;
            lblUnit12.Visible = neutralZone;
            lblUnit10.Visible = neutralZone;
            labelControl24.Visible = neutralZone;
            labelControl18.Visible = neutralZone;
            labelControl4.Visible = neutralZone;
            labelControl9.Visible = neutralZone;
        }

        /// <summary>
        /// Reads the thermostat unit setting; 0 means Celsius and any other value means Fahrenheit.
        /// Every unit label shows the same unit, and all leave handlers compare against it to
        /// decide whether to convert.
        /// </summary>
        private void SetThermostatUnit()
        {
            // The trailing 0 is the value used when the setting is not found, so a missing setting
            // behaves as Celsius.
            if (BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "ThermostatUnit", "VALUE", 0, true) == 0)
                Unit = Globals.CelsiusUnit;
            else
                Unit = Globals.FahrenheitUnit;

            // All sixteen unit labels must be set, including those for hidden boxes, because the
            // layout can switch mode without re-reading the unit.
            lblUnit1.Text = Unit;
            lblUnit2.Text = Unit;
            lblUnit3.Text = Unit;
            lblUnit4.Text = Unit;

            lblUnit5.Text = Unit;
            lblUnit6.Text = Unit;
            lblUnit7.Text = Unit;
            lblUnit8.Text = Unit;
            
            lblUnit9.Text = Unit;
            lblUnit10.Text = Unit;
            lblUnit11.Text = Unit;
            lblUnit12.Text = Unit;

            lblUnit13.Text = Unit;
            lblUnit14.Text = Unit;
            lblUnit15.Text = Unit;
            lblUnit16.Text = Unit;
        }

        /// <summary>
        /// Closes without any further save; each value has already been written when its box lost
        /// focus.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion

        #region Temperature Settings

        #region Neutral Zone

        /// <summary>
        /// Saves the comfort setpoint in neutral-zone mode as a winter and summer pair built from a
        /// centre value and a differential.
        /// </summary>
        private void txtNeutralZoneSetpointComfort_Leave(object sender, EventArgs e)
        {
            double dValue;
            double dDiff;
            // Nothing is saved unless both the setpoint and its differential parse in the current
            // culture; if either box is empty or invalid the leave is silently ignored and no
            // message is shown.
            if (double.TryParse(txtNeutralZoneComfort.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out dValue) && double.TryParse(txtNeutralZoneComfortDiff.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out dDiff))
            {
                // Winter and summer are derived around the neutral-zone centre: a centre of 21
                // with a differential of 1.5 gives 19.5 for winter and 22.5 for summer.
                double dWinter = dValue - dDiff;
                double dSummer = dValue + dDiff;

                // The offset is applied in the display unit before conversion, so in Fahrenheit a
                // centre of 70 with a differential of 2 yields 68 and 72, which are then converted
                // to Celsius.
                if (Unit != Globals.CelsiusUnit)
                {
                    dWinter = BIG.Static.BIG.GetCelsiusTemperature(dWinter);
                    dSummer = BIG.Static.BIG.GetCelsiusTemperature(dSummer);
                }

                // Neutral-zone mode has no records of its own; it writes the same winter and
                // summer default names that the separate winter and summer boxes write, so both
                // modes share one stored pair.
                int iIndex = MasterDefaultValue.FindIndex(def => def.Name == MelvetoWCS.DefaultSetpointComfortWinter);
                if (iIndex > -1)
                {
                    // Stored values always use a dot as decimal separator regardless of culture,
                    // so they read back the same on any machine.
                    MasterDefaultValue[iIndex].DefaultValue = Globals.GetTemperatureFormatted(dWinter).Replace(",", ".");
                    MasterDefaultValue[iIndex].SaveChanges(Globals.CurrentUserLogged.Username);
                }
                else
                {
                    // When no default exists yet for this name, a new record is created, tied to
                    // the current master function and saved, then added to the in-memory list so
                    // the next leave updates it instead of inserting a duplicate.
                    BIGMasterFunctionDefaultDB newDefaultValue = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                    newDefaultValue.Name = MelvetoWCS.DefaultSetpointComfortWinter;
                    newDefaultValue.DefaultValue = Globals.GetTemperatureFormatted(dWinter).Replace(",", ".");
                    newDefaultValue.IDMasterFunction = mMasterFunction.ID;
                    newDefaultValue.SaveChanges(Globals.CurrentUserLogged.Username);
                    // The add must follow the save; the list is what later FindIndex lookups
                    // search, so skipping it would create a second record on the next edit.
                    MasterDefaultValue.Add(newDefaultValue);
                }

                iIndex = MasterDefaultValue.FindIndex(def => def.Name == MelvetoWCS.DefaultSetpointComfortSummer);
                if (iIndex > -1)
                {
                    MasterDefaultValue[iIndex].DefaultValue = Globals.GetTemperatureFormatted(dSummer).Replace(",", ".");
                    MasterDefaultValue[iIndex].SaveChanges(Globals.CurrentUserLogged.Username);
                }
                else
                {
                    BIGMasterFunctionDefaultDB newDefaultValue = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                    newDefaultValue.Name = MelvetoWCS.DefaultSetpointComfortSummer;
                    newDefaultValue.DefaultValue = Globals.GetTemperatureFormatted(dSummer).Replace(",", ".");
                    newDefaultValue.IDMasterFunction = mMasterFunction.ID;
                    newDefaultValue.SaveChanges(Globals.CurrentUserLogged.Username);
                    MasterDefaultValue.Add(newDefaultValue);
                }

                // The boxes are rewritten from the parsed values, still in the display unit, so
                // the user sees the normalised format rather than what was typed.
                txtNeutralZoneComfort.Text = Globals.GetTemperatureFormatted(dValue);
                txtNeutralZoneComfortDiff.Text = Globals.GetTemperatureFormatted(dDiff);
            }
        }

        private void txtNeutralZoneSetpointStandby_Leave(object sender, EventArgs e)
        {
            double dValue;
            double dDiff;
            // Same rule as the comfort pair: both boxes must parse or nothing is written.
            if (double.TryParse(txtNeutralZoneStandby.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out dValue) && double.TryParse(txtNeutralZoneStandbyDiff.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out dDiff))
            {
                // Standby centre and differential give winter = centre - diff and summer = centre
                // + diff, computed in the display unit.
                double dWinter = dValue - dDiff;
                double dSummer = dValue + dDiff;

                if (Unit != Globals.CelsiusUnit)
                {
                    dWinter = BIG.Static.BIG.GetCelsiusTemperature(dWinter);
                    dSummer = BIG.Static.BIG.GetCelsiusTemperature(dSummer);
                }

                // Shares the standby winter default name with the winter-mode box.
                int iIndex = MasterDefaultValue.FindIndex(def => def.Name == MelvetoWCS.DefaultSetpointStandbyWinter);
                if (iIndex > -1)
                {
                    MasterDefaultValue[iIndex].DefaultValue = Globals.GetTemperatureFormatted(dWinter).Replace(",", ".");
                    MasterDefaultValue[iIndex].SaveChanges(Globals.CurrentUserLogged.Username);
                }
                else
                {
                    BIGMasterFunctionDefaultDB newDefaultValue = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                    newDefaultValue.Name = MelvetoWCS.DefaultSetpointStandbyWinter;
                    newDefaultValue.DefaultValue = Globals.GetTemperatureFormatted(dWinter).Replace(",", ".");
                    newDefaultValue.IDMasterFunction = mMasterFunction.ID;
                    newDefaultValue.SaveChanges(Globals.CurrentUserLogged.Username);
                    MasterDefaultValue.Add(newDefaultValue);
                }

                iIndex = MasterDefaultValue.FindIndex(def => def.Name == MelvetoWCS.DefaultSetpointStandbySummer);
                if (iIndex > -1)
                {
                    MasterDefaultValue[iIndex].DefaultValue = Globals.GetTemperatureFormatted(dSummer).Replace(",", ".");
                    MasterDefaultValue[iIndex].SaveChanges(Globals.CurrentUserLogged.Username);
                }
                else
                {
                    BIGMasterFunctionDefaultDB newDefaultValue = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                    newDefaultValue.Name = MelvetoWCS.DefaultSetpointStandbySummer;
                    newDefaultValue.DefaultValue = Globals.GetTemperatureFormatted(dSummer).Replace(",", ".");
                    newDefaultValue.IDMasterFunction = mMasterFunction.ID;
                    newDefaultValue.SaveChanges(Globals.CurrentUserLogged.Username);
                    MasterDefaultValue.Add(newDefaultValue);
                }

                txtNeutralZoneStandby.Text = Globals.GetTemperatureFormatted(dValue);
                txtNeutralZoneStandbyDiff.Text = Globals.GetTemperatureFormatted(dDiff);
            }
        }

        private void txtNeutralZoneSetpointEconomy_Leave(object sender, EventArgs e)
        {
            double dValue;
            double dDiff;
            // Same rule as the comfort pair: both boxes must parse or nothing is written.
            if (double.TryParse(txtNeutralZoneEconomy.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out dValue) && double.TryParse(txtNeutralZoneEconomyDiff.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out dDiff))
            {
                // Economy centre and differential give winter = centre - diff and summer = centre
                // + diff, computed in the display unit.
                double dWinter = dValue - dDiff;
                double dSummer = dValue + dDiff;

                if (Unit != Globals.CelsiusUnit)
                {
                    dWinter = BIG.Static.BIG.GetCelsiusTemperature(dWinter);
                    dSummer = BIG.Static.BIG.GetCelsiusTemperature(dSummer);
                }

                int iIndex = MasterDefaultValue.FindIndex(def => def.Name == MelvetoWCS.DefaultSetpointEconomyWinter);
                if (iIndex > -1)
                {
                    MasterDefaultValue[iIndex].DefaultValue = Globals.GetTemperatureFormatted(dWinter).Replace(",", ".");
                    MasterDefaultValue[iIndex].SaveChanges(Globals.CurrentUserLogged.Username);
                }
                else
                {
                    BIGMasterFunctionDefaultDB newDefaultValue = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                    newDefaultValue.Name = MelvetoWCS.DefaultSetpointEconomyWinter;
                    newDefaultValue.DefaultValue = Globals.GetTemperatureFormatted(dWinter).Replace(",", ".");
                    newDefaultValue.IDMasterFunction = mMasterFunction.ID;
                    newDefaultValue.SaveChanges(Globals.CurrentUserLogged.Username);
                    MasterDefaultValue.Add(newDefaultValue);
                }

                iIndex = MasterDefaultValue.FindIndex(def => def.Name == MelvetoWCS.DefaultSetpointEconomySummer);
                if (iIndex > -1)
                {
                    MasterDefaultValue[iIndex].DefaultValue = Globals.GetTemperatureFormatted(dSummer).Replace(",", ".");
                    MasterDefaultValue[iIndex].SaveChanges(Globals.CurrentUserLogged.Username);
                }
                else
                {
                    BIGMasterFunctionDefaultDB newDefaultValue = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                    newDefaultValue.Name = MelvetoWCS.DefaultSetpointEconomySummer;
                    newDefaultValue.DefaultValue = Globals.GetTemperatureFormatted(dSummer).Replace(",", ".");
                    newDefaultValue.IDMasterFunction = mMasterFunction.ID;
                    newDefaultValue.SaveChanges(Globals.CurrentUserLogged.Username);
                    MasterDefaultValue.Add(newDefaultValue);
                }

                txtNeutralZoneEconomy.Text = Globals.GetTemperatureFormatted(dValue);
                txtNeutralZoneEconomyDiff.Text = Globals.GetTemperatureFormatted(dDiff);
            }
        }

        private void txtNeutralZoneSetpointProtection_Leave(object sender, EventArgs e)
        {
            double dValue;
            double dDiff;
            // Same rule as the comfort pair: both boxes must parse or nothing is written.
            if (double.TryParse(txtNeutralZoneProtection.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out dValue) && double.TryParse(txtNeutralZoneProtectionDiff.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out dDiff))
            {
                // Protection centre and differential give winter = centre - diff and summer =
                // centre + diff, computed in the display unit.
                double dWinter = dValue - dDiff;
                double dSummer = dValue + dDiff;

                if (Unit != Globals.CelsiusUnit)
                {
                    dWinter = BIG.Static.BIG.GetCelsiusTemperature(dWinter);
                    dSummer = BIG.Static.BIG.GetCelsiusTemperature(dSummer);
                }

                int iIndex = MasterDefaultValue.FindIndex(def => def.Name == MelvetoWCS.DefaultSetpointProtectionWinter);
                if (iIndex > -1)
                {
                    MasterDefaultValue[iIndex].DefaultValue = Globals.GetTemperatureFormatted(dWinter).Replace(",", ".");
                    MasterDefaultValue[iIndex].SaveChanges(Globals.CurrentUserLogged.Username);
                }
                else
                {
                    BIGMasterFunctionDefaultDB newDefaultValue = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                    newDefaultValue.Name = MelvetoWCS.DefaultSetpointProtectionWinter;
                    newDefaultValue.DefaultValue = Globals.GetTemperatureFormatted(dWinter).Replace(",", ".");
                    newDefaultValue.IDMasterFunction = mMasterFunction.ID;
                    newDefaultValue.SaveChanges(Globals.CurrentUserLogged.Username);
                    MasterDefaultValue.Add(newDefaultValue);
                }

                iIndex = MasterDefaultValue.FindIndex(def => def.Name == MelvetoWCS.DefaultSetpointProtectionSummer);
                if (iIndex > -1)
                {
                    MasterDefaultValue[iIndex].DefaultValue = Globals.GetTemperatureFormatted(dSummer).Replace(",", ".");
                    MasterDefaultValue[iIndex].SaveChanges(Globals.CurrentUserLogged.Username);
                }
                else
                {
                    BIGMasterFunctionDefaultDB newDefaultValue = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                    newDefaultValue.Name = MelvetoWCS.DefaultSetpointProtectionSummer;
                    newDefaultValue.DefaultValue = Globals.GetTemperatureFormatted(dSummer).Replace(",", ".");
                    newDefaultValue.IDMasterFunction = mMasterFunction.ID;
                    newDefaultValue.SaveChanges(Globals.CurrentUserLogged.Username);
                    MasterDefaultValue.Add(newDefaultValue);
                }

                txtNeutralZoneProtection.Text = Globals.GetTemperatureFormatted(dValue);
                txtNeutralZoneProtectionDiff.Text = Globals.GetTemperatureFormatted(dDiff);
            }
        }

        #endregion

        #region Winter Master

        /// <summary>
        /// Saves the comfort winter setpoint when its box loses focus; the value is written
        /// straight to the database, not held until the dialog closes.
        /// </summary>
        private void txtSetpointComfortWinterMaster_Leave(object sender, EventArgs e)
        {
            try
            {
                double dValue = 0.0;
                // Parsing uses the current culture, so a comma decimal is accepted where the
                // culture uses one.
                if (double.TryParse(this.txtSetpointComfortWinterMaster.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out dValue))
                {
                    string defaultValue;
                    // In Celsius the typed text itself is stored with commas turned into dots; in
                    // Fahrenheit the parsed value is converted to Celsius and formatted first. The
                    // database always holds Celsius.
                    if (Unit == Globals.CelsiusUnit)
                        defaultValue = this.txtSetpointComfortWinterMaster.Text.Replace(',', '.');
                    else
                        defaultValue = Globals.GetTemperatureFormatted(BIG.Static.BIG.GetCelsiusTemperature(dValue)).Replace(',', '.');

                    // Updates the existing comfort winter default if the list already has one,
                    // otherwise inserts a new record for this master function.
                    int iIndex = MasterDefaultValue.FindIndex(def => def.Name == MelvetoWCS.DefaultSetpointComfortWinter);
                    if (iIndex > -1)
                    {
                        MasterDefaultValue[iIndex].DefaultValue = defaultValue;
                        MasterDefaultValue[iIndex].SaveChanges(Globals.CurrentUserLogged.Username);
                    }
                    else
                    {
                        BIGMasterFunctionDefaultDB newDefaultValue = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                        newDefaultValue.Name = MelvetoWCS.DefaultSetpointComfortWinter;
                        newDefaultValue.DefaultValue = defaultValue;
                        newDefaultValue.IDMasterFunction = mMasterFunction.ID;
                        newDefaultValue.SaveChanges(Globals.CurrentUserLogged.Username);
                        // Keeping the new record in the list makes later leaves on this box update
                        // it instead of inserting again.
                        MasterDefaultValue.Add(newDefaultValue);
                    }

                    // The box keeps the value in the display unit; only the stored value is in
                    // Celsius.
                    txtSetpointComfortWinterMaster.Text = Globals.GetTemperatureFormatted(dValue);
                }
                else
                {
                    // On invalid input the box is cleared and focus is returned, so the user must
                    // enter a number before leaving with a value.
                    MessageBox.Show(MultiLang.ml.ml_string(943, "Valore non Valido!!!"));
                    txtSetpointComfortWinterMaster.Text = string.Empty;
                    txtSetpointComfortWinterMaster.Focus();
                }
            }
            catch (Exception exc)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "txtSetpointComfortWinterMaster_Leave", exc.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(exc.Message);
            }
        }

        private void txtSetpointStandbyWinterMaster_Leave(object sender, EventArgs e)
        {
            try
            {
                double dValue = 0.0;
                // Same flow as the comfort winter box: parse, convert to Celsius if needed, store
                // with a dot separator.
                if (double.TryParse(this.txtSetpointStandbyWinterMaster.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out dValue))
                {
                    string defaultValue;
                    if (Unit == Globals.CelsiusUnit)
                        defaultValue = this.txtSetpointStandbyWinterMaster.Text.Replace(',', '.');
                    else
                        defaultValue = Globals.GetTemperatureFormatted(BIG.Static.BIG.GetCelsiusTemperature(dValue)).Replace(',', '.');

                    // Updates or inserts the standby winter default for this master function.
                    int iIndex = MasterDefaultValue.FindIndex(def => def.Name == MelvetoWCS.DefaultSetpointStandbyWinter);
                    if (iIndex > -1)
                    {
                        MasterDefaultValue[iIndex].DefaultValue = defaultValue;
                        MasterDefaultValue[iIndex].SaveChanges(Globals.CurrentUserLogged.Username);
                    }
                    else
                    {
                        BIGMasterFunctionDefaultDB newDefaultValue = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                        newDefaultValue.Name = MelvetoWCS.DefaultSetpointStandbyWinter;
                        newDefaultValue.DefaultValue = defaultValue;
                        newDefaultValue.IDMasterFunction = mMasterFunction.ID;
                        newDefaultValue.SaveChanges(Globals.CurrentUserLogged.Username);
                        MasterDefaultValue.Add(newDefaultValue);
                    }

                    txtSetpointStandbyWinterMaster.Text = Globals.GetTemperatureFormatted(dValue);
                }
                else
                {
                    // Invalid input clears the box and pulls focus back.
                    MessageBox.Show(MultiLang.ml.ml_string(943, "Valore non Valido!!!"));
                    txtSetpointStandbyWinterMaster.Text = string.Empty;
                    txtSetpointStandbyWinterMaster.Focus();
                }
            }
            catch (Exception exc)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "txtSetpointStandbyWinterMaster_Leave", exc.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(exc.Message);
            }
        }

        private void txtSetpointEconomyWinterMaster_Leave(object sender, EventArgs e)
        {
            try
            {
                double dValue = 0.0;
                // Same flow as the comfort winter box: parse, convert to Celsius if needed, store
                // with a dot separator.
                if (double.TryParse(this.txtSetpointEconomyWinterMaster.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out dValue))
                {
                    string defaultValue;
                    if (Unit == Globals.CelsiusUnit)
                        defaultValue = this.txtSetpointEconomyWinterMaster.Text.Replace(',', '.');
                    else
                        defaultValue = Globals.GetTemperatureFormatted(BIG.Static.BIG.GetCelsiusTemperature(dValue)).Replace(',', '.');

                    // Updates or inserts the economy winter default for this master function.
                    int iIndex = MasterDefaultValue.FindIndex(def => def.Name == MelvetoWCS.DefaultSetpointEconomyWinter);
                    if (iIndex > -1)
                    {
                        MasterDefaultValue[iIndex].DefaultValue = defaultValue;
                        MasterDefaultValue[iIndex].SaveChanges(Globals.CurrentUserLogged.Username);
                    }
                    else
                    {
                        BIGMasterFunctionDefaultDB newDefaultValue = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                        newDefaultValue.Name = MelvetoWCS.DefaultSetpointEconomyWinter;
                        newDefaultValue.DefaultValue = defaultValue;
                        newDefaultValue.IDMasterFunction = mMasterFunction.ID;
                        newDefaultValue.SaveChanges(Globals.CurrentUserLogged.Username);
                        MasterDefaultValue.Add(newDefaultValue);
                    }

                    txtSetpointEconomyWinterMaster.Text = Globals.GetTemperatureFormatted(dValue);
                }
                else
                {
                    // Invalid input clears the box and pulls focus back.
                    MessageBox.Show(MultiLang.ml.ml_string(943, "Valore non Valido!!!"));
                    txtSetpointEconomyWinterMaster.Text = string.Empty;
                    txtSetpointEconomyWinterMaster.Focus();
                }
            }
            catch (Exception exc)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "txtSetpointEconomyWinterMaster_Leave", exc.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(exc.Message);
            }
        }

        #endregion

        #endregion
    }
}
