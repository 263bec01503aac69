/*
 * Removes rows from the room configuration form's five tabbed grids, cleans up when the form
 * closes, applies localized captions, sets grid row heights and disposes components. The delete
 * handler asks for confirmation and then acts on the focused row of whichever tab is selected,
 * removing it from the in-memory list bound to that grid. For addresses, thermostats, dimmer
 * gateways and blind actuators it also puts the ID in a deleted list and takes it out of the
 * matching added list, so the database changes wait until the form is saved. Closing unhooks two
 * ShowingEditor handlers, then clears and nulls every backing list. ml_UpdateControls reapplies
 * all captions through ml.ml_string and is unsubscribed from MLRuntime.LanguageChanged when the
 * form is disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraTab;
using BIG.Database.Classes;
using BIG.Database.WCS.DBClasses;
using Greatis.FormDesigner;
using MLRuntime;
using MultiLang;

namespace Melveto.WCS.Package
{
    public partial class RoomDetailDatapointConfiguration : RibbonForm
    {

        /// <summary>
        /// Runs only when the selected tab's grid has a focused row with a handle above -1. Any
        /// other state, such as no focus on that grid, makes the click do nothing, with no message
        /// shown.
        /// </summary>
        private void btnDeleteGenericAnalyticDevice_Click(object sender, EventArgs e)
        {
            // The confirmation text and caption are chosen before the prompt, so one MessageBox
            // call serves every tab.
            string _message;
            string _caption;

            // Se Tab Indirizzi è selezionato e una riga della grigda è selezionata oppure
            // Se Tab Termostati è selezionato e una riga della grigda è selezionata
            if (xtraTabControl1.SelectedTabPage == tabDatapoint && grdDatapointView.FocusedRowHandle > -1 || xtraTabControl1.SelectedTabPage == tabThermostat && grdThermostatsView.FocusedRowHandle > -1 || xtraTabControl1.SelectedTabPage == tabDALIGateway && grdDALIGatewaysView.FocusedRowHandle > -1 || xtraTabControl1.SelectedTabPage == tabBlindShutterActuator && grdBlindShutterActuatorsView.FocusedRowHandle > -1 || xtraTabControl1.SelectedTabPage == tabAssociatedEnvironments && grdAssociatedEnvironmentsView.FocusedRowHandle > -1)
            {
                // The environments tab gets disassociation wording because its branch only unlinks
                // entries from _associatedEnvironmentsList and records nothing for the save.
                if (xtraTabControl1.SelectedTabPage == tabAssociatedEnvironments && grdAssociatedEnvironmentsView.FocusedRowHandle > -1)
                {
                    // ml.ml_string takes a numeric key plus default text, which is presumably used
                    // when no translation is found; the key is passed as it stands.
                    _message = ml.ml_string(10453, "Sei veramente sicuro di voler disassociare questo ambiente?");
                    _caption = ml.ml_string(10454, "Disassociazione ambienti selezionati");
                }
                else
                {
                    _message = ml.ml_string(927, "Sei veramente sicuro di eliminare l'oggetto selezionato?");
                    _caption = ml.ml_string(928, "Eliminazione Oggetti Selezionati");
                }

                // richiedo conferma di eliminazione
                if (MessageBox.Show(_message, _caption, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // se sono in Tab Indirizzi
                    if (xtraTabControl1.SelectedTabPage == tabDatapoint)
                    {
                        // recupero indice dell'elemento relativo alla riga corrente
                        int _index = -1;
                        // Matches the focused row's object against the state boxes. If none
                        // matches, _index stays -1 and nothing is removed.
                        _index = _stateBoxes.FindIndex(stateBox => ReferenceEquals(stateBox, grdDatapointView.GetFocusedRow()));

                        // A focused row object found in no state box leaves _index at -1, and the
                        // whole address branch is skipped.
                        if (_index > -1)
                        {
                            // appendo l'address nella lista degli indirizzi da cancellare, che verranno cancellati nel salvataggio della scheda
                            List<BIGAddressDB> _addresses = null;
                            // The database lookup and the list removal share one try, so a failed
                            // lookup jumps to the catch before RemoveAt and the row stays in the
                            // grid.
                            try
                            {
                                // The where clause is built by doubling single quotes in
                                // AddressCommand and InstanceGuid. For example, a'b becomes
                                // ADDRESS='a''b'. A null value yields an empty string inside the
                                // quotes. If the query returns false, no ID is recorded, but the
                                // state box is still removed below.
                                if (Globals.BigQuery.GetAddressesByWhereClause("ADDRESS='" + _stateBoxes[_index].AddressCommand?.Replace("'", "''") + "' AND ADDRESSES.INSTANCEGUID='" + _stateBoxes[_index].InstanceGuid?.Replace("'", "''") + "'", out _addresses))
                                {
                                    // Only the first returned row's ID is queued. The actual
                                    // delete runs when the form is saved.
                                    _deletedAddress.Add(_addresses[0].ID);
                                    // An address added and deleted in the same session is dropped
                                    // from the added list, so saving neither inserts it nor keeps
                                    // it.
                                    if (_addedAddress.Contains(_addresses[0].ID))
                                    {
                                        _addedAddress.Remove(_addresses[0].ID);
                                    }
                                }

                                // The focused row is removed from the grid's bound list only after
                                // the deleted-ID bookkeeping. RefreshData then redraws the grid
                                // from that list.
                                _stateBoxes.RemoveAt(_index);
                                grdDatapointView.RefreshData();
                            }
                            catch (Exception ex)
                            {
                                // The failure is logged under a label naming the address branch,
                                // and the user sees no error.
                                Globals.BigLogger.LogException(ex, this.GetType().Name,
                                    "btnDeleteGenericAnalyticDevice_Click - ADDRESS");
                            }
                        }
                    }
                    // altrimenti se sono in Tab Termostati
                    else if (xtraTabControl1.SelectedTabPage == tabThermostat)
                    {
                        // The flag is set as soon as the thermostat deletion is confirmed, before
                        // the ID read or the list removal that could fail.
                        ThermostatChanged = true;

                        //recupero l'ID del Device
                        int _idDevice = Convert.ToInt32(grdThermostatsView.GetFocusedRowCellValue(grdThermostats_Col_DeviceID));

                        // appendo il Device nella lista dei termostati da cancellare, che verranno cancellati nel salvataggio della scheda
                        _deletedThermostat.Add(_idDevice);
                        // A thermostat added in this session is dropped from the added list so
                        // that saving does not insert it.
                        if (_addedThermostat.Contains(_idDevice))
                        {
                            _addedThermostat.Remove(_idDevice);
                        }

                        // recupero tutti gli elementi associati a questo thermostato
                        List<global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox> _thermostatStateBoxFound = _thermostatStateBoxes.FindAll(thermostatStateBox => thermostatStateBox.IDDevice == _idDevice);

                        // FindAll may return several state boxes for one device. Each is removed
                        // from _thermostatStateBoxes by its own reference, so rows for other
                        // devices stay.
                        try
                        {
                            // se ho trovato elementi associati alla scheda allora faccio un loop e li rimuovo dalla lista
                            if (_thermostatStateBoxFound != null && _thermostatStateBoxFound.Count > 0)
                            {
                                // The loop goes over the FindAll result, not the list being
                                // changed, so removing from _thermostatStateBoxes does not shift
                                // these indexes.
                                for (int i = 0; i < _thermostatStateBoxFound.Count; i++)
                                {
                                    _thermostatStateBoxes.Remove(_thermostatStateBoxFound[i]);
                                }
                            }

                            // Redraws the thermostat grid after all of that device's rows are
                            // gone.
                            grdThermostatsView.RefreshData();
                        }
                        catch (Exception ex)
                        {
                            // An exception here is logged under the thermostat label, and the
                            // deleted and added lists keep the changes already made above.
                            Globals.BigLogger.LogException(ex, this.GetType().Name,
                                "btnDeleteGenericAnalyticDevice_Click - THERMOSTAT");
                        }
                    }
                    // se sono in Tab DALI MODULATED LOAD
                    else if (xtraTabControl1.SelectedTabPage == tabDALIGateway)
                    {
                        //recupero l'ID del Device
                        int _idDevice = Convert.ToInt32(grdDALIGatewaysView.GetFocusedRowCellValue(grdDALIGateways_Col_DeviceID));

                        // appendo il Device nella lista delle DALI Gateway da cancellare, che verranno cancellati nel salvataggio della scheda
                        _deletedDALIGateway.Add(_idDevice);
                        // A gateway added in this session is dropped from the added list before
                        // its rows are removed.
                        if (_addedDALIGateway.Contains(_idDevice))
                        {
                            _addedDALIGateway.Remove(_idDevice);
                        }

                        // recupero tutti gli elementi associati a questo gateway
                        List<global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox> _daliGatewayStateBoxFound = _daliGatewayStateBoxes.FindAll(daliGatewayStateBox => daliGatewayStateBox.IDDevice == _idDevice);

                        // Removes every dimmer state box whose IDDevice matches, as the thermostat
                        // branch does, then refreshes the grid.
                        try
                        {
                            // se ho trovato elementi associati alla scheda allora faccio un loop e li rimuovo dalla lista
                            if (_daliGatewayStateBoxFound != null && _daliGatewayStateBoxFound.Count > 0)
                            {
                                // Iterates the separate FindAll result, so removing from
                                // _daliGatewayStateBoxes does not upset the loop.
                                for (int i = 0; i < _daliGatewayStateBoxFound.Count; i++)
                                {
                                    _daliGatewayStateBoxes.Remove(_daliGatewayStateBoxFound[i]);
                                }
                            }

                            // Redraws the dimmer grid from its updated list.
                            grdDALIGatewaysView.RefreshData();
                        }
                        catch (Exception ex)
                        {
                            // An exception here is logged under the DALI gateway label, and the
                            // deleted and added lists keep the changes already made above.
                            Globals.BigLogger.LogException(ex, this.GetType().Name,
                                "btnDeleteGenericAnalyticDevice_Click - DALI GATEWAY");
                        }
                    }
                    else if (xtraTabControl1.SelectedTabPage == tabBlindShutterActuator)
                    {
                        //recupero l'ID del Device
                        int _idDevice = Convert.ToInt32(grdBlindShutterActuatorsView.GetFocusedRowCellValue(grdBlindShutterActuators_Col_DeviceID));

                        // appendo il Device nella lista dei Blind Shutter Actuator da cancellare, che verranno cancellati nel salvataggio della scheda
                        _deletedBlindShutterActuator.Add(_idDevice);
                        // A blind actuator added in this session is dropped from the added list
                        // before its rows are removed.
                        if (_addedBlindShutterActuator.Contains(_idDevice))
                        {
                            _addedBlindShutterActuator.Remove(_idDevice);
                        }

                        // recupero tutti gli elementi associati a questo Blind Shutter Actuator
                        List<global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox> _blindShutterActuatorStateBoxFound = _blindShutterStateBoxes.FindAll(blindShutterActuatorStateBox => blindShutterActuatorStateBox.IDDevice == _idDevice);

                        // Every blind actuator state box with the device ID is removed from
                        // _blindShutterStateBoxes, which backs this grid.
                        try
                        {
                            // se ho trovato elementi associati alla scheda allora faccio un loop e li rimuovo dalla lista
                            if (_blindShutterActuatorStateBoxFound != null && _blindShutterActuatorStateBoxFound.Count > 0)
                            {
                                // Iterates the separate FindAll result, so removing from
                                // _blindShutterStateBoxes does not upset the loop.
                                for (int i = 0; i < _blindShutterActuatorStateBoxFound.Count; i++)
                                {
                                    _blindShutterStateBoxes.Remove(_blindShutterActuatorStateBoxFound[i]);
                                }
                            }

                            // Redraws the blind actuator grid from its updated list.
                            grdBlindShutterActuatorsView.RefreshData();
                        }
                        catch (Exception ex)
                        {
                            // An exception here is logged under the blind shutter actuator label,
                            // and the deleted and added lists keep the changes already made above.
                            Globals.BigLogger.LogException(ex, this.GetType().Name,
                                "btnDeleteGenericAnalyticDevice_Click - BLIND SHUTTER ACTUATOR");
                        }
                    }
                    // altrimenti se sono in Tab Ambienti Associati
                    else if (xtraTabControl1.SelectedTabPage == tabAssociatedEnvironments)
                    {
                        // This branch has no try, so a conversion error here escapes the handler.
                        // A null cell value converts to 0, and then only entries with ID 0 are
                        // removed.
                        int _idEnvironment = Convert.ToInt32(grdAssociatedEnvironmentsView.GetFocusedRowCellValue(grdAssociatedEnvironments_Col_EnvironmentID));
                        // RemoveAll removes every entry with that ID, including duplicates, and no
                        // deleted list is kept for environments.
                        _associatedEnvironmentsList.RemoveAll(el => el.ID == _idEnvironment);

                        // Redraws the environments grid from the trimmed list.
                        grdAssociatedEnvironmentsView.RefreshData();
                    }
                }
            }
        }

        /// <summary>
        /// Runs before the form closes. After this handler the five backing lists are null, so any
        /// later code that reads them must check for null first.
        /// </summary>
        private void RoomDetailDatapointConfiguration_FormClosing(object sender, FormClosingEventArgs e)
        {

            //Toglie tutti gli eventi scatenati manualmente
            this.grdThermostatsView.ShowingEditor -= new System.ComponentModel.CancelEventHandler(this.grdThermostatsView_ShowingEditor);
            // Only these two ShowingEditor handlers are detached here; other grid events are left
            // as they are.
            this.grdDatapointView.ShowingEditor -= new System.ComponentModel.CancelEventHandler(this.grdDatapointView_ShowingEditor);

            //Pulizia
            _stateBoxes?.Clear();
            // Clearing before nulling empties the list object for any other holder of a reference
            // to it, and nulling drops this form's own reference.
            _stateBoxes = null;

            _thermostatStateBoxes?.Clear();
            // Handled the same way as the datapoint list.
            _thermostatStateBoxes = null;

            _daliGatewayStateBoxes?.Clear();
            // Handled the same way as the datapoint list.
            _daliGatewayStateBoxes = null;

            _blindShutterStateBoxes?.Clear();
            // Handled the same way as the datapoint list.
            _blindShutterStateBoxes = null;

            _associatedEnvironmentsList?.Clear();
            // Handled the same way as the datapoint list.
            _associatedEnvironmentsList = null;
        }


        /// <summary>
        /// Sets every visible caption from ml.ml_string so the form can be relabelled when the
        /// language changes. Each grid reuses the same two keys for its navigator and group
        /// formats.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
            this.Text = ml.ml_string(219, "Modifica Supervisione");
            this.btnCancel.Text = ml.ml_string(37, "Esci");
            this.btnConfirmation.Text = ml.ml_string(62, "Conferma");
            this.btnDeleteBackGround.Text = ml.ml_string(211, "Elimina Sfondo");
            this.btnDeleteGenericAnalyticDevice.Text = ml.ml_string(216, "Cancella Oggetto");
            this.btnLoadChangeBackGround.Text = ml.ml_string(212, "Carica-Cambia Sfondo");
            this.btnNewGenericAnalyticDevice.Text = ml.ml_string(217, "Nuovo Oggetto");
            this.chkIsTemplate.Properties.Caption = ml.ml_string(10486, "Usa come Template");
            this.chkIsTemplate.Text = ml.ml_string(10487, "Usa come Template");
            // The {0} and {1} placeholders stay in the translated text so the navigator can fill
            // in the current record and the total.
            this.grdAssociatedEnvironmentsControl.EmbeddedNavigator.TextStringFormat = ml.ml_string(10161, "Record {0} of {1}");
            // The group-row format keeps its three placeholders and the [#image] marker in
            // whatever language is returned.
            this.grdAssociatedEnvironmentsView.GroupFormat = ml.ml_string(10162, "{0}: [#image]{1} {2}");
            this.grdBlindShutterActuatorsControl.EmbeddedNavigator.TextStringFormat = ml.ml_string(10161, "Record {0} of {1}");
            this.grdBlindShutterActuatorsView.GroupFormat = ml.ml_string(10162, "{0}: [#image]{1} {2}");
            this.grdDALIGatewaysControl.EmbeddedNavigator.TextStringFormat = ml.ml_string(10161, "Record {0} of {1}");
            this.grdDALIGatewaysView.GroupFormat = ml.ml_string(10162, "{0}: [#image]{1} {2}");
            this.grdDatapointControl.EmbeddedNavigator.TextStringFormat = ml.ml_string(10161, "Record {0} of {1}");
            this.grdDatapointView.GroupFormat = ml.ml_string(10162, "{0}: [#image]{1} {2}");
            this.grdThermostatsControl.EmbeddedNavigator.TextStringFormat = ml.ml_string(10161, "Record {0} of {1}");
            this.grdThermostatsView.GroupFormat = ml.ml_string(10162, "{0}: [#image]{1} {2}");
            this.labelControl1.Text = ml.ml_string(213, "Sfondo Generale");
            this.labelControl2.Text = ml.ml_string(10466, "Gestione Template per copia layout ambiente");
            this.lblTemplateDescription.Text = ml.ml_string(10450, "Nome Template");
            this.tabAssociatedEnvironments.Text = ml.ml_string(10485, "Ambienti associati al Template");
            this.tabBlindShutterActuator.Text = ml.ml_string(1395, "Attuatori tapparelle");
            this.tabDALIGateway.Text = ml.ml_string(1394, "Dimmer");
            this.tabDatapoint.Text = ml.ml_string(214, "Indirizzi/Oggetti");
            this.tabGeneral.Text = ml.ml_string(1, "Generale");
            this.tabThermostat.Text = ml.ml_string(215, "Termostati");

        }

        /// <summary>
        /// LanguageChanged is reached through the type name, so it is static. Unsubscribing stops a
        /// static event from keeping a reference to this disposed form.
        /// </summary>
        public void RoomDetailDatapointConfiguration_Disposed(object sender, EventArgs e)
        {
            MLRuntime.MLRuntime.LanguageChanged -= ml_UpdateControls;
        }

        /// <summary>
        /// Data rows in the datapoint grid are 45 pixels high. Group rows are left at the grid's
        /// default height.
        /// </summary>
        private void grdDatapointView_CalcRowHeight(object sender, RowHeightEventArgs e)
        {
            if (!(sender as GridView).IsGroupRow(e.RowHandle))
            {
                e.RowHeight = 45;
            }
        }

        /// <summary>
        /// Thermostat data rows are 30 pixels high. Group rows keep the default height.
        /// </summary>
        private void grdThermostatsView_CalcRowHeight(object sender, RowHeightEventArgs e)
        {
            if (!(sender as GridView).IsGroupRow(e.RowHandle))
            {
                e.RowHeight = 30;
            }
        }

        /// <summary>
        /// Dimmer data rows are 30 pixels high. Group rows keep the default height.
        /// </summary>
        private void grdDALIGatewaysView_CalcRowHeight(object sender, RowHeightEventArgs e)
        {
            if (!(sender as GridView).IsGroupRow(e.RowHandle))
            {
                e.RowHeight = 30;
            }
        }

        /// <summary>
        /// Blind actuator data rows are 30 pixels high. Group rows keep the default height.
        /// </summary>
        private void grdBlindShutterActuatorsView_CalcRowHeight(object sender, RowHeightEventArgs e)
        {
            if (!(sender as GridView).IsGroupRow(e.RowHandle))
            {
                e.RowHeight = 30;
            }
        }

        /// <summary>
        /// Repaints the whole datapoint view when it scrolls, so its 45-pixel rows are drawn again
        /// at their new positions.
        /// </summary>
        private void grdDatapointView_TopRowChanged(object sender, EventArgs e)
        {
            grdDatapointView.Invalidate();
        }

        /// <summary>
        /// Disposes designer components only on an explicit dispose. The base call runs in every
        /// case, whether or not components exists.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }


}
