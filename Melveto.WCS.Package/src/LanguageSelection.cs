/*
 * A dialog where the logged-in user picks one of five interface languages. On load it checks the
 * radio button that matches the user's stored DefaultLanguage, and clicking a picture checks its
 * paired radio button. The confirm button maps the checked radio button to a CultureInfo. Only
 * when that culture's tag differs from the stored one does it save the tag, switch the UI culture,
 * broadcast the change and close with OK. Every other path closes with Cancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using System.Resources;
using System.Threading;
using DevExpress.XtraBars;
using MLRuntime;
using ML = MLRuntime.MLRuntime;

#region --- LanguageSelection ---
namespace Melveto.WCS.Package
{
    public class LanguageSelection : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        #region Private Fields

        private IContainer components;
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraEditors.PanelControl clientPanel;
        private DevExpress.XtraEditors.PictureEdit pictureEdit1;
        private DevExpress.XtraEditors.PanelControl pnButtons;
        private DevExpress.XtraEditors.SimpleButton simpleButton2;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraEditors.PictureEdit pictureEdit2;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl lblSelect;
        private DevExpress.XtraEditors.PictureEdit pictureEdit5;
        private DevExpress.XtraEditors.PictureEdit pictureEdit4;
        private DevExpress.XtraEditors.PictureEdit pictureEdit3;
        private RadioButton radioFr;
        private RadioButton radioIt;
        private RadioButton radioDe;
        private RadioButton radioEs;
        private RadioButton radioEn;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        #endregion Private Fields

        #region Constructors
        public LanguageSelection()
		{
			InitializeComponent();
			ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);

			// LanguageChanged is reached through the type alias ML, so it is static and keeps this
			// form reachable. The Disposed handler removes the subscription so a closed form no
			// longer receives broadcasts.
			ML.LanguageChanged += ml_UpdateControls;
            this.Disposed += LanguageSelection_Disposed;
		}
		#endregion Constructors


		#region Protected Methods

		/// <summary>
		/// Empty hook run on every LanguageChanged broadcast, including the one this form raises
		/// itself when OK is pressed. A derived form can override it to refresh its own texts.
		/// </summary>
		protected virtual void ml_UpdateControls()
		{
		}

		#endregion Protected Methods

		#region Public Methods
		public void LanguageSelection_Disposed(object sender, EventArgs e)
		{
			ML.LanguageChanged -= ml_UpdateControls;
		}

		#endregion Public Methods

		#region Events Handling
		private void simpleButton1_Click(object sender, EventArgs e)
		{
			// The designer also gives this button DialogResult.Cancel and makes it the form's
			// CancelButton, so pressing Esc closes the form the same way.
			this.DialogResult = DialogResult.Cancel;
		}

		private void pictureEdit1_Click(object sender, EventArgs e)
		{
			radioIt.Checked = true;
		}

		private void pictureEdit2_Click(object sender, EventArgs e)
		{
			radioFr.Checked = true;
		}

		private void pictureEdit3_Click(object sender, EventArgs e)
		{
			radioEn.Checked = true;
		}

		private void pictureEdit4_Click(object sender, EventArgs e)
		{
			radioEs.Checked = true;
		}

		private void pictureEdit5_Click(object sender, EventArgs e)
		{
			radioDe.Checked = true;
		}

		private void simpleButton2_Click(object sender, EventArgs e)
		{
			CultureInfo myCi=null;
			// Each radio button maps to a fixed LCID. The buttons share one panel, so at most one
			// is checked. If none is checked, myCi stays null and the dialog cancels.
			if(radioIt.Checked)
				myCi = new CultureInfo(1040);
			else if(radioEn.Checked)
				myCi = new CultureInfo(1033);
			else if(radioFr.Checked)
				myCi = new CultureInfo(1036);
			else if(radioEs.Checked)
				myCi = new CultureInfo(1034);
			else if(radioDe.Checked)
				myCi = new CultureInfo(1031);
				
			if(myCi != null)
			{
				// The comparison uses IETF tags. Picking the language already stored skips the
				// database write and the broadcast, and closes with Cancel.
				if(Globals.CurrentUserLogged.DefaultLanguage != myCi.IetfLanguageTag)
				{
					Globals.CurrentUserLogged.DefaultLanguage = myCi.IetfLanguageTag;
					// Saves the tag in the SETTINGS row found by this user's ID, with NAME set to
					// DefaultLanguage and the tag in the Value column.
					BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { "ID_USER" }, new string[] { Globals.CurrentUserLogged.ID.ToString() }, "NAME", "DefaultLanguage", "Value", Globals.CurrentUserLogged.DefaultLanguage);

					// Only the current thread's UI culture changes. It is set before the broadcast
					// so handlers that read CurrentUICulture see the new culture.
					Thread.CurrentThread.CurrentUICulture = myCi;

					ML.BroadcastLanguageChanged();

					this.DialogResult = DialogResult.OK;
				}
				else
					this.DialogResult = DialogResult.Cancel;
			}
			else
				this.DialogResult = DialogResult.Cancel;
		}

		private void LanguageSelection_Load(object sender, EventArgs e)
		{
			// This is a substring test where the first match wins, so "en-US" checks radioEn. A
			// tag matching none of the five leaves every button unchecked, and confirming then
			// cancels.
			if(Globals.CurrentUserLogged.DefaultLanguage.Contains("it"))
			{
				radioIt.Checked = true;
			}
			else if(Globals.CurrentUserLogged.DefaultLanguage.Contains("en"))
			{
				radioEn.Checked = true;
			}
			else if(Globals.CurrentUserLogged.DefaultLanguage.Contains("fr"))
			{
				radioFr.Checked = true;
			}
			else if(Globals.CurrentUserLogged.DefaultLanguage.Contains("es"))
			{
				radioEs.Checked = true;
			}
			else if(Globals.CurrentUserLogged.DefaultLanguage.Contains("de"))
			{
				radioDe.Checked = true;
			}
		}

		#endregion Events Handling

		#region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LanguageSelection));
			ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
			ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
			clientPanel = new DevExpress.XtraEditors.PanelControl();
			radioDe = new RadioButton();
			radioEs = new RadioButton();
			radioEn = new RadioButton();
			radioFr = new RadioButton();
			radioIt = new RadioButton();
			labelControl5 = new DevExpress.XtraEditors.LabelControl();
			labelControl4 = new DevExpress.XtraEditors.LabelControl();
			labelControl3 = new DevExpress.XtraEditors.LabelControl();
			labelControl2 = new DevExpress.XtraEditors.LabelControl();
			labelControl1 = new DevExpress.XtraEditors.LabelControl();
			lblSelect = new DevExpress.XtraEditors.LabelControl();
			pictureEdit5 = new DevExpress.XtraEditors.PictureEdit();
			pictureEdit4 = new DevExpress.XtraEditors.PictureEdit();
			pictureEdit3 = new DevExpress.XtraEditors.PictureEdit();
			pictureEdit2 = new DevExpress.XtraEditors.PictureEdit();
			pictureEdit1 = new DevExpress.XtraEditors.PictureEdit();
			pnButtons = new DevExpress.XtraEditors.PanelControl();
			simpleButton2 = new DevExpress.XtraEditors.SimpleButton();
			simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
			((ISupportInitialize)(ribbon)).BeginInit();
			((ISupportInitialize)(clientPanel)).BeginInit();
			clientPanel.SuspendLayout();
			((ISupportInitialize)(pictureEdit5.Properties)).BeginInit();
			((ISupportInitialize)(pictureEdit4.Properties)).BeginInit();
			((ISupportInitialize)(pictureEdit3.Properties)).BeginInit();
			((ISupportInitialize)(pictureEdit2.Properties)).BeginInit();
			((ISupportInitialize)(pictureEdit1.Properties)).BeginInit();
			((ISupportInitialize)(pnButtons)).BeginInit();
			pnButtons.SuspendLayout();
			SuspendLayout();
			// 
			// ribbon
			// 
			resources.ApplyResources(ribbon, "ribbon");
			// 
			// 
			// 
			ribbon.ExpandCollapseItem.Id = 0;
			ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            ribbon.ExpandCollapseItem});
			ribbon.MaxItemId = 1;
			ribbon.Name = "ribbon";
			ribbon.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2010;
			ribbon.ShowCategoryInCaption = false;
			ribbon.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Hide;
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
			clientPanel.Controls.Add(radioDe);
			clientPanel.Controls.Add(radioEs);
			clientPanel.Controls.Add(radioEn);
			clientPanel.Controls.Add(radioFr);
			clientPanel.Controls.Add(radioIt);
			clientPanel.Controls.Add(labelControl5);
			clientPanel.Controls.Add(labelControl4);
			clientPanel.Controls.Add(labelControl3);
			clientPanel.Controls.Add(labelControl2);
			clientPanel.Controls.Add(labelControl1);
			clientPanel.Controls.Add(lblSelect);
			clientPanel.Controls.Add(pictureEdit5);
			clientPanel.Controls.Add(pictureEdit4);
			clientPanel.Controls.Add(pictureEdit3);
			clientPanel.Controls.Add(pictureEdit2);
			clientPanel.Controls.Add(pictureEdit1);
			clientPanel.Controls.Add(pnButtons);
			resources.ApplyResources(clientPanel, "clientPanel");
			clientPanel.Name = "clientPanel";
			// 
			// radioDe
			// 
			resources.ApplyResources(radioDe, "radioDe");
			radioDe.Name = "radioDe";
			radioDe.TabStop = true;
			radioDe.UseVisualStyleBackColor = true;
			// 
			// radioEs
			// 
			resources.ApplyResources(radioEs, "radioEs");
			radioEs.Name = "radioEs";
			radioEs.TabStop = true;
			radioEs.UseVisualStyleBackColor = true;
			// 
			// radioEn
			// 
			resources.ApplyResources(radioEn, "radioEn");
			radioEn.Name = "radioEn";
			radioEn.TabStop = true;
			radioEn.UseVisualStyleBackColor = true;
			// 
			// radioFr
			// 
			resources.ApplyResources(radioFr, "radioFr");
			radioFr.Name = "radioFr";
			radioFr.TabStop = true;
			radioFr.UseVisualStyleBackColor = true;
			// 
			// radioIt
			// 
			resources.ApplyResources(radioIt, "radioIt");
			radioIt.Name = "radioIt";
			radioIt.TabStop = true;
			radioIt.UseVisualStyleBackColor = true;
			// 
			// labelControl5
			// 
			labelControl5.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl5.Appearance.Font")));
			labelControl5.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelControl5.Appearance.ForeColor")));
			labelControl5.Appearance.Options.UseFont = true;
			labelControl5.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(labelControl5, "labelControl5");
			labelControl5.Name = "labelControl5";
			// 
			// labelControl4
			// 
			labelControl4.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl4.Appearance.Font")));
			labelControl4.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelControl4.Appearance.ForeColor")));
			labelControl4.Appearance.Options.UseFont = true;
			labelControl4.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(labelControl4, "labelControl4");
			labelControl4.Name = "labelControl4";
			// 
			// labelControl3
			// 
			labelControl3.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl3.Appearance.Font")));
			labelControl3.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelControl3.Appearance.ForeColor")));
			labelControl3.Appearance.Options.UseFont = true;
			labelControl3.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(labelControl3, "labelControl3");
			labelControl3.Name = "labelControl3";
			// 
			// labelControl2
			// 
			labelControl2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl2.Appearance.Font")));
			labelControl2.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelControl2.Appearance.ForeColor")));
			labelControl2.Appearance.Options.UseFont = true;
			labelControl2.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(labelControl2, "labelControl2");
			labelControl2.Name = "labelControl2";
			// 
			// labelControl1
			// 
			labelControl1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl1.Appearance.Font")));
			labelControl1.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelControl1.Appearance.ForeColor")));
			labelControl1.Appearance.Options.UseFont = true;
			labelControl1.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(labelControl1, "labelControl1");
			labelControl1.Name = "labelControl1";
			// 
			// lblSelect
			// 
			lblSelect.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblSelect.Appearance.Font")));
			lblSelect.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblSelect.Appearance.ForeColor")));
			lblSelect.Appearance.Options.UseFont = true;
			lblSelect.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(lblSelect, "lblSelect");
			lblSelect.Name = "lblSelect";
			// 
			// pictureEdit5
			// 
			resources.ApplyResources(pictureEdit5, "pictureEdit5");
			pictureEdit5.MenuManager = ribbon;
			pictureEdit5.Name = "pictureEdit5";
			pictureEdit5.Properties.NullText = resources.GetString("pictureEdit5.Properties.NullText");
			pictureEdit5.Properties.ShowMenu = false;
			pictureEdit5.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
			pictureEdit5.Properties.ZoomAccelerationFactor = 1D;
			pictureEdit5.ShowToolTips = false;
			pictureEdit5.Click += pictureEdit5_Click;
			// 
			// pictureEdit4
			// 
			resources.ApplyResources(pictureEdit4, "pictureEdit4");
			pictureEdit4.MenuManager = ribbon;
			pictureEdit4.Name = "pictureEdit4";
			pictureEdit4.Properties.NullText = resources.GetString("pictureEdit4.Properties.NullText");
			pictureEdit4.Properties.ShowMenu = false;
			pictureEdit4.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
			pictureEdit4.Properties.ZoomAccelerationFactor = 1D;
			pictureEdit4.ShowToolTips = false;
			pictureEdit4.Click += pictureEdit4_Click;
			// 
			// pictureEdit3
			// 
			resources.ApplyResources(pictureEdit3, "pictureEdit3");
			pictureEdit3.MenuManager = ribbon;
			pictureEdit3.Name = "pictureEdit3";
			pictureEdit3.Properties.NullText = resources.GetString("pictureEdit3.Properties.NullText");
			pictureEdit3.Properties.ShowMenu = false;
			pictureEdit3.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
			pictureEdit3.Properties.ZoomAccelerationFactor = 1D;
			pictureEdit3.ShowToolTips = false;
			pictureEdit3.Click += pictureEdit3_Click;
			// 
			// pictureEdit2
			// 
			resources.ApplyResources(pictureEdit2, "pictureEdit2");
			pictureEdit2.MenuManager = ribbon;
			pictureEdit2.Name = "pictureEdit2";
			pictureEdit2.Properties.NullText = resources.GetString("pictureEdit2.Properties.NullText");
			pictureEdit2.Properties.ShowMenu = false;
			pictureEdit2.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
			pictureEdit2.Properties.ZoomAccelerationFactor = 1D;
			pictureEdit2.ShowToolTips = false;
			pictureEdit2.Click += pictureEdit2_Click;
			// 
			// pictureEdit1
			// 
			resources.ApplyResources(pictureEdit1, "pictureEdit1");
			pictureEdit1.MenuManager = ribbon;
			pictureEdit1.Name = "pictureEdit1";
			pictureEdit1.Properties.NullText = resources.GetString("pictureEdit1.Properties.NullText");
			pictureEdit1.Properties.ShowMenu = false;
			pictureEdit1.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
			pictureEdit1.Properties.ZoomAccelerationFactor = 1D;
			pictureEdit1.ShowToolTips = false;
			pictureEdit1.Click += pictureEdit1_Click;
			// 
			// pnButtons
			// 
			pnButtons.Controls.Add(simpleButton2);
			pnButtons.Controls.Add(simpleButton1);
			resources.ApplyResources(pnButtons, "pnButtons");
			pnButtons.Name = "pnButtons";
			// 
			// simpleButton2
			// 
			simpleButton2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("simpleButton2.Appearance.Font")));
			simpleButton2.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("simpleButton2.Appearance.ForeColor")));
			simpleButton2.Appearance.Options.UseFont = true;
			simpleButton2.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(simpleButton2, "simpleButton2");
			simpleButton2.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("simpleButton2.ImageOptions.Image")));
			simpleButton2.Name = "simpleButton2";
			simpleButton2.Click += simpleButton2_Click;
			// 
			// simpleButton1
			// 
			simpleButton1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("simpleButton1.Appearance.Font")));
			simpleButton1.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("simpleButton1.Appearance.ForeColor")));
			simpleButton1.Appearance.Options.UseFont = true;
			simpleButton1.Appearance.Options.UseForeColor = true;
			simpleButton1.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(simpleButton1, "simpleButton1");
			simpleButton1.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("simpleButton1.ImageOptions.Image")));
			simpleButton1.Name = "simpleButton1";
			simpleButton1.Click += simpleButton1_Click;
			// 
			// LanguageSelection
			// 
			AllowFormGlass = DevExpress.Utils.DefaultBoolean.False;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = simpleButton1;
			ControlBox = false;
			Controls.Add(clientPanel);
			Controls.Add(ribbonStatusBar);
			Controls.Add(ribbon);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "LanguageSelection";
			Ribbon = ribbon;
			StatusBar = ribbonStatusBar;
			Load += LanguageSelection_Load;
			((ISupportInitialize)(ribbon)).EndInit();
			((ISupportInitialize)(clientPanel)).EndInit();
			clientPanel.ResumeLayout(false);
			clientPanel.PerformLayout();
			((ISupportInitialize)(pictureEdit5.Properties)).EndInit();
			((ISupportInitialize)(pictureEdit4.Properties)).EndInit();
			((ISupportInitialize)(pictureEdit3.Properties)).EndInit();
			((ISupportInitialize)(pictureEdit2.Properties)).EndInit();
			((ISupportInitialize)(pictureEdit1.Properties)).EndInit();
			((ISupportInitialize)(pnButtons)).EndInit();
			pnButtons.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}

        #endregion Windows Form Designer generated code
        #endregion Component Designer generated code
    }
}
#endregion --- LanguageSelection ---
