/*
 * Sets up and drives the grid of non-active customers. The grid has hidden ID, name and date
 * columns and a "remove" checkbox column whose header also serves as a select-all toggle, and a
 * click on any other cell opens that customer's detail panel. LoadSettingsgrdCustomerNotActiveList
 * builds the view and wires three view events, and the MouseDown, header-drawing and checkbox
 * handlers share state. That state is listNotActiveCustomer, whose items carry ToDelete flags, the
 * selectedAllNotActiveCustomers flag and btnDeleteSelectedArchivedRows. lueSurname_ProcessNewValue
 * handles a surname typed into the lookup, saving either the loaded customer or a newly created
 * one.
 */
using BIG.Database.Classes;
using BIG.Static.Enum;
using DevExpress.Data;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Alerter;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList.Nodes;
using Greatis.FormDesigner;
using MLRuntime;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Melveto.Classes;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using WCS;
using WCS.Globals;

namespace Melveto.WCS.Package
{
	public partial class MainForm : RibbonForm
	{

		/// <summary>
		/// Rebuilds the non-active customer view from scratch, so it can be called again without
		/// stacking columns or event handlers. Any exception is logged and swallowed, which leaves
		/// the view only partly configured.
		/// </summary>
		private void LoadSettingsgrdCustomerNotActiveList()
		{
			try
			{
				// Seven columns are created fresh on each call. Only the ID column is a form
				// field, because the handlers below read the customer ID through it.
				GridColumn gridColumn = new GridColumn();
				GridColumn gridColumn2 = new GridColumn();
				GridColumn gridColumn3 = new GridColumn();
				GridColumn gridColumn4 = new GridColumn();
				GridColumn gridColumn5 = new GridColumn();
				GridColumn gridColumn6 = new GridColumn();
				GridColumn gridColumn7 = new GridColumn();
				this.grdCustomerNotActiveGridView.RowHeight = 30;
				this.grdCustomerNotActiveGridView.Appearance.VertLine.BackColor = Color.Black;
				this.grdCustomerNotActiveGridView.Appearance.HorzLine.BackColor = Color.Black;
				this.grdCustomerNotActiveGridView.OptionsMenu.EnableColumnMenu = false;
				this.grdCustomerNotActiveGridView.OptionsMenu.EnableFooterMenu = false;
				this.grdCustomerNotActiveGridView.OptionsMenu.EnableGroupPanelMenu = false;
				this.grdCustomerNotActiveGridView.OptionsCustomization.AllowColumnMoving = false;
				this.grdCustomerNotActiveGridView.OptionsCustomization.AllowFilter = false;
				this.grdCustomerNotActiveGridView.OptionsCustomization.AllowGroup = false;
				this.grdCustomerNotActiveGridView.OptionsCustomization.AllowQuickHideColumns = false;
				Control embeddedNavigator = this.grdGeneralGridControl.EmbeddedNavigator;
				embeddedNavigator.Name = string.Empty;
				// Makes this view the one the shared grid control shows before the columns of the
				// control's other views are cleared.
				this.grdGeneralGridControl.MainView = this.grdCustomerNotActiveGridView;
				// Clears the columns of eleven views, this one included, so those other views are
				// left without columns after this call.
				this.grdCustomerActiveGridView.Columns.Clear();
				this.grdCustomerNotActiveGridView.Columns.Clear();
				this.grdCustomerCheckInGridView.Columns.Clear();
				this.grdStaffNotActiveGridView.Columns.Clear();
				this.grdStaffActiveGridView.Columns.Clear();
				this.grdStaffWorkGridView.Columns.Clear();
				this.grdEventsListOpenDoorGridView.Columns.Clear();
				this.grdActiveAlarmMessageGridView.Columns.Clear();
				this.grdNotActiveAlarmMessageGridView.Columns.Clear();
				this.grdEventsListCommandsGridView.Columns.Clear();
				this.grdEventsListLoginGridView.Columns.Clear();
				this.grdCustomerNotActiveGridView.ClearSorting();
				this.grdCustomerNotActiveGridView.OptionsView.ShowIndicator = false;
				this.grdCustomerNotActiveGridView.OptionsView.ShowGroupPanel = false;
				this.grdCustomerNotActiveGridView.OptionsSelection.EnableAppearanceHideSelection = false;
				this.grdCustomerNotActiveGridView.OptionsBehavior.KeepFocusedRowOnUpdate = false;
				this.grdGeneralGridControl.ViewCollection.AddRange(new BaseView[]
				{
					this.grdCustomerNotActiveGridView
				});
				this.grdCustomerNotActiveGridView.Appearance.FocusedRow.BackColor = Color.White;
				this.grdCustomerNotActiveGridView.Appearance.FocusedCell.BackColor = Color.White;
				this.grdCustomerNotActiveGridView.Appearance.FocusedRow.ForeColor = Color.Black;
				this.grdCustomerNotActiveGridView.Appearance.FocusedCell.ForeColor = Color.Black;
				this.grdCustomerNotActiveGridView.GridControl = this.grdGeneralGridControl;
				this.grdCustomerNotActiveGridView.GroupSummary.AddRange(new GridSummaryItem[]
				{
					new GridGroupSummaryItem(SummaryItemType.Count, "OrderID", null, "")
				});
				this.grdCustomerNotActiveGridView.Name = "grdCustomerNotActiveList";
				// The hidden ID column holds IDCustomer. The handlers match rows to
				// listNotActiveCustomer and load customers by this value.
				this.grdCustomerNotActiveList_Col_Guid.FieldName = "IDCustomer";
				this.grdCustomerNotActiveList_Col_Guid.Name = "grdCustomerNotActiveList_Col_Guid";
				this.grdCustomerNotActiveList_Col_Guid.Visible = false;
				this.grdCustomerNotActiveList_Col_Guid.VisibleIndex = 0;
				this.grdCustomerNotActiveList_Col_Guid.Width = 20;
				this.grdCustomerNotActiveList_Col_Guid.OptionsColumn.AllowEdit = false;
				this.grdCustomerNotActiveList_Col_Guid.OptionsFilter.AllowFilter = false;
				gridColumn.Caption = MultiLang.ml.ml_string(810, "Sig./Sig.ra");
				gridColumn.FieldName = "Title";
				gridColumn.Name = "grdCustomerNotActiveList_Col_SigSigra";
				gridColumn.Visible = true;
				gridColumn.VisibleIndex = 1;
				gridColumn.Width = 20;
				gridColumn.OptionsColumn.AllowEdit = false;
				gridColumn.OptionsFilter.AllowFilter = false;
				gridColumn2.Caption = MultiLang.ml.ml_string(56, "Nome");
				gridColumn2.FieldName = "Name";
				gridColumn2.Name = "grdCustomerNotActiveList_Col_Name";
				gridColumn2.Visible = true;
				gridColumn2.VisibleIndex = 2;
				gridColumn2.Width = 40;
				gridColumn2.OptionsColumn.AllowEdit = false;
				gridColumn2.OptionsFilter.AllowFilter = false;
				gridColumn3.Caption = MultiLang.ml.ml_string(341, "Cognome");
				gridColumn3.FieldName = "Surname";
				gridColumn3.Name = "grdCustomerNotActiveList_Col_Surame";
				gridColumn3.Visible = true;
				gridColumn3.VisibleIndex = 3;
				gridColumn3.Width = 40;
				gridColumn3.OptionsColumn.AllowEdit = false;
				gridColumn3.OptionsFilter.AllowFilter = false;
				// Hotel licences label the date columns as arrival and departure, and every other
				// licence type labels them as start and end.
				if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
				{
					gridColumn4.Caption = MultiLang.ml.ml_string(480, "Arrivo");
				}
				else
				{
					gridColumn4.Caption = MultiLang.ml.ml_string(309, "Inizio");
				}
				gridColumn4.FieldName = "ArrivalDate";
				gridColumn4.Name = "grdCustomerNotActiveList_Col_ArrivalDate";
				gridColumn4.Visible = true;
				gridColumn4.VisibleIndex = 4;
				gridColumn4.Width = 40;
				gridColumn4.OptionsColumn.AllowEdit = false;
				gridColumn4.OptionsFilter.AllowFilter = false;
				// Custom sort mode routes ordering of this column through
				// grdCustomerNotActiveListView_CustomColumnSort.
				gridColumn4.SortMode = ColumnSortMode.Custom;
				if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
				{
					gridColumn5.Caption = MultiLang.ml.ml_string(479, "Partenza");
				}
				else
				{
					gridColumn5.Caption = MultiLang.ml.ml_string(310, "Fine");
				}
				gridColumn5.FieldName = "DepartureDate";
				gridColumn5.Name = "grdCustomerNotActiveList_Col_DepartureDate";
				gridColumn5.Visible = true;
				gridColumn5.VisibleIndex = 5;
				gridColumn5.Width = 40;
				gridColumn5.OptionsColumn.AllowEdit = false;
				gridColumn5.OptionsFilter.AllowFilter = false;
				gridColumn5.SortMode = ColumnSortMode.Custom;
				// The last-room column gets its caption and field only when the licence type is
				// known. It is still added to the view at index 6 in every case.
				if (Globals.KeyLicence_Type != Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown)
				{
					gridColumn6.Caption = MultiLang.ml.ml_string(824, "Ultima");
					gridColumn6.FieldName = "LastRoom";
					gridColumn6.Name = "grdCustomerNotActiveList_Col_LastRoom";
					gridColumn6.Visible = true;
					gridColumn6.VisibleIndex = 6;
					gridColumn6.Width = 20;
					gridColumn6.OptionsColumn.AllowEdit = false;
					gridColumn6.OptionsFilter.AllowFilter = false;
				}
				// Unbound, editable boolean column that marks rows for removal. Sorting is off,
				// and the header is painted as the select-all checkbox.
				gridColumn7.Caption = MultiLang.ml.ml_string(1308, "Rimuovi");
				gridColumn7.FieldName = "ToDelete";
				gridColumn7.Name = "grdCustomerNotActiveList_Col_Delete";
				gridColumn7.Visible = true;
				gridColumn7.VisibleIndex = 7;
				gridColumn7.Width = 120;
				gridColumn7.UnboundType = UnboundColumnType.Boolean;
				gridColumn7.OptionsColumn.AllowEdit = true;
				gridColumn7.OptionsColumn.AllowSort = DefaultBoolean.False;
				gridColumn7.OptionsColumn.FixedWidth = true;
				// The order of these additions fixes the indexes used below: Columns[0] is the ID
				// column and Columns[7] is the remove column.
				this.grdCustomerNotActiveGridView.Columns.Add(this.grdCustomerNotActiveList_Col_Guid);
				this.grdCustomerNotActiveGridView.Columns.Add(gridColumn);
				this.grdCustomerNotActiveGridView.Columns.Add(gridColumn2);
				this.grdCustomerNotActiveGridView.Columns.Add(gridColumn3);
				this.grdCustomerNotActiveGridView.Columns.Add(gridColumn4);
				this.grdCustomerNotActiveGridView.Columns.Add(gridColumn5);
				this.grdCustomerNotActiveGridView.Columns.Add(gridColumn6);
				this.grdCustomerNotActiveGridView.Columns.Add(gridColumn7);
				// Check editor for the remove cells. Its EditValueChanging handler copies each
				// toggle into listNotActiveCustomer before the grid commits it.
				RepositoryItemCheckEdit repositoryItemCheckEdit = new RepositoryItemCheckEdit();
				repositoryItemCheckEdit.AutoHeight = false;
				repositoryItemCheckEdit.Name = "ckDeleteArchivedCustomer";
				repositoryItemCheckEdit.CheckStyle = (CheckStyles)(-2);
				repositoryItemCheckEdit.ReadOnly = false;
				repositoryItemCheckEdit.ValueChecked = true;
				repositoryItemCheckEdit.ValueUnchecked = false;
				repositoryItemCheckEdit.NullStyle = StyleIndeterminate.Unchecked;
				repositoryItemCheckEdit.EditValueChanging += new ChangingEventHandler(this.ckDeleteArchivedCustomer_EditValueChanging);
				this.grdCustomerNotActiveGridView.Columns[7].ColumnEdit = repositoryItemCheckEdit;
				this.grdCustomerNotActiveGridView.Columns[0].Visible = false;
				// This repository item is only painted into the remove column's header; it is
				// never bound to data. The select-all state starts unchecked on every rebuild.
				this.chkSelectAllNotActiveCustomers.ValueChecked = true;
				this.chkSelectAllNotActiveCustomers.ValueUnchecked = false;
				this.chkSelectAllNotActiveCustomers.ReadOnly = false;
				this.chkSelectAllNotActiveCustomers.NullStyle = StyleIndeterminate.Unchecked;
				this.selectedAllNotActiveCustomers = false;
				this.grdCustomerNotActiveGridView.GridControl.RepositoryItems.Add(this.chkSelectAllNotActiveCustomers);
				this.grdCustomerNotActiveGridView.Appearance.FocusedCell.ForeColor = WCSStyle.GeneralForeColor;
				this.grdCustomerNotActiveGridView.Appearance.FocusedCell.Font = WCSStyle.GeneralFont;
				this.grdCustomerNotActiveGridView.Appearance.FocusedRow.ForeColor = WCSStyle.GeneralForeColor;
				this.grdCustomerNotActiveGridView.Appearance.FocusedRow.Font = WCSStyle.GeneralFont;
				this.grdCustomerNotActiveGridView.Appearance.Row.ForeColor = WCSStyle.GeneralForeColor;
				this.grdCustomerNotActiveGridView.Appearance.Row.Font = WCSStyle.GeneralFont;
				this.grdCustomerNotActiveGridView.Appearance.HeaderPanel.ForeColor = WCSStyle.GeneralForeColor;
				this.grdCustomerNotActiveGridView.Appearance.HeaderPanel.Font = WCSStyle.GeneralFont;
				this.grdCustomerNotActiveGridView.Appearance.ViewCaption.ForeColor = WCSStyle.GeneralForeColor;
				this.grdCustomerNotActiveGridView.Appearance.ViewCaption.Font = WCSStyle.GeneralFont;
				// Removing each handler before adding it keeps repeated rebuilds from firing a
				// handler twice. It also reattaches MouseDown after a row click has detached it.
				this.grdCustomerNotActiveGridView.MouseDown -= new MouseEventHandler(this.grdCustomerNotActiveGridView_MouseDown);
				this.grdCustomerNotActiveGridView.MouseDown += new MouseEventHandler(this.grdCustomerNotActiveGridView_MouseDown);
				this.grdCustomerNotActiveGridView.CustomDrawColumnHeader -= new ColumnHeaderCustomDrawEventHandler(this.grdCustomerNotActiveGridView_CustomDrawColumnHeader);
				this.grdCustomerNotActiveGridView.CustomDrawColumnHeader += new ColumnHeaderCustomDrawEventHandler(this.grdCustomerNotActiveGridView_CustomDrawColumnHeader);
				this.grdCustomerNotActiveGridView.CustomColumnSort -= new CustomColumnSortEventHandler(this.grdCustomerNotActiveListView_CustomColumnSort);
				this.grdCustomerNotActiveGridView.CustomColumnSort += new CustomColumnSortEventHandler(this.grdCustomerNotActiveListView_CustomColumnSort);
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex, null);
			}
		}


