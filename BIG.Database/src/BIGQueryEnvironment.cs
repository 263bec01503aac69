/*
 * Queries and updates addresses as seen from devices, environments and logic conditions. The two
 * address lookups open their own connection and join the address, link, device and property-kind
 * tables. They bind the property description as @Property and map only the first returned row with
 * AddressData. UpdateAddressesAutomaticReadInterval recomputes every address's automatic read
 * interval in one UPDATE, from the data processes and alarm types that use it.
 * CheckUpdatedObjectAfterAddressDelete lists the logics whose conditions still name a given
 * address.
 */
using System;
using System.Collections.Generic;
using BIG.Database.Classes;
using BIG.Static;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Ritorna l'indirizzo di un dispositivo in base alla proprietà
        /// </summary>
        public bool GetAddressByPropertyAndDeviceID(string Property, int IDDevice, out BIGAddressDB Address, bool OnlyFromDataBank = true)
        {
            System.Data.SqlClient.SqlConnection Connection = new System.Data.SqlClient.SqlConnection();
            System.Data.SqlClient.SqlCommand Command;
            System.Data.SqlClient.SqlDataReader DataReader = null;

            bool ret = false;

            Address = null;

            try
            {
                Connection.ConnectionString = _connectionString;
                Command = new System.Data.SqlClient.SqlCommand();
                Command.Connection = Connection;
                Command.CommandType = System.Data.CommandType.Text;
                Connection.Open();

                // IDDevice fills both {0} and {1}, so the link row and the device row must carry
                // the same device ID. TREENODES is left-joined, so an address with no tree node is
                // still returned, with a NULL Handle and FULL_NAME.
                Command.CommandText = String.Format(@"
                    SELECT 
                        ADDRESSES.*,
                        TREENODES.Handle, 
                        TREENODES.FULL_NAME 
                    FROM 
                        MELVETO_DEVICE_DEVICE_KIND
                        INNER JOIN ADDRESSES_DEVICES ON 
                            ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION = MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION AND 
                            ADDRESSES_DEVICES.ID_DEVICE = {0}
                        INNER JOIN ADDRESSES ON ADDRESSES.ID = ADDRESSES_DEVICES.ID_ADDRESS
                        LEFT JOIN TREENODES ON TREENODES.ID_ADDRESS = ADDRESSES.ID
                        INNER JOIN DEVICES ON 
                            DEVICES.ID_MELVETO_DEVICE = MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE AND 
                            DEVICES.ID = {1}
                    WHERE 
                        MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = @Property AND 
                        ADDRESSES_DEVICES.SEND_FLAG = 1", IDDevice, IDDevice);
                Command.Parameters.AddWithValue("@Property", (object)Property ?? DBNull.Value);

                // The text already ends inside the WHERE clause, so this adds one more AND
                // condition that keeps only property kinds flagged FROMDATABANK.
                if (OnlyFromDataBank)
                {
                    Command.CommandText += " AND [MELVETO_DEVICE_DEVICE_KIND].FROMDATABANK=1";
                }

                DataReader = Command.ExecuteReader();
                // Only the first row is mapped, even if several addresses match. With no rows,
                // Address stays null and false is returned.
                if (DataReader.HasRows)
                {
                    DataReader.Read();
                    Address = AddressData(ref DataReader);
                    ret = true;
                }
                DataReader.Close();

                Connection.Close();
            }
            catch (Exception ex)
            {
                _bigLogger.LogException(ex, null);
            }
            finally
            {
                if (DataReader != null)
                {
                    DataReader.Close();
                }
                if (Connection != null && Connection.State != System.Data.ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }

            return ret;
        }

        /// <summary>
        /// Ritorna l'indirizzo di un dispositivo in base all'ambiente e alla proprietà
        /// </summary>
        public bool GetAddressByIDEnvironmentAndPropertyAndIDDevice(int IDEnvironment, string Property, int IDDevice, out BIGAddressDB Address, bool OnlyFromDataBank = true)
        {
            System.Data.SqlClient.SqlConnection Connection = new System.Data.SqlClient.SqlConnection();
            System.Data.SqlClient.SqlCommand Command;
            System.Data.SqlClient.SqlDataReader DataReader = null;

            bool ret = false;

            Address = null;

            try
            {
                Connection.ConnectionString = _connectionString;
                Command = new System.Data.SqlClient.SqlCommand();
                Command.Connection = Connection;
                Command.CommandType = System.Data.CommandType.Text;
                Connection.Open();
                // The joins require three things. The address must belong to the environment
                // through ENVIRONMENT_ADDRESSES, and the device through ENVIRONMENT_DEVICES. An
                // ADDRESSES_DEVICES row must tie that address to that device. The property-kind
                // row must match both the link's PROPERTY_IDENTIFICATION and the address's
                // ID_DEVICE_KIND. TREENODES is inner-joined here, so addresses without a tree node
                // are not found.
                Command.CommandText = "SELECT ADDRESSES.*,TREENODES.Handle, TREENODES.FULL_NAME FROM ENVIRONMENT_ADDRESSES INNER JOIN ENVIRONMENT ON ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT = ENVIRONMENT.ID INNER JOIN ADDRESSES ON ENVIRONMENT_ADDRESSES.ID_ADDRESS = ADDRESSES.ID INNER JOIN TREENODES ON TREENODES.ID_ADDRESS = ADDRESSES.ID INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT.ID = ENVIRONMENT_DEVICES.ID_ENVIRONMENT INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID INNER JOIN ADDRESSES_DEVICES ON ADDRESSES.ID = ADDRESSES_DEVICES.ID_ADDRESS AND DEVICES.ID = ADDRESSES_DEVICES.ID_DEVICE INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION=ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION AND MELVETO_DEVICE_DEVICE_KIND.ID_DEVICE_KIND=ADDRESSES.ID_DEVICE_KIND ";
                // This is appended before the WHERE text, so it becomes part of the last inner
                // join's ON clause, where it filters rows just as a WHERE condition would. It has
                // to stay ahead of the WHERE line.
                if (OnlyFromDataBank)
                {
                    Command.CommandText += " AND [MELVETO_DEVICE_DEVICE_KIND].FROMDATABANK=1";
                }
                // The numeric IDs are written into the text, while the property description goes
                // through the @Property parameter.
                Command.CommandText += " WHERE DEVICES.ID = " + IDDevice.ToString() + " AND ENVIRONMENT.ID = " + IDEnvironment.ToString() + " AND MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION]=@Property AND ADDRESSES_DEVICES.SEND_FLAG = 1";
                Command.Parameters.AddWithValue("@Property", (object)Property ?? DBNull.Value);

                DataReader = Command.ExecuteReader();
                if (DataReader.HasRows)
                {
                    DataReader.Read();
                    Address = AddressData(ref DataReader);
                    ret = true;
                }
                DataReader.Close();
                Connection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetAddressByIDEnvironmentAndIDDeviceAndIProperty exception: ", ex.Message);
                }
            }
            finally
            {
                if (DataReader != null)
                {
                    DataReader.Close();
                }
                if (Connection != null && Connection.State != System.Data.ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }

            return ret;
        }

        /// <summary>
        /// For each address, the inner query takes two minimums. The first is the smallest
        /// DATA_PROCESS.ADDRESSES_READINTERVAL among data processes with ObjectKind Address and
        /// ObjectID equal to the address ID. The second is the smallest
        /// TYPE_ALARM.ADDRESSES_READINTERVAL reached through a BIGLOGIC_CONDITIONS operand of kind
        /// Address equal to INSTANCEGUID + '_' + ADDRESS and a BIGLOGICS row of kind TypeAlarm. A
        /// missing value becomes -1.
        /// </summary>
        public void UpdateAddressesAutomaticReadInterval()
        {
            // The CASE keeps the smaller interval and ignores a side that is -1. For example,
            // DataProcess 30 with TypeAlarm -1 gives 30, and DataProcess 60 with TypeAlarm 15
            // gives 15. The outer WHERE drops addresses where both are -1, so those addresses keep
            // their current AUTOMATIC_READINTERVAL rather than being set to 0.
            string _query = "UPDATE ADDRESSES SET ADDRESSES.AUTOMATIC_READINTERVAL=tSelect.AutomaticReadInterval " +
                "FROM (SELECT ID, CASE DataProcessReadInterval WHEN - 1 THEN CASE TypeAlarmReadInterval WHEN - 1 then 0 ELSE TypeAlarmReadInterval END " +
                "ELSE CASE TypeAlarmReadInterval WHEN - 1 then DataProcessReadInterval ELSE CASE WHEN DataProcessReadInterval<TypeAlarmReadInterval THEN DataProcessReadInterval ELSE TypeAlarmReadInterval END END END AS AutomaticReadInterval " +
                "FROM (SELECT ADDRESSES.ID, " +
                "MIN(ISNULL(DATA_PROCESS.ADDRESSES_READINTERVAL, -1)) AS DataProcessReadInterval, " +
                "MIN(ISNULL(TYPE_ALARM.ADDRESSES_READINTERVAL, -1)) AS TypeAlarmReadInterval " +
                "FROM ADDRESSES LEFT OUTER JOIN " +
                "DATA_PROCESS ON DATA_PROCESS.ObjectID=ADDRESSES.ID AND DATA_PROCESS.ObjectKind=" + ((int)global::BIG.Static.Enum.DataProcessObjectKind.Address).ToString() + " LEFT OUTER JOIN " +
                "(SELECT [ID_BIGLogic],[Operand1] AS InstanceGUIDAddress FROM [BIGLOGIC_CONDITIONS] WHERE [Operand1_Kind]=" + ((int)BIG.Static.Enum.LogicsCoditionEntityType.Address).ToString() + " UNION " +
                "SELECT [ID_BIGLogic],[Operand2] AS InstanceGUIDAddress FROM [BIGLOGIC_CONDITIONS] WHERE [Operand2_Kind]=" + ((int)BIG.Static.Enum.LogicsCoditionEntityType.Address).ToString() + " ) AS tCondition ON tCondition.InstanceGUIDAddress=ADDRESSES.[INSTANCEGUID] + '_' + ADDRESSES.[ADDRESS] LEFT OUTER JOIN " +
                "BIGLOGICS ON BIGLOGICS.ID=tCondition.[ID_BIGLogic] AND BIGLOGICS.Kind=" + ((int)BIG.Static.Enum.BIGLogicKind.TypeAlarm).ToString() + " LEFT OUTER JOIN " +
                "TYPE_ALARM ON TYPE_ALARM.ID=BIGLOGICS.ID_TYPEALARM " +
                "GROUP BY ADDRESSES.ID) AS tUpdate " +
                "WHERE DataProcessReadInterval>-1 OR TypeAlarmReadInterval>-1 ) AS tSelect " +
                "WHERE ADDRESSES.ID=tSelect.ID";

            ExecuteNonQueryRequest(_query, 30);
        }

        /// <summary>
        /// Finds the logics that have a condition whose first or second operand is of kind Address
        /// and equals the joined address text. The IDs come back pipe-terminated: logics 4 and 9
        /// give "4|9|", and no match gives an empty string.
        /// </summary>
        public bool CheckUpdatedObjectAfterAddressDelete(string InstanceGUID, string Address, out string LogicsIDList)
        {
            LogicsIDList = "";

            Exception resultEx = null;

            try
            {
                List<BIGLogicDB> BIGLogics = null;

                string joinedAddress = BIG.Static.Conversion.StrToSQL(BIG.Static.BIG.AddressJoin(Address, InstanceGUID));

                // A false result or an error in resultEx from GetBIGLogicsByWhereClause is not
                // passed on: the list stays empty and the method still returns true.
                if (GetBIGLogicsByWhereClause(" BIGLOGICS.ID IN (SELECT ID_BIGLOGIC FROM BIGLOGIC_CONDITIONS WHERE (Operand1_Kind = " + ((int)BIG.Static.Enum.LogicsCoditionEntityType.Address).ToString() + " and Operand1 = '" + joinedAddress + "') or (Operand2_Kind = " + ((int)BIG.Static.Enum.LogicsCoditionEntityType.Address).ToString() + " and Operand2 = '" + joinedAddress + "'))", out BIGLogics, out resultEx))
                {
                    if (BIGLogics != null)
                    {
                        for (int i = 0; i < BIGLogics.Count; i++)
                        {
                            LogicsIDList = LogicsIDList + BIGLogics[i].ID.ToString() + "|";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "CheckUpdatedObjectAfterAddressDelete InstanceGUID=" + InstanceGUID + ", Address= " + Address + " exception: ", ex.Message);
                }
                // The method returns false only when an exception is raised inside this method's
                // try block.
                return false;
            }

            return true;
        }
    }
}
