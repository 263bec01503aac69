using System;
using System.Collections.Generic;
using System.Linq;
using BIG.Database.Classes.Web;

namespace BIG.Database.DataManager
{
    /// <summary>
    /// Process-wide cache of the supervision addresses (BIGCustomInterfaceAddress), keyed by
    /// instance GUID and address. Each address keeps the list of device/room/property entries it
    /// was loaded for (DeviceRoomProperty), so that it can be found again by property.
    /// </summary>
    public sealed class AddressManager
    {
        private static readonly AddressManager instance = new AddressManager();
        private readonly Dictionary<string, BIGCustomInterfaceAddress> addresses = new Dictionary<string, BIGCustomInterfaceAddress>();
        private readonly object sync = new object();

        private AddressManager()
        { }

        public static AddressManager Instance { get { return instance; } }

        private static string Key(string InstanceGUID, string Address)
        {
            return (InstanceGUID ?? "").ToUpperInvariant() + "_" + (Address ?? "");
        }

        public bool AddressExists(string InstanceGUID, string Address)
        {
            lock (sync) return addresses.ContainsKey(Key(InstanceGUID, Address));
        }

        /// <summary>
        /// Adds the address; an address already cached is replaced.
        /// </summary>
        public void AddAddress(string InstanceGUID, string Address, BIGCustomInterfaceAddress CustomInterfaceAddress)
        {
            lock (sync) addresses[Key(InstanceGUID, Address)] = CustomInterfaceAddress;
        }

        /// <summary>
        /// Takes over the last value of the given address into the cached one (or caches it).
        /// </summary>
        public void UpdateAddress(string InstanceGUID, string Address, BIGCustomInterfaceAddress CustomInterfaceAddress)
        {
            lock (sync)
            {
                BIGCustomInterfaceAddress cached;
                if (addresses.TryGetValue(Key(InstanceGUID, Address), out cached) && cached != null && !ReferenceEquals(cached, CustomInterfaceAddress))
                {
                    cached.LastValue = CustomInterfaceAddress.LastValue;
                    cached.LastTechValue = CustomInterfaceAddress.LastTechValue;
                    cached.LastValueTimestamp = CustomInterfaceAddress.LastValueTimestamp;
                }
                else
                    addresses[Key(InstanceGUID, Address)] = CustomInterfaceAddress;
            }
        }

        public BIGCustomInterfaceAddress GetAddress(string InstanceGUID, string Address)
        {
            BIGCustomInterfaceAddress address;
            lock (sync) return addresses.TryGetValue(Key(InstanceGUID, Address), out address) ? address : null;
        }

        public void ClearAddresses()
        {
            lock (sync) addresses.Clear();
        }

        public void AddDeviceRoomProperty(string InstanceGUID, string Address, UserAddressDeviceRoomProperty DeviceRoomProperty)
        {
            BIGCustomInterfaceAddress address = GetAddress(InstanceGUID, Address);
            if (address == null) return;
            lock (sync)
            {
                if (!address.DeviceRoomProperty.Any(p => p.idDevice == DeviceRoomProperty.idDevice && p.idRoom == DeviceRoomProperty.idRoom && p.property == DeviceRoomProperty.property))
                    address.DeviceRoomProperty.Add(DeviceRoomProperty);
            }
        }

        public void UpdateMelvetoPropertyIfEmpty(string InstanceGUID, string Address, string MelvetoProperty)
        {
            BIGCustomInterfaceAddress address = GetAddress(InstanceGUID, Address);
            if (address != null && string.IsNullOrEmpty(address.MelvetoProperty))
                address.MelvetoProperty = MelvetoProperty;
        }

        /// <summary>
        /// Cached addresses that carry the property for the device and room (an ID of 0 or less
        /// matches any).
        /// </summary>
        public List<BIGCustomInterfaceAddress> GetAddressesByProperty(string Property, int IDDevice, int IDEnvironment)
        {
            lock (sync)
            {
                return addresses.Values.Where(a => a != null &&
                    (a.MelvetoProperty == Property && (IDDevice <= 0 || a.IDDeviceKind == IDDevice) && (IDEnvironment <= 0 || a.NRoom == IDEnvironment.ToString()) ||
                     a.DeviceRoomProperty.Any(p => p.property == Property && (IDDevice <= 0 || p.idDevice == IDDevice) && (IDEnvironment <= 0 || p.idRoom == IDEnvironment))))
                    .ToList();
            }
        }

        /// <summary>
        /// Switches every cached address to the language (their state and method texts are
        /// reloaded in it).
        /// </summary>
        public void ChangeUserLanguage(string NewLanguage)
        {
            List<BIGCustomInterfaceAddress> all;
            lock (sync) all = addresses.Values.Where(a => a != null).ToList();
            foreach (BIGCustomInterfaceAddress address in all)
                address.UserLanguage = NewLanguage;
        }
    }
}
