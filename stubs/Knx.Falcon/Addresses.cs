// Stand-in for the KNX Falcon SDK: KNX individual and group addresses, telegram priority,
// bus connection states and the device-access enums the callers name.
using System;
using System.Globalization;

namespace Knx.Bus.Common
{
    /// <summary>
    /// Individual (physical) address area.line.device: area and line 0-15, device 0-255.
    /// </summary>
    public struct IndividualAddress : IEquatable<IndividualAddress>
    {
        private readonly ushort raw;

        internal IndividualAddress(ushort rawAddress)
        {
            raw = rawAddress;
        }

        public IndividualAddress(string address)
        {
            if (address == null)
                throw new ArgumentNullException(nameof(address));
            string[] parts = address.Trim().Split('.');
            if (parts.Length != 3)
                throw new FormatException("Invalid individual address '" + address + "'");
            int area = ParsePart(parts[0], 15, address);
            int line = ParsePart(parts[1], 15, address);
            int device = ParsePart(parts[2], 255, address);
            raw = (ushort)((area << 12) | (line << 8) | device);
        }

        private static int ParsePart(string part, int max, string address)
        {
            int value;
            if (!int.TryParse(part.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out value) || value > max)
                throw new FormatException("Invalid individual address '" + address + "'");
            return value;
        }

        internal ushort RawAddress { get { return raw; } }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", raw >> 12, (raw >> 8) & 0x0F, raw & 0xFF);
        }

        public static explicit operator IndividualAddress(string address)
        {
            return new IndividualAddress(address);
        }

        public static explicit operator string(IndividualAddress address)
        {
            return address.ToString();
        }

        public bool Equals(IndividualAddress other) { return raw == other.raw; }
        public override bool Equals(object obj) { return obj is IndividualAddress && Equals((IndividualAddress)obj); }
        public override int GetHashCode() { return raw; }
        public static bool operator ==(IndividualAddress a, IndividualAddress b) { return a.raw == b.raw; }
        public static bool operator !=(IndividualAddress a, IndividualAddress b) { return a.raw != b.raw; }
    }

    /// <summary>
    /// Group address: three-level main/middle/sub (0-31/0-7/0-255), two-level main/sub
    /// (0-31/0-2047) or the raw 16-bit number. Always shown in three-level form.
    /// </summary>
    public struct GroupAddress : IEquatable<GroupAddress>
    {
        private readonly ushort raw;

        internal GroupAddress(ushort rawAddress)
        {
            raw = rawAddress;
        }

        public GroupAddress(string address)
        {
            if (address == null)
                throw new ArgumentNullException(nameof(address));
            string[] parts = address.Trim().Split('/');
            int value;
            switch (parts.Length)
            {
                case 1:
                    value = ParsePart(parts[0], 0xFFFF, address);
                    break;
                case 2:
                    value = (ParsePart(parts[0], 31, address) << 11) | ParsePart(parts[1], 2047, address);
                    break;
                case 3:
                    value = (ParsePart(parts[0], 31, address) << 11) | (ParsePart(parts[1], 7, address) << 8) | ParsePart(parts[2], 255, address);
                    break;
                default:
                    throw new FormatException("Invalid group address '" + address + "'");
            }
            raw = (ushort)value;
        }

        private static int ParsePart(string part, int max, string address)
        {
            int value;
            if (!int.TryParse(part.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out value) || value > max)
                throw new FormatException("Invalid group address '" + address + "'");
            return value;
        }

        internal ushort RawAddress { get { return raw; } }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}/{1}/{2}", raw >> 11, (raw >> 8) & 0x07, raw & 0xFF);
        }

        public static explicit operator GroupAddress(string address)
        {
            return new GroupAddress(address);
        }

        public static explicit operator string(GroupAddress address)
        {
            return address.ToString();
        }

        public bool Equals(GroupAddress other) { return raw == other.raw; }
        public override bool Equals(object obj) { return obj is GroupAddress && Equals((GroupAddress)obj); }
        public override int GetHashCode() { return raw; }
        public static bool operator ==(GroupAddress a, GroupAddress b) { return a.raw == b.raw; }
        public static bool operator !=(GroupAddress a, GroupAddress b) { return a.raw != b.raw; }
    }

    /// <summary>
    /// Telegram priority, numbered as the two priority bits of a KNX telegram.
    /// </summary>
    public enum Priority
    {
        System = 0,
        Normal = 1,
        Urgent = 2,
        Low = 3
    }

    public enum BusConnectionStatus
    {
        Closed,
        Connected,
        Broken
    }

    /// <summary>
    /// Transport-layer mode used to open a device: connection-oriented with acknowledgements, or
    /// connectionless with repetitions.
    /// </summary>
    public enum ConnectionModes
    {
        Acknowledge,
        Repeat
    }

    /// <summary>
    /// Property data types; GenericNN holds NN bytes per element.
    /// </summary>
    public enum PropertyDataType
    {
        Generic01 = 0x11,
        Generic09 = 0x19,
        Generic10 = 0x1A
    }

    internal static class PropertyDataTypeSize
    {
        /// <summary>Bytes per element of a property data type.</summary>
        public static int ElementSize(PropertyDataType type)
        {
            switch (type)
            {
                case PropertyDataType.Generic01: return 1;
                case PropertyDataType.Generic09: return 9;
                case PropertyDataType.Generic10: return 10;
                default: throw new ArgumentOutOfRangeException(nameof(type));
            }
        }
    }
}
