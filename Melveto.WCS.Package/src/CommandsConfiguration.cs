using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraBars.Ribbon;
using System.Collections.Generic;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIGServer3;
using MultiLang;
using WCS.Globals;

namespace Melveto.WCS.Package
{
    /// <summary>
    /// Editor for the OR and AND condition lists of one BIGLogicDB. Grid rows show text only, while
    /// the per-row hashtables hold the operands and operators that are saved.
    /// </summary>
    public class CommandsConfiguration : RibbonForm
    {
        #region DECLARE

        /// <summary>
        /// Holds the two display tables behind the grids. The tables are created in
        /// CommandsConfiguration_Load before either grid is bound.
        /// </summary>
        DataSet mDataSet = new DataSet();

        /// <summary>
        /// The five OR column objects exist from construction but stay unconfigured until
        /// LoadSettingsgrdORConditions sets their field names and adds them to the view. Hit tests
        /// and menu handlers compare a clicked or selected column with these fields by reference,
        /// so the view has to use exactly these instances.
        /// </summary>
        DevExpress.XtraGrid.Columns.GridColumn grdORConditions_Col_DeviceValue1 = new DevExpress.XtraGrid.Columns.GridColumn();
        DevExpress.XtraGrid.Columns.GridColumn grdORConditions_Col_Operator = new DevExpress.XtraGrid.Columns.GridColumn();
        DevExpress.XtraGrid.Columns.GridColumn grdORConditions_Col_DeviceValue2 = new DevExpress.XtraGrid.Columns.GridColumn();
        /// <summary>
        /// Bound to the typed Deny column. Its value becomes the Negate flag of every condition the
        /// row produces on save, including each condition split out of a calendar row.
        /// </summary>
        DevExpress.XtraGrid.Columns.GridColumn grdORConditions_Col_Deny = new DevExpress.XtraGrid.Columns.GridColumn();
        /// <summary>
        /// Hidden column whose cell holds the row's key into ObjectgrdORConditions. Every handler
        /// that needs a row's operands reads this cell first, for the focused row or for a given
        /// row handle, and then indexes the hashtable with it.
        /// </summary>
        DevExpress.XtraGrid.Columns.GridColumn grdORConditions_Col_Guid = new DevExpress.XtraGrid.Columns.GridColumn();
        /// <summary>
        /// Editor of the OR Operator column. Each item pairs a symbol caption with an integer text
        /// value, and the cell handlers turn that text into an Operators key with Convert.ToInt32.
        /// </summary>
        DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox grdORConditions_cboOperator;

        /// <summary>
        /// Must match the order of Columns.Add in LoadSettingsgrdORConditions and the Columns[n]
        /// indexes used there.
        /// </summary>
        public const int grdORConditions_Col_Guid_Index = 0;
        public const int grdORConditions_Col_DeviceValue1_Index = 1;
        /// <summary>
        /// Used to attach grdORConditions_cboOperator as the editor of the Operator column.
        /// </summary>
        public const int grdORConditions_Col_Operator_Index = 2;
        public const int grdORConditions_Col_DeviceValue2_Index = 3;
        /// <summary>
        /// Used to attach the Deny check editor. Moving the Deny column in the add order without
        /// changing this value would put the check editor on another column.
        /// </summary>
        public const int grdORConditions_Col_Deny_Index = 4;

        /// <summary>
        /// The DataTable only carries display text. The operands and the operator actually saved
        /// live here, keyed by the row's "Guid" cell as a string. Slot 0 holds the first operand,
        /// slot 1 the Operator instance from Operators, and slot 2 the second operand. A null slot
        /// means not set yet.
        /// </summary>
        Hashtable ObjectgrdORConditions = new Hashtable(); //OR tabella delle condizioni memorizzo {guid , { OperandKind , OperatorKind , OperandKind }}

        /// <summary>
        /// The AND grid's five column objects, configured and added in
        /// LoadSettingsgrdANDConditions. As with the OR columns, MouseDown and the menu handlers
        /// compare columns to these fields by reference, so whenever the AND grid is selected,
        /// CurrentColSelected is one of its two operand columns.
        /// </summary>
        DevExpress.XtraGrid.Columns.GridColumn grdANDConditions_Col_DeviceValue1 = new DevExpress.XtraGrid.Columns.GridColumn();
        DevExpress.XtraGrid.Columns.GridColumn grdANDConditions_Col_Operator = new DevExpress.XtraGrid.Columns.GridColumn();
        DevExpress.XtraGrid.Columns.GridColumn grdANDConditions_Col_DeviceValue2 = new DevExpress.XtraGrid.Columns.GridColumn();
        DevExpress.XtraGrid.Columns.GridColumn grdANDConditions_Col_Deny = new DevExpress.XtraGrid.Columns.GridColumn();
        /// <summary>
        /// Hidden key column of the AND grid. Its cell is the string key into
        /// ObjectgrdANDConditions, read the same way as in the OR grid.
        /// </summary>
        DevExpress.XtraGrid.Columns.GridColumn grdANDConditions_Col_Guid = new DevExpress.XtraGrid.Columns.GridColumn();

        /// <summary>
        /// Editor of the AND Operator column. It gets the same items and values as the OR combo, so
        /// the same integer texts resolve through Operators for both grids.
        /// </summary>
        DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox grdANDConditions_cboOperator;

        /// <summary>
        /// Must match the order of Columns.Add in LoadSettingsgrdANDConditions and the Columns[n]
        /// indexes used there.
        /// </summary>
        public const int grdANDConditions_Col_Guid_Index = 0;
        public const int grdANDConditions_Col_DeviceValue1_Index = 1;
        /// <summary>
        /// Used to attach grdANDConditions_cboOperator to the AND Operator column.
        /// </summary>
        public const int grdANDConditions_Col_Operator_Index = 2;
        public const int grdANDConditions_Col_DeviceValue2_Index = 3;
        /// <summary>
        /// Used to attach the AND Deny check editor.
        /// </summary>
        public const int grdANDConditions_Col_Deny_Index = 4;
        /// <summary>
        /// Same layout and key rules as ObjectgrdORConditions, for the AND grid.
        /// </summary>
        Hashtable ObjectgrdANDConditions = new Hashtable(); //AND tabella delle condizioni memorizzo {guid , { OperandKind , OperatorKind , OperandKind }}

        /// <summary>
        /// Set by the right-click handlers and read later by the popup menu handlers. "OR" selects
        /// the OR grid, and any other value selects the AND grid.
        /// </summary>
        string CurrentgrdSelected = string.Empty;
        /// <summary>
        /// The operand column that was right-clicked. Menu handlers write into slot 0 for
        /// DeviceValue1 and into slot 2 otherwise.
        /// </summary>
        GridColumn CurrentColSelected;

        /// <summary>
        /// Keyed by the integer of BIGLogicOperator. Every Operator instance in the hashtable slots
        /// comes from here, and they are compared by reference.
        /// </summary>
        Hashtable Operators;
        /// <summary>
        /// Filled in CommandsConfiguration_Load. Used to build the calendar submenu and to turn
        /// stored calendar IDs into names.
        /// </summary>
        List<BIGCalendarDB> CalendarList = new List<BIGCalendarDB>();

        /// <summary>
        /// Keyed by the constant names stored as FixedValue operand values. The menu button Tags
        /// and LoadConditions look entries up by these keys.
        /// </summary>
        Hashtable Costants;

        /// <summary>
        /// Assigned from the constructor argument. LoadConditions reads its ID to fetch the stored
        /// conditions, and btnConfirmation_Click uses the same ID to delete them, links every new
        /// condition to it and finally saves the logic itself.
        /// </summary>
        public BIGLogicDB currentLogic;

        /// <summary>
        /// Raised by any calendar check change and consumed by ppmDeviceValue_CloseUp.
        /// </summary>
        bool checksCalendarChanged = false;

        /// <summary>
        /// Container for the components created with it in InitializeComponent, the popup menu and
        /// the bar manager. Dispose disposes it together with them.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Menu manager of both grids and both negate checkboxes. The value menu's address, value
        /// and constant items are registered in its item list, while the calendar items belong to
        /// barManager1.
        /// </summary>
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraEditors.PanelControl clientPanel;
        private DevExpress.XtraEditors.SimpleButton btnDeleteConditionOR;
        private DevExpress.XtraEditors.SimpleButton btnAddConditionOR;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        /// <summary>
        /// Loaded from NegateResultOR and saved back to it on confirmation. It is a flag for the
        /// whole OR list, separate from each row's Deny flag.
        /// </summary>
        private DevExpress.XtraEditors.CheckEdit ckNotOfORConditions;
        /// <summary>
        /// Also the form's CancelButton with DialogResult Cancel, so pressing Escape clicks it and
        /// the form closes without saving.
        /// </summary>
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        /// <summary>
        /// Also the form's AcceptButton, so pressing Enter can trigger the same save path as a
        /// click.
        /// </summary>
        private DevExpress.XtraEditors.SimpleButton btnConfirmation;
        private DevExpress.XtraGrid.GridControl grdANDConditionsControl;
        private DevExpress.XtraGrid.Views.Grid.GridView grdANDConditionsView;
        /// <summary>
        /// Second view in the AND control's view collection. All code here works through
        /// grdANDConditionsView, which is the main view.
        /// </summary>
        private DevExpress.XtraGrid.Views.Grid.GridView gridView4;
        /// <summary>
        /// Loaded from NegateResultAND and saved back to it on confirmation, separately from the
        /// Deny flag of each AND row.
        /// </summary>
        private DevExpress.XtraEditors.CheckEdit ckNotOfANDConditions;
        private DevExpress.XtraEditors.SimpleButton btnDeleteConditionADD;
        private DevExpress.XtraEditors.SimpleButton btnAddConditionAND;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraGrid.GridControl grdORConditionsControl;
        private DevExpress.XtraGrid.Views.Grid.GridView grdORConditionsView;
        /// <summary>
        /// Second view in the OR control's view collection. All code here works through
        /// grdORConditionsView, the main view.
        /// </summary>
        private DevExpress.XtraGrid.Views.Grid.GridView gridView2;
        /// <summary>
        /// The one popup menu shared by the operand cells of both grids. Its four links are, in
        /// order, address, value, the constants submenu and the calendar submenu, and the
        /// visibility helpers index into that order.
        /// </summary>
        private DevExpress.XtraBars.PopupMenu ppmDeviceValue;
        private DevExpress.XtraBars.BarButtonItem btnInsertAddress;
        private DevExpress.XtraBars.BarButtonItem btnInsertValue;
        /// <summary>
        /// Submenu of constant buttons. Each child button's Tag is a Costants key, and every child
        /// is wired to Costant_ItemClick.
        /// </summary>
        private DevExpress.XtraBars.BarSubItem barSubItem1;
        /// <summary>
        /// The twelve constant buttons carry the Tags TODAY, NOW, MONTH, DAY, HOUR and the seven
        /// weekdays. Costants holds more keys than these, and the extra keys are still needed to
        /// display stored conditions that use them.
        /// </summary>
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem2;
        private DevExpress.XtraBars.BarButtonItem barButtonItem3;
        private DevExpress.XtraBars.BarButtonItem barButtonItem4;
        private DevExpress.XtraBars.BarButtonItem barButtonItem5;
        private DevExpress.XtraBars.BarButtonItem barButtonItem6;
        private DevExpress.XtraBars.BarButtonItem barButtonItem7;
        private DevExpress.XtraBars.BarButtonItem barButtonItem8;
        private DevExpress.XtraBars.BarButtonItem barButtonItem9;
        private DevExpress.XtraBars.BarButtonItem barButtonItem10;
        private DevExpress.XtraBars.BarButtonItem barButtonItem11;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        /// <summary>
        /// Manager of the popup menu and owner of the calendar submenu. The calendar check items
        /// created at load are built against it.
        /// </summary>
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem barButtonItem12;
        /// <summary>
        /// Fourth link of ppmDeviceValue. At load it gets one check item per calendar, and its
        /// Popup event is hooked only when the calendar query succeeds.
        /// </summary>
        private DevExpress.XtraBars.BarSubItem btnInsertCalendar;
        private DevExpress.XtraBars.BarCheckItem barCheckItem1;

        #endregion

        #region INIT-LOAD

        /// <summary>
        /// currentLogic may be null. In that case the grids start empty and confirming saves
        /// nothing.
        /// </summary>
        public CommandsConfiguration(BIGLogicDB CurrentLogic)
        {
            // Builds the controls and wires their click, close-up and Load handlers. The grid
            // columns are configured later, when Load runs.
            InitializeComponent();

            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);

            // Only kept here. The database is first read when the Load event fires.
            currentLogic = CurrentLogic;

            // LanguageChanged is a static event, so the handler is removed in
            // CommandsConfiguration_Disposed; otherwise the form would stay referenced.
            MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
            this.Disposed += new EventHandler(CommandsConfiguration_Disposed);
        }

