// Members of MasterValuePopup that its constructor and designer wire and no piece holds,
// written from those uses and in the pattern of the pieces beside them:
//  - the summer standby / economy / protection setpoint boxes, saved as the summer comfort box
//    (MasterValuePopup.DefaultsAndExecute) saves its value, under MelvetoWCS.DefaultSetpoint*Summer;
//  - the mid-season radio group, stored under MelvetoWCS.DefaultMidSeason as MasterValuePopup_Load
//    reads it back (item 1 = "0", item 0 = "1");
//  - ml_UpdateControls / MasterValuePopup_Disposed as ThermostatPopup has them: the controls this form
//    shares with ThermostatPopup get the same strings; the others keep the designer's texts.
using System;
using System.Globalization;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Static;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public partial class MasterValuePopup
    {
        private void txtSetpointStandbySummerMaster_Leave(object sender, EventArgs e)
        {
            SaveSetpointDefault(txtSetpointStandbySummerMaster, MelvetoWCS.DefaultSetpointStandbySummer, "txtSetpointStandbySummerMaster_Leave");
        }

        private void txtSetpointEconomySummerMaster_Leave(object sender, EventArgs e)
        {
            SaveSetpointDefault(txtSetpointEconomySummerMaster, MelvetoWCS.DefaultSetpointEconomySummer, "txtSetpointEconomySummerMaster_Leave");
        }

        private void txtSetpointProtectionSummerMaster_Leave(object sender, EventArgs e)
        {
            SaveSetpointDefault(txtSetpointProtectionSummerMaster, MelvetoWCS.DefaultSetpointProtectionSummer, "txtSetpointProtectionSummerMaster_Leave");
        }

        private void SaveSetpointDefault(TextEdit box, string defaultName, string handlerName)
        {
            try
            {
                double dValue;
                if (double.TryParse(box.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out dValue))
                {
                    string value;
                    if (Unit == Globals.CelsiusUnit)
                        value = box.Text.Replace(',', '.');
                    else
                        value = Globals.GetTemperatureFormatted(BIG.Static.BIG.GetCelsiusTemperature(dValue)).Replace(',', '.');
                    SaveDefault(defaultName, value);
                    box.Text = Globals.GetTemperatureFormatted(dValue);
                }
                else
                {
                    MessageBox.Show(MultiLang.ml.ml_string(943, "Valore non Valido!!!"));
                    box.Text = string.Empty;
                    box.Focus();
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, handlerName, ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        private void rdgMidSeason_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                    SaveDefault(MelvetoWCS.DefaultMidSeason, rdgMidSeasonMaster.SelectedIndex == 1 ? "0" : "1");
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "rdgMidSeason_SelectedIndexChanged", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        private void SaveDefault(string defaultName, string value)
        {
            int index = MasterDefaultValue.FindIndex(def => def.Name == defaultName);
            if (index > -1)
            {
                MasterDefaultValue[index].DefaultValue = value;
                MasterDefaultValue[index].SaveChanges(Globals.CurrentUserLogged.Username);
            }
            else
            {
                BIGMasterFunctionDefaultDB newDefault = new BIGMasterFunctionDefaultDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                newDefault.Name = defaultName;
                newDefault.DefaultValue = value;
                newDefault.IDMasterFunction = mMasterFunction.ID;
                newDefault.SaveChanges(Globals.CurrentUserLogged.Username);
                MasterDefaultValue.Add(newDefault);
            }
        }

        private void ml_UpdateControls()
        {
            try
            {
                cboCheckoutDisabling.Properties.Items[0] = MultiLang.ml.ml_string(475, "Nessuna azione");
                cboCheckoutDisabling.Properties.Items[1] = MultiLang.ml.ml_string(478, "Annulla disabilitazioni al checkout");
                cboCheckoutDisabling.Properties.Items[2] = MultiLang.ml.ml_string(477, "Ripristina valori di default secondo master");

                cboCheckoutForceSpeed.Properties.Items[0] = MultiLang.ml.ml_string(475, "Nessuna azione");
                cboCheckoutForceSpeed.Properties.Items[1] = MultiLang.ml.ml_string(476, "Annulla forzature al checkout");
                cboCheckoutForceSpeed.Properties.Items[2] = MultiLang.ml.ml_string(477, "Ripristina valori di default secondo master");

                cboSummerWinter.Properties.Items[0] = MultiLang.ml.ml_string(469, "CONDIZIONAMENTO");
                cboSummerWinter.Properties.Items[1] = MultiLang.ml.ml_string(470, "RISCALDAMENTO");

                cboThermostatMode.Properties.Items[0] = MultiLang.ml.ml_string(471, "Comfort");
                cboThermostatMode.Properties.Items[1] = MultiLang.ml.ml_string(472, "Standby");
                cboThermostatMode.Properties.Items[2] = MultiLang.ml.ml_string(473, "Economy");
                cboThermostatMode.Properties.Items[3] = MultiLang.ml.ml_string(474, "OFF / Protection");

                ckDisableFancoil1.Properties.Caption = MultiLang.ml.ml_string(458, "Disabilita velocità fancoil 1");
                ckDisableFancoil2.Properties.Caption = MultiLang.ml.ml_string(457, "Disabilita velocità fancoil 2");
                ckDisableFancoil3.Properties.Caption = MultiLang.ml.ml_string(456, "Disabilita velocità fancoil 3");
                ckDisableManualFancoil.Properties.Caption = MultiLang.ml.ml_string(454, "Disabilita regolazione velocità fancoil");
                ckDisableManualTemperature.Properties.Caption = MultiLang.ml.ml_string(455, "Disabilita regolazione temperatura");
            }
            catch (Exception ex)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(ex);
            }
        }

        public void MasterValuePopup_Disposed(object sender, EventArgs e)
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
    }
}
