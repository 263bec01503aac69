// Stand-in for the KNX Falcon SDK: network adapters and KNXnet/IP device discovery. The
// stand-in's bus lives in memory and answers no search on the network, so a discovery walks the
// machine's adapters and finds no KNXnet/IP device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Knx.Bus.Common.Knxnet;

namespace Knx.Bus.Common.Knxnet
{
    public enum ServiceFamilies
    {
        Core = 2,
        DeviceManagement = 3,
        Tunneling = 4,
        Routing = 5
    }

    public class SupportedServiceFamily
    {
        public SupportedServiceFamily(ServiceFamilies serviceFamily, int version)
        {
            ServiceFamily = serviceFamily;
            Version = version;
        }

        public ServiceFamilies ServiceFamily { get; private set; }

        internal int Version { get; private set; }
    }
}

namespace Knx.Bus.Common.KnxIp
{
    /// <summary>
    /// Holder of the discovery result type, so it can be named KnxIp.DiscoveryResult.
    /// </summary>
    public static class KnxIp
    {
        /// <summary>A KNXnet/IP device that answered a search, and the adapter it answered on.</summary>
        public class DiscoveryResult
        {
            public NetworkAdapterInfo NetworkAdapterInfo { get; internal set; }
            public IPAddress IpAddress { get; internal set; }
            public IPAddress MulticastAddress { get; internal set; }
            public PhysicalAddress MacAddress { get; internal set; }
            public string FriendlyName { get; internal set; }
            public SupportedServiceFamily[] SupportedServiceFamilies { get; internal set; }
        }
    }

    /// <summary>The discovery result, by its short name.</summary>
    public class DiscoveryResult : KnxIp.DiscoveryResult
    {
    }

    [Flags]
    public enum AdapterTypes
    {
        WildcardAdapters = 1,
        PvcAdapters = 2
    }

    /// <summary>An IPv4 network adapter of this machine that is up and can send multicast.</summary>
    public class NetworkAdapterInfo : IEquatable<NetworkAdapterInfo>
    {
        internal NetworkAdapterInfo(NetworkInterface networkInterface)
        {
            Id = networkInterface.Id;
            Description = networkInterface.Description;
        }

        internal string Id { get; private set; }

        public string Description { get; private set; }

        public bool Equals(NetworkAdapterInfo other) { return other != null && other.Id == Id; }
        public override bool Equals(object obj) { return Equals(obj as NetworkAdapterInfo); }
        public override int GetHashCode() { return Id.GetHashCode(); }
    }

    public class NetworkAdapterEnumerator : IEnumerable<NetworkAdapterInfo>
    {
        private readonly List<NetworkAdapterInfo> adapters;

        public NetworkAdapterEnumerator(AdapterTypes adapterTypes)
        {
            adapters = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up
                         && n.NetworkInterfaceType != NetworkInterfaceType.Loopback
                         && n.SupportsMulticast
                         && n.GetIPProperties().UnicastAddresses.Any(a => a.Address.AddressFamily == AddressFamily.InterNetwork))
                .Select(n => new NetworkAdapterInfo(n))
                .ToList();
        }

        public IEnumerator<NetworkAdapterInfo> GetEnumerator() { return adapters.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>Progress of a discovery: adapters searched so far out of all; Cancel stops it.</summary>
    public class DiscoveryProgress
    {
        internal DiscoveryProgress(int current, int total)
        {
            Current = current;
            Total = total;
        }

        public int Current { get; private set; }
        public int Total { get; private set; }
        internal bool Cancelled { get; private set; }

        public void Cancel()
        {
            Cancelled = true;
        }
    }

    public class DiscoveryClient
    {
        private readonly AdapterTypes adapterTypes;

        public DiscoveryClient(AdapterTypes adapterTypes)
        {
            this.adapterTypes = adapterTypes;
        }

        /// <summary>
        /// Searches each adapter in turn, reporting progress after each one, until all are done,
        /// the timeout passes or the progress callback cancels. No device on the in-memory bus
        /// answers on the network, so nothing is found.
        /// </summary>
        public IEnumerable<DiscoveryResult> Discover(TimeSpan timeout, Action<DiscoveryProgress> progress)
        {
            List<DiscoveryResult> results = new List<DiscoveryResult>();
            List<NetworkAdapterInfo> adapters = new NetworkAdapterEnumerator(adapterTypes).ToList();
            DateTime end = DateTime.Now + timeout;
            for (int i = 0; i < adapters.Count && DateTime.Now < end; i++)
            {
                if (progress != null)
                {
                    DiscoveryProgress p = new DiscoveryProgress(i + 1, adapters.Count);
                    progress(p);
                    if (p.Cancelled)
                        break;
                }
            }
            return results;
        }
    }
}
