/*
 * Code-behind handlers for the thermostat popup form: they check values typed into or picked on
 * the form, send them to the field through Globals.BIGSrv3.Write, save some flags on
 * mThermostatDevice, and fill every caption with localized text. The handlers share form state set
 * up elsewhere in the class. That state includes AnotherFunctionIsRun, which turns off the change
 * handlers, and _ignoreMsgBox, which hides the warning shown when no address is tied to a setting.
 * It also includes the objects that carry the write targets and the flag
 * currentSeasonSettings_Heating, which RefreshSetpoint reads. All handlers except Dispose catch
 * every exception and send it to Globals.BigLogger when that logger exists.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using Melveto.WCS.Package;
using System.Xml.Serialization;

namespace Melveto.WCS.Package
{
    public partial class ThermostatPopup : DevExpress.XtraBars.Ribbon.RibbonForm
        {


        #region Componenti e del Designer


        #endregion

        /// <summary>
        /// Runs when focus leaves the proportional fancoil max speed box. The text must parse as an
        /// int in the inclusive range 0 to 100. Only then is it written to the address held by
        /// mProportional, at low priority and as a plain write. Any other input shows "invalid
        /// value", empties the box and puts focus back in it.
        /// </summary>
        private void txtProporzionaMaxSpeed_Leave(object sender, EventArgs e)
        {
            try
            {
                long res;
                int vMustBeInt;
                if (int.TryParse(txtProporzionaMaxSpeed.Text, out vMustBeInt))
                {
                    // The box is rewritten with the parsed number, so the string sent by Write is
                    // always in canonical form. For example, "+07" parses as 7 and is sent as "7".
                    txtProporzionaMaxSpeed.Text = vMustBeInt.ToString();
                    // Both bounds are included: 0 and 100 are accepted, while -1 and 101 go to the
                    // "invalid value" branch.
                    if (vMustBeInt >= 0 && vMustBeInt <= 100)
                    {
                        // A null mProportional means there is no field address to write to. The
                        // box is emptied even when _ignoreMsgBox suppresses the message.
                        if (mProportional != null)
                            Globals.BIGSrv3.Write(mProportional.InstanceGUID, mProportional.Address, txtProporzionaMaxSpeed.Text, 0, out res, "", "", "",
                                                    false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
                        else
                        {
                            if (!_ignoreMsgBox)   
                                MessageBox.Show(MultiLang.ml.ml_string(976, "Impossibile inviare il valore di settaggio poichè non esiste un indirizzo associato a questo settaggio!!!"));
                            txtProporzionaMaxSpeed.Text = string.Empty;
                        }
                    }
                    else
                    {
                        // The out-of-range message ignores _ignoreMsgBox and is always shown,
                        // unlike the missing-address warning above.
                        MessageBox.Show(MultiLang.ml.ml_string(943, "Valore non Valido!!!"));
                        txtProporzionaMaxSpeed.Text = string.Empty;
                        txtProporzionaMaxSpeed.Focus();
                    }
                }
                else
                {
                    // Text that is not an int, such as "abc", "12.5" or an empty box, is handled
                    // the same way as an out-of-range number.
                    MessageBox.Show(MultiLang.ml.ml_string(943, "Valore non Valido!!!"));
                    txtProporzionaMaxSpeed.Text = string.Empty;
                    txtProporzionaMaxSpeed.Focus();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown. If BigLogger is null, they are dropped
                // without a trace.
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Switches which season's settings the settings group shows. In neutral-zone mode the
        /// caption always reads "neutral zone" and the season flag is left as it is.
        /// </summary>
        private void btnChangeSeasonSettings_Click(object sender, EventArgs e)
        {
            try
            {
                if (neutralZone)
                    nvgSettings.Caption = MultiLang.ml.ml_string(975, "Impostazioni [") + MultiLang.ml.ml_string(1510, "zona neutra") + "]";
                else
                {
                    // The flag is flipped and the caption names the season that is now active. For
                    // example, with currentSeasonSettings_Heating true, the caption becomes the
                    // summer text and the flag becomes false. A second click gives the winter text
                    // and true.
                    if (currentSeasonSettings_Heating)
                    {
                        nvgSettings.Caption = MultiLang.ml.ml_string(975, "Impostazioni [") + ConstantsTranslatable.ThermostatSeasonSummer + "]";
                        currentSeasonSettings_Heating = false;
                    }
                    else
                    {
                        nvgSettings.Caption = MultiLang.ml.ml_string(975, "Impostazioni [") + ConstantsTranslatable.ThermostatSeasonWinter + "]";
                        currentSeasonSettings_Heating = true;
                    }
                }
                // Called after the flag is updated in every branch, so RefreshSetpoint sees the
                // season that was just chosen.
                RefreshSetpoint();    
            }
            catch (Exception ex)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Reapplies every localized caption. Each ml_string call passes a numeric text id and a
        /// fallback text. ThermostatPopup_Disposed removes this method from
        /// MLRuntime.LanguageChanged.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
            try
            {
                this.Text = MultiLang.ml.ml_string(468, "Termostato");


                btnChangeSeasonSettings.Text = MultiLang.ml.ml_string(444, "Cambia Modalità Stagionale Visualizzata");
                btnEsc.Text = MultiLang.ml.ml_string(37, "Esci");

                // Items are replaced by position, so each combo box must already hold at least as
                // many items as are indexed here. A missing item throws, and the catch block then
                // stops every assignment that follows.
                cboCheckoutDisabling.Properties.Items[0] = MultiLang.ml.ml_string(475, "Nessuna azione");
                cboCheckoutDisabling.Properties.Items[1] = MultiLang.ml.ml_string(478, "Annulla disabilitazioni al checkout");
                cboCheckoutDisabling.Properties.Items[2] = MultiLang.ml.ml_string(477, "Ripristina valori di default secondo master");

                cboCheckoutForceSpeed.Properties.Items[0] = MultiLang.ml.ml_string(475, "Nessuna azione");
                cboCheckoutForceSpeed.Properties.Items[1] = MultiLang.ml.ml_string(476, "Annulla forzature al checkout");
                cboCheckoutForceSpeed.Properties.Items[2] = MultiLang.ml.ml_string(477, "Ripristina valori di default secondo master");

                // Index 0 is cooling and index 1 is heating. Only the item text changes, so the
                // selected index keeps its meaning after a language change.
                cboSummerWinter.Properties.Items[0] = MultiLang.ml.ml_string(469, "CONDIZIONAMENTO");
                cboSummerWinter.Properties.Items[1] = MultiLang.ml.ml_string(470, "RISCALDAMENTO");

                // The four thermostat modes sit at fixed positions: Comfort 0, Standby 1, Economy
                // 2, OFF/Protection 3.
                cboThermostatMode.Properties.Items[0] = MultiLang.ml.ml_string(471, "Comfort");
                cboThermostatMode.Properties.Items[1] = MultiLang.ml.ml_string(472, "Standby");
                cboThermostatMode.Properties.Items[2] = MultiLang.ml.ml_string(473, "Economy");
                cboThermostatMode.Properties.Items[3] = MultiLang.ml.ml_string(474, "OFF / Protection");

                ckAbleToManageThermostatWithMaster.Properties.Caption = MultiLang.ml.ml_string(462, "Abilita gestione termostato tramite master associati");
                // Each checkbox gets the same string in both Properties.Caption and Text.
                ckAbleToManageThermostatWithMaster.Text = MultiLang.ml.ml_string(462, "Abilita gestione termostato tramite master associati");

                ckDisableFancoil1.Properties.Caption = MultiLang.ml.ml_string(458, "Disabilita velocità fancoil 1");
                ckDisableFancoil1.Text = MultiLang.ml.ml_string(458, "Disabilita velocità fancoil 1");

                ckDisableFancoil2.Properties.Caption = MultiLang.ml.ml_string(457, "Disabilita velocità fancoil 2");
                ckDisableFancoil2.Text = MultiLang.ml.ml_string(457, "Disabilita velocità fancoil 2");

                ckDisableFancoil3.Properties.Caption = MultiLang.ml.ml_string(456, "Disabilita velocità fancoil 3");
                ckDisableFancoil3.Text = MultiLang.ml.ml_string(456, "Disabilita velocità fancoil 3");

                ckDisableManualFancoil.Properties.Caption = MultiLang.ml.ml_string(454, "Disabilita regolazione velocità fancoil");
                ckDisableManualFancoil.Text = MultiLang.ml.ml_string(454, "Disabilita regolazione velocità fancoil");

                ckDisableManualTemperature.Properties.Caption = MultiLang.ml.ml_string(455, "Disabilita regolazione temperatura");
                ckDisableManualTemperature.Text = MultiLang.ml.ml_string(455, "Disabilita regolazione temperatura");

                ckResetModeOnCheckOutMasterDefault.Properties.Caption = MultiLang.ml.ml_string(1320, "Ripristino modalità termostato da master associato al checkout");
                ckResetModeOnCheckOutMasterDefault.Text = MultiLang.ml.ml_string(1320, "Ripristino modalità termostato da master associato al checkout");

                ckResetSetpointOnCheckOutMasterDefault.Properties.Caption = MultiLang.ml.ml_string(463, "Ripristino impostazioni setpoint di default al checkout");
                ckResetSetpointOnCheckOutMasterDefault.Text = MultiLang.ml.ml_string(463, "Ripristino impostazioni setpoint di default al checkout");

                labelControl1.Text = MultiLang.ml.ml_string(447, "Setpoint Protection");

                labelControl10.Text = MultiLang.ml.ml_string(1503, "Differenziale zona neutra Economy");

                labelControl11.Text = MultiLang.ml.ml_string(447, "Setpoint Protection");

                labelControl12.Text = MultiLang.ml.ml_string(448, "Setpoint Economy");

                labelControl13.Text = MultiLang.ml.ml_string(449, "Setpoint Standby");

                labelControl14.Text = MultiLang.ml.ml_string(450, "Setpoint Comfort");

                labelControl15.Text = MultiLang.ml.ml_string(446, "Modalità di funzionamento");

                labelControl16.Text = MultiLang.ml.ml_string(445, "Modalità stagionale di funzionamento");

                labelControl18.Text = MultiLang.ml.ml_string(461, "Valori di Default");

                labelControl19.Text = MultiLang.ml.ml_string(445, "Modalità stagionale di funzionamento");

                labelControl2.Text = MultiLang.ml.ml_string(448, "Setpoint Economy");

                labelControl20.Text = MultiLang.ml.ml_string(446, "Modalità di funzionamento");

                labelControl21.Text = MultiLang.ml.ml_string(447, "Setpoint Protection");

                labelControl22.Text = MultiLang.ml.ml_string(448, "Setpoint Economy");

                labelControl24.Text = MultiLang.ml.ml_string(1505, "Differenziale zona neutra Comfort");

                labelControl25.Text = MultiLang.ml.ml_string(449, "Setpoint Standby");

                labelControl26.Text = MultiLang.ml.ml_string(450, "Setpoint Comfort");

                labelControl27.Text = MultiLang.ml.ml_string(1504, "Differenziale zona neutra Standby");

                labelControl28.Text = MultiLang.ml.ml_string(1505, "Differenziale zona neutra Comfort");

                labelControl29.Text = MultiLang.ml.ml_string(453, "Annullamento Disabilitazioni");

                labelControl3.Text = MultiLang.ml.ml_string(443, "Temperatura misurata");

                labelControl30.Text = MultiLang.ml.ml_string(451, "Annullamento Forzature");

                labelControl31.Text = MultiLang.ml.ml_string(438, "Offset utente");

                labelControl32.Text = MultiLang.ml.ml_string(450, "Setpoint Comfort");

                labelControl33.Text = MultiLang.ml.ml_string(437, "Modalità Stagionale attuale");

                labelControl34.Text = MultiLang.ml.ml_string(459, "Condizionamento");

                labelControl35.Text = MultiLang.ml.ml_string(460, "Riscaldamento");

                labelControl36.Text = MultiLang.ml.ml_string(447, "Setpoint Protection");

                labelControl37.Text = MultiLang.ml.ml_string(448, "Setpoint Economy");

                labelControl39.Text = MultiLang.ml.ml_string(1504, "Differenziale zona neutra Standby");

                labelControl4.Text = MultiLang.ml.ml_string(442, "Setpoint attuale");

                labelControl40.Text = MultiLang.ml.ml_string(449, "Setpoint Standby");

                labelControl41.Text = MultiLang.ml.ml_string(450, "Setpoint Comfort");

                labelControl43.Text = MultiLang.ml.ml_string(449, "Setpoint Standby");

                labelControl45.Text = MultiLang.ml.ml_string(1503, "Differenziale zona neutra Economy");

                labelControl47.Text = MultiLang.ml.ml_string(448, "Setpoint Economy");

                labelControl49.Text = MultiLang.ml.ml_string(1502, "Differenziale zona neutra Protection");

                labelControl5.Text = MultiLang.ml.ml_string(440, "Velocità Fancoil attuale");

                labelControl51.Text = MultiLang.ml.ml_string(447, "Setpoint Protection");

                labelControl6.Text = MultiLang.ml.ml_string(441, "Funzionamento attuale");

                labelControl7.Text = MultiLang.ml.ml_string(449, "Setpoint Standby");

                labelControl8.Text = MultiLang.ml.ml_string(450, "Setpoint Comfort");

                labelControl9.Text = MultiLang.ml.ml_string(1502, "Differenziale zona neutra Protection");

                lblHumidity.Text = MultiLang.ml.ml_string(1409, "Umidità");

                // All the temperature unit labels use the same text id, 439.
                lblUnit24.Text = MultiLang.ml.ml_string(439, "°C");

                lblUnit25.Text = MultiLang.ml.ml_string(439, "°C");

                lblUnit26.Text = MultiLang.ml.ml_string(439, "°C");

                lblUnit27.Text = MultiLang.ml.ml_string(439, "°C");

                lblUnit28.Text = MultiLang.ml.ml_string(439, "°C");

                lblUnit29.Text = MultiLang.ml.ml_string(439, "°C");

                lblUnit30.Text = MultiLang.ml.ml_string(439, "°C");

                lblUnit31.Text = MultiLang.ml.ml_string(439, "°C");

                nvgDisable.Caption = MultiLang.ml.ml_string(466, "Disabilitazioni");

                nvgFancoil.Caption = MultiLang.ml.ml_string(465, "Gestione avanzata velocità fancoil");

                nvgRestoreDefaut.Caption = MultiLang.ml.ml_string(467, "Ripristino default");

                nvgState.Caption = MultiLang.ml.ml_string(436, "Stato");
                
                // The proportional group has only two choices, automatic or forced maximum speed.
                // In the three-speed group, index 0 is automatic and indices 1 to 4 force speeds 0
                // to 3.
                rdgProportionalFancoil.Properties.Items[0].Description = MultiLang.ml.ml_string(544, "Gestione automatica velocità fancoil");
                rdgProportionalFancoil.Properties.Items[1].Description = MultiLang.ml.ml_string(549, "Forzatura velocità massima fancoil proporzionale");
                rdgThreeSpeedFancoil.Properties.Items[0].Description = MultiLang.ml.ml_string(544, "Gestione automatica velocità fancoil");
                rdgThreeSpeedFancoil.Properties.Items[1].Description = MultiLang.ml.ml_string(547, "Forza velocità fancoil 0");
                rdgThreeSpeedFancoil.Properties.Items[2].Description = MultiLang.ml.ml_string(548, "Forza velocità fancoil 1");
                rdgThreeSpeedFancoil.Properties.Items[3].Description = MultiLang.ml.ml_string(546, "Forza velocità fancoil 2");
                rdgThreeSpeedFancoil.Properties.Items[4].Description = MultiLang.ml.ml_string(545, "Forza velocità fancoil 3");

                // Index 0 enables mid-season and index 1 disables it.
                // rdgMidSeason_SelectedIndexChanged relies on this order.
                rdgMidSeason.Properties.Items[0].Description = MultiLang.ml.ml_string(10362, "Abilita mezza stagione");
                rdgMidSeason.Properties.Items[1].Description = MultiLang.ml.ml_string(10363, "Disabilita mezza stagione");
                
            }
            catch (Exception ex)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Removes ml_UpdateControls from the language-change event when the form goes away.
        /// Otherwise the event source would keep a reference to the form and could later update
        /// controls that have been disposed.
        /// </summary>
        public void ThermostatPopup_Disposed(object sender, EventArgs e)
        {
            try
            {
                MLRuntime.MLRuntime.LanguageChanged -= ml_UpdateControls;
            }
            catch (Exception ex)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(ex);
            }
        }
        
        /// <summary>
        /// Saves whether the thermostat mode is restored from the associated master at checkout.
        /// While AnotherFunctionIsRun is true, changes to the checkbox are ignored and nothing is
        /// saved.
        /// </summary>
        private void ckResetModeOnCheckOutMasterDefault_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    // Turning the option on needs a default master function id other than 0, but
                    // turning it off is always allowed. For example, with id 0 a check shows the
                    // message and sets Checked to false. That raises this handler again, which now
                    // takes the else branch and saves false.
                    if (mThermostatDevice.IDMasterFunctionDefault == 0 && ckResetModeOnCheckOutMasterDefault.Checked)
                    {
                        MessageBox.Show(MultiLang.ml.ml_string(978, "Il termostato non è associato a nessun Master di Funzioni di Default!!!"));
                        ckResetModeOnCheckOutMasterDefault.Checked = false;
                    }
                    else
                    {
                        mThermostatDevice.CheckoutRestoreMasterMode = ckResetModeOnCheckOutMasterDefault.Checked;
                        // SaveChanges gets the logged-in username and true. A false result means
                        // the device record was changed by another user. The form then reloads the
                        // database settings instead of keeping its local view.
                        if (!mThermostatDevice.SaveChanges(Globals.CurrentUserLogged.Username, true))
                        {
                            MessageBox.Show(MultiLang.ml.ml_string(979, "Un altro utente ha modificato il dispositivo!!! Verrà effettuato un aggiornamento...."));
                            RefreshDatabaseSettings();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Writes the mid-season choice to the address held by mMidSeasonCommand. Index 0 sends
        /// "1", and every other index, including -1 when nothing is selected, sends "0". This is
        /// skipped while AnotherFunctionIsRun is true.
        /// </summary>
        private void rdgMidSeason_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    if (mMidSeasonCommand != null)
                    {
                        long res;
                        if (rdgMidSeason.SelectedIndex == 0)
                            Globals.BIGSrv3.Write(mMidSeasonCommand.InstanceGUID, mMidSeasonCommand.Address, "1", 0, out res, "", "", "",
                                                    false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
                        else
                            Globals.BIGSrv3.Write(mMidSeasonCommand.InstanceGUID, mMidSeasonCommand.Address, "0", 0, out res, "", "", "",
                                                   false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
                    }
                    else
                    {
                        // With no command address, nothing is sent and the radio selection stays
                        // as the user left it. The warning appears only when _ignoreMsgBox is
                        // false.
                        if (!_ignoreMsgBox)    
                            MessageBox.Show(MultiLang.ml.ml_string(976, "Impossibile inviare il valore di settaggio poichè non esiste un indirizzo associato a questo settaggio!!!"));
                    }
                }
            }
            catch (Exception ex)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Disposes the components container before passing the call to the base form. Unlike the
        /// handlers above, this method has no catch block.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
