/*
 * Sets up the room-detail form's datapoint grid and keeps the in-memory state-box lists in step
 * with edits made in it. LoadSettingsgrdDatapoint configures the view, its columns and editors,
 * subscribes the handlers and binds _stateBoxes as the data source, so it has to run before any of
 * those handlers can fire. The check-box and cell handlers find the focused row's object in its
 * list by reference and write the new value onto it. Switching a widget visible also asks
 * WCSStateBoxManager for a position, computed from all four widget lists. Every method here
 * catches its own exceptions and logs them instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using System.Windows.Forms;

using BIGServer3;
using BIG.Database.Classes;
using BIG.Database.WCS.DBClasses;
using BIG.Static.Enum;

using WCS.Globals;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.Data;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraBars.Ribbon;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.Skins;
using System.Drawing;

namespace Melveto.WCS.Package
{
    public partial class RoomDetailDatapointConfiguration : RibbonForm
    {
        /// <summary>
        /// Visibility toggle for the blind/shutter actuator grid: the same steps as
        /// grdDatapoint_ckVisible_EditValueChanging, but against _blindShutterStateBoxes and with
        /// the BlindShutterActuator widget kind, so a newly shown actuator gets a position of its
        /// own kind.
        /// </summary>
        private void grdBlindShutterActuators_ckVisible_EditValueChanging(object sender, ChangingEventArgs e)
        {
            try
            {
                // The lookup goes through the focused row's object, not through sender.
                // EditValueChanging fires before the grid commits the new value, so this handler
                // writes straight into the list item.
                int indexBlindShutterActuatorStateBox = _blindShutterStateBoxes.FindIndex(blindShutterActuatorStateBox => ReferenceEquals(blindShutterActuatorStateBox, grdBlindShutterActuatorsView.GetFocusedRow()));
                // FindIndex gives -1 when the focused row is not one of this list's objects, for
                // example when no row is focused, and then the edit changes nothing.
                if (indexBlindShutterActuatorStateBox > -1)
                {
                    // Unboxing needs a real bool; a null or non-bool NewValue throws here, the
                    // catch logs it and the item keeps its old state.
                    if ((bool)e.NewValue)
                    {
                        // The point is requested before this item's Visible is set, so the lists
                        // passed in still hold its old state; all four lists are passed, so
                        // widgets of every kind are available to the placement.
                        System.Drawing.Point blindShutterActuatorStateBoxPoint = WCSStateBoxManager.GetWCSWidgetPoint(MelvetoWCS_WidgetKind.BlindShutterActuator, _widgetContainerWidth, _stateBoxes, _thermostatStateBoxes, _daliGatewayStateBoxes, _blindShutterStateBoxes);

                        _blindShutterStateBoxes[indexBlindShutterActuatorStateBox].Visible = true;
                        // Left and Top are only rewritten when the widget is switched on, so each
                        // time it is shown again it moves to a freshly computed point.
                        _blindShutterStateBoxes[indexBlindShutterActuatorStateBox].Left = blindShutterActuatorStateBoxPoint.X;
                        _blindShutterStateBoxes[indexBlindShutterActuatorStateBox].Top = blindShutterActuatorStateBoxPoint.Y;
                    }
                    else
                    {
                        // Hiding leaves Left and Top unchanged.
                        _blindShutterStateBoxes[indexBlindShutterActuatorStateBox].Visible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed and e.Cancel is never set, so the grid still accepts
                // the check-box change even when the list item was not updated.
                Globals.BigLogger.LogException(ex, this.GetType().Name, "grdBlindShutterActuators_ckVisible_EditValueChanging", null);
            }
        }

        // Grid Datapoint
        private void LoadSettingsgrdDatapoint()
        {
            // Builds the whole datapoint grid in code. Every event is attached with +=, so each
            // extra call would attach every handler once more and each edit would then run it
            // several times.
            try
            {
                grdDatapointControl.EmbeddedNavigator.Name = string.Empty;
                grdDatapointControl.MainView = grdDatapointView;

                grdDatapointView.OptionsView.ShowIndicator = true;
                grdDatapointView.OptionsView.ShowGroupPanel = false;
                grdDatapointView.OptionsView.ColumnAutoWidth = true;
                grdDatapointView.OptionsMenu.EnableColumnMenu = false;
                grdDatapointView.OptionsMenu.EnableFooterMenu = false;
                grdDatapointView.OptionsMenu.EnableGroupPanelMenu = false;
                grdDatapointView.OptionsCustomization.AllowColumnMoving = false;
                grdDatapointView.OptionsCustomization.AllowFilter = false;
                grdDatapointView.OptionsCustomization.AllowGroup = false;
                grdDatapointView.OptionsCustomization.AllowQuickHideColumns = false;
                // Rows are 45 pixels high, and the picture editors below zoom each image to fit
                // the cell.
                grdDatapointView.RowHeight = 45;

                grdDatapointView.Appearance.VertLine.BackColor = System.Drawing.Color.Black;
                grdDatapointView.Appearance.HorzLine.BackColor = System.Drawing.Color.Black;

                // RowSelect mode selects whole rows, not single cells.
                grdDatapointView.OptionsSelection.MultiSelectMode = GridMultiSelectMode.RowSelect;

                // Appearance
                grdDatapointView.Appearance.FocusedCell.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdDatapointView.Appearance.FocusedCell.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdDatapointView.Appearance.FocusedRow.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdDatapointView.Appearance.FocusedRow.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdDatapointView.Appearance.Row.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdDatapointView.Appearance.Row.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdDatapointView.Appearance.HeaderPanel.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdDatapointView.Appearance.HeaderPanel.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdDatapointView.Appearance.ViewCaption.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdDatapointView.Appearance.ViewCaption.Font = global::WCS.Globals.WCSStyle.GeneralFont;

                // Associate GridView to GridControl
                grdDatapointControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { grdDatapointView });
                // The view is tied to the control both ways: it is in the control's ViewCollection
                // and its GridControl points back at the control.
                grdDatapointView.GridControl = grdDatapointControl;

                // Set Summaries
                // Show the total Count of the Groups in the Group Row
                grdDatapointView.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] { 
                    new DevExpress.XtraGrid.GridGroupSummaryItem((DevExpress.Data.SummaryItemType.Count), "OrderID", null, "") });

                grdDatapointView.Name = "grdDatapoint";

                // Bind Columns
                grdDatapoint_Col_Guid.FieldName = "ID";
                grdDatapoint_Col_Guid.Name = "grdDatapoint_Col_Guid";
                grdDatapoint_Col_Guid.Visible = false;
                // This hidden column carries the state box ID. CustomDrawCell reads it to find a
                // row's state box, and a value of 0 or less makes it fall back to the command
                // address.
                grdDatapoint_Col_Guid.VisibleIndex = 0;
                grdDatapoint_Col_Guid.Width = 20;

                grdDatapoint_Col_CommandAddress.Caption = MultiLang.ml.ml_string(925, "Indirizzo di Comando"); 
                grdDatapoint_Col_CommandAddress.FieldName = "Command";
                grdDatapoint_Col_CommandAddress.Name = "grdDatapoint_Col_CommandAddress";
                grdDatapoint_Col_CommandAddress.Visible = true;
                grdDatapoint_Col_CommandAddress.VisibleIndex = 1;
                // Custom sort mode makes the grid raise CustomColumnSort for this column, and the
                // state-address column below is set the same way; both are ordered by
                // grdDatapointView_CustomColumnSort, not by plain string order.
                grdDatapoint_Col_CommandAddress.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;

                grdDatapoint_Col_StateAddress.Caption = MultiLang.ml.ml_string(926, "Indirizzo di Stato");
                grdDatapoint_Col_StateAddress.FieldName = "State";
                grdDatapoint_Col_StateAddress.Name = "grdDatapoint_Col_StateAddress";
                grdDatapoint_Col_StateAddress.Visible = true;
                grdDatapoint_Col_StateAddress.VisibleIndex = 2;
                grdDatapoint_Col_StateAddress.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;

                grdDatapoint_Col_Visible.Caption = MultiLang.ml.ml_string(922, "Visibile");
                grdDatapoint_Col_Visible.FieldName = "Visible";
                grdDatapoint_Col_Visible.Name = "grdDatapoint_Col_Visible";
                grdDatapoint_Col_Visible.Visible = true;
                grdDatapoint_Col_Visible.VisibleIndex = 3;
                grdDatapoint_Col_Visible.OptionsColumn.FixedWidth = true;
                grdDatapoint_Col_Visible.Width = 60;

                grdDatapoint_Col_HeaderText.Caption = MultiLang.ml.ml_string(923, "Testo Intestazione");
                grdDatapoint_Col_HeaderText.FieldName = "HeaderText";
                grdDatapoint_Col_HeaderText.Name = "grdDatapoint_Col_HeaderText";
                grdDatapoint_Col_HeaderText.Visible = true;
                grdDatapoint_Col_HeaderText.VisibleIndex = 4;

                grdDatapoint_Col_HeaderVisible.Caption = MultiLang.ml.ml_string(924, "Intestazione Visibile"); 
                grdDatapoint_Col_HeaderVisible.FieldName = "HeaderVisible";
                grdDatapoint_Col_HeaderVisible.Name = "grdDatapoint_Col_HeaderVisible";
                grdDatapoint_Col_HeaderVisible.Visible = true;
                grdDatapoint_Col_HeaderVisible.VisibleIndex = 5;
                grdDatapoint_Col_HeaderVisible.OptionsColumn.FixedWidth = true;
                grdDatapoint_Col_HeaderVisible.Width = 130;

                grdDatapoint_Col_StateVisible.Caption = MultiLang.ml.ml_string(1224, "Stato visibile");
                grdDatapoint_Col_StateVisible.FieldName = "StateVisible";
                grdDatapoint_Col_StateVisible.Name = "grdDatapoint_Col_ShowState";
                grdDatapoint_Col_StateVisible.Visible = true;
                grdDatapoint_Col_StateVisible.VisibleIndex = 6;
                grdDatapoint_Col_StateVisible.OptionsColumn.FixedWidth = true;
                grdDatapoint_Col_StateVisible.Width = 100;

                grdDatapoint_Col_ImageOn.Caption = MultiLang.ml.ml_string(691, "Immagine On");
                grdDatapoint_Col_ImageOn.FieldName = "ImageOn";
                grdDatapoint_Col_ImageOn.Name = "grdDatapoint_Col_ImageOn";
                grdDatapoint_Col_ImageOn.Visible = true;
                grdDatapoint_Col_ImageOn.VisibleIndex = 7;
                grdDatapoint_Col_ImageOn.OptionsColumn.FixedWidth = true;
                grdDatapoint_Col_ImageOn.Width = 100;
                grdDatapoint_Col_ImageOn.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                grdDatapoint_Col_ImageOn.AppearanceCell.Options.UseTextOptions = true;

                grdDatapoint_Col_ImageOff.Caption = MultiLang.ml.ml_string(692, "Immagine Off");
                grdDatapoint_Col_ImageOff.FieldName = "ImageOff";
                grdDatapoint_Col_ImageOff.Name = "grdDatapoint_Col_ImageOff";
                grdDatapoint_Col_ImageOff.Visible = true;
                grdDatapoint_Col_ImageOff.VisibleIndex = 8;
                grdDatapoint_Col_ImageOff.OptionsColumn.FixedWidth = true;
                grdDatapoint_Col_ImageOff.Width = 100;
                grdDatapoint_Col_ImageOff.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                grdDatapoint_Col_ImageOff.AppearanceCell.Options.UseTextOptions = true;

                // No FieldName is set, so this column is unbound and has no data of its own; the
                // text it shows is produced by grdDatapointView_CustomDrawCell.
                grdDatapoint_Col_ClickActionName.Caption = MultiLang.ml.ml_string(87, "Azione al Click");
                grdDatapoint_Col_ClickActionName.Name = "grdDatapoint_Col_ClickActionName";
                grdDatapoint_Col_ClickActionName.Visible = true;
                grdDatapoint_Col_ClickActionName.VisibleIndex = 9;
                grdDatapoint_Col_ClickActionName.OptionsColumn.FixedWidth = true;
                grdDatapoint_Col_ClickActionName.Width = 130;

                // Bind Columns to Views

                grdDatapointView.Columns.Add(grdDatapoint_Col_Guid);
                grdDatapointView.Columns.Add(grdDatapoint_Col_CommandAddress);
                grdDatapointView.Columns.Add(grdDatapoint_Col_StateAddress);
                grdDatapointView.Columns.Add(grdDatapoint_Col_Visible);
                grdDatapointView.Columns.Add(grdDatapoint_Col_HeaderText);
                grdDatapointView.Columns.Add(grdDatapoint_Col_HeaderVisible);
                grdDatapointView.Columns.Add(grdDatapoint_Col_StateVisible);
                grdDatapointView.Columns.Add(grdDatapoint_Col_ImageOn);
                grdDatapointView.Columns.Add(grdDatapoint_Col_ImageOff);
                grdDatapointView.Columns.Add(grdDatapoint_Col_ClickActionName);

                // Hides column 0, the ID column, by position in the view's collection after the
                // columns are added.
                grdDatapointView.Columns[0].Visible = false;

                // Create a repository item PictureEdit to edit the ImageOn column and bind to grdDatapoint_Col_ImageOn
                RepositoryItemPictureEdit ckpctDatapoint_ImageOn = new RepositoryItemPictureEdit();
                ckpctDatapoint_ImageOn.Name = "pctImageOn";
                // A row with no image shows "-" in the cell.
                ckpctDatapoint_ImageOn.NullText = "-";
                ckpctDatapoint_ImageOn.ShowMenu = false;
                ckpctDatapoint_ImageOn.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Zoom;
                // A click on the picture cell goes to grdDatapoint_pctImageOn_Click; ShowMenu is
                // off, so the editor's built-in context menu does not open.
                ckpctDatapoint_ImageOn.Click += new EventHandler(grdDatapoint_pctImageOn_Click);
                // Editors are attached by column index, and the indexes follow the Add order
                // above: 0 ID, 1 command, 2 state, 3 Visible, 4 header text, 5 HeaderVisible, 6
                // StateVisible, 7 ImageOn, 8 ImageOff, 9 click action. Reordering the Add calls
                // would give these editors to the wrong columns.
                grdDatapointView.Columns[7].ColumnEdit = ckpctDatapoint_ImageOn;

                // Create a repository item PictureEdit to edit the ImageOff column and bind to grdDatapoint_Col_ImageOff
                RepositoryItemPictureEdit ckpctDatapoint_ImageOff = new RepositoryItemPictureEdit();
                ckpctDatapoint_ImageOff.Name = "pctImageOff";
                ckpctDatapoint_ImageOff.NullText = "-";
                ckpctDatapoint_ImageOff.ShowMenu = false;
                ckpctDatapoint_ImageOff.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Zoom;
                ckpctDatapoint_ImageOff.Click += new EventHandler(grdDatapoint_pctImageOff_Click); 
                grdDatapointView.Columns[8].ColumnEdit = ckpctDatapoint_ImageOff;

                // Create a repository item CheckedEditor to check the Visible field and bind to grdDatapoint_Col_Visible
                RepositoryItemCheckEdit ckVisible = new RepositoryItemCheckEdit();
                ckVisible.AutoHeight = false;
                ckVisible.Name = "ckVisible";
                // Each check box reports through EditValueChanging, so the list item changes as
                // soon as the box is toggled, before the grid stores the cell value.
                ckVisible.EditValueChanging += new ChangingEventHandler(grdDatapoint_ckVisible_EditValueChanging);
                grdDatapointView.Columns[3].ColumnEdit = ckVisible;

                // Create a repository item CheckedEditor to check the HeaderVisible field and bind to grdDatapoint_Col_HeaderVisible 
                RepositoryItemCheckEdit ckHeaderVisible = new RepositoryItemCheckEdit();
                ckHeaderVisible.AutoHeight = false;
                ckHeaderVisible.Name = "ckHeaderVisible";
                ckHeaderVisible.EditValueChanging += new ChangingEventHandler(grdDatapoint_ckHeaderVisible_EditValueChanging);
                grdDatapointView.Columns[5].ColumnEdit = ckHeaderVisible;

                // Create a repository item CheckedEditor to check the StateVisible field and bind to grdDatapoint_Col_StateVisible 
                RepositoryItemCheckEdit ckShowState = new RepositoryItemCheckEdit();
                ckShowState.AutoHeight = false;
                ckShowState.Name = "ckShowState";
                ckShowState.EditValueChanging += new ChangingEventHandler(grdDatapoint_ckStateVisible_EditValueChanging);
                grdDatapointView.Columns[6].ColumnEdit = ckShowState;

                grdDatapointView.ShowingEditor += new System.ComponentModel.CancelEventHandler(grdDatapointView_ShowingEditor);
                grdDatapointView.CellValueChanged += new CellValueChangedEventHandler(grdDatapointView_CellValueChanged);
                // Wires the custom sort for the two address columns and the custom drawing that
                // fills in the click-action text.
                grdDatapointView.CustomColumnSort += new CustomColumnSortEventHandler(grdDatapointView_CustomColumnSort);
                grdDatapointView.CustomDrawCell += grdDatapointView_CustomDrawCell;

                // Bind the state box list to the grid
                grdDatapointControl.DataSource = _stateBoxes;
            }
            catch (Exception ex)
            {
                // The logger is called with ?., so a missing logger makes the failure silent
                // instead of throwing inside the catch.
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Fills the unbound click-action cell with a label for the row's OnClick value; other
        /// columns are drawn as usual.
        /// </summary>
        private void grdDatapointView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            try
            {
                if (e.Column == grdDatapoint_Col_ClickActionName && _stateBoxes != null)
                {
                    int _StateBoxIndex = -1;

                    // Convert.ToInt32 turns a null cell into 0, so rows without an ID go to the
                    // command-address lookup.
                    if (Convert.ToInt32(grdDatapointView.GetRowCellValue(e.RowHandle, grdDatapoint_Col_Guid)) > 0)
                    {
                        // Row with ID 12: this finds the first state box whose ID is 12. The
                        // lambda reads the ID cell again for every item it compares.
                        _StateBoxIndex = _stateBoxes.FindIndex(stateBox => stateBox.ID == Convert.ToInt32(grdDatapointView.GetRowCellValue(e.RowHandle, grdDatapoint_Col_Guid)));
                    }
                    else
                    {
                        // Matches the first state box whose Command string equals the row's
                        // command address; a null address cell throws on ToString and the
                        // exception is logged.
                        _StateBoxIndex = _stateBoxes.FindIndex(stateBox => stateBox.Command == grdDatapointView.GetRowCellValue(e.RowHandle, grdDatapoint_Col_CommandAddress).ToString());
                    }

                    if (_StateBoxIndex > -1)
                    {
                        // Both no-action constants get the same label. Any DefaultLanguage
                        // containing "it" selects the Italian text, and every other value selects
                        // English.
                        if (_stateBoxes[_StateBoxIndex].OnClick == Globals.Method_NoActions || _stateBoxes[_StateBoxIndex].OnClick == Globals.Method_NoAction)
                        {
                            if (Globals.CurrentUserLogged.DefaultLanguage.Contains("it")) e.DisplayText = "Nessuna azione";
                            else e.DisplayText = "No actions";
                        }
                        else if (_stateBoxes[_StateBoxIndex].OnClick == Globals.Method_Popup)
                            e.DisplayText = "Popup";
                        else
                        {
                            // For any other OnClick value, the address is resolved from the box's
                            // InstanceGuid and AddressCommand through the logged-in user's tree; a
                            // null result leaves the grid's default text.
                            Address address = Globals.BIGSrv3.UserLoggedTree.Address2Address(_stateBoxes[_StateBoxIndex].InstanceGuid, _stateBoxes[_StateBoxIndex].AddressCommand);
                            if (address != null)
                            {
                                Method method = address.GetMethodByValue(_stateBoxes[_StateBoxIndex].OnClick);
                                // Fallback order: the name of the method whose value matches
                                // OnClick; if none matches, OnClick itself when it is not empty;
                                // otherwise the first method's name; and with no methods the cell
                                // keeps its default text.
                                if (method == null)
                                {
                                    if (_stateBoxes[_StateBoxIndex].OnClick != "")
                                        e.DisplayText = _stateBoxes[_StateBoxIndex].OnClick;
                                    else
                                    {
                                        if (address.MethodsCount > 0)
                                            e.DisplayText = address.Methods(0).Name.ToString();
                                    }
                                }
                                else
                                    e.DisplayText = method.Name.ToString();

                                method = null;
                            }

                            address = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Sort comparison for the two address columns; it compares only the text before the first
        /// space of each value.
        /// </summary>
        private void grdDatapointView_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            try
            {
                // Example: "1/2/3 Light" and "1/2/10 Dim" become "1/2/3" and "1/2/10", and only
                // those two strings go to GroupAddressCompare.
                string item1 = e.Value1.ToString().Split(' ')[0];
                string item2 = e.Value2.ToString().Split(' ')[0];

                // Handled is set only after both values are split, so a null value throws before
                // this line and Handled stays false; the grid then uses the comparer's result from
                // this line.
                e.Handled = true;
                e.Result = BIG.Static.Gateways.KNX.GroupAddressCompare(item1, item2);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Only the header-text column is copied back here; the check-box columns are written in
        /// their EditValueChanging handlers.
        /// </summary>
        private void grdDatapointView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            try
            {
                if (e.Column == grdDatapoint_Col_HeaderText)
                {
                    // The target is the focused row's object found by reference, not the row from
                    // e.RowHandle.
                    int indexStateBox = _stateBoxes.FindIndex(stateBox => ReferenceEquals(stateBox, grdDatapointView.GetFocusedRow()));
                    if (indexStateBox > -1)
                    {
                        // ToString on a null value throws, and the catch logs it while the old
                        // HeaderText stays.
                        _stateBoxes[indexStateBox].HeaderText = e.Value.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Copies the header-visible check box straight into the focused row's state box; no
        /// position is computed, unlike the Visible toggle.
        /// </summary>
        private void grdDatapoint_ckHeaderVisible_EditValueChanging(object sender, ChangingEventArgs e)
        {
            try
            {
                int indexStateBox = _stateBoxes.FindIndex(stateBox => ReferenceEquals(stateBox, grdDatapointView.GetFocusedRow()));
                if (indexStateBox > -1)
                {
                    // A null or non-bool NewValue fails to unbox here, so the item keeps its
                    // previous HeaderVisible value.
                    _stateBoxes[indexStateBox].HeaderVisible = (bool)e.NewValue;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Same pattern as the header toggle, but for StateVisible.
        /// </summary>
        private void grdDatapoint_ckStateVisible_EditValueChanging(object sender, ChangingEventArgs e)
        {
            try
            {
                int indexStateBox = _stateBoxes.FindIndex(stateBox => ReferenceEquals(stateBox, grdDatapointView.GetFocusedRow()));
                if (indexStateBox > -1)
                {
                    // The cast follows the same rule as above: only a real bool is written.
                    _stateBoxes[indexStateBox].StateVisible = (bool)e.NewValue;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Visibility toggle for plain datapoint state boxes; a box switched on is placed at a
        /// point for the Address widget kind.
        /// </summary>
        private void grdDatapoint_ckVisible_EditValueChanging(object sender, ChangingEventArgs e)
        {
            try
            {
                // EditValueChanging runs before the grid stores the value, so the change is
                // written straight into the list item that is the focused row's object.
                int indexStateBox = _stateBoxes.FindIndex(stateBox => ReferenceEquals(stateBox, grdDatapointView.GetFocusedRow()));
                if (indexStateBox > -1)
                {
                    if ((bool)e.NewValue)
                    {
                        // The point is taken from all four lists while this box is still in its
                        // old state, before Visible is set true below.
                        System.Drawing.Point stateBoxPoint = WCSStateBoxManager.GetWCSWidgetPoint(MelvetoWCS_WidgetKind.Address, _widgetContainerWidth, _stateBoxes, _thermostatStateBoxes, _daliGatewayStateBoxes, _blindShutterStateBoxes);

                        _stateBoxes[indexStateBox].Visible = true;
                        // Every show moves the box to the newly computed point; any earlier
                        // position is dropped.
                        _stateBoxes[indexStateBox].Left = stateBoxPoint.X;
                        _stateBoxes[indexStateBox].Top = stateBoxPoint.Y;
                    }
                    else
                    {
                        // Hiding only clears Visible, so Left and Top keep their last values until
                        // the box is shown again.
                        _stateBoxes[indexStateBox].Visible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
    }
}
