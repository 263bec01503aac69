// Stand-in for the KNX Falcon SDK: the Bus connection object and the KNX bus behind it. The bus
// is one in-memory medium shared by every Bus object of the process: a group value written
// through one connection is held by the medium and raised as a GroupValueReceived telegram on
// every other connected Bus, and a read is answered from the held value. A test can play a
// device on the bus by opening a second Bus (for instance routing with its own individual
// address) and writing through it; no extra member is needed for that.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Knx.Bus.Common;
using Knx.Bus.Common.Configuration;
using Knx.Bus.Common.GroupValues;

namespace Knx.Falcon.Sdk
{
    public class Bus : IDisposable
    {
        private readonly ConnectorParameters connectorParameters;
        private BusConnectionStatus state = BusConnectionStatus.Closed;
        private bool disposed;

        /// <summary>Raised for each group telegram (write or read response) seen on the bus.</summary>
        public event Action<GroupValueEventArgs> GroupValueReceived;

        /// <summary>Raised when the connection state changes.</summary>
        public event Action<BusConnectionStatus> StateChanged;

        public Bus(ConnectorParameters connectorParameters)
        {
            if (connectorParameters == null)
                throw new ArgumentNullException(nameof(connectorParameters));
            this.connectorParameters = connectorParameters;
            Network = new Network(this);
        }

        public BusConnectionStatus State
        {
            get { return state; }
        }

        public bool IsConnected
        {
            get { return state == BusConnectionStatus.Connected; }
        }

        /// <summary>Network-management services (ping of individual addresses).</summary>
        public Network Network { get; private set; }

        /// <summary>Individual address this connection sends with, set on Connect.</summary>
        internal IndividualAddress LocalIndividualAddress { get; private set; }

        /// <summary>
        /// Opens the connection. KNXnet/IP tunneling, secure tunneling and routing reach the
        /// in-memory bus; a secure tunnel needs its security data loaded first; USB fails because
        /// no USB interface is found.
        /// </summary>
        public void Connect()
        {
            if (disposed)
                throw new ObjectDisposedException(GetType().Name);
            if (IsConnected)
                return;

            IndividualAddress local;
            if (connectorParameters is KnxIpSecureTunnelingConnectorParameters)
            {
                KnxIpSecureTunnelingConnectorParameters secure = (KnxIpSecureTunnelingConnectorParameters)connectorParameters;
                if (!secure.SecurityDataLoaded)
                    throw new InvalidOperationException("KNX Secure tunneling needs the keyring security data");
                local = secure.IndividualAddress ?? InMemoryKnxBus.NextTunnelAddress();
            }
            else if (connectorParameters is KnxIpTunnelingConnectorParameters)
            {
                KnxIpTunnelingConnectorParameters tunneling = (KnxIpTunnelingConnectorParameters)connectorParameters;
                if (string.IsNullOrWhiteSpace(tunneling.HostAddress))
                    throw new InvalidOperationException("No KNXnet/IP host address given");
                local = InMemoryKnxBus.NextTunnelAddress();
            }
            else if (connectorParameters is KnxIpRoutingConnectorParameters)
            {
                KnxIpRoutingConnectorParameters routing = (KnxIpRoutingConnectorParameters)connectorParameters;
                if (string.IsNullOrWhiteSpace(routing.MulticastAddress))
                    throw new InvalidOperationException("No KNXnet/IP routing multicast address given");
                local = routing.IndividualAddress;
            }
            else
            {
                throw new InvalidOperationException("No KNX USB interface found");
            }

            LocalIndividualAddress = local;
            state = BusConnectionStatus.Connected;
            InMemoryKnxBus.Attach(this);
            RaiseStateChanged(BusConnectionStatus.Connected);
        }

        public void Disconnect()
        {
            if (!IsConnected)
                return;
            InMemoryKnxBus.Detach(this);
            state = BusConnectionStatus.Closed;
            RaiseStateChanged(BusConnectionStatus.Closed);
        }

        public void Dispose()
        {
            if (disposed)
                return;
            Disconnect();
            disposed = true;
        }

        /// <summary>Sends a group write telegram.</summary>
        public void WriteValue(GroupAddress address, GroupValue value, Priority priority)
        {
            CheckConnected();
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            InMemoryKnxBus.Write(this, address, value, priority);
        }

