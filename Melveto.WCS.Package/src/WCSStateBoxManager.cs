/*
 * Creates, renames, hides, deletes and copies on-screen widgets ("state boxes") of four kinds:
 * address, thermostat, DALI gateway or dimmer channel, and blind shutter actuator output. Each
 * kind lives in its own table and belongs to a custom interface page through ID_CUSTOM_INTERFACE.
 * All database work goes through Globals.BigQuery, either by filling a record object and calling
 * SaveChanges or by building SQL text here and running it with ExecuteNonQueryRequest. Function
 * IDs link widgets across pages: template copying matches widgets by function, and
 * SaveFunctionChange turns marked negative function values back into real IDs before headers are
 * refreshed from function names. Nearly every method catches and logs its own exceptions, so
 * failure shows only as a false result.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

using BIG.Database.WCS;
using BIG.Database.WCS.DBClasses;
using BIG.Database.Classes;
using BIG.Database;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Shared.Classes;

namespace Melveto.WCS.Package
{
    /// <summary>
    /// Keeps no state of its own. Every method reads shared globals: Globals.BigQuery for data
    /// access, Globals.BigLogger for errors, Globals.CurrentUserLogged for the user stamped on
    /// saves, and MainForm.WCSMainForm for the width of the widget area. Those globals must be set
    /// up before any method here runs.
    /// </summary>
    public static class WCSStateBoxManager
    {
        /// <summary>
        /// ritorna il nome della tabella dei widget per il tipo indicato
        /// </summary>
        /// <param name="WidgetKind"></param>
        /// <returns></returns>
        public static string GetStateBoxTableByWidgetKind(MelvetoWCS_WidgetKind WidgetKind)
        {
            // Stays null for any widget kind not listed below. UpdateStateBoxFunction checks for
            // null or empty and skips its update in that case. ChangeTemplateStateboxFunction and
            // SaveFunctionChange format the result straight into their SQL.
            string returnValue = null;

            try
            {
                // Only the page-level tables are named here. HideStateBoxes uses the matching
                // _MASTER tables for master zones, and this map never returns those.
                switch (WidgetKind)
                {
                    case MelvetoWCS_WidgetKind.Address:
                        returnValue = "WCS_STATEBOX";
                        break;

                    case MelvetoWCS_WidgetKind.Thermostat:
                        returnValue = "WCS_THERMOSTAT_STATEBOX";
                        break;

                    case MelvetoWCS_WidgetKind.DALIGateway:
                        returnValue = "WCS_DALIGATEWAY_STATEBOX";
                        break;

                    case MelvetoWCS_WidgetKind.BlindShutterActuator:
                        returnValue = "WCS_BLINDSHUTTERACTUATOR_STATEBOX";
                        break;
                }
            }
            catch (Exception ex)
            {
                // The switch has nothing that can throw, so this catch only keeps the pattern
                // shared by the other methods. The caller still gets null.
                Globals.BigLogger?.LogException(ex);
            }

            return returnValue;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' literal in the SQL built
        /// here. For example it's becomes it''s. A null value stays null, and string interpolation
        /// then writes nothing in its place.
        /// </summary>
        private static string EscapeSqlString(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Adds one address widget to a page. It does nothing when the address text contains "FPR",
        /// when the page ID is not positive, or when WCS_STATEBOX already has a row for the same
        /// command address, instance GUID and page. The new widget is 180 by 50. It uses the
        /// address name for the command name, the state name and the header, and its click action
        /// comes from the read-only flag or the device kind.
        /// </summary>
        public static void CreateStateBox(int IDCustomInterface, BIGAddressDB Address, int WidgetContainerWidth, bool HeaderVisibleDefault)
        {
            try
            {
                // The conditions are joined with &&, so the COUNT query runs only after the text
                // and ID checks pass. The COUNT is the duplicate guard: a second call with the
                // same address, GUID and page adds nothing. A null Address.Address throws at
                // IndexOf, and the catch below logs it.
                if (Address.Address.IndexOf("FPR") == -1 && IDCustomInterface > 0 &&
                    Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(*)", "WCS_STATEBOX",
                    $"ADDRESS_COMMAND='{EscapeSqlString(Address.Address)}' AND INSTANCEGUID='{EscapeSqlString(Address.InstanceGUID)}' AND ID_CUSTOM_INTERFACE={IDCustomInterface}")) == 0)
                {
                    // The record object only holds values until SaveChanges runs at the end.
                    // Nothing reaches the table if an exception is thrown before that.
                    global::BIG.Database.WCS.DBClasses.WCSStateBox StateBox = new global::BIG.Database.WCS.DBClasses.WCSStateBox(Globals.BigLogger, Globals.BigQuery);
                    // The width passed here, 180, matches the Width set below. The slot
                    // WCSGetWidgetPoint returns through Left and Top is therefore worked out for
                    // this widget's size.
                    Globals.BigQuery.WCSGetWidgetPoint(IDCustomInterface, WidgetContainerWidth,
                        180, MelvetoWCS_WidgetKind.Address, true, out int Left, out int Top);

                    StateBox.IDCustomInterface = IDCustomInterface;
                    // Visible follows Address.Displayed. An address that is not displayed still
                    // gets a row, but the row starts hidden.
                    StateBox.Visible = Address.Displayed;
                    StateBox.Left = Left;
                    StateBox.Top = Top;
                    StateBox.Height = 50;
                    StateBox.Width = 180;
                    StateBox.AddressCommand = Address.Address;
                    // Command and state start as the same address. SetAddressForFunction can later
                    // write one of the two columns on its own.
                    StateBox.AddressState = Address.Address;
                    StateBox.AddressCommandName = Address.Name;
                    StateBox.AddressStateName = Address.Name;
                    StateBox.InstanceGuid = Address.InstanceGUID;

                    StateBox.HeaderText = Address.Name;
                    StateBox.HeaderVisible = HeaderVisibleDefault;

                    StateBox.StateVisible = true;

                    // deviceKind is declared in the condition, so it stays in scope after the if.
                    // The click branch below relies on that and checks it for null. When the
                    // lookup fails, the image IDs keep whatever the new record starts with.
                    if (Globals.BigQuery.GetDeviceKindByID(Address.IDDeviceKind, out BIGDeviceKindDB deviceKind))
                    {
                        StateBox.IDImageOn = deviceKind.IDImageOn;
                        StateBox.IDImageOff = deviceKind.IDImageOff;
                    }

                    // A read-only address always gets the no-action handler, whatever its device
                    // kind. Only a writable address with a known device kind takes the kind's
                    // default click action.
                    if (Address.ReadOnly)
                    {
                        StateBox.OnClick = Globals.Method_NoActions;
                    }
                    else if (deviceKind != null)
                    {
                        string MethodToCall = deviceKind.DefaultClickAction;
                        // DefaultClickAction may hold text of the form key=method, and only the
                        // piece after the first '=' is kept. "Click=Toggle" becomes "Toggle", and
                        // "a=b=c" gives "b" because Split('=')[1] takes the second piece. A null
                        // DefaultClickAction throws at Contains and is logged.
                        if(MethodToCall.Contains("="))
                        {
                            MethodToCall = MethodToCall.Split('=')[1];
                        }
                        StateBox.OnClick = MethodToCall;
                    }
                    // This is the single write for the new widget. It is stamped with the
                    // logged-in user's name.
                    StateBox.SaveChanges(Globals.CurrentUserLogged.Username);
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Adds a new Address StateBox to the Environment (if there isn't already one for that Address)
        /// </summary>
        /// <param name="IDEnvironment"></param>
        /// <param name="Address"></param>
        public static void AddAddressStateboxToEnvironment(int IDEnvironment, BIGAddressDB Address)
        {
            try
            {
                // Reads the setting that decides whether the new widget shows its header. The
                // value is passed on to CreateStateBox unchanged.
                bool HeaderVisibleDefault = DB.GetSettingAsBool(Globals.BigQuery.ConnectionString,"GenericAnalyticDevice_DetailsShowHeader", true, true);

                int idCustomInterface = -1;
                // int.TryParse sets its out value to 0 when the query result is not a number, so
                // the -1 above never survives. An environment with no custom interface page gives
                // 0, and CreateStateBox then adds nothing because it needs a page ID above 0.
                int.TryParse(Globals.BigQuery.GetScalarRequestValue($"SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT={IDEnvironment.ToString()}"), out idCustomInterface);
                // The page width comes from the main form's widget area. The main form must exist
                // when this is called.
                CreateStateBox(idCustomInterface, Address, MainForm.WCSMainForm.WidgetContainerWidth, HeaderVisibleDefault);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Aggiunge alla pagina di comando dell'ambiente di livello 1 i widget per controllare il dispositivo selezionato
        /// </summary>
        /// <param name="IDEnvironment"></param>
        /// <param name="Device"></param>
        public static void AddDeviceStateBoxToEnvironment(int IDEnvironment, BIGDeviceDB Device)
        {
            try
            {
                int idCustomInterface = -1;
                // As in AddAddressStateboxToEnvironment, a missing page turns into 0 through
                // TryParse. The check below then skips every device kind.
                int.TryParse(Globals.BigQuery.GetScalarRequestValue($"SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT={IDEnvironment.ToString()}"), out idCustomInterface);

                if (idCustomInterface > 0)
                {
                    // The order of tests decides which widgets are built. Exact device IDs are
                    // tested before the family checks: a plain thermostat gets one widget, an A/B
                    // thermostat starts with A (which adds B itself when B is active), a DALI
                    // gateway or a 2-fold dimmer gets one widget per active channel, a specific
                    // blind actuator gets a single output widget with an output label, and other
                    // blind actuators get one widget per active output. A device matching none of
                    // these gets nothing.
                    if (Device.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice)
                    {
                        AddThermostatStateBoxToCustomInterface(Device, idCustomInterface, ThermostatAB.Only);
                    }
                    else if (WCSDeviceManager.DeviceIsABThermostat(Device.IDMelvetoDevice, true))
                    {
                        AddThermostatStateBoxToCustomInterface(Device, idCustomInterface, ThermostatAB.A);
                    }
                    else if (Device.IDMelvetoDevice == Globals.IDMelvetoDALIGatewayDevice)
                    {
                        AddDALIStateBoxToCustomInterface(Device, idCustomInterface, true);
                    }
                    else if (WCSDeviceManager.DeviceIsDimmer2Fold(Device.IDMelvetoDevice, true))
                    {
                        AddDALIStateBoxToCustomInterface(Device, idCustomInterface, false);
                    }
                    else if (Device.IDMelvetoDevice == Globals.IDMelvetoByMeBlindShutterActuator)
                    {
                        // MultipleChannels is false and ByMe is true here. The result is one
                        // widget on the default output, with the output name in its header.
                        AddBSAStateBoxToCustomInterface(Device, idCustomInterface, false, true);
                    }
                    else if (WCSDeviceManager.DeviceIsBSA(Device.IDMelvetoDevice, false))
                    {
                        // MultipleChannels is true and ByMe is false. One widget is made for each
                        // active output, each with the plain device description as its header.
                        AddBSAStateBoxToCustomInterface(Device, idCustomInterface, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Aggiunge alla CustomInterface passata i widget per gestire il dispositivo termostato A, oppure B, oppure tutto (base)
        /// </summary>
        /// <param name="Device"></param>
        /// <param name="IDCustomInterface"></param>
        /// <param name="AB"></param>
        /// <returns></returns>
        public static bool AddThermostatStateBoxToCustomInterface(BIGDeviceDB Device, int IDCustomInterface, ThermostatAB AB)
        {
            // Returns true only when a widget was created. It stays false when a widget for this
            // device and page already exists, or when an exception was logged.
            bool returnValue = false;

            try
            {
                // The count covers every thermostat widget of this device on this page, whether it
                // is A, B or a plain one.
                string count = Globals.BigQuery.GetScalarRequestValue("COUNT(*)", "WCS_THERMOSTAT_STATEBOX",
                    $"ID_DEVICE = {Device.ID} AND ID_CUSTOM_INTERFACE = {IDCustomInterface}");

                // B skips the duplicate check. The A widget is saved before the call for B, so the
                // count is already at least 1, and without this exception B would never be added.
                if (AB == ThermostatAB.B || Convert.ToInt32(count) == 0)
                {
                    global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox ThermostatStateBox = new global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox(Globals.BigLogger, Globals.BigQuery);
                    // The slot is worked out for a width of 150. That is the width of the
                    // non-simplified thermostat widget set below.
                    Globals.BigQuery.WCSGetWidgetPoint(IDCustomInterface, MainForm.WCSMainForm.WidgetContainerWidth, 150, 
                        MelvetoWCS_WidgetKind.Thermostat, true, out int Left, out int Top);
                    ThermostatStateBox.Left = Left;
                    ThermostatStateBox.Top = Top;

                    ThermostatStateBox.IDCustomInterface = IDCustomInterface;
                    ThermostatStateBox.Visible = true;
                    ThermostatStateBox.IDDevice = Device.ID;
                    ThermostatStateBox.DeviceName = Device.Description;
                    ThermostatStateBox.HeaderVisible = true;
                    // Header and marker rules: Only, and A on the ByMe thermostat, use description
                    // 1 with no suffix and an empty marker. Any other A uses description 1 plus "
                    // A". B uses description 2 plus " B". UpdateThermostatStateBoxHeaderText reads
                    // AB_Thermostat back to rebuild the same header, so the two methods must stay
                    // in step.
                    if (AB == ThermostatAB.Only || (AB == ThermostatAB.A && Device.IDMelvetoDevice == Globals.IDMelvetoByMeThermostat))
                    {
                        ThermostatStateBox.HeaderText = Device.GetCustomDescription(1);
                        ThermostatStateBox.AB_Thermostat = "";
                    }
                    else if (AB == ThermostatAB.A)
                    {
                        ThermostatStateBox.HeaderText = Device.GetCustomDescription(1, " A");
                        ThermostatStateBox.AB_Thermostat = "A";
                    }
                    else if (AB == ThermostatAB.B)
                    {
                        ThermostatStateBox.HeaderText = Device.GetCustomDescription(2, " B");
                        ThermostatStateBox.AB_Thermostat = "B";
                    }
                    // A simplified widget is 380 wide and 420 high. Otherwise it is 150 wide and
                    // 75 high. The flag is stored on the widget so template copying can carry it
                    // to other pages.
                    ThermostatStateBox.Semplified = DB.GetSettingAsBool(Globals.BigQuery.ConnectionString, "UseWidgetSemplified", true, true);
                    if (ThermostatStateBox.Semplified)
                    {
                        ThermostatStateBox.Height = 420;
                        ThermostatStateBox.Width = 380;
                    }
                    else
                    {
                        ThermostatStateBox.Height = 75;
                        ThermostatStateBox.Width = 150;
                    }
                    // The on and off command values come from settings, with 1 and 4 passed in the
                    // calls. They are stored whether or not the widget is simplified.
                    ThermostatStateBox.OnCommand = DB.GetSettingAsInt(Globals.BigQuery.ConnectionString, "WidgetSemplifiedOnCommand", 1, true);
                    ThermostatStateBox.OffCommand = DB.GetSettingAsInt(Globals.BigQuery.ConnectionString, "WidgetSemplifiedOffCommand", 4, true);

                    // A is saved before B is requested. B then becomes a separate row that comes
                    // after A's row already exists.
                    ThermostatStateBox.SaveChanges(Globals.CurrentUserLogged.Username);

                    // Only the call for A can start the call for B, and only when the device
                    // reports B active. The call for B passes ThermostatAB.B, so this condition is
                    // false there and the recursion stops after one level.
                    if (AB == ThermostatAB.A && Globals.BigQuery.IsThermostatB_Active(Device.ID))
                    {
                        AddThermostatStateBoxToCustomInterface(Device, IDCustomInterface, ThermostatAB.B);
                    }

                    ThermostatStateBox.SaveChanges(Globals.CurrentUserLogged.Username);

                    returnValue = true;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return returnValue;
        }

        /// <summary>
        /// Aggiunge alla CustomInterface passata i widget per gestire il dispositivo DALIGateway o Dimmer 2 Fold ( <![CDATA[ IsDALI = False ]]> )
        /// </summary>
        /// <param name="Device"></param>
        /// <param name="IDCustomInterface"></param>
        /// <param name="IsDALI"></param>
        /// <returns></returns>
        public static bool AddDALIStateBoxToCustomInterface(BIGDeviceDB Device, int IDCustomInterface, bool IsDALI)
        {
            bool returnValue = false;

            try
            {
                // The guard works per device and page, not per channel. If any channel widget of
                // this device is already on the page, no channel is added.
                string count = Globals.BigQuery.GetScalarRequestValue("COUNT(*)", "WCS_DALIGATEWAY_STATEBOX",
                    $"ID_DEVICE = {Device.ID} AND ID_CUSTOM_INTERFACE = {IDCustomInterface}");
                if (Convert.ToInt32(count) == 0)
                {
                    // IsDALI picks both the widget kind stored on each row and which query
                    // supplies the mask of active channels. Dimmers and DALI gateways share the
                    // same table and are told apart by Kind.
                    WCSStateBoxKind StateBoxDALIKind;
                    BitArray daliChannelActive;
                    if (IsDALI)
                    {
                        StateBoxDALIKind = WCSStateBoxKind.DALI;
                        daliChannelActive = Globals.BigQuery.GetDALIGatewayActiveChannel(Device.ID);
                    }
                    else
                    {
                        StateBoxDALIKind = WCSStateBoxKind.Dimmer;
                        daliChannelActive = Globals.BigQuery.GetDimmerActiveChannel(Device.ID);
                    }
                    // One pass per bit in the mask. The loop index is cast to the channel enum
                    // both for the address lookups and for the header label, so bit i always
                    // stands for the enum value i.
                    for (int channelIndex = 0; channelIndex < daliChannelActive.Count; channelIndex++)
                    {
                        MelvetoWCS_DALIGatewayChannel channel = (MelvetoWCS_DALIGatewayChannel)channelIndex;
                        bool relativeDimmerAddressFound = false;
                        bool setBrgihtnessAddressFound = false;
                        BIGAddressDB daliAddress = null;
                        BIGAddressDB setBrightnessAddress = null;
                        if (IsDALI)
                        {
                            // Both address lookups run for every channel, including inactive ones.
                            // Their results are used only in the check below.
                            relativeDimmerAddressFound = Globals.BigQuery.GetDALIGatewayChannelRelativeDimmingAddress(Device.ID, channel, out daliAddress);
                            setBrgihtnessAddressFound = Globals.BigQuery.GetDALIGatewayChannelSetBrightnessValueAddress(Device.ID, channel, out setBrightnessAddress);
                        }
                        else
                        {
                            relativeDimmerAddressFound = Globals.BigQuery.GetDimmerChannelRelativeDimmingAddress(Device.ID, channel, out daliAddress);
                            setBrgihtnessAddressFound = Globals.BigQuery.GetDimmerChannelSetBrightnessValueAddress(Device.ID, channel, out setBrightnessAddress);
                        }
                        // A widget is made only when the channel's bit is set and at least one of
                        // the two addresses, relative dimming or set brightness, was found. For
                        // example, a set bit with neither address found adds nothing.
                        if (daliChannelActive[channelIndex] && (relativeDimmerAddressFound || setBrgihtnessAddressFound))
                        {
                            // The slot is fetched inside the loop, after the previous channel's
                            // widget has been saved. Each channel is therefore placed on its own.
                            Globals.BigQuery.WCSGetWidgetPoint(IDCustomInterface, MainForm.WCSMainForm.WidgetContainerWidth, 180,
                                MelvetoWCS_WidgetKind.DALIGateway, true, out int Left, out int Top);
                            global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox DALIGatewayStateBox = new global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox(Globals.BigLogger, Globals.BigQuery);
                            DALIGatewayStateBox.IDCustomInterface = IDCustomInterface;
                            DALIGatewayStateBox.Visible = true;
                            DALIGatewayStateBox.Left = Left;
                            DALIGatewayStateBox.Top = Top;
                            DALIGatewayStateBox.Height = 50;
                            DALIGatewayStateBox.Width = 180;
                            DALIGatewayStateBox.IDDevice = Device.ID;
                            DALIGatewayStateBox.HeaderVisible = true;
                            // The channel is stored as its numeric index.
                            // ResetDALIStateBoxesToDefault and UpdateDALIStateBoxHeaderText switch
                            // on this value.
                            DALIGatewayStateBox.Channel = channelIndex;
                            DALIGatewayStateBox.Kind = StateBoxDALIKind;

                            // The header is description 1, then localized text 1390 (given as "
                            // Canale"), then the channel's enum name. UpdateDALIStateBoxHeaderText
                            // builds the same header later.
                            DALIGatewayStateBox.HeaderText = Device.GetCustomDescription(1, $"{MultiLang.ml.ml_string(1390, " Canale")} {(MelvetoWCS_DALIGatewayChannel)channelIndex}");

                            DALIGatewayStateBox.SaveChanges(Globals.CurrentUserLogged.Username);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return returnValue;
        }

        /// <summary>
        /// Aggiunge alla CustomInterface passata i widget per gestire il dispositivo BSA
        /// </summary>
        /// <param name="Device"></param>
        /// <param name="IDCustomInterface"></param>
        /// <param name="MultipleChannels"></param>
        /// <param name="ByMe"></param>
        /// <param name="Output"></param>
        /// <param name="CheckDuplicate">false for the per-output calls of a multi-channel add</param>
        /// <returns></returns>
        public static bool AddBSAStateBoxToCustomInterface(BIGDeviceDB Device,
            int IDCustomInterface, bool MultipleChannels = false, bool ByMe = false,
            MelvetoWCS_BlindShutterActuatorOutput Output = MelvetoWCS_BlindShutterActuatorOutput.A, bool CheckDuplicate = true)
        {
            bool returnValue = false;

            try
            {
                string count = Globals.BigQuery.GetScalarRequestValue("COUNT(*)", "WCS_BLINDSHUTTERACTUATOR_STATEBOX",
                    $"ID_DEVICE = {Device.ID} AND ID_CUSTOM_INTERFACE = {IDCustomInterface}");

                // The duplicate check is per device and page, not per output. Calls made for the
                // outputs of a multi-channel add skip it.
                if (!CheckDuplicate || Convert.ToInt32(count) == 0)
                {
                    // The slot is fetched once per call. In the multi-channel path each recursive
                    // call for an output fetches its own slot.
                    Globals.BigQuery.WCSGetWidgetPoint(IDCustomInterface, MainForm.WCSMainForm.WidgetContainerWidth, 180,
                        MelvetoWCS_WidgetKind.BlindShutterActuator, true, out int Left, out int Top);
                    if (MultipleChannels)
                    {
                        // Multi-channel path: one recursive single-output call per set bit, with
                        // CheckDuplicate false so the first saved output does not block the rest.
                        // For example, a mask of true, false, true creates widgets for outputs 0
                        // and 2.
                        BitArray bsaChannelActive = Globals.BigQuery.GetBlindShutterActuatorActiveOutput(Device.ID);
                        for (int outputIndex = 0; outputIndex < bsaChannelActive.Count; outputIndex++)
                        {
                            if (bsaChannelActive[outputIndex])
                            {
                                // MultipleChannels is false in the recursive call, so the
                                // recursion never goes deeper than one level.
                                AddBSAStateBoxToCustomInterface(Device, IDCustomInterface, false, ByMe, (MelvetoWCS_BlindShutterActuatorOutput)outputIndex, false);
                            }
                        }
                    }
                    else
                    {
                        global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox BSAStateBox = new global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox(Globals.BigLogger, Globals.BigQuery);
                        BSAStateBox.IDCustomInterface = IDCustomInterface;
                        BSAStateBox.Visible = true;
                        BSAStateBox.Left = Left;
                        BSAStateBox.Top = Top;
                        BSAStateBox.Height = 50;
                        BSAStateBox.Width = 180;
                        BSAStateBox.IDDevice = Device.ID;
                        // With ByMe, the header adds localized text 1391 (given as " Uscita") and
                        // the output name. Without it, the header is the plain description.
                        // UpdateBSAStateBoxHeaderText chooses between the two by device ID, not by
                        // this flag.
                        if (ByMe)
                        {
                            BSAStateBox.HeaderText = Device.GetCustomDescription(1, $"{MultiLang.ml.ml_string(1391, " Uscita")} {(MelvetoWCS_BlindShutterActuatorOutput)Output}");
                        }
                        else
                        {
                            BSAStateBox.HeaderText = Device.GetCustomDescription(1);
                        }
                        BSAStateBox.HeaderVisible = true;
                        // The output is stored as an int.
                        // ResetBlindShutterActorStateBoxesToDefault and
                        // UpdateBSAStateBoxHeaderText read it back as the output enum.
                        BSAStateBox.Output = (int)Output;

                        BSAStateBox.SaveChanges(Globals.CurrentUserLogged.Username);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return returnValue;
        }

        public static bool EditCustomInterfaceBackground(string EnvironmentID, string BackgroundID, bool IsMasterZone = false)
        {
            // Both IDs arrive as strings and are placed into the SQL as they are, so they must be
            // numeric text. Every page row matching the environment, or the master zone when
            // IsMasterZone is set, gets the new background image. Returns true once the statement
            // has run without an exception.
            bool returnValue = false;

            try
            {
                string EditStatement = "";
                // A master zone page is found by ID_MASTERZONE, and a normal page by
                // ID_ENVIRONMENT. The same ID value means different rows in the two cases.
                if (IsMasterZone)
                {
                    EditStatement = $@"
                        UPDATE [CUSTOM_INTERFACE] 
                        SET [BACKGROUND_ID_IMAGE] = {BackgroundID} 
                        WHERE [ID_MASTERZONE] = {EnvironmentID}";
                }
                else
                {
                    EditStatement = $@"
                        UPDATE [CUSTOM_INTERFACE] 
                        SET [BACKGROUND_ID_IMAGE] = {BackgroundID} 
                        WHERE [ID_ENVIRONMENT] = {EnvironmentID}";
                }
                Globals.BigQuery.ExecuteNonQueryRequest(EditStatement);

                returnValue = true;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return returnValue;
        }

        public static bool HideStateBoxes(string EnvironmentID, bool IsMasterZone = false)
        {
            // Hides every widget of all four kinds on one page by setting VISIBLE to 0. Nothing is
            // deleted, so the widgets can be shown again later.
            bool returnValue = false;

            try
            {
                string EditStatement = "";
                string WhereClause = "1 = 1";
                // For a master zone the four _MASTER tables are updated, and otherwise the
                // page-level tables. Both branches find the page with an "= (subquery)" filter.
                // That filter matches nothing when there is no page, and raises an SQL error,
                // which is logged here, when there are two or more.
                if (IsMasterZone)
                {
                    WhereClause = $@"
                        [ID_CUSTOM_INTERFACE] = (
                            SELECT [ID] FROM [CUSTOM_INTERFACE]
                            WHERE [ID_MASTERZONE] = {EnvironmentID}
                        )";
                    EditStatement = $@"
                        UPDATE [WCS_STATEBOX_MASTER]
                        SET [VISIBLE] = 0
                        WHERE {WhereClause}";
                    // The four updates run one after another as separate requests. If a later one
                    // throws, the tables already updated stay hidden and the method returns false.
                    Globals.BigQuery.ExecuteNonQueryRequest(EditStatement);
                    EditStatement = $@"
                        UPDATE [WCS_THERMOSTAT_STATEBOX_MASTER]
                        SET [VISIBLE] = 0
                        WHERE {WhereClause}";
                    Globals.BigQuery.ExecuteNonQueryRequest(EditStatement);
                    EditStatement = $@"
                        UPDATE [WCS_BLINDSHUTTERACTUATOR_STATEBOX_MASTER]
                        SET [VISIBLE] = 0
                        WHERE {WhereClause}";
                    Globals.BigQuery.ExecuteNonQueryRequest(EditStatement);
                    EditStatement = $@"
                        UPDATE [WCS_DALIGATEWAY_STATEBOX_MASTER]
                        SET [VISIBLE] = 0
                        WHERE {WhereClause}";
                    Globals.BigQuery.ExecuteNonQueryRequest(EditStatement);
                }
                else
                {
                    WhereClause = $@"
                        [ID_CUSTOM_INTERFACE] = (
                            SELECT [ID] FROM [CUSTOM_INTERFACE]
                            WHERE [ID_ENVIRONMENT] = {EnvironmentID}
                        )";
                    EditStatement = $@"
                        UPDATE [WCS_STATEBOX]
                        SET [VISIBLE] = 0
                        WHERE {WhereClause}";
                    Globals.BigQuery.ExecuteNonQueryRequest(EditStatement);
                    EditStatement = $@"
                        UPDATE [WCS_THERMOSTAT_STATEBOX]
                        SET [VISIBLE] = 0
                        WHERE {WhereClause}";
                    Globals.BigQuery.ExecuteNonQueryRequest(EditStatement);
                    EditStatement = $@"
                        UPDATE [WCS_BLINDSHUTTERACTUATOR_STATEBOX]
                        SET [VISIBLE] = 0
                        WHERE {WhereClause}";
                    Globals.BigQuery.ExecuteNonQueryRequest(EditStatement);
                    EditStatement = $@"
                        UPDATE [WCS_DALIGATEWAY_STATEBOX]
                        SET [VISIBLE] = 0
                        WHERE {WhereClause}";
                    Globals.BigQuery.ExecuteNonQueryRequest(EditStatement);
                }

                returnValue = true;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return returnValue;
        }

        public static bool UpdateDeviceStateBoxHeaderText(BIGDeviceDB Device)
        {
            // Returns true even when the rebuild for the device kind failed, because that call's
            // own result is ignored. Only an exception escaping to this catch gives false.
            bool returnVal = false;

            try
            {
                // Only the first family that matches rebuilds headers, tested in the order
                // thermostat, dimmer, blind actuator.
                if (WCSDeviceManager.DeviceIsThermostat(Device.IDMelvetoDevice, true))
                {
                    UpdateThermostatStateBoxHeaderText(Device);
                }
                else if (WCSDeviceManager.DeviceIsDimmer(Device.IDMelvetoDevice, true))
                {
                    UpdateDALIStateBoxHeaderText(Device);
                }
                else if (WCSDeviceManager.DeviceIsBSA(Device.IDMelvetoDevice, true))
                {
                    UpdateBSAStateBoxHeaderText(Device);
                }
                // Runs after the per-device rebuild and touches widgets on every page. Any widget
                // the function query returns, meaning its header differs from its function's name,
                // ends up with the function name. That overrides the device-based header just
                // written.
                UpdateAllStateBoxesHeaderTextByFunction();
                returnVal = true;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return returnVal;
        }

        private static bool UpdateThermostatStateBoxHeaderText(BIGDeviceDB Device)
        {
            // Loads the thermostat widgets of this device from every page. Each header is rebuilt
            // from the widget's own A/B marker, using the same rules as
            // AddThermostatStateBoxToCustomInterface.
            bool returnVal = false;

            try
            {
                if (Globals.BigQuery.WCSGetThermostatStateBoxesByWhereClause(
                    $"WCS_THERMOSTAT_STATEBOX.ID_DEVICE = {Device.ID}", false, out List<global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox> thermostatsStateBoxesList))
                {
                    foreach (global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox thermostatStateBox in thermostatsStateBoxesList)
                    {
                        thermostatStateBox.DeviceName = Device.Description;

                        // A marker other than "", "A" or "B", null included, matches none of these
                        // branches. The device name is still updated, but the header stays as it
                        // was.
                        if (thermostatStateBox.AB_Thermostat == "")
                        {
                            thermostatStateBox.HeaderText = Device.GetCustomDescription(1);
                        }
                        else if(thermostatStateBox.AB_Thermostat == "A")
                        {
                            thermostatStateBox.HeaderText = Device.GetCustomDescription(1, " A");
                        }
                        else if (thermostatStateBox.AB_Thermostat == "B")
                        {
                            thermostatStateBox.HeaderText = Device.GetCustomDescription(2, " B");
                        }                        
                        // Saves are stamped with the class name instead of the logged-in user. All
                        // the header-refresh methods in this class do the same.
                        thermostatStateBox.SaveChanges("WCSStateBoxManager");
                    }

                    // True means only that the query succeeded. An empty list still gives true.
                    returnVal = true;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return returnVal;
        }

        private static bool UpdateDALIStateBoxHeaderText(BIGDeviceDB Device)
        {
            // Rebuilds every channel widget of the device, on any page, with the same header
            // pattern that AddDALIStateBoxToCustomInterface uses. The description index is always
            // 1, and the channel name comes from the stored Channel value.
            bool returnVal = false;

            try
            {
                if (Globals.BigQuery.WCSGetDALIGatewayStateBoxesByWhereClause(
                    $"WCS_DALIGATEWAY_STATEBOX.ID_DEVICE = {Device.ID}", false, out List<global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox> daliGatewayStateBoxesList, false))
                {
                    foreach (global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox daliGatewayStateBox in daliGatewayStateBoxesList)
                    {
                        daliGatewayStateBox.DeviceName = Device.Description;

                        daliGatewayStateBox.HeaderText = Device.GetCustomDescription(1, $"{MultiLang.ml.ml_string(1390, " Canale")} {(MelvetoWCS_DALIGatewayChannel)daliGatewayStateBox.Channel}");

                        daliGatewayStateBox.SaveChanges("WCSStateBoxManager");
                    }

                    returnVal = true;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return returnVal;
        }

        private static bool UpdateBSAStateBoxHeaderText(BIGDeviceDB Device)
        {
            // Rebuilds every blind actuator widget of the device, on any page. The device ID
            // decides the header style, matching the ByMe argument that
            // AddDeviceStateBoxToEnvironment passes at creation.
            bool returnVal = false;

            try
            {
                if (Globals.BigQuery.WCSGetBlindShutterActuatorStateBoxesByWhereClause(
                    $"[WCS_BLINDSHUTTERACTUATOR_STATEBOX].[ID_DEVICE] = {Device.ID}",
                    false, out List<global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox> blindShutterActuatorStateBoxesList))
                {
                    foreach (global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox blindShutterActuatorStateBox in blindShutterActuatorStateBoxesList)
                    {
                        blindShutterActuatorStateBox.DeviceName = Device.Description;

                        // Only the specific actuator device gets the output label. Other actuator
                        // devices get the plain description, even when they have one widget per
                        // output.
                        if (Device.IDMelvetoDevice == Globals.IDMelvetoByMeBlindShutterActuator)
                        {
                            blindShutterActuatorStateBox.HeaderText = Device.GetCustomDescription(1, $"{MultiLang.ml.ml_string(1391, " Uscita")} {(MelvetoWCS_BlindShutterActuatorOutput)blindShutterActuatorStateBox.Output}");
                        }
                        else
                        {
                            blindShutterActuatorStateBox.HeaderText = Device.GetCustomDescription(1);
                        }

                        blindShutterActuatorStateBox.SaveChanges("WCSStateBoxManager");
                    }

                    returnVal = true;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return returnVal;
        }

        /// <summary>
        /// Rimuove comando e stato da uno widget dell'ambiente
        /// </summary>
        /// <param name="AddressID"></param>
        /// <param name="EnvironmentID"></param>
        /// <returns></returns>
        public static bool DeleteAddressStateBoxFromEnvironment(int AddressID, int EnvironmentID)
        {
            // Deletes address widgets whose command and state columns both equal the address text
            // of the ADDRESSES row with this ID. The match uses the address text only;
            // INSTANCEGUID is not part of the join. A widget whose command and state were set to
            // different addresses does not match.
            bool returnValue = false;

            try
            {
                string EditStatement = "1 = 1";
                // An EnvironmentID of 0 or less keeps the 1 = 1 filter, so matching widgets are
                // deleted from every page. A positive ID limits the delete to that environment's
                // pages.
                if (EnvironmentID > 0)
                {
                    EditStatement = $"[CUSTOM_INTERFACE].[ID_ENVIRONMENT] = {EnvironmentID}";
                }

                //Deleting an address remove its Stte Box

                Globals.BigQuery.ExecuteNonQueryRequest($@"
                    DELETE [WCS_STATEBOX]
                    FROM [WCS_STATEBOX]
	                    JOIN [ADDRESSES] ON
		                    [ADDRESSES].[ADDRESS] = [WCS_STATEBOX].[ADDRESS_COMMAND] AND
		                    [ADDRESSES].[ADDRESS] = [WCS_STATEBOX].[ADDRESS_STATE]
	                    JOIN [CUSTOM_INTERFACE] ON
		                    [CUSTOM_INTERFACE].[ID] = [WCS_STATEBOX].[ID_CUSTOM_INTERFACE]
                    WHERE
                        [ADDRESSES].[ID] = {AddressID} AND
	                    {EditStatement}
");

                // True means the statement ran. It does not mean that any row was deleted.
                returnValue = true;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return returnValue;
        }

        /// <summary>
        /// Vede se ci sono dispositivi collegati (termostati, dimmer) e rimuove i widget collegati all'ambiente interessato
        /// </summary>
        /// <param name="DeviceID"></param>
        /// <param name="EnvironmentID"></param>
        /// <returns></returns>
        public static bool DeleteDeviceStateboxes(int DeviceID, int EnvironmentID = -1)
        {
            // Deletes the device's thermostat, DALI or dimmer, and blind actuator widgets, either
            // from one environment's pages or from all pages. Address widgets are not touched.
            bool returnValue = false;

            try
            {
                // The check on the environment sits inside the SQL, so one filter serves both
                // cases. With the default -1 the text becomes "(-1 < 0 OR ...)", which is true for
                // every page. With 5 it becomes "(5 < 0 OR [ID_ENVIRONMENT] = 5)". With 0 it
                // matches only pages whose environment is 0.
                string EditStatement = $@"
                    ({EnvironmentID} < 0 OR [CUSTOM_INTERFACE].[ID_ENVIRONMENT] = {EnvironmentID}) AND
                    [ID_DEVICE] = {DeviceID}";

                // The three deletes run as separate requests in a fixed order. An error in one is
                // logged and the later ones are skipped.
                Globals.BigQuery.ExecuteNonQueryRequest($@"
                    DELETE [WCS_THERMOSTAT_STATEBOX]
                    FROM [WCS_THERMOSTAT_STATEBOX]
                        JOIN [CUSTOM_INTERFACE] ON
                            [CUSTOM_INTERFACE].[ID] = [WCS_THERMOSTAT_STATEBOX].[ID_CUSTOM_INTERFACE]
                    WHERE {EditStatement}");

                Globals.BigQuery.ExecuteNonQueryRequest($@"
                    DELETE [WCS_DALIGATEWAY_STATEBOX]
                    FROM [WCS_DALIGATEWAY_STATEBOX]
                        JOIN [CUSTOM_INTERFACE] ON
                            [CUSTOM_INTERFACE].[ID] = [WCS_DALIGATEWAY_STATEBOX].[ID_CUSTOM_INTERFACE]
                    WHERE {EditStatement}");

                Globals.BigQuery.ExecuteNonQueryRequest($@"
                    DELETE [WCS_BLINDSHUTTERACTUATOR_STATEBOX]
                    FROM [WCS_BLINDSHUTTERACTUATOR_STATEBOX]
                        JOIN [CUSTOM_INTERFACE] ON
                            [CUSTOM_INTERFACE].[ID] = [WCS_BLINDSHUTTERACTUATOR_STATEBOX].[ID_CUSTOM_INTERFACE]
                    WHERE {EditStatement}");

                returnValue = true;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return returnValue;
        }

        /// <summary>
        /// Recuperati gli indirizzi che compongono lo stato del widget, il nome del widget viene resettato al nome dell'indirizzo di comando
        /// </summary>
        /// <param name="EnvironmentID"></param>
        /// <param name="DeviceKindsList"></param>
        /// <param name="ExistingAddressesIDs"></param>
        /// <returns></returns>
        public static bool ResetAddressesStateBoxesToDefault(int EnvironmentID,
            List<BIGDeviceKindDB> DeviceKindsList, ref string ExistingAddressesIDs)
        {
            // For each address widget in the environment, finds the address with the same command
            // address and instance GUID. Its ID is added to the caller's list, and unless the user
            // locked it, the widget's header and images are reset from the address and its device
            // kind.
            bool returnValue = false;

            try
            {
                //Get all existing addresses
                List<BIGAddressDB> addressesList = new List<BIGAddressDB>();
                // The out list replaces the empty list created above. The query's bool result is
                // ignored.
                Globals.BigQuery.GetAddressesByIDEnvironment(EnvironmentID, out addressesList);

                //For each StateBox, find the existing address and reset its nama and image
                if (Globals.BigQuery.WCSGetStateBoxesByIDEnvironment(EnvironmentID, false, out List<global::BIG.Database.WCS.DBClasses.WCSStateBox> stateBoxesList))
                {
                    foreach (global::BIG.Database.WCS.DBClasses.WCSStateBox stateBox in stateBoxesList)
                    {
                        // A widget whose command address or GUID matches no current address is
                        // left completely unchanged.
                        int addressIndex = addressesList.FindIndex(address => address.Address == stateBox.AddressCommand &&
                                address.InstanceGUID == stateBox.InstanceGuid);
                        if (addressIndex > -1)
                        {
                            // Adds to the caller's comma-separated text. Starting from "", two
                            // matches with IDs 12 and 15 give "12, 15". The string must not be
                            // null, or Length throws and the exception is logged. An ID is added
                            // even when its address is locked, so the caller sees every matched
                            // address.
                            if (ExistingAddressesIDs.Length > 0)
                            {
                                ExistingAddressesIDs += ", ";
                            }
                            ExistingAddressesIDs += addressesList[addressIndex].ID.ToString();

                            // A user-locked address keeps its widget's header, images and click
                            // action as they are.
                            if (addressesList[addressIndex].UserLocked == false)
                            {
                                int deviceKindIndex = DeviceKindsList.FindIndex(devKind => devKind.ID == addressesList[addressIndex].IDDeviceKind);

                                stateBox.HeaderText = addressesList[addressIndex].Name;

                                // Images change only when the device kind is in the list passed
                                // in. A read-only address gets the no-action click. A writable
                                // address keeps whatever OnClick it already had.
                                if (deviceKindIndex > -1)
                                {
                                    stateBox.IDImageOn = DeviceKindsList[deviceKindIndex].IDImageOn;
                                    stateBox.IDImageOff = DeviceKindsList[deviceKindIndex].IDImageOff;
                                    if (addressesList[addressIndex].ReadOnly)
                                    {
                                        stateBox.OnClick = Globals.Method_NoActions;
                                    }
                                }

                                stateBox.SaveChanges(Globals.CurrentUserLogged.Username);
                            }
                        }
                    }
                }

                returnValue = true;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return returnValue;
        }

        /// <summary>
        /// Termostati che stanno dentro a un Custom Interface dell'ambiente in oggetto, prendo il nome dal device e rimuovo o mantengo il canale come per il bottone nella pagina di comando
        /// </summary>
        /// <param name="EnvironmentID"></param>
        /// <param name="DevicesList"></param>
        /// <param name="ExistingDevicesIDsList"></param>
        /// <returns></returns>
        public static bool ResetThermostatStateBoxesToDefault(int EnvironmentID,
            List<BIGDeviceDB> DevicesList, ref List<int> ExistingDevicesIDsList)
        {
            // For each thermostat widget in the environment whose device is in DevicesList, the
            // device ID is added once to the caller's list and the header is rebuilt from the
            // device. Widgets whose device is not in the list are skipped.
            bool returnValue = false;

            try
            {
                //for each thermostat in state box list, change the name, remove the duplicate AB
                if (Globals.BigQuery.WCSGetThermostatStateBoxesByIDEnvironment(EnvironmentID,
                    false, out List <global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox> thermostatStateBoxesList))
                {
                    foreach (global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox thermostatStateBox in thermostatStateBoxesList)
                    {
                        int deviceIndex = DevicesList.FindIndex(dev => dev.ID == thermostatStateBox.IDDevice);

                        if (deviceIndex > -1)
                        {
                            // The Contains check keeps the ID list free of duplicates, even when a
                            // device has both an A and a B widget.
                            if (!ExistingDevicesIDsList.Contains(DevicesList[deviceIndex].ID))
                            {
                                ExistingDevicesIDsList.Add(DevicesList[deviceIndex].ID);
                            }

                            // A base thermostat loses its A/B split: description 1, and the marker
                            // is cleared to "".
                            if (WCSDeviceManager.DeviceIsBaseThermostat(DevicesList[deviceIndex].IDMelvetoDevice, true))
                            {
                                thermostatStateBox.HeaderText = DevicesList[deviceIndex].GetCustomDescription(1);
                                thermostatStateBox.AB_Thermostat = "";
                            }
                            else if (WCSDeviceManager.DeviceIsABThermostat(DevicesList[deviceIndex].IDMelvetoDevice, false))
                            {
                                // For an A/B thermostat only the marker "A" gives the A header.
                                // Any other marker, "" included, gets description 2 with " B", and
                                // the marker itself is not changed here.
                                if (thermostatStateBox.AB_Thermostat == "A")
                                {
                                    thermostatStateBox.HeaderText = DevicesList[deviceIndex].GetCustomDescription(1, " A");
                                }
                                else
                                {
                                    thermostatStateBox.HeaderText = DevicesList[deviceIndex].GetCustomDescription(2, " B");
                                }
                            }
                            // Saves even when the device is in neither family. In that case only
                            // the record is written again, with no header change.
                            thermostatStateBox.SaveChanges(Globals.CurrentUserLogged.Username);
                        }
                    }
                }

                returnValue = true;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return returnValue;
        }

        /// <summary>
        /// Dimmer2Fold e DALIGateway relativi allo stesso ambiente, recpero nome c canale, qualora sia presente, rimuvovo o mantengo A/B
        /// </summary>
        /// <param name="EnvironmentID"></param>
        /// <param name="DevicesList"></param>
        /// <param name="ExistingDevicesIDsList"></param>
        /// <returns></returns>
        public static bool ResetDALIStateBoxesToDefault(int EnvironmentID,
            List<BIGDeviceDB> DevicesList, ref List<int> ExistingDevicesIDsList)
        {
            // Rebuilds headers of the DALI or dimmer widgets in the environment whose device is in
            // DevicesList, and records each device ID once in the caller's list.
            bool returnValue = false;

            try
            {
                //for each DALIGateway in state box list, change the name, remove the duplicate AB
                if (Globals.BigQuery.WCSGetDALIGatewayStateBoxesByIDEnvironment(EnvironmentID,
                    false, out List<global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox> daliGatewayStateBoxesList, true))
                {
                    foreach (global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox daliGatewayStateBox in daliGatewayStateBoxesList)
                    {
                        int deviceIndex = DevicesList.FindIndex(dev => dev.ID == daliGatewayStateBox.IDDevice);

                        if (deviceIndex > -1)
                        {
                            if (!ExistingDevicesIDsList.Contains(DevicesList[deviceIndex].ID))
                            {
                                ExistingDevicesIDsList.Add(DevicesList[deviceIndex].ID);
                            }

                            // The specific dimmer device gets the plain description 1. Every other
                            // device gets a header that includes its channel.
                            if (DevicesList[deviceIndex].IDMelvetoDevice == Globals.IDMelvetoByMeDimmer)
                            {
                                daliGatewayStateBox.HeaderText = DevicesList[deviceIndex].GetCustomDescription(1);
                            }
                            else
                            {
                                // Unlike the header built at creation, which always uses
                                // description 1, the description index here follows the channel: 1
                                // for A, up to 8 for H, and 9 for AH. A channel value outside
                                // these cases keeps its current header.
                                switch (daliGatewayStateBox.Channel)
                                {
                                    case (int)MelvetoWCS_DALIGatewayChannel.A:
                                        daliGatewayStateBox.HeaderText = DevicesList[deviceIndex].GetCustomDescription(1, $"{MultiLang.ml.ml_string(1390, " Canale")} A");
                                        break;
                                    case (int)MelvetoWCS_DALIGatewayChannel.B:
                                        daliGatewayStateBox.HeaderText = DevicesList[deviceIndex].GetCustomDescription(2, $"{MultiLang.ml.ml_string(1390, " Canale")} B");
                                        break;
                                    case (int)MelvetoWCS_DALIGatewayChannel.C:
                                        daliGatewayStateBox.HeaderText = DevicesList[deviceIndex].GetCustomDescription(3, $"{MultiLang.ml.ml_string(1390, " Canale")} C");
                                        break;
                                    case (int)MelvetoWCS_DALIGatewayChannel.D:
                                        daliGatewayStateBox.HeaderText = DevicesList[deviceIndex].GetCustomDescription(4, $"{MultiLang.ml.ml_string(1390, " Canale")} D");
                                        break;
                                    case (int)MelvetoWCS_DALIGatewayChannel.E:
                                        daliGatewayStateBox.HeaderText = DevicesList[deviceIndex].GetCustomDescription(5, $"{MultiLang.ml.ml_string(1390, " Canale")} E");
                                        break;
                                    case (int)MelvetoWCS_DALIGatewayChannel.F:
                                        daliGatewayStateBox.HeaderText = DevicesList[deviceIndex].GetCustomDescription(6, $"{MultiLang.ml.ml_string(1390, " Canale")} F");
                                        break;
                                    case (int)MelvetoWCS_DALIGatewayChannel.G:
                                        daliGatewayStateBox.HeaderText = DevicesList[deviceIndex].GetCustomDescription(7, $"{MultiLang.ml.ml_string(1390, " Canale")} G");
                                        break;
                                    case (int)MelvetoWCS_DALIGatewayChannel.H:
                                         daliGatewayStateBox.HeaderText = DevicesList[deviceIndex].GetCustomDescription(8, $"{MultiLang.ml.ml_string(1390, " Canale")} H");
                                        break;
                                    case (int)MelvetoWCS_DALIGatewayChannel.AH:
                                        daliGatewayStateBox.HeaderText = DevicesList[deviceIndex].GetCustomDescription(9, $"{MultiLang.ml.ml_string(1390, " Canale")} AH");
                                        break;
                                }
                            }

                            daliGatewayStateBox.SaveChanges(Globals.CurrentUserLogged.Username);
                        }
                    }
                }

                returnValue = true;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return returnValue;
        }

        /// <summary>
        /// Dimmer2Fold e DALIGateway relativi allo stesso ambiente, recpero nome ed eventuale canale
        /// </summary>
        /// <param name="EnvironmentID"></param>
        /// <param name="DevicesList"></param>
        /// <param name="ExistingDevicesIDsList"></param>
        /// <returns></returns>
        public static bool ResetDimmerStateBoxesToDefault(int EnvironmentID,
            List<BIGDeviceDB> DevicesList, ref List<int> ExistingDevicesIDsList)
        {
            // Same flow as ResetDALIStateBoxesToDefault, but for dimmer widgets, which come back
            // as the DALI gateway record type because they share that table.
            bool returnValue = false;

            try
            {
                //for each Dimmer in state box list, change the name
                if (Globals.BigQuery.WCSGetDimmerStateBoxesByIDEnvironment(EnvironmentID,
                    false, out List<global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox> dimmmerStateBoxesList))
                {
                    foreach (global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox dimmerStateBox in dimmmerStateBoxesList)
                    {
                        int deviceIndex = DevicesList.FindIndex(dev => dev.ID == dimmerStateBox.IDDevice);

                        if (deviceIndex > -1)
                        {
                            if (!ExistingDevicesIDsList.Contains(DevicesList[deviceIndex].ID))
                            {
                                ExistingDevicesIDsList.Add(DevicesList[deviceIndex].ID);
                            }

                            if (DevicesList[deviceIndex].IDMelvetoDevice == Globals.IDMelvetoByMeDimmer)
                            {
                                dimmerStateBox.HeaderText = DevicesList[deviceIndex].GetCustomDescription(1);
                            }
                            else
                            {
                                // Only channels A and B are handled, with description 1 or 2 and
                                // localized text 1391 (given as " Uscita"). Any other channel
                                // value keeps its header.
                                switch (dimmerStateBox.Channel)
                                {
                                    case (int)MelvetoWCS_DALIGatewayChannel.A:
                                        dimmerStateBox.HeaderText = DevicesList[deviceIndex].GetCustomDescription(1, $"{MultiLang.ml.ml_string(1391, " Uscita")} A");
                                        break;
                                    case (int)MelvetoWCS_DALIGatewayChannel.B:
                                        dimmerStateBox.HeaderText = DevicesList[deviceIndex].GetCustomDescription(2, $"{MultiLang.ml.ml_string(1391, " Uscita")} B");
                                        break;
                                }
                            }

                            dimmerStateBox.SaveChanges(Globals.CurrentUserLogged.Username);
                        }
                    }
                }

                returnValue = true;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return returnValue;
        }

        /// <summary>
        /// BlindShutterActuator relativi allo stesso ambiente, recpero nome ed eventuale canale
        /// </summary>
        /// <param name="EnvironmentID"></param>
        /// <param name="DevicesList"></param>
        /// <param name="ExistingDevicesIDsList"></param>
        /// <returns></returns>
        public static bool ResetBlindShutterActorStateBoxesToDefault(int EnvironmentID,
            List<BIGDeviceDB> DevicesList, ref List<int> ExistingDevicesIDsList)
        {
            // Rebuilds headers of the blind actuator widgets in the environment whose device is in
            // DevicesList, and records each device ID once in the caller's list.
            bool returnValue = false;

            try
            {
                //for each BlindShutterActuator in state box list, change the name
                if (Globals.BigQuery.WCSGetBlindShutterActuatorStateBoxesByIDEnvironment(EnvironmentID,
                    false, out List<global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox> bsaStateBoxesList))
                {
                    foreach (global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox blindShutterActuatorStateBox in bsaStateBoxesList)
                    {
                        int deviceIndex = DevicesList.FindIndex(dev => dev.ID == blindShutterActuatorStateBox.IDDevice);

                        if (deviceIndex > -1)
                        {
                            if (!ExistingDevicesIDsList.Contains(DevicesList[deviceIndex].ID))
                            {
                                ExistingDevicesIDsList.Add(DevicesList[deviceIndex].ID);
                            }

                            // In this reset the specific actuator device gets the plain
                            // description, while creation and UpdateBSAStateBoxHeaderText give it
                            // the output label.
                            if (DevicesList[deviceIndex].IDMelvetoDevice == Globals.IDMelvetoByMeBlindShutterActuator)
                            {
                                blindShutterActuatorStateBox.HeaderText = DevicesList[deviceIndex].GetCustomDescription(1);
                            }
                            else
                            {
                                // Other devices get localized text 1390 (given as " Canale") and
                                // the output letter. The description index goes from 1 for A to 8
                                // for H. An output value outside A to H keeps its header.
                                switch (blindShutterActuatorStateBox.Output)
                                {
                                    case (int)MelvetoWCS_BlindShutterActuatorOutput.A:
                                        blindShutterActuatorStateBox.HeaderText = DevicesList[deviceIndex].GetCustomDescription(1,
                                            $"{MultiLang.ml.ml_string(1390, " Canale")} A");
                                        break;
                                    case (int)MelvetoWCS_BlindShutterActuatorOutput.B:
                                        blindShutterActuatorStateBox.HeaderText = DevicesList[deviceIndex].GetCustomDescription(2,
                                            $"{MultiLang.ml.ml_string(1390, " Canale")} B");
                                        break;
                                    case (int)MelvetoWCS_BlindShutterActuatorOutput.C:
                                        blindShutterActuatorStateBox.HeaderText = DevicesList[deviceIndex].GetCustomDescription(3,
                                            $"{MultiLang.ml.ml_string(1390, " Canale")} C");
                                        break;
                                    case (int)MelvetoWCS_BlindShutterActuatorOutput.D:
                                        blindShutterActuatorStateBox.HeaderText = DevicesList[deviceIndex].GetCustomDescription(4,
                                            $"{MultiLang.ml.ml_string(1390, " Canale")} D");
                                        break;
                                    case (int)MelvetoWCS_BlindShutterActuatorOutput.E:
                                        blindShutterActuatorStateBox.HeaderText = DevicesList[deviceIndex].GetCustomDescription(5,
                                            $"{MultiLang.ml.ml_string(1390, " Canale")} E");
                                        break;
                                    case (int)MelvetoWCS_BlindShutterActuatorOutput.F:
                                        blindShutterActuatorStateBox.HeaderText = DevicesList[deviceIndex].GetCustomDescription(6,
                                            $"{MultiLang.ml.ml_string(1390, " Canale")} F");
                                        break;
                                    case (int)MelvetoWCS_BlindShutterActuatorOutput.G:
                                        blindShutterActuatorStateBox.HeaderText = DevicesList[deviceIndex].GetCustomDescription(7,
                                            $"{MultiLang.ml.ml_string(1390, " Canale")} G");
                                        break;
                                    case (int)MelvetoWCS_BlindShutterActuatorOutput.H:
                                        blindShutterActuatorStateBox.HeaderText = DevicesList[deviceIndex].GetCustomDescription(8,
                                            $"{MultiLang.ml.ml_string(1390, " Canale")} H");
                                        break;
                                }
                            }

                            blindShutterActuatorStateBox.SaveChanges(Globals.CurrentUserLogged.Username);
                        }
                    }
                }

                returnValue = true;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return returnValue;
        }

        public static bool UpdateAllStateBoxesHeaderTextByFunction()
        {
            // Runs the refresh for each of the four kinds in turn. Each inner call catches its own
            // errors, so a failure in one kind does not stop the next, and this method still
            // returns true.
            bool returnValue = false;
            try
            {
                UpdateStateBoxesHeaderTextByFunction(MelvetoWCS_WidgetKind.Address);
                UpdateStateBoxesHeaderTextByFunction(MelvetoWCS_WidgetKind.DALIGateway);
                UpdateStateBoxesHeaderTextByFunction(MelvetoWCS_WidgetKind.BlindShutterActuator);
                UpdateStateBoxesHeaderTextByFunction(MelvetoWCS_WidgetKind.Thermostat);
                returnValue = true;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return returnValue;
        }

        private static bool UpdateStateBoxesHeaderTextByFunction(MelvetoWCS_WidgetKind WidgetKind)
        {
            bool returnValue = false;

            try
            {
                switch (WidgetKind)
                {
                    case MelvetoWCS_WidgetKind.Address:
                        // The filter compares each header with the name of the function in
                        // ADDRESS_FUNCTION, so the query methods must join that table. In SQL a !=
                        // comparison with NULL on either side is not true. A widget without a
                        // matching function row, or with a NULL header, is therefore not loaded.
                        if (Globals.BigQuery.WCSGetStateBoxesByWhereClause("[WCS_STATEBOX].[HEADER_TEXT] != [ADDRESS_FUNCTION].[NAME]",
                            false, out List<global::BIG.Database.WCS.DBClasses.WCSStateBox> stateBoxesList))
                        {
                            foreach (global::BIG.Database.WCS.DBClasses.WCSStateBox stateBox in stateBoxesList)
                            {
                                // FunctionName is filled by the query from the joined function
                                // row. Only widgets whose header differs are rewritten.
                                stateBox.HeaderText = stateBox.FunctionName;
                                stateBox.SaveChanges("WCSStateBoxManager");
                            }
                        }
                        break;

                    case MelvetoWCS_WidgetKind.Thermostat:
                        if (Globals.BigQuery.WCSGetThermostatStateBoxesByWhereClause("[WCS_THERMOSTAT_STATEBOX].[HEADER_TEXT] != [ADDRESS_FUNCTION].[NAME]",
                            false, out List<global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox> thermostatStateBoxesList))
                        {
                            foreach (global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox thermostatStateBox in thermostatStateBoxesList)
                            {
                                thermostatStateBox.HeaderText = thermostatStateBox.FunctionName;
                                thermostatStateBox.SaveChanges("WCSStateBoxManager");
                            }
                        }
                        break;

                    case MelvetoWCS_WidgetKind.DALIGateway:
                        // The trailing true is passed here and in ResetDALIStateBoxesToDefault.
                        // UpdateDALIStateBoxHeaderText passes false.
                        if (Globals.BigQuery.WCSGetDALIGatewayStateBoxesByWhereClause("[WCS_DALIGATEWAY_STATEBOX].[HEADER_TEXT] != [ADDRESS_FUNCTION].[NAME]",
                            false, out List<global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox> daliGatewayStateBoxesList, true))
                        {
                            foreach (global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox daliGatewayStateBox in daliGatewayStateBoxesList)
                            {
                                daliGatewayStateBox.HeaderText = daliGatewayStateBox.FunctionName;
                                daliGatewayStateBox.SaveChanges("WCSStateBoxManager");
                            }
                        }
                        break;

                    case MelvetoWCS_WidgetKind.BlindShutterActuator:
                        if (Globals.BigQuery.WCSGetBlindShutterActuatorStateBoxesByWhereClause("[WCS_BLINDSHUTTERACTUATOR_STATEBOX].[HEADER_TEXT] != [ADDRESS_FUNCTION].[NAME]",
                            false, out List<global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox> blindSHutterActuatorStateBoxesList))
                        {
                            foreach (global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox blindShutterActuatorStateBox in blindSHutterActuatorStateBoxesList)
                            {
                                blindShutterActuatorStateBox.HeaderText = blindShutterActuatorStateBox.FunctionName;
                                blindShutterActuatorStateBox.SaveChanges("WCSStateBoxManager");
                            }
                        }
                        break;
                }
                

                returnValue = true;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return returnValue;
        }

        public static bool UpdateStateBoxFunction(MelvetoWCS_WidgetKind WidgetKind, int StateBoxID, int NewFunctionID)
        {
            bool returnValue = false;
            try
            {
                // A kind with no table gives null. The check below then skips the update, and the
                // method returns false.
                string tableModelName = GetStateBoxTableByWidgetKind(WidgetKind);
                if (!string.IsNullOrEmpty(tableModelName))
                {
                    string visibile = "1";
                    // Any negative function ID hides the widget, and any other value shows it. For
                    // example, -1 gives VISIBLE 0 with FUNCTION -1, and 7 gives VISIBLE 1 with
                    // FUNCTION 7.
                    if (NewFunctionID < 0)
					{
                        visibile = "0";
					}
                    // Updates only the single widget row with this ID in the chosen table.
                    Globals.BigQuery.ExecuteNonQueryRequest(
                    $@"
                        UPDATE [{tableModelName}]
                        SET [Visible] = {visibile}, [FUNCTION] = {NewFunctionID} 
                        WHERE ID = {StateBoxID}
                    ");
                    returnValue = true;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return returnValue;
        }

        //cancella la funzione associata ai widget nascosti
        public static bool RemoveFunctionsFromHiddenWidgetsInCustomInterface(int IDCustomInterface)
        {
            // Sets the function to -1, meaning none, on every hidden widget of one page in all
            // four tables. The template copy methods then treat those widgets as having no
            // function.
            bool returnValue = false;

            try
            {
                Globals.BigQuery.ExecuteNonQueryRequest(
                    $@"
                    UPDATE WCS_STATEBOX 
                    SET [FUNCTION] = -1 
                    WHERE ID_CUSTOM_INTERFACE = {IDCustomInterface} AND VISIBLE = 0"
                );

                Globals.BigQuery.ExecuteNonQueryRequest(
                    $@"
                    UPDATE WCS_BLINDSHUTTERACTUATOR_STATEBOX 
                    SET [FUNCTION] = -1 
                    WHERE ID_CUSTOM_INTERFACE = {IDCustomInterface} AND VISIBLE = 0"
                );

                Globals.BigQuery.ExecuteNonQueryRequest(
                    $@"
                    UPDATE WCS_DALIGATEWAY_STATEBOX 
                    SET [FUNCTION] = -1 
                    WHERE ID_CUSTOM_INTERFACE = {IDCustomInterface} AND VISIBLE = 0"
                );

                Globals.BigQuery.ExecuteNonQueryRequest(
                    $@"
                    UPDATE WCS_THERMOSTAT_STATEBOX 
                    SET [FUNCTION] = -1 
                    WHERE ID_CUSTOM_INTERFACE = {IDCustomInterface} AND VISIBLE = 0"
                );

                returnValue = true;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return returnValue;
        }

        /// <summary>
        /// Links an address to a function on one page, as either the command address or the state
        /// address, in a single SQL batch with three outcomes. If a widget with this function
        /// exists, its address column and GUID are updated. Otherwise, if a widget already holds
        /// this address in that column, it is given the function. Otherwise a new visible 180 by 50
        /// widget is added at 0,0 with empty header text and both header and state hidden.
        /// </summary>
        public static bool SetAddressForFunction(bool IsCommand, int IdCustomInterface, int IdFunction, string Address, string InstanceGUID)
        {
            bool returnValue = false;

            try
            {
                string command_state = null;
                string state_command = null;
                // The column names come only from these two fixed literals. IsCommand true writes
                // ADDRESS_COMMAND and leaves ADDRESS_STATE empty on insert; false does the
                // reverse.
                if (IsCommand)
                {
                    command_state = "ADDRESS_COMMAND";
                    state_command = "ADDRESS_STATE";
                }
                else
                {
                    command_state = "ADDRESS_STATE";
                    state_command = "ADDRESS_COMMAND";
                }

                // Both values are used inside quoted SQL literals several times below, so they are
                // escaped once here.
                Address = EscapeSqlString(Address);
                InstanceGUID = EscapeSqlString(InstanceGUID);

                // In T-SQL an IF or ELSE without BEGIN and END controls a single statement. That
                // is why each branch is exactly one UPDATE or INSERT. The first branch updates
                // every widget on the page that has this function, if there are several.
                string statement = $@"
                    IF EXISTS(
                        SELECT *
                        FROM [WCS_STATEBOX] 
                        WHERE 
                            [WCS_STATEBOX].[ID_CUSTOM_INTERFACE] = {IdCustomInterface} AND 
                            [WCS_STATEBOX].[FUNCTION] = {IdFunction}
                    ) 
                        UPDATE [WCS_STATEBOX]
                        SET 
                            [WCS_STATEBOX].[{command_state}] = '{Address}', 
                            [WCS_STATEBOX].[INSTANCEGUID] = '{InstanceGUID}' 
                        WHERE 
                            [WCS_STATEBOX].[ID_CUSTOM_INTERFACE] = {IdCustomInterface} AND 
                            [WCS_STATEBOX].[FUNCTION] = {IdFunction} 
                    ELSE 
                        IF EXISTS(
                            SELECT *
                            FROM [WCS_STATEBOX]
                            WHERE 
                                [WCS_STATEBOX].[ID_CUSTOM_INTERFACE] = {IdCustomInterface} AND 
                                [WCS_STATEBOX].[{command_state}] = '{Address}'
                        ) 
                            UPDATE [WCS_STATEBOX] 
                            SET [WCS_STATEBOX].[FUNCTION] = '{IdFunction}' 
                            WHERE 
                                [WCS_STATEBOX].[ID_CUSTOM_INTERFACE] = {IdCustomInterface} AND 
                                [WCS_STATEBOX].[{command_state}] = '{Address}'
                        ELSE 
                            INSERT INTO [WCS_STATEBOX] 
                                ([ID_CUSTOM_INTERFACE],[VISIBLE],[LEFT],[TOP],[WIDTH],[HEIGHT],
                                [{command_state}],[{state_command}],[INSTANCEGUID],[HEADER_TEXT],
                                [HEADER_VISIBLE],[STATE_VISIBLE],[USERNAME],[TIMESTAMP],[FUNCTION]) 
                            VALUES 
                                ({IdCustomInterface}, 1, 0, 0, {180}, {50},
                                '{Address}', '', '{InstanceGUID}', '', 
                                0, 0, '{EscapeSqlString(Globals.CurrentUserLogged.Username)}', GETDATE(),{IdFunction})"
                ;
                Globals.BigQuery.ExecuteNonQueryRequest(statement);
                returnValue = true;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return returnValue;
        }

        public static bool ChangeTemplateStateboxFunction(string AssociatedEnvironments, int StateboxID, int OldFunctionID, int NewFunctionID, MelvetoWCS_WidgetKind WidgetKind)
        {
            bool returnValue = false;

            try
            {
                // The first update gives the template widget its new function. If there was an old
                // function, every widget on the pages of the listed environments that still has it
                // moves to the new one.
                string tableModelName = GetStateBoxTableByWidgetKind(WidgetKind);
                Globals.BigQuery.ExecuteNonQueryRequest(
                    $@"
                    UPDATE [{tableModelName}]
                    SET [{tableModelName}].[FUNCTION] = {NewFunctionID}
	                WHERE [{tableModelName}].[ID] = {StateboxID}");

                // -1 means the template widget had no function. Skipping the second update in that
                // case keeps unassigned widgets in other environments from all being given the new
                // function.
                if (OldFunctionID != -1)
                {
                    // AssociatedEnvironments is a comma-separated list of IDs placed inside IN
                    // (...). An empty list makes invalid SQL, and the error is logged.
                    Globals.BigQuery.ExecuteNonQueryRequest(
                    $@"
                        UPDATE [{tableModelName}]
                        SET [{tableModelName}].[FUNCTION] = {NewFunctionID}
                        FROM [{tableModelName}]
	                        INNER JOIN [CUSTOM_INTERFACE] ON 
                                [{tableModelName}].[ID_CUSTOM_INTERFACE] = [CUSTOM_INTERFACE].[ID] AND
                                [CUSTOM_INTERFACE].[ID_ENVIRONMENT] IN ({AssociatedEnvironments})
	                    WHERE [{tableModelName}].[FUNCTION] = {OldFunctionID}"
                    );
                }
                returnValue = true;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return returnValue;
        }

        /// <summary>
        /// Ripristina le funzioni marcate come negative (minori di -1) riportandole al valore positivo, poi aggiorna le intestazioni dei widget
        /// </summary>
        /// <returns></returns>
        public static bool SaveFunctionChange()
        {
            bool returnValue = false;
            try
            {
                // Restores the marked function values of all four tables first. The header refresh
                // then runs once, so headers are matched against real function IDs.
                SaveFunctionChange(MelvetoWCS_WidgetKind.Address);
                SaveFunctionChange(MelvetoWCS_WidgetKind.DALIGateway);
                SaveFunctionChange(MelvetoWCS_WidgetKind.BlindShutterActuator);
                SaveFunctionChange(MelvetoWCS_WidgetKind.Thermostat);
                UpdateAllStateBoxesHeaderTextByFunction();
                returnValue = true;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return returnValue;
        }

        private static bool SaveFunctionChange(MelvetoWCS_WidgetKind WidgetKind)
        {
            bool returnValue = false;
            try
            {
                // Each call passes one of the four kinds that have a table, so the name is never
                // null here.
                string tableModelName = GetStateBoxTableByWidgetKind(WidgetKind);
                // A function value below -1 is a mark, stored as -(f + 1). Restoring gives f = -(m
                // + 1). For example, function 5 is stored as -6, and -(-6 + 1) = 5. The value -1,
                // meaning no function, is left alone, which means function 0 would mark as -1 and
                // could not be told apart.
                Globals.BigQuery.ExecuteNonQueryRequest(
                    $@"
                    UPDATE [{tableModelName}]
                    SET [FUNCTION] = -([FUNCTION] + 1)
	                WHERE [FUNCTION] < -1");
                returnValue = true;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return returnValue;
        }
        public static bool CopyTemplateToAllAssociatedEnvironments(BIGCustomInterfaceDB template)
        {
            // The result reflects only the last environment copied. It is false when the query
            // fails or finds no environments.
            bool returnValue = false;
            Globals.BigLogger?.LogInfo($"Copying {template.TemplateDescription} into {template.AssociatedRooms}");
            // This method has no catch. Exceptions inside CopyTemplateToEnvironment are logged
            // there.
            if (Globals.BigQuery.WCSGetAssociatedEnvironmentsByTemplate(template.ID, out List<BIGEnvironmentDB> associatedEnvironmentsList))
            {
                foreach (BIGEnvironmentDB environment in associatedEnvironmentsList)
                {
                    returnValue = CopyTemplateToEnvironment(template, environment);
                }
            }
            return returnValue;
        }
        public static bool CopyTemplateToEnvironment(BIGCustomInterfaceDB template, BIGEnvironmentDB environment)
        {
            // Finds or creates the environment's page, copies the template's size and background
            // onto it, deletes the page's old placeholders, and then merges each of the four
            // widget kinds from the template. The copy order does not matter, because each kind
            // works only on its own table.
            bool returnValue = true;
            List<BIGAddressFunctionDB> functions = null;
            try
            {
                Globals.BigLogger?.LogInfo($"Copying {template.TemplateDescription} to {environment.NRoom}");
                BIGCustomInterfaceDB associatedEnvironment = null;
                bool associatedEnvironmentFound = false;
                // When an environment has several pages, the first one returned is used.
                if (Globals.BigQuery.GetCustomInterfacesDBByWhereClause($"CUSTOM_INTERFACE.ID_ENVIRONMENT = {environment.ID}", out List<BIGCustomInterfaceDB> retCIList))
                {
                    if (retCIList.Count > 0)
                    {
                        associatedEnvironment = retCIList[0];
                        associatedEnvironmentFound = true;
                    }
                }
                if (!associatedEnvironmentFound)
                {
                    // A new page is saved right away so it has a row, and an ID, before the
                    // placeholders that point to it are created below.
                    associatedEnvironment = new BIGCustomInterfaceDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive)
                    {
                        Kind = 0,
                        Guiddescription = environment.EnvironmentDescription,
                        IdEnvironment = environment.ID,
                        IdMasterzone = 0,
                    };
                    associatedEnvironment.SaveChanges("CopyTemplateToEnvironment");
                }
                associatedEnvironment.Width = template.Width;
                associatedEnvironment.Height = template.Height;
                associatedEnvironment.IDBackgroundImage = template.IDBackgroundImage;
                associatedEnvironment.IdScreenshotImage = template.IdScreenshotImage;
                associatedEnvironment.BackgroundColor = template.BackgroundColor;
                associatedEnvironment.BackgroundFullscreen = template.BackgroundFullscreen;
                // Saved again after the template's size and background are copied, both for a new
                // page and for one that already existed.
                associatedEnvironment.SaveChanges("CopyTemplateToEnvironment");

                //Deleting old placeholders
                if (Globals.BigQuery.WCSGetPlaceholderStateBoxesByWhereClause($"[CUSTOM_INTERFACE].[ID] = {associatedEnvironment.ID}",
                    out List<WCSPlaceholderStateBox> oldPlaceholdersList))
                {
                    // Removing old placeholders first means running the copy again does not stack
                    // a second set on top of the first.
                    foreach (WCSPlaceholderStateBox placeholder in oldPlaceholdersList)
                    {
                        placeholder.Delete("CopyTemplateToEnvironment");
                    }
                }

                //Get Functions List
                Globals.BigQuery.GetAddressFunction(100, out functions);

                // The four copies share the same functions list, which is loaded once above.
                CopyStateBoxes(template, associatedEnvironment, functions);

                CopyThermostatStateBoxes(template, associatedEnvironment, functions);
                CopyDimmerStateBoxes(template, associatedEnvironment, functions);
                CopyBlindShutterActuatorStateBoxes(template, associatedEnvironment, functions);
            }
            catch (Exception ex)
            {
                Globals.BigLogger.LogException(ex);
            }
            return returnValue;
        }
        private static void CopyStateBoxes(BIGCustomInterfaceDB template, BIGCustomInterfaceDB associatedEnvironment, List<BIGAddressFunctionDB> functions)
        {
            // Merges the template's address widgets into the target environment by function ID.
            // Both lists are sorted by function, and a single cursor walks the target list, so the
            // work is linear. Target widgets with a lower function than the current template
            // widget are hidden. A target widget with an equal function takes the template's
            // layout and look. If no equal widget is found, a placeholder is added in the
            // template's slot.
            try
            {
                if (!Globals.BigQuery.WCSGetStateBoxesByIDEnvironment(template.IdEnvironment,
                    true, out List<global::BIG.Database.WCS.DBClasses.WCSStateBox> templateStateBoxes))
                {
                    templateStateBoxes = new List<global::BIG.Database.WCS.DBClasses.WCSStateBox>();
                }
                // The sort compares by subtracting function values, which relies on them staying
                // well inside the int range. Unassigned widgets at -1 sort first.
                templateStateBoxes.Sort((a, b) => a.Function - b.Function);

                if (!Globals.BigQuery.WCSGetStateBoxesByIDEnvironment(associatedEnvironment.IdEnvironment,
                    false, out List<global::BIG.Database.WCS.DBClasses.WCSStateBox> associatedStateboxes))
                {
                    associatedStateboxes = new List<global::BIG.Database.WCS.DBClasses.WCSStateBox>();
                }
                associatedStateboxes.Sort((a, b) => a.Function - b.Function);

                // Shared across the outer loop and only ever moves forward. Template walk [-1, 3,
                // 5, 9] against target [3, 4, 9, 12]: -1 gets a placeholder, 3 matches, 4 is
                // hidden, 5 stops at 9 and gets a placeholder, 9 matches, and the trailing loop
                // hides 12.
                int CopiedStateboxesIndex = 0;
                for (int index = 0; index < templateStateBoxes.Count; index++)
                {
                    bool missingStatebox = false;
                    int functionIndex;
                    // Only widgets with a real function, 0 or more, take part in the merge.
                    // Unassigned template widgets get a placeholder that leads back to the
                    // template.
                    if (templateStateBoxes[index].Function > -1)
                    {
                        functionIndex = functions.FindIndex(fun => fun.ID == templateStateBoxes[index].Function);
                        if (functionIndex > -1)
                        {
                            // The template itself is changed here: its header is renamed to the
                            // function's name and saved before its values are copied.
                            templateStateBoxes[index].HeaderText = functions[functionIndex].Name;
                            templateStateBoxes[index].SaveChanges("Copy Template");
                        }

                        // When a match is found, missingStatebox becomes true. The loop's
                        // increment still runs, so the cursor moves past the matched widget before
                        // the condition stops the loop.
                        for (;CopiedStateboxesIndex < associatedStateboxes.Count && !missingStatebox; CopiedStateboxesIndex++)
                        {
                            // A target function lower than the template's has no partner in the
                            // template, because both lists are sorted, so that widget is hidden.
                            // Target widgets at -1 are hidden this way once the template reaches
                            // its first real function.
                            if (templateStateBoxes[index].Function > associatedStateboxes[CopiedStateboxesIndex].Function)
                            {
                                associatedStateboxes[CopiedStateboxesIndex].Visible = false;
                                associatedStateboxes[CopiedStateboxesIndex].SaveChanges("Copy Template");
                            }
                            else if (templateStateBoxes[index].Function == associatedStateboxes[CopiedStateboxesIndex].Function)
                            {
                                // Moves the matched widget onto the environment's page and copies
                                // position, size, header, images and click action. If two target
                                // widgets share a function, only the first is matched; the second
                                // is hidden unless the template has the same function twice.
                                associatedStateboxes[CopiedStateboxesIndex].IDCustomInterface = associatedEnvironment.ID;
                                associatedStateboxes[CopiedStateboxesIndex].Visible = true;
                                associatedStateboxes[CopiedStateboxesIndex].Left = templateStateBoxes[index].Left;
                                associatedStateboxes[CopiedStateboxesIndex].Top = templateStateBoxes[index].Top;

                                associatedStateboxes[CopiedStateboxesIndex].Height = templateStateBoxes[index].Height;
                                associatedStateboxes[CopiedStateboxesIndex].Width = templateStateBoxes[index].Width;
                                associatedStateboxes[CopiedStateboxesIndex].HeaderVisible = templateStateBoxes[index].HeaderVisible;
                                associatedStateboxes[CopiedStateboxesIndex].HeaderText = templateStateBoxes[index].HeaderText;

                                associatedStateboxes[CopiedStateboxesIndex].StateVisible = templateStateBoxes[index].StateVisible;
                                associatedStateboxes[CopiedStateboxesIndex].IDImageOn = templateStateBoxes[index].IDImageOn;
                                associatedStateboxes[CopiedStateboxesIndex].IDImageOff = templateStateBoxes[index].IDImageOff;
                                associatedStateboxes[CopiedStateboxesIndex].OnClick = templateStateBoxes[index].OnClick;

                                associatedStateboxes[CopiedStateboxesIndex].SaveChanges("Copy Template");
                                missingStatebox = true;
                            }
                            else
                            {
                                // A higher target function may still match a later template
                                // widget. The break leaves the cursor where it is, because break
                                // skips the increment.
                                break;
                            }
                        }
                        if (!missingStatebox)
                        {
                            // The placeholder takes the template widget's slot and size. Clicking
                            // it starts assigning an address to that function.
                            WCSPlaceholderStateBox placeholderStateBox = new WCSPlaceholderStateBox(Globals.BigLogger, Globals.BigQuery);
                            placeholderStateBox.IDCustomInterface = associatedEnvironment.ID;
                            placeholderStateBox.Visible = true;
                            placeholderStateBox.Left = templateStateBoxes[index].Left;
                            placeholderStateBox.Top = templateStateBoxes[index].Top;

                            placeholderStateBox.Height = templateStateBoxes[index].Height;
                            placeholderStateBox.Width = templateStateBoxes[index].Width;

                            if (functionIndex != -1)
                            {
                                placeholderStateBox.HeaderText = functions[functionIndex].Name;
                            }
                            else
                            {
                                // When the function is not in the loaded list, the header falls
                                // back to "Function " and the number.
                                placeholderStateBox.HeaderText = "Function " + templateStateBoxes[index].Function;
                            }

                            placeholderStateBox.Function = templateStateBoxes[index].Function;
                            placeholderStateBox.OnClick = Globals.Method_AssignFunctionAddress;

                            placeholderStateBox.SaveChanges("Copy Template");
                        }
                    }
                    else
                    {
                        // The placeholder for an unassigned template widget keeps its function
                        // value and leads back to the template.
                        WCSPlaceholderStateBox placeholderStateBox = new WCSPlaceholderStateBox(Globals.BigLogger, Globals.BigQuery);
                        placeholderStateBox.IDCustomInterface = associatedEnvironment.ID;
                        placeholderStateBox.Visible = true;
                        placeholderStateBox.Left = templateStateBoxes[index].Left;
                        placeholderStateBox.Top = templateStateBoxes[index].Top;

                        placeholderStateBox.Height = templateStateBoxes[index].Height;
                        placeholderStateBox.Width = templateStateBoxes[index].Width;

                        placeholderStateBox.Function = templateStateBoxes[index].Function;
                        placeholderStateBox.OnClick = Globals.Method_ToTemplate;

                        placeholderStateBox.SaveChanges("Copy Template");
                    }
                }

                //hiding extra AssociatedEnvironment's widgets
                for (; CopiedStateboxesIndex < associatedStateboxes.Count; CopiedStateboxesIndex++)
                {
                    associatedStateboxes[CopiedStateboxesIndex].Visible = false;
                    associatedStateboxes[CopiedStateboxesIndex].SaveChanges("Copy Template");
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        private static void CopyThermostatStateBoxes(BIGCustomInterfaceDB template, BIGCustomInterfaceDB associatedEnvironment, List<BIGAddressFunctionDB> functions)
        {
            // Same merge as CopyStateBoxes, for thermostat widgets. Here the template header is
            // renamed for every template widget, including unassigned ones. Matched widgets also
            // take the simplified flag, but no images or click action. Placeholders for a missing
            // function open thermostat assignment.
            try
            {
                if (!Globals.BigQuery.WCSGetThermostatStateBoxesByIDEnvironment(template.IdEnvironment,
                    true, out List<global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox> templateThermostatStateBoxes))
                {
                    templateThermostatStateBoxes = new List<global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox>();
                }
                if (!Globals.BigQuery.WCSGetThermostatStateBoxesByIDEnvironment(associatedEnvironment.IdEnvironment,
                    false, out List<global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox> associatedThermostatStateBoxes))
                {
                    associatedThermostatStateBoxes = new List<global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox>();
                }
                templateThermostatStateBoxes.Sort((a, b) => a.Function - b.Function);
                associatedThermostatStateBoxes.Sort((a, b) => a.Function - b.Function);

                int CopiedStateboxesIndex = 0;
                for (int index = 0; index < templateThermostatStateBoxes.Count; index++)
                {
                    bool missingStatebox = false;
                    int functionIndex = functions.FindIndex(fun => fun.ID == templateThermostatStateBoxes[index].Function);
                    if (functionIndex > -1)
                    {
                        templateThermostatStateBoxes[index].HeaderText = functions[functionIndex].Name;
                        templateThermostatStateBoxes[index].SaveChanges("Copy Template");
                    }

                    if (templateThermostatStateBoxes[index].Function > -1)
                    {
                        for (; CopiedStateboxesIndex < associatedThermostatStateBoxes.Count && !missingStatebox; CopiedStateboxesIndex++)
                        {
                            if (templateThermostatStateBoxes[index].Function >
                                associatedThermostatStateBoxes[CopiedStateboxesIndex].Function)
                            {
                                associatedThermostatStateBoxes[CopiedStateboxesIndex].Visible = false;
                                associatedThermostatStateBoxes[CopiedStateboxesIndex].SaveChanges("Copy Template");
                            }
                            else if (templateThermostatStateBoxes[index].Function ==
                                associatedThermostatStateBoxes[CopiedStateboxesIndex].Function)
                            {
                                associatedThermostatStateBoxes[CopiedStateboxesIndex].IDCustomInterface = associatedEnvironment.ID;
                                associatedThermostatStateBoxes[CopiedStateboxesIndex].Visible = true;
                                associatedThermostatStateBoxes[CopiedStateboxesIndex].Left = templateThermostatStateBoxes[index].Left;
                                associatedThermostatStateBoxes[CopiedStateboxesIndex].Top = templateThermostatStateBoxes[index].Top;
                                associatedThermostatStateBoxes[CopiedStateboxesIndex].Semplified = templateThermostatStateBoxes[index].Semplified;

                                associatedThermostatStateBoxes[CopiedStateboxesIndex].Height = templateThermostatStateBoxes[index].Height;
                                associatedThermostatStateBoxes[CopiedStateboxesIndex].Width = templateThermostatStateBoxes[index].Width;
                                associatedThermostatStateBoxes[CopiedStateboxesIndex].HeaderVisible = templateThermostatStateBoxes[index].HeaderVisible;
                                associatedThermostatStateBoxes[CopiedStateboxesIndex].HeaderText = templateThermostatStateBoxes[index].HeaderText;

                                associatedThermostatStateBoxes[CopiedStateboxesIndex].SaveChanges("Copy Template");
                                missingStatebox = true;
                            }
                            else
                            {
                                break;
                            }
                        }
                        if (!missingStatebox)
                        {
                            WCSPlaceholderStateBox placeholderStateBox = new WCSPlaceholderStateBox(Globals.BigLogger, Globals.BigQuery);
                            placeholderStateBox.IDCustomInterface = associatedEnvironment.ID;
                            placeholderStateBox.Visible = true;
                            placeholderStateBox.Left = templateThermostatStateBoxes[index].Left;
                            placeholderStateBox.Top = templateThermostatStateBoxes[index].Top;

                            placeholderStateBox.Height = templateThermostatStateBoxes[index].Height;
                            placeholderStateBox.Width = templateThermostatStateBoxes[index].Width;

                            if (functionIndex != -1)
                            {
                                placeholderStateBox.HeaderText = functions[functionIndex].Name;
                            }
                            else
                            {
                                placeholderStateBox.HeaderText = "Function " + templateThermostatStateBoxes[index].Function;
                            }

                            placeholderStateBox.Function = templateThermostatStateBoxes[index].Function;
                            placeholderStateBox.OnClick = Globals.Method_AssignFunctionThermostat;

                            placeholderStateBox.SaveChanges("Copy Template");
                        }
                    }
                    else
                    {
                        WCSPlaceholderStateBox placeholderStateBox = new WCSPlaceholderStateBox(Globals.BigLogger, Globals.BigQuery);
                        placeholderStateBox.IDCustomInterface = associatedEnvironment.ID;
                        placeholderStateBox.Visible = true;
                        placeholderStateBox.Left = templateThermostatStateBoxes[index].Left;
                        placeholderStateBox.Top = templateThermostatStateBoxes[index].Top;

                        placeholderStateBox.Height = templateThermostatStateBoxes[index].Height;
                        placeholderStateBox.Width = templateThermostatStateBoxes[index].Width;

                        placeholderStateBox.Function = templateThermostatStateBoxes[index].Function;
                        placeholderStateBox.OnClick = Globals.Method_ToTemplate;

                        placeholderStateBox.SaveChanges("Copy Template");
                    }
                }

                // Thermostat widgets past the cursor have functions that are not in the template,
                // so they are hidden.
                for (; CopiedStateboxesIndex < associatedThermostatStateBoxes.Count; CopiedStateboxesIndex++)
                {
                    associatedThermostatStateBoxes[CopiedStateboxesIndex].Visible = false;
                    associatedThermostatStateBoxes[CopiedStateboxesIndex].SaveChanges("Copy Template");
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        private static void CopyDimmerStateBoxes(BIGCustomInterfaceDB template, BIGCustomInterfaceDB associatedEnvironment, List<BIGAddressFunctionDB> functions)
        {
            // Same merge as CopyThermostatStateBoxes, for the shared DALI and dimmer table, loaded
            // with false as the last query argument. Matched widgets take position, size and
            // header only. Placeholders for a missing function open DALI assignment.
            try
            {
                if (!Globals.BigQuery.WCSGetDALIGatewayStateBoxesByIDEnvironment(template.IdEnvironment,
                    true, out List<global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox> templateDaliStateBoxes, false))
                {
                    templateDaliStateBoxes = new List<global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox>();
                }
                if (!Globals.BigQuery.WCSGetDALIGatewayStateBoxesByIDEnvironment(associatedEnvironment.IdEnvironment,
                    false, out List<global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox> associatedDaliStateBoxes, false))
                {
                    associatedDaliStateBoxes = new List<global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox>();
                }
                templateDaliStateBoxes.Sort((a, b) => a.Function - b.Function);
                associatedDaliStateBoxes.Sort((a, b) => a.Function - b.Function);

                int CopiedStateboxesIndex = 0;
                for (int index = 0; index < templateDaliStateBoxes.Count; index++)
                {
                    bool missingStatebox = false;
                    int functionIndex = functions.FindIndex(fun => fun.ID == templateDaliStateBoxes[index].Function);
                    if (functionIndex > -1)
                    {
                        templateDaliStateBoxes[index].HeaderText = functions[functionIndex].Name;
                        templateDaliStateBoxes[index].SaveChanges("Copy Template");
                    }

                    if (templateDaliStateBoxes[index].Function > -1)
                    {
                        for (; CopiedStateboxesIndex < associatedDaliStateBoxes.Count && !missingStatebox; CopiedStateboxesIndex++)
                        {
                            if (templateDaliStateBoxes[index].Function >
                                associatedDaliStateBoxes[CopiedStateboxesIndex].Function)
                            {
                                associatedDaliStateBoxes[CopiedStateboxesIndex].Visible = false;
                                associatedDaliStateBoxes[CopiedStateboxesIndex].SaveChanges("Copy Template");
                            }
                            else if (templateDaliStateBoxes[index].Function ==
                                associatedDaliStateBoxes[CopiedStateboxesIndex].Function)
                            {
                                associatedDaliStateBoxes[CopiedStateboxesIndex].IDCustomInterface = associatedEnvironment.ID;
                                associatedDaliStateBoxes[CopiedStateboxesIndex].Visible = true;
                                associatedDaliStateBoxes[CopiedStateboxesIndex].Left = templateDaliStateBoxes[index].Left;
                                associatedDaliStateBoxes[CopiedStateboxesIndex].Top = templateDaliStateBoxes[index].Top;

                                associatedDaliStateBoxes[CopiedStateboxesIndex].Height = templateDaliStateBoxes[index].Height;
                                associatedDaliStateBoxes[CopiedStateboxesIndex].Width = templateDaliStateBoxes[index].Width;
                                associatedDaliStateBoxes[CopiedStateboxesIndex].HeaderVisible = templateDaliStateBoxes[index].HeaderVisible;
                                associatedDaliStateBoxes[CopiedStateboxesIndex].HeaderText = templateDaliStateBoxes[index].HeaderText;

                                associatedDaliStateBoxes[CopiedStateboxesIndex].SaveChanges("Copy Template");
                                missingStatebox = true;
                            }
                            else
                            {
                                break;
                            }
                        }
                        if (!missingStatebox)
                        {
                            WCSPlaceholderStateBox placeholderStateBox = new WCSPlaceholderStateBox(Globals.BigLogger, Globals.BigQuery);
                            placeholderStateBox.IDCustomInterface = associatedEnvironment.ID;
                            placeholderStateBox.Visible = true;
                            placeholderStateBox.Left = templateDaliStateBoxes[index].Left;
                            placeholderStateBox.Top = templateDaliStateBoxes[index].Top;

                            placeholderStateBox.Height = templateDaliStateBoxes[index].Height;
                            placeholderStateBox.Width = templateDaliStateBoxes[index].Width;

                            if (functionIndex != -1)
                            {
                                placeholderStateBox.HeaderText = functions[functionIndex].Name;
                            }
                            else
                            {
                                placeholderStateBox.HeaderText = "Function " + templateDaliStateBoxes[index].Function;
                            }

                            placeholderStateBox.Function = templateDaliStateBoxes[index].Function;
                            placeholderStateBox.OnClick = Globals.Method_AssignFunctionDALI;

                            placeholderStateBox.SaveChanges("Copy Template");
                        }
                    }
                    else
                    {
                        WCSPlaceholderStateBox placeholderStateBox = new WCSPlaceholderStateBox(Globals.BigLogger, Globals.BigQuery);
                        placeholderStateBox.IDCustomInterface = associatedEnvironment.ID;
                        placeholderStateBox.Visible = true;
                        placeholderStateBox.Left = templateDaliStateBoxes[index].Left;
                        placeholderStateBox.Top = templateDaliStateBoxes[index].Top;

                        placeholderStateBox.Height = templateDaliStateBoxes[index].Height;
                        placeholderStateBox.Width = templateDaliStateBoxes[index].Width;

                        placeholderStateBox.Function = templateDaliStateBoxes[index].Function;
                        placeholderStateBox.OnClick = Globals.Method_ToTemplate;

                        placeholderStateBox.SaveChanges("Copy Template");
                    }
                }

                // Widgets past the cursor have functions that are not in the template, so they are
                // hidden.
                for (; CopiedStateboxesIndex < associatedDaliStateBoxes.Count; CopiedStateboxesIndex++)
                {
                    associatedDaliStateBoxes[CopiedStateboxesIndex].Visible = false;
                    associatedDaliStateBoxes[CopiedStateboxesIndex].SaveChanges("Copy Template");
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        private static void CopyBlindShutterActuatorStateBoxes(BIGCustomInterfaceDB template, BIGCustomInterfaceDB associatedEnvironment, List<BIGAddressFunctionDB> functions)
        {
            // Same merge as CopyDimmerStateBoxes, for blind actuator widgets. Placeholders for a
            // missing function open blind actuator assignment, and the stored output is not
            // copied.
            try
            {
                if (!Globals.BigQuery.WCSGetBlindShutterActuatorStateBoxesByIDEnvironment(template.IdEnvironment,
                    true, out List<global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox> templateBlindShutterActuatorStateBoxes))
                {
                    templateBlindShutterActuatorStateBoxes = new List<global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox>();
                }
                if (!Globals.BigQuery.WCSGetBlindShutterActuatorStateBoxesByIDEnvironment(associatedEnvironment.IdEnvironment,
                    false, out List<global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox> associatedBlindShutterActuatorStateBoxes))
                {
                    associatedBlindShutterActuatorStateBoxes = new List<global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox>();
                }
                templateBlindShutterActuatorStateBoxes.Sort((a, b) => a.Function - b.Function);
                associatedBlindShutterActuatorStateBoxes.Sort((a, b) => a.Function - b.Function);

                int CopiedStateboxesIndex = 0;
                for (int index = 0; index < templateBlindShutterActuatorStateBoxes.Count; index++)
                {
                    bool missingStatebox = false;
                    int functionIndex = functions.FindIndex(fun => fun.ID == templateBlindShutterActuatorStateBoxes[index].Function);
                    if (functionIndex > -1)
                    {
                        templateBlindShutterActuatorStateBoxes[index].HeaderText = functions[functionIndex].Name;
                        templateBlindShutterActuatorStateBoxes[index].SaveChanges("Copy Template");
                    }

                    if (templateBlindShutterActuatorStateBoxes[index].Function > -1)
                    {
                        for (; CopiedStateboxesIndex < associatedBlindShutterActuatorStateBoxes.Count && !missingStatebox; CopiedStateboxesIndex++)
                        {
                            if (templateBlindShutterActuatorStateBoxes[index].Function >
                                associatedBlindShutterActuatorStateBoxes[CopiedStateboxesIndex].Function)
                            {
                                associatedBlindShutterActuatorStateBoxes[CopiedStateboxesIndex].Visible = false;
                                associatedBlindShutterActuatorStateBoxes[CopiedStateboxesIndex].SaveChanges("Copy Template");
                            }
                            else if (templateBlindShutterActuatorStateBoxes[index].Function ==
                                associatedBlindShutterActuatorStateBoxes[CopiedStateboxesIndex].Function)
                            {
                                associatedBlindShutterActuatorStateBoxes[CopiedStateboxesIndex].IDCustomInterface = associatedEnvironment.ID;
                                associatedBlindShutterActuatorStateBoxes[CopiedStateboxesIndex].Visible = true;
                                associatedBlindShutterActuatorStateBoxes[CopiedStateboxesIndex].Left = templateBlindShutterActuatorStateBoxes[index].Left;
                                associatedBlindShutterActuatorStateBoxes[CopiedStateboxesIndex].Top = templateBlindShutterActuatorStateBoxes[index].Top;

                                associatedBlindShutterActuatorStateBoxes[CopiedStateboxesIndex].Height = templateBlindShutterActuatorStateBoxes[index].Height;
                                associatedBlindShutterActuatorStateBoxes[CopiedStateboxesIndex].Width = templateBlindShutterActuatorStateBoxes[index].Width;
                                associatedBlindShutterActuatorStateBoxes[CopiedStateboxesIndex].HeaderVisible = templateBlindShutterActuatorStateBoxes[index].HeaderVisible;
                                associatedBlindShutterActuatorStateBoxes[CopiedStateboxesIndex].HeaderText = templateBlindShutterActuatorStateBoxes[index].HeaderText;

                                associatedBlindShutterActuatorStateBoxes[CopiedStateboxesIndex].SaveChanges("Copy Template");
                                missingStatebox = true;
                            }
                            else
                            {
                                break;
                            }
                        }
                        if (!missingStatebox)
                        {
                            WCSPlaceholderStateBox placeholderStateBox = new WCSPlaceholderStateBox(Globals.BigLogger, Globals.BigQuery);
                            placeholderStateBox.IDCustomInterface = associatedEnvironment.ID;
                            placeholderStateBox.Visible = true;
                            placeholderStateBox.Left = templateBlindShutterActuatorStateBoxes[index].Left;
                            placeholderStateBox.Top = templateBlindShutterActuatorStateBoxes[index].Top;

                            placeholderStateBox.Height = templateBlindShutterActuatorStateBoxes[index].Height;
                            placeholderStateBox.Width = templateBlindShutterActuatorStateBoxes[index].Width;

                            placeholderStateBox.Function = templateBlindShutterActuatorStateBoxes[index].Function;
                            placeholderStateBox.OnClick = Globals.Method_AssignFunctionBlindShutterActuator;
                            if (functionIndex != -1)
                            {
                                placeholderStateBox.HeaderText = functions[functionIndex].Name;
                            }
                            else
                            {
                                placeholderStateBox.HeaderText = "Function " + templateBlindShutterActuatorStateBoxes[index].Function;
                            }
                            placeholderStateBox.SaveChanges("Copy Template");
                        }
                    }
                    else
                    {
                        WCSPlaceholderStateBox placeholderStateBox = new WCSPlaceholderStateBox(Globals.BigLogger, Globals.BigQuery);
                        placeholderStateBox.IDCustomInterface = associatedEnvironment.ID;
                        placeholderStateBox.Visible = true;
                        placeholderStateBox.Left = templateBlindShutterActuatorStateBoxes[index].Left;
                        placeholderStateBox.Top = templateBlindShutterActuatorStateBoxes[index].Top;

                        placeholderStateBox.Height = templateBlindShutterActuatorStateBoxes[index].Height;
                        placeholderStateBox.Width = templateBlindShutterActuatorStateBoxes[index].Width;

                        placeholderStateBox.Function = templateBlindShutterActuatorStateBoxes[index].Function;
                        placeholderStateBox.OnClick = Globals.Method_ToTemplate;

                        placeholderStateBox.SaveChanges("Copy Template");
                    }
                }

                // Widgets past the cursor have functions that are not in the template, so they are
                // hidden.
                for (; CopiedStateboxesIndex < associatedBlindShutterActuatorStateBoxes.Count; CopiedStateboxesIndex++)
                {
                    associatedBlindShutterActuatorStateBoxes[CopiedStateboxesIndex].Visible = false;
                    associatedBlindShutterActuatorStateBoxes[CopiedStateboxesIndex].SaveChanges("Copy Template");
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Calcola la posizione di un nuovo widget del tipo indicato, dopo l'ultimo widget visibile
        /// </summary>
        /// <param name="Kind"></param>
        /// <param name="ContainerWidth"></param>
        /// <param name="StateBoxesList"></param>
        /// <param name="ThermostatStateBoxesList"></param>
        /// <param name="DaliGatewayStateBoxesList"></param>
        /// <param name="BlindShutterActuatorStateBoxesList"></param>
        /// <returns></returns>
        public static Point GetWCSWidgetPoint(MelvetoWCS_WidgetKind Kind, int ContainerWidth,
            List<global::BIG.Database.WCS.DBClasses.WCSStateBox> StateBoxesList,
            List<global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox> ThermostatStateBoxesList,
            List<global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox> DaliGatewayStateBoxesList,
            List<global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox> BlindShutterActuatorStateBoxesList)
        {
            // Places a new widget after the last visible one, working only on lists already in
            // memory. It finds the lowest row on the page (the largest Top) and that row's
            // rightmost widget, together with the widget's width and height. A new widget of the
            // same kind as the row's owner goes to the right if it fits, and otherwise a new row
            // is started.
            int defaultOffset = 4;

            Point newPoint = new Point(defaultOffset, defaultOffset);

            int maxTop = 0;
            int maxLeft = 0;
            int lastKindHeight = 0;
            int lastKindWidth = 0;

            // The kind that owns the last row. It starts as Address, so with no visible widgets a
            // new address widget is placed as if it continued an address row.
            MelvetoWCS_WidgetKind KindKind = MelvetoWCS_WidgetKind.Address;
            foreach (global::BIG.Database.WCS.DBClasses.WCSStateBox stateBox in StateBoxesList)
            {
                if (stateBox.Visible)
                {
                    if (stateBox.Top >= maxTop)
                    {

                        // A widget on a lower row starts a new row, so the rightmost position
                        // resets. A widget on the same row keeps the larger Left.
                        if (stateBox.Top > maxTop)
                        {
                            maxLeft = 0;
                        }

                        maxTop = stateBox.Top;

                        // Only the rightmost widget of the last row supplies the size used for the
                        // next position.
                        if (stateBox.Left > maxLeft)
                        {
                            maxLeft = stateBox.Left;
                            lastKindHeight = stateBox.Height;
                            lastKindWidth = stateBox.Width;
                        }
                    }
                }
            }

            foreach (global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox stateBox in ThermostatStateBoxesList)
            {
                if (stateBox.Visible)
                {
                    if (stateBox.Top >= maxTop)
                    {
                        // Taking over the row from another kind resets maxLeft even when the Top
                        // values are equal. A row shared by several kinds is credited to the
                        // rightmost widget of the kind scanned last, in the order thermostat,
                        // DALI, blind actuator.
                        if (KindKind != MelvetoWCS_WidgetKind.Thermostat ||
                            stateBox.Top > maxTop)
                        {
                            KindKind = MelvetoWCS_WidgetKind.Thermostat;
                            maxLeft = 0;
                        }

                        maxTop = stateBox.Top;

                        // Uses >= here, where the address pass uses >. A widget at the same Left
                        // as the current rightmost one replaces the recorded size.
                        if (stateBox.Left >= maxLeft)
                        {
                            maxLeft = stateBox.Left;
                            lastKindHeight = stateBox.Height;
                            lastKindWidth = stateBox.Width;
                        }
                    }
                }
            }
            foreach (global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox stateBox in DaliGatewayStateBoxesList)
            {
                if (stateBox.Visible)
                {
                    if (stateBox.Top >= maxTop)
                    {
                        // Same takeover rule as the thermostat pass, with DALI as the new owner of
                        // the row.
                        if (KindKind != MelvetoWCS_WidgetKind.DALIGateway ||
                            stateBox.Top > maxTop)
                        {
                            KindKind = MelvetoWCS_WidgetKind.DALIGateway;
                            maxLeft = 0;
                        }

                        maxTop = stateBox.Top;

                        if (stateBox.Left >= maxLeft)
                        {
                            maxLeft = stateBox.Left;
                            lastKindHeight = stateBox.Height;
                            lastKindWidth = stateBox.Width;
                        }
                    }
                }
            }
            foreach (global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox stateBox in BlindShutterActuatorStateBoxesList)
            {
                if (stateBox.Visible)
                {
                    if (stateBox.Top >= maxTop)
                    {
                        // Same takeover rule again. The blind actuator pass runs last, so it wins
                        // any tie on Top.
                        if (KindKind != MelvetoWCS_WidgetKind.BlindShutterActuator ||
                            stateBox.Top > maxTop)
                        {
                            KindKind = MelvetoWCS_WidgetKind.BlindShutterActuator;
                            maxLeft = 0;
                        }

                        maxTop = stateBox.Top;

                        if (stateBox.Left >= maxLeft)
                        {
                            maxLeft = stateBox.Left;
                            lastKindHeight = stateBox.Height;
                            lastKindWidth = stateBox.Width;
                        }
                    }
                }
            }

            // These widths are the defaults the Add methods use for each kind. A kind not listed
            // leaves 0, so only the space of the last widget and the margin is checked.
            int newWidgetWidth = 0;
            switch (Kind)
			{
                case MelvetoWCS_WidgetKind.Address:
                case MelvetoWCS_WidgetKind.DALIGateway:
                case MelvetoWCS_WidgetKind.BlindShutterActuator:
                    newWidgetWidth = 180;
                    break;
                case MelvetoWCS_WidgetKind.Thermostat:
                    newWidgetWidth = 150;
                    break;
            }

            // The strict > leaves room for the new widget plus a 4-pixel gap. With width 800, last
            // Left 188 and width 180, a new address widget needs 800 > 552, so it goes to X 372 on
            // the same row. A different kind starts a new row at X 4, Y equal to the row's top
            // plus the last widget's height plus 4.
            if (KindKind == Kind)
			{
                if (ContainerWidth > maxLeft + lastKindWidth + defaultOffset + newWidgetWidth)
                {
                    newPoint.X = maxLeft + lastKindWidth + defaultOffset;
                    // Math.Max keeps the 4-pixel top margin when the last row sits at Top 0. With
                    // no visible widgets, a new address widget lands at 4,4.
                    newPoint.Y = Math.Max(maxTop, defaultOffset);
                }
                else
                {
                    newPoint.X = defaultOffset;
                    newPoint.Y = maxTop + lastKindHeight + defaultOffset;
                }
            }
			else
			{
                // Also reached with empty lists when the new kind is not Address: Y = 0 + 0 + 4,
                // so the widget goes to 4,4.
                newPoint.X = defaultOffset;
                newPoint.Y = maxTop + lastKindHeight + defaultOffset;
            }

            return newPoint;
        }
    }
}