        /// <summary>
        /// Runs when the form loads. Each step needs the one before it: the tables, then the grid
        /// setup that binds them, then the combo items, the lookups and the calendar menu, then the
        /// stored rows, and last the ShowingEditor handlers.
        /// </summary>
        private void CommandsConfiguration_Load(object sender, EventArgs e)
        {
            try
            {
                // Definisco il dataset per la gestione delle condizioni per visualizzazione.
                mDataSet.Tables.Add(Globals.NameDataSetORCondictions);
                // Added without a type, so this is a string column, and hashtable lookups with the
                // raw cell value rely on that.
                mDataSet.Tables[Globals.NameDataSetORCondictions].Columns.Add("Guid");
                // Operand cells carry display text only. The values that are saved come from the
                // hashtable slots, never from these cells.
                mDataSet.Tables[Globals.NameDataSetORCondictions].Columns.Add("DeviceValue1");
                // Holds the operator's integer as text, the same text that the combo item values
                // use. That is how the combo shows the right symbol for a loaded row.
                mDataSet.Tables[Globals.NameDataSetORCondictions].Columns.Add("Operator");
                mDataSet.Tables[Globals.NameDataSetORCondictions].Columns.Add("DeviceValue2");
                // Typed bool so the check editor binds to it and Convert.ToBoolean reads a real
                // boolean on save.
                mDataSet.Tables[Globals.NameDataSetORCondictions].Columns.Add("Deny", typeof(bool));

                // Definisco il dataset per la gestione delle condizioni per visualizzazione.
                mDataSet.Tables.Add(Globals.NameDataSetANDCondicstions);
                // Same columns in the same order as the OR table, so both grids share field names
                // and column indexes.
                mDataSet.Tables[Globals.NameDataSetANDCondicstions].Columns.Add("Guid");
                mDataSet.Tables[Globals.NameDataSetANDCondicstions].Columns.Add("DeviceValue1");
                mDataSet.Tables[Globals.NameDataSetANDCondicstions].Columns.Add("Operator");
                mDataSet.Tables[Globals.NameDataSetANDCondicstions].Columns.Add("DeviceValue2");
                mDataSet.Tables[Globals.NameDataSetANDCondicstions].Columns.Add("Deny", typeof(bool));

                // Must run before the combo items are added below: these calls create the operator
                // repository items, and they also bind the tables created above.
                LoadSettingsgrdORConditions();
                LoadSettingsgrdANDConditions();

                // popolo grdORConditions_cboOperator
                grdORConditions_cboOperator.Items.Add(new ImageComboBoxItem("<", "0"));
                // Each item value is parsed with Convert.ToInt32 and used as a key into Operators,
                // so it must equal the integer of the matching BIGLogicOperator member. There is
                // no CALENDAR item: only the calendar submenu can make a calendar row.
                grdORConditions_cboOperator.Items.Add(new ImageComboBoxItem(">", "1"));
                grdORConditions_cboOperator.Items.Add(new ImageComboBoxItem("=", "2"));
                grdORConditions_cboOperator.Items.Add(new ImageComboBoxItem("NOT", "4"));
                grdORConditions_cboOperator.Items.Add(new ImageComboBoxItem("AND", "5"));
                grdORConditions_cboOperator.Items.Add(new ImageComboBoxItem("OR", "6"));
                // popolo grdANDConditions_cboOperator
                grdANDConditions_cboOperator.Items.Add(new ImageComboBoxItem("<", "0"));
                // Same items and values as the OR combo, so an operator chosen in either grid
                // resolves to the same Operators entry.
                grdANDConditions_cboOperator.Items.Add(new ImageComboBoxItem(">", "1"));
                grdANDConditions_cboOperator.Items.Add(new ImageComboBoxItem("=", "2"));
                grdANDConditions_cboOperator.Items.Add(new ImageComboBoxItem("NOT", "4"));
                grdANDConditions_cboOperator.Items.Add(new ImageComboBoxItem("AND", "5"));
                grdANDConditions_cboOperator.Items.Add(new ImageComboBoxItem("OR", "6"));

                // Carico array Operators
                Operators = new Hashtable();
                // Keys are the enum's integers, so the combo's text values and the stored
                // conditions both resolve through Convert.ToInt32.
                Operators.Add(Convert.ToInt32(BIGLogicOperator.LessThen), new Operator(BIGLogicOperator.LessThen, "<", "<"));
                Operators.Add(Convert.ToInt32(BIGLogicOperator.BiggerThen), new Operator(BIGLogicOperator.BiggerThen, ">", ">"));
                Operators.Add(Convert.ToInt32(BIGLogicOperator.Equal), new Operator(BIGLogicOperator.Equal, "=", "="));
                Operators.Add(Convert.ToInt32(BIGLogicOperator.Not), new Operator(BIGLogicOperator.Not, "NOT", "NOT"));
                Operators.Add(Convert.ToInt32(BIGLogicOperator.And), new Operator(BIGLogicOperator.And, "AND", "AND"));
                Operators.Add(Convert.ToInt32(BIGLogicOperator.Or), new Operator(BIGLogicOperator.Or, "OR", "OR"));
                // Calendar rows get this instance in slot 1 from LoadConditions or from
                // ppmDeviceValue_CloseUp.
                Operators.Add(Convert.ToInt32(BIGLogicOperator.MemberOfCalendar), new Operator(BIGLogicOperator.MemberOfCalendar, "CALENDAR", "CALENDAR"));

                // Carico costanti
                Costants = new Hashtable();
                // Captions are localized, but the keys are the values that get stored. Keys must
                // not be renamed without matching the menu Tags.
                Costants.Add("BEFOREYESTERDAY", new Costant(ml.ml_string(643, "Altro ieri"), "BEFOREYESTERDAY"));
                Costants.Add("YESTERDAY", new Costant(ml.ml_string(644, "Ieri"), "YESTERDAY"));
                Costants.Add("TODAY", new Costant(ml.ml_string(162, "Oggi"), "TODAY"));
                Costants.Add("TODAY_NOYEAR", new Costant(ml.ml_string(645, "Oggi senza anno"), "TODAY_NOYEAR"));
                Costants.Add("TOMORROW", new Costant(ml.ml_string(646, "Domani"), "TOMORROW"));
                Costants.Add("AFTERTOMORROW", new Costant(ml.ml_string(647, "Dopo domani"), "AFTERTOMORROW"));
                // The seven weekday keys and the relative day keys are the ones CheckDateOperand
                // accepts.
                Costants.Add("MONDAY", new Costant(ml.ml_string(157, "Lunedì"), "MONDAY"));
                Costants.Add("TUESDAY", new Costant(ml.ml_string(156, "Martedì"), "TUESDAY"));
                Costants.Add("WEDNESDAY", new Costant(ml.ml_string(155, "Mercoledì"), "WEDNESDAY"));
                Costants.Add("THURSDAY", new Costant(ml.ml_string(154, "Giovedì"), "THURSDAY"));
                Costants.Add("FRIDAY", new Costant(ml.ml_string(153, "Venerdì"), "FRIDAY"));
                Costants.Add("SATURDAY", new Costant(ml.ml_string(152, "Sabato"), "SATURDAY"));
                Costants.Add("SUNDAY", new Costant(ml.ml_string(151, "Domenica"), "SUNDAY"));
                Costants.Add("NOW", new Costant(ml.ml_string(164, "Adesso"), "NOW"));
                Costants.Add("HOUR", new Costant(ml.ml_string(168, "Ora (0..23)"), "HOUR"));
                Costants.Add("MINUTE", new Costant(ml.ml_string(648, "Minuto (0..59)"), "MINUTE"));
                Costants.Add("DAY", new Costant(ml.ml_string(166, "Giorno (1..31)"), "DAY"));
                Costants.Add("MONTH", new Costant(ml.ml_string(649, "Mese (1..12)"), "MONTH"));

                // Carico menu a tendina per Calendar
                string strLanguage = "ENG";
                // Calendars are filtered by the user's language. Calendars with no country code
                // are listed for every language.
                if (Globals.CurrentUserLogged.DefaultLanguage.Contains("it"))
                {
                    // Any default language containing "it" selects ITA, and every other language
                    // keeps ENG. The test is a plain, case-sensitive substring match.
                    strLanguage = "ITA";
                }

                // On success CalendarList holds the active calendars of that language plus those
                // without a country code, sorted by name, and the submenu follows that order. On
                // failure CalendarList is whatever the query left in the out parameter.
                if (Globals.BigQuery.GetCalendarsByWhereClause("ACTIVE = 1 AND (COUNTRY_CODE = '" + strLanguage + "' OR COUNTRY_CODE IS NULL OR COUNTRY_CODE = '') ORDER BY NAME", out CalendarList))
                {
                    // The submenu is wired only when the calendar query succeeds; otherwise it
                    // stays without items or handler.
                    btnInsertCalendar.Popup += new EventHandler(BtnInsertCalendar_ItemClick);

                    // One check item per calendar, in list order. Items keep only the name, so
                    // later code maps them back to calendars by name.
                    for (int i = 0; i < CalendarList.Count; i++)
                    {
                        // Created against barManager1 and unchecked.
                        BarCheckItem BarCheckItemCalendar = new BarCheckItem(barManager1, false);
                        // Keeps the submenu open so several calendars can be checked in one pass.
                        // The result is applied once, when ppmDeviceValue closes.
                        BarCheckItemCalendar.CloseSubMenuOnClick = false;
                        BarCheckItemCalendar.Caption = CalendarList[i].Name;
                        // All items share one handler that only raises checksCalendarChanged.
                        // Which calendars are checked is read from the items themselves when the
                        // popup closes.
                        BarCheckItemCalendar.CheckedChanged += new ItemClickEventHandler(ChkCalendar_CheckedChanged);

                        btnInsertCalendar.AddItem(BarCheckItemCalendar);
                    }
                }

                // Without a logic the negate checkboxes keep their initial state and no rows are
                // loaded.
                if (currentLogic != null)
                {
                    // Read here and written back only in btnConfirmation_Click, so cancelling
                    // leaves the stored flags untouched.
                    ckNotOfORConditions.Checked = currentLogic.NegateResultOR;
                    ckNotOfANDConditions.Checked = currentLogic.NegateResultAND;

                    // Needs Operators, Costants and CalendarList, so it must stay after their
                    // setup.
                    LoadConditions();
                }

                // Subscribed only after the rows are loaded, because the handlers look up every
                // focused row in the hashtables.
                grdORConditionsView.ShowingEditor += new System.ComponentModel.CancelEventHandler(GrdORConditionsView_ShowingEditor);
                grdANDConditionsView.ShowingEditor += new System.ComponentModel.CancelEventHandler(GrdAndConditionsView_ShowingEditor);
            }
            catch (Exception exc)
            {
                // Any failure during load is only logged, and a message box appears only in debug,
                // so the form may open partly filled.
                Globals.BigLogger.Log(99, this.GetType().Name, "CommandsConfiguration_Load", exc.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(exc.Message);
                }
            }
        }

        #endregion

        #region EVENT_GRID