        /// <summary>
        /// Sends a group read telegram and waits up to timeout milliseconds for the response. The
        /// bus answers with the value it holds for the address, and the response telegram is also
        /// raised on every connected Bus, this one included. With no value held, nobody answers
        /// and null comes back after the timeout.
        /// </summary>
        public GroupValue ReadValue(GroupAddress address, Priority priority, int timeout)
        {
            CheckConnected();
            GroupValue response = InMemoryKnxBus.Read(this, address, priority);
            if (response == null && timeout > 0)
                Thread.Sleep(timeout);
            return response;
        }

        /// <summary>Opens a device by its individual address for property access.</summary>
        public Device OpenDevice(IndividualAddress address, ConnectionModes connectionMode)
        {
            CheckConnected();
            return new Device(this, address, connectionMode);
        }

        internal void CheckConnected()
        {
            if (!IsConnected)
                throw new InvalidOperationException("The bus connection is not open");
        }

        internal void RaiseGroupValueReceived(GroupValueEventArgs telegram)
        {
            InMemoryKnxBus.Dispatch(() =>
            {
                Action<GroupValueEventArgs> handler = GroupValueReceived;
                if (handler != null && IsConnected)
                    handler(telegram);
            });
        }

        private void RaiseStateChanged(BusConnectionStatus newState)
        {
            InMemoryKnxBus.Dispatch(() =>
            {
                Action<BusConnectionStatus> handler = StateChanged;
                if (handler != null)
                    handler(newState);
            });
        }
    }

    /// <summary>Network-management services of a bus connection.</summary>
    public class Network
    {
        private readonly Bus bus;

        internal Network(Bus bus)
        {
            this.bus = bus;
        }

        /// <summary>True when a device with this individual address is on the bus.</summary>
        public bool PingIndividualAddress(IndividualAddress address)
        {
            bus.CheckConnected();
            return InMemoryKnxBus.IsPresent(address);
        }
    }

    /// <summary>
    /// A device on the bus opened for property access. Devices of the in-memory bus are the
    /// connections attached to it; their interface-object properties are held by the bus.
    /// </summary>
    public class Device
    {
        private readonly Bus bus;
        private readonly IndividualAddress address;
        private readonly ConnectionModes connectionMode;

        internal Device(Bus bus, IndividualAddress address, ConnectionModes connectionMode)
        {
            this.bus = bus;
            this.address = address;
            this.connectionMode = connectionMode;
        }

        /// <summary>
        /// Reads the device descriptor (mask version). Devices of the in-memory bus carry no
        /// descriptor, so no answer comes and this throws, as a device that does not respond.
        /// </summary>
        public ushort ReadMaskVersion()
        {
            CheckPresent();
            throw new TimeoutException("Device " + address + " did not answer the device descriptor read");
        }

        /// <summary>Reads count elements of a property from startIndex (1-based).</summary>
        public byte[] ReadProperty(byte objectIndex, byte propertyId, PropertyDataType type, int startIndex, int count)
        {
            CheckPresent();
            return InMemoryKnxBus.ReadProperty(address, objectIndex, propertyId, PropertyDataTypeSize.ElementSize(type), startIndex, count);
        }

        /// <summary>
        /// Writes count elements of a property from startIndex (1-based); with count 0 the data
        /// holds as many elements as fit.
        /// </summary>
        public void WriteProperty(byte objectIndex, byte propertyId, PropertyDataType type, int startIndex, int count, byte[] data)
        {
            CheckPresent();
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            InMemoryKnxBus.WriteProperty(address, objectIndex, propertyId, PropertyDataTypeSize.ElementSize(type), startIndex, count, data);
        }

        private void CheckPresent()
        {
            bus.CheckConnected();
            if (!InMemoryKnxBus.IsPresent(address))
                throw new TimeoutException("Device " + address + " did not answer");
        }
    }

    /// <summary>
    /// Finds the KNX USB interfaces attached to this machine. The stand-in has no USB transport,
    /// so none is found.
    /// </summary>
    public static class UsbDeviceEnumerator
    {
        public static UsbConnectorParameters[] GetAvailableInterfaces()
        {
            return new UsbConnectorParameters[0];
        }
    }

    /// <summary>
    /// The KNX bus of this process: group values and device properties held in memory, the
    /// connections attached to it, and one thread that raises their events in order.
    /// </summary>
    internal static class InMemoryKnxBus
    {
        private static readonly object sync = new object();
        private static readonly List<Bus> attached = new List<Bus>();
        private static readonly Dictionary<GroupAddress, GroupValue> values = new Dictionary<GroupAddress, GroupValue>();
        private static readonly Dictionary<GroupAddress, IndividualAddress> lastWriter = new Dictionary<GroupAddress, IndividualAddress>();
        private static readonly Dictionary<string, byte[]> properties = new Dictionary<string, byte[]>();
        private static readonly BlockingCollection<Action> events = new BlockingCollection<Action>();
        private static int nextTunnel;

