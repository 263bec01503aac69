/*
 * Static helpers that an import run calls against the database to post-process imported tree
 * nodes, addresses, devices and environments. Several of them take the shared BIGQuery and Logger
 * by reference, catch exceptions, log them at level 99 when Log is true, and report failure
 * through a bool result and an ErrorMessage out parameter. The static device IDs and
 * NewEnvironmentIDs are process-wide state that callers fill before UpdateAddressesSetServiceRead
 * and SetEnvironmentKind read them. SetDBPropertyToSendAddress and SetDBPropertyToReceiveAddress
 * move each address through numeric RequireConfirmation states, which
 * CorrectRequireConfirmationAfterImport later collapses. CreateNewTreeNode sets the
 * IN_LAST_ETS_PROJECT flag that ResetInLastETSProject clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Gateways;
using BIG.Static.Enum;
using BIG.Database;
using BIG.Database.Classes;

namespace BIG.ETS.Import
{
    /// <summary>
    /// A static class with no instance state, so the fields below are shared by every caller in the
    /// process.
    /// </summary>
    public static class SharedFunctions
    {
        /// <summary>
        /// Known-device IDs that UpdateAddressesSetServiceRead splices into its reader,
        /// reader-touch and holder filters. They start at 0 and must be assigned before that call;
        /// at 0 those filters match only devices whose ID_MELVETO_DEVICE is 0.
        /// </summary>
        public static int IDMelvetoReaderDevice = 0;
        public static int IDMelvetoReaderTouchDevice = 0;
        public static int IDMelvetoHolderDevice = 0;
        public static int IDUnknownDevice = 0;

        // Preconditioning in minuti
        public static int PreconditioningMinutes = 120;

        // Lista di ID ambienti creati nell'import corrente
        public static List<int> NewEnvironmentIDs = new List<int>();

        #region Impostazione Tipo Ambiente

        /// <summary>
        /// Imposta il tipo ambiente analizzando la famiglia dei dispositivi collegati
        /// </summary>
        /// <param name="CurrentFalconGatewayInstanceGuid"></param>
        /// <returns></returns>
        public static bool SetEnvironmentKind(string CurrentFalconGatewayInstanceGuid, bool IsHotelVersion, string UserName, ref BIGQuery BigQuery, ref Logger BigLogger, bool Log, out string ErrorMessage)
        {
            // Classifies each environment created in the current import by the families of its
            // linked devices, then saves it. Returns false only when an exception is caught, with
            // the message in ErrorMessage. A null or empty NewEnvironmentIDs makes it a no-op that
            // returns true.
            bool RetValue = true;
            ErrorMessage = "";

            try
            {
                // The list is only read here and never cleared, so the caller decides when one
                // import's IDs give way to the next.
                if (NewEnvironmentIDs != null && NewEnvironmentIDs.Count > 0)
                {
                    List<BIGEnvironmentDB> EnvList = null;
                    // Limits the query to the given gateway instance. A null GUID becomes an empty
                    // string, and single quotes are doubled so the value stays inside the SQL
                    // literal.
                    string strWhereClause = "INSTANCEGUID='" + (CurrentFalconGatewayInstanceGuid ?? "").Replace("'", "''") + "'";
                    strWhereClause += " AND ID IN (";
                    // Builds a comma-separated IN list, placing a comma before every element but
                    // the first; for example, IDs 4, 7 and 9 give "AND ID IN (4,7,9)".
                    for (int i = 0; i < NewEnvironmentIDs.Count; i++)
                    {
                        if (i > 0)
                        {
                            strWhereClause += ",";
                        }
                        strWhereClause += NewEnvironmentIDs[i].ToString();
                    }
                    strWhereClause += ")";
                    // When this lookup returns false nothing is changed and the method still
                    // returns true.
                    if (BigQuery.GetEnvironmentsByWhereClause(strWhereClause, out EnvList))
                    {
                        for (int i = 0; i < EnvList.Count; i++)
                        {
                            // Environments already typed Hotel or NotDefined are left as they are
                            // and are not saved.
                            if (EnvList[i].TypeEnvironment != EnvironmentType.Hotel && EnvList[i].TypeEnvironment != EnvironmentType.NotDefined)
                            {
                                // Controllo presenza dispositivi
                                List<BIGDeviceDB> CurrentEnvironmentDevices = null;
                                // A false result from the device lookup marks the environment
                                // NotLinkedToDevice. A true result with an empty list falls
                                // through the flags below to Automation.
                                if (BigQuery.GetDevicesByIDEnvironment(EnvList[i].ID, out CurrentEnvironmentDevices))
                                {
                                    bool Thermostat = false;
                                    bool Holder = false;
                                    bool Reader = false;
                                    // Only the presence of each family matters; devices of any
                                    // other family set no flag.
                                    for (int j = 0; j < CurrentEnvironmentDevices.Count; j++)
                                    {
                                        if (CurrentEnvironmentDevices[j].DeviceFamily == DeviceFamily.Holder)
                                        {
                                            Holder = true;
                                        }
                                        else if (CurrentEnvironmentDevices[j].DeviceFamily == DeviceFamily.Reader)
                                        {
                                            Reader = true;
                                        }
                                        else if (CurrentEnvironmentDevices[j].DeviceFamily == DeviceFamily.Thermostat)
                                        {
                                            Thermostat = true;
                                        }
                                    }
                                    // A holder always gives TryOut. A thermostat gives TryOut only
                                    // together with a reader. A thermostat alone, a reader alone
                                    // or no recognised family gives Automation. Example: reader
                                    // plus thermostat gives TryOut, reader alone gives Automation.
                                    if (Holder)
                                    {
                                        EnvList[i].TypeEnvironment = EnvironmentType.TryOut;
                                    }
                                    else if (Thermostat)
                                    {
                                        if (Reader)
                                        {
                                            EnvList[i].TypeEnvironment = EnvironmentType.TryOut;
                                        }
                                        else
                                        {
                                            EnvList[i].TypeEnvironment = EnvironmentType.Automation;
                                        }
                                    }
                                    else
                                    {
                                        EnvList[i].TypeEnvironment = EnvironmentType.Automation;
                                    }
                                    // Outside the hotel version TryOut is never kept, so every
                                    // classified environment ends up Automation or
                                    // NotLinkedToDevice.
                                    if (EnvList[i].TypeEnvironment == EnvironmentType.TryOut && !IsHotelVersion)
                                    {
                                        EnvList[i].TypeEnvironment = EnvironmentType.Automation;
                                    }
                                }
                                else
                                {
                                    EnvList[i].TypeEnvironment = EnvironmentType.NotLinkedToDevice;
                                }
                                // Each environment is saved as soon as it is classified, so an
                                // exception part way through leaves earlier environments saved and
                                // later ones unchanged.
                                EnvList[i].SaveChanges(UserName);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The message is returned in ErrorMessage in every failure, but it is written to
                // the log only when Log is true.
                ErrorMessage = "SetEnvironmentKind exception: " + ex.Message;
                if (Log)
                {
                    BigLogger.Log(99, ErrorMessage);
                }
                RetValue = false;
            }

            return RetValue;
        }

        #endregion

        #region Impostazione sistema produttore 

        /// <summary>
        /// Salva le impostazioni relative al sistema produttore
        /// </summary>
        /// <param name="CurrentFalconGatewayInstanceGuid"></param>
        /// <param name="BigQuery"></param>
        /// <param name="BigLogger"></param>
        /// <param name="Log"></param>
        /// <param name="ErrorMessage"></param>
        /// <returns></returns>
        public static bool SaveManufacturerSystem(string CurrentFalconGatewayInstanceGuid, ref BIGQuery BigQuery, ref Logger BigLogger, bool Log, out string ErrorMessage)
        {
            // Reads the access-control and graphic manufacturer systems known for the instance and
            // stores each one as a SETTINGS row.
            bool RetValue = true;
            ErrorMessage = "";

            try
            {
                // Both lookups run before either write, so an exception in a lookup leaves
                // SETTINGS untouched.
                ManufacturerSystem AccessControlManufacturer = BigQuery.GetAccessManufacturerSystemByInstanceGUID(CurrentFalconGatewayInstanceGuid);
                ManufacturerSystem GraphicManufacturer = BigQuery.GetManufacturerSystemByInstanceGUID(CurrentFalconGatewayInstanceGuid);
                // Each value is keyed by the instance GUID plus a fixed suffix and stored as the
                // enum's integer value; for example, GUID "abc" gives NAME
                // "abc_AccessControlManufacturerSystem".
                DB.SetDatabaseParameter(BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", CurrentFalconGatewayInstanceGuid + "_AccessControlManufacturerSystem", "VALUE", ((int)AccessControlManufacturer).ToString());
                DB.SetDatabaseParameter(BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", CurrentFalconGatewayInstanceGuid + "_ManufacturerSystem", "VALUE", ((int)GraphicManufacturer).ToString());
            }
            catch (Exception ex)
            {
                ErrorMessage = "SaveManufacturerSystem exception: " + ex.Message;
                if (Log)
                {
                    BigLogger.Log(99, ErrorMessage);
                }
                RetValue = false;
            }

            return RetValue;
        }

        #endregion

        #region Reset campi InLastETSProject
        public static void ResetInLastETSProject(ref BIGQuery BigQuery, string InstanceGUID) 
        {
            // Clears IN_LAST_ETS_PROJECT on every tree node of the instance. CreateNewTreeNode
            // sets the flag again on each node it creates or refreshes, so calling this first
            // leaves 0 only on nodes CreateNewTreeNode has not touched since. A null GUID becomes
            // an empty string and quotes are doubled. No exception is caught here.
            string strSQL = "UPDATE TREENODES SET IN_LAST_ETS_PROJECT = 0 WHERE INSTANCEGUID='" + (InstanceGUID ?? "").Replace("'", "''") + "'";
            BigQuery.ExecuteNonQueryRequest(strSQL, 30);
        }
        #endregion

        #region UpdateDevices
        /// <summary>
        /// Aggiorna i campi Reimported a false per tutti i dispositivi
        /// </summary>
        /// <param name="Log"></param>
        /// <param name="ErrorMessage"></param>
        /// <returns></returns>
        public static bool UpdateDevicesSetReimportedFalse(bool Log, ref BIGQuery BigQuery, ref Logger BigLogger, out string ErrorMessage)
        {
            // Sets REIMPORTED to 0 on every row of DEVICES. Returns false and fills ErrorMessage
            // if opening the connection or running the update throws.
            bool RetValue = true;
            ErrorMessage = "";
            SqlConnection conn = new SqlConnection();
            try
            {
                SqlCommand sqlRequest = new SqlCommand();

                conn.ConnectionString = BigQuery.ConnectionString;

                sqlRequest.Connection = conn;
                sqlRequest.CommandType = CommandType.Text;

                conn.Open();

                sqlRequest.CommandText = "UPDATE DEVICES SET REIMPORTED = 0;";
                sqlRequest.ExecuteNonQuery();
                conn.Close();
            }
            catch (Exception Ex)
            {
                ErrorMessage = "UpdateDevicesSetReimportedFalse exception: " + Ex.Message;
                if (Log)
                {
                    BigLogger.Log(99, ErrorMessage);
                }
                RetValue = false;
            }
            finally
            {
                // Closes the connection when the update threw after the connection opened; after a
                // normal run it is already closed.
                if (conn != null && conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
            }

            return RetValue;
        }
        #endregion

        #region UpdateAddresses
        /// <summary>
        /// Imposta la lettura di servizio per gli indirizzi di stato generati da lettori, holder e termostati
        /// </summary>
        /// <returns></returns>
        public static bool UpdateAddressesSetServiceRead(bool Log, ref BIGQuery BigQuery, ref Logger BigLogger, out string ErrorMessage, List<int> idAddressCreated)
        {
            // Sets SERVICEREAD to 1 on the status addresses that reader, reader-touch, holder and
            // thermostat devices send, running one UPDATE per device group. RetValue starts false
            // and becomes true only after all six statements succeed.
            bool RetValue = false;
            ErrorMessage = "";
            // strRequest is a shared prefix ending in "AND ". Each device-group condition below is
            // appended to it to form one complete statement.
            string strRequest = "UPDATE ADDRESSES SET SERVICEREAD = 1";
            strRequest += " WHERE ID IN (SELECT ADDRESSES.ID";
            strRequest += " FROM ADDRESSES_DEVICES";
            strRequest += " INNER JOIN ADDRESSES ON ADDRESSES_DEVICES.ID_ADDRESS = ADDRESSES.ID";
            strRequest += " INNER JOIN DEVICES ON ADDRESSES_DEVICES.ID_DEVICE = DEVICES.ID";
            strRequest += " INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID";
            // Only device-kind rows flagged FROMDATABANK whose identification matches the link's
            // PROPERTY_IDENTIFICATION qualify. SEND_FLAG = 1 keeps only links stored as
            // SetDBPropertyToSendAddress writes them.
            strRequest += " INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION=ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION AND";
            strRequest += " [MELVETO_DEVICE_DEVICE_KIND].FROMDATABANK=1";
            strRequest += " WHERE ";
            strRequest += "(ADDRESSES_DEVICES.SEND_FLAG = 1) AND ";

            // Restricts the update to the given address IDs only when a list with fewer than 10000
            // entries is passed. A null or larger list drops this filter, and every matching
            // address is updated.
            if (idAddressCreated != null && idAddressCreated.Count < 10000) 
            {
                string lstIDOk = string.Join(",", idAddressCreated);
                // An empty list becomes "-1", giving IN (-1) instead of an empty IN () that SQL
                // Server rejects; only an address whose ID is -1 could then match.
                if (lstIDOk == "") { lstIDOk = "-1"; }
                strRequest += " (ADDRESSES.ID IN (" + lstIDOk + ")) AND ";
            }
            // Each strRequestN closes the parentheses opened by the prefix and ends with a
            // semicolon. The reader and reader-touch groups use the same two output-state
            // properties.
            string strRequest1 = "(DEVICES.ID_MELVETO_DEVICE = " + IDMelvetoReaderDevice.ToString();
            strRequest1 += ") AND ( (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION]='" + Conversion.StrToSQL("ReaderPID_Out1_State") + "') OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION]='" + Conversion.StrToSQL("ReaderPID_OUT2_State") + "')));";
            
            string strRequest2 = "(DEVICES.ID_MELVETO_DEVICE = " + IDMelvetoReaderTouchDevice.ToString();
            strRequest2 += ") AND ( (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION]='" + Conversion.StrToSQL("ReaderPID_Out1_State") + "') OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION]='" + Conversion.StrToSQL("ReaderPID_OUT2_State") + "')));";

            // Holders match all seven access types, the energy property and both output states.
            string strRequest3 = "(DEVICES.ID_MELVETO_DEVICE = " + IDMelvetoHolderDevice.ToString();
            strRequest3 += ")  AND ";
            strRequest3 += "( (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("HolderPID_AccessType1") + "')";           
            strRequest3 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("HolderPID_AccessType2") + "')";           
            strRequest3 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("HolderPID_AccessType3") + "')";    
            strRequest3 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("HolderPID_AccessType4") + "')";           
            strRequest3 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("HolderPID_AccessType5") + "')";           
            strRequest3 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("HolderPID_AccessType6") + "')";           
            strRequest3 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("HolderPID_AccessType7") + "')";        
            strRequest3 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("HolderPID_Energy") + "')";        
            strRequest3 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("HolderPID_Out1_State") + "')";        
            strRequest3 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("HolderPID_Out2_State") + "')));";

            // The thermostat ID comes from the known-device lookup with 14451 as given. This group
            // covers actual temperature, mode, season, setpoint, shift, the full winter and summer
            // setpoint set and output 1.
            string strRequest4 = "(DEVICES.ID_MELVETO_DEVICE = " + BigQuery.IDKnowDevice("MELVETO", DeviceFamily.Thermostat, ManufacturerSystem.European, 14451).ToString();
            strRequest4 += ")  AND ";
            strRequest4 += "( (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_ActualTemperature") + "')";
            strRequest4 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_ThermostatModeState") + "')";
            strRequest4 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_SummerWinter") + "')";
            strRequest4 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_ActualSetpoint") + "')";
            strRequest4 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_SetpointShift") + "')";
            strRequest4 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_SetpointConfortWinter") + "')";
            strRequest4 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_SetpointStandbyWinter") + "')";
            strRequest4 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_SetpointEconomyWinter") + "')";
            strRequest4 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_SetpointProtectWinter") + "')";
            strRequest4 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_SetpointConfortSummer") + "')";
            strRequest4 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_SetpointStandbySummer") + "')";
            strRequest4 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_SetpointEconomySummer") + "')";
            strRequest4 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_SetpointProtectSummer") + "')";
            strRequest4 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_Out1_State") + "')));";

            // Tutti i termostati user defined
            string strRequest5 = "(DEVICES.ID_MELVETO_DEVICE IN (SELECT ID FROM KNOWN_DEVICES WHERE UserDefined=1 AND DEVICE_FAMILY=" + ((int)DeviceFamily.Thermostat).ToString() + ")";
            strRequest5 += ")  AND ";
            // User-defined thermostats are matched by family through KNOWN_DEVICES and get only
            // actual temperature, mode state and actual setpoint.
            strRequest5 += "( (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_ActualTemperature") + "')";
            strRequest5 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_ThermostatModeState") + "')";
            strRequest5 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_ActualSetpoint") + "')));";

            // Two further thermostat models, looked up with 14430 and 2952, share one condition
            // joined by OR. They get the base thermostat properties, internal and external
            // temperature, input 1, and a second "_B_" set of the same mode, temperature and
            // setpoint values.
            string strRequest6 = "((DEVICES.ID_MELVETO_DEVICE = " + BigQuery.IDKnowDevice("MELVETO", DeviceFamily.Thermostat, ManufacturerSystem.European, 14430).ToString();
            strRequest6 += ") or (DEVICES.ID_MELVETO_DEVICE = " + BigQuery.IDKnowDevice("MELVETO", DeviceFamily.Thermostat, ManufacturerSystem.European, 2952).ToString() + "))";
            strRequest6 += "  AND ";

            strRequest6 += "( (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_InternalTemperature") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_ExternalTemperature") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_Out1_State") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_Input1") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_ActualTemperature") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_ThermostatModeState") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_SummerWinter") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_ActualSetpoint") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_SetpointShift") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_SetpointConfortWinter") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_SetpointStandbyWinter") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_SetpointEconomyWinter") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_SetpointProtectWinter") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_SetpointConfortSummer") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_SetpointStandbySummer") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_SetpointEconomySummer") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_SetpointProtectSummer") + "')";

            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_B_ActualTemperature") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_B_ThermostatModeState") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_B_SummerWinter") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_B_ActualSetpoint") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_B_SetpointShift") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_B_SetpointComfortWinter") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_B_SetpointStandbyWinter") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_B_SetpointEconomyWinter") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_B_SetpointProtectWinter") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_B_SetpointComfortSummer") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_B_SetpointStandbySummer") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_B_SetpointEconomySummer") + "')";
            strRequest6 += " OR (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '" + Conversion.StrToSQL("ThermostatPID_B_SetpointProtectSummer") + "')));";

            SqlConnection conn = new SqlConnection();
            try
            {
                SqlCommand sqlRequest = new SqlCommand();

                conn.ConnectionString = BigQuery.ConnectionString;

                sqlRequest.Connection = conn;
                sqlRequest.CommandType = CommandType.Text;
                // The 45-second timeout applies to each of the six statements separately.
                sqlRequest.CommandTimeout = 45;

                conn.Open();

                // The statements run one at a time on the open connection without a transaction,
                // so an exception stops the remaining ones while earlier updates stay applied.
                // Group 6 runs before group 5; since each statement only sets SERVICEREAD to 1,
                // the order does not change the end state.
                sqlRequest.CommandText = strRequest;
                sqlRequest.CommandText += strRequest1;
                sqlRequest.ExecuteNonQuery();
                sqlRequest.CommandText = strRequest;
                sqlRequest.CommandText += strRequest2;
                sqlRequest.ExecuteNonQuery();
                sqlRequest.CommandText = strRequest;
                sqlRequest.CommandText += strRequest3;
                sqlRequest.ExecuteNonQuery();
                sqlRequest.CommandText = strRequest;
                sqlRequest.CommandText += strRequest4;
                sqlRequest.ExecuteNonQuery();
                sqlRequest.CommandText = strRequest;
                sqlRequest.CommandText += strRequest6;
                sqlRequest.ExecuteNonQuery();
                sqlRequest.CommandText = strRequest;
                sqlRequest.CommandText += strRequest5;
                sqlRequest.ExecuteNonQuery();
                // Reached only when all six statements finished without an exception.
                RetValue = true;
            }
            catch (Exception Ex)
            {
                ErrorMessage = "UpdateAddressesSetServiceRead: " + Ex.Message;
                if (Log)
                {
                    BigLogger.Log(99, ErrorMessage);
                }
                RetValue = false;
            }
            finally
            {
                // Close is called in every case; on a connection that never opened it has no
                // effect.
                conn.Close();
            }

            return RetValue;
        }
        #endregion

        #region Utilities

        /// <summary>
        /// Completa campi Handle di TREENODES aggiornando da parent a child se necessario
        /// </summary>
        /// <returns></returns>
        public static bool FillTreeNodesHandle(string CurrentFalconGatewayInstanceGuid, int LevelNumber, ref BIGQuery BigQuery, ref Logger BigLogger, bool Log, out string ErrorMessage)
        {
            // Derives missing HANDLE values of tree nodes for 2- and 3-level group addresses,
            // prunes nodes that cannot be placed, and returns true unless an exception is caught.
            // For any other LevelNumber it only calls RemoveFPRAddressesRelations and returns
            // true. That call sits outside the try, so its exceptions reach the caller.
            bool RetValue = true;
            ErrorMessage = "";

            // Cancellazione di eventuali realazioni con FPR
            BigQuery.RemoveFPRAddressesRelations("");

            // Two connections are used because conn holds an open data reader while the per-row
            // UPDATE statements run on conn2. Without MARS, a SqlConnection cannot run a second
            // command while a reader is open on it.
            SqlConnection conn = new SqlConnection();
            SqlConnection conn2 = new SqlConnection();
            SqlCommand sqlCommand = null, sqlCommand2 = null;
            SqlDataReader rsDataReader = null;

            try
            {
                if (LevelNumber == 2 || LevelNumber == 3)
                {
                    sqlCommand = new SqlCommand();
                    sqlCommand2 = new SqlCommand();

                    conn.ConnectionString = BigQuery.ConnectionString;
                    conn2.ConnectionString = BigQuery.ConnectionString;

                    sqlCommand.Connection = conn;
                    sqlCommand2.Connection = conn2;

                    sqlCommand.CommandType = CommandType.Text;
                    sqlCommand2.CommandType = CommandType.Text;

                    conn.Open();
                    conn2.Open();

                    // In caso di 2 o 3 livelli viene aggiornato il campo handle dei parent in caso sia necessario
                    sqlCommand.CommandText = "SELECT TREENODES.ID_PARENT_TREENODE, ADDRESSES.[ADDRESS] FROM TREENODES INNER JOIN ADDRESSES ON TREENODES.ID_ADDRESS = ADDRESSES.ID AND ADDRESSES.IsVariable=0 WHERE TREENODES.INSTANCEGUID=@InstanceGuid AND ID_ADDRESS IS NOT NULL AND FROM_ETS=1";
                    sqlCommand.Parameters.AddWithValue("@InstanceGuid", (object)CurrentFalconGatewayInstanceGuid ?? "");
                    // Reads, for each node of this instance imported with a non-variable address,
                    // its parent ID and the address text, such as "1/2/3".
                    rsDataReader = sqlCommand.ExecuteReader();
                    string IDList = "";
                    if (rsDataReader.HasRows)
                    {
                        // A parent is written once per run of consecutive rows with the same
                        // parent ID. Starting at -1 lets the first row through.
                        int PreviousIDParent = -1;
                        while (rsDataReader.Read())
                        {
                            int IDParent = Convert.ToInt32(rsDataReader["ID_PARENT_TREENODE"]);
                            if (PreviousIDParent != IDParent)
                            {
                                string[] TokenAddress = rsDataReader["ADDRESS"].ToString().Split('/');
                                if (IDList.Length > 0)
                                {
                                    IDList += ",";
                                }
                                IDList += IDParent.ToString();
                                // The parent takes the second-to-last address part. For three
                                // levels, "1/2/3" gives index 1 and HANDLE 2; for two levels,
                                // "1/2" gives index 0 and HANDLE 1. The parent ID also joins
                                // IDList so the later pass skips it.
                                sqlCommand2.CommandText = "UPDATE TREENODES SET HANDLE=" + TokenAddress[TokenAddress.GetUpperBound(0) - 1] + " WHERE ID=" + IDParent;
                                sqlCommand2.ExecuteNonQuery();
                                if (LevelNumber == 3)
                                {
                                    // Update livello successivo
                                    string ParentID = BigQuery.GetScalarRequestValue("SELECT ID_PARENT_TREENODE FROM TREENODES WHERE ID=" + IDParent + ";");
                                    // With three levels, the grandparent ID is read as a scalar
                                    // and the grandparent takes the first part, so "1/2/3" sets
                                    // its HANDLE to 1. Its ID joins IDList as well.
                                    if (IDList.Length > 0)
                                    {
                                        IDList += ",";
                                    }
                                    IDList += ParentID;
                                    sqlCommand2.CommandText = "UPDATE TREENODES SET HANDLE=" + TokenAddress[0] + " WHERE ID=" + ParentID + ";";
                                    sqlCommand2.ExecuteNonQuery();
                                }
                                        
                                PreviousIDParent = IDParent;
                            }
                        }
                        RetValue = true;
                    }
                    // The reader must be closed before conn runs the DELETE statements below.
                    rsDataReader.Close();

                    // Cancellazione dei treenodes sconosciuti interni all'ets (handle non calcolabile)
                    sqlCommand.CommandText = "DELETE USERGROUPS_TREENODES WHERE ID_TREENODE IN (SELECT ID FROM TREENODES WHERE HANDLE IS NULL);";
                    // Nodes whose HANDLE is still null are removed, with their user-group links
                    // deleted first so that no link row refers to a deleted node.
                    sqlCommand.ExecuteNonQuery();
                    sqlCommand.CommandText = "DELETE TREENODES WHERE HANDLE IS NULL;";
                    sqlCommand.ExecuteNonQuery();

                    // Cancellazione dei treenodes senza indirizzo eliminando i genitori a catena fino alla radice se diventa senza figli
                    int DeletedRecords;
                    // Each pass deletes nodes that have no address and no children. Removing them
                    // can leave their parents childless, so the loop repeats until a pass deletes
                    // nothing. Example: a root, node A and leaf B, none with an address, go as B,
                    // then A, then the root; a fourth pass deletes 0 rows and ends the loop.
                    do
                    {
                        sqlCommand.CommandText = "DELETE USERGROUPS_TREENODES WHERE ID_TREENODE IN (SELECT ID FROM (SELECT T1.ID AS ID, COUNT(T2.ID) AS NumChild FROM TREENODES AS T1 LEFT OUTER JOIN TREENODES AS T2 ON T1.ID=T2.ID_PARENT_TREENODE WHERE T1.ID_ADDRESS IS NULL GROUP BY T1.ID) AS T WHERE NumChild=0)";
                        sqlCommand.ExecuteNonQuery();
                        sqlCommand.CommandText = "DELETE TREENODES WHERE ID IN (SELECT ID FROM (SELECT T1.ID AS ID, COUNT(T2.ID) AS NumChild FROM TREENODES AS T1 LEFT OUTER JOIN TREENODES AS T2 ON T1.ID=T2.ID_PARENT_TREENODE WHERE T1.ID_ADDRESS IS NULL GROUP BY T1.ID) AS T WHERE NumChild=0)";
                        DeletedRecords = sqlCommand.ExecuteNonQuery();
                    }
                    while (DeletedRecords > 0);

                    // Selects the instance's remaining nodes without an address that were not
                    // handled above. The NOT IN (IDList) clause is added only when IDList is not
                    // empty, since an empty IN list is not valid SQL.
                    if (IDList.Length > 0)
                    {
                        sqlCommand.CommandText = "SELECT ID, HANDLE, ID_PARENT_TREENODE FROM TREENODES WHERE TREENODES.INSTANCEGUID=@InstanceGuid AND ID NOT IN (" + IDList + ") AND ID NOT IN (SELECT ID FROM TREENODES WHERE ID_ADDRESS IS NOT NULL);";
                    }
                    else
                    {
                        sqlCommand.CommandText = "SELECT ID, HANDLE, ID_PARENT_TREENODE FROM TREENODES WHERE TREENODES.INSTANCEGUID=@InstanceGuid AND ID NOT IN (SELECT ID FROM TREENODES WHERE ID_ADDRESS IS NOT NULL);";
                    }

                    rsDataReader = sqlCommand.ExecuteReader();
                    if (rsDataReader.HasRows)
                    {
                        while (rsDataReader.Read())
                        {
                            // HANDLE can no longer be null here because the earlier DELETE removed
                            // such rows. The handle is turned back into an address string for the
                            // configured level count and split on '/'.
                            string[] TokenAddress = KNX.HandleToAddress(Convert.ToInt32(rsDataReader["HANDLE"]), LevelNumber, AddressKind.GroupAddress).Split('/');
                    
                            // A root node, which has no parent, takes the first address part.
                            if (DBNull.Value.Equals(rsDataReader["ID_PARENT_TREENODE"]))
                            {
                                sqlCommand2.CommandText = "UPDATE TREENODES SET HANDLE=" + TokenAddress[0] + " WHERE ID=" + rsDataReader["ID"].ToString() + ";";
                                sqlCommand2.ExecuteNonQuery();
                            }
                            else
                            {
                                // Nodes whose HANDLE is -2, -3, -4, -5, -6 or -7 keep it
                                // unchanged; every other child node takes the second-to-last part,
                                // as the parents did above.
                                if (!(Convert.ToInt32(rsDataReader["HANDLE"]) == -2) && !(Convert.ToInt32(rsDataReader["HANDLE"]) == -5) && !(Convert.ToInt32(rsDataReader["HANDLE"]) == -6) && !(Convert.ToInt32(rsDataReader["HANDLE"]) == -7) && !(Convert.ToInt32(rsDataReader["HANDLE"]) == -4) && !(Convert.ToInt32(rsDataReader["HANDLE"]) == -3))
                                {
                                    sqlCommand2.CommandText = "UPDATE TREENODES SET HANDLE=" + TokenAddress[TokenAddress.GetUpperBound(0) - 1] + " WHERE ID=" + rsDataReader["ID"].ToString() + ";";
                                    sqlCommand2.ExecuteNonQuery();
                                }
                            }
                        }
                    }
                    rsDataReader.Close();
                    conn.Close();
                }
                else
                {
                    // With a level count other than 2 or 3, no handles are derived and the result
                    // is true.
                    RetValue = true;
                }
            }
            catch (Exception Ex)
            {
                ErrorMessage = "FillTreeNodesHandle: " + Ex.Message;
                if (Log)
                {
                    BigLogger.Log(99, ErrorMessage);
                }
                RetValue = false;
            }
            finally
            {
                if (rsDataReader != null && !rsDataReader.IsClosed)
                {
                    rsDataReader.Close();
                }
                if (conn != null && conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
                if (conn2 != null && conn2.State != ConnectionState.Closed)
                {
                    conn2.Close();
                }
            }
            return RetValue;
        }

        /// <summary>
        /// Imposta la conferma di tutti gli indirizzi richiedenti conferma
        /// </summary>
        /// <param name="BigQuery"></param>
        /// <param name="BigLogger"></param>
        /// <param name="Log"></param>
        /// <returns></returns>
        public static bool CorrectRequireConfirmationAfterImport(ref BIGQuery BigQuery, ref Logger BigLogger, bool Log)
        {
            // Collapses the RequireConfirmation values left by the import: -2 and -3 become -1,
            // and 2 becomes 0. Exceptions are only logged, so the method returns true in every
            // case.
            bool RetValue = true;
            try
            {
                // Conferma tutti gli indirizzi ancora da confermare
                BigQuery.ExecuteNonQueryRequest("UPDATE ADDRESSES SET REQUIRE_CONFIRMATION = -1 WHERE REQUIRE_CONFIRMATION =-2", 30);
                BigQuery.ExecuteNonQueryRequest("UPDATE ADDRESSES SET REQUIRE_CONFIRMATION = -1 WHERE REQUIRE_CONFIRMATION =-3", 30);
                // None of the three target values is also a source value, so the order of the
                // updates does not change the result.
                BigQuery.ExecuteNonQueryRequest("UPDATE ADDRESSES SET REQUIRE_CONFIRMATION = 0 WHERE REQUIRE_CONFIRMATION =2", 30);
            }
            catch (Exception Ex)
            {
                if (Log)
                {
                    BigLogger.Log(99, Ex.Message);
                }
            }
            return RetValue;
        }

        /// <summary>
        /// Ripristina la tabella degli indirizzi se gli indirizzi del precedente import hanno richiesto conferma specifica
        /// </summary>
        /// <param name="BackupAddressData"></param>
        /// <param name="CurrentUserLogged"></param>
        /// <param name="BigQuery"></param>
        /// <param name="BigLogger"></param>
        /// <param name="Log"></param>
        /// <param name="ErrorMessage"></param>
        /// <returns></returns>
        public static bool RestoreFromBackupAddressData(string CurrentFalconGatewayInstanceGuid, ref Hashtable BackupAddressData, ref BIGUserDB CurrentUserLogged, ref BIGQuery BigQuery, ref Logger BigLogger, bool Log, out string ErrorMessage)
        {
            // Restores the device kind and confirmation state from BackupAddressData for this
            // instance's addresses still at RequireConfirmation 2. Each entry is keyed by address
            // text and holds "IDDeviceKind|RequireConfirmation"; for example, "17|0" sets
            // IDDeviceKind 17 and RequireConfirmation 0.
            bool RetValue = true;
            ErrorMessage = "";

            List<BIGAddressDB> AddressList = null;
            try
            {
                // The query spans every instance; the case-insensitive GUID comparison below keeps
                // only the current one.
                if (BigQuery.GetAddressesByWhereClause("REQUIRE_CONFIRMATION=2", out AddressList))
                {
                    if (AddressList != null)
                    {
                        for (int AddressIndex = 0; AddressIndex < AddressList.Count; AddressIndex++)
                        {
                            if (AddressList[AddressIndex] != null && BackupAddressData != null && BackupAddressData.ContainsKey(AddressList[AddressIndex].Address) && string.Equals(AddressList[AddressIndex].InstanceGUID, CurrentFalconGatewayInstanceGuid, StringComparison.OrdinalIgnoreCase))
                            {
                                string[] TokenData = BackupAddressData[AddressList[AddressIndex].Address].ToString().Split('|');
                                AddressList[AddressIndex].IDDeviceKind = Convert.ToInt32(TokenData[0]);
                                AddressList[AddressIndex].RequireConfirmation = Convert.ToInt32(TokenData[1]);
                                // User-locked addresses are changed in memory but not saved.
                                if (!AddressList[AddressIndex].UserLocked)
                                {
                                    AddressList[AddressIndex].SaveChanges(CurrentUserLogged.Username, false);
                                }
                            }
                        }
                    }
                    RetValue = true;
                }
                else
                {
                    // A false lookup is only logged; RetValue stays true and ErrorMessage stays
                    // empty.
                    if (Log)
                    {
                        BigLogger.Log(99, "RestoreFromBackupAddressData: BigQuery.GetAddressesByWhereClause return FALSE: no addresses with REQUIRE_CONFIRMATION=2 in DB.");
                    }
                }
            }
            catch (Exception Ex)
            {
                ErrorMessage = "RestoreFromBackupAddressData: " + Ex.Message;
                if (Log)
                {
                    BigLogger.Log(99, ErrorMessage);
                }
                RetValue = false;
            }

            return RetValue;
        }

        #endregion

        #region Metodi Creazione

        /// <summary>
        /// Crea (se necessario) una nuova entry di TreeNodeDB
        /// </summary>
        /// <returns></returns>
        public static BIGTreeNodeDB CreateNewTreeNode(string Name, int Handle, string InstaneGUID, int ParentNodeID, string ParentFullName, int AddressID, bool UseDB, ref Logger BigLogger, ref BIGQuery BigQuery)
        {
            // Returns a tree node carrying the given fields. With UseDB, an existing node is
            // looked up and updated, or a new one is inserted. Without it, a new, unsaved node is
            // built on an empty connection string.
            BIGTreeNodeDB NewTreeNode = null;
            bool DBFound = false;

            if (UseDB)
            {
                // Nodes that carry an address are found by instance and handle alone; nodes
                // without one must also match the parent ID.
                if (AddressID > 0)
                {
                    DBFound = BigQuery.GetTreeNodeByHandle(InstaneGUID, Handle, false, out NewTreeNode);
                }
                else
                {
                    DBFound = BigQuery.GetTreeNodeByHandleInstanceGUIParentTreeNodeID(Handle, InstaneGUID, ParentNodeID, out NewTreeNode);
                }
            }

            if (!UseDB || !DBFound)
            {
                BIGTreeNodeDB TempNewTreeNode = null;
                if (!UseDB)
                {
                    TempNewTreeNode = new BIGTreeNodeDB(ref BigLogger, "", false);
                }
                else
                {
                    TempNewTreeNode = new BIGTreeNodeDB(ref BigLogger, BigQuery.ConnectionString, BigQuery.TraceActive);
                }

                TempNewTreeNode.InstanceGUID = InstaneGUID;
                TempNewTreeNode.NodeName = Name;
                // FullName is the parent's dotted path plus the name: parent "Building.Floor1" and
                // name "Room" give "Building.Floor1.Room". An empty parent path gives just the
                // name.
                if (ParentFullName.Length > 0)
                {
                    TempNewTreeNode.FullName = ParentFullName + "." + Name;
                }
                else
                {
                    TempNewTreeNode.FullName = Name;
                }
                TempNewTreeNode.IDAddress = AddressID;
                TempNewTreeNode.Handle = Handle;
                TempNewTreeNode.FromETS = true;
                TempNewTreeNode.InLastETSProject = true;
                TempNewTreeNode.IDParentTreeNode = ParentNodeID;
                // Only database-backed nodes are saved, and SaveChanges gets an empty user name.
                if (UseDB)
                {
                    TempNewTreeNode.SaveChanges("");
                }
                NewTreeNode = TempNewTreeNode;
            }

            // A found node has the same fields overwritten, including parent and address, and is
            // saved. This block and the one above are exclusive, so exactly one of them runs.
            if (UseDB && DBFound)
            {
                NewTreeNode.InstanceGUID = InstaneGUID;
                NewTreeNode.NodeName = Name;
                if (ParentFullName.Length > 0)
                {
                    NewTreeNode.FullName = ParentFullName + "." + Name;
                }
                else
                {
                    NewTreeNode.FullName = Name;
                }
                NewTreeNode.IDAddress = AddressID;
                NewTreeNode.Handle = Handle;
                NewTreeNode.FromETS = true;
                NewTreeNode.InLastETSProject = true;
                NewTreeNode.IDParentTreeNode = ParentNodeID;
                NewTreeNode.SaveChanges("");
            }

            return NewTreeNode;
        }

        /// <summary>
        /// Chooses a device kind and RequireConfirmation for an address still at state 1. A
        /// positive kind from the device is taken directly, with state 2 when ReadFlag is set and 0
        /// otherwise. Failing that, the default kind for the address's current kind is looked up.
        /// If neither yields a positive kind, the address gets the "Unknown" kind and state 1.
        /// Exceptions are caught into ErrorMessage.
        /// </summary>
        private static void AssignDeviceKindToAddress(int IDDevKindFromDevice, ref BIGAddressDB Address, ref List<string> ResetAddress, ref Logger BigLogger, bool Log, 
                                                        ref BIGQuery BigQuery, out string ErrorMessage, bool ReadFlag)
        {
            ErrorMessage = "";
            try
            {
                if (Log)
                {
                    BigLogger.Log(1, "AssignDeviceKindToAddress: IDDevKindFromDevice=" + IDDevKindFromDevice + ", RequireConfirmation=" + Address.RequireConfirmation + ", IDDeviceKind=" + Address.IDDeviceKind);
                }

                int IDDeviceKind = -1;
                if (IDDevKindFromDevice <= 0)
                {
                    BIGDeviceKindDB DKD = null;
                    if (BigQuery.GetDeviceKindDefaultByIDDeviceKind(Address.IDDeviceKind, out DKD))
                    {
                        IDDeviceKind = DKD.ID;
                        // A negative current kind is replaced by the default and marked -2. An
                        // existing kind is kept and marked -1, unless its address text is in
                        // ResetAddress, in which case the state is left as it was.
                        if (Address.IDDeviceKind < 0)
                        {
                            // Non esiste ancora, devo crearlo
                            Address.IDDeviceKind = DKD.ID;
                            Address.RequireConfirmation = -2;
                        }
                        else
                        {
                            if (!ResetAddress.Contains(Address.Address))
                            {
                                Address.RequireConfirmation = -1;
                            }
                        }
                    }
                }
                else
                {
                    Address.IDDeviceKind = Convert.ToInt32(IDDevKindFromDevice);
                    if (ReadFlag)
                    {
                        Address.RequireConfirmation = 2;
                    }
                    else
                    {
                        Address.RequireConfirmation = 0;
                    }
                }

                // Example: device kind 0 with no default found leaves IDDeviceKind at -1, so the
                // address falls back to the "Unknown" kind with RequireConfirmation 1.
                if (IDDeviceKind <= 0 && IDDevKindFromDevice <= 0)
                {
                    Address.IDDeviceKind = BigQuery.GetIDDeviceKindByGatewayDataFormat("Unknown");
                    Address.RequireConfirmation = 1;
                }

            }
            catch (Exception ex)
            {
                ErrorMessage = "AssignDeviceKindToAddress exception: " + ex.Message;
                if (Log)
                {
                    BigLogger.Log(99, ErrorMessage);
                }
            }
        }

        /// <summary>
        /// Imposta lo standard DatabaseName per la proprietà passata analizzando il corrispondente indirizzo
        /// </summary>
        public static void SetDBPropertyToSendAddress(int IDDevKindFromDevice, BIGDeviceDB CurrentDevice, int PropertyID, int EnvironmentID, bool ReadOnly,
                                                        ref BIGAddressDB SendAddress, ref BIGUserDB CurrentUserLogged, ref List<string> ResetAddress,
                                                        ref Logger BigLogger, bool Log, ref BIGQuery BigQuery, out string ErrorMessage, bool ReadFlagEnabled = false)
        {
            // Updates a sending address from a device property. It adjusts the kind and
            // RequireConfirmation, copies configuration addresses onto reader, holder and keypad
            // devices, saves the address, and links it to its environment and device. A null
            // SendAddress is only logged. Exceptions in the save part are caught into
            // ErrorMessage, but those from the kind-selection steps before the try reach the
            // caller.
            if (Log && SendAddress != null)
            {
                BigLogger.Log(1, "SetDBPropertyToSendAddress: IDDevKindFromDevice=" + IDDevKindFromDevice + ", ReadFlagEnabled=" + ReadFlagEnabled.ToString() + ", RequireConfirmation=" + SendAddress.RequireConfirmation + ", IDDeviceKind=" + SendAddress.IDDeviceKind);
            }
            ErrorMessage = "";
            if (SendAddress != null)
            {
                // Reset: tipologia del device se l'indirizzo è una temperatura e indirizzo confermato
                bool Reset = false;
                // For the thermostat model found with 2952, property 114 is forced to
                // RequireConfirmation 0. Its kind is replaced by the device's when the current
                // kind's GATEWAYDATAFORMAT starts with "5.". Reset then keeps the 0/-3 branch
                // below from touching the address.
                if (CurrentDevice != null && CurrentDevice.IDMelvetoDevice == BigQuery.IDKnowDevice("MELVETO", DeviceFamily.Thermostat, ManufacturerSystem.European, 2952) && PropertyID == 114)
                {
                    bool IsTemperature = BigQuery.GetScalarRequestValue("SELECT [GATEWAYDATAFORMAT] FROM [DEVICE_KINDS] WHERE ID=" + SendAddress.IDDeviceKind).StartsWith("5.");

                    if (IsTemperature)
                    {
                        SendAddress.IDDeviceKind = IDDevKindFromDevice;
                    }
                    SendAddress.RequireConfirmation = 0;
                    Reset = true;
                }

                // State transitions: 1 goes through AssignDeviceKindToAddress, and 2 is left
                // alone. 0 and -3 take the device kind with state 2 when the read flag is set;
                // otherwise they become -3 if the kinds differ. -2 and -1 take the device kind
                // with state 2 or 0. Every transition except the one for 1 needs a positive
                // IDDevKindFromDevice.
                if (SendAddress.RequireConfirmation == 1)
                {
                    AssignDeviceKindToAddress(IDDevKindFromDevice, ref SendAddress, ref ResetAddress, ref BigLogger, Log, ref BigQuery, out ErrorMessage, ReadFlagEnabled);
                }
                else if (SendAddress.RequireConfirmation == 2)
                {
                    // Nessun controllo
                }
                else 
                {
                    if ((SendAddress.RequireConfirmation == 0 || SendAddress.RequireConfirmation == -3) && !Reset)
                    {
                        if (IDDevKindFromDevice > 0)
                        {
                            if (ReadFlagEnabled)
                            {
                                SendAddress.IDDeviceKind = IDDevKindFromDevice;
                                SendAddress.RequireConfirmation = 2;
                            }
                            else
                            {
                                // The stored kind is kept, and only the state records the
                                // mismatch. Example: kind 10 with device kind 12 and no read flag
                                // stays 10, with RequireConfirmation -3.
                                if (SendAddress.IDDeviceKind != IDDevKindFromDevice)
                                {
                                    SendAddress.RequireConfirmation = -3;
                                }
                            }
                        }
                    }
                    else if (SendAddress.RequireConfirmation == -2 || SendAddress.RequireConfirmation == -1)
                    {
                        if (IDDevKindFromDevice > 0)
                        {
                            SendAddress.IDDeviceKind = IDDevKindFromDevice;
                            if (ReadFlagEnabled)
                            {
                                SendAddress.RequireConfirmation = 2;
                            }
                            else
                            {
                                SendAddress.RequireConfirmation = 0;
                            }
                        }
                    }
                }

                try
                {
                    // Association to configuration properties
                    if (CurrentDevice != null)
                    {
                        // For reader, holder and keypad devices, the property is compared with the
                        // IDs of their transit, access-data and server-confirm properties. A match
                        // copies the address text to AccessCode, GuestData or ServerConfirmation
                        // and saves the device. Keypads are checked for transit and access data
                        // only. A lookup result below 0 never matches.
                        if (CurrentDevice.DeviceFamily == DeviceFamily.Reader || CurrentDevice.DeviceFamily == DeviceFamily.Holder || CurrentDevice.DeviceFamily == DeviceFamily.Keypad)
                        {
                            int PropID = -1;
                            switch (CurrentDevice.DeviceFamily)
                            {
                                case DeviceFamily.Reader:
                                    PropID = BigQuery.GetPropertyID(CurrentDevice.IDMelvetoDevice, "ReaderPID_Transit", true);
                                    if (PropID > -1 && PropertyID == PropID)
                                    {
                                        CurrentDevice.AccessCode = SendAddress.Address;
                                        CurrentDevice.SaveChanges(CurrentUserLogged.Username);
                                    }
                                    else
                                    {
                                        PropID = BigQuery.GetPropertyID(CurrentDevice.IDMelvetoDevice, "ReaderPID_AccessData", true);
                                        if (PropID > -1 && PropertyID == PropID)
                                        {
                                            CurrentDevice.GuestData = SendAddress.Address;
                                            CurrentDevice.SaveChanges(CurrentUserLogged.Username);
                                        }
                                        else
                                        {
                                            PropID = BigQuery.GetPropertyID(CurrentDevice.IDMelvetoDevice, "ReaderPID_ServerConfirm", true);
                                            if (PropID > -1 && PropertyID == PropID)
                                            {
                                                CurrentDevice.ServerConfirmation = SendAddress.Address;
                                                CurrentDevice.SaveChanges(CurrentUserLogged.Username);
                                            }
                                        }
                                    }
                                    break;
                                case DeviceFamily.Holder:
                                    PropID = BigQuery.GetPropertyID(CurrentDevice.IDMelvetoDevice, "HolderPID_Transit", true);
                                    if (PropID > -1 && PropertyID == PropID)
                                    {
                                        CurrentDevice.AccessCode = SendAddress.Address;
                                        CurrentDevice.SaveChanges(CurrentUserLogged.Username);
                                    }
                                    else
                                    {
                                        PropID = BigQuery.GetPropertyID(CurrentDevice.IDMelvetoDevice, "HolderPID_AccessData", true);
                                        if (PropID > -1 && PropertyID == PropID)
                                        {
                                            CurrentDevice.GuestData = SendAddress.Address;
                                            CurrentDevice.SaveChanges(CurrentUserLogged.Username);
                                        }
                                        else
                                        {
                                            PropID = BigQuery.GetPropertyID(CurrentDevice.IDMelvetoDevice, "HolderPID_ServerConfirm", true);
                                            if (PropID > -1 && PropertyID == PropID)
                                            {
                                                CurrentDevice.ServerConfirmation = SendAddress.Address;
                                                CurrentDevice.SaveChanges(CurrentUserLogged.Username);
                                            }
                                        }
                                    }
                                    break;
                                case DeviceFamily.Keypad:
                                    PropID = BigQuery.GetPropertyID(CurrentDevice.IDMelvetoDevice, "NumericKeypadPID_Transit", true);
                                    if (PropID > -1 && PropertyID == PropID)
                                    {
                                        CurrentDevice.AccessCode = SendAddress.Address;
                                        CurrentDevice.SaveChanges(CurrentUserLogged.Username);
                                    }
                                    else
                                    {
                                        PropID = BigQuery.GetPropertyID(CurrentDevice.IDMelvetoDevice, "NumericKeypadPID_AccessData", true);
                                        if (PropID > -1 && PropertyID == PropID)
                                        {
                                            CurrentDevice.GuestData = SendAddress.Address;
                                            CurrentDevice.SaveChanges(CurrentUserLogged.Username);
                                        }
                                    }
                                    break;
                            }
                        }
                    }

                    // ReadOnly can only be cleared here: a read-only address becomes writable when
                    // the property is not read-only, but a writable address is never made
                    // read-only.
                    if (!ReadOnly && SendAddress.ReadOnly)
                    {
                        SendAddress.ReadOnly = ReadOnly;
                    }
                    BIGDeviceKindDB DeviceKind = null;

                    // Everything below needs the kind to exist. An unknown IDDeviceKind is only
                    // logged, and the address is neither saved nor linked.
                    if (BigQuery.GetDeviceKindByID(SendAddress.IDDeviceKind, out DeviceKind))
                    {
                        if (Log)
                        {
                            BigLogger.Log(99, "SetDBPropertyToSendAddress: GetDeviceKindByID set IDDeviceKind to address " + SendAddress.Address + " to " + SendAddress.IDDeviceKind.ToString() + " (from device: " + IDDevKindFromDevice + ",  ReadFlagEnabled: " + ReadFlagEnabled.ToString() + ")");
                        }

                        // Displayed follows the device kind, and user-locked addresses are not
                        // saved. SaveChanges gets true as its second argument here, whereas
                        // receiving addresses pass false.
                        SendAddress.Displayed = DeviceKind.Displayed;
                        if (SendAddress.UserLocked == false)
                        {
                            SendAddress.SaveChanges(CurrentUserLogged.Username, true);
                        }
                        // Links are written only when the address has a nonzero ID. An
                        // EnvironmentID of 0 skips the environment link, and a null device skips
                        // the device link. The device link is stored with SendFlag true, which is
                        // what UpdateAddressesSetServiceRead selects on.
                        if (SendAddress.ID != 0)
                        {
                            // Environment Relationship
                            if (EnvironmentID != 0)
                            {
                                BIGEnvironmentAddressDB EnvRelation = new BIGEnvironmentAddressDB(ref BigLogger, BigQuery.ConnectionString, BigQuery.TraceActive);
                                EnvRelation.IDAddress = SendAddress.ID;
                                EnvRelation.IDEnvironment = EnvironmentID;
                                EnvRelation.SaveChanges(CurrentUserLogged.Username);
                            }

                            if (CurrentDevice != null)
                            {
                                BIGAddressDeviceDB Address_Device = new BIGAddressDeviceDB(ref BigLogger, BigQuery.ConnectionString, BigQuery.TraceActive);
                                Address_Device.IDAddress = SendAddress.ID;
                                Address_Device.IDDevice = CurrentDevice.ID;
                                Address_Device.PropertyIdentification = PropertyID;
                                Address_Device.SendFlag = true;
                                Address_Device.SaveChanges(CurrentUserLogged.Username);
                            }
                        }
                    }
                    else
                    {
                        if (Log)
                        {
                            BigLogger.Log(99, "SetDBPropertyToSendAddress: GetDeviceKindByID IDDeviceKind " + SendAddress.IDDeviceKind.ToString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorMessage = "SetDBPropertyToSendAddress exception: " + ex.Message;
                    if (Log)
                    {
                        BigLogger.Log(99, ErrorMessage);
                    }
                }
            }
            else
            {
                if (Log)
                {
                    BigLogger.Log(99, "SetDBPropertyToSendAddress: SendAddress è null!!!");
                }
            }
        }
        
        /// <summary>
        /// Imposta lo standard DatabaseName per la proprietà passata analizzando il corrispondente indirizzo
        /// </summary>
        /// <param name="Address"></param>
        public static void SetDBPropertyToReceiveAddress(string Address, string InstanceGuid, BIGAddressDB ParentAddress, int DeviceID, int EnvironmentID, int PropertyID, int IDDevKindFromDevice, ref BIGUserDB CurrentUserLogged, ref List<string> ResetAddress,
                                                        ref Logger BigLogger, bool Log, ref BIGQuery BigQuery, out string ErrorMessage)
        {
            // Updates a receiving address of a device property, found by instance and address
            // text; when none is found, nothing happens and nothing is logged. The kind is
            // inherited from ParentAddress or assigned. The address is then saved unless
            // user-locked and linked to the device with SendFlag false.
            ErrorMessage = "";

            BIGAddressDB ReceiveAddress = null;
            BigQuery.GetAddressByInstanceGUIDAndAddress(Address, InstanceGuid, out ReceiveAddress);
            if (ReceiveAddress != null)
            {
                if (Log)
                {
                    BigLogger.Log(1, "SetDBPropertyToReceiveAddress: IDDevKindFromDevice=" + IDDevKindFromDevice + ", RequireConfirmation=" + ReceiveAddress.RequireConfirmation + ", IDDeviceKind=" + ReceiveAddress.IDDeviceKind);
                }

                if (ReceiveAddress.RequireConfirmation == 1)
                {
                    // ParentAddress is read only on this path. A parent in state 0 or 1 passes on
                    // its kind, read-only flag, display flag and state. Otherwise the kind is
                    // chosen as for a sending address in state 1 without the read flag.
                    if (ParentAddress.RequireConfirmation == 0 || ParentAddress.RequireConfirmation == 1)
                    {
                        ReceiveAddress.IDDeviceKind = ParentAddress.IDDeviceKind;
                        ReceiveAddress.ReadOnly = ParentAddress.ReadOnly;
                        ReceiveAddress.Displayed = ParentAddress.Displayed;
                        ReceiveAddress.RequireConfirmation = ParentAddress.RequireConfirmation;
                    }
                    else
                    {
                        AssignDeviceKindToAddress(IDDevKindFromDevice, ref ReceiveAddress, ref ResetAddress, ref BigLogger, Log, ref BigQuery, out ErrorMessage, false);
                    }
                }
                else if (ReceiveAddress.RequireConfirmation == 0 && IDDevKindFromDevice > 0)
                {
                    if (ReceiveAddress.IDDeviceKind != IDDevKindFromDevice)
                    {
                        ReceiveAddress.RequireConfirmation = -1;
                    }
                }

                if (Log)
                {
                    BigLogger.Log(99, "SetDBPropertyToReceiveAddress: GetDeviceKindByID set IDDeviceKind to address " + ReceiveAddress.Address + " to " + ReceiveAddress.IDDeviceKind.ToString() + " (from device:" + IDDevKindFromDevice + ")");
                }

                if (ReceiveAddress.UserLocked == false)
                {
                    ReceiveAddress.SaveChanges(CurrentUserLogged.Username, false);
                }

                // The device link is written only for a positive DeviceID.
                if (DeviceID > 0)
                {
                    BIGAddressDeviceDB Address_Device = new BIGAddressDeviceDB(ref BigLogger, BigQuery.ConnectionString, BigQuery.TraceActive);
                    Address_Device.IDAddress = ReceiveAddress.ID;
                    Address_Device.IDDevice = DeviceID;
                    Address_Device.PropertyIdentification = PropertyID;
                    Address_Device.SendFlag = false;
                    Address_Device.SaveChanges(CurrentUserLogged.Username);
                }
            }
        }

        #endregion

        #region Env Area

        /// <summary>
        /// Linear search over the loaded relations: returns true at the first entry matching both
        /// the area and the environment ID, and false for an empty list. The list is passed by
        /// reference but never changed.
        /// </summary>
        public static bool EnvironmentAreaRelationExist(ref List<BIGEnvironmentAreaDB> EnvironmentAreaRelations, int IDArea, int IDEnvironment)
        {
            bool RetValue = false;
            foreach (BIGEnvironmentAreaDB EnvironmentAreaRelation in EnvironmentAreaRelations)
            {
                if (EnvironmentAreaRelation.IDArea == IDArea && EnvironmentAreaRelation.IDEnvironment == IDEnvironment)
                {
                    RetValue = true;
                    break;
                }
            }
            return RetValue;
        }

        #endregion
    }
}
