/*
 * Dialog for editing the encryption settings of the plant at PlantsFunctions.CurrentPlantIndex: a
 * checkbox that turns encryption on and a masked box for the key. On Load the stored key is
 * decrypted into the box. After that, each edit of either control is written straight into that
 * plant record, and the key is re-encrypted on every change. The AnotherFunctionIsRun flag, shared
 * by Load and both change handlers, silences the handlers while code itself sets the controls.
 * Confirm only sets DialogResult to OK, after checking that an enabled key is not blank.
 */
using BIG.Static;
using BIG.Static.Enum;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors. Controls;
using MLRuntime;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Melveto.WCS.Package
{
    /// <summary>
    /// Interfaccia proprietà crittografia parametri impianto attualmente attivo e connesso
    /// </summary>
    public class CryptographySettings : RibbonForm
    {
        /// <summary>
        /// Componente contenitore di tutti gli elementi dell'applicazione.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Indica che una modifica dei controlli è in corso da codice.
        /// </summary>
        private bool AnotherFunctionIsRun;

        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraEditors.PanelControl clientPanel;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SimpleButton btnConfirmation;
        private DevExpress.XtraEditors.SimpleButton btnEsc;
        /// <summary>
        /// Shows the key in clear text behind a password mask; the plant record keeps only the
        /// encrypted form.
        /// </summary>
        private DevExpress.XtraEditors.TextEdit txtCryptoKeyServerWCS;
        private DevExpress.XtraEditors.LabelControl labelControl30;
        private DevExpress.XtraEditors.CheckEdit ckUseCryptography;

        #region " Windows Form Designer generated code "

        /// <summary>
        /// Costruttore di default
        /// </summary>
        public CryptographySettings()
        {
            //Required by Windows Form Designer
            InitializeComponent();
            // Icon choice depends on the licence globals and on whether this is a client install.
            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);

            //it accept the language changed
            MLRuntime.MLRuntime.LanguageChanged += ml_UpdateControls;

            //the event for delete
            this.Disposed += CryptographySettings_Disposed;
        }

        /// <summary>
        /// Chiudi la finestra
        /// </summary>
        private void btnEsc_Click(object sender, System.EventArgs e)
        {
            // Closing with Cancel copies nothing back, but any edits the change handlers already
            // wrote into the plant record remain there.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// Conferma i dati
        /// </summary>
        private void btnConfirmation_Click(object sender, EventArgs e)
        {
            // Controllo: deve essere specificata la stringa per la crittografia
            if (ckUseCryptography.Checked && txtCryptoKeyServerWCS.Text.Trim().Length == 0)
            {
                // Checked with a blank or whitespace-only key: the dialog stays open because
                // DialogResult is never set. This can happen when the box is checked and no key is
                // typed.
                MessageBox.Show(MultiLang.ml.ml_string(1352, "Chiave di crittografia non specificata!"));
                txtCryptoKeyServerWCS.Focus();
                return;
            }

            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Caricamento delle impostazioni di crittografia dell'impianto corrente
        /// </summary>
        private void CryptographySettings_Load(object sender, EventArgs e)
        {
            // Set before touching the controls so the Checked and Text assignments below do not
            // run their change handlers and write back into the plant record.
            AnotherFunctionIsRun = true;

            // Checked is set first, so Enabled on the next line reflects the stored flag.
            ckUseCryptography.Checked = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].UseCrypto;
            txtCryptoKeyServerWCS.Enabled = ckUseCryptography.Checked;
            // The stored key is decrypted with the same algorithm and passphrase that
            // txtCryptoKeyServerWCS_EditValueChanged uses to encrypt it.
            txtCryptoKeyServerWCS.Text = Cryptography.DecryptMessage(CryptographyAlgorithm.Default, PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CryptoKey, "CRYPTO_PASSPHRASE_PLACEHOLDER");

            AnotherFunctionIsRun = false;
        }

        /// <summary>
        /// Mirrors the checkbox into UseCrypto immediately. Unchecking also wipes the key from both
        /// the box and the plant record.
        /// </summary>
        private void ckUseCryptography_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (AnotherFunctionIsRun) return;

                PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].UseCrypto = ckUseCryptography.Checked;

                if (ckUseCryptography.Checked)
                    //abilitazione controlli dipendenti
                    txtCryptoKeyServerWCS.Enabled = true;
                else
                {
                    // Raised so clearing Text below does not re-enter
                    // txtCryptoKeyServerWCS_EditValueChanged.
                    AnotherFunctionIsRun = true;

                    //svuota e disabilita la chiave di crittografia
                    txtCryptoKeyServerWCS.Enabled = false;
                    txtCryptoKeyServerWCS.Text = String.Empty;
                    PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CryptoKey = "";

                    AnotherFunctionIsRun = false;
                }
            }
            catch (Exception exj)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "ckUseCryptography_CheckedChanged", exj.Message);
                // Resets the flag in case the failure came between setting and clearing it;
                // otherwise both handlers would stay muted for the life of the form.
                AnotherFunctionIsRun = false;
            }
        }

        /// <summary>
        /// Runs on every keystroke. For example, when the last character is deleted or the text is
        /// only "  ", Trim gives "". Unchecking the box then fires
        /// ckUseCryptography_CheckedChanged, which sets UseCrypto false, disables the box and
        /// clears CryptoKey.
        /// </summary>
        private void txtCryptoKeyServerWCS_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (AnotherFunctionIsRun) return;

                if (this.txtCryptoKeyServerWCS.Text.Trim() == "")
                    // disabilita
                    ckUseCryptography.Checked = false;
                else
                {
                    // abilita
                    PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].UseCrypto = true;

                    // The untrimmed text is encrypted, so leading and trailing spaces become part
                    // of the stored key.
                    string encryptedString = Cryptography.EncryptMessage(CryptographyAlgorithm.Default, this.txtCryptoKeyServerWCS.Text, "CRYPTO_PASSPHRASE_PLACEHOLDER");

                    PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CryptoKey = encryptedString;
                }
            }
            catch (Exception exj)
            {
                // No flag reset is needed here: this handler never raises the flag, and the nested
                // CheckedChanged handler resets it in its own catch.
                Globals.BigLogger.Log(99, this.GetType().Name, "txtCryptoKeyServerWCS_EditValueChanged", exj.Message);
            }
        }

        /// <summary>Applica le traduzioni correnti al form</summary>
        protected virtual void ml_UpdateControls()
        {
            // Each caption is fetched by a numeric string id with an Italian fallback text. In
            // this class it runs only from LanguageChanged; the first captions come from the
            // resources applied in InitializeComponent.
            btnConfirmation.Text = MultiLang.ml.ml_string(62, "Conferma");
            btnEsc.Text = MultiLang.ml.ml_string(37, "Esci");
            ckUseCryptography.Properties.Caption = MultiLang.ml.ml_string(419, "Abilita la Crittografia per la comunicazione verso il Server WCS");
            this.Text = MultiLang.ml.ml_string(1351, "Parametri di crittografia server WCS");
            this.labelControl30.Text = MultiLang.ml.ml_string(418, "Chiave di Crittografia");
        }

        public void CryptographySettings_Disposed(object sender, EventArgs e)
        {
            // Pairs with the subscription in the constructor. Without it, the static event would
            // keep the disposed form reachable and would update its disposed controls on the next
            // language change.
            MLRuntime.MLRuntime.LanguageChanged -= ml_UpdateControls;
        }

        #endregion

        /// <summary>
        /// Elimina le risorse in uso
        /// </summary>
        /// <param name="disposing">True per eliminare le risorse, False altrimenti</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            // The base call disposes the child controls added to the form.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Componenti del form e rispetivi settaggi
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CryptographySettings));
			this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
			this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
			this.clientPanel = new DevExpress.XtraEditors.PanelControl();
			this.txtCryptoKeyServerWCS = new DevExpress.XtraEditors.TextEdit();
			this.labelControl30 = new DevExpress.XtraEditors.LabelControl();
			this.ckUseCryptography = new DevExpress.XtraEditors.CheckEdit();
			this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
			this.btnConfirmation = new DevExpress.XtraEditors.SimpleButton();
			this.btnEsc = new DevExpress.XtraEditors.SimpleButton();
			((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
			this.clientPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtCryptoKeyServerWCS.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ckUseCryptography.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
			this.panelControl1.SuspendLayout();
			this.SuspendLayout();
			// 
			// ribbon
			// 
			resources.ApplyResources(this.ribbon, "ribbon");
			this.ribbon.ExpandCollapseItem.Id = 0;
			this.ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbon.ExpandCollapseItem});
			this.ribbon.MaxItemId = 1;
			this.ribbon.Name = "ribbon";
			this.ribbon.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2007;
			this.ribbon.ShowCategoryInCaption = false;
			this.ribbon.ShowExpandCollapseButton = DevExpress.Utils.DefaultBoolean.False;
			this.ribbon.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Show;
			this.ribbon.ShowToolbarCustomizeItem = false;
			this.ribbon.StatusBar = this.ribbonStatusBar;
			this.ribbon.Toolbar.ShowCustomizeItem = false;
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
			this.clientPanel.Controls.Add(this.txtCryptoKeyServerWCS);
			this.clientPanel.Controls.Add(this.labelControl30);
			this.clientPanel.Controls.Add(this.ckUseCryptography);
			this.clientPanel.Controls.Add(this.panelControl1);
			resources.ApplyResources(this.clientPanel, "clientPanel");
			this.clientPanel.Name = "clientPanel";
			// 
			// txtCryptoKeyServerWCS
			// 
			resources.ApplyResources(this.txtCryptoKeyServerWCS, "txtCryptoKeyServerWCS");
			this.txtCryptoKeyServerWCS.MenuManager = this.ribbon;
			this.txtCryptoKeyServerWCS.Name = "txtCryptoKeyServerWCS";
			this.txtCryptoKeyServerWCS.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtCryptoKeyServerWCS.Properties.Appearance.Font")));
			this.txtCryptoKeyServerWCS.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("txtCryptoKeyServerWCS.Properties.Appearance.ForeColor")));
			this.txtCryptoKeyServerWCS.Properties.Appearance.Options.UseFont = true;
			this.txtCryptoKeyServerWCS.Properties.Appearance.Options.UseForeColor = true;
			this.txtCryptoKeyServerWCS.Properties.PasswordChar = '●';
			this.txtCryptoKeyServerWCS.EditValueChanged += new System.EventHandler(this.txtCryptoKeyServerWCS_EditValueChanged);
			// 
			// labelControl30
			// 
			this.labelControl30.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl30.Appearance.Font")));
			this.labelControl30.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelControl30.Appearance.ForeColor")));
			this.labelControl30.Appearance.Options.UseFont = true;
			this.labelControl30.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.labelControl30, "labelControl30");
			this.labelControl30.Name = "labelControl30";
			// 
			// ckUseCryptography
			// 
			resources.ApplyResources(this.ckUseCryptography, "ckUseCryptography");
			this.ckUseCryptography.MenuManager = this.ribbon;
			this.ckUseCryptography.Name = "ckUseCryptography";
			this.ckUseCryptography.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("ckUseCryptography.Properties.Appearance.Font")));
			this.ckUseCryptography.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("ckUseCryptography.Properties.Appearance.ForeColor")));
			this.ckUseCryptography.Properties.Appearance.Options.UseFont = true;
			this.ckUseCryptography.Properties.Appearance.Options.UseForeColor = true;
			this.ckUseCryptography.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("ckUseCryptography.Properties.AppearanceDisabled.Font")));
			this.ckUseCryptography.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("ckUseCryptography.Properties.AppearanceDisabled.ForeColor")));
			this.ckUseCryptography.Properties.AppearanceDisabled.Options.UseFont = true;
			this.ckUseCryptography.Properties.AppearanceDisabled.Options.UseForeColor = true;
			this.ckUseCryptography.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("ckUseCryptography.Properties.AppearanceFocused.Font")));
			this.ckUseCryptography.Properties.AppearanceFocused.ForeColor = ((System.Drawing.Color)(resources.GetObject("ckUseCryptography.Properties.AppearanceFocused.ForeColor")));
			this.ckUseCryptography.Properties.AppearanceFocused.Options.UseFont = true;
			this.ckUseCryptography.Properties.AppearanceFocused.Options.UseForeColor = true;
			this.ckUseCryptography.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("ckUseCryptography.Properties.AppearanceReadOnly.Font")));
			this.ckUseCryptography.Properties.AppearanceReadOnly.ForeColor = ((System.Drawing.Color)(resources.GetObject("ckUseCryptography.Properties.AppearanceReadOnly.ForeColor")));
			this.ckUseCryptography.Properties.AppearanceReadOnly.Options.UseFont = true;
			this.ckUseCryptography.Properties.AppearanceReadOnly.Options.UseForeColor = true;
			this.ckUseCryptography.Properties.Caption = resources.GetString("ckUseCryptography.Properties.Caption");
			this.ckUseCryptography.CheckedChanged += new System.EventHandler(this.ckUseCryptography_CheckedChanged);
			// 
			// panelControl1
			// 
			this.panelControl1.Controls.Add(this.btnConfirmation);
			this.panelControl1.Controls.Add(this.btnEsc);
			resources.ApplyResources(this.panelControl1, "panelControl1");
			this.panelControl1.Name = "panelControl1";
			// 
			// btnConfirmation
			// 
			this.btnConfirmation.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnConfirmation.Appearance.Font")));
			this.btnConfirmation.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnConfirmation.Appearance.ForeColor")));
			this.btnConfirmation.Appearance.Options.UseFont = true;
			this.btnConfirmation.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(this.btnConfirmation, "btnConfirmation");
			this.btnConfirmation.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnConfirmation.ImageOptions.Image")));
			this.btnConfirmation.Name = "btnConfirmation";
			this.btnConfirmation.Click += new System.EventHandler(this.btnConfirmation_Click);
			// 
			// btnEsc
			// 
			this.btnEsc.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnEsc.Appearance.Font")));
			this.btnEsc.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnEsc.Appearance.ForeColor")));
			this.btnEsc.Appearance.Options.UseFont = true;
			this.btnEsc.Appearance.Options.UseForeColor = true;
			this.btnEsc.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.btnEsc, "btnEsc");
			this.btnEsc.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnEsc.ImageOptions.Image")));
			this.btnEsc.Name = "btnEsc";
			this.btnEsc.Click += new System.EventHandler(this.btnEsc_Click);
			// 
			// CryptographySettings
			// 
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
			this.Name = "CryptographySettings";
			this.Ribbon = this.ribbon;
			this.StatusBar = this.ribbonStatusBar;
			this.Load += new System.EventHandler(this.CryptographySettings_Load);
			((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
			this.clientPanel.ResumeLayout(false);
			this.clientPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtCryptoKeyServerWCS.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ckUseCryptography.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
			this.panelControl1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

        }
    }
}