        /// <summary>
        /// Decides per cell whether an in-place editor may open, from the operator in the focused
        /// row's slot 1. Only the Operator and Deny columns can edit at all, because AllowEdit is
        /// off on the Guid and operand columns. A new row has a null slot 1, which differs from the
        /// calendar instance, so its combo opens.
        /// </summary>
        private void GrdORConditionsView_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Slot 1 is compared by reference with the instance in Operators, so it must always
            // hold an object taken from that table. A calendar row gets no in-place editing of its
            // operator or Deny cells. Rows without an operator yet stay editable.
            if (((object[])ObjectgrdORConditions[grdORConditionsView.GetRowCellValue(grdORConditionsView.FocusedRowHandle, grdORConditions_Col_Guid).ToString()])[1] != Operators[Convert.ToInt32(BIGLogicOperator.MemberOfCalendar)]
                || (grdORConditionsView.FocusedColumn.Name == "DeviceValue2"
                    && ((object[])ObjectgrdORConditions[grdORConditionsView.GetRowCellValue(grdORConditionsView.FocusedRowHandle, grdORConditions_Col_Guid).ToString()])[1] == Operators[Convert.ToInt32(BIGLogicOperator.MemberOfCalendar)]))
            {
                e.Cancel = false;
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Same editing rule as the OR grid: calendar rows get no in-place editing.
        /// </summary>
        private void GrdAndConditionsView_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (((object[])ObjectgrdANDConditions[grdANDConditionsView.GetRowCellValue(grdANDConditionsView.FocusedRowHandle, grdANDConditions_Col_Guid).ToString()])[1] != Operators[Convert.ToInt32(BIGLogicOperator.MemberOfCalendar)]
                || (grdANDConditionsView.FocusedColumn.Name == "DeviceValue2"
                    && ((object[])ObjectgrdANDConditions[grdANDConditionsView.GetRowCellValue(grdANDConditionsView.FocusedRowHandle, grdANDConditions_Col_Guid).ToString()])[1] == Operators[Convert.ToInt32(BIGLogicOperator.MemberOfCalendar)]))
            {
                e.Cancel = false;
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Hooked to the submenu's Popup event. It syncs each check mark with the calendar IDs
        /// stored in the focused row's second operand before the user sees the list.
        /// </summary>
        void BtnInsertCalendar_ItemClick(object sender, EventArgs e)
        {
            try
            {
                //quando apro il menu dei calendar devo controllare se ci sono calendar selezionati nella cella corrente
                //e nel caso li devo selezionare nel via il menu
                string operand2Value = "";

                // Any value other than "OR" is treated as the AND grid, including the initial
                // empty string.
                if (CurrentgrdSelected == "OR")
                {
                    // Slot 2 is null on new rows and on one-operand rows. operand2Value then stays
                    // empty and every listed calendar is unchecked.
                    if (((object[])ObjectgrdORConditions[grdORConditionsView.GetFocusedRowCellValue(grdORConditions_Col_Guid).ToString()])[2] != null)
                    {
                        // For calendar operands Value is a ';' list of IDs: "3;7" after
                        // LoadConditions, or "3;7;" after ppmDeviceValue_CloseUp.
                        operand2Value = ((Operand)((object[])ObjectgrdORConditions[grdORConditionsView.GetFocusedRowCellValue(grdORConditions_Col_Guid).ToString()])[2]).Value;
                    }
                }
                else
                {
                    if (((object[])ObjectgrdANDConditions[grdANDConditionsView.GetFocusedRowCellValue(grdANDConditions_Col_Guid).ToString()])[2] != null)
                    {
                        operand2Value = ((Operand)((object[])ObjectgrdANDConditions[grdANDConditionsView.GetFocusedRowCellValue(grdANDConditions_Col_Guid).ToString()])[2]).Value;
                    }
                }

                // Split on ';' as written by ppmDeviceValue_CloseUp. A non-calendar operand simply
                // matches no calendar ID, so every item gets unchecked.
                string[] calendarsIDs = operand2Value.Split(';');

                foreach (DevExpress.XtraBars.BarItemLink itemLink in btnInsertCalendar.ItemLinks)
                {
                    // Menu items carry only the calendar name, so they are matched back to
                    // CalendarList by name. With duplicate names, the first calendar in the list
                    // wins.
                    int index = CalendarList.FindIndex(calendar => calendar.Name == ((DevExpress.XtraBars.BarCheckItem)itemLink.Item).Caption);
                    // Captions not found in CalendarList keep their current check state.
                    if (index > -1)
                    {
                        // Example: "3;7;" splits into "3", "7" and "", so the items of calendars 3
                        // and 7 are checked and every other found item is cleared.
                        if (Array.IndexOf(calendarsIDs, CalendarList[index].ID.ToString()) > -1)
                        {
                            ((DevExpress.XtraBars.BarCheckItem)itemLink.Item).Checked = true;
                        }
                        else
                        {
                            ((DevExpress.XtraBars.BarCheckItem)itemLink.Item).Checked = false;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "BtnInsertCalendar_ItemClick", exc.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(exc.Message);
                }
            }
        }

        void ChkCalendar_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Any check change marks the focused row for rewriting when ppmDeviceValue closes.
            checksCalendarChanged = true;
        }

        #endregion

        #region SETTINGS_GRID

        /// <summary>
        /// Rebuilds both grids from the stored conditions of currentLogic. Non-calendar conditions
        /// become one row each; calendar conditions of each kind merge into one row appended after
        /// the others.
        /// </summary>
        private void LoadConditions()
        {
            try
            {
                List<BIGLogicConditionDB> currentLogicConditions = null;

                // When the query fails, both grids stay empty and no error is shown.
                if (Globals.BigQuery.GetBIGLogicConditionByIDLogic(currentLogic.ID, out currentLogicConditions))
                {
                    // Calendar IDs per kind. Collecting them first means each kind gets at most
                    // one merged calendar row, added after all other rows of that kind.
                    List<int> CalendarOR = new List<int>();
                    List<int> CalendarAND = new List<int>();

                    // Carries the partner address for a DeviceState operand into SetupOperand. It
                    // is reset at the start of each condition, so an address from one condition
                    // never reaches the next.
                    string strTmp = "";
                    for (int i = 0; i < currentLogicConditions.Count; i++)
                    {
                        strTmp = "";
                        // Conditions whose Kind is neither OR nor AND fall through both branches
                        // and are not shown. Since saving deletes every condition of the logic and
                        // writes back only grid rows, such conditions are gone after a
                        // confirmation.
                        if (currentLogicConditions[i].Kind == BIGLogicConditionKind.OR)
                        {
                            // Calendar conditions are only collected here and turned into a row
                            // after the loop.
                            if (currentLogicConditions[i].Operator != BIGLogicOperator.MemberOfCalendar)
                            {
                                DataRow dataRow = mDataSet.Tables[Globals.NameDataSetORCondictions].NewRow();
                                // The key is a fresh GUID in the hyphenated D format, not an ID
                                // from the database, so keys mean nothing outside this open form.
                                dataRow["Guid"] = Guid.NewGuid().ToString("D");
                                mDataSet.Tables[Globals.NameDataSetORCondictions].Rows.Add(dataRow);
                                // The row was just added to the end of the table, so this index is
                                // the one SetupOperand uses to write the display text.
                                int _rowIndex = mDataSet.Tables[Globals.NameDataSetORCondictions].Rows.IndexOf(dataRow);
                                // The hashtable entry must exist before SetupOperand runs, because
                                // SetupOperand writes its operand into this entry through the
                                // row's Guid.
                                ObjectgrdORConditions.Add(Convert.ToString(dataRow["Guid"]), new object[] { null, null, null });

                                // Resolved before the operands, because RequestedOperands decides
                                // both whether the first operand's state lookup may use the second
                                // operand's address and whether a second operand is loaded at all.
                                Operator currentOperator = (Operator)Operators[Convert.ToInt32(currentLogicConditions[i].Operator)];

                                // A DeviceState operand is resolved against the address held in
                                // the other operand. So the second operand's address is passed
                                // along only when it is a DeviceValue. Otherwise an empty string
                                // is passed and no state lookup address is available.
                                if (currentLogicConditions[i].Operand1Kind == BIGLogicOperandKind.DeviceState && currentOperator.RequestedOperands == 2 && currentLogicConditions[i].Operand2Kind == BIGLogicOperandKind.DeviceValue)
                                {
                                    // Example: Operand1 of kind DeviceState with value "1", a
                                    // two-operand operator and a DeviceValue Operand2 pass
                                    // Operand2's joined address along, so SetupOperand finds the
                                    // state for "1" on that address.
                                    strTmp = currentLogicConditions[i].Operand2;
                                }
                                else
                                {
                                    strTmp = "";
                                }
                                // Writes the DeviceValue1 text of this row and slot 0 of its
                                // hashtable entry. The parent node "ORCondition" routes the
                                // operand to ObjectgrdORConditions.
                                SetupOperand(currentLogicConditions[i].Operand1Kind, currentLogicConditions[i].Operand1, strTmp, "ORCondition", "Operand1", Globals.NameDataSetORCondictions, "DeviceValue1", _rowIndex);
                                // The Operator column is a string column, so the int is stored as
                                // its decimal text. That text is what the combo item values match
                                // against.
                                mDataSet.Tables[Globals.NameDataSetORCondictions].Rows[_rowIndex]["Operator"] = Convert.ToInt32(currentLogicConditions[i].Operator);
                                (((object[])ObjectgrdORConditions[Convert.ToString(dataRow["Guid"])])[1]) = currentOperator;

                                // One-operand operators get an empty second cell and a null slot
                                // 2, as the NOT handlers also produce.
                                if (currentOperator.RequestedOperands == 2)
                                {
                                    // Same pairing as above, but in the other direction: the first
                                    // operand supplies the address for a DeviceState second
                                    // operand.
                                    if (currentLogicConditions[i].Operand2Kind == BIGLogicOperandKind.DeviceState && currentLogicConditions[i].Operand1Kind == BIGLogicOperandKind.DeviceValue)
                                    {
                                        strTmp = currentLogicConditions[i].Operand1;
                                    }
                                    else
                                    {
                                        strTmp = "";
                                    }
                                    // Writes the DeviceValue2 text and slot 2 of the same entry.
                                    SetupOperand(currentLogicConditions[i].Operand2Kind, currentLogicConditions[i].Operand2, strTmp, "ORCondition", "Operand2", Globals.NameDataSetORCondictions, "DeviceValue2", _rowIndex);
                                }
                                else
                                {
                                    ((object[])ObjectgrdORConditions[Convert.ToString(dataRow["Guid"])])[2] = null;
                                    mDataSet.Tables[Globals.NameDataSetORCondictions].Rows[_rowIndex]["DeviceValue2"] = String.Empty;
                                }
                                // Negate is copied into the typed Deny column, so the check box
                                // shows it and the save loop reads it back unchanged.
                                mDataSet.Tables[Globals.NameDataSetORCondictions].Rows[_rowIndex]["Deny"] = currentLogicConditions[i].Negate;
                            }
                            else
                            {
                                // A non-numeric Operand2 throws here. The catch then ends the
                                // whole load, leaving only the rows added so far.
                                CalendarOR.Add(Convert.ToInt32(currentLogicConditions[i].Operand2));
                            }
                        }
                        else if (currentLogicConditions[i].Kind == BIGLogicConditionKind.AND)
                        {
                            // Same mapping as the OR branch, into the AND table and hashtable.
                            if (currentLogicConditions[i].Operator != BIGLogicOperator.MemberOfCalendar)
                            {
                                DataRow dataRow = mDataSet.Tables[Globals.NameDataSetANDCondicstions].NewRow();
                                dataRow["Guid"] = Guid.NewGuid().ToString("D");
                                mDataSet.Tables[Globals.NameDataSetANDCondicstions].Rows.Add(dataRow);
                                int _rowIndex = mDataSet.Tables[Globals.NameDataSetANDCondicstions].Rows.IndexOf(dataRow);
                                ObjectgrdANDConditions.Add(Convert.ToString(dataRow["Guid"]), new object[] { null, null, null });

                                Operator currentOperator = (Operator)Operators[Convert.ToInt32(currentLogicConditions[i].Operator)];

                                if (currentLogicConditions[i].Operand1Kind == BIGLogicOperandKind.DeviceState && currentOperator.RequestedOperands == 2 && currentLogicConditions[i].Operand2Kind == BIGLogicOperandKind.DeviceValue)
                                {
                                    strTmp = currentLogicConditions[i].Operand2;
                                }
                                else
                                {
                                    strTmp = "";
                                }
                                // The parent node "ANDCondition" sends the operand to
                                // ObjectgrdANDConditions. SetupOperand treats any value other than
                                // "ORCondition" the same way.
                                SetupOperand(currentLogicConditions[i].Operand1Kind, currentLogicConditions[i].Operand1, strTmp, "ANDCondition", "Operand1", Globals.NameDataSetANDCondicstions, "DeviceValue1", _rowIndex);
                                mDataSet.Tables[Globals.NameDataSetANDCondicstions].Rows[_rowIndex]["Operator"] = Convert.ToInt32(currentLogicConditions[i].Operator);
                                ((object[])ObjectgrdANDConditions[Convert.ToString(dataRow["Guid"])])[1] = currentOperator;

                                if (currentOperator.RequestedOperands == 2)
                                {
                                    if (currentLogicConditions[i].Operand2Kind == BIGLogicOperandKind.DeviceState && currentLogicConditions[i].Operand1Kind == BIGLogicOperandKind.DeviceValue)
                                    {
                                        strTmp = currentLogicConditions[i].Operand1;
                                    }
                                    else
                                    {
                                        strTmp = "";
                                    }
                                    SetupOperand(currentLogicConditions[i].Operand2Kind, currentLogicConditions[i].Operand2, strTmp, "ANDCondition", "Operand2", Globals.NameDataSetANDCondicstions, "DeviceValue2", _rowIndex);
                                }
                                else
                                {
                                    (((object[])ObjectgrdANDConditions[Convert.ToString(dataRow["Guid"])])[2]) = null;
                                    mDataSet.Tables[Globals.NameDataSetANDCondicstions].Rows[_rowIndex]["DeviceValue2"] = String.Empty;
                                }
                                mDataSet.Tables[Globals.NameDataSetANDCondicstions].Rows[_rowIndex]["Deny"] = currentLogicConditions[i].Negate;
                            }
                            else
                            {
                                // Same collection as for OR. A non-numeric Operand2 throws here as
                                // well and ends the load.
                                CalendarAND.Add(Convert.ToInt32(currentLogicConditions[i].Operand2));
                            }
                        }
                    }

                    // The merged calendar row is added only when at least one calendar condition
                    // of this kind exists.
                    if (CalendarOR.Count > 0)
                    {
                        // FixedValue and Calendar operands ignore the address argument, so an
                        // empty string is passed to both calls below.
                        strTmp = "";
                        DataRow dataRow = mDataSet.Tables[Globals.NameDataSetORCondictions].NewRow();
                        dataRow["Guid"] = Guid.NewGuid().ToString("D");
                        mDataSet.Tables[Globals.NameDataSetORCondictions].Rows.Add(dataRow);
                        int _rowIndex = mDataSet.Tables[Globals.NameDataSetORCondictions].Rows.IndexOf(dataRow);
                        ObjectgrdORConditions.Add(Convert.ToString(dataRow["Guid"]), new object[] { null, null, null });

                        // The stored Operand1 of the calendar conditions is not read back. The row
                        // is always rebuilt with the TODAY constant.
                        SetupOperand(BIGLogicOperandKind.FixedValue, "TODAY", strTmp, "ORCondition", "Operand1", Globals.NameDataSetORCondictions, "DeviceValue1", _rowIndex);
                        // The Operator cell gets Equal's integer, so the combo shows "=", while
                        // slot 1, set next, holds MemberOfCalendar.
                        mDataSet.Tables[Globals.NameDataSetORCondictions].Rows[_rowIndex]["Operator"] = Convert.ToInt32(BIGLogicOperator.Equal);
                        Operator currentOperator = (Operator)Operators[Convert.ToInt32(BIGLogicOperator.MemberOfCalendar)];
                        ((object[])ObjectgrdORConditions[Convert.ToString(dataRow["Guid"])])[1] = currentOperator;

                        // A logic stores one MemberOfCalendar condition per calendar, and the loop
                        // above collects their IDs per kind. They come back as a single grid row.
                        // For example, stored IDs 3 and 7 give "CALENDAR_3;7". SetupOperand strips
                        // the prefix, keeps "3;7" in the operand and shows the calendar names in
                        // the cell.
                        string strArray = "CALENDAR_" + String.Join(";", CalendarOR);
                        SetupOperand(BIGLogicOperandKind.Calendar, strArray, strTmp, "ORCondition", "Operand2", Globals.NameDataSetORCondictions, "DeviceValue2", _rowIndex);
                        // The row's Deny starts as false no matter what the stored calendar
                        // conditions held.
                        mDataSet.Tables[Globals.NameDataSetORCondictions].Rows[_rowIndex]["Deny"] = false;
                    }
                    if (CalendarAND.Count > 0)
                    {
                        strTmp = "";
                        DataRow dataRow = mDataSet.Tables[Globals.NameDataSetANDCondicstions].NewRow();
                        dataRow["Guid"] = Guid.NewGuid().ToString("D");
                        mDataSet.Tables[Globals.NameDataSetANDCondicstions].Rows.Add(dataRow);
                        int _rowIndex = mDataSet.Tables[Globals.NameDataSetANDCondicstions].Rows.IndexOf(dataRow);
                        ObjectgrdANDConditions.Add(Convert.ToString(dataRow["Guid"]), new object[] { null, null, null });

                        SetupOperand(BIGLogicOperandKind.FixedValue, "TODAY", strTmp, "ANDCondition", "Operand1", Globals.NameDataSetANDCondicstions, "DeviceValue1", _rowIndex);
                        mDataSet.Tables[Globals.NameDataSetANDCondicstions].Rows[_rowIndex]["Operator"] = Convert.ToInt32(BIGLogicOperator.Equal);
                        Operator currentOperator = (Operator)Operators[Convert.ToInt32(BIGLogicOperator.MemberOfCalendar)];
                        ((object[])ObjectgrdANDConditions[Convert.ToString(dataRow["Guid"])])[1] = currentOperator;

                        string strArray = "CALENDAR_" + String.Join<int>(";", CalendarAND);
                        SetupOperand(BIGLogicOperandKind.Calendar, strArray, strTmp, "ANDCondition", "Operand2", Globals.NameDataSetANDCondicstions, "DeviceValue2", _rowIndex);
                        mDataSet.Tables[Globals.NameDataSetANDCondicstions].Rows[_rowIndex]["Deny"] = false;
                    }
                }
            }
            catch (Exception exc)
            {
                // The catch ends the whole load at the first failure. Rows already added keep
                // their hashtable entries, later stored conditions are not shown, and a
                // confirmation would then write back only what is shown.
                Globals.BigLogger.Log(99, this.GetType().Name, "LoadConditions", exc.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(exc.Message);
                }
            }
        }
        /// <summary>
        /// Writes the display text of one operand into the given cell and stores the operand in
        /// slot 0 or slot 2 of the row's hashtable entry, chosen by ColumnName. Errors are only
        /// logged.
        /// </summary>
        private void SetupOperand(BIGLogicOperandKind OperandKind, string Value, string AddressStateValue, string ParentNode, string NodeName, string TabName, string ColumnName, int RowIndex)
        {
            // Stays null when OperandKind matches no case, and the slot write after the switch
            // then stores that null.
            Operand newOperand = null;
            try
            {
                switch (OperandKind)
                {
                    case BIGLogicOperandKind.DeviceValue:
                        string strLocal;
                        string strIDSrv;
                        Address Address;

                        // Value holds the joined address form; the local part is what the cell
                        // shows.
                        BIG.Static.BIG.AddressSplit(Value, out strLocal, out strIDSrv);
                        // Resolves the split pair in the logged user's address tree, with the same
                        // argument order btnInsertAddress_ItemClick uses. A null result still
                        // yields an operand, only without an Address.
                        Address = Globals.BIGSrv3.UserLoggedTree.Address2Address(strIDSrv, strLocal);

                        newOperand = new Operand();
                        newOperand.Kind = BIGLogicOperandKind.DeviceValue;
                        newOperand.Address = Address;
                        // The whole joined Value is kept, not the local part, so saving writes
                        // back exactly the text that was loaded.
                        newOperand.Value = Value;

                        if (Address != null)
                        {
                            // Example: local part "A1" on an address named "Pump" shows "A1 Pump".
                            // An address that is not found shows just "A1".
                            mDataSet.Tables[TabName].Rows[RowIndex][ColumnName] = strLocal + " " + Address.Name;
                        }
                        else
                        {
                            mDataSet.Tables[TabName].Rows[RowIndex][ColumnName] = strLocal;
                        }
                        break;

                    case BIGLogicOperandKind.DeviceState:
                        // The address comes from the other operand, while Value is the state value
                        // itself.
                        BIG.Static.BIG.AddressSplit(AddressStateValue, out strLocal, out strIDSrv);
                        Address = Globals.BIGSrv3.UserLoggedTree.Address2Address(strIDSrv, strLocal);

                        newOperand = new Operand();
                        newOperand.Kind = BIGLogicOperandKind.DeviceState;
                        // Value is the state value, never an address. Address and AddressState are
                        // set only when the partner address resolves and has states.
                        newOperand.Value = Value;

                        if (Address != null)
                        {
                            if (Address.StatesCount > 0)
                            {
                                newOperand.Address = Address;
                                // A single changeable state is used whatever the value is;
                                // otherwise the state is looked up by value.
                                if (Address.SingleChangeableState)
                                {
                                    newOperand.AddressState = Address.States(0);
                                }
                                else
                                {
                                    // A null result is handled by the display code below.
                                    newOperand.AddressState = Address.GetStateByValue(Value);
                                }

                                // With no matching state, the raw value is shown.
                                if (newOperand.AddressState == null)
                                {
                                    mDataSet.Tables[TabName].Rows[RowIndex][ColumnName] = Value;
                                }
                                else
                                {
                                    // Example: state "On" with value "1" shows "On: 1".
                                    mDataSet.Tables[TabName].Rows[RowIndex][ColumnName] = newOperand.AddressState.Name + ": " + Value;
                                }
                            }
                            else
                            {
                                // The address has no states, so Address and AddressState stay
                                // unset and only the raw value is shown.
                                mDataSet.Tables[TabName].Rows[RowIndex][ColumnName] = Value;
                            }
                        }
                        else
                        {
                            mDataSet.Tables[TabName].Rows[RowIndex][ColumnName] = Value;
                        }
                        break;

                    case BIGLogicOperandKind.Calendar:
                        newOperand = new Operand();
                        newOperand.Kind = BIGLogicOperandKind.Calendar;

                        string tmpValue = Value;
                        // Only a value carrying the "CALENDAR_" prefix is translated into names.
                        // Any other value is shown as it is.
                        if (Value.StartsWith("CALENDAR_"))
                        {
                            // Replace removes every occurrence of "CALENDAR_", so "CALENDAR_3;7"
                            // becomes "3;7".
                            newOperand.Value = Value.Replace("CALENDAR_", "");
                            tmpValue = "";
                            // Only IDs present in CalendarList get a name. An ID of an inactive
                            // calendar, or of one for another language, stays in Value but is
                            // missing from the cell. Names follow CalendarList order, which is by
                            // NAME, not stored order.
                            List<BIGCalendarDB> currentCalendars = CalendarList.FindAll(calendar => newOperand.Value.Split(';').Contains(calendar.ID.ToString()));

                            // Builds "A;B;" for calendars A and B, the same shape
                            // ppmDeviceValue_CloseUp writes for checked items.
                            for (int i = 0; i < currentCalendars.Count; i++)
                            {
                                tmpValue += currentCalendars[i].Name + ";";
                            }
                        }

                        mDataSet.Tables[TabName].Rows[RowIndex][ColumnName] = tmpValue;
                        break;

                    case BIGLogicOperandKind.FixedValue:
                        newOperand = new Operand();
                        newOperand.Kind = BIGLogicOperandKind.FixedValue;
                        newOperand.Value = Value;

                        // An unknown constant key makes this cast yield null, and reading
                        // DisplayName throws. The catch logs it and the slot below is never set,
                        // so RowCompleted rejects the row.
                        mDataSet.Tables[TabName].Rows[RowIndex][ColumnName] = ((Costant)Costants[newOperand.Value]).DisplayName;

                        break;
                }

                // An OperandKind missing from the switch stores null, so the row fails
                // RowCompleted.
                if (ParentNode == "ORCondition")
                {
                    // The slot is picked from ColumnName alone: "DeviceValue1" means slot 0 and
                    // any other name means slot 2. The entry is found through the row's Guid cell,
                    // so it has to exist before this call.
                    if (ColumnName == "DeviceValue1")
                    {
                        ((object[])ObjectgrdORConditions[mDataSet.Tables[TabName].Rows[RowIndex]["Guid"].ToString()])[0] = newOperand;
                    }
                    else
                    {
                        ((object[])ObjectgrdORConditions[mDataSet.Tables[TabName].Rows[RowIndex]["Guid"].ToString()])[2] = newOperand;
                    }
                }
                else
                {
                    if (ColumnName == "DeviceValue1")
                    {
                        ((object[])ObjectgrdANDConditions[mDataSet.Tables[TabName].Rows[RowIndex]["Guid"].ToString()])[0] = newOperand;
                    }
                    else
                    {
                        ((object[])ObjectgrdANDConditions[mDataSet.Tables[TabName].Rows[RowIndex]["Guid"].ToString()])[2] = newOperand;
                    }
                }
            }
            catch (Exception exc)
            {
                // Only logged, even in debug. The cell may already show new text while the slot
                // keeps its old value, or the slot may never be set.
                Globals.BigLogger.Log(99, this.GetType().Name, "SetupOperand", exc.Message);
            }
        }

        /// <summary>
        /// Configures the AND view in code, adds its five columns in the order the index constants
        /// assume, creates its combo and check editors, hooks its mouse and cell handlers and
        /// finally binds the AND table. It needs the AND table to exist already, and the combo
        /// items can only be added after it.
        /// </summary>
        private void LoadSettingsgrdANDConditions()
        {
            try
            {
                // Sets the AND grid up in code. The Guid column stays hidden but must exist, since
                // every handler reads the hashtable key from it.
                grdANDConditionsView.RowHeight = 30;
                grdANDConditionsView.Appearance.VertLine.BackColor = Color.Black;
                grdANDConditionsView.Appearance.HorzLine.BackColor = Color.Black;

                // Menus and customizing are switched off, so users cannot move, hide, group or
                // filter columns, and the column order the index constants rely on stays fixed.
                grdANDConditionsView.OptionsMenu.EnableColumnMenu = false;
                grdANDConditionsView.OptionsMenu.EnableFooterMenu = false;
                grdANDConditionsView.OptionsMenu.EnableGroupPanelMenu = false;
                grdANDConditionsView.OptionsCustomization.AllowColumnMoving = false;
                grdANDConditionsView.OptionsCustomization.AllowFilter = false;
                grdANDConditionsView.OptionsCustomization.AllowGroup = false;
                grdANDConditionsView.OptionsCustomization.AllowQuickHideColumns = false;
                grdANDConditionsControl.EmbeddedNavigator.Name = string.Empty;
                grdANDConditionsControl.MainView = grdANDConditionsView;

                grdANDConditionsView.OptionsView.ShowIndicator = false;
                grdANDConditionsView.OptionsView.ShowGroupPanel = false;
                grdANDConditionsView.OptionsSelection.EnableAppearanceHideSelection = false;
                grdANDConditionsView.OptionsBehavior.KeepFocusedRowOnUpdate = false;

                grdANDConditionsControl.ViewCollection.AddRange(new BaseView[] {
                grdANDConditionsView});

                grdANDConditionsView.GridControl = grdANDConditionsControl;
                grdANDConditionsView.GroupSummary.AddRange(new GridSummaryItem[] {
                new GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "")});
                grdANDConditionsView.Name = "grdANDConditions";

                grdANDConditions_Col_Guid.FieldName = "Guid";
                grdANDConditions_Col_Guid.Name = "grdANDConditions_Col_Guid";
                grdANDConditions_Col_Guid.Visible = false;
                grdANDConditions_Col_Guid.VisibleIndex = 0;
                grdANDConditions_Col_Guid.Width = 10;
                grdANDConditions_Col_Guid.OptionsColumn.AllowEdit = false;

                // Both operand columns share the same caption text.
                grdANDConditions_Col_DeviceValue1.Caption = ml.ml_string(650, "Indirizzo - Valore");
                grdANDConditions_Col_DeviceValue1.FieldName = "DeviceValue1";
                grdANDConditions_Col_DeviceValue1.Name = "grdANDConditions_Col_DeviceValue1";
                grdANDConditions_Col_DeviceValue1.Visible = true;
                grdANDConditions_Col_DeviceValue1.VisibleIndex = 1;
                grdANDConditions_Col_DeviceValue1.Width = 50;
                // Operand cells are not edited in place; their values come only from the
                // right-click menu.
                grdANDConditions_Col_DeviceValue1.OptionsColumn.AllowEdit = false;

                // Apart from Deny, this is the only column left editable. Its combo editor is
                // attached further down.
                grdANDConditions_Col_Operator.Caption = ml.ml_string(651, "Operatore");
                grdANDConditions_Col_Operator.FieldName = "Operator";
                grdANDConditions_Col_Operator.Name = "grdANDConditions_Col_Operator";
                grdANDConditions_Col_Operator.Visible = true;
                grdANDConditions_Col_Operator.VisibleIndex = 2;
                grdANDConditions_Col_Operator.Width = 20;
                grdANDConditions_Col_Operator.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                grdANDConditions_Col_Operator.AppearanceCell.Options.UseTextOptions = true;

                grdANDConditions_Col_DeviceValue2.Caption = ml.ml_string(650, "Indirizzo - Valore");
                grdANDConditions_Col_DeviceValue2.FieldName = "DeviceValue2";
                grdANDConditions_Col_DeviceValue2.Name = "grdANDConditions_Col_DeviceValue2";
                grdANDConditions_Col_DeviceValue2.Visible = true;
                grdANDConditions_Col_DeviceValue2.VisibleIndex = 3;
                grdANDConditions_Col_DeviceValue2.Width = 50;
                grdANDConditions_Col_DeviceValue2.OptionsColumn.AllowEdit = false;

                // Deny keeps in-place editing, so the check toggles right in the grid as long as
                // ShowingEditor lets the editor open.
                grdANDConditions_Col_Deny.Caption = ml.ml_string(652, "Nega");
                grdANDConditions_Col_Deny.FieldName = "Deny";
                grdANDConditions_Col_Deny.Name = "grdANDConditions_Col_Deny";
                grdANDConditions_Col_Deny.Visible = true;
                grdANDConditions_Col_Deny.VisibleIndex = 4;
                grdANDConditions_Col_Deny.Width = 10;

                // Adding in this order gives the column indexes 0 to 4 that the constants name.
                // The Columns[n] lookups below would hit other columns if the order changed.
                grdANDConditionsView.Columns.Add(grdANDConditions_Col_Guid);
                grdANDConditionsView.Columns.Add(grdANDConditions_Col_DeviceValue1);
                grdANDConditionsView.Columns.Add(grdANDConditions_Col_Operator);
                grdANDConditionsView.Columns.Add(grdANDConditions_Col_DeviceValue2);
                grdANDConditionsView.Columns.Add(grdANDConditions_Col_Deny);


                grdANDConditionsView.Columns[grdANDConditions_Col_Guid_Index].Visible = false;

                // A new combo each time this runs. The field always points at the latest one, and
                // that is the one CommandsConfiguration_Load fills.
                grdANDConditions_cboOperator = new RepositoryItemImageComboBox();
                grdANDConditions_cboOperator.AppearanceDropDown.TextOptions.HAlignment = HorzAlignment.Center;
                grdANDConditions_cboOperator.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
                grdANDConditions_cboOperator.AppearanceFocused.TextOptions.HAlignment = HorzAlignment.Center;
                grdANDConditions_cboOperator.DropDownItemHeight = 30;
                // The combo maps the string cell to an item by value, so the cell shows the symbol
                // caption while storing the integer text.
                grdANDConditionsView.Columns[grdANDConditions_Col_Operator_Index].ColumnEdit = grdANDConditions_cboOperator;


                // Kept only by the column, with no field, since no handler reads it.
                RepositoryItemCheckEdit grdANDConditions_ckDeny = new RepositoryItemCheckEdit();
                grdANDConditions_ckDeny.AutoHeight = false;
                grdANDConditions_ckDeny.Name = "grdANDConditions_ckDeny";
                grdANDConditionsView.Columns[grdANDConditions_Col_Deny_Index].ColumnEdit = grdANDConditions_ckDeny;



                // Fonts and text colors come from WCSStyle for every part of the view, and the
                // focused row and cell get one fixed background color.
                grdANDConditionsView.Appearance.FocusedCell.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdANDConditionsView.Appearance.FocusedCell.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdANDConditionsView.Appearance.FocusedRow.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdANDConditionsView.Appearance.FocusedRow.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdANDConditionsView.Appearance.Row.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdANDConditionsView.Appearance.Row.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdANDConditionsView.Appearance.HeaderPanel.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdANDConditionsView.Appearance.HeaderPanel.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdANDConditionsView.Appearance.ViewCaption.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdANDConditionsView.Appearance.ViewCaption.Font = global::WCS.Globals.WCSStyle.GeneralFont;

                grdANDConditionsView.Appearance.FocusedRow.BackColor = Color.FromArgb(182, 196, 226);
                grdANDConditionsView.Appearance.FocusedCell.BackColor = Color.FromArgb(182, 196, 226);

                // Removing the handler first keeps it attached exactly once, even if this setup
                // runs again.
                grdANDConditionsView.MouseDown -= new System.Windows.Forms.MouseEventHandler(grdANDConditionsView_MouseDown);
                grdANDConditionsView.MouseDown += new System.Windows.Forms.MouseEventHandler(grdANDConditionsView_MouseDown);

                grdANDConditionsView.CellValueChanged -= new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(grdANDConditionsView_CellValueChanged);
                grdANDConditionsView.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(grdANDConditionsView_CellValueChanged);

                grdANDConditionsView.CellValueChanging -= new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(grdANDConditionsView_CellValueChanging);
                grdANDConditionsView.CellValueChanging += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(grdANDConditionsView_CellValueChanging);

                //carico la dataSource
                grdANDConditionsControl.DataSource = mDataSet.Tables[Globals.NameDataSetANDCondicstions];
            }
            catch (Exception exc)
            {
                // Only logged here, without the debug message box the OR setup shows. A failure
                // can leave the AND grid unbound or its combo field null.
                Globals.BigLogger.Log(99, this.GetType().Name, "LoadSettingsgrdANDConditions", exc.Message);
            }
        }

        /// <summary>
        /// Updates slot 1 while the combo value is still changing, so the menus see the new
        /// operator before the edit is committed.
        /// </summary>
        private void grdANDConditionsView_CellValueChanging(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            try
            {
                // The guard keeps empty or null combo values away from Convert.ToInt32. e.Value is
                // the item's text value, for example "1" for the > item, which then selects that
                // Operators entry.
                if (e.Column == grdANDConditions_Col_Operator && e.Value != null && e.Value.ToString() != "")
                {
                    ((object[])ObjectgrdANDConditions[grdANDConditionsView.GetFocusedRowCellValue(grdANDConditions_Col_Guid).ToString()])[1] = (Operator)Operators[Convert.ToInt32(e.Value)];

                    // NOT is recognised by its display name, the same test the commit handler and
                    // the MouseDown handlers use.
                    if (((Operator)Operators[Convert.ToInt32(e.Value)]).DisplayName == "NOT")
                    {
                        // Only the cell text is blanked here. Slot 2 is dropped by the commit
                        // handler below.
                        grdANDConditionsView.SetFocusedRowCellValue(grdANDConditions_Col_DeviceValue2, "");
                    }
                }
            }
            catch (Exception exc)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "grdANDConditionsView_CellValueChanged", exc.Message);
            }
        }

