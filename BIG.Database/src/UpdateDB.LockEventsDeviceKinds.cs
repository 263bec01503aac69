/*
 * Seeds default lock data during a database update: the Salto event catalog, and links between
 * known lock devices and their gateway's device kinds. Each event row is saved as active only when
 * its code is a value of that gateway's DefaultEvents enum. The two linking methods ask _bigQuery
 * to create the basic device kinds and look up the gateway's device kind IDs by their Name1033
 * text. Each matching lock that has no stored properties then gets numbered property links through
 * AddMelvetoDeviceDeviceKind. The per-row helpers log and swallow their own exceptions, so the
 * bool results reflect only exceptions thrown in the outer methods.
 */
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static.Enum;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Reflection;

namespace BIG.Database
{
    public partial class UpdateDB
    {
        #region private methods

        /// <summary>
        /// insert assa abloy event
        /// </summary>
        /// <param name="EventCode">value of the event</param>
        /// <param name="EventName">description of the event</param>
        private void InsertAssaAbloyEvent(ref SqlConnection Connection, int EventCode, string EventName, int IDDeviceKind)
        {
            // Anything thrown while building or saving the row is logged here and the method
            // returns normally, so a caller inserting events one after another keeps going after a
            // bad code.
            try
            {
                bool active = false;
                // The flag depends only on whether EventCode is a declared value of the Assa Abloy
                // DefaultEvents enum. Enum.IsDefined throws ArgumentException when an int does not
                // match the enum's underlying type. That exception would land in the catch, and
                // the row would not be saved.
                if (Enum.IsDefined(typeof(BIG.Static.Gateways.AssaAbloy.DefaultEvents), EventCode))
                {
                    active = true;
                }

                // ActiveByDefault and Active get the same value, so a new row's current state
                // matches its default. CreateAlarm starts false whatever the code is.
                AssaAbloyEventDB aaED = new AssaAbloyEventDB(_logger, _bigQuery)
                {
                    EventCode = EventCode,
                    EventName = EventName,
                    ActiveByDefault = active,
                    Active = active,
                    CreateAlarm = false,
                    IDDeviceKind = IDDeviceKind
                };

                // The connection is handed through by ref. The fixed text label is the same for
                // every Assa Abloy event row saved here.
                aaED.SaveChanges(ref Connection, "InsertDefaultAssaAbloyEvents");
            }
            catch (Exception e)
            {
                // Because the logger is null-conditional, a null _logger means the exception is
                // dropped without any trace.
                _logger?.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// insert all default salto events
        /// </summary>
        private bool InsertDefaultSaltoEvents(ref SqlConnection Connection)
        {
            // done records whether an exception reached this method's catch. inserted records
            // whether the seeding branch ran to its end. Together they select one of the three log
            // messages at the end of the method.
            bool done = true;
            bool inserted = false;

            try
            {
                _logger?.LogInfo("Inserting default entries in SALTO_EVENT table", GetType().Name, MethodBase.GetCurrentMethod().Name);
                // Rows are seeded only when Load returns false. When it returns true, the table is
                // left as it is and the method logs that the entries were already there, while
                // still returning true.
                if (!SaltoEventDB.Load(_logger, _bigQuery, out List<SaltoEventDB> salto_events))
                {
                    // If the lookup below fails, -1 stays in place and every row in the batch is
                    // still inserted with IDDeviceKind -1.
                    int idDeviceKind = -1;

                    // All Salto event rows share one device kind: the default kind for DPT
                    // "Boolean" on the Salto gateway, fetched once before the batch.
                    if (_bigQuery.GetDeviceKindDefaultByDPTAndGatewayKind(ref Connection, "Boolean", GatewayKind.Salto, out BIGDeviceKindDB deviceKind)) 
                    {
                        idDeviceKind = deviceKind.ID;
                    }

                    // Each call saves one row independently, and a failed row is logged and
                    // skipped without stopping the list. Active flags come from Salto
                    // DefaultEvents, not from this list. For example, code 52 "Locked" is saved
                    // active only if DefaultEvents declares a member whose value is 52; otherwise
                    // both Active and ActiveByDefault are false.
                    InsertSaltoEvent(ref Connection, 1001, "Communication with the device lost", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 47, "Communication with the reader lost", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 79, "Communication with the server lost", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 1000, "Communication with the device reestablished", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 48, "Communication with the reader reestablished", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 80, "Communication with the server established", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 33, "Door closed (key)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 34, "Door closed (key and keypad)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 35, "Door closed (keypad)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 36, "Door closed (switch)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 63, "End of door left opened", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 62, "Door left opened (DLO)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 16, "Door opened (inside handle)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 17, "Door opened (key)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 18, "Door opened (key and keypad)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 26, "Door opened (keypad)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 22, "Door opened (mechanical key)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 19, "Door opened (multiple guest key)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 28, "Door opened (online)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 25, "Door opened (PPD)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 27, "Door opened (spare key)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 21, "Door opened (switch)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 20, "Door opened (unique opening)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 115, "Low battery level", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 8, "New renovation code for key (online)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 29, "Door most probably opened (key and PIN)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 31, "Start of office mode (keypad)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 32, "End of office mode (keypad)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 37, "Key inserted (energy saving device)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 38, "Key removed (energy saving device)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 39, "Room prepared (energy saving device)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 40, "Start of privacy", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 41, "End of privacy", idDeviceKind);
                    // The escaped quotes keep literal quote marks inside the stored EventName, so
                    // the text saved is "Duress" alarm with the quotes included.
                    InsertSaltoEvent(ref Connection, 42, "\"Duress\" alarm", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 49, "Start of office mode", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 50, "End of office mode", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 51, "Hotel guest cancelled", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 52, "Locked", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 53, "Unlocked", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 54, "Door programmed with spare key", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 55, "New hotel guest key", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 56, "Start of emergency opening (online)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 57, "End of emergency opening (online)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 58, "Start of emergency closing (online)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 59, "End of emergency closing (online)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 60, "Alarm: intrusion", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 61, "Alarm: tamper", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 64, "End of intrusion alarm", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 65, "Start of office mode (online)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 66, "End of office mode (online)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 67, "End of tamper alarm", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 68, "Automatic change", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 69, "Key updated in \"out of site\" mode (online)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 70, "Expiration extended (offline)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 72, "Access point updated", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 76, "Key updated (online)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 78, "Key deleted (online)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 81, "Opening not allowed: key no activated", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 82, "Opening not allowed: key expired", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 83, "Opening not allowed: key out of date", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 84, "Opening not allowed: invalid key", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 85, "Opening not allowed: out of time", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 87, "Opening not allowed: key does not override privacy", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 88, "Opening not allowed: old guest key", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 89, "Opening not allowed: invalid key due to cancel key or check-out", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 90, "Opening not allowed: antipassback", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 91, "Opening not allowed: second double key not presented", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 92, "Opening not allowed: no authorization", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 93, "Opening not allowed: invalid PIN", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 95, "Opening not allowed: door in emergency state", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 96, "Opening not allowed: key cancelled", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 97, "Opening not allowed: unique opening key already used", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 98, "Opening not allowed: incompatible renovation number", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 99, "Warning: key has not been completely updated", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 100, "Opening not allowed: run out of battery", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 101, "Opening not allowed: it is not possible to audit opening", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 102, "Opening not allowed: locker occupancy timeout", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 103, "Opening not allowed: refused by host", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 104, "Key deleted", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 107, "Opening not allowed: key with data manipulated", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 111, "Closing not allowed: door in emergency state", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 112, "New renovation code for door", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 113, "PPD connection", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 114, "DST (daylight saving time)", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 119, "Open/close operation not completed", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 120, "Lock restarted", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 121, "Bolt out", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 122, "Bolt inside", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 123, "Locker taken", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 125, "Locker released", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 2000, "Guest new key", idDeviceKind);
                    InsertSaltoEvent(ref Connection, 2001, "Guest copy key", idDeviceKind);

                    // This is reached after every call returns, even if some rows failed, because
                    // InsertSaltoEvent does not rethrow. So inserted means the batch ran, not that
                    // each row was stored.
                    inserted = true;
                }
            }
            catch (Exception e)
            {
                _logger?.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
                // Only exceptions from the initial log call, Load or the device kind lookup get
                // here. An exception here leaves inserted false, because the assignment to
                // inserted is the last statement of the try.
                done = false;
            }

            // There are three outcomes. If the batch ran with no exception, the success message is
            // logged. If there was no exception but Load returned true, the "already in DB"
            // message is logged. If an exception was caught, the error message is logged.
            if (inserted && done)
            {
                _logger?.LogInfo("Default entries inserted correctly", GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            else if (done)
            {
                _logger?.LogInfo("Default entries were already in DB", GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            else
            {
                _logger?.LogError("Something went wrong during insertion", GetType().Name, MethodBase.GetCurrentMethod().Name);
            }


            // The method returns true both after seeding and when nothing was inserted, so callers
            // see success in either case; it returns false only after a caught exception.
            return done;
        }

        /// <summary>
        /// insert salto event
        /// </summary>
        /// <param name="EventCode">value of the event</param>
        /// <param name="EventName">description of the event</param>
        private void InsertSaltoEvent(ref SqlConnection Connection, int EventCode, string EventName, int IDDeviceKind)
        {
            // This follows the same pattern as InsertAssaAbloyEvent, and any exception is logged
            // here so the caller's long list of inserts continues.
            try
            {
                bool active = false;
                // Activation is decided by membership in the Salto DefaultEvents enum. The same
                // Enum.IsDefined underlying-type rule applies: on a mismatch it throws, the
                // exception is caught, and the row is not saved.
                if (Enum.IsDefined(typeof(BIG.Static.Gateways.Salto.DefaultEvents), EventCode))
                {
                    active = true;
                }

                // Active mirrors ActiveByDefault, and CreateAlarm starts false for every seeded
                // Salto event.
                SaltoEventDB sED = new SaltoEventDB(_logger, _bigQuery)
                {
                    EventCode = EventCode,
                    EventName = EventName,
                    ActiveByDefault = active,
                    Active = active,
                    CreateAlarm = false,
                    IDDeviceKind = IDDeviceKind
                };

                // The connection passes through by ref, with the same fixed label for every row in
                // the batch.
                sED.SaveChanges(ref Connection, "InsertDefaultSaltoEvents");
            }
            catch (Exception e)
            {
                // The exception is swallowed, so InsertDefaultSaltoEvents cannot detect a failed
                // row and still reports the batch as inserted.
                _logger?.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// generate default Melveto Device Device Kind for Assa AbloyLock
        /// </summary>
        private bool GenerateAssaAbloyMelvetoDeviceDeviceKind(ref SqlConnection Connection)
        {
            // done starts false and is set true only at the end of the try, so the result is false
            // exactly when something throws inside this method.
            bool done = false;

            try
            {
                // Only the third out value drives what follows. The "UpdateDB" text is passed
                // through unchanged.
                _bigQuery.CreateBasicDeviceKinds(GatewayKind.AssaAbloy, out _, out _, out int OpenDuringLongTime_DeviceDeviceKind, "UpdateDB");

                _logger?.LogInfo("Generating default Melveto Device Device Kind", GetType().Name, MethodBase.GetCurrentMethod().Name);

                // A value of -1 skips all linking, yet done is still set true below.
                if (OpenDuringLongTime_DeviceDeviceKind != -1)
                {
                    // The where clause compares against the numeric value of
                    // GatewayKind.AssaAbloy, selecting that gateway's device kinds. A false return
                    // only logs an error in the else branch.
                    if (_bigQuery.GetDeviceKindByWhereClause(ref Connection, "[DEVICE_KINDS].[GATEWAY_KIND]=" + (int)GatewayKind.AssaAbloy, out List<BIGDeviceKindDB> aListDKDB)) 
                    {
                        // The known-device list is filtered again by description below, so it may
                        // contain other devices of this gateway.
                        List<BIGKnownDeviceDB> knownMelvetoDevices = _bigQuery.GetKnownDevicesByGatewayKind(GatewayKind.AssaAbloy);

                        // Each ID stays -1 unless a device kind with that exact Name1033 is found,
                        // and -1 disables the matching links below.
                        int Door = -1, OpenTooLong = -1, LowBattery = -1, LockCommLost = -1, BatteryLevel = -1;

                        // FindIndex returns the first match or -1. The string comparison is exact
                        // and case-sensitive, so a kind named "door" would leave Door at -1.
                        int index = aListDKDB.FindIndex(dk => dk.Name1033 == "Door");
                        if (index > -1)
                        {
                            Door = aListDKDB[index].ID;
                        }
                        index = aListDKDB.FindIndex(dk => dk.Name1033 == "Door open too long");
                        if (index > -1)
                        {
                            OpenTooLong = aListDKDB[index].ID;
                        }
                        index = aListDKDB.FindIndex(dk => dk.Name1033 == "Battery low");
                        if (index > -1)
                        {
                            LowBattery = aListDKDB[index].ID;
                        }
                        index = aListDKDB.FindIndex(dk => dk.Name1033 == "Lock communication lost");
                        if (index > -1)
                        {
                            LockCommLost = aListDKDB[index].ID;
                        }
                        index = aListDKDB.FindIndex(dk => dk.Name1033 == "Battery level");
                        if (index > -1)
                        {
                            BatteryLevel = aListDKDB[index].ID;
                        }
                        

                        // Only devices whose DeviceDescription is exactly "Assa Abloy Lock" get
                        // links. Other devices are passed over without a log entry.
                        foreach (BIGKnownDeviceDB vd in knownMelvetoDevices)
                        {
                            if (vd.DeviceDescription == "Assa Abloy Lock")
                            {
                                // Links are written only when this call returns false. A true
                                // result is taken to mean the device already has its links, and
                                // that is logged instead.
                                if (!_bigQuery.GetPropertyByIDKnownDevice(ref Connection, vd.ID, out List<BIGKnownDeviceProperty> vdP, true)) 
                                {
                                    // The Door kind is linked three times with
                                    // PropertyIdentification 1, 2 and 3. One device kind therefore
                                    // backs three properties of the same lock, told apart by
                                    // number and Description.
                                    if (Door > -1)
                                    {
                                        AddMelvetoDeviceDeviceKind(Door, vd.ID, 1, "Door is open");
                                        AddMelvetoDeviceDeviceKind(Door, vd.ID, 2, "Door opened by guest");
                                        AddMelvetoDeviceDeviceKind(Door, vd.ID, 3, "Door opened by staff");
                                    }
                                    // Property numbers are fixed per meaning: 4 is open too long,
                                    // 5 is low battery, 6 is communication lost and 7 is battery
                                    // level. The Salto method uses the same numbers 1 to 6.
                                    if (OpenTooLong > -1)
                                    {
                                        AddMelvetoDeviceDeviceKind(OpenTooLong, vd.ID, 4, "Door was open for too long");
                                    }
                                    if (LowBattery > -1)
                                    {
                                        AddMelvetoDeviceDeviceKind(LowBattery, vd.ID, 5, "Battery is low");
                                    }
                                    if (LockCommLost > -1)
                                    {
                                        AddMelvetoDeviceDeviceKind(LockCommLost, vd.ID, 6, "Communication with Lock Lost");
                                    }
                                    // For example, if no kind has Name1033 "Battery level",
                                    // BatteryLevel stays -1, this block is skipped, and the lock
                                    // ends up with properties 1 to 6 only.
                                    if (BatteryLevel > -1)
                                    {
                                        AddMelvetoDeviceDeviceKind(BatteryLevel, vd.ID, 7, "Battery Level");
                                    }
                                }
                                else
                                {
                                    _logger?.LogInfo($"Melveto Device Device Kind already existing for {vd.DeviceDescription}({vd.ID})", GetType().Name, MethodBase.GetCurrentMethod().Name);
                                }
                            }
                        }
                    }
                    else
                    {
                        _logger?.LogError($"Error loading default Device Kind for gateway {GatewayKind.AssaAbloy}", GetType().Name, MethodBase.GetCurrentMethod().Name);
                    }

                }

                // This is reached when linking was skipped, when the device kinds failed to load,
                // or when single links failed, since AddMelvetoDeviceDeviceKind swallows its own
                // errors. Only an exception thrown directly in this method makes the result false.
                done = true;
            }
            catch (Exception e)
            {
                // Unlike the other catches in this file, the exception is logged without the class
                // and method names.
                _logger?.LogException(e);
            }

            return done;
        }

        /// <summary>
        /// generate default Melveto Device Device Kind for Salto Lock
        /// </summary>
        private bool GenerateSaltoMelvetoDeviceDeviceKind(ref SqlConnection Connection)
        {
            // As in the Assa Abloy version, this is false only when an exception is thrown
            // directly inside this method.
            bool done = false;

            try
            {
                // This uses the same gate as the Assa Abloy version: a third out value of -1 skips
                // linking but still yields true.
                _bigQuery.CreateBasicDeviceKinds(GatewayKind.Salto, out _, out _, out int OpenDuringLongTime_DeviceDeviceKind, "UpdateDB");

                _logger?.LogInfo("Generating default Melveto Device Device Kind", GetType().Name, MethodBase.GetCurrentMethod().Name);

                if (OpenDuringLongTime_DeviceDeviceKind != -1)
                {
                    // This selects every device kind whose GATEWAY_KIND equals the numeric value
                    // of GatewayKind.Salto.
                    if (_bigQuery.GetDeviceKindByWhereClause(ref Connection, "[DEVICE_KINDS].[GATEWAY_KIND]=" + (int)GatewayKind.Salto, out List<BIGDeviceKindDB> aListDKDB))
                    {
                        List<BIGKnownDeviceDB> knownMelvetoDevices = _bigQuery.GetKnownDevicesByGatewayKind(GatewayKind.Salto);

                        // Only four IDs are resolved here, with no "Battery level" lookup, so
                        // Salto locks get at most properties 1 to 6.
                        int Door = -1, OpenTooLong = -1, LowBattery = -1, LockCommLost = -1;

                        int index = aListDKDB.FindIndex(dk => dk.Name1033 == "Door");
                        if (index > -1)
                        {
                            Door = aListDKDB[index].ID;
                        }
                        index = aListDKDB.FindIndex(dk => dk.Name1033 == "Door open too long");
                        if (index > -1)
                        {
                            OpenTooLong = aListDKDB[index].ID;
                        }
                        index = aListDKDB.FindIndex(dk => dk.Name1033 == "Battery low");
                        if (index > -1)
                        {
                            LowBattery = aListDKDB[index].ID;
                        }
                        index = aListDKDB.FindIndex(dk => dk.Name1033 == "Lock communication lost");
                        if (index > -1)
                        {
                            LockCommLost = aListDKDB[index].ID;
                        }


                        foreach (BIGKnownDeviceDB vd in knownMelvetoDevices)
                        {
                            // The match is on the exact text "Salto Lock"; any other description
                            // gets no links.
                            if (vd.DeviceDescription == "Salto Lock")
                            {
                                // As in the Assa Abloy version, a true result means the device is
                                // treated as already linked and nothing is written.
                                if (!_bigQuery.GetPropertyByIDKnownDevice(ref Connection, vd.ID, out List<BIGKnownDeviceProperty> properties, true)) 
                                {
                                    // Door again backs properties 1, 2 and 3, separated by
                                    // PropertyIdentification and Description.
                                    if (Door > -1)
                                    {
                                        AddMelvetoDeviceDeviceKind(Door, vd.ID, 1, "Door is open");
                                        AddMelvetoDeviceDeviceKind(Door, vd.ID, 2, "Door opened by guest");
                                        AddMelvetoDeviceDeviceKind(Door, vd.ID, 3, "Door opened by staff");
                                    }
                                    if (OpenTooLong > -1)
                                    {
                                        AddMelvetoDeviceDeviceKind(OpenTooLong, vd.ID, 4, "Door was open for too long");
                                    }
                                    if (LowBattery > -1)
                                    {
                                        AddMelvetoDeviceDeviceKind(LowBattery, vd.ID, 5, "Battery is low");
                                    }
                                    if (LockCommLost > -1)
                                    {
                                        AddMelvetoDeviceDeviceKind(LockCommLost, vd.ID, 6, "Communication with Lock Lost");
                                    }
                                }
                                else
                                {
                                    _logger?.LogInfo($"Melveto Device Device Kind already existing for {vd.DeviceDescription}({vd.ID})", GetType().Name, MethodBase.GetCurrentMethod().Name);
                                }

                            }
                        }
                    }
                    else
                    {
                        // A failed load is logged, but execution still reaches done = true below.
                        _logger?.LogError($"Error loading default Device Kind for gateway {GatewayKind.Salto}", GetType().Name, MethodBase.GetCurrentMethod().Name);
                    }
                }

                // This is reached after skipped linking, a failed load or failed single links,
                // because AddMelvetoDeviceDeviceKind swallows its own errors.
                done = true;
            }
            catch (Exception e)
            {
                _logger?.LogException(e);
            }

            return done;
        }

        /// <summary>
        /// Writes one link row between a device kind and a known device. It saves through its own
        /// connection string taken from _bigQuery rather than through a caller's SqlConnection.
        /// FromDatabank defaults to true, and the callers shown here never override it.
        /// </summary>
        private void AddMelvetoDeviceDeviceKind(int IdDeviceKind, int IdKnownDevice, int PropertyIdentification, string Description, bool FromDatabank = true)
        {
            try
            {
                // Only exactly -1 is rejected, with an info log. The callers already filter with >
                // -1, and any other negative ID would go on to the save.
                if (IdDeviceKind == -1)
                {
                    _logger?.LogInfo("DeviceKindId = -1, not found", GetType().Name, MethodBase.GetCurrentMethod().Name);
                    return;
                }

                // The link object is created and saved in one expression, and no reference to it
                // is kept. _logger is passed by ref, the true argument is passed unchanged, and
                // the class name serves as the SaveChanges label.
                new BIGMelvetoDeviceDeviceKindDB(ref _logger, _bigQuery.ConnectionString, true)
                {
                    IdDeviceKind = IdDeviceKind,
                    IdMelvetoDevice = IdKnownDevice,
                    PropertyIdentification = PropertyIdentification,
                    Description = Description,
                    Fromdatabank = FromDatabank
                }.SaveChanges(GetType().Name);

            }
            catch (Exception e)
            {
                // Save errors are logged and swallowed, so callers cannot tell a failed link from
                // a stored one.
                _logger?.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        #endregion
    }
}
