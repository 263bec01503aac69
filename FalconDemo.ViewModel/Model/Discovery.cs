// FalconDemo.Model.Discovery, written from ConnectionManagerViewModel: searches the network for
// KNXnet/IP interfaces and turns the answers into tunneling and routing connections. The demo's
// model is not among the shipped parts.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Knx.Bus.Common;
using Knx.Bus.Common.Configuration;
using Knx.Bus.Common.KnxIp;
using Knx.Bus.Common.Knxnet;

namespace FalconDemo.Model
{
    public static class Discovery
    {
        /// <summary>Standard KNXnet/IP port.</summary>
        private const ushort KnxIpPort = 3671;

        public static KnxIp.DiscoveryResult[] Discover()
        {
            DiscoveryClient client = new DiscoveryClient(AdapterTypes.WildcardAdapters | AdapterTypes.PvcAdapters);
            return client.Discover(TimeSpan.FromSeconds(3), null).ToArray<KnxIp.DiscoveryResult>();
        }

        public static ObservableCollection<DemoParameter> GetTunnelingParameters(KnxIp.DiscoveryResult[] discoveryResult)
        {
            ObservableCollection<DemoParameter> result = new ObservableCollection<DemoParameter>();
            foreach (KnxIp.DiscoveryResult device in Offering(discoveryResult, ServiceFamilies.Tunneling))
            {
                KnxIpTunnelingConnectorParameters parameters = new KnxIpTunnelingConnectorParameters(device.IpAddress.ToString(), KnxIpPort, false) { Name = device.FriendlyName };
                result.Add(new DemoParameter(parameters, device.FriendlyName) { MacAddress = device.MacAddress == null ? "" : device.MacAddress.ToString() });
            }
            return result;
        }

        public static ObservableCollection<DemoParameter> GetRoutingParameters(KnxIp.DiscoveryResult[] discoveryResult)
        {
            ObservableCollection<DemoParameter> result = new ObservableCollection<DemoParameter>();
            foreach (KnxIp.DiscoveryResult device in Offering(discoveryResult, ServiceFamilies.Routing))
            {
                KnxIpRoutingConnectorParameters parameters = new KnxIpRoutingConnectorParameters(device.MulticastAddress.ToString(), new IndividualAddress("0.0.1")) { Name = device.FriendlyName };
                result.Add(new DemoParameter(parameters, device.FriendlyName) { MacAddress = device.MacAddress == null ? "" : device.MacAddress.ToString() });
            }
            return result;
        }

        private static KnxIp.DiscoveryResult[] Offering(KnxIp.DiscoveryResult[] discoveryResult, ServiceFamilies family)
        {
            if (discoveryResult == null)
                return new KnxIp.DiscoveryResult[0];
            return discoveryResult.Where(d => d.SupportedServiceFamilies != null && d.SupportedServiceFamilies.Any(f => f.ServiceFamily == family)).ToArray();
        }
    }
}
