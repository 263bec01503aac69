/*
 * Sets up and handles the room-detail grid that lists thermostat widgets bound to
 * _thermostatStateBoxes. LoadSettingsgrdThermostats must run first: it builds the columns,
 * attaches check-box and combo editors to them by column index, wires the event handlers and binds
 * the list as data source. Most handlers find the focused row's object in _thermostatStateBoxes by
 * reference and change it in memory. The on/off mode combos instead load the thermostat by its ID
 * and save it at once under the logged-in user. Device cells open a selection dialog in place of
 * an inline editor, and the Visible check box places a newly shown widget through
 * WCSStateBoxManager.
 */
using BIG.Database;
using BIG.Database.WCS;
using BIG.Static.Enum;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using MultiLang;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WCS.Globals;
using BIG.Database.WCS.DBClasses;

namespace Melveto.WCS.Package
{
	public partial class RoomDetailDatapointConfiguration : DevExpress.XtraBars.Ribbon.RibbonForm
	{
		/// <summary>
		/// Sets view options, styles, columns and their editors, attaches the handlers and binds
		/// _thermostatStateBoxes as the last step. Any exception stops the remaining steps and is
		/// only logged, so a failure midway leaves the grid partly configured and possibly unbound.
		/// </summary>
		private void LoadSettingsgrdThermostats()
		{
			try
			{
				grdThermostatsControl.EmbeddedNavigator.Name = string.Empty;
				this.grdThermostatsControl.MainView = this.grdThermostatsView;
				this.grdThermostatsView.OptionsView.ShowIndicator = true;
				//
				// Inner options
				//
				this.grdThermostatsView.OptionsView.ShowGroupPanel = false;
				// Column, footer and group-panel menus are disabled, along with column moving,
				// filtering, grouping and quick hiding, so users cannot change the column layout
				// defined below.
				this.grdThermostatsView.OptionsMenu.EnableColumnMenu = false;
				this.grdThermostatsView.OptionsMenu.EnableFooterMenu = false;
				this.grdThermostatsView.OptionsMenu.EnableGroupPanelMenu = false;

				this.grdThermostatsView.OptionsCustomization.AllowColumnMoving = false;
				this.grdThermostatsView.OptionsCustomization.AllowFilter = false;
				this.grdThermostatsView.OptionsCustomization.AllowGroup = false;
				this.grdThermostatsView.OptionsCustomization.AllowQuickHideColumns = false;
				this.grdThermostatsView.RowHeight = 30;

				#region Inner Style
				grdThermostatsView.Appearance.VertLine.BackColor = System.Drawing.Color.Black;
				grdThermostatsView.Appearance.HorzLine.BackColor = System.Drawing.Color.Black;
				this.grdThermostatsView.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.RowSelect;

				grdThermostatsView.Appearance.FocusedCell.ForeColor = WCSStyle.GeneralForeColor;
				grdThermostatsView.Appearance.FocusedCell.Font = WCSStyle.GeneralFont;

				grdThermostatsView.Appearance.FocusedRow.ForeColor = WCSStyle.GeneralForeColor;
				grdThermostatsView.Appearance.FocusedRow.Font = WCSStyle.GeneralFont;

				grdThermostatsView.Appearance.Row.ForeColor = WCSStyle.GeneralForeColor;
				grdThermostatsView.Appearance.Row.Font = WCSStyle.GeneralFont;

				grdThermostatsView.Appearance.HeaderPanel.ForeColor = WCSStyle.GeneralForeColor;
				grdThermostatsView.Appearance.HeaderPanel.Font = WCSStyle.GeneralFont;

				grdThermostatsView.Appearance.ViewCaption.ForeColor = WCSStyle.GeneralForeColor;
				grdThermostatsView.Appearance.ViewCaption.Font = WCSStyle.GeneralFont;
				#endregion

				this.grdThermostatsControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
				this.grdThermostatsView
				});

