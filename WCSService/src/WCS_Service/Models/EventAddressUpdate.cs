/*
 * Holds one reported value for an address, tagged with an instance identifier and timestamp; the
 * constructor sets all four properties, and their private setters keep outside code from changing
 * them.
 */
using System;

namespace WCS_Service.Models
{
    internal class EventAddressUpdate
    {
        public string InstanceGUID { get; private set; } = "";
        public string Address { get; private set; } = "";
        public string Value { get; private set; } = "";
        public DateTime TimeStamp { get; private set; } = DateTime.MinValue;
        /// <summary>
        /// Arguments are stored as given, without null checks, so a null argument replaces the
        /// empty-string default.
        /// </summary>
        public EventAddressUpdate(string InstanceGUID, string Address, string Value, DateTime TimeStamp)
        {
            this.InstanceGUID = InstanceGUID;
            this.Address = Address;
            this.Value = Value;
            this.TimeStamp = TimeStamp;
        }
    }
}