        /// <summary>
        /// Runs on commit and also drops slot 2 when the operator becomes NOT.
        /// </summary>
        private void grdANDConditionsView_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            try
            {
                // Unlike the Changing handler there is no empty-value guard here. A value that is
                // not an integer text makes Convert.ToInt32 throw, and the catch only logs it.
                if (e.Column == grdANDConditions_Col_Operator)
                {
                    ((object[])ObjectgrdANDConditions[grdANDConditionsView.GetFocusedRowCellValue(grdANDConditions_Col_Guid).ToString()])[1] = (Operator)Operators[Convert.ToInt32(e.Value)];

                    if (((Operator)Operators[Convert.ToInt32(e.Value)]).DisplayName == "NOT")
                    {
                        // Clears the text and slot 2 together, so switching back to a two-operand
                        // operator needs a new second operand before the row counts as complete.
                        grdANDConditionsView.SetFocusedRowCellValue(grdANDConditions_Col_DeviceValue2, "");
                        ((object[])ObjectgrdANDConditions[grdANDConditionsView.GetRowCellValue(grdANDConditionsView.FocusedRowHandle, grdANDConditions_Col_Guid).ToString()])[2] = null;
                    }
                }
            }
            catch (Exception exc)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "grdANDConditionsView_CellValueChanged", exc.Message);
            }
        }

        /// <summary>
        /// Right-clicking an operand cell opens the value menu for the focused row of the AND grid.
        /// </summary>
        private void grdANDConditionsView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Right)
                {
                    // Hit testing uses the mouse position relative to the view, as the event
                    // supplies it.
                    GridHitInfo hitInfo = grdANDConditionsView.CalcHitInfo(new Point(e.X, e.Y));
                    // Only data cells react. Clicks on headers and empty areas do nothing.
                    if (hitInfo.HitTest == GridHitTest.RowCell)
                    {
                        // The Operator, Deny and Guid cells never open the value menu.
                        if (hitInfo.Column == grdANDConditions_Col_DeviceValue1 || hitInfo.Column == grdANDConditions_Col_DeviceValue2)
                        {
                            // Calendar rows open the menu only from the second operand cell; other
                            // rows open it from either operand cell.
                            if ((((Operator)((object[])ObjectgrdANDConditions[grdANDConditionsView.GetRowCellValue(grdANDConditionsView.FocusedRowHandle, grdANDConditions_Col_Guid).ToString()])[1] != Operators[Convert.ToInt32(BIGLogicOperator.MemberOfCalendar)])) || (hitInfo.Column == grdANDConditions_Col_DeviceValue2 && ((Operator)((object[])ObjectgrdANDConditions[grdANDConditionsView.GetRowCellValue(grdANDConditionsView.FocusedRowHandle, grdANDConditions_Col_Guid).ToString()])[1] == Operators[Convert.ToInt32(BIGLogicOperator.MemberOfCalendar)])))
                            {
                                // Both fields are read by the menu handlers after this handler has
                                // returned, so they must be set before ShowPopup.
                                CurrentgrdSelected = "AND";
                                CurrentColSelected = hitInfo.Column;

                                if (hitInfo.Column == grdANDConditions_Col_DeviceValue2)
                                {
                                    // A row without an operator yet also opens the menu from its
                                    // second cell.
                                    if (((object[])ObjectgrdANDConditions[grdANDConditionsView.GetFocusedRowCellValue(grdANDConditions_Col_Guid).ToString()])[1] != null)
                                    {
                                        // A NOT row has no second operand, so its second cell
                                        // opens no menu.
                                        if (((Operator)((object[])ObjectgrdANDConditions[grdANDConditionsView.GetFocusedRowCellValue(grdANDConditions_Col_Guid).ToString()])[1]).DisplayName != "NOT")
                                        {
                                            grdANDConditionsView_MouseDownCheckbtnToShow();
                                            // ShowPopup needs screen coordinates, so the event
                                            // point is converted through the grid control.
                                            ppmDeviceValue.ShowPopup(grdANDConditionsControl.PointToScreen(new Point(e.X, e.Y)));
                                        }
                                    }
                                    else
                                    {
                                        grdANDConditionsView_MouseDownCheckbtnToShow();
                                        ppmDeviceValue.ShowPopup(grdANDConditionsControl.PointToScreen(new Point(e.X, e.Y)));
                                    }
                                }
                                else
                                {
                                    grdANDConditionsView_MouseDownCheckbtnToShow();
                                    ppmDeviceValue.ShowPopup(grdANDConditionsControl.PointToScreen(new Point(e.X, e.Y)));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "grdANDConditionsView_MouseDown", exc.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(exc.Message);
                }
            }
        }

        /// <summary>
        /// Same setup as the AND grid, except that filtering and focus are also switched off on the
        /// operand columns.
        /// </summary>
        private void LoadSettingsgrdORConditions()
        {
            try
            {
                grdORConditionsView.RowHeight = 30;
                grdORConditionsView.Appearance.VertLine.BackColor = Color.Black;
                grdORConditionsView.Appearance.HorzLine.BackColor = Color.Black;

                grdORConditionsView.OptionsMenu.EnableColumnMenu = false;
                grdORConditionsView.OptionsMenu.EnableFooterMenu = false;
                grdORConditionsView.OptionsMenu.EnableGroupPanelMenu = false;
                grdORConditionsView.OptionsCustomization.AllowColumnMoving = false;
                grdORConditionsView.OptionsCustomization.AllowFilter = false;
                grdORConditionsView.OptionsCustomization.AllowGroup = false;
                grdORConditionsView.OptionsCustomization.AllowQuickHideColumns = false;
                grdORConditionsControl.EmbeddedNavigator.Name = string.Empty;
                grdORConditionsControl.MainView = grdORConditionsView;

                grdORConditionsView.OptionsView.ShowIndicator = false;
                grdORConditionsView.OptionsView.ShowGroupPanel = false;
                grdORConditionsView.OptionsSelection.EnableAppearanceHideSelection = false;
                grdORConditionsView.OptionsBehavior.KeepFocusedRowOnUpdate = false;

                grdORConditionsControl.ViewCollection.AddRange(new BaseView[] {
                grdORConditionsView});

                grdORConditionsView.GridControl = grdORConditionsControl;
                grdORConditionsView.GroupSummary.AddRange(new GridSummaryItem[] {
                new GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "")});
                grdORConditionsView.Name = "grdORConditions";

                grdORConditions_Col_Guid.FieldName = "Guid";
                grdORConditions_Col_Guid.Name = "grdORConditions_Col_Guid";
                grdORConditions_Col_Guid.Visible = false;
                grdORConditions_Col_Guid.VisibleIndex = 0;
                grdORConditions_Col_Guid.Width = 10;
                grdORConditions_Col_Guid.OptionsColumn.AllowEdit = false;
                grdORConditions_Col_Guid.OptionsFilter.AllowFilter = false;

                grdORConditions_Col_DeviceValue1.Caption = ml.ml_string(650, "Indirizzo - Valore");
                grdORConditions_Col_DeviceValue1.FieldName = "DeviceValue1";
                grdORConditions_Col_DeviceValue1.Name = "grdORConditions_Col_DeviceValue1";
                grdORConditions_Col_DeviceValue1.Visible = true;
                grdORConditions_Col_DeviceValue1.VisibleIndex = 1;
                grdORConditions_Col_DeviceValue1.Width = 50;
                grdORConditions_Col_DeviceValue1.OptionsColumn.AllowEdit = false;
                grdORConditions_Col_DeviceValue1.OptionsFilter.AllowFilter = false;
                grdORConditions_Col_DeviceValue1.OptionsColumn.AllowFocus = false;

                grdORConditions_Col_Operator.Caption = ml.ml_string(651, "Operatore");
                grdORConditions_Col_Operator.FieldName = "Operator";
                grdORConditions_Col_Operator.Name = "grdORConditions_Col_Operator";
                grdORConditions_Col_Operator.Visible = true;
                grdORConditions_Col_Operator.VisibleIndex = 2;
                grdORConditions_Col_Operator.Width = 20;
                grdORConditions_Col_Operator.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                grdORConditions_Col_Operator.AppearanceCell.Options.UseTextOptions = true;
                grdORConditions_Col_Operator.OptionsFilter.AllowFilter = false;

                grdORConditions_Col_DeviceValue2.Caption = ml.ml_string(650, "Indirizzo - Valore");
                grdORConditions_Col_DeviceValue2.FieldName = "DeviceValue2";
                grdORConditions_Col_DeviceValue2.Name = "grdORConditions_Col_DeviceValue2";
                grdORConditions_Col_DeviceValue2.Visible = true;
                grdORConditions_Col_DeviceValue2.VisibleIndex = 3;
                grdORConditions_Col_DeviceValue2.Width = 50;
                grdORConditions_Col_DeviceValue2.OptionsColumn.AllowEdit = false;
                grdORConditions_Col_DeviceValue2.OptionsFilter.AllowFilter = false;
                grdORConditions_Col_DeviceValue2.OptionsColumn.AllowFocus = false;

                grdORConditions_Col_Deny.Caption = ml.ml_string(652, "Nega");
                grdORConditions_Col_Deny.FieldName = "Deny";
                grdORConditions_Col_Deny.Name = "grdORConditions_Col_Deny";
                grdORConditions_Col_Deny.Visible = true;
                grdORConditions_Col_Deny.VisibleIndex = 4;
                grdORConditions_Col_Deny.Width = 10;
                grdORConditions_Col_Deny.OptionsFilter.AllowFilter = false;

                // Same add order as the AND grid, so the OR and AND index constants hold the same
                // values.
                grdORConditionsView.Columns.Add(grdORConditions_Col_Guid);
                grdORConditionsView.Columns.Add(grdORConditions_Col_DeviceValue1);
                grdORConditionsView.Columns.Add(grdORConditions_Col_Operator);
                grdORConditionsView.Columns.Add(grdORConditions_Col_DeviceValue2);
                grdORConditionsView.Columns.Add(grdORConditions_Col_Deny);


                grdORConditionsView.Columns[grdORConditions_Col_Guid_Index].Visible = false;

                grdORConditions_cboOperator = new RepositoryItemImageComboBox();
                grdORConditions_cboOperator.AppearanceDropDown.TextOptions.HAlignment = HorzAlignment.Center;
                grdORConditions_cboOperator.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
                // Only the OR combo sets its text color explicitly, to black.
                grdORConditions_cboOperator.Appearance.ForeColor = System.Drawing.Color.Black;
                grdORConditions_cboOperator.Appearance.Options.UseForeColor = true;
                grdORConditions_cboOperator.AppearanceFocused.TextOptions.HAlignment = HorzAlignment.Center;
                grdORConditions_cboOperator.DropDownItemHeight = 30;
                grdORConditionsView.Columns[grdORConditions_Col_Operator_Index].ColumnEdit = grdORConditions_cboOperator;


                RepositoryItemCheckEdit grdORConditions_ckDeny = new RepositoryItemCheckEdit();
                grdORConditions_ckDeny.AutoHeight = false;
                grdORConditions_ckDeny.Name = "grdORConditions_ckDeny";
                grdORConditionsView.Columns[grdORConditions_Col_Deny_Index].ColumnEdit = grdORConditions_ckDeny;


                grdORConditionsView.Appearance.FocusedCell.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdORConditionsView.Appearance.FocusedCell.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdORConditionsView.Appearance.FocusedRow.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdORConditionsView.Appearance.FocusedRow.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdORConditionsView.Appearance.Row.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdORConditionsView.Appearance.Row.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdORConditionsView.Appearance.HeaderPanel.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdORConditionsView.Appearance.HeaderPanel.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdORConditionsView.Appearance.ViewCaption.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdORConditionsView.Appearance.ViewCaption.Font = global::WCS.Globals.WCSStyle.GeneralFont;

                grdORConditionsView.Appearance.FocusedRow.BackColor = Color.FromArgb(182, 196, 226);
                grdORConditionsView.Appearance.FocusedCell.BackColor = Color.FromArgb(182, 196, 226);

                grdORConditionsView.MouseDown -= new System.Windows.Forms.MouseEventHandler(grdORConditionsView_MouseDown);
                grdORConditionsView.MouseDown += new System.Windows.Forms.MouseEventHandler(grdORConditionsView_MouseDown);

                grdORConditionsView.CellValueChanged -= new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(grdORConditionsView_CellValueChanged);
                grdORConditionsView.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(grdORConditionsView_CellValueChanged);

                grdORConditionsView.CellValueChanging -= new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(grdORConditionsView_CellValueChanging);
                grdORConditionsView.CellValueChanging += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(grdORConditionsView_CellValueChanging);

                //carico la dataSource
                grdORConditionsControl.DataSource = mDataSet.Tables[Globals.NameDataSetORCondictions];
            }
            catch (Exception exc)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "LoadSettingsgrdORConditions", exc.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(exc.Message);
                }
            }
        }

        /// <summary>
        /// OR counterpart of grdANDConditionsView_CellValueChanging.
        /// </summary>
        private void grdORConditionsView_CellValueChanging(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            try
            {
                // Convert.ToInt32 would throw on an empty string. Clearing the combo therefore
                // leaves slot 1 unchanged.
                if (e.Column == grdORConditions_Col_Operator && e.Value != null && e.Value.ToString() != "")
                {
                    ((object[])ObjectgrdORConditions[grdORConditionsView.GetFocusedRowCellValue(grdORConditions_Col_Guid).ToString()])[1] = (Operator)Operators[Convert.ToInt32(e.Value)];

                    // NOT leaves the second operand unused, so its cell text is blanked as soon as
                    // NOT is picked.
                    if (((Operator)Operators[Convert.ToInt32(e.Value)]).DisplayName == "NOT")
                    {
                        grdORConditionsView.SetFocusedRowCellValue(grdORConditions_Col_DeviceValue2, "");
                    }
                }
            }
            catch (Exception exc)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "grdORConditionsView_CellValueChanging", exc.Message);
            }
        }

        /// <summary>
        /// Unlike the AND handler, slot 1 is kept up to date only by the Changing handler.
        /// </summary>
        private void grdORConditionsView_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            try
            {
                // The operand in slot 2 is dropped only once the value is committed. RowCompleted
                // then needs only slot 0 for a one-operand operator.
                if (e.Column == grdORConditions_Col_Operator && ((Operator)Operators[Convert.ToInt32(e.Value)]).DisplayName == "NOT")
                {
                    grdORConditionsView.SetFocusedRowCellValue(grdORConditions_Col_DeviceValue2, "");
                    ((object[])ObjectgrdORConditions[grdORConditionsView.GetRowCellValue(grdORConditionsView.FocusedRowHandle, grdORConditions_Col_Guid).ToString()])[2] = null;
                }
            }
            catch (Exception exc)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "grdORConditionsView_CellValueChanged", exc.Message);
            }
        }

        /// <summary>
        /// OR counterpart of grdANDConditionsView_MouseDown, with the same rules on which cells
        /// open the menu.
        /// </summary>
        private void grdORConditionsView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Right)
                {
                    GridHitInfo hitInfo = grdORConditionsView.CalcHitInfo(new Point(e.X, e.Y));

                    if (hitInfo.HitTest == GridHitTest.RowCell)
                    {
                        if (hitInfo.Column == grdORConditions_Col_DeviceValue1 || hitInfo.Column == grdORConditions_Col_DeviceValue2)
                        {
                            if ((((Operator)((object[])ObjectgrdORConditions[grdORConditionsView.GetRowCellValue(grdORConditionsView.FocusedRowHandle, grdORConditions_Col_Guid).ToString()])[1] != Operators[Convert.ToInt32(BIGLogicOperator.MemberOfCalendar)])) || (hitInfo.Column == grdORConditions_Col_DeviceValue2 && ((Operator)((object[])ObjectgrdORConditions[grdORConditionsView.GetRowCellValue(grdORConditionsView.FocusedRowHandle, grdORConditions_Col_Guid).ToString()])[1] == Operators[Convert.ToInt32(BIGLogicOperator.MemberOfCalendar)])))
                            {
                                // Set only when the menu is about to open. A right-click on any
                                // other cell keeps the previous grid and column.
                                CurrentgrdSelected = "OR";
                                CurrentColSelected = hitInfo.Column;

                                if (hitInfo.Column == grdORConditions_Col_DeviceValue2)
                                {
                                    if (((object[])ObjectgrdORConditions[grdORConditionsView.GetFocusedRowCellValue(grdORConditions_Col_Guid).ToString()])[1] != null)
                                    {
                                        if (((Operator)((object[])ObjectgrdORConditions[grdORConditionsView.GetFocusedRowCellValue(grdORConditions_Col_Guid).ToString()])[1]).DisplayName != "NOT")
                                        {
                                            grdORConditionsView_MouseDownCheckbtnToShow();
                                            ppmDeviceValue.ShowPopup(grdORConditionsControl.PointToScreen(new Point(e.X, e.Y)));
                                        }
                                    }
                                    else
                                    {
                                        grdORConditionsView_MouseDownCheckbtnToShow();
                                        ppmDeviceValue.ShowPopup(grdORConditionsControl.PointToScreen(new Point(e.X, e.Y)));
                                    }
                                }
                                else
                                {
                                    grdORConditionsView_MouseDownCheckbtnToShow();
                                    ppmDeviceValue.ShowPopup(grdORConditionsControl.PointToScreen(new Point(e.X, e.Y)));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "grdORConditionsView_MouseDown", exc.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(exc.Message);
                }
            }
        }

        /// <summary>
        /// Picks which entries of the value menu are visible for the focused OR row. Calendar rows
        /// see only the calendar entry.
        /// </summary>
        private void grdORConditionsView_MouseDownCheckbtnToShow()
        {
            // Rows without an operator, or with a non-calendar operator, see every entry,
            // including the calendar one. That lets a fresh row be turned into a calendar row.
            if (((object[])ObjectgrdORConditions[grdORConditionsView.GetFocusedRowCellValue(grdORConditions_Col_Guid).ToString()])[1] == null ||
                (((object[])ObjectgrdORConditions[grdORConditionsView.GetFocusedRowCellValue(grdORConditions_Col_Guid).ToString()])[1] != null && ((Operator)((object[])ObjectgrdORConditions[grdORConditionsView.GetFocusedRowCellValue(grdORConditions_Col_Guid).ToString()])[1]).Kind != BIGLogicOperator.MemberOfCalendar))
            {
                // Makes every link visible again, undoing the hiding that a calendar row caused on
                // an earlier call.
                for (int i = 0; i < ppmDeviceValue.ItemLinks.Count; i++)
                {
                    ppmDeviceValue.ItemLinks[i].Visible = true;
                }
            }
            else
            {
                // Hides every link except the last one, then shows index 3. Calendar rows
                // therefore expect exactly four links, with the calendar entry fourth and last.
                for (int i = 0; i < ppmDeviceValue.ItemLinks.Count - 1; i++)
                {
                    ppmDeviceValue.ItemLinks[i].Visible = false;
                }
                ppmDeviceValue.ItemLinks[3].Visible = true;
            }
        }

        /// <summary>
        /// AND counterpart of grdORConditionsView_MouseDownCheckbtnToShow.
        /// </summary>
        private void grdANDConditionsView_MouseDownCheckbtnToShow()
        {
            if (((object[])ObjectgrdANDConditions[grdANDConditionsView.GetFocusedRowCellValue(grdANDConditions_Col_Guid).ToString()])[1] == null ||
(((object[])ObjectgrdANDConditions[grdANDConditionsView.GetFocusedRowCellValue(grdANDConditions_Col_Guid).ToString()])[1] != null && ((Operator)((object[])ObjectgrdANDConditions[grdANDConditionsView.GetFocusedRowCellValue(grdANDConditions_Col_Guid).ToString()])[1]).Kind != BIGLogicOperator.MemberOfCalendar))
            {
                for (int i = 0; i < ppmDeviceValue.ItemLinks.Count; i++)
                {
                    ppmDeviceValue.ItemLinks[i].Visible = true;
                }
            }
            else
            {
                for (int i = 0; i < ppmDeviceValue.ItemLinks.Count - 1; i++)
                {
                    ppmDeviceValue.ItemLinks[i].Visible = false;
                }
                ppmDeviceValue.ItemLinks[3].Visible = true;
            }
        }

        #endregion

        #region EVENT

        /// <summary>
        /// Deletes every stored condition of the logic, then writes both grids back in full, then
        /// saves the logic's negate flags.
        /// </summary>
        private void btnConfirmation_Click(object sender, EventArgs e)
        {
            try
            {
                // Validation, deletion and saving all sit inside this test. Without a logic,
                // confirming behaves like cancelling.
                if (currentLogic != null)
                {
                    // Saving stops with a message, before the stored conditions are deleted, when a
                    // row misses its operator or a needed operand.
                    if (!Enumerable.Range(0, grdORConditionsView.RowCount).All(k => RowCompleted("OR", k))
                        || !Enumerable.Range(0, grdANDConditionsView.RowCount).All(k => RowCompleted("AND", k)))
                    {
                        MessageBox.Show(ml.ml_string(653, "ERRORE!!! Riga non completa!"));
                        return;
                    }

                    //elimino tutti i CONDITIONS del logic corrente
                    Globals.BigQuery.ExecuteNonQueryRequest("DELETE FROM BIGLOGIC_CONDITIONS WHERE ID_BIGLogic=" + currentLogic.ID.ToString(), 30);

                    // With both grids empty the completeness check passes, because All over an
                    // empty range is true, so confirming then deletes every stored condition of
                    // the logic and saves none. Each loop reads rows by handle 0 to RowCount minus
                    // 1, the same handles the check used.
                    int i = 0;

                    //carico le OR
                    while (i < grdORConditionsView.RowCount)
                    {
                        // Every row already passed this test in the check above, so no row is
                        // skipped in practice; the test repeats the rule per row before the slots
                        // are read.
                        if (RowCompleted("OR", i))
                        {
                            // The Guid column was added without a type, so it is a string column.
                            // The raw cell value is therefore a string and finds the same
                            // Hashtable key as the ToString() lookups elsewhere.
                            Operand Operand1 = (Operand)((object[])ObjectgrdORConditions[grdORConditionsView.GetRowCellValue(i, grdORConditions_Col_Guid)])[0];
                            // Operator comes from the grid's Operator cell and Operator1 from
                            // hashtable slot 1. They differ on calendar rows (Equal against
                            // MemberOfCalendar), and the branch below goes by Operator1.
                            Operator Operator = (Operator)Operators[Convert.ToInt32(grdORConditionsView.GetRowCellValue(i, grdORConditions_Col_Operator))];
                            Operator Operator1 = (Operator)((object[])ObjectgrdORConditions[grdORConditionsView.GetRowCellValue(i, grdORConditions_Col_Guid)])[1];

                            Operand Operand2;
                            // Slot 2 is read only when the cell's operator needs two operands. The
                            // calendar branch below splits Operand2.Value, so it depends on the
                            // cell holding such an operator.
                            if (Operator.RequestedOperands == 2)
                            {
                                Operand2 = (Operand)((object[])ObjectgrdORConditions[grdORConditionsView.GetRowCellValue(i, grdORConditions_Col_Guid)])[2];
                            }
                            else
                            {
                                Operand2 = null;
                            }

                            if (currentLogic != null)
                            {
                                // Non-calendar rows map to exactly one stored condition. Calendar
                                // rows map to one condition per selected calendar ID.
                                if (Operator1.Kind != BIGLogicOperator.MemberOfCalendar)
                                {
                                    // Each condition is saved as soon as it is built. If a save
                                    // throws, the catch ends the whole method: conditions written
                                    // so far remain, the rest are lost because the delete already
                                    // ran, and the negate flags are not saved.
                                    BIGLogicConditionDB currentCondition = new BIGLogicConditionDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                                    currentCondition.IDBigLogic = currentLogic.ID;
                                    currentCondition.Kind = BIGLogicConditionKind.OR;
                                    // Deny is never DBNull here, because both the add buttons and
                                    // LoadConditions always set it.
                                    currentCondition.Negate = Convert.ToBoolean(grdORConditionsView.GetRowCellValue(i, grdORConditions_Col_Deny));
                                    currentCondition.Operand1Kind = Operand1.Kind;
                                    currentCondition.Operand1 = Operand1.Value;
                                    // The saved operator is the one named by the grid's Operator
                                    // cell, resolved through Operators by its integer text.
                                    currentCondition.Operator = Operator.Kind;

                                    // One-operand rows leave Operand2Kind and Operand2 unassigned
                                    // on the new condition.
                                    if (Operand2 != null)
                                    {
                                        currentCondition.Operand2Kind = Operand2.Kind;
                                        currentCondition.Operand2 = Operand2.Value;
                                    }

                                    // SaveChanges takes the logged user's name, as does the
                                    // logic's own save at the end.
                                    currentCondition.SaveChanges(Globals.CurrentUserLogged.Username);
                                }
                                else
                                {
                                    // A calendar row is expanded back into one MemberOfCalendar
                                    // condition per ID. Values written by ppmDeviceValue_CloseUp
                                    // end with ';'. For example, "3;7;" splits into "3", "7" and
                                    // "", so the empty entry is skipped below.
                                    string[] calendars = Operand2.Value.Split(';');
                                    for (int j = 0; j < calendars.Length; j++)
                                    {
                                        // If every calendar was unchecked, Operand2.Value is "".
                                        // The row still passes RowCompleted because slot 2 is not
                                        // null, but it writes no condition.
                                        if (calendars[j] != "")
                                        {
                                            // Example: a calendar row with Operand2 value "3;7;"
                                            // and Deny false writes two conditions, both with
                                            // Operand1 TODAY as FixedValue and Negate false, and
                                            // with Operand2 "3" and "7" of kind Calendar.
                                            new BIGLogicConditionDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive)
                                            {
                                                IDBigLogic = currentLogic.ID,
                                                Kind = BIGLogicConditionKind.OR,
                                                Negate = Convert.ToBoolean(grdORConditionsView.GetRowCellValue(i, grdORConditions_Col_Deny)),
                                                Operand1Kind = Operand1.Kind,
                                                Operand1 = Operand1.Value,
                                                Operator = BIGLogicOperator.MemberOfCalendar,
                                                Operand2Kind = BIGLogicOperandKind.Calendar,
                                                Operand2 = calendars[j].ToString()
                                            }.SaveChanges(Globals.CurrentUserLogged.Username);
                                        }
                                    }
                                }
                            }
                        }
                        i = i + 1;
                    }

                    // The AND pass starts only after the whole OR grid has been written.
                    i = 0;

                    //carico le AND
                    while (i < grdANDConditionsView.RowCount)
                    {
                        // Same rules as the OR loop, stored with Kind AND.
                        if (RowCompleted("AND", i))
                        {
                            Operand Operand1 = (Operand)((object[])ObjectgrdANDConditions[grdANDConditionsView.GetRowCellValue(i, grdANDConditions_Col_Guid)])[0];
                            Operator Operator = (Operator)Operators[Convert.ToInt32(grdANDConditionsView.GetRowCellValue(i, grdANDConditions_Col_Operator))];
                            Operator Operator1 = (Operator)((object[])ObjectgrdANDConditions[grdANDConditionsView.GetRowCellValue(i, grdANDConditions_Col_Guid)])[1];

                            Operand Operand2;
                            if (Operator.RequestedOperands == 2)
                            {
                                Operand2 = (Operand)((object[])ObjectgrdANDConditions[grdANDConditionsView.GetRowCellValue(i, grdANDConditions_Col_Guid)])[2];
                            }
                            else
                            {
                                Operand2 = null;
                            }

                            if (currentLogic != null)
                            {
                                // The branch goes by slot 1, so an AND calendar row is expanded
                                // into one condition per ID just as in the OR loop, but with Kind
                                // AND.
                                if (Operator1.Kind != BIGLogicOperator.MemberOfCalendar)
                                {
                                    BIGLogicConditionDB currentCondition = new BIGLogicConditionDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                                    currentCondition.IDBigLogic = currentLogic.ID;
                                    currentCondition.Kind = BIGLogicConditionKind.AND;
                                    currentCondition.Negate = Convert.ToBoolean(grdANDConditionsView.GetRowCellValue(i, grdANDConditions_Col_Deny));
                                    currentCondition.Operand1Kind = Operand1.Kind;
                                    currentCondition.Operand1 = Operand1.Value;
                                    currentCondition.Operator = Operator.Kind;

                                    if (Operand2 != null)
                                    {
                                        currentCondition.Operand2Kind = Operand2.Kind;
                                        currentCondition.Operand2 = Operand2.Value;
                                    }

                                    currentCondition.SaveChanges(Globals.CurrentUserLogged.Username);
                                }
                                else
                                {
                                    string[] calendars = Operand2.Value.Split(';');
                                    for (int j = 0; j < calendars.Length; j++)
                                    {
                                        if (calendars[j] != "")
                                        {
                                            new BIGLogicConditionDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive)
                                            {
                                                IDBigLogic = currentLogic.ID,
                                                Kind = BIGLogicConditionKind.AND,
                                                Negate = Convert.ToBoolean(grdANDConditionsView.GetRowCellValue(i, grdANDConditions_Col_Deny)),
                                                Operand1Kind = Operand1.Kind,
                                                Operand1 = Operand1.Value,
                                                Operator = BIGLogicOperator.MemberOfCalendar,
                                                Operand2Kind = BIGLogicOperandKind.Calendar,
                                                Operand2 = calendars[j].ToString()
                                            }.SaveChanges(Globals.CurrentUserLogged.Username);
                                        }
                                    }
                                }
                            }
                        }
                        i = i + 1;
                    }

                    // Both negate flags are saved only after every row has been written.
                    currentLogic.NegateResultOR = ckNotOfORConditions.Checked;
                    currentLogic.NegateResultAND = ckNotOfANDConditions.Checked;
                    // LogicFunction is set to the empty string and Updated to true on every
                    // confirmation, whatever they held, before SaveChanges writes the logic.
                    currentLogic.LogicFunction = "";
                    currentLogic.Updated = true;
                    currentLogic.SaveChanges(Globals.CurrentUserLogged.Username);
                }

                // The form also closes when currentLogic is null. An exception leaves it open.
                this.Close();
            }
            catch (Exception exc)
            {
                // Only logged, with no message box even in debug. The form stays open, and
                // conditions deleted or saved before the failure stay as they are.
                Globals.BigLogger.Log(99, this.GetType().Name, "btnSave_Click", exc.Message);
            }
        }

        /// <summary>
        /// A row is complete when slot 1 holds an operator, slot 0 holds an operand, and slot 2
        /// holds one too when the operator takes two. Any exception counts as incomplete.
        /// </summary>
        private bool RowCompleted(string TypeConditions, int RowHandle)
        {
            try
            {
                Operator Operator = null;
                // Any value other than "OR" reads the AND grid, the same way the menu handlers
                // treat CurrentgrdSelected.
                if (TypeConditions == "OR")
                {
                    Operator = (Operator)((object[])ObjectgrdORConditions[grdORConditionsView.GetRowCellValue(RowHandle, grdORConditions_Col_Guid)])[1];
                }
                else
                {
                    Operator = (Operator)((object[])ObjectgrdANDConditions[grdANDConditionsView.GetRowCellValue(RowHandle, grdANDConditions_Col_Guid)])[1];
                }

                // A row with no operator chosen is incomplete whatever its operands hold, and new
                // rows start this way.
                if (Operator == null)
                {
                    return false;
                }

                // The count comes from the hashtable operator, not from the grid's Operator cell,
                // which differ on calendar rows.
                if (Operator.RequestedOperands == 1)
                {
                    // Example: a one-operand row counts as complete with slot 0 set, whatever slot
                    // 2 holds. With slot 0 null it falls through to false.
                    if (TypeConditions == "OR")
                    {
                        if (((object[])ObjectgrdORConditions[grdORConditionsView.GetRowCellValue(RowHandle, grdORConditions_Col_Guid)])[0] != null)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (((object[])ObjectgrdANDConditions[grdANDConditionsView.GetRowCellValue(RowHandle, grdANDConditions_Col_Guid)])[0] != null)
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    if (TypeConditions == "OR")
                    {
                        // Example: a two-operand row with slot 0 set and slot 2 still null returns
                        // false, and btnConfirmation_Click then refuses to save anything.
                        if (((object[])ObjectgrdORConditions[grdORConditionsView.GetRowCellValue(RowHandle, grdORConditions_Col_Guid)])[0] != null && ((object[])ObjectgrdORConditions[grdORConditionsView.GetRowCellValue(RowHandle, grdORConditions_Col_Guid)])[2] != null)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (((object[])ObjectgrdANDConditions[grdANDConditionsView.GetRowCellValue(RowHandle, grdANDConditions_Col_Guid)])[0] != null && ((object[])ObjectgrdANDConditions[grdANDConditionsView.GetRowCellValue(RowHandle, grdANDConditions_Col_Guid)])[2] != null)
                        {
                            return true;
                        }
                    }
                }

                // Reached when a needed slot is still null.
                return false;
            }
            catch (Exception exc)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "RowCompleted", exc.Message);
                return false;
            }
        }

        /// <summary>
        /// True only for the day constants, both relative days and weekdays. TODAY_NOYEAR, NOW,
        /// HOUR, MINUTE, DAY and MONTH return false.
        /// </summary>
        private bool CheckDateOperand(Operand Operand)
        {
            return new List<string> { "TODAY", "YESTERDAY", "BEFOREYESTERDAY", "TOMORROW", "AFTERTOMORROW", "MONDAY", "TUESDAY", "WEDNESDAY", "THURSDAY", "FRIDAY", "SATURDAY", "SUNDAY" }.Contains(Operand.Value);
        }

        /// <summary>
        /// Sets a FixedValue constant in the right-clicked cell of the focused row. The cell shows
        /// the localized caption, and the slot stores the Costants key.
        /// </summary>
        private void Costant_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // A new operand on every click, so no two cells share one Operand object.
                Operand _current = new Operand();
                _current.Kind = BIGLogicOperandKind.FixedValue;
                // The menu button's Tag must be a key of Costants.
                _current.Value = e.Item.Tag.ToString();

                // The grid and column come from the last right-click that opened the menu, and the
                // row is whichever row is focused now. The cell gets DisplayName and the slot gets
                // an operand whose Value is the key, so a reload shows the same caption through
                // SetupOperand.
                if (CurrentgrdSelected == "OR")
                {
                    ((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).SetRowCellValue(((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).FocusedRowHandle, CurrentColSelected, ((Costant)Costants[e.Item.Tag.ToString()]).DisplayName);
                    if (CurrentColSelected == grdORConditions_Col_DeviceValue1)
                    {
                        ((object[])ObjectgrdORConditions[((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).GetRowCellValue(((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).FocusedRowHandle, grdORConditions_Col_Guid).ToString()])[0] = _current;
                    }
                    else
                    {
                        ((object[])ObjectgrdORConditions[((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).GetRowCellValue(((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).FocusedRowHandle, grdORConditions_Col_Guid).ToString()])[2] = _current;
                    }
                }
                else
                {
                    ((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).SetRowCellValue(((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).FocusedRowHandle, CurrentColSelected, ((Costant)Costants[e.Item.Tag.ToString()]).DisplayName);
                    if (CurrentColSelected == grdANDConditions_Col_DeviceValue1)
                    {
                        ((object[])ObjectgrdANDConditions[((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).GetRowCellValue(((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).FocusedRowHandle, grdANDConditions_Col_Guid).ToString()])[0] = _current;
                    }
                    else
                    {
                        ((object[])ObjectgrdANDConditions[((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).GetRowCellValue(((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).FocusedRowHandle, grdANDConditions_Col_Guid).ToString()])[2] = _current;
                    }
                }
            }
            catch (Exception exc)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "Costant_ItemClick", exc.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(exc.Message);
                }
            }
        }

        /// <summary>
        /// Opens ValueDefinition for the right-clicked cell and stores the returned operand in the
        /// matching slot.
        /// </summary>
        private void Value_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                object _current = null, _other = null;
                if (CurrentgrdSelected == "OR")
                {
                    if (CurrentColSelected == grdORConditions_Col_DeviceValue1)
                    {
                        // _current takes the operand of the opposite column and is handed to
                        // ValueDefinition. _other is the clicked cell's own operand, and its value
                        // pre-fills the dialog.
                        _current = ((object[])ObjectgrdORConditions[((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).GetFocusedRowCellValue(grdORConditions_Col_Guid)])[2];
                        _other = ((object[])ObjectgrdORConditions[((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).GetFocusedRowCellValue(grdORConditions_Col_Guid)])[0];
                    }
                    else if (CurrentColSelected == grdORConditions_Col_DeviceValue2)
                    {
                        _current = ((object[])ObjectgrdORConditions[((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).GetFocusedRowCellValue(grdORConditions_Col_Guid)])[0];
                        _other = ((object[])ObjectgrdORConditions[((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).GetFocusedRowCellValue(grdORConditions_Col_Guid)])[2];
                    }
                }
                else
                {
                    if (CurrentColSelected == grdANDConditions_Col_DeviceValue1)
                    {
                        // Same swap as in the OR branch: the opposite column's operand goes to the
                        // dialog, and the clicked cell's own operand provides the preset value.
                        _current = ((object[])ObjectgrdANDConditions[((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).GetFocusedRowCellValue(grdANDConditions_Col_Guid)])[2];
                        _other = ((object[])ObjectgrdANDConditions[((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).GetFocusedRowCellValue(grdANDConditions_Col_Guid)])[0];
                    }
                    else if (CurrentColSelected == grdANDConditions_Col_DeviceValue2)
                    {
                        _current = ((object[])ObjectgrdANDConditions[((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).GetFocusedRowCellValue(grdANDConditions_Col_Guid)])[0];
                        _other = ((object[])ObjectgrdANDConditions[((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).GetFocusedRowCellValue(grdANDConditions_Col_Guid)])[2];
                    }
                }

                // The dialog gets the opposite column's operand, which may be null for a new row.
                ValueDefinition valueDefinitionForm = new ValueDefinition((Operand)_current);
                if (_other != null)
                {
                    // Presets the dialog with the current value of the clicked cell when it has
                    // one.
                    valueDefinitionForm.SetValue(((Operand)_other).Value);
                }
                // Blocks until the dialog closes. Confirmation and ResultOperand are read only
                // afterwards.
                valueDefinitionForm.ShowDialog();
                // A confirmed dialog without a result operand changes nothing and returns
                // immediately.
                if (valueDefinitionForm.Confirmation)
                {
                    if (valueDefinitionForm.ResultOperand == null)
                    {
                        return;
                    }

                    // The result replaces only the slot of the clicked cell, and the opposite slot
                    // keeps its operand.
                    if (CurrentgrdSelected == "OR")
                    {
                        if (CurrentColSelected == grdORConditions_Col_DeviceValue1)
                        {
                            ((object[])ObjectgrdORConditions[((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).GetFocusedRowCellValue(grdORConditions_Col_Guid)])[0] = valueDefinitionForm.ResultOperand;
                        }
                        else if (CurrentColSelected == grdORConditions_Col_DeviceValue2)
                        {
                            ((object[])ObjectgrdORConditions[((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).GetFocusedRowCellValue(grdORConditions_Col_Guid)])[2] = valueDefinitionForm.ResultOperand;
                        }
                    }
                    else
                    {
                        if (CurrentColSelected == grdANDConditions_Col_DeviceValue1)
                        {
                            ((object[])ObjectgrdANDConditions[((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).GetFocusedRowCellValue(grdANDConditions_Col_Guid)])[0] = valueDefinitionForm.ResultOperand;
                        }
                        else if (CurrentColSelected == grdANDConditions_Col_DeviceValue2)
                        {
                            ((object[])ObjectgrdANDConditions[((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).GetFocusedRowCellValue(grdANDConditions_Col_Guid)])[2] = valueDefinitionForm.ResultOperand;
                        }
                    }

                    // Only these two kinds rewrite the cell text here.
                    switch (valueDefinitionForm.ResultOperand.Kind)
                    {
                        case BIGLogicOperandKind.DeviceState:
                            // Same "state name: value" text that SetupOperand builds on load, so
                            // loaded and edited rows look alike.
                            string strValue = valueDefinitionForm.ResultOperand.AddressState.Name + ": " + valueDefinitionForm.ResultOperand.Value;
                            if (CurrentgrdSelected == "OR")
                            {
                                ((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).SetRowCellValue(((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).FocusedRowHandle, CurrentColSelected, strValue);
                            }
                            else
                            {
                                ((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).SetRowCellValue(((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).FocusedRowHandle, CurrentColSelected, strValue);
                            }

                            break;
                        // For a Calendar result the cell shows the operand's Value as it is, not
                        // calendar names as SetupOperand would build them.
                        case BIGLogicOperandKind.Calendar:
                            if (CurrentgrdSelected == "OR")
                            {
                                ((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).SetRowCellValue(((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).FocusedRowHandle, CurrentColSelected, valueDefinitionForm.ResultOperand.Value);
                            }
                            else
                            {
                                ((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).SetRowCellValue(((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).FocusedRowHandle, CurrentColSelected, valueDefinitionForm.ResultOperand.Value);
                            }
                            break;
                    }
                }
                // Runs after a cancelled dialog and after a confirmed one that returned an
                // operand.
                valueDefinitionForm.Close();
                valueDefinitionForm.Dispose();
                valueDefinitionForm = null;
            }
            catch (Exception exc)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "Value_ItemClick", exc.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(exc.Message);
                }
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closes without touching the database. Edits made in the grids and hashtables are
            // dropped with the form.
            this.Close();
        }

        /// <summary>
        /// Every new row gets a fresh Guid so its hashtable key is unique.
        /// </summary>
        private void btnAddConditionOR_Click(object sender, EventArgs e)
        {
            try
            {
                DataRow dataRow = mDataSet.Tables[Globals.NameDataSetORCondictions].NewRow();
                dataRow["Guid"] = Guid.NewGuid().ToString("D");
                // Deny must never be DBNull, because the save loop reads it with
                // Convert.ToBoolean, which throws InvalidCastException on DBNull.
                dataRow["Deny"] = false;
                // The new row appears in the grid at once. Its operand and Operator cells are
                // DBNull, so the combo shows no item until one is chosen.
                mDataSet.Tables[Globals.NameDataSetORCondictions].Rows.Add(dataRow);
                // Three null slots mean the row fails RowCompleted until an operator and its
                // operands are set.
                ObjectgrdORConditions.Add(Convert.ToString(dataRow["Guid"]), new object[] { null, null, null });
            }
            catch (Exception exc)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "btnAddConditionOR_Click", exc.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(exc.Message);
                }
            }
        }
        /// <summary>
        /// Removes the focused OR row from the view and its table. Nothing is written until
        /// confirmation, when the deleted row is simply absent from the save loop.
        /// </summary>
        private void btnDeleteConditionOR_Click(object sender, EventArgs e)
        {
            // Only the grid row goes away; its hashtable entry stays. The save loop walks only
            // rows still in the view, so the leftover entry is never read.
            grdORConditionsView.DeleteRow(grdORConditionsView.FocusedRowHandle);
        }

        /// <summary>
        /// AND counterpart of btnAddConditionOR_Click: a fresh Guid key, Deny set to false, and a
        /// hashtable entry with three empty slots.
        /// </summary>
        private void btnAddConditionAND_Click(object sender, EventArgs e)
        {
            try
            {
                DataRow dataRow = mDataSet.Tables[Globals.NameDataSetANDCondicstions].NewRow();
                dataRow["Guid"] = Guid.NewGuid().ToString("D");
                dataRow["Deny"] = false;
                mDataSet.Tables[Globals.NameDataSetANDCondicstions].Rows.Add(dataRow);
                ObjectgrdANDConditions.Add(Convert.ToString(dataRow["Guid"]), new object[] { null, null, null });
            }
            catch (Exception exc)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "btnAddConditionAND_Click", exc.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(exc.Message);
                }
            }
        }

        private void btnDeleteConditionADD_Click(object sender, EventArgs e)
        {
            // Same as the OR delete: the hashtable entry stays behind but is never read.
            grdANDConditionsView.DeleteRow(grdANDConditionsView.FocusedRowHandle);
        }

        /// <summary>
        /// Replaces the right-clicked operand with the address chosen in AddressSelection. The cell
        /// shows the address followed by its name, as on load.
        /// </summary>
        private void btnInsertAddress_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                AddressSelection addressSelection = new AddressSelection();
                // Modal. Globals.SelectedAddress is read only after it returns.
                addressSelection.ShowDialog();
                if (addressSelection.Confirmation)
                {
                    // Globals.SelectedAddress is how AddressSelection hands back the chosen
                    // address, so it is read only after a confirmed dialog.
                    Address _currentAddress = Globals.BIGSrv3.UserLoggedTree.Address2Address(Globals.SelectedAddress.InstanceGUID, Globals.SelectedAddress.Address);

                    // A new DeviceValue operand on each confirmed selection, holding both the
                    // resolved Address and its joined text form.
                    Operand _current = new Operand();
                    _current.Kind = BIGLogicOperandKind.DeviceValue;
                    _current.Address = _currentAddress;
                    // Stored in the joined form that BIG.Static.BIG.AddressSplit takes apart again
                    // in SetupOperand when the logic is reloaded.
                    _current.Value = BIG.Static.BIG.AddressJoin(_currentAddress.Address.ToString(), _currentAddress.InstanceGUID.ToString());

                    // The cell text is built from Globals.SelectedAddress while the operand value
                    // comes from the resolved Address, so both have to describe the same address.
                    if (CurrentgrdSelected == "OR")
                    {
                        ((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).SetRowCellValue(((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).FocusedRowHandle, CurrentColSelected, Globals.SelectedAddress.Address + " " + Globals.SelectedAddress.Name);
                        if (CurrentColSelected == grdORConditions_Col_DeviceValue1)
                        {
                            ((object[])ObjectgrdORConditions[((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).GetRowCellValue(((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).FocusedRowHandle, grdORConditions_Col_Guid).ToString()])[0] = _current;
                        }
                        else
                        {
                            ((object[])ObjectgrdORConditions[((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).GetRowCellValue(((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).FocusedRowHandle, grdORConditions_Col_Guid).ToString()])[2] = _current;
                        }
                    }
                    else
                    {
                        ((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).SetRowCellValue(((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).FocusedRowHandle, CurrentColSelected, Globals.SelectedAddress.Address + " " + Globals.SelectedAddress.Name);
                        if (CurrentColSelected == grdANDConditions_Col_DeviceValue1)
                        {
                            ((object[])ObjectgrdANDConditions[((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).GetRowCellValue(((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).FocusedRowHandle, grdANDConditions_Col_Guid).ToString()])[0] = _current;
                        }
                        else
                        {
                            ((object[])ObjectgrdANDConditions[((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).GetRowCellValue(((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).FocusedRowHandle, grdANDConditions_Col_Guid).ToString()])[2] = _current;
                        }
                    }
                }
                // The dialog is closed and disposed after both a confirmed and a cancelled
                // selection.
                addressSelection.Close();
                addressSelection.Dispose();
            }
            catch (Exception exc)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "btnInsertAddress_ItemClick", exc.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(exc.Message);
                }
            }
        }

        /// <summary>
        /// Target of the LanguageChanged subscription made in the constructor. It is empty here;
        /// being virtual, a derived form can override it.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
        }

        /// <summary>
        /// Pairs with the subscription in the constructor.
        /// </summary>
        public void CommandsConfiguration_Disposed(object sender, EventArgs e)
        {
            // A new delegate over the same method and instance compares equal to the one added, so
            // this removes that subscription.
            MLRuntime.MLRuntime.LanguageChanged -= new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
        }

        /// <summary>
        /// Keeps every data row at the same 30-pixel height set in LoadSettingsgrdORConditions.
        /// </summary>
        private void grdORConditionsView_CalcRowHeight(object sender, DevExpress.XtraGrid.Views.Grid.RowHeightEventArgs e)
        {
            // Group rows keep the height the grid computes, and every other row is forced to 30.
            if (!(sender as GridView).IsGroupRow(e.RowHandle))
            {
                e.RowHeight = 30;
            }
        }

        /// <summary>
        /// AND counterpart of grdORConditionsView_CalcRowHeight, wired in InitializeComponent.
        /// </summary>
        private void grdANDConditionsView_CalcRowHeight(object sender, DevExpress.XtraGrid.Views.Grid.RowHeightEventArgs e)
        {
            if (!(sender as GridView).IsGroupRow(e.RowHandle))
            {
                e.RowHeight = 30;
            }
        }

        /// <summary>
        /// Fires when the value popup closes. The row rewritten is the focused row of whichever
        /// grid CurrentgrdSelected names.
        /// </summary>
        private void ppmDeviceValue_CloseUp(object sender, EventArgs e)
        {
            // Only when a calendar check changed is the focused row rebuilt, into TODAY,
            // MemberOfCalendar and the checked calendars, replacing whatever operands it held.
            if (checksCalendarChanged)
            {
                // A new first operand every time, replacing whatever slot 0 held before, such as
                // an address operand.
                Operand Operand1 = new Operand();
                Operand1.Kind = BIGLogicOperandKind.FixedValue;
                // A calendar row always compares the TODAY constant, which must exist as a key in
                // Costants for the display lookup below.
                Operand1.Value = "TODAY";

                Operand Operand2 = new Operand();
                Operand2.Kind = BIGLogicOperandKind.Calendar;

                string strCalendars = "";
                string strArray = "";
                // Builds two parallel lists from the checked items: names for the cell and IDs for
                // the operand. For example, calendars A (ID 3) and B (ID 7) give "A;B;" and
                // "3;7;". The trailing ';' is why the save loop skips empty entries.
                foreach (DevExpress.XtraBars.BarItemLink itemLink in btnInsertCalendar.ItemLinks)
                {
                    // The check marks read here are the user's final choice:
                    // BtnInsertCalendar_ItemClick set them from the row when the submenu opened,
                    // and ChkCalendar_CheckedChanged only noted that something changed.
                    if (((DevExpress.XtraBars.BarCheckItem)itemLink.Item).Checked)
                    {
                        strCalendars += (((DevExpress.XtraBars.BarCheckItem)itemLink.Item).Caption) + ";";
                        // Every caption was taken from CalendarList when the menu was built, so
                        // FindIndex finds a match. With duplicate names, the first calendar in the
                        // list wins.
                        int index = CalendarList.FindIndex(calendar => calendar.Name == ((DevExpress.XtraBars.BarCheckItem)itemLink.Item).Caption);
                        // The ID text written here is what the save loop later puts into each
                        // condition's Operand2.
                        strArray += CalendarList[index].ID.ToString() + ";";
                    }
                }
                // The trailing ';' stays in the operand value; the save loop drops the resulting
                // empty entry.
                Operand2.Value = strArray;

                // Any value other than "OR" rewrites the AND grid, as in the other menu handlers.
                if (CurrentgrdSelected == "OR")
                {
                    ((object[])ObjectgrdORConditions[((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).GetRowCellValue(((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).FocusedRowHandle, grdORConditions_Col_Guid).ToString()])[0] = Operand1;
                    // The same Operators instance that ShowingEditor, MouseDown and the visibility
                    // helpers compare against by reference.
                    Operator Operator = (Operator)Operators[Convert.ToInt32(BIGLogicOperator.MemberOfCalendar)];
                    ((object[])ObjectgrdORConditions[((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).GetRowCellValue(((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).FocusedRowHandle, grdORConditions_Col_Guid).ToString()])[1] = Operator;
                    ((object[])ObjectgrdORConditions[((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).GetRowCellValue(((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).FocusedRowHandle, grdORConditions_Col_Guid).ToString()])[2] = Operand2;
                    // The focused row handle is used directly as the DataTable row index. This
                    // holds only while the grid shows the rows in table order.
                    mDataSet.Tables[Globals.NameDataSetORCondictions].Rows[((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).FocusedRowHandle]["DeviceValue1"] = ((Costant)Costants[Operand1.Value]).DisplayName;
                    // The Operator cell shows Equal while hashtable slot 1 holds MemberOfCalendar.
                    // LoadConditions builds calendar rows the same way, and the save loop relies
                    // on this split.
                    mDataSet.Tables[Globals.NameDataSetORCondictions].Rows[((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).FocusedRowHandle]["Operator"] = Convert.ToInt32(BIGLogicOperator.Equal);
                    mDataSet.Tables[Globals.NameDataSetORCondictions].Rows[((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).FocusedRowHandle]["DeviceValue2"] = strCalendars;
                    // The row's Deny is reset to false on every rewrite, matching how
                    // LoadConditions builds calendar rows.
                    mDataSet.Tables[Globals.NameDataSetORCondictions].Rows[((DevExpress.XtraGrid.Views.Base.ColumnView)grdORConditionsView).FocusedRowHandle]["Deny"] = false;
                }
                else
                {
                    ((object[])ObjectgrdANDConditions[((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).GetRowCellValue(((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).FocusedRowHandle, grdANDConditions_Col_Guid).ToString()])[0] = Operand1;
                    Operator Operator = (Operator)Operators[Convert.ToInt32(BIGLogicOperator.MemberOfCalendar)];
                    ((object[])ObjectgrdANDConditions[((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).GetRowCellValue(((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).FocusedRowHandle, grdANDConditions_Col_Guid).ToString()])[1] = Operator;
                    ((object[])ObjectgrdANDConditions[((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).GetRowCellValue(((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).FocusedRowHandle, grdANDConditions_Col_Guid).ToString()])[2] = Operand2;
                    mDataSet.Tables[Globals.NameDataSetANDCondicstions].Rows[((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).FocusedRowHandle]["DeviceValue1"] = ((Costant)Costants[Operand1.Value]).DisplayName;
                    mDataSet.Tables[Globals.NameDataSetANDCondicstions].Rows[((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).FocusedRowHandle]["Operator"] = Convert.ToInt32(BIGLogicOperator.Equal);
                    mDataSet.Tables[Globals.NameDataSetANDCondicstions].Rows[((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).FocusedRowHandle]["DeviceValue2"] = strCalendars;
                    mDataSet.Tables[Globals.NameDataSetANDCondicstions].Rows[((DevExpress.XtraGrid.Views.Base.ColumnView)grdANDConditionsView).FocusedRowHandle]["Deny"] = false;
                }
            }
            // Cleared on every close, so a later close without check changes leaves the row alone.
            checksCalendarChanged = false;
        }
        #endregion

        #region DESIGNER

        /// <summary>
        /// Disposes the components container when called with disposing true, which disposes the
        /// popup menu and bar manager created with it, then lets the base form release its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The constant buttons carry Costants keys in their Tag. ppmDeviceValue lists its entries
        /// in the order the visibility helpers expect.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommandsConfiguration));
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.btnInsertAddress = new DevExpress.XtraBars.BarButtonItem();
            this.btnInsertValue = new DevExpress.XtraBars.BarButtonItem();
            this.barSubItem1 = new DevExpress.XtraBars.BarSubItem();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem2 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem12 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem3 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem4 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem5 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem6 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem7 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem8 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem9 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem10 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem11 = new DevExpress.XtraBars.BarButtonItem();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnConfirmation = new DevExpress.XtraEditors.SimpleButton();
            this.grdANDConditionsControl = new DevExpress.XtraGrid.GridControl();
            this.grdANDConditionsView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView4 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.ckNotOfANDConditions = new DevExpress.XtraEditors.CheckEdit();
            this.btnDeleteConditionADD = new DevExpress.XtraEditors.SimpleButton();
            this.btnAddConditionAND = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.grdORConditionsControl = new DevExpress.XtraGrid.GridControl();
            this.grdORConditionsView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView2 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.ckNotOfORConditions = new DevExpress.XtraEditors.CheckEdit();
            this.btnDeleteConditionOR = new DevExpress.XtraEditors.SimpleButton();
            this.btnAddConditionOR = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.ppmDeviceValue = new DevExpress.XtraBars.PopupMenu(this.components);
            this.btnInsertCalendar = new DevExpress.XtraBars.BarSubItem();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barCheckItem1 = new DevExpress.XtraBars.BarCheckItem();
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdANDConditionsControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdANDConditionsView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckNotOfANDConditions.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdORConditionsControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdORConditionsView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckNotOfORConditions.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppmDeviceValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // ribbon
            // 
            resources.ApplyResources(this.ribbon, "ribbon");
            this.ribbon.ExpandCollapseItem.Id = 0;
            this.ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbon.ExpandCollapseItem,
            this.btnInsertAddress,
            this.btnInsertValue,
            this.barSubItem1,
            this.barButtonItem1,
            this.barButtonItem2,
            this.barButtonItem3,
            this.barButtonItem4,
            this.barButtonItem5,
            this.barButtonItem6,
            this.barButtonItem7,
            this.barButtonItem8,
            this.barButtonItem9,
            this.barButtonItem10,
            this.barButtonItem11,
            this.barButtonItem12});
            this.ribbon.MaxItemId = 20;
            this.ribbon.Name = "ribbon";
            this.ribbon.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2007;
            this.ribbon.ShowCategoryInCaption = false;
            this.ribbon.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Show;
            this.ribbon.ShowToolbarCustomizeItem = false;
            this.ribbon.StatusBar = this.ribbonStatusBar;
            this.ribbon.Toolbar.ShowCustomizeItem = false;
            this.ribbon.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;
            // 
            // btnInsertAddress
            // 
            resources.ApplyResources(this.btnInsertAddress, "btnInsertAddress");
            this.btnInsertAddress.Id = 0;
            this.btnInsertAddress.Name = "btnInsertAddress";
            this.btnInsertAddress.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnInsertAddress_ItemClick);
            // 
            // btnInsertValue
            // 
            resources.ApplyResources(this.btnInsertValue, "btnInsertValue");
            this.btnInsertValue.Id = 1;
            this.btnInsertValue.Name = "btnInsertValue";
            this.btnInsertValue.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Value_ItemClick);
            // 
            // barSubItem1
            // 
            resources.ApplyResources(this.barSubItem1, "barSubItem1");
            this.barSubItem1.Id = 5;
            this.barSubItem1.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("barSubItem1.ItemAppearance.Normal.Font")));
            this.barSubItem1.ItemAppearance.Normal.ForeColor = ((System.Drawing.Color)(resources.GetObject("barSubItem1.ItemAppearance.Normal.ForeColor")));
            this.barSubItem1.ItemAppearance.Normal.Options.UseFont = true;
            this.barSubItem1.ItemAppearance.Normal.Options.UseForeColor = true;
            this.barSubItem1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem1),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem2),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem12),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem3),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem4),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem5),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem6),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem7),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem8),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem9),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem10),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem11)});
            this.barSubItem1.Name = "barSubItem1";
            this.barSubItem1.Tag = "";
            // 
            // barButtonItem1
            // 
            resources.ApplyResources(this.barButtonItem1, "barButtonItem1");
            this.barButtonItem1.Id = 7;
            this.barButtonItem1.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("barButtonItem1.ItemAppearance.Normal.Font")));
            this.barButtonItem1.ItemAppearance.Normal.ForeColor = ((System.Drawing.Color)(resources.GetObject("barButtonItem1.ItemAppearance.Normal.ForeColor")));
            this.barButtonItem1.ItemAppearance.Normal.Options.UseFont = true;
            this.barButtonItem1.ItemAppearance.Normal.Options.UseForeColor = true;
            this.barButtonItem1.Name = "barButtonItem1";
            this.barButtonItem1.Tag = "TODAY";
            this.barButtonItem1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Costant_ItemClick);
            // 
            // barButtonItem2
            // 
            resources.ApplyResources(this.barButtonItem2, "barButtonItem2");
            this.barButtonItem2.Id = 8;
            this.barButtonItem2.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("barButtonItem2.ItemAppearance.Normal.Font")));
            this.barButtonItem2.ItemAppearance.Normal.ForeColor = ((System.Drawing.Color)(resources.GetObject("barButtonItem2.ItemAppearance.Normal.ForeColor")));
            this.barButtonItem2.ItemAppearance.Normal.Options.UseFont = true;
            this.barButtonItem2.ItemAppearance.Normal.Options.UseForeColor = true;
            this.barButtonItem2.Name = "barButtonItem2";
            this.barButtonItem2.Tag = "NOW";
            this.barButtonItem2.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Costant_ItemClick);
            // 
            // barButtonItem12
            // 
            resources.ApplyResources(this.barButtonItem12, "barButtonItem12");
            this.barButtonItem12.Id = 19;
            this.barButtonItem12.Name = "barButtonItem12";
            this.barButtonItem12.Tag = "MONTH";
            this.barButtonItem12.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Costant_ItemClick);
            // 
            // barButtonItem3
            // 
            resources.ApplyResources(this.barButtonItem3, "barButtonItem3");
            this.barButtonItem3.Id = 9;
            this.barButtonItem3.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("barButtonItem3.ItemAppearance.Normal.Font")));
            this.barButtonItem3.ItemAppearance.Normal.ForeColor = ((System.Drawing.Color)(resources.GetObject("barButtonItem3.ItemAppearance.Normal.ForeColor")));
            this.barButtonItem3.ItemAppearance.Normal.Options.UseFont = true;
            this.barButtonItem3.ItemAppearance.Normal.Options.UseForeColor = true;
            this.barButtonItem3.Name = "barButtonItem3";
            this.barButtonItem3.Tag = "DAY";
            this.barButtonItem3.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Costant_ItemClick);
            // 
            // barButtonItem4
            // 
            resources.ApplyResources(this.barButtonItem4, "barButtonItem4");
            this.barButtonItem4.Id = 10;
            this.barButtonItem4.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("barButtonItem4.ItemAppearance.Normal.Font")));
            this.barButtonItem4.ItemAppearance.Normal.ForeColor = ((System.Drawing.Color)(resources.GetObject("barButtonItem4.ItemAppearance.Normal.ForeColor")));
            this.barButtonItem4.ItemAppearance.Normal.Options.UseFont = true;
            this.barButtonItem4.ItemAppearance.Normal.Options.UseForeColor = true;
            this.barButtonItem4.Name = "barButtonItem4";
            this.barButtonItem4.Tag = "HOUR";
            this.barButtonItem4.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Costant_ItemClick);
            // 
            // barButtonItem5
            // 
            resources.ApplyResources(this.barButtonItem5, "barButtonItem5");
            this.barButtonItem5.Id = 12;
            this.barButtonItem5.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("barButtonItem5.ItemAppearance.Normal.Font")));
            this.barButtonItem5.ItemAppearance.Normal.ForeColor = ((System.Drawing.Color)(resources.GetObject("barButtonItem5.ItemAppearance.Normal.ForeColor")));
            this.barButtonItem5.ItemAppearance.Normal.Options.UseFont = true;
            this.barButtonItem5.ItemAppearance.Normal.Options.UseForeColor = true;
            this.barButtonItem5.Name = "barButtonItem5";
            this.barButtonItem5.Tag = "MONDAY";
            this.barButtonItem5.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Costant_ItemClick);
            // 
            // barButtonItem6
            // 
            resources.ApplyResources(this.barButtonItem6, "barButtonItem6");
            this.barButtonItem6.Id = 13;
            this.barButtonItem6.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("barButtonItem6.ItemAppearance.Normal.Font")));
            this.barButtonItem6.ItemAppearance.Normal.ForeColor = ((System.Drawing.Color)(resources.GetObject("barButtonItem6.ItemAppearance.Normal.ForeColor")));
            this.barButtonItem6.ItemAppearance.Normal.Options.UseFont = true;
            this.barButtonItem6.ItemAppearance.Normal.Options.UseForeColor = true;
            this.barButtonItem6.Name = "barButtonItem6";
            this.barButtonItem6.Tag = "TUESDAY";
            this.barButtonItem6.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Costant_ItemClick);
            // 
            // barButtonItem7
            // 
            resources.ApplyResources(this.barButtonItem7, "barButtonItem7");
            this.barButtonItem7.Id = 14;
            this.barButtonItem7.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("barButtonItem7.ItemAppearance.Normal.Font")));
            this.barButtonItem7.ItemAppearance.Normal.ForeColor = ((System.Drawing.Color)(resources.GetObject("barButtonItem7.ItemAppearance.Normal.ForeColor")));
            this.barButtonItem7.ItemAppearance.Normal.Options.UseFont = true;
            this.barButtonItem7.ItemAppearance.Normal.Options.UseForeColor = true;
            this.barButtonItem7.Name = "barButtonItem7";
            this.barButtonItem7.Tag = "WEDNESDAY";
            this.barButtonItem7.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Costant_ItemClick);
            // 
            // barButtonItem8
            // 
            resources.ApplyResources(this.barButtonItem8, "barButtonItem8");
            this.barButtonItem8.Id = 15;
            this.barButtonItem8.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("barButtonItem8.ItemAppearance.Normal.Font")));
            this.barButtonItem8.ItemAppearance.Normal.ForeColor = ((System.Drawing.Color)(resources.GetObject("barButtonItem8.ItemAppearance.Normal.ForeColor")));
            this.barButtonItem8.ItemAppearance.Normal.Options.UseFont = true;
            this.barButtonItem8.ItemAppearance.Normal.Options.UseForeColor = true;
            this.barButtonItem8.Name = "barButtonItem8";
            this.barButtonItem8.Tag = "THURSDAY";
            this.barButtonItem8.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Costant_ItemClick);
            // 
            // barButtonItem9
            // 
            resources.ApplyResources(this.barButtonItem9, "barButtonItem9");
            this.barButtonItem9.Id = 16;
            this.barButtonItem9.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("barButtonItem9.ItemAppearance.Normal.Font")));
            this.barButtonItem9.ItemAppearance.Normal.ForeColor = ((System.Drawing.Color)(resources.GetObject("barButtonItem9.ItemAppearance.Normal.ForeColor")));
            this.barButtonItem9.ItemAppearance.Normal.Options.UseFont = true;
            this.barButtonItem9.ItemAppearance.Normal.Options.UseForeColor = true;
            this.barButtonItem9.Name = "barButtonItem9";
            this.barButtonItem9.Tag = "FRIDAY";
            this.barButtonItem9.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Costant_ItemClick);
            // 
            // barButtonItem10
            // 
            resources.ApplyResources(this.barButtonItem10, "barButtonItem10");
            this.barButtonItem10.Id = 17;
            this.barButtonItem10.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("barButtonItem10.ItemAppearance.Normal.Font")));
            this.barButtonItem10.ItemAppearance.Normal.ForeColor = ((System.Drawing.Color)(resources.GetObject("barButtonItem10.ItemAppearance.Normal.ForeColor")));
            this.barButtonItem10.ItemAppearance.Normal.Options.UseFont = true;
            this.barButtonItem10.ItemAppearance.Normal.Options.UseForeColor = true;
            this.barButtonItem10.Name = "barButtonItem10";
            this.barButtonItem10.Tag = "SATURDAY";
            this.barButtonItem10.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Costant_ItemClick);
            // 
            // barButtonItem11
            // 
            resources.ApplyResources(this.barButtonItem11, "barButtonItem11");
            this.barButtonItem11.Id = 18;
            this.barButtonItem11.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("barButtonItem11.ItemAppearance.Normal.Font")));
            this.barButtonItem11.ItemAppearance.Normal.ForeColor = ((System.Drawing.Color)(resources.GetObject("barButtonItem11.ItemAppearance.Normal.ForeColor")));
            this.barButtonItem11.ItemAppearance.Normal.Options.UseFont = true;
            this.barButtonItem11.ItemAppearance.Normal.Options.UseForeColor = true;
            this.barButtonItem11.Name = "barButtonItem11";
            this.barButtonItem11.Tag = "SUNDAY";
            this.barButtonItem11.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Costant_ItemClick);
            // 
            // ribbonStatusBar
            // 
            resources.ApplyResources(this.ribbonStatusBar, "ribbonStatusBar");
            this.ribbonStatusBar.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.ribbonStatusBar.Name = "ribbonStatusBar";
            this.ribbonStatusBar.Ribbon = this.ribbon;
            // 
            // clientPanel
            // 
            this.clientPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.clientPanel.Controls.Add(this.panelControl1);
            this.clientPanel.Controls.Add(this.grdANDConditionsControl);
            this.clientPanel.Controls.Add(this.ckNotOfANDConditions);
            this.clientPanel.Controls.Add(this.btnDeleteConditionADD);
            this.clientPanel.Controls.Add(this.btnAddConditionAND);
            this.clientPanel.Controls.Add(this.labelControl2);
            this.clientPanel.Controls.Add(this.grdORConditionsControl);
            this.clientPanel.Controls.Add(this.ckNotOfORConditions);
            this.clientPanel.Controls.Add(this.btnDeleteConditionOR);
            this.clientPanel.Controls.Add(this.btnAddConditionOR);
            this.clientPanel.Controls.Add(this.labelControl1);
            resources.ApplyResources(this.clientPanel, "clientPanel");
            this.clientPanel.Name = "clientPanel";
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.btnCancel);
            this.panelControl1.Controls.Add(this.btnConfirmation);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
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
            // grdANDConditionsControl
            // 
            resources.ApplyResources(this.grdANDConditionsControl, "grdANDConditionsControl");
            this.grdANDConditionsControl.MainView = this.grdANDConditionsView;
            this.grdANDConditionsControl.MenuManager = this.ribbon;
            this.grdANDConditionsControl.Name = "grdANDConditionsControl";
            this.grdANDConditionsControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdANDConditionsView,
            this.gridView4});
            // 
            // grdANDConditionsView
            // 
            this.grdANDConditionsView.GridControl = this.grdANDConditionsControl;
            this.grdANDConditionsView.Name = "grdANDConditionsView";
            this.grdANDConditionsView.CalcRowHeight += new DevExpress.XtraGrid.Views.Grid.RowHeightEventHandler(this.grdANDConditionsView_CalcRowHeight);
            // 
            // gridView4
            // 
            this.gridView4.GridControl = this.grdANDConditionsControl;
            this.gridView4.Name = "gridView4";
            // 
            // ckNotOfANDConditions
            // 
            resources.ApplyResources(this.ckNotOfANDConditions, "ckNotOfANDConditions");
            this.ckNotOfANDConditions.MenuManager = this.ribbon;
            this.ckNotOfANDConditions.Name = "ckNotOfANDConditions";
            this.ckNotOfANDConditions.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("ckNotOfANDConditions.Properties.Appearance.Font")));
            this.ckNotOfANDConditions.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("ckNotOfANDConditions.Properties.Appearance.ForeColor")));
            this.ckNotOfANDConditions.Properties.Appearance.Options.UseFont = true;
            this.ckNotOfANDConditions.Properties.Appearance.Options.UseForeColor = true;
            this.ckNotOfANDConditions.Properties.Caption = resources.GetString("ckNotOfANDConditions.Properties.Caption");
            // 
            // btnDeleteConditionADD
            // 
            this.btnDeleteConditionADD.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDeleteConditionADD.Appearance.Font")));
            this.btnDeleteConditionADD.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnDeleteConditionADD.Appearance.ForeColor")));
            this.btnDeleteConditionADD.Appearance.Options.UseFont = true;
            this.btnDeleteConditionADD.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnDeleteConditionADD, "btnDeleteConditionADD");
            this.btnDeleteConditionADD.Name = "btnDeleteConditionADD";
            this.btnDeleteConditionADD.Click += new System.EventHandler(this.btnDeleteConditionADD_Click);
            // 
            // btnAddConditionAND
            // 
            this.btnAddConditionAND.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnAddConditionAND.Appearance.Font")));
            this.btnAddConditionAND.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnAddConditionAND.Appearance.ForeColor")));
            this.btnAddConditionAND.Appearance.Options.UseFont = true;
            this.btnAddConditionAND.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnAddConditionAND, "btnAddConditionAND");
            this.btnAddConditionAND.Name = "btnAddConditionAND";
            this.btnAddConditionAND.Click += new System.EventHandler(this.btnAddConditionAND_Click);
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
            // grdORConditionsControl
            // 
            resources.ApplyResources(this.grdORConditionsControl, "grdORConditionsControl");
            this.grdORConditionsControl.MainView = this.grdORConditionsView;
            this.grdORConditionsControl.MenuManager = this.ribbon;
            this.grdORConditionsControl.Name = "grdORConditionsControl";
            this.grdORConditionsControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdORConditionsView,
            this.gridView2});
            // 
            // grdORConditionsView
            // 
            this.grdORConditionsView.GridControl = this.grdORConditionsControl;
            this.grdORConditionsView.Name = "grdORConditionsView";
            this.grdORConditionsView.CalcRowHeight += new DevExpress.XtraGrid.Views.Grid.RowHeightEventHandler(this.grdORConditionsView_CalcRowHeight);
            // 
            // gridView2
            // 
            this.gridView2.GridControl = this.grdORConditionsControl;
            this.gridView2.Name = "gridView2";
            // 
            // ckNotOfORConditions
            // 
            resources.ApplyResources(this.ckNotOfORConditions, "ckNotOfORConditions");
            this.ckNotOfORConditions.MenuManager = this.ribbon;
            this.ckNotOfORConditions.Name = "ckNotOfORConditions";
            this.ckNotOfORConditions.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("ckNotOfORConditions.Properties.Appearance.Font")));
            this.ckNotOfORConditions.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("ckNotOfORConditions.Properties.Appearance.ForeColor")));
            this.ckNotOfORConditions.Properties.Appearance.Options.UseFont = true;
            this.ckNotOfORConditions.Properties.Appearance.Options.UseForeColor = true;
            this.ckNotOfORConditions.Properties.Caption = resources.GetString("ckNotOfORConditions.Properties.Caption");
            // 
            // btnDeleteConditionOR
            // 
            this.btnDeleteConditionOR.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDeleteConditionOR.Appearance.Font")));
            this.btnDeleteConditionOR.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnDeleteConditionOR.Appearance.ForeColor")));
            this.btnDeleteConditionOR.Appearance.Options.UseFont = true;
            this.btnDeleteConditionOR.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnDeleteConditionOR, "btnDeleteConditionOR");
            this.btnDeleteConditionOR.Name = "btnDeleteConditionOR";
            this.btnDeleteConditionOR.Click += new System.EventHandler(this.btnDeleteConditionOR_Click);
            // 
            // btnAddConditionOR
            // 
            this.btnAddConditionOR.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnAddConditionOR.Appearance.Font")));
            this.btnAddConditionOR.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnAddConditionOR.Appearance.ForeColor")));
            this.btnAddConditionOR.Appearance.Options.UseFont = true;
            this.btnAddConditionOR.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnAddConditionOR, "btnAddConditionOR");
            this.btnAddConditionOR.Name = "btnAddConditionOR";
            this.btnAddConditionOR.Click += new System.EventHandler(this.btnAddConditionOR_Click);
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
            // ppmDeviceValue
            // 
            this.ppmDeviceValue.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnInsertAddress),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnInsertValue),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItem1),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnInsertCalendar)});
            this.ppmDeviceValue.Manager = this.barManager1;
            this.ppmDeviceValue.MenuAppearance.AppearanceMenu.Normal.Font = ((System.Drawing.Font)(resources.GetObject("ppmDeviceValue.MenuAppearance.AppearanceMenu.Normal.Font")));
            this.ppmDeviceValue.MenuAppearance.AppearanceMenu.Normal.ForeColor = ((System.Drawing.Color)(resources.GetObject("ppmDeviceValue.MenuAppearance.AppearanceMenu.Normal.ForeColor")));
            this.ppmDeviceValue.MenuAppearance.AppearanceMenu.Normal.Options.UseFont = true;
            this.ppmDeviceValue.MenuAppearance.AppearanceMenu.Normal.Options.UseForeColor = true;
            this.ppmDeviceValue.MenuAppearance.MenuBar.Font = ((System.Drawing.Font)(resources.GetObject("ppmDeviceValue.MenuAppearance.MenuBar.Font")));
            this.ppmDeviceValue.MenuAppearance.MenuBar.ForeColor = ((System.Drawing.Color)(resources.GetObject("ppmDeviceValue.MenuAppearance.MenuBar.ForeColor")));
            this.ppmDeviceValue.MenuAppearance.MenuBar.Options.UseFont = true;
            this.ppmDeviceValue.MenuAppearance.MenuBar.Options.UseForeColor = true;
            this.ppmDeviceValue.MenuAppearance.MenuCaption.Font = ((System.Drawing.Font)(resources.GetObject("ppmDeviceValue.MenuAppearance.MenuCaption.Font")));
            this.ppmDeviceValue.MenuAppearance.MenuCaption.ForeColor = ((System.Drawing.Color)(resources.GetObject("ppmDeviceValue.MenuAppearance.MenuCaption.ForeColor")));
            this.ppmDeviceValue.MenuAppearance.MenuCaption.Options.UseFont = true;
            this.ppmDeviceValue.MenuAppearance.MenuCaption.Options.UseForeColor = true;
            this.ppmDeviceValue.MenuAppearance.SideStrip.Font = ((System.Drawing.Font)(resources.GetObject("ppmDeviceValue.MenuAppearance.SideStrip.Font")));
            this.ppmDeviceValue.MenuAppearance.SideStrip.ForeColor = ((System.Drawing.Color)(resources.GetObject("ppmDeviceValue.MenuAppearance.SideStrip.ForeColor")));
            this.ppmDeviceValue.MenuAppearance.SideStrip.Options.UseFont = true;
            this.ppmDeviceValue.MenuAppearance.SideStrip.Options.UseForeColor = true;
            this.ppmDeviceValue.MenuAppearance.SideStripNonRecent.Font = ((System.Drawing.Font)(resources.GetObject("ppmDeviceValue.MenuAppearance.SideStripNonRecent.Font")));
            this.ppmDeviceValue.MenuAppearance.SideStripNonRecent.ForeColor = ((System.Drawing.Color)(resources.GetObject("ppmDeviceValue.MenuAppearance.SideStripNonRecent.ForeColor")));
            this.ppmDeviceValue.MenuAppearance.SideStripNonRecent.Options.UseFont = true;
            this.ppmDeviceValue.MenuAppearance.SideStripNonRecent.Options.UseForeColor = true;
            this.ppmDeviceValue.Name = "ppmDeviceValue";
            this.ppmDeviceValue.CloseUp += new System.EventHandler(this.ppmDeviceValue_CloseUp);
            // 
            // btnInsertCalendar
            // 
            resources.ApplyResources(this.btnInsertCalendar, "btnInsertCalendar");
            this.btnInsertCalendar.Id = 2;
            this.btnInsertCalendar.Name = "btnInsertCalendar";
            // 
            // barManager1
            // 
            this.barManager1.AllowCustomization = false;
            this.barManager1.AllowItemAnimatedHighlighting = false;
            this.barManager1.AllowMoveBarOnToolbar = false;
            this.barManager1.AllowQuickCustomization = false;
            this.barManager1.AllowShowToolbarsPopup = false;
            this.barManager1.AutoSaveInRegistry = true;
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar3});
            this.barManager1.CloseButtonAffectAllTabs = false;
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btnInsertCalendar,
            this.barCheckItem1});
            this.barManager1.MaxItemId = 4;
            this.barManager1.ShowFullMenusAfterDelay = false;
            this.barManager1.ShowScreenTipsInToolbars = false;
            this.barManager1.ShowShortcutInScreenTips = false;
            this.barManager1.StatusBar = this.bar3;
            this.barManager1.UseAltKeyForMenu = false;
            this.barManager1.UseF10KeyForMenu = false;
            // 
            // bar3
            // 
            this.bar3.BarName = "Status bar";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.bar3, "bar3");
            this.bar3.Visible = false;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            this.barDockControlTop.Manager = this.barManager1;
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            this.barDockControlBottom.Manager = this.barManager1;
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            this.barDockControlLeft.Manager = this.barManager1;
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            this.barDockControlRight.Manager = this.barManager1;
            // 
            // barCheckItem1
            // 
            resources.ApplyResources(this.barCheckItem1, "barCheckItem1");
            this.barCheckItem1.Id = 3;
            this.barCheckItem1.Name = "barCheckItem1";
            // 
            // CommandsConfiguration
            // 
            this.AcceptButton = this.btnConfirmation;
            this.AllowFormGlass = DevExpress.Utils.DefaultBoolean.False;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ControlBox = false;
            this.Controls.Add(this.clientPanel);
            this.Controls.Add(this.ribbonStatusBar);
            this.Controls.Add(this.ribbon);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CommandsConfiguration";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.Load += new System.EventHandler(this.CommandsConfiguration_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            this.clientPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdANDConditionsControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdANDConditionsView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckNotOfANDConditions.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdORConditionsControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdORConditionsView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckNotOfORConditions.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppmDeviceValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
