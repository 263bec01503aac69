namespace Melveto.WCS.Package {
    public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm {
        void InitializeComponentPart4() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            DevExpress.XtraScheduler.TimeScaleYear timeScaleYear1 = new DevExpress.XtraScheduler.TimeScaleYear();
            DevExpress.XtraScheduler.TimeScaleQuarter timeScaleQuarter1 = new DevExpress.XtraScheduler.TimeScaleQuarter();
            DevExpress.XtraScheduler.TimeScaleMonth timeScaleMonth1 = new DevExpress.XtraScheduler.TimeScaleMonth();
            DevExpress.XtraScheduler.TimeScaleWeek timeScaleWeek1 = new DevExpress.XtraScheduler.TimeScaleWeek();
            DevExpress.XtraScheduler.TimeScaleDay timeScaleDay1 = new DevExpress.XtraScheduler.TimeScaleDay();
            DevExpress.XtraScheduler.TimeScaleHour timeScaleHour1 = new DevExpress.XtraScheduler.TimeScaleHour();
            DevExpress.XtraScheduler.TimeScaleFixedInterval timeScaleFixedInterval1 = new DevExpress.XtraScheduler.TimeScaleFixedInterval();
            DevExpress.XtraScheduler.TimeRuler timeRuler1 = new DevExpress.XtraScheduler.TimeRuler();
            DevExpress.XtraScheduler.TimeRuler timeRuler2 = new DevExpress.XtraScheduler.TimeRuler();
            DevExpress.XtraScheduler.TimeRuler timeRuler3 = new DevExpress.XtraScheduler.TimeRuler();
            DevExpress.XtraScheduler.TimeRuler timeRuler4 = new DevExpress.XtraScheduler.TimeRuler();

            // 
            // PlannerControl.Views.TimelineView.Appearance
            // 
            this.PlannerControl.Views.TimelineView.Appearance.HeaderCaptionLine.Options.UseFont = true;
            this.PlannerControl.Views.TimelineView.Appearance.HeaderCaptionLine.Options.UseForeColor = true;
            this.PlannerControl.Views.TimelineView.Appearance.NavigationButton.Font = ((System.Drawing.Font)(resources.GetObject("PlannerControl.Views.TimelineView.Appearance.NavigationButton.Font")));
            this.PlannerControl.Views.TimelineView.Appearance.NavigationButton.Options.UseFont = true;
            this.PlannerControl.Views.TimelineView.Appearance.NavigationButton.Options.UseForeColor = true;
            this.PlannerControl.Views.TimelineView.Appearance.NavigationButtonDisabled.Font = ((System.Drawing.Font)(resources.GetObject("PlannerControl.Views.TimelineView.Appearance.NavigationButtonDisabled.Font")));
            this.PlannerControl.Views.TimelineView.Appearance.NavigationButtonDisabled.Options.UseFont = true;
            this.PlannerControl.Views.TimelineView.Appearance.NavigationButtonDisabled.Options.UseForeColor = true;
            this.PlannerControl.Views.TimelineView.Appearance.ResourceHeaderCaption.Font = ((System.Drawing.Font)(resources.GetObject("PlannerControl.Views.TimelineView.Appearance.ResourceHeaderCaption.Font")));
            this.PlannerControl.Views.TimelineView.Appearance.ResourceHeaderCaption.Options.UseFont = true;
            this.PlannerControl.Views.TimelineView.Appearance.ResourceHeaderCaption.Options.UseForeColor = true;
            this.PlannerControl.Views.TimelineView.Appearance.ResourceHeaderCaptionLine.Font = ((System.Drawing.Font)(resources.GetObject("PlannerControl.Views.TimelineView.Appearance.ResourceHeaderCaptionLine.Font")));
            this.PlannerControl.Views.TimelineView.Appearance.ResourceHeaderCaptionLine.Options.UseFont = true;
            this.PlannerControl.Views.TimelineView.Appearance.ResourceHeaderCaptionLine.Options.UseForeColor = true;
            this.PlannerControl.Views.TimelineView.Appearance.Selection.Font = ((System.Drawing.Font)(resources.GetObject("PlannerControl.Views.TimelineView.Appearance.Selection.Font")));
            this.PlannerControl.Views.TimelineView.Appearance.Selection.Options.UseFont = true;
            this.PlannerControl.Views.TimelineView.Appearance.Selection.Options.UseForeColor = true;

            // 
            // PlannerControl.Views.TimelineView.AppointmentDisplayOptions
            // 
            this.PlannerControl.Views.TimelineView.AppointmentDisplayOptions.EndTimeVisibility = DevExpress.XtraScheduler.AppointmentTimeVisibility.Never;
            this.PlannerControl.Views.TimelineView.AppointmentDisplayOptions.SnapToCellsMode = DevExpress.XtraScheduler.AppointmentSnapToCellsMode.Never;
            this.PlannerControl.Views.TimelineView.AppointmentDisplayOptions.StartTimeVisibility = DevExpress.XtraScheduler.AppointmentTimeVisibility.Never;
            this.PlannerControl.Views.TimelineView.AppointmentDisplayOptions.StatusDisplayType = DevExpress.XtraScheduler.AppointmentStatusDisplayType.Never;
            this.PlannerControl.Views.TimelineView.NavigationButtonVisibility = DevExpress.XtraScheduler.NavigationButtonVisibility.Never;
            timeScaleYear1.Enabled = false;
            timeScaleQuarter1.Enabled = false;
            timeScaleMonth1.DisplayFormat = "MMMM yyyy";
            timeScaleWeek1.Enabled = false;
            timeScaleHour1.Enabled = false;
            timeScaleFixedInterval1.Enabled = false;
            this.PlannerControl.Views.TimelineView.Scales.Add(timeScaleYear1);
            this.PlannerControl.Views.TimelineView.Scales.Add(timeScaleQuarter1);
            this.PlannerControl.Views.TimelineView.Scales.Add(timeScaleMonth1);
            this.PlannerControl.Views.TimelineView.Scales.Add(timeScaleWeek1);
            this.PlannerControl.Views.TimelineView.Scales.Add(timeScaleDay1);
            this.PlannerControl.Views.TimelineView.Scales.Add(timeScaleHour1);
            this.PlannerControl.Views.TimelineView.Scales.Add(timeScaleFixedInterval1);
            this.PlannerControl.Views.TimelineView.SelectionBar.Visible = false;
            this.PlannerControl.Views.TimelineView.ShowMoreButtons = false;
            this.PlannerControl.Views.TimelineView.TimeIndicatorDisplayOptions.Visibility = DevExpress.XtraScheduler.TimeIndicatorVisibility.Always;
            this.PlannerControl.Views.TimelineView.WorkTime = new DevExpress.XtraScheduler.WorkTimeInterval(System.TimeSpan.Parse("00:00:00"), System.TimeSpan.Parse("23:59:59"));
            // 
            // PlannerControl.Views.WeekView
            // 
            this.PlannerControl.Views.WeekView.Enabled = false;
            // 
            // PlannerControl.Views.WorkWeekView
            // 
            this.PlannerControl.Views.WorkWeekView.Enabled = false;
            this.PlannerControl.Views.WorkWeekView.TimeIndicatorDisplayOptions.Visibility = DevExpress.XtraScheduler.TimeIndicatorVisibility.Always;
            this.PlannerControl.Views.WorkWeekView.TimeMarkerVisibility = DevExpress.XtraScheduler.TimeMarkerVisibility.Always;
            timeRuler1.UseClientTimeZone = false;
            this.PlannerControl.Views.WorkWeekView.TimeRulers.Add(timeRuler1);
            // 
            // PlannerControl.Views.YearView
            // 
            this.PlannerControl.Views.YearView.UseOptimizedScrolling = false;
            // 
            // PlannerControl
            // 
            this.PlannerControl.SelectionChanged += new System.EventHandler(this.PlannerControl_SelectionChanged);
            this.PlannerControl.VisibleIntervalChanged += new System.EventHandler(this.PlannerControl_VisibleIntervalChanged);
            this.PlannerControl.AppointmentViewInfoCustomizing += new DevExpress.XtraScheduler.AppointmentViewInfoCustomizingEventHandler(this.PlannerControl_AppointmentViewInfoCustomizing);
            this.PlannerControl.AllowAppointmentDrag += new DevExpress.XtraScheduler.AppointmentOperationEventHandler(this.PlannerControl_AllowAppointmentDrag);
            this.PlannerControl.AllowAppointmentDragBetweenResources += new DevExpress.XtraScheduler.AppointmentOperationEventHandler(this.PlannerControl_AllowAppointmentDragBetweenResources);
            this.PlannerControl.AllowAppointmentResize += new DevExpress.XtraScheduler.AppointmentOperationEventHandler(this.PlannerControl_AllowAppointmentResize);
            this.PlannerControl.AppointmentDrag += new DevExpress.XtraScheduler.AppointmentDragEventHandler(this.PlannerControl_AppointmentDrag);
            this.PlannerControl.AppointmentDrop += new DevExpress.XtraScheduler.AppointmentDragEventHandler(this.PlannerControl_AppointmentDrop);
            this.PlannerControl.AppointmentResized += new DevExpress.XtraScheduler.AppointmentResizeEventHandler(this.PlannerControl_AppointmentResized);
            this.PlannerControl.PopupMenuShowing += new DevExpress.XtraScheduler.PopupMenuShowingEventHandler(this.PlannerControl_PopupMenuShowing);
            this.PlannerControl.CustomizeAppointmentFlyout += new DevExpress.XtraScheduler.CustomizeAppointmentFlyoutEventHandler(this.PlannerControl_CustomizeAppointmentFlyout);
            this.PlannerControl.EditAppointmentFormShowing += new DevExpress.XtraScheduler.AppointmentFormEventHandler(this.PlannerControl_EditAppointmentFormShowing);
            this.PlannerControl.CustomDrawAppointment += new DevExpress.XtraScheduler.CustomDrawObjectEventHandler(this.PlannerControl_CustomDrawAppointment);
            this.PlannerControl.CustomDrawTimeCell += new DevExpress.XtraScheduler.CustomDrawObjectEventHandler(this.PlannerControl_CustomDrawTimeCell);
            this.PlannerControl.CustomDrawResourceHeader += new DevExpress.XtraScheduler.CustomDrawObjectEventHandler(this.PlannerControl_CustomDrawResourceHeader);
            this.PlannerControl.DoubleClick += new System.EventHandler(this.PlannerControl_DoubleClick);
            this.PlannerControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PlannerControl_MouseClick);

            // 
            // panelControl2
            // 
            this.panelControl2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl2.Controls.Add(this.PlannerResourcesScrool);
            resources.ApplyResources(this.panelControl2, "panelControl2");
            this.panelControl2.Name = "panelControl2";
            resources.ApplyResources(this.PlannerResourcesScrool, "PlannerResourcesScrool");
            this.PlannerResourcesScrool.Name = "PlannerResourcesScrool";
            this.PlannerResourcesScrool.ValueChanged += new System.EventHandler(this.PlannerResourcesScrool_ValueChanged);

            // 
            // pnLocationResize2
            // 
            this.pnLocationResize2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.pnLocationResize2, "pnLocationResize2");
            this.pnLocationResize2.Name = "pnLocationResize2";
            // 
            // pnLocationResize
            // 
            this.pnLocationResize.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.pnLocationResize, "pnLocationResize");
            this.pnLocationResize.Name = "pnLocationResize";
            // 
            // pnGrid
            // 
            this.pnGrid.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnGrid.Controls.Add(this.grpPlannerColumnHeader2);
            this.pnGrid.Controls.Add(this.grpPlannerColumnHeader1);
            this.pnGrid.Controls.Add(this.grpStateRoomsPlanner);
            this.pnGrid.Controls.Add(this.btnPlannerColumnsSelection);
            this.pnGrid.Controls.Add(this.grdPlannerGrid);
            resources.ApplyResources(this.pnGrid, "pnGrid");
            this.pnGrid.Name = "pnGrid";

            // 
            // grpPlannerColumnHeader2
            // 
            this.grpPlannerColumnHeader2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("grpPlannerColumnHeader2.Appearance.Font")));
            this.grpPlannerColumnHeader2.Appearance.Options.UseFont = true;
            this.grpPlannerColumnHeader2.Appearance.Options.UseForeColor = true;
            this.grpPlannerColumnHeader2.AppearanceCaption.Font = ((System.Drawing.Font)(resources.GetObject("grpPlannerColumnHeader2.AppearanceCaption.Font")));
            this.grpPlannerColumnHeader2.AppearanceCaption.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.grpPlannerColumnHeader2.AppearanceCaption.Options.UseFont = true;
            this.grpPlannerColumnHeader2.AppearanceCaption.Options.UseForeColor = true;
            this.grpPlannerColumnHeader2.CaptionImageOptions.Location = DevExpress.Utils.GroupElementLocation.AfterText;
            this.grpPlannerColumnHeader2.Controls.Add(this.lblPlannerColumnHeader2);
            resources.ApplyResources(this.grpPlannerColumnHeader2, "grpPlannerColumnHeader2");
            this.grpPlannerColumnHeader2.Name = "grpPlannerColumnHeader2";

            // 
            // lblPlannerColumnHeader2.Appearance
            // 
            this.lblPlannerColumnHeader2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblPlannerColumnHeader2.Appearance.Font")));
            this.lblPlannerColumnHeader2.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblPlannerColumnHeader2.Appearance.Options.UseBackColor = true;
            this.lblPlannerColumnHeader2.Appearance.Options.UseFont = true;
            this.lblPlannerColumnHeader2.Appearance.Options.UseForeColor = true;
            this.lblPlannerColumnHeader2.Appearance.Options.UseTextOptions = true;
            this.lblPlannerColumnHeader2.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblPlannerColumnHeader2.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblPlannerColumnHeader2, "lblPlannerColumnHeader2");
            this.lblPlannerColumnHeader2.Name = "lblPlannerColumnHeader2";

            // 
            // grpPlannerColumnHeader1
            // 
            this.grpPlannerColumnHeader1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("grpPlannerColumnHeader1.Appearance.Font")));
            this.grpPlannerColumnHeader1.Appearance.Options.UseFont = true;
            this.grpPlannerColumnHeader1.Appearance.Options.UseForeColor = true;
            this.grpPlannerColumnHeader1.AppearanceCaption.Font = ((System.Drawing.Font)(resources.GetObject("grpPlannerColumnHeader1.AppearanceCaption.Font")));
            this.grpPlannerColumnHeader1.AppearanceCaption.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.grpPlannerColumnHeader1.AppearanceCaption.Options.UseFont = true;
            this.grpPlannerColumnHeader1.AppearanceCaption.Options.UseForeColor = true;
            this.grpPlannerColumnHeader1.CaptionImageOptions.Location = DevExpress.Utils.GroupElementLocation.AfterText;
            this.grpPlannerColumnHeader1.Controls.Add(this.lblPlannerColumnHeader);
            resources.ApplyResources(this.grpPlannerColumnHeader1, "grpPlannerColumnHeader1");
            this.grpPlannerColumnHeader1.Name = "grpPlannerColumnHeader1";

            // 
            // lblPlannerColumnHeader.Appearance
            // 
            this.lblPlannerColumnHeader.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblPlannerColumnHeader.Appearance.Font")));
            this.lblPlannerColumnHeader.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblPlannerColumnHeader.Appearance.Options.UseBackColor = true;
            this.lblPlannerColumnHeader.Appearance.Options.UseFont = true;
            this.lblPlannerColumnHeader.Appearance.Options.UseForeColor = true;
            this.lblPlannerColumnHeader.Appearance.Options.UseTextOptions = true;
            this.lblPlannerColumnHeader.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblPlannerColumnHeader.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblPlannerColumnHeader, "lblPlannerColumnHeader");
            this.lblPlannerColumnHeader.Name = "lblPlannerColumnHeader";

            // 
            // grpStateRoomsPlanner
            // 
            this.grpStateRoomsPlanner.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("grpStateRoomsPlanner.Appearance.Font")));
            this.grpStateRoomsPlanner.Appearance.Options.UseFont = true;
            this.grpStateRoomsPlanner.Appearance.Options.UseForeColor = true;
            this.grpStateRoomsPlanner.AppearanceCaption.Font = ((System.Drawing.Font)(resources.GetObject("grpStateRoomsPlanner.AppearanceCaption.Font")));
            this.grpStateRoomsPlanner.AppearanceCaption.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.grpStateRoomsPlanner.AppearanceCaption.Options.UseFont = true;
            this.grpStateRoomsPlanner.AppearanceCaption.Options.UseForeColor = true;
            resources.ApplyResources(this.grpStateRoomsPlanner, "grpStateRoomsPlanner");
            this.grpStateRoomsPlanner.Name = "grpStateRoomsPlanner";
            // 
            // btnPlannerColumnsSelection
            // 
            resources.ApplyResources(this.btnPlannerColumnsSelection, "btnPlannerColumnsSelection");
            this.btnPlannerColumnsSelection.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnPlannerColumnsSelection.Appearance.Font")));
            this.btnPlannerColumnsSelection.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnPlannerColumnsSelection.Appearance.Options.UseFont = true;
            this.btnPlannerColumnsSelection.Appearance.Options.UseForeColor = true;
            this.btnPlannerColumnsSelection.Name = "btnPlannerColumnsSelection";
            this.btnPlannerColumnsSelection.Click += new System.EventHandler(this.btnPlannerColumnsSelection_Click);

            // 
            // grdPlannerGrid
            // 
            resources.ApplyResources(this.grdPlannerGrid, "grdPlannerGrid");
            grdPlannerGrid.MainView = this.grdPlannerView;
            this.grdPlannerGrid.Name = "grdPlannerGrid";
            this.grdPlannerGrid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdPlannerView,
            gridView3});
            // 
            // grdPlannerView
            // 
            this.grdPlannerView.ColumnPanelRowHeight = 10;
            this.grdPlannerView.GridControl = this.grdPlannerGrid;
            this.grdPlannerView.HorzScrollStep = 1;
            this.grdPlannerView.HorzScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Never;
            this.grdPlannerView.Name = "grdPlannerView";
            this.grdPlannerView.ScrollStyle = DevExpress.XtraGrid.Views.Grid.ScrollStyleFlags.None;
            this.grdPlannerView.VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Never;
            this.grdPlannerView.CalcRowHeight += new DevExpress.XtraGrid.Views.Grid.RowHeightEventHandler(this.grdPlannerView_CalcRowHeight);
            // 
            // gridView3
            // 
            gridView3.GridControl = this.grdPlannerGrid;
            gridView3.Name = "gridView3";

            // 
            // pnggrpPlannerDayView
            // 
            resources.ApplyResources(this.pnggrpPlannerDayView, "pnggrpPlannerDayView");
            this.pnggrpPlannerDayView.Controls.Add(this.panelControl3);
            this.pnggrpPlannerDayView.Name = "pnggrpPlannerDayView";
            // 
            // panelControl3
            // 
            this.panelControl3.Appearance.Options.UseBorderColor = true;
            this.panelControl3.Controls.Add(this.panelControl4);
            this.panelControl3.Controls.Add(this.DailyPlannerControl);
            resources.ApplyResources(this.panelControl3, "panelControl3");
            this.panelControl3.Name = "panelControl3";
            // 
            // panelControl4
            // 
            this.panelControl4.Appearance.Options.UseBorderColor = true;
            this.panelControl4.Controls.Add(this.DailyNavigatorForPlanner);
            this.panelControl4.Controls.Add(this.trlEnvironmentDailyPlanner);
            resources.ApplyResources(this.panelControl4, "panelControl4");
            this.panelControl4.Name = "panelControl4";
            // 
            // DailyNavigatorForPlanner
            // 
            this.DailyNavigatorForPlanner.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("DailyNavigatorForPlanner.Appearance.Font")));
            this.DailyNavigatorForPlanner.Appearance.Options.UseFont = true;
            this.DailyNavigatorForPlanner.CalendarAppearance.DayCell.Font = ((System.Drawing.Font)(resources.GetObject("DailyNavigatorForPlanner.CalendarAppearance.DayCell.Font")));
            this.DailyNavigatorForPlanner.CalendarAppearance.DayCell.Options.UseFont = true;
            this.DailyNavigatorForPlanner.CalendarAppearance.DayCellDisabled.Font = ((System.Drawing.Font)(resources.GetObject("DailyNavigatorForPlanner.CalendarAppearance.DayCellDisabled.Font")));
            this.DailyNavigatorForPlanner.CalendarAppearance.DayCellDisabled.Options.UseFont = true;
            this.DailyNavigatorForPlanner.CalendarAppearance.DayCellHighlighted.Font = ((System.Drawing.Font)(resources.GetObject("DailyNavigatorForPlanner.CalendarAppearance.DayCellHighlighted.Font")));
            this.DailyNavigatorForPlanner.CalendarAppearance.DayCellHighlighted.Options.UseFont = true;
            this.DailyNavigatorForPlanner.CalendarAppearance.DayCellHoliday.Font = ((System.Drawing.Font)(resources.GetObject("DailyNavigatorForPlanner.CalendarAppearance.DayCellHoliday.Font")));
            this.DailyNavigatorForPlanner.CalendarAppearance.DayCellHoliday.Options.UseFont = true;
            this.DailyNavigatorForPlanner.CalendarAppearance.DayCellInactive.Font = ((System.Drawing.Font)(resources.GetObject("DailyNavigatorForPlanner.CalendarAppearance.DayCellInactive.Font")));
            this.DailyNavigatorForPlanner.CalendarAppearance.DayCellInactive.Options.UseFont = true;
            this.DailyNavigatorForPlanner.CalendarAppearance.DayCellPressed.Font = ((System.Drawing.Font)(resources.GetObject("DailyNavigatorForPlanner.CalendarAppearance.DayCellPressed.Font")));
            this.DailyNavigatorForPlanner.CalendarAppearance.DayCellPressed.Options.UseFont = true;
            this.DailyNavigatorForPlanner.CalendarAppearance.DayCellSelected.Font = ((System.Drawing.Font)(resources.GetObject("DailyNavigatorForPlanner.CalendarAppearance.DayCellSelected.Font")));
            this.DailyNavigatorForPlanner.CalendarAppearance.DayCellSelected.Options.UseFont = true;
            this.DailyNavigatorForPlanner.CalendarAppearance.DayCellSpecial.Font = ((System.Drawing.Font)(resources.GetObject("DailyNavigatorForPlanner.CalendarAppearance.DayCellSpecial.Font")));
            this.DailyNavigatorForPlanner.CalendarAppearance.DayCellSpecial.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("DailyNavigatorForPlanner.CalendarAppearance.DayCellSpecial.FontStyleDelta")));
            this.DailyNavigatorForPlanner.CalendarAppearance.DayCellSpecial.Options.UseFont = true;
            this.DailyNavigatorForPlanner.CalendarAppearance.DayCellSpecialHighlighted.Font = ((System.Drawing.Font)(resources.GetObject("DailyNavigatorForPlanner.CalendarAppearance.DayCellSpecialHighlighted.Font")));
            this.DailyNavigatorForPlanner.CalendarAppearance.DayCellSpecialHighlighted.Options.UseFont = true;
            this.DailyNavigatorForPlanner.CalendarAppearance.DayCellSpecialPressed.Font = ((System.Drawing.Font)(resources.GetObject("DailyNavigatorForPlanner.CalendarAppearance.DayCellSpecialPressed.Font")));
            this.DailyNavigatorForPlanner.CalendarAppearance.DayCellSpecialPressed.Options.UseFont = true;
            this.DailyNavigatorForPlanner.CalendarAppearance.DayCellSpecialSelected.Font = ((System.Drawing.Font)(resources.GetObject("DailyNavigatorForPlanner.CalendarAppearance.DayCellSpecialSelected.Font")));
            this.DailyNavigatorForPlanner.CalendarAppearance.DayCellSpecialSelected.Options.UseFont = true;
            this.DailyNavigatorForPlanner.CalendarAppearance.DayCellToday.Font = ((System.Drawing.Font)(resources.GetObject("DailyNavigatorForPlanner.CalendarAppearance.DayCellToday.Font")));
            this.DailyNavigatorForPlanner.CalendarAppearance.DayCellToday.Options.UseFont = true;
            this.DailyNavigatorForPlanner.CalendarAppearance.Header.Font = ((System.Drawing.Font)(resources.GetObject("DailyNavigatorForPlanner.CalendarAppearance.Header.Font")));
            this.DailyNavigatorForPlanner.CalendarAppearance.Header.Options.UseFont = true;
            this.DailyNavigatorForPlanner.CalendarAppearance.HeaderHighlighted.Font = ((System.Drawing.Font)(resources.GetObject("DailyNavigatorForPlanner.CalendarAppearance.HeaderHighlighted.Font")));
            this.DailyNavigatorForPlanner.CalendarAppearance.HeaderHighlighted.Options.UseFont = true;
            this.DailyNavigatorForPlanner.CalendarAppearance.HeaderPressed.Font = ((System.Drawing.Font)(resources.GetObject("DailyNavigatorForPlanner.CalendarAppearance.HeaderPressed.Font")));
            this.DailyNavigatorForPlanner.CalendarAppearance.HeaderPressed.Options.UseFont = true;
            this.DailyNavigatorForPlanner.CalendarAppearance.WeekDay.Font = ((System.Drawing.Font)(resources.GetObject("DailyNavigatorForPlanner.CalendarAppearance.WeekDay.Font")));
            this.DailyNavigatorForPlanner.CalendarAppearance.WeekDay.Options.UseFont = true;
            this.DailyNavigatorForPlanner.CalendarAppearance.WeekNumber.Font = ((System.Drawing.Font)(resources.GetObject("DailyNavigatorForPlanner.CalendarAppearance.WeekNumber.Font")));
            this.DailyNavigatorForPlanner.CalendarAppearance.WeekNumber.Options.UseFont = true;
            this.DailyNavigatorForPlanner.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("DailyNavigatorForPlanner.CalendarTimeProperties.Buttons"))))}
            );
            this.DailyNavigatorForPlanner.CellPadding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.DailyNavigatorForPlanner.Cursor = System.Windows.Forms.Cursors.Default;
            this.DailyNavigatorForPlanner.DateTime = new System.DateTime(2019, 2, 7, 0, 0, 0, 0);
            resources.ApplyResources(this.DailyNavigatorForPlanner, "DailyNavigatorForPlanner");
            this.DailyNavigatorForPlanner.FirstDayOfWeek = System.DayOfWeek.Monday;
            this.DailyNavigatorForPlanner.Name = "DailyNavigatorForPlanner";
            this.DailyNavigatorForPlanner.SchedulerControl = this.DailyPlannerControl;
            // 
            // DailyPlannerControl
            // 
            this.DailyPlannerControl.DataStorage = this.PlannerStorage;
            this.DailyPlannerControl.DateNavigationBar.Visible = false;
            resources.ApplyResources(this.DailyPlannerControl, "DailyPlannerControl");
            this.DailyPlannerControl.MenuManager = this.ribbon;
            this.DailyPlannerControl.Name = "DailyPlannerControl";
            this.DailyPlannerControl.OptionsCustomization.AllowAppointmentDrag = DevExpress.XtraScheduler.UsedAppointmentType.Appointment;
            this.DailyPlannerControl.OptionsCustomization.AllowAppointmentDragBetweenResources = DevExpress.XtraScheduler.UsedAppointmentType.Appointment;
            this.DailyPlannerControl.OptionsCustomization.AllowAppointmentMultiSelect = false;
            this.DailyPlannerControl.OptionsCustomization.AllowAppointmentResize = DevExpress.XtraScheduler.UsedAppointmentType.Appointment;
            this.DailyPlannerControl.OptionsCustomization.AllowInplaceEditor = DevExpress.XtraScheduler.UsedAppointmentType.None;
            this.DailyPlannerControl.Start = new System.DateTime(2019, 2, 7, 0, 0, 0, 0);
            this.DailyPlannerControl.Views.AgendaView.Enabled = false;
            this.DailyPlannerControl.Views.DayView.DayCount = 3;
            this.DailyPlannerControl.Views.DayView.NavigationButtonVisibility = DevExpress.XtraScheduler.NavigationButtonVisibility.Never;
            this.DailyPlannerControl.Views.DayView.ShowAllDayArea = false;
            this.DailyPlannerControl.Views.DayView.TimeRulers.Add(timeRuler2);
            this.DailyPlannerControl.Views.FullWeekView.Enabled = true;
            this.DailyPlannerControl.Views.FullWeekView.TimeRulers.Add(timeRuler3);
            this.DailyPlannerControl.Views.WeekView.Enabled = false;
            this.DailyPlannerControl.Views.WorkWeekView.TimeRulers.Add(timeRuler4);
            this.DailyPlannerControl.Views.YearView.UseOptimizedScrolling = false;
            // 
            // trlEnvironmentDailyPlanner
            // 
            resources.ApplyResources(this.trlEnvironmentDailyPlanner, "trlEnvironmentDailyPlanner");
            this.trlEnvironmentDailyPlanner.Name = "trlEnvironmentDailyPlanner";
            this.trlEnvironmentDailyPlanner.OptionsCustomization.AllowColumnMoving = false;
            this.trlEnvironmentDailyPlanner.OptionsCustomization.AllowColumnResizing = false;
            this.trlEnvironmentDailyPlanner.OptionsMenu.ShowExpandCollapseItems = false;
            this.trlEnvironmentDailyPlanner.StateImageList = this.imgcolConfiguration;
            this.trlEnvironmentDailyPlanner.BeforeDragNode += new DevExpress.XtraTreeList.BeforeDragNodeEventHandler(this.trlEnvironmentDailyPlanner_BeforeDragNode);
            this.trlEnvironmentDailyPlanner.DragObjectStart += new DevExpress.XtraTreeList.DragObjectStartEventHandler(this.trlEnvironmentDailyPlanner_DragObjectStart);
            // 
            // imgcolConfiguration
            // 
            this.imgcolConfiguration.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imgcolConfiguration.ImageStream")));
            this.imgcolConfiguration.Images.SetKeyName(0, "ETS_Address_incomplete.png");
            this.imgcolConfiguration.Images.SetKeyName(1, "ETS_Area.png");
            this.imgcolConfiguration.Images.SetKeyName(2, "ETS_Environment.png");
            this.imgcolConfiguration.Images.SetKeyName(3, "ETS_Thermostat.png");
            this.imgcolConfiguration.Images.SetKeyName(4, "ETS_Cardreader_Internal.png");
            this.imgcolConfiguration.Images.SetKeyName(5, "ETS_Transponder.png");
            this.imgcolConfiguration.Images.SetKeyName(6, "ETS_Address_ok.png");
            this.imgcolConfiguration.Images.SetKeyName(7, "ETS_Environment_Custom.png");
            this.imgcolConfiguration.Images.SetKeyName(8, "ETS_Master_Zone.png");
            this.imgcolConfiguration.Images.SetKeyName(9, "ETS_Master_Function.png");
            this.imgcolConfiguration.Images.SetKeyName(10, "ETS_Master_Function_Readonly.png");
            this.imgcolConfiguration.Images.SetKeyName(11, "ETS_Thermostat_default.png");
            this.imgcolConfiguration.Images.SetKeyName(12, "ETS_Address_warning.png");
            this.imgcolConfiguration.Images.SetKeyName(13, "ETS_transponderTouch.png");
            this.imgcolConfiguration.Images.SetKeyName(14, "ETS_Thermostat-touch-KNX.png");
            this.imgcolConfiguration.Images.SetKeyName(15, "ETS_gateway-dali-03.png");
            this.imgcolConfiguration.Images.SetKeyName(16, "Attuatore-tapparella-01.png");
            this.imgcolConfiguration.Images.SetKeyName(17, "ETS_Thermostat-touch-KNX-BLU.png");
            this.imgcolConfiguration.Images.SetKeyName(18, "ETS_Control_Cabinet.png");
            this.imgcolConfiguration.Images.SetKeyName(19, "ETS_Environment_CommonArea.png");
            this.imgcolConfiguration.Images.SetKeyName(20, "ETS_Environment_Suite.png");
            this.imgcolConfiguration.Images.SetKeyName(21, "ETS_Thermostat_Generic.png");
            this.imgcolConfiguration.Images.SetKeyName(22, "ETS_CardHolder_NFC_RFID.png");
            this.imgcolConfiguration.Images.SetKeyName(23, "ETS_dimmer-2-fold.png");
            // 
            // grpButtonPlanner
            // 
            this.grpButtonPlanner.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.grpButtonPlanner.Controls.Add(this.pnEndDateButtons);
            this.grpButtonPlanner.Controls.Add(this.pnSpaceRightButtons);
            this.grpButtonPlanner.Controls.Add(this.pnStartDateButtons);
            this.grpButtonPlanner.Controls.Add(this.pnSpaceLeftButtons);
            this.grpButtonPlanner.Controls.Add(this.btnMoveBooking);
            this.grpButtonPlanner.Controls.Add(this.btnConfirmationBooking);
            this.grpButtonPlanner.Controls.Add(this.btnDeleteBook);
            this.grpButtonPlanner.Controls.Add(this.btnDeleteBookingOperations);
            resources.ApplyResources(this.grpButtonPlanner, "grpButtonPlanner");
            this.grpButtonPlanner.Name = "grpButtonPlanner";
            this.grpButtonPlanner.ShowCaption = false;

            // 
            // pnEndDateButtons
            // 
            this.pnEndDateButtons.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnEndDateButtons.Controls.Add(this.labelControl1);
            this.pnEndDateButtons.Controls.Add(this.btnPrevDayEnd);
            this.pnEndDateButtons.Controls.Add(this.btnNextDayEnd);
            resources.ApplyResources(this.pnEndDateButtons, "pnEndDateButtons");
            this.pnEndDateButtons.Name = "pnEndDateButtons";
            // 
            // labelControl1.Appearance
            // 
            this.labelControl1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl1.Appearance.Font")));
            this.labelControl1.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl1.Appearance.Options.UseFont = true;
            this.labelControl1.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // 
            // btnPrevDayEnd
            // 
            resources.ApplyResources(this.btnPrevDayEnd, "btnPrevDayEnd");
            this.btnPrevDayEnd.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnPrevDayEnd.ImageOptions.Image")));
            this.btnPrevDayEnd.Name = "btnPrevDayEnd";
            this.btnPrevDayEnd.Click += new System.EventHandler(this.btnPrevDayEnd_Click);
            // 
            // btnNextDayEnd
            // 
            resources.ApplyResources(this.btnNextDayEnd, "btnNextDayEnd");
            this.btnNextDayEnd.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnNextDayEnd.ImageOptions.Image")));
            this.btnNextDayEnd.Name = "btnNextDayEnd";
            this.btnNextDayEnd.Click += new System.EventHandler(this.btnNextDayEnd_Click);

            // 
            // pnSpaceRightButtons
            // 
            this.pnSpaceRightButtons.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.pnSpaceRightButtons, "pnSpaceRightButtons");
            this.pnSpaceRightButtons.Name = "pnSpaceRightButtons";
            // 
            // pnStartDateButtons
            // 
            this.pnStartDateButtons.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnStartDateButtons.Controls.Add(this.btnNextDayStart);
            this.pnStartDateButtons.Controls.Add(this.btnPrevDayStart);
            this.pnStartDateButtons.Controls.Add(this.labelControl2);
            resources.ApplyResources(this.pnStartDateButtons, "pnStartDateButtons");
            this.pnStartDateButtons.Name = "pnStartDateButtons";
            // 
            // btnNextDayStart
            // 
            resources.ApplyResources(this.btnNextDayStart, "btnNextDayStart");
            this.btnNextDayStart.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnNextDayStart.ImageOptions.Image")));
            this.btnNextDayStart.Name = "btnNextDayStart";
            this.btnNextDayStart.Click += new System.EventHandler(this.btnNextDayStart_Click);
            // 
            // btnPrevDayStart
            // 
            resources.ApplyResources(this.btnPrevDayStart, "btnPrevDayStart");
            this.btnPrevDayStart.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnPrevDayStart.ImageOptions.Image")));
            this.btnPrevDayStart.Name = "btnPrevDayStart";
            this.btnPrevDayStart.Click += new System.EventHandler(this.btnPrevDayStart_Click);
            // 
            // labelControl2.Appearance
            // 
            this.labelControl2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl2.Appearance.Font")));
            this.labelControl2.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl2.Appearance.Options.UseFont = true;
            this.labelControl2.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.Name = "labelControl2";

            // 
            // pnSpaceLeftButtons
            // 
            this.pnSpaceLeftButtons.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.pnSpaceLeftButtons, "pnSpaceLeftButtons");
            this.pnSpaceLeftButtons.Name = "pnSpaceLeftButtons";
            // 
            // btnMoveBooking
            // 
            this.btnMoveBooking.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnMoveBooking.Appearance.Font")));
            this.btnMoveBooking.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnMoveBooking.Appearance.Options.UseFont = true;
            this.btnMoveBooking.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnMoveBooking, "btnMoveBooking");
            this.btnMoveBooking.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnMoveBooking.ImageOptions.Image")));
            this.btnMoveBooking.Name = "btnMoveBooking";
            // 
            // btnConfirmationBooking
            // 
            this.btnConfirmationBooking.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnConfirmationBooking.Appearance.Font")));
            this.btnConfirmationBooking.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnConfirmationBooking.Appearance.Options.UseFont = true;
            this.btnConfirmationBooking.Appearance.Options.UseForeColor = true;
            this.btnConfirmationBooking.Appearance.Options.UseTextOptions = true;
            this.btnConfirmationBooking.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.btnConfirmationBooking, "btnConfirmationBooking");
            this.btnConfirmationBooking.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnConfirmationBooking.ImageOptions.Image")));
            this.btnConfirmationBooking.Name = "btnConfirmationBooking";
            this.btnConfirmationBooking.Click += new System.EventHandler(this.btnConfirmationBooking_Click);
            // 
            // btnDeleteBook
            // 
            this.btnDeleteBook.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDeleteBook.Appearance.Font")));
            this.btnDeleteBook.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnDeleteBook.Appearance.Options.UseFont = true;
            this.btnDeleteBook.Appearance.Options.UseForeColor = true;
            this.btnDeleteBook.Appearance.Options.UseTextOptions = true;
            this.btnDeleteBook.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.btnDeleteBook, "btnDeleteBook");
            this.btnDeleteBook.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnDeleteBook.ImageOptions.Image")));
            this.btnDeleteBook.Name = "btnDeleteBook";
            this.btnDeleteBook.Click += new System.EventHandler(this.btnDeleteBook_Click);
            // 
            // btnDeleteBookingOperations
            // 
            this.btnDeleteBookingOperations.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDeleteBookingOperations.Appearance.Font")));
            this.btnDeleteBookingOperations.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnDeleteBookingOperations.Appearance.Options.UseFont = true;
            this.btnDeleteBookingOperations.Appearance.Options.UseForeColor = true;
            this.btnDeleteBookingOperations.Appearance.Options.UseTextOptions = true;
            this.btnDeleteBookingOperations.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.btnDeleteBookingOperations, "btnDeleteBookingOperations");
            this.btnDeleteBookingOperations.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnDeleteBookingOperations.ImageOptions.Image")));
            this.btnDeleteBookingOperations.Name = "btnDeleteBookingOperations";
            this.btnDeleteBookingOperations.Click += new System.EventHandler(this.btnDeleteBookingOperations_Click);

            // 
            // pnCustomerStaffDetails
            // 
            this.pnCustomerStaffDetails.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnCustomerStaffDetails.Controls.Add(this.splitContainerCustomerStaff);
            resources.ApplyResources(this.pnCustomerStaffDetails, "pnCustomerStaffDetails");
            this.pnCustomerStaffDetails.Name = "pnCustomerStaffDetails";

            // 
            // splitContainerCustomerStaff
            // 
            resources.ApplyResources(this.splitContainerCustomerStaff, "splitContainerCustomerStaff");
            this.splitContainerCustomerStaff.Horizontal = false;
            this.splitContainerCustomerStaff.Name = "splitContainerCustomerStaff";
            // 
            // splitContainerCustomerStaff.Panel1
            // 
            this.splitContainerCustomerStaff.Panel1.Controls.Add(this.grpCustomerStaff);
            this.splitContainerCustomerStaff.Panel1.MinSize = 550;
            // 
            // splitContainerCustomerStaff.Panel2
            // 
            this.splitContainerCustomerStaff.Panel2.Controls.Add(this.grpCard);
            this.splitContainerCustomerStaff.Panel2.MinSize = 200;
            this.splitContainerCustomerStaff.SplitterPosition = 600;
            this.splitContainerCustomerStaff.SplitterMoved += new System.EventHandler(this.splitContainerCustomerStaff_SplitterMoved);

            // 
            // grpCustomerStaff
            // 
            this.grpCustomerStaff.AppearanceCaption.Font = ((System.Drawing.Font)(resources.GetObject("grpCustomerStaff.AppearanceCaption.Font")));
            this.grpCustomerStaff.AppearanceCaption.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.grpCustomerStaff.AppearanceCaption.Options.UseFont = true;
            this.grpCustomerStaff.AppearanceCaption.Options.UseForeColor = true;
            this.grpCustomerStaff.CaptionImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("grpCustomerStaff.CaptionImageOptions.Image")));
            this.grpCustomerStaff.CaptionImageOptions.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.grpCustomerStaff.Controls.Add(this.lueSurname);
            this.grpCustomerStaff.Controls.Add(this.lblCustomerCode);
            this.grpCustomerStaff.Controls.Add(this.pnButtonsCustomerDetail);
            this.grpCustomerStaff.Controls.Add(this.btnOtherCustomerInformation);
            this.grpCustomerStaff.Controls.Add(this.lblRoomBooked);
            this.grpCustomerStaff.Controls.Add(this.txtNotes);
            this.grpCustomerStaff.Controls.Add(this.lblTitle);
            this.grpCustomerStaff.Controls.Add(this.txtTitle);
            this.grpCustomerStaff.Controls.Add(this.pnOtherCustomerInformation);
            this.grpCustomerStaff.Controls.Add(this.btnDeleteCard);
            this.grpCustomerStaff.Controls.Add(this.pctPersonalImage);
            this.grpCustomerStaff.Controls.Add(this.btnAddCard);
            this.grpCustomerStaff.Controls.Add(this.grdCustomerCardControl);
            this.grpCustomerStaff.Controls.Add(this.btnDeleteRowRoom);
            this.grpCustomerStaff.Controls.Add(this.btnOpenSearchRoom);
            this.grpCustomerStaff.Controls.Add(this.lblNote);
            this.grpCustomerStaff.Controls.Add(this.txtSurname);
            this.grpCustomerStaff.Controls.Add(this.txtName);
            this.grpCustomerStaff.Controls.Add(this.lblName);
            this.grpCustomerStaff.Controls.Add(this.lblSurname);
            this.grpCustomerStaff.Controls.Add(this.grdRoomBookedAssignedControl);
            resources.ApplyResources(this.grpCustomerStaff, "grpCustomerStaff");
            this.grpCustomerStaff.Name = "grpCustomerStaff";
            this.grpCustomerStaff.Paint += new System.Windows.Forms.PaintEventHandler(this.grpCustomerStaff_Paint);
            // 
            // lueSurname
            // 
            resources.ApplyResources(this.lueSurname, "lueSurname");
            this.lueSurname.MenuManager = this.ribbon;
            this.lueSurname.Name = "lueSurname";
            this.lueSurname.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.lueSurname.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lueSurname.Properties.Appearance.Font")));
            this.lueSurname.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lueSurname.Properties.Appearance.Options.UseFont = true;
            this.lueSurname.Properties.Appearance.Options.UseForeColor = true;
            this.lueSurname.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("lueSurname.Properties.Buttons")))),
