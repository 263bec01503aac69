/*
 * Adds and removes rows in ENVIRONMENT_ADDRESSES by building SQL text and running it through
 * Globals.BigQuery. Any exception is logged through Globals.BigLogger and reported as false rather
 * than thrown. A separate pure check tells whether a property name is one of the thermostat fan
 * output speed properties for channel A, channel B or both. A static list of pending
 * TemplateFunctionOperation items is also exposed for other code to share.
 */
using System;
using System.Collections.Generic;
using BIG.Static;

namespace Melveto.WCS.Package
{
    // Classe di supporto alle puntate inserite negli environment
    public static class WCSAddressManager
    {
        public enum PropertyIndentification
        {
            DoNotDisturb,
            WindowOpen
        }

        /// <summary>
        /// Static and mutable, so one list is shared by all callers in the process, with no locking
        /// here.
        /// </summary>
        public static List<TemplateFunctionOperation> FunctionOperationsPending = new List<TemplateFunctionOperation>();

        /// <summary>
        /// The insert runs only when no row already matches environment, address and property, so
        /// repeated calls add no duplicates. It returns true whenever the command runs without an
        /// exception, whether or not a row was inserted.
        /// </summary>
        public static bool InsertAddressIntoEnvironment(int AddressID, string PropertyID, int EnvironmentID)
        {
            bool res = false;
            try
            {
                // Single quotes are doubled so the value sits inside a SQL string literal, for
                // example O'Neil becomes O''Neil. A null value stays null, and string.Format
                // writes it as an empty literal.
                string safePropertyID = PropertyID?.Replace("'", "''");
                // If CurrentUserLogged is null, this throws, the catch logs it, and the method
                // returns false.
                string safeUsername = Globals.CurrentUserLogged.Username?.Replace("'", "''");
                string request = string.Format(@"
                    IF NOT EXISTS (
                        SELECT *
                        FROM [ENVIRONMENT_ADDRESSES]
                        WHERE
                            [ENVIRONMENT_ADDRESSES].ID_ENVIRONMENT = {0} AND
                            [ENVIRONMENT_ADDRESSES].ID_ADDRESS = {1} AND
                            [ENVIRONMENT_ADDRESSES].PROPERTY_IDENTIFICATION = '{2}'
                    )
                        INSERT INTO [ENVIRONMENT_ADDRESSES] 
                            (ID_ENVIRONMENT, ID_ADDRESS, PROPERTY_IDENTIFICATION, USERNAME, TIMESTAMP) 
                        VALUES 
                            ({3}, {4}, '{5}', '{6}', GETDATE())", EnvironmentID, AddressID, safePropertyID, EnvironmentID, AddressID, safePropertyID, safeUsername);
                Globals.BigQuery.ExecuteNonQueryRequest(request, 30);

                res = true;
            }
            catch (Exception err)
            {
                // With no logger set, the error is dropped silently and only the false result
                // remains.
                Globals.BigLogger?.LogException(err, null);
            }

            return res;
        }

        /// <summary>
        /// Removes an address from the specified environment
        /// </summary>
        public static bool RemoveAddressFromEnvironment(int AddressID, string PropertyID, int EnvironmentID)
        {
            // Returns true once the delete runs without an exception, even if no row matched all
            // three keys.
            bool res = false;
            try
            {
                string safePropertyID = PropertyID?.Replace("'", "''");
                string request = string.Format(@"
                    DELETE [ENVIRONMENT_ADDRESSES] 
                    FROM [ENVIRONMENT_ADDRESSES] 
                    WHERE 
                        [ENVIRONMENT_ADDRESSES].ID_ENVIRONMENT = {0} AND 
                        [ENVIRONMENT_ADDRESSES].PROPERTY_IDENTIFICATION = '{1}' AND 
                        [ENVIRONMENT_ADDRESSES].ID_ADDRESS = {2}", 
                        EnvironmentID, safePropertyID, AddressID);

                Globals.BigQuery.ExecuteNonQueryRequest(request, 30);

                res = true;
            }
            catch (Exception err)
            {
                Globals.BigLogger?.LogException(err, null);
            }

            return res;
        }


        /// <summary>
        /// Returns true only when the name exactly matches a fan output speed property of the
        /// selected channel. A uses the plain names, B uses the _B_ names, and AB checks both sets.
        /// Any other AB value returns false.
        /// </summary>
        public static bool AddressIsThermostatFanOutputSpeed(string MelvetoProperty, BIG.Static.Enum.ThermostatAB AB)
        {
            bool res = false;

            if (AB == BIG.Static.Enum.ThermostatAB.AB || AB == BIG.Static.Enum.ThermostatAB.A)
            {
                res = res ||
                    MelvetoProperty == "ThermostatPID_FanOutputProportionalSpeed" ||
                    MelvetoProperty == "ThermostatPID_FanOutputSpeed1" ||
                    MelvetoProperty == "ThermostatPID_FanOutputSpeed2" ||
                    MelvetoProperty == "ThermostatPID_FanOutputSpeed3";
            }

            if (AB == BIG.Static.Enum.ThermostatAB.AB || AB == BIG.Static.Enum.ThermostatAB.B)
            {
                // The res || keeps a match already found by the A check when AB is given.
                res = res ||
                    MelvetoProperty == "ThermostatPID_B_FanOutputProportionalSpeed" ||
                    MelvetoProperty == "ThermostatPID_B_FanOutputSpeed1" ||
                    MelvetoProperty == "ThermostatPID_B_FanOutputSpeed2" ||
                    MelvetoProperty == "ThermostatPID_B_FanOutputSpeed3";
            }

            return res;
        }
    }
}