		/// <summary>
		/// Syncs the toggled row's ToDelete flag into listNotActiveCustomer, then derives the
		/// header checkbox and delete button state from all flags. Example with three rows: all
		/// true gives select-all checked and the button enabled; mixed gives select-all unchecked
		/// and the button enabled; all false gives select-all unchecked and the button disabled.
		/// </summary>
		private void ckDeleteArchivedCustomer_EditValueChanging(object sender, ChangingEventArgs e)
		{
			try
			{
				// The row is found through the focused row's ID cell, not through sender. If the
				// ID matches no list item, FindIndex returns -1 and nothing changes.
				int num = this.listNotActiveCustomer.FindIndex((NotActiveCustomer cust) => cust.IDCustomer == Convert.ToInt32(this.grdCustomerNotActiveGridView.GetFocusedRowCellValue(this.grdCustomerNotActiveList_Col_Guid)));
				bool flag = num > -1;
				if (flag)
				{
					this.listNotActiveCustomer[num].ToDelete = (bool)e.NewValue;
					// The first item's flag is the reference value, and the loop looks for any
					// item that differs from it. A single-item list skips the loop and counts as
					// uniform.
					bool toDelete = this.listNotActiveCustomer[0].ToDelete;
					bool flag2 = true;
					bool flag3 = this.listNotActiveCustomer.Count > 1;
					if (flag3)
					{
						int i = 0;
						while (i < this.listNotActiveCustomer.Count)
						{
							bool flag4 = this.listNotActiveCustomer[i].ToDelete != toDelete;
							if (flag4)
							{
								flag2 = false;
								break;
							}
							i++;
						}
					}
					bool flag5 = flag2;
					if (flag5)
					{
						// Uniform flags set the select-all state to match them. The delete button
						// is enabled only when that shared value is true.
						this.selectedAllNotActiveCustomers = toDelete;
						bool flag6 = !toDelete;
						if (flag6)
						{
							this.btnDeleteSelectedArchivedRows.Enabled = false;
						}
						else
						{
							this.btnDeleteSelectedArchivedRows.Enabled = true;
						}
					}
					else
					{
						// Mixed flags mean at least one row is marked, so deleting is allowed
						// while select-all shows unchecked.
						this.selectedAllNotActiveCustomers = false;
						this.btnDeleteSelectedArchivedRows.Enabled = true;
					}
					// Forces the header to repaint so the drawn checkbox reflects the new
					// select-all state.
					this.grdCustomerNotActiveGridView.InvalidateColumnHeader(this.grdCustomerNotActiveGridView.Columns["grdCustomerNotActiveList_Col_Delete"]);
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex, null);
			}
		}

