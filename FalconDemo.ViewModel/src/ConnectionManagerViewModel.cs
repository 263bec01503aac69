/*
 * Backs the connection manager dialog. It holds an observable list of DemoParameter entries loaded
 * from ConfiguredConnections and tracks one selected entry. It exposes that entry's name, address,
 * port, multicast or host address, NAT flag, MAC address and connector type as bindable
 * properties. Property setters write into the selected entry and raise change notifications.
 * Changing the connector type swaps the entry for one built from enumerated USB devices or from IP
 * discovery results, which are fetched on first use and cached until a rescan. Save writes the
 * list back through ConfiguredConnections, while Cancel reloads it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using FalconDemo.Model;
using Knx.Bus.Common.Configuration;
using Knx.Falcon.Sdk;
using System.Globalization;
using Knx.Bus.Common;
using Knx.Bus.Common.KnxIp;

namespace FalconDemo.ViewModel
{
    /// <summary>
    /// ViewModel for the connection manager.
    /// </summary>
    public class ConnectionManagerViewModel : ViewModelBase
    {
        #region - Fields
        /// <summary>
        /// The entry whose fields the editing properties read and write; assignments go through
        /// SelectedConnection so that UpdateValues runs.
        /// </summary>
        private DemoParameter _selectedConnectorParameter;
        /// <summary>
        /// Loaded lazily by the ConnectorParameterList getter; several setters below read this
        /// field directly instead of the property.
        /// </summary>
        private ObservableCollection<DemoParameter> _connectorParameterList;
        /// <summary>
        /// Rebuilt by InitializeUsbDevices on every read of UsbDevices.
        /// </summary>
        private ObservableCollection<DemoParameter> _usbDevices;
        /// <summary>
        /// This and the tunneling list are rebuilt from _discoveryResult on every read, so their
        /// content only changes when discovery runs again.
        /// </summary>
        private ObservableCollection<DemoParameter> _routingConnectorParameters;
        private ObservableCollection<DemoParameter> _tunnelingConnectorParameters;

        /// <summary>
        /// Discovery result.
        /// </summary>
        private KnxIp.DiscoveryResult[] _discoveryResult;
        #endregion

        #region - Constructor
        /// <summary>
        /// Default constructor.
        /// </summary>
        public ConnectionManagerViewModel()
        {
            // With no stored connections a default routing entry is added, because First() below
            // throws on an empty list and the dialog needs a selection to edit.
            if (ConfiguredConnections.GetConfiguredConnections().Count == 0)
            {
                var ip = new KnxIpRoutingConnectorParameters("224.0.23.12", new IndividualAddress("0.0.1"));
                ip.Name = "New connection";
                this.ConnectorParameterList.Add(new DemoParameter(ip, "New connection"));
            }
            // Assigning through SelectedConnection runs UpdateValues, which pushes the entry's
            // values through the editing properties so the bound fields show them.
            this.SelectedConnection = this.ConnectorParameterList.First();
        }
        #endregion

        #region - Commands
        /// <summary>
        /// Each command is created on first read and cached, so the view always binds to the same
        /// instance; every command here gets the flag true, whether it is passed explicitly or
        /// supplied by the one-argument constructor.
        /// </summary>
        private DelegateCommand _newConnectionCommand;
        public ICommand DoNewConnectionCommand
        {
            get
            {
                if (_newConnectionCommand == null)
                {
                    _newConnectionCommand = new DelegateCommand(NewConnectionExecuted, true);
                }

                return (_newConnectionCommand);
            }
        }

        private DelegateCommand _rescanCommand;
        public ICommand DoRescanCommand
        {
            get
            {
                if (_rescanCommand == null)
                {
                    _rescanCommand = new DelegateCommand(RescanExecuted);
                }

                return (_rescanCommand);
            }
        }

        private DelegateCommand _saveCommand;
        public ICommand DoSaveConnectionCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new DelegateCommand(SaveConnectionExecuted);
                }

                return (_saveCommand);
            }
        }

        private DelegateCommand _cancelCommand;
        public ICommand DoCancelConnectionCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new DelegateCommand(CancelConnectionExecuted);
                }

                return (_cancelCommand);
            }
        }

        private DelegateCommand _deleteConnectionCommand;
        public ICommand DoDeleteConnectionCommand
        {
            get
            {
                if (_deleteConnectionCommand == null)
                {
                    _deleteConnectionCommand = new DelegateCommand(DeleteConnectionExecuted);
                }

                return (_deleteConnectionCommand);
            }
        }

        #endregion

        #region - Methods
        /// <summary>
        /// Persists the whole in-memory list; edits made through the property setters live in its
        /// DemoParameter objects, so nothing is stored until this runs.
        /// </summary>
        public void SaveConnectionExecuted()
        {
            if (this.ConnectorParameterList != null)
            {
                ConfiguredConnections.SetConfiguredConnections(this.ConnectorParameterList);
            }
        }
        public void CancelConnectionExecuted()
        {
            // Discards unsaved edits by emptying the current collection and then loading the
            // stored connections again through the list setter, which raises the list's change
            // notification.
            this.ConnectorParameterList.Clear();
            this.ConnectorParameterList = ConfiguredConnections.GetConfiguredConnections();
            OnPropertyChanged("ConnectorParameterList");
        }
        /// <summary>
        /// Forces a fresh discovery, then assigns both IP lists through their setters so views
        /// bound to them are notified; the getters rebuild from the same new _discoveryResult.
        /// </summary>
        public void RescanExecuted()
        {
            this.Discover();
            this.TunnelingConnectorParameters = Discovery.GetTunnelingParameters(_discoveryResult);
            this.RoutingConnectorParameters = Discovery.GetRoutingParameters(_discoveryResult);
        }

        /// <summary>
        /// Adds a USB entry with individual address 15.15.255 and device index 0 and selects it,
        /// which refreshes the editing fields through UpdateValues.
        /// </summary>
        public void NewConnectionExecuted()
        {
            var p = new UsbConnectorParameters(new KnxUsbDeviceInfo()) { Name = SearchUniqueName(), PreferredAddressToOpen = (IndividualAddress)"15.15.255", DeviceIndex = 0 };
            var d = new DemoParameter(p, p.Name);
            this.ConnectorParameterList.Add(d);
            SelectedConnection = d;
        }

        /// <summary>
        /// Appends a counter while GetSpecifiedConnection finds the candidate, and each suffix
        /// builds on the previous candidate: if "New connection" and "New connection (0)" are both
        /// taken, the result is "New connection (0) (1)".
        /// </summary>
        private string SearchUniqueName()
        {
            string proposedName = "New connection";
            int i = 0;
            while (ConfiguredConnections.GetSpecifiedConnection(proposedName) != null)
            {
                proposedName = string.Format("{0} ({1})", proposedName, i);
                i++;
            }

            return proposedName;
        }

        /// <summary>
        /// Removes the selected entry from the list only; SelectedConnection still refers to it
        /// afterwards, and the removal is stored only by Save.
        /// </summary>
        public void DeleteConnectionExecuted()
        {
            if (this.SelectedConnection != null)
            {
                this.ConnectorParameterList.Remove(this.SelectedConnection);
            }
        }
        #endregion

        #region - Properties
        public string ConnectionName
        {
            get
            {
                // Falls back to the connector parameter's Name when DisplayName is empty and
                // copies that Name into DisplayName, so a read also fills the field; without a
                // selection the result is an empty string.
                if (this.SelectedConnection != null)
                {
                    if (!string.IsNullOrEmpty(this.SelectedConnection.DisplayName))
                    {
                        return this.SelectedConnection.DisplayName;
                    }

                    this.SelectedConnection.DisplayName = this.SelectedConnection.Name;
                    return this.SelectedConnection.Name;
                }
                return "";
            }
            set
            {
                if (this.SelectedConnection != null)
                {
                    // The field is loaded through the property if it is still null, because the
                    // lookup below reads the field directly.
                    if (_connectorParameterList == null)
                    {
                        _connectorParameterList = this.ConnectorParameterList;
                    }

                    // The list entry equal to the selection gets the new name, and reassigning the
                    // list raises ConnectorParameterList's notification so list views show it; the
                    // selection itself is updated as well.
                    var param = _connectorParameterList.FirstOrDefault(p => p.Equals(SelectedConnection));
                    if (param != null)
                    {
                        param.DisplayName = value;
                        this.ConnectorParameterList = _connectorParameterList;
                    }
                    this.SelectedConnection.DisplayName = value;
                    OnPropertyChanged("ConnectionName");
                }
            }
        }

        public string IndividualAddress
        {
            get
            {
                // Only USB parameters carry an individual address here; other connector types show
                // an empty string.
                if (this.SelectedConnection != null && this.SelectedConnection.Parameter is UsbConnectorParameters)
                {
                    return (this.SelectedConnection.Parameter as UsbConnectorParameters).PreferredAddressToOpen.ToString();
                }
                return "";
            }
            set
            {

                if (this.SelectedConnection != null && this.SelectedConnection.Parameter is UsbConnectorParameters)
                {
                    (this.SelectedConnection.Parameter as UsbConnectorParameters).PreferredAddressToOpen =
                        new IndividualAddress(value);
                }
                // The notification is raised even when the selection is not USB and nothing was
                // written.
                OnPropertyChanged("IndividualAddress");
            }
        }

        public bool UseNat
        {
            get
            {
                if (this.SelectedConnection != null && this.SelectedConnection.Parameter is KnxIpTunnelingConnectorParameters)
                    return (this.SelectedConnection.Parameter as KnxIpTunnelingConnectorParameters).UseNat;
                return false;
            }
            set
            {
                if (this.SelectedConnection != null)
                {
                    // Same pattern as the other field setters: write into the list entry equal to
                    // the selection, reassign the list so list views are notified, then write into
                    // the selection and notify this property.
                    var param = _connectorParameterList.FirstOrDefault(p => p.Equals(SelectedConnection));
                    if (param != null)
                    {
                        (param.Parameter as KnxIpTunnelingConnectorParameters).UseNat = value;
                        this.ConnectorParameterList = _connectorParameterList;
                    }
                    (this.SelectedConnection.Parameter as KnxIpTunnelingConnectorParameters).UseNat = value;
                    OnPropertyChanged("UseNat");
                }
            }
        }

        public string MulticastAddress
        {
            get
            {
                if (this.SelectedConnection != null && this.SelectedConnection.Parameter is KnxIpRoutingConnectorParameters)
                {
                    return (this.SelectedConnection.Parameter as KnxIpRoutingConnectorParameters).MulticastAddress;
                }
                // Without a routing selection this returns the same multicast address the
                // constructor uses for its default entry.
                return "224.0.23.12";
            }
            set
            {
                if (this.SelectedConnection != null)
                {
                    var param = _connectorParameterList.FirstOrDefault(p => p.Equals(SelectedConnection));
                    if (param != null)
                    {
                        (param.Parameter as KnxIpRoutingConnectorParameters).MulticastAddress = value;
                        this.ConnectorParameterList = _connectorParameterList;
                    }
                    (this.SelectedConnection.Parameter as KnxIpRoutingConnectorParameters).MulticastAddress = value;
                    OnPropertyChanged("MulticastAddress");
                }
            }
        }

        public string Port
        {
            get
            {
                // Routing and tunneling parameters both carry an IpPort, formatted with the
                // invariant culture; USB entries and an empty selection yield an empty string.
                if (this.SelectedConnection != null)
                {
                    if (this.SelectedConnection.Parameter is KnxIpRoutingConnectorParameters)
                        return (this.SelectedConnection.Parameter as KnxIpRoutingConnectorParameters).IpPort.ToString(CultureInfo.InvariantCulture);
                    if (this.SelectedConnection.Parameter is KnxIpTunnelingConnectorParameters)
                        return (this.SelectedConnection.Parameter as KnxIpTunnelingConnectorParameters).IpPort.ToString(CultureInfo.InvariantCulture);
                }
                return "";
            }
            set
            {
                // Convert.ToUInt16 throws FormatException for text such as "abc" and
                // OverflowException for values above 65535 such as "70000", and it converts null
                // to 0. The value is written and the notification raised only when a list entry
                // equals the selection.
                var param = _connectorParameterList.FirstOrDefault(p => p.Equals(SelectedConnection));
                if (param != null)
                {
                    if (param.Parameter is KnxIpTunnelingConnectorParameters)
                    {
                        (param.Parameter as KnxIpTunnelingConnectorParameters).IpPort = Convert.ToUInt16(value);
                        (this.SelectedConnection.Parameter as KnxIpTunnelingConnectorParameters).IpPort =
                            Convert.ToUInt16(value);
                    }

                    if (param.Parameter is KnxIpRoutingConnectorParameters)
                    {
                        (param.Parameter as KnxIpRoutingConnectorParameters).IpPort = Convert.ToUInt16(value);
                        (this.SelectedConnection.Parameter as KnxIpRoutingConnectorParameters).IpPort =
                            Convert.ToUInt16(value);
                    }
                    this.ConnectorParameterList = _connectorParameterList;
                    OnPropertyChanged("Port");
                }
            }
        }

        public string IpAddress
        {
            get
            {
                // Only tunneling entries carry a host address; every other case shows an empty
                // string.
                if (this.SelectedConnection != null && this.SelectedConnection.Parameter is KnxIpTunnelingConnectorParameters)
                {
                    return (this.SelectedConnection.Parameter as KnxIpTunnelingConnectorParameters).HostAddress;
                }
                return "";
            }
            set
            {
                if (this.SelectedConnection != null)
                {
                    var param = _connectorParameterList.FirstOrDefault(p => p.Equals(SelectedConnection));
                    if (param != null)
                    {
                        (param.Parameter as KnxIpTunnelingConnectorParameters).HostAddress = value;
                        this.ConnectorParameterList = _connectorParameterList;
                    }
                    (this.SelectedConnection.Parameter as KnxIpTunnelingConnectorParameters).HostAddress = value;
                    OnPropertyChanged("IpAddress");
                }
            }
        }

        public string MacAddress
        {
            get
            {
                // The MAC address is kept on the DemoParameter itself rather than in its connector
                // parameters, and the setter touches only the selection.
                if (this.SelectedConnection != null)
                {
                    return this.SelectedConnection.MacAddress;
                }
                return "";
            }
            set
            {
                if (this.SelectedConnection != null)
                {
                    this.SelectedConnection.MacAddress = value;
                    OnPropertyChanged("MacAddress");
                }
            }
        }

        public ConnectorTypes SelectedConnectorType
        {
            get
            {
                if (this.SelectedConnection != null)
                {
                    return this.SelectedConnection.Type;
                }

                // Without a selection this returns the enum's zero value.
                return default(ConnectorTypes);
            }
            set
            {
                if (this.SelectedConnection != null)
                {
                    // ChangeSelectedConnection does nothing when the type is unchanged, so
                    // UpdateValues can assign this property its current value without swapping the
                    // entry.
                    ChangeSelectedConnection(value);
                    OnPropertyChanged("SelectedConnectorType");
                }

            }
        }

        private void ChangeSelectedConnection(ConnectorTypes value)
        {
            if (this.SelectedConnection.Type != value)
            {
                var p = this.ConnectorParameterList.FirstOrDefault(param => param.Equals(this.SelectedConnection));
                if (p != null)
                {
                    ConnectorParameters parameters = null;
                    // The new parameters come from the first enumerated USB device or the first
                    // discovered routing or tunneling device when one exists, otherwise from a
                    // newly built parameter set; reading the IP lists runs discovery if it has not
                    // run yet.
                    switch (value)
                    {
                        case ConnectorTypes.Usb:
                            // Each read of UsbDevices enumerates the interfaces again, so this
                            // check and First() each query the devices separately.
                            if (this.UsbDevices != null && UsbDevices.Count > 0)
                            {
                                parameters = this.UsbDevices.First().Parameter;
                            }
                            else
                            {
                                parameters = new UsbConnectorParameters();
                            }
                            break;
                        case ConnectorTypes.Knxip:
                            if (this.RoutingConnectorParameters != null && RoutingConnectorParameters.Count > 0)
                            {
                                parameters = this.RoutingConnectorParameters.First().Parameter;
                            }
                            else
                            {

                                parameters = new KnxIpRoutingConnectorParameters("224.0.23.12",
                                                                                 new IndividualAddress("0.0.1"));
                            }
                            break;
                        case ConnectorTypes.KnxipTunnel:
                            if (this.TunnelingConnectorParameters != null && TunnelingConnectorParameters.Count > 0)
                            {
                                parameters = this.TunnelingConnectorParameters.First().Parameter;
                            }
                            else
                            {
                                parameters = new KnxIpTunnelingConnectorParameters("0.0.0.0", 0, true);
                            }
                            break;

                    }

                    if (parameters != null)
                    {
                        // The display name carries over, but the old entry is removed and the
                        // replacement appended, so it moves to the end of the list; selecting it
                        // runs UpdateValues for the new type.
                        var newParam = new DemoParameter(parameters, p.DisplayName);
                        this.ConnectorParameterList.Remove(p);
                        this.ConnectorParameterList.Add(newParam);
                        this.SelectedConnection = newParam;
                    }
                }
            }

        }

        public ObservableCollection<DemoParameter> ConnectorParameterList
        {
            get
            {
                // Loaded from ConfiguredConnections on the first read only; later reads return the
                // same collection until the setter or Cancel replaces it.
                if (_connectorParameterList == null)
                {
                    _connectorParameterList = ConfiguredConnections.GetConfiguredConnections();
                }
                return _connectorParameterList;
            }
            set
            {
                _connectorParameterList = value;
                OnPropertyChanged("ConnectorParameterList");
            }
        }

        public ObservableCollection<DemoParameter> UsbDevices
        {
            get
            {
                // Every read rebuilds the collection from the current USB interfaces, so a value
                // assigned through the setter is replaced on the next read.
                InitializeUsbDevices();

                return _usbDevices;
            }
            set
            {
                _usbDevices = value;
                OnPropertyChanged("UsbDevices");
            }
        }

        public ObservableCollection<DemoParameter> TunnelingConnectorParameters
        {
            get
            {
                // Discovery runs only when no result is cached; later reads rebuild the list from
                // the cached result until RescanExecuted runs discovery again.
                if (this._discoveryResult == null)
                    Discover();

                _tunnelingConnectorParameters = Discovery.GetTunnelingParameters(_discoveryResult);
                return _tunnelingConnectorParameters;
            }
            set
            {
                _tunnelingConnectorParameters = value;
                OnPropertyChanged("TunnelingConnectorParameters");
            }
        }

        /// <summary>
        /// Shows the wait cursor during the synchronous discovery call; the finally block restores
        /// the arrow even when Discovery.Discover throws, and the exception still reaches the
        /// caller.
        /// </summary>
        private void Discover()
        {
            try
            {
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                _discoveryResult = Discovery.Discover();
            }
            finally
            {
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        public ObservableCollection<DemoParameter> RoutingConnectorParameters
        {
            get
            {
                // Shares _discoveryResult with TunnelingConnectorParameters, so whichever list is
                // read first triggers discovery for both.
                if (this._discoveryResult == null)
                    Discover();

                _routingConnectorParameters = Discovery.GetRoutingParameters(_discoveryResult);
                return _routingConnectorParameters;
            }
            set
            {
                _routingConnectorParameters = value;
                OnPropertyChanged("RoutingConnectorParameters");
            }
        }

        private void InitializeUsbDevices()
        {
            _usbDevices = new ObservableCollection<DemoParameter>();
            foreach (var connector in UsbDeviceEnumerator.GetAvailableInterfaces())
            {
                // The list text is the device's preferred individual address followed by its name.
                _usbDevices.Add(new DemoParameter(connector, String.Format("{0} {1}", connector.PreferredAddressToOpen, connector.Name)));
            }
        }

        public DemoParameter SelectedConnection
        {
            get
            {
                return this._selectedConnectorParameter;
            }
            set
            {
                // UpdateValues runs before the SelectedConnection notification, so the editing
                // fields already hold the new entry's values when views react.
                _selectedConnectorParameter = value;
                UpdateValues();
                OnPropertyChanged("SelectedConnection");
            }
        }

        public DemoParameter SelectedConnectionChange
        {
            get
            {
                return this._selectedConnectorParameter;
            }
            set
            {
                // When a different entry is chosen, each list slot equal to the old selection is
                // overwritten with the new value before the selection moves; nothing is replaced
                // when either side is null or both are equal.
                if (this._selectedConnectorParameter != null && value != null &&
                    !this._selectedConnectorParameter.Equals(value))
                {
                    for (int i = 0; i < this.ConnectorParameterList.Count; i++)
                    {
                        if (this.ConnectorParameterList[i].Equals(this._selectedConnectorParameter))
                        {
                            this.ConnectorParameterList[i] = value;
                        }
                    }
                }

                this.SelectedConnection = value;
                OnPropertyChanged("SelectedConnectionChange");

            }
        }

        private void UpdateValues()
        {
            // Each value is assigned back through its property setter, which writes it into the
            // entry again and raises that property's notification, refreshing the bound fields for
            // the new selection.
            var type = SelectedConnectorType;
            switch (type)
            {
                case ConnectorTypes.Usb:
                {
                    var parameter = this.SelectedConnection.Parameter as UsbConnectorParameters;
                    if (parameter != null)
                    {
                        UpdateConnectionName(parameter);
                        this.SelectedConnectorType = parameter.Type;
                        this.IndividualAddress = parameter.PreferredAddressToOpen.ToString();
                    }
                }
                break;
                case ConnectorTypes.Knxip:
                {
                    var parameter = this.SelectedConnection.Parameter as KnxIpRoutingConnectorParameters;
                    if (parameter != null)
                    {
                        UpdateConnectionName(parameter);
                        this.SelectedConnectorType = parameter.Type;
                        this.Port = parameter.IpPort.ToString(CultureInfo.InvariantCulture);
                        this.MulticastAddress = parameter.MulticastAddress;
                    }
                }
                break;
                case ConnectorTypes.KnxipTunnel:
                {
                    var parameter = this.SelectedConnection.Parameter as KnxIpTunnelingConnectorParameters;
                    if (parameter != null)
                    {
                        UpdateConnectionName(parameter);
                        this.SelectedConnectorType = parameter.Type;
                        this.Port = parameter.IpPort.ToString(CultureInfo.InvariantCulture);
                        this.IpAddress = parameter.IpAddress.ToString();
                        this.UseNat = parameter.UseNat;
                        this.MacAddress = this.SelectedConnection.MacAddress;
                    }
                }
                break;
            }
        }

        private void UpdateConnectionName(ConnectorParameters selectedConnection)
        {
            // A stored DisplayName wins over the connector's own Name; either way the
            // ConnectionName setter stores the result as DisplayName and notifies.
            if (!string.IsNullOrEmpty(SelectedConnection.DisplayName))
            {
                ConnectionName = SelectedConnection.DisplayName;
                return;
            }

            ConnectionName = selectedConnection.Name;
        }
        #endregion
    }
}
