/*
 * Builds the room detail view for the environment in _currentEnvironment: it empties the scroll
 * container, applies the configured background and then adds placeholder, switch, DALI gateway,
 * dimmer, blind/shutter and thermostat boxes at the positions and sizes stored for each. After the
 * boxes it fills the room description and status icons and hooks up the room refresh callback.
 * Placeholder boxes raise events that lead to GoToTemplate and GoToFunctionAssignment. Both
 * navigate through _listIndexSupervisioni and reload the view with LoadSupervisionAtCurrentIndex,
 * which lets the template configuration dialog feed back into this view.
 */
namespace Melveto.WCS.Package
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    using Melveto.Classes;
    using Melveto.WCS.Package.AnalyticDevice;

    using BIG.Static;
    using BIG.Static.Enum;
    using BIG.Database.Classes;
    using BIG.Database.WCS.DBClasses;

    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraBars;
    using DevExpress.XtraScheduler;
    using DevExpress.Utils.Menu;
    using DevExpress.XtraBars.Ribbon;
    using DevExpress.LookAndFeel;
    using Greatis.FormDesigner;
    using DevExpress.XtraGrid;
    using Knx.Falcon;
    using DevExpress.XtraTab;
    using Knx.Falcon.Sdk;
    using System.Xml.Linq;
    using System.Security.Cryptography;

    public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        #region Methods

        #region Functions
        /// <summary>
        /// Rebuilds the whole room detail panel from the database for _currentEnvironment. The
        /// outer try means an exception outside a per-box try block, such as one in the switch box
        /// loop, stops the remaining sections and is only logged. Exceptions inside the DALI,
        /// dimmer, blind and thermostat loops are caught per box, so one bad record skips only that
        /// box.
        /// </summary>
        private void LoadCasellineDettaglio()
        {
            try
            {
                // Background and presence image are cleared first, so a room with no background
                // image falls through to the white back colour below and does not keep the
                // previous room's picture.
                scrlcVistaDettaglioCamera.BackgroundImage = null;
                pcPresence.Image = null;

                Size sizeControlAnalyticDevice = new Size(0, 0);
                Point Location = new Point(0, 0);

                // The dispatcher, the container's controls and the designer flag are reset before
                // any box is built. Each load therefore starts from an empty panel, and every box
                // below receives designer1.Active as false unless a pending message processed by
                // DoEvents changes it.
                Globals.DataChangeEventsDispatcherRoomDetails.Clear();
                designer1.Active = false;
                scrlcVistaDettaglioCamera.Controls.Clear();
                Application.DoEvents();

                // Load custom interface background
                int idBkgImage = _currentCustomInterface.IDBackgroundImage;
                BIGImageDB bkgImage;
                // The database lookup runs only for a positive ID, and the short-circuit skips it
                // for 0 or negative values. With a background image the panel turns transparent so
                // the image shows; a missing or failed lookup gives a plain white panel.
                if ((idBkgImage > 0) && Globals.BigQuery.GetImageByID(idBkgImage, out bkgImage))
                {
                    scrlcVistaDettaglioCamera.BackColor = Color.Transparent;
                    scrlcVistaDettaglioCamera.BackgroundImage = bkgImage.Image;
                }
                else
                {
                    scrlcVistaDettaglioCamera.BackColor = Color.White;
                }

                // Placeholders are added before all other box kinds, right after the container has
                // been cleared.
                LoadPlaceHolderStateboxes();

                List<global::BIG.Database.WCS.DBClasses.WCSStateBox> stateBoxSwitch = new List<global::BIG.Database.WCS.DBClasses.WCSStateBox>();

                // The second argument is passed as true here and in the other box queries below.
                // If the query returns false, the whole switch section is skipped and no addresses
                // are registered.
                if (Globals.BigQuery.WCSGetStateBoxesByIDEnvironment(_currentEnvironment.ID, true, out stateBoxSwitch))
                {
                    // Ho dei DPT da indirizzare. Li devo caricare nell'utente connesso prima dell'esecuzione
                    List<string> addressesTemp = new List<string>();

                    // Each switch box contributes two entries in the form
                    // "{InstanceGuid}_{Address}", one for the command address and one for the
                    // state address. For example, a box with guid G, command A and state B yields
                    // "G_A" and "G_B", so n boxes give 2n entries, and duplicates are not removed
                    // here.
                    for (int i = 0; i < stateBoxSwitch.Count; i++)
                    {
                        addressesTemp.Add(string.Format("{0}_{1}", stateBoxSwitch[i].InstanceGuid, stateBoxSwitch[i].AddressCommand));
                        addressesTemp.Add(string.Format("{0}_{1}", stateBoxSwitch[i].InstanceGuid, stateBoxSwitch[i].AddressState));
                    }

                    // This registration runs before any switch box is constructed, so the
                    // addresses are already attached to the logged-in user's culture when the
                    // boxes start working with them.
                    Globals.BigQuery.AddAddressesToUserAddresses(addressesTemp, Globals.BIGSrv3.CurrentUserLogged.UserCultureName, true);

                    // Point and Size are structs, so each box gets fresh values built from the
                    // stored Left/Top and Width/Height of its record. Unlike the later sections,
                    // this loop does not check Visible and has no per-box try, so every returned
                    // record is built.
                    for (int i = 0; i < stateBoxSwitch.Count; i++)
                    {
                        Location = new Point();
                        sizeControlAnalyticDevice = new Size();

                        Location.X = stateBoxSwitch[i].Left;
                        Location.Y = stateBoxSwitch[i].Top;

                        sizeControlAnalyticDevice.Height = stateBoxSwitch[i].Height;
                        sizeControlAnalyticDevice.Width = stateBoxSwitch[i].Width;

                        BIGImageDB imageOn;
                        BIGImageDB imageOff;
                        Globals.BigQuery.GetImageByID(stateBoxSwitch[i].IDImageOn, out imageOn);
                        Globals.BigQuery.GetImageByID(stateBoxSwitch[i].IDImageOff, out imageOff);

                        // Switch boxes take their on/off images, click action, header and state
                        // visibility straight from the stored record. The box is passed the
                        // container as its first argument, and no reference to it is kept here
                        // after Refresh.
                        AnalyticDevice.AnalyticDevice_StateBox asbTemp =
                            new AnalyticDevice.AnalyticDevice_StateBox(scrlcVistaDettaglioCamera,
                                                Location,
                                                sizeControlAnalyticDevice,
                                                stateBoxSwitch[i].AddressCommand,
                                                stateBoxSwitch[i].AddressState,
                                                stateBoxSwitch[i].InstanceGuid,
                                                stateBoxSwitch[i].HeaderText,
                                                designer1.Active,
                                                imageOn,
                                                imageOff,
                                                stateBoxSwitch[i].OnClick,
                                                stateBoxSwitch[i].HeaderVisible,
                                                stateBoxSwitch[i].StateVisible,
                                                stateBoxSwitch[i].ID);

                        asbTemp.Refresh();

                        Application.DoEvents();
                    }
                    // The list is emptied and then dropped, and each following section repeats
                    // this pattern with its own list.
                    stateBoxSwitch.Clear();
                }

                // other type of stateboxes
                stateBoxSwitch = null;

                List<global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox> casellineDALIGateway = new List<global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox>();

                // This query takes an extra trailing true argument that the other box queries do
                // not take. Records whose Visible flag is false are skipped, but DoEvents still
                // runs for them.
                if (Globals.BigQuery.WCSGetDALIGatewayStateBoxesByIDEnvironment(_currentEnvironment.ID, true, out casellineDALIGateway, true))
                {
                    BIGDeviceDB deviceTemp = null;

                    for (int i = 0; i < casellineDALIGateway.Count; i++)
                    {
                        if (casellineDALIGateway[i].Visible)
                        {
                            try
                            {
                                // Taking the start point of the object
                                Location = new Point();
                                sizeControlAnalyticDevice = new Size();

                                Location.X = casellineDALIGateway[i].Left;
                                Location.Y = casellineDALIGateway[i].Top;

                                sizeControlAnalyticDevice.Height = casellineDALIGateway[i].Height;
                                sizeControlAnalyticDevice.Width = casellineDALIGateway[i].Width;

                                BIGAddressDB Address;
                                BIGAddressDB AddressState;

                                // A box is built only when both the device and its channel's
                                // on/off address are found. If either lookup fails, the box is
                                // silently omitted, with no log entry.
                                if (Globals.BigQuery.GetDeviceByID(casellineDALIGateway[i].IDDevice, out deviceTemp))
                                {
                                    // The stored Channel integer is cast to the DALI channel enum
                                    // for every address lookup, so all five addresses refer to the
                                    // same channel of the same device.
                                    if (Globals.BigQuery.GetDALIGatewayChannelOnOffAddress(
                                        casellineDALIGateway[i].IDDevice, 
                                        (MelvetoWCS_DALIGatewayChannel)casellineDALIGateway[i].Channel, 
                                        out Address))
                                    {

                                        // Get the SetBrightnessValue and SetBrightnessValueState of the DALIGateway

                                        BIGAddressDB SetBrightnessValueState = null;
                                        // The results of these three lookups are not checked. Any
                                        // address that is not found is handed to the box as it
                                        // comes out of the call, which leaves the box's handling
                                        // of missing dimming addresses up to the box.
                                        Globals.BigQuery.GetDALIGatewayChannelSetBrightnessValueStateAddress(
                                            casellineDALIGateway[i].IDDevice,
                                            (MelvetoWCS_DALIGatewayChannel)casellineDALIGateway[i].Channel,
                                            out SetBrightnessValueState);

                                        BIGAddressDB RelativeDimming = null;
                                        Globals.BigQuery.GetDALIGatewayChannelRelativeDimmingAddress(
                                            casellineDALIGateway[i].IDDevice,
                                            (MelvetoWCS_DALIGatewayChannel)casellineDALIGateway[i].Channel,
                                            out RelativeDimming);

                                        BIGAddressDB SetBrightnessValue = null;
                                        Globals.BigQuery.GetDALIGatewayChannelSetBrightnessValueAddress(
                                            casellineDALIGateway[i].IDDevice,
                                            (MelvetoWCS_DALIGatewayChannel)casellineDALIGateway[i].Channel,
                                            out SetBrightnessValue);

                                        // The state address falls back to the on/off command
                                        // address. For example, with command A and no state
                                        // address found, the box both sends to and reads from A;
                                        // with state address S found, it reads from S.
                                        string stateCommand = Address.Address;

                                        if (Globals.BigQuery.GetDALIGatewayChannelOnOffStateAddress(casellineDALIGateway[i].IDDevice,
                                            (MelvetoWCS_DALIGatewayChannel)casellineDALIGateway[i].Channel, out AddressState))
                                        {
                                            stateCommand = AddressState.Address;
                                        }

                                        BIGImageDB imageOn = null;
                                        BIGImageDB imageOff = null;
                                        BIGDeviceKindDB deviceKind;
                                        // The images come from the device kind of the on/off
                                        // address rather than from the box record. If the kind is
                                        // not found, both images stay null.
                                        if (Globals.BigQuery.GetDeviceKindByID(Address.IDDeviceKind, out deviceKind))
                                        {
                                            Globals.BigQuery.GetImageByID(deviceKind.IDImageOn, out imageOn);
                                            Globals.BigQuery.GetImageByID(deviceKind.IDImageOff, out imageOff);
                                        }

                                        // The click action is empty and state visibility is forced
                                        // on, because these boxes are driven by the DALI
                                        // properties set after construction instead of by a stored
                                        // click command.
                                        AnalyticDevice.AnalyticDevice_StateBox asbTemp =
                                            new AnalyticDevice.AnalyticDevice_StateBox(scrlcVistaDettaglioCamera,
                                                Location,
                                                sizeControlAnalyticDevice,
                                                Address.Address,
                                                stateCommand,
                                                Address.InstanceGUID,
                                                casellineDALIGateway[i].HeaderText,
                                                designer1.Active,
                                                imageOn,
                                                imageOff,
                                                "", // onClick
                                                casellineDALIGateway[i].HeaderVisible,
                                                true, // stateBox visible
                                                casellineDALIGateway[i].ID);

                                        // The DALI flag and all five channel addresses are
                                        // assigned before Refresh, so the first refresh already
                                        // sees the full gateway configuration.
                                        asbTemp.IsDALIgateway = true;
                                        asbTemp.DALIGateway_OnOff = Address;
                                        asbTemp.DALIGateway_OnOffState = AddressState;
                                        asbTemp.DALIGateway_RelativeDimming = RelativeDimming;
                                        asbTemp.DALIGateway_SetBrightnessValue = SetBrightnessValue;
                                        asbTemp.DALIGateway_SetBrightnessValueState = SetBrightnessValueState;
                                        asbTemp.DALIGateway_Channel = (MelvetoWCS_DALIGatewayChannel)casellineDALIGateway[i].Channel;
                                        asbTemp.Refresh();
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Globals.BigLogger?.LogException(ex);
                            }
                        }
                        Application.DoEvents();
                    }
                    casellineDALIGateway.Clear();
                }

                casellineDALIGateway = null;

                List<global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox> casellineDimmer = new List<global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox>();

                // Dimmer records use the same record type and the same DALI channel enum as the
                // gateway boxes. They differ in the dimmer address lookups and in the IsDimmer
                // flag set on the box.
                if (Globals.BigQuery.WCSGetDimmerStateBoxesByIDEnvironment(_currentEnvironment.ID, true, out casellineDimmer))
                {
                    BIGDeviceDB deviceTemp = null;

                    for (int i = 0; i < casellineDimmer.Count; i++)
                    {
                        if (casellineDimmer[i].Visible)
                        {
                            try
                            {
                                // Taking the start point of the object
                                Location = new Point();
                                sizeControlAnalyticDevice = new Size();

                                Location.X = casellineDimmer[i].Left;
                                Location.Y = casellineDimmer[i].Top;

                                sizeControlAnalyticDevice.Height = casellineDimmer[i].Height;
                                sizeControlAnalyticDevice.Width = casellineDimmer[i].Width;

                                BIGAddressDB Address;
                                BIGAddressDB AddressState;

                                // As for the gateways, a missing device or on/off address skips
                                // the box without logging.
                                if (Globals.BigQuery.GetDeviceByID(casellineDimmer[i].IDDevice, out deviceTemp))
                                {
                                    if (Globals.BigQuery.GetDimmerChannelOnOffAddress(
                                        casellineDimmer[i].IDDevice,
                                        (MelvetoWCS_DALIGatewayChannel)casellineDimmer[i].Channel,
                                        out Address))
                                    {

                                        // Get the SetBrightnessValue and SetBrightnessValueState of the dimmer

                                        BIGAddressDB SetBrightnessValueState = null;
                                        Globals.BigQuery.GetDimmerChannelSetBrightnessValueStateAddress(
                                            casellineDimmer[i].IDDevice,
                                            (MelvetoWCS_DALIGatewayChannel)casellineDimmer[i].Channel,
                                            out SetBrightnessValueState);

                                        BIGAddressDB RelativeDimming = null;
                                        Globals.BigQuery.GetDimmerChannelRelativeDimmingAddress(
                                            casellineDimmer[i].IDDevice,
                                            (MelvetoWCS_DALIGatewayChannel)casellineDimmer[i].Channel,
                                            out RelativeDimming);

                                        BIGAddressDB SetBrightnessValue = null;
                                        Globals.BigQuery.GetDimmerChannelSetBrightnessValueAddress(
                                            casellineDimmer[i].IDDevice,
                                            (MelvetoWCS_DALIGatewayChannel)casellineDimmer[i].Channel,
                                            out SetBrightnessValue);

                                        string stateCommand = Address.Address;

                                        if (Globals.BigQuery.GetDimmerChannelOnOffStateAddress(casellineDimmer[i].IDDevice,
                                            (MelvetoWCS_DALIGatewayChannel)casellineDimmer[i].Channel, out AddressState))
                                        {
                                            stateCommand = AddressState.Address;
                                        }

                                        BIGImageDB imageOn = null;
                                        BIGImageDB imageOff = null;

                                        // The completeness check applies only to devices whose
                                        // IDMelvetoDevice equals Globals.IDMelvetoByMeDimmer.
                                        // Other dimmer devices are built even when some of their
                                        // addresses were not found.
                                        if (deviceTemp.IDMelvetoDevice == Globals.IDMelvetoByMeDimmer)
                                        {
                                            if (SetBrightnessValueState == null ||
                                                SetBrightnessValue == null ||
                                                Address == null ||
                                                AddressState == null)
                                            {
                                                // This continue skips only this box. When a device
                                                // of the IDMelvetoByMeDimmer type lacks any of its
                                                // four addresses, no box is built for it, while the
                                                // dimmers after it in the list are still built.
                                                continue;
                                            }
                                        }

                                        BIGDeviceKindDB deviceKind;
                                        // The image lookup runs only after the completeness check,
                                        // so a skipped box does no image queries.
                                        if (Globals.BigQuery.GetDeviceKindByID(Address.IDDeviceKind, out deviceKind))
                                        {
                                            Globals.BigQuery.GetImageByID(deviceKind.IDImageOn, out imageOn);
                                            Globals.BigQuery.GetImageByID(deviceKind.IDImageOff, out imageOff);
                                        }

                                        // This is built like the gateway box: command and state
                                        // addresses, empty click action and forced state
                                        // visibility.
                                        AnalyticDevice.AnalyticDevice_StateBox asbTemp =
                                            new AnalyticDevice.AnalyticDevice_StateBox(scrlcVistaDettaglioCamera,
                                                Location,
                                                sizeControlAnalyticDevice,
                                                Address.Address,
                                                stateCommand,
                                                Address.InstanceGUID,
                                                casellineDimmer[i].HeaderText,
                                                designer1.Active,
                                                imageOn,
                                                imageOff,
                                                "", // onClick
                                                casellineDimmer[i].HeaderVisible,
                                                true, // stateBox visible
                                                casellineDimmer[i].ID);

                                        // IsDimmer is set instead of IsDALIgateway, while the
                                        // address properties reuse the DALI-named setters.
                                        asbTemp.IsDimmer = true;
                                        asbTemp.DALIGateway_OnOff = Address;
                                        asbTemp.DALIGateway_OnOffState = AddressState;
                                        asbTemp.DALIGateway_RelativeDimming = RelativeDimming;
                                        asbTemp.DALIGateway_SetBrightnessValue = SetBrightnessValue;
                                        asbTemp.DALIGateway_SetBrightnessValueState = SetBrightnessValueState;
                                        asbTemp.DALIGateway_Channel = (MelvetoWCS_DALIGatewayChannel)casellineDimmer[i].Channel;
                                        asbTemp.Refresh();
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Globals.BigLogger?.LogException(ex);
                            }
                        }
                        Application.DoEvents();
                    }
                    casellineDimmer.Clear();
                }

                casellineDimmer = null;

                List<global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox> casellineBlindShutterActuator = new List<global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox>();

                // Both blind images are resolved once, before the loop, and shared by every blind
                // box in the room.
                if (Globals.BigQuery.WCSGetBlindShutterActuatorStateBoxesByIDEnvironment(_currentEnvironment.ID, true, out casellineBlindShutterActuator))
                {
                    // IN ReferenzeMelvetoBIG.xml seconda immagine è up one is down
                    BIGImageDB imageOn = null;
                    BIGImageDB imageOff = null;
                    // When the image is not in the database, it is read from the Icons folder
                    // under the application's start-up path and saved. Later loads then find it by
                    // name and skip the file read.
                    if (!Globals.BigQuery.GetImageByName("DE_Blinds_ON.png", out imageOn))
                    {
                        string filename = System.IO.Path.Combine(Application.StartupPath, @"Icons\DE_Blinds_ON.png");
                        imageOn = new BIGImageDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive) { Name = "DE_Blinds_ON.png", Format = "png" };
                        imageOn.LoadFromFile(filename);
                        imageOn.SaveChanges("Administrator");
                    }
                    // Same as the on image: the off image is loaded from the Icons folder and
                    // stored in the database only when the name lookup fails.
                    if (!Globals.BigQuery.GetImageByName("DE_Blinds_OFF.png", out imageOff))
                    {
                        string filename = System.IO.Path.Combine(Application.StartupPath, @"Icons\DE_Blinds_OFF.png");
                        imageOff = new BIGImageDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive) { Name = "DE_Blinds_OFF.png", Format = "png" };
                        imageOff.LoadFromFile(filename);
                        imageOff.SaveChanges("Administrator");
                    }
                    BIGDeviceDB deviceTemp = null;

                    // Only visible records are built, and each is wrapped in its own try so a
                    // failing record is logged and the loop continues.
                    for (int i = 0; i < casellineBlindShutterActuator.Count; i++)
                    {
                        if (casellineBlindShutterActuator[i].Visible)
                        {
                            try
                            {
                                // Taking the start point of the object
                                Location = new Point();
                                sizeControlAnalyticDevice = new Size();

                                Location.X = casellineBlindShutterActuator[i].Left;
                                Location.Y = casellineBlindShutterActuator[i].Top;

                                sizeControlAnalyticDevice.Height = casellineBlindShutterActuator[i].Height;
                                sizeControlAnalyticDevice.Width = casellineBlindShutterActuator[i].Width;

                                // Without the device no box is built. With it, seven channel
                                // addresses are looked up for the record's Output, and none of
                                // their results is checked before use.
                                if (Globals.BigQuery.GetDeviceByID(casellineBlindShutterActuator[i].IDDevice, out deviceTemp))
                                {
                                    BIGAddressDB HeightState;
                                    Globals.BigQuery.GetBlindShutterActuatorChannelStatusHeightAddress(casellineBlindShutterActuator[i].IDDevice,
                                        (MelvetoWCS_BlindShutterActuatorOutput)casellineBlindShutterActuator[i].Output,
                                        out HeightState);

                                    BIGAddressDB UpDown;
                                    Globals.BigQuery.GetBlindShutterActuatorChannelMoveUpDownAddress(casellineBlindShutterActuator[i].IDDevice,
                                        (MelvetoWCS_BlindShutterActuatorOutput)casellineBlindShutterActuator[i].Output,
                                        out UpDown);

                                    BIGAddressDB SlatAdjustStop;
                                    Globals.BigQuery.GetBlindShutterActuatorChannelSlatAdjustStopAddress(casellineBlindShutterActuator[i].IDDevice,
                                        (MelvetoWCS_BlindShutterActuatorOutput)casellineBlindShutterActuator[i].Output,
                                        out SlatAdjustStop);

                                    BIGAddressDB Stop;
                                    // Unlike the other six lookups, the stop address is resolved
                                    // through Globals rather than through Globals.BigQuery.
                                    Globals.GetBlindShutterActuatorChannelStopAddress(casellineBlindShutterActuator[i].IDDevice,
                                        (MelvetoWCS_BlindShutterActuatorOutput)casellineBlindShutterActuator[i].Output,
                                        out Stop);

                                    BIGAddressDB Height;
                                    Globals.BigQuery.GetBlindShutterActuatorChannelMoveToPositionHeightAddress(casellineBlindShutterActuator[i].IDDevice,
                                        (MelvetoWCS_BlindShutterActuatorOutput)casellineBlindShutterActuator[i].Output,
                                        out Height);

                                    BIGAddressDB Slat_State;
                                    Globals.BigQuery.GetBlindShutterActuatorChannelStatusSlatAddress(casellineBlindShutterActuator[i].IDDevice,
                                        (MelvetoWCS_BlindShutterActuatorOutput)casellineBlindShutterActuator[i].Output,
                                        out Slat_State);

                                    BIGAddressDB Slat;
                                    Globals.BigQuery.GetBlindShutterActuatorChannelMoveSlatsAddress(casellineBlindShutterActuator[i].IDDevice,
                                        (MelvetoWCS_BlindShutterActuatorOutput)casellineBlindShutterActuator[i].Output,
                                        out Slat);

                                    AnalyticDevice.AnalyticDevice_StateBox asbTemp;
                                    // When a height status address exists, it serves as both the
                                    // command and the state address. Otherwise the command is
                                    // empty and the state comes from UpDown. If UpDown is also
                                    // null in that branch, the dereference throws, and the catch
                                    // below logs it and skips the box.
                                    if (HeightState != null)
                                    {
                                        asbTemp = new AnalyticDevice.AnalyticDevice_StateBox(scrlcVistaDettaglioCamera,
                                                    Location,
                                                    sizeControlAnalyticDevice,
                                                    HeightState.Address,
                                                    HeightState.Address,
                                                    HeightState.InstanceGUID,
                                                    casellineBlindShutterActuator[i].HeaderText,
                                                    designer1.Active,
                                                    imageOn,
                                                    imageOff,
                                                    "", // onClick
                                                    casellineBlindShutterActuator[i].HeaderVisible,
                                                    true, // stateBox visible
                                                    casellineBlindShutterActuator[i].ID);
                                    }
                                    else
                                    {
                                        // Fallback for channels with no height status: the box
                                        // observes the up/down address and receives no command
                                        // address.
                                        asbTemp = new AnalyticDevice.AnalyticDevice_StateBox(scrlcVistaDettaglioCamera,
                                                    Location,
                                                    sizeControlAnalyticDevice,
                                                    "",
                                                    UpDown.Address,
                                                    UpDown.InstanceGUID,
                                                    casellineBlindShutterActuator[i].HeaderText,
                                                    designer1.Active,
                                                    imageOn,
                                                    imageOff,
                                                    "", // onClick
                                                    casellineBlindShutterActuator[i].HeaderVisible,
                                                    true, // stateBox visible
                                                    casellineBlindShutterActuator[i].ID);
                                    }

                                    // ValueOn is set to "100" only for blind boxes. All seven
                                    // addresses, the output and the device are attached before
                                    // Refresh.
                                    asbTemp.ValueOn = "100";
                                    asbTemp.IsBlindShutterActuator = true;
                                    asbTemp.BlindShutterActuator_HeightState = HeightState;
                                    asbTemp.BlindShutterActuator_UpDown = UpDown;
                                    asbTemp.BlindShutterActuator_SlatAdjustStop = SlatAdjustStop;
                                    asbTemp.BlindShutterActuator_Stop = Stop;
                                    asbTemp.BlindShutterActuator_Height = Height;
                                    asbTemp.BlindShutterActuator_SlatState = Slat_State;
                                    asbTemp.BlindShutterActuator_Slat = Slat;
                                    asbTemp.BlindShutterActuator_Output = (MelvetoWCS_BlindShutterActuatorOutput)casellineBlindShutterActuator[i].Output;
                                    asbTemp.Device = deviceTemp;
                                    asbTemp.Refresh();
                                }
                            }
                            catch (Exception ex)
                            {
                                Globals.BigLogger?.LogException(ex);
                            }
                        }
                        Application.DoEvents();
                    }
                    casellineBlindShutterActuator.Clear();
                }

                casellineBlindShutterActuator = null;

                List<global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox> listThermostatBoxes;
                // Thermostat boxes follow the same Visible filter and per-box try as the other
                // kinds.
                if (Globals.BigQuery.WCSGetThermostatStateBoxesByIDEnvironment(_currentEnvironment.ID, true, out listThermostatBoxes))
                {
                    BIGDeviceDB deviceTemp = null;

                    for (int i = 0; i < listThermostatBoxes.Count; i++)
                    {
                        if (listThermostatBoxes[i].Visible)
                        {
                            try
                            {
                                // Taking the start point of the object
                                Location = new Point();
                                sizeControlAnalyticDevice = new Size();

                                Location.X = listThermostatBoxes[i].Left;
                                Location.Y = listThermostatBoxes[i].Top;

                                sizeControlAnalyticDevice.Height = listThermostatBoxes[i].Height;
                                sizeControlAnalyticDevice.Width = listThermostatBoxes[i].Width;

                                // The thermostat box receives the whole device and the current
                                // environment, plus the record's AB_Thermostat, Semplified and
                                // on/off command fields. Unlike the other kinds, no Refresh is
                                // called on it here.
                                if (Globals.BigQuery.GetDeviceByID(listThermostatBoxes[i].IDDevice, out deviceTemp))
                                {

                                    AnalyticDevice.AnalyticDevice_ThermostatStateBox asbTemp =
                                            new AnalyticDevice.AnalyticDevice_ThermostatStateBox(scrlcVistaDettaglioCamera,
                                                Location,
                                                sizeControlAnalyticDevice,
                                                deviceTemp,
                                                listThermostatBoxes[i].AB_Thermostat,
                                                _currentEnvironment,
                                                listThermostatBoxes[i].HeaderText,
                                                designer1.Active,
                                                listThermostatBoxes[i].HeaderVisible,
                                                listThermostatBoxes[i].ID,
                                                listThermostatBoxes[i].Semplified,
                                                listThermostatBoxes[i].OnCommand,
                                                listThermostatBoxes[i].OffCommand);
                                }
                            }
                            catch (Exception ex)
                            {
                                Globals.BigLogger?.LogException(ex);
                            }
                        }
                        Application.DoEvents();
                    }
                    listThermostatBoxes.Clear();
                }

                listThermostatBoxes = null;

                // One last DoEvents call after all box sections, before the room description and
                // the status icons are updated.
                Application.DoEvents();

                // Load description of the room and other general status informations
                grpVistaDettaglioCamera.Text = _currentEnvironment.CustomDescription;
                // The environment object is stored in the group's Tag, so code that reads the Tag
                // gets the environment currently shown.
                grpVistaDettaglioCamera.Tag = _currentEnvironment;

                // All six status icons are made visible first. The environment type and licence
                // checks below may then hide three of them again.
                pcAllarms.Visible = true;
                pcCleaning.Visible = true;
                pcMinibar.Visible = true;
                pcPreConditioning.Visible = true;
                pcDoNotDisturb.Visible = true;
                pcPresence.Visible = true;

                // Start the configuration of the refresh of the informations about the room
                if (_currentEnvironment.TypeEnvironment != EnvironmentType.Suite)
                {
                    // For a single environment, its status is refreshed from the database before
                    // the status icons and the address classes are filled from it.
                    _currentEnvironment.RefreshEnvironmentStatus(ref Globals.BigQuery);
                    RefreshInformationStatusOfRoomDetail(_currentEnvironment);
                    LoadAddressesClassForRoomDetail(_currentEnvironment);
                }
                else
                {
                    // If is a suite, the information is about all rooms "suited": link ENVIRONMENT_SUITE
                    // Load informations for ALL rooms

                    List<BIGEnvironmentDB> listTemp = new List<BIGEnvironmentDB>();

                    // A suite aggregates its member rooms through ENVIRONMENT_SUITE, restricted to
                    // the current gateway instance and to Room-type environments. Doubling single
                    // quotes keeps the guid inside its SQL literal. Numeric room numbers sort
                    // first, and each N_ROOM is left-padded with zeros to 25 characters, so "7"
                    // sorts before "12".
                    if (Globals.BigQuery.GetEnvironmentsByQuery("SELECT ENVIRONMENT.* FROM ENVIRONMENT INNER JOIN ENVIRONMENT_SUITE ON " +
                        "ENVIRONMENT_SUITE.ROOM_ID=ENVIRONMENT.ID AND ENVIRONMENT_SUITE.SUITE_ID=" +
                        _currentEnvironment.ID.ToString() + " WHERE INSTANCEGUID='" +
                        (Globals.CurrentFalconGatewayInstanceGuid ?? "").Replace("'", "''") + "' AND TYPE_ENVIRONMENT=" +
                        (int)EnvironmentType.Room + " ORDER BY ISNUMERIC(N_ROOM) DESC, LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM;", out listTemp))
                    {
                        // Refresh the status of the environments
                        for (int i = 0; i < listTemp.Count; i++)
                        {
                            // Each member room's status is refreshed before the list overloads are
                            // called. If the query fails, neither status nor addresses are loaded
                            // for the suite.
                            listTemp[i].RefreshEnvironmentStatus(ref Globals.BigQuery);
                        }
                        RefreshInformationStatusOfRoomDetail(listTemp);
                        LoadAddressesClassForRoomDetail(listTemp);
                    }
                }

                // The status refresh method is published through Globals, so other code can
                // trigger a refresh of this view, and the BUS status is refreshed once right away.
                Globals.RoomDetailsRefreshDelegate = new RefreshDelegate(RefreshInformationStatusOfRoomDetail);
                RefreshBUSStatusOfRoomDetail();
                // Beach, common and technical areas hide the cleaning, minibar and
                // pre-conditioning icons.
                if (_currentEnvironment.TypeEnvironment == EnvironmentType.Beach ||
                    _currentEnvironment.TypeEnvironment == EnvironmentType.CommonArea ||
                    _currentEnvironment.TypeEnvironment == EnvironmentType.TechnicalArea)
                {
                    pcCleaning.Visible = false;
                    pcMinibar.Visible = false;
                    pcPreConditioning.Visible = false;
                }

                // Licence type: expert, skip pictures for bottom right corner
                if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown)
                {
                    // With an Unknown licence type, the same three icons are hidden regardless of
                    // the environment type.
                    pcCleaning.Visible = false;
                    pcMinibar.Visible = false;
                    pcPreConditioning.Visible = false;
                }

            }
            catch (Exception e)
            {
                // This logs failures from any part of the load that is not covered by a per-box
                // try, and the panel keeps whatever was built up to that point.
                Globals.BigLogger?.LogException(e);
            }
        }

        /// <summary>
        /// Adds the placeholder boxes for the current environment, but only while a template is
        /// set. Each box is subscribed to the two navigation handlers below, so the user can jump
        /// from the box to the template or to its function assignment.
        /// </summary>
        private void LoadPlaceHolderStateboxes()
        {
            List<global::BIG.Database.WCS.DBClasses.WCSPlaceholderStateBox> placeholderStateBox;
            try
            {
                // If _template is null, the database is not queried and no placeholders appear. A
                // failed query also leaves the panel without placeholders.
                if (_template != null && Globals.BigQuery.WCSGetPlaceholderStateBoxesByIDEnvironment(_currentEnvironment.ID, out placeholderStateBox))
                {
                    foreach (var placeholder in placeholderStateBox)
                    {
                        var box = new AnalyticDevice.AnalyticDevice_Placeholder(scrlcVistaDettaglioCamera, placeholder, designer1.Active);
                        // The handlers are attached before Refresh, so the box can raise them as
                        // soon as it is displayed.
                        box.goToTemplate += GoToTemplate;
                        box.goToFunctionAssignment += GoToFunctionAssignment;
                        box.Refresh();
                        Application.DoEvents();
                    }
                }
            } catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Navigates to the environment that owns _template and reloads it. If selectFunctions is
        /// true, it then switches to the template functions view. Nothing happens when no template
        /// is set, and exceptions are logged.
        /// </summary>
        private void GoToTemplate(bool selectFunctions = false)
        {
            try
            {
                if (_template != null)
                {
                    // The first lookup overwrites _currentIndexEnvironmentShown. When the
                    // environment is not in the list currently shown, the index becomes -1 before
                    // the fallback below runs.
                    _currentIndexEnvironmentShown = _listIndexSupervisioni.FindIndex(id => id == _template.IdEnvironment);

                    if (_currentIndexEnvironmentShown > -1)
                    {
                        LoadSupervisionAtCurrentIndex();
                    }
                    else
                    {
                        // Template is on another environment
                        BIGEnvironmentDB env = null;
                        // The template's environment is read from the database to find which tab
                        // it belongs to. If it is not found, env stays null and no view is loaded.
                        Globals.BigQuery.GetEnvironmentByID(_template.IdEnvironment, out env);

                        if (env != null)
                        {
                            bool envFound = true;
                            // Only Room, CommonArea and TechnicalArea environments map to a tab
                            // button. For any other type, no tab is checked and no second search
                            // is made.
                            switch (env.TypeEnvironment)
                            {
                                case EnvironmentType.Room:
                                    this.btnTabCamere.Checked = true;
                                    break;
                                case EnvironmentType.CommonArea:
                                    this.btnTabAreeComuni.Checked = true;
                                    break;
                                case EnvironmentType.TechnicalArea:
                                    this.btnTabAreeTecniche.Checked = true;
                                    break;
                                default:
                                    envFound = false;
                                    break;
                            };

                            if (envFound)
                            {
                                // The second search runs on _listIndexSupervisioni as it stands
                                // after the tab button was checked. If the environment is still
                                // missing, the index stays -1 and no supervision is loaded.
                                _currentIndexEnvironmentShown = _listIndexSupervisioni.FindIndex(id => id == env.ID);

                                if (_currentIndexEnvironmentShown > -1)
                                {
                                    LoadSupervisionAtCurrentIndex();
                                }
                            }
                        }
                    }

                    // The view switch happens even when neither search found the environment, so
                    // the functions view can open without a newly loaded supervision.
                    if (selectFunctions)
                    {
                        ChangeSupervisionView(SupervisionView.DefineTemplateFunctions);
                    }
                }
            }
            catch(Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Opens the template functions dialog for the current template, filtered by the widget
        /// kind raised by the placeholder, and reloads the current supervision after the dialog
        /// returns.
        /// </summary>
        private void GoToFunctionAssignment(MelvetoWCS_WidgetKind WidgetKind)
        {
            try
            {
                // open the template functions configuration for the current template
                ConfigurationTemplateFunctions ctfForm = new ConfigurationTemplateFunctions(this.Size, WidgetKind);
                // This reads _template.ID, so with no template set the exception is caught below,
                // logged, and no dialog is shown.
                ctfForm.SelectedTemplate = _template.ID;
                // ShowDialog blocks until the user closes the dialog. The form is then closed and
                // disposed, because a form shown modally is not disposed automatically when it
                // closes.
                ctfForm.ShowDialog();
                ctfForm.Close();
                ctfForm.Dispose();
                // Reloading after the dialog makes any changes saved in it show up in the
                // supervision at the current index.
                LoadSupervisionAtCurrentIndex();

            } catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        #endregion
        #endregion
    }
}
