// Stand-in for the KNX Falcon SDK: the parameters of a bus connection (KNXnet/IP tunneling,
// KNX Secure tunneling, KNXnet/IP routing, USB). On this stand-in every KNXnet/IP connection
// reaches the one in-memory bus of the process; USB reaches nothing, as no USB interface is found.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Xml;

namespace Knx.Bus.Common.Configuration
{
    public enum ConnectorTypes
    {
        Usb,
        Knxip,
        KnxipTunnel
    }

    /// <summary>
    /// Base of all connection parameters. ToString gives the connection text that the KNX gateway
    /// reads back ("Tunneling,IPAddress=…,IPPort=…,UseNat=…", "Routing,MulticastAddress=…,Port=…,KnxAddr=…",
    /// "USB,Index=…" with ",KnxAddr=…" when a preferred address is set).
    /// </summary>
    public abstract class ConnectorParameters
    {
        public string Name { get; set; }

        public abstract ConnectorTypes Type { get; }
    }

    public class KnxIpTunnelingConnectorParameters : ConnectorParameters
    {
        public KnxIpTunnelingConnectorParameters(string hostAddress, ushort ipPort, bool useNat)
        {
            HostAddress = hostAddress;
            IpPort = ipPort;
            UseNat = useNat;
        }

        public string HostAddress { get; set; }

        public ushort IpPort { get; set; }

        public bool UseNat { get; set; }

        /// <summary>
        /// The host address as an IP address, resolved through DNS when it is a host name.
        /// </summary>
        public IPAddress IpAddress
        {
            get
            {
                IPAddress address;
                if (IPAddress.TryParse(HostAddress, out address))
                    return address;
                return Dns.GetHostAddresses(HostAddress).First(a => a.AddressFamily == AddressFamily.InterNetwork);
            }
        }

        public override ConnectorTypes Type
        {
            get { return ConnectorTypes.KnxipTunnel; }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Tunneling,IPAddress={0},IPPort={1},UseNat={2}", HostAddress, IpPort, UseNat);
        }
    }

    /// <summary>
    /// KNX Secure tunneling: the tunnel's individual address and the keyring file with its
    /// password.
    /// </summary>
    public class KnxIpSecureTunnelingConnectorParameters : KnxIpTunnelingConnectorParameters
    {
        public KnxIpSecureTunnelingConnectorParameters(string hostAddress, ushort ipPort, bool useNat)
            : base(hostAddress, ipPort, useNat)
        {
        }

        /// <summary>Individual address of the secure tunnel to open.</summary>
        public IndividualAddress? IndividualAddress { get; set; }

        internal bool SecurityDataLoaded { get; private set; }

        /// <summary>
        /// Loads the keyring file (an XML document). A missing file or one that is not XML throws.
        /// </summary>
        public void LoadSecurityData(string keyringFile, SecureString password)
        {
            if (password == null)
                throw new ArgumentNullException(nameof(password));
            if (!File.Exists(keyringFile))
                throw new FileNotFoundException("Keyring file not found", keyringFile);
            XmlDocument keyring = new XmlDocument();
            keyring.Load(keyringFile);
            SecurityDataLoaded = true;
        }
    }

    public class KnxIpRoutingConnectorParameters : ConnectorParameters
    {
        public KnxIpRoutingConnectorParameters(string multicastAddress, IndividualAddress individualAddress)
        {
            MulticastAddress = multicastAddress;
            IndividualAddress = individualAddress;
            IpPort = 3671;
        }

        public string MulticastAddress { get; set; }

        public ushort IpPort { get; set; }

        /// <summary>Individual address this router connection sends with.</summary>
        internal IndividualAddress IndividualAddress { get; set; }

        public override ConnectorTypes Type
        {
            get { return ConnectorTypes.Knxip; }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Routing,MulticastAddress={0},Port={1},KnxAddr={2}", MulticastAddress, IpPort, IndividualAddress);
        }
    }

    /// <summary>Identity of a KNX USB interface.</summary>
    public class KnxUsbDeviceInfo
    {
    }

    public class UsbConnectorParameters : ConnectorParameters
    {
        public UsbConnectorParameters()
        {
        }

        public UsbConnectorParameters(KnxUsbDeviceInfo deviceInfo)
        {
            DeviceInfo = deviceInfo;
        }

        internal KnxUsbDeviceInfo DeviceInfo { get; private set; }

        /// <summary>Parameters of the USB interface at this position among the available ones.</summary>
        public static UsbConnectorParameters FromIndex(int index)
        {
            UsbConnectorParameters[] available = Knx.Falcon.Sdk.UsbDeviceEnumerator.GetAvailableInterfaces();
            if (index < 0 || index >= available.Length)
                throw new ArgumentOutOfRangeException(nameof(index), "No KNX USB interface with index " + index.ToString(CultureInfo.InvariantCulture));
            return available[index];
        }

        /// <summary>The address the interface opens with; a new one starts at 15.15.255.</summary>
        public IndividualAddress? PreferredAddressToOpen { get; set; } = new IndividualAddress("15.15.255");

        public int DeviceIndex { get; set; }

        public string DevicePath { get; set; }

        public override ConnectorTypes Type
        {
            get { return ConnectorTypes.Usb; }
        }

        public override string ToString()
        {
            if (PreferredAddressToOpen.HasValue)
                return string.Format(CultureInfo.InvariantCulture, "USB,Index={0},KnxAddr={1}", DeviceIndex, PreferredAddressToOpen.Value);
            return string.Format(CultureInfo.InvariantCulture, "USB,Index={0}", DeviceIndex);
        }
    }
}