				this.grdThermostatsView.GridControl = this.grdThermostatsControl;
				this.grdThermostatsView.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
				new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "")});

				this.grdThermostatsView.Name = "grdThermostats";


				// 
				// grdThermostats_Col_Guid
				// 
				this.grdThermostats_Col_Guid.FieldName = "ID";
				// This column holds the record ID that the on/off combo handlers read from the
				// focused row to reload the thermostat. It stays hidden.
				this.grdThermostats_Col_Guid.Name = "grdThermostats_Col_Guid";
				this.grdThermostats_Col_Guid.Visible = false;
				this.grdThermostats_Col_Guid.VisibleIndex = 0;
				this.grdThermostats_Col_Guid.Width = 20;
				// 
				// grdThermostats_Col_Device
				// 
				this.grdThermostats_Col_Device.Caption = ml.ml_string(875, "Dispositivo");
				// The cell shows DeviceAddressAndName, but grdThermostatsView_ShowingEditor
				// intercepts any edit of it and opens a device dialog instead.
				this.grdThermostats_Col_Device.FieldName = "DeviceAddressAndName";
				this.grdThermostats_Col_Device.Name = "grdThermostats_Col_Device";
				this.grdThermostats_Col_Device.Visible = true;
				this.grdThermostats_Col_Device.VisibleIndex = 1;
				this.grdThermostats_Col_Device.Width = 50;

				// 
				// grdThermostats_Col_DeviceID
				// 
				this.grdThermostats_Col_DeviceID.FieldName = "IDDevice";
				// This column stays hidden. The device dialog writes IDDevice straight into the
				// list object, not through this cell.
				this.grdThermostats_Col_DeviceID.Name = "grdThermostats_Col_DeviceID";
				this.grdThermostats_Col_DeviceID.Visible = false;
				this.grdThermostats_Col_DeviceID.VisibleIndex = 5;
				this.grdThermostats_Col_DeviceID.Width = 20;
				// 
				// grdThermostats_Col_Visible
				// 
				this.grdThermostats_Col_Visible.Caption = ml.ml_string(922, "Visibile");
				this.grdThermostats_Col_Visible.FieldName = "Visible";
				this.grdThermostats_Col_Visible.Name = "grdThermostats_Col_Visible";
				this.grdThermostats_Col_Visible.Visible = true;
				this.grdThermostats_Col_Visible.VisibleIndex = 2;
				this.grdThermostats_Col_Visible.Width = 50;
				// 
				// grdThermostats_Col_HeaderText
				// 
				this.grdThermostats_Col_HeaderText.Caption = ml.ml_string(923, "Testo Intestazione");
				this.grdThermostats_Col_HeaderText.FieldName = "HeaderText";
				this.grdThermostats_Col_HeaderText.Name = "grdThermostats_Col_HeaderText";
				this.grdThermostats_Col_HeaderText.Visible = true;
				this.grdThermostats_Col_HeaderText.VisibleIndex = 3;
				this.grdThermostats_Col_HeaderText.Width = 60;
				// 
				// grdThermostats_Col_HeaderVisible
				// 
				this.grdThermostats_Col_HeaderVisible.Caption = ml.ml_string(924, "Intestazione Visibile");
				this.grdThermostats_Col_HeaderVisible.FieldName = "HeaderVisible";
				this.grdThermostats_Col_HeaderVisible.Name = "grdThermostats_Col_HeaderVisible";
				this.grdThermostats_Col_HeaderVisible.Visible = true;
				this.grdThermostats_Col_HeaderVisible.VisibleIndex = 4;
				this.grdThermostats_Col_HeaderVisible.Width = 35;

				// 
				// grdThermostats_Col_Semplified
				// 
				this.grdThermostats_Col_Semplified.Caption = ml.ml_string(10381, "Widget semplificato");
				// While this flag is true on a row, grdThermostatsView_ShowingEditor blocks
				// editing of that row's header-visible cell.
				this.grdThermostats_Col_Semplified.FieldName = "Semplified";
				this.grdThermostats_Col_Semplified.Name = "grdThermostats_Col_Semplified";
				this.grdThermostats_Col_Semplified.Visible = true;
				this.grdThermostats_Col_Semplified.VisibleIndex = 6;
				this.grdThermostats_Col_Semplified.Width = 35;

				// 
				// grdThermostats_Col_OnCommand
				// 
				this.grdThermostats_Col_OnCommand.Caption = ml.ml_string(10382, "Modalità stato on");
				// The column displays OnCommandText, while the combo attached below saves a
				// numeric OnCommand; the mapping is in
				// grdThermostat_cmbOnCommand_EditValueChanged.
				this.grdThermostats_Col_OnCommand.FieldName = "OnCommandText";
				this.grdThermostats_Col_OnCommand.Name = "grdThermostats_Col_OnCommand";
				this.grdThermostats_Col_OnCommand.Visible = true;
				this.grdThermostats_Col_OnCommand.VisibleIndex = 7;
				this.grdThermostats_Col_OnCommand.Width = 35;

				// Item order is the value encoding: index 0..2 becomes OnCommand 1..3, so Comfort
				// = 1, Standby = 2, Economy = 3. Reordering or inserting items changes what is
				// saved.
				DevExpress.XtraEditors.Repository.RepositoryItemComboBox grdThermostat_cmbOnCommand = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
				grdThermostat_cmbOnCommand.Items.Clear();
				grdThermostat_cmbOnCommand.Items.Add(new ComboBoxItem("Comfort"));
				grdThermostat_cmbOnCommand.Items.Add(new ComboBoxItem("Standby"));
				grdThermostat_cmbOnCommand.Items.Add(new ComboBoxItem("Economy"));
				// 
				// grdThermostats_Col_OffCommand
				// 
				this.grdThermostats_Col_OffCommand.Caption = ml.ml_string(10383, "Modalità stato off");
				this.grdThermostats_Col_OffCommand.FieldName = "OffCommandText";
				this.grdThermostats_Col_OffCommand.Name = "grdThermostats_Col_OffCommand";
				this.grdThermostats_Col_OffCommand.Visible = true;
				this.grdThermostats_Col_OffCommand.VisibleIndex = 8;
				this.grdThermostats_Col_OffCommand.Width = 35;

				// This list is offset by one more: index 0..2 becomes OffCommand 2..4. Standby = 2
				// and Economy = 3 therefore match the on-list codes, and Off/Protection = 4.
				DevExpress.XtraEditors.Repository.RepositoryItemComboBox grdThermostat_cmbOffCommand = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
				grdThermostat_cmbOffCommand.Items.Clear();
				grdThermostat_cmbOffCommand.Items.Add(new ComboBoxItem("Standby"));
				grdThermostat_cmbOffCommand.Items.Add(new ComboBoxItem("Economy"));
				grdThermostat_cmbOffCommand.Items.Add(new ComboBoxItem("Off/Protection"));

				// This order fixes the Columns[] indexes used below: 0 Guid, 1 Device, 2 Visible,
				// 3 HeaderText, 4 HeaderVisible, 5 DeviceID, 6 Semplified, 7 OnCommand, 8
				// OffCommand. Changing the order attaches editors to the wrong columns.
				this.grdThermostatsView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
				this.grdThermostats_Col_Guid,
				this.grdThermostats_Col_Device,
				this.grdThermostats_Col_Visible,
				this.grdThermostats_Col_HeaderText,
				this.grdThermostats_Col_HeaderVisible,
				this.grdThermostats_Col_DeviceID,
				this.grdThermostats_Col_Semplified,
				this.grdThermostats_Col_OnCommand,
				this.grdThermostats_Col_OffCommand});

				// Indexes 0 and 5 are the two ID columns, Guid and DeviceID.
				this.grdThermostatsView.Columns[0].Visible = false;
				this.grdThermostatsView.Columns[5].Visible = false;

				// The check boxes react in EditValueChanging, so the list object is updated as the
				// box is toggled, before the grid commits the cell value.
				DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit grdThermostats_ckVisible = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
				grdThermostats_ckVisible.AutoHeight = false;
				grdThermostats_ckVisible.Name = "grdThermostats_ckVisible";
				grdThermostats_ckVisible.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.grdThermostats_ckVisible_EditValueChanging);
				this.grdThermostatsView.Columns[2].ColumnEdit = grdThermostats_ckVisible;
				DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit grdThermostats_ckHeaderVisible = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
				grdThermostats_ckHeaderVisible.AutoHeight = false;
				grdThermostats_ckHeaderVisible.Name = "grdThermostats_ckHeaderVisible";
				grdThermostats_ckHeaderVisible.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.grdThermostats_ckHeaderVisible_EditValueChanging);
				this.grdThermostatsView.Columns[4].ColumnEdit = grdThermostats_ckHeaderVisible;

				DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit grdThermostats_ckSemplified = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
				grdThermostats_ckSemplified.AutoHeight = false;
				grdThermostats_ckSemplified.Name = "grdThermostats_ckSemplified";
				grdThermostats_ckSemplified.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.grdThermostats_ckSemplified_EditValueChanging);
				this.grdThermostatsView.Columns[6].ColumnEdit = grdThermostats_ckSemplified;

				// HideTextEditor allows only picking from the list, with no typed text, so the
				// handler's SelectedIndex maps onto the items added above.
				grdThermostat_cmbOnCommand.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
				grdThermostat_cmbOnCommand.EditValueChanged += new EventHandler(this.grdThermostat_cmbOnCommand_EditValueChanged);
				this.grdThermostatsView.Columns[7].ColumnEdit = grdThermostat_cmbOnCommand;
				grdThermostat_cmbOnCommand.Appearance.Font = new System.Drawing.Font("Calibri", 10);
				grdThermostat_cmbOnCommand.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
				grdThermostat_cmbOnCommand.AppearanceDropDown.Font = new System.Drawing.Font("Calibri", 10);
				grdThermostat_cmbOnCommand.AppearanceDropDown.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
				grdThermostat_cmbOnCommand.AppearanceFocused.Font = new System.Drawing.Font("Calibri", 10);
				grdThermostat_cmbOnCommand.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);

				grdThermostat_cmbOffCommand.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
				grdThermostat_cmbOffCommand.EditValueChanged += new EventHandler(this.grdThermostat_cmbOffCommand_EditValueChanged);
				this.grdThermostatsView.Columns[8].ColumnEdit = grdThermostat_cmbOffCommand;
				grdThermostat_cmbOffCommand.Appearance.Font = new System.Drawing.Font("Calibri", 10);
				grdThermostat_cmbOffCommand.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
				grdThermostat_cmbOffCommand.AppearanceDropDown.Font = new System.Drawing.Font("Calibri", 10);
				grdThermostat_cmbOffCommand.AppearanceDropDown.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
				grdThermostat_cmbOffCommand.AppearanceFocused.Font = new System.Drawing.Font("Calibri", 10);
				grdThermostat_cmbOffCommand.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);

				// CellValueChanged only syncs HeaderText. ShowingEditor intercepts the Device and
				// HeaderVisible columns before an editor opens.
				this.grdThermostatsView.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.grdThermostatsView_CellValueChanged);
				this.grdThermostatsView.ShowingEditor += new CancelEventHandler(this.grdThermostatsView_ShowingEditor);
				// Binding the list itself makes each grid row the same object as its list item,
				// which the ReferenceEquals lookups in the handlers rely on.
				this.grdThermostatsControl.DataSource = this._thermostatStateBoxes;
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);
			}
		}
		/// <summary>
		/// Reloads the thermostat by the focused row's ID instead of using the bound row object. It
		/// sets OnCommand from the picked index (index 1, Standby, gives 2) and saves at once under
		/// the current user's name. If the lookup returns false, nothing is saved.
		/// </summary>
		private void grdThermostat_cmbOnCommand_EditValueChanged(object sender, EventArgs e)
		{
			try
			{
				if (Globals.BigQuery.WCSGetThermostatStateBoxByID(Convert.ToInt32(grdThermostatsView.GetFocusedRowCellValue(grdThermostats_Col_Guid)), out WCSThermostatStateBox thermostat))
				{
					int itx = ((ComboBoxEdit)sender).SelectedIndex;
					thermostat.OnCommand = (itx + 1);
					thermostat.SaveChanges(Globals.CurrentUserLogged.Username);
				}

			}
			catch (System.Exception ex)
			{
				Globals.BigLogger.LogException(ex, GetType().Name, "grdThermostat_cmbOnCommand_EditValueChanged", null);
			}
			// Runs whether or not the lookup or save succeeded, so every pick ends the cell edit
			// immediately.
			grdThermostatsView.CloseEditor();
		}
		/// <summary>
		/// Follows the same flow as the on-mode handler but with an offset of 2: picking
		/// Off/Protection (index 2) stores OffCommand 4.
		/// </summary>
		private void grdThermostat_cmbOffCommand_EditValueChanged(object sender, EventArgs e)
		{
			try
			{
				if (Globals.BigQuery.WCSGetThermostatStateBoxByID(Convert.ToInt32(grdThermostatsView.GetFocusedRowCellValue(grdThermostats_Col_Guid)), out WCSThermostatStateBox thermostat))
				{
					int itx = ((ComboBoxEdit)sender).SelectedIndex;
					thermostat.OffCommand = (itx + 2);
					thermostat.SaveChanges(Globals.CurrentUserLogged.Username);
				}

			}
			catch (System.Exception ex)
			{
				Globals.BigLogger.LogException(ex, GetType().Name, "grdThermostat_cmbOffCommand_EditValueChanged", null);
			}
			grdThermostatsView.CloseEditor();
		}
		/// <summary>
		/// Decides, per focused column, whether the inline editor may open.
		/// </summary>
		private void grdThermostatsView_ShowingEditor(System.Object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				if (grdThermostatsView.FocusedColumn == grdThermostats_Col_Device)
				{
					// Cancelling stops the text cell from being edited directly. The device is
					// picked instead from a dialog limited to the thermostat family.
					e.Cancel = true;
					DeviceSelection deviceSelection = new DeviceSelection(DeviceFamily.Thermostat);
					deviceSelection.ShowDialog();

					// Only a confirmed dialog changes the row. The chosen device is read from the
					// shared Globals.SelectedDevice rather than from the dialog object.
					if (deviceSelection.Confirmation == true)
					{
						int index = _thermostatStateBoxes.FindIndex(thermostatStateBox => ReferenceEquals(thermostatStateBox, grdThermostatsView.GetFocusedRow()));
						if (index > -1)
						{
							_thermostatStateBoxes[index].IDDevice = Globals.SelectedDevice.ID;
						}

						// Writes the description into the DeviceAddressAndName cell so the grid
						// shows the new device. The device ID went into the list object just
						// above.
						grdThermostatsView.SetFocusedRowCellValue(grdThermostats_Col_Device, Globals.SelectedDevice.Description);
					}
					// Close and Dispose run whether or not the user confirmed.
					deviceSelection.Close();
					deviceSelection.Dispose();
				}
				else if (grdThermostatsView.FocusedColumn == grdThermostats_Col_HeaderVisible)
				{
					// Header visibility is locked while the row is simplified: a Semplified value
					// of true cancels the editor. A null cell converts to false, which allows
					// editing.
					e.Cancel = Convert.ToBoolean(grdThermostatsView.GetRowCellValue(grdThermostatsView.FocusedRowHandle, grdThermostats_Col_Semplified));
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger.LogException(ex, GetType().Name, "grdThermostatsView_ShowingEditor", null);
			}
		}

		/// <summary>
		/// Copies edited header text back to the bound list item. The other editable columns are
		/// handled by their own editors' events.
		/// </summary>
		private void grdThermostatsView_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
		{
			try
			{
				if (e.Column == grdThermostats_Col_HeaderText)
				{
					// Rows are matched by object instead of row handle, so the match still holds if
					// the grid order differs from the list order. A row with no match is ignored.
					int index = _thermostatStateBoxes.FindIndex(thermostatStateBox => ReferenceEquals(thermostatStateBox, grdThermostatsView.GetFocusedRow()));
					if (index > -1)
					{
						_thermostatStateBoxes[index].HeaderText = e.Value.ToString();
					}
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger.LogException(ex, GetType().Name, "grdThermostatsView_CellValueChanged", null);
			}
		}

		private void grdThermostats_ckHeaderVisible_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
		{
			try
			{

				int index = _thermostatStateBoxes.FindIndex(thermostatStateBox => ReferenceEquals(thermostatStateBox, grdThermostatsView.GetFocusedRow()));
				if (index > -1)
				{
					// Uses NewValue from the changing event, so the object already holds the new
					// state before the grid commits the cell.
					_thermostatStateBoxes[index].HeaderVisible = Convert.ToBoolean(e.NewValue);
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger.LogException(ex, GetType().Name, "grdThermostats_ckHeaderVisible_EditValueChanging", null);
			}
		}

		private void grdThermostats_ckSemplified_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
		{
			try
			{

				int index = _thermostatStateBoxes.FindIndex(thermostatStateBox => ReferenceEquals(thermostatStateBox, grdThermostatsView.GetFocusedRow()));
				if (index > -1)
				{
					// Simplified widgets are resized to 380 by 420 and normal ones to 150 by 75.
					// Width and Height are set through the WCSRootStateBox cast.
					_thermostatStateBoxes[index].Semplified = Convert.ToBoolean(e.NewValue);
					((WCSRootStateBox)_thermostatStateBoxes[index]).Width = _thermostatStateBoxes[index].Semplified ? 380 : 150;
					((WCSRootStateBox)_thermostatStateBoxes[index]).Height = _thermostatStateBoxes[index].Semplified ? 420 : 75;
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger.LogException(ex, GetType().Name, "grdThermostats_ckSemplified_EditValueChanging", null);
			}
		}


		/// <summary>
		/// Any toggle on a matched row sets ThermostatChanged, whether the widget is being shown or
		/// hidden.
		/// </summary>
		private void grdThermostats_ckVisible_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
		{
			try
			{
				int index = _thermostatStateBoxes.FindIndex(thermostatStateBox => ReferenceEquals(thermostatStateBox, grdThermostatsView.GetFocusedRow()));
				if (index > -1)
				{
					ThermostatChanged = true;
					// When the widget is shown, WCSStateBoxManager computes its position from the
					// container width and all four widget lists. The position is computed before
					// this item is marked visible.
					if (Convert.ToBoolean(e.NewValue))
					{
						Point point = WCSStateBoxManager.GetWCSWidgetPoint(MelvetoWCS_WidgetKind.Thermostat, _widgetContainerWidth, _stateBoxes, _thermostatStateBoxes,
							_daliGatewayStateBoxes, _blindShutterStateBoxes);
						_thermostatStateBoxes[index].Visible = true;
						_thermostatStateBoxes[index].Left = point.X;
						_thermostatStateBoxes[index].Top = point.Y;
					}
					else
					{
						// Hiding keeps Left and Top unchanged; only a later show recomputes the
						// position.
						_thermostatStateBoxes[index].Visible = false;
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
