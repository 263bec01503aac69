/*
 * Edits the custom interface of the room or master-zone detail view on the main form. Label
 * overlays show which address function each state box is bound to, and the datapoint configuration
 * dialog saves a chosen background. A reset deletes the saved state boxes and their custom
 * interface in one transaction, and the previous and next buttons cycle through the supervisions.
 * Across these methods, grpVistaDettaglioCamera.Tag holds the BIGEnvironmentDB or BIGMasterZoneDB
 * being shown, and scrlcVistaDettaglioCamera holds its widgets. CreateFunctionLabels sets
 * Globals.IsCustomInterfaceSelectingFunction and fills _tooltipsStateBoxFunction.
 * DisposeFunctionLabels acts only while that flag is set, so the two calls work as a pair.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

using BIG.Database.Classes;
using BIG.Database.WCS.DBClasses;
using BIG.Static;
using BIG.Static.Enum;

using DBClasses = BIG.Database.WCS.DBClasses;

using Melveto.WCSComponents;
using WCS.Globals;

namespace Melveto.WCS.Package
{
    public partial class MainForm : RibbonForm
    {
        #region Private Methods

        /// <summary>
        /// Creates the function labels
        /// </summary>
        private void CreateFunctionLabels()
        {
            // Reused for every FindIndex result below; -1 means the widget's ID was not found in
            // the matching list.
            int CountIndex;
            // -1 marks a widget with no function; it is reset for each control so values never
            // carry over from the previous widget.
            int IDFunction =-1;
            WCSLabel currentToolTip;
            String strTextToolTip;
            // Database ID of the current widget; it stays -1 for controls that are not one of the
            // three widget types handled below.
            int idStateBox =-1;

            // One list per widget kind, each filled by a query for the same environment; the
            // dimmer list uses the DALI gateway state box type.
            List<global::BIG.Database.WCS.DBClasses.WCSStateBox> listSB;
            List<global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox> listSBTermostato;
            List<global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox> listSBDALIGateway;
            List<global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox> listSBDimmer;
            List<global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox> listSBBlindShutterActuator;
            // Receives the address function looked up by ID, whose name becomes the label text.
            BIGAddressFunctionDB cAddressZ = null;
            BIGEnvironmentDB cEnvironment;
            // Widget kind stored in each label's tag, together with the state box ID and function
            // ID.
            MelvetoWCS_WidgetKind assetType;

            try
            {
                CountIndex = 0;
                // The flag is set before anything can fail, so DisposeFunctionLabels will still
                // run its cleanup even if the rest of this method throws.
                Globals.IsCustomInterfaceSelectingFunction = true;
                listSB = null;
                listSBTermostato = null;
                listSBDALIGateway = null;
                listSBDimmer = null;
                listSBBlindShutterActuator = null;
                // The cast assumes an environment is shown; with a master zone in the Tag it
                // throws, the catch logs it, and no labels are created.
                cEnvironment = (BIGEnvironmentDB)grpVistaDettaglioCamera.Tag;
                Globals.BigQuery.WCSGetStateBoxesByIDEnvironment(cEnvironment.ID, false, out listSB);
                Globals.BigQuery.WCSGetThermostatStateBoxesByIDEnvironment(cEnvironment.ID, false, out listSBTermostato);
                Globals.BigQuery.WCSGetDALIGatewayStateBoxesByIDEnvironment(cEnvironment.ID, false, out listSBDALIGateway, true);
                Globals.BigQuery.WCSGetDimmerStateBoxesByIDEnvironment(cEnvironment.ID, false, out listSBDimmer);
                Globals.BigQuery.WCSGetBlindShutterActuatorStateBoxesByIDEnvironment(cEnvironment.ID, false, out listSBBlindShutterActuator);

                // Every widget in the detail container gets one label; the labels themselves are
                // skipped by the type test so they are never labelled again.
                foreach (Control thisControl in scrlcVistaDettaglioCamera.Controls)
                {
                    // The type tests are exact, so subclasses are not matched; any other control
                    // still gets a label, with ID -1, kind Address and empty text.
                    if (thisControl.GetType() != typeof(WCSLabel))
                    {
                        IDFunction = -1; 
                        idStateBox =-1;
                        assetType = MelvetoWCS_WidgetKind.Address;

                        // The StateBox flags are tested in order (DALI gateway, dimmer, blind
                        // shutter, then generic), and the first one that is true decides which
                        // list is searched.
                        if (thisControl.GetType() == typeof(StateBox))
                        {
                            StateBox tmp = (StateBox)thisControl;
                            idStateBox = tmp.DBID;

                            if (tmp.IsDALIGateway)
                            {
                                assetType = MelvetoWCS_WidgetKind.DALIGateway;
                                CountIndex = listSBDALIGateway.FindIndex(stateBox => stateBox.ID == idStateBox);
                                if (CountIndex > -1)
                                {
                                    IDFunction = listSBDALIGateway[CountIndex].Function;
                                }
                            }
                            else if (tmp.IsDimmer)
                            {
                                // A dimmer is recorded with the DALIGateway kind, but its ID is
                                // searched in the dimmer list.
                                assetType = MelvetoWCS_WidgetKind.DALIGateway;
                                CountIndex = listSBDimmer.FindIndex(stateBox => stateBox.ID == idStateBox);
                                if (CountIndex > -1)
                                {
                                    IDFunction = listSBDimmer[CountIndex].Function;
                                }
                            }
                            else if (tmp.IsBlindShutterActuator)
                            {
                                assetType = MelvetoWCS_WidgetKind.BlindShutterActuator;
                                CountIndex = listSBBlindShutterActuator.FindIndex(stateBox => stateBox.ID == idStateBox);
                                if (CountIndex > -1)
                                {
                                    IDFunction = listSBBlindShutterActuator[CountIndex].Function;
                                }
                            }
                            else
                            {
                                // A plain state box is looked up in the general state box list; if
                                // the ID is not there, IDFunction stays -1.
                                CountIndex = listSB.FindIndex(stateBox => stateBox.ID == idStateBox);
                                if (CountIndex > -1)
                                    IDFunction = listSB[CountIndex].Function;
                            }
                        }
                        else if (thisControl.GetType() == typeof(ThermostatStateBox))
                        {
                            // A full thermostat widget is matched by its DBID against the
                            // thermostat state box IDs.
                            idStateBox = ((ThermostatStateBox)thisControl).DBID;
                            assetType = MelvetoWCS_WidgetKind.Thermostat;
                            CountIndex = listSBTermostato.FindIndex(thermostatStateBox => thermostatStateBox.ID == idStateBox);
                            if (CountIndex > -1)
                                IDFunction = listSBTermostato[CountIndex].Function;
                        }
                        else if (thisControl.GetType() == typeof(ThermostatStateBoxSemplified))
                        {
                            // A simplified thermostat is matched by DeviceID instead of DBID,
                            // against the same thermostat list.
                            idStateBox = ((ThermostatStateBoxSemplified)thisControl).DeviceID;
                            assetType = MelvetoWCS_WidgetKind.Thermostat;
                            CountIndex = listSBTermostato.FindIndex(thermostatStateBox => thermostatStateBox.ID == idStateBox);
                            if (CountIndex > -1)
                                IDFunction = listSBTermostato[CountIndex].Function;
                        }

                        // Text stays empty unless the ID is positive and the address function
                        // lookup succeeds; so IDs 0 and -1 both give an empty label.
                        strTextToolTip = "";
                        if (IDFunction > 0 && Globals.BigQuery.GetAddressFunctionByID(IDFunction, out cAddressZ))
                            strTextToolTip = cAddressZ.Name;

                        // Each label is CUSTOM_BOX_WIDTH by 30 and offset 27 right and 25 down
                        // from its widget; a widget at (100, 200) puts its label at (127, 225).
                        // Its name is "lblSB" plus the state box ID, so ID 42 gives "lblSB42", and
                        // unmatched controls all share the name "lblSB-1".
                        currentToolTip = new WCSLabel
                        {
                            BackColor = Globals.BackGroundColorFloatingLabel,
                            DefaultBackColor = Globals.BackGroundColorFloatingLabel,
                            HoverBackColor = Globals.BackGroundColorFocusedFloatingLabel,
                            EmptyBackColor = Globals.BackGroundColorEmptyFloatingLabel,
                            HoverEmptyBackColor = Globals.BackGroundColorFocusedEmptyFloatingLabel,
                            Name = $"lblSB{idStateBox}",
                            Text = strTextToolTip,
                            Font = new Font(global::WCS.Globals.WCSStyle.GeneralFont_FamilyName, 14, FontStyle.Bold),
                            Padding = new Padding(5, 2, 5, 2),
                            MinimumSize = new Size(CUSTOM_BOX_WIDTH, 30),
                            Size = new Size(CUSTOM_BOX_WIDTH, 30),
                            Location = new Point(thisControl.Location.X + 27, thisControl.Location.Y + 25),
                            Tag = new FunctionLabelTag(assetType, idStateBox, IDFunction),
                            BorderStyle = BorderStyles.Simple
                        };

                        // The click handler receives the label, whose tag carries the kind, state
                        // box ID and function ID.
                        currentToolTip.Click += flblFunctionLabel_Click;
                        // The list keeps the labels so DisposeFunctionLabels can find and dispose
                        // them later; this method appends to it and never clears it.
                        _tooltipsStateBoxFunction.Add(currentToolTip);
                    }
                }

                // BringToFront in the loop places each label above the widget it overlaps, so
                // clicks reach the label rather than the widget.
                scrlcVistaDettaglioCamera.Controls.AddRange(_tooltipsStateBoxFunction.ToArray());
                foreach (var item in _tooltipsStateBoxFunction)
                {
                    scrlcVistaDettaglioCamera.Controls.Add(item);
                    item.BringToFront();
                }
            }
            catch (Exception ex)
            {
                // Labels created before a failure stay in the list and the flag stays set, so
                // DisposeFunctionLabels can still remove them.
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Dispose of the function labels
        /// </summary>
        private void DisposeFunctionLabels()
        {
            try
            {
                // A second call, or a call with no labels created, does nothing, because the first
                // call clears the flag.
                if (Globals.IsCustomInterfaceSelectingFunction)
                {
                    // Pending function operations are thrown away whenever the labels are removed.
                    WCSAddressManager.FunctionOperationsPending.Clear();
                    Globals.IsCustomInterfaceSelectingFunction = false;

                    // Disposing a WinForms control also removes it from its parent, so the labels
                    // leave the detail container here.
                    foreach (WCSLabel functionTooltip in _tooltipsStateBoxFunction)
                        functionTooltip.Dispose();

                    // The list is emptied because CreateFunctionLabels only appends; without this,
                    // the next session would dispose labels twice and keep stale entries.
                    _tooltipsStateBoxFunction.Clear();
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Datpoint change configuration management for statebox
        /// </summary>
        private void OpenDatapointConfiguration()
        {
            // The connection is created outside the try so the finally block can close it; it is
            // only opened for the UPDATE of the background.
            SqlConnection myConnection = new SqlConnection();
            SqlCommand myCommand;
            RoomDetailDatapointConfiguration configuration = null;
            BIGDeviceDB currentDevice = null;

            try
            {
                myConnection.ConnectionString = Globals.BigQuery.ConnectionString;
                myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;


                // The dialog is only offered while state boxes are being moved; in any other view
                // the method does nothing.
                if (_currentView == SupervisionView.MoveStateboxes)
                {
                    // The exact type of the Tag picks the branch; any other Tag is treated as a
                    // BIGMasterZoneDB in the else branch.
                    if (grpVistaDettaglioCamera.Tag.GetType() == typeof(BIGEnvironmentDB))
                    {
                        int idEnvironment = ((BIGEnvironmentDB)grpVistaDettaglioCamera.Tag).ID;

                        // query the ID of the custom interface
                        String sQuery = $"SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT={idEnvironment}";
                        // The custom interface row for the environment gives the ID that the
                        // dialog edits.
                        int currentIDCustomInterface = Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue(sQuery));

                        // The last argument is true only for an environment whose type is virtual
                        // thermostat.
                        configuration = new RoomDetailDatapointConfiguration(
                            DetailDataPointSubjet.Environment,
                            currentIDCustomInterface,
                            idEnvironment,
                            scrlcVistaDettaglioCamera.Width,
                            scrlcVistaDettaglioCamera.BackgroundImage,
                            Size,
                            ((BIGEnvironmentDB)grpVistaDettaglioCamera.Tag).TypeEnvironment == EnvironmentType.TermostatoVirtuale);
                    }
                    else
                    {
                        // The permission check guards only the master-zone branch; when it fails,
                        // the method returns before any dialog is created.
                        if (!Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ViewCustomization))
                        {
                            MessageBox.Show(MultiLang.ml.ml_string(967, "Non si possiedono i diritti per accedere a nessuna delle sezioni della finestra di modifica!!!"));
                            return;
                        }

                        int idMasterZone = ((BIGMasterZoneDB)grpVistaDettaglioCamera.Tag).ID;

                        // query the ID of the custom interface
                        String sQuery = $"SELECT ID FROM CUSTOM_INTERFACE WHERE ID_MASTERZONE={idMasterZone}";
                        int currentIDCustomInterface = Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue(sQuery));

                        configuration = new RoomDetailDatapointConfiguration(
                            DetailDataPointSubjet.MasterZone,
                            currentIDCustomInterface,
                            idMasterZone,
                            scrlcVistaDettaglioCamera.Width,
                            scrlcVistaDettaglioCamera.BackgroundImage,
                            Size,
                            false);
                    }

                    // Modal call: the code below runs only after the dialog closes, and
                    // Confirmation tells whether the user accepted.
                    configuration.ShowDialog();
                    if (configuration.Confirmation)
                    {
                        // The literal text "NULL" goes straight into the UPDATE, so without a
                        // chosen background the column is set to SQL NULL.
                        String iDBack = "NULL";
                        if (configuration.CurrentBackGround != null)
                        {
                            // The chosen background is stored as a new image row; the hash is
                            // computed before saving, and the saved ID is then written into
                            // CUSTOM_INTERFACE.
                            BIGImageDB newBackgroundImage = new BIGImageDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive)
                            {
                                Name = "Background_CustomInterface",
                                Format = ""
                            };

                            newBackgroundImage.SetByteArray(Conversion.ConvertImageToByte(configuration.CurrentBackGround));
                            newBackgroundImage.CalculateHashCode();
                            newBackgroundImage.SaveChanges(Globals.CurrentUserLogged.Username);
                            iDBack = newBackgroundImage.ID.ToString();
                        }

                        if (grpVistaDettaglioCamera.Tag.GetType() == typeof(BIGEnvironmentDB))
                        {
                            BIGEnvironmentDB myEnvi = (BIGEnvironmentDB)grpVistaDettaglioCamera.Tag;

                            // A thermostat change clears the cached zone views that show
                            // thermostats: All and TemperatureRoom for a room,
                            // TemperatureCommonArea for a common area.
                            if (configuration.ThermostatChanged)
                            {
                                if (myEnvi.TypeEnvironment == EnvironmentType.Room)
                                {
                                    //Board has recalculated as both common areas and thermostat temperatures can change
                                    WCSZonesManagement.Instance.ClearViewSaveData(ZonesManagementView.All);
                                    WCSZonesManagement.Instance.ClearViewSaveData(ZonesManagementView.TemperatureRoom);
                                }
                                else if (myEnvi.TypeEnvironment == EnvironmentType.CommonArea)
                                {
                                    WCSZonesManagement.Instance.ClearViewSaveData(ZonesManagementView.TemperatureCommonArea);
                                }
                            }

                            // Whichever cached summary views are still available have their
                            // thermostat names refreshed for this environment only; boxes of other
                            // environments are left as they are.
                            if (WCSZonesManagement.Instance.GetViewSaveData(ZonesManagementView.All, out WCSZonesManagementView environmentsSummaryBoxes) && environmentsSummaryBoxes.GetControlsList(out List<Control> collEnvironmentsSummaryBoxes))
                            {
                                foreach (Control thisSummaryBox in collEnvironmentsSummaryBoxes)
                                {
                                    // Each summary box's Tag must be a GenericAnalyticDevice; its
                                    // RelatedEnvironment ID is compared with the edited
                                    // environment.
                                    var tmpEnvironment = ((thisSummaryBox.Tag as AnalyticDevice.GenericAnalyticDevice).RelatedEnvironment);
                                    var sb = thisSummaryBox as SummaryBox;

                                    if (tmpEnvironment.ID == myEnvi.ID)
                                    {
                                        // Each thermostat name is reloaded from its device's
                                        // custom description; if the device lookup fails, the old
                                        // name is kept.
                                        for (int j = 0; j < ((ThermostatSummaryBox)sb).Thermostats.Count(); j++)
                                        {
                                            if (Globals.BigQuery.GetDeviceByID(((ThermostatSummaryBox)sb).Thermostats[j].IDDevice, out currentDevice))
                                                ((ThermostatSummaryBox)sb).Thermostats[j].ThermostatName = currentDevice.GetCustomDescription(((ThermostatSummaryBox)sb).Thermostats[j].CustomDescriptionKey);
                                        }
                                    }
                                }
                            }

                            if(WCSZonesManagement.Instance.GetViewSaveData(ZonesManagementView.TemperatureRoom, out WCSZonesManagementView room) && room.GetControlsList(out List<Control> temperatureRooms))
                            {
                                foreach (Control thisSummaryBox in temperatureRooms)
                                {
                                    var tmpEnvironment = ((thisSummaryBox.Tag as AnalyticDevice.GenericAnalyticDevice).RelatedEnvironment);
                                    // The box is taken as ThermostatBox and then cast to
                                    // ThermostatSummaryBox to reach its thermostat list.
                                    var sb = thisSummaryBox as ThermostatBox;

                                    if (tmpEnvironment.ID == myEnvi.ID)
                                    {
                                        for (int j = 0; j < ((ThermostatSummaryBox)sb).Thermostats.Count(); j++)
                                        {
                                            if (Globals.BigQuery.GetDeviceByID(((ThermostatSummaryBox)sb).Thermostats[j].IDDevice, out currentDevice))
                                                ((ThermostatSummaryBox)sb).Thermostats[j].ThermostatName = currentDevice.GetCustomDescription(((ThermostatSummaryBox)sb).Thermostats[j].CustomDescriptionKey);
                                        }
                                    }
                                }
                            }

                            if (WCSZonesManagement.Instance.GetViewSaveData(ZonesManagementView.TemperatureCommonArea, out WCSZonesManagementView commonArea) && commonArea.GetControlsList(out List<Control> temperatureCommonAreas))
                            {
                                foreach (Control thisSummaryBox in temperatureCommonAreas)
                                {
                                    var tmpEnvironment = ((thisSummaryBox.Tag as AnalyticDevice.GenericAnalyticDevice).RelatedEnvironment);
                                    // Same refresh as above, for the common-area temperature view.
                                    var sb = thisSummaryBox as ThermostatBox;

                                    if (tmpEnvironment.ID == myEnvi.ID)
                                    {
                                        for (int j = 0; j < ((ThermostatSummaryBox)sb).Thermostats.Count(); j++)
                                        {
                                            if (Globals.BigQuery.GetDeviceByID(((ThermostatSummaryBox)sb).Thermostats[j].IDDevice, out currentDevice))
                                                ((ThermostatSummaryBox)sb).Thermostats[j].ThermostatName = currentDevice.GetCustomDescription(((ThermostatSummaryBox)sb).Thermostats[j].CustomDescriptionKey);
                                        }
                                    }
                                }
                            }


                            // The connection is opened only for this single update and closed
                            // right away; the finally block covers an exception in between.
                            myConnection.Open();
                            myCommand.CommandText = $"UPDATE CUSTOM_INTERFACE SET BACKGROUND_ID_IMAGE={iDBack} WHERE ID_ENVIRONMENT={myEnvi.ID}";
                            myCommand.ExecuteNonQuery();
                            myConnection.Close();

                            // The shown environment's position in the supervision list is found
                            // again, and the view is reloaded so the new background and widgets
                            // appear.
                            _currentIndexEnvironmentShown = _listIndexSupervisioni.FindIndex(id => id == ((BIGEnvironmentDB)grpVistaDettaglioCamera.Tag).ID);
                            LoadSupervisionAtCurrentIndex();
                        }
                        else
                        {
                            myConnection.Open();
                            myCommand.CommandText = $"UPDATE CUSTOM_INTERFACE SET BACKGROUND_ID_IMAGE={iDBack} WHERE ID_MASTERZONE={((BIGMasterZoneDB)grpVistaDettaglioCamera.Tag).ID}";
                            myCommand.ExecuteNonQuery();
                            myConnection.Close();

                            // For a master zone, the wait form is shown and the ribbon disabled
                            // before DoEvents, so the form paints before LoadMasterZone blocks the
                            // UI thread.
                            Globals.frmMessageWaiting.DisplayFormShow(MultiLang.ml.ml_string(956, "Caricamento Visualizzazione Selezionata"), ConstantsTranslatable.MessagePleaseWait);
                            ribbon.Enabled = false;
                            Globals.LoadCaselline = true;
                            Application.DoEvents();
                            // The container stays hidden while it is rebuilt; the buttons, ribbon
                            // and wait form are then restored in reverse order.
                            scrlcVistaDettaglioCamera.Visible = false;
                            pnButtonsRoomDetails.Enabled = false;
                            LoadMasterZone((BIGMasterZoneDB)grpVistaDettaglioCamera.Tag);
                            pnButtonsRoomDetails.Enabled = true;
                            scrlcVistaDettaglioCamera.Visible = true;
                            ribbon.Enabled = true;
                            CloseFormWaiting();
                            Globals.LoadCaselline = false;
                        }
                    }
                    // The dialog is closed and disposed after both confirm and cancel.
                    configuration.Close();
                    configuration.Dispose();
                    configuration = null;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
            finally
            {
                // This closes the connection if an exception struck after Open but before Close.
                if (myConnection != null && myConnection.State != ConnectionState.Closed)
                    myConnection.Close();
            }
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// Event for the move statebox functionality
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void btnMoveStateBoxes_Click(object sender, EventArgs e)
        {
            // Switching to the MoveStateboxes view is what allows OpenDatapointConfiguration to
            // act.
            ChangeSupervisionView(SupervisionView.MoveStateboxes);
        }

        /// <summary>
        /// Event to the open of the configuration window
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void btnDatapointConfiguration_Click(object sender, EventArgs e)
        {
            OpenDatapointConfiguration();
        }

        /// <summary>
        /// Event on the reload the custom interface function with deletion of the save 
        /// is based on the ETS project
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void btnReloadFromETSConfiguration_Click(object sender, EventArgs e)
        {
            // The connection is opened only after the user confirms, and all deletes share one
            // transaction on it.
            SqlConnection myConnection = new SqlConnection();
            SqlCommand myCommand;
            SqlDataReader dataReader = null;
            SqlTransaction transaction = null;
            string sQuery;

            try
            {
                myConnection.ConnectionString = Globals.BigQuery.ConnectionString;
                myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;

                // Nothing happens unless the user answers Yes; the customisations are lost for
                // good.
                if (MessageBox.Show(MultiLang.ml.ml_string(973, "Sei veramente sicuro di voler rigenerare tale supervisione in base alla configurazione ETS perdendo così tutte le personalizzazioni effettuate?"), MultiLang.ml.ml_string(974, "Ricarica da Configurazione ETS"), MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // The view is taken apart before the reload: the designer is stopped, the
                    // button text reset, and the background and all widgets removed.
                    designer1.Active = false;
                    pnButtonsRoomDetails.Enabled = false;
                    btnMoveStateboxes.Text = ConstantsTranslatable.BtnMoveSaveTextMove;
                    scrlcVistaDettaglioCamera.BackgroundImage = null;
                    scrlcVistaDettaglioCamera.Controls.Clear();
                    scrlcVistaDettaglioCamera.Visible = false;
                    grpVistaDettaglioCamera.Visible = true;
                    Globals.frmMessageWaiting.DisplayFormShow(MultiLang.ml.ml_string(956, "Caricamento Visualizzazione Selezionata"), ConstantsTranslatable.MessagePleaseWait);
                    ribbon.Enabled = false;
                    grpVistaDettaglioCamera.Enabled = false;
                    Globals.LoadCaselline = true;
                    // DoEvents lets the wait form and the disabled controls repaint before the
                    // long database work starts.
                    Application.DoEvents();

                    myConnection.Open();
                    // Running every DELETE in one transaction means a failure part way through
                    // leaves all the rows in place after the rollback.
                    transaction = myConnection.BeginTransaction();
                    myCommand.Transaction = transaction;
                    if (grpVistaDettaglioCamera.Tag.GetType() == typeof(BIGEnvironmentDB))
                    {
                        BIGEnvironmentDB myEnvi = (BIGEnvironmentDB)grpVistaDettaglioCamera.Tag;

                        // The cached zone views are cleared as in OpenDatapointConfiguration,
                        // because the regenerated room can change the thermostat values they show.
                        if (myEnvi.TypeEnvironment == EnvironmentType.Room)
                        {
                            //Board has recalculated as both common areas and thermostat temperatures can change
                            WCSZonesManagement.Instance.ClearViewSaveData(ZonesManagementView.All);
                            WCSZonesManagement.Instance.ClearViewSaveData(ZonesManagementView.TemperatureRoom);
                        }
                        else if (myEnvi.TypeEnvironment == EnvironmentType.CommonArea)
                        {
                            WCSZonesManagement.Instance.ClearViewSaveData(ZonesManagementView.TemperatureCommonArea);
                        }

                        Globals.BigLogger.Log(99, $"ReloadFromETSConfiguration: restore default View for room '{myEnvi.NRoom}'");

                        String idEnvironment = myEnvi.ID.ToString();

                        // DELETE THE CUSTOM INTERFACE STATEBOXES
                        sQuery = $"DELETE WCS_STATEBOX WHERE ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT={idEnvironment})";
                        myCommand.CommandText = sQuery;
                        myCommand.ExecuteNonQuery();

                        // DELETE THE CUSTOM INTERFACE THERMOSTAT STATEBOXES
                        sQuery = $"DELETE WCS_THERMOSTAT_STATEBOX WHERE ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT={idEnvironment})";
                        myCommand.CommandText = sQuery;
                        myCommand.ExecuteNonQuery();

                        // DELETE THE CUSTOM INTERFACE DALI GATEWAY STATEBOXES
                        sQuery = $"DELETE WCS_DALIGATEWAY_STATEBOX WHERE ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT={idEnvironment})";
                        myCommand.CommandText = sQuery;
                        myCommand.ExecuteNonQuery();

                        // Blind and shutter actuator state boxes of the environment's custom
                        // interface are removed the same way.
                        sQuery = $"DELETE WCS_BLINDSHUTTERACTUATOR_STATEBOX WHERE ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT={idEnvironment})";
                        myCommand.CommandText = sQuery;
                        myCommand.ExecuteNonQuery();

                        // DELETE THE CUSTOM INTERFACE
                        sQuery = $"DELETE CUSTOM_INTERFACE WHERE ID_ENVIRONMENT={idEnvironment}";
                        myCommand.CommandText = sQuery;
                        myCommand.ExecuteNonQuery();

                        // The commit happens before the reload, so LoadSupervisionAtCurrentIndex
                        // reads a database with no saved custom interface for the environment.
                        transaction.Commit();
                        myConnection.Close();

                        LoadSupervisionAtCurrentIndex();
                    }
                    else
                    {
                        Globals.BigLogger.Log(99, $"ReloadFromETSConfiguration: restore default View for master zone '{((BIGMasterZoneDB)grpVistaDettaglioCamera.Tag).Name}'");

                        // The master-zone branch works the same way, on the tables ending in
                        // _MASTER, keyed by ID_MASTERZONE.
                        String idMasterZone = ((BIGMasterZoneDB)grpVistaDettaglioCamera.Tag).ID.ToString();

                        // DELETE THE MASTER ZONE STATEBOXES
                        sQuery = $"DELETE WCS_STATEBOX_MASTER WHERE ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_MASTERZONE={idMasterZone})";
                        myCommand.CommandText = sQuery;
                        myCommand.ExecuteNonQuery();

                        // DELETE THE MASTER ZONES THERMOSTAT STATEBOXES
                        sQuery = $"DELETE WCS_THERMOSTAT_STATEBOX_MASTER WHERE ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_MASTERZONE={idMasterZone})";
                        myCommand.CommandText = sQuery;
                        myCommand.ExecuteNonQuery();

                        // DELETE THE MASTER ZONE DALI GATEWAY STATEBOXES
                        sQuery = $"DELETE WCS_DALIGATEWAY_STATEBOX_MASTER WHERE ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_MASTERZONE={idMasterZone})";
                        myCommand.CommandText = sQuery;
                        myCommand.ExecuteNonQuery();

                        // DELETE THE MASTER ZONE SHUTTER STATEBOXES
                        sQuery = $"DELETE WCS_BLINDSHUTTERACTUATOR_STATEBOX_MASTER WHERE ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_MASTERZONE={idMasterZone})";
                        myCommand.CommandText = sQuery;
                        myCommand.ExecuteNonQuery();

                        // DELETE THE MASTER ZONES CUSTOM INTERFACE
                        sQuery = $"DELETE CUSTOM_INTERFACE WHERE ID_MASTERZONE={idMasterZone}";
                        myCommand.CommandText = sQuery;
                        myCommand.ExecuteNonQuery();

                        // The commit again comes before LoadMasterZone, so the reload sees the
                        // deleted rows.
                        transaction.Commit();
                        myConnection.Close();
                        LoadMasterZone((BIGMasterZoneDB)grpVistaDettaglioCamera.Tag);
                    }

                    Globals.LoadCaselline = false;

                    // if custom interface is virtual, we need to update father views too
                    if (_currentCustomInterface.Virtual)
                        WCSStateBoxManager.CopyTemplateToAllAssociatedEnvironments(_currentCustomInterface);

                    Application.DoEvents();

                    CloseFormWaiting();
                    ribbon.Enabled = true;
                    grpVistaDettaglioCamera.Enabled = true;
                    scrlcVistaDettaglioCamera.Visible = true;
                    pnButtonsRoomDetails.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                // The error path restores the same UI state as the success path, so the form never
                // stays disabled.
                Globals.BigLogger?.LogException(ex);
                Globals.LoadCaselline = false;
                CloseFormWaiting();
                ribbon.Enabled = true;
                grpVistaDettaglioCamera.Enabled = true;
                scrlcVistaDettaglioCamera.Visible = true;
                pnButtonsRoomDetails.Enabled = true;
                // After Commit, SqlTransaction.Connection is null, so the rollback only runs when
                // the failure happened before the commit.
                if (transaction?.Connection != null)
                    transaction.Rollback();
            }
            finally
            {
                if (dataReader != null)
                    dataReader.Close();

                // This closes the connection when an exception left it open, for example during a
                // DELETE.
                if (myConnection != null && myConnection.State != ConnectionState.Closed)
                    myConnection.Close();
            }
        }

        /// <summary>
        /// Configuration function
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void btnSelectFunction_Click(object sender, EventArgs e)
        {
            try
            {
                // The switch is wrapped so a failure while changing view is logged instead of
                // reaching the UI.
                ChangeSupervisionView(SupervisionView.DefineTemplateFunctions);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        /// <summary>
        /// Event to change the supervision zone
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void btnPrevView_Click(object sender, EventArgs e)
        {
            try
            {
                // The index wraps to the end: with 5 supervisions, index 0 becomes 4. With an
                // empty list it becomes -1.
                if (_currentIndexEnvironmentShown - 1 < 0)
                    _currentIndexEnvironmentShown = _listIndexSupervisioni.Count - 1;
                else
                    _currentIndexEnvironmentShown--;

                LoadSupervisionAtCurrentIndex();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Event to change the supervision zone
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void btnNextView_Click(object sender, EventArgs e)
        {
            try
            {
                // The index wraps to the start: with 5 supervisions, index 4 becomes 0. With an
                // empty list it stays 0.
                if (_currentIndexEnvironmentShown + 1 >= _listIndexSupervisioni.Count)
                    _currentIndexEnvironmentShown = 0;
                else
                    _currentIndexEnvironmentShown++;

                LoadSupervisionAtCurrentIndex();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        #endregion
    }
}
