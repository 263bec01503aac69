namespace Melveto.WCS.Package
{
	partial class AlarmDetail
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmDetail));
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.lblForAlarmMessage = new DevExpress.XtraEditors.LabelControl();
            this.lblForEnvironment = new DevExpress.XtraEditors.LabelControl();
            this.txtNote = new DevExpress.XtraEditors.MemoEdit();
            this.pnStateArchive = new DevExpress.XtraEditors.PanelControl();
            this.btnEsc = new DevExpress.XtraEditors.SimpleButton();
            this.pnStateActive = new DevExpress.XtraEditors.PanelControl();
            this.btnReminderLater = new DevExpress.XtraEditors.SimpleButton();
            this.btnResolveAlarm = new DevExpress.XtraEditors.SimpleButton();
            this.lblForNote = new DevExpress.XtraEditors.LabelControl();
            this.lblMessageSolution = new DevExpress.XtraEditors.LabelControl();
            this.lblForSolution = new DevExpress.XtraEditors.LabelControl();
            this.lblMessage = new DevExpress.XtraEditors.LabelControl();
            this.lblEnvironment = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtNote.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnStateArchive)).BeginInit();
            this.pnStateArchive.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnStateActive)).BeginInit();
            this.pnStateActive.SuspendLayout();
            this.SuspendLayout();
            // 
            // ribbon
            // 
            resources.ApplyResources(this.ribbon, "ribbon");
            // 
            // 
            // 
            this.ribbon.ExpandCollapseItem.Id = 0;
            this.ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbon.ExpandCollapseItem});
            this.ribbon.MaxItemId = 1;
            this.ribbon.Name = "ribbon";
            this.ribbon.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2007;
            this.ribbon.ShowCategoryInCaption = false;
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
            this.clientPanel.Controls.Add(this.lblForAlarmMessage);
            this.clientPanel.Controls.Add(this.lblForEnvironment);
            this.clientPanel.Controls.Add(this.txtNote);
            this.clientPanel.Controls.Add(this.pnStateArchive);
            this.clientPanel.Controls.Add(this.pnStateActive);
            this.clientPanel.Controls.Add(this.lblForNote);
            this.clientPanel.Controls.Add(this.lblMessageSolution);
            this.clientPanel.Controls.Add(this.lblForSolution);
            this.clientPanel.Controls.Add(this.lblMessage);
            this.clientPanel.Controls.Add(this.lblEnvironment);
            resources.ApplyResources(this.clientPanel, "clientPanel");
            this.clientPanel.Name = "clientPanel";
            // 
            // lblForAlarmMessage
            // 
            this.lblForAlarmMessage.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblForAlarmMessage.Appearance.Font")));
            this.lblForAlarmMessage.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblForAlarmMessage.Appearance.ForeColor")));
            this.lblForAlarmMessage.Appearance.Options.UseFont = true;
            this.lblForAlarmMessage.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblForAlarmMessage, "lblForAlarmMessage");
            this.lblForAlarmMessage.Name = "lblForAlarmMessage";
            // 
            // lblForEnvironment
            // 
            this.lblForEnvironment.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblForEnvironment.Appearance.Font")));
            this.lblForEnvironment.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblForEnvironment.Appearance.ForeColor")));
            this.lblForEnvironment.Appearance.Options.UseFont = true;
            this.lblForEnvironment.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblForEnvironment, "lblForEnvironment");
            this.lblForEnvironment.Name = "lblForEnvironment";
            // 
            // txtNote
            // 
            resources.ApplyResources(this.txtNote, "txtNote");
            this.txtNote.MenuManager = this.ribbon;
            this.txtNote.Name = "txtNote";
            this.txtNote.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtNote.Properties.Appearance.Font")));
            this.txtNote.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("txtNote.Properties.Appearance.ForeColor")));
            this.txtNote.Properties.Appearance.Options.UseFont = true;
            this.txtNote.Properties.Appearance.Options.UseForeColor = true;
            // 
            // pnStateArchive
            // 
            this.pnStateArchive.Controls.Add(this.btnEsc);
            resources.ApplyResources(this.pnStateArchive, "pnStateArchive");
            this.pnStateArchive.Name = "pnStateArchive";
            // 
            // btnEsc
            // 
            this.btnEsc.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnEsc.Appearance.Font")));
            this.btnEsc.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnEsc.Appearance.ForeColor")));
            this.btnEsc.Appearance.Options.UseFont = true;
            this.btnEsc.Appearance.Options.UseForeColor = true;
            this.btnEsc.Appearance.Options.UseTextOptions = true;
            this.btnEsc.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.btnEsc.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnEsc, "btnEsc");
            this.btnEsc.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnEsc.ImageOptions.Image")));
            this.btnEsc.Name = "btnEsc";
            this.btnEsc.Click += new System.EventHandler(this.simpleButton4_Click);
            // 
            // pnStateActive
            // 
            this.pnStateActive.Controls.Add(this.btnReminderLater);
            this.pnStateActive.Controls.Add(this.btnResolveAlarm);
            resources.ApplyResources(this.pnStateActive, "pnStateActive");
            this.pnStateActive.Name = "pnStateActive";
            // 
            // btnReminderLater
            // 
            this.btnReminderLater.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnReminderLater.Appearance.Font")));
            this.btnReminderLater.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnReminderLater.Appearance.ForeColor")));
            this.btnReminderLater.Appearance.Options.UseFont = true;
            this.btnReminderLater.Appearance.Options.UseForeColor = true;
            this.btnReminderLater.Appearance.Options.UseTextOptions = true;
            this.btnReminderLater.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.btnReminderLater, "btnReminderLater");
            this.btnReminderLater.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnReminderLater.ImageOptions.Image")));
            this.btnReminderLater.Name = "btnReminderLater";
            this.btnReminderLater.Click += new System.EventHandler(this.btnReminderLater_Click);
            // 
            // btnResolveAlarm
            // 
            this.btnResolveAlarm.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnResolveAlarm.Appearance.Font")));
            this.btnResolveAlarm.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnResolveAlarm.Appearance.ForeColor")));
            this.btnResolveAlarm.Appearance.Options.UseFont = true;
            this.btnResolveAlarm.Appearance.Options.UseForeColor = true;
            this.btnResolveAlarm.Appearance.Options.UseTextOptions = true;
            this.btnResolveAlarm.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.btnResolveAlarm, "btnResolveAlarm");
            this.btnResolveAlarm.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnResolveAlarm.ImageOptions.Image")));
            this.btnResolveAlarm.Name = "btnResolveAlarm";
            this.btnResolveAlarm.Click += new System.EventHandler(this.btnResolveAlarm_Click);
            // 
            // lblForNote
            // 
            this.lblForNote.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblForNote.Appearance.Font")));
            this.lblForNote.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblForNote.Appearance.ForeColor")));
            this.lblForNote.Appearance.Options.UseFont = true;
            this.lblForNote.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblForNote, "lblForNote");
            this.lblForNote.Name = "lblForNote";
            // 
            // lblMessageSolution
            // 
            this.lblMessageSolution.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblMessageSolution.Appearance.Font")));
            this.lblMessageSolution.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblMessageSolution.Appearance.ForeColor")));
            this.lblMessageSolution.Appearance.Options.UseFont = true;
            this.lblMessageSolution.Appearance.Options.UseForeColor = true;
            this.lblMessageSolution.Appearance.Options.UseTextOptions = true;
            this.lblMessageSolution.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.lblMessageSolution.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lblMessageSolution, "lblMessageSolution");
            this.lblMessageSolution.Name = "lblMessageSolution";
            // 
            // lblForSolution
            // 
            this.lblForSolution.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblForSolution.Appearance.Font")));
            this.lblForSolution.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblForSolution.Appearance.ForeColor")));
            this.lblForSolution.Appearance.Options.UseFont = true;
            this.lblForSolution.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblForSolution, "lblForSolution");
            this.lblForSolution.Name = "lblForSolution";
            // 
            // lblMessage
            // 
            this.lblMessage.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblMessage.Appearance.Font")));
            this.lblMessage.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblMessage.Appearance.ForeColor")));
            this.lblMessage.Appearance.Options.UseFont = true;
            this.lblMessage.Appearance.Options.UseForeColor = true;
            this.lblMessage.Appearance.Options.UseTextOptions = true;
            this.lblMessage.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.lblMessage.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lblMessage, "lblMessage");
            this.lblMessage.Name = "lblMessage";
            // 
            // lblEnvironment
            // 
            this.lblEnvironment.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblEnvironment.Appearance.Font")));
            this.lblEnvironment.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblEnvironment.Appearance.ForeColor")));
            this.lblEnvironment.Appearance.Options.UseFont = true;
            this.lblEnvironment.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblEnvironment, "lblEnvironment");
            this.lblEnvironment.Name = "lblEnvironment";
            // 
            // AlarmDetail
            // 
            this.AcceptButton = this.btnResolveAlarm;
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
            this.Name = "AlarmDetail";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.Load += new System.EventHandler(this.AlarmDetail_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            this.clientPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtNote.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnStateArchive)).EndInit();
            this.pnStateArchive.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnStateActive)).EndInit();
            this.pnStateActive.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraEditors.PanelControl clientPanel;
        private DevExpress.XtraEditors.LabelControl lblForNote;
        private DevExpress.XtraEditors.LabelControl lblMessageSolution;
        private DevExpress.XtraEditors.LabelControl lblForSolution;
        private DevExpress.XtraEditors.LabelControl lblMessage;
        private DevExpress.XtraEditors.LabelControl lblEnvironment;
        private DevExpress.XtraEditors.PanelControl pnStateActive;
        private DevExpress.XtraEditors.SimpleButton btnReminderLater;
        private DevExpress.XtraEditors.SimpleButton btnResolveAlarm;
        private DevExpress.XtraEditors.PanelControl pnStateArchive;
        private DevExpress.XtraEditors.SimpleButton btnEsc;
        private DevExpress.XtraEditors.MemoEdit txtNote;
        private DevExpress.XtraEditors.LabelControl lblForAlarmMessage;
        private DevExpress.XtraEditors.LabelControl lblForEnvironment;
	}
}
