using System;
using System.Data.SqlClient;
using System.Linq;
using BIG.Static;

namespace BIG.Gateways.Classes
{
    /// <summary>
    /// One address a gateway serves, as read from ADDRESSES/DEVICE_KINDS (or an ESF/XML setup), with
    /// the state the gateway keeps for it (last value, last value sent). The fuller form of
    /// BIG.Database.BIGAddressKNX: it adds FACTOR/OFFSET scaling, the log limits and a numeric last
    /// value. Fields keep their initial values when the matching column is null, so unread limits
    /// leave the allowed range unbounded.
    /// </summary>
    public class BIGGatewayAddress
    {
        private string address = "";
        private string name = "";
        private string hiLevelDataFormat = "";
        private string gatewayDataFormat = "";
        private Static.Enum.Priority priority = Static.Enum.Priority.PriorityLow;
        private string relatedAddress = "";
        private double logOffset = 0;
        private double minAllowedValue = Double.MinValue;
        private double maxAllowedValue = Double.MaxValue;
        private double minAllowedValueLog = Double.MinValue;
        private double maxAllowedValueLog = Double.MaxValue;
        private double factor = 1;
        private double offset = 0;
        private bool restoreAfterReset = false;
        private double lastValue = 0;
        private string lastValueString = "";
        private string physicalAddress = "";
        private string sendOnValueMinChange = "0";
        private int sendOnSecondsElapsed = 0;
        private string lastValueSended = "";
        private DateTime lastSendDateTime = DateTime.MinValue;

        public BIGGatewayAddress()
        {
        }

        public BIGGatewayAddress(string Address, string Name, string GatewayDataFormat, string HiLevelDataFormat, Static.Enum.Priority Priority, string RelatedAddresses)
        {
            this.address = Address;
            this.name = Name;
            this.gatewayDataFormat = GatewayDataFormat;
            this.hiLevelDataFormat = HiLevelDataFormat;
            this.priority = Priority;
            this.relatedAddress = RelatedAddresses;
        }

        /// <summary>
        /// Reads the columns of the gateways' address queries; ADDRESS … LASTVALUE must be in the
        /// result set, FACTOR, OFFSET and the *_LOG limits are read when present.
        /// </summary>
        public BIGGatewayAddress(ref SqlDataReader Reader)
        {
            if (!Reader["ADDRESS"].Equals(DBNull.Value))
                address = Conversion.SQLToStr(Convert.ToString(Reader["ADDRESS"]));
            if (!Reader["NAME"].Equals(DBNull.Value))
                name = Conversion.SQLToStr(Convert.ToString(Reader["NAME"]));
            if (!Reader["HILEVELDATAFORMAT"].Equals(DBNull.Value))
                hiLevelDataFormat = Conversion.SQLToStr(Convert.ToString(Reader["HILEVELDATAFORMAT"]));
            if (!Reader["GATEWAYDATAFORMAT"].Equals(DBNull.Value))
                gatewayDataFormat = Conversion.SQLToStr(Convert.ToString(Reader["GATEWAYDATAFORMAT"]));
            if (!Reader["PRIORITY"].Equals(DBNull.Value))
                priority = StringToEnum.PriorityFromString(Conversion.SQLToStr(Convert.ToString(Reader["PRIORITY"])));
            if (!Reader["RELATED_ADDRESSES"].Equals(DBNull.Value))
                relatedAddress = Conversion.SQLToStr(Convert.ToString(Reader["RELATED_ADDRESSES"]));

            if (!Reader["SEND_ON_VALUE_MIN_CHANGE"].Equals(DBNull.Value))
                sendOnValueMinChange = Convert.ToString(Reader["SEND_ON_VALUE_MIN_CHANGE"]);
            if (!Reader["SEND_ON_SECONDS_ELAPSED"].Equals(DBNull.Value))
                sendOnSecondsElapsed = Convert.ToInt32(Reader["SEND_ON_SECONDS_ELAPSED"]);

            if (!Reader["MAX_ALLOWED_VALUE"].Equals(DBNull.Value))
                maxAllowedValue = Conversion.SQLToFloat(Reader["MAX_ALLOWED_VALUE"].ToString());
            if (!Reader["MIN_ALLOWED_VALUE"].Equals(DBNull.Value))
                minAllowedValue = Conversion.SQLToFloat(Reader["MIN_ALLOWED_VALUE"].ToString());
            if (!Reader["LOG_OFFSET"].Equals(DBNull.Value))
                logOffset = Conversion.SQLToFloat(Reader["LOG_OFFSET"].ToString());
            if (!Reader["RESTORE_AFTER_RESET"].Equals(DBNull.Value))
                restoreAfterReset = Conversion.GetBoolFromObjectValue(Reader["RESTORE_AFTER_RESET"]);

            if (!Reader["PHYSICAL_ADDRESS"].Equals(DBNull.Value))
                physicalAddress = Convert.ToString(Reader["PHYSICAL_ADDRESS"]);
            if (!Reader["LASTVALUE"].Equals(DBNull.Value))
            {
                lastValueString = Reader["LASTVALUE"].ToString();
                double.TryParse(lastValueString, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out lastValue);
            }

            object value = ColumnValue(Reader, "FACTOR");
            if (value != null)
                factor = Conversion.SQLToFloat(value.ToString());
            value = ColumnValue(Reader, "OFFSET");
            if (value != null)
                offset = Conversion.SQLToFloat(value.ToString());
            value = ColumnValue(Reader, "MAX_ALLOWED_VALUE_LOG");
            if (value != null)
                maxAllowedValueLog = Conversion.SQLToFloat(value.ToString());
            value = ColumnValue(Reader, "MIN_ALLOWED_VALUE_LOG");
            if (value != null)
                minAllowedValueLog = Conversion.SQLToFloat(value.ToString());
        }

