/*
 * Shows and edits one room's cleaning state, minibar state and staff notes in a modal dialog. Load
 * refreshes the room object from storage and fills two pairs of toggle buttons and a notes box,
 * and the CheckedChanged handlers then keep one button of each pair checked. OK copies the buttons
 * and notes back onto the same room object, then logs and saves them. When the CleanBus or
 * FrigoBus setting is on and the room has a bus action, OK also writes a 0 or 1 to the room's
 * cleaning or minibar address. A separate button opens a child dialog that adds maintenance
 * periods, and the caller reads their running list back from MaintenanceAdded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using BIG;
using BIGServer3;
using MLRuntime;

namespace Melveto.WCS.Package
{
    /// <summary>
    /// Modal dialog for one room's cleaning and minibar state and its staff notes. OK saves them
    /// and may write matching values to the room's bus objects.
    /// </summary>
    public class RoomState : RibbonForm
    {
        /// <summary>
        /// This is the caller's room object itself. Load refreshes it and OK assigns the flags and
        /// notes onto it, so the caller sees the refreshed values even after Esc, and the edited
        /// ones after a successful OK.
        /// </summary>
        public BIG.Database.Classes.BIGEnvironmentDB CurrentEnvironment;
        /// <summary>
        /// Replaced by the array the child maintenance dialog returns, so a caller should read this
        /// field after the dialog closes rather than keep the array it passed in.
        /// </summary>
        public object[] MaintenanceAdded;

        /// <summary>
        /// Designer container that owns imgCollectionRoomState; it is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraEditors.PanelControl clientPanel;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private DevExpress.XtraEditors.SimpleButton btnEsc;
        private DevExpress.Utils.ImageCollection imgCollectionRoomState;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.SimpleButton btnAddMaintenancePeriod;
        /// <summary>
        /// The two Frigobar buttons form one pair and the two Room buttons another; OK reads only
        /// the "to control" and "to clean" button of each pair.
        /// </summary>
        private DevExpress.XtraEditors.CheckButton btnFrigobarOK;
        private DevExpress.XtraEditors.CheckButton btnFrigobarToControl;
        private DevExpress.XtraEditors.CheckButton btnRoomOK;
        private DevExpress.XtraEditors.CheckButton btnRoomToClean;
        /// <summary>
        /// Its MaxLength of 2048 limits the notes a user can type before OK stores them in
        /// NotesForStaff.
        /// </summary>
        private DevExpress.XtraEditors.MemoEdit mmeNotesForStaff;
        private DevExpress.XtraEditors.LabelControl labelControl4;

        /// <summary>
        /// Standard windows form constructor.
        /// </summary>
        /// <param name="Room">BIGEnvironmentDB room object.</param>
        /// <param name="MaintenancePeriodAdded">Maintenance period added to the room.</param>
        public RoomState(BIG.Database.Classes.BIGEnvironmentDB Room, object[] MaintenancePeriodAdded)
        {
            InitializeComponent();
            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);

            // The room is only stored here. A null Room is not caught until RoomState_Load, where
            // the first access throws, is logged and disables OK.
            this.CurrentEnvironment = Room;
            this.MaintenanceAdded = MaintenancePeriodAdded;

            // Unsubscribed in RoomState_Disposed, which is attached on the next line.
            MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
            this.Disposed += new EventHandler(RoomState_Disposed);
        }

        /// <summary>
        /// Standard windows form constructor.
        /// </summary>
        /// <param name="Room">BIGEnvironmentDB room object.</param>
        public RoomState(BIG.Database.Classes.BIGEnvironmentDB Room)
        {
            // This overload subscribes to neither LanguageChanged nor Disposed, and
            // MaintenanceAdded stays null.
            InitializeComponent();
            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);

            this.CurrentEnvironment = Room;
            // Keeps the designer width and fixes the height at 375.
            this.Size = new Size(this.Width, 375);
        }

        /// <summary>
        /// Form Loaded event. Refresh the room status and show it on the form.
        /// </summary>
        private void RoomState_Load(object sender, EventArgs e)
        {
            try
            {
                // Appends the room number to the resource title. Each load appends it again.
                this.Text = this.Text + " " + this.CurrentEnvironment.NRoom;

                // Reloads the status before the buttons are set, so the dialog shows the current
                // stored state rather than what the caller's object held.
                this.CurrentEnvironment.RefreshEnvironmentStatus(ref Globals.BigQuery);

                // Setting Checked raises CheckedChanged, which unchecks the other button of the
                // pair.
                if (this.CurrentEnvironment.IsClean)
                {
                    btnRoomOK.Checked = true;
                }
                else
                {
                    btnRoomToClean.Checked = true;
                }

                if (this.CurrentEnvironment.IsMinibarOK)
                {
                    btnFrigobarOK.Checked = true;
                }
                else
                {
                    btnFrigobarToControl.Checked = true;
                }

                // Shows the refreshed notes; the box is not read again until OK, so edits made
                // here are dropped on Esc.
                mmeNotesForStaff.Text = this.CurrentEnvironment.NotesForStaff;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "RoomState_Load", ex.Message);
                // With ControlBox off, btnEsc and the Esc key are then the only ways to close the
                // dialog.
                btnOk.Enabled = false;
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Esc button Click event. Close the form.
        /// </summary>
        private void btnEsc_Click(object sender, System.EventArgs e)
        {
            // btnEsc is also the CancelButton, so Esc ends here too. Nothing is saved.
            Close();
        }

        /// <summary>
        /// Ok button Click event. Save the room status and change cleaning and frigobar BUS objects.
        /// </summary>
        private void btnOk_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The Checked handlers keep exactly one button of each pair checked, so each flag
                // follows from its "to" button alone. If RoomState_Load failed, OK is disabled so
                // unloaded values are not saved.
                this.CurrentEnvironment.IsClean = !btnRoomToClean.Checked;
                // Example: with btnFrigobarToControl checked, IsMinibarOK becomes false and the
                // minibar log line below reads NOT OK.
                this.CurrentEnvironment.IsMinibarOK = !btnFrigobarToControl.Checked;

                // The text is taken as typed, so clearing the box stores empty notes on save.
                this.CurrentEnvironment.NotesForStaff = mmeNotesForStaff.Text;

                // Both states are logged on every OK, whether or not they changed.
                if (this.CurrentEnvironment.IsClean)
                    Globals.BigLogger.Log(99, "ENVIRONMENT '" + this.CurrentEnvironment.NRoom + " (" + this.CurrentEnvironment.CustomDescription + ")" + "' CLEAN STATUS SET CLEAR (by user, from modal form).");
                else
                    Globals.BigLogger.Log(99, "ENVIRONMENT '" + this.CurrentEnvironment.NRoom + " (" + this.CurrentEnvironment.CustomDescription + ")" + "' CLEAN STATUS SET DIRTY (by user, from modal form).");

                if (this.CurrentEnvironment.IsMinibarOK)
                    Globals.BigLogger.Log(99, "ENVIRONMENT '" + this.CurrentEnvironment.NRoom + " (" + this.CurrentEnvironment.CustomDescription + ")" + "' FRIGOBAR STATUS SET OK (by user, from modal form).");
                else
                    Globals.BigLogger.Log(99, "ENVIRONMENT '" + this.CurrentEnvironment.NRoom + " (" + this.CurrentEnvironment.CustomDescription + ")" + "' FRIGOBAR STATUS SET NOT OK (by user, from modal form).");


                // The flags and notes are set on CurrentEnvironment before this save, which stores
                // them. If the save throws, no bus value is sent and the form stays open. A throw
                // in a bus write after this point leaves the state saved but the form still open.
                this.CurrentEnvironment.SaveRoomState(Globals.CurrentUserLogged.Username);

                //Cleaning BUS (IsClean, IsMinibarOK): 
                //CASE =	0   ->      NOT USED
                //CASE =	1   ->      ALWAYS 0 WHEN CHANGE THE STATUS TO CLEAN 
                //CASE =	2   ->      ALWAYS 1 WHEN CHANGE THE STATUS TO CLEAN
                //CASE =	3   ->      ALWAYS 1 WHEN CHANGE THE STATUS TO TO CLEAN
                //CASE =	4   ->      ALWAYS 0 WHEN CHANGE THE STATUS TO TO CLEAN
                if (BIG.Static.DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CleanBus", "VALUE", false, true) && this.CurrentEnvironment.CleaningBusAction != BIG.Static.Enum.CleanBusAction.Unknown)
                {
                    // Entered only when the CleanBus setting reads true, read on each OK press,
                    // and the room's CleaningBusAction is not Unknown.
                    string BusValue = "";
                    // For each action this branch and the dirty one may leave BusValue empty. For
                    // example, AlwaysZeroWhenCleanAndAlwaysZeroWhenDirty sets nothing for a dirty
                    // room, so the check below sends nothing.
                    if (this.CurrentEnvironment.IsClean) //ROOM IS CLEAN
                    {
                        if (this.CurrentEnvironment.CleaningBusAction == BIG.Static.Enum.CleanBusAction.OneOK || this.CurrentEnvironment.CleaningBusAction == BIG.Static.Enum.CleanBusAction.ZeroNotOK_OneOK)
                        {
                            BusValue = "1";
                        }
                        else if (this.CurrentEnvironment.CleaningBusAction == BIG.Static.Enum.CleanBusAction.ZeroOK || this.CurrentEnvironment.CleaningBusAction == BIG.Static.Enum.CleanBusAction.ZeroOK_OneNotOK)
                        {
                            BusValue = "0";
                        }
                    }
                    else //ROOM IS DIRTY
                    {
                        // Only the two-sided actions write for a dirty room: a room under
                        // ZeroNotOK_OneOK sends 0 when set dirty and 1 when set clean, while
                        // ZeroOK_OneNotOK sends the reverse.
                        if (this.CurrentEnvironment.CleaningBusAction == BIG.Static.Enum.CleanBusAction.ZeroNotOK_OneOK)
                        {
                            BusValue = "0";
                        }
                        else if (this.CurrentEnvironment.CleaningBusAction == BIG.Static.Enum.CleanBusAction.ZeroOK_OneNotOK)
                        {
                            BusValue = "1";
                        }
                    }

                    //SEND THE VALUE
                    if (BusValue != "" && this.CurrentEnvironment.InstanceGUIDCleaning != "" && this.CurrentEnvironment.AddressCleaning != "")
                    {
                        // An empty cleaning instance GUID or address skips the write without
                        // error, so the room's state is still saved and the form still closes.
                        Int64 CommandNumber;

                        Globals.BIGSrv3.Write(this.CurrentEnvironment.InstanceGUIDCleaning, this.CurrentEnvironment.AddressCleaning, BusValue, 0, out CommandNumber, "", "", "", false, Priority.prLow, WriteCase.wcWrite);
                        
                    }
                }

                //Frigobar BUS (IsClean, IsMinibarOK):
                //CASE =	0   ->      NOT USED
                //CASE =	1   -       ALWAYS 0 WHEN FRIGOBAR IS OK
                //CASE =	2   -       ALWAYS 1 WHEN FRIGOBAR IS OK
                //CASE =	3   -       ALWAYS 1 WHEN FRIGOBAR IS NOT OK
                //CASE =	4   -       ALWAYS 0 WHEN FRIGOBAR IS NOT OK
                if (BIG.Static.DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "FrigoBus", "VALUE", false, true) && this.CurrentEnvironment.MinibarBusAction != BIG.Static.Enum.CleanFrigobarBusAction.Unknown)
                {
                    String BusValue = "";
                    // Same pattern as the cleaning bus, using the minibar action, instance and
                    // address. The FrigoBus setting is independent of CleanBus.
                    if (this.CurrentEnvironment.IsMinibarOK) //ROOM'S FRIGOBAR IS OK
                    {
                        if (this.CurrentEnvironment.MinibarBusAction == BIG.Static.Enum.CleanFrigobarBusAction.OneOK || this.CurrentEnvironment.MinibarBusAction == BIG.Static.Enum.CleanFrigobarBusAction.ZeroNotOK_OneOK)
                        {
                            BusValue = "1";
                        }
                        else if (this.CurrentEnvironment.MinibarBusAction == BIG.Static.Enum.CleanFrigobarBusAction.ZeroOK || this.CurrentEnvironment.MinibarBusAction == BIG.Static.Enum.CleanFrigobarBusAction.ZeroOK_OneNotOK)
                        {
                            BusValue = "0";
                        }
                    }
                    else //ROOM'S FRIGOBAR IS NOT OK
                    {
                        // For example, under ZeroOK_OneNotOK a minibar set to control sends 1 and
                        // the same minibar set OK sends 0; OneOK and ZeroOK send nothing in this
                        // branch.
                        if (this.CurrentEnvironment.MinibarBusAction == BIG.Static.Enum.CleanFrigobarBusAction.ZeroNotOK_OneOK)
                        {
                            BusValue = "0";
                        }
                        else if (this.CurrentEnvironment.MinibarBusAction == BIG.Static.Enum.CleanFrigobarBusAction.ZeroOK_OneNotOK)
                        {
                            BusValue = "1";
                        }
                    }

                    //SEND THE VALUE
                    if (BusValue != "" && this.CurrentEnvironment.InstanceGUIDMinibar != "" && this.CurrentEnvironment.AddressMinibar != "")
                    {
                        // As with the cleaning bus, an empty minibar instance GUID or address
                        // skips the write, leaving the saved state as the only change.
                        Int64 CommandNumber;

                        Globals.BIGSrv3.Write(this.CurrentEnvironment.InstanceGUIDMinibar, this.CurrentEnvironment.AddressMinibar, BusValue, 0, out CommandNumber, "", "", "", false, Priority.prLow, WriteCase.wcWrite);
                    }
                }

                // Reached only after the save and both bus steps succeeded.
                Close();
            }
            catch (Exception ex)
            {
                // The dialog stays open after any failure, and pressing OK again repeats the
                // assignments, log lines, save and bus writes from the start.
                Globals.BigLogger.Log(99, this.GetType().Name, "btnOk_Click", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The two room buttons act as a radio pair. Unchecking the only checked button is
        /// reverted, and checking one unchecks the other. Setting Checked here raises this handler
        /// or its partner again, and the calls stop once exactly one button is checked.
        /// </summary>
        private void btnRoomToClean_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.btnRoomToClean.Checked == false && this.btnRoomOK.Checked == false)
                {
                    this.btnRoomToClean.Checked = true;
                }
                else
                {
                    this.btnRoomOK.Checked = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "btnRoomToClean_CheckedChanged", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Example: a user checks btnRoomToClean while btnRoomOK is checked; that handler unchecks
        /// btnRoomOK, and this handler then finds btnRoomToClean checked and leaves both as they
        /// are.
        /// </summary>
        private void btnRoomOK_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.btnRoomOK.Checked == false)
                {
                    if (this.btnRoomToClean.Checked == false)
                        this.btnRoomOK.Checked = true;
                }
                else
                {
                    this.btnRoomToClean.Checked = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "btnRoomOK_CheckedChanged", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same radio-pair rule as the room buttons, for the minibar pair.
        /// </summary>
        private void btnFrigobarToControl_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.btnFrigobarToControl.Checked == false)
                {
                    if (this.btnFrigobarOK.Checked == false)
                        this.btnFrigobarToControl.Checked = true;
                }
                else
                {
                    this.btnFrigobarOK.Checked = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "btnFrigobarToControl_CheckedChanged", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Example: a user checks btnFrigobarOK while btnFrigobarToControl is checked; this handler
        /// unchecks btnFrigobarToControl, whose handler then sees btnFrigobarOK checked and changes
        /// nothing.
        /// </summary>
        private void btnFrigobarOK_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.btnFrigobarOK.Checked == false)
                {
                    if (this.btnFrigobarToControl.Checked == false)
                        this.btnFrigobarOK.Checked = true;
                }
                else
                {
                    this.btnFrigobarToControl.Checked = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "btnFrigobarOK_CheckedChanged", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Opens the maintenance period dialog for the same room; this form stays open, and only
        /// MaintenanceAdded changes.
        /// </summary>
        private void btnAddMaintenancePeriod_Click(object sender, EventArgs e)
        {
            try
            {
                // The running list is passed in and read back, so periods added in several
                // openings add up. The caller reads MaintenanceAdded after this form closes.
                Melveto.WCS.Package.MaintenancePeriodDefinition form = new MaintenancePeriodDefinition(this.CurrentEnvironment, this.MaintenanceAdded);
                // Blocks until the child dialog closes. An exception from it or from its
                // constructor skips the read-back below, so MaintenanceAdded keeps its earlier
                // value.
                form.ShowDialog();

                // Read back however the child dialog was closed.
                this.MaintenanceAdded = form.MaintenanceAdded;

                // A form shown with ShowDialog is not disposed when it closes, so it is disposed
                // here.
                form.Close();
                form.Dispose();
                form = null;

            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "btnAddMaintenancePeriod_Click", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Empty here and virtual. For forms built with the two-argument constructor it runs on
        /// every LanguageChanged, so a derived form can override it to relabel its controls.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
        }

        /// <summary>
        /// Attached to Disposed only by the two-argument constructor; after it runs, language
        /// changes no longer call ml_UpdateControls on this form.
        /// </summary>
        public void RoomState_Disposed(object sender, EventArgs e)
        {
            // The LanguageChanged event is static and would keep this form reachable after
            // disposal. Removal with a new delegate works because delegates compare by target and
            // method.
            MLRuntime.MLRuntime.LanguageChanged -= new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components holds imgCollectionRoomState, which InitializeComponent creates with it,
            // so disposing the container also releases the image collection.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls, taking text, positions, fonts, colours and images
        /// from the form's resources, and attaches the CheckedChanged, Click and Load handlers.
        /// AcceptButton makes Enter press btnOk, and btnEsc's DialogResult of Cancel also ends the
        /// modal dialog when it is clicked. ControlBox, MaximizeBox and MinimizeBox are off and the
        /// border is a fixed dialog, so the size comes from the resources unless the one-argument
        /// constructor overrides the height.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RoomState));
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.mmeNotesForStaff = new DevExpress.XtraEditors.MemoEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.btnFrigobarOK = new DevExpress.XtraEditors.CheckButton();
            this.btnFrigobarToControl = new DevExpress.XtraEditors.CheckButton();
            this.btnRoomOK = new DevExpress.XtraEditors.CheckButton();
            this.btnRoomToClean = new DevExpress.XtraEditors.CheckButton();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.btnEsc = new DevExpress.XtraEditors.SimpleButton();
            this.btnAddMaintenancePeriod = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.imgCollectionRoomState = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mmeNotesForStaff.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgCollectionRoomState)).BeginInit();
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
            this.clientPanel.Controls.Add(this.mmeNotesForStaff);
            this.clientPanel.Controls.Add(this.labelControl4);
            this.clientPanel.Controls.Add(this.btnFrigobarOK);
            this.clientPanel.Controls.Add(this.btnFrigobarToControl);
            this.clientPanel.Controls.Add(this.btnRoomOK);
            this.clientPanel.Controls.Add(this.btnRoomToClean);
            this.clientPanel.Controls.Add(this.labelControl2);
            this.clientPanel.Controls.Add(this.labelControl1);
            this.clientPanel.Controls.Add(this.panelControl1);
            this.clientPanel.Controls.Add(this.btnAddMaintenancePeriod);
            this.clientPanel.Controls.Add(this.labelControl3);
            resources.ApplyResources(this.clientPanel, "clientPanel");
            this.clientPanel.Name = "clientPanel";
            // 
            // mmeNotesForStaff
            // 
            resources.ApplyResources(this.mmeNotesForStaff, "mmeNotesForStaff");
            this.mmeNotesForStaff.MenuManager = this.ribbon;
            this.mmeNotesForStaff.Name = "mmeNotesForStaff";
            this.mmeNotesForStaff.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("mmeNotesForStaff.Properties.Appearance.Font")));
            this.mmeNotesForStaff.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("mmeNotesForStaff.Properties.Appearance.ForeColor")));
            this.mmeNotesForStaff.Properties.Appearance.Options.UseFont = true;
            this.mmeNotesForStaff.Properties.Appearance.Options.UseForeColor = true;
            this.mmeNotesForStaff.Properties.Appearance.Options.UseTextOptions = true;
            this.mmeNotesForStaff.Properties.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.mmeNotesForStaff.Properties.AppearanceDisabled.Options.UseTextOptions = true;
            this.mmeNotesForStaff.Properties.AppearanceDisabled.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.mmeNotesForStaff.Properties.AppearanceFocused.Options.UseTextOptions = true;
            this.mmeNotesForStaff.Properties.AppearanceFocused.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.mmeNotesForStaff.Properties.AppearanceReadOnly.Options.UseTextOptions = true;
            this.mmeNotesForStaff.Properties.AppearanceReadOnly.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.mmeNotesForStaff.Properties.MaxLength = 2048;
            // 
            // labelControl4
            // 
            this.labelControl4.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl4.Appearance.Font")));
            this.labelControl4.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelControl4.Appearance.ForeColor")));
            this.labelControl4.Appearance.Options.UseFont = true;
            this.labelControl4.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl4, "labelControl4");
            this.labelControl4.Name = "labelControl4";
            // 
            // btnFrigobarOK
            // 
            this.btnFrigobarOK.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnFrigobarOK.Appearance.Font")));
            this.btnFrigobarOK.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnFrigobarOK.Appearance.ForeColor")));
            this.btnFrigobarOK.Appearance.Options.UseFont = true;
            this.btnFrigobarOK.Appearance.Options.UseForeColor = true;
            this.btnFrigobarOK.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnFrigobarOK.ImageOptions.Image")));
            resources.ApplyResources(this.btnFrigobarOK, "btnFrigobarOK");
            this.btnFrigobarOK.Name = "btnFrigobarOK";
            this.btnFrigobarOK.CheckedChanged += new System.EventHandler(this.btnFrigobarOK_CheckedChanged);
            // 
            // btnFrigobarToControl
            // 
            this.btnFrigobarToControl.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnFrigobarToControl.Appearance.Font")));
            this.btnFrigobarToControl.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnFrigobarToControl.Appearance.ForeColor")));
            this.btnFrigobarToControl.Appearance.Options.UseFont = true;
            this.btnFrigobarToControl.Appearance.Options.UseForeColor = true;
            this.btnFrigobarToControl.Appearance.Options.UseTextOptions = true;
            this.btnFrigobarToControl.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.btnFrigobarToControl.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnFrigobarToControl.ImageOptions.Image")));
            resources.ApplyResources(this.btnFrigobarToControl, "btnFrigobarToControl");
            this.btnFrigobarToControl.Name = "btnFrigobarToControl";
            this.btnFrigobarToControl.CheckedChanged += new System.EventHandler(this.btnFrigobarToControl_CheckedChanged);
            // 
            // btnRoomOK
            // 
            this.btnRoomOK.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnRoomOK.Appearance.Font")));
            this.btnRoomOK.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnRoomOK.Appearance.ForeColor")));
            this.btnRoomOK.Appearance.Options.UseFont = true;
            this.btnRoomOK.Appearance.Options.UseForeColor = true;
            this.btnRoomOK.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnRoomOK.ImageOptions.Image")));
            resources.ApplyResources(this.btnRoomOK, "btnRoomOK");
            this.btnRoomOK.Name = "btnRoomOK";
            this.btnRoomOK.CheckedChanged += new System.EventHandler(this.btnRoomOK_CheckedChanged);
            // 
            // btnRoomToClean
            // 
            this.btnRoomToClean.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnRoomToClean.Appearance.Font")));
            this.btnRoomToClean.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnRoomToClean.Appearance.ForeColor")));
            this.btnRoomToClean.Appearance.Options.UseFont = true;
            this.btnRoomToClean.Appearance.Options.UseForeColor = true;
            this.btnRoomToClean.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnRoomToClean.ImageOptions.Image")));
            resources.ApplyResources(this.btnRoomToClean, "btnRoomToClean");
            this.btnRoomToClean.Name = "btnRoomToClean";
            this.btnRoomToClean.CheckedChanged += new System.EventHandler(this.btnRoomToClean_CheckedChanged);
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl2.Appearance.Font")));
            this.labelControl2.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelControl2.Appearance.ForeColor")));
            this.labelControl2.Appearance.Options.UseFont = true;
            this.labelControl2.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.Name = "labelControl2";
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl1.Appearance.Font")));
            this.labelControl1.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelControl1.Appearance.ForeColor")));
            this.labelControl1.Appearance.Options.UseFont = true;
            this.labelControl1.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.btnOk);
            this.panelControl1.Controls.Add(this.btnEsc);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // btnOk
            // 
            this.btnOk.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnOk.Appearance.Font")));
            this.btnOk.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnOk.Appearance.ForeColor")));
            this.btnOk.Appearance.Options.UseFont = true;
            this.btnOk.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnOk.ImageOptions.Image")));
            this.btnOk.Name = "btnOk";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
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
            // btnAddMaintenancePeriod
            // 
            this.btnAddMaintenancePeriod.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnAddMaintenancePeriod.Appearance.Font")));
            this.btnAddMaintenancePeriod.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnAddMaintenancePeriod.Appearance.ForeColor")));
            this.btnAddMaintenancePeriod.Appearance.Options.UseFont = true;
            this.btnAddMaintenancePeriod.Appearance.Options.UseForeColor = true;
            this.btnAddMaintenancePeriod.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnAddMaintenancePeriod.ImageOptions.Image")));
            resources.ApplyResources(this.btnAddMaintenancePeriod, "btnAddMaintenancePeriod");
            this.btnAddMaintenancePeriod.Name = "btnAddMaintenancePeriod";
            this.btnAddMaintenancePeriod.Click += new System.EventHandler(this.btnAddMaintenancePeriod_Click);
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl3.Appearance.Font")));
            this.labelControl3.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelControl3.Appearance.ForeColor")));
            this.labelControl3.Appearance.Options.UseFont = true;
            this.labelControl3.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl3, "labelControl3");
            this.labelControl3.Name = "labelControl3";
            // 
            // imgCollectionRoomState
            // 
            this.imgCollectionRoomState.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imgCollectionRoomState.ImageStream")));
            // 
            // RoomState
            // 
            this.AcceptButton = this.btnOk;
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
            this.Name = "RoomState";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.Load += new System.EventHandler(this.RoomState_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            this.clientPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mmeNotesForStaff.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgCollectionRoomState)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
