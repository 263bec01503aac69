/*
 * Loads the AssaAbloy connection settings (active flag, server, username, password) from rows of
 * the SETTINGS table, keyed by NAME, and loads the list of events whose ACTIVE column is 1. It
 * caches the values from the previous load, so each LoadFromDB call can compare new values with
 * old ones. LoadFromDB first clears both change flags, then logs and replaces every value that
 * differs. It raises ConnectionSettingsChanged for any connection value and
 * EventSubscriptionsChanged for the event list, so callers can read both flags after each call.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;

namespace Melveto.TalteTia.Gateways.Models
{
    public class AssaAbloySettings
    {
        #region PROPERTIES

        public bool Active => _active;
        public string Server => _server;
        public string Username => _username;
        public string Password => _password;
        public List<AssaAbloyEventDB> ListAssaAbloyActiveEvents => _listAssaAbloyActiveEvents;
        public bool ConnectionSettingsChanged => _connectionSettingsChanged;
        public bool EventSubscriptionsChanged => _eventSubscriptionsChanged;

        #endregion


        #region FIELDS

        private Logger _logger;
        private BIGQuery _bigQuery;

        private bool _active;
        /// <summary>
        /// The fields start as false and empty strings, so on the first load any non-empty value
        /// read from the database counts as a change.
        /// </summary>
        private string _server = "";
        private string _username = "";
        private string _password = "";
        private bool _connectionSettingsChanged;
        private bool _eventSubscriptionsChanged;


        private List<AssaAbloyEventDB> _listAssaAbloyActiveEvents = new List<AssaAbloyEventDB>();
        /// <summary>
        /// Comma-joined event codes from the last accepted load; the event list is compared through
        /// this string, not through the list objects.
        /// </summary>
        private string _stringActiveEvents = "";

        #endregion


        #region CONSTRUCTORS

        public AssaAbloySettings(Logger Logger, BIGQuery BIGQuery)
        {
            _logger = Logger;
            _bigQuery = BIGQuery;
        }

        #endregion

        public bool LoadFromDB()
        {
            var Success = false;

            // The flags describe only this call, so a value that changed on an earlier load no
            // longer raises them.
            _connectionSettingsChanged = false;
            _eventSubscriptionsChanged = false;

            try
            {
                bool Active = DB.GetDatabaseParameterAsBool(_bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "AssaAbloyActive", "VALUE", false, true);
                var Server = DB.GetDatabaseParameter(_bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "AssaAbloyServer", "VALUE", "", true);
                var Username = DB.GetDatabaseParameter(_bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "AssaAbloyUsername", "VALUE", "", true);
                var Password = DB.GetDatabaseParameter(_bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "AssaAbloyPassword", "VALUE", "", true);

                // Each value is compared one at a time and replaced at once, so an exception in a
                // later step leaves the earlier values updated and their flag set, even though the
                // method returns false.
                if (_active != Active)
                {
                    _logger?.LogInfo($"Active changed: {_active} -> {Active}", GetType().Name, MethodBase.GetCurrentMethod().Name);
                    _active = Active;
                    _connectionSettingsChanged = true;
                }
                if (_server != Server)
                {
                    _logger?.LogInfo("Server changed: " + _server + " -> " + Server, GetType().Name, MethodBase.GetCurrentMethod().Name);
                    _server = Server;
                    _connectionSettingsChanged = true;
                }
                if (_username != Username)
                {
                    _logger?.LogInfo("Username changed: " + _username + " -> " + Username, GetType().Name, MethodBase.GetCurrentMethod().Name);
                    _username = Username;
                    _connectionSettingsChanged = true;
                }
                if (_password != Password)
                {
                    _logger?.LogInfo("Password changed", GetType().Name, MethodBase.GetCurrentMethod().Name);
                    _password = Password;
                    _connectionSettingsChanged = true;
                }


                List<AssaAbloyEventDB> NewListAssaAbloyActiveEvents;
                AssaAbloyEventDB.Load(_logger, _bigQuery, out NewListAssaAbloyActiveEvents, "[ASSA_ABLOY_EVENT].[ACTIVE] = 1");

                // For events with codes A and B, the string is "A, B"; because the comparison is
                // by string, the same codes in a different order count as a change, while changes
                // to other event fields do not.
                string NewActiveEventsString = string.Join(", ", NewListAssaAbloyActiveEvents.Select(evt => evt.EventCode).ToList());
                if (_stringActiveEvents != NewActiveEventsString)
                {
                    _logger?.LogInfo("Active events changed: \nOld: " + _stringActiveEvents + "\nNew: " + NewActiveEventsString, GetType().Name, MethodBase.GetCurrentMethod().Name);
                    _stringActiveEvents = NewActiveEventsString;
                    // The cached list is replaced only when the codes differ; otherwise the
                    // previous list objects are kept.
                    _listAssaAbloyActiveEvents = NewListAssaAbloyActiveEvents;
                    _eventSubscriptionsChanged = true;
                }

                _logger?.LogInfo("Settings loaded!", GetType().Name, MethodBase.GetCurrentMethod().Name);
                Success = true;
            }
            catch (Exception exc)
            {
                // Any failure is logged and reported only through the false return value.
                _logger?.LogException(exc, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }

            return Success;
        }

        public override string ToString()
        {
            return $"\nActive: {_active}" +
                   $"\nServer: {_server}" +
                   $"\nUsername: {_username}" +
                   $"\nPassword: {_password}" +
                   $"\nActive Events: {_stringActiveEvents}";
        }
    }
}
