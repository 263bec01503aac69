/*
 * Maintains ENVIRONMENT_ADDRESSES links, each tying an environment to an address under a
 * PROPERTY_IDENTIFICATION role and a GROUP_INDEX. One method stamps roles in bulk through a fixed
 * sequence of SQL updates guarded by a SETTINGS flag. The read helpers layer from a WHERE
 * fragment, to a select joined to ADDRESSES, to a reader loop that maps each row through
 * EnvironmentAddressData. The add and remove helpers turn a room-status column number into a role
 * name through ADDRESS_FUNCTION, look for a link with the same environment, role and group index,
 * and then either repoint the first match or save a new record. AutoFillRoomStatusAddresses and
 * DuplicateAddressRoomStatusFromFunction feed query results into those helpers, so they depend on
 * the column-to-name mapping staying consistent in both directions.
 */
using BIG.Database;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using BIG.Shared.Classes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BIG.Static;

namespace BIG.Database
{
    public partial class BIGQuery
    {

		/// <summary>
		/// Runs the role updates only when forceReload is true or the
		/// LoadedAddressesRoleInEnvironment setting reads false. When the updates run, they go in a
		/// fixed order: first clear the roles, then set the holder roles, the kind-based roles, the
		/// relay roles and finally the thermostat roles. Each later statement overwrites the role
		/// of any link it matches, so this order decides precedence. Returns false only when an
		/// exception is caught.
		/// </summary>
		public bool UpdatePropertyIdentificationInEnvironmentAddresses(int IDMelvetoHolderDevice, int IDStandAloneHolder, bool forceReload)
        {
            // Starts as true, so a call that skips the work because the flag is already set still
            // reports success.
            bool returnValue = true;
            try
            {
                if (forceReload || (BIG.Static.DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "LoadedAddressesRoleInEnvironment", "VALUE", false, true) == false))
                {
                    // Blanks the role on every link except those whose address belongs to a device
                    // listed in KNOWN_DEVICES as 'Thermostat ByMe'. Those thermostat links keep
                    // their previous role until the last statement rewrites them.
                    this.ExecuteNonQueryRequest("UPDATE ENVIRONMENT_ADDRESSES SET PROPERTY_IDENTIFICATION = '' \r\n" +
                        "                        WHERE ENVIRONMENT_ADDRESSES.ID_ADDRESS NOT IN \r\n" +
                        "                                    (SELECT ID_ADDRESS FROM [ADDRESSES_DEVICES] \r\n" +
                        "                                    INNER JOIN DEVICES ON DEVICES.ID = [ADDRESSES_DEVICES].ID_DEVICE \r\n" +
                        "                                    INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID \r\n" +
                        "                                    WHERE KNOWN_DEVICES.DEVICE_DESCRIPTION = 'Thermostat ByMe')", 30);

                    // Holder roles: R1 collects addresses flagged SEND_FLAG = 1 on devices of type
                    // IDMelvetoHolderDevice whose role description is HolderPID_AccessType1 to 7
                    // or HolderPID_Energy. The update uses only ID_ENVIRONMENT, ID and PROPERTY
                    // from R1. The WHERE compares text keys, so environment 12 with address 345
                    // becomes '12_345', and only pairs present in R1 are touched. TOP 1 keeps the
                    // scalar subquery to one value when an address carries several matching roles.
                    this.ExecuteNonQueryRequest(";WITH R1 AS" +
                    " (SELECT distinct ENVIRONMENT_DEVICES.ID_ENVIRONMENT, MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] as PROPERTY, "
                    + " ADDRESSES.ID, ADDRESSES.[ADDRESS], ADDRESSES.INSTANCEGUID, ADDRESSES.id_device_kind, ADDRESSES.NAME, "
                    + "ADDRESSES.NAME AS FULL_NAME, HILEVELDATAFORMAT, " +
                        " LASTTECHVALUE, LASTVALUE, LASTVALUE_TIMESTAMP, "
                    + " '' as N_ROOM, '' AS CUSTOM_DESCRIPTION, "
                    + " DEVICE_KINDS.[STATES], DEVICE_KINDS.[STATES_1031], DEVICE_KINDS.[STATES_1033], DEVICE_KINDS.[STATES_1034], DEVICE_KINDS.[STATES_1036] "
                    + " FROM ENVIRONMENT_DEVICES "
                    + " INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID "
                    + " INNER JOIN ADDRESSES_DEVICES ON DEVICES.ID = ADDRESSES_DEVICES.ID_DEVICE "
                    + " INNER JOIN ADDRESSES ON ADDRESSES_DEVICES.ID_ADDRESS = ADDRESSES.ID "
                    + " INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION = ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION AND "
                    + " MELVETO_DEVICE_DEVICE_KIND.ID_DEVICE_KIND = ADDRESSES.ID_DEVICE_KIND "
                    + " INNER JOIN DEVICE_KINDS ON DEVICE_KINDS.ID = ADDRESSES.ID_DEVICE_KIND "
                    + " WHERE(DEVICES.ID_MELVETO_DEVICE = " + IDMelvetoHolderDevice.ToString() + ") "
                    + " AND " +
                    " (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] in"
                    + "("
                    + "'HolderPID_AccessType1', 'HolderPID_AccessType2', 'HolderPID_AccessType3', 'HolderPID_AccessType4', 'HolderPID_AccessType5', 'HolderPID_AccessType6', 'HolderPID_AccessType7', "
                        + "'HolderPID_Energy' "
                    + ")) AND ADDRESSES_DEVICES.SEND_FLAG = 1"
                    + ") "
                    + " Update ENVIRONMENT_ADDRESSES SET PROPERTY_IDENTIFICATION = (SELECT TOP 1 R1.PROPERTY FROM R1 WHERE ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT = R1.ID_ENVIRONMENT AND ENVIRONMENT_ADDRESSES.ID_ADDRESS = r1.ID) "
                    + " WHERE CAST(ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT AS VARCHAR(100)) +'_' + CAST(ENVIRONMENT_ADDRESSES.ID_ADDRESS AS VARCHAR(100)) "
                    + " IN(SELECT CAST(R1.ID_ENVIRONMENT AS VARCHAR(100)) + '_' + CAST(R1.ID AS VARCHAR(100)) FROM R1)", 30);

                    // Kind-based roles: every linked address of device kind 72 gets 'DoNotDisturb'
                    // and every one of kind 6 gets 'WindowOpen', whatever device it belongs to.
                    // Every other R1 column comes from that address or its kind, so DISTINCT
                    // leaves one row per environment/address pair and the subquery needs no TOP 1.
                    this.ExecuteNonQueryRequest(";WITH R1 AS " +
                    " (SELECT distinct ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT, CASE WHEN ID_DEVICE_KIND = 72 THEN 'DoNotDisturb' ELSE 'WindowOpen' END as PROPERTY, ADDRESSES.ID, ADDRESSES.[ADDRESS], ADDRESSES.INSTANCEGUID, "
                    + " ADDRESSES.NAME, ADDRESSES.NAME AS FULL_NAME, HILEVELDATAFORMAT, " +
                    " LASTTECHVALUE, LASTVALUE, LASTVALUE_TIMESTAMP, ADDRESSES.ID_Device_Kind, '' as N_ROOM, '' AS CUSTOM_DESCRIPTION, " +
                    " DEVICE_KINDS.[STATES], DEVICE_KINDS.[STATES_1031], DEVICE_KINDS.[STATES_1033], DEVICE_KINDS.[STATES_1034], DEVICE_KINDS.[STATES_1036] " +
                    " FROM ENVIRONMENT_ADDRESSES " +
                    " INNER JOIN ADDRESSES ON ENVIRONMENT_ADDRESSES.ID_ADDRESS = ADDRESSES.ID " +
                    " INNER JOIN DEVICE_KINDS ON DEVICE_KINDS.ID = ADDRESSES.ID_DEVICE_KIND " +
                    " WHERE(Addresses.ID_Device_Kind in (72, 6))" +
                    ") " +
                    " Update ENVIRONMENT_ADDRESSES SET PROPERTY_IDENTIFICATION = (SELECT R1.PROPERTY FROM R1 WHERE ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT = R1.ID_ENVIRONMENT AND ENVIRONMENT_ADDRESSES.ID_ADDRESS = r1.ID) " +
                    " WHERE CAST(ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT AS VARCHAR(100)) +'_' + CAST(ENVIRONMENT_ADDRESSES.ID_ADDRESS AS VARCHAR(100)) " +
                        "IN(SELECT CAST(R1.ID_ENVIRONMENT AS VARCHAR(100)) + '_' + CAST(R1.ID AS VARCHAR(100)) FROM R1)", 30);

                    // Relay roles for devices of type IDStandAloneHolder: an address whose
                    // INSTANCEGUID matches the device and whose ADDRESS equals the device's
                    // ACCESS_CODE becomes 'Rele1', and one equal to GUEST_DATA becomes 'Rele2'. If
                    // a single address matched both branches, UNION would keep two rows with
                    // different roles. The subquery would then return more than one value, SQL
                    // Server would raise an error, and the catch below would return false.
                    this.ExecuteNonQueryRequest(";with R1 AS(" +
                        "(SELECT ENVIRONMENT_DEVICES.ID_ENVIRONMENT, ADDRESSES.ID, 'Rele1' as Property FROM DEVICES" +
                        " INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID" +
                        " inner join ADDRESSES on DEVICES.INSTANCEGUID = ADDRESSES.INSTANCEGUID and DEVICES.ACCESS_CODE = ADDRESSES.ADDRESS" +
                        " WHERE DEVICES.ID_MELVETO_DEVICE = " + IDStandAloneHolder.ToString() + ")" +
                        " union" +
                        " (SELECT ENVIRONMENT_DEVICES.ID_ENVIRONMENT, ADDRESSES.ID, 'Rele2' as Property FROM DEVICES" +
                        " INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID" +
                        " inner join ADDRESSES on DEVICES.INSTANCEGUID = ADDRESSES.INSTANCEGUID and DEVICES.GUEST_DATA = ADDRESSES.ADDRESS" +
                        " WHERE DEVICES.ID_MELVETO_DEVICE = " + IDStandAloneHolder.ToString() + "))" +
                        " Update ENVIRONMENT_ADDRESSES SET PROPERTY_IDENTIFICATION = (SELECT R1.PROPERTY FROM R1 WHERE ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT = R1.ID_ENVIRONMENT AND ENVIRONMENT_ADDRESSES.ID_ADDRESS = r1.ID) " +
                        " WHERE CAST(ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT AS VARCHAR(100)) +'_' + CAST(ENVIRONMENT_ADDRESSES.ID_ADDRESS AS VARCHAR(100)) " +
                        "IN(SELECT CAST(R1.ID_ENVIRONMENT AS VARCHAR(100)) + '_' + CAST(R1.ID AS VARCHAR(100)) FROM R1) " , 30);

                    // Thermostat roles come last, so they win over earlier steps for the same
                    // link. N_ROOM is 1 for '_B_' descriptions, meaning the second thermostat, and
                    // 0 otherwise. This column is computed but the update only uses PROPERTY. The
                    // CTE also joins on ID_MELVETO_DEVICE, so a description only matches for its
                    // own device type.
                    this.ExecuteNonQueryRequest(";WITH R1 AS " +
                    " (SELECT distinct ENVIRONMENT_DEVICES.ID_ENVIRONMENT, "
                    + "MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] as PROPERTY, " +
                    " ADDRESSES.ID, ADDRESSES.[ADDRESS], ADDRESSES.INSTANCEGUID,  " +
                      " ADDRESSES.NAME,  " +
                      " ADDRESSES.NAME AS FULL_NAME, HILEVELDATAFORMAT, LASTTECHVALUE, LASTVALUE, LASTVALUE_TIMESTAMP, " +
                      " CASE WHEN MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] LIKE '%_B_%' THEN 1 ELSE 0 END as N_ROOM, " +
                      " '' AS CUSTOM_DESCRIPTION, " +
                      " DEVICE_KINDS.[STATES], DEVICE_KINDS.[STATES_1031], DEVICE_KINDS.[STATES_1033], " +
                      " DEVICE_KINDS.[STATES_1034], DEVICE_KINDS.[STATES_1036] " +
                      " FROM ADDRESSES_DEVICES " +
                      " INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = ADDRESSES_DEVICES.ID_DEVICE " +
                      " INNER JOIN DEVICES ON ADDRESSES_DEVICES.ID_DEVICE = DEVICES.ID " +
                      " INNER JOIN ADDRESSES ON ADDRESSES_DEVICES.ID_ADDRESS = ADDRESSES.ID " +
                      " INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION = ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION AND " +
                      " MELVETO_DEVICE_DEVICE_KIND.ID_DEVICE_KIND = ADDRESSES.ID_DEVICE_KIND AND MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE = DEVICES.ID_MELVETO_DEVICE " +
                      " INNER JOIN DEVICE_KINDS ON DEVICE_KINDS.ID = ADDRESSES.ID_DEVICE_KIND " +
                      " WHERE (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] in " +

                        "( 'ThermostatPID_ActualTemperature', 'ThermostatPID_ActualSetpoint', 'ThermostatPID_ThermostatMode', 'ThermostatPID_ThermostatModeState', " +

                        "'ThermostatPID_TemperatureAutomaticManual', 'ThermostatPID_FancoilAutomaticManual', " +
                        "'ThermostatPID_SummerWinter', 'ThermostatPID_SummerWinterState', 'ThermostatPID_FanInputForceSpeedAuto', " +
                         "'ThermostatPID_MidSeason_State', 'ThermostatPID_SetpointConfortSummer', " +
                        "'ThermostatPID_SetpointConfortWinter', 'ThermostatPID_SetpointStandbySummer', 'ThermostatPID_SetpointStandbyWinter', " +
                        "'ThermostatPID_SetpointEconomySummer', 'ThermostatPID_SetpointEconomyWinter', 'ThermostatPID_SetpointProtectSummer', " +
                        "'ThermostatPID_SetpointProtectWinter', 'ThermostatPID_FanInputForceMaxProportionalSpeed', 'ThermostatPID_FanInputForceSpeedOff', " +
                        "'ThermostatPID_FanInputForceSpeed1', 'ThermostatPID_FanInputForceSpeed2', 'ThermostatPID_FanInputForceSpeed3', " +
                        "'ThermostatPID_FanOutputProportionalSpeed', 'ThermostatPID_FanOutputSpeedOff', 'ThermostatPID_FanOutputSpeed1', " +
                        "'ThermostatPID_FanOutputSpeed2', 'ThermostatPID_FanOutputSpeed3', 'ThermostatPID_ActualSetpointSet', 'ThermostatPID_SetpointShift', " +
                        " 'ThermostatPID_B_ActualTemperature', 'ThermostatPID_B_ThermostatMode', " +
                        "'ThermostatPID_B_ThermostatModeState', 'ThermostatPID_B_TemperatureAutomaticManual', 'ThermostatPID_B_FancoilAutomaticManual', " +
                        "'ThermostatPID_B_ActualSetpoint',  'ThermostatPID_B_SummerWinter', 'ThermostatPID_B_FanInputForceSpeedAuto', " +
                        "'ThermostatPID_B_SummerWinterState',  'ThermostatPID_B_MidSeason_State', 'ThermostatPID_B_SetpointComfortSummer', " +
                        "'ThermostatPID_B_SetpointComfortWinter', 'ThermostatPID_B_SetpointStandbySummer', 'ThermostatPID_B_SetpointStandbyWinter', " +
                        "'ThermostatPID_B_SetpointEconomySummer', 'ThermostatPID_B_SetpointEconomyWinter', 'ThermostatPID_B_SetpointProtectSummer', " +
                        "'ThermostatPID_B_SetpointProtectWinter', 'ThermostatPID_B_FanInputForceMaxProportionalSpeed', 'ThermostatPID_B_FanInputForceSpeedOff', " +
                        "'ThermostatPID_B_FanInputForceSpeed1', 'ThermostatPID_B_FanInputForceSpeed2', 'ThermostatPID_B_FanInputForceSpeed3', " +
                        "'ThermostatPID_B_FanOutputProportionalSpeed', 'ThermostatPID_B_FanOutputForceSpeedOff', 'ThermostatPID_B_FanOutputSpeed1', " +
                        "'ThermostatPID_B_FanOutputSpeed2', 'ThermostatPID_B_SetpointShift', " +
                        "'ThermostatPID_B_FanOutputSpeed3')"
                        + ")  AND ADDRESSES_DEVICES.SEND_FLAG = 1" +
                            ")" +
                        "  Update ENVIRONMENT_ADDRESSES SET PROPERTY_IDENTIFICATION = (SELECT TOP 1 R1.PROPERTY FROM R1 WHERE ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT = R1.ID_ENVIRONMENT AND ENVIRONMENT_ADDRESSES.ID_ADDRESS = r1.ID) " +
                        "  WHERE CAST(ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT AS VARCHAR(100)) +'_' + CAST(ENVIRONMENT_ADDRESSES.ID_ADDRESS AS VARCHAR(100))" +
                        "  IN(SELECT CAST(R1.ID_ENVIRONMENT AS VARCHAR(100)) + '_' + CAST(R1.ID AS VARCHAR(100)) FROM R1)", 30);

                    // Written only after all five statements have completed. An exception in any
                    // of them jumps past this line, so the flag stays unset and the next call runs
                    // the whole sequence again.
                    BIG.Static.DB.SetDatabaseParameter(_connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "LoadedAddressesRoleInEnvironment", "VALUE", "True");

                }

            }
            catch (Exception ex)
            {
                // Failures are logged only when a logger has been set. Either way the method
                // reports false instead of throwing.
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "UpdatePropertyIdentificationInEnvironmentAddresses, exception: ", ex.Message);
                }
                returnValue = false;

            }
            return returnValue;


        }
        

        
        /// <summary>
        /// Runs the given query text as is and converts every row with EnvironmentAddressData,
        /// which receives the open reader by ref. Returns true only when the query produced at
        /// least one row. Callers treat false as "not found", and false also covers errors.
        /// EnvironmentAddress is never null on return. On an exception it may still hold rows that
        /// were read before the failure.
        /// </summary>
        public bool GetEnvironmentAddressByQuery(string Query, out List<BIGEnvironmentAddressDB> EnvironmentAddress)
        {
            bool returnValue = false;

            // The connection and the reader are declared outside the try so the finally block can
            // close them. The list is assigned first so the out parameter is set on every path.
            SqlConnection cn = new SqlConnection();
            SqlDataReader dr = null;
            EnvironmentAddress = new List<BIGEnvironmentAddressDB>();
            try
            {
                cn.ConnectionString = this._connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cn;
                cmd.CommandType = CommandType.Text;
                cn.Open();
                cmd.CommandText = Query;
                dr = cmd.ExecuteReader();
                // An empty result leaves the list empty and returns false, and the add helpers
                // read that as "no link yet, create one".
                if (dr.HasRows)
                {
                    
                    while (dr.Read())
                    {
                        

                            EnvironmentAddress.Add(EnvironmentAddressData(ref dr));

                    }
                    returnValue = true;

                }
                else
                {
                    returnValue = false;
                }
                // Closes both objects on the normal path. The finally block covers the exception
                // path.
                dr.Close();
                cn.Close();

  
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "GetEnvironmentAddressByQuery", ex.Message);
                }
                returnValue = false;

            }
            finally
            {
                // Closes the reader and the connection only if they are still open, so the normal
                // path's own Close calls are not repeated.
                if ((dr != null))
                {
                    if(!dr.IsClosed)
                    {
                        dr.Close();
                    }
                    
                }

                if ((cn != null))
                {
                    if(cn.State != System.Data.ConnectionState.Closed)
                    {
                        cn.Close();
                    }
                }


            }

            return returnValue;



        }

        /// <summary>
        /// Adds Where verbatim after WHERE in a SELECT * over ENVIRONMENT_ADDRESSES left-joined to
        /// ADDRESSES. Callers must therefore pass a complete condition with literals already
        /// quoted, for example "[ID_ENVIRONMENT] = 5". The LEFT JOIN keeps links whose address row
        /// is missing, with the ADDRESSES columns null.
        /// </summary>
        public bool GetEnvironmentAddressByWhere(string Where, out List<BIGEnvironmentAddressDB> EnvironmentAddress)
        {
            bool returnValue = false;
            // Assigned up front so the out parameter is set even if the inner call throws before
            // assigning it.
            EnvironmentAddress = new List<BIGEnvironmentAddressDB>();
            try
            {
                returnValue = GetEnvironmentAddressByQuery("SELECT * FROM [ENVIRONMENT_ADDRESSES] LEFT join addresses on ENVIRONMENT_ADDRESSES.ID_ADDRESS = ADDRESSES.ID WHERE " + Where, out EnvironmentAddress);


            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "GetEnvironmentAddressByWhere", ex.Message);
                }
                returnValue = false;

            }

            return returnValue;

        }

        /// <summary>
        /// Restituisce gli indirizzi legati ad un immobile
        /// </summary>
        public bool GetEnvironmentAddressByIDAddressIDEnvironment(int IdAddress, int IdEnvironment, out List<BIGEnvironmentAddressDB> EnvironmentAddress, string Property = "")
        {
            // The result mirrors GetEnvironmentAddressByWhere: true only when at least one link
            // matches.
            bool returnValue = false;
            // Starts as null, but the Where helper always replaces it with a list.
            EnvironmentAddress = null;
            try
            {
                // Integers are formatted straight into the filter, so IdEnvironment 4 and
                // IdAddress 17 give "[ID_ENVIRONMENT] = 4 and [ID_ADDRESS] = 17".
                string where = "[ID_ENVIRONMENT] = " + IdEnvironment.ToString() + " and [ID_ADDRESS] = " + IdAddress.ToString();

                // The default "" means any role. A non-empty Property also filters on the role,
                // with single quotes doubled, so O'Neil becomes 'O''Neil'. A null Property passes
                // this test and filters for an empty role, which differs from passing "".
                if(Property != "")
                {
                    where += " and PROPERTY_IDENTIFICATION = '" + (Property ?? "").Replace("'", "''") + "'";

                }


                // The lookup result is returned as is, so an empty match and a query error both
                // give false.
                if (GetEnvironmentAddressByWhere(where, out EnvironmentAddress))

                    returnValue = true;


            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "GetEnvironmentAddressByIDAddressIDEnvironment", ex.Message);
                }
                returnValue = false;

            }

            return returnValue;

        }


        /// <summary>
        /// Finds the links for one environment, role and group index. The add and remove helpers
        /// use it as their existence test, so true means at least one such link is stored. A null
        /// Property is searched as an empty role.
        /// </summary>
        public bool GetEnvironmentAddressByIDEnvironmentPropertyGroupIndex( int IdEnvironment, string Property, int GroupIndex, out List<BIGEnvironmentAddressDB> EnvironmentAddress)
        {
            bool returnValue = false;
            EnvironmentAddress = null;
            try
            {
                // For example, environment 3, role HolderPID_Energy and group 0 give "
                // [ID_ENVIRONMENT] = 3 and PROPERTY_IDENTIFICATION = 'HolderPID_Energy' AND
                // GROUP_INDEX = 0".
                string where =  " [ID_ENVIRONMENT] = " + IdEnvironment.ToString() + " and PROPERTY_IDENTIFICATION = '" + (Property ?? "").Replace("'", "''") + "' AND GROUP_INDEX = " + GroupIndex.ToString();
                
                returnValue = GetEnvironmentAddressByWhere(where, out EnvironmentAddress);

            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "GetEnvironmentAddressByIDEnvironmentPropertyGroupIndex", ex.Message);
                }
                returnValue = false;

            }

            return returnValue;

        }

        /// <summary>
        /// Upserts the link keyed by environment, role and group index, where the role comes from a
        /// room-status column number and the address is found by its instance GUID and address
        /// text. If no address matches, the method logs and stores nothing. Exceptions are logged
        /// and not rethrown, so callers cannot tell that a save failed.
        /// </summary>
        public void AddEnvironmentAddressWithProperty(int IdEnvironment, int PropertyIdentificationCol, string InstanceGUID, string Address, int GroupIndex, string CurrentUserNameEdit)
        {
            try
            {

                List<BIGEnvironmentAddressDB> EnvironmentAddress = null;
                
                // Converts the column number into the role name stored in PROPERTY_IDENTIFICATION
                // by looking it up in ADDRESS_FUNCTION.
                string PropertyIdentificationString = this.GetPropertyIdentificationFromRoomStatusColumns(PropertyIdentificationCol);

                BIGAddressDB a;

                // The address has to exist before any link is written, because the link stores
                // only its ID, a.ID.
                if (GetAddressByInstanceGUIDAndAddress(Address, InstanceGUID, out a))
                {
                    // False, meaning no row or a lookup error, creates a new link. True repoints
                    // an existing link to this address.
                    if (!GetEnvironmentAddressByIDEnvironmentPropertyGroupIndex(IdEnvironment, PropertyIdentificationString, GroupIndex, out EnvironmentAddress))
                    {

                        // The new record takes environment, address ID, role name and group index,
                        // and it is written only by SaveChanges.
                        var addressEnvironment = new BIGEnvironmentAddressDB(_connectionString, true) {
                            IDAddress = a.ID,
                            IDEnvironment = IdEnvironment,
                            PropertyIdentification = PropertyIdentificationString,
                            GroupIndex = GroupIndex };

                        addressEnvironment.SaveChanges(CurrentUserNameEdit);
                      
                    }
                    else
                    {

                        // Only the first matching link is repointed. If several links share the
                        // key, the others keep their old address.
                        EnvironmentAddress[0].IDAddress = a.ID;
                        EnvironmentAddress[0].SaveChanges(CurrentUserNameEdit);


                    }


                }
                else
                {
                    if (_bigLogger != null)
                    {
                        _bigLogger.Log(99, this.GetType().Name, "AddEnvironmentAddressWithProperty", "Address " + InstanceGUID + "_" + Address + " not found");
                    }

                }




            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "AddEnvironmentAddressWithProperty", ex.Message);
                }

            }


        }


        /// <summary>
        /// The same upsert as AddEnvironmentAddressWithProperty, but the address is given by ID, so
        /// no address lookup is done and nothing checks that the ID exists.
        /// AutoFillRoomStatusAddresses calls it for every row it accepts.
        /// </summary>
        public void AddEnvironmentAddressWithPropertyID(int IdEnvironment, int PropertyIdentificationCol, int IdAddress, int GroupIndex, string CurrentUserNameEdit)
        {
            try
            {

                List<BIGEnvironmentAddressDB> EnvironmentAddress = null;

                string PropertyIdentificationString = this.GetPropertyIdentificationFromRoomStatusColumns(PropertyIdentificationCol);
                // A missing link, or a lookup that fails, leads to an insert. Otherwise the first
                // existing link is updated.
                if (!GetEnvironmentAddressByIDEnvironmentPropertyGroupIndex(IdEnvironment, PropertyIdentificationString, GroupIndex, out EnvironmentAddress))
                {


                    var addressEnvironment = new BIGEnvironmentAddressDB(_connectionString, true)
                    {
                        IDAddress = IdAddress,
                        IDEnvironment = IdEnvironment,
                        PropertyIdentification = PropertyIdentificationString,
                        GroupIndex = GroupIndex
                    };

                    addressEnvironment.SaveChanges(CurrentUserNameEdit);



                }
                else
                {

                    // Only index 0 is changed; any further duplicates with the same key are left
                    // as they are.
                    EnvironmentAddress[0].IDAddress = IdAddress;
                    EnvironmentAddress[0].SaveChanges(CurrentUserNameEdit);


                }







            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "AddEnvironmentAddressWithProperty", ex.Message);
                }

            }


        }



        /// <summary>
        /// Deletes every link that has this environment, role and group index. There is no
        /// try/catch here, so exceptions from the column lookup or from Delete reach the caller.
        /// Errors inside the lookup are caught there and simply mean nothing is deleted.
        /// </summary>
        public void RemoveEnvironmentAddressWithProperty(int IdEnvironment, int PropertyIdentificationCol, int GroupIndex, string CurrentUserNameEdit)
        {

            List<BIGEnvironmentAddressDB> EnvironmentAddress = null;
            string PropertyIdentificationString = this.GetPropertyIdentificationFromRoomStatusColumns(PropertyIdentificationCol);
            // False, whether because nothing matched or because of an error, skips the loop, so
            // removing a link that is not there is a no-op.
            if (GetEnvironmentAddressByIDEnvironmentPropertyGroupIndex(IdEnvironment, PropertyIdentificationString, GroupIndex, out EnvironmentAddress))
            {

                for(int i = 0; i <EnvironmentAddress.Count; i++)
                {

                    EnvironmentAddress[i].Delete(CurrentUserNameEdit);



                }


            }


        }

        /// <summary>
        /// For each environment ID in the comma-separated IDEnvToChange, reads the address held in
        /// room-status column ColumnFrom. It derives a new address from it with ChangeMethodString
        /// and stores the result under column ColumnTo with group index 0, as the user "importer".
        /// Returns false only on an exception caught here; failures inside the add helper are
        /// logged there and do not change the result.
        /// </summary>
        public bool DuplicateAddressRoomStatusFromFunction(int ColumnFrom, int ColumnTo, string ChangeMethodString, string IDEnvToChange)
        {
            bool returnValue = true;
            try
            {



                string structAddress = "";

                BIGCustomInterfaceAddress gestAdd;

                List<BIGEnvironmentDB> Environments;

                // Normalises the ID list by splitting on commas, dropping empty entries, trimming,
                // parsing with the invariant culture and joining again. For example, " 5, 12,,7 "
                // becomes "5,12,7". A non-numeric entry throws FormatException, which the catch
                // turns into false.
                string environmentIdList = string.Join(",", IDEnvToChange
                    .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(s => int.Parse(s.Trim(), System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture)));

                // If no environment is found, the loop is skipped and the method still returns
                // true.
                if (GetEnvironmentsByWhereClauseWithRoomStatus(" ENVIRONMENT.ID IN (" + environmentIdList + ")", out Environments))
                {

                    for (int i = 0; i < Environments.Count; i++)
                    {

                        // Environments whose source column is null or blank are skipped.
                        structAddress = Environments[i].GetRoomStatusAddresses(ColumnFrom);
                        if ((structAddress != null) && (structAddress.Trim() != ""))
                        {
                            string InstanceGuidString = "";
                            string AddressString = "";


                            // After a successful split, the last '_'-separated segment of the
                            // instance GUID text is dropped, so "A_B_C" becomes "A_B" and a value
                            // with no underscore becomes "". If the split fails, both strings stay
                            // "" and processing continues with them.
                            if(BIG.Static.BIG.AddressSplit(structAddress, out InstanceGuidString, out AddressString))
                            {


                                InstanceGuidString = string.Join("_", InstanceGuidString.Split('_').Take(InstanceGuidString.Split('_').Length - 1));

                            }

                            // structAddress is reused to hold the derived address that is passed
                            // to Address2Address.
                            structAddress = BIG.Static.BIG.GetNewAddressOnAddressAndChangeMethodString(InstanceGuidString, ChangeMethodString);


                            // Only gestAdd.Address is used afterwards.
                            gestAdd = Address2Address(AddressString, structAddress, "");


                            // AddressString fills the InstanceGUID argument and gestAdd.Address
                            // fills the Address argument. The add helper searches for an existing
                            // address with these values and only logs when it finds none.
                            this.AddEnvironmentAddressWithProperty(Environments[i].ID, ColumnTo, AddressString, gestAdd.Address, 0, "importer");

                        }


                    }


                }


            }
            catch (Exception ex)
            {

                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "DuplicateAddressRoomStatusFromFunction", ex.Message);
                }
                returnValue = false;
            }
            return returnValue;



        }

        /// <summary>
        /// Maps a room-status column number to its role name by reading ADDRESS_FUNCTION.NAME where
        /// [COLUMN] equals it. The number is formatted directly into the SQL, and the result is
        /// cast to string.
        /// </summary>
        public string GetPropertyIdentificationFromRoomStatusColumns(int PropertyIdentificationCol)
        {



            return (string)this.ExecuteQueryRequest("SELECT NAME FROM ADDRESS_FUNCTION WHERE [COLUMN] = " + PropertyIdentificationCol.ToString(), 30);




        }

        /// <summary>
        /// The reverse mapping: returns the ADDRESS_FUNCTION column whose NAME equals the role,
        /// with single quotes doubled and null searched as ''. AutoFillRoomStatusAddresses passes
        /// its output to AddEnvironmentAddressWithPropertyID, which maps it back to a name with
        /// GetPropertyIdentificationFromRoomStatusColumns.
        /// </summary>
        public int GetRoomStatusColumnsFromPropertyIdentificationAndGroupIndex(string PropertyIdentification, int GroupIndex)
        {



            return this.ExecuteScalarRequest("SELECT [COLUMN] FROM ADDRESS_FUNCTION WHERE NAME = '" + (PropertyIdentification ?? "").Replace("'", "''") + "'", 30);




        }


        /// <summary>
        /// Auto riempimento degli indirizzi di stato camera
        /// </summary>
        public bool AutoFillRoomStatusAddresses()
        {
            // Becomes true once the query returns any rows, even if individual upserts fail,
            // because the add helper logs and swallows its own errors.
            bool returnValue = false;



            SqlConnection cn = new SqlConnection();
            SqlDataReader dr = null;

            // State carried across rows: EnvironmentID is the environment being scanned, while
            // GroupInd1 and GroupInd2 hold the device IDs already given group 1 and group 2 in it
            // (0 means not yet taken). GroupIndex is the group chosen for the current row.
            int GroupInd1 = 0, GroupInd2 = 0, GroupIndex = 0, EnvironmentID = 0;
            try
            {
                cn.ConnectionString = this._connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cn;
                cmd.CommandType = CommandType.Text;
                cn.Open();
                // Lists every linked address whose role is one of the holder, reader or thermostat
                // descriptions, with DEVICES.ID returned as GROUPINDEX. Sorting by environment and
                // then device means all rows of one environment arrive together and each device's
                // rows are contiguous. The grouping logic below depends on this order.
                cmd.CommandText = "select ENVIRONMENT.ID AS ID_ENVIRONMENT, ENVIRONMENT.N_ROOM, ADDRESSES.ID AS ID_ADDRESS, ADDRESSES.NAME AS ADDRESSNAME, " +
                    " DEVICES.ID AS GROUPINDEX , MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION AS PROPERTYNAME " +
                    "from ADDRESSES INNER JOIN ADDRESSES_DEVICES ON ADDRESSES.ID = ADDRESSES_DEVICES.ID_ADDRESS " +
                    "INNER JOIN DEVICES ON ADDRESSES_DEVICES.ID_DEVICE = DEVICES.ID " +
                    "INNER JOIN ENVIRONMENT_DEVICES ON DEVICES.ID = ENVIRONMENT_DEVICES.ID_DEVICE  " +
                    "INNER JOIN ENVIRONMENT ON ENVIRONMENT_DEVICES.ID_ENVIRONMENT = ENVIRONMENT.ID  " +
                    "INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION = ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION AND  " +
                    "MELVETO_DEVICE_DEVICE_KIND.ID_DEVICE_KIND = ADDRESSES.ID_DEVICE_KIND and MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE = devices.ID_MELVETO_DEVICE  " +
                    "where(MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION = 'HolderPID_Energy') OR " +
                    "      (MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION = 'ReaderPID_ValidAccess') OR " +
                    "      (MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION = 'HolderPID_ValidAccess') OR " +
                    "      (MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION = 'ThermostatPID_ThermostatModeState') OR " +
                    "      (MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION = 'ThermostatPID_SummerWinterState') OR " +
                    "      (MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION = 'ThermostatPID_Comfort_State') OR " +
                    "      (MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION = 'ThermostatPID_Economy_State') OR " +
                    "      (MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION = 'ThermostatPID_Protect_State') OR " +
                    "      (MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION = 'ThermostatPID_WindowSwitch') OR " +
                    "      (MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION = 'ThermostatPID_ActualTemperature') OR " +
                    "      (MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION = 'ThermostatPID_ActualSetpoint') OR " +
                    "      (MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION = 'ThermostatPID_SetpointConfortWinter') OR " +
                    "      (MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION = 'ThermostatPID_SetpointStandbyWinter') OR  " +
                    "      (MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION = 'ThermostatPID_SetpointEconomyWinter') OR " +
                    "      (MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION = 'ThermostatPID_SetpointProtectWinter') OR " +
                    "      (MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION = 'ThermostatPID_SetpointEconomySummer') OR " +
                    "      (MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION = 'ThermostatPID_SetpointProtectSummer') OR " +
                    "      (MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION = 'ThermostatPID_SetpointConfortSummer') OR " +
                    "      (MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION = 'ThermostatPID_SetpointStandbySummer') or " +
                    "      (MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION = 'ThermostatPID_FanOutputSpeed1') OR " +
                    "      (MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION = 'ThermostatPID_FanOutputSpeed2') OR " +
                    "      (MELVETO_DEVICE_DEVICE_KIND.DESCRIPTION = 'ThermostatPID_FanOutputSpeed3')  " +
                    "ORDER BY ID_ENVIRONMENT, GROUPINDEX, PROPERTYNAME ";

                dr = cmd.ExecuteReader();
                if (dr.HasRows)
                {

                    while (dr.Read())
                    {

                        // Thermostat roles are grouped per device into slot 1 or 2, while every
                        // other role, such as holder or reader, uses group 0.
                        if (dr["PROPERTYNAME"].ToString().Contains("ThermostatPID"))
                        {

                            // A new environment clears both slots, which works only because rows
                            // are ordered by environment. This reset happens only on thermostat
                            // rows, since other rows never read the slots.
                            if (EnvironmentID != Convert.ToInt32(dr["ID_ENVIRONMENT"]))
                            {
                                GroupInd1 = 0;
                                GroupInd2 = 0;
                                EnvironmentID = Convert.ToInt32(dr["ID_ENVIRONMENT"]);

                            }




                            // The first thermostat device seen in an environment gets group 1, the
                            // second gets group 2, and any later one gets -1. For example, devices
                            // 40, 41 and 42 in environment 5 map to 1, 2 and -1. Repeated rows for
                            // device 40 match GroupInd1 and stay in group 1.
                            if (Convert.ToInt32(dr["GROUPINDEX"]) == GroupInd1)
                            {
                                GroupIndex = 1;
                            }
                            else if (Convert.ToInt32(dr["GROUPINDEX"]) == GroupInd2)
                            {
                                GroupIndex = 2;
                            }
                            else if (GroupInd1 == 0)
                            {
                                GroupInd1 = Convert.ToInt32(dr["GROUPINDEX"]);
                                GroupIndex = 1;
                            }
                            else if (GroupInd2 == 0)
                            {
                                GroupInd2 = Convert.ToInt32(dr["GROUPINDEX"]);
                                GroupIndex = 2;
                            }
                            else
                            {
                                // A third or later thermostat device in the same environment has
                                // no slot and is skipped by the check below.
                                GroupIndex = -1;
                            }
                        }
                        else
                        {
                            // Non-thermostat roles always use group 0.
                            GroupIndex = 0;
                        }


                        // Only -1, a thermostat beyond the second, is filtered out here.
                        if (GroupIndex >= 0)
                        {



                            // Looks up the column number for the role name on every row, then
                            // upserts the link keyed by environment, role and group index, with an
                            // empty user name.
                            this.AddEnvironmentAddressWithPropertyID(
                                        Convert.ToInt32(dr["ID_ENVIRONMENT"]),
                                        this.GetRoomStatusColumnsFromPropertyIdentificationAndGroupIndex(dr["PROPERTYNAME"].ToString(), GroupIndex),
                                        Convert.ToInt32(dr["ID_ADDRESS"]),
                                        GroupIndex,
                                        "");




                        }




                    }

                    // Set only after the whole reader has been consumed. An exception partway
                    // through keeps the links already written and returns false.
                    returnValue = true;

                }
                else
                {

                    // No matching rows means nothing was filled, which is reported as false.
                    returnValue = false;
                }

                dr.Close();
                cn.Close();



            }
            catch (Exception ex)
            {

                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "AutoFillRoomStatusAddresses", ex.Message);
                }
                returnValue = false;
            }
            finally
            {
                // Closes the reader and the connection only if they are still open, so the normal
                // path's own Close calls are not repeated.
                if ((dr != null))
                {
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }

                }

                if ((cn != null))
                {
                    if (cn.State != System.Data.ConnectionState.Closed)
                    {
                        cn.Close();
                    }
                }


            }
            return returnValue;

        }


    }
}
