/*
 * Handles two parts of the main form: the grid of rooms assigned to the loaded customer, and the
 * list of active staff. LoadSettingsgrdRoomAssegned builds a seven-column grid with no headers
 * over a DataSet table. LoadRoomAssigned fills that table seven rooms per row and records which
 * environment sits in each cell, under a "row/column" key in ObjectgrdRoomAssignedForState. The
 * cell-drawing handler reads those keys to colour each room, and the click handler opens a room
 * picker, deletes or creates reservations, then reloads the grid. LoadSettingsStaffActiveList sets
 * up the shared general grid control for the staff view, and LoadStaffActiveList queries the staff
 * rows and binds them to it.
 */
using BIG.Database.Classes;
using BIG.Static;
using BIG.ETS.Import;
using DevExpress.Data;
using DevExpress.Utils.Menu;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using MLRuntime;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Drawing;
using System.IO.Ports;
using System.Media;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.ServiceProcess;
using System.Windows.Forms;
using WCS.Globals;
using BIG.Static.Enum;

namespace Melveto.WCS.Package
{
    public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        #region [ Private Methods ]

        /// <summary>
        /// Sets up grdRoomAssignedView as the main view of grdRoomBookedAssignedControl, with seven
        /// unlabeled 30-pixel columns bound to the fields Col1 to Col7 of the room-assigned DataSet
        /// table. It also wires the click and custom-draw handlers. It only defines layout; the
        /// table rows come from LoadRoomAssigned. Any exception is logged and the setup stops where
        /// it failed.
        /// </summary>
        private void LoadSettingsgrdRoomAssegned()
        {
            try
            {
                #region Costruzione griglia

                #region Variabili

                // The variables named ID and Reservations are bound below to Col6 and Col7 like
                // the others; none of the seven columns holds a key, only display text.
                GridColumn grdRoomAssigned_Col_ID = new GridColumn();
                GridColumn grdRoomAssigned_Col_Reservations = new GridColumn();
                GridColumn grdRoomAssigned_Col_1 = new GridColumn();
                GridColumn grdRoomAssigned_Col_2 = new GridColumn();
                GridColumn grdRoomAssigned_Col_3 = new GridColumn();
                GridColumn grdRoomAssigned_Col_4 = new GridColumn();
                GridColumn grdRoomAssigned_Col_5 = new GridColumn();

                #endregion


                grdRoomBookedAssignedControl.EmbeddedNavigator.Name = string.Empty;

                grdRoomBookedAssignedControl.MainView = grdRoomAssignedView;

                grdRoomAssignedView.OptionsMenu.EnableColumnMenu = false;
                grdRoomAssignedView.OptionsMenu.EnableFooterMenu = false;
                grdRoomAssignedView.OptionsMenu.EnableGroupPanelMenu = false;

                grdRoomAssignedView.OptionsCustomization.AllowColumnMoving = false;
                grdRoomAssignedView.OptionsCustomization.AllowFilter = false;
                grdRoomAssignedView.OptionsCustomization.AllowGroup = false;
                grdRoomAssignedView.OptionsCustomization.AllowQuickHideColumns = false;

                // The columns of grdRoomBookedView are cleared as well, before grdRoomAssignedView
                // is installed as the control's main view.
                grdRoomBookedView.Columns.Clear();

                grdRoomAssignedView.Columns.Clear();
                // Clearing sorting keeps rows in table order. LoadRoomAssigned keys each cell by
                // its table row index, and the draw handler looks cells up by row handle, so a
                // reordering would colour the wrong cells.
                grdRoomAssignedView.ClearSorting();

                grdRoomAssignedView.OptionsView.ShowIndicator = false;
                grdRoomAssignedView.OptionsView.ShowGroupPanel = false;
                // Without headers, indicator or group panel, the grid shows only the room cells,
                // seven per row.
                grdRoomAssignedView.OptionsView.ShowColumnHeaders = false;

                grdRoomAssignedView.Appearance.VertLine.BackColor = Color.LightGray;
                grdRoomAssignedView.Appearance.HorzLine.BackColor = Color.LightGray;
                // Focus and selection are painted white, black on white for selection, so a
                // clicked cell does not take a highlight colour. Its state colour is still set per
                // cell by grdRoomAssignedView_CustomDrawCell.
                grdRoomAssignedView.Appearance.FocusedRow.BackColor = Color.White;
                grdRoomAssignedView.Appearance.FocusedCell.BackColor = Color.White;

                grdRoomAssignedView.Appearance.SelectedRow.BackColor = Color.White;
                grdRoomAssignedView.Appearance.SelectedRow.ForeColor = Color.Black;
                grdRoomAssignedView.Appearance.FocusedRow.Options.UseBackColor = true;
                grdRoomAssignedView.Appearance.FocusedRow.Options.UseForeColor = true;
                grdRoomAssignedView.Appearance.SelectedRow.Options.UseBackColor = true;
                grdRoomAssignedView.Appearance.SelectedRow.Options.UseForeColor = true;

                // Keeps the same selection appearance when the grid loses focus.
                grdRoomAssignedView.OptionsSelection.EnableAppearanceHideSelection = false;

                grdRoomBookedAssignedControl.ViewCollection.AddRange(new BaseView[] { grdRoomAssignedView });

                grdRoomAssignedView.OptionsView.RowAutoHeight = false;

                grdRoomAssignedView.RowHeight = 30;

                grdRoomAssignedView.GridControl = grdRoomBookedAssignedControl;
                grdRoomAssignedView.Name = "grdRoomAssigned";

                // Each handler is removed before it is added, so calling this method again does
                // not attach it twice and run it twice per event.
                grdRoomAssignedView.Click -= new EventHandler(grdRoomAssignedView_Click);
                grdRoomAssignedView.Click += new EventHandler(grdRoomAssignedView_Click);

                grdRoomAssignedView.CustomDrawCell -= new RowCellCustomDrawEventHandler(grdRoomAssignedView_CustomDrawCell);
                grdRoomAssignedView.CustomDrawCell += new RowCellCustomDrawEventHandler(grdRoomAssignedView_CustomDrawCell);

                #region GridColumn grdRoomAssigned_Col_1

                grdRoomAssigned_Col_1.Caption = string.Empty;
                grdRoomAssigned_Col_1.FieldName = "Col1";
                grdRoomAssigned_Col_1.Name = "grdRoomAssigned_Col_Col1";

                grdRoomAssigned_Col_1.Visible = true;
                // Each column's VisibleIndex is its field number minus one (Col1 → 0, Col7 → 6).
                // This matches the colcount used in LoadRoomAssigned's keys and
                // e.Column.VisibleIndex in the draw handler.
                grdRoomAssigned_Col_1.VisibleIndex = 0;
                grdRoomAssigned_Col_1.Width = 30;
                grdRoomAssigned_Col_1.OptionsColumn.AllowEdit = false;
                grdRoomAssigned_Col_1.OptionsFilter.AllowFilter = false;

                #endregion

                #region GridColumn grdRoomAssigned_Col_2

                grdRoomAssigned_Col_2.Caption = string.Empty;
                grdRoomAssigned_Col_2.FieldName = "Col2";
                grdRoomAssigned_Col_2.Name = "grdRoomAssigned_Col_Col2";

                grdRoomAssigned_Col_2.Visible = true;
                grdRoomAssigned_Col_2.VisibleIndex = 1;
                grdRoomAssigned_Col_2.Width = 30;
                grdRoomAssigned_Col_2.OptionsColumn.AllowEdit = false;
                grdRoomAssigned_Col_2.OptionsFilter.AllowFilter = false;

                #endregion

                #region GridColumn grdRoomAssigned_Col_3

                grdRoomAssigned_Col_3.Caption = string.Empty;
                grdRoomAssigned_Col_3.FieldName = "Col3";
                grdRoomAssigned_Col_3.Name = "grdRoomAssigned_Col_Col3";

                grdRoomAssigned_Col_3.Visible = true;
                grdRoomAssigned_Col_3.VisibleIndex = 2;
                grdRoomAssigned_Col_3.Width = 30;
                grdRoomAssigned_Col_3.OptionsColumn.AllowEdit = false;
                grdRoomAssigned_Col_3.OptionsFilter.AllowFilter = false;

                #endregion

                #region GridColumn grdRoomAssigned_Col_4

                grdRoomAssigned_Col_4.Caption = string.Empty;
                grdRoomAssigned_Col_4.FieldName = "Col4";
                grdRoomAssigned_Col_4.Name = "grdRoomAssigned_Col_Col4";

                grdRoomAssigned_Col_4.Visible = true;
                grdRoomAssigned_Col_4.VisibleIndex = 3;
                grdRoomAssigned_Col_4.Width = 30;
                grdRoomAssigned_Col_4.OptionsColumn.AllowEdit = false;
                grdRoomAssigned_Col_4.OptionsFilter.AllowFilter = false;

                #endregion

                #region GridColumn grdRoomAssigned_Col_5

                grdRoomAssigned_Col_5.Caption = string.Empty;
                grdRoomAssigned_Col_5.FieldName = "Col5";
                grdRoomAssigned_Col_5.Name = "grdRoomAssigned_Col_Col5";

                grdRoomAssigned_Col_5.Visible = true;
                grdRoomAssigned_Col_5.VisibleIndex = 4;
                grdRoomAssigned_Col_5.Width = 30;
                grdRoomAssigned_Col_5.OptionsColumn.AllowEdit = false;
                grdRoomAssigned_Col_5.OptionsFilter.AllowFilter = false;

                #endregion

                #region GridColumn grdRoomAssigned_Col_6

                grdRoomAssigned_Col_ID.Caption = string.Empty;
                grdRoomAssigned_Col_ID.FieldName = "Col6";
                grdRoomAssigned_Col_ID.Name = "grdRoomAssigned_Col_Col6";

                grdRoomAssigned_Col_ID.Visible = true;
                grdRoomAssigned_Col_ID.VisibleIndex = 5;
                grdRoomAssigned_Col_ID.Width = 30;
                grdRoomAssigned_Col_ID.OptionsColumn.AllowEdit = false;
                grdRoomAssigned_Col_ID.OptionsFilter.AllowFilter = false;
                #endregion

                #region GridColumn grdRoomAssigned_Col_7

                grdRoomAssigned_Col_Reservations.Caption = string.Empty;
                grdRoomAssigned_Col_Reservations.FieldName = "Col7";
                grdRoomAssigned_Col_Reservations.Name = "grdRoomAssigned_Col_Col7";
                grdRoomAssigned_Col_Reservations.Visible = true;
                grdRoomAssigned_Col_Reservations.VisibleIndex = 6;
                grdRoomAssigned_Col_Reservations.Width = 30;

                grdRoomAssigned_Col_Reservations.OptionsColumn.AllowEdit = false;
                grdRoomAssigned_Col_Reservations.OptionsFilter.AllowFilter = false;

                #endregion



                // Columns are added in display order Col1 to Col7. The variable holding Col6 is
                // added sixth and the one holding Col7 seventh.
                grdRoomAssignedView.Columns.Add(grdRoomAssigned_Col_1);
                grdRoomAssignedView.Columns.Add(grdRoomAssigned_Col_2);
                grdRoomAssignedView.Columns.Add(grdRoomAssigned_Col_3);
                grdRoomAssignedView.Columns.Add(grdRoomAssigned_Col_4);
                grdRoomAssignedView.Columns.Add(grdRoomAssigned_Col_5);
                grdRoomAssignedView.Columns.Add(grdRoomAssigned_Col_ID);
                grdRoomAssignedView.Columns.Add(grdRoomAssigned_Col_Reservations);
                // Binds the table itself. LoadRoomAssigned refills its rows in place rather than
                // assigning a new source.
                grdRoomBookedAssignedControl.DataSource = _mDataSet.Tables[Globals.NameDataSetRoomAssignedList];
                #endregion
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Colours each room cell by the state of the environment stored for it. It builds the key
        /// "rowHandle/visibleIndex", for example "1/2" for the third cell of the second row, and
        /// looks it up in ObjectgrdRoomAssignedForState. Cells with no stored environment, such as
        /// empty slots in the last row, keep the default look.
        /// </summary>
        private void grdRoomAssignedView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            try
            {
                if (ObjectgrdRoomAssignedForState.Count>0)
                {
                    // The key format must stay identical to the one written in LoadRoomAssigned,
                    // row index then "/" then column index.
                    if (ObjectgrdRoomAssignedForState[e.RowHandle.ToString() + "/" + e.Column.VisibleIndex.ToString()] != null)
                    {
                        BIGEnvironmentDB env = (BIGEnvironmentDB)ObjectgrdRoomAssignedForState[e.RowHandle.ToString() + "/" + e.Column.VisibleIndex.ToString()];
                        // Maintenance takes priority over the other checks: grey text on white,
                        // and the return skips the clean/minibar colouring.
                        if (NowState(env.ID) == EnvironmentState.Maintenance)
                        {
                            e.Appearance.ForeColor = Color.Gray;
                            e.Appearance.BackColor = Color.White;
                            return;
                        }
                        // A room gets the time-slot colour only when it is both clean and has its
                        // minibar OK. If either flag is false, it gets the colour parsed from the
                        // alarm-level RGB string.
                        if (env.IsClean && env.IsMinibarOK)
                        {
                            e.Appearance.BackColor = Globals.ColorSelectionTimeSlot;
                        }
                        else
                        {
                            e.Appearance.BackColor = BIG.Static.Conversion.RGBStringToColor(Globals.ColorAlarmLevelMinValue);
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
        /// Lets the user change which rooms the loaded customer holds. The picker dialog is seeded
        /// with roomAssigned, the rooms from the last LoadRoomAssigned. On confirmation, rooms no
        /// longer selected lose all of the customer's reservations, and newly selected rooms get
        /// one new reservation each. The grid is then rebuilt. Rooms present both before and after
        /// are left untouched.
        /// </summary>
        private void grdRoomAssignedView_Click(object sender, EventArgs e)
        {
            AddRoomArea fAddAssignedRoom;
            List<SelraLio> roomReserved = default;
            long key;

            try
            {
                // A customer with ID 0 or lower has not been saved yet, so no reservation can
                // point at it; the user gets a message instead.
                if (CustomerLoaded.ID > 0)
                {
                    fAddAssignedRoom = new AddRoomArea(roomAssigned);
                    fAddAssignedRoom.ShowDialog();
                    if (fAddAssignedRoom.Result)
                    {
                        // First pass: each previously assigned room whose ID is missing from the
                        // dialog's SelectedRoomAccesses is released.
                        for (int i = 0; i < roomAssigned.Count; i++)
                        {
                            if (fAddAssignedRoom.SelectedRoomAccesses.FindIndex(env => env.ID == roomAssigned[i].ID) < 0)
                            {
                                // Fetches every reservation of this customer for that environment
                                // and deletes each one under the logged-in username. An empty list
                                // deletes nothing but still sends the refresh below.
                                Globals.BigQuery.GetReservationByCustomerIDAndEnvironmentID(CustomerLoaded.ID, roomAssigned[i].ID, out roomReserved);
                                for (int j = 0; j<roomReserved.Count; j++)
                                {
                                    roomReserved[j].Delete(Globals.CurrentUserLogged.Username);
                                }
                                // After each released room, the server gets a low-priority refresh
                                // with fixed arguments, and DoEvents lets the form repaint between
                                // rooms.
                                Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", 0, "STRING", out key, BIGServer3.Priority.prLow, "srvWCSService");
                                System.Windows.Forms.Application.DoEvents();
                            }
                        }

                        // Second pass: each selected room whose ID is not in roomAssigned gets a
                        // new reservation. Rooms already assigned are skipped, so no duplicate
                        // reservation is created for them.
                        for (int i = 0; i < fAddAssignedRoom.SelectedRoomAccesses.Count; i++)
                        {
                            if (roomAssigned.FindIndex(env => env.ID == fAddAssignedRoom.SelectedRoomAccesses[i].ID) < 0)
                            {
                                SelraLio reserv = new SelraLio(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                                reserv.IDCustomer = CustomerLoaded.ID;
                                reserv.IDEnvironment = fAddAssignedRoom.SelectedRoomAccesses[i].ID;
                                reserv.Allday = false;
                                // Arrival and departure are both set to a fixed 1900-01-01 12:00
                                // with Allday false. The reservation carries the room assignment,
                                // not a real stay.
                                reserv.ArrivalDate = new DateTime(1900, 1, 1, 12, 0, 0);
                                reserv.DepartureDate = new DateTime(1900, 1, 1, 12, 0, 0);
                                // The state rsViewed is the one LoadRoomAssigned filters on, so
                                // rooms created here appear in the grid on the reload below.
                                reserv.State = ReservationState.rsViewed;
                                reserv.UserNameEdit = Globals.CurrentUserLogged.Username;
                                reserv.SaveChanges(Globals.CurrentUserLogged.Username, ref Globals.BIGSrv3);
                                
                            }
                        }


                        // Rebuilds the table, roomAssigned and the cell-state map from the
                        // database, so all three reflect the changes just saved.
                        LoadRoomAssigned();
                    }
                    // The dialog is closed and disposed whether it was confirmed or cancelled.
                    fAddAssignedRoom.Close();
                    fAddAssignedRoom.Dispose();
                    fAddAssignedRoom = null;
                }
                else
                {
                    // The message, localized through entry 864, tells the user to save and
                    // activate the person before assigning rooms.
                    MessageBox.Show(MultiLang.ml.ml_string(864, "E' necessario primo salvare i dati e attivare la persona per poter assegnargli delle camere"));
                }
               
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

        }
        /// <summary>
        /// Prepares grdGeneralGridControl to show the active staff list through
        /// grdStaffActiveGridView. Other views also use this control, so it first strips their
        /// columns and leaves only this view in the control's collection. It then adds six columns:
        /// a hidden ID, the title, name, surname, company function, and a card count with an image
        /// header. Data is bound separately by LoadStaffActiveList.
        /// </summary>
        private void LoadSettingsStaffActiveList()
        {
            try
            {
                #region Costruzione griglia

                #region Variabili

                GridColumn grdStaffActiveList_Col_SigSigra = new GridColumn();
                GridColumn grdStaffActiveList_Col_Name = new GridColumn();
                GridColumn grdStaffActiveList_Col_Surame = new GridColumn();
                GridColumn grdStaffActiveList_Col_Function = new GridColumn();
                GridColumn grdStaffActiveList_Col_Ncards = new GridColumn();

                #endregion


                grdStaffActiveGridView.RowHeight = 30;
                grdStaffActiveGridView.Appearance.VertLine.BackColor = Color.Black;
                grdStaffActiveGridView.Appearance.HorzLine.BackColor = Color.Black;
                grdStaffActiveGridView.Appearance.FocusedRow.BackColor = Color.White;
                grdStaffActiveGridView.OptionsMenu.EnableColumnMenu = false;
                grdStaffActiveGridView.OptionsMenu.EnableFooterMenu = false;
                grdStaffActiveGridView.OptionsMenu.EnableGroupPanelMenu = false;

                grdStaffActiveGridView.OptionsCustomization.AllowColumnMoving = false;
                grdStaffActiveGridView.OptionsCustomization.AllowFilter = false;
                grdStaffActiveGridView.OptionsCustomization.AllowGroup = false;
                grdStaffActiveGridView.OptionsCustomization.AllowQuickHideColumns = false;
                grdStaffActiveGridView.ClearSorting();

                // grdGeneralGridControl is shared with the customer, staff, event and alarm views,
                // and this call makes the staff-active view its main view.
                grdGeneralGridControl.EmbeddedNavigator.Name = string.Empty;
                grdGeneralGridControl.MainView = grdStaffActiveGridView;

                // Every view that can sit on the general control loses its columns. Switching back
                // to one of them therefore requires its own settings method to rebuild them.
                grdCustomerActiveGridView.Columns.Clear();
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




                grdStaffActiveGridView.OptionsView.ShowIndicator = false;
                grdStaffActiveGridView.OptionsView.ShowGroupPanel = false;
                grdStaffActiveGridView.OptionsSelection.EnableAppearanceHideSelection = false;
                grdStaffActiveGridView.OptionsBehavior.KeepFocusedRowOnUpdate = false;


                // The view collection is emptied and then holds only this view, so a leftover view
                // from an earlier setup does not stay registered on the control.
                grdGeneralGridControl.ViewCollection.Clear();
                grdGeneralGridControl.ViewCollection.AddRange(new BaseView[] { grdStaffActiveGridView });

                grdStaffActiveGridView.GridControl = grdGeneralGridControl;

                // Adds a count group summary on the field "OrderID".
                grdStaffActiveGridView.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "")});

                grdStaffActiveGridView.Name = "grdStaffActiveList";

                // The image collection supplies the header icon selected by ImageIndex 3 on the
                // NCards column.
                grdStaffActiveGridView.Images = GeneralGridImagesCollection;





                #region GridColumn grdStaffActiveList_Col_Guid

                // grdStaffActiveList_Col_Guid is not a local like the other columns, so the same
                // column object is reconfigured and re-added after every Columns.Clear.
                grdStaffActiveList_Col_Guid.FieldName = "ID";
                grdStaffActiveList_Col_Guid.Name = "grdStaffActiveList_Col_Guid";

                grdStaffActiveList_Col_Guid.Visible = false;
                grdStaffActiveList_Col_Guid.VisibleIndex = 0;
                grdStaffActiveList_Col_Guid.Width = 20;
                grdStaffActiveList_Col_Guid.OptionsColumn.AllowEdit = false;
                grdStaffActiveList_Col_Guid.OptionsFilter.AllowFilter = false;

                #endregion

                #region GridColumn grdStaffActiveList_Col_SigSigra

                grdStaffActiveList_Col_SigSigra.Caption = MultiLang.ml.ml_string(810, "Sig./Sig.ra");
                grdStaffActiveList_Col_SigSigra.FieldName = "Title";
                grdStaffActiveList_Col_SigSigra.Name = "grdStaffActiveList_Col_SigSigra";

                grdStaffActiveList_Col_SigSigra.Visible = true;
                grdStaffActiveList_Col_SigSigra.VisibleIndex = 1;
                grdStaffActiveList_Col_SigSigra.Width = 20;
                grdStaffActiveList_Col_SigSigra.OptionsColumn.AllowEdit = false;
                grdStaffActiveList_Col_SigSigra.OptionsFilter.AllowFilter = false;
                grdStaffActiveList_Col_SigSigra.OptionsColumn.AllowFocus = false;

                #endregion

                #region GridColumn grdStaffActiveList_Col_Name

                grdStaffActiveList_Col_Name.Caption = MultiLang.ml.ml_string(56, "Nome");
                grdStaffActiveList_Col_Name.FieldName = "Name";
                grdStaffActiveList_Col_Name.Name = "grdStaffActiveList_Col_Name";

                grdStaffActiveList_Col_Name.Visible = true;
                grdStaffActiveList_Col_Name.VisibleIndex = 2;
                grdStaffActiveList_Col_Name.Width = 40;
                grdStaffActiveList_Col_Name.OptionsColumn.AllowEdit = false;
                grdStaffActiveList_Col_Name.OptionsFilter.AllowFilter = false;
                grdStaffActiveList_Col_Name.OptionsColumn.AllowFocus = false;

                #endregion

                #region GridColumn grdStaffActiveList_Col_Surame

                grdStaffActiveList_Col_Surame.Caption = MultiLang.ml.ml_string(341, "Cognome");
                grdStaffActiveList_Col_Surame.FieldName = "Surname";
                grdStaffActiveList_Col_Surame.Name = "grdStaffActiveList_Col_Surame";

                grdStaffActiveList_Col_Surame.Visible = true;
                grdStaffActiveList_Col_Surame.VisibleIndex = 3;
                grdStaffActiveList_Col_Surame.Width = 40;
                grdStaffActiveList_Col_Surame.OptionsColumn.AllowEdit = false;
                grdStaffActiveList_Col_Surame.OptionsFilter.AllowFilter = false;
                grdStaffActiveList_Col_Surame.OptionsColumn.AllowFocus = false;

                #endregion

                #region GridColumn grdStaffActiveList_Col_Function

                grdStaffActiveList_Col_Function.Caption = MultiLang.ml.ml_string(303, "Funzione");
                grdStaffActiveList_Col_Function.FieldName = "CompanyFunction";
                grdStaffActiveList_Col_Function.Name = "grdStaffActiveList_Col_Function";

                grdStaffActiveList_Col_Function.Visible = true;
                grdStaffActiveList_Col_Function.VisibleIndex = 4;
                grdStaffActiveList_Col_Function.Width = 40;
                grdStaffActiveList_Col_Function.OptionsColumn.AllowEdit = false;
                grdStaffActiveList_Col_Function.OptionsFilter.AllowFilter = false;
                grdStaffActiveList_Col_Function.OptionsColumn.AllowFocus = false;

                #endregion

                #region GridColumn grdStaffActiveList_Col_Ncards

                grdStaffActiveList_Col_Ncards.Caption = String.Empty;
                // The card-count column has no caption text; its header shows image 3 centred, and
                // ShowCaption is turned off below.
                grdStaffActiveList_Col_Ncards.ImageIndex = 3;
                grdStaffActiveList_Col_Ncards.ImageAlignment = StringAlignment.Center;
                grdStaffActiveList_Col_Ncards.FieldName = "NCards";
                grdStaffActiveList_Col_Ncards.Name = "grdStaffActiveList_Col_Ncards";

                grdStaffActiveList_Col_Ncards.Visible = true;
                grdStaffActiveList_Col_Ncards.VisibleIndex = 5;
                grdStaffActiveList_Col_Ncards.Width = 20;
                grdStaffActiveList_Col_Ncards.OptionsColumn.AllowEdit = false;
                grdStaffActiveList_Col_Ncards.OptionsFilter.AllowFilter = false;
                grdStaffActiveList_Col_Ncards.OptionsColumn.AllowFocus = false;
                grdStaffActiveList_Col_Ncards.OptionsColumn.ShowCaption = false;

                #endregion


                grdStaffActiveGridView.Columns.Add(grdStaffActiveList_Col_Guid);
                grdStaffActiveGridView.Columns.Add(grdStaffActiveList_Col_SigSigra);
                grdStaffActiveGridView.Columns.Add(grdStaffActiveList_Col_Name);
                grdStaffActiveGridView.Columns.Add(grdStaffActiveList_Col_Surame);
                grdStaffActiveGridView.Columns.Add(grdStaffActiveList_Col_Function);
                grdStaffActiveGridView.Columns.Add(grdStaffActiveList_Col_Ncards);



                #endregion

                // Columns[0] is the ID column added first; it is hidden again after adding.
                grdStaffActiveGridView.Columns[0].Visible = false;
                grdStaffActiveGridView.Appearance.FocusedCell.ForeColor = WCSStyle.GeneralForeColor;
                grdStaffActiveGridView.Appearance.FocusedCell.Font = WCSStyle.GeneralFont;
                grdStaffActiveGridView.Appearance.FocusedRow.ForeColor = WCSStyle.GeneralForeColor;
                grdStaffActiveGridView.Appearance.FocusedRow.Font = WCSStyle.GeneralFont;
                grdStaffActiveGridView.Appearance.Row.ForeColor = WCSStyle.GeneralForeColor;
                grdStaffActiveGridView.Appearance.Row.Font = WCSStyle.GeneralFont;
                grdStaffActiveGridView.Appearance.HeaderPanel.ForeColor = WCSStyle.GeneralForeColor;
                grdStaffActiveGridView.Appearance.HeaderPanel.Font = WCSStyle.GeneralFont;
                grdStaffActiveGridView.Appearance.ViewCaption.ForeColor = WCSStyle.GeneralForeColor;
                grdStaffActiveGridView.Appearance.ViewCaption.Font = WCSStyle.GeneralFont;

                // The MouseDown handler is detached before attaching, so repeated setup leaves a
                // single subscription.
                grdStaffActiveGridView.MouseDown -= new MouseEventHandler(grdStaffActiveGridView_MouseDown);
                grdStaffActiveGridView.MouseDown += new MouseEventHandler(grdStaffActiveGridView_MouseDown);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Rebuilds the assigned-room grid for CustomerLoaded.ID. It empties the table,
        /// roomAssigned and the cell-state map together, then packs each visible reservation in
        /// state rsViewed into seven-cell rows. For example, 9 such rooms give keys "0/0" to "0/6"
        /// on a full first row and "1/0", "1/1" on a second, partly filled row. With no such rooms
        /// the table stays empty. Errors are logged and leave whatever was filled so far.
        /// </summary>
        private void LoadRoomAssigned()
        {
            int colcount = 0;

            // These three collections are cleared together because the map's keys are row/column
            // positions in the table and roomAssigned lists the same environments.
            _mDataSet.Tables[Globals.NameDataSetRoomAssignedList].Rows.Clear();
            roomAssigned.Clear();
            ObjectgrdRoomAssignedForState.Clear();
            BIGEnvironmentDB env = default;
            List<SelraLio> roomReserved = default;
            try
            {
                // Rows are built only when the reservation query reports success. A failed query
                // leaves the grid empty.
                if (Globals.BigQuery.GetReservationByIDCustomer(CustomerLoaded.ID, out roomReserved))
                {
                    List<string> InvisibleIdEnv = new List<string>();
                    // InvisibleIdEnvs is a comma-separated list of environment IDs. Each
                    // reservation's IDEnvironment is compared to its entries as exact text, and
                    // matching environments are never shown.
                    if (Globals.InvisibleIdEnvs.Length > 0)
                        InvisibleIdEnv = new List<string>(Globals.InvisibleIdEnvs.Split(','));
                  
                    DataRow dr = _mDataSet.Tables[Globals.NameDataSetRoomAssignedList].NewRow();
                    colcount = 0;
                    for (int r = 0; r < roomReserved.Count; r++)
                    {
                        if (!InvisibleIdEnv.Contains(roomReserved[r].IDEnvironment.ToString()))
                        {
                            // Only reservations in state rsViewed fill a cell; other states are
                            // skipped without advancing the column.
                            if (roomReserved[r].State == ReservationState.rsViewed)
                            {
                              
                                Globals.BigQuery.GetEnvironmentByID(roomReserved[r].IDEnvironment, out env);
                                // The cell shows the room number when it is non-empty, otherwise
                                // the environment description.
                                if (env.NRoom != "")
                                {
                                    dr["Col" + (colcount + 1).ToString()] = env.NRoom;
                                }
                                else
                                {
                                    dr["Col" + (colcount + 1).ToString()] = env.EnvironmentDescription;
                                }

                                roomAssigned.Add(env);
                                // The key's row part is the table's current row count, which is
                                // the index the pending row will get once added. The column part
                                // is its 0-based slot, matching the column's VisibleIndex.
                                ObjectgrdRoomAssignedForState.Add(_mDataSet.Tables[Globals.NameDataSetRoomAssignedList].Rows.Count.ToString() + "/" + colcount.ToString(), env);

                                colcount++;
                            }

                            // After the seventh cell, the row is added and a fresh row is started.
                            // If the room count is an exact multiple of seven, no empty row is
                            // left over.
                            if (colcount == 7)
                            {
                                _mDataSet.Tables[Globals.NameDataSetRoomAssignedList].Rows.Add(dr);
                                dr = _mDataSet.Tables[Globals.NameDataSetRoomAssignedList].NewRow();
                                colcount = 0;
                            }
                        }
                        // DoEvents runs once per reservation so the form stays responsive while
                        // environments are fetched one by one.
                        Application.DoEvents();
                    }
                    // Adds a final, partly filled row. Its unfilled cells have no map entry, so
                    // they are drawn plain.
                    if ((colcount > 0) && (roomReserved.Count>0))
                    {
                        _mDataSet.Tables[Globals.NameDataSetRoomAssignedList].Rows.Add(dr);
                    }                                      

                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

        }
        /// <summary>
        /// Loads customer-type people in state Active or CheckIn into listStaff with a count of
        /// their valid cards, and binds the list to the general grid. SearchSQLString is placed
        /// verbatim inside the inner WHERE, so it must be empty or a fragment that continues that
        /// condition, for example one starting with AND.
        /// </summary>
        private void LoadStaffActiveList(string SearchSQLString)
        {
            try
            {
                string SQLQuery;
                listStaff.Clear();
                listStaff = null;

                // The outer query counts valid cards per person through a LEFT OUTER JOIN, so
                // people without cards get NCards 0. The inner subquery picks the people by state
                // and type, and is left open here so the invisibility filter can be appended
                // before its closing parenthesis.
                SQLQuery = "SELECT [CUSTOMERS_STAFF].[ID],[CUSTOMERS_STAFF].[USERNAME],[CUSTOMERS_STAFF].[USERNAME] as GROUPNAME," +
                           "id_group, CUSTOMERS_STAFF.TITLE, [CUSTOMERS_STAFF].[id_creator_user],[CUSTOMERS_STAFF].[TIMESTAMP],[ID_TYPE],[SURNAME],[NAME],[CITY],[COMPANY_FUNCTION]," +
                           "COUNT([CARDS].[ID]) AS NCards, [COMPANY_NAME],[EMAIL_OFFICE],[OFFICE_NAME],[ASSIGNMENT]," +
                           "[RESERVED_AREA_ACCESS],[BIRTHPLACE],[DATE_OF_BIRTH],[PASSWORD],[PASSWORD2],[ID_USER],[PROFESSIONAL_ORDER_1]," +
                           "[PROFESSIONAL_ORDER_1_CITY],[PROFESSIONAL_ORDER_2],[PROFESSIONAL_ORDER_2_CITY],[ACCREDITED_PROFESSIONAL],[TRUSTEE_REGISTER],[SPEAKER],[ASSEMBLY],[IDCOMPANY], [CUSTOMERS_STAFF].[CREATION_DATE],[PLATE1],[PLATE2],[PLATE3],[EMAIL],[EMAIL_2],[PLATE4],[ID_PHOTO],STATE_PERSON, PHONE_HOME, PHONE_OFFICE,MOBILE_PERSONAL,MOBILE_OFFICE   " +
                           "FROM CUSTOMERS_STAFF LEFT OUTER JOIN [CARDS] ON [CARDS].[ID_CUSTOMER]=[CUSTOMERS_STAFF].[ID] AND [VALID] = 1 " +
                           "WHERE CUSTOMERS_STAFF.ID IN " +
                           "(SELECT CUSTOMERS_STAFF.ID " +
                           "FROM CUSTOMERS_STAFF LEFT JOIN ENVIRONMENT_CUSTOMERS ON CUSTOMERS_STAFF.ID=ENVIRONMENT_CUSTOMERS.ID_CUSTOMER" +
                           " WHERE (STATE_PERSON='" + EnumToString.CustomerStaffStateAsString(CustomerStaffState.Active) + "' OR STATE_PERSON='" + EnumToString.CustomerStaffStateAsString(CustomerStaffState.CheckIn) + "') AND CUSTOMERS_STAFF.ID_TYPE=" + ((int)CustomerStaffTypeID.Customer).ToString() + " " + SearchSQLString;
                // With invisible environments configured, a person is kept if some environment
                // link is null or outside that list. For example, someone linked to environments 5
                // and 9 with only 9 invisible still appears through the link to 5.
                if (Globals.InvisibleIdEnvs.Length > 0)
                {
                    SQLQuery = SQLQuery + " AND (ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT IS NULL OR ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT NOT IN (" + Globals.InvisibleIdEnvs + ")))";
                }
                else
                {
                    // Both branches close the subquery's parenthesis, so the GROUP BY below
                    // attaches to the outer query.
                    SQLQuery = SQLQuery + ")";
                }

                // GROUP BY repeats every non-aggregated selected column so COUNT(CARDS.ID) returns
                // one row per person. A column added to the SELECT list must also be added here.
                SQLQuery = SQLQuery + " GROUP BY [CUSTOMERS_STAFF].[ID],[CUSTOMERS_STAFF].[USERNAME],[EMAIL_OFFICE],[EMAIL],[EMAIL_2],id_Group,[CUSTOMERS_STAFF].[TIMESTAMP],[CUSTOMERS_STAFF].TITLE, [CUSTOMERS_STAFF].[id_creator_user],STATE_PERSON,[ID_TYPE],[PLATE3],[PLATE4],[SURNAME],[NAME],[CITY],[COMPANY_FUNCTION], [COMPANY_NAME],[OFFICE_NAME],[ASSIGNMENT],[RESERVED_AREA_ACCESS],[BIRTHPLACE],[DATE_OF_BIRTH],[CUSTOMERS_STAFF].[CREATION_DATE],[PLATE1],[PLATE2],[ID_PHOTO],PHONE_HOME, PHONE_OFFICE,[PASSWORD],[PASSWORD2],[ID_USER],[PROFESSIONAL_ORDER_1],[PROFESSIONAL_ORDER_1_CITY],[PROFESSIONAL_ORDER_2],[PROFESSIONAL_ORDER_2_CITY],[ACCREDITED_PROFESSIONAL],[TRUSTEE_REGISTER],[SPEAKER],[ASSEMBLY],[IDCOMPANY] ,MOBILE_PERSONAL,MOBILE_OFFICE" +
                           ";";

                // The result list is returned through the out parameter and replaces the list
                // released above.
                Globals.BigQuery.GetCustomerStaffByQuery(SQLQuery, out listStaff, true);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
            finally
            {
                // Runs even after an exception. Setting the source to null before assigning
                // listStaff forces the grid to rebind. If the query failed, the grid is left bound
                // to whatever listStaff holds, possibly nothing.
                grdGeneralGridControl.DataSource = null;
                grdGeneralGridControl.DataSource = listStaff;
            }



        }
        #endregion
    }
}