        /// <summary>
        /// The value of an optional column, or null when the column is missing or null.
        /// </summary>
        private static object ColumnValue(SqlDataReader Reader, string Column)
        {
            for (int i = 0; i < Reader.FieldCount; i++)
            {
                if (string.Equals(Reader.GetName(i), Column, StringComparison.OrdinalIgnoreCase))
                {
                    return Reader.IsDBNull(i) ? null : Reader.GetValue(i);
                }
            }
            return null;
        }

        public string Address { get { return address; } set { address = value; } }
        public string Name { get { return name; } set { name = value; } }
        public string HiLevelDataFormat { get { return hiLevelDataFormat; } set { hiLevelDataFormat = value; } }
        public string GatewayDataFormat { get { return gatewayDataFormat; } set { gatewayDataFormat = value; } }
        public Static.Enum.Priority Priority { get { return priority; } set { priority = value; } }
        public string RelatedAddress { get { return relatedAddress; } set { relatedAddress = value; } }

        /// <summary>
        /// Related addresses are one string separated by spaces; the match is exact.
        /// </summary>
        public bool RelatedToAddress(string Address)
        {
            if (relatedAddress.Length > 0)
                return relatedAddress.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList().Contains(Address);
            else
                return false;
        }

        public string LastValueSended { get { return lastValueSended; } set { lastValueSended = value; } }
        public int SendOnSecondsElapsed { get { return sendOnSecondsElapsed; } set { sendOnSecondsElapsed = value; } }
        public string SendOnValueMinChange { get { return sendOnValueMinChange; } set { sendOnValueMinChange = value; } }
        public DateTime LastSendDateTime { get { return lastSendDateTime; } set { lastSendDateTime = value; } }
        public double LogOffset { get { return logOffset; } set { logOffset = value; } }
        public bool RestoreAfterReset { get { return restoreAfterReset; } set { restoreAfterReset = value; } }
        public double LastValue { get { return lastValue; } set { lastValue = value; } }
        public string LastValueString { get { return lastValueString; } set { lastValueString = value; } }
        public string PhysicalAddress { get { return physicalAddress; } set { physicalAddress = value; } }
        public double MaxAllowedValue { get { return maxAllowedValue; } set { maxAllowedValue = value; } }
        public double MinAllowedValue { get { return minAllowedValue; } set { minAllowedValue = value; } }
        public double MaxAllowedValueLog { get { return maxAllowedValueLog; } set { maxAllowedValueLog = value; } }
        public double MinAllowedValueLog { get { return minAllowedValueLog; } set { minAllowedValueLog = value; } }
        public double Factor { get { return factor; } set { factor = value; } }
        public double Offset { get { return offset; } set { offset = value; } }
    }
}
