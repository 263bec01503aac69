/*
 * Sets up and drives the booked-rooms grid of the main form. LoadSettingsgrdRoomBooked rebuilds
 * the view: it clears the old columns, applies fixed styling, builds the columns with captions
 * chosen by licence type, attaches check editors and row-colour rules tied to the hidden
 * booking-state column, then rewires the view's handlers and binds the data table. Toggling an
 * auto check-in or check-out box then runs ckchkAutocheckInOut_EditValueChanging, which finds the
 * reservation through the hidden Guid column of the focused row and saves the flag. Sorting the
 * two date columns goes through grdRoomBookedView_CustomColumnSort, and moving focus runs
 * grdRoomBookedView_FocusedRowChanged, which enables or disables the delete-row button from the
 * row's state. Every method logs and swallows its own exceptions.
 */
#region Using directive

using BIG;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Alerter;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraNavBar;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using Greatis.FormDesigner;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data.SqlTypes;
using System.Diagnostics.Eventing.Reader;
using System.Drawing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows.Forms;
using Melveto.Classes;
using Melveto.WCSComponents;
using Licence_TypeVersion = Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion;
using static DevExpress.XtraEditors.Repository.PlatformIndependentImageFormat;
using static DevExpress.XtraGrid.Views.Layout.LayoutView;

#endregion

namespace Melveto.WCS.Package 
{
	public partial class MainForm:DevExpress.XtraBars.Ribbon.RibbonForm
	{
		#region Inizialization Data

