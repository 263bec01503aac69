/*
 * Edits the connection settings of the entry at PlantsFunctions.CurrentPlantIndex in one of two
 * modes chosen by the constructor argument. In database mode, Load opens the OLE DB data link
 * editor, stores the edited string on the entry and saves the config. For a default, non-client
 * entry it also writes two registry keys and asks the server to restart services, then closes
 * before the form appears. In address mode, Load fills the host and port boxes, and the confirm
 * button checks them and writes them back to the same entry.
 */
using BIG.Static;
using MLRuntime;
using MSDASC;
using System;

namespace Melveto.WCS.Package
{
	public class DBConnectionSettings : DevExpress.XtraBars.Ribbon.RibbonForm
	{
		/// <summary>
		/// Set once by the constructor and read by Load and the confirm handler to pick the mode.
		/// </summary>
		private int frmType;
		private System.ComponentModel.IContainer components;
		private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
		private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
		private DevExpress.XtraEditors.PanelControl clientPanel;
		private DevExpress.XtraEditors.PanelControl panelControl1;
		private DevExpress.XtraEditors.SimpleButton btnEsc;
		private DevExpress.XtraEditors.SimpleButton btnConfirmation;
		private DevExpress.XtraEditors.TextEdit txtPort;
		private DevExpress.XtraEditors.LabelControl lblPort;
		private DevExpress.XtraEditors.TextEdit txtIP;
		private DevExpress.XtraEditors.LabelControl labelControl45;

		public DBConnectionSettings(int TypeForm)
		{
			InitializeComponent();
			ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);
			frmType = TypeForm;
			// ml_UpdateControls is virtual and empty here, so a language change updates nothing
			// unless a derived form overrides it.
			MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
			// Unsubscribes from the static event so it does not keep the form alive.
			base.Disposed += DBConnectionSettings_Disposed;
		}

		private void btnEsc_Click(object sender, EventArgs e)
		{
			// btnEsc is also the form's CancelButton and has DialogResult Cancel, so the Esc key
			// gives the same result.
			base.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		}

