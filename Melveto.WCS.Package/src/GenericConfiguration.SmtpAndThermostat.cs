using System;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using BIG.Static;
using System.IO.Ports;
#if (DEBUG)
#else
using Greatis.FormDesigner;
#endif

namespace Melveto.WCS.Package
{
	public partial class GenericConfiguration : RibbonForm
	{
		private void btnSMTPTest_Click(object sender, EventArgs e)
		{
			if (this.txtSMTPServer.Text.Length > 0 && this.txtSMTPPort.Text.Length > 0 && this.txtSMTPTestMail.Text.Length > 0 && this.txtSMTPMail.Text.Length > 0 && (this.chkSMTPAnonymous.Checked || (this.txtSMTPUser.Text.Length > 0 && this.txtSMTPPassword.Text.Length > 0)))
			{
				Globals.frmMessageWaiting.DisplayFormShow(MultiLang.ml.ml_string(1469, "Invio mail"), MultiLang.ml.ml_string(1470, "Invio mail di prova in corso..."));
				base.Enabled = false;
				string Risposta = "";
				CheckInOut formAlert;
				try
				{
					if (BIG.Static.Mail.SendMail(this.txtSMTPServer.Text, Convert.ToInt32(this.txtSMTPPort.Text), this.txtSMTPUser.Text, this.txtSMTPPassword.Text, this.txtSMTPName.Text, this.txtSMTPMail.Text, this.txtSMTPTestMail.Text, "Test Melveto WCS", "Test Melveto WCS", System.Net.Mail.MailPriority.Low, out Risposta, this.chkSMTPSSL.Checked, false))
					{
						formAlert = new CheckInOut(CheckInOutDefaultFormType.MailSent, "");
					}
					else
					{
						formAlert = new CheckInOut(CheckInOutDefaultFormType.ErrorSendMail, Risposta);
					}
				}
				catch (Exception generateError)
				{
					Globals.BigLogger.Log(99, GetType().Name, "btnSMTPTest_Click", generateError.Message);
					formAlert = new CheckInOut(CheckInOutDefaultFormType.ErrorSendMail, generateError.Message);
				}
				finally
				{
					MainForm.WCSMainForm.CloseFormWaiting();
					base.Enabled = true;
				}
				formAlert.ShowDialog();
				formAlert.Close();
				formAlert.Dispose();
				formAlert = null;
				MainForm.WCSMainForm.CloseFormWaiting();
			}
		}

		private void txtFalconGatewayPort_Leave(object sender, EventArgs e)
		{
			try
			{
				int aux = 0;
				if (!int.TryParse(this.txtFalconGatewayPort.Text, out aux))
				{
					MessageBox.Show(MultiLang.ml.ml_string(1492, "Porta del KNX Falcon Gateway non corretta."));
					this.txtFalconGatewayPort.Text = this.txtFalconGatewayPort.Tag.ToString();
					this.txtFalconGatewayPort.Focus();
				}
			}
			catch (Exception generateError)
			{
				Globals.BigLogger.Log(99, GetType().Name, "txtFalconGatewayPort_Leave", generateError.Message);
			}
		}

		private void spinData1_1_EditValueChanged(object sender, EventArgs e)
		{
			if (!AnotherFunctionIsRun)
			{
				spinData1_2.Value = spinData1_1.Value + 1;
				spinData1_3.Value = spinData1_1.Value + 2;
				spinData1_4.Value = spinData1_1.Value + 3;
				if (spinData1_1.Value == spinData2_1.Value)
				{
					AnotherFunctionIsRun = true;
					if (spinData1_1.Value < spinData1_1.Properties.MaxValue)
					{
						spinData2_1.Value = spinData1_1.Value + 4;
					}
					else
					{
						spinData2_1.Value = spinData1_1.Value - 4;
					}
					spinData2_2.Value = spinData2_1.Value + 1;
					spinData2_3.Value = spinData2_1.Value + 2;
					spinData2_4.Value = spinData2_1.Value + 3;
					AnotherFunctionIsRun = false;
				}
			}
		}

