/*
 * Imports an ETS project file (.knxproj) into the database on a worker thread, from a small
 * dialog. The flow is: btnFileExportETS4_Click stores the chosen path in _fileNameETS4Export,
 * btnImports_Click confirms and starts a thread running ExecETS4Import, and that thread runs
 * ImportETS56 and reports the result. On success, ShowOKMessage moves back to the UI thread, shows
 * the message and closes the form. The constructor subscribes to the static language-change event,
 * and ETSImport_Disposed removes that handler. btnRoles_Click opens a modal address-lock rules
 * editor.
 */
using BIG.Shared.Classes;
namespace Melveto.WCS.Package
{
	using System;
	using System.IO;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Security.Permissions;
	using System.Threading;
	using System.ComponentModel;
	using DevExpress.XtraBars;
	using DevExpress.XtraBars.Ribbon;
	using DevExpress.Utils;
	using BIG;
	using Melveto.Classes;

	public class ETSImport : DevExpress.XtraBars.Ribbon.RibbonForm
	{
		/// <summary>
		/// Path of the picked project file. It stays empty until the file dialog returns OK, and it
		/// is read later by the worker thread.
		/// </summary>
		private string _fileNameETS4Export = string.Empty;
		/// <summary>
		/// Public, so other code can read it after the dialog closes. It stays false if the user
		/// never confirms an import.
		/// </summary>
		public bool NewETSImportExecute = false;

		private System.ComponentModel.IContainer components;
		private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
		private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
		private DevExpress.XtraEditors.PanelControl clientPanel;
		private System.Windows.Forms.OpenFileDialog OpenETSFileDialog;
		private DevExpress.XtraEditors.SimpleButton btnImports;
		private DevExpress.XtraEditors.PanelControl panelControl1;
		private DevExpress.XtraEditors.SimpleButton btnEsc;
		private System.Windows.Forms.GroupBox grpETS4;
		private DevExpress.XtraEditors.SimpleButton btnFileExportETS4;
		private DevExpress.XtraEditors.LabelControl lblFileNameETS4Export;
		private DevExpress.XtraEditors.SimpleButton btnRoles;
		private DevExpress.XtraEditors.TextEdit txtProjPassword;
		private DevExpress.XtraEditors.LabelControl lblProjPassword;
		private DevExpress.XtraEditors.LabelControl lblImportFromETS56;

		public ETSImport()
		{
			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();
			ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);
			// Re-translates the captions whenever the language changes at runtime. The handler
			// stays attached until the Disposed event removes it.
			MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
			this.Disposed += new EventHandler(this.ETSImport_Disposed);

		}

		private void ETSImport_Load(object sender, System.EventArgs e)
		{
			try
			{
			
				// Until a file is picked, the label shows placeholder string 725 in grey.
				lblFileNameETS4Export.Text = MultiLang.ml.ml_string(725, "Non Definito"); //Non Definito
				lblFileNameETS4Export.ForeColor = Color.Gray;
			}
			catch (Exception ex)
			{              
				// A failure here is only logged, and the form still opens.
				Globals.BigLogger?.LogException(ex);             
			}
		}

		
		/// <summary>
		/// Shows the success message and then closes the form.
		/// </summary>
		private void ShowOKMessage()
		{
			try
			{
				if (this != null)
				{
					// When called from the import thread, this re-invokes itself on the UI thread,
					// because the message box and Close must run there.
					if (this.InvokeRequired)
					{
						ShowOKMessageDelegate d = new ShowOKMessageDelegate(ShowOKMessage);
						// Invoke is synchronous, so the worker thread waits here until the message
						// box is dismissed and the form has closed.
						this.Invoke(d);
					}
					else
					{						
						MessageBox.Show(MultiLang.ml.ml_string(698, "Importazione ETS avvenuta con successo!!!"), MultiLang.ml.ml_string(697, "Importazione Configurazione"));
						// Closing only after the user acknowledges keeps the form open behind the
						// message.
						this.Close();
					}
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "ShowFunctionAlreadyExisting", ex.Message);
			}
		}
		
