/*
 * Looks up which functional properties of a building-automation device have a bus address stored
 * in the database, and fetches those addresses per channel or output. Two count queries first
 * check how a card is linked to valid environments, returning -1 when the query throws. Three
 * bitmask methods run one COUNT query per property description and set a bit when the device has
 * at least one ADDRESSES_DEVICES row for it. The bit index follows the order of each method's
 * description list (A, B, C and so on). The per-channel getters translate an enum value into one
 * description string and pass it to GetAddressByPropertyAndDeviceID, which fills the out address
 * and supplies the bool result.
 */
using BIG.Database.Classes;
using BIG.Static;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using MelvetoWCS_DALIGatewayChannel = BIG.Static.Enum.MelvetoWCS_DALIGatewayChannel;
using MelvetoWCS_BlindShutterActuatorOutput = BIG.Static.Enum.MelvetoWCS_BlindShutterActuatorOutput;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        // return
        // 0 no card enviroment
        // 1 card enviroment
        // -1 DB exception
        public int GetCISACardEnvironmentOnCardID(Int32 CardID, BIG.Static.Enum.EnvironmentType EnvType)
        {
            // Starts at -1 so the failure code is already in place; the catch sets it again, so -1
            // is returned whenever any step throws.
            Int32 iRetValue = -1;
            try
            {
                // Counts rows from the card's environment links joined to the environment and,
                // through left joins, to its devices and their known-device record. Because the
                // joins produce one row per device, a single valid link to an environment with
                // three devices counts three. The result is therefore a row count that can exceed
                // 1, not a strict 0/1 flag.
                string strQuery = " SELECT DISTINCT COUNT(*) FROM CARD_ENVIRONMENT "+
                                  " INNER JOIN ENVIRONMENT ON CARD_ENVIRONMENT.ID_ENVIRONMENT = ENVIRONMENT.ID " +
                                  " LEFT JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT.ID = ENVIRONMENT_DEVICES.ID_ENVIRONMENT " +
                                  " LEFT JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID " +
                                  " LEFT JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID " +
                                  " WHERE ID_CARD = " + CardID.ToString() +
                                  " AND VALID = 1 "+
                                  " AND ENVIRONMENT.TYPE_ENVIRONMENT = " + ((Int32)EnvType).ToString() + " ";

                // Only the DAL_ONBOARD type gets a manufacturer-system filter. For every other
                // environment type the device tables are joined but never tested, so they only
                // multiply the rows counted.
                if (EnvType == BIG.Static.Enum.EnvironmentType.DAL_ONBOARD)
                {
                    // Because this condition on KNOWN_DEVICES sits in the WHERE clause, rows where
                    // the left joins found no device or no known-device record are dropped.
                    // Example: a card with one valid DAL_ONBOARD environment holding two native
                    // DALI gateway devices and one other device yields 2. An environment with no
                    // devices yields 0.
                    strQuery = strQuery + " AND KNOWN_DEVICES.MANUFACTURER_SYSTEM = " + ((Int32)global::BIG.Static.Enum.ManufacturerSystem.MelvetoWCS_ManufacturerSystem_DALI_Gateway_Native).ToString();
                }

                // The value 30 is handed to ExecuteScalarRequest as is, and its result becomes the
                // return value unchanged.
                iRetValue = ExecuteScalarRequest(strQuery, 30);
            }
            catch (Exception)
            {

                // Any exception from building or running the query ends here. The caller sees only
                // -1 and must test for it before treating the value as a count.
                iRetValue = -1;
            }

            // Callers read 0 as no match, a positive value as present, and -1 as a failed query.
            return iRetValue;           
        }

        // return
        // 0 no category
        // 1 category
        // -1 DB exception
        public int GetCISACategoryOnCardID(Int32 CardID)
        {
            // Same pattern as the method above: -1 is both the starting value and the value set in
            // the catch.
            Int32 iRetValue = -1;
            try
            {
                // Counts the card's valid environment links whose environment is of type CATEGORY,
                // or whose ID appears as ID_RELATED_ENVIRONMENT on any environment. The subquery
                // scans the whole ENVIRONMENT table, not only environments linked to this card.
                // Example: the card links to environment 7 of another type, and some other
                // environment has ID_RELATED_ENVIRONMENT = 7, so that link counts as 1.
                string strQuery = " SELECT DISTINCT COUNT(*) FROM CARD_ENVIRONMENT " +
                                  " INNER JOIN ENVIRONMENT ON CARD_ENVIRONMENT.ID_ENVIRONMENT = ENVIRONMENT.ID " +
                                  " WHERE ID_CARD = " + CardID.ToString() +
                                  " AND VALID = 1 "+
                                  " AND (ENVIRONMENT.TYPE_ENVIRONMENT = " + ((Int32)BIG.Static.Enum.EnvironmentType.CATEGORY).ToString() +
                                  " OR ENVIRONMENT.ID IN (SELECT DISTINCT ID_RELATED_ENVIRONMENT FROM ENVIRONMENT))";

                // No device tables are joined here, so each valid matching link adds exactly one
                // to the count.
                iRetValue = ExecuteScalarRequest(strQuery, 30);
            }
            catch (Exception)
            {

                // Any exception from the query helper is mapped to -1, so a DB failure cannot be
                // told apart from other errors raised inside the try.
                iRetValue = -1;
            }

            return iRetValue;
        }

        /// <summary>
        /// Returns true when the device has at least one ADDRESSES_DEVICES row for either of the
        /// two thermostat B descriptions. Those descriptions are looked up on device-kind rows with
        /// FROMDATABANK = 1 for the device's Melveto model. Unlike the two count methods above,
        /// there is no try/catch, so a query failure reaches the caller as an exception.
        /// </summary>
        public bool IsThermostatB_Active(int ID_Device)
        {
            // The join on PROPERTY_IDENTIFICATION ties an address row to the property with that
            // description, and the ID_DEVICE condition keeps only this device's addresses. One
            // address for the actual temperature alone is enough to return true.
            return Convert.ToInt32(GetScalarRequestValue("SELECT COUNT(ADDRESSES_DEVICES.ID) FROM DEVICES " +
                                                         "INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON " +
                                                         "MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE=DEVICES.ID_MELVETO_DEVICE " +
                                                         "AND [MELVETO_DEVICE_DEVICE_KIND].FROMDATABANK=1 " +
                                                         "AND MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] IN " +
                                                         "('" + BIG.Static.Conversion.StrToSQL("ThermostatPID_B_ActualTemperature") + "'," +
                                                         "'" + BIG.Static.Conversion.StrToSQL("ThermostatPID_B_ActualSetpoint") + "') " +
                                                         "INNER JOIN ADDRESSES_DEVICES " +
                                                         "ON ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION=MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION " +
                                                         "AND ADDRESSES_DEVICES.ID_DEVICE=DEVICES.ID " +
                                                         "WHERE DEVICES.ID=" + ID_Device.ToString())) > 0;
        }
        
        /// <summary>
        /// Builds a nine-bit mask of which DALI gateway channels have an on/off address. There is
        /// one COUNT query per description, and bit i is set when that count is above zero.
        /// Example: addresses only for ChannelB_OnOff and ChannelAH_OnOff give bits 1 and 8 true
        /// and the other seven false.
        /// </summary>
        public BitArray GetDALIGatewayActiveChannel(int ID_Device)
        {
            // The size of 9 matches the nine descriptions added below. A new BitArray starts all
            // false, so a channel without an address simply keeps its false bit.
            BitArray ret = new BitArray(9);
            List<string> channelDescriptionList = new List<string>();
            int iLen;
            // The add order fixes the bit order: channels A to H land at indexes 0 to 7 and AH at
            // index 8. Reordering changes what callers find at each index, and a tenth entry would
            // index past the nine-bit array.
            channelDescriptionList.Add("DALIGatewayPID_ChannelA_OnOff");
            channelDescriptionList.Add("DALIGatewayPID_ChannelB_OnOff");
            channelDescriptionList.Add("DALIGatewayPID_ChannelC_OnOff");
            channelDescriptionList.Add("DALIGatewayPID_ChannelD_OnOff");
            channelDescriptionList.Add("DALIGatewayPID_ChannelE_OnOff");
            channelDescriptionList.Add("DALIGatewayPID_ChannelF_OnOff");
            channelDescriptionList.Add("DALIGatewayPID_ChannelG_OnOff");
            channelDescriptionList.Add("DALIGatewayPID_ChannelH_OnOff");
            channelDescriptionList.Add("DALIGatewayPID_ChannelAH_OnOff");
            // Each pass is a separate database round trip, so one call costs nine queries.
            for (iLen = 0;iLen < channelDescriptionList.Count; iLen++)
            {
                // Same query shape as IsThermostatB_Active, but with equality on a single
                // description instead of an IN list. The comparison with zero turns the count into
                // the bit value.
                ret[iLen] = Convert.ToInt32(GetScalarRequestValue(
                                                        "SELECT COUNT(ADDRESSES_DEVICES.ID) FROM DEVICES " +
                                                        "INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON " +
                                                        "MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE=DEVICES.ID_MELVETO_DEVICE " +
                                                        "AND [MELVETO_DEVICE_DEVICE_KIND].FROMDATABANK=1 " +
                                                        "AND MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = " +
                                                        "'" + BIG.Static.Conversion.StrToSQL(channelDescriptionList[iLen]) + "' " +
                                                        "INNER JOIN ADDRESSES_DEVICES " +
                                                        "ON ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION=MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION " +
                                                        "AND ADDRESSES_DEVICES.ID_DEVICE=DEVICES.ID " +
                                                        "WHERE DEVICES.ID=" + ID_Device.ToString())) > 0;

            }
            return ret;
        }

        /// <summary>
        /// Maps the gateway channel to its on/off command description and asks
        /// GetAddressByPropertyAndDeviceID for this device's address. It returns that helper's bool
        /// result, and Address receives whatever the helper assigns to its out parameter. The
        /// trailing true is passed through unchanged.
        /// </summary>
        public bool GetDALIGatewayChannelOnOffAddress(int ID_Device, BIG.Static.Enum.MelvetoWCS_DALIGatewayChannel Channel,out BIGAddressDB Address)
        {
            // The initial value doubles as the fallback: an enum value without a case below keeps
            // the channel A description.
            string DeviceKindDescription = "DALIGatewayPID_ChannelA_OnOff";

            // Each case swaps in the description whose channel letter matches the enum value. AH
            // has its own description, so it is looked up separately from A to H.
            switch (Channel)
            {
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_A:
                    DeviceKindDescription = "DALIGatewayPID_ChannelA_OnOff";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_B:
                    DeviceKindDescription = "DALIGatewayPID_ChannelB_OnOff";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_C:
                    DeviceKindDescription = "DALIGatewayPID_ChannelC_OnOff";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_D:
                    DeviceKindDescription = "DALIGatewayPID_ChannelD_OnOff";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_E:
                    DeviceKindDescription = "DALIGatewayPID_ChannelE_OnOff";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_F:
                    DeviceKindDescription = "DALIGatewayPID_ChannelF_OnOff";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_G:
                    DeviceKindDescription = "DALIGatewayPID_ChannelG_OnOff";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_H:
                    DeviceKindDescription = "DALIGatewayPID_ChannelH_OnOff";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_AH:
                    DeviceKindDescription = "DALIGatewayPID_ChannelAH_OnOff";
                    break;
                // A value outside A to H and AH arrives here and is looked up as channel A rather
                // than being rejected.
                default:
                    break;
            }
            return GetAddressByPropertyAndDeviceID(DeviceKindDescription, ID_Device, out Address,true);
        }
        /// <summary>
        /// Same channel mapping as the on/off getter, but to the _State descriptions. It therefore
        /// returns the address of the channel's on/off status property instead of its command.
        /// </summary>
        public bool GetDALIGatewayChannelOnOffStateAddress(int ID_Device, BIG.Static.Enum.MelvetoWCS_DALIGatewayChannel Channel, out BIGAddressDB Address)
        {
            // Fallback description: unmatched channel values are looked up as channel A's on/off
            // state.
            string DeviceKindDescription = "DALIGatewayPID_ChannelA_OnOff_State";

            switch (Channel)
            {
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_A:
                    DeviceKindDescription = "DALIGatewayPID_ChannelA_OnOff_State";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_B:
                    DeviceKindDescription = "DALIGatewayPID_ChannelB_OnOff_State";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_C:
                    DeviceKindDescription = "DALIGatewayPID_ChannelC_OnOff_State";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_D:
                    DeviceKindDescription = "DALIGatewayPID_ChannelD_OnOff_State";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_E:
                    DeviceKindDescription = "DALIGatewayPID_ChannelE_OnOff_State";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_F:
                    DeviceKindDescription = "DALIGatewayPID_ChannelF_OnOff_State";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_G:
                    DeviceKindDescription = "DALIGatewayPID_ChannelG_OnOff_State";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_H:
                    DeviceKindDescription = "DALIGatewayPID_ChannelH_OnOff_State";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_AH:
                    DeviceKindDescription = "DALIGatewayPID_ChannelAH_OnOff_State";
                    break;
                // Unmatched values keep ChannelA_OnOff_State from the top of the method.
                default:
                    break;
            }
            return GetAddressByPropertyAndDeviceID(DeviceKindDescription, ID_Device, out Address,true);
        }
        /// <summary>
        /// Maps the gateway channel to its RelativeDimming description, including AH, and resolves
        /// the device's address for it through the shared helper.
        /// </summary>
        public bool GetDALIGatewayChannelRelativeDimmingAddress(int ID_Device, BIG.Static.Enum.MelvetoWCS_DALIGatewayChannel Channel, out BIGAddressDB Address)
        {
            // Same fallback rule as the other gateway getters: unknown channel values resolve to
            // channel A.
            string DeviceKindDescription = "DALIGatewayPID_ChannelA_RelativeDimming";

            switch (Channel)
            {
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_A:
                    DeviceKindDescription = "DALIGatewayPID_ChannelA_RelativeDimming";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_B:
                    DeviceKindDescription = "DALIGatewayPID_ChannelB_RelativeDimming";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_C:
                    DeviceKindDescription = "DALIGatewayPID_ChannelC_RelativeDimming";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_D:
                    DeviceKindDescription = "DALIGatewayPID_ChannelD_RelativeDimming";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_E:
                    DeviceKindDescription = "DALIGatewayPID_ChannelE_RelativeDimming";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_F:
                    DeviceKindDescription = "DALIGatewayPID_ChannelF_RelativeDimming";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_G:
                    DeviceKindDescription = "DALIGatewayPID_ChannelG_RelativeDimming";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_H:
                    DeviceKindDescription = "DALIGatewayPID_ChannelH_RelativeDimming";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_AH:
                    DeviceKindDescription = "DALIGatewayPID_ChannelAH_RelativeDimming";
                    break;
                // Reaching here leaves ChannelA_RelativeDimming in place.
                default:
                    break;
            }
            return GetAddressByPropertyAndDeviceID(DeviceKindDescription, ID_Device, out Address,true);
        }
        /// <summary>
        /// Maps the gateway channel to its SetBrightnessValue description and resolves this
        /// device's address for it. The bool result comes straight from
        /// GetAddressByPropertyAndDeviceID.
        /// </summary>
        public bool GetDALIGatewayChannelSetBrightnessValueAddress(int ID_Device, BIG.Static.Enum.MelvetoWCS_DALIGatewayChannel Channel, out BIGAddressDB Address)
        {
            // Channel A's description is the default for any enum value without a case.
            string DeviceKindDescription = "DALIGatewayPID_ChannelA_SetBrightnessValue";

            switch (Channel)
            {
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_A:
                    DeviceKindDescription = "DALIGatewayPID_ChannelA_SetBrightnessValue";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_B:
                    DeviceKindDescription = "DALIGatewayPID_ChannelB_SetBrightnessValue";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_C:
                    DeviceKindDescription = "DALIGatewayPID_ChannelC_SetBrightnessValue";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_D:
                    DeviceKindDescription = "DALIGatewayPID_ChannelD_SetBrightnessValue";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_E:
                    DeviceKindDescription = "DALIGatewayPID_ChannelE_SetBrightnessValue";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_F:
                    DeviceKindDescription = "DALIGatewayPID_ChannelF_SetBrightnessValue";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_G:
                    DeviceKindDescription = "DALIGatewayPID_ChannelG_SetBrightnessValue";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_H:
                    DeviceKindDescription = "DALIGatewayPID_ChannelH_SetBrightnessValue";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_AH:
                    DeviceKindDescription = "DALIGatewayPID_ChannelAH_SetBrightnessValue";
                    break;
                // Unmatched values are looked up as channel A's brightness value.
                default:
                    break;
            }
            return GetAddressByPropertyAndDeviceID(DeviceKindDescription, ID_Device, out Address, true);
        }
        /// <summary>
        /// Counterpart of the brightness getter above: maps to the SetBrightnessValue_State
        /// descriptions, the status property rather than the command.
        /// </summary>
        public bool GetDALIGatewayChannelSetBrightnessValueStateAddress(int ID_Device, BIG.Static.Enum.MelvetoWCS_DALIGatewayChannel Channel, out BIGAddressDB Address)
        {
            // Default and fallback is channel A's brightness state.
            string DeviceKindDescription = "DALIGatewayPID_ChannelA_SetBrightnessValue_State";

            switch (Channel)
            {
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_A:
                    DeviceKindDescription = "DALIGatewayPID_ChannelA_SetBrightnessValue_State";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_B:
                    DeviceKindDescription = "DALIGatewayPID_ChannelB_SetBrightnessValue_State";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_C:
                    DeviceKindDescription = "DALIGatewayPID_ChannelC_SetBrightnessValue_State";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_D:
                    DeviceKindDescription = "DALIGatewayPID_ChannelD_SetBrightnessValue_State";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_E:
                    DeviceKindDescription = "DALIGatewayPID_ChannelE_SetBrightnessValue_State";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_F:
                    DeviceKindDescription = "DALIGatewayPID_ChannelF_SetBrightnessValue_State";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_G:
                    DeviceKindDescription = "DALIGatewayPID_ChannelG_SetBrightnessValue_State";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_H:
                    DeviceKindDescription = "DALIGatewayPID_ChannelH_SetBrightnessValue_State";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_AH:
                    DeviceKindDescription = "DALIGatewayPID_ChannelAH_SetBrightnessValue_State";
                    break;
                // Unmatched values keep the channel A state description.
                default:
                    break;
            }
            return GetAddressByPropertyAndDeviceID(DeviceKindDescription, ID_Device, out Address, true);
        }
        /// <summary>
        /// Uses the same per-description count as the DALI version, but only two descriptions are
        /// listed. Only bits 0 (output A) and 1 (output B) are computed; bits 2 to 8 of the
        /// nine-bit array keep their initial false. Presence is judged by OutInfoOnOff, a status
        /// property. Example: a device with an address only for OutputB_OutInfoOnOff gives bit 1
        /// true and every other bit false.
        /// </summary>
        public BitArray GetDimmerActiveChannel(int ID_Device)
        {
            BitArray ret = new BitArray(9);
            List<string> channelDescriptionList = new List<string>();
            int iLen;
            channelDescriptionList.Add("DimmerPID_OutputA_OutInfoOnOff");
            channelDescriptionList.Add("DimmerPID_OutputB_OutInfoOnOff");
            // Two entries mean two database round trips per call.
            for (iLen = 0; iLen < channelDescriptionList.Count; iLen++)
            {
                ret[iLen] = Convert.ToInt32(GetScalarRequestValue(
                                                        "SELECT COUNT(ADDRESSES_DEVICES.ID) FROM DEVICES " +
                                                        "INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON " +
                                                        "MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE=DEVICES.ID_MELVETO_DEVICE " +
                                                        "AND [MELVETO_DEVICE_DEVICE_KIND].FROMDATABANK=1 " +
                                                        "AND MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = " +
                                                        "'" + BIG.Static.Conversion.StrToSQL(channelDescriptionList[iLen]) + "' " +
                                                        "INNER JOIN ADDRESSES_DEVICES " +
                                                        "ON ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION=MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION " +
                                                        "AND ADDRESSES_DEVICES.ID_DEVICE=DEVICES.ID " +
                                                        "WHERE DEVICES.ID=" + ID_Device.ToString())) > 0;

            }
            return ret;
        }
        /// <summary>
        /// Takes the DALI gateway channel enum. Only A and B map to dimmer outputs A and B; every
        /// other value, C to H and AH included, falls back to output A's SwitchOnOff. The
        /// description is resolved to an address by the shared helper.
        /// </summary>
        public bool GetDimmerChannelOnOffAddress(int ID_Device, BIG.Static.Enum.MelvetoWCS_DALIGatewayChannel Channel, out BIGAddressDB Address)
        {
            // The initial value is the fallback for any channel other than B.
            string DeviceKindDescription = "DimmerPID_OutputA_SwitchOnOff";

            switch (Channel)
            {
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_A:
                    DeviceKindDescription = "DimmerPID_OutputA_SwitchOnOff";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_B:
                    DeviceKindDescription = "DimmerPID_OutputB_SwitchOnOff";
                    break;
                // Channels C to H and AH reach this branch and are treated as output A.
                default:
                    break;
            }
            return GetAddressByPropertyAndDeviceID(DeviceKindDescription, ID_Device, out Address, true);
        }
        /// <summary>
        /// Maps to the OutInfoOnOff descriptions, the same property GetDimmerActiveChannel tests. A
        /// set bit there means this lookup has an address to find for that output.
        /// </summary>
        public bool GetDimmerChannelOnOffStateAddress(int ID_Device, BIG.Static.Enum.MelvetoWCS_DALIGatewayChannel Channel, out BIGAddressDB Address)
        {
            // Output A's status description is the default for every value except B.
            string DeviceKindDescription = "DimmerPID_OutputA_OutInfoOnOff";

            switch (Channel)
            {
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_A:
                    DeviceKindDescription = "DimmerPID_OutputA_OutInfoOnOff";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_B:
                    DeviceKindDescription = "DimmerPID_OutputB_OutInfoOnOff";
                    break;
                default:
                    break;
            }
            return GetAddressByPropertyAndDeviceID(DeviceKindDescription, ID_Device, out Address, true);
        }
        /// <summary>
        /// For the dimmer, relative dimming maps to the RelativeSetValue descriptions, with the
        /// same two-output mapping and output A fallback.
        /// </summary>
        public bool GetDimmerChannelRelativeDimmingAddress(int ID_Device, BIG.Static.Enum.MelvetoWCS_DALIGatewayChannel Channel, out BIGAddressDB Address)
        {
            string DeviceKindDescription = "DimmerPID_OutputA_RelativeSetValue";

            switch (Channel)
            {
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_A:
                    DeviceKindDescription = "DimmerPID_OutputA_RelativeSetValue";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_B:
                    DeviceKindDescription = "DimmerPID_OutputB_RelativeSetValue";
                    break;
                default:
                    break;
            }
            return GetAddressByPropertyAndDeviceID(DeviceKindDescription, ID_Device, out Address, true);
        }
        /// <summary>
        /// For the dimmer, the brightness value maps to the AbsoluteSetValue descriptions, using
        /// the A/B mapping and output A fallback.
        /// </summary>
        public bool GetDimmerChannelSetBrightnessValueAddress(int ID_Device, BIG.Static.Enum.MelvetoWCS_DALIGatewayChannel Channel, out BIGAddressDB Address)
        {
            string DeviceKindDescription = "DimmerPID_OutputA_AbsoluteSetValue";

            switch (Channel)
            {
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_A:
                    DeviceKindDescription = "DimmerPID_OutputA_AbsoluteSetValue";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_B:
                    DeviceKindDescription = "DimmerPID_OutputB_AbsoluteSetValue";
                    break;
                default:
                    break;
            }
            return GetAddressByPropertyAndDeviceID(DeviceKindDescription, ID_Device, out Address, true);
        }
        /// <summary>
        /// For the dimmer, the brightness state maps to OutInfoAbsoluteValue. Only output B is
        /// mapped away from the output A default.
        /// </summary>
        public bool GetDimmerChannelSetBrightnessValueStateAddress(int ID_Device, BIG.Static.Enum.MelvetoWCS_DALIGatewayChannel Channel, out BIGAddressDB Address)
        {
            string DeviceKindDescription = "DimmerPID_OutputA_OutInfoAbsoluteValue";

            switch (Channel)
            {
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_A:
                    DeviceKindDescription = "DimmerPID_OutputA_OutInfoAbsoluteValue";
                    break;
                case MelvetoWCS_DALIGatewayChannel.MelvetoWCS_DALIGatewayChannel_B:
                    DeviceKindDescription = "DimmerPID_OutputB_OutInfoAbsoluteValue";
                    break;
                default:
                    break;
            }
            return GetAddressByPropertyAndDeviceID(DeviceKindDescription, ID_Device, out Address, true);

        }


        /// <summary>
        /// Builds an eight-bit mask of which blind/shutter outputs have an address for their
        /// MoveUpDown property. It runs one COUNT query per output, so eight round trips. Example:
        /// addresses only for outputs A and C give bits 0 and 2 true.
        /// </summary>
        public BitArray GetBlindShutterActuatorActiveOutput(int ID_Device)
        {
            // The size of 8 matches the eight entries below. There is no AH-style combined entry
            // here, unlike the DALI mask.
            BitArray ret = new BitArray(8);
            List<string> channelDescriptionList = new List<string>();
            int iLen;
            // List order sets bit order: output A at index 0 through output H at index 7.
            channelDescriptionList.Add("BlindShutterPID_OutputA_MoveUpDown");
            channelDescriptionList.Add("BlindShutterPID_OutputB_MoveUpDown");
            channelDescriptionList.Add("BlindShutterPID_OutputC_MoveUpDown");
            channelDescriptionList.Add("BlindShutterPID_OutputD_MoveUpDown");
            channelDescriptionList.Add("BlindShutterPID_OutputE_MoveUpDown");
            channelDescriptionList.Add("BlindShutterPID_OutputF_MoveUpDown");
            channelDescriptionList.Add("BlindShutterPID_OutputG_MoveUpDown");
            channelDescriptionList.Add("BlindShutterPID_OutputH_MoveUpDown");
            for (iLen = 0; iLen < channelDescriptionList.Count; iLen++)
            {
                // Same query as the other masks. A count above zero for the output's MoveUpDown
                // description marks that output as present.
                ret[iLen] = Convert.ToInt32(GetScalarRequestValue(
                                                        "SELECT COUNT(ADDRESSES_DEVICES.ID) FROM DEVICES " +
                                                        "INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON " +
                                                        "MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE=DEVICES.ID_MELVETO_DEVICE " +
                                                        "AND [MELVETO_DEVICE_DEVICE_KIND].FROMDATABANK=1 " +
                                                        "AND MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = " +
                                                        "'" + BIG.Static.Conversion.StrToSQL(channelDescriptionList[iLen]) + "' " +
                                                        "INNER JOIN ADDRESSES_DEVICES " +
                                                        "ON ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION=MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION " +
                                                        "AND ADDRESSES_DEVICES.ID_DEVICE=DEVICES.ID " +
                                                        "WHERE DEVICES.ID=" + ID_Device.ToString())) > 0;

            }
            return ret;
        }
        /// <summary>
        /// Maps the blind/shutter output enum to its MoveUpDown description and resolves the
        /// device's address for it. This is the same property GetBlindShutterActuatorActiveOutput
        /// tests.
        /// </summary>
        public bool GetBlindShutterActuatorChannelMoveUpDownAddress(int ID_Device, BIG.Static.Enum.MelvetoWCS_BlindShutterActuatorOutput Output, out BIGAddressDB Address)
        {
            // Output A's description is kept for any enum value without a case.
            string DeviceKindDescription = "BlindShutterPID_OutputA_MoveUpDown";

            switch (Output)
            {
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_A:
                    DeviceKindDescription = "BlindShutterPID_OutputA_MoveUpDown";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_B:
                    DeviceKindDescription = "BlindShutterPID_OutputB_MoveUpDown";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_C:
                    DeviceKindDescription = "BlindShutterPID_OutputC_MoveUpDown";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_D:
                    DeviceKindDescription = "BlindShutterPID_OutputD_MoveUpDown";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_E:
                    DeviceKindDescription = "BlindShutterPID_OutputE_MoveUpDown";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_F:
                    DeviceKindDescription = "BlindShutterPID_OutputF_MoveUpDown";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_G:
                    DeviceKindDescription = "BlindShutterPID_OutputG_MoveUpDown";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_H:
                    DeviceKindDescription = "BlindShutterPID_OutputH_MoveUpDown";
                    break;
                // Values outside A to H fall through here and are looked up as output A.
                default:
                    break;
            }
            return GetAddressByPropertyAndDeviceID(DeviceKindDescription, ID_Device, out Address, true);
        }
        /// <summary>
        /// Maps the output to its SlatAdjust_Stop description and resolves that address for the
        /// device, with the same output A fallback.
        /// </summary>
        public bool GetBlindShutterActuatorChannelSlatAdjustStopAddress(int ID_Device, BIG.Static.Enum.MelvetoWCS_BlindShutterActuatorOutput Output, out BIGAddressDB Address)
        {
            string DeviceKindDescription = "BlindShutterPID_OutputA_SlatAdjust_Stop";

            switch (Output)
            {
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_A:
                    DeviceKindDescription = "BlindShutterPID_OutputA_SlatAdjust_Stop";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_B:
                    DeviceKindDescription = "BlindShutterPID_OutputB_SlatAdjust_Stop";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_C:
                    DeviceKindDescription = "BlindShutterPID_OutputC_SlatAdjust_Stop";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_D:
                    DeviceKindDescription = "BlindShutterPID_OutputD_SlatAdjust_Stop";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_E:
                    DeviceKindDescription = "BlindShutterPID_OutputE_SlatAdjust_Stop";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_F:
                    DeviceKindDescription = "BlindShutterPID_OutputF_SlatAdjust_Stop";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_G:
                    DeviceKindDescription = "BlindShutterPID_OutputG_SlatAdjust_Stop";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_H:
                    DeviceKindDescription = "BlindShutterPID_OutputH_SlatAdjust_Stop";
                    break;
                // Unmatched values keep OutputA_SlatAdjust_Stop.
                default:
                    break;
            }
            return GetAddressByPropertyAndDeviceID(DeviceKindDescription, ID_Device, out Address, true);
        }
        /// <summary>
        /// Maps the output to its MoveToPositionHeight description and passes it with the device ID
        /// to the shared address helper.
        /// </summary>
        public bool GetBlindShutterActuatorChannelMoveToPositionHeightAddress(int ID_Device, BIG.Static.Enum.MelvetoWCS_BlindShutterActuatorOutput Output, out BIGAddressDB Address)
        {
            string DeviceKindDescription = "BlindShutterPID_OutputA_MoveToPositionHeight";

            switch (Output)
            {
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_A:
                    DeviceKindDescription = "BlindShutterPID_OutputA_MoveToPositionHeight";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_B:
                    DeviceKindDescription = "BlindShutterPID_OutputB_MoveToPositionHeight";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_C:
                    DeviceKindDescription = "BlindShutterPID_OutputC_MoveToPositionHeight";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_D:
                    DeviceKindDescription = "BlindShutterPID_OutputD_MoveToPositionHeight";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_E:
                    DeviceKindDescription = "BlindShutterPID_OutputE_MoveToPositionHeight";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_F:
                    DeviceKindDescription = "BlindShutterPID_OutputF_MoveToPositionHeight";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_G:
                    DeviceKindDescription = "BlindShutterPID_OutputG_MoveToPositionHeight";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_H:
                    DeviceKindDescription = "BlindShutterPID_OutputH_MoveToPositionHeight";
                    break;
                // Unmatched values are looked up as output A's position-height property.
                default:
                    break;
            }
            return GetAddressByPropertyAndDeviceID(DeviceKindDescription, ID_Device, out Address, true);
        }

        /// <summary>
        /// Maps the output to its StatusHeight description, the reported-height property rather
        /// than a move command. Unknown outputs resolve to output A.
        /// </summary>
        public bool GetBlindShutterActuatorChannelStatusHeightAddress(int ID_Device, BIG.Static.Enum.MelvetoWCS_BlindShutterActuatorOutput Output, out BIGAddressDB Address)
        {
            string DeviceKindDescription = "BlindShutterPID_OutputA_StatusHeight";

            switch (Output)
            {
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_A:
                    DeviceKindDescription = "BlindShutterPID_OutputA_StatusHeight";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_B:
                    DeviceKindDescription = "BlindShutterPID_OutputB_StatusHeight";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_C:
                    DeviceKindDescription = "BlindShutterPID_OutputC_StatusHeight";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_D:
                    DeviceKindDescription = "BlindShutterPID_OutputD_StatusHeight";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_E:
                    DeviceKindDescription = "BlindShutterPID_OutputE_StatusHeight";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_F:
                    DeviceKindDescription = "BlindShutterPID_OutputF_StatusHeight";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_G:
                    DeviceKindDescription = "BlindShutterPID_OutputG_StatusHeight";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_H:
                    DeviceKindDescription = "BlindShutterPID_OutputH_StatusHeight";
                    break;
                // Values outside A to H keep OutputA_StatusHeight.
                default:
                    break;
            }
            return GetAddressByPropertyAndDeviceID(DeviceKindDescription, ID_Device, out Address, true);
        }

        /// <summary>
        /// Maps the output to its StatusSlat description and resolves the address through
        /// GetAddressByPropertyAndDeviceID, returning the helper's bool and out address unchanged.
        /// </summary>
        public bool GetBlindShutterActuatorChannelStatusSlatAddress(int ID_Device, BIG.Static.Enum.MelvetoWCS_BlindShutterActuatorOutput Output, out BIGAddressDB Address)
        {
            string DeviceKindDescription = "BlindShutterPID_OutputA_StatusSlat";

            switch (Output)
            {
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_A:
                    DeviceKindDescription = "BlindShutterPID_OutputA_StatusSlat";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_B:
                    DeviceKindDescription = "BlindShutterPID_OutputB_StatusSlat";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_C:
                    DeviceKindDescription = "BlindShutterPID_OutputC_StatusSlat";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_D:
                    DeviceKindDescription = "BlindShutterPID_OutputD_StatusSlat";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_E:
                    DeviceKindDescription = "BlindShutterPID_OutputE_StatusSlat";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_F:
                    DeviceKindDescription = "BlindShutterPID_OutputF_StatusSlat";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_G:
                    DeviceKindDescription = "BlindShutterPID_OutputG_StatusSlat";
                    break;
                case MelvetoWCS_BlindShutterActuatorOutput.MelvetoWCS_BlindShutterActuatorOutput_H:
                    DeviceKindDescription = "BlindShutterPID_OutputH_StatusSlat";
                    break;
                // Unmatched values keep OutputA_StatusSlat from the top of the method.
                default:
                    break;
            }
            return GetAddressByPropertyAndDeviceID(DeviceKindDescription, ID_Device, out Address, true);
        }
    }
}
