/*
 * Bundles one gateway data item: the instance GUID and address it belongs to, a technical value
 * and a value, a format string, a timestamp, a Priority, an UpdateCase and the GUID of a source
 * client. The constructor sets every field once, and each can be changed afterwards through its
 * property. Nothing is checked, so null strings pass straight through.
 */
using System;
using System.Runtime.CompilerServices;
using BIG.Static.Enum;

namespace BIG.Static.Models.BIG
{
    public class GatewayDataDetails
    {
        private string instanceGUID;
        private string address;
        private string _value;
        private string techValue;
        private string hiLevelDataFormat;
        private DateTime timestamp;
        private Priority priority;
        private UpdateCase updateCase;
        private string sourceClientInstanceGUID;

        public string InstanceGUID { get => instanceGUID; set => instanceGUID = value; }
        public string Address { get => address; set => address = value; }
        public string Value { get => _value; set => _value = value; }
        public string TechValue { get => techValue; set => techValue = value; }
        public string HiLevelDataFormat { get => hiLevelDataFormat; set => hiLevelDataFormat = value; }
        /// <summary>
        /// The DateTime kind is kept as passed; nothing here converts it.
        /// </summary>
        public DateTime Timestamp { get => timestamp; set => timestamp = value; }
        public Priority Priority { get => priority; set => priority = value; }
        public UpdateCase UpdateCase { get => updateCase; set => updateCase = value; }
        public string SourceClientInstanceGUID { get => sourceClientInstanceGUID; set => sourceClientInstanceGUID = value; }
        /// <summary>
        /// Create a GatewayDataDetails
        /// </summary>
        /// <param name="InstanceGUID">Gateway instanceGUID</param>
        /// <param name="Address">Gateway address</param>
        /// <param name="Value">Value obtained</param>
        public GatewayDataDetails(string InstanceGUID, string Address, string TechValue, string Value, string HiLevelDataFormat, DateTime Timestamp, Priority Priority, UpdateCase UpdateCase, string SourceClientInstanceGUID)
        {
            // The signature takes TechValue before Value, so swapping those two string arguments
            // still compiles and stores each in the other's field.
            this.instanceGUID = InstanceGUID;
            this.address = Address;
            this.techValue = TechValue;
            this._value = Value;
            this.hiLevelDataFormat = HiLevelDataFormat;
            this.priority = Priority;
            this.updateCase = UpdateCase;
            this.timestamp = Timestamp;
            this.sourceClientInstanceGUID = SourceClientInstanceGUID;
        }
    }
}