		/// <summary>
		/// Paints the remove column's header as a checkbox in place of its caption. Other columns
		/// keep default drawing.
		/// </summary>
		private void grdCustomerNotActiveGridView_CustomDrawColumnHeader(object sender, ColumnHeaderCustomDrawEventArgs e)
		{
			bool flag = null != e.Column && e.Column.Name == "grdCustomerNotActiveList_Col_Delete";
			if (flag)
			{
				// Clearing the inner elements drops the caption and glyphs, so the painter draws
				// only the header background before the checkbox goes on top.
				e.Info.InnerElements.Clear();
				e.Painter.DrawObject(e.Info);
				this.DrawCheckBox(this.chkSelectAllNotActiveCustomers, e.Graphics, e.Bounds, this.selectedAllNotActiveCustomers);
				// Setting Handled stops the grid from painting the default header over the custom
				// one.
				e.Handled = true;
			}
		}

		/// <summary>
		/// Custom sorting is delegated to SordDatetime for every column except the remove column.
		/// Errors are logged, and the grid then keeps its default comparison for that pair.
		/// </summary>
		private void grdCustomerNotActiveListView_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
		{
			bool flag = null != e.Column && e.Column.Name != "grdCustomerNotActiveList_Col_Delete";
			if (flag)
			{
				try
				{
					this.SordDatetime(ref e);
				}
				catch (Exception ex)
				{
					Globals.BigLogger?.LogException(ex, null);
				}
			}
		}

