/*
 * Runs a modal dialog that asks for a name and, when built with true, either one of three preset
 * devices or a device kind picked from a lookup filled by a database query. The constructor builds
 * the controls, applies localized texts and subscribes to language changes. Load then either fills
 * the lookup and preselects the address choice, or hides the choice controls and shrinks the form.
 * btnConfirmation_Click checks the input, writes the public result fields and closes, while Cancel
 * leaves Confirmation false. Exceptions in the handlers are logged and not rethrown.
 */
using BIG.Database.Classes;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Melveto.WCS.Package
{
    /// <summary>
    /// Dialog that asks for a name and, in master-function mode, a preset device or an
    /// address/object kind.
    /// </summary>
    public class NewMasterZoneFunction : RibbonForm
    {
        /// <summary>
        /// Set to true only just before a successful Close. Callers should read the returned fields
        /// only when it is true.
        /// </summary>
        public bool Confirmation = false;
        /// <summary>
        /// Set to the lookup value on the address path and to 0 on the preset paths; not assigned
        /// when the master-function mode is off.
        /// </summary>
        public int IDDeviceKind;
        /// <summary>
        /// Assigned only by the preset choices 0 to 2 in btnConfirmation_Click.
        /// </summary>
        public int IDMelvetoDevice;
        /// <summary>
        /// Read in Load and in btnConfirmation_Click to choose between the name-only dialog and the
        /// full one.
        /// </summary>
        private bool NewMasterFunction = false;

        private IContainer components = null;
        private RibbonControl ribbon;
        private RibbonStatusBar ribbonStatusBar;
        private PanelControl panelControl1;
        private SimpleButton btnConfirmation;
        private SimpleButton btnCancel;
        private LabelControl labelControl1;
        private TextEdit txtName;
        private LabelControl lblTypeAddress;
        private PanelControl clientPanel;
        private RadioGroup rdgrp;
        private LookUpEdit cboDeviceKind;

        /// <summary>
        /// Holds the entered name; written on confirmation whenever the name box is not empty.
        /// </summary>
        public string MasterZoneFunctionName = string.Empty;

        /// <summary>
        /// Backing list for cboDeviceKind, kept as a field so it can be cleared and refilled in
        /// place; the lookup reads it through the member names Value and Description set in
        /// LoadcboDeviceKind.
        /// </summary>
        private List<WCSComboItem<int>> deviceKinds = new List<WCSComboItem<int>>();

        public NewMasterZoneFunction(bool BIGMasterFunctionDB)
        {
            InitializeComponent();
            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);
            // Must run after InitializeComponent, because it indexes Columns[0] and Items[0..3],
            // which only exist once the designer code has built them.
            ml_UpdateControls();

            // Setting the flag after ml_UpdateControls is still in time, because Load reads it and
            // Load runs only when the form is first shown.
            this.NewMasterFunction = BIGMasterFunctionDB;
            // The handler is removed again in NewMasterZoneFunction_Disposed, so the static event
            // stops calling into a disposed form.
            MLRuntime.MLRuntime.LanguageChanged += ml_UpdateControls;
            // The form unsubscribes itself on disposal, so the caller only has to dispose it after
            // reading the results.
            this.Disposed += new EventHandler(NewMasterZoneFunction_Disposed);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Esc also lands here because btnCancel is the CancelButton. Its DialogResult makes
            // ShowDialog return Cancel.
            this.Confirmation = false;
            this.Close();
        }

        private void rdgrp_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Index 3 is the address/object choice, and only that choice uses the device-kind
                // lookup. Indices 0 to 2 must stay in the same order as the cases in
                // btnConfirmation_Click.
                lblTypeAddress.Enabled = rdgrp.SelectedIndex == 3;
                cboDeviceKind.Enabled = rdgrp.SelectedIndex == 3;
            }
            catch (Exception ex)
            {
                // The error is only logged, so the enabled state of the label and lookup can stay
                // as it was before.
                Globals.BigLogger.Log(
                        global::BIG.Shared.Classes.Logger.LogLevel.LEVEL_ERROR,
                        this.GetType().Name,
                        "rdgrp_SelectedIndexChanged",
                        ex.Message);
            }
        }

        private void NewMasterZoneFunction_Load(object sender, EventArgs e)
        {
            try
            {
                // The flag decides the layout once, at load; it is not checked again if controls
                // change later.
                if (this.NewMasterFunction)
                {
                    this.LoadcboDeviceKind();
                    // Assigning the index raises SelectedIndexChanged only if it actually changes,
                    // so the two lines below also enable the controls when the index was already
                    // 3.
                    this.rdgrp.SelectedIndex = 3;
                    this.lblTypeAddress.Enabled = true;
                    this.cboDeviceKind.Enabled = true;
                }
                else
                {
                    // Only the visibility changes here; the radio group keeps its value, but
                    // btnConfirmation_Click ignores it in this mode.
                    this.cboDeviceKind.Visible = false;
                    this.lblTypeAddress.Visible = false;
                    this.rdgrp.Visible = false;
                    // Without the radio group and lookup, only the name row remains, so the height
                    // shrinks to 154.
                    this.Size = new Size(this.Width, 154);
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(
                        global::BIG.Shared.Classes.Logger.LogLevel.LEVEL_ERROR,
                        this.GetType().Name,
                        "NewMasterZoneFunction_Load",
                        ex.Message);
            }
        }

        private void LoadcboDeviceKind()
        {
            // Stays null when the query fails; the loops below run only when the query returns
            // true.
            List<BIGDeviceKindDB> _deviceKind = null;

            try
            {
                // The lookup is unbound while deviceKinds is cleared and refilled, and rebound
                // afterwards.
                this.cboDeviceKind.Properties.DataSource = null;
                this.deviceKinds.Clear();
                // The -1 entry is the "none" sentinel and is selected by default. Confirmation
                // rejects any value not above -1, so the user must pick a real kind. If the query
                // returns false, this is the only entry.
                this.deviceKinds.Add(new WCSComboItem<int>(-1, MultiLang.ml.ml_string(723, "Nessuno")));

                // Keeps only SIMONVIS gateway kinds and drops those whose data format starts with
                // "5.79".
                if (Globals.BigQuery.GetDeviceKindByWhereClause("[GATEWAYDATAFORMAT] NOT LIKE '5.79%' AND GATEWAY_KIND=" + ((int)BIGGateway_kind.SIMONVIS).ToString(), out _deviceKind))
                {
                    for (int i = 0; i < _deviceKind.Count; i++)
                    {
                        // Each kind gets the logged-in user's default language before the list is
                        // sorted and its names are read.
                        _deviceKind[i].UserLanguage = Globals.CurrentUserLogged.DefaultLanguage;
                    }
                    // Only the query results are sorted, and they are added after the sentinel, so
                    // the "none" entry always stays first.
                    _deviceKind.Sort();
                    for (int i = 0; i < _deviceKind.Count; i++)
                    {
                        // The text shows both name and format, e.g. a kind "X" with format "Y"
                        // appears as "X - Y".
                        this.deviceKinds.Add(new WCSComboItem<int>(_deviceKind[i].ID, _deviceKind[i].Name + " - " + _deviceKind[i].GatewayDataFormat));
                    }
                }

                // Rebinding after the list is filled makes the lookup pick up the new entries.
                this.cboDeviceKind.Properties.DataSource = deviceKinds;
                this.cboDeviceKind.Properties.ValueMember = "Value";
                this.cboDeviceKind.Properties.DisplayMember = "Description";
                // Selects the sentinel, so the user has to make an active choice before
                // confirming.
                this.cboDeviceKind.EditValue = -1;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(
                        global::BIG.Shared.Classes.Logger.LogLevel.LEVEL_ERROR,
                        this.GetType().Name,
                        "LoadcboDeviceKind",
                        ex.Message);
                // In debug mode the error is also shown to the user; otherwise the lookup may stay
                // unbound or partly filled.
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        private void btnConfirmation_Click(object sender, EventArgs e)
        {
            try
            {
                // Only an exactly empty string is rejected here.
                if (this.txtName.Text != string.Empty)
                {
                    // The name is stored before the selection is validated, so it is set even when
                    // the dialog stays open.
                    MasterZoneFunctionName = this.txtName.Text;

                    if (this.NewMasterFunction)
                    {
                        if (this.rdgrp.SelectedIndex == 3)
                        {
                            // For example, the sentinel value -1 fails this test and shows the
                            // message, while a kind with ID 7 passes and is returned.
                            if (Convert.ToInt32(this.cboDeviceKind.EditValue) > -1)
                            {
                                Confirmation = true;
                                // On this path IDMelvetoDevice keeps whatever value it had before.
                                this.IDDeviceKind = Convert.ToInt32(this.cboDeviceKind.EditValue);
                                // Close without a DialogResult makes ShowDialog return Cancel on
                                // this path too, so callers must test Confirmation and not the
                                // dialog result.
                                this.Close();
                            }
                            else
                                MessageBox.Show(MultiLang.ml.ml_string(905, "Selezionare una Tipologia di Indirizzo/Oggetto"));
                        }
                        else
                        {
                            // Preset devices return IDMelvetoDevice and set IDDeviceKind to 0. The
                            // address path returns IDDeviceKind and leaves IDMelvetoDevice
                            // untouched.
                            switch (this.rdgrp.SelectedIndex)
                            {
                                // Each preset index maps to a device ID from Globals; the order
                                // must match Items[0] to Items[2] in ml_UpdateControls.
                                case 0:
                                    this.IDMelvetoDevice = Globals.IDMelvetoBlindShutterActuatorDevice;
                                    break;
                                case 1:
                                    this.IDMelvetoDevice = Globals.IDMelvetoDimmer2Fold;
                                    break;
                                case 2:
                                    this.IDMelvetoDevice = Globals.IDMelvetoThermostatDevice;
                                    break;
                            }
                            // Zero marks "no device kind", so a caller can tell a preset device
                            // from an address choice.
                            this.IDDeviceKind = 0;
                            Confirmation = true;
                            this.Close();
                        }
                    }
                    else
                    {
                        // Without the master-function mode, only MasterZoneFunctionName is
                        // returned.
                        Confirmation = true;
                        this.Close();
                    }
                }
                else
                    MessageBox.Show(MultiLang.ml.ml_string(906, "E' necessario definire un nome per il nuovo oggetto!!!"));
            }
            catch (Exception ex)
            {
                // Logged without rethrowing; Confirmation stays at its previous value, so the
                // dialog stays open unless Close was already reached.
                Globals.BigLogger.Log(
                        global::BIG.Shared.Classes.Logger.LogLevel.LEVEL_ERROR,
                        this.GetType().Name,
                        "btnConfirmation_Click",
                        ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }
        #region Multi Language UI

        /// <summary>
        /// Called once from the constructor and again on each LanguageChanged event, so it only
        /// sets texts and can run any number of times. Every text comes from a numbered string with
        /// a default.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
            Text = MultiLang.ml.ml_string(58, "Nuovo");
            btnCancel.Text = MultiLang.ml.ml_string(75, "Annulla");
            btnConfirmation.Text = MultiLang.ml.ml_string(62, "Conferma");

            //colonna Description
            this.cboDeviceKind.Properties.Columns[0].Caption = MultiLang.ml.ml_string(1319, "Description");
            this.cboDeviceKind.Properties.NullText = MultiLang.ml.ml_string(10248, "[EditValue is null]");

            labelControl1.Text = MultiLang.ml.ml_string(56, "Nome");
            lblTypeAddress.Text = MultiLang.ml.ml_string(240, "Tipologia");

            rdgrp.Properties.Items[0].Description = MultiLang.ml.ml_string(1358, "Dispositivo Attuatore Tapparelle");
            rdgrp.Properties.Items[1].Description = MultiLang.ml.ml_string(1393, "Dispositivo Dimmer");
            rdgrp.Properties.Items[2].Description = MultiLang.ml.ml_string(513, "Dispositivo Termostato");
            rdgrp.Properties.Items[3].Description = MultiLang.ml.ml_string(512, "Indirizzo/Oggetto");
        }

        /// <summary>
        /// Public because it is attached as a Disposed handler; detaching ml_UpdateControls keeps
        /// the static event from holding this form alive.
        /// </summary>
        public void NewMasterZoneFunction_Disposed(object sender, EventArgs e)
        {
            MLRuntime.MLRuntime.LanguageChanged -= ml_UpdateControls;
        }
        #endregion

        /// <summary>
        /// base.Dispose disposes the child controls and raises Disposed, which runs the unsubscribe
        /// above.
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
        /// Builds the four-item radio group, the one-column lookup and the buttons, taking layout
        /// and default texts from resources, and wires the Click, SelectedIndexChanged and Load
        /// handlers. AcceptButton makes Enter run btnConfirmation_Click, and CancelButton makes Esc
        /// run btnCancel_Click.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NewMasterZoneFunction));
            this.ribbon = new RibbonControl();
            this.ribbonStatusBar = new RibbonStatusBar();
            this.panelControl1 = new PanelControl();
            this.btnConfirmation = new SimpleButton();
            this.btnCancel = new SimpleButton();
            this.labelControl1 = new LabelControl();
            this.txtName = new TextEdit();
            this.lblTypeAddress = new LabelControl();
            this.clientPanel = new PanelControl();
            this.cboDeviceKind = new LookUpEdit();
            this.rdgrp = new RadioGroup();
            ((ISupportInitialize)(this.ribbon)).BeginInit();
            ((ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((ISupportInitialize)(this.txtName.Properties)).BeginInit();
            ((ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            ((ISupportInitialize)(this.cboDeviceKind.Properties)).BeginInit();
            ((ISupportInitialize)(this.rdgrp.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // ribbon
            // 
            resources.ApplyResources(this.ribbon, "ribbon");
            this.ribbon.ExpandCollapseItem.Id = 0;
            this.ribbon.Items.AddRange(new BarItem[] {
            this.ribbon.ExpandCollapseItem});
            this.ribbon.MaxItemId = 1;
            this.ribbon.Name = "ribbon";
            this.ribbon.RibbonStyle = RibbonControlStyle.Office2007;
            this.ribbon.ShowCategoryInCaption = false;
            this.ribbon.ShowPageHeadersMode = ShowPageHeadersMode.Hide;
            this.ribbon.ShowToolbarCustomizeItem = false;
            this.ribbon.StatusBar = this.ribbonStatusBar;
            this.ribbon.Toolbar.ShowCustomizeItem = false;
            this.ribbon.ToolbarLocation = RibbonQuickAccessToolbarLocation.Hidden;
            // 
            // ribbonStatusBar
            // 
            resources.ApplyResources(this.ribbonStatusBar, "ribbonStatusBar");
            this.ribbonStatusBar.Name = "ribbonStatusBar";
            this.ribbonStatusBar.Ribbon = this.ribbon;
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.btnConfirmation);
            this.panelControl1.Controls.Add(this.btnCancel);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // btnConfirmation
            // 
            this.btnConfirmation.Appearance.Font = ((Font)(resources.GetObject("btnConfirmation.Appearance.Font")));
            this.btnConfirmation.Appearance.ForeColor = ((Color)(resources.GetObject("btnConfirmation.Appearance.ForeColor")));
            this.btnConfirmation.Appearance.Options.UseFont = true;
            this.btnConfirmation.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnConfirmation, "btnConfirmation");
            this.btnConfirmation.ImageOptions.Image = ((Image)(resources.GetObject("btnConfirmation.ImageOptions.Image")));
            this.btnConfirmation.Name = "btnConfirmation";
            this.btnConfirmation.Click += new EventHandler(this.btnConfirmation_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Appearance.Font = ((Font)(resources.GetObject("btnCancel.Appearance.Font")));
            this.btnCancel.Appearance.ForeColor = ((Color)(resources.GetObject("btnCancel.Appearance.ForeColor")));
            this.btnCancel.Appearance.Options.UseFont = true;
            this.btnCancel.Appearance.Options.UseForeColor = true;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.ImageOptions.Image = ((Image)(resources.GetObject("btnCancel.ImageOptions.Image")));
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.Font = ((Font)(resources.GetObject("labelControl1.Appearance.Font")));
            this.labelControl1.Appearance.ForeColor = ((Color)(resources.GetObject("labelControl1.Appearance.ForeColor")));
            this.labelControl1.Appearance.Options.UseFont = true;
            this.labelControl1.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // 
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.MenuManager = this.ribbon;
            this.txtName.Name = "txtName";
            this.txtName.Properties.Appearance.Font = ((Font)(resources.GetObject("txtName.Properties.Appearance.Font")));
            this.txtName.Properties.Appearance.ForeColor = ((Color)(resources.GetObject("txtName.Properties.Appearance.ForeColor")));
            this.txtName.Properties.Appearance.Options.UseFont = true;
            this.txtName.Properties.Appearance.Options.UseForeColor = true;
            // 
            // lblTypeAddress
            // 
            this.lblTypeAddress.Appearance.Font = ((Font)(resources.GetObject("lblTypeAddress.Appearance.Font")));
            this.lblTypeAddress.Appearance.ForeColor = ((Color)(resources.GetObject("lblTypeAddress.Appearance.ForeColor")));
            this.lblTypeAddress.Appearance.Options.UseFont = true;
            this.lblTypeAddress.Appearance.Options.UseForeColor = true;
            this.lblTypeAddress.Appearance.Options.UseTextOptions = true;
            this.lblTypeAddress.Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
            resources.ApplyResources(this.lblTypeAddress, "lblTypeAddress");
            this.lblTypeAddress.Name = "lblTypeAddress";
            // 
            // clientPanel
            // 
            this.clientPanel.BorderStyle = BorderStyles.NoBorder;
            this.clientPanel.Controls.Add(this.cboDeviceKind);
            this.clientPanel.Controls.Add(this.lblTypeAddress);
            this.clientPanel.Controls.Add(this.panelControl1);
            this.clientPanel.Controls.Add(this.txtName);
            this.clientPanel.Controls.Add(this.labelControl1);
            this.clientPanel.Controls.Add(this.rdgrp);
            resources.ApplyResources(this.clientPanel, "clientPanel");
            this.clientPanel.Name = "clientPanel";
            // 
            // cboDeviceKind
            // 
            resources.ApplyResources(this.cboDeviceKind, "cboDeviceKind");
            this.cboDeviceKind.MenuManager = this.ribbon;
            this.cboDeviceKind.Name = "cboDeviceKind";
            this.cboDeviceKind.Properties.Appearance.Font = ((Font)(resources.GetObject("cboDeviceKind.Properties.Appearance.Font")));
            this.cboDeviceKind.Properties.Appearance.Options.UseFont = true;
            this.cboDeviceKind.Properties.Buttons.AddRange(new EditorButton[] {
            new EditorButton(((ButtonPredefines)(resources.GetObject("cboDeviceKind.Properties.Buttons"))))});
            this.cboDeviceKind.Properties.Columns.AddRange(new LookUpColumnInfo[] {
            new LookUpColumnInfo(resources.GetString("cboDeviceKind.Properties.Columns"), resources.GetString("cboDeviceKind.Properties.Columns1"))});
            this.cboDeviceKind.Properties.ShowFooter = false;
            this.cboDeviceKind.Properties.ShowHeader = false;
            // 
            // rdgrp
            // 
            resources.ApplyResources(this.rdgrp, "rdgrp");
            this.rdgrp.MenuManager = this.ribbon;
            this.rdgrp.Name = "rdgrp";
            this.rdgrp.Properties.Appearance.BackColor = ((Color)(resources.GetObject("rdgrp.Properties.Appearance.BackColor")));
            this.rdgrp.Properties.Appearance.Font = ((Font)(resources.GetObject("rdgrp.Properties.Appearance.Font")));
            this.rdgrp.Properties.Appearance.ForeColor = ((Color)(resources.GetObject("rdgrp.Properties.Appearance.ForeColor")));
            this.rdgrp.Properties.Appearance.Options.UseBackColor = true;
            this.rdgrp.Properties.Appearance.Options.UseFont = true;
            this.rdgrp.Properties.Appearance.Options.UseForeColor = true;
            this.rdgrp.Properties.BorderStyle = BorderStyles.NoBorder;
            this.rdgrp.Properties.Items.AddRange(new RadioGroupItem[] {
            new RadioGroupItem(resources.GetObject("rdgrp.Properties.Items"), resources.GetString("rdgrp.Properties.Items1")),
            new RadioGroupItem(resources.GetObject("rdgrp.Properties.Items2"), resources.GetString("rdgrp.Properties.Items3")),
            new RadioGroupItem(resources.GetObject("rdgrp.Properties.Items4"), resources.GetString("rdgrp.Properties.Items5")),
            new RadioGroupItem(resources.GetObject("rdgrp.Properties.Items6"), resources.GetString("rdgrp.Properties.Items7"))});
            this.rdgrp.SelectedIndexChanged += new EventHandler(this.rdgrp_SelectedIndexChanged);
            // 
            // NewMasterZoneFunction
            // 
            this.AcceptButton = this.btnConfirmation;
            this.AllowFormGlass = DefaultBoolean.False;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ControlBox = false;
            this.Controls.Add(this.clientPanel);
            this.Controls.Add(this.ribbonStatusBar);
            this.Controls.Add(this.ribbon);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewMasterZoneFunction";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.Load += new EventHandler(this.NewMasterZoneFunction_Load);
            ((ISupportInitialize)(this.ribbon)).EndInit();
            ((ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((ISupportInitialize)(this.txtName.Properties)).EndInit();
            ((ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            this.clientPanel.PerformLayout();
            ((ISupportInitialize)(this.cboDeviceKind.Properties)).EndInit();
            ((ISupportInitialize)(this.rdgrp.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
