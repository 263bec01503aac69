#region Using Directives

// System

using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Data.Common;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.CSharp;
using System.ServiceProcess;
using System.IO;
using System.Net.NetworkInformation;
using System.Collections.Concurrent;
using System.Security.Principal;
using System.Linq;

using System.Security.Cryptography;
using System.Security.AccessControl;

using Melveto.WCS.Package;

// MUP Managers

// DevExpress
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Utils;

// Classes
using BIG;
using BIG.Static;
using BIG.Database.Classes;

using MultiLang;
using WCSStyle = global::WCS.Globals.WCSStyle;

#endregion

namespace Melveto.WCS.Package
{
    #region class MainForm

    /// <summary>
    /// Classe di gestione MainForm.Common
    /// </summary>
    public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// Sets up one shared grid control to show either login history or command history, and
        /// switches the main panel to the events list. Each loader clears the columns of every view
        /// on the control, makes its own view the main view and styles it, builds its columns,
        /// hooks its handlers and binds the list last. Columns with custom sort mode send the
        /// grid's sort requests to handlers that pass date columns to SordDatetime and KNX group
        /// addresses to GroupAddressCompare. A draw handler blanks logout cells that hold
        /// DateTime.MinValue. The click handler shows the grid group and then runs the door-opening
        /// handler, so that list is the one shown first.
        /// </summary>
        private void LoadSettingsEventsListLogin(ref List<HistoryLogin> Logins)
        {
            // Any exception is logged through BigLogger when it is set and then swallowed, so the
            // grid keeps whatever setup was done before the failing step.
            try
            {

                #region Properties

                // Fixed row height in pixels, the same value the commands view uses.
                grdEventsListLoginGridView.RowHeight = 30;

                // Line

                grdEventsListLoginGridView.Appearance.VertLine.BackColor = Color.Black;
                grdEventsListLoginGridView.Appearance.HorzLine.BackColor = Color.Black;

                // Color Selection Row

                grdEventsListLoginGridView.Appearance.FocusedRow.BackColor = Color.White;

                // Color Selected Cell

                grdEventsListLoginGridView.Appearance.FocusedCell.ForeColor = WCSStyle.GeneralForeColor;
                grdEventsListLoginGridView.Appearance.FocusedCell.Font = WCSStyle.GeneralFont;

                // Color Selected Line

                grdEventsListLoginGridView.Appearance.FocusedRow.ForeColor = WCSStyle.GeneralForeColor;
                grdEventsListLoginGridView.Appearance.FocusedRow.Font = WCSStyle.GeneralFont;

                // Color Total Line

                grdEventsListLoginGridView.Appearance.Row.ForeColor = WCSStyle.GeneralForeColor;
                grdEventsListLoginGridView.Appearance.Row.Font = WCSStyle.GeneralFont;

                // Color Caption Row

                grdEventsListLoginGridView.Appearance.HeaderPanel.ForeColor = WCSStyle.GeneralForeColor;
                grdEventsListLoginGridView.Appearance.HeaderPanel.Font = WCSStyle.GeneralFont;

                grdEventsListLoginGridView.Appearance.ViewCaption.ForeColor = WCSStyle.GeneralForeColor;
                grdEventsListLoginGridView.Appearance.ViewCaption.Font = WCSStyle.GeneralFont;

                // Menu Context

                grdEventsListLoginGridView.OptionsMenu.EnableColumnMenu = false;
                // The column, footer and group-panel menus are off and the customization flags
                // that follow are off too, so the user cannot move, filter, group or hide columns.
                grdEventsListLoginGridView.OptionsMenu.EnableFooterMenu = false;
                grdEventsListLoginGridView.OptionsMenu.EnableGroupPanelMenu = false;
                grdEventsListLoginGridView.OptionsCustomization.AllowColumnMoving = false;
                grdEventsListLoginGridView.OptionsCustomization.AllowFilter = false;
                grdEventsListLoginGridView.OptionsCustomization.AllowGroup = false;
                grdEventsListLoginGridView.OptionsCustomization.AllowQuickHideColumns = false;

                // Removes any sort left on the view from an earlier load, so sorting starts again
                // from the list order.
                grdEventsListLoginGridView.ClearSorting();

                // Clear Navigator
                grdGeneralGridControl.EmbeddedNavigator.Name = string.Empty;

                // One grid control is shared by many views, so this view must become the main view
                // before the list is bound at the end.
                grdGeneralGridControl.MainView = grdEventsListLoginGridView;

                // Clean
                grdCustomerActiveGridView.Columns.Clear();
                // Clears the columns of every view that shares the control, this one included, so
                // calling this method again does not add a second set of columns.
                grdCustomerNotActiveGridView.Columns.Clear();
                grdCustomerCheckInGridView.Columns.Clear();
                grdStaffNotActiveGridView.Columns.Clear();
                grdStaffActiveGridView.Columns.Clear();
                grdStaffWorkGridView.Columns.Clear();
                grdEventsListOpenDoorGridView.Columns.Clear();
                grdActiveAlarmMessageGridView.Columns.Clear();
                grdNotActiveAlarmMessageGridView.Columns.Clear();
                grdEventsListCommandsGridView.Columns.Clear();
                grdEventsListLoginGridView.Columns.Clear();

                // Hide Indicator
                grdEventsListLoginGridView.OptionsView.ShowIndicator = false;

                // Non Visualizza il pannello di raggruppamento
                grdEventsListLoginGridView.OptionsView.ShowGroupPanel = false;

                // With this off, the focused row keeps its appearance when the grid loses focus.
                grdEventsListLoginGridView.OptionsSelection.EnableAppearanceHideSelection = false;
                grdEventsListLoginGridView.OptionsBehavior.KeepFocusedRowOnUpdate = false;

                // Registers the view in the control's view collection, which the control needs
                // before it can show the view.
                grdGeneralGridControl.ViewCollection.AddRange
                (
                    new BaseView[]
                    {
                        grdEventsListLoginGridView
                    }
                );

                grdEventsListLoginGridView.GridControl = grdGeneralGridControl;

                // Adds a count summary for groups, although grouping is turned off above and the
                // group panel is hidden.
                grdEventsListLoginGridView.GroupSummary.AddRange
                (
                    new DevExpress.XtraGrid.GridSummaryItem[]
                    {
                        new GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "")
                    }
                );
                grdEventsListLoginGridView.Name = "grdEventsListLogin";

                #endregion

                #region Create Columns

                // Col_RecordNr
                DevExpress.XtraGrid.Columns.GridColumn Col_RecordNr = new DevExpress.XtraGrid.Columns.GridColumn();
                // The ID column is bound but hidden, so the record key stays in the row without
                // being shown.
                Col_RecordNr.FieldName = "ID";
                Col_RecordNr.Name = "grdEventsListLogin_Col_Guid";
                Col_RecordNr.Visible = false;
                Col_RecordNr.VisibleIndex = 0;
                Col_RecordNr.Width = 20;
                Col_RecordNr.OptionsColumn.AllowEdit = false;
                Col_RecordNr.OptionsFilter.AllowFilter = false;

                // Col_Login
                DevExpress.XtraGrid.Columns.GridColumn Col_Login = new DevExpress.XtraGrid.Columns.GridColumn();
                // Captions come from ml.ml_string, which is given a numeric key and a default
                // text.
                Col_Login.Caption = ml.ml_string(238, "Login");
                Col_Login.FieldName = "InstantLogin";
                Col_Login.Name = "grdEventsListLogin_Col_Login";
                Col_Login.Visible = true;
                Col_Login.VisibleIndex = 1; ;
                Col_Login.Width = 80;
                Col_Login.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
                Col_Login.OptionsFilter.AllowFilter = false;
                Col_Login.OptionsColumn.AllowEdit = false;
                // Custom sort mode makes the grid raise CustomColumnSort for this column, and
                // grdEventsListLoginGridView_CustomColumnSort handles it.
                Col_Login.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;

                // Col_Logout
                DevExpress.XtraGrid.Columns.GridColumn Col_Logout = new DevExpress.XtraGrid.Columns.GridColumn();
                Col_Logout.Caption = ml.ml_string(40, "Logout");
                Col_Logout.FieldName = "InstantLogout";
                // The draw handler matches this exact Name string, so renaming the column turns
                // off the blanking of empty logouts.
                Col_Logout.Name = "grdEventsListLogin_Col_LogOut";
                Col_Logout.Visible = true;
                Col_Logout.VisibleIndex = 2;
                Col_Logout.Width = 80;
                Col_Logout.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
                Col_Logout.OptionsFilter.AllowFilter = false;
                Col_Logout.OptionsColumn.AllowEdit = false;
                // Logout also sorts through the custom handler, which treats it the same way as
                // Login.
                Col_Logout.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;

                DevExpress.XtraGrid.Columns.GridColumn Col_PCName = new DevExpress.XtraGrid.Columns.GridColumn();
                Col_PCName.Caption = ml.ml_string(878, "Nome PC");
                Col_PCName.FieldName = "PCName";
                Col_PCName.Name = "grdEventsListLogin_Col_PcName";
                Col_PCName.Visible = true;
                Col_PCName.VisibleIndex = 3;
                Col_PCName.Width = 50;
                Col_PCName.OptionsFilter.AllowFilter = false;
                Col_PCName.OptionsColumn.AllowEdit = false;
             

                DevExpress.XtraGrid.Columns.GridColumn Col_Level = new DevExpress.XtraGrid.Columns.GridColumn();
                Col_Level.Caption = ml.ml_string(199, "Livello");
                Col_Level.FieldName = "UserLevel";
                // This Name is the one given in the code and nothing in this file looks it up;
                // only the logout column is matched by name.
                Col_Level.Name = "grdEventsList_Col_Device";
                Col_Level.Visible = true;
                Col_Level.VisibleIndex = 4;
                Col_Level.Width = 70;
                Col_Level.OptionsFilter.AllowFilter = false;
                Col_Level.OptionsColumn.AllowEdit = false;


                DevExpress.XtraGrid.Columns.GridColumn Col_Username = new DevExpress.XtraGrid.Columns.GridColumn();
                Col_Username.Caption = ml.ml_string(879, "Username");
                Col_Username.FieldName = "UserName";
                Col_Username.Name = "grdEventsList_Col_CardNumber";
                Col_Username.Visible = true;
                Col_Username.VisibleIndex = 5;
                Col_Username.Width = 70;
                Col_Username.OptionsFilter.AllowFilter = false;
                Col_Username.OptionsColumn.AllowEdit = false;



                DevExpress.XtraGrid.Columns.GridColumn Col_Name = new DevExpress.XtraGrid.Columns.GridColumn();
                Col_Name.Caption = ml.ml_string(1458, "Nome utente");
                Col_Name.FieldName = "Name";
                Col_Name.Name = "grdEventsListLogin_Col_NameUser";
                Col_Name.Visible = true;
                Col_Name.VisibleIndex = 6;
                Col_Name.Width = 70;
                Col_Name.OptionsFilter.AllowFilter = false;
                Col_Name.OptionsColumn.AllowEdit = false;



                DevExpress.XtraGrid.Columns.GridColumn Col_SurnameUser = new DevExpress.XtraGrid.Columns.GridColumn();
                Col_SurnameUser.Caption = ml.ml_string(881, "Cognome Utente");
                Col_SurnameUser.FieldName = "Surname";
                Col_SurnameUser.Name = "grdEventsListLogin_Col_SurnameUser";
                Col_SurnameUser.Visible = true;
                Col_SurnameUser.VisibleIndex = 7;
                Col_SurnameUser.Width = 70;
                Col_SurnameUser.OptionsFilter.AllowFilter = false;
                Col_SurnameUser.OptionsColumn.AllowEdit = false;

                #endregion

                #region Add Columns

                // The add order sets the collection indices from 0 to 7, and the next step relies
                // on ID being at index 0.
                grdEventsListLoginGridView.Columns.Add(Col_RecordNr);
                grdEventsListLoginGridView.Columns.Add(Col_Login);
                grdEventsListLoginGridView.Columns.Add(Col_Logout);
                grdEventsListLoginGridView.Columns.Add(Col_PCName);
                grdEventsListLoginGridView.Columns.Add(Col_Level);
                grdEventsListLoginGridView.Columns.Add(Col_Username);
                grdEventsListLoginGridView.Columns.Add(Col_Name);
                grdEventsListLoginGridView.Columns.Add(Col_SurnameUser);

                #endregion


                // Non visualizza l'ID
                grdEventsListLoginGridView.Columns[0].Visible = false;


                // Crea il gestore del ordinamento della data..
                // ..per data!
                grdEventsListLoginGridView.CustomColumnSort -= grdEventsListLoginGridView_CustomColumnSort;
                grdEventsListLoginGridView.CustomColumnSort += grdEventsListLoginGridView_CustomColumnSort;
                grdEventsListLoginGridView.CustomDrawCell -= grdEventsListLoginGridView_CustomDrawCell;
                grdEventsListLoginGridView.CustomDrawCell += grdEventsListLoginGridView_CustomDrawCell;

                // Setting the source to null first forces the grid to rebind even when the same
                // list instance is passed again.
                grdGeneralGridControl.DataSource = null;
                // The list is received by ref but never reassigned; the grid binds to the caller's
                // list object itself.
                grdGeneralGridControl.DataSource = Logins;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

        }