		/// <summary>
		/// Handles single left clicks while the grid group is visible. A click on the remove
		/// column's header toggles select-all for every row, and a click on a data cell outside
		/// that column opens the customer's details.
		/// </summary>
		private void grdCustomerNotActiveGridView_MouseDown(object sender, MouseEventArgs e)
		{
			bool flag = e.Clicks == 1 && MouseButtons.Left == e.Button;
			if (flag)
			{
				try
				{
					bool visible = this.grpGrid.Visible;
					if (visible)
					{
						GridHitInfo gridHitInfo = this.grdCustomerNotActiveGridView.CalcHitInfo(new Point(e.X, e.Y));
						// InColumn is true for hits on a column header, so this branch is the
						// header checkbox, not a cell in the remove column.
						bool flag2 = gridHitInfo.InColumn && gridHitInfo.Column.Name == "grdCustomerNotActiveList_Col_Delete";
						if (flag2)
						{
							this.selectedAllNotActiveCustomers = !this.selectedAllNotActiveCustomers;
							this.grdCustomerNotActiveGridView.InvalidateColumnHeader(this.grdCustomerNotActiveGridView.Columns["grdCustomerNotActiveList_Col_Delete"]);
							// BeginUpdate/EndUpdate batch the flag changes into one redraw, and
							// RefreshData makes the view show the new ToDelete values.
							this.grdCustomerNotActiveGridView.BeginUpdate();
							for (int i = 0; i < this.listNotActiveCustomer.Count; i++)
							{
								this.listNotActiveCustomer[i].ToDelete = this.selectedAllNotActiveCustomers;
							}
							this.grdCustomerNotActiveGridView.EndUpdate();
							this.grdCustomerNotActiveGridView.RefreshData();
							// After a select-all toggle the button follows the toggle directly:
							// enabled when every row is marked, disabled when none are.
							this.btnDeleteSelectedArchivedRows.Enabled = this.selectedAllNotActiveCustomers;
						}
						else
						{
							// A non-negative RowHandle means a data row was hit. Clicks on group
							// rows, empty space or the remove cells do nothing here.
							bool flag3 = gridHitInfo.RowHandle >= 0 && gridHitInfo.Column.Name != "grdCustomerNotActiveList_Col_Delete" && gridHitInfo.Column.Name != "grdCustomerNotActiveList_Col_Delete";
							if (flag3)
							{
								// The handler is detached while the customer loads. It is
								// reattached only when loading fails; otherwise it stays off until
								// the grid is set up again.
								this.grdCustomerNotActiveGridView.MouseDown -= new MouseEventHandler(this.grdCustomerNotActiveGridView_MouseDown);
								// The clicked row's ID is read from the hidden ID column, and the
								// customer record is loaded into CustomerLoaded through the out
								// parameter.
								Globals.BigQuery.GetCustomerStaffByID(Convert.ToInt32(this.grdCustomerNotActiveGridView.GetRowCellValue(gridHitInfo.RowHandle, this.grdCustomerNotActiveList_Col_Guid)), out this.CustomerLoaded, false);
								// The detail panel is shown only if LoadlstSurname reports
								// success.
								bool flag4 = this.LoadlstSurname(CustomerStaffTypeID.Customer, false);
								if (flag4)
								{
									bool flag5 = Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel;
									if (flag5)
									{
										this.btnOpenSearchRoom.Visible = true;
										this.btnDeleteRowRoom.Visible = true;
										this.btnDeleteRowRoom.Enabled = false;
									}
									this.LoadSettingsgrdRoomBooked();
									this.LoadCustomerRoomBooked();
									this.LoadCustomerCard(-1);
									// Loading bookings and cards first, then clearing CardLoaded,
									// leaves no card selected when the panel opens.
									this.CardLoaded = null;
									this.pnCustomerStaffDetails.Visible = true;
									this.btnDettaglioCliente.Visible = true;
									this.btnDettaglioCliente.Checked = true;
									this.btnConfirmation.Visible = true;
									// Hiding grpGrid also disables this handler's body for later
									// clicks, because it checks that visibility first.
									this.grpGrid.Visible = false;
									this.grdCustomerCardControl.Enabled = true;
									this.btnAddCard.Enabled = true;
									this.btnDeleteCard.Enabled = true;
									// The caption of the return button depends on IDType and the
									// licence: IDType 1 with a Hotel licence is the customer list,
									// IDType 1 with an Unknown licence is the user list, and any
									// other case is the staff list. The icon and the hidden
									// check-in button are the same in all three cases.
									bool flag6 = this.CustomerLoaded.IDType == 1 && Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel;
									if (flag6)
									{
										this.btnConfirmation.Text = MultiLang.ml.ml_string(763, "Torna alla Lista Clienti");
										this.btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Back.png"));
										this.btnCheckInRoom.Visible = false;
									}
									else
									{
										bool flag7 = this.CustomerLoaded.IDType == 1 && Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown;
										if (flag7)
										{
											this.btnConfirmation.Text = MultiLang.ml.ml_string(766, "Torna alla Lista Utenti");
											this.btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Back.png"));
											this.btnCheckInRoom.Visible = false;
										}
										else
										{
											this.btnConfirmation.Text = MultiLang.ml.ml_string(767, "Torna alla Lista Personale");
											this.btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Back.png"));
											this.btnCheckInRoom.Visible = false;
										}
									}
									// Auto search is turned off before the surname buttons are
									// shown, so they are shown in manual mode.
									this.AutoSearch = false;
									this.ShowSurnameButtons(this.AutoSearch);
									this.btnDeleteBooking.Visible = false;
								}
								else
								{
									this.grdCustomerNotActiveGridView.MouseDown -= new MouseEventHandler(this.grdCustomerNotActiveGridView_MouseDown);
									this.grdCustomerNotActiveGridView.MouseDown += new MouseEventHandler(this.grdCustomerNotActiveGridView_MouseDown);
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					Globals.BigLogger?.LogException(ex, null);
				}
			}
		}

		/// <summary>
		/// Handles a surname typed into the lookup editor that is not one of its items. It saves
		/// the loaded customer if the surname matches it, or creates, saves and selects a new
		/// customer.
		/// </summary>
		private void lueSurname_ProcessNewValue(object sender, ProcessNewValueEventArgs e)
		{
			try
			{
				bool visible = this.lueSurname.Visible;
				if (visible)
				{
					// _anotherFunctionRun guards against re-entry. Work done here, such as setting
					// Text or EditValue, can raise this event again, and the nested call then
					// falls into the else branch.
					bool flag = !this._anotherFunctionRun && e.DisplayValue.ToString() != "";
					if (flag)
					{
						Globals.BigLogger.Log(1, "CUSTOMERS starting lueSurname_ProcessNewValue...");
						this._anotherFunctionRun = true;
						// A loaded customer with ID 1 or higher and the same surname is saved
						// again as it is, with no new record created.
						bool flag2 = this.CustomerLoaded.ID >= 1 && this.CustomerLoaded.Surname == e.DisplayValue.ToString();
						if (flag2)
						{
							Globals.BigLogger.Log(1, "CUSTOMERS lueSurname_ProcessNewValue: SaveCustomerStaffDetails2");
							this.SaveCustomerStaffDetails();
						}
						else
						{
							// Starts a new customer record and blanks every detail field before
							// saving. Each contact field's button handler is called with null
							// event args before its text box is cleared.
							this.CustomerLoaded = new BIGCustomerStaffDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
							this.txtTitle.Text = string.Empty;
							this.txtName.Text = string.Empty;
							this.txtAddress.Text = string.Empty;
							this.txtCompanyFunction.Text = string.Empty;
							this.txtCity.Text = string.Empty;
							this.txtCap.Text = string.Empty;
							this.txtProvince.Text = string.Empty;
							this.btnTelephone_ItemClick(sender, null);
							this.txtTelephone.Text = string.Empty;
							this.btnMobilePhone_ItemClick(sender, null);
							this.txtMobilePhone.Text = string.Empty;
							this.btnFax_ItemClick(sender, null);
							this.txtFax.Text = string.Empty;
							this.btnEmail_ItemClick(sender, null);
							this.txtEmail.Text = string.Empty;
							this.btnIdentityCard_ItemClick(sender, null);
							this.txtNDocument.Text = string.Empty;
							this.btnFiscal_ItemClick(sender, null);
							this.txtVatFiscal.Text = string.Empty;
							this.txtNationality.Text = string.Empty;
							this.txtNotes.Text = string.Empty;
							this.pctPhoto.Image = null;
							this.LoadSettingsgrdRoomBooked();
							this.LoadCustomerRoomBooked();
							this.LoadCustomerCard(-1);
							this.grpCustomerStaff.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\TP_Client_In.png"));
							this.grpCustomerStaff.Text = MultiLang.ml.ml_string(323, "Cliente");
							this.lueSurname.Text = e.DisplayValue.ToString();
							Globals.BigLogger.Log(1, "CUSTOMERS lueSurname_ProcessNewValue: SaveCustomerStaffDetails");
							// Saving happens before the customer is added and the list is sorted.
							// EditValue is then set from CustomerLoaded.ID, so the lookup selects
							// the saved record.
							this.SaveCustomerStaffDetails();
							this.Customers.Add(this.CustomerLoaded);
							this.Customers.Sort();
							this.lueSurname.EditValue = this.CustomerLoaded.ID;
						}
						// In both paths the plain surname text box ends up holding the typed
						// value.
						this.txtSurname.Text = e.DisplayValue.ToString();
						this.ShowSurnameButtons(false);
						this._anotherFunctionRun = false;
					}
					else
					{
						// Reached on a nested call while the guard is set, or when the typed text
						// is empty.
						Globals.BigLogger.Log(1, "CUSTOMERS lueSurname_ProcessNewValue: else");
						bool flag3 = e.DisplayValue.ToString() != "";
						if (flag3)
						{
							// On a nested call with text, the details are saved and the surname
							// box is updated under the guard.
							this.SaveCustomerStaffDetails();
							this._anotherFunctionRun = true;
							this.txtSurname.Text = e.DisplayValue.ToString();
							this.ShowSurnameButtons(false);
							this._anotherFunctionRun = false;
						}
						else
						{
							// Empty input is rejected: the lookup selection is cleared and focus
							// goes back to the surname editor.
							MessageBox.Show(MultiLang.ml.ml_string(856, "Inserire il cognome!!!"));
							this.lueSurname.ItemIndex = -1;
							bool visible2 = this.lueSurname.Visible;
							if (visible2)
							{
								this.lueSurname.Focus();
								this.lueSurname.ClosePopup();
							}
							else
							{
								this.txtSurname.Focus();
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// The guard is reset on failure, so an exception cannot leave later surname
				// entries stuck in the nested-call branch.
				this._anotherFunctionRun = false;
				Globals.BigLogger?.LogException(ex, null);
			}
		}
	}
}
