/*
 * Shows a dialog where the user types or picks a comparison value for an operand, and returns it
 * as a new Operand. The constructor stores the operand. The load handler then picks the layout: a
 * radio list of the address states, or a shorter form with a text box. The confirm handler builds
 * ResultOperand from the chosen radio item or the typed text and closes the form, while the cancel
 * handler only clears Confirmation. The public Confirmation and ResultOperand fields carry the
 * outcome back to the caller.
 */
using System;
using System.Windows.Forms;
using BIG.Static.Enum;
using DevExpress.XtraEditors.Controls;
using MLRuntime;

namespace Melveto.WCS.Package
{
    /// <summary>
    /// Finestra di definizione del valore inserito
    /// </summary>
    public class ValueDefinition : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        #region Variabili locali

        /// <summary>
        /// The operand being edited, possibly null. The load handler reads its kind and address to
        /// choose the layout, and the confirm handler reads them again to build the result.
        /// </summary>
        private Operand mOperand;
        /// <summary>
        /// Defaults to false. The confirm button sets it to true and the cancel button sets it back
        /// to false.
        /// </summary>
        public bool Confirmation;
        /// <summary>
        /// Stays null until confirm builds it. Confirm sets it to null again when the typed text is
        /// required and empty.
        /// </summary>
        public Operand ResultOperand;
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraEditors.PanelControl clientPanel;
        private DevExpress.XtraEditors.TextEdit txtValue;
        private DevExpress.XtraEditors.RadioGroup rdGroup;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SimpleButton btnConfirmation;
        private DevExpress.XtraEditors.SimpleButton btnCancel;

        #endregion

        #region Costruttore