        private void grdEventsListLoginGridView_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
        {
            // The column is found by its Name string, not by reference, because the logout column
            // is a local in the loader.
            if (e.Column.Name == "grdEventsListLogin_Col_LogOut")
            {
                // A null cell value converts to DateTime.MinValue, so a missing logout is blanked
                // in the same way.
                DateTime date = System.Convert.ToDateTime(e.CellValue);

                // DateTime.MinValue marks a logout that has no real time; for example a session
                // with no logout shows an empty cell instead of the year 0001.
                if (date == DateTime.MinValue)
                {
                    e.DisplayText = "";
                }               
            }

        }

        private void grdEventsListLoginGridView_CustomColumnSort(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnSortEventArgs e)
        {
            try
            {
                // No column check is needed here because the only custom-sort columns in the login
                // view are Login and Logout, and both are dates.
                SordDatetime(ref e);

            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }


        /// <summary>
        /// Does the same job as the login loader for the commands view; the differences are that
        /// two columns are form fields, an image list is used, and a result column shows an icon.
        /// </summary>
        private void LoadSettingsEventsListCommands(ref List<HistoryCommand> Commands)
        {
            try
            {
                #region Properties

                grdEventsListCommandsGridView.RowHeight = 30;

                // Line

                grdEventsListCommandsGridView.Appearance.VertLine.BackColor = Color.Black;
                grdEventsListCommandsGridView.Appearance.HorzLine.BackColor = Color.Black;

                // Color Selection Row

                grdEventsListCommandsGridView.Appearance.FocusedRow.BackColor = Color.White;

                // Color Selected Cell

                grdEventsListCommandsGridView.Appearance.FocusedCell.ForeColor = WCSStyle.GeneralForeColor;
                grdEventsListCommandsGridView.Appearance.FocusedCell.Font = WCSStyle.GeneralFont;

                // Color Selected Line

                grdEventsListCommandsGridView.Appearance.FocusedRow.ForeColor = WCSStyle.GeneralForeColor;
                grdEventsListCommandsGridView.Appearance.FocusedRow.Font = WCSStyle.GeneralFont;

                // Color Total Line

                grdEventsListCommandsGridView.Appearance.Row.ForeColor = WCSStyle.GeneralForeColor;
                grdEventsListCommandsGridView.Appearance.Row.Font = WCSStyle.GeneralFont;

                // Color Caption Row

                grdEventsListCommandsGridView.Appearance.HeaderPanel.ForeColor = WCSStyle.GeneralForeColor;
                grdEventsListCommandsGridView.Appearance.HeaderPanel.Font = WCSStyle.GeneralFont;

                grdEventsListCommandsGridView.Appearance.ViewCaption.ForeColor = WCSStyle.GeneralForeColor;
                grdEventsListCommandsGridView.Appearance.ViewCaption.Font = WCSStyle.GeneralFont;

                // Menu Context

                grdEventsListCommandsGridView.OptionsMenu.EnableColumnMenu = false;
                grdEventsListCommandsGridView.OptionsMenu.EnableFooterMenu = false;
                grdEventsListCommandsGridView.OptionsMenu.EnableGroupPanelMenu = false;
                grdEventsListCommandsGridView.OptionsCustomization.AllowColumnMoving = false;
                grdEventsListCommandsGridView.OptionsCustomization.AllowFilter = false;
                grdEventsListCommandsGridView.OptionsCustomization.AllowGroup = false;
                grdEventsListCommandsGridView.OptionsCustomization.AllowQuickHideColumns = false;

                // Clears any earlier sort so the list starts unsorted, as in the login view.
                grdEventsListCommandsGridView.ClearSorting();

                // Clear Navigator
                grdGeneralGridControl.EmbeddedNavigator.Name = string.Empty;

                // Takes over the shared control, so whichever list was shown before is replaced.
                grdGeneralGridControl.MainView = grdEventsListCommandsGridView;

                // Clean
                grdCustomerActiveGridView.Columns.Clear();
                grdCustomerNotActiveGridView.Columns.Clear();
                grdCustomerCheckInGridView.Columns.Clear();
                grdStaffNotActiveGridView.Columns.Clear();
                grdStaffActiveGridView.Columns.Clear();
                grdStaffWorkGridView.Columns.Clear();
                grdEventsListOpenDoorGridView.Columns.Clear();
                grdActiveAlarmMessageGridView.Columns.Clear();
                grdNotActiveAlarmMessageGridView.Columns.Clear();
                // Clears every sharing view's columns, including this one, before the fixed set is
                // added again.
                grdEventsListCommandsGridView.Columns.Clear();
                grdEventsListLoginGridView.Columns.Clear();

                // Hide Indicator
                grdEventsListCommandsGridView.OptionsView.ShowIndicator = false;

                // Non Visualizza il pannello di raggruppamento
                grdEventsListCommandsGridView.OptionsView.ShowGroupPanel = false;

                grdEventsListCommandsGridView.OptionsSelection.EnableAppearanceHideSelection = false;
                grdEventsListCommandsGridView.OptionsBehavior.KeepFocusedRowOnUpdate = false;

                grdGeneralGridControl.ViewCollection.AddRange
                (
                    new BaseView[]
                    {
                        grdEventsListCommandsGridView
                    }
                );

                grdEventsListCommandsGridView.GridControl = grdGeneralGridControl;

                grdEventsListCommandsGridView.GroupSummary.AddRange
                (
                    new DevExpress.XtraGrid.GridSummaryItem[]
                    {
                        new GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "")
                    }
                );
                grdEventsListCommandsGridView.Name = "grdEventsListCommands";
                // The view and the image combo built below both use GeneralGridImagesCollection,
                // so the result icons come from that collection.
                grdEventsListCommandsGridView.Images = GeneralGridImagesCollection;

                #endregion

                #region Create Columns

                // Col_RecordNr
                DevExpress.XtraGrid.Columns.GridColumn Col_RecordNr = new DevExpress.XtraGrid.Columns.GridColumn();
                Col_RecordNr.FieldName = "ID";
                Col_RecordNr.Name = "grdEventsListCommands_Col_Guid";
                Col_RecordNr.Visible = false;
                Col_RecordNr.VisibleIndex = 0;
                Col_RecordNr.Width = 20;
                Col_RecordNr.OptionsColumn.AllowEdit = false;
                Col_RecordNr.OptionsFilter.AllowFilter = false;

                // Col_TimeStamp
                grdEventsListCommands_Col_Timestamp.Caption = ml.ml_string(576, "Data e Ora");
                grdEventsListCommands_Col_Timestamp.FieldName = "Instant";
                // The Name differs from the field name, which does no harm here because the sort
                // handler compares references, not names.
                grdEventsListCommands_Col_Timestamp.Name = "grdEventsListCommands_Col_Commands";
                grdEventsListCommands_Col_Timestamp.Visible = true;
                grdEventsListCommands_Col_Timestamp.VisibleIndex = 1; ;
                grdEventsListCommands_Col_Timestamp.Width = 80;
                grdEventsListCommands_Col_Timestamp.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
                grdEventsListCommands_Col_Timestamp.OptionsFilter.AllowFilter = false;
                grdEventsListCommands_Col_Timestamp.OptionsColumn.AllowEdit = false;
                grdEventsListCommands_Col_Timestamp.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;

                // Col_Address
                grdEventsListCommands_Col_Address.Caption = ml.ml_string(558, "Indirizzo");
                grdEventsListCommands_Col_Address.FieldName = "Address";
                grdEventsListCommands_Col_Address.Name = "grdEventsListCommands_Col_Address";
                grdEventsListCommands_Col_Address.Visible = true;
                grdEventsListCommands_Col_Address.VisibleIndex = 2;
                grdEventsListCommands_Col_Address.Width = 80;
                grdEventsListCommands_Col_Address.OptionsFilter.AllowFilter = false;
                grdEventsListCommands_Col_Address.OptionsColumn.AllowEdit = false;
                // Address uses custom sort so the handler can order the values with the KNX group
                // address comparer.
                grdEventsListCommands_Col_Address.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;

                // Col_Value
                DevExpress.XtraGrid.Columns.GridColumn Col_Value = new DevExpress.XtraGrid.Columns.GridColumn();
                Col_Value.Caption = ml.ml_string(231, "Valore");
                Col_Value.FieldName = "Value";
                Col_Value.Name = "grdEventsListCommands_Col_Value";
                Col_Value.Visible = true;
                Col_Value.VisibleIndex = 3;
                Col_Value.Width = 50;
                Col_Value.OptionsFilter.AllowFilter = false;
                Col_Value.OptionsColumn.AllowEdit = false;

                // Col_Description
                DevExpress.XtraGrid.Columns.GridColumn Col_Description = new DevExpress.XtraGrid.Columns.GridColumn();
                Col_Description.Caption = ml.ml_string(559, "Descrizione");
                Col_Description.FieldName = "AddressDescription";
                Col_Description.Name = "grdEventsListCommands_Col_Description";
                Col_Description.Visible = true;
                Col_Description.VisibleIndex = 4;
                Col_Description.Width = 70;
                Col_Description.OptionsFilter.AllowFilter = false;
                Col_Description.OptionsColumn.AllowEdit = false;

                // Col_ScenarioName
                DevExpress.XtraGrid.Columns.GridColumn Col_ScenarioName = new DevExpress.XtraGrid.Columns.GridColumn();
                Col_ScenarioName.Caption = ml.ml_string(68, "Scenario");
                Col_ScenarioName.FieldName = "ScenarioName";
                Col_ScenarioName.Name = "grdEventsListCommands_Col_ScenarioName";
                Col_ScenarioName.Visible = true;
                Col_ScenarioName.VisibleIndex = 5;
                Col_ScenarioName.Width = 70;
                Col_ScenarioName.OptionsFilter.AllowFilter = false;
                Col_ScenarioName.OptionsColumn.AllowEdit = false;

                // Col_PCName
                DevExpress.XtraGrid.Columns.GridColumn Col_PCName = new DevExpress.XtraGrid.Columns.GridColumn();
                Col_PCName.Caption = ml.ml_string(878, "Nome PC");
                Col_PCName.FieldName = "PCName";
                Col_PCName.Name = "grdEventsListCommands_Col_PcName";
                Col_PCName.Visible = true;
                Col_PCName.VisibleIndex = 6;
                Col_PCName.Width = 70;
                Col_PCName.OptionsFilter.AllowFilter = false;
                Col_PCName.OptionsColumn.AllowEdit = false;

                // Col_Username
                DevExpress.XtraGrid.Columns.GridColumn Col_Username = new DevExpress.XtraGrid.Columns.GridColumn();
                Col_Username.Caption = ml.ml_string(879, "Username");
                Col_Username.FieldName = "UserName";
                Col_Username.Name = "grdEventsListCommands_Col_Username";
                Col_Username.Visible = true;
                Col_Username.VisibleIndex = 7;
                Col_Username.Width = 70;
                Col_Username.OptionsFilter.AllowFilter = false;
                Col_Username.OptionsColumn.AllowEdit = false;

                // Col_Result
                DevExpress.XtraGrid.Columns.GridColumn Col_Result = new DevExpress.XtraGrid.Columns.GridColumn();
                Col_Result.Caption = ml.ml_string(882, "Risultato");
                // The result value is not shown as text; the image combo attached below turns it
                // into an icon.
                Col_Result.FieldName = "OperationResultWCS";
                Col_Result.ImageAlignment = StringAlignment.Center;
                Col_Result.Name = "grdEventsListCommands_Col_Result";
                Col_Result.Visible = true;
                Col_Result.VisibleIndex = 8;
                Col_Result.Width = 40;
                Col_Result.OptionsFilter.AllowFilter = false;
                Col_Result.OptionsColumn.AllowEdit = false;

                #endregion

                #region Add Columns

                // The add order sets the indices; index 0 is hidden below and index 8 gets the
                // image editor, so reordering these lines moves both effects.
                grdEventsListCommandsGridView.Columns.Add(Col_RecordNr);
                grdEventsListCommandsGridView.Columns.Add(grdEventsListCommands_Col_Timestamp);
                grdEventsListCommandsGridView.Columns.Add(grdEventsListCommands_Col_Address);
                grdEventsListCommandsGridView.Columns.Add(Col_Value);
                grdEventsListCommandsGridView.Columns.Add(Col_Description);
                grdEventsListCommandsGridView.Columns.Add(Col_ScenarioName);
                grdEventsListCommandsGridView.Columns.Add(Col_PCName);
                grdEventsListCommandsGridView.Columns.Add(Col_Username);
                grdEventsListCommandsGridView.Columns.Add(Col_Result);

                #endregion


                // Non visualizza l'ID
                grdEventsListCommandsGridView.Columns[0].Visible = false;




                // Sets up a read-only image combo that never opens a list, so the result cell
                // shows only an icon.
                RepositoryItemImageComboBox ImageRepItem = new RepositoryItemImageComboBox();
                ImageRepItem.SmallImages = GeneralGridImagesCollection;
                ImageRepItem.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.Never;
                ImageRepItem.ReadOnly = true;
                // Hides the combo's drop-down button, so the cell shows the centred icon alone.
                ImageRepItem.Buttons[0].Visible = false;
                // The arguments are description, value and image index: a result value of 0 shows
                // image 6 ("Ok") and a value of 1 shows image 7 ("NotOk").
                ImageRepItem.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Ok", 0, 6));
                ImageRepItem.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem("NotOk", 1, 7));
                ImageRepItem.GlyphAlignment = HorzAlignment.Center;

                // Index 8 is Col_Result because of the add order above.
                this.grdEventsListCommandsGridView.Columns[8].ColumnEdit = ImageRepItem;



                // Only the sort handler is hooked here; the commands view has no custom cell
                // drawing.
                grdEventsListCommandsGridView.CustomColumnSort -= grdEventsListCommandsGridView_CustomColumnSort;
                grdEventsListCommandsGridView.CustomColumnSort += grdEventsListCommandsGridView_CustomColumnSort;


                grdGeneralGridControl.DataSource = null;
                grdGeneralGridControl.DataSource = Commands;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

        }