        /// <summary>
        /// Can be run more than once: sorting and columns are cleared and the four view handlers
        /// are detached before being attached again, so a repeat call does not duplicate columns or
        /// handler runs.
        /// </summary>
        private void LoadSettingsgrdRoomBooked()
        {
            try
            {
                // The Room column is created anew on each call and held only in this local, unlike
                // the other columns, which are form fields; it is added to the view at the end
                // whichever licence branch runs.
                DevExpress.XtraGrid.Columns.GridColumn grdRoomBooked_Col_Room = new DevExpress.XtraGrid.Columns.GridColumn();

                grdRoomBookedAssignedControl.EmbeddedNavigator.Name = string.Empty;
                // Column, footer and group-panel menus, column moving, filtering, grouping and
                // quick hiding are all turned off, so users cannot change the layout built below.
                this.grdRoomBookedView.OptionsMenu.EnableColumnMenu = false;
                this.grdRoomBookedView.OptionsMenu.EnableFooterMenu = false;
                this.grdRoomBookedView.OptionsMenu.EnableGroupPanelMenu = false;
                this.grdRoomBookedView.OptionsCustomization.AllowColumnMoving = false;
                this.grdRoomBookedView.OptionsCustomization.AllowFilter = false;
                this.grdRoomBookedView.OptionsCustomization.AllowGroup = false;
                this.grdRoomBookedView.OptionsCustomization.AllowQuickHideColumns = false;

                // Sorting is cleared before the columns are removed, so no sort state is left
                // pointing at removed columns; the assigned-rooms view loses its columns here too.
                this.grdRoomBookedView.ClearSorting();
                this.grdRoomBookedView.Columns.Clear();
                this.grdRoomAssignedView.Columns.Clear();

                // There is no indicator or group panel, and rows have a fixed height of 30 pixels;
                // RowHeight is used again below to size the grid for a single row.
                this.grdRoomBookedView.OptionsView.ShowIndicator = false;
                this.grdRoomBookedView.OptionsView.ShowGroupPanel = false;
                this.grdRoomBookedView.OptionsView.RowAutoHeight = false;
                this.grdRoomBookedView.RowHeight = 30;

                // The focused cell, focused row, normal rows, header panel and caption all take
                // the shared WCS foreground colour and font, so text looks the same in every
                // state.
                this.grdRoomBookedView.Appearance.FocusedCell.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdRoomBookedView.Appearance.FocusedCell.Font = global::WCS.Globals.WCSStyle.GeneralFont;

                this.grdRoomBookedView.Appearance.FocusedRow.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdRoomBookedView.Appearance.FocusedRow.Font = global::WCS.Globals.WCSStyle.GeneralFont;

                this.grdRoomBookedView.Appearance.Row.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdRoomBookedView.Appearance.Row.Font = global::WCS.Globals.WCSStyle.GeneralFont;

                this.grdRoomBookedView.Appearance.HeaderPanel.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdRoomBookedView.Appearance.HeaderPanel.Font = global::WCS.Globals.WCSStyle.GeneralFont;

                this.grdRoomBookedView.Appearance.ViewCaption.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdRoomBookedView.Appearance.ViewCaption.Font = global::WCS.Globals.WCSStyle.GeneralFont;

                // With EnableAppearanceHideSelection off, the focused row keeps its highlight when
                // the grid loses focus; KeepFocusedRowOnUpdate off means focus is not made to
                // follow an edited record.
                this.grdRoomBookedView.OptionsSelection.EnableAppearanceHideSelection = false;
                this.grdRoomBookedView.OptionsBehavior.KeepFocusedRowOnUpdate = false;
                
                // Editors open on mouse down, so one click on a check box toggles it and raises
                // EditValueChanging at once, without a first click to focus the cell.
                this.grdRoomBookedView.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.MouseDown;
                // The view is registered with the grid control and linked back to it here; it
                // becomes the grid's MainView only at the end, after the data source is set.
                this.grdRoomBookedAssignedControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdRoomBookedView});
                this.grdRoomBookedView.GridControl = this.grdRoomBookedAssignedControl;
                this.grdRoomBookedView.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
            new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "")});


                this.grdRoomBookedView.Name = "grdRoomBooked";
                // Handlers are removed first so that, when this method runs again, the
                // re-attachment below does not make each event run its handler twice; removing a
                // handler that is not attached does nothing.
                this.grdRoomBookedView.CellValueChanged -= new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.grdRoomBookedView_CellValueChanged);
                this.grdRoomBookedView.ShowingEditor -= new System.ComponentModel.CancelEventHandler(this.grdRoomBookedView_ShowingEditor);
                this.grdRoomBookedView.FocusedRowChanged -= new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.grdRoomBookedView_FocusedRowChanged);
                this.grdRoomBookedView.CustomColumnSort -= new DevExpress.XtraGrid.Views.Base.CustomColumnSortEventHandler(this.grdRoomBookedView_CustomColumnSort);
                // The view shares the form's image collection; the Room column header uses
                // ImageIndex 5 from it.
                this.grdRoomBookedView.Images = this.GeneralGridImagesCollection;

                // The Guid column stays hidden. The check-box handler reads its cell on the
                // focused row as the reservation id.
                this.grdRoomBooked_Col_Guid.FieldName = "Guid";
                this.grdRoomBooked_Col_Guid.Name = "grdRoomBooked_Col_Guid";
                this.grdRoomBooked_Col_Guid.Visible = false;
                this.grdRoomBooked_Col_Guid.VisibleIndex = 0;
                this.grdRoomBooked_Col_Guid.Width = 20;
                // 
                // grdRoomBooked_Col_Room
                // 
                if (Globals.KeyLicence_Type != Licence_TypeVersion.Unknown)
                {
                    // With a known licence, the Room column shows only a centred icon in its
                    // header and is held to 35 pixels.
                    grdRoomBooked_Col_Room.Caption = "";
                    grdRoomBooked_Col_Room.ImageIndex = 5;
                    grdRoomBooked_Col_Room.ImageAlignment = StringAlignment.Center;
                    grdRoomBooked_Col_Room.FieldName = "Room";
                    grdRoomBooked_Col_Room.Name = "grdRoomBooked_Col_Room";
                    grdRoomBooked_Col_Room.Visible = true;
                    grdRoomBooked_Col_Room.VisibleIndex = 1;
                    grdRoomBooked_Col_Room.Width = 35;
                    grdRoomBooked_Col_Room.MaxWidth = 35;
                    grdRoomBooked_Col_Room.OptionsColumn.ShowCaption = false;
                }
                else
                {
                    // With an Unknown licence, the grid's height is cut to one row plus 25 pixels,
                    // which is 30 + 25 = 55 with the row height set above; the width is kept.
                    grdRoomBookedAssignedControl.Size  = new Size(grdRoomBookedAssignedControl.Size.Width, grdRoomBookedView.RowHeight + 25);
                }
                // 
                // grdRoomBooked_Col_ArrivalDate
                // 
                if (Globals.KeyLicence_Type == Licence_TypeVersion.Unknown)
                {
                    // The date captions switch wording with the licence type: Unknown gets the
                    // arrival and departure texts, every other type gets the start and end texts.
                    grdRoomBooked_Col_ArrivalDate.Caption = MultiLang.ml.ml_string(480, "Arrivo");
                }
                else
                {
                    grdRoomBooked_Col_ArrivalDate.Caption = MultiLang.ml.ml_string(309, "Inizio");
                }

                // Width, MinWidth and MaxWidth are all 80, so the column cannot be resized.
                // SortMode Custom sends its sorting through the CustomColumnSort handler.
                this.grdRoomBooked_Col_ArrivalDate.FieldName = "ArrivalDate";
                this.grdRoomBooked_Col_ArrivalDate.Name = "grdRoomBooked_Col_ArrivalDate";
                this.grdRoomBooked_Col_ArrivalDate.Visible = true;
                this.grdRoomBooked_Col_ArrivalDate.VisibleIndex = 2;
                this.grdRoomBooked_Col_ArrivalDate.Width = 80;
                this.grdRoomBooked_Col_ArrivalDate.MaxWidth = 80;
                this.grdRoomBooked_Col_ArrivalDate.MinWidth = 80;
                this.grdRoomBooked_Col_ArrivalDate.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // grdRoomBooked_Col_ArrivalTime
                // 
                this.grdRoomBooked_Col_ArrivalTime.Caption = MultiLang.ml.ml_string(CUSTOM_BOX_WIDTH, "Ora");
                // The time column is capped at 45 pixels and keeps the default sorting.
                this.grdRoomBooked_Col_ArrivalTime.FieldName = "ArrivalTime";
                this.grdRoomBooked_Col_ArrivalTime.Name = "grdRoomBooked_Col_ArrivalTime";
                this.grdRoomBooked_Col_ArrivalTime.Visible = true;
                this.grdRoomBooked_Col_ArrivalTime.VisibleIndex = 3;
                this.grdRoomBooked_Col_ArrivalTime.Width = 45;
                this.grdRoomBooked_Col_ArrivalTime.MaxWidth = 45;
                // 
                // grdRoomBooked_Col_DepartureDate
                // 
                if (Globals.KeyLicence_Type == Licence_TypeVersion.Unknown)
                {
                    grdRoomBooked_Col_DepartureDate.Caption = MultiLang.ml.ml_string(479, "Partenza");
                }
                else
                {
                    grdRoomBooked_Col_DepartureDate.Caption = MultiLang.ml.ml_string(310, "Fine");
                }

                // Like arrival, departure is fixed at 80 pixels and uses the custom sort.
                this.grdRoomBooked_Col_DepartureDate.FieldName = "DepartureDate";
                this.grdRoomBooked_Col_DepartureDate.Name = "grdRoomBooked_Col_DepartureDate";
                this.grdRoomBooked_Col_DepartureDate.Visible = true;
                this.grdRoomBooked_Col_DepartureDate.VisibleIndex = 4;
                this.grdRoomBooked_Col_DepartureDate.Width = 80;
                this.grdRoomBooked_Col_DepartureDate.MinWidth = 80;
                this.grdRoomBooked_Col_DepartureDate.MaxWidth = 80;
                this.grdRoomBooked_Col_DepartureDate.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                
                // 
                // grdRoomBooked_Col_DepartureTime
                // 
                this.grdRoomBooked_Col_DepartureTime.Caption = MultiLang.ml.ml_string(CUSTOM_BOX_WIDTH, "Ora");
                this.grdRoomBooked_Col_DepartureTime.FieldName = "DepartureTime";
                this.grdRoomBooked_Col_DepartureTime.Name = "grdRoomBooked_Col_DepartureTime";
                this.grdRoomBooked_Col_DepartureTime.Visible = true;
                this.grdRoomBooked_Col_DepartureTime.VisibleIndex = 5;
                this.grdRoomBooked_Col_DepartureTime.Width = 45;
                this.grdRoomBooked_Col_DepartureTime.MaxWidth = 45;
                
                //
                // grdRoomBooked_Col_AutomaticCheckIn
                //
                if (Globals.KeyLicence_Type == Licence_TypeVersion.Unknown)
                {
                    // Unlike the check-out caption, these captions are literals and are not passed
                    // through MultiLang.
                    grdRoomBooked_Col_AutomaticCheckIn.Caption = "Auto Check In";
                }
                else
                {
                    grdRoomBooked_Col_AutomaticCheckIn.Caption = "Auto Aggiungi accessi";
                }
                this.grdRoomBooked_Col_AutomaticCheckIn.FieldName = "AutomaticCheckIn";
                this.grdRoomBooked_Col_AutomaticCheckIn.Name = "grdRoomBooked_Col_AutomaticCheckIn";
                this.grdRoomBooked_Col_AutomaticCheckIn.Visible = true;
                this.grdRoomBooked_Col_AutomaticCheckIn.VisibleIndex = 6;
                this.grdRoomBooked_Col_AutomaticCheckIn.Width = 75;
                // The column is typed Boolean, so it takes the check editor attached below. It can
                // be edited but not sorted.
                this.grdRoomBooked_Col_AutomaticCheckIn.UnboundType = DevExpress.Data.UnboundColumnType.Boolean;
                this.grdRoomBooked_Col_AutomaticCheckIn.OptionsColumn.AllowEdit = true;
                this.grdRoomBooked_Col_AutomaticCheckIn.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;

                //
                // grdRoomBooked_Col_AutomaticCheckOut
                //
                if (Globals.KeyLicence_Type == Licence_TypeVersion.Unknown)
                {
                    grdRoomBooked_Col_AutomaticCheckOut.Caption = MultiLang.ml.ml_string(1576, "Auto Check Out");
                }
                else
                {
                    grdRoomBooked_Col_AutomaticCheckOut.Caption = MultiLang.ml.ml_string(1583, "Auto Revoca accessi");
                }
                this.grdRoomBooked_Col_AutomaticCheckOut.FieldName = "AutomaticCheckOut";
                this.grdRoomBooked_Col_AutomaticCheckOut.Name = "grdRoomBooked_Col_AutomaticCheckOut";
                this.grdRoomBooked_Col_AutomaticCheckOut.Visible = true;
                this.grdRoomBooked_Col_AutomaticCheckOut.VisibleIndex = 7;
                this.grdRoomBooked_Col_AutomaticCheckOut.Width = 75;
                // Same settings as the check-in column, so the two auto columns behave alike.
                this.grdRoomBooked_Col_AutomaticCheckOut.UnboundType = DevExpress.Data.UnboundColumnType.Boolean;
                this.grdRoomBooked_Col_AutomaticCheckOut.OptionsColumn.AllowEdit = true;
                this.grdRoomBooked_Col_AutomaticCheckOut.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
                
                // 
                // grdRoomBooked_Col_StateBooking
                //                 
                this.grdRoomBooked_Col_StateBooking.Caption = MultiLang.ml.ml_string(CUSTOM_BOX_WIDTH, "Ora");
                // StateBooking is hidden later by index 8. It exists to feed the row-colour
                // conditions and the delete-button logic in FocusedRowChanged.
                this.grdRoomBooked_Col_StateBooking.FieldName = "StateBooking";
                this.grdRoomBooked_Col_StateBooking.Name = "grdRoomBooked_Col_StateBooking";
                this.grdRoomBooked_Col_StateBooking.Visible = true;
                this.grdRoomBooked_Col_StateBooking.VisibleIndex = 8;
                this.grdRoomBooked_Col_StateBooking.Width = 20;

                // Because the checked and unchecked values are plain booleans, e.NewValue in the
                // shared handler converts with Convert.ToBoolean, and a null cell is drawn
                // unchecked instead of greyed.
                DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit edit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
                edit.AutoHeight = false;
                edit.Name = @"chkAutocheckIn";
                edit.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Default;
                edit.ReadOnly = false;
                edit.ValueChecked = true;
                edit.ValueUnchecked = false;
                edit.NullStyle = DevExpress.XtraEditors.Controls.StyleIndeterminate.Unchecked;
                // Both check editors share this one handler, which tells them apart by the view's
                // focused column and not by sender.
                edit.EditValueChanging += ckchkAutocheckInOut_EditValueChanging;

                grdRoomBooked_Col_AutomaticCheckIn.ColumnEdit = edit;

                DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit edit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
                edit1.AutoHeight = false;
                edit1.Name = @"chkAutocheckOut";
                edit1.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Default;
                edit1.ReadOnly = false;
                edit1.ValueChecked = true;
                edit1.ValueUnchecked = false;
                edit1.NullStyle = DevExpress.XtraEditors.Controls.StyleIndeterminate.Unchecked;
                edit1.EditValueChanging += ckchkAutocheckInOut_EditValueChanging;

                grdRoomBooked_Col_AutomaticCheckOut.ColumnEdit = edit1;

                // Each format condition compares the hidden StateBooking cell with a
                // ReservationState and, with ApplyToRow, paints the whole row's background, even
                // though that column is not shown. The conditions are added on every call and are
                // not cleared beforehand.
                DevExpress.XtraGrid.StyleFormatCondition formcon1 = new DevExpress.XtraGrid.StyleFormatCondition();
                formcon1.Appearance.BackColor = System.Drawing.Color.FromArgb(242, 219, 120);
                formcon1.Appearance.Options.UseBackColor = true;
                formcon1.Column = grdRoomBooked_Col_StateBooking;
                formcon1.Condition = DevExpress.XtraGrid.FormatConditionEnum.Equal;
                formcon1.Value1 = ReservationState.Temporary;
                formcon1.ApplyToRow = true;
                this.grdRoomBookedView.FormatConditions.AddRange(new DevExpress.XtraGrid.StyleFormatCondition[] {
            formcon1});

                DevExpress.XtraGrid.StyleFormatCondition formcon2 = new DevExpress.XtraGrid.StyleFormatCondition();
                formcon2.Appearance.BackColor = System.Drawing.Color.FromArgb(137, 217, 137);
                formcon2.Appearance.Options.UseBackColor = true;
                formcon2.Column = grdRoomBooked_Col_StateBooking;
                formcon2.Condition = DevExpress.XtraGrid.FormatConditionEnum.Equal;
                formcon2.Value1 = ReservationState.CheckIn;
                formcon2.ApplyToRow = true;
                this.grdRoomBookedView.FormatConditions.AddRange(new DevExpress.XtraGrid.StyleFormatCondition[] {
            formcon2});

                DevExpress.XtraGrid.StyleFormatCondition formcon3 = new DevExpress.XtraGrid.StyleFormatCondition();
                formcon3.Appearance.BackColor = System.Drawing.Color.FromArgb(162, 208, 255);
                formcon3.Appearance.Options.UseBackColor = true;
                formcon3.Column = grdRoomBooked_Col_StateBooking;
                formcon3.Condition = DevExpress.XtraGrid.FormatConditionEnum.Equal;
                formcon3.Value1 = ReservationState.CheckIn;
                formcon3.ApplyToRow = true;
                this.grdRoomBookedView.FormatConditions.AddRange(new DevExpress.XtraGrid.StyleFormatCondition[] {
            formcon3});

                // Columns are added in this order, so Guid sits at index 0 and StateBooking at
                // index 8.
                this.grdRoomBookedView.Columns.Add(this.grdRoomBooked_Col_Guid);
                this.grdRoomBookedView.Columns.Add(grdRoomBooked_Col_Room);
                this.grdRoomBookedView.Columns.Add(this.grdRoomBooked_Col_ArrivalDate);
                this.grdRoomBookedView.Columns.Add(this.grdRoomBooked_Col_ArrivalTime);
                this.grdRoomBookedView.Columns.Add(this.grdRoomBooked_Col_DepartureDate);
                this.grdRoomBookedView.Columns.Add(this.grdRoomBooked_Col_DepartureTime);
                this.grdRoomBookedView.Columns.Add(this.grdRoomBooked_Col_AutomaticCheckIn);
                this.grdRoomBookedView.Columns.Add(this.grdRoomBooked_Col_AutomaticCheckOut);
                this.grdRoomBookedView.Columns.Add(this.grdRoomBooked_Col_StateBooking);
                // These two are hidden by position, so reordering the Add calls above would hide
                // the wrong columns.
                this.grdRoomBookedView.Columns[0].Visible = false;
                this.grdRoomBookedView.Columns[8].Visible = false;

                // Handlers are attached only after every column exists, and before the data source
                // is bound.
                this.grdRoomBookedView.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.grdRoomBookedView_CellValueChanged);
                this.grdRoomBookedView.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.grdRoomBookedView_ShowingEditor);
                this.grdRoomBookedView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.grdRoomBookedView_FocusedRowChanged);
                this.grdRoomBookedView.CustomColumnSort += new DevExpress.XtraGrid.Views.Base.CustomColumnSortEventHandler(this.grdRoomBookedView_CustomColumnSort);
                //
                // grdRoomBookedAssignedControl
                // 
                this.grdRoomBookedAssignedControl.DataSource = this._mDataSet.Tables[Globals.NameDataSetRoomBookedList];
                this.grdRoomBookedAssignedControl.MainView = this.grdRoomBookedView;
            }
            catch (Exception ex)
            {
                // Setup stops at the first exception, so a failure before this point leaves the
                // grid unbound. Nothing is logged when BigLogger is null.
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// Runs while a check box in either auto column is being toggled, before the new value
        /// reaches the cell, and writes that value straight to the stored reservation of the
        /// focused row.
        /// </summary>
        private void ckchkAutocheckInOut_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            try
            {
                SelraLio reservation;
                // The focused column decides which flag changes. With focus on any other column,
                // nothing is loaded or saved.
                if (this.grdRoomBookedView.FocusedColumn == this.grdRoomBooked_Col_AutomaticCheckOut)
                {
                    // The hidden Guid cell of the focused row is converted to an int and used as
                    // the reservation id; an empty cell converts to 0. If no reservation is
                    // returned, nothing is saved.
                    if (Globals.BigQuery.GetReservationByID(Convert.ToInt32(this.grdRoomBookedView.GetRowCellValue(this.grdRoomBookedView.FocusedRowHandle, this.grdRoomBooked_Col_Guid)), out reservation))
                    {
                        string surname;
                        CustomerStaffState customerStaffState;
                        // Only the customer's state is used here; the surname is fetched but
                        // ignored.
                        Globals.BigQuery.GetCustomerStaffSurnameAndStateByID(reservation.IDCustomer, out surname, out customerStaffState);

                        // A reservation whose customer is archived is left as stored.
                        if (customerStaffState != CustomerStaffState.Archived)
                        {
                            // e.NewValue is the value the box is changing to, so the saved flag
                            // matches the box after the click; SaveChanges runs under the
                            // logged-in user's name.
                            reservation.AutoCheckOut = Convert.ToBoolean(e.NewValue);
                            reservation.SaveChanges(Globals.CurrentUserLogged.Username, ref Globals.BIGSrv3);
                        }
                    }
                }
                else if (this.grdRoomBookedView.FocusedColumn == this.grdRoomBooked_Col_AutomaticCheckIn)
                {
                    // Same lookup as the check-out branch, by the hidden Guid cell of the focused
                    // row.
                    if (Globals.BigQuery.GetReservationByID(Convert.ToInt32(this.grdRoomBookedView.GetRowCellValue(this.grdRoomBookedView.FocusedRowHandle, this.grdRoomBooked_Col_Guid)), out reservation))
                    {
                        string surname;
                        CustomerStaffState customerStaffState;
                        Globals.BigQuery.GetCustomerStaffSurnameAndStateByID(reservation.IDCustomer, out surname, out customerStaffState);

                        if (customerStaffState != CustomerStaffState.Archived)
                        {
                            // Only AutoCheckIn is set here; the check-out flag is left as it is.
                            reservation.AutoCheckIn = Convert.ToBoolean(e.NewValue);
                            reservation.SaveChanges(Globals.CurrentUserLogged.Username, ref Globals.BIGSrv3);
                        }

                        // The check-in alert is refreshed whenever the reservation is found,
                        // archived or not. The check-out branch does not refresh it.
                        RefreshAlertCheckInMessage();
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// Raised for the two columns with SortMode Custom, ArrivalDate and DepartureDate. The
        /// whole comparison is left to SordDatetime, which gets the event args by reference.
        /// </summary>
        private void grdRoomBookedView_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            try
            {
                SordDatetime(ref e);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// Sets the delete-row button from the focused row's booking state. A null e means a direct
        /// call, and the method then falls back to the view's own FocusedRowHandle and leaves the
        /// colours alone.
        /// </summary>
        private void grdRoomBookedView_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            try
            {
                // The state is read before the row handle is checked. If no data row is focused
                // the cell value is null, Convert.ToInt32 returns 0, and the cast gives the
                // ReservationState whose value is 0.
                ReservationState state = (ReservationState)Convert.ToInt32(grdRoomBookedView.GetFocusedRowCellValue(grdRoomBooked_Col_StateBooking));
                if (e != null)
                {
                    // Only handles above -1 are data rows. Negative handles, such as group rows or
                    // the handle used when no row is focused, go to the else branch and disable
                    // the button.
                    if (e.FocusedRowHandle > -1)
                    {
                        // The focused-row and focused-cell highlight is set only on this event
                        // path, and it is the same colour for every state.
                        grdRoomBookedView.Appearance.FocusedRow.BackColor = Color.FromArgb(181, 195, 225);
                        grdRoomBookedView.Appearance.FocusedCell.BackColor = Color.FromArgb(181, 195, 225);

                        if (state == ReservationState.Temporary)
                        {
                            // Only a temporary reservation can be deleted from this grid; a
                            // checked-in one cannot.
                            this.btnDeleteRowRoom.Enabled = true;
                        }
                        else if (state == ReservationState.CheckIn)
                        {
                            this.btnDeleteRowRoom.Enabled = false;
                        }
                        else if (state == ReservationState.CheckIn)
                        {
                            this.btnDeleteRowRoom.Enabled = true;
                        }
                        else
                        {
                            // States other than the three listed disable the delete button, as a
                            // check-in does; the next focused row sets it again.
                            this.btnDeleteRowRoom.Enabled = false;
                        }
                    }
                    else
                    {
                        // Without a focused data row there is nothing to delete.
                        this.btnDeleteRowRoom.Enabled = false;
                    }
                }
                else if (grdRoomBookedView.FocusedRowHandle > -1)
                {
                    if (state == ReservationState.Temporary)
                    {
                        // Temporary reservations enable deletion here as well.
                        this.btnDeleteRowRoom.Enabled = true;
                    }
                    else if (state == ReservationState.CheckIn)
                    {
                        this.btnDeleteRowRoom.Enabled = false;
                    }
                    else if (state == ReservationState.CheckIn)
                    {
                        this.btnDeleteRowRoom.Enabled = true;
                    }
                    else
                    {
                        this.btnDeleteRowRoom.Enabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures while reading the state or setting the button are logged, and the
                // button keeps whatever value it had.
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        #endregion
    }
}
