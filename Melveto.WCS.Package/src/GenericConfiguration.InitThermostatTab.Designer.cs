namespace Melveto.WCS.Package
{
    public partial class GenericConfiguration : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        private void InitializeComponentPart5()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenericConfiguration));

            // 
            // txtSMTPUser.Properties (Appearance)
            // 
            this.txtSMTPUser.Properties.Appearance.Options.UseFont = true;
            this.txtSMTPUser.Properties.Appearance.Options.UseForeColor = true;

            // 
            // txtSMTPUser
            // 
            this.txtSMTPUser.Leave += (sender, e) => { txtSMTPUser_Leave(sender, e); };

            // 
            // lblSMTPUser.Appearance
            // 
            this.lblSMTPUser.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblSMTPUser.Appearance.Font")));
            this.lblSMTPUser.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)((byte)(0))), ((int)((byte)(18))), ((int)((byte)(96))));
            this.lblSMTPUser.Appearance.Options.UseFont = true;
            this.lblSMTPUser.Appearance.Options.UseForeColor = true;

            // 
            // lblSMTPUser
            // 
            resources.ApplyResources(this.lblSMTPUser, "lblSMTPUser");
            this.lblSMTPUser.Name = "lblSMTPUser";

            // 
            // chkSMTPAnonymous
            // 
            resources.ApplyResources(this.chkSMTPAnonymous, "chkSMTPAnonymous");
            this.chkSMTPAnonymous.MenuManager = this.ribbon;
            this.chkSMTPAnonymous.Name = "chkSMTPAnonymous";

            // 
            // chkSMTPAnonymous.Properties (Appearance + Caption)
            // 
            this.chkSMTPAnonymous.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("chkSMTPAnonymous.Properties.Appearance.Font")));
            this.chkSMTPAnonymous.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)((byte)(0))), ((int)((byte)(18))), ((int)((byte)(96))));
            this.chkSMTPAnonymous.Properties.Appearance.Options.UseFont = true;
            this.chkSMTPAnonymous.Properties.Appearance.Options.UseForeColor = true;
            this.chkSMTPAnonymous.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("chkSMTPAnonymous.Properties.AppearanceDisabled.Font")));
            this.chkSMTPAnonymous.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(((int)((byte)(0))), ((int)((byte)(18))), ((int)((byte)(96))));
            this.chkSMTPAnonymous.Properties.AppearanceDisabled.Options.UseFont = true;
            this.chkSMTPAnonymous.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.chkSMTPAnonymous.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("chkSMTPAnonymous.Properties.AppearanceFocused.Font")));
            this.chkSMTPAnonymous.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(((int)((byte)(0))), ((int)((byte)(18))), ((int)((byte)(96))));
            this.chkSMTPAnonymous.Properties.AppearanceFocused.Options.UseFont = true;
            this.chkSMTPAnonymous.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.chkSMTPAnonymous.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("chkSMTPAnonymous.Properties.AppearanceReadOnly.Font")));
            this.chkSMTPAnonymous.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(((int)((byte)(0))), ((int)((byte)(18))), ((int)((byte)(96))));
            this.chkSMTPAnonymous.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.chkSMTPAnonymous.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.chkSMTPAnonymous.Properties.Caption = resources.GetString("chkSMTPAnonymous.Properties.Caption");

            // 
            // chkSMTPAnonymous
            // 
            this.chkSMTPAnonymous.CheckedChanged += (sender, e) => { chkSMTPAnonymous_CheckedChanged(sender, e); };

            // 
            // tabTermostati
            // 
            this.tabTermostati.Controls.Add(this.grpThermostat);
            resources.ApplyResources(this.tabTermostati, "tabTermostati");
            this.tabTermostati.Name = "tabTermostati";

            // 
            // grpThermostat
            // 
            this.grpThermostat.Controls.Add(this.cmbThermostatSemplifiedModeOFF);
            this.grpThermostat.Controls.Add(this.lblThermostatSemplifiedModeOFF);
            this.grpThermostat.Controls.Add(this.cmbThermostatSemplifiedModeON);
            this.grpThermostat.Controls.Add(this.lblThermostatSemplifiedModeON);
            this.grpThermostat.Controls.Add(this.chkUseThermostatBoxSemplified);
            resources.ApplyResources(this.grpThermostat, "grpThermostat");
            this.grpThermostat.Name = "grpThermostat";
            this.grpThermostat.TabStop = false;

            // 
            // cmbThermostatSemplifiedModeOFF (Editor + Properties)
            // 
            resources.ApplyResources(this.cmbThermostatSemplifiedModeOFF, "cmbThermostatSemplifiedModeOFF");
            this.cmbThermostatSemplifiedModeOFF.MenuManager = this.ribbon;
            this.cmbThermostatSemplifiedModeOFF.Name = "cmbThermostatSemplifiedModeOFF";
            this.cmbThermostatSemplifiedModeOFF.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cmbThermostatSemplifiedModeOFF.Properties.Appearance.Font")));
            this.cmbThermostatSemplifiedModeOFF.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)((byte)(0))), ((int)((byte)(18))), ((int)((byte)(96))));
            this.cmbThermostatSemplifiedModeOFF.Properties.Appearance.Options.UseFont = true;
            this.cmbThermostatSemplifiedModeOFF.Properties.Appearance.Options.UseForeColor = true;
            this.cmbThermostatSemplifiedModeOFF.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(((int)((byte)(0))), ((int)((byte)(18))), ((int)((byte)(96))));
            this.cmbThermostatSemplifiedModeOFF.Properties.AppearanceDisabled.Options.UseFont = true;
            this.cmbThermostatSemplifiedModeOFF.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.cmbThermostatSemplifiedModeOFF.Properties.AppearanceDropDown.ForeColor = System.Drawing.Color.FromArgb(((int)((byte)(0))), ((int)((byte)(18))), ((int)((byte)(96))));
            this.cmbThermostatSemplifiedModeOFF.Properties.AppearanceDropDown.Options.UseFont = true;
            this.cmbThermostatSemplifiedModeOFF.Properties.AppearanceDropDown.Options.UseForeColor = true;
            this.cmbThermostatSemplifiedModeOFF.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(((int)((byte)(0))), ((int)((byte)(18))), ((int)((byte)(96))));
            this.cmbThermostatSemplifiedModeOFF.Properties.AppearanceFocused.Options.UseFont = true;
            this.cmbThermostatSemplifiedModeOFF.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.cmbThermostatSemplifiedModeOFF.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(((int)((byte)(0))), ((int)((byte)(18))), ((int)((byte)(96))));
            this.cmbThermostatSemplifiedModeOFF.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.cmbThermostatSemplifiedModeOFF.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.cmbThermostatSemplifiedModeOFF.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cmbThermostatSemplifiedModeOFF.Properties.Buttons")))) });
            this.cmbThermostatSemplifiedModeOFF.Properties.Items.AddRange(new object[] { resources.GetString("cmbThermostatSemplifiedModeOFF.Properties.Items"), resources.GetString("cmbThermostatSemplifiedModeOFF.Properties.Items1"), resources.GetString("cmbThermostatSemplifiedModeOFF.Properties.Items2") });
            this.cmbThermostatSemplifiedModeOFF.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;

            // 
            // cmbThermostatSemplifiedModeOFF
            // 
            this.cmbThermostatSemplifiedModeOFF.SelectedIndexChanged += (sender, e) => { cmbThermostatSemplifiedModeOFF_SelectedIndexChanged(sender, e); };

            // 
            // lblThermostatSemplifiedModeOFF.Appearance
            // 
            this.lblThermostatSemplifiedModeOFF.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)((byte)(0))), ((int)((byte)(18))), ((int)((byte)(96))));
            this.lblThermostatSemplifiedModeOFF.Appearance.Options.UseFont = true;
            this.lblThermostatSemplifiedModeOFF.Appearance.Options.UseForeColor = true;

            resources.ApplyResources(this.lblThermostatSemplifiedModeOFF, "lblThermostatSemplifiedModeOFF");
            this.lblThermostatSemplifiedModeOFF.Name = "lblThermostatSemplifiedModeOFF";

            resources.ApplyResources(this.cmbThermostatSemplifiedModeON, "cmbThermostatSemplifiedModeON");
            this.cmbThermostatSemplifiedModeON.MenuManager = this.ribbon;
            this.cmbThermostatSemplifiedModeON.Name = "cmbThermostatSemplifiedModeON";
            this.cmbThermostatSemplifiedModeON.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cmbThermostatSemplifiedModeON.Properties.Appearance.Font")));
            this.cmbThermostatSemplifiedModeON.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)((byte)(0))), ((int)((byte)(18))), ((int)((byte)(96))));
            this.cmbThermostatSemplifiedModeON.Properties.Appearance.Options.UseFont = true;
            this.cmbThermostatSemplifiedModeON.Properties.Appearance.Options.UseForeColor = true;
            this.cmbThermostatSemplifiedModeON.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(((int)((byte)(0))), ((int)((byte)(18))), ((int)((byte)(96))));
            this.cmbThermostatSemplifiedModeON.Properties.AppearanceDisabled.Options.UseFont = true;
            this.cmbThermostatSemplifiedModeON.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.cmbThermostatSemplifiedModeON.Properties.AppearanceDropDown.ForeColor = System.Drawing.Color.FromArgb(((int)((byte)(0))), ((int)((byte)(18))), ((int)((byte)(96))));
            this.cmbThermostatSemplifiedModeON.Properties.AppearanceDropDown.Options.UseFont = true;
            this.cmbThermostatSemplifiedModeON.Properties.AppearanceDropDown.Options.UseForeColor = true;
            this.cmbThermostatSemplifiedModeON.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(((int)((byte)(0))), ((int)((byte)(18))), ((int)((byte)(96))));
            this.cmbThermostatSemplifiedModeON.Properties.AppearanceFocused.Options.UseFont = true;
            this.cmbThermostatSemplifiedModeON.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.cmbThermostatSemplifiedModeON.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(((int)((byte)(0))), ((int)((byte)(18))), ((int)((byte)(96))));
            this.cmbThermostatSemplifiedModeON.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.cmbThermostatSemplifiedModeON.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.cmbThermostatSemplifiedModeON.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cmbThermostatSemplifiedModeON.Properties.Buttons")))) });
            this.cmbThermostatSemplifiedModeON.Properties.Items.AddRange(new object[] { resources.GetString("cmbThermostatSemplifiedModeON.Properties.Items"), resources.GetString("cmbThermostatSemplifiedModeON.Properties.Items1"), resources.GetString("cmbThermostatSemplifiedModeON.Properties.Items2") });
            this.cmbThermostatSemplifiedModeON.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbThermostatSemplifiedModeON.SelectedIndexChanged += (sender, e) => { cmblThermostatSemplifiedModeON_SelectedIndexChanged(sender, e); };

            this.lblThermostatSemplifiedModeON.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)((byte)(0))), ((int)((byte)(18))), ((int)((byte)(96))));
            this.lblThermostatSemplifiedModeON.Appearance.Options.UseFont = true;
            this.lblThermostatSemplifiedModeON.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblThermostatSemplifiedModeON, "lblThermostatSemplifiedModeON");
            this.lblThermostatSemplifiedModeON.Name = "lblThermostatSemplifiedModeON";

            resources.ApplyResources(this.chkUseThermostatBoxSemplified, "chkUseThermostatBoxSemplified");
            this.chkUseThermostatBoxSemplified.MenuManager = this.ribbon;
            this.chkUseThermostatBoxSemplified.Name = "chkUseThermostatBoxSemplified";
            this.chkUseThermostatBoxSemplified.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("chkUseThermostatBoxSemplified.Properties.Appearance.Font")));
            this.chkUseThermostatBoxSemplified.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)((byte)(0))), ((int)((byte)(18))), ((int)((byte)(96))));
            this.chkUseThermostatBoxSemplified.Properties.Appearance.Options.UseFont = true;
            this.chkUseThermostatBoxSemplified.Properties.Appearance.Options.UseForeColor = true;
            this.chkUseThermostatBoxSemplified.Properties.Caption = resources.GetString("chkUseThermostatBoxSemplified.Properties.Caption");
            this.chkUseThermostatBoxSemplified.CheckedChanged += (sender, e) => { chkUseThermostatBoxSemplified_CheckedChanged(sender, e); };

            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.simpleButton1);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";

            // 
            // simpleButton1 (ImageOptions/Appearance)
            // 
            this.simpleButton1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("simpleButton1.Appearance.Font")));
            this.simpleButton1.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)((byte)(0))), ((int)((byte)(18))), ((int)((byte)(96))));
            this.simpleButton1.Appearance.Options.UseFont = true;
            this.simpleButton1.Appearance.Options.UseForeColor = true;
            this.simpleButton1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.simpleButton1, "simpleButton1");
            this.simpleButton1.ImageOptions.Image = ((System.Drawing.Image)resources.GetObject("simpleButton1.ImageOptions.Image"));
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Click += (sender, e) => { simpleButton1_Click(sender, e); };

            // 
            // GenericConfiguration
            // 
            this.AllowFormGlass = DevExpress.Utils.DefaultBoolean.False;
            resources.ApplyResources(this, "$this");

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.simpleButton1;
            this.ControlBox = false;
            this.Controls.Add(this.clientPanel);
            this.Controls.Add(this.ribbonStatusBar);
            this.Controls.Add(this.ribbon);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;

            this.Name = "GenericConfiguration";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;

            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler((sender, e) => { GenericConfiguration_FormClosing(sender, e); });
            this.Load += (sender, e) => { GenericConfiguration_Load(sender, e); };

            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grptabsConfiguration)).EndInit();
            this.grptabsConfiguration.ResumeLayout(false);
            this.tabGeneral.ResumeLayout(false);
            this.tabGeneral.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboAutoCheckIn.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboCountry.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboAutoCheckOut.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSetVerticalScrollOnPlanner.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkShowDescriptionOnPlanner.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.speRefreshHistory.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkHistoryRefresh.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkShowConnectionStatus.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctIconTopRight.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboCelsiusFahrenheit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckBusMonitor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.speDepartureMinutes.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.speDepartureHour.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.speArrivalMinutes.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.speArrivalHour.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctBackGroundCustomerDetail.Properties)).EndInit();
            this.tabLog.ResumeLayout(false);
            this.tabLog.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeleteLogAllTelegramsDays.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkEnableLogAllTelegrams.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeleteAccessHistoryLogDays.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeleteEventsLogDays.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeleteLoginDays.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeleteDeviceCommandsLogDays.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeleteFileLogDays.Properties)).EndInit();
            this.tabDateHour.ResumeLayout(false);
            this.tabDateHour.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtTimingUpdateDateTimeMinute.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPlantCodeAddress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtTimingUpdateDateTimeHour.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtTimeAddress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDateAddress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckSendDateTime.Properties)).EndInit();
            this.tabDBConnectionString.ResumeLayout(false);
            this.tabDBConnectionString.PerformLayout();
            this.tabBackupScheduling.ResumeLayout(false);
            this.tabBackupScheduling.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeleteBackupDays.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.speMinutes.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.speHour.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnSchedulingBackup)).EndInit();
            this.pnSchedulingBackup.ResumeLayout(false);
            this.pnSchedulingBackup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.speDayOfMonth.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboDayOfWeek.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rdBackupScheduling.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckBackupScheduling.Properties)).EndInit();
            this.tabServerWCS.ResumeLayout(false);
            this.tabServerWCS.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtFalconGatewayPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMasterGatewayPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMasterGatewayHost.Properties)).EndInit();
            this.tabCardProgrammerGateway.ResumeLayout(false);
            this.tabCardProgrammerGateway.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinData2_4.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinData2_3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinData2_2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinData2_1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinData1_4.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinData1_3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinData1_2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinData1_1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtLowerKeyA.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMidKeyA.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtUpperKeyA.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAllowRewriteKey.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPortGateway.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtIPGateway.Properties)).EndInit();
            this.tabCardInfo.ResumeLayout(false);
            this.tabCardInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCryptoKeyServerWCS.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckUseCryptography.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCryptoKeyCardProgrammer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckUseCryptoKeyCardProgrammer.Properties)).EndInit();
            this.tabSMTP.ResumeLayout(false);
            this.tabSMTP.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtSMTPTestMail.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSMTPMail.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSMTPName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSMTPSSL.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSMTPPassword.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSMTPPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSMTPServer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSMTPUser.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSMTPAnonymous.Properties)).EndInit();
            this.tabTermostati.ResumeLayout(false);
            this.grpThermostat.ResumeLayout(false);
            this.grpThermostat.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbThermostatSemplifiedModeOFF.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbThermostatSemplifiedModeON.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkUseThermostatBoxSemplified.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
