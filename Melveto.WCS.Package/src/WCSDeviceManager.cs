/*
 * Keeps device records, their address bindings and their environment links consistent in the
 * database, and classifies device models by ID. Most changes go through Globals.BigQuery, either
 * its typed lookups or SQL text built here, and changes to an environment are paired with
 * WCSStateBoxManager calls so state boxes follow the link tables. ENVIRONMENT_ADDRESSES rows are
 * found through ENVIRONMENT_DEVICES and ADDRESSES_DEVICES, so the delete paths remove them before
 * those links. Devices keyed by Globals.IDAssaAbloyLock and Globals.IDSaltoLock have parallel
 * methods that keep a door number in PhysicalAddress, drop addresses whose door prefix no longer
 * matches, and ask the gateway to reload. LoadKnowDevicesID fills the Globals IDs that the other
 * methods compare against, so it has to run first.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;

using Melveto.WCSComponents;
using BIG.Static.Enum;
using BIG.Static;
using BIGServer3;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;

namespace Melveto.WCS.Package
{
    public static partial class WCSDeviceManager
    {
        /// <summary>
        /// Links each address bound to the device into the given environment and adds that
        /// address's state box there. The device's IDMelvetoDevice picks the widget kind that turns
        /// each binding's numeric property into a property name. Returns true whenever no exception
        /// is thrown, including when the device or its bindings are not found.
        /// EditDeviceEnvironment calls it once for the environment and once for each
        /// sub-environment.
        /// </summary>
        public static bool AddDeviceAddressesToEnvironment(int DeviceID, int EnvironmentID)
        {
            bool Result = false;
            BIGDeviceDB _Device = null;
            MelvetoWCS_WidgetKind _WidgetKind;
            List<BIGAddressDeviceDB> _AddressDevices = null;
            string _ByMePropertyName;
            BIGAddressDB _Address = null;

            try
            {
                if (Globals.BigQuery.GetDeviceByID(DeviceID, out _Device))
                {
                    // Thermostat is the default, so a device matching none of the three IDs below
                    // still has its properties looked up in the thermostat table; for property IDs
                    // without a thermostat case that lookup yields null.
                    _WidgetKind = MelvetoWCS_WidgetKind.Thermostat;

                    if (_Device.IDMelvetoDevice == Globals.IDMelvetoByMeThermostat)
                    {
                        _WidgetKind = MelvetoWCS_WidgetKind.Thermostat;
                    }
                    else if (_Device.IDMelvetoDevice == Globals.IDMelvetoByMeDimmer)
                    {
                        _WidgetKind = MelvetoWCS_WidgetKind.Dimmer2Fold;
                    }
                    else if (_Device.IDMelvetoDevice == Globals.IDMelvetoByMeBlindShutterActuator)
                    {
                        _WidgetKind = MelvetoWCS_WidgetKind.BlindShutterActuator;
                    }

                    // One address can appear in several rows here, because AddAddressToDevice keys
                    // the binding on address, device and property together.
                    if (Globals.BigQuery.GetAddressDeviceByDeviceID(DeviceID, out _AddressDevices))
                    {
                        foreach (BIGAddressDeviceDB _AddressDevice in _AddressDevices)
                        {
                            // Null when the property ID has no case for the widget kind; that null
                            // is passed on unchanged to InsertAddressIntoEnvironment.
                            _ByMePropertyName = GetByMePropertyByIDAndWidgetKind(_AddressDevice.PropertyIdentification, _WidgetKind);

                            WCSAddressManager.InsertAddressIntoEnvironment(_AddressDevice.IDAddress, _ByMePropertyName, EnvironmentID);

                            // The binding row carries only IDAddress, so the full address record
                            // is loaded to build the state box; if the load fails the environment
                            // link stays and no state box is added.
                            if (Globals.BigQuery.GetAddressByID(_AddressDevice.IDAddress, out _Address))
                            {
                                WCSStateBoxManager.AddAddressStateboxToEnvironment(EnvironmentID, _Address);
                            }
                        }
                    }
                }

                Result = true;
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc);
            }

            return Result;
        }

        /// <summary>
        /// Binds an address to a device property. It sets the device kind on the address for the
        /// three IDMelvetoByMe* models, inserts the ADDRESSES_DEVICES row if absent, copies the
        /// address into every environment that holds the device, and adds device and address state
        /// boxes there. The device and the address must both exist; otherwise nothing is written
        /// and the method still returns true. EditDevicePropertyAddress calls it after clearing the
        /// property's previous binding.
        /// </summary>
        public static bool AddAddressToDevice(int DeviceID, int PropertyID, int AddressID)
        {
            bool Result = false;
            BIGDeviceDB _Device = null;
            BIGAddressDB _Address = null;
            MelvetoWCS_WidgetKind _WidgetKind;
            string _ByMePropertyName;
            List<BIGEnvironmentDB> _Environments = null;

            try
            {
                if (Globals.BigQuery.GetDeviceByID(DeviceID, out _Device) && Globals.BigQuery.GetAddressByID(AddressID, out _Address))
                {
                    // Same default-to-Thermostat selection as in AddDeviceAddressesToEnvironment;
                    // it decides which name table the ENVIRONMENT_ADDRESSES insert below uses.
                    _WidgetKind = MelvetoWCS_WidgetKind.Thermostat;

                    if (_Device.IDMelvetoDevice == Globals.IDMelvetoByMeThermostat)
                    {
                        _WidgetKind = MelvetoWCS_WidgetKind.Thermostat;
                    }
                    else if (_Device.IDMelvetoDevice == Globals.IDMelvetoByMeDimmer)
                    {
                        _WidgetKind = MelvetoWCS_WidgetKind.Dimmer2Fold;
                    }
                    else if (_Device.IDMelvetoDevice == Globals.IDMelvetoByMeBlindShutterActuator)
                    {
                        _WidgetKind = MelvetoWCS_WidgetKind.BlindShutterActuator;
                    }

                    // For these three models the address takes ID_DEVICE_KIND from the
                    // MELVETO_DEVICE_DEVICE_KIND row that matches the device model and property,
                    // and gets UPDATED=1 and REQUIRE_CONFIRMATION=0. Because of the INNER JOIN,
                    // the address is left as it is when no such row exists.
                    if (_Device.IDMelvetoDevice == Globals.IDMelvetoByMeThermostat || _Device.IDMelvetoDevice == Globals.IDMelvetoByMeDimmer || _Device.IDMelvetoDevice == Globals.IDMelvetoByMeBlindShutterActuator)
                    {
                        Globals.BigQuery.ExecuteNonQueryRequest(string.Format(@"
                                UPDATE [ADDRESSES] SET 
                                [ADDRESSES].[ID_DEVICE_KIND]=[MELVETO_DEVICE_DEVICE_KIND].[ID_DEVICE_KIND],[REQUIRE_CONFIRMATION]=0,[UPDATED]=1
                                FROM [ADDRESSES]
                                INNER JOIN [MELVETO_DEVICE_DEVICE_KIND] ON [ID_MELVETO_DEVICE]={0} AND [PROPERTY_IDENTIFICATION]={1}
                                WHERE [ADDRESSES].ID={2}", _Device.IDMelvetoDevice, PropertyID, AddressID), 30);
                    }

                    // IF NOT EXISTS keeps (address, device, property) unique, so repeating the
                    // call for an existing binding adds no row. The three IDs are passed twice
                    // because the check and the INSERT use separate placeholders. A new row
                    // records the current user, the server time from GETDATE() and SEND_FLAG=1.
                    Globals.BigQuery.ExecuteNonQueryRequest(string.Format(@"
                            IF NOT EXISTS (
                                SELECT *
                                FROM [ADDRESSES_DEVICES]
                                WHERE 
                                    [ADDRESSES_DEVICES].[ID_ADDRESS] = {0} AND
                                    [ADDRESSES_DEVICES].[ID_DEVICE] = {1} AND
                                    [ADDRESSES_DEVICES].[PROPERTY_IDENTIFICATION] = {2}
                            )
                                INSERT INTO [ADDRESSES_DEVICES] (
                                    [ID_ADDRESS],
                                    [ID_DEVICE],
                                    [PROPERTY_IDENTIFICATION],
                                    [USERNAME],
                                    [TIMESTAMP],
                                    [SEND_FLAG]
                                ) VALUES (
                                    {3},
                                    {4},
                                    {5},
                                    '{6}',
                                    GETDATE(),
                                    1
                                )
                        ", AddressID, DeviceID, PropertyID, AddressID, DeviceID, PropertyID, BIG.Static.Conversion.StrToSQL(Globals.CurrentUserLogged.Username)), 30);

                    // May be null; string.Format writes a null argument as an empty string, so the
                    // insert below then stores an empty PROPERTY_IDENTIFICATION text.
                    _ByMePropertyName = GetByMePropertyByIDAndWidgetKind(PropertyID, _WidgetKind);

                    // Adds the address, with GROUP_INDEX 0, to every environment that holds the
                    // device, skipping environments that already have it under the same property
                    // name. DISTINCT matters when the address is bound to the device under several
                    // properties: with address 7 bound to device 3 as properties 1 and 2, and
                    // device 3 in environment 10, the join yields two (10, 7) rows and only one is
                    // inserted.
                    Globals.BigQuery.ExecuteNonQueryRequest(string.Format(@"
                            INSERT INTO [ENVIRONMENT_ADDRESSES] (
                                [ID_ENVIRONMENT],
                                [ID_ADDRESS],
                                [PROPERTY_IDENTIFICATION],
                                [GROUP_INDEX],
                                [USERNAME],
                                [TIMESTAMP]
                            ) 
                            SELECT DISTINCT
                                [ENVIRONMENT_DEVICES].[ID_ENVIRONMENT], 
                                [ADDRESSES_DEVICES].[ID_ADDRESS],
                                '{0}',
                                0,
                                '{1}',
                                GETDATE()
                            FROM [ENVIRONMENT_DEVICES]
                                JOIN [ADDRESSES_DEVICES] ON 
                                    [ENVIRONMENT_DEVICES].[ID_DEVICE] = [ADDRESSES_DEVICES].[ID_DEVICE]
                            WHERE
                                [ENVIRONMENT_DEVICES].[ID_DEVICE] = {2} AND
                                [ADDRESSES_DEVICES].[ID_ADDRESS] = {3} AND
                                NOT EXISTS (
                                    SELECT *
                                    FROM [ENVIRONMENT_ADDRESSES]
                                    WHERE 
                                        [ENVIRONMENT_ADDRESSES].[ID_ENVIRONMENT] = [ENVIRONMENT_DEVICES].[ID_ENVIRONMENT] AND
                                        [ENVIRONMENT_ADDRESSES].[ID_ADDRESS] = [ADDRESSES_DEVICES].[ID_ADDRESS] AND
                                        [ENVIRONMENT_ADDRESSES].[PROPERTY_IDENTIFICATION] = '{4}'
                                )", _ByMePropertyName, BIG.Static.Conversion.StrToSQL(Globals.CurrentUserLogged.Username), DeviceID, AddressID, _ByMePropertyName), 30);

                    // Runs after the SQL above, so the address is already linked in each
                    // environment; both state box calls are made for every environment of the
                    // device, whether or not the address was just inserted there.
                    if (Globals.BigQuery.GetEnvironmentsByIDDevice(DeviceID, out _Environments))
                    {
                        foreach (BIGEnvironmentDB _Environment in _Environments)
                        {
                            WCSStateBoxManager.AddDeviceStateBoxToEnvironment(_Environment.ID, _Device);
                            WCSStateBoxManager.AddAddressStateboxToEnvironment(_Environment.ID, _Address);
                        }
                    }
                }

                // True even when the device or address lookup failed and nothing was written; only
                // an exception gives false.
                Result = true;
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc);
            }

            return Result;
        }

        /// <summary>
        /// Create a <see cref="BIGDeviceDB"/> for a <see cref="BIGKnownDeviceDB"/> and save it in the database
        /// </summary>
        /// <param name="KnownDevice"></param>
        /// <param name="Environment"></param>
        /// <returns></returns>
        public static BIGDeviceDB CreateDevice(BIGKnownDeviceDB KnownDevice, BIGEnvironmentDB Environment = null)
        {
            BIGDeviceDB Device = null;

            try
            {
                // Nothing is stored until SaveChanges at the end. Until then the device carries
                // the defaults "0.0.0" and CurrentFalconGatewayInstanceGuid, which two of the
                // branches below replace.
                Device = new BIGDeviceDB(Globals.BigQuery.ConnectionString, false);
                Device.PhysicalAddress = "0.0.0";
                Device.InstanceGUID = Globals.CurrentFalconGatewayInstanceGuid;

                string NewDeviceDescription = string.Empty;
                // Only the four listed models set IDMelvetoDevice. Any other known device is saved
                // with only the defaults and an empty description.
                if (KnownDevice.ID == Globals.IDMelvetoHolderStandAloneDevice)
                {
                    Device.IDMelvetoDevice = Globals.IDMelvetoHolderStandAloneDevice;
                    // The description is the ml_string text for this text ID, with the
                    // environment's CustomDescription appended after a space when an environment
                    // is given.
                    NewDeviceDescription = MultiLang.ml.ml_string(1558, "Nuova tasca NFC/RFID");
                    if (Environment != null)
                    {
                        NewDeviceDescription = $"{NewDeviceDescription} {Environment.CustomDescription}";
                    }
                }
                else if (KnownDevice.ID == Globals.IDCISALock)
                {
                    Device.IDMelvetoDevice = Globals.IDCISALock;
                    NewDeviceDescription = MultiLang.ml.ml_string(10309, "Nuova serratura CISA");
                    if (Environment != null)
                    {
                        // This branch appends the room number NRoom instead of CustomDescription
                        // and keeps the default physical address and instance.
                        NewDeviceDescription = $"{NewDeviceDescription} {Environment.NRoom}";
                    }
                }
                else if (KnownDevice.ID == Globals.IDAssaAbloyLock)
                {
                    Device.IDMelvetoDevice = Globals.IDAssaAbloyLock;
                    NewDeviceDescription = MultiLang.ml.ml_string(10592, "Nuova serratura VingCard");
                    // Starts with an empty PhysicalAddress and the
                    // CurrentAssaAbloyVingCardGatewayInstanceGuid instance; a door number is set
                    // only if the room number qualifies below.
                    Device.PhysicalAddress = "";
                    Device.InstanceGUID = Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid;
                    if (Environment != null)
                    {
                        NewDeviceDescription = $"{NewDeviceDescription} {Environment.NRoom}";
                        int PhysicalAddress = 0;
                        // NRoom becomes the door number only if it parses as a non-negative int
                        // that no device of this gateway instance already uses. For NRoom "007"
                        // the stored value is "7"; for "12A" or "-3", or when door 7 is already
                        // taken, PhysicalAddress stays empty.
                        if (int.TryParse(Environment.NRoom, out PhysicalAddress) &&
                            PhysicalAddress >= 0 &&
                            !AssaAbloy_DoorIDAlreadyPresent(PhysicalAddress))
                        {
                            Device.PhysicalAddress = PhysicalAddress.ToString();
                        }
                    }
                }
                else if (KnownDevice.ID == Globals.IDSaltoLock)
                {
                    Device.IDMelvetoDevice = Globals.IDSaltoLock;
                    NewDeviceDescription = MultiLang.ml.ml_string(10619, "Nuova serratura Salto");
                    Device.PhysicalAddress = "";
                    Device.InstanceGUID = Globals.CurrentSaltoGatewayInstanceGuid;
                    if (Environment != null)
                    {
                        NewDeviceDescription = $"{NewDeviceDescription} {Environment.NRoom}";
                        // Unlike the branch above, the raw room text is also kept as AccessCode,
                        // whether or not it parses.
                        Device.AccessCode = Environment.NRoom;
                        int DoorExtID = 0;
                        // Same rule as the branch above, checked with
                        // Salto_DoorExtIDAlreadyPresent: a non-negative integer room number not
                        // yet used becomes the DoorExtID stored in PhysicalAddress.
                        if (int.TryParse(Environment.NRoom, out DoorExtID) &&
                            DoorExtID >= 0 &&
                            !Salto_DoorExtIDAlreadyPresent(DoorExtID))
                        {
                            Device.PhysicalAddress = DoorExtID.ToString();
                        }
                    }
                }

                // Every path without an exception ends here: the chosen description,
                // MasterManaged=true and a save under the current user's name.
                Device.Description = NewDeviceDescription;
                Device.MasterManaged = true;
                Device.SaveChanges(Globals.CurrentUserLogged.Username);
            }
            catch (Exception exc)
            {
                // After an exception the caller gets the Device object as it stood, or null if the
                // constructor threw, so a non-null return does not show that the save went
                // through.
                Globals.BigLogger?.LogException(exc, "WCSDeviceManager", System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }

            return Device;
        }

        /// <summary>
        /// Edit the device environment
        /// </summary>
        /// <param name="DeviceID"></param>
        /// <param name="IDEnvironment"></param>
        /// <returns></returns>
        public static bool EditDeviceEnvironment(int DeviceID, int IDEnvironment)
        {
            bool Result = false;
            BIGDeviceDB _Device = null;

            try
            {
                // edit device environment -> create entry in environment_devices
                new BIGEnvironmentDeviceDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, true)
                {
                    IDDevice = DeviceID,
                    IDEnvironment = IDEnvironment
                }.SaveChanges(Globals.CurrentUserLogged.Username);

                // After the ENVIRONMENT_DEVICES row is saved, the device's addresses are linked,
                // and then its state box is added. The device is loaded separately for that state
                // box; if the load fails, the environment link and the address links are still
                // written.
                AddDeviceAddressesToEnvironment(DeviceID, IDEnvironment);
                if (Globals.BigQuery.GetDeviceByID(DeviceID, out _Device))
                {
                    WCSStateBoxManager.AddDeviceStateBoxToEnvironment(IDEnvironment, _Device);
                }

                List<int> SubEnvironmentIDs = null;

                // if the environment is a suite, add the device (and its addresses) to all the sub environments
                if (Globals.BigQuery.GetSuiteIDByRoomID(IDEnvironment, out SubEnvironmentIDs) && SubEnvironmentIDs != null && SubEnvironmentIDs.Count > 0)
                {
                    // Each sub-environment gets the same three steps as the suite: environment
                    // link, address links, then the device state box, the last only when the
                    // device was found above. A false return from AddDeviceAddressesToEnvironment
                    // is ignored and does not stop the loop.
                    for (int i = 0; i < SubEnvironmentIDs.Count; i++)
                    {
                        new BIGEnvironmentDeviceDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, true)
                        {
                            IDDevice = DeviceID,
                            IDEnvironment = SubEnvironmentIDs[i]
                        }.SaveChanges(Globals.CurrentUserLogged.Username);

                        AddDeviceAddressesToEnvironment(DeviceID, SubEnvironmentIDs[i]);

                        if (_Device != null)
                        {
                            WCSStateBoxManager.AddDeviceStateBoxToEnvironment(SubEnvironmentIDs[i], _Device);
                        }
                    }
                }

                // An exception thrown anywhere above leaves the environments handled so far linked
                // and makes the method return false.
                Result = true;
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc);
            }

            return Result;
        }

        /// <summary>
        /// Edit the address bound to a device property
        /// </summary>
        /// <param name="DeviceID"></param>
        /// <param name="PropertyID"></param>
        /// <param name="AddressID"></param>
        /// <returns></returns>
        public static bool EditDevicePropertyAddress(int DeviceID, int PropertyID, int AddressID)
        {
            bool Result = false;

            try
            {
                // First removes every address bound to this property (AddressID -1 means any),
                // with their environment rows and state boxes, then binds the new address.
                // DeleteAddressesFromDevice takes DeviceID, PropertyID, AddressID in that order.
                // Both callees catch their own exceptions and their results are ignored, so this
                // returns true even when one of them failed.
                DeleteAddressesFromDevice(DeviceID, PropertyID, -1);
                AddAddressToDevice(DeviceID, PropertyID, AddressID);

                Result = true;
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc);
            }

            return Result;
        }

        /// <summary>
        /// Change the device description
        /// </summary>
        /// <param name="Device"></param>
        /// <param name="NewDescription"></param>
        /// <returns></returns>
        public static bool EditByMeDeviceDescription(BIGDeviceDB Device, string NewDescription)
        {
            bool Result = false;

            try
            {
                Device.Description = NewDescription;
                // The new text becomes the description and also the custom description for English
                // and Italian; custom descriptions for other language codes are left as they were.
                Device.SetCustomDescription((int)LanguageCode.English, Device.Description);
                Device.SetCustomDescription((int)LanguageCode.Italian, Device.Description);
                Device.SaveChanges(Globals.CurrentUserLogged.Username);

                // Runs after SaveChanges; if the save throws, the header is not updated and the
                // method returns false.
                WCSStateBoxManager.UpdateDeviceStateBoxHeaderText(Device);

                Result = true;
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc);
            }

            return Result;
        }

        /// <summary>
        /// Deletes an IDAssaAbloyLock device's gateway addresses together with their tree nodes,
        /// their state boxes and the logic rules that reference them. Returns true only if at least
        /// one address of the CurrentAssaAbloyVingCardGatewayInstanceGuid instance was deleted;
        /// false when the lookup finds nothing, when no address belongs to that instance, or after
        /// an exception.
        /// </summary>
        public static bool DeleteDeviceAssaAbloyAddresses(int IDDevice)
        {
            bool Result = false;
            List<BIGAddressDB> _Addresses = null;

            try
            {
                if (Globals.BigQuery.GetAddressesByIDDevice(IDDevice, out _Addresses))
                {
                    // Builds the operands in the form used in BIGLOGIC_CONDITIONS, "<instance
                    // guid>_<address>", each quoted after StrToSQL and joined with commas. The
                    // following query collects the IDs of rules whose Operand1 or Operand2 is in
                    // that list: FOR XML PATH('') concatenates, for example, ",4,9", and STUFF
                    // removes the first character, giving "4,9" for the IN clauses below.
                    string addressList = string.Join(",", _Addresses.Select(item => $"'{BIG.Static.Conversion.StrToSQL(item.InstanceGUID)}_{BIG.Static.Conversion.StrToSQL(item.Address)}'"));

                    // get biglogic operators
                    string biglogicOperatorsForDevice = Globals.BigQuery.GetScalarRequestValue($@"SELECT STUFF((
	SELECT ',' + TRIM(STR([ID_BIGLogic])) 
	FROM [BIGLOGIC_CONDITIONS] 
	WHERE Operand1 IN ({addressList}) 
	   OR Operand2 IN ({addressList})
    FOR XML PATH ('')
),1,1,'')");

                    foreach (BIGAddressDB _Address in _Addresses)
                    {
                        // Addresses of other instances are not deleted here, but their text still
                        // goes into the state box delete below.
                        if (_Address.InstanceGUID == Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid)
                        {
                            // The part before the first '/' is the door number, used as the handle
                            // of the tree node under parent -1: "12/1" gives 12. Convert.ToInt32
                            // throws on a non-numeric prefix, which ends the whole method in the
                            // catch.
                            int addressDoorID = Convert.ToInt32(_Address.Address.Split(new char[] { '/' })[0]);

                            BIGTreeNodeDB treeNodeToDelete = null;

                            if (Globals.BigQuery.GetTreeNodeByHandleInstanceGUIParentTreeNodeID(addressDoorID, Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid, -1, out treeNodeToDelete))
                            {
                                treeNodeToDelete.Delete("UpdateAssaAbloyAddresses");
                            }

                            Globals.BigLogger?.LogInfo($"Deleting address {_Address.Address}", "WCSDeviceManager", "DeleteDeviceAssaAbloyAddresses");
                            _Address.Delete("WCSDeviceManager");

                            // Set for each deleted address, so one deletion is enough for a true
                            // result.
                            Result = true;
                        }
                    }

                    // delete statebox entries
                    string addressList2 = string.Join(",", _Addresses.Select(x => "'" + BIG.Static.Conversion.StrToSQL(x.Address.ToString()) + "'").ToArray());
                    // State box rows are matched by plain address text against both
                    // ADDRESS_COMMAND and ADDRESS_STATE, limited to the instance GUID of the first
                    // address in the list. The text list holds every address of the device,
                    // including those skipped by the instance test above.
                    Globals.BigQuery.ExecuteNonQueryRequest($@"DELETE FROM [WCS_STATEBOX] WHERE [INSTANCEGUID]='{BIG.Static.Conversion.StrToSQL(_Addresses[0].InstanceGUID)}' AND ([ADDRESS_COMMAND] IN ({addressList2}) OR [ADDRESS_STATE] IN ({addressList2}))", 30);

                    // An empty result means no rule referenced these addresses, so the rule update
                    // and the refresh are skipped.
                    if (biglogicOperatorsForDevice != "")
                    {
                        // Each referencing rule gets Updated=1 and an empty LOGICFUNCTION. Deleted
                        // comes from the grouped count: a rule that still has BIGLOGIC_CONDITIONS
                        // rows has a group with COUNT>0 and gets 0, while a rule with none has no
                        // group, so the LEFT JOIN yields NULL and ISNULL turns it into 1. For
                        // rules 4 and 9 where only rule 4 still has conditions, rule 4 gets
                        // Deleted=0 and rule 9 gets Deleted=1.
                        Globals.BigQuery.ExecuteNonQueryRequest($@"UPDATE [BIGLOGICS]
SET Updated=1,[LOGICFUNCTION]='',Deleted=ISNULL(countConditions.ToDelete,1)
FROM [BIGLOGICS]
LEFT OUTER JOIN (
	SELECT CASE WHEN COUNT(ID)>0 THEN 0 ELSE 1 END AS ToDelete,ID_BIGLogic
	FROM [BIGLOGIC_CONDITIONS]
	WHERE ID_BIGLogic IN ({biglogicOperatorsForDevice})
	GROUP BY ID_BIGLogic
) countConditions ON countConditions.ID_BIGLogic = [BIGLOGICS].ID
WHERE [BIGLOGICS].ID IN ({biglogicOperatorsForDevice})", 30);

                        // Sent to BIGSrv3 with low priority only after the BIGLOGICS update has
                        // run, under the key RESERVED_DB_BIGLOGICS_REFRESH with value "True"; the
                        // returned worker ID is not used.
                        long localNotifyWorkerID; Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", 0, "STRING", out localNotifyWorkerID, BIGServer3.Priority.prLow, "");
                    }
                }

            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc, "WCSDeviceManager", "UpdateAssaAbloyAddresses");
            }

            return Result;
        }

        /// <summary>
        /// Tells whether a device of the CurrentAssaAbloyVingCardGatewayInstanceGuid instance
        /// already has DoorID as its PHYSICAL_ADDRESS. The match is on the text of the number, so a
        /// stored "012" does not match 12. An IgnoreID above 0 leaves that device out, so an edited
        /// device does not collide with itself: DoorID 12 with IgnoreID 40 appends " AND
        /// ID&lt;&gt;40". There is no catch here, so database errors reach the caller.
        /// </summary>
        public static bool AssaAbloy_DoorIDAlreadyPresent(int DoorID, int IgnoreID = 0)
        {
            string ignoreClause = "";
            if (IgnoreID > 0)
            {
                ignoreClause = " AND ID<>" + IgnoreID.ToString();
            }

            return (Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue(@"SELECT COUNT(ID) FROM DEVICES WHERE INSTANCEGUID='" + BIG.Static.Conversion.StrToSQL(Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid) + @"' AND PHYSICAL_ADDRESS='" + DoorID.ToString() + @"'" + ignoreClause)) > 0);
        }

        /// <summary>
        /// Brings the addresses of all IDAssaAbloyLock devices in line with their door numbers.
        /// Devices listed in IDDevicesAssaAbloyDoorIDChanged first lose each gateway address whose
        /// door prefix differs from their current PhysicalAddress, with its tree node and state
        /// boxes. BigQuery.UpdateAssaAbloyAddresses then updates all these devices using
        /// LastChangedEvents, and missing address state boxes are added. If something was deleted
        /// or that update returns true, the gateway is asked to reload its configuration.
        /// </summary>
        public static bool UpdateAssaAbloyAddresses(List<int> IDDevicesAssaAbloyDoorIDChanged, DateTime LastChangedEvents)
        {
            bool Result = false;
            List<BIGDeviceDB> AssaAbloyDevices = null;

            try
            {
                // retrieve all AssaAbloy devices
                if (Globals.BigQuery.GetDevicesByWhereClause($"ID_MELVETO_DEVICE = {Globals.IDAssaAbloyLock}", out AssaAbloyDevices))
                {
                    // if the device's PhysicalAddress (Door ID) changed, we need to delete the lock states (check passed/check failed addresses)
                    if (IDDevicesAssaAbloyDoorIDChanged?.Count > 0)
                    {
                        // Because of the ?. on the line above, a null list counts as empty and
                        // this deletion step is skipped; devices not in the list keep their
                        // addresses.
                        foreach (BIGDeviceDB AssaAbloyDevice in AssaAbloyDevices)
                        {
                            if (IDDevicesAssaAbloyDoorIDChanged.Contains(AssaAbloyDevice.ID))
                            {
                                List<BIGAddressDB> _Addresses = null;
                                if (Globals.BigQuery.GetAddressesByIDDevice(AssaAbloyDevice.ID, out _Addresses))
                                {
                                    foreach (BIGAddressDB _Address in _Addresses)
                                    {
                                        if (_Address.InstanceGUID == Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid)
                                        {
                                            var addressDoorID = _Address.Address.Split(new char[] { '/' })[0];
                                            // Compares the old prefix with the new door number as
                                            // text: for PhysicalAddress "15", address "12/1" has
                                            // prefix "12" and is removed, while "15/1" stays. An
                                            // empty PhysicalAddress differs from every prefix, so
                                            // all of that device's gateway addresses go.
                                            if (addressDoorID != AssaAbloyDevice.PhysicalAddress)
                                            {
                                                // A non-numeric prefix throws here; the catch then
                                                // skips the bulk update and the reload, and the
                                                // method returns true only if an earlier address had
                                                // already been removed.
                                                int oldAddressDoorID = Convert.ToInt32(addressDoorID);

                                                BIGTreeNodeDB treeNodeToDelete = null;

                                                if (Globals.BigQuery.GetTreeNodeByHandleInstanceGUIParentTreeNodeID(oldAddressDoorID, AssaAbloyDevice.InstanceGUID, -1, out treeNodeToDelete))
                                                {
                                                    treeNodeToDelete.Delete("UpdateAssaAbloyAddresses");
                                                }

                                                // The state box goes before the address row, the
                                                // same order DeleteDeviceAddressesFromEnvironment
                                                // uses.
                                                WCSStateBoxManager.DeleteAddressStateBoxFromEnvironment(_Address.ID, -1);

                                                Globals.BigLogger?.LogInfo($"Deleting address {_Address.Address}", "WCSDeviceManager", "UpdateAssaAbloyAddresses");
                                                _Address.Delete("WCSDeviceManager");

                                                Result = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }

                    // Runs for every device of this type, not only the changed ones; a true result
                    // from it alone is enough to trigger the reload below.
                    if (Globals.BigQuery.UpdateAssaAbloyAddresses(Globals.BIGSrv3, AssaAbloyDevices, LastChangedEvents))
                    {
                        Result = true;
                    }

                    // Its result is ignored and has no effect on the reload decision.
                    AddAssaAbloyMissingAddressStateBoxes(AssaAbloyDevices);
                }

                if (Result)
                {
                    long _localNotifyWorkerID;
                    // Runs once per call, after the deletions and the bulk update, for the
                    // CurrentAssaAbloyVingCardGatewayInstanceGuid instance; the returned worker ID
                    // is not used.
                    Globals.BIGSrv3.WriteSetupGateway_ReloadConfig(Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid, out _localNotifyWorkerID);
                }
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc, "WCSDeviceManager", System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }

            return Result;
        }

        /// <summary>
        /// For each custom interface with ID_MASTERZONE &lt;= 0, and each given device that is
        /// linked to that interface's environment, adds a state box for every address of the
        /// device. The work is one link lookup per interface and device pair plus one address query
        /// per linked pair. The exc output of the interface lookup is not checked; if that lookup
        /// returns false nothing is added and the method still returns true.
        /// </summary>
        public static bool AddAssaAbloyMissingAddressStateBoxes(List<BIGDeviceDB> AssaAbloyDevices)
        {
            bool Result = false;
            List<BIGCustomInterface> _CustomInterfaces = null;
            Exception exc = null;
            BIGEnvironmentDeviceDB _EnvironmentDevice = null;
            List<BIGAddressDB> _Addresses = null;

            try
            {
                if (Globals.BigQuery.GetCustomInterfaceByWhereClause(" AND [CUSTOM_INTERFACE].[ID_MASTERZONE] <= 0", out _CustomInterfaces, out exc))
                {
                    foreach (BIGCustomInterface _CustomInterface in _CustomInterfaces)
                    {
                        foreach (BIGDeviceDB _Device in AssaAbloyDevices)
                        {
                            // Only whether the ENVIRONMENT_DEVICES link exists matters here;
                            // _EnvironmentDevice itself is not read.
                            if (Globals.BigQuery.GetEnvironmentDeviceByEnvironmentIDAndDeviceID(_CustomInterface.IDEnvironment, _Device.ID, out _EnvironmentDevice))
                            {
                                if (Globals.BigQuery.GetAddressesByIDDevice(_Device.ID, out _Addresses))
                                {
                                    foreach (BIGAddressDB _Address in _Addresses)
                                    {
                                        // This method does not check whether the address already
                                        // has a state box in the environment before the call.
                                        WCSStateBoxManager.AddAddressStateboxToEnvironment(_CustomInterface.IDEnvironment, _Address);
                                    }
                                }
                            }
                        }
                    }
                }

                Result = true;
            }
            catch (Exception exc2)
            {
                Globals.BigLogger?.LogException(exc2, "AddAssaAbloyMissingStateBoxes", System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }

            return Result;
        }

        /// <summary>
        /// Counterpart of DeleteDeviceAssaAbloyAddresses for IDSaltoLock devices: same operand
        /// list, state box delete and rule update, with addresses filtered by the
        /// CurrentSaltoGatewayInstanceGuid instance and tree nodes removed under that instance. It
        /// returns true only when at least one address of that instance was deleted.
        /// </summary>
        public static bool DeleteDeviceSaltoAddresses(int IDDevice)
        {
            bool Result = false;
            List<BIGAddressDB> _Addresses = null;

            try
            {
                if (Globals.BigQuery.GetAddressesByIDDevice(IDDevice, out _Addresses))
                {
                    // Operands again take the form "<instance guid>_<address>", the form
                    // BIGLOGIC_CONDITIONS is matched on.
                    string addressList = string.Join(",", _Addresses.Select(item => $"'{BIG.Static.Conversion.StrToSQL(item.InstanceGUID)}_{BIG.Static.Conversion.StrToSQL(item.Address)}'"));

                    // get biglogic operators
                    string biglogicOperatorsForDevice = Globals.BigQuery.GetScalarRequestValue($@"SELECT STUFF((
	SELECT ',' + TRIM(STR([ID_BIGLogic])) 
	FROM [BIGLOGIC_CONDITIONS] 
	WHERE Operand1 IN ({addressList}) 
	   OR Operand2 IN ({addressList})
    FOR XML PATH ('')
),1,1,'')");

                    foreach (BIGAddressDB _Address in _Addresses)
                    {
                        if (_Address.InstanceGUID == Globals.CurrentSaltoGatewayInstanceGuid)
                        {
                            // The part before the first '/' is the DoorExtID, e.g. "30/2" gives
                            // 30, and it is the handle of the tree node removed below; a
                            // non-numeric prefix throws and ends the method in the catch.
                            int addressDoorID = Convert.ToInt32(_Address.Address.Split(new char[] { '/' })[0]);

                            BIGTreeNodeDB treeNodeToDelete = null;

                            if (Globals.BigQuery.GetTreeNodeByHandleInstanceGUIParentTreeNodeID(addressDoorID, Globals.CurrentSaltoGatewayInstanceGuid, -1, out treeNodeToDelete))
                            {
                                treeNodeToDelete.Delete("UpdateSaltoAddresses");
                            }

                            Globals.BigLogger?.LogInfo($"Deleting address {_Address.Address}", "WCSDeviceManager", "DeleteDeviceSaltoAddresses");
                            _Address.Delete("WCSDeviceManager");

                            Result = true;
                        }
                    }

                    // delete statebox entries
                    string addressList2 = string.Join(",", _Addresses.Select(x => "'" + BIG.Static.Conversion.StrToSQL(x.Address.ToString()) + "'").ToArray());
                    // Matches address text in both state box columns, limited to the first
                    // address's instance GUID; it runs even when the loop above deleted nothing.
                    Globals.BigQuery.ExecuteNonQueryRequest($@"DELETE FROM [WCS_STATEBOX] WHERE [INSTANCEGUID]='{BIG.Static.Conversion.StrToSQL(_Addresses[0].InstanceGUID)}' AND ([ADDRESS_COMMAND] IN ({addressList2}) OR [ADDRESS_STATE] IN ({addressList2}))", 30);

                    if (biglogicOperatorsForDevice != "")
                    {
                        // Same Deleted rule as in the other lock method: 0 for rules that still
                        // have conditions, 1 through ISNULL for rules that have none left.
                        Globals.BigQuery.ExecuteNonQueryRequest($@"UPDATE [BIGLOGICS]
SET Updated=1,[LOGICFUNCTION]='',Deleted=ISNULL(countConditions.ToDelete,1)
FROM [BIGLOGICS]
LEFT OUTER JOIN (
	SELECT CASE WHEN COUNT(ID)>0 THEN 0 ELSE 1 END AS ToDelete,ID_BIGLogic
	FROM [BIGLOGIC_CONDITIONS]
	WHERE ID_BIGLogic IN ({biglogicOperatorsForDevice})
	GROUP BY ID_BIGLogic
) countConditions ON countConditions.ID_BIGLogic = [BIGLOGICS].ID
WHERE [BIGLOGICS].ID IN ({biglogicOperatorsForDevice})", 30);

                        // Same refresh signal as in the other lock method, sent only when at least
                        // one rule referenced the addresses.
                        long localNotifyWorkerID; Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", 0, "STRING", out localNotifyWorkerID, BIGServer3.Priority.prLow, "");
                    }
                }

            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc, "WCSDeviceManager", "UpdateSaltoAddresses");
            }

            return Result;
        }

        /// <summary>
        /// Counterpart of AssaAbloy_DoorIDAlreadyPresent for the CurrentSaltoGatewayInstanceGuid
        /// instance: counts devices of that instance whose PHYSICAL_ADDRESS text equals the number,
        /// leaving out device IgnoreID when it is above 0. CreateDevice passes no IgnoreID, so
        /// every existing device counts.
        /// </summary>
        public static bool Salto_DoorExtIDAlreadyPresent(int DoorExtID, int IgnoreID = 0)
        {
            string ignoreClause = "";
            if (IgnoreID > 0)
            {
                ignoreClause = " AND ID<>" + IgnoreID.ToString();
            }

            return (Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue(@"SELECT COUNT(ID) FROM DEVICES WHERE INSTANCEGUID='" + BIG.Static.Conversion.StrToSQL(Globals.CurrentSaltoGatewayInstanceGuid) + @"' AND PHYSICAL_ADDRESS='" + DoorExtID.ToString() + @"'" + ignoreClause)) > 0);
        }

        /// <summary>
        /// Counterpart of UpdateAssaAbloyAddresses for IDSaltoLock devices: it removes stale
        /// addresses of the listed devices, runs BigQuery.UpdateSaltoAddresses for all of them,
        /// adds missing state boxes, and asks the CurrentSaltoGatewayInstanceGuid gateway to reload
        /// when anything changed.
        /// </summary>
        public static bool UpdateSaltoAddresses(List<int> IDDevicesSaltoDoorExtIDChanged, DateTime LastChangedEvents)
        {
            bool Result = false;
            List<BIGDeviceDB> SaltoDevices = null;

            try
            {
                // retrieve all Salto devices
                if (Globals.BigQuery.GetDevicesByWhereClause($"ID_MELVETO_DEVICE = {Globals.IDSaltoLock}", out SaltoDevices))
                {
                    // if the device's PhysicalAddress (DoorExtID) changed, we need to delete the lock states (check passed/check failed addresses)
                    if (IDDevicesSaltoDoorExtIDChanged?.Count > 0)
                    {
                        foreach (BIGDeviceDB SaltoDevice in SaltoDevices)
                        {
                            if (IDDevicesSaltoDoorExtIDChanged.Contains(SaltoDevice.ID))
                            {
                                List<BIGAddressDB> _Addresses = null;
                                if (Globals.BigQuery.GetAddressesByIDDevice(SaltoDevice.ID, out _Addresses))
                                {
                                    foreach (BIGAddressDB _Address in _Addresses)
                                    {
                                        if (_Address.InstanceGUID == Globals.CurrentSaltoGatewayInstanceGuid)
                                        {
                                            var addressDoorExtID = _Address.Address.Split(new char[] { '/' })[0];
                                            // The old DoorExtID prefix is compared with the
                                            // current PhysicalAddress as text, so "08/1" against
                                            // "8" counts as changed and is removed.
                                            if (addressDoorExtID != SaltoDevice.PhysicalAddress)
                                            {
                                                // A non-numeric prefix throws here and ends the
                                                // method in the catch, before the bulk update and
                                                // the reload.
                                                int oldAddressDoorID = Convert.ToInt32(addressDoorExtID);

                                                BIGTreeNodeDB treeNodeToDelete = null;

                                                if (Globals.BigQuery.GetTreeNodeByHandleInstanceGUIParentTreeNodeID(oldAddressDoorID, SaltoDevice.InstanceGUID, -1, out treeNodeToDelete))
                                                {
                                                    treeNodeToDelete.Delete("UpdateSaltoAddresses");
                                                }

                                                WCSStateBoxManager.DeleteAddressStateBoxFromEnvironment(_Address.ID, -1);

                                                Globals.BigLogger?.LogInfo($"Deleting address {_Address.Address}", "WCSDeviceManager", "UpdateSaltoAddresses");
                                                _Address.Delete("WCSDeviceManager");

                                                Result = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }

                    // Runs for every IDSaltoLock device with LastChangedEvents; a true result from
                    // it alone triggers the reload.
                    if (Globals.BigQuery.UpdateSaltoAddresses(Globals.BIGSrv3, SaltoDevices, LastChangedEvents))
                    {
                        Result = true;
                    }

                    AddSaltoMissingAddressStateBoxes(SaltoDevices);
                }

                if (Result)
                {
                    long _localNotifyWorkerID;
                    // Skipped when nothing was deleted and the bulk update returned false.
                    Globals.BIGSrv3.WriteSetupGateway_ReloadConfig(Globals.CurrentSaltoGatewayInstanceGuid, out _localNotifyWorkerID);
                }
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc, "WCSDeviceManager", System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }

            return Result;
        }

        /// <summary>
        /// Same pairing as AddAssaAbloyMissingAddressStateBoxes: interfaces with ID_MASTERZONE
        /// &lt;= 0 crossed with the given devices, adding a state box for each address of a device
        /// linked to that interface's environment. Returns true unless an exception is thrown, even
        /// when nothing matched.
        /// </summary>
        public static bool AddSaltoMissingAddressStateBoxes(List<BIGDeviceDB> SaltoDevices)
        {
            bool Result = false;
            List<BIGCustomInterface> _CustomInterfaces = null;
            Exception exc = null;
            BIGEnvironmentDeviceDB _EnvironmentDevice = null;
            List<BIGAddressDB> _Addresses = null;

            try
            {
                if (Globals.BigQuery.GetCustomInterfaceByWhereClause(" AND [CUSTOM_INTERFACE].[ID_MASTERZONE] <= 0", out _CustomInterfaces, out exc))
                {
                    foreach (BIGCustomInterface _CustomInterface in _CustomInterfaces)
                    {
                        foreach (BIGDeviceDB _Device in SaltoDevices)
                        {
                            if (Globals.BigQuery.GetEnvironmentDeviceByEnvironmentIDAndDeviceID(_CustomInterface.IDEnvironment, _Device.ID, out _EnvironmentDevice))
                            {
                                if (Globals.BigQuery.GetAddressesByIDDevice(_Device.ID, out _Addresses))
                                {
                                    foreach (BIGAddressDB _Address in _Addresses)
                                    {
                                        WCSStateBoxManager.AddAddressStateboxToEnvironment(_CustomInterface.IDEnvironment, _Address);
                                    }
                                }
                            }
                        }
                    }
                }

                Result = true;
            }
            catch (Exception exc2)
            {
                Globals.BigLogger?.LogException(exc2, "AddSaltoMissingStateBoxes", System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }

            return Result;
        }

        /// <summary>
        /// Removes a device in an order set by the joins: its state boxes, then its environment
        /// addresses and address bindings, then its environment links, and last the DEVICES row.
        /// The environment address lookup joins ADDRESSES_DEVICES with ENVIRONMENT_DEVICES, so
        /// DeleteAddressesFromDevice runs it before removing the bindings, and the lookup inside
        /// DeleteDeviceFromEnvironment then finds no rows left. An unknown DeviceID changes nothing
        /// and returns true.
        /// </summary>
        public static bool DeleteDevice(int DeviceID)
        {
            bool Result = false;
            BIGDeviceDB _Device = null;

            try
            {
                if (Globals.BigQuery.GetDeviceByID(DeviceID, out _Device))
                {
                    WCSStateBoxManager.DeleteDeviceStateboxes(_Device.ID, -1);
                    DeleteAddressesFromDevice(_Device.ID);
                    DeleteDeviceFromEnvironment(_Device.ID);
                    // The callees' results are ignored, so the device row is deleted even if an
                    // earlier step returned false.
                    _Device.Delete(Globals.CurrentUserLogged.Username);
                }

                Result = true;
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc);
            }

            return Result;
        }

        /// <summary>
        /// Delete the addresses of a device from its environments.
        /// An address is kept in an environment while another device of the same environment still uses it.
        /// </summary>
        /// <param name="DeviceID">The device whose addresses are removed from its environments.</param>
        /// <param name="AddressID">If >= 0, only this address is removed.</param>
        /// <param name="EnvironmentID">If >= 0, only this environment is affected.</param>
        /// <param name="PropertyID">If >= 0, only the addresses bound to this property are removed.</param>
        /// <returns></returns>
        public static bool DeleteDeviceAddressesFromEnvironment(int DeviceID, int AddressID = -1, int EnvironmentID = -1, int PropertyID = -1)
        {
            bool Result = false;
            try
            {
                // Selects the ENVIRONMENT_ADDRESSES rows that exist through this device: rows in
                // an environment that holds the device, for an address bound to it. A negative
                // EnvironmentID, AddressID or PropertyID makes its "< 0 OR" test true, turning
                // that filter off. NOT EXISTS keeps rows whose address another device in the same
                // environment also binds: with devices 3 and 5 in environment 10 both bound to
                // address 7, deleting for device 3 keeps (10, 7), while address 8, bound only to
                // device 3, is removed.
                string AddressQuery = $@"
                    SELECT DISTINCT
	                    [ENVIRONMENT_ADDRESSES].*,
	                    [ADDRESSES].[INSTANCEGUID],
	                    [ADDRESSES].[ADDRESS]
                    FROM [ENVIRONMENT_DEVICES]
	                    JOIN [ADDRESSES_DEVICES] ON 
		                    [ADDRESSES_DEVICES].[ID_DEVICE] = [ENVIRONMENT_DEVICES].[ID_DEVICE]
	                    JOIN [ENVIRONMENT_ADDRESSES] ON 
		                    [ENVIRONMENT_ADDRESSES].[ID_ENVIRONMENT] = [ENVIRONMENT_DEVICES].[ID_ENVIRONMENT] AND 
		                    [ENVIRONMENT_ADDRESSES].[ID_ADDRESS] = [ADDRESSES_DEVICES].[ID_ADDRESS]
	                    JOIN [ADDRESSES] ON 
                            [ADDRESSES].[ID] = [ENVIRONMENT_ADDRESSES].[ID_ADDRESS]
                    WHERE
	                    ({EnvironmentID} < 0 OR [ENVIRONMENT_DEVICES].[ID_ENVIRONMENT] = {EnvironmentID}) AND
	                    ({AddressID} < 0 OR [ADDRESSES_DEVICES].[ID_ADDRESS] = {AddressID}) AND
	                    ({PropertyID} < 0 OR [ADDRESSES_DEVICES].[PROPERTY_IDENTIFICATION] = {PropertyID}) AND
	                    [ENVIRONMENT_DEVICES].[ID_DEVICE] = {DeviceID} AND 
	                    NOT EXISTS (
		                    SELECT *
		                    FROM [ENVIRONMENT_DEVICES] ed
			                    JOIN [ADDRESSES_DEVICES] ad ON ad.[ID_DEVICE] = ed.[ID_DEVICE]
		                    WHERE
			                    ed.[ID_ENVIRONMENT] = [ENVIRONMENT_DEVICES].[ID_ENVIRONMENT] AND
			                    ad.[ID_DEVICE] != [ENVIRONMENT_DEVICES].[ID_DEVICE] AND
			                    ad.[ID_ADDRESS] = [ADDRESSES_DEVICES].[ID_ADDRESS]
	                    )";

                List<BIGEnvironmentAddressDB> EnvironmentAddresses = null;
                // query the addresses to see which ones to delete, some of the device addresses might belong to the same environment or to another environment
                if (Globals.BigQuery.GetEnvironmentAddressByQuery(AddressQuery, out EnvironmentAddresses))
                {
                    // All ENVIRONMENT_ADDRESSES rows of a selected environment and address are
                    // included, whatever their PROPERTY_IDENTIFICATION text, because PropertyID
                    // filters only the numeric binding. Each row loses its state box in that
                    // environment before the row itself is deleted, tagged with this method's
                    // name.
                    foreach (BIGEnvironmentAddressDB _EnvironmentAddress in EnvironmentAddresses)
                    {
                        WCSStateBoxManager.DeleteAddressStateBoxFromEnvironment(_EnvironmentAddress.IDAddress, _EnvironmentAddress.IDEnvironment);
                        _EnvironmentAddress.Delete(nameof(DeleteDeviceAddressesFromEnvironment));
                    }
                }

                Result = true;
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc);
            }

            return Result;
        }

        /// <summary>
        /// Unlinks a device from one environment, or from all of them when EnvironmentID is
        /// negative. The environment addresses are removed first because their lookup needs the
        /// ENVIRONMENT_DEVICES rows that the DELETE below removes; with the two steps swapped the
        /// lookup would find nothing and the addresses and state boxes would remain.
        /// </summary>
        public static bool DeleteDeviceFromEnvironment(int DeviceID, int EnvironmentID = -1)
        {
            bool Result = false;

            try
            {
                DeleteDeviceAddressesFromEnvironment(DeviceID, -1, EnvironmentID);

                Globals.BigQuery.ExecuteNonQueryRequest($@"
                    DELETE 
                    FROM [ENVIRONMENT_DEVICES] 
                    WHERE 
                        ({EnvironmentID} < 0 OR [ENVIRONMENT_DEVICES].[ID_ENVIRONMENT] = {EnvironmentID}) AND
                        [ENVIRONMENT_DEVICES].[ID_DEVICE] = {DeviceID}", 30);

                Result = true;
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc);
            }

            return Result;
        }

        /// <summary>
        /// Unbinds addresses from a device, limited to one property and/or one address when those
        /// are not negative. Its parameter order is DeviceID, PropertyID, AddressID, while
        /// DeleteDeviceAddressesFromEnvironment takes AddressID, EnvironmentID, PropertyID, hence
        /// the reordered call. The environment rows are cleared while the ADDRESSES_DEVICES rows
        /// they are found through still exist.
        /// </summary>
        public static bool DeleteAddressesFromDevice(int DeviceID, int PropertyID = -1, int AddressID = -1)
        {
            bool Result = false;

            try
            {
                DeleteDeviceAddressesFromEnvironment(DeviceID, AddressID, -1, PropertyID);
                // Same "< 0 OR" filter pattern: with PropertyID 2 and AddressID -1, every binding
                // of the device under property 2 is deleted, whatever its address.
                Globals.BigQuery.ExecuteNonQueryRequest($@"
                    DELETE [ADDRESSES_DEVICES]
                    FROM [ADDRESSES_DEVICES]
                    WHERE
                        ({PropertyID} < 0 OR [ADDRESSES_DEVICES].[PROPERTY_IDENTIFICATION] = {PropertyID}) AND
                        ({AddressID} < 0 OR [ADDRESSES_DEVICES].[ID_ADDRESS] = {AddressID}) AND
                        [ADDRESSES_DEVICES].[ID_DEVICE] = {DeviceID}", 30);

                Result = true;
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc);
            }

            return Result;
        }

        /// <summary>
        /// Returns 0, 1 or 2 for the current device within a master function. The result is 0 when
        /// thermostat B is not active, and 2 when the device is neither a touch model nor
        /// IDMelvetoThermostatDevice02972. Otherwise up to three queries on MASTERFUNCTION_OBJECTS
        /// choose the value from the device's ThermostatA_NeutralZone and ThermostatB_NeutralZone
        /// flags and the other members, as traced below. A database error is logged and the value
        /// assigned so far is returned, 0 unless a branch was already taken.
        /// </summary>
        public static int GetMasterFunctionThermostatDoubleThermostat(BIGMasterFunctionDB MasterFunction, BIGDeviceDB CurrentDevice)
        {
            int Result = 0;
            if (Globals.BigQuery.IsThermostatB_Active(CurrentDevice.ID))
            {
                if (DeviceIsThermostatTemp2(CurrentDevice.IDMelvetoDevice))
                {
                    // The queries use a dedicated SqlConnection; the finally block closes it if an
                    // exception left it open.
                    SqlConnection SqlConnection = new SqlConnection();
                    try
                    {
                        SqlConnection.ConnectionString = Globals.BigQuery.ConnectionString;
                        SqlCommand SqlCommand = new SqlCommand();
                        SqlCommand.Connection = SqlConnection;
                        SqlCommand.CommandType = CommandType.Text;

                        SqlConnection.Open();
                        SqlCommand.CommandText = $@"
                            SELECT COUNT(MASTERFUNCTION_OBJECTS.ID) 
                            FROM MASTERFUNCTION_OBJECTS
                                INNER JOIN DEVICES ON DEVICES.ID = MASTERFUNCTION_OBJECTS.ID_DEVICE
                            WHERE 
                                ID_MASTERFUNCTION = {MasterFunction.ID} AND 
                                DEVICES.ID_MELVETO_DEVICE IN ({Globals.IDMelvetoDoubleThermostatDevice}, {Globals.IDMelvetoThermostatDevice}, {Globals.IDMelvetoThermostatDevice02972})";
                        // First case: the master function holds at least one
                        // IDMelvetoDoubleThermostatDevice, IDMelvetoThermostatDevice or
                        // IDMelvetoThermostatDevice02972 member, possibly this device. Then both
                        // flags false gives 2, A false with B true gives 0, A true with B false
                        // gives 1, and both true matches no branch and keeps 0.
                        if (Convert.ToInt32(SqlCommand.ExecuteScalar()) > 0)
                        {
                            if (!CurrentDevice.ThermostatA_NeutralZone && !CurrentDevice.ThermostatB_NeutralZone)
                            {
                                Result = 2;
                            }
                            else if (!CurrentDevice.ThermostatA_NeutralZone)
                            {
                                Result = 0;
                            }
                            else if (!CurrentDevice.ThermostatB_NeutralZone)
                            {
                                Result = 1;
                            }
                        }
                        else
                        {
                            // Second case: count the touch-model members other than this device,
                            // which ID_DEVICE <> CurrentDevice.ID leaves out.
                            SqlCommand.CommandText = $@"
                                SELECT COUNT(MASTERFUNCTION_OBJECTS.ID) 
                                FROM MASTERFUNCTION_OBJECTS
                                    INNER JOIN DEVICES ON DEVICES.ID = MASTERFUNCTION_OBJECTS.ID_DEVICE
                                WHERE 
                                    ID_DEVICE <> {CurrentDevice.ID} AND 
                                    ID_MASTERFUNCTION = {MasterFunction.ID} AND (
                                        DEVICES.ID_MELVETO_DEVICE = {Globals.IDMelvetoThermostatTouchDevice} OR 
                                        DEVICES.ID_MELVETO_DEVICE = {Globals.IDMelvetoThermostatTouchDevice21814}
                                    )";
                            // No other touch member: equal flags give 2, A true with B false gives
                            // 0, A false with B true gives 1. These tests check for true flags,
                            // while the first case checks for false ones.
                            if (Convert.ToInt32(SqlCommand.ExecuteScalar()) == 0)
                            {
                                if (CurrentDevice.ThermostatA_NeutralZone == CurrentDevice.ThermostatB_NeutralZone)
                                {
                                    Result = 2;
                                }
                                else if (CurrentDevice.ThermostatA_NeutralZone)
                                {
                                    Result = 0;
                                }
                                else if (CurrentDevice.ThermostatB_NeutralZone)
                                {
                                    Result = 1;
                                }
                            }
                            else
                            {
                                // Otherwise one member's flag is read: DOUBLE_THERMOSTAT 1 selects
                                // its ThermostatB_NeutralZone, any other value its
                                // ThermostatA_NeutralZone. This model list adds
                                // IDMelvetoThermostatDevice02972, which the count above left out,
                                // and does not exclude the current device; ExecuteScalar returns
                                // the first row's value.
                                SqlCommand.CommandText = $@"
                                    SELECT 
                                        CASE MASTERFUNCTION_OBJECTS.DOUBLE_THERMOSTAT WHEN 1 THEN DEVICES.ThermostatB_NeutralZone ELSE DEVICES.ThermostatA_NeutralZone END
                                    FROM MASTERFUNCTION_OBJECTS
                                        INNER JOIN DEVICES ON DEVICES.ID = MASTERFUNCTION_OBJECTS.ID_DEVICE
                                    WHERE 
                                        ID_MASTERFUNCTION = {MasterFunction.ID} AND (
                                            DEVICES.ID_MELVETO_DEVICE = {Globals.IDMelvetoThermostatTouchDevice} OR 
                                            DEVICES.ID_MELVETO_DEVICE = {Globals.IDMelvetoThermostatTouchDevice21814} OR 
                                            DEVICES.ID_MELVETO_DEVICE = {Globals.IDMelvetoThermostatDevice02972}
                                        )";
                                // ExecuteScalar returns null when no row matches, and
                                // Convert.ToBoolean of null is false.
                                bool CurrentValue = Convert.ToBoolean(SqlCommand.ExecuteScalar());

                                // Compares the read value with both flags: value true with A true
                                // and B false gives 0; both flags equal to it gives 2. When both
                                // flags are equal but differ from the value, no branch matches and
                                // the result stays 0.
                                if (CurrentValue == CurrentDevice.ThermostatA_NeutralZone && CurrentValue == CurrentDevice.ThermostatB_NeutralZone)
                                {
                                    Result = 2;
                                }
                                else if (CurrentValue == CurrentDevice.ThermostatA_NeutralZone)
                                {
                                    Result = 0;
                                }
                                else if (CurrentValue == CurrentDevice.ThermostatB_NeutralZone)
                                {
                                    Result = 1;
                                }
                            }
                        }

                        SqlConnection.Close();
                    }
                    catch (Exception exc)
                    {
                        Globals.BigLogger.LogException(exc);
                    }
                    finally
                    {
                        if (SqlConnection != null && SqlConnection.State != ConnectionState.Closed)
                        {
                            SqlConnection.Close();
                        }
                    }
                }
                else
                {
                    // Devices outside DeviceIsThermostatTemp2 with thermostat B active get 2
                    // without any query.
                    Result = 2;
                }
            }
            else
            {
                Result = 0;
            }

            return Result;
        }

        /// <summary>
        /// Maps a numeric property ID to the property name stored with environment addresses,
        /// chosen by widget kind: thermostat IDs to ThermostatPID_* names, dimmer IDs to
        /// DimmerPID_OutputA_* names, blind shutter IDs to BlindShutterPID_OutputA_* names. A
        /// property without a case, or another widget kind, gives null. For example Dimmer2Fold
        /// with GenericDimmer2FoldProperties.Output1_ChangeValue gives
        /// "DimmerPID_OutputA_AbsoluteSetValue"; the Output1 properties map to OutputA names.
        /// </summary>
        public static string GetByMePropertyByIDAndWidgetKind(int PropertyID, MelvetoWCS_WidgetKind WidgetKind)
        {
            string Result = null;

            try
            {
                if (WidgetKind == MelvetoWCS_WidgetKind.Thermostat)
                {
                    switch (PropertyID)
                    {
                        case (int)GenericThermostatProperties.ActualTemperature:
                            Result = "ThermostatPID_ActualTemperature";
                            break;

                        case (int)GenericThermostatProperties.ActualSetpointSet:
                            Result = "ThermostatPID_ActualSetpointSet";
                            break;

                        case (int)GenericThermostatProperties.ActualSetpoint:
                            Result = "ThermostatPID_ActualSetpoint";
                            break;

                        case (int)GenericThermostatProperties.ThermostatMode:
                            Result = "ThermostatPID_ThermostatMode";
                            break;

                        case (int)GenericThermostatProperties.ThermostatModeState:
                            Result = "ThermostatPID_ThermostatModeState";
                            break;

                        case (int)GenericThermostatProperties.FanInputForceSpeedAuto:
                            Result = "ThermostatPID_FanInputForceSpeedAuto";
                            break;

                        case (int)GenericThermostatProperties.FancoilAutomaticManual:
                            Result = "ThermostatPID_FancoilAutomaticManual";
                            break;

                        case (int)GenericThermostatProperties.FanInputForceMaxProportionalSpeed:
                            Result = "ThermostatPID_FanInputForceMaxProportionalSpeed";
                            break;

                        case (int)GenericThermostatProperties.FanOutputProportionalSpeed:
                            Result = "ThermostatPID_FanOutputProportionalSpeed";
                            break;

                        case (int)GenericThermostatProperties.SummerWinter:
                            Result = "ThermostatPID_SummerWinter";
                            break;

                        case (int)GenericThermostatProperties.SummerWinterState:
                            Result = "ThermostatPID_SummerWinterState";
                            break;

                        case (int)GenericThermostatProperties.MidSeason:
                            Result = "ThermostatPID_MidSeason";
                            break;

                        case (int)GenericThermostatProperties.MidSeason_State:
                            Result = "ThermostatPID_MidSeason_State";
                            break;
                    }
                }
                else if (WidgetKind == MelvetoWCS_WidgetKind.Dimmer2Fold)
                {
                    // Only the four Output1 properties have names; any other dimmer property ID
                    // returns null.
                    switch (PropertyID)
                    {
                        case (int)GenericDimmer2FoldProperties.Output1_OnOff:
                            Result = "DimmerPID_OutputA_SwitchOnOff";
                            break;

                        case (int)GenericDimmer2FoldProperties.Output1_OnOffReading:
                            Result = "DimmerPID_OutputA_OutInfoOnOff";
                            break;

                        case (int)GenericDimmer2FoldProperties.Output1_ChangeValue:
                            Result = "DimmerPID_OutputA_AbsoluteSetValue";
                            break;

                        case (int)GenericDimmer2FoldProperties.Output1_ChangeValueReading:
                            Result = "DimmerPID_OutputA_OutInfoAbsoluteValue";
                            break;
                    }
                }
                else if (WidgetKind == MelvetoWCS_WidgetKind.BlindShutterActuator)
                {
                    // Six blind shutter properties have names; the two status properties map to
                    // StatusHeight and StatusSlat, any other ID returns null.
                    switch (PropertyID)
                    {
                        case (int)GenericBSAProperties.Stop:
                            Result = "BlindShutterPID_OutputA_SlatAdjust_Stop";
                            break;

                        case (int)GenericBSAProperties.Position:
                            Result = "BlindShutterPID_OutputA_MoveUpDown";
                            break;

                        case (int)GenericBSAProperties.PositionValue:
                            Result = "BlindShutterPID_OutputA_MoveToPositionHeight";
                            break;

                        case (int)GenericBSAProperties.Status:
                            Result = "BlindShutterPID_OutputA_StatusHeight";
                            break;

                        case (int)GenericBSAProperties.Slat:
                            Result = "BlindShutterPID_OutputA_MoveSlats";
                            break;

                        case (int)GenericBSAProperties.Slat_Status:
                            Result = "BlindShutterPID_OutputA_StatusSlat";
                            break;
                    }
                }
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc);
            }

            return Result;
        }

        /// <summary>
        /// Looks up the database IDs of the known device models and stores them in Globals, keyed
        /// by text, family, manufacturer system and model code, with an extra argument telling
        /// variants of one model apart. CreateDevice, AddAddressToDevice,
        /// GetMasterFunctionThermostatDoubleThermostat and all DeviceIs* predicates compare against
        /// these fields, so this must run before them. If a lookup throws, the fields set before it
        /// keep their new values, the rest keep their old ones, and false is returned.
        /// </summary>
        public static bool LoadKnowDevicesID()
        {
            bool Result = false;
            try
            {
                Globals.IDUnknownDevice = Globals.BigQuery.IDUnknownDevice;

                Globals.IDMelvetoReaderDevice = Globals.BigQuery.IDKnowDevice("MELVETO", DeviceFamily.CardReader, ManufacturerSystem.Melveto, 14457);
                Globals.IDMelvetoReaderTouchDevice = Globals.BigQuery.IDKnowDevice("MELVETO", DeviceFamily.CardReader, ManufacturerSystem.Melveto, 21457);
                Globals.IDMelvetoHolderDevice = Globals.BigQuery.IDKnowDevice("MELVETO", DeviceFamily.CardHolder, ManufacturerSystem.Melveto, 14453);
                Globals.IDMelvetoHolderStandAloneDevice = Globals.BigQuery.IDKnowDevice("MELVETO", DeviceFamily.CardHolder, ManufacturerSystem.Melveto, 20468);

                Globals.IDMelvetoThermostatDevice = Globals.BigQuery.IDKnowDevice("MELVETO", DeviceFamily.Thermostat, ManufacturerSystem.Melveto, 14451);
                Globals.IDMelvetoDoubleThermostatDevice = Globals.BigQuery.IDKnowDevice("MELVETO", DeviceFamily.Thermostat, ManufacturerSystem.Melveto, 14430);
                Globals.IDMelvetoThermostatTouchDevice = Globals.BigQuery.IDKnowDevice("MELVETO", DeviceFamily.Thermostat, ManufacturerSystem.Melveto, 2952);
                Globals.IDMelvetoThermostatTouchDevice21814 = Globals.BigQuery.IDKnowDevice("MELVETO", DeviceFamily.Thermostat, ManufacturerSystem.Melveto, 21814);
                Globals.IDMelvetoThermostatDevice02972 = Globals.BigQuery.IDKnowDevice("MELVETO", DeviceFamily.Thermostat, ManufacturerSystem.Melveto, 2972);
                // The three IDMelvetoByMe* entries share the same model code and are told apart by
                // family together with ManufacturerSystem.Melveto_ByMe.
                Globals.IDMelvetoByMeThermostat = Globals.BigQuery.IDKnowDevice("MELVETO", DeviceFamily.Thermostat, ManufacturerSystem.Melveto_ByMe, 999999);

                Globals.IDMelvetoDALIGatewayDevice = Globals.BigQuery.IDKnowDevice("MELVETO", DeviceFamily.Dimmer, ManufacturerSystem.Melveto, 40984);
                Globals.IDMelvetoDimmer2Fold = Globals.BigQuery.IDKnowDevice("MELVETO", DeviceFamily.Dimmer, ManufacturerSystem.Melveto, 1538);
                Globals.IDMelvetoByMeDimmer = Globals.BigQuery.IDKnowDevice("MELVETO", DeviceFamily.Dimmer, ManufacturerSystem.Melveto_ByMe, 999999);

                Globals.IDMelvetoBlindShutterActuatorDevice = Globals.BigQuery.IDKnowDevice("MELVETO", DeviceFamily.BlindShutterActuator, ManufacturerSystem.Melveto, 41081);
                Globals.IDMelvetoBlindShutterActuator2Device = Globals.BigQuery.IDKnowDevice("MELVETO", DeviceFamily.BlindShutterActuator, ManufacturerSystem.Melveto, 1524);
                // Models 1582 and 1587 are each looked up three times and differ only in the last
                // argument; the last 1587 variant passes short.MaxValue there.
                Globals.IDMelvetoBlindShutterActuator4ButtonsDevice = Globals.BigQuery.IDKnowDevice("MELVETO", DeviceFamily.BlindShutterActuator, ManufacturerSystem.Melveto, 1582, 16);
                Globals.IDMelvetoBlindShutterActuator4ButtonsDeviceV2 = Globals.BigQuery.IDKnowDevice("MELVETO", DeviceFamily.BlindShutterActuator, ManufacturerSystem.Melveto, 1582, 32);
                Globals.IDMelvetoBlindShutterActuator4ButtonsDeviceV3 = Globals.BigQuery.IDKnowDevice("MELVETO", DeviceFamily.BlindShutterActuator, ManufacturerSystem.Melveto, 1582, 48);
                Globals.IDMelvetoBlindShutterActuator6ButtonsDevice = Globals.BigQuery.IDKnowDevice("MELVETO", DeviceFamily.BlindShutterActuator, ManufacturerSystem.Melveto, 1587, 16);
                Globals.IDMelvetoBlindShutterActuator6ButtonsDeviceV2 = Globals.BigQuery.IDKnowDevice("MELVETO", DeviceFamily.BlindShutterActuator, ManufacturerSystem.Melveto, 1587, 32);
                Globals.IDMelvetoBlindShutterActuator6ButtonsDeviceV3 = Globals.BigQuery.IDKnowDevice("MELVETO", DeviceFamily.BlindShutterActuator, ManufacturerSystem.Melveto, 1587, short.MaxValue);
                Globals.IDMelvetoByMeBlindShutterActuator = Globals.BigQuery.IDKnowDevice("MELVETO", DeviceFamily.BlindShutterActuator, ManufacturerSystem.Melveto_ByMe, 999999);

                Globals.IDMelvetoTactilkeypad6Buttons = Globals.BigQuery.IDKnowDevice("MELVETO", DeviceFamily.Keypad, ManufacturerSystem.Melveto, 21860);
                Globals.IDMelvetoTactilkeypad4Buttons = Globals.BigQuery.IDKnowDevice("MELVETO", DeviceFamily.Keypad, ManufacturerSystem.Melveto, 21840);

                // The three lock entries all pass model code 0 and are told apart by their text,
                // family and manufacturer system.
                Globals.IDCISALock = Globals.BigQuery.IDKnowDevice("CISA", DeviceFamily.Lock, ManufacturerSystem.CISA, 0);
                Globals.IDAssaAbloyLock = Globals.BigQuery.IDKnowDevice("ASSA ABLOY", DeviceFamily.Lock, ManufacturerSystem.AssaAbloy, 0);
                Globals.IDSaltoLock = Globals.BigQuery.IDKnowDevice("SALTO", DeviceFamily.Lock, ManufacturerSystem.Salto, 0);

                Result = true;
            }
            catch (Exception exc)
            {
                Globals.BigLogger?.LogException(exc);
            }
            return Result;
        }

        /// <summary>
        /// True only for IDMelvetoThermostatDevice, or for IDMelvetoByMeThermostat when IncludeByMe
        /// is set; the double and touch models do not count.
        /// </summary>
        public static bool DeviceIsBaseThermostat(int IDMelvetoDevice, bool IncludeByMe = false)
        {
            return ((IDMelvetoDevice == Globals.IDMelvetoThermostatDevice) || (IDMelvetoDevice == Globals.IDMelvetoByMeThermostat && IncludeByMe));
        }

        /// <summary>
        /// Both touch models; DeviceIsABThermostat and DeviceIsThermostatTemp2 build on this check.
        /// </summary>
        public static bool DeviceIsTouchThermostat(int IDMelvetoDevice)
        {
            return ((IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice) || (IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice21814));
        }

        /// <summary>
        /// Covers IDMelvetoDoubleThermostatDevice, IDMelvetoThermostatDevice02972 and both touch
        /// models, plus IDMelvetoByMeThermostat only when IncludeByMe is true;
        /// IDMelvetoThermostatDevice does not count.
        /// </summary>
        public static bool DeviceIsABThermostat(int IDMelvetoDevice, bool IncludeByMe = false)
        {
            return ((IDMelvetoDevice == Globals.IDMelvetoDoubleThermostatDevice) ||
                (IDMelvetoDevice == Globals.IDMelvetoThermostatDevice02972) ||
                DeviceIsTouchThermostat(IDMelvetoDevice) ||
                (IDMelvetoDevice == Globals.IDMelvetoByMeThermostat && IncludeByMe));
        }

        /// <summary>
        /// Same set as DeviceIsThermostat without the two touch models.
        /// </summary>
        public static bool DeviceIsStandardThermostat(int IDMelvetoDevice, bool IncludeByMe = false)
        {
            return ((IDMelvetoDevice == Globals.IDMelvetoThermostatDevice) ||
                (IDMelvetoDevice == Globals.IDMelvetoDoubleThermostatDevice) ||
                (IDMelvetoDevice == Globals.IDMelvetoThermostatDevice02972) ||
                (IDMelvetoDevice == Globals.IDMelvetoByMeThermostat && IncludeByMe));
        }

        /// <summary>
        /// Only IDMelvetoThermostatTouchDevice21814 and IDMelvetoThermostatDevice02972; the other
        /// touch model does not count.
        /// </summary>
        public static bool DeviceHasMidSeason(int IDMelvetoDevice)
        {
            return ((IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice21814) ||
                (IDMelvetoDevice == Globals.IDMelvetoThermostatDevice02972));
        }

        /// <summary>
        /// This set decides whether GetMasterFunctionThermostatDoubleThermostat queries the master
        /// function or returns 2 at once.
        /// </summary>
        public static bool DeviceIsThermostatTemp2(int IDMelvetoDevice)
        {
            return (DeviceIsTouchThermostat(IDMelvetoDevice) || (IDMelvetoDevice == Globals.IDMelvetoThermostatDevice02972));
        }

        /// <summary>
        /// All five thermostat models, with IDMelvetoByMeThermostat added only when IncludeByMe is
        /// true.
        /// </summary>
        public static bool DeviceIsThermostat(int IDMelvetoDevice, bool IncludeByMe = false)
        {
            return ((IDMelvetoDevice == Globals.IDMelvetoThermostatDevice) ||
                (IDMelvetoDevice == Globals.IDMelvetoDoubleThermostatDevice) ||
                (IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice) ||
                (IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice21814) ||
                (IDMelvetoDevice == Globals.IDMelvetoThermostatDevice02972) ||
                (IDMelvetoDevice == Globals.IDMelvetoByMeThermostat && IncludeByMe));
        }


        public static bool DeviceIsDALI(int IDMelvetoDevice)
        {
            return (IDMelvetoDevice == Globals.IDMelvetoDALIGatewayDevice);
        }

        /// <summary>
        /// IncludeByMe defaults to false, so callers must pass true for IDMelvetoByMeDimmer to
        /// count.
        /// </summary>
        public static bool DeviceIsDimmer2Fold(int IDMelvetoDevice, bool IncludeByMe = false)
        {
            return ((IDMelvetoDevice == Globals.IDMelvetoDimmer2Fold) ||
                (IDMelvetoDevice == Globals.IDMelvetoByMeDimmer && IncludeByMe));
        }

        /// <summary>
        /// DeviceIsDALI takes no IncludeByMe, so the flag only affects the IDMelvetoByMeDimmer
        /// check.
        /// </summary>
        public static bool DeviceIsDimmer(int IDMelvetoDevice, bool IncludeByMe = false)
        {
            return (DeviceIsDALI(IDMelvetoDevice) || DeviceIsDimmer2Fold(IDMelvetoDevice, IncludeByMe));
        }

        /// <summary>
        /// Covers the two single-model IDs and the six 4- and 6-button variants, with
        /// IDMelvetoByMeBlindShutterActuator added only when IncludeByMe is true.
        /// </summary>
        public static bool DeviceIsBSA(int IDMelvetoDevice, bool IncludeByMe = false)
        {
            return ((IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuatorDevice) ||
                (IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator2Device) ||
                DeviceIsBSA4or6Buttons(IDMelvetoDevice) ||
                (IDMelvetoDevice == Globals.IDMelvetoByMeBlindShutterActuator && IncludeByMe));
        }

        public static bool DeviceIsBSA4or6Buttons(int IDMelvetoDevice)
        {
            return DeviceIsBSA4Buttons(IDMelvetoDevice) || DeviceIsBSA6Buttons(IDMelvetoDevice);
        }

        public static bool DeviceIsBSA4Buttons(int IDMelvetoDevice)
        {
            return ((IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDevice) ||
                (IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDeviceV2) ||
                (IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDeviceV3));
        }

        public static bool DeviceIsBSA6Buttons(int IDMelvetoDevice)
        {
            return ((IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDevice) ||
                (IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDeviceV2) ||
                (IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDeviceV3));
        }

        /// <summary>
        /// The same three models that AddAddressToDevice gives a device kind and maps to a widget
        /// kind for GetByMePropertyByIDAndWidgetKind.
        /// </summary>
        public static bool DeviceIsByMe(int IDMelvetoDevice)
        {
            return ((IDMelvetoDevice == Globals.IDMelvetoByMeThermostat) ||
                (IDMelvetoDevice == Globals.IDMelvetoByMeDimmer) ||
                (IDMelvetoDevice == Globals.IDMelvetoByMeBlindShutterActuator));
        }

        /// <summary>
        /// The same four models that CreateDevice handles in its branches.
        /// </summary>
        public static bool DeviceIsTPAccessControl(int IDMelvetoDevice)
        {
            return ((IDMelvetoDevice == Globals.IDMelvetoHolderStandAloneDevice) ||
                (IDMelvetoDevice == Globals.IDCISALock) ||
                (IDMelvetoDevice == Globals.IDAssaAbloyLock) ||
                (IDMelvetoDevice == Globals.IDSaltoLock));
        }

        /// <summary>
        /// The three holder and reader models match in every call; the four DeviceIsTPAccessControl
        /// models match only when IncludeThirdParty is true.
        /// </summary>
        public static bool DeviceIsAccessControl(int IDMelvetoDevice, bool IncludeThirdParty = false)
        {
            return ((IDMelvetoDevice == Globals.IDMelvetoHolderDevice) ||
                (IDMelvetoDevice == Globals.IDMelvetoReaderDevice) ||
                (IDMelvetoDevice == Globals.IDMelvetoReaderTouchDevice) ||
                (IncludeThirdParty && DeviceIsTPAccessControl(IDMelvetoDevice)));
        }
    }
}