        static InMemoryKnxBus()
        {
            Thread dispatcher = new Thread(() =>
            {
                foreach (Action raise in events.GetConsumingEnumerable())
                {
                    try
                    {
                        raise();
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine("KNX bus event handler failed: " + e);
                    }
                }
            });
            dispatcher.IsBackground = true;
            dispatcher.Name = "KNX bus events";
            dispatcher.Start();
        }

        internal static void Dispatch(Action raise)
        {
            events.Add(raise);
        }

        /// <summary>Tunnel addresses 15.15.240 to 15.15.254 in turn, skipping ones in use.</summary>
        internal static IndividualAddress NextTunnelAddress()
        {
            lock (sync)
            {
                for (int i = 0; i < 15; i++)
                {
                    IndividualAddress candidate = new IndividualAddress((ushort)(0xFFF0 + (nextTunnel++ % 15)));
                    if (!attached.Any(b => b.LocalIndividualAddress == candidate))
                        return candidate;
                }
            }
            throw new InvalidOperationException("No free tunneling connection");
        }

        internal static void Attach(Bus bus)
        {
            lock (sync)
                attached.Add(bus);
        }

        internal static void Detach(Bus bus)
        {
            lock (sync)
                attached.Remove(bus);
        }

        internal static bool IsPresent(IndividualAddress address)
        {
            lock (sync)
                return attached.Any(b => b.LocalIndividualAddress == address);
        }

        internal static void Write(Bus sender, GroupAddress address, GroupValue value, Priority priority)
        {
            List<Bus> receivers;
            lock (sync)
            {
                values[address] = value;
                lastWriter[address] = sender.LocalIndividualAddress;
                receivers = attached.Where(b => b != sender).ToList();
            }
            GroupValueEventArgs telegram = new GroupValueEventArgs(address, sender.LocalIndividualAddress, value, priority, true, false, false);
            foreach (Bus receiver in receivers)
                receiver.RaiseGroupValueReceived(telegram);
        }

        internal static GroupValue Read(Bus sender, GroupAddress address, Priority priority)
        {
            GroupValue value;
            IndividualAddress responder;
            List<Bus> receivers;
            lock (sync)
            {
                if (!values.TryGetValue(address, out value))
                    return null;
                responder = lastWriter[address];
                receivers = attached.ToList();
            }
            GroupValueEventArgs telegram = new GroupValueEventArgs(address, responder, value, priority, false, true, false);
            foreach (Bus receiver in receivers)
                receiver.RaiseGroupValueReceived(telegram);
            return value;
        }

        private static string PropertyKey(IndividualAddress device, byte objectIndex, byte propertyId)
        {
            return device + "/" + objectIndex + "/" + propertyId;
        }

        internal static byte[] ReadProperty(IndividualAddress device, byte objectIndex, byte propertyId, int elementSize, int startIndex, int count)
        {
            lock (sync)
            {
                byte[] stored;
                if (!properties.TryGetValue(PropertyKey(device, objectIndex, propertyId), out stored) || startIndex < 1)
                    return new byte[0];
                int offset = (startIndex - 1) * elementSize;
                int length = Math.Min(count * elementSize, Math.Max(0, stored.Length - offset));
                byte[] result = new byte[length];
                Array.Copy(stored, offset, result, 0, length);
                return result;
            }
        }

        internal static void WriteProperty(IndividualAddress device, byte objectIndex, byte propertyId, int elementSize, int startIndex, int count, byte[] data)
        {
            if (startIndex < 1)
                throw new ArgumentOutOfRangeException(nameof(startIndex), "Property elements start at index 1");
            int elements = count > 0 ? count : data.Length / elementSize;
            int length = Math.Min(elements * elementSize, data.Length);
            lock (sync)
            {
                string key = PropertyKey(device, objectIndex, propertyId);
                byte[] stored;
                properties.TryGetValue(key, out stored);
                int offset = (startIndex - 1) * elementSize;
                byte[] updated = new byte[Math.Max(stored == null ? 0 : stored.Length, offset + length)];
                if (stored != null)
                    Array.Copy(stored, updated, stored.Length);
                Array.Copy(data, 0, updated, offset, length);
                properties[key] = updated;
            }
        }
    }
}
