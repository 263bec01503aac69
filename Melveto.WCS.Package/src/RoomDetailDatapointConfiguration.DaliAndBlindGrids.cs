/*
 * Sets up two DevExpress grids on this form, one for DALI gateway widgets and one for
 * blind/shutter actuator widgets, and copies user edits back into the state-box lists they are
 * bound to. Each LoadSettings method styles its view, adds six columns in a fixed order, attaches
 * check-box editors by column index, hooks the view events and finally binds its list as
 * DataSource. The handlers share one pattern: find the list item that is the same object as the
 * focused row, and update it only when one is found. The Device column never opens an inline
 * editor; a selection dialog chooses the device instead. Checking a DALI gateway's Visible box
 * asks WCSStateBoxManager for a placement point and passes it all four state-box lists of the
 * form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using BIG.Database.WCS.DBClasses;
using BIG.Static.Enum;
using WCS.Globals;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraEditors.Controls;


namespace Melveto.WCS.Package
{
    public partial class RoomDetailDatapointConfiguration : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// Builds the DALI gateway grid and should run once, before the grid is used. Each call
        /// adds the view, the columns and every event handler again, so a second call would
        /// register each handler twice and fire it twice per edit. Any exception is logged and not
        /// rethrown, and the grid is left set up only as far as the failing step.
        /// </summary>
        private void LoadSettingsgrdDALIGateways()
        {
            try
            {
                this.grdDALIGatewaysControl.EmbeddedNavigator.Name = string.Empty;

                this.grdDALIGatewaysControl.MainView = this.grdDALIGatewaysView;
                // Menus, column moving, filtering, grouping and quick hiding are all turned off,
                // so the user can change cell values but not the grid's layout.
                this.grdDALIGatewaysView.OptionsView.ShowIndicator = true;
                this.grdDALIGatewaysView.OptionsView.ShowGroupPanel = false;
                this.grdDALIGatewaysView.OptionsMenu.EnableColumnMenu = false;
                this.grdDALIGatewaysView.OptionsMenu.EnableFooterMenu = false;
                this.grdDALIGatewaysView.OptionsMenu.EnableGroupPanelMenu = false;
                this.grdDALIGatewaysView.OptionsCustomization.AllowColumnMoving = false;
                this.grdDALIGatewaysView.OptionsCustomization.AllowFilter = false;
                this.grdDALIGatewaysView.OptionsCustomization.AllowGroup = false;
                this.grdDALIGatewaysView.OptionsCustomization.AllowQuickHideColumns = false;
                // Rows are a fixed 30 pixels high; the check-box editors below turn AutoHeight off
                // so they fit this height.
                this.grdDALIGatewaysView.RowHeight = 30;
                this.grdDALIGatewaysView.Appearance.VertLine.BackColor = Color.Black;
                this.grdDALIGatewaysView.Appearance.HorzLine.BackColor = Color.Black;
                this.grdDALIGatewaysView.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.RowSelect;
                // Every text part of the view takes the shared WCSStyle fore color and font, so
                // this grid matches the other styled parts of the application.
                this.grdDALIGatewaysView.Appearance.FocusedCell.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdDALIGatewaysView.Appearance.FocusedCell.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                this.grdDALIGatewaysView.Appearance.FocusedRow.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdDALIGatewaysView.Appearance.FocusedRow.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                this.grdDALIGatewaysView.Appearance.Row.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdDALIGatewaysView.Appearance.Row.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                this.grdDALIGatewaysView.Appearance.HeaderPanel.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdDALIGatewaysView.Appearance.HeaderPanel.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                this.grdDALIGatewaysView.Appearance.ViewCaption.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdDALIGatewaysView.Appearance.ViewCaption.Font = global::WCS.Globals.WCSStyle.GeneralFont;

                // The view is set as MainView, added to ViewCollection and given GridControl,
                // tying the view and the control together from both sides.
                this.grdDALIGatewaysControl.ViewCollection.AddRange(new BaseView[] { this.grdDALIGatewaysView });
                this.grdDALIGatewaysView.GridControl = this.grdDALIGatewaysControl;
                this.grdDALIGatewaysView.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
                    new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "")});
                this.grdDALIGatewaysView.Name = "grdDALIGateways";

                //
                // grdDALIGateways_Col_Guid
                //
                this.grdDALIGateways_Col_Guid.FieldName = "ID";
                // FieldName binds each column to a state-box property by its string name, so it
                // has to match the property name exactly for the column to show and save values.
                this.grdDALIGateways_Col_Guid.Name = "grdDALIGateways_Col_Guid";
                this.grdDALIGateways_Col_Guid.Visible = false;
                this.grdDALIGateways_Col_Guid.VisibleIndex = 0;
                this.grdDALIGateways_Col_Guid.Width = 20;
                //
                // grdDALIGateways_Col_Device
                //
                this.grdDALIGateways_Col_Device.Caption = MultiLang.ml.ml_string(875, "Dispositivo");
                // The visible Device column shows DeviceAddressAndName text; the device key itself
                // lives in IDDevice, which stays hidden.
                this.grdDALIGateways_Col_Device.FieldName = "DeviceAddressAndName";
                this.grdDALIGateways_Col_Device.Name = "grdDALIGateways_Col_Device";
                this.grdDALIGateways_Col_Device.Visible = true;
                this.grdDALIGateways_Col_Device.VisibleIndex = 1;
                this.grdDALIGateways_Col_Device.Width = 50;
                //
                // grdDALIGateways_Col_DeviceID
                //
                this.grdDALIGateways_Col_DeviceID.FieldName = "IDDevice";
                // IDDevice is hidden; the device picker sets it directly on the state box, while
                // the Device column only gets the description text.
                this.grdDALIGateways_Col_DeviceID.Name = "grdDALIGateways_Col_DeviceID";
                this.grdDALIGateways_Col_DeviceID.Visible = false;
                this.grdDALIGateways_Col_DeviceID.VisibleIndex = 5;
                this.grdDALIGateways_Col_DeviceID.Width = 20;
                // 
                // grdDALIGateways_Col_Visible
                // 
                this.grdDALIGateways_Col_Visible.Caption = MultiLang.ml.ml_string(922, "Visibile");
                // Visible gets a check-box editor later, attached by collection index 2, whose
                // handler also moves the widget.
                this.grdDALIGateways_Col_Visible.FieldName = "Visible";
                this.grdDALIGateways_Col_Visible.Name = "grdDALIGateways_Col_Visible";
                this.grdDALIGateways_Col_Visible.Visible = true;
                this.grdDALIGateways_Col_Visible.VisibleIndex = 2;
                this.grdDALIGateways_Col_Visible.Width = 50;
                // 
                // grdDALIGateways_Col_HeaderText
                // 
                this.grdDALIGateways_Col_HeaderText.Caption = MultiLang.ml.ml_string(923, "Testo Intestazione");
                // HeaderText is the only plain text column the user edits; its changes reach the
                // state box through CellValueChanged.
                this.grdDALIGateways_Col_HeaderText.FieldName = "HeaderText";
                this.grdDALIGateways_Col_HeaderText.Name = "grdDALIGateways_Col_HeaderText";
                this.grdDALIGateways_Col_HeaderText.Visible = true;
                this.grdDALIGateways_Col_HeaderText.VisibleIndex = 3;
                this.grdDALIGateways_Col_HeaderText.Width = 60;
                // 
                // grdDALIGateways_Col_HeaderVisible
                // 
                this.grdDALIGateways_Col_HeaderVisible.Caption = MultiLang.ml.ml_string(924, "Intestazione Visibile");
                // HeaderVisible gets a check-box editor later, attached by collection index 4.
                this.grdDALIGateways_Col_HeaderVisible.FieldName = "HeaderVisible";
                this.grdDALIGateways_Col_HeaderVisible.Name = "grdDALIGateways_Col_HeaderVisible";
                this.grdDALIGateways_Col_HeaderVisible.Visible = true;
                this.grdDALIGateways_Col_HeaderVisible.VisibleIndex = 4;
                this.grdDALIGateways_Col_HeaderVisible.Width = 35;

                // The order of these Add calls fixes the collection indices used below: 0 ID, 1
                // Device, 2 Visible, 3 HeaderText, 4 HeaderVisible, 5 IDDevice. VisibleIndex does
                // not change these, so IDDevice is index 5 because it is added last. Reordering
                // the calls would put the check boxes on the wrong columns.
                this.grdDALIGatewaysView.Columns.Add(this.grdDALIGateways_Col_Guid);
                this.grdDALIGatewaysView.Columns.Add(this.grdDALIGateways_Col_Device);
                this.grdDALIGatewaysView.Columns.Add(this.grdDALIGateways_Col_Visible);
                this.grdDALIGatewaysView.Columns.Add(this.grdDALIGateways_Col_HeaderText);
                this.grdDALIGatewaysView.Columns.Add(this.grdDALIGateways_Col_HeaderVisible);
                this.grdDALIGatewaysView.Columns.Add(this.grdDALIGateways_Col_DeviceID);

                // By collection index these are ID and IDDevice, the two columns whose data is
                // kept out of view.
                this.grdDALIGatewaysView.Columns[0].Visible = false;
                this.grdDALIGatewaysView.Columns[5].Visible = false;

                // Each check-box column gets its own repository item so that each can raise a
                // different EditValueChanging handler: one for Visible at index 2, one for
                // HeaderVisible at index 4.
                DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit grdDALIGateways_CkVisible = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
                grdDALIGateways_CkVisible.AutoHeight = false;
                grdDALIGateways_CkVisible.Name = "grdDALIGateways_ckVisible";
                grdDALIGateways_CkVisible.EditValueChanging += new ChangingEventHandler(this.grdDALIGateways_ckVisible_EditValueChanging);
                this.grdDALIGatewaysView.Columns[2].ColumnEdit = (DevExpress.XtraEditors.Repository.RepositoryItem)grdDALIGateways_CkVisible;

                DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit grdDALIGateways_CkHeaderVisible = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
                grdDALIGateways_CkHeaderVisible.AutoHeight = false;
                grdDALIGateways_CkHeaderVisible.Name = "grdDALIGateways_ckHeaderVisible";
                grdDALIGateways_CkHeaderVisible.EditValueChanging += new ChangingEventHandler(this.grdDALIGateways_ckHeaderVisible_EditValueChanging);
                this.grdDALIGatewaysView.Columns[4].ColumnEdit = (DevExpress.XtraEditors.Repository.RepositoryItem)grdDALIGateways_CkHeaderVisible;

                // CellValueChanged is used only for HeaderText and ShowingEditor only for Device;
                // the two check-box columns are handled by their own EditValueChanging events.
                this.grdDALIGatewaysView.CellValueChanged += new CellValueChangedEventHandler(this.grdDALIGatewaysView_CellValueChanged);
                this.grdDALIGatewaysView.ShowingEditor += this.grdDALIGatewaysView_ShowingEditor;

                // The grid shows and edits the very objects held in _daliGatewayStateBoxes, which
                // is what lets every handler find the edited row by reference equality.
                this.grdDALIGatewaysControl.DataSource = _daliGatewayStateBoxes;

            }
            catch (Exception ex)
            {
                // Errors are logged with the class and method name and swallowed, so the form
                // keeps loading even if this grid is incomplete.
                Globals.BigLogger.LogException(ex, GetType().Name, "LoadSettingsgrdDALIGateways");
            }
        }
        /// <summary>
        /// Replaces inline editing of the Device column with a device picker limited to the DALI
        /// gateway family; other columns open their normal editor. On confirmation the chosen
        /// device's ID goes into the state box and its Description into the cell; on cancel nothing
        /// changes.
        /// </summary>
        private void grdDALIGatewaysView_ShowingEditor(Object sender, CancelEventArgs e)
        {
            try
            {
                if (this.grdDALIGatewaysView.FocusedColumn == this.grdDALIGateways_Col_Device)
                {
                    // Cancelling stops the grid's own text editor from opening, so the device can
                    // only be changed through the dialog.
                    e.Cancel = true;

                    DeviceSelection deviceSelection = new DeviceSelection(DeviceFamily.DALIGateway);
                    // ShowDialog blocks until the dialog closes, so Confirmation and
                    // Globals.SelectedDevice are read only after the user has finished choosing.
                    deviceSelection.ShowDialog();

                    if (deviceSelection.Confirmation)
                    {
                        // The row is matched to its backing state box through the focused row's
                        // object, not by row handle, so the lookup still finds the right item if
                        // the grid is sorted. Without a focused data row, index stays -1.
                        int index = this._daliGatewayStateBoxes.FindIndex(daliGatewayStateBox => ReferenceEquals(daliGatewayStateBox, this.grdDALIGatewaysView.GetFocusedRow()));
                        // Only the ID is written directly to the state box; the display text is
                        // set through the grid on the next line.
                        if (index > -1) { this._daliGatewayStateBoxes[index].IDDevice = Globals.SelectedDevice.ID; }

                        // Writing through the grid sets DeviceAddressAndName on the bound row and
                        // raises CellValueChanged, which ignores every column except HeaderText,
                        // so this write triggers nothing more.
                        this.grdDALIGatewaysView.SetFocusedRowCellValue(this.grdDALIGateways_Col_Device, Globals.SelectedDevice.Description);
                    }

                    // A form shown with ShowDialog is not disposed when it closes, so Dispose is
                    // called here; it runs whether the user confirmed or cancelled.
                    deviceSelection.Close();
                    deviceSelection.Dispose();
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.LogException(ex, this.GetType().Name, "grdDALIGatewaysView_ShowingEditor");
            }
        }
        /// <summary>
        /// Copies a HeaderText edit into the focused row's state box and ignores changes in any
        /// other column. For example, typing "Kitchen" gives e.Value "Kitchen", and that string is
        /// stored. A null value makes ToString throw; the catch logs the exception and HeaderText
        /// keeps its old value.
        /// </summary>
        private void grdDALIGatewaysView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            try
            {
                if (e.Column == this.grdDALIGateways_Col_HeaderText)
                {
                    // The changed row is taken to be the focused row; e.RowHandle is not used for
                    // the lookup.
                    int index = this._daliGatewayStateBoxes.FindIndex(daliGatewayStateBox => ReferenceEquals(daliGatewayStateBox, this.grdDALIGatewaysView.GetFocusedRow()));
                    if (index > -1) { this._daliGatewayStateBoxes[index].HeaderText = e.Value.ToString(); }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.LogException(ex, GetType().Name, "grdDALIGatewaysView_CellValueChanged");
            }
        }
        /// <summary>
        /// Runs while the Header Visible check box is changing and writes e.NewValue straight into
        /// HeaderVisible, so the state box is updated at that point. The cast expects a bool; any
        /// other value throws, is logged, and leaves HeaderVisible unchanged.
        /// </summary>
        private void grdDALIGateways_ckHeaderVisible_EditValueChanging(object sender, ChangingEventArgs e)
        {
            try
            {
                int index = this._daliGatewayStateBoxes.FindIndex(daliGatewayStateBox => ReferenceEquals(daliGatewayStateBox, this.grdDALIGatewaysView.GetFocusedRow()));
                if (index > -1) { this._daliGatewayStateBoxes[index].HeaderVisible = (bool)e.NewValue; }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.LogException(ex, GetType().Name, "grdDALIGateways_ckHeaderVisible_EditValueChanging");
            }
        }
        /// <summary>
        /// Shows or hides a DALI gateway widget. Checking the box makes the widget visible and
        /// moves it to a point computed by WCSStateBoxManager. Unchecking only clears Visible and
        /// leaves Left and Top as they were, so each new check computes a new position.
        /// </summary>
        private void grdDALIGateways_ckVisible_EditValueChanging(object sender, ChangingEventArgs e)
        {
            try
            {
                // As in the other handlers, the focused row's object is looked up in the list. The
                // check box being edited belongs to the focused row, so that is the row changed.
                int index = this._daliGatewayStateBoxes.FindIndex(
                        daliGatewayStateBox => ReferenceEquals(daliGatewayStateBox, this.grdDALIGatewaysView.GetFocusedRow()));
                if (index > -1)
                {
                    // The same cast rule holds here: a non-bool NewValue throws and is logged, and
                    // Visible, Left and Top stay as they were.
                    if ((bool)e.NewValue)
                    {
                        // The point is computed before this box is marked visible. It is given the
                        // DALIGateway widget kind, the container width and all four state-box
                        // lists, so the placement is computed with the widgets of every kind on
                        // the form. Its X and Y become Left and Top.
                        Point newPoint = WCSStateBoxManager.GetWCSWidgetPoint(MelvetoWCS_WidgetKind.DALIGateway, this._widgetContainerWidth, this._stateBoxes, this._thermostatStateBoxes, this._daliGatewayStateBoxes, this._blindShutterStateBoxes);
                        this._daliGatewayStateBoxes[index].Visible = true;
                        this._daliGatewayStateBoxes[index].Left = newPoint.X;
                        this._daliGatewayStateBoxes[index].Top = newPoint.Y;
                    }
                    else
                    {
                        // Hiding does not reset the stored position; it only clears Visible.
                        this._daliGatewayStateBoxes[index].Visible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.LogException(ex, GetType().Name, "grdDALIGateways_ckVisible_EditValueChanging");
            }
        }
        /// <summary>
        /// Same setup as the DALI gateway grid, applied to the blind/shutter actuator grid and
        /// bound to _blindShutterStateBoxes. The column order and indices match (Visible at 2,
        /// HeaderVisible at 4, IDDevice at 5), so keeping both methods in step keeps the two grids
        /// alike. Like the gateway method, it should run once.
        /// </summary>
        private void LoadSettingsgrdBlindShutterActuators()
        {
            try
            {
                this.grdBlindShutterActuatorsControl.EmbeddedNavigator.Name = string.Empty;

                this.grdBlindShutterActuatorsControl.MainView = this.grdBlindShutterActuatorsView;
                this.grdBlindShutterActuatorsView.OptionsView.ShowIndicator = true;
                this.grdBlindShutterActuatorsView.OptionsView.ShowGroupPanel = false;
                this.grdBlindShutterActuatorsView.OptionsMenu.EnableColumnMenu = false;
                this.grdBlindShutterActuatorsView.OptionsMenu.EnableFooterMenu = false;
                this.grdBlindShutterActuatorsView.OptionsMenu.EnableGroupPanelMenu = false;
                this.grdBlindShutterActuatorsView.OptionsCustomization.AllowColumnMoving = false;
                this.grdBlindShutterActuatorsView.OptionsCustomization.AllowFilter = false;
                this.grdBlindShutterActuatorsView.OptionsCustomization.AllowGroup = false;
                this.grdBlindShutterActuatorsView.OptionsCustomization.AllowQuickHideColumns = false;
                // Same fixed 30-pixel row height as the gateway grid; the check boxes turn
                // AutoHeight off to fit it.
                this.grdBlindShutterActuatorsView.RowHeight = 30;
                this.grdBlindShutterActuatorsView.Appearance.VertLine.BackColor = Color.Black;
                this.grdBlindShutterActuatorsView.Appearance.HorzLine.BackColor = Color.Black;
                this.grdBlindShutterActuatorsView.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.RowSelect;
                this.grdBlindShutterActuatorsView.Appearance.FocusedCell.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdBlindShutterActuatorsView.Appearance.FocusedCell.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                this.grdBlindShutterActuatorsView.Appearance.FocusedRow.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdBlindShutterActuatorsView.Appearance.FocusedRow.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                this.grdBlindShutterActuatorsView.Appearance.Row.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdBlindShutterActuatorsView.Appearance.Row.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                this.grdBlindShutterActuatorsView.Appearance.HeaderPanel.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdBlindShutterActuatorsView.Appearance.HeaderPanel.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                this.grdBlindShutterActuatorsView.Appearance.ViewCaption.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdBlindShutterActuatorsView.Appearance.ViewCaption.Font = global::WCS.Globals.WCSStyle.GeneralFont;

                this.grdBlindShutterActuatorsControl.ViewCollection.AddRange(new BaseView[] { this.grdBlindShutterActuatorsView });
                this.grdBlindShutterActuatorsView.GridControl = this.grdBlindShutterActuatorsControl;
                this.grdBlindShutterActuatorsView.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
                    new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "")});
                this.grdBlindShutterActuatorsView.Name = "grdBlindShutterActuators";

                //
                // grdBlindShutterActuators_Col_Guid
                //
                this.grdBlindShutterActuators_Col_Guid.FieldName = "ID";
                this.grdBlindShutterActuators_Col_Guid.Name = "grdBlindShutterActuators_Col_Guid";
                this.grdBlindShutterActuators_Col_Guid.Visible = false;
                this.grdBlindShutterActuators_Col_Guid.VisibleIndex = 0;
                this.grdBlindShutterActuators_Col_Guid.Width = 20;
                //
                // grdBlindShutterActuators_Col_Device
                //
                this.grdBlindShutterActuators_Col_Device.Caption = MultiLang.ml.ml_string(875, "Dispositivo");
                // As in the gateway grid, the visible text comes from DeviceAddressAndName, while
                // the key stays in the hidden IDDevice column.
                this.grdBlindShutterActuators_Col_Device.FieldName = "DeviceAddressAndName";
                this.grdBlindShutterActuators_Col_Device.Name = "grdBlindShutterActuators_Col_Device";
                this.grdBlindShutterActuators_Col_Device.Visible = true;
                this.grdBlindShutterActuators_Col_Device.VisibleIndex = 1;
                this.grdBlindShutterActuators_Col_Device.Width = 50;
                //
                // grdBlindShutterActuators_Col_DeviceID
                //
                this.grdBlindShutterActuators_Col_DeviceID.FieldName = "IDDevice";
                this.grdBlindShutterActuators_Col_DeviceID.Name = "grdBlindShutterActuators_Col_DeviceID";
                this.grdBlindShutterActuators_Col_DeviceID.Visible = false;
                this.grdBlindShutterActuators_Col_DeviceID.VisibleIndex = 5;
                this.grdBlindShutterActuators_Col_DeviceID.Width = 20;
                // 
                // grdBlindShutterActuators_Col_Visible
                // 
                this.grdBlindShutterActuators_Col_Visible.Caption = MultiLang.ml.ml_string(922, "Visibile");
                this.grdBlindShutterActuators_Col_Visible.FieldName = "Visible";
                this.grdBlindShutterActuators_Col_Visible.Name = "grdBlindShutterActuators_Col_Visible";
                this.grdBlindShutterActuators_Col_Visible.Visible = true;
                this.grdBlindShutterActuators_Col_Visible.VisibleIndex = 2;
                this.grdBlindShutterActuators_Col_Visible.Width = 50;
                // 
                // grdBlindShutterActuators_Col_HeaderText
                // 
                this.grdBlindShutterActuators_Col_HeaderText.Caption = MultiLang.ml.ml_string(923, "Testo Intestazione");
                this.grdBlindShutterActuators_Col_HeaderText.FieldName = "HeaderText";
                this.grdBlindShutterActuators_Col_HeaderText.Name = "grdBlindShutterActuators_Col_HeaderText";
                this.grdBlindShutterActuators_Col_HeaderText.Visible = true;
                this.grdBlindShutterActuators_Col_HeaderText.VisibleIndex = 3;
                this.grdBlindShutterActuators_Col_HeaderText.Width = 60;
                // 
                // grdBlindShutterActuators_Col_HeaderVisible
                // 
                this.grdBlindShutterActuators_Col_HeaderVisible.Caption = MultiLang.ml.ml_string(924, "Intestazione Visibile");
                this.grdBlindShutterActuators_Col_HeaderVisible.FieldName = "HeaderVisible";
                this.grdBlindShutterActuators_Col_HeaderVisible.Name = "grdBlindShutterActuators_Col_HeaderVisible";
                this.grdBlindShutterActuators_Col_HeaderVisible.Visible = true;
                this.grdBlindShutterActuators_Col_HeaderVisible.VisibleIndex = 4;
                this.grdBlindShutterActuators_Col_HeaderVisible.Width = 35;

                // The Add order sets the collection indices: 0 ID, 1 Device, 2 Visible, 3
                // HeaderText, 4 HeaderVisible, 5 IDDevice. The check-box lines below depend on
                // this order.
                this.grdBlindShutterActuatorsView.Columns.Add(this.grdBlindShutterActuators_Col_Guid);
                this.grdBlindShutterActuatorsView.Columns.Add(this.grdBlindShutterActuators_Col_Device);
                this.grdBlindShutterActuatorsView.Columns.Add(this.grdBlindShutterActuators_Col_Visible);
                this.grdBlindShutterActuatorsView.Columns.Add(this.grdBlindShutterActuators_Col_HeaderText);
                this.grdBlindShutterActuatorsView.Columns.Add(this.grdBlindShutterActuators_Col_HeaderVisible);
                this.grdBlindShutterActuatorsView.Columns.Add(this.grdBlindShutterActuators_Col_DeviceID);

                this.grdBlindShutterActuatorsView.Columns[0].Visible = false;
                this.grdBlindShutterActuatorsView.Columns[5].Visible = false;

                // Index 2, the Visible column, gets its own check box and handler; index 4,
                // HeaderVisible, gets a separate one below.
                DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit grdBlindShutterActuators_CkVisible = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
                grdBlindShutterActuators_CkVisible.AutoHeight = false;
                grdBlindShutterActuators_CkVisible.Name = "grdBlindShutterActuators_ckVisible";
                grdBlindShutterActuators_CkVisible.EditValueChanging += new ChangingEventHandler(this.grdBlindShutterActuators_ckVisible_EditValueChanging);
                this.grdBlindShutterActuatorsView.Columns[2].ColumnEdit = (DevExpress.XtraEditors.Repository.RepositoryItem)grdBlindShutterActuators_CkVisible;

                DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit grdBlindShutterActuators_CkHeaderVisible = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
                grdBlindShutterActuators_CkHeaderVisible.AutoHeight = false;
                grdBlindShutterActuators_CkHeaderVisible.Name = "grdBlindShutterActuators_ckHeaderVisible";
                grdBlindShutterActuators_CkHeaderVisible.EditValueChanging += new ChangingEventHandler(this.grdBlindShutterActuators_ckHeaderVisible_EditValueChanging);
                this.grdBlindShutterActuatorsView.Columns[4].ColumnEdit = (DevExpress.XtraEditors.Repository.RepositoryItem)grdBlindShutterActuators_CkHeaderVisible;

                // As in the gateway grid, CellValueChanged handles HeaderText only and
                // ShowingEditor handles the Device column.
                this.grdBlindShutterActuatorsView.CellValueChanged += new CellValueChangedEventHandler(this.grdBlindShutterActuatorsView_CellValueChanged);
                this.grdBlindShutterActuatorsView.ShowingEditor += this.grdBlindShutterActuatorsView_ShowingEditor;

                // The grid edits the objects in _blindShutterStateBoxes directly, so the handlers
                // can match the focused row by reference.
                this.grdBlindShutterActuatorsControl.DataSource = _blindShutterStateBoxes;

            }
            catch (Exception ex)
            {
                Globals.BigLogger.LogException(ex, GetType().Name, "LoadSettingsgrdBlindShutterActuators");
            }
        }
        /// <summary>
        /// Device picker for the actuator grid, limited to DeviceFamily.BlindShutterActuator;
        /// otherwise it works like the DALI gateway version: it cancels the inline editor, opens a
        /// modal dialog and applies the choice only on confirmation.
        /// </summary>
        private void grdBlindShutterActuatorsView_ShowingEditor(Object sender, CancelEventArgs e)
        {
            try
            {
                if (this.grdBlindShutterActuatorsView.FocusedColumn == this.grdBlindShutterActuators_Col_Device)
                {
                    e.Cancel = true;

                    DeviceSelection deviceSelection = new DeviceSelection(DeviceFamily.BlindShutterActuator);
                    deviceSelection.ShowDialog();

                    if (deviceSelection.Confirmation)
                    {
                        // Lookup is by the focused row's object; if nothing matches, only the visible
                        // text is set below, and the backing IDDevice stays unchanged.
                        int index = this._blindShutterStateBoxes.FindIndex(blindShutterActuatorStateBox => ReferenceEquals(blindShutterActuatorStateBox, this.grdBlindShutterActuatorsView.GetFocusedRow()));
                        if (index > -1) { this._blindShutterStateBoxes[index].IDDevice = Globals.SelectedDevice.ID; }

                        // Sets DeviceAddressAndName on the bound row and raises CellValueChanged,
                        // which the actuator handler ignores because the column is not HeaderText.
                        this.grdBlindShutterActuatorsView.SetFocusedRowCellValue(this.grdBlindShutterActuators_Col_Device, Globals.SelectedDevice.Description);
                    }

                    // The modal dialog is disposed here on both the confirm and cancel paths,
                    // since closing it does not dispose it.
                    deviceSelection.Close();
                    deviceSelection.Dispose();
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.LogException(ex, this.GetType().Name, "grdBlindShutterActuatorsView_ShowingEditor");
            }
        }
        /// <summary>
        /// Copies a HeaderText edit into the focused actuator's state box. A null value makes
        /// ToString throw; the exception is logged and the old text stays.
        /// </summary>
        private void grdBlindShutterActuatorsView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            try
            {
                if (e.Column == this.grdBlindShutterActuators_Col_HeaderText)
                {
                    int index = this._blindShutterStateBoxes.FindIndex(blindShutterActuatorStateBox => ReferenceEquals(blindShutterActuatorStateBox, this.grdBlindShutterActuatorsView.GetFocusedRow()));
                    if (index > -1) { this._blindShutterStateBoxes[index].HeaderText = e.Value.ToString(); }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.LogException(ex, GetType().Name, "grdBlindShutterActuatorsView_CellValueChanged");
            }
        }
        /// <summary>
        /// Writes the check box's new value into the actuator's HeaderVisible as the check box
        /// changes. A non-bool value throws, is logged, and leaves HeaderVisible as it was.
        /// </summary>
        private void grdBlindShutterActuators_ckHeaderVisible_EditValueChanging(object sender, ChangingEventArgs e)
        {
            try
            {
                int index = this._blindShutterStateBoxes.FindIndex(blindShutterActuatorStateBox => ReferenceEquals(blindShutterActuatorStateBox, this.grdBlindShutterActuatorsView.GetFocusedRow()));
                if (index > -1) { this._blindShutterStateBoxes[index].HeaderVisible = (bool)e.NewValue; }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.LogException(ex, GetType().Name, "grdBlindShutterActuators_ckHeaderVisible_EditValueChanging");
            }
        }
    }
}
