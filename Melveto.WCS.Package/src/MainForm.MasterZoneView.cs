/*
 * Builds the room detail view for one master zone and handles clicks on its function widgets.
 * LoadMasterZone looks up the zone's custom interface record. If there is none, it creates one,
 * places widgets automatically and saves a state-box record for each. Otherwise it restores the
 * background and redraws every saved state-box record at its stored position. Both paths share the
 * panel scrlcVistaDettaglioCamera, the designer1.Active flag and the Size/Location locals, and end
 * by storing the interface in _currentCustomInterface. MasterFunction_Click checks the user's
 * permission and then opens a popup chosen by the clicked function's device kind or Melveto device
 * ID.
 */
using BIG.Database;
using BIG.Database.Classes;
using BIG.Database.WCS.DBClasses;
using BIG.Static;
using BIG.Static.Enum;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.ServiceProcess;
using System.Windows.Forms;

namespace Melveto.WCS.Package
{
    public partial class MainForm
    {
        /// <summary>
        /// Rebuilds the panel for the given zone from scratch. Any exception is logged and
        /// swallowed, so a failure part way through leaves the panel holding only the widgets built
        /// before the error.
        /// </summary>
        private void LoadMasterZone(BIGMasterZoneDB SelectedMasterZone)
        {
            try
            {
                // left and top are filled by WCSGetWidgetPoint on the creation path. Size and
                // Location are shared by all branches, so each branch must set both before it
                // builds its record and widget.
                int left = 0;
                int top = 0;
                var Size = new Size(0, 0);
                var Location = new Point(0, 0);

                // Design mode is turned off first. Every widget constructor below receives
                // designer1.Active, so all widgets built by this method start with false.
                designer1.Active = false;

                // Clearing controls and background removes the previous zone's widgets and
                // picture. The background is set again only on the restore path, and only when the
                // interface has one.
                this.scrlcVistaDettaglioCamera.Controls.Clear();
                this.scrlcVistaDettaglioCamera.BackgroundImage = null;

                BIGCustomInterfaceDB customInterface = null;
                var customInterfaces = new List<BIGCustomInterfaceDB>();
                // The where clause is built by formatting the numeric zone ID into the SQL text.
                // The query must both succeed and return at least one row before an existing
                // interface is used.
                if (Globals.BigQuery.GetCustomInterfacesDBByWhereClauseAll(string.Format("[CUSTOM_INTERFACE].[ID_MASTERZONE] = {0}", SelectedMasterZone.ID), out customInterfaces) && customInterfaces.Count > 0)
                {
                    // If several interfaces match the zone, only the first is used and the rest
                    // are ignored.
                    customInterface = customInterfaces[0];
                    customInterface.SaveChanges("LoadMasterZone");
                }

                // DoEvents lets the form handle pending paint and input messages between the
                // database calls. It is repeated after most widgets, so clicks and other UI events
                // can be processed while this method is still running.
                Application.DoEvents();

                // No stored interface means the zone has never been laid out. The interface and
                // one record per generated widget are saved here, so the next load of this zone
                // takes the else branch and redraws from those records instead.
                if (customInterface == null)
                {
                    #region Creo interfaccia

                    // The new interface takes the zone's name and ID, with IdEnvironment and Kind
                    // both 0.
                    customInterface = new BIGCustomInterfaceDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.BigQuery.TraceActive)
                    {
                        Name = SelectedMasterZone.Name,
                        IdEnvironment = 0,
                        IdMasterzone = SelectedMasterZone.ID,
                        Kind = 0
                    };
                    // The save must come before any widget is built. Every state-box record stores
                    // customInterface.ID, and WCSGetWidgetPoint is given that ID to work out where
                    // the next widget goes.
                    customInterface.SaveChanges("LoadMasterZone");

                    // i is declared outside both loops because both passes share it; it is set
                    // back to 0 before the second pass.
                    Int32 i = 0;
                    var masterFunctions = new List<BIGMasterFunctionDB>();

                    // If this query fails, the first pass is skipped entirely. The second loop
                    // still runs over whatever list the out parameter holds.
                    if (Globals.BigQuery.GetMasterFunctionsByIDMasterZone(SelectedMasterZone.ID, out masterFunctions))
                        for (; i < masterFunctions.Count; i++)
                        {
                            // First pass: only functions with a device kind get a generic state
                            // widget. Functions identified by IDMelvetoDevice instead are handled
                            // in the second pass.
                            if (masterFunctions[i].IDDeviceKind > 0)
                            {
                                // Generic device-kind widgets are 180 wide and 50 high.
                                Size = new Size(180, 50);
                                // Position depends on the interface ID, the panel's current width,
                                // the widget width and the widget kind. The placement logic lives
                                // inside WCSGetWidgetPoint, so resizing the panel before a first
                                // load changes where widgets land.
                                Globals.BigQuery.WCSGetWidgetPoint(customInterface.ID, this.scrlcVistaDettaglioCamera.Width, Size.Width, MelvetoWCS_WidgetKind.Address, true, out left, out top);
                                Location = new Point(left, top);
                                BIGDeviceKindDB deviceKindDeviceGateway = new BIGDeviceKindDB();
                                // The device kind supplies IDImageOff. That ID is used twice: to
                                // load the picture shown now, and as IDImage on the saved record,
                                // which the restore path later reads to find the same picture.
                                Globals.BigQuery.GetDeviceKindByID(masterFunctions[i].IDDeviceKind, out deviceKindDeviceGateway);
                                BIGImageDB imageOffDeviceGateway = new BIGImageDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                                Globals.BigQuery.GetImageByID(deviceKindDeviceGateway.IDImageOff, out imageOffDeviceGateway);
                                // The record is filled with the computed geometry and saved before
                                // the on-screen widget is created. The widget constructor receives
                                // stateBoxMasterUserControl.ID as it stands after SaveChanges.
                                var stateBoxMasterUserControl = new global::BIG.Database.WCS.DBClasses.WCSStateBoxMaster(Globals.BigLogger, Globals.BigQuery);
                                stateBoxMasterUserControl.IDCustomInterface = customInterface.ID;
                                stateBoxMasterUserControl.Visible = true;
                                stateBoxMasterUserControl.Left = Location.X;
                                stateBoxMasterUserControl.Top = Location.Y;
                                stateBoxMasterUserControl.Height = Size.Height;
                                stateBoxMasterUserControl.Width = Size.Width;
                                stateBoxMasterUserControl.IDMasterFunction = masterFunctions[i].ID;
                                stateBoxMasterUserControl.IDImage = deviceKindDeviceGateway.IDImageOff;
                                stateBoxMasterUserControl.SaveChanges("");

                                // The panel is handed to the constructor. Nothing in this method
                                // adds the widget to scrlcVistaDettaglioCamera.Controls itself, so
                                // attaching it to the panel goes through that constructor.
                                var AnalyticDevMF = new AnalyticDevice.AnalyticDevice_StateBoxMaster(scrlcVistaDettaglioCamera, Location, Size, masterFunctions[i], masterFunctions[i].Name, designer1.Active, imageOffDeviceGateway, true, stateBoxMasterUserControl.ID);

                                Application.DoEvents();
                            }
                        }

                    //SalvataggioTermostati
                    i = 0;

                    //Termostato
                    for (; i < masterFunctions.Count; i++)
                    {
                        // Second pass: only functions with a positive IDMelvetoDevice are looked
                        // at. A function that has both a device kind and a Melveto device gets one
                        // widget from each pass.
                        if (masterFunctions[i].IDMelvetoDevice > 0)
                        {
                            //Melveto Trmostat - Termostato Melveto (22320, 21224, 02971)
                            if (masterFunctions[i].IDMelvetoDevice == Globals.IDMelvetoThermostatDevice || masterFunctions[i].IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice || masterFunctions[i].IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice21814 || masterFunctions[i].IDMelvetoDevice == Globals.IDMelvetoThermostatDevice02972 || masterFunctions[i].IDMelvetoDevice == Globals.IDMelvetoDoubleThermostatDevice)
                            {
                                // All five thermostat device IDs share this layout:
                                // CUSTOM_BOX_WIDTH wide, 75 high, placed as a Temperature widget.
                                // No image is looked up, and the thermostat widget constructor
                                // takes none.
                                Size = new Size(CUSTOM_BOX_WIDTH, 75);
                                Globals.BigQuery.WCSGetWidgetPoint(customInterface.ID, this.scrlcVistaDettaglioCamera.Width, Size.Width, MelvetoWCS_WidgetKind.Temperature, true, out left, out top);
                                Location = new Point(left, top);

                                // The thermostat record has no IDImage or Kind. On restore it is
                                // read back through WCSGetThermostatStateBoxMastersByIDMasterZone
                                // and redrawn without an image.
                                var stateThermoBoxMasterUserControl = new global::BIG.Database.WCS.DBClasses.WCSThermostatStateBoxMaster(Globals.BigLogger, Globals.BigQuery);
                                stateThermoBoxMasterUserControl.IDCustomInterface = customInterface.ID;
                                stateThermoBoxMasterUserControl.Visible = true;
                                stateThermoBoxMasterUserControl.Left = Location.X;
                                stateThermoBoxMasterUserControl.Top = Location.Y;
                                stateThermoBoxMasterUserControl.Height = Size.Height;
                                stateThermoBoxMasterUserControl.Width = Size.Width;
                                stateThermoBoxMasterUserControl.IDMasterFunction = masterFunctions[i].ID;
                                stateThermoBoxMasterUserControl.SaveChanges("");

                                var AnalyticDevMF = new AnalyticDevice.AnalyticDevice_ThermostatStateBoxMaster(scrlcVistaDettaglioCamera, Location, Size, masterFunctions[i], masterFunctions[i].Name, designer1.Active, true, stateThermoBoxMasterUserControl.ID);
                            }
                            //Gateway 64172,   64168 Configurazione DALIgateway
                            else if (masterFunctions[i].IDMelvetoDevice == Globals.IDMelvetoDALIGatewayDevice)
                            {
                                // A DALI gateway gets a 180 by 50 box placed as a
                                // ManualAndAutomaticMode widget, the same kind the dimmer branch
                                // uses.
                                Size = new Size(180, 50);

                                Globals.BigQuery.WCSGetWidgetPoint(customInterface.ID, this.scrlcVistaDettaglioCamera.Width, Size.Width, MelvetoWCS_WidgetKind.ManualAndAutomaticMode, true, out left, out top);
                                Location = new Point(left, top);
                                var stateBoxDALIGatewayUserControl = new global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBoxMaster(Globals.BigLogger, Globals.BigQuery);
                                stateBoxDALIGatewayUserControl.IDCustomInterface = customInterface.ID;
                                stateBoxDALIGatewayUserControl.Visible = true;
                                stateBoxDALIGatewayUserControl.Left = Location.X;
                                stateBoxDALIGatewayUserControl.Top = Location.Y;
                                stateBoxDALIGatewayUserControl.Height = Size.Height;
                                stateBoxDALIGatewayUserControl.Width = Size.Width;
                                stateBoxDALIGatewayUserControl.IDMasterFunction = masterFunctions[i].ID;
                                // Kind DALI separates gateway records from dimmer records, which
                                // share the WCSDALIGatewayStateBoxMaster class but carry Kind
                                // Dimmer. The restore path reads each group through its own query.
                                stateBoxDALIGatewayUserControl.Kind = WCSStateBoxKind.DALI;
                                stateBoxDALIGatewayUserControl.SaveChanges("");

                                // This image stays null if no channel yields one, and the widget
                                // is then built with a null image. No IDImage is saved on this
                                // record, so the restore path repeats the same channel search on
                                // every load.
                                BIGImageDB analyticDeviceOnImage = null;

                                var masterFunctionObjects = new List<BIGMasterFunctionObjectDB>();
                                if (Globals.BigQuery.GetMasterFunctionObjectsByIDMasterFunction(masterFunctions[i].ID, out masterFunctionObjects))
                                {
                                    // Only the first function object of the master function is
                                    // read. Its DALIGatewayChannel value becomes a bit array, and
                                    // each set bit index n is cast to
                                    // MelvetoWCS_DALIGatewayChannel as a channel number.
                                    var WCSDALIGatewayChannel = Conversion.ValueToBitArray(masterFunctionObjects[0].DALIGatewayChannel);

                                    // Channels are tried in index order until one has both an
                                    // on/off address and a device kind. For example, with bits 0
                                    // and 2 set, channel 2 is tried only if the address or
                                    // device-kind lookup for channel 0 fails.
                                    for (int n = 0; n < WCSDALIGatewayChannel.Count; n++)
                                        if (WCSDALIGatewayChannel[n])
                                        {
                                            BIGAddressDB channelOnOffAddress = new BIGAddressDB();
                                            BIGDeviceKindDB deviceKindAnalyticDevice = new BIGDeviceKindDB();
                                            if
                                                (
                                                Globals.BigQuery.GetDALIGatewayChannelOnOffAddress(masterFunctionObjects[0].IDDevice, (MelvetoWCS_DALIGatewayChannel)n, out channelOnOffAddress) &&
                                                Globals.BigQuery.GetDeviceKindByID(channelOnOffAddress.IDDeviceKind, out deviceKindAnalyticDevice)
                                                )
                                            {
                                                // The break leaves the channel loop once this lookup
                                                // has run, whether or not GetImageByID itself
                                                // succeeded.
                                                Globals.BigQuery.GetImageByID(deviceKindAnalyticDevice.IDImageOff, out analyticDeviceOnImage);
                                                break;
                                            }
                                        }
                                }

                                var AnalyticDevMF = new AnalyticDevice.AnalyticDevice_StateBoxMaster(scrlcVistaDettaglioCamera, Location, Size, masterFunctions[i], masterFunctions[i].Name, designer1.Active, analyticDeviceOnImage, true, stateBoxDALIGatewayUserControl.ID);
                                // The flag is set on the returned object after its constructor has
                                // finished, so nothing the constructor does can see it.
                                AnalyticDevMF.IsDALIgateway = true;
                                Application.DoEvents();
                            }
                            //Dimmer 2 Fold 64146
                            else if (masterFunctions[i].IDMelvetoDevice == Globals.IDMelvetoDimmer2Fold)
                            {
                                // Same steps as the gateway branch, with two differences: the
                                // record carries Kind Dimmer, and channel addresses come from
                                // GetDimmerChannelOnOffAddress. It still uses the
                                // WCSDALIGatewayStateBoxMaster record type and the
                                // MelvetoWCS_DALIGatewayChannel enum.
                                Size = new Size(180, 50);

                                Globals.BigQuery.WCSGetWidgetPoint(customInterface.ID, this.scrlcVistaDettaglioCamera.Width, Size.Width, MelvetoWCS_WidgetKind.ManualAndAutomaticMode, true, out left, out top);
                                Location = new Point(left, top);
                                var stateBoxDimmerUserControl = new global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBoxMaster(Globals.BigLogger, Globals.BigQuery);
                                stateBoxDimmerUserControl.IDCustomInterface = customInterface.ID;
                                stateBoxDimmerUserControl.Visible = true;
                                stateBoxDimmerUserControl.Left = Location.X;
                                stateBoxDimmerUserControl.Top = Location.Y;
                                stateBoxDimmerUserControl.Height = Size.Height;
                                stateBoxDimmerUserControl.Width = Size.Width;
                                stateBoxDimmerUserControl.IDMasterFunction = masterFunctions[i].ID;
                                stateBoxDimmerUserControl.Kind = WCSStateBoxKind.Dimmer;
                                stateBoxDimmerUserControl.SaveChanges("");

                                BIGImageDB analyticDeviceOnImage = null;

                                var masterFunctionObjects = new List<BIGMasterFunctionObjectDB>();
                                if (Globals.BigQuery.GetMasterFunctionObjectsByIDMasterFunction(masterFunctions[i].ID, out masterFunctionObjects))
                                {
                                    var WCSDALIGatewayChannel = Conversion.ValueToBitArray(masterFunctionObjects[0].DALIGatewayChannel);

                                    for (int n = 0; n < WCSDALIGatewayChannel.Count; n++)
                                        if (WCSDALIGatewayChannel[n])
                                        {
                                            BIGAddressDB channelOnOffAddress = new BIGAddressDB();
                                            BIGDeviceKindDB deviceKindAnalyticDevice = new BIGDeviceKindDB();
                                            if
                                                (
                                                Globals.BigQuery.GetDimmerChannelOnOffAddress(masterFunctionObjects[0].IDDevice, (MelvetoWCS_DALIGatewayChannel)n, out channelOnOffAddress) &&
                                                Globals.BigQuery.GetDeviceKindByID(channelOnOffAddress.IDDeviceKind, out deviceKindAnalyticDevice)
                                                )
                                            {
                                                Globals.BigQuery.GetImageByID(deviceKindAnalyticDevice.IDImageOff, out analyticDeviceOnImage);
                                                break;
                                            }
                                        }
                                }

                                var AnalyticDevMF = new AnalyticDevice.AnalyticDevice_StateBoxMaster(scrlcVistaDettaglioCamera, Location, Size, masterFunctions[i], masterFunctions[i].Name, designer1.Active, analyticDeviceOnImage, true, stateBoxDimmerUserControl.ID);
                                AnalyticDevMF.IsDimmer = true;
                                Application.DoEvents();
                            }
                            // Blind/shutter actuator
                            else if (masterFunctions[i].IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuatorDevice)
                            {
                                // A blind/shutter widget is 180 by 50 and placed as a
                                // BlindShutterActuator widget. Its picture is a fixed named image
                                // rather than one taken from a device kind.
                                Size = new Size(180, 50);

                                Globals.BigQuery.WCSGetWidgetPoint(customInterface.ID, this.scrlcVistaDettaglioCamera.Width, Size.Width, MelvetoWCS_WidgetKind.BlindShutterActuator, true, out left, out top);
                                Location = new Point(left, top);
                                var stateBoxBlindShutterActuatorUserControl = new global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBoxMaster(Globals.BigLogger, Globals.BigQuery);
                                stateBoxBlindShutterActuatorUserControl.IDCustomInterface = customInterface.ID;
                                stateBoxBlindShutterActuatorUserControl.Visible = true;
                                stateBoxBlindShutterActuatorUserControl.Left = Location.X;
                                stateBoxBlindShutterActuatorUserControl.Top = Location.Y;
                                stateBoxBlindShutterActuatorUserControl.Height = Size.Height;
                                stateBoxBlindShutterActuatorUserControl.Width = Size.Width;
                                stateBoxBlindShutterActuatorUserControl.IDMasterFunction = masterFunctions[i].ID;
                                // No IDImage is stored on this record. Both paths fetch the named
                                // image each time instead.
                                stateBoxBlindShutterActuatorUserControl.SaveChanges("");

                                BIGImageDB analyticDeviceOnImage = new BIGImageDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);

                                // When no image with this name is stored, the object returned
                                // through the out parameter is filled from the Icons folder under
                                // the application's startup directory and saved as a new image
                                // row. Later loads then find it by name.
                                if (!Globals.BigQuery.GetImageByName("DE_Blinds_OFF.png", out analyticDeviceOnImage))
                                {
                                    var analyticDeviceOnImagePath = Path.Combine(Application.StartupPath, @"Icons\DE_Blinds_OFF.png");
                                    analyticDeviceOnImage.LoadFromFile(analyticDeviceOnImagePath);
                                    analyticDeviceOnImage.SaveChanges("Administrator");
                                }

                                var AnalyticDevMF = new AnalyticDevice.AnalyticDevice_StateBoxMaster(scrlcVistaDettaglioCamera, Location, Size, masterFunctions[i], masterFunctions[i].Name, designer1.Active, analyticDeviceOnImage, true, stateBoxBlindShutterActuatorUserControl.ID);
                                // Set after construction, as with the gateway and dimmer flags.
                                AnalyticDevMF.IsBlindShutterActuator = true;
                                Application.DoEvents();
                            }
                        }
                    }
                    #endregion
                }
                else
                {
                    // The stored background is used only when IDBackgroundImage is positive and
                    // the lookup succeeds. The back color becomes Transparent so that only the
                    // image shows.
                    BIGImageDB imageOn = null;
                    if (customInterface.IDBackgroundImage > 0 && Globals.BigQuery.GetImageByID(customInterface.IDBackgroundImage, out imageOn))
                    {
                        this.scrlcVistaDettaglioCamera.BackColor = Color.Transparent;
                        this.scrlcVistaDettaglioCamera.BackgroundImage = imageOn.Image;
                    }
                    else
                    {
                        // Without a usable background image, the panel falls back to a plain white
                        // back color.
                        this.scrlcVistaDettaglioCamera.BackColor = Color.White;
                    }

                    imageOn = null;

                    // The restore path reads five record groups by zone ID: generic, thermostat,
                    // DALI gateway, dimmer and blind/shutter. Widgets are created in that group
                    // order, and each uses its saved geometry with no call to WCSGetWidgetPoint.
                    var stateBoxMasters = new List<global::BIG.Database.WCS.DBClasses.WCSStateBoxMaster>();
                    if (Globals.BigQuery.WCSGetStateBoxMastersByIDMasterZone(SelectedMasterZone.ID, out stateBoxMasters))
                        for (int i = 0; i < stateBoxMasters.Count; i++)
                        {
                            // Point and Size are structs held in locals, so setting their fields
                            // changes only these copies. A fresh copy each pass keeps values from
                            // the previous record out of this one.
                            Location = new Point();
                            Size = new Size();
                            Location.X = stateBoxMasters[i].Left;
                            Location.Y = stateBoxMasters[i].Top;
                            Size.Height = stateBoxMasters[i].Height;
                            Size.Width = stateBoxMasters[i].Width;

                            #region Disegna Analytic device

                            BIGImageDB analyticDeviceOnImage = null;


                            // The picture comes from the IDImage saved when the record was
                            // created. The lookup result is not checked, so the widget receives
                            // whatever the out parameter holds.
                            Globals.BigQuery.GetImageByID(stateBoxMasters[i].IDImage, out analyticDeviceOnImage);

                            var masterFunctions = new List<BIGMasterFunctionDB>();
                            // The master function is read back by ID, and the first row is used.
                            // If the query fails, this record gets no widget and the loop moves on
                            // to the next one.
                            if (Globals.BigQuery.GetMasterFunctionsByWhereClause("ID=" + stateBoxMasters[i].IDMasterFunction.ToString(), out masterFunctions))
                                new AnalyticDevice.AnalyticDevice_StateBoxMaster(scrlcVistaDettaglioCamera, Location, Size, masterFunctions[0], masterFunctions[0].Name, designer1.Active, analyticDeviceOnImage, true, stateBoxMasters[i].ID);
                            #endregion
                            Application.DoEvents();
                        }

                    // Load widgets: termostato
                    var stateBoxMastersThermo = new List<global::BIG.Database.WCS.DBClasses.WCSThermostatStateBoxMaster>();
                    // Thermostat records are redrawn from geometry and master function alone,
                    // matching the creation path, which never gave them an image.
                    if (Globals.BigQuery.WCSGetThermostatStateBoxMastersByIDMasterZone(SelectedMasterZone.ID, out stateBoxMastersThermo))
                        for (int i = 0; i < stateBoxMastersThermo.Count; i++)
                        {
                            Location = new Point();
                            Size = new Size();
                            Location.X = stateBoxMastersThermo[i].Left;
                            Location.Y = stateBoxMastersThermo[i].Top;
                            Size.Height = stateBoxMastersThermo[i].Height;
                            Size.Width = stateBoxMastersThermo[i].Width;
                            #region Disegna Analytic device thermostat
                            var masterFunctionsThermo = new List<BIGMasterFunctionDB>();
                            // As with generic records, a failed master function query skips this
                            // record without stopping the loop.
                            if (Globals.BigQuery.GetMasterFunctionsByWhereClause("ID=" + stateBoxMastersThermo[i].IDMasterFunction.ToString(), out masterFunctionsThermo))
                                new AnalyticDevice.AnalyticDevice_ThermostatStateBoxMaster(scrlcVistaDettaglioCamera, Location, Size, masterFunctionsThermo[0], masterFunctionsThermo[0].Name, designer1.Active, true, stateBoxMastersThermo[i].ID);
                            #endregion
                            Application.DoEvents();
                        }

                    //Load Widgets: Gateway
                    var stateBoxMastersGateway = new List<global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBoxMaster>();
                    // Gateway records store no image ID, so the channel search from the creation
                    // path is repeated here to find the picture.
                    if (Globals.BigQuery.WCSGetDALIGatewayStateBoxMastersByIDMasterZone(SelectedMasterZone.ID, out stateBoxMastersGateway))
                        for (int i = 0; i < stateBoxMastersGateway.Count; i++)
                        {
                            Location = new Point();
                            Size = new Size();
                            Location.X = stateBoxMastersGateway[i].Left;
                            Location.Y = stateBoxMastersGateway[i].Top;
                            Size.Height = stateBoxMastersGateway[i].Height;
                            Size.Width = stateBoxMastersGateway[i].Width;
                            // Disegna Analytic device gateway
                            BIGImageDB analyticDeviceOnImage = null;

                            var masterFunctionsGateway = new List<BIGMasterFunctionDB>();
                            // If the function lookup fails, no widget is drawn. If only the
                            // function-object lookup fails, the widget is still drawn, with a null
                            // image.
                            if (Globals.BigQuery.GetMasterFunctionsByWhereClause("ID=" + stateBoxMastersGateway[i].IDMasterFunction.ToString(), out masterFunctionsGateway))
                            {
                                var masterFunctionObjects = new List<BIGMasterFunctionObjectDB>();
                                if (Globals.BigQuery.GetMasterFunctionObjectsByIDMasterFunction(masterFunctionsGateway[0].ID, out masterFunctionObjects))
                                {
                                    // Same bit walk as on creation: the first set channel whose
                                    // address and device kind both resolve supplies the off image,
                                    // and then the loop stops.
                                    var WCSDALIGatewayChannel = Conversion.ValueToBitArray(masterFunctionObjects[0].DALIGatewayChannel);

                                    for (int n = 0; n < WCSDALIGatewayChannel.Count; n++)
                                        if (WCSDALIGatewayChannel[n])
                                        {
                                            BIGAddressDB channelOnOffAddress = new BIGAddressDB();
                                            BIGDeviceKindDB deviceKindAnalyticDevice = new BIGDeviceKindDB();
                                            if
                                                (
                                                Globals.BigQuery.GetDALIGatewayChannelOnOffAddress(masterFunctionObjects[0].IDDevice, (MelvetoWCS_DALIGatewayChannel)n, out channelOnOffAddress) &&
                                                Globals.BigQuery.GetDeviceKindByID(channelOnOffAddress.IDDeviceKind, out deviceKindAnalyticDevice)
                                                )
                                            {
                                                Globals.BigQuery.GetImageByID(deviceKindAnalyticDevice.IDImageOff, out analyticDeviceOnImage);
                                                break;
                                            }
                                        }
                                }
                                // The restored widget reuses the record's own ID. Editing it
                                // therefore updates the existing row rather than creating another.
                                var AnalyticDevMF = new AnalyticDevice.AnalyticDevice_StateBoxMaster(scrlcVistaDettaglioCamera, Location, Size, masterFunctionsGateway[0], masterFunctionsGateway[0].Name, designer1.Active, analyticDeviceOnImage, true, stateBoxMastersGateway[i].ID);
                                AnalyticDevMF.IsDALIgateway = true;
                                Application.DoEvents();
                            }
                            Application.DoEvents();
                        }

                    //Load Widgets: Dimmers
                    var stateBoxMastersDALIDimmers = new List<global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBoxMaster>();
                    // Dimmer records are read as WCSDALIGatewayStateBoxMaster objects through
                    // their own query. Their channel addresses come from
                    // GetDimmerChannelOnOffAddress rather than the gateway call.
                    if (Globals.BigQuery.WCSGetDimmerStateBoxMastersByIDMasterZone(SelectedMasterZone.ID, out stateBoxMastersDALIDimmers))
                        for (int i = 0; i < stateBoxMastersDALIDimmers.Count; i++)
                        {
                            Location = new Point();
                            Size = new Size();
                            Location.X = stateBoxMastersDALIDimmers[i].Left;
                            Location.Y = stateBoxMastersDALIDimmers[i].Top;
                            Size.Height = stateBoxMastersDALIDimmers[i].Height;
                            Size.Width = stateBoxMastersDALIDimmers[i].Width;
                            // Disegna Analytic device dimmer
                            BIGImageDB analyticDeviceOnImage = null;

                            var masterFunctionsDALIDimmers = new List<BIGMasterFunctionDB>();
                            if (Globals.BigQuery.GetMasterFunctionsByWhereClause("ID=" + stateBoxMastersDALIDimmers[i].IDMasterFunction.ToString(), out masterFunctionsDALIDimmers))
                            {
                                var masterFunctionObjects = new List<BIGMasterFunctionObjectDB>();
                                // A missing function-object list leaves the image null, but the
                                // dimmer widget is still drawn below.
                                if (Globals.BigQuery.GetMasterFunctionObjectsByIDMasterFunction(masterFunctionsDALIDimmers[0].ID, out masterFunctionObjects))
                                {
                                    var WCSDALIGatewayChannel = Conversion.ValueToBitArray(masterFunctionObjects[0].DALIGatewayChannel);

                                    for (int n = 0; n < WCSDALIGatewayChannel.Count; n++)
                                        if (WCSDALIGatewayChannel[n])
                                        {
                                            BIGAddressDB channelOnOffAddress = new BIGAddressDB();
                                            BIGDeviceKindDB deviceKindAnalyticDevice = new BIGDeviceKindDB();
                                            if
                                                (
                                                Globals.BigQuery.GetDimmerChannelOnOffAddress(masterFunctionObjects[0].IDDevice, (MelvetoWCS_DALIGatewayChannel)n, out channelOnOffAddress) &&
                                                Globals.BigQuery.GetDeviceKindByID(channelOnOffAddress.IDDeviceKind, out deviceKindAnalyticDevice)
                                                )
                                            {
                                                Globals.BigQuery.GetImageByID(deviceKindAnalyticDevice.IDImageOff, out analyticDeviceOnImage);
                                                break;
                                            }
                                        }
                                }
                                var AnalyticDevMF = new AnalyticDevice.AnalyticDevice_StateBoxMaster(scrlcVistaDettaglioCamera, Location, Size, masterFunctionsDALIDimmers[0], masterFunctionsDALIDimmers[0].Name, designer1.Active, analyticDeviceOnImage, true, stateBoxMastersDALIDimmers[i].ID);
                                AnalyticDevMF.IsDimmer = true;
                                Application.DoEvents();
                            }
                            Application.DoEvents();
                        }

                    //Load Widgets: Blind/shutter
                    var stateBoxMastersBlindShutterActuator = new List<global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBoxMaster>();
                    // Blind/shutter records get the same named image on every load, with the same
                    // save-from-file fallback used on the creation path.
                    if (Globals.BigQuery.WCSGetBlindShutterActuatorStateBoxMastersByIDMasterZone(SelectedMasterZone.ID, out stateBoxMastersBlindShutterActuator))
                        for (int i = 0; i < stateBoxMastersBlindShutterActuator.Count; i++)
                        {
                            Location = new Point();
                            Size = new Size();
                            Location.X = stateBoxMastersBlindShutterActuator[i].Left;
                            Location.Y = stateBoxMastersBlindShutterActuator[i].Top;
                            Size.Height = stateBoxMastersBlindShutterActuator[i].Height;
                            Size.Width = stateBoxMastersBlindShutterActuator[i].Width;
                            // Disegna Analytic device blind/shutter
                            BIGImageDB analyticDeviceOnImage = null;

                            var masterFunctionsBlind = new List<BIGMasterFunctionDB>();
                            if (Globals.BigQuery.GetMasterFunctionsByWhereClause("ID=" + stateBoxMastersBlindShutterActuator[i].IDMasterFunction.ToString(), out masterFunctionsBlind))
                            {
                                // The named image is looked up once per record inside the loop, so
                                // the fallback can run again for a later record if the first save
                                // did not make the name findable.
                                if (!Globals.BigQuery.GetImageByName("DE_Blinds_OFF.png", out analyticDeviceOnImage))
                                {
                                    var analyticDeviceOnImagePath = Path.Combine(Application.StartupPath, @"Icons\DE_Blinds_OFF.png");
                                    analyticDeviceOnImage.LoadFromFile(analyticDeviceOnImagePath);
                                    analyticDeviceOnImage.SaveChanges("Administrator");
                                }

                                var AnalyticDevMF = new AnalyticDevice.AnalyticDevice_StateBoxMaster(scrlcVistaDettaglioCamera, Location, Size, masterFunctionsBlind[0], masterFunctionsBlind[0].Name, designer1.Active, analyticDeviceOnImage, true, stateBoxMastersBlindShutterActuator[i].ID);
                                AnalyticDevMF.IsBlindShutterActuator = true;
                                Application.DoEvents();
                            }
                            Application.DoEvents();
                        }
                }