        private void grdEventsListCommandsGridView_CustomColumnSort(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnSortEventArgs e)
        {
            try
            {
                // The column is compared by reference to the form fields. Any other column leaves
                // e.Handled false, so the grid uses its default comparison.
                if (e.Column == grdEventsListCommands_Col_Timestamp)
                {
                    SordDatetime(ref e);
                }
                else if (e.Column == grdEventsListCommands_Col_Address)
                {
                    // A null value throws here before e.Handled is set, so the exception is logged
                    // and the grid uses its default comparison for that pair.
                    string el1 = e.Value1.ToString();
                    string el2 = e.Value2.ToString();

                    // Handled must be true, or the grid ignores e.Result and compares the values
                    // itself.
                    e.Handled = true;
                    // The comparer's return value orders the two address strings.
                    e.Result = global::BIG.Static.Gateways.KNX.GroupAddressCompare(el1, el2);
                }

            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

 

        /// <summary>
        /// Switches the main area to the access events list: it hides the other panels, shows the
        /// grid group with its caption, turns the new-card button into an export button, and runs
        /// the door-opening handler.
        /// </summary>
        private void btnListaEventi_Click(object sender, EventArgs e)
        {
            try
            {
                pnCustomerStaffDetails.Visible = false;
                // The icon is read from the Icons folder under the startup path. If the file is
                // missing, the exception goes to the catch below and the steps after this one do
                // not run.
                grpGrid.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\TP_Eventlist_Access.png"));
                grpGrid.Text = ml.ml_string(883, "Lista Eventi - Accessi");
                grpGrid.Visible = true;
                btnListaEventi.Checked = true;
                grpbtnGestioneZone.Enabled = true;
                grpGestioneZone.Visible = false;
                grpVistaDettaglioCamera.Visible = false;
                grpPlanner.Visible = false;
                btnNewCustomerWriteCard.Visible = true;
                btnNewCustomerWriteCard.Enabled = true;
                // The same button is reused with a new image and caption, so whatever it did
                // before keeps its event wiring and only its look changes here.
                btnNewCustomerWriteCard.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Export_List.png"));
                btnNewCustomerWriteCard.Text = ml.ml_string(583, "Esporta Lista");
                btnPrintList.Visible = false;
                btnBacktoStaffDetail.Visible = false;
                // Runs the door-opening handler with the same sender and args, so the door-opening
                // list is loaded before its button is marked as checked.
                btnAperturaPorta_Click(sender, e);
                btnAperturaPorta.Checked = true;
                clientPanel.Visible = true;
                pnClearLeft.Visible = false;

            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
    }
    #endregion
}
