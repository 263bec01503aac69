/*
 * Reads and writes a database-resync-request command carrying typed date and time fields. The
 * identifier and field definitions come from configuration once per type. The parsing constructor
 * copies matching field values out of an incoming line. The string constructor sets the raw values
 * directly. DoGetMessageString serialises the fields in a fixed order, and DateTimeOfCommand turns
 * the stored texts back into a DateTime using the fields' formats.
 */
using System;
using System.Text;
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros
{
    class CFidelioDatabaseResyncRequestMessage : CFidelioBaseMessage
    {
        #region Private Fields

        /// <summary>
        /// Read once under the key "DBResyncReq" when the type initialises.
        /// </summary>
        private static string commandID = CFidelioConfiguration.Instance.CommandManagerElement.Commands["DBResyncReq"].Identifier;
        private static CFieldManagerElement fieldManagerElement = CFidelioConfiguration.Instance.FieldManagerElement;

        /// <summary>
        /// Typed fields, so that Type.Format is available to DateTimeOfCommand.
        /// </summary>
        private CFidelioDateField date = new CFidelioDateField(fieldManagerElement.Fields["Date"]);
        private CFidelioTimeField time = new CFidelioTimeField(fieldManagerElement.Fields["Time"]);

        #endregion Private Fields

        #region Internal Constructors

        internal CFidelioDatabaseResyncRequestMessage(string message)
        {
            Char separatorChar = char.Parse(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            // RemoveEmptyEntries drops the empty pieces left by a trailing or doubled separator.
            string[] parts = message.Split(new char[] { separatorChar },StringSplitOptions.RemoveEmptyEntries);
            // On a mismatch, only a warning is logged and the fields keep their configured
            // defaults.
            if (CFidelioBaseMessage.isMessageOfSelectedType(message, commandID))
            {
                // Pieces equal to the identifier are skipped wherever they appear. Others become
                // fields and are matched by IsA against date and then time. Unmatched ones are
                // only logged.
                foreach (string part in parts)
                {
                    if ((!part.Equals(string.Empty))
                        && (!part.Equals(commandID, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        CFidelioBaseField currentField = new CFidelioBaseField(part);
                        if (!currentField.FieldID.Equals(CommandID, StringComparison.InvariantCultureIgnoreCase))
                            if (currentField.IsA(this.date)) this.date.Value = currentField.Value;
                            else if (currentField.IsA(this.time)) this.time.Value = currentField.Value;
                            else CEventLogger.Instance.Warning("Unexpected Field " + currentField.FieldProperties + " into Command \"Database Resync Request\"");
                    }
                }
            }
            else CEventLogger.Instance.Warning("Expected \"Database Resync Request\" and found: " + message);
        }

        /// <summary>
        /// Stores the given texts without checking them against the field formats.
        /// DateTimeOfCommand throws later if they do not fit.
        /// </summary>
        internal CFidelioDatabaseResyncRequestMessage(string date, string time)
        {
            this.date.Value = date;
            this.time.Value = time;
        }

#endregion Internal Constructors

        #region Protected Methods

        protected override void DoGetMessageString(StringBuilder sb)
        {
            // Each field is followed by the separator, including the last one.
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
        /// <summary>
        /// Joins date and time texts and parses them with the joined formats and the configured
        /// culture. With formats "yyMMdd" and "HHmmss", the text must be six date digits followed
        /// by six time digits. Any other shape raises FormatException.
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