                Application.DoEvents();
                // This is set only after all widgets are built. If an exception is thrown earlier,
                // the field keeps the previous zone's interface even though the panel was already
                // cleared.
                this._currentCustomInterface = customInterface;

                // The group caption shows the zone name, while Tag holds the BIGMasterZoneDB
                // object itself.
                grpVistaDettaglioCamera.Text = SelectedMasterZone.Name;
                grpVistaDettaglioCamera.Tag = SelectedMasterZone;

                // The six status panels are hidden on both paths each time a zone is loaded.
                pcAllarms.Visible = false;
                pcCleaning.Visible = false;
                pcMinibar.Visible = false;
                pcPreConditioning.Visible = false;
                pcDoNotDisturb.Visible = false;
                pcPresence.Visible = false;
            }
            catch (Exception ex)
            {
                // The null-conditional call means the exception is dropped silently when no logger
                // is set. Either way it is not rethrown to the caller.
                Globals.BigLogger?.LogException(ex, null);
            }
        }
        /// <summary>
        /// The sender must be an AnalyticDevice_MasterFunction. Any other sender makes the casts
        /// below throw, and the catch only logs that. Access is checked first against
        /// Globals.ControlMaster.
        /// </summary>
        private void MasterFunction_Click(object sender, EventArgs e)
        {
            try
            {
                // Users without the ControlMaster permission get the access-denied dialog instead
                // of any function popup.
                if (Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ControlMaster))
                {
                    // Device kind takes priority: a function with a kind opens FuctionsDetails
                    // even if it also has a Melveto device.
                    if (((AnalyticDevice.AnalyticDevice_MasterFunction)sender).masterFunction.IDDeviceKind > 0)
                    {
                        var popup = new FuctionsDetails(((AnalyticDevice.AnalyticDevice_MasterFunction)sender).masterFunction);
                        // ShowDialog blocks until the popup is dismissed. Close and Dispose then
                        // release the form, which a modal dialog does not do by itself.
                        popup.ShowDialog();
                        popup.Close();
                        popup.Dispose();
                    }
                    else if (((AnalyticDevice.AnalyticDevice_MasterFunction)sender).masterFunction.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice)
                    {//Termostato 02970
                        // masterFunction is passed by ref, so the popup can assign a different
                        // object to the widget's masterFunction field.
                        var popup = new MasterValuePopup(ref ((AnalyticDevice.AnalyticDevice_MasterFunction)sender).masterFunction);
                        popup.ShowDialog();
                        popup.Close();
                        popup.Dispose();
                    }
                    else if (((AnalyticDevice.AnalyticDevice_MasterFunction)sender).masterFunction.IDMelvetoDevice == Globals.IDMelvetoDimmer2Fold)
                    {//64146 Dimmer 2 fold
                        // A dimmer function opens DALIGatewayPopup, also passing the widget's
                        // masterFunction by ref.
                        var popup = new DALIGatewayPopup(ref ((AnalyticDevice.AnalyticDevice_MasterFunction)sender).masterFunction);
                        popup.ShowDialog();
                        popup.Close();
                        popup.Dispose();
                    }
                    else if (((AnalyticDevice.AnalyticDevice_MasterFunction)sender).masterFunction.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuatorDevice)
                    {//64147 Blind/shutter actuator
                        var popup = new BlindShutterActuatorPopup(ref ((AnalyticDevice.AnalyticDevice_MasterFunction)sender).masterFunction);
                        // If the popup reports that it closed itself during construction, no
                        // dialog is shown.
                        if (!popup.ClosedOnConstructor)
                        {
                            popup.ShowDialog();
                            popup.Close();
                            popup.Dispose();
                            popup = null;
                        }
                    }
                }
                else
                {
                    // The access-denied form opens with an empty string as its second argument,
                    // and it is closed and disposed like the function popups.
                    var checkAccessPopup = new CheckInOut(CheckInOutDefaultFormType.AccessDenied, "");
                    checkAccessPopup.ShowDialog();
                    checkAccessPopup.Close();
                    checkAccessPopup.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the cast or from any popup are logged here and never reach the
                // event's caller.
                Globals.BigLogger?.LogException(ex, null);
            }
        }
    }
}
