/*
 * Holds the gateway settings read from the SETTINGS table and the list of active Salto events, and
 * reports which groups changed on each reload. LoadFromDB clears three change flags, reads the
 * active flag, port and server, and compares each with the cached value. It raises the connection
 * flag for active and port, and the polling flag for server. Active events are compared through a
 * comma-joined string of their codes. Callers read the flags after each call, while IsEventActive
 * and ListSaltoActiveEvents serve the last loaded list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;

namespace Melveto.TalteTia.Gateways.Models
{
    public class SaltoSettings
    {
        private Logger _logger;
        private BIGQuery _bigQuery;

        private bool _active;
        public bool Active { get => _active; }
        /// <summary>
        /// Matches the fallback in LoadFromDB, so a first load with no SaltoListeningPort row keeps
        /// 8101 and raises no flag.
        /// </summary>
        private int _port = 8101;
        public int Port { get => _port; }
        private string _server = "";
        public string Server { get => _server; }
        private List<SaltoEventDB> _listSaltoActiveEvents = new List<SaltoEventDB>();
        public List<SaltoEventDB> ListSaltoActiveEvents { get => _listSaltoActiveEvents; }

        private bool _connectionSettingsChanged;
        public bool ConnectionSettingsChanged => _connectionSettingsChanged;
        private bool _eventSubscriptionsChanged;
        public bool EventSubscriptionsChanged => _eventSubscriptionsChanged;

        private bool _pollingSettingsChanged;
        public bool PollingSettingsChanged => _pollingSettingsChanged;

        /// <summary>
        /// Cached codes of the active events joined with ", ", for example "3, 17". Because it
        /// starts empty, the first load that finds any active event raises
        /// EventSubscriptionsChanged.
        /// </summary>
        private string _stringActiveEvents = "";

        public SaltoSettings(Logger Logger, BIGQuery BIGQuery)
        {
            _logger = Logger;
            _bigQuery = BIGQuery;
        }

        public bool IsEventActive(int EventCode)
        {
            // Returns false when the list is empty, otherwise does a linear search by EventCode.
            return _listSaltoActiveEvents != null && _listSaltoActiveEvents.Count > 0 &&
                _listSaltoActiveEvents.FindIndex(e => e.EventCode == EventCode) > -1;
        }

        /// <summary>
        /// Ricarica dal DB le impostazioni del SaltoGateway
        /// </summary>
        public bool LoadFromDB()
        {
            bool Result = false;

            // Flags are cleared first so they describe only this call. If an exception occurs
            // midway, flags already raised stay true while the method returns false.
            _connectionSettingsChanged = false;
            _eventSubscriptionsChanged = false;
            _pollingSettingsChanged = false;

            try
            {
                bool ActiveLocal = DB.GetDatabaseParameterAsBool(_bigQuery.ConnectionString, "SETTINGS",
                    new string[0], new string[0], "NAME", "SaltoActive", "VALUE", false, true);
                int PortLocal = DB.GetDatabaseParameterAsInt(_bigQuery.ConnectionString, "SETTINGS",
                    new string[0], new string[0], "NAME", "SaltoListeningPort", "VALUE", 8101, true);
                string ServerLocal = DB.GetDatabaseParameter(_bigQuery.ConnectionString, "SETTINGS",
                    new string[0], new string[0], "NAME", "SaltoServer", "VALUE", "", true).Trim();

                if (_active != ActiveLocal)
                {
                    _logger?.LogInfo($"Active changed: {_active} -> {ActiveLocal}", GetType().Name, MethodBase.GetCurrentMethod().Name);
                    _active = ActiveLocal;
                    _connectionSettingsChanged = true;
                }
                if (_port != PortLocal)
                {
                    _logger?.LogInfo($"Port changed: {_port} -> {PortLocal}", GetType().Name, MethodBase.GetCurrentMethod().Name);
                    _port = PortLocal;
                    _connectionSettingsChanged = true;
                }
                if (_server != ServerLocal)
                {
                    _logger?.LogInfo($"Server changed: {_server} -> {ServerLocal}", GetType().Name, MethodBase.GetCurrentMethod().Name);
                    _server = ServerLocal;
                    // A server change raises the polling flag, not the connection flag.
                    _pollingSettingsChanged = true;
                }

                //Eventi Attivi
                List<SaltoEventDB> SaltoEvents;
                SaltoEventDB.Load(_logger, _bigQuery, out SaltoEvents, "[SALTO_EVENT].[ACTIVE] = 1");
                // Events with codes 3 and 17 give "3, 17". The same codes in another order give a
                // different string and count as a change.
                string StringEventsLocal = string.Join(", ", SaltoEvents.Select(evt => evt.EventCode).ToList());
                if (_stringActiveEvents != StringEventsLocal)
                {
                    _logger?.LogInfo($"Active events changed: \nOld: {_stringActiveEvents}\nNew: {StringEventsLocal}",
                        GetType().Name, MethodBase.GetCurrentMethod().Name);
                    _stringActiveEvents = StringEventsLocal;
                    // The list is replaced only when the codes differ, so changes to other fields
                    // of the same events keep the old objects.
                    _listSaltoActiveEvents = SaltoEvents;
                    _eventSubscriptionsChanged = true;
                }

                _logger?.LogInfo($"Settings loaded!", GetType().Name, MethodBase.GetCurrentMethod().Name);
                Result = true;
            }
            catch (Exception ex)
            {
                // Values assigned before the exception are kept, and the method returns false.
                _logger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name, null);
            }

            return Result;
        }

        public override string ToString()
        {
            // The server is not included in this text.
            return $"\nActive: {_active}\nPort: {_port}\nActive Events: {_stringActiveEvents}";
        }

    }
}
