/*
 * Edits room classification lists and per-room settings in a tabbed dialog backed by one in-memory
 * DataSet of three tables. On Load the tables are built, the four classification lists are read
 * from an XML setting, the three grids are configured and bound, and then rooms and suites are
 * loaded into rows. Each row gets a fresh Guid string that maps back to its environment object
 * through one of three hashtables. Grid edits, the checkbox, the time dialogs, the scenario combo
 * and the unlock icon use the focused row's Guid to find that object and save it straight away.
 * Additions to the lists are written back as XML only by the Exit handler, while deleting a list
 * value clears it from rooms in the database at once. The room grid's classification combos are
 * refilled from the lists whenever its tab is selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using DevExpress.Data;
using DevExpress.XtraTab;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils;
using MultiLang;
using BIG;
using BIG.Static;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;


namespace Melveto.WCS.Package
{
  /// <summary>
  /// This dialog edits the four lists of room values, and per room: beds, classifications, lock
  /// state, checkout scenario and booking hours. Room edits are saved as they happen, while the
  /// lists are saved on exit.
  /// </summary>
  public class RoomSettings : DevExpress.XtraBars.Ribbon.RibbonForm
  {
    /// <summary>
    /// Created and configured in LoadSettinggrdRoomSettings rather than in InitializeComponent,
    /// then attached as the in-cell editor of the Beds column, so its settings exist only after the
    /// Load handler has run.
    /// </summary>
    private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit spnBeds;

    /// <summary>
    /// These indexes must follow the order of the Columns.Add calls in LoadSettinggrdRoomSettings,
    /// because columns are later looked up by position.
    /// </summary>
    public const int grdRoomSettings_Col_Guid_Index = 0; // Guid
    /// <summary>
    /// Positions count the hidden Guid column as 0, so Room is 1 in the Columns collection even
    /// though it is the first column the user sees on screen.
    /// </summary>
    public const int grdRoomSettings_Col_Room_Index = 1; // Camera
    public const int grdRoomSettings_Col_Description_Index = 2; // Descrizione
    public const int grdRoomSettings_Col_Beds_Index = 3; // Posti letto
    public const int grdRoomSettings_Col_C1_Index = 4; // C1
    public const int grdRoomSettings_Col_C2_Index = 5; // C2
    public const int grdRoomSettings_Col_C3_Index = 6; // C3
    public const int grdRoomSettings_Col_C4_Index = 7; // C4
    /// <summary>
    /// This is a position in the view's Columns collection, not the on-screen order, so hiding the
    /// Guid column does not shift it from 8.
    /// </summary>
    public const int grdRoomSettings_Col_Unlock_Index = 8; // Sblocco

    /// <summary>
    /// These must match the Columns.Add order in LoadSettingGridScenarioOnCheckout.
    /// </summary>
    public const int grdScenarioOnCheckout_Col_Guid_Index = 0; // Guid
    public const int grdScenarioOnCheckout_Col_Room_Index = 1; // Camera
    public const int grdScenarioOnCheckout_Col_Description_Index = 2; // Descrizione
    /// <summary>
    /// Used to attach the scenario combo as this column's editor; the column itself is bound to
    /// ScenarioName, so the cell shows the name rather than the scenario ID.
    /// </summary>
    public const int grdScenarioOnCheckout_Col_Scenario_Index = 3; // Scenario


    /// <summary>
    /// These must match the Columns.Add order in LoadSettingGridWorkingHour.
    /// </summary>
    public const int grdWorkingHour_Col_Guid_Index = 0; // Guid
    /// <summary>
    /// Room and Description sit at positions 1 and 2 in all three grids, which keeps the three sets
    /// of constants aligned for those shared columns.
    /// </summary>
    public const int grdWorkingHour_Col_Room_Index = 1; // Camera
    public const int grdWorkingHour_Col_Description_Index = 2; // Descrizione
    public const int grdWorkingHour_Col_Enabled_Index = 3; // Abilita check-in in orario
    /// <summary>
    /// Start and End get no column editor; editing them goes through the ShowingEditor handler,
    /// which picks the column by FieldName, not by these indexes.
    /// </summary>
    public const int grdWorkingHour_Col_Start_Index = 4; // inizio
    public const int grdWorkingHour_Col_End_Index = 5; // fine


    /// <summary>
    /// This is set to true after any room change has been saved, so a caller can check it once the
    /// form closes.
    /// </summary>
    public bool DataUpdated = false;

    /// <summary>
    /// Container created by InitializeComponent; the image collection is built with it, and Dispose
    /// releases it when the form is disposed.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
    private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
    private DevExpress.XtraEditors.PanelControl clientPanel;
    /// <summary>
    /// The designer adds four pages in the order values, room settings, checkout scenarios, working
    /// hours, and selects the values page first, so the room grid's combos are not filled until
    /// that tab is opened.
    /// </summary>
    private DevExpress.XtraTab.XtraTabControl tbRoomSettings;
    private DevExpress.XtraTab.XtraTabPage tpValueSetting;
    private DevExpress.XtraTab.XtraTabPage tpRoomSetting;
    private DevExpress.XtraEditors.PanelControl panelControl1;
    /// <summary>
    /// Besides closing the form, this button writes the four lists back to the database; the
    /// designer also makes it the form's CancelButton, so pressing Esc runs the same save and
    /// close.
    /// </summary>
    private DevExpress.XtraEditors.SimpleButton btnEsc;
    private DevExpress.XtraEditors.SimpleButton btnDeleteC1;
    private DevExpress.XtraEditors.SimpleButton btnAddC1;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label1;
    private DevExpress.XtraEditors.ListBoxControl lstC4;
    private DevExpress.XtraEditors.ListBoxControl lstC2;
    private DevExpress.XtraEditors.ListBoxControl lstC3;
    /// <summary>
    /// The four list boxes are the working copy of the RoomPlannerColumns setting: Loadlst fills
    /// them, the add and delete buttons change them, btnEsc_Click writes them back, and
    /// LoadgrdRoomSettings and Loadcbogrd read them.
    /// </summary>
    private DevExpress.XtraEditors.ListBoxControl lstC1;
    private DevExpress.XtraEditors.SimpleButton btnDeleteC4;
    private DevExpress.XtraEditors.SimpleButton btnAddC4;
    private DevExpress.XtraEditors.SimpleButton btnDeleteC3;
    private DevExpress.XtraEditors.SimpleButton btnAddC3;
    private DevExpress.XtraEditors.SimpleButton btnDeleteC2;
    private DevExpress.XtraEditors.SimpleButton btnAddC2;
    private DevExpress.XtraGrid.GridControl grdRoomSettingsControl;
    private DevExpress.XtraGrid.Views.Grid.GridView grdRoomSettingsView;
    /// <summary>
    /// The designer loads two images into this collection; their positions 0 and 1 are the image
    /// indexes given to the two Unlock combo items.
    /// </summary>
    private DevExpress.Utils.ImageCollection RoomImagesCollection;
    private DevExpress.XtraTab.XtraTabPage tabScenarioCheckout;
    private DevExpress.XtraGrid.GridControl gridControlScenariOnCheckout;
    private DevExpress.XtraGrid.Views.Grid.GridView gridViewScenariOnCheckout;
    private DevExpress.XtraTab.XtraTabPage tabWorkingHours;
    private DevExpress.XtraGrid.GridControl grdRoomWorkingHour;
    /// <summary>
    /// Unlike the other two views, the designer attaches no CalcRowHeight handler to this one, so
    /// its rows take their height from the RowHeight set during setup.
    /// </summary>
    private DevExpress.XtraGrid.Views.Grid.GridView grdRoomWorkingHourView;

    /// <summary>
    /// These column objects exist from construction but are configured and added to the view only
    /// in LoadSettinggrdRoomSettings; the CellValueChanged handler compares e.Column against these
    /// same instances.
    /// </summary>
    private DevExpress.XtraGrid.Columns.GridColumn grdRoomSettings_Col_Room = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdRoomSettings_Col_Description = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdRoomSettings_Col_Beds = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdRoomSettings_Col_C1 = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdRoomSettings_Col_C2 = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdRoomSettings_Col_C3 = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdRoomSettings_Col_C4 = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdRoomSettings_Col_Unlock = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdRoomSettings_Col_Guid = new DevExpress.XtraGrid.Columns.GridColumn();
    /// <summary>
    /// The four classification combos start with no items; Loadcbogrd fills them from the lists
    /// each time the room settings tab is selected.
    /// </summary>
    private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox grdRoomSettings_cboC1 = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
    private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox grdRoomSettings_cboC2 = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
    private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox grdRoomSettings_cboC3 = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
    private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox grdRoomSettings_cboC4 = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
    /// <summary>
    /// Set up in LoadSettinggrdRoomSettings as a read-only state icon rather than a picker; its
    /// Click handler is where a locked room gets unlocked.
    /// </summary>
    private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox grdRoomSettings_cboUnlock = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
    /// <summary>
    /// This maps a row's Guid string to the environment object behind that row of the room settings
    /// grid.
    /// </summary>
    private Hashtable ObjectgrdRoomSettings = new Hashtable();

    private DevExpress.XtraGrid.Columns.GridColumn grdScenarioOnCheckout_Col_Guid = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdScenarioOnCheckout_Col_Room = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdScenarioOnCheckout_Col_Description = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdScenarioOnCheckout_Col_Scenario = new DevExpress.XtraGrid.Columns.GridColumn();
    /// <summary>
    /// A plain combo, not an image combo; its items are rebuilt in
    /// LoadSettingGridScenarioOnCheckout with item 0 standing for no scenario and the scenarios
    /// following in name order.
    /// </summary>
    private DevExpress.XtraEditors.Repository.RepositoryItemComboBox grdScenarioOnCheckout_cmbScenario = new RepositoryItemComboBox();
    /// <summary>
    /// This maps a checkout-scenario row's Guid to its room's environment object.
    /// </summary>
    private Hashtable ObjectgrdRoomScenarioCheckout = new Hashtable();

    private DevExpress.XtraGrid.Columns.GridColumn grdWorkingHour_Col_Guid = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdWorkingHour_Col_Room = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdWorkingHour_Col_Description = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdWorkingHour_Col_Enabled = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdWorkingHour_Col_Start = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdWorkingHour_Col_End = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox grdWorkingHour_CB1 = new RepositoryItemImageComboBox();
    /// <summary>
    /// This maps a working-hour row's Guid to its room's environment object.
    /// </summary>
    private Hashtable ObjectgrdRoomWorkingHour = new Hashtable();


    // DataSet per i settaggi delle camere
    private DataSet mDataSet = new DataSet();

    // Riferimenti degli "scenari"
    private List<BIGGenericItem> scenarios = new List<BIGGenericItem>();

    #region "Metodi"
    /// <summary>
    /// Builds the designer controls, applies the window icons and subscribes to language changes;
    /// grid setup and data loading are left to the Load event, so the form holds no rows until it
    /// is shown.
    /// </summary>
    public RoomSettings()
    {
      InitializeComponent();
      ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);
      // This subscribes to a static event. The Disposed handler removes the subscription so the
      // closed form is not kept alive or called back.
      MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
      this.Disposed += new System.EventHandler(this.RoomSettings_Disposed);
    }

    /// <summary>
    /// Each setup method called here catches its own errors, so a failure inside one is logged
    /// there and the later steps still run; only an exception while building the tables skips the
    /// remaining calls.
    /// </summary>
    private void RoomSettings_Load(object sender, EventArgs e)
    {
      try
      {
        // The tables must exist before the grid setup methods run, because those methods bind each
        // grid's DataSource to them by name.
        mDataSet.Tables.Add(Globals.NameDataSetRoomSettings);
        // Columns added with only a name are typed as string, so Guid, Room, Description, Beds and
        // C1 to C4 hold text values.
        mDataSet.Tables[Globals.NameDataSetRoomSettings].Columns.Add("Guid");
        mDataSet.Tables[Globals.NameDataSetRoomSettings].Columns.Add("Room");
        mDataSet.Tables[Globals.NameDataSetRoomSettings].Columns.Add("Description");
        mDataSet.Tables[Globals.NameDataSetRoomSettings].Columns.Add("Beds");
        mDataSet.Tables[Globals.NameDataSetRoomSettings].Columns.Add("C1");
        mDataSet.Tables[Globals.NameDataSetRoomSettings].Columns.Add("C2");
        mDataSet.Tables[Globals.NameDataSetRoomSettings].Columns.Add("C3");
        mDataSet.Tables[Globals.NameDataSetRoomSettings].Columns.Add("C4");
        // Unlock is typed int so that its 0 and 1 compare equal to the integer values of the image
        // combo items. String values would not match, and no icon would be shown.
        mDataSet.Tables[Globals.NameDataSetRoomSettings].Columns.Add("Unlock", typeof(int));

        // The table keeps both the scenario ID and its display name, but only ScenarioName is
        // bound to a grid column, so IDScenarioOnCheckout stays in the row without being shown.
        mDataSet.Tables.Add(Globals.NameDataSetRoomScenarioCheckout);
        mDataSet.Tables[Globals.NameDataSetRoomScenarioCheckout].Columns.Add("Guid");
        mDataSet.Tables[Globals.NameDataSetRoomScenarioCheckout].Columns.Add("Room");
        mDataSet.Tables[Globals.NameDataSetRoomScenarioCheckout].Columns.Add("Description");
        mDataSet.Tables[Globals.NameDataSetRoomScenarioCheckout].Columns.Add("IDScenarioOnCheckout");
        mDataSet.Tables[Globals.NameDataSetRoomScenarioCheckout].Columns.Add("ScenarioName");

        // Start and End are plain string columns that hold the HH:mm text read from the
        // environment or written back by the time dialog.
        mDataSet.Tables.Add(Globals.NameDataSetRoomWorkingHour);
        mDataSet.Tables[Globals.NameDataSetRoomWorkingHour].Columns.Add("Guid");
        mDataSet.Tables[Globals.NameDataSetRoomWorkingHour].Columns.Add("Room");
        mDataSet.Tables[Globals.NameDataSetRoomWorkingHour].Columns.Add("Description");
        // Enabled is typed bool to match the check editor's ValueChecked true and ValueUnchecked
        // false.
        mDataSet.Tables[Globals.NameDataSetRoomWorkingHour].Columns.Add("Enabled", typeof(bool));
        mDataSet.Tables[Globals.NameDataSetRoomWorkingHour].Columns.Add("Start");
        mDataSet.Tables[Globals.NameDataSetRoomWorkingHour].Columns.Add("End");

        // The order matters. Loadlst fills the value lists before LoadgrdRoomSettings filters room
        // values against them. The grid setups bind to the tables created above before any rows
        // are added.
        Loadlst();
        LoadSettinggrdRoomSettings();
        LoadSettingGridScenarioOnCheckout();
        LoadSettingGridWorkingHour();
        LoadgrdRoomSettings();

      }
      catch (Exception Ex)
      {
        // Most handlers in this form follow this pattern: the error is logged with the class name
        // and a method label, and a message box appears only when Globals.DEBUG is set; otherwise
        // the user sees nothing.
        Globals.BigLogger.Log(99, this.GetType().Name, "RoomSettings_Load", Ex.Message);
        if (Globals.DEBUG)
        {
          MessageBox.Show(Ex.Message);
        }
      }
    }

    /// <summary>
    /// Builds the scenario combo from the SCENARIOS table, applies the grid look shared by all
    /// three views, adds the four columns, attaches the combo and its change handler, and binds the
    /// view to the checkout table.
    /// </summary>
    private void LoadSettingGridScenarioOnCheckout()
    {
      try
      {
        // The combo items are rebuilt in the same order as the scenarios list. The index mapping
        // in the EditValueChanged handler depends on these two staying in step.
        grdScenarioOnCheckout_cmbScenario.Items.Clear();
        // Item 0 uses the same translated text that LoadgrdRoomSettings writes into rows whose
        // scenario ID is 0 or less, so those cells match the first combo entry.
        grdScenarioOnCheckout_cmbScenario.Items.Add(new DevExpress.XtraEditors.Controls.ComboBoxItem(ml.ml_string(723, "Nessuno")));

        // Scenarios are ordered by NAME, so combo order follows name order, not ID.
        scenarios = Globals.BigQuery.WWW_GetGenericItems("ID", "NAME", "SCENARIOS", "", "NAME");
        for (int i = 0; i < scenarios.Count; i++)
        {
          grdScenarioOnCheckout_cmbScenario.Items.Add(new DevExpress.XtraEditors.Controls.ComboBoxItem(scenarios[i].Name));
        }


        // Setup grafici
        gridViewScenariOnCheckout.OptionsMenu.EnableColumnMenu = false;
        // Menus and customisation are switched off so users cannot move, filter, group or quickly
        // hide columns, and the layout built below stays as configured.
        gridViewScenariOnCheckout.OptionsMenu.EnableFooterMenu = false;
        gridViewScenariOnCheckout.OptionsMenu.EnableGroupPanelMenu = false;
        gridViewScenariOnCheckout.OptionsCustomization.AllowColumnMoving = false;
        gridViewScenariOnCheckout.OptionsCustomization.AllowFilter = false;
        gridViewScenariOnCheckout.OptionsCustomization.AllowGroup = false;
        gridViewScenariOnCheckout.OptionsCustomization.AllowQuickHideColumns = false;
        // This RowHeight of 30 matches the CalcRowHeight handler, which also sets every data row
        // of this view to 30.
        gridViewScenariOnCheckout.RowHeight = 30;
        gridViewScenariOnCheckout.Appearance.VertLine.BackColor = System.Drawing.Color.Black;
        gridViewScenariOnCheckout.Appearance.HorzLine.BackColor = System.Drawing.Color.Black;

        // The focused row and focused cell get the same background colour, so the focused cell
        // does not stand out from the rest of its row.
        gridViewScenariOnCheckout.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(181, 195, 225);
        gridViewScenariOnCheckout.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(181, 195, 225); ;
        gridViewScenariOnCheckout.Appearance.FocusedCell.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
        gridViewScenariOnCheckout.Appearance.FocusedCell.Font = global::WCS.Globals.WCSStyle.GeneralFont;
        gridViewScenariOnCheckout.Appearance.FocusedRow.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
        gridViewScenariOnCheckout.Appearance.FocusedRow.Font = global::WCS.Globals.WCSStyle.GeneralFont;
        gridViewScenariOnCheckout.Appearance.Row.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
        gridViewScenariOnCheckout.Appearance.Row.Font = global::WCS.Globals.WCSStyle.GeneralFont;
        gridViewScenariOnCheckout.Appearance.HeaderPanel.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
        gridViewScenariOnCheckout.Appearance.HeaderPanel.Font = global::WCS.Globals.WCSStyle.GeneralFont;
        gridViewScenariOnCheckout.Appearance.ViewCaption.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
        gridViewScenariOnCheckout.Appearance.ViewCaption.Font = global::WCS.Globals.WCSStyle.GeneralFont;

        gridControlScenariOnCheckout.EmbeddedNavigator.Name = string.Empty;
        this.gridControlScenariOnCheckout.MainView = this.gridViewScenariOnCheckout;

        this.gridViewScenariOnCheckout.OptionsView.ShowIndicator = false;
        this.gridViewScenariOnCheckout.OptionsView.ShowGroupPanel = false;
        this.gridViewScenariOnCheckout.OptionsSelection.EnableAppearanceHideSelection = false;
        this.gridViewScenariOnCheckout.OptionsBehavior.KeepFocusedRowOnUpdate = false;
        this.gridControlScenariOnCheckout.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
                gridViewScenariOnCheckout});


        gridViewScenariOnCheckout.GridControl = this.gridControlScenariOnCheckout;
        this.gridViewScenariOnCheckout.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
                new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID",
                null, "")});

        gridViewScenariOnCheckout.Name = "gridViewScenariOnCheckout";

        // The Guid column is bound but hidden and read-only; the value it holds is the key into
        // ObjectgrdRoomScenarioCheckout for this row.
        grdScenarioOnCheckout_Col_Guid.FieldName = "Guid";
        grdScenarioOnCheckout_Col_Guid.Name = "grdScenarioOnCheckout_Col_Guid";
        grdScenarioOnCheckout_Col_Guid.Visible = false;
        grdScenarioOnCheckout_Col_Guid.VisibleIndex = 0;
        grdScenarioOnCheckout_Col_Guid.Width = 20;
        grdScenarioOnCheckout_Col_Guid.OptionsColumn.AllowEdit = false;
        grdScenarioOnCheckout_Col_Guid.OptionsFilter.AllowFilter = false;

        // Room and Description are display-only: with AllowEdit and AllowFocus off, the Scenario
        // cell is the only visible cell in this grid that can take focus and be edited.
        grdScenarioOnCheckout_Col_Room.Caption = MultiLang.ml.ml_string(10142, "Camera/A.P.");
        grdScenarioOnCheckout_Col_Room.FieldName = "Room";
        grdScenarioOnCheckout_Col_Room.Name = "grdScenarioOnCheckout_Col_Room";
        grdScenarioOnCheckout_Col_Room.Visible = true;
        grdScenarioOnCheckout_Col_Room.VisibleIndex = 1;
        grdScenarioOnCheckout_Col_Room.Width = 40;
        grdScenarioOnCheckout_Col_Room.OptionsColumn.AllowEdit = false;
        grdScenarioOnCheckout_Col_Room.OptionsFilter.AllowFilter = false;
        grdScenarioOnCheckout_Col_Room.OptionsColumn.AllowFocus = false;

        grdScenarioOnCheckout_Col_Description.Caption = MultiLang.ml.ml_string(559, "Descrizione");
        grdScenarioOnCheckout_Col_Description.FieldName = "Description";
        grdScenarioOnCheckout_Col_Description.Name = "grdScenarioOnCheckout_Col_Description";
        grdScenarioOnCheckout_Col_Description.Visible = true;
        grdScenarioOnCheckout_Col_Description.VisibleIndex = 2;
        grdScenarioOnCheckout_Col_Description.Width = 50;
        grdScenarioOnCheckout_Col_Description.OptionsColumn.AllowEdit = false;
        grdScenarioOnCheckout_Col_Description.OptionsFilter.AllowFilter = false;
        grdScenarioOnCheckout_Col_Description.OptionsColumn.AllowFocus = false;

        // This caption is a fixed string rather than an ml_string lookup, so it stays the same
        // when the language changes.
        grdScenarioOnCheckout_Col_Scenario.Caption = "Scenario";
        // Bound to the name, so the combo edits the displayed text; the scenario ID that gets
        // saved is worked out from the selected index in the handler, not from this value.
        grdScenarioOnCheckout_Col_Scenario.FieldName = "ScenarioName";
        grdScenarioOnCheckout_Col_Scenario.Name = "grdScenarioOnCheckout_Col_Scenario";
        grdScenarioOnCheckout_Col_Scenario.Visible = true;
        grdScenarioOnCheckout_Col_Scenario.VisibleIndex = 3;
        grdScenarioOnCheckout_Col_Scenario.Width = 50;
        grdScenarioOnCheckout_Col_Scenario.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;

        gridViewScenariOnCheckout.Columns.Add(grdScenarioOnCheckout_Col_Guid);
        gridViewScenariOnCheckout.Columns.Add(grdScenarioOnCheckout_Col_Room);
        gridViewScenariOnCheckout.Columns.Add(grdScenarioOnCheckout_Col_Description);
        gridViewScenariOnCheckout.Columns.Add(grdScenarioOnCheckout_Col_Scenario);

        // Guid must be at position 0 for this index to hide the right column.
        gridViewScenariOnCheckout.Columns[grdScenarioOnCheckout_Col_Guid_Index].Visible = false;

        // Item delle combo-boxes
        grdScenarioOnCheckout_cmbScenario.TextEditStyle = TextEditStyles.DisableTextEditor;
        // EditValueChanged fires as soon as a new item is picked and its handler saves at once.
        // The view's CellValueChanged handler has no body, so this event is where scenario choices
        // get saved.
        grdScenarioOnCheckout_cmbScenario.EditValueChanged += this.grdScenarioOnCheckout_cmbScenario_EditValueChanged;

        // Column Editors
        gridViewScenariOnCheckout.Columns[grdScenarioOnCheckout_Col_Scenario_Index].ColumnEdit = grdScenarioOnCheckout_cmbScenario;
        gridViewScenariOnCheckout.Columns[grdScenarioOnCheckout_Col_Scenario_Index].ColumnEdit = grdScenarioOnCheckout_cmbScenario;
        // The same Calibri 10 font and dark blue text are set on the scenario combo, the bed spin
        // editor and the four classification combos, so changing the look means changing each of
        // them.
        grdScenarioOnCheckout_cmbScenario.Appearance.Font = new Font("Calibri", 10);
        grdScenarioOnCheckout_cmbScenario.Appearance.ForeColor = Color.FromArgb(0, 18, 96);
        grdScenarioOnCheckout_cmbScenario.AppearanceDropDown.Font = new Font("Calibri", 10);
        grdScenarioOnCheckout_cmbScenario.AppearanceDropDown.ForeColor = Color.FromArgb(0, 18, 96);
        grdScenarioOnCheckout_cmbScenario.AppearanceFocused.Font = new Font("Calibri", 10);
        grdScenarioOnCheckout_cmbScenario.AppearanceFocused.ForeColor = Color.FromArgb(0, 18, 96);

        // The handler is removed before being added, so running this setup twice does not attach
        // it twice.
        gridViewScenariOnCheckout.CellValueChanged -= new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(gridViewScenariOnCheckout_CellValueChanged);
        gridViewScenariOnCheckout.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(gridViewScenariOnCheckout_CellValueChanged);

        // Assegno le sorgenti loro dati
        gridControlScenariOnCheckout.DataSource = mDataSet.Tables[Globals.NameDataSetRoomScenarioCheckout];


      }
      catch (Exception Ex)
      {
        Globals.BigLogger.Log(99, this.GetType().Name, "LoadSettinggrdRoomSettings", Ex.Message);
        if (Globals.DEBUG)
        {
          MessageBox.Show(Ex.Message);
        }
      }
    }

    /// <summary>
    /// Saves the checkout scenario for the focused room as soon as the combo selection changes,
    /// turning the combo's index back into a scenario ID through the scenarios list.
    /// </summary>
    private void grdScenarioOnCheckout_cmbScenario_EditValueChanged(object sender, EventArgs e)
    {
      try
      {
        BIGEnvironmentDB mEnvironment = (BIGEnvironmentDB)ObjectgrdRoomScenarioCheckout[gridViewScenariOnCheckout.GetFocusedRowCellValue(grdRoomSettings_Col_Guid)];
        // Item 0 of the combo is always "Nessuno", added before the scenarios. Each later index is
        // therefore one past its entry in the scenarios list: index 3 maps to scenarios[2].
        int index = ((DevExpress.XtraEditors.ComboBoxEdit)sender).SelectedIndex;
        if (index == 0)
        {
          // -1 means no scenario. Loading treats any ID of 0 or less the same way.
          mEnvironment.IDScenarioOnCheckout = -1;
        }
        else
        {
          mEnvironment.IDScenarioOnCheckout = scenarios[index - 1].ID;
        }
        // The save covers the environment object only; the row's hidden IDScenarioOnCheckout cell
        // is not updated here, while the visible name comes from the combo edit itself.
        mEnvironment.SaveChanges(Globals.CurrentUserLogged.Username);
      }
      catch (Exception Ex)
      {
        // Failures here are only logged; unlike the other handlers in this form, no message box is
        // shown even when Globals.DEBUG is set.
        Globals.BigLogger.Log(99, this.GetType().Name, "grdRoomSettingsView_CellValueChanged", Ex.Message);
      }
      // The editor is closed whether or not the save succeeded, so the combo does not stay open on
      // the row.
      gridViewScenariOnCheckout.CloseEditor();

    }


    /// <summary>
    /// Configures the room settings view: the shared look, nine columns, the bed spin editor, four
    /// classification combos, the Unlock state icon, the CellValueChanged save handler and finally
    /// the data binding.
    /// </summary>
    private void LoadSettinggrdRoomSettings()
    {
      try
      {

        // Setup grafici
        grdRoomSettingsView.OptionsMenu.EnableColumnMenu = false;
        // These menu, customisation and appearance settings repeat the ones in the other two setup
        // methods, so a change to the look has to be made in all three.
        grdRoomSettingsView.OptionsMenu.EnableFooterMenu = false;
        grdRoomSettingsView.OptionsMenu.EnableGroupPanelMenu = false;
        grdRoomSettingsView.OptionsCustomization.AllowColumnMoving = false;
        grdRoomSettingsView.OptionsCustomization.AllowFilter = false;
        grdRoomSettingsView.OptionsCustomization.AllowGroup = false;
        grdRoomSettingsView.OptionsCustomization.AllowQuickHideColumns = false;
        grdRoomSettingsView.RowHeight = 30;
        grdRoomSettingsView.Appearance.VertLine.BackColor = System.Drawing.Color.Black;
        grdRoomSettingsView.Appearance.HorzLine.BackColor = System.Drawing.Color.Black;

        grdRoomSettingsView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(181, 195, 225);
        grdRoomSettingsView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(181, 195, 225); ;
        grdRoomSettingsView.Appearance.FocusedCell.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
        grdRoomSettingsView.Appearance.FocusedCell.Font = global::WCS.Globals.WCSStyle.GeneralFont;
        grdRoomSettingsView.Appearance.FocusedRow.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
        grdRoomSettingsView.Appearance.FocusedRow.Font = global::WCS.Globals.WCSStyle.GeneralFont;
        grdRoomSettingsView.Appearance.Row.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
        grdRoomSettingsView.Appearance.Row.Font = global::WCS.Globals.WCSStyle.GeneralFont;
        grdRoomSettingsView.Appearance.HeaderPanel.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
        grdRoomSettingsView.Appearance.HeaderPanel.Font = global::WCS.Globals.WCSStyle.GeneralFont;
        grdRoomSettingsView.Appearance.ViewCaption.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
        grdRoomSettingsView.Appearance.ViewCaption.Font = global::WCS.Globals.WCSStyle.GeneralFont;

        grdRoomSettingsControl.EmbeddedNavigator.Name = string.Empty;
        this.grdRoomSettingsControl.MainView = this.grdRoomSettingsView;

        this.grdRoomSettingsView.OptionsView.ShowIndicator = false;
        this.grdRoomSettingsView.OptionsView.ShowGroupPanel = false;
        this.grdRoomSettingsView.OptionsSelection.EnableAppearanceHideSelection = false;
        this.grdRoomSettingsView.OptionsBehavior.KeepFocusedRowOnUpdate = false;
        this.grdRoomSettingsControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
                grdRoomSettingsView});


        grdRoomSettingsView.GridControl = this.grdRoomSettingsControl;
        this.grdRoomSettingsView.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
                new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID",
                null, "")});

        grdRoomSettingsView.Name = "grdRoomSettingsView";

        // The hidden Guid column is the only link from a row of this grid to its environment
        // object in ObjectgrdRoomSettings; every handler for this grid reads it from the focused
        // row.
        grdRoomSettings_Col_Guid.FieldName = "Guid";
        grdRoomSettings_Col_Guid.Name = "grdRoomSettings_Col_Guid";
        grdRoomSettings_Col_Guid.Visible = false;
        grdRoomSettings_Col_Guid.VisibleIndex = 0;
        grdRoomSettings_Col_Guid.Width = 20;
        grdRoomSettings_Col_Guid.OptionsColumn.AllowEdit = false;
        grdRoomSettings_Col_Guid.OptionsFilter.AllowFilter = false;

        grdRoomSettings_Col_Room.Caption = MultiLang.ml.ml_string(10143, "Camera/Ambiente prenotabile");
        grdRoomSettings_Col_Room.FieldName = "Room";
        grdRoomSettings_Col_Room.Name = "grdRoomSettings_Col_Room";
        grdRoomSettings_Col_Room.Visible = true;
        grdRoomSettings_Col_Room.VisibleIndex = 1;
        grdRoomSettings_Col_Room.Width = 40;
        grdRoomSettings_Col_Room.OptionsColumn.AllowEdit = false;
        grdRoomSettings_Col_Room.OptionsFilter.AllowFilter = false;
        grdRoomSettings_Col_Room.OptionsColumn.AllowFocus = false;

        grdRoomSettings_Col_Description.Caption = MultiLang.ml.ml_string(559, "Descrizione");
        grdRoomSettings_Col_Description.FieldName = "Description";
        grdRoomSettings_Col_Description.Name = "grdRoomSettings_Col_Description";
        grdRoomSettings_Col_Description.Visible = true;
        grdRoomSettings_Col_Description.VisibleIndex = 2;
        grdRoomSettings_Col_Description.Width = 50;
        grdRoomSettings_Col_Description.OptionsColumn.AllowEdit = false;
        grdRoomSettings_Col_Description.OptionsFilter.AllowFilter = false;
        grdRoomSettings_Col_Description.OptionsColumn.AllowFocus = false;

        // Beds has no AllowEdit restriction, so the spin editor attached further down opens inside
        // the cell when it is clicked.
        grdRoomSettings_Col_Beds.Caption = MultiLang.ml.ml_string(827, "Letti");
        grdRoomSettings_Col_Beds.FieldName = "Beds";
        grdRoomSettings_Col_Beds.Name = "grdRoomSettings_Col_Beds";
        grdRoomSettings_Col_Beds.Visible = true;
        grdRoomSettings_Col_Beds.VisibleIndex = 3;
        grdRoomSettings_Col_Beds.Width = 20;

        // The captions of C1 to C4 are fixed codes and are not translated, unlike the Room,
        // Description, Beds and Stato captions.
        grdRoomSettings_Col_C1.Caption = "C1";
        grdRoomSettings_Col_C1.FieldName = "C1";
        grdRoomSettings_Col_C1.Name = "grdRoomSettings_Col_C1";
        grdRoomSettings_Col_C1.Visible = true;
        grdRoomSettings_Col_C1.VisibleIndex = 4;
        grdRoomSettings_Col_C1.Width = 40;

        grdRoomSettings_Col_C2.Caption = "C2";
        grdRoomSettings_Col_C2.FieldName = "C2";
        grdRoomSettings_Col_C2.Name = "grdRoomSettings_Col_C2";
        grdRoomSettings_Col_C2.Visible = true;
        grdRoomSettings_Col_C2.VisibleIndex = 5;
        grdRoomSettings_Col_C2.Width = 40;

        grdRoomSettings_Col_C3.Caption = "C3";
        grdRoomSettings_Col_C3.FieldName = "C3";
        grdRoomSettings_Col_C3.Name = "grdRoomSettings_Col_C3";
        grdRoomSettings_Col_C3.Visible = true;
        grdRoomSettings_Col_C3.VisibleIndex = 6;
        grdRoomSettings_Col_C3.Width = 40;

        grdRoomSettings_Col_C4.Caption = "C4";
        grdRoomSettings_Col_C4.FieldName = "C4";
        grdRoomSettings_Col_C4.Name = "grdRoomSettings_Col_C4";
        grdRoomSettings_Col_C4.Visible = true;
        grdRoomSettings_Col_C4.VisibleIndex = 7;
        grdRoomSettings_Col_C4.Width = 40;

        // The caption is translated, while the cell itself shows one of two icons chosen by the 0
        // or 1 stored in the Unlock column.
        grdRoomSettings_Col_Unlock.Caption = ml.ml_string(436, "Stato");
        grdRoomSettings_Col_Unlock.FieldName = "Unlock";
        grdRoomSettings_Col_Unlock.Name = "grdRoomSettings_Col_Unlock";
        grdRoomSettings_Col_Unlock.Visible = true;
        grdRoomSettings_Col_Unlock.Width = 30;
        grdRoomSettings_Col_Unlock.VisibleIndex = 8;

        grdRoomSettingsView.Columns.Add(grdRoomSettings_Col_Guid);
        grdRoomSettingsView.Columns.Add(grdRoomSettings_Col_Room);
        grdRoomSettingsView.Columns.Add(grdRoomSettings_Col_Description);
        grdRoomSettingsView.Columns.Add(grdRoomSettings_Col_Beds);
        grdRoomSettingsView.Columns.Add(grdRoomSettings_Col_C1);
        grdRoomSettingsView.Columns.Add(grdRoomSettings_Col_C2);
        grdRoomSettingsView.Columns.Add(grdRoomSettings_Col_C3);
        grdRoomSettingsView.Columns.Add(grdRoomSettings_Col_C4);
        grdRoomSettingsView.Columns.Add(grdRoomSettings_Col_Unlock);

        // The key column stays hidden even though it is the first column added.
        grdRoomSettingsView.Columns[grdRoomSettings_Col_Guid_Index].Visible = false;

        // Item delle combo-boxes
        spnBeds = new RepositoryItemSpinEdit();
        // Beds range from 0 to 50. The text editor is disabled, so only the spin buttons can
        // change the value.
        spnBeds.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
        // The n0 mask shows the value as a whole number with no decimals, which is the form the
        // cell value has when CellValueChanged converts it to text for NBeds.
        spnBeds.Mask.EditMask = "n0";
        spnBeds.MinValue = 0;
        spnBeds.MaxValue = 50;
        spnBeds.Appearance.Font = new Font("Calibri", 10);
        spnBeds.Appearance.ForeColor = Color.FromArgb(0, 18, 96);
        spnBeds.AppearanceFocused.Font = new Font("Calibri", 10);
        spnBeds.AppearanceFocused.ForeColor = Color.FromArgb(0, 18, 96);
        spnBeds.TextEditStyle = TextEditStyles.DisableTextEditor;

        // Column Editors
        grdRoomSettingsView.Columns[grdRoomSettings_Col_Beds_Index].ColumnEdit = spnBeds;

        // Each classification combo is attached here while it still has no items; Loadcbogrd fills
        // it later from the matching list when the room settings tab is opened.
        grdRoomSettingsView.Columns[grdRoomSettings_Col_C1_Index].ColumnEdit = grdRoomSettings_cboC1;
        grdRoomSettings_cboC1.Appearance.Font = new Font("Calibri", 10);
        grdRoomSettings_cboC1.Appearance.ForeColor = Color.FromArgb(0, 18, 96);
        grdRoomSettings_cboC1.AppearanceDropDown.Font = new Font("Calibri", 10);
        grdRoomSettings_cboC1.AppearanceDropDown.ForeColor = Color.FromArgb(0, 18, 96);
        grdRoomSettings_cboC1.AppearanceFocused.Font = new Font("Calibri", 10);
        grdRoomSettings_cboC1.AppearanceFocused.ForeColor = Color.FromArgb(0, 18, 96);

        grdRoomSettingsView.Columns[grdRoomSettings_Col_C2_Index].ColumnEdit = grdRoomSettings_cboC2;
        grdRoomSettings_cboC2.Appearance.Font = new Font("Calibri", 10);
        grdRoomSettings_cboC2.Appearance.ForeColor = Color.FromArgb(0, 18, 96);
        grdRoomSettings_cboC2.AppearanceDropDown.Font = new Font("Calibri", 10);
        grdRoomSettings_cboC2.AppearanceDropDown.ForeColor = Color.FromArgb(0, 18, 96);
        grdRoomSettings_cboC2.AppearanceFocused.Font = new Font("Calibri", 10);
        grdRoomSettings_cboC2.AppearanceFocused.ForeColor = Color.FromArgb(0, 18, 96);

        grdRoomSettingsView.Columns[grdRoomSettings_Col_C3_Index].ColumnEdit = grdRoomSettings_cboC3;
        grdRoomSettings_cboC3.Appearance.Font = new Font("Calibri", 10);
        grdRoomSettings_cboC3.Appearance.ForeColor = Color.FromArgb(0, 18, 96);
        grdRoomSettings_cboC3.AppearanceDropDown.Font = new Font("Calibri", 10);
        grdRoomSettings_cboC3.AppearanceDropDown.ForeColor = Color.FromArgb(0, 18, 96);
        grdRoomSettings_cboC3.AppearanceFocused.Font = new Font("Calibri", 10);
        grdRoomSettings_cboC3.AppearanceFocused.ForeColor = Color.FromArgb(0, 18, 96);

        grdRoomSettingsView.Columns[grdRoomSettings_Col_C4_Index].ColumnEdit = grdRoomSettings_cboC4;
        grdRoomSettings_cboC4.Appearance.Font = new Font("Calibri", 10);
        grdRoomSettings_cboC4.Appearance.ForeColor = Color.FromArgb(0, 18, 96);
        grdRoomSettings_cboC4.AppearanceDropDown.Font = new Font("Calibri", 10);
        grdRoomSettings_cboC4.AppearanceDropDown.ForeColor = Color.FromArgb(0, 18, 96);
        grdRoomSettings_cboC4.AppearanceFocused.Font = new Font("Calibri", 10);
        grdRoomSettings_cboC4.AppearanceFocused.ForeColor = Color.FromArgb(0, 18, 96);


        // The Unlock column behaves as a button. It is read-only, has no dropdown and no button,
        // so its Click event is the only thing it reacts to.
        grdRoomSettings_cboUnlock.SmallImages = RoomImagesCollection;
        grdRoomSettings_cboUnlock.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.Never;
        grdRoomSettings_cboUnlock.ReadOnly = true;
        grdRoomSettings_cboUnlock.Buttons[0].Visible = false;

        // The item values 0 and 1 must equal the integers stored in the Unlock column, which is
        // typed int for this reason. The image indexes 0 and 1 match the "blocked" and "open"
        // images in RoomImagesCollection.
        grdRoomSettings_cboUnlock.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Blocked", 0, 0));
        grdRoomSettings_cboUnlock.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Open", 1, 1));
        grdRoomSettings_cboUnlock.GlyphAlignment = DevExpress.Utils.HorzAlignment.Center;
        // Because the editor is read-only, a click does not change the cell value; the Click
        // handler re-reads the environment and decides whether to unlock it.
        grdRoomSettings_cboUnlock.Click += new System.EventHandler(this.grdRoomSettings_ImageComboState_Click);

        grdRoomSettingsView.Columns[grdRoomSettings_Col_Unlock_Index].ColumnEdit = grdRoomSettings_cboUnlock;

        // Assegnazione subroutine di "fine editing cella" su edit delle celle di input della griglia
        grdRoomSettingsView.CellValueChanged -= new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(grdRoomSettingsView_CellValueChanged);
        grdRoomSettingsView.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(grdRoomSettingsView_CellValueChanged);

        // Assegno le sorgenti loro dati
        grdRoomSettingsControl.DataSource = mDataSet.Tables[Globals.NameDataSetRoomSettings];

      }
      catch (Exception Ex)
      {
        Globals.BigLogger.Log(99, this.GetType().Name, "LoadSettinggrdRoomSettings", Ex.Message);
        if (Globals.DEBUG)
        {
          MessageBox.Show(Ex.Message);
        }
      }
    }

    /// <summary>
    /// Configures the working-hour view: Enabled gets a checkbox whose change is checked and saved
    /// in EditValueChanging, and Start and End are edited through a modal time dialog opened from
    /// ShowingEditor. This view has no CellValueChanged handler.
    /// </summary>
    private void LoadSettingGridWorkingHour()
    {
      try
      {
        // Setup graficos
        grdRoomWorkingHourView.OptionsMenu.EnableColumnMenu = false;
        grdRoomWorkingHourView.OptionsMenu.EnableFooterMenu = false;
        grdRoomWorkingHourView.OptionsMenu.EnableGroupPanelMenu = false;
        grdRoomWorkingHourView.OptionsCustomization.AllowColumnMoving = false;
        grdRoomWorkingHourView.OptionsCustomization.AllowFilter = false;
        grdRoomWorkingHourView.OptionsCustomization.AllowGroup = false;
        grdRoomWorkingHourView.OptionsCustomization.AllowQuickHideColumns = false;
        grdRoomWorkingHourView.RowHeight = 30;
        grdRoomWorkingHourView.Appearance.VertLine.BackColor = System.Drawing.Color.Black;
        grdRoomWorkingHourView.Appearance.HorzLine.BackColor = System.Drawing.Color.Black;

        grdRoomWorkingHourView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(181, 195, 225);
        grdRoomWorkingHourView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(181, 195, 225); ;
        grdRoomWorkingHourView.Appearance.FocusedCell.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
        grdRoomWorkingHourView.Appearance.FocusedCell.Font = global::WCS.Globals.WCSStyle.GeneralFont;
        grdRoomWorkingHourView.Appearance.FocusedRow.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
        grdRoomWorkingHourView.Appearance.FocusedRow.Font = global::WCS.Globals.WCSStyle.GeneralFont;
        grdRoomWorkingHourView.Appearance.Row.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
        grdRoomWorkingHourView.Appearance.Row.Font = global::WCS.Globals.WCSStyle.GeneralFont;
        grdRoomWorkingHourView.Appearance.HeaderPanel.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
        grdRoomWorkingHourView.Appearance.HeaderPanel.Font = global::WCS.Globals.WCSStyle.GeneralFont;
        grdRoomWorkingHourView.Appearance.ViewCaption.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
        grdRoomWorkingHourView.Appearance.ViewCaption.Font = global::WCS.Globals.WCSStyle.GeneralFont;

        grdRoomWorkingHour.EmbeddedNavigator.Name = string.Empty;
        this.grdRoomWorkingHour.MainView = this.grdRoomWorkingHourView;

        this.grdRoomWorkingHourView.OptionsView.ShowIndicator = false;
        this.grdRoomWorkingHourView.OptionsView.ShowGroupPanel = false;
        this.grdRoomWorkingHourView.OptionsSelection.EnableAppearanceHideSelection = false;
        this.grdRoomWorkingHourView.OptionsBehavior.KeepFocusedRowOnUpdate = false;
        this.grdRoomWorkingHour.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
                grdRoomWorkingHourView});


        grdRoomWorkingHourView.GridControl = this.grdRoomWorkingHour;
        this.grdRoomWorkingHourView.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
                new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID",
                null, "")});

        grdRoomWorkingHourView.Name = "grdRoomWorkingHourView";

        grdWorkingHour_Col_Guid.FieldName = "Guid";
        grdWorkingHour_Col_Guid.Name = "grdWorkingHour_Col_Guid";
        grdWorkingHour_Col_Guid.Visible = false;
        grdWorkingHour_Col_Guid.VisibleIndex = 0;
        grdWorkingHour_Col_Guid.Width = 20;
        grdWorkingHour_Col_Guid.OptionsColumn.AllowEdit = false;
        grdWorkingHour_Col_Guid.OptionsFilter.AllowFilter = false;

        grdWorkingHour_Col_Room.Caption = MultiLang.ml.ml_string(10143, "Camera/Ambiente prenotabile");
        grdWorkingHour_Col_Room.FieldName = "Room";
        grdWorkingHour_Col_Room.Name = "grdWorkingHour_Col_Room";
        grdWorkingHour_Col_Room.Visible = true;
        grdWorkingHour_Col_Room.VisibleIndex = 1;
        grdWorkingHour_Col_Room.Width = 40;
        grdWorkingHour_Col_Room.OptionsColumn.AllowEdit = false;
        grdWorkingHour_Col_Room.OptionsFilter.AllowFilter = false;
        grdWorkingHour_Col_Room.OptionsColumn.AllowFocus = false;

        grdWorkingHour_Col_Description.Caption = ml.ml_string(559, "Descrizione");
        grdWorkingHour_Col_Description.FieldName = "Description";
        grdWorkingHour_Col_Description.Name = "grdWorkingHour_Col_Description";
        grdWorkingHour_Col_Description.Visible = true;
        grdWorkingHour_Col_Description.VisibleIndex = 2;
        grdWorkingHour_Col_Description.Width = 50;
        grdWorkingHour_Col_Description.OptionsColumn.AllowEdit = false;
        grdWorkingHour_Col_Description.OptionsFilter.AllowFilter = false;
        grdWorkingHour_Col_Description.OptionsColumn.AllowFocus = false;

        grdWorkingHour_Col_Enabled.Caption = ml.ml_string(10268, "Abilitato");
        grdWorkingHour_Col_Enabled.FieldName = "Enabled";
        grdWorkingHour_Col_Enabled.Name = "grdWorkingHour_Col_Enabled";
        grdWorkingHour_Col_Enabled.Visible = true;
        grdWorkingHour_Col_Enabled.VisibleIndex = 3;
        grdWorkingHour_Col_Enabled.Width = 20;
        grdWorkingHour_Col_Enabled.UnboundType = DevExpress.Data.UnboundColumnType.Boolean;

        grdWorkingHour_Col_Start.Caption = ml.ml_string(309, "Inizio");
        grdWorkingHour_Col_Start.FieldName = "Start";
        grdWorkingHour_Col_Start.Name = "grdWorkingHour_Col_Start";
        grdWorkingHour_Col_Start.Visible = true;
        grdWorkingHour_Col_Start.VisibleIndex = 4;
        grdWorkingHour_Col_Start.Width = 40;

        grdWorkingHour_Col_End.Caption = ml.ml_string(310, "Fine");
        grdWorkingHour_Col_End.FieldName = "End";
        grdWorkingHour_Col_End.Name = "grdWorkingHour_Col_End";
        grdWorkingHour_Col_End.Visible = true;
        grdWorkingHour_Col_End.VisibleIndex = 5;
        grdWorkingHour_Col_End.Width = 40;


        grdRoomWorkingHourView.Columns.Add(grdWorkingHour_Col_Guid);
        grdRoomWorkingHourView.Columns.Add(grdWorkingHour_Col_Room);
        grdRoomWorkingHourView.Columns.Add(grdWorkingHour_Col_Description);
        grdRoomWorkingHourView.Columns.Add(grdWorkingHour_Col_Enabled);
        grdRoomWorkingHourView.Columns.Add(grdWorkingHour_Col_Start);
        grdRoomWorkingHourView.Columns.Add(grdWorkingHour_Col_End);

        grdRoomWorkingHourView.Columns[grdWorkingHour_Col_Guid_Index].Visible = false;

        // Colonna dei checkbox

        DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit mRepositoryitem_ckActive = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
        mRepositoryitem_ckActive.AutoHeight = false;
        // With AllowGrayed off the box has only the checked and unchecked states, whose values are
        // the true and false the changing handler converts.
        mRepositoryitem_ckActive.AllowGrayed = false;
        mRepositoryitem_ckActive.ValueChecked = (bool)true;
        mRepositoryitem_ckActive.ValueUnchecked = (bool)false;
        mRepositoryitem_ckActive.Name = "ckActive";
        // The check is done in EditValueChanging and not in a changed event, so a refused change
        // can be cancelled before it shows in the cell.
        mRepositoryitem_ckActive.EditValueChanging += this.ckActive_EditValueChanging;
        // The checkbox repository item is a local variable; after this line it can be reached only
        // through the Enabled column's ColumnEdit.
        grdRoomWorkingHourView.Columns[grdWorkingHour_Col_Enabled_Index].ColumnEdit = mRepositoryitem_ckActive;



        // The hour columns are edited through ShowingEditor and not through a column editor, so
        // the dialog opens in place of the in-cell editor.
        grdRoomWorkingHourView.ShowingEditor += new System.ComponentModel.CancelEventHandler(GrdRoomWorkingHourView_ShowingEditor);


        // Assegno le sorgenti loro dati
        grdRoomWorkingHour.DataSource = mDataSet.Tables[Globals.NameDataSetRoomWorkingHour];
      }
      catch (Exception Ex)
      {
        Globals.BigLogger.Log(99, this.GetType().Name, "LoadSettingGridWorkingHour", Ex.Message);
        if (Globals.DEBUG)
        {
          MessageBox.Show(Ex.Message);
        }
      }
    }

    /// <summary>
    /// Start and End get a dialog-based editor. For any other column, such as Enabled, e.Cancel
    /// stays false and the normal inline editor opens.
    /// </summary>
    private void GrdRoomWorkingHourView_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
    {
      try
      {
        e.Cancel = false;
        //rivalite i valori se sono tipi orario
        if (grdRoomWorkingHourView.FocusedColumn.FieldName == "Start")
        {
          // The inline editor is cancelled, and the time is picked in a modal dialog instead. The
          // value is saved only when the dialog returns OK.
          e.Cancel = true;
          // The cell text is split at its first ':', so "08:30" gives hours "08" and minutes "30".
          // If the text has no ':', IndexOf returns -1 and Substring throws. The catch below then
          // logs it, and because e.Cancel is already true, no editor opens.
          TimeEdit myTimeEdit = new TimeEdit(
            Convert.ToString(grdRoomWorkingHourView.GetFocusedRowCellValue(grdWorkingHour_Col_Start)).Substring(0,
            grdRoomWorkingHourView.GetFocusedRowCellValue(grdWorkingHour_Col_Start).ToString().IndexOf(':')),
          Convert.ToString(grdRoomWorkingHourView.GetFocusedRowCellValue(grdWorkingHour_Col_Start)).Substring(
          grdRoomWorkingHourView.GetFocusedRowCellValue(grdWorkingHour_Col_Start).ToString().IndexOf(':') + 1));
          // Start and End pass the same bounds to SetMinMax, so both dialogs offer the same range
          // of times.
          myTimeEdit.SetMinMax(0, 0, 24, 45);
          // ShowDialog blocks until the time dialog closes. With any result other than OK nothing
          // is saved and the cell keeps its text.
          if (myTimeEdit.ShowDialog() == DialogResult.OK)
          {
            int theHour = myTimeEdit.Hours;
            int theMinute = myTimeEdit.Minutes;
            // The environment is found through the row's hidden Guid. If no entry matches, nothing
            // is saved, but the cell is still set to the chosen time below.
            BIGEnvironmentDB mEnvironment = (BIGEnvironmentDB)ObjectgrdRoomWorkingHour[grdRoomWorkingHourView.GetFocusedRowCellValue(grdWorkingHour_Col_Guid)];
            if (mEnvironment != null)
            {
              // The value is saved as zero-padded "HH:mm", so hour 8 and minute 5 become "08:05".
              // This is the same shape that the split above and the five-character check at load
              // expect.
              mEnvironment.WorkingHourStart = theHour.ToString("D2") + ":" + theMinute.ToString("D2");
              // The current user's name is passed to SaveChanges, as in every other save made by
              // this form.
              mEnvironment.SaveChanges(Globals.CurrentUserLogged.Username);
              DataUpdated = true;
            }
            // The grid cell is written only after the save. This view has no CellValueChanged
            // handler, so setting the cell does not trigger a second save.
            grdRoomWorkingHourView.SetFocusedRowCellValue(grdWorkingHour_Col_Start, theHour.ToString("D2") + ":" + theMinute.ToString("D2"));
          }
          // The dialog is closed and disposed after use, whether the user confirmed or cancelled.
          myTimeEdit.Close();
          myTimeEdit.Dispose();
          myTimeEdit = null;

        }
        else if (grdRoomWorkingHourView.FocusedColumn.FieldName == "End")
        {
          // End goes through the same steps as Start: the inline editor is cancelled, the dialog
          // opens with the current value, and on OK WorkingHourEnd is saved and the cell updated.
          e.Cancel = true;
          // For example, an End cell holding the load default "24:00" opens the dialog with hours
          // "24" and minutes "00".
          TimeEdit myTimeEdit = new TimeEdit(
            Convert.ToString(grdRoomWorkingHourView.GetFocusedRowCellValue(grdWorkingHour_Col_End)).Substring(0,
            grdRoomWorkingHourView.GetFocusedRowCellValue(grdWorkingHour_Col_End).ToString().IndexOf(':')),
          Convert.ToString(grdRoomWorkingHourView.GetFocusedRowCellValue(grdWorkingHour_Col_End)).Substring(
          grdRoomWorkingHourView.GetFocusedRowCellValue(grdWorkingHour_Col_End).ToString().IndexOf(':') + 1));
          myTimeEdit.SetMinMax(0, 0, 24, 45);
          if (myTimeEdit.ShowDialog() == DialogResult.OK)
          {
            int theHour = myTimeEdit.Hours;
            int theMinute = myTimeEdit.Minutes;
            BIGEnvironmentDB mEnvironment = (BIGEnvironmentDB)ObjectgrdRoomWorkingHour[grdRoomWorkingHourView.GetFocusedRowCellValue(grdWorkingHour_Col_Guid)];
            if (mEnvironment != null)
            {
              mEnvironment.WorkingHourEnd = theHour.ToString("D2") + ":" + theMinute.ToString("D2");
              mEnvironment.SaveChanges(Globals.CurrentUserLogged.Username);
              DataUpdated = true;
            }
            grdRoomWorkingHourView.SetFocusedRowCellValue(grdWorkingHour_Col_End, theHour.ToString("D2") + ":" + theMinute.ToString("D2"));
          }
          myTimeEdit.Close();
          myTimeEdit.Dispose();
          myTimeEdit = null;
        }

      }
      catch (Exception Ex)
      {
        Globals.BigLogger.Log(99, this.GetType().Name, "GrdRoomWorkingHourView_ShowingEditor", Ex.Message);
        if (Globals.DEBUG)
        {
          MessageBox.Show(Ex.Message);
        }
      }
    }

    /// <summary>
    /// This runs before the checkbox commits its value, so setting e.Cancel leaves the box
    /// unchanged. Only turning the option on is checked. Turning it off is always saved, without
    /// querying for suites.
    /// </summary>
    private void ckActive_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
    {
      try
      {
        // The room is found through the focused row of the working-hour grid, which is the row
        // whose checkbox is changing.
        BIGEnvironmentDB mEnvironment = (BIGEnvironmentDB)ObjectgrdRoomWorkingHour[grdRoomWorkingHourView.GetFocusedRowCellValue(grdWorkingHour_Col_Guid)];
        if (mEnvironment != null)
        {
          if (System.Convert.ToBoolean(e.NewValue))
          {
            List<int> mListEnvironmentRooms = new List<int>();
            // The check refuses a room that is a suite or that belongs to one. Because of the
            // short-circuit ||, the second query runs only when the first returns false. Both
            // queries fill the same list through ref, and only their boolean result is used here.
            if (Globals.BigQuery.GetRoomIDBySuiteID(mEnvironment.ID, out mListEnvironmentRooms) || Globals.BigQuery.GetSuiteIDByRoomID(mEnvironment.ID, out mListEnvironmentRooms))
            {
              // Is suite or whith suite
              MessageBox.Show(ml.ml_string(10269, "Le suite e gli ambienti contenuti non possono avere orario di prenotazione limitato!"));
              e.Cancel = true;
              // Returning here skips the save below, so a refused tick leaves the stored
              // WorkingHourEnabled value as it was.
              return;
            }
          }
          // This is reached when unticking, or when ticking a room that is neither a suite nor
          // part of one; the new value is saved at once and DataUpdated is set.
          mEnvironment.WorkingHourEnabled = System.Convert.ToBoolean(e.NewValue);
          mEnvironment.SaveChanges(Globals.CurrentUserLogged.Username);
          DataUpdated = true;
        }
      }
      catch (Exception Ex)
      {
        Globals.BigLogger.Log(99, this.GetType().Name, "ckActive_EditValueChanging", Ex.Message);
        if (Globals.DEBUG)
        {
          MessageBox.Show(Ex.Message);
        }
      }
    }


    /// <summary>
    /// Handles a click on a room's state icon. It re-reads the room, and if the room is locked and
    /// the user confirms, deletes the room's temporary reservations and their suite
    /// sub-reservations, clears both lock fields and switches the row to the Open icon. If the
    /// re-read room is not locked, nothing is asked and the row's icon stays as it was.
    /// </summary>
    private void grdRoomSettings_ImageComboState_Click(object sender, System.EventArgs e)
    {
      try
      {
        // Negative row handles are not data rows, so clicks on them are ignored.
        if (this.grdRoomSettingsView.FocusedRowHandle >= 0)
        {
          // The hashtable entry is used only for its ID; the full record is read again from the
          // database on the next line, so the lock test works on current data.
          BIGEnvironmentDB mEnvironment = (BIGEnvironmentDB)ObjectgrdRoomSettings[grdRoomSettingsView.GetFocusedRowCellValue(grdRoomSettings_Col_Guid)];
          // Rileggo il record aggiornato
          Globals.BigQuery.GetEnvironmentByID(mEnvironment.ID, out mEnvironment);
          // A room counts as locked when either the PC name or the username is non-empty. This is
          // the same rule the grid uses at load to pick the Blocked or Open icon.
          if (mEnvironment.TemporarilyLockedPCName != "" || mEnvironment.TemporarilyLockedUsername != "")
          {
            // La camera è bloccata
            if (MessageBox.Show(MultiLang.ml.ml_string(930, "Sei veramente sicuro di voler Sbloccare la Camera ") + mEnvironment.NRoom
              + MultiLang.ml.ml_string(931, " ??\r\nSbloccando la camera potrebbero avvenire anomalie nella gestione delle prenotazioni e l'eventuale prenotazione temporanea di questa stanza verrà eliminata..."), MultiLang.ml.ml_string(932, "Sblocco Camera"), MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
              // Sblocco la camera ed elimino l'eventuale prenotazione temporanea
              SqlConnection myConnection = new SqlConnection();
              // One connection is opened for the three SQL statements below, which run in sequence
              // on the same command object.
              myConnection.ConnectionString = Globals.BigQuery.ConnectionString;
              SqlCommand myCommand = new SqlCommand();
              myCommand.Connection = myConnection;
              myCommand.CommandType = System.Data.CommandType.Text;
              myConnection.Open();
              // Devo eliminare prima suite temporaneamente prenotate
              List<int> subReservations = new List<int>();
              // The UNION collects two kinds of ID before anything is deleted: the
              // sub-reservations that hang off this room's temporary reservations, and the
              // temporary reservations themselves. UNION also drops duplicate IDs. The list is
              // needed afterwards to remove the same reservations from the main form's memory.
              myCommand.CommandText = "SELECT ID FROM ENVIRONMENT_CUSTOMERS WHERE ID_SUITE_RESERVATION IN (SELECT ID FROM ENVIRONMENT_CUSTOMERS WHERE ID_ENVIRONMENT=" + mEnvironment.ID.ToString() + " AND STATE='" + EnumToString.ReservationStateAsString(BIG.Static.Enum.ReservationState.Temporary) + "') UNION SELECT ID FROM ENVIRONMENT_CUSTOMERS WHERE ID_ENVIRONMENT=" + mEnvironment.ID.ToString() + " AND STATE='" + EnumToString.ReservationStateAsString(BIG.Static.Enum.ReservationState.Temporary) + "';";
              // The reader has to be closed before the same connection can run the deletes that
              // follow.
              SqlDataReader myDataReader = myCommand.ExecuteReader();
              // When the query finds nothing, the ID list stays empty and the in-memory removal
              // loop further down does nothing.
              if (myDataReader.HasRows)
              {
                while (myDataReader.Read())
                {
                  subReservations.Add(Convert.ToInt32(myDataReader["ID"]));
                }
              }
              myDataReader.Close();

              // Child rows are deleted before their parent reservations because this subquery
              // finds them through the parents. If the parents were deleted first, the IN list
              // would come back empty and the suite sub-reservations would be left in the table.
              myCommand.CommandText = "DELETE FROM ENVIRONMENT_CUSTOMERS WHERE ID_SUITE_RESERVATION IN (SELECT ID FROM ENVIRONMENT_CUSTOMERS WHERE ID_ENVIRONMENT=" + mEnvironment.ID.ToString() + " AND STATE='" + EnumToString.ReservationStateAsString(BIG.Static.Enum.ReservationState.Temporary) + "');";
              myCommand.ExecuteNonQuery();
              // Poi elimino le prenotazioni temporanee
              myCommand.CommandText = "DELETE FROM ENVIRONMENT_CUSTOMERS WHERE ID_ENVIRONMENT=" + mEnvironment.ID.ToString() + " AND STATE='" + EnumToString.ReservationStateAsString(BIG.Static.Enum.ReservationState.Temporary) + "'";
              // This second delete removes the room's own temporary reservations; reservations of
              // this room in any other state are kept.
              myCommand.ExecuteNonQuery();
              // The connection is closed before the in-memory cleanup. The removals below work
              // only from the IDs collected earlier, not from the database.
              myConnection.Close();
              // Each collected ID, whether a suite sub-reservation or one of the room's own
              // temporary reservations, is also removed from the main form's in-memory
              // reservations.
              for (int i = 0; i < subReservations.Count; i++)
              {
                MainForm.WCSMainForm.RemoveTemporaryReservationByID(subReservations[i]);
              }
              // Aggiorno la camera
              mEnvironment.TemporarilyLockedUsername = string.Empty;
              mEnvironment.TemporarilyLockedPCName = string.Empty;
              // The room is saved as unlocked only after its temporary reservations have been
              // deleted.
              mEnvironment.SaveChanges(Globals.CurrentUserLogged.Username);
              // Aggiorno la riga operata
              for (int i = 0; i < mDataSet.Tables[Globals.NameDataSetRoomSettings].Rows.Count; i++)
              {
                // The grid row is found by its Guid, not by its position, so sorting the view does
                // not affect the match. Guids are unique per load, which is why the loop stops at
                // the first hit.
                if (mDataSet.Tables[Globals.NameDataSetRoomSettings].Rows[i]["Guid"].ToString() == grdRoomSettingsView.GetFocusedRowCellValue(grdRoomSettings_Col_Guid).ToString())
                {
                  // Trovata la riga
                  mDataSet.Tables[Globals.NameDataSetRoomSettings].Rows[i]["Unlock"] = 1;
                  break;
                }
              }
              // LayoutChanged forces the view to repaint the changed icon.
              grdRoomSettingsControl.MainView.LayoutChanged();
            }
          }
          // The re-read object is stored back under the row key even when the user answers No.
          // Later edits on this row then work on the freshest copy.
          ObjectgrdRoomSettings[grdRoomSettingsView.GetFocusedRowCellValue(grdRoomSettings_Col_Guid)] = mEnvironment;
        }
      }
      catch (Exception Ex)
      {
        Globals.BigLogger.Log(99, this.GetType().Name, "grdRoomSettings_BtnUnlock_ButtonClick", Ex.Message);
        if (Globals.DEBUG)
        {
          MessageBox.Show(Ex.Message);
        }
      }
    }

    /// <summary>
    /// Every change saves the whole environment right away. Room and Description are not editable,
    /// so only Beds and C1–C4 reach this handler. The target object is found through the focused
    /// row's Guid.
    /// </summary>
    private void grdRoomSettingsView_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
    {
      try
      {
        // If the Guid has no entry in the hashtable, mEnvironment is null and the first assignment
        // below throws; the catch then logs it and nothing is saved.
        BIGEnvironmentDB mEnvironment = (BIGEnvironmentDB)ObjectgrdRoomSettings[grdRoomSettingsView.GetFocusedRowCellValue(grdRoomSettings_Col_Guid)];
        // Columns are matched by comparing e.Column with the column objects set up in
        // LoadSettinggrdRoomSettings.
        if (e.Column == grdRoomSettings_Col_Beds)
        {
          // The bed count is stored on the environment as text.
          mEnvironment.NBeds = Convert.ToString(e.Value);
        }
        else if (e.Column == grdRoomSettings_Col_C1)
        {
          // Picking the empty first combo item gives an empty string, and Convert.ToString also
          // turns a null cell value into an empty string, so either case clears the
          // classification.
          mEnvironment.C1 = Convert.ToString(e.Value);
        }
        else if (e.Column == grdRoomSettings_Col_C2)
        {
          mEnvironment.C2 = Convert.ToString(e.Value);
        }
        else if (e.Column == grdRoomSettings_Col_C3)
        {
          mEnvironment.C3 = Convert.ToString(e.Value);
        }
        else if (e.Column == grdRoomSettings_Col_C4)
        {
          mEnvironment.C4 = Convert.ToString(e.Value);
        }
        mEnvironment.SaveChanges(Globals.CurrentUserLogged.Username);
        DataUpdated = true;
      }
      catch (Exception Ex)
      {
        Globals.BigLogger.Log(99, this.GetType().Name, "grdRoomSettingsView_CellValueChanged", Ex.Message);
        if (Globals.DEBUG)
        {
          MessageBox.Show(Ex.Message);
        }
      }
    }

    /// <summary>
    /// Subscribed in LoadSettingGridScenarioOnCheckout but has no body; scenario choices are saved
    /// by the combo's EditValueChanged handler instead.
    /// </summary>
    private void gridViewScenariOnCheckout_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
    {

    }

    /// <summary>
    /// The lists are read from the RoomPlannerColumns setting. Its shape is Root, then C1 to C4,
    /// each holding Column elements, which is the same shape btnEsc_Click writes. An empty setting
    /// leaves all four lists empty.
    /// </summary>
    private void Loadlst()
    {
      try
      {
        // The call gets the SETTINGS table, the NAME key RoomPlannerColumns and the VALUE column;
        // btnEsc_Click writes back through SetDatabaseParameter with the same table, key and
        // column.
        string mRoomPlannerColumns = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "RoomPlannerColumns", "VALUE", "", true);
        if (mRoomPlannerColumns != "")
        {

          // For example, a setting whose Root/C1 holds two Column elements with the texts A and B
          // adds A and then B to lstC1 and leaves the other three lists empty.
          XPathDocument mXMLDocument = new XPathDocument(new StringReader(mRoomPlannerColumns));
          XPathNavigator mXPathNavigator = mXMLDocument.CreateNavigator();
          XPathExpression mXPathExpression;
          mXPathExpression = mXPathNavigator.Compile("/Root/C1/Column");
          XPathNodeIterator mXMLiterator = mXPathNavigator.Select(mXPathExpression);
          while (mXMLiterator.MoveNext())
          {
            // The value is taken from the iterator's current Column node through the XML helper,
            // and items are added in document order, so each list keeps the order in which it was
            // saved.
            lstC1.Items.Add(XML.GetXMLValueByXMLQuery(mXMLiterator, "/Column", ""));
          }
          // C2, C3 and C4 repeat the same parse, compile and select steps, each with its own
          // document and path.
          XPathDocument mXMLDocume2 = new XPathDocument(new StringReader(mRoomPlannerColumns));
          XPathNavigator mXPathNavigator2 = mXMLDocume2.CreateNavigator();
          mXPathExpression = mXPathNavigator2.Compile("/Root/C2/Column");
          mXMLiterator = mXPathNavigator2.Select(mXPathExpression);
          while (mXMLiterator.MoveNext())
          {
            lstC2.Items.Add(XML.GetXMLValueByXMLQuery(mXMLiterator, "/Column", ""));
          }
          XPathDocument mXMLDocume3 = new XPathDocument(new StringReader(mRoomPlannerColumns));
          XPathNavigator mXPathNavigator3 = mXMLDocume3.CreateNavigator();
          mXPathExpression = mXPathNavigator3.Compile("/Root/C3/Column");
          mXMLiterator = mXPathNavigator3.Select(mXPathExpression);
          while (mXMLiterator.MoveNext())
          {
            lstC3.Items.Add(XML.GetXMLValueByXMLQuery(mXMLiterator, "/Column", ""));
          }
          XPathDocument mXMLDocume4 = new XPathDocument(new StringReader(mRoomPlannerColumns));
          XPathNavigator mXPathNavigator4 = mXMLDocume4.CreateNavigator();
          mXPathExpression = mXPathNavigator4.Compile("/Root/C4/Column");
          mXMLiterator = mXPathNavigator4.Select(mXPathExpression);
          while (mXMLiterator.MoveNext())
          {
            lstC4.Items.Add(XML.GetXMLValueByXMLQuery(mXMLiterator, "/Column", ""));
          }
        }
      }


      catch (Exception Ex)
      {
        // A malformed setting throws when the first XPathDocument parses it, before any item is
        // added, so all four lists stay empty and the error is logged here.
        Globals.BigLogger.Log(99, this.GetType().Name, "Loadlst", Ex.Message);
        if (Globals.DEBUG)
        {
          MessageBox.Show(Ex.Message);
        }
      }
    }

    /// <summary>
    /// The four lists are saved to the database only here, on exit. Because Close comes after the
    /// save, a failure while writing keeps the form open.
    /// </summary>
    private void btnEsc_Click(object sender, EventArgs e)
    {
      try
      {
        XmlTextWriter myXmlTextWriter;
        // The XML is written into a StringWriter, so the declaration written by WriteStartDocument
        // names UTF-16. Loadlst reads it back through a StringReader, so no bytes are decoded and
        // the declared encoding does not matter.
        System.IO.TextWriter myTextWriter = new System.IO.StringWriter();
        myXmlTextWriter = new XmlTextWriter(myTextWriter);
        myXmlTextWriter.WriteStartDocument();
        // Formatting is set before the first element is written, so the elements come out
        // indented.
        myXmlTextWriter.Formatting = Formatting.Indented;
        myXmlTextWriter.WriteStartElement("Root");
        myXmlTextWriter.WriteStartElement("C1");
        // Each list item becomes a Column element holding its ToString text; an empty list
        // produces an empty C1 element, which Loadlst reads back as no items.
        for (int i = 0; i < lstC1.Items.Count; i++)
        {
          myXmlTextWriter.WriteElementString("Column", lstC1.Items[i].ToString());
        }
        myXmlTextWriter.WriteEndElement();
        myXmlTextWriter.WriteStartElement("C2");
        for (int i = 0; i < lstC2.Items.Count; i++)
        {
          myXmlTextWriter.WriteElementString("Column", lstC2.Items[i].ToString());
        }
        myXmlTextWriter.WriteEndElement();
        myXmlTextWriter.WriteStartElement("C3");
        for (int i = 0; i < lstC3.Items.Count; i++)
        {
          myXmlTextWriter.WriteElementString("Column", lstC3.Items[i].ToString());
        }
        myXmlTextWriter.WriteEndElement();
        myXmlTextWriter.WriteStartElement("C4");
        for (int i = 0; i < lstC4.Items.Count; i++)
        {
          myXmlTextWriter.WriteElementString("Column", lstC4.Items[i].ToString());
        }
        myXmlTextWriter.WriteEndElement();
        // This second WriteEndElement closes Root, after C4 was closed on the line above.
        myXmlTextWriter.WriteEndElement();
        // Flushing and closing finish the document before the StringWriter's text is read for the
        // save below.
        myXmlTextWriter.Flush();
        myXmlTextWriter.Close();
        // The whole setting is replaced with the current lists, so additions and deletions made on
        // the values tab take effect together.
        BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "RoomPlannerColumns", "VALUE", myTextWriter.ToString());
        this.Close();
      }
      catch (Exception Ex)
      {
        Globals.BigLogger.Log(99, this.GetType().Name, "btnEsc_Click", Ex.Message);
        if (Globals.DEBUG)
        {
          MessageBox.Show(Ex.Message);
        }
      }
    }

    /// <summary>
    /// Prompts for a new C1 value and appends it to lstC1 only; nothing reaches the database until
    /// Exit writes the lists.
    /// </summary>
    private void btnAddC1_Click(object sender, EventArgs e)
    {
      try
      {
        InputBox myInputBox = new InputBox(MultiLang.ml.ml_string(935, "Nuovo Valore C1"), MultiLang.ml.ml_string(936, "Inserisci il nuovo valore da aggiungere alla lista"));
        // ShowDialog blocks until the input box closes; its dialog result is not used, and the
        // Confirmation flag decides whether the value is added.
        myInputBox.ShowDialog();
        // The value is used only if the dialog was confirmed. The dialog is disposed either way.
        if (myInputBox.Confirmation)
        {
          // The value is added exactly as entered. There is no check for duplicates here.
          lstC1.Items.Add(myInputBox.Value);
        }
        myInputBox.Close();
        myInputBox.Dispose();
        myInputBox = null;
      }
      catch (Exception Ex)
      {
        Globals.BigLogger.Log(99, this.GetType().Name, "btnAddC1_Click", Ex.Message);
        if (Globals.DEBUG)
        {
          MessageBox.Show(Ex.Message);
        }
      }
    }

    /// <summary>
    /// Clears the selected C1 value from every room that holds it, then removes it from the list;
    /// the changed list is stored on Exit.
    /// </summary>
    private void btnDeleteC1_Click(object sender, EventArgs e)
    {
      try
      {
        // With nothing selected, SelectedIndex is -1 and the click does nothing.
        if (lstC1.SelectedIndex > -1)
        {
          // Only the database is changed here. The room grid keeps the values it loaded when the
          // form opened.
          SqlConnection myConnection = new SqlConnection();
          myConnection.ConnectionString = Globals.BigQuery.ConnectionString;

          SqlCommand myCommand = new SqlCommand();
          myCommand.Connection = myConnection;
          myCommand.CommandType = System.Data.CommandType.Text;

          myConnection.Open();
          // Rooms using the deleted value get an empty string. The value is passed as a parameter,
          // so any text is compared literally.
          myCommand.CommandText = "UPDATE ENVIRONMENT SET C1='' WHERE C1=@Value";
          myCommand.Parameters.AddWithValue("@Value", lstC1.Items[lstC1.SelectedIndex].ToString());
          // The number of updated rooms is not checked; a value that no room uses simply updates
          // no rows, and the item is still removed.
          myCommand.ExecuteNonQuery();
          myConnection.Close();
          // The item is removed from the list only after the update has run. If the update throws,
          // the item stays listed.
          lstC1.Items.RemoveAt(lstC1.SelectedIndex);
        }
      }
      catch (Exception Ex)
      {
        Globals.BigLogger.Log(99, this.GetType().Name, "btnDeleteC1_Click", Ex.Message);
        if (Globals.DEBUG)
        {
          MessageBox.Show(Ex.Message);
        }
      }
    }

    private void btnAddC2_Click(object sender, EventArgs e)
    {
      try
      {
        InputBox myInputBox = new InputBox(MultiLang.ml.ml_string(937, "Nuovo Valore C2"), MultiLang.ml.ml_string(936, "Inserisci il nuovo valore da aggiungere alla lista"));
        // The same rule applies as for C1: the value is added only on confirmation, and the dialog
        // is disposed afterwards.
        myInputBox.ShowDialog();
        if (myInputBox.Confirmation)
        {
          lstC2.Items.Add(myInputBox.Value);
        }
        myInputBox.Close();
        myInputBox.Dispose();
        myInputBox = null;
      }
      catch (Exception Ex)
      {
        Globals.BigLogger.Log(99, this.GetType().Name, "btnAddC2_Click", Ex.Message);
        if (Globals.DEBUG)
        {
          MessageBox.Show(Ex.Message);
        }
      }
    }

    private void btnDeleteC2_Click(object sender, EventArgs e)
    {
      try
      {
        // The same rule applies as for C1: rooms are cleared in the database first, then the item
        // is removed from the list.
        if (lstC2.SelectedIndex > -1)
        {
          SqlConnection myConnection = new SqlConnection();
          myConnection.ConnectionString = Globals.BigQuery.ConnectionString;

          SqlCommand myCommand = new SqlCommand();
          myCommand.Connection = myConnection;
          myCommand.CommandType = System.Data.CommandType.Text;

          myConnection.Open();
          myCommand.CommandText = "UPDATE ENVIRONMENT SET C2='' WHERE C2=@Value";
          myCommand.Parameters.AddWithValue("@Value", lstC2.Items[lstC2.SelectedIndex].ToString());
          myCommand.ExecuteNonQuery();
          myConnection.Close();
          lstC2.Items.RemoveAt(lstC2.SelectedIndex);
        }
      }
      catch (Exception Ex)
      {
        Globals.BigLogger.Log(99, this.GetType().Name, "btnDeleteC2_Click", Ex.Message);
        if (Globals.DEBUG)
        {
          MessageBox.Show(Ex.Message);
        }
      }
    }

    /// <summary>
    /// C3 follows the same confirm-then-add steps as C1, and the new value likewise stays in the
    /// list until Exit saves it.
    /// </summary>
    private void btnAddC3_Click(object sender, EventArgs e)
    {
      try
      {
        InputBox myInputBox = new InputBox(MultiLang.ml.ml_string(938, "Nuovo Valore C3"), MultiLang.ml.ml_string(936, "Inserisci il nuovo valore da aggiungere alla lista"));
        myInputBox.ShowDialog();
        if (myInputBox.Confirmation)
        {
          lstC3.Items.Add(myInputBox.Value);
        }
        myInputBox.Close();
        myInputBox.Dispose();
        myInputBox = null;
      }
      catch (Exception Ex)
      {
        Globals.BigLogger.Log(99, this.GetType().Name, "btnAddC3_Click", Ex.Message);
        if (Globals.DEBUG)
        {
          MessageBox.Show(Ex.Message);
        }
      }
    }

    /// <summary>
    /// C4 follows the same confirm-then-add steps as C1, with the input box titled for C4.
    /// </summary>
    private void btnAddC4_Click(object sender, EventArgs e)
    {
      try
      {
        InputBox myInputBox = new InputBox(MultiLang.ml.ml_string(939, "Nuovo Valore C4"), MultiLang.ml.ml_string(936, "Inserisci il nuovo valore da aggiungere alla lista"));
        myInputBox.ShowDialog();
        if (myInputBox.Confirmation)
        {
          lstC4.Items.Add(myInputBox.Value);
        }
        myInputBox.Close();
        myInputBox.Dispose();
        myInputBox = null;
      }
      catch (Exception Ex)
      {
        Globals.BigLogger.Log(99, this.GetType().Name, "btnAddC4_Click", Ex.Message);
        if (Globals.DEBUG)
        {
          MessageBox.Show(Ex.Message);
        }
      }
    }

    /// <summary>
    /// Follows the same order as for C1: rooms holding the selected value are cleared in
    /// ENVIRONMENT first, and the list item is removed afterwards.
    /// </summary>
    private void btnDeleteC3_Click(object sender, EventArgs e)
    {
      try
      {
        if (lstC3.SelectedIndex > -1)
        {
          SqlConnection myConnection = new SqlConnection();
          myConnection.ConnectionString = Globals.BigQuery.ConnectionString;

          SqlCommand myCommand = new SqlCommand();
          myCommand.Connection = myConnection;
          myCommand.CommandType = System.Data.CommandType.Text;

          myConnection.Open();
          // Only the C3 column is cleared; if the same text also appears as a C1, C2 or C4 value
          // on some room, those columns are left as they are.
          myCommand.CommandText = "UPDATE ENVIRONMENT SET C3='' WHERE C3=@Value";
          myCommand.Parameters.AddWithValue("@Value", lstC3.Items[lstC3.SelectedIndex].ToString());
          myCommand.ExecuteNonQuery();
          myConnection.Close();
          lstC3.Items.RemoveAt(lstC3.SelectedIndex);
        }
      }
      catch (Exception Ex)
      {
        Globals.BigLogger.Log(99, this.GetType().Name, "btnDeleteC3_Click", Ex.Message);
        if (Globals.DEBUG)
        {
          MessageBox.Show(Ex.Message);
        }
      }
    }

    /// <summary>
    /// Follows the same order as for C1, working on the C4 column and lstC4.
    /// </summary>
    private void btnDeleteC4_Click(object sender, EventArgs e)
    {
      try
      {
        if (lstC4.SelectedIndex > -1)
        {
          SqlConnection myConnection = new SqlConnection();
          myConnection.ConnectionString = Globals.BigQuery.ConnectionString;

          SqlCommand myCommand = new SqlCommand();
          myCommand.Connection = myConnection;
          myCommand.CommandType = System.Data.CommandType.Text;

          myConnection.Open();
          myCommand.CommandText = "UPDATE ENVIRONMENT SET C4='' WHERE C4=@Value";
          myCommand.Parameters.AddWithValue("@Value", lstC4.Items[lstC4.SelectedIndex].ToString());
          myCommand.ExecuteNonQuery();
          myConnection.Close();
          lstC4.Items.RemoveAt(lstC4.SelectedIndex);
        }
      }
      catch (Exception Ex)
      {
        Globals.BigLogger.Log(99, this.GetType().Name, "btnDeleteC4_Click", Ex.Message);
        if (Globals.DEBUG)
        {
          MessageBox.Show(Ex.Message);
        }
      }
    }

    /// <summary>
    /// Reads all rooms and suites, empties the three tables, and adds one row per environment to
    /// the room table plus one row per plain room to each of the other two tables, keying every row
    /// by a fresh Guid.
    /// </summary>
    private void LoadgrdRoomSettings()
    {
      // If the query leaves this null, the Count in the loop throws after the tables have been
      // emptied, so the grids show no rows and the catch logs the error.
      List<BIGEnvironmentDB> pEnvironments = null;
      try
      {
        // Carico le camere sul DB
        Globals.BigQuery.GetEnvironmentsByWhereClause("TYPE_ENVIRONMENT=" + ((int)BIG.Static.Enum.EnvironmentType.Room).ToString() + " OR TYPE_ENVIRONMENT=" + ((int)BIG.Static.Enum.EnvironmentType.Suite).ToString(), out pEnvironments);

        // Carico la griglia
        int i = 0;
        // All three tables are emptied before refilling, so calling the method again does not
        // duplicate rows.
        mDataSet.Tables[Globals.NameDataSetRoomSettings].Rows.Clear();
        mDataSet.Tables[Globals.NameDataSetRoomScenarioCheckout].Rows.Clear();
        mDataSet.Tables[Globals.NameDataSetRoomWorkingHour].Rows.Clear();
        ObjectgrdRoomSettings.Clear();
        // i is declared before the loop and starts at 0; each environment adds one row to the room
        // settings table, and plain rooms also add one row to the checkout and working-hour
        // tables.
        for (; i < pEnvironments.Count; i++)
        {
          DataRow myDataRowRoomSettings = mDataSet.Tables[Globals.NameDataSetRoomSettings].NewRow();
          myDataRowRoomSettings["Room"] = pEnvironments[i].NRoom;
          myDataRowRoomSettings["Description"] = pEnvironments[i].EnvironmentDescription;
          myDataRowRoomSettings["Beds"] = pEnvironments[i].NBeds;
          // A room value is shown only if it is still in the matching list. Otherwise the cell
          // stays empty, so a room whose classification was removed from the list shows blank.
          // This is why Loadlst must run before this method.
          if (lstC1.Items.Contains(pEnvironments[i].C1)) myDataRowRoomSettings["C1"] = pEnvironments[i].C1;
          // For example, a room whose stored C2 is no longer in lstC2 gets a blank C2 cell, while
          // its stored value stays in the database until that cell is edited.
          if (lstC2.Items.Contains(pEnvironments[i].C2)) myDataRowRoomSettings["C2"] = pEnvironments[i].C2;
          if (lstC3.Items.Contains(pEnvironments[i].C3)) myDataRowRoomSettings["C3"] = pEnvironments[i].C3;
          // DataTable column lookup falls back to a case-insensitive match when no column has
          // exactly this name, so "c4" resolves to the "C4" column added in the Load handler.
          if (lstC4.Items.Contains(pEnvironments[i].C4)) myDataRowRoomSettings["c4"] = pEnvironments[i].C4;
          if (pEnvironments[i].TemporarilyLockedPCName != "" || pEnvironments[i].TemporarilyLockedUsername != "")
          {
            myDataRowRoomSettings["Unlock"] = 0;
          }
          else
          {
            myDataRowRoomSettings["Unlock"] = 1;
          }
          // Each row gets a new Guid that is used only as the key into the hashtable of
          // environment objects. The keys change on every load, so they must not be kept across
          // reloads.
          myDataRowRoomSettings["Guid"] = Guid.NewGuid().ToString("D");
          // The key is the string stored in the Guid cell, and Hashtable compares strings by
          // content, so the string read back from the focused row's cell finds this entry.
          ObjectgrdRoomSettings.Add(myDataRowRoomSettings["Guid"], pEnvironments[i]);
          mDataSet.Tables[Globals.NameDataSetRoomSettings].Rows.Add(myDataRowRoomSettings);

          // Only plain rooms get rows in the checkout-scenario and working-hour grids. Suites
          // appear only in the room settings grid.
          if (pEnvironments[i].TypeEnvironment == BIG.Static.Enum.EnvironmentType.Room)
          {
            // Add scenario

            DataRow myDataRowRoomCheckout = mDataSet.Tables[Globals.NameDataSetRoomScenarioCheckout].NewRow();
            myDataRowRoomCheckout["Room"] = pEnvironments[i].NRoom;
            myDataRowRoomCheckout["Description"] = pEnvironments[i].EnvironmentDescription;
            // Only a positive scenario ID counts as assigned. Zero or negative is shown as
            // "Nessuno" and stored in the row as -1.
            if (pEnvironments[i].IDScenarioOnCheckout > 0)
            {
              myDataRowRoomCheckout["IDScenarioOnCheckout"] = pEnvironments[i].IDScenarioOnCheckout;
              // The scenario name is read per room with a separate query, using the stored ID.
              myDataRowRoomCheckout["ScenarioName"] = Globals.BigQuery.GetScalarRequestValue("SELECT NAME FROM SCENARIOS WHERE ID=" + pEnvironments[i].IDScenarioOnCheckout.ToString());
            }
            else
            {
              myDataRowRoomCheckout["IDScenarioOnCheckout"] = -1;
              myDataRowRoomCheckout["ScenarioName"] = MultiLang.ml.ml_string(723, "Nessuno");
            }
            myDataRowRoomCheckout["Guid"] = Guid.NewGuid().ToString("D");
            // Each row's Guid is the key used by the scenario combo handler to find this
            // environment.
            ObjectgrdRoomScenarioCheckout.Add(myDataRowRoomCheckout["Guid"], pEnvironments[i]);
            mDataSet.Tables[Globals.NameDataSetRoomScenarioCheckout].Rows.Add(myDataRowRoomCheckout);

            DataRow myDataRowWorkingHour = mDataSet.Tables[Globals.NameDataSetRoomWorkingHour].NewRow();
            myDataRowWorkingHour["Room"] = pEnvironments[i].NRoom;
            myDataRowWorkingHour["Description"] = pEnvironments[i].EnvironmentDescription;
            // The environment's flag goes into the bool-typed Enabled column, which the checkbox
            // shows as ticked or not.
            myDataRowWorkingHour["Enabled"] = pEnvironments[i].WorkingHourEnabled;
            // Any stored start shorter than five characters falls back to "00:00". For example,
            // "8:00" has length 4 and is replaced. This changes the environment object held in
            // memory but does not save it here. It also ensures the cell contains the ':' that the
            // time editor splits on.
            if (pEnvironments[i].WorkingHourStart.Length < 5) pEnvironments[i].WorkingHourStart = "00:00";
            myDataRowWorkingHour["Start"] = pEnvironments[i].WorkingHourStart;
            // A short or empty end time falls back to "24:00" under the same five-character rule
            // as the start.
            if (pEnvironments[i].WorkingHourEnd.Length < 5) pEnvironments[i].WorkingHourEnd = "24:00";
            // A five-character end such as "18:30" is kept as is; longer text is kept too, since
            // only values shorter than five characters are replaced.
            myDataRowWorkingHour["End"] = pEnvironments[i].WorkingHourEnd;
            myDataRowWorkingHour["Guid"] = Guid.NewGuid().ToString("D");
            // Each row's Guid is the key used by the hour editors and the checkbox handler.
            ObjectgrdRoomWorkingHour.Add(myDataRowWorkingHour["Guid"], pEnvironments[i]);
            mDataSet.Tables[Globals.NameDataSetRoomWorkingHour].Rows.Add(myDataRowWorkingHour);

          }
        }
      }
      catch (Exception Ex)
      {
        Globals.BigLogger.Log(99, this.GetType().Name, "LoadgrdRoomSettings", Ex.Message);
        if (Globals.DEBUG)
        {
          MessageBox.Show(Ex.Message);
        }
      }
    }

    /// <summary>
    /// The room grid's combos are rebuilt from the current lists, each starting with an empty item
    /// so a classification can be cleared. Edits on the values tab show up only after this runs.
    /// </summary>
    private void Loadcbogrd()
    {
      try
      {
        // Clearing first means repeated visits to the room tab rebuild the combo instead of
        // appending the same values again.
        grdRoomSettings_cboC1.Items.Clear();
        grdRoomSettings_cboC1.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(""));
        for (int i = 0; i < lstC1.Items.Count; i++)
        {
          // Items are built from each list entry's ToString text in list order and carry no image.
          grdRoomSettings_cboC1.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(lstC1.Items[i].ToString()));
        }
        // C2 to C4 repeat the same clear, empty-item and copy steps, each with its own combo and
        // list.
        grdRoomSettings_cboC2.Items.Clear();
        grdRoomSettings_cboC2.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(""));
        for (int i = 0; i < lstC2.Items.Count; i++)
        {
          grdRoomSettings_cboC2.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(lstC2.Items[i].ToString()));
        }
        grdRoomSettings_cboC3.Items.Clear();
        grdRoomSettings_cboC3.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(""));
        for (int i = 0; i < lstC3.Items.Count; i++)
        {
          grdRoomSettings_cboC3.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(lstC3.Items[i].ToString()));
        }
        grdRoomSettings_cboC4.Items.Clear();
        grdRoomSettings_cboC4.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(""));
        for (int i = 0; i < lstC4.Items.Count; i++)
        {
          grdRoomSettings_cboC4.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(lstC4.Items[i].ToString()));
        }
      }
      catch (Exception Ex)
      {
        Globals.BigLogger.Log(99, this.GetType().Name, "Loadcbogrd", Ex.Message);
        if (Globals.DEBUG)
        {
          MessageBox.Show(Ex.Message);
        }
      }
    }

    /// <summary>
    /// Runs on every tab switch, through the subscription made in InitializeComponent.
    /// </summary>
    private void tbRoomSettings_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
    {
      try
      {
        // The combos are refreshed only when the room settings tab is shown, because that is where
        // they are used.
        if (tbRoomSettings.SelectedTabPage == tpRoomSetting)
        {
          // Because the values tab is selected when the form opens, the classification combos stay
          // empty until the user opens the room settings tab at least once, and they pick up any
          // list edits made in between.
          Loadcbogrd();
        }
      }
      catch (Exception Ex)
      {
        Globals.BigLogger.Log(99, this.GetType().Name, "tbRoomSettings_SelectedPageChanged", Ex.Message);
        if (Globals.DEBUG)
        {
          MessageBox.Show(Ex.Message);
        }
      }
    }

    /// <summary>
    /// This re-reads every caption in the current language. It is invoked through the
    /// LanguageChanged subscription.
    /// </summary>
    protected virtual void ml_UpdateControls()
    {
      // Called by MLRuntime whenever the language changes; each text is looked up with its
      // fallback default, and the four add buttons share one key, as do the four delete buttons.
      btnAddC1.Text = ml.ml_string(207, "Aggiungi");
      btnAddC2.Text = ml.ml_string(207, "Aggiungi");
      btnAddC3.Text = ml.ml_string(207, "Aggiungi");
      btnAddC4.Text = ml.ml_string(207, "Aggiungi");
      btnDeleteC1.Text = ml.ml_string(57, "Elimina");
      btnDeleteC2.Text = ml.ml_string(57, "Elimina");
      btnDeleteC3.Text = ml.ml_string(57, "Elimina");
      btnDeleteC4.Text = ml.ml_string(57, "Elimina");
      btnEsc.Text = ml.ml_string(37, "Esci");
      label1.Text = ml.ml_string(82, "C1");
      label2.Text = ml.ml_string(81, "C2");
      label3.Text = ml.ml_string(80, "C3");
      label4.Text = ml.ml_string(79, "C4");
      this.Text = ml.ml_string(509, "Configurazione Settaggi Camere");
      tabScenarioCheckout.Text = ml.ml_string(1499, "Scenari al checkout");
      tpRoomSetting.Text = ml.ml_string(508, "Caratteristiche Camere");
      tpValueSetting.Text = ml.ml_string(507, "Valori di Scelta");
    }

    //it removes from MLRuntime.LanguageChanged the event attached in the constructor
    public void RoomSettings_Disposed(object sender, System.EventArgs e)
    {
      // Removing works with a new delegate because delegates compare equal when they have the same
      // target and method.
      MLRuntime.MLRuntime.LanguageChanged -= new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
    }

    //Impostiamo l'altezza delle righe della grid
    private void grdRoomSettingsView_CalcRowHeight(object sender, RowHeightEventArgs e)
    {
      // Group rows keep their default height. Data rows are fixed at 30 to match RowHeight.
      if ((sender as GridView).IsGroupRow(e.RowHandle)) return;
      e.RowHeight = 30;
    }


    private void gridViewScenariOnCheckout_CalcRowHeight(object sender, RowHeightEventArgs e)
    {
      // The same rule applies as for the room grid: group rows are left alone.
      if ((sender as GridView).IsGroupRow(e.RowHandle)) return;
      e.RowHeight = 30;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Disposing the container releases the image collection, which InitializeComponent created
      // with it.
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      // The base call disposes the child controls and raises Disposed, which runs
      // RoomSettings_Disposed and removes the language-change subscription.
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RoomSettings));
      this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
      this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
      this.clientPanel = new DevExpress.XtraEditors.PanelControl();
      this.tbRoomSettings = new DevExpress.XtraTab.XtraTabControl();
      this.tpValueSetting = new DevExpress.XtraTab.XtraTabPage();
      this.btnDeleteC4 = new DevExpress.XtraEditors.SimpleButton();
      this.btnAddC4 = new DevExpress.XtraEditors.SimpleButton();
      this.btnDeleteC3 = new DevExpress.XtraEditors.SimpleButton();
      this.btnAddC3 = new DevExpress.XtraEditors.SimpleButton();
      this.btnDeleteC2 = new DevExpress.XtraEditors.SimpleButton();
      this.btnAddC2 = new DevExpress.XtraEditors.SimpleButton();
      this.btnDeleteC1 = new DevExpress.XtraEditors.SimpleButton();
      this.btnAddC1 = new DevExpress.XtraEditors.SimpleButton();
      this.label4 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.lstC4 = new DevExpress.XtraEditors.ListBoxControl();
      this.lstC2 = new DevExpress.XtraEditors.ListBoxControl();
      this.lstC3 = new DevExpress.XtraEditors.ListBoxControl();
      this.lstC1 = new DevExpress.XtraEditors.ListBoxControl();
      this.tpRoomSetting = new DevExpress.XtraTab.XtraTabPage();
      this.grdRoomSettingsControl = new DevExpress.XtraGrid.GridControl();
      this.grdRoomSettingsView = new DevExpress.XtraGrid.Views.Grid.GridView();
      this.tabScenarioCheckout = new DevExpress.XtraTab.XtraTabPage();
      this.gridControlScenariOnCheckout = new DevExpress.XtraGrid.GridControl();
      this.gridViewScenariOnCheckout = new DevExpress.XtraGrid.Views.Grid.GridView();
      this.tabWorkingHours = new DevExpress.XtraTab.XtraTabPage();
      this.grdRoomWorkingHour = new DevExpress.XtraGrid.GridControl();
      this.grdRoomWorkingHourView = new DevExpress.XtraGrid.Views.Grid.GridView();
      this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
      this.btnEsc = new DevExpress.XtraEditors.SimpleButton();
      this.RoomImagesCollection = new DevExpress.Utils.ImageCollection(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
      this.clientPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.tbRoomSettings)).BeginInit();
      this.tbRoomSettings.SuspendLayout();
      this.tpValueSetting.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.lstC4)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lstC2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lstC3)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lstC1)).BeginInit();
      this.tpRoomSetting.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.grdRoomSettingsControl)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.grdRoomSettingsView)).BeginInit();
      this.tabScenarioCheckout.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.gridControlScenariOnCheckout)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridViewScenariOnCheckout)).BeginInit();
      this.tabWorkingHours.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.grdRoomWorkingHour)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.grdRoomWorkingHourView)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
      this.panelControl1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.RoomImagesCollection)).BeginInit();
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
      this.clientPanel.Controls.Add(this.tbRoomSettings);
      this.clientPanel.Controls.Add(this.panelControl1);
      resources.ApplyResources(this.clientPanel, "clientPanel");
      this.clientPanel.Name = "clientPanel";
      // 
      // tbRoomSettings
      // 
      this.tbRoomSettings.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("tbRoomSettings.Appearance.Font")));
      this.tbRoomSettings.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
      this.tbRoomSettings.Appearance.Options.UseFont = true;
      this.tbRoomSettings.Appearance.Options.UseForeColor = true;
      this.tbRoomSettings.AppearancePage.Header.Font = ((System.Drawing.Font)(resources.GetObject("tbRoomSettings.AppearancePage.Header.Font")));
      this.tbRoomSettings.AppearancePage.Header.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
      this.tbRoomSettings.AppearancePage.Header.Options.UseFont = true;
      this.tbRoomSettings.AppearancePage.Header.Options.UseForeColor = true;
      this.tbRoomSettings.AppearancePage.HeaderActive.Font = ((System.Drawing.Font)(resources.GetObject("tbRoomSettings.AppearancePage.HeaderActive.Font")));
      this.tbRoomSettings.AppearancePage.HeaderActive.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
      this.tbRoomSettings.AppearancePage.HeaderActive.Options.UseFont = true;
      this.tbRoomSettings.AppearancePage.HeaderActive.Options.UseForeColor = true;
      this.tbRoomSettings.AppearancePage.HeaderDisabled.Font = ((System.Drawing.Font)(resources.GetObject("tbRoomSettings.AppearancePage.HeaderDisabled.Font")));
      this.tbRoomSettings.AppearancePage.HeaderDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
      this.tbRoomSettings.AppearancePage.HeaderDisabled.Options.UseFont = true;
      this.tbRoomSettings.AppearancePage.HeaderDisabled.Options.UseForeColor = true;
      this.tbRoomSettings.AppearancePage.HeaderHotTracked.Font = ((System.Drawing.Font)(resources.GetObject("tbRoomSettings.AppearancePage.HeaderHotTracked.Font")));
      this.tbRoomSettings.AppearancePage.HeaderHotTracked.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
      this.tbRoomSettings.AppearancePage.HeaderHotTracked.Options.UseFont = true;
      this.tbRoomSettings.AppearancePage.HeaderHotTracked.Options.UseForeColor = true;
      resources.ApplyResources(this.tbRoomSettings, "tbRoomSettings");
      this.tbRoomSettings.Name = "tbRoomSettings";
      this.tbRoomSettings.SelectedTabPage = this.tpValueSetting;
      this.tbRoomSettings.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tpValueSetting,
            this.tpRoomSetting,
            this.tabScenarioCheckout,
            this.tabWorkingHours});
      this.tbRoomSettings.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.tbRoomSettings_SelectedPageChanged);
      // 
      // tpValueSetting
      // 
      this.tpValueSetting.Controls.Add(this.btnDeleteC4);
      this.tpValueSetting.Controls.Add(this.btnAddC4);
      this.tpValueSetting.Controls.Add(this.btnDeleteC3);
      this.tpValueSetting.Controls.Add(this.btnAddC3);
      this.tpValueSetting.Controls.Add(this.btnDeleteC2);
      this.tpValueSetting.Controls.Add(this.btnAddC2);
      this.tpValueSetting.Controls.Add(this.btnDeleteC1);
      this.tpValueSetting.Controls.Add(this.btnAddC1);
      this.tpValueSetting.Controls.Add(this.label4);
      this.tpValueSetting.Controls.Add(this.label3);
      this.tpValueSetting.Controls.Add(this.label2);
      this.tpValueSetting.Controls.Add(this.label1);
      this.tpValueSetting.Controls.Add(this.lstC4);
      this.tpValueSetting.Controls.Add(this.lstC2);
      this.tpValueSetting.Controls.Add(this.lstC3);
      this.tpValueSetting.Controls.Add(this.lstC1);
      this.tpValueSetting.Name = "tpValueSetting";
      resources.ApplyResources(this.tpValueSetting, "tpValueSetting");
      // 
      // btnDeleteC4
      // 
      this.btnDeleteC4.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDeleteC4.Appearance.Font")));
      this.btnDeleteC4.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
      this.btnDeleteC4.Appearance.Options.UseFont = true;
      this.btnDeleteC4.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.btnDeleteC4, "btnDeleteC4");
      this.btnDeleteC4.Name = "btnDeleteC4";
      this.btnDeleteC4.Click += new System.EventHandler(this.btnDeleteC4_Click);
      // 
      // btnAddC4
      // 
      this.btnAddC4.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnAddC4.Appearance.Font")));
      this.btnAddC4.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
      this.btnAddC4.Appearance.Options.UseFont = true;
      this.btnAddC4.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.btnAddC4, "btnAddC4");
      this.btnAddC4.Name = "btnAddC4";
      this.btnAddC4.Click += new System.EventHandler(this.btnAddC4_Click);
      // 
      // btnDeleteC3
      // 
      this.btnDeleteC3.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDeleteC3.Appearance.Font")));
      this.btnDeleteC3.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
      this.btnDeleteC3.Appearance.Options.UseFont = true;
      this.btnDeleteC3.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.btnDeleteC3, "btnDeleteC3");
      this.btnDeleteC3.Name = "btnDeleteC3";
      this.btnDeleteC3.Click += new System.EventHandler(this.btnDeleteC3_Click);
      // 
      // btnAddC3
      // 
      this.btnAddC3.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnAddC3.Appearance.Font")));
      this.btnAddC3.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
      this.btnAddC3.Appearance.Options.UseFont = true;
      this.btnAddC3.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.btnAddC3, "btnAddC3");
      this.btnAddC3.Name = "btnAddC3";
      this.btnAddC3.Click += new System.EventHandler(this.btnAddC3_Click);
      // 
      // btnDeleteC2
      // 
      this.btnDeleteC2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDeleteC2.Appearance.Font")));
      this.btnDeleteC2.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
      this.btnDeleteC2.Appearance.Options.UseFont = true;
      this.btnDeleteC2.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.btnDeleteC2, "btnDeleteC2");
      this.btnDeleteC2.Name = "btnDeleteC2";
      this.btnDeleteC2.Click += new System.EventHandler(this.btnDeleteC2_Click);
      // 
      // btnAddC2
      // 
      this.btnAddC2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnAddC2.Appearance.Font")));
      this.btnAddC2.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
      this.btnAddC2.Appearance.Options.UseFont = true;
      this.btnAddC2.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.btnAddC2, "btnAddC2");
      this.btnAddC2.Name = "btnAddC2";
      this.btnAddC2.Click += new System.EventHandler(this.btnAddC2_Click);
      // 
      // btnDeleteC1
      // 
      this.btnDeleteC1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDeleteC1.Appearance.Font")));
      this.btnDeleteC1.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
      this.btnDeleteC1.Appearance.Options.UseFont = true;
      this.btnDeleteC1.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.btnDeleteC1, "btnDeleteC1");
      this.btnDeleteC1.Name = "btnDeleteC1";
      this.btnDeleteC1.Click += new System.EventHandler(this.btnDeleteC1_Click);
      // 
      // btnAddC1
      // 
      this.btnAddC1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnAddC1.Appearance.Font")));
      this.btnAddC1.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
      this.btnAddC1.Appearance.Options.UseFont = true;
      this.btnAddC1.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.btnAddC1, "btnAddC1");
      this.btnAddC1.Name = "btnAddC1";
      this.btnAddC1.Click += new System.EventHandler(this.btnAddC1_Click);
      // 
      // label4
      // 
      resources.ApplyResources(this.label4, "label4");
      this.label4.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
      this.label4.Name = "label4";
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
      this.label3.Name = "label3";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
      this.label2.Name = "label2";
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
      this.label1.Name = "label1";
      // 
      // lstC4
      // 
      this.lstC4.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lstC4.Appearance.Font")));
      this.lstC4.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
      this.lstC4.Appearance.Options.UseFont = true;
      this.lstC4.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.lstC4, "lstC4");
      this.lstC4.Name = "lstC4";
      // 
      // lstC2
      // 
      this.lstC2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lstC2.Appearance.Font")));
      this.lstC2.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
      this.lstC2.Appearance.Options.UseFont = true;
      this.lstC2.Appearance.Options.UseForeColor = true;
      this.lstC2.Cursor = System.Windows.Forms.Cursors.Default;
      resources.ApplyResources(this.lstC2, "lstC2");
      this.lstC2.Name = "lstC2";
      // 
      // lstC3
      // 
      this.lstC3.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lstC3.Appearance.Font")));
      this.lstC3.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
      this.lstC3.Appearance.Options.UseFont = true;
      this.lstC3.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.lstC3, "lstC3");
      this.lstC3.Name = "lstC3";
      // 
      // lstC1
      // 
      this.lstC1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lstC1.Appearance.Font")));
      this.lstC1.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
      this.lstC1.Appearance.Options.UseFont = true;
      this.lstC1.Appearance.Options.UseForeColor = true;
      resources.ApplyResources(this.lstC1, "lstC1");
      this.lstC1.Name = "lstC1";
      // 
      // tpRoomSetting
      // 
      this.tpRoomSetting.Controls.Add(this.grdRoomSettingsControl);
      this.tpRoomSetting.Name = "tpRoomSetting";
      resources.ApplyResources(this.tpRoomSetting, "tpRoomSetting");
      // 
      // grdRoomSettingsControl
      // 
      resources.ApplyResources(this.grdRoomSettingsControl, "grdRoomSettingsControl");
      this.grdRoomSettingsControl.MainView = this.grdRoomSettingsView;
      this.grdRoomSettingsControl.MenuManager = this.ribbon;
      this.grdRoomSettingsControl.Name = "grdRoomSettingsControl";
      this.grdRoomSettingsControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdRoomSettingsView});
      // 
      // grdRoomSettingsView
      // 
      this.grdRoomSettingsView.GridControl = this.grdRoomSettingsControl;
      this.grdRoomSettingsView.Name = "grdRoomSettingsView";
      this.grdRoomSettingsView.CalcRowHeight += new DevExpress.XtraGrid.Views.Grid.RowHeightEventHandler(this.grdRoomSettingsView_CalcRowHeight);
      // 
      // tabScenarioCheckout
      // 
      this.tabScenarioCheckout.Controls.Add(this.gridControlScenariOnCheckout);
      this.tabScenarioCheckout.Name = "tabScenarioCheckout";
      resources.ApplyResources(this.tabScenarioCheckout, "tabScenarioCheckout");
      // 
      // gridControlScenariOnCheckout
      // 
      resources.ApplyResources(this.gridControlScenariOnCheckout, "gridControlScenariOnCheckout");
      this.gridControlScenariOnCheckout.MainView = this.gridViewScenariOnCheckout;
      this.gridControlScenariOnCheckout.MenuManager = this.ribbon;
      this.gridControlScenariOnCheckout.Name = "gridControlScenariOnCheckout";
      this.gridControlScenariOnCheckout.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewScenariOnCheckout});
      // 
      // gridViewScenariOnCheckout
      // 
      this.gridViewScenariOnCheckout.GridControl = this.gridControlScenariOnCheckout;
      this.gridViewScenariOnCheckout.Name = "gridViewScenariOnCheckout";
      this.gridViewScenariOnCheckout.CalcRowHeight += new DevExpress.XtraGrid.Views.Grid.RowHeightEventHandler(this.gridViewScenariOnCheckout_CalcRowHeight);
      // 
      // tabWorkingHours
      // 
      this.tabWorkingHours.Controls.Add(this.grdRoomWorkingHour);
      this.tabWorkingHours.Name = "tabWorkingHours";
      resources.ApplyResources(this.tabWorkingHours, "tabWorkingHours");
      // 
      // grdRoomWorkingHour
      // 
      resources.ApplyResources(this.grdRoomWorkingHour, "grdRoomWorkingHour");
      this.grdRoomWorkingHour.MainView = this.grdRoomWorkingHourView;
      this.grdRoomWorkingHour.MenuManager = this.ribbon;
      this.grdRoomWorkingHour.Name = "grdRoomWorkingHour";
      this.grdRoomWorkingHour.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdRoomWorkingHourView});
      // 
      // grdRoomWorkingHourView
      // 
      this.grdRoomWorkingHourView.GridControl = this.grdRoomWorkingHour;
      this.grdRoomWorkingHourView.Name = "grdRoomWorkingHourView";
      // 
      // panelControl1
      // 
      this.panelControl1.Controls.Add(this.btnEsc);
      resources.ApplyResources(this.panelControl1, "panelControl1");
      this.panelControl1.Name = "panelControl1";
      // 
      // btnEsc
      // 
      this.btnEsc.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnEsc.Appearance.Font")));
      this.btnEsc.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
      this.btnEsc.Appearance.Options.UseFont = true;
      this.btnEsc.Appearance.Options.UseForeColor = true;
      this.btnEsc.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      resources.ApplyResources(this.btnEsc, "btnEsc");
      this.btnEsc.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnEsc.ImageOptions.Image")));
      this.btnEsc.Name = "btnEsc";
      this.btnEsc.Click += new System.EventHandler(this.btnEsc_Click);
      // 
      // RoomImagesCollection
      // 
      resources.ApplyResources(this.RoomImagesCollection, "RoomImagesCollection");
      this.RoomImagesCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("RoomImagesCollection.ImageStream")));
      this.RoomImagesCollection.Images.SetKeyName(0, "LE_Room_blocked.png");
      this.RoomImagesCollection.Images.SetKeyName(1, "LE_Room_open.png");
      // 
      // RoomSettings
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
      this.Name = "RoomSettings";
      this.Ribbon = this.ribbon;
      this.StatusBar = this.ribbonStatusBar;
      this.Load += new System.EventHandler(this.RoomSettings_Load);
      ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
      this.clientPanel.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.tbRoomSettings)).EndInit();
      this.tbRoomSettings.ResumeLayout(false);
      this.tpValueSetting.ResumeLayout(false);
      this.tpValueSetting.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.lstC4)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lstC2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lstC3)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lstC1)).EndInit();
      this.tpRoomSetting.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.grdRoomSettingsControl)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.grdRoomSettingsView)).EndInit();
      this.tabScenarioCheckout.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.gridControlScenariOnCheckout)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridViewScenariOnCheckout)).EndInit();
      this.tabWorkingHours.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.grdRoomWorkingHour)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.grdRoomWorkingHourView)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
      this.panelControl1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.RoomImagesCollection)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    #endregion
  }
}
