/*
 * A ribbon dialog for assigning addresses and functions per template, on four tabs: an addresses
 * grid whose columns are built at run time from a relations table, and thermostat, dimmer and
 * blind/shutter actuator grids bound to lists of detailed state boxes. On Load the template filter
 * combo is filled first, which also applies the filters and loads the addresses grid; then each
 * device grid gets its columns and function lookup editor before its data is bound. Edits are sent
 * to WCSStateBoxManager as soon as they are made. The addresses grid cancels in-cell editing and
 * opens an address selection dialog. The device grids apply a chosen function to every selected
 * row, after checking the row's template and looking for the same function elsewhere in the
 * environment. Change flags decide on closing whether state box header texts are rebuilt, and
 * closing always clears saved zone data and reloads addresses.
 */
using BIG.Database.Classes.Web;
namespace Melveto.WCS.Package;

#region Usings

using BIG.Static;
using BIG.Static.Enum;
using BIG.Database.Classes;
using BIG.Static.Gateways;
using System;
using System.Drawing;
using System.Linq;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraTab;
using DevExpress.Data;
using DevExpress.XtraTreeList;

#endregion

public partial class ConfigurationTemplateFunctions : DevExpress.XtraBars.Ribbon.RibbonForm
{
    #region Load
    /// <summary>
    /// Builds the form 20 pixels narrower and shorter than the main form and opens it on the tab
    /// that matches WidgetKind; no data is loaded until Load. For example, a 1280×800 main form
    /// gives a 1260×780 dialog. Base grid settings go to all four views before any column exists,
    /// so the Load helpers add columns on top of them. A WidgetKind outside the four cases keeps
    /// the designer's selection, the addresses tab.
    /// </summary>
    public ConfigurationTemplateFunctions(Size SizeOfMainForm, MelvetoWCS_WidgetKind WidgetKind = MelvetoWCS_WidgetKind.Address)
    {
        // Must come first: it creates the views, tab pages and designer event subscriptions that
        // the following lines use.
        InitializeComponent();
        // Load basic grid settings
        WCSGridManager.LoadBaseGridViewSettings(grdAddressesView);
        WCSGridManager.LoadBaseGridViewSettings(grdThermostatsView);
        WCSGridManager.LoadBaseGridViewSettings(grdDimmersView);
        WCSGridManager.LoadBaseGridViewSettings(grdBlindShutterActuatorsView);
        ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);
        Size = new Size(SizeOfMainForm.Width - 20, SizeOfMainForm.Height - 20);
        // Paired with the Disposed subscription on the next line, which removes this handler, so
        // the event does not call into or hold on to the form after it is disposed.
        MLRuntime.MLRuntime.LanguageChanged += ml_UpdateControls;
        Disposed += Configuration_Disposed;
        // Setting SelectedTabPage to anything other than the designer default raises
        // SelectedPageChanged, whose handler hides the duplicate button and syncs the search
        // toggle for the chosen tab.
        switch (WidgetKind)
        {
            case MelvetoWCS_WidgetKind.Address:
                tabControlDevices.SelectedTabPage = tabAddresses;
                break;
            case MelvetoWCS_WidgetKind.Thermostat:
                tabControlDevices.SelectedTabPage = tabThermostats;
                break;
            case MelvetoWCS_WidgetKind.Dimmer:
                tabControlDevices.SelectedTabPage = tabDimmer;
                break;
            case MelvetoWCS_WidgetKind.BlindShutterActuator:
                tabControlDevices.SelectedTabPage = tabBlindShutterActuator;
                break;
        }
    }

    /// <summary>
    /// Order matters. The filter combo comes first because assigning its value runs the filter
    /// handler, which loads the addresses grid. Each device grid needs its LoadSettings call before
    /// its Load call, so that the columns and the function lookup editor exist when the list is
    /// bound. Each helper catches and logs its own exceptions, so one failing grid does not stop
    /// the others from loading.
    /// </summary>
    private void Configuration_Load(object sender, EventArgs e)
    {
        try
        {
            // The form stays disabled while the synchronous queries run. DoEvents lets the waiting
            // form paint before the UI thread is blocked by loading.
            Enabled = false;
            Globals.frmMessageWaiting.DisplayFormShow(MultiLang.ml.ml_string(557,"Caricamento"), ConstantsTranslatable.MessagePleaseWait);
            Application.DoEvents();
            // Load combobox template filter
            LoadTemplateFilterComboBox();
            // Load gridcontrol addresses and grid settings
            #region GRID INDIRIZZI DI FUNZIONE PER TEMPLATE
            LoadgrdAddresses();
            #endregion
            // Load grid settings
            LoadSettingsgrdThermostats();
            // Load grid control thermostats
            LoadgrdThermostats();
            // Load grid settings
            LoadSettingsgrdDimmers();
            // Load grid control dimmers
            LoadgrdDimmers();
            // Load grid settings
            LoadSettingsgrdBlindShutterActuators();
            // Load grid control blind shutter actuators
            LoadgrdBlindShutterActuators();
            // Reached unless an exception escapes the helpers' own handlers. An exception that
            // does reach the catch below skips both closing the waiting form and re-enabling the
            // form.
            MainForm.WCSMainForm.CloseFormWaiting();
            Enabled = true;
        }
        catch (Exception loadEx)
        {
            Globals.BigLogger?.LogException(loadEx);
        }
    }
    #endregion

    #region Template
    /// <summary>
    /// Data source of the template filter combo: the custom interfaces returned for the clause
    /// "Virtual = 1", with a synthetic entry of ID -1 placed first.
    /// </summary>
    private List<BIGCustomInterfaceDB> _listTemplates;

    /// <summary>
    /// Fills the template filter combo. ValueMember is ID, so the combo's EditValue is a template
    /// ID, and -1 selects every template. The change handler is attached before EditValue is
    /// assigned, so the assignment at the end already applies the filters and loads the addresses
    /// grid.
    /// </summary>
    private void LoadTemplateFilterComboBox()
    {
        try
        {
            Globals.BigQuery.GetCustomInterfacesDBByWhereClause("Virtual = 1", out _listTemplates);
            BIGCustomInterfaceDB noFilter = new BIGCustomInterfaceDB();
            noFilter.ID = -1;
            // ID -1 is the no-filter sentinel. It matches the default of _selectedTemplate and the
            // -1 test in cmbTemplateFilter_SelectedIndexChanged.
            noFilter.TemplateDescription = MultiLang.ml.ml_string(1166, "Tutti");
            _listTemplates.Insert(0, noFilter);
            cmbTemplateFilter.Properties.ShowFooter = false;
            cmbTemplateFilter.Properties.ShowHeader = false;
            cmbTemplateFilter.Properties.DataSource = _listTemplates;
            cmbTemplateFilter.Properties.DisplayMember = "TemplateDescription";
            cmbTemplateFilter.Properties.ValueMember = "ID";
            cmbTemplateFilter.Properties.Columns.Add(new DevExpress.XtraEditors.Controls.LookUpColumnInfo("TemplateDescription", "Template", 100));
            cmbTemplateFilter.Properties.EditValueChanged += cmbTemplateFilter_SelectedIndexChanged;
            // This assignment runs the handler attached just above. With the default
            // SelectedTemplate of -1, the first entry is chosen and all four views lose their
            // filters; with a preset ID, the views open filtered on that template.
            cmbTemplateFilter.EditValue = SelectedTemplate;
        }
        catch (Exception loadTempComboEx)
        {
            Globals.BigLogger?.LogException(loadTempComboEx);
        }
    }

    /// <summary>
    /// Despite its name, this handler is wired to EditValueChanged. It stores the chosen template
    /// ID, filters the four views, and reloads the addresses grid, because the relations query
    /// takes _selectedTemplate. Choosing template 7 gives "([ID_TEMPLATE] = '7')" on the addresses
    /// view and "([IdTemplate] = '7')" on the others: the relations table uses the database column
    /// names, the device lists use property names.
    /// </summary>
    private void cmbTemplateFilter_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // EditValue goes through ToString, so a null EditValue throws here and the catch logs
            // it with the filters unchanged.
            _selectedTemplate = Convert.ToInt32(cmbTemplateFilter.EditValue.ToString());
            if (_selectedTemplate == -1)
            {
                grdAddressesView.ActiveFilterString = "";
                grdThermostatsView.ActiveFilterString = "";
                grdDimmersView.ActiveFilterString = "";
                grdBlindShutterActuatorsView.ActiveFilterString = "";
            }
            else
            {
                grdAddressesView.ActiveFilterString = String.Format("([ID_TEMPLATE] = '{0}')", _selectedTemplate);
                grdThermostatsView.ActiveFilterString = String.Format("([IdTemplate] = '{0}')", _selectedTemplate);
                grdDimmersView.ActiveFilterString = String.Format("([IdTemplate] = '{0}')", _selectedTemplate);
                grdBlindShutterActuatorsView.ActiveFilterString = String.Format("([IdTemplate] = '{0}')", _selectedTemplate);
            }
            // Only the addresses grid is requeried; the device grids keep their loaded lists and
            // only their filters change.
            LoadgrdAddresses();
        }
        catch(Exception cmbEx)
        {
            Globals.BigLogger?.LogException(cmbEx);
        }
    }

    #endregion

    #region Gruppi di funzione

    /// <summary>
    /// Fixed columns of the addresses grid. The same instances are reused on every reload, whereas
    /// the function columns and the template column are created anew by each LoadgrdAddresses call.
    /// </summary>
    private DevExpress.XtraGrid.Columns.GridColumn grdAddressFunction_Col_NRoom = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdAddressFunction_Col_IDEnvironment = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdAddressFunction_Col_IDCustomInterface = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdAddressFunction_Col_IDTemplate = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdAddressFunction_Col_Template = new DevExpress.XtraGrid.Columns.GridColumn();
    /// <summary>
    /// Function columns in the order the relations table lists them. btnDuplicate_Click maps each
    /// one to a value slot through its AbsoluteIndex, which depends on this order.
    /// </summary>
    private List<DevExpress.XtraGrid.Columns.GridColumn> grdAddressFunction_Cols_Addresses = new List<DevExpress.XtraGrid.Columns.GridColumn>();
    /// <summary>
    /// Relations table bound to the addresses grid. Its rows carry ID_CI, ID_TEMPLATE and
    /// ID_ENVIRONMENT next to the address values, and its column names decide the whole column
    /// layout.
    /// </summary>
    private System.Data.DataTable _addressFunctionRelations = new System.Data.DataTable();
    private System.Data.DataSet mDatasetAddressFunction = new System.Data.DataSet();
    /// <summary>
    /// Maps a template ID to the address functions that template allows. A function cell is usable
    /// for a row only when the row's ID_TEMPLATE is a key here and its list contains the column's
    /// function ID.
    /// </summary>
    private Dictionary<int, List<BIGAddressFunctionDB>> _templateFunctions = new Dictionary<int, List<BIGAddressFunctionDB>>();
    /// <summary>
    /// Indica se c'è stata almeno una modifica rispetto allo stato iniziale,
    /// </summary>
    public bool SomethingIsChanged
    {
        // Set by any of the three device function handlers once a function has been written
        // through WCSStateBoxManager. Address edits in the addresses grid do not set it.
        // Configuration_FormClosing reads it to decide whether header texts are rebuilt.
        get { return _somethingChanged; }
    }

    /// <summary>
    /// Rebuilds the addresses grid from scratch. It clears the columns and reloads three things:
    /// every Address function (used for captions), the template-to-function map, and the relations
    /// table for _selectedTemplate. It then makes one column per function column of the table and
    /// binds the table last. Whatever order the query returns, the columns are added as N_ROOM, the
    /// three hidden ID columns, the function columns in table order, and the template description
    /// at the end.
    /// </summary>
    private void LoadgrdAddresses()
    {
        Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingConfiguration, ConstantsTranslatable.MessagePleaseWait);
        List<BIGAddressFunctionDB> widgetFunctions = null;
        try
        {
            // The out arguments below replace these fields on a normal return; clearing only has
            // an effect on the old table.
            _addressFunctionRelations.Clear();
            Globals.BigQuery.WCSGetStateboxFunctionsByWidgetKind(MelvetoWCS_WidgetKind.Address, out widgetFunctions);
            Globals.BigQuery.WCSGetTemplateStateboxFunctionsDictionaryByTemplateAndWidgetKind(MelvetoWCS_WidgetKind.Address, out _templateFunctions);
            // _selectedTemplate is passed unchanged, so -1 asks for the relations of every
            // template.
            Globals.BigQuery.WCSGetAddressFunctionRelationsOnCustomInterface(_selectedTemplate, out _addressFunctionRelations);

            grdAddressesView.Columns.Clear();
            grdAddressFunction_Cols_Addresses.Clear();
            // Funzioni indirizzo
            int i = 4;
            foreach (DataColumn col in _addressFunctionRelations.Columns)
            {
                DevExpress.XtraGrid.Columns.GridColumn gc = new GridColumn();
                // Of the fixed columns, only N_ROOM is shown. The ID columns are hidden after they
                // are added, but they still supply per-row values to SetAddress, CellIsDisabled
                // and btnDuplicate_Click.
                if(col.ColumnName == "N_ROOM")
                {
                    WCSGridManager.LoadBaseColumnSettings(grdAddressFunction_Col_NRoom, MultiLang.ml.ml_string(874, "Ambiente"), col.ColumnName, 0, 35, true);
                }
                else if(col.ColumnName == "ID_ENVIRONMENT")
                {
                    WCSGridManager.LoadBaseColumnSettings(grdAddressFunction_Col_IDEnvironment, "IdEnvironment", col.ColumnName, 1, 0, false);
                }
                else if (col.ColumnName == "ID_CI")
                {
                    WCSGridManager.LoadBaseColumnSettings(grdAddressFunction_Col_IDCustomInterface, "IdCustomInterface", col.ColumnName, 2, 0, false);
                }
                else if (col.ColumnName == "ID_TEMPLATE")
                {
                    WCSGridManager.LoadBaseColumnSettings(grdAddressFunction_Col_IDTemplate, "IdTemplate", col.ColumnName, 3, 0, false);
                }
                else if (col.ColumnName == "TEMP_DESC")
                {
                    // The template column becomes the fresh gc of this pass and replaces the
                    // previous instance. Its position is set after the loop, so it always lands
                    // after the last function column.
                    grdAddressFunction_Col_Template = gc;
                    grdAddressFunction_Col_Template.Caption = MultiLang.ml.ml_string(10467, "Template");
                    grdAddressFunction_Col_Template.FieldName = col.ColumnName;
                }
                else
                {
                    // Function columns are named "<functionId>_<kind>". "12_Command" gives ID 12
                    // and no postfix; "12_State" gives ID 12 and appends " Info" to the caption. A
                    // name whose first part is not a number throws FormatException, which ends the
                    // whole load in the catch before the grid is bound.
                    int idFunction = Convert.ToInt32(col.ColumnName.Split('_')[0]); // ID_FUNCTION_Command
                    string function_postfix = "";
                    if (col.ColumnName.Split('_')[1].CompareTo("State") == 0)
                    {
                        function_postfix = "Info";
                    }
                    // Captions come from the Address function list. An ID missing from that list
                    // makes Find return null, and the Name access throws, which stops the load
                    // before the data source is set.
                    gc.Caption = widgetFunctions.Find(f => f.ID == idFunction).Name + " " + function_postfix;
                    gc.VisibleIndex = i;
                    gc.FieldName = col.ColumnName;
                    gc.Width = 35;
                    gc.Visible = true;
                    grdAddressFunction_Cols_Addresses.Add(gc);
                    i += 1;
                }
            }
            // With n function columns, the template column gets visible index 4 + n; three
            // function columns put it at 7.
            grdAddressFunction_Col_Template.VisibleIndex = i;
            grdAddressFunction_Col_Template.Width = 35;
            grdAddressFunction_Col_Template.Visible = true;


            // This Add order fixes AbsoluteIndex: 0 for N_ROOM, 1 to 3 for the ID columns, 4
            // onward for the function columns, and the last index for the template column.
            grdAddressesView.Columns.Add(grdAddressFunction_Col_NRoom);
            grdAddressesView.Columns.Add(grdAddressFunction_Col_IDEnvironment);
            grdAddressesView.Columns.Add(grdAddressFunction_Col_IDCustomInterface);
            grdAddressesView.Columns.Add(grdAddressFunction_Col_IDTemplate);
            grdAddressFunction_Col_IDEnvironment.Visible = false;
            grdAddressFunction_Col_IDCustomInterface.Visible = false;
            grdAddressFunction_Col_IDTemplate.Visible = false;
            // Tutte le altre colonne
            foreach (GridColumn gc in grdAddressFunction_Cols_Addresses)
            {
                grdAddressesView.Columns.Add(gc);
            }
            grdAddressesView.Columns.Add(grdAddressFunction_Col_Template);

            // Bound only after every column exists; the view matches table columns to grid columns
            // by FieldName.
            grdAddressesControl.DataSource = _addressFunctionRelations;
        }
        catch(Exception loadEx)
        {
            Globals.BigLogger?.LogException(loadEx);
        }
        finally
        {
            // The finally block runs after success and after failure, so the waiting form shown at
            // the top is always closed.
            MainForm.WCSMainForm.CloseFormWaiting();
        }
    }

    /// <summary>
    /// Handles a click on an address function cell. The focused row's template must allow the
    /// column's function. If it does, AddressSelection opens, and on confirmation the chosen
    /// address, or a sequence derived from it, is saved for every selected row whose template
    /// allows that function. Columns whose FieldName does not end in _Command or _State are
    /// ignored.
    /// </summary>
    private void SetAddress(DevExpress.XtraGrid.Columns.GridColumn SelectedColumn)
    {
        try
        {
            if (SelectedColumn.FieldName.EndsWith("_Command") || SelectedColumn.FieldName.EndsWith("_State"))
            {
                // The focused row alone decides whether the dialog opens; the loop below repeats
                // the check for every selected row. A template ID that is not a key in
                // _templateFunctions throws KeyNotFoundException, which the catch logs.
                int idTemplate = Convert.ToInt32(grdAddressesView.GetRowCellValue(grdAddressesView.FocusedRowHandle, grdAddressFunction_Col_IDTemplate));
                string selectedFunction = SelectedColumn.FieldName;
                int functionID = Convert.ToInt32(selectedFunction.Split('_')[0]);
                if (_templateFunctions[idTemplate].FindIndex(f => f.ID == functionID) == -1)
                {
                    return;
                }
                //-- Open a new module to select the address
                AddressSelection ConfAddr = new AddressSelection();
                // ShowDialog blocks until the user is done. The chosen address is then read from
                // Globals.SelectedAddress, not from the dialog object.
                ConfAddr.ShowDialog();
                if (ConfAddr.Confirmation)
                {
                    var selectedRows = WCSGridManager.GetSelectedRows(grdAddressesView);
                    var idCI = -1;
                    var newAddr = Globals.SelectedAddress.Address;
                    DuplicateObject duplicateObjectForm = new DuplicateObject();
                    // With several rows selected, DuplicateObject asks how the address should
                    // change from row to row. Cancelling it leaves every row untouched.
                    if (selectedRows.Length > 1)
                    {
                        duplicateObjectForm.ShowOnlyAddressInfo = true;
                        if (duplicateObjectForm.ShowDialog() != DialogResult.OK)
                            return;
                    }
                    // The first selected row gets the picked address, and each later row gets an
                    // address derived from the previous one through DictChangeMethodResult. The
                    // step is taken before the template check, so a skipped row still uses up one
                    // step. With rows A, B and C, where B's template lacks the function, A gets X,
                    // B gets nothing, and C gets the address two steps after X.
                    bool firstRow = true;
                    foreach (var selectedRow in selectedRows)
                    {
                        if (!firstRow)
                        {
                            newAddr = global::BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(newAddr, duplicateObjectForm.DictChangeMethodResult, out _);
                        }
                        idCI = Convert.ToInt32(grdAddressesView.GetRowCellValue(selectedRow, "ID_CI"));
                        idTemplate = Convert.ToInt32(grdAddressesView.GetRowCellValue(selectedRow, "ID_TEMPLATE"));
                        // The SetAddressForFunction call below receives true for "_Command"
                        // columns and false for "_State" ones. Every row uses the gateway instance
                        // GUID of the picked address.
                        if (_templateFunctions[idTemplate].FindIndex(f => f.ID == functionID) != -1)
                        {
                            //Address Additional Functions
                            WCSStateBoxManager.SetAddressForFunction(selectedFunction.Contains("_Command"), idCI, functionID, newAddr, Globals.SelectedAddress.InstanceGUID);
                            // The value is written to the focused column, which is the column
                            // grdTemplateView_ShowingEditor passed in, so the cell shows what was
                            // saved for that function.
                            grdAddressesView.SetRowCellValue(selectedRow, grdAddressesView.FocusedColumn, newAddr);
                        }
                        firstRow = false;
                    }
                }                
                // Reached with or without confirmation, so the dialog is closed and disposed after
                // each confirmed or declined selection.
                ConfAddr.Close();
                ConfAddr.Dispose();
                ConfAddr = null;
            }
        }
        catch (Exception setAddressEx)
        {
            Globals.BigLogger?.LogException(setAddressEx);
        }
    }

    /// <summary>
    /// Duplication copies from a single source row, selectedRows[0] in btnDuplicate_Click, so the
    /// button is enabled only when exactly one row is selected.
    /// </summary>
    private void grdAddressesView_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
    {
        try
        {
            btnDuplicate.Enabled = ((GridView)sender).SelectedRowsCount == 1;
        }
        catch (Exception selectionEx)
        {
            Globals.BigLogger?.LogException(selectionEx);
        }
    }

    #endregion

    #region Termostati

    /// <summary>
    /// Template ID the dialog opens filtered on; -1, the default, means every template. It must be
    /// set before Load, because LoadTemplateFilterComboBox copies it into the combo. After that,
    /// the combo handler overwrites it on each change.
    /// </summary>
    public int SelectedTemplate
    {
        get { return _selectedTemplate; }
        set { _selectedTemplate = value; }
    }
    private int _selectedTemplate = -1;
    private bool _somethingChanged = false;
    /// <summary>
    /// Backs ThermostatsChanged. Only the thermostat function handler sets it, alongside
    /// _somethingChanged.
    /// </summary>
    private bool _thermostatsChanged = false;
    /// <summary>
    /// Selected-row handles per view. The MouseDown, ShowingEditor and ShownEditor handlers pass
    /// them by reference to WCSGridManager, so all three calls for a view share one array.
    /// </summary>
    private int[] _selectedRowsAddressesGrid;
    private int[] _selectedRowsThermostatsGrid;
    private int[] _selectedRowsDimmerGrid;
    /// <summary>
    /// Thermostat grid columns, configured once in LoadSettingsgrdThermostats. The hidden ID
    /// columns supply the environment, state box and template of each row to the function handler.
    /// </summary>
    DevExpress.XtraGrid.Columns.GridColumn grdThermostats_Col_IDStateBox = new DevExpress.XtraGrid.Columns.GridColumn();
    DevExpress.XtraGrid.Columns.GridColumn grdThermostats_Col_IDDevice = new DevExpress.XtraGrid.Columns.GridColumn();
    DevExpress.XtraGrid.Columns.GridColumn grdThermostats_Col_IDEnvironment = new DevExpress.XtraGrid.Columns.GridColumn();
    DevExpress.XtraGrid.Columns.GridColumn grdThermostats_Col_IDCustomInterface = new DevExpress.XtraGrid.Columns.GridColumn();
    DevExpress.XtraGrid.Columns.GridColumn grdThermostats_Col_IDTemplate = new DevExpress.XtraGrid.Columns.GridColumn();
    DevExpress.XtraGrid.Columns.GridColumn grdThermostats_Col_Device = new DevExpress.XtraGrid.Columns.GridColumn();
    DevExpress.XtraGrid.Columns.GridColumn grdThermostats_Col_Environment = new DevExpress.XtraGrid.Columns.GridColumn();
    DevExpress.XtraGrid.Columns.GridColumn grdThermostats_Col_AB_Thermostat = new DevExpress.XtraGrid.Columns.GridColumn();
    DevExpress.XtraGrid.Columns.GridColumn grdThermostats_Col_Function = new DevExpress.XtraGrid.Columns.GridColumn();
    DevExpress.XtraGrid.Columns.GridColumn grdThermostats_Col_Template = new DevExpress.XtraGrid.Columns.GridColumn();
    /// <summary>
    /// Lookup editor of the thermostat function column: it stores the function ID and shows its
    /// Name, with a blank entry of ID -1 first.
    /// </summary>
    DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit grdThermostats_cboFunction = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
    /// <summary>
    /// Thermostat state boxes bound to the grid. The function handler also searches this list so
    /// that two state boxes in one environment do not get the same function.
    /// </summary>
    List<BIGDetailedDeviceStateBox> _listThermostats = new List<BIGDetailedDeviceStateBox>();
    System.Data.DataSet mDataSetThermostats = new System.Data.DataSet();
    /// <summary>
    /// Template ID to allowed thermostat functions. The handler indexes it directly, so a row whose
    /// template is not a key throws; rows handled before it keep their changes and the rest of the
    /// selection is skipped.
    /// </summary>
    Dictionary<int, List<BIGAddressFunctionDB>> _thermostatsTemplateFunctions = new Dictionary<int, List<BIGAddressFunctionDB>>();

    
    /// <summary>
    /// Indica se c'è stata almeno una modifica dei termostati rispetto allo stato iniziale.
    /// </summary>
    public bool ThermostatsChanged
    {
        // True once the thermostat function handler has written at least one function. Dimmer and
        // blind/shutter changes only show in SomethingIsChanged.
        get { return _thermostatsChanged; }
    }

    /// <summary>
    /// Loads every thermostat state box (empty where clause) and the Thermostat template function
    /// map, then binds the list in place of the empty DataTable set by LoadSettingsgrdThermostats.
    /// It must run after that method so the columns and function editor already exist.
    /// </summary>
    private void LoadgrdThermostats()
    {
        try
        { 
            // On a normal return the out argument replaces the list, so clearing it only matters
            // when the query throws first.
            _listThermostats.Clear();
            // Load all thermostats
            Globals.BigQuery.GetWCSDetailedDeviceStateBoxesByWhereClause("", out _listThermostats, DeviceFamily.Thermostat);
            // Load all template functions
            Globals.BigQuery.WCSGetTemplateStateboxFunctionsDictionaryByTemplateAndWidgetKind(MelvetoWCS_WidgetKind.Thermostat, out _thermostatsTemplateFunctions);
            // Set datasource
            grdThermostatsControl.DataSource = _listThermostats;
        }
        catch(Exception loadEx)
        {
            Globals.BigLogger?.LogException(loadEx);
        }
    }

    /// <summary>
    /// Adds ten columns in a fixed order, hides the five ID columns, binds a schema-only DataTable
    /// with the same field names, and sets up the function lookup editor with its change and close
    /// handlers. It is meant to run once per form. A second call would add the columns and
    /// subscribe the handlers again; only the DataTable creation checks Tables.Contains.
    /// </summary>
    private void LoadSettingsgrdThermostats()
    {
        try
        {
            WCSGridManager.LoadBaseColumnSettings(grdThermostats_Col_IDStateBox, "IdStateBox", "IdStateBox", 0, 0, false);
            WCSGridManager.LoadBaseColumnSettings(grdThermostats_Col_IDDevice, "IdDevice", "IdDevice", 1, 0, false);
            WCSGridManager.LoadBaseColumnSettings(grdThermostats_Col_IDEnvironment, "IdEnvironment", "IdEnvironment", 2, 0, false);
            WCSGridManager.LoadBaseColumnSettings(grdThermostats_Col_IDCustomInterface, "IdCustomInterface", "IdCustomInterface", 3, 0, false);
            WCSGridManager.LoadBaseColumnSettings(grdThermostats_Col_IDTemplate, "IdTemplate", "IdTemplate", 4, 0, false);
            WCSGridManager.LoadBaseColumnSettings(grdThermostats_Col_Device, MultiLang.ml.ml_string(875, "Dispositivo"), "DeviceDescription", 5, 20);
            WCSGridManager.LoadBaseColumnSettings(grdThermostats_Col_Environment, MultiLang.ml.ml_string(874, "Ambiente"), "NRoom", 6, 20);
            // The AB column is held at 50 pixels: MinWidth keeps it at least 50, and FixedWidth
            // stops the view's auto-width from resizing it.
            WCSGridManager.LoadBaseColumnSettings(grdThermostats_Col_AB_Thermostat, "AB", "AB_Thermostat", 7, 50);
            grdThermostats_Col_AB_Thermostat.OptionsColumn.FixedWidth = true;
            grdThermostats_Col_AB_Thermostat.MinWidth = 50;
            // The function column holds the numeric IdFunction. The lookup editor attached below
            // shows the matching name from its data source.
            WCSGridManager.LoadBaseColumnSettings(grdThermostats_Col_Function, MultiLang.ml.ml_string(303, "Funzione"), "IdFunction", 8, 35, true);
            WCSGridManager.LoadBaseColumnSettings(grdThermostats_Col_Template, MultiLang.ml.ml_string(10467, "Template"), "TemplateDescription", 9, 20);
            grdThermostatsView.Columns.Add(grdThermostats_Col_IDStateBox);
            grdThermostatsView.Columns.Add(grdThermostats_Col_IDDevice);
            grdThermostatsView.Columns.Add(grdThermostats_Col_IDEnvironment);
            grdThermostatsView.Columns.Add(grdThermostats_Col_IDCustomInterface);
            grdThermostatsView.Columns.Add(grdThermostats_Col_IDTemplate);
            grdThermostatsView.Columns.Add(grdThermostats_Col_Device);
            grdThermostatsView.Columns.Add(grdThermostats_Col_Environment);
            grdThermostatsView.Columns.Add(grdThermostats_Col_AB_Thermostat);
            grdThermostatsView.Columns.Add(grdThermostats_Col_Function);
            grdThermostatsView.Columns.Add(grdThermostats_Col_Template);
            grdThermostats_Col_Function.ColumnEdit = grdThermostats_cboFunction;
            // Set not visible columns
            grdThermostats_Col_IDStateBox.Visible = false;
            grdThermostats_Col_IDDevice.Visible = false;
            grdThermostats_Col_IDEnvironment.Visible = false;
            grdThermostats_Col_IDCustomInterface.Visible = false;
            grdThermostats_Col_IDTemplate.Visible = false;



            // Initialize the Types
            if (!mDataSetThermostats.Tables.Contains(Globals.NameDataSetDetailedThermostatStateBoxes)) 
            {
                mDataSetThermostats.Tables.Add(Globals.NameDataSetDetailedThermostatStateBoxes);
                mDataSetThermostats.Tables[Globals.NameDataSetDetailedThermostatStateBoxes].Columns.Add("IdStateBox");
                mDataSetThermostats.Tables[Globals.NameDataSetDetailedThermostatStateBoxes].Columns.Add("IdDevice");
                mDataSetThermostats.Tables[Globals.NameDataSetDetailedThermostatStateBoxes].Columns.Add("IdEnvironment");
                mDataSetThermostats.Tables[Globals.NameDataSetDetailedThermostatStateBoxes].Columns.Add("IdCustomInterface");
                mDataSetThermostats.Tables[Globals.NameDataSetDetailedThermostatStateBoxes].Columns.Add("IdTemplate");
                mDataSetThermostats.Tables[Globals.NameDataSetDetailedThermostatStateBoxes].Columns.Add("DeviceDescription");
                mDataSetThermostats.Tables[Globals.NameDataSetDetailedThermostatStateBoxes].Columns.Add("NRoom");
                mDataSetThermostats.Tables[Globals.NameDataSetDetailedThermostatStateBoxes].Columns.Add("AB_Thermostat");
                mDataSetThermostats.Tables[Globals.NameDataSetDetailedThermostatStateBoxes].Columns.Add("IdFunction");
                mDataSetThermostats.Tables[Globals.NameDataSetDetailedThermostatStateBoxes].Columns.Add("TemplateDescription");
            }
            grdThermostatsControl.DataSource = mDataSetThermostats.Tables[Globals.NameDataSetDetailedThermostatStateBoxes];

            grdThermostats_cboFunction.ShowFooter = false;
            grdThermostats_cboFunction.ShowHeader = false;
            grdThermostats_cboFunction.DisplayMember = "Name";
            grdThermostats_cboFunction.ValueMember = "ID";
            grdThermostats_cboFunction.Columns.Add(new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Name"));
            // EditValueChanged applies a choice as soon as it is made in the dropdown. Closed then
            // refills the dropdown's data.
            grdThermostats_cboFunction.EditValueChanged += grdThermostatsView_cboFunction_EditValueChanged;
            grdThermostats_cboFunction.Closed += grdThermostatsView_cboFunction_Closed;
            // The first fill passes no template, so the dropdown offers every thermostat function.
            LoadThermostatCboFunctions();
        }
        catch(Exception loadSetEx)
        {
            Globals.BigLogger?.LogException(loadSetEx);
        }
    }

    /// <summary>
    /// Fills the thermostat function dropdown. With -1 it queries every thermostat function.
    /// Otherwise it uses a copy of the template's list, or an empty list if the template has no
    /// entry. In every case a blank entry with ID -1 goes first, and choosing it clears the
    /// function in the change handler.
    /// </summary>
    private void LoadThermostatCboFunctions(int idTemplate = -1)
    {
        try
        {
            List<BIGAddressFunctionDB> compatibleFunctions = null;
            if (idTemplate == -1)
            {
                // A false return from the query gives an empty list, so the dropdown still shows
                // the blank entry.
                if (!Globals.BigQuery.WCSGetStateboxFunctionsByWidgetKind(MelvetoWCS_WidgetKind.Thermostat, out compatibleFunctions))
                {
                    compatibleFunctions = new List<BIGAddressFunctionDB>();
                }
            }
            else
            {
                if (_thermostatsTemplateFunctions.ContainsKey(idTemplate))
                {
                    // A copy, so that inserting the blank entry does not alter the cached list in
                    // _thermostatsTemplateFunctions that the change handler checks against.
                    compatibleFunctions = new List<BIGAddressFunctionDB>(_thermostatsTemplateFunctions[idTemplate]);
                }
                else
                {
                    compatibleFunctions = new List<BIGAddressFunctionDB>();
                }
            }
            BIGAddressFunctionDB emptyFunction = new BIGAddressFunctionDB();
            emptyFunction.ID = -1;
            emptyFunction.Name = "";
            compatibleFunctions.Insert(0, emptyFunction);
            grdThermostats_cboFunction.DataSource = compatibleFunctions;
        }
        catch(Exception loadCboEx)
        {
            Globals.BigLogger?.LogException(loadCboEx);
        }
    }

    /// <summary>
    /// Applies the chosen function to every selected row, not only the focused one. Choosing the
    /// blank entry (-1) clears the function on each row. Any other function is written only if the
    /// row's template allows it and no other thermostat in the same environment already has it.
    /// Accepted writes go to WCSStateBoxManager at once and set both change flags.
    /// </summary>
    private void grdThermostatsView_cboFunction_EditValueChanged(object sender, EventArgs e)
    {
        try
        {
            // _updatingCombo blocks re-entry while the loop writes cells. It is shared with the
            // dimmer and blind/shutter handlers and is reset in the catch, so an exception does
            // not leave editing blocked.
            if (!_updatingCombo)
            {
                _updatingCombo = true;
                var selectedRows = WCSGridManager.GetSelectedRows(grdThermostatsView);
                int idSelectedFunction = Convert.ToInt32(((LookUpEdit)sender).EditValue);
                int idTemplate = -1;
                int idEnv = -1;
                int idSb = -1;
                for (int i = 0; i < selectedRows.Length; i++)
                {
                    idEnv = Convert.ToInt32(grdThermostatsView.GetRowCellValue(selectedRows[i], grdThermostats_Col_IDEnvironment));
                    idSb = Convert.ToInt32(grdThermostatsView.GetRowCellValue(selectedRows[i], grdThermostats_Col_IDStateBox));
                    if (idSelectedFunction != -1)
                    {
                        idTemplate = Convert.ToInt32(grdThermostatsView.GetRowCellValue(selectedRows[i], grdThermostats_Col_IDTemplate));
                        if (_thermostatsTemplateFunctions[idTemplate].FindIndex(fun => fun.ID == idSelectedFunction) != -1)
                        {
                            // Suppose function 5 is chosen for state box 30 in environment 12. It
                            // is refused if state box 31 in environment 12 already has function 5.
                            // The row's own entry is excluded by the IdStateBox test. Because this
                            // list is the grid's data source, a value written to an earlier
                            // selected row counts for later rows in the same environment.
                            if (_listThermostats.FindIndex(t => t.IdFunction == idSelectedFunction && t.IdEnvironment == idEnv && !(t.IdStateBox == idSb)) == -1)
                            {
                                WCSStateBoxManager.UpdateStateBoxFunction(MelvetoWCS_WidgetKind.Thermostat, idSb, idSelectedFunction);
                                _somethingChanged = true;
                                _thermostatsChanged = true;
                                grdThermostatsView.SetRowCellValue(selectedRows[i], grdThermostats_Col_Function, idSelectedFunction);
                            }
                            else
                            {
                                // For a refused row, only its existing value is set back into the
                                // cell; nothing is sent to WCSStateBoxManager.
                                grdThermostatsView.SetRowCellValue(selectedRows[i], grdThermostats_Col_Function, grdThermostatsView.GetRowCellValue(selectedRows[i], grdThermostats_Col_Function));
                            }
                        }
                        else
                        {
                            // Same write-back when the row's template does not list the chosen
                            // function.
                            grdThermostatsView.SetRowCellValue(selectedRows[i], grdThermostats_Col_Function, grdThermostatsView.GetRowCellValue(selectedRows[i], grdThermostats_Col_Function));
                        }
                    }
                    else
                    {
                        // Clearing (-1) skips the template and duplicate checks and is always sent
                        // to WCSStateBoxManager.
                        WCSStateBoxManager.UpdateStateBoxFunction(MelvetoWCS_WidgetKind.Thermostat, idSb, idSelectedFunction);
                        _somethingChanged = true;
                        _thermostatsChanged = true;
                        grdThermostatsView.SetRowCellValue(selectedRows[i], grdThermostats_Col_Function, idSelectedFunction);
                    }

                }
                _updatingCombo = false;
            }
        }
        catch (Exception cboFunEx)
        {
            Globals.BigLogger?.LogException(cboFunEx);
            _updatingCombo = false;
        }
        // Runs on every path, also when re-entry was blocked or an exception was logged, and ends
        // the in-cell edit after the selection has been processed.
        grdThermostatsView.CloseEditor();
    }

    /// <summary>
    /// Each time the dropdown closes, it is refilled with every thermostat function.
    /// </summary>
    private void grdThermostatsView_cboFunction_Closed(object sender, EventArgs e)
    {
        LoadThermostatCboFunctions();
    }
    #endregion

    #region Dimmer
    /// <summary>
    /// Dimmer grid columns and state, with the same roles as the thermostat fields; Channel takes
    /// the place of AB.
    /// </summary>
    private DevExpress.XtraGrid.Columns.GridColumn grdDimmers_Col_IDStateBox = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdDimmers_Col_IDDevice = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdDimmers_Col_IDEnvironment = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdDimmers_Col_IDCustomInterface = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdDimmers_Col_IDTemplate = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdDimmers_Col_Device = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdDimmers_Col_Environment = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdDimmers_Col_Channel = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdDimmers_Col_Function = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdDimmers_Col_Template = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit grdDimmers_cboFunction = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
    /// <summary>
    /// Dimmer state boxes of the DALIGateway device family, bound to the grid and searched by the
    /// dimmer function handler for the same function in the same environment.
    /// </summary>
    private List<BIGDetailedDeviceStateBox> _listDimmers = new List<BIGDetailedDeviceStateBox>();
    private System.Data.DataSet mDataSetDimmers = new System.Data.DataSet();
    /// <summary>
    /// Template ID to allowed dimmer functions; a row whose template is not a key makes the handler
    /// throw.
    /// </summary>
    private Dictionary<int, List<BIGAddressFunctionDB>> _dimmersTemplateFunctions = new Dictionary<int, List<BIGAddressFunctionDB>>();
    /// <summary>
    /// Loads the DALIGateway state boxes (empty where clause) and the Dimmer template function map,
    /// then binds the list. It must run after LoadSettingsgrdDimmers.
    /// </summary>
    private void LoadgrdDimmers()
    {
        try
        {
            // Load all dimmers
            _listDimmers.Clear();
            Globals.BigQuery.GetWCSDetailedDeviceStateBoxesByWhereClause("", out _listDimmers, DeviceFamily.DALIGateway);
            // Load all template functions
            Globals.BigQuery.WCSGetTemplateStateboxFunctionsDictionaryByTemplateAndWidgetKind(MelvetoWCS_WidgetKind.Dimmer, out _dimmersTemplateFunctions);
            // Set datasource
            grdDimmersControl.DataSource = _listDimmers;
        }
        catch(Exception loadEx)
        {
            Globals.BigLogger?.LogException(loadEx);
        }
    }

    /// <summary>
    /// Same layout and setup as LoadSettingsgrdThermostats, with Channel at position 7 and the
    /// Dimmer DataTable name. It is also meant to run only once.
    /// </summary>
    private void LoadSettingsgrdDimmers()
    {
        try
        {
            WCSGridManager.LoadBaseColumnSettings(grdDimmers_Col_IDStateBox, "IdStateBox", "IdStateBox", 0, 0, false);
            WCSGridManager.LoadBaseColumnSettings(grdDimmers_Col_IDDevice, "IdDevice", "IdDevice", 1, 0, false);
            WCSGridManager.LoadBaseColumnSettings(grdDimmers_Col_IDEnvironment, "IdEnvironment", "IdEnvironment", 2, 0, false);
            WCSGridManager.LoadBaseColumnSettings(grdDimmers_Col_IDCustomInterface, "IdCustomInterface", "IdCustomInterface", 3, 0, false);
            WCSGridManager.LoadBaseColumnSettings(grdDimmers_Col_IDTemplate, "IdTemplate", "IdTemplate", 4, 0, false);
            WCSGridManager.LoadBaseColumnSettings(grdDimmers_Col_Device, MultiLang.ml.ml_string(875, "Dispositivo"), "DeviceDescription", 5, 20);
            WCSGridManager.LoadBaseColumnSettings(grdDimmers_Col_Environment, MultiLang.ml.ml_string(874, "Ambiente"), "NRoom", 6, 20);
            // The settings call passes a width of 10, but the MinWidth of 50 set next keeps the
            // column at least 50 pixels wide, and FixedWidth stops auto-width from changing it.
            WCSGridManager.LoadBaseColumnSettings(grdDimmers_Col_Channel, MultiLang.ml.ml_string(10468, "Canale"), "Channel", 7, 10);
            grdDimmers_Col_Channel.MinWidth = 50;
            grdDimmers_Col_Channel.OptionsColumn.FixedWidth = true;
            WCSGridManager.LoadBaseColumnSettings(grdDimmers_Col_Function, MultiLang.ml.ml_string(303, "Funzione"), "IdFunction", 8, 35, true);
            WCSGridManager.LoadBaseColumnSettings(grdDimmers_Col_Template, MultiLang.ml.ml_string(10467, "Template"), "TemplateDescription", 9, 20);
            grdDimmersView.Columns.Add(grdDimmers_Col_IDStateBox);
            grdDimmersView.Columns.Add(grdDimmers_Col_IDDevice);
            grdDimmersView.Columns.Add(grdDimmers_Col_IDEnvironment);
            grdDimmersView.Columns.Add(grdDimmers_Col_IDCustomInterface);
            grdDimmersView.Columns.Add(grdDimmers_Col_IDTemplate);
            grdDimmersView.Columns.Add(grdDimmers_Col_Device);
            grdDimmersView.Columns.Add(grdDimmers_Col_Environment);
            grdDimmersView.Columns.Add(grdDimmers_Col_Channel);
            grdDimmersView.Columns.Add(grdDimmers_Col_Function);
            grdDimmersView.Columns.Add(grdDimmers_Col_Template);
            grdDimmers_Col_Function.ColumnEdit = grdDimmers_cboFunction;
            // Set not visible columns
            grdDimmers_Col_IDStateBox.Visible = false;
            grdDimmers_Col_IDDevice.Visible = false;
            grdDimmers_Col_IDEnvironment.Visible = false;
            grdDimmers_Col_IDCustomInterface.Visible = false;
            grdDimmers_Col_IDTemplate.Visible = false;



            // Initialize the Types
            if (!mDataSetDimmers.Tables.Contains(Globals.NameDataSetDetailedDaliStateBoxes))
            {
                mDataSetDimmers.Tables.Add(Globals.NameDataSetDetailedDaliStateBoxes);
                mDataSetDimmers.Tables[Globals.NameDataSetDetailedDaliStateBoxes].Columns.Add("IdStateBox");
                mDataSetDimmers.Tables[Globals.NameDataSetDetailedDaliStateBoxes].Columns.Add("IdDevice");
                mDataSetDimmers.Tables[Globals.NameDataSetDetailedDaliStateBoxes].Columns.Add("IdEnvironment");
                mDataSetDimmers.Tables[Globals.NameDataSetDetailedDaliStateBoxes].Columns.Add("IdCustomInterface");
                mDataSetDimmers.Tables[Globals.NameDataSetDetailedDaliStateBoxes].Columns.Add("IdTemplate");
                mDataSetDimmers.Tables[Globals.NameDataSetDetailedDaliStateBoxes].Columns.Add("DeviceDescription");
                mDataSetDimmers.Tables[Globals.NameDataSetDetailedDaliStateBoxes].Columns.Add("NRoom");
                mDataSetDimmers.Tables[Globals.NameDataSetDetailedDaliStateBoxes].Columns.Add("Channel");
                mDataSetDimmers.Tables[Globals.NameDataSetDetailedDaliStateBoxes].Columns.Add("IdFunction");
                mDataSetDimmers.Tables[Globals.NameDataSetDetailedDaliStateBoxes].Columns.Add("TemplateDescription");
            }
            grdDimmersControl.DataSource = mDataSetDimmers.Tables[Globals.NameDataSetDetailedDaliStateBoxes];

            grdDimmers_cboFunction.ShowFooter = false;
            grdDimmers_cboFunction.ShowHeader = false;
            grdDimmers_cboFunction.DisplayMember = "Name";
            grdDimmers_cboFunction.ValueMember = "ID";
            grdDimmers_cboFunction.Columns.Add(new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Name"));
            grdDimmers_cboFunction.EditValueChanged += grdDimmersView_cboFunction_EditValueChanged;
            grdDimmers_cboFunction.Closed += grdDimmersView_cboFunction_Closed;
            // The first fill offers every dimmer function.
            LoadDimmersCboFunctions();
        }
        catch(Exception loadEx)
        {
            Globals.BigLogger?.LogException(loadEx);
        }
    }

    /// <summary>
    /// Works like LoadThermostatCboFunctions, for the Dimmer widget kind and
    /// _dimmersTemplateFunctions, with the same blank -1 entry first.
    /// </summary>
    private void LoadDimmersCboFunctions(int idTemplate = -1)
    {
        try
        {
            List<BIGAddressFunctionDB> compatibleFunctions = null;
            if (idTemplate == -1)
            {
                if (!Globals.BigQuery.WCSGetStateboxFunctionsByWidgetKind(MelvetoWCS_WidgetKind.Dimmer, out compatibleFunctions))
                {
                    compatibleFunctions = new List<BIGAddressFunctionDB>();
                }
            }
            else
            {
                if (_dimmersTemplateFunctions.ContainsKey(idTemplate))
                {
                    // Copied so that the blank entry is not inserted into the cached template
                    // list.
                    compatibleFunctions = new List<BIGAddressFunctionDB>(_dimmersTemplateFunctions[idTemplate]);
                }
                else
                {
                    compatibleFunctions = new List<BIGAddressFunctionDB>();
                }
            }
            BIGAddressFunctionDB emptyFunction = new BIGAddressFunctionDB();
            emptyFunction.ID = -1;
            emptyFunction.Name = "";
            compatibleFunctions.Insert(0, emptyFunction);
            grdDimmers_cboFunction.DataSource = compatibleFunctions;
        }
        catch(Exception loadCboEx)
        {
            Globals.BigLogger?.LogException(loadCboEx);
        }
    }

    /// <summary>
    /// Same rules as the thermostat handler, applied to the selected dimmer rows. It sets
    /// _somethingChanged but not _thermostatsChanged.
    /// </summary>
    private void grdDimmersView_cboFunction_EditValueChanged(object sender, EventArgs e)
    {
        try
        {
            if (!_updatingCombo)
            {
                _updatingCombo = true;
                var selectedRows = WCSGridManager.GetSelectedRows(grdDimmersView);
                int idSelectedFunction = Convert.ToInt32(((LookUpEdit)sender).EditValue);
                int idTemplate = -1;
                int idEnv = -1;
                int idSb = -1;
                for (int i = 0; i < selectedRows.Length; i++)
                {
                    idEnv = Convert.ToInt32(grdDimmersView.GetRowCellValue(selectedRows[i], grdDimmers_Col_IDEnvironment));
                    idSb = Convert.ToInt32(grdDimmersView.GetRowCellValue(selectedRows[i], grdDimmers_Col_IDStateBox));
                    if (idSelectedFunction != -1)
                    {
                        idTemplate = Convert.ToInt32(grdDimmersView.GetRowCellValue(selectedRows[i], grdDimmers_Col_IDTemplate));
                        // A row whose IdTemplate is not in _dimmersTemplateFunctions throws here.
                        // Rows earlier in the selection keep their new functions, and the later
                        // ones are skipped.
                        if (_dimmersTemplateFunctions[idTemplate].FindIndex(fun => fun.ID == idSelectedFunction) != -1)
                        {
                            // Example: two selected dimmers in environment 4 both get function 9,
                            // and no other dimmer there has it yet. The first is accepted. For the
                            // second, the first dimmer now matches in _listDimmers, so it is
                            // refused.
                            if (_listDimmers.FindIndex(t => t.IdFunction == idSelectedFunction && t.IdEnvironment == idEnv && !(t.IdStateBox == idSb)) == -1)
                            {
                                 WCSStateBoxManager.UpdateStateBoxFunction(MelvetoWCS_WidgetKind.Dimmer, idSb, idSelectedFunction);
                                _somethingChanged = true;
                                grdDimmersView.SetRowCellValue(selectedRows[i], grdDimmers_Col_Function, idSelectedFunction);
                            }
                            else
                            {
                                grdDimmersView.SetRowCellValue(selectedRows[i], grdDimmers_Col_Function, grdDimmersView.GetRowCellValue(selectedRows[i], grdDimmers_Col_Function));
                            }
                        }
                        else
                        {
                            grdDimmersView.SetRowCellValue(selectedRows[i], grdDimmers_Col_Function, grdDimmersView.GetRowCellValue(selectedRows[i], grdDimmers_Col_Function));
                        }
                    }
                    else
                    {
                         // Clearing is always sent to WCSStateBoxManager, without the template or
                         // duplicate checks.
                         WCSStateBoxManager.UpdateStateBoxFunction(MelvetoWCS_WidgetKind.Dimmer, idSb, idSelectedFunction);
                        _somethingChanged = true;
                        grdDimmersView.SetRowCellValue(selectedRows[i], grdDimmers_Col_Function, idSelectedFunction);
                    }

                }
                _updatingCombo = false;
            }
        }
        catch (Exception cboFunEx)
        {
            Globals.BigLogger?.LogException(cboFunEx);
            _updatingCombo = false;
        }
        // Ends the in-cell edit on every path, after the selected rows have been processed.
        grdDimmersView.CloseEditor();
    }

    /// <summary>
    /// Each time the dropdown closes, it is refilled with every dimmer function.
    /// </summary>
    private void grdDimmersView_cboFunction_Closed(object sender, EventArgs e)
    {
        LoadDimmersCboFunctions();
    }


    #endregion

    #region BlindShutterActuators
    /// <summary>
    /// Positions in grdBlindShutterActuatorsView.Columns. They follow the order of the Columns.Add
    /// calls in LoadSettingsgrdBlindShutterActuators, and the function editor and hidden flags are
    /// assigned through them, so reordering those calls requires changing these constants too.
    /// </summary>
    public const int grdBlindShutterActuators_Col_IDStateBox_Index = 0;
    public const int grdBlindShutterActuators_Col_IDDevice_Index = 1;
    public const int grdBlindShutterActuators_Col_IDEnvironment_Index = 2;
    public const int grdBlindShutterActuators_Col_IDCustomInterface_Index = 3;
    public const int grdBlindShutterActuators_Col_IDTemplate_Index = 4;
    public const int grdBlindShutterActuators_Col_Device_Index = 5;
    public const int grdBlindShutterActuators_Col_Environment_Index = 6;
    public const int grdBlindShutterActuators_Col_Output_Index = 7;
    public const int grdBlindShutterActuators_Col_Function_Index = 8;
    public const int grdBlindShutterActuators_Col_Template_Index = 9;
    /// <summary>
    /// Selected-row handles of the blind/shutter view, shared with WCSGridManager by the mouse and
    /// editor handlers.
    /// </summary>
    private int[] _selectedRowsBlindShutterActuatorGrid;
    private DevExpress.XtraGrid.Columns.GridColumn grdBlindShutterActuators_Col_IDStateBox = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdBlindShutterActuators_Col_IDDevice = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdBlindShutterActuators_Col_IDEnvironment = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdBlindShutterActuators_Col_IDCustomInterface = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdBlindShutterActuators_Col_IDTemplate = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdBlindShutterActuators_Col_Device = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdBlindShutterActuators_Col_Environment = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdBlindShutterActuators_Col_Output = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdBlindShutterActuators_Col_Function = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraGrid.Columns.GridColumn grdBlindShutterActuators_Col_Template = new DevExpress.XtraGrid.Columns.GridColumn();
    private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit grdBlindShutterActuators_cboFunction = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
    /// <summary>
    /// Blind/shutter actuator state boxes, bound to the grid and searched for the same function in
    /// the same environment.
    /// </summary>
    private List<BIGDetailedDeviceStateBox> _listBlindShutterActuators = new List<BIGDetailedDeviceStateBox>();
    private System.Data.DataSet mDataSetBlindShutterActuators = new System.Data.DataSet();
    /// <summary>
    /// Template ID to allowed blind/shutter functions; the handler indexes it directly.
    /// </summary>
    private Dictionary<int, List<BIGAddressFunctionDB>> _blindShutterActuatorsTemplateFunctions = new Dictionary<int, List<BIGAddressFunctionDB>>();

    /// <summary>
    /// Loads state boxes of the BlindShutterActuator family (empty where clause) and its template
    /// function map, then binds the list. It must run after LoadSettingsgrdBlindShutterActuators.
    /// </summary>
    private void LoadgrdBlindShutterActuators()
    {
        try
        {
            // Load all blindShutterActuators
            _listBlindShutterActuators.Clear();
            Globals.BigQuery.GetWCSDetailedDeviceStateBoxesByWhereClause("", out _listBlindShutterActuators, DeviceFamily.BlindShutterActuator);
            // Load all template functions
            Globals.BigQuery.WCSGetTemplateStateboxFunctionsDictionaryByTemplateAndWidgetKind(MelvetoWCS_WidgetKind.BlindShutterActuator, out _blindShutterActuatorsTemplateFunctions);
            // Set datasource
            grdBlindShutterActuatorsControl.DataSource = _listBlindShutterActuators;
        }
        catch(Exception loadEx)
        {
            Globals.BigLogger?.LogException(loadEx);
        }
    }

    /// <summary>
    /// Configures the columns by setting properties directly; only IdStateBox goes through
    /// WCSGridManager.LoadBaseColumnSettings. AllowEdit is cleared on Device, Environment, Output
    /// and Template, so Function is the only visible column left editable. The rest matches the
    /// thermostat and dimmer settings methods, and it is likewise meant to run once.
    /// </summary>
    private void LoadSettingsgrdBlindShutterActuators()
    {
        try
        {
            WCSGridManager.LoadBaseColumnSettings(grdBlindShutterActuators_Col_IDStateBox, "IdStateBox", "IdStateBox", 0, 0, false);

            // The hidden ID columns still get VisibleIndex values. Visible = false, set again
            // through the index constants after Columns.Add, keeps them out of view.
            grdBlindShutterActuators_Col_IDDevice.Caption = "IdDevice";
            grdBlindShutterActuators_Col_IDDevice.FieldName = "IdDevice";
            grdBlindShutterActuators_Col_IDDevice.Name = "grdBlindShutterActuators_Col_IDDevice";
            grdBlindShutterActuators_Col_IDDevice.Visible = false;
            grdBlindShutterActuators_Col_IDDevice.Width = 0;
            grdBlindShutterActuators_Col_IDDevice.VisibleIndex = 1;

            grdBlindShutterActuators_Col_IDEnvironment.Caption = "IdEnvironment";
            grdBlindShutterActuators_Col_IDEnvironment.FieldName = "IdEnvironment";
            grdBlindShutterActuators_Col_IDEnvironment.Name = "grdBlindShutterActuators_Col_IDEnvironment";
            grdBlindShutterActuators_Col_IDEnvironment.Visible = false;
            grdBlindShutterActuators_Col_IDEnvironment.Width = 0;
            grdBlindShutterActuators_Col_IDEnvironment.VisibleIndex = 2;

            grdBlindShutterActuators_Col_IDCustomInterface.Caption = "IdCustomInterface";
            grdBlindShutterActuators_Col_IDCustomInterface.FieldName = "IdCustomInterface";
            grdBlindShutterActuators_Col_IDCustomInterface.Name = "grdBlindShutterActuators_Col_IDCustomInterface";
            grdBlindShutterActuators_Col_IDCustomInterface.Visible = false;
            grdBlindShutterActuators_Col_IDCustomInterface.Width = 0;
            grdBlindShutterActuators_Col_IDCustomInterface.VisibleIndex = 3;

            grdBlindShutterActuators_Col_IDTemplate.Caption = "IdTemplate";
            grdBlindShutterActuators_Col_IDTemplate.FieldName = "IdTemplate";
            grdBlindShutterActuators_Col_IDTemplate.Name = "grdBlindShutterActuators_Col_IDTemplate";
            grdBlindShutterActuators_Col_IDTemplate.Visible = false;
            grdBlindShutterActuators_Col_IDTemplate.Width = 0;
            grdBlindShutterActuators_Col_IDTemplate.VisibleIndex = 4;

            grdBlindShutterActuators_Col_Device.Caption = MultiLang.ml.ml_string(875, "Dispositivo");
            grdBlindShutterActuators_Col_Device.FieldName = "DeviceDescription";
            grdBlindShutterActuators_Col_Device.Name = "grdBlindShutterActuators_Col_Device";
            grdBlindShutterActuators_Col_Device.Visible = true;
            grdBlindShutterActuators_Col_Device.VisibleIndex = 5;
            grdBlindShutterActuators_Col_Device.Width = 20;
            grdBlindShutterActuators_Col_Device.OptionsColumn.AllowEdit = false;
            grdBlindShutterActuators_Col_Environment.Caption = MultiLang.ml.ml_string(874, "Ambiente");
            grdBlindShutterActuators_Col_Environment.FieldName = "NRoom";
            grdBlindShutterActuators_Col_Environment.Name = "grdBlindShutterActuators_Col_Environment";
            grdBlindShutterActuators_Col_Environment.Visible = true;
            grdBlindShutterActuators_Col_Environment.VisibleIndex = 6;
            grdBlindShutterActuators_Col_Environment.Width = 20;
            grdBlindShutterActuators_Col_Environment.OptionsColumn.AllowEdit = false;

            grdBlindShutterActuators_Col_Output.Caption = MultiLang.ml.ml_string(10469, "Uscita");
            grdBlindShutterActuators_Col_Output.FieldName = "Output";
            grdBlindShutterActuators_Col_Output.Name = "grdBlindShutterActuators_Col_Output";
            grdBlindShutterActuators_Col_Output.Visible = true;
            grdBlindShutterActuators_Col_Output.OptionsColumn.AllowEdit = false;
            grdBlindShutterActuators_Col_Output.VisibleIndex = 7;
            grdBlindShutterActuators_Col_Output.Width = 20;
            // As with the dimmer Channel column, MinWidth 50 overrides the width of 20, and
            // FixedWidth stops auto-width from resizing the column.
            grdBlindShutterActuators_Col_Output.MinWidth = 50;
            grdBlindShutterActuators_Col_Output.OptionsColumn.FixedWidth = true;

            grdBlindShutterActuators_Col_Function.Caption = MultiLang.ml.ml_string(303, "Funzione");
            grdBlindShutterActuators_Col_Function.FieldName = "IdFunction";
            grdBlindShutterActuators_Col_Function.Name = "grdBlindShutterActuators_Col_Function";
            grdBlindShutterActuators_Col_Function.Visible = true;
            grdBlindShutterActuators_Col_Function.VisibleIndex = 8;
            grdBlindShutterActuators_Col_Function.Width = 35;

            grdBlindShutterActuators_Col_Template.Caption = MultiLang.ml.ml_string(10467, "Template");
            grdBlindShutterActuators_Col_Template.FieldName = "TemplateDescription";
            grdBlindShutterActuators_Col_Template.Name = "grdBlindShutterActuators_Col_Template";
            grdBlindShutterActuators_Col_Template.Visible = true;
            grdBlindShutterActuators_Col_Template.VisibleIndex = 9;
            grdBlindShutterActuators_Col_Template.Width = 20;
            grdBlindShutterActuators_Col_Template.OptionsColumn.AllowEdit = false;



            grdBlindShutterActuatorsView.Columns.Add(grdBlindShutterActuators_Col_IDStateBox);
            grdBlindShutterActuatorsView.Columns.Add(grdBlindShutterActuators_Col_IDDevice);
            grdBlindShutterActuatorsView.Columns.Add(grdBlindShutterActuators_Col_IDEnvironment);
            grdBlindShutterActuatorsView.Columns.Add(grdBlindShutterActuators_Col_IDCustomInterface);
            grdBlindShutterActuatorsView.Columns.Add(grdBlindShutterActuators_Col_IDTemplate);
            grdBlindShutterActuatorsView.Columns.Add(grdBlindShutterActuators_Col_Device);
            grdBlindShutterActuatorsView.Columns.Add(grdBlindShutterActuators_Col_Environment);
            grdBlindShutterActuatorsView.Columns.Add(grdBlindShutterActuators_Col_Output);
            grdBlindShutterActuatorsView.Columns.Add(grdBlindShutterActuators_Col_Function);
            grdBlindShutterActuatorsView.Columns.Add(grdBlindShutterActuators_Col_Template);
            // Index 8 resolves to grdBlindShutterActuators_Col_Function only because of the Add
            // order just above.
            grdBlindShutterActuatorsView.Columns[grdBlindShutterActuators_Col_Function_Index].ColumnEdit = grdBlindShutterActuators_cboFunction;
            // Set not visible columns
            grdBlindShutterActuatorsView.Columns[grdBlindShutterActuators_Col_IDStateBox_Index].Visible = false;
            grdBlindShutterActuatorsView.Columns[grdBlindShutterActuators_Col_IDDevice_Index].Visible = false;
            grdBlindShutterActuatorsView.Columns[grdBlindShutterActuators_Col_IDEnvironment_Index].Visible = false;
            grdBlindShutterActuatorsView.Columns[grdBlindShutterActuators_Col_IDCustomInterface_Index].Visible = false;
            grdBlindShutterActuatorsView.Columns[grdBlindShutterActuators_Col_IDTemplate_Index].Visible = false;


            // Initialize the Types
            if (!mDataSetBlindShutterActuators.Tables.Contains(Globals.NameDataSetDetailedBlindShutterActuatorsStateBoxes))
            {
                mDataSetBlindShutterActuators.Tables.Add(Globals.NameDataSetDetailedBlindShutterActuatorsStateBoxes);
                mDataSetBlindShutterActuators.Tables[Globals.NameDataSetDetailedBlindShutterActuatorsStateBoxes].Columns.Add("IdStateBox");
                mDataSetBlindShutterActuators.Tables[Globals.NameDataSetDetailedBlindShutterActuatorsStateBoxes].Columns.Add("IdDevice");
                mDataSetBlindShutterActuators.Tables[Globals.NameDataSetDetailedBlindShutterActuatorsStateBoxes].Columns.Add("IdEnvironment");
                mDataSetBlindShutterActuators.Tables[Globals.NameDataSetDetailedBlindShutterActuatorsStateBoxes].Columns.Add("IdCustomInterface");
                mDataSetBlindShutterActuators.Tables[Globals.NameDataSetDetailedBlindShutterActuatorsStateBoxes].Columns.Add("IdTemplate");
                mDataSetBlindShutterActuators.Tables[Globals.NameDataSetDetailedBlindShutterActuatorsStateBoxes].Columns.Add("DeviceDescription");
                mDataSetBlindShutterActuators.Tables[Globals.NameDataSetDetailedBlindShutterActuatorsStateBoxes].Columns.Add("NRoom");
                mDataSetBlindShutterActuators.Tables[Globals.NameDataSetDetailedBlindShutterActuatorsStateBoxes].Columns.Add("Output");
                mDataSetBlindShutterActuators.Tables[Globals.NameDataSetDetailedBlindShutterActuatorsStateBoxes].Columns.Add("IdFunction");
                mDataSetBlindShutterActuators.Tables[Globals.NameDataSetDetailedBlindShutterActuatorsStateBoxes].Columns.Add("TemplateDescription");
            }
            grdBlindShutterActuatorsControl.DataSource = mDataSetBlindShutterActuators.Tables[Globals.NameDataSetDetailedBlindShutterActuatorsStateBoxes];
         
            grdBlindShutterActuators_cboFunction.ShowFooter = false;
            grdBlindShutterActuators_cboFunction.ShowHeader = false;
            grdBlindShutterActuators_cboFunction.DisplayMember = "Name";
            grdBlindShutterActuators_cboFunction.ValueMember = "ID";
            grdBlindShutterActuators_cboFunction.Columns.Add(new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Name"));
            grdBlindShutterActuators_cboFunction.EditValueChanged += grdBlindShutterActuatorsView_cboFunction_EditValueChanged;
            grdBlindShutterActuators_cboFunction.Closed += grdBlindShutterActuatorsView_cboFunction_Closed;
            // The first fill offers every blind/shutter function.
            LoadBlindShutterActuatorsCboFunctions();
        }
        catch(Exception loadEx)
        {
            Globals.BigLogger?.LogException(loadEx);
        }
    }

    /// <summary>
    /// Works like LoadThermostatCboFunctions, for the BlindShutterActuator widget kind and its
    /// template map, with the blank -1 entry first.
    /// </summary>
    private void LoadBlindShutterActuatorsCboFunctions(int idTemplate = -1)
    {
        try
        {
            List<BIGAddressFunctionDB> compatibleFunctions = null;
            if (idTemplate == -1)
            {
                if (!Globals.BigQuery.WCSGetStateboxFunctionsByWidgetKind(MelvetoWCS_WidgetKind.BlindShutterActuator, out compatibleFunctions))
                {
                    compatibleFunctions = new List<BIGAddressFunctionDB>();
                }
            }
            else
            {
                if (_blindShutterActuatorsTemplateFunctions.ContainsKey(idTemplate))
                {
                    // Copied so that the cached template list is not changed by the inserted blank
                    // entry.
                    compatibleFunctions = new List<BIGAddressFunctionDB>(_blindShutterActuatorsTemplateFunctions[idTemplate]);
                }
                else
                {
                    compatibleFunctions = new List<BIGAddressFunctionDB>();
                }
            }
            BIGAddressFunctionDB emptyFunction = new BIGAddressFunctionDB();
            emptyFunction.ID = -1;
            emptyFunction.Name = "";
            compatibleFunctions.Insert(0, emptyFunction);
            grdBlindShutterActuators_cboFunction.DataSource = compatibleFunctions;
        }
        catch(Exception loadCboEx)
        {
            Globals.BigLogger?.LogException(loadCboEx);
        }
    }

    /// <summary>
    /// Same rules as the thermostat handler, applied to the selected blind/shutter rows. It sets
    /// _somethingChanged but not _thermostatsChanged.
    /// </summary>
    private void grdBlindShutterActuatorsView_cboFunction_EditValueChanged(object sender, EventArgs e)
    {
        try
        {
            if (!_updatingCombo)
            {
                _updatingCombo = true;
                var selectedRows = WCSGridManager.GetSelectedRows(grdBlindShutterActuatorsView);
                int idSelectedFunction = Convert.ToInt32(((LookUpEdit)sender).EditValue);
                int idTemplate = -1;
                int idEnv = -1;
                int idSb = -1;
                for (int i = 0; i < selectedRows.Length; i++)
                {
                    idEnv = Convert.ToInt32(grdBlindShutterActuatorsView.GetRowCellValue(selectedRows[i], grdBlindShutterActuators_Col_IDEnvironment));
                    idSb = Convert.ToInt32(grdBlindShutterActuatorsView.GetRowCellValue(selectedRows[i], grdBlindShutterActuators_Col_IDStateBox));
                    if (idSelectedFunction != -1)
                    {
                        idTemplate = Convert.ToInt32(grdBlindShutterActuatorsView.GetRowCellValue(selectedRows[i], grdBlindShutterActuators_Col_IDTemplate));
                        // A missing template key throws here, which ends the loop in the catch and
                        // leaves rows handled earlier changed.
                        if (_blindShutterActuatorsTemplateFunctions[idTemplate].FindIndex(fun => fun.ID == idSelectedFunction) != -1)
                        {
                            // Refuses a function already held by another actuator state box in the
                            // same environment. The list is the grid's data source, so writes to
                            // earlier selected rows count here.
                            if (_listBlindShutterActuators.FindIndex(t => t.IdFunction == idSelectedFunction && t.IdEnvironment == idEnv && !(t.IdStateBox == idSb)) == -1)
                            {
                                WCSStateBoxManager.UpdateStateBoxFunction(MelvetoWCS_WidgetKind.BlindShutterActuator, idSb, idSelectedFunction);
                                _somethingChanged = true;
                                grdBlindShutterActuatorsView.SetRowCellValue(selectedRows[i], grdBlindShutterActuators_Col_Function, idSelectedFunction);
                            }
                            else
                            {
                                grdBlindShutterActuatorsView.SetRowCellValue(selectedRows[i], grdBlindShutterActuators_Col_Function, grdBlindShutterActuatorsView.GetRowCellValue(selectedRows[i], grdBlindShutterActuators_Col_Function));
                            }
                        }
                        else
                        {
                            grdBlindShutterActuatorsView.SetRowCellValue(selectedRows[i], grdBlindShutterActuators_Col_Function, grdBlindShutterActuatorsView.GetRowCellValue(selectedRows[i], grdBlindShutterActuators_Col_Function));
                        }
                    }
                    else
                    {
                        // Clearing is sent without the template or duplicate checks.
                        WCSStateBoxManager.UpdateStateBoxFunction(MelvetoWCS_WidgetKind.BlindShutterActuator, idSb, idSelectedFunction);
                        _somethingChanged = true;
                        grdBlindShutterActuatorsView.SetRowCellValue(selectedRows[i], grdBlindShutterActuators_Col_Function, idSelectedFunction);
                    }

                }
                _updatingCombo = false;
            }
        }
        catch (Exception cboFunEx)
        {
            Globals.BigLogger?.LogException(cboFunEx);
            _updatingCombo = false;
        }
        // Ends the in-cell edit on every path.
        grdBlindShutterActuatorsView.CloseEditor();
    }

    /// <summary>
    /// Refills the dropdown with every blind/shutter function. Unlike the thermostat and dimmer
    /// Closed handlers, this one catches its own exceptions and resets _updatingCombo.
    /// </summary>
    private void grdBlindShutterActuatorsView_cboFunction_Closed(object sender, EventArgs e)
    {
        try
        {
            LoadBlindShutterActuatorsCboFunctions();
        }
        catch (Exception cboCloseEx)
        {
            Globals.BigLogger?.LogException(cboCloseEx);
            _updatingCombo = false;
        }
    }
    #endregion

    #region GridControl multirow selection
    /// <summary>
    /// Re-entrancy flag shared by the three function editor handlers. It is false until a handler
    /// starts writing and is reset at the end or in the handler's catch.
    /// </summary>
    private bool _updatingCombo;
    #region Events handler
    /// <summary>
    /// Passes the event to WCSGridManager.MouseDownHandler with the selected-row array of the
    /// clicked view. The ShowingEditor and ShownEditor handlers later pass the same array for that
    /// view. Senders other than the four views are ignored.
    /// </summary>
    private void grdTemplateView_MouseDown(object sender, MouseEventArgs e)
    {
        DevExpress.XtraGrid.Views.Grid.GridView view = sender as DevExpress.XtraGrid.Views.Grid.GridView;
        try
        {
            if (view == grdAddressesView)
            {
                WCSGridManager.MouseDownHandler(view, ref e, ref _selectedRowsAddressesGrid);
            }
            else if (view == grdThermostatsView)
            {
                WCSGridManager.MouseDownHandler(view, ref e, ref _selectedRowsThermostatsGrid);
            }
            else if (view == grdDimmersView)
            {
                WCSGridManager.MouseDownHandler(view, ref e, ref _selectedRowsDimmerGrid);
            }
            else if (view == grdBlindShutterActuatorsView)
            {
                WCSGridManager.MouseDownHandler(view, ref e, ref _selectedRowsBlindShutterActuatorGrid);
            }
        }
        catch (Exception mouseDownEx)
        {
            Globals.BigLogger?.LogException(mouseDownEx);
        }
    }

    /// <summary>
    /// Each view's editor request goes through WCSGridManager with CellIsDisabled as the per-cell
    /// test. For the addresses view the in-cell editor is never shown. When the request is allowed,
    /// SetAddress runs for the focused column and the editor is cancelled, so values there come
    /// only from the address dialog. The device views open their lookup editor when allowed.
    /// </summary>
    private void grdTemplateView_ShowingEditor(object sender, CancelEventArgs e)
    {
        DevExpress.XtraGrid.Views.Grid.GridView view = sender as DevExpress.XtraGrid.Views.Grid.GridView;
        try
        {
            if (view == grdAddressesView)
            {
                WCSGridManager.ShowingEditorHandler(view, ref e, ref _selectedRowsAddressesGrid, new DisabledCellDelegate(CellIsDisabled));
                // A Cancel already set by the manager means the cell is disabled or editing was
                // refused, so no dialog opens.
                if (!e.Cancel)
                {
                    SetAddress(grdAddressesView.FocusedColumn);
                    e.Cancel = true;
                }
            }
            else if (view == grdThermostatsView)
            {
                WCSGridManager.ShowingEditorHandler(view, ref e, ref _selectedRowsThermostatsGrid, new DisabledCellDelegate(CellIsDisabled));
            }
            else if (view == grdDimmersView)
            {
                WCSGridManager.ShowingEditorHandler(view, ref e, ref _selectedRowsDimmerGrid, new DisabledCellDelegate(CellIsDisabled));
            }
            else if (view == grdBlindShutterActuatorsView)
            {
                WCSGridManager.ShowingEditorHandler(view, ref e, ref _selectedRowsBlindShutterActuatorGrid, new DisabledCellDelegate(CellIsDisabled));
            }
        }
        catch (Exception showingEx)
        {
            Globals.BigLogger?.LogException(showingEx);
        }
    }

    /// <summary>
    /// Passes the same per-view selected-row array to WCSGridManager after an editor has opened.
    /// Unlike the other grid handlers, this one has no try/catch.
    /// </summary>
    private void grdTemplateView_ShownEditor(object sender, EventArgs e)
    {
        DevExpress.XtraGrid.Views.Grid.GridView view = sender as DevExpress.XtraGrid.Views.Grid.GridView;
        if (view == grdAddressesView)
        {
            WCSGridManager.ShownEditorHandler(view, ref _selectedRowsAddressesGrid); 

        }
        else if (view == grdThermostatsView)
        {
            WCSGridManager.ShownEditorHandler(view, ref _selectedRowsThermostatsGrid);
        }
        else if (view == grdDimmersView)
        {
            WCSGridManager.ShownEditorHandler(view, ref _selectedRowsDimmerGrid);
        }
        else if (view == grdBlindShutterActuatorsView)
        {
            WCSGridManager.ShownEditorHandler(view, ref _selectedRowsBlindShutterActuatorGrid);
        }
    }

    /// <summary>
    /// Only the addresses view gets custom cell styling, based on CellIsDisabled and CellIsEmpty.
    /// The device views are hooked to this handler but fall through.
    /// </summary>
    private void grdTemplateView_RowCellStyle(object sender, RowCellStyleEventArgs e)
    {
        if(sender as DevExpress.XtraGrid.Views.Grid.GridView == grdAddressesView)
            WCSGridManager.SetCellStyle(ref e, sender as DevExpress.XtraGrid.Views.Grid.GridView, CellIsDisabled, CellIsEmpty);
    }
    #endregion

    #region Delegate methods
    /// <summary>
    /// Orders two values by their ToString text with the KNX GroupAddressCompare helper. Of the
    /// views hooked to this handler in the designer (addresses and dimmers), only the dimmer view
    /// passes the check, so the addresses view keeps the grid's own ordering. A null value throws
    /// on ToString before Handled is set, and the catch logs it.
    /// </summary>
    private void grdTemplateView_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
    {
        DevExpress.XtraGrid.Views.Grid.GridView view = sender as DevExpress.XtraGrid.Views.Grid.GridView;
        try
        {
            if (view == grdThermostatsView || view == grdDimmersView || view == grdBlindShutterActuatorsView)
            {
                string address1 = e.Value1.ToString();
                string address2 = e.Value2.ToString();
                e.Handled = true;
                e.Result = global::BIG.Static.Gateways.KNX.GroupAddressCompare(address1, address2);
            }
        }
        catch (Exception customSortEx)
        {
            Globals.BigLogger?.LogException(customSortEx);
        }
    }

    /// <summary>
    /// A function cell of the addresses grid is disabled when the row's template is not a key in
    /// _templateFunctions, or when its list lacks the column's function ID. All other cells, and
    /// every cell of other views, are enabled. Example: column "12_State" on a row with ID_TEMPLATE
    /// 3 is disabled unless template 3's list contains ID 12. On an exception, toReturn stays false
    /// and the cell counts as enabled.
    /// </summary>
    private bool CellIsDisabled(DevExpress.XtraGrid.Views.Grid.GridView CurrentView, int RowHandle, int ColIndex)
    {
        bool toReturn = false;
        try
        {
            if (CurrentView == grdAddressesView)
            {
                string fieldName = CurrentView.Columns[ColIndex].FieldName;
                if (fieldName.EndsWith("_Command") || fieldName.EndsWith("_State"))
                {
                    int idTemplate = Convert.ToInt32(CurrentView.GetRowCellValue(RowHandle, "ID_TEMPLATE"));
                    int functionID = -1;
                    if (_templateFunctions.ContainsKey(idTemplate))
                    {
                        // Despite its name, functionID holds the list position from FindIndex;
                        // only its -1 "not found" value is used.
                        functionID = _templateFunctions[idTemplate].FindIndex(f => f.ID == Convert.ToInt32(fieldName.Split('_')[0]));
                    }
                    if (functionID == -1)
                    {
                        toReturn = true;
                    }
                }
            }
        }
        catch (Exception cellDisabledEx)
        {
            Globals.BigLogger?.LogException(cellDisabledEx);
        }

        return toReturn;
    }

    /// <summary>
    /// True for an addresses-grid function cell whose value is null or empty text. SetCellStyle
    /// uses it together with CellIsDisabled. It has no try/catch, so an exception here propagates
    /// to the style handler.
    /// </summary>
    private bool CellIsEmpty(DevExpress.XtraGrid.Views.Grid.GridView CurrentView, int RowHandle, int ColIndex)
    {
        bool toReturn = false;
        if (CurrentView == grdAddressesView)
        {
            string fieldName = CurrentView.Columns[ColIndex].FieldName;
            if (fieldName.EndsWith("_Command") || fieldName.EndsWith("_State"))
            {
                if (string.IsNullOrEmpty(CurrentView.GetRowCellValue(RowHandle, CurrentView.Columns[ColIndex])?.ToString()))
                {
                    toReturn = true;
                }
            }
        }
        return toReturn;
    }
    #endregion
    #endregion

    /// <summary>
    /// Toggles the find panel of the view on the selected tab.
    /// tabControlDevices_SelectedPageChanged keeps the toggle's Checked state in line with each
    /// view's panel when the tab changes.
    /// </summary>
    private void btnSearch_Click(object sender, EventArgs e)
    {
        GridView gridView = null;
        if (tabControlDevices.SelectedTabPage == tabThermostats)
        {
            gridView = grdThermostatsView;
        }
        else if (tabControlDevices.SelectedTabPage == tabDimmer)
        {
            gridView = grdDimmersView;
        }
        else if (tabControlDevices.SelectedTabPage == tabBlindShutterActuator)
        {
            gridView = grdBlindShutterActuatorsView;
        }
        else if (tabControlDevices.SelectedTabPage == tabAddresses)
        {
            gridView = grdAddressesView;
        }

        if (gridView != null)
        {
            if (gridView.IsFindPanelVisible)
            {
                gridView.HideFindPanel();
            }
            else
            {
                gridView.ShowFindPanel();
            }
        }
    }
    /// <summary>
    /// Copies the addresses of the one selected row onto the rows that follow it in the view,
    /// stepping each address by DuplicateObject's change method. The source values are read once.
    /// For each target row every non-empty address is advanced one step, and the advanced value
    /// becomes the base for the next row, so target n gets the source address stepped n times. An
    /// address is saved only if the target row's template allows the function and the address
    /// resolves on one of three gateway instances, tried in turn.
    /// </summary>
    private void btnDuplicate_Click(object sender, EventArgs e)
    {
        try
        {
            var selectedRows = WCSGridManager.GetSelectedRows(grdAddressesView);
            DuplicateObject duplicateObjectForm = new DuplicateObject();
            duplicateObjectForm.ShowAddressInfoAndNumToGenerate = true;
            if (duplicateObjectForm.ShowDialog() != DialogResult.OK)
                return;
            Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingConfiguration, ConstantsTranslatable.MessagePleaseWait);
            int idCI = 0;
            int idTemplate = Convert.ToInt32(((object)grdAddressesView.GetRowCellValue(selectedRows[0], grdAddressFunction_Col_IDTemplate)).ToString());
            List<string> originalRowValues = new List<string>();
            // Slots follow grdAddressFunction_Cols_Addresses order, and null cells become empty
            // strings. relativeIndex below maps each column back to its slot.
            foreach(GridColumn column in grdAddressFunction_Cols_Addresses)
            {
                if (grdAddressesView.GetRowCellValue(selectedRows[0], column) != null)
                {
                    originalRowValues.Add(grdAddressesView.GetRowCellValue(selectedRows[0], column).ToString());
                }
                else
                {
                    originalRowValues.Add("");
                }

            }
            //Get the object to transform  
            for (int i = 0; i < duplicateObjectForm.editNObjectToGenerate.Value; i++)
            {
                // Targets are the row handles right after the source: with the source at handle 3
                // and 2 to generate, handles 4 and 5. The loop stops when a handle reaches
                // RowCount, so fewer rows than requested may be processed.
                int rowToDuplicate = selectedRows[0] + i + 1;
                if (grdAddressesView.RowCount <= rowToDuplicate)
                {
                    break;
                }
                idCI = Convert.ToInt32(((object)grdAddressesView.GetRowCellValue(rowToDuplicate, grdAddressFunction_Col_IDCustomInterface)).ToString());
                idTemplate = Convert.ToInt32(((object)grdAddressesView.GetRowCellValue(rowToDuplicate, grdAddressFunction_Col_IDTemplate)).ToString());
                string selectedFunction = "";
                string newAddr = "";
                // Function columns were added one after another following the four fixed columns,
                // so AbsoluteIndex minus the first one's index gives 0, 1, 2 and so on, matching
                // the slots. With the first function column at absolute index 4, the column at 6
                // maps to slot 2.
                int startPosition = grdAddressFunction_Cols_Addresses.First().AbsoluteIndex;
                foreach (GridColumn column in grdAddressFunction_Cols_Addresses)
                {
                    try
                    {
                        Globals.BigLogger?.LogInfo($"btnDuplicate_Click: duplicating column {column.FieldName} for row {i.ToString()}");
                        int relativeIndex = column.AbsoluteIndex - startPosition;
                        int functionID = -1;
                        // A source cell that is empty leaves its slot empty, so that column is
                        // skipped for every target row.
                        if (originalRowValues[relativeIndex].Trim() != "")
                        {
                            selectedFunction = column.FieldName;
                            functionID = Convert.ToInt32(selectedFunction.Split('_')[0]);
                            newAddr = global::BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethod(originalRowValues[relativeIndex], duplicateObjectForm.DictChangeMethodResult, out _);
                            Globals.BigLogger?.LogInfo("btnDuplicate_Click:fieldName=" + column.FieldName + " new address=" + newAddr);
                            // Storing the stepped address makes the next target row step from this
                            // one. If each step added one, targets would receive X+1, X+2 and so
                            // on.
                            originalRowValues[relativeIndex] = newAddr;
                            // The step is taken before this check, so a target whose template
                            // lacks the function still advances the sequence for later rows. A
                            // missing template key throws into the per-column catch.
                            if (_templateFunctions[idTemplate].FindIndex(f => f.ID == functionID) != -1)
                            {
                                bool found = false;
                                // The new address is looked up on three gateway instance GUIDs in
                                // a fixed order and saved with the first one that finds it. If
                                // none does, nothing is saved and the cell is left unchanged.
                                BIGCustomInterfaceAddress rowAddress = Globals.BigQuery.Address2Address(Globals.CurrentFalconGatewayInstanceGuid, newAddr, "it");
                                if (rowAddress != null)
                                {
                                    WCSStateBoxManager.SetAddressForFunction(selectedFunction.Contains("_Command"), idCI, functionID, newAddr, Globals.CurrentFalconGatewayInstanceGuid);
                                    found = true;
                                }
                                else
                                {
                                    rowAddress = Globals.BigQuery.Address2Address(Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid, newAddr, "it");
                                    if (rowAddress != null)
                                    {
                                        WCSStateBoxManager.SetAddressForFunction(selectedFunction.Contains("_Command"), idCI, functionID, newAddr, Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid);
                                        found = true;
                                    }
                                    else
                                    {
                                        rowAddress = Globals.BigQuery.Address2Address(Globals.CurrentSaltoGatewayInstanceGuid, newAddr, "it");
                                        if (rowAddress != null)
                                        {
                                            WCSStateBoxManager.SetAddressForFunction(selectedFunction.Contains("_Command"), idCI, functionID, newAddr, Globals.CurrentSaltoGatewayInstanceGuid);
                                            found = true;
                                        }
                                    }
                                }
                                if (found)
                                {
                                    Globals.BigLogger?.LogInfo($"btnDuplicate_Click: pre update row {rowToDuplicate.ToString()}");
                                    grdAddressesView.SetRowCellValue(rowToDuplicate, column, newAddr);
                                }
                            }
                        }
                    }
                    catch (Exception dgEx)
                    {
                        // Per-column catch: a failure on one column is logged, and the loop goes
                        // on with the next column and row.
                        Globals.BigLogger?.LogException(dgEx);
                    }
                }
            }
        }
        catch (Exception btnDupEx)
        {
            Globals.BigLogger?.LogException(btnDupEx);
        }
        finally
        {
            // Chiude la form d'attesa
            MainForm.WCSMainForm.CloseFormWaiting();
        }
    }
    private void btnEsc_Click(object sender, EventArgs e)
    {
        // Close raises FormClosing, which rebuilds header texts when needed and reloads addresses.
        Close();
    }
	/// <summary>
	/// Aggiorna la lingua dei controlli
	/// </summary>
	protected virtual void ml_UpdateControls()
	{
        // Runs on each LanguageChanged event. The navigator and GroupFormat strings keep the
        // grid's placeholders, so the returned texts need the same {0}, {1}, {2} and [#image]
        // markers.
        Text = MultiLang.ml.ml_string(10484, "Associazione funzioni Template");
        btnDuplicate.Text = MultiLang.ml.ml_string(10391, "Duplica");
        btnEsc.Text = MultiLang.ml.ml_string(37, "Esci");
        btnSearch.Text = MultiLang.ml.ml_string(10449, "Cerca");
        cmbTemplateFilter.Properties.NullText = MultiLang.ml.ml_string(10248, "[EditValue is null]");
        grdAddressesControl.EmbeddedNavigator.TextStringFormat = MultiLang.ml.ml_string(10161, "Record {0} of {1}");
        grdAddressesView.GroupFormat = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
        grdBlindShutterActuatorsControl.EmbeddedNavigator.TextStringFormat = MultiLang.ml.ml_string(10161, "Record {0} of {1}");
        grdBlindShutterActuatorsView.GroupFormat = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
        grdDimmersControl.EmbeddedNavigator.TextStringFormat = MultiLang.ml.ml_string(10161, "Record {0} of {1}");
        grdDimmersView.GroupFormat = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
        grdThermostatsControl.EmbeddedNavigator.TextStringFormat = MultiLang.ml.ml_string(10161, "Record {0} of {1}");
        grdThermostatsView.GroupFormat = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
        lblAddressKind.Text = MultiLang.ml.ml_string(10467, "Template");
        tabAddresses.Text = MultiLang.ml.ml_string(10471, "Indirizzi");
        tabBlindShutterActuator.Text = MultiLang.ml.ml_string(1395, "Attuatori tapparelle");
        tabDimmer.Text = MultiLang.ml.ml_string(1394, "Dimmer");
        tabThermostats.Text = MultiLang.ml.ml_string(215, "Termostati");
    }

    public void Configuration_Disposed(object sender, EventArgs e)
    {
        // Removes the subscription made in the constructor, so the event does not call
        // ml_UpdateControls on a disposed form.
        MLRuntime.MLRuntime.LanguageChanged -= ml_UpdateControls;

    }
    /// <summary>
    /// Header texts are rebuilt only when a device function changed (SomethingIsChanged). Saved
    /// zone data is cleared and addresses are reloaded on every close, including when nothing was
    /// edited. Closing is never cancelled here.
    /// </summary>
    private void Configuration_FormClosing(object sender, FormClosingEventArgs e)
    {
        try
        {
            if(_somethingChanged)
                WCSStateBoxManager.UpdateAllStateBoxesHeaderTextByFunction();
            WCSZonesManagement.Instance.ClearAllSaveData();
            ReloadAddresses();
        }
        catch (Exception closingEx)
        {
            Globals.BigLogger?.LogException(closingEx);
        }
    }

    /// <summary>
    /// Reloads addresses for the logged-in user's default language. It logs its own failures so the
    /// close can continue.
    /// </summary>
    private void ReloadAddresses()
    {
        try
        {
            Globals.BigQuery.AddWCSAddressesByEnvironmentAddressesProperty(Globals.CurrentUserLogged.DefaultLanguage);
        }
        catch (Exception formClosingEx)
        {
            Globals.BigLogger?.LogException(formClosingEx);
        }
    }

    /// <summary>
    /// Keeps the toolbar in line with the new tab. The duplicate button is shown only on the
    /// addresses tab, and the search toggle takes the find panel state of the new tab's view, since
    /// each view keeps its panel state separately.
    /// </summary>
    private void tabControlDevices_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
    {
        try
        {
            if (tabControlDevices.SelectedTabPage == tabAddresses)
            {
                btnDuplicate.Show();
                btnSearch.Checked = grdAddressesView.IsFindPanelVisible;
            }
            else
            {
                if (tabControlDevices.SelectedTabPage == tabThermostats)
                {
                    btnSearch.Checked = grdThermostatsView.IsFindPanelVisible;
                }
                else if (tabControlDevices.SelectedTabPage == tabDimmer)
                {
                    btnSearch.Checked = grdDimmersView.IsFindPanelVisible;
                }
                else if (tabControlDevices.SelectedTabPage == tabBlindShutterActuator)
                {
                    btnSearch.Checked = grdBlindShutterActuatorsView.IsFindPanelVisible;
                }
                btnDuplicate.Hide();
            }
        }
        catch(Exception controlChangedEx)
        {
            Globals.BigLogger?.LogException(controlChangedEx);
        }
    }
}
