/*
 * Turns the user's edits in the thermostat popup into writes to the thermostat's server addresses,
 * or into saved changes to the thermostat's device record. The Leave handlers parse a typed
 * temperature, pass it through BIG.Static.BIG.GetCelsiusTemperature when Unit is not
 * Globals.CelsiusUnit, and write it as a dot-decimal string through Globals.BIGSrv3.Write to the
 * winter or summer setpoint address of one of four setpoint levels. The combo, radio-group and
 * checkbox handlers write an integer or "1" to the address the selection maps to. The checkout and
 * master handlers update mThermostatDevice and call SaveChanges. All handlers share the address
 * fields, the _ignoreMsgBox switch and the AnotherFunctionIsRun guard, and each one logs any
 * exception instead of letting it propagate.
 */
using System;
using System.Windows.Forms;
using BIG;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using BIG.Static;
using DevExpress.XtraTreeList;
using BIGServer3;
using System.Runtime.Remoting.Contexts;
using MultiLang;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public partial class ThermostatPopup : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// Writes a comfort neutral zone as two setpoints. The winter address gets centre minus
        /// differential, and the summer address gets centre plus differential. Nothing is written
        /// unless both txtNeutralZoneComfort and txtNeutralZoneComfortDiff parse. Unlike the
        /// single-setpoint handlers, it shows no message, does not clear the boxes and is silent
        /// when an address is missing.
        /// </summary>
        private void txtNeutralZoneSetpointComfort_Leave(object sender, EventArgs e)
        {
            try
            {
                long Result;
                double dblValue;
                double dblDiffValue;

                // Before parsing, each dot is replaced with the current culture's decimal
                // separator, so "21.5" also parses in a culture that uses a comma. If either box
                // is empty or not a number, the whole method does nothing.
                if (double.TryParse(txtNeutralZoneComfort.Text.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out dblValue) && double.TryParse(txtNeutralZoneComfortDiff.Text.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out dblDiffValue))
                {
                    // Example: a centre of 22 and a differential of 1 give 21 for winter and 23
                    // for summer. A negative differential swaps which side is higher.
                    double dblTempF = dblValue - dblDiffValue;
                    double dblTempC = dblValue + dblDiffValue;

                    // Both sides are computed in the user's unit first and only then passed
                    // through GetCelsiusTemperature. The differential is therefore applied before
                    // the conversion, not added to a converted centre.
                    if (Unit != Globals.CelsiusUnit)
                    {
                        dblTempF = BIG.Static.BIG.GetCelsiusTemperature(dblTempF);
                        dblTempC = BIG.Static.BIG.GetCelsiusTemperature(dblTempC);
                    }

                    if (mSetpointComfortWinter != null)
                    {
                        // ToString uses the current culture, so a value of 21.5 may come out as
                        // "21,5". Replacing ',' with '.' makes the value sent always use a dot.
                        Globals.BIGSrv3.Write(mSetpointComfortWinter.InstanceGUID, mSetpointComfortWinter.Address, dblTempF.ToString().Replace(',', '.'), 0, out Result);
                    }

                    if (mSetpointComfortSummer != null)
                    {
                        // This summer write passes 10 as the fourth argument of Write, while the
                        // winter write above and the single-setpoint writes pass 0.
                        Globals.BIGSrv3.Write(mSetpointComfortSummer.InstanceGUID, mSetpointComfortSummer.Address, dblTempC.ToString().Replace(',', '.'), 10, out Result);
                    }
                }
            }
            catch (Exception ex)
            {
                // The null-conditional call means that, when no logger is set, the exception is
                // dropped silently and the form stays open.
                Globals.BigLogger?.LogException(ex);
            }
        }
        /// <summary>
        /// Writes one comfort setpoint to only one season's address, chosen by
        /// currentSeasonSettings_Heating. After a successful parse the text box is emptied whether
        /// or not a write happened.
        /// </summary>
        private void txtSetpointComfort_Leave(object sender, EventArgs e)
        {
            try
            {
                long Result;
                double dblValue;

                // A dot is swapped for the current culture's decimal separator before parsing, so
                // a dot is accepted as the decimal mark in every culture.
                if (double.TryParse(txtSetpointComfort.Text.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out dblValue))
                {
                    string sFlagTemperatureCorrect;

                    // For Celsius the typed number is sent unchanged. With a comma culture and
                    // input "20.5", TryParse gives 20.5, and ToString plus Replace give "20.5"
                    // again.
                    if (Unit == Globals.CelsiusUnit)
                    {
                        sFlagTemperatureCorrect = dblValue.ToString().Replace(',', '.');
                    }
                    else
                    {
                        // For any other unit the parsed value goes through GetCelsiusTemperature
                        // before formatting, so the address always receives the converted figure.
                        sFlagTemperatureCorrect = BIG.Static.BIG.GetCelsiusTemperature(dblValue).ToString().Replace(',', '.');
                    }

                    // currentSeasonSettings_Heating decides the target: true writes to the winter
                    // address, false writes to the summer address. The other season's setpoint is
                    // left untouched.
                    if (currentSeasonSettings_Heating)
                    {
                        if (mSetpointComfortWinter != null)
                        {
                            Globals.BIGSrv3.Write(mSetpointComfortWinter.InstanceGUID, mSetpointComfortWinter.Address, sFlagTemperatureCorrect, 0, out Result);
                        }
                        else
                        {
                            // _ignoreMsgBox suppresses only the missing-address warning. The value
                            // is still dropped and the box is still cleared below.
                            if (!_ignoreMsgBox){
                                MessageBox.Show(ml.ml_string(976, "Impossibile inviare il valore di settaggio poichè non esiste un indirizzo associato a questo settaggio!!!"));
                            }
                        }
                    }
                    else
                    {
                        if (mSetpointComfortSummer != null)
                        {
                            Globals.BIGSrv3.Write(mSetpointComfortSummer.InstanceGUID, mSetpointComfortSummer.Address, sFlagTemperatureCorrect, 0, out Result);
                        }
                        else
                        {
                            if (!_ignoreMsgBox){
                                MessageBox.Show(ml.ml_string(976, "Impossibile inviare il valore di settaggio poichè non esiste un indirizzo associato a questo settaggio!!!"));
                            }
                        }
                    }

                    // The box is cleared after each accepted entry, so it works as a one-shot
                    // input field rather than showing the current setpoint.
                    txtSetpointComfort.Text = string.Empty;
                }
                else
                {
                    // An empty box that fails to parse is ignored quietly, so leaving the field
                    // without typing does nothing. Any non-empty text that does not parse shows
                    // message 977 and is cleared.
                    if (txtSetpointComfort.Text != "")
                    {
                        MessageBox.Show(ml.ml_string(977, "Valore inserito non corretto!!!"));
                        txtSetpointComfort.Text = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Same two-sided write as the comfort neutral zone, but for the standby level. It reads
        /// txtNeutralZoneStandby and txtNeutralZoneStandbyDiff, and writes to
        /// mSetpointStandbyWinter and mSetpointStandbySummer.
        /// </summary>
        private void txtNeutralZoneSetpointStandby_Leave(object sender, EventArgs e)
        {
            try
            {
                long Result;
                double dblValue;
                double dblDiffValue;

                // Both the centre and the differential must parse, after the dot-to-separator
                // swap, or nothing is sent.
                if (double.TryParse(txtNeutralZoneStandby.Text.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out dblValue) && double.TryParse(txtNeutralZoneStandbyDiff.Text.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out dblDiffValue))
                {
                    double dblTempF = dblValue - dblDiffValue;
                    double dblTempC = dblValue + dblDiffValue;

                    // The centre and differential are combined in the user's unit and only the two
                    // results are converted, so a differential of 2 in the user's unit becomes a
                    // different span after conversion.
                    if (Unit != Globals.CelsiusUnit)
                    {
                        dblTempF = BIG.Static.BIG.GetCelsiusTemperature(dblTempF);
                        dblTempC = BIG.Static.BIG.GetCelsiusTemperature(dblTempC);
                    }

                    if (mSetpointStandbyWinter != null)
                    {
                        Globals.BIGSrv3.Write(mSetpointStandbyWinter.InstanceGUID, mSetpointStandbyWinter.Address, dblTempF.ToString().Replace(',', '.'), 0, out Result);
                    }
                    // Each side is written on its own null check, so a level with only one season
                    // address still gets that one side written.
                    if (mSetpointStandbySummer != null)
                    {
                        Globals.BIGSrv3.Write(mSetpointStandbySummer.InstanceGUID, mSetpointStandbySummer.Address, dblTempC.ToString().Replace(',', '.'), 10, out Result);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        /// <summary>
        /// Standby counterpart of txtSetpointComfort_Leave. It parses txtSetpointStandby, converts
        /// when needed, writes to the heating or cooling standby address by
        /// currentSeasonSettings_Heating, and then clears the box.
        /// </summary>
        private void txtSetpointStandby_Leave(object sender, EventArgs e)
        {
            try
            {
                long Result;
                double dblValue;

                if (double.TryParse(txtSetpointStandby.Text.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out dblValue))
                {
                    string sFlagTemperatureCorrect;

                    // The value string is built once and used by whichever season branch runs
                    // below.
                    if (Unit == Globals.CelsiusUnit)
                    {
                        sFlagTemperatureCorrect = dblValue.ToString().Replace(',', '.');
                    }
                    else
                    {
                        sFlagTemperatureCorrect = BIG.Static.BIG.GetCelsiusTemperature(dblValue).ToString().Replace(',', '.');
                    }

                    // Only the address matching the current season is written. The other season
                    // keeps its previous standby value.
                    if (currentSeasonSettings_Heating)
                    {
                        if (mSetpointStandbyWinter != null)
                        {
                            Globals.BIGSrv3.Write(mSetpointStandbyWinter.InstanceGUID, mSetpointStandbyWinter.Address, sFlagTemperatureCorrect, 0, out Result);
                        }
                        else
                        {
                            if (!_ignoreMsgBox){
                                MessageBox.Show(ml.ml_string(976, "Impossibile inviare il valore di settaggio poichè non esiste un indirizzo associato a questo settaggio!!!"));
                            }
                        }
                    }
                    else
                    {
                        if (mSetpointStandbySummer != null)
                        {
                            Globals.BIGSrv3.Write(mSetpointStandbySummer.InstanceGUID, mSetpointStandbySummer.Address, sFlagTemperatureCorrect, 0, out Result);
                        }
                        else
                        {
                            if (!_ignoreMsgBox){
                                MessageBox.Show(ml.ml_string(976, "Impossibile inviare il valore di settaggio poichè non esiste un indirizzo associato a questo settaggio!!!"));
                            }
                        }
                    }

                    txtSetpointStandby.Text = string.Empty;
                }
                else
                {
                    // Empty text is ignored; anything else that fails to parse shows message 977
                    // and is cleared.
                    if (txtSetpointStandby.Text != "")
                    {
                        MessageBox.Show(ml.ml_string(977, "Valore inserito non corretto!!!"));
                        txtSetpointStandby.Text = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Economy neutral zone: winter gets txtNeutralZoneEconomy minus txtNeutralZoneEconomyDiff,
        /// and summer gets the sum. Each side is converted to Celsius when Unit is not Celsius.
        /// </summary>
        private void txtNeutralZoneSetpointEconomy_Leave(object sender, EventArgs e)
        {
            try
            {
                long Result;
                double dblValue;
                double dblDiffValue;

                // The two-box parse gate is the same as for the other levels: any empty or invalid
                // box stops the write.
                if (double.TryParse(txtNeutralZoneEconomy.Text.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out dblValue) && double.TryParse(txtNeutralZoneEconomyDiff.Text.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out dblDiffValue))
                {
                    double dblTempF = dblValue - dblDiffValue;
                    double dblTempC = dblValue + dblDiffValue;

                    if (Unit != Globals.CelsiusUnit)
                    {
                        dblTempF = BIG.Static.BIG.GetCelsiusTemperature(dblTempF);
                        dblTempC = BIG.Static.BIG.GetCelsiusTemperature(dblTempC);
                    }


                    // Example: a centre of 18 and a differential of 1.5 write "16.5" to the winter
                    // economy address, after the comma-to-dot replacement.
                    if (mSetpointEconomyWinter != null)
                    {
                        Globals.BIGSrv3.Write(mSetpointEconomyWinter.InstanceGUID, mSetpointEconomyWinter.Address, dblTempF.ToString().Replace(',', '.'), 0, out Result);
                    }


                    // Summer side, 19.5 in the same example. It is again written with 10 as the
                    // fourth Write argument.
                    if (mSetpointEconomySummer != null)
                    {
                        Globals.BIGSrv3.Write(mSetpointEconomySummer.InstanceGUID, mSetpointEconomySummer.Address, dblTempC.ToString().Replace(',', '.'), 10, out Result);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        /// <summary>
        /// Economy counterpart of the single-setpoint Leave handlers. It writes the parsed value to
        /// mSetpointEconomyWinter or mSetpointEconomySummer depending on the season flag.
        /// </summary>
        private void txtSetpointEconomy_Leave(object sender, EventArgs e)
        {
            try
            {
                long Result;
                double dblValue;

                // The decimal mark is normalised before parsing, so a dot works in any culture.
                if (double.TryParse(txtSetpointEconomy.Text.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out dblValue))
                {
                    string sFlagTemperatureCorrect;

                    if (Unit == Globals.CelsiusUnit)
                    {
                        sFlagTemperatureCorrect = dblValue.ToString().Replace(',', '.');
                    }
                    else
                    {
                        sFlagTemperatureCorrect = BIG.Static.BIG.GetCelsiusTemperature(dblValue).ToString().Replace(',', '.');
                    }

                    // The season flag picks one address; a null address leads to message 976
                    // instead of a write.
                    if (currentSeasonSettings_Heating)
                    {
                        if (mSetpointEconomyWinter != null)
                        {
                            Globals.BIGSrv3.Write(mSetpointEconomyWinter.InstanceGUID, mSetpointEconomyWinter.Address, sFlagTemperatureCorrect, 0, out Result);
                        }
                        else
                        {
                            if (!_ignoreMsgBox){
                                MessageBox.Show(ml.ml_string(976, "Impossibile inviare il valore di settaggio poichè non esiste un indirizzo associato a questo settaggio!!!"));
                            }
                        }
                    }
                    else
                    {
                        if (mSetpointEconomySummer != null)
                        {
                            Globals.BIGSrv3.Write(mSetpointEconomySummer.InstanceGUID, mSetpointEconomySummer.Address, sFlagTemperatureCorrect, 0, out Result);
                        }
                        else
                        {
                            if (!_ignoreMsgBox){
                                MessageBox.Show(ml.ml_string(976, "Impossibile inviare il valore di settaggio poichè non esiste un indirizzo associato a questo settaggio!!!"));
                            }
                        }
                    }

                    // The box is cleared after parsing succeeds, even when the address was missing
                    // and nothing was sent.
                    txtSetpointEconomy.Text = string.Empty;
                }
                else
                {
                    if (txtSetpointEconomy.Text != "")
                    {
                        MessageBox.Show(ml.ml_string(977, "Valore inserito non corretto!!!"));
                        txtSetpointEconomy.Text = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Protection-level neutral zone. It reads txtNeutralZoneProtection and its differential
        /// and writes to mSetpointProtectWinter and mSetpointProtectSummer.
        /// </summary>
        private void txtNeutralZoneSetpointProtection_Leave(object sender, EventArgs e)
        {
            try
            {
                long Result;
                double dblValue;
                double dblDiffValue;

                // Both boxes must parse, or no protection setpoint is written.
                if (double.TryParse(txtNeutralZoneProtection.Text.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out dblValue) && double.TryParse(txtNeutralZoneProtectionDiff.Text.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out dblDiffValue))
                {
                    double dblTempF = dblValue - dblDiffValue;
                    // The summer side is centre plus differential, while the winter side above is
                    // centre minus differential.
                    double dblTempC = dblValue + dblDiffValue;

                    if (Unit != Globals.CelsiusUnit)
                    {
                        dblTempF = BIG.Static.BIG.GetCelsiusTemperature(dblTempF);
                        dblTempC = BIG.Static.BIG.GetCelsiusTemperature(dblTempC);
                    }

                    // Winter write. A null address skips this side silently, with no message.
                    if (mSetpointProtectWinter != null)
                    {
                        Globals.BIGSrv3.Write(mSetpointProtectWinter.InstanceGUID, mSetpointProtectWinter.Address, dblTempF.ToString().Replace(',', '.'), 0, out Result);
                    }

                    if (mSetpointProtectSummer != null)
                    {
                        Globals.BIGSrv3.Write(mSetpointProtectSummer.InstanceGUID, mSetpointProtectSummer.Address, dblTempC.ToString().Replace(',', '.'), 10, out Result);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        /// <summary>
        /// Protection counterpart of the single-setpoint handlers. The parsed value is converted
        /// when needed and sent to one season's protection address.
        /// </summary>
        private void txtSetpointProtection_Leave(object sender, EventArgs e)
        {
            try
            {
                long Result;
                double dblValue;

                if (double.TryParse(txtSetpointProtection.Text.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out dblValue))
                {
                    string sFlagTemperatureCorrect;

                    // Formatting is the same as for the other levels: culture ToString, then
                    // commas become dots.
                    if (Unit == Globals.CelsiusUnit)
                    {
                        sFlagTemperatureCorrect = dblValue.ToString().Replace(',', '.');
                    }
                    else
                    {
                        sFlagTemperatureCorrect = BIG.Static.BIG.GetCelsiusTemperature(dblValue).ToString().Replace(',', '.');
                    }

                    // A true currentSeasonSettings_Heating targets mSetpointProtectWinter, and
                    // false targets mSetpointProtectSummer.
                    if (currentSeasonSettings_Heating)
                    {
                        if (mSetpointProtectWinter != null)
                        {
                            Globals.BIGSrv3.Write(mSetpointProtectWinter.InstanceGUID, mSetpointProtectWinter.Address, sFlagTemperatureCorrect, 0, out Result);
                        }
                        else
                        {
                            if (!_ignoreMsgBox){
                                MessageBox.Show(ml.ml_string(976, "Impossibile inviare il valore di settaggio poichè non esiste un indirizzo associato a questo settaggio!!!"));
                            }
                        }
                    }
                    else
                    {
                        if (mSetpointProtectSummer != null)
                        {
                            Globals.BIGSrv3.Write(mSetpointProtectSummer.InstanceGUID, mSetpointProtectSummer.Address, sFlagTemperatureCorrect, 0, out Result);
                        }
                        else
                        {
                            if (!_ignoreMsgBox){
                                MessageBox.Show(ml.ml_string(976, "Impossibile inviare il valore di settaggio poichè non esiste un indirizzo associato a questo settaggio!!!"));
                            }
                        }
                    }

                    txtSetpointProtection.Text = string.Empty;
                }
                else
                {
                    // Invalid non-empty text shows message 977 and is cleared; empty text is
                    // ignored.
                    if (txtSetpointProtection.Text != "")
                    {
                        MessageBox.Show(ml.ml_string(977, "Valore inserito non corretto!!!"));
                        txtSetpointProtection.Text = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Sends the chosen thermostat mode. A single mode address takes the one-based index.
        /// Without it, the choice is spread over three separate addresses, each set by its own
        /// value.
        /// </summary>
        private void cboThermostatMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // When AnotherFunctionIsRun is true the handler writes nothing, so selection
                // changes made while that flag is set do not reach the server.
                if (!AnotherFunctionIsRun)
                {

                    long Result;
                    BIGCustomInterfaceAddress Address = null;
                    int Value = -1;

                    // With a single mode address the value is SelectedIndex + 1, so the first item
                    // sends 1 and the fourth sends 4. With no selection (index -1) the value is 0,
                    // which passes the -1 check below and is written.
                    if (mThermostatMode != null)
                    {
                        Address = mThermostatMode;
                        Value = cboThermostatMode.SelectedIndex + 1;
                    }
                    else
                    {
                        // Without mThermostatMode each item maps to one address. Index 0 writes 1
                        // and index 1 writes 0 to mComfortStandby, index 2 writes 1 to mEconomy,
                        // and index 3 writes 1 to mProtectOFF. Any other index leaves Value at -1.
                        switch (cboThermostatMode.SelectedIndex + 1)
                        {
                            case 1:
                                Address = mComfortStandby;
                                Value = 1;
                                break;
                            case 2:
                                Address = mComfortStandby;
                                Value = 0;
                                break;
                            case 3:
                                Address = mEconomy;
                                Value = 1;
                                break;
                            case 4:
                                Address = mProtectOFF;
                                Value = 1;
                                break;
                        }
                    }

                    // A Value of -1 means no mapping matched, and the method exits without a write
                    // or a message.
                    if (Value != -1)
                    {
                        // A matched case can still have a null address. That case shows message
                        // 976 unless _ignoreMsgBox is set.
                        if (Address != null)
                        {
                            Globals.BIGSrv3.Write(Address.InstanceGUID, Address.Address, Value, 0, out Result);
                        }
                        else
                        {
                            if (!_ignoreMsgBox){
                                MessageBox.Show(ml.ml_string(976, "Impossibile inviare il valore di settaggio poichè non esiste un indirizzo associato a questo settaggio!!!"));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Writes the season selection as the raw zero-based index, so the first item sends 0 and
        /// the second sends 1.
        /// </summary>
        private void cboSummerWinter_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    long Result;
                    if (mSummerWinter != null)
                    {
                        // SelectedIndex is already an int, so Convert.ToInt32 returns it
                        // unchanged, including -1 when nothing is selected.
                        Globals.BIGSrv3.Write(mSummerWinter.InstanceGUID, mSummerWinter.Address, Convert.ToInt32(cboSummerWinter.SelectedIndex), 0, out Result);
                    }
                    else
                    {
                        if (!_ignoreMsgBox){
                            MessageBox.Show(ml.ml_string(976, "Impossibile inviare il valore di settaggio poichè non esiste un indirizzo associato a questo settaggio!!!"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Handles the proportional fan-coil choice in rdgProportionalFancoil. Index 0 sends "1" to
        /// mAutomatic and disables the max-speed box. Index 1 only enables that box and writes
        /// nothing.
        /// </summary>
        private void rdgB_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    // Only indexes 0 and 1 are handled; any other index changes nothing.
                    switch (rdgProportionalFancoil.SelectedIndex)
                    {
                        case 0:
                            long Result;
                            if (mAutomatic != null)
                            {
                                Globals.BIGSrv3.Write(mAutomatic.InstanceGUID, mAutomatic.Address, "1", 0, out Result);
                            }
                            else
                            {
                                if (!_ignoreMsgBox){
                                    MessageBox.Show(ml.ml_string(976, "Impossibile inviare il valore di settaggio poichè non esiste un indirizzo associato a questo settaggio!!!"));
                                }
                            }

                            // The max-speed box is disabled even when mAutomatic is null and no
                            // write happened.
                            txtProporzionaMaxSpeed.Enabled = false;
                            break;

                        case 1:
                            txtProporzionaMaxSpeed.Enabled = true;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Handles the three-speed fan-coil choice in rdgThreeSpeedFancoil. Each option writes "1"
        /// to its own address rather than writing one index to a shared address.
        /// </summary>
        private void rdgA_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    long Result;
                    // The indexes are offset by one from the speed names: 0 goes to mAutomatic, 1
                    // to mSpeed0, 2 to mSpeed1, 3 to mSpeed2 and 4 to mSpeed3. Other indexes write
                    // nothing.
                    switch (rdgThreeSpeedFancoil.SelectedIndex)
                    {
                        case 0:
                            if (mAutomatic != null)
                            {
                                Globals.BIGSrv3.Write(mAutomatic.InstanceGUID, mAutomatic.Address, "1", 0, out Result);
                            }
                            else
                            {
                                if (!_ignoreMsgBox){
                                    MessageBox.Show(ml.ml_string(976, "Impossibile inviare il valore di settaggio poichè non esiste un indirizzo associato a questo settaggio!!!"));
                                }
                            }
                            break;

                        case 1:
                            if (mSpeed0 != null)
                            {
                                Globals.BIGSrv3.Write(mSpeed0.InstanceGUID, mSpeed0.Address, "1", 0, out Result);
                            }
                            else
                            {
                                if (!_ignoreMsgBox){
                                    MessageBox.Show(ml.ml_string(976, "Impossibile inviare il valore di settaggio poichè non esiste un indirizzo associato a questo settaggio!!!"));
                                }
                            }
                            break;

                        case 2:
                            if (mSpeed1 != null)
                            {
                                Globals.BIGSrv3.Write(mSpeed1.InstanceGUID, mSpeed1.Address, "1", 0, out Result);
                            }
                            else
                            {
                                if (!_ignoreMsgBox){
                                    MessageBox.Show(ml.ml_string(976, "Impossibile inviare il valore di settaggio poichè non esiste un indirizzo associato a questo settaggio!!!"));
                                }
                            }
                            break;

                        case 3:
                            if (mSpeed2 != null)
                            {
                                Globals.BIGSrv3.Write(mSpeed2.InstanceGUID, mSpeed2.Address, "1", 0, out Result);
                            }
                            else
                            {
                                if (!_ignoreMsgBox){
                                    MessageBox.Show(ml.ml_string(976, "Impossibile inviare il valore di settaggio poichè non esiste un indirizzo associato a questo settaggio!!!"));
                                }
                            }
                            break;

                        case 4:
                            if (mSpeed3 != null)
                            {
                                Globals.BIGSrv3.Write(mSpeed3.InstanceGUID, mSpeed3.Address, "1", 0, out Result);
                            }
                            else
                            {
                                if (!_ignoreMsgBox){
                                    MessageBox.Show(ml.ml_string(976, "Impossibile inviare il valore di settaggio poichè non esiste un indirizzo associato a questo settaggio!!!"));
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Mirrors the checkbox to mManualTemperatureDisable as an integer flag.
        /// </summary>
        private void ckDisableManualTemperature_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    long Result;
                    if (mManualTemperatureDisable != null)
                    {
                        // Convert.ToInt32 turns a checked box into 1 and an unchecked box into 0.
                        Globals.BIGSrv3.Write(mManualTemperatureDisable.InstanceGUID, mManualTemperatureDisable.Address, Convert.ToInt32(ckDisableManualTemperature.Checked), 0, out Result);
                    }
                    else
                    {
                        if (!_ignoreMsgBox){
                            MessageBox.Show(ml.ml_string(976, "Impossibile inviare il valore di settaggio poichè non esiste un indirizzo associato a questo settaggio!!!"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        /// <summary>
        /// Same pattern as the manual-temperature checkbox, but ckDisableManualFancoil writes 1 or
        /// 0 to mManualSpeedDisable.
        /// </summary>
        private void ckDisableManualFancoil_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    long Result;

                    if (mManualSpeedDisable != null)
                    {
                        Globals.BIGSrv3.Write(mManualSpeedDisable.InstanceGUID, mManualSpeedDisable.Address, Convert.ToInt32(ckDisableManualFancoil.Checked), 0, out Result);
                    }
                    else
                    {
                        if (!_ignoreMsgBox){
                            MessageBox.Show(ml.ml_string(976, "Impossibile inviare il valore di settaggio poichè non esiste un indirizzo associato a questo settaggio!!!"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        /// <summary>
        /// Writes 1 when ckDisableFancoil1 is checked and 0 when it is not, to mSpeed1Disable. A
        /// missing address shows message 976 unless _ignoreMsgBox is set.
        /// </summary>
        private void ckDisableFancoil1_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    long Result;

                    if (mSpeed1Disable != null)
                    {
                        Globals.BIGSrv3.Write(mSpeed1Disable.InstanceGUID, mSpeed1Disable.Address, Convert.ToInt32(ckDisableFancoil1.Checked), 0, out Result);
                    }
                    else
                    {
                        if (!_ignoreMsgBox){
                            MessageBox.Show(ml.ml_string(976, "Impossibile inviare il valore di settaggio poichè non esiste un indirizzo associato a questo settaggio!!!"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Writes 1 or 0 from ckDisableFancoil2 to mSpeed2Disable, following the same guard and
        /// missing-address rules as the other speed checkboxes.
        /// </summary>
        private void ckDisableFancoil2_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    long Result;

                    if (mSpeed2Disable != null)
                    {
                        Globals.BIGSrv3.Write(mSpeed2Disable.InstanceGUID, mSpeed2Disable.Address, Convert.ToInt32(ckDisableFancoil2.Checked), 0, out Result);
                    }
                    else
                    {
                        if (!_ignoreMsgBox){
                            MessageBox.Show(ml.ml_string(976, "Impossibile inviare il valore di settaggio poichè non esiste un indirizzo associato a questo settaggio!!!"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Writes 1 or 0 from ckDisableFancoil3 to mSpeed3Disable, following the same guard and
        /// missing-address rules as the other speed checkboxes.
        /// </summary>
        private void ckDisableFancoil3_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    long Result;

                    if (mSpeed3Disable != null)
                    {
                        Globals.BIGSrv3.Write(mSpeed3Disable.InstanceGUID, mSpeed3Disable.Address, Convert.ToInt32(ckDisableFancoil3.Checked), 0, out Result);
                    }
                    else
                    {
                        if (!_ignoreMsgBox){
                            MessageBox.Show(ml.ml_string(976, "Impossibile inviare il valore di settaggio poichè non esiste un indirizzo associato a questo settaggio!!!"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Saves the checkout force-speed choice into the device record instead of writing to a
        /// server address. The master-setpoint option is refused when the device has no default
        /// master function.
        /// </summary>
        private void cboCheckoutForceSpeed_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    // An IDMasterFunctionDefault of 0 means there is no default master. Choosing
                    // eMasterSetpointSpeed in that state is rejected with message 978.
                    if (mThermostatDevice.IDMasterFunctionDefault == 0 && cboCheckoutForceSpeed.SelectedIndex == (int)WelvanorBaseThermostatModule.ForceSpeedDCO.eMasterSetpointSpeed)
                    {
                        MessageBox.Show(ml.ml_string(978, "Il termostato non è associato a nessun Master di Funzioni di Default!!!"));
                        // The selection is moved back to eManualSettingsSpeed so the combo does
                        // not show the refused option.
                        cboCheckoutForceSpeed.SelectedIndex = (int)WelvanorBaseThermostatModule.ForceSpeedDCO.eManualSettingsSpeed;
                    }
                    else
                    {
                        // The enum values are compared with SelectedIndex, so the combo's item
                        // order must match the ForceSpeedDCO numbering for the stored value to
                        // mean the chosen option.
                        mThermostatDevice.CheckoutForceSpeed = cboCheckoutForceSpeed.SelectedIndex;
                        // SaveChanges gets the logged-in user's name and true. A false return is
                        // treated as a conflict with another user's edit.
                        if (!mThermostatDevice.SaveChanges(Globals.CurrentUserLogged.Username, true))
                        {
                            MessageBox.Show(ml.ml_string(979, "Un altro utente ha modificato il dispositivo!!! Verrà effettuato un aggiornamento...."));
                            // On a conflict the device is first reloaded by ID into
                            // mThermostatDevice, and then RefreshDatabaseSettings runs with that
                            // reloaded object.
                            Globals.BigQuery.GetDeviceByID(mThermostatDevice.ID, out mThermostatDevice);
                            RefreshDatabaseSettings();
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Saves the checkout disabling choice. eMasterSetpointDisabling is refused and the
        /// selection is set to ePreserver when IDMasterFunctionDefault is 0.
        /// </summary>
        private void cboCheckoutDisabling_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    // As with force speed, the DisablingDCO values must match the combo's item
                    // indexes, because SelectedIndex is stored directly.
                    if (mThermostatDevice.IDMasterFunctionDefault == 0 && cboCheckoutDisabling.SelectedIndex == (int)WelvanorBaseThermostatModule.DisablingDCO.eMasterSetpointDisabling)
                    {
                        MessageBox.Show(ml.ml_string(978, "Il termostato non è associato a nessun Master di Funzioni di Default!!!"));
                        cboCheckoutDisabling.SelectedIndex = (int)WelvanorBaseThermostatModule.DisablingDCO.ePreserver;
                    }
                    else
                    {
                        mThermostatDevice.CheckoutDisabling = cboCheckoutDisabling.SelectedIndex;
                        if (!mThermostatDevice.SaveChanges(Globals.CurrentUserLogged.Username, true))
                        {
                            MessageBox.Show(ml.ml_string(979, "Un altro utente ha modificato il dispositivo!!! Verrà effettuato un aggiornamento...."));
                            // On a failed save this handler calls RefreshDatabaseSettings without
                            // reloading mThermostatDevice first.
                            RefreshDatabaseSettings();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Stores whether the thermostat can be managed by a master in
        /// mThermostatDevice.MasterManaged and saves at once. It has no default-master check.
        /// </summary>
        private void ckAbleToManageThermostatWithMaster_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    mThermostatDevice.MasterManaged = ckAbleToManageThermostatWithMaster.Checked;
                    // A false result from SaveChanges shows message 979 and refreshes the settings
                    // from mThermostatDevice.
                    if (!mThermostatDevice.SaveChanges(Globals.CurrentUserLogged.Username, true))
                    {
                        MessageBox.Show(ml.ml_string(979, "Un altro utente ha modificato il dispositivo!!! Verrà effettuato un aggiornamento...."));
                        RefreshDatabaseSettings();
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Stores the restore-master-setpoint-on-checkout flag. Turning it on is refused and undone
        /// when no default master is set; turning it off is always saved.
        /// </summary>
        private void ckResetSetpointOnCheckOutMasterDefault_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    // Only a checked box is blocked, so with IDMasterFunctionDefault at 0
                    // unchecking still reaches the save branch.
                    if(mThermostatDevice.IDMasterFunctionDefault == 0 && ckResetSetpointOnCheckOutMasterDefault.Checked)
                    {
                        MessageBox.Show(ml.ml_string(978, "Il termostato non è associato a nessun Master di Funzioni di Default!!!"));
                        ckResetSetpointOnCheckOutMasterDefault.Checked = false;
                    }
                    else
                    {
                        // The checkbox state is copied to CheckoutRestoreMasterSetpoint and saved
                        // right away, with the same conflict handling as the other device-record
                        // handlers.
                        mThermostatDevice.CheckoutRestoreMasterSetpoint = ckResetSetpointOnCheckOutMasterDefault.Checked;
                        if (!mThermostatDevice.SaveChanges(Globals.CurrentUserLogged.Username, true))
                        {
                            MessageBox.Show(ml.ml_string(979, "Un altro utente ha modificato il dispositivo!!! Verrà effettuato un aggiornamento...."));
                            RefreshDatabaseSettings();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
    }
}
