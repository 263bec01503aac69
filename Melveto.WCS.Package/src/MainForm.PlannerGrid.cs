/*
 * Configures the planner grid that sits beside the planner timeline and keeps its per-environment
 * state icons current. LoadSettingsPlannerGrid builds the columns. Two of them are chosen from
 * SETTINGS values, and the grid is then bound to the planner table in _mDataSet.
 * ButtonChoosePlannerCol_CheckedChanged swaps those two columns at run time.
 * grdPlannerView_TopRowChanged keeps the grid's top row aligned with the timeline's first visible
 * resource. Clicking a state icon opens a RoomState dialog and adds appointments for the
 * maintenance entries it returns. AggiornaStatoPlannerStanza then recomputes the ImgState value of
 * the affected rows in that shared table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Web;
using System.Windows.Forms;
using System.Xml.Serialization;
using BIG.Database.Classes;
using BIG.Static.Enum;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraScheduler;
using DevExpress.XtraTreeList.Nodes;
using Greatis.FormDesigner;
using MLRuntime;
using XtraForm = DevExpress.XtraEditors.XtraForm;

namespace Melveto.WCS.Package
{
	public partial class MainForm : RibbonForm
	{




		/// <summary>
		/// Rebuilds the grid layout and then binds the data. The column order this produces is what
		/// the rest of the file relies on: Columns[0] is Guid, Columns[1] is ImgState, and
		/// Columns[2] and Columns[3] are the two configured columns. Any exception is logged and
		/// ends the setup early, and DataSource is assigned only at the end.
		/// </summary>
		private void LoadSettingsPlannerGrid()
		{
			try
			{
				// A new ImgState column object is created on each call, because the Clear below
				// drops the previous one.
				GridColumn gridColumn = new GridColumn();
				// Clearing first lets the method run again without duplicating the field-backed
				// columns added below.
				grdPlannerView.Columns.Clear();
				grdPlannerView.OptionsView.RowAutoHeight = false;
				grdPlannerView.OptionsMenu.EnableColumnMenu = false;
				grdPlannerView.OptionsMenu.EnableFooterMenu = false;
				grdPlannerView.OptionsMenu.EnableGroupPanelMenu = false;
				grdPlannerView.OptionsCustomization.AllowColumnMoving = false;
				grdPlannerView.OptionsCustomization.AllowFilter = false;
				grdPlannerView.OptionsCustomization.AllowGroup = false;
				grdPlannerView.OptionsCustomization.AllowQuickHideColumns = false;
				grdPlannerView.RowHeight = Globals.PlannerGridRowHeight;
				grdPlannerView.RowSeparatorHeight = 2;
				grdPlannerView.Appearance.RowSeparator.BackColor = Color.Gray;
				grdPlannerView.Appearance.VertLine.BackColor = Color.Black;
				grdPlannerView.OptionsView.ShowColumnHeaders = false;
				grdPlannerGrid.ShowOnlyPredefinedDetails = true;
				grdPlannerGrid.EmbeddedNavigator.Name = string.Empty;
				// Both scrollbars are hidden because the vertical position is driven from the
				// timeline through TopRowChanged.
				grdPlannerView.VertScrollVisibility = ScrollVisibility.Never;
				grdPlannerView.HorzScrollVisibility = ScrollVisibility.Never;
				grdPlannerGrid.MainView = grdPlannerView;
				grdPlannerView.OptionsView.ShowIndicator = false;
				grdPlannerView.OptionsView.ShowGroupPanel = false;
				grdPlannerView.OptionsView.ColumnAutoWidth = false;
				grdPlannerGrid.ViewCollection.AddRange(new BaseView[1] { grdPlannerView });
				grdPlannerView.GridControl = grdPlannerGrid;
				grdPlannerView.GroupSummary.AddRange(new GridSummaryItem[1]
				{
					new GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "")
				});
				// With a white focused row and selection appearance kept, the focused row looks
				// like any other row instead of standing out.
				grdPlannerView.OptionsSelection.EnableAppearanceHideSelection = false;
				grdPlannerView.Appearance.FocusedRow.BackColor = Color.White;
				grdPlannerView.Appearance.FocusedRow.Options.UseBackColor = true;
				grdPlannerView.Appearance.FocusedCell.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
				grdPlannerView.Appearance.FocusedCell.Font = global::WCS.Globals.WCSStyle.GeneralFont;
				grdPlannerView.Appearance.FocusedRow.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
				grdPlannerView.Appearance.FocusedRow.Font = global::WCS.Globals.WCSStyle.GeneralFont;
				grdPlannerView.Appearance.Row.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
				grdPlannerView.Appearance.Row.Font = global::WCS.Globals.WCSStyle.GeneralFont;
				grdPlannerView.Appearance.HeaderPanel.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
				grdPlannerView.Appearance.HeaderPanel.Font = global::WCS.Globals.WCSStyle.GeneralFont;
				grdPlannerView.Appearance.ViewCaption.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
				grdPlannerView.Appearance.ViewCaption.Font = global::WCS.Globals.WCSStyle.GeneralFont;
				// Removing the handler before adding it keeps a single subscription when this
				// method runs more than once.
				grdPlannerView.TopRowChanged -= grdPlannerView_TopRowChanged;
				grdPlannerView.TopRowChanged += grdPlannerView_TopRowChanged;
				grdPlanner_Col_Guid.FieldName = "Guid";
				grdPlanner_Col_Guid.Name = "grdPlanner_Col_Guid";
				grdPlanner_Col_Guid.Visible = false;
				// Guid holds the environment ID that the click handler and the state update read.
				// It stays hidden at position 0.
				grdPlanner_Col_Guid.VisibleIndex = 0;
				grdPlanner_Col_Guid.OptionsColumn.AllowEdit = false;
				grdPlannerView.Columns.Add(grdPlanner_Col_Guid);
				gridColumn.Caption = " ";
				gridColumn.FieldName = "ImgState";
				gridColumn.Name = "grdPlanner_Col_ImgState";
				gridColumn.Visible = true;
				gridColumn.Width = 30;
				gridColumn.VisibleIndex = 1;
				gridColumn.OptionsFilter.AllowFilter = false;
				gridColumn.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
				grdPlannerView.Columns.Add(gridColumn);
				// C1 to C4 and Beds are configured hidden and not yet added. Only the ones named
				// by the two settings below are placed in the view.
				grdPlanner_Col_C1.FieldName = "C1";
				grdPlanner_Col_C1.Caption = "C1";
				grdPlanner_Col_C1.Width = 30;
				grdPlanner_Col_C1.Name = "grdPlanner_Col_C1";
				grdPlanner_Col_C1.Visible = false;
				grdPlanner_Col_C1.OptionsColumn.AllowEdit = false;
				grdPlanner_Col_C1.OptionsColumn.AllowFocus = false;
				grdPlanner_Col_C1.OptionsFilter.AllowFilter = false;
				grdPlanner_Col_C1.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
				grdPlanner_Col_C2.FieldName = "C2";
				grdPlanner_Col_C2.Caption = "C2";
				grdPlanner_Col_C2.Width = 30;
				grdPlanner_Col_C2.Name = "grdPlanner_Col_C2";
				grdPlanner_Col_C2.Visible = false;
				grdPlanner_Col_C2.OptionsColumn.AllowEdit = false;
				grdPlanner_Col_C2.OptionsColumn.AllowFocus = false;
				grdPlanner_Col_C2.OptionsFilter.AllowFilter = false;
				grdPlanner_Col_C2.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
				grdPlanner_Col_C3.FieldName = "C3";
				grdPlanner_Col_C3.Caption = "C3";
				grdPlanner_Col_C3.Width = 30;
				grdPlanner_Col_C3.Name = "grdPlanner_Col_C3";
				grdPlanner_Col_C3.Visible = false;
				grdPlanner_Col_C3.OptionsColumn.AllowEdit = false;
				grdPlanner_Col_C3.OptionsColumn.AllowFocus = false;
				grdPlanner_Col_C3.OptionsFilter.AllowFilter = false;
				grdPlanner_Col_C3.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
				grdPlanner_Col_C4.FieldName = "C4";
				grdPlanner_Col_C4.Caption = "C4";
				grdPlanner_Col_C4.Width = 30;
				grdPlanner_Col_C4.Name = "grdPlanner_Col_C4";
				grdPlanner_Col_C4.Visible = false;
				grdPlanner_Col_C4.OptionsColumn.AllowEdit = false;
				grdPlanner_Col_C4.OptionsColumn.AllowFocus = false;
				grdPlanner_Col_C4.OptionsFilter.AllowFilter = false;
				grdPlanner_Col_C4.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
				grdPlanner_Col_Beds.FieldName = "Beds";
				grdPlanner_Col_Beds.Caption = MultiLang.ml.ml_string(827, "Letti");
				grdPlanner_Col_Beds.Width = 30;
				grdPlanner_Col_Beds.Name = "grdPlanner_Col_Beds";
				grdPlanner_Col_Beds.Visible = false;
				grdPlanner_Col_Beds.OptionsColumn.AllowEdit = false;
				grdPlanner_Col_Beds.OptionsColumn.AllowFocus = false;
				grdPlanner_Col_Beds.OptionsFilter.AllowFilter = false;
				grdPlanner_Col_Beds.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
				// The text stored for PlannerGridCol1 picks the column placed at index 2. For
				// example, "Beds" adds the Beds column with its ml_string caption. A value
				// matching no case adds nothing, so the Columns[2] read below throws and the catch
				// skips the rest of the setup.
				switch (BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS"
					, new string[0], new string[0], "NAME", "PlannerGridCol1", "VALUE", "C1", true).ToString())
				{
					case "C1":
						grdPlanner_Col_C1.VisibleIndex = 2;
						grdPlanner_Col_C1.Visible = true;
						grdPlannerView.Columns.Add(grdPlanner_Col_C1);
						break;
					case "C2":
						grdPlanner_Col_C2.VisibleIndex = 2;
						grdPlanner_Col_C2.Visible = true;
						grdPlannerView.Columns.Add(grdPlanner_Col_C2);
						break;
					case "C3":
						grdPlanner_Col_C3.VisibleIndex = 2;
						grdPlanner_Col_C3.Visible = true;
						grdPlannerView.Columns.Add(grdPlanner_Col_C3);
						break;
					case "C4":
						grdPlanner_Col_C4.VisibleIndex = 2;
						grdPlanner_Col_C4.Visible = true;
						grdPlannerView.Columns.Add(grdPlanner_Col_C4);
						break;
					case "Beds":
						grdPlanner_Col_Beds.VisibleIndex = 2;
						grdPlanner_Col_Beds.Visible = true;
						grdPlannerView.Columns.Add(grdPlanner_Col_Beds);
						break;
				}
				// Column headers are hidden, so this label carries the caption of the first
				// configured column.
				lblPlannerColumnHeader.Text = grdPlannerView.Columns[2].Caption;
				// The second slot works like the first but at index 3, and unlike the first switch
				// it does not set Visible.
				switch (BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0]
					, new string[0], "NAME", "PlannerGridCol2", "VALUE", "C2", true).ToString())
				{
					case "C1":
						grdPlanner_Col_C1.VisibleIndex = 3;
						grdPlannerView.Columns.Add(grdPlanner_Col_C1);
						break;
					case "C2":
						grdPlanner_Col_C2.VisibleIndex = 3;
						grdPlannerView.Columns.Add(grdPlanner_Col_C2);
						break;
					case "C3":
						grdPlanner_Col_C3.VisibleIndex = 3;
						grdPlannerView.Columns.Add(grdPlanner_Col_C3);
						break;
					case "C4":
						grdPlanner_Col_C4.VisibleIndex = 3;
						grdPlannerView.Columns.Add(grdPlanner_Col_C4);
						break;
					case "Beds":
						grdPlanner_Col_Beds.VisibleIndex = 3;
						grdPlannerView.Columns.Add(grdPlanner_Col_Beds);
						break;
				}
				// Like the label above, a value matching no case in the second switch makes
				// Columns[3] throw here.
				lblPlannerColumnHeader2.Text = grdPlannerView.Columns[3].Caption;
				grdPlannerView.Columns[0].Visible = false;
				// The editor shows ImgState as an image only. Values 1 to 4 map to images 0 to 3
				// of PlannerImagesCollection. It is read-only with no drop-down, and its Click
				// opens the state dialog.
				RepositoryItemImageComboBox riimg = new RepositoryItemImageComboBox();
				riimg.SmallImages = PlannerImagesCollection;
				riimg.ShowDropDown = ShowDropDown.Never;
				riimg.ReadOnly = true;
				riimg.Buttons[0].Visible = false;
				riimg.Items.Add(new ImageComboBoxItem("ProntaOra", 1, 0));
				riimg.Items.Add(new ImageComboBoxItem("ProntaPiuTardi", 2, 1));
				riimg.Items.Add(new ImageComboBoxItem("Occupata", 3, 2));
				riimg.Items.Add(new ImageComboBoxItem("InManutenzione", 4, 3));
				riimg.GlyphAlignment = DevExpress.Utils.HorzAlignment.Center;
				riimg.Click += grdPlanner_ImageComboState_Click;
				grdPlannerView.Columns[1].ColumnEdit = riimg;
				// The grid is moved up one pixel only on the first call; later calls leave Top
				// unchanged.
				if (firstBoot)
				{
					grdPlannerGrid.Top -= 1;
					firstBoot = false;
				}
				// Binding comes last so the data meets the finished column layout.
				grdPlannerGrid.DataSource = _mDataSet.Tables[Globals.NameDataSetPlanner];
			}
			catch (Exception ex)
			{
				Exception e = ex;
				Globals.BigLogger?.LogException(e);
			}
		}


		/// <summary>
		/// The part of the item name before the first "-" picks the slot: "Col1" gives 1 and "Col2"
		/// gives 2. VisibleColumns skips the hidden Guid column, so index 0 is ImgState and 1 and 2
		/// are the configured columns. A name without "-" makes Substring throw, which is logged.
		/// An unknown prefix leaves num at 0 and hides ImgState.
		/// </summary>
		private void ButtonChoosePlannerCol_CheckedChanged(object sender, ItemClickEventArgs e)
		{
			try
			{
				int num = 0;
				switch (e.Item.Name.Substring(0, e.Item.Name.IndexOf("-")))
				{
					case "Col1":
						num = 1;
						break;
					case "Col2":
						num = 2;
						break;
				}
				// The column currently in the slot is hidden first. Captions other than C1 to C4
				// therefore leave the slot with no replacement.
				grdPlannerView.VisibleColumns[num].Visible = false;
				switch (e.Item.Caption)
				{
					case "C1":
						grdPlanner_Col_C1.Visible = true;
						// A column may never have been added by LoadSettingsPlannerGrid, so it is
						// added on first use. For example, item "Col2-x" with caption "C3" puts C3
						// at visible index 2.
						if (!grdPlannerView.Columns.Contains(grdPlanner_Col_C1)) grdPlannerView.Columns.Add(grdPlanner_Col_C1);
						grdPlanner_Col_C1.VisibleIndex = num;
						break;
					case "C2":
						grdPlanner_Col_C2.Visible = true;
						if (!grdPlannerView.Columns.Contains(grdPlanner_Col_C2)) grdPlannerView.Columns.Add(grdPlanner_Col_C2);
						grdPlanner_Col_C2.VisibleIndex = num;
						break;
					case "C3":
						grdPlanner_Col_C3.Visible = true;
						if (!grdPlannerView.Columns.Contains(grdPlanner_Col_C3)) grdPlannerView.Columns.Add(grdPlanner_Col_C3);
						grdPlanner_Col_C3.VisibleIndex = num;
						break;
					case "C4":
						grdPlanner_Col_C4.Visible = true;
						if (!grdPlannerView.Columns.Contains(grdPlanner_Col_C4)) grdPlannerView.Columns.Add(grdPlanner_Col_C4);
						grdPlanner_Col_C4.VisibleIndex = num;
						break;
				}
			}
			catch (Exception e2)
			{
				Globals.BigLogger?.LogException(e2);
			}
		}

		/// <summary>
		/// Scrolling the grid snaps it back to the timeline's first visible resource. Assigning
		/// TopRowIndex raises TopRowChanged again, and the _anotherFunctionRun flag stops that
		/// nested call from re-entering.
		/// </summary>
		private void grdPlannerView_TopRowChanged(object sender, EventArgs e)
		{
			try
			{
				if (!_anotherFunctionRun)
				{
					_anotherFunctionRun = true;
					grdPlannerView.TopRowIndex = PlannerControl.Views.TimelineView.FirstVisibleResourceIndex;
					_anotherFunctionRun = false;
				}
			}
			catch (Exception e2)
			{
				Globals.BigLogger?.LogException(e2);
			}
		}

		/// <summary>
		/// Only the first selected row is used. With no selection, the [0] access throws and the
		/// exception is logged. The Guid cell is converted to an int environment ID. Rows whose
		/// environment is a Suite, or cannot be loaded, open no dialog.
		/// </summary>
		private void grdPlanner_ImageComboState_Click(object sender, EventArgs e)
		{
			int rowHandle;
			BIGEnvironmentDB o = default(BIGEnvironmentDB);
			try
			{
				rowHandle = grdPlannerView.GetSelectedRows()[0];
				if (!DBNull.Value.Equals(grdPlannerView.GetRowCellValue(rowHandle, grdPlanner_Col_Guid))
					&& grdPlannerView.GetRowCellValue(rowHandle, grdPlanner_Col_Guid) != null)
				{
					if (Globals.BigQuery.GetEnvironmentByID(Convert.ToInt32(grdPlannerView.GetRowCellValue(rowHandle, grdPlanner_Col_Guid)), out o) && o != null && o.TypeEnvironment != EnvironmentType.Suite)
					{
						object[] aParam = new object[0];
						RoomState roomState = new RoomState(o, aParam);
						roomState.ShowDialog();
						// Each maintenance entry the dialog returns becomes a timed appointment on
						// the planner. The entry's environment is the resource, and its arrival
						// and departure dates give the span.
						for (int i = 0; i < roomState.MaintenanceAdded.Length; i++)
						{
							Appointment appointment = PlannerStorage.CreateAppointment(AppointmentType.Normal);
							appointment.AllDay = false;
							appointment.Start = ((SelraLio)roomState.MaintenanceAdded[i]).ArrivalDate;
							appointment.End = ((SelraLio)roomState.MaintenanceAdded[i]).DepartureDate;
							appointment.LabelKey = 1;
							appointment.ResourceId = ((SelraLio)roomState.MaintenanceAdded[i]).IDEnvironment;
							string text = string.Empty;
							// The description is an XML fragment carrying the entry's ID, with
							// zero customer and suite-reservation IDs.
							text = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ENVIRONMENT_CUSTOMER ID=\"" + ((SelraLio)roomState.MaintenanceAdded[i]).ID.ToString() + "\"><ID_CUSTOMER>0</ID_CUSTOMER><ID_SUITE_RESERVATION>0</ID_SUITE_RESERVATION></ENVIRONMENT_CUSTOMER>";
							appointment.Description = text;
							appointment.StatusKey = 3;
							PlannerStorage.Appointments.Add(appointment);
						}
						roomState.Close();
						roomState.Dispose();
						roomState = null;
						// The dialog may have changed the room, so its icon and those of the
						// suites containing it are recomputed.
						AggiornaStatoPlannerStanza(o.ID);
						btnPrenotazioni.Focus();
					}
					o = null;
				}
			}
			catch (Exception e2)
			{
				Globals.BigLogger?.LogException(e2);
			}
		}

		/// <summary>
		/// Computes the ImgState value for IDEnv and writes it into that environment's row of the
		/// planner table. If the environment lookup fails, the method returns without changing
		/// anything. Suites take the highest state among their linked rooms. Other environments get
		/// a state from bookability, check-ins, cleanliness and maintenance, and then recurse into
		/// the environments linked to them as suites.
		/// </summary>
		private void AggiornaStatoPlannerStanza(int IDEnv)
		{
			BIGEnvironmentDB bIGEnvironmentDB = default(BIGEnvironmentDB);
			try
			{
				if (!Globals.BigQuery.GetEnvironmentByID(IDEnv, out bIGEnvironmentDB))
				{
					return;
				}
				// The suite starts at 1 and rises to the highest ImgState among the rows of its
				// linked rooms. Scanning stops at 4. For example, rooms at 2 and 3 give 3, and no
				// matching rows gives 1.
				if (bIGEnvironmentDB.TypeEnvironment == EnvironmentType.Suite)
				{
					int num = 1;
					int j = 0;
					List<BIGEnvironmentDB> list = new List<BIGEnvironmentDB>();
					// Loads environments linked to this suite through ENVIRONMENT_SUITE.ROOM_ID,
					// limited to the current instance and TYPE_ENVIRONMENT 3. Quotes in the
					// instance GUID are doubled. The ordering puts numeric room numbers first and
					// left-pads N_ROOM with zeros to 25 characters, so "9" sorts before "10". If
					// the query returns false, no row changes.
					if (Globals.BigQuery.GetEnvironmentsByQuery("SELECT ENVIRONMENT.* FROM ENVIRONMENT INNER JOIN ENVIRONMENT_SUITE ON ENVIRONMENT_SUITE.ROOM_ID=ENVIRONMENT.ID AND ENVIRONMENT_SUITE.SUITE_ID=" + bIGEnvironmentDB.ID + " WHERE INSTANCEGUID='" + Globals.CurrentFalconGatewayInstanceGuid?.Replace("'", "''") + "' AND TYPE_ENVIRONMENT=" + 3.ToString() + " ORDER BY ISNUMERIC(N_ROOM) DESC, LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM;"
						, out list))
					{
						while (j < _mDataSet.Tables[Globals.NameDataSetPlanner].Rows.Count)
						{
							// Rows with an empty GUID are skipped before conversion. The lambda
							// captures j, so it compares against the current row.
							if (_mDataSet.Tables[Globals.NameDataSetPlanner].Rows[j]["GUID"].ToString().Length > 0
								&& list.FindIndex((BIGEnvironmentDB env) => env.ID == Convert.ToInt32(_mDataSet.Tables[Globals.NameDataSetPlanner].Rows[j]["GUID"])) > -1)
							{
								int num2 = Convert.ToInt32(_mDataSet.Tables[Globals.NameDataSetPlanner].Rows[j]["ImgState"]);
								if (num2 > num)
								{
									num = num2;
								}
								if (num == 4)
								{
									break;
								}
							}
							j++;
						}
						// The second pass writes the result into the suite's own row and stops at
						// the first match.
						j = 0;
						while (j < _mDataSet.Tables[Globals.NameDataSetPlanner].Rows.Count)
						{
							if (_mDataSet.Tables[Globals.NameDataSetPlanner].Rows[j]["GUID"].ToString().Length > 0
								&& Convert.ToInt32(_mDataSet.Tables[Globals.NameDataSetPlanner].Rows[j]["GUID"]) == bIGEnvironmentDB.ID)
							{
								_mDataSet.Tables[Globals.NameDataSetPlanner].Rows[j]["ImgState"] = num;
								break;
							}
							j++;
						}
					}
				}
				else
				{
					// If the span from now to tomorrow can be booked as a check-in, the state is 2
					// when the environment has a check-in or is not clean or its minibar is not
					// OK, and 1 otherwise. If it cannot be booked, the state is 4 when NowState
					// reports Maintenance, and 3 otherwise. For example, a bookable, clean room
					// with minibar OK and no check-in gets 1.
					int num4;
					DateTime aDate2 = DateTime.Now.AddDays(1.0);
					// aDate is midnight at the start of tomorrow, built from tomorrow's year,
					// month and day.
					DateTime aDate = new DateTime(aDate2.Year, aDate2.Month, DateTime.Now.AddDays(1.0).Day);
					if (Globals.BigQuery.ReservationCanBeBooked(DateTime.Now, aDate, IDEnv, -1, ReservationState.CheckIn))
					{
						num4 = ((!SomeCheckInOfEnvironment(IDEnv)) ? ((!bIGEnvironmentDB.IsClean || !bIGEnvironmentDB.IsMinibarOK) ? 2 : 1) : 2);
					}
					else if (NowState(IDEnv) == EnvironmentState.Maintenance)
					{
						num4 = 4;
					}
					else
					{
						num4 = 3;
					}
					// Only the first row whose GUID equals the environment ID is updated.
					int j = 0;
					while (j < _mDataSet.Tables[Globals.NameDataSetPlanner].Rows.Count)
					{
						if (_mDataSet.Tables[Globals.NameDataSetPlanner].Rows[j]["GUID"].ToString().Length > 0
							&& Convert.ToInt32(_mDataSet.Tables[Globals.NameDataSetPlanner].Rows[j]["GUID"]) == bIGEnvironmentDB.ID)
						{
							_mDataSet.Tables[Globals.NameDataSetPlanner].Rows[j]["ImgState"] = num4;
							break;
						}
						j++;
					}
					j = 0;
					List<BIGEnvironmentDB> list2 = new List<BIGEnvironmentDB>();
					// Loads environments that list this one as a room in ENVIRONMENT_SUITE,
					// limited to TYPE_ENVIRONMENT 5 and the current instance. Each one is
					// recomputed recursively so its row reflects the new state, and a suite-typed
					// result takes the maximum branch above.
					if (Globals.BigQuery.GetEnvironmentsByQuery("SELECT ENVIRONMENT.* FROM ENVIRONMENT INNER JOIN ENVIRONMENT_SUITE ON ENVIRONMENT_SUITE.SUITE_ID=ENVIRONMENT.ID AND ENVIRONMENT_SUITE.ROOM_ID=" + bIGEnvironmentDB.ID + " WHERE INSTANCEGUID='" + Globals.CurrentFalconGatewayInstanceGuid?.Replace("'", "''") + "' AND TYPE_ENVIRONMENT=" + 5.ToString() + " ORDER BY ISNUMERIC(N_ROOM) DESC, LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM;"
													, out list2))
					{
						for (int k = 0; k < list2.Count; k++)
						{
							AggiornaStatoPlannerStanza(list2[k].ID);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Exception e = ex;
				Globals.BigLogger?.LogException(e);
			}
		}
	}
}
