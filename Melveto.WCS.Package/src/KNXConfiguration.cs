/*
 * Edits the KNX bus connection settings of the current gateway in a modal dialog and stores them
 * as two GATEWAYS_SETTINGS values: a parameter string and a driver identifier. On load, the form
 * reads both values and picks the connection kind. It then enumerates USB interfaces and runs a
 * short network discovery to fill the USB, routing and tunneling pickers, and parses the stored
 * string into the section for the chosen kind. AnotherFunctionIsRun is set for the whole load, so
 * the guarded change handlers leave state alone while controls are filled. Confirming rebuilds the
 * string from the visible section, writes both values back and closes with OK; Esc closes with
 * Cancel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors.Repository;
using System.IO;

using MLRuntime;

using MultiLang;
using BIG;
using BIG.Static;
using BIG.Database.Classes;
using Melveto;
using System.Linq;
using Knx.Falcon.Sdk;
using Knx.Bus.Common;
using Knx.Bus.Common.Knxnet;
using Knx.Bus.Common.Configuration;
using Knx.Bus.Common.KnxIp;
using static Melveto.WCS.Package.ConfigurationUtilities;

namespace Melveto.WCS.Package
{
    public partial class KNXConfiguration : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        #region Constants
        #endregion

        #region Variables
        /// <summary>
        /// Items for cmbKind; each Value is a KNXConnectionKind cast to int. The list is filled
        /// once in Load.
        /// </summary>
        private List<WCSComboItem<int>> kinds = new List<WCSComboItem<int>>();
        /// <summary>
        /// Connection kinds. The integer values are what cmbKind stores as EditValue and what Load,
        /// SetupNavBar and btnConfirmation_Click switch on.
        /// </summary>
        private enum KNXConnectionKind
        {
            Tunneling = 0,
            Routing = 1,
            USB = 2
        }
        /// <summary>
        /// One entry of cmbUsbDevice; its position in usbDevice matches the position of its combo
        /// item.
        /// </summary>
        protected class UsbDevice
        {
            private string physicalAddress = "";
            public string PhysicalAddress { get { return this.physicalAddress; } set { this.physicalAddress = value; } }
            private string name = "USB";
            public string Name { get { return this.name; } set { this.name = value; } }
            private int index;
            public int Index { get { return this.index; } set { this.index = value; } }
            /// <summary>
            /// Copies the interface's preferred address when present, its name and its device
            /// index. With no preferred address, PhysicalAddress keeps its empty-string default.
            /// </summary>
            public UsbDevice(UsbConnectorParameters ConnectorParameter)
            {
                if (ConnectorParameter.PreferredAddressToOpen != null)
                    this.physicalAddress = ConnectorParameter.PreferredAddressToOpen == null ? null : (string)ConnectorParameter.PreferredAddressToOpen.Value;
                this.name = ConnectorParameter.Name;
                this.index = (int)ConnectorParameter.DeviceIndex;
            }
            /// <summary>
            /// Used by Load when no USB interface is enumerated, so that index 0 exists. It keeps
            /// the defaults: empty address, name USB, index 0.
            /// </summary>
            public UsbDevice()
            {
            }
        }
        /// <summary>
        /// Parallel to cmbUsbDevice.Properties.Items: both are appended together, so a combo index
        /// addresses the same entry here.
        /// </summary>
        List<UsbDevice> usbDevice = new List<UsbDevice>();
        /// <summary>
        /// Pairs a network adapter label with the multicast address shown for it in the routing
        /// section.
        /// </summary>
        protected class RoutingNIC
        {
            public string IPMulticast { get { return this.ipMulticast; } set { this.ipMulticast = value; } }
            public string Name { get { return this.name; } set { this.name = value; } }
            private string name = "";
            private string ipMulticast = "";
            public RoutingNIC(string NameNIC, string Multicast)
            {
                name = NameNIC;
                ipMulticast = Multicast;
            }
        }
        /// <summary>
        /// Parallel to cmbRoutingNetwork items. DeviceDiscovery, LoadRoutingConfiguration and the
        /// empty-list fallback each add to both at once.
        /// </summary>
        List<RoutingNIC> routingNIC = new List<RoutingNIC>();
        /// <summary>
        /// A discovered device offering tunneling, or an entry built from a stored address that
        /// discovery did not find.
        /// </summary>
        protected class IPDevice
        {
            public string Address { get { return this.address; } set { this.address = value; } }
            public string Name { get { return this.name; } set { this.name = value; } }
            public string MAC { get { return this.mac; } set { this.mac = value; } }
            private string address = "";
            private string name = "";
            private string mac = "";
            public IPDevice(string IPAddress, string Name, string MACAddress)
            {
                this.address = IPAddress;
                this.name = Name;
                this.mac = MACAddress;
            }
        }
        /// <summary>
        /// Parallel to cmbIPDevice items; it is indexed by that combo's SelectedIndex in the change
        /// handler and in btnConfirmation_Click.
        /// </summary>
        List<IPDevice> ipDevices = new List<IPDevice>();
        /// <summary>
        /// True while Load fills the controls. The guarded handlers (kind, both secure checkboxes,
        /// both keyring passwords, USB device) return at once while it is set. Programmatic changes
        /// therefore neither redo the nav bar nor replace the decrypted passwords.
        /// </summary>
        bool AnotherFunctionIsRun = false;
        /// <summary>
        /// ID of the stored keyring file record. One field serves both the tunneling and routing
        /// secure sections, so the last load step or file choice sets the value saved for either
        /// kind. Zero or less means no keyring, which fails validation when secure mode is on.
        /// </summary>
        private int _idMediaKeyRing = 0;
        /// <summary>
        /// Plain keyring password for tunneling. Decryption in Load or typing in txtPassKeyring
        /// sets it, and it is encrypted again on confirm.
        /// </summary>
        private string _passKeyRing = "";
        /// <summary>
        /// Same role as _passKeyRing, for the routing section.
        /// </summary>
        private string _passKeyRingRouting = "";
        #endregion

        #region Properties
        #endregion

        #region Constructors
        /// <summary>
        /// InitializeComponent must run first so the controls exist before icons are applied. The
        /// LanguageChanged subscription is undone in KNXConfiguration_Disposed, so the static event
        /// stops calling into the form once it is disposed.
        /// </summary>
        public KNXConfiguration()
        {
            InitializeComponent();
            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);
            MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
            this.Disposed += new EventHandler(KNXConfiguration_Disposed);

        }
        #endregion

        #region Event Handler
        /// <summary>
        /// Loads the stored settings while a wait form is shown. Order matters: the kind is chosen
        /// first, then the USB, routing and IP lists are filled with index 0 selected in each. Only
        /// then is the stored string parsed into the section for the chosen kind, which may move
        /// the selection. Exceptions are logged, and the finally block still lays out the nav bar,
        /// closes the wait form and clears the flag.
        /// </summary>
        private void KNXConfiguration_Load(object sender, EventArgs e)
        {
            try
            {
                AnotherFunctionIsRun = true;
                Globals.frmMessageWaiting.DisplayFormShow(ml.ml_string(557, "Caricamento"), ConstantsTranslatable.MessagePleaseWait);
                // Reads BusConnectionParameter for the current gateway, with Device=0 (USB device
                // 0) as the default. An empty result is also replaced by that default.
                string ConnectionParameter = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "GATEWAYS_SETTINGS", new string[] { "ID_GATEWAY" }, new string[] { Globals.CurrentFalconGatewayID.ToString() }, "NAME", "BusConnectionParameter", "VALUE", "Device=0");
                if (ConnectionParameter.Length == 0)
                {
                    ConnectionParameter = "Device=0";
                }
                // Reads the driver identifier; an empty value falls back to the USB driver name.
                string ConnectionEDIGuid = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "GATEWAYS_SETTINGS", new string[] { "ID_GATEWAY" }, new string[] { Globals.CurrentFalconGatewayID.ToString() }, "NAME", "BusConnectionEDIGuid", "VALUE", "FalconEdi.UsbEdi.1");
                if (ConnectionEDIGuid.Length == 0)
                {
                    ConnectionEDIGuid = "FalconEdi.UsbEdi.1";
                }
                else
                {
                    // When the stored identifier is a GUID rather than a driver name, the kind is
                    // inferred from how the parameter string starts. Name means tunneling, NIC
                    // means routing and anything else means USB. Example: a string beginning
                    // Name='...';IpAddr=... maps to FalconEibnetEdi.EibnetEdi.
                    if (BIG.Static.BIG.IsValidGuid(ConnectionEDIGuid))
                    {
                        if (ConnectionParameter.Trim().StartsWith("Name"))
                        {
                            ConnectionEDIGuid = "FalconEibnetEdi.EibnetEdi";
                        }
                        else
                        {
                            if (ConnectionParameter.Trim().StartsWith("NIC"))
                            {
                                ConnectionEDIGuid = "FalconEibnetEdi.EibnetRoutingEdi";
                            }
                            else
                            {
                                ConnectionEDIGuid = "FalconEdi.UsbEdi.1";
                            }
                        }
                    }
                }
                // The saved format separates key='value' entries with semicolons; empty entries
                // from a trailing ';' are dropped.
                string[] ListParameter = ConnectionParameter.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                kinds.Add(new WCSComboItem<int>((int)KNXConnectionKind.Tunneling, "KNXNet/IP"));
                kinds.Add(new WCSComboItem<int>((int)KNXConnectionKind.Routing, "KNXNet/IP Routing"));
                kinds.Add(new WCSComboItem<int>((int)KNXConnectionKind.USB, "USB"));
                // The DoEvents calls throughout Load let the wait form repaint during enumeration
                // and discovery.
                Application.DoEvents();
                cmbKind.Properties.DataSource = kinds;
                cmbKind.Properties.ValueMember = "Value";
                cmbKind.Properties.DisplayMember = "Description";
                // Known driver names select the kind directly. Any other identifier is treated as
                // a comma-separated string whose first token names the kind, such as Tunneling
                // followed by key=value entries. ListParameter is re-split on commas for the
                // loaders. If that token matches no case, EditValue is not set here.
                switch (ConnectionEDIGuid)
                {
                    case "FalconEibnetEdi.EibnetEdi":
                        cmbKind.EditValue = (int)KNXConnectionKind.Tunneling;
                        break;
                    case "FalconEibnetEdi.EibnetRoutingEdi":
                        cmbKind.EditValue = (int)KNXConnectionKind.Routing;
                        break;
                    case "FalconEdi.UsbEdi.1":
                        cmbKind.EditValue = (int)KNXConnectionKind.USB;
                        break;
                    default:
                        ListParameter = ConnectionParameter.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        switch (ListParameter[0].Trim())
                        {
                            case "Tunneling":
                                cmbKind.EditValue = (int)KNXConnectionKind.Tunneling;
                                break;
                            case "Routing":
                                cmbKind.EditValue = (int)KNXConnectionKind.Routing;
                                break;
                            case "USB":
                                cmbKind.EditValue = (int)KNXConnectionKind.USB;
                                break;
                        }
                        break;
                }
                Application.DoEvents();

                try
                {
                    // USB enumeration failures are logged and swallowed so the IP sections can
                    // still load.
                    UsbConnectorParameters[] availableInterfaces = UsbDeviceEnumerator.GetAvailableInterfaces();
                    if (availableInterfaces != null)
                    {
                        foreach (UsbConnectorParameters ConnectorParameter in availableInterfaces)
                        {
                            Application.DoEvents();
                            usbDevice.Add(new UsbDevice(ConnectorParameter));
                            cmbUsbDevice.Properties.Items.Add(ConnectorParameter.Name);
                        }
                    }
                }
                catch (Exception ex1)
                {
                    Globals.BigLogger?.LogException(ex1);
                }

                // Guarantees that index 0 exists for the selection and lookup below.
                if (usbDevice.Count == 0)
                {
                    usbDevice.Add(new UsbDevice());
                    cmbUsbDevice.Properties.Items.Add("USB");
                }
                Application.DoEvents();

                // Fills the routing and IP lists and guarantees at least one entry in each, so the
                // index-0 accesses below are valid.
                DeviceDiscovery();
                Application.DoEvents();

                // Selecting index 0 raises cmbUsbDevice_SelectedIndexChanged, but that handler
                // returns while the flag is set, so the address is copied here by hand.
                cmbUsbDevice.SelectedIndex = 0;
                txtUsbAddress.Text = usbDevice[0].PhysicalAddress;

                // The routing change handler has no flag check and also sets the multicast text
                // when this selection is made. 3671 is the default port for both the routing and
                // tunneling port fields.
                cmbRoutingNetwork.SelectedIndex = 0;
                txtRoutingMulticast.Text = routingNIC[0].IPMulticast;
                txtRoutingPort.Text = "3671";

                // The unguarded IP device handler also runs here and fills name, MAC and address
                // from entry 0.
                cmbIPDevice.SelectedIndex = 0;
                txtIPAddress.Text = ipDevices[0].Address;
                txtIPMAC.Text = ipDevices[0].MAC;
                txtIPName.Text = ipDevices[0].Name;
                txtIPPort.Text = "3671";
                chkIPNAT.Checked = false;
                // Parses the stored parameters into the section for the chosen kind; the other
                // sections keep the defaults set above. Both the identifier and the split list are
                // passed, because each loader reads a different key set depending on the
                // identifier.
                switch ((KNXConnectionKind)Convert.ToInt32((cmbKind.EditValue)))
                {
                    case KNXConnectionKind.Tunneling:
                        LoadTunnelingConfiguration(ConnectionEDIGuid, ListParameter);
                        break;
                    case KNXConnectionKind.Routing:
                        LoadRoutingConfiguration(ConnectionEDIGuid, ListParameter);
                        break;
                    case KNXConnectionKind.USB:
                        LoadUSBConfiguration(ConnectionEDIGuid, ListParameter);
                        break;
                }
                // Applies translated captions and fills the multicast and port fields with
                // defaults if they are still blank.
                ml_UpdateControls();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
            finally
            {
                // Runs in finally so the matching nav group shows even if loading failed;
                // cmbKind_EditValueChanged skipped this while the flag was set.
                this.SetupNavBar();

                MainForm.WCSMainForm.CloseFormWaiting();

                AnotherFunctionIsRun = false;
            }


        }
        /// <summary>
        /// Discovery
        /// </summary>
        private void DeviceDiscovery()
        {
            try
            {
                // Searches for KNXnet/IP devices on wildcard and PVC adapters. The progress
                // callback cancels once all probes have reported or 3000 ms have passed since
                // start, so the wait stays near three seconds. ToList materialises the results
                // because they are scanned several times.
                DiscoveryClient discoveryClient = new DiscoveryClient(AdapterTypes.WildcardAdapters | AdapterTypes.PvcAdapters);
                DateTime start = DateTime.Now;
                var discoveryResult = discoveryClient.Discover(TimeSpan.FromSeconds(3), progress =>
                {
                    if (progress.Current >= progress.Total || (DateTime.Now - start).TotalMilliseconds > 3000)
                        progress.Cancel();
                }).ToList();
                // Each adapter from the enumerator gets one routing entry, labelled in parentheses
                // with the number of routing-capable devices found on it.
                var adapters = new NetworkAdapterEnumerator(AdapterTypes.WildcardAdapters | AdapterTypes.PvcAdapters);
                if (adapters != null && adapters.Count() > 0)
                {
                    foreach (var adapter in adapters)
                    {
                        Application.DoEvents();

                        DiscoveryResult discoveryAdapter;
                        // GetCount returns how many routing devices matched this adapter and hands
                        // back the last match.
                        int nr = GetCount(adapter, discoveryResult, out discoveryAdapter);
                        if (discoveryAdapter != null)
                        {
                            // Example: two routing devices found on an adapter described as LAN
                            // give the label (2)LAN and the multicast address of the second match.
                            routingNIC.Add(new RoutingNIC("(" + nr.ToString() + ")" + adapter.Description, discoveryAdapter.MulticastAddress.ToString()));
                            cmbRoutingNetwork.Properties.Items.Add("(" + nr.ToString() + ")" + adapter.Description);
                        }
                        else
                        {
                            routingNIC.Add(new RoutingNIC("(" + "0" + ")" + adapter.Description, "224.0.23.12"));
                            cmbRoutingNetwork.Properties.Items.Add("(" + "0" + ")" + adapter.Description);
                        }
                    }
                }
                Application.DoEvents();


                if (discoveryResult != null && discoveryResult.Count() > 0)
                {
                    foreach (var result in discoveryResult)
                    {
                        Application.DoEvents();
                        // Only devices advertising the tunneling service family are offered in the
                        // IP device list.
                        if (result.SupportedServiceFamilies.Any(fam => fam.ServiceFamily == ServiceFamilies.Tunneling))
                        {
                            ipDevices.Add(new IPDevice(result.IpAddress.ToString(), result.FriendlyName, result.MacAddress.ToString()));
                            cmbIPDevice.Properties.Items.Add(result.FriendlyName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            // Keeps index 0 valid for Load when no adapter is found or discovery fails.
            if (routingNIC.Count == 0)
            {
                // Uses the same default multicast address as adapters without a routing device;
                // the label carries no adapter description.
                routingNIC.Add(new RoutingNIC("(" + "0" + ") ", "224.0.23.12"));
                cmbRoutingNetwork.Properties.Items.Add("(" + "0" + ") ");
            }
            if (ipDevices.Count == 0)
            {
                // With nothing discovered, the single entry leaves address, name and MAC blank.
                ipDevices.Add(new IPDevice("", "", ""));
                cmbIPDevice.Properties.Items.Add("");
            }
        }
        /// <summary>
        /// Fills the tunneling section. With the tunneling driver name the list holds the keys
        /// written by btnConfirmation_Click; otherwise it reads the comma form's IPAddress, IPPort
        /// and UseNat. Single quotes are stripped from every value.
        /// </summary>
        private void LoadTunnelingConfiguration(string EdiGUID, string[] Parameters)
        {
            string PortNet, NatNet, KNXSecureNet, PhyAdNet;
            bool ckeckedNat;
            int indexCmb;
            try
            {
                string ipAddrNet = "";
                PortNet = "";
                NatNet = "";
                KNXSecureNet = "";
                PhyAdNet = "";
                // Cleared so that a string without IDMediaKeyRing shows no file name.
                lblFileKeyRing.Text = "";
                if (EdiGUID == "FalconEibnetEdi.EibnetEdi")
                {
                    foreach (string parameter in Parameters)
                    {
                        // Each entry is split at '='; an entry without '=' throws here, the
                        // exception is logged below and the remaining entries are not read.
                        string Key = parameter.Split(new char[] { '=' })[0];
                        string Value = parameter.Split(new char[] { '=' })[1].Replace("'", "");
                        switch (Key)
                        {
                            case "Name":
                                break;
                            case "IpAddr":
                                ipAddrNet = Value;
                                break;
                            case "Port":
                                PortNet = Value;
                                break;
                            case "NAT":
                                NatNet = Value;
                                break;
                            case "KNXSecure":
                                KNXSecureNet = Value;
                                break;
                            case "PhyAddr":
                                PhyAdNet = Value;
                                break;
                            case "PassKeyring":
                                // The stored password is decrypted into the field, not into the
                                // text box, which shows only a fixed mask text.
                                _passKeyRing = Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Password, Value, "ENCRYPTION_KEY_PLACEHOLDER");
                                break;
                            case "IDMediaKeyRing":
                                // A non-numeric value leaves the ID at 0. A positive ID is looked
                                // up in the image store, and its name is shown as the chosen
                                // keyring file.
                                int.TryParse(Value, out _idMediaKeyRing);
                                BIGImageDB image = null;
                                if (_idMediaKeyRing > 0 && Globals.BigQuery.GetImageByID(_idMediaKeyRing, out image))
                                {
                                    lblFileKeyRing.Text = image.Name;
                                }
                                break;
                        }
                    }
                }
                else
                {
                    foreach (string parameter in Parameters)
                    {
                        // The kind token has no '=' and carries no value.
                        if (parameter.IndexOf('=') < 0) continue;
                        // Keys and values are trimmed here because comma-separated entries may
                        // carry surrounding spaces.
                        string key = parameter.Trim().Split(new char[] { '=' })[0].Trim();
                        string value = parameter.Split(new char[] { '=' })[1].Trim().Replace("'", "");
                        switch (key)
                        {
                            case "IPAddress":
                                ipAddrNet = value;
                                break;
                            case "IPPort":
                                PortNet = value;
                                break;
                            case "UseNat":
                                NatNet = value;
                                break;
                        }
                    }
                }
                // A missing NAT or KNXSecure value counts as off; any value other than off, in any
                // letter case, counts as on.
                if (NatNet.Length == 0) NatNet = "off";
                if (KNXSecureNet.Length == 0) KNXSecureNet = "off";
                ckeckedNat = NatNet.ToUpper() == "OFF" ? false : true;

                // Matches the stored address against the discovered devices. Example: if discovery
                // found that address at position 2, entry 2 is selected and its MAC and name are
                // shown. Otherwise an entry holding only the address is appended and selected, so
                // the saved address survives an offline device.
                indexCmb = ipDevices.FindIndex(ip => ip.Address == ipAddrNet);
                if (indexCmb > -1)
                {
                    cmbIPDevice.SelectedIndex = indexCmb;
                    txtIPAddress.Text = ipAddrNet;
                    txtIPMAC.Text = ipDevices[indexCmb].MAC;
                    txtIPName.Text = ipDevices[indexCmb].Name;
                    txtIPPort.Text = PortNet;
                }
                else
                {
                    ipDevices.Add(new IPDevice(ipAddrNet, "", ""));
                    cmbIPDevice.Properties.Items.Add(ipAddrNet);
                    // This selection raises cmbIPDevice_SelectedIndexChanged, which shows the
                    // address from the new entry and blanks name and MAC.
                    cmbIPDevice.SelectedIndex = ipDevices.Count - 1;
                    txtIPPort.Text = PortNet;
                }

                chkIPNAT.Checked = ckeckedNat;
                chkSecureEnabled.Checked = KNXSecureNet.ToUpper() == "OFF" ? false : true;
                txtPhysicalAddressInterface.Text = PhyAdNet;

                // The box shows a fixed mask text instead of the real password. Because the flag
                // is set during Load, txtPassKeyring_EditValueChanged ignores this assignment and
                // _passKeyRing keeps the decrypted value. Confirming without editing therefore
                // saves that value again.
                txtPassKeyring.Text = "password";
                // Enables the secure group to match the checkbox, because its CheckedChanged
                // handler returned while the flag was set.
                grpKNXSecure.Enabled = chkSecureEnabled.Checked;

                Application.DoEvents();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        /// <summary>
        /// Fills the routing section. With the routing driver name the list holds NIC, IpAddr,
        /// Port, KNXSecure, PhyAddr, PassKeyring and IDMediaKeyRing. Otherwise the comma form is
        /// read from index 1 on, skipping the kind token at index 0, for MulticastAddress and Port.
        /// </summary>
        private void LoadRoutingConfiguration(string EdiGUID, string[] Parameters)
        {
            string NICRouting, PortRouting, KNXSecureRouting, PhyAdRouting;
            int indexCmb, j;
            try
            {
                NICRouting = "";
                string ipAddrRouting = "";
                PortRouting = "";
                KNXSecureRouting = "";
                PhyAdRouting = "";
                lblFileKeyRingRouting.Text = "";

                if (EdiGUID == "FalconEibnetEdi.EibnetRoutingEdi")
                {
                    for (j = 0; j <= Parameters.GetUpperBound(0); j++)
                    {
                        string Key = Parameters[j].Split(new char[] { '=' })[0];
                        switch (Key)
                        {
                            case "NIC":
                                NICRouting = Parameters[j].Split(new char[] { '=' })[1].Replace("'", "");
                                break;
                            case "IpAddr":
                                ipAddrRouting = Parameters[j].Split(new char[] { '=' })[1].Replace("'", "");
                                break;
                            case "Port":
                                PortRouting = Parameters[j].Split(new char[] { '=' })[1].Replace("'", "");
                                break;
                            case "KNXSecure":
                                KNXSecureRouting = Parameters[j].Split(new char[] { '=' })[1].Replace("'", "");
                                break;
                            case "PhyAddr":
                                PhyAdRouting = Parameters[j].Split(new char[] { '=' })[1].Replace("'", "");
                                break;
                            case "PassKeyring":
                                _passKeyRingRouting = Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Password, Parameters[j].Split(new char[] { '=' })[1].Replace("'", ""), "ENCRYPTION_KEY_PLACEHOLDER");
                                break;
                            case "IDMediaKeyRing":
                                // Writes the same _idMediaKeyRing field that the tunneling section
                                // uses.
                                int.TryParse(Parameters[j].Split(new char[] { '=' })[1].Replace("'", ""), out _idMediaKeyRing);
                                BIGImageDB image = null;
                                if (_idMediaKeyRing > 0 && Globals.BigQuery.GetImageByID(_idMediaKeyRing, out image))
                                {
                                    lblFileKeyRingRouting.Text = image.Name;
                                }
                                break;
                        }
                    }
                }
                else
                {
                    for (int i = 1; i <= Parameters.GetUpperBound(0); i++)
                    {
                        string key = Parameters[i].Split(new char[] { '=' })[0];
                        switch (key)
                        {
                            case "MulticastAddress":
                                ipAddrRouting = Parameters[i].Split(new char[] { '=' })[1].Trim().Replace("'", "");
                                break;
                            case "Port":
                                PortRouting = Parameters[i].Split(new char[] { '=' })[1].Trim().Replace("'", "");
                                break;
                        }
                    }

                }
                // First tries the saved adapter label together with the multicast address, then
                // any entry with that multicast address. Labels embed a device count, so a saved
                // label such as (1)LAN stops matching once the count changes. The second lookup
                // then takes the first entry with the same multicast.
                indexCmb = routingNIC.FindIndex(routing => routing.Name == NICRouting && routing.IPMulticast == ipAddrRouting);
                if (indexCmb < 0) indexCmb = routingNIC.FindIndex(routing => routing.IPMulticast == ipAddrRouting);
                if (indexCmb > -1)
                {
                    cmbRoutingNetwork.SelectedIndex = indexCmb;
                    txtRoutingMulticast.Text = ipAddrRouting;
                    txtRoutingPort.Text = PortRouting;
                }
                else
                {
                    // With no match, an entry with prefix (0) and the saved label is appended and
                    // selected, and the change handler shows its multicast. In this branch the
                    // port field keeps the value set in Load.
                    routingNIC.Add(new RoutingNIC("(" + "0" + ")" + NICRouting, ipAddrRouting));
                    cmbRoutingNetwork.Properties.Items.Add("(" + "0" + ")" + NICRouting);
                    cmbRoutingNetwork.SelectedIndex = routingNIC.Count - 1;
                }

                // Only the text on, in any letter case, enables secure routing; a missing value
                // leaves it off.
                chkRoutingSecure.Checked = KNXSecureRouting.ToUpper() == "ON";

                txtPhysicalAddressInterfaceRouting.Text = PhyAdRouting;

                // Same masking as in the tunneling section: the guarded handler leaves
                // _passKeyRingRouting at its decrypted value.
                txtPassKeyringRouting.Text = "password";
                grpKNXSecureRouting.Enabled = chkRoutingSecure.Checked;

                Application.DoEvents();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        /// <summary>
        /// Selects the stored USB device. The USB driver form uses the Device key and the comma
        /// form the Index key; the first match wins and the default is 0. The value is compared
        /// with each entry's enumeration Index, and if none matches, the selection made in Load
        /// stays.
        /// </summary>
        private void LoadUSBConfiguration(string EdiGUID, string[] Parameters)
        {
            try
            {
                int GetIndexUsb=0;
                if (EdiGUID == "FalconEdi.UsbEdi.1")
                {
                    for (int i = 0; i <= Parameters.GetUpperBound(0); i++)
                    {
                        Application.DoEvents();
                        if (Parameters[i].Split(new char[] { '=' })[0] == "Device")
                        {
                            // A non-numeric value throws in Convert.ToInt32; the exception is
                            // logged and the selection is left unchanged.
                            GetIndexUsb = Convert.ToInt32(Parameters[i].Split(new char[] { '=' })[1].Trim().Replace("'", ""));
                            break;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i <= Parameters.GetUpperBound(0); i++)
                    {
                        Application.DoEvents();
                        if (Parameters[i].Split(new char[] { '=' })[0].Trim() == "Index")
                        {
                            GetIndexUsb = Convert.ToInt32(Parameters[i].Split(new char[] { '=' })[1].Trim().Replace("'", ""));
                            break;
                        }
                    }
                }

                var index = usbDevice.FindIndex(usb => usb.Index == GetIndexUsb);
                if (index > -1)
                {
                    cmbUsbDevice.SelectedIndex = index;
                    txtUsbAddress.Text = usbDevice[index].PhysicalAddress;
                }
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        /// <summary>
        /// Counts the routing-capable discovery results whose adapter equals the given one. The
        /// last match is returned through result, or null when there is none. The routing list is
        /// rebuilt on every call.
        /// </summary>
        private static int GetCount(NetworkAdapterInfo info, List<DiscoveryResult> discoveryResult, out DiscoveryResult result)
        {
            var routingDiscoveryResults = GetRoutingDevices(discoveryResult);
            int count = 0;
            result = null;
            if (routingDiscoveryResults != null && routingDiscoveryResults.Count > 0)
            {
                foreach (var dev in routingDiscoveryResults)
                {
                    if (dev.NetworkAdapterInfo.Equals(info))
                    {
                        count++;
                        result = dev;
                    }
                }
            }
            return count ;
        }
        /// <summary>
        /// Keeps results that advertise the routing service family. Any result already in the list,
        /// by List.Contains and the result type's equality, is skipped.
        /// </summary>
        private static List<DiscoveryResult> GetRoutingDevices(List<DiscoveryResult> discoveryResult)
        {
            List<DiscoveryResult> routingDevices = new List<DiscoveryResult>();
            if (discoveryResult != null && discoveryResult.Count > 0)
                foreach (DiscoveryResult info in from info in discoveryResult
                where info.SupportedServiceFamilies.Any<SupportedServiceFamily>(fam => (fam.ServiceFamily == ServiceFamilies.Routing))
                              select info)
                {
                    if(!routingDevices.Contains(info))
                        routingDevices.Add(info);
                }
            return routingDevices;
        }

        #region void SetupNavBar()
        /// <summary>
        /// Mostra il layout in base alla scelta del dispositivo da configurare
        /// </summary>
        private void SetupNavBar()
        {
            // Shows only the nav group for the chosen kind and expands it: group 1 holds USB,
            // group 2 routing and group 3 tunneling controls. A null EditValue converts to 0 and
            // so shows tunneling. Any other value returns without changing visibility.
            switch ((KNXConnectionKind)Convert.ToInt32(cmbKind.EditValue))
            {
                case KNXConnectionKind.Tunneling:
                    navBarGroup1.Visible = false;
                    navBarGroup2.Visible = false;
                    navBarGroup3.Visible = true;
                    navBarGroup3.Expanded = true;
                    break;
                case KNXConnectionKind.Routing:
                    navBarGroup1.Visible = false;
                    navBarGroup2.Visible = true;
                    navBarGroup3.Visible = false;
                    navBarGroup2.Expanded = true;
                    break;
                case KNXConnectionKind.USB:
                    navBarGroup1.Visible = true;
                    navBarGroup2.Visible = false;
                    navBarGroup3.Visible = false;
                    navBarGroup1.Expanded = true;
                    break;

                default:
                    return;
            }
        }
        #endregion

        /// <summary>
        /// Lets the user pick an ETS keyring file and stores its bytes as an image record with
        /// hash, file name and lower-case extension. It returns the file name for the label. The
        /// record ID becomes _idMediaKeyRing only when SaveChanges returns true; otherwise the
        /// previous ID stays while the new name is still returned.
        /// </summary>
        private string ChooseKeyRingFile()
        {
            string fileName = null;
            try
            {
                // Starts in the Examples folder beside the application's startup folder, one level
                // up.
                OpenKeyRingFileDialog.InitialDirectory = Path.Combine(Application.StartupPath , @"..\Examples");
                OpenKeyRingFileDialog.Multiselect = false;
                OpenKeyRingFileDialog.Filter = "ETS keyring|*.knxkeys";
                OpenKeyRingFileDialog.FileName = string.Empty;

                if (OpenKeyRingFileDialog.ShowDialog() == DialogResult.OK)
                {
                    if (OpenKeyRingFileDialog.FileName.Trim().Length > 0)
                    {
                        using (MemoryStream r = new MemoryStream((File.ReadAllBytes(OpenKeyRingFileDialog.FileName))))
                        {
                            BIGImageDB image = new BIGImageDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.BigQuery.TraceActive);
                            image.SetByteArray(r.ToArray());
                            image.CalculateHashCode();
                            image.Name = Path.GetFileName(OpenKeyRingFileDialog.FileName);
                            image.Format = Path.GetExtension(OpenKeyRingFileDialog.FileName).Replace(".", "").ToLower();
                            if(image.SaveChanges(Globals.CurrentUserLogged.Username))
                            {
                                _idMediaKeyRing = image.ID;
                            }
                            fileName = image.Name;                            
                        }
                    }
                    else
                    {
                        // An OK result with a blank file name clears the keyring choice; a
                        // cancelled dialog returns null and changes nothing.
                        _idMediaKeyRing = 0;
                        fileName = "";
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
            return fileName;
        }
        /// <summary>
        /// Evento del Button Esc
        /// Esc senza salvare i dati e torna a videata precedente della configurazione
        /// </summary>
        private void btnEsc_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the modal form. btnEsc is also the form's CancelButton,
            // so the Esc key has the same effect.
            this.DialogResult = DialogResult.Cancel;
        }
        /// <summary>
        /// metodo di controllo su dispose
        /// </summary>
        public void KNXConfiguration_Disposed(object sender, EventArgs e)
        {
            // Removes the handler added in the constructor; a new delegate over the same method
            // compares equal, so the removal matches.
            MLRuntime.MLRuntime.LanguageChanged -= new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
        }
        /// <summary>
        /// Salvataggio dele informazioni nel DB
        /// </summary>
        private void btnConfirmation_Click(object sender, EventArgs e)
        {
            // Builds the saved string from the controls of the visible kind. A failed check shows
            // the KNX configuration error dialog and returns before anything is written, which
            // leaves the form open.
            string ConnectionParameter = "";
            string ConnectionEDIGUID = "";
            switch ((KNXConnectionKind)Convert.ToInt32(cmbKind.EditValue))
            {
                case KNXConnectionKind.Tunneling:
                    string NatNet = "off";
                    if (chkIPNAT.Checked)
                    {
                        NatNet = "on";
                    }
                    string KnxSecure = "off";
                    if (chkSecureEnabled.Checked)
                    {
                        KnxSecure = "on";
                    }
                    //Controllo se Ip. passkeyretc... non sono vuote
                    if (txtIPAddress.Text.Trim() == "" || txtIPPort.Text.Trim() == "" ||
                        (KnxSecure == "on" && (txtPhysicalAddressInterface.Text.Trim() == "" || txtPassKeyring.Text.Trim() == "" || _idMediaKeyRing <= 0)))
                    {
                        // Tunneling needs an address and a port. With secure mode on, it also
                        // needs an interface physical address, a non-blank password box and a
                        // stored keyring record.
                        using (CheckInOut checkController = new CheckInOut(CheckInOutDefaultFormType.ErrorKNXConfiguration))
                        {
                            checkController.ShowDialog();
                            checkController.Close();
                            checkController.Dispose();
                            return;
                        }
                    }
                    // The field is encrypted, not the text box, so the mask text shown after Load
                    // is never stored.
                    string SecurePassKeyRing = Cryptography.EncryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Password, Conversion.StrToSQL(_passKeyRing), "ENCRYPTION_KEY_PLACEHOLDER");

                    // Uses the key='value'; layout that LoadTunnelingConfiguration parses, for
                    // example Name='...';IpAddr='...';Port='3671';NAT='off';KNXSecure='off';...
                    // Quotes are stripped again on load. The name comes from the selected device
                    // entry and the address from the text box.
                    ConnectionParameter = "Name='" + ipDevices[cmbIPDevice.SelectedIndex].Name + "';" +
                    "IpAddr='" + txtIPAddress.Text + "';" +
                    "Port='" + txtIPPort.Text + "';" +
                    "NAT='" + NatNet + "';" +
                    "KNXSecure='" + KnxSecure + "';" +
                    "PhyAddr='" + txtPhysicalAddressInterface.Text + "';" +
                    "PassKeyring='" + SecurePassKeyRing + "';" +
                    string.Format("IDMediaKeyRing='{0}'", (_idMediaKeyRing));
                    ConnectionEDIGUID = "FalconEibnetEdi.EibnetEdi";
                    break;
                case KNXConnectionKind.Routing:
                    string KNXSecureRouting = "off";
                    if (chkRoutingSecure.Checked)
                    {
                        KNXSecureRouting = "on";
                    }
                    // Routing checks only the port, plus the secure fields and keyring ID when
                    // secure mode is on. The NIC and multicast come from the selected entry, which
                    // always exists.
                    if (txtRoutingPort.Text.Trim() == ""
                        || (KNXSecureRouting == "on" && (txtPhysicalAddressInterfaceRouting.Text.Trim() == "" || txtPassKeyringRouting.Text.Trim() == "" || _idMediaKeyRing <=0)))
                    {
                        using (CheckInOut checkController = new CheckInOut(CheckInOutDefaultFormType.ErrorKNXConfiguration))
                        {
                            checkController.ShowDialog();
                            checkController.Close();
                            checkController.Dispose();
                            return;
                        }
                    }

                    string SecurePassKeyRingRouting = Cryptography.EncryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Password, Conversion.StrToSQL(_passKeyRingRouting), "ENCRYPTION_KEY_PLACEHOLDER");

                    // Saves the selected entry's full label, count prefix included, and that
                    // entry's multicast address rather than the multicast text box.
                    ConnectionParameter = "NIC='" + routingNIC[cmbRoutingNetwork.SelectedIndex].Name + "';" +
                    "IpAddr='" + routingNIC[cmbRoutingNetwork.SelectedIndex].IPMulticast + "';" +
                    "Port='" + txtRoutingPort.Text + "';" +
                    "KNXSecure='" + KNXSecureRouting + "';" +
                    "PhyAddr='" + txtPhysicalAddressInterfaceRouting.Text + "';" +
                    "PassKeyring='" + SecurePassKeyRingRouting + "';" +
                    string.Format("IDMediaKeyRing='{0}'", (_idMediaKeyRing));
                    ConnectionEDIGUID = "FalconEibnetEdi.EibnetRoutingEdi";
                    break;
                case KNXConnectionKind.USB:
                    // USB saves the combo position as Device; LoadUSBConfiguration compares it
                    // with each entry's enumeration index.
                    ConnectionParameter = string.Format("Device={0}", (cmbUsbDevice.SelectedIndex));
                    ConnectionEDIGUID = "FalconEdi.UsbEdi.1";
                    break;
            }
            // Writes both settings for the current gateway: the parameter string, then the driver
            // name that tells Load how to parse it.
            BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "GATEWAYS_SETTINGS", new string[] { "ID_GATEWAY" }, new string[] { Globals.CurrentFalconGatewayID.ToString() }, "NAME", "BusConnectionParameter", "VALUE", ConnectionParameter);
            BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "GATEWAYS_SETTINGS", new string[] { "ID_GATEWAY" }, new string[] { Globals.CurrentFalconGatewayID.ToString() }, "NAME", "BusConnectionEDIGuid", "VALUE", ConnectionEDIGUID);

            // Closes the dialog with OK once both values are written.
            this.DialogResult = DialogResult.OK;
        }
        /// <summary>
        /// Mostra solo il gruppo di navigazione nella quale è stato selezionato dal kind
        /// </summary>
        private void cmbKind_EditValueChanged(object sender, EventArgs e)
        {
            // Skipped during Load, which calls SetupNavBar itself in its finally block.
            if (AnotherFunctionIsRun)
            {
                return;
            }
            SetupNavBar();
        }
        #region cmbIPDevice_SelectedIndexChanged
        /// <summary>
        /// Riempimento campi Ip,Mac e Name di KNXNet/IP in base al dispositivo selezionato
        /// </summary>
        private void cmbIPDevice_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Has no flag check, so it also runs when Load and the loaders change the selection.
            // It copies the selected entry's name, MAC and address.
            txtIPName.Text = ipDevices[cmbIPDevice.SelectedIndex].Name;
            txtIPMAC.Text = ipDevices[cmbIPDevice.SelectedIndex].MAC;
            txtIPAddress.Text = ipDevices[cmbIPDevice.SelectedIndex].Address;
        }
        #endregion
        private void chkSecureEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (AnotherFunctionIsRun)
            {
                return;
            }
            // Secure fields are editable only while the checkbox is ticked.
            grpKNXSecure.Enabled = chkSecureEnabled.Checked;
        }
        private void txtPassKeyring_EditValueChanged(object sender, EventArgs e)
        {
            if(AnotherFunctionIsRun)
            {
                return;
            }
            // Typing replaces the decrypted password with the plain text entered.
            _passKeyRing = txtPassKeyring.Text;
        }
        private void btnFileKeyringChooser_Click(object sender, EventArgs e)
        {
            // A cancelled dialog returns null, which leaves the label empty.
            lblFileKeyRing.Text = ChooseKeyRingFile();
        }
        /// <summary>
        /// Riempie il campo IP multicast in base al NIC selezionato
        /// </summary>
        private void cmbRoutingNetwork_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Shows the multicast address of the selected adapter entry. It has no flag check and
            // also runs during Load.
            txtRoutingMulticast.Text = routingNIC[cmbRoutingNetwork.SelectedIndex].IPMulticast;
        }
        private void chkRoutingSecure_CheckedChanged(object sender, EventArgs e)
        {
            if (AnotherFunctionIsRun)
            {
                return;
            }
            // Routing secure fields are editable only while the checkbox is ticked.
            grpKNXSecureRouting.Enabled = chkRoutingSecure.Checked;
        }
        private void txtPassKeyringRouting_EditValueChanged(object sender, EventArgs e)
        {
            if (AnotherFunctionIsRun)
            {
                return;
            }
            // Typing replaces the decrypted routing password with the plain text entered.
            _passKeyRingRouting = txtPassKeyringRouting.Text;
        }
        private void btnFileKeyringChooserRouting_Click(object sender, EventArgs e)
        {
            // Shares ChooseKeyRingFile, and so the single _idMediaKeyRing, with the tunneling
            // button.
            lblFileKeyRingRouting.Text = ChooseKeyRingFile();
        }
        private void cmbUsbDevice_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (AnotherFunctionIsRun)
            {
                return;
            }
            // Shows the selected interface's preferred physical address, which is empty when it
            // has none.
            txtUsbAddress.Text = usbDevice[cmbUsbDevice.SelectedIndex].PhysicalAddress;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Metodo per la gestione del multilingua
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
            //********************************************		
            // multilanguage code

            this.Text = ml.ml_string(528, "Connessione al BUS KNX");
            // Each caption comes from the translation table by number, with the given text as
            // fallback. This runs from Load and on each language change.
            btnConfirmation.Text = ml.ml_string(62, "Conferma");
            btnEsc.Text = ml.ml_string(37, "Esci");
            btnFileKeyringChooser.Text = ml.ml_string(138, "...");
            btnFileKeyringChooserRouting.Text = ml.ml_string(138, "...");
            chkIPNAT.Properties.Caption = ml.ml_string(1478, "NAT");
            chkIPNAT.Text = ml.ml_string(1478, "NAT");
            chkRoutingSecure.Properties.Caption = ml.ml_string(10443, "Abilitazione KNX Secure");
            chkRoutingSecure.Text = ml.ml_string(10443, "Abilitazione KNX Secure");
            chkSecureEnabled.Properties.Caption = ml.ml_string(10443, "Abilitazione KNX Secure");
            chkSecureEnabled.Text = ml.ml_string(10443, "Abilitazione KNX Secure");
            // Relies on the lookup column that InitializeComponent creates at index 0.
            cmbKind.Properties.Columns[0].Caption = ml.ml_string(1319, "Description");
            cmbKind.Properties.NullText = ml.ml_string(10248, "[EditValue is null]");
            labelControl1.Text = ml.ml_string(875, "Dispositivo");
            labelControl10.Text = ml.ml_string(10446, "Indirizzo fisico interfaccia");
            labelControl11.Text = ml.ml_string(10445, "Password keyring");
            labelControl12.Text = ml.ml_string(10444, "Keyring");
            labelControl13.Text = ml.ml_string(10444, "Keyring");
            labelControl14.Text = ml.ml_string(10445, "Password keyring");
            labelControl15.Text = ml.ml_string(10446, "Indirizzo fisico interfaccia");
            labelControl2.Text = ml.ml_string(1472, "Indirizzo fisico");
            labelControl3.Text = ml.ml_string(1476, "Scheda di rete");
            labelControl4.Text = ml.ml_string(1475, "IP multicast");
            labelControl5.Text = ml.ml_string(422, "Porta");
            labelControl6.Text = ml.ml_string(1479, "Indirizzo IP");
            labelControl7.Text = ml.ml_string(875, "Dispositivo");
            labelControl8.Text = ml.ml_string(56, "Nome");
            labelControl9.Text = ml.ml_string(1477, "Indirizzo MAC");
            lblSMTPPort.Text = ml.ml_string(422, "Porta");
            navBarControl1.Text = ml.ml_string(103, "navBarControl1");
            navBarGroup1.Caption = ml.ml_string(1480, "Parametri USB");
            navBarGroup2.Caption = ml.ml_string(1481, "Parametri IP Routing");
            navBarGroup3.Caption = ml.ml_string(1482, "Parametri IP");
            nvgGeneral.Caption = ml.ml_string(1471, "Tipo di connessione");
            // Defaults go only into empty fields, so a language change keeps values that Load or
            // the user set.
            if (txtRoutingMulticast.Text.Trim().Length == 0)
                txtRoutingMulticast.Text = ml.ml_string(1474, "224.0.23.12");
            if (txtRoutingPort.Text.Trim().Length == 0)
                txtRoutingPort.Text = ml.ml_string(1473, "3671");
            // end multilanguage code

        }
        #endregion
    }
}
