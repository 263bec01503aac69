/*
 * Shows a dialog that turns one source device into a batch of new devices, or else only collects
 * the address rules that such a batch would use. On Load, LoadSettingsDuplicationGrid builds the
 * grid columns and the shared method combo, LoadDuplicationGrid binds three rule rows (3-level,
 * 2-level, free), and ml_UpdateControls sets the captions. The grid edits the objects in
 * _addressKind directly, and GetDuplicationString turns one row into a flat array of method codes
 * and parameters. On confirm with a source device, btnConfirmation_Click reads the source's group
 * addresses for the selected DeviceFamily, saves each copy, and moves every address forward once
 * per copy through the rule dictionary, linking it with AddNewAddressRelation. Without a source
 * device it only fills DictChangeMethodResult. Every close reloads the in-memory addresses, and
 * disposal detaches the language handler added in the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using WCS.Globals;

namespace Melveto.WCS.Package
{
    public partial class DuplicateObject : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// Write-only. True hides the whole bottom panel (description, environment and count),
        /// leaving only the rule grid.
        /// </summary>
        public bool ShowOnlyAddressInfo { set { PanelBottom.Visible = !value; } }
        /// <summary>
        /// Write-only. True hides the description and environment groups but keeps the count of
        /// objects to generate.
        /// </summary>
        public bool ShowAddressInfoAndNumToGenerate { set { grpDescription.Visible = !value; grpEnvironmentAssociated.Visible = !value; } }
        /// <summary>
        /// Filled only by a confirm in rule-only mode. Keys are the three address formats, and
        /// values are the arrays from GetDuplicationString, with six, four and two entries. It
        /// stays empty when the dialog is cancelled or when it creates copies.
        /// </summary>
        public Dictionary<BIG.Static.Enum.AddressFormat, string[]> DictChangeMethodResult = new Dictionary<BIG.Static.Enum.AddressFormat, string[]>();

        /// <summary>
        /// The setter also preloads the description prefix from the device, so assigning null
        /// throws here. To use the rule-only mode, leave the property unset instead.
        /// </summary>
        public BIG.Database.Classes.BIGByMeDevice ByMeDevice
        {
            // Returns the device last assigned, or null when the property was never set.
            get
            {
                return _byMeDevice;
            }
            set
            {
                // The field is stored before editPrefix is written, so the device is already kept
                // even if reading its description fails.
                _byMeDevice = value;
                // Prefills the description root, which the user can still edit; every copy's
                // description starts with whatever this box holds at confirm time.
                editPrefix.Text = _byMeDevice.DeviceDescription;
            }
        }
        /// <summary>
        /// Selects which settings and address properties the copies receive; set it before
        /// confirming.
        /// </summary>
        public BIG.Static.Enum.DeviceFamily DeviceFamily = BIG.Static.Enum.DeviceFamily.Unknown;

        #region Member
        /// <summary>
        /// These indices match the order in which LoadSettingsDuplicationGrid adds the columns.
        /// </summary>
        public const int grdDuplicate_Col_AddressKind_Index = 0;
        /// <summary>
        /// Method and parameter columns alternate, main, middle and sub, so each parameter column
        /// index is its method column index plus one.
        /// </summary>
        public const int grdDuplicate_Col_MainGroupChange_Index = 1;
        public const int grdDuplicate_Col_MainGroupParameter_Index = 2;
        public const int grdDuplicate_Col_MiddleGroupChange_Index = 3;
        public const int grdDuplicate_Col_MiddleGroupParameter_Index = 4;
        public const int grdDuplicate_Col_SubGroupChange_Index = 5;
        public const int grdDuplicate_Col_SubGroupParameter_Index = 6;
        /// <summary>
        /// These are row handles and equal the indices into _addressKind. That holds only while
        /// sorting, filtering and grouping stay disabled on the view, as they are here and in the
        /// designer.
        /// </summary>
        public const int grdDuplicate_Row_3Level = 0;
        /// <summary>
        /// Row 1 is the row GetDuplicationString reads for Two_Level; its middle group cells are
        /// locked by the ShowingEditor handler.
        /// </summary>
        public const int grdDuplicate_Row_2Level = 1;
        /// <summary>
        /// Row 2 is the row read for Free_Level; only its sub group cells can be edited.
        /// </summary>
        public const int grdDuplicate_Row_FreeLevel = 2;

        /// <summary>
        /// These column objects are configured and added to the view in
        /// LoadSettingsDuplicationGrid, and the ShowingEditor handler compares FocusedColumn
        /// against these exact instances.
        /// </summary>
        GridColumn grdDuplicate_Col_AddressKind = new GridColumn();
        GridColumn grdDuplicate_Col_MainGroupChange = new GridColumn();
        GridColumn grdDuplicate_Col_MainGroupParameter = new GridColumn();
        GridColumn grdDuplicate_Col_MiddleGroupChange = new GridColumn();
        GridColumn grdDuplicate_Col_MiddleGroupParameter = new GridColumn();
        GridColumn grdDuplicate_Col_SubGroupChange = new GridColumn();
        GridColumn grdDuplicate_Col_SubGroupParameter = new GridColumn();

        /// <summary>
        /// One editor instance serves all three method columns, so any change to its items or
        /// appearance shows in every method cell.
        /// </summary>
        RepositoryItemComboBox grdDuplicate_cmbChangeKind = new RepositoryItemComboBox();

        /// <summary>
        /// Bound as the grid's data source, so cell edits write straight into these objects;
        /// GetDuplicationString reads them by position.
        /// </summary>
        private List<AddressDuplicateInfo> _addressKind = new List<AddressDuplicateInfo>();
        /// <summary>
        /// Null until ByMeDevice is set; btnConfirmation_Click uses null to choose the rule-only
        /// mode.
        /// </summary>
        private BIG.Database.Classes.BIGByMeDevice _byMeDevice;

        #endregion

        /// <summary>
        /// Builds the designer controls, applies the window icon, and registers for language
        /// changes; the unregistration is tied to Disposed here as well.
        /// </summary>
        public DuplicateObject()
        {
            // The designer controls exist only after this call, and every later step in the
            // constructor and in Load uses them.
            InitializeComponent();

            // Setto nel form l'icona e il watermark in base al tipo di licenza
            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);

            // The handler is removed in LogicsConfiguration_Disposed. Otherwise the language event
            // would keep calling into this form after its controls are gone.
            MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);

            // Disposed is raised even if the form is disposed without ever being shown, so the
            // language handler is detached in that case too.
            this.Disposed += LogicsConfiguration_Disposed;
        }
        #region EVENT

        /// <summary>
        /// Load fires before the form first appears, so the grid layout, the rows and the captions
        /// are all in place by the time the user sees them.
        /// </summary>
        private void DuplicateObject_Load(object sender, EventArgs e)
        {
            try
            {
                // Columns are created before LoadDuplicationGrid binds the data source. This way
                // the view uses these columns rather than generating its own from
                // AddressDuplicateInfo.
                LoadSettingsDuplicationGrid();
                // Resets _addressKind to the default rules on every Load, so rules edited in an
                // earlier session are not carried over.
                LoadDuplicationGrid();
                // Captions are set last, so they replace any text the designer resources gave the
                // groups, labels and buttons.
                ml_UpdateControls();
            }
            catch (Exception ex)
            {
                // Exceptions during load are only logged, and the dialog still opens with whatever
                // part of the grid was set up.
                Globals.BigLogger?.LogException(ex);
            }
        }
        /// <summary>
        /// Fills the three default rule rows and binds them. The method texts come from the same
        /// lookup ids as the combo items and GetDuplicationString, so the defaults match a combo
        /// entry in the language that is current at load time.
        /// </summary>
        private void LoadDuplicationGrid()
        {

            try
            {
                // The row order here fixes both the row handles and the index used in
                // GetDuplicationString: 3-level, then 2-level, then free. By default only the sub
                // group changes, by "+1".
                _addressKind.Clear();
                #region format Kind3level

                // Row 0, the 3-level format: main and middle group unchanged, sub group increased
                // by one per copy.
                AddressDuplicateInfo item3LevelAddress = new AddressDuplicateInfo();


                // KindID only labels the row; GetDuplicationString picks rows by list position,
                // not by this value.
                item3LevelAddress.KindID = AddressDuplicateKind.KNX3;
                item3LevelAddress.KindString = MultiLang.ml.ml_string(10408, @"Formato KNX a 3 livelli MainGrp/MiddleGrp/SubGrp");
                item3LevelAddress.MainGroupChange = MultiLang.ml.ml_string(10409, @"Non modificare");
                // An empty parameter goes with "Non modificare", but it is still passed on as its
                // own entry in the rule array.
                item3LevelAddress.MainGroupChangeParam = "";
                item3LevelAddress.MiddleGroupChange = MultiLang.ml.ml_string(10409, @"Non modificare");
                item3LevelAddress.MiddleGroupChangeParam = "";
                item3LevelAddress.SubGroupChange = MultiLang.ml.ml_string(10410, @"Somma/Sottrai");
                // The parameter stays text, sign included, and GetDuplicationString passes it on
                // as typed, for example "+1" or "-2".
                item3LevelAddress.SubGroupChangeParam = "+1";

                _addressKind.Add(item3LevelAddress);
                #endregion
                #region format Kind2level

                // Row 1, the 2-level format, has the same defaults as row 0; its middle group
                // values are never read for Two_Level.
                AddressDuplicateInfo item2LevelAddress = new AddressDuplicateInfo();


                item2LevelAddress.KindID = AddressDuplicateKind.KNX2;
                item2LevelAddress.KindString = MultiLang.ml.ml_string(10411, @"Formato KNX a 2 livelli MainGrp/SubGrp");
                item2LevelAddress.MainGroupChange = MultiLang.ml.ml_string(10409, @"Non modificare");
                item2LevelAddress.MainGroupChangeParam = "";
                item2LevelAddress.MiddleGroupChange = MultiLang.ml.ml_string(10409, @"Non modificare");
                item2LevelAddress.MiddleGroupChangeParam = "";
                item2LevelAddress.SubGroupChange = MultiLang.ml.ml_string(10410, @"Somma/Sottrai");
                item2LevelAddress.SubGroupChangeParam = "+1";

                // The ShowingEditor handler does not lock the main group cells on this row; its
                // rules for row 1 cover only the middle group.
                item2LevelAddress.EnableMainGroup = false;
                _addressKind.Add(item2LevelAddress);
                #endregion
                #region format Free

                // Row 2, the free format: of its values only the sub group method and parameter
                // reach the rule array.
                AddressDuplicateInfo itemFreeLevelAddress = new AddressDuplicateInfo();


                itemFreeLevelAddress.KindID = AddressDuplicateKind.KNXFree;
                itemFreeLevelAddress.KindString = MultiLang.ml.ml_string(10412, @"Formato KNX libero");
                itemFreeLevelAddress.MainGroupChange = MultiLang.ml.ml_string(10409, @"Non modificare");
                itemFreeLevelAddress.MainGroupChangeParam = "";
                itemFreeLevelAddress.MiddleGroupChange = MultiLang.ml.ml_string(10409, @"Non modificare");
                itemFreeLevelAddress.MiddleGroupChangeParam = "";
                itemFreeLevelAddress.SubGroupChange = MultiLang.ml.ml_string(10410, @"Somma/Sottrai");
                itemFreeLevelAddress.SubGroupChangeParam = "+1";
                _addressKind.Add(itemFreeLevelAddress);
                #endregion
                // The list itself is bound, not a copy, so edits made in the grid are already in
                // _addressKind when GetDuplicationString reads it.
                grdDuplicationAddressControl.DataSource = _addressKind;

            }
            catch (Exception ex)
            {

                // A failure here is only logged. If it happens after Clear, the list can hold
                // fewer than three rows, and GetDuplicationString's index access then throws
                // inside the confirm handler, where it is logged as well.
                Globals.BigLogger?.LogException(ex);
            }
        }
        /// <summary>
        /// Sets up the view's look and behaviour, creates the seven columns in the order of the
        /// *_Index constants, gives the method columns the combo editor, and attaches the
        /// ShowingEditor handler.
        /// </summary>
        private void LoadSettingsDuplicationGrid()
        {

            try
            {
                #region Visualizzazione
                grdDuplicationAddressView.RowHeight = 30;
                grdDuplicationAddressView.ColumnPanelRowHeight = 50;
                grdDuplicationAddressView.Appearance.VertLine.BackColor = Color.Black;
                grdDuplicationAddressView.Appearance.HorzLine.BackColor = Color.Black;
                // Menus, column moving, filtering, grouping and quick hiding are all turned off,
                // so the user cannot change the column layout or the row order the rest of the
                // code depends on.
                grdDuplicationAddressView.OptionsMenu.EnableColumnMenu = false;
                grdDuplicationAddressView.OptionsMenu.EnableFooterMenu = false;
                grdDuplicationAddressView.OptionsMenu.EnableGroupPanelMenu = false;
                grdDuplicationAddressView.OptionsCustomization.AllowColumnMoving = false;
                grdDuplicationAddressView.OptionsCustomization.AllowFilter = false;
                grdDuplicationAddressView.OptionsCustomization.AllowGroup = false;
                grdDuplicationAddressView.OptionsCustomization.AllowQuickHideColumns = false;
                // Drop-down buttons show in every method cell at all times, not only in the
                // focused one, so it is visible which cells offer a choice.
                grdDuplicationAddressView.OptionsView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
                grdDuplicationAddressControl.EmbeddedNavigator.Name = String.Empty;
                grdDuplicationAddressControl.MainView = grdDuplicationAddressView;
                grdDuplicationAddressView.OptionsView.ShowIndicator = false;
                grdDuplicationAddressView.OptionsView.ShowGroupPanel = false;
                grdDuplicationAddressView.OptionsSelection.EnableAppearanceHideSelection = false;
                grdDuplicationAddressView.OptionsBehavior.KeepFocusedRowOnUpdate = false;
                grdDuplicationAddressControl.ViewCollection.AddRange(new BaseView[] { grdDuplicationAddressView
            });
                grdDuplicationAddressView.GridControl = grdDuplicationAddressControl;
                #endregion Visualizzazione
                #region Summary
                grdDuplicationAddressView.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
            new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "")});
                grdDuplicationAddressView.Name = "grdDuplicationAddressView";
                #endregion Summary

                //CREAZIONE COLONNE GRID


                this.grdDuplicate_cmbChangeKind.Items.Clear();


                // The drop-down shows the items in the order they are added; the codes in the rule
                // array come from matching captions, not from item positions.
                grdDuplicate_cmbChangeKind.Items.Add(new DevExpress.XtraEditors.Controls.ComboBoxItem(MultiLang.ml.ml_string(10409, @"Non modificare")));
                grdDuplicate_cmbChangeKind.Items.Add(new DevExpress.XtraEditors.Controls.ComboBoxItem(MultiLang.ml.ml_string(10410, @"Somma/Sottrai")));
                grdDuplicate_cmbChangeKind.Items.Add(new DevExpress.XtraEditors.Controls.ComboBoxItem(MultiLang.ml.ml_string(10413, @"Valore fisso")));

                // Read-only column with the name of the format; it identifies the row for the user
                // and is never used to build rules.
                grdDuplicate_Col_AddressKind.Caption = MultiLang.ml.ml_string(10403, @"Struttura Group Address");
                grdDuplicate_Col_AddressKind.FieldName = @"KindString";
                grdDuplicate_Col_AddressKind.Name = "grdDuplicate_Col_AddressKind";
                grdDuplicate_Col_AddressKind.Visible = true;
                grdDuplicate_Col_AddressKind.VisibleIndex = 0;
                grdDuplicate_Col_AddressKind.Width = 60;
                grdDuplicate_Col_AddressKind.OptionsColumn.AllowEdit = false;



                // Method column for the main group, bound to MainGroupChange; the combo editor is
                // attached further down through the index constant.
                grdDuplicate_Col_MainGroupChange.Caption = MultiLang.ml.ml_string(10404, @"Tipo di modifica su main group");
                grdDuplicate_Col_MainGroupChange.FieldName = @"MainGroupChange";
                grdDuplicate_Col_MainGroupChange.Name = "grdDuplicate_Col_MainGroupChange";
                grdDuplicate_Col_MainGroupChange.Visible = true;
                grdDuplicate_Col_MainGroupChange.VisibleIndex = 1;
                grdDuplicate_Col_MainGroupChange.Width = 10;
                grdDuplicate_Col_MainGroupChange.OptionsColumn.AllowEdit = true;
                grdDuplicate_Col_MainGroupChange.AppearanceCell.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
                grdDuplicate_Col_MainGroupChange.AppearanceCell.Options.UseTextOptions = true;

                // Parameter columns use the grid's default text editor, so any text can be typed;
                // nothing in this form checks it before it is passed on.
                grdDuplicate_Col_MainGroupParameter.Caption = MultiLang.ml.ml_string(10405, @"Parametro di modifica");
                grdDuplicate_Col_MainGroupParameter.FieldName = @"MainGroupChangeParam";
                grdDuplicate_Col_MainGroupParameter.Name = "grdDuplicate_Col_MainGroupParameter";
                grdDuplicate_Col_MainGroupParameter.Visible = true;
                grdDuplicate_Col_MainGroupParameter.OptionsColumn.AllowEdit = true;
                grdDuplicate_Col_MainGroupParameter.VisibleIndex = 2;
                grdDuplicate_Col_MainGroupParameter.Width = 10;
                grdDuplicate_Col_MainGroupParameter.OptionsColumn.AllowEdit = true;
                grdDuplicate_Col_MainGroupParameter.AppearanceCell.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
                grdDuplicate_Col_MainGroupParameter.AppearanceCell.Options.UseTextOptions = true;

                // Middle group method column, bound to MiddleGroupChange; on the 2-level and free
                // rows it cannot be edited.
                grdDuplicate_Col_MiddleGroupChange.Caption = MultiLang.ml.ml_string(10406, @"Tipo di modifica su middle group");
                grdDuplicate_Col_MiddleGroupChange.FieldName = @"MiddleGroupChange";
                grdDuplicate_Col_MiddleGroupChange.Name = "grdDuplicate_Col_MiddleGroupChange";
                grdDuplicate_Col_MiddleGroupChange.Visible = true;
                grdDuplicate_Col_MiddleGroupChange.VisibleIndex = 3;
                grdDuplicate_Col_MiddleGroupChange.Width = 10;
                grdDuplicate_Col_MiddleGroupChange.OptionsColumn.AllowEdit = true;
                grdDuplicate_Col_MiddleGroupChange.AppearanceCell.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
                grdDuplicate_Col_MiddleGroupChange.AppearanceCell.Options.UseTextOptions = true;

                // Middle group parameter, bound to MiddleGroupChangeParam; it is read only for the
                // 3-level format.
                grdDuplicate_Col_MiddleGroupParameter.Caption = MultiLang.ml.ml_string(10405, @"Parametro di modifica");
                grdDuplicate_Col_MiddleGroupParameter.FieldName = @"MiddleGroupChangeParam";
                grdDuplicate_Col_MiddleGroupParameter.Name = "grdDuplicate_Col_MiddleGroupParameter";
                grdDuplicate_Col_MiddleGroupParameter.Visible = true;
                grdDuplicate_Col_MiddleGroupParameter.VisibleIndex = 4;
                grdDuplicate_Col_MiddleGroupParameter.Width = 10;
                grdDuplicate_Col_MiddleGroupParameter.OptionsColumn.AllowEdit = true;
                grdDuplicate_Col_MiddleGroupParameter.AppearanceCell.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
                grdDuplicate_Col_MiddleGroupParameter.AppearanceCell.Options.UseTextOptions = true;

                // Sub group method column, editable on all three rows, since every format ends
                // with a sub group pair.
                grdDuplicate_Col_SubGroupChange.Caption = MultiLang.ml.ml_string(10407, @"Tipo di modifica su sub group");
                grdDuplicate_Col_SubGroupChange.FieldName = @"SubGroupChange";
                grdDuplicate_Col_SubGroupChange.Name = "grdDuplicate_Col_SubGroupChange";
                grdDuplicate_Col_SubGroupChange.Visible = true;
                grdDuplicate_Col_SubGroupChange.VisibleIndex = 5;
                grdDuplicate_Col_SubGroupChange.Width = 10;
                grdDuplicate_Col_SubGroupChange.OptionsColumn.AllowEdit = true;
                grdDuplicate_Col_SubGroupChange.AppearanceCell.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
                grdDuplicate_Col_SubGroupChange.AppearanceCell.Options.UseTextOptions = true;

                // Sub group parameter; on the free row this is the only parameter that reaches the
                // rule array.
                grdDuplicate_Col_SubGroupParameter.Caption = MultiLang.ml.ml_string(10405, @"Parametro di modifica");
                grdDuplicate_Col_SubGroupParameter.FieldName = @"SubGroupChangeParam";
                grdDuplicate_Col_SubGroupParameter.Name = "grdDuplicate_Col_SubGroupParameter";
                grdDuplicate_Col_SubGroupParameter.Visible = true;
                grdDuplicate_Col_SubGroupParameter.VisibleIndex = 6;
                grdDuplicate_Col_SubGroupParameter.Width = 10;
                grdDuplicate_Col_SubGroupParameter.OptionsColumn.AllowEdit = true;
                grdDuplicate_Col_SubGroupParameter.AppearanceCell.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
                grdDuplicate_Col_SubGroupParameter.AppearanceCell.Options.UseTextOptions = true;

                // The add order must match the *_Index constants, because the editors below are
                // assigned through Columns[index]; swapping two adds would put the combo on a
                // parameter column.
                grdDuplicationAddressView.Columns.Add(grdDuplicate_Col_AddressKind);
                grdDuplicationAddressView.Columns.Add(grdDuplicate_Col_MainGroupChange);
                grdDuplicationAddressView.Columns.Add(grdDuplicate_Col_MainGroupParameter);
                grdDuplicationAddressView.Columns.Add(grdDuplicate_Col_MiddleGroupChange);
                grdDuplicationAddressView.Columns.Add(grdDuplicate_Col_MiddleGroupParameter);
                grdDuplicationAddressView.Columns.Add(grdDuplicate_Col_SubGroupChange);
                grdDuplicationAddressView.Columns.Add(grdDuplicate_Col_SubGroupParameter);
                //fine creazione comlonne grid
                grdDuplicationAddressView.Appearance.FocusedCell.ForeColor = WCSStyle.GeneralForeColor;
                grdDuplicationAddressView.Appearance.FocusedCell.Font = WCSStyle.GeneralFont;

                grdDuplicationAddressView.Appearance.FocusedRow.ForeColor = WCSStyle.GeneralForeColor;
                grdDuplicationAddressView.Appearance.FocusedRow.Font = WCSStyle.GeneralFont;
                grdDuplicationAddressView.Appearance.Row.ForeColor = WCSStyle.GeneralForeColor;
                grdDuplicationAddressView.Appearance.Row.Font = WCSStyle.GeneralFont;
                grdDuplicationAddressView.Appearance.HeaderPanel.ForeColor = WCSStyle.GeneralForeColor;
                grdDuplicationAddressView.Appearance.HeaderPanel.Font = WCSStyle.GeneralFont;
                grdDuplicationAddressView.Appearance.ViewCaption.ForeColor = WCSStyle.GeneralForeColor;
                grdDuplicationAddressView.Appearance.ViewCaption.Font = WCSStyle.GeneralFont;

                // With automatic row height off, rows do not grow to fit wrapped text; the
                // CalcRowHeight handler decides the final data row height.
                grdDuplicationAddressView.OptionsView.RowAutoHeight = false;
                grdDuplicationAddressView.RowHeight = 60;
                grdDuplicationAddressView.OptionsView.ColumnHeaderAutoHeight = DefaultBoolean.True;
                // The focused row and the focused cell get the same highlight colour, so the whole
                // focused rule row looks uniform.
                grdDuplicationAddressView.Appearance.FocusedRow.BackColor = Color.FromArgb(182, 196, 226);
                grdDuplicationAddressView.Appearance.FocusedCell.BackColor = Color.FromArgb(182, 196, 226); ;

                // With the text editor disabled, a method cell can only hold one of the three
                // captions. GetDuplicationString compares against exactly those captions.
                grdDuplicate_cmbChangeKind.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
                // The combo's own text, drop-down list and focused state all use the same font and
                // colour, so a method caption looks the same whether open or closed.
                grdDuplicate_cmbChangeKind.Appearance.Font = new Font("Calibri", 10F);
                grdDuplicate_cmbChangeKind.Appearance.ForeColor = Color.FromArgb(0, 18, 96);

                grdDuplicate_cmbChangeKind.AppearanceDropDown.Font = new Font("Calibri", 10F);
                grdDuplicate_cmbChangeKind.AppearanceDropDown.ForeColor = Color.FromArgb(0, 18, 96);
                grdDuplicate_cmbChangeKind.AppearanceFocused.Font = new Font("Calibri", 10F);
                grdDuplicate_cmbChangeKind.AppearanceFocused.ForeColor = Color.FromArgb(0, 18, 96);
                // All three share one combo item.
                grdDuplicationAddressView.Columns[grdDuplicate_Col_MainGroupChange_Index].ColumnEdit = grdDuplicate_cmbChangeKind;
                grdDuplicationAddressView.Columns[grdDuplicate_Col_MiddleGroupChange_Index].ColumnEdit = grdDuplicate_cmbChangeKind;
                grdDuplicationAddressView.Columns[grdDuplicate_Col_SubGroupChange_Index].ColumnEdit = grdDuplicate_cmbChangeKind;
                // LoadSettingsDuplicationGrid runs once per Load, and Load runs once per form, so
                // this handler is attached a single time.
                grdDuplicationAddressView.ShowingEditor += GrdDuplicationAddressView_ShowingEditor;

            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        /// <summary>
        /// Runs before any cell editor opens and decides from the focused row and column whether
        /// editing is allowed at all.
        /// </summary>
        private void GrdDuplicationAddressView_ShowingEditor(object sender, CancelEventArgs e)
        {

            // && binds tighter than ||, so there are three blocked cases: middle group on the
            // 2-level row, and main or middle group on the free row. GetDuplicationString never
            // reads these cells for those formats, so they keep their "Non modificare" default.
            if ((grdDuplicationAddressView.FocusedColumn == grdDuplicate_Col_MiddleGroupChange || grdDuplicationAddressView.FocusedColumn == grdDuplicate_Col_MiddleGroupParameter) && grdDuplicationAddressView.FocusedRowHandle == grdDuplicate_Row_2Level ||
    (grdDuplicationAddressView.FocusedColumn == grdDuplicate_Col_MainGroupChange || grdDuplicationAddressView.FocusedColumn == grdDuplicate_Col_MainGroupParameter) && grdDuplicationAddressView.FocusedRowHandle == grdDuplicate_Row_FreeLevel ||
    (grdDuplicationAddressView.FocusedColumn == grdDuplicate_Col_MiddleGroupChange || grdDuplicationAddressView.FocusedColumn == grdDuplicate_Col_MiddleGroupParameter) && grdDuplicationAddressView.FocusedRowHandle == grdDuplicate_Row_FreeLevel)
            {
                // Cancelling only stops the editor from opening; the locked cells stay visible
                // with their default text.
                e.Cancel = true;
            }

        }
        /// <summary>
        /// Data rows get 30 pixels here, whatever RowHeight is set in LoadSettingsDuplicationGrid.
        /// </summary>
        private void grdDuplicationAddressView_CalcRowHeight(object sender, RowHeightEventArgs e)
        {

            // The sender is cast to GridView without a check; in the designer this handler is
            // attached only to grdDuplicationAddressView.
            if (!(sender as GridView).IsGroupRow(e.RowHandle))
            {
                // Every data row gets this height no matter what RowHeight holds, so the two
                // RowHeight settings in LoadSettingsDuplicationGrid have no effect on data rows.
                e.RowHeight = 30;
            }

        }
        /// <summary>
        /// Runs on every close, including Esc and rule-only mode, so the in-memory address data is
        /// reloaded even when nothing was created.
        /// </summary>
        private void Duplicate_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Ricarico le variabili in memoria
                Globals.BigQuery.AddWCSAddressesByEnvironmentAddressesProperty(Globals.CurrentUserLogged.DefaultLanguage);
            }
            catch (Exception ex)
            {
                // A failed reload is logged and does not cancel the close, since e.Cancel is never
                // set.
                Globals.BigLogger?.LogException(ex);
            }

        }
        #endregion


        #region METHODS

        /// <summary>
        /// The button also carries DialogResult Cancel and is the form's CancelButton, so Esc and
        /// this button both close the dialog with Cancel.
        /// </summary>
        private void btnEsc_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Also runs on LanguageChanged. It updates captions only; grid cell texts and combo items
        /// keep the language they were loaded in, and GetDuplicationString compares against the
        /// current language.
        /// </summary>
        protected virtual void ml_UpdateControls()

        {

            // Form title; every caption below is looked up anew on each call, so a language change
            // updates them all at once.
            Text = MultiLang.ml.ml_string(10400, @"Duplicazione");
            btnConfirmation.Text = MultiLang.ml.ml_string(62, @"Conferma");
            btnEsc.Text = MultiLang.ml.ml_string(37, @"Esci");

            // The placeholders stand for the current record and the record count, filled in by the
            // grid's navigator.
            grdDuplicationAddressControl.EmbeddedNavigator.TextStringFormat = MultiLang.ml.ml_string(10161, @"Record {0} of {1}");
            // Group row format for the view; with grouping turned off it only matters if grouping
            // is enabled later.
            grdDuplicationAddressView.GroupFormat = MultiLang.ml.ml_string(10162, @"{0}: [#image]{1} {2}");


            // The group caption states the description rule: root text followed by the incremented
            // number.
            grpDescription.Text = MultiLang.ml.ml_string(10399, @"Descrizione oggetto [Testo radice + valore incrementato]");
            grpEnvironmentAssociated.Text = MultiLang.ml.ml_string(10395, @"Numero ambiente associato");
            grpObjectNumberToGenerate.Text = MultiLang.ml.ml_string(10393, @"Numero oggetti da generare");
            lblIncrement.Text = MultiLang.ml.ml_string(10396, @"Incremento");
            // Label for the per-copy room offset applied to the source room number.
            lblIncrementNRoom.Text = MultiLang.ml.ml_string(10394, @"Incremento sul numero ambiente");
            lblNumObjectToGenerate.Text = MultiLang.ml.ml_string(10393, @"Numero oggetti da generare");
            lblPrefix.Text = MultiLang.ml.ml_string(10398, @"Testo radice");
            lblStartValueIncrement.Text = MultiLang.ml.ml_string(10397, @"Valore iniziale");

        }
        /// <summary>
        /// Public so it can be hooked to the Disposed event; it only detaches the language handler
        /// added in the constructor.
        /// </summary>
        public void LogicsConfiguration_Disposed(object sender, EventArgs e)
        {
            // Tolgo il gestore del cambio di lingua perché stiamo per chiudere
            MLRuntime.MLRuntime.LanguageChanged -= ml_UpdateControls;
        }
        /// <summary>
        /// btnConfirmation carries DialogResult OK, so a modal caller gets OK after a successful
        /// run; the catch sets None so that a failure keeps the dialog open for another try.
        /// </summary>
        private void btnConfirmation_Click(object sender, EventArgs e)
        {
            try
            {
                // The wait form is closed on each way out of this method: after creating copies,
                // after rule-only mode, and in the catch.
                Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingConfiguration, ConstantsTranslatable.MessagePleaseWait);

                // A null device selects the rule-only mode, where nothing is created and only
                // DictChangeMethodResult is filled. The device is null whenever ByMeDevice was
                // never set.
                if (_byMeDevice != null)
                {
                    #region DUPLICAZIONE PER GENERAZIONE OGGETTI
                    #region Create message dictionay to interpreter

                    // Read once, so every copy looks up its addresses in the same gateway
                    // instance.
                    string actualInstanceGUID = Globals.CurrentFalconGatewayInstanceGuid;


                    // Each of these holds the group address part of one source property; inside
                    // the loop it is replaced by the next copy's address.
                    string actualTemperatureAddress = "";
                    string actualSetPoint = "";
                    string actualSetPointState = "";
                    string fanManualAuto = "";
                    string fanManualAutoState = "";
                    string fanSpeed = "";
                    string fanSpeedState = "";
                    string midSeason = "";
                    string midSeasonState = "";
                    string mode = "";
                    string modeState = "";
                    string seasonMode = "";
                    string seasonModeState = "";


                    string onOffAddress = "";
                    string onOffAddressState = "";
                    string absoluteAddress = "";
                    string absoluteAddressState = "";

                    // Shutter variables are filled only when DeviceFamily is BlindShutterActuator;
                    // otherwise they stay empty and their blocks in the loop never run.
                    string slatAdjustFormComfortActuator = "";

                    string moveAddress = "";
                    string moveToPositionHeightAddress = "";

                    string statusHeightAddress = "";
                    string moveSlat = "";
                    string statusSlatAdjust = "";

                    // Only the selected family's addresses are read. The others stay empty, so
                    // their blocks in the loop are skipped.
                    if (DeviceFamily == BIG.Static.Enum.DeviceFamily.Thermostat)
                    {

                        #region Address Thermostat
                        if (!string.IsNullOrEmpty(_byMeDevice.AddressActualTemperature))
                        {
                            // Only the second underscore-separated part is kept as the group
                            // address. A non-empty value with no underscore throws
                            // IndexOutOfRangeException. Since this runs before the loop, that ends
                            // the confirmation in the outer catch before any copy is created.
                            actualTemperatureAddress = _byMeDevice.AddressActualTemperature.Split('_')[1];
                        }
                        if (!string.IsNullOrEmpty(_byMeDevice.AddressActualSetpoint))
                        {
                            actualSetPoint = _byMeDevice.AddressActualSetpoint.Split('_')[1];
                        }
                        if (!string.IsNullOrEmpty(_byMeDevice.AddressActualSetpointState))
                        {
                            actualSetPointState = _byMeDevice.AddressActualSetpointState.Split('_')[1];
                        }
                        if (!string.IsNullOrEmpty(_byMeDevice.AddressFanManualAuto))
                        {
                            fanManualAuto = _byMeDevice.AddressFanManualAuto.Split('_')[1];
                        }
                        if (!string.IsNullOrEmpty(_byMeDevice.AddressFanManualAutoState))
                        {
                            fanManualAutoState = _byMeDevice.AddressFanManualAutoState.Split('_')[1];
                        }
                        if (!string.IsNullOrEmpty(_byMeDevice.AddressFanSpeed))
                        {
                            fanSpeed = _byMeDevice.AddressFanSpeed.Split('_')[1];
                        }
                        if (!string.IsNullOrEmpty(_byMeDevice.AddressFanSpeedState))
                        {
                            fanSpeedState = _byMeDevice.AddressFanSpeedState.Split('_')[1];
                        }
                        if (!string.IsNullOrEmpty(_byMeDevice.AddressMidSeason))
                        {
                            midSeason = _byMeDevice.AddressMidSeason.Split('_')[1];
                        }
                        if (!string.IsNullOrEmpty(_byMeDevice.AddressMidSeasonState))
                        {
                            midSeasonState = _byMeDevice.AddressMidSeasonState.Split('_')[1];
                        }
                        if (!string.IsNullOrEmpty(_byMeDevice.AddressMode))
                        {
                            mode = _byMeDevice.AddressMode.Split('_')[1];
                        }
                        if (!string.IsNullOrEmpty(_byMeDevice.AddressModeState))
                        {
                            modeState = _byMeDevice.AddressModeState.Split('_')[1];
                        }
                        if (!string.IsNullOrEmpty(_byMeDevice.AddressSeasonMode))
                        {
                            seasonMode = _byMeDevice.AddressSeasonMode.Split('_')[1];
                        }
                        if (!string.IsNullOrEmpty(_byMeDevice.AddressSeasonModeState))
                        {
                            seasonModeState = _byMeDevice.AddressSeasonModeState.Split('_')[1];
                        }
                        #endregion

                    }



                    else if (DeviceFamily == BIG.Static.Enum.DeviceFamily.Dimmer)
                    {
                        #region Address Dimmer
                        // The four dimmer properties read here map to property ids 1 to 4 in the
                        // loop, in this same order.
                        if (!string.IsNullOrEmpty(_byMeDevice.AddressOnOffSwitch))
                        {
                            onOffAddress = _byMeDevice.AddressOnOffSwitch.Split('_')[1];
                        }
                        if (!string.IsNullOrEmpty(_byMeDevice.AddressOnOffState))
                        {
                            onOffAddressState = _byMeDevice.AddressOnOffState.Split('_')[1];
                        }
                        if (!string.IsNullOrEmpty(_byMeDevice.AddressAbsoluteValue))
                        {
                            absoluteAddress = _byMeDevice.AddressAbsoluteValue.Split('_')[1];
                        }
                        if (!string.IsNullOrEmpty(_byMeDevice.AddressAbsoluteValueState))
                        {
                            absoluteAddressState = _byMeDevice.AddressAbsoluteValueState.Split('_')[1];
                        }
                        #endregion

                    }

                    else if (DeviceFamily == BIG.Static.Enum.DeviceFamily.BlindShutterActuator)
                    {
                        #region Address Shutteractuator
                        // The six shutter properties read here map to property ids 1 to 6 in the
                        // loop, in this same order.
                        if (!string.IsNullOrEmpty(_byMeDevice.AddressSlatAdjustStop))
                        {
                            slatAdjustFormComfortActuator = _byMeDevice.AddressSlatAdjustStop.Split('_')[1];
                        }
                        if (!string.IsNullOrEmpty(_byMeDevice.AddressMoveUpDown))
                        {
                            moveAddress = _byMeDevice.AddressMoveUpDown.Split('_')[1];
                        }
                        if (!string.IsNullOrEmpty(_byMeDevice.AddressMoveToPositionHeight))
                        {
                            moveToPositionHeightAddress = _byMeDevice.AddressMoveToPositionHeight.Split('_')[1];
                        }
                        if (!string.IsNullOrEmpty(_byMeDevice.AddressStatusHeight))
                        {
                            statusHeightAddress = _byMeDevice.AddressStatusHeight.Split('_')[1];
                        }
                        if (!string.IsNullOrEmpty(_byMeDevice.AddressMoveSlat))
                        {
                            moveSlat = _byMeDevice.AddressMoveSlat.Split('_')[1];
                        }
                        if (!string.IsNullOrEmpty(_byMeDevice.AddressStatusSlat))
                        {
                            statusSlatAdjust = _byMeDevice.AddressStatusSlat.Split('_')[1];
                        }
                        #endregion
                    }
                    // Built once before the loop, so every copy uses the same rules.
                    Dictionary<BIG.Static.Enum.AddressFormat, string[]> dictChangeMethod = new Dictionary<BIG.Static.Enum.AddressFormat, string[]>();

                    // The dictionary is new on every confirm, so Add cannot meet an existing key;
                    // all copies share the same three arrays.
                    dictChangeMethod.Add(BIG.Static.Enum.AddressFormat.Three_Level, GetDuplicationString(BIG.Static.Enum.AddressFormat.Three_Level).ToArray());
                    dictChangeMethod.Add(BIG.Static.Enum.AddressFormat.Two_Level, GetDuplicationString(BIG.Static.Enum.AddressFormat.Two_Level).ToArray());
                    dictChangeMethod.Add(BIG.Static.Enum.AddressFormat.Free_Level, GetDuplicationString(BIG.Static.Enum.AddressFormat.Free_Level).ToArray());
                    #endregion




                    #region Generic Duplication
                    // The spin edit limits Value to 1 to 100, so at least one copy is made. Each
                    // pass saves a complete device. A failure partway through leaves the copies
                    // already saved in place, since nothing here undoes them.
                    for (int i = 0; i < editNObjectToGenerate.Value; i++)
                    {
                        // Each pass creates and saves one independent device; nothing links the
                        // copies to each other except their shared source.
                        BIG.Database.Classes.BIGDeviceDB newObject = new BIG.Database.Classes.BIGDeviceDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                        // Read from the global on each pass, while the address lookups below use
                        // actualInstanceGUID, which was read once before the loop.
                        newObject.InstanceGUID = Globals.CurrentFalconGatewayInstanceGuid;
                        // The description is the prefix followed by start + increment × i, so the
                        // first copy uses the start value itself. Example: prefix "Thermo ", start
                        // 1, increment 2 gives "Thermo 1", "Thermo 3", "Thermo 5". The increment
                        // spin allows -100 to 100, so numbers can also count down.
                        newObject.Description = String.Format("{0}{1}", editPrefix.Text, editStartIncrement.Value + (editIncrement.Value * i));

                        // Only Thermostat, Dimmer and ShutterActuator get a device id and address
                        // links. Any other family, including the default Load, saves copies with
                        // only a description and an environment.
                        if (DeviceFamily == BIG.Static.Enum.DeviceFamily.Thermostat)
                        {
                            // Device id for the thermostat copies; the dimmer and shutter branches
                            // below set their own ids.
                            newObject.IDMelvetoDevice = Globals.IDMelvetoByMeThermostat;

                            BIG.Database.Classes.BIGDeviceDB deviceByMe = new BIG.Database.Classes.BIGDeviceDB();
                            // The source settings are read from the database again for every copy.
                            // If the source is not found, the copy keeps the values of a new
                            // BIGDeviceDB.
                            if (Globals.BigQuery.GetDeviceByID(_byMeDevice.Id, out deviceByMe))
                            {
                                // Command1, Command2, neutral zone and Proportional3Speed are
                                // copied from the source; every other setting keeps the new
                                // object's value.
                                newObject.Command1 = deviceByMe.Command1;
                                newObject.Command2 = deviceByMe.Command2;
                                newObject.ThermostatA_NeutralZone = deviceByMe.ThermostatA_NeutralZone;
                                newObject.Proportional3Speed = deviceByMe.Proportional3Speed;
                            }
                            newObject.ThermostatA_NeutralZone = deviceByMe.ThermostatA_NeutralZone;
                        }
                        else if (DeviceFamily == BIG.Static.Enum.DeviceFamily.Dimmer)
                        {
                            // Dimmer copies take no settings from the source, only the device id.
                            newObject.IDMelvetoDevice = Globals.IDMelvetoByMeDimmer;
                        }
                        else if (DeviceFamily == BIG.Static.Enum.DeviceFamily.BlindShutterActuator)
                        {
                            newObject.IDMelvetoDevice = Globals.IDMelvetoByMeBlindShutterActuator;
                            // Only UseSlat is carried over from the source shutter; all other
                            // settings keep the new object's values.
                            BIG.Database.Classes.BIGDeviceDB deviceByMe = new BIG.Database.Classes.BIGDeviceDB();
                            // The source is looked up again on every pass, as in the thermostat
                            // branch.
                            if (Globals.BigQuery.GetDeviceByID(_byMeDevice.Id, out deviceByMe))
                            {
                                newObject.UseSlat = deviceByMe.UseSlat;

                            }
                        }
                        // Saving comes first because the custom description, the environment and
                        // the address links below all use newObject.ID.
                        newObject.SaveChanges(Globals.CurrentUserLogged.Username);
                        newObject.SetCustomDescription(0, newObject.Description);
                        #region Assing Environment number
                        // Stays null when no environment is found; it is used only inside the
                        // success branch below.
                        BIG.Database.Classes.BIGEnvironmentDB envBig = null;

                        Int32 RoomNumberTemp;
                        // NRoom is parsed again on every pass, so each offset is counted from the
                        // source room, (i + 1) × increment, and never added up across copies.
                        if (Int32.TryParse(_byMeDevice.NRoom, out RoomNumberTemp))
                        {
                            // The room offset applies from the first copy on, unlike the
                            // description. With NRoom "101" and increment 1, the copies go to
                            // rooms 102, 103, 104. A non-numeric NRoom, or no environment with the
                            // computed number, leaves the copy without an environment. An
                            // increment of 0 puts every copy in the source room.
                            RoomNumberTemp = RoomNumberTemp + ((i + 1) * (Int32)editNRoomIncrement.Value);
                            // The number is turned back into text for the lookup, so leading zeros
                            // are lost: NRoom "0101" parses to 101, and with increment 1 the first
                            // copy looks up "102".
                            if (Globals.BigQuery.GetEnvironmentByRoomNumber(RoomNumberTemp.ToString(), out envBig))
                            {
                                // Links the saved device to the environment found, using both
                                // database ids.
                                WCSDeviceManager.EditDeviceEnvironment(newObject.ID, envBig.ID);
                            }
                        }

                        #endregion
                        #region Assing Address Property
                        // Receives an output from each address conversion below and is overwritten
                        // by every call.
                        string alarmName = "";
                        #region 3 Level format

                        // Only the family that filled its variables before the loop has addresses
                        // to process; for any other family no address links are made.
                        if (DeviceFamily == BIG.Static.Enum.DeviceFamily.Thermostat)
                        {
                            // An empty variable means the source had no such address, so that
                            // property gets no link on any copy.
                            if (actualTemperatureAddress != "")
                            {

                                // The result is written back into the same variable, so each
                                // copy's address is worked out from the previous copy's address,
                                // not from the source device. With a sub group rule of "+1" and a
                                // source sub group of 10, the copies would get 11, 12, 13 and so
                                // on. Every address block below follows the same pattern.
                                actualTemperatureAddress = BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(actualTemperatureAddress, dictChangeMethod, out alarmName);
                                // Thermostat property ids do not follow the order of these blocks:
                                // mode and its state are 4 and 5, season mode 10 and 11, mid
                                // season 12 and 13. When a block is moved or copied, keep each id
                                // paired with its own address.
                                int PropertyIdentificationTemp = 1;
                                // Links the new address to property 1 of the new device, but only
                                // if that address exists in the gateway instance.
                                AddNewAddressRelation(actualTemperatureAddress, actualInstanceGUID, newObject.ID, PropertyIdentificationTemp);

                            }
                            // Setpoint uses property id 2 and its state id 3, in line with the
                            // blocks right after it.
                            if (actualSetPoint != "")
                            {
                                actualSetPoint = BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(actualSetPoint, dictChangeMethod, out alarmName);
                                int PropertyIdentificationTemp = 2;
                                AddNewAddressRelation(actualSetPoint, actualInstanceGUID, newObject.ID, PropertyIdentificationTemp);


                            }
                            if (actualSetPointState != "")
                            {
                                actualSetPointState = BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(actualSetPointState, dictChangeMethod, out alarmName);
                                int PropertyIdentificationTemp = 3;
                                AddNewAddressRelation(actualSetPointState, actualInstanceGUID, newObject.ID, PropertyIdentificationTemp);


                            }
                            // Fan manual/auto and its state use ids 6 and 7; fan speed and its
                            // state follow with 8 and 9.
                            if (fanManualAuto != "")
                            {
                                fanManualAuto = BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(fanManualAuto, dictChangeMethod, out alarmName);
                                int PropertyIdentificationTemp = 6;
                                AddNewAddressRelation(fanManualAuto, actualInstanceGUID, newObject.ID, PropertyIdentificationTemp);


                            }
                            if (fanManualAutoState != "")
                            {
                                fanManualAutoState = BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(fanManualAutoState, dictChangeMethod, out alarmName);
                                int PropertyIdentificationTemp = 7;
                                AddNewAddressRelation(fanManualAutoState, actualInstanceGUID, newObject.ID, PropertyIdentificationTemp);

                            }
                            if (fanSpeed != "")
                            {
                                fanSpeed = BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(fanSpeed, dictChangeMethod, out alarmName);
                                int PropertyIdentificationTemp = 8;
                                AddNewAddressRelation(fanSpeed, actualInstanceGUID, newObject.ID, PropertyIdentificationTemp);


                            }
                            if (fanSpeedState != "")
                            {
                                fanSpeedState = BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(fanSpeedState, dictChangeMethod, out alarmName);
                                
                                int PropertyIdentificationTemp = 9;
                                AddNewAddressRelation(fanSpeedState, actualInstanceGUID, newObject.ID, PropertyIdentificationTemp);


                            }
                            // Mid season comes before mode in these blocks, but its ids (12 and
                            // 13) are higher than those of mode (4 and 5).
                            if (midSeason != "")
                            {
                                midSeason = BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(midSeason, dictChangeMethod, out alarmName);

                                int PropertyIdentificationTemp = 12;
                                AddNewAddressRelation(midSeason, actualInstanceGUID, newObject.ID, PropertyIdentificationTemp);


                            }
                            if (midSeasonState != "")
                            {


                                midSeasonState = BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(midSeasonState, dictChangeMethod, out alarmName);
                                int PropertyIdentificationTemp = 13;
                                AddNewAddressRelation(midSeasonState, actualInstanceGUID, newObject.ID, PropertyIdentificationTemp);

                            }
                            if (mode != "")
                            {

                                mode = BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(mode, dictChangeMethod, out alarmName);
                                int PropertyIdentificationTemp = 4;
                                AddNewAddressRelation(mode, actualInstanceGUID, newObject.ID, PropertyIdentificationTemp);


                            }
                            if (modeState != "")
                            {
                                modeState = BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(modeState, dictChangeMethod, out alarmName);
                                int PropertyIdentificationTemp = 5;
                                AddNewAddressRelation(modeState, actualInstanceGUID, newObject.ID, PropertyIdentificationTemp);


                            }
                            if (seasonMode != "")
                            {
                                seasonMode = BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(seasonMode, dictChangeMethod, out alarmName);
                                int PropertyIdentificationTemp = 10;
                                AddNewAddressRelation(seasonMode, actualInstanceGUID, newObject.ID, PropertyIdentificationTemp);


                            }
                            if (seasonModeState != "")
                            {
                                seasonModeState = BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(seasonModeState, dictChangeMethod, out alarmName);
                                int PropertyIdentificationTemp = 11;
                                AddNewAddressRelation(seasonModeState, actualInstanceGUID, newObject.ID, PropertyIdentificationTemp);


                            }
              
                        }
                        else if (DeviceFamily == BIG.Static.Enum.DeviceFamily.Dimmer)
                        {
                            // Dimmer ids: on/off 1, its state 2, absolute value 3, its state 4.
                            if (onOffAddress != "")
                            {
                                onOffAddress = BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(onOffAddress, dictChangeMethod, out alarmName);
                                int PropertyIdentificationTemp = 1;
                                AddNewAddressRelation(onOffAddress, actualInstanceGUID, newObject.ID, PropertyIdentificationTemp);
                            }
                            if (onOffAddressState != "")
                            {
                                onOffAddressState = BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(onOffAddressState, dictChangeMethod, out alarmName);
                                int PropertyIdentificationTemp = 2;
                                AddNewAddressRelation(onOffAddressState, actualInstanceGUID, newObject.ID, PropertyIdentificationTemp);

                            }
                            if (absoluteAddress != "")
                            {
                                absoluteAddress = BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(absoluteAddress, dictChangeMethod, out alarmName);
                                int PropertyIdentificationTemp = 3;
                                AddNewAddressRelation(absoluteAddress, actualInstanceGUID, newObject.ID, PropertyIdentificationTemp);

                            }
                            if (absoluteAddressState != "")
                            {
                                absoluteAddressState = BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(absoluteAddressState, dictChangeMethod, out alarmName);
                                int PropertyIdentificationTemp = 4;
                                AddNewAddressRelation(absoluteAddressState, actualInstanceGUID, newObject.ID, PropertyIdentificationTemp);

                            }

                        }
                        else if (DeviceFamily == BIG.Static.Enum.DeviceFamily.BlindShutterActuator)
                        {

                            // Shutter ids follow the read order: slat adjust/stop 1, move up/down
                            // 2, move to height 3, height status 4, move slat 5, slat status 6.
                            if (slatAdjustFormComfortActuator != "")
                            {
                                slatAdjustFormComfortActuator = BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(slatAdjustFormComfortActuator, dictChangeMethod, out alarmName);
                                int PropertyIdentificationTemp = 1;
                                AddNewAddressRelation(slatAdjustFormComfortActuator, actualInstanceGUID, newObject.ID, PropertyIdentificationTemp);

                            }
                            if (moveAddress != "")
                            {
                                moveAddress = BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(moveAddress, dictChangeMethod, out alarmName);
                                int PropertyIdentificationTemp = 2;
                                AddNewAddressRelation(moveAddress, actualInstanceGUID, newObject.ID, PropertyIdentificationTemp);

                            }

                            if (moveToPositionHeightAddress != "")
                            {
                                moveToPositionHeightAddress = BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(moveToPositionHeightAddress, dictChangeMethod, out alarmName);
                                int PropertyIdentificationTemp = 3;
                                AddNewAddressRelation(moveToPositionHeightAddress, actualInstanceGUID, newObject.ID, PropertyIdentificationTemp);

                            }
                            if (statusHeightAddress != "")
                            {
                                statusHeightAddress = BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(statusHeightAddress, dictChangeMethod, out alarmName);
                                int PropertyIdentificationTemp = 4;
                                AddNewAddressRelation(statusHeightAddress, actualInstanceGUID, newObject.ID, PropertyIdentificationTemp);

                            }
                            if (moveSlat != "")
                            {
                                moveSlat = BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(moveSlat, dictChangeMethod, out alarmName);
                                int PropertyIdentificationTemp = 5;
                                AddNewAddressRelation(moveSlat, actualInstanceGUID, newObject.ID, PropertyIdentificationTemp);

                            }
                            // The slat status block ends the shutter addresses; a new shutter
                            // property needs its own variable, a read before the loop and a block
                            // here with a new id.
                            if (statusSlatAdjust != "")
                            {
                                statusSlatAdjust = BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(statusSlatAdjust, dictChangeMethod, out alarmName);
                                int PropertyIdentificationTemp = 6;
                                AddNewAddressRelation(statusSlatAdjust, actualInstanceGUID, newObject.ID, PropertyIdentificationTemp);

                            }

                        }
                        #endregion

                        #endregion
                    }

                    #endregion

                    // Faccio scomparire la finestra di caricamento
                    MainForm.WCSMainForm.CloseFormWaiting();

                    // Chiudo la maschera
                    this.Close();
                    #endregion DUPLICAZIONE PER GENERAZIONE OGGETTI
                }
                else
                {
                    // A new dictionary is created on every confirm, so a repeated click cannot hit
                    // duplicate keys. The caller always gets the rules as the grid shows them at
                    // that moment.
                    DictChangeMethodResult = new Dictionary<BIG.Static.Enum.AddressFormat, string[]>();

                    // Each array is built from the current row, so edits made just before the
                    // click are included.
                    DictChangeMethodResult.Add(BIG.Static.Enum.AddressFormat.Three_Level, GetDuplicationString(BIG.Static.Enum.AddressFormat.Three_Level).ToArray());
                    DictChangeMethodResult.Add(BIG.Static.Enum.AddressFormat.Two_Level, GetDuplicationString(BIG.Static.Enum.AddressFormat.Two_Level).ToArray());
                    DictChangeMethodResult.Add(BIG.Static.Enum.AddressFormat.Free_Level, GetDuplicationString(BIG.Static.Enum.AddressFormat.Free_Level).ToArray());

                    MainForm.WCSMainForm.CloseFormWaiting();
                    // The modal caller gets OK from the button and can then read
                    // DictChangeMethodResult.
                    this.Close();
                }

            }
            catch (Exception ex)
            {
                // Errors from both modes end here; they are logged only, and the user sees no
                // message.
                Globals.BigLogger?.LogException(ex);
                MainForm.WCSMainForm.CloseFormWaiting();
                // Replaces the OK set by the button, so the modal dialog stays open instead of
                // closing after a failure.
                this.DialogResult = DialogResult.None;

            }

        }
        /// <summary>
        /// Links the address only when it exists for the given gateway instance. An unknown address
        /// is skipped without any error. Exceptions are rethrown unchanged and end up in the catch
        /// of btnConfirmation_Click.
        /// </summary>
        private void AddNewAddressRelation(string Address, string InstanceGUID, int DeviceID, int PropertyIdentification)
        {
            // The out argument must be assigned by the callee, so this first instance is replaced
            // by the lookup.
            BIG.Database.Classes.BIGAddressDB address = new BIG.Database.Classes.BIGAddressDB();
            try
            {
                // Finds the address record by its text within the given gateway instance; a false
                // result skips the link.
                if (Globals.BigQuery.GetAddressByInstanceGUIDAndAddress(Address, InstanceGUID, out address))
                {

                    // Writes the link from the device property to the address record's id.
                    WCSDeviceManager.EditDevicePropertyAddress(DeviceID, PropertyIdentification, address.ID);
                }
            }
            catch (Exception)
            {

                throw;
            }


        }


        /// <summary>
        /// Builds the flat rule array for one address format from that format's grid row. Entries
        /// come in method/parameter pairs, from the highest level down. Three_Level gives six
        /// entries (main, middle, sub), Two_Level gives four (main, sub) and Free_Level gives two
        /// (sub only). Method codes are "0" for unchanged, "1" for add/subtract and "2" for fixed
        /// value. Parameters are passed exactly as typed and are not parsed here. Example: the
        /// default rows give {"0","","0","","1","+1"} for Three_Level and {"0","","1","+1"} for
        /// Two_Level.
        /// </summary>
        private List<string> GetDuplicationString(BIG.Static.Enum.AddressFormat Format)
        {
            // The index selects a row of _addressKind, so it depends on LoadDuplicationGrid adding
            // rows in the order 3-level, 2-level, free. Any format other than Two_Level and
            // Free_Level reads row 0.
            Int32 ClassIstance = 0;
            // Two_Level and Free_Level select rows 1 and 2; Three_Level, and any other value, uses
            // row 0.
            if (Format == BIG.Static.Enum.AddressFormat.Two_Level)
                ClassIstance = 1;
            else if (Format == BIG.Static.Enum.AddressFormat.Free_Level)
                ClassIstance = 2;
            // Pairs are appended from the highest level down, and callers turn the list into an
            // array for each format.
            List<string> list = new List<string>();
            // Aggiungo MainGrp changemethod e changeValue (se 2 o 3 livelli)
            if (Format == BIG.Static.Enum.AddressFormat.Three_Level || Format == BIG.Static.Enum.AddressFormat.Two_Level)
            {
                // The method is recognised by its caption, looked up with the same text ids
                // (10409, 10410, 10413) that fill grdDuplicate_cmbChangeKind. These ids and the
                // combo items must stay in step. A caption that matches none of the three adds no
                // code, but its parameter is still added, so every later entry moves up one place.
                if (_addressKind[ClassIstance].MainGroupChange == MultiLang.ml.ml_string(10409, @"Non modificare"))
                {
                    list.Add("0");
                }
                else if (_addressKind[ClassIstance].MainGroupChange == MultiLang.ml.ml_string(10410, @"Somma/Sottrai"))
                {
                    list.Add("1");
                }
                else if (_addressKind[ClassIstance].MainGroupChange == MultiLang.ml.ml_string(10413, @"Valore fisso"))
                {
                    list.Add("2");
                }
                // The parameter is added even for "Non modificare", so an unchanged level still
                // takes its two places in the array.
                list.Add(_addressKind[ClassIstance].MainGroupChangeParam);
            }
            // Aggiungo mMddleGrp changemethod e changeValue (solo se 3 livelli)
            if (Format == BIG.Static.Enum.AddressFormat.Three_Level)
            {
                if (_addressKind[ClassIstance].MiddleGroupChange == MultiLang.ml.ml_string(10409, @"Non modificare"))
                {
                    list.Add("0");
                }
                else if (_addressKind[ClassIstance].MiddleGroupChange == MultiLang.ml.ml_string(10410, @"Somma/Sottrai"))
                {
                    list.Add("1");
                }
                else if (_addressKind[ClassIstance].MiddleGroupChange == MultiLang.ml.ml_string(10413, @"Valore fisso"))
                {
                    list.Add("2");
                }

                // Only Three_Level reaches this pair, so the middle group values of rows 1 and 2
                // never leave the grid.
                list.Add(_addressKind[ClassIstance].MiddleGroupChangeParam);
            }
            // Aggiungo subGrp changemethod e changeValue
            if (_addressKind[ClassIstance].SubGroupChange == MultiLang.ml.ml_string(10409, @"Non modificare"))
            {
                list.Add("0");
            }
            else if (_addressKind[ClassIstance].SubGroupChange == MultiLang.ml.ml_string(10410, @"Somma/Sottrai"))
            {
                list.Add("1");
            }
            else if (_addressKind[ClassIstance].SubGroupChange == MultiLang.ml.ml_string(10413, @"Valore fisso"))
            {
                list.Add("2");
            }
            // The sub group pair is added for every format, which is why Free_Level yields just
            // these two entries.
            list.Add(_addressKind[ClassIstance].SubGroupChangeParam);

            return list;
        }


        #endregion
        #region  Codice auto generato da DevExpress

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the components created with it in InitializeComponent, such as the
            // image collection; they are disposed only on an explicit Dispose, not from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Base disposal raises Disposed, which runs LogicsConfiguration_Disposed and detaches
            // the language handler.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Melveto.WCS.Package.DuplicateObject));
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.pnWorkArea = new DevExpress.XtraEditors.PanelControl();
            this.PanelBottom = new DevExpress.XtraEditors.PanelControl();
            this.grpObjectNumberToGenerate = new DevExpress.XtraEditors.GroupControl();
            this.editNObjectToGenerate = new DevExpress.XtraEditors.SpinEdit();
            this.lblNumObjectToGenerate = new DevExpress.XtraEditors.LabelControl();
            this.grpEnvironmentAssociated = new DevExpress.XtraEditors.GroupControl();
            this.editNRoomIncrement = new DevExpress.XtraEditors.SpinEdit();
            this.lblIncrementNRoom = new DevExpress.XtraEditors.LabelControl();
            this.grpDescription = new DevExpress.XtraEditors.GroupControl();
            this.editIncrement = new DevExpress.XtraEditors.SpinEdit();
            this.editStartIncrement = new DevExpress.XtraEditors.SpinEdit();
            this.lblIncrement = new DevExpress.XtraEditors.LabelControl();
            this.lblStartValueIncrement = new DevExpress.XtraEditors.LabelControl();
            this.editPrefix = new DevExpress.XtraEditors.TextEdit();
            this.lblPrefix = new DevExpress.XtraEditors.LabelControl();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.grdDuplicationAddressControl = new DevExpress.XtraGrid.GridControl();
            this.grdDuplicationAddressView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.pnButtons = new DevExpress.XtraEditors.PanelControl();
            this.btnConfirmation = new DevExpress.XtraEditors.SimpleButton();
            this.btnEsc = new DevExpress.XtraEditors.SimpleButton();
            this.imgcollectionLogicAlarm = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnWorkArea)).BeginInit();
            this.pnWorkArea.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PanelBottom)).BeginInit();
            this.PanelBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grpObjectNumberToGenerate)).BeginInit();
            this.grpObjectNumberToGenerate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.editNObjectToGenerate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpEnvironmentAssociated)).BeginInit();
            this.grpEnvironmentAssociated.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.editNRoomIncrement.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpDescription)).BeginInit();
            this.grpDescription.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.editIncrement.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.editStartIncrement.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.editPrefix.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdDuplicationAddressControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdDuplicationAddressView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnButtons)).BeginInit();
            this.pnButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgcollectionLogicAlarm)).BeginInit();
            this.SuspendLayout();
            // 
            // ribbon
            // 
            resources.ApplyResources(this.ribbon, "ribbon");
            this.ribbon.ApplicationButtonImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("ribbon.ApplicationButtonImageOptions.Image")));
            this.ribbon.ExpandCollapseItem.Id = 0;
            this.ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbon.ExpandCollapseItem,
            this.ribbon.SearchEditItem});
            this.ribbon.MaxItemId = 1;
            this.ribbon.Name = "ribbon";
            this.ribbon.OptionsPageCategories.ShowCaptions = false;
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
            this.clientPanel.Controls.Add(this.pnWorkArea);
            this.clientPanel.Controls.Add(this.pnButtons);
            resources.ApplyResources(this.clientPanel, "clientPanel");
            this.clientPanel.Name = "clientPanel";
            // 
            // pnWorkArea
            // 
            this.pnWorkArea.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnWorkArea.Controls.Add(this.PanelBottom);
            this.pnWorkArea.Controls.Add(this.panelControl1);
            resources.ApplyResources(this.pnWorkArea, "pnWorkArea");
            this.pnWorkArea.Name = "pnWorkArea";
            // 
            // PanelBottom
            // 
            this.PanelBottom.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.PanelBottom.Controls.Add(this.grpObjectNumberToGenerate);
            this.PanelBottom.Controls.Add(this.grpEnvironmentAssociated);
            this.PanelBottom.Controls.Add(this.grpDescription);
            resources.ApplyResources(this.PanelBottom, "PanelBottom");
            this.PanelBottom.Name = "PanelBottom";
            // 
            // grpObjectNumberToGenerate
            // 
            this.grpObjectNumberToGenerate.AppearanceCaption.Font = ((System.Drawing.Font)(resources.GetObject("grpObjectNumberToGenerate.AppearanceCaption.Font")));
            this.grpObjectNumberToGenerate.AppearanceCaption.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.grpObjectNumberToGenerate.AppearanceCaption.Options.UseFont = true;
            this.grpObjectNumberToGenerate.AppearanceCaption.Options.UseForeColor = true;
            this.grpObjectNumberToGenerate.Controls.Add(this.editNObjectToGenerate);
            this.grpObjectNumberToGenerate.Controls.Add(this.lblNumObjectToGenerate);
            resources.ApplyResources(this.grpObjectNumberToGenerate, "grpObjectNumberToGenerate");
            this.grpObjectNumberToGenerate.Name = "grpObjectNumberToGenerate";
            // 
            // editNObjectToGenerate
            // 
            resources.ApplyResources(this.editNObjectToGenerate, "editNObjectToGenerate");
            this.editNObjectToGenerate.MenuManager = this.ribbon;
            this.editNObjectToGenerate.Name = "editNObjectToGenerate";
            this.editNObjectToGenerate.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("editNObjectToGenerate.Properties.Appearance.Font")));
            this.editNObjectToGenerate.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.editNObjectToGenerate.Properties.Appearance.Options.UseFont = true;
            this.editNObjectToGenerate.Properties.Appearance.Options.UseForeColor = true;
            this.editNObjectToGenerate.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.editNObjectToGenerate.Properties.Mask.EditMask = "n0";
            this.editNObjectToGenerate.Properties.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.editNObjectToGenerate.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // lblNumObjectToGenerate
            // 
            this.lblNumObjectToGenerate.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblNumObjectToGenerate.Appearance.Font")));
            this.lblNumObjectToGenerate.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblNumObjectToGenerate.Appearance.Options.UseFont = true;
            this.lblNumObjectToGenerate.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblNumObjectToGenerate, "lblNumObjectToGenerate");
            this.lblNumObjectToGenerate.Name = "lblNumObjectToGenerate";
            // 
            // grpEnvironmentAssociated
            // 
            this.grpEnvironmentAssociated.AppearanceCaption.Font = ((System.Drawing.Font)(resources.GetObject("grpEnvironmentAssociated.AppearanceCaption.Font")));
            this.grpEnvironmentAssociated.AppearanceCaption.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.grpEnvironmentAssociated.AppearanceCaption.Options.UseFont = true;
            this.grpEnvironmentAssociated.AppearanceCaption.Options.UseForeColor = true;
            this.grpEnvironmentAssociated.Controls.Add(this.editNRoomIncrement);
            this.grpEnvironmentAssociated.Controls.Add(this.lblIncrementNRoom);
            resources.ApplyResources(this.grpEnvironmentAssociated, "grpEnvironmentAssociated");
            this.grpEnvironmentAssociated.Name = "grpEnvironmentAssociated";
            // 
            // editNRoomIncrement
            // 
            resources.ApplyResources(this.editNRoomIncrement, "editNRoomIncrement");
            this.editNRoomIncrement.MenuManager = this.ribbon;
            this.editNRoomIncrement.Name = "editNRoomIncrement";
            this.editNRoomIncrement.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("editNRoomIncrement.Properties.Appearance.Font")));
            this.editNRoomIncrement.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.editNRoomIncrement.Properties.Appearance.Options.UseFont = true;
            this.editNRoomIncrement.Properties.Appearance.Options.UseForeColor = true;
            this.editNRoomIncrement.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.editNRoomIncrement.Properties.Mask.EditMask = "n0";
            this.editNRoomIncrement.Properties.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.editNRoomIncrement.Properties.MinValue = new decimal(new int[] {
            100,
            0,
            0,
            -2147483648});
            // 
            // lblIncrementNRoom
            // 
            this.lblIncrementNRoom.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblIncrementNRoom.Appearance.Font")));
            this.lblIncrementNRoom.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblIncrementNRoom.Appearance.Options.UseFont = true;
            this.lblIncrementNRoom.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblIncrementNRoom, "lblIncrementNRoom");
            this.lblIncrementNRoom.Name = "lblIncrementNRoom";
            // 
            // grpDescription
            // 
            this.grpDescription.AppearanceCaption.Font = ((System.Drawing.Font)(resources.GetObject("grpDescription.AppearanceCaption.Font")));
            this.grpDescription.AppearanceCaption.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.grpDescription.AppearanceCaption.Options.UseFont = true;
            this.grpDescription.AppearanceCaption.Options.UseForeColor = true;
            this.grpDescription.Controls.Add(this.editIncrement);
            this.grpDescription.Controls.Add(this.editStartIncrement);
            this.grpDescription.Controls.Add(this.lblIncrement);
            this.grpDescription.Controls.Add(this.lblStartValueIncrement);
            this.grpDescription.Controls.Add(this.editPrefix);
            this.grpDescription.Controls.Add(this.lblPrefix);
            resources.ApplyResources(this.grpDescription, "grpDescription");
            this.grpDescription.Name = "grpDescription";
            // 
            // editIncrement
            // 
            resources.ApplyResources(this.editIncrement, "editIncrement");
            this.editIncrement.MenuManager = this.ribbon;
            this.editIncrement.Name = "editIncrement";
            this.editIncrement.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("editIncrement.Properties.Appearance.Font")));
            this.editIncrement.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.editIncrement.Properties.Appearance.Options.UseFont = true;
            this.editIncrement.Properties.Appearance.Options.UseForeColor = true;
            this.editIncrement.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.editIncrement.Properties.Mask.EditMask = "n0";
            this.editIncrement.Properties.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.editIncrement.Properties.MinValue = new decimal(new int[] {
            100,
            0,
            0,
            -2147483648});
            // 
            // editStartIncrement
            // 
            resources.ApplyResources(this.editStartIncrement, "editStartIncrement");
            this.editStartIncrement.MenuManager = this.ribbon;
            this.editStartIncrement.Name = "editStartIncrement";
            this.editStartIncrement.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("editStartIncrement.Properties.Appearance.Font")));
            this.editStartIncrement.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.editStartIncrement.Properties.Appearance.Options.UseFont = true;
            this.editStartIncrement.Properties.Appearance.Options.UseForeColor = true;
            this.editStartIncrement.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.editStartIncrement.Properties.Mask.EditMask = "n0";
            this.editStartIncrement.Properties.MaxValue = new decimal(new int[] {
            1410065407,
            2,
            0,
            0});
            // 
            // lblIncrement
            // 
            this.lblIncrement.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblIncrement.Appearance.Font")));
            this.lblIncrement.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblIncrement.Appearance.Options.UseFont = true;
            this.lblIncrement.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblIncrement, "lblIncrement");
            this.lblIncrement.Name = "lblIncrement";
            // 
            // lblStartValueIncrement
            // 
            this.lblStartValueIncrement.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblStartValueIncrement.Appearance.Font")));
            this.lblStartValueIncrement.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblStartValueIncrement.Appearance.Options.UseFont = true;
            this.lblStartValueIncrement.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblStartValueIncrement, "lblStartValueIncrement");
            this.lblStartValueIncrement.Name = "lblStartValueIncrement";
            // 
            // editPrefix
            // 
            resources.ApplyResources(this.editPrefix, "editPrefix");
            this.editPrefix.MenuManager = this.ribbon;
            this.editPrefix.Name = "editPrefix";
            this.editPrefix.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("editPrefix.Properties.Appearance.Font")));
            this.editPrefix.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.editPrefix.Properties.Appearance.Options.UseFont = true;
            this.editPrefix.Properties.Appearance.Options.UseForeColor = true;
            // 
            // lblPrefix
            // 
            this.lblPrefix.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblPrefix.Appearance.Font")));
            this.lblPrefix.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.lblPrefix.Appearance.Options.UseFont = true;
            this.lblPrefix.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblPrefix, "lblPrefix");
            this.lblPrefix.Name = "lblPrefix";
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.grdDuplicationAddressControl);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // grdDuplicationAddressControl
            // 
            resources.ApplyResources(this.grdDuplicationAddressControl, "grdDuplicationAddressControl");
            this.grdDuplicationAddressControl.MainView = this.grdDuplicationAddressView;
            this.grdDuplicationAddressControl.MenuManager = this.ribbon;
            this.grdDuplicationAddressControl.Name = "grdDuplicationAddressControl";
            this.grdDuplicationAddressControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdDuplicationAddressView});
            // 
            // grdDuplicationAddressView
            // 
            this.grdDuplicationAddressView.GridControl = this.grdDuplicationAddressControl;
            this.grdDuplicationAddressView.Name = "grdDuplicationAddressView";
            this.grdDuplicationAddressView.OptionsCustomization.AllowSort = false;
            this.grdDuplicationAddressView.CalcRowHeight += new DevExpress.XtraGrid.Views.Grid.RowHeightEventHandler(this.grdDuplicationAddressView_CalcRowHeight);
            // 
            // pnButtons
            // 
            this.pnButtons.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnButtons.Controls.Add(this.btnConfirmation);
            this.pnButtons.Controls.Add(this.btnEsc);
            resources.ApplyResources(this.pnButtons, "pnButtons");
            this.pnButtons.Name = "pnButtons";
            // 
            // btnConfirmation
            // 
            this.btnConfirmation.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnConfirmation.Appearance.Font")));
            this.btnConfirmation.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnConfirmation.Appearance.Options.UseFont = true;
            this.btnConfirmation.Appearance.Options.UseForeColor = true;
            this.btnConfirmation.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btnConfirmation, "btnConfirmation");
            this.btnConfirmation.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnConfirmation.ImageOptions.Image")));
            this.btnConfirmation.Name = "btnConfirmation";
            this.btnConfirmation.Click += new System.EventHandler(this.btnConfirmation_Click);
            // 
            // btnEsc
            // 
            this.btnEsc.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnEsc.Appearance.Font")));
            this.btnEsc.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnEsc.Appearance.Options.UseFont = true;
            this.btnEsc.Appearance.Options.UseForeColor = true;
            this.btnEsc.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnEsc, "btnEsc");
            this.btnEsc.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnEsc.ImageOptions.Image")));
            this.btnEsc.Name = "btnEsc";
            this.btnEsc.Click += new System.EventHandler(this.btnEsc_Click);
            // 
            // imgcollectionLogicAlarm
            // 
            this.imgcollectionLogicAlarm.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imgcollectionLogicAlarm.ImageStream")));
            this.imgcollectionLogicAlarm.Images.SetKeyName(0, "logica.gif");
            this.imgcollectionLogicAlarm.Images.SetKeyName(1, "BE_Alarm_reminder.png");
            // 
            // DuplicateObject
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
            this.Name = "DuplicateObject";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Duplicate_FormClosing);
            this.Load += new System.EventHandler(this.DuplicateObject_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnWorkArea)).EndInit();
            this.pnWorkArea.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PanelBottom)).EndInit();
            this.PanelBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grpObjectNumberToGenerate)).EndInit();
            this.grpObjectNumberToGenerate.ResumeLayout(false);
            this.grpObjectNumberToGenerate.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.editNObjectToGenerate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpEnvironmentAssociated)).EndInit();
            this.grpEnvironmentAssociated.ResumeLayout(false);
            this.grpEnvironmentAssociated.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.editNRoomIncrement.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpDescription)).EndInit();
            this.grpDescription.ResumeLayout(false);
            this.grpDescription.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.editIncrement.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.editStartIncrement.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.editPrefix.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdDuplicationAddressControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdDuplicationAddressView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnButtons)).EndInit();
            this.pnButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgcollectionLogicAlarm)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Container passed to the image collection in InitializeComponent and disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Acts as menu manager for the editors and the grid; its page headers and quick access
        /// toolbar are hidden in the designer.
        /// </summary>
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraEditors.PanelControl clientPanel;
        /// <summary>
        /// Holds the description, environment and count groups; ShowOnlyAddressInfo hides it as a
        /// whole.
        /// </summary>
        private DevExpress.XtraEditors.PanelControl PanelBottom;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        /// <summary>
        /// Shows the three rule rows from _addressKind through grdDuplicationAddressView.
        /// </summary>
        private DevExpress.XtraGrid.GridControl grdDuplicationAddressControl;
        private DevExpress.XtraGrid.Views.Grid.GridView grdDuplicationAddressView;
        private DevExpress.Utils.ImageCollection imgcollectionLogicAlarm;
        /// <summary>
        /// Hidden by ShowAddressInfoAndNumToGenerate together with grpDescription.
        /// </summary>
        private DevExpress.XtraEditors.GroupControl grpEnvironmentAssociated;
        private DevExpress.XtraEditors.GroupControl grpDescription;
        /// <summary>
        /// Description root for every copy, prefilled when ByMeDevice is set.
        /// </summary>
        private DevExpress.XtraEditors.TextEdit editPrefix;
        private DevExpress.XtraEditors.LabelControl lblPrefix;
        private DevExpress.XtraEditors.PanelControl pnWorkArea;
        private DevExpress.XtraEditors.PanelControl pnButtons;
        private DevExpress.XtraEditors.SimpleButton btnEsc;
        /// <summary>
        /// Runs btnConfirmation_Click; its DialogResult OK is what a modal caller sees after a
        /// successful confirm.
        /// </summary>
        private DevExpress.XtraEditors.SimpleButton btnConfirmation;
        private DevExpress.XtraEditors.LabelControl lblIncrement;
        private DevExpress.XtraEditors.LabelControl lblStartValueIncrement;
        /// <summary>
        /// Step between the description numbers of consecutive copies, limited to -100 to 100 by
        /// the designer.
        /// </summary>
        private DevExpress.XtraEditors.SpinEdit editIncrement;
        /// <summary>
        /// Number used in the first copy's description; later copies add editIncrement times their
        /// position.
        /// </summary>
        private DevExpress.XtraEditors.SpinEdit editStartIncrement;
        /// <summary>
        /// Room number offset per copy, limited to -100 to 100 by the designer.
        /// </summary>
        private DevExpress.XtraEditors.SpinEdit editNRoomIncrement;
        private DevExpress.XtraEditors.LabelControl lblIncrementNRoom;
        /// <summary>
        /// Stays visible under ShowAddressInfoAndNumToGenerate; only hiding the whole bottom panel
        /// removes it.
        /// </summary>
        private DevExpress.XtraEditors.GroupControl grpObjectNumberToGenerate;
        /// <summary>
        /// Public, so code outside the form can read or preset the number of copies; the designer
        /// limits it to 1 to 100.
        /// </summary>
        public DevExpress.XtraEditors.SpinEdit editNObjectToGenerate;
        private DevExpress.XtraEditors.LabelControl lblNumObjectToGenerate;
        #endregion
    }
}
