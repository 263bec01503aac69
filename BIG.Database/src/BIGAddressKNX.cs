/*
 * Holds one address record: its name, data formats, priority, related addresses, allowed value
 * range, logging offset, send-on-change and send-on-interval settings, and the last value and last
 * sent value. An instance is built empty, built from a few identity fields, or filled from the
 * current row of a SqlDataReader. After that, every setting is read and changed through plain
 * properties. Only RelatedToAddress does any work on the stored data.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using BIG.Static;

namespace BIG.Database
{
    public class BIGAddressKNX
    {
        private string address = "";
        private string name = "";
        private string hiLevelDataFormat = "";
        private string gatewayDataFormat = "";
        private Static.Enum.Priority priority = Static.Enum.Priority.Low;
        private string relatedAddress = "";
        private double logOffset = 0;
        /// <summary>
        /// The limits default to the extremes of double, so a row whose limit columns are NULL
        /// keeps the widest possible range.
        /// </summary>
        private double minAllowedValue = Double.MinValue;
        private double maxAllowedValue = Double.MaxValue;
        private bool restoreAfterReset = false;
        private string lastValue = "";
        private string physicalAddress = "";
        /// <summary>
        /// Kept as text rather than a number. The reader constructor copies the column's string
        /// form as it is, and "0" remains when the column is NULL.
        /// </summary>
        private string sendOnValueMinChange = "0";
        private int sendOnSecondsElapsed = 0;
        /// <summary>
        /// These two fields and the next one are filled by no constructor. They start empty and at
        /// DateTime.MinValue until they are set through their properties.
        /// </summary>
        private string lastValueSended = "";
        private DateTime lastSendDateTime = DateTime.MinValue;

        public BIGAddressKNX()
        {
        }
        /// <summary>
        /// Sets only the identity, format and priority fields. Range, logging, send and last-value
        /// fields keep their field defaults.
        /// </summary>
        public BIGAddressKNX(string Address, string Name, string GatewayDataFormat, string HiLevelDataFormat, Static.Enum.Priority Priority, string RelatedAddresses)
        {
            this.address = Address;
            this.name = Name;
            this.gatewayDataFormat = GatewayDataFormat;
            this.hiLevelDataFormat = HiLevelDataFormat;
            this.priority = Priority;
            this.relatedAddress = RelatedAddresses;
        }


        /// <summary>
        /// Reads the row the reader is already positioned on and does not call Read itself. Every
        /// column named below must exist in the result set, because the SqlDataReader indexer
        /// throws IndexOutOfRangeException for an unknown name. A DBNull value just leaves that
        /// field at its default.
        /// </summary>
        public BIGAddressKNX(ref SqlDataReader Reader)
        {
            if (!Reader["ADDRESS"].Equals(DBNull.Value))
                address = global::BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ADDRESS"]));
            if (!Reader["NAME"].Equals(DBNull.Value))
                name = global::BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["NAME"]));
            if (!Reader["HILEVELDATAFORMAT"].Equals(DBNull.Value))
                hiLevelDataFormat = global::BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["HILEVELDATAFORMAT"]));
            if (!Reader["GATEWAYDATAFORMAT"].Equals(DBNull.Value))
                gatewayDataFormat = global::BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["GATEWAYDATAFORMAT"]));
            // PRIORITY passes through SQLToStr like the other text columns and is then mapped to
            // the enum.
            if (!Reader["PRIORITY"].Equals(DBNull.Value))
                priority = global::BIG.Static.StringToEnum.PriorityFromString(global::BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["PRIORITY"])));
            if (!Reader["RELATED_ADDRESSES"].Equals(DBNull.Value))
                relatedAddress = global::BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["RELATED_ADDRESSES"]));

            // This column, PHYSICAL_ADDRESS and LASTVALUE are copied as plain strings, without the
            // SQLToStr step used above.
            if (!Reader["SEND_ON_VALUE_MIN_CHANGE"].Equals(DBNull.Value))
                sendOnValueMinChange = Convert.ToString(Reader["SEND_ON_VALUE_MIN_CHANGE"]);
            if (!Reader["SEND_ON_SECONDS_ELAPSED"].Equals(DBNull.Value))
                sendOnSecondsElapsed = Convert.ToInt32(Reader["SEND_ON_SECONDS_ELAPSED"]);

            // The limits and the offset go through their string form into SQLToFloat, so they are
            // parsed rather than cast.
            if (!Reader["MAX_ALLOWED_VALUE"].Equals(DBNull.Value))
                maxAllowedValue = global::BIG.Static.Conversion.SQLToFloat(Reader["MAX_ALLOWED_VALUE"].ToString());
            if (!Reader["MIN_ALLOWED_VALUE"].Equals(DBNull.Value))
                minAllowedValue = global::BIG.Static.Conversion.SQLToFloat(Reader["MIN_ALLOWED_VALUE"].ToString());
            if (!Reader["LOG_OFFSET"].Equals(DBNull.Value))
                logOffset = global::BIG.Static.Conversion.SQLToFloat(Reader["LOG_OFFSET"].ToString());
            if (!Reader["RESTORE_AFTER_RESET"].Equals(DBNull.Value))
                restoreAfterReset = global::BIG.Static.Conversion.GetBoolFromObjectValue(Reader["RESTORE_AFTER_RESET"]);

            if (!Reader["PHYSICAL_ADDRESS"].Equals(DBNull.Value))
                physicalAddress = Convert.ToString(Reader["PHYSICAL_ADDRESS"]);
            if (!Reader["LASTVALUE"].Equals(DBNull.Value))
            {
                lastValue = Reader["LASTVALUE"].ToString();
            }
        }
        public string Address
        {
            get { return this.address; }
            set { this.address = value; }
        }
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }
        public string HiLevelDataFormat
        {
            get { return this.hiLevelDataFormat; }
            set { this.hiLevelDataFormat = value; }
        }
        public string GatewayDataFormat
        {
            get { return this.gatewayDataFormat; }
            set { this.gatewayDataFormat = value; }
        }
        public Static.Enum.Priority Priority
        {
            get { return this.priority; }
            set { this.priority = value; }
        }
        public string RelatedAddress
        {
            get { return this.relatedAddress; }
            set { this.relatedAddress = value; }
        }
        /// <summary>
        /// Splits the stored list on spaces, dropping empty pieces, and looks for an exact,
        /// case-sensitive match. Example: with "1/1/1  1/1/2", the argument "1/1/2" gives true and
        /// "1/1" gives false. RelatedAddress must not be null here, since Length is read first.
        /// </summary>
        public bool RelatedToAddress(string Address)
        {
            if (relatedAddress.Length > 0)
                return relatedAddress.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList().Contains(Address);
            else
                return false;
        }

        public string LastValueSended
        {
            get { return this.lastValueSended; }
            set { this.lastValueSended = value; }
        }
        public int SendOnSecondsElapsed
        {
            get { return this.sendOnSecondsElapsed; }
            set { this.sendOnSecondsElapsed = value; }
        }
        public string SendOnValueMinChange
        {
            get { return this.sendOnValueMinChange; }
            set { this.sendOnValueMinChange = value; }
        }
        public DateTime LastSendDateTime
        {
            get { return this.lastSendDateTime; }
            set { this.lastSendDateTime = value; }
        }

        public double LogOffset
        {
            get { return this.logOffset; }
            set { this.logOffset = value; }
        }
        public bool RestoreAfterReset
        {
            get { return this.restoreAfterReset; }
            set { this.restoreAfterReset = value; }
        }
        public string LastValue
        {
            get { return this.lastValue; }
            set { this.lastValue = value; }
        }
        public string PhysicalAddress
        {
            get { return this.physicalAddress; }
            set { this.physicalAddress = value; }
        }
        public double MaxAllowedValue
        {
            get { return this.maxAllowedValue; }
            set { this.maxAllowedValue = value; }
        }
        public double MinAllowedValue
        {
            get { return this.minAllowedValue; }
            set { this.minAllowedValue = value; }
        }
    }
}
