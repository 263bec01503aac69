/*
 * Reads and writes a database-resync-end command that carries a date field and a time field. The
 * command identifier and field definitions are read from configuration once, when the type is
 * first used. One constructor splits an incoming line and copies recognised values into the two
 * fields. The other takes ready-made fields. DoGetMessageString writes the upper-cased identifier
 * and then each field, with every item ended by the separator.
 */
using System;
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using System.Text;


namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros
{
    class CFidelioDatabaseResyncEndMessage : CFidelioBaseMessage
    {
        #region Private Fields

        /// <summary>
        /// Looked up under the key "DBResyncEnd" during type initialisation. Later changes to the
        /// configuration are not seen.
        /// </summary>
        private static string commandID = CFidelioConfiguration.Instance.CommandManagerElement.Commands["DBResyncEnd"].Identifier;
        private static CFieldManagerElement fieldManagerElement = CFidelioConfiguration.Instance.FieldManagerElement;

        /// <summary>
        /// Defaults built from the configured definitions. The parsing constructor fills their
        /// values, and the field-taking constructor replaces them outright.
        /// </summary>
        private CFidelioBaseField date = new CFidelioBaseField(fieldManagerElement.Fields["Date"]);
        private CFidelioBaseField time = new CFidelioBaseField(fieldManagerElement.Fields["Time"]);

        #endregion Private Fields

        #region Internal Constructors

        internal CFidelioDatabaseResyncEndMessage(string message)
        {
            Char separatorChar = char.Parse(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            // Empty pieces are dropped here, unlike in isMessageOfSelectedType, so doubled or
            // trailing separators yield no fields.
            string[] parts = message.Split(new char[] { separatorChar },StringSplitOptions.RemoveEmptyEntries);
            // A line of another command only logs a warning. No exception is thrown, and both
            // fields keep their defaults.
            if (CFidelioBaseMessage.isMessageOfSelectedType(message, commandID))
            {
                // Any piece equal to the identifier is skipped, not only the first one. Each
                // remaining piece is parsed as a field and matched with IsA against date, then
                // time. Anything else is logged and ignored.
                foreach (string part in parts)
                {
                    if ((!part.Equals(string.Empty))
                        && (!part.Equals(commandID, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        CFidelioBaseField currentField = new CFidelioBaseField(part);
                        if (!currentField.FieldID.Equals(CommandID, StringComparison.InvariantCultureIgnoreCase))
                            if (currentField.IsA(this.date)) this.date.Value = currentField.Value;
                            else if (currentField.IsA(this.time)) this.time.Value = currentField.Value;
                            else CEventLogger.Instance.Warning("Unexpected Field " + currentField.FieldProperties + " into Command \"Database Resync End\"");
                    }
                }
            }
            else CEventLogger.Instance.Warning("Expected \"Database Resync End\" and found: " + message);
        }

        internal CFidelioDatabaseResyncEndMessage(CFidelioBaseField date, CFidelioBaseField time)
        {
            this.date = date;
            this.time = time;
        }

        #endregion Internal Constructors

        #region Protected Methods

        protected override void DoGetMessageString(StringBuilder sb)
        {
            // Produces identifier, separator, date, separator, time, separator, so the line always
            // ends with a separator.
            sb.Append(commandID.ToUpperInvariant());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.date.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.time.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
        }

        #endregion Protected Methods

        #region Internal Properties

        internal static string CommandID
        {
            get { return commandID; }
        }
        internal CFidelioBaseField Date { get { return this.date; } }
        internal CFidelioBaseField Time { get { return this.time; } }

        #endregion Internal Properties
    }
}
