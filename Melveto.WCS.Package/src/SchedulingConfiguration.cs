/*
 * Edits a list of logic records of one kind and, for the focused one, its weekly day-and-time
 * schedule, its scenario link and its calendar links. On load the scenario and calendar combos are
 * filled, the grid columns are set up, and the logics are queried and bound to the grid. Focusing
 * a row then loads that logic's details into the controls on the right. Each control's change
 * handler finds the focused logic in allLogics through the hidden ID column and writes to the
 * database right away. The shared AnotherFunctionIsRun flag is raised whenever code rather than
 * the user sets the controls, so those handlers skip saving, and currentSchedule carries the
 * focused row's schedule record to the day and time handlers.
 */
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Melveto.WCS.Package
{
  /// <summary>
  /// Each grid row is a BIGLogic. Its schedule, scenario link and calendar links live in separate
  /// records that load when the row gets focus. Every edit is saved at once, and btnEsc only closes
  /// the form.
  /// </summary>
  public class SchedulingConfiguration : RibbonForm
  {
    /// <summary>
    /// Holds the loaded logics in query order. Grid row handles do not index this list once the
    /// grid is sorted, so every handler searches it by ID instead of by position.
    /// </summary>
    private System.Collections.Generic.List<BIG.Database.Classes.BIGLogicDB> allLogics = new System.Collections.Generic.List<BIG.Database.Classes.BIGLogicDB>();
    /// <summary>
    /// Maps a combo item index (an int key, 1 and up) to the scenario's DBID. LoadcboScenarios
    /// fills it, and FocusedRowChanged and cboScenario_SelectedIndexChanged read it in both
    /// directions.
    /// </summary>
    private System.Collections.Hashtable cboScenariObj = new System.Collections.Hashtable();
    /// <summary>
    /// Calendars offered in cboCalendar, in the same order as its items. The query's out parameter
    /// replaces this reference, and cboCalendar_EditValueChanged maps checked names back to
    /// calendar IDs through it.
    /// </summary>
    private System.Collections.Generic.List<BIG.Database.Classes.BIGCalendarDB> CalendarList = new System.Collections.Generic.List<BIG.Database.Classes.BIGCalendarDB>();
    /// <summary>
    /// Positions of the three grid columns in the order LoadSettingsgrdScheduling adds them. That
    /// method indexes Columns with the literals 0 and 2 rather than these constants.
    /// </summary>
    public const int grdScheduling_Col_Guid_Index = 0;
    public const int grdScheduling_Col_Name_Index = 1;
    public const int grdScheduling_Col_Active_Index = 2;
    /// <summary>
    /// Guard flag shared by all change handlers. While it is true they return at once, so values
    /// that code loads into a control are not written back to the database.
    /// </summary>
    private bool AnotherFunctionIsRun;
    /// <summary>
    /// Next number appended to the default name of a new logic. It only grows: deleting a logic
    /// gives no number back.
    /// </summary>
    private int NewSchedulationCount = 1;
    /// <summary>
    /// Schedule record of the focused logic, replaced on each focus change. It stays null until the
    /// first row is focused, and the day and time handlers skip their schedule save while it is
    /// null.
    /// </summary>
    private BIG.Database.Classes.BIGLogicScheduleDB currentSchedule;
    /// <summary>
    /// The three columns are created here but configured and added to the view only in
    /// LoadSettingsgrdScheduling, so they do nothing before the form's Load event.
    /// </summary>
    private GridColumn grdScheduling_Col_Name = new GridColumn();
    private GridColumn grdScheduling_Col_Active = new GridColumn();
    private GridColumn grdScheduling_Col_Guid = new GridColumn();
    private System.ComponentModel.IContainer components;
    private RibbonControl ribbon;
    private RibbonStatusBar ribbonStatusBar;
    private PanelControl clientPanel;
    private GroupControl grpSchedulingDetails;
    private TextEdit txtName;
    private LabelControl labelControl1;
    private PanelControl panelControl1;
    private PanelControl panelControl2;
    private SimpleButton btnDeleteScheduling;
    private SimpleButton btnNewScheduling;
    private DevExpress.XtraGrid.GridControl grdSchedulingControl;
    private DevExpress.XtraGrid.Views.Grid.GridView grdSchedulingView;
    private LabelControl labelControl4;
    private LabelControl labelControl3;
    private LabelControl labelControl2;
    /// <summary>
    /// All seven day boxes, ckMonday through ckSunday, share ckDays_CheckedChanged, which copies
    /// every box into currentSchedule.
    /// </summary>
    private CheckEdit ckSunday;
    private CheckEdit ckSaturday;
    private CheckEdit ckFriday;
    private CheckEdit ckThursday;
    private CheckEdit ckWednesday;
    private CheckEdit ckTuesday;
    private CheckEdit ckMonday;
    private ComboBoxEdit cboScenario;
    private PanelControl pnWorkArea;
    private PanelControl pnButtons;
    private SimpleButton btnEsc;
    /// <summary>
    /// Spin pairs are numbered by day, 0 for Monday through 6 for Sunday, matching how
    /// FocusedRowChanged pairs them with MondayTime to SundayTime. InitializeComponent caps hours
    /// at 23 and minutes at 59.
    /// </summary>
    private SpinEdit speHour0;
    private SpinEdit speMinutes0;
    private SpinEdit speMinutes6;
    private SpinEdit speHour6;
    private LabelControl labelControl15;
    private LabelControl labelControl16;
    private SpinEdit speMinutes5;
    private SpinEdit speHour5;
    private LabelControl labelControl13;
    private LabelControl labelControl14;
    private SpinEdit speMinutes4;
    private SpinEdit speHour4;
    private LabelControl labelControl11;
    private LabelControl labelControl12;
    private SpinEdit speMinutes3;
    private SpinEdit speHour3;
    private LabelControl labelControl9;
    private LabelControl labelControl10;
    private SpinEdit speMinutes2;
    private SpinEdit speHour2;
    private LabelControl labelControl7;
    private LabelControl labelControl8;
    private SpinEdit speMinutes1;
    private SpinEdit speHour1;
    private LabelControl labelControl5;
    private LabelControl labelControl6;
    private LabelControl labelControl17;
    /// <summary>
    /// Multi-check combo whose Text is a ';'-separated list of checked calendar names. Its
    /// EditValueChanged handler rewrites the logic's calendar links.
    /// </summary>
    private CheckedComboBoxEdit cboCalendar;

    /// <summary>
    /// Only builds the controls and hooks events. No data is read until the Load event, which
    /// InitializeComponent wires to SchedulingConfiguration_Load.
    /// </summary>
    public SchedulingConfiguration()
    {
      this.InitializeComponent();
      ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);
      // LanguageChanged is static, so the subscription is dropped in
      // SchedulingConfiguration_Disposed. Otherwise the static event would keep this form alive.
      MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(this.ml_UpdateControls);
      this.Disposed += new EventHandler(this.SchedulingConfiguration_Disposed);
    }

    /// <summary>
    /// Runs when the form is first shown. An exception in any step stops the remaining steps, so a
    /// failed scenario load also skips loading the calendars, the columns and the data.
    /// </summary>
    private void SchedulingConfiguration_Load(object sender, EventArgs e)
    {
      try
      {
        // The details stay disabled until a row gets focus, so an empty list offers nothing to
        // edit.
        this.grpSchedulingDetails.Enabled = false;
        // The lookups and grid columns are prepared before LoadScheduling binds the data. Binding
        // can focus a row, and FocusedRowChanged then reads cboScenariObj, the calendar combo and
        // the ID column.
        this.LoadcboScenarios();
        this.LoadcboCalendars();
        this.LoadSettingsgrdScheduling();
        this.LoadScheduling();
      }
      catch (Exception ex)
      {
        // Error pattern used throughout the form: log at level 99 with the class and method name,
        // then show the message only when Globals.DEBUG is set. The day, time and calendar
        // handlers only log.
        Globals.BigLogger.Log((short) 99, ((object) this).GetType().Name, nameof (SchedulingConfiguration_Load), ex.Message);
        if (!Globals.DEBUG)
          return;
        int num = (int) MessageBox.Show(ex.Message);
      }
    }

    /// <summary>
    /// Queries the logics and binds them to the grid, with the guard flag raised for the duration.
    /// </summary>
    private void LoadScheduling()
    {
      Exception exception = (Exception) null;
      try
      {
        // If binding focuses a row, FocusedRowChanged sets and clears this same flag itself, so
        // the flag is already false when the line below clears it.
        this.AnotherFunctionIsRun = true;
        this.allLogics.Clear();
        // Only non-deleted logics of the BIGLogic kind are loaded. The list itself is the grid's
        // data source, so later changes mutate it in place instead of reassigning it.
        Globals.BigQuery.GetBIGLogicsByWhereClause("KIND = " + Convert.ToInt32((object) BIG.Static.Enum.BIGLogicKind.BIGLogic).ToString() + " AND DELETED = 'False'", out this.allLogics, out exception);
        // Numbering of new schedules continues after the loaded count. The counter starts at 1, so
        // with 3 logics loaded it becomes 4 and the next new one gets 4 in its name.
        this.NewSchedulationCount += this.allLogics.Count;
        // Binding happens last, after the columns and lookups exist, because the bind can raise
        // FocusedRowChanged.
        this.grdSchedulingControl.DataSource = (object) this.allLogics;
        this.AnotherFunctionIsRun = false;
      }
      catch (Exception ex)
      {
        Globals.BigLogger.Log((short) 99, ((object) this).GetType().Name, "LoadScheduling", ex.Message);
        if (!Globals.DEBUG)
          return;
        int num = (int) MessageBox.Show(ex.Message);
      }
    }

    /// <summary>
    /// Fills cboScenario with a placeholder and then one item per scenario known to BIGSrv3,
    /// recording each scenario's DBID in cboScenariObj.
    /// </summary>
    private void LoadcboScenarios()
    {
      try
      {
        this.cboScenariObj.Clear();
        // Index 0 is the no-scenario choice and has no entry in cboScenariObj.
        this.cboScenario.Properties.Items.Add((object) MultiLang.ml.ml_string(723, "Nessuno"));
        for (int index = 0; index < Globals.BIGSrv3.ScenarioCount(); ++index)
        {
          this.cboScenario.Properties.Items.Add((object) Globals.BIGSrv3.Scenarios(index).Name);
          // The key is the combo item index, shifted by one for the placeholder added above.
          // Scenario 0 sits at combo index 1, so cboScenariObj[1] holds its DBID. Adding the combo
          // items in any other order breaks this pairing.
          this.cboScenariObj.Add((object) (index + 1), (object) Convert.ToInt32((object) Globals.BIGSrv3.Scenarios(index).DBID));
        }
        // No item is selected until a row is focused. allLogics is still empty at this point, so
        // if SelectedIndexChanged fires, cboScenario_SelectedIndexChanged finds no logic and saves
        // nothing.
        this.cboScenario.SelectedIndex = -1;
      }
      catch (Exception ex)
      {
        Globals.BigLogger.Log((short) 99, ((object) this).GetType().Name, nameof (LoadcboScenarios), ex.Message);
        if (!Globals.DEBUG)
          return;
        int num = (int) MessageBox.Show(ex.Message);
      }
    }

    /// <summary>
    /// Rebuilds cboCalendar from a calendar query filtered by the user's language, storing the rows
    /// in CalendarList.
    /// </summary>
    private void LoadcboCalendars()
    {
      try
      {
        this.cboCalendar.Properties.Items.Clear();
        // Any language containing "it" selects ITA; every other language selects ENG.
        string str = "ENG";
        // Contains is case-sensitive, so a language value such as "IT" with no lowercase "it"
        // selects ENG.
        if (Globals.CurrentUserLogged.DefaultLanguage.Contains("it"))
          str = "ITA";
        // Only active calendars are listed: those for the chosen country code plus those with no
        // code. If the query fails, the method returns and leaves the combo empty.
        if (!Globals.BigQuery.GetCalendarsByWhereClause("ACTIVE = 1 AND (COUNTRY_CODE = '" + str + "' OR COUNTRY_CODE IS NULL OR COUNTRY_CODE = '') ORDER BY NAME", out this.CalendarList))
          return;
        // Items are added as plain names in CalendarList order, so the combo's checked values are
        // calendar names and not IDs.
        for (int index = 0; index < this.CalendarList.Count; ++index)
          this.cboCalendar.Properties.Items.Add((object) this.CalendarList[index].Name);
      }
      catch (Exception ex)
      {
        Globals.BigLogger.Log((short) 99, ((object) this).GetType().Name, nameof (LoadcboCalendars), ex.Message);
        if (!Globals.DEBUG)
          return;
        int num = (int) MessageBox.Show(ex.Message);
      }
    }

    /// <summary>
    /// Applies view options, the three columns, the Active check editor, the fonts and colours, and
    /// the focus and sort handlers. Load calls it after the lookups are filled and before the data
    /// is bound.
    /// </summary>
    private void LoadSettingsgrdScheduling()
    {
      try
      {
        this.grdSchedulingView.OptionsMenu.EnableColumnMenu = false;
        this.grdSchedulingView.OptionsMenu.EnableFooterMenu = false;
        this.grdSchedulingView.OptionsMenu.EnableGroupPanelMenu = false;
        this.grdSchedulingView.OptionsCustomization.AllowColumnMoving = false;
        this.grdSchedulingView.OptionsCustomization.AllowFilter = false;
        this.grdSchedulingView.OptionsCustomization.AllowGroup = false;
        this.grdSchedulingView.OptionsCustomization.AllowQuickHideColumns = false;
        this.grdSchedulingView.RowHeight = 30;
        this.grdSchedulingView.Appearance.VertLine.BackColor = System.Drawing.Color.Black;
        this.grdSchedulingView.Appearance.HorzLine.BackColor = System.Drawing.Color.Black;
        this.grdSchedulingControl.EmbeddedNavigator.Name = string.Empty;
        this.grdSchedulingControl.MainView = (DevExpress.XtraGrid.Views.Base.BaseView) this.grdSchedulingView;
        this.grdSchedulingView.OptionsView.ShowIndicator = false;
        this.grdSchedulingView.OptionsView.ShowGroupPanel = false;
        this.grdSchedulingView.OptionsSelection.EnableAppearanceHideSelection = false;
        this.grdSchedulingView.OptionsBehavior.KeepFocusedRowOnUpdate = false;
        this.grdSchedulingControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[1]
        {
          (DevExpress.XtraGrid.Views.Base.BaseView) this.grdSchedulingView
        });
        this.grdSchedulingView.GridControl = this.grdSchedulingControl;
        this.grdSchedulingView.GroupSummary.AddRange(new GridSummaryItem[1]
        {
          (GridSummaryItem) new GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", (GridColumn) null, "")
        });
        this.grdSchedulingView.Name = "grdSchedulingView";
        // The hidden column is bound to the logic's ID. Every FindIndex lookup reads this value
        // back to find the row's item in allLogics.
        this.grdScheduling_Col_Guid.FieldName = "ID";
        this.grdScheduling_Col_Guid.Name = "grdScheduling_Col_Guid";
        this.grdScheduling_Col_Guid.Visible = false;
        this.grdScheduling_Col_Guid.VisibleIndex = 0;
        this.grdScheduling_Col_Guid.Width = 10;
        this.grdScheduling_Col_Guid.OptionsColumn.AllowEdit = false;
        this.grdScheduling_Col_Guid.OptionsFilter.AllowFilter = false;
        this.grdScheduling_Col_Name.Caption = MultiLang.ml.ml_string(56, "Nome");
        this.grdScheduling_Col_Name.FieldName = "Description";
        this.grdScheduling_Col_Name.Name = "grdScheduling_Col_Name";
        this.grdScheduling_Col_Name.Visible = true;
        this.grdScheduling_Col_Name.VisibleIndex = 1;
        this.grdScheduling_Col_Name.Width = 90;
        // The Name column can be neither edited nor focused. A name changes only through txtName,
        // whose handler writes the cell back with SetFocusedRowCellValue.
        this.grdScheduling_Col_Name.OptionsColumn.AllowEdit = false;
        this.grdScheduling_Col_Name.OptionsFilter.AllowFilter = false;
        this.grdScheduling_Col_Name.OptionsColumn.AllowFocus = false;
        this.grdScheduling_Col_Active.Caption = MultiLang.ml.ml_string(724, "Attivo");
        this.grdScheduling_Col_Active.FieldName = "Active";
        this.grdScheduling_Col_Active.Name = "grdScheduling_Col_Active";
        this.grdScheduling_Col_Active.Visible = true;
        this.grdScheduling_Col_Active.VisibleIndex = 2;
        this.grdScheduling_Col_Active.Width = 30;
        // Active is the only column the user can edit in the grid. Its check editor saves each
        // toggle through ckActive_EditValueChanging.
        this.grdScheduling_Col_Active.OptionsFilter.AllowFilter = false;
        // The columns are added in the order of the grdScheduling_Col_*_Index constants.
        // Columns[0] and Columns[2] below rely on that order.
        this.grdSchedulingView.Columns.Add(this.grdScheduling_Col_Guid);
        this.grdSchedulingView.Columns.Add(this.grdScheduling_Col_Name);
        this.grdSchedulingView.Columns.Add(this.grdScheduling_Col_Active);
        this.grdSchedulingView.Columns[0].Visible = false;
        // A repository check editor is attached to the Active column so that a toggle raises
        // EditValueChanging, which saves before the cell takes the new value.
        RepositoryItemCheckEdit itemCheckEdit = new RepositoryItemCheckEdit();
        itemCheckEdit.AutoHeight = false;
        itemCheckEdit.Name = "ckActive";
        itemCheckEdit.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.ckActive_EditValueChanging);
        this.grdSchedulingView.Columns[2].ColumnEdit = (RepositoryItem) itemCheckEdit;
        this.grdSchedulingView.Appearance.FocusedCell.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
        this.grdSchedulingView.Appearance.FocusedCell.Font = global::WCS.Globals.WCSStyle.GeneralFont;
        this.grdSchedulingView.Appearance.FocusedRow.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
        this.grdSchedulingView.Appearance.FocusedRow.Font = global::WCS.Globals.WCSStyle.GeneralFont;
        this.grdSchedulingView.Appearance.Row.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
        this.grdSchedulingView.Appearance.Row.Font = global::WCS.Globals.WCSStyle.GeneralFont;
        this.grdSchedulingView.Appearance.HeaderPanel.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
        this.grdSchedulingView.Appearance.HeaderPanel.Font = global::WCS.Globals.WCSStyle.GeneralFont;
        this.grdSchedulingView.Appearance.ViewCaption.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
        this.grdSchedulingView.Appearance.ViewCaption.Font = global::WCS.Globals.WCSStyle.GeneralFont;
        // The focused row and the focused cell share one fixed back colour, so the selection looks
        // the same whichever cell holds focus.
        this.grdSchedulingView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(182, 196, 226);
        this.grdSchedulingView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(182, 196, 226);
        // Each handler is removed before it is added, so a second call of this method does not
        // subscribe it twice.
        this.grdSchedulingView.FocusedRowChanged -= new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.grdSchedulingView_FocusedRowChanged);
        this.grdSchedulingView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.grdSchedulingView_FocusedRowChanged);
        this.grdSchedulingView.EndSorting -= new EventHandler(this.grdSchedulingView_EndSorting);
        this.grdSchedulingView.EndSorting += new EventHandler(this.grdSchedulingView_EndSorting);
      }
      catch (Exception ex)
      {
        Globals.BigLogger.Log((short) 99, ((object) this).GetType().Name, "LoadSettingsgrdScheduling", ex.Message);
        if (!Globals.DEBUG)
          return;
        int num = (int) MessageBox.Show(ex.Message);
      }
    }

    private void grdSchedulingView_EndSorting(object sender, EventArgs e)
    {
      // Sorting can change which logic sits at the focused handle, so the details are reloaded.
      // The handler reads only the grid and never its arguments, so nulls are passed.
      this.grdSchedulingView_FocusedRowChanged((object) null, (DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs) null);
    }

    /// <summary>
    /// Loads the focused logic's name, scenario, schedule and calendars into the detail controls.
    /// It is raised by the grid, by EndSorting with null arguments, and by the new-logic button
    /// moving focus.
    /// </summary>
    private void grdSchedulingView_FocusedRowChanged(
      object sender,
      DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
    {
      try
      {
        // Data rows have handles of 0 and up. An empty grid gives a negative handle, which takes
        // the else branch and disables the details.
        if (this.grdSchedulingView.FocusedRowHandle > -1)
        {
          // Set while the controls are filled from the database, so the change handlers return
          // early instead of saving the values just loaded.
          this.AnotherFunctionIsRun = true;
          this.grpSchedulingDetails.Enabled = true;
          // The hidden ID of the focused row is compared with each logic's ID. For a focused row
          // with ID 12 the first logic with ID 12 is found, and if none matches the controls keep
          // their old values but stay enabled.
          int index = this.allLogics.FindIndex((Predicate<BIG.Database.Classes.BIGLogicDB>) (logic => logic.ID == Convert.ToInt32(this.grdSchedulingView.GetFocusedRowCellValue(this.grdScheduling_Col_Guid))));
          if (index > -1)
          {
            // Setting Text raises txtName_EditValueChanged, which returns early because the flag
            // is set.
            this.txtName.Text = this.allLogics[index].Description;
            int num1 = 0;
            System.Collections.Generic.List<int> IDs = null;
            // If the query returns false, num1 stays 0 and the placeholder is shown.
            if (Globals.BigQuery.GetScenarioIDsByIDLogic(this.allLogics[index].ID, true, out IDs))
            {
              // Keys run from 1 to Count because combo index 0 is the placeholder. Only the first
              // linked scenario ID is compared. num1 stays 0, the placeholder, when the logic has
              // no link or no key matches.
              for (int key = 1; key <= this.cboScenariObj.Count; ++key)
              {
                // For example, with IDs = [42] and cboScenariObj = {1:17, 2:42}, key 2 matches and
                // the combo shows item 2. The loop does not stop at a match, so if two keys held
                // the same DBID the higher key would win.
                if (IDs.Count > 0 && IDs[0] == Convert.ToInt32(this.cboScenariObj[(object) key]))
                  num1 = key;
              }
            }
            // Changing the index raises cboScenario_SelectedIndexChanged, which returns early
            // under the flag, so loading does not rewrite the scenario relation.
            this.cboScenario.SelectedIndex = num1;
            Exception exception = null;
            if (Globals.BigQuery.GetBIGLogicScheduleByIDLogic(this.allLogics[index].ID, out this.currentSchedule, out exception))
            {
              this.ckMonday.Checked = this.currentSchedule.ActiveOnMonday;
              this.ckTuesday.Checked = this.currentSchedule.ActiveOnTuesday;
              this.ckWednesday.Checked = this.currentSchedule.ActiveOnWednesday;
              this.ckThursday.Checked = this.currentSchedule.ActiveOnThursday;
              this.ckFriday.Checked = this.currentSchedule.ActiveOnFriday;
              this.ckSaturday.Checked = this.currentSchedule.ActiveOnSaturday;
              this.ckSunday.Checked = this.currentSchedule.ActiveOnSunday;
              // Stored times are split at the first colon, so "7:05" gives hour "7" and minutes
              // "05". A value without a colon makes IndexOf return -1, Substring throws, and the
              // catch below takes over.
              this.speHour0.Text = this.currentSchedule.MondayTime.Substring(0, this.currentSchedule.MondayTime.IndexOf(':'));
              this.speMinutes0.Text = this.currentSchedule.MondayTime.Substring(this.currentSchedule.MondayTime.IndexOf(':') + 1);
              this.speHour1.Text = this.currentSchedule.TuesdayTime.Substring(0, this.currentSchedule.TuesdayTime.IndexOf(':'));
              this.speMinutes1.Text = this.currentSchedule.TuesdayTime.Substring(this.currentSchedule.TuesdayTime.IndexOf(':') + 1);
              this.speHour2.Text = this.currentSchedule.WednesdayTime.Substring(0, this.currentSchedule.WednesdayTime.IndexOf(':'));
              this.speMinutes2.Text = this.currentSchedule.WednesdayTime.Substring(this.currentSchedule.WednesdayTime.IndexOf(':') + 1);
              this.speHour3.Text = this.currentSchedule.ThursdayTime.Substring(0, this.currentSchedule.ThursdayTime.IndexOf(':'));
              this.speMinutes3.Text = this.currentSchedule.ThursdayTime.Substring(this.currentSchedule.ThursdayTime.IndexOf(':') + 1);
              this.speHour4.Text = this.currentSchedule.FridayTime.Substring(0, this.currentSchedule.FridayTime.IndexOf(':'));
              this.speMinutes4.Text = this.currentSchedule.FridayTime.Substring(this.currentSchedule.FridayTime.IndexOf(':') + 1);
              this.speHour5.Text = this.currentSchedule.SaturdayTime.Substring(0, this.currentSchedule.SaturdayTime.IndexOf(':'));
              this.speMinutes5.Text = this.currentSchedule.SaturdayTime.Substring(this.currentSchedule.SaturdayTime.IndexOf(':') + 1);
              this.speHour6.Text = this.currentSchedule.SundayTime.Substring(0, this.currentSchedule.SundayTime.IndexOf(':'));
              this.speMinutes6.Text = this.currentSchedule.SundayTime.Substring(this.currentSchedule.SundayTime.IndexOf(':') + 1);
              string str = "";
              // This local list hides the field of the same name. The field keeps the calendars
              // offered in the combo, and this one holds only the calendars linked to the focused
              // logic.
              System.Collections.Generic.List<BIG.Database.Classes.BIGCalendarDB> CalendarList = null;
              // If the query returns false, str stays empty and assigning it unchecks every
              // calendar item.
              if (Globals.BigQuery.GetCalendarsByIDBiglogic(this.allLogics[index].ID, out CalendarList))
              {
                for (int index1 = 0; index1 < CalendarList.Count; ++index1)
                {
                  if (str != "")
                    str += ";";
                  str += CalendarList[index1].Name;
                }
              }
              // The names are joined with ';', the same SeparatorChar set on cboCalendar, so
              // assigning Text checks each matching item. For example, "A;B" checks A and B.
              this.cboCalendar.Text = str;
            }
            else
            {
              // A logic with no schedule record gets a blank one, created and saved here. Just
              // focusing such a row writes to the database. The flag set above stops the control
              // resets below from triggering saves.
              this.currentSchedule = new BIG.Database.Classes.BIGLogicScheduleDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.BigQuery.TraceActive);
              this.currentSchedule.IDBigLogic = this.allLogics[index].ID;
              // The blank record is saved with the current user's name before the controls are
              // reset, so focusing this row again finds the record instead of creating another.
              this.currentSchedule.SaveChanges(Globals.CurrentUserLogged.Username);
              this.ckMonday.Checked = false;
              this.ckTuesday.Checked = false;
              this.ckWednesday.Checked = false;
              this.ckThursday.Checked = false;
              this.ckFriday.Checked = false;
              this.ckSaturday.Checked = false;
              this.ckSunday.Checked = false;
              this.speHour0.Text = "0";
              this.speMinutes0.Text = "00";
              this.speHour1.Text = "0";
              this.speMinutes1.Text = "00";
              this.speHour2.Text = "0";
              this.speMinutes2.Text = "00";
              this.speHour3.Text = "0";
              this.speMinutes3.Text = "00";
              this.speHour4.Text = "0";
              this.speMinutes4.Text = "00";
              this.speHour5.Text = "0";
              this.speMinutes5.Text = "00";
              this.speHour6.Text = "0";
              this.speMinutes6.Text = "00";
              this.cboCalendar.Text = "";
            }
          }
          this.AnotherFunctionIsRun = false;
        }
        else
          this.grpSchedulingDetails.Enabled = false;
      }
      catch (Exception ex)
      {
        // Cleared here as well, because an error in the middle of loading would otherwise leave
        // every change handler silenced until the next successful focus change.
        this.AnotherFunctionIsRun = false;
        Globals.BigLogger.Log((short) 99, ((object) this).GetType().Name, nameof (grdSchedulingView_FocusedRowChanged), ex.Message);
        if (!Globals.DEBUG)
          return;
        int num2 = (int) MessageBox.Show(ex.Message);
      }
    }

    /// <summary>
    /// Saves the Active toggle made in the grid's check column straight to the focused logic.
    /// </summary>
    private void ckActive_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
    {
      try
      {
        // The guard matters here too: binding or refreshing the grid must not save values as if
        // the user had toggled them.
        if (this.AnotherFunctionIsRun)
          return;
        int index = this.allLogics.FindIndex((Predicate<BIG.Database.Classes.BIGLogicDB>) (logic => logic.ID == Convert.ToInt32(this.grdSchedulingView.GetFocusedRowCellValue(this.grdScheduling_Col_Guid))));
        if (index <= -1)
          return;
        // This is the Changing event, so the grid cell still holds the old value and the new state
        // has to be read from e.NewValue.
        this.allLogics[index].Active = Convert.ToBoolean(e.NewValue);
        this.allLogics[index].Updated = true;
        this.allLogics[index].SaveChanges(Globals.CurrentUserLogged.Username);
      }
      catch (Exception ex)
      {
        Globals.BigLogger.Log((short) 99, ((object) this).GetType().Name, nameof (ckActive_EditValueChanging), ex.Message);
        if (!Globals.DEBUG)
          return;
        int num = (int) MessageBox.Show(ex.Message);
      }
    }

    /// <summary>
    /// Creates a logic with a default name and saves it, then appends it to the bound list and
    /// focuses its row so that its details load and its schedule record is created.
    /// </summary>
    private void btnNewScheduling_Click(object sender, EventArgs e)
    {
      try
      {
        BIG.Database.Classes.BIGLogicDB biGlogicDb = new BIG.Database.Classes.BIGLogicDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
        // The counter is read and then incremented, so two clicks with the counter at 4 give names
        // ending in 4 and 5.
        biGlogicDb.Description = MultiLang.ml.ml_string(586, "Nuovo ") + this.NewSchedulationCount.ToString();
        ++this.NewSchedulationCount;
        biGlogicDb.Kind = BIG.Static.Enum.BIGLogicKind.BIGLogic;
        biGlogicDb.GroupID = 0;
        // A new logic starts active, with group 0 and flagged as updated, so SaveChanges writes
        // it.
        biGlogicDb.Active = true;
        biGlogicDb.Updated = true;
        // The logic is saved before it is added to allLogics, so its ID is set when the grid reads
        // the hidden ID column.
        biGlogicDb.SaveChanges(Globals.CurrentUserLogged.Username);
        this.allLogics.Add(biGlogicDb);
        // allLogics is the bound list, so an added item shows only after RefreshDataSource.
        this.grdSchedulingControl.RefreshDataSource();
        // Moving the focus raises FocusedRowChanged. That loads the details, and for a logic
        // without a schedule record it creates one.
        this.grdSchedulingView.FocusedRowHandle = this.grdSchedulingView.RowCount - 1;
      }
      catch (Exception ex)
      {
        Globals.BigLogger.Log((short) 99, ((object) this).GetType().Name, nameof (btnNewScheduling_Click), ex.Message);
        if (!Globals.DEBUG)
          return;
        int num = (int) MessageBox.Show(ex.Message);
      }
    }

    /// <summary>
    /// Soft-deletes the focused logic and removes its row from the grid. Nothing happens when the
    /// grid is empty or the focused row's ID is not in allLogics.
    /// </summary>
    private void btnDeleteScheduling_Click(object sender, EventArgs e)
    {
      try
      {
        // RowCount is 0 when the list is empty, so no lookup is attempted on an empty grid.
        if (this.grdSchedulingView.RowCount <= 0)
          return;
        int index = this.allLogics.FindIndex((Predicate<BIG.Database.Classes.BIGLogicDB>) (logic => logic.ID == Convert.ToInt32(this.grdSchedulingView.GetFocusedRowCellValue(this.grdScheduling_Col_Guid))));
        if (index <= -1)
          return;
        // This is a soft delete. The record stays with Deleted set and Active cleared, and the
        // DELETED filter in LoadScheduling hides it from then on. Only the grid row is removed
        // here.
        this.allLogics[index].Deleted = true;
        this.allLogics[index].Active = false;
        this.allLogics[index].Updated = true;
        this.allLogics[index].SaveChanges(Globals.CurrentUserLogged.Username);
        this.AnotherFunctionIsRun = true;
        // The scenario combo goes back to the placeholder under the guard, so
        // cboScenario_SelectedIndexChanged does not rewrite the relation of the row being deleted.
        this.cboScenario.SelectedIndex = 0;
        this.AnotherFunctionIsRun = false;
        this.grdSchedulingView.DeleteRow(this.grdSchedulingView.FocusedRowHandle);
      }
      catch (Exception ex)
      {
        Globals.BigLogger.Log((short) 99, ((object) this).GetType().Name, nameof (btnDeleteScheduling_Click), ex.Message);
        if (!Globals.DEBUG)
          return;
        int num = (int) MessageBox.Show(ex.Message);
      }
    }

    /// <summary>
    /// Writes the edited name to the focused logic, to its grid cell and to the database.
    /// </summary>
    private void txtName_EditValueChanged(object sender, EventArgs e)
    {
      try
      {
        if (this.AnotherFunctionIsRun)
          return;
        int index = this.allLogics.FindIndex((Predicate<BIG.Database.Classes.BIGLogicDB>) (logic => logic.ID == Convert.ToInt32(this.grdSchedulingView.GetFocusedRowCellValue(this.grdScheduling_Col_Guid))));
        if (index <= -1)
          return;
        // Every keystroke is written through to the list item, the grid cell and the database.
        this.allLogics[index].Description = this.txtName.Text;
        // The grid cell is set in code because the Name column is read-only to the user.
        this.grdSchedulingView.SetFocusedRowCellValue(this.grdScheduling_Col_Name, (object) this.txtName.Text);
        this.allLogics[index].Updated = true;
        this.allLogics[index].SaveChanges(Globals.CurrentUserLogged.Username);
      }
      catch (Exception ex)
      {
        Globals.BigLogger.Log((short) 99, ((object) this).GetType().Name, nameof (txtName_EditValueChanged), ex.Message);
        if (!Globals.DEBUG)
          return;
        int num = (int) MessageBox.Show(ex.Message);
      }
    }

    /// <summary>
    /// Replaces the focused logic's scenario relation with the one chosen in the combo.
    /// </summary>
    private void cboScenario_SelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        if (this.AnotherFunctionIsRun)
          return;
        int index = this.allLogics.FindIndex((Predicate<BIG.Database.Classes.BIGLogicDB>) (logic => logic.ID == Convert.ToInt32(this.grdSchedulingView.GetFocusedRowCellValue(this.grdScheduling_Col_Guid))));
        if (index <= -1)
          return;
        // The old relation is always removed first. A new one is written only for a real scenario,
        // so picking the placeholder at index 0 leaves the logic with none.
        this.allLogics[index].RemoveScenarioRelation(true);
        if (this.cboScenario.SelectedIndex > 0)
        {
          new BIG.Database.Classes.BIGLogicScenarioTrueDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive)
          {
            IDBigLogic = this.allLogics[index].ID,
            IDScenario = Convert.ToInt32(this.cboScenariObj[(object) this.cboScenario.SelectedIndex])
          }.SaveChanges(Globals.CurrentUserLogged.Username);
        }
        // The logic itself is marked updated and saved after its relation changes, even though its
        // own fields are unchanged here.
        this.allLogics[index].Updated = true;
        this.allLogics[index].SaveChanges(Globals.CurrentUserLogged.Username);
      }
      catch (Exception ex)
      {
        Globals.BigLogger.Log((short) 99, ((object) this).GetType().Name, nameof (cboScenario_SelectedIndexChanged), ex.Message);
        if (!Globals.DEBUG)
          return;
        int num = (int) MessageBox.Show(ex.Message);
      }
    }

    /// <summary>
    /// Clearing the items suppresses the editor's context menu.
    /// </summary>
    private void txtName_Properties_BeforeShowMenu(object sender, BeforeShowMenuEventArgs e)
    {
      ((IList) ((DXSubMenuItem) e.Menu).Items).Clear();
    }

    /// <summary>
    /// Same as txtName_Properties_BeforeShowMenu.
    /// </summary>
    private void cboScenario_Properties_BeforeShowMenu(object sender, BeforeShowMenuEventArgs e)
    {
      ((IList) ((DXSubMenuItem) e.Menu).Items).Clear();
    }

    /// <summary>
    /// Runs when focus leaves the name box. An empty name triggers the warning and returns focus to
    /// the box.
    /// </summary>
    private void txtName_Leave(object sender, EventArgs e)
    {
      try
      {
        // This only warns and puts focus back. txtName_EditValueChanged has already saved each
        // edit, including an empty one.
        if (!(this.txtName.Text == ""))
          return;
        int num = (int) MessageBox.Show(MultiLang.ml.ml_string(954, "E' necessario definire un nome per la Schedulazione!!!"));
        this.txtName.Focus();
      }
      catch (Exception ex)
      {
        Globals.BigLogger.Log((short) 99, ((object) this).GetType().Name, nameof (txtName_Leave), ex.Message);
        if (!Globals.DEBUG)
          return;
        int num = (int) MessageBox.Show(ex.Message);
      }
    }

    /// <summary>
    /// Runs on every close request, from btnEsc, the Esc key through CancelButton, or code calling
    /// Close.
    /// </summary>
    private void SchedulingConfiguration_FormClosing(object sender, FormClosingEventArgs e)
    {
      try
      {
        // A focused row with an empty name blocks closing. The refresh request below is still sent
        // on every close attempt, including a cancelled one.
        if (this.txtName.Text == "" && this.grdSchedulingView.FocusedRowHandle > -1)
        {
          int num1 = (int) MessageBox.Show(MultiLang.ml.ml_string(954, "E' necessario definire un nome per la Schedulazione!!!"));
          this.txtName.Focus();
          e.Cancel = true;
        }
        long instanceID;
        Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", 0, "STRING", out instanceID, BIGServer3.Priority.prLow, "srvWCSService");
        // Pending window messages are processed before the form goes away.
        Application.DoEvents();
      }
      catch (Exception ex)
      {
        Globals.BigLogger.Log((short) 99, ((object) this).GetType().Name, nameof (SchedulingConfiguration_FormClosing), ex.Message);
        if (!Globals.DEBUG)
          return;
        int num2 = (int) MessageBox.Show(ex.Message);
      }
    }

    /// <summary>
    /// Close raises FormClosing, where an empty name on a focused row can still cancel the close.
    /// </summary>
    private void btnEsc_Click(object sender, EventArgs e)
    {
      this.Close();
    }

    /// <summary>
    /// Shared by all seven day boxes. Errors are only logged, with no message even when
    /// Globals.DEBUG is set.
    /// </summary>
    private void ckDays_CheckedChanged(object sender, EventArgs e)
    {
      try
      {
        if (this.AnotherFunctionIsRun)
          return;
        if (this.currentSchedule != null)
        {
          // The schedule is saved whole, so all seven flags are copied from the boxes, not just
          // the one that changed. currentSchedule stays null until a row has been focused.
          this.currentSchedule.ActiveOnFriday = this.ckFriday.Checked;
          this.currentSchedule.ActiveOnMonday = this.ckMonday.Checked;
          this.currentSchedule.ActiveOnSaturday = this.ckSaturday.Checked;
          this.currentSchedule.ActiveOnSunday = this.ckSunday.Checked;
          this.currentSchedule.ActiveOnThursday = this.ckThursday.Checked;
          this.currentSchedule.ActiveOnTuesday = this.ckTuesday.Checked;
          this.currentSchedule.ActiveOnWednesday = this.ckWednesday.Checked;
          this.currentSchedule.SaveChanges(Globals.CurrentUserLogged.Username);
        }
        int index = this.allLogics.FindIndex((Predicate<BIG.Database.Classes.BIGLogicDB>) (logic => logic.ID == Convert.ToInt32(this.grdSchedulingView.GetFocusedRowCellValue(this.grdScheduling_Col_Guid))));
        if (index <= -1)
          return;
        // A day change also clears the logic's LogicFunction and saves the logic, just as the time
        // handlers do.
        this.allLogics[index].LogicFunction = "";
        this.allLogics[index].Updated = true;
        this.allLogics[index].SaveChanges(Globals.CurrentUserLogged.Username);
      }
      catch (Exception ex)
      {
        Globals.BigLogger.Log((short) 99, ((object) this).GetType().Name, nameof (ckDays_CheckedChanged), ex.Message);
      }
    }

    /// <summary>
    /// Hooked to all seven hour spins. Which spin fired does not matter, because every day's time
    /// is rebuilt from the controls.
    /// </summary>
    private void speHour_EditValueChanged(object sender, EventArgs e)
    {
      try
      {
        if (this.AnotherFunctionIsRun)
          return;
        if (this.currentSchedule != null)
        {
          // Each day is stored as a two-digit hour and minute, so hour 7 and minute 5 become
          // "07:05". All seven days are rebuilt and saved on any single change. Empty spin text
          // makes Convert.ToInt32 throw; the catch only logs, so that edit is not saved.
          this.currentSchedule.FridayTime = string.Format("{0:00}", (object) Convert.ToInt32(this.speHour4.Text)) + ":" + string.Format("{0:00}", (object) Convert.ToInt32(this.speMinutes4.Text));
          this.currentSchedule.MondayTime = string.Format("{0:00}", (object) Convert.ToInt32(this.speHour0.Text)) + ":" + string.Format("{0:00}", (object) Convert.ToInt32(this.speMinutes0.Text));
          this.currentSchedule.SaturdayTime = string.Format("{0:00}", (object) Convert.ToInt32(this.speHour5.Text)) + ":" + string.Format("{0:00}", (object) Convert.ToInt32(this.speMinutes5.Text));
          this.currentSchedule.SundayTime = string.Format("{0:00}", (object) Convert.ToInt32(this.speHour6.Text)) + ":" + string.Format("{0:00}", (object) Convert.ToInt32(this.speMinutes6.Text));
          this.currentSchedule.ThursdayTime = string.Format("{0:00}", (object) Convert.ToInt32(this.speHour3.Text)) + ":" + string.Format("{0:00}", (object) Convert.ToInt32(this.speMinutes3.Text));
          this.currentSchedule.TuesdayTime = string.Format("{0:00}", (object) Convert.ToInt32(this.speHour1.Text)) + ":" + string.Format("{0:00}", (object) Convert.ToInt32(this.speMinutes1.Text));
          this.currentSchedule.WednesdayTime = string.Format("{0:00}", (object) Convert.ToInt32(this.speHour2.Text)) + ":" + string.Format("{0:00}", (object) Convert.ToInt32(this.speMinutes2.Text));
          this.currentSchedule.SaveChanges(Globals.CurrentUserLogged.Username);
        }
        int index = this.allLogics.FindIndex((Predicate<BIG.Database.Classes.BIGLogicDB>) (logic => logic.ID == Convert.ToInt32(this.grdSchedulingView.GetFocusedRowCellValue(this.grdScheduling_Col_Guid))));
        if (index <= -1)
          return;
        // After any schedule edit, the logic's LogicFunction is blanked and the logic is marked
        // updated and saved as well.
        this.allLogics[index].LogicFunction = "";
        this.allLogics[index].Updated = true;
        this.allLogics[index].SaveChanges(Globals.CurrentUserLogged.Username);
      }
      catch (Exception ex)
      {
        Globals.BigLogger.Log((short) 99, ((object) this).GetType().Name, nameof (speHour_EditValueChanged), ex.Message);
      }
    }

    /// <summary>
    /// Hooked to all seven minute spins, with the same guard and the same follow-up save of the
    /// logic.
    /// </summary>
    private void speMinutes_EditValueChanged(object sender, EventArgs e)
    {
      try
      {
        if (this.AnotherFunctionIsRun)
          return;
        if (this.currentSchedule != null)
        {
          // Same rebuild as speHour_EditValueChanged, since either box changes the stored time.
          this.currentSchedule.FridayTime = string.Format("{0:00}", (object) Convert.ToInt32(this.speHour4.Text)) + ":" + string.Format("{0:00}", (object) Convert.ToInt32(this.speMinutes4.Text));
          this.currentSchedule.MondayTime = string.Format("{0:00}", (object) Convert.ToInt32(this.speHour0.Text)) + ":" + string.Format("{0:00}", (object) Convert.ToInt32(this.speMinutes0.Text));
          this.currentSchedule.SaturdayTime = string.Format("{0:00}", (object) Convert.ToInt32(this.speHour5.Text)) + ":" + string.Format("{0:00}", (object) Convert.ToInt32(this.speMinutes5.Text));
          this.currentSchedule.SundayTime = string.Format("{0:00}", (object) Convert.ToInt32(this.speHour6.Text)) + ":" + string.Format("{0:00}", (object) Convert.ToInt32(this.speMinutes6.Text));
          this.currentSchedule.ThursdayTime = string.Format("{0:00}", (object) Convert.ToInt32(this.speHour3.Text)) + ":" + string.Format("{0:00}", (object) Convert.ToInt32(this.speMinutes3.Text));
          this.currentSchedule.TuesdayTime = string.Format("{0:00}", (object) Convert.ToInt32(this.speHour1.Text)) + ":" + string.Format("{0:00}", (object) Convert.ToInt32(this.speMinutes1.Text));
          this.currentSchedule.WednesdayTime = string.Format("{0:00}", (object) Convert.ToInt32(this.speHour2.Text)) + ":" + string.Format("{0:00}", (object) Convert.ToInt32(this.speMinutes2.Text));
          this.currentSchedule.SaveChanges(Globals.CurrentUserLogged.Username);
        }
        int index = this.allLogics.FindIndex((Predicate<BIG.Database.Classes.BIGLogicDB>) (logic => logic.ID == Convert.ToInt32(this.grdSchedulingView.GetFocusedRowCellValue(this.grdScheduling_Col_Guid))));
        if (index <= -1)
          return;
        this.allLogics[index].LogicFunction = "";
        this.allLogics[index].Updated = true;
        this.allLogics[index].SaveChanges(Globals.CurrentUserLogged.Username);
      }
      catch (Exception ex)
      {
        Globals.BigLogger.Log((short) 99, ((object) this).GetType().Name, nameof (speMinutes_EditValueChanged), ex.Message);
      }
    }

    /// <summary>
    /// Called through the static LanguageChanged event. The body here is empty and the method is
    /// protected virtual, so a derived form can override it to refresh its texts.
    /// </summary>
    protected virtual void ml_UpdateControls()
    {
    }

    /// <summary>
    /// Removes the language subscription that the constructor added, so the static event no longer
    /// refers to this form once it is disposed.
    /// </summary>
    public void SchedulingConfiguration_Disposed(object sender, EventArgs e)
    {
      MLRuntime.MLRuntime.LanguageChanged -= new MLRuntime.MLRuntime.LanguageChangedDelegate(this.ml_UpdateControls);
    }

    /// <summary>
    /// Wired to CalcRowHeight in InitializeComponent, so the height is applied to each data row as
    /// the grid measures it.
    /// </summary>
    private void grdSchedulingView_CalcRowHeight(object sender, RowHeightEventArgs e)
    {
      // Group rows keep their own height. Data rows are held at 30, matching the RowHeight set in
      // LoadSettingsgrdScheduling.
      if ((sender as DevExpress.XtraGrid.Views.Grid.GridView).IsGroupRow(e.RowHandle))
        return;
      e.RowHeight = 30;
    }

    /// <summary>
    /// Rewrites the focused logic's calendar links to match the checked items, using SQL text sent
    /// through BigQuery.
    /// </summary>
    private void cboCalendar_EditValueChanged(object sender, EventArgs e)
    {
      try
      {
        if (this.AnotherFunctionIsRun)
          return;
        int index1 = this.allLogics.FindIndex((Predicate<BIG.Database.Classes.BIGLogicDB>) (logic => logic.ID == Convert.ToInt32(this.grdSchedulingView.GetFocusedRowCellValue(this.grdScheduling_Col_Guid))));
        if (index1 <= -1)
          return;
        BIG.Database.BIGQuery bigQuery1 = Globals.BigQuery;
        // Calendar links are replaced wholesale. All rows for this logic are deleted, then one row
        // is inserted per checked name. Unchecking everything leaves no links.
        string str1 = "DELETE FROM BIGLOGICS_CALENDARS WHERE [ID_BIGLOGIC]=";
        int id1 = this.allLogics[index1].ID;
        string cmdText1 = str1 + id1.ToString();
        bigQuery1.ExecuteNonQueryRequest(cmdText1, 30);
        // Checked values are the item values, which LoadcboCalendars added as names, so each value
        // is a calendar name.
        System.Collections.Generic.List<object> checkedValues = this.cboCalendar.Properties.Items.GetCheckedValues();
        for (int i = 0; i < checkedValues.Count; ++i)
        {
          // Calendars are matched by name. If two calendars share a name, the first one in
          // CalendarList is used.
          int index2 = this.CalendarList.FindIndex((Predicate<BIG.Database.Classes.BIGCalendarDB>) (calendar => calendar.Name == (string) checkedValues[i]));
          BIG.Database.BIGQuery bigQuery2 = Globals.BigQuery;
          string[] strArray = new string[7];
          strArray[0] = "INSERT INTO BIGLOGICS_CALENDARS([ID_BIGLOGIC],[ID_CALENDAR],username,timestamp) VALUES (";
          int index3 = 1;
          id1 = this.allLogics[index1].ID;
          string str2 = id1.ToString();
          strArray[index3] = str2;
          strArray[2] = ",";
          int index4 = 3;
          id1 = this.CalendarList[index2].ID;
          string str3 = id1.ToString();
          strArray[index4] = str3;
          strArray[4] = ", '";
          // Single quotes in the user name are doubled because the value is spliced into the SQL
          // text.
          strArray[5] = Globals.CurrentUserLogged.Username?.Replace("'", "''");
          strArray[6] = "', getdate())";
          // For logic 5, calendar 9 and user op, the text becomes an INSERT whose VALUES list is
          // (5,9, 'op', getdate()).
          string cmdText2 = string.Concat(strArray);
          bigQuery2.ExecuteNonQueryRequest(cmdText2, 30);
        }
      }
      catch (Exception ex)
      {
        Globals.BigLogger.Log((short) 99, ((object) this).GetType().Name, "cboCalendar_SelectedIndexChanged", ex.Message);
      }
    }

    /// <summary>
    /// Disposes the components container, when it exists, before the base form releases its own
    /// resources.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Creates every control, applies layout and texts from the form's resources, and wires the
    /// handlers for the controls, Load and FormClosing. The BeginInit and SuspendLayout calls at
    /// the start are matched by EndInit and ResumeLayout at the end, so the settings are applied as
    /// one batch.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof (SchedulingConfiguration));
      this.ribbon = new RibbonControl();
      this.ribbonStatusBar = new RibbonStatusBar();
      this.clientPanel = new PanelControl();
      this.pnWorkArea = new PanelControl();
      this.grpSchedulingDetails = new GroupControl();
      this.cboCalendar = new CheckedComboBoxEdit();
      this.labelControl17 = new LabelControl();
      this.speMinutes6 = new SpinEdit();
      this.speHour6 = new SpinEdit();
      this.labelControl15 = new LabelControl();
      this.labelControl16 = new LabelControl();
      this.speMinutes5 = new SpinEdit();
      this.speHour5 = new SpinEdit();
      this.labelControl13 = new LabelControl();
      this.labelControl14 = new LabelControl();
      this.speMinutes4 = new SpinEdit();
      this.speHour4 = new SpinEdit();
      this.labelControl11 = new LabelControl();
      this.labelControl12 = new LabelControl();
      this.speMinutes3 = new SpinEdit();
      this.speHour3 = new SpinEdit();
      this.labelControl9 = new LabelControl();
      this.labelControl10 = new LabelControl();
      this.speMinutes2 = new SpinEdit();
      this.speHour2 = new SpinEdit();
      this.labelControl7 = new LabelControl();
      this.labelControl8 = new LabelControl();
      this.speMinutes1 = new SpinEdit();
      this.speHour1 = new SpinEdit();
      this.labelControl5 = new LabelControl();
      this.labelControl6 = new LabelControl();
      this.speMinutes0 = new SpinEdit();
      this.speHour0 = new SpinEdit();
      this.cboScenario = new ComboBoxEdit();
      this.labelControl4 = new LabelControl();
      this.labelControl3 = new LabelControl();
      this.labelControl2 = new LabelControl();
      this.ckSunday = new CheckEdit();
      this.ckSaturday = new CheckEdit();
      this.ckFriday = new CheckEdit();
      this.ckThursday = new CheckEdit();
      this.ckWednesday = new CheckEdit();
      this.ckTuesday = new CheckEdit();
      this.ckMonday = new CheckEdit();
      this.txtName = new TextEdit();
      this.labelControl1 = new LabelControl();
      this.panelControl1 = new PanelControl();
      this.grdSchedulingControl = new DevExpress.XtraGrid.GridControl();
      this.grdSchedulingView = new DevExpress.XtraGrid.Views.Grid.GridView();
      this.panelControl2 = new PanelControl();
      this.btnDeleteScheduling = new SimpleButton();
      this.btnNewScheduling = new SimpleButton();
      this.pnButtons = new PanelControl();
      this.btnEsc = new SimpleButton();
      this.ribbon.BeginInit();
      this.clientPanel.BeginInit();
      this.clientPanel.SuspendLayout();
      this.pnWorkArea.BeginInit();
      this.pnWorkArea.SuspendLayout();
      this.grpSchedulingDetails.BeginInit();
      this.grpSchedulingDetails.SuspendLayout();
      this.cboCalendar.Properties.BeginInit();
      this.speMinutes6.Properties.BeginInit();
      this.speHour6.Properties.BeginInit();
      this.speMinutes5.Properties.BeginInit();
      this.speHour5.Properties.BeginInit();
      this.speMinutes4.Properties.BeginInit();
      this.speHour4.Properties.BeginInit();
      this.speMinutes3.Properties.BeginInit();
      this.speHour3.Properties.BeginInit();
      this.speMinutes2.Properties.BeginInit();
      this.speHour2.Properties.BeginInit();
      this.speMinutes1.Properties.BeginInit();
      this.speHour1.Properties.BeginInit();
      this.speMinutes0.Properties.BeginInit();
      this.speHour0.Properties.BeginInit();
      this.cboScenario.Properties.BeginInit();
      this.ckSunday.Properties.BeginInit();
      this.ckSaturday.Properties.BeginInit();
      this.ckFriday.Properties.BeginInit();
      this.ckThursday.Properties.BeginInit();
      this.ckWednesday.Properties.BeginInit();
      this.ckTuesday.Properties.BeginInit();
      this.ckMonday.Properties.BeginInit();
      this.txtName.Properties.BeginInit();
      this.panelControl1.BeginInit();
      this.panelControl1.SuspendLayout();
      this.grdSchedulingControl.BeginInit();
      this.grdSchedulingView.BeginInit();
      this.panelControl2.BeginInit();
      this.panelControl2.SuspendLayout();
      this.pnButtons.BeginInit();
      this.pnButtons.SuspendLayout();
      this.SuspendLayout();
      componentResourceManager.ApplyResources((object) this.ribbon, "ribbon");
      this.ribbon.ExpandCollapseItem.Id = 0;
      ((BarItems) this.ribbon.Items).AddRange(new BarItem[1]
      {
        (BarItem) this.ribbon.ExpandCollapseItem
      });
      this.ribbon.MaxItemId = 1;
      ((Control) this.ribbon).Name = "ribbon";
      this.ribbon.RibbonStyle = RibbonControlStyle.Office2007;
      this.ribbon.ShowCategoryInCaption = false;
      this.ribbon.ShowPageHeadersMode = ShowPageHeadersMode.Show;
      this.ribbon.ShowToolbarCustomizeItem = false;
      this.ribbon.StatusBar = this.ribbonStatusBar;
      this.ribbon.Toolbar.ShowCustomizeItem = false;
      this.ribbon.ToolbarLocation = RibbonQuickAccessToolbarLocation.Hidden;
      componentResourceManager.ApplyResources((object) this.ribbonStatusBar, "ribbonStatusBar");
      ((Control) this.ribbonStatusBar).Name = "ribbonStatusBar";
      ((RibbonStatusBar) this.ribbonStatusBar).Ribbon = this.ribbon;
      this.clientPanel.BorderStyle = BorderStyles.NoBorder;
      ((Control) this.clientPanel).Controls.Add((Control) this.pnWorkArea);
      ((Control) this.clientPanel).Controls.Add((Control) this.pnButtons);
      componentResourceManager.ApplyResources((object) this.clientPanel, "clientPanel");
      ((Control) this.clientPanel).Name = "clientPanel";
      this.pnWorkArea.BorderStyle = BorderStyles.NoBorder;
      ((Control) this.pnWorkArea).Controls.Add((Control) this.grpSchedulingDetails);
      ((Control) this.pnWorkArea).Controls.Add((Control) this.panelControl1);
      componentResourceManager.ApplyResources((object) this.pnWorkArea, "pnWorkArea");
      ((Control) this.pnWorkArea).Name = "pnWorkArea";
      this.grpSchedulingDetails.AppearanceCaption.Font = (System.Drawing.Font) componentResourceManager.GetObject("grpSchedulingDetails.AppearanceCaption.Font");
      this.grpSchedulingDetails.AppearanceCaption.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("grpSchedulingDetails.AppearanceCaption.ForeColor");
      this.grpSchedulingDetails.AppearanceCaption.Options.UseFont = true;
      this.grpSchedulingDetails.AppearanceCaption.Options.UseForeColor = true;
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.cboCalendar);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.labelControl17);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.speMinutes6);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.speHour6);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.labelControl15);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.labelControl16);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.speMinutes5);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.speHour5);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.labelControl13);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.labelControl14);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.speMinutes4);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.speHour4);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.labelControl11);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.labelControl12);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.speMinutes3);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.speHour3);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.labelControl9);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.labelControl10);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.speMinutes2);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.speHour2);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.labelControl7);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.labelControl8);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.speMinutes1);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.speHour1);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.labelControl5);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.labelControl6);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.speMinutes0);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.speHour0);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.cboScenario);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.labelControl4);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.labelControl3);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.labelControl2);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.ckSunday);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.ckSaturday);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.ckFriday);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.ckThursday);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.ckWednesday);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.ckTuesday);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.ckMonday);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.txtName);
      ((Control) this.grpSchedulingDetails).Controls.Add((Control) this.labelControl1);
      componentResourceManager.ApplyResources((object) this.grpSchedulingDetails, "grpSchedulingDetails");
      ((Control) this.grpSchedulingDetails).Name = "grpSchedulingDetails";
      componentResourceManager.ApplyResources((object) this.cboCalendar, "cboCalendar");
      ((BaseEdit) this.cboCalendar).MenuManager = (IDXMenuManager) this.ribbon;
      ((Control) this.cboCalendar).Name = "cboCalendar";
      ((RepositoryItemButtonEdit) this.cboCalendar.Properties).Buttons.AddRange(new EditorButton[1]
      {
        new EditorButton((ButtonPredefines) componentResourceManager.GetObject("cboCalendar.Properties.Buttons"))
      });
      this.cboCalendar.Properties.SeparatorChar = ';';
      ((BaseEdit) this.cboCalendar).EditValueChanged += new EventHandler(this.cboCalendar_EditValueChanged);
      this.labelControl17.Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("labelControl17.Appearance.Font");
      this.labelControl17.Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("labelControl17.Appearance.ForeColor");
      this.labelControl17.Appearance.Options.UseFont = true;
      this.labelControl17.Appearance.Options.UseForeColor = true;
      this.labelControl17.Appearance.Options.UseTextOptions = true;
      this.labelControl17.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
      componentResourceManager.ApplyResources((object) this.labelControl17, "labelControl17");
      ((Control) this.labelControl17).Name = "labelControl17";
      componentResourceManager.ApplyResources((object) this.speMinutes6, "speMinutes6");
      ((BaseEdit) this.speMinutes6).MenuManager = (IDXMenuManager) this.ribbon;
      ((Control) this.speMinutes6).Name = "speMinutes6";
      ((RepositoryItem) this.speMinutes6.Properties).Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("speMinutes6.Properties.Appearance.Font");
      ((RepositoryItem) this.speMinutes6.Properties).Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("speMinutes6.Properties.Appearance.ForeColor");
      ((RepositoryItem) this.speMinutes6.Properties).Appearance.Options.UseFont = true;
      ((RepositoryItem) this.speMinutes6.Properties).Appearance.Options.UseForeColor = true;
      ((RepositoryItemButtonEdit) this.speMinutes6.Properties).Buttons.AddRange(new EditorButton[1]
      {
        new EditorButton()
      });
      ((RepositoryItemTextEdit) this.speMinutes6.Properties).Mask.EditMask = componentResourceManager.GetString("speMinutes6.Properties.Mask.EditMask");
      this.speMinutes6.Properties.MaxValue = new Decimal(new int[4]
      {
        59,
        0,
        0,
        0
      });
      ((BaseEdit) this.speMinutes6).EditValueChanged += new EventHandler(this.speMinutes_EditValueChanged);
      componentResourceManager.ApplyResources((object) this.speHour6, "speHour6");
      ((BaseEdit) this.speHour6).MenuManager = (IDXMenuManager) this.ribbon;
      ((Control) this.speHour6).Name = "speHour6";
      ((RepositoryItem) this.speHour6.Properties).Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("speHour6.Properties.Appearance.Font");
      ((RepositoryItem) this.speHour6.Properties).Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("speHour6.Properties.Appearance.ForeColor");
      ((RepositoryItem) this.speHour6.Properties).Appearance.Options.UseFont = true;
      ((RepositoryItem) this.speHour6.Properties).Appearance.Options.UseForeColor = true;
      ((RepositoryItemButtonEdit) this.speHour6.Properties).Buttons.AddRange(new EditorButton[1]
      {
        new EditorButton()
      });
      ((RepositoryItemTextEdit) this.speHour6.Properties).Mask.EditMask = componentResourceManager.GetString("speHour6.Properties.Mask.EditMask");
      this.speHour6.Properties.MaxValue = new Decimal(new int[4]
      {
        23,
        0,
        0,
        0
      });
      ((BaseEdit) this.speHour6).EditValueChanged += new EventHandler(this.speHour_EditValueChanged);
      this.labelControl15.Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("labelControl15.Appearance.Font");
      this.labelControl15.Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("labelControl15.Appearance.ForeColor");
      this.labelControl15.Appearance.Options.UseFont = true;
      this.labelControl15.Appearance.Options.UseForeColor = true;
      componentResourceManager.ApplyResources((object) this.labelControl15, "labelControl15");
      ((Control) this.labelControl15).Name = "labelControl15";
      this.labelControl16.Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("labelControl16.Appearance.Font");
      this.labelControl16.Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("labelControl16.Appearance.ForeColor");
      this.labelControl16.Appearance.Options.UseFont = true;
      this.labelControl16.Appearance.Options.UseForeColor = true;
      componentResourceManager.ApplyResources((object) this.labelControl16, "labelControl16");
      ((Control) this.labelControl16).Name = "labelControl16";
      componentResourceManager.ApplyResources((object) this.speMinutes5, "speMinutes5");
      ((BaseEdit) this.speMinutes5).MenuManager = (IDXMenuManager) this.ribbon;
      ((Control) this.speMinutes5).Name = "speMinutes5";
      ((RepositoryItem) this.speMinutes5.Properties).Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("speMinutes5.Properties.Appearance.Font");
      ((RepositoryItem) this.speMinutes5.Properties).Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("speMinutes5.Properties.Appearance.ForeColor");
      ((RepositoryItem) this.speMinutes5.Properties).Appearance.Options.UseFont = true;
      ((RepositoryItem) this.speMinutes5.Properties).Appearance.Options.UseForeColor = true;
      ((RepositoryItemButtonEdit) this.speMinutes5.Properties).Buttons.AddRange(new EditorButton[1]
      {
        new EditorButton()
      });
      ((RepositoryItemTextEdit) this.speMinutes5.Properties).Mask.EditMask = componentResourceManager.GetString("speMinutes5.Properties.Mask.EditMask");
      this.speMinutes5.Properties.MaxValue = new Decimal(new int[4]
      {
        59,
        0,
        0,
        0
      });
      ((BaseEdit) this.speMinutes5).EditValueChanged += new EventHandler(this.speMinutes_EditValueChanged);
      componentResourceManager.ApplyResources((object) this.speHour5, "speHour5");
      ((BaseEdit) this.speHour5).MenuManager = (IDXMenuManager) this.ribbon;
      ((Control) this.speHour5).Name = "speHour5";
      ((RepositoryItem) this.speHour5.Properties).Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("speHour5.Properties.Appearance.Font");
      ((RepositoryItem) this.speHour5.Properties).Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("speHour5.Properties.Appearance.ForeColor");
      ((RepositoryItem) this.speHour5.Properties).Appearance.Options.UseFont = true;
      ((RepositoryItem) this.speHour5.Properties).Appearance.Options.UseForeColor = true;
      ((RepositoryItemButtonEdit) this.speHour5.Properties).Buttons.AddRange(new EditorButton[1]
      {
        new EditorButton()
      });
      ((RepositoryItemTextEdit) this.speHour5.Properties).Mask.EditMask = componentResourceManager.GetString("speHour5.Properties.Mask.EditMask");
      this.speHour5.Properties.MaxValue = new Decimal(new int[4]
      {
        23,
        0,
        0,
        0
      });
      ((BaseEdit) this.speHour5).EditValueChanged += new EventHandler(this.speHour_EditValueChanged);
      this.labelControl13.Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("labelControl13.Appearance.Font");
      this.labelControl13.Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("labelControl13.Appearance.ForeColor");
      this.labelControl13.Appearance.Options.UseFont = true;
      this.labelControl13.Appearance.Options.UseForeColor = true;
      componentResourceManager.ApplyResources((object) this.labelControl13, "labelControl13");
      ((Control) this.labelControl13).Name = "labelControl13";
      this.labelControl14.Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("labelControl14.Appearance.Font");
      this.labelControl14.Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("labelControl14.Appearance.ForeColor");
      this.labelControl14.Appearance.Options.UseFont = true;
      this.labelControl14.Appearance.Options.UseForeColor = true;
      componentResourceManager.ApplyResources((object) this.labelControl14, "labelControl14");
      ((Control) this.labelControl14).Name = "labelControl14";
      componentResourceManager.ApplyResources((object) this.speMinutes4, "speMinutes4");
      ((BaseEdit) this.speMinutes4).MenuManager = (IDXMenuManager) this.ribbon;
      ((Control) this.speMinutes4).Name = "speMinutes4";
      ((RepositoryItem) this.speMinutes4.Properties).Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("speMinutes4.Properties.Appearance.Font");
      ((RepositoryItem) this.speMinutes4.Properties).Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("speMinutes4.Properties.Appearance.ForeColor");
      ((RepositoryItem) this.speMinutes4.Properties).Appearance.Options.UseFont = true;
      ((RepositoryItem) this.speMinutes4.Properties).Appearance.Options.UseForeColor = true;
      ((RepositoryItemButtonEdit) this.speMinutes4.Properties).Buttons.AddRange(new EditorButton[1]
      {
        new EditorButton()
      });
      ((RepositoryItemTextEdit) this.speMinutes4.Properties).Mask.EditMask = componentResourceManager.GetString("speMinutes4.Properties.Mask.EditMask");
      this.speMinutes4.Properties.MaxValue = new Decimal(new int[4]
      {
        59,
        0,
        0,
        0
      });
      ((BaseEdit) this.speMinutes4).EditValueChanged += new EventHandler(this.speMinutes_EditValueChanged);
      componentResourceManager.ApplyResources((object) this.speHour4, "speHour4");
      ((BaseEdit) this.speHour4).MenuManager = (IDXMenuManager) this.ribbon;
      ((Control) this.speHour4).Name = "speHour4";
      ((RepositoryItem) this.speHour4.Properties).Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("speHour4.Properties.Appearance.Font");
      ((RepositoryItem) this.speHour4.Properties).Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("speHour4.Properties.Appearance.ForeColor");
      ((RepositoryItem) this.speHour4.Properties).Appearance.Options.UseFont = true;
      ((RepositoryItem) this.speHour4.Properties).Appearance.Options.UseForeColor = true;
      ((RepositoryItemButtonEdit) this.speHour4.Properties).Buttons.AddRange(new EditorButton[1]
      {
        new EditorButton()
      });
      ((RepositoryItemTextEdit) this.speHour4.Properties).Mask.EditMask = componentResourceManager.GetString("speHour4.Properties.Mask.EditMask");
      this.speHour4.Properties.MaxValue = new Decimal(new int[4]
      {
        23,
        0,
        0,
        0
      });
      ((BaseEdit) this.speHour4).EditValueChanged += new EventHandler(this.speHour_EditValueChanged);
      this.labelControl11.Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("labelControl11.Appearance.Font");
      this.labelControl11.Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("labelControl11.Appearance.ForeColor");
      this.labelControl11.Appearance.Options.UseFont = true;
      this.labelControl11.Appearance.Options.UseForeColor = true;
      componentResourceManager.ApplyResources((object) this.labelControl11, "labelControl11");
      ((Control) this.labelControl11).Name = "labelControl11";
      this.labelControl12.Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("labelControl12.Appearance.Font");
      this.labelControl12.Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("labelControl12.Appearance.ForeColor");
      this.labelControl12.Appearance.Options.UseFont = true;
      this.labelControl12.Appearance.Options.UseForeColor = true;
      componentResourceManager.ApplyResources((object) this.labelControl12, "labelControl12");
      ((Control) this.labelControl12).Name = "labelControl12";
      componentResourceManager.ApplyResources((object) this.speMinutes3, "speMinutes3");
      ((BaseEdit) this.speMinutes3).MenuManager = (IDXMenuManager) this.ribbon;
      ((Control) this.speMinutes3).Name = "speMinutes3";
      ((RepositoryItem) this.speMinutes3.Properties).Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("speMinutes3.Properties.Appearance.Font");
      ((RepositoryItem) this.speMinutes3.Properties).Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("speMinutes3.Properties.Appearance.ForeColor");
      ((RepositoryItem) this.speMinutes3.Properties).Appearance.Options.UseFont = true;
      ((RepositoryItem) this.speMinutes3.Properties).Appearance.Options.UseForeColor = true;
      ((RepositoryItemButtonEdit) this.speMinutes3.Properties).Buttons.AddRange(new EditorButton[1]
      {
        new EditorButton()
      });
      ((RepositoryItemTextEdit) this.speMinutes3.Properties).Mask.EditMask = componentResourceManager.GetString("speMinutes3.Properties.Mask.EditMask");
      this.speMinutes3.Properties.MaxValue = new Decimal(new int[4]
      {
        59,
        0,
        0,
        0
      });
      ((BaseEdit) this.speMinutes3).EditValueChanged += new EventHandler(this.speMinutes_EditValueChanged);
      componentResourceManager.ApplyResources((object) this.speHour3, "speHour3");
      ((BaseEdit) this.speHour3).MenuManager = (IDXMenuManager) this.ribbon;
      ((Control) this.speHour3).Name = "speHour3";
      ((RepositoryItem) this.speHour3.Properties).Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("speHour3.Properties.Appearance.Font");
      ((RepositoryItem) this.speHour3.Properties).Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("speHour3.Properties.Appearance.ForeColor");
      ((RepositoryItem) this.speHour3.Properties).Appearance.Options.UseFont = true;
      ((RepositoryItem) this.speHour3.Properties).Appearance.Options.UseForeColor = true;
      ((RepositoryItemButtonEdit) this.speHour3.Properties).Buttons.AddRange(new EditorButton[1]
      {
        new EditorButton()
      });
      ((RepositoryItemTextEdit) this.speHour3.Properties).Mask.EditMask = componentResourceManager.GetString("speHour3.Properties.Mask.EditMask");
      this.speHour3.Properties.MaxValue = new Decimal(new int[4]
      {
        23,
        0,
        0,
        0
      });
      ((BaseEdit) this.speHour3).EditValueChanged += new EventHandler(this.speHour_EditValueChanged);
      this.labelControl9.Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("labelControl9.Appearance.Font");
      this.labelControl9.Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("labelControl9.Appearance.ForeColor");
      this.labelControl9.Appearance.Options.UseFont = true;
      this.labelControl9.Appearance.Options.UseForeColor = true;
      componentResourceManager.ApplyResources((object) this.labelControl9, "labelControl9");
      ((Control) this.labelControl9).Name = "labelControl9";
      this.labelControl10.Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("labelControl10.Appearance.Font");
      this.labelControl10.Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("labelControl10.Appearance.ForeColor");
      this.labelControl10.Appearance.Options.UseFont = true;
      this.labelControl10.Appearance.Options.UseForeColor = true;
      componentResourceManager.ApplyResources((object) this.labelControl10, "labelControl10");
      ((Control) this.labelControl10).Name = "labelControl10";
      componentResourceManager.ApplyResources((object) this.speMinutes2, "speMinutes2");
      ((BaseEdit) this.speMinutes2).MenuManager = (IDXMenuManager) this.ribbon;
      ((Control) this.speMinutes2).Name = "speMinutes2";
      ((RepositoryItem) this.speMinutes2.Properties).Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("speMinutes2.Properties.Appearance.Font");
      ((RepositoryItem) this.speMinutes2.Properties).Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("speMinutes2.Properties.Appearance.ForeColor");
      ((RepositoryItem) this.speMinutes2.Properties).Appearance.Options.UseFont = true;
      ((RepositoryItem) this.speMinutes2.Properties).Appearance.Options.UseForeColor = true;
      ((RepositoryItemButtonEdit) this.speMinutes2.Properties).Buttons.AddRange(new EditorButton[1]
      {
        new EditorButton()
      });
      ((RepositoryItemTextEdit) this.speMinutes2.Properties).Mask.EditMask = componentResourceManager.GetString("speMinutes2.Properties.Mask.EditMask");
      this.speMinutes2.Properties.MaxValue = new Decimal(new int[4]
      {
        59,
        0,
        0,
        0
      });
      ((BaseEdit) this.speMinutes2).EditValueChanged += new EventHandler(this.speMinutes_EditValueChanged);
      componentResourceManager.ApplyResources((object) this.speHour2, "speHour2");
      ((BaseEdit) this.speHour2).MenuManager = (IDXMenuManager) this.ribbon;
      ((Control) this.speHour2).Name = "speHour2";
      ((RepositoryItem) this.speHour2.Properties).Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("speHour2.Properties.Appearance.Font");
      ((RepositoryItem) this.speHour2.Properties).Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("speHour2.Properties.Appearance.ForeColor");
      ((RepositoryItem) this.speHour2.Properties).Appearance.Options.UseFont = true;
      ((RepositoryItem) this.speHour2.Properties).Appearance.Options.UseForeColor = true;
      ((RepositoryItemButtonEdit) this.speHour2.Properties).Buttons.AddRange(new EditorButton[1]
      {
        new EditorButton()
      });
      ((RepositoryItemTextEdit) this.speHour2.Properties).Mask.EditMask = componentResourceManager.GetString("speHour2.Properties.Mask.EditMask");
      this.speHour2.Properties.MaxValue = new Decimal(new int[4]
      {
        23,
        0,
        0,
        0
      });
      ((BaseEdit) this.speHour2).EditValueChanged += new EventHandler(this.speHour_EditValueChanged);
      this.labelControl7.Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("labelControl7.Appearance.Font");
      this.labelControl7.Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("labelControl7.Appearance.ForeColor");
      this.labelControl7.Appearance.Options.UseFont = true;
      this.labelControl7.Appearance.Options.UseForeColor = true;
      componentResourceManager.ApplyResources((object) this.labelControl7, "labelControl7");
      ((Control) this.labelControl7).Name = "labelControl7";
      this.labelControl8.Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("labelControl8.Appearance.Font");
      this.labelControl8.Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("labelControl8.Appearance.ForeColor");
      this.labelControl8.Appearance.Options.UseFont = true;
      this.labelControl8.Appearance.Options.UseForeColor = true;
      componentResourceManager.ApplyResources((object) this.labelControl8, "labelControl8");
      ((Control) this.labelControl8).Name = "labelControl8";
      componentResourceManager.ApplyResources((object) this.speMinutes1, "speMinutes1");
      ((BaseEdit) this.speMinutes1).MenuManager = (IDXMenuManager) this.ribbon;
      ((Control) this.speMinutes1).Name = "speMinutes1";
      ((RepositoryItem) this.speMinutes1.Properties).Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("speMinutes1.Properties.Appearance.Font");
      ((RepositoryItem) this.speMinutes1.Properties).Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("speMinutes1.Properties.Appearance.ForeColor");
      ((RepositoryItem) this.speMinutes1.Properties).Appearance.Options.UseFont = true;
      ((RepositoryItem) this.speMinutes1.Properties).Appearance.Options.UseForeColor = true;
      ((RepositoryItemButtonEdit) this.speMinutes1.Properties).Buttons.AddRange(new EditorButton[1]
      {
        new EditorButton()
      });
      ((RepositoryItemTextEdit) this.speMinutes1.Properties).Mask.EditMask = componentResourceManager.GetString("speMinutes1.Properties.Mask.EditMask");
      this.speMinutes1.Properties.MaxValue = new Decimal(new int[4]
      {
        59,
        0,
        0,
        0
      });
      ((BaseEdit) this.speMinutes1).EditValueChanged += new EventHandler(this.speMinutes_EditValueChanged);
      componentResourceManager.ApplyResources((object) this.speHour1, "speHour1");
      ((BaseEdit) this.speHour1).MenuManager = (IDXMenuManager) this.ribbon;
      ((Control) this.speHour1).Name = "speHour1";
      ((RepositoryItem) this.speHour1.Properties).Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("speHour1.Properties.Appearance.Font");
      ((RepositoryItem) this.speHour1.Properties).Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("speHour1.Properties.Appearance.ForeColor");
      ((RepositoryItem) this.speHour1.Properties).Appearance.Options.UseFont = true;
      ((RepositoryItem) this.speHour1.Properties).Appearance.Options.UseForeColor = true;
      ((RepositoryItemButtonEdit) this.speHour1.Properties).Buttons.AddRange(new EditorButton[1]
      {
        new EditorButton()
      });
      ((RepositoryItemTextEdit) this.speHour1.Properties).Mask.EditMask = componentResourceManager.GetString("speHour1.Properties.Mask.EditMask");
      this.speHour1.Properties.MaxValue = new Decimal(new int[4]
      {
        23,
        0,
        0,
        0
      });
      ((BaseEdit) this.speHour1).EditValueChanged += new EventHandler(this.speHour_EditValueChanged);
      this.labelControl5.Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("labelControl5.Appearance.Font");
      this.labelControl5.Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("labelControl5.Appearance.ForeColor");
      this.labelControl5.Appearance.Options.UseFont = true;
      this.labelControl5.Appearance.Options.UseForeColor = true;
      componentResourceManager.ApplyResources((object) this.labelControl5, "labelControl5");
      ((Control) this.labelControl5).Name = "labelControl5";
      this.labelControl6.Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("labelControl6.Appearance.Font");
      this.labelControl6.Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("labelControl6.Appearance.ForeColor");
      this.labelControl6.Appearance.Options.UseFont = true;
      this.labelControl6.Appearance.Options.UseForeColor = true;
      componentResourceManager.ApplyResources((object) this.labelControl6, "labelControl6");
      ((Control) this.labelControl6).Name = "labelControl6";
      componentResourceManager.ApplyResources((object) this.speMinutes0, "speMinutes0");
      ((BaseEdit) this.speMinutes0).MenuManager = (IDXMenuManager) this.ribbon;
      ((Control) this.speMinutes0).Name = "speMinutes0";
      ((RepositoryItem) this.speMinutes0.Properties).Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("speMinutes0.Properties.Appearance.Font");
      ((RepositoryItem) this.speMinutes0.Properties).Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("speMinutes0.Properties.Appearance.ForeColor");
      ((RepositoryItem) this.speMinutes0.Properties).Appearance.Options.UseFont = true;
      ((RepositoryItem) this.speMinutes0.Properties).Appearance.Options.UseForeColor = true;
      ((RepositoryItemButtonEdit) this.speMinutes0.Properties).Buttons.AddRange(new EditorButton[1]
      {
        new EditorButton()
      });
      ((RepositoryItemTextEdit) this.speMinutes0.Properties).Mask.EditMask = componentResourceManager.GetString("speMinutes0.Properties.Mask.EditMask");
      this.speMinutes0.Properties.MaxValue = new Decimal(new int[4]
      {
        59,
        0,
        0,
        0
      });
      ((BaseEdit) this.speMinutes0).EditValueChanged += new EventHandler(this.speMinutes_EditValueChanged);
      componentResourceManager.ApplyResources((object) this.speHour0, "speHour0");
      ((BaseEdit) this.speHour0).MenuManager = (IDXMenuManager) this.ribbon;
      ((Control) this.speHour0).Name = "speHour0";
      ((RepositoryItem) this.speHour0.Properties).Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("speHour0.Properties.Appearance.Font");
      ((RepositoryItem) this.speHour0.Properties).Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("speHour0.Properties.Appearance.ForeColor");
      ((RepositoryItem) this.speHour0.Properties).Appearance.Options.UseFont = true;
      ((RepositoryItem) this.speHour0.Properties).Appearance.Options.UseForeColor = true;
      ((RepositoryItemButtonEdit) this.speHour0.Properties).Buttons.AddRange(new EditorButton[1]
      {
        new EditorButton()
      });
      ((RepositoryItemTextEdit) this.speHour0.Properties).Mask.EditMask = componentResourceManager.GetString("speHour0.Properties.Mask.EditMask");
      this.speHour0.Properties.MaxValue = new Decimal(new int[4]
      {
        23,
        0,
        0,
        0
      });
      ((BaseEdit) this.speHour0).EditValueChanged += new EventHandler(this.speHour_EditValueChanged);
      componentResourceManager.ApplyResources((object) this.cboScenario, "cboScenario");
      ((BaseEdit) this.cboScenario).MenuManager = (IDXMenuManager) this.ribbon;
      ((Control) this.cboScenario).Name = "cboScenario";
      ((RepositoryItem) this.cboScenario.Properties).Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("cboScenario.Properties.Appearance.Font");
      ((RepositoryItem) this.cboScenario.Properties).Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("cboScenario.Properties.Appearance.ForeColor");
      ((RepositoryItem) this.cboScenario.Properties).Appearance.Options.UseFont = true;
      ((RepositoryItem) this.cboScenario.Properties).Appearance.Options.UseForeColor = true;
      ((RepositoryItemButtonEdit) this.cboScenario.Properties).Buttons.AddRange(new EditorButton[1]
      {
        new EditorButton((ButtonPredefines) componentResourceManager.GetObject("cboScenario.Properties.Buttons"))
      });
      ((RepositoryItemButtonEdit) this.cboScenario.Properties).TextEditStyle = TextEditStyles.DisableTextEditor;
      ((RepositoryItemTextEdit) this.cboScenario.Properties).BeforeShowMenu += new BeforeShowMenuEventHandler(this.cboScenario_Properties_BeforeShowMenu);
      ((BaseControl) this.cboScenario).ShowToolTips = false;
      this.cboScenario.SelectedIndexChanged += new EventHandler(this.cboScenario_SelectedIndexChanged);
      this.labelControl4.Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("labelControl4.Appearance.Font");
      this.labelControl4.Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("labelControl4.Appearance.ForeColor");
      this.labelControl4.Appearance.Options.UseFont = true;
      this.labelControl4.Appearance.Options.UseForeColor = true;
      this.labelControl4.Appearance.Options.UseTextOptions = true;
      this.labelControl4.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
      componentResourceManager.ApplyResources((object) this.labelControl4, "labelControl4");
      ((Control) this.labelControl4).Name = "labelControl4";
      this.labelControl3.Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("labelControl3.Appearance.Font");
      this.labelControl3.Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("labelControl3.Appearance.ForeColor");
      this.labelControl3.Appearance.Options.UseFont = true;
      this.labelControl3.Appearance.Options.UseForeColor = true;
      componentResourceManager.ApplyResources((object) this.labelControl3, "labelControl3");
      ((Control) this.labelControl3).Name = "labelControl3";
      this.labelControl2.Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("labelControl2.Appearance.Font");
      this.labelControl2.Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("labelControl2.Appearance.ForeColor");
      this.labelControl2.Appearance.Options.UseFont = true;
      this.labelControl2.Appearance.Options.UseForeColor = true;
      componentResourceManager.ApplyResources((object) this.labelControl2, "labelControl2");
      ((Control) this.labelControl2).Name = "labelControl2";
      componentResourceManager.ApplyResources((object) this.ckSunday, "ckSunday");
      ((BaseEdit) this.ckSunday).MenuManager = (IDXMenuManager) this.ribbon;
      ((Control) this.ckSunday).Name = "ckSunday";
      ((RepositoryItem) this.ckSunday.Properties).Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("ckSunday.Properties.Appearance.Font");
      ((RepositoryItem) this.ckSunday.Properties).Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("ckSunday.Properties.Appearance.ForeColor");
      ((RepositoryItem) this.ckSunday.Properties).Appearance.Options.UseFont = true;
      ((RepositoryItem) this.ckSunday.Properties).Appearance.Options.UseForeColor = true;
      this.ckSunday.Properties.Caption = componentResourceManager.GetString("ckSunday.Properties.Caption");
      this.ckSunday.CheckedChanged += new EventHandler(this.ckDays_CheckedChanged);
      componentResourceManager.ApplyResources((object) this.ckSaturday, "ckSaturday");
      ((BaseEdit) this.ckSaturday).MenuManager = (IDXMenuManager) this.ribbon;
      ((Control) this.ckSaturday).Name = "ckSaturday";
      ((RepositoryItem) this.ckSaturday.Properties).Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("ckSaturday.Properties.Appearance.Font");
      ((RepositoryItem) this.ckSaturday.Properties).Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("ckSaturday.Properties.Appearance.ForeColor");
      ((RepositoryItem) this.ckSaturday.Properties).Appearance.Options.UseFont = true;
      ((RepositoryItem) this.ckSaturday.Properties).Appearance.Options.UseForeColor = true;
      this.ckSaturday.Properties.Caption = componentResourceManager.GetString("ckSaturday.Properties.Caption");
      this.ckSaturday.CheckedChanged += new EventHandler(this.ckDays_CheckedChanged);
      componentResourceManager.ApplyResources((object) this.ckFriday, "ckFriday");
      ((BaseEdit) this.ckFriday).MenuManager = (IDXMenuManager) this.ribbon;
      ((Control) this.ckFriday).Name = "ckFriday";
      ((RepositoryItem) this.ckFriday.Properties).Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("ckFriday.Properties.Appearance.Font");
      ((RepositoryItem) this.ckFriday.Properties).Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("ckFriday.Properties.Appearance.ForeColor");
      ((RepositoryItem) this.ckFriday.Properties).Appearance.Options.UseFont = true;
      ((RepositoryItem) this.ckFriday.Properties).Appearance.Options.UseForeColor = true;
      this.ckFriday.Properties.Caption = componentResourceManager.GetString("ckFriday.Properties.Caption");
      this.ckFriday.CheckedChanged += new EventHandler(this.ckDays_CheckedChanged);
      componentResourceManager.ApplyResources((object) this.ckThursday, "ckThursday");
      ((BaseEdit) this.ckThursday).MenuManager = (IDXMenuManager) this.ribbon;
      ((Control) this.ckThursday).Name = "ckThursday";
      ((RepositoryItem) this.ckThursday.Properties).Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("ckThursday.Properties.Appearance.Font");
      ((RepositoryItem) this.ckThursday.Properties).Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("ckThursday.Properties.Appearance.ForeColor");
      ((RepositoryItem) this.ckThursday.Properties).Appearance.Options.UseFont = true;
      ((RepositoryItem) this.ckThursday.Properties).Appearance.Options.UseForeColor = true;
      this.ckThursday.Properties.Caption = componentResourceManager.GetString("ckThursday.Properties.Caption");
      this.ckThursday.CheckedChanged += new EventHandler(this.ckDays_CheckedChanged);
      componentResourceManager.ApplyResources((object) this.ckWednesday, "ckWednesday");
      ((BaseEdit) this.ckWednesday).MenuManager = (IDXMenuManager) this.ribbon;
      ((Control) this.ckWednesday).Name = "ckWednesday";
      ((RepositoryItem) this.ckWednesday.Properties).Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("ckWednesday.Properties.Appearance.Font");
      ((RepositoryItem) this.ckWednesday.Properties).Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("ckWednesday.Properties.Appearance.ForeColor");
      ((RepositoryItem) this.ckWednesday.Properties).Appearance.Options.UseFont = true;
      ((RepositoryItem) this.ckWednesday.Properties).Appearance.Options.UseForeColor = true;
      this.ckWednesday.Properties.Caption = componentResourceManager.GetString("ckWednesday.Properties.Caption");
      this.ckWednesday.CheckedChanged += new EventHandler(this.ckDays_CheckedChanged);
      componentResourceManager.ApplyResources((object) this.ckTuesday, "ckTuesday");
      ((BaseEdit) this.ckTuesday).MenuManager = (IDXMenuManager) this.ribbon;
      ((Control) this.ckTuesday).Name = "ckTuesday";
      ((RepositoryItem) this.ckTuesday.Properties).Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("ckTuesday.Properties.Appearance.Font");
      ((RepositoryItem) this.ckTuesday.Properties).Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("ckTuesday.Properties.Appearance.ForeColor");
      ((RepositoryItem) this.ckTuesday.Properties).Appearance.Options.UseFont = true;
      ((RepositoryItem) this.ckTuesday.Properties).Appearance.Options.UseForeColor = true;
      this.ckTuesday.Properties.Caption = componentResourceManager.GetString("ckTuesday.Properties.Caption");
      this.ckTuesday.CheckedChanged += new EventHandler(this.ckDays_CheckedChanged);
      componentResourceManager.ApplyResources((object) this.ckMonday, "ckMonday");
      ((BaseEdit) this.ckMonday).MenuManager = (IDXMenuManager) this.ribbon;
      ((Control) this.ckMonday).Name = "ckMonday";
      ((RepositoryItem) this.ckMonday.Properties).Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("ckMonday.Properties.Appearance.Font");
      ((RepositoryItem) this.ckMonday.Properties).Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("ckMonday.Properties.Appearance.ForeColor");
      ((RepositoryItem) this.ckMonday.Properties).Appearance.Options.UseFont = true;
      ((RepositoryItem) this.ckMonday.Properties).Appearance.Options.UseForeColor = true;
      this.ckMonday.Properties.Caption = componentResourceManager.GetString("ckMonday.Properties.Caption");
      this.ckMonday.CheckedChanged += new EventHandler(this.ckDays_CheckedChanged);
      componentResourceManager.ApplyResources((object) this.txtName, "txtName");
      ((Control) this.txtName).Name = "txtName";
      ((RepositoryItem) this.txtName.Properties).Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("txtName.Properties.Appearance.Font");
      ((RepositoryItem) this.txtName.Properties).Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("txtName.Properties.Appearance.ForeColor");
      ((RepositoryItem) this.txtName.Properties).Appearance.Options.UseFont = true;
      ((RepositoryItem) this.txtName.Properties).Appearance.Options.UseForeColor = true;
      this.txtName.Properties.BeforeShowMenu += new BeforeShowMenuEventHandler(this.txtName_Properties_BeforeShowMenu);
      ((BaseControl) this.txtName).ShowToolTips = false;
      ((BaseEdit) this.txtName).EditValueChanged += new EventHandler(this.txtName_EditValueChanged);
      this.txtName.Leave += new EventHandler(this.txtName_Leave);
      this.labelControl1.Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("labelControl1.Appearance.Font");
      this.labelControl1.Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("labelControl1.Appearance.ForeColor");
      this.labelControl1.Appearance.Options.UseFont = true;
      this.labelControl1.Appearance.Options.UseForeColor = true;
      componentResourceManager.ApplyResources((object) this.labelControl1, "labelControl1");
      ((Control) this.labelControl1).Name = "labelControl1";
      ((Control) this.panelControl1).Controls.Add((Control) this.grdSchedulingControl);
      ((Control) this.panelControl1).Controls.Add((Control) this.panelControl2);
      componentResourceManager.ApplyResources((object) this.panelControl1, "panelControl1");
      ((Control) this.panelControl1).Name = "panelControl1";
      componentResourceManager.ApplyResources((object) this.grdSchedulingControl, "grdSchedulingControl");
      this.grdSchedulingControl.MainView = (DevExpress.XtraGrid.Views.Base.BaseView) this.grdSchedulingView;
      ((DevExpress.XtraEditors.Container.EditorContainer) this.grdSchedulingControl).MenuManager = (IDXMenuManager) this.ribbon;
      ((Control) this.grdSchedulingControl).Name = "grdSchedulingControl";
      this.grdSchedulingControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[1]
      {
        (DevExpress.XtraGrid.Views.Base.BaseView) this.grdSchedulingView
      });
      this.grdSchedulingView.GridControl = this.grdSchedulingControl;
      this.grdSchedulingView.Name = "grdSchedulingView";
      this.grdSchedulingView.CalcRowHeight += new RowHeightEventHandler(this.grdSchedulingView_CalcRowHeight);
      ((Control) this.panelControl2).Controls.Add((Control) this.btnDeleteScheduling);
      ((Control) this.panelControl2).Controls.Add((Control) this.btnNewScheduling);
      componentResourceManager.ApplyResources((object) this.panelControl2, "panelControl2");
      ((Control) this.panelControl2).Name = "panelControl2";
      ((BaseStyleControl) this.btnDeleteScheduling).Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("btnDeleteScheduling.Appearance.Font");
      ((BaseStyleControl) this.btnDeleteScheduling).Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("btnDeleteScheduling.Appearance.ForeColor");
      ((BaseStyleControl) this.btnDeleteScheduling).Appearance.Options.UseFont = true;
      ((BaseStyleControl) this.btnDeleteScheduling).Appearance.Options.UseForeColor = true;
      componentResourceManager.ApplyResources((object) this.btnDeleteScheduling, "btnDeleteScheduling");
      this.btnDeleteScheduling.ImageOptions.Image = (System.Drawing.Image) componentResourceManager.GetObject("btnDeleteScheduling.ImageOptions.Image");
      ((Control) this.btnDeleteScheduling).Name = "btnDeleteScheduling";
      ((Control) this.btnDeleteScheduling).Click += new EventHandler(this.btnDeleteScheduling_Click);
      ((BaseStyleControl) this.btnNewScheduling).Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("btnNewScheduling.Appearance.Font");
      ((BaseStyleControl) this.btnNewScheduling).Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("btnNewScheduling.Appearance.ForeColor");
      ((BaseStyleControl) this.btnNewScheduling).Appearance.Options.UseFont = true;
      ((BaseStyleControl) this.btnNewScheduling).Appearance.Options.UseForeColor = true;
      componentResourceManager.ApplyResources((object) this.btnNewScheduling, "btnNewScheduling");
      this.btnNewScheduling.ImageOptions.Image = (System.Drawing.Image) componentResourceManager.GetObject("btnNewScheduling.ImageOptions.Image");
      ((Control) this.btnNewScheduling).Name = "btnNewScheduling";
      ((Control) this.btnNewScheduling).Click += new EventHandler(this.btnNewScheduling_Click);
      this.pnButtons.BorderStyle = BorderStyles.NoBorder;
      ((Control) this.pnButtons).Controls.Add((Control) this.btnEsc);
      componentResourceManager.ApplyResources((object) this.pnButtons, "pnButtons");
      ((Control) this.pnButtons).Name = "pnButtons";
      ((BaseStyleControl) this.btnEsc).Appearance.Font = (System.Drawing.Font) componentResourceManager.GetObject("btnEsc.Appearance.Font");
      ((BaseStyleControl) this.btnEsc).Appearance.ForeColor = (System.Drawing.Color) componentResourceManager.GetObject("btnEsc.Appearance.ForeColor");
      ((BaseStyleControl) this.btnEsc).Appearance.Options.UseFont = true;
      ((BaseStyleControl) this.btnEsc).Appearance.Options.UseForeColor = true;
      ((BaseButton) this.btnEsc).DialogResult = DialogResult.Cancel;
      componentResourceManager.ApplyResources((object) this.btnEsc, "btnEsc");
      this.btnEsc.ImageOptions.Image = (System.Drawing.Image) componentResourceManager.GetObject("btnEsc.ImageOptions.Image");
      ((Control) this.btnEsc).Name = "btnEsc";
      ((Control) this.btnEsc).Click += new EventHandler(this.btnEsc_Click);
      this.AllowFormGlass = DefaultBoolean.False;
      componentResourceManager.ApplyResources((object) this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.CancelButton = (IButtonControl) this.btnEsc;
      this.ControlBox = false;
      this.Controls.Add((Control) this.clientPanel);
      this.Controls.Add((Control) this.ribbonStatusBar);
      this.Controls.Add((Control) this.ribbon);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = nameof (SchedulingConfiguration);
      this.Ribbon = this.ribbon;
      this.StatusBar = (RibbonStatusBar) this.ribbonStatusBar;
      this.FormClosing += new FormClosingEventHandler(this.SchedulingConfiguration_FormClosing);
      this.Load += new EventHandler(this.SchedulingConfiguration_Load);
      this.ribbon.EndInit();
      this.clientPanel.EndInit();
      this.clientPanel.ResumeLayout(false);
      this.pnWorkArea.EndInit();
      this.pnWorkArea.ResumeLayout(false);
      this.grpSchedulingDetails.EndInit();
      this.grpSchedulingDetails.ResumeLayout(false);
      this.grpSchedulingDetails.PerformLayout();
      this.cboCalendar.Properties.EndInit();
      this.speMinutes6.Properties.EndInit();
      this.speHour6.Properties.EndInit();
      this.speMinutes5.Properties.EndInit();
      this.speHour5.Properties.EndInit();
      this.speMinutes4.Properties.EndInit();
      this.speHour4.Properties.EndInit();
      this.speMinutes3.Properties.EndInit();
      this.speHour3.Properties.EndInit();
      this.speMinutes2.Properties.EndInit();
      this.speHour2.Properties.EndInit();
      this.speMinutes1.Properties.EndInit();
      this.speHour1.Properties.EndInit();
      this.speMinutes0.Properties.EndInit();
      this.speHour0.Properties.EndInit();
      this.cboScenario.Properties.EndInit();
      this.ckSunday.Properties.EndInit();
      this.ckSaturday.Properties.EndInit();
      this.ckFriday.Properties.EndInit();
      this.ckThursday.Properties.EndInit();
      this.ckWednesday.Properties.EndInit();
      this.ckTuesday.Properties.EndInit();
      this.ckMonday.Properties.EndInit();
      this.txtName.Properties.EndInit();
      this.panelControl1.EndInit();
      this.panelControl1.ResumeLayout(false);
      this.grdSchedulingControl.EndInit();
      this.grdSchedulingView.EndInit();
      this.panelControl2.EndInit();
      this.panelControl2.ResumeLayout(false);
      this.pnButtons.EndInit();
      this.pnButtons.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
