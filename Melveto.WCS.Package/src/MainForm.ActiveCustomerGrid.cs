/*
 * Builds and styles the active-customer grid view on the main form and handles its sort events.
 * LoadSettingsgrdCustomerActiveList makes grdCustomerActiveGridView the main view of
 * grdGeneralGridControl and empties the columns of this view and ten other views. It then creates
 * ten columns, row colors keyed on the StatePerson column, an image editor for the presence
 * column, fonts, and event subscriptions; the licence type read from Globals changes some of these
 * columns and captions. The arrival and departure columns sort in custom mode, so the grid calls
 * grdCustomerActiveListView_CustomColumnSort, which passes the work to SordDatetime. When sorting
 * ends, grdCustomerActiveListView_EndSorting recolors the focused row to match its state. The
 * setup and both sort handlers catch and log exceptions rather than rethrow them.
 */
using System;
using BIG.Static;
using Melveto.Classes;
using WCS;

namespace Melveto.WCS.Package
{

    public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// The method can run more than once: it clears the columns and sorting it rebuilds, and it
        /// removes each event handler before adding it again. The whole body runs inside one try
        /// block. An exception partway through therefore leaves the view with only the steps
        /// already done, for example with its columns cleared but not yet re-added, and the error
        /// is only logged.
        /// </summary>
        private void LoadSettingsgrdCustomerActiveList()
        {

            try
            {
                #region Columns definition
                // Eight of the ten columns are created new on each call. The Guid and StatePerson
                // columns are not declared here, so the same column objects are reconfigured on
                // every call. StatePerson has to exist before the format conditions below refer to
                // it.
                DevExpress.XtraGrid.Columns.GridColumn grdCustomerActiveList_Col_Room = new DevExpress.XtraGrid.Columns.GridColumn();
                DevExpress.XtraGrid.Columns.GridColumn grdCustomerActiveList_Col_SigSigra = new DevExpress.XtraGrid.Columns.GridColumn();
                DevExpress.XtraGrid.Columns.GridColumn grdCustomerActiveList_Col_Name = new DevExpress.XtraGrid.Columns.GridColumn();
                DevExpress.XtraGrid.Columns.GridColumn grdCustomerActiveList_Col_Surame = new DevExpress.XtraGrid.Columns.GridColumn();
                DevExpress.XtraGrid.Columns.GridColumn grdCustomerActiveList_Col_ArrivalDate = new DevExpress.XtraGrid.Columns.GridColumn();
                DevExpress.XtraGrid.Columns.GridColumn grdCustomerActiveList_Col_DepartureDate = new DevExpress.XtraGrid.Columns.GridColumn();
                DevExpress.XtraGrid.Columns.GridColumn grdCustomerListActive_Col_Ncards = new DevExpress.XtraGrid.Columns.GridColumn();
                DevExpress.XtraGrid.Columns.GridColumn grdCustomerListActive_Col_CamereBooked = new DevExpress.XtraGrid.Columns.GridColumn();
                #endregion
                #region GridView Properties
                // Sets a fixed row height and black grid lines. The menu and customization
                // switches that follow stop the user from opening column, footer or group-panel
                // menus, and from moving, filtering, grouping or quick-hiding columns, so the
                // layout built here stays as set.
                grdCustomerActiveGridView.RowHeight = 30;
                grdCustomerActiveGridView.Appearance.VertLine.BackColor = System.Drawing.Color.Black;
                grdCustomerActiveGridView.Appearance.HorzLine.BackColor = System.Drawing.Color.Black;
                grdCustomerActiveGridView.OptionsMenu.EnableColumnMenu = false;
                grdCustomerActiveGridView.OptionsMenu.EnableFooterMenu = false;
                grdCustomerActiveGridView.OptionsMenu.EnableGroupPanelMenu = false;
                grdCustomerActiveGridView.OptionsCustomization.AllowColumnMoving = false;
                grdCustomerActiveGridView.OptionsCustomization.AllowFilter = false;
                grdCustomerActiveGridView.OptionsCustomization.AllowGroup = false;
                grdCustomerActiveGridView.OptionsCustomization.AllowQuickHideColumns = false;
                grdGeneralGridControl.EmbeddedNavigator.Name = string.Empty;
                // Setting MainView switches the shared grid control so that it displays this view.
                grdGeneralGridControl.MainView = grdCustomerActiveGridView;

                #endregion
                #region Clear columns of grid views

                // Empties the columns of this view and of ten other views. The other views get no
                // new columns in this method, so they have no columns until something adds them
                // again.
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

                #endregion

                #region Clear sorting of grid views
                // Removes any sort order left from an earlier call. A later sort on either date
                // column goes through the custom comparison wired at the end of this method.
                grdCustomerActiveGridView.ClearSorting();
                #endregion

                #region Clear grid views
                // Hides the row indicator and the group panel, and keeps the normal selection look
                // when the grid loses focus. Because KeepFocusedRowOnUpdate is false, focus stays
                // at the same row position after data updates instead of following the record.
                grdCustomerActiveGridView.OptionsView.ShowIndicator = false;
                grdCustomerActiveGridView.OptionsView.ShowGroupPanel = false;
                grdCustomerActiveGridView.OptionsSelection.EnableAppearanceHideSelection = false;
                grdCustomerActiveGridView.OptionsBehavior.KeepFocusedRowOnUpdate = false;
                // Registers the view with the grid control, and the next statement links the view
                // back to that control, so the two point at each other.
                grdGeneralGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { grdCustomerActiveGridView });

                grdCustomerActiveGridView.GridControl = grdGeneralGridControl;

                // Adds a count summary for group rows, computed over the field name OrderID.
                grdCustomerActiveGridView.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
                new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "")});
                grdCustomerActiveGridView.Name = "grdRoomBooked";
                // Header images for the presence and card-count columns are taken from this
                // collection by index. The presence cell editor created further down uses the same
                // collection.
                grdCustomerActiveGridView.Images = GeneralGridImagesCollection;

                #endregion
                #region Create Columns
                // The Guid column holds the row key and stays hidden. It is hidden again by index
                // after the columns are added, because it is added first and so sits at index 0.
                grdCustomerActiveList_Col_Guid.FieldName = "Guid";
                grdCustomerActiveList_Col_Guid.Name = "grdCustomerActiveList_Col_Guid";
                grdCustomerActiveList_Col_Guid.Visible = false;
                grdCustomerActiveList_Col_Guid.VisibleIndex = 0;
                grdCustomerActiveList_Col_Guid.Width = 20;
                grdCustomerActiveList_Col_Guid.OptionsColumn.AllowEdit = false;
                grdCustomerActiveList_Col_Guid.OptionsFilter.AllowFilter = false;

                // With any known licence type, the room and presence columns get their caption,
                // field and options here. With Unknown they are still added to the view below, but
                // they keep their default settings and have no field name.
                if (Globals.KeyLicence_Type != Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown)
                {
                    grdCustomerActiveList_Col_Room.Caption = MultiLang.ml.ml_string(10153, "Camera/A.P.");
                    grdCustomerActiveList_Col_Room.FieldName = "Room";
                    grdCustomerActiveList_Col_Room.Name = "grdCustomerActiveList_Col_Room";
                    grdCustomerActiveList_Col_Room.Visible = true;
                    grdCustomerActiveList_Col_Room.VisibleIndex = 1;
                    grdCustomerActiveList_Col_Room.Width = 20;
                    grdCustomerActiveList_Col_Room.OptionsColumn.AllowEdit = false;
                    grdCustomerActiveList_Col_Room.OptionsFilter.AllowFilter = false;
                    grdCustomerActiveList_Col_Room.OptionsColumn.AllowFocus = false;
                    // The presence column shows image 0 in its header instead of caption text. Its
                    // cells are drawn by the image editor attached later to column index 2, which
                    // is this column because it is the third one added.
                    grdCustomerListActive_Col_CamereBooked.Caption = string.Empty;
                    grdCustomerListActive_Col_CamereBooked.ImageIndex = 0;
                    grdCustomerListActive_Col_CamereBooked.ImageAlignment = System.Drawing.StringAlignment.Center;
                    grdCustomerListActive_Col_CamereBooked.FieldName = "CustomerPresence";
                    grdCustomerListActive_Col_CamereBooked.Name = "grdCustomerActiveList_Col_CustomerPresence";
                    grdCustomerListActive_Col_CamereBooked.Visible = true;
                    grdCustomerListActive_Col_CamereBooked.VisibleIndex = 2;
                    grdCustomerListActive_Col_CamereBooked.Width = 20;
                    grdCustomerListActive_Col_CamereBooked.OptionsColumn.AllowEdit = false;
                    grdCustomerListActive_Col_CamereBooked.OptionsFilter.AllowFilter = false;
                    grdCustomerListActive_Col_CamereBooked.OptionsColumn.AllowFocus = false;
                    grdCustomerListActive_Col_CamereBooked.OptionsColumn.ShowCaption = false;
                }


                // The remaining columns follow one pattern: read-only, no filter button, no cell
                // focus, and a fixed VisibleIndex from 3 to 9 that sets their left-to-right order
                // on screen.
                grdCustomerActiveList_Col_SigSigra.Caption = MultiLang.ml.ml_string(810, "Sig./Sig.ra");
                grdCustomerActiveList_Col_SigSigra.FieldName = "SigSigra";
                grdCustomerActiveList_Col_SigSigra.Name = "grdCustomerActiveList_Col_SigSigra";
                grdCustomerActiveList_Col_SigSigra.Visible = true;
                grdCustomerActiveList_Col_SigSigra.VisibleIndex = 3;
                grdCustomerActiveList_Col_SigSigra.Width = 20;
                grdCustomerActiveList_Col_SigSigra.OptionsColumn.AllowEdit = false;
                grdCustomerActiveList_Col_SigSigra.OptionsFilter.AllowFilter = false;
                grdCustomerActiveList_Col_SigSigra.OptionsColumn.AllowFocus = false;

                grdCustomerActiveList_Col_Name.Caption = MultiLang.ml.ml_string(56, "Nome");
                grdCustomerActiveList_Col_Name.FieldName = "Name";
                grdCustomerActiveList_Col_Name.Name = "grdCustomerActiveList_Col_Name";
                grdCustomerActiveList_Col_Name.Visible = true;
                grdCustomerActiveList_Col_Name.VisibleIndex = 4;
                grdCustomerActiveList_Col_Name.Width = 40;
                grdCustomerActiveList_Col_Name.OptionsColumn.AllowEdit = false;
                grdCustomerActiveList_Col_Name.OptionsFilter.AllowFilter = false;
                grdCustomerActiveList_Col_Name.OptionsColumn.AllowFocus = false;

                grdCustomerActiveList_Col_Surame.Caption = MultiLang.ml.ml_string(341, "Cognome");
                grdCustomerActiveList_Col_Surame.FieldName = "Surname";
                grdCustomerActiveList_Col_Surame.Name = "grdCustomerActiveList_Col_Surame";
                grdCustomerActiveList_Col_Surame.Visible = true;
                grdCustomerActiveList_Col_Surame.VisibleIndex = 5;
                grdCustomerActiveList_Col_Surame.Width = 40;
                grdCustomerActiveList_Col_Surame.OptionsColumn.AllowEdit = false;
                grdCustomerActiveList_Col_Surame.OptionsFilter.AllowFilter = false;
                grdCustomerActiveList_Col_Surame.OptionsColumn.AllowFocus = false;



                // Both date columns apply the same licence test. Unknown selects one pair of
                // caption texts and any known type selects another pair, while the bound fields
                // ArrivalDate and DepartureDate stay the same.
                if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown)
                {
                    grdCustomerActiveList_Col_ArrivalDate.Caption = MultiLang.ml.ml_string(480, "Arrivo");
                }
                else
                {
                    grdCustomerActiveList_Col_ArrivalDate.Caption = MultiLang.ml.ml_string(309, "Inizio");
                }
                grdCustomerActiveList_Col_ArrivalDate.FieldName = "ArrivalDate";
                grdCustomerActiveList_Col_ArrivalDate.Name = "grdCustomerActiveList_Col_ArrivalDate";
                grdCustomerActiveList_Col_ArrivalDate.Visible = true;
                grdCustomerActiveList_Col_ArrivalDate.VisibleIndex = 6;
                grdCustomerActiveList_Col_ArrivalDate.Width = 40;
                grdCustomerActiveList_Col_ArrivalDate.OptionsColumn.AllowEdit = false;
                grdCustomerActiveList_Col_ArrivalDate.OptionsFilter.AllowFilter = false;
                grdCustomerActiveList_Col_ArrivalDate.OptionsColumn.AllowFocus = false;
                // Custom sort mode makes the grid raise CustomColumnSort when it compares rows in
                // this column. Each comparison is then routed through the handler that is wired at
                // the end of this method.
                grdCustomerActiveList_Col_ArrivalDate.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;


                if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown)
                {
                    grdCustomerActiveList_Col_DepartureDate.Caption = MultiLang.ml.ml_string(479, "Partenza");
                }
                else
                {
                    grdCustomerActiveList_Col_DepartureDate.Caption = MultiLang.ml.ml_string(310, "Fine");
                }
                grdCustomerActiveList_Col_DepartureDate.FieldName = "DepartureDate";
                grdCustomerActiveList_Col_DepartureDate.Name = "grdCustomerActiveList_Col_DepartureDate";
                grdCustomerActiveList_Col_DepartureDate.Visible = true;
                grdCustomerActiveList_Col_DepartureDate.VisibleIndex = 7;
                grdCustomerActiveList_Col_DepartureDate.Width = 40;
                grdCustomerActiveList_Col_DepartureDate.OptionsColumn.AllowEdit = false;
                grdCustomerActiveList_Col_DepartureDate.OptionsFilter.AllowFilter = false;
                grdCustomerActiveList_Col_DepartureDate.OptionsColumn.AllowFocus = false;
                grdCustomerActiveList_Col_DepartureDate.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;

                // StatePerson is the column that every format condition below tests, and
                // EndSorting reads it back for the focused row. Its text must exactly equal one of
                // the ConstantsTranslatable state strings for a color to apply.
                grdCustomerActiveList_Col_StatePerson.Caption = MultiLang.ml.ml_string(436, "Stato");
                grdCustomerActiveList_Col_StatePerson.FieldName = "StatePerson";
                grdCustomerActiveList_Col_StatePerson.Name = "grdCustomerActiveList_Col_StatePerson";
                grdCustomerActiveList_Col_StatePerson.Visible = true;
                grdCustomerActiveList_Col_StatePerson.VisibleIndex = 8;
                grdCustomerActiveList_Col_StatePerson.Width = 40;
                grdCustomerActiveList_Col_StatePerson.OptionsColumn.AllowEdit = false;
                grdCustomerActiveList_Col_StatePerson.OptionsFilter.AllowFilter = false;
                grdCustomerActiveList_Col_StatePerson.OptionsColumn.AllowFocus = false;

                // In the card-count column header, image 3 from the view's image collection
                // replaces the caption text, and ShowCaption is turned off.
                grdCustomerListActive_Col_Ncards.Caption = string.Empty;
                grdCustomerListActive_Col_Ncards.ImageIndex = 3;
                grdCustomerListActive_Col_Ncards.ImageAlignment = System.Drawing.StringAlignment.Center;
                grdCustomerListActive_Col_Ncards.FieldName = "NCards";
                grdCustomerListActive_Col_Ncards.Name = "grdCustomerActiveList_Col_Ncards";
                grdCustomerListActive_Col_Ncards.Visible = true;
                grdCustomerListActive_Col_Ncards.VisibleIndex = 9;
                grdCustomerListActive_Col_Ncards.Width = 20;
                grdCustomerListActive_Col_Ncards.OptionsColumn.AllowEdit = false;
                grdCustomerListActive_Col_Ncards.OptionsFilter.AllowFilter = false;
                grdCustomerListActive_Col_Ncards.OptionsColumn.AllowFocus = false;
                grdCustomerListActive_Col_Ncards.OptionsColumn.ShowCaption = false;


                // The order of these Add calls fixes the collection indexes used later: Guid is at
                // index 0 and the presence column is at index 2. Reordering these calls changes
                // which column is hidden and which column gets the image editor.
                grdCustomerActiveGridView.Columns.Add(grdCustomerActiveList_Col_Guid);
                grdCustomerActiveGridView.Columns.Add(grdCustomerActiveList_Col_Room);
                grdCustomerActiveGridView.Columns.Add(grdCustomerListActive_Col_CamereBooked);
                grdCustomerActiveGridView.Columns.Add(grdCustomerActiveList_Col_SigSigra);
                grdCustomerActiveGridView.Columns.Add(grdCustomerActiveList_Col_Name);
                grdCustomerActiveGridView.Columns.Add(grdCustomerActiveList_Col_Surame);
                grdCustomerActiveGridView.Columns.Add(grdCustomerActiveList_Col_ArrivalDate);
                grdCustomerActiveGridView.Columns.Add(grdCustomerActiveList_Col_DepartureDate);
                grdCustomerActiveGridView.Columns.Add(grdCustomerActiveList_Col_StatePerson);
                grdCustomerActiveGridView.Columns.Add(grdCustomerListActive_Col_Ncards);
                // Hides the Guid column by index after it joins the collection. Index 0 refers to
                // Guid only while Guid stays the first column added.
                grdCustomerActiveGridView.Columns[0].Visible = false;
                #endregion

                #region Create GridView FormatConditions

                // Creates nine conditions, one per customer state. Each compares the StatePerson
                // cell using Equal, and ApplyToRow colors the whole row rather than just that
                // cell.
                DevExpress.XtraGrid.StyleFormatCondition styleFormatCondition1 = new DevExpress.XtraGrid.StyleFormatCondition();
                DevExpress.XtraGrid.StyleFormatCondition styleFormatCondition2 = new DevExpress.XtraGrid.StyleFormatCondition();
                DevExpress.XtraGrid.StyleFormatCondition styleFormatCondition3 = new DevExpress.XtraGrid.StyleFormatCondition();
                DevExpress.XtraGrid.StyleFormatCondition styleFormatCondition4 = new DevExpress.XtraGrid.StyleFormatCondition();
                DevExpress.XtraGrid.StyleFormatCondition styleFormatCondition5 = new DevExpress.XtraGrid.StyleFormatCondition();
                DevExpress.XtraGrid.StyleFormatCondition styleFormatCondition6 = new DevExpress.XtraGrid.StyleFormatCondition();
                DevExpress.XtraGrid.StyleFormatCondition styleFormatCondition7 = new DevExpress.XtraGrid.StyleFormatCondition();
                DevExpress.XtraGrid.StyleFormatCondition styleFormatCondition8 = new DevExpress.XtraGrid.StyleFormatCondition();
                DevExpress.XtraGrid.StyleFormatCondition styleFormatCondition9 = new DevExpress.XtraGrid.StyleFormatCondition();

                // Worked mapping: Prenotato gets RGB 253,238,187; CheckIn, Autorizzato and Attivo
                // share 166,238,166; InArrivo gets 186,241,241; InPartenza gets 213,213,255;
                // NonArrivato, Bloccato and Overtime share 255,189,189. A row whose state matches
                // none of these keeps the default row color. grdCustomerActiveListView_EndSorting
                // repeats the same RGB values by hand, so a color change here must be copied
                // there.
                styleFormatCondition1.Appearance.BackColor = System.Drawing.Color.FromArgb(253, 238, 187);
                styleFormatCondition1.Appearance.Options.UseBackColor = true;
                styleFormatCondition1.Column = grdCustomerActiveList_Col_StatePerson;
                styleFormatCondition1.Condition = DevExpress.XtraGrid.FormatConditionEnum.Equal;
                styleFormatCondition1.Value1 = ConstantsTranslatable.CustomerStatePrenotato;
                styleFormatCondition1.ApplyToRow = true;
                grdCustomerActiveGridView.FormatConditions.AddRange(new DevExpress.XtraGrid.StyleFormatCondition[] { styleFormatCondition1 });

                styleFormatCondition2.Appearance.BackColor = System.Drawing.Color.FromArgb(166, 238, 166);
                styleFormatCondition2.Appearance.Options.UseBackColor = true;
                styleFormatCondition2.Column = grdCustomerActiveList_Col_StatePerson;
                styleFormatCondition2.Condition = DevExpress.XtraGrid.FormatConditionEnum.Equal;
                styleFormatCondition2.Value1 = ConstantsTranslatable.CustomerStateCheckIn;
                styleFormatCondition2.ApplyToRow = true;
                grdCustomerActiveGridView.FormatConditions.AddRange(new DevExpress.XtraGrid.StyleFormatCondition[] { styleFormatCondition2 });

                styleFormatCondition3.Appearance.BackColor = System.Drawing.Color.FromArgb(186, 241, 241);
                styleFormatCondition3.Appearance.Options.UseBackColor = true;
                styleFormatCondition3.Column = grdCustomerActiveList_Col_StatePerson;
                styleFormatCondition3.Condition = DevExpress.XtraGrid.FormatConditionEnum.Equal;
                styleFormatCondition3.Value1 = ConstantsTranslatable.CustomerStateInArrivo;
                styleFormatCondition3.ApplyToRow = true;
                grdCustomerActiveGridView.FormatConditions.AddRange(new DevExpress.XtraGrid.StyleFormatCondition[] { styleFormatCondition3 });

                styleFormatCondition4.Appearance.BackColor = System.Drawing.Color.FromArgb(213, 213, 255);
                styleFormatCondition4.Appearance.Options.UseBackColor = true;
                styleFormatCondition4.Column = grdCustomerActiveList_Col_StatePerson;
                styleFormatCondition4.Condition = DevExpress.XtraGrid.FormatConditionEnum.Equal;
                styleFormatCondition4.Value1 = ConstantsTranslatable.CustomerStateInPartenza;
                styleFormatCondition4.ApplyToRow = true;
                grdCustomerActiveGridView.FormatConditions.AddRange(new DevExpress.XtraGrid.StyleFormatCondition[] { styleFormatCondition4 });

                styleFormatCondition5.Appearance.BackColor = System.Drawing.Color.FromArgb(255, 189, 189);
                styleFormatCondition5.Appearance.Options.UseBackColor = true;
                styleFormatCondition5.Column = grdCustomerActiveList_Col_StatePerson;
                styleFormatCondition5.Condition = DevExpress.XtraGrid.FormatConditionEnum.Equal;
                styleFormatCondition5.Value1 = ConstantsTranslatable.CustomerStateNonArrivato;
                styleFormatCondition5.ApplyToRow = true;
                grdCustomerActiveGridView.FormatConditions.AddRange(new DevExpress.XtraGrid.StyleFormatCondition[] { styleFormatCondition5 });

                styleFormatCondition6.Appearance.BackColor = System.Drawing.Color.FromArgb(255, 189, 189);
                styleFormatCondition6.Appearance.Options.UseBackColor = true;
                styleFormatCondition6.Column = grdCustomerActiveList_Col_StatePerson;
                styleFormatCondition6.Condition = DevExpress.XtraGrid.FormatConditionEnum.Equal;
                styleFormatCondition6.Value1 = ConstantsTranslatable.CustomerStateBloccato;
                styleFormatCondition6.ApplyToRow = true;
                grdCustomerActiveGridView.FormatConditions.AddRange(new DevExpress.XtraGrid.StyleFormatCondition[] { styleFormatCondition6 });

                styleFormatCondition7.Appearance.BackColor = System.Drawing.Color.FromArgb(166, 238, 166);
                styleFormatCondition7.Appearance.Options.UseBackColor = true;
                styleFormatCondition7.Column = grdCustomerActiveList_Col_StatePerson;
                styleFormatCondition7.Condition = DevExpress.XtraGrid.FormatConditionEnum.Equal;
                styleFormatCondition7.Value1 = ConstantsTranslatable.CustomerStateAutorizzato;
                styleFormatCondition7.ApplyToRow = true;
                grdCustomerActiveGridView.FormatConditions.AddRange(new DevExpress.XtraGrid.StyleFormatCondition[] { styleFormatCondition7 });

                styleFormatCondition8.Appearance.BackColor = System.Drawing.Color.FromArgb(255, 189, 189);
                styleFormatCondition8.Appearance.Options.UseBackColor = true;
                styleFormatCondition8.Column = grdCustomerActiveList_Col_StatePerson;
                styleFormatCondition8.Condition = DevExpress.XtraGrid.FormatConditionEnum.Equal;
                styleFormatCondition8.Value1 = ConstantsTranslatable.CustomerStateOvertime;
                styleFormatCondition8.ApplyToRow = true;
                grdCustomerActiveGridView.FormatConditions.AddRange(new DevExpress.XtraGrid.StyleFormatCondition[] { styleFormatCondition8 });

                styleFormatCondition9.Appearance.BackColor = System.Drawing.Color.FromArgb(166, 238, 166);
                styleFormatCondition9.Appearance.Options.UseBackColor = true;
                styleFormatCondition9.Column = grdCustomerActiveList_Col_StatePerson;
                styleFormatCondition9.Condition = DevExpress.XtraGrid.FormatConditionEnum.Equal;
                styleFormatCondition9.Value1 = ConstantsTranslatable.CustomerStateAttivo;
                styleFormatCondition9.ApplyToRow = true;
                grdCustomerActiveGridView.FormatConditions.AddRange(new DevExpress.XtraGrid.StyleFormatCondition[] { styleFormatCondition9 });
                #endregion

                #region Create cell column

                // Image combo editor for the presence cells. A cell value of 1 matches the single
                // item and is drawn centered as image 0 of GeneralGridImagesCollection; any other
                // value matches no item. The dropdown and its button are hidden and the editor is
                // read-only, so the cell only displays its value.
                DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox grdCustomerActiveList_Col_CPresence_ImageEdit = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
                grdCustomerActiveList_Col_CPresence_ImageEdit.SmallImages = GeneralGridImagesCollection;
                grdCustomerActiveList_Col_CPresence_ImageEdit.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.Never;
                grdCustomerActiveList_Col_CPresence_ImageEdit.ReadOnly = true;
                grdCustomerActiveList_Col_CPresence_ImageEdit.Buttons[0].Visible = false;
                grdCustomerActiveList_Col_CPresence_ImageEdit.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Presente", 1, 0));
                grdCustomerActiveList_Col_CPresence_ImageEdit.GlyphAlignment = DevExpress.Utils.HorzAlignment.Center;
                // Index 2 is the presence column, given the order in which the columns were added
                // above.
                grdCustomerActiveGridView.Columns[2].ColumnEdit = grdCustomerActiveList_Col_CPresence_ImageEdit;
                #endregion

                #region Global Style

                // Row, focused-cell, focused-row, header and view-caption text all take the shared
                // WCSStyle color and font. The focused row's back color is set to transparent
                // here, and EndSorting later replaces it with the color for the focused row's
                // state.
                grdCustomerActiveGridView.Appearance.FocusedCell.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdCustomerActiveGridView.Appearance.FocusedCell.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdCustomerActiveGridView.Appearance.FocusedRow.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdCustomerActiveGridView.Appearance.FocusedRow.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdCustomerActiveGridView.Appearance.Row.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdCustomerActiveGridView.Appearance.Row.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdCustomerActiveGridView.Appearance.HeaderPanel.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdCustomerActiveGridView.Appearance.HeaderPanel.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdCustomerActiveGridView.Appearance.ViewCaption.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdCustomerActiveGridView.Appearance.ViewCaption.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdCustomerActiveGridView.Appearance.FocusedRow.BackColor = System.Drawing.Color.Transparent;

                #endregion

                #region Events

                // Each handler is removed before it is added, so repeated calls to this method
                // leave exactly one subscription per event. Removing a handler that is not
                // attached does nothing.
                grdCustomerActiveGridView.MouseDown -= new System.Windows.Forms.MouseEventHandler(this.grdCustomerActiveGridView_MouseDown);
                grdCustomerActiveGridView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.grdCustomerActiveGridView_MouseDown);
                grdCustomerActiveGridView.FocusedRowChanged -= new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.grdCustomerActiveListView_FocusedRowChanged);
                grdCustomerActiveGridView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.grdCustomerActiveListView_FocusedRowChanged);
                grdCustomerActiveGridView.EndSorting -= new System.EventHandler(this.grdCustomerActiveListView_EndSorting);
                grdCustomerActiveGridView.EndSorting += new System.EventHandler(this.grdCustomerActiveListView_EndSorting);
                grdCustomerActiveGridView.CustomColumnSort -= new DevExpress.XtraGrid.Views.Base.CustomColumnSortEventHandler(this.grdCustomerActiveListView_CustomColumnSort);
                grdCustomerActiveGridView.CustomColumnSort += new DevExpress.XtraGrid.Views.Base.CustomColumnSortEventHandler(this.grdCustomerActiveListView_CustomColumnSort);
                #endregion
            }
            catch (Exception ex)
            {
                // BigLogger is read with the ?. operator, so when it is null the exception is
                // dropped with no record.
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// The grid raises this event only for columns whose SortMode is Custom, which here means
        /// the arrival and departure columns.
        /// </summary>
        private void grdCustomerActiveListView_CustomColumnSort(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnSortEventArgs e)
        {

            try
            {
                // e is passed by reference to SordDatetime, which works on the same event
                // arguments the grid reads back. Any exception from SordDatetime is logged and
                // does not leave this handler.
                SordDatetime(ref e);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// After a sort, this handler sets the focused-row appearance color from the state of
        /// whichever row now has focus. It uses the same RGB values as the format conditions, so
        /// the focused row keeps its state color instead of the transparent one set during setup.
        /// </summary>
        private void grdCustomerActiveListView_EndSorting(object sender, System.EventArgs e)
        {
            try
            {
                // Convert.ToString turns a null cell value into a string without throwing. The
                // branches below compare with ==, which compares string contents.
                string statePerson = Convert.ToString(grdCustomerActiveGridView.GetFocusedRowCellValue(grdCustomerActiveList_Col_StatePerson));

                // Eight states are handled here. CustomerStateAttivo and any text that matches no
                // branch leave the focused-row color unchanged: either transparent from setup, or
                // the color set by an earlier sort.
                if (statePerson == ConstantsTranslatable.CustomerStatePrenotato)
                {
                    grdCustomerActiveGridView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(253, 238, 187);
                }
                else if (statePerson == ConstantsTranslatable.CustomerStateCheckIn)
                {
                    grdCustomerActiveGridView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(166, 238, 166);
                }
                else if (statePerson == ConstantsTranslatable.CustomerStateInPartenza)
                {
                    grdCustomerActiveGridView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(213, 213, 255);
                }
                else if (statePerson == ConstantsTranslatable.CustomerStateInArrivo)
                {
                    grdCustomerActiveGridView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(186, 241, 241);
                }
                else if (statePerson == ConstantsTranslatable.CustomerStateNonArrivato)
                {
                    // NonArrivato, Bloccato and Overtime all map to 255,189,189, the same color as
                    // their three format conditions.
                    grdCustomerActiveGridView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(255, 189, 189);
                }
                else if (statePerson == ConstantsTranslatable.CustomerStateBloccato)
                {
                    grdCustomerActiveGridView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(255, 189, 189);
                }
                else if (statePerson == ConstantsTranslatable.CustomerStateAutorizzato)
                {
                    grdCustomerActiveGridView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(166, 238, 166);
                }
                else if (statePerson == ConstantsTranslatable.CustomerStateOvertime)
                {
                    grdCustomerActiveGridView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(255, 189, 189);
                }

            }
            catch (Exception ex)
            {
                // A failure while reading the cell or setting the color is only logged, and the
                // focused row keeps its previous color.
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        private void grdCustomerActiveListView_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {

        }
    }
}
