/*
 * Reads device records from the SQL Server database and maps each result row into model objects
 * for callers in the same partial class. Each method that runs its own query opens a fresh
 * connection, builds the command text by joining string pieces, maps the rows one at a time, and
 * closes the reader and connection in a finally block. Two of these queries return family-specific
 * detail for thermostats, DALI gateways and blind/shutter actuators. The first of them also calls
 * GetAddressByPropertyAndDeviceID once per property to attach addresses to each device. Two filter
 * builders only assemble a where-condition and pass it to GetDevicesByWhereClause. In the methods
 * that query directly, an exception is logged through _bigLogger when one is set and is not
 * rethrown, so the caller sees false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;

using static BIG.Static.Conversion;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Get devices information from iby me database
        /// </summary>
        /// <param name="IDMelvetoDeviceByMe">MelvetoDevice ID</param>
        /// <param name="Where">Additional where string. Please note that "AND" keyword have to be added before every "AND" statement.</param>
        public bool GetDevicesByMeInfoByWhereClause(int IDMelvetoDeviceByMe, string Where, out List<BIGByMeDevice> ByMeDevices, DeviceFamily DeviceFamily)
        {
            // Returns true only when the query yields at least one row. An empty result and a
            // caught exception both return false, so a caller cannot tell them apart from the
            // result alone.
            var rVal = false;
            SqlConnection connection = new SqlConnection();
            SqlCommand command;
            SqlDataReader reader = null;
            // The out list is created before the try. The caller therefore always gets a non-null
            // list, which may be partly filled if an exception stops the row loop.
            ByMeDevices = new List<BIGByMeDevice>();

            try
            {
                connection.ConnectionString = _connectionString;

                command = new SqlCommand();
                command.Connection = connection;
                command.CommandType = CommandType.Text;

                connection.Open();

                // The leading AND is added here, so the caller passes a bare condition that is
                // appended after the fixed filters. When Where is null, String.Format renders the
                // {3} placeholder as empty text, so null and empty both add no filter.
                if (Where != null && Where != "")
                {
                    Where = "AND " + Where;
                };

                // The LEFT JOINs keep devices that have no environment or no state box. The GROUP
                // BY includes tsb.AB_THERMOSTAT, so a thermostat with both an 'A' and a 'B'
                // state-box row produces two rows, each with its own MAX of the thermostat
                // FUNCTION. A device linked to several environments gives one row per environment.
                // Devices with no environment pass the type filter because TYPE_ENVIRONMENT is
                // then NULL; staircase and garden environments are excluded by their enum
                // integers.
                command.CommandText = string.Format(@"
                            SELECT 
                                d.ID AS 'ID_DEVICE', 
                                d.USE_SLAT,
                                d.PROPORTIONAL_3V,
                                d.ThermostatA_NeutralZone AS 'ThermostatA_NeutralZone', 
                                d.DESCRIPTION AS 'DEVICE_DESCRIPTION', 
                                e.ID AS 'ID_ENVIRONMENT', 
                                e.N_ROOM AS 'N_ROOM',
                                d.COMMAND1 AS 'COMMAND1', 
                                d.COMMAND2 AS 'COMMAND2',
	                            MAX(tsb.[FUNCTION]) AS 'THERMOSTAT_FUNCTION',
	                            MAX(dsb.[FUNCTION]) AS 'DALI_FUNCTION',
	                            MAX(bsb.[FUNCTION]) AS 'BLINDSHUTTER_FUNCTION'
                            FROM DEVICES d
                                LEFT JOIN ENVIRONMENT_DEVICES ed ON ed.ID_DEVICE = d.ID
                                LEFT JOIN ENVIRONMENT e ON ed.ID_ENVIRONMENT = e.ID
	                            LEFT JOIN WCS_THERMOSTAT_STATEBOX tsb ON tsb.ID_DEVICE = d.ID
	                            LEFT JOIN WCS_DALIGATEWAY_STATEBOX dsb ON dsb.ID_DEVICE = d.ID
	                            LEFT JOIN WCS_BLINDSHUTTERACTUATOR_STATEBOX bsb ON bsb.ID_DEVICE = d.ID
                            WHERE d.ID_MELVETO_DEVICE = {0} 
                                  AND ((ISNULL(ed.ID, -1) > 0 AND ISNULL(ed.ID, -1) > 0) OR (ISNULL(ed.ID, -1) < 0 )) 
                                  AND (e.TYPE_ENVIRONMENT IS NULL OR (e.TYPE_ENVIRONMENT <> {1} AND e.TYPE_ENVIRONMENT <> {2}))
                                  {3}
                            GROUP BY d.ID, d.USE_SLAT, d.PROPORTIONAL_3V, d.ThermostatA_NeutralZone, d.DESCRIPTION, e.ID, e.N_ROOM, d.COMMAND1, d.COMMAND2, tsb.AB_THERMOSTAT",
                            IDMelvetoDeviceByMe, (int)EnvironmentType.ENV_STAIRCASE, (int)EnvironmentType.CAT_GARDEN, Where);

                reader = command.ExecuteReader();

                // With no rows the loop is skipped, rVal stays false and the list stays empty.
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // objAux is reused by every address lookup in this row. Its fields are
                        // read only after a lookup has returned true.
                        BIGAddressDB objAux;
                        var byMeDevice = new BIGByMeDevice();

                        // Every column is checked for DBNull. A null column leaves the matching
                        // property at whatever default BIGByMeDevice gives it.
                        if (!DBNull.Value.Equals(reader["ID_DEVICE"]))
                        {
                            byMeDevice.Id = Convert.ToInt32(reader["ID_DEVICE"]);
                        }

                        if (!DBNull.Value.Equals(reader["DEVICE_DESCRIPTION"]))
                        {
                            byMeDevice.DeviceDescription = reader["DEVICE_DESCRIPTION"].ToString();
                        }

                        if (!DBNull.Value.Equals(reader["ID_ENVIRONMENT"]))
                        {
                            byMeDevice.IdEnvironment = Convert.ToInt32(reader["ID_ENVIRONMENT"]);
                        }

                        if (!DBNull.Value.Equals(reader["N_ROOM"]))
                        {
                            byMeDevice.NRoom = reader["N_ROOM"].ToString();
                        }

                        if (!DBNull.Value.Equals(reader["ThermostatA_NeutralZone"]))
                        {
                            // The flag is converted from its string form by the statically
                            // imported GetBoolFromObjectValue.
                            byMeDevice.NeutralZone = GetBoolFromObjectValue(reader["ThermostatA_NeutralZone"].ToString());
                        }

                        if (!DBNull.Value.Equals(reader["USE_SLAT"]))
                        {
                            byMeDevice.UseSlat = GetBoolFromObjectValue(reader["USE_SLAT"].ToString());
                        }

                        if (!DBNull.Value.Equals(reader["PROPORTIONAL_3V"]))
                        {
                            // The value is parsed from text to an int and then cast to the enum.
                            // An integer outside the defined members still casts without error. A
                            // non-numeric string throws, and that exception ends the whole read in
                            // the catch below.
                            byMeDevice.Proportional3Speed = (ThermostatProportional3Speed)Convert.ToInt32(reader["PROPORTIONAL_3V"].ToString());
                        }

                        // DeviceFamily decides which aggregated FUNCTION column is read and which
                        // set of properties is looked up. Any other family gets only the common
                        // fields set above.
                        switch (DeviceFamily)
                        {
                            case DeviceFamily.THERMOSTAT:
                                {
                                    if (!DBNull.Value.Equals(reader["COMMAND1"]))
                                    {
                                        // COMMAND1 becomes the display label in CommandOn. Values
                                        // other than ON1 to ON4 match no case and leave CommandOn
                                        // unset.
                                        switch (Convert.ToInt32(reader["COMMAND1"].ToString()))
                                        {
                                            case (int)global::BIG.Static.Enum.ThermostatCommand.ON1:
                                                byMeDevice.CommandOn = "Comfort";
                                                break;
                                            case (int)global::BIG.Static.Enum.ThermostatCommand.ON2:
                                                byMeDevice.CommandOn = "Standby";
                                                break;
                                            case (int)global::BIG.Static.Enum.ThermostatCommand.ON3:
                                                byMeDevice.CommandOn = "Economy";
                                                break;
                                            case (int)global::BIG.Static.Enum.ThermostatCommand.ON4:
                                                byMeDevice.CommandOn = "Off/Protection";
                                                break;
                                        }
                                    };

                                    if (!DBNull.Value.Equals(reader["COMMAND2"]))
                                    {
                                        // COMMAND2 is mapped the same way as COMMAND1, but into
                                        // CommandOff.
                                        switch (Convert.ToInt32(reader["COMMAND2"].ToString()))
                                        {
                                            case (int)global::BIG.Static.Enum.ThermostatCommand.ON1:
                                                byMeDevice.CommandOff = "Comfort";
                                                break;
                                            case (int)global::BIG.Static.Enum.ThermostatCommand.ON2:
                                                byMeDevice.CommandOff = "Standby";
                                                break;
                                            case (int)global::BIG.Static.Enum.ThermostatCommand.ON3:
                                                byMeDevice.CommandOff = "Economy";
                                                break;
                                            case (int)global::BIG.Static.Enum.ThermostatCommand.ON4:
                                                byMeDevice.CommandOff = "Off/Protection";
                                                break;
                                        }
                                    };


                                    // This is the per-side MAX of the thermostat state-box
                                    // function, because the query groups by AB_THERMOSTAT.
                                    if (!DBNull.Value.Equals(reader["THERMOSTAT_FUNCTION"]))
                                    {
                                        byMeDevice.Function = Convert.ToInt32(reader["THERMOSTAT_FUNCTION"]);
                                    }

                                    // Each lookup takes a property name and the device id. On
                                    // success it fills two strings: an Address* key made as
                                    // InstanceGUID + "_" + Address, and a display text made as
                                    // Address + "-" + Name. For example, InstanceGUID "g1",
                                    // Address "1/2/3" and Name "Temp" give "g1_1/2/3" and
                                    // "1/2/3-Temp". A failed lookup leaves both strings unset.
                                    if (GetAddressByPropertyAndDeviceID("ThermostatPID_ActualTemperature", byMeDevice.Id, out objAux, false))
                                    {
                                        byMeDevice.AddressActualTemperature = objAux.InstanceGUID + "_" + objAux.Address;
                                        byMeDevice.ActualTemperature = objAux.Address + "-" + objAux.Name;
                                    }

                                    // The property ending in SetpointSet fills ActualSetpoint. The
                                    // one below, named plain ActualSetpoint, fills the
                                    // ActualSetpointState pair, so the names do not line up one to
                                    // one.
                                    if (GetAddressByPropertyAndDeviceID("ThermostatPID_ActualSetpointSet", byMeDevice.Id, out objAux, false))
                                    {
                                        byMeDevice.AddressActualSetpoint = objAux.InstanceGUID + "_" + objAux.Address;
                                        byMeDevice.ActualSetpoint = objAux.Address + "-" + objAux.Name;
                                    }

                                    if (GetAddressByPropertyAndDeviceID("ThermostatPID_ActualSetpoint", byMeDevice.Id, out objAux, false))
                                    {
                                        byMeDevice.AddressActualSetpointState = objAux.InstanceGUID + "_" + objAux.Address;
                                        byMeDevice.ActualSetpointState = objAux.Address + "-" + objAux.Name;
                                    }

                                    if (GetAddressByPropertyAndDeviceID("ThermostatPID_ThermostatMode", byMeDevice.Id, out objAux, false))
                                    {
                                        byMeDevice.AddressMode = objAux.InstanceGUID + "_" + objAux.Address;
                                        byMeDevice.Mode = objAux.Address + "-" + objAux.Name;
                                    }

                                    // The mode command goes to Mode above; this state property
                                    // goes to ModeState.
                                    if (GetAddressByPropertyAndDeviceID("ThermostatPID_ThermostatModeState", byMeDevice.Id, out objAux, false))
                                    {
                                        byMeDevice.AddressModeState = objAux.InstanceGUID + "_" + objAux.Address;
                                        byMeDevice.ModeState = objAux.Address + "-" + objAux.Name;
                                    }

                                    // The force-speed-auto input fills FanManualAuto, and the
                                    // fancoil automatic/manual property below fills its state
                                    // counterpart.
                                    if (GetAddressByPropertyAndDeviceID("ThermostatPID_FanInputForceSpeedAuto", byMeDevice.Id, out objAux, false))
                                    {
                                        byMeDevice.AddressFanManualAuto = objAux.InstanceGUID + "_" + objAux.Address;
                                        byMeDevice.FanManualAuto = objAux.Address + "-" + objAux.Name;
                                    }

                                    if (GetAddressByPropertyAndDeviceID("ThermostatPID_FancoilAutomaticManual", byMeDevice.Id, out objAux, false))
                                    {
                                        byMeDevice.AddressFanManualAutoState = objAux.InstanceGUID + "_" + objAux.Address;
                                        byMeDevice.FanManualAutoState = objAux.Address + "-" + objAux.Name;
                                    }


                                    // The forced maximum proportional speed input fills FanSpeed.
                                    // The proportional speed output below fills FanSpeedState.
                                    if (GetAddressByPropertyAndDeviceID("ThermostatPID_FanInputForceMaxProportionalSpeed", byMeDevice.Id, out objAux, false))
                                    {
                                        byMeDevice.AddressFanSpeed = objAux.InstanceGUID + "_" + objAux.Address;
                                        byMeDevice.FanSpeed = objAux.Address + "-" + objAux.Name;
                                    }

                                    if (GetAddressByPropertyAndDeviceID("ThermostatPID_FanOutputProportionalSpeed", byMeDevice.Id, out objAux, false))
                                    {
                                        byMeDevice.AddressFanSpeedState = objAux.InstanceGUID + "_" + objAux.Address;
                                        byMeDevice.FanSpeedState = objAux.Address + "-" + objAux.Name;
                                    }

                                    // Season (summer/winter) and mid-season each have a command
                                    // property and a separate state property, giving four address
                                    // pairs in total.
                                    if (GetAddressByPropertyAndDeviceID("ThermostatPID_SummerWinter", byMeDevice.Id, out objAux, false))
                                    {
                                        byMeDevice.AddressSeasonMode = objAux.InstanceGUID + "_" + objAux.Address;
                                        byMeDevice.SeasonMode = objAux.Address + "-" + objAux.Name;
                                    }

                                    if (GetAddressByPropertyAndDeviceID("ThermostatPID_SummerWinterState", byMeDevice.Id, out objAux, false))
                                    {
                                        byMeDevice.AddressSeasonModeState = objAux.InstanceGUID + "_" + objAux.Address;
                                        byMeDevice.SeasonModeState = objAux.Address + "-" + objAux.Name;
                                    }

                                    if (GetAddressByPropertyAndDeviceID("ThermostatPID_MidSeason", byMeDevice.Id, out objAux, false))
                                    {
                                        byMeDevice.AddressMidSeason = objAux.InstanceGUID + "_" + objAux.Address;
                                        byMeDevice.MidSeason = objAux.Address + "-" + objAux.Name;
                                    }

                                    if (GetAddressByPropertyAndDeviceID("ThermostatPID_MidSeason_State", byMeDevice.Id, out objAux, false))
                                    {
                                        byMeDevice.AddressMidSeasonState = objAux.InstanceGUID + "_" + objAux.Address;
                                        byMeDevice.MidSeasonState = objAux.Address + "-" + objAux.Name;
                                    }
                                }
                                break;

                            // DALI gateways use the aggregated DALI FUNCTION. They look up output
                            // A switch, switch state, absolute value and absolute value state.
                            case DeviceFamily.DALIGATEWAY:
                                {
                                    if (!DBNull.Value.Equals(reader["DALI_FUNCTION"]))
                                    {
                                        byMeDevice.Function = Convert.ToInt32(reader["DALI_FUNCTION"]);
                                    }

                                    if (GetAddressByPropertyAndDeviceID("DimmerPID_OutputA_SwitchOnOff", byMeDevice.Id, out objAux, false))
                                    {
                                        byMeDevice.AddressOnOffSwitch = objAux.InstanceGUID + "_" + objAux.Address;
                                        byMeDevice.OnOffSwitch = objAux.Address + "-" + objAux.Name;
                                    }

                                    if (GetAddressByPropertyAndDeviceID("DimmerPID_OutputA_OutInfoOnOff", byMeDevice.Id, out objAux, false))
                                    {
                                        byMeDevice.AddressOnOffState = objAux.InstanceGUID + "_" + objAux.Address;
                                        byMeDevice.OnOffState = objAux.Address + "-" + objAux.Name;
                                    }

                                    if (GetAddressByPropertyAndDeviceID("DimmerPID_OutputA_AbsoluteSetValue", byMeDevice.Id, out objAux, false))
                                    {
                                        byMeDevice.AddressAbsoluteValue = objAux.InstanceGUID + "_" + objAux.Address;
                                        byMeDevice.AbsoluteValue = objAux.Address + "-" + objAux.Name;
                                    }

                                    if (GetAddressByPropertyAndDeviceID("DimmerPID_OutputA_OutInfoAbsoluteValue", byMeDevice.Id, out objAux, false))
                                    {
                                        byMeDevice.AddressAbsoluteValueState = objAux.InstanceGUID + "_" + objAux.Address;
                                        byMeDevice.AbsoluteValueState = objAux.Address + "-" + objAux.Name;
                                    }
                                }
                                break;

                            // Blind/shutter actuators look up output A slat stop, up/down, height
                            // position and slat movement, together with height and slat status.
                            case DeviceFamily.BLINDSHUTTERACTUATOR:
                                {
                                    if (!DBNull.Value.Equals(reader["BLINDSHUTTER_FUNCTION"]))
                                    {
                                        byMeDevice.Function = Convert.ToInt32(reader["BLINDSHUTTER_FUNCTION"]);
                                    }

                                    if (GetAddressByPropertyAndDeviceID("BlindShutterPID_OutputA_SlatAdjust_Stop", byMeDevice.Id, out objAux, false))
                                    {
                                        byMeDevice.AddressSlatAdjustStop = objAux.InstanceGUID + "_" + objAux.Address;
                                        byMeDevice.SlatAdjustStop = objAux.Address + "-" + objAux.Name;
                                    }

                                    if (GetAddressByPropertyAndDeviceID("BlindShutterPID_OutputA_MoveUpDown", byMeDevice.Id, out objAux, false))
                                    {
                                        byMeDevice.AddressMoveUpDown = objAux.InstanceGUID + "_" + objAux.Address;
                                        byMeDevice.MoveUpDown = objAux.Address + "-" + objAux.Name;
                                    }

                                    if (GetAddressByPropertyAndDeviceID("BlindShutterPID_OutputA_MoveToPositionHeight", byMeDevice.Id, out objAux, false))
                                    {
                                        byMeDevice.AddressMoveToPositionHeight = objAux.InstanceGUID + "_" + objAux.Address;
                                        byMeDevice.MoveToPositionHeight = objAux.Address + "-" + objAux.Name;
                                    }

                                    if (GetAddressByPropertyAndDeviceID("BlindShutterPID_OutputA_StatusHeight", byMeDevice.Id, out objAux, false))
                                    {
                                        byMeDevice.AddressStatusHeight = objAux.InstanceGUID + "_" + objAux.Address;
                                        byMeDevice.StatusHeight = objAux.Address + "-" + objAux.Name;
                                    }

                                    if (GetAddressByPropertyAndDeviceID("BlindShutterPID_OutputA_MoveSlats", byMeDevice.Id, out objAux, false))
                                    {
                                        byMeDevice.AddressMoveSlat = objAux.InstanceGUID + "_" + objAux.Address;
                                        byMeDevice.MoveSlats = objAux.Address + "-" + objAux.Name;
                                    }

                                    if (GetAddressByPropertyAndDeviceID("BlindShutterPID_OutputA_StatusSlat", byMeDevice.Id, out objAux, false))
                                    {
                                        byMeDevice.AddressStatusSlat = objAux.InstanceGUID + "_" + objAux.Address;
                                        byMeDevice.StatusSlat = objAux.Address + "-" + objAux.Name;
                                    }
                                }
                                break;
                        };

                        // The device is added even when every address lookup failed, so entries
                        // can carry only the common fields.
                        ByMeDevices.Add(byMeDevice);
                    }

                    // This is set only after every row has been read. An exception inside the loop
                    // therefore returns false even though some devices were already added.
                    rVal = true;
                }

                // These closes handle the normal path. The finally block repeats them for the
                // exception path, closing the reader only if it was created and the connection
                // only if it is not already closed.
                reader.Close();
                connection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    // Only the exception message is logged. The exception is not rethrown.
                    _bigLogger.Log(99, GetType().Name, "GetDevicesByMeInfo exception: ", ex.Message);
                }
            } 
            finally
            {
                if (reader != null) { reader.Close(); };
                if (connection != null && connection.State != System.Data.ConnectionState.Closed) { connection.Close(); };
            };

            return rVal;
        }

        public bool GetWCSDetailedDeviceStateBoxesByWhereClause(string Where, out List<BIGDetailedDeviceStateBox> DetailedDeviceStateBoxes, DeviceFamily DeviceFamily)
        {
            // Builds a family-specific query over one state-box table and returns one
            // BIGDetailedDeviceStateBox per result row. As in the method above, true means at
            // least one row was read.
            var rVal = false;
            SqlConnection connection = new SqlConnection();
            SqlCommand command;
            SqlDataReader reader = null;
            // Sql is declared outside the try so that the catch block can include the query text
            // in its log entry.
            string Sql = "";
            String tableName = null;
            String join = null;
            String channelOutputSelect = null;

            DetailedDeviceStateBoxes = new List<BIGDetailedDeviceStateBox>();

            try 
            {
                connection.ConnectionString = _connectionString;

                command = new SqlCommand();
                command.Connection = connection;
                command.CommandType = CommandType.Text;

                connection.Open();

                // Three family-specific pieces are chosen here: the state-box table, the predicate
                // that links a state box to its custom description, and the extra column read back
                // later. The row loop reads this column by the alias given here, so the alias and
                // the later reader key must stay the same.
                switch(DeviceFamily)
                {
                    case DeviceFamily.THERMOSTAT:
                        tableName = "WCS_THERMOSTAT_STATEBOX";
                        // A thermostat state box is marked 'A' or 'B'. Custom descriptions use KEY
                        // 1 for side A and KEY 2 for side B.
                        join = "(([" + tableName + "].[AB_THERMOSTAT] = 'A' AND [DEVICES_CUSTOM_DESCRIPTIONS].[KEY] = 1) OR ([" + tableName + "].[AB_THERMOSTAT] = 'B' AND [DEVICES_CUSTOM_DESCRIPTIONS].[KEY] = 2))";
                        channelOutputSelect = "[" + tableName + "].[AB_THERMOSTAT] AS 'AB_Thermostat'";
                        break;

                    case DeviceFamily.DALIGATEWAY:
                        tableName = "WCS_DALIGATEWAY_STATEBOX";
                        // The DALI channel counts from zero, while the description KEY counts from
                        // one. For example, channel 0 matches KEY 1 and channel 3 matches KEY 4.
                        join = "([" + tableName + "].[CHANNEL] + 1) = [DEVICES_CUSTOM_DESCRIPTIONS].[KEY]";
                        channelOutputSelect = "[" + tableName + "].[CHANNEL] AS 'Channel'";
                        break;

                    case DeviceFamily.BLINDSHUTTERACTUATOR:
                        tableName = "WCS_BLINDSHUTTERACTUATOR_STATEBOX";
                        // Actuator outputs use the same offset: output n matches KEY n + 1.
                        join = "([" + tableName + "].[OUTPUT] + 1) = [DEVICES_CUSTOM_DESCRIPTIONS].[KEY]";
                        channelOutputSelect = "[" + tableName + "].[OUTPUT] AS 'Output'";
                        break;

                    default:
                        // For an unsupported family the method returns false with an empty list.
                        // The finally block still closes the connection opened above.
                        _bigLogger.Log(99, GetType().Name, "GetWCSDetailedDeviceStateBoxesByWhereClause", "Unsupported DevicaFamily " + DeviceFamily.ToString());
                        return false;
                };

                // The condition is appended after "WHERE 1=1", so the added AND makes a bare
                // caller condition valid SQL.
                if (Where != null && Where != "")
                {
                    Where = "AND " + Where;
                };

                // INNER JOINs drop any state box whose custom interface, device or environment row
                // is missing. The templates join matches virtual custom interfaces that are the
                // same interface, or whose comma-separated ASSOCIATED_ROOMS holds the environment
                // id as the whole value, the first entry, a middle entry or the last entry. For
                // environment 7, the values "7", "7,12", "3,7,12" and "3,7" all match, while "17"
                // and "3,17" do not. A state box that matches several templates yields one row per
                // template. The custom description and the function name are LEFT JOINed, so
                // either can be NULL.
                Sql = @"
                    SELECT
                        [" + tableName + @"].[ID] AS 'IdStateBox',
                        [" + tableName + @"].[ID_DEVICE] AS 'IdDevice',
                        [DEVICES].[DESCRIPTION] AS 'DeviceDescription',
                        [DEVICES_CUSTOM_DESCRIPTIONS].[CUSTOM_DESCRIPTION] AS 'CustomDescription',
	                    ci.[ID_ENVIRONMENT] AS 'IdEnvironment',
	                    [ENVIRONMENT].[N_ROOM] AS 'NRoom',
	                    [" + tableName + @"].[ID_CUSTOM_INTERFACE] AS 'IdCustomInterface',
	                    templates.[ID] AS 'IdTemplate',
	                    templates.[TEMPLATE_DESCRIPTION] AS 'TemplateDescription',
	                    [" + tableName + @"].[FUNCTION] AS 'IdFunction',
	                    [ADDRESS_FUNCTION].[NAME] AS 'FunctionName',
                        " + channelOutputSelect + @"
                    FROM [" + tableName + @"]
	                    INNER JOIN [CUSTOM_INTERFACE] ci ON ci.[ID] = [" + tableName + @"].[ID_CUSTOM_INTERFACE]
	                    INNER JOIN [DEVICES] ON [DEVICES].[ID] = [" + tableName + @"].[ID_DEVICE]
	                    INNER JOIN [ENVIRONMENT] ON [ENVIRONMENT].[ID] = ci.[ID_ENVIRONMENT]
	                    LEFT JOIN [ADDRESS_FUNCTION] ON 
                            [ADDRESS_FUNCTION].[ID] = [" + tableName + @"].[FUNCTION] AND 
                            [ADDRESS_FUNCTION].[ID_CATEGORY] = 100
	                    INNER JOIN [CUSTOM_INTERFACE] templates ON templates.[VIRTUAL] = 1 AND (
		                    ci.[ID] = templates.[ID] OR templates.[ASSOCIATED_ROOMS] = CONVERT(nvarchar(30), ci.[ID_ENVIRONMENT]) OR(
			                    templates.[ASSOCIATED_ROOMS] LIKE CONVERT(nvarchar(30), ci.[ID_ENVIRONMENT]) + ',%' OR
			                    templates.[ASSOCIATED_ROOMS] LIKE '%,' + CONVERT(nvarchar(30), ci.[ID_ENVIRONMENT]) + ',%' OR
			                    templates.[ASSOCIATED_ROOMS] LIKE '%,' + CONVERT(nvarchar(30), ci.[ID_ENVIRONMENT])
		                    )
	                    )
	                    LEFT JOIN [DEVICES_CUSTOM_DESCRIPTIONS] ON 
                            [DEVICES_CUSTOM_DESCRIPTIONS].[ID_DEVICE] = [" + tableName + @"].[ID_DEVICE] AND 
                            " + join + @"
                    WHERE 1=1 " + Where + @"
	                    ORDER BY [DEVICES].[DESCRIPTION] ASC, [DEVICES_CUSTOM_DESCRIPTIONS].[CUSTOM_DESCRIPTION] ASC";
                command.CommandText = Sql;

                reader = command.ExecuteReader();

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Each row builds a fresh object. DBNull columns leave its properties at
                        // their defaults.
                        var detailedDeviceStateBox = new BIGDetailedDeviceStateBox();

                        if (!DBNull.Value.Equals(reader["IdStateBox"]))
                        {
                            detailedDeviceStateBox.IdStateBox = Convert.ToInt32(reader["IdStateBox"]);
                        }

                        if (!DBNull.Value.Equals(reader["IdDevice"]))
                        {
                            detailedDeviceStateBox.IdDevice = Convert.ToInt32(reader["IdDevice"]);
                        }

                        if (!DBNull.Value.Equals(reader["IdEnvironment"]))
                        {
                            detailedDeviceStateBox.IdEnvironment = Convert.ToInt32(reader["IdEnvironment"]);
                        }

                        if (!DBNull.Value.Equals(reader["IdCustomInterface"]))
                        {
                            detailedDeviceStateBox.IdCustomInterface = Convert.ToInt32(reader["IdCustomInterface"]);
                        }

                        if (!DBNull.Value.Equals(reader["IdTemplate"]))
                        {
                            detailedDeviceStateBox.IdTemplate = Convert.ToInt32(reader["IdTemplate"]);
                        }

                        if (!DBNull.Value.Equals(reader["IdFunction"]))
                        {
                            detailedDeviceStateBox.IdFunction = Convert.ToInt32(reader["IdFunction"]);
                        }

                        if (!DBNull.Value.Equals(reader["TemplateDescription"]))
                        {
                            detailedDeviceStateBox.TemplateDescription = reader["TemplateDescription"].ToString();
                        }

                        if (!DBNull.Value.Equals(reader["DeviceDescription"]))
                        {
                            detailedDeviceStateBox.DeviceDescription = reader["DeviceDescription"].ToString();
                        }

                        if (!DBNull.Value.Equals(reader["CustomDescription"]))
                        {
                            detailedDeviceStateBox.CustomDescription = reader["CustomDescription"].ToString();
                        }

                        if (!DBNull.Value.Equals(reader["NRoom"]))
                        {
                            detailedDeviceStateBox.NRoom = reader["NRoom"].ToString();
                        }

                        if (!DBNull.Value.Equals(reader["FunctionName"]))
                        {
                            detailedDeviceStateBox.FunctionName = reader["FunctionName"].ToString();
                        }


                        // This reads the family column under the alias chosen in the first switch.
                        // Only the three supported families can reach this point, because the
                        // first switch returns early for any other.
                        switch(DeviceFamily)
                        {
                            case DeviceFamily.THERMOSTAT:
                                {
                                    if (!DBNull.Value.Equals(reader["AB_Thermostat"]))
                                    {
                                        detailedDeviceStateBox.AB_Thermostat = reader["AB_Thermostat"].ToString();
                                    }
                                }
                                break;

                            case DeviceFamily.DALIGATEWAY:
                                {
                                    if (!DBNull.Value.Equals(reader["Channel"]))
                                    {
                                        // The zero-based channel integer is cast directly to the
                                        // channel enum, without any range check.
                                        detailedDeviceStateBox.Channel = (MelvetoWCS_DALIGatewayChannel)Convert.ToInt32(reader["Channel"]);
                                    }
                                }
                                break;

                            case DeviceFamily.BLINDSHUTTERACTUATOR:
                                {
                                    if (!DBNull.Value.Equals(reader["Output"]))
                                    {
                                        // The zero-based output integer is cast to the output enum
                                        // in the same way.
                                        detailedDeviceStateBox.Output = (MelvetoWCS_BlindShutterActuatorOutput)Convert.ToInt32(reader["Output"]);
                                    }
                                }
                                break;
                        }

                        DetailedDeviceStateBoxes.Add(detailedDeviceStateBox);
                    }

                    // As in the first method, true means at least one row was read and mapped.
                    rVal = true;
                }

                reader.Close();
                connection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    // The full SQL text is logged along with the message, so the exact failing
                    // command can be seen.
                    _bigLogger.Log(99, GetType().Name, "GetWCSDetailedDeviceStateBoxesByWhereClause exception in query '" + Sql + "': ", ex.Message);
                }
            }
            finally
            {
                if (reader != null){reader.Close();};
                if (connection != null && connection.State != System.Data.ConnectionState.Closed){connection.Close();};
            };

            return rVal;
        }

        public bool GetMAC2Filtered(string PhysicalAddress, string Description, MAC_Release TypeFirmware, DeviceFamily TypeDB, out List<BIGDeviceDB> DeviceOfManufacturerSystem)
        {
            // Builds a bare condition, with no leading AND, for GetDevicesByWhereClause. Its base
            // matches devices whose known-device manufacturer system is one of three gateway
            // values: BLE, Zigbee or Zigbee subordinate.
            string s = " (KNOWN_DEVICES.MANUFACTURER_SYSTEM = " + ((int)ManufacturerSystem.MAC_GW_BLE).ToString() + " OR " +
                " KNOWN_DEVICES.MANUFACTURER_SYSTEM = " + ((int)ManufacturerSystem.MAC_GW_ZIGBEE).ToString() + " OR " +
                " KNOWN_DEVICES.MANUFACTURER_SYSTEM = " + ((int)ManufacturerSystem.MAC_GW_ZIGBEE_SUBORDINATE).ToString() + ")";

            // The input first passes through the statically imported DelphiValueToString. A result
            // that is blank after trimming adds no filter.
            string PhysicalAddressAux = DelphiValueToString(PhysicalAddress);

            if (PhysicalAddressAux.Trim().Length > 0)
            {
                // Single quotes are doubled, which is how T-SQL writes a quote inside a string
                // literal. The trimmed text is wrapped in % so that it matches anywhere in the
                // physical address.
                s += " AND DEVICES.PHYSICAL_ADDRESS like '%" + PhysicalAddressAux.Trim().Replace("'", "''") + "%'";
            }

            string DescriptionAux = DelphiValueToString(Description);

            if (DescriptionAux.Trim().Length > 0)
            {
                // The description filter is a substring LIKE match built the same way as the
                // address filter.
                s += " AND DEVICES.DESCRIPTION like '%" + DescriptionAux.Trim().Replace("'", "''") + "%'";
            }

            // MAC_Release.UNKNOWN means no firmware filter. Any other release is compared by its
            // integer value.
            if (TypeFirmware != MAC_Release.UNKNOWN)
            {
                s += " AND DEVICES.MAC2_FIRMWARERELEASE = " + ((int)TypeFirmware).ToString();
            }

            // Both EMPTY and NONE mean that any device family is accepted.
            if (TypeDB != DeviceFamily.EMPTY && TypeDB != DeviceFamily.NONE)
            {
                s += " AND KNOWN_DEVICES.DEVICE_FAMILY = " + ((int)TypeDB).ToString();
            }

            // This KNX gateway-kind restriction is always appended, whatever the other arguments
            // are.
            s += " AND KNOWN_DEVICES.[GATEWAY_KIND] = " + ((int)GatewayKind.KNX).ToString();

            // Both the result and the list come from GetDevicesByWhereClause.
            return GetDevicesByWhereClause(s, out DeviceOfManufacturerSystem);
        }

        public bool GetBlumotixKeypadFiltered(string PhysicalAddress, string Description, string IDs, out List<BIGDeviceDB> DeviceOfManufacturerSystem)
        {
            // The string opens with two parentheses. The inner one closes after the
            // manufacturer-system OR, and the outer one is closed only further down, after the
            // optional filters.
            string s = " ((KNOWN_DEVICES.MANUFACTURER_SYSTEM = " + ((int)ManufacturerSystem.DIN_RAIL_ANY).ToString() + " OR "+
                "KNOWN_DEVICES.MANUFACTURER_SYSTEM = " + ((int)ManufacturerSystem.FLUSH_RECESSED_ANY).ToString() + ")";

            string PhysicalAddressAux = DelphiValueToString(PhysicalAddress);

            if (PhysicalAddressAux.Trim().Length > 0)
            {
                // The address and description filters quote and match exactly as in
                // GetMAC2Filtered.
                s += " AND DEVICES.PHYSICAL_ADDRESS like '%" + PhysicalAddressAux.Trim().Replace("'", "''") + "%'";
            }

            string DescriptionAux = DelphiValueToString(Description);

            if (DescriptionAux.Trim().Length > 0)
            {
                s += " AND DEVICES.DESCRIPTION like '%" + DescriptionAux.Trim().Replace("'", "''") + "%'";
            }
            // IDs is appended as-is, after the closing parenthesis, so it must carry its own
            // connective or be empty. For example, " AND DEVICES.ID IN (1,2)" produces "(...) AND
            // DEVICES.ID IN (1,2)". A null IDs concatenates as empty text.
            s += ") " + IDs;
            return GetDevicesByWhereClause(s, out DeviceOfManufacturerSystem);
        }

        bool GetDeviceCustomDescriptionsByIDDevice(int IDDevice, out List<BIGDeviceCustomDescription> CustomDescriptions)
        {
            // Loads the custom descriptions of one device in KEY order. It returns false both when
            // the device has none and when the query fails.
            bool rVal = false;
            SqlConnection connection = new SqlConnection();
            SqlDataReader reader = null;

            CustomDescriptions = new List<BIGDeviceCustomDescription>();

            try
            {
                connection.ConnectionString = _connectionString;

                SqlCommand command = new SqlCommand()
                {
                    Connection = connection,
                    CommandType = CommandType.Text
                };

                connection.Open();

                command.CommandText = "SELECT * FROM [DEVICES_CUSTOM_DESCRIPTIONS] WHERE ID_DEVICE=" + IDDevice.ToString() + " ORDER BY [KEY];";

                reader = command.ExecuteReader();

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Each row is mapped by DeviceCustomDescriptionData while the reader sits
                        // on that row. The reader is passed by ref.
                        CustomDescriptions.Add(DeviceCustomDescriptionData(ref reader));
                    }

                    rVal = true;
                }

                reader.Close();
                connection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetDeviceCustomDescriptionsByIDDevice exception: ", ex.Message);
                }
            }
            finally
            {
                if (reader != null) { reader.Close(); };
                if (connection != null && connection.State != System.Data.ConnectionState.Closed) { connection.Close(); };
            };

            return rVal;
        }

        public bool GetDevicesByIDEnvironmentAndDeviceFamily(int IDEnvironment, DeviceFamily DeviceFamily, out List<BIGDeviceDB> DevicesOfEnvironment)
        {
            // Lists the devices of one environment that belong to one device family, each mapped
            // by DeviceData. True means at least one device was found.
            var rVal = false;
            SqlConnection connection = new SqlConnection();
            SqlCommand command;
            SqlDataReader reader = null;

            DevicesOfEnvironment = new List<BIGDeviceDB>();

            try
            {
                connection.ConnectionString = _connectionString;

                command = new SqlCommand();
                command.Connection = connection;
                command.CommandType = CommandType.Text;

                connection.Open();

                // The environment id sits in the INNER JOIN condition, which limits the devices to
                // those linked to that environment. GATEWAYS is LEFT JOINed on INSTANCEGUID, and
                // its description and kind are returned under the GATEWAYS_DESCRIPTION and
                // GATEWAYS_KIND aliases. A device with no gateway still appears. The family filter
                // compares the enum's integer value.
                command.CommandText = "SELECT DEVICES.*, DEVICE_FAMILY, MANUFACTURER_SYSTEM, MANUFACTURER, " +
                    "KNOWN_DEVICES.PROGRAM_VERSION, VENDOR, DOUBLE_THERMOSTAT, KNOWN_DEVICES.DEVICE_TYPE, " +
                    "KNOWN_DEVICES.ORDER_NUMBER_1, GATEWAYS.DESCRIPTION AS GATEWAYS_DESCRIPTION, GATEWAYS.KIND AS GATEWAYS_KIND " +
                    "FROM KNOWN_DEVICES INNER JOIN DEVICES ON DEVICES.ID_MELVETO_DEVICE=KNOWN_DEVICES.ID " +
                    "INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE=DEVICES.ID " +
                    "AND ENVIRONMENT_DEVICES.ID_ENVIRONMENT=" + IDEnvironment.ToString() + " " +
                    "LEFT OUTER JOIN MASTERFUNCTION_OBJECTS ON MASTERFUNCTION_OBJECTS.ID_DEVICE=DEVICES.ID " +
                    "AND MASTERFUNCTION_OBJECTS.ID_MASTERFUNCTION=DEVICES.ID_MASTERFUNCTIONDEFAULT " +
                    "LEFT OUTER JOIN GATEWAYS ON GATEWAYS.INSTANCEGUID = DEVICES.INSTANCEGUID " +
                    "WHERE DEVICE_FAMILY=" + ((int)DeviceFamily).ToString() + ";";

                reader = command.ExecuteReader();

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // DeviceData reads the columns by name, so the selected columns and their
                        // aliases have to stay in step with it.
                        DevicesOfEnvironment.Add(DeviceData(ref reader));
                    }

                    rVal = true;
                }

                reader.Close();
                connection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetDevicesByIDEnvironmentAndDeviceFamily exception: ", ex.Message);
                }
            }
            finally
            {
                if (reader != null) { reader.Close(); };
                if (connection != null && connection.State != System.Data.ConnectionState.Closed) { connection.Close(); };
            };

            return rVal;
        }

        public bool GetDevicesByIDMasterFunction(int IDMasterFunction, out List<BIGDeviceDB> MasterFunctionDevices)
        {
            // Selects devices whose id appears among the objects of the master function. Because
            // the test uses IN, a device listed more than once for that function is still returned
            // only once.
            return GetDevicesByWhereClause("DEVICES.ID IN (SELECT ID_DEVICE FROM MASTERFUNCTION_OBJECTS WHERE ID_MASTERFUNCTION=" + IDMasterFunction.ToString() + ")", out MasterFunctionDevices);
        }
    }
}