new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("lueSurname.Properties.Buttons1"))))});
            this.lueSurname.Properties.NullText = resources.GetString("lueSurname.Properties.NullText");
            this.lueSurname.Properties.ShowFooter = false;
            this.lueSurname.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            this.lueSurname.ProcessNewValue += new DevExpress.XtraEditors.Controls.ProcessNewValueEventHandler(this.lueSurname_ProcessNewValue);
            this.lueSurname.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.lueSurname_ButtonClick);
            this.lueSurname.EditValueChanged += new System.EventHandler(this.lueSurname_EditValueChanged);
            this.lueSurname.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lueSurname_KeyPress);
            this.lueSurname.Leave += new System.EventHandler(this.lueSurname_Leave);
            // 
            // lblCustomerCode.Appearance
            // 
            this.lblCustomerCode.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCustomerCode.Appearance.Font")));
            this.lblCustomerCode.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblCustomerCode.Appearance.Options.UseFont = true;
            this.lblCustomerCode.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblCustomerCode, "lblCustomerCode");
            this.lblCustomerCode.Name = "lblCustomerCode";
            // 
            // pnButtonsCustomerDetail
            // 
            this.pnButtonsCustomerDetail.Controls.Add(this.lblCISALockAccesses);
            this.pnButtonsCustomerDetail.Controls.Add(this.lblAlertAutoCheckInCards);
            this.pnButtonsCustomerDetail.Controls.Add(this.lblAlertAutoCheck);
            this.pnButtonsCustomerDetail.Controls.Add(this.btnDeleteBooking);
            this.pnButtonsCustomerDetail.Controls.Add(this.btnBloc);
            this.pnButtonsCustomerDetail.Controls.Add(this.btnCheckInRoom);
            this.pnButtonsCustomerDetail.Controls.Add(this.btnConfirmation);
            resources.ApplyResources(this.pnButtonsCustomerDetail, "pnButtonsCustomerDetail");
            this.pnButtonsCustomerDetail.Name = "pnButtonsCustomerDetail";

            // 
            // lblCISALockAccesses.Appearance
            // 
            this.lblCISALockAccesses.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCISALockAccesses.Appearance.Font")));
            this.lblCISALockAccesses.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblCISALockAccesses.Appearance.Options.UseBackColor = true;
            this.lblCISALockAccesses.Appearance.Options.UseFont = true;
            this.lblCISALockAccesses.Appearance.Options.UseForeColor = true;
            this.lblCISALockAccesses.Appearance.Options.UseTextOptions = true;
            this.lblCISALockAccesses.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.lblCISALockAccesses.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lblCISALockAccesses, "lblCISALockAccesses");
            this.lblCISALockAccesses.Name = "lblCISALockAccesses";
            // 
            // lblAlertAutoCheckInCards.Appearance
            // 
            this.lblAlertAutoCheckInCards.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblAlertAutoCheckInCards.Appearance.Font")));
            this.lblAlertAutoCheckInCards.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblAlertAutoCheckInCards.Appearance.Options.UseBackColor = true;
            this.lblAlertAutoCheckInCards.Appearance.Options.UseFont = true;
            this.lblAlertAutoCheckInCards.Appearance.Options.UseForeColor = true;
            this.lblAlertAutoCheckInCards.Appearance.Options.UseTextOptions = true;
            this.lblAlertAutoCheckInCards.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.lblAlertAutoCheckInCards.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lblAlertAutoCheckInCards, "lblAlertAutoCheckInCards");
            this.lblAlertAutoCheckInCards.Name = "lblAlertAutoCheckInCards";
            // 
            // lblAlertAutoCheck.Appearance
            // 
            this.lblAlertAutoCheck.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblAlertAutoCheck.Appearance.Font")));
            this.lblAlertAutoCheck.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblAlertAutoCheck.Appearance.Options.UseBackColor = true;
            this.lblAlertAutoCheck.Appearance.Options.UseFont = true;
            this.lblAlertAutoCheck.Appearance.Options.UseForeColor = true;
            this.lblAlertAutoCheck.Appearance.Options.UseTextOptions = true;
        }
    }
}