		/// <summary>
		/// Runs on the worker thread started by btnImports_Click. The wait message is closed on
		/// every result before any message box appears.
		/// </summary>
		private void ExecETS4Import()
		{
			try
			{
				// The importer shares the global logger and query objects, and every property
				// below must be set before Import is called.
				BIG.ETS.Import.ImportETS56 importETS4 = new BIG.ETS.Import.ImportETS56(Globals.BigLogger, Globals.BigQuery);
				importETS4.FalconGatewayInstanceGuid = Globals.CurrentFalconGatewayInstanceGuid;
				importETS4.UserName = Globals.CurrentUserLogged.Username;
				importETS4.FileName = this._fileNameETS4Export;
				// The hotel flag comes from the licence type, not from anything on this form.
				importETS4.IsHotelVersion = (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel);
				// Surrounding spaces are dropped, and an empty box gives an empty password.
				importETS4.ProjectPassword = this.txtProjPassword.Text.Trim();
				// Import returns a status code and, through res, a text. The text is logged on
				// every failure and shown only for failures without a dedicated message.
				BIG.ETS.Import.ETSImportResult result = importETS4.Import(out string res);
				if (result != BIG.ETS.Import.ETSImportResult.OK)
				{
					MainForm.WCSMainForm.CloseFormWaiting();
					// The raw importer text is logged even when a translated message is shown
					// instead.
					Globals.BigLogger?.LogError(res);

					// A wrong password and an unreadable file get dedicated explanations. Any
					// other failure shows the text returned by Import.
					if(result == BIG.ETS.Import.ETSImportResult.ETSHashPasswordMismatch)
					{
						System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(10503, "Impossibile aprire il file di progetto ETS: la password inserita non corrisponde con quella del progetto ETS."));
					}
					else if(result == BIG.ETS.Import.ETSImportResult.FileOpenException)
					{
						System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(10504, "Impossibile aprire il file di progetto ETS.\r\nPossibili cause:\r\n- Il file di progetto ETS è protetto da password: in questo caso inserire la password nel campo \"Password progetto\" e premere il pulsante \"Importa\".\r\n- Il file di progetto ETS è danneggiato."));
					}
					else
					{
						System.Windows.Forms.MessageBox.Show(res);
					}
				}
				else
				{
					MainForm.WCSMainForm.CloseFormWaiting();
					ShowOKMessage();
				}
			}
			catch (Exception ex)
			{
				// Exceptions thrown during the import are logged and shown with the method name as
				// a prefix.
				Globals.BigLogger?.LogException(ex);
				System.Windows.Forms.MessageBox.Show("ExecETS4Import: " + ex.Message);
			}
		}
		
		private void btnImports_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Empty means no file has been picked; only the file dialog sets this field.
				if (_fileNameETS4Export != "")
				{
					// Nothing changes unless the user answers Yes. Answering No leaves the form as
					// it was.
					DialogResult res = MessageBox.Show(MultiLang.ml.ml_string(696, "La seguente importazione andrà a modificare numerosi dati del database. Continuare?"), MultiLang.ml.ml_string(697, "Importazione Configurazione"), MessageBoxButtons.YesNo);
					if (res == DialogResult.Yes)
					{                  
						// Disabling the form while the thread is launched blocks a second click
						// from starting a parallel import.
						this.Enabled = false;
						// The wait form opened here is closed by ExecETS4Import on both the
						// success and failure paths.
						Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingConfiguration, ConstantsTranslatable.MessagePleaseWait);
						// Set once the user confirms, before the import result is known, so it is
						// also true after a failed import.
						this.NewETSImportExecute = true;
						// The import runs on its own thread so the UI keeps pumping messages; this
						// loop only waits until that thread has left the Unstarted state.
						Thread t = new System.Threading.Thread(new ThreadStart(this.ExecETS4Import));
						t.Start();
						while (t.ThreadState == System.Threading.ThreadState.Unstarted)  // wait until thread starts to prevent form freeze !
						{
							// DoEvents keeps the UI painting, and the 5 ms sleep stops the loop
							// from spinning at full CPU.
							Application.DoEvents();
							System.Threading.Thread.Sleep(5);
						}
					}               
				}
				else
				{
					// Reached when no file has been chosen yet.
					MessageBox.Show(MultiLang.ml.ml_string(701, "Alcune directory dei files da importare non sono ancora state definite..."));
				}
			}                      
			catch (Exception ex)
			{              
				Globals.BigLogger?.LogException(ex);                
			}
			finally
			{
				// Runs as soon as the worker thread has started, so the form is enabled again
				// while the import itself is still running.
				this.Enabled = true;
			}
         
		}

		/// <summary>
		/// The same button is also the form's CancelButton, so Escape ends up here too.
		/// </summary>
		private void btnEsc_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Refreshes the captions of the form and four buttons from the language strings. The
		/// labels and group box are not updated here.
		/// </summary>
		protected virtual void ml_UpdateControls()
		{
			this.Text = MultiLang.ml.ml_string(143, "Importazione Configurazione ETS");
			btnEsc.Text = MultiLang.ml.ml_string(37, "Esci");
			btnFileExportETS4.Text = MultiLang.ml.ml_string(138, "...");
			btnImports.Text = MultiLang.ml.ml_string(137, "Importa");
			btnRoles.Text = MultiLang.ml.ml_string(1410, "Regole"); 
		}

		public void ETSImport_Disposed(object sender, System.EventArgs e)
		{
			// A new delegate with the same target and method compares equal, so this removes the
			// handler added in the constructor. Without it, the static event would keep the form
			// alive and call into disposed controls.
			MLRuntime.MLRuntime.LanguageChanged -= new MLRuntime.MLRuntime.LanguageChangedDelegate(this.ml_UpdateControls);
		}

		private void btnFileExportETS4_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Starts in the Examples folder, one level above the application folder.
				OpenETSFileDialog.InitialDirectory = Path.Combine(Application.StartupPath, @"..\Examples");
				OpenETSFileDialog.Multiselect = false;
				// Only .knxproj files are listed, and a single file is picked.
				OpenETSFileDialog.Filter = "ETS project files|*.knxproj";
				// Cleared so the dialog does not offer the previous choice. Cancelling keeps the
				// earlier selection.
				OpenETSFileDialog.FileName = string.Empty;
				if (OpenETSFileDialog.ShowDialog() == DialogResult.OK)
				{					
					// The full path is both stored and displayed. The label keeps whatever colour
					// it had.
					_fileNameETS4Export = OpenETSFileDialog.FileName;
					lblFileNameETS4Export.Text = _fileNameETS4Export;
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);         
			}


		}

		/// <summary>
		/// Greys the file label while the group is disabled.
		/// </summary>
		private void grpETS4_EnabledChanged(object sender, System.EventArgs e)
		{
			// Grey is the default, and the shared style colour replaces it only when the group is
			// enabled.
			Color lblColor = Color.Gray;
			if(grpETS4.Enabled)
			{
				lblColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
			}

			lblFileNameETS4Export.ForeColor = lblColor;
		}
		
		private void btnRoles_Click(object sender, System.EventArgs e) 
		{
			try 
			{
				// Modal editor for the address lock rules. ShowDialog does not dispose the form,
				// so it is disposed here.
				ETSImportAddressLock frm = new ETSImportAddressLock();
				// Blocks until the rules editor is closed.
				frm.ShowDialog();
				frm.Close();
				frm.Dispose();
			}
			catch (Exception ex) 
			{
				Globals.BigLogger?.LogException(ex);         
			}
		}
		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on an explicit dispose, not from a finalizer.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region " Componentes "

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ETSImport));
			this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
			this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
			this.clientPanel = new DevExpress.XtraEditors.PanelControl();
			this.lblImportFromETS56 = new DevExpress.XtraEditors.LabelControl();
			this.grpETS4 = new System.Windows.Forms.GroupBox();
			this.txtProjPassword = new DevExpress.XtraEditors.TextEdit();
			this.lblProjPassword = new DevExpress.XtraEditors.LabelControl();
			this.btnFileExportETS4 = new DevExpress.XtraEditors.SimpleButton();
			this.lblFileNameETS4Export = new DevExpress.XtraEditors.LabelControl();
			this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
			this.btnRoles = new DevExpress.XtraEditors.SimpleButton();
			this.btnEsc = new DevExpress.XtraEditors.SimpleButton();
			this.btnImports = new DevExpress.XtraEditors.SimpleButton();
			this.OpenETSFileDialog = new System.Windows.Forms.OpenFileDialog();
			((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
			this.clientPanel.SuspendLayout();
			this.grpETS4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtProjPassword.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
			this.panelControl1.SuspendLayout();
			this.SuspendLayout();
			// 
			// ribbon
			// 
			this.ribbon.ApplicationButtonImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("ribbon.ApplicationButtonImageOptions.Image")));
			resources.ApplyResources(this.ribbon, "ribbon");
			this.ribbon.ExpandCollapseItem.Id = 0;
			this.ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbon.ExpandCollapseItem,
            this.ribbon.SearchEditItem});
			this.ribbon.MaxItemId = 1;
			this.ribbon.Name = "ribbon";
			this.ribbon.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2007;
			this.ribbon.StatusBar = this.ribbonStatusBar;
			this.ribbon.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;
			// 
			// ribbonStatusBar
			// 
			resources.ApplyResources(this.ribbonStatusBar, "ribbonStatusBar");
			this.ribbonStatusBar.Name = "ribbonStatusBar";
			this.ribbonStatusBar.Ribbon = this.ribbon;
			// 
			// clientPanel
			// 
			this.clientPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.clientPanel.Controls.Add(this.lblImportFromETS56);
			this.clientPanel.Controls.Add(this.grpETS4);
			this.clientPanel.Controls.Add(this.panelControl1);
			resources.ApplyResources(this.clientPanel, "clientPanel");
			this.clientPanel.Name = "clientPanel";
			// 
			// lblImportFromETS56
			// 
			this.lblImportFromETS56.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl1.Appearance.Font")));
            this.lblImportFromETS56.Appearance.ForeColor = System.Drawing.Color.FromArgb(0,18,96);
			this.lblImportFromETS56.Appearance.Options.UseFont = true;
			this.lblImportFromETS56.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.lblImportFromETS56, "lblImportFromETS56");
			this.lblImportFromETS56.Name = "lblImportFromETS56";
			// 
			// grpETS4
			// 
			this.grpETS4.Controls.Add(this.txtProjPassword);
			this.grpETS4.Controls.Add(this.lblProjPassword);
			this.grpETS4.Controls.Add(this.btnFileExportETS4);
			this.grpETS4.Controls.Add(this.lblFileNameETS4Export);
			resources.ApplyResources(this.grpETS4, "grpETS4");
			this.grpETS4.Name = "grpETS4";
			this.grpETS4.TabStop = false;
			this.grpETS4.EnabledChanged += new System.EventHandler(this.grpETS4_EnabledChanged);
			// 
			// txtProjPassword
			// 
			resources.ApplyResources(this.txtProjPassword, "txtProjPassword");
			this.txtProjPassword.MenuManager = this.ribbon;
			this.txtProjPassword.Name = "txtProjPassword";
			this.txtProjPassword.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtProjPassword.Properties.Appearance.Font")));
            this.txtProjPassword.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0,18,96);
			this.txtProjPassword.Properties.Appearance.Options.UseFont = true;
			this.txtProjPassword.Properties.Appearance.Options.UseForeColor = true;
			this.txtProjPassword.Properties.PasswordChar = '*';
			// 
			// lblProjPassword
			// 
			this.lblProjPassword.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblProjPassword.Appearance.Font")));
            this.lblProjPassword.Appearance.ForeColor = System.Drawing.Color.FromArgb(0,18,96);
			this.lblProjPassword.Appearance.Options.UseFont = true;
			this.lblProjPassword.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.lblProjPassword, "lblProjPassword");
			this.lblProjPassword.Name = "lblProjPassword";
			// 
			// btnFileExportETS4
			// 
			this.btnFileExportETS4.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnFileExportETS4.Appearance.Font")));
            this.btnFileExportETS4.Appearance.ForeColor = System.Drawing.Color.FromArgb(0,18,96);
			this.btnFileExportETS4.Appearance.Options.UseFont = true;
			this.btnFileExportETS4.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.btnFileExportETS4, "btnFileExportETS4");
			this.btnFileExportETS4.Name = "btnFileExportETS4";
			this.btnFileExportETS4.Click += new System.EventHandler(this.btnFileExportETS4_Click);
			// 
			// lblFileNameETS4Export
			// 
			this.lblFileNameETS4Export.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblFileNameETS4Export.Appearance.Font")));
            this.lblFileNameETS4Export.Appearance.ForeColor = System.Drawing.Color.FromArgb(0,18,96);
			this.lblFileNameETS4Export.Appearance.Options.UseFont = true;
			this.lblFileNameETS4Export.Appearance.Options.UseForeColor = true;
			this.lblFileNameETS4Export.Appearance.Options.UseTextOptions = true;
			this.lblFileNameETS4Export.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
			resources.ApplyResources(this.lblFileNameETS4Export, "lblFileNameETS4Export");
			this.lblFileNameETS4Export.Name = "lblFileNameETS4Export";
			// 
			// panelControl1
			// 
			this.panelControl1.Controls.Add(this.btnRoles);
			this.panelControl1.Controls.Add(this.btnEsc);
			this.panelControl1.Controls.Add(this.btnImports);
			resources.ApplyResources(this.panelControl1, "panelControl1");
			this.panelControl1.Name = "panelControl1";
			// 
			// btnRoles
			// 
			this.btnRoles.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnRoles.Appearance.Font")));
            this.btnRoles.Appearance.ForeColor = System.Drawing.Color.FromArgb(0,18,96);
			this.btnRoles.Appearance.Options.UseFont = true;
			this.btnRoles.Appearance.Options.UseForeColor = true;
			this.btnRoles.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnRoles.ImageOptions.Image")));
			resources.ApplyResources(this.btnRoles, "btnRoles");
			this.btnRoles.Name = "btnRoles";
			this.btnRoles.Click += new System.EventHandler(this.btnRoles_Click);
			// 
			// btnEsc
			// 
			this.btnEsc.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnEsc.Appearance.Font")));
            this.btnEsc.Appearance.ForeColor = System.Drawing.Color.FromArgb(0,18,96);
			this.btnEsc.Appearance.Options.UseFont = true;
			this.btnEsc.Appearance.Options.UseForeColor = true;
			this.btnEsc.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.btnEsc, "btnEsc");
			this.btnEsc.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnEsc.ImageOptions.Image")));
			this.btnEsc.Name = "btnEsc";
			this.btnEsc.Click += new System.EventHandler(this.btnEsc_Click);
			// 
			// btnImports
			// 
			this.btnImports.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnImports.Appearance.Font")));
            this.btnImports.Appearance.ForeColor = System.Drawing.Color.FromArgb(0,18,96);
			this.btnImports.Appearance.Options.UseFont = true;
			this.btnImports.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.btnImports, "btnImports");
			this.btnImports.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnImports.ImageOptions.Image")));
			this.btnImports.Name = "btnImports";
			this.btnImports.Click += new System.EventHandler(this.btnImports_Click);
			// 
			// ETSImport
			// 
			this.AcceptButton = this.btnImports;
			this.AllowFormGlass = DevExpress.Utils.DefaultBoolean.False;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnEsc;
			this.ControlBox = false;
			this.Controls.Add(this.clientPanel);
			this.Controls.Add(this.ribbonStatusBar);
			this.Controls.Add(this.ribbon);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ETSImport";
			this.Ribbon = this.ribbon;
			this.StatusBar = this.ribbonStatusBar;
			this.Load += new System.EventHandler(this.ETSImport_Load);
			((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
			this.clientPanel.ResumeLayout(false);
			this.clientPanel.PerformLayout();
			this.grpETS4.ResumeLayout(false);
			this.grpETS4.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtProjPassword.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
			this.panelControl1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
		#endregion

		
		
	}
}