		private void spinData2_1_EditValueChanged(object sender, EventArgs e)
		{
			if (!AnotherFunctionIsRun)
			{
				spinData2_2.Value = spinData2_1.Value + 1;
				spinData2_3.Value = spinData2_1.Value + 2;
				spinData2_4.Value = spinData2_1.Value + 3;
				if (spinData1_1.Value == spinData2_1.Value)
				{
					AnotherFunctionIsRun = true;
					if (spinData1_1.Value < spinData1_1.Properties.MaxValue)
					{
						spinData2_1.Value = spinData1_1.Value + 4;
					}
					else
					{
						spinData2_1.Value = spinData1_1.Value - 4;
					}
					spinData2_2.Value = spinData2_1.Value + 1;
					spinData2_3.Value = spinData2_1.Value + 2;
					spinData2_4.Value = spinData2_1.Value + 3;
					AnotherFunctionIsRun = false;
				}
			}
		}

		private void chkSetVerticalScrollOnPlanner_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				if (!AnotherFunctionIsRun)
				{
					Globals.EnabledVerticalScrollOnPlanner = chkSetVerticalScrollOnPlanner.Checked;
					BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[1]
					{
						"ID_USER"
					}, new string[1]
					{
						Globals.CurrentUserLogged.ID.ToString()
					}, "NAME", Globals.Settings_EnabledVerticalScrollOnPlanner, "VALUE", Globals.EnabledVerticalScrollOnPlanner.ToString());
					MainForm.WCSMainForm.UpdateEnableVerticalScroll();
				}
			}
			catch (Exception generateError)
			{
				Globals.BigLogger.Log(99, GetType().Name, "chkSetVerticalScrollOnPlanner_CheckedChanged", generateError.Message);
				if (Globals.DEBUG)
				{
					MessageBox.Show(generateError.Message);
				}
			}
		}

		private void cboCountry_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				if (!AnotherFunctionIsRun)
				{
					BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CountryCode", "VALUE", IndexToCountryCode(cboCountry.SelectedIndex));
				}
			}
			catch (Exception generateError)
			{
				Globals.BigLogger.Log(99, GetType().Name, "cboCountry_SelectedIndexChanged", generateError.Message);
				if (Globals.DEBUG)
				{
					MessageBox.Show(generateError.Message);
				}
			}
		}

		private void chkUseThermostatBoxSemplified_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				if (!AnotherFunctionIsRun)
				{
					BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "UseWidgetSemplified", "VALUE", chkUseThermostatBoxSemplified.Checked.ToString());
					if (chkUseThermostatBoxSemplified.Checked)
					{
						Globals.BigQuery.ExecuteNonQueryRequest("UPDATE [WCS_THERMOSTAT_STATEBOX] SET SEMPLIFIED = " + BIG.Static.Conversion.GetBitFromBoolean(chkUseThermostatBoxSemplified.Checked) + ", WIDTH = " + 380 + ", HEIGHT = " + 420, 30);
					}
					else
					{
						Globals.BigQuery.ExecuteNonQueryRequest("UPDATE [WCS_THERMOSTAT_STATEBOX] SET SEMPLIFIED = " + BIG.Static.Conversion.GetBitFromBoolean(chkUseThermostatBoxSemplified.Checked) + ",WIDTH = " + 150 + ", HEIGHT = " + 75, 30);
					}
					NeedToReloadCustomInterface = true;
				}
			}
			catch (Exception generateError)
			{
				Globals.BigLogger.Log(99, GetType().Name, "chkUseThermostatBoxSemplified_CheckedChanged", generateError.Message);
				if (Globals.DEBUG)
				{
					MessageBox.Show(generateError.Message);
				}
			}
		}

		private void cmblThermostatSemplifiedModeON_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				if (!AnotherFunctionIsRun)
				{
					switch (cmbThermostatSemplifiedModeON.Text.ToUpper())
					{
					case "COMFORT":
						BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "WidgetSemplifiedOnCommand", "VALUE", "1");
						Globals.BigQuery.ExecuteNonQueryRequest("UPDATE [WCS_THERMOSTAT_STATEBOX] SET ON_COMMAND = 1", 30);
						break;
					case "STANDBY":
						BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "WidgetSemplifiedOnCommand", "VALUE", "2");
						Globals.BigQuery.ExecuteNonQueryRequest("UPDATE [WCS_THERMOSTAT_STATEBOX] SET ON_COMMAND = 2", 30);
						break;
					case "ECONOMY":
						BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "WidgetSemplifiedOnCommand", "VALUE", "3");
						Globals.BigQuery.ExecuteNonQueryRequest("UPDATE [WCS_THERMOSTAT_STATEBOX] SET ON_COMMAND = 3", 30);
						break;
					}
					NeedToReloadCustomInterface = true;
				}
			}
			catch (Exception generateError)
			{
				Globals.BigLogger?.LogException(generateError, null);
			}
		}

		private void cmbThermostatSemplifiedModeOFF_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				if (!AnotherFunctionIsRun)
				{
					switch (cmbThermostatSemplifiedModeOFF.Text.ToUpper())
					{
					case "OFF/PROTECTION":
						BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "WidgetSemplifiedOffCommand", "VALUE", "4");
						Globals.BigQuery.ExecuteNonQueryRequest("UPDATE [WCS_THERMOSTAT_STATEBOX] SET OFF_COMMAND = 4", 30);
						break;
					case "STANDBY":
						BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "WidgetSemplifiedOffCommand", "VALUE", "2");
						Globals.BigQuery.ExecuteNonQueryRequest("UPDATE [WCS_THERMOSTAT_STATEBOX] SET OFF_COMMAND = 2", 30);
						break;
					case "ECONOMY":
						BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "WidgetSemplifiedOffCommand", "VALUE", "3");
						Globals.BigQuery.ExecuteNonQueryRequest("UPDATE [WCS_THERMOSTAT_STATEBOX] SET OFF_COMMAND = 3", 30);
						break;
					}
					NeedToReloadCustomInterface = true;
				}
			}
			catch (Exception generateError)
			{
				Globals.BigLogger.Log(99, GetType().Name, "cmbThermostatSemplifiedModeOFF_SelectedIndexChanged", generateError.Message);
				if (Globals.DEBUG)
				{
					MessageBox.Show(generateError.Message);
				}
			}
		}

		private void CheckKeyTextBoxValue(TextEdit KeyTextEditor)
		{
			try
			{
				string mensaggio = "";
				switch (KeyTextEditor.Name)
				{
				case "txtUpperKeyA":
					mensaggio = MultiLang.ml.ml_string(1089, "Valore dell'Upper Key A NON VALIDO!!!");
					break;
				case "txtMidKeyA":
					mensaggio = MultiLang.ml.ml_string(1088, "Valore del Mid Key A NON VALIDO!!!");
					break;
				case "txtLowerKeyA":
					mensaggio = MultiLang.ml.ml_string(1087, "Valore del Lower Key A NON VALIDO!!!");
					break;
				}
				int aux = 0;
				if (int.TryParse(KeyTextEditor.Text, out aux))
				{
					if (aux < 0)
					{
						MessageBox.Show(mensaggio);
						KeyTextEditor.Text = "0";
						KeyTextEditor.Focus();
					}
				}
				else
				{
					MessageBox.Show(mensaggio);
					KeyTextEditor.Text = "0";
					KeyTextEditor.Focus();
				}
			}
			catch (Exception generateError)
			{
				Globals.BigLogger.Log(99, GetType().Name, "CheckKeyTextBoxValue", generateError.Message);
				if (Globals.DEBUG)
				{
					MessageBox.Show(generateError.Message);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
