/*
 * Reads and writes a database-resync-start command carrying typed date and time fields. The
 * identifier and field definitions are taken from configuration the first time the type is used.
 * One constructor parses an incoming line and copies matching field values. The other adopts date
 * and time fields built by the caller. The message serialises as a separator-terminated line and
 * can report its timestamp as a DateTime.
 */
using System;
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using System.Text;


namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros
{
    internal class CFidelioDatabaseResyncStartMessage : CFidelioBaseMessage
    {
        #region Private Fields

        /// <summary>
        /// Taken once from configuration under the key "DBResyncStart" when the type initialises.
        /// </summary>
        private static string commandID = CFidelioConfiguration.Instance.CommandManagerElement.Commands["DBResyncStart"].Identifier;
        private static CFieldManagerElement fieldManagerElement = CFidelioConfiguration.Instance.FieldManagerElement;

        /// <summary>
        /// Defaults from the configured definitions. The typed constructor replaces both fields.
        /// </summary>
        private CFidelioDateField date = new CFidelioDateField(fieldManagerElement.Fields["Date"]);
        private CFidelioTimeField time = new CFidelioTimeField(fieldManagerElement.Fields["Time"]);

        #endregion Private Fields

        #region Internal Constructors

        internal CFidelioDatabaseResyncStartMessage(string message)
        {
            Char separatorChar = char.Parse(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            // Dropping empty entries keeps the trailing separator from producing an empty field.
            string[] parts = message.Split(new char[] { separatorChar },StringSplitOptions.RemoveEmptyEntries);
            // A foreign command leaves the fields at their defaults and only logs a warning.
            if (CFidelioBaseMessage.isMessageOfSelectedType(message, commandID))
            {
                // Every piece equal to the identifier is skipped. Each other piece is parsed and
                // matched by IsA against date, then time. Anything else is logged and ignored.
                foreach (string part in parts)
                {
                    if ((!part.Equals(string.Empty))
                        && (!part.Equals(commandID, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        CFidelioBaseField currentField = new CFidelioBaseField(part);
                        if (!currentField.FieldID.Equals(CommandID, StringComparison.InvariantCultureIgnoreCase))
                            if (currentField.IsA(this.date)) this.date.Value = currentField.Value;
                            else if (currentField.IsA(this.time)) this.time.Value = currentField.Value;
                            else CEventLogger.Instance.Warning("Unexpected Field " + currentField.FieldProperties + " into Command \"Database Resync Start\"");
                    }
                }
            }
            else CEventLogger.Instance.Warning("Expected \"Database Resync Start\" and found: " + message);
        }

        /// <summary>
        /// Uses the caller's fields in place of the configured defaults. Their formats then drive
        /// DateTimeOfCommand.
        /// </summary>
        internal CFidelioDatabaseResyncStartMessage(CFidelioDateField date, CFidelioTimeField time)
        {
            this.date = date;
            this.time = time;
        }

#endregion Internal Constructors

        #region Protected Methods

        protected override void DoGetMessageString(StringBuilder sb)
        {
            // Layout is identifier, date and time, each ending with the separator.
            sb.Append(commandID.ToUpperInvariant());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.date.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.time.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
        }

        #endregion Protected Methods

        #region Internal Properties

        public static string CommandID
        {
            get { return commandID; }
        }

        /// <summary>
        /// Concatenates date and time values and parses them with the two formats joined in the
        /// same order, using the configured culture. With "yyMMdd" and "HHmm", the text must be
        /// exactly ten digits. Otherwise FormatException is thrown.
        /// </summary>
        internal DateTime DateTimeOfCommand
        {
            get
            {
                System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo(CFidelioConfiguration.Instance.CultureInfo);
                string resultFormat = this.date.Type.Format + this.time.Type.Format;
                return DateTime.ParseExact(this.date.Value + this.time.Value, resultFormat, provider);
            }
        }

        #endregion Internal Properties
    }
}
