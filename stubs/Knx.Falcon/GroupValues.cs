// Stand-in for the KNX Falcon SDK: group values as they travel in a group telegram, and the
// telegram event handed to GroupValueReceived.
using System;

namespace Knx.Bus.Common.GroupValues
{
    /// <summary>
    /// Value of a group telegram, as the bytes it carries. Values of up to six bits (boolean,
    /// TwoBit, FourBit) are one byte with the value in the low bits.
    /// </summary>
    public class GroupValue
    {
        private readonly byte[] value;

        public GroupValue(bool value)
        {
            this.value = new byte[] { (byte)(value ? 1 : 0) };
        }

        public GroupValue(byte value)
        {
            this.value = new byte[] { value };
        }

        public GroupValue(byte[] value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            this.value = (byte[])value.Clone();
        }

        public GroupValue(TwoBit value)
        {
            this.value = new byte[] { value.Value };
        }

        public GroupValue(FourBit value)
        {
            this.value = new byte[] { value.Value };
        }

        /// <summary>Bytes of the value, most significant first.</summary>
        public byte[] Value
        {
            get { return value; }
        }
    }

    /// <summary>Two-bit value (DPT 2: control and value bit), 0-3.</summary>
    public struct TwoBit
    {
        internal readonly byte Value;

        public TwoBit(int value)
        {
            if (value < 0 || value > 3)
                throw new ArgumentOutOfRangeException(nameof(value), "A two-bit value must be 0 to 3");
            Value = (byte)value;
        }
    }

    /// <summary>Four-bit value (DPT 3: control bit and step code), 0-15.</summary>
    public struct FourBit
    {
        internal readonly byte Value;

        public FourBit(int value)
        {
            if (value < 0 || value > 15)
                throw new ArgumentOutOfRangeException(nameof(value), "A four-bit value must be 0 to 15");
            Value = (byte)value;
        }
    }
}

namespace Knx.Bus.Common
{
    using Knx.Bus.Common.GroupValues;

    /// <summary>
    /// One group telegram seen on the bus: its destination group address, the sender's individual
    /// address, its priority and whether it is a write or a read response.
    /// </summary>
    public class GroupValueEventArgs : EventArgs
    {
        internal GroupValueEventArgs(GroupAddress address, IndividualAddress individualAddress, GroupValue value, Priority telegramPriority, bool isWrite, bool isResponse, bool isRead)
        {
            Address = address;
            IndividualAddress = individualAddress;
            Value = value;
            TelegramPriority = telegramPriority;
            IsWrite = isWrite;
            IsResponse = isResponse;
            IsRead = isRead;
        }

        public GroupAddress Address { get; private set; }
        public IndividualAddress IndividualAddress { get; private set; }
        public GroupValue Value { get; private set; }
        public Priority TelegramPriority { get; private set; }
        public bool IsWrite { get; private set; }
        public bool IsResponse { get; private set; }
        public bool IsRead { get; private set; }
    }
}