		private void btnConfirmation_Click(object sender, EventArgs e)
		{
			// In database mode the confirm button does nothing.
			if (frmType != 1)
			{
				if (BIG.Static.BIG.IsValidIPAddress(txtIP.Text))
				{
					// Host is stored before the port is checked, so an invalid port leaves the new
					// host already saved.
					PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].Host = txtIP.Text;
					int port;
					// Any Int32 text passes, so for example "0", "-5" or "70000" is stored
					// unchanged.
					if (int.TryParse(txtPort.Text, out port))
					{
						PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].Port = port;
						// Closes the modal dialog with OK only after both host and port are
						// stored.
						base.DialogResult = System.Windows.Forms.DialogResult.OK;
					}
					else
					{
						System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(1093, "Porta del Server WCS non corretta!!!"));
						// The bad port is cleared and focused so the user retypes it without
						// closing the dialog.
						txtPort.Text = string.Empty;
						txtPort.Focus();
					}
				}
				else
				{
					System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(1104, "IP del Server WCS non corretta!!!"));
					txtIP.Text = string.Empty;
					txtIP.Focus();
				}
			}
		}

		private void DBConnectionSettings_Load(object sender, EventArgs e)
		{
			// A value of 1 selects database mode. Any other value selects address mode. In
			// database mode, setting DialogResult during Load closes a modally shown form, so the
			// link editor is the only visible UI.
			if (frmType == 1)
			{
				DataLinksClass dataLinksClass = new DataLinksClass();
				ADODB.Connection connection = new ADODB.ConnectionClass();
				string text = string.Empty;
				connection.Provider = "SQLOLEDB.1";
				// Persist Security Info keeps the password in ConnectionString after the editor
				// returns.
				connection.Properties["Persist Security Info"].Value = true;
				// The editor opens on the server's current string after it passes through
				// GetConnectionStringForDotNet2.
				connection.ConnectionString = ConnectionString.GetConnectionStringForDotNet2(Globals.BIGSrv3.DBConnectionString.ToString());
				MSDASC.DataLinksClass dataLinksClass2 = new MSDASC.DataLinksClass();
				object connectionObject = connection;
				// PromptEdit returns false when the user cancels the editor; nothing is stored and
				// the dialog ends with Cancel.
				if (dataLinksClass2.PromptEdit(ref connectionObject))
				{
					text = connection.ConnectionString.ToString();
					// Strings that use Windows authentication or already hold Pwd= get no
					// appended password, but are stored like any other.
					{
						// Appends the password only when the returned string lacks one.
						if (!text.Contains("Integrated Security=SSPI") && !text.Contains("Trusted_Connection=True") && !text.Contains("Pwd=") && connection.Properties["Password"] != null && !text.Contains("Password="))
						{
							// For example "Provider=SQLOLEDB.1;User ID=u;Data Source=s" becomes
							// that text plus ";Password=" and the editor's Password property.
							text = text + ";Password=" + connection.Properties["Password"].Value.ToString();
						}
						PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].ConnectionString = text;
						// The config is saved after the entry is updated, so the saved file holds
						// the new string.
						PlantsFunctions.SavePlantsConfig();
						// The registry and the service restart apply only to the default site and
						// never to a client.
						if (PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].IsDefault && !Globals.IsClient)
						{
							// The second key is written only if the first succeeds. The restart is
							// requested only when both succeed.
							if (!BIG.Static.Registry.WriteKeyIntoReg("SOFTWARE\\Melveto\\WCS\\WCSService", "DBConnectionString", text, false) || !BIG.Static.Registry.WriteKeyIntoReg("SOFTWARE\\BIG\\WelbeRia2\\BIGGateways", "DBConnectionString", text, false))
							{
								System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(711, "Errore nel settaggio della stringa di connessione!!!"));
							}
							else
							{
								// The registry write and the restart happen only after the string
								// is saved to the plant config. The id returned through the out
								// parameter is discarded.
								Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_RESTART_SERVICES", "True", 0, "STRING", out long _, BIGServer3.Priority.prLow, "srvWCSService");
							}
						}
					}
					base.DialogResult = System.Windows.Forms.DialogResult.OK;
				}
				else
				{
					base.DialogResult = System.Windows.Forms.DialogResult.Cancel;
				}
			}
			else
			{
				txtIP.Text = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].Host;
				txtPort.Text = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].Port.ToString();
			}
		}

		protected virtual void ml_UpdateControls()
		{
		}

		public void DBConnectionSettings_Disposed(object sender, EventArgs e)
		{
			// A new delegate instance still removes the earlier subscription because delegates
			// compare equal by target and method.
			MLRuntime.MLRuntime.LanguageChanged -= new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
		}

		protected override void Dispose(bool disposing)
		{
			// InitializeComponent never assigns components, so it stays null and only the base
			// dispose runs.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DBConnectionSettings));
			ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
			ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
			clientPanel = new DevExpress.XtraEditors.PanelControl();
			txtPort = new DevExpress.XtraEditors.TextEdit();
			lblPort = new DevExpress.XtraEditors.LabelControl();
			txtIP = new DevExpress.XtraEditors.TextEdit();
			labelControl45 = new DevExpress.XtraEditors.LabelControl();
			panelControl1 = new DevExpress.XtraEditors.PanelControl();
			btnConfirmation = new DevExpress.XtraEditors.SimpleButton();
			btnEsc = new DevExpress.XtraEditors.SimpleButton();
			((System.ComponentModel.ISupportInitialize)ribbon).BeginInit();
			((System.ComponentModel.ISupportInitialize)clientPanel).BeginInit();
			clientPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)txtPort.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)txtIP.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)panelControl1).BeginInit();
			panelControl1.SuspendLayout();
			SuspendLayout();
			// 
			// ribbon
			// 
			resources.ApplyResources(ribbon, "ribbon");
			ribbon.ExpandCollapseItem.Id = 0;
			ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] { ribbon.ExpandCollapseItem });
			ribbon.MaxItemId = 1;
			ribbon.Name = "ribbon";
			ribbon.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2007;
			ribbon.ShowCategoryInCaption = false;
			ribbon.ShowExpandCollapseButton = DevExpress.Utils.DefaultBoolean.False;
			ribbon.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Show;
			ribbon.ShowToolbarCustomizeItem = false;
			ribbon.StatusBar = ribbonStatusBar;
			ribbon.Toolbar.ShowCustomizeItem = false;
			ribbon.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;
			// 
			// ribbonStatusBar
			// 
			resources.ApplyResources(ribbonStatusBar, "ribbonStatusBar");
			ribbonStatusBar.Name = "ribbonStatusBar";
			ribbonStatusBar.Ribbon = ribbon;
			// 
			// clientPanel
			// 
			clientPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			clientPanel.Controls.Add(txtPort);
			clientPanel.Controls.Add(lblPort);
			clientPanel.Controls.Add(txtIP);
			clientPanel.Controls.Add(labelControl45);
			clientPanel.Controls.Add(panelControl1);
			resources.ApplyResources(clientPanel, "clientPanel");
			clientPanel.Name = "clientPanel";
			// 
			// txtPort
			// 
			resources.ApplyResources(txtPort, "txtPort");
			txtPort.MenuManager = ribbon;
			txtPort.Name = "txtPort";
			txtPort.Properties.Appearance.Font = (System.Drawing.Font)resources.GetObject("txtPort.Properties.Appearance.Font");
			txtPort.Properties.Appearance.ForeColor = (System.Drawing.Color)resources.GetObject("txtPort.Properties.Appearance.ForeColor");
			txtPort.Properties.Appearance.Options.UseFont = true;
			txtPort.Properties.Appearance.Options.UseForeColor = true;
			// 
			// lblPort
			// 
			lblPort.Appearance.Font = (System.Drawing.Font)resources.GetObject("lblPort.Appearance.Font");
			lblPort.Appearance.ForeColor = (System.Drawing.Color)resources.GetObject("lblPort.Appearance.ForeColor");
			lblPort.Appearance.Options.UseFont = true;
			lblPort.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(lblPort, "lblPort");
			lblPort.Name = "lblPort";
			// 
			// txtIP
			// 
			resources.ApplyResources(txtIP, "txtIP");
			txtIP.MenuManager = ribbon;
			txtIP.Name = "txtIP";
			txtIP.Properties.Appearance.Font = (System.Drawing.Font)resources.GetObject("txtIP.Properties.Appearance.Font");
			txtIP.Properties.Appearance.ForeColor = (System.Drawing.Color)resources.GetObject("txtIP.Properties.Appearance.ForeColor");
			txtIP.Properties.Appearance.Options.UseFont = true;
			txtIP.Properties.Appearance.Options.UseForeColor = true;
			// 
			// labelControl45
			// 
			labelControl45.Appearance.Font = (System.Drawing.Font)resources.GetObject("labelControl45.Appearance.Font");
			labelControl45.Appearance.ForeColor = (System.Drawing.Color)resources.GetObject("labelControl45.Appearance.ForeColor");
			labelControl45.Appearance.Options.UseFont = true;
			labelControl45.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(labelControl45, "labelControl45");
			labelControl45.Name = "labelControl45";
			// 
			// panelControl1
			// 
			panelControl1.Controls.Add(btnConfirmation);
			panelControl1.Controls.Add(btnEsc);
			resources.ApplyResources(panelControl1, "panelControl1");
			panelControl1.Name = "panelControl1";
			// 
			// btnConfirmation
			// 
			btnConfirmation.Appearance.Font = (System.Drawing.Font)resources.GetObject("btnConfirmation.Appearance.Font");
			btnConfirmation.Appearance.ForeColor = (System.Drawing.Color)resources.GetObject("btnConfirmation.Appearance.ForeColor");
			btnConfirmation.Appearance.Options.UseFont = true;
			btnConfirmation.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(btnConfirmation, "btnConfirmation");
			btnConfirmation.ImageOptions.Image = (System.Drawing.Image)resources.GetObject("btnConfirmation.ImageOptions.Image");
			btnConfirmation.Name = "btnConfirmation";
			btnConfirmation.Click += new System.EventHandler(btnConfirmation_Click);
			// 
			// btnEsc
			// 
			btnEsc.Appearance.Font = (System.Drawing.Font)resources.GetObject("btnEsc.Appearance.Font");
			btnEsc.Appearance.ForeColor = (System.Drawing.Color)resources.GetObject("btnEsc.Appearance.ForeColor");
			btnEsc.Appearance.Options.UseFont = true;
			btnEsc.Appearance.Options.UseForeColor = true;
			btnEsc.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(btnEsc, "btnEsc");
			btnEsc.ImageOptions.Image = (System.Drawing.Image)resources.GetObject("btnEsc.ImageOptions.Image");
			btnEsc.Name = "btnEsc";
			btnEsc.Click += new System.EventHandler(btnEsc_Click);
			// 
			// DBConnectionSettings
			// 
			AllowFormGlass = DevExpress.Utils.DefaultBoolean.False;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			CancelButton = btnEsc;
			ControlBox = false;
			Controls.Add(clientPanel);
			Controls.Add(ribbonStatusBar);
			Controls.Add(ribbon);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "DBConnectionSettings";
			Ribbon = ribbon;
			StatusBar = ribbonStatusBar;
			Load += new System.EventHandler(DBConnectionSettings_Load);
			((System.ComponentModel.ISupportInitialize)ribbon).EndInit();
			((System.ComponentModel.ISupportInitialize)clientPanel).EndInit();
			clientPanel.ResumeLayout(false);
			clientPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)txtPort.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)txtIP.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)panelControl1).EndInit();
			panelControl1.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
