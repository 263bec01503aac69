/*
 * Event handlers for a room's datapoint grid and its associated-environments grid, on a form whose
 * rows are kept in the _stateBoxes and _associatedEnvironmentsList fields. In the datapoint grid,
 * the image, click-action, command-address and state-address cells are edited through dialogs
 * instead of inline editors. Each handler finds the row's object, writes the chosen value to it,
 * then copies it into the focused grid cell so the grid and the object stay in step. The
 * environments grid is set up in code and bound to its list, and its dialog replaces the list's
 * contents in place. Every method here except the cancel handler catches and logs its own
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon;
using BIG.Database.WCS.DBClasses;
using BIG.Database.Classes;
using Environment = BIG.Database.Classes.BIGEnvironmentDB;
using BIGServer3;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace Melveto.WCS.Package
{
    public partial class RoomDetailDatapointConfiguration : RibbonForm
    {
        #region Events

        #region Datapoint Events

        /// <summary>
        /// Lets the user pick a file for the row's "on" image, store it as an image record in the
        /// database, and then point the focused state box at that record.
        /// </summary>
        private void grdDatapoint_pctImageOn_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog opens in the Icons folder under the program folder, and
                // RestoreDirectory puts the process's current directory back after the dialog
                // closes.
                ImageSelection.InitialDirectory = Path.Combine(Application.StartupPath, "Icons");
                // The filter text comes from the language table under key 587, with the given text
                // as fallback; FilterIndex 1 selects its first, image-only pair.
                ImageSelection.Filter = MultiLang.ml.ml_string(587, "File di Immagine (*.jpg;*.jpeg;*.bmp;*.png;*.gif)|*.jpg;*.jpeg;*.bmp;*.png;*.gif|All files (*.*)|*.*");
                ImageSelection.FilterIndex = 1;
                ImageSelection.RestoreDirectory = true;
                
                if (ImageSelection.ShowDialog() == DialogResult.OK)
                {
                    // The focused row is matched to its object in _stateBoxes before the image is
                    // saved, so a miss stores no image and changes nothing.
                    int position = _stateBoxes.FindIndex(stateBox => ReferenceEquals(stateBox, grdDatapointView.GetFocusedRow())); 
                    if (position > -1)
                    {
                        // The image is saved before it is assigned, because the new record's ID
                        // exists only after SaveChanges and is what the state box keeps.
                        BIGImageDB image = new BIGImageDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                        image.LoadFromFile(ImageSelection.FileName);
                        image.Name = Path.GetFileName(ImageSelection.FileName);
                        // Format is the extension without its dot, so "lamp.png" gives "png".
                        image.Format = Path.GetExtension(ImageSelection.FileName).Remove(0,1);
                        image.SaveChanges(Globals.CurrentUserLogged.Username);

                        // The state box keeps both the record ID and the bytes. The cell is then
                        // set from its ImageOn property, so the grid shows what the object holds.
                        _stateBoxes[position].IDImageOn = image.ID;
                        _stateBoxes[position].ImageByteArrayOn = image.GetByteArray();
                        grdDatapointView.SetFocusedRowCellValue(grdDatapoint_Col_ImageOn, _stateBoxes[position].ImageOn);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the dialog, file or database are logged and swallowed, which leaves
                // the row as it was.
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Same steps as the "on" image handler, but writes IDImageOff and ImageByteArrayOff and
        /// refreshes the ImageOff cell.
        /// </summary>
        private void grdDatapoint_pctImageOff_Click(object sender, EventArgs e)
        {
            try
            {
                ImageSelection.InitialDirectory = Path.Combine(Application.StartupPath, "Icons");
                ImageSelection.Filter = MultiLang.ml.ml_string(587, "File di Immagine (*.jpg;*.jpeg;*.bmp;*.png;*.gif)|*.jpg;*.jpeg;*.bmp;*.png;*.gif|All files (*.*)|*.*");
                ImageSelection.FilterIndex = 1;
                ImageSelection.RestoreDirectory = true;
                if (ImageSelection.ShowDialog() == DialogResult.OK)
                {
                    int position = _stateBoxes.FindIndex(stateBox => ReferenceEquals(stateBox, grdDatapointView.GetFocusedRow())); 
                    if (position > -1)
                    {
                        BIGImageDB image = new BIGImageDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                        image.LoadFromFile(ImageSelection.FileName);
                        image.Name = Path.GetFileName(ImageSelection.FileName);
                        image.Format = Path.GetExtension(ImageSelection.FileName).Remove(0, 1);
                        image.SaveChanges(Globals.CurrentUserLogged.Username);

                        _stateBoxes[position].IDImageOff = image.ID;
                        _stateBoxes[position].ImageByteArrayOff = image.GetByteArray();
                        grdDatapointView.SetFocusedRowCellValue(grdDatapoint_Col_ImageOff, _stateBoxes[position].ImageOff);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Runs before the grid opens an inline editor. For the click-action, command-address and
        /// state-address columns it cancels that editor and shows a dialog instead; other columns
        /// keep their normal editors.
        /// </summary>
        private void grdDatapointView_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                int position = -1;
                // A row whose Guid cell converts to a positive number is matched by ID. Otherwise
                // it is matched by the text of its command-address cell, so a row with Guid 0 is
                // found through its Command string.
                if (Convert.ToInt32(grdDatapointView.GetFocusedRowCellValue(grdDatapoint_Col_Guid)) > 0) position = _stateBoxes.FindIndex(stateBox => stateBox.ID == Convert.ToInt32(grdDatapointView.GetFocusedRowCellValue(grdDatapoint_Col_Guid)));
                else position = _stateBoxes.FindIndex(stateBox => stateBox.Command == grdDatapointView.GetFocusedRowCellValue(grdDatapoint_Col_CommandAddress).ToString());
                if (position > -1)
                {
                    if (grdDatapointView.FocusedColumn == grdDatapoint_Col_ClickActionName)
                    {
                        // Cancelled before any checks, so this column never gets an inline editor,
                        // even when the address lookup fails.
                        e.Cancel = true;
                        // ClickAction Popup
                        BIGAddressDB bigAddress = null;
                        // Nothing is offered when the command address is not found for the row's
                        // instance, or when it is read-only in the database.
                        if (Globals.BigQuery.GetAddressByInstanceGUIDAndAddress(_stateBoxes[position].AddressCommand, _stateBoxes[position].InstanceGuid, out bigAddress))
                        {
                            if (!bigAddress.ReadOnly)
                            {
                                ClickActionPopup.ClickMethod[] listaMetodi = new ClickActionPopup.ClickMethod[1];
                                // Only this first entry is translated by hand: a default language
                                // containing "it" gets the Italian label.
                                if (Globals.CurrentUserLogged.DefaultLanguage.Contains("it"))
                                {
                                    listaMetodi[0] = new ClickActionPopup.ClickMethod { Name = "Nessuna azione", Value = Globals.Method_NoActions };
                                }
                                else
                                {
                                    listaMetodi[0] = new ClickActionPopup.ClickMethod { Name = "No Actions", Value = Globals.Method_NoActions };
                                }

                                Address address = Globals.BIGSrv3.UserLoggedTree.Address2Address(_stateBoxes[position].InstanceGuid, _stateBoxes[position].AddressCommand);
                                if (address != null)
                                {
                                    // When the address is writable or has methods, "Popup" is
                                    // added, followed by each method that was read from the
                                    // database. A null method value becomes an empty string.
                                    if (!address.ReadOnly || address.MethodsCount > 0)
                                    {
                                        // The array has exactly one entry before this resize, so
                                        // index 1 is the new last slot.
                                        Array.Resize(ref listaMetodi, listaMetodi.Length + 1);
                                        listaMetodi[1] = new ClickActionPopup.ClickMethod { Name = "Popup", Value = Globals.Method_Popup };
                                        for (int nIndex = 0; nIndex < address.MethodsCount; nIndex++)
                                        {
                                            if (address.Methods(nIndex).ReadedFromDB)
                                            {
                                                Array.Resize(ref listaMetodi, listaMetodi.Length + 1);
                                                // Each resize adds a single slot at the upper bound.
                                                // An address with three methods, two of them read
                                                // from the database, ends with four entries: No
                                                // Actions, Popup and those two.
                                                listaMetodi[listaMetodi.GetUpperBound(0)] = new ClickActionPopup.ClickMethod { Name = address.Methods(nIndex).Name.ToString(), Value = address.Methods(nIndex).Value == null ? string.Empty : address.Methods(nIndex).Value.ToString() };
                                            }
                                        }
                                    }
                                }
                                address = null;

                                // The array always starts with "No Actions", and gets "Popup" only
                                // when the address is writable or has methods. With "No Actions"
                                // alone the popup is never shown.
                                if (listaMetodi.Length > 1)
                                {
                                    string methodValue = _stateBoxes[position].OnClick;
                                    // Only the text after the first "=" is passed as the
                                    // preselected value, so a stored "x=1" preselects "1"; a value
                                    // without "=" is passed whole.
                                    if (methodValue.IndexOf("=") > -1) methodValue = methodValue.Substring(methodValue.IndexOf("=") + 1);

                                    ClickActionPopup clickActionPopup = new ClickActionPopup(listaMetodi, methodValue);
                                    clickActionPopup.ShowDialog();

                                    if (clickActionPopup.Confirmation)
                                    {
                                        // The object stores the selected value, while the cell
                                        // shows the selected item's display text.
                                        _stateBoxes[position].OnClick = clickActionPopup.SelectedValue;
                                        grdDatapointView.SetFocusedRowCellValue(grdDatapoint_Col_ClickActionName, clickActionPopup.SelectedItem);
                                    }

                                    // A form shown with ShowDialog is not disposed when it closes,
                                    // so it is released here by hand.
                                    clickActionPopup.Close();
                                    clickActionPopup.Dispose();
                                    clickActionPopup = null;
                                }
                            }
                        }
                    }
                    else if (grdDatapointView.FocusedColumn == grdDatapoint_Col_CommandAddress)
                    {
                        e.Cancel = true;
                        // AddressSelection returns its choice through Globals.SelectedAddress, not
                        // through the form. The shared value is read right after confirmation,
                        // before anything else can change it.
                        AddressSelection frm = new AddressSelection();
                        frm.ShowDialog();
                        if (frm.Confirmation)
                        {
                            _stateBoxes[position].AddressCommand = Globals.SelectedAddress.Address;
                            _stateBoxes[position].AddressCommandName = Globals.SelectedAddress.Name;
                            // The cell shows the address and its name joined by a space, while the
                            // object keeps the two apart.
                            grdDatapointView.SetFocusedRowCellValue(grdDatapoint_Col_CommandAddress, Globals.SelectedAddress.Address + " " + Globals.SelectedAddress.Name);
                        }
                        frm.Close();
                        frm.Dispose();
                    }
                    else if (grdDatapointView.FocusedColumn == grdDatapoint_Col_StateAddress)
                    {
                        // Same dialog as for the command address, but the result goes to the
                        // state-address fields and cell.
                        e.Cancel = true;
                        AddressSelection frm = new AddressSelection();
                        frm.ShowDialog();
                        if (frm.Confirmation)
                        {
                            _stateBoxes[position].AddressState = Globals.SelectedAddress.Address;
                            _stateBoxes[position].AddressStateName = Globals.SelectedAddress.Name;
                            grdDatapointView.SetFocusedRowCellValue(grdDatapoint_Col_StateAddress, Globals.SelectedAddress.Address + " " + Globals.SelectedAddress.Name);
                        }
                        frm.Close();
                        frm.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        #endregion Datapoint Events

        #region Associated Environments Events

        /// <summary>
        /// Builds the associated-environments grid in code: layout, styling, its two columns, its
        /// editor hook and its data source. Each call adds the ShowingEditor handler again, so it
        /// should run once per form.
        /// </summary>
        private void LoadSettingsgrdAssociatedEnvironments()
        {
            try
            {
                grdAssociatedEnvironmentsControl.EmbeddedNavigator.Name = string.Empty;
                this.grdAssociatedEnvironmentsControl.MainView = this.grdAssociatedEnvironmentsView;

                // The row indicator stays on while grouping, filtering, column moving and the
                // column menus are all turned off, so the layout set here cannot be changed by the
                // user.
                this.grdAssociatedEnvironmentsView.OptionsView.ShowIndicator = true;
                this.grdAssociatedEnvironmentsView.OptionsView.ShowGroupPanel = false;
                this.grdAssociatedEnvironmentsView.OptionsView.ColumnAutoWidth = true;
                this.grdAssociatedEnvironmentsView.OptionsMenu.EnableColumnMenu = false;
                this.grdAssociatedEnvironmentsView.OptionsMenu.EnableFooterMenu = false;
                this.grdAssociatedEnvironmentsView.OptionsMenu.EnableGroupPanelMenu = false;
                this.grdAssociatedEnvironmentsView.OptionsCustomization.AllowColumnMoving = false;
                this.grdAssociatedEnvironmentsView.OptionsCustomization.AllowFilter = false;
                this.grdAssociatedEnvironmentsView.OptionsCustomization.AllowGroup = false;
                this.grdAssociatedEnvironmentsView.OptionsCustomization.AllowQuickHideColumns = false;

                // Rows are 30 pixels high with black grid lines. Cell, row, header and caption
                // text all use the shared WCS style colour and font.
                this.grdAssociatedEnvironmentsView.RowHeight = 30;
                this.grdAssociatedEnvironmentsView.Appearance.VertLine.BackColor = Color.Black;
                this.grdAssociatedEnvironmentsView.Appearance.HorzLine.BackColor = Color.Black;

                // Whole rows are selected, not single cells.
                this.grdAssociatedEnvironmentsView.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.RowSelect;

                this.grdAssociatedEnvironmentsView.Appearance.FocusedCell.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdAssociatedEnvironmentsView.Appearance.FocusedCell.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                this.grdAssociatedEnvironmentsView.Appearance.FocusedRow.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdAssociatedEnvironmentsView.Appearance.FocusedRow.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                this.grdAssociatedEnvironmentsView.Appearance.Row.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdAssociatedEnvironmentsView.Appearance.Row.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                this.grdAssociatedEnvironmentsView.Appearance.HeaderPanel.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdAssociatedEnvironmentsView.Appearance.HeaderPanel.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                this.grdAssociatedEnvironmentsView.Appearance.ViewCaption.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdAssociatedEnvironmentsView.Appearance.ViewCaption.Font = global::WCS.Globals.WCSStyle.GeneralFont;

                this.grdAssociatedEnvironmentsControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { this.grdAssociatedEnvironmentsView });
                this.grdAssociatedEnvironmentsView.GridControl = this.grdAssociatedEnvironmentsControl;
                this.grdAssociatedEnvironmentsView.Name = "grdAssociatedEnvironments";

                // The visible description column takes its caption from language key 10569 and
                // binds to the EnvironmentDescription property of the list items.
                this.grdAssociatedEnvironments_Col_EnvironmentDescription.Caption = MultiLang.ml.ml_string(10569, "Ambiente");
                this.grdAssociatedEnvironments_Col_EnvironmentDescription.FieldName = "EnvironmentDescription";
                this.grdAssociatedEnvironments_Col_EnvironmentDescription.Name = "grdAssociatedEnvironments_Col_EnvironmentDescription";
                this.grdAssociatedEnvironments_Col_EnvironmentDescription.Visible = true;
                this.grdAssociatedEnvironments_Col_EnvironmentDescription.VisibleIndex = 0;
                this.grdAssociatedEnvironments_Col_EnvironmentDescription.Width = 20;
                // 
                // grdAssociatedEnvironments_Col_EnvironmentID
                // 
                this.grdAssociatedEnvironments_Col_EnvironmentID.FieldName = "ID";
                this.grdAssociatedEnvironments_Col_EnvironmentID.Name = "grdAssociatedEnvironments_Col_EnvironmentID";
                this.grdAssociatedEnvironments_Col_EnvironmentID.Visible = false;
                this.grdAssociatedEnvironments_Col_EnvironmentID.VisibleIndex = 1;
                this.grdAssociatedEnvironments_Col_EnvironmentID.Width = 20;
               
                // Order in this array sets column indexes: 0 is the description and 1 is the ID,
                // which the next line hides again.
                this.grdAssociatedEnvironmentsView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
                this.grdAssociatedEnvironments_Col_EnvironmentDescription,                
                this.grdAssociatedEnvironments_Col_EnvironmentID});

                this.grdAssociatedEnvironmentsView.Columns[1].Visible = false;

                this.grdAssociatedEnvironmentsView.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.grdAssociatedEnvironmentsView_ShowingEditor);

                // The grid is bound to the list object itself. Later edits change that same list
                // in place, so the binding never has to be set again.
                grdAssociatedEnvironmentsControl.DataSource = _associatedEnvironmentsList;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Editing the description cell opens AddRoomArea in place of an inline editor. The dialog
        /// gets the current list, the custom-interface ID and the environment ID.
        /// </summary>
        private void grdAssociatedEnvironmentsView_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (grdAssociatedEnvironmentsView.FocusedColumn == grdAssociatedEnvironments_Col_EnvironmentDescription)
                {
                    e.Cancel = true;
                    // The dialog is given the current list, so it can start from the environments
                    // already associated.
                    AddRoomArea selectArea = new AddRoomArea(_associatedEnvironmentsList, _idCustomInterface, _idEnv);
                    selectArea.ShowDialog();
                    if (selectArea.Result)
                    {
                        // The list is cleared and refilled rather than replaced, so the grid stays
                        // bound to the same object. RefreshData is needed because a plain List<T>
                        // does not tell the grid that it has changed.
                        _associatedEnvironmentsList.Clear();
                        _associatedEnvironmentsList.AddRange(selectArea.SelectedRoomAccesses);
                        grdAssociatedEnvironmentsView.RefreshData();
                    }
                    // Runs whether or not the dialog was confirmed, so the modal form is always
                    // released.
                    selectArea.Close();
                    selectArea.Dispose();
                    selectArea = null;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        #endregion Associated Environments Events

        /// <summary>
        /// Sets Confirmation to false before closing, so code that reads Confirmation after the
        /// form closes treats the edits as discarded.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Confirmation = false;
            this.Close();
        }
        #endregion  Events
    }
}