        /// <summary>
        /// OPERAND may be null, in which case the dialog accepts a plain typed number.
        /// </summary>
        public ValueDefinition(Operand OPERAND)
        {
            InitializeComponent();
            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);
            mOperand = OPERAND;
            // The static event would keep this form reachable, so the handler is removed again in
            // ValueDefinition_Disposed.
            MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
            this.Disposed += new EventHandler(ValueDefinition_Disposed);
        }

        #endregion

        #region Funzioni pubbliche

        /// <summary>
        /// Imposta il valore 
        /// </summary>
        public void SetValue(string Value)
        {
            // The text serves twice: it is the starting text in the text-entry layouts, and it is
            // what the load handler matches against state values to preselect a radio item.
            this.txtValue.Text = Value;
        }

        #endregion

        #region Gestione eventi

        /// <summary>
        /// Errors are logged and only shown in debug builds, so a failed load leaves the form
        /// partly set up.
        /// </summary>
        private void ValueDefinition_Load(object sender, System.EventArgs e)
        {
            try
            {
                // A null operand gets the text-entry layout, and confirm turns its text into a
                // number operand.
                if (mOperand != null)
                {
                    switch (mOperand.Kind)
                    {
                        case BIGLogicOperandKind.DeviceValue:
                            // An address with zero states is edited as text, and confirm then
                            // yields a number operand instead of an address state.
                            if (mOperand.Address.StatesCount > 0)
                            {
                                // Several states are offered as radio choices. A single changeable
                                // state is edited as free text instead.
                                if (!mOperand.Address.SingleChangeableState)
                                {
                                    txtValue.Visible = false;
                                    // Without a match, index 0 stays selected. With several
                                    // matches, the loop keeps going and the last matching state
                                    // wins. For example, with state values "0", "1", "1" and text
                                    // "1", index 2 is selected.
                                    int selectedIndex = 0;
                                    for (int i = 0; i < mOperand.Address.StatesCount; i++)
                                    {

                                        RadioGroupItem R = new RadioGroupItem();
                                        R.Description = mOperand.Address.States(i).Name.ToString();
                                        // The item value is the state index, which the confirm
                                        // handler converts back to look the state up again.
                                        R.Value = i;
                                        // Preselection compares each state's value with the text
                                        // box, so SetValue must run before the form loads. If no
                                        // state matches, the first state stays selected.
                                        if (mOperand.Address.States(i).Value == txtValue.Text)
                                        {
                                            selectedIndex = i;
                                        }
                                        rdGroup.Properties.Items.Add(R);

                                    }


                                    // Set only after every item has been added. Because
                                    // StatesCount is above zero on this path, index 0 always
                                    // exists.
                                    rdGroup.SelectedIndex = selectedIndex;
                                }
                                else
                                {
                                    txtValue.Visible = true;
                                    // Text-entry layouts shrink the height and keep the width.
                                    // Only the radio layout keeps the designer size.
                                    this.Size = new System.Drawing.Size(this.Size.Width, 146);
                                }
                            }
                            else
                            {

                                txtValue.Visible = true;
                                this.Size = new System.Drawing.Size(this.Size.Width, 146);

                            }
                            break;
                        // Address-state operands are also edited as plain text. Confirm then
                        // treats them like every other non-DeviceValue kind and produces a number.
                        case BIGLogicOperandKind.DeviceState:
                            txtValue.Visible = true;
                            this.Size = new System.Drawing.Size(this.Size.Width, 146);

                            break;
                        default:
                            txtValue.Visible = true;
                            this.Size = new System.Drawing.Size(this.Size.Width, 146);

                            break;
                    }
                }
                else
                {
                    txtValue.Visible = true;
                    this.Size = new System.Drawing.Size(this.Size.Width, 146);

                }
            }
            catch (Exception ex)
            {
                // A failure is logged with the form's type name and this method's name, and the
                // dialog stays open in whatever state it reached.
                Globals.BigLogger.Log(99, this.GetType().Name, "ValueDefinition_Load", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Builds ResultOperand from the current layout. The branches here mirror the load handler,
        /// so a layout change there needs the matching change here.
        /// </summary>
        private void btnConfirmation_Click(object sender, EventArgs e)
        {
            try
            {
                // Set before the result is built, so a confirmed dialog can still return a null
                // ResultOperand.
                Confirmation = true;
                if (mOperand != null)
                {

                    // Only address operands can yield an address-state result. Every other kind,
                    // and a null operand, yields a number.
                    if (mOperand.Kind == BIGLogicOperandKind.DeviceValue)
                    {
                        ResultOperand = new Operand();
                        ResultOperand.Kind = BIGLogicOperandKind.DeviceState;
                        ResultOperand.Address = mOperand.Address;


                        if (mOperand.Address.StatesCount > 0)
                        {
                            if (mOperand.Address.SingleChangeableState)
                            {
                                // With a single changeable state, the result always uses state 0
                                // and takes its value from the typed text.
                                ResultOperand.AddressState = mOperand.Address.States(0);
                                // Only the emptiness check trims the text; the untrimmed text is
                                // what gets stored. For example, " 5 " is stored as " 5 ", and "
                                // " gives a null result.
                                if (txtValue.Text.Trim() != "")
                                {
                                    ResultOperand.Value = txtValue.Text;
                                }
                                else
                                {
                                    // Empty or whitespace-only text gives a null result even
                                    // though Confirmation is already true. Callers must check
                                    // both.
                                    ResultOperand = null;
                                }

                            }
                            else
                            {
                                // The radio item's value, not the selected index, picks the state.
                                // Both are the same only while items are added in state order.
                                ResultOperand.AddressState = mOperand.Address.States(Convert.ToInt32(this.rdGroup.Properties.Items[this.rdGroup.SelectedIndex].Value));

                                // The comparison value is the chosen state's own value; any typed
                                // text is ignored on this path.
                                ResultOperand.Value = mOperand.Address.States(Convert.ToInt32(this.rdGroup.Properties.Items[this.rdGroup.SelectedIndex].Value)).Value.ToString();
                            }
                        }
                        else
                        {
                            // An address with no states falls back to a plain number operand,
                            // replacing the address-state operand created above.
                            ResultOperand = new Operand();
                            // Kind is set to number before the text check, but a blank text throws
                            // this operand away on the next lines.
                            ResultOperand.Kind = BIG.Static.Enum.BIGLogicOperandKind.bolkNumber;
                            if (txtValue.Text.Trim() != "")
                            {
                                ResultOperand.Value = txtValue.Text;
                            }
                            else
                            {
                                ResultOperand = null;
                            }
                        }

                    }
                    else
                    {
                        // Any kind other than DeviceValue reaches this branch, so the address
                        // carried by the input operand does not pass into the result.
                        ResultOperand = new Operand();
                        ResultOperand.Kind = BIG.Static.Enum.BIGLogicOperandKind.bolkNumber;
                        if (txtValue.Text.Trim() != "")
                        {
                            ResultOperand.Value = txtValue.Text;
                        }
                        else
                        {
                            ResultOperand = null;
                        }
                    }

                }
                else
                {
                    // With no operand the dialog works as a plain number prompt.
                    ResultOperand = new Operand();
                    ResultOperand.Kind = BIG.Static.Enum.BIGLogicOperandKind.bolkNumber;
                    if (txtValue.Text.Trim() != "")
                    {
                        ResultOperand.Value = txtValue.Text;
                    }
                    else
                    {
                        ResultOperand = null;
                    }
                }

                // An exception anywhere above skips this Close. The form then stays open with
                // Confirmation already true and ResultOperand possibly half built.
                this.Close();
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "btnConfirmation_Click", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The designer makes this button the form's CancelButton with DialogResult Cancel, so the
        /// Escape key also runs this handler.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel leaves ResultOperand as it was.
            Confirmation = false;
            this.Close();
        }


        #endregion

        #region Funzioni protected

        /// <summary>
        /// An empty hook that runs on every language change while the form is subscribed. A
        /// subclass can override it to refresh its captions.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
        }


        /// <summary>
        /// Wired to Disposed in the constructor, so it runs once the form is disposed, whether the
        /// form was closed by confirm, by cancel or by its owner.
        /// </summary>
        public void ValueDefinition_Disposed(object sender, EventArgs e)
        {
            // Removing with a new delegate works because delegates compare equal by target and
            // method.
            MLRuntime.MLRuntime.LanguageChanged -= new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
        }

        /// <summary>
        /// First disposes the designer's component container, then calls base.Dispose. The base
        /// call raises the Disposed event and so runs ValueDefinition_Disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Codice generato da Progettazione Windows Form
        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ValueDefinition));
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.txtValue = new DevExpress.XtraEditors.TextEdit();
            this.rdGroup = new DevExpress.XtraEditors.RadioGroup();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.btnConfirmation = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtValue.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rdGroup.Properties)).BeginInit();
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
            this.ribbon.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2010;
            this.ribbon.ShowCategoryInCaption = false;
            this.ribbon.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Hide;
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
            this.clientPanel.Controls.Add(this.txtValue);
            this.clientPanel.Controls.Add(this.rdGroup);
            this.clientPanel.Controls.Add(this.panelControl1);
            resources.ApplyResources(this.clientPanel, "clientPanel");
            this.clientPanel.Name = "clientPanel";
            // 
            // txtValue
            // 
            resources.ApplyResources(this.txtValue, "txtValue");
            this.txtValue.MenuManager = this.ribbon;
            this.txtValue.Name = "txtValue";
            this.txtValue.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtValue.Properties.Appearance.Font")));
            this.txtValue.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("txtValue.Properties.Appearance.ForeColor")));
            this.txtValue.Properties.Appearance.Options.UseFont = true;
            this.txtValue.Properties.Appearance.Options.UseForeColor = true;
            this.txtValue.Properties.AutoHeight = ((bool)(resources.GetObject("txtValue.Properties.AutoHeight")));
            // 
            // rdGroup
            // 
            resources.ApplyResources(this.rdGroup, "rdGroup");
            this.rdGroup.MenuManager = this.ribbon;
            this.rdGroup.Name = "rdGroup";
            this.rdGroup.Properties.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("rdGroup.Properties.Appearance.BackColor")));
            this.rdGroup.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("rdGroup.Properties.Appearance.Font")));
            this.rdGroup.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("rdGroup.Properties.Appearance.ForeColor")));
            this.rdGroup.Properties.Appearance.Options.UseBackColor = true;
            this.rdGroup.Properties.Appearance.Options.UseFont = true;
            this.rdGroup.Properties.Appearance.Options.UseForeColor = true;
            this.rdGroup.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("rdGroup.Properties.AppearanceDisabled.Font")));
            this.rdGroup.Properties.AppearanceDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("rdGroup.Properties.AppearanceDisabled.ForeColor")));
            this.rdGroup.Properties.AppearanceDisabled.Options.UseFont = true;
            this.rdGroup.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.rdGroup.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("rdGroup.Properties.AppearanceFocused.Font")));
            this.rdGroup.Properties.AppearanceFocused.ForeColor = ((System.Drawing.Color)(resources.GetObject("rdGroup.Properties.AppearanceFocused.ForeColor")));
            this.rdGroup.Properties.AppearanceFocused.Options.UseFont = true;
            this.rdGroup.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.rdGroup.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("rdGroup.Properties.AppearanceReadOnly.Font")));
            this.rdGroup.Properties.AppearanceReadOnly.ForeColor = ((System.Drawing.Color)(resources.GetObject("rdGroup.Properties.AppearanceReadOnly.ForeColor")));
            this.rdGroup.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.rdGroup.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.rdGroup.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            // 
            // panelControl1
            // 
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Controls.Add(this.btnConfirmation);
            this.panelControl1.Controls.Add(this.btnCancel);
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
            // btnCancel
            // 
            this.btnCancel.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnCancel.Appearance.Font")));
            this.btnCancel.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnCancel.Appearance.ForeColor")));
            this.btnCancel.Appearance.Options.UseFont = true;
            this.btnCancel.Appearance.Options.UseForeColor = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnCancel.ImageOptions.Image")));
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // ValueDefinition
            // 
            this.AcceptButton = this.btnConfirmation;
            this.AllowFormGlass = DevExpress.Utils.DefaultBoolean.True;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ControlBox = false;
            this.Controls.Add(this.clientPanel);
            this.Controls.Add(this.ribbonStatusBar);
            this.Controls.Add(this.ribbon);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ValueDefinition";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.Load += new System.EventHandler(this.ValueDefinition_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtValue.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rdGroup.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
